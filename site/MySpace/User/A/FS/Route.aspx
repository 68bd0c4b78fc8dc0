<%@ Page Language="C#" Inherits="MSManager.Web.Route" %>
