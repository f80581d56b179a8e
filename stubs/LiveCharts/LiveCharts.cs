// Stand-in for LiveCharts (a chart renderer, not served here): plain data holders that draw nothing,
// with only the members the project uses.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using LiveCharts.Wpf;

namespace LiveCharts
{
    /// <summary>
    /// The series of one chart.
    /// </summary>
    public class SeriesCollection : List<StackedRowSeries>
    {
    }

    /// <summary>
    /// The values of one series.
    /// </summary>
    public class ChartValues<T> : List<T>
    {
    }

    /// <summary>
    /// One drawn point, with its share of the stack it belongs to.
    /// </summary>
    public class ChartPoint
    {
        public double Participation { get; set; }
    }

    /// <summary>
    /// How stacked series add up.
    /// </summary>
    public enum StackMode
    {
        Values,
        Percentage
    }
}

namespace LiveCharts.Wpf
{
    /// <summary>
    /// One segment of a horizontal stacked bar.
    /// </summary>
    public class StackedRowSeries
    {
        // Held as object so that the series loads where WPF is absent, as long as Fill is not read.
        private object _fill;

        public string Title { get; set; }
        public ChartValues<double> Values { get; set; }
        public StackMode StackMode { get; set; }
        public bool DataLabels { get; set; }
        public Func<ChartPoint, string> LabelPoint { get; set; }
        public double MaxRowHeight { get; set; }
        public Brush Fill { get => (Brush)_fill; set => _fill = value; }
    }
}
