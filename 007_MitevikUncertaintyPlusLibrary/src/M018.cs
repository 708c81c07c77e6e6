/*
 * Wraps b018 as a level transmitter module that deactivates b018's KFactor input and re-exposes
 * b018's level with its expanded absolute and relative uncertainties. No module inputs or
 * CalculateModuleMethod are set, so b018 works from its own remaining inputs.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M018 : UncertaintyCalculation
    {
        public const string CalcTitle = "Level Transmitter";
        public const string UncertaintyCalcRef = "M018";

        private B018 b018 = new B018();

        public M018()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b018);

            // Only KFactor is switched off, and nothing at module level supplies a replacement
            // value.
            b018.GetInput("KFactor").IsActive = false;
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // All three outputs come directly from b018, and the module adds none of its own.
            var level = AddOutput(b018.GetOutput("Level"), true);
            var levelExpAbs = AddOutput(b018.GetOutput("ExpAbsLevel"), true);
            var levelExpRel = AddOutput(b018.GetOutput("ExpRelLevel"), true);

            AddUncertaintyOutput("Level", level, levelExpAbs, levelExpRel);
        }

        protected override void InitActivations()
        {
        }
    }
}
