/*
 * Holds a named data table of uncertainty contributions and turns it into pie-chart slices. Each
 * slice is one row's squared value as a percentage of the total of all squared values, built on
 * the first read and then cached.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;

namespace Mitevik.Pelrevo.Calculation
{
    public class UncertaintyTable
    {
        public string Name { get; set; }
        public DataTable Table { get; set; }

        private ObservableCollection<PieChartModel> PieChartModels;

        public ObservableCollection<PieChartModel> PieChartValues {
            get
            {
                // Built only once, so later changes to Table are not reflected.
                if (PieChartModels == null)
                {
                    PieChartModels = new ObservableCollection<PieChartModel>();
                    var finalIndex = Table.Columns[Table.Columns.Count - 1].ColumnName;
                    var total = 0.0;
                    // The last row is left out; each row's title comes from the second column and
                    // its value from the last column.
                    for (var row = 0; row < Table.Rows.Count - 1; row++)
                    {
                        var title = Table.Rows[row][Table.Columns[1].ColumnName].ToString();
                        // Only the text before the first space is parsed, with current-culture
                        // rules; a row that fails to parse or gives NaN or zero gets no slice.
                        if (double.TryParse(Table.Rows[row][finalIndex].ToString().Split(' ')[0].Trim(), out double value) && !double.IsNaN(value) && value != 0)
                        {
                            var variance = Math.Pow(value, 2);
                            PieChartModels.Add(new PieChartModel()
                            {
                                Title = title,
                                Amount = variance
                            });
                            total += variance;
                        }
                    }
                    foreach (var pieValue in PieChartModels)
                    {
                        // Example: values 3 and 4 give variances 9 and 16 with a total of 25, so
                        // the slices are 36 and 64 percent. With no slices, nothing is divided.
                        pieValue.Amount = (pieValue.Amount / total) * 100;
                    }
                }
                return PieChartModels;
            }
        }
    }
}
