using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN306 : UN300_Gas
    {
        public const string CalcTitle = "Gas Orifice (Measured density)";
        public const string UncertaintyCalcRef = "UN-306";

        private Input densityInput;

        protected BL012 bl012 = new BL012();
        protected BL006 bl006 = new BL006();
        protected BL008 bl008 = new BL008();

        public UN306() : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            // The blocks are added in the order bl012, bl006, bl008, b301. b301 takes its inputs
            // from the other three.
            Blocks.Add(bl012);
            Blocks.Add(bl006);
            Blocks.Add(bl008);
            Blocks.Add(b301);
            // Density, temperature and pressure on bl012 are switched off as user inputs because
            // CalculateModule fills them each run from this calculation's own inputs. Switching
            // them back on would show fields whose values get overwritten.
            bl012.GetInput("Dens").IsActive = false;
            bl012.GetInput("Temperature").IsActive = false;
            bl012.GetInput("Pressure").IsActive = false;
            // KFactor on both composition blocks is filled from aqd in CalculateModule, so the
            // user sets it once and not per block.
            bl006.GetInput("KFactor").IsActive = false;
            bl008.GetInput("KFactor").IsActive = false;
            // The CorrelationCoeff option group on b301 is switched off for this calculation.
            b301.GetOptionGroup("CorrelationCoeff").IsActive = false;

            // CalculateModuleMethod points at this class's CalculateModule, which calls the base
            // version before feeding the blocks.
            CalculateModuleMethod = CalculateModule; //make this stuff easier.
        }

        protected override void InitInputs()
        {
            base.InitInputs();
            // Measured density input, default 25 in kgSCM. CalculateModule passes it to bl012.
            densityInput = AddInput("Inputs", "Density", 25d, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        private void CalculateModule()
        {
            // The base calculation runs first, so absolutePressureValue and the b004 results read
            // below come from this run.
            base.CalculateModule();

            // Units go in before the value on each input, so the number is read in the units it
            // was given in.
            bl012.GetInput("Dens").Units = densityInput.Units;
            bl012.GetInput("Dens").Value = densityInput.Value;
            bl012.GetInput("Pressure").Units = aps.Units;
            // bl012 gets absolutePressureValue, not aps.Value, with the units of aps.
            bl012.GetInput("Pressure").Value = absolutePressureValue;
            bl012.GetInput("Temperature").Units = aqc.Units;
            bl012.GetInput("Temperature").Value = aqc.Value;

            bl006.GetInput("KFactor").Value = aqd.Value;
            bl008.GetInput("KFactor").Value = aqd.Value;

            // The same pd, comp and unc arrays go to bl006 and bl008, so both blocks always see
            // the same composition and coverage factor.
            var pd = b004.GetCoverageFactor();
            var comp = b004.GetCompositionInputs();
            var unc = b004.GetUncertaintyOutputs();

            bl006.PDDivArray = pd;
            // Index i of comp must be the same component as index i of unc, in the order used
            // here: 22 entries, methane at 0 up to oxygen at 21. Reordering the b004 outputs, or
            // any line here, would pair a component with another one's uncertainty.
            bl006.GetInput("Methane").Value = comp[0];
            bl006.GetInput("Ethane").Value = comp[1];
            bl006.GetInput("Propane").Value = comp[2];
            bl006.GetInput("n-Butane").Value = comp[3];
            bl006.GetInput("i-Butane").Value = comp[4];
            bl006.GetInput("n-Pentane").Value = comp[5];
            bl006.GetInput("i-Pentane").Value = comp[6];
            bl006.GetInput("neo-Pentane").Value = comp[7];
            bl006.GetInput("n-Hexane").Value = comp[8];
            bl006.GetInput("n-Heptane").Value = comp[9];
            bl006.GetInput("n-Octane").Value = comp[10];
            bl006.GetInput("n-Nonane").Value = comp[11];
            bl006.GetInput("n-Decane").Value = comp[12];
            bl006.GetInput("Nitrogen").Value = comp[13];
            bl006.GetInput("CarbonDioxide").Value = comp[14];
            bl006.GetInput("Hydrogen").Value = comp[15];
            bl006.GetInput("Water").Value = comp[16];
            bl006.GetInput("HydrogenSulphide").Value = comp[17];
            bl006.GetInput("Helium").Value = comp[18];
            bl006.GetInput("Argon").Value = comp[19];
            bl006.GetInput("CarbonMonoxide").Value = comp[20];
            bl006.GetInput("Oxygen").Value = comp[21];
            // The "Mol" inputs take the uncertainty of the component with the same name from unc.
            bl006.GetInput("MolMethane").Value = unc[0];
            bl006.GetInput("MolEthane").Value = unc[1];
            bl006.GetInput("MolPropane").Value = unc[2];
            bl006.GetInput("Moln-Butane").Value = unc[3];
            bl006.GetInput("Moli-Butane").Value = unc[4];
            bl006.GetInput("Moln-Pentane").Value = unc[5];
            bl006.GetInput("Moli-Pentane").Value = unc[6];
            bl006.GetInput("Molneo-Pentane").Value = unc[7];
            bl006.GetInput("Moln-Hexane").Value = unc[8];
            bl006.GetInput("Moln-Heptane").Value = unc[9];
            bl006.GetInput("Moln-Octane").Value = unc[10];
            bl006.GetInput("Moln-Nonane").Value = unc[11];
            bl006.GetInput("Moln-Decane").Value = unc[12];
            bl006.GetInput("MolNitrogen").Value = unc[13];
            bl006.GetInput("MolCarbonDioxide").Value = unc[14];
            bl006.GetInput("MolHydrogen").Value = unc[15];
            bl006.GetInput("MolWater").Value = unc[16];
            bl006.GetInput("MolHydrogenSulphide").Value = unc[17];
            bl006.GetInput("MolHelium").Value = unc[18];
            bl006.GetInput("MolArgon").Value = unc[19];
            bl006.GetInput("MolCarbonMonoxide").Value = unc[20];
            bl006.GetInput("MolOxygen").Value = unc[21];


            bl008.PDDivArray = pd;
            bl008.GetInput("Methane").Value = comp[0];
            bl008.GetInput("Ethane").Value = comp[1];
            bl008.GetInput("Propane").Value = comp[2];
            bl008.GetInput("n-Butane").Value = comp[3];
            bl008.GetInput("i-Butane").Value = comp[4];
            bl008.GetInput("n-Pentane").Value = comp[5];
            bl008.GetInput("i-Pentane").Value = comp[6];
            bl008.GetInput("neo-Pentane").Value = comp[7];
            bl008.GetInput("n-Hexane").Value = comp[8];
            bl008.GetInput("n-Heptane").Value = comp[9];
            bl008.GetInput("n-Octane").Value = comp[10];
            bl008.GetInput("n-Nonane").Value = comp[11];
            bl008.GetInput("n-Decane").Value = comp[12];
            bl008.GetInput("Nitrogen").Value = comp[13];
            bl008.GetInput("CarbonDioxide").Value = comp[14];
            bl008.GetInput("Hydrogen").Value = comp[15];
            bl008.GetInput("Water").Value = comp[16];
            bl008.GetInput("HydrogenSulphide").Value = comp[17];
            bl008.GetInput("Helium").Value = comp[18];
            bl008.GetInput("Argon").Value = comp[19];
            bl008.GetInput("CarbonMonoxide").Value = comp[20];
            bl008.GetInput("Oxygen").Value = comp[21];
            bl008.GetInput("MolMethane").Value = unc[0];
            bl008.GetInput("MolEthane").Value = unc[1];
            bl008.GetInput("MolPropane").Value = unc[2];
            bl008.GetInput("Moln-Butane").Value = unc[3];
            bl008.GetInput("Moli-Butane").Value = unc[4];
            bl008.GetInput("Moln-Pentane").Value = unc[5];
            bl008.GetInput("Moli-Pentane").Value = unc[6];
            bl008.GetInput("Molneo-Pentane").Value = unc[7];
            bl008.GetInput("Moln-Hexane").Value = unc[8];
            bl008.GetInput("Moln-Heptane").Value = unc[9];
            bl008.GetInput("Moln-Octane").Value = unc[10];
            bl008.GetInput("Moln-Nonane").Value = unc[11];
            bl008.GetInput("Moln-Decane").Value = unc[12];
            bl008.GetInput("MolNitrogen").Value = unc[13];
            bl008.GetInput("MolCarbonDioxide").Value = unc[14];
            bl008.GetInput("MolHydrogen").Value = unc[15];
            bl008.GetInput("MolWater").Value = unc[16];
            bl008.GetInput("MolHydrogenSulphide").Value = unc[17];
            bl008.GetInput("MolHelium").Value = unc[18];
            bl008.GetInput("MolArgon").Value = unc[19];
            bl008.GetInput("MolCarbonMonoxide").Value = unc[20];
            bl008.GetInput("MolOxygen").Value = unc[21];

            // b301 takes the density and its expanded absolute uncertainty from bl012 together
            // with their units, so unit changes in bl012 pass through without conversion here.
            b301.GetInput("Density").Value = bl012.GetOutput("Dens").Value;
            b301.GetInput("Density").Units = bl012.GetOutput("Dens").Units;
            b301.GetInput("UDensity").Value = bl012.GetOutput("ExpAbsUnc").Value;
            b301.GetInput("UDensity").Units = bl012.GetOutput("ExpAbsUnc").Units;
            // Standard density comes from bl006 as an absolute and a relative expanded
            // uncertainty. b301 gets both.
            b301.GetInput("StdDensity").Value = bl006.GetOutput("StdDensity").Value;
            b301.GetInput("StdDensity").Units = bl006.GetOutput("StdDensity").Units;
            b301.GetInput("UStdDensity").Value = bl006.GetOutput("ExpAbsStdDensity").Value;
            b301.GetInput("UStdDensity").Units = bl006.GetOutput("ExpAbsStdDensity").Units;
            b301.GetInput("URelativeStdDensity").Value = bl006.GetOutput("ExpRelStdDensity").Value;
            b301.GetInput("URelativeStdDensity").Units = bl006.GetOutput("ExpRelStdDensity").Units;


            //hacky overrides of B301 vol/mass to move entire calc to volume or mass
            b301.GetOptionGroup("CalVal").GetOption("Vol").Value = bl008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue;
            // The volume and mass choice of b301 follows bl008's own option each run, so both
            // blocks run on the same basis and one user choice sets both.
            b301.GetOptionGroup("CalVal").GetOption("Mass").Value = bl008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue;
            // The API check must come after the two copies above: the copy from bl008 would
            // otherwise overwrite the forced volume setting. With API selected, b301 runs on
            // volume even when bl008's own option says mass.
            if (bl008.GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                b301.GetOptionGroup("CalVal").GetOption("Vol").Value = true; //always true if API calculation
            }

            // Both the volume and mass calorific values and their uncertainties are always passed.
            // The CalVal option chosen above decides which of them b301 uses.
            b301.GetInput("CVvol").Value = bl008.GetOutput("CVvol").Value;
            b301.GetInput("CVvol").Units = bl008.GetOutput("CVvol").Units;
            b301.GetInput("CVmass").Value = bl008.GetOutput("CVmass").Value;
            b301.GetInput("CVmass").Units = bl008.GetOutput("CVmass").Units;
            b301.GetInput("UVolCal").Value = bl008.GetOutput("ExpAbsCVvol").Value;
            b301.GetInput("UVolCal").Units = bl008.GetOutput("ExpAbsCVvol").Units;
            b301.GetInput("UMassCal").Value = bl008.GetOutput("ExpAbsCVmass").Value;
            b301.GetInput("UMassCal").Units = bl008.GetOutput("ExpAbsCVmass").Units;
            b301.GetInput("UVolCalRelative").Value = bl008.GetOutput("ExpRelCVvol").Value;
            b301.GetInput("UVolCalRelative").Units = bl008.GetOutput("ExpRelCVvol").Units;
            b301.GetInput("UMassCalRelative").Value = bl008.GetOutput("RelAbsCVmass").Value;
            b301.GetInput("UMassCalRelative").Units = bl008.GetOutput("RelAbsCVmass").Units;
        }
    }
}
