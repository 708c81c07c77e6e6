/*
 * Sets up a GasTurbine211 calculation that runs bl019 ahead of bl211. The constructor registers
 * both blocks, drops two of bl211's output rows and its mass and energy flow input tables, and
 * installs its own CalculateModule. That method runs the base calculation first. It then passes
 * pressure, temperature and their expanded uncertainties into bl019 and copies bl019's VCF value
 * and uncertainties into bl211's inputs.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN212 : GasTurbine211
    {
        public const string CalcTitle = "Gas Turbine (AGA7 PTZ )";
        public const string UncertaintyCalcRef = "UN-212";

        private BL019 bl019 = new BL019();

        public UN212()
            : base()
        {
            this.Title = CalcTitle;
            this.UncertaintyRef = UncertaintyCalcRef;

            //UN211 block
            this.Blocks.Add(bl019);
            this.Blocks.Add(bl211);

            // Both rows are captured before any Delete call, because deleting a row that was never
            // accepted detaches it at once and would shift what Rows[3] points to. The table needs
            // at least four rows, or this throws.
            foreach (var item in new System.Data.DataRow[] { 
               this.bl211.OutputTable.Rows[2], 
               this.bl211.OutputTable.Rows[3] })
            {
                item.Delete();
            }
            // AcceptChanges removes any rows still marked Deleted, so later index lookups see the
            // shorter table.
            this.bl211.OutputTable.AcceptChanges();


            this.bl211.InputTables.RemoveAll(x => x.Name == "Mass flow rate" || x.Name == "Energy flow rate");
                       

            this.CalculateModuleMethod = this.CalculateModule;
        }

        private void CalculateModule()
        {
            // The base calculation runs first, and the bl001 and bl003 outputs are read only after
            // it finishes.
            base.CalculateModule();

            this.bl211.ExcludeTableOrRow = true;
            this.bl211.ExcludeTableOrRow2 = true;

            // Pressure comes from the absolute pressure value with aps units, not from a bl001
            // output.
            this.bl019.GetInput("Press").Units = this.aps.Units;
            this.bl019.GetInput("Press").Value = this.absolutePressureValue;

            this.bl019.GetInput("U_Press").Units = this.bl001.GetOutput("ExpAbsUnc").Units;
            this.bl019.GetInput("U_Press").Value = this.bl001.GetOutput("ExpAbsUnc").Value;


            this.bl019.GetInput("Temp").Units = this.temperatureInput.Units;
            this.bl019.GetInput("Temp").Value = this.temperatureInput.Value;

            this.bl019.GetInput("U_Temp").Units = this.bl003.GetOutput("ExpAbsUnc").Units;
            this.bl019.GetInput("U_Temp").Value = this.bl003.GetOutput("ExpAbsUnc").Value;


            this.bl211.GetInput("VCF").Units = this.bl019.GetOutput("VCF").Units;
            this.bl211.GetInput("VCF").Value = this.bl019.GetOutput("VCF").Value;

            this.bl211.GetInput("U_VCF").Units = this.bl019.GetOutput("U_VCF").Units;
            this.bl211.GetInput("U_VCF").Value = this.bl019.GetOutput("U_VCF").Value;

            this.bl211.GetInput("U_VCF_Relative").Units = this.bl019.GetOutput("U_VCFpc").Units;
            this.bl211.GetInput("U_VCF_Relative").Value = this.bl019.GetOutput("U_VCFpc").Value;

        }
    }
}
