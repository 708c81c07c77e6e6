/*
 * Builds an oil vortex meter uncertainty calculation by chaining five child blocks. The
 * constructor registers the blocks, sets b016's FRT option group to Volume, switches off the child
 * inputs that this class feeds itself, and hooks CalculateModule into the base class.
 * CalculateModule copies the user's values into b001, b003 and b012, then passes their outputs and
 * expanded uncertainties into b016, then passes b016's line density, VCF and their uncertainties
 * into b804. InitOutputs shows only b804's flow rates and uncertainties, as value, absolute and
 * relative triples.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;


    /// <summary>
    /// Class of the Oil Vortex Meter uncertainty calculation.
    /// </summary>
    public class M804 : UncertaintyCalculation
    {
		#region Constants
		/// <summary>
		/// The title of the uncertainty calculation
		/// </summary>
		public const string CalcTitle = "Oil Vortex Meter";

		/// <summary>
		/// The reference of the uncertainty calculation
		/// </summary>
		public const string UncertaintyCalcRef = "M804";
		#endregion

		#region Children
		/// <summary>
		/// C# runs field initializers before the base constructor, so these blocks already exist if
		/// the base class calls the Init overrides while it is being constructed.
		/// </summary>
		private B001 b001 = new B001();
		private B003 b003 = new B003();
		private B012 b012 = new B012();
		private B016 b016 = new B016();
		private B804 b804 = new B804();
		#endregion

		#region Members
		/// <summary>
		/// Set by InitInputs from AddInput's return values and read in CalculateModule; they stay
		/// null until InitInputs has run.
		/// </summary>
		private Input kfactor;
		private Input pressureInput;
		private Input temperatureInput;
		private Input densitometerPressureInput;
		private Input densitometerTempInput;
		private Input densityInput;
		private Input flowVelocity;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="M804" /> class.
		/// </summary>
		public M804() : base()
        {
			this.Title = CalcTitle;
			this.UncertaintyRef = UncertaintyCalcRef;

			#region uncertainty calculation setup

			Blocks.Add(b001);
			Blocks.Add(b003);
			Blocks.Add(b012);
			Blocks.Add(b016);
			Blocks.Add(b804);

			// These child inputs are switched off because CalculateModule writes them, either from
			// this class's own inputs or from another block's outputs.
			b001.GetInput("Pressure").IsActive = false;
			b003.GetInput("Temperature").IsActive = false;
			b012.GetInput("Dens").IsActive = false;
			// Selects the Volume option in b016's FRT option group.
			b016.GetOptionGroup("FRT").GetOption("Volume").Value = true;
			b016.GetInput("Pd").IsActive = false;
			b016.GetInput("Td").IsActive = false;
			b804.GetInput("Velocity").IsActive = false;
			b001.GetInput("KFactor").IsActive = false;
			b003.GetInput("KFactor").IsActive = false;
			b016.GetInput("KFactor").IsActive = false;
			b804.GetInput("KFactor").IsActive = false;
			b804.GetInput("Density").IsActive = false;
			b804.GetInput("U_Density").IsActive = false;
			b804.GetInput("OilVCF").IsActive = false;
			b804.GetInput("U_OilVCF").IsActive = false;

			// The base class calls this delegate to push current values into the child blocks.
			CalculateModuleMethod = CalculateModule;
			#endregion
        }

		#region initialize methods
		/// <summary>
		/// Initialize the activation parameters.
		/// </summary>
		protected override void InitActivations()
		{
		}

		/// <summary>
		/// Initialize the constant parameters.
		/// </summary>
		protected override void InitConstants()
		{
		}

		/// <summary>
		/// Initialize the input parameters.
		/// </summary>
		protected override void InitInputs()
		{
			// One coverage factor, default 2, is copied into the KFactor inputs of b001, b003,
			// b016 and b804.
			kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
			// Although named "qv", this is the flow velocity, and it is copied into b804's
			// Velocity input.
			flowVelocity = AddInput("Inputs", "qv", "Flow velocity", 30, true, new UTVelocity(), VelocityUnits.MetresPerSec);
			flowVelocity.Description = "The flow velocity at which the uncertainty is estimated";

			pressureInput = AddInput("Inputs", "Pressure", 60, true, new UTPressureU(), PressureUUnits.bar);
			pressureInput.Description = "The pressure at which the uncertainty is estimated";

			temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
			temperatureInput.Description = "The temperature at which the uncertainty is estimated";

			// The densitometer conditions default to 0 bar and 0 °C and go straight to b016's Pd
			// and Td.
			densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 0, true, new UTPressureU(), PressureUUnits.bar);
			densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);

			// The density reaches b016 only through b012: it is copied into b012's Dens input, and
			// b012's Dens output becomes b016's pd.
			densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
			densityInput.Description = "The density at which the uncertainty is estimated";
		}

		/// <summary>
		/// Initializes the intermediate parameters.
		/// </summary>
		protected override void InitIntermediates()
		{
		}

		/// <summary>
		/// Initializes the option group parameters.
		/// </summary>
		protected override void InitOptionGroups()
		{
		}

		/// <summary>
		/// Initialize the output parameters.
		/// </summary>
		protected override void InitOutputs()
		{
			// Every output comes from b804, so results from the other blocks appear only through
			// what b804 computes from them.
			Output qv = AddOutput(b804.GetOutput("VolFlowRate"), true);
			Output qsv = AddOutput(b804.GetOutput("StdFlowRate"), true);
			Output qm = AddOutput(b804.GetOutput("MassFlowRate"), true);

			Output qvU = AddOutput(b804.GetOutput("VolExpAbsUnc"), true);
			Output qsvU = AddOutput(b804.GetOutput("StdExpAbsUnc"), true);
			Output qmU = AddOutput(b804.GetOutput("MassExpAbsUnc"), true);

			Output qvUR = AddOutput(b804.GetOutput("VolExpRelUnc"), true);
			Output qsvUR = AddOutput(b804.GetOutput("StdExpRelUnc"), true);
			Output qmUR = AddOutput(b804.GetOutput("MassExpRelUnc"), true);

			// Each group pairs a flow rate with its expanded absolute and relative uncertainty.
			AddUncertaintyOutput("Volume flow", qv, qvU, qvUR);
			AddUncertaintyOutput("Standard volume flow", qsv, qsvU, qsvUR);
			AddUncertaintyOutput("Mass flow", qm, qmU, qmUR);
		}
		#endregion

		/// <summary>
		/// Passes the inputs on to the child blocks.
		/// </summary>
		private void CalculateModule()
		{
			b001.GetInput("KFactor").Value = kfactor.Value;
			// Units are copied together with each value so the child block reads the number in the
			// user's chosen unit.
			b001.GetInput("Pressure").Units = pressureInput.Units;
			b001.GetInput("Pressure").Value = pressureInput.Value;
			b003.GetInput("KFactor").Value = kfactor.Value;
			b003.GetInput("Temperature").Units = temperatureInput.Units;
			b003.GetInput("Temperature").Value = temperatureInput.Value;
			b012.GetInput("Dens").Units = densityInput.Units;
			b012.GetInput("Dens").Value = densityInput.Value;

			//Oil VCF
			b016.PressureKfactor = (double)b001.GetInput("KFactor").InputUnit;
			b016.TemperatureKfactor = (double)b003.GetInput("KFactor").InputUnit;
			// The measured-density factor is fixed at 2 and is not read from b012 or from kfactor.
			b016.MeasuredDensityKfactor = 2;
			b016.GetInput("KFactor").Value = kfactor.Value;
			// Pm and Tm come from the outputs of b001 and b003, not directly from the user's
			// pressure and temperature inputs.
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
			// The densitometer pressure and temperature uncertainties reuse the same b001 and b003
			// expanded uncertainties that feed the metering-condition terms.
			b016.GetInput("U_pressd").Units = b001.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_pressd").Value = b001.GetOutput("ExpAbsUnc").Value;
			b016.GetInput("U_tempd").Units = b003.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_tempd").Value = b003.GetOutput("ExpAbsUnc").Value;

			//Vortex meter
			b804.OilVCFKFactor = (double)b016.GetInput("KFactor").InputUnit;
			b804.GetInput("KFactor").Value = kfactor.Value;
			b804.GetInput("Velocity").Value = flowVelocity.Value;
			b804.GetInput("Velocity").Units = flowVelocity.Units;
			// b804's Density, OilVCF and their uncertainties are the inputs switched off in the
			// constructor, and here they are filled from b016's outputs together with their units.
			b804.GetInput("Density").Value = b016.GetOutput("LineDen").Value;
			b804.GetInput("Density").Units = b016.GetOutput("LineDen").Units;
			b804.GetInput("U_Density").Value = b016.GetOutput("LineDenExpAbsUnc").Value;
			b804.GetInput("U_Density").Units = b016.GetOutput("LineDenExpAbsUnc").Units;
			b804.GetInput("OilVCF").Value = b016.GetOutput("VCF").Value;
			b804.GetInput("OilVCF").Units = b016.GetOutput("VCF").Units;
			b804.GetInput("U_OilVCF").Value = b016.GetOutput("VCFExpAbsUnc").Value;
			b804.GetInput("U_OilVCF").Units = b016.GetOutput("VCFExpAbsUnc").Units;
		}
	}
}
