/*
 * Works out the liquid thermal-expansion correction factor Ctl from an observed temperature and
 * API gravity at 60°F, then the density and API gravity at the observed temperature. The two
 * input-warning methods validate ranges, and CalculateCtl returns NaN when either warning is set.
 * Otherwise CalculateCtl uses either the coefficient formula in Calc_T6 or the table interpolation
 * in Calc_IntCtl, as the radio option selects. Density p is p60 times the Ctl output, and
 * Calc_APIt turns p back into API gravity.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C198 : Calculation
    {
        /// <summary>
        ///   Title of this calculation.
        /// </summary>
        public const string CalcTitle = "ASTM-IP Table 6:1952";
        /// <summary>
        ///   Cross reference.
        /// </summary>
        public const string CalcCRef = "C198";
        /// <summary>
        ///   Fundamental reference.
        /// </summary>
        public const string CalcFRef = "F084";
        /// <summary>
        ///   Knowledge reference.
        /// </summary>
        public const string CalcKRef = "K224";
        /// <summary>
        ///   The revision number.
        /// </summary>
        public const int CalcRevision = 1;
        /// <summary>
        ///   The last modified date of this calculation.
        /// </summary>
        public const string CalcLastModified = "16/12/2013";

        private const string tempWarningMessage = "Temperature is out of range";
        private const string api60WarningMessage = "API Gravity at 60°F is out of range";
        /// <summary>
        /// Create new calculation.
        /// </summary>
        public C198()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // The en-GB culture makes the constant parse day-first, whatever the machine's own
            // culture is.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Initialise option groups.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Both groups are radio groups: by default Ctl comes from the algorithm at full
            // precision.
            OptionGroup calcOptionsGroup = AddOptionGroup(OptionGroupType.Radio, "CalcOptnGp", "Calculation method", true);
            calcOptionsGroup.AddNamedOption("procedureOptn", "From algorithm", true);
            calcOptionsGroup.AddNamedOption("tableOptn", "From lookup table", false);

            var option = this.AddOptionGroup(OptionGroupType.Radio, "Options", "Precision", true);
            option.AddNamedOption("Full", "Full", true, true);
            option.AddNamedOption("Rounding", "Rounded", false, true);
        }

        /// <summary>
        /// Initialises the inputs.
        /// </summary>
        protected override void InitInputs()
        {
            // Both calculation paths treat the stored temperature value as kelvin, whatever unit
            // the input is shown in.
            this.AddInput("Inputs", "Inputs", "Temp", "Temperature", 0, true, new UTTemperature(), TemperatureUnits.Fahrenheit, TempWarning);
            this.AddInput("Inputs", "Inputs", "API60", "API gravity at 60°F", 0, true, new UTScalar(), ScalarUnits.Scalar, Api60Warning);
        }
        private string TempWarning()
        {
            // The allowed temperature range depends on the API60 band. Each lower bound
            // 255.372222222222 gives 1.8*T-459.67 = 0°F. The upper bounds give 300, 250, 200 and
            // 150°F as API60 rises.
            var API60 = (double)GetInput("API60").InputUnit;
            var T = (double)GetInput("Temp").InputUnit;
            if ((0 <= API60) && (API60 <= 19))
            {
                if ((255.372222222222 <= T) && (T <= 422.038888888889))
                {
                    // valid
                }
                else
                {
                    return tempWarningMessage;
                }
            }
            else if ((19 < API60) && (API60 <= 29))
            {
                if ((255.372222222222 <= T) && (T <= 394.261111111112))
                {
                    // valid
                }
                else
                {
                    return tempWarningMessage;
                }
            }
            else if ((29 < API60) && (API60 <= 39))
            {
                if ((255.372222222222 <= T) && (T <= 366.483333333334))
                {
                    // valid
                }
                else
                {
                    return tempWarningMessage;
                }
            }
            else if ((39 < API60) && (API60 <= 100))
            {
                if ((255.372222222222 <= T) && (T <= 338.705555555556))
                {
                    // valid
                }
                else
                {
                    return tempWarningMessage;
                }
            }
            // An API60 outside 0 to 100 gets no temperature warning here; Api60Warning reports
            // that case instead.
            return String.Empty;
        }

        private string Api60Warning()
        {
            var API60 = (double)GetInput("API60").InputUnit;
            if ((0 <= API60) && (API60 <= 100))
            {
                // valid
            }
            else
            {
                return api60WarningMessage;
            }
            return String.Empty;
        }

        /// <summary>
        /// Init the Constants.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Init the intermediates.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Intermediates", "p60", "Density at 60°F", CalculateRho60, true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "p", "Density", CalculateRho, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// Init the outputs.
        /// </summary>
        protected override void InitOutputs()
        {
            base.AddOutput("Outputs", "Ctl", CalculateCtl, true, new UTScalar(), ScalarUnits.Scalar);
            base.AddOutput("Outputs", "APIt", "API gravity at observed temperature", CalculateApi, true, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// The warnings are compared with the exact message strings, so only these two messages
        /// suppress the result.
        /// </summary>
        private double CalculateCtl()
        {
            // Read inputs
            var T = (double)GetInput("Temp").InputUnit;
            var T_warning = GetInput("Temp").InputWarning;
            var API60 = (double)GetInput("API60").InputUnit;
            var API60_warning = GetInput("API60").InputWarning;

            // Rnd is 1 only when the Rounded option is chosen; both helpers then round to 4
            // decimals.
            int Rnd = 0;

            // Check inputs
            if ((T_warning == tempWarningMessage) ||
                (API60_warning == api60WarningMessage))
            {
                return Double.NaN;
            }

            // Rounding
            if (GetOptionGroup("Options").GetOption("Rounding").BoolValue)
            {
                Rnd = 1;
            }

            // Calculate
            try
            {
                if (GetOptionGroup("CalcOptnGp").GetOption("procedureOptn").BoolValue)
                {
                    return Calc_T6(T, API60, Rnd);
                }
                else
                {
                    return Calc_IntCtl(T, API60, C198Table6.TABLE6, Rnd);
                }
            }
            catch (IndexOutOfRangeException)
            {
                // Any exception becomes NaN, including the one Calc_T6 raises when Interval
                // returns less than 1.
                return Double.NaN;
            }
            catch (Exception)
            {
                return Double.NaN;
            }
        }

        private double CalculateRho60()
        {
            double API60 = (double)GetInput("API60").InputUnit;
            // The result is inversely proportional to API60 + 131.5, and Calc_APIt undoes it
            // exactly.
            return (141360.198 / (API60 + 131.5));
        }

        private double CalculateRho()
        {
            // This reads the already-computed p60 intermediate and Ctl output, so both must be
            // evaluated before p.
            double p60 = (double)GetIntermediate("p60").OutputUnit;
            double Ctl = (double)GetOutput("Ctl").OutputUnit;
            return p60 * Ctl;
        }

        private double CalculateApi()
        {
            double p = (double)GetIntermediate("p").OutputUnit;
            // The result is API gravity at the observed temperature; with Ctl = 1 it equals API60.
            return Calc_APIt(p);
        }

        /// <summary>
        /// Calculates the observed correction factor for thermal 
        /// expansion of liquids (Ctl observed) by use of the algorithm.
        /// </summary>
        /// <param name="T">
        /// Temperature
        /// </param>
        /// <param name="API60">
        /// API Gravity at 60°F.
        /// </param>
        /// <param name="Rnd">
        /// A flag indicating whether to round the result to 4 digits. A value of 
        /// 1 performs rounding, any other value prevents rounding.
        /// </param>
        /// <returns>
        /// Ctl observed
        /// </returns>
        public static double Calc_T6(double T, double API60, int Rnd)
        {
            // Converts kelvin to °F; for example, T = 288.7055… K gives Tf = 60.
            double Tf = (1.8 * T) - 459.67;
            // The interval is chosen from 141.5/(API60 + 131.5). It is a 1-based row into
            // C197.Tab3, and an interval of 20 or more returns NaN.
            int I = C197.Interval(141.5 / (API60 + 131.5));
            if (I >= 20)
            {
                return Double.NaN;
            }
            // Each Tab3 entry is scaled by 1e-6 to give a coefficient.
            double alpha11 = C197.Tab3[I - 1, 0] * Math.Pow(10, -6);
            double alpha12 = C197.Tab3[I - 1, 1] * Math.Pow(10, -6);
            double alpha21 = C197.Tab3[I - 1, 2] * Math.Pow(10, -6);
            double alpha22 = C197.Tab3[I - 1, 3] * Math.Pow(10, -6);
            // Multiplying by (API60 + 131.5)/141.5 divides alpha11 by the ratio passed to
            // Interval, giving alpha1 = alpha11/ratio + alpha12.
            double alpha1 = ((alpha11 / 141.5) * (API60 + 131.5)) + alpha12;
            double alpha2 = ((alpha21 / 141.5) * (API60 + 131.5)) + alpha22;
            // Ctl is quadratic in Tf - 60, so at exactly 60°F it is 1 for any gravity.
            double Ctl = 1 + (alpha1 * (Tf - 60)) + (alpha2 * Math.Pow((Tf - 60), 2));
            if (Rnd == 1)
            {
                Ctl = Math.Round(Ctl, 4);
            }

            return Ctl;
        }

        /// <summary>
        /// Calculates the API gravity at observed temperature
        /// using the algorithm.
        /// </summary>
        /// <param name="p">
        /// Rho.
        /// </param>
        /// <returns>
        /// The API gravity at observed temperature.
        /// </returns>
        public static double Calc_APIt(double p)
        {
            // This is the inverse of CalculateRho60; for example, p = 141360.198/141.5 gives APIt
            // = 10.
            return ((141360.198 / p) - 131.5);
        }

        /// <summary>
        /// The table path gives the Ctl value for a temperature and API60 by linear interpolation
        /// between table entries. Unlike Calc_T6, any rnd other than 0 rounds the result.
        /// </summary>
        public static double Calc_IntCtl(double temp, double api60, double[,] table6, int rnd)
        {
            double Tf;
            // Rounding to 10 decimals removes floating remainders from the kelvin conversion, so
            // that, for example, 288.7055… K gives exactly 60.
            Tf = Math.Round((temp - 273.15) * 1.8 + 32, 10);
            double[] xk = Table6and54Functions.Calc_RhoAPIvals(api60, table6);
            double rhoAPIk = xk[0];
            double APIk = xk[1];
            double[] xj = Table6and54Functions.Calc_Tvals(Tf, table6);
            double tj = xj[0];
            double t1 = xj[1];
            double[] xctl = Table6and54Functions.Calc_Ctlvals(Tf, api60, table6);
            double ctl1k = xctl[0];
            double ctl1k1 = xctl[1];
            double ctlt1k = xctl[2];
            double ctlt1k1 = xctl[3];

            // This interpolates linearly in temperature from the entry at t1, once for each of the
            // two gravity columns (k and k+1).
            double ctlk = (Tf - t1) * (ctl1k - ctlt1k) + ctlt1k;
            double ctlk1 = (Tf - t1) * (ctl1k1 - ctlt1k1) + ctlt1k1;

            // A second linear step, in API gravity from APIk, combines the two
            // temperature-interpolated values into the result.
            double ctl = (api60 - APIk) * (ctlk - ctlk1) + ctlk1;
            if (rnd == 0) { return ctl; }

            return Math.Round(ctl, 4);
        }
    }
}
