<%@ Page Language="C#" Inherits="MSManager.Web.Upload3.Upload" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>上传大文件</title></head>
<body>
<form id="Form1" runat="server">
<fs:NavBar ID="NavBar1" runat="server" />
<fs:CurrLocation ID="CurrLocation1" runat="server" InnerText="文件管理/上传大文件" />
<table width="300" cellspacing="0"><tr><asp:Literal ID="literal1" runat="server" /></tr></table>
<div>空间容量：<asp:Literal ID="literalSpaceCapacity" runat="server" />，已用：<asp:Literal ID="literalSpaceUsedInfo" runat="server" />，剩余：<asp:Literal ID="literalSpaceRemanent" runat="server" /></div>
<asp:Literal ID="literalNote" runat="server" />
<div>
    <asp:FileUpload ID="fileUpload" runat="server" />
    <asp:Button ID="btnUpload" runat="server" Text="上传" OnClick="btnUpload_Click" OnLoad="btnUpload_Load" />
</div>
<asp:Label ID="lblUploadInfo" runat="server" />
<div id="divHidden" runat="server">
    <asp:LinkButton ID="lbnReUpload" runat="server" OnClick="lbnReUpload_Click">[重新上传]</asp:LinkButton>
    <asp:TextBox ID="txtUploadedFileName" runat="server" style="display:none" />
</div>
</form>
</body>
</html>
