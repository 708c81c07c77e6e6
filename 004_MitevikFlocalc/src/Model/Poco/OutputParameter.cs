/*
 * Adds display precision, a comparison tolerance and four OPC item links to a parameter; a new
 * instance has zero decimal places and zero tolerance.
 */
namespace Mitevik.Flocalc.Model.Poco
{
    public class OutputParameter : Parameter
    {
        public OutputParameter() : base() { }

        public int DecimalPlaces { get; set; }
        public string Precision { get; set; }
        public OpcItem OpcOutput { get; set; }
        public OpcItem OpcCompareAgainst { get; set; }
        public OpcItem OpcComparisonResult { get; set; }
        public OpcItem OpcQualityFlag { get; set; }
        public double Tolerance { get; set; }
    }
}
