/*
 * Builds a gas ultrasonic meter uncertainty calculation with measured density by chaining six
 * blocks plus the inherited bl201 block. The constructor disables inputs that CalculateModule
 * fills itself, and it registers CalculateModule as the routine run on Calculate. On each run,
 * user pressure, temperature, density, velocity and the coverage factor go to bl001, bl003, bl012
 * and bl201. bl004's composition and its uncertainties go to both bl006 and bl008, and their
 * results feed bl201. bl201's flow outputs are re-published here as four uncertainty groups. The
 * inherited firstTime flag means only the first run fills bl201 with its property changes ignored.
 */
#region

using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

#endregion

namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	/// Class UN202.
	/// 
	/// </summary>
	/// <seealso cref="Mitevik.UncertaintyPlus.Library.MultipleMeter" />
	public class UN202 : MultipleMeter
	{
		#region Inputs

		/// <summary>
		/// The temperature input
		/// </summary>
		private Input temperatureInput;
		
		/// <summary>
		/// The kfactor
		/// </summary>
		private Input kfactor;

		/// <summary>
		/// The velocity input
		/// </summary>
		private Input velocityInput;

		/// <summary>
		/// The density input
		/// </summary>
		private Input densityInput;

		#endregion

		#region Blocks

		/// <summary>
		/// The BL001
		/// </summary>
		BL001 bl001 = new BL001();

		/// <summary>
		/// The BL003
		/// </summary>
		BL003 bl003 = new BL003();

		/// <summary>
		/// The BL012
		/// </summary>
		BL012 bl012 = new BL012();

		/// <summary>
		/// The BL004
		/// </summary>
		BL004 bl004 = new BL004();

		/// <summary>
		/// The BL006
		/// </summary>
		BL006 bl006 = new BL006_NoNeoPentane();

		/// <summary>
		/// The BL008
		/// </summary>
		BL008 bl008 = new BL008();

		#endregion

		#region Titles

		/// <summary>
		/// The calculatie title
		/// </summary>
		public const string CalcTitle = "Gas USM (Measured density)";

		/// <summary>
		/// The uncertainty calculation reference
		/// </summary>
		public const string UncertaintyCalcRef = "UN-202";

		#endregion


		#region .ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="UN202"/> class.
		/// </summary>
		public UN202()
		{
			// Title and UncertaintyRef take the public constants, so the instance labels and the
			// class constants always match.
			Title = CalcTitle;
			UncertaintyRef = UncertaintyCalcRef;

			// bl201 is not declared in this class, so it is an inherited MultipleMeter member; it
			// joins Blocks last, after the six blocks declared here.
			Blocks.Add(bl004);
			Blocks.Add(bl001);
			Blocks.Add(bl003);
			Blocks.Add(bl012);
			Blocks.Add(bl006);
			Blocks.Add(bl008);
			Blocks.Add(bl201);

			// Overrule some default settings
			bl201.GetOptionGroup("Module").GetOption("MeasuredDensity").Value = true;

			#region Disable unnecessary inputs that are defaulted to visible. These BL's are driven from module
			// These inputs are switched off because CalculateModule writes them from this module's
			// own inputs or from other blocks' outputs. For example, bl201 P and U_P come from the
			// absolute pressure and from bl001's ExpAbsUnc. If one is re-activated while its copy
			// stays in CalculateModule, a user edit to it is overwritten on every calculation.
			bl001.GetInput("Pressure").IsActive = false;

			bl003.GetInput("Temperature").IsActive = false;

			bl012.GetInput("Dens").IsActive = false;
			bl012.GetInput("Temperature").IsActive = false;
			bl012.GetInput("Pressure").IsActive = false;

			// KFactor on bl001, bl003, bl006 and bl201 is filled from the single kfactor input, so
			// one coverage factor is shared by all four blocks.
			bl001.GetInput("KFactor").IsActive = false;
			bl003.GetInput("KFactor").IsActive = false;
			bl201.GetInput("KFactor").IsActive = false;
			bl006.GetInput("KFactor").IsActive = false;

			bl201.GetInput("P").IsActive = false;
			bl201.GetInput("U_P").IsActive = false;

			bl201.GetInput("T").IsActive = false;
			bl201.GetInput("U_T").IsActive = false;

			bl201.GetInput("pl").IsActive = false;
			bl201.GetInput("U_pl").IsActive = false;

			bl201.GetInput("VCF").IsActive = false;
			bl201.GetInput("U_VCF").IsActive = false;
			bl201.GetInput("ECF").IsActive = false;
			bl201.GetInput("U_ECF").IsActive = false;

			// Hide the CalVal Option group
			// No inputs are related to these choises
			// The flags will be set in the CalculateModule to the same flags as in BL008
			bl201.GetOptionGroup("CalVal").IsActive = false;

			#endregion

			#region Peripherals default behaviour

			#region Relative PD input to UNDataSheet

			// Forwards each change of bl004's neo-Pentane input to bl006's "2-Dimethylpropane
			// (Neopentane)" input as it happens, without waiting for Calculate.
			bl004.GetInput("neo-Pentane").PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				// PropertyChanged is raised for any property, such as Units or IsActive; only
				// changes to Value are forwarded.
				if (e.PropertyName != "Value") return;

				// sender is cast to Input, which holds because the handler is attached only to
				// bl004's Input here.
				bl006.GetInput("2-Dimethylpropane (Neopentane)").Value = ((Input)sender).Value;
			};

			#endregion

			#endregion

			// Execute routine on pressing Calculate
			CalculateModuleMethod = CalculateModule;
		}

		#endregion

		#region Initialization

		/// <summary>
		/// I1s the nit inputs
		/// </summary>
		protected override void InitInputs()
		{
			// kfactor is registered before base.InitInputs and the other three inputs after it.
			// Moving these calls changes the order in which inputs are added.
			kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(),
				ScalarUnits.Scalar);

			base.InitInputs();

			// CalculateModule copies both Units and Value from these inputs, so blocks receive the
			// number together with the unit the user chose.
			temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
			temperatureInput.Description = "The temperature at which the uncertainty is estimated";

			velocityInput = AddInput("Inputs", "v", "Velocity", 30, true, new UTVelocity(), VelocityUnits.MetresPerSec);

			densityInput = AddInput("Inputs", "Density", 25, true, new UTDensity(), DensityUnits.Kgperm3);
		}

		/// <summary>
		/// I1s the nit constants
		/// </summary>
		protected override void InitConstants()
		{
		}

		/// <summary>
		/// I1s the nit intermediates
		/// </summary>
		protected override void InitIntermediates()
		{
		}

		/// <summary>
		/// I1s the nit outputs.
		/// </summary>
		protected override void InitOutputs()
		{
			// Base outputs are registered first, then bl201's outputs are added to this module by
			// lookup.
			base.InitOutputs();

			#region Output init

			// Outputs are looked up in bl201 by string name, so these names must match bl201's
			// outputs exactly. Each flow kind takes three of them: the flow amount, its absolute
			// expanded uncertainty and its relative expanded uncertainty.
			Output volAmount = AddOutput(bl201.GetOutput("VolumeFlow"), true);
			Output volAbs = AddOutput(bl201.GetOutput("ObVolExpAbs"), true);
			Output volRel = AddOutput(bl201.GetOutput("ObVolExpRel"), true);

			Output stdAmount = AddOutput(bl201.GetOutput("StdFlowRate"), true);
			Output stdAbs = AddOutput(bl201.GetOutput("StdExpAbs"), true);
			Output stdRel = AddOutput(bl201.GetOutput("StdExpRel"), true);

			Output massAmount = AddOutput(bl201.GetOutput("MassFlow"), true);
			Output massAbs = AddOutput(bl201.GetOutput("MassExpAbs"), true);
			Output massRel = AddOutput(bl201.GetOutput("MassExpRel"), true);

			Output energyAmount = AddOutput(bl201.GetOutput("EnergyFlowRate"), true);
			Output energyAbs = AddOutput(bl201.GetOutput("EnergyExpAbs"), true);
			Output energyRel = AddOutput(bl201.GetOutput("EnergyExpRel"), true);

			#endregion

			// Each call groups one amount, absolute and relative triple under a label, with the
			// arguments always in that order.
			AddUncertaintyOutput("Observed volume flow rate", volAmount, volAbs, volRel);
			AddUncertaintyOutput("Standard volume flow rate", stdAmount, stdAbs, stdRel);
			AddUncertaintyOutput("Mass flow rate", massAmount, massAbs, massRel);
			AddUncertaintyOutput("Energy flow rate", energyAmount, energyAbs, energyRel);
		}

		#endregion

		/// <summary>
		/// Calculates the module.
		/// </summary>
		private void CalculateModule()
		{
			// The base routine runs before any block input below is written.
			base.CalculateModule();

			#region BL001

			// KFactor is copied on every run, so a changed coverage factor reaches the blocks at
			// the next calculation.
			bl001.GetInput("KFactor").Value = kfactor.Value;

			// aps, absolutePressureValue, gaugePressureInput and gaugePressureValue are inherited
			// members. bl001 gets both the absolute and the gauge pressure, each with its own
			// unit.
			bl001.GetInput("Pressure").Units = this.aps.Units;
			bl001.GetInput("Pressure").Value = absolutePressureValue;

			bl001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
			bl001.GetInput("GaugePressure").Value = gaugePressureValue;

			// Copies the module's pressure unit selection into bl001's own pressureUnit field.
			bl001.pressureUnit.Units = this.pressureUnit.Units;

			#endregion

			#region BL003

			bl003.GetInput("KFactor").Value = kfactor.Value;

			// The same temperature input also feeds bl012 and bl201's T.
			bl003.GetInput("Temperature").Units = temperatureInput.Units;
			bl003.GetInput("Temperature").Value = temperatureInput.Value;

			#endregion

			#region BL012

			// The measured density enters bl012 here. bl201's pl input later reads bl012's Dens
			// output, not densityInput directly.
			bl012.GetInput("Dens").Units = densityInput.Units;
			bl012.GetInput("Dens").Value = densityInput.Value;

			bl012.GetInput("Pressure").Units = this.aps.Units;
			bl012.GetInput("Pressure").Value = absolutePressureValue;

			bl012.GetInput("Temperature").Units = temperatureInput.Units;
			bl012.GetInput("Temperature").Value = temperatureInput.Value;

			#endregion

			#region BL006

			// bl004 is queried once per run, and the same three results are passed to both bl006
			// and bl008.
			var bl004PDdivs = bl004.GetCoverageFactor();
			var bl004Inputs = bl004.GetCompositionInputs();
			var bl004UncOut = bl004.GetUncertaintyOutputs();

			bl006.PDDivArray = bl004PDdivs;

			bl006.GetInput("KFactor").Value = kfactor.Value;

			// Inputs
			bl006.GetInput("Methane").Value = bl004Inputs[0];
			// Position in bl004's composition list is tied to component name: index 0 is Methane
			// through index 21 Oxygen, 22 entries in all. A change in bl004's order would assign
			// values to the wrong components.
			bl006.GetInput("Ethane").Value = bl004Inputs[1];
			bl006.GetInput("Propane").Value = bl004Inputs[2];
			bl006.GetInput("n-Butane").Value = bl004Inputs[3];
			bl006.GetInput("i-Butane").Value = bl004Inputs[4];
			bl006.GetInput("n-Pentane").Value = bl004Inputs[5];
			bl006.GetInput("i-Pentane").Value = bl004Inputs[6];
			bl006.GetInput("neo-Pentane").Value = bl004Inputs[7];
			bl006.GetInput("n-Hexane").Value = bl004Inputs[8];
			bl006.GetInput("n-Heptane").Value = bl004Inputs[9];
			bl006.GetInput("n-Octane").Value = bl004Inputs[10];
			bl006.GetInput("n-Nonane").Value = bl004Inputs[11];
			bl006.GetInput("n-Decane").Value = bl004Inputs[12];
			bl006.GetInput("Nitrogen").Value = bl004Inputs[13];
			bl006.GetInput("CarbonDioxide").Value = bl004Inputs[14];
			bl006.GetInput("Hydrogen").Value = bl004Inputs[15];
			bl006.GetInput("Water").Value = bl004Inputs[16];
			bl006.GetInput("HydrogenSulphide").Value = bl004Inputs[17];
			bl006.GetInput("Helium").Value = bl004Inputs[18];
			bl006.GetInput("Argon").Value = bl004Inputs[19];
			bl006.GetInput("CarbonMonoxide").Value = bl004Inputs[20];
			bl006.GetInput("Oxygen").Value = bl004Inputs[21];

			// MolFactors
			bl006.GetInput("MolMethane").Value = bl004UncOut[0];
			// The uncertainty outputs follow the same index order as the composition inputs; for
			// example, index 7 is neo-Pentane in both.
			bl006.GetInput("MolEthane").Value = bl004UncOut[1];
			bl006.GetInput("MolPropane").Value = bl004UncOut[2];
			bl006.GetInput("Moln-Butane").Value = bl004UncOut[3];
			bl006.GetInput("Moli-Butane").Value = bl004UncOut[4];
			bl006.GetInput("Moln-Pentane").Value = bl004UncOut[5];
			bl006.GetInput("Moli-Pentane").Value = bl004UncOut[6];
			bl006.GetInput("Molneo-Pentane").Value = bl004UncOut[7];
			bl006.GetInput("Moln-Hexane").Value = bl004UncOut[8];
			bl006.GetInput("Moln-Heptane").Value = bl004UncOut[9];
			bl006.GetInput("Moln-Octane").Value = bl004UncOut[10];
			bl006.GetInput("Moln-Nonane").Value = bl004UncOut[11];
			bl006.GetInput("Moln-Decane").Value = bl004UncOut[12];
			bl006.GetInput("MolNitrogen").Value = bl004UncOut[13];
			bl006.GetInput("MolCarbonDioxide").Value = bl004UncOut[14];
			bl006.GetInput("MolHydrogen").Value = bl004UncOut[15];
			bl006.GetInput("MolWater").Value = bl004UncOut[16];
			bl006.GetInput("MolHydrogenSulphide").Value = bl004UncOut[17];
			bl006.GetInput("MolHelium").Value = bl004UncOut[18];
			bl006.GetInput("MolArgon").Value = bl004UncOut[19];
			bl006.GetInput("MolCarbonMonoxide").Value = bl004UncOut[20];
			bl006.GetInput("MolOxygen").Value = bl004UncOut[21];

			#endregion

			#region BL008

			// bl008 receives exactly the same composition feed as bl006, but it gets no KFactor
			// copy.
			bl008.PDDivArray = bl004PDdivs;

			// Inputs
			bl008.GetInput("Methane").Value = bl004Inputs[0];
			bl008.GetInput("Ethane").Value = bl004Inputs[1];
			bl008.GetInput("Propane").Value = bl004Inputs[2];
			bl008.GetInput("n-Butane").Value = bl004Inputs[3];
			bl008.GetInput("i-Butane").Value = bl004Inputs[4];
			bl008.GetInput("n-Pentane").Value = bl004Inputs[5];
			bl008.GetInput("i-Pentane").Value = bl004Inputs[6];
			bl008.GetInput("neo-Pentane").Value = bl004Inputs[7];
			bl008.GetInput("n-Hexane").Value = bl004Inputs[8];
			bl008.GetInput("n-Heptane").Value = bl004Inputs[9];
			bl008.GetInput("n-Octane").Value = bl004Inputs[10];
			bl008.GetInput("n-Nonane").Value = bl004Inputs[11];
			bl008.GetInput("n-Decane").Value = bl004Inputs[12];
			bl008.GetInput("Nitrogen").Value = bl004Inputs[13];
			bl008.GetInput("CarbonDioxide").Value = bl004Inputs[14];
			bl008.GetInput("Hydrogen").Value = bl004Inputs[15];
			bl008.GetInput("Water").Value = bl004Inputs[16];
			bl008.GetInput("HydrogenSulphide").Value = bl004Inputs[17];
			bl008.GetInput("Helium").Value = bl004Inputs[18];
			bl008.GetInput("Argon").Value = bl004Inputs[19];
			bl008.GetInput("CarbonMonoxide").Value = bl004Inputs[20];
			bl008.GetInput("Oxygen").Value = bl004Inputs[21];

			// MolFactors
			bl008.GetInput("MolMethane").Value = bl004UncOut[0];
			bl008.GetInput("MolEthane").Value = bl004UncOut[1];
			bl008.GetInput("MolPropane").Value = bl004UncOut[2];
			bl008.GetInput("Moln-Butane").Value = bl004UncOut[3];
			bl008.GetInput("Moli-Butane").Value = bl004UncOut[4];
			bl008.GetInput("Moln-Pentane").Value = bl004UncOut[5];
			bl008.GetInput("Moli-Pentane").Value = bl004UncOut[6];
			bl008.GetInput("Molneo-Pentane").Value = bl004UncOut[7];
			bl008.GetInput("Moln-Hexane").Value = bl004UncOut[8];
			bl008.GetInput("Moln-Heptane").Value = bl004UncOut[9];
			bl008.GetInput("Moln-Octane").Value = bl004UncOut[10];
			bl008.GetInput("Moln-Nonane").Value = bl004UncOut[11];
			bl008.GetInput("Moln-Decane").Value = bl004UncOut[12];
			bl008.GetInput("MolNitrogen").Value = bl004UncOut[13];
			bl008.GetInput("MolCarbonDioxide").Value = bl004UncOut[14];
			bl008.GetInput("MolHydrogen").Value = bl004UncOut[15];
			bl008.GetInput("MolWater").Value = bl004UncOut[16];
			bl008.GetInput("MolHydrogenSulphide").Value = bl004UncOut[17];
			bl008.GetInput("MolHelium").Value = bl004UncOut[18];
			bl008.GetInput("MolArgon").Value = bl004UncOut[19];
			bl008.GetInput("MolCarbonMonoxide").Value = bl004UncOut[20];
			bl008.GetInput("MolOxygen").Value = bl004UncOut[21];

			#endregion

			#region BL201

			#region DownHandleSetOutputs

			// bl006's standard density, with its absolute and relative expanded uncertainty,
			// becomes bl201 input, and each copy carries both value and unit.
			bl201.GetInput("StdDensity").Value = bl006.GetOutput("StdDensity").Value;
			bl201.GetInput("StdDensity").Units = bl006.GetOutput("StdDensity").Units;

			bl201.GetInput("UStdDensity").Value = bl006.GetOutput("ExpAbsStdDensity").Value;
			bl201.GetInput("UStdDensity").Units = bl006.GetOutput("ExpAbsStdDensity").Units;

			bl201.GetInput("URelativeStdDensity").Value = bl006.GetOutput("ExpRelStdDensity").Value;
			bl201.GetInput("URelativeStdDensity").Units = bl006.GetOutput("ExpRelStdDensity").Units;

			// bl201's hidden CalVal choices mirror bl008's Vol and Mass flags on every run.
			bl201.GetOptionGroup("CalVal").GetOption("Vol").Value = bl008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue;
			bl201.GetOptionGroup("CalVal").GetOption("Mass").Value = bl008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue;

			// Irregular
			if (bl008.GetOptionGroup("Calc").GetOption("API").BoolValue)
			{
				// When bl008's Calc API option is on, bl201's Vol is forced true even if bl008's
				// own Vol is false. For example, bl008 Vol=false with API=true gives bl201
				// Vol=true. This must stay after the copy above, or the copy would overwrite it.
				bl201.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
			}

			// bl008's CVvol and CVmass results and their absolute and relative uncertainties feed
			// the matching bl201 inputs.
			bl201.GetInput("CVvol").Value = bl008.GetOutput("CVvol").Value;
			bl201.GetInput("CVvol").Units = bl008.GetOutput("CVvol").Units;

			bl201.GetInput("CVmass").Value = bl008.GetOutput("CVmass").Value;
			bl201.GetInput("CVmass").Units = bl008.GetOutput("CVmass").Units;

			bl201.GetInput("UVolCal").Value = bl008.GetOutput("ExpAbsCVvol").Value;
			bl201.GetInput("UVolCal").Units = bl008.GetOutput("ExpAbsCVvol").Units;

			bl201.GetInput("UMassCal").Value = bl008.GetOutput("ExpAbsCVmass").Value;
			bl201.GetInput("UMassCal").Units = bl008.GetOutput("ExpAbsCVmass").Units;

			bl201.GetInput("UVolCal_Relative").Value = bl008.GetOutput("ExpRelCVvol").Value;
			bl201.GetInput("UVolCal_Relative").Units = bl008.GetOutput("ExpRelCVvol").Units;

			bl201.GetInput("UMassCal_Relative").Value = bl008.GetOutput("RelAbsCVmass").Value;
			bl201.GetInput("UMassCal_Relative").Units = bl008.GetOutput("RelAbsCVmass").Units;

			#endregion

			#region Meter layout handle

			// On the first run only, bl201 ignores property changes while its meter inputs are
			// filled. This covers only this section, not the density and CalVal copies above.
			if (firstTime)
			{
				bl201.IgnorePropertyChanges = true;
			}

			bl201.GetInput("KFactor").Value = kfactor.Value;

			// Velocity enters only bl201 and goes through no other block.
			bl201.GetInput("v").Units = velocityInput.Units;
			bl201.GetInput("v").Value = velocityInput.Value;

			// Down..
			bl201.GetInput("P").Units = this.aps.Units;
			bl201.GetInput("P").Value = absolutePressureValue;

			// Each measured quantity reaches bl201 with the uncertainty from the block that
			// processed it: pressure from bl001, temperature from bl003 and density from bl012.
			bl201.GetInput("U_P").Units = bl001.GetOutput("ExpAbsUnc").Units;
			bl201.GetInput("U_P").Value = bl001.GetOutput("ExpAbsUnc").Value;

			bl201.GetInput("T").Units = temperatureInput.Units;
			bl201.GetInput("T").Value = temperatureInput.Value;

			bl201.GetInput("U_T").Units = bl003.GetOutput("ExpAbsUnc").Units;
			bl201.GetInput("U_T").Value = bl003.GetOutput("ExpAbsUnc").Value;

			bl201.GetInput("pl").Units = bl012.GetOutput("Dens").Units;
			bl201.GetInput("pl").Value = bl012.GetOutput("Dens").Value;

			bl201.GetInput("U_pl").Units = bl012.GetOutput("ExpAbsUnc").Units;
			bl201.GetInput("U_pl").Value = bl012.GetOutput("ExpAbsUnc").Value;

			bl201.GetInput("U_pl_Relative").Units = bl012.GetOutput("ExpRelUnc").Units;
			bl201.GetInput("U_pl_Relative").Value = bl012.GetOutput("ExpRelUnc").Value;

			// Clearing firstTime restores normal change handling and ensures the suppression
			// happens once per instance.
			if (firstTime)
			{
				bl201.IgnorePropertyChanges = false;
				firstTime = false;
			}

			#endregion

			// Tables are refreshed only after all bl201 inputs and options are set, so they
			// reflect this run's values.
			bl201.UpdateInputTable();
			bl201.UpdateOutputTable();
			#endregion
		}
	}
}
