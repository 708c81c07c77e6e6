/*
 * Sets up a gas venturi uncertainty calculation that extends the inherited one: a line-density
 * block (b005) and a standard-density block (b601) are added alongside b006 and b008. After the
 * inherited calculation runs, CalculateModule copies pressure, temperature, their expanded
 * uncertainties, the DP/P correlation array, the 22-component composition and its mole-fraction
 * uncertainties into b005. It then passes b005's line density and its expanded uncertainty on to
 * b601. A handler set up in the constructor keeps neopentane on b005 and b006 equal to the
 * neo-Pentane input on b004.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN321 : GasVenturi601
    {
        public const string CalcTitle = "Gas Venturi (Calc Dens, Calc Std Dens, Calc CV)";
        public const string UncertaintyCalcRef = "UN-321";
        /// <summary>
        /// Created with the instance so the constructor can add it to Blocks and set its options
        /// before any calculation reads it.
        /// </summary>
        BL005 b005 = new BL005_NoNeoPentane();        

        public UN321() : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b005);
            Blocks.Add(b006);
            Blocks.Add(b008);
            Blocks.Add(b601);
            // Selects option "94" in the "Std" group for density; CalculateModule later writes
            // KFactor even though the input is inactive.
            b005.GetOptionGroup("Std").GetOption("94").Value = true;
            b005.GetInput("KFactor").IsActive = false;
            // Any later change of the b004 neo-Pentane value is copied at once into the matching
            // inputs of the density block and b006, without waiting for CalculateModule.
            b004.GetInput("neo-Pentane").PropertyChanged += (sender, e) =>
            {
                // Other property notifications, such as a change of Units, are ignored so only
                // value edits are copied.
                if (e.PropertyName != "Value")
                    return;
                var in_dens_neoPentane = b005.GetInput("2-Dimethylpropane (Neopentane)");
                var in_ga8_neoPentane = b006.GetInput("2-Dimethylpropane (Neopentane)");
                // The chained assignment gives b006 the sender's value first, then gives the same
                // value to b005.
                in_dens_neoPentane.Value = in_ga8_neoPentane.Value = (sender as Input).Value;
            };

            // Points the calculation hook at the private method below, which calls the base
            // calculation itself.
            CalculateModuleMethod = CalculateModule;
        }

        /// <summary>
        /// Overriding with an empty body means the base version of this step does not run for this
        /// class.
        /// </summary>
        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        private void CalculateModule()
        {
            // DP/P Correlation for Multiplier
            var cls = b004.GetCoverageFactor();
            // Composition MCL
            var comps = b004.GetCompositionInputs();
            // Mole Fraction
            var uncor = b004.GetUncertaintyOutputs();

            // The b004 coverage factor, composition and uncertainties are read before the
            // inherited calculation runs and then used below.
            base.CalculateModule();

            // Density Calc Pressure K Factor
            b005.GetInput("KFactor").Value = kfactor.Value;

            // Density Calc Pressure
            b005.GetInput("Pressure").Units = aps.Units;
            // The value comes from absolutePressureValue, and its units are taken from aps on the
            // line above.
            b005.GetInput("Pressure").Value = absolutePressureValue;

            // Density Calc Pressure Pressure Unit
            b005.pressureUnit.Units = pressureUnit.Units;

            // Density Calc Uncertainty Pressure Units
            b005.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;

            // Density Calc Uncertainty Pressure uncertainty
            b005.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;

            // Density Calc temperature
            b005.GetInput("Temperature").Units = temperatureInput.Units;

            // Density Calc temperature
            b005.GetInput("Temperature").Value = temperatureInput.Value;

            // Density Calc uncertainty temperature units
            b005.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;

            //Density Calc uncertainty temperature value
            b005.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

            // Density Calc pressure DP/P uncertainty value array
            b005.PDDivArray = cls;

            // Density Calc mole percentage of composition
            b005.GetInput("Methane").Value = comps[0];
            // Indices follow b004's composition order, so comps needs at least 22 entries (0 to
            // 21), and reordering either side mismatches the components.
            b005.GetInput("Ethane").Value = comps[1];
            b005.GetInput("Propane").Value = comps[2];
            b005.GetInput("n-Butane").Value = comps[3];
            b005.GetInput("i-Butane").Value = comps[4];
            b005.GetInput("n-Pentane").Value = comps[5];
            b005.GetInput("i-Pentane").Value = comps[6];
            b005.GetInput("neo-Pentane").Value = comps[7];
            b005.GetInput("n-Hexane").Value = comps[8];
            b005.GetInput("n-Heptane").Value = comps[9];
            b005.GetInput("n-Octane").Value = comps[10];
            b005.GetInput("n-Nonane").Value = comps[11];
            b005.GetInput("n-Decane").Value = comps[12];
            b005.GetInput("Nitrogen").Value = comps[13];
            b005.GetInput("CarbonDioxide").Value = comps[14];
            b005.GetInput("Hydrogen").Value = comps[15];
            b005.GetInput("Water").Value = comps[16];
            b005.GetInput("HydrogenSulphide").Value = comps[17];
            b005.GetInput("Helium").Value = comps[18];
            b005.GetInput("Argon").Value = comps[19];
            b005.GetInput("CarbonMonoxide").Value = comps[20];
            b005.GetInput("Oxygen").Value = comps[21];

            // Density Calc Uncertainty mole percentage of composition
            b005.GetInput("MolMethane").Value = uncor[0];
            // Same 0 to 21 order as the composition block above: uncor[7], for example, goes to
            // Molneo-Pentane.
            b005.GetInput("MolEthane").Value = uncor[1];
            b005.GetInput("MolPropane").Value = uncor[2];
            b005.GetInput("Moln-Butane").Value = uncor[3];
            b005.GetInput("Moli-Butane").Value = uncor[4];
            b005.GetInput("Moln-Pentane").Value = uncor[5];
            b005.GetInput("Moli-Pentane").Value = uncor[6];
            b005.GetInput("Molneo-Pentane").Value = uncor[7];
            b005.GetInput("Moln-Hexane").Value = uncor[8];
            b005.GetInput("Moln-Heptane").Value = uncor[9];
            b005.GetInput("Moln-Octane").Value = uncor[10];
            b005.GetInput("Moln-Nonane").Value = uncor[11];
            b005.GetInput("Moln-Decane").Value = uncor[12];
            b005.GetInput("MolNitrogen").Value = uncor[13];
            b005.GetInput("MolCarbonDioxide").Value = uncor[14];
            b005.GetInput("MolHydrogen").Value = uncor[15];
            b005.GetInput("MolWater").Value = uncor[16];
            b005.GetInput("MolHydrogenSulphide").Value = uncor[17];
            b005.GetInput("MolHelium").Value = uncor[18];
            b005.GetInput("MolArgon").Value = uncor[19];
            b005.GetInput("MolCarbonMonoxide").Value = uncor[20];
            b005.GetInput("MolOxygen").Value = uncor[21];

            // Std Density Calc Density
            b601.GetInput("Density").Value = b005.GetOutput("LineDensity").Value;
            b601.GetInput("Density").Units = b005.GetOutput("LineDensity").Units;

            // Std Density Calc Uncertainty density value
            b601.GetInput("UDensity").Value = b005.GetOutput("ExpAbsDensity").Value;
            b601.GetInput("UDensity").Units = b005.GetOutput("ExpAbsDensity").Units;
        }
    }
}
