<%@ Page Language="C#" Inherits="MSManager.Web.Default" %>
