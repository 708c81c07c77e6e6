/*
 * Describes one repeat series for a report and turns its values into chart points.
 * UNCRangeChartData plots relative uncertainty against either the run value or Value2, depending
 * on UseOutputValue.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Model
{
    public class ReportRepeat
    {
        public string Name { get; set; }

        public string RunName { get; set; }

        public string RunUnit { get; set; }

        public List<ReportRepeatValue> ReportRepeatValues { get; set; }

        public bool UseOutputValue { get; set; }

        /// <summary>
        /// A new collection is built on every read, so changes to ReportRepeatValues show up on the
        /// next get. A null ReportRepeatValues throws.
        /// </summary>
        public ObservableCollection<GraphChartModel> UNCRangeChartData
        {
            get
            {
                var data = new ObservableCollection<GraphChartModel>();
                foreach (var repeatValue in ReportRepeatValues)
                {
                    var graphModel = new GraphChartModel(Name, 0, 0);
                    // Only the text before the first space is kept, so "12.5 %" becomes 12.5.
                    // double.Parse uses the current culture and throws FormatException on
                    // non-numeric text.
                    var x1 = repeatValue.RunValue.Split(' ')[0];
                    var y1 = repeatValue.RelativeUncertainty2.Split(' ')[0];
                    var x2 = repeatValue.Value2.Split(' ')[0];
                    graphModel.X = UseOutputValue ? double.Parse(x2) : double.Parse(x1);
                    graphModel.Y = double.Parse(y1);
                    data.Add(graphModel);
                }
                return data;
            }
        }
    }

    /// <summary>
    /// Stores each run both as numbers and as display strings; the chart reads only the strings.
    /// </summary>
    public class ReportRepeatValue
    {
        public double Value { get; set; }
        public double RelativeUncertainty { get; set; }
        public string RunValue { get; set; }
        public string Value2 { get; set; }
        public string RelativeUncertainty2 { get; set; }
    }
}
