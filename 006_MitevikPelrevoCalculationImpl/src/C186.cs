/*
 * Computes a corrected pressure, or the mass that gives a known pressure, for three DWT methods or
 * a digital indicator, adding residual-pressure and head terms. The Init methods build this
 * calculator's option groups, inputs and outputs and borrow more of them from a C245 instance.
 * InitActivations ties each reference-standard choice to the items it shows. PressureOutput and
 * MassOutput read the ticked corrections, keep neutral defaults for the others and call the static
 * formula helpers. Property-changed handlers copy each new pressure into c245's Pressure input and
 * into x, and keep y's label and the OutVar choice in step with the output type.
 */
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C186 : C244
    {


        /// <summary>
        /// The constructor copies these description constants into the base properties.
        /// CalcLastModified is parsed there with the en-GB culture, so its date string is read day
        /// first whatever the machine culture is.
        /// </summary>
        public const string CalcTitle = "Pressure Calculation - Absolute and Gauge (Instrument Management)";
        public const string CalcCRef = "C186";
        public const string CalcFRef = null;
        public const string CalcKRef = "K200";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "10/08/2021";


        /// <summary>
        /// The C245 instance whose option groups, inputs and outputs the Init methods add to this
        /// calculator. PressureOutput_PropertyChanged writes the corrected pressure into its
        /// Pressure input.
        /// </summary>
        readonly C245 c245 = new C245();

        /// <summary>
        /// These are fallbacks for corrections that are switched off. Local and calibration gravity
        /// both start at 9.80665, so g1/gc is 1. Both temperatures start at 293.15, so t - tc is 0.
        /// ResidualPressureDefaultValue is the 1.01325 bar input default written in pascals.
        /// </summary>
        const double LocalGravityDefaultValue = 9.80665;
        /// <summary>
        /// Fn_Force also uses this value directly in its second factor, whatever density of the
        /// mass is entered.
        /// </summary>
        const double DensityOfMassDefaultValue = 8000;
        /// <summary>
        /// When pa equals this value, the first factor in Fn_Force and Fn_M is exactly 1.
        /// </summary>
        const double DensityOfAirDefaultValue = 1.2;
        const double TemperatureDefaultValue = 293.15;
        const double ResidualPressureDefaultValue = 101325;

        public C186() : base()
        {
            // Description
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;

            // Last Modified
            LastModified = System.DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // Exclude activation on select option groups
            OptionGroup optionGroup = GetOptionGroup("Primary variable");
            // Primary variable is set to Pressure before it is excluded from activation. CalUnits
            // gets the same treatment below.
            optionGroup.GetOption("Pressure").Value = true;
            ExcludeActivation(optionGroup);

            optionGroup = GetOptionGroup("CalUnits");
            optionGroup.GetOption("Pressure").Value = true;
            ExcludeActivation(optionGroup);

            // OutVar is set in code by TransmitterOutputChange rather than through activations.
            ExcludeActivation(GetOptionGroup("OutVar"));

            // x is not entered by the user. InitInputs makes it inactive, and
            // PressureOutput_PropertyChanged fills it with the corrected pressure.
            ExcludeActivation(GetInput("x"));

            // Set output label name
            GetOutput("y").Name = "Corrected Pressure";
        }

        /// <summary>
        /// This method does not add the OutputType group, so its handler is attached only after
        /// base.InitOptionGroups has run.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Gauge is the default. Absolute activates the Residual pressure input, which
            // PressureOutput and MassOutput read only in that mode.
            OptionGroup optionsGroup = AddOptionGroup(OptionGroupType.Radio, "Pressure mode", true);
            optionsGroup.AddOption("Gauge", true);
            optionsGroup.AddOption("Absolute", false);

            // The digital indicator is the default. PressureOutput handles any selection other
            // than the three DWT options as the digital indicator.
            optionsGroup = AddOptionGroup(OptionGroupType.Radio, "RefStd", "Reference standard", true);
            optionsGroup.AddOption("DWT - 'Mass and effective area' method", false);
            optionsGroup.AddOption("DWT - 'Pressure' method", false);
            optionsGroup.AddOption("DWT - 'Kn' method", false);
            optionsGroup.AddOption("Digital pressure indicator or gauge", true);

            // InitActivations offers Solve for only under the mass-and-effective-area and Kn
            // methods. Choosing Mass activates the Mass output.
            optionsGroup = AddOptionGroup(OptionGroupType.Radio, "Solve for", false);
            optionsGroup.AddOption("Pressure", true, false);
            optionsGroup.AddOption("Mass", false, false);

            // A ticked correction makes PressureOutput and MassOutput read its inputs. An unticked
            // one leaves the neutral defaults in place.
            optionsGroup = AddOptionGroup(OptionGroupType.MultipleOption, "Correct for", true);
            optionsGroup.AddOption("Temperature", false, false);
            optionsGroup.AddOption("Density of air", false, false);
            optionsGroup.AddOption("Density of mass", false, false);
            optionsGroup.AddOption("Surface tension", false, false);
            optionsGroup.AddOption("Buoyancy", false, false);
            optionsGroup.AddOption("Head", false, false);
            optionsGroup.AddOption("Gravity", false, false);

            // Every head term depends on this group as well: rho*g*h is added only when Head is
            // ticked and Yes is chosen here.
            optionsGroup = AddOptionGroup(OptionGroupType.Radio, "head0", "Apply Head Correction at 0%", false);
            optionsGroup.AddOption("Yes", true, true);
            optionsGroup.AddOption("No", false, true);

            // Apply is also put into CustomIfOptions. It is the condition for the Corrected
            // Current and Corrected Voltage outputs.
            optionsGroup = AddOptionGroup(OptionGroupType.MultipleOption, "ApplyCalCorr", "Calibration correction", true);
            optionsGroup.AddOption("Apply", false);

            base.InitOptionGroups();

            // Whenever the output type changes, the handler renames y and, for non-digital types,
            // updates OutVar.
            GetOptionGroup("OutputType").PropertyChanged += OutputTypeGroup_PropertyChanged;

            // option groups from the c245
            AddOptionGroup(c245.GetOptionGroup("Primary variable"), false);
            AddOptionGroup(c245.GetOptionGroup("Square root extraction"), false);
            var commonRO = AddOptionGroup(c245.GetOptionGroup("Transmitter output"), false);
            commonRO.PropertyChanged += TransmitterOutput_PropertyChanged;
            AddOptionGroup(c245.GetOptionGroup("Display output as voltage"), false);
            AddOptionGroup(c245.GetOptionGroup("Display output as current"), false);
        }

        /// <summary>
        /// The defaults form a working example: 10 kg on a 19.61 cm² effective area, and 0.1 m of
        /// fluid at 850 kg/m³. Local and calibration gravity share a default, so the gravity
        /// correction changes nothing until one of them is edited.
        /// </summary>
        protected override void InitInputs()
        {
            AddInput("Head data", "Height above instrument", 0.1, false, new UTLength(), LengthUnits.m);
            AddInput("Head data", "Fluid density", 850, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Head data", "Local gravity", LocalGravityDefaultValue, false, new UTAcceleration(), AccelerationUnits.mPerSecPerSec);

            // Residual pressure is read only in absolute mode. In gauge mode the calculations use
            // ResidualPressureDefaultValue, or zero in the digital branch.
            AddInput("Pressure", "Residual pressure", 1.01325, false, new UTPressure(), PressureUnits.bara);
            AddInput("Pressure", "Pressure ratio", 0.5, false, new UTPressurePerMass(), PressurePerMassUnits.BarPerKg);
            AddInput("Pressure", "Pressure", 50, false, new UTPressure(), PressureUnits.bara);
            AddInput("Force data", "Density of the mass", 7800, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Force data", "Density of air", 1.25, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Force data", "Force due to surface tension", 0.042, false, new UTForce(), ForceUnits.N);
            AddInput("Force data", "Force due to piston buoyancy", 0.02, false, new UTForce(), ForceUnits.N);
            AddInput("Force data", "Calibration gravity", LocalGravityDefaultValue, false, new UTAcceleration(), AccelerationUnits.mPerSecPerSec);
            AddInput("Force data", "Mass", 10, false, new UTMass(), MassUnits.Kg);
            AddInput("Piston/cylinder data", "Effective area", 19.61, false, new UTArea(), AreaUnits.sqcm);
            // Both temperatures default to 0 °C and lambda to 0, so the temperature factor starts
            // at 1. Only the difference t - tc is used, so Celsius and kelvin give the same
            // factor.
            AddInput("Piston/cylinder data", "Pressure coefficient", 7e-006, false, new UTPerPressure(), PerPressureUnits.Bar);
            AddInput("Piston/cylinder data", "Temperature coefficient", 0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Piston/cylinder data", "Calibration temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Piston/cylinder data", "PC temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);

            base.InitInputs();

            // x is made inactive because PressureOutput_PropertyChanged writes it. c245's Pressure
            // input is set to the same unit, so the one value written to both is read in the same
            // unit.
            Input input1 = GetInput("x");
            input1.IsActive = false;
            input1.Units = PressureUnits.Pa;

            // input(s) from C245
            c245.GetInput("Pressure").Units = PressureUnits.Pa;

            // These range inputs come from c245. InitActivations shows them only for the Analogue
            // output type and the matching Transmitter output choice.
            AddInput(c245.GetInput("Pressure min"), false);
            AddInput(c245.GetInput("Pressure max"), false);
            AddInput(c245.GetInput("Resistance"), false);
            AddInput(c245.GetInput("Current min"), false);
            AddInput(c245.GetInput("Current max"), false);
            AddInput(c245.GetInput("Voltage min"), false);
            AddInput(c245.GetInput("Voltage max"), false);
            AddInput(c245.GetInput("Flow rate min"), false);
            AddInput(c245.GetInput("Flow rate max"), false);
            AddInput(c245.GetInput("Factor min"), false);
            AddInput(c245.GetInput("Factor max"), false);
            AddInput(c245.GetInput("qsminInput"), false);
            AddInput(c245.GetInput("qsmaxInput"), false);
            AddInput(c245.GetInput("Mass flow rate min"), false);
            AddInput(c245.GetInput("Mass flow rate max"), false);

            GetInputGroup("Default").Name = "Range";
        }

        /// <summary>
        /// This override is empty and, unlike the other Init methods, does not call the base
        /// version.
        /// </summary>
        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            base.InitIntermediates();
        }

        protected override void InitOutputs()
        {
            // The handler is attached and then called once with null arguments, so x and c245's
            // Pressure input hold the starting pressure before any change is raised. That call
            // looks up x, so InitInputs must already have run.
            var pressure = AddOutput("Default", "Outputs", "Pressure", "Pressure", PressureOutput, false, new UTPressure(), PressureUnits.bara);
            pressure.PropertyChanged += PressureOutput_PropertyChanged;
            PressureOutput_PropertyChanged(null, null);

            // MassOutput computes this value. It is shown only when Solve for is set to Mass.
            AddOutput("Mass", MassOutput, false, new UTMass(), MassUnits.Kg);

            // output(s) from C245
            AddOutput(c245.GetOutput("Current"), false);
            AddOutput(c245.GetOutput("Voltage"), false);
            AddOutput(c245.GetOutput("FactorOutput"), false);
            AddOutput(c245.GetOutput("StdVolOutput"), false);
            AddOutput(c245.GetOutput("VolFROutput"), false);
            AddOutput(c245.GetOutput("MassFROutput"), false);

            base.InitOutputs();
            // Both outputs are derived from y through the Resistance input (see
            // CorrectedCurrentOutput and CorrectedVoltageOutput).
            AddOutput("Default", "CorrectCurrent", "Corrected Current", CorrectedCurrentOutput, false, new UTCurrent(), CurrentUnits.MilliAmps);
            AddOutput("Default", "CorrectVoltage", "Corrected Voltage", CorrectedVoltageOutput, false, new UTVoltage(), VoltageUnits.V);
        }

        protected override void InitActivations()
        {
            // Each block below lists what one reference standard shows. A second argument to
            // Activates ties the target to a further option, such as a correction input that
            // appears only when its correction is ticked. This method always shows Local gravity,
            // Effective area and Pressure coefficient, and offers no Gravity option:
            // PressureOutput always reads Local gravity here.
            Option Option1 = GetOptionGroup("RefStd").GetOption("DWT - 'Mass and effective area' method");
            Option1.Activates(GetOptionGroup("Correct for").GetOption("Temperature"));
            Option1.Activates(GetOptionGroup("Correct for").GetOption("Density of air"));
            Option1.Activates(GetOptionGroup("Correct for").GetOption("Density of mass"));
            Option1.Activates(GetOptionGroup("Correct for").GetOption("Surface tension"));
            Option1.Activates(GetOptionGroup("Correct for").GetOption("Buoyancy"));
            Option1.Activates(GetOptionGroup("Correct for").GetOption("Head"));
            Option1.Activates(GetOptionGroup("Solve for"));
            Option1.Activates(GetOptionGroup("Solve for").GetOption("Pressure"));
            Option1.Activates(GetOptionGroup("Solve for").GetOption("Mass"));
            Option1.Activates(GetOptionGroup("OutputType"), GetOptionGroup("Solve for").GetOption("Pressure"));
            Option1.Activates(GetOptionGroup("ApplyCalCorr"), GetOptionGroup("Solve for").GetOption("Pressure"));
            Option1.Activates(GetInput("Mass"), GetOptionGroup("Solve for").GetOption("Pressure"));
            // Solving for mass replaces the Mass input with the Pressure input, which is the input
            // MassOutput reads.
            Option1.Activates(GetInput("Pressure"), GetOptionGroup("Solve for").GetOption("Mass"));
            Option1.Activates(GetInput("Local gravity"));
            Option1.Activates(GetInput("Effective area"));
            Option1.Activates(GetInput("Pressure coefficient"));
            Option1.Activates(GetInput("Density of the mass"), GetOptionGroup("Correct for").GetOption("Density of mass"));
            Option1.Activates(GetInput("Density of air"), GetOptionGroup("Correct for").GetOption("Density of air"));
            Option1.Activates(GetInput("Force due to surface tension"), GetOptionGroup("Correct for").GetOption("Surface tension"));
            Option1.Activates(GetInput("Force due to piston buoyancy"), GetOptionGroup("Correct for").GetOption("Buoyancy"));
            Option1.Activates(GetOutput("Pressure"), GetOptionGroup("Solve for").GetOption("Pressure"));
            Option1.Activates(GetInput("Height above instrument"), GetOptionGroup("Correct for").GetOption("Head"));
            Option1.Activates(GetInput("Fluid density"), GetOptionGroup("Correct for").GetOption("Head"));
            Option1.Activates(GetInput("Temperature coefficient"), GetOptionGroup("Correct for").GetOption("Temperature"));
            Option1.Activates(GetInput("Calibration temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));
            Option1.Activates(GetInput("PC temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));

            // The Pressure method has no Solve for group, so only the pressure path exists. Local
            // gravity is tied to both Head and Gravity because both corrections read it.
            Option Option2 = GetOptionGroup("RefStd").GetOption("DWT - 'Pressure' method");
            Option2.Activates(GetOptionGroup("Correct for").GetOption("Temperature"));
            Option2.Activates(GetOptionGroup("Correct for").GetOption("Gravity"));
            Option2.Activates(GetOptionGroup("Correct for").GetOption("Head"));
            Option2.Activates(GetInput("Pressure"));
            Option2.Activates(GetOutput("Pressure"));
            Option2.Activates(GetOptionGroup("OutputType"));
            Option2.Activates(GetOptionGroup("ApplyCalCorr"));
            Option2.Activates(GetInput("Height above instrument"), GetOptionGroup("Correct for").GetOption("Head"));
            Option2.Activates(GetInput("Fluid density"), GetOptionGroup("Correct for").GetOption("Head"));
            Option2.Activates(GetInput("Local gravity"), GetOptionGroup("Correct for").GetOption("Head"));
            Option2.Activates(GetInput("Temperature coefficient"), GetOptionGroup("Correct for").GetOption("Temperature"));
            Option2.Activates(GetInput("Calibration temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));
            Option2.Activates(GetInput("PC temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));
            Option2.Activates(GetInput("Calibration gravity"), GetOptionGroup("Correct for").GetOption("Gravity"));
            Option2.Activates(GetInput("Local gravity"), GetOptionGroup("Correct for").GetOption("Gravity"));

            // The Kn method offers Solve for as the first block does. It uses Pressure ratio where
            // that block uses Effective area, and it offers Gravity instead of the air,
            // mass-density, surface-tension and buoyancy corrections.
            Option Option3 = GetOptionGroup("RefStd").GetOption("DWT - 'Kn' method");
            Option3.Activates(GetOptionGroup("Correct for").GetOption("Temperature"));
            Option3.Activates(GetOptionGroup("Correct for").GetOption("Gravity"));
            Option3.Activates(GetOptionGroup("Correct for").GetOption("Head"));
            Option3.Activates(GetOptionGroup("Solve for"));
            Option3.Activates(GetOptionGroup("Solve for").GetOption("Pressure"));
            Option3.Activates(GetOptionGroup("Solve for").GetOption("Mass"));
            Option3.Activates(GetOptionGroup("OutputType"), GetOptionGroup("Solve for").GetOption("Pressure"));
            Option3.Activates(GetOptionGroup("ApplyCalCorr"), GetOptionGroup("Solve for").GetOption("Pressure"));
            Option3.Activates(GetInput("Mass"), GetOptionGroup("Solve for").GetOption("Pressure"));
            Option3.Activates(GetInput("Pressure"), GetOptionGroup("Solve for").GetOption("Mass"));
            Option3.Activates(GetInput("Pressure ratio"));
            Option3.Activates(GetInput("Pressure coefficient"));
            Option3.Activates(GetOutput("Pressure"), GetOptionGroup("Solve for").GetOption("Pressure"));
            Option3.Activates(GetInput("Height above instrument"), GetOptionGroup("Correct for").GetOption("Head"));
            Option3.Activates(GetInput("Fluid density"), GetOptionGroup("Correct for").GetOption("Head"));
            Option3.Activates(GetInput("Temperature coefficient"), GetOptionGroup("Correct for").GetOption("Temperature"));
            Option3.Activates(GetInput("Calibration temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));
            Option3.Activates(GetInput("PC temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));
            Option3.Activates(GetInput("Calibration gravity"), GetOptionGroup("Correct for").GetOption("Gravity"));
            Option3.Activates(GetInput("Local gravity"), GetOptionGroup("Correct for").GetOption("Gravity"));

            // The digital indicator offers only the head correction, with Local gravity used for
            // the head term.
            Option Option4 = GetOptionGroup("RefStd").GetOption("Digital pressure indicator or gauge");
            Option4.Activates(GetOptionGroup("Correct for").GetOption("Head"));
            Option4.Activates(GetInput("Pressure"));
            Option4.Activates(GetOutput("Pressure"));
            Option4.Activates(GetOptionGroup("OutputType"));
            Option4.Activates(GetOptionGroup("ApplyCalCorr"));
            Option4.Activates(GetInput("Height above instrument"), GetOptionGroup("Correct for").GetOption("Head"));
            Option4.Activates(GetInput("Fluid density"), GetOptionGroup("Correct for").GetOption("Head"));
            Option4.Activates(GetInput("Local gravity"), GetOptionGroup("Correct for").GetOption("Head"));

            // Only Solve for Mass activates the Mass output. MassOutput returns 0 for reference
            // standards that have no mass path.
            GetOptionGroup("Solve for").GetOption("Mass").Activates(GetOutput("Mass"));
            GetOptionGroup("Pressure mode").GetOption("Absolute").Activates(GetInput("Residual pressure"));

            // Apply is registered here before base.InitActivations. The same option also gates
            // Corrected Voltage and Corrected Current below.
            CustomIfOptions = new System.Collections.Generic.List<Option>() {
                GetOptionGroup("ApplyCalCorr").GetOption("Apply") };

            base.InitActivations();

            // activations of the C245 option groups, inputs and outputs
            Option Option = GetOptionGroup("OutputType").GetOption("Analogue");
            Option.Activates(GetOptionGroup("Primary variable"));
            Option.Activates(GetOptionGroup("Square root extraction"), GetOptionGroup("Primary variable").GetOption("Pressure"));
            Option.Activates(GetOptionGroup("Transmitter output"));
            Option.Activates(GetOptionGroup("Display output as voltage"), GetOptionGroup("Transmitter output").GetOption("Current"));
            Option.Activates(GetOptionGroup("Display output as current"), GetOptionGroup("Transmitter output").GetOption("Voltage"));
            Option.Activates(GetInput("Pressure min"));
            Option.Activates(GetInput("Pressure max"));
            Option.Activates(GetInput("Current min"), GetOptionGroup("Transmitter output").GetOption("Current"));
            Option.Activates(GetInput("Current max"), GetOptionGroup("Transmitter output").GetOption("Current"));
            Option.Activates(GetInput("Voltage min"), GetOptionGroup("Transmitter output").GetOption("Voltage"));
            Option.Activates(GetInput("Voltage max"), GetOptionGroup("Transmitter output").GetOption("Voltage"));
            Option.Activates(GetInput("Factor min"), GetOptionGroup("Transmitter output").GetOption("Factor"));
            Option.Activates(GetInput("Factor max"), GetOptionGroup("Transmitter output").GetOption("Factor"));
            Option.Activates(GetInput("qsminInput"), GetOptionGroup("Transmitter output").GetOption("StdVolFlowRate"));
            Option.Activates(GetInput("qsmaxInput"), GetOptionGroup("Transmitter output").GetOption("StdVolFlowRate"));
            Option.Activates(GetInput("Flow rate min"), GetOptionGroup("Transmitter output").GetOption("VolFlowRate"));
            Option.Activates(GetInput("Flow rate max"), GetOptionGroup("Transmitter output").GetOption("VolFlowRate"));
            Option.Activates(GetInput("Mass flow rate min"), GetOptionGroup("Transmitter output").GetOption("MassFlowRate"));
            Option.Activates(GetInput("Mass flow rate max"), GetOptionGroup("Transmitter output").GetOption("MassFlowRate"));

            Option.Activates(GetOutput("Current"), GetOptionGroup("Transmitter output").GetOption("Current"));
            Option.Activates(GetOutput("Voltage"), GetOptionGroup("Transmitter output").GetOption("Voltage"));
            Option.Activates(GetOutput("FactorOutput"), GetOptionGroup("Transmitter output").GetOption("Factor"));
            Option.Activates(GetOutput("StdVolOutput"), GetOptionGroup("Transmitter output").GetOption("StdVolFlowRate"));
            Option.Activates(GetOutput("VolFROutput"), GetOptionGroup("Transmitter output").GetOption("VolFlowRate"));
            Option.Activates(GetOutput("MassFROutput"), GetOptionGroup("Transmitter output").GetOption("MassFlowRate"));

            // Showing the output as a voltage or a current needs Resistance. The corrected
            // conversion also needs ApplyCalCorr Apply.
            Option Option5 = GetOptionGroup("Display output as voltage").GetOption("Apply");
            Option5.Activates(GetInput("Resistance"));
            Option5.Activates(GetOutput("Voltage"));
            Option5.Activates(GetOutput("CorrectVoltage"), GetOptionGroup("ApplyCalCorr").GetOption("Apply"));

            Option Option6 = GetOptionGroup("Display output as current").GetOption("Apply");
            Option6.Activates(GetInput("Resistance"));
            Option6.Activates(GetOutput("Current"));
            Option6.Activates(GetOutput("CorrectCurrent"), GetOptionGroup("ApplyCalCorr").GetOption("Apply"));

            // head0 is offered only when the Head correction is ticked.
            GetOptionGroup("Correct for").GetOption("Head").Activates(GetOptionGroup("head0"));
        }

        /// <summary>
        /// Any Transmitter output choice other than Current takes the voltage branch, including
        /// Factor and the flow-rate choices.
        /// </summary>
        void TransmitterOutputChange()
        {
            if (GetOptionGroup("Transmitter output").GetOption("Current").BoolValue)
            {
                GetOptionGroup("OutVar").GetOption("Current").Value = true;
                GetOutput("y").Name = "Corrected Current";
            }
            else
            {
                GetOptionGroup("OutVar").GetOption("Voltage").Value = true;
                GetOutput("y").Name = "Corrected Voltage";
            }
        }

        /// <summary>
        /// The handler detaches itself while TransmitterOutputChange sets OutVar and renames y, so
        /// notifications raised by those writes cannot re-enter it. It is reattached afterwards.
        /// </summary>
        void TransmitterOutput_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var group = GetOptionGroup("Transmitter output");
            group.PropertyChanged -= TransmitterOutput_PropertyChanged;
            TransmitterOutputChange();
            group.PropertyChanged += TransmitterOutput_PropertyChanged;
        }

        void PressureOutput_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The handler copies the Pressure output's value in its output unit into both c245's
            // Pressure input and x. Detaching first stops a notification on the output during
            // these writes from calling the handler again.
            Input inputPC = c245.GetInput("Pressure");
            Input inputC = GetInput("x");
            Output outputC = GetOutput("Pressure");
            double valueC = outputC.OutputUnit;

            outputC.PropertyChanged -= PressureOutput_PropertyChanged;
            inputPC.Value = valueC;
            inputC.Value = valueC;
            outputC.PropertyChanged += PressureOutput_PropertyChanged;
        }

        void OutputTypeGroup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A Digital output labels y as pressure, and any other output type defers to
            // TransmitterOutputChange. The handler is detached during the update for the same
            // re-entry reason as the other handlers.
            GetOptionGroup("OutputType").PropertyChanged -= OutputTypeGroup_PropertyChanged;
            if (GetOptionGroup("OutputType").GetOption("Digital").BoolValue == true)
            {
                GetOutput("y").Name = "Corrected Pressure";
            }
            else
            {
                TransmitterOutputChange();
            }
            GetOptionGroup("OutputType").PropertyChanged += OutputTypeGroup_PropertyChanged;
        }

        /// <summary>
        /// Every correction starts from a neutral value so that unticked ones drop out: lambda 0
        /// with equal temperatures gives a temperature factor of 1, equal gravities give g1/gc = 1,
        /// and headZero is 0. The RefStd checks run in order, and anything else falls to the
        /// digital branch.
        /// </summary>
        double PressureOutput()
        {
            var correct = GetOptionGroup("Correct for");
            // head0 has no effect on its own; each branch also requires Head. The single &
            // evaluates both sides but gives the same result as &&.
            bool head0 = GetOptionGroup("head0").GetOption("Yes").BoolValue;
            double P = 0;
            double headZero = 0;
            double g1 = LocalGravityDefaultValue;
            double gc = LocalGravityDefaultValue;
            // rp stays at ResidualPressureDefaultValue in gauge mode. Only the digital branch
            // replaces it with 0.
            double rp = ResidualPressureDefaultValue;
            double lambda = 0;
            double t = TemperatureDefaultValue;
            double tc = TemperatureDefaultValue;

            // is Absolute?
            bool isAbsolute = GetOptionGroup("Pressure mode").GetOption("Absolute").BoolValue;
            if (isAbsolute)
            {
                rp = GetInput("Residual pressure").InputUnit;
            }

            // This branch builds the force from the mass and its corrections, turns it into
            // pressure with Fn_P, then adds rp and the head term after the division.
            if (GetOptionGroup("RefStd").GetOption("DWT - 'Mass and effective area' method").BoolValue) // DWTMassEffAreaMethod
            {
                var m = GetInput("Mass").InputUnit;
                
                double pa = DensityOfAirDefaultValue;
                if (correct.GetOption("Density of air").BoolValue)
                {
                    pa = GetInput("Density of air").InputUnit;
                }

                double pm = DensityOfMassDefaultValue;
                if (correct.GetOption("Density of mass").BoolValue)
                {
                    pm = GetInput("Density of the mass").InputUnit;
                }

                double sigmaC = 0;
                if (correct.GetOption("Surface tension").BoolValue)
                {
                    sigmaC = GetInput("Force due to surface tension").InputUnit;
                }

                double b = 0;
                if (correct.GetOption("Buoyancy").BoolValue)
                {
                    b = GetInput("Force due to piston buoyancy").InputUnit;
                }

                var a = GetInput("Effective area").InputUnit;
                var alpha = GetInput("Pressure coefficient").InputUnit;
                // Local gravity is always read here, whether or not Gravity is ticked, and it also
                // feeds the head term below.
                g1 = GetInput("Local gravity").InputUnit;

                if (correct.GetOption("Temperature").BoolValue)
                {
                    lambda = GetInput("Temperature coefficient").InputUnit;
                    tc = GetInput("Calibration temperature").InputUnit;
                    t = GetInput("PC temperature").InputUnit;
                }

                if (correct.GetOption("Head").BoolValue & head0)
                {
                    double rho = GetInput("Fluid density").InputUnit;
                    double h = GetInput("Height above instrument").InputUnit;
                    // With the defaults rho = 850, g1 = 9.80665 and h = 0.1, the head term is 850
                    // × 9.80665 × 0.1 ≈ 833.57.
                    headZero = rho * g1 * h;
                }

                var f = Fn_Force(m, pa, pm, g1, sigmaC, b);

                P = Fn_P(f, a, alpha, lambda, t, tc) + rp + headZero;
            }
            else if (GetOptionGroup("RefStd").GetOption("DWT - 'Pressure' method").BoolValue) // DWTPressureMethod
            {
                // The reading is scaled for gravity and temperature inside PressureCalculation,
                // which adds rp and the head term itself.
                var p = GetInput("Pressure").InputUnit;
                bool isABS = GetOptionGroup("Pressure mode").GetOption("Absolute").BoolValue;

                if (correct.GetOption("Temperature").BoolValue)
                {
                    lambda = GetInput("Temperature coefficient").InputUnit;
                    tc = GetInput("Calibration temperature").InputUnit;
                    t = GetInput("PC temperature").InputUnit;
                }

                if (correct.GetOption("Gravity").BoolValue)
                {
                    g1 = GetInput("Local gravity").InputUnit;
                    gc = GetInput("Calibration gravity").InputUnit;
                }

                if (correct.GetOption("Head").BoolValue & head0)
                {
                    // The head term uses the Local gravity input even when Gravity is unticked, in
                    // which case g1 stays at the default.
                    double g = GetInput("Local gravity").InputUnit;
                    double rho = GetInput("Fluid density").InputUnit;
                    double h = GetInput("Height above instrument").InputUnit;
                    headZero = rho * g * h;
                }

                P = PressureCalculation(p, rp, g1, gc, lambda, t, tc, headZero, isABS);

            }
            else if (GetOptionGroup("RefStd").GetOption("DWT - 'Kn' method").BoolValue) // DWTKnMethod
            {
                // Fn_Pkn iterates the pressure starting from mass times pressure ratio. rp and
                // headZero are added afterwards, as in the first branch.
                var m = GetInput("Mass").InputUnit;
                var alpha = GetInput("Pressure coefficient").InputUnit;
                double kn = GetInput("Pressure ratio").InputUnit;

                if (correct.GetOption("Gravity").BoolValue)
                {
                    g1 = GetInput("Local gravity").InputUnit;
                    gc = GetInput("Calibration gravity").InputUnit;
                }

                if (correct.GetOption("Head").BoolValue & head0)
                {
                    double g = GetInput("Local gravity").InputUnit;
                    double rho = GetInput("Fluid density").InputUnit;
                    double h = GetInput("Height above instrument").InputUnit;
                    headZero = rho * g * h;
                }

                if (correct.GetOption("Temperature").BoolValue)
                {
                    lambda = GetInput("Temperature coefficient").InputUnit;
                    tc = GetInput("Calibration temperature").InputUnit;
                    t = GetInput("PC temperature").InputUnit;
                }

                P = Fn_Pkn(m, kn, g1, gc, lambda, t, tc, alpha) + rp + headZero;
            }
            else
            {
                // For the digital indicator the reading is used directly, plus the head term and,
                // in absolute mode only, residual pressure. Example: a reading of 500000 with no
                // head gives 500000 in gauge mode and 601325 in absolute mode with a residual of
                // 101325.
                if (correct.GetOption("Head").BoolValue & head0)
                {
                    g1 = GetInput("Local gravity").InputUnit;
                    double rho = GetInput("Fluid density").InputUnit;
                    double h = GetInput("Height above instrument").InputUnit;
                    headZero = rho * g1 * h;
                }

                if (!isAbsolute)
                {
                    rp = 0;                
                }
                P = GetInput("Pressure").InputUnit + rp + headZero;
            }

            return P;
        }

        /// <summary>
        /// This reverses PressureOutput for the two methods that have Solve for. The rp and head
        /// terms that PressureOutput adds are first subtracted from the Pressure input, then Fn_M
        /// or Fn_Mkn gives the mass in closed form. Any other reference standard leaves m at 0.
        /// </summary>
        double MassOutput()
        {
            var co = GetOptionGroup("Correct for");
            bool head0 = GetOptionGroup("head0").GetOption("Yes").BoolValue;

            double m = 0;
            double headZero = 0;
            double g1 = LocalGravityDefaultValue;
            double gc = LocalGravityDefaultValue;
            double p = GetInput("Pressure").InputUnit;
            double rp = ResidualPressureDefaultValue;
            double lambda = 0;
            double t = TemperatureDefaultValue;
            double tc = TemperatureDefaultValue;
            // The pressure coefficient is read before the branches because both mass paths use it.
            var alpha = GetInput("Pressure coefficient").InputUnit;

            if (GetOptionGroup("RefStd").GetOption("DWT - 'Mass and effective area' method").BoolValue) // DWTMassEffAreaMethod
            {
                var pa = DensityOfAirDefaultValue;
                if (co.GetOption("Density of air").BoolValue)
                {
                    pa = GetInput("Density of air").InputUnit;
                }

                var pm = DensityOfMassDefaultValue;
                if (co.GetOption("Density of mass").BoolValue)
                {
                    pm = GetInput("Density of the mass").InputUnit;
                }

                double sigmaC = 0;
                if (co.GetOption("Surface tension").BoolValue)
                {
                    sigmaC = GetInput("Force due to surface tension").InputUnit;
                }

                double b = 0;
                if (co.GetOption("Buoyancy").BoolValue)
                {
                    b = GetInput("Force due to piston buoyancy").InputUnit;
                }

                var a = GetInput("Effective area").InputUnit;
                g1 = GetInput("Local gravity").InputUnit;

                if (co.GetOption("Head").BoolValue & head0)
                {
                    double rho = GetInput("Fluid density").InputUnit;
                    double h = GetInput("Height above instrument").InputUnit;
                    headZero = rho * g1 * h;
                }

                // As in PressureOutput, gauge mode keeps rp at ResidualPressureDefaultValue.
                if (GetOptionGroup("Pressure mode").GetOption("Absolute").BoolValue)
                {
                    rp = GetInput("Residual pressure").InputUnit;
                }

                if (co.GetOption("Temperature").BoolValue)
                {
                    lambda = GetInput("Temperature coefficient").InputUnit;
                    tc = GetInput("Calibration temperature").InputUnit;
                    t = GetInput("PC temperature").InputUnit;
                }

                // Subtracting rp and headZero undoes the terms added after Fn_P. Feeding this mass
                // back through PressureOutput with the same settings therefore returns the
                // pressure to within Fn_P's tolerance.
                m = Fn_M(p-rp-headZero, a, alpha, lambda, t, tc, b, sigmaC, pa, pm, g1);
            }
            else if (GetOptionGroup("RefStd").GetOption("DWT - 'Kn' method").BoolValue) // DWTKnMethod
            {
                var kn = GetInput("Pressure ratio").InputUnit;

                if (co.GetOption("Gravity").BoolValue)
                {
                    g1 = GetInput("Local gravity").InputUnit;
                    gc = GetInput("Calibration gravity").InputUnit;
                }

                if (co.GetOption("Head").BoolValue & head0)
                {
                    double g = GetInput("Local gravity").InputUnit;
                    double rho = GetInput("Fluid density").InputUnit;
                    double h = GetInput("Height above instrument").InputUnit;
                    headZero = rho * g * h;
                }

                if (GetOptionGroup("Pressure mode").GetOption("Absolute").BoolValue)
                {
                    rp = GetInput("Residual pressure").InputUnit;
                }

                if (co.GetOption("Temperature").BoolValue)
                {
                    lambda = GetInput("Temperature coefficient").InputUnit;
                    tc = GetInput("Calibration temperature").InputUnit;
                    t = GetInput("PC temperature").InputUnit;
                }

                // The same subtraction is made on the Kn path before Fn_Pkn is inverted. The head
                // term uses Local gravity, as PressureOutput does.
                var pr = p - rp - headZero;

                m = Fn_Mkn(g1, gc, pr, lambda, t, tc, alpha, kn);
            }

            return m;
        }

        double CorrectedCurrentOutput()
        {
            // Ohm's law on y: current = y / R, so 5 / 250 = 0.02. A Resistance of 0 gives infinity
            // or NaN through double division, not an exception.
            return GetOutput("y").OutputUnit / GetInput("Resistance").InputUnit;
        }

        double CorrectedVoltageOutput()
        {
            // Ohm's law again: voltage = y × R, so 0.02 × 250 = 5.
            return GetOutput("y").OutputUnit * GetInput("Resistance").InputUnit;
        }

        /// <summary>
        /// Calculate the force for the DWT 'Mass and effective area' method.
        /// </summary>
        /// <param name="m">Mass</param>
        /// <param name="pa">Air density</param>
        /// <param name="pm">Mass density</param>
        /// <param name="g1">Local gravity</param>
        /// <param name="sigmaC">Surface tension</param>
        /// <param name="b">Buoyancy</param>
        /// <returns>Result</returns>
        public static double Fn_Force(double m, double pa, double pm, double g1, double sigmaC, double b)
        {
            // The force is mass times two buoyancy factors times local gravity, plus the
            // surface-tension and piston-buoyancy forces. The second factor uses
            // DensityOfMassDefaultValue rather than pm. Example: m = 10, pa = 1.2, g1 = 9.80665
            // and sigmaC = b = 0 give 10 × 1 × (1 − 1.2/8000) × 9.80665 ≈ 98.052.
            return m * (1 - (pa - DensityOfAirDefaultValue) * ((1 / pm) - 0.000125)) * (1 - (pa / DensityOfMassDefaultValue)) * g1 + sigmaC + b;
        }

        /// <summary>
        /// Calculate the pressure.
        /// </summary>
        /// <param name="f">Force</param>
        /// <param name="a">Effective area</param>
        /// <param name="alpha">Pressure coefficient</param>
        /// <param name="lambda">Temperature coefficient</param>
        /// <param name="t">Temperature</param>
        /// <param name="tc">Calibration temperature</param>
        /// <returns>Result</returns>
        public static double Fn_P(double f, double a, double alpha, double lambda, double t, double tc)
        {
            // Fixed-point iteration solves p = f / (a(1 + alpha p)(1 + lambda(t − tc))), because p
            // appears on both sides. result_old starts 1% away from result, so the loop body
            // always runs at least once for a nonzero force.
            double result = f / a;
            double result_old = result * 1.01;
            int counter = 0;

            // The loop stops when the relative change is at most 1e-6 or after 101 passes (counter
            // 0 to 100), and returns the last estimate either way. If f is 0, the first check
            // computes 0/0 = NaN, the comparison is false and 0 is returned.
            while (System.Math.Abs((result - result_old) / result_old) > 1e-6 && counter <= 100)
            {
                result_old = result;
                // With alpha = 0 and lambda = 0, tempEA equals a, so the second check sees no
                // change. For example, f = 98.052 and a = 0.001961 return f/a ≈ 50001.
                double tempEA = a * ((1 + alpha * result) * (1.0 + lambda * (t - tc)));
                result = f / tempEA;
                counter++;
            }

            return result;
        }

        /// <summary>
        /// Calculate the mass.
        /// </summary>
        /// <param name="p">Pressure</param>
        /// <param name="a">Effective area</param>
        /// <param name="alpha">Pressure coefficient</param>
        /// <param name="lambda">Temperature coefficient</param>
        /// <param name="t">Temperature</param>
        /// <param name="tc">Calibration temperature</param>
        /// <param name="b">Buoyancy</param>
        /// <param name="sigmaC">Surface tension</param>
        /// <param name="pa">Air density</param>
        /// <param name="pm">Mass density</param>
        /// <param name="g1">Local gravity</param>
        /// <returns>Result</returns>
        public static double Fn_M(double p, double a, double alpha, double lambda, double t, double tc, double b, double sigmaC, double pa, double pm, double g1)
        {
            // This is the closed-form inverse of Fn_Force followed by Fn_P. The force needed is p
            // × a(1 + alpha p)(1 + lambda(t − tc)); removing b and sigmaC, then dividing by the
            // same buoyancy factors and g1, gives the mass. No iteration is needed because p is
            // known.
            return (p * (a * (1 + alpha * p) * (1 + lambda * (t - tc))) - b - sigmaC) / ((1 - (pa - DensityOfAirDefaultValue) * ((1 / pm) - 0.000125)) * (1 - (pa / DensityOfMassDefaultValue)) * g1);
        }

        /// <summary>
        /// Calculate the pressure for the DWT 'Kn' method.
        /// </summary>
        /// <param name="m">Mass</param>
        /// <param name="kn">Pressure Ratio</param>
        /// <param name="g1">Local gravity</param>
        /// <param name="gc">Calibration gravity</param>
        /// <param name="lambda">Temperature coefficient</param>
        /// <param name="t">Temperature</param>
        /// <param name="tc">Calibration temperature</param>
        /// <param name="alpha">Pressure coefficient</param>
        /// <returns>Result</returns>
        public static double Fn_Pkn(double m, double kn, double g1, double gc, double lambda, double t, double tc, double alpha)
        {
            // Fixed-point iteration solves p = m kn (g1/gc) / ((1 + lambda(t − tc))(1 + alpha p)),
            // starting from m × kn. The loop limits and the zero case behave as in Fn_P. Example:
            // m = 10, kn = 0.5, equal gravities and lambda = alpha = 0 return 5 after one pass.
            double result = m * kn;
            double result_old = result * 1.01;
            int counter = 0;

            while (System.Math.Abs((result - result_old) / result_old) > 1e-6 && counter <= 100)
            {
                result_old = result;
                result = (m * kn) * (g1 / gc) * (1 / ((1 + lambda * (t - tc)) * (1 + alpha * result)));
                counter++;
            }

            return result;
        }

        /// <summary>
        /// Calculate the mass for the DWT 'Kn' method.
        /// </summary>
        /// <param name="g1">Local gravity</param>
        /// <param name="gc">Calibration gravity</param>
        /// <param name="p">Pressure</param>
        /// <param name="lambda">Temperature coefficient</param>
        /// <param name="t">Temperature</param>
        /// <param name="tc">Calibration temperature</param>
        /// <param name="alpha">Pressure coefficient</param>
        /// <param name="kn">Pressure Ratio</param>
        /// <returns>Result</returns>
        public static double Fn_Mkn(double g1, double gc, double p, double lambda, double t, double tc, double alpha, double kn)
        {
            // This solves the Fn_Pkn relation for m directly, with no loop. Example: p = 5, kn =
            // 0.5 and neutral corrections give 10, which matches Fn_Pkn. A kn of 0 gives infinity
            // or NaN.
            return (gc / g1) * ((p * (1.0 + lambda * (t - tc)) * (1.0 + alpha * p)) / kn);
        }

        /// <summary>
        /// Calculates the DWT - 'Pressure' method corrected pressure.
        /// </summary>
        /// <param name="p">Pressure</param>
        /// <param name="pr">Residual pressure</param>
        /// <param name="g1">Local Gravity</param>
        /// <param name="gc">Calibration gravity</param>
        /// <param name="lambda">Temperature coefficient</param>
        /// <param name="t">Ambient temperature</param>
        /// <param name="tc">Calibration temperature</param>
        /// <param name="head">Head correction</param>
        /// <param name="absoluteMode">Pressure mode</param>
        /// <returns>Result</returns>
        public static double PressureCalculation(double p, double pr, double g1, double gc, double lambda, double t, double tc, double head, bool absoluteMode)
        {
            double result;
            // The reading is scaled by g1/gc and divided by the temperature factor. In absolute
            // mode, pr and head are added to the scaled reading.
            if (absoluteMode)
            {
                result = p * (g1 / gc) * (1 / (1 + lambda * (t - tc))) + pr + head;
            }
            else
            {
                // In gauge mode pr is taken off before scaling and added back after, so only the
                // part above pr is scaled. Example: p = 201325, pr = 101325, g1/gc = 1.001 and no
                // temperature or head give 100000 × 1.001 + 101325 = 201425.
                result = (p - pr) * (g1 / gc) * (1 / (1 + lambda * (t - tc))) + pr + head;
            }
            return result;
        }


    }
}
