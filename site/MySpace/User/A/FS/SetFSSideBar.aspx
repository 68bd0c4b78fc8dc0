<%@ Page Language="C#" Inherits="MSManager.Web.SetFSSideBar" %>
