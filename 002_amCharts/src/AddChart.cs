/*
 * Four ASP.NET pages set up chart controls in Page_Load, and the charts are rebuilt on every
 * request. The line and column pages fill one DataSet table with a year column and two columns of
 * random values. Each adds two graphs on that DataSet, keyed by year, one reading val and one
 * reading val1. Each then sets the chart's own source and series field before calling DataBind.
 * The pie page adds ten items straight to the control without a DataSet, and _Default's Page_Load
 * is empty.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using am.Charts;
using System.Drawing;
namespace amCharts
{
    public class Line : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected LineChart LineChart1;

        /// <summary>
        /// Nothing checks IsPostBack, so every request gets freshly generated random data.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            System.Data.DataSet ds = new System.Data.DataSet("Line");
            System.Data.DataTable dt = new System.Data.DataTable("LineTable");
            // The columns are created with no type, so they hold strings, and the numbers are
            // stored through ToString.
            System.Data.DataColumn dcyear = new System.Data.DataColumn("year");
            System.Data.DataColumn dcval = new System.Data.DataColumn("val");
            System.Data.DataColumn dcval1 = new System.Data.DataColumn("val1");
            dt.Columns.Add(dcyear);
            dt.Columns.Add(dcval);
            dt.Columns.Add(dcval1);

            System.Random rd = new Random();
            // The upper bound is exclusive, giving 23 rows for the years 1987 through 2009.
            for (int i = 1987; i < 2010; i++)
            {
                System.Data.DataRow dr = dt.NewRow();
                dr[dcyear] = i.ToString();
                // NextDouble is in [0, 1), so val falls in [0, i); for 2000 it stays below 2000.
                dr[dcval] = (rd.NextDouble() * i).ToString();
                // i / 3 is integer division, so for 2000 the bound is 2000 + 666 = 2666 and val1
                // falls in [0, 2666).
                dr[dcval1] = (rd.NextDouble() * (i + i / 3)).ToString();
                dt.Rows.Add(dr);
            }
            ds.Tables.Add(dt);

            LineChart1.Width = 600;
            LineChart1.Height = 400;

            LineChartGraph graph1 = new LineChartGraph();
            graph1.Bullet = LineChartBulletTypes.Square;
            // Both graphs share the same DataSet and year key, and differ only in the value column
            // they read.
            graph1.DataSource = ds;
            graph1.DataSeriesItemIDField = "year";
            graph1.DataValueField = "val";
            graph1.Title = "测试1";
            LineChart1.Graphs.Add(graph1);

            LineChartGraph graph2 = new LineChartGraph();
            graph2.Bullet = LineChartBulletTypes.Square;
            graph2.DataSource = ds;
            graph2.DataSeriesItemIDField = "year";
            graph2.DataValueField = "val1";
            graph2.Title = "测试2";
            LineChart1.Graphs.Add(graph2);
            // The chart itself also gets the DataSet and year field, and DataBind runs last, after
            // both graphs are in Graphs.
            LineChart1.DataSource = ds;
            LineChart1.DataSeriesIDField = "year";
            LineChart1.DataBind();
        }
    }

    public class Column : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected ColumnChart ColumnChart1;

        protected void Page_Load(object sender, EventArgs e)
        {
            System.Data.DataSet ds = new System.Data.DataSet("column");

            System.Data.DataTable dt = new System.Data.DataTable("columnTable");

            System.Data.DataColumn dcyear = new System.Data.DataColumn("year");

            System.Data.DataColumn dcval = new System.Data.DataColumn("val");

            System.Data.DataColumn dcval1 = new System.Data.DataColumn("val1");

            dt.Columns.Add(dcyear);

            dt.Columns.Add(dcval);

            dt.Columns.Add(dcval1);

            System.Random rd = new Random();

            // This loop gives ten rows, for 2000 through 2009, using the same value formulas as
            // the line page.
            for (int i = 2000; i < 2010; i++)
            {
                System.Data.DataRow dr = dt.NewRow();

                dr[dcyear] = i.ToString();

                dr[dcval] = (rd.NextDouble() * i).ToString();

                dr[dcval1] = (rd.NextDouble() * (i + i / 3)).ToString();

                dt.Rows.Add(dr);

            }
            ds.Tables.Add(dt);
            ColumnChart1.Depth = 10;
            ColumnChart1.ColumnGrowTime = 5;
            ColumnChart1.Width = 600;

            ColumnChart1.Height = 500;

            ColumnChart1.PlotAreaBackgroundColor = Color.Yellow;
            // The path begins with "~", so it is relative to the application root.
            ColumnChart1.ChartDirectory = "~/amcharts/amcolumn/";

            ColumnChartGraph graph = new ColumnChartGraph();

            graph.DataSource = ds;

            graph.DataSeriesItemIDField = "year";

            graph.Title = "测试";

            graph.DataValueField = "val";

            graph.GraphType = ColumnChartGraphTypes.Column;

            // The two column graphs mirror the line page's pair: one on val, one on val1, both
            // keyed by year.
            ColumnChart1.Graphs.Add(graph);

            ColumnChartGraph graph1 = new ColumnChartGraph();

            graph1.DataSource = ds;

            graph1.DataSeriesItemIDField = "year";

            graph1.Title = "测试1";

            graph1.DataValueField = "val1";

            graph1.GraphType = ColumnChartGraphTypes.Column;

            ColumnChart1.Graphs.Add(graph1);

            ColumnChart1.ColumnDataLabelFormatString = "{value}";

            ColumnChart1.LineBalloonTextFormatString = "{value}";

            ColumnChart1.DataSource = ds;

            ColumnChart1.DataSeriesIDField = "year";

            ColumnChart1.DataBind();
        }
    }

    public class PieChart : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected am.Charts.PieChart PieChart1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // This builds ten items with values 0 through 9, so the first slice has value zero.
            for (int i = 0; i < 10; i++)
            {
                PieChartDataItem item = new PieChartDataItem();

                item.Description = "Description" + i.ToString();

                item.Title = "张三" + i.ToString();

                item.LabelRadius = 1;

                item.Value = i;

                item.PullOut = true;

                // Items go straight into the control's Items collection, so this page never calls
                // DataBind.
                PieChart1.Items.Add(item);
            }

            PieChart1.Width = 600;
            PieChart1.Height = 500;

            PieChart1.ScientificMax = 20;

            PieChart1.Labels.Add(new ChartLabel("测试饼图",100,20));
            PieChart1.ToolTip = "测试饼图2";
        }
    }
    
    /// <summary>
    /// This page declares only the form field and has no chart logic.
    /// </summary>
    public class _Default : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
