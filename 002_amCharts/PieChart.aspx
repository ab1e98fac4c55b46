<%@ Page Language="C#" Inherits="amCharts.PieChart" %>
<%@ Register Assembly="am.Charts" Namespace="am.Charts" TagPrefix="am" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>PieChart</title>
</head>
<body>
    <form id="form1" runat="server">
        <am:PieChart ID="PieChart1" runat="server" />
    </form>
</body>
</html>
