/*
 * Builds an orifice gas uncertainty calculation by chaining three gas property blocks into the
 * b301 uncertainty module. The constructor registers b005, b006, b008 and b301 in Blocks,
 * deactivates inputs that are filled in code, and mirrors b004's neo-Pentane value into the
 * neopentane inputs of b005 and b006 through a change handler. On each pass CalculateModule runs
 * the inherited gas calculation first. It then copies pressure, temperature, their uncertainties,
 * 22 composition values, their uncertainties and coverage factors into b005, b006 and b008. Last,
 * it copies line density, standard density and calorific value results, with their uncertainties
 * and units, into b301.
 */
using Mitevik.Pelrevo.Calculation;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Extends the gas base class, whose members b001, b003, b004, b301, aps, pressureUnit,
    /// kFactorInput, temperatureInput and absolutePressureValue are read below.
    /// </summary>
    public class UN301 : UN300_Gas
    {
        public const string CalcTitle = "Gas Orifice (Calc Dens, Calc Std Dens, Calc CV)";
        public const string UncertaintyCalcRef = "UN-301";
        /// <summary>
        /// b005 and b006 are created as their NoNeoPentane variants, and the constructor
        /// deactivates their neopentane inputs and feeds them from b004 instead.
        /// </summary>
        protected BL005 b005 = new BL005_NoNeoPentane();
        protected BL006 b006 = new BL006_NoNeoPentane();
        /// <summary>
        /// b008 uses the plain class and gets no neopentane wiring in the constructor.
        /// </summary>
        protected BL008 b008 = new BL008();

        /// <summary>
        /// Gas Orifice (Calc Dens, Calc Std Dens, Calc CV)
        /// 
        /// This uncertainty  calculation is designed for an orifice meter in which the flowrate is measured for one component, 
        /// the density, standard density, and CV of the gas is calculated, and is used in a downstream calculation.
        /// This calculation utilizes the line density calculation BL-005.
        /// This calculation utilizes the standard density calculation BL-006.
        /// This calculation utilizes the calorific value calculation BL-008.
        /// This calculation also utilizes the uncertainty module BL-301.
        /// </summary>
        public UN301() : base()
        {
            // Title and UncertaintyRef are set from the class constants, so a UN301 instance
            // always reports these two strings.
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // The three property blocks are added ahead of b301, the module that consumes their
            // outputs.
            Blocks.Add(b005);
            Blocks.Add(b006);
            Blocks.Add(b008);
            Blocks.Add(b301);

            // At construction b005's "Std" option group is set to the option named "94";
            // CalculateModule never changes it, so any later choice comes from outside this class.
            b005.GetOptionGroup("Std").GetOption("94").Value = true;

            // KFactor is turned off in all three blocks because CalculateModule overwrites it from
            // kFactorInput on every run.
            b005.GetInput("KFactor").IsActive = false;
            b006.GetInput("KFactor").IsActive = false;
            b008.GetInput("KFactor").IsActive = false;


            // b301's CorrelationCoeff option group is marked inactive; this class never sets or
            // reads it.
            b301.GetOptionGroup("CorrelationCoeff").IsActive = false;

            // Both lookups run once, and the lambda below keeps these two Input references for the
            // object's lifetime.
            Input oneDensity = b005.GetInput("2-Dimethylpropane (Neopentane)");
            Input oneGasVCF = b006.GetInput("2-Dimethylpropane (Neopentane)");

            // The chained assignment deactivates both inputs, because their values come from the
            // handler below rather than being entered directly.
            oneDensity.IsActive = oneGasVCF.IsActive = false;
            // Subscribing to b004's neo-Pentane input keeps both neopentane inputs in step with it
            // as soon as its value changes, without waiting for a calculation pass.
            b004.GetInput("neo-Pentane").PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
            {
                // Other property changes, such as Units or IsActive, are ignored, so only a new
                // Value is copied across.
                if (e.PropertyName != nameof(Input.Value)) { return; }
                double data = ((Input)sender).Value;
                // One value is written to both targets, e.g. a neo-Pentane change to 0.02 makes
                // both oneGasVCF and oneDensity 0.02.
                oneDensity.Value = oneGasVCF.Value = data;
            };

            // The private CalculateModule is assigned to the CalculateModuleMethod hook, so the
            // per-pass wiring below belongs to this object.
            CalculateModuleMethod = CalculateModule;
        }

        /// <summary>
        /// Data moves one way through these blocks, b001/b003/b004 into b005/b006/b008 and then
        /// into b301, and each pass overwrites every input it touches.
        /// </summary>
        private void CalculateModule()
        {
            // This must run first, so that the values read below from b001, b003, b004, kFactorInput, temperatureInput
            // and aps are the ones from this pass rather than the previous one.
            base.CalculateModule();

            // The same kFactorInput value is used as KFactor for b005, b006 and b008, so the three blocks
            // stay on one coverage factor.
            b005.GetInput("KFactor").Value = kFactorInput.Value;
            // Line pressure reaches b005 in aps units, with its expanded absolute uncertainty
            // taken from b001. Units are copied beside each value so the number keeps its source
            // meaning.
            b005.GetInput("Pressure").Units = aps.Units;
            (b005.GetInput("Pressure")).Value = absolutePressureValue;
            (b005.GetInput("UPress")).Units = b001.GetOutput("ExpAbsUnc").Units;
            (b005.GetInput("UPress")).Value = b001.GetOutput("ExpAbsUnc").Value;
            // Temperature is copied from temperatureInput, and its expanded absolute uncertainty
            // from b003's ExpAbsUnc output, each with units.
            b005.GetInput("Temperature").Units = temperatureInput.Units;
            (b005.GetInput("Temperature")).Value = temperatureInput.Value;
            b005.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            (b005.GetInput("UTemp")).Value = b003.GetOutput("ExpAbsUnc").Value;

            b006.GetInput("KFactor").Value = kFactorInput.Value;

            b008.GetInput("KFactor").Value = kFactorInput.Value;

            // All three arrays come from b004 after base.CalculateModule has run. compArray and
            // uArray are read at indices 0 to 21, so each needs at least 22 entries or indexing
            // throws.
            double[] coverageFactorArray = b004.GetCoverageFactor();
            double[] compArray = b004.GetCompositionInputs();
            double[] uArray = b004.GetUncertaintyOutputs();

            #region pres-unc
            // b005 receives the same coverage factor array object as b006 and b008, and its
            // pressure unit follows the base pressureUnit.
            b005.PDDivArray = coverageFactorArray;
            b005.pressureUnit.Units = pressureUnit.Units;

            // Composition is mapped by a fixed index order that all three blocks share: 0 is
            // Methane, 7 is neo-Pentane and 21 is Oxygen. Reordering b004's arrays would silently
            // misassign components.
            b005.GetInput("Methane").Value = compArray[0];
            b005.GetInput("Ethane").Value = compArray[1];
            b005.GetInput("Propane").Value = compArray[2];
            b005.GetInput("n-Butane").Value = compArray[3];
            b005.GetInput("i-Butane").Value = compArray[4];
            b005.GetInput("n-Pentane").Value = compArray[5];
            b005.GetInput("i-Pentane").Value = compArray[6];
            b005.GetInput("neo-Pentane").Value = compArray[7];
            b005.GetInput("n-Hexane").Value = compArray[8];
            b005.GetInput("n-Heptane").Value = compArray[9];
            b005.GetInput("n-Octane").Value = compArray[10];
            b005.GetInput("n-Nonane").Value = compArray[11];
            b005.GetInput("n-Decane").Value = compArray[12];
            b005.GetInput("Nitrogen").Value = compArray[13];
            b005.GetInput("CarbonDioxide").Value = compArray[14];
            b005.GetInput("Hydrogen").Value = compArray[15];
            b005.GetInput("Water").Value = compArray[16];
            b005.GetInput("HydrogenSulphide").Value = compArray[17];
            b005.GetInput("Helium").Value = compArray[18];
            b005.GetInput("Argon").Value = compArray[19];
            b005.GetInput("CarbonMonoxide").Value = compArray[20];
            b005.GetInput("Oxygen").Value = compArray[21];

            // Each "Mol" input takes the uncertainty at the same index as its component, e.g.
            // uArray[0] goes to MolMethane and uArray[7] to Molneo-Pentane.
            b005.GetInput("MolMethane").Value = uArray[0];
            b005.GetInput("MolEthane").Value = uArray[1];
            b005.GetInput("MolPropane").Value = uArray[2];
            b005.GetInput("Moln-Butane").Value = uArray[3];
            b005.GetInput("Moli-Butane").Value = uArray[4];
            b005.GetInput("Moln-Pentane").Value = uArray[5];
            b005.GetInput("Moli-Pentane").Value = uArray[6];
            b005.GetInput("Molneo-Pentane").Value = uArray[7];
            b005.GetInput("Moln-Hexane").Value = uArray[8];
            b005.GetInput("Moln-Heptane").Value = uArray[9];
            b005.GetInput("Moln-Octane").Value = uArray[10];
            b005.GetInput("Moln-Nonane").Value = uArray[11];
            b005.GetInput("Moln-Decane").Value = uArray[12];
            b005.GetInput("MolNitrogen").Value = uArray[13];
            b005.GetInput("MolCarbonDioxide").Value = uArray[14];
            b005.GetInput("MolHydrogen").Value = uArray[15];
            b005.GetInput("MolWater").Value = uArray[16];
            b005.GetInput("MolHydrogenSulphide").Value = uArray[17];
            b005.GetInput("MolHelium").Value = uArray[18];
            b005.GetInput("MolArgon").Value = uArray[19];
            b005.GetInput("MolCarbonMonoxide").Value = uArray[20];
            b005.GetInput("MolOxygen").Value = uArray[21];
            #endregion

            #region std-unc
            // b006 gets no pressure or temperature here, only coverage factors, composition and
            // composition uncertainties.
            b006.PDDivArray = coverageFactorArray;
            // Same index-to-component mapping as for b005.
            b006.GetInput("Methane").Value = compArray[0];
            b006.GetInput("Ethane").Value = compArray[1];
            b006.GetInput("Propane").Value = compArray[2];
            b006.GetInput("n-Butane").Value = compArray[3];
            b006.GetInput("i-Butane").Value = compArray[4];
            b006.GetInput("n-Pentane").Value = compArray[5];
            b006.GetInput("i-Pentane").Value = compArray[6];
            b006.GetInput("neo-Pentane").Value = compArray[7];
            b006.GetInput("n-Hexane").Value = compArray[8];
            b006.GetInput("n-Heptane").Value = compArray[9];
            b006.GetInput("n-Octane").Value = compArray[10];
            b006.GetInput("n-Nonane").Value = compArray[11];
            b006.GetInput("n-Decane").Value = compArray[12];
            b006.GetInput("Nitrogen").Value = compArray[13];
            b006.GetInput("CarbonDioxide").Value = compArray[14];
            b006.GetInput("Hydrogen").Value = compArray[15];
            b006.GetInput("Water").Value = compArray[16];
            b006.GetInput("HydrogenSulphide").Value = compArray[17];
            b006.GetInput("Helium").Value = compArray[18];
            b006.GetInput("Argon").Value = compArray[19];
            b006.GetInput("CarbonMonoxide").Value = compArray[20];
            b006.GetInput("Oxygen").Value = compArray[21];


            // Uncertainties use the same index mapping as b005's Mol inputs.
            b006.GetInput("MolMethane").Value = uArray[0];
            b006.GetInput("MolEthane").Value = uArray[1];
            b006.GetInput("MolPropane").Value = uArray[2];
            b006.GetInput("Moln-Butane").Value = uArray[3];
            b006.GetInput("Moli-Butane").Value = uArray[4];
            b006.GetInput("Moln-Pentane").Value = uArray[5];
            b006.GetInput("Moli-Pentane").Value = uArray[6];
            b006.GetInput("Molneo-Pentane").Value = uArray[7];
            b006.GetInput("Moln-Hexane").Value = uArray[8];
            b006.GetInput("Moln-Heptane").Value = uArray[9];
            b006.GetInput("Moln-Octane").Value = uArray[10];
            b006.GetInput("Moln-Nonane").Value = uArray[11];
            b006.GetInput("Moln-Decane").Value = uArray[12];
            b006.GetInput("MolNitrogen").Value = uArray[13];
            b006.GetInput("MolCarbonDioxide").Value = uArray[14];
            b006.GetInput("MolHydrogen").Value = uArray[15];
            b006.GetInput("MolWater").Value = uArray[16];
            b006.GetInput("MolHydrogenSulphide").Value = uArray[17];
            b006.GetInput("MolHelium").Value = uArray[18];
            b006.GetInput("MolArgon").Value = uArray[19];
            b006.GetInput("MolCarbonMonoxide").Value = uArray[20];
            b006.GetInput("MolOxygen").Value = uArray[21];

            #endregion

            #region CVCal-unc

            // b008 is fed exactly like b006: coverage factors, composition and composition
            // uncertainties in the shared index order.
            b008.PDDivArray = coverageFactorArray;
            b008.GetInput("Methane").Value = compArray[0];
            b008.GetInput("Ethane").Value = compArray[1];
            b008.GetInput("Propane").Value = compArray[2];
            b008.GetInput("n-Butane").Value = compArray[3];
            b008.GetInput("i-Butane").Value = compArray[4];
            b008.GetInput("n-Pentane").Value = compArray[5];
            b008.GetInput("i-Pentane").Value = compArray[6];
            b008.GetInput("neo-Pentane").Value = compArray[7];
            b008.GetInput("n-Hexane").Value = compArray[8];
            b008.GetInput("n-Heptane").Value = compArray[9];
            b008.GetInput("n-Octane").Value = compArray[10];
            b008.GetInput("n-Nonane").Value = compArray[11];
            b008.GetInput("n-Decane").Value = compArray[12];
            b008.GetInput("Nitrogen").Value = compArray[13];
            b008.GetInput("CarbonDioxide").Value = compArray[14];
            b008.GetInput("Hydrogen").Value = compArray[15];
            b008.GetInput("Water").Value = compArray[16];
            b008.GetInput("HydrogenSulphide").Value = compArray[17];
            b008.GetInput("Helium").Value = compArray[18];
            b008.GetInput("Argon").Value = compArray[19];
            b008.GetInput("CarbonMonoxide").Value = compArray[20];
            b008.GetInput("Oxygen").Value = compArray[21];


            // Same uncertainty mapping as b005 and b006, so all three blocks see one composition
            // and one set of uncertainties.
            b008.GetInput("MolMethane").Value = uArray[0];
            b008.GetInput("MolEthane").Value = uArray[1];
            b008.GetInput("MolPropane").Value = uArray[2];
            b008.GetInput("Moln-Butane").Value = uArray[3];
            b008.GetInput("Moli-Butane").Value = uArray[4];
            b008.GetInput("Moln-Pentane").Value = uArray[5];
            b008.GetInput("Moli-Pentane").Value = uArray[6];
            b008.GetInput("Molneo-Pentane").Value = uArray[7];
            b008.GetInput("Moln-Hexane").Value = uArray[8];
            b008.GetInput("Moln-Heptane").Value = uArray[9];
            b008.GetInput("Moln-Octane").Value = uArray[10];
            b008.GetInput("Moln-Nonane").Value = uArray[11];
            b008.GetInput("Moln-Decane").Value = uArray[12];
            b008.GetInput("MolNitrogen").Value = uArray[13];
            b008.GetInput("MolCarbonDioxide").Value = uArray[14];
            b008.GetInput("MolHydrogen").Value = uArray[15];
            b008.GetInput("MolWater").Value = uArray[16];
            b008.GetInput("MolHydrogenSulphide").Value = uArray[17];
            b008.GetInput("MolHelium").Value = uArray[18];
            b008.GetInput("MolArgon").Value = uArray[19];
            b008.GetInput("MolCarbonMonoxide").Value = uArray[20];
            b008.GetInput("MolOxygen").Value = uArray[21];
            #endregion

            #region module-b301

            // b301 receives b005's line density and its expanded absolute uncertainty, each copied
            // with units.
            b301.GetInput("Density").Value = b005.GetOutput("LineDensity").Value;
            b301.GetInput("Density").Units = b005.GetOutput("LineDensity").Units;
            (b301.GetInput("UDensity")).Value = b005.GetOutput("ExpAbsDensity").Value;
            (b301.GetInput("UDensity")).Units = b005.GetOutput("ExpAbsDensity").Units;
            // Standard density is passed with both its expanded absolute and its expanded relative
            // uncertainty from b006.
            b301.GetInput("StdDensity").Value = b006.GetOutput("StdDensity").Value;
            b301.GetInput("StdDensity").Units = b006.GetOutput("StdDensity").Units;
            (b301.GetInput("UStdDensity")).Value = b006.GetOutput("ExpAbsStdDensity").Value;
            (b301.GetInput("UStdDensity")).Units = b006.GetOutput("ExpAbsStdDensity").Units;
            (b301.GetInput("URelativeStdDensity")).Value = b006.GetOutput("ExpRelStdDensity").Value;
            (b301.GetInput("URelativeStdDensity")).Units = b006.GetOutput("ExpRelStdDensity").Units;

            // b301's volumetric and mass calorific value choices mirror b008's CalVal options on
            // every pass.
            b301.GetOptionGroup("CalVal").GetOption("Vol").Value = b008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue;
            b301.GetOptionGroup("CalVal").GetOption("Mass").Value = b008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue;
            //force if API
            if (b008.GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                // This runs after the copy above, so with b008's API option on, b301's Vol option
                // ends up true even if b008's Vol was false; Mass keeps whatever was copied, so
                // both can be true.
                b301.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }

            // Volumetric and mass calorific values are both copied regardless of which CalVal
            // options are set.
            b301.GetInput("CVvol").Value = b008.GetOutput("CVvol").Value;
            b301.GetInput("CVvol").Units = b008.GetOutput("CVvol").Units;
            b301.GetInput("CVmass").Value = b008.GetOutput("CVmass").Value;
            b301.GetInput("CVmass").Units = b008.GetOutput("CVmass").Units;

            // Expanded absolute uncertainties of both calorific values follow, with units.
            b301.GetInput("UVolCal").Value = b008.GetOutput("ExpAbsCVvol").Value;
            b301.GetInput("UVolCal").Units = b008.GetOutput("ExpAbsCVvol").Units;
            b301.GetInput("UMassCal").Value = b008.GetOutput("ExpAbsCVmass").Value;
            b301.GetInput("UMassCal").Units = b008.GetOutput("ExpAbsCVmass").Units;

            // Relative calorific value uncertainties are copied last, each taken with its own
            // units from the b008 output named here.
            b301.GetInput("UVolCalRelative").Value = b008.GetOutput("ExpRelCVvol").Value;
            b301.GetInput("UVolCalRelative").Units = b008.GetOutput("ExpRelCVvol").Units;
            b301.GetInput("UMassCalRelative").Value = b008.GetOutput("RelAbsCVmass").Value;
            b301.GetInput("UMassCalRelative").Units = b008.GetOutput("RelAbsCVmass").Units;
            #endregion
        }
    }
}
