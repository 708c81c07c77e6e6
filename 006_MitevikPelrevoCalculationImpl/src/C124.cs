/*
 * Extends the C125 calculation with elapsed-time and totalisation items taken from an embedded
 * C203 instance. Option groups, inputs and outputs obtained from c203 are added alongside the base
 * ones. Activations wire them to C125's CalculateFor options and to c203's Totals and ElapsedTime
 * groups. Five base outputs are observed through PropertyChanged, and each change is copied into
 * the matching c203 input so that c203's flowrate, total and displayed-total outputs follow the
 * base results. Each Init override calls its base version first, so base items looked up by name
 * already exist.
 */
using System;
using System.ComponentModel;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;


namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C124 : C125
    {
        public const string CalcTitle = "Totalisation - Daniel USM";

        public const string CalcCRef = "C124";

        public const string CalcFRef = null;

        public const string CalcKRef = "K110";

        public const int CalcRevision = 1;

        public const string CalcLastModified = "24/01/2013";

        /// <summary>
        /// In C#, a field initializer runs before the base-class constructor, so c203 already
        /// exists if a virtual Init override is invoked during base construction; every Init
        /// override here reads from it.
        /// </summary>
        private C203 c203 = new C203();

        public C124()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            this.LastModified = DateTime.Parse(C124.CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            // Excludes from activation the same five base outputs whose changes the handlers below
            // forward into c203; these lookups need the outputs to be registered before this
            // constructor body runs.
            this.ExcludeActivation(this.GetOutput("Flowrate"));
            this.ExcludeActivation(this.GetOutput("Mass"));
            this.ExcludeActivation(this.GetOutput("StdVolume"));
            this.ExcludeActivation(this.GetOutput("NormVolume"));
            this.ExcludeActivation(this.GetOutput("Energy"));
        }

        protected override void InitOptionGroups()
        {
            base.InitOptionGroups();
            // ElapsedTime and Totals come from c203; InitActivations uses their options to switch
            // the time and start/end items.
            this.AddOptionGroup(c203.GetOptionGroup("ElapsedTime"));
            this.AddOptionGroup(c203.GetOptionGroup("Totals"));
        }

        protected override void InitInputs()
        {
            base.InitInputs();
            // The second argument sets the category: elapsed-time inputs go under Test data, the
            // five start readings under Start total and the five end readings under End total.
            this.AddInput(c203.GetInput("Duration"), "Test data");
            this.AddInput(c203.GetInput("Start"), "Test data");
            this.AddInput(c203.GetInput("End"), "Test data");

            this.AddInput(c203.GetInput("StartVolume"), "Start total");
            this.AddInput(c203.GetInput("StartMass"), "Start total");
            this.AddInput(c203.GetInput("StartStdVolume"), "Start total");
            this.AddInput(c203.GetInput("StartNormVolume"), "Start total");
            this.AddInput(c203.GetInput("StartEnergy"), "Start total");
            this.AddInput(c203.GetInput("EndVolume"), "End total");
            this.AddInput(c203.GetInput("EndMass"), "End total");
            this.AddInput(c203.GetInput("EndStdVolume"), "End total");
            this.AddInput(c203.GetInput("EndNormVolume"), "End total");
            this.AddInput(c203.GetInput("EndEnergy"), "End total");
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            base.InitIntermediates();
        }

        protected override void InitOutputs()
        {
            base.InitOutputs();

            // Subscribing after base.InitOutputs ensures these outputs exist; Flowrate forwards
            // into c203's Volume input, and the other four forward into c203 inputs with the same
            // names.
            this.GetOutput("Flowrate").PropertyChanged += this.VolumeOutput_PropertyChanged;
            this.GetOutput("Mass").PropertyChanged += this.MassOutput_PropertyChanged;
            this.GetOutput("StdVolume").PropertyChanged += this.StandardVolumeOutput_PropertyChanged;
            this.GetOutput("NormVolume").PropertyChanged += this.NormalVolumeOutput_PropertyChanged;
            this.GetOutput("Energy").PropertyChanged += this.EnergyOutput_PropertyChanged;

            // The third argument groups c203's outputs into Flowrate, Totals and Displayed Totals
            // categories, with one entry per quantity in each.
            this.AddOutput(c203.GetOutput("Duration"), false);
            this.AddOutput(c203.GetOutput("FlowVolume"), false, "Flowrate");
            this.AddOutput(c203.GetOutput("FlowMass"), false, "Flowrate");
            this.AddOutput(c203.GetOutput("FlowStdVolume"), false, "Flowrate");
            this.AddOutput(c203.GetOutput("FlowNormVolume"), false, "Flowrate");
            this.AddOutput(c203.GetOutput("FlowEnergy"), false, "Flowrate");
            this.AddOutput(c203.GetOutput("TotalVolume"), false, "Totals");
            this.AddOutput(c203.GetOutput("TotalMass"), false, "Totals");
            this.AddOutput(c203.GetOutput("TotalStdVolume"), false, "Totals");
            this.AddOutput(c203.GetOutput("TotalNormVolume"), false, "Totals");
            this.AddOutput(c203.GetOutput("TotalEnergy"), false, "Totals");
            this.AddOutput(c203.GetOutput("DisplayedVolume"), false, "Displayed Totals");
            this.AddOutput(c203.GetOutput("DisplayedMass"), false, "Displayed Totals");
            this.AddOutput(c203.GetOutput("DisplayedStdVolume"), false, "Displayed Totals");
            this.AddOutput(c203.GetOutput("DisplayedNormVolume"), false, "Displayed Totals");
            this.AddOutput(c203.GetOutput("DisplayedEnergy"), false, "Displayed Totals");
        }

        protected override void InitActivations()
        {
            base.InitActivations();

            // For each quantity in CalculateFor, the flow and total outputs depend only on that
            // quantity's option. The start and end inputs and the displayed total also take
            // Totals' StartEnd option as a second argument, tying them to start/end totals being
            // chosen.
            Option calcVolOption = this.GetOptionGroup("CalculateFor").GetOption("ObVol");
            calcVolOption.Activates(this.GetInput("StartVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            calcVolOption.Activates(this.GetInput("EndVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            calcVolOption.Activates(this.GetOutput("FlowVolume"));
            calcVolOption.Activates(this.GetOutput("TotalVolume"));
            calcVolOption.Activates(this.GetOutput("DisplayedVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));

            Option calcMassOption = this.GetOptionGroup("CalculateFor").GetOption("Mass");
            calcMassOption.Activates(this.GetInput("StartMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            calcMassOption.Activates(this.GetInput("EndMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            calcMassOption.Activates(this.GetOutput("FlowMass"));
            calcMassOption.Activates(this.GetOutput("TotalMass"));
            calcMassOption.Activates(this.GetOutput("DisplayedMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));

            Option calcStdVolOption = this.GetOptionGroup("CalculateFor").GetOption("StdVol");
            calcStdVolOption.Activates(this.GetInput("StartStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            calcStdVolOption.Activates(this.GetInput("EndStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            calcStdVolOption.Activates(this.GetOutput("FlowStdVolume"));
            calcStdVolOption.Activates(this.GetOutput("TotalStdVolume"));
            calcStdVolOption.Activates(this.GetOutput("DisplayedStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));

            Option calcNormVolOption = this.GetOptionGroup("CalculateFor").GetOption("NormVol");
            calcNormVolOption.Activates(this.GetInput("StartNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            calcNormVolOption.Activates(this.GetInput("EndNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            calcNormVolOption.Activates(this.GetOutput("FlowNormVolume"));
            calcNormVolOption.Activates(this.GetOutput("TotalNormVolume"));
            calcNormVolOption.Activates(this.GetOutput("DisplayedNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));

            Option calcEnergyOption = this.GetOptionGroup("CalculateFor").GetOption("Energy");
            calcEnergyOption.Activates(this.GetInput("StartEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            calcEnergyOption.Activates(this.GetInput("EndEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
            calcEnergyOption.Activates(this.GetOutput("FlowEnergy"));
            calcEnergyOption.Activates(this.GetOutput("TotalEnergy"));
            calcEnergyOption.Activates(this.GetOutput("DisplayedEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));

            // Elapsed time is given either as a duration input or as start and end inputs; in the
            // second case the computed Duration output is activated as well.
            this.GetOptionGroup("ElapsedTime").GetOption("Duration").Activates(this.GetInput("Duration"));
            Option startEndOptn = this.GetOptionGroup("ElapsedTime").GetOption("StartEnd");
            startEndOptn.Activates(this.GetInput("Start"));
            startEndOptn.Activates(this.GetInput("End"));
            startEndOptn.Activates(this.GetOutput("Duration"));
        }

        private void VolumeOutput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on the base Flowrate output, whatever property e names, copies
            // its current value into c203's Volume input.
            Input input = c203.GetInput("Volume");
            Output output = this.GetOutput("Flowrate");
            double value = (double)output.OutputUnit;
            // Detaching while the input is set stops a change raised back on this output during
            // the assignment from re-entering the handler and looping; reattaching restores
            // forwarding for the next change.
            output.PropertyChanged -= this.VolumeOutput_PropertyChanged;
            input.Value = value;
            output.PropertyChanged += this.VolumeOutput_PropertyChanged;
        }

        private void MassOutput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same pattern as the volume handler: the base Mass output goes into c203's Mass
            // input, with the handler detached during the assignment.
            Input input = c203.GetInput("Mass");
            Output output = this.GetOutput("Mass");
            double value = (double)output.OutputUnit;
            output.PropertyChanged -= this.MassOutput_PropertyChanged;
            input.Value = value;
            output.PropertyChanged += this.MassOutput_PropertyChanged;
        }

        private void StandardVolumeOutput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the base StdVolume output into c203's StdVolume input, detached during the
            // assignment to avoid re-entry.
            Input input = c203.GetInput("StdVolume");
            Output output = this.GetOutput("StdVolume");
            double value = (double)output.OutputUnit;
            output.PropertyChanged -= this.StandardVolumeOutput_PropertyChanged;
            input.Value = value;
            output.PropertyChanged += this.StandardVolumeOutput_PropertyChanged;
        }

        private void NormalVolumeOutput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the base NormVolume output into c203's NormVolume input, detached during
            // the assignment to avoid re-entry.
            Input input = c203.GetInput("NormVolume");
            Output output = this.GetOutput("NormVolume");
            double value = (double)output.OutputUnit;
            output.PropertyChanged -= this.NormalVolumeOutput_PropertyChanged;
            input.Value = value;
            output.PropertyChanged += this.NormalVolumeOutput_PropertyChanged;
        }

        private void EnergyOutput_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the base Energy output into c203's Energy input, detached during the
            // assignment to avoid re-entry.
            Input input = c203.GetInput("Energy");
            Output output = this.GetOutput("Energy");
            double value = (double)output.OutputUnit;
            output.PropertyChanged -= this.EnergyOutput_PropertyChanged;
            input.Value = value;
            output.PropertyChanged += this.EnergyOutput_PropertyChanged;
        }
    }
}
