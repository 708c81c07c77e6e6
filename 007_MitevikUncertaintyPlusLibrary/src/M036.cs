/*
 * Wraps b036 in a water cut meter module where the coverage factor and water cut are entered at
 * module level. CalculateModule copies both into b036's deactivated KFactor and WC inputs, and it
 * carries the water cut's units across with it. The result is the water cut echoed in the entry's
 * unit with b036's expanded absolute uncertainty. No relative uncertainty is given.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M036 : UncertaintyCalculation
    {
        public const string CalcTitle = "Water Cut Meter";
        public const string UncertaintyCalcRef = "M036";

        private B036 b036 = new B036();

        private Input kfactor;
        private Input waterCutInput;

        public M036()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b036);

            // Both block inputs are switched off because CalculateModule fills them from kfactor
            // and waterCutInput.
            b036.GetInput("KFactor").IsActive = false;
            b036.GetInput("WC").IsActive = false;

            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // The coverage factor defaults to 2 as a dimensionless scalar, and the water cut
            // defaults to 10 per cent.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            waterCutInput = AddInput("Inputs", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // The output unit is read through the lambda from waterCutInput.InputUnit at each
            // call.
            var waterCut = AddOutput("WC", () => waterCutInput.InputUnit, true, new UTFactor(), FactorUnits.PerCent);
            var expAbsUnc = AddOutput(b036.GetOutput("ExpAbsUnc"), true);
            
            // null is passed in the relative uncertainty position because b036 provides only
            // ExpAbsUnc here.
            AddUncertaintyOutput("Water cut", waterCut, expAbsUnc, null);
        }

        protected override void InitActivations()
        {
        }

        private void CalculateModule()
        {
            b036.GetInput("KFactor").Value = kfactor.Value;
            // WC units travel with the value so that b036 interprets the number in the entered
            // unit, while KFactor is a plain scalar and needs no units.
            b036.GetInput("WC").Units = waterCutInput.Units;
            b036.GetInput("WC").Value = waterCutInput.Value;
        }
    }
}
