/*
 * Computes flow-rate uncertainty for a gas meter by chaining calculation blocks, each fed from the
 * user's inputs and from the outputs of blocks handled before it. The constructor registers the
 * blocks, deactivates every block input this class fills itself, and hands CalculateModule to the
 * base as the run routine. Each run copies the shared coverage factor, absolute pressure,
 * temperature and b004's composition arrays into the blocks. It passes pressure and temperature
 * uncertainties from b001 and b003 onward, and feeds density from b005, VCF from b007 and ECF from
 * b010 into bl201. Callers see bl201's outputs, grouped into four uncertainty results.
 */
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The class is not partial, so bl201, aps, absolutePressureValue, gaugePressureInput,
    /// gaugePressureValue, pressureUnit and firstTime, used below but not declared here, are
    /// inherited from MultipleMeter.
    /// </summary>
    public class UN201 : MultipleMeter
    {
        public const string CalcTitle = "Gas USM (Calculated density, VCF and ECF)";
        /// <summary>
        /// The constructor copies this into UncertaintyRef, as it copies CalcTitle into Title.
        /// </summary>
        public const string UncertaintyCalcRef = "UN-201";

        /// <summary>
        /// Radio group choosing whether bl201 works from velocity v or from volflow; each run turns
        /// its selection into bl201's VelOrVol input, 0 or 1.
        /// </summary>
        OptionGroup velOrVolOptionGroup;
        /// <summary>
        /// The line temperature, copied on each run into b003, b005, b007, b010 and bl201.
        /// </summary>
        Input temperatureInput;
        /// <summary>
        /// One coverage factor for the whole module, written into the KFactor input of every block
        /// on each run.
        /// </summary>
        Input kfactor;
        Input velocityInput;
        Input volflowInput;

        /// <summary>
        /// Field initializers run before the base constructor, so these blocks already exist if the
        /// base calls the Init overrides below while constructing.
        /// </summary>
        BL001 b001 = new BL001();
        BL003 b003 = new BL003();
        BL004 b004 = new BL004();
        /// <summary>
        /// Declared as the base block types but holding the NoNeoPentane variants; the neo-Pentane
        /// handler in the constructor writes their "2-Dimethylpropane (Neopentane)" inputs.
        /// </summary>
        BL005 b005 = new BL005_NoNeoPentane();
        BL007 b007 = new BL007_NoNeoPentane();
        BL010 b010 = new BL010();

        public UN201()
        {
            #region Basic setup
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            #endregion

            #region Add blocks
            // b004 goes first and supplies the composition arrays that the later blocks read in
            // CalculateModule; the inherited bl201 is added last.
            Blocks.Add(b004);
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b005);
            Blocks.Add(b007);
            Blocks.Add(b010);
            Blocks.Add(bl201);
            #endregion

            #region Activations
            // Makes the flow-input choice visible with both options enabled; InitActivations
            // decides which of v and volflow each option turns on.
            velOrVolOptionGroup.IsActive = true;
            velOrVolOptionGroup.GetOption("FromVelocity").IsActive = true;
            velOrVolOptionGroup.GetOption("FromUncorrectedVolumeFlowrate").IsActive = true;

            //Set inactive on pressure in BL001 -- set from this calculation's pressure
            b001.GetInput("Pressure").IsActive = false;

            //Set inactive on temperature in BL003 -- set from input temperature
            b003.GetInput("Temperature").IsActive = false;

            //Set inactive on K-Factor in blocks -- set from this calculation's K-Factor
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b005.GetInput("KFactor").IsActive = false;
            b007.GetInput("KFactor").IsActive = false;
            b010.GetInput("KFactor").IsActive = false;
            bl201.GetInput("KFactor").IsActive = false;

            //Set inactive on inputs in block BL007_NoNeoPentane - taken from other uncertainties
            b007.GetInput("LinePress").IsActive = false;
            b007.GetInput("LineTemp").IsActive = false;
            b007.GetInput("UPress").IsActive = false;
            b007.GetInput("UTemp").IsActive = false;
            b007.GetInput("UEOS_lpc").IsActive = false;

            // Any change to a Value on a b007 input reruns the whole module calculation, because
            // many b007 inputs are overwritten from other blocks on every run. These writes happen
            // inside CalculateModule itself; Reset skips the rerun while a calculation is in
            // progress, so a run does not re-enter itself.
            foreach (var input in b007.Inputs.Select(i => i as Input))
                input.PropertyChanged += (obj, args) =>
                {
                    // Only Value changes call Reset; notifications for any other property are
                    // ignored.
                    if (args.PropertyName == "Value")
                        Reset();
                };

            //Set inactive on option groups and inputs in block BL010
            b010.GetOptionGroup("CalcLineDensity").IsActive = false;
            // These groups are hidden in b010 because CalculateModule copies the option selected
            // in the matching b007 group into each one, so the user chooses them only in b007.
            b010.GetOptionGroup("CalcStdDensity").IsActive = false;
            b010.GetOptionGroup("Std").IsActive = false;
            b010.GetOptionGroup("addto").IsActive = false;
            b010.GetOptionGroup("TabYrOptnGp").IsActive = false;
            b010.GetOptionGroup("RefTemp83").IsActive = false;
            b010.GetOptionGroup("RefTemp89").IsActive = false;
            b010.GetOptionGroup("RefTemp95").IsActive = false;

            // Each of these b010 inputs is overwritten on every run with the line conditions, the
            // b001 and b003 uncertainties, or values taken from b007.
            b010.GetInput("LinePress").IsActive = false;
            b010.GetInput("LineTemp").IsActive = false;
            b010.GetInput("UPress").IsActive = false;
            b010.GetInput("UTemp").IsActive = false;
            b010.GetInput("B010_VCF").IsActive = false;
            b010.GetInput("B010_U_EOS_den").IsActive = false;
            b010.GetInput("BasePress").IsActive = false;
            b010.GetInput("BaseTemp").IsActive = false;
            b010.GetInput("UEOS_lpc").IsActive = false;
            b010.GetInput("UEOS_bpc").IsActive = false;
            b010.GetInput("B010_U_press").IsActive = false;
            b010.GetInput("B010_U_temp").IsActive = false;

            //Set inactive on inputs in block BL201
            bl201.GetInput("P").IsActive = false;
            bl201.GetInput("U_P").IsActive = false;
            bl201.GetInput("T").IsActive = false;
            bl201.GetInput("U_T").IsActive = false;
            bl201.GetInput("pl").IsActive = false;
            bl201.GetInput("U_pl").IsActive = false;
            bl201.GetInput("VCF").IsActive = false;
            bl201.GetInput("U_VCF").IsActive = false;
            bl201.GetInput("ECF").IsActive = false;
            bl201.GetInput("U_ECF").IsActive = false;

            //Composition changes
            b004.GetInput("neo-Pentane").PropertyChanged += (sender, e) =>
                {
                    // Copies the neo-pentane value entered in b004 into b005 and b007 the moment
                    // it changes, without waiting for a module run.
                    if (e.PropertyName != "Value")
                        return;
                    var npIn5 = b005.GetInput("2-Dimethylpropane (Neopentane)");
                    var npIn7 = b007.GetInput("2-Dimethylpropane (Neopentane)");

                    // In the chained assignment the sender's value is stored in b007's input
                    // first, then the same value in b005's.
                    npIn5.Value = npIn7.Value = (sender as Input).Value;
                };
            #endregion

            // CalculateModule is private, so this delegate is the only way the base can reach it.
            CalculateModuleMethod = CalculateModule;
        }

        #region PELREVO methods

        protected override void InitOptionGroups()
        {
            // The base groups are created first, so the flow-input group follows them.
            base.InitOptionGroups();

            velOrVolOptionGroup = AddOptionGroup(OptionGroupType.Radio, "VelOrVol", "Flow input", true);
            // The third argument is true only for FromVelocity, which matches v being added active
            // and volflow inactive in InitInputs.
            velOrVolOptionGroup.AddNamedOption("FromVelocity", "From velocity", true, true);
            velOrVolOptionGroup.AddNamedOption("FromUncorrectedVolumeFlowrate", "From uncorrected volume flowrate", false, true);
        }

        //------------------------------------------------------
        // Initialize inputs
        //------------------------------------------------------
        protected override void InitInputs()
        {
            #region Module specific inputs

            // Added before base.InitInputs, so the coverage factor comes ahead of the base inputs;
            // its default k is 2.0.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);

            #endregion

            #region Base block inputs

            base.InitInputs();

            #endregion

            #region Block setup

            // Defaults are 50 °F, a velocity of 30 ft/s and a volume flow of 30 ft3/s; v starts
            // active and volflow inactive.
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            temperatureInput.Description = "The temperature at which the uncertainty is estimated";

            velocityInput = AddInput("Inputs", "v", "Velocity", 30,
                true, new UTVelocity(), VelocityUnits.FeetPerSec);

            volflowInput = AddInput("Inputs", "volflow", "Uncorrected Volume Flowrate",
                30, false, new UTVolumePerTime(), VolumePerTimeUnits.ft3pers);

            #endregion
        }
        //------------------------------------------------------
        // Initialize constants
        //------------------------------------------------------
        protected override void InitConstants()
        {

        }
        //------------------------------------------------------
        // Initialize intermediates
        //------------------------------------------------------
        protected override void InitIntermediates()
        {
        }
        //------------------------------------------------------
        // Initialize outputs
        //------------------------------------------------------
        protected override void InitOutputs()
        {
            // The base outputs are added before the twelve that come from bl201.
            base.InitOutputs();

            // The twelve bl201 outputs come three per flow quantity: the rate, its absolute
            // uncertainty and its relative uncertainty.
            Output VolumeFlow = AddOutput(bl201.GetOutput("VolumeFlow"), true);
            Output ObVolExpAbs = AddOutput(bl201.GetOutput("ObVolExpAbs"), true);
            Output ObVolExpRel = AddOutput(bl201.GetOutput("ObVolExpRel"), true);
            Output StdFlowRate = AddOutput(bl201.GetOutput("StdFlowRate"), true);
            Output StdExpAbs = AddOutput(bl201.GetOutput("StdExpAbs"), true);
            Output StdExpRel = AddOutput(bl201.GetOutput("StdExpRel"), true);
            Output MassFlow = AddOutput(bl201.GetOutput("MassFlow"), true);
            Output MassExpAbs = AddOutput(bl201.GetOutput("MassExpAbs"), true);
            Output MassExpRel = AddOutput(bl201.GetOutput("MassExpRel"), true);
            Output EnergyFlowRate = AddOutput(bl201.GetOutput("EnergyFlowRate"), true);
            Output EnergyExpAbs = AddOutput(bl201.GetOutput("EnergyExpAbs"), true);
            Output EnergyExpRel = AddOutput(bl201.GetOutput("EnergyExpRel"), true);


            // Each rate is grouped with its absolute and relative uncertainty under one of four
            // named results.
            AddUncertaintyOutput("Observed volume flow rate", VolumeFlow, ObVolExpAbs, ObVolExpRel);
            AddUncertaintyOutput("Standard volume flow rate", StdFlowRate, StdExpAbs, StdExpRel);
            AddUncertaintyOutput("Mass flow rate", MassFlow, MassExpAbs, MassExpRel);
            AddUncertaintyOutput("Energy flow rate", EnergyFlowRate, EnergyExpAbs, EnergyExpRel);

        }

        protected override void InitActivations()
        {
            // The base activations are set before the flow-input rules are added.
            base.InitActivations();

            // Each option enables its own flow input and disables the other, so choosing velocity
            // hides volflow and choosing volume flow hides v.
            velOrVolOptionGroup.GetOption("FromVelocity").Activates(GetInput("v"));
            velOrVolOptionGroup.GetOption("FromVelocity").Deactivate(GetInput("volflow"));
            velOrVolOptionGroup.GetOption("FromUncorrectedVolumeFlowrate").Activates(GetInput("volflow"));
            velOrVolOptionGroup.GetOption("FromUncorrectedVolumeFlowrate").Deactivate(GetInput("v"));
        }
        #endregion

        /// <summary>
        /// The sections must stay in this order, because each one reads outputs of blocks filled
        /// earlier: b001 and b003 before b005, b005 before b007, b007 before b010, and all of them
        /// before bl201. Moving a section would make it read values left from an earlier run.
        /// </summary>
        private void CalculateModule()
        {
            // The base run comes before any copying, so the inherited pressure values read below
            // are taken after it.
            base.CalculateModule();

            #region Pass input values to BL001

            // b001 receives the pressure both as absolute and as gauge; its ExpAbsUnc output is
            // the pressure uncertainty handed to b005, b007, b010 and bl201.
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;

            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            // pressureUnit is set directly on the block, as a member rather than through GetInput.
            b001.pressureUnit.Units = pressureUnit.Units;

            #endregion

            #region Pass input values to BL003

            // b003's ExpAbsUnc output is the temperature uncertainty handed to b005, b007, b010
            // and bl201.
            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            #endregion

            #region Pass input and intermediate values to BL005

            b005.GetInput("KFactor").Value = kfactor.Value;
            b005.GetInput("Pressure").Units = aps.Units;
            b005.GetInput("Pressure").Value = absolutePressureValue;
            b005.pressureUnit.Units = pressureUnit.Units;
            // Units are copied together with each value, so the receiving input is labelled with
            // the same unit as its source.
            b005.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b005.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b005.GetInput("Temperature").Units = temperatureInput.Units;
            b005.GetInput("Temperature").Value = temperatureInput.Value;
            b005.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b005.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;


            #endregion

            #region Pass input and intermediate values to BL007
            
            b007.GetInput("KFactor").Value = kfactor.Value;
            // b010's coverage factor is set here, ahead of its own copies further down.
            b010.GetInput("KFactor").Value = kfactor.Value;

            // b004 supplies cf, compIn and compOut, and the same three are handed to b005, b007
            // and b010. compIn and compOut are indexed 0 to 21 in the fixed component order below
            // (for example, 7 is neo-pentane and 13 is nitrogen), so each must hold at least 22
            // entries.
            var cf = b004.GetCoverageFactor();
            var compIn = b004.GetCompositionInputs();
            var compOut = b004.GetUncertaintyOutputs();

            // compIn fills the plain component inputs and compOut the Mol-prefixed ones; the same
            // index stands for the same component in both.
            b005.PDDivArray = cf;
            b005.GetInput("Methane").Value = compIn[0];
            b005.GetInput("Ethane").Value = compIn[1];
            b005.GetInput("Propane").Value = compIn[2];
            b005.GetInput("n-Butane").Value = compIn[3];
            b005.GetInput("i-Butane").Value = compIn[4];
            b005.GetInput("n-Pentane").Value = compIn[5];
            b005.GetInput("i-Pentane").Value = compIn[6];
            b005.GetInput("neo-Pentane").Value = compIn[7];
            b005.GetInput("n-Hexane").Value = compIn[8];
            b005.GetInput("n-Heptane").Value = compIn[9];
            b005.GetInput("n-Octane").Value = compIn[10];
            b005.GetInput("n-Nonane").Value = compIn[11];
            b005.GetInput("n-Decane").Value = compIn[12];
            b005.GetInput("Nitrogen").Value = compIn[13];
            b005.GetInput("CarbonDioxide").Value = compIn[14];
            b005.GetInput("Hydrogen").Value = compIn[15];
            b005.GetInput("Water").Value = compIn[16];
            b005.GetInput("HydrogenSulphide").Value = compIn[17];
            b005.GetInput("Helium").Value = compIn[18];
            b005.GetInput("Argon").Value = compIn[19];
            b005.GetInput("CarbonMonoxide").Value = compIn[20];
            b005.GetInput("Oxygen").Value = compIn[21];

            b005.GetInput("MolMethane").Value = compOut[0];
            b005.GetInput("MolEthane").Value = compOut[1];
            b005.GetInput("MolPropane").Value = compOut[2];
            b005.GetInput("Moln-Butane").Value = compOut[3];
            b005.GetInput("Moli-Butane").Value = compOut[4];
            b005.GetInput("Moln-Pentane").Value = compOut[5];
            b005.GetInput("Moli-Pentane").Value = compOut[6];
            b005.GetInput("Molneo-Pentane").Value = compOut[7];
            b005.GetInput("Moln-Hexane").Value = compOut[8];
            b005.GetInput("Moln-Heptane").Value = compOut[9];
            b005.GetInput("Moln-Octane").Value = compOut[10];
            b005.GetInput("Moln-Nonane").Value = compOut[11];
            b005.GetInput("Moln-Decane").Value = compOut[12];
            b005.GetInput("MolNitrogen").Value = compOut[13];
            b005.GetInput("MolCarbonDioxide").Value = compOut[14];
            b005.GetInput("MolHydrogen").Value = compOut[15];
            b005.GetInput("MolWater").Value = compOut[16];
            b005.GetInput("MolHydrogenSulphide").Value = compOut[17];
            b005.GetInput("MolHelium").Value = compOut[18];
            b005.GetInput("MolArgon").Value = compOut[19];
            b005.GetInput("MolCarbonMonoxide").Value = compOut[20];
            b005.GetInput("MolOxygen").Value = compOut[21];

            // b007 receives the same arrays, with the same index-to-component mapping as b005.
            b007.PDDivArray = cf;
            b007.GetInput("Methane").Value = compIn[0];
            b007.GetInput("Ethane").Value = compIn[1];
            b007.GetInput("Propane").Value = compIn[2];
            b007.GetInput("n-Butane").Value = compIn[3];
            b007.GetInput("i-Butane").Value = compIn[4];
            b007.GetInput("n-Pentane").Value = compIn[5];
            b007.GetInput("i-Pentane").Value = compIn[6];
            b007.GetInput("neo-Pentane").Value = compIn[7];
            b007.GetInput("n-Hexane").Value = compIn[8];
            b007.GetInput("n-Heptane").Value = compIn[9];
            b007.GetInput("n-Octane").Value = compIn[10];
            b007.GetInput("n-Nonane").Value = compIn[11];
            b007.GetInput("n-Decane").Value = compIn[12];
            b007.GetInput("Nitrogen").Value = compIn[13];
            b007.GetInput("CarbonDioxide").Value = compIn[14];
            b007.GetInput("Hydrogen").Value = compIn[15];
            b007.GetInput("Water").Value = compIn[16];
            b007.GetInput("HydrogenSulphide").Value = compIn[17];
            b007.GetInput("Helium").Value = compIn[18];
            b007.GetInput("Argon").Value = compIn[19];
            b007.GetInput("CarbonMonoxide").Value = compIn[20];
            b007.GetInput("Oxygen").Value = compIn[21];

            b007.GetInput("MolMethane").Value = compOut[0];
            b007.GetInput("MolEthane").Value = compOut[1];
            b007.GetInput("MolPropane").Value = compOut[2];
            b007.GetInput("Moln-Butane").Value = compOut[3];
            b007.GetInput("Moli-Butane").Value = compOut[4];
            b007.GetInput("Moln-Pentane").Value = compOut[5];
            b007.GetInput("Moli-Pentane").Value = compOut[6];
            b007.GetInput("Molneo-Pentane").Value = compOut[7];
            b007.GetInput("Moln-Hexane").Value = compOut[8];
            b007.GetInput("Moln-Heptane").Value = compOut[9];
            b007.GetInput("Moln-Octane").Value = compOut[10];
            b007.GetInput("Moln-Nonane").Value = compOut[11];
            b007.GetInput("Moln-Decane").Value = compOut[12];
            b007.GetInput("MolNitrogen").Value = compOut[13];
            b007.GetInput("MolCarbonDioxide").Value = compOut[14];
            b007.GetInput("MolHydrogen").Value = compOut[15];
            b007.GetInput("MolWater").Value = compOut[16];
            b007.GetInput("MolHydrogenSulphide").Value = compOut[17];
            b007.GetInput("MolHelium").Value = compOut[18];
            b007.GetInput("MolArgon").Value = compOut[19];
            b007.GetInput("MolCarbonMonoxide").Value = compOut[20];
            b007.GetInput("MolOxygen").Value = compOut[21];

            // These are the five b007 inputs deactivated in the constructor, and they are
            // overwritten on every run.
            b007.GetInput("LinePress").Units = aps.Units;
            b007.GetInput("LinePress").Value = absolutePressureValue;
            b007.pressureUnit.Units = pressureUnit.Units;

            b007.GetInput("LineTemp").Units = temperatureInput.Units;
            b007.GetInput("LineTemp").Value = temperatureInput.Value;

            b007.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b007.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;

            b007.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b007.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

            // b005's U_EOS is stored in b007 here and later read back from b007 to fill both
            // UEOS_lpc and B010_U_EOS_den in b010.
            b007.GetInput("UEOS_lpc").Units = b005.GetOutput("U_EOS").Units;
            b007.GetInput("UEOS_lpc").Value = b005.GetOutput("U_EOS").Value;

            // The option selected in each b007 group is copied into the same-named b010 group by
            // Id. Every b007 group needs a selected option, because FirstOrDefault would return
            // null and reading Id would throw; the Id must also exist in b010.
            var lineDensity = b007.GetOptionGroup("CalcLineDensity").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("CalcLineDensity").GetOption(lineDensity.Id).Value = true;

            var Std = b007.GetOptionGroup("CalcStdDensity").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("CalcStdDensity").GetOption(Std.Id).Value = true;

            var Std2 = b007.GetOptionGroup("Std").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("Std").GetOption(Std2.Id).Value = true;

            var addto = b007.GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("addto").GetOption(addto.Id).Value = true;

            var tabyr = b007.GetOptionGroup("TabYrOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("TabYrOptnGp").GetOption(tabyr.Id).Value = true;

            var refTemp83 = b007.GetOptionGroup("RefTemp83").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("RefTemp83").GetOption(refTemp83.Id).Value = true;

            var refTemp89 = b007.GetOptionGroup("RefTemp89").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("RefTemp89").GetOption(refTemp89.Id).Value = true;

            var refTemp95 = b007.GetOptionGroup("RefTemp95").Options.Where(x => x.BoolValue).FirstOrDefault();
            b010.GetOptionGroup("RefTemp95").GetOption(refTemp95.Id).Value = true;

            // b010 receives the same arrays, with the same index-to-component mapping as b005 and
            // b007.
            b010.PDDivArray = cf;
            b010.GetInput("Methane").Value = compIn[0];
            b010.GetInput("Ethane").Value = compIn[1];
            b010.GetInput("Propane").Value = compIn[2];
            b010.GetInput("n-Butane").Value = compIn[3];
            b010.GetInput("i-Butane").Value = compIn[4];
            b010.GetInput("n-Pentane").Value = compIn[5];
            b010.GetInput("i-Pentane").Value = compIn[6];
            b010.GetInput("neo-Pentane").Value = compIn[7];
            b010.GetInput("n-Hexane").Value = compIn[8];
            b010.GetInput("n-Heptane").Value = compIn[9];
            b010.GetInput("n-Octane").Value = compIn[10];
            b010.GetInput("n-Nonane").Value = compIn[11];
            b010.GetInput("n-Decane").Value = compIn[12];
            b010.GetInput("Nitrogen").Value = compIn[13];
            b010.GetInput("CarbonDioxide").Value = compIn[14];
            b010.GetInput("Hydrogen").Value = compIn[15];
            b010.GetInput("Water").Value = compIn[16];
            b010.GetInput("HydrogenSulphide").Value = compIn[17];
            b010.GetInput("Helium").Value = compIn[18];
            b010.GetInput("Argon").Value = compIn[19];
            b010.GetInput("CarbonMonoxide").Value = compIn[20];
            b010.GetInput("Oxygen").Value = compIn[21];

            b010.GetInput("MolMethane").Value = compOut[0];
            b010.GetInput("MolEthane").Value = compOut[1];
            b010.GetInput("MolPropane").Value = compOut[2];
            b010.GetInput("Moln-Butane").Value = compOut[3];
            b010.GetInput("Moli-Butane").Value = compOut[4];
            b010.GetInput("Moln-Pentane").Value = compOut[5];
            b010.GetInput("Moli-Pentane").Value = compOut[6];
            b010.GetInput("Molneo-Pentane").Value = compOut[7];
            b010.GetInput("Moln-Hexane").Value = compOut[8];
            b010.GetInput("Moln-Heptane").Value = compOut[9];
            b010.GetInput("Moln-Octane").Value = compOut[10];
            b010.GetInput("Moln-Nonane").Value = compOut[11];
            b010.GetInput("Moln-Decane").Value = compOut[12];
            b010.GetInput("MolNitrogen").Value = compOut[13];
            b010.GetInput("MolCarbonDioxide").Value = compOut[14];
            b010.GetInput("MolHydrogen").Value = compOut[15];
            b010.GetInput("MolWater").Value = compOut[16];
            b010.GetInput("MolHydrogenSulphide").Value = compOut[17];
            b010.GetInput("MolHelium").Value = compOut[18];
            b010.GetInput("MolArgon").Value = compOut[19];
            b010.GetInput("MolCarbonMonoxide").Value = compOut[20];
            b010.GetInput("MolOxygen").Value = compOut[21];

            b010.GetInput("LinePress").Units = aps.Units;
            b010.GetInput("LinePress").Value = absolutePressureValue;
            b010.pressureUnit.Units = pressureUnit.Units;

            b010.GetInput("LineTemp").Units = temperatureInput.Units;
            b010.GetInput("LineTemp").Value = temperatureInput.Value;

            b010.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b010.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;

            b010.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b010.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

            // b010's VCF comes from b007's output, while its base conditions and UEOS_bpc come
            // from b007's inputs, which the user can still edit in b007.
            b010.GetInput("B010_VCF").Value = b007.GetOutput("VCF").Value;
            b010.GetInput("B010_VCF").Units = b007.GetOutput("VCF").Units;

            b010.GetInput("B010_U_EOS_den").Value = b007.GetInput("UEOS_lpc").Value;
            b010.GetInput("B010_U_EOS_den").Units = b007.GetInput("UEOS_lpc").Units;

            b010.GetInput("BasePress").Value = b007.GetInput("BasePress").Value;
            b010.GetInput("BasePress").Units = b007.GetInput("BasePress").Units;

            b010.GetInput("BaseTemp").Value = b007.GetInput("BaseTemp").Value;
            b010.GetInput("BaseTemp").Units = b007.GetInput("BaseTemp").Units;

            b010.GetInput("UEOS_lpc").Value = b007.GetInput("UEOS_lpc").Value;
            b010.GetInput("UEOS_lpc").Units = b007.GetInput("UEOS_lpc").Units;

            b010.GetInput("UEOS_bpc").Value = b007.GetInput("UEOS_bpc").Value;
            b010.GetInput("UEOS_bpc").Units = b007.GetInput("UEOS_bpc").Units;

            // The b001 and b003 uncertainties go into b010 twice, once as UPress/UTemp and again
            // as B010_U_press/B010_U_temp.
            b010.GetInput("B010_U_press").Units = b001.GetOutput("ExpAbsUnc").Units;
            b010.GetInput("B010_U_press").Value = b001.GetOutput("ExpAbsUnc").Value;

            b010.GetInput("B010_U_temp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b010.GetInput("B010_U_temp").Value = b003.GetOutput("ExpAbsUnc").Value;


            #endregion

            #region Pass input and intermediate values to BL201
            // On the first run, bl201 ignores property changes while most of its inputs are being
            // filled.
            if (firstTime)
            {
                bl201.IgnorePropertyChanges = true;
            }



            bl201.GetInput("KFactor").Value = kfactor.Value;
            bl201.GetInput("v").Units = velocityInput.Units;
            bl201.GetInput("v").Value = velocityInput.Value;
            bl201.GetInput("volflow").Units = volflowInput.Units;
            bl201.GetInput("volflow").Value = volflowInput.Value;

            bl201.GetInput("P").Units = aps.Units;
            bl201.GetInput("P").Value = absolutePressureValue;
            bl201.GetInput("U_P").Units = b001.GetOutput("ExpAbsUnc").Units;
            bl201.GetInput("U_P").Value = b001.GetOutput("ExpAbsUnc").Value;

            bl201.GetInput("T").Units = temperatureInput.Units;
            bl201.GetInput("T").Value = temperatureInput.Value;
            bl201.GetInput("U_T").Units = b003.GetOutput("ExpAbsUnc").Units;
            bl201.GetInput("U_T").Value = b003.GetOutput("ExpAbsUnc").Value;

            // bl201 gets the line density and both of its uncertainties from b005.
            bl201.GetInput("pl").Units = b005.GetOutput("LineDensity").Units;
            bl201.GetInput("pl").Value = b005.GetOutput("LineDensity").Value;
            bl201.GetInput("U_pl").Units = b005.GetOutput("ExpAbsDensity").Units;
            bl201.GetInput("U_pl").Value = b005.GetOutput("ExpAbsDensity").Value;
            bl201.GetInput("U_pl_Relative").Units = b005.GetOutput("ExpRelDensity").Units;
            bl201.GetInput("U_pl_Relative").Value = b005.GetOutput("ExpRelDensity").Value;

            // The VCF and its uncertainties are read from b007 after all of b007's inputs for this
            // run were written above.
            bl201.GetInput("VCF").Units = b007.GetOutput("VCF").Units;
            bl201.GetInput("VCF").Value = b007.GetOutput("VCF").Value;
            bl201.GetInput("U_VCF").Units = b007.GetOutput("ExpAbsVCF").Units;
            bl201.GetInput("U_VCF").Value = b007.GetOutput("ExpAbsVCF").Value;
            bl201.GetInput("U_VCF_Relative").Units = b007.GetOutput("RelAbsVCF").Units;
            bl201.GetInput("U_VCF_Relative").Value = b007.GetOutput("RelAbsVCF").Value;

            // The ECF and its uncertainties come from b010.
            bl201.GetInput("ECF").Units = b010.GetOutput("ECF").Units;
            bl201.GetInput("ECF").Value = b010.GetOutput("ECF").Value;
            bl201.GetInput("U_ECF").Units = b010.GetOutput("ExpAbsECF").Units;
            // The flag is cleared before U_ECF's Value is written, so on the first run that write
            // and every later one below happen with property changes enabled; firstTime stays
            // false afterwards.
            if (firstTime)
            {
                bl201.IgnorePropertyChanges = false;
                firstTime = false;
            }
            bl201.GetInput("U_ECF").Value = b010.GetOutput("ExpAbsECF").Value;
            bl201.GetInput("U_ECF_Relative").Units = b010.GetOutput("RelAbsECF").Units;
            bl201.GetInput("U_ECF_Relative").Value = b010.GetOutput("RelAbsECF").Value;

            // Needs a selected option, since its Id is read at once; FromVelocity maps to 0, and
            // any other Id, such as FromUncorrectedVolumeFlowrate, maps to 1.
            var option = velOrVolOptionGroup.Options.Where(x => x.BoolValue).FirstOrDefault();
            if (option.Id == "FromVelocity")
            {
                bl201.GetInput("VelOrVol").Value = 0;
            }
            else
            {
                bl201.GetInput("VelOrVol").Value = 1;
            }

            #endregion


            // Called once, after every bl201 input for this run has been written.
            bl201.UpdateInputTable();
            bl201.UpdateOutputTable();
        }
    }
}
