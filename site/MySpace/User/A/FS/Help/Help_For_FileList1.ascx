<%@ Control Language="C#" Inherits="MSManager.Web.Help.Help_For_FileList1" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>帮助</title></head>
<body>
<form id="form1" runat="server">
<h3>文件管理帮助</h3>
<p>表格列表的用法：勾选文件或文件夹前的复选框，再点击上方的删除、剪切、复制按钮；打开另一文件夹后点击粘贴。点击文件夹名进入该文件夹，点击“向上”返回上一级。下方可新建文件、新建文件夹、重命名、压缩和解压。</p>
<p><a href="../Default.aspx">[返回文件管理]</a></p>
</form>
</body>
</html>
