/*
 * Builds a gas chromatograph uncertainty module from three blocks, where b004 supplies the gas
 * composition, per-component uncertainties and coverage factor divisors. CalculateModule copies
 * those values by index into b006 and b008. It is registered as CalculateModuleMethod, and it is
 * the only place these two blocks receive composition data. The constructor fixes b008's calorific
 * value options to the definitive methods and the volumetric result before excluding the CalVal
 * group from activation. The exposed results are standard density from b006 and volumetric
 * calorific value from b008, each with expanded absolute and relative uncertainty.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M004 : UncertaintyCalculation
    {
        public const string CalcTitle = "Gas Chromatograph";
        public const string UncertaintyCalcRef = "M004";

        /// <summary>
        /// b004 is a source only: none of its outputs are exposed, and its values are read in
        /// CalculateModule and pushed into b006 and b008.
        /// </summary>
        private B004 b004 = new B004();
        private B006 b006 = new B006();
        private B008 b008 = new B008();

        public M004()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b004);
            Blocks.Add(b006);
            Blocks.Add(b008);

            // Replace calorific value options from basic model
            b008.GetOptionGroup("IdealCVmassMethod").GetOption("Definitive").Value = true;
            b008.GetOptionGroup("IdealCVvolMethod").GetOption("Definitive").Value = true;
            b008.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            // Vol is set on CalVal before the group is excluded from activation, and InitOutputs
            // reads the volumetric CVvol outputs, which match this choice.
            b008.ExcludeActivation(b008.GetOptionGroup("CalVal"));

            // Without this hook the three blocks would be registered but b006 and b008 would never
            // get b004's composition.
            CalculateModuleMethod = CalculateModule;
        }

        /// <summary>
        /// The empty overrides add nothing at module level, so every option, input and constant
        /// used here belongs to one of the three blocks.
        /// </summary>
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
            // Each block output is re-exposed as a module output, and the returned references are
            // then grouped in threes for AddUncertaintyOutput.
            var stdDensity = AddOutput(b006.GetOutput("StdDensity"), true);
            var stdDensityExpAbs = AddOutput(b006.GetOutput("ExpAbsStdDensity"), true);
            var stdDensityExpRel = AddOutput(b006.GetOutput("ExpRelStdDensity"), true);

            var volCalVal = AddOutput(b008.GetOutput("CVvol"), true);
            var volCalValExpAbs = AddOutput(b008.GetOutput("ExpAbsCVvol"), true);
            var volCalValExpRel = AddOutput(b008.GetOutput("ExpRelCVvol"), true);

            // Arguments go in the order value, expanded absolute uncertainty, expanded relative
            // uncertainty, matching the three outputs taken from each block above.
            AddUncertaintyOutput("Standard density", stdDensity, stdDensityExpAbs, stdDensityExpRel);
            AddUncertaintyOutput("Volumetric calorific value", volCalVal, volCalValExpAbs, volCalValExpRel);
        }

        protected override void InitActivations()
        {
        }

        private void CalculateModule()
        {
            // All three sets are read from b004 once, so b006 and b008 receive the same
            // composition, uncertainties and divisors and describe the same gas.
            var pdDivs = b004.GetCoverageFactor();
            var compositionInputs = b004.GetCompositionInputs();
            var uncOutputs = b004.GetUncertaintyOutputs();

            b006.PDDivArray = pdDivs;
            // compositionInputs is read by position in a fixed component order, 0 for methane
            // through 21 for oxygen, so the code expects at least 22 entries. For example, index
            // 13 goes to Nitrogen and index 14 to CarbonDioxide. If b004 changes its order, every
            // line here and in the b008 list must change with it.
            b006.GetInput("Methane").Value = compositionInputs[0];
            b006.GetInput("Ethane").Value = compositionInputs[1];
            b006.GetInput("Propane").Value = compositionInputs[2];
            b006.GetInput("n-Butane").Value = compositionInputs[3];
            b006.GetInput("i-Butane").Value = compositionInputs[4];
            b006.GetInput("n-Pentane").Value = compositionInputs[5];
            b006.GetInput("i-Pentane").Value = compositionInputs[6];
            b006.GetInput("neo-Pentane").Value = compositionInputs[7];
            b006.GetInput("n-Hexane").Value = compositionInputs[8];
            b006.GetInput("n-Heptane").Value = compositionInputs[9];
            b006.GetInput("n-Octane").Value = compositionInputs[10];
            b006.GetInput("n-Nonane").Value = compositionInputs[11];
            b006.GetInput("n-Decane").Value = compositionInputs[12];
            b006.GetInput("Nitrogen").Value = compositionInputs[13];
            b006.GetInput("CarbonDioxide").Value = compositionInputs[14];
            b006.GetInput("Hydrogen").Value = compositionInputs[15];
            b006.GetInput("Water").Value = compositionInputs[16];
            b006.GetInput("HydrogenSulphide").Value = compositionInputs[17];
            b006.GetInput("Helium").Value = compositionInputs[18];
            b006.GetInput("Argon").Value = compositionInputs[19];
            b006.GetInput("CarbonMonoxide").Value = compositionInputs[20];
            b006.GetInput("Oxygen").Value = compositionInputs[21];

            // uncOutputs follows the same 0 to 21 order and fills the Mol-prefixed inputs. A
            // mismatch would pair a component with another component's uncertainty, for example
            // index 15 becoming the uncertainty of Water instead of Hydrogen.
            b006.GetInput("MolMethane").Value = uncOutputs[0];
            b006.GetInput("MolEthane").Value = uncOutputs[1];
            b006.GetInput("MolPropane").Value = uncOutputs[2];
            b006.GetInput("Moln-Butane").Value = uncOutputs[3];
            b006.GetInput("Moli-Butane").Value = uncOutputs[4];
            b006.GetInput("Moln-Pentane").Value = uncOutputs[5];
            b006.GetInput("Moli-Pentane").Value = uncOutputs[6];
            b006.GetInput("Molneo-Pentane").Value = uncOutputs[7];
            b006.GetInput("Moln-Hexane").Value = uncOutputs[8];
            b006.GetInput("Moln-Heptane").Value = uncOutputs[9];
            b006.GetInput("Moln-Octane").Value = uncOutputs[10];
            b006.GetInput("Moln-Nonane").Value = uncOutputs[11];
            b006.GetInput("Moln-Decane").Value = uncOutputs[12];
            b006.GetInput("MolNitrogen").Value = uncOutputs[13];
            b006.GetInput("MolCarbonDioxide").Value = uncOutputs[14];
            b006.GetInput("MolHydrogen").Value = uncOutputs[15];
            b006.GetInput("MolWater").Value = uncOutputs[16];
            b006.GetInput("MolHydrogenSulphide").Value = uncOutputs[17];
            b006.GetInput("MolHelium").Value = uncOutputs[18];
            b006.GetInput("MolArgon").Value = uncOutputs[19];
            b006.GetInput("MolCarbonMonoxide").Value = uncOutputs[20];
            b006.GetInput("MolOxygen").Value = uncOutputs[21];

            // b008 receives an identical feed. Both lists must be edited together, or density and
            // calorific value would be computed from different compositions.
            b008.PDDivArray = pdDivs;
            b008.GetInput("Methane").Value = compositionInputs[0];
            b008.GetInput("Ethane").Value = compositionInputs[1];
            b008.GetInput("Propane").Value = compositionInputs[2];
            b008.GetInput("n-Butane").Value = compositionInputs[3];
            b008.GetInput("i-Butane").Value = compositionInputs[4];
            b008.GetInput("n-Pentane").Value = compositionInputs[5];
            b008.GetInput("i-Pentane").Value = compositionInputs[6];
            b008.GetInput("neo-Pentane").Value = compositionInputs[7];
            b008.GetInput("n-Hexane").Value = compositionInputs[8];
            b008.GetInput("n-Heptane").Value = compositionInputs[9];
            b008.GetInput("n-Octane").Value = compositionInputs[10];
            b008.GetInput("n-Nonane").Value = compositionInputs[11];
            b008.GetInput("n-Decane").Value = compositionInputs[12];
            b008.GetInput("Nitrogen").Value = compositionInputs[13];
            b008.GetInput("CarbonDioxide").Value = compositionInputs[14];
            b008.GetInput("Hydrogen").Value = compositionInputs[15];
            b008.GetInput("Water").Value = compositionInputs[16];
            b008.GetInput("HydrogenSulphide").Value = compositionInputs[17];
            b008.GetInput("Helium").Value = compositionInputs[18];
            b008.GetInput("Argon").Value = compositionInputs[19];
            b008.GetInput("CarbonMonoxide").Value = compositionInputs[20];
            b008.GetInput("Oxygen").Value = compositionInputs[21];

            b008.GetInput("MolMethane").Value = uncOutputs[0];
            b008.GetInput("MolEthane").Value = uncOutputs[1];
            b008.GetInput("MolPropane").Value = uncOutputs[2];
            b008.GetInput("Moln-Butane").Value = uncOutputs[3];
            b008.GetInput("Moli-Butane").Value = uncOutputs[4];
            b008.GetInput("Moln-Pentane").Value = uncOutputs[5];
            b008.GetInput("Moli-Pentane").Value = uncOutputs[6];
            b008.GetInput("Molneo-Pentane").Value = uncOutputs[7];
            b008.GetInput("Moln-Hexane").Value = uncOutputs[8];
            b008.GetInput("Moln-Heptane").Value = uncOutputs[9];
            b008.GetInput("Moln-Octane").Value = uncOutputs[10];
            b008.GetInput("Moln-Nonane").Value = uncOutputs[11];
            b008.GetInput("Moln-Decane").Value = uncOutputs[12];
            b008.GetInput("MolNitrogen").Value = uncOutputs[13];
            b008.GetInput("MolCarbonDioxide").Value = uncOutputs[14];
            b008.GetInput("MolHydrogen").Value = uncOutputs[15];
            b008.GetInput("MolWater").Value = uncOutputs[16];
            b008.GetInput("MolHydrogenSulphide").Value = uncOutputs[17];
            b008.GetInput("MolHelium").Value = uncOutputs[18];
            b008.GetInput("MolArgon").Value = uncOutputs[19];
            b008.GetInput("MolCarbonMonoxide").Value = uncOutputs[20];
            b008.GetInput("MolOxygen").Value = uncOutputs[21];
        }
    }
}
