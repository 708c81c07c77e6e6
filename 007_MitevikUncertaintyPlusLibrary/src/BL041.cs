/*
 * Computes the expanded uncertainty of a water cut obtained by sampling. The automatic-sampler
 * Range formula and the manual path are both combined with analysis repeatability and
 * reproducibility, and on the manual path two entered values, sampling and mixing, replace any
 * term proportional to the water cut. Radio groups "SM" and "AM" pick the branches, and
 * InitActivations enables just the inputs each choice reads. The two uncertainty outputs evaluate
 * CalculateOutputs through lambdas on every read. UpdateOutputTable turns those outputs into a
 * single row whose columns follow the shared water-cut table layout.
 */
using System;
using System.Globalization;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;
using System.Data;


namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	/// <para>Calculation of Uncertainty in Water Cut Determination from Manual Sampling</para>
	/// <para>Based on ISO 3171:1988 - The Petroleum Industry, equivalent to ASTM D4177-95</para>
	/// <para>Two alternatives:</para>
	/// <para>Automated sampling - ISO 3171:1988 method</para>
	/// <para>Manual sampling - simplified approach</para>
	/// <para>Saved from MathCad worksheet v1.0 developed on 10/02/2011</para>
	/// <para>Saved in Calculation v027</para>
	///	<para>Updated for Spreadsheet version 3.01</para>
	///	<para>	Fun_rpt: breakpoint 0.2->0.3, coefficient -36.868->-36.93, 35.4->35.412, -14.559->-14.572, 3.1157</para>
	///	<para>Fun_rpt: breakpoint 0.3-3, coefficient 3.75->3.1157</para>
	///	<para>Fun_rpt: breakpoint 3->0.12</para>
	///	<para>Fun_rpd: breakpoint 0.2->0.3, coefficient 0.3-3: 6.3875, -4.8063, 1.2406.</para>
	///	<para>Fun_rpd:  breakpoint 3->0.28</para>	
	/// 
	/// 19/09/19: Comparison with v 27 OK
	/// 
	/// </summary>
	public class BL041 : UncertaintyCalculation
	{
		#region Inputs

		public const string CalcTitle = "Water Cut from Sampling";
		public const int CalcRevision = 1;
		/// <summary>
		/// Parsed day first in the constructor through the en-GB culture, independent of the
		/// machine's culture.
		/// </summary>
		public const string CalcLastModified = "07/10/2019";

		/// <summary>
		/// Shared by the scaling in CalculateOutputs, the StdAbsUnc lambda and column 5 of the
		/// output table.
		/// </summary>
		private Input kfactor;

		#endregion

		#region Constructor

		public BL041()
		{
			UncertaintyRef = "BL-041";
			Title = CalcTitle;
			Revision = CalcRevision;
			LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

			// Stores the refresh methods as base-class delegates. The calls that follow fill the
			// input and output tables once during construction.
			UpdateInputTablesMethod = UpdateInputTables;
			UpdateOutputTableMetod = UpdateOutputTable;

			UpdateInputTables();
			UpdateOutputTable();
		}

		#endregion

		#region Override Methods

		protected override void InitOptionGroups()
		{
			// 'ISO3171' routes CalculateOutputs through the Range formula, and 'Manual' through
			// the root-sum-square of U_mix, U_smp and the analysis terms.
			OptionGroup sm = AddOptionGroup(OptionGroupType.Radio, "SM", "Sampling Method", true);
			sm.AddOption("ISO3171", true, true, "ISO 3171 automatic");
			sm.AddOption("Manual", false, true);

			// Only 'ASTM' sets AM = 1 in CalculateOutputs, so 'IP' falls to AM = 0, and 'User'
			// skips the fit functions entirely.
			OptionGroup am = AddOptionGroup(OptionGroupType.Radio, "AM", "Analysis Method", true);
			am.AddOption("IP", true, true, "IP 386 (Karl Fischer)");
			am.AddOption("ASTM", false, true, "ASTM 4007 (centrifuge)");
			am.AddOption("User", false, true, "User entered");
		}

		protected override void InitConstants()
		{
		}

		protected override void InitIntermediates()
		{
		}

		protected override void InitInputs()
		{
			// Only WC and KFactor are read regardless of options. Every other input is read solely
			// inside the branch its option selects.
			kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Inputs", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent);

			// Both are divisors in the Range formula. A zero value yields infinity rather than an
			// exception, because the arithmetic is double.
			AddInput("ISO 3171 Sample Uncertainty", "grabs", "Number of grabs", 10000, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("ISO 3171 Sample Uncertainty", "analyses", "Number of analyses", 2, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Relative Systematic Uncertainty", "as", "Non-homogeneity of water content", 1, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Relative Systematic Uncertainty", "bs", "Effects of sampling method (Clause 8)", 1, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Relative Systematic Uncertainty", "hs", "Effects of sampling method (Clause 11)", 2, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Relative Systematic Uncertainty", "fs", "Sampling handling effects", 1, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Relative Systematic Uncertainty", "gs", "Laboratory analysis effects", 1, false, new UTFactor(), FactorUnits.PerCent);

			AddInput("Relative Random Uncertainty", "ar", "Non-homogeneity of water content", 5, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Relative Random Uncertainty", "br", "Effects of sampling method (Clause 8)", 2, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Relative Random Uncertainty", "dr", "Uncertainty of volume in each grab", 10, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Relative Random Uncertainty", "cr", "Non-proportional flow effects", 2, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Relative Random Uncertainty", "hr", "Effects of sampling method (Clause 11)", 2, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Relative Random Uncertainty", "fr", "Sampling handling effects", 1, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Relative Random Uncertainty", "gr", "Laboratory analysis effects", 8, false, new UTFactor(), FactorUnits.PerCent);

			AddInput("Manual Sample Uncertainty", "U_smp", "Sampling", 0.1, false, new UTFactor(), FactorUnits.PerCent);
			// Read only on the manual path, where it stands in for a component proportional to the
			// water cut, so this path's result does not grow with WC.
			AddInput("Manual Sample Uncertainty", "U_mix", "Mixing", 0.1, false, new UTFactor(), FactorUnits.PerCent);

			AddInput("Analysis Uncertainty", "U_rpt", "Repeatability", 1, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Analysis Uncertainty", "U_rpd", "Reproducibility", 1, false, new UTFactor(), FactorUnits.PerCent);

		}

		protected override void InitOutputs()
		{
			Output u_WC;
			OutputValuesWithUncertainties valuesWithUncertainties;

			// Echoes the WC input as the displayed water cut.
			u_WC = AddOutput("Outputs",
							"Water Cut",
							"Water Cut", () => { return GetInput("WC").InputUnit; },
							true,
							new UTFactor(), FactorUnits.PerCent);
			// Each uncertainty output reruns CalculateOutputs. StdAbsUnc = (E·k/2)/k = E/2, so the
			// standard value ignores the chosen k. For example, E = 0.4 gives 0.2 for k = 2 or k =
			// 3.
			valuesWithUncertainties = new OutputValuesWithUncertainties
			{
				Value = u_WC,
				RelativeUncertaintyExpanded = AddOutput("Outputs",
														"ExpRelUnc",
														"Water Cut",
														() => { return CalculateOutputs()[0]; }, // modified for optionGroup use
														true,
														new UTFactor(), FactorUnits.PerCent),
				AbsoluteUncertaintyStandard = AddOutput("Outputs",
														"StdAbsUnc",
														"Water Cut",
														() => { return CalculateOutputs()[0] / kfactor.InputUnit; }, // modified for optionGroup use
														true,
														new UTFactor(), FactorUnits.PerCent)
			};

			_outputValuesWithUncertainties.Add(valuesWithUncertainties);
		}

		protected override void InitActivations()
		{
			// The inputs listed here must cover everything the ISO3171 branch of CalculateOutputs
			// reads, so that an input in use is activated.
			Option iso3171 = GetOptionGroup("SM").GetOption("ISO3171");
			iso3171.Activates(GetInput("grabs"));
			iso3171.Activates(GetInput("analyses"));
			iso3171.Activates(GetInput("as"));
			iso3171.Activates(GetInput("ar"));
			iso3171.Activates(GetInput("bs"));
			iso3171.Activates(GetInput("br"));
			iso3171.Activates(GetInput("dr"));
			iso3171.Activates(GetInput("cr"));
			iso3171.Activates(GetInput("hs"));
			iso3171.Activates(GetInput("hr"));
			iso3171.Activates(GetInput("fs"));
			iso3171.Activates(GetInput("fr"));
			iso3171.Activates(GetInput("gs"));
			iso3171.Activates(GetInput("gr"));

			Option man = GetOptionGroup("SM").GetOption("Manual");
			// U_smp and U_mix are both read in the manual branch, so both are tied to this option.
			man.Activates(GetInput("U_smp"));
			man.Activates(GetInput("U_mix"));

			Option user = GetOptionGroup("AM").GetOption("User");
			user.Activates(GetInput("U_rpt"));
			user.Activates(GetInput("U_rpd"));
		}
		#endregion

		#region Private Methods

		/// <returns>Array containing Exp</returns>
		private double[] CalculateOutputs()
		{
			double WC;
			// Range is assigned only when ISO3171 is selected. The initial 0 satisfies definite
			// assignment for the later branch with the same test.
			double Range=0;

			WC = GetInput("WC").InputUnit;
			double U_rpt;
			double U_rpd;
			double Exp;

			// Range uncertainty calcs (automatic sampler)
			if (GetOptionGroup("SM").GetOption("ISO3171").BoolValue)
			{
				double As;
				double As2;
				double Fs;
				double Fr;
				double N;
				double Hr;

				// Systematic terms add linearly in As and Fs, while random terms add as a quarter
				// of summed squares in As2 and Fr. In Fr, the gr term is divided by the number of
				// analyses.
				As = GetInput("as").InputUnit + GetInput("bs").InputUnit + GetInput("hs").InputUnit;
				As2 = .25 * (Math.Pow(GetInput("ar").InputUnit, 2) + Math.Pow(GetInput("br").InputUnit, 2) + Math.Pow(GetInput("cr").InputUnit, 2) + Math.Pow(GetInput("dr").InputUnit, 2));
				Fs = GetInput("fs").InputUnit + GetInput("gs").InputUnit;
				Fr = .25 * (Math.Pow(GetInput("fr").InputUnit, 2) + Math.Pow(GetInput("gr").InputUnit, 2) / GetInput("analyses").InputUnit);
				N = GetInput("grabs").InputUnit;
				Hr = GetInput("hr").InputUnit;

				// The non-root part is 1/N plus WC times the systematic sums, and twice a square
				// root of variance-like terms is added to it. With the default N = 10000, 1/N is
				// 0.0001.
				Range = (((1 / N) + (WC * (As + Fs)) + 2 * Math.Sqrt(((1 / N) * Math.Pow((.012 + Math.Sqrt(WC * As2)), 2)) + (Math.Pow(WC, 2) * ((Math.Pow(Hr, 2) / 4) + Fr)))));
			}

			// Method uncertainty calcs
			if (GetOptionGroup("AM").GetOption("User").BoolValue)
			{
				U_rpt = GetInput("U_rpt").InputUnit;
				U_rpd = GetInput("U_rpd").InputUnit;
			}
			else
			{
				int AM;
				// Starts at IP's code so that only an ASTM selection changes it.
				AM = 0;

				if (GetOptionGroup("AM").GetOption("ASTM").BoolValue)
				{
					AM = 1;
				}

				// Both fits return percentages, so dividing by 100 brings them to the scale of the
				// other components.
				U_rpt = Fun_rpt(WC, AM) / 100; // entered as %%, so divide by 100
				U_rpd = Fun_rpd(WC, AM) / 100;
			}

			if (GetOptionGroup("SM").GetOption("ISO3171").BoolValue)
			{
				// ISO 3171 sample calcs
				Exp = Math.Sqrt(Math.Pow(Range, 2) + Math.Pow(U_rpt, 2) + Math.Pow(U_rpd, 2));
			}
			else // simple sample uncertainty
			{
				double Smp;
				Smp = GetInput("U_smp").InputUnit;
				double Mix = GetInput("U_mix").InputUnit;
				// Root-sum-square of four components. For example, Mix 0.3, Smp 0.4 and zero
				// analysis terms give 0.5.
				Exp = Math.Sqrt(Math.Pow(Mix, 2) + Math.Pow(Smp, 2) + Math.Pow(U_rpt, 2) + Math.Pow(U_rpd, 2));
			}

			// The components are at k = 2, so the result is rescaled to the entered coverage factor.
			Exp = Exp * kfactor.InputUnit / 2;

			// Single-element array; both lambdas read element 0.
			return new double[] { Exp };
		}

		/// <summary>
		/// Has no body but satisfies UpdateInputTablesMethod.
		/// </summary>
		private void UpdateInputTables()
		{

		}

		private void UpdateOutputTable()
		{
			DataTable dt;
			DataRow dr;

			// Columns are filled by index, so the assignments below depend on the column order of
			// CreateOutputTableAndColumnsWaterCut.
			dt = CommonFunctions.CreateOutputTableAndColumnsWaterCut();

			dr = dt.NewRow();
			dr[0] = "U(WC)";
			dr[1] = "Water Cut";
			// Values are converted to percent and suffixed with '%'.
			dr[2] = string.Format("{0} {1}", GetOutput("Water Cut").OutputUnit[FactorUnits.PerCent], "%");
			dr[3] = string.Format("{0} {1}", GetOutput("StdAbsUnc").OutputUnit[FactorUnits.PerCent], "%");
			dr[4] = "Normal";
			// KFactor is displayed here; StdAbsUnc divides by its
			// value.
			dr[5] = kfactor.InputUnit;
			// Shows the k-scaled expanded result.
			dr[6] = string.Format("{0} {1}", GetOutput("ExpRelUnc").OutputUnit[FactorUnits.PerCent], "%");

			dt.Rows.Add(dr);

			// Replaces any previously built table with this newly built one.
			OutputTable = dt;
		}

		#endregion


		#region POPULATE GETOPTION CALCS

		// 21/01/15 Changed back (from .7 to ?) as was causing issues using U_rpt and U_rpd outside 2/3 - 22%

		public static double Fun_rpt(double WC, int AM)
		{
			// Scaling by 100 happens first, so the 0.3 breakpoint tests the scaled value.
			WC = WC * 100;

			if (AM == 0) // IP
			{
				// The inner square keeps Math.Pow from returning NaN on a negative base. For
				// example, 0.1 becomes 10, 100^(1/3) ≈ 4.6416, giving 0.18566.
				WC = .04 * (Math.Pow(Math.Pow(WC, 2), 1.0 / 3.0));
			}
			else if (WC < .3) // ASTM breakpoint extended from 0.2 as issues if U_rpt/etc is used with WC values outside benchmark (2015)
			{
				// Quartic fit below the breakpoint. For example, scaled 0.2 gives about 0.26447.
				WC = (-36.93 * Math.Pow(WC, 4)) + (35.412 * Math.Pow(WC, 3)) - (14.572 * Math.Pow(WC, 2)) + (3.1157 * WC);
			}
			else
			{
				// Above the breakpoint, the returned value is fixed whatever WC is.
				WC = .12; // WC .2-3 is 3.15, but  extends to 3.75, which is about a constant value of .12
			}

			// Returns the fitted percentage held in the reused parameter, not a water cut.
			return WC;
		}

		public static double Fun_rpd(double WC, int AM)
		{
			// Mirrors Fun_rpt's scaling and branch structure with different fit coefficients.
			WC = WC * 100;

			if (AM == 0)  // IP
			{
				// For example, scaled 10 gives 0.105 × 4.6416 ≈ 0.48737.
				WC = 0.105 * (Math.Pow(Math.Pow(WC, 2), 1.0 / 3.0));
			}
			else if (WC < .3)  // ASTM: Limit from 0.2 changed to 0.3 as above (2015)
			{
				// Cubic fit. For example, scaled 0.2 gives about 0.10697.
				WC = (6.3875 * Math.Pow(WC, 3)) - (4.8063 * Math.Pow(WC, 2)) + (1.2406 * WC);
			}
			else
			{
				// Fixed value for scaled inputs of 0.3 or more.
				WC = 0.28;
			}

			return WC;
		}


		#endregion
	}
}
