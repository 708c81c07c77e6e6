/*
 * Extends LiquidCoriolis115 with a gross mass flow result from b102. On each run, after the base
 * calculation, it copies the mass flow, temperature and absolute pressure into b102. b102's
 * expanded mass uncertainty is then fed into b112 as U_qm.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN119 : LiquidCoriolis115
    {
        public const string CalcTitle = "Liquid Coriolis (Sample based water cut, no prover)";
        public const string UncertaintyCalcRef = "UN-119";

        BL102 b102 = new BL102();

        public UN119()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b102);
            Blocks.Add(b112);

            // Selects "No" in b102's ShowStdVol group and hides the inputs that CalculateModule
            // fills, along with pb and U_ps.
            b102.GetOptionGroup("ShowStdVol").GetOption("No").Value = true;
            b102.GetInput("KFactor").IsActive = false;
            b102.GetInput("qm").IsActive = false;
            b102.GetInput("P").IsActive = false;
            b102.GetInput("pb").IsActive = false;
            b102.GetInput("U_ps").IsActive = false;            

            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOutputs()
        {
            Output outputMassFlowRate = AddOutput(b102.GetOutput("MassFlowRate"), true);
            Output outputMassExpAbsUnc = AddOutput(b102.GetOutput("MassExpAbsUnc"), true);
            Output outputMassExpRelUnc = AddOutput(b102.GetOutput("MassExpRelUnc"), true);
            // Both the mass flow and its absolute uncertainty are shown in kg/h.
            outputMassFlowRate.Units = MassPerTimeUnits.KgPerhr;
            outputMassExpAbsUnc.Units = MassPerTimeUnits.KgPerhr;

            AddUncertaintyOutput("Gross mass flow rate", outputMassFlowRate, outputMassExpAbsUnc, outputMassExpRelUnc);
            // The gross mass triple is added before the base class's outputs.
            base.InitOutputs();
        }

        private void CalculateModule()
        {
            // The base calculation runs first so that absolutePressureValue is current before it
            // is copied into b102.
            base.CalculateModule();

            b102.GetInput("qm").DoubleValue = massFlowInput.DoubleValue;
            b102.GetInput("qm").Units = massFlowInput.Units;
            b102.GetInput("Temp").DoubleValue = temperatureInput.DoubleValue;
            b102.GetInput("Temp").Units = temperatureInput.Units;
            b102.GetInput("P").DoubleValue = absolutePressureValue;
            b102.GetInput("P").Units = aps.Units;
            // b102's expanded mass uncertainty becomes b112's U_qm input, with its units.
            b112.GetInput("U_qm").DoubleValue = b102.GetOutput("MassExpAbsUnc").DoubleValue;
            b112.GetInput("U_qm").Units = b102.GetOutput("MassExpAbsUnc").Units;
        }
    }
}
