/*
 * Holds one pie slice: a title and its amount.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public class PieChartModel
    {
        public string Title { get; set; }
        public double Amount { get; set; }
    }
}
