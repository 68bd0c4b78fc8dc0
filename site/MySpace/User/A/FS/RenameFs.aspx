<%@ Page Language="C#" Inherits="RenameFs" %>
