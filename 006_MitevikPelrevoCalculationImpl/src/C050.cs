/*
 * Adds a second calculation stage to the base pulse-meter flow calculation. It keeps one private
 * C262 instance and mirrors that instance's option groups and inputs on this calculation. Whenever
 * a C262-backed intermediate or output is evaluated, GetC262Output first runs ConfigureC262. That
 * method copies the selected options, the metered flow rate (picked from the calibration settings)
 * and every mirrored input into c262, then reads the requested value back. InitActivations decides
 * which of the mirrored groups, inputs and results are in play, keyed on meter type, the Calculate
 * choices and the density method. The mass-in-air output is computed locally from the C262 mass
 * output and the standard density.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    // ReSharper disable once InconsistentNaming
    public class C050 : C264
    {
        #region Fields, Constructors, Properties, Methods

        // TITLE
        public const string CalcTitle = "Liquid Flow Rate - Pulse Output Meter";

        // REFERENCE
        public const string CalcCRef = "C050";
        public const string CalcFRef = "F105";
        public const string CalcKRef = "K132";

        // REVISION
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so this string is read as day, month,
        /// year.
        /// </summary>
        public const string CalcLastModified = "08/01/2014";

        /// <summary>
        /// Static, so one value is shared by every instance of this class and its subclasses. When
        /// it is true, ConfigureC262 switches c262's Standard calculation on even if this
        /// calculation's own Standard option is off.
        /// </summary>
        protected static bool setStandardVolumeOption;

        /// <summary>
        /// Each C050 owns one instance and reuses it for every evaluation. ConfigureC262 rewrites
        /// its options and inputs before each read, so nothing left from a previous read is relied
        /// on.
        /// </summary>
        private readonly C262 c262 = new C262();

        /// <summary>
        /// Constructor for this calculation.
        /// </summary>
        public C050()
        {
            // Title
            Title = CalcTitle;

            // Setup Reference and Revision Fields
            CRef = CalcCRef;
            // Reference and revision values come from the public constants above, so the constants
            // and the instance properties stay in step.
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB"));

            // The fluid is fixed to Liquid before its group is excluded from activation. The
            // Qm_air output and the user standard density input in InitActivations are both
            // conditioned on this option.
            GetOptionGroup("Fluid").GetOption("Liquid").Value = true;

            // The Fluid group and the base calculation's volume, mass, uncertainty and y outputs
            // are handed to ExcludeActivation. The flow results this class offers come from the
            // Calculate options added in InitOptionGroups.
            ExcludeActivation(GetOptionGroup("Fluid"));
            ExcludeActivation(GetOutput("VolFlowRate"));
            ExcludeActivation(GetOutput("MassFlowRate"));
            ExcludeActivation(GetOutput("y"));
            ExcludeActivation(GetOutput("UncVolFlowRate"));
            ExcludeActivation(GetOutput("UncMassFlowRate"));
        }

        /// <summary>
        /// The base groups are created first, because InitActivations refers to several of them
        /// (MeterType, ApplyCalCorr, CorrectTo, SpoolCalCorr, Fluid). Most group and option ids
        /// here match c262's, so ConfigureC262 can pass a selection across by Id. Each radio group
        /// below is given one default option that starts selected.
        /// </summary>
        protected override void InitOptionGroups()
        {
            base.InitOptionGroups();

            // A multiple-option group, so several results can be requested at once; only Observed
            // starts selected. Each option id matches the id of the c262 output that GetC262Output
            // reads for it.
            var c262CalcOg = AddOptionGroup(OptionGroupType.MultipleOption, "Calculate", true);
            c262CalcOg.AddOption("Mass", false, true);
            c262CalcOg.AddOption("Observed", true, true, "Observed volume");
            c262CalcOg.AddOption("Standard", false, true, "Standard volume");
            c262CalcOg.AddOption("Normal", false, true, "Normal volume");
            c262CalcOg.AddOption("Energy", false, true);
            c262CalcOg.AddOption("Mass in air", false, false);

            // The User option here activates the line density input. Calculated brings in the
            // density method group and derives line density from the standard density.
            var c262LineDensityOg = AddOptionGroup(OptionGroupType.Radio, "LineDen", "Line density");
            c262LineDensityOg.AddOption("User", true, true, "User entered");
            c262LineDensityOg.AddOption("Calculated", false, true);

            // Mirror image of the line density group: Calculated derives standard density from the
            // entered line density.
            var c262StandardDensityOg = AddOptionGroup(OptionGroupType.Radio, "StdDen", "Standard density");
            c262StandardDensityOg.AddOption("User", true, true, "User entered");
            c262StandardDensityOg.AddOption("Calculated", false, true);

            var c262CalorificValueOg = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value");
            // Volume based needs the standard density group and the per-volume calorific input;
            // Mass based, the default, needs only the per-mass input.
            c262CalorificValueOg.AddNamedOption("Vol", "Volume based", false);
            c262CalorificValueOg.AddNamedOption("Mass", "Mass based", true);

            // The chosen method decides which further groups and inputs InitActivations shows. The
            // first six options use spool temperature and pressure; the three user options take a
            // correction factor or relative density directly.
            var c262DensityCalcOg = AddOptionGroup(OptionGroupType.Radio, "DenCal", "Density calculation");
            c262DensityCalcOg.AddOption("IP", true, true, "IP Paper II");
            c262DensityCalcOg.AddOption("IPTab54", false, true, "IP Paper II/Table 54");
            c262DensityCalcOg.AddOption("APITab54", false, true, "API 1984-86/Table 54");
            c262DensityCalcOg.AddOption("APIDenRef84", false, true, "API Density Referral 1980-86");
            c262DensityCalcOg.AddOption("APIDenRef04", false, true, "API Density Referral 2004");
            c262DensityCalcOg.AddOption("APIGPA", false, true, "API MPMS/GPA TP-27 NGL/LPG Density Referral");
            c262DensityCalcOg.AddOption("UserVCF", false, true, "User entered VCF");
            c262DensityCalcOg.AddOption("UserCtlCpl", false, true, "User entered Ctl and Cpl");
            c262DensityCalcOg.AddOption("UserRD", false, true, "User entered specific gravity");

            // Radio form of the vapour pressure choice, used only with the APIGPA method. The
            // separate VapPress group below serves the IP, IPTab54, APITab54 and APIDenRef84
            // methods.
            var c262Vp1Og = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour pressure");
            c262Vp1Og.AddOption("Include", true, true, "User entered");
            c262Vp1Og.AddOption("Calculated", false, true, "Calculated using TP-15");

            // Precision choice for the APIGPA method only. The Precision group further down serves
            // the IP, IPTab54, APITab54 and APIDenRef84 methods.
            var c262PrecisionOg1 = AddOptionGroup(OptionGroupType.Radio, "Precision2", "Precision");
            c262PrecisionOg1.AddOption("FullPrec", true, true, "Full precision");
            c262PrecisionOg1.AddOption("FullRound", false, true, "Full rounding");
            c262PrecisionOg1.AddOption("InputsOnly", false, true, "Rounding of inputs");

            // A single checkbox. Besides being passed to c262, it makes the vapour pressure input
            // appear whenever either density option is Calculated.
            var c262VpOg = AddOptionGroup(OptionGroupType.MultipleOption, "VapPress", "Vapour pressure");
            c262VpOg.AddOption("VapPress", false, true, "Include");

            // Created without a label argument, unlike the neighbouring groups.
            var c262PrecisionOg2 = AddOptionGroup(OptionGroupType.Radio, "Precision");
            c262PrecisionOg2.AddOption("Rounding", true, true);
            c262PrecisionOg2.AddOption("Full", false, true);

            // Used by the APIDenRef04 method. Picking User there brings in the thermal expansion
            // coefficient input.
            var c262CommodityGroupOg = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity group");
            c262CommodityGroupOg.AddOption("Crude", true, true, "Crude Oil");
            c262CommodityGroupOg.AddOption("Fuel", false, true, "Fuel Oils");
            c262CommodityGroupOg.AddOption("Jet", false, true, "Jet Fuels");
            c262CommodityGroupOg.AddOption("Trans", false, true, "Transition Zone");
            c262CommodityGroupOg.AddOption("Gas", false, true, "Gasolines");
            c262CommodityGroupOg.AddOption("Lube", false, true, "Lubricating Oil");
            c262CommodityGroupOg.AddOption("User", false, true, "User entered");

            // Used by the IP and APIDenRef84 methods. Picking Other there brings in the K0, K1 and
            // K2 inputs.
            var c262ProdGroupOg = AddOptionGroup(OptionGroupType.Radio, "ProdGroup", "Product group");
            c262ProdGroupOg.AddOption("Crude", true, true, "Crude Oil");
            c262ProdGroupOg.AddOption("Gas", false, true, "Gasoline Napthenes");
            c262ProdGroupOg.AddOption("JetNap", false, true, "Jet Fuel Napthenes");
            c262ProdGroupOg.AddOption("JetKer", false, true, "Jet Fuels, Kerosenes Solvents");
            c262ProdGroupOg.AddOption("Diesel", false, true, "Diesel and heating oil");
            c262ProdGroupOg.AddOption("Lube", false, true, "Lubricating oil");
            c262ProdGroupOg.AddOption("Other", false, true);

            // StdTemp serves the IP and APIDenRef84 methods. StdTemp2, which adds 20°C, serves
            // APIDenRef04, APIGPA and UserRD.
            var c262StdTemp1Og = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard temperature");
            c262StdTemp1Og.AddOption("15C", true, true, "15°C");
            c262StdTemp1Og.AddOption("60F", false, true, "60°F");

            var c262StdTemp2Og = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard temperature");
            c262StdTemp2Og.AddOption("15C", true, true, "15°C");
            c262StdTemp2Og.AddOption("20C", false, true, "20°C");
            c262StdTemp2Og.AddOption("60F", false, true, "60°F");

            // Shown only for the APITab54 and APIDenRef84 methods; Auto is the default.
            var c262DenRangeOg = AddOptionGroup(OptionGroupType.Radio, "DenRange", "Density range");
            c262DenRangeOg.AddOption("Auto", true, true);
            c262DenRangeOg.AddOption("350", false, true, "350 to 637 kg/m³");
            c262DenRangeOg.AddOption("637", false, true, "637 to 1074 kg/m³");

            // Shown, like DenRange, only for the APITab54 and APIDenRef84 methods.
            var c262UnitsOg = AddOptionGroup(OptionGroupType.Radio, "Units", "API Compressibility");
            c262UnitsOg.AddOption("Metric", true);
            c262UnitsOg.AddOption("US Customary", false);
        }

        /// <summary>
        /// The base inputs, including SpoolTemp and SpoolPress, are created first; ConfigureC262
        /// copies those two into c262.
        /// </summary>
        protected override void InitInputs()
        {
            base.InitInputs();
            
            // Done once at setup. ConfigureC262 later writes plain doubles into c262's inputs, so
            // those numbers are taken in the units set here.
            c262.AllInputsToSiUnit();

            // ADD C262 INPUTS

            // FLOW RATES TO USE LATER IN THE CALC
            AddInput(
                "Flow rate", "C262Standard", "Standard volume flow rate", 0, false,
                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            // Some ids lose the C262 prefix when copied into c262 (C262Standard to Standard,
            // C262Normal to Normal, C262LineDen to LineDen, C262StandardDen to StandardDen,
            // C262NormDen to NormDen). The rest keep it.
            AddInput(
                "Flow rate", "C262Normal", "Normal volume flow rate", 0, false,
                new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);

            // DENSITIES TO USE FOR MASS OUTPUT
            AddInput(
                "Density", "C262LineDen", "Line density", 0, false,
                new UTDensity(), DensityUnits.Kgperm3);
            // Shown when Standard is calculated with line density calculated, when Mass in air is
            // chosen for a liquid with user standard density, or when StdDen is User.
            AddInput(
                "Density", "C262StandardDen", "Standard density", 0, false,
                new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Shown only when the Normal calculation is selected, which needs no density method.
            AddInput(
                "Density", "C262NormDen", "Normal density", 0, false,
                new UTNormalDensity(), NormalDensityUnits.Kgperm3);

            // INPUTS USED FOR DENSITY CALCS
            AddInput(
                "Inputs", "C262EqPress", "Vapour pressure", 0, false,
                new UTPressure(), PressureUnits.kPa);
            // Shown only for the APIDenRef04 method with the User commodity group, and only while
            // a density option is Calculated.
            AddInput(
                "Inputs", "C262Thermal", "Thermal expansion coefficient", 0, false,
                new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            // Taken in place of a computed value when the UserRD density method is chosen.
            AddInput(
                "Inputs", "C262RelDen", "Relative density", 0, false,
                new UTScalar());
            // K0 to K2 are shown only when the product group is Other under the IP or APIDenRef84
            // method.
            AddInput(
                "Inputs", "C262K0", "K0", 0, false,
                new UTScalar());
            AddInput(
                "Inputs", "C262K1", "K1", 0, false,
                new UTScalar());
            AddInput(
                "Inputs", "C262K2", "K2", 0, false,
                new UTScalar());

            // CORRECTION FACTORS
            AddInput(
                "Corrections", "C262VCF", "Volume correction factor", 0, false,
                new UTScalar());
            // This factor and the next are entered together under the UserCtlCpl method; UserVCF
            // takes the single combined factor above instead.
            AddInput(
                "Corrections", "C262CTL", "Temperature correction factor", 0, false,
                new UTScalar());
            AddInput(
                "Corrections", "C262CPL", "Pressure correction factor", 0, false,
                new UTScalar());

            // CALORIFIC VALUES TO USE FOR MASS OUTPUT
            AddInput(
                "Calorific value", "CVvolInput", "Ideal calorific value", 0, false,
                new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.KJperm3);
            // Shown when the Energy calculation uses the Mass based calorific value; the
            // volume-based input above goes with the Vol option.
            AddInput(
                "Calorific value", "CVmassInput", "Calorific value", 0, false,
                new UTEnergyPerMass(), EnergyPerMassUnits.KJperKg);
        }

        /// <summary>
        /// Adds no constants beyond those of the base calculation.
        /// </summary>
        protected override void InitConstants()
        {
            base.InitConstants();
        }

        /// <summary>
        /// Each Volume and Mass pair shares one delegate and differs only in unit type.
        /// InitActivations shows one of the pair according to MeterType, so the same number is
        /// labelled volume or mass.
        /// </summary>
        protected override void InitIntermediates()
        {
            base.InitIntermediates();

            // Reads the base FlowRateOutput with index 0. The P&T corrected pair below uses index
            // 2, and CorrectedFlowRate uses index 1 or 2.
            AddIntermediate(
                "Uncorrected flow rate", "UncorrVolRate", "Volume", () => FlowRateOutput(0),
                false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);

            AddIntermediate(
                "Uncorrected flow rate", "UncorrMassRate", "Mass", () => FlowRateOutput(0),
                false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            AddIntermediate(
                "PTCorrected", "P&T corrected flow rate", "PTCorrVolRate",
                "Volume", PTCorrectedFlowRate,
                false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);

            AddIntermediate(
                "PTCorrected", "P&T corrected flow rate", "PTCorrMassRate",
                "Mass", PTCorrectedFlowRate,
                false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            // Evaluated through CorrectedFlowRate, whose route depends on SpoolCalCorr.
            // ConfigureC262 also reads these values as c262's flow input when calibration is
            // applied after the spool.
            AddIntermediate(
                "Corrected flow rate", "Calibration corrected flow rate", "CorrVolRate",
                "Volume", CorrectedFlowRate,
                false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);

            AddIntermediate(
                "Corrected flow rate", "Calibration corrected flow rate", "CorrMassRate",
                "Mass", CorrectedFlowRate,
                false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            // Both density intermediates are read from c262's intermediates rather than its
            // outputs. Each evaluation therefore reruns ConfigureC262 before the value is taken.
            AddIntermediate(
                "Density", "C262Density", "Line density", () => GetC262Output("C262Density", true),
                false, new UTDensity(), DensityUnits.Kgperm3);

            AddIntermediate(
                "Density", "C262StdDensity", "Standard density", () => GetC262Output("C262StdDensity", true),
                false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        /// <summary>
        /// Each C262-backed output id pairs with the Calculate option of the same suffix, which
        /// activates it. The value comes from the c262 output with that option's id.
        /// </summary>
        protected override void InitOutputs()
        {
            base.InitOutputs();

            AddOutput(
                "Flow rates", "C262Mass", "Mass", () => GetC262Output("Mass"),
                false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            AddOutput(
                "Flow rates", "C262Observed", "Observed volume", () => GetC262Output("Observed"),
                false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);

            AddOutput(
                "Flow rates", "C262Standard", "Standard volume", () => GetC262Output("Standard"),
                false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);

            AddOutput(
                "Flow rates", "C262Normal", "Normal volume", () => GetC262Output("Normal"),
                false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);

            AddOutput(
                "Flow rates", "C262Energy", "Energy", () => GetC262Output("Energy"),
                false, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers);

            // Computed locally by Qm_air from the C262Mass output and the standard density, not
            // read from c262.
            AddOutput(
                "Flow rates", "Qm_air", "Mass in air flow rate", Qm_air,
                false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        }

        /// <summary>
        /// The base activations are set up first. Each Activates call links a group, option, input,
        /// intermediate or output to the option it is called on. The optional second argument, one
        /// option or a list of them, names further options the link is conditioned on.
        /// </summary>
        protected override void InitActivations()
        {
            base.InitActivations();

            // A mass meter always shows its uncorrected rate. The calibration-corrected rate needs
            // calibration applied and correction to flow rate. The P&T corrected rate needs
            // calibration applied after the spool.
            var mass = GetOptionGroup("MeterType").GetOption("Mass");
            mass.Activates(GetIntermediate("UncorrMassRate"));
            mass.Activates(
                GetIntermediate("CorrMassRate"),
                new List<Option>
                {
                    GetOptionGroup("ApplyCalCorr").GetOption("Apply"),
                    GetOptionGroup("CorrectTo").GetOption("FlowRate")
                });
            mass.Activates(
                GetIntermediate("PTCorrMassRate"),
                new List<Option>
                {
                    GetOptionGroup("ApplyCalCorr").GetOption("Apply"),
                    GetOptionGroup("SpoolCalCorr").GetOption("AfterSpool")
                });

            // Same three rules as the mass meter, for the volume intermediates.
            var volume = GetOptionGroup("MeterType").GetOption("Volume");
            volume.Activates(GetIntermediate("UncorrVolRate"));
            volume.Activates(
                GetIntermediate("CorrVolRate"),
                new List<Option>
                {
                    GetOptionGroup("ApplyCalCorr").GetOption("Apply"),
                    GetOptionGroup("CorrectTo").GetOption("FlowRate")
                });
            volume.Activates(
                GetIntermediate("PTCorrVolRate"),
                new List<Option>
                {
                    GetOptionGroup("ApplyCalCorr").GetOption("Apply"),
                    GetOptionGroup("SpoolCalCorr").GetOption("AfterSpool")
                });

            var massCalc = GetOptionGroup("Calculate").GetOption("Mass");
            // Line density is brought in only for a volume meter, the case where mass has to be
            // derived from a volume reading. The Mass in air option becomes reachable only through
            // this Mass option.
            massCalc.Activates(GetOptionGroup("LineDen"), GetOptionGroup("MeterType").GetOption("Volume"));
            massCalc.Activates(GetOutput("C262Mass"));
            massCalc.Activates(GetOptionGroup("Calculate").GetOption("Mass in air"));

            var massAir = GetOptionGroup("Calculate").GetOption("Mass in air");
            // Qm_air is conditioned on Liquid, which the constructor fixes, and it divides by the
            // standard density, so the StdDen group is brought in as well.
            massAir.Activates(GetOutput("Qm_air"), GetOptionGroup("Fluid").GetOption("Liquid"));
            massAir.Activates(GetOptionGroup("StdDen"));
            massAir.Activates(GetInput("C262StandardDen"),
                new List<Option>
                {
                    GetOptionGroup("Fluid").GetOption("Liquid"),
                    GetOptionGroup("StdDen").GetOption("User")
                });

            var observedCalc = GetOptionGroup("Calculate").GetOption("Observed");
            // The reverse of the mass case: line density is needed only when a mass meter's
            // reading must become an observed volume.
            observedCalc.Activates(GetOptionGroup("LineDen"), GetOptionGroup("MeterType").GetOption("Mass"));
            observedCalc.Activates(GetOutput("C262Observed"));

            var standardCalc = GetOptionGroup("Calculate").GetOption("Standard");
            // Standard volume brings in both density groups, so either density can be entered or
            // calculated from the other.
            standardCalc.Activates(GetOptionGroup("StdDen"));
            standardCalc.Activates(GetOptionGroup("LineDen"));
            standardCalc.Activates(GetOutput("C262Standard"));

            var normalCalc = GetOptionGroup("Calculate").GetOption("Normal");
            // Normal volume takes its density from its own input and activates no density group or
            // method.
            normalCalc.Activates(GetInput("C262NormDen"));
            normalCalc.Activates(GetOutput("C262Normal"));

            var energyCalc = GetOptionGroup("Calculate").GetOption("Energy");
            // The CalVal choice then decides between the volume-based and mass-based calorific
            // inputs, further down.
            energyCalc.Activates(GetOptionGroup("CalVal"));
            energyCalc.Activates(GetOutput("C262Energy"));

            // Calculating line density brings in the method group and the standard density it is
            // derived from. Spool temperature and pressure are added for each of the six
            // temperature-based methods, one rule per method and quantity.
            var denCalc = GetOptionGroup("LineDen").GetOption("Calculated");
            denCalc.Activates(GetOptionGroup("DenCal"));
            denCalc.Activates(GetInput("C262StandardDen"));
            denCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("IP"));
            denCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("IP"));
            denCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            denCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            denCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("APITab54"));
            denCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("APITab54"));
            denCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            denCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            denCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            denCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            denCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("APIGPA"));
            denCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("APIGPA"));
            // The vapour pressure input appears either for the APIDenRef04 method or when the
            // VapPress checkbox is ticked.
            denCalc.Activates(GetInput("C262EqPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            denCalc.Activates(GetInput("C262EqPress"), GetOptionGroup("VapPress").GetOption("VapPress"));
            // The three user-entered methods each bring in their own factor or relative density
            // instead of spool conditions.
            denCalc.Activates(GetInput("C262VCF"), GetOptionGroup("DenCal").GetOption("UserVCF"));
            denCalc.Activates(GetInput("C262CTL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            denCalc.Activates(GetInput("C262CPL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            denCalc.Activates(GetInput("C262RelDen"), GetOptionGroup("DenCal").GetOption("UserRD"));
            // Shows the density c262 calculates, read through GetC262Output.
            denCalc.Activates(GetIntermediate("C262Density"));
            GetOptionGroup("LineDen").GetOption("User").Activates(GetInput("C262LineDen"));

            // Mirrors the line density rules, but brings in the line density input as the source
            // to calculate from.
            var stdDenCalc = GetOptionGroup("StdDen").GetOption("Calculated");
            stdDenCalc.Activates(GetOptionGroup("DenCal"));
            stdDenCalc.Activates(GetInput("C262LineDen"));
            stdDenCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("IP"));
            stdDenCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("IP"));
            stdDenCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            stdDenCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("IPTab54"));
            stdDenCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("APITab54"));
            stdDenCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("APITab54"));
            stdDenCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            stdDenCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("APIDenRef84"));
            stdDenCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            stdDenCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            stdDenCalc.Activates(GetInput("SpoolTemp"), GetOptionGroup("DenCal").GetOption("APIGPA"));
            stdDenCalc.Activates(GetInput("SpoolPress"), GetOptionGroup("DenCal").GetOption("APIGPA"));
            stdDenCalc.Activates(GetInput("C262EqPress"), GetOptionGroup("DenCal").GetOption("APIDenRef04"));
            stdDenCalc.Activates(GetInput("C262EqPress"), GetOptionGroup("VapPress").GetOption("VapPress"));
            stdDenCalc.Activates(GetInput("C262VCF"), GetOptionGroup("DenCal").GetOption("UserVCF"));
            stdDenCalc.Activates(GetInput("C262CTL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            stdDenCalc.Activates(GetInput("C262CPL"), GetOptionGroup("DenCal").GetOption("UserCtlCpl"));
            stdDenCalc.Activates(GetInput("C262RelDen"), GetOptionGroup("DenCal").GetOption("UserRD"));
            stdDenCalc.Activates(GetIntermediate("C262StdDensity"));
            // Despite the variable name, this is the APIGPA option. It brings in the vapour
            // pressure input when VapPress2 is set to Include.
            var densCalApi2004 = GetOptionGroup("DenCal").GetOption("APIGPA");
            densCalApi2004.Activates(GetInput("C262EqPress"), GetOptionGroup("VapPress2").GetOption("Include"));
            GetOptionGroup("StdDen").GetOption("User").Activates(GetInput("C262StandardDen"));

            var calVal = GetOptionGroup("CalVal").GetOption("Vol");
            // A volume-based calorific value brings in the standard density group as well as the
            // per-volume calorific input.
            calVal.Activates(GetOptionGroup("StdDen"));
            calVal.Activates(GetInput("CVvolInput"));
            GetOptionGroup("CalVal").GetOption("Mass").Activates(GetInput("CVmassInput"));

            // The IP method uses the checkbox vapour pressure, Precision, product group and the
            // 15°C/60°F standard temperature. K0 to K2 appear only for product group Other.
            var densCalIP = GetOptionGroup("DenCal").GetOption("IP");
            densCalIP.Activates(GetOptionGroup("VapPress"));
            densCalIP.Activates(GetOptionGroup("Precision"));
            densCalIP.Activates(GetOptionGroup("ProdGroup"));
            densCalIP.Activates(GetOptionGroup("StdTemp"));
            densCalIP.Activates(GetInput("C262K0"), GetOptionGroup("ProdGroup").GetOption("Other"));
            densCalIP.Activates(GetInput("C262K1"), GetOptionGroup("ProdGroup").GetOption("Other"));
            densCalIP.Activates(GetInput("C262K2"), GetOptionGroup("ProdGroup").GetOption("Other"));

            // IPTab54 needs only the vapour pressure checkbox and precision.
            var tab54IP = GetOptionGroup("DenCal").GetOption("IPTab54");
            tab54IP.Activates(GetOptionGroup("VapPress"));
            tab54IP.Activates(GetOptionGroup("Precision"));

            // APITab54 adds the density range and units choices to the vapour pressure and
            // precision groups.
            var tab54API1986 = GetOptionGroup("DenCal").GetOption("APITab54");
            tab54API1986.Activates(GetOptionGroup("VapPress"));
            tab54API1986.Activates(GetOptionGroup("Precision"));
            tab54API1986.Activates(GetOptionGroup("DenRange"));
            tab54API1986.Activates(GetOptionGroup("Units"));

            // APIDenRef84 combines the IP method's groups with the density range and units
            // choices, including the K0 to K2 inputs for product group Other.
            var api1986 = GetOptionGroup("DenCal").GetOption("APIDenRef84");
            api1986.Activates(GetOptionGroup("VapPress"));
            api1986.Activates(GetOptionGroup("Precision"));
            api1986.Activates(GetOptionGroup("ProdGroup"));
            api1986.Activates(GetOptionGroup("StdTemp"));
            api1986.Activates(GetOptionGroup("DenRange"));
            api1986.Activates(GetOptionGroup("Units"));
            api1986.Activates(GetInput("C262K0"), GetOptionGroup("ProdGroup").GetOption("Other"));
            api1986.Activates(GetInput("C262K1"), GetOptionGroup("ProdGroup").GetOption("Other"));
            api1986.Activates(GetInput("C262K2"), GetOptionGroup("ProdGroup").GetOption("Other"));

            // APIDenRef04 uses the commodity group and the three-way standard temperature. The
            // thermal coefficient appears only for a User commodity group.
            var api2004 = GetOptionGroup("DenCal").GetOption("APIDenRef04");
            api2004.Activates(GetOptionGroup("ComGroup"));
            api2004.Activates(GetOptionGroup("StdTemp2"));
            api2004.Activates(GetOptionGroup("StdTemp2"));
            api2004.Activates(GetInput("C262Thermal"), GetOptionGroup("ComGroup").GetOption("User"));

            // APIGPA uses the radio forms of vapour pressure and precision, and the three-way
            // standard temperature.
            var densCalApi2004Gpa = GetOptionGroup("DenCal").GetOption("APIGPA");
            densCalApi2004Gpa.Activates(GetOptionGroup("VapPress2"));
            densCalApi2004Gpa.Activates(GetOptionGroup("Precision2"));
            densCalApi2004Gpa.Activates(GetOptionGroup("StdTemp2"));

            var userRd = GetOptionGroup("DenCal").GetOption("UserRD");
            // UserRD needs only a standard temperature, from the three-way group.
            userRd.Activates(GetOptionGroup("StdTemp2"));
        }

        /// <summary>
        /// Gets its base value from StandardDensity, so it reruns c262 when the standard density is
        /// calculated.
        /// </summary>
        private double rhos_air()
        {
            // Takes the standard density, entered or calculated, scales it by 1.000149926 and subtracts
            // 1.199407795 kg/m³. The result is the density used to convert mass to mass in air.
            // For example, 850 kg/m³ gives 850 × 1.000149926 − 1.199407795 ≈ 848.928 kg/m³.
            var rho_s = StandardDensity() * 1.000149926;
            return rho_s - 1.199407795;
        }

        /// <summary>
        /// When StdDen is Calculated this reads c262's C262StdDensity intermediate, which
        /// reconfigures c262 first. Otherwise it returns the user-entered standard density as it
        /// stands.
        /// </summary>
        private double StandardDensity()
        {
            return GetOptionGroup("StdDen").GetOption("Calculated").BoolValue
                ? GetC262Output("C262StdDensity", true)
                : (double)GetInput("C262StandardDen").InputUnit;
        }

        /// <summary>
        /// Reaches StandardDensity twice, once through rhos_air and once directly. When the
        /// standard density is calculated, each of those is a separate c262 run.
        /// </summary>
        private double Qm_air()
        {
            // Takes the value through the C262Mass output rather than calling GetC262Output
            // itself; that output is activated by the same Mass option that makes this one
            // reachable.
            var qmAir = (double)GetOutput("C262Mass").OutputUnit;
            var rhoAir = rhos_air();
            var rhoS = StandardDensity();
            // Scales the mass flow rate by the ratio of adjusted density to standard density. With
            // 10 kg/s at 850 kg/m³ this gives 10 × 848.928 / 850 ≈ 9.987 kg/s. A standard density
            // of zero divides by zero, so this output depends on the standard density being
            // non-zero whenever "Mass in air" is active.
            return qmAir * rhoAir / rhoS;
        }

        /// <summary>
        /// Backs both P&amp;T corrected intermediates with the base FlowRateOutput at index 2.
        /// </summary>
        private double PTCorrectedFlowRate()
        {
            return FlowRateOutput(2);
        }

        private double CorrectedFlowRate()
        {
            // Before the spool, the corrected rate is the base FlowRateOutput at index 1.
            if (GetOptionGroup("SpoolCalCorr").GetOption("BeforeSpool").BoolValue)
            {
                return FlowRateOutput(1);
            }
            // The result of this call is not used. It runs ahead of CorrectedOutput, whose value
            // this route returns.
            FlowRateOutput(2);
            return CorrectedOutput();
        }

        /// <summary>
        /// Rebuilds c262's whole state from this calculation on every call. Each radio copy below
        /// takes the first selected option and selects the option with the same Id in c262. That
        /// relies on each mirrored group having a selection and on c262 having a matching Id. Every
        /// input is copied whether or not it is active, so inactive inputs pass their current
        /// values.
        /// </summary>
        private void ConfigureC262()
        {
            // A mass meter feeds c262 from mass; any other meter type feeds it from observed
            // volume.
            if (GetOptionGroup("MeterType").GetOption("Mass").BoolValue)
            {
                c262.GetOptionGroup("From").GetOption("Mass").Value = true;
            }
            else
            {
                c262.GetOptionGroup("From").GetOption("Observed").Value = true;
            }

            var c262Mass = c262.GetOptionGroup("Calculate").GetOption("Mass");
            c262Mass.Value = GetOptionGroup("Calculate").GetOption("Mass").BoolValue;

            var c262Observed = c262.GetOptionGroup("Calculate").GetOption("Observed");
            c262Observed.Value = GetOptionGroup("Calculate").GetOption("Observed").BoolValue;

            var c262StandardVolume = c262.GetOptionGroup("Calculate").GetOption("Standard");
            // With the static flag set, c262 always calculates standard volume. Otherwise it
            // follows this calculation's own Standard option.
            if (setStandardVolumeOption)
                c262StandardVolume.Value = setStandardVolumeOption;
            else
                c262StandardVolume.Value = GetOptionGroup("Calculate").GetOption("Standard").BoolValue;


            var c262NormalVolume = c262.GetOptionGroup("Calculate").GetOption("Normal");
            c262NormalVolume.Value = GetOptionGroup("Calculate").GetOption("Normal").BoolValue;

            var c262Energy = c262.GetOptionGroup("Calculate").GetOption("Energy");
            c262Energy.Value = GetOptionGroup("Calculate").GetOption("Energy").BoolValue;

            var c262VapPress = c262.GetOptionGroup("VapPress").GetOption("VapPress");
            c262VapPress.Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

            // For example, with LineDen left at its default, the User option is found here and
            // c262's LineDen User option is set to true.
            var c262LineDen = GetOptionGroup("LineDen").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("LineDen").GetOption(c262LineDen.Id).Value = true;

            var c262StandardDen = GetOptionGroup("StdDen").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("StdDen").GetOption(c262StandardDen.Id).Value = true;

            var c262DenCal = GetOptionGroup("DenCal").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("DenCal").GetOption(c262DenCal.Id).Value = true;

            var c262CalVal = GetOptionGroup("CalVal").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("CalVal").GetOption(c262CalVal.Id).Value = true;

            var c262Precision = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("Precision").GetOption(c262Precision.Id).Value = true;

            var c262Precision1 = GetOptionGroup("Precision2").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("Precision2").GetOption(c262Precision1.Id).Value = true;

            var c262VapPress2 = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("VapPress2").GetOption(c262VapPress2.Id).Value = true;

            var c262ComGroup = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("ComGroup").GetOption(c262ComGroup.Id).Value = true;

            var c262ProdGroup = GetOptionGroup("ProdGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("ProdGroup").GetOption(c262ProdGroup.Id).Value = true;

            var c262StdTemp = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("StdTemp").GetOption(c262StdTemp.Id).Value = true;

            var c262StdTemp2 = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("StdTemp2").GetOption(c262StdTemp2.Id).Value = true;

            var c262DenRange = GetOptionGroup("DenRange").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("DenRange").GetOption(c262DenRange.Id).Value = true;

            var c262Units = GetOptionGroup("Units").Options.Where(x => x.BoolValue).FirstOrDefault();
            c262.GetOptionGroup("Units").GetOption(c262Units.Id).Value = true;

            // using the output from a previous calc for any of the inputs
            // this has to be called before C262 is set up
            if (GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue)
            {
                // Correcting at the frequency gives c262 the base FlowRateOutput at index 2. Mass
                // and Observed both receive the same number, and the From option set above tells
                // c262 which reading it is.
                if (GetOptionGroup("CorrectTo").GetOption("Frequency").BoolValue)
                {
                    c262.GetInput("Mass").Value = FlowRateOutput(2);
                    c262.GetInput("Observed").Value = FlowRateOutput(2);
                }
                else
                {
                    // Correcting the flow rate before the spool also passes the index 2 flow rate.
                    // After the spool, the values of the calibration-corrected intermediates are
                    // passed instead.
                    if (GetOptionGroup("SpoolCalCorr").GetOption("BeforeSpool").BoolValue)
                    {
                        c262.GetInput("Mass").Value = FlowRateOutput(2);
                        c262.GetInput("Observed").Value = FlowRateOutput(2);
                    }
                    else
                    {
                        c262.GetInput("Mass").Value = (double)GetIntermediate("CorrMassRate").OutputUnit;
                        c262.GetInput("Observed").Value = (double)GetIntermediate("CorrVolRate").OutputUnit;
                    }
                }
            }
            else
            {
                // With no calibration applied, the base calculation's own mass and volume outputs
                // are passed through unchanged.
                c262.GetInput("Mass").Value = (double)GetOutput("MassFlowRate").OutputUnit;
                c262.GetInput("Observed").Value = (double)GetOutput("VolFlowRate").OutputUnit;
            }

            // Ids that differ between the two calculations are mapped here. The base spool
            // temperature and pressure, for example, go to c262's C262Temp and C262Pressure.
            c262.GetInput("Standard").Value = (double)GetInput("C262Standard").InputUnit;
            c262.GetInput("Normal").Value = (double)GetInput("C262Normal").InputUnit;
            c262.GetInput("LineDen").Value = (double)GetInput("C262LineDen").InputUnit;
            c262.GetInput("Normal").Value = (double)GetInput("C262Normal").InputUnit;
            c262.GetInput("StandardDen").Value = (double)GetInput("C262StandardDen").InputUnit;
            c262.GetInput("NormDen").Value = (double)GetInput("C262NormDen").InputUnit;
            c262.GetInput("C262EqPress").Value = (double)GetInput("C262EqPress").InputUnit;
            c262.GetInput("C262Thermal").Value = (double)GetInput("C262Thermal").InputUnit;
            c262.GetInput("C262RelDen").Value = (double)GetInput("C262RelDen").InputUnit;
            c262.GetInput("C262K0").Value = (double)GetInput("C262K0").InputUnit;
            c262.GetInput("C262K1").Value = (double)GetInput("C262K1").InputUnit;
            c262.GetInput("C262K2").Value = (double)GetInput("C262K2").InputUnit;
            c262.GetInput("C262VCF").Value = (double)GetInput("C262VCF").InputUnit;
            c262.GetInput("C262CTL").Value = (double)GetInput("C262CTL").InputUnit;
            c262.GetInput("C262CPL").Value = (double)GetInput("C262CPL").InputUnit;
            c262.GetInput("C262Temp").Value = (double)GetInput("SpoolTemp").InputUnit;
            c262.GetInput("C262Pressure").Value = (double)GetInput("SpoolPress").InputUnit;
            c262.GetInput("CVvolInput").Value = (double)GetInput("CVvolInput").InputUnit;
            c262.GetInput("CVmassInput").Value = (double)GetInput("CVmassInput").InputUnit;
        }

        /// <summary>
        /// The single entry point to c262 results: it reconfigures c262 on every call, then reads
        /// an intermediate when the flag is true and an output otherwise. For example,
        /// GetC262Output("Mass") returns c262's Mass output after the copy.
        /// </summary>
        private double GetC262Output(string id, bool intermediate = false)
        {
            ConfigureC262();
            return intermediate ? (double)c262.GetIntermediate(id).OutputUnit : (double)c262.GetOutput(id).OutputUnit;
        }
        #endregion
    }
}
