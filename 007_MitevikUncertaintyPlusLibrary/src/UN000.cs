/*
 * Builds a composite gas-measurement uncertainty module that owns a set of calculation blocks and
 * acts as the wiring between them. The constructor registers eight of the blocks in Blocks, hides
 * block inputs that the module will supply, and hooks CalculateModule into CalculateModuleMethod.
 * The Init overrides declare the module's own inputs and one activation rule. On each calculation,
 * CalculateModule copies the module inputs (pressure, differential pressure, temperature, k, qm)
 * into the pressure, differential-pressure and temperature blocks. It also passes bl004's three
 * arrays and the bl001/bl003 uncertainties into bl005, bl006 and bl008, and finally feeds bl006
 * and bl008 outputs into b801.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN000 : BaseModule
    {
        /// <summary>
        /// Copied into Title and UncertaintyRef by the constructor; UncertaintyCalcRef is the
        /// module's reference code.
        /// </summary>
        public const string CalcTitle = "TEST BED FOR NEW BLOCKS";
        public const string UncertaintyCalcRef = "UN-000";

        /// <summary>
        /// Field initializers run before this body, so every block field below already holds an
        /// instance when it is added to Blocks or configured here.
        /// </summary>
        public UN000(): base()
        {
            this.Title = CalcTitle;
            this.UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b801);
            Blocks.Add(bl004);
            Blocks.Add(bl001);
            Blocks.Add(bl002Lo);
            Blocks.Add(bl003);
            Blocks.Add(bl005);
            Blocks.Add(bl006);
            Blocks.Add(bl008);

            // Hide some inputs
            bl001.GetInput("Pressure").IsActive = false;
            // On the BL002 blocks, Pressure is passed to ExcludeActivation, while DiffPressure has
            // IsActive cleared directly. Both values are overwritten from the module inputs in
            // CalculateModule.
            bl002Lo.ExcludeActivation(bl002Lo.GetInput("Pressure"));
            bl002Lo.GetInput("DiffPressure").IsActive = false;
            bl002Mid.ExcludeActivation(bl002Mid.GetInput("Pressure"));
            bl002Mid.GetInput("DiffPressure").IsActive = false;
            bl002Hi.ExcludeActivation(bl002Hi.GetInput("Pressure"));
            bl002Hi.GetInput("DiffPressure").IsActive = false;
            // bl003 receives its temperature from the module's Temperature input, so its own field
            // is hidden.
            bl003.GetInput("Temperature").IsActive = false;

            // Hide KFactor on each embedded module so it just uses the module-wide setting.
            bl001.GetInput("KFactor").IsActive = false;
            bl002Lo.GetInput("KFactor").IsActive = false;
            bl002Mid.GetInput("KFactor").IsActive = false;
            bl002Hi.GetInput("KFactor").IsActive = false;
            bl003.GetInput("KFactor").IsActive = false;

            // Set module names
            bl002Hi.Title = "Differential Pressure (Hi)";
            // Only Hi and Mid are retitled; bl002Lo keeps whatever title BL002 gives it.
            bl002Mid.Title = "Differential Pressure (Mid)";

            // Set initial options
            bl005.GetOptionGroup("Std").GetOption("94").Value = true;

            // Hide KFactors
            bl001.GetInput("KFactor").IsActive = false;
            bl002Lo.GetInput("KFactor").IsActive = false;
            bl002Mid.GetInput("KFactor").IsActive = false;
            bl002Hi.GetInput("KFactor").IsActive = false;
            bl003.GetInput("KFactor").IsActive = false;
            // bl005, bl006 and bl008 also get kfactor.Value pushed into them on each calculation,
            // so none of the blocks shows its own coverage factor.
            bl005.GetInput("KFactor").IsActive = false;
            bl006.GetInput("KFactor").IsActive = false;
            bl008.GetInput("KFactor").IsActive = false;
            // b801's pressure, temperature and k are all overwritten from the module inputs in
            // CalculateModule, so they are hidden rather than left editable.
            b801.GetInput("Pressure").IsActive = false;
            b801.GetInput("Temperature").IsActive = false;
            b801.GetInput("KFactor").IsActive = false;

            // Set the CalculateModule method
            CalculateModuleMethod = new System.Action(CalculateModule);
        }

        /// <summary>
        /// References to module-level inputs, captured in InitInputs and read in CalculateModule to
        /// feed the blocks.
        /// </summary>
        private Input pressureInput;
        private Input temperatureInput;
        private Input diffPressureInput;
        /// <summary>
        /// Replaced at the end of every CalculateModule run, so later calculations read k from the
        /// most recently added KFactor input.
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// One instance per block; the three BL002 instances are configured and fed identically
        /// apart from their titles.
        /// </summary>
        private BL801 b801 = new BL801();
        private BL001 bl001 = new BL001();
        private BL002 bl002Lo = new BL002();
        private BL002 bl002Mid = new BL002();
        private BL002 bl002Hi = new BL002();
        private BL003 bl003 = new BL003();
        private BL004 bl004 = new BL004();
        /// <summary>
        /// The fields are typed as BL005 and BL006, but the objects are the NoNeoPentane variants,
        /// so any overridden behaviour of those variants applies.
        /// </summary>
        private BL005 bl005 = new BL005_NoNeoPentane();
        private BL006 bl006 = new BL006_NoNeoPentane();
        private BL008 bl008 = new BL008();

        /// <summary>
        /// KFactor is added before base.InitInputs, so it is declared ahead of the base inputs.
        /// Everything else is added after the base, because pressureInput depends on the base
        /// member aps.
        /// </summary>
        protected override void InitInputs()
        {
            // Initial module inputs
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // aps is a base member and is read only after base.InitInputs has run.
            base.InitInputs();
            pressureInput = aps;
            // The default is 125 psia. This input is copied into all three BL002 blocks on each
            // calculation.
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 125, true, new UTPressureU(), PressureUUnits.psia);

            // Inputs needed for BL005 calculations
            pressureUnit = AddInput("Inputs", "PressureUnit", "pressure unit", 60, false, new UTPressureU(), PressureUUnits.psia);

            // Input for DP Threshold
            AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95, false, new UTFactor(), FactorUnits.PerCent);
            // DP_Threshold is looked up by name, not stored in a field, and marked as not
            // rangable.
            GetInput("DP_Threshold").IsRangable = false;

            // Initial GC inputs
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            // qm is forwarded to b801 at the end of CalculateModule and hidden there.
            AddInput("Inputs", "qm", "Mass flow rate", 5, false, new UTMassPerTime(), MassPerTimeUnits.lbPers);
        }

        /// <summary>
        /// The module declares no constants, intermediates or outputs of its own; the computed
        /// values sit in the embedded blocks.
        /// </summary>
        protected override void InitConstants()
        {

        }

        protected override void InitIntermediates()
        {

        }
        protected override void InitOutputs()
        {

        }

        /// <summary>
        /// The base activations are set first, and then Absolute in the PressureUnits group is made
        /// to activate DiffPressure as well.
        /// </summary>
        protected override void InitActivations()
        {
            base.InitActivations();

            // The absolute option for pressure also activates the DiffPressure input.
            GetOptionGroup("PressureUnits").GetOption("Absolute").Activates(GetInput("DiffPressure"));
        }

        /// <summary>
        /// This runs through CalculateModuleMethod. It refreshes the base state, then pushes values
        /// into the blocks in dependency order: sources first, then bl005, bl006 and bl008, then
        /// b801. It reads the block outputs as they stand when this runs and does not calculate the
        /// blocks itself.
        /// </summary>
        protected void CalculateModule()
        {
            // This runs first; absolutePressureValue, gaugePressureValue and gaugePressureInput,
            // read below, are base members.
            base.CalculateModule();

            // bl001 gets both absolute and gauge pressure, each with its units, plus the shared
            // pressureUnit units and k.
            bl001.GetInput("Pressure").Units = pressureInput.Units;
            bl001.GetInput("Pressure").Value = absolutePressureValue;
            bl001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            bl001.GetInput("GaugePressure").Value = gaugePressureValue;
            bl001.pressureUnit.Units = pressureUnit.Units;
            bl001.GetInput("KFactor").Value = kfactor.Value;

            // All three BL002 blocks receive the same k, differential pressure and absolute
            // pressure; only their titles differ.
            bl002Lo.GetInput("KFactor").Value = kfactor.Value;
            bl002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
            bl002Lo.GetInput("DiffPressure").Value = diffPressureInput.Value;
            bl002Lo.GetInput("Pressure").Units = pressureInput.Units;
            bl002Lo.GetInput("Pressure").Value = absolutePressureValue;

            bl002Mid.GetInput("KFactor").Value = kfactor.Value;
            bl002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
            bl002Mid.GetInput("DiffPressure").Value = diffPressureInput.Value;
            bl002Mid.GetInput("Pressure").Units = pressureInput.Units;
            bl002Mid.GetInput("Pressure").Value = absolutePressureValue;

            bl002Hi.GetInput("KFactor").Value = kfactor.Value;
            bl002Hi.GetInput("DiffPressure").Units = diffPressureInput.Units;
            bl002Hi.GetInput("DiffPressure").Value = diffPressureInput.Value;
            bl002Hi.GetInput("Pressure").Units = pressureInput.Units;
            bl002Hi.GetInput("Pressure").Value = absolutePressureValue;

            // bl003 takes the module temperature with its units, so its ExpAbsUnc output, read
            // below, is in whatever units that block produces.
            bl003.GetInput("KFactor").Value = kfactor.Value;
            bl003.GetInput("Temperature").Units = temperatureInput.Units;
            bl003.GetInput("Temperature").Value = temperatureInput.Value;

            // bl005 combines pressure and temperature with their expanded uncertainties.
            bl005.GetInput("KFactor").Value = kfactor.Value;
            bl005.GetInput("Pressure").Units = pressureInput.Units;
            bl005.GetInput("Pressure").Value = absolutePressureValue;
            bl005.pressureUnit.Units = pressureUnit.Units;
            // UPress and UTemp take both units and value from the ExpAbsUnc outputs of bl001 and
            // bl003. The outputs are read as they stand here; this method does not calculate those
            // blocks first.
            bl005.GetInput("UPress").Units = bl001.GetOutput("ExpAbsUnc").Units;
            bl005.GetInput("UPress").Value = bl001.GetOutput("ExpAbsUnc").Value;
            bl005.GetInput("Temperature").Units = temperatureInput.Units;
            bl005.GetInput("Temperature").Value = temperatureInput.Value;
            bl005.GetInput("UTemp").Units = bl003.GetOutput("ExpAbsUnc").Units;
            bl005.GetInput("UTemp").Value = bl003.GetOutput("ExpAbsUnc").Value;

            bl006.GetInput("KFactor").Value = kfactor.Value;

            bl008.GetInput("KFactor").Value = kfactor.Value;

            // All three arrays are indexed 0 to 21 below, so each must hold at least 22 entries,
            // or indexing throws IndexOutOfRangeException.
            double[] cf = bl004.GetCoverageFactor();
            double[] composition = bl004.GetCompositionInputs();
            double[] moles = bl004.GetUncertaintyOutputs();

            // The index order is fixed: 0 methane through 21 oxygen. composition[i] feeds the
            // plain component input and moles[i] feeds the matching Mol-prefixed input. The same
            // cf array is assigned to PDDivArray on bl005, bl006 and bl008.
            bl005.PDDivArray = cf;
            bl005.GetInput("Methane").Value = composition[0];
            bl005.GetInput("Ethane").Value = composition[1];
            bl005.GetInput("Propane").Value = composition[2];
            bl005.GetInput("n-Butane").Value = composition[3];
            bl005.GetInput("i-Butane").Value = composition[4];
            bl005.GetInput("n-Pentane").Value = composition[5];
            bl005.GetInput("i-Pentane").Value = composition[6];
            bl005.GetInput("neo-Pentane").Value = composition[7];
            bl005.GetInput("n-Hexane").Value = composition[8];
            bl005.GetInput("n-Heptane").Value = composition[9];
            bl005.GetInput("n-Octane").Value = composition[10];
            bl005.GetInput("n-Nonane").Value = composition[11];
            bl005.GetInput("n-Decane").Value = composition[12];
            bl005.GetInput("Nitrogen").Value = composition[13];
            bl005.GetInput("CarbonDioxide").Value = composition[14];
            bl005.GetInput("Hydrogen").Value = composition[15];
            bl005.GetInput("Water").Value = composition[16];
            bl005.GetInput("HydrogenSulphide").Value = composition[17];
            bl005.GetInput("Helium").Value = composition[18];
            bl005.GetInput("Argon").Value = composition[19];
            bl005.GetInput("CarbonMonoxide").Value = composition[20];
            bl005.GetInput("Oxygen").Value = composition[21];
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

            // bl006 receives the same cf array and the same index-to-component mapping as bl005.
            bl006.PDDivArray = cf;
            bl006.GetInput("Methane").Value = composition[0];
            bl006.GetInput("Ethane").Value = composition[1];
            bl006.GetInput("Propane").Value = composition[2];
            bl006.GetInput("n-Butane").Value = composition[3];
            bl006.GetInput("i-Butane").Value = composition[4];
            bl006.GetInput("n-Pentane").Value = composition[5];
            bl006.GetInput("i-Pentane").Value = composition[6];
            bl006.GetInput("neo-Pentane").Value = composition[7];
            bl006.GetInput("n-Hexane").Value = composition[8];
            bl006.GetInput("n-Heptane").Value = composition[9];
            bl006.GetInput("n-Octane").Value = composition[10];
            bl006.GetInput("n-Nonane").Value = composition[11];
            bl006.GetInput("n-Decane").Value = composition[12];
            bl006.GetInput("Nitrogen").Value = composition[13];
            bl006.GetInput("CarbonDioxide").Value = composition[14];
            bl006.GetInput("Hydrogen").Value = composition[15];
            bl006.GetInput("Water").Value = composition[16];
            bl006.GetInput("HydrogenSulphide").Value = composition[17];
            bl006.GetInput("Helium").Value = composition[18];
            bl006.GetInput("Argon").Value = composition[19];
            bl006.GetInput("CarbonMonoxide").Value = composition[20];
            bl006.GetInput("Oxygen").Value = composition[21];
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

            // bl008 uses the identical mapping. Its CV and calibration outputs are read for b801
            // below.
            bl008.PDDivArray = cf;
            bl008.GetInput("Methane").Value = composition[0];
            bl008.GetInput("Ethane").Value = composition[1];
            bl008.GetInput("Propane").Value = composition[2];
            bl008.GetInput("n-Butane").Value = composition[3];
            bl008.GetInput("i-Butane").Value = composition[4];
            bl008.GetInput("n-Pentane").Value = composition[5];
            bl008.GetInput("i-Pentane").Value = composition[6];
            bl008.GetInput("neo-Pentane").Value = composition[7];
            bl008.GetInput("n-Hexane").Value = composition[8];
            bl008.GetInput("n-Heptane").Value = composition[9];
            bl008.GetInput("n-Octane").Value = composition[10];
            bl008.GetInput("n-Nonane").Value = composition[11];
            bl008.GetInput("n-Decane").Value = composition[12];
            bl008.GetInput("Nitrogen").Value = composition[13];
            bl008.GetInput("CarbonDioxide").Value = composition[14];
            bl008.GetInput("Hydrogen").Value = composition[15];
            bl008.GetInput("Water").Value = composition[16];
            bl008.GetInput("HydrogenSulphide").Value = composition[17];
            bl008.GetInput("Helium").Value = composition[18];
            bl008.GetInput("Argon").Value = composition[19];
            bl008.GetInput("CarbonMonoxide").Value = composition[20];
            bl008.GetInput("Oxygen").Value = composition[21];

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

            // b801 is wired last because it consumes outputs from bl006 and bl008 as well as the
            // module's k, temperature and pressure.
            b801.GetInput("KFactor").Value = kfactor.Value;
            b801.GetInput("Temperature").Units = temperatureInput.Units;
            b801.GetInput("Temperature").Value = temperatureInput.Value;
            // The standard density uncertainties come from bl006. Here Value is set before Units,
            // the reverse of most assignments in this method.
            b801.GetInput("UStdDensity").Value = bl006.GetOutput("ExpAbsStdDensity").Value;
            b801.GetInput("UStdDensity").Units = bl006.GetOutput("ExpAbsStdDensity").Units;
            b801.GetInput("URelativeStdDensity").Value = bl006.GetOutput("ExpRelStdDensity").Value;
            b801.GetInput("URelativeStdDensity").Units = bl006.GetOutput("ExpRelStdDensity").Units;
            // Vol and Mass in b801's CalVal group first mirror bl008's CalVal choices.
            b801.GetOptionGroup("CalVal").GetOption("Vol").Value = bl008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue;
            b801.GetOptionGroup("CalVal").GetOption("Mass").Value = bl008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue;

            // When bl008's Calc group has API selected, Vol is forced on after the copy. For
            // example, if bl008 has Vol false, Mass true and API true, b801 ends with Vol true and
            // Mass true.
            if (bl008.GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                b801.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }

            // The calorific values and their expanded uncertainties are copied from bl008, each
            // with its units.
            b801.GetInput("CVvol").Value = bl008.GetOutput("CVvol").Value;
            b801.GetInput("CVvol").Units = bl008.GetOutput("CVvol").Units;
            b801.GetInput("CVmass").Value = bl008.GetOutput("CVmass").Value;
            b801.GetInput("CVmass").Units = bl008.GetOutput("CVmass").Units;
            b801.GetInput("UVolCal").Value = bl008.GetOutput("ExpAbsCVvol").Value;
            b801.GetInput("UVolCal").Units = bl008.GetOutput("ExpAbsCVvol").Units;
            b801.GetInput("UMassCal").Value = bl008.GetOutput("ExpAbsCVmass").Value;
            b801.GetInput("UMassCal").Units = bl008.GetOutput("ExpAbsCVmass").Units;
            b801.GetInput("Pressure").Units = pressureInput.Units;
            b801.GetInput("Pressure").Value = absolutePressureValue;

            // ps and U_ps take units and value from bl006 outputs and are then hidden, so the user
            // cannot edit them in b801.
            propogateValueAndUnitThenHide(b801.GetInput("ps"), bl006.GetOutput("StdDensity"));
            propogateValueAndUnitThenHide(b801.GetInput("U_ps"), bl006.GetOutput("StdAbsStdDensity"));

            // The module's own qm input, added in InitInputs, is forwarded to b801 and hidden
            // there.
            propogateValueAndUnitThenHide(b801.GetInput("qm"), GetInput("qm"));

            // Make sure we use the nice thin KFactor input for the module instead of the one tucked
            // at the end.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            // AddInput is called on every calculation. From here on, kfactor refers to the
            // returned input, with active set to true and this description. The values pushed into
            // the blocks above were read through the previous reference.
            kfactor.Description = "** Will come from Input/Output block **";
        }

        /// <summary>
        /// Copies units before value from a module or block input into dest, then hides dest so
        /// that only the propagated value is used.
        /// </summary>
        public void propogateValueAndUnitThenHide(Input dest, Input origin)
        {
            dest.Units = origin.Units;
            dest.Value = origin.Value;
            dest.IsActive = false;
        }

        /// <summary>
        /// Same three steps as the Input overload, but the source is a block Output; used for the
        /// bl006 density results.
        /// </summary>
        public void propogateValueAndUnitThenHide(Input dest, Output origin)
        {
            dest.Units = origin.Units;
            dest.Value = origin.Value;
            dest.IsActive = false;
        }
    }
}
