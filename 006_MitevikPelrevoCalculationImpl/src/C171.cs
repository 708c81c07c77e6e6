/*
 * Totalisation calculation that extends C170 with the elapsed-time, totals and flow inputs and
 * outputs of a contained C203 instance, and adds a mass-in-air total. During initialisation the
 * option groups, inputs and outputs of C203 are added to this calculation, and the "CalculateFor",
 * "ElapsedTime" and "Mass in air" options are wired to activate them. The five inherited outputs
 * Qv, Mass, StdVolume, NormVolume and Energy are kept out of activation. Whenever any property of
 * one of them changes, a handler copies its value into the matching C203 input, so C203 always
 * works from C170's latest results.
 */
using System;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C171 : C170
    {
        public const string CalcTitle = "Totalisation - Instromet USM";
        public const string CalcCRef = "C171";
        public const string CalcFRef = null;
        public const string CalcKRef = "K177";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "25/01/2013";

        /// <summary>
        /// The field initializer runs before the base constructor call, so c203 already exists if
        /// the base constructor invokes the Init overrides below.
        /// </summary>
        C203 c203 = new C203();

        public C171()
            : base()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes the string parse day-first, whatever the culture of the
            // machine running it.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // These inherited outputs are not shown through activation. Their values still reach
            // C203 through the PropertyChanged handlers attached in InitOutputs.
            ExcludeActivation(GetOutput("Qv"));
            ExcludeActivation(GetOutput("Mass"));
            ExcludeActivation(GetOutput("StdVolume"));
            ExcludeActivation(GetOutput("NormVolume"));
            ExcludeActivation(GetOutput("Energy"));
        }

        /// <summary>
        /// The base groups come first, so "CalculateFor" and "Fluid" exist when InitActivations
        /// looks them up alongside "ElapsedTime" and "Totals" from C203.
        /// </summary>
        protected override void InitOptionGroups()
        {
            base.InitOptionGroups();

            AddOptionGroup(c203.GetOptionGroup("ElapsedTime"));
            AddOptionGroup(c203.GetOptionGroup("Totals"));
        }

        protected override void InitInputs()
        {
            base.InitInputs();
            
            // The Input objects come from c203, so values entered here are the ones C203 computes
            // with. The optional second argument places each start and end total under a "Start
            // total" or "End total" heading.
            AddInput(c203.GetInput("Duration"));
            AddInput(c203.GetInput("Start"));
            AddInput(c203.GetInput("End"));
            AddInput(c203.GetInput("StartVolume"), "Start total");
            AddInput(c203.GetInput("StartMass"), "Start total");
            AddInput(c203.GetInput("StartStdVolume"), "Start total");
            AddInput(c203.GetInput("StartNormVolume"), "Start total");
            AddInput(c203.GetInput("StartEnergy"), "Start total");
            AddInput(c203.GetInput("EndVolume"), "End total");
            AddInput(c203.GetInput("EndMass"), "End total");
            AddInput(c203.GetInput("EndStdVolume"), "End total");
            AddInput(c203.GetInput("EndNormVolume"), "End total");
            AddInput(c203.GetInput("EndEnergy"), "End total");

            // Only the first group with Id "Default" is renamed. If no group has that Id, the
            // names stay unchanged.
            foreach (InputGroup inputGroup in CalculationInputGroups)
            {
                if (inputGroup.Id == "Default")
                {
                    inputGroup.Name = "Test data";
                    break;
                }
            }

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

            // Each handler ignores the property name in its event args, so any property change on
            // these outputs pushes the value across to C203.
            GetOutput("Qv").PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(VolumeOutput_PropertyChanged);
            GetOutput("Mass").PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MassOutput_PropertyChanged);
            GetOutput("StdVolume").PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(StandardVolumeOutput_PropertyChanged);
            GetOutput("NormVolume").PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NormalVolumeOutput_PropertyChanged);
            GetOutput("Energy").PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EnergyOutput_PropertyChanged);

            AddOutput(c203.GetOutput("Duration"), false);

            AddOutput(c203.GetOutput("FlowVolume"), false, "Flowrates");
            AddOutput(c203.GetOutput("FlowMass"), false, "Flowrates");
            AddOutput(c203.GetOutput("FlowStdVolume"), false, "Flowrates");
            AddOutput(c203.GetOutput("FlowNormVolume"), false, "Flowrates");
            AddOutput(c203.GetOutput("FlowEnergy"), false, "Flowrates");

            AddOutput(c203.GetOutput("TotalVolume"), false, "Totals");
            AddOutput(c203.GetOutput("TotalMass"), false, "Totals");
            // A delegate is passed rather than a value, so Qm_air runs whenever the output is
            // evaluated and always reads the current TotalMass.
            AddOutput("Totals", "Qm_airTotal", "Mass in air", () => Qm_air(), false, new UTMass(), MassUnits.g);
            AddOutput(c203.GetOutput("TotalStdVolume"), false, "Totals");
            AddOutput(c203.GetOutput("TotalNormVolume"), false, "Totals");
            AddOutput(c203.GetOutput("TotalEnergy"), false, "Totals");

            AddOutput(c203.GetOutput("DisplayedVolume"), false, "Displayed Totals");
            AddOutput(c203.GetOutput("DisplayedMass"), false, "Displayed Totals");
            AddOutput(c203.GetOutput("DisplayedStdVolume"), false, "Displayed Totals");
            AddOutput(c203.GetOutput("DisplayedNormVolume"), false, "Displayed Totals");
            AddOutput(c203.GetOutput("DisplayedEnergy"), false, "Displayed Totals");

        }

        protected override void InitActivations()
        {
            base.InitActivations();

            // For each quantity, the flow and total outputs depend only on the CalculateFor
            // option. The start and end inputs and the displayed total are also tied to the
            // "StartEnd" option of the "Totals" group. The same pattern repeats for mass, standard
            // volume, normal volume and energy.
            Option option = GetOptionGroup("CalculateFor").GetOption("ObVol");
            option.Activates(GetInput("StartVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates(GetInput("EndVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates(GetOutput("FlowVolume"));
            option.Activates(GetOutput("TotalVolume"));
            option.Activates(GetOutput("DisplayedVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));

            option = GetOptionGroup("CalculateFor").GetOption("Mass");
            option.Activates(GetInput("StartMass"), GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates(GetInput("EndMass"), GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates(GetOutput("FlowMass"));
            option.Activates(GetOutput("TotalMass"));
            option.Activates(GetOutput("DisplayedMass"), GetOptionGroup("Totals").GetOption("StartEnd"));
            
            option = GetOptionGroup("CalculateFor").GetOption("StdVol");
            option.Activates(GetInput("StartStdVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates(GetInput("EndStdVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates(GetOutput("FlowStdVolume"));
            option.Activates(GetOutput("TotalStdVolume"));
            option.Activates(GetOutput("DisplayedStdVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));

            option = GetOptionGroup("CalculateFor").GetOption("NormVol");
            option.Activates(GetInput("StartNormVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates(GetInput("EndNormVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates(GetOutput("FlowNormVolume"));
            option.Activates(GetOutput("TotalNormVolume"));
            option.Activates(GetOutput("DisplayedNormVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));

            option = GetOptionGroup("CalculateFor").GetOption("Energy");
            option.Activates(GetInput("StartEnergy"), GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates(GetInput("EndEnergy"), GetOptionGroup("Totals").GetOption("StartEnd"));
            option.Activates(GetOutput("FlowEnergy"));
            option.Activates(GetOutput("TotalEnergy"));
            option.Activates(GetOutput("DisplayedEnergy"), GetOptionGroup("Totals").GetOption("StartEnd"));

            // The two ElapsedTime options are alternatives. "Duration" takes the elapsed time
            // directly, while "StartEnd" takes start and end times and reports the derived
            // duration as an output.
            GetOptionGroup("ElapsedTime").GetOption("Duration").Activates(GetInput("Duration"));

            option = GetOptionGroup("ElapsedTime").GetOption("StartEnd");
            option.Activates(GetInput("Start"));
            option.Activates(GetInput("End"));
            option.Activates(GetOutput("Duration"));

            // The mass-in-air total is tied to both the "Mass in air" option and the "Liquid"
            // fluid option.
            GetOptionGroup("CalculateFor").GetOption("Mass in air").Activates(GetOutput("Qm_airTotal"), GetOptionGroup("Fluid").GetOption("Liquid"));
        }

        /// <summary>
        /// The value is read from the inherited "Qv" output but written into C203's "Volume" input,
        /// because the two names differ for this quantity.
        /// </summary>
        private void VolumeOutput_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Input input = c203.GetInput("Volume");
            Output output = GetOutput("Qv");

            // The value is taken through OutputUnit's explicit conversion to double, so it follows
            // whatever unit that conversion produces.
            double value = (double)output.OutputUnit;
            // The handler is detached while the input is set, so a notification raised again on
            // this output during the assignment cannot re-enter the handler. The new delegate
            // compares equal to the attached one because it has the same target and method, so -=
            // removes it.
            output.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(VolumeOutput_PropertyChanged);
            input.Value = value;
            output.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(VolumeOutput_PropertyChanged);
        }

        /// <summary>
        /// The handler follows the same detach, set and reattach pattern as the volume handler,
        /// copying the inherited "Mass" output into C203's "Mass" input.
        /// </summary>
        private void MassOutput_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Input input = c203.GetInput("Mass");
            Output output = GetOutput("Mass");

            double value = (double)output.OutputUnit;
            output.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(MassOutput_PropertyChanged);
            input.Value = value;
            output.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MassOutput_PropertyChanged);
        }

        /// <summary>
        /// The handler copies the inherited "StdVolume" output into C203's "StdVolume" input, using
        /// the same re-entry guard.
        /// </summary>
        private void StandardVolumeOutput_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Input input = c203.GetInput("StdVolume");
            Output output = GetOutput("StdVolume");

            double value = (double)output.OutputUnit;
            output.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(StandardVolumeOutput_PropertyChanged);
            input.Value = value;
            output.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(StandardVolumeOutput_PropertyChanged);
        }

        /// <summary>
        /// The handler copies the inherited "NormVolume" output into C203's "NormVolume" input,
        /// using the same re-entry guard.
        /// </summary>
        private void NormalVolumeOutput_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Input input = c203.GetInput("NormVolume");
            Output output = GetOutput("NormVolume");

            double value = (double)output.OutputUnit;
            output.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(NormalVolumeOutput_PropertyChanged);
            input.Value = value;
            output.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NormalVolumeOutput_PropertyChanged);
        }

        /// <summary>
        /// The handler copies the inherited "Energy" output into C203's "Energy" input, using the
        /// same re-entry guard.
        /// </summary>
        private void EnergyOutput_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Input input = c203.GetInput("Energy");
            Output output = GetOutput("Energy");

            double value = (double)output.OutputUnit;
            output.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(EnergyOutput_PropertyChanged);
            input.Value = value;
            output.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EnergyOutput_PropertyChanged);
        }

        /// <summary>
        /// The result scales the total mass by the ratio of rhos_air() to the "StdDensity"
        /// intermediate. For example, a TotalMass of 1000, a rhos_air() of 1.2 and a StdDensity of
        /// 800 give 1000 × 1.2 / 800 = 1.5. Because the arithmetic is in double, a StdDensity of
        /// zero yields Infinity or NaN rather than an exception.
        /// </summary>
        private double Qm_air()
        {
            return (double)GetOutput("TotalMass").OutputUnit * rhos_air() / (double)GetIntermediate("StdDensity").OutputUnit;
        }
    }
}
