<%@ Page Language="C#" Inherits="MSManager.Web.Help.Default" %>
