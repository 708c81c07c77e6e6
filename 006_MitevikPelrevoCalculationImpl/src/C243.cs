using System;
using System.Linq;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.ICalculation;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// TP-15 vapour pressure calculation for NGLs.
    /// </summary>
    public class C243 : Calculation
    {
        /// <summary>
        /// Title of this calculation.
        /// </summary>		
        public const string CalcTitle = "TP-15 2007 Vapour Pressure Calculation for NGLs";

        /// <summary>
        /// The Calculation Library reference_.
        /// </summary>        
        public const string CalcCRef = "C243";

        /// <summary>
        /// The document reference_.
        /// </summary>        
        public const string CalcFRef = "F058";

        /// <summary>
        /// The spreadsheet reference_.
        /// </summary>        
        public const string CalcKRef = "K198";

        /// <summary>
        /// The calculation revision.
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// The last modified date.
        /// </summary>
        public const string CalcLastModifiedOptn = "12/06/2013";

        #region Construction
        /// <summary>
        /// The default constructor.
        /// </summary>
        public C243()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModifiedOptn, new System.Globalization.CultureInfo("en-GB", false));
        }
        #endregion

        /// <summary>
        /// Initialises the option groups.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup TP15Mode = AddOptionGroup(OptionGroupType.Radio, "TP15Mode", "Correlation Method", true);
            TP15Mode.AddNamedOption("New", "New", true);
            TP15Mode.AddNamedOption("Modified", "Modified", false);

        }

        /// <summary>
        /// Initialises the inputs.
        /// </summary>
        protected override void InitInputs()
        {

            // The valid range here matches the fixed temperature limits in Calc_Tlimit. Relative
            // densities below 0.425 are held to a lower upper limit there.
            AddInput("", "Inputs", "T", "Temperature",
                        (double)0, true, new UTTemperature(), TemperatureUnits.Fahrenheit).ValidRange =
                            new Range(TemperatureUnits.Fahrenheit, -50, 140);

            AddInput("", "Inputs", "RD", "Relative density @ 60°F",
                        (double)0, true, new UTFactor(), FactorUnits.Decimal).ValidRange =
                            new Range(FactorUnits.Decimal, 0.35, 0.676);


            AddInput("", "Inputs", "Pe100", "Vapour pressure at 100°F",
                        (double)0, false, new UTPressure(), PressureUnits.psia);
        }

        /// <summary>
        /// Initialises the constants.
        /// </summary>
        protected override void InitConstants()
        {
            // Supplied in kelvin. The calculations turn this into °F with 1.8 * c - 459.67.
            AddConstant("C", "Constants", "C", "C", () => { return 501.48333333333335; },
                        true, new UTTemperature(), TemperatureUnits.Fahrenheit);

            AddConstant("C", "Constants", "D", "D", () => { return 557.0388888888889; },
                        true, new UTTemperature(), TemperatureUnits.Fahrenheit);

        }

        /// <summary>
        /// Initialises the intermediates.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("B0", "Correlation values", "A0", "A0", () =>
            {
                // The row is picked from the relative density alone. A0–A2 are used only by the
                // original correlation, while B0–B2 serve both.
                return Parameters[Param_select((double)GetInput("RD").InputUnit), 0];

            }, false, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("B0", "Correlation values", "A1", "A1", () =>
            {
                return Parameters[Param_select((double)GetInput("RD").InputUnit), 1];
            }, false, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("B0", "Correlation values", "A2", "A2", () =>
            {
                return Parameters[Param_select((double)GetInput("RD").InputUnit), 2];

            }, false, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("B0", "Correlation values", "B0", "B0", () =>
            {
                return Parameters[Param_select((double)GetInput("RD").InputUnit), 3];

            }, true, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("B0", "Correlation values", "B1", "B1", () =>
            {
                return Parameters[Param_select((double)GetInput("RD").InputUnit), 4];

            }, true, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("B0", "Correlation values", "B2", "B2", () =>
            {
                return Parameters[Param_select((double)GetInput("RD").InputUnit), 5];

            }, true, new UTScalar(), ScalarUnits.Scalar);


            // GetPOutput runs the whole calculation again on each call, so this intermediate and
            // the Pe output each evaluate it once.
            AddIntermediate("Pe100", "Vapour pressure at 100°F", "Pe100", "P100", () =>
            {
                return GetPOutput()[1];

            }, false, new UTPressure(), PressureUnits.psia);

        }

        /// <summary>
        /// Initialises the outputs.
        /// </summary>
        protected override void InitOutputs()
        {

            AddOutput("Pe", "Outputs", "Pe", "Vapour pressure", () =>
            {
                return GetPOutput()[0];

            }, true, new UTPressure(), PressureUnits.psia);

        }

        /// <summary>
        /// Initialises the activations.
        /// </summary>
        protected override void InitActivations()
        {
            Option newMode = GetOptionGroup("TP15Mode").GetOption("New");
            // Pe100 is an intermediate under "New", computed from the correlation. Under
            // "Modified" it becomes a user input instead.
            newMode.Activates(GetIntermediate("Pe100"));
            newMode.Activates(GetIntermediate("A0"));
            newMode.Activates(GetIntermediate("A1"));
            newMode.Activates(GetIntermediate("A2"));

            GetOptionGroup("TP15Mode").GetOption("Modified").Activates(GetInput("Pe100"));
        }

        /// <summary>
        /// Creates an array of both outputs.
        /// </summary>
        /// <returns>Double[] </returns>
        private double[] GetPOutput()
        {

            #region Get the input values

            double T = (double)GetInput("T").InputUnit;

            double RD = (double)GetInput("RD").InputUnit;

            double C = (double)GetConstant("C").OutputUnit;

            double D = (double)GetConstant("D").OutputUnit;

            double A0 = (double)GetIntermediate("A0").OutputUnit;

            double A1 = (double)GetIntermediate("A1").OutputUnit;

            double A2 = (double)GetIntermediate("A2").OutputUnit;

            double B0 = (double)GetIntermediate("B0").OutputUnit;

            double B1 = (double)GetIntermediate("B1").OutputUnit;

            double B2 = (double)GetIntermediate("B2").OutputUnit;

            double p100 = (double)GetInput("Pe100").InputUnit;

            #endregion

            // Both limit flags are worked out before the mode branch, so either correlation
            // returns NaN when the relative density or temperature falls outside the valid TP-15
            // ranges.
            int pl = plim(RD);
            int tl = Calc_Tlimit(T, RD);

            // "New" runs the original correlation. Any other selection runs the modified one,
            // which needs the Pe100 input.
            if (GetOptionGroup("TP15Mode").GetOption("New").BoolValue)
            {
                // Returns { Pe, Pe at 100°F }. The Pe output reads index 0 and the Pe100
                // intermediate reads index 1, so the order must not change.
                return Calc_Vpress_88(T, RD, C, D, pl, tl, A0, A1, A2, B0, B1, B2);
            }
            else
            {
                // The modified correlation fills only index 0. Index 1 is always NaN in this mode,
                // where the Pe100 intermediate is not activated.
                return Calc_Vpress_07(T, p100, RD, C, D, pl, tl, B0, B1, B2);
            }

        }

        //Main calc function
        /// <summary>
        /// Calculates Vapour Pressure of NGL's from TP-15 correlations
        /// </summary>
        /// <param name="T">Temperature as K</param>
        /// <param name="y60">Relative Density at 60degF</param>
        /// <param name="c">Temp constant as K</param>
        /// <param name="d">Temp constant as K</param>
        /// <param name="plim">Presure limit</param>
        /// <param name="tlim">Temperature limit</param>
        /// <param name="a0">TP15 convariant</param>
        /// <param name="a1">TP15 convariant</param>
        /// <param name="a2">TP15 convariant</param>
        /// <param name="b0">TP15 convariant</param>
        /// <param name="b1">TP15 convariant</param>
        /// <param name="b2">TP15 convariant</param>
        /// <returns></returns>
        public static double[] Calc_Vpress_88(double T, double y60, double c, double d,
                                int plim, int tlim, double a0, double a1, double a2,
                                        double b0, double b1, double b2)
        {

            // Converts kelvin to °F. For example, 300 K gives 1.8 * 300 - 459.67 = 80.33 °F. The
            // constants c and d get the same conversion below.
            double t = 1.8 * T - 459.67; //change to degF

            double cc = 1.8 * c - 459.67;
            double dd = 1.8 * d - 459.67;

            double a = a0 + a1 * y60 + a2 * Math.Pow(y60, 2);
            double b = b0 + b1 * y60 + b2 * Math.Pow(y60, 2);
            // p is the temperature term B/(t + C). The original-correlation pressure is exp(A +
            // p).
            double p = b / (t + cc);

            double peM;
            double peOrg = 0.0;

            // Below a relative density of 0.3675 the value at 100°F is NaN, even where the main
            // result is still computed.
            if (y60 < 0.3675)
            {
                peM = double.NaN;
            }
            else
            {
                // Same form as exp(A + p), but evaluated with D in place of t + C.
                peM = Math.Exp(a + b / dd);
            }

            if (plim == 0 || tlim == 0)
            {
                peOrg = double.NaN;
            }
            else { peOrg = Math.Exp(a + p); }

            // Both values are multiplied by sI_Unit here. The modified correlation returns its
            // result without this factor.
            return new double[] { peOrg * sI_Unit, peM * sI_Unit };

        }

        /// <summary>
        /// Calculates Vapour Pressure of NGL's from TP-15 2007 correlations.
        /// </summary>
        /// <param name="T">Temperature as K</param>
        /// <param name="p100">Vapour press @ 100degF as Psi</param>
        /// <param name="y60">Relative Density at 60degF</param>
        /// <param name="c">Temp constant as K</param>
        /// <param name="d">Temp constant as K</param>
        /// <param name="plim">Presure limit</param>
        /// <param name="tlim">Temperature limit</param>
        /// <param name="b0">TP15 convariant</param>
        /// <param name="b1">TP15 convariant</param>
        /// <param name="b2">TP15 convariant</param>
        /// <returns>Vapour pressure in the unit of p100</returns>
        private static double[] Calc_Vpress_07(double T, double p100, double y60,
                                double c, double d, double plim, double tlim,
                                double b0, double b1, double b2)
        {
            double pe = 0.0;
            double t = 1.8 * T - 459.67; //change to degF

            double cc = 1.8 * c - 459.67;
            double dd = 1.8 * d - 459.67;
            double bT = b0 + b1 * y60 + b2 * Math.Pow(y60, 2);
            // A zero p100 makes the log negative infinity and a negative one makes it NaN, and
            // both carry through to pe.
            double Pi100 = Math.Log(p100);
            double t1 = (100.0F - t);
            double t2 = dd * (t + cc);

            if (plim == 0.0F || tlim == 0.0F)
            {
                pe = double.NaN;

            }
            else
            {
                // Scales ln(Pe100) by B(y60)·(100 - t)/(D·(t + C)). At t = 100 °F the factor is
                // zero, so pe equals p100.
                pe = Math.Exp(Pi100 + bT * (t1 / t2));

            }

            return new double[] { pe, double.NaN };
        }


        /// <summary>
        /// Checks that the Vapour Pressure calculation (using TP-15 2007 alg.)
        /// is within acceptable 'real-world' ranges.
        /// </summary>
        /// <param name="T">Temp as K</param>
        /// <param name="y60">Relative Density @ 60degF</param>
        /// <returns></returns>
        private static int Calc_Tlimit(double T, double y60)
        {


            double t = 1.8 * T - 459.67;
            // This upper temperature limit applies to the light band only. For y60 = 0.4 it is
            // 695.51 * 0.4 - 155.51 = 122.694 °F. At 0.35 it is about 87.92 °F, and at 0.425 about
            // 140.09 °F, which meets the fixed 140 °F limit of the heavier band.
            double tarm = (695.51 * y60 - 155.51);

            int ret;
            // Returns 1 inside the valid region and 0 outside it. Callers test for 0 to return
            // NaN.
            if (y60 >= 0.425 && y60 <= 0.676 && (t >= -50.0F && t <= 140.0F))
            {
                ret = 1;
            }
            else if (y60 >= 0.35 && y60 <= 0.425 && (t >= -50.0F && t <= tarm))
            {
                ret = 1;
            }
            else { ret = 0; }

            return ret;

        }

        private static int plim(double y60)
        {
            // Returns 1 when the relative density lies within the table's span of 0.35 to 0.676,
            // and 0 otherwise.
            if (y60 >= 0.35 && y60 <= 0.676)
            {
                return 1;
            }
            return 0;
        }

        //Standard Unit
        private const double sI_Unit = 6.8947572931683600E+03;


        /// <summary>
        /// Parameter Array/Table
        /// </summary>
        public static double[,] Parameters = new double[,] {{17.5297, -24.604, 24.373, -6567.6, 19322.0,-24693.3},  //0.35-0.449
                                                          {7.9907, 7.562, 0.0, 1895.5, -10596.9, 0.0},//0.45-0.489
                                                          {-6.4747, 37.083, 0.0, 12038.0, -31296.5, 0.0},//0.49-0.509
                                                          {11.5454, 1.749, 0.0, 1378.8, -10396.1, 0.0},//0.51-0.559
                                                          {6.4827, 10.79, 0.0, 3721.5, -14579.5, 0.0},//0.56-0.584
                                                          {6.5412, 10.69, 0.0, 6514.5, -19353.9, 0.0},//0.585-0.624
                                                          {20.8537, -12.21, 0.0, -6765.6, 1894.3, 0.0} }; //0.625-0.676

        /// <summary>
        /// Retrieves the correct set of constants based on 'y 60' value
        /// </summary>
        /// <param name="y60"></param>
        /// <returns></returns>
        public static int Param_select(double y60)
        {
            // Densities outside 0.35–0.676 fall through to row 0. The limit checks then make the
            // result NaN.
            int sl = 0;

            // Each band includes its lower bound and excludes its upper bound, except the last,
            // which includes 0.676. So 0.45 selects row 1, and 0.449 selects row 0.
            if (y60 >= 0.35 && y60 < 0.45)
            {
                sl = 0;
            }
            else if (y60 >= 0.45 && y60 < 0.49)
            {
                sl = 1;
            }
            else if (y60 >= 0.49 && y60 < 0.51)
            {
                sl = 2;
            }
            else if (y60 >= 0.51 && y60 < 0.56)
            {
                sl = 3;
            }
            else if (y60 >= 0.56 && y60 < 0.585)
            {
                sl = 4;
            }
            else if (y60 >= 0.585 && y60 < 0.625)
            {
                sl = 5;
            }
            else if (y60 >= 0.625 && y60 <= 0.676)
            {
                sl = 6;
            }

            return sl;
        }
    }
}
