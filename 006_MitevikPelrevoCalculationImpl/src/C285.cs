using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// AGA 3:2012 orifice flow: C266 with the 2012 expansion factor Y1 = 1 - (0.3625 + 0.1027·β⁴ +
    /// 1.132·β⁸)·(1 - (1 - ΔP/Pf1)^(1/k)) in place of the 1992 form.
    /// </summary>
    public class C285 : C266
    {
        public new const string CalcTitle = "AGA 3:2012 - Orifice Flow Calculation";
        public new const string CalcCRef = "C285";
        public new const string CalcFRef = null;
        public new const string CalcKRef = null;
        public new const int CalcRevision = 1;
        public new const string CalcLastModified = "13/12/2026";

        public C285()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            using2012Functions = true;
        }

        /// <summary>
        /// Expansion factor at the upstream tap; fluid 0 is gas, liquids get 1.
        /// </summary>
        public static double Calc_Y1_2012(double dP, double Pfl, double beta, double k, int fluid)
        {
            if (fluid != 0)
            {
                return 1.0;
            }
            double b4 = Math.Pow(beta, 4);
            return 1 - (0.3625 + 0.1027 * b4 + 1.132 * b4 * b4) * (1 - Math.Pow(1 - dP / Pfl, 1 / k));
        }

        /// <summary>
        /// The differential pressure that passes mass flow rate qm through bore d: solves qm =
        /// π/4·Cd·Ev·Y1·d²·√(2·ρ·ΔP) by the secant method, as C266.Calc_detlaP.
        /// </summary>
        public static double Calc_detlaP_2012(double qm, double d, double Pfl, double rho, double Ev, double k, double beta, double Cd)
        {
            Func<double, double> equation = dP =>
                (Math.PI / 4) * Cd * Ev * Calc_Y1_2012(dP, Pfl, beta, k, 0) * d * d * Math.Sqrt(2 * rho * dP) - qm;

            double x0 = 10;
            double x1 = 100;
            for (int i = 0; i < 100; i++)
            {
                double f1 = equation(x1);
                double x2 = x1 - f1 * (x1 - x0) / (f1 - equation(x0));
                if (Math.Abs((x2 - x1) / x1) < 1e-6)
                {
                    return x2;
                }
                x0 = x1;
                x1 = x2;
            }
            return x1;
        }
    }
}
