<%@ Page Language="C#" Inherits="amCharts._Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Default</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
