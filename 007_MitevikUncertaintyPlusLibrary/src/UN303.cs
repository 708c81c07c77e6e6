/*
 * Builds the UN-303 liquid orifice calculation on UN300_Liquid by adding BL012, BL016 and b303 and
 * wiring them in CalculateModule, hooked through CalculateModuleMethod. Each run first calls the
 * base step. It then feeds measured density, densitometer pressure and densitometer temperature
 * into b012. Next it passes b012's density and uncertainty, with b001 pressure and b003
 * temperature outputs, into b016. Finally it hands b016's line and standard densities and their
 * uncertainties to b303.
 */
using System;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	/// Uncertainty Calculation UN303 - Liquid Meter
	/// This calculation will calculate the Expanded Relative Uncertainty of
	/// Mass Flow, uncertainty in Mass Flow and
	/// Density using Estimated inputs
	/// </summary>
	public class UN303 : UN300_Liquid
	{
		#region Properties

		public const String CalcTitle = "Liquid Orifice";
		public const String UncertaintyCalcRef = "UN-303";

		#endregion

		#region Fields

		/// <summary>
		/// Private by default; both blocks are created once per calculation and reused on every
		/// run.
		/// </summary>
		BL012 b012 = new BL012();
		BL016 b016 = new BL016();

		#endregion

		#region Constructors

		public UN303() 
		{ 
			Title = CalcTitle;
			UncertaintyRef = UncertaintyCalcRef;

			/* Add Calculation Blocks */
            Blocks.Add(b012);
            Blocks.Add(b016);
            Blocks.Add(b303);

            // These b012 inputs are switched inactive, yet CalculateModule still writes their
            // values and units from this calculation's own inputs on each run.
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;

            b016.Title = "Calculated Density";
            // Selects the Mass option in b016's FRT option group.
            b016.GetOptionGroup("FRT").GetOption("Mass").Value = true;

            // Pd, Td and KFactor on b016 are likewise inactive but are still filled in
            // CalculateModule.
            b016.GetInput("Pd").IsActive = false;
			b016.GetInput("Td").IsActive = false;
			b016.GetInput("KFactor").IsActive = false;
			CalculateModuleMethod = CalculateModule;
        }
		

		#endregion

		#region Calculations

		private void CalculateModule()
		{
			base.CalculateModule();

			//B012: Flowing Density and Uncertainty
			b012.GetInput("Dens").Units = densityInput.Units;
			b012.GetInput("Dens").Value = densityInput.Value;
			b012.GetInput("Pressure").Units = densitometerPressureInput.Units;
			b012.GetInput("Pressure").Value = densitometerPressureValue;
			b012.GetInput("Temperature").Units = densitometerTempInput.Units;
			b012.GetInput("Temperature").Value = densitometerTempInput.Value;

			//B016: Standard density
			b016.PressureKfactor = (double)b001.GetInput("KFactor").InputUnit;
			b016.TemperatureKfactor = (double)b003.GetInput("KFactor").InputUnit;
			b016.MeasuredDensityKfactor = 2;
			b016.GetInput("KFactor").Value = kfactor.Value;
			b016.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
			b016.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;
			b016.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
			b016.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;
			b016.GetInput("Pd").Units = densitometerPressureInput.Units;
			b016.GetInput("Pd").Value = densitometerPressureValue;
			b016.GetInput("Td").Units = densitometerTempInput.Units;
			b016.GetInput("Td").Value = densitometerTempInput.Value;
			// Measured density and its uncertainty come from b012 outputs, whose inputs are set
			// just above.
			b016.GetInput("pd").Units = b012.GetOutput("Dens").Units;
			b016.GetInput("pd").Value = b012.GetOutput("Dens").Value;
			b016.GetInput("U_pressm").Units = b001.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_pressm").Value = b001.GetOutput("ExpAbsUnc").Value;
			b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;
			b016.GetInput("U_Mden").Units = b012.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_Mden").Value = b012.GetOutput("ExpAbsUnc").Value;
			b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;
			// The densitometer pressure and temperature uncertainties reuse the meter values from
			// b001 and b003, so no separate densitometer uncertainty enters here.
			b016.GetInput("U_pressd").Units = b001.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_pressd").Value = b001.GetOutput("ExpAbsUnc").Value;
			b016.GetInput("U_tempd").Units = b003.GetOutput("ExpAbsUnc").Units;
			b016.GetInput("U_tempd").Value = b003.GetOutput("ExpAbsUnc").Value;

			//B303: Mass Flow and Uncertainty
			b303.GetInput("Density").Value = b016.GetOutput("LineDen").Value;
			b303.GetInput("Density").Units = b016.GetOutput("LineDen").Units;
			b303.GetInput("UDensity").Value = b016.GetOutput("LineDenExpAbsUnc").Value;
			b303.GetInput("UDensity").Units = b016.GetOutput("LineDenExpAbsUnc").Units;
			b303.GetInput("StdDensity").Value = b016.GetOutput("StdDen").Value;
			b303.GetInput("StdDensity").Units = b016.GetOutput("StdDen").Units;
			b303.GetInput("UStdDensity").Value = b016.GetOutput("StdDenExpAbsUnc").Value;
			b303.GetInput("UStdDensity").Units = b016.GetOutput("StdDenExpAbsUnc").Units;
			b303.GetInput("URelativeStdDensity").Value = b016.GetOutput("StdDenExpRelUnc").Value;
			b303.GetInput("URelativeStdDensity").Units = b016.GetOutput("StdDenExpRelUnc").Units;
		}

		#endregion
	}
}
