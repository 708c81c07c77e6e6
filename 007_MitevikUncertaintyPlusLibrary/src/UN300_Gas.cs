/*
 * Sets up and runs an orifice-plate gas flow uncertainty calculation by wiring shared module
 * inputs into a chain of sub-blocks: pressure (b001), one to three differential-pressure
 * transmitters (b002Lo/Mid/Hi), temperature (b003), and the flow block b301 whose outputs the
 * module exposes. Option-group change handlers reshape the Blocks list and toggle b301 inputs as
 * the user picks transmitter count, single or parallel streams, and correlation coefficients.
 * CalculateModule runs after the base calculation, copies pressure, DP, temperature and k values
 * into every block, then feeds b301 the expanded uncertainty of the DP transmitter whose range
 * covers the entered DP.
 */
using System;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;


namespace Mitevik.UncertaintyPlus.Library {

  public class UN300_Gas : BaseModule {

    #region Constants


    public const string CalcTitle = "Orifice Plate Gas Flow Rate";
    public const string UncertaintyCalcRef = "UN-300_Gas";


		#endregion Constants

		#region Blocks
		/// <summary>
		/// Mid and Hi DP blocks are created up front but only enter Blocks when the DP Transmitters
		/// option asks for them.
		/// </summary>
		protected BL001 b001 = new BL001();
    protected BL002 b002Lo = new BL002();
		protected BL002 b002Mid = new BL002();
		protected BL002 b002Hi = new BL002();
		protected BL003 b003 = new BL003();
    protected BL004 b004 = new BL004(); 
		protected BL301 b301 = new BL301();
    #endregion Blocks

    #region Fields

    private Input diffPressureInput;
    protected Input temperatureInput;
    protected Input kFactorInput;

		private OptionGroup dpTransmitterOptionGroup;
		protected OptionGroup stationUncOptionGroup;
		private OptionGroup correlationCoeffOptionGroup;
		private OptionGroup NMOptionGroup;

		#endregion Fields

		#region Constructors
		/// <summary>
		/// The constructor fills Blocks as b004, b001, b002Lo, b003, so the DP block sits at index
		/// 2. Later reinsertion relies on that. The block inputs disabled here are the ones
		/// CalculateModule overwrites from the module's own inputs, so they are not edited per
		/// block. A single module KFactor is pushed into every block, which is why each block's own
		/// KFactor is disabled.
		/// </summary>
		public UN300_Gas() : base() {
      Title = CalcTitle;
      UncertaintyRef = UncertaintyCalcRef;

      Blocks.Add(b004);
      Blocks.Add(b001);
      Blocks.Add(b002Lo);
      Blocks.Add(b003);

      b001.GetInput("Pressure").IsActive = false;

      // Pressure is excluded from activation on each DP block and DiffPressure is disabled,
      // because both are set from the module's absolute pressure and DP inputs.
      b002Lo.ExcludeActivation(b002Lo.GetInput("Pressure"));
			b002Lo.GetInput("DiffPressure").IsActive = false;

			b002Mid.ExcludeActivation(b002Mid.GetInput("Pressure"));
			b002Mid.GetInput("DiffPressure").IsActive = false;

			b002Hi.ExcludeActivation(b002Hi.GetInput("Pressure"));
			b002Hi.GetInput("DiffPressure").IsActive = false;

			b003.GetInput("Temperature").IsActive = false;

			b001.GetInput("KFactor").IsActive = false;
			b002Lo.GetInput("KFactor").IsActive = false;
			b002Mid.GetInput("KFactor").IsActive = false;
			b002Hi.GetInput("KFactor").IsActive = false;
			b003.GetInput("KFactor").IsActive = false;
			b301.GetInput("KFactor").IsActive = false;

			b301.GetOptionGroup("CalVal").IsActive = false;

			b002Hi.Title = "Differential Pressure (Hi)";
			b002Mid.Title = "Differential Pressure (Mid)";

			CalculateModuleMethod = CalculateModule;
    }
		#endregion Constructors

		#region Base Overrides

