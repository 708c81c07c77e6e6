/*
 * Computes a platinum resistance thermometer's resistance from a temperature, or its temperature
 * from a resistance, using Callendar-Van Dusen coefficients. The coefficients come from one of two
 * built-in rows or from user inputs. The constructor and the Init overrides build the option
 * groups, inputs, outputs and activation rules, and a composed C245 instance lends its groups,
 * inputs and outputs, which are added here as they stand. The two output delegates read the
 * current inputs, pick the coefficients and call the static Calc_Rt or Calc_T, which take and
 * return kelvin but work in degrees Celsius inside. A change handler on the Temperature output
 * copies its value into C245's Temperature input.
 */
using System;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C193 : Calculation
    {
        #region Info
        public const string CalcTitle = "BS EN60751:1996/BS 1904 - PRT Calculation";
        public const string CalcCRef = "C193";
        public const string CalcFRef = "F042";
        public const string CalcKRef = "K203";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "10/12/2012";

        /// <summary>
        /// Holds the A, B and C coefficients in columns 0, 1 and 2; row 1 is used when BS EN 60751
        /// is selected and row 0 otherwise, which among the Standard options leaves BS 1904.
        /// </summary>
        static double[,] standardConstants =
            {   { 3.90802e-3, -5.802e-7, -4.2735e-12 },
                { 3.9083e-3, -5.775e-7, -4.183e-12}
            };
        #endregion

        public C193()
        {
            // Add the calculation meta data to the base class.
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // Parsing with a fixed en-GB culture gives CalcLastModified the same day-before-month
            // reading on any machine.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // select temperature as the primary variable and exclude the group from activation
            OptionGroup solveForOptionGroup = this.GetOptionGroup("Primary variable");
            solveForOptionGroup.GetOption("Temperature").Value = true;

            // Primary variable is the group borrowed from c245 in InitOptionGroups, so it must
            // already be registered when this constructor body runs.
            ExcludeActivation(solveForOptionGroup);
        }

        /// <summary>
        /// Field initializers run before the base constructor, so c245 already exists if the base
        /// class calls the Init overrides during construction.
        /// </summary>
        private C245 c245 = new C245();

        #region Initialisation
        protected override void InitOptionGroups()
        {
            OptionGroup og;

            // Standard picks the coefficient source for ResistanceOutput and TemperatureOutput;
            // the third option switches to the A, B and C inputs.
            og = AddOptionGroup(OptionGroupType.Radio, "Standard", true);
            og.AddOption("BS EN 60751", true);
            og.AddOption("BS 1904", false);
            og.AddOption("User entered Callendar-Van Dusen constants", false);

            og = AddOptionGroup(OptionGroupType.Radio, "Solve For", true);
            og.AddOption("Resistance", true);
            og.AddOption("Temperature", false);

            og = AddOptionGroup(OptionGroupType.Radio, "Output Type", false);
            og.AddOption("Digital", true);
            og.AddOption("Analogue", false);

            // These are c245's own group objects, added so its transmitter settings appear in this
            // calculation.
            AddOptionGroup(c245.GetOptionGroup("Primary variable"));
            AddOptionGroup(c245.GetOptionGroup("Transmitter output"));
            AddOptionGroup(c245.GetOptionGroup("Display output as voltage"));
            AddOptionGroup(c245.GetOptionGroup("Display output as current"));
        }

        protected override void InitInputs()
        {
            AddInput("PRT Resistance at 0°C", 100, true, new UTResistance(), ResistanceUnits.Ohm);
            AddInput("PRT Resistance", 100, false, new UTResistance(), ResistanceUnits.Ohm);
            AddInput("Temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("A", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("B", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("C", 0, false, new UTScalar(), ScalarUnits.Scalar);

            // This c245 input is not added to this calculation; it is set to kelvin and filled by
            // TemperatureOutput_PropertyChanged.
            c245.GetInput("Temperature").Units = TemperatureUnits.Kelvin;

            AddInput(c245.GetInput("Temperature min"));
            AddInput(c245.GetInput("Temperature max"));
            AddInput(c245.GetInput("Resistance"));

            AddInput(c245.GetInput("Current min"));
            AddInput(c245.GetInput("Current max"));

            AddInput(c245.GetInput("Voltage min"));
            AddInput(c245.GetInput("Voltage max"));

            AddInput(c245.GetInput("Flow rate min"));
            AddInput(c245.GetInput("Flow rate max"));

            AddInput(c245.GetInput("Factor min"));
            AddInput(c245.GetInput("Factor max"));

            AddInput(c245.GetInput("qsminInput"));
            AddInput(c245.GetInput("qsmaxInput"));

            AddInput(c245.GetInput("Mass flow rate min"));
            AddInput(c245.GetInput("Mass flow rate max"));

            // The inputs added above land in the group named Default, which is shown under the
            // name Inputs.
            InputGroup ingrp = GetInputGroup("Default");
            ingrp.Name = "Inputs";
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            Output o;

            o = AddOutput("Default", "Outputs", "Temperature", "Temperature", new Func<double>(TemperatureOutput), false, new UTTemperature(), TemperatureUnits.Celcius);
            o.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TemperatureOutput_PropertyChanged);

            // Calling the handler once by hand seeds c245's Temperature input before any change
            // event fires; the handler ignores sender and args, so nulls are accepted.
            TemperatureOutput_PropertyChanged(null, null);

            AddOutput("Default", "Outputs", "PRT Resistance", "PRT Resistance", new Func<double>(ResistanceOutput), false, new UTResistance(), ResistanceUnits.Ohm);

            AddOutput(c245.GetOutput("Current"));
            AddOutput(c245.GetOutput("Voltage"));
            AddOutput(c245.GetOutput("FactorOutput"));
            AddOutput(c245.GetOutput("StdVolOutput"));
            AddOutput(c245.GetOutput("VolFROutput"));
            AddOutput(c245.GetOutput("MassFROutput"));
        }

        protected override void InitActivations()
        {
            // Setup the relationships between parameters

            Option o;

            o = GetOptionGroup("Solve For").GetOption("Temperature");
            o.Activates(GetInput("PRT Resistance"));
            o.Activates(GetOutput("Temperature"));
            // Output Type is activated only here, by the Temperature option, and its Analogue
            // option gates every transmitter item below.
            o.Activates(GetOptionGroup("Output Type"));

            o = GetOptionGroup("Solve For").GetOption("Resistance");
            o.Activates(GetInput("Temperature"));
            o.Activates(GetOutput("PRT Resistance"));

            o = GetOptionGroup("Standard").GetOption("User entered Callendar-Van Dusen constants");
            o.Activates(GetInput("A"));
            o.Activates(GetInput("B"));
            o.Activates(GetInput("C"));
            
            o = GetOptionGroup("Output Type").GetOption("Analogue");

            o.Activates(GetOptionGroup("Primary variable"));
            o.Activates(GetOptionGroup("Transmitter output"));
            // The two-argument form pairs an item with a Transmitter output option as well as
            // Analogue; note the voltage display group is paired with Current and the current
            // display group with Voltage.
            o.Activates(GetOptionGroup("Display output as voltage")
                , GetOptionGroup("Transmitter output").GetOption("Current"));
            o.Activates(GetOptionGroup("Display output as current")
                , GetOptionGroup("Transmitter output").GetOption("Voltage"));

            o.Activates(GetInput("Temperature min"));
            o.Activates(GetInput("Temperature max"));

            o.Activates(GetInput("Current min")
                , GetOptionGroup("Transmitter output").GetOption("Current"));
            o.Activates(GetInput("Current max")
                , GetOptionGroup("Transmitter output").GetOption("Current"));

            o.Activates(GetInput("Voltage min")
                , GetOptionGroup("Transmitter output").GetOption("Voltage"));
            o.Activates(GetInput("Voltage max")
                , GetOptionGroup("Transmitter output").GetOption("Voltage"));

            o.Activates(GetInput("Factor min")
                , GetOptionGroup("Transmitter output").GetOption("Factor"));
            o.Activates(GetInput("Factor max")
                , GetOptionGroup("Transmitter output").GetOption("Factor"));

            o.Activates(GetInput("qsminInput")
                , GetOptionGroup("Transmitter output").GetOption("StdVolFlowRate"));
            o.Activates(GetInput("qsmaxInput")
                , GetOptionGroup("Transmitter output").GetOption("StdVolFlowRate"));

            o.Activates(GetInput("Flow rate min")
                , GetOptionGroup("Transmitter output").GetOption("VolFlowRate"));
            o.Activates(GetInput("Flow rate max")
                , GetOptionGroup("Transmitter output").GetOption("VolFlowRate"));

            o.Activates(GetInput("Mass flow rate min")
                , GetOptionGroup("Transmitter output").GetOption("MassFlowRate"));
            o.Activates(GetInput("Mass flow rate max")
                , GetOptionGroup("Transmitter output").GetOption("MassFlowRate"));

            o.Activates(GetOutput("Current")
                , GetOptionGroup("Transmitter output").GetOption("Current"));
            o.Activates(GetOutput("Voltage")
                , GetOptionGroup("Transmitter output").GetOption("Voltage"));
            o.Activates(GetOutput("FactorOutput")
                , GetOptionGroup("Transmitter output").GetOption("Factor"));
            o.Activates(GetOutput("StdVolOutput")
                , GetOptionGroup("Transmitter output").GetOption("StdVolFlowRate"));
            o.Activates(GetOutput("VolFROutput")
                , GetOptionGroup("Transmitter output").GetOption("VolFlowRate"));
            o.Activates(GetOutput("MassFROutput")
                , GetOptionGroup("Transmitter output").GetOption("MassFlowRate"));

            // Both display groups' Apply options activate the same Resistance input.
            o = GetOptionGroup("Display output as voltage").GetOption("Apply");

            o.Activates(GetInput("Resistance"));
            o.Activates(GetOutput("Voltage"));

            o = GetOptionGroup("Display output as current").GetOption("Apply");

            o.Activates(GetInput("Resistance"));
            o.Activates(GetOutput("Current"));
        }
        #endregion Initialisation

        #region Helperfunctions

        private void TemperatureOutput_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Input Ti = c245.GetInput("Temperature");
            Output To = GetOutput("Temperature");

            // OutputUnit is cast to double and written straight into the c245 input whose units
            // were set to kelvin in InitInputs.
            Ti.Value = (double)(To.OutputUnit);
        }

        #endregion

        #region Functions
        private double ResistanceOutput()
        {
            // Calc_Rt subtracts 273.15 from t, so this InputUnit value is treated as kelvin.
            double t = (double)GetInput("Temperature").InputUnit;
            double ro = (double)GetInput("PRT Resistance at 0°C").InputUnit;
            short std = (short)0;

            if (GetOptionGroup("Standard").GetOption("BS EN 60751").BoolValue)
                std = (short)1;

            // The user-entered option is checked first, so when it is selected A, B and C are used
            // and std has no effect.
            if (GetOptionGroup("Standard").GetOption("User entered Callendar-Van Dusen constants").BoolValue)
                return Calc_Rt(t, ro, (double)GetInput("A").InputUnit, (double)GetInput("B").InputUnit, (double)GetInput("C").InputUnit);
            else
                return Calc_Rt(t, ro, standardConstants[std, 0], standardConstants[std, 1], standardConstants[std, 2]);
        }

        private double TemperatureOutput()
        {
            double rt = (double)GetInput("PRT Resistance").InputUnit;
            double ro = (double)GetInput("PRT Resistance at 0°C").InputUnit;
            short std = (short)0;

            if (GetOptionGroup("Standard").GetOption("BS EN 60751").BoolValue)
                std = (short)1;

            // Calc_T takes ro before rt, the reverse of the argument order of Bcalc_T.
            if (GetOptionGroup("Standard").GetOption("User entered Callendar-Van Dusen constants").BoolValue)
                return Calc_T(ro, rt, (double)GetInput("A").InputUnit, (double)GetInput("B").InputUnit, (double)GetInput("C").InputUnit);
            else
                return Calc_T(ro, rt, standardConstants[std, 0], standardConstants[std, 1], standardConstants[std, 2]);
        }
        #endregion

        #region Static Functions

        /// <summary>
        /// Takes t in kelvin and returns resistance in the units of ro. Example with row 1
        /// coefficients, ro 100 and t 373.15 K: t becomes 100 and rt = 100 × (1 + 0.39083 −
        /// 0.005775) = 138.5055.
        /// </summary>
        public static double Calc_Rt(double t, double ro, double a, double b, double c)
        {
            double rt;
            t = t - 273.15;
            // The C term is added only below 0 °C; at exactly 0 °C the second form returns ro.
            if (t < 0)
            {
                rt = ro * (1 + a * t + b * Math.Pow(t, 2) + c * (t - 100) * Math.Pow(t, 3));
            }
            else
            {
                rt = ro * (1 + a * t + b * Math.Pow(t, 2));
            }
            return rt;
        }

        /// <summary>
        /// Finds the Celsius temperature for rt by fixed-point iteration on the full equation
        /// including the C term; Calc_T calls it only when rt is below ro. Each pass scales the
        /// current estimate by the ratio of the wanted rise rt − ro to the rise that estimate
        /// produces. It stops when the relative resistance error is at most 1e-12 or after 10,000
        /// passes, returning the last estimate without signalling which limit ended the loop.
        /// </summary>
        public static double Bcalc_T(double rt, double ro, double a, double b, double c)
        {
            double tw, tw2, rt2;
            long i = 0;
            // The starting estimate is the resistance difference divided by 0.385; with ro 100 and
            // rt 80 it is about −51.95.
            tw = (rt - ro) * Math.Pow(0.385, -1);
            tw2 = ro * (1 + a * tw + b * Math.Pow(tw, 2) + c * (tw - 100) * Math.Pow(tw, 3));
            // The test uses tw2 computed from the estimate before the latest update, so the
            // returned tw is one step past the estimate that was checked.
            while (Math.Abs((rt - tw2) / rt) > Math.Pow(10, -12) && i < Math.Pow(10, 4))
            {
                rt2 = tw;
                tw2 = ro * (1 + a * rt2 + b * Math.Pow(rt2, 2) + c * (rt2 - 100) * Math.Pow(rt2, 3));
                // rt2 holds the previous temperature and tw2 its resistance; the new estimate is
                // rt2 × (rt − ro) / (tw2 − ro).
                tw = rt2 * ((rt - ro) / (tw2 - ro));
                i++;
            }
            return tw;
        }

        /// <summary>
        /// Returns kelvin for resistance rt given ro. For rt at or above ro it solves ro·b·t² +
        /// ro·a·t + (ro − rt) = 0 in closed form, taking the root with + before the square root,
        /// which needs b to be non-zero. Example with ro 100, rt 138.5055 and row 1 coefficients:
        /// the root term is about 0.37928, (−0.39083 + 0.37928) / (−1.155e-4) gives 100 °C,
        /// returned as 373.15.
        /// </summary>
        public static double Calc_T(double ro, double rt, double a, double b, double c)
        {
            double tw;
            // The branch is chosen by comparing the resistance against ro, its value at 0 °C.
            // Only the branch that calls Bcalc_T includes the C term.
            if (rt < ro)
            {
                tw = Bcalc_T(rt, ro, a, b, c);
            }
            else
            {
                tw = (1 / (2 * ro * b)) * (-ro * a + Math.Sqrt(Math.Pow(ro, 2) * Math.Pow(a, 2) + 4 * ro * b * rt - 4 * Math.Pow(ro, 2) * b));
            }
            // Both branches give Celsius, turned back into kelvin here.
            return (tw + 273.15);
        }
        #endregion
    }
}
