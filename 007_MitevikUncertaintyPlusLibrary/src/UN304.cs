/*
 * Builds the uncertainty calculation for a liquid orifice meter paired with a water cut meter by
 * chaining reusable calculation blocks. The constructor registers the blocks and switches off the
 * block inputs that this module supplies itself. An option group chooses one, two or three
 * differential pressure transmitter blocks and rebuilds the block list to match. CalculateModule
 * copies the module inputs into every block and picks the DP uncertainty from the transmitter
 * whose range covers the measured DP. It then passes BL303's mass flow and its uncertainty into
 * BL305, which splits the flow into net oil and water.
 */
using System;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN304 : BaseModule
    {
        public const string CalcTitle = "Liquid Orifice (Water cut meter)";
        public const string UncertaintyCalcRef = "UN-304";

        BL001 b001 = new BL001();
        /// <summary>
        /// Three instances of the same DP block act as the Lo, Mid and Hi transmitters. Only b002Lo
        /// is in Blocks at first; the other two enter through DPTransmitterOptionChange.
        /// </summary>
        BL002 b002Lo = new BL002();
        BL002 b002Mid = new BL002();
        BL002 b002Hi = new BL002();
        BL003 b003 = new BL003();
        BL012 b012 = new BL012();
        BL036 b036 = new BL036();
        BL303 b303 = new BL303();
        BL305 b305 = new BL305();

        /// <summary>
        /// Module-level inputs that CalculateModule fans out to the blocks, so one user entry
        /// drives several block inputs.
        /// </summary>
        Input diffPressureInput;
        Input temperatureInput;
        Input kfactor;
        Input densitometerTempInput;
        Input densityInput;
        Input waterCutInput;
        OptionGroup dpTransmitterOptionGroup;

        public UN304()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Only b002Lo is registered here, which matches the option group's default of one
            // transmitter.
            Blocks.Add(b001);
            Blocks.Add(b002Lo);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b036);
            Blocks.Add(b303);
            Blocks.Add(b305);

            // densitometerPressureInput is an inherited member and is switched on for this module.
            densitometerPressureInput.IsActive = true;
            // Every block input that CalculateModule overwrites is made inactive, including each
            // KFactor, so it is fed from the module rather than entered per block.
            b001.GetInput("Pressure").IsActive = false;
            // Each DP block's Pressure input is excluded from activation logic as well as being
            // fed from the module.
            b002Lo.ExcludeActivation(b002Lo.GetInput("Pressure"));
            b002Lo.GetInput("DiffPressure").IsActive = false;
            b002Mid.ExcludeActivation(b002Mid.GetInput("Pressure"));
            b002Mid.GetInput("DiffPressure").IsActive = false;
            b002Hi.ExcludeActivation(b002Hi.GetInput("Pressure"));
            b002Hi.GetInput("DiffPressure").IsActive = false;

            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;
            b036.GetInput("WC").IsActive = false;
            b305.GetInput("Pd").IsActive = false;
            b305.GetInput("Td").IsActive = false;
            b305.GetInput("Pm").IsActive = false;
            b305.GetInput("Tm").IsActive = false;
            b305.GetInput("pd").IsActive = false;
            b305.GetInput("qm").IsActive = false;
            b305.GetInput("WC").IsActive = false;
            b305.GetInput("U_Pd").IsActive = false;
            b305.GetInput("U_Td").IsActive = false;
            b305.GetInput("U_Pm").IsActive = false;
            b305.GetInput("U_Tm").IsActive = false;
            b305.GetInput("U_pd").IsActive = false;
            b305.GetInput("U_qm").IsActive = false;
            b305.GetInput("U_WC").IsActive = false;
            b001.GetInput("KFactor").IsActive = false;
            b002Lo.GetInput("KFactor").IsActive = false;
            b002Mid.GetInput("KFactor").IsActive = false;
            b002Hi.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b036.GetInput("KFactor").IsActive = false;
            b305.GetInput("KFactor").IsActive = false;
            // StdFlowRate from BL303 is switched off because the standard volume outputs are taken
            // from BL305 instead.
            b303.GetOutput("StdFlowRate").IsActive = false;
            b303.GetInput("KFactor").IsActive = false;

            b002Hi.Title = "Differential Pressure (Hi)";
            b002Mid.Title = "Differential Pressure (Mid)";

            // Hooks the private CalculateModule into the base class as the calculation to run.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
            // Radio group, so exactly one of "1", "2" or "3" is expected to be true. "1" starts
            // selected.
            dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters", true);
            dpTransmitterOptionGroup.AddOption("1", true, true);
            dpTransmitterOptionGroup.AddOption("2", false, true);
            dpTransmitterOptionGroup.AddOption("3", false, true);
            // Any property change on the group rebuilds the DP blocks in Blocks.
            dpTransmitterOptionGroup.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.DPTransmitterOptionChange);
            base.InitOptionGroups();
        }

        /// <summary>
        /// Removes all three DP blocks first, so repeated changes never leave a block listed twice.
        /// It then inserts the blocks for the chosen count from index 2 onward in Lo, Mid, Hi
        /// order.
        /// </summary>
        private void DPTransmitterOptionChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Blocks.Remove(b002Lo);
            Blocks.Remove(b002Mid);
            Blocks.Remove(b002Hi);

            //Insert block B002 into collections depend on active OptionGroups;
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                // With a single transmitter the Lo block drops its "(Lo)" suffix, and the suffix
                // is restored when two or three are chosen.
                b002Lo.Title = "Differential Pressure";
                Blocks.Insert(2, b002Lo);
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                b002Lo.Title = "Differential Pressure (Lo)";
                Blocks.Insert(2, b002Lo);
                // The two-transmitter layout uses Lo and Hi and skips Mid, which matches the
                // two-way split in CalculateModule.
                Blocks.Insert(3, b002Hi);
            }
            else
            {
                b002Lo.Title = "Differential Pressure (Lo)";
                Blocks.Insert(2, b002Lo);
                Blocks.Insert(3, b002Mid);
                Blocks.Insert(4, b002Hi);
            }
            // Signals that Blocks changed, so anything bound to the block list refreshes.
            OnPropertyChanged("Blocks");
        }

        protected override void InitInputs()
        {
            // Coverage factor, default 2, copied into every block's KFactor on each calculation.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 100, true, new UTPressureU(), PressureUUnits.psia);
            // Switch point as a percentage of a transmitter's span. It is only used when two or
            // three transmitters are selected.
            AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95, false, new UTFactor(), FactorUnits.PerCent);
            GetInput("DP_Threshold").IsRangable = false;
            temperatureInput = this.AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            // base.InitInputs runs between Temperature and Td, so inputs added by the base come
            // after Temperature and before the densitometer inputs.
            base.InitInputs();
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.lbperft3);
            waterCutInput = AddInput("Inputs", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Intentionally empty overrides: this module declares no constants or intermediates of its
        /// own.
        /// </summary>
        protected override void InitConstants()
        {

        }

        protected override void InitIntermediates()
        {

        }

        protected override void InitOutputs()
        {
            // All published outputs come from BL303 (gross mass) and BL305 (net oil and water),
            // each as a value, absolute and relative uncertainty triple.
            Output qm = AddOutput(b303.GetOutput("MassFlowRate"), true);
            Output qmAbsUnc = AddOutput(b303.GetOutput("MassExpAbsUnc"), true);
            Output qmRelUnc = AddOutput(b303.GetOutput("MassExpRelUnc"), true);
            Output qo = AddOutput(b305.GetOutput("MassNetOilFlowRate"), true);
            Output qoAbsUnc = AddOutput(b305.GetOutput("MassNetOilExpAbsUnc"), true);
            Output qoRelUnc = AddOutput(b305.GetOutput("MassNetOilExpRelUnc"), true);
            Output qw = AddOutput(b305.GetOutput("MassWaterFlowRate"), true);
            Output qwAbsUnc = AddOutput(b305.GetOutput("MassWaterExpAbsUnc"), true);
            Output qwRelUnc = AddOutput(b305.GetOutput("MassWaterExpRelUnc"), true);
            Output s_qo = AddOutput(b305.GetOutput("StdNetOilFlowRate"), true);
            Output s_qoAbsUnc = AddOutput(b305.GetOutput("StdNetOilExpAbsUnc"), true);
            Output s_qoRelUnc = AddOutput(b305.GetOutput("StdNetOilExpRelUnc"), true);
            Output s_qw = AddOutput(b305.GetOutput("StdWaterFlowRate"), true);
            Output s_qwAbsUnc = AddOutput(b305.GetOutput("StdWaterExpAbsUnc"), true);
            Output s_qwRelUnc = AddOutput(b305.GetOutput("StdWaterExpRelUnc"), true);

            // Each call groups a value with its absolute and relative uncertainty under one
            // display label.
            AddUncertaintyOutput("Gross mass flow rate", qm, qmAbsUnc, qmRelUnc);
            AddUncertaintyOutput("Mass flow rate (Net Oil)", qo, qoAbsUnc, qoRelUnc);
            AddUncertaintyOutput("Mass flow rate (Water)", qw, qwAbsUnc, qwRelUnc);
            AddUncertaintyOutput("Standard volume flow rate (Net Oil)", s_qo, s_qoAbsUnc, s_qoRelUnc);
            AddUncertaintyOutput("Standard volume flow rate (Water)", s_qw, s_qwAbsUnc, s_qwRelUnc);
        }

        protected override void InitActivations()
        {
            // Base activations run first. DP_Threshold is then tied to options "2" and "3" only,
            // since a single transmitter has no switch point.
            base.InitActivations();
            dpTransmitterOptionGroup.GetOption("2").Activates(GetInput("DP_Threshold"));
            dpTransmitterOptionGroup.GetOption("3").Activates(GetInput("DP_Threshold"));
        }

        /// <summary>
        /// Copies module inputs into the blocks in dependency order. BL303 reads BL002, BL003 and
        /// BL012 outputs, and BL305 reads outputs of BL001, BL003, BL012, BL036 and BL303. Moving
        /// the BL305 section above BL303 would feed it stale flow values.
        /// </summary>
        private void CalculateModule()
        {
            // Runs before any block wiring. absolutePressureValue, gaugePressureValue,
            // densitometerPressureValue, aps and pressureUnit used below are inherited members.
            base.CalculateModule();

            //BL001
            b001.GetInput("KFactor").Value = kfactor.Value;
            // b001's Pressure input takes the absolute pressure value in the units of aps, while
            // GaugePressure keeps the gauge input's units.
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            b001.pressureUnit.Units = pressureUnit.Units;

            //BL002
            b002Lo.GetInput("KFactor").Value = kfactor.Value;
            b002Lo.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Lo.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Lo.GetInput("Pressure").Units = aps.Units;
            b002Lo.GetInput("Pressure").Value = absolutePressureValue;

            // Mid and Hi blocks are fed on every run, even when they are not currently in Blocks.
            b002Mid.GetInput("KFactor").Value = kfactor.Value;
            b002Mid.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b002Mid.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Mid.GetInput("Pressure").Units = aps.Units;
            b002Mid.GetInput("Pressure").Value = absolutePressureValue;

            b002Hi.GetInput("KFactor").Value = kfactor.Value;
            b002Hi.GetInput("DiffPressure").Units =                diffPressureInput.Units;
            b002Hi.GetInput("DiffPressure").Value = diffPressureInput.Value;
            b002Hi.GetInput("Pressure").Units = aps.Units;
            b002Hi.GetInput("Pressure").Value = absolutePressureValue;

            //BL003
            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            //BL012
            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;
            b012.GetInput("Pressure").Units = densitometerPressureInput.Units;
            b012.GetInput("Pressure").Value = densitometerPressureValue;
            b012.GetInput("Temperature").Units = densitometerTempInput.Units;
            b012.GetInput("Temperature").Value = densitometerTempInput.Value;

            //BL036
            b036.GetInput("KFactor").Value = kfactor.Value;
            b036.GetInput("WC").Value = waterCutInput.Value;
            b036.GetInput("WC").Units = waterCutInput.Units;

            //BL303
            b303.GetInput("KFactor").Value = kfactor.Value;
            b303.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b303.GetInput("DiffPressure").Value = diffPressureInput.Value;
            // Chooses which DP block's expanded absolute uncertainty becomes BL303's UDiffPress,
            // based on how many transmitters are selected.
            if(dpTransmitterOptionGroup.GetOption("1").BoolValue) //Direct Connection
            {
                b303.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                b303.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
            }
            else if(dpTransmitterOptionGroup.GetOption("2").BoolValue) //DP Transmitter Lo Hi
            {
                // Switch point is Lo span times DP_Threshold. For example, if that product is 95
                // in the DP units, a DP of 90 uses the Lo transmitter. A DP of 95 or more uses Hi.
                if(diffPressureInput.InputUnit < b002Lo.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit)
                {
                   b303.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                   b303.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                   b303.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                   b303.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }
            else //DP Transmitter Lo Mid Hi
            {
                // Three-way split on the same Lo switch point. Below Lo span times threshold uses
                // Lo. From there up to and including Mid span times threshold uses Mid. Anything
                // higher uses Hi.
                if (diffPressureInput.InputUnit < b002Lo.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit)
                {
                   b303.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                   b303.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else if(diffPressureInput.InputUnit >= b002Lo.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit && diffPressureInput.InputUnit <= b002Mid.GetInput("Span").InputUnit * GetInput("DP_Threshold").InputUnit)
                {
                   b303.GetInput("UDiffPress").Units = b002Mid.GetOutput("ExpAbsUnc").Units;
                   b303.GetInput("UDiffPress").Value = b002Mid.GetOutput("ExpAbsUnc").Value;
                }
                else
                {
                   b303.GetInput("UDiffPress").Units = b002Hi.GetOutput("ExpAbsUnc").Units;
                   b303.GetInput("UDiffPress").Value = b002Hi.GetOutput("ExpAbsUnc").Value;
                }
            }
            b303.GetInput("Temperature").Units = temperatureInput.Units;
            b303.GetInput("Temperature").Value = temperatureInput.Value;
            // Temperature and density uncertainties reach BL303 as the expanded absolute
            // uncertainties from BL003 and BL012.
            b303.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b303.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            b303.GetInput("Density").Value = densityInput.Value;
            b303.GetInput("Density").Units = densityInput.Units;
            b303.GetInput("UDensity").Value = b012.GetOutput("ExpAbsUnc").Value;
            b303.GetInput("UDensity").Units = b012.GetOutput("ExpAbsUnc").Units;

            // On the first run, BL305 ignores property changes while its inputs are filled.
            if(firstTime) b305.IgnorePropertyChanges = true;
            //BL305
            b305.GetInput("KFactor").Value = kfactor.Value;
            b305.GetInput("Pd").Units = densitometerPressureInput.Units;
            b305.GetInput("Pd").Value = densitometerPressureValue;
            b305.GetInput("Td").Units = densitometerTempInput.Units;
            b305.GetInput("Td").Value = densitometerTempInput.Value;
            // The meter pressure Pm and densitometer pressure Pd come from different inputs. U_Pd
            // and U_Pm both take BL001's uncertainty, and U_Td and U_Tm both take BL003's.
            b305.GetInput("Pm").Value = absolutePressureValue;
            b305.GetInput("Pm").Units = aps.Units;
            b305.GetInput("Tm").Value = temperatureInput.Value;
            b305.GetInput("Tm").Units = temperatureInput.Units;
            b305.GetInput("pd").Value = densityInput.Value;
            b305.GetInput("pd").Units = densityInput.Units;
            // BL305's qm input is BL303's just-computed mass flow, and U_qm is BL303's mass
            // expanded absolute uncertainty.
            b305.GetInput("qm").Value = b303.GetOutput("MassFlowRate").Value;
            b305.GetInput("qm").Units = b303.GetOutput("MassFlowRate").Units;
            b305.GetInput("WC").Value = waterCutInput.Value;
            b305.GetInput("WC").Units = waterCutInput.Units;
            b305.GetInput("U_Pd").Value = b001.GetOutput("ExpAbsUnc").Value;
            b305.GetInput("U_Pd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b305.GetInput("U_Td").Value = b003.GetOutput("ExpAbsUnc").Value;
            b305.GetInput("U_Td").Units = b003.GetOutput("ExpAbsUnc").Units;
            b305.GetInput("U_Pm").Value = b001.GetOutput("ExpAbsUnc").Value;
            b305.GetInput("U_Pm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b305.GetInput("U_Tm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b305.GetInput("U_Tm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b305.GetInput("U_pd").Value = b012.GetOutput("ExpAbsUnc").Value;
            b305.GetInput("U_pd").Units = b012.GetOutput("ExpAbsUnc").Units;
            b305.GetInput("U_qm").Value = b303.GetOutput("MassExpAbsUnc").Value;
            b305.GetInput("U_qm").Units = b303.GetOutput("MassExpAbsUnc").Units;
            b305.GetInput("U_WC").Value = b036.GetOutput("ExpAbsUnc").Value;
            // The flag is cleared before the U_WC units are set, so on the first run that last
            // assignment is the only one BL305 handles as a property change. On later runs every
            // assignment is handled.
            if (firstTime)
            {
                b305.IgnorePropertyChanges = false;
                firstTime = false;
            }
            b305.GetInput("U_WC").Units = b036.GetOutput("ExpAbsUnc").Units;
        }
    }
}
