/*
 * Extends the UN-112 liquid Coriolis module with inferred mass proving. bl702 works out a proving
 * uncertainty from the line density and b012's density uncertainty. bl104 uses that as its
 * calibration term to give a gross mass flow uncertainty. That result replaces b112's U_qm, and
 * bl104's gross mass flow triple is listed ahead of the inherited outputs.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;
    using Mitevik.Pelrevo.Calculation;


    public class UN121 : LiquidCoriolis112
    {
        public const string CalcTitle = "Liquid Coriolis (Water Cut Meter, Inferred Mass Proving)";
        public const string UncertaintyCalcRef = "UN-121";

        private BL702 bl702 = new BL702();
        private BL104 bl104 = new BL104();

        public UN121() : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            this.Blocks.Add(bl702);
            this.Blocks.Add(bl104);
           // b112 is added after the two new blocks, so the order of Blocks here is bl702, bl104,
           // b112.
           this.Blocks.Add(b112);

            bl104.GetInput("KFactor").IsActive = false;
            bl104.GetInput("qm").IsActive = false;
            // Removes the second row of bl104's output table; if the table had fewer than two
            // rows, the Rows[1] indexer would throw.
            System.Data.DataRow row2Checking = bl104.OutputTable.Rows[1];
            bl104.OutputTable.Rows.Remove(row2Checking);
            // Dropping the standard volume input tables leaves bl104 showing only its mass flow
            // results.
            bl104.InputTables.RemoveAll(x => x.Name == "Standard volume flow rate");

            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOutputs()
        {
            var output1 = AddOutput(bl104.GetOutput("MassFlowRate"));
            var output2 = AddOutput(bl104.GetOutput("MassExpAbsUnc"));
            var output3 = AddOutput(bl104.GetOutput("MassExpRelUnc"));

            output1.Units = MassPerTimeUnits.KgPerhr;
            output2.Units = MassPerTimeUnits.KgPerhr;

            // This group is added before base.InitOutputs, so gross mass flow comes ahead of the
            // inherited outputs.
            AddUncertaintyOutput("Gross mass flow rate", output1, output2, output3);

            base.InitOutputs();
        }

        private void CalculateModule()
        {
            base.CalculateModule();
            // The base calculation runs first, and its results (density, b012, b112) are then
            // overwritten or reused below.
            bl104.ExcludeTableOrRow = true;

            // Coriolis Mass proving inferred
            bl702.GetInput("rhol").Value = GetInput("Density").Value;
            bl702.GetInput("rhol").Units = GetInput("Density").Units;
            // IsActive is cleared on every run because these values are always derived.
            bl702.GetInput("rhol").IsActive = false;
            bl702.GetInput("rho_Pr").Value = b012.GetOutput("ExpAbsUnc").Value;
            bl702.GetInput("rho_Pr").Units = b012.GetOutput("ExpAbsUnc").Units;
            bl702.GetInput("rho_Pr").IsActive = false;

            // bl104 takes the module's mass flow, and its calibration term is bl702's
            // U_Pr_Massprc.
            bl104.GetInput("qm").Value = massFlowInput.Value;
            bl104.GetInput("qm").Units = massFlowInput.Units;
            bl104.GetInput("Cal").Value = bl702.GetOutput("U_Pr_Massprc").Value;
            bl104.GetInput("Cal").Units = bl702.GetOutput("U_Pr_Massprc").Units;

            // This overwrites U_qm after base.CalculateModule has run, so b112 uses the
            // proving-based mass uncertainty.
            b112.GetInput("U_qm").Value = bl104.GetOutput("MassExpAbsUnc").Value;
            b112.GetInput("U_qm").Units = bl104.GetOutput("MassExpAbsUnc").Units;



        }
    }
}
