/*
 * Fetches the amCharts demo pages from a site started by Served.Start and checks what they render
 * by scraping the HTML with regular expressions. Rows turns each table row into its decoded cell
 * texts, and Box picks out a chart's opening div tag so that its inline style can be checked.
 * SeriesChart holds the checks that the line and column charts share: the header row must list the
 * expected years, and each graph row starts with its title and holds values within bounds derived
 * from each year.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The 002_amCharts pages as served by scripts/serve.sh; the am.Charts stand-in renders each chart
    /// as a box (div) holding a table.
    /// </summary>
    public class AmChartsTests
    {
        /// <summary>
        /// The site is started once, when the class is first used, and page names are appended to
        /// this string directly.
        /// </summary>
        private static readonly string Site = Served.Start("002_amCharts", 8081);

        private static string Page(string name)
        {
            using (var web = new WebClient { Encoding = Encoding.UTF8 }) return web.DownloadString(Site + name);
        }

        /// <summary>
        /// Only the opening tag with its attributes is returned, or an empty string when no div has
        /// that id, so a style check on a missing chart fails instead of throwing.
        /// </summary>
        private static string Box(string html, string id) => Regex.Match(html, "<div id=\"" + id + "\"[^>]*>").Value;

        /// <summary>
        /// The non-greedy patterns take each row and cell separately, and header and data cells are
        /// treated alike. Since "." does not match a newline, a row or cell split across lines is
        /// not found.
        /// </summary>
        private static string[][] Rows(string html) =>
            Regex.Matches(html, "<tr>(.*?)</tr>").Cast<Match>()
                .Select(row => Regex.Matches(row.Groups[1].Value, "<t[hd]>(.*?)</t[hd]>").Cast<Match>()
                    .Select(cell => WebUtility.HtmlDecode(cell.Groups[1].Value)).ToArray()).ToArray();

        /// <summary>Series first..first+count-1; graph 1's values below the year, graph 2's below year + year / 3.</summary>
        private static string SeriesChart(string page, string id, int first, int count, params string[] titles)
        {
            var html = Page(page);
            var rows = Rows(html);
            // The first header cell is the label column and is skipped. For Line, the rest must be
            // 1987 through 2009 (23 years).
            var years = rows[0].Skip(1).Select(int.Parse).ToArray();
            Assert.Equal(Enumerable.Range(first, count), years);
            Assert.Equal(titles, rows.Skip(1).Select(row => row[0]));
            for (int i = 0; i < count; i++)
            {
                // Only rows 1 and 2 are checked, so titles needs at least two entries.
                double value = double.Parse(rows[1][i + 1]), value1 = double.Parse(rows[2][i + 1]);
                Assert.True(value >= 0 && value < years[i], titles[0] + " " + years[i] + ": " + value);
                // The bound uses integer division, so for 2000 graph 2 must stay below 2000 + 666
                // = 2666, while graph 1 must stay below 2000.
                Assert.True(value1 >= 0 && value1 < years[i] + years[i] / 3, titles[1] + " " + years[i] + ": " + value1);
            }
            return Box(html, id);
        }

        [Fact]
        public void Default_IsTheEmptyForm()
        {
            var html = Page("Default.aspx");
            Assert.Matches("<form [^>]*id=\"form1\"", html);
            Assert.DoesNotContain("<table", html);
        }

        [Fact]
        public void Line_Shows23YearsFrom1987AndTwoGraphsWithinTheirBounds()
        {
            var box = SeriesChart("Line.aspx", "LineChart1", 1987, 23, "测试1", "测试2");
            Assert.Contains("width:600px", box);
            Assert.Contains("height:400px", box);
        }

        [Fact]
        public void Column_Shows10YearsFrom2000TwoGraphsAndAYellowPlotArea()
        {
            var box = SeriesChart("Column.aspx", "ColumnChart1", 2000, 10, "测试", "测试1");
            Assert.Contains("width:600px", box);
            Assert.Contains("height:500px", box);
            Assert.Contains("background-color:Yellow", box);
        }

        [Fact]
        public void PieChart_ShowsTenPulledOutSlicesItsLabelAndTooltip()
        {
            var html = Page("PieChart.aspx");
            // No header row is expected, and each of the ten rows must be exactly the name prefix
            // with i, then i, then "pulled out". For example, row 3 ends in "3" and "pulled out".
            Assert.Equal(Enumerable.Range(0, 10).Select(i => new[] { "张三" + i, i.ToString(), "pulled out" }), Rows(html));
            Assert.Contains("<p>测试饼图</p>", html);
            Assert.Contains("title=\"测试饼图2\"", Box(html, "PieChart1"));
        }
    }
}
