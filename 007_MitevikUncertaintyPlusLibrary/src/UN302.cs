using System;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	/// Uncertainty Calculation UN-302
	/// This calculation will calculate the Expanded Relative Uncertainty of
	/// Mass Flow, uncertainty in Mass Flow and
	/// Density using specific gravity module BL014
	/// </summary>
	public class UN302 : UN300_Gas
	{
		#region Properties

		public const String CalcTitle = "Gas Orifice (NX-19 density)";
		public const String UncertaintyCalcRef = "UN-302";

		#endregion

		#region Fields

		protected BL014 bl014 = new BL014();
		protected BL015 bl015 = new BL015();

		private Input relativeDensityInput;
		protected Input standardDensityInput;
		private Input calorificValueInput;
		private Input uncCalorificValueInput;

		#endregion

		#region Constructors

		public UN302()
		{
			Title = CalcTitle;
			UncertaintyRef = UncertaintyCalcRef;

			// BL014 and BL015 stand in for the removed b004 density block, and b301 consumes their
			// outputs.
			Blocks.Remove(b004);
			Blocks.Add(bl014);
			Blocks.Add(bl015);
			Blocks.Add(b301);

			// Wires this class's CalculateModule in as the module calculation, so the base steps
			// run first and these blocks are fed afterwards.
			CalculateModuleMethod = CalculateModule;
		}

		#endregion

		#region Methods

		protected override void InitInputs()
		{
			base.InitInputs();

			relativeDensityInput = AddInput("Inputs", "RD", "Relative density", 0.6, true,
				new UTScalar(), ScalarUnits.Scalar);

			standardDensityInput = AddInput("Inputs", "pa", "Standard density of air", 1.225, true,
				new UTStandardDensity(), StandardDensityUnits.Kgperm3);

			calorificValueInput = AddInput("Inputs", "CV", "Calorific value", 38.6, true, new UTEnergyPerStandardVolume(),
				EnergyPerStandardVolumeUnits.MJperm3);

			uncCalorificValueInput = AddInput("Inputs", "U_CV", "Uncertainty in calorific value", .04, true,
				new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
		}

		#endregion

		#region Calculations

		private void CalculateModule()
		{
			// Runs first so that b001, b003 and absolutePressureValue hold current results before
			// they are passed into BL015.
			base.CalculateModule();

			//BL014
			bl014.GetInput("RD").Value = relativeDensityInput.Value;
			bl014.GetInput("pa").Value = standardDensityInput.Value;
			bl014.GetInput("pa").Units = standardDensityInput.Units;

			//BL015
			bl015.GetInput("P").Units = aps.Units;
			bl015.GetInput("P").Value = absolutePressureValue;
			bl015.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
			bl015.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
			bl015.GetInput("T").Units = aqc.Units;
			bl015.GetInput("T").Value = aqc.Value;
			bl015.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
			bl015.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;

			bl015.GetInput("RD").Value = relativeDensityInput.Value;
			// BL015 takes the relative density uncertainty from BL014's output rather than from a
			// user input, so BL014 must produce its result before BL015 reads it.
			bl015.GetInput("U_RD").Value = bl014.GetOutput("U_RD").Value;

			bl015.GetInput("pAir").Value = standardDensityInput.Value;
			bl015.GetInput("pAir").Units = standardDensityInput.Units;

			bl015.GetInput("CV").Value = calorificValueInput.Value;
			bl015.GetInput("CV").Units = calorificValueInput.Units;

			bl015.GetInput("U_CV").Value = uncCalorificValueInput.Value;
			bl015.GetInput("U_CV").Units = uncCalorificValueInput.Units;

			b301.GetInput("Density").Value = bl015.GetOutput("LineDensity").Value;
			b301.GetInput("Density").Units = bl015.GetOutput("LineDensity").Units;
			b301.GetInput("UDensity").Value = bl015.GetOutput("ExpAbsDensity").Value;
			b301.GetInput("UDensity").Units = bl015.GetOutput("ExpAbsDensity").Units;
			b301.GetInput("StdDensity").Value = bl014.GetOutput("StdDensity").Value;
			b301.GetInput("StdDensity").Units = bl014.GetOutput("StdDensity").Units;
			b301.GetInput("UStdDensity").Value = bl014.GetOutput("Ups").Value;
			b301.GetInput("UStdDensity").Units = bl014.GetOutput("Ups").Units;
			b301.GetInput("URelativeStdDensity").Value = bl014.GetOutput("U_RD_Rel").Value;
			b301.GetInput("URelativeStdDensity").Units = bl014.GetOutput("U_RD_Rel").Units;
			b301.GetInput("CVvol").Value = calorificValueInput.Value;
			b301.GetInput("CVvol").Units = calorificValueInput.Units;
			b301.GetInput("UVolCal").Value = uncCalorificValueInput.Value;
			b301.GetInput("UVolCal").Units = uncCalorificValueInput.Units;
			// Relative calorific value uncertainty in percent, for example 0.04 / 38.6 * 100 is
			// about 0.104. A zero calorific value divides by zero and gives an infinite or NaN
			// result.
			b301.GetInput("UVolCalRelative").Value = uncCalorificValueInput.Value / calorificValueInput.Value * 100;
		}

		#endregion
	}
}
