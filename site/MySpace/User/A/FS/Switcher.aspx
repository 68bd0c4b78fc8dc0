<%@ Page Language="C#" Inherits="MSManager.Web.Switcher" %>
