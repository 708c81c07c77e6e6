namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// API MPMS 11.1:2004 data: the K-coefficients of the commodity groups and the ITS-90 to
    /// IPTS-68 temperature conversion the standard applies before Ctl and Cpl.
    /// </summary>
    public class C250
    {
        /// <summary>
        /// K0, K1, K2 with ρ60 in kg/m³ and α60 per °F. Rows in the order of C251's ComGroup
        /// options: crude oil, fuel oils, jet fuels, transition zone, gasolines, lubricating oils.
        /// </summary>
        public static readonly double[,] kCoefficients = new double[,] {
            {341.0957, 0.0, 0.0},
            {103.8720, 0.2701, 0.0},
            {330.3010, 0.0, 0.0},
            {1489.0670, 0.0, -0.0018684},
            {192.4571, 0.2438, 0.0},
            {0.0, 0.34878, 0.0}
        };

        private static readonly double[] a = { -0.148759, -0.267408, 1.080760, 1.269056, -4.089591, -1.871251, 7.438081, -3.536296 };

        /// <summary>
        /// Converts an ITS-90 temperature (K) to IPTS-68 (K).
        /// </summary>
        public static double Calc_Itps68(double T)
        {
            double t = T - 273.15;
            double tau = t / 630.0;
            double sum = 0.0;
            for (int i = a.Length - 1; i >= 0; i--)
            {
                sum = sum * tau + a[i];
            }
            return T - sum * tau;
        }
    }
}