		/// <summary>
		/// Builds four radio groups and hooks a change handler to each. Only DP Transmitters and
		/// Station Uncertainty are passed true for the fourth argument. Correlation coefficients
		/// and meter count are made active by the ParallelStreams option in InitActivations.
		/// </summary>
		protected override void InitOptionGroups() {
			dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters", true);
			dpTransmitterOptionGroup.AddOption("1", true, true);
			dpTransmitterOptionGroup.AddOption("2", false, true);
			dpTransmitterOptionGroup.AddOption("3", false, true);
			dpTransmitterOptionGroup.PropertyChanged += DPTransmitterOptionChange;

			stationUncOptionGroup = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", true);
			stationUncOptionGroup.AddNamedOption("SingleStream", "Single stream", true, true);
			stationUncOptionGroup.AddNamedOption("ParallelStreams", "Parallel streams", false, true);
			stationUncOptionGroup.PropertyChanged += StationUncOptionChange;

			correlationCoeffOptionGroup = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Meter run correlation coefficients", false);
			correlationCoeffOptionGroup.AddNamedOption("Default", "Default", true, true);
			correlationCoeffOptionGroup.AddNamedOption("UserEntered", "User entered", false, true);
			correlationCoeffOptionGroup.PropertyChanged += CorrelationCoeffOptionChange;

			// Option ids are the digits "2" to "99", so CalculateModule can parse the selected id
			// straight into the meter count.
			NMOptionGroup = AddOptionGroup(OptionGroupType.Radio, "NMx", "Number of parallel meters", false);
			NMOptionGroup.AddNamedOption("2", "2", true, true);
			for (int i = 3; i < 100; i++) {
				NMOptionGroup.AddNamedOption($"{i}", $"{i}", false, true);
			}
			NMOptionGroup.PropertyChanged += NMOptionChange;

			base.InitOptionGroups();
		}

		private void NMOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e) { }

