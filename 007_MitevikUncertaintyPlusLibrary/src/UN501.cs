using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library {
    /// <summary>
    /// Wraps the flow meter block and exposes its inputs under the block's own names.
    /// </summary>
    public class UN501 : UncertaintyCalculation {

        public const string CalcTitle = "Water Electromagnetic Flow Meter";
        public const string UncertaintyCalcRef = "UN-501";

        private BL805 b805 = new BL805();

        public UN501()
        {
            this.Title = CalcTitle;
            this.UncertaintyRef = UncertaintyCalcRef;

            // The block's outputs are reused directly in InitOutputs, so the block has to be
            // registered here and the same instance kept for the calculation's lifetime.
            Blocks.Add(b805);

            // Block inputs are supplied from this calculation
            (b805.GetInput(BL805.Velocity) as Input).IsActive = false;
            (b805.GetInput(BL805.WaterDensity) as Input).IsActive = false;
            (b805.GetInput(BL805.U_WaterDensity) as Input).IsActive = false;

            // CalculateModule is what pushes the user's inputs into the block. Without this
            // assignment the block would compute from stale or default values.
            CalculateModuleMethod = CalculateModule;
        }


        protected override void InitOptionGroups() {}


        protected override void InitInputs()
        {
            AddInput("Inputs", BL805.Velocity, "Flow velocity", 30, required: true, unitType: new UTVelocity(), initialUnits: VelocityUnits.MetresPerSec);
            AddInput("Inputs", BL805.WaterDensity, "Water density", 1000, required: true, unitType: new UTDensity(), initialUnits: DensityUnits.Kgperm3);
            AddInput("Inputs", BL805.U_WaterDensity, "Uncertainty in water density", 1, required: true, unitType: new UTDensity(), initialUnits: DensityUnits.Kgperm3);
        }


        protected override void InitConstants() {}


        protected override void InitIntermediates()        {}


        protected override void InitOutputs()
        {
            // Add uncertainty outputs
            Output OutputVolFlowRate = AddOutput(b805.GetOutput(BL805.VolFlowRate), true);
            // Only the display units are set here. The values come from the block and are
            // converted for display, so changing these units doesn't change the calculation.
            Output OutputVolUnc = AddOutput(b805.GetOutput(BL805.VolExpAbsUnc), true);
            Output OutputVolRel = AddOutput(b805.GetOutput(BL805.VolExpRelUnc), true);

            OutputVolFlowRate.Units = VolumePerTimeUnits.lpermin;
            OutputVolUnc.Units = VolumePerTimeUnits.lpermin;
            OutputVolRel.Units = FactorUnits.PerCent;

            Output OutputMassFlowRate = AddOutput(b805.GetOutput(BL805.MassFlowRate), true);
            Output OutputMassUnc = AddOutput(b805.GetOutput(BL805.MassExpAbsUnc), true);
            Output OutputMassRel = AddOutput(b805.GetOutput(BL805.MassExpRelUnc), true);

            OutputMassFlowRate.Units = MassPerTimeUnits.KgPermin;
            OutputMassUnc.Units = MassPerTimeUnits.KgPermin;
            OutputMassRel.Units = FactorUnits.PerCent;

            // Uncertainty report
            AddUncertaintyOutput("Volume flow rate", OutputVolFlowRate, OutputVolUnc, OutputVolRel);
            // Each report row pairs a rate with its own absolute and relative uncertainty, so the
            // three outputs have to come from the same quantity.
            AddUncertaintyOutput("Mass flow rate", OutputMassFlowRate, OutputMassUnc, OutputMassRel);
        }


        protected override void InitActivations()
        {}


        /// <summary>
        /// Runs at calculation time and copies each value together with its units into the block.
        /// Copying only the value would make the block read it in its own units, so a unit change
        /// on the form would scale the result wrongly.
        /// </summary>
        private void CalculateModule() {
            // Inputs
            (b805.GetInput(BL805.Velocity) as Input).Value = (GetInput(BL805.Velocity) as Input).Value;
            b805.GetInput(BL805.Velocity).Units = GetInput(BL805.Velocity).Units;

            (b805.GetInput(BL805.WaterDensity) as Input).Value = (GetInput(BL805.WaterDensity) as Input).Value;
            b805.GetInput(BL805.WaterDensity).Units = GetInput(BL805.WaterDensity).Units;

            (b805.GetInput(BL805.U_WaterDensity) as Input).Value = (GetInput(BL805.U_WaterDensity) as Input).Value;
            b805.GetInput(BL805.U_WaterDensity).Units = GetInput(BL805.U_WaterDensity).Units;
        }
    }
}
