/*
 * Computes a temperature volume correction factor, Ctl, from a standard density and a temperature,
 * as a Calculation that registers its options, inputs and single output with the base class. The
 * output delegate CtlOutput first checks the warnings produced by StandardDensityWarning and
 * TemperatureWarning and returns NaN when either input is out of range. Otherwise the
 * calculation-method option picks a route: Calc_Ctl_rs for densities of 600 and above,
 * Calc_Ctl_low below that, or interpolation over C219Table54.TABLE54 in Calc_IntCtl. The precision
 * option decides whether the chosen route rounds its result to four decimals.
 */
using System;
using System.Linq;

using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /*************************Module C219******************************/

    /*************************Module Information***********************/
    //-------------------------------------------------------------------
    //Module Reference                  : c219
    //Module Title                      : ASTM-IP Table 54:1952
    //Function Reference                : F073
    //Knowledge Base Reference          : K227
    //Module Revision                   : 1

    //Module Category                   : Volume Correction Factor
    //-------------------------------------------------------------------
    public class C219 : Calculation
    {
        #region Nameplate
        public const string CalcTitle = "ASTM-IP Table 54:1952";
        public const string CalcCRef = "C219";
        public const string CalcFRef = "F073";
        public const string CalcKRef = "K227";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "15/10/2012";
        #endregion

        #region Constructor and Initialization

        /// <summary>
        /// Both warning methods return these exact strings, and CtlOutput compares the input
        /// warnings to them by equality, so only these texts make it return NaN.
        /// </summary>
        private const string tempWarningMessage = "Temperature is out of range";
        private const string standardDenWarningMessage = "Standard density is out of range";

        private bool FromParent { get; set; }
        //Constructor.
        public C219(bool fromParent = false)
        {
            // Initialise local properties
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // Parsing with the en-GB culture makes the nameplate string read as day/month/year
            // whatever the current thread culture is.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            FromParent = fromParent;
        }
        #region Table-6 Calc

        /// <summary>
        /// Calc_Ctl_rs reads the four columns as Kavs, vast, V1qasts and V1qqsts, each scaled by
        /// 1e-6; row i applies to the density band starting at intervals[i], and the final all-zero
        /// row is marked as a terminator.
        /// </summary>
        public static double[,] tableX = new double[,] {
        {3576.4, 4256.1, 1.493, 1.786},
        {3343.1, 3845.6, 1.492, 1.786},
        {3012.3, 3280, 1.492, 1.785},
        {2448.9, 2340.9, 1.589, 1.947},
        {2225.1, 1980, 1.588, 1.946},
        {1936.6, 1529.1, 1.588, 1.946},
        {1817.7, 1348.9, 1.588, 1.945},
        {1756.4, 1258.7, 1.588, 1.945},
        {1806.8, 1330.8, 1.588, 1.945},
        {2226.8, 1889.8, 1.588, 1.946},
        {1949.2, 1529.1, 1.588, 1.946},
        {1734.8, 1258.7, 1.588, 1.945},
        {1515.9, 988.4, 1.588, 1.945},
        {1291.7, 718.1, 1.587, 1.945},
        {1108.1, 502, 1.587, 1.945},
        {919.1, 285.9, 1.586, 1.944},
        {708.2, 51.8, 1.587, 1.944},
        {984.2, 328, -7.481, -7.129},
        {890, 242.3, -7.83, -7.453},
        //Terminator row
        {0.0, 0.0, 0.0, 0.0}
    };

        /// <summary>
        /// Lower bounds of the density bands, in units of standard density divided by 1000;
        /// GetRowNumber picks the row i with intervals[i] &lt;= d15 &lt; intervals[i + 1].
        /// </summary>
        public static double[] intervals = new double[] { 0.56, 0.57, 0.585, 0.6, 0.62, 0.64, 0.66, 0.68, 0.7, 0.75, 0.77, 0.79, 0.81, 0.83, 0.85, 0.875, 0.9, 1.0, 1.1, 1.2 };

        /// <summary>
        /// Coefficients used only by Calc_Ctl_low: a to d form the cube-root polynomial, e to h the
        /// rational term, j to n the SumA polynomial and p to t the SumB polynomial.
        /// </summary>
        private static double a = -1.52816;
        private static double b = 1.43907;
        private static double c = -0.81446;
        private static double d = 0.190454;
        private static double e = -0.296123;
        private static double f = 0.386914;
        private static double g = -0.0427258;
        private static double h = -0.0480645;
        private static double j = 0.296;
        private static double k = -0.2395;
        private static double l = 0.2449167;
        private static double m = -0.105;
        private static double n = 0.01658334;
        private static double p = 368.8;
        private static double q = 4.924927;
        private static double r = 13.66258;
        private static double s = -6.375;
        private static double t = 1.087503;

        #endregion
        #endregion

        #region Option Initialization

        protected override void InitOptionGroups()
        {
            #region CalcOptnGp

            // Algorithm is the default; the warning methods and CtlOutput all read the AlgrthmOptn
            // flag, so selecting the table option changes both the accepted ranges and the
            // calculation route.
            OptionGroup calcOptnGp = AddOptionGroup(OptionGroupType.Radio, Mitevik.Pelrevo.Calculation.SharedConstants.CalcOptnGp, "Calculation method", true);
            calcOptnGp.AddNamedOption(SharedConstants.AlgrthmOptn, "From algorithm", true);
            calcOptnGp.AddNamedOption(SharedConstants.tableOptn, "From lookup table", false);

            #endregion

            #region Precision

            // CtlOutput reads only the Rounding option's flag, so Full is just the default that
            // leaves rounding off.
            OptionGroup precisionOptionGroup = AddOptionGroup(OptionGroupType.Radio, "Precision", true);
            precisionOptionGroup.AddOption(SharedConstants.Full, true);
            precisionOptionGroup.AddNamedOption(SharedConstants.Rounding, "Rounded", false);

            #endregion
        }

        #endregion

        #region Input, Intermediate Initialization

        protected override void InitInputs()
        {
            // Each input carries a warning callback, and the warning text it yields is what
            // CtlOutput checks before any calculation runs.
            AddInput("", "", SharedConstants.Rho15, "Standard Density", 0.0, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3, StandardDensityWarning);
            AddInput("", "", SharedConstants.T, "Temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Celcius, TemperatureWarning);
        }

        /// <summary>
        /// Accepts 500 to 1200 inclusive for the algorithm route and 600 to 1000 inclusive for the
        /// table route; an empty string means no warning.
        /// </summary>
        private string StandardDensityWarning()
        {
            double rho15 = (double)GetInput(SharedConstants.Rho15).InputUnit;

            bool algrthmOptn = GetOptionGroup(SharedConstants.CalcOptnGp).GetOption(SharedConstants.AlgrthmOptn).BoolValue;

            if (algrthmOptn)
            {
                // algorithm
                if (!(500.0 <= rho15 && rho15 <= 1200.0))
                {
                    return standardDenWarningMessage;
                }
            }
            else
            {
                // table
                if (!(600.0 <= rho15 && rho15 <= 1000.0))
                {
                    return standardDenWarningMessage;
                }
            }

            return string.Empty;
        }

        private string TemperatureWarning()
        {
            double rho15 = (double)GetInput(SharedConstants.Rho15).InputUnit;
            // Temperature is read explicitly in Celsius through the unit indexer, so the limits
            // below are Celsius values.
            double temp = GetInput(SharedConstants.T).InputUnit[TemperatureUnits.Celcius];

            bool algrthmOptn = GetOptionGroup(SharedConstants.CalcOptnGp).GetOption(SharedConstants.AlgrthmOptn).BoolValue;

            // The allowed temperature span depends on the density band; for example 850 with the
            // algorithm gives -25 to 100. A density outside every band gives no temperature
            // warning here, because the density warning already covers it.
            if (algrthmOptn)
            {
                // algorithm
                if (500.0 <= rho15 && rho15 < 510.0)
                {
                    if (!(-46.0 <= temp && temp <= 55.0))
                    {
                        return tempWarningMessage;
                    }
                }
                else if (510.0 <= rho15 && rho15 < 600.0)
                {
                    if (!(-46.0 <= temp && temp <= 60.0))
                    {
                        return tempWarningMessage;
                    }
                }
                else if (600.0 <= rho15 && rho15 < 840.0)
                {
                    if (!(-25.0 <= temp && temp <= 75.0))
                    {
                        return tempWarningMessage;
                    }
                }
                else if (840.0 <= rho15 && rho15 < 870.0)
                {
                    if (!(-25.0 <= temp && temp <= 100.0))
                    {
                        return tempWarningMessage;
                    }
                }
                else if (870.0 <= rho15 && rho15 < 960.0)
                {
                    if (!(-25.0 <= temp && temp <= 125.0))
                    {
                        return tempWarningMessage;
                    }
                }
                else if (960.0 <= rho15 && rho15 <= 1200.0)
                {
                    if (!(-25.0 <= temp && temp <= 150.0))
                    {
                        return tempWarningMessage;
                    }
                }
            }
            else
            {
                // table
                if (600.0 <= rho15 && rho15 < 840.0)
                {
                    if (!(-20.0 <= temp && temp <= 75.0))
                    {
                        return tempWarningMessage;
                    }
                }
                else if (840.0 <= rho15 && rho15 <= 1000.0)
                {
                    if (!(-20.0 <= temp && temp <= 100.0))
                    {
                        return tempWarningMessage;
                    }
                }
            }

            return string.Empty;
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // The single output, a dimensionless scalar, is produced on demand by CtlOutput.
            AddOutput(SharedConstants.Ctl, CtlOutput, true, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitActivations()
        {
        }
        #endregion

        #region Calculations

        private double CtlOutput()
        {
            double[,] lookupTable = C219Table54.TABLE54;

            double tempC = (double)GetInput(SharedConstants.T).InputUnit;
            string tempWarning = GetInput(SharedConstants.T).InputWarning;

            bool round = GetOptionGroup(SharedConstants.Precision).GetOption(SharedConstants.Rounding).BoolValue;

            double standardDensity = (double)GetInput(SharedConstants.Rho15).InputUnit;
            string standardDensityWarning = GetInput(SharedConstants.Rho15).InputWarning;

            double Ctl = 0.0;

            // Either warning stops the calculation, so out-of-range inputs give NaN instead of an
            // extrapolated factor.
            if (tempWarning == tempWarningMessage || standardDensityWarning == standardDenWarningMessage)
            {
                return double.NaN;
            }

            try
            {
                bool algrthmOptn = GetOptionGroup(SharedConstants.CalcOptnGp).GetOption(SharedConstants.AlgrthmOptn).BoolValue;

                if (algrthmOptn)
                {
                    // Densities from 600 use the tabulated-coefficient formula; those from 500 up
                    // to 600 use the low-density correlation.
                    if (standardDensity >= 600.0)
                    {
                        Ctl = Calc_Ctl_rs(tempC, standardDensity, round);
                    }
                    else
                    {
                        Ctl = Calc_Ctl_low(tempC, standardDensity, round);
                    }
                }
                else
                {
                    Ctl = Calc_IntCtl(tempC, standardDensity, lookupTable, round);
                }

                return Ctl;
            }
            catch (IndexOutOfRangeException)
            {
                // An index outside a table's bounds is reported as NaN; for example a density of
                // 1200 gives d15 = 1.2, and GetRowNumber then reads intervals[20].
                return double.NaN;
            }
            catch (Exception ex)
            {
                // Any other failure inside the calculation also yields NaN rather than
                // propagating.
                return double.NaN;
            }
        }

        /// <summary>
        /// Scans the bands in order and returns the first match; for example 0.85 falls in [0.85,
        /// 0.875) and gives row 14. A density below 0.56 matches no band and reaches the final
        /// return, selecting row 19, the all-zero row.
        /// </summary>
        public static int GetRowNumber(double density)
        {
            for (int i = 0; i < intervals.Count(); i++)
            {
                if (density >= intervals[i] && density < intervals[i + 1])
                {
                    return i;
                }
            }

            return 19;
        }

        /// <summary>
        /// Expects temperature in kelvin and density in kg/m3. Worked example: 850 kg/m3 at 298.15
        /// K gives d15 = 0.85 and row 14, afn = 502e-6 - 1108.1e-6/0.85 ≈ -801.65e-6 and aqn ≈
        /// 0.0779e-6; with a 10 degree difference the result is about 0.99199, or 0.9920 when
        /// rounded.
        /// </summary>
        public static double Calc_Ctl_rs(double temperature, double standardDensity, bool round)
        {
            double lResult;

            //Temp must be K
            double tempC = temperature - 273.15;

            //Density must be Kg/m^3
            double d15 = standardDensity / 1000;

            int rowNumber = GetRowNumber(d15);

            //Kavs, V1qasts, V1qqsts, and vAst value calculated from the given d15
            //a 0 argument indicates the zero indexed value should be obtained.
            //a 1 argument indicates the first indexed value should be obtained.
            //a 2 argument indicates the second indexed value should be obtained.
            //a 3 argument incicates the third indexed value should be obtained.
            double Kavs = tableX[rowNumber, 0] * Math.Pow(10.0, -6.0);

            double vast = tableX[rowNumber, 1] * Math.Pow(10.0, -6.0);

            double V1qasts = tableX[rowNumber, 2] * Math.Pow(10.0, -6.0);
            double V1qqsts = tableX[rowNumber, 3] * Math.Pow(10.0, -6.0);

            // The first- and second-order coefficients each combine a constant term with a term
            // inversely proportional to d15.
            double afn = (vast - (Kavs / d15));
            double aqn = (V1qqsts - (V1qasts / d15));

            // A quadratic in the difference from 15 °C, so at exactly 15 °C the result is 1.
            lResult = 1 + afn * ((tempC) - 15) + aqn * Math.Pow((tempC) - 15, 2);

            if (round)
            {
                return Math.Round(lResult, 4);
            }

            return lResult;

        }

        /// <summary>
        /// Maps density to D15 = 40 * (density/1000 - 0.5), so 500 gives 0 and 600 gives 4. The
        /// correction is the ratio A/B of one correlation evaluated at 288.15 K and at the given
        /// kelvin temperature, each scaled against SumB.
        /// </summary>
        public static double Calc_Ctl_low(double temperature, double standardDensity, bool round)
        {
            double D15 = 40.0 * (standardDensity / 1000.0 - 0.5);

            //*****************************************
            // Some starting values

            double SumA = j + (k * D15) + (l * Math.Pow(D15, 2.0)) + (m * Math.Pow(D15, 3.0)) + (n * Math.Pow(D15, 4.0));

            double SumB = p + (q * D15) + (r * Math.Pow(D15, 2.0)) + (s * Math.Pow(D15, 3.0)) + (t * Math.Pow(D15, 4.0));

            // Math.Pow returns NaN for a negative base with a fractional exponent, so any ratio
            // above 1 makes this cube root, and the result, NaN.
            double TStarZero = 288.15 / SumB;
            double l5 = Math.Pow(1.0 - TStarZero, 1.0 / 3.0);

            double Result = 1.0 + (a * l5) + (b * Math.Pow(l5, 2.0)) + (c * Math.Pow(l5, 3.0)) + (d * Math.Pow(l5, 4.0));

            // The 1.00001 offset keeps the denominator nonzero when the reduced temperature equals
            // exactly 1.
            double AddValueA = (e + (f * TStarZero) + (g * Math.Pow(TStarZero, 2.0)) + (h * Math.Pow(TStarZero, 3.0))) / (TStarZero - 1.00001);

            double A = Result * (1.0 - (SumA * AddValueA));

            double x = temperature / SumB;

            double l1 = Math.Pow(1.0 - x, 1.0 / 3.0);

            double AlphaCalcAdd = 1.0 + (a * l1) + (b * Math.Pow(l1, 2.0)) + (c * Math.Pow(l1, 3.0))
                + (d * Math.Pow(l1, 4.0));

            double AlphaCalc = (e + (f * x) + (g * Math.Pow(x, 2.0)) + (h * Math.Pow(x, 3.0))) /
            (x - 1.00001);

            double B = AlphaCalcAdd * (1.0 - SumA * AlphaCalc);

            // At 288.15 K, x equals TStarZero, so B equals A and Ctl is exactly 1; at D15 = 0,
            // SumB = 368.8 and TStarZero ≈ 0.7813.
            double Ctl = A / B;

            if (round)
            {
                //VCF expected to be rounded to 4 decimal places
                return Math.Round(Ctl, 4);
            }

            return Ctl;
        }

        /// <summary>
        /// Interpolates between four tabulated factors bracketing the given temperature, converted
        /// from kelvin to Celsius, and the given density. The helper calls supply the bracketing
        /// density and temperature values and the four table entries.
        /// </summary>
        public static double Calc_IntCtl(double temp, double pS, double[,] table54, bool rnd)
        {
            //       Temperature calculation
            double t = Math.Round(temp - 273.15, 10);
            double[] APIs_Ps = Table6and54Functions.Calc_RhoAPIvals(pS, table54);
            double API_Ps_lo = APIs_Ps[0];
            double API_Ps_hi = APIs_Ps[1];

            double[] Ts = Table6and54Functions.Calc_Tvals(t, table54);
            double T_lo = Ts[0];
            double T_hi = Ts[1];

            double[] Ctl_ls = Table6and54Functions.Calc_Ctlvals(t, pS, table54);
            double Ctl_ap1 = Ctl_ls[0];
            double Ctl_ap2 = Ctl_ls[1];
            double Ctl_ap3 = Ctl_ls[2];
            double Ctl_ap4 = Ctl_ls[3];

            // Linear in temperature: at t = T_hi each total equals its third or fourth entry, and
            // at t = T_hi + 0.5 it equals its first or second entry.
            double ctlAddTotal1 = 2 * (t - T_hi) * (Ctl_ap1 - Ctl_ap3) + Ctl_ap3;
            double ctlAddTotal2 = 2 * (t - T_hi) * (Ctl_ap2 - Ctl_ap4) + Ctl_ap4;

            // Linear in density: at pS = API_Ps_hi the result is ctlAddTotal2, and at pS =
            // API_Ps_hi + 5 it is ctlAddTotal1.
            double CTL = 0.2 * (pS - API_Ps_hi) * (ctlAddTotal1 - ctlAddTotal2) + ctlAddTotal2;

            //If the equation is requesting Rounding
            if (rnd)
            {
                //VCF expected to be rounded to 4 decimal places
                return Math.Round(CTL, 4);

            }
            else
            {
                return CTL;
            }
        }

        #endregion
    }
}
