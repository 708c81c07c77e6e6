/*
 * Converts a liquid's density between line conditions and standard conditions by applying a
 * temperature factor Ctl, from a banded coefficient table, and a pressure factor Cpl, built from a
 * compressibility F. The Init methods register options, inputs, intermediates and outputs. Every
 * intermediate and output is a lambda that reruns CalculateOutputs and reads one cell of its 2x3
 * result, so all of them depend on that array layout. CalculateOutputs reads the selected options
 * and calls Cal_den or Cal_st_den; both call Calc_T24, which uses Interval to choose a table row.
 */
using Mitevik.UnitConverter;
using System;
using System.Globalization;
using System.Text;
using System.Runtime.Remoting.Messaging;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C303 : Calculation
    {
        #region Section: Constants
        public const string CalcTitle = "API/Table 24:1952 Density Referral";
        public const string CalcCRef = "C303";
        public const string CalcFRef = "F103";
        public const string CalcKRef = "K239";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "11/01/2016";
        //added for the C303
        private double[,] tab3 = {{ -1985, 2360, -0.46 , 0.55},{ -1856, 2133, -0.46 , 0.55 }, {-1673, 1820 , -0.46 , 0.55 }, {-1361, 1300 , -0.49 , 0.6 },
        {-1237, 1100 , -0.49 , 0.6 }, {-1077 , 850 , -0.49 , 0.6 }, {-1011 , 750 , -0.49 , 0.6 }, {-977 , 700 , -0.49 , 0.6 }, { -1005, 740 , -0.49 , 0.6 },
        {-1238 , 1050 , -0.49 , 0.6 }, {-1084 , 850 , -0.49 , 0.6 }, {-965 , 700 , -0.49 , 0.6 }, {-843.5 , 550 , -0.49 , 0.6 }, {-719 , 400 , -0.49 , 0.6 },
        {-617, 280 , -0.49 , 0.6 }, {-512 , 160 , -0.49 , 0.6 }, {-394.8 , 30 , -0.49 , 0.6 }, {-542.6 , 177.8 , 2.31 , -2.2 }, {-490 , 130 , 2.42 , -2.3 }};
        #endregion
        #region Section: Constructor
        public C303() 
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // Parsing with the en-GB culture reads CalcLastModified day first, whatever culture
            // the running machine uses.
            LastModified =  DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }
        #endregion
        #region Section: Creation
        // These methods are used to setup up the calculation when a clone of calculation is first created.

        protected override void InitOptionGroups()
        {
            //SOLVE FOR THE OPTIONS.
            var optionGroup = AddOptionGroup(OptionGroupType.Radio, "Solve", "Solve For");
            optionGroup.AddOption("Density", true);
            optionGroup.AddOption("StdDensity", false, true, "Standard density");

            //DENSITY INPUT OPTIONS.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "DenIn", "Density Input");
            optionGroup.AddOption("Density", true);
            optionGroup.AddOption("SpecGravity", false, true, "Specific gravity");

            //VAPOUR PRESSURE OPTION GROUP.
            optionGroup = AddOptionGroup(OptionGroupType.MultipleOption, "VapPress", "Vapour Pressure");
            // When Include is set, CalculateOutputs reads the equilibrium pressure from EqPress;
            // otherwise it uses DummyEqPress.
            optionGroup.AddOption("Include", false, true);

            //ROUNDING OPTION GROUP.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Rnd", "Rounding");
            // Choosing Rounding sets round to 1 in CalculateOutputs. That rounds Ctl to four
            // places and selects C220.F_Rnd_Imp instead of C220.F_full_Imp.
            optionGroup.AddOption("Full", true, true, "Full precision");
            optionGroup.AddOption("Rounding", false);
        }

        //THIS SECTION DEFINES THE INPUT VALUES OF THE CALC, IT ALSO DEFINES TEH UNIT TYPES, EQUIVALENT
        //FORMULAIC VARIABLES AND DEFAULT VALUES FOR TEH INPUT VALUES.
        protected override void InitInputs()
        {
            AddInput("Inputs", "Temp", "Temperature", 86, true,
                new UTTemperature(), TemperatureUnits.Fahrenheit);

            AddInput("Inputs", "Pressure", 450, true,
                new UTPressure(), PressureUnits.psia);

            AddInput("Inputs", "LineDen", "Line density", 800, false,
                new UTDensity(), DensityUnits.Kgperm3);

            AddInput("Inputs", "SGt_60", "Specific gravity (t/60°F)", 0.874, false,
                new UTScalar(), ScalarUnits.Scalar);

            AddInput("Inputs", "StdDen", "Standard density", 800, false,
                new UTStandardDensity(), StandardDensityUnits.Kgperm3);

            AddInput("Inputs", "SG60_60", "Specific gravity (60/60°F)", 0.882, false,
                new UTScalar(), ScalarUnits.Scalar);

            AddInput("Inputs", "EqPress", "Equilibrium Pressure", 14.696, false,
                new UTPressure(), PressureUnits.psia);

            // Fallback equilibrium pressure, read in psia whenever vapour pressure is not
            // included; no option in InitActivations activates it.
            AddInput("Inputs", "DummyEqPress", "Equilibrium Pressure", 1.01325, false,
               new UTPressure(), PressureUnits.bara);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            // Each lambda reruns the whole calculation, and the indices pick the cell. Before this
            // cell is read, CalculateOutputs has already passed it through a per-pressure
            // conversion from psia to Bar.
            AddIntermediate("Intermediates", "F", "Compressibility Factor", () =>
            {
                return CalculateOutputs()[1, 2];
            }, true, new UTPerPressure(), PerPressureUnits.psia);
            AddIntermediate("Intermediates", "Ctl", () =>
            {
                return CalculateOutputs()[0, 1];
            }, true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Cpl", () =>
            {
                return CalculateOutputs()[1, 1];
            }, true, new UTScalar(), ScalarUnits.Scalar);
            // In Density mode, cell [0,2] is the line density divided by 999.012; this
            // intermediate is activated only under that choice.
            AddIntermediate("Intermediates", "SGt_60", "Specific gravity (t/60°F)", () =>
            {
                return CalculateOutputs()[0, 2];
            }, false, new UTScalar(), ScalarUnits.Scalar);
            // In StdDensity mode, cell [0,0] is the final SGnew divided by the water value, i.e.
            // the 60/60 specific gravity.
            AddIntermediate("Intermediates", "SG60_60", "Specific gravity (60/60°F)", () =>
            {
                return CalculateOutputs()[0, 0];
            }, false, new UTScalar(), ScalarUnits.Scalar);
        }

        //THE OUTPUT VALUES OF THE CALCULATION.
        protected override void InitOutputs()
        {
            // In Density mode, [1,0] is the standard density fed in; in StdDensity mode it is DMs,
            // the last estimate used inside the loop.
            AddOutput("Outputs", "Density", () =>
            {
                return CalculateOutputs()[0, 0];
            }, false, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "StdDensity", "Standard density", () =>
            {
                return CalculateOutputs()[1, 0];
            }, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        //THE INPUTS AND RESULTS THAT WILL BE DISABLED/ENABLED, BASED ON THE SELECTED OPTIONS.
        protected override void InitActivations()
        {
            Option Density = GetOptionGroup("Solve").GetOption("Density");
            // The pairings mirror CalculateOutputs. When solving for density, StdDen goes with the
            // Density input choice and SG60_60 with SpecGravity; the StdDensity block below pairs
            // LineDen and SGt_60 the same way.
            Density.Activates(GetInput("StdDen"), GetOptionGroup("DenIn").GetOption("Density"));
            Density.Activates(GetInput("SG60_60"), GetOptionGroup("DenIn").GetOption("SpecGravity"));
            Density.Activates(GetIntermediate("SGt_60"));
            Density.Activates(GetOutput("Density"));

            Option StdDensity = GetOptionGroup("Solve").GetOption("StdDensity");
            StdDensity.Activates(GetInput("LineDen"), GetOptionGroup("DenIn").GetOption("Density"));
            StdDensity.Activates(GetInput("SGt_60"), GetOptionGroup("DenIn").GetOption("SpecGravity"));
            StdDensity.Activates(GetIntermediate("SG60_60"));
            StdDensity.Activates(GetOutput("StdDensity"));

            Option IncludeVapRead = GetOptionGroup("VapPress").GetOption("Include");
            IncludeVapRead.Activates(GetInput("EqPress"));
        }
        #endregion

        #region Section: Calculation

        //START OF THE CALC CS FILE FUNCTIONALITY.
        /// <summary>
        /// Calculates the outputs of the calculation
        /// </summary>
        /// <returns></returns>
        private double[,] CalculateOutputs()
        {

            // round is passed down as 0 or 1; Calc_T24 rounds only when it equals 1.
            int round = 0;
            if (GetOptionGroup("Rnd").GetOption("Rounding").BoolValue)
            {
                round = 1;
            }

            // The value is read in psia so that P - Pe in Cpl subtracts like units from the
            // Pressure input.
            double EqPressAtm = GetInput("DummyEqPress").InputUnit[PressureUnits.psia];
            if (GetOptionGroup("VapPress").GetOption("Include").BoolValue)
            {
                EqPressAtm = GetInput("EqPress").InputUnit[PressureUnits.psia];
            }
            // Common input points used for calculations


            double[,] Result;

            // Both branches pass the same table and coefficients A to D; they differ in which
            // density they start from.
            if (GetOptionGroup("Solve").GetOption("Density").BoolValue)
            {
                double SG = (double)GetInput("SG60_60").InputUnit;
                if (GetOptionGroup("DenIn").GetOption("Density").BoolValue)
                {
                    // Dividing by 999.012, the same value passed as pw60_68, means DM inside
                    // Cal_den multiplies back to the entered standard density.
                    SG = (double)GetInput("StdDen").InputUnit / 999.012;
                }

                Result = Cal_den((double)GetInput("Temp").InputUnit, GetInput("Pressure").InputUnit[PressureUnits.psia], EqPressAtm, 999.012, SG, tab3, -1.9947, 0.00013427, 0.79392, 0.002326, round);

                // The conversion is applied after Cal_den returns, so the Cpl already in the
                // result was built with F per psia.
                Result[1, 2] = (new UTPerPressure()).Convert(Result[1, 2], PerPressureUnits.psia, PerPressureUnits.Bar);

                return Result;

            }
            else
            {
                double SGt_60 = (double)GetInput("SGt_60").InputUnit;
                if (GetOptionGroup("DenIn").GetOption("Density").BoolValue)
                {
                    // The line density becomes an observed ratio here, and Cal_st_den multiplies
                    // it back by pw60_68 before iterating.
                    SGt_60 = (double)GetInput("LineDen").InputUnit / 999.012;
                }


                Result = Cal_st_den((double)GetInput("Temp").InputUnit, GetInput("Pressure").InputUnit[PressureUnits.psia], EqPressAtm, 999.012, SGt_60, tab3, -1.9947, 0.00013427, 0.79392, 0.002326, round);

                Result[1, 2] = (new UTPerPressure()).Convert(Result[1, 2], PerPressureUnits.psia, PerPressureUnits.Bar);

                return Result;
            }
        }

        //THIS FUNCTION CONVERTS A STANDARD DENSITY TO THE DENSITY AT THE GIVEN TEMPERATURE AND PRESSURE.


        public static double[,] Cal_den(double T, double P, double Pe, double pw60_68, double SG60_60, double[,] tab3, double A, double B, double C, double D, int rnd)
        {
            // DM is the density at standard conditions; Ctl below is looked up with the ratio
            // SG60_60, not with DM.
            double DM = SG60_60 * pw60_68;
            double Ctl = Calc_T24(T, SG60_60, tab3, rnd);
            double F;
            if (rnd == 0)
            {
                F = C220.F_full_Imp(T, DM, A, B, C, D);
            }
            else
            {
                F = C220.F_Rnd_Imp(T, DM, A, B, C, D);
            }
            // Cpl grows as P rises above Pe. If F * (P - Pe) were exactly 1, the division would
            // give infinity.
            double Cpl = 1D / (1 - F * (P - Pe));


            // Row 0 holds line density, Ctl and line ratio; row 1 holds standard density, Cpl and
            // F. CalculateOutputs and every lambda index into this shape.
            double[,] Result = { { DM * Ctl * Cpl, Ctl, DM * Ctl * Cpl / pw60_68 }, { DM, Cpl, F } };

            return Result;

        }


        public static double[,] Cal_st_den(double T, double P, double Pe, double pw60_68, double SGt_60, double[,] tab3, double A, double B, double C, double D, int rnd)
        {
            int N = 0;
            double DMs = 0;
            // SG is the observed density rebuilt from the ratio; it stays fixed while SGnew is
            // refined.
            double SG = SGt_60 * pw60_68;
            double SGnew = SG;

            double DMt = 0, Ctl = 0, F = 0, Cpl = 0;

            // The loop stops once successive standard densities differ by less than 1e-6 kg/m3, or
            // after 12 passes. Starting DMs at zero and SGnew at the observed density keeps the
            // first test from passing, so the body always runs at least once.
            while ((Math.Abs(DMs - SGnew) >= Math.Pow(10, -6)) && N < 12)
            {
                // DMs keeps the estimate this pass uses, so after the loop it lags SGnew by one
                // update.
                DMs = SGnew;
                DMt = SGnew / pw60_68;
                // Calc_T24 needs a ratio, so the density estimate is divided back by the water
                // value.
                Ctl = Calc_T24(T, DMt, tab3, rnd);

                if (rnd == 0)
                {
                    F = C220.F_full_Imp(T, DMs, A, B, C, D);
                }
                else
                {
                    F = C220.F_Rnd_Imp(T, DMs, A, B, C, D);
                }
                Cpl = 1D / (1 - F * (P - Pe));

                // Each pass divides the fixed observed density by the current Ctl*Cpl. If Ctl is
                // NaN, SGnew becomes NaN; the NaN comparison in the loop test is false, so the
                // loop ends.
                SGnew = SGt_60 * pw60_68 / (Ctl * Cpl);
                N = N + 1;
            }

            // DMt is recomputed from the final SGnew, while Ctl, Cpl and F come from the last
            // pass, which used DMs.
            DMt = SGnew / pw60_68;

            // Cell [0,2] holds the pass count N as a double, not a density ratio.
            double[,] Result = { { DMt, Ctl, N }, { DMs, Cpl, F } };
            return Result;
        }

        //THIS FUNCTION CALCULATES THE CORRECTION FACTOR FOR THE EFFECT OF TEMPERATURE ON THE LIQUID (CTL).
        public static double Calc_T24(double T, double SG, double[,] tab3, int rnd)
        {
            // 1.8*T - 459.67 is the kelvin-to-Fahrenheit formula, so T is expected in kelvin.
            double tf = 1.8 * T - 459.67;

            int row = Interval(SG);
            // Interval returns 19 for any ratio outside its bands, including NaN; tab3 has rows 0
            // to 18 only.
            if (row >= 19)
            {
                return double.NaN;
            }


            // Each tab3 row stores four coefficients scaled up by 1e6. For example, SG 0.882 falls
            // in row 15, giving K0 = -512e-6, K1 = 160e-6, A = -0.49e-6 and B = 0.6e-6.
            double K0 = tab3[row, 0] * Math.Pow(10, -6);
            double K1 = tab3[row, 1] * Math.Pow(10, -6);
            double A = tab3[row, 2] * Math.Pow(10, -6);
            double B = tab3[row, 3] * Math.Pow(10, -6);

            // Continuing the example: K = -512e-6/0.882 + 160e-6 ≈ -420.5e-6, and F ≈ 0.0444e-6.
            double K = K0 / SG + K1;
            double F = A / SG + B;

            // With tf at 86, Ctl ≈ 1 - 0.010933 + 0.000030 ≈ 0.98910.
            double Ctl = 1 + K * (tf - 60) + F * Math.Pow(tf - 60, 2);

            if (rnd == 1)
            {
                // In rounded mode the example Ctl becomes 0.9891.
                Ctl = Math.Round(Ctl, 4);
            }
            return Ctl;

        }

        //This is a static function to determine the solving interval for the given value of density (D).


        public static int Interval(double D)
        {
            // Each band includes its lower bound and excludes its upper bound. For example, 0.875
            // returns 15 and 0.9 returns 16, while anything below 0.56 or at 1.2 and above returns
            // 19.
            if (D >= 0.56 && D < 0.57) return 0;
            else if (D >= 0.57 && D < 0.585) return 1;
            else if (D >= 0.585 && D < 0.6) return 2;
            else if (D >= 0.6 && D < 0.62) return 3;
            else if (D >= 0.62 && D < 0.64) return 4;
            else if (D >= 0.64 && D < 0.66) return 5;
            else if (D >= 0.66 && D < 0.68) return 6;
            else if (D >= 0.68 && D < 0.7) return 7;
            else if (D >= 0.7 && D < 0.75) return 8;
            else if (D >= 0.75 && D < 0.77) return 9;
            else if (D >= 0.77 && D < 0.79) return 10;
            else if (D >= 0.79 && D < 0.81) return 11;
            else if (D >= 0.81 && D < 0.83) return 12;
            else if (D >= 0.83 && D < 0.85) return 13;
            else if (D >= 0.85 && D < 0.875) return 14;
            else if (D >= 0.875 && D < 0.9) return 15;
            else if (D >= 0.9 && D < 1) return 16;
            else if (D >= 1 && D < 1.1) return 17;
            else if (D >= 1.1 && D < 1.2) return 18;
            else return 19;

        }

        #endregion
    }
}
