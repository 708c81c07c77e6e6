/*
 * Corrects an API gravity read at an observed temperature to API gravity at 60°F, with an optional
 * hydrometer correction and optional rounding. CalculateAPI reads the two inputs and both options
 * and passes them to Calc_T5 as integer flags. Calc_T5 iterates: it takes a coefficient row from
 * Tab3, computes an API value, maps its relative density 141.5 / (API + 131.5) to a row number
 * with Interval, and repeats until that row number stops changing.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;
using System.Linq;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C197 : Calculation
    {
        public const string CalcTitle = "ASTM-IP Table 5:1952";
        public const string CalcCRef = "C197";
        public const string CalcFRef = "F083";
        public const string CalcKRef = "K223";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "16/12/2013";


        public C197()
            : base()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }


        protected override void InitOptionGroups()
        {
            OptionGroup precisionG = this.AddOptionGroup(OptionGroupType.Radio, "PrecisnOptnGp", "Precision", true);
            precisionG.AddNamedOption("FullOptn", "Full", true, true);
            precisionG.AddNamedOption("Rounding", "Rounded", false, true);

            OptionGroup hydroMG = this.AddOptionGroup(OptionGroupType.MultipleOption, "Options", "Hydrometer correction", true);
            hydroMG.AddOption("Hydro", false, true, "Apply");
        }


        protected override void InitInputs()
        {
            // Out-of-range values are limited through ValidRange; temperature covers 0 to 300 in
            // Fahrenheit and API gravity covers 0 to 100.
            this.AddInput("Inputs", "Temp", "Temperature", 0d, true, new UTTemperature(), TemperatureUnits.Fahrenheit).ValidRange = new Range(TemperatureUnits.Fahrenheit, 0d, 300d);
            this.AddInput("Inputs", "API", "API gravity at observed temperature", 0d, true, new UTScalar(), ScalarUnits.Scalar).ValidRange = new Range(ScalarUnits.Scalar, 0d, 100d);
        }


        protected override void InitConstants()
        {
        }


        protected override void InitIntermediates()
        {
        }


        protected override void InitOutputs()
        {
            this.AddOutput("Outputs", "API", "API gravity at 60°F", () => CalculateAPI(), true, new UTScalar(), ScalarUnits.Scalar);
        }


        protected override void InitActivations()
        {
        }


        private double CalculateAPI()
        {
            double T = (double)this.GetInput("Temp").InputUnit;
            double APIt = (double)this.GetInput("API").InputUnit;
            int Hyd_corr = 0;
            int Rnd = 0;

            // Converts the two option states into the integer flags Calc_T5 expects, where 1
            // enables each feature and 0 leaves it off.
            if (this.GetOptionGroup("Options").GetOption("Hydro").BoolValue == true)
                Hyd_corr = 1;
            if (this.GetOptionGroup("PrecisnOptnGp").GetOption("Rounding").BoolValue == true)
                Rnd = 1;

            return Calc_T5(T, APIt, Hyd_corr, Rnd);
        }


        #region calculate functions


        /// <summary>
        /// Returns 1 to 19 for D in [0.56, 1.2), each band half-open, and 20 for anything else,
        /// including values below 0.56 and NaN. D = 0.72 falls in [0.7, 0.75) and gives 9, which
        /// selects Tab3 row index 8.
        /// </summary>
        public static int Interval(double D)
        {
            if (D >= 0.56 && D < 0.57) return 1;
            if (D >= 0.57 && D < 0.585) return 2;
            if (D >= 0.585 && D < 0.6) return 3;
            if (D >= 0.6 && D < 0.62) return 4;
            if (D >= 0.62 && D < 0.64) return 5;
            if (D >= 0.64 && D < 0.66) return 6;
            if (D >= 0.66 && D < 0.68) return 7;
            if (D >= 0.68 && D < 0.7) return 8;
            if (D >= 0.7 && D < 0.75) return 9;
            if (D >= 0.75 && D < 0.77) return 10;
            if (D >= 0.77 && D < 0.79) return 11;
            if (D >= 0.79 && D < 0.81) return 12;
            if (D >= 0.81 && D < 0.83) return 13;
            if (D >= 0.83 && D < 0.85) return 14;
            if (D >= 0.85 && D < 0.875) return 15;
            if (D >= 0.875 && D < 0.9) return 16;
            if (D >= 0.9 && D < 1.0) return 17;
            if (D >= 1.0 && D < 1.1) return 18;
            if (D >= 1.1 && D < 1.2) return 19;
            return 20;
        }

        /// <param name="T">Temperature in °F</param>
        /// <param name="APIt">API gravity at observed temperature</param>
        /// <param name="Hyd_corr">0 - without Hydrometer correction; 1 - with Hydrometer correction</param>
        /// <param name="Rnd">0 - without rounding of density correction, 1 - with rounding</param>
        public static double Calc_T5(double T, double APIt, int Hyd_corr, int Rnd)
        {
            // When delt is zero, Hyd stays 1 and every coefficient term vanishes, so API works out
            // to APIt + 131.5 - 131.5 = APIt before rounding.
            double delt = (1.8 * T - 459.67) - 60;
            double Hyd = 1.0;
            int Z = 0;
            int Z1 = 0;
            // Starting Z2 at 1 and Z1 at 0 forces at least one pass, and the first pass uses Tab3
            // row index 0.
            int Z2 = 1;
            double API = 0d;

            if (Hyd_corr == 1)
            {
                Hyd = 1.0 - 0.00001278 * delt - 0.0000000062 * Math.Pow(delt, 2);
            }

            // The loop stops when two passes in a row select the same row, or after 100 passes. In
            // the second case it returns the last API computed, even if the row was still
            // changing.
            while ((Math.Abs(Z1 - Z2) > 0) && (Z < 100))
            {
                Z++;
                Z1 = Z2;

                // Z1 reaches 20 only when the previous pass's density fell outside every Interval
                // band, so there is no row to use and NaN is returned.
                if (Z1 >= 20)
                    return Double.NaN;
                else
                {
                    // Each Tab3 entry is scaled by 10^-6, and columns 0 to 3 supply A, B, C and D
                    // in that order.
                    double A = Tab3[(Z1 - 1), 0] * Math.Pow(10, -6);
                    double B = Tab3[(Z1 - 1), 1] * Math.Pow(10, -6);
                    double C = Tab3[(Z1 - 1), 2] * Math.Pow(10, -6);
                    double D = Tab3[(Z1 - 1), 3] * Math.Pow(10, -6);
                    API = 141.5 * (1 + B * delt + D * Math.Pow(delt, 2)) / ((141.5 / (APIt + 131.5) - A * delt - C * Math.Pow(delt, 2)) * Hyd) - 131.5;

                    // Rounding happens before Interval, so the next row is chosen from the rounded
                    // API. Math.Round uses .NET's default of rounding midpoints to the even digit.
                    if (Rnd == 1)
                        API = System.Math.Round(API, 1);

                    Z2 = Interval(141.5 / (API + 131.5));
                }
            }

            return API;
        }

        #endregion


        /// <summary>
        /// Has 19 rows, one for each Interval result from 1 to 19, with row index equal to that
        /// result minus one.
        /// </summary>
        public static double[,] Tab3 = new double[,] { 
            { -1985, 2360, -0.46, 0.55 }, 
            { -1856, 2133, -0.46, 0.55 }, 
            { -1673, 1820, -0.46, 0.55 }, 
            { -1361, 1300, -0.49, 0.6 }, 
            { -1237, 1100, -0.49, 0.6 }, 
            { -1077, 850, -0.49, 0.6 }, 
            { -1011, 750, -0.49, 0.6 }, 
            { -977, 700, -0.49, 0.6 }, 
            { -1005, 740, -0.49, 0.6 }, 
            { -1238, 1050, -0.49, 0.6 }, 
            { -1084, 850, -0.49, 0.6 }, 
            { -965, 700, -0.49, 0.6 }, 
            { -843.5, 550, -0.49, 0.6 }, 
            { -719, 400, -0.49, 0.6 }, 
            { -617, 280, -0.49, 0.6 }, 
            { -512, 160, -0.49, 0.6 }, 
            { -394.8, 30, -0.49, 0.6 }, 
            { -542.6, 177.8, 2.31, -2.2 }, 
            { -490, 130, 2.42, -2.3 }
        };
       
    }

}
