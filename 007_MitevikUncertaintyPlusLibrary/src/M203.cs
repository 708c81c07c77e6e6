/*
 * Builds an ultrasonic-meter-with-oil-prover uncertainty model from six calculation blocks and
 * routes this module's own inputs into them. The constructor registers the blocks and deactivates
 * each block input that the module fills itself, so those values are driven from here rather than
 * entered per block. CalculateModule copies module inputs into b001 (pressure), b003 (temperature)
 * and b012 (density). It then passes their values and expanded uncertainties into b016, and b016's
 * line density, VCF and their uncertainties into b401. b401 also takes a calibration uncertainty
 * from b701, and its results become the module's outputs.
 */
namespace Mitevik.UncertaintyPlus.Library
{
	using Mitevik.Pelrevo.Calculation;
	using Mitevik.UncertaintyPlus.Model;
	using Mitevik.UnitConverter;

	/// <summary>
	/// Combines the blocks into one calculation; results come only from b401 outputs.
	/// </summary>
	public class M203 : UncertaintyCalculation
	{
		public const string CalcTitle = "Ultrasonic Meter Oil Prover";

		public const string UncertaintyCalcRef = "M203";

		private Input kfactor;

		private Input pressureInput;

		private Input temperatureInput;

		private Input densitometerPressureInput;

		private Input densitometerTempInput;

		private Input densityInput;

		private Input volumeFlowRate;

		private B001 b001 = new B001();

		private B003 b003 = new B003();

		private B012 b012 = new B012();

		private B016 b016 = new B016();

		private B701 b701 = new B701();

		private B401 b401 = new B401();

		public M203()
		{
			// Same text as CalcTitle and UncertaintyCalcRef.
			Title = "Ultrasonic Meter Oil Prover";
			UncertaintyRef = "M203";
			b401.Title = "USM with Oil Prover";
			base.Blocks.Add(b001);
			base.Blocks.Add(b003);
			base.Blocks.Add(b012);
			base.Blocks.Add(b016);
			base.Blocks.Add(b701);
			base.Blocks.Add(b401);
			// Each input switched off here is overwritten in CalculateModule, so it is hidden from
			// direct entry.
			b001.GetInput("Pressure").IsActive = false;
			b003.GetInput("Temperature").IsActive = false;
			b012.GetInput("Dens").IsActive = false;
			// Selects the volume option in b016's FRT group.
			b016.GetOptionGroup("FRT").GetOption("Volume").Value = true;
			b016.GetInput("Pd").IsActive = false;
			b016.GetInput("Td").IsActive = false;
			b401.GetInput("qv").IsActive = false;
			b001.GetInput("KFactor").IsActive = false;
			b003.GetInput("KFactor").IsActive = false;
			b016.GetInput("KFactor").IsActive = false;
			b701.GetInput("KFactor").IsActive = false;
			b401.GetInput("KFactor").IsActive = false;
			// Hooks the data routing into the base calculation.
			CalculateModuleMethod = CalculateModule;
		}

		protected override void InitOptionGroups()
		{
		}

