/*
 * Wraps the B002 block as a differential pressure transmitter module. The module owns the coverage
 * factor and differential pressure inputs and deactivates the block's own copies; CalculateModule
 * copies the module values into the block before it calculates. The outputs are the module's
 * pressure plus the block's expanded absolute and relative uncertainties, grouped into a single
 * uncertainty output.
 */
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M002 : UncertaintyCalculation
    {
        public const string CalcTitle = "Differential Pressure Transmitter";
        public const string UncertaintyCalcRef = "M002";

        B002 b002 = new B002();

        public M002()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b002);

            // Deactivate child inputs as they're provided by module inputs
            b002.GetInput("KFactor").IsActive = false;
            // With both block inputs inactive, the module's inputs are the only ones a user sets,
            // and CalculateModule overwrites the block values from them.
            b002.GetInput("DiffPressure").IsActive = false;

            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
        }

        Input kfactor;
        Input diffPressureInput;

        protected override void InitInputs()
        {
            // Create uncertainty inputs
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // The default of 500 is in pascals; the pressure output reads it back through
            // InputUnit, also in pascals.
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 500, true, new UTPressureU(), PressureUUnits.Pa);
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
            Output mod_P = AddOutput("Pressure", () => (double)diffPressureInput.InputUnit, true, new UTPressureU(), PressureUUnits.Pa);
            Output mod_PUnc = AddOutput(b002.GetOutput("ExpAbsUnc"), true);
            Output mod_PRelUnc = AddOutput(b002.GetOutput("ExpRelUnc"), true);

            // Groups the value with the block's absolute and relative uncertainties under one
            // label.
            AddUncertaintyOutput("Differential pressure", mod_P, mod_PUnc, mod_PRelUnc);
        }

        protected override void InitActivations()
        {
        }

        void CalculateModule()
        {
            // Update child module inputs with values from table
            b002.GetInput("KFactor").Value = kfactor.Value;

            // Units are copied along with Value so the block receives the same quantity the module
            // holds, not the bare number read in the block's own units.
            b002.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002.GetInput("DiffPressure").Value = diffPressureInput.Value;
        }
    }
}
