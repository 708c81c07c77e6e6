/*
 * Computes the expanded uncertainty of a water cut obtained by sampling. Option group "SM" chooses
 * between an automatic-sampler formula and a manual sum with a term proportional to the water cut,
 * and option group "AM" chooses how the analysis repeatability and reproducibility terms are
 * found. InitActivations enables only the inputs that the chosen options read. Both uncertainty
 * outputs call CalculateOutputs through lambdas, so the whole calculation reruns each time one of
 * them is evaluated. UpdateOutputTable then formats the water cut, the standard result and the
 * expanded result into one table row.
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
	/// <para>Saved from MathCad worksheet v1.0 developed on 10/02/2011 (copy held in Work/MathCad)</para>
	/// <para>Saved in Calculation v027</para>
	///	<para>Updated for 2014 release</para>
	///	<para>	Fun_rpt: breakpoint 0.2->0.3, coefficient -36.868->-36.93, 35.4->35.412, -14.559->-14.572, 3.1157</para>
	///	<para>Fun_rpt: breakpoint 0.3-3, coefficient 3.75->3.1157</para>
	///	<para>Fun_rpt: breakpoint 3->0.12</para>
	///	<para>Fun_rpd: breakpoint 0.2->0.3, coefficient 0.3-3: 6.3875, -4.8063, 1.2406.</para>
	///	<para>Fun_rpd:  breakpoint 3->0.28</para>	
	/// 
	/// <para>Updated January 2015.</para>
	/// 
	/// </summary>
	/// 
	public class BL040 : UncertaintyCalculation
	{
		public const string CalcTitle = "Water Cut from Sampling";
		public const int CalcRevision = 1;
		/// <summary>
		/// Parsed in the constructor with the en-GB culture, so this string is read day first
		/// whatever the machine's culture is.
		/// </summary>
		public const string CalcLastModified = "01/02/2015";
		#region Inputs

		/// <summary>
		/// Kept as a field because the coverage factor is read in three places: the rescaling in
		/// CalculateOutputs, the StdAbsUnc division and the output table.
		/// </summary>
		private Input kfactor;

		#endregion
		#region Constructor

		public BL040()
		{
			UncertaintyRef = "BL-040";
			Title = CalcTitle;
			Revision = CalcRevision;
			LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

			// Hands both refresh methods to the base class as delegates. The direct calls below
			// also build the tables once at construction.
			UpdateInputTablesMethod = UpdateInputTables;
			UpdateOutputTableMetod = UpdateOutputTable;

			UpdateInputTables();
			UpdateOutputTable();
		}

		#endregion

		#region Override Methods

		protected override void InitOptionGroups()
		{
			// In this radio group, 'ISO3171' selects the Range formula in CalculateOutputs and
			// 'Manual' selects the root-sum-square that uses Met and U_smp.
			OptionGroup sm = AddOptionGroup(OptionGroupType.Radio, "SM", "Sampling Method", true);
			sm.AddOption("ISO3171", true, true, "ISO 3171 automatic");
			sm.AddOption("Manual", false, true);

			// 'User' takes U_rpt and U_rpd as entered. 'ASTM' maps to AM = 1, and any other choice
			// maps to AM = 0 for Fun_rpt and Fun_rpd.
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
			// WC and the coverage factor are read on every path. Each of the remaining inputs is
			// read only by the branch whose option activates it.
			kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Inputs", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent);

			// grabs and analyses are divisors in the Range formula. A zero gives an infinite 1/N
			// or gr term in double arithmetic, not an exception.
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

			AddInput("Analysis Uncertainty", "U_rpt", "Repeatability", 1, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Analysis Uncertainty", "U_rpd", "Reproducibility", 1, false, new UTFactor(), FactorUnits.PerCent);

		}
		
		protected override void InitOutputs()
		{
			Output u_WC;
			OutputValuesWithUncertainties valuesWithUncertainties;

			// The water cut output echoes the WC input unchanged.
			u_WC = AddOutput("Outputs",
							"Water Cut",
							"Water Cut", () => { return GetInput("WC").InputUnit; },
							true,
							new UTFactor(), FactorUnits.PerCent);
			// StdAbsUnc divides the k-scaled result by k, so it equals the k = 2 combination
			// halved for any k. For example, with k = 3: E*3/2/3 = E/2.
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
			// Keep this list in step with the inputs read by the ISO3171 branch of
			// CalculateOutputs, so that every input used is one the option activates.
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

			GetOptionGroup("SM").GetOption("Manual").Activates(GetInput("U_smp"));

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
			// Met stays 0 on the automatic path and Range stays 0 on the manual path. Each value
			// is used only by its own branch.
			double Met=0;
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

				// As adds three systematic terms linearly. As2 is a quarter of the sum of four
				// squared random terms. Fr adds fr squared to gr squared divided by the number of
				// analyses, so more analyses shrink the laboratory term.
				As = GetInput("as").InputUnit + GetInput("bs").InputUnit + GetInput("hs").InputUnit;
				As2 = .25 * (Math.Pow(GetInput("ar").InputUnit, 2) + Math.Pow(GetInput("br").InputUnit, 2) + Math.Pow(GetInput("cr").InputUnit, 2) + Math.Pow(GetInput("dr").InputUnit, 2));
				Fs = GetInput("fs").InputUnit + GetInput("gs").InputUnit;
				Fr = .25 * (Math.Pow(GetInput("fr").InputUnit, 2) + Math.Pow(GetInput("gr").InputUnit, 2) / GetInput("analyses").InputUnit);
				N = GetInput("grabs").InputUnit;
				Hr = GetInput("hr").InputUnit;

				// Range adds 1/N and WC times the systematic sums to twice the square root of a
				// variance-like sum. With the default N = 10000, 1/N is 0.0001.
				Range = (((1 / N) + (WC * (As + Fs)) + 2 * Math.Sqrt(((1 / N) * Math.Pow((.012 + Math.Sqrt(WC * As2)), 2)) + (Math.Pow(WC, 2) * ((Math.Pow(Hr, 2) / 4) + Fr)))));
			}
			else
			{
				// The manual sampling component is proportional to the water cut, so doubling WC
				// doubles Met.
				Met = 0.05 * WC;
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
				// Defaults to 0 so that every selection other than ASTM, IP included, takes the AM
				// = 0 branch of the fit functions.
				AM = 0;

				if (GetOptionGroup("AM").GetOption("ASTM").BoolValue)
				{
					AM = 1;
				}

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
				// Root-sum-square of independent components. For example, Met 0.3 and Smp 0.4 with
				// zero analysis terms give sqrt(0.09 + 0.16) = 0.5.
				Exp = Math.Sqrt(Math.Pow(Met, 2) + Math.Pow(Smp, 2) + Math.Pow(U_rpt, 2) + Math.Pow(U_rpd, 2));
			}

			// The components are at k = 2, so the result is rescaled to the entered coverage factor.
			Exp = Exp * kfactor.InputUnit / 2;

			// A one-element array; both uncertainty outputs read index 0.
			return new double[] { Exp };
		}

		/// <summary>
		/// Empty, but it still fills the UpdateInputTablesMethod delegate.
		/// </summary>
		private void UpdateInputTables()
		{

		}

		private void UpdateOutputTable()
		{
			DataTable dt;
			DataRow dr;

			// The row is filled by column position, so the indices below must match the column
			// order that CreateOutputTableAndColumnsWaterCut builds.
			dt = CommonFunctions.CreateOutputTableAndColumnsWaterCut();

			dr = dt.NewRow();
			dr[0] = "U(WC)";
			dr[1] = "Water Cut";
			// Each output is read in percent and given a '%' suffix.
			dr[2] = string.Format("{0} {1}", GetOutput("Water Cut").OutputUnit[FactorUnits.PerCent], "%");
			dr[3] = string.Format("{0} {1}", GetOutput("StdAbsUnc").OutputUnit[FactorUnits.PerCent], "%");
			dr[4] = "Normal";
			dr[5] = kfactor.InputUnit;
			dr[6] = string.Format("{0} {1}", GetOutput("ExpRelUnc").OutputUnit[FactorUnits.PerCent], "%");
			
			dt.Rows.Add(dr);

			// A new table is built on every call and replaces the previous one.
			OutputTable = dt;
		}

		#endregion


		#region POPULATE GETOPTION CALCS

		// 21/01/15 Changed back (from .7 to ?) as was causing issues using U_rpt and U_rpd outside 2/3 - 22%

		public static double Fun_rpt(double WC, int AM)
		{
			// WC is scaled by 100 before any branch, so the 0.3 breakpoint below applies to the
			// scaled value.
			WC = WC * 100;

			if (AM == 0) // IP
			{
				// Squaring before the one-third power keeps the base non-negative, since Math.Pow
				// returns NaN for a negative base with a fractional exponent. For example, 0.1
				// becomes 10, 100^(1/3) ≈ 4.6416, and 0.04 × 4.6416 ≈ 0.18566.
				WC = .04 * (Math.Pow(Math.Pow(WC, 2), 1.0 / 3.0));
			}
			else if (WC < .3) // ASTM breakpoint extended from 0.2 as issues if U_rpt/etc is used with WC values outside benchmark (2015)
			{
				// Quartic fit for small scaled values. For example, scaled 0.2 gives -0.05909 +
				// 0.28330 - 0.58288 + 0.62314 ≈ 0.26447.
				WC = (-36.93 * Math.Pow(WC, 4)) + (35.412 * Math.Pow(WC, 3)) - (14.572 * Math.Pow(WC, 2)) + (3.1157 * WC);
			}
			else
			{
				// At or above the breakpoint the result no longer depends on WC.
				WC = .12; // WC .2-3 is 3.15, but  extends to 3.75, which is about a constant value of .12
			}

			// The parameter is reused to hold the result, so the value returned is the fitted
			// percentage that CalculateOutputs divides by 100.
			return WC;
		}

		public static double Fun_rpd(double WC, int AM)
		{
			// Same scaling and branch structure as Fun_rpt, with different coefficients.
			WC = WC * 100;

			if (AM == 0)  // IP
			{
				// For example, 0.1 becomes 10, and 0.105 × 4.6416 ≈ 0.48737.
				WC = 0.105 * (Math.Pow(Math.Pow(WC, 2), 1.0 / 3.0));
			}
			else if (WC < .3)  // ASTM: Limit from 0.2 changed to 0.3 as above (2015)
			{
				// Cubic fit. For example, scaled 0.2 gives 0.05110 - 0.19225 + 0.24812 ≈ 0.10697.
				WC = (6.3875 * Math.Pow(WC, 3)) - (4.8063 * Math.Pow(WC, 2)) + (1.2406 * WC);
			}
			else
			{
				// Constant for scaled values of 0.3 and above.
				WC = 0.28;
			}

			return WC;
		}

		#endregion
	}
}
