using System;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// API MPMS 11.1:2004 thermal expansion: the shift of ρ60 to ρ* for the ITS-90 base and α60
    /// from the K-coefficients.
    /// </summary>
    public class C249
    {
        /// <summary>
        /// The 60 °F base shift δ60 of the standard, in °F.
        /// </summary>
        public const double Delta60 = 0.01374979547;

        /// <summary>
        /// Returns {α60 (per K), ρ* (kg/m³)} for ρ60 (kg/m³) and K0, K1, K2 (α per °F).
        /// </summary>
        public static double[] Calc_Density60(double rho60, double k0, double k1, double k2)
        {
            double A = Delta60 / 2.0 * ((k0 / rho60 + k1) / rho60 + k2);
            double B = (2.0 * k0 + k1 * rho60) / (k0 + (k1 + k2 * rho60) * rho60);
            double rhoStar = rho60 * (1.0 + (Math.Exp(A * (1.0 + 0.8 * A)) - 1.0) / (1.0 + A * (1.0 + 1.6 * A) * B));
            double alpha60 = k0 / (rhoStar * rhoStar) + k1 / rhoStar + k2;
            return new double[] { alpha60 * 1.8, rhoStar };
        }
    }
}
