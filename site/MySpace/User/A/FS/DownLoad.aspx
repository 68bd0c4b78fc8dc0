<%@ Page Language="C#" Inherits="DownLoad" %>
