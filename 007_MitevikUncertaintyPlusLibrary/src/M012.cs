/*
 * Wraps b012 in a densitometer module where the user enters density at module level rather than in
 * the block. CalculateModule copies that entry, with its units, into b012's deactivated Dens
 * input. The density output echoes the entry in the user's chosen unit, alongside b012's expanded
 * absolute and relative uncertainties.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M012 : UncertaintyCalculation
    {
        public const string CalcTitle = "Densitometer";
        public const string UncertaintyCalcRef = "M012";

        private B012 b012 = new B012();

        private Input densityInput;

        public M012()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b012);

            // The block's own Dens is switched off because its value comes from densityInput in
            // CalculateModule.
            b012.GetInput("Dens").IsActive = false;

            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // The default is 800 in kg/m3.
            densityInput = AddInput("Inputs", "Dens", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // The lambda reads densityInput.InputUnit each time it is called, so the output
            // follows whichever unit the input currently uses.
            var dens = AddOutput("Density", () => densityInput.InputUnit, true, new UTDensity(), DensityUnits.Kgperm3);
            var expAbsUnc = AddOutput(b012.GetOutput("ExpAbsUnc"), true);
            var expRelUnc = AddOutput(b012.GetOutput("ExpRelUnc"), true);

            AddUncertaintyOutput("Density", dens, expAbsUnc, expRelUnc);
        }

        protected override void InitActivations()
        {
        }

        private void CalculateModule()
        {
            // Units are copied along with Value so b012 reads the number in the unit it was
            // entered in.
            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;
        }
    }
}
