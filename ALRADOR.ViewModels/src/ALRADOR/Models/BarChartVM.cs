/*
 * Builds a horizontal stacked-percentage bar chart for one row of named area values, with one
 * series per key. Each series is coloured from the user's colour schema or, when its key is
 * missing there, from a colour seeded by its position. The constructor does all the work.
 * SeekColour reads the colour schema held by the main view model, so that schema must be loaded
 * before a chart is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiveCharts;
using LiveCharts.Wpf;
using ALRADOR.ViewModels.ViewModels;
using System.Windows;
using System.Windows.Media;

namespace ALRADOR.Models
{
    public class BarChartVM
    {
        public Func<ChartPoint, string> PointLabel { get; set; }
        public Func<double, string> Formatter { get; set; }

        private List<string> Keys { get; set; }
        private List<double> Datum { get; set; }
        public double Total { get; set; }
        public double Percentage { get; set; }

        public int Size { get; set; }

        public string[] Labels { get; set; }

        public SeriesCollection SeriesCollection { get; set; }

        public BarChartVM(string name, Dictionary<string, double> dict, int size)
        {
            SeriesCollection = new SeriesCollection();

            // Participation is the point's share of the stacked row, so a value that is a quarter
            // of the total is labelled as 25 percent in parentheses.
            PointLabel = chartPoint => string.Format("({0:P})", chartPoint.Participation);

            Formatter = val => val.ToString("P");

            Keys = dict.Keys.ToList();
            Datum = dict.Values.ToList();
            
            Total = Datum.Sum();

            Size = size;

            Labels = new[] { name };

            for (var i = 0; i < dict.Count; i++)
            {
                var color = SeekColour(Keys[i], i);

                // Each key becomes its own series holding one value, and StackMode.Percentage
                // stacks the series in one row scaled to 100 percent. The title carries the key,
                // the value and the rounded share on three lines: key Office with 30 out of a
                // total of 120 gives Office, 30 and 25%.
                SeriesCollection.Add(new StackedRowSeries
                {
                    Title = Keys[i] + "\n" + Datum[i] + "\n" + Math.Round(((Datum[i] * 100) / Total),2).ToString() + "%",
                    Values = new ChartValues<double>
                    {
                        Datum[i]
                    },                   

                    StackMode = StackMode.Percentage,
                    DataLabels = true,
                    LabelPoint = PointLabel,
                    MaxRowHeight = Size,
                    Fill = color
                });
            }
        }

        /// <summary>
        /// A schema colour is built from the first three bytes of the label's list, read as red,
        /// green and blue. Otherwise Random is seeded with the position, so the same index gives
        /// the same fallback colour on each rebuild, even when the key at that index differs.
        /// </summary>
        public Brush SeekColour(string label, int i)
        {
            Brush color;
            Random rnd = new Random(i);

            if (ViewModels.ViewModels.MainViewModel.Instance.ColorsVM.ColorsByUser.ContainsKey(label))
                        color = new SolidColorBrush(System.Windows.Media.Color.FromRgb(ViewModels.ViewModels.MainViewModel.Instance.ColorsVM.ColorsByUser[label][0], 
                                                                                       ViewModels.ViewModels.MainViewModel.Instance.ColorsVM.ColorsByUser[label][1], 
                                                                                       ViewModels.ViewModels.MainViewModel.Instance.ColorsVM.ColorsByUser[label][2]));
            else
                        color = new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)(rnd.Next(256)), (byte)(rnd.Next(256)), (byte)(rnd.Next(256))));
           
            return color;
        }
    }
}
