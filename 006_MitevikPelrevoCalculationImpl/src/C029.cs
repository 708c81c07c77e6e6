/*
 * Checks an orifice plate's measured dimensions against the 1991 or 2003 edition of ISO 5167,
 * chosen in the Standard option group. Inputs are registered with the Calculation base, and each
 * output pairs a value lambda with a message lambda. Each message lambda calls a check method that
 * returns a code (1 fails, 2 passes, plate thickness also 3 and 4), sets that output's
 * WarningSeverity and builds the text from a table indexed by code and by Standard().
 * PassFailOutput reruns every check and folds the codes through Insp into one verdict. The limits
 * are written in metres (0.0125 for the 12.5 mm rule) and the bevel angle is converted from
 * radians, so InputUnit values are compared in those base units.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
	public class C029 : Calculation
	{
		public const string CalcTitle = "ISO 5167 Orifice Plate Validation";
		public const string CalcCRef = "C029";
		public const string CalcFRef = "F071";
		public const string CalcKRef = "K231";
		public const int CalcRevision = 1;
		public const string CalcLastModified = "14/08/2014";

		public C029()
		{

			this.Title = CalcTitle;
			this.CRef = CalcCRef;
			this.FRef = CalcFRef;
			this.KRef = CalcKRef;
			this.Revision = CalcRevision;
			// The day-first date string is parsed with the en-GB culture so the result does not
			// depend on the machine's culture.
			this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
		}

		protected override void InitOptionGroups()
		{
			// Standard() maps the 1991 option to index 0 and anything else to 1, which selects
			// both the limits and the clause text.
			OptionGroup standardGroup = AddOptionGroup(OptionGroupType.Radio, "Standard", true);
			standardGroup.AddOption("1991", true, true, "ISO 5167 1991");
			standardGroup.AddOption("2003", false, true, "ISO 5167 2003");

			// Flatness is either entered directly as a ratio (Fl) or derived from a measured gap,
			// and InitActivations ties each option to its own input and output.
			OptionGroup flatnessGroup = AddOptionGroup(OptionGroupType.Radio, "Flatness", true);
			flatnessGroup.AddOption("User", true, true, "User entered");
			flatnessGroup.AddOption("Gap", false, true, "Calculated from measured gap");
		}

		protected override void InitInputs()
		{
			AddInput("Inputs", "D", "Meter tube bore", 0.0, true, new UTLength(), LengthUnits.mm);
			AddInput("Inputs", "EdgeThick", "Edge thickness", 0.0, true, new UTLength(), LengthUnits.mm);
			AddInput("Inputs", "Thick", "Thickness", 0.0, true, new UTLength(), LengthUnits.mm);
			AddInput("Inputs", "F", "Angle of bevel", 0.0, true, new UTAngle(), AngleUnits.Deg);
			AddInput("Inputs", "Ra", "Roughness", 0.0, true, new UTLength(), LengthUnits.mic);

			AddInput("Inputs", "gap", "Flatness (gap)", 0.0, false, new UTLength(), LengthUnits.mm);
			AddInput("Inputs", "Fl", "Flatness", 0.0, false, new UTFactor(), FactorUnits.Decimal);

			// The four bore readings are averaged into the orifice diameter d, and each reading
			// must lie within 0.05 % of that mean.
			AddInput("Orifice Bore", "V", "Verticle", 0.0, true, new UTLength(), LengthUnits.mm);
			AddInput("Orifice Bore", "RV", "Right verticle", 0.0, true, new UTLength(), LengthUnits.mm);
			AddInput("Orifice Bore", "H", "Horizontal", 0.0, true, new UTLength(), LengthUnits.mm);
			AddInput("Orifice Bore", "LV", "Left verticle", 0.0, true, new UTLength(), LengthUnits.mm);


		}
		protected override void InitConstants()
		{
		}

		protected override void InitIntermediates()
		{
		}

		protected override void InitOutputs()
		{
			// Most outputs echo an input for display, while the message lambda carries the actual
			// check and sets the output's warning level.
			AddOutput("Diameter", "Diameter", "Orifice", "Orifice diameter", () => OrificeDiameterOutput(), true, new UTLength(), LengthUnits.mm, () => OrificeDiameterMessage());
			// Beta is d/D; for example, readings averaging 50 mm in a 100 mm tube give 0.5.
			// BetaRatioError reads this output back rather than recomputing it.
			AddOutput("Diameter", "Diameter", "Beta", "Beta ratio", () => OrificeDiameterOutput() / GetInput("D").InputUnit, true, new UTScalar(), ScalarUnits.Scalar, () => BetaRatioMessage());
			AddOutput("Thickness", "Thickness", "OrificeThick", "Edge thickness", () => GetInput("EdgeThick").InputUnit, true, new UTLength(), LengthUnits.mm, () => OrificeThicknessMessage());
			AddOutput("Thickness", "Thickness", "PlateThick", "Thickness", () => GetInput("Thick").InputUnit, true, new UTLength(), LengthUnits.mm, () => PlateThicknessMessage());
			AddOutput("Angle of Bevel", "Angle of Bevel", "Bevel", "Angle of bevel", () => GetInput("F").InputUnit, true, new UTAngle(), AngleUnits.Deg, () => AngleOfBevelMessage());
			AddOutput("Roughness", "Roughness", "Rough", "Roughness", () => GetInput("Ra").InputUnit, true, new UTLength(), LengthUnits.mic, () => RoughnessMessage());

			AddOutput("Flatness", "Flatness", "FlatnessLength", "Flatness", () => GetInput("gap").InputUnit, false, new UTLength(), LengthUnits.mm, () => FlatnessMessage());
			AddOutput("Flatness", "Flatness", "FlatnessFactor", "Flatness", () => GetInput("Fl").InputUnit, false, new UTFactor(), FactorUnits.Decimal, () => FlatnessMessage());

			// PassFail holds Insp's result, and PassFailMessage treats exactly 1.0 as a full pass.
			AddOutput("Validation Result", "Validation Result", "PassFail", "Result", () => PassFailOutput(), true, new UTScalar(), ScalarUnits.Scalar, () => PassFailMessage());
		}

		protected override void InitActivations()
		{
			// Each flatness option activates its own input and matching output. FlatnessError
			// still reads Fl first and replaces it only when Gap is selected.
			Option flatnessUserOption = GetOptionGroup("Flatness").GetOption("User");
			flatnessUserOption.Activates(GetInput("Fl"));
			flatnessUserOption.Activates(GetOutput("FlatnessFactor"));

			Option flatnessGapOption = GetOptionGroup("Flatness").GetOption("Gap");
			flatnessGapOption.Activates(GetInput("gap"));
			flatnessGapOption.Activates(GetOutput("FlatnessLength"));
		}

		private string OrificeDiameterMessage()
		{
			int result, result2;
			OrificeDiameterErrors(out result, out result2);

			// mess is indexed by the Fd_error code (1 Fail, 2 Pass), and messageString by the
			// Fd_error2 code, whose rows 1 to 3 name the size rule, the roundness rule or both.
			// Row 0 holds only edition labels and is not reached, because Fd_error2 returns 1 to
			// 3.
			string[] mess = { "", "Fail", "Pass" };
			string[,] messageString =
			{
				{ "1991", "2003" },
				{ "8.1.7.1: Orifice diameter ≥ 12.5 mm", "5.1.8.1: Orifice diameter ≥ 12.5 mm" },
				{ "8.1.7.3: No mean diameter shall differ by more than 0.05 % from the mean diameter", "5.1.8.3: No mean diameter shall differ by more than 0.05 % from the mean diameter" },
				{ "8.1.7.1: Orifice diameter ≥ 12.5 mm & 8.1.7.3: No mean diameter shall differ by more than 0.05 % from the mean diameter", "5.1.8.1: Orifice diameter ≥ 12.5 mm & 5.1.8.3: No mean diameter shall differ by more than 0.05 % from the mean diameter" }
			};

			if (result == 1)
			{
				GetOutput("Orifice").WarningSeverity = WarningSeverity.Critical;
			}
			else
			{
				GetOutput("Orifice").WarningSeverity = WarningSeverity.None;
			}

			// This table has no leading word column, so Standard() indexes the edition directly.
			return string.Format("{0}, {1}", mess[result], messageString[result2, Standard()]);
		}

		private string BetaRatioMessage()
		{
			int result = BetaRatioError();

			string[,] messageString =
			{
				{ "message", "1991", "2003" },
				{ "Fail", "8.1.7.1: 0.2 ≤ ß ≤ 0.75", "5.1.8.1: 0.1 ≤ ß ≤ 0.75" },
				{ "Pass", "8.1.7.1: 0.2 ≤ ß ≤ 0.75", "5.1.8.1: 0.1 ≤ ß ≤ 0.75" }
			};

			if (result == 1)
			{
				GetOutput("Beta").WarningSeverity = WarningSeverity.Critical;
			}
			else
			{
				GetOutput("Beta").WarningSeverity = WarningSeverity.None;
			}

			return string.Format("{0}, {1}", messageString[result, 0], messageString[result, Standard() + 1]);
		}
		private string OrificeThicknessMessage()
		{
			int result = OrificeThicknessError();

			string[,] messageString =
			{
				{ "message", "1991", "2003" },
				{ "Fail", "8.1.4.1: 0.005D ≤ e ≤ 0.02D", "5.1.5.1: 0.005D ≤ e ≤ 0.02D" },
				{ "Pass", "8.1.4.1: 0.005D ≤ e ≤ 0.02D", "5.1.5.1: 0.005D ≤ e ≤ 0.02D" }
			};

			if (result == 1)
			{
				GetOutput("OrificeThick").WarningSeverity = WarningSeverity.Critical;
			}
			else
			{
				GetOutput("OrificeThick").WarningSeverity = WarningSeverity.None;
			}

			return string.Format("{0}, {1}", messageString[result, 0], messageString[result, Standard() + 1]);
		}
		private string PlateThicknessMessage()
		{
			int result = PlateThicknessError();

			string[,] messageString =
			{
				{ "message", "1991", "2003" },
				{ "Fail", "8.1.4.3:  e ≤ E ≤ 0.05D", "5.1.5.3:  e ≤ E ≤ 0.05D" },
				{ "Fail", "8.1.4.3:  E > 3.2 mm,  50 mm ≤ D ≤ 64 mm", "5.1.5.3:  E > 3.2 mm,  50 mm ≤ D ≤ 64 mm" },
				{ "Pass", "8.1.4.3:  E ≤ 3.2 mm,  50 mm ≤ D ≤ 64 mm", "5.1.5.3:  E ≤ 3.2 mm,  50 mm ≤ D ≤ 64 mm" },
				{ "Pass", "8.1.4.3:  e ≤ E ≤ 0.05D", "5.1.5.3: e ≤ E ≤ 0.05D" }
			};

			// Codes 1 and 2 are the Fe_error failures. Code 3 (a thin plate in a 50 to 64 mm tube)
			// and code 4 (e ≤ E ≤ 0.05D) both pass.
			if ((result == 1) || (result == 2))
			{
				GetOutput("PlateThick").WarningSeverity = WarningSeverity.Critical;
			}
			else
			{
				GetOutput("PlateThick").WarningSeverity = WarningSeverity.None;
			}

			return string.Format("{0}, {1}", messageString[result, 0], messageString[result, Standard() + 1]);
		}
		private string AngleOfBevelMessage()
		{
			int result = AngleOfBevelError();

			string[,] messageString =
			{
				{ "message", "1991", "2003" },
				{ "Fail", "8.1.5.2: The angle of bevel shall be 45° ± 15°", "5.1.6.2: The angle of bevel shall be 45° ± 15°" },
				{ "Pass", "8.1.5.2: The angle of bevel shall be 45° ± 15°", "5.1.6.2: The angle of bevel shall be 45° ± 15°" }
			};

			if (result == 1)
			{
				GetOutput("Bevel").WarningSeverity = WarningSeverity.Critical;
			}
			else
			{
				GetOutput("Bevel").WarningSeverity = WarningSeverity.None;
			}

			return string.Format("{0}, {1}", messageString[result, 0], messageString[result, Standard() + 1]);
		}
		private string FlatnessMessage()
		{
			int result = FlatnessError();

			string[,] messageString =
			{
				{ "message", "1991", "2003" },
				{ "Fail", "8.1.2.1: Gradient across plate must be less than 0.5% at all points", "5.1.3.1: Gradient across plate must be less than 0.5% at all points" },
				{ "Pass", "8.1.2.1: Gradient across plate must be less than 0.5% at all points", "5.1.3.1: Gradient across plate must be less than 0.5% at all points" }
			};

			if (result == 1)
			{
				GetOutput("FlatnessLength").WarningSeverity = WarningSeverity.Critical;
				// Both flatness outputs get the same severity, since only one of them is active
				// for the chosen option.
				GetOutput("FlatnessFactor").WarningSeverity = WarningSeverity.Critical;
			}
			else
			{
				GetOutput("FlatnessLength").WarningSeverity = WarningSeverity.None;
				GetOutput("FlatnessFactor").WarningSeverity = WarningSeverity.None;
			}

			return string.Format("{0}, {1}", messageString[result, 0], messageString[result, Standard() + 1]);
		}

		private string RoughnessMessage()
		{
			int result = RoughnessError();

			string[,] messageString =
			{
				{ "message", "1991", "2003" },
				{ "Fail", "8.1.2.2: Ra ≤ 0.0001d", "5.1.3.2: Ra < 0.0001d" },
				{ "Pass", "8.1.2.2: Ra ≤ 0.0001d", "5.1.3.2: Ra < 0.0001d" }
			};

			if (result == 1)
			{
				GetOutput("Rough").WarningSeverity = WarningSeverity.Critical;
			}
			else
			{
				GetOutput("Rough").WarningSeverity = WarningSeverity.None;
			}

			return string.Format("{0}, {1}", messageString[result, 0], messageString[result, Standard() + 1]);
		}

		private string PassFailMessage()
		{
			// PassFailOutput is called again here, so every check is rerun rather than reused.
			if (PassFailOutput() == 1.0)
			{
				GetOutput("PassFail").WarningSeverity = WarningSeverity.None;
				return "PASS - Orifice plate validated against ISO 5167 criteria";
			}
			else
			{
				GetOutput("PassFail").WarningSeverity = WarningSeverity.Critical;
				return "FAIL - Orifice plate not validated against ISO 5167 criteria";
			}
		}

		private double OrificeDiameterOutput()
		{
			double V = GetInput("V").InputUnit;
			double RV = GetInput("RV").InputUnit;
			double H = GetInput("H").InputUnit;
			double LV = GetInput("LV").InputUnit;

			// This is a plain arithmetic mean: 50.00, 50.02, 49.98 and 50.00 mm give 50.00 mm.
			return (V + RV + H + LV) / 4.0;
		}

		private double PassFailOutput()
		{
			int result, result2;
			OrificeDiameterErrors(out result, out result2);

			// Only the Fd_error verdict feeds the overall result; the message row in result2 is
			// not needed.
			return Insp(result, BetaRatioError(), OrificeThicknessError(), PlateThicknessError(), AngleOfBevelError(), FlatnessError(), RoughnessError());
		}

		private void OrificeDiameterErrors(out int error, out int error2)
		{
			double d = OrificeDiameterOutput();

			double V = GetInput("V").InputUnit;
			double RV = GetInput("RV").InputUnit;
			double H = GetInput("H").InputUnit;
			double LV = GetInput("LV").InputUnit;
			// Fd_Diff tests each reading against the mean, and Fd_error and Fd_error2 turn the
			// same two facts into a verdict and a message row.
			double dDiff = Fd_Diff(d, V, RV, H, LV);

			error = Fd_error(d, dDiff);
			error2 = Fd_error2(d, dDiff);
		}

		private int Standard()
		{
			// Any state other than the 1991 option being set, including neither option being true,
			// counts as 2003 (index 1).
			if (GetOptionGroup("Standard").GetOption("1991").BoolValue)
			{
				return 0;
			}
			return 1;
		}

		private int BetaRatioError()
		{
			double Br = GetOutput("Beta").OutputUnit;
			// 1991 needs 0.2 ≤ β ≤ 0.75, and 2003 also accepts 0.1 up to 0.2. For example, β =
			// 0.15 returns 2 only when Standard() is 1. The first clause lies inside the 2003
			// range, so it holds for both editions.
			if ((Br >= 0.2 && 0.75 >= Br) || (Br >= 0.1 && 0.75 >= Br && Standard() == 1))
			{
				return 2;
			}
			return 1;
		}

		private int OrificeThicknessError()
		{
			double e = GetInput("EdgeThick").InputUnit;
			double D = GetInput("D").InputUnit;

			// Edge thickness must be 0.5 % to 2 % of the tube bore; for D = 0.1 that band is
			// 0.0005 to 0.002.
			if (e >= 0.005 * D && e <= 0.02 * D)
			{
				return 2;
			}
			return 1;
		}

		private int PlateThicknessError()
		{
			double D = GetInput("D").InputUnit;
			double E = GetInput("Thick").InputUnit;
			double e = GetInput("EdgeThick").InputUnit;
			return Fe_error(D, E, e);
		}

		private int AngleOfBevelError()
		{
			double E = GetInput("Thick").InputUnit;
			double e = GetInput("EdgeThick").InputUnit;
			double angle = GetInput("F").InputUnit;
			return Ff_error(E, e, angle);
		}

		private int FlatnessError()
		{

			double Fl = GetInput("Fl").InputUnit;

			if (GetOptionGroup("Flatness").GetOption("Gap").BoolValue)
			{
				// Gap mode divides the gap by the plate's radial width (D − d)/2. For example, a
				// gap of 0.0001 with D = 0.1 and d = 0.05 gives 2×0.0001/0.05 = 0.004, which
				// passes. If D equals d, the division yields infinity or NaN, neither satisfies
				// the ≤ test, and the check fails.
				Fl = 2.0 * GetInput("gap").InputUnit / (GetInput("D").InputUnit - OrificeDiameterOutput());
			}

			int result = 1;
			// 0.005 is the 0.5 % gradient from the message table, and a value of exactly 0.005
			// passes.
			if (Fl <= 0.005)
			{
				result = 2;
			}

			return result;
		}

		private int RoughnessError()
		{

			double d = OrificeDiameterOutput();
			double Ra = GetInput("Ra").InputUnit;
			return Fra_error(d, Ra, Standard());
		}


		public static int Fd_Diff(double d, double V, double RV, double H, double LV)
		{
			// Purpose: determine if diameter mean is within 0.05% value
			double topLimit = d + 0.0005 * d;
			// The band is ±0.05 % of the mean; for d = 0.05 it runs from 0.049975 to 0.050025.
			double lowerLimit = d - 0.0005 * d;

			// All four readings must fall inside the band, and a single one outside returns 0.
			if (V >= lowerLimit && V <= topLimit && RV >= lowerLimit && RV <= topLimit && H >= lowerLimit && H <= topLimit && LV >= lowerLimit && LV <= topLimit)
			{
				// Within limits
				return 1;
			}
			// Outside limits
			return 0;
		}

		/// <summary>
		/// Returns 1 if d is under 0.0125 or any reading is outside the band, else 2. These codes
		/// index the Fail/Pass words in OrificeDiameterMessage.
		/// </summary>
		public static int Fd_error(double d, double dDiff)
		{
			// Purpose: To determine if d value is above limit or is outside tolerance.

			if (d < 0.0125 || dDiff == 0)
			{
				// either orifice diameter is insufficient or the diameter mean is not within limits
				return 1;
			}
			// within limits
			return 2;
		}

		public static int Fd_error2(double d, double dDiff)
		{
			// Purpose: To shown different permutations of messages for logging

			if (d < 0.0125 && dDiff == 1)
			{
				// either orifice diameter is insufficient
				return 1;
			}
			if (d >= 0.0125 && dDiff == 0)
			{
				// either orifice diameter is not within limits
				return 2;
			}
			if (d < 0.0125 && dDiff == 0)
			{
				// orifice diameter is insufficient, and the diameter mean is not within limits
				return 3;
			}
			// When both checks pass, the method ends here, so a passing plate shows the row 1
			// size-rule text.
			return 1;
		}

		/// <summary>
		/// The general rule e ≤ E ≤ 0.05D is tried first and returns 4. Only when E exceeds 0.05D
		/// is the 3.2 mm allowance for 50 to 64 mm tubes tried, returning 3. For example, with D =
		/// 0.06, E = 0.0031 and e = 0.001, 0.05D is 0.003, so the first test fails and the second
		/// returns 3.
		/// </summary>
		public static int Fe_error(double D, double E, double e)
		{
			// Purpose: to ensure that values are within limit and with respect to D.
			// combined the two specifications for comparison

			if (E >= e && E <= 0.05 * D)
			{
				// values are within plate thickness
				return 4;
			}
			else if (E >= e && E <= 0.0032 && D >= 0.05 && D <= 0.064)
			{
				// values are within plate thickness for 50 mm to 64 mm meter tubes
				return 3;
			}
			else if (E > 0.0032 || e > E)
			{
				// values are outside plate thickness
				if (D >= 0.05 && D <= 0.064)
				{
					// A failure in a 50 to 64 mm tube returns 2, so the message names the 3.2 mm
					// rule rather than the 0.05D rule.
					return 2;
				}
				return 1;
			}
			// This return is reached when e ≤ E ≤ 0.0032 but E > 0.05D and D lies outside 50 to 64
			// mm; it is reported as the general 0.05D failure.
			return 1;
		}

		public static int Ff_error(double E, double e, double F)
		{
			// A bevel exists only when the plate is thicker than its edge, so the angle is checked
			// only when E > e; otherwise the check passes whatever F is.
			if (E > e)
			{
				// F arrives in radians and is multiplied by 180/π, then compared with the 30° to
				// 60° band in the message.
				double angle = F * 57.29577951308232;

				// Rounding to 8 places removes conversion noise, so an entered 30° or 60° lands
				// exactly on the boundary instead of just outside it.
				angle = Math.Round(angle, 8);

				if ((angle >= 30 && angle <= 60))
				{
					return 2;
				}
				return 1;
			}
			return 2;
		}

		public static int Fra_error(double d, double Ra, int standard)
		{
			double RaValue = 0.0001 * d;
			// 1991 allows Ra equal to 0.0001d, while 2003 needs it strictly less. For d = 0.05 the
			// limit is 0.000005, so an Ra exactly at the limit passes only under 1991.
			if ((Ra <= RaValue && standard == 0) || (Ra < RaValue && standard == 1))
			{
				return 2;
			}
			return 1;
		}

		/// <summary>
		/// Returns 0 as soon as any code equals 1, or E_error equals 2. Otherwise no break happens, and the result is
		/// the last code minus one. With a passing roughness code of 2 that gives 1, which
		/// PassFailMessage treats as PASS. Fe_error codes 3 and 4 never stop the loop.
		/// </summary>
		public static int Insp(int d_Error, int B_error, int e_error, int E_error, int F_error, int gap_error, int Ra_error)
		{
			// The array order decides which code is last; moving Ra_error from the end would
			// change what a full pass returns.
			int[] iArray = new[] { d_Error, B_error, e_error, E_error == 2 ? 1 : E_error, F_error, gap_error, Ra_error };
			int count = iArray.Length;
			int i = 0;
			int err = 0;
			while (i < count)
			{
				// err is overwritten on each step, so only the code at the stopping index reaches
				// the return.
				err = iArray[i] - 1;
				if (err == 0)
				{
					break;
				}
				i++;
			}
			return err;
		}

	}
}
