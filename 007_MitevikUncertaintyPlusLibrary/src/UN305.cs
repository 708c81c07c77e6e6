/*
 * Estimates the uncertainty of wet gas orifice flow results: uncorrected and corrected mass flow,
 * standard volume flow and energy flow. It does this by wiring a set of calculation blocks
 * together. The constructor builds the block list and switches off the block inputs that the
 * module fills in itself. The DP transmitter option then adds one, two or three differential
 * pressure blocks to that list. On each calculation, CalculateModule copies the module inputs,
 * b004's composition arrays and the other blocks' expanded uncertainties into the density,
 * standard density, calorific value and BL302 blocks. It also picks which differential pressure
 * block's uncertainty BL302 receives. The module's reported outputs are BL302's own outputs,
 * grouped into four value, absolute uncertainty and relative uncertainty sets.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Mitevik.UncertaintyPlus.Library
{
    [PelrevoUncertaintyCalculation("Wet Gas Orifice (Calc Dens, Calc Std Dens, Calc CV)", "UN-305")]
    public class UN305 : BaseModule
    {
        #region ModuleVariables
        /// <summary>
        /// Same text as the attribute's title argument; the constructor assigns it to Title.
        /// </summary>
        public const string CalcTitle = "Wet Gas Orifice (Calc Dens, Calc Std Dens, Calc CV)";
        /// <summary>
        /// Same reference as the attribute's second argument; the constructor assigns it to
        /// UncertaintyRef.
        /// </summary>
        public const string UncertaintyCalcRef = "UN-305";

        /// <summary>
        /// Module-level inputs kept as fields so CalculateModule can copy their values and units
        /// into each block without looking them up by name.
        /// </summary>
        private Input diffPressureInput;
        private Input temperatureInput;
        private Input kfactor;
        /// <summary>
        /// Radio group choosing one, two or three DP transmitters; its changes rebuild the
        /// differential pressure entries in Blocks.
        /// </summary>
        private OptionGroup dpTransmitterOptionGroup;

        private BL001 b001 = new BL001();
        /// <summary>
        /// The Lo instance is the only differential pressure block added by the constructor, so it
        /// stands alone when one transmitter is selected.
        /// </summary>
        private BL002 b002Lo = new BL002();
        /// <summary>
        /// Mid and Hi are created up front but enter Blocks only when option "2" or "3" is chosen.
        /// CalculateModule still feeds all three every time.
        /// </summary>
        private BL002 b002Mid = new BL002();
        private BL002 b002Hi = new BL002();
        private BL003 b003 = new BL003();
        private BL004 b004 = new BL004();
        /// <summary>
        /// Declared with the base block type but created as the NoNeoPentane variant. The
        /// neo-Pentane handler in the constructor writes the neopentane value into these variants'
        /// "2-Dimethylpropane (Neopentane)" input.
        /// </summary>
        private BL005 b005 = new BL005_NoNeoPentane();
        private BL006 b006 = new BL006_NoNeoPentane();
        private BL008 b008 = new BL008();
        private BL302 bl302 = new BL302();
        #endregion
        #region ModuleConstructor
        /// <summary>
        /// Block order matters: DPTransmitterOptionChange inserts the differential pressure blocks
        /// at index 2, right after b004 and b001, so b004 and b001 must stay first.
        /// </summary>
        public UN305()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            Blocks.Add(b004);
            Blocks.Add(b001);
            Blocks.Add(b002Lo);
            Blocks.Add(b003);
            Blocks.Add(b005);
            Blocks.Add(b006);
            Blocks.Add(b008);
            Blocks.Add(bl302);
            // Preselects option "94" in b005's "Std" group.
            b005.GetOptionGroup("Std").GetOption("94").Value = true;
            // Inputs the module overwrites in CalculateModule are deactivated on the blocks, so
            // they are not edited there separately from the module's own pressure, DP and
            // temperature values.
            b001.GetInput("Pressure").IsActive = false;
            // The Pressure input of each differential pressure block is excluded from activation,
            // so that block's own activation rules leave it off.
            b002Lo.ExcludeActivation(b002Lo.GetInput("Pressure"));
            b002Lo.GetInput("DiffPressure").IsActive = false;
            b002Mid.ExcludeActivation(b002Mid.GetInput("Pressure"));
            b002Mid.GetInput("DiffPressure").IsActive = false;
            b002Hi.ExcludeActivation(b002Hi.GetInput("Pressure"));
            b002Hi.GetInput("DiffPressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;

            // The coverage factor is entered once on the module and copied into every block. Each
            // block's own KFactor input is therefore switched off.
            b001.GetInput("KFactor").IsActive = false;
            b002Lo.GetInput("KFactor").IsActive = false;
            b002Mid.GetInput("KFactor").IsActive = false;
            b002Hi.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b005.GetInput("KFactor").IsActive = false;
            b006.GetInput("KFactor").IsActive = false;
            b008.GetInput("KFactor").IsActive = false;
            bl302.GetInput("KFactor").IsActive = false;
            // BL302 receives every operating value, uncertainty and calorific value choice from
            // other blocks or module inputs. All of those inputs and its CalVal group are hidden.
            bl302.GetOptionGroup("CalVal").IsActive = false;
            bl302.GetInput("Pressure").IsActive = false;
            bl302.GetInput("DiffPressure").IsActive = false;
            bl302.GetInput("Temperature").IsActive = false;
            bl302.GetInput("Density").IsActive = false;
            bl302.GetInput("StdDensity").IsActive = false;
            bl302.GetInput("CVvol").IsActive = false;
            bl302.GetInput("CVmass").IsActive = false;
            bl302.GetInput("UPress").IsActive = false;
            bl302.GetInput("UDiffPress").IsActive = false;
            bl302.GetInput("UTemp").IsActive = false;
            bl302.GetInput("UDensity").IsActive = false;
            bl302.GetInput("UStdDensity").IsActive = false;
            bl302.GetInput("UVolCal").IsActive = false;
            bl302.GetInput("UMassCal").IsActive = false;

            // Only Mid and Hi get fixed titles here. The Lo title depends on the transmitter count
            // and is set in DPTransmitterOptionChange.
            b002Hi.Title = "Differential Pressure (Hi)";
            b002Mid.Title = "Differential Pressure (Mid)";

            // Mirrors b004's neo-Pentane entry into the neopentane inputs of b005 and b006. Only
            // changes to "Value" are copied, so unit or other property changes are ignored.
            b004.GetInput("neo-Pentane").PropertyChanged += delegate (object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName != "Value")
                {
                    return;
                }
                Input input = b005.GetInput("2-Dimethylpropane (Neopentane)");
                Input input2 = b006.GetInput("2-Dimethylpropane (Neopentane)");
                // The chained assignment gives input2 the sender's value first and then gives
                // input the same value, so both blocks stay equal.
                input.Value = (input2.Value = ((Input)sender).Value);
            };
            // Points the base class's calculation hook at the private CalculateModule below.
            CalculateModuleMethod = CalculateModule;
        }
        #endregion
        #region ModuleMethods
        /// <summary>
        /// Adds the transmitter group before calling the base method, and subscribes to it so later
        /// selection changes rebuild the block list.
        /// </summary>
        protected override void InitOptionGroups()
        {
            dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters");
            dpTransmitterOptionGroup.AddOption("1", true);
            dpTransmitterOptionGroup.AddOption("2");
            dpTransmitterOptionGroup.AddOption("3");
            dpTransmitterOptionGroup.PropertyChanged += DPTransmitterOptionChange;

            base.InitOptionGroups();
        }
        /// <summary>
        /// Runs on any property change of the option group, not just selection changes. All three
        /// DP blocks are removed first, so repeated calls never leave duplicates. Insert positions
        /// 2 to 4 assume b004 and b001 still occupy indices 0 and 1. For example, with option "3"
        /// the list becomes b004, b001, Lo, Mid, Hi, b003, and so on.
        /// </summary>
        private void DPTransmitterOptionChange(object sender, PropertyChangedEventArgs e)
        {
            // Remove current differential pressure BL002 instance(s)
            Blocks.Remove(b002Lo);
            Blocks.Remove(b002Mid);
            Blocks.Remove(b002Hi);
            // Re-insert the correct differential pressure BL002 instance(s)
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                b002Lo.Title = "Differential Pressure";
                Blocks.Insert(2, b002Lo);
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                b002Lo.Title = "Differential Pressure (Lo)";
                Blocks.Insert(2, b002Lo);
                Blocks.Insert(3, b002Hi);
            }
            else
            {
                b002Lo.Title = "Differential Pressure (Lo)";
                Blocks.Insert(2, b002Lo);
                Blocks.Insert(3, b002Mid);
                Blocks.Insert(4, b002Hi);
            }
            // Tells listeners the block list changed so anything bound to Blocks can refresh.
            OnPropertyChanged("Blocks");
        }
        /// <summary>
        /// The coverage factor is registered before the base inputs, and the remaining inputs after
        /// them.
        /// </summary>
        protected override void InitInputs()
        {
            // Default coverage factor k = 2, not rangable; CalculateModule copies it to every
            // block.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);

            base.InitInputs();
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 60.0, true, new UTPressureU(), PressureUUnits.inH2O);
            // Fraction of a transmitter's span at which the next transmitter takes over; defaults
            // to 95 percent. It is only made active by options "2" and "3" (see InitActivations).
            AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95.0, false, new UTFactor(), FactorUnits.PerCent);
            // Excluded from ranging, so the switch point stays fixed when other inputs are ranged.
            GetInput("DP_Threshold").IsRangable = false;
            temperatureInput = AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
        }

        /// <summary>
        /// Empty override; because base is not called, any base implementation of this step does
        /// not run for this module.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Empty override; base is not called here either, so no intermediates are set up.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Re-exposes BL302's outputs as this module's outputs. The outputs named array1 to array4
        /// are absolute and array5 to array8 are relative expanded uncertainties.
        /// </summary>
        protected override void InitOutputs()
        {
            Output output1 = AddOutput(bl302.GetOutput("UncorrMassFlow"), true);
            Output output2 = AddOutput(bl302.GetOutput("CorrMassFlow"), true);
            Output output3 = AddOutput(bl302.GetOutput("StdVolFlow"), true);
            Output output4 = AddOutput(bl302.GetOutput("EnergyFlow"), true);
            Output array1 = AddOutput(bl302.GetOutput("UnCorrMassExpAbsUnc"), true);
            Output array2 = AddOutput(bl302.GetOutput("CorrMassExpAbsUnc"), true);
            Output array3 = AddOutput(bl302.GetOutput("StdVolExpAbsUnc"), true);
            Output array4 = AddOutput(bl302.GetOutput("EnergyExpAbsUnc"), true);
            Output array5 = AddOutput(bl302.GetOutput("UnCorrMassExpRelUnc"), true);
            Output array6 = AddOutput(bl302.GetOutput("CorrMassExpRelUnc"), true);
            Output array7 = AddOutput(bl302.GetOutput("StdVolExpRelUnc"), true);
            Output array8 = AddOutput(bl302.GetOutput("EnergyExpRelUnc"), true);

            // Each call pairs one flow result with its absolute and its relative expanded
            // uncertainty, in matching order.
            AddUncertaintyOutput("Uncorrected gas mass flow rate", output1, array1, array5);
            AddUncertaintyOutput("Corrected gas mass flow rate", output2, array2, array6);
            AddUncertaintyOutput("Gas standard volume flow rate", output3, array3, array7);
            AddUncertaintyOutput("Energy flow rate", output4, array4, array8);
        }
        /// <summary>
        /// Ties DP_Threshold's active state to the multi-transmitter options; with one transmitter
        /// the switch point is neither shown nor used.
        /// </summary>
        protected override void InitActivations()
        {
            base.InitActivations();
            dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Threshold"));
            dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Threshold"));
        }

        /// <summary>
        /// The base calculation runs before any values are copied into the blocks. The steps then
        /// follow the block dependencies: pressure, DP and temperature feed their uncertainty
        /// blocks; composition feeds the density, standard density and calorific value blocks; and
        /// every result feeds BL302.
        /// </summary>
        private void CalculateModule()
        {
            base.CalculateModule();

            // Tasks Required for Module BL-001
            b001.GetInput("KFactor").Value = kfactor.Value;
            // Units are copied before values on each input, so the value is set on an input that
            // already carries the source's unit.
            b001.GetInput("Pressure").Units =aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;

            // Tasks Required for Module BL-005
            b005.pressureUnit.Units = pressureUnit.Units;

            // Tasks Required for Module BL-002 (Differential Pressure)
            b002Lo.GetInput("KFactor").Value = kfactor.Value;
            b002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Lo.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Lo.GetInput("Pressure").Units = aps.Units;
            b002Lo.GetInput("Pressure").Value = absolutePressureValue;
            b002Mid.GetInput("KFactor").Value = kfactor.Value;
            b002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Mid.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Mid.GetInput("Pressure").Units = aps.Units;
            b002Mid.GetInput("Pressure").Value = absolutePressureValue;
            b002Hi.GetInput("KFactor").Value = kfactor.Value;
            b002Hi.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Hi.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Hi.GetInput("Pressure").Units = aps.Units;
            b002Hi.GetInput("Pressure").Value = absolutePressureValue;

            // Tasks Required for Module BL-003
            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            // Tasks Required for Module BL-005
            b005.GetInput("KFactor").Value = kfactor.Value;
            b005.GetInput("Pressure").Units = aps.Units;
            b005.GetInput("Pressure").Value = absolutePressureValue;

            b005.pressureUnit.Units = pressureUnit.Units;
            // b005's pressure and temperature uncertainties come from the expanded absolute
            // uncertainty outputs of b001 and b003, not from separate inputs.
            b005.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b005.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            
            b005.GetInput("Temperature").Units = temperatureInput.Units;
            b005.GetInput("Temperature").Value = temperatureInput.Value;
            b005.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b005.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            
            b006.GetInput("KFactor").Value = kfactor.Value;

            
            // Tasks required for Module BL-008
            b008.GetInput("KFactor").Value = kfactor.Value;

            // b004 supplies three parallel arrays indexed by component: index 0 is methane and
            // index 21 is oxygen, in the order used below. Each array needs at least 22 entries or
            // the reads below throw.
            double[] coverageFactors = b004.GetCoverageFactor();
            double[] compositionInputs = b004.GetCompositionInputs();
            double[] uncertaintyOutputs = b004.GetUncertaintyOutputs();

            // The same coverage factor array object is handed to b005, b006 and b008, so all three
            // share one array instance.
            b005.PDDivArray = coverageFactors;
            //Module BL005 inputs
            b005.GetInput("Methane").Value = compositionInputs[0];
            b005.GetInput("Ethane").Value = compositionInputs[1];
            b005.GetInput("Propane").Value = compositionInputs[2];
            b005.GetInput("n-Butane").Value = compositionInputs[3];
            b005.GetInput("i-Butane").Value = compositionInputs[4];
            b005.GetInput("n-Pentane").Value = compositionInputs[5];
            b005.GetInput("i-Pentane").Value = compositionInputs[6];
            b005.GetInput("neo-Pentane").Value = compositionInputs[7];
            b005.GetInput("n-Hexane").Value = compositionInputs[8];
            b005.GetInput("n-Heptane").Value = compositionInputs[9];
            b005.GetInput("n-Octane").Value = compositionInputs[10];
            b005.GetInput("n-Nonane").Value = compositionInputs[11];
            b005.GetInput("n-Decane").Value = compositionInputs[12];
            b005.GetInput("Nitrogen").Value = compositionInputs[13];
            b005.GetInput("CarbonDioxide").Value = compositionInputs[14];
            b005.GetInput("Hydrogen").Value = compositionInputs[15];
            b005.GetInput("Water").Value = compositionInputs[16];
            b005.GetInput("HydrogenSulphide").Value = compositionInputs[17];
            b005.GetInput("Helium").Value = compositionInputs[18];
            b005.GetInput("Argon").Value = compositionInputs[19];
            b005.GetInput("CarbonMonoxide").Value = compositionInputs[20];
            b005.GetInput("Oxygen").Value = compositionInputs[21];
            //Module BL005 input mole percents
            b005.GetInput("MolMethane").Value = uncertaintyOutputs[0];
            b005.GetInput("MolEthane").Value = uncertaintyOutputs[1];
            b005.GetInput("MolPropane").Value = uncertaintyOutputs[2];
            b005.GetInput("Moln-Butane").Value = uncertaintyOutputs[3];
            b005.GetInput("Moli-Butane").Value = uncertaintyOutputs[4];
            b005.GetInput("Moln-Pentane").Value = uncertaintyOutputs[5];
            b005.GetInput("Moli-Pentane").Value = uncertaintyOutputs[6];
            b005.GetInput("Molneo-Pentane").Value = uncertaintyOutputs[7];
            b005.GetInput("Moln-Hexane").Value = uncertaintyOutputs[8];
            b005.GetInput("Moln-Heptane").Value = uncertaintyOutputs[9];
            b005.GetInput("Moln-Octane").Value = uncertaintyOutputs[10];
            b005.GetInput("Moln-Nonane").Value = uncertaintyOutputs[11];
            b005.GetInput("Moln-Decane").Value = uncertaintyOutputs[12];
            b005.GetInput("MolNitrogen").Value = uncertaintyOutputs[13];
            b005.GetInput("MolCarbonDioxide").Value = uncertaintyOutputs[14];
            b005.GetInput("MolHydrogen").Value = uncertaintyOutputs[15];
            b005.GetInput("MolWater").Value = uncertaintyOutputs[16];
            b005.GetInput("MolHydrogenSulphide").Value = uncertaintyOutputs[17];
            b005.GetInput("MolHelium").Value = uncertaintyOutputs[18];
            b005.GetInput("MolArgon").Value = uncertaintyOutputs[19];
            b005.GetInput("MolCarbonMonoxide").Value = uncertaintyOutputs[20];
            b005.GetInput("MolOxygen").Value = uncertaintyOutputs[21];


            // b006 gets the same shared coverage factor array and the same 22-component mapping as
            // b005.
            b006.PDDivArray = coverageFactors;
            //Module BL006 inputs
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
            //Module BL006 input mole percents
            b006.GetInput("MolMethane").Value = uncertaintyOutputs[0];
            b006.GetInput("MolEthane").Value = uncertaintyOutputs[1];
            b006.GetInput("MolPropane").Value = uncertaintyOutputs[2];
            b006.GetInput("Moln-Butane").Value = uncertaintyOutputs[3];
            b006.GetInput("Moli-Butane").Value = uncertaintyOutputs[4];
            b006.GetInput("Moln-Pentane").Value = uncertaintyOutputs[5];
            b006.GetInput("Moli-Pentane").Value = uncertaintyOutputs[6];
            b006.GetInput("Molneo-Pentane").Value = uncertaintyOutputs[7];
            b006.GetInput("Moln-Hexane").Value = uncertaintyOutputs[8];
            b006.GetInput("Moln-Heptane").Value = uncertaintyOutputs[9];
            b006.GetInput("Moln-Octane").Value = uncertaintyOutputs[10];
            b006.GetInput("Moln-Nonane").Value = uncertaintyOutputs[11];
            b006.GetInput("Moln-Decane").Value = uncertaintyOutputs[12];
            b006.GetInput("MolNitrogen").Value = uncertaintyOutputs[13];
            b006.GetInput("MolCarbonDioxide").Value = uncertaintyOutputs[14];
            b006.GetInput("MolHydrogen").Value = uncertaintyOutputs[15];
            b006.GetInput("MolWater").Value = uncertaintyOutputs[16];
            b006.GetInput("MolHydrogenSulphide").Value = uncertaintyOutputs[17];
            b006.GetInput("MolHelium").Value = uncertaintyOutputs[18];
            b006.GetInput("MolArgon").Value = uncertaintyOutputs[19];
            b006.GetInput("MolCarbonMonoxide").Value = uncertaintyOutputs[20];
            b006.GetInput("MolOxygen").Value = uncertaintyOutputs[21];

            
            // b008 gets the same shared coverage factor array and the same 22-component mapping.
            b008.PDDivArray = coverageFactors;
            //Module BL008 inputs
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
            //Module BL008 input mole percents
            b008.GetInput("MolMethane").Value = uncertaintyOutputs[0];
            b008.GetInput("MolEthane").Value = uncertaintyOutputs[1];
            b008.GetInput("MolPropane").Value = uncertaintyOutputs[2];
            b008.GetInput("Moln-Butane").Value = uncertaintyOutputs[3];
            b008.GetInput("Moli-Butane").Value = uncertaintyOutputs[4];
            b008.GetInput("Moln-Pentane").Value = uncertaintyOutputs[5];
            b008.GetInput("Moli-Pentane").Value = uncertaintyOutputs[6];
            b008.GetInput("Molneo-Pentane").Value = uncertaintyOutputs[7];
            b008.GetInput("Moln-Hexane").Value = uncertaintyOutputs[8];
            b008.GetInput("Moln-Heptane").Value = uncertaintyOutputs[9];
            b008.GetInput("Moln-Octane").Value = uncertaintyOutputs[10];
            b008.GetInput("Moln-Nonane").Value = uncertaintyOutputs[11];
            b008.GetInput("Moln-Decane").Value = uncertaintyOutputs[12];
            b008.GetInput("MolNitrogen").Value = uncertaintyOutputs[13];
            b008.GetInput("MolCarbonDioxide").Value = uncertaintyOutputs[14];
            b008.GetInput("MolHydrogen").Value = uncertaintyOutputs[15];
            b008.GetInput("MolWater").Value = uncertaintyOutputs[16];
            b008.GetInput("MolHydrogenSulphide").Value = uncertaintyOutputs[17];
            b008.GetInput("MolHelium").Value = uncertaintyOutputs[18];
            b008.GetInput("MolArgon").Value = uncertaintyOutputs[19];
            b008.GetInput("MolCarbonMonoxide").Value = uncertaintyOutputs[20];
            b008.GetInput("MolOxygen").Value = uncertaintyOutputs[21];


            // Tasks required for Module BL-302
            bl302.GetInput("KFactor").Value = kfactor.Value;
            bl302.GetInput("Pressure").Units = aps.Units;
            bl302.GetInput("Pressure").Value = absolutePressureValue;
            bl302.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            bl302.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;

            // BL302 always gets the measured DP; only its uncertainty depends on which transmitter
            // covers that DP.
            bl302.GetInput("DiffPressure").Units = diffPressureInput.Units;
            bl302.GetInput("DiffPressure").Value = diffPressureInput.Value;
            // Option "1" is checked first, then "2". Any other selection falls through to the
            // three-transmitter comparisons below.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                bl302.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                bl302.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                // Two transmitters: Lo is used below its span times the threshold, Hi from there
                // up. For example, if that product is 95 and the DP is 60, Lo is used; at a DP of
                // exactly 95 the less-than test fails and Hi is used.
                if (diffPressureInput.InputUnit < b002Lo.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit)
                {
                    bl302.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    bl302.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                    bl302.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    bl302.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }
            else if (diffPressureInput.InputUnit < b002Lo.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit)
            {
                bl302.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                bl302.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
            }
            else if (diffPressureInput.InputUnit >= b002Lo.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit && diffPressureInput.InputUnit <= b002Mid.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit)
            {
                bl302.GetInput("UDiffPress").Units = b002Mid.GetOutput("ExpAbsUnc").Units;
                bl302.GetInput("UDiffPress").Value = b002Mid.GetOutput("ExpAbsUnc").Value;
            }
            else
            {
                bl302.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                bl302.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
            }

            bl302.GetInput("Temperature").Units = temperatureInput.Units;
            bl302.GetInput("Temperature").Value = temperatureInput.Value;
            bl302.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            bl302.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            
            // Line density and its expanded absolute uncertainty come from b005. Here the value is
            // copied before the units.
            bl302.GetInput("Density").Value = b005.GetOutput("LineDensity").Value;
            bl302.GetInput("Density").Units = b005.GetOutput("LineDensity").Units;
            bl302.GetInput("UDensity").Value = b005.GetOutput("ExpAbsDensity").Value;
            bl302.GetInput("UDensity").Units = b005.GetOutput("ExpAbsDensity").Units;

            // Standard density and its uncertainty come from b006.
            bl302.GetInput("StdDensity").Value = b006.GetOutput("StdDensity").Value;
            bl302.GetInput("StdDensity").Units = b006.GetOutput("StdDensity").Units;
            bl302.GetInput("UStdDensity").Value = b006.GetOutput("ExpAbsStdDensity").Value;
            bl302.GetInput("UStdDensity").Units = b006.GetOutput("ExpAbsStdDensity").Units;

            // BL302's Vol and Mass choices copy b008's CalVal choices. If b008 has its "API"
            // calculation selected, Vol is forced on, while Mass keeps b008's setting.
            bl302.GetOptionGroup("CalVal").GetOption("Vol").Value = b008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue;
            bl302.GetOptionGroup("CalVal").GetOption("Mass").Value = b008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue;
            if (b008.GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                bl302.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }
            // Both volumetric and mass calorific values and their uncertainties are always passed
            // on; BL302's CalVal options decide which one applies.
            bl302.GetInput("CVvol").Value = b008.GetOutput("CVvol").Value;
            bl302.GetInput("CVvol").Units = b008.GetOutput("CVvol").Units;
            bl302.GetInput("CVmass").Value = b008.GetOutput("CVmass").Value;
            bl302.GetInput("CVmass").Units = b008.GetOutput("CVmass").Units;
            bl302.GetInput("UVolCal").Value = b008.GetOutput("ExpAbsCVvol").Value;
            bl302.GetInput("UVolCal").Units = b008.GetOutput("ExpAbsCVvol").Units;
            bl302.GetInput("UMassCal").Value = b008.GetOutput("ExpAbsCVmass").Value;
            bl302.GetInput("UMassCal").Units = b008.GetOutput("ExpAbsCVmass").Units;
        }
        #endregion
    }
}
