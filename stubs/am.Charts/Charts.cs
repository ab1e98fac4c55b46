// Stand-in for am.Charts, an ASP.NET chart-control library that draws through a Flash renderer and is
// served by no registry: only the members 002_amCharts calls. The renderer is not rebuilt: each chart
// renders what it was given as plain HTML, a box of the chart's size (the tooltip as its title, the
// plot-area colour as its background) holding its labels and a table: the series IDs with a row of
// values per graph, or a row per pie slice.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace am.Charts
{
    /// <summary>What the charts share: a box (div) of the chart's size holding a table, a th and tds per row.</summary>
    public abstract class Chart : WebControl
    {
        protected Chart() : base(HtmlTextWriterTag.Div) { }

        protected abstract IEnumerable<string[]> Rows();

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<table>");
            foreach (var row in Rows())
            {
                writer.Write("<tr>");
                for (int i = 0; i < row.Length; i++)
                {
                    writer.Write(i == 0 ? "<th>" : "<td>");
                    writer.WriteEncodedText(row[i] ?? "");
                    writer.Write(i == 0 ? "</th>" : "</td>");
                }
                writer.Write("</tr>");
            }
            writer.Write("</table>");
        }
    }

    /// <summary>A chart of graphs over series: DataBind reads the series IDs and each graph's values.</summary>
    public abstract class SeriesChart<TGraph> : Chart where TGraph : ChartGraph
    {
        private List<string[]> rows = new List<string[]>();

        public List<TGraph> Graphs { get; } = new List<TGraph>();
        public object DataSource { get; set; }
        public string DataSeriesIDField { get; set; }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            var series = Read(DataSource, DataSeriesIDField, DataSeriesIDField).Select(p => p.Key).ToList();
            rows = new List<string[]> { new[] { "" }.Concat(series).ToArray() };
            foreach (var graph in Graphs)
            {
                var values = Read(graph.DataSource, graph.DataSeriesItemIDField, graph.DataValueField).ToLookup(p => p.Key, p => p.Value);
                rows.Add(new[] { graph.Title }.Concat(series.Select(id => values[id].FirstOrDefault())).ToArray());
            }
        }

        private static IEnumerable<KeyValuePair<string, string>> Read(object source, string idField, string valueField)
        {
            foreach (var item in source is DataSet ds ? ds.Tables[0].DefaultView : (IEnumerable)source)
                yield return new KeyValuePair<string, string>(DataBinder.GetPropertyValue(item, idField, null), DataBinder.GetPropertyValue(item, valueField, null));
        }

        protected override IEnumerable<string[]> Rows() => rows;
    }

    public class LineChart : SeriesChart<LineChartGraph> { }

    public class ColumnChart : SeriesChart<ColumnChartGraph>
    {
        public int Depth { get; set; }
        public int ColumnGrowTime { get; set; }
        public Color PlotAreaBackgroundColor { get => BackColor; set => BackColor = value; }
        public string ChartDirectory { get; set; }
        public string ColumnDataLabelFormatString { get; set; }
        public string LineBalloonTextFormatString { get; set; }
    }

    public class PieChart : Chart
    {
        public List<PieChartDataItem> Items { get; } = new List<PieChartDataItem>();
        public List<ChartLabel> Labels { get; } = new List<ChartLabel>();
        public double ScientificMax { get; set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (var label in Labels)
            {
                writer.Write("<p>");
                writer.WriteEncodedText(label.Text);
                writer.Write("</p>");
            }
            base.RenderContents(writer);
        }

        protected override IEnumerable<string[]> Rows() =>
            Items.Select(item => new[] { item.Title, item.Value.ToString(), item.PullOut ? "pulled out" : "in place" });
    }

    public abstract class ChartGraph
    {
        public object DataSource { get; set; }
        public string DataSeriesItemIDField { get; set; }
        public string DataValueField { get; set; }
        public string Title { get; set; }
    }

    public class LineChartGraph : ChartGraph
    {
        public LineChartBulletTypes Bullet { get; set; }
    }

    public class ColumnChartGraph : ChartGraph
    {
        public ColumnChartGraphTypes GraphType { get; set; }
    }

    public enum LineChartBulletTypes { Square }

    public enum ColumnChartGraphTypes { Column }

    public class PieChartDataItem
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public double Value { get; set; }
        public bool PullOut { get; set; }
        public int LabelRadius { get; set; }
    }

    public class ChartLabel
    {
        internal readonly string Text;

        public ChartLabel(string text, int x, int y)
        {
            Text = text;
        }
    }
}
