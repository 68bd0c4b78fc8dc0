<%@ Language="VBScript" CodePage="65001" %>
<html>
<head>
<title>新页面</title>
</head>
<body>
<%
%>
</body>
</html>
