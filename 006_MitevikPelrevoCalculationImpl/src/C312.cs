/*
 * Computes a pipe-flow Reynolds number from one of three flow quantities and one of two viscosity
 * forms, chosen by two radio option groups. The Init overrides declare the inputs, constants,
 * option groups and the single output, and InitActivations ties each option to the inputs it
 * needs. The output delegate calls calcReynoldsNumber, which reads the selected options and picks
 * the matching formula from the inputs' InputUnit values.
 */
using System;
using Tc = Mitevik.Pelrevo.Calculation;
using UT = Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
	public class C312 : Tc.Calculation
	{
		#region Calculation Header
		public const string CalcTitle				= "Reynolds Number Calculation";
		public const string CalcCRef				= "C312";
		public const string CalcFRef				= "F312";
		public const string CalcKRef				= null;
		public const int CalcRevision				= 1;
		public const string CalcLastModified		= "16/04/2019";
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public C312()
		{
			//Calculation Header
			this.Title				= CalcTitle;
			this.CRef				= CalcCRef;
			this.FRef				= CalcFRef;
			this.KRef				= CalcKRef;
			this.Revision			= CalcRevision;
			// Parsing with the en-GB culture reads the header date day-first whatever the
			// machine's culture is.
			this.LastModified		= DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB"));
		}

		protected override void InitActivations()
		{
			// Each flow option also ties in density and one viscosity option: mass flow with
			// kinematic viscosity needs rho to turn mass flow into volume flow, and volume flow or
			// velocity with dynamic viscosity need rho as well.
			this.GetOptionGroup("CalcFrom").GetOption("MassFlowRate").Activates(this.GetInput("rho"), this.GetOptionGroup("Viscosity").GetOption("Kinematic"));
			this.GetOptionGroup("CalcFrom").GetOption("VolumeFlowRate").Activates(this.GetInput("rho"), this.GetOptionGroup("Viscosity").GetOption("Dynamic"));
			this.GetOptionGroup("CalcFrom").GetOption("FlowVelocity").Activates(this.GetInput("rho"), this.GetOptionGroup("Viscosity").GetOption("Dynamic"));
			// Whichever viscosity option is selected brings in only its own input, mu or nu.
			this.GetOptionGroup("Viscosity").GetOption("Dynamic").Activates(this.GetInput("mu"));
			this.GetOptionGroup("Viscosity").GetOption("Kinematic").Activates(this.GetInput("nu"));
			this.GetOptionGroup("CalcFrom").GetOption("MassFlowRate").Activates(this.GetInput("qm"));
			this.GetOptionGroup("CalcFrom").GetOption("VolumeFlowRate").Activates(this.GetInput("qv"));
			this.GetOptionGroup("CalcFrom").GetOption("FlowVelocity").Activates(this.GetInput("v"));
		}

		protected override void InitConstants()
		{
			this.AddConstant("Constant", "Constant", "g", "g", () => 0.001, true, new UT.UTMass(), UT.MassUnits.g);
			this.AddConstant("Constant", "Constant", "cP", "cP", () => 0.001, true, new UT.UTViscosity(), UT.ViscosityUnits.cP);
		}
	
		protected override void InitInputs()
		{
			// Only D is passed true here; rho, mu, nu, qm, qv and v are passed false and are tied
			// to options in InitActivations.
			this.AddInput("Inputs", "D", "Internal pipe diameter", 100.0, true, new UT.UTLength(), UT.LengthUnits.mm);
			this.AddInput("Inputs", "rho", "Line density", 25.0, false, new UT.UTDensity(), UT.DensityUnits.Kgperm3);
			this.AddInput("Inputs", "mu", "Dynamic viscosity", 0.01, false, new UT.UTViscosity(), UT.ViscosityUnits.Pas);
			this.AddInput("Inputs", "nu", "Kinematic viscosity", 0.4, false, new UT.UTKinematicViscosity(), UT.KinematicViscosityUnits.cSt);
			this.AddInput("Inputs", "qm", "Mass flow rate", 4500.0, false, new UT.UTMassPerTime(), UT.MassPerTimeUnits.KgPers);
			this.AddInput("Inputs", "qv", "Volume flow rate", 180.0, false, new UT.UTVolumePerTime(), UT.VolumePerTimeUnits.m3pers);
			this.AddInput("Inputs", "v", "Velocity of flow", 6.366198, false, new UT.UTVelocity(), UT.VelocityUnits.MetresPerSec);
		}
		
		protected override void InitIntermediates()
		{
		}
		
		protected override void InitOptionGroups()
		{
			// Both groups are radio groups, so calcReynoldsNumber tests each option's BoolValue
			// and expects one to be set.
			OptionGroup optgrp = this.AddOptionGroup(OptionGroupType.Radio, "CalcFrom", "Calculate From", true);
			optgrp.AddNamedOption("MassFlowRate", "Mass flow rate", true);
			optgrp.AddNamedOption("VolumeFlowRate", "Volume flow rate", false);
			optgrp.AddNamedOption("FlowVelocity", "Flow velocity", false);
			optgrp = this.AddOptionGroup(OptionGroupType.Radio, "Viscosity", "Viscosity", true);
			optgrp.AddNamedOption("Dynamic", "Dynamic", true);
			optgrp.AddNamedOption("Kinematic", "Kinematic", false);
		}
	
		protected override void InitOutputs()
		{
			this.AddOutput("Output", "Re", "Reynolds number", () => calcReynoldsNumber(), true, new UT.UTScalar(), UT.ScalarUnits.Scalar);
		}
		
		/// <summary>
		/// Caculate the Reynolds Number.
		/// </summary>
		private double calcReynoldsNumber()
		{
			// Re stays NaN when no CalcFrom option is true.
			double Re = Double.NaN;
			
			if (this.GetOptionGroup("CalcFrom").GetOption("MassFlowRate").BoolValue == true)
			{
				if (this.GetOptionGroup("Viscosity").GetOption("Dynamic").BoolValue == true)
				{
					Re = ISO5167Functions.Calc_ReD((double)this.GetInput("qm").InputUnit, (double)this.GetInput("mu").InputUnit, (double)this.GetInput("D").InputUnit);
				}
				else
				{
					// Dividing qm by rho gives a volume flow, so this reduces to the volume-flow
					// kinematic formula 4·qv/(π·nu·D).
					Re = 4.0 * (double)this.GetInput("qm").InputUnit / (Math.PI * (double)this.GetInput("rho").InputUnit * (double)this.GetInput("nu").InputUnit * (double)this.GetInput("D").InputUnit);
				}
			}
			else if (this.GetOptionGroup("CalcFrom").GetOption("VolumeFlowRate").BoolValue == true)
			{
				if (this.GetOptionGroup("Viscosity").GetOption("Dynamic").BoolValue == true)
				{
					// Multiplying by rho and dividing by mu is the same as dividing by nu, since
					// nu equals mu/rho.
					Re = 4.0 * (double)this.GetInput("qv").InputUnit * (double)this.GetInput("rho").InputUnit / (Math.PI * (double)this.GetInput("mu").InputUnit * (double)this.GetInput("D").InputUnit);
				}
				else
				{
					Re = 4.0 * (double)this.GetInput("qv").InputUnit / (Math.PI * (double)this.GetInput("nu").InputUnit * (double)this.GetInput("D").InputUnit);
				}
			}
			
			// This check is a separate if, not an else if, so a true FlowVelocity option
			// overwrites any Re set above.
			if (this.GetOptionGroup("CalcFrom").GetOption("FlowVelocity").BoolValue == true)
			{
				if (this.GetOptionGroup("Viscosity").GetOption("Dynamic").BoolValue == true)
				{
					// For example, rho 25, v 6.366198, D 0.1 and mu 0.01 give
					// 25·6.366198·0.1/0.01, which is about 1591.5.
					Re = (double)this.GetInput("rho").InputUnit * (double)this.GetInput("v").InputUnit * (double)this.GetInput("D").InputUnit / (double)this.GetInput("mu").InputUnit;
				}
				else
				{
					// With nu in place of mu/rho, density drops out and rho is not read.
					Re = (double)this.GetInput("v").InputUnit * (double)this.GetInput("D").InputUnit / (double)this.GetInput("nu").InputUnit;
				}
			}

			return Re;
		}
	}
}
