/*
 * Sets up a gas flow-rate calculation for a pulse output meter by driving two embedded calculation
 * objects, c248 and c261, which are held in fields and reused. The Init overrides declare this
 * class's own option groups, inputs, intermediates and outputs. Most of them mirror the settings
 * of one embedded object, and InitActivations wires which ones show: the volume meter type leads
 * into the CalculateFor family and the mass meter type into the CalcOptnGp family. Each time a
 * c248 or c261 result is read, GetC248Output or GetC261Output first runs ConfigureC248 or
 * ConfigureC261. That copies the current options, the inputs and a calibration-dependent meter
 * flow rate across, and the named result is then read back. MassFlowRateOutput,
 * PTCorrectedFlowRate and CorrectedFlowRate pick which stage of the inherited flow-rate pipeline
 * supplies that rate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Reads several items it never adds itself, including the Fluid, MeterType, ApplyCalCorr,
    /// CorrectTo and SpoolCalCorr groups, the SpoolTemp and SpoolPress inputs and the VolFlowRate
    /// and MassFlowRate outputs, so those ids must exist on the C264 side before the constructor
    /// body and the Init overrides use them.
    /// </summary>
    public class C051 : C264
    {
        /// <summary>
        /// Identity constants that the constructor copies into the inherited Title, CRef, FRef,
        /// KRef, Revision and LastModified properties; being const, they can be read without
        /// creating an instance.
        /// </summary>
        public const string CalcTitle = "Gas Flow Rate - Pulse Output Meter";
        public const string CalcCRef = "C051";
        public const string CalcFRef = "F106";
        public const string CalcKRef = "K133";
        public const int CalcRevision = 1;
        /// <summary>
        /// Stored as text and parsed in the constructor with the en-GB culture, so the string is
        /// read day first; parsing it under a month-first culture would give a different date or
        /// fail outright when the day exceeds 12.
        /// </summary>
        public const string CalcLastModified = "08/01/2014";

        /// <summary>
        /// Both embedded objects keep their state between evaluations, and every read overwrites it
        /// through ConfigureC248 or ConfigureC261. Field initializers run before any base
        /// constructor, so these instances already exist if the Init overrides run during base
        /// construction, which InitInputs relies on when it calls AllInputsToSiUnit.
        /// </summary>
        private C248 c248 = new C248();
        /// <summary>
        /// c261 is fed a mass flow rate (QmInput), while c248 above is fed a volume flow rate
        /// (VolFlowRate); the Configure methods pick those rates from the same three calibration
        /// cases.
        /// </summary>
        private C261 c261 = new C261();

        /// <summary>
        /// Fixes the fluid to gas and passes the Fluid group and five inherited outputs to
        /// ExcludeActivation. VolFlowRate and MassFlowRate are still read as flow-rate sources by
        /// MassFlowRateOutput and the Configure methods when calibration correction is off.
        /// </summary>
        public C051()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // Passing false turns off user overrides of the culture, so the parse does not depend
            // on the regional settings of the machine it runs on.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // Gas is selected before the group is excluded, so the group holds that selection from
            // here on.
            GetOptionGroup("Fluid").GetOption("Gas").Value = true;
            ExcludeActivation(GetOptionGroup("Fluid"));
            ExcludeActivation(GetOutput("VolFlowRate"));
            ExcludeActivation(GetOutput("MassFlowRate"));
            ExcludeActivation(GetOutput("y"));
            ExcludeActivation(GetOutput("UncVolFlowRate"));
            ExcludeActivation(GetOutput("UncMassFlowRate"));
        }

        /// <summary>
        /// Declares two parallel families of radio groups. CalculateFor, Method, CalculateMass,
        /// VolCorrFactor, CalValue and StdDensity carry the same group ids as c248 and are copied
        /// to it by ConfigureC248. CalcOptnGp through StdDenOptnGp carry c261's ids and are copied
        /// by ConfigureC261. Option ids must match the embedded ids exactly, because the Configure
        /// methods look up the embedded option with the id taken from here.
        /// </summary>
        protected override void InitOptionGroups()
        {
            base.InitOptionGroups();

            // Starts on ObVol. ConfigureC248 copies each of these five options to c248 one by one,
            // so an added option needs its own copy line there as well as its own activation
            // rules.
            var calculateFor = AddOptionGroup(OptionGroupType.Radio, "CalculateFor", "Calculate", false);
            calculateFor.AddOption("Mass", false);
            calculateFor.AddNamedOption("ObVol", "Observed volume", true);
            calculateFor.AddNamedOption("StdVol", "Standard volume", false);
            calculateFor.AddNamedOption("NormVol", "Normal volume", false);
            calculateFor.AddOption("Energy", false);

            // Method and the groups after it are forwarded by finding whichever option is set and
            // setting that same id on c248, so each needs a selected option whenever ConfigureC248
            // runs; every group here has a default true option.
            var method = AddOptionGroup(OptionGroupType.Radio, "Method", false);
            method.AddOption("Density", true);
            method.AddNamedOption("VolCorrFactor", "Volume correction factor", false);

            // Shown only for Mass under the VolCorrFactor method; choosing StdDensity here then
            // brings in the StdDensity group and the C248VCF intermediate.
            var calMass = AddOptionGroup(OptionGroupType.Radio, "CalculateMass", "Calculate mass using", false);
            calMass.AddNamedOption("LineDensity", "Line density", true);
            calMass.AddNamedOption("StdDensity", "Standard density", false);

            // User Entered starts selected, so a fresh calculation uses the entered
            // C248VolCorrFactor rather than the spool and PTZ inputs.
            var volCorr = AddOptionGroup(OptionGroupType.Radio, "VolCorrFactor", "Volume correction factor", false);
            volCorr.AddNamedOption("User", "User Entered", true);
            volCorr.AddOption("Calculated", false);

            // VolBased starts selected here, the opposite of the c261 counterpart CalValOptnGp
            // further down, which starts on MassBOptn.
            var calVal = AddOptionGroup(OptionGroupType.Radio, "CalValue", "Calorific value", false);
            calVal.AddNamedOption("VolBased", "Volume based", true);
            calVal.AddNamedOption("MassBased", "Mass based", false);

            var stdDen = AddOptionGroup(OptionGroupType.Radio, "StdDensity", "Standard density", false);
            // Uses the AddOption overload that takes a display label instead of AddNamedOption;
            // InitActivations and ConfigureC248 refer to these options only by the ids User and
            // RelDen.
            stdDen.AddOption("User", true, true, "User entered");
            stdDen.AddOption("RelDen", false, true, "Input as relative density");


            // The c261 counterpart of CalculateFor, shown only for the mass meter type, and no
            // option starts selected. Its Mass option is never copied to c261; it only activates
            // MainMassFlowRate, whose value comes from MassFlowRateOutput.
            var calcOptions = AddOptionGroup(OptionGroupType.Radio, "CalcOptnGp", "Calculate", false);
            calcOptions.AddOption("Mass", false);
            calcOptions.AddNamedOption("C_QvOptn", "Observed volume", false);
            calcOptions.AddNamedOption("C_QsOptn", "Standard volume", false);
            calcOptions.AddNamedOption("C_QnOptn", "Normal volume", false);
            calcOptions.AddNamedOption("C_QeOptn", "Energy", false);

            // Starts on MassBOptn, so ConfigureC261 finds a selected option here before the user
            // has touched the group.
            var calValOptions = AddOptionGroup(OptionGroupType.Radio, "CalValOptnGp", "Calorific value", false);
            calValOptions.AddNamedOption("VolBOptn", "Volume based", false);
            calValOptions.AddNamedOption("MassBOptn", "Mass based", true);

            // The c261 counterpart of Method; the option ids differ from the C248 ones, so
            // activation rules for one family never match the other.
            var methOptions = AddOptionGroup(OptionGroupType.Radio, "MethOptnGp", "Density calculation method", false);
            methOptions.AddNamedOption("DensityOptn", "Density", true);
            methOptions.AddNamedOption("VolCorrFacOptn", "Volume correction factor", false);

            // Shown only under the VolCorrFacOptn method, for Qv, Qs, Qn or volume-based energy;
            // the UserEntOptn and CalcOptn rules in InitActivations decide which VCF or PTZ inputs
            // appear.
            var vcfOptions = AddOptionGroup(OptionGroupType.Radio, "VCFOptnGp", "Volume correction factor", false);
            vcfOptions.AddNamedOption("UserEntOptn", "User entered", true);
            vcfOptions.AddNamedOption("CalcOptn", "Calculated", false);

            // Chooses which density the user supplies under the VCF method. Combined with the flow
            // target, it decides which VCF pair and which PTZ sets apply. Unlike the C248
            // CalculateMass group, it also offers a normal density.
            var inputDenOptions = AddOptionGroup(OptionGroupType.Radio, "InputDenOptnGp", "Input density", false);
            inputDenOptions.AddNamedOption("LineDenOptn", "Line density", true);
            inputDenOptions.AddNamedOption("StdDenOptn", "Standard density", false);
            inputDenOptions.AddNamedOption("NormDenOptn", "Normal density", false);

            // Uses the same option ids as the StdDensity group, so the two are told apart only by
            // their group id in every lookup.
            var stdDensityOptions = AddOptionGroup(OptionGroupType.Radio, "StdDenOptnGp", "Standard density", false);
            stdDensityOptions.AddOption("User", true, true, "User entered");
            stdDensityOptions.AddOption("RelDen", false, true, "Input as relative density");
        }

        /// <summary>
        /// Each input added here reaches its embedded object only through an explicit assignment in
        /// ConfigureC248 or ConfigureC261. An input without such an assignment is shown to the user
        /// but never used, and the C248 or C261 prefix keeps the same quantity from clashing
        /// between the two sets.
        /// </summary>
        protected override void InitInputs()
        {
            base.InitInputs();

            // Ensure all C248 and C261 inputs are in SI units
            c248.AllInputsToSiUnit();
            c261.AllInputsToSiUnit();

            #region C248

            // Defaults to zero like most density inputs here; ConfigureC248 copies it to c248's
            // Density input whether or not it is currently shown.
            AddInput("Density", "C248Density", "Density", 0, false,
                new UTDensity(), DensityUnits.Kgperm3);

            // Shown only under the StdDensity User option; the RelDen option hides it in favour of
            // relative density and air density.
            AddInput("Density", "C248StdDensity", "Standard density", 0, false,
                new UTStandardDensity(), StandardDensityUnits.Kgperm3);

            AddInput("Density", "C248NormDensity", "Normal density", 0, false,
                new UTNormalDensity(), NormalDensityUnits.Kgperm3);

            // Relative density and air density appear together only under the StdDensity RelDen
            // option, which also shows the StdDensity intermediate read back from c248.
            AddInput("Density", "C248RelDen", "Relative density", 0, false,
                new UTScalar(), ScalarUnits.Scalar);

            AddInput("Density", "C248DensityAir", "Density of air", 0, false,
                new UTStandardDensity(), StandardDensityUnits.Kgperm3);

            AddInput("Volume correction factor", "C248VolCorrFactor", "Volume correction factor", 0,
                false, new UTScalar(), ScalarUnits.Scalar);

            // Two calorific values with different unit families. CalValue decides which one is
            // shown, the per-standard-volume value for VolBased and the per-mass value for
            // MassBased, but ConfigureC248 copies both to c248 every time.
            AddInput("Calorific value", "C248StdCalValue", "Calorific value", 0, false,
                new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);

            AddInput("Calorific value", "C248MassCalValue", "Calorific value", 0, false,
                new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);

            // These PTZ defaults give base conditions of 15 degrees C, 1.01325 bara and
            // compressibility 1, with line compressibility also 1; the normal temperature and
            // pressure start at 0 while normal compressibility starts at 1.
            AddInput("PTZ", "C248LineCompress", "Line compressibility", 1,
                false, new UTFactor(), FactorUnits.Decimal);

            AddInput("PTZ", "C248BaseTemp", "Base temperature", 15,
                false, new UTTemperature(), TemperatureUnits.Celcius);

            AddInput("PTZ", "C248BasePressure", "Base pressure", 1.01325,
                false, new UTPressure(), PressureUnits.bara);

            AddInput("PTZ", "C248BaseCompress", "Base compressibility", 1,
                false, new UTFactor(), FactorUnits.Decimal);

            // The normal conditions appear only for NormVol with a calculated VCF, in place of the
            // base conditions that Mass, StdVol and volume-based Energy use.
            AddInput("PTZ", "C248NormalTemp", "Base temperature (Normal)", 0, false,
                new UTTemperature(), TemperatureUnits.Celcius);

            AddInput("PTZ", "C248NormalPressure", "Base pressure (Normal)", 0, false,
                new UTPressure(), PressureUnits.bara);

            AddInput("PTZ", "C248NormalCompress", "Base compressibility (Normal)", 1, false,
                new UTFactor(), FactorUnits.Decimal);

            #endregion

            #region C261

            // The C261 set parallels the C248 set, but its compressibilities use the scalar unit
            // type rather than the factor type, and all its PTZ values start at zero rather than
            // at the C248 base conditions.
            AddInput("Density", "C261pInput", "Density", 0, false,
                new UTDensity(), DensityUnits.Kgperm3);

            AddInput("Density", "C261psInput", "Standard density", 0, false,
                new UTStandardDensity(), StandardDensityUnits.Kgperm3);

            AddInput("Density", "C261pnInput", "Normal density", 0, false,
                new UTNormalDensity(), NormalDensityUnits.Kgperm3);

            // The only non-zero density default in either set; it is a UTDensity input, whereas
            // C248DensityAir is a UTStandardDensity input.
            AddInput("Density", "C261pAirInput", "Density of air", 1.22541, false,
                new UTDensity(), DensityUnits.Kgperm3);

            AddInput("Density", "C261RD", "Relative density", 0, false,
                new UTScalar(), ScalarUnits.Scalar);

            // One user-entered VCF for each pair of density kinds: standard and line, normal and
            // line, standard and normal. The target flow and the chosen input density decide which
            // one is shown, through the UserEntOptn rules.
            AddInput("Volume correction factor", "C261VCFslInput", "Standard to line density " +
                "(VCFsl)", 0, false, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Volume correction factor", "C261VCFnlInput", "Normal to line density (VCFnl)",
                0, false, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Volume correction factor", "C261VCFsnInput", "Standard to normal density " +
                "(VCFsn)",
                0, false, new UTScalar(), ScalarUnits.Scalar);

            // Line compressibility for c261. Line temperature and pressure come from the inherited
            // SpoolTemp and SpoolPress inputs, which are the only inputs both embedded objects
            // share.
            AddInput("PTZ", "C261ZInput", "Line compressibility", 0, false,
                new UTScalar(), ScalarUnits.Scalar);

            AddInput("PTZ", "C261TbInput", "Base temperature", 0, false,
                new UTTemperature(), TemperatureUnits.Celcius);

            AddInput("PTZ", "C261PbInput", "Base pressure", 0, false,
                new UTPressure(), PressureUnits.bara);

            AddInput("PTZ", "C261ZbInput", "Base compressibilty", 0, false,
                new UTScalar(), ScalarUnits.Scalar);

            AddInput("PTZ", "C261TnInput", "Normal temperature", 0, false,
                new UTTemperature(), TemperatureUnits.Celcius);

            AddInput("PTZ", "C261PnInput", "Normal pressure", 0, false,
                new UTPressure(), PressureUnits.bara);

            AddInput("PTZ", "C261ZnInput", "Normal compressibilty", 0, false,
                new UTScalar(), ScalarUnits.Scalar);

            // CVvolInput is shown under VolBOptn and CVmassInput under MassBOptn; both are copied
            // to c261 regardless.
            AddInput("Calorific value", "C261CVvolInput", "Real calorific value", 0, false,
                new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);

            AddInput("Calorific value", "C261CVmassInput", "Calorific value", 0, false,
                new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);

            #endregion
        }

        protected override void InitConstants()
        {
            base.InitConstants();
        }

        /// <summary>
        /// Registers each intermediate with the function that yields its value. The first six
        /// expose stages of the inherited flow-rate pipeline, and the rest read c248 or c261
        /// intermediates through GetC248Output or GetC261Output with intermediate set to true.
        /// </summary>
        protected override void InitIntermediates()
        {
            base.InitIntermediates();

            // The volume and mass forms wrap the same FlowRateOutput(0) call and differ only in
            // unit type; the MeterType option decides which one is shown.
            AddIntermediate("Uncorrected flow rate", "UncorrVolRate", "Volume", () =>
                FlowRateOutput(0), false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);

            AddIntermediate("Uncorrected flow rate", "UncorrMassRate", "Mass", () =>
                FlowRateOutput(0), false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            // Both P&T corrected rates come from PTCorrectedFlowRate, which reads stage 2; they
            // are shown only when calibration correction is applied after the spool.
            AddIntermediate("PTCorrected", "P&T corrected flow rate", "PTCorrVolRate",
                "Volume", PTCorrectedFlowRate, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);

            AddIntermediate("PTCorrected", "P&T corrected flow rate", "PTCorrMassRate",
                "Mass", PTCorrectedFlowRate, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            // Both corrected rates come from CorrectedFlowRate. In the after-spool case,
            // CorrVolRate is what ConfigureC248 feeds to c248, and CorrMassRate is what
            // ConfigureC261 and MassFlowRateOutput use.
            AddIntermediate("Corrected flow rate", "CorrVolRate", "Volume", CorrectedFlowRate, false,
                new UTVolumePerTime(), VolumePerTimeUnits.m3pers);

            AddIntermediate("Corrected flow rate", "CorrMassRate", "Mass", CorrectedFlowRate,
                false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            #region C248

            // Every read runs a full ConfigureC248 pass before returning c248's intermediate of
            // this id, so the id must name an intermediate on c248, not an output.
            AddIntermediate("Correction factor", "C248VCF", "VCF", () =>
                GetC248Output("VCF", true), false, new UTScalar(), ScalarUnits.Scalar);

            // VCFn is shown only for NormVol, where it takes the place of the VCF intermediate
            // used by Mass, StdVol and volume-based Energy.
            AddIntermediate("Correction factor", "C248VCFn", "VCFn", () =>
                GetC248Output("VCFn", true), false, new UTScalar(), ScalarUnits.Scalar);

            // Shown only under the StdDensity RelDen option, next to the relative density and air
            // density inputs, in place of the entered standard density.
            AddIntermediate("Density", "StdDensity", "Standard density", () =>
                GetC248Output("StdDensity", true), false, new UTStandardDensity(),
                StandardDensityUnits.Kgperm3);

            #endregion

            #region C261

            // Read back after ConfigureC261. Which VCF intermediate shows depends on the target
            // and the input density; for example, Qv with a standard input density shows VCFsl.
            AddIntermediate("Correction factor", "C261slVCFOutput", "VCFsl", () =>
                GetC261Output("slVCFOutput", true), false, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("Correction factor", "C261nlVCFOutput", "VCFnl", () =>
                GetC261Output("nlVCFOutput", true), false, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("Correction factor", "C261snVCFOutput", "VCFsn", () =>
                GetC261Output("snVCFOutput", true), false, new UTScalar(), ScalarUnits.Scalar);

            // Densities read back from c261 under the VCF method, each shown for the flow target
            // of the same kind: pOutput for Qv, psOutput for Qs and volume-based Qe, pnOutput for
            // Qn.
            AddIntermediate("Density", "C261pOutput", "Density", () =>
                GetC261Output("pOutput", true), false, new UTDensity(),
                DensityUnits.Kgperm3);

            // psOutput is also shown under the StdDenOptnGp RelDen option, so it can appear both
            // from a flow-target rule and from a standard-density rule.
            AddIntermediate("Density", "C261psOutput", "Standard density", () =>
                GetC261Output("psOutput", true), false, new UTStandardDensity(),
                StandardDensityUnits.Kgperm3);

            AddIntermediate("Density", "C261pnOutput", "Normal density", () =>
                GetC261Output("pnOutput", true), false, new UTNormalDensity(),
                NormalDensityUnits.Kgperm3);

            #endregion
        }

        /// <summary>
        /// Apart from MainMassFlowRate, each output reads a c248 or c261 output by id through
        /// GetC248Output or GetC261Output with intermediate set to false.
        /// </summary>
        protected override void InitOutputs()
        {
            base.InitOutputs();

            // Shown only by the CalcOptnGp Mass option. Its value comes from MassFlowRateOutput,
            // which makes the same choice of rate that ConfigureC261 sends to c261 as QmInput.
            AddOutput("Flow rates", "MainMassFlowRate", "Mass",
                MassFlowRateOutput, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            #region Standard Output

            // The C248 outputs are each shown by the CalculateFor option of the same kind, so at
            // most one of them is shown at a time when the group holds a single selection.
            AddOutput("Flow rates", "C248Mass", "Mass", () =>
                GetC248Output("Mass", false), false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            AddOutput("Flow rates", "C248Volume", "Observed volume", () =>
                GetC248Output("Volume", false), false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);

            AddOutput("Flow rates", "C248StdVolume", "Standard volume", () =>
                GetC248Output("StdVolume", false), false, new UTStandardVolumePerTime(),
                StandardVolumePerTimeUnits.m3pers);

            AddOutput("Flow rates", "C248NormVolume", "Normal volume", () =>
                GetC248Output("NormVolume", false), false, new UTNormalVolumePerTime(),
                NormalVolumePerTimeUnits.m3pers);

            // c248's energy rate is shown in GJ per hour, while the c261 energy output below uses
            // MJ per second.
            AddOutput("Flow rates", "C248Energy", "Energy", () =>
                GetC248Output("Energy", false), false, new UTEnergyPerTime(),
                EnergyPerTimeUnits.GJperhr);

            // The C261 outputs are each shown by the matching CalcOptnGp option, C_QvOptn,
            // C_QsOptn, C_QnOptn or C_QeOptn.
            AddOutput("Flow rates", "C261QvOutput", "Observed volume", () =>
                GetC261Output("QvOutput", false), false, new UTVolumePerTime(),
                VolumePerTimeUnits.m3pers);

            AddOutput("Flow rates", "C261QsOutput", "Standard volume", () =>
                GetC261Output("QsOutput", false), false, new UTStandardVolumePerTime(),
                StandardVolumePerTimeUnits.m3pers);

            AddOutput("Flow rates", "C261QnOutput", "Normal volume", () =>
                GetC261Output("QnOutput", false), false, new UTNormalVolumePerTime(),
                NormalVolumePerTimeUnits.m3pers);

            AddOutput("Flow rates", "C261QeOutput", "Energy", () =>
                GetC261Output("QeOutput", false), false, new UTEnergyPerTime(),
                EnergyPerTimeUnits.MJpers);

            #endregion
        }

        /// <summary>
        /// Builds the show-and-hide rules. Each Activates call ties a target group, input,
        /// intermediate or output to an option, with no condition, one further option, or a list of
        /// options. A target can appear in several rules, one for each selection combination that
        /// needs it. All lookups are by id string, so renaming an id elsewhere means changing every
        /// rule here too.
        /// </summary>
        protected override void InitActivations()
        {
            base.InitActivations();

            #region Meter type

            // The volume meter type leads into the C248 family through CalculateFor; the mass
            // meter type leads into the C261 family through CalcOptnGp further down.
            var volume = GetOptionGroup("MeterType").GetOption("Volume");

            volume.Activates(GetOptionGroup("CalculateFor"));
            volume.Activates(GetIntermediate("UncorrVolRate"));

            // The corrected volume rate is shown only when correction is applied and set to flow
            // rate; the P&T corrected rate below only when correction is applied after the spool.
            volume.Activates(GetIntermediate("CorrVolRate"), new List<Option>()
            {
                GetOptionGroup("ApplyCalCorr").GetOption("Apply"),
                GetOptionGroup("CorrectTo").GetOption("FlowRate")
            });

            volume.Activates(GetIntermediate("PTCorrVolRate"), new List<Option>()
            {
                GetOptionGroup("ApplyCalCorr").GetOption("Apply"),
                GetOptionGroup("SpoolCalCorr").GetOption("AfterSpool")
            });

            var mass = GetOptionGroup("MeterType").GetOption("Mass");

            // The mass meter type mirrors the volume rules with the mass intermediates, under the
            // same ApplyCalCorr, CorrectTo and SpoolCalCorr conditions.
            mass.Activates(GetIntermediate("UncorrMassRate"));
            mass.Activates(GetIntermediate("CorrMassRate"), new List<Option>()
            {
                GetOptionGroup("ApplyCalCorr").GetOption("Apply"),
                GetOptionGroup("CorrectTo").GetOption("FlowRate")
            });

            mass.Activates(GetIntermediate("PTCorrMassRate"), new List<Option>()
            {
                GetOptionGroup("ApplyCalCorr").GetOption("Apply"),
                GetOptionGroup("SpoolCalCorr").GetOption("AfterSpool")
            });

            #endregion

            #region Calculate for

            // For Mass, the VCF method brings in CalculateMass and VolCorrFactor. A user VCF then
            // shows C248VolCorrFactor, and a calculated VCF shows the spool temperature and
            // pressure with the C248 line and base PTZ inputs.
            var massCalc = GetOptionGroup("CalculateFor").GetOption("Mass");

            massCalc.Activates(GetOptionGroup("Method"));
            massCalc.Activates(GetOptionGroup("CalculateMass"), GetOptionGroup("Method").GetOption("VolCorrFactor"));
            massCalc.Activates(GetOptionGroup("VolCorrFactor"), GetOptionGroup("Method").GetOption("VolCorrFactor"));
            massCalc.Activates(GetOptionGroup("StdDensity"), GetOptionGroup("CalculateMass").GetOption("StdDensity"));
            // C248Density is registered under two rules: one for the density method, and one for
            // the VCF method with mass based on line density.
            massCalc.Activates(GetInput("C248Density"), GetOptionGroup("Method").GetOption("Density"));
            massCalc.Activates(GetInput("C248Density"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("CalculateMass").GetOption("LineDensity") });
            massCalc.Activates(GetInput("C248VolCorrFactor"), new List<Option>() { GetOptionGroup("VolCorrFactor").GetOption("User"), GetOptionGroup("Method").GetOption("VolCorrFactor") });
            massCalc.Activates(GetInput("SpoolTemp"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            massCalc.Activates(GetInput("SpoolPress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            massCalc.Activates(GetInput("C248LineCompress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            massCalc.Activates(GetInput("C248BaseTemp"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            massCalc.Activates(GetInput("C248BasePressure"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            massCalc.Activates(GetInput("C248BaseCompress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            // For mass, C248VCF is shown only when mass is based on standard density.
            massCalc.Activates(GetIntermediate("C248VCF"), GetOptionGroup("CalculateMass").GetOption("StdDensity"));
            massCalc.Activates(GetOutput("C248Mass"));
            // Observed volume needs no method or density choice; it only shows the c248 volume
            // output.
            GetOptionGroup("CalculateFor").GetOption("ObVol").Activates(GetOutput("C248Volume"));

            // Standard volume always shows C248VCF. Under the density method it also brings in the
            // StdDensity group; under the VCF method it uses the same user or calculated VCF
            // inputs as Mass.
            var stdVol = GetOptionGroup("CalculateFor").GetOption("StdVol");

            stdVol.Activates(GetOptionGroup("Method"));
            stdVol.Activates(GetOptionGroup("StdDensity"), GetOptionGroup("Method").GetOption("Density"));
            stdVol.Activates(GetOptionGroup("VolCorrFactor"), GetOptionGroup("Method").GetOption("VolCorrFactor"));
            stdVol.Activates(GetInput("C248Density"), GetOptionGroup("Method").GetOption("Density"));
            stdVol.Activates(GetInput("C248VolCorrFactor"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("User") });
            stdVol.Activates(GetInput("SpoolTemp"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            stdVol.Activates(GetInput("SpoolPress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            stdVol.Activates(GetInput("C248LineCompress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            stdVol.Activates(GetInput("C248BaseTemp"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            stdVol.Activates(GetInput("C248BasePressure"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            stdVol.Activates(GetInput("C248BaseCompress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            stdVol.Activates(GetIntermediate("C248VCF"));
            stdVol.Activates(GetOutput("C248StdVolume"));

            // Normal volume uses the normal set: C248NormDensity under the density method, the
            // C248 normal PTZ inputs instead of the base ones for a calculated VCF, and C248VCFn
            // instead of C248VCF.
            var normVol = GetOptionGroup("CalculateFor").GetOption("NormVol");

            normVol.Activates(GetOptionGroup("Method"));
            normVol.Activates(GetOptionGroup("VolCorrFactor"), GetOptionGroup("Method").GetOption("VolCorrFactor"));
            normVol.Activates(GetInput("C248Density"), GetOptionGroup("Method").GetOption("Density"));
            normVol.Activates(GetInput("C248NormDensity"), GetOptionGroup("Method").GetOption("Density"));
            normVol.Activates(GetInput("C248VolCorrFactor"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("User") });
            normVol.Activates(GetInput("SpoolTemp"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            normVol.Activates(GetInput("SpoolPress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            normVol.Activates(GetInput("C248LineCompress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            normVol.Activates(GetInput("C248NormalTemp"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            normVol.Activates(GetInput("C248NormalPressure"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            normVol.Activates(GetInput("C248NormalCompress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated") });
            normVol.Activates(GetIntermediate("C248VCFn"));
            normVol.Activates(GetOutput("C248NormVolume"));

            // For energy, a mass-based calorific value needs only C248Density and
            // C248MassCalValue. A volume-based one brings in the Method group and then the same
            // density or VCF inputs as standard volume, each rule also conditioned on VolBased.
            var energy = GetOptionGroup("CalculateFor").GetOption("Energy");

            energy.Activates(GetOptionGroup("CalValue"));
            energy.Activates(GetOptionGroup("Method"), GetOptionGroup("CalValue").GetOption("VolBased"));
            energy.Activates(GetOptionGroup("StdDensity"), new List<Option>() { GetOptionGroup("CalValue").GetOption("VolBased"), GetOptionGroup("Method").GetOption("Density") });
            energy.Activates(GetOptionGroup("VolCorrFactor"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("CalValue").GetOption("VolBased") });
            energy.Activates(GetInput("C248Density"), GetOptionGroup("CalValue").GetOption("MassBased"));
            energy.Activates(GetInput("C248Density"), new List<Option>() { GetOptionGroup("Method").GetOption("Density"), GetOptionGroup("CalValue").GetOption("VolBased") });
            energy.Activates(GetInput("C248StdCalValue"), GetOptionGroup("CalValue").GetOption("VolBased"));
            energy.Activates(GetInput("C248MassCalValue"), GetOptionGroup("CalValue").GetOption("MassBased"));
            energy.Activates(GetInput("C248VolCorrFactor"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("User"), GetOptionGroup("CalValue").GetOption("VolBased") });
            energy.Activates(GetInput("SpoolTemp"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated"), GetOptionGroup("CalValue").GetOption("VolBased") });
            energy.Activates(GetInput("SpoolPress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated"), GetOptionGroup("CalValue").GetOption("VolBased") });
            energy.Activates(GetInput("C248LineCompress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated"), GetOptionGroup("CalValue").GetOption("VolBased") });
            energy.Activates(GetInput("C248BaseTemp"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated"), GetOptionGroup("CalValue").GetOption("VolBased") });
            energy.Activates(GetInput("C248BasePressure"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated"), GetOptionGroup("CalValue").GetOption("VolBased") });
            energy.Activates(GetInput("C248BaseCompress"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("VolCorrFactor").GetOption("Calculated"), GetOptionGroup("CalValue").GetOption("VolBased") });
            energy.Activates(GetIntermediate("C248VCF"), new List<Option>() { GetOptionGroup("Method").GetOption("VolCorrFactor"), GetOptionGroup("CalValue").GetOption("VolBased") });
            energy.Activates(GetOutput("C248Energy"));

            #endregion

            #region Standard Density

            // The StdDensity group is opened by several CalculateFor paths; these rules decide
            // whether the entered standard density or the relative-density inputs and the
            // StdDensity intermediate show.
            var relDen = GetOptionGroup("StdDensity").GetOption("RelDen");

            relDen.Activates(GetInput("C248RelDen"));
            relDen.Activates(GetInput("C248DensityAir"));
            relDen.Activates(GetIntermediate("StdDensity"));
            GetOptionGroup("StdDensity").GetOption("User").Activates(GetInput("C248StdDensity"));
            // The mass meter type opens the C261 family; every later rule here concerns c261
            // groups, inputs and results.
            GetOptionGroup("MeterType").GetOption("Mass").Activates(GetOptionGroup("CalcOptnGp"));
            // MainMassFlowRate is the only item the CalcOptnGp Mass option shows.
            GetOptionGroup("CalcOptnGp").GetOption("Mass").Activates(GetOutput("MainMassFlowRate"));

            // Each VCF intermediate is named by the two density kinds it links. For Qv, whose
            // target is line density, a standard input density shows VCFsl, a normal input density
            // shows VCFnl, and a line input density needs no VCF.
            var calcOptnGp_C_QvOptn = GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn");

            calcOptnGp_C_QvOptn.Activates(GetOptionGroup("MethOptnGp"));
            calcOptnGp_C_QvOptn.Activates(GetInput("C261pInput"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn"));
            calcOptnGp_C_QvOptn.Activates(GetIntermediate("C261slVCFOutput"), new List<Option>() { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            calcOptnGp_C_QvOptn.Activates(GetIntermediate("C261nlVCFOutput"), new List<Option>() { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            calcOptnGp_C_QvOptn.Activates(GetIntermediate("C261pOutput"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"));
            calcOptnGp_C_QvOptn.Activates(GetOutput("C261QvOutput"));

            // Qs links its standard target with a line input (VCFsl) or a normal input (VCFsn),
            // and a standard input needs no VCF. Under the density method, Qs shows StdDenOptnGp
            // instead of an entered line density.
            var calcOptnGp_C_QsOptn = GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn");

            calcOptnGp_C_QsOptn.Activates(GetOptionGroup("MethOptnGp"));
            calcOptnGp_C_QsOptn.Activates(GetOptionGroup("StdDenOptnGp"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn"));
            calcOptnGp_C_QsOptn.Activates(GetIntermediate("C261slVCFOutput"), new List<Option>() { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            calcOptnGp_C_QsOptn.Activates(GetIntermediate("C261snVCFOutput"), new List<Option>() { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            calcOptnGp_C_QsOptn.Activates(GetIntermediate("C261psOutput"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"));
            calcOptnGp_C_QsOptn.Activates(GetOutput("C261QsOutput"));

            // Qn links its normal target with a line input (VCFnl) or a standard input (VCFsn);
            // under the density method it shows the entered normal density.
            var calcOptnGp_C_QnOptn = GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn");

            calcOptnGp_C_QnOptn.Activates(GetOptionGroup("MethOptnGp"));
            calcOptnGp_C_QnOptn.Activates(GetInput("C261pnInput"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn"));
            calcOptnGp_C_QnOptn.Activates(GetIntermediate("C261nlVCFOutput"), new List<Option>() { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            calcOptnGp_C_QnOptn.Activates(GetIntermediate("C261snVCFOutput"), new List<Option>() { GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            calcOptnGp_C_QnOptn.Activates(GetIntermediate("C261pnOutput"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"));
            calcOptnGp_C_QnOptn.Activates(GetOutput("C261QnOutput"));

            // Volume-based energy follows standard volume, with the same VCF pairs, StdDenOptnGp
            // and psOutput, each rule also conditioned on VolBOptn.
            var calcOptnGp_C_QeOptn = GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn");

            calcOptnGp_C_QeOptn.Activates(GetOptionGroup("CalValOptnGp"));
            calcOptnGp_C_QeOptn.Activates(GetOptionGroup("StdDenOptnGp"), new List<Option>() { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("DensityOptn") });
            calcOptnGp_C_QeOptn.Activates(GetIntermediate("C261slVCFOutput"), new List<Option>() { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            calcOptnGp_C_QeOptn.Activates(GetIntermediate("C261snVCFOutput"), new List<Option>() { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn"), GetOptionGroup("VCFOptnGp").GetOption("CalcOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            calcOptnGp_C_QeOptn.Activates(GetIntermediate("C261psOutput"), new List<Option>() { GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn") });
            calcOptnGp_C_QeOptn.Activates(GetOutput("C261QeOutput"));

            // The Qe rules never activate MethOptnGp themselves; for energy it appears through
            // this VolBOptn rule.
            var calValOptnGp_VolBOptn = GetOptionGroup("CalValOptnGp").GetOption("VolBOptn");

            calValOptnGp_VolBOptn.Activates(GetOptionGroup("MethOptnGp"));
            calValOptnGp_VolBOptn.Activates(GetInput("C261CVvolInput"));
            GetOptionGroup("CalValOptnGp").GetOption("MassBOptn").Activates(GetInput("C261CVmassInput"));

            // Each end of the density conversion brings its own PTZ set: a standard end adds Tb,
            // Pb and Zb, a normal end adds Tn, Pn and Zn, and a line end adds the spool
            // temperature, spool pressure and C261ZInput. For example, Qs with a normal input
            // density shows the base and normal sets but not the line set.
            var vcfOptnGp_CalcOptn = GetOptionGroup("VCFOptnGp").GetOption("CalcOptn");

            vcfOptnGp_CalcOptn.Activates(GetInput("C261TbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261PbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261TbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261PbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261TbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261PbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261TbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261PbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261TbInput"), new List<Option>() {
                GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261PbInput"), new List<Option>() {
                GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261TbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261PbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZbInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            // Normal-condition inputs for every pair with a normal end: Qv or Qs with a normal
            // input, Qn with a line or standard input, and volume-based Qe with a normal input.
            vcfOptnGp_CalcOptn.Activates(GetInput("C261TnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261PnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261TnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261PnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261TnInput"), new List<Option>() {
                GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"),
                GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261PnInput"), new List<Option>() {
                GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"),
                GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261TnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261PnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261TnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261PnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            // Line-condition inputs for every pair with a line end: Qv with a standard or normal
            // input, Qs or Qn with a line input, and volume-based Qe with a line input.
            vcfOptnGp_CalcOptn.Activates(GetInput("SpoolTemp"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("SpoolPress"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("SpoolTemp"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("SpoolPress"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("SpoolTemp"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("SpoolPress"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("SpoolTemp"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("SpoolPress"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("SpoolTemp"), new List<Option>() {
                GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("SpoolPress"), new List<Option>() {
                GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_CalcOptn.Activates(GetInput("C261ZInput"), new List<Option>() {
                GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });

            // With a user-entered VCF, the same pairs show an entered factor instead: VCFsl for
            // standard and line, VCFsn for standard and normal, VCFnl for normal and line.
            var vcfOptnGp_UserEntOptn = GetOptionGroup("VCFOptnGp").GetOption("UserEntOptn");

            vcfOptnGp_UserEntOptn.Activates(GetInput("C261VCFslInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_UserEntOptn.Activates(GetInput("C261VCFslInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_UserEntOptn.Activates(GetInput("C261VCFsnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_UserEntOptn.Activates(GetInput("C261VCFsnInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn") });
            vcfOptnGp_UserEntOptn.Activates(GetInput("C261VCFnlInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"), GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_UserEntOptn.Activates(GetInput("C261VCFnlInput"), new List<Option>() { GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"), GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });
            vcfOptnGp_UserEntOptn.Activates(GetInput("C261VCFsnInput"), new List<Option>() {
                GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn") });
            vcfOptnGp_UserEntOptn.Activates(GetInput("C261VCFslInput"), new List<Option>() {
                GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn"),
                GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"),
                GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn") });

            // VCFOptnGp is shown under the VCF method for Qv, Qs, Qn or volume-based energy;
            // InputDenOptnGp is shown under the VCF method with no further condition.
            var methOptnGp_VolCorrFacOptn = GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn");

            methOptnGp_VolCorrFacOptn.Activates(GetOptionGroup("VCFOptnGp"), GetOptionGroup("CalValOptnGp").GetOption("VolBOptn"));
            methOptnGp_VolCorrFacOptn.Activates(GetOptionGroup("VCFOptnGp"), GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn"));
            methOptnGp_VolCorrFacOptn.Activates(GetOptionGroup("VCFOptnGp"), GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn"));
            methOptnGp_VolCorrFacOptn.Activates(GetOptionGroup("VCFOptnGp"), GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn"));
            methOptnGp_VolCorrFacOptn.Activates(GetOptionGroup("InputDenOptnGp"));
            // Each input-density choice shows its own entry: the entered line density, the
            // StdDenOptnGp group for a standard density, or the entered normal density.
            GetOptionGroup("InputDenOptnGp").GetOption("LineDenOptn").Activates(GetInput("C261pInput"));
            GetOptionGroup("InputDenOptnGp").GetOption("StdDenOptn").Activates(GetOptionGroup("StdDenOptnGp"));
            GetOptionGroup("InputDenOptnGp").GetOption("NormDenOptn").Activates(GetInput("C261pnInput"));
            GetOptionGroup("StdDenOptnGp").GetOption("User").Activates(GetInput("C261psInput"));

            // Choosing relative density for c261 shows air density, relative density and the
            // psOutput intermediate read back from c261.
            var stdDenOptnGp_RelDen = GetOptionGroup("StdDenOptnGp").GetOption("RelDen");

            stdDenOptnGp_RelDen.Activates(GetInput("C261pAirInput"));
            stdDenOptnGp_RelDen.Activates(GetInput("C261RD"));
            stdDenOptnGp_RelDen.Activates(GetIntermediate("C261psOutput"));

            #endregion
        }

        /// <summary>
        /// Gives the mass rate after calibration correction when that is applied (stage 2 of the
        /// base flow rate, or the corrected rate after the spool), otherwise the raw base mass rate.
        /// </summary>
        private double MassFlowRateOutput()
        {
            // Example: with correction applied, CorrectTo on FlowRate and SpoolCalCorr on
            // AfterSpool, the next test fails and the CorrMassRate intermediate is returned; with
            // Frequency selected, stage 2 is returned whatever the spool option.
            if (GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue)
            {
                bool frequency = GetOptionGroup("CorrectTo").GetOption("Frequency").BoolValue;

                if (frequency || GetOptionGroup("SpoolCalCorr").GetOption("BeforeSpool").BoolValue)
                {
                    return FlowRateOutput(2);
                }

                return (double)GetIntermediate("CorrMassRate").OutputUnit;
            }
            else
            {
                // With no correction, the base MassFlowRate output is returned even though the
                // constructor excluded it from activation.
                return (double)GetOutput("MassFlowRate").OutputUnit;
            }
        }

        /// <summary>
        /// Serves both P&amp;T corrected intermediates, so the volume and mass forms show the same
        /// stage-2 number in different unit types.
        /// </summary>
        private double PTCorrectedFlowRate()
        {
            return FlowRateOutput(2);
        }

        private double CorrectedFlowRate()
        {
            // ApplyCalCorr is not tested here; the corrected intermediates are shown only by rules
            // that require correction to be applied.
            if (GetOptionGroup("SpoolCalCorr").GetOption("BeforeSpool").BoolValue)
            {
                return FlowRateOutput(1);
            }

            // The return value is dropped here, and the method's result comes from CorrectedOutput
            // alone.
            FlowRateOutput(2);
            return CorrectedOutput();
        }

        #region C248/261 configure methods

        /// <summary>
        /// Hard codes the options that will compute C248
        /// </summary>
        private void ConfigureC248()
        {
            #region Options

            // Configure C248 algorithm from this calculation's options.
            c248.GetOptionGroup("CalculateFor").GetOption("ObVol").Value =
                GetOptionGroup("CalculateFor").GetOption("ObVol").BoolValue;

            // All five CalculateFor flags are copied as true or false, so c248 sees exactly the
            // current selection, and a flag left over from an earlier call is cleared.
            c248.GetOptionGroup("CalculateFor").GetOption("Mass").Value =
                GetOptionGroup("CalculateFor").GetOption("Mass").BoolValue;

            c248.GetOptionGroup("CalculateFor").GetOption("StdVol").Value =
                GetOptionGroup("CalculateFor").GetOption("StdVol").BoolValue;

            c248.GetOptionGroup("CalculateFor").GetOption("NormVol").Value =
                GetOptionGroup("CalculateFor").GetOption("NormVol").BoolValue;

            c248.GetOptionGroup("CalculateFor").GetOption("Energy").Value =
                GetOptionGroup("CalculateFor").GetOption("Energy").BoolValue;

            // The remaining groups are forwarded differently: only the selected option is found
            // and set true on c248 by id, and no option is set false. If a group has no selection,
            // FirstOrDefault returns null and reading Id throws a NullReferenceException, so each
            // of these groups needs a selected option.
            var method = GetOptionGroup("Method").Options.Where(x => x.BoolValue).FirstOrDefault();

            c248.GetOptionGroup("Method").GetOption(method.Id).Value = true;

            var calMass = GetOptionGroup("CalculateMass").Options.Where(x => x.BoolValue).FirstOrDefault();

            c248.GetOptionGroup("CalculateMass").GetOption(calMass.Id).Value = true;

            var volCorrFactor = GetOptionGroup("VolCorrFactor").Options.Where(x => x.BoolValue).FirstOrDefault();

            c248.GetOptionGroup("VolCorrFactor").GetOption(volCorrFactor.Id).Value = true;

            var calValOption = GetOptionGroup("CalValue").Options.Where(x => x.BoolValue).FirstOrDefault();

            c248.GetOptionGroup("CalValue").GetOption(calValOption.Id).Value = true;

            var stdDenOption = GetOptionGroup("StdDensity").Options.Where(x => x.BoolValue).FirstOrDefault();

            c248.GetOptionGroup("StdDensity").GetOption(stdDenOption.Id).Value = true;

            #endregion

            #region Inputs

            // Chooses the volume rate fed to c248. Correction to frequency and correction before
            // the spool both take stage 2. Correction to flow rate after the spool takes the
            // CorrVolRate intermediate, which is backed by CorrectedFlowRate, and no correction
            // takes the base VolFlowRate output.
            if (GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue)
            {
                if (GetOptionGroup("CorrectTo").GetOption("Frequency").BoolValue)
                {
                    // P&T pulses corrected to frequency    
                    c248.GetInput("VolFlowRate").Value = FlowRateOutput(2);
                }
                else if (GetOptionGroup("SpoolCalCorr").GetOption("BeforeSpool").BoolValue)
                {
                    // P&T pulses corrected to flow rate before spool
                    c248.GetInput("VolFlowRate").Value = FlowRateOutput(2);
                }
                else
                {
                    // P&T pulses corrected to flow rate after spool            
                    c248.GetInput("VolFlowRate").Value = (double)GetIntermediate("CorrVolRate").OutputUnit;
                }
            }
            else
            {
                c248.GetInput("VolFlowRate").Value = (double)GetOutput("VolFlowRate").OutputUnit;
            }

            // Every C248 input is copied from its InputUnit whether or not it is shown. The
            // embedded ids are the local ids without the C248 prefix, apart from the two spool
            // inputs.
            c248.GetInput("Density").Value = (double)GetInput("C248Density").InputUnit;
            c248.GetInput("StdDensity").Value = (double)GetInput("C248StdDensity").InputUnit;
            c248.GetInput("NormDensity").Value = (double)GetInput("C248NormDensity").InputUnit;
            c248.GetInput("RelDen").Value = (double)GetInput("C248RelDen").InputUnit;
            c248.GetInput("DensityAir").Value = (double)GetInput("C248DensityAir").InputUnit;
            c248.GetInput("VolCorrFactor").Value = (double)GetInput("C248VolCorrFactor").InputUnit;
            c248.GetInput("StdCalValue").Value = (double)GetInput("C248StdCalValue").InputUnit;
            c248.GetInput("MassCalValue").Value = (double)GetInput("C248MassCalValue").InputUnit;
            // The inherited spool temperature and pressure become c248's line temperature and
            // pressure; ConfigureC261 sends the same two inputs to c261 as TInput and PInput.
            c248.GetInput("LineTemp").Value = (double)GetInput("SpoolTemp").InputUnit;
            c248.GetInput("LinePressure").Value = (double)GetInput("SpoolPress").InputUnit;
            c248.GetInput("LineCompress").Value = (double)GetInput("C248LineCompress").InputUnit;
            c248.GetInput("BaseTemp").Value = (double)GetInput("C248BaseTemp").InputUnit;
            c248.GetInput("BasePressure").Value = (double)GetInput("C248BasePressure").InputUnit;
            c248.GetInput("BaseCompress").Value = (double)GetInput("C248BaseCompress").InputUnit;
            c248.GetInput("NormalTemp").Value = (double)GetInput("C248NormalTemp").InputUnit;
            c248.GetInput("NormalPressure").Value = (double)GetInput("C248NormalPressure").InputUnit;
            c248.GetInput("NormalCompress").Value = (double)GetInput("C248NormalCompress").InputUnit;

            #endregion
        }

        /// <summary>
        /// Hard codes the options that will compute C261
        /// </summary>
        private void ConfigureC261()
        {
            #region Options

            // Configure C261's  options    
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").Value = GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn").BoolValue;
            // All four flow-target flags are copied as true or false; the CalcOptnGp Mass option
            // has no counterpart on c261 and is not sent.
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").Value = GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn").BoolValue;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").Value = GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn").BoolValue;
            c261.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").Value = GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn").BoolValue;

            // As in ConfigureC248, only the selected option is set true on c261, and a group with
            // no selection makes the Id read throw.
            var calValOption = GetOptionGroup("CalValOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();

            c261.GetOptionGroup("CalValOptnGp").GetOption(calValOption.Id).Value = true;

            var metOption = GetOptionGroup("MethOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();

            c261.GetOptionGroup("MethOptnGp").GetOption(metOption.Id).Value = true;

            var vcfOption = GetOptionGroup("VCFOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();

            c261.GetOptionGroup("VCFOptnGp").GetOption(vcfOption.Id).Value = true;

            var inputDenOption = GetOptionGroup("InputDenOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();

            c261.GetOptionGroup("InputDenOptnGp").GetOption(inputDenOption.Id).Value = true;

            var stdDenOption = GetOptionGroup("StdDenOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();

            c261.GetOptionGroup("StdDenOptnGp").GetOption(stdDenOption.Id).Value = true;

            #endregion

            #region Inputs

            // The same three-way choice as in ConfigureC248, made on mass rates: stage 2, the
            // CorrMassRate intermediate, or the base MassFlowRate output. It matches
            // MassFlowRateOutput case by case, so MainMassFlowRate equals the rate c261 receives.
            if (GetOptionGroup("ApplyCalCorr").GetOption("Apply").BoolValue)
            {
                if (GetOptionGroup("CorrectTo").GetOption("Frequency").BoolValue)
                {
                    // P&T pulses corrected to frequency    
                    c261.GetInput("QmInput").Value = FlowRateOutput(2);
                }
                else if (GetOptionGroup("SpoolCalCorr").GetOption("BeforeSpool").BoolValue)
                {
                    // P&T pulses corrected to flow rate before spool
                    c261.GetInput("QmInput").Value = FlowRateOutput(2);
                }
                else
                {
                    // P&T pulses corrected to flow rate after spool            
                    c261.GetInput("QmInput").Value = (double)GetIntermediate("CorrMassRate").OutputUnit;
                }
            }
            else
            {
                c261.GetInput("QmInput").Value = (double)GetOutput("MassFlowRate").OutputUnit;
            }

            // Each C261 input is copied regardless of whether it is shown; only TInput and PInput
            // come from the inherited spool inputs instead of a C261-prefixed input.
            c261.GetInput("pInput").Value = (double)GetInput("C261pInput").InputUnit;
            c261.GetInput("psInput").Value = (double)GetInput("C261psInput").InputUnit;
            c261.GetInput("pnInput").Value = (double)GetInput("C261pnInput").InputUnit;
            c261.GetInput("pAirInput").Value = (double)GetInput("C261pAirInput").InputUnit;
            c261.GetInput("RD").Value = (double)GetInput("C261RD").InputUnit;
            c261.GetInput("VCFslInput").Value = (double)GetInput("C261VCFslInput").InputUnit;
            c261.GetInput("VCFnlInput").Value = (double)GetInput("C261VCFnlInput").InputUnit;
            c261.GetInput("VCFsnInput").Value = (double)GetInput("C261VCFsnInput").InputUnit;
            c261.GetInput("TInput").Value = (double)GetInput("SpoolTemp").InputUnit;
            c261.GetInput("PInput").Value = (double)GetInput("SpoolPress").InputUnit;
            c261.GetInput("ZInput").Value = (double)GetInput("C261ZInput").InputUnit;
            c261.GetInput("TbInput").Value = (double)GetInput("C261TbInput").InputUnit;
            c261.GetInput("PbInput").Value = (double)GetInput("C261PbInput").InputUnit;
            c261.GetInput("ZbInput").Value = (double)GetInput("C261ZbInput").InputUnit;
            c261.GetInput("TnInput").Value = (double)GetInput("C261TnInput").InputUnit;
            c261.GetInput("PnInput").Value = (double)GetInput("C261PnInput").InputUnit;
            c261.GetInput("ZnInput").Value = (double)GetInput("C261ZnInput").InputUnit;
            c261.GetInput("CVvolInput").Value = (double)GetInput("C261CVvolInput").InputUnit;
            c261.GetInput("CVmassInput").Value = (double)GetInput("C261CVmassInput").InputUnit;

            #endregion
        }

        /// <summary>
        /// Configures C248 and gets an output.
        /// </summary>
        private double GetC248Output(string id, bool intermediate)
        {
            // Reconfigures c248 on every call, so each result reflects the current options and
            // inputs. Reading several c248 results repeats the whole copy, including the flow-rate
            // choice, once for each result.
            ConfigureC248();

            // The flag chooses between c248's intermediate and output collections, so the id must
            // exist in the collection chosen.
            if (intermediate)
            {
                return (double)c248.GetIntermediate(id).OutputUnit;
            }
            else
            {
                return (double)c248.GetOutput(id).OutputUnit;
            }
        }

        /// <summary>
        /// Configures C261 and gets an output.
        /// </summary>
        private double GetC261Output(string id, bool intermediate)
        {
            // Reconfigures c261 on every call in the same way; for example, reading the
            // C261psOutput intermediate and the C261QsOutput output runs ConfigureC261 twice.
            ConfigureC261();

            // The flag chooses between c261's intermediate and output collections; the ids come
            // from the lambdas registered in InitIntermediates and InitOutputs.
            if (intermediate)
            {
                return (double)c261.GetIntermediate(id).OutputUnit;
            }
            else
            {
                return (double)c261.GetOutput(id).OutputUnit;
            }
        }

        #endregion
    }
}
