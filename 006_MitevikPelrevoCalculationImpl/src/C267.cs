/*
 * Adds totalisation to the C266 flow calculation by embedding a private C203 instance. C203's
 * ElapsedTime and Totals option groups, and its time and start/end total inputs, are added to this
 * calculation. Its duration, total and displayed-total outputs are re-exposed as outputs of this
 * one. Each re-exposed output is a lambda that calls Get203Output, which first copies this
 * calculation's current flow outputs into C203's inputs, choosing them by the Fluid and Method
 * options, and then reads the C203 output. Mass in air is derived from the total mass, and
 * InitActivations ties each input and output to the CalcFor, ElapsedTime and Totals options.
 */
using System;
using System.Globalization;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
	public class C267 : C266
	{
		public const string CalcTitle = "AGA 3:1992 - Orifice Totalisation";
		public const string CalcCRef = "C267";
		public const string CalcFRef = null;
		public const string CalcKRef = "K127";
		public const int CalcRevision = 1;
		/// <summary>
		/// Parsed in the constructor with the en-GB culture, so the string is read as
		/// day/month/year.
		/// </summary>
		public const string CalcLastModified = "20/01/2014";

		/// <summary>
		/// Field initializers run before any base constructor, so c203 already exists even if the
		/// Init overrides are called during base construction. Every re-exposed output reads this
		/// one instance, so its inputs are shared state that is rewritten on each read.
		/// </summary>
		private readonly C203 c203 = new C203();

		public C267()
		{
			this.Title = C267.CalcTitle;
			this.CRef = C267.CalcCRef;
			this.FRef = C267.CalcFRef;
			this.KRef = C267.CalcKRef;
			this.Revision = C267.CalcRevision;
			this.LastModified = DateTime.Parse(C267.CalcLastModified, new CultureInfo("en-GB", false));

			// Disable the Activation State for SolveFor
			this.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
			this.ExcludeActivation(this.GetOptionGroup("SolveFor"));

			// Switch off the observed volume in CalculateFor, as we'll never be using it.
			this.c203.GetOptionGroup("CalculateFor").GetOption("ObVol").Value = false;
		}

		// Init all OptionGroups and their container classes in this one
		protected override void InitOptionGroups()
		{
			// The base groups are added first, then the two C203 groups as they stand; the Totals
			// group's StartEnd option becomes the extra condition used throughout InitActivations.
			base.InitOptionGroups();
			//Import from Calc 203
			this.AddOptionGroup(this.c203.GetOptionGroup("ElapsedTime"));
			this.AddOptionGroup(this.c203.GetOptionGroup("Totals"));
		}

		// Init all Inputs and their container classes in this one
		protected override void InitInputs()
		{
			base.InitInputs();

			// Import from Calc 203

			// ConfigBase Calc to take inputs in SI

			this.c203.AllInputsToSiUnit();

			// Elapsed time group
			this.AddInput(this.c203.GetInput("Duration"), "Time");
			// Start and End share the Time group with Duration; InitActivations ties Duration to
			// the ElapsedTime Duration option and Start/End to its StartEnd option.
			this.AddInput(this.c203.GetInput("Start"), "Time");
			this.AddInput(this.c203.GetInput("End"), "Time");

			// Start total group
			this.AddInput(this.c203.GetInput("StartMass"), "Start total");
			this.AddInput(this.c203.GetInput("StartVolume"), "Start total");
			this.AddInput(this.c203.GetInput("StartStdVolume"), "Start total");
			this.AddInput(this.c203.GetInput("StartNormVolume"), "Start total");
			this.AddInput(this.c203.GetInput("StartEnergy"), "Start total");
			// The name is changed after the input is added, looking it up through this
			// calculation, so the label matches the "Observed volume" output label.
			this.GetInput("StartVolume").Name = "Observed volume";

			// End total group
			this.AddInput(this.c203.GetInput("EndMass"), "End total");
			this.AddInput(this.c203.GetInput("EndVolume"), "End total");
			this.AddInput(this.c203.GetInput("EndStdVolume"), "End total");
			this.AddInput(this.c203.GetInput("EndNormVolume"), "End total");
			this.AddInput(this.c203.GetInput("EndEnergy"), "End total");
			this.GetInput("EndVolume").Name = "Observed volume";
		}

		// Init all Constants and their container classes in this one		
		protected override void InitConstants()
		{
			// No constants are added beyond those of the base calculation.
			base.InitConstants();
		}

		// Init all Intermediate Calcs and their container classes in this one
		protected override void InitIntermediates()
		{
			base.InitIntermediates();
		}

		// Init all Outputs and their container classes in this one
		protected override void InitOutputs()
		{
			base.InitOutputs();

			// Add C203 outputs into C267
			this.AddOutput("Duration", "Duration", () => this.Get203Output("Duration"), false,  new UTTime(), TimeUnits.s);
			this.AddOutput("Totals", "TotalMass", "Mass", () => this.Get203Output("TotalMass"), false, new UTMass(), MassUnits.Kg);
			// Qm_airTotal reads the TotalMass output added on the line above, so TotalMass must
			// stay registered for this output to work.
			this.AddOutput("Totals", "TotalMassInAir", "Mass in air", this.Qm_airTotal, false, new UTMass(), MassUnits.Kg);
			this.AddOutput("Totals", "TotalVolume", "Observed volume", () => this.Get203Output("TotalVolume"), false, new UTVolume(), VolumeUnits.m3);
			this.AddOutput("Totals", "TotalStdVolume", "Standard volume", () => this.Get203Output("TotalStdVolume"), false, new UTStandardVolume(), StandardVolumeUnits.m3);
			this.AddOutput("Totals", "TotalNormVolume", "Normal volume", () => this.Get203Output("TotalNormVolume"), false, new UTNormalVolume(), NormalVolumeUnits.m3);
			this.AddOutput("Totals", "TotalEnergy", "Energy", () => this.Get203Output("TotalEnergy"), false, new UTEnergy(), EnergyUnits.MJ);
			// Displayed totals are separate C203 outputs; InitActivations also ties each one to
			// the Totals StartEnd option, unlike the plain totals.
			this.AddOutput("Displayed Totals", "DisplayedMass", "Mass", () => this.Get203Output("DisplayedMass"), false, new UTMass(), MassUnits.Kg);
			this.AddOutput("Displayed Totals", "DisplayedVolume", "Observed volume", () => this.Get203Output("DisplayedVolume"), false, new UTVolume(), VolumeUnits.m3);
			this.AddOutput("Displayed Totals", "DisplayedStdVolume", "Standard volume", () => this.Get203Output("DisplayedStdVolume"), false, new UTStandardVolume(), StandardVolumeUnits.m3);
			this.AddOutput("Displayed Totals", "DisplayedNormVolume", "Normal volume", () => this.Get203Output("DisplayedNormVolume"), false, new UTNormalVolume(), NormalVolumeUnits.m3);
			this.AddOutput("Displayed Totals", "DisplayedEnergy", "Energy", () => this.Get203Output("DisplayedEnergy"), false, new UTEnergy(), EnergyUnits.MJ);
		}

		// Init all Activations and their container classes in this one
		protected override void InitActivations()
		{
			base.InitActivations();

			//// Elapsed time group
			this.GetOptionGroup("ElapsedTime").GetOption("Duration").Activates(this.GetInput("Duration"));

			//// Start end
			Option startEnd = this.GetOptionGroup("ElapsedTime").GetOption("StartEnd");
			startEnd.Activates(this.GetInput("Start"));
			startEnd.Activates(this.GetInput("End"));
			// Duration becomes an output only under StartEnd; under the Duration option it is an
			// input instead.
			startEnd.Activates(this.GetOutput("Duration"));

			//// Observed group
			Option observed = this.GetOptionGroup("CalcFor").GetOption("Observed");
			// The two-argument calls also pass the Totals StartEnd option, so the start and end
			// inputs and the displayed total depend on it, while TotalVolume depends on Observed
			// alone. The same pattern repeats for mass, standard, normal and energy.
			observed.Activates(this.GetInput("StartVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
			observed.Activates(this.GetInput("EndVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
			observed.Activates(this.GetOutput("TotalVolume"));
			observed.Activates(this.GetOutput("DisplayedVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));

			//// Mass group
			Option mass = this.GetOptionGroup("CalcFor").GetOption("Mass");
			mass.Activates(this.GetInput("StartMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
			mass.Activates(this.GetInput("EndMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
			mass.Activates(this.GetOutput("TotalMass"));
			mass.Activates(this.GetOutput("DisplayedMass"), this.GetOptionGroup("Totals").GetOption("StartEnd"));

			//// Standard group
			Option standard = this.GetOptionGroup("CalcFor").GetOption("Standard");
			standard.Activates(this.GetInput("StartStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
			standard.Activates(this.GetInput("EndStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
			standard.Activates(this.GetOutput("TotalStdVolume"));
			standard.Activates(this.GetOutput("DisplayedStdVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));

			//// Normal group
			Option normal = this.GetOptionGroup("CalcFor").GetOption("Normal");
			normal.Activates(this.GetInput("StartNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
			normal.Activates(this.GetInput("EndNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
			normal.Activates(this.GetOutput("TotalNormVolume"));
			normal.Activates(this.GetOutput("DisplayedNormVolume"), this.GetOptionGroup("Totals").GetOption("StartEnd"));

			//// Energy group
			Option energy = this.GetOptionGroup("CalcFor").GetOption("Energy");
			energy.Activates(this.GetInput("StartEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
			energy.Activates(this.GetInput("EndEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));
			energy.Activates(this.GetOutput("TotalEnergy"));
			energy.Activates(this.GetOutput("DisplayedEnergy"), this.GetOptionGroup("Totals").GetOption("StartEnd"));

			//// Mass in air group
			this.GetOptionGroup("CalcFor").GetOption("Mass in air").Activates(this.GetOutput("TotalMassInAir"), this.GetOptionGroup("Fluid").GetOption("Liquid"));
		}

		/// <summary>
		/// Configures C203 before every read, so the value reflects the flow outputs at the time of
		/// the call; reading N outputs reconfigures C203 N times.
		/// </summary>
		private double Get203Output(string id)
		{
			this.ConfigureC203();
			
			return (double)this.c203.GetOutput(id).OutputUnit;
		}

		/// <summary>
		/// Copies one flow output into each of C203's five rate inputs. Mass always comes from Qm.
		/// With Gas selected, volume, normal volume and energy come from the C261 outputs,
		/// otherwise from the C262 outputs. Standard volume comes from Qb when Gas and FromGas are
		/// both selected; for example, gas with FromGas off gives StdVolume = C261QsOutput.
		/// </summary>
		private void ConfigureC203()
		{
			// Inputs
			if (this.GetOptionGroup("Fluid").GetOption("Gas").BoolValue)
			{
				this.c203.GetInput("Mass").Value = (double)this.GetOutput("Qm").OutputUnit;
				this.c203.GetInput("Volume").Value = (double)this.GetOutput("C261QvOutput").OutputUnit;
				this.c203.GetInput("NormVolume").Value = (double)this.GetOutput("C261QnOutput").OutputUnit;
				this.c203.GetInput("Energy").Value = (double)this.GetOutput("C261QeOutput").OutputUnit;
				if (this.GetOptionGroup("Fluid").GetOption("Gas").BoolValue && this.GetOptionGroup("Method").GetOption("FromGas").BoolValue)
				{
					this.c203.GetInput("StdVolume").Value = (double)this.GetOutput("Qb").OutputUnit;
				}
				else
				{
					this.c203.GetInput("StdVolume").Value = (double)this.GetOutput("C261QsOutput").OutputUnit;
				}
			}
			else
			{
				this.c203.GetInput("Mass").Value = (double)this.GetOutput("Qm").OutputUnit;
				this.c203.GetInput("Volume").Value = (double)this.GetOutput("C262Observed").OutputUnit;
				this.c203.GetInput("NormVolume").Value = (double)this.GetOutput("C262Normal").OutputUnit;
				this.c203.GetInput("Energy").Value = (double)this.GetOutput("C262Energy").OutputUnit;
				if (this.GetOptionGroup("Fluid").GetOption("Gas").BoolValue && this.GetOptionGroup("Method").GetOption("FromGas").BoolValue)
				{
					this.c203.GetInput("StdVolume").Value = (double)this.GetOutput("Qb").OutputUnit;
				}
				else
				{
					this.c203.GetInput("StdVolume").Value = (double)this.GetOutput("C262Standard").OutputUnit;
				}
			}
		}

		/// <summary>
		/// Scales total mass by rhos_air over the standard density: the Rhob input, or the
		/// calculated intermediate when the standard density is Calculated. For example, 1000 kg ×
		/// 848.928 / 850 ≈ 998.739 kg.
		/// </summary>
		private double Qm_airTotal()
		{
			// Reading TotalMass goes through Get203Output, so C203 is reconfigured before the mass
			// is scaled.
			return (double)this.GetOutput("TotalMass").OutputUnit
					* rhos_air() / StdDensityForAir();
		}
	}
}
