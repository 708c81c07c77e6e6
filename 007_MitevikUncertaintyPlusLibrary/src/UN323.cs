/*
 * Wires fixed calculation blocks into a liquid venturi uncertainty module: a block fed with
 * pressures, up to three blocks fed with differential pressure, one fed with temperature, one fed
 * with measured density, a calculated-density block and a final flow block. The constructor and
 * the option-change handlers decide which blocks sit in Blocks and which block inputs are active.
 * The transmitter-count option rebuilds the list of differential-pressure blocks, and the station
 * option switches the multiple-meter outputs. On each run CalculateModule copies module inputs
 * into the blocks and feeds the pressure, temperature and density results into b016. It then
 * passes those results and one differential-pressure uncertainty into b603, whose outputs become
 * the module outputs.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN323 : BaseModule
    {
        public const string CalcTitle = "Liquid Venturi";
        public const string UncertaintyCalcRef = "UN-323";
        /// <summary>
        /// Receives absolute and gauge pressure in CalculateModule; its Pressure and ExpAbsUnc
        /// outputs and its KFactor input are read later for b016.
        /// </summary>
        BL001 b001 = new BL001();
        /// <summary>
        /// Lo, Mid and Hi are three instances of the same block type. Only Lo is added to Blocks in
        /// the constructor; DPTransmitterOptionChange adds Mid and Hi.
        /// </summary>
        BL002 b002Lo = new BL002();
        BL002 b002Mid = new BL002();
        BL002 b002Hi = new BL002();
        BL003 b003 = new BL003();
        BL012 b012 = new BL012();
        BL016 b016 = new BL016();
        /// <summary>
        /// Final block; every module output in InitOutputs is taken from its outputs.
        /// </summary>
        BL603 b603 = new BL603();
        private Input diffPressureInput;
        private Input temperatureInput;
        private Input kfactor;
        private Input densitometerTempInput;

        private Input densityInput;
        private OptionGroup dpTransmitterOptionGroup;
        private OptionGroup stationUncOptionGroup;
        private OptionGroup correlationCoeffOptionGroup;
        private OptionGroup NMOptionGroup;

        public UN323()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            this.Blocks.Add(b001);
            this.Blocks.Add(b002Lo);
            this.Blocks.Add(b003);
            this.Blocks.Add(b012);
            this.Blocks.Add(b016);
            this.Blocks.Add(b603);

            // densitometerPressureInput is inherited; its value is copied into b012 and b016 in
            // CalculateModule.
            densitometerPressureInput.IsActive = true;

            // Pressure is written from absolutePressureValue in CalculateModule, so it is not left
            // for the user to enter.
            b001.GetInput("Pressure").IsActive = false;

            // In all three differential-pressure blocks, both Pressure and DiffPressure are filled
            // from module values in CalculateModule.
            b002Lo.ExcludeActivation(b002Lo.GetInput("Pressure"));
            b002Lo.GetInput("DiffPressure").IsActive = false;
            b002Mid.ExcludeActivation(b002Mid.GetInput("Pressure"));
            b002Mid.GetInput("DiffPressure").IsActive = false;
            b002Hi.ExcludeActivation(b002Hi.GetInput("Pressure"));
            b002Hi.GetInput("DiffPressure").IsActive = false;

            // unactivate unused inputs for BL003, BL012, BL016 and BL603
            b003.GetInput("Temperature").IsActive = false;
            // The KFactor inputs of b001 and b003 are hidden, but CalculateModule still reads them
            // to set b016's pressure and temperature coverage factors.
            b001.GetInput("KFactor").IsActive = false;
            b002Lo.GetInput("KFactor").IsActive = false;
            b002Mid.GetInput("KFactor").IsActive = false;
            b002Hi.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b002Hi.Title = "Differential Pressure (Hi)";
            b002Mid.Title = "Differential Pressure (Mid)";
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;
            b016.Title = "Calculated Density";
            // Selects the Mass choice of b016's FRT option group.
            b016.GetOptionGroup("FRT").GetOption("Mass").Value = true;
            b016.GetInput("Pd").IsActive = false;
            b016.GetInput("Td").IsActive = false;
            b016.GetInput("KFactor").IsActive = false;
            b603.GetInput("KFactor").IsActive = false;

            // Every b603 input deactivated here is assigned in CalculateModule from module inputs
            // or from other blocks' outputs.
            b603.GetOptionGroup("CalVal").IsActive = false;
            b603.GetInput("Pressure").IsActive = false;
            b603.GetInput("DiffPressure").IsActive = false;
            b603.GetInput("Temperature").IsActive = false;
            b603.GetInput("Density").IsActive = false;
            b603.GetInput("StdDensity").IsActive = false;
            b603.GetInput("CVvol").IsActive = false;
            b603.GetInput("CVmass").IsActive = false;
            b603.GetInput("UDiffPress").IsActive = false;
            b603.GetInput("UTemp").IsActive = false;
            b603.GetInput("UDensity").IsActive = false;
            b603.GetInput("UStdDensity").IsActive = false;
            b603.GetInput("UVolCal").IsActive = false;
            b603.GetInput("UMassCal").IsActive = false;
            // Registers the private CalculateModule as the method the module runs when it
            // calculates.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
            // The option ids "1", "2" and "3" are the strings that DPTransmitterOptionChange and
            // CalculateModule test.
            dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters");
            dpTransmitterOptionGroup.AddOption("1", true);
            dpTransmitterOptionGroup.AddOption("2", false);
            dpTransmitterOptionGroup.AddOption("3", false);
            dpTransmitterOptionGroup.PropertyChanged += DPTransmitterOptionChange;


            stationUncOptionGroup = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty");
            stationUncOptionGroup.AddNamedOption("SingleStream", "Single stream", true);
            stationUncOptionGroup.AddNamedOption("ParallelStreams", "Parallel streams", false);
            stationUncOptionGroup.PropertyChanged += StationUncOptionChange;

            // Created with a trailing false flag; InitActivations makes this group depend on the
            // ParallelStreams option.
            correlationCoeffOptionGroup = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Meter run correlation coefficients", false);
            correlationCoeffOptionGroup.AddNamedOption("Default", "Default", true);
            correlationCoeffOptionGroup.AddNamedOption("UserEntered", "User entered", false);
            correlationCoeffOptionGroup.PropertyChanged += CorrelationCoeffOptionChange;

            // The first option has id "2", and the loop adds ids "3" through "99". This gives 98
            // choices, and CalculateModule parses the selected id as the meter count.
            NMOptionGroup = AddOptionGroup(OptionGroupType.Radio, "NMx", "Number of parallel meters", false);
            NMOptionGroup.AddNamedOption("2", "2", true);
            for(int i=3;i<100;i++)
            {
                NMOptionGroup.AddNamedOption(i.ToString(), i.ToString(), false);
            }
            NMOptionGroup.PropertyChanged += NMOptionChange;

            // The base option groups are added after this module's own groups.
            base.InitOptionGroups();
        }

        private void NMOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the differential-pressure part of Blocks to match the transmitter count.
        /// Removing all three blocks first keeps each one in the list at most once, whatever was
        /// selected before.
        /// </summary>
        private void DPTransmitterOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.Blocks.Remove(b002Lo);
            this.Blocks.Remove(b002Mid);
            this.Blocks.Remove(b002Hi);
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                b002Lo.Title = "Differential Pressure";

                // Index 2 and the following indexes keep the inserted blocks in Lo, Mid, Hi order.
                // With one transmitter, the Lo block's title drops the "(Lo)" suffix.
                this.Blocks.Insert(2,b002Lo);
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                b002Lo.Title = "Differential Pressure (Lo)";
                this.Blocks.Insert(2,b002Lo);
                this.Blocks.Insert(3,b002Hi);
            }
            else
            {
                b002Lo.Title= "Differential Pressure (Lo)";
                this.Blocks.Insert(2, b002Lo);
                this.Blocks.Insert(3, b002Mid);
                this.Blocks.Insert(4, b002Hi);
            }
        }

        /// <summary>
        /// Switches the seven b603 coefficient-uncertainty inputs on when user-entered coefficients
        /// are selected and off for defaults.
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
        /// Parallel streams turn on the multiple-meter outputs and report flag. The coefficient
        /// inputs are activated only if user-entered coefficients are already chosen. Single stream
        /// always deactivates them, whatever the correlation option is.
        /// </summary>
        private void StationUncOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (stationUncOptionGroup.GetOption("ParallelStreams").BoolValue)
            {
                ShowMultipleMeterContent = true;
                b603.ShowMultipleMeterInReport = 1;
                if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue)
                {
                    IsActiveTrue();
                }
            }
            else
            {
                ShowMultipleMeterContent = false;
                b603.ShowMultipleMeterInReport = 0;
                IsActiveFalse();
            }
        }

        /// <summary>
        /// IsActiveFalse and IsActiveTrue touch the same seven b603 inputs, so the coefficient
        /// inputs are either all active or all inactive.
        /// </summary>
        private void IsActiveFalse()
        {
            b603.GetInput("UdisCoeff").IsActive = false;
            b603.GetInput("UorificeTD").IsActive = false;
            b603.GetInput("Udiameter").IsActive = false;
            b603.GetInput("Upressure").IsActive = false;
            b603.GetInput("Udensity").IsActive = false;
            b603.GetInput("Udrift").IsActive = false;
            b603.GetInput("Ucomp").IsActive = false;
        }
        private void IsActiveTrue()
        {
            b603.GetInput("UdisCoeff").IsActive = true;
            b603.GetInput("UorificeTD").IsActive = true;
            b603.GetInput("Udiameter").IsActive = true;
            b603.GetInput("Upressure").IsActive = true;
            b603.GetInput("Udensity").IsActive = true;
            b603.GetInput("Udrift").IsActive = true;
            b603.GetInput("Ucomp").IsActive = true;
        }

        /// <summary>
        /// Inputs added before base.InitInputs come ahead of the base inputs, and Td and Density
        /// are added after them.
        /// </summary>
        protected override void InitInputs()
        {
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 100, true, new UTPressureU(), PressureUUnits.kPa);
            // DP_Threshold is the factor that CalculateModule multiplies by a block's Span to find
            // the point where one transmitter gives way to the next. It is marked non-rangable.
            AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95, false, new UTFactor(), FactorUnits.PerCent);
            GetInput("DP_Threshold").IsRangable = false;
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            base.InitInputs();
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// Builds two output sets from b603: single-stream flow values with their expanded absolute
        /// and relative uncertainties, and a "MultipleMeterOutputGroup" set.
        /// </summary>
        protected override void InitOutputs()
        {
            var massFlowOutput = AddOutput(b603.GetOutput("MassFlow"), true);
            var stdVolFlowOutput = AddOutput(b603.GetOutput("StdVolFlow"), true);
            var Umass = AddOutput(b603.GetOutput("MassExpAbsUnc"), true);
            var Ustdvol = AddOutput(b603.GetOutput("StdVolExpAbsUnc"), true);
            var UmassRel = AddOutput(b603.GetOutput("MassExpRelUnc"), true);
            var UstdvolRel = AddOutput(b603.GetOutput("StdVolExpRelUnc"), true);

            AddUncertaintyOutput("Mass flow", massFlowOutput, Umass, UmassRel);
            AddUncertaintyOutput("Standard volume flow", stdVolFlowOutput, Ustdvol, UstdvolRel);

            // In the multiple-meter rows, the first slot holds b603's standard absolute
            // uncertainty output rather than a flow value.
            var massFlowOutputMM = AddOutput(b603.GetOutput("MassStdAbsUncMM"), true, "MultipleMeterOutputGroup");
            var stdVolFlowOutputMM = AddOutput(b603.GetOutput("StdVolStdAbsUncMM"), true, "MultipleMeterOutputGroup");
            var UmassMM = AddOutput(b603.GetOutput("MassExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            var UstdvolMM = AddOutput(b603.GetOutput("StdVolExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            var UmassRelMM = AddOutput(b603.GetOutput("MassExpRelUncMM"), true, "MultipleMeterOutputGroup");
            var UstdvolRelMM = AddOutput(b603.GetOutput("StdVolExpRelUncMM"), true, "MultipleMeterOutputGroup");

            AddUncertaintyMMOutput("Mass flow", massFlowOutputMM, UmassMM, UmassRelMM);
            AddUncertaintyMMOutput("Standard volume flow", stdVolFlowOutputMM, UstdvolMM, UstdvolRelMM);
        }

        /// <summary>
        /// The threshold input is tied to the two- and three-transmitter options. The meter-count
        /// and correlation groups are tied to ParallelStreams.
        /// </summary>
        protected override void InitActivations()
        {
            base.InitActivations();
            dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Threshold"));
            dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Threshold"));
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("NMx"));
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("CorrelationCoeff"));
        }

        private void CalculateModule()
        {
            // The base calculation runs before the inherited values (absolutePressureValue,
            // gaugePressureValue, densitometerPressureValue, aps) are copied into the blocks.
            base.CalculateModule();

            //Calculate uncertainty for absolute pressure (uP_m)
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;


            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            b001.pressureUnit.Units = pressureUnit.Units;

            //Calculate uncertainty for differential pressure (uP_diff)

            b002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
            // All three differential-pressure blocks get the same differential and absolute
            // pressure, even ones not in Blocks. Only one of their ExpAbsUnc outputs is passed to
            // b603, chosen further down.
            b002Lo.GetInput("DiffPressure").Value = diffPressureInput.Value;

            b002Lo.GetInput("Pressure").Units = aps.Units;
            b002Lo.GetInput("Pressure").Value = absolutePressureValue;

            b002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Mid.GetInput("DiffPressure").Value = diffPressureInput.Value;

            b002Mid.GetInput("Pressure").Units = aps.Units;
            b002Mid.GetInput("Pressure").Value = absolutePressureValue;

            b002Hi.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Hi.GetInput("DiffPressure").Value = diffPressureInput.Value;

            b002Hi.GetInput("Pressure").Units = aps.Units;
            b002Hi.GetInput("Pressure").Value = absolutePressureValue;

            //Calculate uncertainty for temperature
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            //Calculate Flowing density
            b012.GetInput("Dens").Units = densityInput.Units;
            // b012 is fed the measured density together with the densitometer pressure and
            // temperature.
            b012.GetInput("Dens").Value = densityInput.Value;
            b012.GetInput("Pressure").Units = densitometerPressureInput.Units;
            b012.GetInput("Pressure").Value = densitometerPressureValue;
            b012.GetInput("Temperature").Units = densitometerTempInput.Units;
            b012.GetInput("Temperature").Value = densitometerTempInput.Value;
            // b016's coverage factors come from the hidden KFactor inputs of b001 and b003. The
            // measured-density factor is fixed at 2 rather than read from b012.
            b016.PressureKfactor = (double)b001.GetInput("KFactor").InputUnit;
            b016.TemperatureKfactor = (double)b003.GetInput("KFactor").InputUnit;
            b016.MeasuredDensityKfactor = 2;


            b016.GetInput("KFactor").Value = kfactor.Value;

            // b016 takes its metered pressure and temperature from b001's and b003's outputs, not
            // from the raw module inputs.
            b016.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b016.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;

            b016.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b016.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;

            b016.GetInput("Pd").Units = densitometerPressureInput.Units;
            b016.GetInput("Pd").Value = densitometerPressureValue;

            b016.GetInput("Td").Units = densitometerTempInput.Units;
            b016.GetInput("Td").Value = densitometerTempInput.Value;

            // Measured density enters b016 from b012's Dens output.
            b016.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b016.GetInput("pd").Value = b012.GetOutput("Dens").Value;

            // The densitometer-side uncertainties U_pressd and U_tempd reuse the same b001 and
            // b003 ExpAbsUnc outputs as the meter-side U_pressm and U_tempm.
            b016.GetInput("U_pressm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressm").Value = b001.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_Mden").Units = b012.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_Mden").Value = b012.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_pressd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressd").Value = b001.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_tempd").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempd").Value = b003.GetOutput("ExpAbsUnc").Value;



            // b603 gets the module coverage factor, the absolute pressure and the differential
            // pressure directly, without going through another block.
            b603.GetInput("KFactor").Value = kfactor.Value;
            b603.GetInput("Pressure").Units = aps.Units;
            b603.GetInput("Pressure").Value = absolutePressureValue;
            b603.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b603.GetInput("DiffPressure").Value = diffPressureInput.Value;
            // With one transmitter, the Lo block's uncertainty is always used.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                b603.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                b603.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                // With two transmitters, a differential pressure below LoSpan times DP_Threshold
                // uses Lo, and anything at or above it uses Hi. For example, with InputUnit values
                // DP 80, Lo span 100 and threshold 0.95, 80 < 95 picks Lo, while DP 95 picks Hi.
                if((double)diffPressureInput.InputUnit<((double)b002Lo.GetInput("Span").InputUnit)*((double)GetInput("DP_Threshold").InputUnit))
                {
                    b603.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    b603.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                    b603.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    b603.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }
            else
            {
                // With three transmitters: below LoSpan*DP_Threshold uses Lo; from that point up
                // to and including MidSpan*DP_Threshold uses Mid; above it uses Hi. For example,
                // with Lo span 100, Mid span 200 and threshold 0.95, DP 150 falls between 95 and
                // 190 and picks Mid.
                if ((double)diffPressureInput.InputUnit < ((double)b002Lo.GetInput("Span").InputUnit) * ((double)GetInput("DP_Threshold").InputUnit))
                {
                    b603.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    b603.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else if((double)diffPressureInput.InputUnit>=((double)b002Lo.GetInput("Span").InputUnit) * ((double)GetInput("DP_Threshold").InputUnit) && (double)diffPressureInput.InputUnit <= ((double)b002Mid.GetInput("Span").InputUnit) * ((double)GetInput("DP_Threshold").InputUnit))
                {
                    b603.GetInput("UDiffPress").Units = b002Mid.GetOutput("ExpAbsUnc").Units;
                    b603.GetInput("UDiffPress").Value = b002Mid.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                    b603.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    b603.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }


            // The temperature and its uncertainty go to b603 from the module input and from b003.
            b603.GetInput("Temperature").Units = temperatureInput.Units;
            b603.GetInput("Temperature").Value = temperatureInput.Value;

            b603.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b603.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;


            // b603 takes line density, standard density and their absolute and relative
            // uncertainties from b016's outputs.
            b603.GetInput("Density").Value = b016.GetOutput("LineDen").Value;
            b603.GetInput("Density").Units = b016.GetOutput("LineDen").Units;

            b603.GetInput("UDensity").Value = b016.GetOutput("LineDenExpAbsUnc").Value;
            b603.GetInput("UDensity").Units = b016.GetOutput("LineDenExpAbsUnc").Units;

            b603.GetInput("StdDensity").Value = b016.GetOutput("StdDen").Value;
            b603.GetInput("StdDensity").Units = b016.GetOutput("StdDen").Units;

            b603.GetInput("UStdDensity").Value = b016.GetOutput("StdDenExpAbsUnc").Value;
            b603.GetInput("UStdDensity").Units = b016.GetOutput("StdDenExpAbsUnc").Units;

            b603.GetInput("URelativeStdDensity").Value = b016.GetOutput("StdDenExpRelUnc").Value;
            b603.GetInput("URelativeStdDensity").Units = b016.GetOutput("StdDenExpRelUnc").Units;

            // Reads the meter count at calculation time from the selected option's id. For
            // example, selecting id "5" sets b603's NM to 5.
            double numMM = 2;
            double.TryParse(NMOptionGroup.SelectedOption.Id, out numMM);
            b603.GetInput("NM").Value = numMM;

            // The station and correlation options in b603 are set to match this module's option
            // groups on every run, so b603 computes with the same choices the user made here.
            b603.GetOptionGroup("StationUnc").GetOption("SingleStream").Value = GetOptionGroup("StationUnc").GetOption("SingleStream").BoolValue;
            b603.GetOptionGroup("StationUnc").GetOption("ParallelStreams").Value = GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue;

            b603.GetOptionGroup("CorrelationCoeff").GetOption("Default").Value = correlationCoeffOptionGroup.GetOption("Default").BoolValue;
            b603.GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").Value = correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue;

        }
    }
}
