/*
 * Builds a gas-turbine uncertainty calculation on top of the inherited module. It adds a
 * composition block (bl004) and three property blocks (bl005, bl007, bl010), and feeds their
 * results into the inherited bl211, whose outputs become the module's mass and energy flow
 * results. The constructor registers the blocks, switches off the inputs that are filled
 * automatically, and links bl004's neo-pentane entry to bl005 and bl007. On each run,
 * CalculateModule first runs the inherited calculation. It then copies k-factor, absolute
 * pressure, temperature, the bl001/bl003 expanded uncertainties and bl004's composition data into
 * the three property blocks, chains bl005 into bl007 and bl007 into bl010, and hands density, VCF
 * and ECF with their uncertainties to bl211.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Extends GasTurbine211 with the composition and property blocks. The inherited bl001, bl003,
    /// bl211, kfactor, aps, pressureUnit, temperatureInput and absolutePressureValue members are
    /// read here but set up by the base class.
    /// </summary>
    public class UN211 : GasTurbine211
    {
        /// <summary>
        /// Component indexes of BL004's composition and uncertainty arrays, in their order.
        /// </summary>
        private enum CompType { Methane, Ethane, Propane, Butane, IButane, Pentane, IPentane, NeoPentane, Hexane, Heptane, Octane, Nonane, Decane, Nitrogen, CO2, H2, H20, H2S, Helium, Argon, CO, O2 }

        public const string CalcTitle = "Gas Turbine (Calculated density, VCF and ECF)";

        public const string UncertaintyCalcRef = "UN-211";

        /// <summary>
        /// Each module instance creates its own four blocks; the constructor adds them to Blocks
        /// and CalculateModule wires them together on every run.
        /// </summary>
        private BL004 bl004 = new BL004();
        /// <summary>
        /// bl005 and bl007 are declared with their base types but built as the NoNeoPentane
        /// variants; the neo-pentane handler in the constructor writes to an input on both of them.
        /// </summary>
        private BL005 bl005 = new BL005_NoNeoPentane();
        private BL007 bl007 = new BL007_NoNeoPentane();
        private BL010 bl010 = new BL010();


        public UN211()
            : base()
        {
            // Title and reference identify this module; both come from the public constants above.
            this.Title = CalcTitle;
            this.UncertaintyRef = UncertaintyCalcRef;

            // The blocks are added in data-flow order: composition, then line density, then VCF
            // (which uses bl005's U_EOS), then ECF (which uses bl007 values), and finally bl211,
            // which takes all three results.
            Blocks.Add(bl004);
            Blocks.Add(bl005);
            Blocks.Add(bl007);
            Blocks.Add(bl010);
            // bl211 is not declared in this class; it comes from the base class and is only added
            // to Blocks here.
            Blocks.Add(bl211);

            // Only these two bl003 inputs are switched off here; CalculateModule reads bl003's
            // ExpAbsUnc output but writes nothing to bl003.
            this.bl003.GetInput("Temperature").IsActive = false;
            this.bl003.GetInput("KFactor").IsActive = false;

            // KFactor is the only bl005 input switched off, although CalculateModule also
            // overwrites bl005's pressure, temperature and their uncertainties on every run.
            this.bl005.GetInput("KFactor").IsActive = false;

            // Every bl007 input switched off here is overwritten by CalculateModule: KFactor and
            // line conditions from the inherited module, UPress/UTemp from bl001/bl003, and
            // UEOS_lpc from bl005.
            this.bl007.GetInput("KFactor").IsActive = false;
            this.bl007.GetInput("LinePress").IsActive = false;
            this.bl007.GetInput("LineTemp").IsActive = false;
            this.bl007.GetInput("UPress").IsActive = false;
            this.bl007.GetInput("UTemp").IsActive = false;
            this.bl007.GetInput("UEOS_lpc").IsActive = false;

            // Every bl010 input and option group switched off below is written by CalculateModule.
            // The option groups mirror bl007's selections, and the remaining inputs come from the
            // inherited values, bl001/bl003 and bl007, so a value entered directly would be
            // replaced on the next run.
            this.bl010.GetInput("KFactor").IsActive = false;
            this.bl010.GetOptionGroup("CalcLineDensity").IsActive = false;
            this.bl010.GetOptionGroup("CalcStdDensity").IsActive = false;
            this.bl010.GetOptionGroup("Std").IsActive = false;
            this.bl010.GetOptionGroup("addto").IsActive = false;
            this.bl010.GetOptionGroup("TabYrOptnGp").IsActive = false;
            this.bl010.GetOptionGroup("RefTemp83").IsActive = false;
            this.bl010.GetOptionGroup("RefTemp89").IsActive = false;
            this.bl010.GetOptionGroup("RefTemp95").IsActive = false;

            this.bl010.GetInput("LinePress").IsActive = false;
            this.bl010.GetInput("LineTemp").IsActive = false;
            this.bl010.GetInput("UPress").IsActive = false;
            this.bl010.GetInput("UTemp").IsActive = false;
            this.bl010.GetInput("B010_VCF").IsActive = false;
            this.bl010.GetInput("B010_U_EOS_den").IsActive = false;
            this.bl010.GetInput("BasePress").IsActive = false;
            this.bl010.GetInput("BaseTemp").IsActive = false;
            this.bl010.GetInput("UEOS_lpc").IsActive = false;
            this.bl010.GetInput("UEOS_bpc").IsActive = false;
            this.bl010.GetInput("B010_U_press").IsActive = false;
            this.bl010.GetInput("B010_U_temp").IsActive = false;

            // Keeps the bl005 and bl007 neopentane inputs equal to bl004's neo-pentane value
            // whenever it is edited, without waiting for a calculation. bl010 is not touched here;
            // it gets composition only through CalculateModule.
            bl004.GetInput("neo-Pentane").PropertyChanged += (sender, e) =>
            {
                // PropertyChanged also fires for other properties of the input, so anything other
                // than a Value change is ignored.
                if (e.PropertyName != "Value")
                    return;
                Input bl005neoPentane = bl005.GetInput("2-Dimethylpropane (Neopentane)");
                Input bl007neoPentane = bl007.GetInput("2-Dimethylpropane (Neopentane)");
                // The sender is cast to Input without a type check; the handler is attached only
                // to bl004's neo-pentane input.
                double bl004neoPentane = ((Input)sender).Value;
                // The chained assignment sets bl007's input first and then bl005's, both to the
                // same bl004 value.
                bl005neoPentane.Value = bl007neoPentane.Value = bl004neoPentane;
            };

            // Points the framework's calculation hook at this class's private CalculateModule,
            // which in turn calls the inherited one, so the run covers both the base blocks and
            // the blocks added here.
            CalculateModuleMethod = CalculateModule;

        }


        /// <summary>
        /// Empty override: no constants are set up at this level, and the inherited version is not
        /// run because base is not called.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Empty override: no intermediates are set up at this level, and the inherited version is
        /// not run.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Exposes bl211's results as the module's outputs after the inherited outputs. For each
        /// quantity it groups the value with its expanded absolute and relative uncertainty, first
        /// for a single meter and then for the multiple-meter case.
        /// </summary>
        protected override void InitOutputs()
        {
            // Called first so that the inherited outputs are registered before the bl211 ones.
            base.InitOutputs();

            // Each AddOutput returns the Output it registers, and that reference is then passed to
            // AddUncertaintyOutput to link value and uncertainties.
            Output massFlowOut = AddOutput(bl211.GetOutput("MassFlow"), true);
            Output expAbsUncMassOut = AddOutput(bl211.GetOutput("MassExpAbsUnc"), true);
            Output expRelUncMassOut = AddOutput(bl211.GetOutput("MassExpRelUnc"), true);
            Output energyFlowOut = AddOutput(bl211.GetOutput("EnergyFlow"), true);
            Output expAbsUncEnergyOut = AddOutput(bl211.GetOutput("EnergyExpAbsUnc"), true);
            Output expRelUncEnergyOut = AddOutput(bl211.GetOutput("EnergyExpRelUnc"), true);

            // Groups each flow with its two uncertainties under a display label; mass and energy
            // use the same pattern.
            AddUncertaintyOutput("Mass flow rate", massFlowOut, expAbsUncMassOut, expRelUncMassOut);
            AddUncertaintyOutput("Energy flow rate", energyFlowOut, expAbsUncEnergyOut, expRelUncEnergyOut);

            // The "MM" outputs are the same six quantities from bl211, registered under
            // "MultipleMeterOutputGroup" so they stay separate from the single-meter set above.
            Output massFlowOutMM = AddOutput(bl211.GetOutput("MassFlowMM"), true, "MultipleMeterOutputGroup");
            Output expAbsUncMassOutMM = AddOutput(bl211.GetOutput("MassExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output expRelUncMassOutMM = AddOutput(bl211.GetOutput("MassExpRelUncMM"), true, "MultipleMeterOutputGroup");
            Output energyFlowOutMM = AddOutput(bl211.GetOutput("EnergyFlowMM"), true, "MultipleMeterOutputGroup");
            Output expAbsUncEnergyOutMM = AddOutput(bl211.GetOutput("EnergyExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output expRelUncEnergyOutMM = AddOutput(bl211.GetOutput("EnergyExpRelUncMM"), true, "MultipleMeterOutputGroup");

            // AddUncertaintyMMOutput is the multiple-meter counterpart of AddUncertaintyOutput and
            // is fed the grouped MM outputs.
            AddUncertaintyMMOutput("Mass flow rate", massFlowOutMM, expAbsUncMassOutMM, expRelUncMassOutMM);
            AddUncertaintyMMOutput("Energy flow rate", energyFlowOutMM, expAbsUncEnergyOutMM, expRelUncEnergyOutMM);
        }



        /// <summary>
        /// Pushes inputs forward block by block in the order bl005, bl007, bl010, bl211. Later
        /// sections read outputs and inputs of earlier blocks, so moving a region changes which
        /// values are copied. Outputs are read as they stand when this method runs; it sets inputs
        /// and does not itself recompute any block.
        /// </summary>
        private void CalculateModule()
        {

            // Runs the inherited calculation before anything is copied, so whatever it sets, such
            // as absolutePressureValue, is in place before the values are read below.
            base.CalculateModule();

            #region Block 005 Inputs

            bl005.GetInput("KFactor").Value = kfactor.Value;

            // Pressure takes the units of aps together with absolutePressureValue, and bl005's
            // pressureUnit follows the module's pressureUnit, so the number and its unit stay
            // consistent.
            bl005.GetInput("Pressure").Units = aps.Units;
            bl005.GetInput("Pressure").Value = absolutePressureValue;
            bl005.pressureUnit.Units = pressureUnit.Units;
            // The pressure uncertainty is bl001's expanded absolute uncertainty, copied with its
            // own units.
            bl005.GetInput("UPress").Units = bl001.GetOutput("ExpAbsUnc").Units;
            bl005.GetInput("UPress").Value = bl001.GetOutput("ExpAbsUnc").Value;

            // Temperature is taken as entered, and its uncertainty is bl003's expanded absolute
            // uncertainty.
            bl005.GetInput("Temperature").Units = temperatureInput.Units;
            bl005.GetInput("Temperature").Value = temperatureInput.Value;
            bl005.GetInput("UTemp").Units = bl003.GetOutput("ExpAbsUnc").Units;
            bl005.GetInput("UTemp").Value = bl003.GetOutput("ExpAbsUnc").Value;

            #endregion

            #region Block 007 Inputs

            // The same k-factor goes to bl005, bl007 and bl010.
            bl007.GetInput("KFactor").Value = kfactor.Value;
            bl010.GetInput("KFactor").Value = kfactor.Value;

            // These three values are read once and shared by the three property blocks, so all of
            // them see the same composition data in one run.
            var coverageFactor = bl004.GetCoverageFactor();
            var composition = bl004.GetCompositionInputs();
            var mole = bl004.GetUncertaintyOutputs();

            // The same coverageFactor object is assigned to bl005, bl007 and bl010.
            bl005.PDDivArray = coverageFactor;
            // Each gas input takes composition[(int)CompType.X]; for example, n-Butane takes
            // composition[3] and Nitrogen takes composition[13].
            bl005.GetInput("Methane").Value = composition[(int)CompType.Methane];
            bl005.GetInput("Ethane").Value = composition[(int)CompType.Ethane];
            bl005.GetInput("Propane").Value = composition[(int)CompType.Propane];
            bl005.GetInput("n-Butane").Value = composition[(int)CompType.Butane];
            bl005.GetInput("i-Butane").Value = composition[(int)CompType.IButane];
            bl005.GetInput("n-Pentane").Value = composition[(int)CompType.Pentane];
            bl005.GetInput("i-Pentane").Value = composition[(int)CompType.IPentane];
            // This sets bl005's neo-pentane input directly from composition[7], in addition to the
            // constructor's handler, which writes the separate "2-Dimethylpropane (Neopentane)"
            // input.
            bl005.GetInput("neo-Pentane").Value = composition[(int)CompType.NeoPentane];
            bl005.GetInput("n-Hexane").Value = composition[(int)CompType.Hexane];
            bl005.GetInput("n-Heptane").Value = composition[(int)CompType.Heptane];
            bl005.GetInput("n-Octane").Value = composition[(int)CompType.Octane];
            bl005.GetInput("n-Nonane").Value = composition[(int)CompType.Nonane];
            bl005.GetInput("n-Decane").Value = composition[(int)CompType.Decane];
            bl005.GetInput("Nitrogen").Value = composition[(int)CompType.Nitrogen];
            bl005.GetInput("CarbonDioxide").Value = composition[(int)CompType.CO2];
            bl005.GetInput("Hydrogen").Value = composition[(int)CompType.H2];
            bl005.GetInput("Water").Value = composition[(int)CompType.H20];
            bl005.GetInput("HydrogenSulphide").Value = composition[(int)CompType.H2S];
            bl005.GetInput("Helium").Value = composition[(int)CompType.Helium];
            bl005.GetInput("Argon").Value = composition[(int)CompType.Argon];
            bl005.GetInput("CarbonMonoxide").Value = composition[(int)CompType.CO];
            bl005.GetInput("Oxygen").Value = composition[(int)CompType.O2];

            // The "Mol" inputs take the per-component uncertainties from bl004, using the same
            // CompType indexes as the composition values.
            bl005.GetInput("MolMethane").Value = mole[(int)CompType.Methane];
            bl005.GetInput("MolEthane").Value = mole[(int)CompType.Ethane];
            bl005.GetInput("MolPropane").Value = mole[(int)CompType.Propane];
            bl005.GetInput("Moln-Butane").Value = mole[(int)CompType.Butane];
            bl005.GetInput("Moli-Butane").Value = mole[(int)CompType.IButane];
            bl005.GetInput("Moln-Pentane").Value = mole[(int)CompType.Pentane];
            bl005.GetInput("Moli-Pentane").Value = mole[(int)CompType.IPentane];
            bl005.GetInput("Molneo-Pentane").Value = mole[(int)CompType.NeoPentane];
            bl005.GetInput("Moln-Hexane").Value = mole[(int)CompType.Hexane];
            bl005.GetInput("Moln-Heptane").Value = mole[(int)CompType.Heptane];
            bl005.GetInput("Moln-Octane").Value = mole[(int)CompType.Octane];
            bl005.GetInput("Moln-Nonane").Value = mole[(int)CompType.Nonane];
            bl005.GetInput("Moln-Decane").Value = mole[(int)CompType.Decane];
            bl005.GetInput("MolNitrogen").Value = mole[(int)CompType.Nitrogen];
            bl005.GetInput("MolCarbonDioxide").Value = mole[(int)CompType.CO2];
            bl005.GetInput("MolHydrogen").Value = mole[(int)CompType.H2];
            bl005.GetInput("MolWater").Value = mole[(int)CompType.H20];
            bl005.GetInput("MolHydrogenSulphide").Value = mole[(int)CompType.H2S];
            bl005.GetInput("MolHelium").Value = mole[(int)CompType.Helium];
            bl005.GetInput("MolArgon").Value = mole[(int)CompType.Argon];
            bl005.GetInput("MolCarbonMonoxide").Value = mole[(int)CompType.CO];
            bl005.GetInput("MolOxygen").Value = mole[(int)CompType.O2];

            // bl007 receives the same coverage factors, composition and mole uncertainties as
            // bl005, input for input.
            bl007.PDDivArray = coverageFactor;
            bl007.GetInput("Methane").Value = composition[(int)CompType.Methane];
            bl007.GetInput("Ethane").Value = composition[(int)CompType.Ethane];
            bl007.GetInput("Propane").Value = composition[(int)CompType.Propane];
            bl007.GetInput("n-Butane").Value = composition[(int)CompType.Butane];
            bl007.GetInput("i-Butane").Value = composition[(int)CompType.IButane];
            bl007.GetInput("n-Pentane").Value = composition[(int)CompType.Pentane];
            bl007.GetInput("i-Pentane").Value = composition[(int)CompType.IPentane];
            bl007.GetInput("neo-Pentane").Value = composition[(int)CompType.NeoPentane];
            bl007.GetInput("n-Hexane").Value = composition[(int)CompType.Hexane];
            bl007.GetInput("n-Heptane").Value = composition[(int)CompType.Heptane];
            bl007.GetInput("n-Octane").Value = composition[(int)CompType.Octane];
            bl007.GetInput("n-Nonane").Value = composition[(int)CompType.Nonane];
            bl007.GetInput("n-Decane").Value = composition[(int)CompType.Decane];
            bl007.GetInput("Nitrogen").Value = composition[(int)CompType.Nitrogen];
            bl007.GetInput("CarbonDioxide").Value = composition[(int)CompType.CO2];
            bl007.GetInput("Hydrogen").Value = composition[(int)CompType.H2];
            bl007.GetInput("Water").Value = composition[(int)CompType.H20];
            bl007.GetInput("HydrogenSulphide").Value = composition[(int)CompType.H2S];
            bl007.GetInput("Helium").Value = composition[(int)CompType.Helium];
            bl007.GetInput("Argon").Value = composition[(int)CompType.Argon];
            bl007.GetInput("CarbonMonoxide").Value = composition[(int)CompType.CO];
            bl007.GetInput("Oxygen").Value = composition[(int)CompType.O2];

            bl007.GetInput("MolMethane").Value = mole[(int)CompType.Methane];
            bl007.GetInput("MolEthane").Value = mole[(int)CompType.Ethane];
            bl007.GetInput("MolPropane").Value = mole[(int)CompType.Propane];
            bl007.GetInput("Moln-Butane").Value = mole[(int)CompType.Butane];
            bl007.GetInput("Moli-Butane").Value = mole[(int)CompType.IButane];
            bl007.GetInput("Moln-Pentane").Value = mole[(int)CompType.Pentane];
            bl007.GetInput("Moli-Pentane").Value = mole[(int)CompType.IPentane];
            bl007.GetInput("Molneo-Pentane").Value = mole[(int)CompType.NeoPentane];
            bl007.GetInput("Moln-Hexane").Value = mole[(int)CompType.Hexane];
            bl007.GetInput("Moln-Heptane").Value = mole[(int)CompType.Heptane];
            bl007.GetInput("Moln-Octane").Value = mole[(int)CompType.Octane];
            bl007.GetInput("Moln-Nonane").Value = mole[(int)CompType.Nonane];
            bl007.GetInput("Moln-Decane").Value = mole[(int)CompType.Decane];
            bl007.GetInput("MolNitrogen").Value = mole[(int)CompType.Nitrogen];
            bl007.GetInput("MolCarbonDioxide").Value = mole[(int)CompType.CO2];
            bl007.GetInput("MolHydrogen").Value = mole[(int)CompType.H2];
            bl007.GetInput("MolWater").Value = mole[(int)CompType.H20];
            bl007.GetInput("MolHydrogenSulphide").Value = mole[(int)CompType.H2S];
            bl007.GetInput("MolHelium").Value = mole[(int)CompType.Helium];
            bl007.GetInput("MolArgon").Value = mole[(int)CompType.Argon];
            bl007.GetInput("MolCarbonMonoxide").Value = mole[(int)CompType.CO];
            bl007.GetInput("MolOxygen").Value = mole[(int)CompType.O2];



            // Line pressure and temperature use the same values and units as bl005's Pressure and
            // Temperature.
            bl007.GetInput("LinePress").Units = aps.Units;
            bl007.GetInput("LinePress").Value = absolutePressureValue;
            bl007.pressureUnit.Units = pressureUnit.Units;
            bl007.GetInput("LineTemp").Units = temperatureInput.Units;
            bl007.GetInput("LineTemp").Value = temperatureInput.Value;
            bl007.GetInput("UPress").Units = bl001.GetOutput("ExpAbsUnc").Units;
            bl007.GetInput("UPress").Value = bl001.GetOutput("ExpAbsUnc").Value;
            bl007.GetInput("UTemp").Units = bl003.GetOutput("ExpAbsUnc").Units;
            bl007.GetInput("UTemp").Value = bl003.GetOutput("ExpAbsUnc").Value;

            // UEOS_lpc is bl005's U_EOS output, so bl007 uses the equation-of-state uncertainty
            // that bl005 holds at this point.
            bl007.GetInput("UEOS_lpc").Units = bl005.GetOutput("U_EOS").Units;
            bl007.GetInput("UEOS_lpc").Value = bl005.GetOutput("U_EOS").Value;


            #endregion

            #region Block 010 Inputs

            // Copies the selection of each bl007 option group onto bl010 by option Id. If a group
            // has no option selected, FirstOrDefault returns null and reading Id throws.
            var options007Line = bl007.GetOptionGroup("CalcLineDensity").Options.Where(x => x.BoolValue).FirstOrDefault();
            // Only the matching option in bl010 is set to true; this code does not clear bl010's
            // other options.
            bl010.GetOptionGroup("CalcLineDensity").GetOption(options007Line.Id).Value = true;

            var options007Std = bl007.GetOptionGroup("CalcStdDensity").Options.Where(x => x.BoolValue).FirstOrDefault();
            bl010.GetOptionGroup("CalcStdDensity").GetOption(options007Std.Id).Value = true;

            var options007Std1 = bl007.GetOptionGroup("Std").Options.Where(x => x.BoolValue).FirstOrDefault();
            bl010.GetOptionGroup("Std").GetOption(options007Std1.Id).Value = true;

            var options007Addto = bl007.GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            bl010.GetOptionGroup("addto").GetOption(options007Addto.Id).Value = true;

            var options007TabYr = bl007.GetOptionGroup("TabYrOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            bl010.GetOptionGroup("TabYrOptnGp").GetOption(options007TabYr.Id).Value = true;

            // The three reference-temperature groups are copied in the same way, one group at a
            // time.
            var options007RefTemp83 = bl007.GetOptionGroup("RefTemp83").Options.Where(x => x.BoolValue).FirstOrDefault();
            bl010.GetOptionGroup("RefTemp83").GetOption(options007RefTemp83.Id).Value = true;
            var options007RefTemp89 = bl007.GetOptionGroup("RefTemp89").Options.Where(x => x.BoolValue).FirstOrDefault();
            bl010.GetOptionGroup("RefTemp89").GetOption(options007RefTemp89.Id).Value = true;
            var options007RefTemp95 = bl007.GetOptionGroup("RefTemp95").Options.Where(x => x.BoolValue).FirstOrDefault();
            bl010.GetOptionGroup("RefTemp95").GetOption(options007RefTemp95.Id).Value = true;

            // bl010 receives the same coverage factors, composition and mole uncertainties as
            // bl005 and bl007.
            bl010.PDDivArray = coverageFactor;
            bl010.GetInput("Methane").Value = composition[(int)CompType.Methane];
            bl010.GetInput("Ethane").Value = composition[(int)CompType.Ethane];
            bl010.GetInput("Propane").Value = composition[(int)CompType.Propane];
            bl010.GetInput("n-Butane").Value = composition[(int)CompType.Butane];
            bl010.GetInput("i-Butane").Value = composition[(int)CompType.IButane];
            bl010.GetInput("n-Pentane").Value = composition[(int)CompType.Pentane];
            bl010.GetInput("i-Pentane").Value = composition[(int)CompType.IPentane];
            bl010.GetInput("neo-Pentane").Value = composition[(int)CompType.NeoPentane];
            bl010.GetInput("n-Hexane").Value = composition[(int)CompType.Hexane];
            bl010.GetInput("n-Heptane").Value = composition[(int)CompType.Heptane];
            bl010.GetInput("n-Octane").Value = composition[(int)CompType.Octane];
            bl010.GetInput("n-Nonane").Value = composition[(int)CompType.Nonane];
            bl010.GetInput("n-Decane").Value = composition[(int)CompType.Decane];
            bl010.GetInput("Nitrogen").Value = composition[(int)CompType.Nitrogen];
            bl010.GetInput("CarbonDioxide").Value = composition[(int)CompType.CO2];
            bl010.GetInput("Hydrogen").Value = composition[(int)CompType.H2];
            bl010.GetInput("Water").Value = composition[(int)CompType.H20];
            bl010.GetInput("HydrogenSulphide").Value = composition[(int)CompType.H2S];
            bl010.GetInput("Helium").Value = composition[(int)CompType.Helium];
            bl010.GetInput("Argon").Value = composition[(int)CompType.Argon];
            bl010.GetInput("CarbonMonoxide").Value = composition[(int)CompType.CO];
            bl010.GetInput("Oxygen").Value = composition[(int)CompType.O2];

            bl010.GetInput("MolMethane").Value = mole[(int)CompType.Methane];
            bl010.GetInput("MolEthane").Value = mole[(int)CompType.Ethane];
            bl010.GetInput("MolPropane").Value = mole[(int)CompType.Propane];
            bl010.GetInput("Moln-Butane").Value = mole[(int)CompType.Butane];
            bl010.GetInput("Moli-Butane").Value = mole[(int)CompType.IButane];
            bl010.GetInput("Moln-Pentane").Value = mole[(int)CompType.Pentane];
            bl010.GetInput("Moli-Pentane").Value = mole[(int)CompType.IPentane];
            bl010.GetInput("Molneo-Pentane").Value = mole[(int)CompType.NeoPentane];
            bl010.GetInput("Moln-Hexane").Value = mole[(int)CompType.Hexane];
            bl010.GetInput("Moln-Heptane").Value = mole[(int)CompType.Heptane];
            bl010.GetInput("Moln-Octane").Value = mole[(int)CompType.Octane];
            bl010.GetInput("Moln-Nonane").Value = mole[(int)CompType.Nonane];
            bl010.GetInput("Moln-Decane").Value = mole[(int)CompType.Decane];
            bl010.GetInput("MolNitrogen").Value = mole[(int)CompType.Nitrogen];
            bl010.GetInput("MolCarbonDioxide").Value = mole[(int)CompType.CO2];
            bl010.GetInput("MolHydrogen").Value = mole[(int)CompType.H2];
            bl010.GetInput("MolWater").Value = mole[(int)CompType.H20];
            bl010.GetInput("MolHydrogenSulphide").Value = mole[(int)CompType.H2S];
            bl010.GetInput("MolHelium").Value = mole[(int)CompType.Helium];
            bl010.GetInput("MolArgon").Value = mole[(int)CompType.Argon];
            bl010.GetInput("MolCarbonMonoxide").Value = mole[(int)CompType.CO];
            bl010.GetInput("MolOxygen").Value = mole[(int)CompType.O2];

            // Line conditions and their uncertainties match what bl005 and bl007 received.
            bl010.GetInput("LinePress").Units = aps.Units;
            bl010.GetInput("LinePress").Value = absolutePressureValue;
            bl010.pressureUnit.Units = pressureUnit.Units;
            bl010.GetInput("LineTemp").Units = temperatureInput.Units;
            bl010.GetInput("LineTemp").Value = temperatureInput.Value;
            bl010.GetInput("UPress").Units = bl001.GetOutput("ExpAbsUnc").Units;
            bl010.GetInput("UPress").Value = bl001.GetOutput("ExpAbsUnc").Value;
            bl010.GetInput("UTemp").Units = bl003.GetOutput("ExpAbsUnc").Units;
            bl010.GetInput("UTemp").Value = bl003.GetOutput("ExpAbsUnc").Value;
            // bl010's VCF input is bl007's VCF output, which means the ECF calculation follows
            // whatever VCF bl007 currently holds.
            bl010.GetInput("B010_VCF").Value = bl007.GetOutput("VCF").Value;
            bl010.GetInput("B010_VCF").Units = bl007.GetOutput("VCF").Units;
            // B010_U_EOS_den and UEOS_lpc both take bl007's UEOS_lpc input, which is bl005's U_EOS
            // copied earlier in this method.
            bl010.GetInput("B010_U_EOS_den").Value = bl007.GetInput("UEOS_lpc").Value;
            bl010.GetInput("B010_U_EOS_den").Units = bl007.GetInput("UEOS_lpc").Units;
            // Base pressure and temperature are read from bl007's inputs, so bl010 uses the same
            // base conditions set on bl007.
            bl010.GetInput("BasePress").Value = bl007.GetInput("BasePress").Value;
            bl010.GetInput("BasePress").Units = bl007.GetInput("BasePress").Units;
            bl010.GetInput("BaseTemp").Value = bl007.GetInput("BaseTemp").Value;
            bl010.GetInput("BaseTemp").Units = bl007.GetInput("BaseTemp").Units;
            bl010.GetInput("UEOS_lpc").Value = bl007.GetInput("UEOS_lpc").Value;
            bl010.GetInput("UEOS_lpc").Units = bl007.GetInput("UEOS_lpc").Units;
            bl010.GetInput("UEOS_bpc").Value = bl007.GetInput("UEOS_bpc").Value;
            bl010.GetInput("UEOS_bpc").Units = bl007.GetInput("UEOS_bpc").Units;
            // B010_U_press and B010_U_temp repeat the bl001/bl003 uncertainties already given to
            // UPress and UTemp.
            bl010.GetInput("B010_U_press").Units = bl001.GetOutput("ExpAbsUnc").Units;
            bl010.GetInput("B010_U_press").Value = bl001.GetOutput("ExpAbsUnc").Value;
            bl010.GetInput("B010_U_temp").Units = bl003.GetOutput("ExpAbsUnc").Units;
            bl010.GetInput("B010_U_temp").Value = bl003.GetOutput("ExpAbsUnc").Value;

            #endregion

            #region Block 211 Inputs

            // Density comes from bl005's line density, with its absolute and relative expanded
            // uncertainties.
            bl211.GetInput("Density").Units = bl005.GetOutput("LineDensity").Units;
            bl211.GetInput("Density").Value = bl005.GetOutput("LineDensity").Value;

            bl211.GetInput("U_Density").Units = bl005.GetOutput("ExpAbsDensity").Units;
            bl211.GetInput("U_Density").Value = bl005.GetOutput("ExpAbsDensity").Value;
            bl211.GetInput("U_Density_Relative").Units = bl005.GetOutput("ExpRelDensity").Units;
            bl211.GetInput("U_Density_Relative").Value = bl005.GetOutput("ExpRelDensity").Value;

            // VCF and its uncertainties come from bl007; the relative value is read from the
            // output named RelAbsVCF.
            bl211.GetInput("VCF").Units = bl007.GetOutput("VCF").Units;
            bl211.GetInput("VCF").Value = bl007.GetOutput("VCF").Value;

            bl211.GetInput("U_VCF").Units = bl007.GetOutput("ExpAbsVCF").Units;
            bl211.GetInput("U_VCF").Value = bl007.GetOutput("ExpAbsVCF").Value;
            bl211.GetInput("U_VCF_Relative").Units = bl007.GetOutput("RelAbsVCF").Units;
            bl211.GetInput("U_VCF_Relative").Value = bl007.GetOutput("RelAbsVCF").Value;

            // ECF and its uncertainties come from bl010; bl211 uses these inputs to produce the
            // outputs exposed in InitOutputs.
            bl211.GetInput("ECF").Units = bl010.GetOutput("ECF").Units;
            bl211.GetInput("ECF").Value = bl010.GetOutput("ECF").Value;

            bl211.GetInput("U_ECF").Units = bl010.GetOutput("ExpAbsECF").Units;
            bl211.GetInput("U_ECF").Value = bl010.GetOutput("ExpAbsECF").Value;
            bl211.GetInput("U_ECF_Relative").Units = bl010.GetOutput("RelAbsECF").Units;
            bl211.GetInput("U_ECF_Relative").Value = bl010.GetOutput("RelAbsECF").Value;

            #endregion
        }

    }
}
