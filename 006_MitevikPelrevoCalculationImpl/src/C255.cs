/*
 * Converts an observed density at a temperature to density at 15°C using coefficient rows from
 * C219.tableX, optionally multiplied by a temperature-based hydrometer correction. DensityOutput
 * reads the inputs, takes the correction from the Hygro intermediate only when its option is set,
 * and passes everything to CalcPs. Each intermediate and the output runs DensityOutput again and
 * picks one element of the returned array: the row used, its four coefficients, or the density.
 */
using System;
using System.Globalization;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
	/// <summary>
	/// Implementation of calculation C255: ASTM IP Table 53:1952.
	/// </summary>
	public class C255: Calculation
	{
		#region Core Data

		public const string CalcTitle = "ASTM IP Table 53:1952";
		public const string CalcCRef = "C255";
		public const string CalcFRef = "F062";
		public const string CalcKRef = "K222";
		public const int CalcRevision = 1;
		public const string CalcLastModified = "21/05/2013";

		#endregion

		public C255()
		{
			Title = CalcTitle;
			CRef = CalcCRef;
			FRef = CalcFRef;
			KRef = CalcKRef;
			Revision = CalcRevision;
			LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
		}

		protected override void InitOptionGroups()
		{
			var hygro =	AddOptionGroup(OptionGroupType.MultipleOption, "Correction", true);
			hygro.AddNamedOption("HygroCorr", "Hydrometer correction");
		}

		protected override void InitInputs()
		{
			AddInput("Inputs", "Temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Celcius).ValidRange = new Range(TemperatureUnits.Kelvin, 255.15, 398.15);
			AddInput("Inputs", "Density", "Observed density", 0.0, true, new UTDensity(), DensityUnits.Kgperm3).ValidRange = new Range(DensityUnits.Kgperm3, 600.0, 1075.0);
		}

		protected override void InitConstants()
		{

		}

		protected override void InitIntermediates()
		{
			AddIntermediate("Intermediates", "Hygro", "Hygrometer correction", HygroCorrectionIntermediate, false, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "Interval", () => { return DensityOutput()[0]; }, true, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "P1", () => { return DensityOutput()[1]; }, true, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "P2", () => { return DensityOutput()[2]; }, true, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "P3", () => { return DensityOutput()[3]; }, true, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate("Intermediates", "P4", () => { return DensityOutput()[4]; }, true, new UTScalar(), ScalarUnits.Scalar);
		}

		protected override void InitOutputs()
		{
			AddOutput("Outputs", "Density", "Density at 15℃", () => { return DensityOutput()[5]; }, true, new UTDensity(), DensityUnits.Kgperm3);
		}

		protected override void InitActivations()
		{
			// Ties the Hygro intermediate to the option, which DensityOutput also checks before
			// reading the intermediate.
			GetOptionGroup("Correction").GetOption("HygroCorr").Activates(GetIntermediate("Hygro"));
		}

		#region Intermediate calculations

		/// <summary>
		/// Returns HygroCorrection calculated as per calculation C219
		/// </summary>
		private double HygroCorrectionIntermediate()
		{
			return CalcHyc((double)GetInput("Temperature").InputUnit);
		}

		private double[] DensityOutput()
		{
			// A value of 1 leaves the density unchanged when the correction option is off.
			double hyc = 1.0d;
			double temp = (double)GetInput("Temperature").InputUnit;
			double densVal = (double)GetInput("Density").InputUnit;

			if (GetOptionGroup("Correction").GetOption("HygroCorr").BoolValue)
			{
				hyc = (double)GetIntermediate("Hygro").OutputUnit;
			}

			return CalcPs(densVal, temp, hyc);
		}
		#endregion

		#region Output calculations

		/// <summary>
		/// Extracted from calculation C219, for a temp, calculate the hygrometer correction
		/// </summary>
		public static double CalcHyc(double temp)
		{
			double tc = temp - 273.15;
			// At 15°C this is exactly 1; at 25°C it is 1 − 0.00023 − 0.000002 = 0.999768.
			return (1.0d - 0.000023 * (tc - 15.0d) - 0.00000002 * Math.Pow((tc - 15.0d), 2.0d));
		}

		/// <summary>
		/// Extracted from calculation C219
		/// Returns all intermediate adjustments and final output
		/// </summary>
		public static double[] CalcPs(double density, double temp, double hyc)
		{
			double pVal;

			// Works in g/ml: 850 kg/m³ becomes 0.85, and the result is scaled back by 1000 at the
			// end.
			double d15 = density / 1000.0d;
			double tc = temp - 273.15;

			int n = 0;
			int up = 0;
			int lo = 1;
			double ai = 0;
			double bi = 0;
			double ci = 0;
			double di = 0;
			double di0 = 0;

			// Starting with up = 0 and lo = 1 forces at least one pass, beginning at row 1. Each
			// pass corrects the same observed d15 with the coefficients of row lo, then looks up
			// the row for the rounded result. The loop stops when that row is the one just used,
			// or after 1000 passes.
			while (Math.Abs(up - lo) > 0 && n < Math.Pow(10, 3))
			{
				up = lo;
				ai = C219.tableX[up, 0] * Math.Pow(10, -6);
				bi = C219.tableX[up, 1] * Math.Pow(10, -6);
				ci = C219.tableX[up, 2] * Math.Pow(10, -6);
				di = C219.tableX[up, 3] * Math.Pow(10, -6);

				// At 15°C every (tc − 15) term is 0, so di0 is just d15 × hyc whichever row is
				// used.
				di0 = (d15 + ai * (tc - 15.0d) + ci * Math.Pow(tc - 15.0d, 2.0d)) / (1.0d + bi * (tc - 15.0d) + di * Math.Pow(tc - 15.0d, 2.0d)) * hyc;
				lo = C219.GetRowNumber(Math.Round(di0, 4));
				n++;
			}

			pVal = di0 * 1000.0d;

			// Index 0 is the last row used, 1–4 are its scaled coefficients and 5 is the density
			// in kg/m³; the intermediates and the output read these positions.
			return new double[] { up, ai, bi, ci, di, pVal };
		}
		#endregion
	}
}
