/*
 * Builds a bar chart model from two named values and checks its single label, its total and one
 * stacked segment per entry; Total is the sum of the entries, 25 + 55 = 80, not the third argument
 * 65.
 */
using System.Collections.Generic;
using System.Linq;
using ALRADOR.Models;
using LiveCharts;
using Xunit;

namespace ALRADOR.Tests
{
    public class ChartTests
    {
        [Fact]
        public void BarChartModelMakesOneSegmentPerEntryTitledWithItsShare()
        {
            var chart = new BarChartModel("GFA", new Dictionary<string, double> { { "Residential", 25 }, { "Office", 55 } }, 65);

            Assert.Equal(new[] { "GFA" }, chart.Labels);
            Assert.Equal(80, chart.Total);
            // Each title is the name, the value and its share of 80, joined by newlines: 25 / 80 =
            // 31.25% and 55 / 80 = 68.75%.
            Assert.Equal(new[] { "Residential\n25\n31.25%", "Office\n55\n68.75%" }, chart.SeriesCollection.Select(x => x.Title));
            Assert.All(chart.SeriesCollection, x => Assert.Equal(StackMode.Percentage, x.StackMode));
            Assert.Equal(new[] { 25.0 }, chart.SeriesCollection[0].Values);
        }
    }
}
