/*
 * Wraps the calculation inherited from C280 with totalisation over an elapsed time, delegating the
 * totals to a private C203 instance. The option groups and inputs that C203 needs for elapsed time
 * and start/end totals are borrowed from it and exposed here. Every total and displayed-total
 * output is evaluated lazily: reading it copies the current mass flow from C270qm and the volume
 * and energy flows from C261 (gas) or C262 (otherwise) into C203, then returns C203's result.
 * Activations connect the CalcFor choices, the Totals StartEnd option and the fluid options to the
 * relevant inputs and outputs.
 */
using System;
using System.Globalization;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.ICalculation;

namespace Mitevik.Pelrevo.Calculation.Impl
{
	/// <summary>
	/// Encapsulates calculation C290
    /// <para />
    /// ISO 5167 Orifice Totalisation
	/// </summary>
    /// <remarks>
    /// Last modified: 22/11/2013.
    /// </remarks>
    public class C290 : C280
    {
        /// <summary>
        /// The constructor copies these constants into the base metadata. FRef is set to null
        /// because CalcFRef is null.
        /// </summary>
        public const string CalcTitle = "ISO 5167 Orifice Totalisation";
        public const string CalcCRef = "C290";
        public const string CalcFRef = null;
        public const string CalcKRef = "K218";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor as day/month/year using en-GB with user overrides disabled, so
        /// the local culture does not change the result.
        /// </summary>
        public const string CalcLastModified = "22/11/2013";

        /// <summary>
        /// Created before the base constructor runs, because field initializers come first. This
        /// lets any Init override called during base construction use it. All output functions
        /// share this instance and overwrite its inputs on each read.
        /// </summary>
        private C203 c203 = new C203();

        /// <summary>
        /// Initializes a new instance of the <see cref="C290"/> class.
        /// <para/>
        /// ISO 5167 Orifice Totalisation
        /// </summary>
        public C290()
            : base()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Set solve for flow by default (and exclude activation for this parameter)
            GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
            // The option is set before its group is excluded, so the value stays fixed and the
            // group takes no part in activation.
            ExcludeActivation(GetOptionGroup("SolveFor"));

            // Exclude observed volume calculation outside of the totalisation routine
            c203.GetOptionGroup("CalculateFor").GetOption("ObVol").Value = false;
        }

        /// <summary>
        /// C203's ElapsedTime and Totals groups are added after the base groups; InitActivations
        /// relies on both names being present.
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

            // Inputs borrowed from C203 are filed under the Time, Start total and End total
            // headings.
            AddInput(c203.GetInput("Duration"), "Time");

            AddInput(c203.GetInput("Start"), "Time");

            AddInput(c203.GetInput("End"), "Time");

            AddInput(c203.GetInput("StartMass"), "Start total");

            AddInput(c203.GetInput("StartVolume"), "Start total");
            // Renamed to tell the observed volume start and end totals apart from the standard and
            // normal ones.
            GetInput("StartVolume").Name = "Observed volume";

            AddInput(c203.GetInput("StartStdVolume"), "Start total");

            AddInput(c203.GetInput("StartNormVolume"), "Start total");

            AddInput(c203.GetInput("StartEnergy"), "Start total");

            AddInput(c203.GetInput("EndMass"), "End total");

            AddInput(c203.GetInput("EndVolume"), "End total");
            GetInput("EndVolume").Name = "Observed volume";

            AddInput(c203.GetInput("EndStdVolume"), "End total");

            AddInput(c203.GetInput("EndNormVolume"), "End total");

