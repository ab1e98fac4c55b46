<%@ Page Language="C#" Inherits="amCharts.Column" %>
<%@ Register Assembly="am.Charts" Namespace="am.Charts" TagPrefix="am" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Column</title>
</head>
<body>
    <form id="form1" runat="server">
        <am:ColumnChart ID="ColumnChart1" runat="server" />
    </form>
</body>
</html>
