/*
 * Turns a raw primary reading into a calibration-corrected value by looking it up in a table of
 * numbered calibration points, where the variable can be pressure, temperature, volume flow, mass
 * flow or frequency. The Init overrides build the option groups, the inputs, output y and the
 * activation rules. Change handlers on the options keep units and point counts in step:
 * UnitsOption_PropertyChanged and CheckOutputUnits_PropertyChanged retype inputs and y,
 * NoOfDataPointsOption_PropertyChanged adds or removes point sets, and
 * RisingFallingOption_PropertyChanged relabels groups. CorrectedOutput computes y: it collects the
 * rising or falling point columns and numeric option codes through GetCorrectionData, then hands
 * them to the static CalculateCorrectionC244, which builds a corrected-value or ratio table and
 * interpolates it at x. The handlers share the mainUnit and outputUnit fields, and outputUnit is
 * written by CurrentOutputUnit and read right after each call to it.
 */
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl {
  /// <summary>
  /// Derives from Calculation and fills its option groups, inputs, intermediates, outputs and
  /// activations through the Init overrides, while the public constants feed the base class's
  /// descriptive properties in the constructor.
  /// </summary>
  public class C244 : Calculation {

    /// <summary>
    /// Metadata the constructor copies into the base-class properties; FRef and KRef stay null.
    /// </summary>
    public const string CalcTitle = "Calibration Correction";
    public const string CalcCRef = "C244";
    public const string CalcFRef = null;
    public const string CalcKRef = null;
    public const int CalcRevision = 1;
    public const string CalcLastModified = "16/10/2012";

        #region Strings
        /// <summary>
        /// Ids of the rising input groups; the same strings serve as display names until
        /// RisingFallingOption_PropertyChanged appends a suffix, and ErrorActualId and
        /// ErrorReadingId also label two CorrType options.
        /// </summary>
        private const string CalibrationValuesId = "Calibration Values";
        private const string CorrectionFactorsId = "Correction Factors";
        private const string CorrectedValuesId = "Corrected Values";
        private const string ErrorValuesId = "Error Values";
        private const string ErrorActualId = "Error (% Actual)";
        private const string ErrorReadingId = "Error (% Reading)";

        /// <summary>
        /// Falling counterparts, whose inputs carry a Fall infix in their ids; GetCorrectionData
        /// relies on that infix to tell the rising and falling sets apart, because the rising
        /// prefixes also match the falling ids.
        /// </summary>
        private const string FallingCalibrationValuesId = "Calibration Values (Falling)";
        private const string FallingCorrectionFactorsId = "Correction Factors (Falling)";
        private const string FallingCorrectedValuesId = "Corrected Values (Falling)";
        private const string FallingErrorValuesId = "Error Values (Falling)";
        private const string FallingErrorActualId = "Error (% Actual) (Falling)";
        private const string FallingErrorReadingId = "Error (% Reading) (Falling)";

        #endregion

        /// <summary>
        /// Default value of the CalCorr data-point count; InitInputs creates the same number of
        /// point sets, and the resize handler works from however many sets exist, not from this
        /// constant.
        /// </summary>
        private const int DataPoints = 5;
        /// <summary>
        /// When not null, this value replaces input x as the primary reading in both
        /// CorrectedOutput and the CorrFactor intermediate.
        /// </summary>
        protected double? mainInputValue;
        /// <summary>
        /// Unit enum for the primary variable, chosen per CalUnits option in
        /// UnitsOption_PropertyChanged and paired with CurrentMainUnitType whenever inputs are
        /// created or retyped.
        /// </summary>
        private Enum mainUnit;
        /// <summary>
        /// Written as a side effect of CurrentOutputUnit; every read follows a call to it, so the
        /// enum matches the unit type that call returned.
        /// </summary>
        private Enum outputUnit;
        /// <summary>
        /// Options that gate the activations; if the list is still empty when InitActivations runs,
        /// one placeholder option is created there and added.
        /// </summary>
        private List<Option> customIfOptions = new List<Option>();

        public C244() {

      Title = CalcTitle;
      CRef = CalcCRef;
      FRef = CalcFRef;
      KRef = CalcKRef;
      Revision = CalcRevision;
      // Parsed with the en-GB culture, so the string is read day first.
      LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
    }

    /// <summary>
    /// Builds the option groups and attaches the handlers. CalUnits, UnitType and CalValues trigger
    /// a full unit recompute. OutputType, CorrType and OutVar trigger the output-unit recompute.
    /// CalCorr resizes the point inputs, and RFFlag relabels the rising groups.
    /// </summary>
    protected override void InitOptionGroups() {

      OptionGroup CalUnits = AddOptionGroup(OptionGroupType.Radio, "CalUnits", "Primary variable", true);
      CalUnits.AddOption("Pressure", true);
      CalUnits.AddOption("Temperature", false);
      CalUnits.AddNamedOption("Volume", "Volume flow rate", false);
      CalUnits.AddNamedOption("Mass", "Mass flow rate", false);
      CalUnits.AddNamedOption("Frequency", "Frequency", false);
      // Matches the Pressure default above, so mainUnit agrees with the selected option before any
      // handler fires.
      mainUnit = PressureUnits.psia;
      CalUnits.PropertyChanged += UnitsOption_PropertyChanged;

      OptionGroup OutputType = AddOptionGroup(OptionGroupType.Radio, "OutputType", "Output type", true);
      OutputType.AddOption("Digital", true);
      OutputType.AddOption("Analogue", false);
      OutputType.PropertyChanged += CheckOutputUnits_PropertyChanged;

      // Integer group whose DataPoints value NoOfDataPointsOption_PropertyChanged parses to resize
      // the point inputs.
      OptionGroup CalCorr = AddOptionGroup(OptionGroupType.Integer, "CalCorr", "Calibration correction", false);
      CalCorr.AddNamedOption("DataPoints", "No. of data points", DataPoints);
      CalCorr.PropertyChanged += NoOfDataPointsOption_PropertyChanged;

      OptionGroup CorrType = AddOptionGroup(OptionGroupType.Radio, "CorrType", "Correction type", false);
      CorrType.AddNamedOption("CorrFactor", "Correction Factor", true);
      CorrType.AddNamedOption("CorrValue", "Correction Value", false);
      CorrType.AddNamedOption("ErrorDiff", "Error (Difference)", false);
      CorrType.AddNamedOption("ErrorActual", ErrorActualId, false);
      CorrType.AddNamedOption("ErrorReading", ErrorReadingId, false);
      CorrType.PropertyChanged += CheckOutputUnits_PropertyChanged;

      // InterpOn offers two modes and serves every correction type except ErrorActual; InterpOn2
      // adds a % Error mode for ErrorActual only, and GetCorrectionData maps their choices to
      // codes 0, 1 and 2.
      OptionGroup InterpOn = AddOptionGroup(OptionGroupType.Radio, "InterpOn", "Interpolate On", false);
      InterpOn.AddNamedOption("Absolute", "Absolute Value", true);
      InterpOn.AddNamedOption("Correction", "Correction Factor", false);

      OptionGroup InterpOn2 = AddOptionGroup(OptionGroupType.Radio, "InterpOn2", "Interpolate On", false);
      InterpOn2.AddNamedOption("Absolute", "Absolute Value", true);
      InterpOn2.AddNamedOption("Correction", "Correction Factor", false);
      InterpOn2.AddNamedOption("Error", "% Error", false);

      OptionGroup UnitType = AddOptionGroup(OptionGroupType.Radio, "UnitType", "Unit Type", false);
      UnitType.AddNamedOption("Frequency", "Frequency", true);
      UnitType.AddNamedOption("PulsesMass", "Pulses / Mass", false);
      UnitType.AddNamedOption("PulsesVol", "Pulses / Volume", false);
      UnitType.AddNamedOption("MassPulses", "Mass / Pulses", false);
      UnitType.PropertyChanged += UnitsOption_PropertyChanged;

      OptionGroup CalPoints = AddOptionGroup(OptionGroupType.MultipleOption, "CalPoints", "Calibration Points", false);
      // The handler is attached to the single option rather than the group, and relabels the six
      // rising input groups.
      CalPoints.AddNamedOption("RFFlag", "Rising/Falling", false).PropertyChanged += RisingFallingOption_PropertyChanged;
      
      OptionGroup OutVar = AddOptionGroup(OptionGroupType.Radio, "OutVar", "Output Variable", false);
      OutVar.AddOption("Voltage", true);
      OutVar.AddOption("Current", false);
      OutVar.PropertyChanged += CheckOutputUnits_PropertyChanged;

      OptionGroup CalValues = AddOptionGroup(OptionGroupType.MultipleOption, "CalValues", CalibrationValuesId, false);
      // With Volume or Mass selected, this makes calibration values a factor of the maximum flow
      // rate; CorrectedOutput then multiplies them by MaxVolFlowRate or MaxMassFlowRate.
      CalValues.AddNamedOption("Qmax", "Enter calibration values as % of Maximum Flow rate", false);
      CalValues.PropertyChanged += UnitsOption_PropertyChanged;

      OptionGroup CalLimits = AddOptionGroup(OptionGroupType.MultipleOption, "CalLimits", "Calibration Limits", true);
      // CorrectedOutput reads this option and passes limits 1 to the interpolation helper when it
      // is checked, 0 otherwise.
      CalLimits.AddNamedOption("Limits", "No extrapolation", false);
    }

    /// <summary>
    /// Creates input x, the Rising flag, the two maximum-flow inputs and five numbered point sets.
    /// The unit types come from CurrentMainUnitType, which reads the CalUnits and CalValues groups,
    /// so the option groups must already exist.
    /// </summary>
    protected override void InitInputs() {

      // main input variable
      AddInput("Primary Variable", "x", "Pressure", 1, true, CurrentMainUnitType(), mainUnit);

      // Boolean input; GetCorrectionData switches to the falling point sets when RFFlag is on and
      // this input reads 0.
      AddInput("Rising", 1, false, new UTBoolean(), BooleanUnits.TrueFalse).RisingFallingInput = true;

      // Each maximum flow rate becomes qMaxValue in CorrectedOutput, but only when Volume or Mass
      // respectively is selected.
      AddInput("Inputs", "MaxVolFlowRate", "Maximum flow rate", 10, false, new UTVolumePerTime(), VolumePerTimeUnits.lpers);
      AddInput("Inputs", "MaxMassFlowRate", "Maximum flow rate", 4, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

      // Each pass adds one point across all twelve groups, with ids suffixed 1 to 5, e.g.
      // CalValue3 and CalValueFall3. Calibration values use the Qmax-aware unit type, while
      // corrected and error values use the plain main unit.
      for (int i = 0; i < 5; i++) {
        int temp = i + 1;

        AddInput(CalibrationValuesId, "CalValue" + temp, temp.ToString(), 1, false, CurrentMainUnitType(true), mainUnit);
        AddInput(FallingCalibrationValuesId, "CalValueFall" + temp.ToString(), temp.ToString(), 1, false, CurrentMainUnitType(true), mainUnit);

        AddInput(CorrectionFactorsId, "CorrFactor" + temp, temp.ToString(), 1, false, new UTScalar(), ScalarUnits.Scalar);
        AddInput(FallingCorrectionFactorsId, "CorrFactorFall" + temp, temp.ToString(), 1, false, new UTScalar(), ScalarUnits.Scalar);

        AddInput(CorrectedValuesId, "CorrValue" + temp, temp.ToString(), 1, false, CurrentMainUnitType(), mainUnit);
        AddInput(FallingCorrectedValuesId, "CorrValueFall" + temp, temp.ToString(), 1, false, CurrentMainUnitType(), mainUnit);

        AddInput(ErrorValuesId, "ErrorValue" + temp, temp.ToString(), 1, false, CurrentMainUnitType(), mainUnit);
        AddInput(FallingErrorValuesId, "ErrorValueFall" + temp, temp.ToString(), 1, false, CurrentMainUnitType(), mainUnit);

        AddInput(ErrorActualId, "ActualError" + temp, temp.ToString(), 1, false, new UTFactor(), FactorUnits.PerCent);
        AddInput(FallingErrorActualId, "ActualErrorFall" + temp.ToString(), temp.ToString(), 1, false, new UTFactor(), FactorUnits.PerCent);

        AddInput(ErrorReadingId, "ReadingError" + temp, temp.ToString(), 1, false, new UTFactor(), FactorUnits.PerCent);
        AddInput(FallingErrorReadingId, "ReadingErrorFall" + temp.ToString(), temp.ToString(), 1, false, new UTFactor(), FactorUnits.PerCent);
      }
    }

    protected override void InitConstants() {
    }

    protected override void InitIntermediates() {

      // Ratio of corrected output to primary value: with x 100 and y 102 it gives 1.02. Output y
      // is read through its double conversion, and an x of 0 yields infinity or NaN under double
      // division.
      AddIntermediate("Intermediates", "CorrFactor", "Linear correction factor", () => {
        double xMainInputValue;
        if (mainInputValue != null)
        {
          xMainInputValue = (double)mainInputValue;
        }
        else {
          xMainInputValue = (double)GetInput("x").InputUnit;
        }
        return (double)GetOutput("y").OutputUnit / xMainInputValue;
      }, false, new UTScalar(), ScalarUnits.Scalar);
    }

    protected override void InitOutputs() {

      // The only output, computed by CorrectedOutput; its unit type and enum are replaced later by
      // CheckOutputUnits_PropertyChanged.
      AddOutput("Default", "y", "Corrected Output", CorrectedOutput, false, CurrentMainUnitType(), mainUnit);
    }

    /// <summary>
    /// Registers which options activate which inputs, groups, intermediates and outputs. Each
    /// Activates call pairs a target with one further option or a list of options as its
    /// conditions.
    /// </summary>
    protected override void InitActivations() {

      GetOptionGroup("CalPoints").GetOption("RFFlag").Activates(GetInput("Rising"));

      // The CorrFactor intermediate is registered under every CalUnits option, and Frequency also
      // brings in UnitType's Frequency option.
      GetOptionGroup("CalUnits").GetOption("Pressure").Activates(GetIntermediate("CorrFactor"));
      GetOptionGroup("CalUnits").GetOption("Temperature").Activates(GetIntermediate("CorrFactor"));

      Option volOption = GetOptionGroup("CalUnits").GetOption("Volume");
      // Volume and Mass each bring in their own maximum-flow input plus the Qmax option.
      volOption.Activates(GetInput("MaxVolFlowRate"), GetOptionGroup("CalValues").GetOption("Qmax"));
      volOption.Activates(GetIntermediate("CorrFactor"));

      Option massOption = GetOptionGroup("CalUnits").GetOption("Mass");
      massOption.Activates(GetInput("MaxMassFlowRate"), GetOptionGroup("CalValues").GetOption("Qmax"));
      massOption.Activates(GetIntermediate("CorrFactor"));

      GetOptionGroup("CalUnits").GetOption("Frequency").Activates(GetIntermediate("CorrFactor"), GetOptionGroup("UnitType").GetOption("Frequency"));

      // Creates a placeholder so the loop below always has at least one gating option; a list
      // assigned through CustomIfOptions before this method runs is used instead.
      if (customIfOptions.Count == 0)
      {
        // if no custom options exist, add one as a false option
        OptionGroup CustomIf = AddOptionGroup(OptionGroupType.MultipleOption, "Testing", true);
        Option opt = CustomIf.AddOption("Apply", true);
        customIfOptions.Add(opt);
        ExcludeActivation(CustomIf); // make always false
      }

      // Each gating option enables the whole configuration. The interpolation groups follow
      // Digital plus the CorrType choice, with InterpOn2 only for ErrorActual. UnitType needs
      // Frequency, Digital and CorrValue together.
      foreach (var customIfOption in customIfOptions)
      {
        customIfOption.Activates(GetOptionGroup("CalCorr"));
        customIfOption.Activates(GetOptionGroup("OutVar"), GetOptionGroup("OutputType").GetOption("Analogue"));
        customIfOption.Activates(GetOptionGroup("CorrType"), GetOptionGroup("OutputType").GetOption("Digital"));


        customIfOption.Activates(GetOptionGroup("InterpOn"), new List<Option> { GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CorrType").GetOption("CorrFactor") });
        customIfOption.Activates(GetOptionGroup("InterpOn"), new List<Option> { GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CorrType").GetOption("CorrValue") });
        customIfOption.Activates(GetOptionGroup("InterpOn"), new List<Option> { GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CorrType").GetOption("ErrorDiff") });
        customIfOption.Activates(GetOptionGroup("InterpOn"), new List<Option> { GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CorrType").GetOption("ErrorReading") });
        customIfOption.Activates(GetOptionGroup("InterpOn2"), new List<Option> { GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CorrType").GetOption("ErrorActual") });
        customIfOption.Activates(GetOptionGroup("CalValues"), GetOptionGroup("CalUnits").GetOption("Volume"));
        customIfOption.Activates(GetOptionGroup("CalValues"), GetOptionGroup("CalUnits").GetOption("Mass"));


        customIfOption.Activates(GetOptionGroup("UnitType"), new List<Option> { GetOptionGroup("CalUnits").GetOption("Frequency"), GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CorrType").GetOption("CorrValue") });
        customIfOption.Activates(GetOptionGroup("CalPoints"));
        customIfOption.Activates(GetOutput("y"));

        // Point inputs for the initial five ids. CorrValue is registered twice: once for Digital
        // with CorrValue, and once for Analogue, because analogue output takes only corrected
        // values. Every falling input adds RFFlag to its conditions.
        for (int i = 0; i < 5; i++) {
          int temp = i + 1;

          customIfOption.Activates(GetInput("CalValue" + temp));
          customIfOption.Activates(GetInput("CorrFactor" + temp), new List<Option> { GetOptionGroup("CorrType").GetOption("CorrFactor"), GetOptionGroup("OutputType").GetOption("Digital") });
          customIfOption.Activates(GetInput("CorrValue" + temp), new List<Option> { GetOptionGroup("CorrType").GetOption("CorrValue"), GetOptionGroup("OutputType").GetOption("Digital") });
          customIfOption.Activates(GetInput("CorrValue" + temp), GetOptionGroup("OutputType").GetOption("Analogue"));
          customIfOption.Activates(GetInput("ErrorValue" + temp), new List<Option> { GetOptionGroup("CorrType").GetOption("ErrorDiff"), GetOptionGroup("OutputType").GetOption("Digital") });
          customIfOption.Activates(GetInput("ActualError" + temp), new List<Option> { GetOptionGroup("CorrType").GetOption("ErrorActual"), GetOptionGroup("OutputType").GetOption("Digital") });
          customIfOption.Activates(GetInput("ReadingError" + temp), new List<Option> { GetOptionGroup("CorrType").GetOption("ErrorReading"), GetOptionGroup("OutputType").GetOption("Digital") });
          
          customIfOption.Activates(GetInput("CalValueFall" + temp), GetOptionGroup("CalPoints").GetOption("RFFlag"));
          customIfOption.Activates(GetInput("CorrFactorFall" + temp), new List<Option> { GetOptionGroup("CorrType").GetOption("CorrFactor"), GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CalPoints").GetOption("RFFlag") });
          customIfOption.Activates(GetInput("CorrValueFall" + temp), new List<Option> { GetOptionGroup("CorrType").GetOption("CorrValue"), GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CalPoints").GetOption("RFFlag") });
          customIfOption.Activates(GetInput("CorrValueFall" + temp), new List<Option> { GetOptionGroup("OutputType").GetOption("Analogue"), GetOptionGroup("CalPoints").GetOption("RFFlag") });
          customIfOption.Activates(GetInput("ErrorValueFall" + temp), new List<Option> { GetOptionGroup("CorrType").GetOption("ErrorDiff"), GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CalPoints").GetOption("RFFlag") });
          customIfOption.Activates(GetInput("ActualErrorFall" + temp), new List<Option> { GetOptionGroup("CorrType").GetOption("ErrorActual"), GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CalPoints").GetOption("RFFlag") });
          customIfOption.Activates(GetInput("ReadingErrorFall" + temp), new List<Option> { GetOptionGroup("CorrType").GetOption("ErrorReading"), GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CalPoints").GetOption("RFFlag") });
        }
      }
    }

    /// <summary>
    /// Recomputes the unit of output y and of the corrected-value inputs when OutputType, CorrType
    /// or OutVar change; it also runs at the end of UnitsOption_PropertyChanged.
    /// </summary>
    private void CheckOutputUnits_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {

      // CurrentOutputUnit must run before outputUnit is read on the next line, since that call
      // writes the field.
      GetOutput("y").OutputUnit = CurrentOutputUnit();
      GetOutput("y").Units = outputUnit;
      // The prefix also matches CorrValueFall ids, so rising and falling corrected values are
      // retyped together.
      string correctedInputIds = "CorrValue";

      // change input units based on analogue or digital option selected
      if (GetOptionGroup("OutputType").GetOption("Analogue").BoolValue)
      {
        // Analogue: corrected values are entered in the voltage or current unit that
        // CurrentOutputUnit selects from OutVar.
        var correctedInputs = AllInputs.Where(x => x.Id.StartsWith(correctedInputIds)).ToList();
        foreach (var input in correctedInputs)
        {
          GetInput(input.Id).InputUnit = CurrentOutputUnit();
          GetInput(input.Id).Units = outputUnit;
        }
      }
      else
      {
        var correctedInputs = AllInputs.Where(x => x.Id.StartsWith(correctedInputIds)).ToList();
        foreach (var input in correctedInputs)
        {
          // Digital: Frequency with a pulse UnitType gets that pulse unit. Frequency with UnitType
          // Frequency, and every other variable, falls back to the main unit.
          if (GetOptionGroup("CalUnits").GetOption("Frequency").BoolValue)
          {
            if (GetOptionGroup("UnitType").GetOption("PulsesMass").BoolValue)
            {
              GetInput(input.Id).InputUnit = new UTPulsesPerMass();
              GetInput(input.Id).Units = PulsesPerMassUnits.lb;
            }
            else if (GetOptionGroup("UnitType").GetOption("PulsesVol").BoolValue)
            {
              GetInput(input.Id).InputUnit = new UTPulsesPerVolume();
              GetInput(input.Id).Units = PulsesPerVolumeUnits.galUS;
            }
            else if (GetOptionGroup("UnitType").GetOption("MassPulses").BoolValue)
            {
              GetInput(input.Id).InputUnit = new UTMassPerPulse();
              GetInput(input.Id).Units = MassPerPulseUnits.lb;
            }
            else
            {
              GetInput(input.Id).InputUnit = CurrentMainUnitType();
              GetInput(input.Id).Units = mainUnit;
            }
          }
          else {
            GetInput(input.Id).InputUnit = CurrentMainUnitType();
            GetInput(input.Id).Units = mainUnit;
          }
        }
      }
    }

    /// <summary>
    /// Recomputes mainUnit and every unit-bearing input after CalUnits, UnitType or CalValues
    /// change. It then calls CheckOutputUnits_PropertyChanged, so the analogue output settings take
    /// precedence for corrected values.
    /// </summary>
    private void UnitsOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {

      OptionGroup CalUnits = GetOptionGroup("CalUnits");

      string mainInputId;

      // The final else is reached when Frequency is selected, giving a per-second unit.
      if (CalUnits.GetOption("Volume").BoolValue) {
        mainUnit = VolumePerTimeUnits.lpers;
        mainInputId = "Volume flow rate";
      }
      else if (CalUnits.GetOption("Mass").BoolValue) {
        mainUnit = MassPerTimeUnits.KgPers;
        mainInputId = "Mass flow rate";
      }
      else if (CalUnits.GetOption("Pressure").BoolValue) {
        mainUnit = PressureUnits.psia;
        mainInputId = "Pressure";
      }
      else if (CalUnits.GetOption("Temperature").BoolValue) {
        mainUnit = TemperatureUnits.Celcius;
        mainInputId = "Temperature";
      }
      else {
        mainUnit = PerTimeUnits.Sec;
        mainInputId = "Frequency";
      }

      Input mainInput = GetInput("x");
      mainInput.InputUnit = CurrentMainUnitType();
      mainInput.Units = mainUnit;
      // The display name of input x follows the chosen variable, e.g. "Mass flow rate".
      mainInput.Name = mainInputId;

      // The prefix also matches CalValueFall ids. With Qmax set under Volume or Mass the type is
      // UTFactor and the units become percent; otherwise they take the main unit.
      var calValueInputs = AllInputs.Where(x => x.Id.StartsWith("CalValue")).ToList();
      foreach (var input in calValueInputs) {
        GetInput(input.Id).InputUnit = CurrentMainUnitType(true);
        if (GetInput(input.Id).InputUnit.GetType() == typeof(UTFactor)) {
          GetInput(input.Id).Units = FactorUnits.PerCent;
        }
        else {
          GetInput(input.Id).Units = mainUnit;
        }
      }

      // Makes the same pulse-unit choice as CheckOutputUnits_PropertyChanged; it depends on
      // CalUnits and UnitType only, not on CorrType.
      var corrValueInputs = AllInputs.Where(x => x.Id.StartsWith("CorrValue")).ToList();
      foreach (var input in corrValueInputs) {
        if (CalUnits.GetOption("Frequency").BoolValue)
        {
          if (GetOptionGroup("UnitType").GetOption("PulsesMass").BoolValue)
          {
            GetInput(input.Id).InputUnit = new UTPulsesPerMass();
            GetInput(input.Id).Units = PulsesPerMassUnits.lb;
          }
          else if (GetOptionGroup("UnitType").GetOption("PulsesVol").BoolValue)
          {
            GetInput(input.Id).InputUnit = new UTPulsesPerVolume();
            GetInput(input.Id).Units = PulsesPerVolumeUnits.galUS;
          }
          else if (GetOptionGroup("UnitType").GetOption("MassPulses").BoolValue)
          {
            GetInput(input.Id).InputUnit = new UTMassPerPulse();
            GetInput(input.Id).Units = MassPerPulseUnits.lb;
          }
          else
          {
            GetInput(input.Id).InputUnit = CurrentMainUnitType();
            GetInput(input.Id).Units = mainUnit;
          }
        }
        else
        {
          GetInput(input.Id).InputUnit = CurrentMainUnitType();
          GetInput(input.Id).Units = mainUnit;
        }
      }

      // Error differences stay in the main unit, because CalculateCorrectionC244 adds them to the
      // raw calibration values.
      var errorValueInputs = AllInputs.Where(x => x.Id.StartsWith("ErrorValue")).ToList();
      foreach (var input in errorValueInputs) {
        GetInput(input.Id).InputUnit = CurrentMainUnitType();
        GetInput(input.Id).Units = mainUnit;
      }

      // The falling sets were already matched by the prefixes above, so this block and the next
      // two set the same units on them again.
      var calFallingValueInputs = AllInputs.Where(x => x.Id.StartsWith("CalValueFall")).ToList();
      foreach (var input in calFallingValueInputs)
      {
          GetInput(input.Id).InputUnit = CurrentMainUnitType(true);
          if (GetInput(input.Id).InputUnit.GetType() == typeof(UTFactor))
          {
            GetInput(input.Id).Units = FactorUnits.PerCent;
          }
          else
          {
            GetInput(input.Id).Units = mainUnit;
          }
        }

        var corrFallingValueInputs = AllInputs.Where(x => x.Id.StartsWith("CorrValueFall")).ToList();
        foreach (var input in corrFallingValueInputs)
        {
          if (CalUnits.GetOption("Frequency").BoolValue)
          {
            if (GetOptionGroup("UnitType").GetOption("PulsesMass").BoolValue)
            {
              GetInput(input.Id).InputUnit = new UTPulsesPerMass();
              GetInput(input.Id).Units = PulsesPerMassUnits.lb;
            }
            else if (GetOptionGroup("UnitType").GetOption("PulsesVol").BoolValue)
            {
              GetInput(input.Id).InputUnit = new UTPulsesPerVolume();
              GetInput(input.Id).Units = PulsesPerVolumeUnits.galUS;
            }
            else if (GetOptionGroup("UnitType").GetOption("MassPulses").BoolValue)
            {
              GetInput(input.Id).InputUnit = new UTMassPerPulse();
              GetInput(input.Id).Units = MassPerPulseUnits.lb;
            }
            else
            {
              GetInput(input.Id).InputUnit = CurrentMainUnitType();
              GetInput(input.Id).Units = mainUnit;
            }
          }
          else
          {
            GetInput(input.Id).InputUnit = CurrentMainUnitType();
            GetInput(input.Id).Units = mainUnit;
          }
        }

        var errorFallingValueInputs = AllInputs.Where(x => x.Id.StartsWith("ErrorValueFall")).ToList();
        foreach (var input in errorFallingValueInputs)
        {
          GetInput(input.Id).InputUnit = CurrentMainUnitType();
          GetInput(input.Id).Units = mainUnit;
        }

        // Sets output y before the call below, which assigns it the same way again and then
        // handles the corrected-value inputs.
        GetOutput("y").OutputUnit = CurrentOutputUnit();
      GetOutput("y").Units = outputUnit;
      // Called last so that, with Analogue selected, corrected-value inputs end up in voltage or
      // current units rather than the units set above.
      CheckOutputUnits_PropertyChanged(sender, e);
    }

    /// <summary>
    /// Resizes the numbered point inputs to the CalCorr DataPoints value by adding or removing ids
    /// at the top end, starting from the current count of rising CalValue inputs.
    /// </summary>
    public void NoOfDataPointsOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Counts CalValue ids without Fall, i.e. rising points only; this is 5 straight after
      // InitInputs.
      int previousNoOfInputs = Inputs.Where(x => x.Id.StartsWith("CalValue")).Where(x => !x.Id.Contains("Fall")).Count();
      // Converted through ToString and int.Parse, so a value that does not parse as an integer
      // throws FormatException.
      int newNoOfInputs = int.Parse(GetOptionGroup("CalCorr").GetOption("DataPoints").Value.ToString());

      // Going from 5 to 7 adds ids 6 and 7; going from 5 to 3 takes the else branch and removes 5,
      // then 4; an equal count does nothing.
      if (newNoOfInputs > previousNoOfInputs)
      {
        for (int i = previousNoOfInputs; i < newNoOfInputs; i++)
        {
          int temp = i + 1;

          Input input;

          // The unit type is computed twice: once as the input's type, and once to pick percent
          // units when it is UTFactor.
          input = AddInput(CalibrationValuesId, "CalValue" + temp, temp.ToString(), 1, false, CurrentMainUnitType(true), CurrentMainUnitType(true).GetType() == typeof(UTFactor) ? FactorUnits.PerCent : mainUnit);
          foreach (var customIfOption in customIfOptions)
          {
            customIfOption.Activates(input);
          }

          input = AddInput(CorrectionFactorsId, "CorrFactor" + temp, temp.ToString(), 1, false, new UTScalar(), ScalarUnits.Scalar);
          foreach (var customIfOption in customIfOptions)
          {
            // New inputs are registered through the CorrType or OutputType option, with each
            // gating option and the other options in the condition list, one registration per
            // gating option.
            GetOptionGroup("CorrType").GetOption("CorrFactor").Activates(input, new List<Option> { customIfOption, GetOptionGroup("OutputType").GetOption("Digital") });
          }

          // C# evaluates arguments left to right, so CurrentOutputUnit writes outputUnit before it
          // is passed, and the enum matches the type.
          input = AddInput(CorrectedValuesId, "CorrValue" + temp, temp.ToString(), 1, false, CurrentOutputUnit(), outputUnit);
          foreach (var customIfOption in customIfOptions)
          {
            GetOptionGroup("CorrType").GetOption("CorrValue").Activates(input, customIfOption);
            GetOptionGroup("OutputType").GetOption("Analogue").Activates(input, customIfOption);
          }

          input = AddInput(ErrorValuesId, "ErrorValue" + temp, temp.ToString(), 1, false, CurrentMainUnitType(), mainUnit);
          foreach (var customIfOption in customIfOptions)
          {
            GetOptionGroup("CorrType").GetOption("ErrorDiff").Activates(input, new List<Option> { customIfOption, GetOptionGroup("OutputType").GetOption("Digital") });
          }

          input = AddInput(ErrorActualId, "ActualError" + temp, temp.ToString(), 1, false, new UTFactor(), FactorUnits.PerCent);
          foreach (var customIfOption in customIfOptions)
          {
            GetOptionGroup("CorrType").GetOption("ErrorActual").Activates(input, new List<Option> { customIfOption, GetOptionGroup("OutputType").GetOption("Digital") });
          }

          input = AddInput(ErrorReadingId, "ReadingError" + temp, temp.ToString(), 1, false, new UTFactor(), FactorUnits.PerCent);
          foreach (var customIfOption in customIfOptions)
          {
            GetOptionGroup("CorrType").GetOption("ErrorReading").Activates(input, new List<Option> { customIfOption, GetOptionGroup("OutputType").GetOption("Digital") });
          }
          
          // The falling calibration value is gated by the custom option with RFFlag as its
          // condition, mirroring InitActivations.
          input = AddInput(FallingCalibrationValuesId, "CalValueFall" + temp.ToString(), temp.ToString(), 1, false, CurrentMainUnitType(true), CurrentMainUnitType(true).GetType() == typeof(UTFactor) ? FactorUnits.PerCent : mainUnit);
          foreach (var customIfOption in customIfOptions)
          {
            customIfOption.Activates(input, GetOptionGroup("CalPoints").GetOption("RFFlag"));
          }

          input = AddInput(FallingCorrectionFactorsId, "CorrFactorFall" + temp, temp.ToString(), 1, false, new UTScalar(), ScalarUnits.Scalar);
          foreach (var customIfOption in customIfOptions)
          {
            GetOptionGroup("CorrType").GetOption("CorrFactor").Activates(input, new List<Option> { customIfOption, GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CalPoints").GetOption("RFFlag") });
          }

          input = AddInput(FallingCorrectedValuesId, "CorrValueFall" + temp, temp.ToString(), 1, false, CurrentOutputUnit(), outputUnit);
          foreach (var customIfOption in customIfOptions)
          {
            GetOptionGroup("CorrType").GetOption("CorrValue").Activates(input, new List<Option> { customIfOption, GetOptionGroup("CalPoints").GetOption("RFFlag") });
            GetOptionGroup("OutputType").GetOption("Analogue").Activates(input, new List<Option> { customIfOption, GetOptionGroup("CalPoints").GetOption("RFFlag") });
          }

          input = AddInput(FallingErrorValuesId, "ErrorValueFall" + temp, temp.ToString(), 1, false, CurrentMainUnitType(), mainUnit);
          foreach (var customIfOption in customIfOptions)
          {
            GetOptionGroup("CorrType").GetOption("ErrorDiff").Activates(input, new List<Option> { customIfOption, GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CalPoints").GetOption("RFFlag") });
          }

          input = AddInput(FallingErrorActualId, "ActualErrorFall" + temp, temp.ToString(), 1, false, new UTFactor(), FactorUnits.PerCent);
          foreach (var customIfOption in customIfOptions)
          {
            GetOptionGroup("CorrType").GetOption("ErrorActual").Activates(input, new List<Option> { customIfOption, GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CalPoints").GetOption("RFFlag") });
          }

          input = AddInput(FallingErrorReadingId, "ReadingErrorFall" + temp, temp.ToString(), 1, false, new UTFactor(), FactorUnits.PerCent);
          foreach (var customIfOption in customIfOptions)
          {
            GetOptionGroup("CorrType").GetOption("ErrorReading").Activates(input, new List<Option> { customIfOption, GetOptionGroup("OutputType").GetOption("Digital"), GetOptionGroup("CalPoints").GetOption("RFFlag") });
          }
        }
      }
      else
      {
        // Works down from the highest id, removing all twelve inputs of one point on each pass.
        for (int i = previousNoOfInputs; i > newNoOfInputs; i--)
        {          
          RemoveInput(CalibrationValuesId, "CalValue" + (i));
          RemoveInput(CorrectionFactorsId, "CorrFactor" + (i));
          RemoveInput(CorrectedValuesId, "CorrValue" + (i));
          RemoveInput(ErrorValuesId, "ErrorValue" + (i));
          RemoveInput(ErrorActualId, "ActualError" + (i));
          RemoveInput(ErrorReadingId, "ReadingError" + (i));

          RemoveInput(FallingCalibrationValuesId, "CalValueFall" + (i));
          RemoveInput(FallingCorrectionFactorsId, "CorrFactorFall" + (i));
          RemoveInput(FallingCorrectedValuesId, "CorrValueFall" + (i));
          RemoveInput(FallingErrorValuesId, "ErrorValueFall" + (i));
          RemoveInput(FallingErrorActualId, "ActualErrorFall" + (i));
          RemoveInput(FallingErrorReadingId, "ReadingErrorFall" + (i));
        }
      }
    }

    /// <summary>
    /// Appends " (Rising)" to the six rising group names while RFFlag is on, and restores the plain
    /// names when it is off. Names are rebuilt from the constant ids every time, so repeated
    /// toggling never stacks suffixes.
    /// </summary>
    private void RisingFallingOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      string CalValueName = CalibrationValuesId;
      string CorrFactorName = CorrectionFactorsId;
      string CorrectedValuesName = CorrectedValuesId;
      string ErrorValuesName = ErrorValuesId;
      string ErrorActualName = ErrorActualId;
      string ErrorReadingName = ErrorReadingId;

      if (GetOptionGroup("CalPoints").GetOption("RFFlag").BoolValue)
      {
        CalValueName += " (Rising)";
        CorrFactorName += " (Rising)";
        CorrectedValuesName += " (Rising)";
        ErrorValuesName += " (Rising)";
        ErrorActualName += " (Rising)";
        ErrorReadingName += " (Rising)";
      }

      GetInputGroup(CalibrationValuesId).Name = CalValueName;
      GetInputGroup(CorrectionFactorsId).Name = CorrFactorName;
      GetInputGroup(CorrectedValuesId).Name = CorrectedValuesName;
      GetInputGroup(ErrorValuesId).Name = ErrorValuesName;
      GetInputGroup(ErrorActualId).Name = ErrorActualName;
      GetInputGroup(ErrorReadingId).Name = ErrorReadingName;
    }
    
    /// <summary>
    /// Returns a new unit type for the primary variable. With checkQmaxOption and Qmax set under
    /// Volume or Mass it returns UTFactor, so calibration values become fractions of maximum flow.
    /// Frequency falls through to UTPerTime.
    /// </summary>
    private UnitTypeBase CurrentMainUnitType(bool checkQmaxOption = false) {

      var CalUnits = GetOptionGroup("CalUnits");
      UnitTypeBase unitType = null;

      if (CalUnits.GetOption("Volume").BoolValue)
      {
        if (checkQmaxOption && GetOptionGroup("CalValues").GetOption("Qmax").BoolValue) {
          unitType = new UTFactor();
        }
        else {
          unitType = new UTVolumePerTime();
        }
      }
      else if (CalUnits.GetOption("Mass").BoolValue) 
      {
        if (checkQmaxOption && GetOptionGroup("CalValues").GetOption("Qmax").BoolValue) {
          unitType = new UTFactor();
        }
        else {
          unitType = new UTMassPerTime();
        }
      }
      else if (CalUnits.GetOption("Pressure").BoolValue) 
      {
        unitType = new UTPressure();
      }
      else if (CalUnits.GetOption("Temperature").BoolValue)
      {
        unitType = new UTTemperature();
      }
      else
      {
        unitType = new UTPerTime();
      }

      return unitType;
    }

    /// <summary>
    /// Returns the unit type for output y and stores the matching enum in outputUnit. Analogue
    /// gives volts or milliamps. Digital gives the main variable's type, except that Frequency with
    /// CorrType CorrValue follows UnitType, with Pulses/Volume as the final else.
    /// </summary>
    private UnitTypeBase CurrentOutputUnit() {

      var CalUnits = GetOptionGroup("CalUnits");
      UnitTypeBase unitType = null;

      if (GetOptionGroup("OutputType").GetOption("Analogue").BoolValue) {
        if (GetOptionGroup("OutVar").GetOption("Voltage").BoolValue) {
          unitType = new UTVoltage();
          outputUnit = VoltageUnits.V;
        }
        else {
          unitType = new UTCurrent();
          outputUnit = CurrentUnits.MilliAmps;
        }
      }
      else {
        if (CalUnits.GetOption("Volume").BoolValue)
        {
          unitType = new UTVolumePerTime();
          outputUnit = VolumePerTimeUnits.lpers;
        }
        else if (CalUnits.GetOption("Mass").BoolValue)
        {
          unitType = new UTMassPerTime();
          outputUnit = MassPerTimeUnits.KgPers;
        }
        else if (CalUnits.GetOption("Pressure").BoolValue)
        {
          unitType = new UTPressure();
          outputUnit = PressureUnits.psia;
        }
        else if (CalUnits.GetOption("Temperature").BoolValue)
        {
          unitType = new UTTemperature();
          outputUnit = TemperatureUnits.Celcius;
        }
        else
        {
          unitType = new UTPerTime();
          // Default for Frequency; it is replaced below only when corrected values are entered
          // directly.
          outputUnit = PerTimeUnits.Sec;

          if (GetOptionGroup("CorrType").GetOption("CorrValue").BoolValue)
          {
            if (GetOptionGroup("UnitType").GetOption("Frequency").BoolValue)
            {
              unitType = new UTPerTime();
              outputUnit = PerTimeUnits.Sec;
            }
            else if (GetOptionGroup("UnitType").GetOption("PulsesMass").BoolValue)
            {
              unitType = new UTPulsesPerMass();
              outputUnit = PulsesPerMassUnits.lb;
            }
            else if (GetOptionGroup("UnitType").GetOption("MassPulses").BoolValue)
            {
              unitType = new UTMassPerPulse();
              outputUnit = MassPerPulseUnits.lb;
            }
            else
            {
              unitType = new UTPulsesPerVolume();
              outputUnit = PulsesPerVolumeUnits.galUS;
            }
          }
          else
          {
            unitType = new UTPerTime();
            outputUnit = PerTimeUnits.Sec;
          }
        }
      }

      return unitType;
    }

    /// <summary>
    /// Gathers the primary value, the point columns and the option codes, then delegates to the
    /// static CalculateCorrectionC244.
    /// </summary>
    protected double CorrectedOutput() {

      double xMainInputValue;
      if (mainInputValue != null)
      {
        xMainInputValue = (double)mainInputValue;
      }
      else
      {
        // Without an override in mainInputValue, the reading comes from input x through the double
        // conversion of its InputUnit.
        xMainInputValue = (double)GetInput("x").InputUnit;
      }

      int corrType;
      int interopOn;
      List<double> calibrationInputs;
      List<double> correctionTypeInputs;

      GetCorrectionData(out corrType, out interopOn, out calibrationInputs, out correctionTypeInputs);

      // Qmax scaling applies only for Volume or Mass; in every other case qMaxOption stays false,
      // and CalculateCorrectionC244 ignores qMaxValue.
      bool qMaxOption = false;
      double qMaxValue = 0;

      var calUnits = GetOptionGroup("CalUnits");

      if (calUnits.GetOption("Volume").BoolValue) {
        qMaxOption = GetOptionGroup("CalValues").GetOption("Qmax").BoolValue;
        qMaxValue = (double)GetInput("MaxVolFlowRate").InputUnit;
      }
      else if (calUnits.GetOption("Mass").BoolValue)
      {
        qMaxOption = GetOptionGroup("CalValues").GetOption("Qmax").BoolValue;
        qMaxValue = (double)GetInput("MaxMassFlowRate").InputUnit;
      }

      // Converts the No extrapolation option into the integer flag that the interpolation helper
      // takes.
      int limits = 0;
      if (GetOptionGroup("CalLimits").GetOption("Limits").BoolValue) {
        limits = 1;
      }

      return CalculateCorrectionC244(xMainInputValue, calibrationInputs, correctionTypeInputs, corrType, interopOn, qMaxOption, qMaxValue, limits);
    }

    /// <summary>
    /// Chooses the rising or falling inputs, maps the option selections to numeric codes, and fills
    /// the calibration column and the matching correction column in the order the input collections
    /// return them.
    /// </summary>
    public void GetCorrectionData(out int correctionTypeOption, out int interpolateOption, out List<double> calibrationInputs, out List<double> correctionTypeInputs)
    {
      calibrationInputs = new List<double>();
      correctionTypeInputs = new List<double>();

      bool rising = true;
      string calibrationInputIds = "CalValue";
      string correctionInputIds = "CorrFactor";
      string correctedInputIds = "CorrValue";
      string errorValuesInputIds = "ErrorValue";
      string errorActualInputIds = "ActualError";
      string errorReadingInputIds = "ReadingError";

      // The falling sets are used only when RFFlag is on and the Rising input reads 0, e.g. RFFlag
      // on with Rising 0 selects CalValueFall1 to CalValueFall5.
      if (GetOptionGroup("CalPoints").GetOption("RFFlag").BoolValue && GetInput("Rising").Value == 0)
      {
        rising = false;
        calibrationInputIds = "CalValueFall";
        correctionInputIds = "CorrFactorFall";
        correctedInputIds = "CorrValueFall";
        errorValuesInputIds = "ErrorValueFall";
        errorActualInputIds = "ActualErrorFall";
        errorReadingInputIds = "ReadingErrorFall";
      }

      // The rising prefix also matches Fall ids, so the Contains("Fall") test drops them; with the
      // falling prefix every match is already a falling id.
      var calibrationInputsToUse = Inputs.Where(x => x.Id.StartsWith(calibrationInputIds)).ToList();
      foreach (var input in calibrationInputsToUse)
      {
        if (!rising || !input.Id.Contains("Fall"))
        {
          calibrationInputs.Add((double)GetInput(input.Id).InputUnit);
        }
      }

      // Digital interpolation codes: 0 absolute, 1 correction factor, 2 % error (ErrorActual
      // only). Correction codes: 0 factor, 1 corrected value, 2 error difference, 3 % error
      // actual, 4 % error reading.
      if (GetOptionGroup("OutputType").GetOption("Digital").BoolValue) {
        if (!GetOptionGroup("CorrType").GetOption("ErrorActual").BoolValue) {
          if (GetOptionGroup("InterpOn").GetOption("Absolute").BoolValue) {
            interpolateOption = 0;
          }
          else {
            interpolateOption = 1;
          }
        }
        else {
          if (GetOptionGroup("InterpOn2").GetOption("Absolute").BoolValue) {
            interpolateOption = 0;
          }
          else if (GetOptionGroup("InterpOn2").GetOption("Correction").BoolValue) {
            interpolateOption = 1;
          }
          else {
            interpolateOption = 2;
          }
        }

        if (GetOptionGroup("CorrType").GetOption("CorrFactor").BoolValue)
        {
          correctionTypeOption = 0;
        }
        else if (GetOptionGroup("CorrType").GetOption("CorrValue").BoolValue)
        {
          correctionTypeOption = 1;
        }
        else if (GetOptionGroup("CorrType").GetOption("ErrorDiff").BoolValue)
        {
          correctionTypeOption = 2;
        }
        else if (GetOptionGroup("CorrType").GetOption("ErrorActual").BoolValue)
        {
          correctionTypeOption = 3;
        }
        else
        {
          correctionTypeOption = 4;
        }

      }
      else {
        // Analogue output always uses corrected values interpolated on the absolute value; those
        // are the only correction inputs the analogue activations enable.
        correctionTypeOption = 1;
        interpolateOption = 0;
      }

      // Each case reads its chosen prefix from AllInputs with the same Fall filter, so the result
      // pairs index by index with calibrationInputs.
      switch (correctionTypeOption)
      {
        case 0:
          List<double> correctionFactorInputs = new List<double>();
          var corrFactorInputsToUse = AllInputs.Where(x => x.Id.StartsWith(correctionInputIds)).ToList();
           foreach (var input in corrFactorInputsToUse)
           {
              if (!rising || !input.Id.Contains("Fall"))
              {
                correctionFactorInputs.Add((double)GetInput(input.Id).InputUnit);
              }
            }
            correctionTypeInputs = correctionFactorInputs;
            break;
        case 1:
          List<double> correctedInputs = new List<double>();
          var correctedValueInputsToUse = AllInputs.Where(x => x.Id.StartsWith(correctedInputIds)).ToList();
          foreach (var input in correctedValueInputsToUse)
          {
            if (!rising || !input.Id.Contains("Fall"))
            {
              correctedInputs.Add((double)GetInput(input.Id).InputUnit);
            }
          }
          correctionTypeInputs = correctedInputs;
          break;
        case 2:
          List<double> errorInputs = new List<double>();
          var erorValuesInputsToUse = AllInputs.Where(x => x.Id.StartsWith(errorValuesInputIds)).ToList();
          foreach (var input in erorValuesInputsToUse)
          {
            if (!rising || !input.Id.Contains("Fall"))
            {
              errorInputs.Add((double)GetInput(input.Id).InputUnit);
            }
          }
          correctionTypeInputs = errorInputs;
          break;
        case 3:
          List<double> errorActualInputs = new List<double>();
          var errorActualInputsToUse = AllInputs.Where(x => x.Id.StartsWith(errorActualInputIds)).ToList();
          foreach (var input in errorActualInputsToUse)
          {
            if (!rising || !input.Id.Contains("Fall"))
            {
              errorActualInputs.Add((double)GetInput(input.Id).InputUnit);
            }
          }
          correctionTypeInputs = errorActualInputs;
          break;
        case 4:
          List<double> errorReadingInputs = new List<double>();
          var errorReadingInputsToUse = AllInputs.Where(x => x.Id.StartsWith(errorReadingInputIds)).ToList();
          foreach (var input in errorReadingInputsToUse)
          {
            if (!rising || !input.Id.Contains("Fall"))
            {
              errorReadingInputs.Add((double)GetInput(input.Id).InputUnit);
            }
          }
          correctionTypeInputs = errorReadingInputs;
          break;
      }
    }

    /// <summary>
    /// Builds a correction table over the calibration points and evaluates it at x with
    /// TransducerInterpolation.LinearInterpolationC244 and the limits flag. Absolute mode tabulates
    /// corrected values per point. Correction-factor mode tabulates corrected/raw ratios and
    /// multiplies the interpolated ratio by x.
    /// </summary>
    public static double CalculateCorrectionC244(double x, List<double> firstList, List<double> secondList, int corrType, int interopOn, bool qMaxOption, double qMaxValue, int limits)
    {
      double result = 0;

      // Null or empty lists return 0 instead of throwing.
      if (firstList == null || secondList == null || firstList.Count <= 0 || secondList.Count <= 0)
      {
        return 0;
      }

      // Scales the caller's firstList in place, so the list passed in holds the scaled values
      // afterwards; e.g. 0.5 with qMaxValue 10 becomes 5.
      if (qMaxOption)
      {
        for (int i = 0; i < firstList.Count; i++)
        {
          firstList[i] = firstList[i] * qMaxValue;
        }
      }

      // The loops below index firstList at secondList's positions, so secondList must not be
      // longer than firstList.
      switch (corrType)
      {
        case 0:
          // correction factors

          if (interopOn == 0) // interpolate on Raw value
          {
            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++)
            {
              // The corrected value per point is raw times factor: raw 100 with factor 1.02 gives
              // 102.
              interpolatedValues.Add(firstList[i] * secondList[i]);
            }

            result = TransducerInterpolation.LinearInterpolationC244(firstList, interpolatedValues, x, limits);
          }
          else // interpolate on correction factor
          {
            // Factors are interpolated directly and applied to x: if the helper returns 1.02 at x
            // 200, the result is 204.
            result = TransducerInterpolation.LinearInterpolationC244(firstList, secondList, x, limits) * x;
          }
          break;

        case 1:
          // correction values
          if (interopOn == 0) // interpolate on Raw value
          {
            // The table maps raw calibration values straight to corrected values.
            result = TransducerInterpolation.LinearInterpolationC244(firstList, secondList, x, limits);
          }
          else // interpolate on correction factor
          {

            List<double> correctionFactors = new List<double>();
            for (int i = 0; i < secondList.Count; i++)
            {
              // Ratio of corrected to raw, e.g. 204/200 = 1.02; a raw value of 0 gives infinity or
              // NaN under double division.
              correctionFactors.Add(secondList[i] / firstList[i]);
            }

            result = TransducerInterpolation.LinearInterpolationC244(firstList, correctionFactors, x, limits) * x;
          }
          break;

        case 2:
          // correction as error (difference)

          if (interopOn == 0) // interpolate on Raw value
          {
            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++)
            {
              // The error difference is added to the raw value: 100 with error 2 gives 102.
              interpolatedValues.Add(firstList[i] + secondList[i]);
            }

            result = TransducerInterpolation.LinearInterpolationC244(firstList, interpolatedValues, x, limits);
          }
          else // interpolate on correction factor
          {
            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++)
            {
              interpolatedValues.Add(firstList[i] + secondList[i]);
            }

            List<double> correctionFactors = new List<double>();
            for (int i = 0; i < interpolatedValues.Count; i++)
            {
              // Ratio of corrected to raw: 102/100 = 1.02.
              correctionFactors.Add(interpolatedValues[i] / firstList[i]);
            }

            result = TransducerInterpolation.LinearInterpolationC244(firstList, correctionFactors, x, limits) * x;
          }
          break;

        case 3:
          // correction as % error (actual)

          if (interopOn == 0) {
            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++) {
              // Raw divided by (1 + error): 100 with error 0.02 gives about 98.04, and an error of
              // -1 divides by zero.
              interpolatedValues.Add(firstList[i] * (1 / (1 + secondList[i])));
            }

            result = TransducerInterpolation.LinearInterpolationC244(firstList, interpolatedValues, x, limits);
          }
          else if (interopOn == 1) {
            //Correction factor

            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++) {
              interpolatedValues.Add(firstList[i] * (1 / (1 + secondList[i])));
            }

            List<double> correctionFactors = new List<double>();
            for (int i = 0; i < interpolatedValues.Count; i++) {
              // Ratio of about 98.04/100 = 0.9804, the same as 1/(1 + error).
              correctionFactors.Add(interpolatedValues[i] / firstList[i]);
            }

            result = TransducerInterpolation.LinearInterpolationC244(firstList, correctionFactors, x, limits) * x;
          }
          else {
            //Error correction

            double interpolatedError = TransducerInterpolation.LinearInterpolationC244(firstList, secondList, x, limits);

            // calculate value
            double value = 1 / (1 + interpolatedError);
            // The interpolated error is applied to x directly: x 100 with error 0.02 gives about
            // 98.04.
            result = x * value;
          }
          break;

        case 4:
          // correction as % error (reading)

          if (interopOn == 0) {
            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++) {
              // Raw times (1 + error): 100 with error 0.02 gives 102.
              interpolatedValues.Add(firstList[i] * (1 + secondList[i]));
            }

            result = TransducerInterpolation.LinearInterpolationC244(firstList, interpolatedValues, x, limits);
          }
          else {
            //Correction factor

            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++) {
              interpolatedValues.Add(firstList[i] * (1 + secondList[i]));
            }

            List<double> correctionFactors = new List<double>();
            for (int i = 0; i < interpolatedValues.Count; i++) {
              // Ratio 102/100 = 1.02, i.e. 1 + error.
              correctionFactors.Add(interpolatedValues[i] / firstList[i]);
            }

            result = TransducerInterpolation.LinearInterpolationC244(firstList, correctionFactors, x, limits) * x;
          }
          break;
      }

      return result;
    }

    /// <summary>
    /// Builds the same tables and cases as CalculateCorrectionC244 but evaluates them with
    /// TransducerInterpolation.LinearInterpolation, which takes no limits flag; it also scales
    /// firstList in place when qMaxOption is set.
    /// </summary>
    public static double CalculateCorrection(double x, List<double> firstList, List<double> secondList, int corrType, int interopOn, bool qMaxOption, double qMaxValue) // optionGroup "CorrType"
    {
      double result = 0;

      // Null or empty lists return 0, as in the C244 variant.
      if (firstList == null || secondList == null || firstList.Count <= 0 || secondList.Count <= 0)
      {
        return 0;
      }

      if (qMaxOption)
      {
        for (int i = 0; i < firstList.Count; i++)
        {
          firstList[i] = firstList[i] * qMaxValue;
        }
      }

      // Codes match CalculateCorrectionC244: 0 factor, 1 corrected value, 2 error difference, 3 %
      // error actual (interopOn 2 interpolates the error itself), 4 % error reading.
      switch (corrType)
      {
        case 0:
          // correction factors

          if (interopOn == 0) // interpolate on Raw value
          {
            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++)
            {
              interpolatedValues.Add(firstList[i] * secondList[i]);
            }

            result = TransducerInterpolation.LinearInterpolation(firstList, interpolatedValues, x);
          }
          else // interpolate on correction factor
          {
            result = TransducerInterpolation.LinearInterpolation(firstList, secondList, x) * x;
          }
          break;

        case 1:
          // correction values
          if (interopOn == 0) // interpolate on Raw value
          {
            result = TransducerInterpolation.LinearInterpolation(firstList, secondList, x);
          }
          else // interpolate on correction factor
          {
            List<double> correctionFactors = new List<double>();
            for (int i = 0; i < secondList.Count; i++)
            {
              // Ratio of corrected to raw, e.g. 204/200 = 1.02.
              correctionFactors.Add(secondList[i] / firstList[i]);
            }

            result = TransducerInterpolation.LinearInterpolation(firstList, correctionFactors, x) * x;
          }
          break;

        case 2:
          // correction as error (difference)

          if (interopOn == 0) // interpolate on Raw value
          {
            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++)
            {
              interpolatedValues.Add(firstList[i] + secondList[i]);
            }

            result = TransducerInterpolation.LinearInterpolation(firstList, interpolatedValues, x);
          }
          else // interpolate on correction factor
          {
            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++)
            {
              interpolatedValues.Add(firstList[i] + secondList[i]);
            }

            List<double> correctionFactors = new List<double>();
            for (int i = 0; i < interpolatedValues.Count; i++)
            {
              correctionFactors.Add(interpolatedValues[i] / firstList[i]);
            }

            result = TransducerInterpolation.LinearInterpolation(firstList, correctionFactors, x) * x;
          }
          break;

        case 3:
          // correction as % error (actual)

          if (interopOn == 0)
          {
            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++)
            {
              // Raw divided by (1 + error): 100 with error 0.02 gives about 98.04.
              interpolatedValues.Add(firstList[i] * (1 / (1 + secondList[i])));
            }

            result = TransducerInterpolation.LinearInterpolation(firstList, interpolatedValues, x);
          }
          else if (interopOn == 1)
          {
            //Correction factor

            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++)
            {
              interpolatedValues.Add(firstList[i] * (1 / (1 + secondList[i])));
            }

            List<double> correctionFactors = new List<double>();
            for (int i = 0; i < interpolatedValues.Count; i++)
            {
              correctionFactors.Add(interpolatedValues[i] / firstList[i]);
            }

            result = TransducerInterpolation.LinearInterpolation(firstList, correctionFactors, x) * x;
          }
          else
          {
            //Error correction

            double interpolatedError = TransducerInterpolation.LinearInterpolation(firstList, secondList, x);

            // calculate value
            double value = 1 / (1 + interpolatedError);
            result = x * value;
          }
          break;

        case 4:
          // correction as % error (reading)

          if (interopOn == 0) {
            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++) {
              // Raw times (1 + error): 100 with error 0.02 gives 102.
              interpolatedValues.Add(firstList[i] * (1 + secondList[i]));
            }

            result = TransducerInterpolation.LinearInterpolation(firstList, interpolatedValues, x);
          }
          else {
            //Correction factor

            List<double> interpolatedValues = new List<double>();

            for (int i = 0; i < secondList.Count; i++) {
              interpolatedValues.Add(firstList[i] * (1 + secondList[i]));
            }

            List<double> correctionFactors = new List<double>();
            for (int i = 0; i < interpolatedValues.Count; i++) {
              correctionFactors.Add(interpolatedValues[i] / firstList[i]);
            }

            result = TransducerInterpolation.LinearInterpolation(firstList, correctionFactors, x) * x;
          }
          break;
      }
      return result;
    }

    /// <summary>
    /// Write-only. It replaces the gating options read by InitActivations and
    /// NoOfDataPointsOption_PropertyChanged, so it affects only registrations made after the
    /// assignment.
    /// </summary>
    public List<Option> CustomIfOptions
    {
      set
      {
        customIfOptions = value;
      }
    }
  }
}
