/*
 * Builds a liquid Coriolis uncertainty calculation on LiquidCoriolis115 by adding bl701 and bl104
 * to its block list beside b112. The constructor trims bl104's inputs and tables once.
 * CalculateModule runs the base calculation and then copies values between blocks: the mass flow
 * input and a calibration uncertainty chosen from bl701 go into bl104, and bl104's absolute mass
 * uncertainty goes into b112 as U_qm.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN115 : LiquidCoriolis115
    {
        /// <summary>
        /// The title of this calculations
        /// </summary>
        public const string CalcTitle = "Liquid Coriolis (Sample based water cut, prover)";
		public const string UncertaintyCalcRef = "UN-115";
        BL701 bl701 = new BL701();
        BL104 bl104 = new BL104();
        public UN115()
        {
            Title = CalcTitle;
			UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(bl701);
            Blocks.Add(bl104);
            Blocks.Add(b112);

            bl104.GetInput("KFactor").IsActive = false;
            // qm is switched off as an input because CalculateModule overwrites it from
            // massFlowInput on every run.
            bl104.GetInput("qm").IsActive = false;

            // Removes the second row by index, so this depends on the row order bl104 builds.
            var row = bl104.OutputTable.Rows[1];
            bl104.OutputTable.Rows.Remove(row);
            bl104.InputTables.RemoveAll(x => x.Name == "Standard volume flow rate");

            // Routes the module calculation through the local method, which still runs the base
            // version first.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOutputs()
        {
            var massOutput = AddOutput(bl104.GetOutput("MassFlowRate"), true);
            var massAbsUncOutput = AddOutput(bl104.GetOutput("MassExpAbsUnc"), true);
            var massRelUncOutput = AddOutput(bl104.GetOutput("MassExpRelUnc"), true);
            // Only the flow and its absolute uncertainty are set to tonne per hour; the relative
            // uncertainty keeps its own units.
            massOutput.Units = MassPerTimeUnits.tonnePerhr;
            massAbsUncOutput.Units = MassPerTimeUnits.tonnePerhr;
            AddUncertaintyOutput("Gross mass flow rate", massOutput, massAbsUncOutput, massRelUncOutput);
            base.InitOutputs();
        }

        void CalculateModule()
        {
            base.CalculateModule();

            bl104.ExcludeTableOrRow = true;

            bl104.GetInput("qm").Value = massFlowInput.Value;
            bl104.GetInput("qm").Units = massFlowInput.Units;
            // With VolProv set, the prover uncertainty feeds Cal; otherwise MMExpAbsUnc does, with
            // Value and Units copied together.
            if (bl701.GetOptionGroup("Prov").GetOption("VolProv").BoolValue)
            {
                bl104.GetInput("Cal").Value = bl701.GetOutput("ProvExpAbsUnc").Value;
                bl104.GetInput("Cal").Units = bl701.GetOutput("ProvExpAbsUnc").Units;
            }
            else
            {
                bl104.GetInput("Cal").Value = bl701.GetOutput("MMExpAbsUnc").Value;
                bl104.GetInput("Cal").Units = bl701.GetOutput("MMExpAbsUnc").Units;
            }

            b112.GetInput("U_qm").Value = bl104.GetOutput("MassExpAbsUnc").Value;
            b112.GetInput("U_qm").Units = bl104.GetOutput("MassExpAbsUnc").Units;
        }
    }
}
