/*
 * Turns a dictionary of named values into a LiveCharts chart with one row, where each entry
 * becomes a stacked row segment. Segments are scaled to percentages of that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiveCharts;
using LiveCharts.Wpf;

namespace ALRADOR.Models
{
    public class BarChartModel
    {
        private List<string> Keys { get; set; }
        private List<double> Datum { get; set; }
        public double Total { get; set; }
        public double Percentage { get; set; }
        public int MaxRowHeight { get; set; }
        public string[] Labels { get; set; }
        public SeriesCollection SeriesCollection { get; set; }
        public Func<double, string> Formatter { get; set; }
        public Func<ChartPoint, string> PointLabel { get; set; }

        public BarChartModel(string name, Dictionary<string, double> dict, int size) 
        {
            SeriesCollection = new SeriesCollection();
            // Participation is the point's share of its stack, so the P format renders 0.25 as
            // 25%.
            PointLabel = chartPoint => string.Format("({0:P})", chartPoint.Participation);
            Formatter = val => val.ToString("P");
            // Keys and Values enumerate in matching order, so index i pairs each key with its
            // value.
            Keys = dict.Keys.ToList();
            Datum = dict.Values.ToList();

            Total = Datum.Sum();

            // A single label puts every series on one shared row.
            Labels = new string[] { name };  
            MaxRowHeight = size;
            
            for (int i = 0; i < dict.Count; i++)
            {
                // With values 30 and 10, Total is 40, so the titles end in 75% and 25%.
                SeriesCollection.Add(new StackedRowSeries
                {
                    Title = Keys[i] + "\n" + Datum[i] + "\n" + Math.Round(Datum[i] * 100 / Total, 2).ToString()+"%",
                    Values = new ChartValues<double> { Datum[i] },
                    StackMode = StackMode.Percentage,
                    DataLabels = true,
                    LabelPoint = PointLabel,
                    MaxRowHeight = MaxRowHeight
                });
            }
        }
    }
}
