using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Module for orifice plate liquid flow uncertainty. It feeds the shared inputs into the
    /// pressure (b001), differential pressure (b002Lo, b002Mid, b002Hi) and temperature (b003)
    /// blocks, then passes their expanded uncertainties into b303, which produces every reported
    /// output.
    /// </summary>
    public class UN300_Liquid : BaseModule
    {
        #region Calculation Constructor
        public const string CalcTitle = "Orifice Plate Liquid Flow Rate";
        public const string UncertaintyCalcRef = @"UN-300_Liquid";   

        protected BL001 b001 = new BL001();
        protected BL002 b002Lo = new BL002();
        protected BL002 b002Mid = new BL002();
        protected BL002 b002Hi = new BL002();
        protected BL003 b003 = new BL003();
       
        protected BL303 b303 = new BL303();      

        public UN300_Liquid() : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            Blocks.Add(b001);
            Blocks.Add(b002Lo);
            Blocks.Add(b003);

            (densitometerPressureInput as IParameter<double>).IsActive = true;
            (b001.GetInput("Pressure") as IParameter<double>).IsActive = false;            

            // The block pressure inputs are excluded from activation because they are always
            // filled from the module's absolute pressure in CalculateModule.
            b002Lo.ExcludeActivation(b002Lo.GetInput("Pressure"));
            (b002Lo.GetInput("DiffPressure") as IParameter<double>).IsActive = false;

            b002Mid.ExcludeActivation(b002Mid.GetInput("Pressure"));
            (b002Mid.GetInput("DiffPressure") as IParameter<double>).IsActive = false;

            b002Hi.ExcludeActivation(b002Hi.GetInput("Pressure"));
            (b002Hi.GetInput("DiffPressure") as IParameter<double>).IsActive = false;

            (b003.GetInput("Temperature") as IParameter<double>).IsActive = false;

            (b001.GetInput("KFactor") as IParameter<double>).IsActive = false;
            (b002Lo.GetInput("KFactor") as IParameter<double>).IsActive = false;
            (b002Mid.GetInput("KFactor") as IParameter<double>).IsActive = false;
            (b002Hi.GetInput("KFactor") as IParameter<double>).IsActive = false;
            (b003.GetInput("KFactor") as IParameter<double>).IsActive = false;
            (b303.GetInput("KFactor") as IParameter<double>).IsActive = false;

            // b002Lo has no title set here. Its title is set when the transmitter count changes,
            // to "Differential Pressure" for one transmitter or "(Lo)" for more.
            b002Hi.Title = "Differential Pressure (Hi)";
            b002Mid.Title = "Differential Pressure (Mid)";

            CalculateModuleMethod = CalculateModule;
        }

        
        
        #endregion
        #region Option Groups
        protected override void InitOptionGroups()
        {
            dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters", true);
            dpTransmitterOptionGroup.AddOption("1", true);
            dpTransmitterOptionGroup.AddOption("2", false);
            dpTransmitterOptionGroup.AddOption("3", false);
            dpTransmitterOptionGroup.PropertyChanged += DPTransmitterOptionChange;

            stationUncOptionGroup = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", true);
            stationUncOptionGroup.AddNamedOption("SingleStream", "Single stream", true);
            stationUncOptionGroup.AddNamedOption("ParallelStreams", "Parallel streams", false);
            stationUncOptionGroup.PropertyChanged += StationUncOptionChange;

            correlationCoeffOptionGroup = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Meter run correlation coefficients", false);
            correlationCoeffOptionGroup.AddNamedOption("Default", "Default", true);
            correlationCoeffOptionGroup.AddNamedOption("UserEntered", "User entered", false);
            correlationCoeffOptionGroup.PropertyChanged += CorrelationCoeffOptionChange;


            NMOptionGroup = AddOptionGroup(OptionGroupType.Radio, "NMx", "Number of parallel meters", false);
            NMOptionGroup.AddNamedOption("2", "2", true);
            // The meter counts offered run from 2 to 99, and each option's Id is the count as
            // text.
            for (int i = 3; i < 100; i++)
            {
                NMOptionGroup.AddNamedOption(i.ToString(), i.ToString(), false);
            }
            NMOptionGroup.PropertyChanged += NMOptionChange;
            base.InitOptionGroups();
        }

        private void NMOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// The blocks are removed first so they are never inserted twice. They are then reinserted
        /// from index 2, which keeps them after the first two entries of Blocks and in Lo, Mid, Hi
        /// order.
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
        }

       
        private void CorrelationCoeffOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The correlation uncertainty inputs on b303 are shown only for user-entered
            // coefficients. With the default coefficients they stay hidden.
            if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue)
            {
                IsActiveTrue();
            }
            else
            {
                IsActiveFalse();
            }
        }

        private void StationUncOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Parallel streams show the multiple meter content. The correlation inputs are
            // switched on only if user-entered coefficients are selected. A single stream always
            // switches them off, whatever the coefficient option is.
            if (stationUncOptionGroup.GetOption("ParallelStreams").BoolValue)
            {
                ShowMultipleMeterContent = true;
                b303.ShowMultipleMeterInReport = 1;
                if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue)
                {
                    IsActiveTrue();
                }
            }
            else
            {
                ShowMultipleMeterContent = false;
                b303.ShowMultipleMeterInReport = 0;
                IsActiveFalse();
            }

        }

        private void IsActiveFalse()
        {
            (b303.GetInput("UdisCoeff") as IParameter<double>).IsActive = false;
            (b303.GetInput("UorificeTD") as IParameter<double>).IsActive = false;
            (b303.GetInput("Udiameter") as IParameter<double>).IsActive = false;
            (b303.GetInput("Upressure") as IParameter<double>).IsActive = false;
            (b303.GetInput("Udensity") as IParameter<double>).IsActive = false;
            (b303.GetInput("Udrift") as IParameter<double>).IsActive = false;
            (b303.GetInput("Ucomp") as IParameter<double>).IsActive = false;
        }

        private void IsActiveTrue()
        {
            (b303.GetInput("UdisCoeff") as IParameter<double>).IsActive = true;
            (b303.GetInput("UorificeTD") as IParameter<double>).IsActive = true;
            (b303.GetInput("Udiameter") as IParameter<double>).IsActive = true;
            (b303.GetInput("Upressure") as IParameter<double>).IsActive = true;
            (b303.GetInput("Udensity") as IParameter<double>).IsActive = true;
            (b303.GetInput("Udrift") as IParameter<double>).IsActive = true;
            (b303.GetInput("Ucomp") as IParameter<double>).IsActive = true;
        }

        #endregion
        #region Inputs

        protected OptionGroup dpTransmitterOptionGroup;
        protected OptionGroup stationUncOptionGroup;
        protected OptionGroup correlationCoeffOptionGroup;
        private OptionGroup NMOptionGroup;
        protected override void InitInputs()
        {           
                        
            // The coverage factor is entered once here and passed only to b303. The per-block
            // coverage factors are hidden in the constructor.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 100, true, new UTPressureU(), PressureUUnits.inH2O_68);
            // The switch point is a fraction of full scale, so 95 means 0.95 of the span. It is
            // excluded from ranging.
            AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95, false, new UTFactor(), FactorUnits.PerCent);
            (GetInput("DP_Threshold") as IParameter<double>).IsRangable = false;
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);

            // Densitometer temperature and density are added after base.InitInputs so they follow
            // the inputs the base adds.
            base.InitInputs();
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 49, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected Input kfactor;
        protected Input diffPressureInput;
        protected Input temperatureInput;
        protected Input densitometerTempInput;
        protected Input densityInput;
        #endregion Inputs

        #region Constants
        protected override void InitConstants()
        {
        }
        #endregion

        #region Intermediates
        protected override void InitIntermediates()
        {

        }

        #endregion

        #region Outputs

        protected override void InitOutputs()
        {
            // All outputs come from b303. The MM set is grouped separately for the parallel-stream
            // report.
            var massFlow = AddOutput(b303.GetOutput("MassFlowRate"), true); 
            var stdFlow = AddOutput(b303.GetOutput("StdFlowRate"), true); 
            var massAbsUnc = AddOutput(b303.GetOutput("MassExpAbsUnc"), true); 
            var stdAbsUnc = AddOutput(b303.GetOutput("StdExpAbsUnc"), true);
            var massRelUnc = AddOutput(b303.GetOutput("MassExpRelUnc"), true); 
            var stdRelUnc = AddOutput(b303.GetOutput("StdExpRelUnc"), true);
            AddUncertaintyOutput("Mass flow", massFlow, massAbsUnc, massRelUnc); 
            AddUncertaintyOutput("Standard volume flow", stdFlow, stdAbsUnc, stdRelUnc); 

            var massFlowMM = AddOutput(b303.GetOutput("MassFlowRateMM"), true, "MultipleMeterOutputGroup");
            var stdFlowMM = AddOutput(b303.GetOutput("StdFlowRateMM"), true, "MultipleMeterOutputGroup");
            var massAbsUncMM = AddOutput(b303.GetOutput("MassExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            var stdAbsUncMM = AddOutput(b303.GetOutput("StdExpAbsUncMM"), true, "MultipleMeterOutputGroup");
            var massRelUncMM = AddOutput(b303.GetOutput("MassExpRelUncMM"), true, "MultipleMeterOutputGroup");
            var stdRelUncMM = AddOutput(b303.GetOutput("StdExpRelUncMM"), true, "MultipleMeterOutputGroup");
            AddUncertaintyMMOutput("Mass flow", massFlowMM, massAbsUncMM, massRelUncMM);
            AddUncertaintyMMOutput("Standard volume flow", stdFlowMM, stdAbsUncMM, stdRelUncMM);
        }

        #endregion Outputs

        #region Activations
        // caller.Activates(callee) explicit activation
        protected override void InitActivations()
        {
            base.InitActivations();

            // The switch point matters only when there is more than one transmitter, so only
            // options 2 and 3 activate it.
            dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Threshold"));
            dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Threshold"));
            // The meter count and the correlation choice apply only to parallel streams.
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("NMx"));
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("CorrelationCoeff"));  
        }

        #endregion

        #region Manual Inputs C# Convert
        protected void CalculateModule()
        {
            // The base calculation runs first so that the pressure values read below are already
            // current.
            base.CalculateModule();

            // b001 receives both absolute and gauge pressure along with the module's display unit.
            b001.GetInput("Pressure").Units = aps.Units;
            (b001.GetInput("Pressure") as IParameter<double>).Value = absolutePressureValue;

            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            (b001.GetInput("GaugePressure") as IParameter<double>).Value = gaugePressureValue;
            b001.pressureUnit.Units = pressureUnit.Units;

            // All three differential pressure blocks get the same differential and absolute
            // pressure, whether or not they are currently in Blocks. A later change to the
            // transmitter count therefore needs no re-feeding of inputs.
            b002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
            (b002Lo.GetInput("DiffPressure") as IParameter<double>).Value = (diffPressureInput as IParameter<double>).Value;
            b002Lo.GetInput("Pressure").Units = aps.Units;
            (b002Lo.GetInput("Pressure") as IParameter<double>).Value = absolutePressureValue;

            b002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
            (b002Mid.GetInput("DiffPressure") as IParameter<double>).Value = (diffPressureInput as IParameter<double>).Value;
            b002Mid.GetInput("Pressure").Units = aps.Units;
            (b002Mid.GetInput("Pressure") as IParameter<double>).Value = absolutePressureValue;

            b002Hi.GetInput("DiffPressure").Units = diffPressureInput.Units;
            (b002Hi.GetInput("DiffPressure") as IParameter<double>).Value = (diffPressureInput as IParameter<double>).Value;
            b002Hi.GetInput("Pressure").Units = aps.Units;
            (b002Hi.GetInput("Pressure") as IParameter<double>).Value = absolutePressureValue;

            b003.GetInput("Temperature").Units = temperatureInput.Units;
            (b003.GetInput("Temperature") as IParameter<double>).Value = (temperatureInput as IParameter<double>).Value;

            (b303.GetInput("KFactor") as IParameter<double>).Value = (kfactor as IParameter<double>).Value;


            b303.GetInput("DiffPressure").Units = diffPressureInput.Units;
            (b303.GetInput("DiffPressure") as IParameter<double>).Value = (diffPressureInput as IParameter<double>).Value;
            // Only one transmitter's expanded uncertainty ever reaches b303, chosen by the
            // transmitter count and the switch point. The others are computed but not combined.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                b303.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                (b303.GetInput("UDiffPress") as IParameter<double>).Value = (b002Lo.GetOutput("ExpAbsUnc") as IParameter<double>).Value;
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                // With two transmitters, the Lo transmitter is used while the differential
                // pressure is below the Lo span times the switch point. Otherwise the Hi
                // transmitter is used. For example, a Lo span of 100 inH2O and a threshold of 0.95
                // switch at 95 inH2O, so 94.9 uses Lo and 95 uses Hi.
                if ((double)diffPressureInput.InputUnit < (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
                {
                    b303.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    (b303.GetInput("UDiffPress") as IParameter<double>).Value = (b002Lo.GetOutput("ExpAbsUnc") as IParameter<double>).Value;
                }
                else
                {
                    b303.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    (b303.GetInput("UDiffPress") as IParameter<double>).Value = (b002Hi.GetOutput("ExpAbsUnc") as IParameter<double>).Value;
                }
            }
            else
            {
                // With three transmitters there are three bands. Below Lo span × threshold uses
                // Lo. From there up to and including Mid span × threshold uses Mid. Anything above
                // uses Hi. The bands only work out if the Mid span is larger than the Lo span.
                if ((double)diffPressureInput.InputUnit < (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
                {
                    b303.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    (b303.GetInput("UDiffPress") as IParameter<double>).Value = (b002Lo.GetOutput("ExpAbsUnc") as IParameter<double>).Value;
                }
                else if ((double)diffPressureInput.InputUnit >= (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit && (double)diffPressureInput.InputUnit <= (double)b002Mid.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
                {
                    b303.GetInput("UDiffPress").Units = b002Mid.GetOutput("ExpAbsUnc").Units;
                    (b303.GetInput("UDiffPress") as IParameter<double>).Value = (b002Mid.GetOutput("ExpAbsUnc") as IParameter<double>).Value;
                }
                else
                {
                    b303.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    (b303.GetInput("UDiffPress") as IParameter<double>).Value = (b002Hi.GetOutput("ExpAbsUnc") as IParameter<double>).Value;
                }
            }

            // b303 takes the process temperature together with b003's expanded uncertainty.
            b303.GetInput("Temperature").Units = temperatureInput.Units;
            (b303.GetInput("Temperature") as IParameter<double>).Value = (temperatureInput as IParameter<double>).Value;
            b303.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            (b303.GetInput("UTemp") as IParameter<double>).Value = (b003.GetOutput("ExpAbsUnc") as IParameter<double>).Value;

            // The meter count is read back from the selected option's Id.
            double num = 2.0;
            double.TryParse(NMOptionGroup.SelectedOption.Id, out num);
            (b303.GetInput("NM") as IParameter<double>).Value = num;

            (b303.GetOptionGroup("StationUnc").GetOption("SingleStream") as IParameter<object>).Value = GetOptionGroup("StationUnc").GetOption("SingleStream").BoolValue;
            (b303.GetOptionGroup("StationUnc").GetOption("ParallelStreams") as IParameter<object>).Value = GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue;

            (b303.GetOptionGroup("CorrelationCoeff").GetOption("Default") as IParameter<object>).Value = correlationCoeffOptionGroup.GetOption("Default").BoolValue;
            (b303.GetOptionGroup("CorrelationCoeff").GetOption("UserEntered") as IParameter<object>).Value = correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue;

        }
        #endregion Manual Inputs C# Convert
    }
}
