<%@ Page Language="C#" Inherits="MSManager.Web.SpaceInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="title" runat="server" Text="空间信息" /></head>
<body>
<form id="form1" runat="server">
<table width="200" cellspacing="0"><tr><asp:Literal ID="literal1" runat="server" /></tr></table>
<div>空间容量：<asp:Literal ID="literalSpaceCapacity" runat="server" /></div>
<div>已用空间：<asp:Literal ID="literalSpaceUsedInfo" runat="server" /></div>
<div>剩余空间：<asp:Literal ID="literalSpaceRemanent" runat="server" /></div>
<div>搜索文件：<asp:TextBox ID="txtFileName" runat="server" Width="100" />
    <asp:TextBox ID="TextBox1" runat="server" style="display:none" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtFileName" ErrorMessage="请输入关键字" Display="None" />
    <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" />
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" ShowMessageBox="true" ShowSummary="false" />
</div>
</form>
</body>
</html>
