<%@ Page Language="C#" Inherits="MSManager.Web.RefreshSpace" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><asp:Literal ID="title" runat="server" Text="刷新空间统计" /></head>
<body>
<form id="form1" runat="server">
<fs:NavBar ID="NavBar1" runat="server" />
<fs:CurrLocation ID="CurrLocation1" runat="server" InnerText="文件管理/刷新空间统计" />
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
    <fs:PagePart ID="pagePart1" runat="server">
        <p>重新统计空间已用大小及文件（夹）数量。</p>
        验证码：<asp:TextBox ID="txtVfyCode" runat="server" Width="60" />
        <img src="/MySpace/Sys/Web/VfyCode/VfyCodeForRefreshSpace.aspx" alt="验证码" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtVfyCode" ErrorMessage="请输入验证码" Display="None" />
        <asp:Button ID="btnRefresh" runat="server" Text="刷新" OnClick="btnRefresh_Click" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" ShowMessageBox="true" ShowSummary="false" />
        <asp:Label ID="lblRefreshInfo" runat="server" />
    </fs:PagePart>
</ContentTemplate></asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress2" runat="server" AssociatedUpdatePanelID="UpdatePanel1"><ProgressTemplate>正在刷新...</ProgressTemplate></asp:UpdateProgress>
</form>
</body>
</html>
