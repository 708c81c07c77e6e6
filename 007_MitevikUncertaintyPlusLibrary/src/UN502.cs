/*
 * Builds a cone-meter flow uncertainty module by chaining measurement blocks into a final flow
 * block (bl501). The module's outputs are bl501's mass and standard volume flow rates and their
 * uncertainties. Option groups choose one, two or three DP transmitters and single or parallel
 * streams, and the DP choice changes which b002 blocks are in Blocks. On each calculation,
 * CalculateModule runs the base calculation and then pushes module inputs and inherited pressure
 * values into every block. It feeds the pressure, temperature and density block outputs into b016
 * and ends with CalculateBl501, which picks one DP uncertainty and passes everything to bl501.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;

using System.ComponentModel;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN502 : BaseModule
    {
        #region Public properties
        public const string CalcTitle = "Liquid Cone Meter Uncertainty Module";
        public const string UncertaintyCalcRef = "UN-502";
        #endregion
        
        #region Inputs
        /// <summary>
        /// Module-level inputs; their values are copied into the blocks on every calculation, which
        /// is why the matching block inputs are deactivated in the constructor.
        /// </summary>
        private Input diffPressureInput, temperatureInput, kfactor, densitometerTempInput, densityInput;
        #endregion

        #region Option groups
        private OptionGroup dpTransmitterOptionGroup;
        private OptionGroup stationUncOptionGroup;
        private OptionGroup correlationCoeffOptionGroup;
        /// <summary>
        /// Parallel-meter count, offered as named options "2" to "99"; it is only activated while
        /// parallel streams are selected.
        /// </summary>
        private OptionGroup NMOptionGroup;
        #endregion

        #region Calculation blocks
        BL001 b001 = new BL001();
        /// <summary>
        /// Three instances of the same DP block cover the low, mid and high transmitter ranges; the
        /// active transmitter count decides which of them sit in Blocks.
        /// </summary>
        BL002 b002Lo = new BL002();
        BL002 b002Mid = new BL002();
        BL002 b002Hi = new BL002();
        BL003 b003 = new BL003();
        BL012 b012 = new BL012();
        BL016 b016 = new BL016();
        /// <summary>
        /// The final flow block, whose inputs are filled last, in CalculateBl501.
        /// </summary>
        BL502 bl501 = new BL502();
        #endregion

        /// <summary>
        /// Only b002Lo is registered at first, matching the default of one DP transmitter; b002Mid
        /// and b002Hi are registered only when DPTransmitterOptionChange selects two or three
        /// transmitters.
        /// </summary>
        public UN502()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b001);
            Blocks.Add(b002Lo);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b016);
            Blocks.Add(bl501);

            //Set input default status
            densitometerPressureInput.IsActive = true;

            //Deactivate inputs from blocks that are derived by block 501 (ie disable Block1's pressure input)
            b001.GetInput("Pressure").IsActive = false;

            //Remove Xcd scaling factor on output range for B002's diff pressure input 
            b002Lo.ExcludeActivation(b002Lo.GetInput("Pressure"));
            // The same deactivation is repeated on all three DP blocks, because any of them may
            // later be inserted into Blocks and all are fed the same module differential pressure.
            b002Lo.GetInput("DiffPressure").IsActive = false;
            b002Mid.ExcludeActivation(b002Mid.GetInput("Pressure"));
            b002Mid.GetInput("DiffPressure").IsActive = false;
            b002Hi.ExcludeActivation(b002Hi.GetInput("Pressure"));
            b002Hi.GetInput("DiffPressure").IsActive = false;

            // The KFactor inputs are switched off on each block; b016 and bl501 instead receive
            // the module's coverage factor in code.
            b003.GetInput("Temperature").IsActive = false;
            b001.GetInput("KFactor").IsActive = false;
            b002Lo.GetInput("KFactor").IsActive = false;
            b002Mid.GetInput("KFactor").IsActive = false;
            b002Hi.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;

            //Set block title
            b002Hi.Title = "Differential Pressure (Hi)";
            b002Mid.Title = "Differential Pressure (Mid)";

            // b012's density, temperature and pressure come from the module's density and
            // densitometer inputs in CalculateModule.
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;

            //Set block title
            b016.Title = "Calculated Density";
            // Selects the "Mass" option of b016's "FRT" group as a fixed setting.
            b016.GetOptionGroup("FRT").GetOption("Mass").Value = true;
            b016.GetInput("Pd").IsActive = false;
            b016.GetInput("Td").IsActive = false;
            b016.GetInput("KFactor").IsActive = false;

            // Registers CalculateModule as the module's calculation routine; it is private, so
            // this delegate is the route by which it runs.
            CalculateModuleMethod = CalculateModule;

            bl501.GetInput("Pressure").IsActive = false;
            bl501.GetInput("KFactor").IsActive = false;
        }
        protected override void InitOptionGroups()
        {
            // Option "1" is the default, and the three options map to the three branches in
            // DPTransmitterOptionChange and CalculateBl501.
            dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters", true);
            dpTransmitterOptionGroup.AddOption("1", true, true);
            dpTransmitterOptionGroup.AddOption("2", false, true);
            dpTransmitterOptionGroup.AddOption("3", false, true);
            dpTransmitterOptionGroup.PropertyChanged += DPTransmitterOptionChange;

            stationUncOptionGroup = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", true);
            stationUncOptionGroup.AddNamedOption("SingleStream", "Single stream", true, true);
            stationUncOptionGroup.AddNamedOption("ParallelStreams", "Parallel streams", false, true);
            stationUncOptionGroup.PropertyChanged += StationUncOptionChange;

            // Registered as not active; InitActivations links this group and NMx to the
            // ParallelStreams option.
            correlationCoeffOptionGroup = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Meter run correlation coefficients", false);
            correlationCoeffOptionGroup.AddNamedOption("Default", "Default", true, true);
            correlationCoeffOptionGroup.AddNamedOption("UserEntered", "User entered", false, true);
            correlationCoeffOptionGroup.PropertyChanged += CorrelationCoeffOptionChange;

            NMOptionGroup = AddOptionGroup(OptionGroupType.Radio, "NMx", "Number of parallel meters", false);
            NMOptionGroup.AddNamedOption("2", "2", true, true);
            // Adds options "3" to "99" after the default "2", giving 98 choices in all.
            for (int Nm = 3; Nm < 100; Nm++)
            {
                NMOptionGroup.AddNamedOption(Nm.ToString(), Nm.ToString(), false, true);
            }

            base.InitOptionGroups();
        }

        /// <summary>
        /// Rebuilds the DP part of Blocks on each change: all three DP blocks are removed first so
        /// that no instance is ever inserted twice. They are then reinserted from fixed index 2 in
        /// Lo, Mid, Hi order. For example, choosing "2" leaves b002Lo at index 2 and b002Hi at
        /// index 3, with no b002Mid.
        /// </summary>
        void DPTransmitterOptionChange(object sender, PropertyChangedEventArgs e)
        {
            Blocks.Remove(b002Lo);
            Blocks.Remove(b002Mid);
            Blocks.Remove(b002Hi);

            // If neither "1" nor "2" is set, the else branch treats the choice as three
            // transmitters.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                // One DP Transmitter (single output range)
                b002Lo.Title = "Differential Pressure";
                Blocks.Insert(2, b002Lo);
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                // Two DP Transmitters (dual output ranges)
                b002Lo.Title = "Differential Pressure (Lo)";
                Blocks.Insert(2, b002Lo);
                Blocks.Insert(3, b002Hi);
            }
            else
            {
                //Three DP Transmitters (dual output ranges)
                b002Lo.Title = "Differential Pressure (Lo)";
                Blocks.Insert(2, b002Lo);
                Blocks.Insert(3, b002Mid);
                Blocks.Insert(4, b002Hi);
            }
        }

        /// <summary>
        /// The "UserEntered" option switches to IsActiveTrue and any other state to IsActiveFalse.
        /// </summary>
        void CorrelationCoeffOptionChange(object sender, PropertyChangedEventArgs e)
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
        /// Parallel streams show the multi-meter content, but IsActiveTrue is called only if
        /// user-entered correlation coefficients are also selected. Single stream always hides that
        /// content and calls IsActiveFalse.
        /// </summary>
        void StationUncOptionChange(object sender, PropertyChangedEventArgs e)
        {
            if (stationUncOptionGroup.GetOption("ParallelStreams").BoolValue)
            {
                ShowMultipleMeterContent = true;
                if (correlationCoeffOptionGroup.GetOption("UserEntered").BoolValue)
                {
                    IsActiveTrue();
                }
            }
            else
            {
                ShowMultipleMeterContent = false;
                IsActiveFalse();
            }
        }

        private void IsActiveFalse()
        {
        }

        private void IsActiveTrue()
        {
        }

        protected override void InitInputs()
        {
            //Generic inputs
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);

            // Differential pressure defaults to 100 in inH2O_60 units, and DP_Threshold to 95 per
            // cent.
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 100.0, true, new UTPressureU(), PressureUUnits.inH2O_60);
            AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95.0, false, new UTFactor(), FactorUnits.PerCent);
            // The switch point is a fixed value and cannot be given a range.
            GetInput("DP_Threshold").IsRangable = false;

            temperatureInput = AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Fahrenheit);

            // Inputs added after this base call (Td and Density) are registered after whatever the
            // base class adds.
            base.InitInputs();

            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Fahrenheit);

            //Density-related inputs
            densityInput = AddInput("Inputs", "Density", 800.0, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// Every output is taken from bl501, so the module's results are whatever bl501 computes
        /// from the inputs set in CalculateBl501.
        /// </summary>
        protected override void InitOutputs()
        {
            Output opMassFlow = AddOutput(bl501.GetOutput("MassFlowRate"), true);
            Output opUMass = AddOutput(bl501.GetOutput("MassExpAbsUnc"), true);
            Output opURelMass = AddOutput(bl501.GetOutput("MassExpRelUnc"), true);

            Output opStdFlow = AddOutput(bl501.GetOutput("StdFlowRate"), true);
            Output opUStd = AddOutput(bl501.GetOutput("StdExpAbsUnc"), true);
            Output opURelStd = AddOutput(bl501.GetOutput("StdExpRelUnc"), true);

            // Flow rates and absolute uncertainties are shown per second (kg/s and m3/s); the
            // relative uncertainties keep bl501's units.
            opMassFlow.Units = MassPerTimeUnits.KgPers;
            opStdFlow.Units = StandardVolumePerTimeUnits.m3pers;
            opUMass.Units = MassPerTimeUnits.KgPers;
            opUStd.Units = StandardVolumePerTimeUnits.m3pers;

            // Pairs each flow output with its absolute and relative uncertainty to form the two
            // reported results.
            AddUncertaintyOutput("Mass flow", opMassFlow, opUMass, opURelMass);
            AddUncertaintyOutput("Standard volume flow", opStdFlow, opUStd, opURelStd);
        }

        protected override void InitActivations()
        {
            // The base activations are set up first; the DP threshold and parallel-stream links
            // are then added on top.
            base.InitActivations();

            // DP_Threshold matters only when there are two or three transmitters, because only
            // those branches compare the DP against a switch point.
            dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Threshold"));
            dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Threshold"));
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("NMx"));
            stationUncOptionGroup.GetOption("ParallelStreams").Activates(GetOptionGroup("CorrelationCoeff"));
        }

        private void CalculateModule()
        {
            // The inherited pressure values read below (absolutePressureValue, gaugePressureValue,
            // densitometerPressureValue) are read only after the base calculation has run.
            base.CalculateModule();

            /*********** RMD501 Inputs ***********/

            // Absolute Pressure
            b001.GetInput("Pressure").Units = aps.Units;
            // Each block input gets its units before its value, so the value is taken in those
            // units.
            b001.GetInput("Pressure").Value = absolutePressureValue;

            // Gauge Pressure
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;

            // Pressure Unit (used for Pd)
            b001.pressureUnit.Units = pressureUnit.Units;

            /*********** RMD502 Inputs ***********/

            // Differential Pressure
            b002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
            // All three DP blocks receive the same differential pressure and absolute pressure,
            // whichever of them are currently in Blocks.
            b002Lo.GetInput("DiffPressure").Value = diffPressureInput.Value;

            // Absolute pressure
            b002Lo.GetInput("Pressure").Units = aps.Units;
            b002Lo.GetInput("Pressure").Value = absolutePressureValue;

            // Differential Pressure
            b002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Mid.GetInput("DiffPressure").Value = diffPressureInput.Value;

            // Absolute pressure
            b002Mid.GetInput("Pressure").Units = aps.Units;
            b002Mid.GetInput("Pressure").Value = absolutePressureValue;

            // Differential Pressure
            b002Hi.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Hi.GetInput("DiffPressure").Value = diffPressureInput.Value;

            // Absolute pressure
            b002Hi.GetInput("Pressure").Units = aps.Units;
            b002Hi.GetInput("Pressure").Value = absolutePressureValue;


            /*********** RMD503 Inputs ***********/

            // Temperature
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            /*********** RMD512 Inputs ***********/
            b012.GetInput("Dens").Units = densityInput.Units;
            // b012 gets the entered density with the densitometer pressure and temperature.
            b012.GetInput("Dens").Value = densityInput.Value;

            b012.GetInput("Pressure").Units = densitometerPressureInput.Units;
            b012.GetInput("Pressure").Value = densitometerPressureValue;

            b012.GetInput("Temperature").Units = densitometerTempInput.Units;
            b012.GetInput("Temperature").Value = densitometerTempInput.Value;

            /*********** RMD516: Line Density and Standard Density Inputs ***********/
            b016.PressureKfactor = (double)b001.GetInput("KFactor").InputUnit;
            b016.TemperatureKfactor = (double)b003.GetInput("KFactor").InputUnit;
            b016.MeasuredDensityKfactor = 2;

            b016.GetInput("KFactor").Value = kfactor.Value;
            b016.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            // b016 reads b001, b003 and b012 results through their outputs: line pressure, line
            // temperature and corrected density with its uncertainty.
            b016.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;
            b016.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b016.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;
            b016.GetInput("Pd").Units = densitometerPressureInput.Units;
            b016.GetInput("Pd").Value = densitometerPressureValue;
            b016.GetInput("Td").Units = densitometerTempInput.Units;
            b016.GetInput("Td").Value = densitometerTempInput.Value;
            b016.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b016.GetInput("pd").Value = b012.GetOutput("Dens").Value;

            b016.GetInput("U_pressm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressm").Value = b001.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_Mden").Units = b012.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_Mden").Value = b012.GetOutput("ExpAbsUnc").Value;

            // U_tempm is assigned again from b003, with the same units and value as a few lines
            // above.
            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;

            // Densitometer pressure and temperature uncertainties reuse the line pressure (b001)
            // and line temperature (b003) uncertainties, since no separate densitometer blocks
            // exist.
            b016.GetInput("U_pressd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressd").Value = b001.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_tempd").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempd").Value = b003.GetOutput("ExpAbsUnc").Value;

            // bl501 is filled last because its density inputs come from b016's outputs.
            CalculateBl501();
        }

        /// <summary>
        /// Copies everything bl501 needs, choosing a single DP uncertainty from the active
        /// transmitter blocks according to where the differential pressure falls.
        /// </summary>
        private void CalculateBl501()
        {
            //Generic inputs
            bl501.GetInput("KFactor").Value = kfactor.Value;

            //block 501 calibration validation optiongroup needs to be set false, calibration value will always be false.
            bl501.GetOptionGroup("CalVal").IsActive = false;

            bl501.GetInput("AtmosphericPressure").Units = atmosphericPressureInput.Units;
            // The atmospheric pressure value is read from its own InputUnit in its currently
            // selected units.
            bl501.GetInput("AtmosphericPressure").Value = atmosphericPressureInput.InputUnit[atmosphericPressureInput.Units];

            /*********** Calculate RMD501 ***********/

            /******** Inputs (differential pressure, temperature, density)  ********/

            //Differential Pressure
            bl501.GetInput("DiffPressure").Units = diffPressureInput.Units;
            bl501.GetInput("DiffPressure").Value = diffPressureInput.Value;

            // With one transmitter, b002Lo's expanded uncertainty is always used.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                //There is only one DP transmitter
                bl501.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                bl501.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)//True when user has selected dual output range
            {
                // The switch point is Lo span times the threshold factor, both read as InputUnit.
                // For example, a Lo span of 200 and a factor of 0.5 give a switch point of 100, so
                // a DP of 100 is not below it and the Hi result is used.
                if ((double)diffPressureInput.InputUnit < (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
                {
                    bl501.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    bl501.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                    bl501.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    bl501.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }
            else
            {
                // Three bands: below Lo span times threshold uses Lo; from that point up to Mid
                // span times threshold, both ends inclusive, uses Mid; anything above uses Hi. For
                // example, spans 100 (Lo) and 300 (Mid) with a factor of 0.5 give bands below 50,
                // 50–150, and above 150.
                if ((double)diffPressureInput.InputUnit < (double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
                {
                    bl501.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    bl501.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else if (((double)diffPressureInput.InputUnit
                        >= ((double)b002Lo.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit))
                    && ((double)diffPressureInput.InputUnit
                        <= ((double)b002Mid.GetInput("Span").InputUnit * (double)GetInput("DP_Threshold").InputUnit)))
                {
                    bl501.GetInput("UDiffPress").Units = b002Mid.GetOutput("ExpAbsUnc").Units;
                    bl501.GetInput("UDiffPress").Value = b002Mid.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                    bl501.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                    bl501.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }

            //Temperature
            bl501.GetInput("Temperature").Units = temperatureInput.Units;
            // Temperature is passed as the entered value, while its uncertainty comes from b003.
            bl501.GetInput("Temperature").Value = temperatureInput.Value;

            bl501.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            bl501.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

            //Density
            bl501.GetInput("Density").Value = b016.GetOutput("LineDen").Value;
            bl501.GetInput("Density").Units = b016.GetOutput("LineDen").Units;

            bl501.GetInput("UDensity").Value = b016.GetOutput("LineDenExpAbsUnc").Value;
            bl501.GetInput("UDensity").Units = b016.GetOutput("LineDenExpAbsUnc").Units;

            //Standard density
            bl501.GetInput("StdDensity").Value = b016.GetOutput("StdDen").Value;
            bl501.GetInput("StdDensity").Units = b016.GetOutput("StdDen").Units;

            bl501.GetInput("UStdDensity").Value = b016.GetOutput("StdDenExpAbsUnc").Value;
            bl501.GetInput("UStdDensity").Units = b016.GetOutput("StdDenExpAbsUnc").Units;

            // The relative standard density uncertainty is passed alongside the absolute one.
            bl501.GetInput("URelativeStdDensity").Value = b016.GetOutput("StdDenExpRelUnc").Value;
            bl501.GetInput("URelativeStdDensity").Units = b016.GetOutput("StdDenExpRelUnc").Units;

            //Pressure
            bl501.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            bl501.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;

            bl501.GetInput("Pressure").Units = aps.Units;
            // bl501's pressure is the inherited absolute pressure, in aps units, the same value
            // given to b001 and the DP blocks.
            bl501.GetInput("Pressure").Value = absolutePressureValue;
        }
    }
}
