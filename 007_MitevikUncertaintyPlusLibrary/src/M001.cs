using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Module that wraps one B001 block and feeds it the module's coverage factor and pressure.
    /// </summary>
    public class M001 : UncertaintyCalculation
    {
        public const string CalcTitle = "Pressure Transmitter";
        public const string UncertaintyCalcRef = "M001";

        B001 b001 = new B001();

        public M001()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Inputs on b001 are changed only after the block is added, so the module owns those
            // settings.
            Blocks.Add(b001);

            // Deactivate child inputs as they're provided by module inputs
            b001.GetInput("KFactor").IsActive = false;
            // These two values are pushed from the module in CalculateModule, so the user should
            // not edit them on the block.
            b001.GetInput("Pressure").IsActive = false;

            // Set ambient pressure uncertainty to 0
            b001.GetInput("Upambient").Value = 0;
            b001.GetInput("Upambient").Units = PressureUUnits.mbar;
            // Ambient-pressure uncertainty is fixed at zero and excluded from activation, so
            // activation logic cannot switch it back on.
            b001.ExcludeActivation(b001.GetInput("Upambient"));

            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
        }

        Input kfactor;
        Input pressureInput;

        protected override void InitInputs()
        {
            // Create uncertainty inputs
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            pressureInput = AddInput("Inputs", "Pressure", 60, true, new UTPressureU(), PressureUUnits.mbar);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Create uncertainty outputs
            Output mod_P = AddOutput("Pressure", () => (double)pressureInput.InputUnit, true, new UTPressureU(), PressureUUnits.mbar);
            Output mod_PUnc = AddOutput(b001.GetOutput("ExpAbsUnc"), true);
            Output mod_PRelUnc = AddOutput(b001.GetOutput("ExpRelUnc"), true);

            AddUncertaintyOutput("Pressure", mod_P, mod_PUnc, mod_PRelUnc);
        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Copy units before value so the value is read in the module's chosen unit.
        /// </summary>
        void CalculateModule()
        {
            // Update child module inputs with values from table
            b001.GetInput("KFactor").Value = kfactor.Value;
            
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;
            // The block reads its gauge or its absolute input by its Type (gauge by default, and
            // hidden with an entered uncertainty): both take the module's pressure.
            b001.GetInput("GaugePressure").Units = pressureInput.Units;
            b001.GetInput("GaugePressure").Value = pressureInput.Value;
        }
    }
}
