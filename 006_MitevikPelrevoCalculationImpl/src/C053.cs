/*
 * Builds a pulse-output gas totalisation on top of C051, and keeps a private C203 instance for
 * elapsed time, start/end totals and the total outputs. The overridden Init methods do the setup:
 * they add a TotMeth radio group (injected frequency or injected pulses), borrow C203's option
 * groups and inputs, wrap several base intermediates and outputs under new ids, and then wire
 * which items each option activates. Under InFreq, the Total and Displayed outputs go through
 * Get203Output, which copies this calculation's current rates into c203's inputs before reading
 * the C203 result. Under InPulses, the Injected outputs are computed here from the Pulses input.
 * The constructor then excludes base items that this calculation exposes differently or not at
 * all.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Every private calculation method below branches on MeterType Volume at call time. Option
    /// changes take effect on the next evaluation, with no cached result to refresh.
    /// </summary>
    public class C053 : C051
    {
        public const string CalcTitle = "Gas Totalisation - Pulse Output Meter";
        public const string CalcCRef = "C053";
        /// <summary>
        /// FRef is null for this calculation and is assigned to the FRef property unchanged.
        /// </summary>
        public const string CalcFRef = null;
        public const string CalcKRef = "K135";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "10/01/2014";

        /// <summary>
        /// C# runs field initializers before the base constructor. So c203 already exists if the
        /// base constructor calls the overridden Init methods, which use it throughout.
        /// </summary>
        private C203 c203 = new C203();
 
        public C053()
            : base()
        {
            // Copies the constants onto the properties inherited from the base, so each instance
            // reports the same identity.
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The fixed en-GB culture makes the parse read the string day first on any machine
            // culture. The false argument turns off user overrides of that culture.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Uncorrected values come from the same place as the 'normal' input values
            // In calc 049 there is no distinction between indicated and corrected rates
            // and the intermediates for uncorrected are excluded.
            c203.GetOptionGroup("CalculateFor").GetOption("ObVol").Value = false;
            // Excluding these base intermediates does not remove them. InitIntermediates exposes
            // their values again as C051UncorrVolRate and the like, and InitActivations gates
            // those wrappers on MeterType, ApplyCalCorr Apply and TotMeth InFreq.
            this.ExcludeActivation(this.GetIntermediate("UncorrVolRate"));
            this.ExcludeActivation(this.GetIntermediate("UncorrMassRate"));
            this.ExcludeActivation(this.GetIntermediate("CorrVolRate"));
            this.ExcludeActivation(this.GetIntermediate("CorrMassRate"));

            // There are no outputs for indicated values
            this.ExcludeActivation(this.GetOutput("C248Mass"));
            // These excluded outputs are still read. ConfigureC203 feeds them into c203 for a
            // volume meter, and the C248Freq outputs return their values unchanged.
            this.ExcludeActivation(this.GetOutput("C248Volume"));
            this.ExcludeActivation(this.GetOutput("C248StdVolume"));
            this.ExcludeActivation(this.GetOutput("C248NormVolume"));
            this.ExcludeActivation(this.GetOutput("C248Energy"));
            // The C261 outputs are likewise still read. ConfigureC203 uses them for a mass meter,
            // and the C261Freq outputs re-expose them.
            this.ExcludeActivation(this.GetOutput("C261QvOutput")); // Volume
            this.ExcludeActivation(this.GetOutput("C261QsOutput")); // Standard volume
            this.ExcludeActivation(this.GetOutput("C261QnOutput")); // Normal volume
            this.ExcludeActivation(this.GetOutput("C261QeOutput"));

            // Calc 049 has two mass rates; MainMassFlowRate and C261wOutput, they are
            // the same so one is redundant
            this.ExcludeActivation(this.GetOutput("MainMassFlowRate"));
                        
            // What was an intermediate in C051 becomes a quantity in C049
            this.ExcludeActivation(this.GetIntermediate("KFactorVol"));
            // The K-factors are read as inputs instead. ObservedVolumeOutput reads KFactorVol, and
            // MassOutput reads KFactorMass and KFactorMassPerPulse.
            this.ExcludeActivation(this.GetIntermediate("KFactorPulsesPerMass"));
            this.ExcludeActivation(this.GetIntermediate("KFactorMassPerPulse"));
            // The injected totals obtain Ctsm, Cpsm and PCF through GetCtsmValue, GetCpsmValue and
            // GetPCFValue rather than through these intermediates.
            this.ExcludeActivation(this.GetIntermediate("Ctsm"));
            this.ExcludeActivation(this.GetIntermediate("Cpsm"));
            this.ExcludeActivation(this.GetIntermediate("PCF"));

            // For method 'InFreq' there's always only one option is selected It would
            // be nice to 'tie' these together but it is not currently possible (e.g.
            // when the option group becomes active it would be automatically checked.
            // I.e. when the 'didactivate' of the option group is called.) So do it
            // manually
            this.GetOptionGroup("CorrectTo").GetOption("FlowRate").Value = true;
            // The value is set before the group is excluded, so FlowRate stays selected while the
            // group takes no further part in activation.
            this.ExcludeActivation(this.GetOptionGroup("CorrectTo"));
        }

        /// <summary>
        /// The base groups are created first. That order is needed because ApplyCalCorr must exist
        /// when it is deactivated at the end of this method.
        /// </summary>
        protected override void InitOptionGroups()
        {
            base.InitOptionGroups();
            // Make an additional group
            OptionGroup og = this.AddOptionGroup(OptionGroupType.Radio, "TotMeth", "Method", true);
            // Everything later branches on this choice. InFreq routes totals through c203, and
            // InPulses routes them through the Injected outputs computed from the Pulses input.
            og.AddOption("InFreq", true, true, "Injected frequency");
            og.AddOption("InPulses", false, true, "Injected pulses");
            // ElapsedTime and Totals come from c203, so their options line up with the c203 inputs
            // and outputs borrowed below. InitActivations uses them to drive Duration, Start, End
            // and the Start/End totals.
            this.AddOptionGroup(c203.GetOptionGroup("ElapsedTime"), false);
            this.AddOptionGroup(c203.GetOptionGroup("Totals"));
            // ApplyCalCorr starts inactive. InitActivations lets the InFreq option activate it,
            // together with the wrapped corrected and uncorrected rate intermediates.
            this.GetOptionGroup("ApplyCalCorr").IsActive = false;
        }

        protected override void InitInputs()
        {
            // The pulse count is a dimensionless scalar created with 0.0. It is added before
            // base.InitInputs runs, so it is registered ahead of the base inputs.
            // ObservedVolumeOutput and MassOutput read it as the raw count Q.
            AddInput("Inputs", "Pulses", "Injected pulses", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            base.InitInputs();
            // c203 is switched to SI units before any of its inputs are borrowed, so the borrowed
            // time and total inputs arrive in SI units.
            c203.AllInputsToSiUnit();
            // Freq starts inactive. The InFreq option activates it in InitActivations, so a
            // frequency is requested when that method is chosen.
            this.GetInput("Freq").IsActive = false;

            // Add the same inputs as calc 203 and set units and labels to match
            AddInput(c203.GetInput("Duration"), "Time");
            AddInput(c203.GetInput("Start"), "Time");
            AddInput(c203.GetInput("End"), "Time");
            AddInput(c203.GetInput("StartMass"), "Start total");
            AddInput(c203.GetInput("StartVolume"), "Start total");
            AddInput(c203.GetInput("StartStdVolume"), "Start total");
            AddInput(c203.GetInput("StartNormVolume"), "Start total");
            AddInput(c203.GetInput("StartEnergy"), "Start total");
            // The rename happens after AddInput, so it sets the label this calculation shows for
            // the volume total. The same is done for EndVolume below.
            this.GetInput("StartVolume").Name = "Observed volume";
            AddInput(c203.GetInput("EndMass"), "End total");
            AddInput(c203.GetInput("EndVolume"), "End total");
            AddInput(c203.GetInput("EndStdVolume"), "End total");
            AddInput(c203.GetInput("EndNormVolume"), "End total");
            AddInput(c203.GetInput("EndEnergy"), "End total");
            this.GetInput("EndVolume").Name = "Observed volume";
        }

        protected override void InitConstants()
        {
            base.InitConstants();
        }

        protected override void InitIntermediates()
        {
            base.InitIntermediates();
            // Each wrapper returns the current value of an excluded base intermediate, read lazily
            // through its lambda at evaluation time. The new C051 id lets these values be
            // activated under rules of their own.
            AddIntermediate("Uncorrected flow rate", "C051UncorrVolRate", "Volume", () => { return (double)this.GetIntermediate("UncorrVolRate").OutputUnit; }, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddIntermediate("Uncorrected flow rate", "C051UncorrMassRate", "Mass", () => { return (double)this.GetIntermediate("UncorrMassRate").OutputUnit; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddIntermediate("Corrected flow rate", "C051CorrVolRate", "Volume", () => { return (double)this.GetIntermediate("CorrVolRate").OutputUnit; }, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddIntermediate("Corrected flow rate", "C051CorrMassRate", "Mass", () => { return (double)this.GetIntermediate("CorrMassRate").OutputUnit; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        }
        protected override void InitOutputs()
        {
            // Base outputs are created first, so the lambdas below can refer to MainMassFlowRate
            // and the C248/C261 outputs by id.
            base.InitOutputs();

            // Get a clone of the C203 outputs, with default unit for configuration (method)
            this.AddOutput("Duration", "Duration", () => { return Get203Output("Duration"); }, false, new UTTime(), TimeUnits.s);
            this.AddOutput("Totals", "TotalMass", "Mass", () => { return Get203Output("TotalMass"); }, false, new UTMass(), MassUnits.Kg);
            this.AddOutput("Totals", "TotalVolume", "Observed volume", () => { return Get203Output("TotalVolume"); }, false, new UTVolume(), VolumeUnits.m3);
            this.AddOutput("Totals", "TotalStdVolume", "Standard volume", () => { return Get203Output("TotalStdVolume"); }, false, new UTStandardVolume(), StandardVolumeUnits.m3);
            this.AddOutput("Totals", "TotalNormVolume", "Normal volume", () => { return Get203Output("TotalNormVolume"); }, false, new UTNormalVolume(), NormalVolumeUnits.m3);
            this.AddOutput("Totals", "TotalEnergy", "Energy", () => { return Get203Output("TotalEnergy"); }, false, new UTEnergy(), EnergyUnits.MJ);
            this.AddOutput("Displayed Totals", "DisplayedMass", "Mass", () => { return Get203Output("DisplayedMass"); }, false, new UTMass(), MassUnits.Kg);
            this.AddOutput("Displayed Totals", "DisplayedVolume", "Observed volume", () => { return Get203Output("DisplayedVolume"); }, false, new UTVolume(), VolumeUnits.m3);
            this.AddOutput("Displayed Totals", "DisplayedStdVolume", "Standard volume", () => { return Get203Output("DisplayedStdVolume"); }, false, new UTStandardVolume(), StandardVolumeUnits.m3);
            this.AddOutput("Displayed Totals", "DisplayedNormVolume", "Normal volume", () => { return Get203Output("DisplayedNormVolume"); }, false, new UTNormalVolume(), NormalVolumeUnits.m3);
            this.AddOutput("Displayed Totals", "DisplayedEnergy", "Energy", () => { return Get203Output("DisplayedEnergy"); }, false, new UTEnergy(), EnergyUnits.MJ);

            // Injected totals outputs
            this.AddOutput("Totals", "InjectedMass", "Mass", this.MassOutput, false, new UTMass(), MassUnits.Kg);
            // NOTE: this is the (C248) Observed Volume (Qv output), NOT the corrected volume
            this.AddOutput("Totals", "InjectedVol", "Observed volume", this.ObservedVolumeOutput, false, new UTVolume(), VolumeUnits.m3);
            this.AddOutput("Totals", "InjectedStdVol", "Standard volume", this.StandardVolumeOutput, false, new UTStandardVolume(), StandardVolumeUnits.m3);
            this.AddOutput("Totals", "InjectedNormVol", "Normal volume", this.NormalVolumeOutput, false, new UTNormalVolume(), NormalVolumeUnits.m3);
            this.AddOutput("Totals", "InjectedEnergy", "Energy", this.EnergyOutput, false, new UTEnergy(), EnergyUnits.MJ);

            // Frequency outputs - a bit pointless as all the outputs are in each group, but they're there so we keep them.
            this.AddOutput("Flow rates", "C051FreqMass", "Mass", () => { return (double)GetOutput("MainMassFlowRate").OutputUnit; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            this.AddOutput("Flow rates", "C261FreqObserved", "Observed volume", () => { return (double)GetOutput("C261QvOutput").OutputUnit; }, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            this.AddOutput("Flow rates", "C261FreqStandard", "Standard volume", () => { return (double)GetOutput("C261QsOutput").OutputUnit; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            this.AddOutput("Flow rates", "C261FreqNormal", "Normal volume", () => { return (double)GetOutput("C261QnOutput").OutputUnit; }, false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);
            this.AddOutput("Flow rates", "C261FreqEnergy", "Energy", () => { return (double)GetOutput("C261QeOutput").OutputUnit; }, false, new UTEnergyPerTime(), EnergyPerTimeUnits.GJpers);
            this.AddOutput("Flow rates", "C248FreqMass", "Mass", () => { return (double)GetOutput("C248Mass").OutputUnit; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            this.AddOutput("Flow rates", "C248FreqObserved", "Observed volume", () => { return (double)GetOutput("C248Volume").OutputUnit; }, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            this.AddOutput("Flow rates", "C248FreqStandard", "Standard volume", () => { return (double)GetOutput("C248StdVolume").OutputUnit; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            this.AddOutput("Flow rates", "C248FreqNormal", "Normal volume", () => { return (double)GetOutput("C248NormVolume").OutputUnit; }, false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3pers);
            // The default energy unit here is J/s, while C261FreqEnergy uses GJ/s.
            this.AddOutput("Flow rates", "C248FreqEnergy", "Energy", () => { return (double)GetOutput("C248Energy").OutputUnit; }, false, new UTEnergyPerTime(), EnergyPerTimeUnits.Jpers);
        }

        protected override void InitActivations()
        {
            // For each quantity, the same pattern is applied twice, once under the CalculateFor
            // option and once under the matching CalcOptnGp option. The Start/End inputs and the
            // Displayed output pair with Totals StartEnd. The Total and frequency outputs pair
            // with TotMeth InFreq. The Injected output pairs with TotMeth InPulses.
            base.InitActivations();
            // MeterType = Mass
            Option parentOption = this.GetOptionGroup("MeterType").GetOption("Mass");
            // Each wrapped mass-rate intermediate is activated by the Mass meter type along with a
            // list of two more options, ApplyCalCorr Apply and TotMeth InFreq.
            parentOption.Activates(this.GetIntermediate("C051UncorrMassRate"), new List<Option>() { GetOptionGroup("ApplyCalCorr").GetOption("Apply"), GetOptionGroup("TotMeth").GetOption("InFreq") });
            parentOption.Activates(this.GetIntermediate("C051CorrMassRate"), new List<Option>() { GetOptionGroup("ApplyCalCorr").GetOption("Apply"), GetOptionGroup("TotMeth").GetOption("InFreq") });
            // MassUnit is re-activated under InPulses because MassOutput reads it to choose
            // between the pulses-per-mass and mass-per-pulse K-factor forms.
            parentOption.ReActivates(this.GetOptionGroup("MassUnit"), GetOptionGroup("TotMeth").GetOption("InPulses"));

            // Volume
            parentOption = this.GetOptionGroup("MeterType").GetOption("Volume");
            parentOption.Activates(this.GetIntermediate("C051UncorrVolRate"), new List<Option>() { GetOptionGroup("ApplyCalCorr").GetOption("Apply"), GetOptionGroup("TotMeth").GetOption("InFreq") });
            parentOption.Activates(this.GetIntermediate("C051CorrVolRate"), new List<Option>() { GetOptionGroup("ApplyCalCorr").GetOption("Apply"), GetOptionGroup("TotMeth").GetOption("InFreq") });

            // ElapsedTime = Duration
            this.GetOptionGroup("ElapsedTime").GetOption("Duration").Activates(this.GetInput("Duration"));
            // ElapsedTime = Start(End
            parentOption = this.GetOptionGroup("ElapsedTime").GetOption("StartEnd");
            // With StartEnd, the elapsed time comes from the Start and End inputs, and the
            // borrowed Duration output is activated to show the result.
            parentOption.Activates(this.GetInput("Start"));
            parentOption.Activates(this.GetInput("End"));
            parentOption.Activates(this.GetOutput("Duration"));

            // Method
            parentOption = this.GetOptionGroup("TotMeth").GetOption("InFreq");
            // These three items were deactivated earlier in InitOptionGroups and InitInputs. This
            // is where they get switched back on, under injected frequency.
            parentOption.Activates(this.GetOptionGroup("ElapsedTime"));
            parentOption.Activates(this.GetOptionGroup("ApplyCalCorr"));
            parentOption.Activates(this.GetInput("Freq"));
            // Pulses is the count that every Injected output depends on, directly or through
            // InjectedMass and InjectedVol.
            this.GetOptionGroup("TotMeth").GetOption("InPulses").Activates(this.GetInput("Pulses"));

            // Calc for
            // Volume (C51 and C261)
            parentOption = this.GetOptionGroup("CalculateFor").GetOption("ObVol");
            // The C_QvOptn block below repeats this wiring, with C261FreqObserved in place of
            // C248FreqObserved.
            parentOption.Activates(this.GetInput("StartVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetInput("EndVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("TotalVolume"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            parentOption.Activates(this.GetOutput("DisplayedVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("InjectedVol"), this.GetOptionGroup("TotMeth").GetOption("InPulses"));
            parentOption.Activates(this.GetOutput("C248FreqObserved"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            // Mass (C51 and C261)
            parentOption = this.GetOptionGroup("CalculateFor").GetOption("Mass");
            parentOption.Activates(this.GetInput("StartMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetInput("EndMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("TotalMass"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            parentOption.Activates(this.GetOutput("DisplayedMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("InjectedMass"), this.GetOptionGroup("TotMeth").GetOption("InPulses"));
            parentOption.Activates(this.GetOutput("C248FreqMass"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            // StdVol (C51 and C261)
            parentOption = this.GetOptionGroup("CalculateFor").GetOption("StdVol");
            parentOption.Activates(this.GetInput("StartStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetInput("EndStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("TotalStdVolume"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            parentOption.Activates(this.GetOutput("DisplayedStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("InjectedStdVol"), this.GetOptionGroup("TotMeth").GetOption("InPulses"));
            parentOption.Activates(this.GetOutput("C248FreqStandard"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            // NormVol (C51 and C261)
            parentOption = this.GetOptionGroup("CalculateFor").GetOption("NormVol");
            parentOption.Activates(this.GetInput("StartNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetInput("EndNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("TotalNormVolume"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            parentOption.Activates(this.GetOutput("DisplayedNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("InjectedNormVol"), this.GetOptionGroup("TotMeth").GetOption("InPulses"));
            parentOption.Activates(this.GetOutput("C248FreqNormal"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            // Energy (C51 and C261)
            parentOption = this.GetOptionGroup("CalculateFor").GetOption("Energy");
            parentOption.Activates(this.GetInput("StartEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetInput("EndEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("TotalEnergy"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            parentOption.Activates(this.GetOutput("DisplayedEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("InjectedEnergy"), this.GetOptionGroup("TotMeth").GetOption("InPulses"));
            parentOption.Activates(this.GetOutput("C248FreqEnergy"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));

            // Observed volume (CorrectFlowRates)
            parentOption = this.GetOptionGroup("CalcOptnGp").GetOption("C_QvOptn");
            parentOption.Activates(this.GetInput("StartVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetInput("EndVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("TotalVolume"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            parentOption.Activates(this.GetOutput("DisplayedVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("InjectedVol"), this.GetOptionGroup("TotMeth").GetOption("InPulses"));
            parentOption.Activates(this.GetOutput("C261FreqObserved"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            // Mass (C261)
            parentOption = this.GetOptionGroup("CalcOptnGp").GetOption("Mass");
            // The CalcOptnGp blocks mirror the CalculateFor blocks above. The only differences are
            // their frequency outputs: C261Freq outputs, or C051FreqMass for mass.
            parentOption.Activates(this.GetInput("StartMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetInput("EndMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("TotalMass"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            parentOption.Activates(this.GetOutput("DisplayedMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("InjectedMass"), this.GetOptionGroup("TotMeth").GetOption("InPulses"));
            parentOption.Activates(this.GetOutput("C051FreqMass"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            // Standard volume (C261)
            parentOption = this.GetOptionGroup("CalcOptnGp").GetOption("C_QsOptn");
            parentOption.Activates(this.GetInput("StartStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetInput("EndStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("TotalStdVolume"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            parentOption.Activates(this.GetOutput("DisplayedStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("InjectedStdVol"), this.GetOptionGroup("TotMeth").GetOption("InPulses"));
            parentOption.Activates(this.GetOutput("C261FreqStandard"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            // Normal volume (C261)
            parentOption = this.GetOptionGroup("CalcOptnGp").GetOption("C_QnOptn");
            parentOption.Activates(this.GetInput("StartNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetInput("EndNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("TotalNormVolume"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            parentOption.Activates(this.GetOutput("DisplayedNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("InjectedNormVol"), this.GetOptionGroup("TotMeth").GetOption("InPulses"));
            parentOption.Activates(this.GetOutput("C261FreqNormal"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            // Energy (C261)
            parentOption = this.GetOptionGroup("CalcOptnGp").GetOption("C_QeOptn");
            parentOption.Activates(this.GetInput("StartEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetInput("EndEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("TotalEnergy"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
            parentOption.Activates(this.GetOutput("DisplayedEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            parentOption.Activates(this.GetOutput("InjectedEnergy"), this.GetOptionGroup("TotMeth").GetOption("InPulses"));
            parentOption.Activates(this.GetOutput("C261FreqEnergy"), this.GetOptionGroup("TotMeth").GetOption("InFreq"));
        }

        /// <summary>
        /// Returns the density that converts a volume-meter volume into mass. It returns the
        /// observed C248Density as is when Method is Density, or when Method is VolCorrFactor with
        /// CalculateMass LineDensity. Otherwise it returns a volume correction factor times a
        /// standard density. The result starts at 0.0 but is always assigned by one of the two
        /// branches.
        /// </summary>
        private double GetVolumeDensity()
        {
            double result = 0.0;
            // Use observed density
            if (this.GetOptionGroup("Method").GetOption("Density").BoolValue ||
                (this.GetOptionGroup("Method").GetOption("VolCorrFactor").BoolValue && this.GetOptionGroup("CalculateMass").GetOption("LineDensity").BoolValue))
            {
                result = (double)this.GetInput("C248Density").InputUnit;
            }
            // Or use standard/corrected density
            else
            {
                double densityValue;
                // The StdDensity intermediate is used when active; otherwise the C248StdDensity
                // input is used.
                if (this.GetIntermediate("StdDensity").IsActive)
                {
                    densityValue = (double)this.GetIntermediate("StdDensity").OutputUnit;
                }
                else
                {
                    densityValue = (double)this.GetInput("C248StdDensity").InputUnit;
                }

                double volCorrFactValue;
                // The VolCorrFactor group's User option selects the entered factor over the
                // computed C248VCF intermediate.
                if (this.GetOptionGroup("VolCorrFactor").GetOption("User").BoolValue)
                {
                    volCorrFactValue = (double)this.GetInput("C248VolCorrFactor").InputUnit;
                }
                else
                {
                    volCorrFactValue = (double)this.GetIntermediate("C248VCF").OutputUnit;
                }

                // Example: a VCF of 0.98 and a standard density of 0.8 give 0.784.
                result = volCorrFactValue * densityValue;
            }

            return result;
        }

        /// <summary>
        /// Returns the observed volume for the injected pulses. For a volume meter it computes ITF
        /// * MF * (Q / Kv) * Ctsm * Cpsm. Example: 1000 pulses at Kv 100 gives 10, and with a meter
        /// factor of 1.002 and the other factors at 1.0 the result is 10.02. For a mass meter it
        /// divides InjectedMass by a density. A zero K-factor or density yields infinity or NaN in
        /// double arithmetic rather than an exception.
        /// </summary>
        private double ObservedVolumeOutput()
        {
            double result;

            // C: C051M046
            if (this.GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
            {
                // A: Vf = Qp / Kv
                double kfactorvol = (double)this.GetInput("KFactorVol").InputUnit;
                // The meter and interpolation factors default to 1.0, so an unselected option
                // leaves the product unchanged.
                double meter = 1.0;
                double intfact = 1.0;

                double ctsm = this.GetCtsmValue();
                double cpsm = this.GetCpsmValue();
                // meter is the pulses recorded by the meter in volume terms
                double pulses = (double)this.GetInput("Pulses").InputUnit;

                // The Meter input is used only when FactorType is Meter.
                if (this.GetOptionGroup("FactorType").GetOption("Meter").BoolValue)
                {
                    meter = (double)this.GetInput("Meter").InputUnit;
                }

                // The IntFact input is used only when InterFact Apply is selected.
                if (this.GetOptionGroup("InterFact").GetOption("Apply").BoolValue)
                {
                    intfact = (double)this.GetInput("IntFact").InputUnit;
                }
                // result = (Qp / KV) * ITF * MF * Ctsm * Cpsm
                // note: do NOT correct with Cplm, by definition there is no line pressure since we're writing to an observed volume flow rate
                result = intfact * meter * (pulses / kfactorvol) * ctsm * cpsm;
            }
            else
            {
                // M: C139M047
                // M: C139M042
                double mass = (double)this.GetOutput("InjectedMass").OutputUnit;
                // The density divisor comes from the C261pOutput intermediate when VolCorrFacOptn
                // is selected, and otherwise from the C261pInput input.
                double v46;
                if (this.GetOptionGroup("MethOptnGp").GetOption("VolCorrFacOptn").BoolValue)
                {
                    v46 = (double)this.GetIntermediate("C261pOutput").OutputUnit;
                }
                else
                {
                    v46 = (double)this.GetInput("C261pInput").InputUnit;
                }

                // Example: 20 kg injected at density 0.8 gives 25.
                result = mass / v46;
            }

            return result;
        }

        /// <summary>
        /// Returns the injected mass. For a volume meter it multiplies InjectedVol by
        /// GetVolumeDensity. For a mass meter it converts pulses to mass with the K-factor form
        /// that MassUnit selects.
        /// </summary>
        private double MassOutput()
        {
            double result;
            // C:  C051M006
            if (this.GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
            {
                // A: Mf = Vf * Dm
                double v = (double)this.GetOutput("InjectedVol").OutputUnit;
                double rho = GetVolumeDensity();
                // Example: 10.02 observed volume at density 0.784 gives about 7.856.
                result = v * rho;
            }
            else
            {
                // C: C051M048

                // Kmf
                double kfactormass = (double)this.GetInput("KFactorMass").InputUnit;
                double meter = 1.0;
                double intfact = 1.0;

                double ctsm = this.GetCtsmValue();
                double cpsm = this.GetCpsmValue();
                // Unlike the volume-meter branch of ObservedVolumeOutput, this result is also
                // multiplied by PCF.
                double pcf = this.GetPCFValue();

                // Q
                double pulses = (double)this.GetInput("Pulses").InputUnit;

                if (this.GetOptionGroup("FactorType").GetOption("Meter").BoolValue)
                {
                    meter = (double)this.GetInput("Meter").InputUnit;
                }

                if (this.GetOptionGroup("InterFact").GetOption("Apply").BoolValue)
                {
                    intfact = (double)this.GetInput("IntFact").InputUnit;
                }

                // There are two cases for converting pulses to mass flow rate: using a K-Factor as pulses per mass,
                // or using a K-Factor as mass per pulse, each case uses a different algorithm
                if (this.GetOptionGroup("MassUnit").GetOption("PulsesMassC264").BoolValue)
                {
                    // N: Qm = Q(Kmf * Meter * IF) corrected for static pressure and temperature effect on meter (PCF * Ctsm * Cpsm)
                    result = intfact * meter * (pulses / kfactormass) * ctsm * cpsm * pcf;
                }
                else
                {
                    // K-Factor as mass per unit pulse is in this case
                    kfactormass = (double)this.GetInput("KFactorMassPerPulse").InputUnit;
                    // The KFactorMass value read above is replaced in this branch. The two forms
                    // agree when one factor is the reciprocal of the other. For example, 5000
                    // pulses at 250 pulses per kg and 5000 pulses at 0.004 kg per pulse both give
                    // 20 kg, before the meter, ITF, Ctsm, Cpsm and PCF factors are applied.
                    result = intfact * meter * (pulses * kfactormass) * ctsm * cpsm * pcf;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the injected standard volume. A volume meter scales InjectedVol by a VCF or by a
        /// density ratio, and a mass meter divides InjectedMass by a standard density.
        /// </summary>
        private double StandardVolumeOutput()
        {
            double result;
            // C: C051M009
            if (this.GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
            {
                // A: Vb = Mf/ Dm
                double v = (double)this.GetOutput("InjectedVol").OutputUnit;
                // An early return: when the C248VCF intermediate is active, the density ratio
                // below is skipped entirely.
                if (GetIntermediate("C248VCF").IsActive)
                {
                    // M: C138M066
                    // M: C139M038
                    // (Calc 051 version does not check whether the volume correction factor comes from the input or the intermediate
                    double vcf = (double)this.GetIntermediate("C248VCF").OutputUnit;
                    // Example: volume 10 with VCF 0.98 gives 9.8.
                    return v * vcf;
                }

                double rho = GetVolumeDensity();
                double rhox;
                // M: C138M055
                // M: C139M034
                // M: C181M121
                // Use relative density to correct rho (the std density for calc 053)
                if (this.GetOptionGroup("Method").GetOption("Density").BoolValue && this.GetOptionGroup("StdDensity").GetOption("RelDen").BoolValue)
                {
                    // The StdDensity intermediate is used only for the Density method combined
                    // with relative density. Every other combination uses the entered
                    // C248StdDensity.
                    rhox = (double)this.GetIntermediate("StdDensity").OutputUnit;
                }
                else
                {
                    rhox = (double)this.GetInput("C248StdDensity").InputUnit;
                }
                // Example: volume 10, rho 0.784 and rhox 0.8 give 9.8.
                result = v * rho / rhox;
            }
            else
            {
                // C:  C139M043

                // M: C139M041
                // M: C051M071
                double mass = (double)this.GetOutput("InjectedMass").OutputUnit;
                double xx;
                // The standard density is the C261psOutput intermediate when active, and otherwise
                // the C261psInput input.
                if (this.GetIntermediate("C261psOutput").IsActive)
                {
                    xx = (double)this.GetIntermediate("C261psOutput").OutputUnit;
                }
                else
                {
                    xx = (double)this.GetInput("C261psInput").InputUnit;
                }

                // Example: 20 kg at a standard density of 0.8 gives 25.
                result = mass / xx;
            }

            return result;
        }

        /// <summary>
        /// Returns the injected normal volume. It follows the same shape as StandardVolumeOutput
        /// but has no VCF shortcut: volume times density over normal density for a volume meter, or
        /// mass over normal density for a mass meter.
        /// </summary>
        private double NormalVolumeOutput()
        {
            double result;
            // C: C051M016
            if (this.GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
            {
                // A: Vn = Mf / Dn, on the same basis as A: Qv * Dm / Dn (3.6.2, p83), Vb = Mf / Db
                double v44 = (double)this.GetOutput("InjectedVol").OutputUnit;
                double rho = GetVolumeDensity();
                double dn = (double)this.GetInput("C248NormDensity").InputUnit;

                // Example: volume 10, rho 0.784 and dn 0.84 give about 9.333.
                result = v44 * rho / dn;
            }
            else
            {
                // C:  C139M044
                // M:  C139M040
                // M:  C051M074
                double v42 = (double)this.GetOutput("InjectedMass").OutputUnit;
                double x;
                // The normal density is the C261pnOutput intermediate when active, and otherwise
                // the C261pnInput input.
                if (this.GetIntermediate("C261pnOutput").IsActive)
                {
                    x = (double)this.GetIntermediate("C261pnOutput").OutputUnit;
                }
                else
                {
                    x = (double)this.GetInput("C261pnInput").InputUnit;
                }
                result = v42 / x;
            }
            return result;
        }

        /// <summary>
        /// Returns the injected energy. The calorific value is applied either per standard volume
        /// or per mass, chosen by CalValue for a volume meter and by CalValOptnGp for a mass meter.
        /// </summary>
        private double EnergyOutput()
        {
            // C: C051M024
            // Energy, can mean GCV or NCV, depends on calorific value, conversionfactor and calibration value option
            double result;
            // C: C051M010
            if (this.GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
            {
                double v; // inj vol
                double cvb; // calvalue
                double rho; // volume density
                double rhox; // standard density
                double vcf; // corr fact

                // InjectedVol is evaluated before the branch, so every volume-meter path works
                // from the same observed volume.
                v = (double)this.GetOutput("InjectedVol").OutputUnit;
                rho = GetVolumeDensity();
                
                // M: C061M018
                if (this.GetOptionGroup("CalValue").GetOption("VolBased").BoolValue)
                {
                    // M: C180M129
                    cvb = (double)this.GetInput("C248StdCalValue").InputUnit;

                    // Energy = Vb* VCF *CVb
                    // M: C138M068
                    // M: C139M046
                    // M: C051M084
                    if (this.GetIntermediate("C248VCF").IsActive)
                    {
                        vcf = (double)this.GetIntermediate("C248VCF").OutputUnit;
                        // This mirrors the VCF shortcut in StandardVolumeOutput. Example: volume
                        // 10, VCF 0.98 and CVb 38 give 372.4.
                        return v * vcf * cvb;
                    }

                    // Energy = Vb * CVb
                    // M: C181M128
                    
                    if (this.GetOptionGroup("Method").GetOption("Density").BoolValue && this.GetOptionGroup("StdDensity").GetOption("RelDen").BoolValue)
                    {
                        rhox = (double)this.GetIntermediate("StdDensity").OutputUnit;
                    }
                    else
                    {
                        rhox = (double)this.GetInput("C248StdDensity").InputUnit;
                    }

                    // This is the standard volume from the density ratio, times CVb. Example: 10 *
                    // 0.784 / 0.8 * 38 gives 372.4.
                    return v * rho / rhox * cvb;
                }
                else
                {
                    // M: C180M131
                    cvb = (double)this.GetInput("C248MassCalValue").InputUnit;
                    // M: C138M067 & C139M045
                    // M: C051M080

                    // Energy = Mf * CVm
                    return v * rho * cvb;
                }

            }
            else
            {
                // M: C139M039
                // M: C051M076
                double mf = (double)this.GetOutput("InjectedMass").OutputUnit;
                // For a mass meter, the energy starts from InjectedMass, which itself comes from
                // pulses.
                double cv;
                // M: C181m137
                
                if (this.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").BoolValue)
                {
                    // Energy = Mf/Ps * CVb
                    double ps;
                    // M: C137M039
                    // M: C051M075
                    if (this.GetIntermediate("C261psOutput").IsActive)
                    {
                        ps = (double)this.GetIntermediate("C261psOutput").OutputUnit;
                    }
                    else
                    {
                        ps = (double)this.GetInput("C261psInput").InputUnit;
                    }
                    cv = (double)this.GetInput("C261CVvolInput").InputUnit;
                    // Example: 20 kg over a standard density of 0.8 gives 25, and times CV 38 that
                    // is 950.
                    result = mf / ps * cv;
                }
                else
                {
                    // Energy = Mf *CVm
                    // M: C137M038
                    cv = (double)this.GetInput("C261CVmassInput").InputUnit;
                    // Example: 20 kg times a mass CV of 50 gives 1000.
                    result = mf * cv;
                }
            }
            return result;
        }

        /// <summary>
        /// Reconfigures c203 on every call, then reads its output. The result reflects this
        /// calculation's rates at the moment of the call, with no earlier configuration involved.
        /// </summary>
        private double Get203Output(string id)
        {
            ConfigureC203();
            return (double)c203.GetOutput(id).OutputUnit;
        }

        /// <summary>
        /// Copies five flow rates into c203's inputs. A volume meter supplies the C248 outputs, and
        /// a mass meter supplies MainMassFlowRate and the C261 outputs. All five are written on
        /// every call, so no input keeps a value left over from the other meter type.
        /// </summary>
        private void ConfigureC203()
        {
            if (GetOptionGroup("MeterType").GetOption("Volume").BoolValue)
            {
                c203.GetInput("Mass").Value = (double)GetOutput("C248Mass").OutputUnit;
                c203.GetInput("Volume").Value = (double)GetOutput("C248Volume").OutputUnit;
                c203.GetInput("StdVolume").Value = (double)GetOutput("C248StdVolume").OutputUnit;
                c203.GetInput("NormVolume").Value = (double)GetOutput("C248NormVolume").OutputUnit;
                c203.GetInput("Energy").Value = (double)GetOutput("C248Energy").OutputUnit;
            }
            else
            {
                c203.GetInput("Mass").Value = (double)GetOutput("MainMassFlowRate").OutputUnit;
                c203.GetInput("Volume").Value = (double)GetOutput("C261QvOutput").OutputUnit;
                c203.GetInput("StdVolume").Value = (double)GetOutput("C261QsOutput").OutputUnit;
                c203.GetInput("NormVolume").Value = (double)GetOutput("C261QnOutput").OutputUnit;
                c203.GetInput("Energy").Value = (double)GetOutput("C261QeOutput").OutputUnit;
            }
        }
    }
}
