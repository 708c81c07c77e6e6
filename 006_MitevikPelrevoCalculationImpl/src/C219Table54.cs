namespace Mitevik.Pelrevo.Calculation.Impl
{
    public partial class C219Table54
    {
        /// <summary>
        /// ASTM-IP Table 54 (1952) for the "From lookup table" option of C219, laid out as
        /// Table6and54Functions reads it (row 0: density at 15 °C in 5 kg/m³ steps, column 0:
        /// temperature in 0.5 °C steps). The table's values are not shipped, so that option
        /// gives NaN; the algorithm option does not need it.
        /// </summary>
        public static double[,] TABLE54 = null;
    }
}
