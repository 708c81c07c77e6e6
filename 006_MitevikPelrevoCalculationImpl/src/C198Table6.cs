namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// ASTM-IP Table 6 (1952) for the "From lookup table" option of C198, laid out as
    /// Table6and54Functions reads it (row 0: API gravity at 60 °F, column 0: temperature in °F).
    /// The table's values are not shipped, so that option gives NaN; the algorithm option does
    /// not need it.
    /// </summary>
    public static class C198Table6
    {
        public static double[,] TABLE6 = null;
    }
}
