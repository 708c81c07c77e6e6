/*
 * Builds an orifice-plate gas flow uncertainty module. It wires a fixed set of calculation blocks
 * together and exposes the mass, standard-volume and energy flow results of b301 as its own
 * outputs. The constructor registers the blocks and switches off block inputs that the module
 * supplies itself. The Init overrides then add the module's own inputs, the transmitter option
 * group and the activation rules. Choosing one, two or three DP transmitters rebuilds the block
 * list through a change handler. At calculation time, CalculateModule copies module inputs,
 * composition arrays and upstream block outputs into downstream blocks, ending with b301.
 */
using System;
using System.ComponentModel;

using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M300_OrificeGas : UncertaintyCalculation
    {
        /// <summary>
        /// Both constants are assigned to Title and UncertaintyRef in the constructor.
        /// </summary>
        public const string CalcTitle = "Orifice Plate Gas Flow Rate";
        public const string UncertaintyCalcRef = "M300";

        #region "Global variable declarations"
        /// <summary>
        /// These handles are kept from InitInputs so CalculateModule can copy their Value and Units
        /// without a lookup by name. The span and switch-point inputs are not kept and are fetched
        /// with GetInput each time.
        /// </summary>
        private Input pressureInput;
        private Input diffPressureInput;
        private Input temperatureInput;
        private Input kfactor;
        /// <summary>
        /// This radio group has options "1", "2" and "3". Its current choice decides which b002
        /// blocks sit in Blocks and which one's uncertainty feeds b301.
        /// </summary>
        private OptionGroup dpTransmitterOptionGroup;

        private B001 b001 = new B001(); // (compress; calculation)
        /// <summary>
        /// There are three separate B002 instances, one per possible DP transmitter. Only b002Lo is
        /// added to Blocks in the constructor; b002Mid and b002Hi enter only through
        /// DPTransmitterOptionChange.
        /// </summary>
        private B002 b002Lo = new B002(); // (orifice1; calculation)
        private B002 b002Mid = new B002(); // (orifice2; calculation)
        private B002 b002Hi = new B002(); // (orifice3; calculation)
        private B003 b003 = new B003(); // (expand; calculation)
        private B004 b004 = new B004(); // (composition; calculation)
        protected B005 b005 = new B005(); // (volualcp; property)
        protected B006 b006 = new B006(); // (volsonprops; property)
        protected B008 b008 = new B008(); // (selcalval; microcalc)
        protected B301 b301 = new B301(); // (qorcalc301; qortype)
        #endregion

        /// <summary>
        /// Registers the blocks, then overrides defaults inside them. Assigning the delegate last
        /// makes CalculateModule the module's calculation.
        /// </summary>
        public M300_OrificeGas()
        {
            // Set title and references
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Create module
            Blocks.Add(b004); // Order is important for initialisation
            // b002Mid and b002Hi are not added here. With the default single transmitter the list
            // is b004, b001, b002Lo, b003, b005, b006, b008, b301, and DPTransmitterOptionChange
            // relies on b002Lo sitting at index 2.
            Blocks.Add(b001);
            Blocks.Add(b002Lo);
            Blocks.Add(b003);
            Blocks.Add(b005);
            Blocks.Add(b006);
            Blocks.Add(b008);
            Blocks.Add(b301);

            // Change module defaults
            b005.GetOptionGroup("Std").GetOption("94").Value = true;
            // Each block input set inactive here is one that CalculateModule later overwrites from
            // a module input. The module's value is therefore the one the block works with.
            b001.GetInput("Pressure").IsActive = false;
            b002Lo.GetInput("Pressure").IsActive = false;
            b002Lo.GetInput("DiffPressure").IsActive = false;
            b002Lo.GetInput("Span").IsActive = false;
            b002Lo.GetIntermediate("Span").IsActive = true; // to show in workings
            // Mid and Hi get the same settings as Lo even though they are not yet in Blocks. They
            // are then ready whenever the option change inserts them.
            b002Mid.GetInput("Pressure").IsActive = false;
            b002Mid.GetInput("DiffPressure").IsActive = false;
            b002Mid.GetInput("Span").IsActive = false;
            b002Mid.GetIntermediate("Span").IsActive = true; // to show in workings
            b002Hi.GetInput("Pressure").IsActive = false;
            b002Hi.GetInput("DiffPressure").IsActive = false;
            b002Hi.GetInput("Span").IsActive = false;
            b002Hi.GetIntermediate("Span").IsActive = true; // to show in workings
            b003.GetInput("Temperature").IsActive = false;
            // All blocks but b004 take their coverage factor from the module's KFactor input in
            // CalculateModule, so each of their own KFactor inputs is switched off.
            b001.GetInput("KFactor").IsActive = false;
            b002Lo.GetInput("KFactor").IsActive = false;
            b002Mid.GetInput("KFactor").IsActive = false;
            b002Hi.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b005.GetInput("KFactor").IsActive = false;
            b006.GetInput("KFactor").IsActive = false;
            b008.GetInput("KFactor").IsActive = false;
            b301.GetInput("KFactor").IsActive = false;
            b301.GetOptionGroup("CalVal").IsActive = false; // Is set by dollar calVal at run-time

            // Lo's title is not set here because DPTransmitterOptionChange assigns it according to
            // the transmitter count.
            b002Hi.Title = "Differential Pressure (Hi)";
            b002Mid.Title = "Differential Pressure (Mid)";

            // Setup implicit calculation function
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
            // Creates the radio group with option "1" on by default. The handler attached below
            // re-runs DPTransmitterOptionChange on any property change of the group.
            dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters", true);
            dpTransmitterOptionGroup.AddOption("1", true, true);
            dpTransmitterOptionGroup.AddOption("2", false, true);
            dpTransmitterOptionGroup.AddOption("3", false, true);
            dpTransmitterOptionGroup.PropertyChanged += DPTransmitterOptionChange;
        }

        /// <summary>
        /// Rebuilds the b002 part of Blocks from the current option. All three are removed first so
        /// the list does not hold a transmitter twice. The chosen ones are then inserted from index
        /// 2 onward, just after b004 and b001. For example, option 3 gives b004, b001, b002Lo,
        /// b002Mid, b002Hi, b003 and the rest, with the later blocks pushed down by two places. The
        /// fixed indices assume the first two entries of Blocks stay where the constructor put
        /// them.
        /// </summary>
        private void DPTransmitterOptionChange(object sender, PropertyChangedEventArgs e)
        {
            // Remove transmitter blocks
            Blocks.Remove(b002Lo);
            Blocks.Remove(b002Mid);
            Blocks.Remove(b002Hi);

            // Add correct transmitters and set uncertainty calculation and input names
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                b002Lo.Title = "Differential Pressure";
                GetInput("DP_Lo").Name = "DP Transmitter Span";
                Blocks.Insert(2, b002Lo);
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                b002Lo.Title = "Differential Pressure (Lo)";
                GetInput("DP_Lo").Name = "Low DP Transmitter Span";
                Blocks.Insert(2, b002Lo);
                // With two transmitters b002Hi, not b002Mid, follows b002Lo, matching the Hi span
                // that InitActivations turns on for option 2.
                Blocks.Insert(3, b002Hi);
            }
            else // DP_Transmitters == 3
            {
                b002Lo.Title = "Differential Pressure (Lo)";
                GetInput("DP_Lo").Name = "Low DP Transmitter Span";
                Blocks.Insert(2, b002Lo);
                Blocks.Insert(3, b002Mid);
                Blocks.Insert(4, b002Hi);
            }
        }

        /// <summary>
        /// Defaults are k = 2.0, line pressure 60 bar, DP 100 mbar, spans of 125, 250 and 500 mbar,
        /// a switch point of 95 % and a temperature of 50 °C. The span and switch-point inputs are
        /// looked up by key string elsewhere in this class, so those keys must stay in step.
        /// </summary>
        protected override void InitInputs()
        {
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            pressureInput = AddInput("Inputs", "Pressure", (double)60, true, new UTPressureU(), PressureUUnits.bar);
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", (double)100, true, new UTPressureU(), PressureUUnits.mbar);
            AddInput("Inputs", "DP_Lo", "DP Transmitter Span", (double)125, false, new UTPressureU(), PressureUUnits.mbar);
            AddInput("Inputs", "DP_Mid", "Mid DP Transmitter Span", (double)250, false, new UTPressureU(), PressureUUnits.mbar);
            AddInput("Inputs", "DP_Hi", "High DP Transmitter Span", (double)500, false, new UTPressureU(), PressureUUnits.mbar);
            AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95.0, false, new UTFactor(), FactorUnits.PerCent);
            temperatureInput = AddInput("Inputs", "Temperature", (double)50, true, new UTTemperature(), TemperatureUnits.Celcius);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Re-exposes nine b301 outputs as module outputs. Each flow value is then grouped with its
        /// absolute and relative expanded uncertainty, so the three results are reported as matched
        /// triples.
        /// </summary>
        protected override void InitOutputs()
        {
            // Set module visible outputs
            Output qm = AddOutput(b301.GetOutput("MassFlowRate"), true);
            Output qvn = AddOutput(b301.GetOutput("StdFlowRate"), true);
            Output qe = AddOutput(b301.GetOutput("EnergyFlowRate"), true);

            Output qmAbsUnc = AddOutput(b301.GetOutput("MassExpAbsUnc"), true);
            Output qvnAbsUnc = AddOutput(b301.GetOutput("StdExpAbsUnc"), true);
            Output qeAbsUnc = AddOutput(b301.GetOutput("EnergyExpAbsUnc"), true);

            Output qmRelUnc = AddOutput(b301.GetOutput("MassExpRelUnc"), true);
            Output qvnRelUnc = AddOutput(b301.GetOutput("StdExpRelUnc"), true);
            Output qeRelUnc = AddOutput(b301.GetOutput("EnergyExpRelUnc"), true);

            AddUncertaintyOutput ("Mass flow", qm, qmAbsUnc, qmRelUnc);
            AddUncertaintyOutput ("Standard volume flow", qvn, qvnAbsUnc, qvnRelUnc);
            AddUncertaintyOutput ("Energy flow", qe, qeAbsUnc, qeRelUnc);
        }

        protected override void InitActivations()
        {
            // Option 1 shows only the DP_Lo span, option 2 adds DP_Hi and the switch point, and
            // option 3 further adds DP_Mid. This matches the blocks that DPTransmitterOptionChange
            // inserts for each choice.
            dpTransmitterOptionGroup.GetOption("1").Activates(GetInput("DP_Lo"));
            dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Lo"));
            dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Hi"));
            dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Threshold"));
            dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Lo"));
            dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Mid"));
            dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Hi"));
            dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Threshold"));
        }

        /// <summary>
        /// Copies values into the blocks in stages: module inputs first, then b004's composition
        /// arrays into b005, b006 and b008, then everything b301 needs. The b301 stage includes
        /// outputs held by b001, the b002 blocks, b003, b005, b006 and b008. Each copy reads the
        /// source output as it stands when this method runs.
        /// </summary>
        private void CalculateModule()
        {
            // Module algorithm; cannot use API as b005, b006 and b008 depend upon
            // composition (b004) and is only accessible within the module and not API

            // Copy inputs
            b001.GetInput("KFactor").Value = kfactor.Value;
            // Units are copied along with each value so the block's number is paired with the unit
            // used on the module input.
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;
            // All three b002 blocks receive the same line pressure and DP and differ only in span.
            // They are filled whatever the transmitter count, but b301 later reads the output of
            // one only.
            b002Lo.GetInput("KFactor").Value = kfactor.Value;
            b002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Lo.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Lo.GetInput("Pressure").Units = pressureInput.Units;
            b002Lo.GetInput("Pressure").Value = pressureInput.Value;
            b002Lo.GetInput("Span").Units = GetInput("DP_Lo").Units;
            b002Lo.GetInput("Span").Value = GetInput("DP_Lo").Value;
            b002Mid.GetInput("KFactor").Value = kfactor.Value;
            b002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Mid.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Mid.GetInput("Pressure").Units = pressureInput.Units;
            b002Mid.GetInput("Pressure").Value = pressureInput.Value;
            b002Mid.GetInput("Span").Units = GetInput("DP_Mid").Units;
            b002Mid.GetInput("Span").Value = GetInput("DP_Mid").Value;
            b002Hi.GetInput("KFactor").Value = kfactor.Value;
            b002Hi.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Hi.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Hi.GetInput("Pressure").Units = pressureInput.Units;
            b002Hi.GetInput("Pressure").Value = pressureInput.Value;
            b002Hi.GetInput("Span").Units = GetInput("DP_Hi").Units;
            b002Hi.GetInput("Span").Value = GetInput("DP_Hi").Value;
            b003.GetInput("KFactor").Value = kfactor.Value;
            // b003 receives the module temperature; its ExpAbsUnc output is later copied into both
            // b005 and b301.
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;
            b005.GetInput("KFactor").Value = kfactor.Value;
            b005.GetInput("Pressure").Units = pressureInput.Units;
            b005.GetInput("Pressure").Value = pressureInput.Value;
            // b005 takes the expanded absolute uncertainties of pressure and temperature from b001
            // and b003. Those outputs must therefore hold current values when these lines run.
            b005.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b005.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b005.GetInput("Temperature").Units = temperatureInput.Units;
            b005.GetInput("Temperature").Value = temperatureInput.Value;
            b005.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b005.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            b006.GetInput("KFactor").Value = kfactor.Value;
            // Apart from the coverage factor, the inputs of b006 and b008 are the composition
            // values set below.
            b008.GetInput("KFactor").Value = kfactor.Value;

            // The same three arrays from b004 are handed to b005, b006 and b008 below. Both
            // composition arrays are indexed 0 to 21 in a fixed component order. Each must hold at
            // least 22 entries, or the indexing throws IndexOutOfRangeException.
            double[] PDDivArray = b004.GetCoverageFactor();
            double[] CompInputArray = b004.GetCompositionInputs();
            double[] CompOutputArray = b004.GetUncertaintyOutputs();

            // Calculate b005
            b005.PDDivArray = PDDivArray;
            // Index n of CompInputArray feeds the named component, and index n of CompOutputArray
            // feeds the matching Mol-prefixed input; for example, index 13 goes to Nitrogen and
            // MolNitrogen. The mapping is repeated for b006 and b008, so any change to the
            // component order must be made in all three lists.
            b005.GetInput("Methane").Value         = CompInputArray[0];
            b005.GetInput("Ethane").Value          = CompInputArray[1];
            b005.GetInput("Propane").Value         = CompInputArray[2];
            b005.GetInput("n-Butane").Value        = CompInputArray[3];
            b005.GetInput("i-Butane").Value        = CompInputArray[4];
            b005.GetInput("n-Pentane").Value       = CompInputArray[5];
            b005.GetInput("i-Pentane").Value       = CompInputArray[6];
            b005.GetInput("neo-Pentane").Value     = CompInputArray[7];
            b005.GetInput("n-Hexane").Value        = CompInputArray[8];
            b005.GetInput("n-Heptane").Value       = CompInputArray[9];
            b005.GetInput("n-Octane").Value        = CompInputArray[10];
            b005.GetInput("n-Nonane").Value        = CompInputArray[11];
            b005.GetInput("n-Decane").Value        = CompInputArray[12];
            b005.GetInput("Nitrogen").Value        = CompInputArray[13];
            b005.GetInput("CarbonDioxide").Value   = CompInputArray[14];
            b005.GetInput("Hydrogen").Value        = CompInputArray[15];
            b005.GetInput("Water").Value           = CompInputArray[16];
            b005.GetInput("HydrogenSulphide").Value = CompInputArray[17];
            b005.GetInput("Helium").Value          = CompInputArray[18];
            b005.GetInput("Argon").Value           = CompInputArray[19];
            b005.GetInput("CarbonMonoxide").Value  = CompInputArray[20];
            b005.GetInput("Oxygen").Value          = CompInputArray[21];
            b005.GetInput("MolMethane").Value      = CompOutputArray[0];
            b005.GetInput("MolEthane").Value       = CompOutputArray[1];
            b005.GetInput("MolPropane").Value      = CompOutputArray[2];
            b005.GetInput("Moln-Butane").Value      = CompOutputArray[3];
            b005.GetInput("Moli-Butane").Value      = CompOutputArray[4];
            b005.GetInput("Moln-Pentane").Value     = CompOutputArray[5];
            b005.GetInput("Moli-Pentane").Value     = CompOutputArray[6];
            b005.GetInput("Molneo-Pentane").Value  = CompOutputArray[7];
            b005.GetInput("Moln-Hexane").Value      = CompOutputArray[8];
            b005.GetInput("Moln-Heptane").Value     = CompOutputArray[9];
            b005.GetInput("Moln-Octane").Value      = CompOutputArray[10];
            b005.GetInput("Moln-Nonane").Value      = CompOutputArray[11];
            b005.GetInput("Moln-Decane").Value      = CompOutputArray[12];
            b005.GetInput("MolNitrogen").Value        = CompOutputArray[13];
            b005.GetInput("MolCarbonDioxide").Value   = CompOutputArray[14];
            b005.GetInput("MolHydrogen").Value        = CompOutputArray[15];
            b005.GetInput("MolWater").Value           = CompOutputArray[16];
            b005.GetInput("MolHydrogenSulphide").Value = CompOutputArray[17];
            b005.GetInput("MolHelium").Value          = CompOutputArray[18];
            b005.GetInput("MolArgon").Value           = CompOutputArray[19];
            b005.GetInput("MolCarbonMonoxide").Value  = CompOutputArray[20];
            b005.GetInput("MolOxygen").Value          = CompOutputArray[21];

            // Calculate b006
            b006.PDDivArray = PDDivArray;
            // Same 22-entry mapping as for b005, with the same shared coverage array.
            b006.GetInput("Methane").Value         = CompInputArray[0];
            b006.GetInput("Ethane").Value          = CompInputArray[1];
            b006.GetInput("Propane").Value         = CompInputArray[2];
            b006.GetInput("n-Butane").Value        = CompInputArray[3];
            b006.GetInput("i-Butane").Value        = CompInputArray[4];
            b006.GetInput("n-Pentane").Value       = CompInputArray[5];
            b006.GetInput("i-Pentane").Value       = CompInputArray[6];
            b006.GetInput("neo-Pentane").Value     = CompInputArray[7];
            b006.GetInput("n-Hexane").Value        = CompInputArray[8];
            b006.GetInput("n-Heptane").Value       = CompInputArray[9];
            b006.GetInput("n-Octane").Value        = CompInputArray[10];
            b006.GetInput("n-Nonane").Value        = CompInputArray[11];
            b006.GetInput("n-Decane").Value        = CompInputArray[12];
            b006.GetInput("Nitrogen").Value        = CompInputArray[13];
            b006.GetInput("CarbonDioxide").Value   = CompInputArray[14];
            b006.GetInput("Hydrogen").Value        = CompInputArray[15];
            b006.GetInput("Water").Value           = CompInputArray[16];
            b006.GetInput("HydrogenSulphide").Value = CompInputArray[17];
            b006.GetInput("Helium").Value          = CompInputArray[18];
            b006.GetInput("Argon").Value           = CompInputArray[19];
            b006.GetInput("CarbonMonoxide").Value  = CompInputArray[20];
            b006.GetInput("Oxygen").Value          = CompInputArray[21];
            b006.GetInput("MolMethane").Value      = CompOutputArray[0];
            b006.GetInput("MolEthane").Value       = CompOutputArray[1];
            b006.GetInput("MolPropane").Value      = CompOutputArray[2];
            b006.GetInput("Moln-Butane").Value      = CompOutputArray[3];
            b006.GetInput("Moli-Butane").Value      = CompOutputArray[4];
            b006.GetInput("Moln-Pentane").Value     = CompOutputArray[5];
            b006.GetInput("Moli-Pentane").Value     = CompOutputArray[6];
            b006.GetInput("Molneo-Pentane").Value  = CompOutputArray[7];
            b006.GetInput("Moln-Hexane").Value      = CompOutputArray[8];
            b006.GetInput("Moln-Heptane").Value     = CompOutputArray[9];
            b006.GetInput("Moln-Octane").Value      = CompOutputArray[10];
            b006.GetInput("Moln-Nonane").Value      = CompOutputArray[11];
            b006.GetInput("Moln-Decane").Value      = CompOutputArray[12];
            b006.GetInput("MolNitrogen").Value        = CompOutputArray[13];
            b006.GetInput("MolCarbonDioxide").Value   = CompOutputArray[14];
            b006.GetInput("MolHydrogen").Value        = CompOutputArray[15];
            b006.GetInput("MolWater").Value           = CompOutputArray[16];
            b006.GetInput("MolHydrogenSulphide").Value = CompOutputArray[17];
            b006.GetInput("MolHelium").Value          = CompOutputArray[18];
            b006.GetInput("MolArgon").Value           = CompOutputArray[19];
            b006.GetInput("MolCarbonMonoxide").Value  = CompOutputArray[20];
            b006.GetInput("MolOxygen").Value          = CompOutputArray[21];

            // Calculate b008
            b008.PDDivArray = PDDivArray;
            // Same 22-entry mapping again; b008's outputs later supply the CV values and their
            // uncertainties to b301.
            b008.GetInput("Methane").Value         = CompInputArray[0];
            b008.GetInput("Ethane").Value          = CompInputArray[1];
            b008.GetInput("Propane").Value         = CompInputArray[2];
            b008.GetInput("n-Butane").Value        = CompInputArray[3];
            b008.GetInput("i-Butane").Value        = CompInputArray[4];
            b008.GetInput("n-Pentane").Value       = CompInputArray[5];
            b008.GetInput("i-Pentane").Value       = CompInputArray[6];
            b008.GetInput("neo-Pentane").Value     = CompInputArray[7];
            b008.GetInput("n-Hexane").Value        = CompInputArray[8];
            b008.GetInput("n-Heptane").Value       = CompInputArray[9];
            b008.GetInput("n-Octane").Value        = CompInputArray[10];
            b008.GetInput("n-Nonane").Value        = CompInputArray[11];
            b008.GetInput("n-Decane").Value        = CompInputArray[12];
            b008.GetInput("Nitrogen").Value        = CompInputArray[13];
            b008.GetInput("CarbonDioxide").Value   = CompInputArray[14];
            b008.GetInput("Hydrogen").Value        = CompInputArray[15];
            b008.GetInput("Water").Value           = CompInputArray[16];
            b008.GetInput("HydrogenSulphide").Value = CompInputArray[17];
            b008.GetInput("Helium").Value          = CompInputArray[18];
            b008.GetInput("Argon").Value           = CompInputArray[19];
            b008.GetInput("CarbonMonoxide").Value  = CompInputArray[20];
            b008.GetInput("Oxygen").Value          = CompInputArray[21];
            b008.GetInput("MolMethane").Value      = CompOutputArray[0];
            b008.GetInput("MolEthane").Value       = CompOutputArray[1];
            b008.GetInput("MolPropane").Value      = CompOutputArray[2];
            b008.GetInput("Moln-Butane").Value      = CompOutputArray[3];
            b008.GetInput("Moli-Butane").Value      = CompOutputArray[4];
            b008.GetInput("Moln-Pentane").Value     = CompOutputArray[5];
            b008.GetInput("Moli-Pentane").Value     = CompOutputArray[6];
            b008.GetInput("Molneo-Pentane").Value  = CompOutputArray[7];
            b008.GetInput("Moln-Hexane").Value      = CompOutputArray[8];
            b008.GetInput("Moln-Heptane").Value     = CompOutputArray[9];
            b008.GetInput("Moln-Octane").Value      = CompOutputArray[10];
            b008.GetInput("Moln-Nonane").Value      = CompOutputArray[11];
            b008.GetInput("Moln-Decane").Value      = CompOutputArray[12];
            b008.GetInput("MolNitrogen").Value        = CompOutputArray[13];
            b008.GetInput("MolCarbonDioxide").Value   = CompOutputArray[14];
            b008.GetInput("MolHydrogen").Value        = CompOutputArray[15];
            b008.GetInput("MolWater").Value           = CompOutputArray[16];
            b008.GetInput("MolHydrogenSulphide").Value = CompOutputArray[17];
            b008.GetInput("MolHelium").Value          = CompOutputArray[18];
            b008.GetInput("MolArgon").Value           = CompOutputArray[19];
            b008.GetInput("MolCarbonMonoxide").Value  = CompOutputArray[20];
            b008.GetInput("MolOxygen").Value          = CompOutputArray[21];
            
            // Calculate b301
            b301.GetInput("KFactor").Value = kfactor.Value;
            // Line pressure and its uncertainty from b001 go to b301 just as they went to b005.
            b301.GetInput("Pressure").Units = pressureInput.Units;
            b301.GetInput("Pressure").Value = pressureInput.Value;
            b301.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b301.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            // Check which dpTransmitter is connected and copy uncertainty value
            b301.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b301.GetInput("DiffPressure").Value = diffPressureInput.Value;
            // The DP uncertainty comes from one b002 only. The choice depends on the transmitter
            // count and, for two or three transmitters, on where the measured DP falls against
            // switch points formed as span times DP_Threshold.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                b301.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                b301.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                // Below the Lo switch point the Lo transmitter is used; at or above it the Hi
                // transmitter is used. For example, if the InputUnit values were 125 for DP_Lo and
                // 0.95 for the threshold, the switch point is 118.75, so a DP of 100 uses b002Lo
                // and a DP of 120 uses b002Hi.
                if (diffPressureInput.InputUnit < GetInput("DP_Lo").InputUnit * GetInput("DP_Threshold").InputUnit) 
                {
                    b301.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    b301.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                    b301.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    b301.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }
            else // DP_Transmitters == 3
            {
                // There are three bands: below Lo span times threshold uses Lo; from there up to
                // and including Mid span times threshold uses Mid; above that uses Hi. The >= test
                // in the second branch always holds once the first fails, and the DP_Hi span does
                // not enter the choice. With 125, 250 and a factor of 0.95, the bands split at
                // 118.75 and 237.5, so a DP of 200 uses b002Mid and a DP of 240 uses b002Hi.
                if (diffPressureInput.InputUnit < GetInput("DP_Lo").InputUnit * GetInput("DP_Threshold").InputUnit)
                {
                    b301.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    b301.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else if (diffPressureInput.InputUnit >= GetInput("DP_Lo").InputUnit * GetInput("DP_Threshold").InputUnit && 
                    diffPressureInput.InputUnit <= GetInput("DP_Mid").InputUnit * GetInput("DP_Threshold").InputUnit)
                {
                    b301.GetInput("UDiffPress").Units = b002Mid.GetOutput("ExpAbsUnc").Units;
                    b301.GetInput("UDiffPress").Value = b002Mid.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                    b301.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    b301.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }
            // The temperature uncertainty comes from b003, the same value already given to b005.
            b301.GetInput("Temperature").Units = temperatureInput.Units;
            b301.GetInput("Temperature").Value = temperatureInput.Value;
            b301.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b301.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            // Line density and its expanded uncertainty come from b005; standard density and its
            // uncertainty come from b006.
            b301.GetInput("Density").Value = b005.GetOutput("LineDensity").Value;
            b301.GetInput("Density").Units = b005.GetOutput("LineDensity").Units;
            b301.GetInput("UDensity").Value = b005.GetOutput("ExpAbsDensity").Value;
            b301.GetInput("UDensity").Units = b005.GetOutput("ExpAbsDensity").Units;
            b301.GetInput("StdDensity").Value = b006.GetOutput("StdDensity").Value;
            b301.GetInput("StdDensity").Units = b006.GetOutput("StdDensity").Units;
            b301.GetInput("UStdDensity").Value = b006.GetOutput("ExpAbsStdDensity").Value;
            b301.GetInput("UStdDensity").Units = b006.GetOutput("ExpAbsStdDensity").Units;
            // b301's Vol and Mass choices mirror b008's CalVal group. When b008 has API selected,
            // Vol is then forced on after the copy, while Mass keeps the value copied from b008.
            b301.GetOptionGroup("CalVal").GetOption("Vol").Value = b008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue;
            b301.GetOptionGroup("CalVal").GetOption("Mass").Value = b008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue;
            if (b008.GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                b301.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }
            // Volumetric and mass CV values and their expanded uncertainties are all copied,
            // whatever the CalVal choice set just above.
            b301.GetInput("CVvol").Value = b008.GetOutput("CVvol").Value;
            b301.GetInput("CVvol").Units = b008.GetOutput("CVvol").Units;
            b301.GetInput("CVmass").Value = b008.GetOutput("CVmass").Value;
            b301.GetInput("CVmass").Units = b008.GetOutput("CVmass").Units;
            b301.GetInput("UVolCal").Value = b008.GetOutput("ExpAbsCVvol").Value;
            b301.GetInput("UVolCal").Units = b008.GetOutput("ExpAbsCVvol").Units;
            b301.GetInput("UMassCal").Value = b008.GetOutput("ExpAbsCVmass").Value;
            b301.GetInput("UMassCal").Units = b008.GetOutput("ExpAbsCVmass").Units;
        }
    }
}
