<%@ Control Language="C#" Inherits="MSManager.Web.FileList2" %>
<%@ Import Namespace="FSManager.Components" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><asp:Literal ID="title" runat="server" Text="文件管理" /></head>
<body>
<asp:Literal ID="copyright" runat="server" />
<form id="aspnetform" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<fs:FSOprSupport_2 ID="FSOprSupport_21" runat="server" />
<fs:FSOprSupport_2_ForKeyboardEvents ID="FSOprSupport_2_ForKeyboardEvents1" runat="server" />
<fs:NavBar ID="NavBar1" runat="server" />
<fs:CurrLocation ID="CurrLocation1" runat="server">当前位置：<%= Server.HtmlEncode(currPosition) %></fs:CurrLocation>
<script type="text/javascript">
function changeFileTemplate() {
    var ddl = document.getElementById('<%= ddlFileTemplateList.ClientID %>');
    var txt = document.getElementById('<%= txtFileName.ClientID %>');
    var name = txt.value.indexOf('.') > 0 ? txt.value.substring(0, txt.value.lastIndexOf('.')) : (txt.value || 'NewFile');
    txt.value = name + '.' + ddl.value;
}
function setRename(fsType, fsName) {
    document.getElementById('fsTypeForRename').value = fsType;
    document.getElementById('oldFSNameForRename').value = fsName;
    document.getElementById('<%= txtFSName.ClientID %>').value = fsName;
    document.getElementById('<%= txtFSName.ClientID %>').focus();
}
</script>
<div>
    <asp:ImageButton ID="UpBtn" runat="server" CommandName="ToPrevDirectory" OnClick="Act" AlternateText="[向上]" CausesValidation="false" />
    <asp:ImageButton ID="RefreshBtn" runat="server" CommandName="Refresh" OnClick="Act" AlternateText="[刷新]" CausesValidation="false" />
    <asp:ImageButton ID="del" runat="server" CommandName="Delete" OnClick="Act" AlternateText="[删除]" CausesValidation="false" />
    <asp:ImageButton ID="cut" runat="server" CommandName="Cut" OnClick="Act" AlternateText="[剪切]" CausesValidation="false" />
    <asp:ImageButton ID="copy" runat="server" CommandName="Copy" OnClick="Act" AlternateText="[复制]" CausesValidation="false" />
    <asp:ImageButton ID="pas" runat="server" CommandName="Paste" OnClick="Act" AlternateText="[粘贴]" CausesValidation="false" />
    <asp:ImageButton ID="upload" runat="server" CommandName="Upload" OnClick="Act" AlternateText="[上传]" CausesValidation="false" />
    <a href="Switcher.aspx?Style=1&amp;SubPath=<%= Server.UrlEncode(subPath) %>">[表格显示]</a>
    <a href="SetFSSideBar.aspx?act=open&amp;URL=<%= Server.UrlEncode(Request.RawUrl) %>" style="display:<%= openSpacePanelDisplayPropertyValue %>">[打开空间面板]</a>
</div>
<div id="spacePanel" style="display:<%= closeSpacePanelDisplayPropertyValue %>;float:right;">
    <a href="SetFSSideBar.aspx?act=close&amp;URL=<%= Server.UrlEncode(Request.RawUrl) %>">[关闭空间面板]</a><br />
    <iframe src="SpaceInfo.aspx?SubPath=<%= Server.UrlEncode(subPath) %>" width="220" height="260" frameborder="0"></iframe>
</div>
<asp:Label ID="lblInfo" runat="server" />
<asp:DataList ID="myDataList" runat="server" RepeatDirection="Horizontal" RepeatColumns="5" CssClass="thumbList">
    <ItemTemplate>
        <div class="thumb">
            <div class="fsIcon"><%# Format.GetFsTypeIcon_2(Eval("FsType").ToString()) %></div>
            <input type="checkbox" name="chkBox" value="<%# Container.ItemIndex %>|<%# Eval("FsType") %>|<%# Eval("FsSize") %>" />
            <input type="hidden" name="fsName<%# Container.ItemIndex %>" value="<%# Server.HtmlEncode(Eval("FsName").ToString()) %>" />
            <%# ShowFsName(serverDomainToVisitUserSpace, userID, Eval("FsLink").ToString(), Eval("FsType").ToString(), Eval("FsName").ToString(), Eval("FsLink").ToString()) %>
            <div><%# Format.FormatFileLength(Eval("FsType").ToString(), Eval("FsSize").ToString()) %></div>
            <a href="javascript:setRename('<%# Eval("FsType") %>', '<%# HttpUtility.JavaScriptStringEncode(Eval("FsName").ToString()) %>');">[重命名]</a>
        </div>
    </ItemTemplate>
</asp:DataList>
<asp:Label ID="lblHidden" runat="server" />
<table id="tbFileFooter" runat="server"><tr><td><asp:Label ID="lblInfo2" runat="server" /></td></tr></table>

<asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
    新建文件：<asp:DropDownList ID="ddlFileTemplateList" runat="server">
        <asp:ListItem Value="txt">文本文件(txt)</asp:ListItem>
        <asp:ListItem Value="html">网页(html)</asp:ListItem>
        <asp:ListItem Value="asp">asp</asp:ListItem>
        <asp:ListItem Value="aspx">aspx</asp:ListItem>
        <asp:ListItem Value="css">样式表(css)</asp:ListItem>
        <asp:ListItem Value="xml">xml</asp:ListItem>
    </asp:DropDownList>
    <asp:TextBox ID="txtFileName" runat="server" Text="NewFile.txt" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="txtFileName" ErrorMessage="请输入文件名" Display="None" ValidationGroup="newFile" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="txtFileName" ValidationExpression="[^\\/:*?&quot;<>|]+" ErrorMessage="文件名中含有非法字符" Display="None" ValidationGroup="newFile" />
    <asp:Button ID="btnCreateNewFile" runat="server" Text="新建文件" OnClick="btnCreateNewFile_Click" ValidationGroup="newFile" />
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" ShowMessageBox="true" ShowSummary="false" ValidationGroup="newFile" />
</ContentTemplate></asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress1" runat="server" AssociatedUpdatePanelID="UpdatePanel1"><ProgressTemplate>正在创建...</ProgressTemplate></asp:UpdateProgress>

<asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate>
    新建文件夹：<asp:TextBox ID="txtNewDirName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtNewDirName" ErrorMessage="请输入文件夹名" Display="None" ValidationGroup="newDir" />
    <asp:RegularExpressionValidator ID="revUserPwd" runat="server" ControlToValidate="txtNewDirName" ValidationExpression="[^\\/:*?&quot;<>|]+" ErrorMessage="文件夹名中含有非法字符" Display="None" ValidationGroup="newDir" />
    <asp:Button ID="btnCreateNewDirectory" runat="server" Text="新建文件夹" OnClick="btnCreateNewDirectory_Click" ValidationGroup="newDir" />
    <asp:ValidationSummary ID="ValidationSummary2" runat="server" ShowMessageBox="true" ShowSummary="false" ValidationGroup="newDir" />
</ContentTemplate></asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress2" runat="server" AssociatedUpdatePanelID="UpdatePanel2"><ProgressTemplate>正在创建...</ProgressTemplate></asp:UpdateProgress>

<asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate>
    <input type="hidden" id="fsTypeForRename" name="fsTypeForRename" />
    <input type="hidden" id="oldFSNameForRename" name="oldFSNameForRename" />
    重命名为：<asp:TextBox ID="txtFSName" runat="server" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtFSName" ErrorMessage="请输入新名称" Display="None" ValidationGroup="rename" />
    <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="txtFSName" ValidationExpression="[^\\/:*?&quot;<>|]+" ErrorMessage="名称中含有非法字符" Display="None" ValidationGroup="rename" />
    <asp:Button ID="btnRenameFS" runat="server" Text="重命名" OnClick="btnRenameFS_Click" ValidationGroup="rename" />
    <asp:ValidationSummary ID="ValidationSummary3" runat="server" ShowMessageBox="true" ShowSummary="false" ValidationGroup="rename" />
</ContentTemplate></asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress3" runat="server" AssociatedUpdatePanelID="UpdatePanel3"><ProgressTemplate>正在重命名...</ProgressTemplate></asp:UpdateProgress>

<asp:UpdatePanel ID="UpdatePanel_For_Zip" runat="server"><ContentTemplate>
    压缩选中项为：<asp:TextBox ID="txtZipFileName" runat="server" />
    <label><input type="radio" name="radio_zipType" value="zip" checked="checked" />zip</label>
    <label><input type="radio" name="radio_zipType" value="rar" />rar</label>
    <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="txtZipFileName" ErrorMessage="请输入压缩文件名" Display="None" ValidationGroup="zip" />
    <asp:Button ID="btnZip" runat="server" Text="压缩" OnClick="btnZip_Click" ValidationGroup="zip" />
    <asp:ValidationSummary ID="ValidationSummary4" runat="server" ShowMessageBox="true" ShowSummary="false" ValidationGroup="zip" />
</ContentTemplate></asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress4" runat="server" AssociatedUpdatePanelID="UpdatePanel_For_Zip"><ProgressTemplate>正在压缩...</ProgressTemplate></asp:UpdateProgress>

<asp:UpdatePanel ID="UpdatePanel_For_Unzip" runat="server"><ContentTemplate>
    <table><tr><td>解压选中的压缩文件到：
        <asp:RadioButtonList ID="rbnUnzipLocation" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" RepeatLayout="Flow" OnSelectedIndexChanged="rbnUnzipLocation_OnSelectedIndexChanged">
            <asp:ListItem Value="current" Selected="True">当前目录</asp:ListItem>
            <asp:ListItem Value="other">其它目录</asp:ListItem>
        </asp:RadioButtonList></td></tr>
        <tr id="panel_dirListForUnzip" runat="server" visible="false"><td><asp:DropDownList ID="ddlDirListForUnzip" runat="server" /></td></tr>
    </table>
    <asp:Button ID="btnUnzip" runat="server" Text="解压" OnClick="btnUnzip_Click" CausesValidation="false" />
</ContentTemplate></asp:UpdatePanel>
<asp:UpdateProgress ID="UpdateProgress5" runat="server" AssociatedUpdatePanelID="UpdatePanel_For_Unzip"><ProgressTemplate>正在解压...</ProgressTemplate></asp:UpdateProgress>
</form>
</body>
</html>
