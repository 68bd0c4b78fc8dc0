<%@ Page Language="C#" Inherits="FileEdit" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>在线编辑文件</title></head>
<body>
<form id="Form1" runat="server">
<fs:NavBar ID="NavBar1" runat="server" />
<fs:CurrLocation ID="CurrLocation1" runat="server" />
<div>
    文件编码：<asp:DropDownList ID="ddlFileEncodingList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlFileEncodingList_OnSelectedIndexChanged" />
    <asp:CheckBox ID="chkAutoWrap" runat="server" Text="自动换行" Checked="true" AutoPostBack="true" OnCheckedChanged="chkAutoWrap_OnCheckedChanged" />
</div>
<asp:TextBox ID="txtFileContent" runat="server" TextMode="MultiLine" Rows="25" Columns="100" />
<div>
    保存编码：<asp:DropDownList ID="ddlWriteFileEncodingList" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
</div>
<asp:Panel ID="panelConfirm" runat="server" Visible="false">
    <asp:Label ID="lblConfirm" runat="server" Text="保存编码与文件编码不同，确定要以新的编码保存吗？" />
    <asp:Button ID="btnConfirm" runat="server" Text="确定" OnClick="btnConfirm_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" />
</asp:Panel>
<div>
    另存为：<asp:TextBox ID="txtSaveAs" runat="server" />
    <asp:Button ID="btnSaveAs" runat="server" Text="另存为" OnClick="btnSaveAs_Click" />
</div>
<asp:Label ID="lblResult" runat="server" />
<p><a href="Route.aspx?SubPath=<%= Server.UrlEncode(subPath) %>">[返回文件列表]</a></p>
</form>
</body>
</html>
