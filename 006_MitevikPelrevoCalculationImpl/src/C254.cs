/*
 * Computes the Ctl correction factor for an observed temperature by interpolating between two
 * adjacent rows of Table1. CtlOutput reads the selected standard temperature and rounds the inputs
 * with RoundInputs. For 60°F, GetRow picks a row from the relative density, Tvals packs that row
 * and the one before it, Mtr interpolates a scaling temperature, and Ctl gives the factor
 * directly. For 15°C or 20°C, the density is made relative with WaterDenistyConstant, VDens and
 * RefFluids find the bracketing rows at the standard temperature, and R60Low and Rd60 solve for
 * the matching relative density. The result is then Ctl at the observed temperature divided by Ctl
 * at the standard one.
 */
using System;
using System.Globalization;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
	/// <summary>
	/// Implementation of calculation C254: TP-27:2007 Ctl Calculation.
	/// </summary>
	public class C254: Calculation
	{
		#region Core Data

		public const string CalcTitle = "TP-27:2007 Ctl Calculation";
		public const string CalcCRef = "C254";
		public const string CalcFRef = null;
		public const string CalcKRef = null;
		public const int CalcRevision = 1;
		public const string CalcLastModified = "17/05/2013";
		/// <summary>
		/// CtlOutput divides the standard-conditions density by this value to get a relative
		/// density; for example, 500 kg/m³ becomes about 0.5005.
		/// </summary>
		public const double WaterDenistyConstant = 999.016;

		/// <summary>
		/// Reference fluid data, one row per fluid (rows 0 - 11).
		/// Column 0: relative density at 60°F
		/// Columns 1 - 3: fluid properties
		/// Columns 4 - 7: saturation pressure coefficients
		/// </summary>
		public static double[,] Table1 =
		{
			{0.325022, 0.27998, 298.11, 6.25, 2.54616855327, -0.058244177754, 0.803398090807, -0.745720314137},
			{0.355994, 0.2822, 305.33, 6.87, 1.8911304261, -0.370305782347, -0.54486728872, 0.337876634952},
			{0.429277, 0.2806, 333.67, 5.615, 2.20970078464, -0.294253708172, -0.405754420098, 0.319443433421},
			{0.470381, 0.2793, 352.46, 5.11, 2.2534198132, -0.266542138024, -0.372756711655, 0.384734185665},
			{0.507025, 0.27626, 369.78, 5.0, 1.96568366933, -0.327662435541, -0.417979702538, 0.303271602831},
			{0.562827, 0.28326, 407.85, 3.86, 2.0474803441, -0.289734363425, -0.330345036434, 0.291757103132},
			{0.584127, 0.27536, 425.16, 3.92, 2.03734743118, -0.299059145695, -0.418883095671, 0.380367738748},
			{0.624285, 0.27026, 460.44, 3.247, 2.06541640707, -0.23836620884, -0.161440492247, 0.258681568613},
			{0.631054, 0.27235, 469.65, 3.2, 2.11263474494, -0.26126941356, -0.291923445075, 0.308344290017},
			{0.657167, 0.26706, 498.05, 2.727, 2.02382197871, -0.423550090067, -1.15281098257, 0.950139001678},
			{0.664064, 0.26762, 507.35, 2.704, 2.17134547773, -0.232997313405, -0.267019794036, 0.378629524102},
			{0.688039, 0.26312, 540.15, 2.315, 2.19773533433, -0.275056764147, -0.447144095029, 0.493770995799}
		};

		#endregion

		public C254()
		{
			Title = CalcTitle;
			CRef = CalcCRef;
			FRef = CalcFRef;
			KRef = CalcKRef;
			Revision = CalcRevision;
			// The en-GB culture makes the day-first date string parse the same way whatever the
			// machine's current culture is.
			LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
		}

		protected override void InitOptionGroups()
		{
			var stdTemp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", true);
			stdTemp.AddNamedOption("15", "15°C", true);
			stdTemp.AddNamedOption("20", "20°C");
			stdTemp.AddNamedOption("60", "60°F");
		}

		protected override void InitInputs()
		{
			// Each valid range is given in the unit named in its Range; the temperature range is
			// in kelvin, and RoundInputs also treats the temperature as kelvin.
			AddInput("Default", "Temp", "Temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Celcius).ValidRange = new Range(TemperatureUnits.Kelvin, 227.15, 366.15);
			AddInput("Default", "RelDen", "Relative density at 60°F", 0.0, false, new UTScalar(), ScalarUnits.Scalar).ValidRange = new Range(ScalarUnits.Scalar, 0.34995, 0.68805);
			AddInput("Default", "StdDen", "Density at standard conditions", 0.0, false, new UTDensity(), DensityUnits.Kgperm3).ValidRange = new Range(DensityUnits.Kgperm3, 331.65, 687.85);
		}

		protected override void InitConstants()
		{

		}

		protected override void InitIntermediates()
		{

		}

		protected override void InitOutputs()
		{
			AddOutput("Default", "Ctl", CtlOutput, true, new UTScalar(), ScalarUnits.Scalar);
		}

		protected override void InitActivations()
		{
			// Only one density input is active at a time: the 15°C and 20°C options use StdDen,
			// the 60°F option uses RelDen, and CtlOutput reads only the one that matches
			// StandardTempOption.
			GetOptionGroup("StdTemp").GetOption("15").Activates(GetInput("StdDen"));
			GetOptionGroup("StdTemp").GetOption("20").Activates(GetInput("StdDen"));
			GetOptionGroup("StdTemp").GetOption("60").Activates(GetInput("RelDen"));
		}

		#region Intermediate calculations

		/// <summary>
		/// Rounds the temperature and density inputs and returns them with the temperature in K
		/// </summary>
		public static double[] RoundInputs(double temp, double density, int stdTempOption)
		{
			double tempDeg, tempDegRounded;
			double[] values;
			// convert temp to deg
			if (stdTempOption == 2)
			{
				// Option 2 (60°F) works in Fahrenheit: 288.15 K gives 288.15 × 1.8 − 459.67 =
				// 59.0°F, which is rounded plainly to 0.1°F with no tolerance step.
				tempDeg = temp * (9d / 5d) - 459.67;
				tempDegRounded = Math.Round(tempDeg, 1);
			}
			else
			{
				// convert temp to deg
				tempDeg = temp - 273.15;

				// round temp to one decimal place, if outside of tolerance around the rounded value, adjust to boundary value
				double tempRounded = Math.Round(tempDeg, 1);
				// Math.Round to one decimal is always within 0.05 of the raw value, so these
				// branches put the result on a 0.05 grid. For example, 20.03 rounds to 20.0 with a
				// gap of −0.03, so 20.05 is used; 20.07 rounds to 20.1 with a gap of +0.03, so
				// 20.05 again; 20.02 stays 20.0.
				if ((tempRounded - tempDeg) > -0.025 && (tempRounded - tempDeg) <= 0.025)
				{
					tempDegRounded = tempRounded;
				}
				else if ((tempRounded - tempDeg) <= - 0.025)
				{
					tempDegRounded = tempRounded + 0.05;
				}
				else
				{
					tempDegRounded = tempRounded - 0.05;
				}
			}

			// convert rounded temp deg to K
			if (stdTempOption == 2)
			{
				// Converts back to kelvin. The relative density is kept to four decimals, while
				// the kg/m³ density in the other branch is kept to one.
				values = new double[2] { (tempDegRounded + 459.67) / (9d / 5d), Math.Round(density, 4) };
			}
			else
			{
				values = new double[2] { tempDegRounded + 273.15, Math.Round(density, 1) };
			}

			return values;
		}

		/// <summary>
		/// Returns row value from an amount
		/// </summary>
		public static int GetRow(double rowAmount, double[,] table)
		{
			int i;
			// Stops at the first row whose column 0 is not below rowAmount; for example, 0.5 gives
			// row 4 (0.507025). The loop has no upper bound, so rowAmount must not exceed the last
			// row's column 0, and Tvals needs the result to be at least 1.
			for (i = 0; table[i, 0] < rowAmount; i++) { }

			return i;
		}

		/// <summary>
		/// Returns the value of column a in row b of the table
		/// </summary>
		public static double TableValue(int a, int b)
		{
			// Arguments are column first, then row, which is the reverse of the array's own index
			// order.
			return Table1[b, a];
		}

		/// <summary>
		/// Stores values from a specific row of the table
		/// </summary>
		public static double[,] Tvals(int up)
		{
			// Rows 0 and 1 hold columns 0–3 of Table1 rows up and up − 1. Columns 4 and 5 hold
			// coefficient columns 4–7 of rows up and up − 1 turned on their side, so t1Vals[k, 4]
			// is Table1[up, 4 + k].
			double[,] t1Vals =
				{
				{TableValue(0, up),		TableValue(1, up),		TableValue(2, up),		TableValue(3, up),		TableValue(4, up),		TableValue(4, up - 1)},
				{TableValue(0, up - 1),	TableValue(1, up - 1),	TableValue(2, up - 1),	TableValue(3, up - 1),	TableValue(5, up),		TableValue(5, up - 1)},
				{0.0, 0.0,	0.0, 0.0,	TableValue(6, up),		TableValue(6, up - 1)},
				{0.0, 0.0,	0.0, 0.0,	TableValue(7, up),		TableValue(7, up - 1)}
				};
			return t1Vals;
		}

		/// <summary>
		/// Calculates Psat of a temperature
		/// </summary>
		public static double Psat(int a, double tr, double pc, double[,] t1Vals)
		{
			// a selects the coefficient column of t1Vals: 4 for row up, 5 for row up − 1. The
			// absolute value means a reduced temperature above 1 is mirrored rather than rejected,
			// unlike in Psat2.
			double tau = Math.Abs(1.0d - tr);
			return pc * (1.0d + ((t1Vals[0, a] * Math.Pow(tau, 0.35d) + t1Vals[2, a] * Math.Pow(tau, 2.0d) + t1Vals[3, a] * Math.Pow(tau, 3.0d))
				/ (1.0d + t1Vals[1, a] * Math.Pow(tau, 0.65d))));
		}

		/// <summary>
		/// Uses the same formula as Psat but reads the coefficients straight from row a of table,
		/// columns 4–7, and returns 0 when tr is above 1.
		/// </summary>
		public static double Psat2(int a, double tr, double pc, double[,] table)
		{
			double tau = 1.0d - tr;
			if (tr <= 1.0d)
			{
				return pc * (1.0d + ((table[a, 4] * Math.Pow(tau, 0.35d) + table[a, 6] * Math.Pow(tau, 2.0d) + table[a, 7] * Math.Pow(tau, 3.0d))
					/ (1.0d + table[a, 5] * Math.Pow(tau, 0.65d))));
			}
			return 0.0d;
		}

		/// <summary>
		/// Returns the saturation pressures of both reference fluids at trx and tr60
		/// </summary>
		public static double[] MatPsat(double pc1, double pc2, double trx, double tr60, double[,] t1Vals)
		{
			// Column 5 (row up − 1) goes with pc1 and column 4 (row up) with pc2, matching prc1
			// and prc2 in Ctl. The order returned is the lower and upper row at trx, then the
			// lower and upper row at tr60.
			double psatus = Psat(5, trx, pc1, t1Vals);
			double psatxw = Psat(4, trx, pc2, t1Vals);
			double psattw = Psat(5, tr60, pc1, t1Vals);
			double psatxu = Psat(4, tr60, pc2, t1Vals);

			return new double[4] { psatus, psatxw, psattw, psatxu };
		}

		/// <summary>
		/// mu is where r60 lies between the column 0 values of the lower and upper rows, m
		/// interpolates column 2 by the same fraction, and tx/m is the reduced temperature. For r60
		/// = 0.5 between rows 3 and 4, mu ≈ 0.808 and m ≈ 366.46, so tx = 288.15 gives about 0.786.
		/// </summary>
		public static double[] Mtr(double r60, double tx, double[,] t1Vals)
		{
			double mu = (r60 - t1Vals[1, 0]) / (t1Vals[0, 0] - t1Vals[1, 0]);
			double m = t1Vals[1, 2] + mu * (t1Vals[0, 2] - t1Vals[1, 2]);
			double t60 = tx / m;

			return new double[] { mu, m, t60 };
		}

		/// <summary>
		/// Calculates the ctl for differences in temp and returns it with the intermediate values.
		/// </summary>
		public static double[,] Ctl(double r60, double[] mTrOmega, double[,] t1Vals)
		{
			// 519.67 / 1.8 is 60°F in kelvin (about 288.706), so tr1w is the 60°F reduced
			// temperature for the same interpolated m.
			double tr1w = 519.67 / (1.8 * mTrOmega[1]);
			double trw = mTrOmega[2];
			double prc1 = t1Vals[1, 3];
			double prc2 = t1Vals[0, 3];

			// This is the ratio of the lower row's column 1 × column 3 to the upper row's, and it
			// scales the upper row's terms in the two blends below.
			double pc = t1Vals[1, 1] * prc1 / (t1Vals[0, 1] * prc2);

			double[] psatVals = MatPsat(prc1, prc2, trw, tr1w, t1Vals);

			double psatuw = psatVals[0];
			double psatwu = psatVals[1];
			double psattw = psatVals[2];
			double psatxu = psatVals[3];

			// Both lines blend the lower row's value with the upper row's by mu: psat at 60°F,
			// then ctlt at the observed temperature divided by psat. When the two reduced
			// temperatures are equal, ctlt comes out as exactly 1.
			double psat = psattw / (1.0d + mTrOmega[0] * ((psattw / (pc * psatxu)) - 1.0d));
			double ctlt = psatuw / (psat * (1.0d + mTrOmega[0] * ((psatuw / (pc * psatwu)) - 1.0d)));
			// Rounded to an integer; callers in this class read only [0, 0] of the returned
			// matrix.
			double rtol = Math.Round(ctlt);

			return new double[4, 4]{
				{ctlt,	rtol,	psat,	psatuw},
				{trw,	mTrOmega[0],	pc,	psatwu},
				{tr1w,	prc1,	prc2,	psattw},
				{mTrOmega[1],	0.0d,	0.0d,	psatxu}
			};
		}

		/// <summary>
		/// Returns the reference density at temperature tx for the first n fluids in an array
		/// </summary>
		public static double[] VDens(int n, double tx)
		{
			// For each of the first n rows (n at most 12), the result is column 0 scaled by Psat2
			// at tx over Psat2 at 60°F, both reduced by that row's column 2. At tx = 60°F the
			// ratio is 1, so column 0 comes back unchanged.
			double[] vPsat = new double[n];
			for (int i = 0; i < n; i++)
			{
				double tr = tx / TableValue(2, i);
				double tr1w = 519.67 / (1.8 * TableValue(2, i));

				double prc1 = TableValue(3, i);
				double mMw = TableValue(0, i);
				double psatiy = Psat2(i, tr, prc1, Table1);
				double psatyi = Psat2(i, tr1w, prc1, Table1);
				vPsat[i] = mMw * (psatiy / psatyi);
			}

			return vPsat;
		}

		/// <summary>
		/// Returns Dlo and Dhi with their relative densities and row indices
		/// </summary>
		public static double[,] RefFluids(double rx, double[] q)
		{
			int jj = 0;
			double dlo = 0;
			double dhi = 0;
			double r60hi = 0;
			double r60lo = 0;

			// Advances until q[jj] is not below rx, keeping rows jj − 1 and jj as the bracket. If
			// q[0] is already at or above rx, the loop never runs: every value stays 0 and the
			// returned indices are −1 and 0, which CtlOutput raises to 1.
			while (q[jj] < rx)
			{
				jj++;
				// Above the last value the loop ends once jj passes the table, keeping the values of
				// the last two rows.
				if (jj > 11)
				{
					break;
				}

				if (rx < q[0])
				{
					dlo = q[0];
					dhi = q[1];
					r60hi = TableValue(0, 0);
					r60lo = TableValue(0, 1);
				}
				else if (rx > q[11])
				{
					// In this case the loop runs on to the jj > 11 break, so the returned indices
					// are 11 and 12 while the values come from rows 10 and 11. CtlOutput lowers 12
					// to 11, so Tvals again uses rows 11 and 10.
					dlo = q[10];
					dhi = q[11];
					r60hi = TableValue(0, 10);
					r60lo = TableValue(0, 11);
				}
				else
				{
					dlo = q[jj - 1];
					dhi = q[jj];
					r60hi = TableValue(0, jj - 1);
					r60lo = TableValue(0, jj);
				}
			}

			// Row 0 holds the lower-index row's q value and Table1 column 0, and row 1 holds the
			// upper-index row's; column 2 of each holds its row index.
			return new double[2, 3]
			{
				{dlo, r60hi, jj - 1},
				{dhi, r60lo, jj}
			};
		}

		/// <summary>
		/// calculates for a Dx &lt; Dt60Low
		/// </summary>
		public static double[] R60Low(double rx1, double r601, double r602, double[,] t1Vals, double tx)
		{
			double mTLow = t1Vals[1, 2];
			double mTHi = t1Vals[0, 2];

			double r60res;
			// CtlOutput passes 288.15 or 293.15 K, and every Table1 column 2 value is at least
			// 298.11, so tx / mTLow stays below 1 there and r60res starts as r601.
			if (tx / mTLow > 1.0d)
			{
				r60res = (tx - mTLow) / (mTHi - mTLow) * (r602 - r601) + r601;
			}
			else
			{
				r60res = r601;
			}

			// Floors the starting value at 0.35. This changes a row 0 value of 0.325022, or a 0
			// left by RefFluids when its loop never ran.
			if (r60res < 0.35d)
			{
				r60res = 0.35d;
			}

			double[] mTrOmega = Mtr(r60res, tx, t1Vals);
			double ctlr60 = Ctl(r60res, mTrOmega, t1Vals)[0, 0];

			double d60Res;
			// If r60res was left at r601, the known density rx1 is returned as it is; otherwise
			// the density at tx is Ctl × r60res.
			if (r60res == r601)
			{
				d60Res = rx1;
			}
			else
			{
				d60Res = ctlr60 * r60res;
			}

			return new double[] { r60res, d60Res };
		}

		/// <summary>
		/// Returns r60
		/// </summary>
		public static double Rd60(double tx, double[,] t1Vals, double rx, double rxhi, double rxlo, double r60hi, double r60lo)
		{
			// Solves for the r60 whose density at tx (Ctl × r60) equals rx, starting from the
			// bracket (rxlo, r60lo)–(rxhi, r60hi) and making at most 12 passes. If no pass
			// converges, the last quadratic estimate is returned.
			double r60 = 0;
			for (int i = 0; i < 12; i++)
			{
				double interpolation = (rx - rxlo) / (rxhi - rxlo);
				double intr;

				// The linear fraction is clamped to 0.001–0.999 so that r60sav stays strictly
				// inside the bracket.
				if (interpolation <= 0.999d && interpolation >= 0.001d)
				{
					intr = interpolation;
				}
				else
				{
					if (interpolation > 0.999d)
					{
						intr = 0.999d;
					}
					else
					{
						intr = 0.001d;
					}
				}
				double r60sav = r60lo + (intr * (r60hi - r60lo));

				double[] mtrR60sav_tx;
				double ctlresR60savTr;
				double d60Calc;
				bool testPoss;

				mtrR60sav_tx = Mtr(r60sav, tx, t1Vals);
				ctlresR60savTr = Ctl(r60sav, mtrR60sav_tx, t1Vals)[0, 0] * r60sav;

				r60 = r60sav;
				// && binds tighter than ||, so this stops when r60sav has collapsed onto r60lo
				// with rx between rxlo and its density, or onto r60hi with rx between its density
				// and rxhi.
				testPoss = (rx > rxlo) && (rx < ctlresR60savTr) && (Math.Abs(r60lo - r60sav) < Math.Pow(10, -8)) || (rx > ctlresR60savTr) && (rx < rxhi) && (Math.Abs(r60hi - r60sav) < Math.Pow(10, -8));
				if (testPoss)
				{
					break;
				}

				// Fits r60 = a + b·x + c·x² through (rxlo, r60lo), (rxhi, r60hi) and
				// (ctlresR60savTr, r60sav). b1v and b2v come from the two ends, and fv scales the
				// middle point's equation so that b cancels, leaving c; b and a follow, and
				// quadVal is the curve evaluated at rx.
				double b1v = r60hi - r60lo;
				double b2v = Math.Pow(rxhi, 2) - Math.Pow(rxlo, 2);
				double fv = (rxhi - rxlo) / (ctlresR60savTr - rxlo);
				double ciVal = (b1v - (fv * (r60sav - r60lo))) / (b2v - (fv * (Math.Pow(ctlresR60savTr, 2) - Math.Pow(rxlo, 2))));
				double biVal = (b1v - ciVal * b2v) / (rxhi - rxlo);
				double aiVal = r60lo - (biVal * rxlo) - (ciVal * Math.Pow(rxlo, 2));
				double quadVal = (ciVal * Math.Pow(rx, 2)) + (biVal * rx) + aiVal;

				mtrR60sav_tx = Mtr(quadVal, tx, t1Vals);
				double ctlresQuadVal = Ctl(quadVal, mtrR60sav_tx, t1Vals)[0, 0] * quadVal;
				d60Calc = rx - ctlresQuadVal;

				r60 = quadVal;
				// Converged when the density of the quadratic estimate is within 1e-8 of rx.
				if (Math.Abs(d60Calc) < Math.Pow(10, -8))
				{
					break;
				}

				// Moves the end on the same side of rx as the new estimate onto that estimate. It
				// also moves the other end to r60sav's point when that point lies on the opposite
				// side, so the bracket narrows from both sides.
				if (ctlresQuadVal > rx)
				{
					rxhi = ctlresQuadVal;
					r60hi = quadVal;
					if (ctlresR60savTr < rx)
					{
						rxlo = ctlresR60savTr;
						r60lo = r60sav;
					}
				}
				else if (ctlresQuadVal < rx)
				{
					rxlo = ctlresQuadVal;
					r60lo = quadVal;
					if (ctlresR60savTr > rx)
					{
						rxhi = ctlresR60savTr;
						r60hi = r60sav;
					}
				}
			}

			return r60;
		}
		#endregion

		#region Output calculations

		private double GetStandardTemperatureValue()
		{
			double stdTemp;
			if (GetOptionGroup("StdTemp").GetOption("15").BoolValue)
			{
				stdTemp = 288.15;
			}
			else if (GetOptionGroup("StdTemp").GetOption("20").BoolValue)
			{
				stdTemp = 293.15;
			}
			else
			{
				// This is 60°F in kelvin (519.67 / 1.8), and it is also used whenever neither 15°C
				// nor 20°C is selected.
				stdTemp = 288.70555555555559;
			}

			return stdTemp;
		}

		/// <summary>
		/// Returns the selected standard temp option as integer
		/// 0 = 15°C
		/// 1 = 20°C
		/// 2 = 60°F
		/// </summary>
		private int StandardTempOption()
		{
			if (GetOptionGroup("StdTemp").GetOption("15").BoolValue)
			{
				return 0;
			}
			else if (GetOptionGroup("StdTemp").GetOption("20").BoolValue)
			{
				return 1;
			}

			// 2 is returned whenever neither of the first two options is set, and RoundInputs
			// treats 2 as the Fahrenheit case.
			return 2;
		}

		/// <summary>
		/// Returns final CtlOutput value
		/// </summary>
		private double CtlOutput()
		{
			double r60, tau;
			double[,] t1Vals;
			double result;

			double temp = (double)GetInput("Temp").InputUnit;
			int stdTempOption = StandardTempOption();

			// std temp == 60F
			if (stdTempOption == 2)
			{
				// In the 60°F path the rounded relative density is r60 itself, so no search is
				// needed; tau holds the rounded temperature in kelvin.
				double[] roundedValues = RoundInputs(temp, (double)GetInput("RelDen").InputUnit, stdTempOption);
				tau = roundedValues[0];
				r60 = roundedValues[1];

				t1Vals = Tvals(GetRow(r60, Table1));
				double[] mTrOmega = Mtr(r60, tau, t1Vals);
				// When the reduced temperature tau / m is above 1, NaN is returned instead of a
				// factor.
				if (mTrOmega[2] > 1)
				{
					return Double.NaN;
				}
				result = Ctl(r60, mTrOmega, t1Vals)[0, 0];
			}
			// std temp != 60F
			else
			{
				double stdDen = (double)GetInput("StdDen").InputUnit;
				double stdTemp = GetStandardTemperatureValue();

				double[] roundedValues = RoundInputs(temp, stdDen, stdTempOption);
				tau = roundedValues[0];
				double rx = roundedValues[1];

				// For example, 500.0 kg/m³ gives d ≈ 0.5005, which RefFluids compares with each
				// row's density at the standard temperature from VDens.
				double d = rx / WaterDenistyConstant;
				double[] vPsat = VDens(12, stdTemp);

				double[,] refFluids = RefFluids(d, vPsat);
				double q1 = refFluids[0, 1];
				double qn2 = refFluids[1, 1];
				double q1v = refFluids[0, 0];
				double qn2v = refFluids[1, 0];
				int jj = (int)refFluids[1, 2];

				// Keeps the upper index within 1–11 so that Tvals can read rows jj and jj − 1: 0
				// (d at or below q[0]) becomes 1, and 12 (d above q[11]) becomes 11.
				if (jj < 1)
				{
					jj++;
				}
				else if (jj > 11)
				{
					jj--;
				}

				t1Vals = Tvals(jj);
				double q2 = qn2;
				double q2v = qn2v;
				// R60Low gives the lower bracket point (r60 and density) for Rd60. The upper point
				// is the upper row's column 0 with its density at the standard temperature.
				double[] r1 = R60Low(q1v, q1, q2, t1Vals, stdTemp);

				double rstd60 = r1[0];
				double dt60Low = r1[1];

				r60 = Rd60(stdTemp, t1Vals, d, q2v, dt60Low, q2, rstd60);
				double[] mTrOmega = Mtr(r60, tau, t1Vals);
				if (mTrOmega[2] > 1)
				{
					return Double.NaN;
				}

				double ctl = Ctl(r60, mTrOmega, t1Vals)[0, 0];
				double[] mTrOmegaStd = Mtr(r60, stdTemp, t1Vals);
				double ctlStd = Ctl(r60, mTrOmegaStd, t1Vals)[0, 0];

				// Dividing by the factor at the standard temperature expresses Ctl relative to
				// 15°C or 20°C instead of 60°F.
				result = ctl / ctlStd;
			}

			return result;
		}
		#endregion
	}
}
