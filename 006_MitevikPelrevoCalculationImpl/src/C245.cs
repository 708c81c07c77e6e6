/*
 * Turns a pressure or temperature reading into a transmitter signal. Fraction finds where the
 * reading lies between its min and max inputs, and the two Scale overloads map that fraction onto
 * the min and max inputs of the selected output kind. The Current and Voltage outputs can be
 * converted into one another through the Resistance input. Every output lambda calls Fraction
 * afresh, so no value is cached between outputs. InitActivations ties each option to the inputs
 * and outputs it needs, so only the chosen primary variable's range and the chosen output's range
 * are shown.
 */
using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Analogue transmitter output. The primary variable's fraction of its range, f = (x - xmin) /
    /// (xmax - xmin), square-rooted when extraction is applied, scales the chosen output range:
    /// y = ymin + f·(ymax - ymin). A current may be shown as the voltage across a resistance, and a
    /// voltage as the current through it.
    /// </summary>
    public class C245 : Calculation
    {
        public const string CalcTitle = "Analogue Transmitter Output";
        public const string CalcCRef = "C245";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "13/12/2026";

        public C245()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
            OptionGroup primary = AddOptionGroup(OptionGroupType.Radio, "Primary variable", true);
            primary.AddOption("Pressure", true);
            primary.AddOption("Temperature", false);

            OptionGroup sqrt = AddOptionGroup(OptionGroupType.Boolean, "Square root extraction", true);
            sqrt.AddOption("Apply", false);

            OptionGroup output = AddOptionGroup(OptionGroupType.Radio, "Transmitter output", true);
            output.AddOption("Current", true);
            output.AddOption("Voltage", false);
            output.AddOption("Factor", false);
            output.AddNamedOption("StdVolFlowRate", "Standard volume flow rate", false);
            output.AddNamedOption("VolFlowRate", "Volume flow rate", false);
            output.AddNamedOption("MassFlowRate", "Mass flow rate", false);

            // These two groups are made visible by the opposite output choice: the voltage display
            // by Current, and the current display by Voltage. Their Apply options bring in the
            // Resistance input used for the conversion.
            AddOptionGroup(OptionGroupType.Boolean, "Display output as voltage", true).AddOption("Apply", false);
            AddOptionGroup(OptionGroupType.Boolean, "Display output as current", true).AddOption("Apply", false);
        }

        protected override void InitInputs()
        {
            AddInput("Pressure", 0, true, new UTPressure(), PressureUnits.bara);
            AddInput("Pressure min", 0, true, new UTPressure(), PressureUnits.bara);
            AddInput("Pressure max", 0, true, new UTPressure(), PressureUnits.bara);
            AddInput("Temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Temperature min", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Temperature max", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
            // The default 250 Ω matches the current and voltage defaults, since 4 mA and 20 mA
            // through 250 Ω drop 1 V and 5 V.
            AddInput("Resistance", 250, false, new UTResistance(), ResistanceUnits.Ohm);
            AddInput("Current min", 4, true, new UTCurrent(), CurrentUnits.MilliAmps);
            AddInput("Current max", 20, true, new UTCurrent(), CurrentUnits.MilliAmps);
            AddInput("Voltage min", 1, false, new UTVoltage(), VoltageUnits.V);
            AddInput("Voltage max", 5, false, new UTVoltage(), VoltageUnits.V);
            AddInput("Factor min", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Factor max", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("qsminInput", 0, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddInput("qsmaxInput", 0, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddInput("Flow rate min", 0, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddInput("Flow rate max", 0, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddInput("Mass flow rate min", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddInput("Mass flow rate max", 0, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            AddOutput("Current", CurrentOutput, true, new UTCurrent(), CurrentUnits.MilliAmps);
            AddOutput("Voltage", VoltageOutput, false, new UTVoltage(), VoltageUnits.V);
            AddOutput("FactorOutput", () => Scale("Factor"), false, new UTScalar(), ScalarUnits.Scalar);
            // The standard volume range ids do not follow the "<name> min"/"<name> max" pattern,
            // which is why this output uses the two-argument Scale.
            AddOutput("StdVolOutput", () => Scale("qsminInput", "qsmaxInput"), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("VolFROutput", () => Scale("Flow rate"), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddOutput("MassFROutput", () => Scale("Mass flow rate"), false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
        }

        protected override void InitActivations()
        {
            Option temperature = GetOptionGroup("Primary variable").GetOption("Temperature");
            temperature.Activates(GetInput("Temperature"));
            temperature.Activates(GetInput("Temperature min"));
            temperature.Activates(GetInput("Temperature max"));

            Option pressure = GetOptionGroup("Primary variable").GetOption("Pressure");
            pressure.Activates(GetInput("Pressure"));
            pressure.Activates(GetInput("Pressure min"));
            pressure.Activates(GetInput("Pressure max"));
            // Square root extraction is only offered for pressure. Fraction also checks the
            // primary variable, so a set Apply flag is ignored for temperature.
            pressure.Activates(GetOptionGroup("Square root extraction"));

            OptionGroup output = GetOptionGroup("Transmitter output");
            output.GetOption("Voltage").Activates(GetInput("Voltage min"));
            output.GetOption("Voltage").Activates(GetInput("Voltage max"));
            output.GetOption("Voltage").Activates(GetOutput("Voltage"));
            output.GetOption("Voltage").Activates(GetOptionGroup("Display output as current"));
            output.GetOption("Current").Activates(GetOptionGroup("Display output as voltage"));
            output.GetOption("Factor").Activates(GetInput("Factor min"));
            output.GetOption("Factor").Activates(GetInput("Factor max"));
            output.GetOption("Factor").Activates(GetOutput("FactorOutput"));
            output.GetOption("StdVolFlowRate").Activates(GetInput("qsminInput"));
            output.GetOption("StdVolFlowRate").Activates(GetInput("qsmaxInput"));
            output.GetOption("StdVolFlowRate").Activates(GetOutput("StdVolOutput"));
            output.GetOption("VolFlowRate").Activates(GetInput("Flow rate min"));
            output.GetOption("VolFlowRate").Activates(GetInput("Flow rate max"));
            output.GetOption("VolFlowRate").Activates(GetOutput("VolFROutput"));
            output.GetOption("MassFlowRate").Activates(GetInput("Mass flow rate min"));
            output.GetOption("MassFlowRate").Activates(GetInput("Mass flow rate max"));
            output.GetOption("MassFlowRate").Activates(GetOutput("MassFROutput"));

            GetOptionGroup("Display output as voltage").GetOption("Apply").Activates(GetInput("Resistance"));
            GetOptionGroup("Display output as voltage").GetOption("Apply").Activates(GetOutput("Voltage"));
            GetOptionGroup("Display output as current").GetOption("Apply").Activates(GetInput("Resistance"));
        }

        /// <summary>
        /// The primary variable's fraction of its range, square-rooted when extraction applies.
        /// </summary>
        private double Fraction()
        {
            // Anything other than Temperature counts as Pressure. The choice also names the range
            // inputs, as pv + " min" and pv + " max".
            string pv = GetOptionGroup("Primary variable").GetOption("Temperature").BoolValue ? "Temperature" : "Pressure";
            double x = (double)GetInput(pv).InputUnit;
            double min = (double)GetInput(pv + " min").InputUnit;
            double max = (double)GetInput(pv + " max").InputUnit;
            // Example: pressure 5 with a range of 0 to 10 gives f = 0.5. A reading outside the
            // range gives f below 0 or above 1, and equal min and max divide by zero, giving an
            // infinite or NaN fraction.
            double f = (x - min) / (max - min);

            if (pv == "Pressure" && GetOptionGroup("Square root extraction").GetOption("Apply").BoolValue)
            {
                // With extraction, f = 0.5 becomes about 0.7071; a negative f here yields NaN.
                f = Math.Sqrt(f);
            }
            return f;
        }

        private double Scale(string name)
        {
            // Builds the ids "<name> min" and "<name> max", so it only works for inputs named that
            // way: Current, Voltage, Factor, Flow rate and Mass flow rate.
            return Scale(name + " min", name + " max");
        }

        private double Scale(string minId, string maxId)
        {
            double min = (double)GetInput(minId).InputUnit;
            double max = (double)GetInput(maxId).InputUnit;
            // Linear map of the fraction onto the range. With 4 to 20 and f = 0.5 the result is 4
            // + 0.5·16 = 12; with the extracted 0.7071 it is about 15.31. A max below min inverts
            // the direction.
            return min + Fraction() * (max - min);
        }

        private double CurrentOutput()
        {
            if (GetOptionGroup("Transmitter output").GetOption("Voltage").BoolValue)
            {
                // When the transmitter outputs voltage, the current is that voltage divided by the
                // Resistance input, so a zero resistance gives an infinite or NaN result.
                return VoltageOutput() / (double)GetInput("Resistance").InputUnit;
            }
            // Otherwise the current range is scaled directly; this branch also serves the Factor
            // and flow-rate choices.
            return Scale("Current");
        }

        private double VoltageOutput()
        {
            if (GetOptionGroup("Transmitter output").GetOption("Current").BoolValue)
            {
                // With a current transmitter, the voltage is the scaled current times the
                // Resistance input; this is the value the "Display output as voltage" option
                // shows.
                return Scale("Current") * (double)GetInput("Resistance").InputUnit;
            }
            // Otherwise the voltage range is scaled directly.
            return Scale("Voltage");
        }
    }
}
