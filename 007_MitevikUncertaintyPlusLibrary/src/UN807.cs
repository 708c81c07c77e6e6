/*
 * Exposes the single block b807 as a module with its own Velocity input, defaulting to 30 ft/s.
 * CalculateModule copies that input's value and units into the block's Velocity input, and the
 * block's flow rate, absolute and relative uncertainty outputs are published as one result.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN807 : UncertaintyCalculation
    {
        public const string CalcTitle = "Water Vortex Meter";
        public const string UncertaintyCalcRef = "UN-807";
        BL807 b807 = new BL807();

        public UN807()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            Blocks.Add(b807);

            // The block's own Velocity input is switched off because CalculateModule fills it from
            // the module's input.
            b807.GetInput("Velocity").IsActive = false;

            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOutputs()
        {
            var output1 = AddOutput(b807.GetOutput("VolFlowRate"), true);
            var output2 = AddOutput(b807.GetOutput("VolExpAbsUnc"), true);
            var output3 = AddOutput(b807.GetOutput("VolExpRelUnc"), true);
            // Groups the three block outputs added above into one "Gross volume flow" uncertainty
            // result.
            AddUncertaintyOutput("Gross volume flow", output1, output2, output3);
        }

        protected override void InitInputs()
        {
            AddInput("Inputs", "Velocity", "Flow velocity", 30.0, true, new UTVelocity(), VelocityUnits.FeetPerSec);
        }

        protected override void InitOptionGroups()
        {

        }

        protected override void InitActivations()
        {

        }

        private void CalculateModule()
        {
            b807.GetInput("Velocity").Value = GetInput("Velocity").Value;
            // Units travel with the value, so an entry of 30 ft/s reaches the block as 30 ft/s.
            b807.GetInput("Velocity").Units = GetInput("Velocity").Units;
        }
    }
}
