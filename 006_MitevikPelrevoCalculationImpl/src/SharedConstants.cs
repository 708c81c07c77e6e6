namespace Mitevik.Pelrevo.Calculation
{
    /// <summary>
    /// Option and parameter ids shared between calculations. Callers that embed C219 set its
    /// inputs and options by these literal ids ("T", "Rho15", "Precision", …).
    /// </summary>
    public static class SharedConstants
    {
        public const string T = "T";
        public const string Rho15 = "Rho15";
        public const string Precision = "Precision";
        public const string Full = "Full";
        public const string Rounding = "Rounding";
        public const string Ctl = "Ctl";
        public const string CalcOptnGp = "CalcOptnGp";
        public const string AlgrthmOptn = "AlgrthmOptn";
        public const string tableOptn = "tableOptn";
    }
}
