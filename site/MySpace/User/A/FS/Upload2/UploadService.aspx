<%@ Page Language="C#" Inherits="MySpace.User.A.FS.Upload2.UploadService" %>
