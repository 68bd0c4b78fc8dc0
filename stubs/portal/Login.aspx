<%-- 登录门户的替身：本程序由已登录用户的门户打开并调用 API.Prepare，门户本身不在本项目中。
     此页只问用户名，在启动命令给定的空间根目录(环境变量 FS_SPACE_ROOT)下取该用户的文件夹(不存在则创建)，
     用 API.GetSpaceUsed 统计，以 web.config 中 SpaceCapacity 为容量调用 API.Prepare，然后打开文件管理。 --%>
<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["act"] == "logout")
        {
            FSManager.Components.API.Logout();
            lblMsg.Text = "已退出登录。";
        }
    }

    protected void btnLogin_Click(object sender, EventArgs e)
    {
        string userID = txtUserID.Text.Trim();
        if (userID.Length == 0 || !FSManager.Components.Utility.SecurityHelper.IsValidDirectoryName(userID) || userID.StartsWith("."))
        {
            lblMsg.Text = "请输入有效的用户名！";
            return;
        }
        string dir = System.IO.Path.Combine(Environment.GetEnvironmentVariable("FS_SPACE_ROOT"), userID);
        System.IO.Directory.CreateDirectory(dir);
        long fsObjCount = 0, fileCount = 0;
        double used = FSManager.Components.API.GetSpaceUsed(dir, ref fsObjCount, ref fileCount);
        double capacity = double.Parse(System.Configuration.ConfigurationManager.AppSettings["SpaceCapacity"]);
        FSManager.Components.API.Prepare(userID, dir, capacity, used, fsObjCount, fileCount);
        Response.Redirect("~/MySpace/User/A/FS/Default.aspx");
    }
</script>
<!DOCTYPE html>
<html>
<head><title>登录</title></head>
<body>
    <form id="form1" runat="server">
        用户名：<asp:TextBox ID="txtUserID" runat="server" />
        <asp:Button ID="btnLogin" runat="server" Text="登录" OnClick="btnLogin_Click" />
        <a href="Login.aspx?act=logout">退出登录</a>
        <div><asp:Label ID="lblMsg" runat="server" ForeColor="Red" /></div>
    </form>
</body>
</html>