		/// <summary>
		/// Removes all three DP blocks and reinserts the needed ones from index 2, keeping them
		/// between b001 and b003 in transmitter order. For example, choosing "3" gives b004, b001,
		/// Lo, Mid, Hi, b003. With one transmitter the Lo block loses its "(Lo)" suffix.
		/// </summary>
		private void DPTransmitterOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			Blocks.Remove(b002Lo);
			Blocks.Remove(b002Mid);
			Blocks.Remove(b002Hi);
			if (dpTransmitterOptionGroup.GetOption("1").BoolValue) {
				b002Lo.Title = "Differential Pressure";
				Blocks.Insert(2, b002Lo);
			}
			else if (dpTransmitterOptionGroup.GetOption("2").BoolValue) {
				b002Lo.Title = "Differential Pressure (Lo)";
				Blocks.Insert(2, b002Lo);
				Blocks.Insert(3, b002Hi);
			}
			else {
				b002Lo.Title = "Differential Pressure (Lo)";
				Blocks.Insert(2, b002Lo);
				Blocks.Insert(3, b002Mid);
				Blocks.Insert(4, b002Hi);
			}
		}

		/// <summary>
		/// User-entered coefficients switch on the eight per-term inputs of b301, and Default
		/// switches them off.
		/// </summary>
		private void CorrelationCoeffOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue) {
				IsActiveTrue();
			}
			else {
				IsActiveFalse();
			}
		}

		/// <summary>
		/// Parallel streams turns on multi-meter content in the module and in b301's report. The
		/// per-term inputs are re-enabled only if user-entered coefficients are already chosen,
		/// because the correlation handler may not fire again. Single stream disables them whatever
		/// the correlation choice is.
		/// </summary>
		private void StationUncOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			if (stationUncOptionGroup.GetOption("ParallelStreams").BoolValue) {
				ShowMultipleMeterContent = true;
				b301.ShowMultipleMeterInReport = 1;
				if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue) {
					IsActiveTrue();
				}
			}
			else {
				ShowMultipleMeterContent = false;
				b301.ShowMultipleMeterInReport = 0;
				IsActiveFalse();
			}
		}

		/// <summary>
		/// IsActiveFalse and IsActiveTrue touch the same eight b301 inputs. A new per-term input
		/// must be added to both.
		/// </summary>
		private void IsActiveFalse() {
			b301.GetInput("UdisCoeff").IsActive = false;
			b301.GetInput("Uexpans").IsActive = false;
			b301.GetInput("UorificeTD").IsActive = false;
			b301.GetInput("Udiameter").IsActive = false;
			b301.GetInput("Upressure").IsActive = false;
			b301.GetInput("Udensity").IsActive = false;
			b301.GetInput("Udrift").IsActive = false;
			b301.GetInput("Ucomp").IsActive = false;
		}

		private void IsActiveTrue() {
			b301.GetInput("UdisCoeff").IsActive = true;
			b301.GetInput("Uexpans").IsActive = true;
			b301.GetInput("UorificeTD").IsActive = true;
			b301.GetInput("Udiameter").IsActive = true;
			b301.GetInput("Upressure").IsActive = true;
			b301.GetInput("Udensity").IsActive = true;
			b301.GetInput("Udrift").IsActive = true;
			b301.GetInput("Ucomp").IsActive = true;
		}

		/// <summary>
		/// KFactor is added before base.InitInputs, so it is registered ahead of the base inputs.
		/// The other inputs come after.
		/// </summary>
		protected override void InitInputs() {
			kFactorInput = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
			base.InitInputs();
			diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 100, true, new UTPressureU(), PressureUUnits.inH2O_68);
			// Switch point as a percentage of transmitter span. It is used in CalculateModule to
			// pick which DP transmitter's uncertainty reaches b301. It is not rangable.
			AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95, false, new UTFactor(), FactorUnits.PerCent);
			GetInput("DP_Threshold").IsRangable = false;
			temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
    }

    protected override void InitConstants() {
    }

    protected override void InitIntermediates() {
    }

    /// <summary>
    /// Re-exposes b301 outputs as module outputs in two sets: single-stream results, and the same
    /// nine quantities under "MultipleMeterOutputGroup" for parallel streams. Absolute flows and
    /// uncertainties are forced to per-minute units. The relative uncertainties keep b301's units.
    /// </summary>
    protected override void InitOutputs() {
			Output massFlow = AddOutput(b301.GetOutput("MassFlowRate"), true);
			Output stdFlow = AddOutput(b301.GetOutput("StdFlowRate"), true);
			Output energyFlow = AddOutput(b301.GetOutput("EnergyFlowRate"), true);
			Output massExpAbsUnc = AddOutput(b301.GetOutput("MassExpAbsUnc"), true);
			Output stdExpAbsUnc = AddOutput(b301.GetOutput("StdExpAbsUnc"), true);
			Output energyExpAbsUnc = AddOutput(b301.GetOutput("EnergyExpAbsUnc"), true);
			Output massExpRelUnc = AddOutput(b301.GetOutput("MassExpRelUnc"), true);
			Output stdExpRelUnc = AddOutput(b301.GetOutput("StdExpRelUnc"), true);
			Output energyExpRelUnc = AddOutput(b301.GetOutput("EnergyExpRelUnc"), true);

			massFlow.Units = MassPerTimeUnits.lbPermin;
			stdFlow.Units = StandardVolumePerTimeUnits.ft3permin;
			energyFlow.Units = EnergyPerTimeUnits.Btupermin;
			massExpAbsUnc.Units = MassPerTimeUnits.lbPermin;
			stdExpAbsUnc.Units = StandardVolumePerTimeUnits.ft3permin;
			energyExpAbsUnc.Units = EnergyPerTimeUnits.Btupermin;

			AddUncertaintyOutput("Mass flow", massFlow, massExpAbsUnc, massExpRelUnc);
			AddUncertaintyOutput("Standard volume flow", stdFlow, stdExpAbsUnc, stdExpRelUnc);
			AddUncertaintyOutput("Energy flow", energyFlow, energyExpAbsUnc, energyExpRelUnc);

			// The first three outputs of this group are b301's standard absolute uncertainties.
			// They play the value role in each multi-meter uncertainty row.
			Output massFlow1 = AddOutput(b301.GetOutput("MassStdAbsUncMM"), true, "MultipleMeterOutputGroup");
			Output stdFlow1 = AddOutput(b301.GetOutput("StdStdAbsUncMM"), true, "MultipleMeterOutputGroup");
			Output energyFlow1 = AddOutput(b301.GetOutput("EnergyStdAbsUncMM"), true, "MultipleMeterOutputGroup");
			Output massExpAbsUncMM = AddOutput(b301.GetOutput("MassExpAbsUncMM"), true, "MultipleMeterOutputGroup");
			Output stdExpAbsUncMM = AddOutput(b301.GetOutput("StdExpAbsUncMM"), true, "MultipleMeterOutputGroup");
			Output energyExpAbsUncMM = AddOutput(b301.GetOutput("EnergyExpAbsUncMM"), true, "MultipleMeterOutputGroup");
			Output massExpRelUncMM = AddOutput(b301.GetOutput("MassExpRelUncMM"), true, "MultipleMeterOutputGroup");
			Output stdExpRelUncMM = AddOutput(b301.GetOutput("StdExpRelUncMM"), true, "MultipleMeterOutputGroup");
			Output energyExpRelUncMM = AddOutput(b301.GetOutput("EnergyExpRelUncMM"), true, "MultipleMeterOutputGroup");

			massFlow1.Units = MassPerTimeUnits.lbPermin;
			stdFlow1.Units = StandardVolumePerTimeUnits.ft3permin;
			energyFlow1.Units = EnergyPerTimeUnits.Btupermin;
			massExpAbsUncMM.Units = MassPerTimeUnits.lbPermin;
			stdExpAbsUncMM.Units = StandardVolumePerTimeUnits.ft3permin;
			energyExpAbsUncMM.Units = EnergyPerTimeUnits.Btupermin;

			AddUncertaintyMMOutput("Mass flow", massFlow1, massExpAbsUncMM, massExpRelUncMM);
			AddUncertaintyMMOutput("Standard volume flow", stdFlow1, stdExpAbsUncMM, stdExpRelUncMM);
			AddUncertaintyMMOutput("Energy flow", energyFlow1, energyExpAbsUncMM, energyExpRelUncMM);
			
		}



    /// <summary>
    /// Pressure, GaugePressure and PressureUnits come from the base module. The absolute or gauge
    /// choice activates the matching pressure input.
    /// </summary>
    protected override void InitActivations() {
      base.InitActivations();
      GetOptionGroup("PressureUnits").GetOption("Absolute").Activates(GetInput("Pressure"));
      GetOptionGroup("PressureUnits").GetOption("Gauge").Activates(GetInput("GaugePressure"));

			// The switch point matters only when more than one transmitter exists, so options 2
			// and 3 activate it.
			dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Threshold"));
			dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Threshold"));

			stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("NMx"));
			stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("CorrelationCoeff"));
		}


		/// <summary>
		/// base.CalculateModule must run first. It supplies aps, absolutePressureValue,
		/// gaugePressureValue and pressureUnit, which are copied below. The same DP value and units
		/// go to all three DP blocks whether or not they are in Blocks.
		/// </summary>
		protected void CalculateModule() {
			base.CalculateModule();


			b001.GetInput("Pressure").Units = aps.Units;
			b001.GetInput("Pressure").Value = absolutePressureValue;
			b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
			b001.GetInput("GaugePressure").Value = gaugePressureValue;
			b001.pressureUnit.Units = pressureUnit.Units;
			b001.GetInput("KFactor").Value = kFactorInput.Value;

			b002Lo.GetInput("KFactor").Value = kFactorInput.Value;
			b002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
			b002Lo.GetInput("DiffPressure").Value = diffPressureInput.Value;
			b002Lo.GetInput("Pressure").Units = aps.Units;
			b002Lo.GetInput("Pressure").Value = absolutePressureValue;

			b002Mid.GetInput("KFactor").Value = kFactorInput.Value;
			b002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
			b002Mid.GetInput("DiffPressure").Value = diffPressureInput.Value;
			b002Mid.GetInput("Pressure").Units = aps.Units;
			b002Mid.GetInput("Pressure").Value = absolutePressureValue;

			b002Hi.GetInput("KFactor").Value = kFactorInput.Value;
			b002Hi.GetInput("DiffPressure").Units = diffPressureInput.Units;
			b002Hi.GetInput("DiffPressure").Value = diffPressureInput.Value;
			b002Hi.GetInput("Pressure").Units = aps.Units;
			b002Hi.GetInput("Pressure").Value = absolutePressureValue;

			b003.GetInput("KFactor").Value = kFactorInput.Value;
			b003.GetInput("Temperature").Units = temperatureInput.Units;
			b003.GetInput("Temperature").Value = temperatureInput.Value;

			b301.GetInput("KFactor").Value = kFactorInput.Value;
			b301.GetInput("Pressure").Units = aps.Units;
			b301.GetInput("Pressure").Value = absolutePressureValue;
			// b301 takes the pressure block's expanded absolute uncertainty, with its units, as
			// the pressure uncertainty term.
			b301.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
			b301.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
			b301.GetInput("DiffPressure").Units = diffPressureInput.Units;
			b301.GetInput("DiffPressure").Value = diffPressureInput.Value;
			// Picks the DP transmitter for b301. With two transmitters, a DP below Lo span times
			// the switch point uses Lo, otherwise Hi. With three, the Mid band runs from that Lo
			// limit up to and including Mid span times the switch point. For example, if Lo span
			// times threshold is 95 and Mid span times threshold is 190, a DP of 90 uses Lo, 150
			// uses Mid and 200 uses Hi. The comparisons use the raw InputUnit values as doubles.
			if (dpTransmitterOptionGroup.GetOption("1").BoolValue) {
				b301.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
				b301.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
			}
			else if (dpTransmitterOptionGroup.GetOption("2").BoolValue) {
				if ((double)diffPressureInput.InputUnit < (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit) {
					b301.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
					b301.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
				}
				else {
					b301.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
					b301.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
				}
			}
			else {
				if ((double)diffPressureInput.InputUnit < (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit) {
					b301.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
					b301.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
				}
				else if ((double)diffPressureInput.InputUnit >= (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit && (double)diffPressureInput.InputUnit <= (double)b002Mid.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit) {
					b301.GetInput("UDiffPress").Units = b002Mid.GetOutput("ExpAbsUnc").Units;
					b301.GetInput("UDiffPress").Value = b002Mid.GetOutput("ExpAbsUnc").Value;
				}
				else {
					b301.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
					b301.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
				}
			}

			b301.GetInput("Temperature").Units = temperatureInput.Units;
			b301.GetInput("Temperature").Value = temperatureInput.Value;
			// Temperature uncertainty comes from b003's expanded absolute uncertainty, mirroring
			// the pressure and DP wiring.
			b301.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
			b301.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

			// The selected NMx id is parsed as the number of parallel meters and passed to b301.
			double NM = 2;
			double.TryParse(NMOptionGroup.SelectedOption.Id, out NM);
			b301.GetInput("NM").Value = NM;

			// b301 has its own StationUnc and CorrelationCoeff groups. Each option is copied over
			// so b301 computes with the same selections shown at module level.
			b301.GetOptionGroup("StationUnc").GetOption("SingleStream").Value = GetOptionGroup("StationUnc").GetOption("SingleStream").BoolValue;
			b301.GetOptionGroup("StationUnc").GetOption("ParallelStreams").Value = GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue;

			b301.GetOptionGroup("CorrelationCoeff").GetOption("Default").Value = correlationCoeffOptionGroup.GetOption("Default").BoolValue;
			b301.GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").Value = correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue;
		}
		#endregion Base Overrides
	}
}