            AddInput(c203.GetInput("EndEnergy"), "End total");
        }

        /// <summary>
        /// Only calls the base, and InitIntermediates below does the same; this class adds no
        /// constants or intermediates.
        /// </summary>
        protected override void InitConstants()
        {
            base.InitConstants();
        }

        protected override void InitIntermediates()
        {
            base.InitIntermediates();
        }

        protected override void InitOutputs()
        {
            base.InitOutputs();

            // Nothing is computed when these are defined. Each function calls Get203Output when
            // its output is read, which reconfigures C203 first.
            Func<double> duration = () => Get203Output("Duration");

            Func<double> tMass = () => Get203Output("TotalMass");

            // The only total not read from C203; it is computed from the TotalMass output.
            Func<double> tMassAir = () => Qm_airTotal();

            Func<double> tVol = () => Get203Output("TotalVolume");

            Func<double> tStdVol = () => Get203Output("TotalStdVolume");

            Func<double> tNormVol = () => Get203Output("TotalNormVolume");

            Func<double> tEnergy = () => Get203Output("TotalEnergy");

            Func<double> dMass = () => Get203Output("DisplayedMass");

            Func<double> dVol = () => Get203Output("DisplayedVolume");

            Func<double> dStdVol = () => Get203Output("DisplayedStdVolume");

            Func<double> dNormVol = () => Get203Output("DisplayedNormVolume");

            Func<double> dEnergy = () => Get203Output("DisplayedEnergy");


            // The outputs fall into three groups, Duration, Totals and Displayed Totals, each with
            // the unit type and unit given here.
            AddOutput("Duration", "Duration", duration, false, new UTTime(), TimeUnits.s);

            AddOutput("Totals", "TotalMass", "Mass", tMass, false, new UTMass(), MassUnits.Kg);

            AddOutput("Totals", "TotalMassInAir", "Mass in air", tMassAir, false, new UTMass(), MassUnits.Kg);

            AddOutput("Totals", "TotalVolume", "Observed volume", tVol, false, new UTVolume(), VolumeUnits.m3);

            AddOutput("Totals", "TotalStdVolume", "Standard volume", tStdVol, false, new UTStandardVolume(), StandardVolumeUnits.m3);

            AddOutput("Totals", "TotalNormVolume", "Normal volume", tNormVol, false, new UTNormalVolume(), NormalVolumeUnits.m3);

            AddOutput("Totals", "TotalEnergy", "Energy", tEnergy, false, new UTEnergy(), EnergyUnits.KWHr);


            AddOutput("Displayed Totals", "DisplayedMass", "Mass", dMass, false, new UTMass(), MassUnits.Kg);

            AddOutput("Displayed Totals", "DisplayedVolume", "Observed volume", dVol, false, new UTVolume(), VolumeUnits.m3);

            AddOutput("Displayed Totals", "DisplayedStdVolume", "Standard volume", dStdVol, false, new UTStandardVolume(), StandardVolumeUnits.m3);

            AddOutput("Displayed Totals", "DisplayedNormVolume", "Normal volume", dNormVol, false, new UTNormalVolume(), NormalVolumeUnits.m3);

            AddOutput("Displayed Totals", "DisplayedEnergy", "Energy", dEnergy, false, new UTEnergy(), EnergyUnits.KWHr);
        }

        protected override void InitActivations()
        {
            base.InitActivations();

            // With the Duration option, the elapsed time is entered directly. With StartEnd, it
            // comes from the Start and End inputs and Duration is shown as an output.
            GetOptionGroup("ElapsedTime").GetOption("Duration").Activates(GetInput("Duration"));

            Option elTimeStartEnd = GetOptionGroup("ElapsedTime").GetOption("StartEnd");
            elTimeStartEnd.Activates(GetInput("Start"));
            elTimeStartEnd.Activates(GetInput("End"));
            elTimeStartEnd.Activates(GetOutput("Duration"));

            Option observed = GetOptionGroup("CalcFor").GetOption("Observed");
            // Start and end totals and the displayed total also depend on the Totals StartEnd
            // option, passed as the second argument. The plain total depends only on the CalcFor
            // choice. The same holds for mass, standard, normal and energy below.
            observed.Activates(GetInput("StartVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            observed.Activates(GetInput("EndVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            observed.Activates(GetOutput("TotalVolume"));
            observed.Activates(GetOutput("DisplayedVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));

            Option mass = GetOptionGroup("CalcFor").GetOption("Mass");
            mass.Activates(GetInput("StartMass"), GetOptionGroup("Totals").GetOption("StartEnd"));
            mass.Activates(GetInput("EndMass"), GetOptionGroup("Totals").GetOption("StartEnd"));
            mass.Activates(GetOutput("TotalMass"));
            mass.Activates(GetOutput("DisplayedMass"), GetOptionGroup("Totals").GetOption("StartEnd"));

            Option std = GetOptionGroup("CalcFor").GetOption("Standard");
            std.Activates(GetInput("StartStdVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            std.Activates(GetInput("EndStdVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            std.Activates(GetOutput("TotalStdVolume"));
            std.Activates(GetOutput("DisplayedStdVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));

            Option normal = GetOptionGroup("CalcFor").GetOption("Normal");
            normal.Activates(GetInput("StartNormVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            normal.Activates(GetInput("EndNormVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));
            normal.Activates(GetOutput("TotalNormVolume"));
            normal.Activates(GetOutput("DisplayedNormVolume"), GetOptionGroup("Totals").GetOption("StartEnd"));

            Option energy = GetOptionGroup("CalcFor").GetOption("Energy");
            energy.Activates(GetInput("StartEnergy"), GetOptionGroup("Totals").GetOption("StartEnd"));
            energy.Activates(GetInput("EndEnergy"), GetOptionGroup("Totals").GetOption("StartEnd"));
            energy.Activates(GetOutput("TotalEnergy"));
            energy.Activates(GetOutput("DisplayedEnergy"), GetOptionGroup("Totals").GetOption("StartEnd"));

            // TotalMassInAir is tied to the LiquidOptn fluid option in addition to its CalcFor
            // choice.
            GetOptionGroup("CalcFor").GetOption("Mass in air").Activates(GetOutput("TotalMassInAir"), GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn"));
        }

        /// <summary>
        /// Every call reconfigures C203 before reading, so an output never returns totals computed
        /// from stale flow inputs.
        /// </summary>
        private double Get203Output(string id)
        {
            ConfigureC203();
            return (double)c203.GetOutput(id).OutputUnit;
        }

        /// <summary>
        /// The mass rate is taken from C270qm in both branches. Only the volume and energy rates
        /// depend on GasOptn.
        /// </summary>
        private void ConfigureC203()
        {
            // Route output values to the 203 calculation
            c203.GetInput("Mass").Value = (double)GetOutput("C270qm").OutputUnit;

            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {
                c203.GetInput("Volume").Value = (double)GetOutput("C261QvOutput").OutputUnit;
                c203.GetInput("StdVolume").Value = (double)GetOutput("C261QsOutput").OutputUnit;
                c203.GetInput("NormVolume").Value = (double)GetOutput("C261QnOutput").OutputUnit;
                c203.GetInput("Energy").Value = (double)GetOutput("C261QeOutput").OutputUnit;
            }
            else
            {
                // Reached whenever GasOptn is false, so every non-gas fluid option uses these C262
                // outputs.
                c203.GetInput("Volume").Value = (double)GetOutput("C262Observed").OutputUnit;
                c203.GetInput("StdVolume").Value = (double)GetOutput("C262Standard").OutputUnit;
                c203.GetInput("NormVolume").Value = (double)GetOutput("C262Normal").OutputUnit;
                c203.GetInput("Energy").Value = (double)GetOutput("C262Energy").OutputUnit;
            }
        }

        /// <summary>
        /// Total mass times rhos_air over the standard density, the entered StandardDen or, when
        /// Calculated, the calculated intermediate; for example 1000 kg * 848.928 / 850
        /// = 998.739 kg. A zero standard density gives infinity or NaN.
        /// </summary>
        private double Qm_airTotal()
        {
            return (double)GetOutput("TotalMass").OutputUnit * rhos_air() / StdDensityForAir();
        }
    }
}
