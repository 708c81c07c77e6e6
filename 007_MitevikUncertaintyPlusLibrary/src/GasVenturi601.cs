/*
 * Builds a gas venturi uncertainty module from a chain of calculation blocks: a composition block
 * (b004), a pressure block (b001), one to three differential-pressure blocks, a temperature block
 * (b003), two blocks fed with b004's composition arrays (b006, b008), and the final flow block
 * b601. Option groups choose the number of DP transmitters and single-stream or parallel-stream
 * results, and their change handlers reorder the block list and switch b601 inputs on or off. On
 * each calculation, CalculateModule copies the module's own inputs and BaseModule's pressure
 * values into every block. It then routes b004's arrays into b006 and b008, and feeds those
 * blocks' outputs plus the chosen transmitter's DP uncertainty into b601, whose outputs the module
 * publishes.
 */
using System;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Derives from BaseModule, which supplies Blocks, AddInput/AddOutput, the overridden Init
    /// hooks and the pressure members (aps, absolutePressureValue, gaugePressureInput,
    /// gaugePressureValue, pressureUnit) read in CalculateModule.
    /// </summary>
    public class GasVenturi601 : BaseModule
    {
        public const string CalcTitle = "Gas Venturi";
        public const string UncertaintyCalcRef = " ";

        /// <summary>
        /// The one differential-pressure reading. Its value and units go to all three b002 blocks
        /// and to b601, and it alone decides which transmitter's uncertainty b601 receives.
        /// </summary>
        private Input diffPressureInput;
        protected Input temperatureInput;
        /// <summary>
        /// Coverage factor shared by every block: each block's own KFactor input is switched off in
        /// the constructor and overwritten from this one in CalculateModule.
        /// </summary>
        protected Input kfactor;

        /// <summary>
        /// The first two groups are always shown; NMOptionGroup and correlationCoeffOptionGroup are
        /// tied to the ParallelStreams option in InitActivations.
        /// </summary>
        private OptionGroup dpTransmitterOptionGroup;
        private OptionGroup stationUncOptionGroup;
        private OptionGroup correlationCoeffOptionGroup;
        private OptionGroup NMOptionGroup;

        /// <summary>
        /// b001 takes absolute and gauge pressure and gives b601 the pressure expanded uncertainty
        /// through its ExpAbsUnc output.
        /// </summary>
        protected BL001 b001 = new BL001();
        /// <summary>
        /// One DP block per transmitter range. All three are calculated from the same DP every run,
        /// and the Span inputs of Lo and Mid set the switch points used in CalculateModule.
        /// </summary>
        private BL002 b002Lo = new BL002();
        private BL002 b002Mid = new BL002();
        private BL002 b002Hi = new BL002();
        protected BL003 b003 = new BL003();
        protected BL004 b004 = new BL004();
        /// <summary>
        /// b006 supplies standard density and its uncertainties to b601; b008 supplies the
        /// CVvol/CVmass values, their uncertainties and the CalVal choice.
        /// </summary>
        protected BL006 b006 = new BL006();
        protected BL008 b008 = new BL008();
        /// <summary>
        /// Final block: it receives every upstream value and uncertainty and owns all the outputs
        /// this module publishes.
        /// </summary>
        protected BL601 b601 = new BL601();

        public GasVenturi601() : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            // Order matters here: DPTransmitterOptionChange reinserts DP blocks at fixed indices 2
            // to 4, which relies on b004 at index 0 and b001 at index 1. b006, b008 and b601 are
            // not added to Blocks here.
            Blocks.Add(b004);
            Blocks.Add(b001);
            Blocks.Add(b002Lo);
            Blocks.Add(b003);

            //exclude activation
            b001.GetInput("Pressure").IsActive = false;
            // The b002 Pressure inputs go through ExcludeActivation instead of IsActive. Their
            // DiffPressure inputs are switched off because CalculateModule fills them from
            // diffPressureInput.
            b002Lo.ExcludeActivation(b002Lo.GetInput("Pressure"));
            b002Lo.GetInput("DiffPressure").IsActive = false;
            b002Mid.ExcludeActivation(b002Mid.GetInput("Pressure"));
            b002Mid.GetInput("DiffPressure").IsActive = false;
            b002Hi.ExcludeActivation(b002Hi.GetInput("Pressure"));
            b002Hi.GetInput("DiffPressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            // KFactor is switched off on every block so that the coverage factor is entered once,
            // on this module.
            b001.GetInput("KFactor").IsActive = false;
            b002Lo.GetInput("KFactor").IsActive = false;
            b002Mid.GetInput("KFactor").IsActive = false;
            b002Hi.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b006.GetInput("KFactor").IsActive = false;
            b008.GetInput("KFactor").IsActive = false;

            // Each b601 input switched off here is filled by CalculateModule from this module or
            // from an upstream block, so none is entered directly.
            b601.GetInput("KFactor").IsActive = false;
            b601.GetOptionGroup("CalVal").IsActive = false;
            b601.GetInput("Pressure").IsActive = false;
            b601.GetInput("DiffPressure").IsActive = false;
            b601.GetInput("Temperature").IsActive = false;
            b601.GetInput("Density").IsActive = false;
            b601.GetInput("StdDensity").IsActive = false;
            b601.GetInput("CVvol").IsActive = false;
            b601.GetInput("CVmass").IsActive = false;
            b601.GetInput("UPress").IsActive = false;
            b601.GetInput("UDiffPress").IsActive = false;
            b601.GetInput("UTemp").IsActive = false;
            b601.GetInput("UDensity").IsActive = false;
            b601.GetInput("UStdDensity").IsActive = false;
            b601.GetInput("UVolCal").IsActive = false;
            b601.GetInput("UMassCal").IsActive = false;

            // The Mid and Hi titles never change; b002Lo's title is rewritten by the transmitter
            // handler depending on whether it is the only DP block.
            b002Hi.Title = "Differential Pressure (Hi)";
            b002Mid.Title = "Differential Pressure (Mid)";
            // Makes this class's CalculateModule the calculation entry point; it calls
            // base.CalculateModule itself before filling the blocks.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
            // Radio group with one transmitter selected by default. Its handler rebuilds the DP
            // entries in Blocks whenever the selection changes.
            dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters", true);
            dpTransmitterOptionGroup.AddOption("1", true, true);
            dpTransmitterOptionGroup.AddOption("2", false, true);
            dpTransmitterOptionGroup.AddOption("3", false, true);
            dpTransmitterOptionGroup.PropertyChanged += DPTransmitterOptionChange;

            // Single stream is the default; the handler toggles the multiple-meter display and
            // b601's report flag.
            stationUncOptionGroup = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", true);
            stationUncOptionGroup.AddNamedOption("SingleStream", "Single stream", true, true);
            stationUncOptionGroup.AddNamedOption("ParallelStreams", "Parallel streams", false, true);
            stationUncOptionGroup.PropertyChanged += StationUncOptionChange;

            // Unlike the two groups above, this group and NMx pass false as the last argument.
            // Both are tied to ParallelStreams in InitActivations.
            correlationCoeffOptionGroup = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Meter run correlation coefficients", false);
            correlationCoeffOptionGroup.AddNamedOption("Default", "Default", true, true);
            correlationCoeffOptionGroup.AddNamedOption("UserEntered", "User entered", false, true);
            correlationCoeffOptionGroup.PropertyChanged += CorrelationCoeffOptionChange;

            // Meter counts run from 2 (the default) to 99, which makes 98 options. Each option Id
            // is the count as text, which CalculateModule parses into b601's NM input.
            NMOptionGroup = AddOptionGroup(OptionGroupType.Radio, "NMx", "Number of parallel meters", false);
            NMOptionGroup.AddNamedOption("2", "2", true, true);
            for (int i = 3; i < 100; i++)
            {
                NMOptionGroup.AddNamedOption(i.ToString(), i.ToString(), false, true);
            }
            NMOptionGroup.PropertyChanged += NMOptionChange;

            // The base groups are set up after the module's own groups.
            base.InitOptionGroups();
        }

        private void NMOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Removes all three DP blocks first, then reinserts from index 2 only the blocks the
        /// selected count needs, so repeated changes leave no duplicates. Starting from b004, b001,
        /// b002Lo, b003, choosing "2" gives b004, b001, b002Lo, b002Hi, b003. Choosing "3" gives
        /// b004, b001, b002Lo, b002Mid, b002Hi, b003. Two transmitters therefore use Lo and Hi, and
        /// Mid appears only with three.
        /// </summary>
        private void DPTransmitterOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Blocks.Remove(b002Lo);
            Blocks.Remove(b002Mid);
            Blocks.Remove(b002Hi);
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
            // Tells listeners the block list changed so the displayed blocks follow the new order.
            OnPropertyChanged("Blocks");
        }

        /// <summary>
        /// Only the user-entered choice turns on b601's eight correlation-related uncertainty
        /// inputs; Default turns them off.
        /// </summary>
        private void CorrelationCoeffOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue)
            {
                IsActiveTrue();
            }
            else
            {
                IsActiveFalse();
            }
        }

        /// <summary>
        /// Parallel streams show the multiple-meter content and set b601's report flag to 1, but
        /// turn the eight inputs back on only if user-entered coefficients are already selected.
        /// Single stream hides the content, sets the flag to 0 and turns the inputs off whatever
        /// the correlation choice is.
        /// </summary>
        private void StationUncOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (stationUncOptionGroup.GetOption("ParallelStreams").BoolValue)
            {
                ShowMultipleMeterContent = true;
                b601.ShowMultipleMeterInReport = 1;
                if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue)
                {
                    IsActiveTrue();
                }
            }
            else
            {
                ShowMultipleMeterContent = false;
                b601.ShowMultipleMeterInReport = 0;
                IsActiveFalse();
            }
        }

        /// <summary>
        /// IsActiveFalse and IsActiveTrue act on the same eight b601 inputs; their name lists must
        /// stay identical when either one changes.
        /// </summary>
        private void IsActiveFalse()
        {
            b601.GetInput("UdisCoeff").IsActive = false;
            b601.GetInput("Uexpans").IsActive = false;
            b601.GetInput("UorificeTD").IsActive = false;
            b601.GetInput("Udiameter").IsActive = false;
            b601.GetInput("Upressure").IsActive = false;
            b601.GetInput("Udensity").IsActive = false;
            b601.GetInput("Udrift").IsActive = false;
            b601.GetInput("Ucomp").IsActive = false;
        }

        private void IsActiveTrue()
        {
            b601.GetInput("UdisCoeff").IsActive = true;
            b601.GetInput("Uexpans").IsActive = true;
            b601.GetInput("UorificeTD").IsActive = true;
            b601.GetInput("Udiameter").IsActive = true;
            b601.GetInput("Upressure").IsActive = true;
            b601.GetInput("Udensity").IsActive = true;
            b601.GetInput("Udrift").IsActive = true;
            b601.GetInput("Ucomp").IsActive = true;
        }

        /// <summary>
        /// KFactor is registered before the base inputs and the remaining inputs after them. The
        /// defaults are k = 2, DP 100 inH2O_68, a switch point of 95 percent and a temperature of
        /// 50 °F.
        /// </summary>
        protected override void InitInputs()
        {
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            base.InitInputs();
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 100, true, new UTPressureU(), PressureUUnits.inH2O_68);
            this.AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95, false, new UTFactor(), FactorUnits.PerCent);
            // The transmitter switch point is excluded from ranging.
            this.GetInput("DP_Threshold").IsRangable = false;
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Value, absolute and relative expanded uncertainty for mass, standard volume and
            // energy flow, grouped in threes into single-stream uncertainty outputs.
            Output outMassValue = AddOutput(b601.GetOutput("MassFlow"), true);
            Output outVolValue = AddOutput(b601.GetOutput("StdVolFlow"), true);
            Output outEnergyValue = AddOutput(b601.GetOutput("EnergyFlow"), true);

            Output outMassAbsUnc = AddOutput(b601.GetOutput("MassExpAbsUnc"), true);
            Output outVolAbsUnc = AddOutput(b601.GetOutput("StdVolExpAbsUnc"), true);
            Output outEnergyAbsUnc = AddOutput(b601.GetOutput("EnergyExpAbsUnc"), true);

            Output outMassRelUnc = AddOutput(b601.GetOutput("MassExpRelUnc"), true);
            Output outVolRelUnc = AddOutput(b601.GetOutput("StdVolExpRelUnc"), true);
            Output outEnergyRelUnc = AddOutput(b601.GetOutput("EnergyExpRelUnc"), true);

            AddUncertaintyOutput("Mass flow", outMassValue, outMassAbsUnc, outMassRelUnc);
            AddUncertaintyOutput("Standard volume flow", outVolValue, outVolAbsUnc, outVolRelUnc);
            AddUncertaintyOutput("Energy flow", outEnergyValue, outEnergyAbsUnc, outEnergyRelUnc);

            // Nine outputs for parallel meters in MultipleMeterOutputGroup. Each MM triple leads
            // with the standard absolute uncertainty where the single-stream triple leads with the
            // flow value.
            Output outMassAbsStd = AddOutput(b601.GetOutput("MassStdAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output outStdVolAbsStd = AddOutput(b601.GetOutput("StdVolStdAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output outEnergyAbsStd = AddOutput(b601.GetOutput("EnergyStdAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output outMassAbsUncMM = AddOutput(b601.GetOutput("MassExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output outVolAbsUncMM = AddOutput(b601.GetOutput("StdVolExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output outEnergyAbsUncMM = AddOutput(b601.GetOutput("EnergyExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            Output outMassRelUncMM = AddOutput(b601.GetOutput("MassExpRelUncMM"), true, "MultipleMeterOutputGroup");
            Output outVolRelUncMM = AddOutput(b601.GetOutput("StdVolExpRelUncMM"), true, "MultipleMeterOutputGroup");
            Output outEnergyRelUncMM = AddOutput(b601.GetOutput("EnergyExpRelUncMM"), true, "MultipleMeterOutputGroup");

            AddUncertaintyMMOutput("Mass flow", outMassAbsStd, outMassAbsUncMM, outMassRelUncMM);
            AddUncertaintyMMOutput("Standard volume flow", outStdVolAbsStd, outVolAbsUncMM, outVolRelUncMM);
            AddUncertaintyMMOutput("Energy flow", outEnergyAbsStd, outEnergyAbsUncMM, outEnergyRelUncMM);
        }

        protected override void InitActivations()
        {
            base.InitActivations();
            // The switch point is relevant only when two or three transmitters are selected.
            dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Threshold"));
            dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Threshold"));
            // Both the meter count and the correlation choice depend on parallel streams being
            // selected.
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("NMx"));
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("CorrelationCoeff"));
        }

        /// <summary>
        /// Runs base.CalculateModule first, then sets the inputs of b001, the b002 blocks, b003,
        /// b006 and b008. b601 comes last because it reads those blocks' outputs.
        /// </summary>
        protected void CalculateModule()
        {
            base.CalculateModule();

            // The pressure block gets absolute and gauge pressure with their units, plus the
            // module's pressure unit.
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            b001.pressureUnit.Units = pressureUnit.Units;

            // All three DP blocks receive the same DP and absolute pressure on every run, whether
            // or not they are in Blocks, so any of them can be chosen below.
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

            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            b006.GetInput("KFactor").Value = kfactor.Value;

            b008.GetInput("KFactor").Value = kfactor.Value;

            // Each array is indexed by component in one fixed order, index 0 (methane) to 21
            // (oxygen), 22 entries in all. b006 and b008 use the same index mapping, so any change
            // to that order must be made in both lists.
            double[] CM = b004.GetCoverageFactor();
            double[] CV = b004.GetCompositionInputs();
            double[] UC = b004.GetUncertaintyOutputs();

            // CM goes in as PDDivArray; CV fills the component inputs and UC the matching
            // Mol-prefixed inputs.
            b006.PDDivArray = CM;
            b006.GetInput("Methane").Value = CV[0];
            b006.GetInput("Ethane").Value = CV[1];
            b006.GetInput("Propane").Value = CV[2];
            b006.GetInput("n-Butane").Value = CV[3];
            b006.GetInput("i-Butane").Value = CV[4];
            b006.GetInput("n-Pentane").Value = CV[5];
            b006.GetInput("i-Pentane").Value = CV[6];
            b006.GetInput("neo-Pentane").Value = CV[7];
            b006.GetInput("n-Hexane").Value = CV[8];
            b006.GetInput("n-Heptane").Value = CV[9];
            b006.GetInput("n-Octane").Value = CV[10];
            b006.GetInput("n-Nonane").Value = CV[11];
            b006.GetInput("n-Decane").Value = CV[12];
            b006.GetInput("Nitrogen").Value = CV[13];
            b006.GetInput("CarbonDioxide").Value = CV[14];
            b006.GetInput("Hydrogen").Value = CV[15];
            b006.GetInput("Water").Value = CV[16];
            b006.GetInput("HydrogenSulphide").Value = CV[17];
            b006.GetInput("Helium").Value = CV[18];
            b006.GetInput("Argon").Value = CV[19];
            b006.GetInput("CarbonMonoxide").Value = CV[20];
            b006.GetInput("Oxygen").Value = CV[21];

            b006.GetInput("MolMethane").Value = UC[0];
            b006.GetInput("MolEthane").Value = UC[1];
            b006.GetInput("MolPropane").Value = UC[2];
            b006.GetInput("Moln-Butane").Value = UC[3];
            b006.GetInput("Moli-Butane").Value = UC[4];
            b006.GetInput("Moln-Pentane").Value = UC[5];
            b006.GetInput("Moli-Pentane").Value = UC[6];
            b006.GetInput("Molneo-Pentane").Value = UC[7];
            b006.GetInput("Moln-Hexane").Value = UC[8];
            b006.GetInput("Moln-Heptane").Value = UC[9];
            b006.GetInput("Moln-Octane").Value = UC[10];
            b006.GetInput("Moln-Nonane").Value = UC[11];
            b006.GetInput("Moln-Decane").Value = UC[12];
            b006.GetInput("MolNitrogen").Value = UC[13];
            b006.GetInput("MolCarbonDioxide").Value = UC[14];
            b006.GetInput("MolHydrogen").Value = UC[15];
            b006.GetInput("MolWater").Value = UC[16];
            b006.GetInput("MolHydrogenSulphide").Value = UC[17];
            b006.GetInput("MolHelium").Value = UC[18];
            b006.GetInput("MolArgon").Value = UC[19];
            b006.GetInput("MolCarbonMonoxide").Value = UC[20];
            b006.GetInput("MolOxygen").Value = UC[21];

            // b008 receives exactly the same three arrays and index mapping as b006.
            b008.PDDivArray = CM;
            b008.GetInput("Methane").Value = CV[0];
            b008.GetInput("Ethane").Value = CV[1];
            b008.GetInput("Propane").Value = CV[2];
            b008.GetInput("n-Butane").Value = CV[3];
            b008.GetInput("i-Butane").Value = CV[4];
            b008.GetInput("n-Pentane").Value = CV[5];
            b008.GetInput("i-Pentane").Value = CV[6];
            b008.GetInput("neo-Pentane").Value = CV[7];
            b008.GetInput("n-Hexane").Value = CV[8];
            b008.GetInput("n-Heptane").Value = CV[9];
            b008.GetInput("n-Octane").Value = CV[10];
            b008.GetInput("n-Nonane").Value = CV[11];
            b008.GetInput("n-Decane").Value = CV[12];
            b008.GetInput("Nitrogen").Value = CV[13];
            b008.GetInput("CarbonDioxide").Value = CV[14];
            b008.GetInput("Hydrogen").Value = CV[15];
            b008.GetInput("Water").Value = CV[16];
            b008.GetInput("HydrogenSulphide").Value = CV[17];
            b008.GetInput("Helium").Value = CV[18];
            b008.GetInput("Argon").Value = CV[19];
            b008.GetInput("CarbonMonoxide").Value = CV[20];
            b008.GetInput("Oxygen").Value = CV[21];

            b008.GetInput("MolMethane").Value = UC[0];
            b008.GetInput("MolEthane").Value = UC[1];
            b008.GetInput("MolPropane").Value = UC[2];
            b008.GetInput("Moln-Butane").Value = UC[3];
            b008.GetInput("Moli-Butane").Value = UC[4];
            b008.GetInput("Moln-Pentane").Value = UC[5];
            b008.GetInput("Moli-Pentane").Value = UC[6];
            b008.GetInput("Molneo-Pentane").Value = UC[7];
            b008.GetInput("Moln-Hexane").Value = UC[8];
            b008.GetInput("Moln-Heptane").Value = UC[9];
            b008.GetInput("Moln-Octane").Value = UC[10];
            b008.GetInput("Moln-Nonane").Value = UC[11];
            b008.GetInput("Moln-Decane").Value = UC[12];
            b008.GetInput("MolNitrogen").Value = UC[13];
            b008.GetInput("MolCarbonDioxide").Value = UC[14];
            b008.GetInput("MolHydrogen").Value = UC[15];
            b008.GetInput("MolWater").Value = UC[16];
            b008.GetInput("MolHydrogenSulphide").Value = UC[17];
            b008.GetInput("MolHelium").Value = UC[18];
            b008.GetInput("MolArgon").Value = UC[19];
            b008.GetInput("MolCarbonMonoxide").Value = UC[20];
            b008.GetInput("MolOxygen").Value = UC[21];

            // b601 receives each measurement together with the ExpAbsUnc of its matching block;
            // pressure comes from b001.
            b601.GetInput("KFactor").Value = kfactor.Value;
            b601.GetInput("Pressure").Units = aps.Units;
            b601.GetInput("Pressure").Value = absolutePressureValue;
            b601.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b601.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b601.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b601.GetInput("DiffPressure").Value = diffPressureInput.Value;
            // One transmitter always uses b002Lo's uncertainty; with two or three, the DP is
            // compared with each span scaled by DP_Threshold.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                b601.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                b601.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                // Two transmitters: below Lo span times threshold uses Lo, otherwise Hi. For
                // example, with a Lo span of 100 and a threshold of 0.95 the limit is 95, so a DP
                // of 90 takes Lo and a DP of 95 or more takes Hi.
                if ((double)diffPressureInput.InputUnit < (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
                {
                    b601.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    b601.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                    b601.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    b601.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }
            else
            {
                // Three transmitters: below the Lo limit uses Lo, up to and including Mid span
                // times threshold uses Mid, and anything above uses Hi, whose span is never
                // compared. With spans of 50 and 150 and a threshold of 0.95, a DP of 40 is under
                // 47.5 and takes Lo, 100 takes Mid (limit 142.5) and 200 takes Hi. A DP exactly at
                // 47.5 takes Mid.
                if ((double)diffPressureInput.InputUnit < (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
                {
                    b601.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    b601.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else if ((double)diffPressureInput.InputUnit >= (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit && (double)diffPressureInput.InputUnit <= (double)b002Mid.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
                {
                    b601.GetInput("UDiffPress").Units = b002Mid.GetOutput("ExpAbsUnc").Units;
                    b601.GetInput("UDiffPress").Value = b002Mid.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                    b601.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    b601.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }

            // Temperature and its uncertainty come from b003; standard density and its absolute
            // and relative expanded uncertainty come from b006.
            b601.GetInput("Temperature").Units = temperatureInput.Units;
            b601.GetInput("Temperature").Value = temperatureInput.Value;
            b601.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b601.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            b601.GetInput("StdDensity").Value = b006.GetOutput("StdDensity").Value;
            b601.GetInput("StdDensity").Units = b006.GetOutput("StdDensity").Units;
            b601.GetInput("UStdDensity").Value = b006.GetOutput("ExpAbsStdDensity").Value;
            b601.GetInput("UStdDensity").Units = b006.GetOutput("ExpAbsStdDensity").Units;

            b601.GetInput("URelativeStdDensity").Value = b006.GetOutput("ExpRelStdDensity").Value;
            b601.GetInput("URelativeStdDensity").Units = b006.GetOutput("ExpRelStdDensity").Units;

            // b601's CalVal basis copies b008's Vol and Mass flags. When b008's Calc group has API
            // selected, Vol is then forced to true, whatever b008's CalVal holds.
            b601.GetOptionGroup("CalVal").GetOption("Vol").Value = b008.GetOptionGroup("CalVal").GetOption("Vol").BoolValue;
            b601.GetOptionGroup("CalVal").GetOption("Mass").Value = b008.GetOptionGroup("CalVal").GetOption("Mass").BoolValue;
            if (b008.GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                b601.GetOptionGroup("CalVal").GetOption("Vol").Value = true;
            }

            // Calorific values and their absolute and relative uncertainties come from b008;
            // UMassCalRelative reads b008's RelAbsCVmass output.
            b601.GetInput("CVvol").Value = b008.GetOutput("CVvol").Value;
            b601.GetInput("CVvol").Units = b008.GetOutput("CVvol").Units;
            b601.GetInput("CVmass").Value = b008.GetOutput("CVmass").Value;
            b601.GetInput("CVmass").Units = b008.GetOutput("CVmass").Units;
            b601.GetInput("UVolCal").Value = b008.GetOutput("ExpAbsCVvol").Value;
            b601.GetInput("UVolCal").Units = b008.GetOutput("ExpAbsCVvol").Units;

            b601.GetInput("UMassCal").Value = b008.GetOutput("ExpAbsCVmass").Value;
            b601.GetInput("UMassCal").Units = b008.GetOutput("ExpAbsCVmass").Units;

            b601.GetInput("UVolCalRelative").Value = b008.GetOutput("ExpRelCVvol").Value;
            b601.GetInput("UVolCalRelative").Units = b008.GetOutput("ExpRelCVvol").Units;

            b601.GetInput("UMassCalRelative").Value = b008.GetOutput("RelAbsCVmass").Value;
            b601.GetInput("UMassCalRelative").Units = b008.GetOutput("RelAbsCVmass").Units;

            // The selected NMx option Id is the meter count as text, so selecting "7" sets NM to
            // 7.
            double tempNum = 2;
            double.TryParse(NMOptionGroup.SelectedOption.Id, out tempNum);
            b601.GetInput("NM").Value = tempNum;
            // b601 keeps its own StationUnc and CorrelationCoeff groups, which are copied from
            // this module's selections on every run.
            b601.GetOptionGroup("StationUnc").GetOption("SingleStream").Value = GetOptionGroup("StationUnc").GetOption("SingleStream").BoolValue;
            b601.GetOptionGroup("StationUnc").GetOption("ParallelStreams").Value = GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue;
            b601.GetOptionGroup("CorrelationCoeff").GetOption("Default").Value = correlationCoeffOptionGroup.GetOption("Default").BoolValue;
            b601.GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").Value = correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue;
        }
    }
}