		protected override void InitInputs()
		{
			// Defaults to 2.0 and starts inactive; CalculateModule copies it into the KFactor
			// input of b001, b003, b016, b701 and b401.
			kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, active: false, new UTScalar(), ScalarUnits.Scalar);
			volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000.0, active: true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
			pressureInput = AddInput("Inputs", "Pressure", 60.0, active: true, new UTPressureU(), PressureUUnits.bar);
			temperatureInput = AddInput("Inputs", "Temperature", 50.0, active: true, new UTTemperature(), TemperatureUnits.Celcius);
			// Pd and Td default to zero and go straight into b016's densitometer inputs.
			densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 0.0, active: true, new UTPressureU(), PressureUUnits.bar);
			densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 0.0, active: true, new UTTemperature(), TemperatureUnits.Celcius);
			densityInput = AddInput("Inputs", "Density", 800.0, active: true, new UTDensity(), DensityUnits.Kgperm3);
		}

		protected override void InitConstants()
		{
		}

		protected override void InitIntermediates()
		{
		}

		protected override void InitOutputs()
		{
			// Nine b401 outputs, grouped below into three triples of value, expanded absolute and
			// expanded relative uncertainty.
			Output val = AddOutput(b401.GetOutput("VolFlowRate"), true);
			Output val2 = AddOutput(b401.GetOutput("StdFlowRate"), true);
			Output val3 = AddOutput(b401.GetOutput("MassFlowRate"), true);
			Output val4 = AddOutput(b401.GetOutput("VolExpAbsUnc"), true);
			Output val5 = AddOutput(b401.GetOutput("StdExpAbsUnc"), true);
			Output val6 = AddOutput(b401.GetOutput("MassExpAbsUnc"), true);
			Output val7 = AddOutput(b401.GetOutput("VolExpRelUnc"), true);
			Output val8 = AddOutput(b401.GetOutput("StdExpRelUnc"), true);
			Output val9 = AddOutput(b401.GetOutput("MassExpRelUnc"), true);
			AddUncertaintyOutput("Volume flow", val, val4, val7);
			AddUncertaintyOutput("Standard volume flow", val2, val5, val8);
			AddUncertaintyOutput("Mass flow", val3, val6, val9);
		}

		protected override void InitActivations()
		{
		}

		private void CalculateModule()
		{
			b001.GetInput("KFactor").Value = kfactor.Value;
			b001.GetInput("Pressure").Units = pressureInput.Units;
			b001.GetInput("Pressure").Value = pressureInput.Value;
			b003.GetInput("KFactor").Value = kfactor.Value;
			b003.GetInput("Temperature").Units = temperatureInput.Units;
			b003.GetInput("Temperature").Value = temperatureInput.Value;
			b012.GetInput("Dens").Units = densityInput.Units;
			b012.GetInput("Dens").Value = densityInput.Value;
			b016.PressureKfactor = (double)b001.GetInput("KFactor").InputUnit;
			b016.TemperatureKfactor = (double)b003.GetInput("KFactor").InputUnit;
			// Fixed at 2.0, unlike the other coverage factors, which follow the kfactor input.
			b016.MeasuredDensityKfactor = 2.0;
			b016.GetInput("KFactor").Value = kfactor.Value;
			// Pm and Tm come from the block outputs rather than directly from the module inputs.
			b016.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
			b016.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;
			b016.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
			b016.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;
			b016.GetInput("Pd").Units = densitometerPressureInput.Units;
			b016.GetInput("Pd").Value = densitometerPressureInput.Value;
			b016.GetInput("Td").Units = densitometerTempInput.Units;
			b016.GetInput("Td").Value = densitometerTempInput.Value;
			b016.GetInput("pd").Units = b012.GetOutput("Dens").Units;
			b016.GetInput("pd").Value = b012.GetOutput("Dens").Value;
			b016.GetInput("U_pressm").Units = b001.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_pressm").Value = b001.GetOutput("ExpAbsUnc").Value;
			b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;
			b016.GetInput("U_Mden").Units = b012.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_Mden").Value = b012.GetOutput("ExpAbsUnc").Value;
			b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;
			// The densitometer pressure and temperature uncertainties reuse b001's and b003's
			// expanded uncertainties, the same values used for the line measurements.
			b016.GetInput("U_pressd").Units = b001.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_pressd").Value = b001.GetOutput("ExpAbsUnc").Value;
			b016.GetInput("U_tempd").Units = b003.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_tempd").Value = b003.GetOutput("ExpAbsUnc").Value;
			b401.VCFKfactor = (double)b016.GetInput("KFactor").InputUnit;
			b701.GetInput("KFactor").Value = kfactor.Value;
			b401.GetInput("KFactor").Value = kfactor.Value;
			b401.GetInput("qv").Value = volumeFlowRate.Value;
			b401.GetInput("qv").Units = volumeFlowRate.Units;
			// Line density, VCF and their expanded uncertainties all come from b016, so it must be
			// populated first in this method.
			b401.GetInput("Density").Value = b016.GetOutput("LineDen").Value;
			b401.GetInput("Density").Units = b016.GetOutput("LineDen").Units;
			b401.GetInput("U_Density").Value = b016.GetOutput("LineDenExpAbsUnc").Value;
			b401.GetInput("U_Density").Units = b016.GetOutput("LineDenExpAbsUnc").Units;
			b401.GetInput("VCF").Value = b016.GetOutput("VCF").Value;
			b401.GetInput("VCF").Units = b016.GetOutput("VCF").Units;
			b401.GetInput("U_VCF").Value = b016.GetOutput("VCFExpAbsUnc").Value;
			b401.GetInput("U_VCF").Units = b016.GetOutput("VCFExpAbsUnc").Units;
			// When the VolProv option in b701's Prov group is set, the prover's expanded
			// uncertainty becomes b401's Cal input; otherwise the MM expanded uncertainty is used.
			if (b701.GetOptionGroup("Prov").GetOption("VolProv").BoolValue)
			{
				b401.GetInput("Cal").Value = b701.GetOutput("ProvExpAbsUnc").Value;
				b401.GetInput("Cal").Units = b701.GetOutput("ProvExpAbsUnc").Units;
			}
			else
			{
				b401.GetInput("Cal").Value = b701.GetOutput("MMExpAbsUnc").Value;
				b401.GetInput("Cal").Units = b701.GetOutput("MMExpAbsUnc").Units;
			}
		}
	}
}
