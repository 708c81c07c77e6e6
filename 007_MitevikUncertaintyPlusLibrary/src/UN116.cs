/*
 * Builds a gas cone meter uncertainty calculation by adding four blocks (bl005, bl006, bl008,
 * bl501) to the blocks inherited from UN300_Gas and wiring values between them. The constructor
 * registers the blocks and switches off block inputs that the module fills itself. It also
 * forwards the neo-pentane value from b004 into bl005 and bl006. InitInputs caches the shared
 * module inputs. CalculateModule runs the inherited calculation, copies pressure, differential
 * pressure, temperature, KFactor and gas composition into the blocks, then feeds their results
 * into bl501, whose nine outputs InitOutputs exposes as three flow and uncertainty groups.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Members used but not declared here (b001, b002Lo/Mid/Hi, b003, b004, b301, aps,
    /// gaugePressureInput, atmosphericPressureInput, pressureUnit, stationUncOptionGroup and the
    /// pressure values) come from the UN300_Gas chain.
    /// </summary>
    public class UN116 : UN300_Gas
    {
        /// <summary>
        /// Copied into Title in the constructor.
        /// </summary>
        public const string CalcTitle = "Gas Cone Meter";
        /// <summary>
        /// Copied into UncertaintyRef in the constructor.
        /// </summary>
        public const string UncertaintyCalcRef = "UN-116";

        /// <summary>
        /// Cached in InitInputs and read in CalculateModule, so it stays null until InitInputs has
        /// run.
        /// </summary>
        Input temperatureInput;
        Input diffPressureInput;
        Input kfactor;
        /// <summary>
        /// Field initializers run before the base constructor, so these blocks already exist when
        /// the constructor body adds them to Blocks.
        /// </summary>
        BL005 bl005 = new BL005_NoNeoPentane();
        BL006 bl006 = new BL006_NoNeoPentane();
        BL008 bl008 = new BL008();
        BL501 bl501 = new BL501();

        /// <summary>
        /// Runs after the base constructor, so the inherited blocks can be configured here.
        /// </summary>
        public UN116()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            Blocks.Add(bl005);
            Blocks.Add(bl006);
            Blocks.Add(bl008);
            Blocks.Add(bl501);

            // Initialise things
            b001.GetInput("Pressure").IsActive = false;    // Use abs pressure
            // On each differential pressure block, Pressure is passed to ExcludeActivation rather
            // than switched off; CalculateModule still fills it with the absolute pressure.
            b002Lo.ExcludeActivation(b002Lo.GetInput("Pressure"));
            // Differential pressure comes from the module's own DiffPressure input, so the block's
            // copy is switched off.
            b002Lo.GetInput("DiffPressure").IsActive = false;
            b002Mid.ExcludeActivation(b002Mid.GetInput("Pressure"));
            b002Mid.GetInput("DiffPressure").IsActive = false;
            b002Hi.ExcludeActivation(b002Hi.GetInput("Pressure"));
            b002Hi.GetInput("DiffPressure").IsActive = false;
            // Temperature is copied from the module input in CalculateModule.
            b003.GetInput("Temperature").IsActive = false;
            // Every block's KFactor input is switched off because CalculateModule copies the
            // single module KFactor into each one.
            b001.GetInput("KFactor").IsActive = false;
            b002Lo.GetInput("KFactor").IsActive = false;
            b002Mid.GetInput("KFactor").IsActive = false;
            b002Hi.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            // Only Hi and Mid are retitled here; b002Lo keeps its inherited title.
            b002Hi.Title = "Differential Pressure (Hi)";
            b002Mid.Title = "Differential Pressure (Mid)";
            // Preselects the "94" option in bl005's "Std" group as the starting choice.
            bl005.GetOptionGroup("Std").GetOption("94").Value = true;
            b001.GetInput("KFactor").IsActive = false;
            b002Lo.GetInput("KFactor").IsActive = false;
            b002Mid.GetInput("KFactor").IsActive = false;
            b002Hi.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            // The four added blocks also take their KFactor from the module.
            bl005.GetInput("KFactor").IsActive = false;
            bl006.GetInput("KFactor").IsActive = false;
            bl008.GetInput("KFactor").IsActive = false;
            // bl501 receives the absolute pressure at the end of CalculateModule, so its own
            // Pressure input is switched off.
            bl501.GetInput("Pressure").IsActive = false;
            bl501.GetInput("KFactor").IsActive = false;
            // Switches off the station uncertainty option group inherited from the base
            // calculation.
            stationUncOptionGroup.IsActive = false;
            // Copy over neo-pentane value to BL005 and BL006
            b004.GetInput("neo-Pentane").PropertyChanged += (sender, e) =>
            {
                // Only changes to Value are forwarded; changes to other properties of the input
                // are ignored.
                if (e.PropertyName != "Value") return;
                // The chained assignment gives bl005 and bl006 the same value. The cast requires
                // the event sender to be an Input.
                bl005.GetInput("2-Dimethylpropane (Neopentane)").Value =
                    bl006.GetInput("2-Dimethylpropane (Neopentane)").Value =
                    ((Input)sender).Value;
            };

            // CalculateModule is private, so it is handed to the base through this delegate.
            CalculateModuleMethod = CalculateModule;
        }

        /// <summary>
        /// base.InitInputs must run first, because KFactor, DiffPressure and Temperature are only
        /// looked up here and must already exist.
        /// </summary>
        protected override void InitInputs()
        {
            base.InitInputs();
            kfactor = GetInput("KFactor");
            diffPressureInput = GetInput("DiffPressure");
            // Adds the pressure unit selector, defaulting to kgf/cm2, and stores it in the
            // inherited pressureUnit field.
            pressureUnit = AddInput("Inputs", "PressureUnit",
                "pressure unit", 60, false, new UTPressureU(), PressureUUnits.kgfpercm2);
            temperatureInput = GetInput("Temperature");
        }

        protected override void InitOutputs()
        {
            // Re-exposes bl501's results as module outputs, so the module reports exactly what
            // bl501 computes.
            Output massFlowRate = AddOutput(bl501.GetOutput("MassFlowRate"), true);
            Output massExpAbsUnc = AddOutput(bl501.GetOutput("MassExpAbsUnc"), true);
            Output massExpRelUnc = AddOutput(bl501.GetOutput("MassExpRelUnc"), true);
            Output stdFlowRate = AddOutput(bl501.GetOutput("StdFlowRate"), true);
            Output stdExpAbsUnc = AddOutput(bl501.GetOutput("StdExpAbsUnc"), true);
            Output stdExpRelUnc = AddOutput(bl501.GetOutput("StdExpRelUnc"), true);
            Output energyFlowRate = AddOutput(bl501.GetOutput("EnergyFlowRate"), true);
            Output energyExpAbsUnc = AddOutput(bl501.GetOutput("EnergyExpAbsUnc"), true);
            Output energyExpRelUnc = AddOutput(bl501.GetOutput("EnergyExpRelUnc"), true);

            // Sets the display units; the absolute energy uncertainty is set to MJ per day while
            // energy flow is set to MWh per day.
            massFlowRate.Units = MassPerTimeUnits.KgPerd;
            stdFlowRate.Units = StandardVolumePerTimeUnits.m3perd;
            energyFlowRate.Units = EnergyPerTimeUnits.MWHrperd;
            massExpAbsUnc.Units = MassPerTimeUnits.KgPerd;
            stdExpAbsUnc.Units = StandardVolumePerTimeUnits.m3perd;
            energyExpAbsUnc.Units = EnergyPerTimeUnits.MJperd;

            // Groups each flow rate with its absolute and relative expanded uncertainty under one
            // label.
            AddUncertaintyOutput("Mass flow", massFlowRate, massExpAbsUnc, massExpRelUnc);
            AddUncertaintyOutput("Standard volume flow", stdFlowRate, stdExpAbsUnc, stdExpRelUnc);
            AddUncertaintyOutput("Energy flow", energyFlowRate, energyExpAbsUnc, energyExpRelUnc);
        }

        /// <summary>
        /// base.InitActivations runs first, so custom activations added below it come before any
        /// module activations.
        /// </summary>
        protected override void InitActivations()
        {
            base.InitActivations();
            // Add custom activations here before any module activations
        }

        /// <summary>
        /// Because this private method shares its name with the inherited one, base.CalculateModule
        /// is needed to run the inherited calculation first.
        /// </summary>
        private void CalculateModule()
        {
            base.CalculateModule();

            // BL001 : Pressure
            b001.GetInput("Pressure").Units = aps.Units;  // Absolute pressure
            // Carries both the absolute pressure and the gauge pressure, each with its units, into
            // b001.
            b001.GetInput("Pressure").Value = absolutePressureValue;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            b001.GetInput("KFactor").Value = kfactor.Value;

            // BL002 : Differential Pressure
            b002Lo.GetInput("KFactor").Value = kfactor.Value;
            // Lo, Mid and Hi all receive the same differential pressure, absolute pressure and
            // KFactor.
            b002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Lo.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Lo.GetInput("Pressure").Units = aps.Units;  // Absolute pressure
            b002Lo.GetInput("Pressure").Value = absolutePressureValue;
            b002Mid.GetInput("KFactor").Value = kfactor.Value;
            b002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Mid.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Mid.GetInput("Pressure").Units = aps.Units;  // Absolute pressure
            b002Mid.GetInput("Pressure").Value = absolutePressureValue;
            b002Hi.GetInput("KFactor").Value = kfactor.Value;
            b002Hi.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Hi.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Hi.GetInput("Pressure").Units = aps.Units;  // Absolute pressure
            b002Hi.GetInput("Pressure").Value = absolutePressureValue;

            // BL003 : Temperature
            b003.GetInput("KFactor").Value = kfactor.Value;
            // Units are copied before the value so that the value is read in the module's
            // temperature units.
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;
            
            // BL005 : Calculate uncertainty for line density
            bl005.GetInput("KFactor").Value = kfactor.Value;
            bl005.GetInput("Pressure").Units = aps.Units;
            bl005.GetInput("Pressure").Value = absolutePressureValue;
            // Reads b001's and b003's expanded uncertainties after their inputs were set above, so
            // the pressure and temperature uncertainties passed to bl005 reflect this run.
            bl005.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            bl005.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            bl005.GetInput("Temperature").Units = temperatureInput.Units;
            bl005.GetInput("Temperature").Value = temperatureInput.Value;
            bl005.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            bl005.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

            // BL006 : Calculate uncertainty for standard density
            bl006.GetInput("KFactor").Value = kfactor.Value;

            // BL008 : Calculate uncertainty for calorific value
            bl008.GetInput("KFactor").Value = kfactor.Value;

            // Transfer composition data to required modules
            double[] uncoef = b004.GetCoverageFactor();
            // The three arrays are indexed 0 to 21 in a fixed component order (methane first,
            // oxygen last); an array shorter than 22 elements throws IndexOutOfRangeException
            // partway through the transfer.
            double[] comp = b004.GetCompositionInputs();
            double[] moles = b004.GetUncertaintyOutputs();
            // BL005
            bl005.PDDivArray = uncoef;
            bl005.GetInput("Methane").Value = comp[0];
            bl005.GetInput("Ethane").Value = comp[1];
            bl005.GetInput("Propane").Value = comp[2];
            bl005.GetInput("n-Butane").Value = comp[3];
            bl005.GetInput("i-Butane").Value = comp[4];
            bl005.GetInput("n-Pentane").Value = comp[5];
            bl005.GetInput("i-Pentane").Value = comp[6];
            // Index 7 fills the neo-Pentane input. The handler in the constructor separately fills
            // bl005's and bl006's "2-Dimethylpropane (Neopentane)" input.
            bl005.GetInput("neo-Pentane").Value = comp[7];
            bl005.GetInput("n-Hexane").Value = comp[8];
            bl005.GetInput("n-Heptane").Value = comp[9];
            bl005.GetInput("n-Octane").Value = comp[10];
            bl005.GetInput("n-Nonane").Value = comp[11];
            bl005.GetInput("n-Decane").Value = comp[12];
            bl005.GetInput("Nitrogen").Value = comp[13];
            bl005.GetInput("CarbonDioxide").Value = comp[14];
            bl005.GetInput("Hydrogen").Value = comp[15];
            bl005.GetInput("Water").Value = comp[16];
            bl005.GetInput("HydrogenSulphide").Value = comp[17];
            bl005.GetInput("Helium").Value = comp[18];
            bl005.GetInput("Argon").Value = comp[19];
            bl005.GetInput("CarbonMonoxide").Value = comp[20];
            bl005.GetInput("Oxygen").Value = comp[21];
            // The moles array follows the same index order as comp, so moles[k] belongs to the
            // component at comp[k].
            bl005.GetInput("MolMethane").Value = moles[0];
            bl005.GetInput("MolEthane").Value = moles[1];
            bl005.GetInput("MolPropane").Value = moles[2];
            bl005.GetInput("Moln-Butane").Value = moles[3];
            bl005.GetInput("Moli-Butane").Value = moles[4];
            bl005.GetInput("Moln-Pentane").Value = moles[5];
            bl005.GetInput("Moli-Pentane").Value = moles[6];
            bl005.GetInput("Molneo-Pentane").Value = moles[7];
            bl005.GetInput("Moln-Hexane").Value = moles[8];
            bl005.GetInput("Moln-Heptane").Value = moles[9];
            bl005.GetInput("Moln-Octane").Value = moles[10];
            bl005.GetInput("Moln-Nonane").Value = moles[11];
            bl005.GetInput("Moln-Decane").Value = moles[12];
            bl005.GetInput("MolNitrogen").Value = moles[13];
            bl005.GetInput("MolCarbonDioxide").Value = moles[14];
            bl005.GetInput("MolHydrogen").Value = moles[15];
            bl005.GetInput("MolWater").Value = moles[16];
            bl005.GetInput("MolHydrogenSulphide").Value = moles[17];
            bl005.GetInput("MolHelium").Value = moles[18];
            bl005.GetInput("MolArgon").Value = moles[19];
            bl005.GetInput("MolCarbonMonoxide").Value = moles[20];
            bl005.GetInput("MolOxygen").Value = moles[21];
            // BL006
            bl006.PDDivArray = uncoef;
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
            bl006.GetInput("MolMethane").Value = moles[0];
            bl006.GetInput("MolEthane").Value = moles[1];
            bl006.GetInput("MolPropane").Value = moles[2];
            bl006.GetInput("Moln-Butane").Value = moles[3];
            bl006.GetInput("Moli-Butane").Value = moles[4];
            bl006.GetInput("Moln-Pentane").Value = moles[5];
            bl006.GetInput("Moli-Pentane").Value = moles[6];
            bl006.GetInput("Molneo-Pentane").Value = moles[7];
            bl006.GetInput("Moln-Hexane").Value = moles[8];
            bl006.GetInput("Moln-Heptane").Value = moles[9];
            bl006.GetInput("Moln-Octane").Value = moles[10];
            bl006.GetInput("Moln-Nonane").Value = moles[11];
            bl006.GetInput("Moln-Decane").Value = moles[12];
            bl006.GetInput("MolNitrogen").Value = moles[13];
            bl006.GetInput("MolCarbonDioxide").Value = moles[14];
            bl006.GetInput("MolHydrogen").Value = moles[15];
            bl006.GetInput("MolWater").Value = moles[16];
            bl006.GetInput("MolHydrogenSulphide").Value = moles[17];
            bl006.GetInput("MolHelium").Value = moles[18];
            bl006.GetInput("MolArgon").Value = moles[19];
            bl006.GetInput("MolCarbonMonoxide").Value = moles[20];
            bl006.GetInput("MolOxygen").Value = moles[21];
            // BL008
            bl008.PDDivArray = uncoef;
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
            bl008.GetInput("MolMethane").Value = moles[0];
            bl008.GetInput("MolEthane").Value = moles[1];
            bl008.GetInput("MolPropane").Value = moles[2];
            bl008.GetInput("Moln-Butane").Value = moles[3];
            bl008.GetInput("Moli-Butane").Value = moles[4];
            bl008.GetInput("Moln-Pentane").Value = moles[5];
            bl008.GetInput("Moli-Pentane").Value = moles[6];
            bl008.GetInput("Molneo-Pentane").Value = moles[7];
            bl008.GetInput("Moln-Hexane").Value = moles[8];
            bl008.GetInput("Moln-Heptane").Value = moles[9];
            bl008.GetInput("Moln-Octane").Value = moles[10];
            bl008.GetInput("Moln-Nonane").Value = moles[11];
            bl008.GetInput("Moln-Decane").Value = moles[12];
            bl008.GetInput("MolNitrogen").Value = moles[13];
            bl008.GetInput("MolCarbonDioxide").Value = moles[14];
            bl008.GetInput("MolHydrogen").Value = moles[15];
            bl008.GetInput("MolWater").Value = moles[16];
            bl008.GetInput("MolHydrogenSulphide").Value = moles[17];
            bl008.GetInput("MolHelium").Value = moles[18];
            bl008.GetInput("MolArgon").Value = moles[19];
            bl008.GetInput("MolCarbonMonoxide").Value = moles[20];
            bl008.GetInput("MolOxygen").Value = moles[21];

            // BL501 : Calculate Cone Meter absolute & relative uncertainties
            bl501.GetInput("KFactor").Value = kfactor.Value;
            // K006 and K008 receive the InputUnit of bl006's and bl008's KFactor inputs, cast to
            // double, rather than their Value.
            bl501.GetInput("K006").Value = (double)bl006.GetInput("KFactor").InputUnit;
            bl501.GetInput("K008").Value = (double)bl008.GetInput("KFactor").InputUnit;
            bl501.GetInput("AtmosphericPressure").Units = atmosphericPressureInput.Units;
            // Uses the InputUnit indexer with the input's own Units, so the value handed over
            // matches the units set on the line above.
            bl501.GetInput("AtmosphericPressure").Value = atmosphericPressureInput.InputUnit[atmosphericPressureInput.Units];
            bl501.GetInput("DiffPressure").Units = diffPressureInput.Units;
            bl501.GetInput("DiffPressure").Value = diffPressureInput.Value;
            bl501.GetInput("Temperature").Units = temperatureInput.Units;
            bl501.GetInput("Temperature").Value = temperatureInput.Value;
            bl501.GetInput("StdDensity").Value = bl006.GetOutput("StdDensity").Value;
            bl501.GetInput("StdDensity").Units = bl006.GetOutput("StdDensity").Units;
            bl501.GetInput("UStdDensity").Value = bl006.GetOutput("ExpAbsStdDensity").Value;
            bl501.GetInput("UStdDensity").Units = bl006.GetOutput("ExpAbsStdDensity").Units;
            bl501.GetInput("URelativeStdDensity").Value = bl006.GetOutput("ExpRelStdDensity").Value;
            bl501.GetInput("URelativeStdDensity").Units = bl006.GetOutput("ExpRelStdDensity").Units;
            // Mirrors bl008's volume or mass calorific value choice into bl501.
            bl501.GetOptionGroup("CalVal").GetOption("Vol").Value = bl008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue;
            bl501.GetOptionGroup("CalVal").GetOption("Mass").Value = bl008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue;
            // Runs after the copy above, so when bl008's API calculation is selected, Vol is
            // forced on even if bl008's CalVal chose Mass.
            if (bl008.GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                bl501.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }
            // Passes both volumetric and mass calorific values and their uncertainties, whichever
            // option is active.
            bl501.GetInput("CVvol").Value = bl008.GetOutput("CVvol").Value;
            bl501.GetInput("CVvol").Units = bl008.GetOutput("CVvol").Units;
            bl501.GetInput("CVmass").Value = bl008.GetOutput("CVmass").Value;
            bl501.GetInput("CVmass").Units = bl008.GetOutput("CVmass").Units;
            bl501.GetInput("StdAbsCVvol").Value = bl008.GetOutput("StdAbsCVvol").Value;
            bl501.GetInput("StdAbsCVvol").Units = bl008.GetOutput("StdAbsCVvol").Units;
            bl501.GetInput("StdAbsCVmass").Value = bl008.GetOutput("StdAbsCVmass").Value;
            bl501.GetInput("StdAbsCVmass").Units = bl008.GetOutput("StdAbsCVmass").Units;
            bl501.GetInput("UVolCal").Value = bl008.GetOutput("ExpAbsCVvol").Value;
            bl501.GetInput("UVolCal").Units = bl008.GetOutput("ExpAbsCVvol").Units;
            bl501.GetInput("UMassCal").Value = bl008.GetOutput("ExpAbsCVmass").Value;
            bl501.GetInput("UMassCal").Units = bl008.GetOutput("ExpAbsCVmass").Units;
            bl501.GetInput("UVolCalRelative").Value = bl008.GetOutput("ExpRelCVvol").Value;
            bl501.GetInput("UVolCalRelative").Units = bl008.GetOutput("ExpRelCVvol").Units;
            // The relative mass calorific value uncertainty comes from bl008's RelAbsCVmass
            // output.
            bl501.GetInput("UMassCalRelative").Value = bl008.GetOutput("RelAbsCVmass").Value;
            bl501.GetInput("UMassCalRelative").Units = bl008.GetOutput("RelAbsCVmass").Units;
            // bl005's line density and its expanded absolute uncertainty become bl501's density
            // inputs.
            bl501.GetInput("Density").Value = bl005.GetOutput("LineDensity").Value;
            bl501.GetInput("Density").Units = bl005.GetOutput("LineDensity").Units;
            bl501.GetInput("UDensity").Value = bl005.GetOutput("ExpAbsDensity").Value;
            bl501.GetInput("UDensity").Units = bl005.GetOutput("ExpAbsDensity").Units;
            bl501.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            bl501.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            // The differential pressure uncertainty is taken from b301's UDiffPress input, not
            // from an output of the b002 blocks.
            bl501.GetInput("UDiffPress").Units = b301.GetInput("UDiffPress").Units;
            bl501.GetInput("UDiffPress").Value = b301.GetInput("UDiffPress").Value;
            bl501.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            bl501.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            // As for b001, b002 and bl005, bl501's pressure is the absolute pressure held by aps
            // and absolutePressureValue.
            bl501.GetInput("Pressure").Units = aps.Units; // Absolute pressure
            bl501.GetInput("Pressure").Value = absolutePressureValue;
        }
    }
}
