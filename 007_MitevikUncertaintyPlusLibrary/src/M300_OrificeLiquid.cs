/*
 * Computes orifice-plate liquid mass flow and standard volume flow, with their expanded
 * uncertainties, by wiring a fixed set of measurement blocks into one chain. The constructor
 * registers the blocks and switches off the block inputs that the module fills itself. The Init
 * overrides declare the module's inputs, a radio group choosing one, two or three DP transmitters,
 * the outputs taken from the flow block, and the inputs each option activates. CalculateModule
 * copies module inputs into the pressure, DP, temperature and density blocks, feeds their results
 * into the calculated-density block, and passes everything to the flow block along with one chosen
 * DP transmitter's uncertainty.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M300_OrificeLiquid : UncertaintyCalculation
    {
        public const string CalcTitle = "Orifice Plate Liquid Flow Rate";
        public const string UncertaintyCalcRef = "M300_Liquid";

        /// <summary>
        /// Module-level inputs created in InitInputs; CalculateModule copies their values and units
        /// into the blocks, which is why the blocks' own copies of these inputs are deactivated.
        /// </summary>
        Input pressureInput;
        Input diffPressureInput;
        Input temperatureInput;
        Input kfactor;

        Input densitometerPressureInput;
        Input densitometerTempInput;
        Input densityInput;

        /// <summary>
        /// Radio group selecting how many DP transmitters cover the range; the selection decides
        /// which DP blocks sit in Blocks and which transmitter's uncertainty reaches b303.
        /// </summary>
        OptionGroup dpTransmitterOptionGroup;

        B001 b001 = new B001();
        /// <summary>
        /// Three instances of the same DP block, one per transmitter span; only b002Lo is added to
        /// Blocks here, matching the default of one transmitter, and DPTransmitterOptionChange
        /// inserts the others.
        /// </summary>
        B002 b002Lo = new B002();
        B002 b002Mid = new B002();
        B002 b002Hi = new B002();
        B003 b003 = new B003();
        B012 b012 = new B012();
        B016 b016 = new B016();
        /// <summary>
        /// Protected, unlike the other blocks, so derived calculations can reach the flow block
        /// that supplies every output.
        /// </summary>
        protected B303 b303 = new B303();

        public M300_OrificeLiquid()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
                       
            // This order is the order of Blocks; the DP blocks are later removed and reinserted by
            // index, so changing the blocks added here shifts where they land.
            Blocks.Add(b001);
            Blocks.Add(b002Lo);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b016);
            Blocks.Add(b303);

            // Inputs turned off here are the ones CalculateModule overwrites from module-level
            // inputs, so they are not entered on each block separately.
            b001.GetInput("Pressure").IsActive = false;


            b002Lo.GetInput("Pressure").IsActive = false;
            b002Lo.GetInput("DiffPressure").IsActive = false;
            b002Lo.GetInput("Span").IsActive = false;
            // The span comes from DP_Lo, DP_Mid or DP_Hi, so the block's span input is turned off
            // and its span intermediate turned on instead.
            b002Lo.GetIntermediate("Span").IsActive = true;

            b002Mid.GetInput("Pressure").IsActive = false;
            b002Mid.GetInput("DiffPressure").IsActive = false;
            b002Mid.GetInput("Span").IsActive = false;
            b002Mid.GetIntermediate("Span").IsActive = true;

            b002Hi.GetInput("Pressure").IsActive = false;
            b002Hi.GetInput("DiffPressure").IsActive = false;
            b002Hi.GetInput("Span").IsActive = false;
            b002Hi.GetIntermediate("Span").IsActive = true;

            b003.GetInput("Temperature").IsActive = false;


            b012.GetInput("Dens").IsActive = false;

            b016.Title = "Calculated Density";

            b016.GetOptionGroup("FRT").GetOption("Mass").Value = true;


            // Densitometer pressure and temperature come from the module's Pd and Td inputs in
            // CalculateModule.
            b016.GetInput("Pd").IsActive = false;
            b016.GetInput("Td").IsActive = false;

            // Kfactor actively sets
            b001.GetInput("KFactor").IsActive = false;
            b002Lo.GetInput("KFactor").IsActive = false;
            b002Mid.GetInput("KFactor").IsActive = false;
            b002Hi.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b016.GetInput("KFactor").IsActive = false;
            b303.GetInput("KFactor").IsActive = false;

            // b002Lo's title is set only in DPTransmitterOptionChange, because it depends on
            // whether b002Lo is the sole transmitter.
            b002Hi.Title = "Differential Pressure (Hi)";
            b002Mid.Title = "Differential Pressure (Mid)";

            // Assigns CalculateModule as this module's calculate routine; the block wiring lives
            // entirely in that method.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
            // Option "1" is created selected, which matches the single b002Lo added in the
            // constructor.
            dpTransmitterOptionGroup = AddOptionGroup(OptionGroupType.Radio, "DP_Transmitters", "DP Transmitters", true);

            dpTransmitterOptionGroup.AddOption("1", true, true);
            dpTransmitterOptionGroup.AddOption("2", false, true);
            dpTransmitterOptionGroup.AddOption("3", false, true);

            // Any property change on the group triggers a rebuild; the handler removes all three
            // DP blocks before inserting, so repeated calls give the same result.
            dpTransmitterOptionGroup.PropertyChanged += DPTransmitterOptionChange;
        }

        /// <summary>
        /// Rebuilds the DP part of Blocks for the selected transmitter count, and renames b002Lo
        /// and the DP_Lo input so that a single transmitter is not labelled "Lo".
        /// </summary>
        void DPTransmitterOptionChange(object sender, PropertyChangedEventArgs e)
        {
            // Removing all three first means repeated calls never duplicate them, whatever was
            // selected before.
            Blocks.Remove(b002Lo);
            Blocks.Remove(b002Mid);
            Blocks.Remove(b002Hi);

            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                b002Lo.Title = "Differential Pressure";
                GetInput("DP_Lo").Name = "DP Transmitter Span";

                // Indices are counted after the removals, so the DP blocks go in after the first
                // two remaining blocks, in Lo, Mid, Hi order.
                Blocks.Insert(2, b002Lo);
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                b002Lo.Title = "Differential Pressure (Lo)";
                GetInput("DP_Lo").Name = "Low DP Transmitter Span";

                Blocks.Insert(2, b002Lo);
                // With two transmitters Mid is left out, so Hi takes index 3 directly after Lo.
                Blocks.Insert(3, b002Hi);
            }
            else
            {
                b002Lo.Title = "Differential Pressure (Lo)";
                GetInput("DP_Lo").Name = "Low DP Transmitter Span";

                Blocks.Insert(2, b002Lo);
                Blocks.Insert(3, b002Mid);
                Blocks.Insert(4, b002Hi);
            }
        }

        protected override void InitInputs()
        {
            // Coverage factor defaults to 2 and is copied into every block's KFactor in
            // CalculateModule.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            pressureInput = AddInput("Inputs", "Pressure", 60, true, new UTPressureU(), PressureUUnits.psia);
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 100, true, new UTPressureU(), PressureUUnits.inH2O);

            // Default spans rise from Lo to Hi (125, 250, 500 inH2O); the range selection in
            // CalculateModule scales the Lo and Mid spans by DP_Threshold and relies on Lo not
            // exceeding Mid.
            AddInput("Inputs", "DP_Lo", "DP Transmitter Span", 125, false, new UTPressureU(), PressureUUnits.inH2O);
            AddInput("Inputs", "DP_Mid", "Mid DP Transmitter Span", 250, false, new UTPressureU(), PressureUUnits.inH2O);
            AddInput("Inputs", "DP_Hi", "High DP Transmitter Span", 500, false, new UTPressureU(), PressureUUnits.inH2O);

            // Switch point as a percentage of span; it scales DP_Lo and DP_Mid when picking a
            // transmitter, while DP_Hi is used only as the Hi block's span.
            AddInput("Inputs", "DP_Threshold", "DP Transmitter Switch Point", 95, false, new UTFactor(), FactorUnits.PerCent);

            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);

            // Densitometer conditions default to 0 and are passed to b016 as entered, separately
            // from the line pressure and temperature.
            densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 0, true, new UTPressureU(), PressureUUnits.psia);
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 0, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            // Measured density goes through b012 first, so b016 receives b012's output value and
            // uncertainty rather than this input directly.
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitConstants()
        {

        }

        protected override void InitIntermediates()
        {

        }

        protected override void InitOutputs()
        {
            // Every module output is one of b303's outputs.
            Output massFlowOutput = AddOutput(b303.GetOutput("MassFlowRate"), true);
            Output stdFlowOutput = AddOutput(b303.GetOutput("StdFlowRate"), true);

            Output massAbsUnc = AddOutput(b303.GetOutput("MassExpAbsUnc"), true);
            Output stdAbsUnc = AddOutput(b303.GetOutput("StdExpAbsUnc"), true);
            Output massRelUnc = AddOutput(b303.GetOutput("MassExpRelUnc"), true);
            Output stdRelUnc = AddOutput(b303.GetOutput("StdExpRelUnc"), true);

            // Pairs each flow rate with its absolute and relative expanded uncertainty for the two
            // reported results.
            AddUncertaintyOutput("Mass flow", massFlowOutput, massAbsUnc, massRelUnc);
            AddUncertaintyOutput("Standard volume flow", stdFlowOutput, stdAbsUnc, stdRelUnc);
        }

        protected override void InitActivations()
        {
            // One transmitter needs only the Lo span; two add the Hi span and switch point; three
            // add the Mid span as well.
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
        /// Runs in a fixed order: it fills b001, the three b002 blocks, b003 and b012 from module
        /// inputs, then feeds their outputs into b016, then fills b303. The later steps read other
        /// blocks' outputs, so they use whatever those outputs hold when this runs.
        /// </summary>
        private void CalculateModule()
        {
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;

            // All three DP blocks are filled whatever the transmitter option, so switching options
            // needs no extra wiring; only the span source differs.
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
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;

            // Reads back the KFactor just written to b001 and b003, so these lines must stay after
            // those assignments; with the default k of 2, both become 2.
            b016.PressureKfactor = (double)b001.GetInput("KFactor").InputUnit;
            b016.TemperatureKfactor = (double)b003.GetInput("KFactor").InputUnit;
            // The measured-density coverage factor is fixed at 2 and does not follow the module's
            // KFactor.
            b016.MeasuredDensityKfactor = 2;

            b016.GetInput("KFactor").Value = kfactor.Value;
            b016.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b016.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;
            b016.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b016.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;

            b016.GetInput("Pd").Units = densitometerPressureInput.Units;
            b016.GetInput("Pd").Value = densitometerPressureInput.Value;
            b016.GetInput("Td").Units = densitometerTempInput.Units;
            b016.GetInput("Td").Value = densitometerTempInput.Value;
            // Lowercase "pd" is the densitometer density, distinct from "Pd", the densitometer
            // pressure.
            b016.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b016.GetInput("pd").Value = b012.GetOutput("Dens").Value;

            b016.GetInput("U_pressm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressm").Value = b001.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_Mden").Units = b012.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_Mden").Value = b012.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;

            // The densitometer pressure and temperature uncertainties reuse b001's and b003's
            // results, the same values used for the metering conditions.
            b016.GetInput("U_pressd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressd").Value = b001.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_tempd").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempd").Value = b003.GetOutput("ExpAbsUnc").Value;

            b303.GetInput("KFactor").Value = kfactor.Value;
            b303.GetInput("DiffPressure").Units = diffPressureInput.Units;
            b303.GetInput("DiffPressure").Value = diffPressureInput.Value;

            // Chooses which DP transmitter's expanded uncertainty b303 receives; the differential
            // pressure itself is always the measured value.
            if (dpTransmitterOptionGroup.GetOption("1").BoolValue)
            {
                b303.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                b303.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
            }
            else if (dpTransmitterOptionGroup.GetOption("2").BoolValue)
            {
                // Two transmitters: Lo applies while DP is below the Lo span times the threshold,
                // otherwise Hi applies. With a span of 125 and a threshold resolving to 0.95, the
                // switch point is 118.75, so 100 uses Lo and 120 uses Hi.
                if ((double)diffPressureInput.InputUnit < (double)GetInput("DP_Lo").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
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
            else
            {
                // Three transmitters: below Lo·threshold uses Lo, from there up to and including
                // Mid·threshold uses Mid, and above that uses Hi. With the defaults and a factor
                // of 0.95, the bands are under 118.75, 118.75 to 237.5, and over 237.5.
                if ((double)diffPressureInput.InputUnit < (double)GetInput("DP_Lo").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
                {
                    b303.GetInput("UDiffPress").Units = b002Lo.GetOutput("ExpAbsUnc").Units;
                    b303.GetInput("UDiffPress").Value = b002Lo.GetOutput("ExpAbsUnc").Value;
                }
                else if ((double)diffPressureInput.InputUnit >= (double)GetInput("DP_Lo").InputUnit * (double)GetInput("DP_Threshold").InputUnit && (double)diffPressureInput.InputUnit <= (double)GetInput("DP_Mid").InputUnit * (double)GetInput("DP_Threshold").InputUnit)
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
            b303.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b303.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

            // The flow block takes line density and its uncertainty from b016's calculation, not
            // from the raw Density input.
            b303.GetInput("Density").Value = b016.GetOutput("LineDen").Value;
            b303.GetInput("Density").Units = b016.GetOutput("LineDen").Units;
            b303.GetInput("UDensity").Value = b016.GetOutput("LineDenExpAbsUnc").Value;
            b303.GetInput("UDensity").Units = b016.GetOutput("LineDenExpAbsUnc").Units;

            // Standard density and its uncertainty feed the standard volume flow result.
            b303.GetInput("StdDensity").Value = b016.GetOutput("StdDen").Value;
            b303.GetInput("StdDensity").Units = b016.GetOutput("StdDen").Units;
            b303.GetInput("UStdDensity").Value = b016.GetOutput("StdDenExpAbsUnc").Value;
            b303.GetInput("UStdDensity").Units = b016.GetOutput("StdDenExpAbsUnc").Units;
        }
    }
}
