<%@ Page Language="C#" Inherits="MSManager.Web.Upload2.Upload" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>多文件上传</title></head>
<body>
<form id="Form1" runat="server">
<fs:NavBar ID="NavBar1" runat="server" />
<fs:CurrLocation ID="CurrLocation1" runat="server" InnerText="文件管理/多文件上传" />
<table width="300" cellspacing="0"><tr><asp:Literal ID="literal1" runat="server" /></tr></table>
<div>空间容量：<asp:Literal ID="literalSpaceCapacity" runat="server" />，已用：<asp:Literal ID="literalSpaceUsedInfo" runat="server" />，剩余：<asp:Literal ID="literalSpaceRemanent" runat="server" /></div>
<asp:Literal ID="literalNote" runat="server" />
<div id="divShowUpload" runat="server">
    <input type="file" id="files" multiple="multiple" />
    <input type="button" value="上传" onclick="uploadFiles();" />
    <div id="uploadResult"></div>
</div>
</form>
<script type="text/javascript">
function uploadFiles() {
    var files = document.getElementById('files').files;
    var result = document.getElementById('uploadResult');
    var i = 0;
    function next() {
        if (i >= files.length) { result.innerHTML += '<div>全部上传完毕。<a href="../Route.aspx?SubPath=<%= Server.UrlEncode(subPath) %>">[返回查看]</a></div>'; return; }
        var file = files[i++];
        var data = new FormData();
        data.append('fileName', file.name);
        data.append('file', file);
        var xhr = new XMLHttpRequest();
        xhr.open('POST', 'UploadService.aspx?SubPath=<%= Server.UrlEncode(subPath) %>');
        xhr.onload = function () {
            var msg = xhr.responseText.replace(/<[^>]*>/g, '').replace(/^\s+|\s+$/g, '');
            result.innerHTML += '<div>' + file.name + '：' + (msg.length > 0 ? msg : '上传成功') + '</div>';
            next();
        };
        result.innerHTML += '<div>正在上传 ' + file.name + '...</div>';
        xhr.send(data);
    }
    next();
}
</script>
</body>
</html>
