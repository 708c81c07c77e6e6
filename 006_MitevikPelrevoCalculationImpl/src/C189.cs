/*
 * Computes a corrected pressure, or, in the DWT methods, the mass that yields a given pressure. It
 * works from one of four reference-standard options, adding head and residual-pressure terms and
 * optional temperature, gravity, air-density, mass-density, buoyancy and surface-tension
 * corrections. The class extends C244 and builds its option groups, inputs and outputs in the Init
 * overrides, reusing option groups, range inputs and transmitter outputs taken from a private C245
 * instance. InitActivations links each selection to the inputs, outputs and options it uses, and
 * property-changed handlers keep C245's Pressure input, the base x input and the label of output y
 * in step with the current choices. The static Fn_ methods hold the formulas: the pressure ones
 * iterate to a fixed point and the mass ones are closed-form.
 */
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C189 : C244
    {
        #region Identification

        /// <summary>
        /// These identification values are copied into the base properties by the constructor;
        /// CalcLastModified is parsed with the en-GB culture, so its day comes first.
        /// </summary>
        public const string CalcTitle = "Pressure Calculation - Absolute and Gauge";
        public const string CalcCRef = "C189";
        public const string CalcFRef = "F026";
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "17/08/2021";

        #endregion

        /// <summary>
        /// Supplies the transmitter option groups, range inputs and analogue outputs that this
        /// class registers as its own. As a field initializer it runs before the base constructor,
        /// so it is already set if the base constructor calls the Init overrides.
        /// </summary>
        private C245 c245 = new C245();

        #region Constructors

        public C189()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            //Initial option change
            OptionGroup primaryVariableOptionGroup = GetOptionGroup("Primary variable");
            // Pressure is selected in both groups before each is handed to ExcludeActivation, so
            // the selection is in place whatever that call then does with the group.
            primaryVariableOptionGroup.GetOption("Pressure").Value = true;
            ExcludeActivation(primaryVariableOptionGroup);

            OptionGroup outVarOptionGroup = GetOptionGroup("CalUnits");
            outVarOptionGroup.GetOption("Pressure").Value = true;
            ExcludeActivation(outVarOptionGroup);

            // OutVar is instead set by TransmitterOutputChange, and x is fed from the Pressure
            // output by PressureOutput_PropertyChanged.
            ExcludeActivation(GetOptionGroup("OutVar"));
                       
            ExcludeActivation(GetInput("x"));

            // Starts y with the label for the Digital output type; OutputTypeGroup_PropertyChanged
            // and TransmitterOutputChange relabel it later.
            GetOutput("y").Name = "Corrected Pressure";
        }

        #endregion

        #region Constants

        /// <summary>
        /// Fallback values used while a correction is off. Gravity serves as both local and
        /// calibration gravity, so their ratio is 1 by default. The residual pressure equals the
        /// 1.01325 bara default of the Residual pressure input.
        /// </summary>
        private const double LocalGravityDefaultValue = 9.80665;
        /// <summary>
        /// Besides being the fallback for pm, this value and the air density below are the fixed
        /// reference terms inside Fn_Force and Fn_M.
        /// </summary>
        private const double DensityOfMassDefaultValue = 8000;
        private const double DensityOfAirDefaultValue = 1.2;
        /// <summary>
        /// Only t - tc enters the formulas, and lambda stays 0 unless Temperature is corrected, so
        /// this default never changes a result on its own.
        /// </summary>
        private const double TemperatureDefaultValue = 293.15;
        private const double ResidualPressureDefaultValue = 101.325E3;

        #endregion

        #region Init methods

        /// <summary>
        /// Own groups are added before base.InitOptionGroups, and the OutputType handler is
        /// attached after it, because OutputType is not among the groups added here.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Gauge is the default mode; Absolute brings in the Residual pressure input through
            // InitActivations.
            OptionGroup pressureModeOptionGroup = AddOptionGroup(OptionGroupType.Radio, "Pressure mode", true);
            pressureModeOptionGroup.AddOption("Gauge", true);
            pressureModeOptionGroup.AddOption("Absolute", false);

            // The digital indicator is the default standard; PressureOutput treats any selection
            // other than the three DWT options as this one.
            OptionGroup referenceStandardOptionGroup = AddOptionGroup(OptionGroupType.Radio, "RefStd", "Reference standard", true);
            referenceStandardOptionGroup.AddOption("DWT - 'Mass and effective area' method", false);
            referenceStandardOptionGroup.AddOption("DWT - 'Pressure' method", false);
            referenceStandardOptionGroup.AddOption("DWT - 'Kn' method", false);
            referenceStandardOptionGroup.AddOption("Digital pressure indicator or gauge", true);

            OptionGroup solveForOptionGroup = AddOptionGroup(OptionGroupType.Radio, "Solve for", false);
            solveForOptionGroup.AddOption("Pressure", true, false);
            solveForOptionGroup.AddOption("Mass", false, false);

            // Each correction that is on makes PressureOutput and MassOutput replace a default
            // with the matching input; which corrections are offered depends on the reference
            // standard.
            OptionGroup correctForOptionGroup = AddOptionGroup(OptionGroupType.MultipleOption, "Correct for", true);
            correctForOptionGroup.AddOption("Temperature", false, false);
            correctForOptionGroup.AddOption("Density of air", false, false);
            correctForOptionGroup.AddOption("Density of mass", false, false);
            correctForOptionGroup.AddOption("Surface tension", false, false);
            correctForOptionGroup.AddOption("Buoyancy", false, false);
            correctForOptionGroup.AddOption("Head", false, false);
            correctForOptionGroup.AddOption("Gravity", false, false);

            // Apply is also placed in CustomIfOptions, and it gates the corrected current and
            // voltage outputs in InitActivations.
            OptionGroup applyCalCorrOptionGroup = AddOptionGroup(OptionGroupType.MultipleOption, "ApplyCalCorr", "Calibration correction", true);
            applyCalCorrOptionGroup.AddOption("Apply", false);

            base.InitOptionGroups();
            GetOptionGroup("OutputType").PropertyChanged += OutputTypeGroup_PropertyChanged;
            // These groups are taken from c245; the Transmitter output group also gets a handler
            // that updates OutVar and the label of y.
            AddOptionGroup(c245.GetOptionGroup("Primary variable"), false);
            AddOptionGroup(c245.GetOptionGroup("Square root extraction"), false);
            AddOptionGroup(c245.GetOptionGroup("Transmitter output"), false).PropertyChanged += this.TransmitterOutput_PropertyChanged;
            AddOptionGroup(c245.GetOptionGroup("Display output as voltage"), false);
            AddOptionGroup(c245.GetOptionGroup("Display output as current"), false);
        }

        protected override void InitInputs()
        {
            // Head inputs feed the term fluid density × gravity × height, which every pressure
            // branch adds when Head is corrected; the defaults give 850 × 9.80665 × 0.1 =
            // 833.56525.
            AddInput("Head data", "Height above instrument", 0.1, false, new UTLength(), LengthUnits.m);
            AddInput("Head data", "Fluid density", 850, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Head data", "Local gravity", LocalGravityDefaultValue, false, new UTAcceleration(), AccelerationUnits.mPerSecPerSec);

            // Pressure is the reading for the digital and DWT 'Pressure' methods and the target
            // pressure when solving for mass; Pressure ratio is the kn factor of the Kn method.
            AddInput("Pressure", "Residual pressure", 1.01325, false, new UTPressure(), PressureUnits.bara);
            AddInput("Pressure", "Pressure ratio", 0.5, false, new UTPressurePerMass(), PressurePerMassUnits.MPaPerKg);
            AddInput("Pressure", "Pressure", 50, false, new UTPressure(), PressureUnits.bara);

            AddInput("Force data", "Density of the mass", 7800, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Force data", "Density of air", 1.25, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Force data", "Force due to surface tension", 0.042, false, new UTForce(), ForceUnits.N);
            AddInput("Force data", "Force due to piston buoyancy", 0.02, false, new UTForce(), ForceUnits.N);
            AddInput("Force data", "Calibration gravity", LocalGravityDefaultValue, false, new UTAcceleration(), AccelerationUnits.mPerSecPerSec);

            AddInput("Force data", "Mass", 10, false, new UTMass(), MassUnits.Kg);

            AddInput("Piston/cylinder data", "Effective area", 19.61, false, new UTArea(), AreaUnits.sqmm);
            // Pressure coefficient is the alpha term in both the mass-and-area and the Kn
            // formulas, even where PressureOutput reads it into a local named kn.
            AddInput("Piston/cylinder data", "Pressure coefficient", 7E-6, false, new UTPerPressure(), PerPressureUnits.MPascal);
            AddInput("Piston/cylinder data", "Temperature coefficient", 0, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Piston/cylinder data", "Calibration temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Piston/cylinder data", "PC temperature", 0, false, new UTTemperature(), TemperatureUnits.Celcius);

            // x is not added above, so base.InitInputs must run before it is fetched. x is hidden
            // and set to Pa, the same unit given next to c245's Pressure input, because
            // PressureOutput_PropertyChanged writes one value into both.
            base.InitInputs();
            Input x = GetInput("x");
            x.IsActive = false;
            x.Units = PressureUnits.Pa;

            this.c245.GetInput("Pressure").Units = PressureUnits.Pa;

            // Inputs ranges and limits
            AddInput(this.c245.GetInput("Pressure min"), false);
            AddInput(this.c245.GetInput("Pressure max"), false);
            AddInput(this.c245.GetInput("Resistance"), false);
            AddInput(this.c245.GetInput("Current min"), false);
            AddInput(this.c245.GetInput("Current max"), false);
            AddInput(this.c245.GetInput("Voltage min"), false);
            AddInput(this.c245.GetInput("Voltage max"), false);
            AddInput(this.c245.GetInput("Flow rate min"), false);
            AddInput(this.c245.GetInput("Flow rate max"), false);
            AddInput(this.c245.GetInput("Factor min"), false);
            AddInput(this.c245.GetInput("Factor max"), false);
            AddInput(this.c245.GetInput("qsminInput"), false);
            AddInput(this.c245.GetInput("qsmaxInput"), false);
            AddInput(this.c245.GetInput("Mass flow rate min"), false);
            AddInput(this.c245.GetInput("Mass flow rate max"), false);
            GetInputGroup("Default").Name = "Range";
        }

        protected override void InitConstants() { }

        protected override void InitIntermediates() { base.InitIntermediates(); }

        protected override void InitOutputs()
        {
            // The Pressure output is computed by PressureOutput. Its handler is called once here
            // with null arguments, which it never reads, so c245's Pressure input and x hold the
            // output value before any change event fires.
            AddOutput("Default", "Outputs", "Pressure", "Pressure", PressureOutput, false, new UTPressure(), PressureUnits.bara).PropertyChanged += this.PressureOutput_PropertyChanged;
            this.PressureOutput_PropertyChanged(null, null);
            // Mass is computed by MassOutput and is linked only to the Mass option of Solve for.
            AddOutput("Mass", MassOutput, false, new UTMass(), Mitevik.UnitConverter.MassUnits.Kg);
            AddOutput(c245.GetOutput("Current"), false);
            AddOutput(c245.GetOutput("Voltage"), false);
            AddOutput(c245.GetOutput("FactorOutput"), false);
            AddOutput(c245.GetOutput("StdVolOutput"), false); 
            AddOutput(c245.GetOutput("VolFROutput"), false);
            AddOutput(c245.GetOutput("MassFROutput"), false);

            
            // The corrected current and voltage outputs are added after base.InitOutputs because
            // they are derived from output y, which is not among the outputs added above.
            base.InitOutputs();
            AddOutput("Default", "CorrectCurrent", "Corrected Current", CorrectedCurrentOutput, false, new UTCurrent(), CurrentUnits.MilliAmps);
            AddOutput("Default", "CorrectVoltage", "Corrected Voltage", CorrectedVoltageOutput, false, new UTVoltage(), VoltageUnits.V);
        }

        /// <summary>
        /// Each reference-standard option is linked to the corrections, inputs and outputs it uses.
        /// Where a second option is passed, the link also names that option, so Mass goes with
        /// Solve for Pressure and Pressure goes with Solve for Mass.
        /// </summary>
        protected override void InitActivations()
        {
            Option dmeOption = GetOptionGroup("RefStd").GetOption("DWT - 'Mass and effective area' method");
            // Correct For
            dmeOption.Activates(GetOptionGroup("Correct for").GetOption("Temperature"));
            dmeOption.Activates(GetOptionGroup("Correct for").GetOption("Density of air"));
            dmeOption.Activates(GetOptionGroup("Correct for").GetOption("Density of mass"));
            dmeOption.Activates(GetOptionGroup("Correct for").GetOption("Surface tension"));
            dmeOption.Activates(GetOptionGroup("Correct for").GetOption("Buoyancy"));
            dmeOption.Activates(GetOptionGroup("Correct for").GetOption("Head"));
            // Options
            dmeOption.Activates(GetOptionGroup("Solve for"));
            dmeOption.Activates(GetOptionGroup("Solve for").GetOption("Pressure"));
            dmeOption.Activates(GetOptionGroup("Solve for").GetOption("Mass"));
            // For this method, OutputType and ApplyCalCorr are linked through Solve for Pressure,
            // whereas the Pressure and digital methods link them directly.
            dmeOption.Activates(GetOptionGroup("OutputType"), GetOptionGroup("Solve for").GetOption("Pressure"));
            dmeOption.Activates(GetOptionGroup("ApplyCalCorr"), GetOptionGroup("Solve for").GetOption("Pressure"));
            // Inputs
            dmeOption.Activates(GetInput("Mass"), GetOptionGroup("Solve for").GetOption("Pressure"));
            dmeOption.Activates(GetInput("Pressure"), GetOptionGroup("Solve for").GetOption("Mass"));
            // Local gravity is linked with no condition here because Fn_Force always multiplies by
            // it, and MassOutput also reads it for this method.
            dmeOption.Activates(GetInput("Local gravity"));
            dmeOption.Activates(GetInput("Effective area"));
            dmeOption.Activates(GetInput("Pressure coefficient"));

            dmeOption.Activates(GetInput("Density of the mass"), GetOptionGroup("Correct for").GetOption("Density of mass"));
            dmeOption.Activates(GetInput("Density of air"), GetOptionGroup("Correct for").GetOption("Density of air"));
            dmeOption.Activates(GetInput("Force due to surface tension"), GetOptionGroup("Correct for").GetOption("Surface tension"));
            dmeOption.Activates(GetInput("Force due to piston buoyancy"), GetOptionGroup("Correct for").GetOption("Buoyancy"));
            dmeOption.Activates(GetOutput("Pressure"), GetOptionGroup("Solve for").GetOption("Pressure"));
            dmeOption.Activates(GetInput("Height above instrument"), GetOptionGroup("Correct for").GetOption("Head"));
            dmeOption.Activates(GetInput("Fluid density"), GetOptionGroup("Correct for").GetOption("Head"));
            dmeOption.Activates(GetInput("Temperature coefficient"), GetOptionGroup("Correct for").GetOption("Temperature"));
            dmeOption.Activates(GetInput("Calibration temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));
            dmeOption.Activates(GetInput("PC temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));

            // The Pressure method offers Gravity instead of the air, mass-density, tension and
            // buoyancy corrections; Local gravity is linked under both Head and Gravity because
            // PressureOutput reads it in each case.
            Option pressureOption = GetOptionGroup("RefStd").GetOption("DWT - 'Pressure' method");
            // Correct For
            pressureOption.Activates(GetOptionGroup("Correct for").GetOption("Temperature"));
            pressureOption.Activates(GetOptionGroup("Correct for").GetOption("Gravity"));
            pressureOption.Activates(GetOptionGroup("Correct for").GetOption("Head"));
            // Inputs
            pressureOption.Activates(GetInput("Pressure"));
            pressureOption.Activates(GetOutput("Pressure"));

            pressureOption.Activates(GetOptionGroup("OutputType"));
            pressureOption.Activates(GetOptionGroup("ApplyCalCorr"));
            pressureOption.Activates(GetInput("Height above instrument"), GetOptionGroup("Correct for").GetOption("Head"));
            pressureOption.Activates(GetInput("Fluid density"), GetOptionGroup("Correct for").GetOption("Head"));
            pressureOption.Activates(GetInput("Local gravity"), GetOptionGroup("Correct for").GetOption("Head"));
            pressureOption.Activates(GetInput("Temperature coefficient"), GetOptionGroup("Correct for").GetOption("Temperature"));
            pressureOption.Activates(GetInput("Calibration temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));
            pressureOption.Activates(GetInput("PC temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));
            pressureOption.Activates(GetInput("Calibration gravity"), GetOptionGroup("Correct for").GetOption("Gravity"));
            pressureOption.Activates(GetInput("Local gravity"), GetOptionGroup("Correct for").GetOption("Gravity"));

            // The Kn method uses Pressure ratio instead of Effective area and, like the Pressure
            // method, corrects for gravity rather than densities, tension or buoyancy.
            Option knOption = GetOptionGroup("RefStd").GetOption("DWT - 'Kn' method");
            // Correct For
            knOption.Activates(GetOptionGroup("Correct for").GetOption("Temperature"));
            knOption.Activates(GetOptionGroup("Correct for").GetOption("Gravity"));
            knOption.Activates(GetOptionGroup("Correct for").GetOption("Head"));
            // Options
            knOption.Activates(GetOptionGroup("Solve for"));
            knOption.Activates(GetOptionGroup("Solve for").GetOption("Pressure"));
            knOption.Activates(GetOptionGroup("Solve for").GetOption("Mass"));
            knOption.Activates(GetOptionGroup("OutputType"), GetOptionGroup("Solve for").GetOption("Pressure"));
            knOption.Activates(GetOptionGroup("ApplyCalCorr"), GetOptionGroup("Solve for").GetOption("Pressure"));
            // Inputs
            knOption.Activates(GetInput("Mass"), GetOptionGroup("Solve for").GetOption("Pressure"));
            knOption.Activates(GetInput("Pressure"), GetOptionGroup("Solve for").GetOption("Mass"));
            knOption.Activates(GetInput("Pressure ratio"));
            knOption.Activates(GetInput("Pressure coefficient"));
            knOption.Activates(GetOutput("Pressure"), GetOptionGroup("Solve for").GetOption("Pressure"));
            knOption.Activates(GetInput("Height above instrument"), GetOptionGroup("Correct for").GetOption("Head"));
            knOption.Activates(GetInput("Fluid density"), GetOptionGroup("Correct for").GetOption("Head"));
            knOption.Activates(GetInput("Temperature coefficient"), GetOptionGroup("Correct for").GetOption("Temperature"));
            knOption.Activates(GetInput("Calibration temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));
            knOption.Activates(GetInput("PC temperature"), GetOptionGroup("Correct for").GetOption("Temperature"));
            knOption.Activates(GetInput("Calibration gravity"), GetOptionGroup("Correct for").GetOption("Gravity"));
            knOption.Activates(GetInput("Local gravity"), GetOptionGroup("Correct for").GetOption("Gravity"));

            // Only Head is offered; Local gravity is linked under Head because it is the g of the
            // head term.
            Option digitalOption = GetOptionGroup("RefStd").GetOption("Digital pressure indicator or gauge");
            // Correct For
            digitalOption.Activates(GetOptionGroup("Correct for").GetOption("Head"));
            // Inputs
            digitalOption.Activates(GetInput("Pressure"));
            digitalOption.Activates(GetOutput("Pressure"));

            digitalOption.Activates(GetOptionGroup("OutputType"));
            digitalOption.Activates(GetOptionGroup("ApplyCalCorr"));
            digitalOption.Activates(GetInput("Height above instrument"), GetOptionGroup("Correct for").GetOption("Head"));
            digitalOption.Activates(GetInput("Fluid density"), GetOptionGroup("Correct for").GetOption("Head"));
            digitalOption.Activates(GetInput("Local gravity"), GetOptionGroup("Correct for").GetOption("Head"));

            // These two links hang on single options and hold whatever reference standard is
            // chosen.
            GetOptionGroup("Solve for").GetOption("Mass").Activates(GetOutput("Mass"));
            GetOptionGroup("Pressure mode").GetOption("Absolute").Activates(GetInput("Residual pressure"));

            CustomIfOptions = new List<Option>() { GetOptionGroup("ApplyCalCorr").GetOption("Apply") };

            base.InitActivations();

            // Under the Analogue output type, each range input and transmitter output is tied to
            // the Transmitter output choice it belongs to; for example, Current min, Current max
            // and the Current output go only with Current.
            Option analogueOption = GetOptionGroup("OutputType").GetOption("Analogue");

            analogueOption.Activates(GetOptionGroup("Primary variable"));
            analogueOption.Activates(GetOptionGroup("Square root extraction"), GetOptionGroup("Primary variable").GetOption("Pressure"));
            analogueOption.Activates(GetOptionGroup("Transmitter output"));
            // The voltage display is offered when the transmitter outputs current, and the current
            // display when it outputs voltage.
            analogueOption.Activates(GetOptionGroup("Display output as voltage"), GetOptionGroup("Transmitter output").GetOption("Current"));
            analogueOption.Activates(GetOptionGroup("Display output as current"), GetOptionGroup("Transmitter output").GetOption("Voltage"));
            analogueOption.Activates(GetInput("Pressure min"));
            analogueOption.Activates(GetInput("Pressure max"));
            analogueOption.Activates(GetInput("Current min"), GetOptionGroup("Transmitter output").GetOption("Current"));
            analogueOption.Activates(GetInput("Current max"), GetOptionGroup("Transmitter output").GetOption("Current"));
            analogueOption.Activates(GetInput("Voltage min"), GetOptionGroup("Transmitter output").GetOption("Voltage"));
            analogueOption.Activates(GetInput("Voltage max"), GetOptionGroup("Transmitter output").GetOption("Voltage"));
            analogueOption.Activates(GetInput("Factor min"), GetOptionGroup("Transmitter output").GetOption("Factor"));
            analogueOption.Activates(GetInput("Factor max"), GetOptionGroup("Transmitter output").GetOption("Factor"));
            analogueOption.Activates(GetInput("qsminInput"), GetOptionGroup("Transmitter output").GetOption("StdVolFlowRate"));
            analogueOption.Activates(GetInput("qsmaxInput"), GetOptionGroup("Transmitter output").GetOption("StdVolFlowRate"));
            analogueOption.Activates(GetInput("Flow rate min"), GetOptionGroup("Transmitter output").GetOption("VolFlowRate"));
            analogueOption.Activates(GetInput("Flow rate max"), GetOptionGroup("Transmitter output").GetOption("VolFlowRate"));
            analogueOption.Activates(GetInput("Mass flow rate min"), GetOptionGroup("Transmitter output").GetOption("MassFlowRate"));
            analogueOption.Activates(GetInput("Mass flow rate max"), GetOptionGroup("Transmitter output").GetOption("MassFlowRate"));
            
            analogueOption.Activates(GetOutput("Current"), GetOptionGroup("Transmitter output").GetOption("Current"));
            analogueOption.Activates(GetOutput("Voltage"), GetOptionGroup("Transmitter output").GetOption("Voltage"));
            analogueOption.Activates(GetOutput("FactorOutput"), GetOptionGroup("Transmitter output").GetOption("Factor"));
            analogueOption.Activates(GetOutput("StdVolOutput"), GetOptionGroup("Transmitter output").GetOption("StdVolFlowRate"));
            analogueOption.Activates(GetOutput("VolFROutput"), GetOptionGroup("Transmitter output").GetOption("VolFlowRate"));
            analogueOption.Activates(GetOutput("MassFROutput"), GetOptionGroup("Transmitter output").GetOption("MassFlowRate"));

            // Either display option brings in Resistance, which the corrected outputs divide or
            // multiply by, and adds its corrected output only when calibration correction is
            // applied.
            Option displayVoltageOption = GetOptionGroup("Display output as voltage").GetOption("Apply");
            displayVoltageOption.Activates(GetInput("Resistance"));
            displayVoltageOption.Activates(GetOutput("Voltage"));
            displayVoltageOption.Activates(GetOutput("CorrectVoltage"), GetOptionGroup("ApplyCalCorr").GetOption("Apply"));

            Option displayCurrentOption = GetOptionGroup("Display output as current").GetOption("Apply");
            displayCurrentOption.Activates(GetInput("Resistance"));
            displayCurrentOption.Activates(GetOutput("Current"));
            displayCurrentOption.Activates(GetOutput("CorrectCurrent"), GetOptionGroup("ApplyCalCorr").GetOption("Apply"));
        }

        #endregion Init methods

        #region UI methods

        /// <summary>
        /// Only the Current option selects current; any other choice, whether Voltage, Factor or a
        /// flow rate, sets OutVar to Voltage and labels y as corrected voltage.
        /// </summary>
        private void TransmitterOutputChange()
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
        /// Detaches itself while the change runs, so any PropertyChanged raised on this group
        /// meanwhile does not call back in. If TransmitterOutputChange throws, the handler is not
        /// reattached.
        /// </summary>
        private void TransmitterOutput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.GetOptionGroup("Transmitter output").PropertyChanged -= this.TransmitterOutput_PropertyChanged;
            TransmitterOutputChange();
            this.GetOptionGroup("Transmitter output").PropertyChanged += this.TransmitterOutput_PropertyChanged;
        }

        /// <summary>
        /// Copies the Pressure output's value into c245's Pressure input and the base x input, both
        /// set to Pa in InitInputs, so the transmitter and corrected outputs work from the current
        /// pressure.
        /// </summary>
        private void PressureOutput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Input pInput = this.c245.GetInput("Pressure");
            Input xInput = base.GetInput("x");

            Output pOutput = base.GetOutput("Pressure");
            double unit = (double)pOutput.OutputUnit;
            // The handler is detached during the two writes, so a PropertyChanged raised on the
            // output meanwhile cannot re-enter it.
            pOutput.PropertyChanged -= this.PressureOutput_PropertyChanged;
            pInput.Value = unit;
            xInput.Value = unit;
            pOutput.PropertyChanged += this.PressureOutput_PropertyChanged;
        }

        /// <summary>
        /// The Digital output type labels y as pressure; any other type defers to
        /// TransmitterOutputChange, which also sets OutVar. The handler is detached while this
        /// runs.
        /// </summary>
        private void OutputTypeGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            GetOptionGroup("OutputType").PropertyChanged -= this.OutputTypeGroup_PropertyChanged;
            if (GetOptionGroup("OutputType").GetOption("Digital").BoolValue)
            {
                GetOutput("y").Name = "Corrected Pressure";
            }
            else
            {
                TransmitterOutputChange();
            }
            GetOptionGroup("OutputType").PropertyChanged += this.OutputTypeGroup_PropertyChanged;
        }

        #endregion

        #region Calculation methods

        /// <summary>
        /// Starts from defaults: standard gravity for both local and calibration gravity, a zero
        /// temperature coefficient, a residual pressure of 101325 and no head. The first RefStd
        /// option found set picks the branch, and each correction that is off leaves its default in
        /// place.
        /// </summary>
        private double PressureOutput()
        {
            OptionGroup correctForOptionGroup = GetOptionGroup("Correct for");
            double outputValue = 0; // SI
            double headInstr = 0;
            double g = LocalGravityDefaultValue;
            double cGravity = LocalGravityDefaultValue;
            double residualPressure = ResidualPressureDefaultValue;
            double lambda = 0.0;
            double t = TemperatureDefaultValue;
            double tc = TemperatureDefaultValue;

            // Absolute mode swaps in the Residual pressure input here, before any branch uses it.
            if (GetOptionGroup("Pressure mode").GetOption("Absolute").BoolValue)
            {
                residualPressure = (double)GetInput("Residual pressure").InputUnit;
            }

            // The mass-and-area method converts the force from Fn_Force into pressure with Fn_P,
            // then adds residual pressure and head. Local gravity is always read here and also
            // feeds the head term.
            if (GetOptionGroup("RefStd").GetOption("DWT - 'Mass and effective area' method").BoolValue)
            {
                double m = (double)GetInput("Mass").InputUnit;
                double pa = DensityOfAirDefaultValue;
                double pm = DensityOfMassDefaultValue;
                double sigmaC = 0;
                double b = 0;

                double a = (double)GetInput("Effective area").InputUnit;
                double alpha = (double)GetInput("Pressure coefficient").InputUnit;

                double g1 = (double)GetInput("Local gravity").InputUnit;
                g = g1;

                if (correctForOptionGroup.GetOption("Density of air").BoolValue)
                {
                    pa = (double)GetInput("Density of air").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Density of mass").BoolValue)
                {
                    pm = (double)GetInput("Density of the mass").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Surface tension").BoolValue)
                {
                    sigmaC = (double)GetInput("Force due to surface tension").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Buoyancy").BoolValue)
                {
                    b = (double)GetInput("Force due to piston buoyancy").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Temperature").BoolValue)
                {
                    lambda = (double)GetInput("Temperature coefficient").InputUnit;
                    // tc and t are replaced together, so only their difference reaches Fn_P.
                    tc = (double)GetInput("Calibration temperature").InputUnit;
                    t = (double)GetInput("PC temperature").InputUnit;
                }

                if (correctForOptionGroup.GetOption("Head").BoolValue)
                {
                    double pf = (double)GetInput("Fluid density").InputUnit;
                    double h = (double)GetInput("Height above instrument").InputUnit;
                    headInstr = pf * g * h;
                }

                // With m = 10, g1 = 9.80665 and no corrections, Fn_Force gives 10 × 1 × 0.99985 ×
                // 9.80665 ≈ 98.0518, and with alpha = 0 Fn_P returns that value divided by a.
                outputValue = Fn_P(Fn_Force(m, pa, pm, g1, sigmaC, b), a, alpha, lambda, t, tc) + residualPressure + headInstr;

            }
            else if (GetOptionGroup("RefStd").GetOption("DWT - 'Pressure' method").BoolValue)
            {
                // Gravity and temperature corrections scale the reading inside
                // PressureCalculation; with both off, g/cGravity is 9.80665/9.80665 = 1 and the
                // temperature factor is 1.
                double p = (double)GetInput("Pressure").InputUnit;

                bool absoluteMode = GetOptionGroup("Pressure mode").GetOption("Absolute").BoolValue;

                if (correctForOptionGroup.GetOption("Temperature").BoolValue)
                {
                    lambda = (double)GetInput("Temperature coefficient").InputUnit;
                    tc = (double)GetInput("Calibration temperature").InputUnit;
                    t = (double)GetInput("PC temperature").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Gravity").BoolValue)
                {
                    g = (double)GetInput("Local gravity").InputUnit;
                    cGravity = (double)GetInput("Calibration gravity").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Head").BoolValue)
                {
                    // Head reads Local gravity into its own variable, so the head term uses it
                    // even when Gravity is off and g keeps its default.
                    double g1 = (double)GetInput("Local gravity").InputUnit;
                    double pf = (double)GetInput("Fluid density").InputUnit;
                    double h = (double)GetInput("Height above instrument").InputUnit;
                    headInstr = pf * g1 * h;
                }

                // In Gauge mode with no corrections, PressureCalculation gives (p − 101325) × 1 ×
                // 1 + 101325 + 0 = p, so the reading passes through unchanged.
                outputValue = PressureCalculation(p, residualPressure, g, cGravity, lambda, t, tc, headInstr, absoluteMode);
            }
            else if (GetOptionGroup("RefStd").GetOption("DWT - 'Kn' method").BoolValue)
            {
                // In the Kn method, kn holds Pressure coefficient and pr holds Pressure ratio; pr
                // is passed as Fn_Pkn's kn argument and the local kn as its alpha argument.
                double m = (double)GetInput("Mass").InputUnit;
                double kn = (double)GetInput("Pressure coefficient").InputUnit;
                double pr = (double)GetInput("Pressure ratio").InputUnit;

                if (correctForOptionGroup.GetOption("Gravity").BoolValue)
                {
                    g = (double)GetInput("Local gravity").InputUnit;
                    cGravity = (double)GetInput("Calibration gravity").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Head").BoolValue)
                {
                    double g1 = (double)GetInput("Local gravity").InputUnit;
                    double pf = (double)GetInput("Fluid density").InputUnit;
                    double h = (double)GetInput("Height above instrument").InputUnit;
                    headInstr = pf * g1 * h;
                }
                if (correctForOptionGroup.GetOption("Temperature").BoolValue)
                {
                    lambda = (double)GetInput("Temperature coefficient").InputUnit;
                    tc = (double)GetInput("Calibration temperature").InputUnit;
                    t = (double)GetInput("PC temperature").InputUnit;
                }

                outputValue = Fn_Pkn(m, pr, g, cGravity, lambda, t, tc, kn) + residualPressure + headInstr;
            }
            // Digital pressure indicator or gauge
            else
            {
                // Only Head applies to the digital indicator; g becomes Local gravity when Head is
                // on.
                if (correctForOptionGroup.GetOption("Head").BoolValue)
                {
                    g = (double)GetInput("Local gravity").InputUnit;
                    double pf = (double)GetInput("Fluid density").InputUnit;
                    double h = (double)GetInput("Height above instrument").InputUnit;
                    headInstr = pf * g * h;
                }
                
                // Gauge mode drops the residual term, so the result is the reading plus head;
                // Absolute mode adds the Residual pressure input. For example, a reading of
                // 500000, a residual of 101325 and no head give 601325.
                if (GetOptionGroup("Pressure mode").GetOption("Absolute").BoolValue == false)
                {
                    // Gauge
                    residualPressure = 0;
                }

                outputValue = (double)GetInput("Pressure").InputUnit + residualPressure + headInstr;
            }

            return outputValue;
        }

        /// <summary>
        /// Inverts the DWT formulas, turning the target Pressure input, minus residual pressure and
        /// head, into the mass that would produce it. The Pressure and digital methods leave the
        /// result at 0.
        /// </summary>
        private double MassOutput()
        {
            OptionGroup correctForOptionGroup = GetOptionGroup("Correct for");
            double outputValue = 0; // SI
            double headInstr = 0;
            double lambda = 0;
            double g = LocalGravityDefaultValue;
            // Pressure and Pressure coefficient are read before the branch is chosen, whichever
            // method applies.
            double p = (double)GetInput("Pressure").InputUnit;
            double residualPressure = ResidualPressureDefaultValue;
            double t = TemperatureDefaultValue; double tc = TemperatureDefaultValue;
            double alpha = (double)GetInput("Pressure coefficient").InputUnit;

            if (GetOptionGroup("RefStd").GetOption("DWT - 'Mass and effective area' method").BoolValue)
            {
                double pa = DensityOfAirDefaultValue;
                double pm = DensityOfMassDefaultValue;
                double sigmaC = 0; double b = 0;

                double a = (double)GetInput("Effective area").InputUnit;
                g = (double)GetInput("Local gravity").InputUnit;

                if (correctForOptionGroup.GetOption("Head").BoolValue)
                {
                    double pf = (double)GetInput("Fluid density").InputUnit;
                    double h = (double)GetInput("Height above instrument").InputUnit;
                    headInstr = pf * g * h;
                }
                if (GetOptionGroup("Pressure mode").GetOption("Absolute").BoolValue)
                {
                    residualPressure = (double)GetInput("Residual pressure").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Density of air").BoolValue)
                {
                    pa = (double)GetInput("Density of air").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Density of mass").BoolValue)
                {
                    pm = (double)GetInput("Density of the mass").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Surface tension").BoolValue)
                {
                    sigmaC = (double)GetInput("Force due to surface tension").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Buoyancy").BoolValue)
                {
                    b = (double)GetInput("Force due to piston buoyancy").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Temperature").BoolValue)
                {
                    lambda = (double)GetInput("Temperature coefficient").InputUnit;
                    tc = (double)GetInput("Calibration temperature").InputUnit;
                    t = (double)GetInput("PC temperature").InputUnit;
                }

                // Pressure is known here, so Fn_M solves for mass directly without iterating.
                outputValue = Fn_M(p - residualPressure - headInstr, a, alpha, lambda, t, tc, b, sigmaC, pa, pm, g);
            }
            else if (GetOptionGroup("RefStd").GetOption("DWT - 'Kn' method").BoolValue)
            {
                // Calibration gravity defaults to standard gravity, so g/gc is 1 unless Gravity is
                // corrected. As in PressureOutput's Kn branch, kn comes from Pressure ratio and
                // alpha from Pressure coefficient.
                double gc = LocalGravityDefaultValue;
                double kn = (double)GetInput("Pressure ratio").InputUnit;

                if(correctForOptionGroup.GetOption("Gravity").BoolValue)
                {
                    g = (double)GetInput("Local gravity").InputUnit;
                    gc = (double)GetInput("Calibration gravity").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Head").BoolValue)
                {
                    double g1 = (double)GetInput("Local gravity").InputUnit;
                    double pf = (double)GetInput("Fluid density").InputUnit;
                    double h = (double)GetInput("Height above instrument").InputUnit;
                    headInstr = pf * g1 * h;
                }
                if (GetOptionGroup("Pressure mode").GetOption("Absolute").BoolValue)
                {
                    residualPressure = (double)GetInput("Residual pressure").InputUnit;
                }
                if (correctForOptionGroup.GetOption("Temperature").BoolValue)
                {
                    lambda = (double)GetInput("Temperature coefficient").InputUnit;
                    tc = (double)GetInput("Calibration temperature").InputUnit;
                    t = (double)GetInput("PC temperature").InputUnit;
                }

                // m holds the net pressure, not a mass; Fn_Mkn receives it as its p parameter.
                double m = p - residualPressure - headInstr; 
                outputValue = Fn_Mkn(g, gc, m, lambda, t, tc, alpha, kn);
            }

            return outputValue;
        }

        /// <summary>
        /// Divides output y by Resistance; a zero resistance gives an infinite or NaN result under
        /// double division rather than an exception.
        /// </summary>
        private double CorrectedCurrentOutput()
        {
            return (double)GetOutput("y").OutputUnit / (double)GetInput("Resistance").InputUnit;
        }

        /// <summary>
        /// Multiplies output y by Resistance, the reverse of CorrectedCurrentOutput.
        /// </summary>
        private double CorrectedVoltageOutput()
        {
            return (double)GetOutput("y").OutputUnit * (double)GetInput("Resistance").InputUnit;
        }

        /// <summary>
        /// Weight of the mass with air- and mass-density corrections, plus the surface-tension and
        /// buoyancy forces. 0.000125 equals 1/8000, so the first factor is 1 when pm = 8000 or pa =
        /// 1.2. The second factor uses the fixed 8000 and equals 0.99985 at pa = 1.2.
        /// </summary>
        public static double Fn_Force(double m, double pa, double pm, double g1, double sigmaC, double b)
        {
            return m * (1 - (pa - DensityOfAirDefaultValue) * (1 / pm - 0.000125)) * (1 - pa / DensityOfMassDefaultValue) * g1 + sigmaC + b;
        }

        /// <summary>
        /// Solves p = f / (a(1 + alpha·p)(1 + lambda(t − tc))) by fixed-point iteration from f / a.
        /// ppAntes starts 1 % higher so the loop is entered, and iteration stops at a relative
        /// change of at most 1e-6 or after 101 passes, returning the last p either way. With f = 0
        /// the test computes 0/0, the NaN comparison is false, and 0 is returned without iterating.
        /// </summary>
        public static double Fn_P(double f, double a, double alpha, double lambda, double t, double tc)
        {
            double p = f / a;
            double ppAntes = p * 1.01;

            for (int i = 0; (Math.Abs((p - ppAntes) / ppAntes) > 0.000001 && i <= 100); i++)
            {   //esta es la actualización por el método punto fijo
                ppAntes = p;

                // With alpha = 0 and lambda = 0 this is just a, so the first pass reproduces f / a
                // and the loop ends after one iteration; for example, f = 100 and a = 2 give 50.
                double aa = a * ((1+alpha*p)*(1 + lambda * (t - tc)));
                p = f / aa;

            }
            return p;
        }

        /// <summary>
        /// Closed-form inverse of Fn_P with Fn_Force: it rebuilds the force as p times the
        /// corrected area, removes buoyancy and surface tension, and divides by the same density
        /// factors and gravity. For example, p = 50, a = 2, no corrections, pa = 1.2 and g1 =
        /// 9.80665 give 100 / (0.99985 × 9.80665) ≈ 10.199.
        /// </summary>
        public static double Fn_M(double p, double a, double alpha, double lambda, double t, double tc, double b, double sigmaC, double pa, double pm, double g1)
        {
            return (p * (a * (1 + alpha * p) * (1 + lambda * (t - tc))) - b - sigmaC) / ((1 - (pa - DensityOfAirDefaultValue) * (1 / pm - 0.000125)) * (1 - pa / DensityOfMassDefaultValue) * g1);
        }

        /// <summary>
        /// Fixed-point solution of p = m·kn·(g1/gc) / ((1 + lambda(t − tc))(1 + alpha·p)) from
        /// m·kn, with the same start offset, tolerance and 101-pass cap as Fn_P. If m or kn is 0,
        /// the NaN test returns 0. For example, m = 10, kn = 0.5, g1 = gc and no corrections give 5
        /// after one pass.
        /// </summary>
        public static double Fn_Pkn(double m, double kn, double g1, double gc, double lambda, double t, double tc, double alpha)
        {
            double p = m * kn;
            double pAntes = p * 1.01;

            for (int i = 0; (Math.Abs((p - pAntes) / pAntes) > 0.000001 && i <= 100); i++)
            {   //esta es la actualización por el método punto fijo
                pAntes = p;

                p = m * kn * (g1 / gc) * (1 / ((1 + lambda * (t - tc)) * (1 + alpha * p)));
            }
            return p;
        }

        /// <summary>
        /// Direct inverse of Fn_Pkn: p is scaled by the temperature factor, the (1 + alpha·p)
        /// factor and gc/g1, then divided by kn, so kn = 0 gives a non-finite result. For example,
        /// p = 5, kn = 0.5, equal gravities and no corrections give 10.
        /// </summary>
        public static double Fn_Mkn(double g1, double gc, double p, double lambda, double t, double tc, double alpha, double kn)
        {
            return (gc / g1) * ((p * (1 + lambda * (t - tc))* (1 + alpha * p)) / kn);
        }

        /// <summary>
        /// Absolute mode scales the whole reading, while Gauge mode removes pr, scales the rest and
        /// adds pr back. With g1 = gc and lambda = 0, gauge gives p + head and absolute gives p +
        /// pr + head. If lambda(t − tc) = −1, the division makes the result non-finite.
        /// </summary>
        public static double PressureCalculation(double p, double pr, double g1, double gc, double lambda, double t, double tc, double head, bool absoluteMode)
        {
            double pc;
            if (absoluteMode)
            {
                pc = (p) * (g1 / gc) * (1 / (1 + lambda * (t - tc))) + pr + head;
            }
            else
            {
                pc = (p - pr) * (g1 / gc) * (1 / (1 + lambda * (t - tc))) + pr + head;
            }

            return pc;
        }

        #endregion
    }
}
