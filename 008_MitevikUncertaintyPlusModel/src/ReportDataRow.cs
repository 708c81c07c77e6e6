/*
 * Flattens one report row into nine header/value string pairs, with an optional pie chart, for a
 * table identified by TableName. Fixed properties rather than arrays let each column be bound by
 * name.
 */
using System.Collections.ObjectModel;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Model
{
    public class ReportDataRow
    {
        /// <summary>
        /// The headers and values arrays need at least nine elements, or an
        /// IndexOutOfRangeException is thrown; elements past the ninth are ignored. A null array
        /// throws when it is indexed.
        /// </summary>
        public ReportDataRow(string[] headers, string[] values, string tableName, ObservableCollection<PieChartModel> pieChartValues)
        {
            TableName = tableName;
            Header1 = headers[0];
            Header2 = headers[1];
            Header3 = headers[2];
            Header4 = headers[3];
            Header5 = headers[4];
            Header6 = headers[5];
            Header7 = headers[6];
            Header8 = headers[7];
            Header9 = headers[8];

            Value1 = values[0];
            Value2 = values[1];
            Value3 = values[2];
            Value4 = values[3];
            Value5 = values[4];
            Value6 = values[5];
            Value7 = values[6];
            Value8 = values[7];
            Value9 = values[8];
            // A null pieChartValues is skipped, so PieChartValues keeps its default of null.
            if (pieChartValues != null)
            {
                PieChartValues = pieChartValues;
            }
        }

        public string TableName { get; set; }

        public string Header1 { get; set; }
        public string Header2 { get; set; }
        public string Header3 { get; set; }
        public string Header4 { get; set; }
        public string Header5 { get; set; }
        public string Header6 { get; set; }
        public string Header7 { get; set; }
        public string Header8 { get; set; }
        public string Header9 { get; set; }

        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public string Value3 { get; set; }
        public string Value4 { get; set; }
        public string Value5 { get; set; }
        public string Value6 { get; set; }
        public string Value7 { get; set; }
        public string Value8 { get; set; }
        public string Value9 { get; set; }

        public ObservableCollection<PieChartModel> PieChartValues { get; set; }
    }
}
