<%@ Page Language="C#" Inherits="amCharts.Line" %>
<%@ Register Assembly="am.Charts" Namespace="am.Charts" TagPrefix="am" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Line</title>
</head>
<body>
    <form id="form1" runat="server">
        <am:LineChart ID="LineChart1" runat="server" />
    </form>
</body>
</html>
