<%@ Page Language="C#" Inherits="MySpace.Sys.Web.VfyCode.VfyCodeForRefreshSpace" %>
