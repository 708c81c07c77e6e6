using System;
using System.Collections.Generic;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// This class is simply a port of the iso5167_functions.h and iso5167_functions.cpp files in the
    /// original SolFlo implementation.
    /// </summary>
    public static class ISO5167Functions
    {
        /// <summary>
        /// This method is pure, it has no side effects and does not call any functions. 
        /// 
        /// Given Cd, B, e , D, deltaP, 
        /// and p it will calculate the mass flow rate (Qm).
        /// </summary>
        /// <param name="Cd">Discharge co-efficiency</param>
        /// <param name="B">Beta Ratio</param>
        /// <param name="e">Expansibility factor </param>
        /// <param name="D">Conduit Diameter</param>
        /// <param name="deltaP">Differential pressure</param>
        /// <param name="p">Density</param>
        /// <returns>Mass Flow Rate (Qm)</returns>
        public static double Calc_Qm(double Cd, double B, double e, double D, double deltaP, double p)
        {
            double A = Cd / Math.Sqrt(1.0 - Math.Pow(B, 4.0));
            double bQ2 = (Math.PI / 4.0);
            double cQ3 = Math.Sqrt(2.0 * deltaP * p);
            double qm;

            // With deltaP == 0 the flow is set to exactly 0. A negative deltaP makes the square
            // root NaN.
            if (deltaP != 0)
            {
                // qm = Cd / sqrt(1 - B^4) * e * (pi/4) * D^2 B^2 * sqrt(2 deltaP rho). For
                // example, Cd = 0.6, B = 0.5, e = 1, D = 0.1, deltaP = 1e4 and rho = 1000 give
                // 0.6197 * 0.7854 * 0.0025 * 4472 = 5.44 kg/s.
                qm = A * e * bQ2 * (Math.Pow(D, 2.0) * Math.Pow(B, 2.0)) * cQ3;
            }
            else
            {
                qm = 0.0;
            }

            return qm;
        }

        /// <summary>
        /// Version for ISO5167-2003. Note that k is requires a kappa value
        /// more accurate than supplied in ISO5167-1. See clause 13.3.3 for
        /// details. K can however be obtained from the Isentropic Exponent
        /// (also called Ratio of Specific Heats) at flowing temperature
        /// and pressure for natural gas.
        /// </summary>
        /// <param name="k">Isentropic Exponent</param>
        /// <param name="deltaP">Diff Pressure</param>
        /// <param name="p1">Static Pressure</param>
        /// <param name="B">Beta Ratio</param>
        /// <returns>Expansibility Factor</returns>
        public static double Calc_Eo03(double k, double deltaP, double p1, double B)
        {
            // Example: k = 1.3, p1 = 1e6, deltaP = 1e4 and B = 0.5 give the coefficient 0.3706,
            // and 1 - 0.99^(1/1.3) = 0.0077, so e = 0.99715.
            var Eo03 = 1.0 - (0.351 + 0.256 * Math.Pow(B, 4.0) + 0.93 * Math.Pow(B, 8.0)) *
                (1.0 - Math.Pow((p1 - deltaP) / p1, 1.0 / k));

            return Eo03;
        }

        /// <summary>
        /// Version for ISO5167-1991
        /// </summary>
        /// <param name="k">Isentropic Exponent</param>
        /// <param name="deltaP">Diff Pressure</param>
        /// <param name="p1">Static Pressure</param>
        /// <param name="B">Beta Ratio</param>
        /// <returns>Expansibility Factor</returns>
        public static double Calc_Eo91(double k, double deltaP, double p1, double B)
        {
            // With the same inputs as the 2003 form, the coefficient is 0.4319, deltaP/(k p1) =
            // 0.00769, and e = 0.99668.
            var Eo91 = 1.0 - (0.41 + 0.35 * Math.Pow(B, 4.0)) * (deltaP / (k * p1));

            return Eo91;
        }

        /// <summary>
        /// Discharge coefficient to the Stolz equation.
        /// </summary>
        /// <param name="B">Beta Ratio</param>
        /// <param name="D">Pipe Diameter</param>
        /// <param name="tapping">Flange taps = 0, D and D/2 taps = 1, corner taps = 2</param>
        /// <param name="ReD">ReD is the dimensionless coefficient</param>
        /// <returns>Discharge Co-efficient (Cs)</returns>
        public static double Calc_Cs(double B, double D, short tapping, double ReD)
        {
            double L1, L2;
            CalculateL1AndL2(D, tapping, out L1, out L2);

            // Upstream-tap term 0.09 L1 beta^4 / (1 - beta^4). It grows without bound as beta
            // approaches 1.
            double bB5 = 0.09 * L1 * Math.Pow(B, 4.0) * Math.Pow(1.0 - Math.Pow(B, 4.0), -1.0);
            // The Reynolds term scales with (1e6 / ReD)^0.75, so ReD must be positive. The loops
            // start it at 1e6, where this factor is exactly 1.
            double cCs_bar = 0.5959 + 0.0312 * Math.Pow(B, 2.1) - 0.184 * Math.Pow(B, 8.0) + 0.0029 * Math.Pow(B, 2.5) * Math.Pow(1000000.0 / ReD, 0.75);
            double Cs = cCs_bar + bB5 - 0.0337 * L2 * Math.Pow(B, 3.0);

            return Cs;
        }

        /// <summary>
        /// Discharge coefficient to the Reader-Harris/Gallagher equation.
        /// </summary>
        /// <param name="beta">Beta Ratio</param>
        /// <param name="D">Pipe Diameter</param>
        /// <param name="tapping">Flange taps = 0, D and D/2 taps = 1, corner taps = 2</param>
        /// <param name="ReD">ReD is the dimensionless coefficient</param>
        /// <returns>Discharge Co-efficient</returns>
        public static double Calc_Crhg(double beta, double D, short tapping, double ReD)
        {
            double L1, L2;
            double cyln;
            double D_OVER_D2;
            double ee;
            double beta_pow_four;
            double aRe;

            double[] ecd = new double[7];

            CalculateL1AndL2(D, tapping, out L1, out L2);
            cyln = 0;

            //special case for small bores
            if (D < (71.12 * Math.Pow(10, -3)))
            {
                cyln = 0.011 * (0.75 - beta) * (2.8 - ((D * 1000.0) / 25.4));
            }

            // Shared Reynolds term (19000 beta / ReD)^0.8, used in both the ecd[4] and ecd[5]
            // terms.
            aRe = Math.Pow(19000.0 * beta / ReD, 0.8);

            ecd[0] = 0.5961;
            ecd[1] = 0.0261 * Math.Pow(beta, 2.0);
            ecd[2] = -0.216 * Math.Pow(beta, 8.0);
            ecd[3] = 0.000521 * Math.Pow(((beta * Math.Pow(10, 6)) / ReD), 0.7);
            ecd[4] = (0.0188 + (0.0063 * aRe)) * Math.Pow(beta, 3.5) * Math.Pow(Math.Pow(10, 6) / ReD, 0.3);
            // Downstream-tap term 2 L2 / (1 - beta). This requires beta < 1.
            D_OVER_D2 = 2.0 * L2 / (1.0 - beta);
            // beta_pow_four is assigned inside the expression, and the same value is then reused
            // in the denominator of the beta^4/(1 - beta^4) factor.
            ecd[5] = (0.043 + (0.08 * (Math.Exp(-10.0 * L1)) - 0.123 * (Math.Exp(-7.0 * L1)))) * (1.0 - (0.11 * aRe)) * ((beta_pow_four = Math.Pow(beta, 4.0)) / (1.0 - beta_pow_four));
            ecd[6] = -0.031 * (D_OVER_D2 - 0.8 * Math.Pow(D_OVER_D2, 1.1)) * Math.Pow(beta, 1.3);


            ee = ecd[0] + ecd[1] + ecd[2] + ecd[3] + ecd[4] + ecd[5] + ecd[6] + cyln;

            return ee;
        }

        /// <summary>
        /// Return the uJT coefficient in K/bar which can be multiplied by
        /// pressure change to get temp difference at nodes 3 and 1
        /// From Isf Fortran: JTCoef
        /// Range is from p=1.5 bar to 30 bar and t = 0.001 oC to 50 oC
        /// </summary>
        /// <param name="p">Static Pressure in pascals</param>
        /// <param name="t">Temperature in K</param>
        /// <returns></returns>
        public static double Calc_Ujt(double p, double t)
        {
            // Converts pascals to bar and kelvin to degC for the correlation. The final 1e-5
            // factor turns K/bar into K/Pa, which is the unit CalcT1jt multiplies by deltaW.
            double pp = p * Math.Pow(10, -5);
            double tt = t - 273.15;

            double ujt = ((0.35 - 0.00142 * tt + (0.231 - 0.00294 * tt + (0.0000136 * Math.Pow(tt, 2))) * (0.998 + (0.00041 * pp) - (0.0001115 * Math.Pow(pp, 2)) + (0.0000003 * Math.Pow(pp, 3)))) * Math.Pow(10, -5));
            return ujt;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="t">Temperature (K)</param>
        /// <param name="P1">Pressure (pascals)</param>
        /// <param name="deltaW"></param>
        /// <param name="k"></param>
        /// <returns></returns>
        public static double CalcT1(double t, double P1, double deltaW, double k)
        {
            // The exponent (1 - k)/k is negative, so a pressure ratio below 1 gives T1 > t.
            double expon = (1.0 - k) / (k);
            double t1 = t * Math.Pow(((P1 - deltaW) / P1), expon);

            return t1;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="t">Temperature (K)</param>
        /// <param name="deltaW"></param>
        /// <param name="ujt"></param>
        /// <returns></returns>
        public static double CalcT1jt(double t, double deltaW, double ujt)
        {
            double t1 = t + deltaW * ujt;

            return t1;
        }

        /// <summary>
        /// Pressure loss (deltaW) across the device from the beta ratio, the discharge
        /// coefficient and the differential pressure, to ISO 5167:2003.
        /// </summary>
        /// <param name="B">Beta Ratio</param>
        /// <param name="C">Discharge Coefficient</param>
        /// <param name="deltaP">Differential Pressure</param>
        /// <returns>Pressure Loss</returns>
        public static double Calc_DeltaW03(double B, double C, double deltaP)
        {
            // The 2003 form keeps the (1 - C^2) factor under the root. With B = 0.5 and C = 0.6
            // the ratio is (0.9798 - 0.15)/(0.9798 + 0.15) = 0.734 of deltaP.
            double numerator = Math.Sqrt(1.0 - (Math.Pow(B, 4.0) * (1.0 - Math.Pow(C, 2.0)))) - (C * Math.Pow(B, 2.0));
            double denominator = Math.Sqrt(1.0 - (Math.Pow(B, 4.0) * (1.0 - Math.Pow(C, 2.0)))) + (C * Math.Pow(B, 2.0));

            //******r calculation, deltaW is r * deltaP

            return numerator / denominator * deltaP;
        }

        /// <summary>
        /// Pressure loss (deltaW) across the device from the beta ratio, the discharge
        /// coefficient and the differential pressure, to ISO 5167:1991.
        /// </summary>
        /// <param name="B">Beta Ratio</param>
        /// <param name="C">Discharge Coefficient</param>
        /// <param name="deltaP">Differential Pressure</param>
        /// <returns>Pressure Loss</returns>
        public static double Calc_DeltaW91(double B, double C, double deltaP)
        {
            // Example: B = 0.5 and C = 0.6 give (0.9682 - 0.15)/(0.9682 + 0.15) = 0.7317, so
            // deltaW = 0.7317 deltaP.
            double numerator = Math.Sqrt(1.0 - Math.Pow(B, 4.0)) - (C * Math.Pow(B, 2.0));
            double denominator = Math.Sqrt(1.0 - Math.Pow(B, 4.0)) + (C * Math.Pow(B, 2.0));

            //******r calculation, deltaW is r * deltaP

            return numerator / denominator * deltaP;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Qm">Mass Flow Rate</param>
        /// <param name="u1">Absolute Viscocity in Pascal seconds (Pa.s)</param>
        /// <param name="D">Pipe Diameter</param>
        /// <returns>Dimensionless Reynolds Number (Re)</returns>
        public static double Calc_ReD(double Qm, double u1, double D)
        {
            // Example: qm = 5.44, u1 = 1e-3 and D = 0.1 give ReD = 21.77 / 3.1416e-4 = 69,300.
            return 4.0 * Qm / (Math.PI * u1 * D);
        }

        /// <summary>
        /// Combined iterative procedure - adapted from IoCalc_Qm which remains unchanged
        /// 
        /// Also does not update measuring device diameter D, so not suitable for calling once per scan for long (SolFlo) runs
        /// 
        /// Return values
        /// iOCalc[0] - mass flow
        /// iOCalc[1] - discharge coefficient
        /// iOCalc[2] - Reynolds number
        /// iOCalc[3] - measuring device diameter
        /// iOCalc[4] - beta ratio (d / D)
        /// iOCalc[5] - iteration number reached (number of iterations it took to reach solution)
        /// </summary>
        /// <param name="deltaP">Differential Pressure</param>
        /// <param name="d">IV Orifice Diameter</param>
        /// <param name="p1">Static Pressure</param>
        /// <param name="u1">Absolute Viscocity in Pascal seconds (Pa.s)</param>
        /// <param name="beta">Beta Ratio</param>
        /// <param name="e1">Expansibility Factor (Isentropic Exponent)</param>
        /// <param name="std">ISO5167 Standard Option, 0 selects the Stolz equation, else Reader-Harris/Gallagher.</param>
        /// <param name="tap">ISO5167 Tapping Method Option: flange (0), D & D/2 (1) or corner (2)</param>
        /// <returns>Solution Data</returns>
        public static double[] IoCalc_Qm2(double deltaP, double d, double p1, double u1,
            double beta, double e1, int std, short tap)
        {
            int iter = 0;
            double ReDnew = Math.Pow(10.0, 5.0);
            double ReD = Math.Pow(10.0, 6.0);
            double cCoef = 0.0;
            double qm = 0.0;

            // ReD (1e6) and ReDnew (1e5) start unequal so the loop always runs at least once.
            // Stopping needs a relative Reynolds change under 1e-9; otherwise the loop gives up
            // after 2000 passes and returns the last values, with iter = 2000 showing this.
            while (Math.Abs((ReD - ReDnew) / ReD) > Math.Pow(10.0, -9.0) && (iter < 2000))
            {
                ReDnew = ReD;

                if (std == 0)
                {
                    // The discharge coefficient is evaluated at the previous pass's Reynolds
                    // number. It feeds the flow, the flow gives a new Reynolds number, and the
                    // fixed point of that chain is the solution.
                    cCoef = Calc_Cs(beta, d, tap, ReDnew);
                }
                else
                {
                    cCoef = Calc_Crhg(beta, d, tap, ReDnew);

                }

                // With deltaP zero, qm and ReD become 0. On the next test (0 - 0)/0 is NaN, the
                // comparison is false, and the loop exits with zero flow.
                qm = deltaP == 0.0 ? 0.0 : Calc_Qm(cCoef, beta, e1, d, deltaP, p1);
                ReD = Calc_ReD(qm, u1, d);
                iter++;
            }

            return new double[] {
                qm, cCoef, ReD, d, beta, iter
            };
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="deltaP">Pressure Loss Across flow device / sensor</param>
        /// <param name="P1">Static Pressure (Static Pressure)</param>
        /// <param name="du">Orifice bore at its reference temperature</param>
        /// <param name="Du">Pipe diameter at its reference temperature</param>
        /// <param name="dr">Drain hole diameter</param>
        /// <param name="Tdc">Reference temperature of the orifice bore</param>
        /// <param name="TDC">Reference temperature of the pipe diameter</param>
        /// <param name="T3">Downstream Temperature</param>
        /// <param name="alphad">Thermal expansion coefficient of the orifice</param>
        /// <param name="alphaD">Thermal expansion coefficient of the pipe</param>
        /// <param name="rho1">Density</param>
        /// <param name="u1">Absolute Viscocity in Pascal seconds (Pa.s)</param>
        /// <param name="k">Isentropic Exponent</param>
        /// <param name="std">ISO5167_Unit.iv_std; the iso5167 standard in use</param>
        /// <param name="tap">ISO5167_Unit.iv_tap; the iso5167 tapping method</param>
        /// <param name="drain">1 if the orifice has a drain hole</param>
        /// <param name="oTRef">1 to use the Joule-Thomson temperature correction</param>
        /// <returns>Subset of ISO5167 unit solution variables in an array</returns>
        public static double[] IoCalc_Qm_Dst(double deltaP, double P1,
            double du, double Du, double dr,
            double Tdc, double TDC, double T3, double alphad, double alphaD, double rho1,
            double u1, double k, int std, short tap, int drain, int oTRef)
        {
                        int iter = 0;
            double beta = du / Du;
            double ReDnew = Math.Pow(10.0, 5.0);
            double ReD = Math.Pow(10.0, 6.0);
            double cCoef = 0.0;
            double qm = 0.0;
            double deltaW = 0.0;
            double T1 = 0.0;
            double ujt = 0.0;
            double D = du;
            double _D = Du;

            double coef1 = 0.0;
            double coef2 = 0.0;
            double eCoef1 = 0.0;

            // Each pass updates the Reynolds number as in IoCalc_Qm2. It also re-derives the
            // pressure loss, the upstream temperature T1 and the temperature-corrected diameters,
            // because all of these depend on the current beta and discharge coefficient.
            while (Math.Abs((ReD - ReDnew) / ReD) > Math.Pow(10.0, -9.0) && (iter < 2000))
            {
                ReDnew = ReD;

                if (std == 0)
                {
                    // Uses beta and the pipe diameter from the previous pass, starting with the
                    // reference values du/Du and Du. Moving this after the diameter update would
                    // change the sequence of iterates.
                    cCoef = Calc_Cs(beta, _D, tap, ReDnew);
                }
                else
                {
                    cCoef = Calc_Crhg(beta, _D, tap, ReDnew);
                }

                // std == 2 selects the 2003 pressure-loss equation. Any other value, including the
                // Stolz case std == 0, uses the 1991 equation.
                if (std == 2)
                {
                    deltaW = Calc_DeltaW03(beta, cCoef, deltaP);
                }
                else
                {
                    deltaW = Calc_DeltaW91(beta, cCoef, deltaP);
                }

                // The Joule-Thomson coefficient depends only on P1 and T3, so it is the same on
                // every pass.
                ujt = Calc_Ujt(P1, T3);

                // oTRef == 1 shifts T3 linearly by deltaW * ujt. Any other value applies the
                // isentropic ratio from CalcT1, which uses k and P1.
                if (oTRef == 1)
                {
                    T1 = CalcT1jt(T3, deltaW, ujt);
                }
                else
                {
                    T1 = CalcT1(T3, P1, deltaW, k);
                }

                if (drain == 1)
                {
                    // Drain-hole enlargement of the effective bore. With dr = 0.005 and du = 0.05
                    // this is 1 + 0.55 * 0.01 = 1.0055.
                    coef1 = 1.0 + 0.55 * Math.Pow(dr / du, 2.0);
                }
                else
                {
                    coef1 = 1.0;
                }

                // Linear thermal expansion from each part's own reference temperature to T1. Bore
                // and pipe use separate coefficients, so beta also moves with temperature.
                coef2 = 1.0 + alphad * (T1 - Tdc);
                D = du * coef1 * coef2;
                _D = Du * (1.0 + alphaD * (T1 - TDC));

                beta = D / _D;

                if (std == 2)
                {
                    eCoef1 = Calc_Eo03(k, deltaP, P1, beta);
                }
                else
                {
                    eCoef1 = Calc_Eo91(k, deltaP, P1, beta);
                }

                // The mass flow uses the corrected pipe diameter _D together with the new beta, so
                // _D * beta is the corrected bore D.
                qm = deltaP == 0.0 ? 0.0 : Calc_Qm(cCoef, beta, eCoef1, _D, deltaP, rho1);

                ReD = Calc_ReD(qm, u1, _D);
                iter++;
            }

            return new double[] {
                qm, cCoef, ReD, _D, beta, D, deltaW, T1, eCoef1, ujt, rho1, iter
            };
        }

        /// <summary>
        /// - Adapted from IoCalc_Qm and IoCalc_Qm_temp
        ///
        /// </summary>
        /// <param name="deltaP">Differential Pressure</param>
        /// <param name="P1">Static Pressure</param>
        /// <param name="du">Orifice bore at its reference temperature</param>
        /// <param name="Du">Pipe diameter at its reference temperature</param>
        /// <param name="dr">Drain hole diameter</param>
        /// <param name="Tdc">Reference temperature of the orifice bore</param>
        /// <param name="TDC">Reference temperature of the pipe diameter</param>
        /// <param name="T3">Downstream Temperature</param>
        /// <param name="alphad">Thermal expansion coefficient of the orifice</param>
        /// <param name="alphaD">Thermal expansion coefficient of the pipe</param>
        /// <param name="pd">Density at DownStream Temperature</param>
        /// <param name="u1">Absolute Viscocity in Pascal seconds (Pa.s)</param>
        /// <param name="k">Isentropic Exponent</param>
        /// <param name="Z1">Z1 (Compressibility at T1 and P1)</param>
        /// <param name="Z3">Z3 (Compressibility at T3 and P1(same pressure as P1)) or Compressibility in diaphragm for JT applications</param>
        /// <param name="std">ISO5167_Unit.iv_std; the iso5167 standard in use</param>
        /// <param name="tap">ISO5167_Unit.iv_tap; the iso5167 tapping method</param>
        /// <param name="drain">1 if the orifice has a drain hole</param>
        /// <param name="oTRef">1 to use the Joule-Thomson temperature correction</param>
        /// <returns>Subset of ISO5167 unit solution variables in an array</returns>
        public static double[] IoCalc_Qm_DsTp(double deltaP, double P1,
            double du, double Du, double dr, double Tdc, double TDC, double T3, double alphad, double alphaD, double pd,
            double u1, double k, double Z1, double Z3, int std, short tap, int drain, int oTRef)
        {
                        int iter = 0;
            double beta = du / Du;
            double ReDnew = Math.Pow(10.0, 5.0);
            double ReD = Math.Pow(10.0, 6.0);
            double cCoef = 0.0;
            double qm = 0.0;
            double deltaW = 0.0;
            double T1 = 0.0;
            double ujt = 0.0;
            double rho1 = 0.0;
            double D = du;
            double _D = Du;

            double coef1 = 0.0;
            double coef2 = 0.0;
            double eCoef1 = 0.0;

            while (Math.Abs((ReD - ReDnew) / ReD) > Math.Pow(10.0, -9.0) && (iter < 2000))
            {
                ReDnew = ReD;

                if (std == 0)
                {
                    cCoef = Calc_Cs(beta, _D, tap, ReDnew);
                }
                else
                {
                    cCoef = Calc_Crhg(beta, _D, tap, ReDnew);
                }

                if (std == 2)
                {
                    deltaW = Calc_DeltaW03(beta, cCoef, deltaP);
                }
                else
                {
                    deltaW = Calc_DeltaW91(beta, cCoef, deltaP);
                }

                ujt = Calc_Ujt(P1, T3);

                if (oTRef == 1)
                {
                    T1 = CalcT1jt(T3, deltaW, ujt);
                }
                else
                {
                    T1 = CalcT1(T3, P1, deltaW, k);
                }

                // Density moved from downstream to upstream conditions: pressure ratio P1/(P1 -
                // deltaP), temperature ratio T3/T1 and compressibility ratio Z3/Z1. For example,
                // P1 = 1e6, deltaP = 1e4, T3/T1 = 0.999 and Z3/Z1 = 1 multiply pd by 1.0101 *
                // 0.999 = 1.0091.
                rho1 = pd * (P1 / (P1 - deltaP)) * (T3 / T1) * (Z3 / Z1);

                if (drain == 1)
                {
                    coef1 = 1.0 + 0.55 * Math.Pow(dr / du, 2.0);
                }
                else
                {
                    coef1 = 1.0;
                }

                coef2 = 1.0 + alphad * (T1 - Tdc);
                D = du * coef1 * coef2;
                _D = Du * (1.0 + alphaD * (T1 - TDC));

                beta = D / _D;

                if (std == 2)
                {
                    eCoef1 = Calc_Eo03(k, deltaP, P1, beta);
                }
                else
                {
                    eCoef1 = Calc_Eo91(k, deltaP, P1, beta);
                }

                qm = deltaP == 0.0 ? 0.0 : Calc_Qm(cCoef, beta, eCoef1, _D, deltaP, rho1);

                ReD = Calc_ReD(qm, u1, _D);
                iter++;
            }

            return  new double[] {
                qm, cCoef, ReD, _D, beta, D, deltaW, T1, eCoef1, ujt, rho1, iter
            };
        }

        /// <summary>
        /// adapted from IoCalc_Qm_temp
        /// </summary>
        /// <param name="deltaP">Differential Pressure</param>
        /// <param name="P1">Static Pressure</param>
        /// <param name="du">Orifice bore at its reference temperature</param>
        /// <param name="Du">Pipe diameter at its reference temperature</param>
        /// <param name="dr">Drain hole diameter</param>
        /// <param name="Tdc">Reference temperature of the orifice bore</param>
        /// <param name="TDc">Reference temperature of the pipe diameter</param>
        /// <param name="T3">Downstream Temperature</param>
        /// <param name="alphad">Thermal expansion coefficient of the orifice</param>
        /// <param name="alphaD">Thermal expansion coefficient of the pipe</param>
        /// <param name="rho1">Density</param>
        /// <param name="u1">Absolute Viscocity in Pascal seconds (Pa.s)</param>
        /// <param name="ujt">Joule-Thomson coefficient</param>
        /// <param name="k">Isentropic Exponent</param>
        /// <param name="tap">ISO5167_Unit.iv_tap; the iso5167 tapping method</param>
        /// <param name="drain">1 if the orifice has a drain hole</param>
        /// <param name="expansibilityFactor">Fixed expansibility factor, calculated when not given</param>
        /// <returns>Subset of ISO5167 unit solution variables in an array</returns>
        public static double[] IoCalc_Qm_03_Jtin(double deltaP, double P1,
            double du, double Du, double dr, double Tdc, double TDc, double T3, double alphad, double alphaD,
            double rho1, double u1, double ujt, double k, short tap, int drain,
            double? expansibilityFactor = null)
        {
                        int iter = 0;
            double beta = du / Du;
            double ReDnew = Math.Pow(10.0, 5.0);
            double ReD = Math.Pow(10.0, 6.0);
            double cCoef = 0.0;
            double qm = 0.0;
            double deltaW = 0.0;
            double T1 = 0.0;
            double eCoef = 0.0;
            double D = du;
            double _D = Du;

            double coef1 = 0.0;
            double coef2 = 0.0;

            while (Math.Abs((ReD - ReDnew) / ReD) > Math.Pow(10.0, -9.0) && (iter < 2000))
            {
                ReDnew = ReD;

                // Always the Reader-Harris/Gallagher coefficient and the 2003 pressure loss, with
                // no std switch.
                cCoef = Calc_Crhg(beta, _D, tap, ReDnew);
                deltaW = Calc_DeltaW03(beta, cCoef, deltaP);

                // T1 always comes from the supplied Joule-Thomson coefficient. There is no
                // isentropic option here.
                T1 = CalcT1jt(T3, deltaW, ujt);

                if (drain == 1)
                {
                    coef1 = 1.0 + 0.55 * Math.Pow(dr / du, 2.0);
                }
                else
                {
                    coef1 = 1.0;
                }

                coef2 = 1.0 + alphad * (T1 - Tdc);
                D = du * coef1 * coef2;
                _D = Du * (1.0 + alphaD * (T1 - TDc));

                beta = D / _D;

                // A supplied expansibility factor overrides the calculation on every pass. Only
                // when it is null is the 2003 equation evaluated with the current beta.
                eCoef = expansibilityFactor ?? Calc_Eo03(k, deltaP, P1, beta);

                qm = deltaP == 0.0 ? 0.0 : Calc_Qm(cCoef, beta, eCoef, _D, deltaP, rho1);

                ReD = Calc_ReD(qm, u1, _D);
                iter++;
            }

            return new double[] {
                qm, cCoef, ReD, _D, beta, D, deltaW, T1, eCoef, ujt, rho1, iter
            };
        }

        /// <summary>
        /// Code adapted from IoCalc_Qm_temp and IoCalc_Qm_jtin
        /// </summary>
        /// <param name="deltaP">Differential Pressure</param>
        /// <param name="P1">Static Pressure</param>
        /// <param name="du">Orifice bore at its reference temperature</param>
        /// <param name="Du">Pipe diameter at its reference temperature</param>
        /// <param name="dr">Drain hole diameter</param>
        /// <param name="Tdc">Reference temperature of the orifice bore</param>
        /// <param name="TDc">Reference temperature of the pipe diameter</param>
        /// <param name="T3">Downstream Temperature</param>
        /// <param name="alphad">Thermal expansion coefficient of the orifice</param>
        /// <param name="alphaD">Thermal expansion coefficient of the pipe</param>
        /// <param name="pd">Density at DownStream Temperature</param>
        /// <param name="u1">Absolute Viscocity in Pascal seconds (Pa.s)</param>
        /// <param name="ujt">Joule-Thomson coefficient</param>
        /// <param name="k">Isentropic Exponent</param>
        /// <param name="Z1">Z1 (Compressibility at T1 and P1)</param>
        /// <param name="Z3">Z3 (Compressibility at T3 and P1(same pressure as P1)) or Compressibility in diaphragm for JT applications</param>
        /// <param name="tap">ISO5167_Unit.iv_tap; the iso5167 tapping method</param>
        /// <param name="drain">1 if the orifice has a drain hole</param>
        /// <param name="std">ISO5167 standard option</param>
        /// <param name="expansibilityFactor">Fixed expansibility factor, calculated when not given</param>
        /// <returns>Subset of ISO5167 unit solution variables in an array</returns>
        public static double[] IoCalc_Qm_03_JTp(double deltaP, double P1,
            double du, double Du, double dr, double Tdc, double TDc, double T3, double alphad,
            double alphaD, double pd, double u1, double ujt, double k, double Z1, double Z3, short tap,
            int drain, int std, double? expansibilityFactor = null)
        {
                        int iter = 0;
            double beta = du / Du;
            double ReDnew = Math.Pow(10.0, 5.0);
            double ReD = Math.Pow(10.0, 6.0);
            double cCoef = 0.0;
            double qm = 0.0;
            double deltaW = 0.0;
            double T1 = 0.0;
            double eCoef = 0.0;
            double rho1 = 0.0;
            double D = du;
            double _D = Du;
            double coef1 = 0.0;
            double coef2 = 0.0;

            while (Math.Abs((ReD - ReDnew) / ReD) > Math.Pow(10.0, -9.0) && (iter < 2000))
            {
                ReDnew = ReD;

                if (std == 0)
                {
                    cCoef = Calc_Cs(beta, _D, tap, ReDnew);
                }
                else
                {
                    cCoef = Calc_Crhg(beta, _D, tap, ReDnew);

                }

                if (std == 2)
                {
                    deltaW = Calc_DeltaW03(beta, cCoef, deltaP);
                }
                else
                {
                    deltaW = Calc_DeltaW91(beta, cCoef, deltaP);
                }

                T1 = CalcT1jt(T3, deltaW, ujt);

                // Same downstream-to-upstream density correction as in IoCalc_Qm_DsTp. Here T1
                // always comes from the supplied Joule-Thomson coefficient.
                rho1 = pd * (P1 / (P1 - deltaP)) * (T3 / T1) * (Z3 / Z1);

                if (drain == 1)
                {
                    coef1 = 1.0 + 0.55 * Math.Pow(dr / du, 2.0);
                }
                else
                {
                    coef1 = 1.0;
                }

                coef2 = 1.0 + alphad * (T1 - Tdc);
                D = du * coef1 * coef2;
                _D = Du * (1.0 + alphaD * (T1 - TDc));

                beta = D / _D;

                // A supplied expansibility factor replaces the 2003 equation regardless of std.
                // std still selects the discharge coefficient and pressure-loss equations above.
                eCoef = expansibilityFactor ?? Calc_Eo03(k, deltaP, P1, beta);

                qm = deltaP == 0.0 ? 0.0 : Calc_Qm(cCoef, beta, eCoef, _D, deltaP, rho1);

                ReD = Calc_ReD(qm, u1, _D);
                iter++;
            }

            return new double[] {
                qm, cCoef, ReD, _D, beta, D, deltaW, T1, eCoef, ujt, rho1, iter
            };
        }

        /// <summary>
        /// A private helper function
        /// </summary>
        /// <param name="D">Conduit Diameter</param>
        /// <param name="tapping">Tap Type: flange (0), D and D/2 (1) or corner (2)</param>
        /// <param name="L1">Distance of the upstream measuring tap from the upstream face of the orifice divided</param>
        /// <param name="L2">Distance of the downstream measuring tap from the downstream face of the orifice divided</param>
        private static void CalculateL1AndL2(double D, short tapping, out double L1, out double L2)
        {
            // An unrecognised tapping code leaves both values at 0.
            L1 = 0.0;
            L2 = 0.0;

            switch (tapping)
            {
                case 0:
                    // Flange taps have l1 = l2 = 25.4 / D with D in mm
                    L1 = 25.4 / (D * Math.Pow(10.0, 3.0));
                    L2 = L1;
                    break;
                case 1:
                    //D-D/2 taps have l1=1, l2=0.47
                    L1 = 1.0;
                    L2 = 0.47;
                    break;
                case 2:
                    // For corner taps L1 stays 0, and L2 is copied from it.
                    L2 = L1;
                    break;
            }
        }

        public static double Calc_Ev(double k, double deltaP, double p1, double B)
        {
            // fac is the pressure ratio across the device. At deltaP = 0 it is 1, and expCf
            // becomes 0/0 (NaN). k must also differ from 1.
            double fac = (p1 - deltaP) / p1;
            double expCd = k * Math.Pow(fac, 2.0 / k) / (k - 1.0);
            double expCe = (1.0 - Math.Pow(B, 4.0)) / (1.0 - Math.Pow(B, 4.0) * Math.Pow(fac, 2.0 / k));
            double expCf = (1.0 - Math.Pow(fac, (k - 1.0) / k)) / (1.0 - fac);
            double value = Math.Sqrt(expCd * expCe * expCf);

            return value;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="B"></param>
        /// <param name="deltaP"></param>
        /// <param name="excn">Divergent = 1, Convergent = 0</param>
        /// <returns></returns>
        public static double Calc_DeltaWVenturi(double B, double deltaP, int excn)
        {
            double deltaW;
            if (excn == 0)
            {
                // Convergent case with B = 0.5: 0.218 - 0.21 + 0.095 = 0.103, so the loss is 10.3%
                // of deltaP.
                deltaW = (0.218 - 0.420 * B + 0.380 * Math.Pow(B, 2.0)) * deltaP;
            }
            else
            {
                deltaW = (0.436 - 0.860 * B + 0.590 * Math.Pow(B, 2.0)) * deltaP;
            }

            return deltaW;
        }

        /// <summary>
        /// Based C-7.1.3 (c) in the iso5167 1991 standard
        /// </summary>
        /// <param name="beta">Beta Ratio</param>
        /// <param name="deltaP">Differential Pressure</param>
        /// <returns>Delta W As Double</returns>
        public static double Calc_DeltaWConeISO51675(double beta, double deltaP)
        {
            // Example: beta = 0.6 gives 1.09 - 0.4878 = 0.602 of deltaP.
            var deltaW = (1.09 - 0.813 * beta) * deltaP;

            return deltaW;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="beta"></param>
        /// <param name="dischargeCoOption"></param>
        /// <returns></returns>
        public static double Calc_Cdv(double beta, int dischargeCoOption)
        {
            double cdv = 0.0;

            // Only options 2 to 5 are handled. Any other value throws, so callers must filter out
            // the remaining options first.
            switch (dischargeCoOption)
            {
                case 2:
                    cdv = 0.984;
                    break;
                case 3:
                    cdv = 0.985;
                    break;
                case 4:
                    cdv = 0.995;
                    break;
                case 5:
                    cdv = 0.9858 - 0.1960 * Math.Pow(beta, 4.5);
                    break;
                default:
                    throw new Exception("This function only covers 4 of the 6 discharge coefficient options, so if this exception occurs then this function is being called incorrectly");
            }

            return cdv;
        }

        /// <summary>
        /// Combined calculation of T1 of d and ,thus, u
        /// 
        /// Return a doubles array
        /// subarray 1: returns T1, deltaW, ujt
        /// subarray 2: returns d, D, d_by_D
        /// </summary>
        /// <param name="deltaP"></param>
        /// <param name="p1">Static Pressure</param>
        /// <param name="du">Upstream Measuring device Diameter</param>
        /// <param name="Du">Measuring device datum diameter</param>
        /// <param name="tdc">Upstream measuring device Temperature coefficient</param>
        /// <param name="tDC">Measuring device temperature coefficient</param>
        /// <param name="t3">Temperature at node 3</param>
        /// <param name="alphad">Upstream Measuring Device linear thermal expansion coefficient</param>
        /// <param name="alphaD">Measuring device linear thermal expansion coefficient</param>
        /// <param name="ujt">Joule-Thomson coefficient</param>
        /// <param name="k">Isentropic Exponent</param>
        /// <param name="std">1 to use the Joule-Thomson temperature correction</param>
        /// <param name="excn">Venturi convergent or discharge angle</param>
        /// <returns>subset of static solution values calculated in Calc_T1</returns>
        public static double[,] Calc_T_d2u(double deltaP, double p1, double du,
            double Du, double tdc, double tDC, double t3, double alphad, double alphaD,
            double ujt, double k, int std, int excn)
        {
            int iter = 0;
            double T1new = t3;
            double kTemp = 273.15;
            double d = 0.0, D = 0.0, d_by_D = 0.0;
            double deltaW = 0.0;

            // kTemp starts at 0 degC and T1new at t3, so the first test differs whenever t3 is not
            // 273.15. Convergence is a 1e-6 relative change in temperature, with at most 1000
            // passes.
            while (Math.Abs((kTemp - T1new) / T1new) > Math.Pow(10.0, -6.0) && (iter < 1000))
            {
                T1new = kTemp;

                // Diameters are recomputed from the latest temperature guess. They are then used
                // to find the pressure loss, which in turn gives the next temperature.
                d = du * (1.0 + alphad * (kTemp - tdc));
                D = Du * (1.0 + alphaD * (kTemp - tDC));
                d_by_D = d / D;

                deltaW = Calc_DeltaWVenturi(d_by_D, deltaP, excn);

                // Here std does not select a standard: 1 selects the Joule-Thomson correction, and
                // anything else selects the isentropic one.
                if (std == 1)
                {
                    kTemp = CalcT1jt(t3, deltaW, ujt);
                }
                else
                {
                    kTemp = CalcT1(t3, p1, deltaW, k);
                }

                iter++;
            }

            return new double[,] { { kTemp, deltaW, ujt }, { d, D, d_by_D } };
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="deltaP"></param>
        /// <param name="du"></param>
        /// <param name="Du"></param>
        /// <param name="tdc"></param>
        /// <param name="tDC"></param>
        /// <param name="t3"></param>
        /// <param name="alphad"></param>
        /// <param name="alphaD"></param>
        /// <param name="ujt"></param>
        /// <param name="excn">Venturi convergent or discharge angle</param>
        /// <returns></returns>
        public static double[,] Calc_T1_rfuJT(double deltaP, double du,
            double Du, double tdc, double tDC, double t3,
            double alphad, double alphaD, double ujt, int excn)
        {
            int iter = 0;
            double T1new = t3;
            double kTemp = 273.15;
            double d = 0.0, D = 0.0, d_by_D = 0.0;
            double deltaW_ = 0.0;

            while (Math.Abs((kTemp - T1new) / T1new) > Math.Pow(10.0, -6.0) && (iter < 1000))
            {
                T1new = kTemp;

                d = du * (1.0 + alphad * (kTemp - tdc));
                D = Du * (1.0 + alphaD * (kTemp - tDC));
                d_by_D = d / D;

                deltaW_ = Calc_DeltaWVenturi(d_by_D, deltaP, excn);

                kTemp = CalcT1jt(t3, deltaW_, ujt);
                iter++;
            }

            return new double[,] { { kTemp, deltaW_, ujt }, { d, D, d_by_D } };
        }

        /// <summary>
        /// Combined iterative procedure adapted from
        /// CalcVenturiQmFromDpTempUjt(double deltaP, double P1, double d, double Du, double p1, double u1,
        ///                            double e1, double beta, LinearisationData & lut)
        ///
        /// Also does not update measuring device diameter D, so not suitable for calling once per scan for long (SolFlo) runs
        /// 
        /// </summary>
        /// <param name="deltaP">Differential Pressure</param>
        /// <param name="d">IV Orifice Diameter</param>
        /// <param name="D">Throat Diameter</param>
        /// <param name="Du">Device Diameter Datum</param>
        /// <param name="p1">Static Pressure in pascals</param>
        /// <param name="u1">Absolute Viscocity in Pascal seconds (Pa.s)</param>
        /// <param name="e1">Expansibility Factor (Isentropic Exponent)</param>
        /// <param name="beta">Beta Ratio</param>
        /// <param name="r">Collection of pressures for discharge coefficient</param>
        /// <param name="c">Collection of coefficients for discharge coefficient</param>
        /// <returns>Array containing mass flow, Cd, beta ratio and Reynolds number in employed order</returns>
        public static double[,] IvCalc_Qm(double deltaP, double d, double D,
            double Du, double p1, double u1, double e1, double beta, List<double> r, List<double> c)
        {
            int iter = 0;
            // Starting discharge coefficient from a Stolz-type expression with the Reynolds term
            // left out. It only seeds the Reynolds number.
            double cInitial = 0.5959 + 0.0312 * Math.Pow(beta, 2.1) - 0.184 * Math.Pow(beta, 8.0) + 1.0 / Du * ((0.002286 * Math.Pow(beta, 4.0) / (1.0 - Math.Pow(beta, 4.0))) - 0.000856 * Math.Pow(beta, 3.0));
            // ReLinPoly * C equals 4 qm / (pi u1 D) for this flow equation, so the starting
            // Reynolds number follows directly from the first guess of C.
            double ReLinPoly = e1 * Math.Pow(d, 2.0) * Math.Sqrt(2.0 * deltaP * p1) / (u1 * D * Math.Sqrt(1.0 - Math.Pow(beta, 4.0)));
            double ReDnew = Math.Pow(10.0, 5.0);
            double ReD = ReLinPoly * cInitial;
            double cCoef = 0.0;
            double qm = 0.0;

            while (Math.Abs((ReD - ReDnew) / ReD) > Math.Pow(10.0, -9.0) && (iter < 2000))
            {
                ReDnew = ReD;
                // The discharge coefficient is read from the r/c table at the current Reynolds
                // number, so r must be ordered the way TransducerInterpolation.LinearInterpolation
                // expects.
                cCoef = TransducerInterpolation.LinearInterpolation(r, c, ReDnew);

                qm = deltaP == 0.0 ? 0.0 : Calc_Qm(cCoef, beta, e1, D, deltaP, p1);
                ReD = Calc_ReD(qm, u1, D);

                iter++;
            }

            return new double[,] {
                { qm, D, ReLinPoly },
                { cCoef, beta, cInitial },
                { ReD, iter, ReDnew }
            };
        }

        /// <summary>
        /// The "short form" equation used in the TW and the 1991 ISO standard.
        /// </summary>
        /// <param name="k">Isentropic Exponent</param>
        /// <param name="deltaP">Differential Pressure</param>
        /// <param name="P1">Static Pressure</param>
        /// <param name="beta">Beta Ratio</param>
        /// <param name="coneType">ISO 1 or else short form</param>
        /// <returns>Expansibility Factor</returns>
        public static double Calc_Eoc(double k, double deltaP, double P1, double beta, int coneType)
        {
            double eoz;

            if (coneType == 1)
            {
                // coneType 1 uses a beta^8 form. Every other value uses the beta^4 short form.
                eoz = 1.0 - (0.755 + 6.787 * Math.Pow(beta, 8.0)) * (deltaP / (k * P1));

            }
            else
            {
                eoz = 1.0 - (0.649 + 0.696 * Math.Pow(beta, 4.0)) * (deltaP / (k * P1));
            }

            return eoz;
        }


        /// <summary>
        /// Pressure Loss Accross flow sensor i.e. wafer
        /// </summary>
        /// <param name="beta">Beta Ratio</param>
        /// <param name="deltaP">Differential Pressure Across flow sensor labeled DeltaW in other functions</param>
        /// <returns>Delta P</returns>
        public static double PressureLoss(double beta, double deltaP)
        {
            // Example: beta = 0.8 gives 1.3 - 1.0 = 0.3 of deltaP.
            return (1.3 - 1.25 * beta) * deltaP;
        }

        /// <summary>
        /// A Combined calculation of T1 of d and ,thus, u
        /// </summary>
        /// <param name="deltaP"></param>
        /// <param name="P1"></param>
        /// <param name="du"></param>
        /// <param name="Du"></param>
        /// <param name="tdc"></param>
        /// <param name="tDC"></param>
        /// <param name="t3"></param>
        /// <param name="alphad"></param>
        /// <param name="alphaD"></param>
        /// <param name="ujt"></param>
        /// <param name="k"></param>
        /// <param name="otRef">The iv_Calc.otRef.itsValue() in the original code</param>
        /// <returns></returns>
        public static double[] Calc_T1_Rf(double deltaP, double P1, double du,
            double Du, double tdc, double tDC, double t3, double alphad,
            double alphaD, double ujt, double k, int otRef)
        {
            //NOTE: deltaP sent in is a pressure loss in the below function

            int iter = 1;
            double T1new = t3;
            double kTemp = 273.15;
            double d = 0.0;
            double D = 0.0;
            double beta = 0.0;
            double deltaW = 0.0;

            // The tolerance is tighter than in the venturi versions (1e-9). iter starts at 1, so
            // at most 999 passes run.
            while (Math.Abs((kTemp - T1new) / T1new) > Math.Pow(10.0, -9.0) && (iter < 1000))
            {
                T1new = kTemp;
                d = du * (1.0 + alphad * (kTemp - tdc));
                D = Du * (1.0 + alphaD * (kTemp - tDC));
                // Annular beta: sqrt(1 - (d/D)^2). With d = 0.06 and D = 0.1 this gives sqrt(0.64)
                // = 0.8.
                beta = Math.Sqrt(1.0 - Math.Pow(d / D, 2.0));

                //ignore deltaP, it is in effect a pressure loss not DP
                deltaW = PressureLoss(beta, deltaP);
                if (otRef == 1)
                {
                    kTemp = CalcT1jt(t3, deltaW, ujt);
                }
                else
                {
                    kTemp = CalcT1(t3, P1, deltaW, k);
                }

                iter++;
            }

            return new double[] { kTemp, d, deltaW, D, ujt, beta };
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="deltaP"></param>
        /// <param name="du"></param>
        /// <param name="Du"></param>
        /// <param name="tdc"></param>
        /// <param name="tDC"></param>
        /// <param name="t3"></param>
        /// <param name="alphad"></param>
        /// <param name="alphaD"></param>
        /// <param name="ujt"></param>
        /// <returns></returns>
        public static double[] Calc_T1_Ujt(double deltaP, double du, double Du,
            double tdc, double tDC, double t3, double alphad, double alphaD, double ujt)
        {
            int iter = 1;
            double T1new = t3;
            double kTemp = 273.15;
            double d = 0.0;
            double D = 0.0;
            double beta = 0.0;
            double deltaW = 0.0;

            while (Math.Abs((kTemp - T1new) / T1new) > Math.Pow(10.0, -9.0) && (iter < 1000))
            {
                T1new = kTemp;
                d = du * (1.0 + alphad * (kTemp - tdc));
                D = Du * (1.0 + alphaD * (kTemp - tDC));
                // Same annular beta and 1e-9 tolerance as in Calc_T1_Rf, but always with the
                // Joule-Thomson temperature correction.
                beta = Math.Sqrt(1.0 - Math.Pow(d / D, 2.0));
                deltaW = PressureLoss(beta, deltaP);

                kTemp = CalcT1jt(t3, deltaW, ujt);

                iter++;
            }

            return new double[] { kTemp, d, deltaW, D, iter, beta };
        }



        /// <summary>
        /// Combined iterative procedure - adapted from IoCalc_Qm2 which remains unchanged
        /// 
        /// Also does not update measuring device diameter D, so not suitable for calling once per scan for long (SolFlo) runs
        /// </summary>
        /// <param name="deltaP">Differential Pressure</param>
        /// <param name="d">IV Orifice Diameter</param>
        /// <param name="D">Throat Diameter</param>
        /// <param name="p1">Static Pressure</param>
        /// <param name="u1">Absolute Viscocity in Pascal seconds (Pa.s)</param>
        /// <param name="e1">Expansibility Factor (Isentropic Exponent)</param>
        /// <param name="beta">Beta Ratio</param>
        /// <param name="r">Collection of pressures for discharge coefficient</param>
        /// <param name="c">Collection of coefficients for discharge coefficient</param>
        /// <returns></returns>
        public static double[] IcCalc_Qm2(double deltaP, double d, double D,
            double p1, double u1, double e1, double beta, List<double> r, List<double> c)
        {
            int iter = 0;
            double ReDnew = Math.Pow(10.0, 5.0);
            // Same Reynolds factor as in IvCalc_Qm, but here the first guess assumes a discharge
            // coefficient of 1.
            double ReLinPoly = e1 * Math.Pow(d, 2.0) * Math.Sqrt(2.0 * deltaP * p1) / (u1 * D * Math.Sqrt(1.0 - Math.Pow(beta, 4.0)));
            double ReD = ReLinPoly;
            double cCoef = 0.0;
            double qm = 0.0;

            while (Math.Abs((ReD - ReDnew) / ReD) > Math.Pow(10.0, -9.0) && iter < 2000)
            {
                ReDnew = ReD;
                cCoef = TransducerInterpolation.LinearInterpolation(r, c, ReDnew);

                qm = deltaP == 0.0 ? 0.0 : Calc_Qm(cCoef, beta, e1, D, deltaP, p1);
                ReD = Calc_ReD(qm, u1, D);
                iter++;
            }

            return new double[] {
                qm, cCoef, ReD, D, beta, iter, 0, ReDnew, 0
            };
        }

        /// <summary>
        /// Adapted from AGN055
        /// Solved by inverse quadratic interpolation.
        /// This function calculates dp from other data ASSUMING flow rate (m_VenturiQm) is already in SOLFLO NET struct or if it is a flow reference run it assumes
        /// The measured flow rate has been passed in.
        /// Note that whether flow rate is in the struct or not can be determined by inspecting flow_ref_on
        ///
        /// Also does not update the diameter of the pipe, suitable for use in iterative solutions - rather than preprocessing
        /// </summary>
        /// <param name="qm">Mass Flow Rate</param>
        /// <param name="beta">Beta Ratio</param>
        /// <param name="D">Device Diameter</param>
        /// <param name="rho1">Density (kg/m^3)</param>
        /// <param name="e1">Expansibility Factor (Isentropic Exponent)</param>
        /// <param name="cd">Discharge Coefficient</param>
        /// <returns>Solution data for dp</returns>
        public static double[,] ICalc_DeltaP(double qm, double beta, double D,
            double rho1, double e1, double cd)
        {
            // Any zero input short-circuits to a NaN matrix instead of iterating. A zero factor
            // would make the residual constant, and the interpolation denominators would then
            // divide by zero.
            if (qm == 0 || beta == 0 || D == 0 || rho1 == 0 || cd == 0)
            {
                return new double[,] {
                    {Double.NaN, Double.NaN, Double.NaN },
                    {Double.NaN, Double.NaN, 0 },
                    { Double.NaN, Double.NaN, 0 }
                };
            }

            int n = 3;

            // Seeds for inverse quadratic interpolation, in the same pressure units as the result.
            // Three distinct points are needed because each new estimate is the quadratic through
            // the last three (x, f) pairs.
            var xx = new List<double> { 1.0e1, 1.0e2, 1.0e3 };

            int MAX = 100;

            double TOL = Math.Pow(10.0, -6);

            double df = 0;

            // The residual is the mass-flow equation with dp as the unknown, minus the known flow.
            // Its root is the dp that gives qm for the fixed cd, e1, beta and D. Every term in the
            // interpolation below re-evaluates this lambda, so each pass makes eighteen calls.
            Func<double, double> Recurrence_Relationship = (parameterX) =>
                (cd * Math.PI / 4.0) * D * D * beta * beta / Math.Sqrt(1 - Math.Pow(beta, 4.0)) *
                e1 * Math.Sqrt(2.0 * parameterX * rho1) - qm;

            n = 3;
            while (n < MAX)
            {
                // Lagrange form of inverse quadratic interpolation: x is interpolated as a
                // function of f and evaluated at f = 0. Each weight divides by differences of
                // residuals, so two equal residuals give Infinity or NaN.
                xx.Add(((
                        xx[n - 3] * ((Recurrence_Relationship(xx[n - 1]) * Recurrence_Relationship(xx[n - 2]))
                        / ((Recurrence_Relationship(xx[n - 3]) - Recurrence_Relationship(xx[n - 1])) * (Recurrence_Relationship(xx[n - 3]) - Recurrence_Relationship(xx[n - 2]))))
                       + (xx[n - 2] * ((Recurrence_Relationship(xx[n - 1]) * Recurrence_Relationship(xx[n - 3]))
                        / ((Recurrence_Relationship(xx[n - 2]) - Recurrence_Relationship(xx[n - 1])) * (Recurrence_Relationship(xx[n - 2]) - Recurrence_Relationship(xx[n - 3])))))
                        + (xx[n - 1] * ((Recurrence_Relationship(xx[n - 2]) * Recurrence_Relationship(xx[n - 3]))
                        / ((Recurrence_Relationship(xx[n - 1]) - Recurrence_Relationship(xx[n - 2])) * (Recurrence_Relationship(xx[n - 1]) - Recurrence_Relationship(xx[n - 3]))))))));
                // Relative step between the newest two estimates. The loop stops once this falls
                // below TOL (1e-6).
                df = Math.Abs((xx[n] - xx[n - 1]) / xx[n - 1]);

                if (df < TOL)
                {
                    break;
                }

                n += 1;
            }

            // Hitting MAX without meeting TOL reports NaN, so a caller can tell non-convergence
            // apart from a real dp. The iteration count n is returned either way.
            double dp = n >= MAX ? double.NaN : xx[n];

            return new double[,] {
                { dp, D , df},
                { cd, beta, 0},
                { n, e1, 0}
            };
        }

        /// <summary>
        /// Calculates dp from a known mass flow by inverse quadratic interpolation, with the
        /// expansibility factor recalculated for each trial dp according to meter type and standard.
        /// </summary>
        /// <param name="qm">Mass Flow Rate</param>
        /// <param name="P1">Static Pressure</param>
        /// <param name="beta">Beta Ratio</param>
        /// <param name="D">Device Diameter</param>
        /// <param name="rho1">Density (kg/m^3)</param>
        /// <param name="k">Isentropic Exponent</param>
        /// <param name="cd">Discharge Coefficient</param>
        /// <param name="std">The standard in use</param>
        /// <param name="meterType">The type of meter</param>
        /// <returns>Solution data for dp</returns>
        public static double[,] IovcCalc_DeltaP(double qm, double P1, double beta, double D,
            double rho1, double k, double cd, int std, int meterType)
        {
            if (qm == 0 || beta == 0 || D == 0 || rho1 == 0 || k == 0 || cd == 0)
            {
                return new double[,] {
                    { Double.NaN, Double.NaN, Double.NaN },
                    { Double.NaN, Double.NaN, 0 },
                    { Double.NaN, Double.NaN, 0 }
                };
            }

            int n = 3;
            int MAX = 100;
            double TOL = Math.Pow(10.0, -6);
            double df = 0;

            var xx = new List<double> { 1.0e1, 1.0e2, 1.0e3 };

            // Same residual as in ICalc_DeltaP, except that the expansibility depends on the trial
            // dp. It is recomputed for each trial value, chosen by meter type and standard.
            Func<double, double> Recurrence_Relationship = (parameterX) =>
            {
                double expansibility;

                // The branch order matters. Meter type 0 is split on std == 2 (2003 equation)
                // versus anything else (1991). Types 2 and 3 are matched only with the listed std
                // values, and every other combination falls through to Calc_Ev.
                if (meterType == 0 && std == 2)
                {
                    expansibility = Calc_Eo03(k, parameterX, P1, beta);
                }
                else if (meterType == 0 && std != 2)
                {
                    expansibility = Calc_Eo91(k, parameterX, P1, beta);
                }
                else if ((meterType == 2 && std == 1) || meterType == 4)
                {
                    expansibility = Calc_Eoc(k, parameterX, P1, beta, 0);
                }
                else if (meterType == 3 && std == 0)
                {
                    expansibility = Calc_Eoc(k, parameterX, P1, beta, 1);
                }
                else
                {
                    expansibility = Calc_Ev(k, parameterX, P1, beta);
                }

                return cd / Math.Sqrt(1.0 - Math.Pow(beta, 4.0)) * expansibility * (Math.PI / 4.0) *
                    Math.Pow(D, 2.0) * Math.Pow(beta, 2.0) * Math.Sqrt(2.0 * parameterX * rho1) - qm;
            };

            n = 3;
            while (n < MAX)
            {
                // Residuals are computed once per pass here, giving three calls per pass instead
                // of eighteen. The weights are the same Lagrange inverse-quadratic weights as in
                // ICalc_DeltaP.
                double f1 = Recurrence_Relationship(xx[n - 1]);
                double f2 = Recurrence_Relationship(xx[n - 2]);
                double f3 = Recurrence_Relationship(xx[n - 3]);

                double term3 = xx[n - 3] * (f1 * f2 / ((f3 - f1) * (f3 - f2)));
                double term2 = xx[n - 2] * (f1 * f3 / ((f2 - f1) * (f2 - f3)));
                double term1 = xx[n - 1] * (f2 * f3 / ((f1 - f2) * (f1 - f3)));

                xx.Add(term3 + term2 + term1);
                df = Math.Abs((xx[n] - xx[n - 1]) / xx[n - 1]);

                if (df < TOL)
                {
                    break;
                }

                n += 1;
            }

            // As in ICalc_DeltaP, reaching MAX reports NaN. The row below also returns the
            // previous estimate xx[n - 1] so a caller can judge the last step.
            double dp = n >= MAX ? double.NaN : xx[n];

            return new double[,] {
                { dp, D, df },
                { cd, beta, 0 },
                { n, xx[n - 1], 0 }
            };
        }

        /// <summary>
        /// Iteratively calculates the orifice bore from a known mass flow and differential pressure.
        /// </summary>
        /// <param name="qm">Mass Flow Rate</param>
        /// <param name="deltap">Differential Pressure</param>
        /// <param name="P1">Static Pressure</param>
        /// <param name="D">Pipe Diameter</param>
        /// <param name="Du">Not used</param>
        /// <param name="o_tapp">Tap type: flange (0), D and D/2 (1) or corner (2)</param>
        /// <param name="p1">Density</param>
        /// <param name="u1">Absolute Viscocity in Pascal seconds (Pa.s)</param>
        /// <param name="k">Isentropic Exponent</param>
        /// <param name="o_std">Standard in Use</param>
        /// <param name="o_fl">1 if no expansibility correction is applied</param>
        /// <returns></returns>
        public static double[,] ioCalc_d(double qm, double deltap, double P1,
            double D, double Du, short o_tapp, double p1, double u1, double k, int o_std, int o_fl)
        {
            int iter = 0;
            double eCoef = 0;
            // The Reynolds number depends only on qm, viscosity and D, all of which are fixed
            // here. It is computed once, and the discharge coefficient in the loop is always
            // evaluated at this value.
            double ReD = Calc_ReD(qm, u1, D);
            //Initial discharge coefficient, replaced in the loop below
            double Cc = 0.6;
            //Expansibility factor, the ISO Standard forces you to assume a value
            double e1 = 0.97;

            // Despite its name, d here is (pi D^2 / qm)^2, not a diameter. It folds the known flow
            // and pipe size into one factor for the beta equation below.
            double d = Math.Pow(((Math.PI * Math.Pow(D, 2.0) / qm)), 2.0);
            // From qm = C e (pi/4) beta^2 D^2 sqrt(2 dp rho) / sqrt(1 - beta^4), solving for beta
            // gives 1/beta^4 = 1 + C^2 e^2 dp rho (pi D^2/qm)^2 / 8. These two lines evaluate that
            // using the assumed C = 0.6 and e = 0.97.
            double b_Cc_eI2_p1 = Math.Pow(Cc, 2.0) * (Math.Pow(e1, 2.0) * (deltap * p1 / 8.0)) * d;
            double b = 1.0 / Math.Pow((1.0 + b_Cc_eI2_p1), 0.25);

            double En = Math.Pow(b, 2.0) / Math.Sqrt(1.0 - Math.Pow(b, 4.0));
            double Xn = Cc * D;
            double yn = Math.Pow(En, 2.0) / (1.0 + Math.Pow(En, 2.0));
            double zn = D * Math.Pow(yn, 0.25);

            // Converges on the bore zn = D * beta, to a relative change of 1e-9, with at most 100
            // passes. The loop is entered at least once because Xn (Cc * D) starts different from
            // zn.
            while (Math.Abs((zn - Xn) / Xn) > Math.Pow(10.0, -9.0) && iter < 100)
            {
                Xn = zn;
                if (o_std == 0)
                {
                    Cc = Calc_Cs(b, D, o_tapp, ReD);
                }
                else
                {
                    Cc = Calc_Crhg(b, D, o_tapp, ReD);
                }

                // With o_fl == 1 the expansibility is forced to 1 (no gas correction). With o_fl
                // == 0 it is picked by standard: the 2003 equation for std 2, and the 1991
                // equation for std 0 or 1.
                if (o_fl == 1)
                {
                    eCoef = 1.0;
                }

                if (o_std == 2 && o_fl == 0)
                {

                    eCoef = Calc_Eo03(k, deltap, P1, b);
                }
                else if ((o_std == 0 && o_fl == 0) || (o_std == 1 && o_fl == 0))
                {
                    eCoef = Calc_Eo91(k, deltap, P1, b);
                }

                // Same beta equation as above, now using the discharge coefficient and
                // expansibility from this pass.
                double bb = 1 + Math.Pow(Cc, 2.0) * (Math.Pow(eCoef, 2.0) * (deltap * p1 / 8.0)) * d;
                b = 1.0 / Math.Pow(bb, 0.25);

                zn = D * b;

                iter++;
            }

            return new double[,] {
                { zn, D, Xn },
                { Cc, b, (zn - Xn) / Xn },
                { ReD, eCoef, iter }
            };
        }



        /// <summary>
        /// Find the device diameter per temperature values and flow refererence above
        /// </summary>
        /// <param name="d">Orifice Diameter</param>
        /// <param name="dr">Orifice Drain</param>
        /// <param name="ctd"></param>
        /// <returns></returns>
        public static double Orifice_Du(double d, double dr, double ctd)
        {
            int nn = 10;
            int n = 2;

            List<double> xx = new List<double> { 0.0, 0.0 };

            // Secant-method seeds: 0.05 and the given diameter d. The two seeds must differ, or
            // the first secant step divides by zero.
            xx[n - 2] = 0.05;
            xx[n - 1] = d;

            // Drain-hole relation inverted for the bore: ctd * (x + 0.55 dr^2 / x) = d. This
            // matches du * (1 + 0.55 (dr/du)^2) used for coef1 in the IoCalc_Qm_* methods, since
            // that product expands to du + 0.55 dr^2 / du.
            Func<double, double> Recurrence_Relationship_RR = (parameterX) =>
                ctd * (parameterX + 0.55 * (Math.Pow(dr, 2.0) / parameterX)) - d;

            n = 2;
            while (n < nn)
            {
                // Secant update: x_n = x_{n-1} - f(x_{n-1}) (x_{n-1} - x_{n-2}) / (f(x_{n-1}) -
                // f(x_{n-2})).
                xx.Add(xx[n - 1] - Recurrence_Relationship_RR(xx[n - 1])
                    * ((xx[n - 1] - xx[n - 2]) / (Recurrence_Relationship_RR(xx[n - 1]) - Recurrence_Relationship_RR(xx[n - 2]))));

                if (Math.Abs((xx[n] - xx[n - 1]) / xx[n - 1]) < Math.Pow(10.0, -9.0))
                {
                    break;
                }

                n += 1;
            }

            // Only nn (10) secant steps are allowed. Running out returns NaN rather than the last
            // estimate.
            return n >= nn ? double.NaN : xx[n];
        }


        /// <summary>
        /// Mainly down to expansibility factor for gas measurements
        /// </summary>
        /// <param name="deltaP"></param>
        /// <param name="P1">Static Pressure</param>
        /// <param name="D">Pipe Diameter</param>
        /// <param name="p1">Density</param>
        /// <param name="u1">Absolute Viscocity in Pascal seconds (Pa.s)</param>
        /// <param name="alphad">iv_alphad ( upstream device thermal expansion coefficient )</param>
        /// <param name="T1">"live" t1 measuring device temperature</param>
        /// <param name="Tdc">ivT_td (upstream device temperature coefficient)</param>
        /// <param name="k">Isentropic Exponent</param>
        /// <param name="ReD">Reynolds number</param>
        /// <param name="Cd">cdMask.itsValue() discharge coefficient</param>
        /// <param name="o_MeterType">whether it is a orifice, nozzle, venturi, etc</param>
        /// <param name="o_Std">The standard in use</param>
        /// <param name="o_fl">Whether the flow is in a choking or unchoked operating state, this is indicated by a true or false value in the code</param>
        /// <returns>Diameter, Discharge Co-efficient</returns>
        public static double[,] ivcCalc_d_ucd(double deltaP, double P1, double D,
            double p1, double u1, double alphad, double T1, double Tdc, double k, double ReD,
            double Cd, int o_MeterType, int o_Std, int o_fl)
        {
            int iter = 0;
            double beta = 0.0;
            // Reynolds number divided by (discharge coefficient x expansibility): ReDPoly = u1 ReD
            // / (D sqrt(2 dp rho)). Dividing it by Cd * e gives the throat-area term X that the
            // bore equations below solve from.
            double ReDPoly = u1 * ReD / (D * Math.Sqrt(2.0 * deltaP * p1));

            double e1 = 0.97;

            double XVc = ReDPoly / (Cd * e1);

            double YVc = Cd * D;

            double Z = Math.Pow(XVc, 2.0) / (1.0 + Math.Pow(XVc, 2.0));

            double DVc = D * Math.Pow(Z, 0.25);

            double eVc = 0.0;
            double dd = 0.0;

            while (Math.Abs((DVc - YVc) / DVc) > Math.Pow(10.0, -9.0) && (iter < 100))
            {
                // Meter type 1 uses the plain ratio beta = d/D. Every other type is treated as an
                // annular opening, with beta = sqrt(1 - (d/D)^2).
                if (o_MeterType == 1)
                {
                    beta = DVc / D;
                }
                else
                {
                    beta = Math.Sqrt(1.0 - (Math.Pow(DVc, 2.0) / Math.Pow(D, 2.0)));
                }

                YVc = DVc;

                if (o_fl != 1)
                {
                    if ((o_Std == 0 && o_MeterType == 2) || (o_MeterType == 1))
                    {
                        eVc = Calc_Ev(k, deltaP, P1, beta);
                    }
                    else
                    {
                        // The cone-type selector is o_MeterType - 2. Type 3 therefore picks the
                        // coneType == 1 equation in Calc_Eoc, and any other value picks the short
                        // form.
                        eVc = Calc_Eoc(k, deltaP, P1, beta, (o_MeterType - 2));
                    }
                }
                else
                {
                    eVc = 1.0;
                }

                XVc = ReDPoly / (Cd * eVc);
                if (o_MeterType == 1)
                {
                    DVc = D * Math.Pow((Math.Pow(XVc, 2.0) / (1.0 + Math.Pow(XVc, 2.0))), 0.25);
                }
                else
                {

                    // The annular inverse of the bore equation: the same X^2 / (1 + X^2) term,
                    // taken under a square root and then subtracted from 1. This is consistent
                    // with the annular beta above.
                    DVc = D * Math.Sqrt(1.0 - Math.Sqrt(Math.Pow(XVc, 2.0) / (1.0 + Math.Pow(XVc, 2.0))));
                }

                iter++;
            }

            // Divides out the bore's thermal expansion from Tdc to T1. The result dd is the bore
            // at its reference temperature, while DVc is the bore at flowing temperature.
            double DVcb = 1.0 + alphad * (T1 - Tdc);
            dd = DVc / DVcb;

            return new double[,] {
                { dd, D , ReDPoly},
                { Cd, beta, DVc},
                { ReD, iter, eVc}
            };
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="deltaP"></param>
        /// <param name="P1">Static Pressure</param>
        /// <param name="D">Pipe Diameter</param>
        /// <param name="p1">Density</param>
        /// <param name="u1"></param>
        /// <param name="alphad"></param>
        /// <param name="T1"></param>
        /// <param name="Tdc"></param>
        /// <param name="k"></param>
        /// <param name="ReD"></param>
        /// <param name="o_v_Cd"></param>
        /// <param name="o_fl"></param>
        /// <returns></returns>
        public static double[,] ivCalc_d(double deltaP, double P1, double D,
            double p1, double u1, double alphad, double T1, double Tdc,
            double k, double ReD, int o_v_Cd, int o_fl)
        {
            int iter = 0;
            double ReDPoly = u1 * ReD / (D * Math.Sqrt(2.0 * deltaP * p1));
            double cdv = 1.0;

            double e1 = 0.97;

            double XVc = ReDPoly / (cdv * e1);

            double YVc = cdv * D;

            double Z = Math.Pow(XVc, 2.0) / (1.0 + Math.Pow(XVc, 2.0));

            double DVc = D * Math.Pow(Z, 0.25);

            double beta = 0.0;

            double eVc = 0.0;

            while (Math.Abs((DVc - YVc) / YVc) > Math.Pow(10.0, -9.0) && (iter < 100))
            {
                beta = DVc / D;
                YVc = DVc;
                // The discharge coefficient follows beta on each pass. Calc_Cdv throws for options
                // other than 2 to 5, so o_v_Cd must be one of those.
                cdv = Calc_Cdv(beta, o_v_Cd);

                if (o_fl == 0)
                {
                    eVc = Calc_Ev(k, deltaP, P1, beta);
                }
                else
                {
                    eVc = 1.0;
                }

                XVc = ReDPoly / (cdv * eVc);

                double c = Math.Pow(XVc, 2.0) / (1.0 + Math.Pow(XVc, 2.0));

                DVc = D * Math.Pow(c, 0.25);

                iter++;
            }

            double cCoef = cdv;

            // As in ivcCalc_d_ucd, the bore found at T1 is converted back to its reference
            // temperature Tdc.
            double DVcb = 1.0 + alphad * (T1 - Tdc);
            double dd = DVc / DVcb;

            return new double[,] {
                { dd, D, ReDPoly },
                { cCoef, beta, DVc },
                { ReD, iter, eVc }
            };
        }

        /// <summary>
        /// Iterative wet gas correction of the mass flow.
        /// </summary>
        /// <param name="qm_un">Uncorrected mass flow</param>
        /// <param name="pg">Density of the gas phase</param>
        /// <param name="pi">Density of liquid</param>
        /// <param name="D">Pipe Diameter</param>
        /// <param name="g">Acceleration due to gravity</param>
        /// <param name="X">Dryness Fraction</param>
        /// <param name="WLMR"></param>
        /// <returns></returns>
        public static double[,] Fun_WGC(double qm_un, double pg,
            double pi, double D, double g, double X, double WLMR)
        {
            int iter = 0;
            // Liquid-to-gas ratio scaled by the square root of the density ratio: (1 - X)/X *
            // sqrt(pg/pi). With X = 0.9, pg = 50 and pi = 800, this is 0.111 * 0.25 = 0.0278. X
            // must be non-zero.
            double wgc_fr = (1.0 - X) / X * Math.Sqrt(pg / pi);
            // Starts from the uncorrected flow. Each pass uses the latest corrected flow to
            // recompute the Froude number, which in turn changes the correction.
            double qm_total = qm_un;   // initialise

            double out_fr = 1.0;
            // The Froude threshold and the exponent constant depend only on WLMR, so they are
            // fixed for the whole iteration.
            double wgc_fr1 = 1.5 + 0.2 * WLMR;
            double wgc_fr2 = 0.4 - 0.1 * Math.Exp(-WLMR);
            double coef = 0.0;
            double phi2 = 0.0;
            double phi2_prime = 0.0;
            double froude = 0.0;
            double fr = 0.0;
            double qm_new = 0.0;

            while (Math.Abs(out_fr) > Math.Pow(10.0, -9.0) && (iter < 100))
            {
                //# This Calculation of the Fr uses total hydrocarbon - iterate as necessary
                fr = 4.0 * qm_total / (pg * Math.PI * Math.Pow(D, 2.0));
                // The superficial gas velocity is made dimensionless by sqrt(g D) and by the
                // density ratio pg/(pi - pg), so pi must exceed pg.
                froude = fr / Math.Sqrt(g * D) * Math.Sqrt(pg / (pi - pg));

                // Above the threshold 1.5 + 0.2 * WLMR the exponent uses the actual Froude number.
                // At or below it, the threshold value takes its place, so phi2 stays constant in
                // that region.
                if (froude > wgc_fr1)
                {
                    phi2 = Math.Pow(((1.0 / Math.Sqrt(2.0)) - wgc_fr2 / Math.Sqrt(froude)), 2.0);
                }
                else
                {
                    phi2 = Math.Pow(((1.0 / Math.Sqrt(2.0)) - (wgc_fr2 / Math.Sqrt(1.5 + 0.2 * WLMR))), 2.0);
                }

                phi2_prime = Math.Pow((pg / pi), phi2) + Math.Pow((pi / pg), phi2);
                coef = Math.Sqrt(1.0 + phi2_prime * wgc_fr + Math.Pow(wgc_fr, 2.0));
                qm_new = qm_un / coef;
                // Relative change of the corrected flow between passes. The loop stops when this
                // is below 1e-9, or after 100 passes.
                out_fr = (qm_new / qm_total) - 1.0;
                qm_total = qm_new;

                iter++;
            }

            // Only the reported Froude value is clamped up to the threshold, matching what phi2
            // used. The flow result is unaffected.
            if (!(froude > wgc_fr1))
            {
                froude = wgc_fr1;
            }

            return new double[,] {
                { qm_new, froude, wgc_fr2, 0.0 },
                { coef - 1.0, wgc_fr1, fr, out_fr },
                { phi2_prime, phi2, wgc_fr, iter }
            };
        }
    }
}
