using System;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    public partial class BL001 : UncertaintyCalculation
    {
        /// <summary>
        /// Defines every user input. Each starts inactive; which ones show depends on the
        /// activations set up in InitActivations.
        /// </summary>
        protected override void InitInputs()
        {
            // Generic Inputs
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2d, false, new UTScalar(), ScalarUnits.Scalar);

            // Uses CalcTitle as its id so the matching intermediate and outputs below can share
            // the same key.
            pressureInput = AddInput("Inputs", CalcTitle, "Absolute pressure", 50d,
                false, new UTPressureU(), PressureUUnits.bar);

            // Gauge pressure is held in a BAR_A unit type like the absolute input, so conversions
            // treat it the same way.
            gaugePressureInput = AddInput("Inputs", "GaugePressure", "Gauge pressure", 60d,
                false, new UTPressureU(), PressureUUnits.bar);

            pressureUnit = AddInput("Inputs", "PressureUnit", 0.0, false, new UTPressureU(), PressureUUnits.bar);

            // Span and LRV carry a message callback that is re-evaluated against the current
            // pressure to produce a range warning.
            AddInput("Inputs", "Inputs", "Span", "Span", 100d,
                false, new UTPressureU(), PressureUUnits.bar, SpanMessage);

            AddInput("Inputs", "Inputs", "LRV", "Lower range value", 0d, false, new UTPressureU(), 
                PressureUUnits.bar, LRVMessage);

            AddInput("Inputs", "VoltDiff", "Voltage difference", 5d, false, new UTVoltage(), VoltageUnits.V);

            AddInput("Inputs", "TempDiff", "ΔT ambient", 10d, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Fahrenheit);

            // These percentage inputs show a unit note saying whether the percent is of reading or
            // of span, and their warnings are only informational.
            AddInput("Inputs", "Inputs", "RefUnc", "Calibration uncertainty", 0.1, false,
                new UTFactor(), FactorUnits.PerCent, () => "(of reading)").WarningSeverity = WarningSeverity.Information ;

            AddInput("Inputs", "Inputs", "CalTol", "Calibration tolerance", 0.25, false,
                new UTFactor(), FactorUnits.PerCent, () => "(of span)").WarningSeverity = WarningSeverity.Information;

            AddInput("Inputs", "CalInt", "Calibration interval", 12, false, new UTInterval(), 
                IntervalUnits.Month);

            AddInput("Inputs", "Inputs", "Urestol", "Detector resistor tolerance", 0.01, false,
                new UTFactor(), FactorUnits.PerCent, () => "(of reading)").WarningSeverity = WarningSeverity.Information;

            AddInput("Inputs", "Inputs", "Uadcres", "ADC resolution", 0.05, false,
                new UTFactor(), FactorUnits.PerCent, () => "(of span)").WarningSeverity = WarningSeverity.Information;

            // Only used for gauge measurements; see the gauge activation below.
            AddInput("Inputs", "Upambient", "Ambient pressure uncertainty", 0.02, false,
                new UTPressureU(), PressureUUnits.bar);

            //User expanded uncertainty Item
            AddInput("Inputs", "UPress", "Expanded uncertainty in pressure (k = 2)", 1.0, false,
                new UTPressureU(), PressureUUnits.bar);


            // Transmitter data for unspecified manufacturer
            AddInput("Transmitter", "P_URL", "Upper range limit", 320.0, false,
                new UTPressureU(), PressureUUnits.bar);

            // These five inputs stand in for the datasheet row when no listed manufacturer is
            // selected; they are only activated by the unspecified option.
            AddInput("Transmitter", "Ref_Acc_hi_span", "Reference accuracy (% Span)", 0.1, false,
                new UTFactor(), FactorUnits.PerCent);

            AddInput("Transmitter", "Drift", "Drift (% URL/year)", 0.1, false,
                new UTFactor(), FactorUnits.PerCent);

            AddInput("Transmitter", "Volt_eff", "Voltage effect (% span/V)", 0.005, false,
                new UTFactor(), FactorUnits.PerCent);

            AddInput("Transmitter", "Amb_temp_eff_span", "Ambient temperature effect (% span/°C)", 0.14, false,
                new UTFactor(), FactorUnits.PerCent);

            // Separate from the general KFactor input; this one describes the confidence of the
            // entered transmitter data.
            AddInput("Transmitter", "Conf", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);

        }

        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Pressure intermediates echo the chosen pressure so the URL warning can be shown next to
        /// whichever one is active.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Calculation Parameters", "Calculation Parameters", CalcTitle, "Pressure (Absolute)",
                () => (double)pressureInput.InputUnit, false, new UTPressureU(), PressureUUnits.bar, URLMessage);

            AddIntermediate("Calculation Parameters", "Calculation Parameters", "GaugePressure", "Pressure (Gauge)",
                () => (double)gaugePressureInput.InputUnit, false, new UTPressureU(), PressureUUnits.bar, URLMessage);


            // URL for the selected manufacturer model comes from column 0 of AlteredRow(), which
            // the outputs show in bar. The factor 100000 is applied before the value is handed
            // over as BAR_A, so the range check in URLMessage depends on this scaling matching
            // what AlteredRow returns.
            AddIntermediate("Calculation Parameters", "URL", "Upper range limit", () => AlteredRow()[0] * 100000, false,
                new UTPressureU(), PressureUUnits.bar);

        }

        protected override void InitOutputs()
        {


            // Outputs 0 to 11 show the raw datasheet row for the selected model in table order.
            // The output id is the column index, so the ids, labels and AlteredRow() indices must
            // stay in step.
            AddOutput("Transmitter Data", "0", "URL (bar)", () => AlteredRow()[0], false,
                new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "1", "Ref Acc high span (% span)", () => AlteredRow()[1], false,
                new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "2", "Ref Acc change span (URL: span)", () => AlteredRow()[2], false,
                new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "3", "Ref Acc low span (% span)", () => AlteredRow()[3], false,
                new UTScalar(), ScalarUnits.Scalar);

            // Drift here is stated over 60 months, unlike the Drift input for an unspecified
            // manufacturer, which is per year.
            AddOutput("Transmitter Data", "4", "Drift (60 months) (% URL)", () => AlteredRow()[4], false,
                new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "5", "Voltage effect /V (% span)", () => AlteredRow()[5], false,
                new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "6", "Amb temp effect /28C (% URL)", () => AlteredRow()[6], false,
                new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "7", "Amb temp effect /28C (% span)", () => AlteredRow()[7], false,
                new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "8", "Amb temp change span (URL: span)", () => AlteredRow()[8], false,
                new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "9", "Amb temp effect /28C (% URL)", () => AlteredRow()[9], false,
                new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "10", "Amb temp effect /28C (% span)", () => AlteredRow()[10], false,
                new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "11", "Confidence level (k)", () => AlteredRow()[11], false,
                new UTScalar(), ScalarUnits.Scalar);


            // One output set per calculated value: the pressure itself plus standard, expanded and
            // relative expanded uncertainties. All three uncertainties read different positions of
            // the same CalculateOutputs() array: 2 standard, 0 expanded absolute, 1 expanded
            // relative.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                // Calculated Pressure Value
                Value = AddOutput("Outputs", CalcTitle, CalcTitle,
                () => (double)pressureInput.InputUnit, true, new UTPressureU(), PressureUUnits.bar),

                //Standard Absolute Uncertainty
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsUnc",
                "Standard absolute uncertainty", () => CalculateOutputs()[2], true, new UTPressureU(), PressureUUnits.bar),

                //Expanded Absolute Uncertainty

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsUnc",
                CalcTitle, () => CalculateOutputs()[0], true, new UTPressureU(), PressureUUnits.bar),

                //Expanded Relative Uncertainty
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelUnc",
                CalcTitle,
                () => CalculateOutputs()[1], true, new UTFactor(), FactorUnits.PerCent)
            });

        }


        /// <summary>
        /// Wires options to the items they reveal. Selecting "Calculated" shows the whole
        /// calculated path, while "User" shows only the direct expanded uncertainty input.
        /// </summary>
        protected override void InitActivations()
        {
            // The Calculated option gates the type, signal and manufacturer groups, so none of the
            // nested manufacturer or model activations show unless it is selected.
            var userOption = GetOptionGroup("Uncertainty").GetOption("Calculated");

            //Activate functionality of specific options
            userOption.Activates(GetOptionGroup("Type")); //Activation group - Type
            userOption.Activates(GetOptionGroup("Signal")); //Activation group - signal
            userOption.Activates(ManufacturerOptions); //Activation group - Manufacturer Options
            userOption.Activates(GetInput("Span")); //Activation group - Span
            userOption.Activates(GetInput("LRV")); //Activation group - LRV
            userOption.Activates(GetInput("VoltDiff")); //Activation group - Voltage Diff
            userOption.Activates(GetInput("TempDiff")); //Activation group - Temp diff
            userOption.Activates(GetInput("RefUnc")); //Activation group - Reference uncertainty
            userOption.Activates(GetInput("CalTol")); //Activation group - Cal Tol
            userOption.Activates(GetInput("CalInt")); //Activation group - Cal Int


            //User entered uncertainty
            GetOptionGroup("Uncertainty").GetOption("User").Activates(GetInput("UPress"));

            //Activate Analogue
            analogueOption.Activates(GetInput("Urestol")); //Activate Urestol input field
            // Resistor tolerance and ADC resolution apply only to the analogue signal option.
            analogueOption.Activates(GetInput("Uadcres")); //Activate Uadcres input field

            // Absolute and Gauge - Types
            absoluteOption.Activates(GetIntermediate(CalcTitle)); //Activates absolute pressure intermediate

            // Gauge measurement adds the ambient pressure uncertainty, since gauge pressure
            // depends on ambient pressure.
            gaugeOption.Activates(GetInput("Upambient")); //Activates ambient pressure uncertainty input
            gaugeOption.Activates(GetIntermediate("GaugePressure")); //Activates gauge pressure intermediate

            //Rosemount
            RosemountOption.Activates(RosemountModels); //Activation group - RosemountModels
            // Every listed manufacturer activates the URL intermediate; each one needs this line
            // for the URL warning to have a value.
            RosemountOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL

            // Each model in turn activates its own range group, so the datasheet row depends on
            // manufacturer, model and range together.
            Rosemount_3051CA.Activates(Rosemount_3051CARanges); //Activation group - 3051CA

            Rosemount_3051CG.Activates(Rosemount_3051CGRanges); //Activation group - 3051CG

            Rosemount_3051T.Activates(Rosemount_3051TRanges); //Activation group - 3051T

            Rosemount_3051H.Activates(Rosemount_3051HRanges); //Activation group - 3051H

            Rosemount_3051SCG.Activates(Rosemount_3051SCGRanges); //Activation group - 3051SCG


            Rosemount_3051ST.Activates(Rosemount_3051STRanges); //Activation group - 3051ST


            Rosemount_1151Smart.Activates(Rosemount_1151SmartRanges); //Activation group - 1151Smart


            Rosemount_1151Ana.Activates(Rosemount_1151AnaRanges); //Activation group - 1151Ana

            Rosemount_2088.Activates(Rosemount_2088Ranges); //Activation group - 2088

            Rosemount_2090P.Activates(Rosemount_2090Ranges); //Activation group - 2090P

            Rosemount_3095M.Activates(Rosemount_3095MRanges); //Activation group - 3095M

            Rosemount_DVS205.Activates(Rosemount_DVS205Ranges); //Activation group - DVS205


            Rosemount_2051CG.Activates(Rosemount_2051CGRanges); //Activation group - 2051CG


            Rosemount_2051T.Activates(Rosemount_2051TRanges); //Activation group - 2051T

            // Yokogawa
            YokogawaOption.Activates(YokogawaModels); //Activation group - YokogawaModels
            YokogawaOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL


            Yokogawa_EJA310A.Activates(Yokogawa_EJA310ARanges); //Activation group - EJA310A

            Yokogawa_EJA430A.Activates(Yokogawa_EJA430ARanges); //Activation group - EJA430A

            Yokogawa_EJA440A.Activates(Yokogawa_EJA440ARanges); //Activation group - EJA440A

            Yokogawa_EJX430A.Activates(Yokogawa_EJX430ARanges); //Activation group - EJX430A

            Yokogawa_EJX440A.Activates(Yokogawa_EJX440ARanges); //Activation group - EJX440A


            Yokogawa_EJX510A.Activates(Yokogawa_EJX510ARanges); //Activation group - EJX510A


            Yokogawa_EJX530A.Activates(Yokogawa_EJX530ARanges); //Activation group - EJX530A

            Yokogawa_EJX610A.Activates(Yokogawa_EJX610ARanges); //Activation group - EJX610A

            Yokogawa_EJX630A.Activates(Yokogawa_EJX630ARanges); //Activation group - EJX630A


            Yokogawa_EJX910A.Activates(Yokogawa_EJX910ARanges); //Activation group - EJX910A

            Yokogawa_EJX930A.Activates(Yokogawa_EJX930ARanges); //Activation group - EJX930A

            Yokogawa_EJA430E.Activates(Yokogawa_EJA430ERanges); //Activation group - EJA430E

            Yokogawa_EJA510E.Activates(Yokogawa_EJA510ERanges); //Activation group - EJA510E

            Yokogawa_EJA530E.Activates(Yokogawa_EJA530ERanges); //Activation group - EJA530E

            Yokogawa_EJX310A.Activates(Yokogawa_EJX310ARanges); //Activation group - EJX310A



            // Honeywell
            HoneywellOption.Activates(HoneywellModels); //Activation group - HoneywellModels
            HoneywellOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL
            Honeywell_ST2000.Activates(Honeywell_ST2000Ranges); //Activation group - ST2000
            Honeywell_ST3000100.Activates(Honeywell_ST3000100Ranges); //Activation group - ST3000100
            Honeywell_ST3000100HT.Activates(Honeywell_ST3000100HTRanges); //Activation group - ST3000100HT
            Honeywell_ST3000900.Activates(Honeywell_ST3000900Ranges); //Activation group - ST3000900


            // ABB
            ABBOption.Activates(ABBModels); //Activation group - ABBModels
            ABBOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL
            ABB_2010TC.Activates(ABB_2010TCRanges); //Activation group - 2010TC

            ABB_26000T265.Activates(ABB_26000T265Ranges); //Activation group - 26000T265

            ABB_2600T264GS.Activates(ABB_2600T264GSRanges); //Activation group - 2600T264GS

            ABB_2600T264PF.Activates(ABB_2600T264PFRanges); //Activation group - 2600T264PF

            ABB_2600T264PS.Activates(ABB_2600T264PSRanges); //Activation group - 2600T264PS

            ABB_2600T266HSH.Activates(ABB_2600T266HSHRanges); //Activation group - 2600T266HSH

            ABB_2600T266NSH.Activates(ABB_2600T266NSHRanges); //Activation group - 2600T266NSH

            ABB_2600T266GST.Activates(ABB_2600T266GSTRanges); //Activation group - 2600T266GST

            ABB_2600T266AST.Activates(ABB_2600T266ASTRanges); //Activation group - 2600T266AST


            ABB_600T621G.Activates(ABB_600T621GRanges); //Activation group - 600T621G

            ABB_KGM.Activates(ABB_KGMRanges); //Activation group - KGM

            ABB_KSG.Activates(ABB_KSGRanges); //Activation group - KSG


            // Foxboro
            FoxboroOption.Activates(FoxboroModels); //Activation group - FoxboroModels
            FoxboroOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL
            Foxboro_IGP10Ana.Activates(Foxboro_IGP10AnaRanges); //Activation group - Foxboro_IGP10Ana
            Foxboro_IGP10Field.Activates(Foxboro_IGP10FieldRanges); //Activation group - Foxboro_IGP10Field
            Foxboro_IGP10Hart.Activates(Foxboro_IGP10HartRanges); //Activation group - Foxboro_IGP10Hart
            Foxboro_IGP20Ana.Activates(Foxboro_IGP20AnaRanges); //Activation group - Foxboro_IGP20Ana
            Foxboro_IGP20Field.Activates(Foxboro_IGP20FieldRanges); //Activation group - Foxboro_IGP20Field
            Foxboro_IGP20Hart.Activates(Foxboro_IGP20HartRanges); //Activation group - Foxboro_IGP20Hart
            Foxboro_IGP25.Activates(Foxboro_IGP25Ranges); //Activation group - Foxboro_IGP25
            Foxboro_IGP50.Activates(Foxboro_IGP50Ranges); //Activation group - Foxboro_IGP50


            // Autrol
            AutrolOption.Activates(AutrolModels); //Activation group - AutrolModels
            AutrolOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL


            Autrol_APT3100.Activates(Autrol_APT3100Ranges); //Activation group - APT3100

            Autrol_APT3200G.Activates(Autrol_APT3200GRanges); //Activation group - APT3200G

            Autrol_APT3200R.Activates(Autrol_APT3200RRanges); //Activation group - APT3200R

            Autrol_APT3700.Activates(Autrol_APT3700Ranges); //Activation group - APT3700


            // Solartron Mobrey
            SolartronMobOption.Activates(SolartronMobModels); //Activation group - SolartronMob
            SolartronMobOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL

            Solatron_4301.Activates(Solatron_4301Ranges); //Activation group - 4301

            // Fuji
            FujiOption.Activates(FujiModels); //Activation group - FujiModels
            FujiOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL

            Fuji_FCXAII.Activates(Fuji_FCXAIIRanges); //Activation group - Fuji_FCXAII
            Fuji_FCXAIII.Activates(Fuji_FCXAIIIRanges); //Activation group - Fuji_FCXAIII



            // GEDruck
            GEDruckOption.Activates(GEDruckModels); //Activation group - GEDruckModels
            GEDruckOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL

            GEDruck_PTX600.Activates(GEDruck_PTX600Ranges); //Activation group - PTX600


            // Solartron ISA
            SolartronISAOption.Activates(SolartronISAModels); //Activation group - SolartronISAModels
            SolartronISAOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL
            SolatronISA_SST0310GP.Activates(SolatronISA_SST0310GPRanges); //Activation group - SST0310GP

            // EndressHauser
            EndressHauserOption.Activates(EndressHauserModels); //Activation group - EndressHauserModels
            EndressHauserOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL

            EndressHauser_PMC71P.Activates(EndressHauser_PMC71PRanges); //Activation group - PMC71P
            EndressHauser_PMC71S.Activates(EndressHauser_PMC71SRanges); //Activation group - PMC71S
            EndressHauser_PMP71P.Activates(EndressHauser_PMP71PRanges); //Activation group - PMP71P
            EndressHauser_PMP71S.Activates(EndressHauser_PMP71SRanges); //Activation group - PMP71S
            EndressHauser_PMP71MIDS.Activates(EndressHauser_PMP71MIDSRanges); //Activation group - PMP71MIDS
            EndressHauser_PMP71MIDP.Activates(EndressHauser_PMP71MIDPRanges); //Activation group - PMP71MIDP
            EndressHauser_PMP75P.Activates(EndressHauser_PMP75PRanges); //Activation group - PMP75P
            EndressHauser_PMP75S.Activates(EndressHauser_PMP75SRanges); //Activation group - PMP75S

            // Siemens
            SiemensOption.Activates(SiemensModels); //Activation group - SiemensModels
            SiemensOption.Activates(GetIntermediate("URL")); //Activation of intermediate item - URL

            Siemens_SistranP310.Activates(Siemens_SistranP310Ranges); //Activation group - SistranP310
            Siemens_SistranP410.Activates(Siemens_SistranP410Ranges); //Activation group - SistranP410
            Siemens_Sistran_PDSIIIGauge.Activates(Siemens_Sistran_PDSIIIGaugeRanges); //Activation group - Sistran_PDSIIIGauge


            // Unspecified manufacturer
            UnspecifiedOption.Activates(GetInput("P_URL")); //Activated inputelement - P_URL
            UnspecifiedOption.Activates(GetInput("Ref_Acc_hi_span")); //Activated inputelement -  Ref_Acc_hi_span
            UnspecifiedOption.Activates(GetInput("Drift")); //Activated inputelement - Drift
            UnspecifiedOption.Activates(GetInput("Volt_eff")); //Activated inputelement - Volt_eff
            UnspecifiedOption.Activates(GetInput("Amb_temp_eff_span")); //Activated inputelement - Amb_temp_eff_span
            UnspecifiedOption.Activates(GetInput("Conf"));



        }

        /// <summary>
        /// Picks the pressure the range warnings check against. The gauge input is the default; the
        /// absolute input replaces it only when the "Absolute" type option is set, so with neither
        /// type set the gauge value is still used.
        /// </summary>
        private double PressureValue()
        {
            // Both inputs are read in BAR_A so the comparisons with span, LRV and URL happen in
            // one unit whatever unit the user entered.
            var pressure = gaugePressureInput.InputUnit[PressureUUnits.bar];
            if(GetOptionGroup("Type").GetOption("Absolute").BoolValue)
                pressure = pressureInput.InputUnit[PressureUUnits.bar];

            return pressure;
        }
        
        /// <summary>
        /// Warning text for the Span input; an empty string means no warning.
        /// </summary>
        private string SpanMessage()
        {
            // The upper end of the span is LRV plus span, so span is a width, not an end point.
            // With LRV 10 bar and span 100 bar the warning starts above 110 bar.
            var span = GetInput("Span").InputUnit[PressureUUnits.bar] + GetInput("LRV").InputUnit[PressureUUnits.bar];
            // Strictly greater, so a pressure exactly at the top of the span is accepted.
            if (PressureValue() > span)
            {
                return "Pressure is greater than upper range of span";
            }
            return string.Empty;
        }
        /// <summary>
        /// Warning text for the LRV input; it fires when the active pressure is below the lower
        /// range value. Equality gives no warning.
        /// </summary>
        private string LRVMessage()
        {
            var lrv = GetInput("LRV").InputUnit[PressureUUnits.bar];
            if (PressureValue() < lrv)
            {
                return "Lower range value is greater than input pressure";
            }
            return string.Empty;
        }

        /// <summary>
        /// Warning shown beside both pressure intermediates. It compares the active pressure with
        /// the URL intermediate, which is only activated when a listed manufacturer is chosen.
        /// </summary>
        private string URLMessage()
        {
            // Reads the intermediate's output, not an input, so for the unspecified manufacturer
            // the P_URL input is not what this check uses.
            var url = GetIntermediate("URL").OutputUnit[PressureUUnits.bar];
            if (PressureValue() > url)
            {
                return "Pressure is greater than the upper range limit";
            }
            return string.Empty;
        }
    }

}
