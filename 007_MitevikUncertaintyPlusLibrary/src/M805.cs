namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;


    /// <summary>
    /// Class of the Water Electromagnetic Flow Meter uncertainty calculation.
    /// </summary>
    public class M805 : UncertaintyCalculation
    {
		#region Constants
		/// <summary>
		/// The title of the uncertainty calculation
		/// </summary>
		public const string CalcTitle = "Water Electromagnetic Flow Meter";

		/// <summary>
		/// The reference of the uncertainty calculation
		/// </summary>
		public const string UncertaintyCalcRef = "M805";
		#endregion

		#region Children
		/// <summary>
		/// This module wraps one child block; it adds no calculation of its own.
		/// </summary>
		private B805 b805 = new B805();
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="M805" /> class.
		/// </summary>
		public M805() : base()
        {
			this.Title = CalcTitle;
			this.UncertaintyRef = UncertaintyCalcRef;

			#region uncertainty calculation setup

			Blocks.Add(b805);

			// These child inputs are switched off because the module inputs of the same names
			// supply them in CalculateModule.
			b805.GetInput("Velocity").IsActive = false;
			b805.GetInput("WaterDensity").IsActive = false;
			b805.GetInput("U_WaterDensity").IsActive = false;

			CalculateModuleMethod = CalculateModule;
			#endregion
        }

		#region Initialize methods

		/// <summary>
		/// Initializes the option group parameters.
		/// </summary>
		protected override void InitOptionGroups()
		{
		}

		/// <summary>
		/// Initialize the input parameters.
		/// </summary>
		protected override void InitInputs()
		{
			// The inputs are created without kept fields and are looked up again by name in
			// CalculateModule, so each name here must match the string used there.
			AddInput("Inputs", "Velocity", "Flow velocity", 30, true, new UTVelocity(), VelocityUnits.MetresPerSec);
			AddInput("Inputs", "WaterDensity", "Water density", 1000, true, new UTDensity(), DensityUnits.Kgperm3);
			// The density uncertainty defaults to 1 kg/m3 on a 1000 kg/m3 default density, which
			// is 0.1 %.
			AddInput("Inputs", "U_WaterDensity", "Uncertainty in water density", 1, true, new UTDensity(), DensityUnits.Kgperm3);
		}

		/// <summary>
		/// Initialize the constant parameters.
		/// </summary>
		protected override void InitConstants()
		{
		}

		/// <summary>
		/// Initializes the intermediate parameters.
		/// </summary>
		protected override void InitIntermediates()
		{
		}

		/// <summary>
		/// Initialize the output parameters.
		/// </summary>
		protected override void InitOutputs()
		{
			// No standard volume output is defined on the child here; the volume flow outputs are
			// shown under the standard volume label.
			Output qv = AddOutput(b805.GetOutput("VolFlowRate"), true);
			Output qvU = AddOutput(b805.GetOutput("VolExpAbsUnc"), true);
			Output qvUR = AddOutput(b805.GetOutput("VolExpRelUnc"), true);

			Output qm = AddOutput(b805.GetOutput("MassFlowRate"), true);
			Output qmU = AddOutput(b805.GetOutput("MassExpAbsUnc"), true);
			Output qmUR = AddOutput(b805.GetOutput("MassExpRelUnc"), true);

			AddUncertaintyOutput("Standard volume flow rate", qv, qvU, qvUR);
			AddUncertaintyOutput("Mass flow rate", qm, qmU, qmUR);
		}

		/// <summary>
		/// Initialize the activation parameters.
		/// </summary>
		protected override void InitActivations()
		{
		}
		#endregion


		/// <summary>
		/// Passes the inputs on to the child block.
		/// </summary>
		private void CalculateModule()
		{
			// Value and units are both copied, so the child reads the value in the unit the user
			// picked instead of its own default unit.
			b805.GetInput("Velocity").Value = GetInput("Velocity").Value;
			b805.GetInput("Velocity").Units = GetInput("Velocity").Units;
			b805.GetInput("WaterDensity").Value = GetInput("WaterDensity").Value;
			b805.GetInput("WaterDensity").Units = GetInput("WaterDensity").Units;
			b805.GetInput("U_WaterDensity").Value = GetInput("U_WaterDensity").Value;
			b805.GetInput("U_WaterDensity").Units = GetInput("U_WaterDensity").Units;
		}
	}
}
