<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server">
<title>新页面</title>
</head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
