/*
 * Builds a wet gas venturi flow uncertainty calculation by chaining measurement blocks: line
 * pressure, one to three differential pressure transmitters, temperature, gas composition, density
 * at line and standard conditions, and calorific value. All of these feed the final B602 block,
 * whose results are exposed as the module's outputs. The constructor registers the blocks in a
 * fixed order and turns off the block-level inputs that CalculateModule overwrites. The
 * transmitter option group rebuilds the block list whenever it changes. CalculateModule copies the
 * shared inputs and the coverage factor into every block, passes b004's composition arrays to the
 * density and calorific blocks, and routes their uncertainties into b602, choosing one DP
 * transmitter's uncertainty by comparing differential pressure against span times switch point.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.ComponentModel;

namespace Mitevik.UncertaintyPlus.Library {
    /// <summary>
    /// Methodology for Wet Gas Venturi
    /// </summary>
    public class M602 : UncertaintyCalculation {
        /// <summary>
        /// Contains the name of the Calculation
        /// </summary>
        public const string CalcTitle = "Wet Gas Venturi";

        /// <summary>
        /// Contains the reference number
        /// </summary>
        public const string UncertaintyCalcRef = "M602";

        /// <summary>
        /// Line Pressure input
        /// </summary>
        private Input pressureInput;

        /// <summary>
        /// Line Differential Pressure input
        /// </summary>
        private Input diffPressureInput;

        /// <summary>
        /// Line Temperature input
        /// </summary>
        private Input temperatureInput;

        /// <summary>
        /// Coverage Factor input
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// This is the option group that turns DP span transmitter selection and is the only group that will trigger a method to run when its value is changed.
        /// </summary>
        private OptionGroup dpTransmitterOptionGroup;


        #region Module Blocks

        /// <summary>
        /// Pressure Measurement block
        /// </summary>
        private B001 b001 = new B001();

        /// <summary>
        /// Differential Pressure Measurement Low block
        /// </summary>
        private B002 b002Lo = new B002();

        /// <summary>
        /// Differential Pressure Measurement Mid block
        /// </summary>
        private B002 b002Mid = new B002();

        /// <summary>
        /// Differential Pressure Measurement High block
        /// </summary>
        private B002 b002Hi = new B002();

        /// <summary>
        /// Temperature Measurement block
        /// </summary>
        private B003 b003 = new B003();

        /// <summary>
        /// Sample Composition block
        /// </summary>
        private B004 b004 = new B004();

        /// <summary>
        /// Density at Line Conditions block
        /// </summary>
        private B005 b005 = new B005();

        /// <summary>
        /// Density at Standard Conditions block
        /// </summary>
        private B006 b006 = new B006();

        /// <summary>
        /// Calorific Value block
        /// </summary>
        private B008 b008 = new B008();

        /// <summary>
        /// B602 calculation block
        /// </summary>
        protected B602 b602 = new B602();
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public M602() {
            // Copies the class constants into the base properties that identify this methodology.
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Add Module blocks
            Blocks.Add(b004);
            // The order of registration matters: b004 and b001 occupy indices 0 and 1, so
            // DPTransmitterOptionChange can insert the DP blocks at index 2 onward. b002Mid and
            // b002Hi are not registered here; only the transmitter option handler adds them.
            Blocks.Add(b001);
            Blocks.Add(b002Lo);
            Blocks.Add(b003);
            Blocks.Add(b005);
            Blocks.Add(b006);
            Blocks.Add(b008);
            Blocks.Add(b602);

            // The following sets up one set of defaults for this module. 
            #region defaults

            b005.GetOptionGroup("Std").GetOption("94").Value = true;

            // Pressure Measurement block
            b001.GetInput("Pressure").IsActive = false;
            // Pressure and KFactor are turned off here because CalculateModule overwrites both on
            // every run from the methodology's own pressure and coverage factor inputs.
            b001.GetInput("KFactor").IsActive = false; 

            // Differential Pressure Measurement Block
            // Low
            b002Lo.GetInput("Pressure").IsActive = false;
            // Line pressure, measured DP, span and coverage factor are all supplied by
            // CalculateModule, so they are inactive. The span is instead made visible through the
            // block's Span intermediate.
            b002Lo.GetInput("DiffPressure").IsActive = false;
            b002Lo.GetInput("Span").IsActive = false;
            b002Lo.GetInput("KFactor").IsActive = false;
            b002Lo.GetIntermediate("Span").IsActive = true;
            // Mid
            b002Mid.GetInput("Pressure").IsActive = false;
            // Same setup as the low block; this block's span comes from the DP_Mid input.
            b002Mid.GetInput("DiffPressure").IsActive = false;
            b002Mid.GetInput("Span").IsActive = false;
            b002Mid.GetInput("KFactor").IsActive = false;
            b002Mid.GetIntermediate("Span").IsActive = true;
            // Hi
            b002Hi.GetInput("Pressure").IsActive = false;
            // Same setup as the low block; this block's span comes from the DP_Hi input.
            b002Hi.GetInput("DiffPressure").IsActive = false;
            b002Hi.GetInput("Span").IsActive = false;
            b002Hi.GetInput("KFactor").IsActive = false;
            b002Hi.GetIntermediate("Span").IsActive = true;

            // Temperature Measurement block
            b003.GetInput("Temperature").IsActive = false;
            // Temperature and coverage factor are copied in from the methodology inputs, so the
            // block's own inputs are inactive.
            b003.GetInput("KFactor").IsActive = false;

            // Density @ Line Conditions block
            b005.GetInput("KFactor").IsActive = false;

            // Density @ Std Conditions block
            b006.GetInput("KFactor").IsActive = false;

            // Calorific Value block
            b008.GetInput("KFactor").IsActive = false;

            // B602 calculation block
            b602.GetInput("KFactor").IsActive = false;
            // The calorific value basis on b602 is not user-set; CalculateModule mirrors it from
            // b008's CalVal group and the API option.
            b602.GetOptionGroup("CalVal").IsActive = false;
            // Every b602 input below is filled by CalculateModule from the methodology inputs or
            // from other blocks' outputs, so none of them is left editable on the block itself.
            b602.GetInput("Pressure").IsActive = false;
            b602.GetInput("DiffPressure").IsActive = false;
            b602.GetInput("Temperature").IsActive = false;
            b602.GetInput("Density").IsActive = false;
            b602.GetInput("StdDensity").IsActive = false;
            b602.GetInput("CVvol").IsActive = false;
            b602.GetInput("CVmass").IsActive = false;
            b602.GetInput("UPress").IsActive = false;
            b602.GetInput("UDiffPress").IsActive = false;
            b602.GetInput("UTemp").IsActive = false;
            b602.GetInput("UDensity").IsActive = false;
            b602.GetInput("UStdDensity").IsActive = false;
            b602.GetInput("UVolCal").IsActive = false;
            b602.GetInput("UMassCal").IsActive = false;

            #endregion

            // Differential Pressure Measurement High block label override
            b002Hi.Title = "Differential Pressure (Hi)";

            // Differential Pressure Measurement Mid block label override
            b002Mid.Title = "Differential Pressure (Mid)";

            // Registers CalculateModule with the base class as this module's calculation routine.
            CalculateModuleMethod = CalculateModule;
        }

        /// <summary>
        /// Populates the uncertainty model option groups
        /// </summary>
        protected override void InitOptionGroups() {
            // DP Transmitters
            this.dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters", true);
            // Three radio options stand for the number of DP transmitters. Option "1" is created
            // selected, which matches the constructor's initial block list, where b002Lo is the
            // only DP block.
            dpTransmitterOptionGroup.AddOption("1", true, true);
            dpTransmitterOptionGroup.AddOption("2", false, true);
            dpTransmitterOptionGroup.AddOption("3", false, true);
            // The handler runs on every PropertyChanged event from the group and rebuilds the DP
            // blocks from whichever option is currently selected.
            dpTransmitterOptionGroup.PropertyChanged += DPTransmitterOptionChange;
        }

        /// <summary>
        /// React to a change in item selected in the transmitter options group
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DPTransmitterOptionChange(object sender, PropertyChangedEventArgs e) {
            // Remove any previously added module blocks
            Blocks.Remove(b002Lo);
            // All three DP blocks are removed before reinserting. A repeated event therefore
            // rebuilds the same set instead of adding the blocks a second time.
            Blocks.Remove(b002Mid);
            Blocks.Remove(b002Hi);

            // Option "1" is checked first, then "2"; any other state falls through to the
            // three-transmitter layout.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue) {
                //Differential Pressure Measurement Low block
                b002Lo.Title = "Differential Pressure";
                // With a single transmitter the span input is labelled without the "Low" prefix.
                // The other two branches restore the "Low" label.
                this.GetInput("DP_Lo").Name = "DP Transmitter Span";

                // Insert blocks
                Blocks.Insert(2, b002Lo);

            } else if (dpTransmitterOptionGroup.GetOption("2").BoolValue) {
                //Differential Pressure Measurement Low block
                b002Lo.Title = "Differential Pressure (Lo)";
                this.GetInput("DP_Lo").Name = "Low DP Transmitter Span";

                // Insert blocks
                Blocks.Insert(2, b002Lo);
                // The index is 3 because b002Lo has just taken index 2. The list becomes b004,
                // b001, b002Lo, b002Hi, b003, and so on.
                Blocks.Insert(3, b002Hi);

            } else {
                //Differential Pressure Measurement Low block
                b002Lo.Title = "Differential Pressure (Lo)";
                this.GetInput("DP_Lo").Name = "Low DP Transmitter Span";

                // Insert blocks
                Blocks.Insert(2, b002Lo);
                // The indices 2, 3 and 4 give the order b004, b001, b002Lo, b002Mid, b002Hi,
                // followed by b003, b005, b006, b008 and b602.
                Blocks.Insert(3, b002Mid);
                Blocks.Insert(4, b002Hi);
            }
        }

        /// <summary>
        /// Populates the uncertainty model inputs
        /// </summary>
        protected override void InitInputs() {
            // The coverage factor defaults to 2 and is hidden from the table. CalculateModule
            // copies it into every block's KFactor input, so it is the only place k is set.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // Line pressure defaults to 60 psia. It is fed to b001, to each DP block as static
            // pressure, to b005 and to b602.
            pressureInput = AddInput(
                "Inputs",             // grouping title
                "Pressure",           // variable name
                60.0,                 // default value
                true,                 // show in table?
                // ----------------- unit type override options -------------------
                new UTPressureU(),
                PressureUUnits.psia
            );

            // Measured differential pressure defaults to 100 in the inH2O_60 unit. It is also the
            // value compared against the transmitter switch points when one DP uncertainty is
            // chosen.
            diffPressureInput = AddInput(
                "Inputs",              // grouping
                "DiffPressure",        // variable name
                "Differential pressure",// disabled label - not required
                100.0,                 // default value
                true,                 // show in table?
                // ----------------- unit type override options -------------------
                new UTPressureU(),
                PressureUUnits.inH2O_60
            );

            // Span of the low, or only, transmitter, defaulting to 125 in the inH2O_60 unit. It is
            // activated for every transmitter option.
            AddInput(
                "Inputs",             // grouping
                "DP_Lo",              // variable name
                "DP Transmitter Span",// disabled label - not required
                125.0,                 // default value
                false,                // show in table?
                // ----------------- unit type override options -------------------
                new UTPressureU(),
                PressureUUnits.inH2O_60
            );

            // Span of the middle transmitter, defaulting to 250. It is activated only when three
            // transmitters are selected.
            AddInput(
                "Inputs",             // grouping
                "DP_Mid",              // variable name
                "Mid DP Transmitter Span",// disabled label - not required
                250.0,                 // default value
                false,                // show in table?
                // ----------------- unit type override options -------------------
                new UTPressureU(),
                PressureUUnits.inH2O_60
            );

            // Span of the high transmitter, defaulting to 500. It is activated for the two- and
            // three-transmitter options.
            AddInput(
                "Inputs",             // grouping
                "DP_Hi",              // variable name
                "High DP Transmitter Span",// disabled label - not required
                500.0,                 // default value
                false,                // show in table?
                // ----------------- unit type override options -------------------
                new UTPressureU(),
                PressureUUnits.inH2O_60
            );

            // Switch point as a percentage of span, defaulting to 95 per cent. CalculateModule
            // multiplies its InputUnit value by a span's InputUnit value to decide which
            // transmitter's uncertainty applies.
            AddInput(
                "Inputs",             // grouping
                "DP_Threshold",       // variable name
                "DP Transmitter Switch Point",// disabled label - not required
                95.0,                 // default value
                false,                // show in table?
                // ----------------- unit type override options -------------------
                new UTFactor(),
                FactorUnits.PerCent
            );

            // Line temperature defaults to 50 degrees Celsius. It feeds b003, b005 and b002's
            // neighbours b602.
            temperatureInput = AddInput(
                "Inputs",                 // grouping title
                "Temperature",            // variable name
                50.0,                     // default value
                true,                     // show in table?
                // ----------------- unit type override options -------------------
                new UTTemperature(),
                TemperatureUnits.Celcius
            );
        }

        /// <summary>
        /// The module defines no constants of its own; all constants live in the blocks.
        /// </summary>
        protected override void InitConstants() {
            // NOP
        }

        /// <summary>
        /// The module defines no intermediates of its own; intermediates such as the DP spans are
        /// shown from the blocks.
        /// </summary>
        protected override void InitIntermediates() {
            // NOP
        }

        /// <summary>
        /// Populates the uncertainty model outputs
        /// </summary>
        protected override void InitOutputs() {
            // Define the calculation module outputs (id, unitType & default unit filled through GetOutput() method)
            Output UncorrMassFlowOutput = AddOutput(b602.GetOutput("UncorrMassFlow"), true);
            // Each output is taken directly from b602's outputs and re-registered on the
            // methodology, so the module adds no computation of its own after b602.
            Output CorrMassFlowOutput = AddOutput(b602.GetOutput("CorrMassFlow"), true);
            Output StdVolFlowOutput = AddOutput(b602.GetOutput("StdVolFlow"), true);
            Output EnergyFlowOutput = AddOutput(b602.GetOutput("EnergyFlow"), true);
            Output UncorrMassExpAbsUncOutput = AddOutput(b602.GetOutput("UncorrMassExpAbsUnc"), true);
            Output CorrMassExpAbsUncOutput = AddOutput(b602.GetOutput("CorrMassExpAbsUnc"), true);
            Output StdVolExpAbsUncOutput = AddOutput(b602.GetOutput("StdVolExpAbsUnc"), true);
            Output EnergyExpAbsUncOutput = AddOutput(b602.GetOutput("EnergyExpAbsUnc"), true);
            Output UncorrMassExpRelUncOutput = AddOutput(b602.GetOutput("UncorrMassExpRelUnc"), true);
            Output CorrMassExpRelUncOutput = AddOutput(b602.GetOutput("CorrMassExpRelUnc"), true);
            Output StdVolExpRelUncOutput = AddOutput(b602.GetOutput("StdVolExpRelUnc"), true);
            Output EnergyExpRelUncOutput = AddOutput(b602.GetOutput("EnergyExpRelUnc"), true);


            // Groups each flow value with its expanded absolute and expanded relative uncertainty.
            // This gives four result rows: uncorrected mass, corrected mass, standard volume and
            // energy flow.
            AddUncertaintyOutput("Uncorrected Mass flow", UncorrMassFlowOutput, UncorrMassExpAbsUncOutput, UncorrMassExpRelUncOutput);
            AddUncertaintyOutput("Corrected Mass flow", CorrMassFlowOutput, CorrMassExpAbsUncOutput, CorrMassExpRelUncOutput);
            AddUncertaintyOutput("Standard volume flow", StdVolFlowOutput, StdVolExpAbsUncOutput, StdVolExpRelUncOutput);
            AddUncertaintyOutput("Energy flow", EnergyFlowOutput, EnergyExpAbsUncOutput, EnergyExpRelUncOutput);
        }

        /// <summary>
        /// Populates the uncertainty model activations
        /// </summary>
        protected override void InitActivations() {
            // A single transmitter needs only the low span. Two transmitters add the high span and
            // the switch point. Three transmitters add the mid span as well, so DP_Mid is
            // activated only by option "3".
            this.dpTransmitterOptionGroup.GetOption("1").Activates(this.GetInput("DP_Lo"));
            this.dpTransmitterOptionGroup.GetOption("2").Activates(this.GetInput("DP_Lo"));
            this.dpTransmitterOptionGroup.GetOption("2").Activates(this.GetInput("DP_Hi"));
            this.dpTransmitterOptionGroup.GetOption("2").Activates(this.GetInput("DP_Threshold"));
            this.dpTransmitterOptionGroup.GetOption("3").Activates(this.GetInput("DP_Lo"));
            this.dpTransmitterOptionGroup.GetOption("3").Activates(this.GetInput("DP_Mid"));
            this.dpTransmitterOptionGroup.GetOption("3").Activates(this.GetInput("DP_Hi"));
            this.dpTransmitterOptionGroup.GetOption("3").Activates(this.GetInput("DP_Threshold"));
        }

        /// <summary>
        /// Perform calculations
        /// </summary>
        private void CalculateModule() {

            // should only be set once as the methodology module's kfactor input should not be user editable
            b001.GetInput("KFactor").Value = kfactor.Value;
            // b001 receives the methodology's pressure, in the methodology's units, as the
            // measurement whose expanded uncertainty is read back further down for b005 and b602.
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;


            // should only be set once as the methodology module's kfactor input should not be user editable
            b002Lo.GetInput("KFactor").Value = kfactor.Value;
            // Each DP block gets the same measured DP and static line pressure but its own span.
            // Only the span differs between the low, mid and high blocks.
            b002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Lo.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Lo.GetInput("Pressure").Units = pressureInput.Units;
            b002Lo.GetInput("Pressure").Value = pressureInput.Value;
            b002Lo.GetInput("Span").Units = this.GetInput("DP_Lo").Units;
            b002Lo.GetInput("Span").Value = this.GetInput("DP_Lo").Value;

            // should only be set once as the methodology module's kfactor input should not be user editable
            b002Mid.GetInput("KFactor").Value = kfactor.Value;
            // The mid block is fed on every run, even when it is not in Blocks for the current
            // transmitter option.
            b002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Mid.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Mid.GetInput("Pressure").Units = pressureInput.Units;
            b002Mid.GetInput("Pressure").Value = pressureInput.Value;
            b002Mid.GetInput("Span").Units = this.GetInput("DP_Mid").Units;
            b002Mid.GetInput("Span").Value = this.GetInput("DP_Mid").Value;

            // should only be set once as the methodology module's kfactor input should not be user editable
            b002Hi.GetInput("KFactor").Value = kfactor.Value;
            // The high block is likewise fed regardless of the option; its output is read only in
            // the two- and three-transmitter branches below.
            b002Hi.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Hi.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Hi.GetInput("Pressure").Units = pressureInput.Units;
            b002Hi.GetInput("Pressure").Value = pressureInput.Value;
            b002Hi.GetInput("Span").Units = this.GetInput("DP_Hi").Units;
            b002Hi.GetInput("Span").Value = this.GetInput("DP_Hi").Value;

            // should only be set once as the methodology module's kfactor input should not be user editable
            b003.GetInput("KFactor").Value = kfactor.Value;
            // Temperature is passed with its units so that b003's expanded uncertainty is worked
            // out for the same value b602 later receives.
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            // should only be set once as the methodology module's kfactor input should not be user editable
            b005.GetInput("KFactor").Value = kfactor.Value;
            // b005 takes pressure and temperature together with their expanded absolute
            // uncertainties, read from b001's and b003's ExpAbsUnc outputs as they stand when this
            // line runs.
            b005.GetInput("Pressure").Units = pressureInput.Units;
            b005.GetInput("Pressure").Value = pressureInput.Value;
            b005.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b005.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b005.GetInput("Temperature").Units = temperatureInput.Units;
            b005.GetInput("Temperature").Value = temperatureInput.Value;
            b005.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b005.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

            // should only be set once as the methodology module's kfactor input should not be user editable
            b006.GetInput("KFactor").Value = kfactor.Value;

            // should only be set once as the methodology module's kfactor input should not be user editable
            b008.GetInput("KFactor").Value = kfactor.Value;

            // Get the basic molecules' sensitivity
            double[] DeltaPDArray = b004.GetCoverageFactor();

            // Get the basic molecules' composition and uncertainty
            double[] compInputs = b004.GetCompositionInputs();
            // The three arrays from b004 are indexed by a fixed component order, 0 for methane up
            // to 21 for oxygen. An array shorter than 22 entries throws IndexOutOfRangeException
            // below. The same DeltaPDArray reference is assigned to b005, b006 and b008, so all
            // three share one array object.
            double[] CompOutputs = b004.GetUncertaintyOutputs();

            // Set PDDivarray
            b005.PDDivArray = DeltaPDArray;

            // Set Composition 
            b005.GetInput("Methane").Value = compInputs[0];
            // The mole fractions are copied by position, so the index for each name must match
            // b004's array order exactly. A shifted index would silently pair the wrong component
            // with a fraction.
            b005.GetInput("Ethane").Value = compInputs[1];
            b005.GetInput("Propane").Value = compInputs[2];
            b005.GetInput("n-Butane").Value = compInputs[3];
            b005.GetInput("i-Butane").Value = compInputs[4];
            b005.GetInput("n-Pentane").Value = compInputs[5];
            b005.GetInput("i-Pentane").Value = compInputs[6];
            b005.GetInput("neo-Pentane").Value = compInputs[7];
            b005.GetInput("n-Hexane").Value = compInputs[8];
            b005.GetInput("n-Heptane").Value = compInputs[9];
            b005.GetInput("n-Octane").Value = compInputs[10];
            b005.GetInput("n-Nonane").Value = compInputs[11];
            b005.GetInput("n-Decane").Value = compInputs[12];
            b005.GetInput("Nitrogen").Value = compInputs[13];
            b005.GetInput("CarbonDioxide").Value = compInputs[14];
            b005.GetInput("Hydrogen").Value = compInputs[15];
            b005.GetInput("Water").Value = compInputs[16];
            b005.GetInput("HydrogenSulphide").Value = compInputs[17];
            b005.GetInput("Helium").Value = compInputs[18];
            b005.GetInput("Argon").Value = compInputs[19];
            b005.GetInput("CarbonMonoxide").Value = compInputs[20];
            b005.GetInput("Oxygen").Value = compInputs[21];

            // Set Mole fraction Exp Unc
            b005.GetInput("MolMethane").Value = CompOutputs[0];
            // Each component's expanded mole fraction uncertainty uses the same index as its
            // fraction above, so entry n of CompOutputs belongs with entry n of compInputs.
            b005.GetInput("MolEthane").Value = CompOutputs[1];
            b005.GetInput("MolPropane").Value = CompOutputs[2];
            b005.GetInput("Moln-Butane").Value = CompOutputs[3];
            b005.GetInput("Moli-Butane").Value = CompOutputs[4];
            b005.GetInput("Moln-Pentane").Value = CompOutputs[5];
            b005.GetInput("Moli-Pentane").Value = CompOutputs[6];
            b005.GetInput("Molneo-Pentane").Value = CompOutputs[7];
            b005.GetInput("Moln-Hexane").Value = CompOutputs[8];
            b005.GetInput("Moln-Heptane").Value = CompOutputs[9];
            b005.GetInput("Moln-Octane").Value = CompOutputs[10];
            b005.GetInput("Moln-Nonane").Value = CompOutputs[11];
            b005.GetInput("Moln-Decane").Value = CompOutputs[12];
            b005.GetInput("MolNitrogen").Value = CompOutputs[13];
            b005.GetInput("MolCarbonDioxide").Value = CompOutputs[14];
            b005.GetInput("MolHydrogen").Value = CompOutputs[15];
            b005.GetInput("MolWater").Value = CompOutputs[16];
            b005.GetInput("MolHydrogenSulphide").Value = CompOutputs[17];
            b005.GetInput("MolHelium").Value = CompOutputs[18];
            b005.GetInput("MolArgon").Value = CompOutputs[19];
            b005.GetInput("MolCarbonMonoxide").Value = CompOutputs[20];
            b005.GetInput("MolOxygen").Value = CompOutputs[21];

            // Set PDDivarray
            b006.PDDivArray = DeltaPDArray;

            // Set Composition 
            b006.GetInput("Methane").Value = compInputs[0];
            // The standard density block receives the identical composition mapping as b005,
            // starting here with the same index order.
            b006.GetInput("Ethane").Value = compInputs[1];
            b006.GetInput("Propane").Value = compInputs[2];
            b006.GetInput("n-Butane").Value = compInputs[3];
            b006.GetInput("i-Butane").Value = compInputs[4];
            b006.GetInput("n-Pentane").Value = compInputs[5];
            b006.GetInput("i-Pentane").Value = compInputs[6];
            b006.GetInput("neo-Pentane").Value = compInputs[7];
            b006.GetInput("n-Hexane").Value = compInputs[8];
            b006.GetInput("n-Heptane").Value = compInputs[9];
            b006.GetInput("n-Octane").Value = compInputs[10];
            b006.GetInput("n-Nonane").Value = compInputs[11];
            b006.GetInput("n-Decane").Value = compInputs[12];
            b006.GetInput("Nitrogen").Value = compInputs[13];
            b006.GetInput("CarbonDioxide").Value = compInputs[14];
            b006.GetInput("Hydrogen").Value = compInputs[15];
            b006.GetInput("Water").Value = compInputs[16];
            b006.GetInput("HydrogenSulphide").Value = compInputs[17];
            b006.GetInput("Helium").Value = compInputs[18];
            b006.GetInput("Argon").Value = compInputs[19];
            b006.GetInput("CarbonMonoxide").Value = compInputs[20];
            b006.GetInput("Oxygen").Value = compInputs[21];

            // Set Mole fraction Exp Unc
            b006.GetInput("MolMethane").Value = CompOutputs[0];
            // Same uncertainty mapping as for b005, index for index.
            b006.GetInput("MolEthane").Value = CompOutputs[1];
            b006.GetInput("MolPropane").Value = CompOutputs[2];
            b006.GetInput("Moln-Butane").Value = CompOutputs[3];
            b006.GetInput("Moli-Butane").Value = CompOutputs[4];
            b006.GetInput("Moln-Pentane").Value = CompOutputs[5];
            b006.GetInput("Moli-Pentane").Value = CompOutputs[6];
            b006.GetInput("Molneo-Pentane").Value = CompOutputs[7];
            b006.GetInput("Moln-Hexane").Value = CompOutputs[8];
            b006.GetInput("Moln-Heptane").Value = CompOutputs[9];
            b006.GetInput("Moln-Octane").Value = CompOutputs[10];
            b006.GetInput("Moln-Nonane").Value = CompOutputs[11];
            b006.GetInput("Moln-Decane").Value = CompOutputs[12];
            b006.GetInput("MolNitrogen").Value = CompOutputs[13];
            b006.GetInput("MolCarbonDioxide").Value = CompOutputs[14];
            b006.GetInput("MolHydrogen").Value = CompOutputs[15];
            b006.GetInput("MolWater").Value = CompOutputs[16];
            b006.GetInput("MolHydrogenSulphide").Value = CompOutputs[17];
            b006.GetInput("MolHelium").Value = CompOutputs[18];
            b006.GetInput("MolArgon").Value = CompOutputs[19];
            b006.GetInput("MolCarbonMonoxide").Value = CompOutputs[20];
            b006.GetInput("MolOxygen").Value = CompOutputs[21];

            // Set PDDivarray
            b008.PDDivArray = DeltaPDArray;

            // Set Composition 
            b008.GetInput("Methane").Value = compInputs[0];
            // The calorific value block takes the same composition, so all three property blocks
            // work from one set of mole fractions.
            b008.GetInput("Ethane").Value = compInputs[1];
            b008.GetInput("Propane").Value = compInputs[2];
            b008.GetInput("n-Butane").Value = compInputs[3];
            b008.GetInput("i-Butane").Value = compInputs[4];
            b008.GetInput("n-Pentane").Value = compInputs[5];
            b008.GetInput("i-Pentane").Value = compInputs[6];
            b008.GetInput("neo-Pentane").Value = compInputs[7];
            b008.GetInput("n-Hexane").Value = compInputs[8];
            b008.GetInput("n-Heptane").Value = compInputs[9];
            b008.GetInput("n-Octane").Value = compInputs[10];
            b008.GetInput("n-Nonane").Value = compInputs[11];
            b008.GetInput("n-Decane").Value = compInputs[12];
            b008.GetInput("Nitrogen").Value = compInputs[13];
            b008.GetInput("CarbonDioxide").Value = compInputs[14];
            b008.GetInput("Hydrogen").Value = compInputs[15];
            b008.GetInput("Water").Value = compInputs[16];
            b008.GetInput("HydrogenSulphide").Value = compInputs[17];
            b008.GetInput("Helium").Value = compInputs[18];
            b008.GetInput("Argon").Value = compInputs[19];
            b008.GetInput("CarbonMonoxide").Value = compInputs[20];
            b008.GetInput("Oxygen").Value = compInputs[21];

            // Set Mole fraction Exp Unc
            b008.GetInput("MolMethane").Value = CompOutputs[0];
            // Same uncertainty mapping as for b005 and b006.
            b008.GetInput("MolEthane").Value = CompOutputs[1];
            b008.GetInput("MolPropane").Value = CompOutputs[2];
            b008.GetInput("Moln-Butane").Value = CompOutputs[3];
            b008.GetInput("Moli-Butane").Value = CompOutputs[4];
            b008.GetInput("Moln-Pentane").Value = CompOutputs[5];
            b008.GetInput("Moli-Pentane").Value = CompOutputs[6];
            b008.GetInput("Molneo-Pentane").Value = CompOutputs[7];
            b008.GetInput("Moln-Hexane").Value = CompOutputs[8];
            b008.GetInput("Moln-Heptane").Value = CompOutputs[9];
            b008.GetInput("Moln-Octane").Value = CompOutputs[10];
            b008.GetInput("Moln-Nonane").Value = CompOutputs[11];
            b008.GetInput("Moln-Decane").Value = CompOutputs[12];
            b008.GetInput("MolNitrogen").Value = CompOutputs[13];
            b008.GetInput("MolCarbonDioxide").Value = CompOutputs[14];
            b008.GetInput("MolHydrogen").Value = CompOutputs[15];
            b008.GetInput("MolWater").Value = CompOutputs[16];
            b008.GetInput("MolHydrogenSulphide").Value = CompOutputs[17];
            b008.GetInput("MolHelium").Value = CompOutputs[18];
            b008.GetInput("MolArgon").Value = CompOutputs[19];
            b008.GetInput("MolCarbonMonoxide").Value = CompOutputs[20];
            b008.GetInput("MolOxygen").Value = CompOutputs[21];


            // should only be set once as the methodology module's kfactor input should not be user editable
            b602.GetInput("KFactor").Value = kfactor.Value;

            // b602 receives each primary measurement together with its expanded absolute
            // uncertainty from the matching measurement block.
            b602.GetInput("Pressure").Units = pressureInput.Units;
            b602.GetInput("Pressure").Value = pressureInput.Value;
            b602.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b602.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b602.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b602.GetInput("DiffPressure").Value = diffPressureInput.Value;
            // Only one DP block's uncertainty reaches b602. The block is picked from the
            // transmitter option and, for two or three transmitters, from where the measured DP
            // falls against span times switch point.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue) {
                b602.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                b602.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
            } else if (dpTransmitterOptionGroup.GetOption("2").BoolValue) {
                // Two transmitters: below the low span's switch point the low block applies,
                // otherwise the high block applies. For example, with a span value of 125 and a
                // threshold value of 0.95, the switch point is 118.75, so a DP of 100 uses b002Lo
                // and a DP of 118.75 already uses b002Hi.
                if (diffPressureInput.InputUnit < this.GetInput("DP_Lo").InputUnit * this.GetInput("DP_Threshold").InputUnit) {
                    b602.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    b602.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                } else {
                    b602.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    b602.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            } else if (diffPressureInput.InputUnit < this.GetInput("DP_Lo").InputUnit * this.GetInput("DP_Threshold").InputUnit) {
                // Three transmitters, lowest band: the DP is strictly below the low span's switch
                // point.
                b602.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                b602.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
            } else if (diffPressureInput.InputUnit >= this.GetInput("DP_Lo").InputUnit * this.GetInput("DP_Threshold").InputUnit
                    && diffPressureInput.InputUnit <= this.GetInput("DP_Mid").InputUnit * this.GetInput("DP_Threshold").InputUnit) {
                // Middle band, inclusive at both ends. With spans 125 and 250 and a threshold
                // value of 0.95, the band runs from 118.75 up to 237.5, so a DP of 200 or exactly
                // 237.5 uses b002Mid.
                b602.GetInput("UDiffPress").Units = b002Mid.GetOutput("ExpAbsUnc").Units;
                b602.GetInput("UDiffPress").Value = b002Mid.GetOutput("ExpAbsUnc").Value;
            } else {
                // Anything above the mid switch point uses the high transmitter, for example a DP
                // of 300 with the values above.
                b602.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                b602.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
            }
            // Temperature and its expanded uncertainty from b003 are passed on in the same way as
            // pressure.
            b602.GetInput("Temperature").Units = temperatureInput.Units;
            b602.GetInput("Temperature").Value = temperatureInput.Value;
            b602.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b602.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            // Line density and its expanded uncertainty come from b005's outputs, and standard
            // density from b006's, as those blocks hold them when this runs.
            b602.GetInput("Density").Value = b005.GetOutput("LineDensity").Value;
            b602.GetInput("Density").Units = b005.GetOutput("LineDensity").Units;
            b602.GetInput("UDensity").Value = b005.GetOutput("ExpAbsDensity").Value;
            b602.GetInput("UDensity").Units = b005.GetOutput("ExpAbsDensity").Units;
            b602.GetInput("StdDensity").Value = b006.GetOutput("StdDensity").Value;
            b602.GetInput("StdDensity").Units = b006.GetOutput("StdDensity").Units;
            b602.GetInput("UStdDensity").Value = b006.GetOutput("ExpAbsStdDensity").Value;
            b602.GetInput("UStdDensity").Units = b006.GetOutput("ExpAbsStdDensity").Units;

            // Testing Switch
            b602.GetOptionGroup("CalVal").GetOption("Vol").Value = (b008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue);
            // b602's volume and mass calorific options mirror b008's selection exactly.
            b602.GetOptionGroup("CalVal").GetOption("Mass").Value = (b008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue);

            // This comes after the mirroring so that the API calculation option forces the volume
            // basis on. If it were placed before the two lines above, the mirror would overwrite
            // it. The Mass option is left as mirrored.
            if (b008.GetOptionGroup("Calc").GetOption("API").BoolValue) {
                b602.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }

            // Both the volumetric and the mass calorific values, with their expanded
            // uncertainties, are copied on every run, whichever basis is selected.
            b602.GetInput("CVvol").Value = b008.GetOutput("CVvol").Value;
            b602.GetInput("CVvol").Units = b008.GetOutput("CVvol").Units;
            b602.GetInput("CVmass").Value = b008.GetOutput("CVmass").Value;
            b602.GetInput("CVmass").Units = b008.GetOutput("CVmass").Units;
            b602.GetInput("UVolCal").Value = b008.GetOutput("ExpAbsCVvol").Value;
            b602.GetInput("UVolCal").Units = b008.GetOutput("ExpAbsCVvol").Units;
            b602.GetInput("UMassCal").Value = b008.GetOutput("ExpAbsCVmass").Value;
            b602.GetInput("UMassCal").Units = b008.GetOutput("ExpAbsCVmass").Units;
        }
    }
}
