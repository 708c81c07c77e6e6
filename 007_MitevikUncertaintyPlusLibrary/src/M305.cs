/*
 * Builds a net-oil flow uncertainty module by wiring sub-calculation blocks together. Inputs
 * entered here are copied into pressure, differential-pressure, temperature, density and water-cut
 * blocks. Their expanded uncertainties feed an orifice mass-flow block (b303, fixed to the 5167
 * standard), whose mass flow and uncertainty then feed a net-oil split block (b305). The DP
 * Transmitters option picks one, two or three b002 instances with different spans: its change
 * handler edits the Blocks list, and CalculateModule picks the instance whose uncertainty goes to
 * b303 by comparing the differential pressure with each span scaled by the switch point. Sub-block
 * inputs that this module supplies are set inactive in the constructor, and the reported results
 * are sub-block outputs re-exposed in InitOutputs.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace Mitevik.UncertaintyPlus.Library
{
  /// <summary>
  /// Net Oil Orifice Plate (ISO 5167)
  /// </summary>
  public class M305 : UncertaintyCalculation
  {
    /// <summary>
    /// Net Oil Orifice Plate (ISO 5167)
    /// </summary>
    public const string CalcTitle = "Net Oil Orifice Plate (ISO 5167)";
    /// <summary>
    /// Short reference code assigned to UncertaintyRef in the constructor.
    /// </summary>
    public const string UncertaintyCalcRef = "M305";

    #region Inputs

    /// <summary>
    /// Module-level inputs kept as fields because CalculateModule copies their values and units
    /// into several sub-blocks on every run.
    /// </summary>
    Input pressureInput;
    Input diffPressureInput;
    Input temperatureInput;
    Input kfactor;
    /// <summary>
    /// Densitometer pressure input variable
    /// </summary>
    Input densitometerPressureInput;
    /// <summary>
    /// Densitometer temperature input variable
    /// </summary>
    Input densitometerTempInput;
    /// <summary>
    /// Oil density input variable
    /// </summary>
    Input densityInput;
    /// <summary>
    /// Water cut input variable
    /// </summary>
    Input waterCutInput;

    /// <summary>
    /// Radio group "1", "2" or "3" choosing how many DP transmitters are modelled; read both by the
    /// change handler and by CalculateModule.
    /// </summary>
    OptionGroup dpTransmitterOptionGroup;

    #endregion Inputs

    #region Calculations

    /// <summary>
    /// Sub-calculations. The constructor adds all of them to Blocks except b002Mid and b002Hi,
    /// which join the list only through DPTransmitterOptionChange.
    /// </summary>
    B001 b001 = new B001();
    B002 b002Lo = new B002();
    B002 b002Mid = new B002();
    B002 b002Hi = new B002();
    B003 b003 = new B003();
    B012 b012 = new B012();
    B036 b036 = new B036();
    B303 b303 = new B303();
    B305 b305 = new B305();

    #endregion Calculations

    #region public overrides

    /// <summary>
    /// Sets the sub-block inputs that this module feeds to inactive, so each value is entered once
    /// at module level, and registers CalculateModule as the calculation delegate.
    /// </summary>
    public M305()
    {
      #region INIT

      this.Title = CalcTitle;
      this.UncertaintyRef = UncertaintyCalcRef;

      // Block order here is the initial order of Blocks. b002Lo sits at index 1 until the option
      // handler reinserts it at index 2.
      Blocks.Add(b001);
      Blocks.Add(b002Lo);
      Blocks.Add(b003);
      Blocks.Add(b012);
      Blocks.Add(b036);
      Blocks.Add(b303);
      Blocks.Add(b305);

      // Pressure, differential pressure and span reach these blocks from module inputs in
      // CalculateModule, so their own copies are hidden.
      b001.GetInput("Pressure").IsActive = false;
      b002Lo.GetInput("Pressure").IsActive = false;
      b002Lo.GetInput("DiffPressure").IsActive = false;
      b002Lo.GetInput("Span").IsActive = false;
      // Each b002 shows its span as an intermediate, since the span input itself is inactive and
      // filled from DP_Lo, DP_Mid or DP_Hi.
      b002Lo.GetIntermediate("Span").IsActive = true;

      b002Mid.GetInput("Pressure").IsActive = false;
      b002Mid.GetInput("DiffPressure").IsActive = false;
      b002Mid.GetInput("Span").IsActive = false;
      b002Mid.GetIntermediate("Span").IsActive = true;

      b002Hi.GetInput("Pressure").IsActive = false;
      b002Hi.GetInput("DiffPressure").IsActive = false;
      b002Hi.GetInput("Span").IsActive = false;
      b002Hi.GetIntermediate("Span").IsActive = true;

      // b305 gets all its values and uncertainties from module inputs and from the outputs of
      // b001, b003, b012, b036 and b303, so each of its inputs is deactivated.
      b003.GetInput("Temperature").IsActive = false;
      b012.GetInput("Dens").IsActive = false;
      b036.GetInput("WC").IsActive = false;
      b305.GetInput("Pd").IsActive = false;
      b305.GetInput("Td").IsActive = false;
      b305.GetInput("Pm").IsActive = false;
      b305.GetInput("Tm").IsActive = false;
      b305.GetInput("pd").IsActive = false;
      b305.GetInput("qm").IsActive = false;
      b305.GetInput("WC").IsActive = false;
      b305.GetInput("U_Pd").IsActive = false;
      b305.GetInput("U_Td").IsActive = false;
      b305.GetInput("U_Pm").IsActive = false;
      b305.GetInput("U_Tm").IsActive = false;
      b305.GetInput("U_pd").IsActive = false;
      b305.GetInput("U_qm").IsActive = false;
      b305.GetInput("U_WC").IsActive = false;

      #region Set KFactor input to inactive for sub-calculations

      // A single module-level coverage factor is copied into each of these blocks in
      // CalculateModule.
      b001.GetInput("KFactor").IsActive = false;
      b002Lo.GetInput("KFactor").IsActive = false;
      b002Mid.GetInput("KFactor").IsActive = false;
      b002Hi.GetInput("KFactor").IsActive = false;
      b003.GetInput("KFactor").IsActive = false;
      b036.GetInput("KFactor").IsActive = false;
      b305.GetInput("KFactor").IsActive = false;

      #endregion

      // Only mass flow results of b303 are reported; its standard volume output is hidden, and the
      // standard volume figures come from b305 instead.
      b303.GetOutput("StdFlowRate").IsActive = false;
      b303.GetInput("KFactor").IsActive = false;

      // Fixes b303 to the 5167 option and hides the choice so the user cannot change the standard.
      b303.GetOptionGroup("Standard").GetOption("5167").Value = true;
      b303.GetOptionGroup("Standard").IsActive = false;

      // b002Lo's title is set by the option handler, depending on whether it is the only
      // transmitter.
      b002Hi.Title = "Differential Pressure (Hi)";
      b002Mid.Title = "Differential Pressure (Mid)";
      #endregion INIT

      // The base class runs the module through this delegate.
      CalculateModuleMethod = CalculateModule;
    }

    protected override void InitOptionGroups()
    {
      // Radio group, so at most one of "1", "2" or "3" is true at a time; "1" is the default.
      dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters", true);
      dpTransmitterOptionGroup.AddOption("1", true, true);
      dpTransmitterOptionGroup.AddOption("2", false, true);
      dpTransmitterOptionGroup.AddOption("3", false, true);

      // Rebuilds the set of b002 blocks in Blocks whenever the group changes.
      dpTransmitterOptionGroup.PropertyChanged += DPTransmitterOptionChange;
    }

    /// <summary>
    /// Removes all three b002 instances, then reinserts only those the selected option needs,
    /// starting at index 2. Removing first keeps an instance from appearing twice after repeated
    /// changes.
    /// </summary>
    void DPTransmitterOptionChange(object sender, PropertyChangedEventArgs e)
    {

      Blocks.Remove(b002Lo);
      Blocks.Remove(b002Mid);
      Blocks.Remove(b002Hi);

      // One transmitter: b002Lo alone, with the plain title and span label.
      if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
      {
        b002Lo.Title = "Differential Pressure";
        GetInput("DP_Lo").Name = "DP Transmitter Span";
        Blocks.Insert(2, b002Lo);
      }
      else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
      {
        // Two transmitters: Lo at index 2 and Hi right after it. Mid stays out of Blocks.
        b002Lo.Title = "Differential Pressure (Lo)";
        GetInput("DP_Lo").Name = "Low DP Transmitter Span";
        Blocks.Insert(2, b002Lo);
        Blocks.Insert(3, b002Hi);
      }
      else
      {
        // Any other state, which in practice means option "3", inserts Lo, Mid and Hi at indexes
        // 2, 3 and 4 in that order.
        b002Lo.Title = "Differential Pressure (Lo)";
        GetInput("DP_Lo").Name = "Low DP Transmitter Span";
        Blocks.Insert(2, b002Lo);
        Blocks.Insert(3, b002Mid);
        Blocks.Insert(4, b002Hi);
      }
    }

    /// <summary>
    /// Create module inputs.
    /// </summary>
    protected override void InitInputs()
    {

      #region Inputs

      // Coverage factor, default 2.0, copied into each sub-block except b012 in CalculateModule.
      kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
      pressureInput = AddInput("Inputs", "Pressure", 60.0, true, new UTPressureU(), PressureUUnits.psia);
      diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 100.0, true, new UTPressureU(), PressureUUnits.inH2O);
      // The span inputs and the switch point start with false and are shown through the
      // activations in InitActivations.
      AddInput("Inputs", "DP_Lo", "DP Transmitter Span", 125.0, false, new UTPressureU(), PressureUUnits.inH2O);
      AddInput("Inputs", "DP_Mid", "Mid DP Transmitter Span", 250.0, false, new UTPressureU(), PressureUUnits.inH2O);
      AddInput("Inputs", "DP_Hi", "High DP Transmitter Span", 500.0, false, new UTPressureU(), PressureUUnits.inH2O);
      // Switch point as a percentage of a span. CalculateModule multiplies it by DP_Lo or DP_Mid
      // to find where one transmitter hands over to the next.
      AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95.0, false, new UTFactor(), FactorUnits.PerCent);
      temperatureInput = AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
      densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 60.0, true, new UTPressureU(), PressureUUnits.psia);
      densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
      // Uses the first member of DensityUnits as the default unit.
      densityInput = AddInput("Inputs", "Density", 800.0, true, new UTDensity(), default(DensityUnits));
      waterCutInput = AddInput("Inputs", "WC", "Water cut", 10.0, true, new UTFactor(), FactorUnits.PerCent);

      #endregion Inputs

    }

    /// <summary>
    /// Create module constants.
    /// </summary>
    protected override void InitConstants()
    {
    }

    /// <summary>
    /// Create module intermediates.
    /// </summary>
    protected override void InitIntermediates()
    {
    }

    /// <summary>
    /// Create module outputs.
    /// </summary>
    protected override void InitOutputs()
    {

      #region Outputs

      // Each result is a sub-block output re-exposed by the module: gross mass flow from b303, and
      // net oil and water splits from b305.
      Output outputMassFlow = AddOutput(b303.GetOutput("MassFlowRate"), true);
      Output outputMassExpAbsUnc = AddOutput(b303.GetOutput("MassExpAbsUnc"), true);
      Output outputExpRelUnc = AddOutput(b303.GetOutput("MassExpRelUnc"), true);
      Output outputMassNetOilFlowRate = AddOutput(b305.GetOutput("MassNetOilFlowRate"), true);
      Output outputMassNetOilExpAbsUnc = AddOutput(b305.GetOutput("MassNetOilExpAbsUnc"), true);
      Output outputMassNetOilExpRelUnc = AddOutput(b305.GetOutput("MassNetOilExpRelUnc"), true);
      Output outputMassWaterFlowRate = AddOutput(b305.GetOutput("MassWaterFlowRate"), true);
      Output outputMassWaterExpAbsUnc = AddOutput(b305.GetOutput("MassWaterExpAbsUnc"), true);
      Output outputMassWaterExpRelUnc = AddOutput(b305.GetOutput("MassWaterExpRelUnc"), true);
      Output outputStdNetOilFlowRate = AddOutput(b305.GetOutput("StdNetOilFlowRate"), true);
      Output outputStdNetOilExpAbsUnc = AddOutput(b305.GetOutput("StdNetOilExpAbsUnc"), true);
      Output outputStdNetOilExpRelUnc = AddOutput(b305.GetOutput("StdNetOilExpRelUnc"), true);
      Output outputStdWaterFlowRate = AddOutput(b305.GetOutput("StdWaterFlowRate"), true);
      Output outputStdWaterExpAbsUnc = AddOutput(b305.GetOutput("StdWaterExpAbsUnc"), true);
      Output outputStdWaterExpRelUnc = AddOutput(b305.GetOutput("StdWaterExpRelUnc"), true);

      // Groups each flow rate with its expanded absolute and relative uncertainty under one label,
      // giving five groups.
      AddUncertaintyOutput("Gross mass flow rate", outputMassFlow, outputMassExpAbsUnc, outputExpRelUnc);
      AddUncertaintyOutput("Mass flow rate (Net Oil)", outputMassNetOilFlowRate, outputMassNetOilExpAbsUnc, outputMassNetOilExpRelUnc);
      AddUncertaintyOutput("Mass flow rate (Water)", outputMassWaterFlowRate, outputMassWaterExpAbsUnc, outputMassWaterExpRelUnc);
      AddUncertaintyOutput("Standard volume flow rate (Net Oil)", outputStdNetOilFlowRate, outputStdNetOilExpAbsUnc, outputStdNetOilExpRelUnc);
      AddUncertaintyOutput("Standard volume flow rate (Water)", outputStdWaterFlowRate, outputStdWaterExpAbsUnc, outputStdWaterExpRelUnc);

      #endregion Outputs
    }

    /// <summary>
    /// Establish activations from options to inputs, outputs or intermediates.
    /// </summary>
    protected override void InitActivations()
    {
      // Option "1" needs only the low span. Options "2" and "3" also need the high span and the
      // switch point, and option "3" adds the mid span.
      dpTransmitterOptionGroup.GetOption("1").Activates(GetInput("DP_Lo"));
      dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Lo"));
      dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Hi"));
      dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Threshold"));
      dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Lo"));
      dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Mid"));
      dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Hi"));
      dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Threshold"));
    }
    /// <summary>
    /// Calculate method.
    /// </summary>
    void CalculateModule()
    {
      #region Set sub-calculation input values

      // Copies each module input's value, and where given its units, into the matching sub-block
      // input. The b002 instances are filled even when they are not in Blocks.
      b001.GetInput("KFactor").Value = kfactor.Value;
      b001.GetInput("Pressure").Units = pressureInput.Units;
      b001.GetInput("Pressure").Value = pressureInput.Value;

      b002Lo.GetInput("KFactor").Value = kfactor.Value;
      b002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
      b002Lo.GetInput("DiffPressure").Value = diffPressureInput.Value;
      b002Lo.GetInput("Pressure").Units = pressureInput.Units;
      b002Lo.GetInput("Pressure").Value = pressureInput.Value;
      b002Lo.GetInput("Span").Units = GetInput("DP_Lo").Units;
      b002Lo.GetInput("Span").Value = GetInput("DP_Lo").Value;

      b002Mid.GetInput("KFactor").Value = kfactor.Value;
      b002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
      b002Mid.GetInput("DiffPressure").Value = diffPressureInput.Value;
      b002Mid.GetInput("Pressure").Units = pressureInput.Units;
      b002Mid.GetInput("Pressure").Value = pressureInput.Value;
      b002Mid.GetInput("Span").Units = GetInput("DP_Mid").Units;
      b002Mid.GetInput("Span").Value = GetInput("DP_Mid").Value;

      b002Hi.GetInput("KFactor").Value = kfactor.Value;
      b002Hi.GetInput("DiffPressure").Units = diffPressureInput.Units;
      b002Hi.GetInput("DiffPressure").Value = diffPressureInput.Value;
      b002Hi.GetInput("Pressure").Units = pressureInput.Units;
      b002Hi.GetInput("Pressure").Value = pressureInput.Value;
      b002Hi.GetInput("Span").Units = GetInput("DP_Hi").Units;
      b002Hi.GetInput("Span").Value = GetInput("DP_Hi").Value;

      b003.GetInput("KFactor").Value = kfactor.Value;
      b003.GetInput("Temperature").Units = temperatureInput.Units;
      b003.GetInput("Temperature").Value = temperatureInput.Value;
      b012.GetInput("Dens").Units = densityInput.Units;
      b012.GetInput("Dens").Value = densityInput.Value;
      b036.GetInput("KFactor").Value = kfactor.Value;
      b036.GetInput("WC").Value = waterCutInput.Value;
      b036.GetInput("WC").Units = waterCutInput.Units;

      #region b303 setup to run

      // b303 takes the measured differential pressure together with the expanded uncertainty of
      // whichever DP transmitter covers that pressure.
      b303.GetInput("KFactor").Value = kfactor.Value;
      b303.GetInput("DiffPressure").Units = diffPressureInput.Units;
      b303.GetInput("DiffPressure").Value = diffPressureInput.Value; 

      // This is the correct place to calculate and set the range option to be used.
      if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
      {
        b303.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
        b303.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
      }
      else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
      {
        // With two transmitters, a pressure below DP_Lo scaled by the switch point uses the low
        // transmitter, and anything at or above it uses the high one.
        if (diffPressureInput.InputUnit < GetInput("DP_Lo").InputUnit * GetInput("DP_Threshold").InputUnit) // Less than threshold
        {
          b303.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
          b303.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
        }
        else
        {
          b303.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
          b303.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
        }
      }
      else if (diffPressureInput.InputUnit < GetInput("DP_Lo").InputUnit * GetInput("DP_Threshold").InputUnit)
      {
        b303.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
        b303.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
      }
      else if (diffPressureInput.InputUnit >= GetInput("DP_Lo").InputUnit * GetInput("DP_Threshold").InputUnit
          && diffPressureInput.InputUnit <= GetInput("DP_Mid").InputUnit * GetInput("DP_Threshold").InputUnit)
      {
        b303.GetInput("UDiffPress").Units = b002Mid.GetOutput("ExpAbsUnc").Units;
        b303.GetInput("UDiffPress").Value = b002Mid.GetOutput("ExpAbsUnc").Value;
      }
      else
      {
        b303.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
        b303.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
      }

      // The meter temperature uncertainty comes from b003 and the density uncertainty from b012,
      // each as an expanded absolute value with its units.
      b303.GetInput("Temperature").Units = temperatureInput.Units;
      b303.GetInput("Temperature").Value = temperatureInput.Value;
      b303.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
      b303.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
      b303.GetInput("Density").Value = densityInput.Value;
      b303.GetInput("Density").Units = densityInput.Units;
      b303.GetInput("UDensity").Value = b012.GetOutput("ExpAbsUnc").Value;
      b303.GetInput("UDensity").Units = b012.GetOutput("ExpAbsUnc").Units;

      #endregion

      #region b305 setup to run

      // firstTime indicates that the calculation is about to execute for the first time.
      if (firstTime)
      {
        // On the first run b305 ignores property changes while all its inputs are filled at once.
        b305.IgnorePropertyChanges = true;
      }

      b305.GetInput("KFactor").Value = kfactor.Value;
      b305.GetInput("Pd").Units = densitometerPressureInput.Units;
      b305.GetInput("Pd").Value = densitometerPressureInput.Value;
      b305.GetInput("Td").Units = densitometerTempInput.Units;
      b305.GetInput("Td").Value = densitometerTempInput.Value;
      // The meter conditions given to b305 are the module's line pressure and temperature, and its
      // density is the module's density input.
      b305.GetInput("Pm").Value = pressureInput.Value;
      b305.GetInput("Pm").Units = pressureInput.Units;
      b305.GetInput("Tm").Value = temperatureInput.Value;
      b305.GetInput("Tm").Units = temperatureInput.Units;
      b305.GetInput("pd").Value = densityInput.Value;
      b305.GetInput("pd").Units = densityInput.Units;
      // b305's mass flow and its uncertainty come from b303, so b303's results must be available
      // by the time these lines read them.
      b305.GetInput("qm").Value = b303.GetOutput("MassFlowRate").Value;
      b305.GetInput("qm").Units = b303.GetOutput("MassFlowRate").Units;
      b305.GetInput("WC").Value = waterCutInput.Value;
      b305.GetInput("WC").Units = waterCutInput.Units;
      // Densitometer and meter pressure share b001's uncertainty, and densitometer and meter
      // temperature share b003's, because one pressure block and one temperature block serve both
      // points.
      b305.GetInput("U_Pd").Value = b001.GetOutput("ExpAbsUnc").Value;
      b305.GetInput("U_Pd").Units = b001.GetOutput("ExpAbsUnc").Units;
      b305.GetInput("U_Td").Value = b003.GetOutput("ExpAbsUnc").Value;
      b305.GetInput("U_Td").Units = b003.GetOutput("ExpAbsUnc").Units;
      b305.GetInput("U_Pm").Value = b001.GetOutput("ExpAbsUnc").Value;
      b305.GetInput("U_Pm").Units = b001.GetOutput("ExpAbsUnc").Units;
      b305.GetInput("U_Tm").Value = b003.GetOutput("ExpAbsUnc").Value;
      b305.GetInput("U_Tm").Units = b003.GetOutput("ExpAbsUnc").Units;
      b305.GetInput("U_pd").Value = b012.GetOutput("ExpAbsUnc").Value;
      b305.GetInput("U_pd").Units = b012.GetOutput("ExpAbsUnc").Units;
      b305.GetInput("U_qm").Value = b303.GetOutput("MassExpAbsUnc").Value;
      b305.GetInput("U_qm").Units = b303.GetOutput("MassExpAbsUnc").Units;
      b305.GetInput("U_WC").Value = b036.GetOutput("ExpAbsUnc").Value;
      
      // IgnorePropertyChanges is switched back off after setting the inputs, but only once.
      if (firstTime)
      {
        // Re-enables b305's property-change handling and clears firstTime, so later runs set
        // b305's inputs with handling on.
        b305.IgnorePropertyChanges = false;
        firstTime = false;
      }

      // This units assignment comes after the handling is re-enabled, so on the first run it
      // happens with IgnorePropertyChanges already false.
      b305.GetInput("U_WC").Units = b036.GetOutput("ExpAbsUnc").Units;

      #endregion

      #endregion
    }

    #endregion
  }
}
