/*
 * Wraps the single block b410. The module declares its own flow rate and density entries, the
 * constructor deactivates the matching b410 inputs, and CalculateModule copies each entry's value
 * and units across. The outputs expose b410's volume, standard volume and mass flow, each with
 * absolute and relative expanded uncertainty.
 */
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	/// Dynamic volume calculation: single turbine manual measurement entry version.
	/// </summary>
	public class M410: UncertaintyCalculation
    {
        public const string CalcTitle = "Water Turbine Meter";
        public const string UncertaintyCalcRef = "M410";

        public M410() : base()
        {
            //  Fix up attributes
            this.Title = CalcTitle;
            this.UncertaintyRef = UncertaintyCalcRef;

            //  Add all Calculation blocks
            Blocks.Add(b410);

            // Make redundant variables inactive
            b410.GetInput("KFactor").IsActive = false;
            // These inputs are deactivated because CalculateModule fills each from the module
            // input of the same name; KFactor is deactivated as well but never set here.
            b410.GetInput("qv").IsActive = false;
            b410.GetInput("qvMax").IsActive = false;
            b410.GetInput("Density").IsActive = false;
            b410.GetInput("U_Density").IsActive = false;
            b410.GetInput("StdDensity").IsActive = false;
            b410.GetInput("U_StdDensity").IsActive = false;
           

            //  Add calculation method overrides
            this.CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
        }

        /// <summary>
        /// Only the two flow inputs are held in fields, while the four density inputs are looked up
        /// by name in CalculateModule.
        /// </summary>
        private Input volumeFlowRate;
        private Input maxVolumeFlowRate;

        private B410 b410 = new B410();

        protected override void InitInputs()
        {
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true,
               new UTVolumePerTime(),
               VolumePerTimeUnits.m3perhr);

            maxVolumeFlowRate = AddInput("Inputs", "qvMax", "Max volume flow rate", 1000, true,
               new UTVolumePerTime(),
               VolumePerTimeUnits.m3perhr);

            // Because these density inputs are not stored, their names here must match the
            // GetInput lookups in CalculateModule exactly.
            AddInput("Inputs", "Density", 997.68, true,
               new UTDensity(), DensityUnits.Kgperm3).Description ="";

            // U_Density and U_StdDensity are absolute expanded uncertainties, declared in the same
            // density units as the values they accompany.
            AddInput("Inputs", "U_Density", "Uncertainty in line density", 1, true,
              new UTDensity(), DensityUnits.Kgperm3).Description ="Combined expanded uncertainty in line density (absolute)";

            AddInput("Inputs", "StdDensity", "Standard density", 1000, true,
               new UTStandardDensity(), StandardDensityUnits.Kgperm3).Description ="";

            AddInput("Inputs", "U_StdDensity", "Uncertainty in standard density", 1, true,
               new UTStandardDensity(), StandardDensityUnits.Kgperm3).Description ="Combined expanded uncertainty in standard density (absolute)";

        }

        protected override void InitConstants()
        {

        }

        protected override void InitIntermediates()
        {

        }

        protected override void InitOutputs()
        {
            // Each of the nine b410 outputs is registered once, under a heading for flow rate,
            // absolute or relative uncertainty.
            Output qvO = AddOutput(b410.GetOutput("VolFlowRate"), true, "Flow Rate");
            Output qsO = AddOutput(b410.GetOutput("StdFlowRate"), true, "Flow Rate");
            Output qmO = AddOutput(b410.GetOutput("MassFlowRate"), true, "Flow Rate");

            Output absV = AddOutput(b410.GetOutput("VolExpAbsUnc"), true, "Absolute Uncertainty (k=2)");
            Output absS = AddOutput(b410.GetOutput("StdExpAbsUnc"), true, "Absolute Uncertainty (k=2)");
            Output absM = AddOutput(b410.GetOutput("MassExpAbsUnc"), true, "Absolute Uncertainty (k=2)");

            Output relV = AddOutput(b410.GetOutput("VolExpRelUnc"), true, "Relative Uncertainty (k=2)");
            Output relS = AddOutput(b410.GetOutput("StdExpRelUnc"), true, "Relative Uncertainty (k=2)");
            Output relM = AddOutput(b410.GetOutput("MassExpRelUnc"), true, "Relative Uncertainty (k=2)");


            // Each group pairs one flow basis with its absolute and relative uncertainty, so each
            // triple must come from matching b410 outputs.
            AddUncertaintyOutput("Volume flow", qvO, absV, relV);
            AddUncertaintyOutput("Standard volume flow", qsO, absS, relS);
            AddUncertaintyOutput("Mass flow", qmO, absM, relM);
        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Copies every module entry into the b410 input of the same name, value and units
        /// together, and does no computing itself.
        /// </summary>
        private void CalculateModule()
        {

            // Set inputs and units for b410      
            b410.GetInput("qv").Value = volumeFlowRate.Value;
            b410.GetInput("qv").Units = volumeFlowRate.Units;
            b410.GetInput("qvMax").Value = maxVolumeFlowRate.Value;
            b410.GetInput("qvMax").Units = maxVolumeFlowRate.Units;

            //Set input to be compatible with line density
            b410.GetInput("Density").Value = GetInput("Density").Value;
            b410.GetInput("Density").Units = GetInput("Density").Units;
            b410.GetInput("U_Density").Value = GetInput("U_Density").Value;
            b410.GetInput("U_Density").Units = GetInput("U_Density").Units;
            b410.GetInput("StdDensity").Value = GetInput("StdDensity").Value;
            b410.GetInput("StdDensity").Units = GetInput("StdDensity").Units;
            b410.GetInput("U_StdDensity").Value = GetInput("U_StdDensity").Value;
            b410.GetInput("U_StdDensity").Units = GetInput("U_StdDensity").Units;
        }
    }
}
