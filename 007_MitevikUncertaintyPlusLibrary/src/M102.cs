using Newtonsoft.Json;

using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    //
    // Uncertainty Calculation [M102]: Liquid Coriolis Meter.
    //
    public class M102 : UncertaintyCalculation
    {
        //
        // Aliases.
        //
        public const string CalcTitle        = "Liquid Coriolis Meter";
        public const string UncertaintyCalcRef = "M102";

        /// <summary>
        /// Constructor.
        /// </summary>
        public M102()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Create blocks.
            Blocks.Add(b102);

            // Set default block parameter activation.
            b102.GetInput("KFactor").IsActive = false;
            b102.GetInput("qm").IsActive = false;
            b102.GetInput("P").IsActive = false;
            b102.GetInput("pb").IsActive = false;
            b102.GetInput("U_ps").IsActive = false;

            //
            // Create the calculation module.
            //
            this.CalculateModuleMethod = CalculateModule;
        }

        /// <summary>
        /// Initialize option groups.
        /// </summary>
        protected override void InitOptionGroups()
        {
        }

        /// <summary>
        /// Initialize inputs.
        /// </summary>
        protected override void InitInputs()
        {
            // The coverage factor defaults to 2 and is passed straight to the block's KFactor, so
            // it scales the expanded uncertainties reported below.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)",
                2, false,
                new UTScalar(), (int) ScalarUnits.Scalar);
            AddInput("Inputs", "qm", "Mass flow rate",
                5000, true,
                new UTMassPerTime(), (int) MassPerTimeUnits.KgPermin);
            AddInput("Inputs", "P", "Pressure",
                50, true,
                new UTPressureU(), (int) PressureUUnits.psia);
            AddInput("Inputs", "pb", "Standard density",
                800, true,
                new UTStandardDensity(), (int) StandardDensityUnits.Kgperm3);
            // This is an absolute uncertainty in the same units as the standard density. With the
            // defaults, 0.6 on 800 kg/m3 is 0.075 %.
            AddInput("Inputs", "U_ps", "Uncertainty in standard density",
                0.6, true,
                new UTStandardDensity(), (int) StandardDensityUnits.Kgperm3);
        }

        /// <summary>
        /// Initialize constants.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Initialize intermediates.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Initialize outputs.
        /// </summary>
        protected override void InitOutputs()
        {
            // The flag is true for all six outputs. They are grouped into value, absolute and
            // relative triples by the two AddUncertaintyOutput calls below.
            Output uncMassFlowRateOutput = AddOutput(b102.GetOutput("MassFlowRate"), true);
            Output uncMassAbsUncOutput = AddOutput(b102.GetOutput("MassExpAbsUnc"), true);
            Output uncMassRelUncOutput = AddOutput(b102.GetOutput("MassExpRelUnc"), true);
            Output uncStdFlowRateOutput = AddOutput(b102.GetOutput("StdFlowRate"), true);
            Output uncStdAbsUncOutput = AddOutput(b102.GetOutput("StdExpAbsUnc"), true);
            Output uncStdRelUncOutput = AddOutput(b102.GetOutput("StdExpRelUnc"), true);

            // Set uncertainty output.
            AddUncertaintyOutput("Mass flow rate", uncMassFlowRateOutput, uncMassAbsUncOutput, uncMassRelUncOutput);
            AddUncertaintyOutput("Standard volume flow rate", uncStdFlowRateOutput, uncStdAbsUncOutput, uncStdRelUncOutput);
        }

        /// <summary>
        /// Initialize activations.
        /// </summary>
        protected override void InitActivations()
        {
        }

        //
        // Private variables.
        //
        Input kfactor;
        B102 b102 = new B102();

        //
        // Private methods.
        //

        //
        // Calculate the module.
        //
        private void CalculateModule()
        {
            // [b102]: 
            b102.GetInput("KFactor").Value = kfactor.Value;
            // Units are copied before the value so the block reads the number in the units the
            // user chose. Copying only the value would read it in the block's own units.
            b102.GetInput("qm").Units = GetInput("qm").Units;
            b102.GetInput("qm").Value = GetInput("qm").Value;
            b102.GetInput("P").Units = GetInput("P").Units;
            b102.GetInput("P").Value = GetInput("P").Value;
            b102.GetInput("pb").Units = GetInput("pb").Units;
            b102.GetInput("pb").Value = GetInput("pb").Value;
            b102.GetInput("U_ps").Units = GetInput("U_ps").Units;
            b102.GetInput("U_ps").Value = GetInput("U_ps").Value;
        }
    }
}
