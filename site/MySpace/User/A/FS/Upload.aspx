<%@ Page Language="C#" Inherits="Upload" %>
<!DOCTYPE html>
<html>
<head runat="server"><asp:Literal ID="title" runat="server" Text="上传文件" /></head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<fs:NavBar ID="NavBar1" runat="server" />
<fs:CurrLocation ID="CurrLocation1" runat="server" InnerText="文件管理/上传文件" />
<fs:Container ID="Container1" runat="server">
<table width="300" cellspacing="0"><tr><asp:Literal ID="literal1" runat="server" /></tr></table>
<div>空间容量：<asp:Literal ID="literalSpaceCapacity" runat="server" />，已用：<asp:Literal ID="literalSpaceUsedInfo" runat="server" />，剩余：<asp:Literal ID="literalSpaceRemanent" runat="server" /></div>
<asp:Literal ID="literalNote" runat="server" />
<div id="divShowUpload" runat="server">
    <fs:PagePart ID="pagePart1" runat="server">
        <div><input type="file" name="files" multiple="multiple" /></div>
        <asp:Button ID="btnUpload" runat="server" Text="上传" OnClick="btnUpload_Click" />
        <asp:Label ID="lblResult" runat="server" />
    </fs:PagePart>
</div>
<fs:PagePart ID="pagePart2" runat="server"><p>上传大文件：<asp:Literal ID="literalForBigFileUploadByWeb" runat="server" /></p></fs:PagePart>
<fs:PagePart ID="pagePart3" runat="server"><p>一次可上传多个文件，总大小不能超过剩余空间。</p></fs:PagePart>
</fs:Container>
</form>
</body>
</html>
