/*
 * Holds one labelled point for a graph chart: a title with the X and Y coordinates set at
 * construction.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public class GraphChartModel
    {
        public string Title { get; set; }
        public double X { get; set; }
        public double Y { get; set; }

        public GraphChartModel(string title, double x, double y)
        {
            Title = title;
            X = x;
            Y = y;
        }
    }
}
