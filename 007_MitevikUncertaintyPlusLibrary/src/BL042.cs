/*
 * Computes the expanded uncertainty of a standard density derived from an API gravity reading.
 * BlockCalculations combines three API gravity uncertainty components through
 * CommonFunctions.Fun_Comb_Unc. It scales the result by the slope of density against API gravity,
 * then expresses it relative to a temperature-corrected density. The Calc option picks that
 * correction: API2004 goes through C251, C250 and C249, while API1980 multiplies a C222
 * temperature factor by a C220 pressure factor. No result is cached: every output and both display
 * tables call BlockCalculations again, so they always reflect the current inputs and options.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
	 public class BL042 : UncertaintyCalculation
	 {
		 public const string CalcTitle = "Standard Density - ASTM D1298 & D1250";
		 public const int CalcRevision = 1;
		 /// <summary>
		 /// Set in InitInputs and read by BlockCalculations and UpdateOutputTable, so those calls
		 /// depend on InitInputs having run first.
		 /// </summary>
		 private Input kfactor;
		 public const string CalcLastModified = "08/05/2019";

		 private C222 c222 = new C222();
		 private C220 c220 = new C220();
		 private C023 c023 = new C023();
		 private C249 c249 = new C249();
		 private C250 c250 = new C250();
		 private C251 c251 = new C251();
		 public BL042()
		 {
			 this.UncertaintyRef = "BL-042";
			 this.Title = CalcTitle;
			 this.Revision = CalcRevision;
			 // The en-GB culture makes the date string parse day first, whatever the machine's
			 // culture is.
			 this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
			 // The tables are built once here and registered as delegates, so the framework can
			 // rebuild them later through the same methods.
			 this.UpdateInputTablesMethod = UpdateInputTable;
			 this.UpdateOutputTableMetod = UpdateOutputTable;
			 UpdateInputTable();
			 UpdateOutputTable();
		 }
		 protected override void InitOptionGroups()
		 {
			 OptionGroup og = AddOptionGroup(Mitevik.Pelrevo.Calculation.OptionGroupType.Radio, "Calc", "Calculation", true);
			 og.AddOption("API2004", true, true, "API MPMS Ch11.1(2004)");
			 og.AddOption("API1980", false, true, "API MPMS Ch11.1(1980)");

			 // The position of each option is passed to C251 as the commodity group number, so
			 // adding or reordering options here changes the coefficients chosen.
			 og = AddOptionGroup(Mitevik.Pelrevo.Calculation.OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
			 og.AddOption("Crude", true, true, "Crude Oil");
			 og.AddOption("Fuel", false, true, "Fuel Oils");
			 og.AddOption("Jet", false, true, "Jet Fuels");
			 og.AddOption("Trans", false, true, "Transition Zone");
			 og.AddOption("Gas", false, true, "Gasolines");
			 og.AddOption("Lube", false, true, "Lubricating Oil");
			 og.AddOption("User", false, true, "User Entered alpha60");

			 og = AddOptionGroup(Mitevik.Pelrevo.Calculation.OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
			 og.AddOption("15", true, true, "15°C");
			 og.AddOption("20", false, true, "20°C");
			 og.AddOption("60", false, true, "60°F");

			 // C222.SelectedGroup reads this group in PELREVO_C023_rho; a negative result there
			 // makes the calculation use the K0..K2 inputs instead of the table.
			 og = AddOptionGroup(Mitevik.Pelrevo.Calculation.OptionGroupType.Radio, "ProductGroup", "Product Group", false);
			 og.AddOption("CrudeOil", true, true, "Crude Oil");
			 og.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
			 og.AddOption("JetsAndNapthenes", false, true, "Jets Fuel Napthenes");
			 og.AddOption("JetFuelsKerosenesAndSolvents", false, true, "JetFuel Kerosenes Solvents");
			 og.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
			 og.AddOption("LubricatingOil", false, true, "Lubricating Oil");
			 og.AddOption("Other", false, true);

			 og = AddOptionGroup(Mitevik.Pelrevo.Calculation.OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
			 og.AddOption("15", true, true, "15°C");
			 og.AddOption("60", false, true, "60°F");

			 og = AddOptionGroup(Mitevik.Pelrevo.Calculation.OptionGroupType.Radio, "Precision", false);
			 og.AddOption("Full", true, true);
			 og.AddOption("Rounding", false, true);
		 }


		 protected override void InitInputs()
		 {
			 // The same k is passed to Fun_Comb_Unc and shown in the output table's coverage
			 // column.
			 kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.00, true, new UTScalar(), ScalarUnits.Scalar);
			 AddInput("Inputs", "Inputs", "API60", "API gravity at 60°F", 39, true, new UTScalar(), ScalarUnits.Scalar);
			 AddInput("Inputs", "Inputs", "U_Rep", "Repeatability of API gravity measurement", 0.2, true, new UTScalar(), ScalarUnits.Scalar);
			 AddInput("Inputs", "Inputs", "U_Prod", "Reproducability of API gravity measurement", 0.5, true, new UTScalar(), ScalarUnits.Scalar);
			 AddInput("Inputs", "Inputs", "U_Err", "Uncertainty due to operator error in API gravity measurement", 0.2, true, new UTScalar(), ScalarUnits.Scalar);
			 // Omega and K0..K2 are the inputs that InitActivations ties to the User and Other
			 // options; elsewhere the calculation ignores them or replaces them.
			 AddInput("Inputs", "Omega", "Thermal expansion coefficient", 0.001669, false, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
			 AddInput("Inputs", "Inputs", "K0", "K0", 613.9723, false, new UTScalar(), ScalarUnits.Scalar);
			 AddInput("Inputs", "Inputs", "K1", "K1", 0, false, new UTScalar(), ScalarUnits.Scalar);
			 AddInput("Inputs", "Inputs", "K2", "K2", 0, false, new UTScalar(), ScalarUnits.Scalar);
		 }

		 protected override void InitConstants()
		 {
			 // T60 is used only as the base temperature Tb on the API1980 path.
			 AddConstant("T60", () => (new UTTemperature()).Convert(60, TemperatureUnits.Fahrenheit, TemperatureUnits.Kelvin), true, new UTTemperature(), TemperatureUnits.Kelvin);
			 // Multiplied by the relative density in BlockCalculations to give the density at
			 // 60°F.
			 AddConstant("Rhow", () => 999.012, true, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
		 }

		 protected override void InitIntermediates()
		 {
		 }
		 protected override void InitOutputs()
		 {
			 // Each lambda runs the whole of BlockCalculations on every read. The indexes pick
			 // Comb_Unc[2] and Comb_Unc[0] from block 0, and Urho and Urho_pc from block 4.
			 _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			 {
				 Value = AddOutput("Outputs", "U_API60std", "Absolute uncertainty in API gravity at 60°F", () => BlockCalculations()[0][2],true, new UTScalar(), ScalarUnits.Scalar),
				RelativeUncertaintyExpanded = AddOutput("Outputs", "U_stdenpc", "Relative uncertainty in Standard density", () => BlockCalculations()[4][1],true, new UTFactor(), FactorUnits.PerCent),
			 });
			 AddOutput("Outputs", "U_API60", "Absolute uncertainty in API gravity at 60°F", () => BlockCalculations()[0][0], true, new UTScalar(), ScalarUnits.Scalar);
			 AddOutput("Outputs", "U_stden", "Absolute uncertainty in Standard density ", () => BlockCalculations()[4][0], true, new UTScalar(), ScalarUnits.Scalar);
		 }

		 protected override void InitActivations()
		 {
			 Option opt = GetOptionGroup("Calc").GetOption("API2004");
			 opt.Activates(GetOptionGroup("ComGroup"));
			 opt.Activates(GetOptionGroup("StdTemp"));

			 opt = GetOptionGroup("Calc").GetOption("API1980");
			 opt.Activates(GetOptionGroup("ProductGroup"));
			 opt.Activates(GetOptionGroup("StdTemp2"));
			 opt.Activates(GetOptionGroup("Precision"));


			 // Omega only matters when User is chosen, because every other commodity group
			 // overwrites alpha60 in PELREVO_251_rho.
			 GetOptionGroup("ComGroup").GetOption("User").Activates(GetInput("Omega"));

			 opt = GetOptionGroup("ProductGroup").GetOption("Other");
			 opt.Activates(GetInput("K0"));
			 opt.Activates(GetInput("K1"));
			 opt.Activates(GetInput("K2"));
		 }

		 private void UpdateInputTable()
		 {
			 var blockCalc = BlockCalculations();
			 var xi = blockCalc[1];
			 var Ui = blockCalc[2];

			 DataTable table = CommonFunctions.CreateInputTableAndColumns();

			 // The key is always empty, but appending it turns the numeric cells 2, 5 and 7 into
			 // strings while 4 and 6 stay numbers.
			 var undesrtandingKey = "";

			 var row = table.NewRow();
			 row[0] = "U(rep)";
			 row[1] = "Repeatability of API gravity measurement";
			 row[2] = xi[0] + undesrtandingKey;
			 row[3] = "Normal";
			 row[4] = Ui[0];
			 // Ui holds the divisors (2), so columns 5 and 7 are xi/2: the standard uncertainty, and
			 // its contribution at sensitivity 1.
			 row[5] = (xi[0] / Ui[0]) + undesrtandingKey;
			 row[6] = 1;
			 row[7] = (xi[0] / Ui[0]) + undesrtandingKey;

			 table.Rows.Add(row);
			 undesrtandingKey = "";
			 row = table.NewRow();
			 row[0] = "U(prod)";
			 row[1] = "Reproducability of API gravity measurement";
			 row[2] = xi[1] + undesrtandingKey;
			 row[3] = "Normal";
			 row[4] = Ui[1];
			 row[5] = (xi[1] / Ui[1]) + undesrtandingKey;
			 row[6] = 1;
			 row[7] = (xi[1] / Ui[1]) + undesrtandingKey;

			 table.Rows.Add(row);
			 undesrtandingKey = "";
			 row = table.NewRow();
			 row[0] = "U(err)";
			 row[1] = "Uncertainty due to operator error in API gravity measurement";
			 row[2] = xi[2] + undesrtandingKey;
			 row[3] = "Normal";
			 row[4] = Ui[2];
			 row[5] = (xi[2] / Ui[2]) + undesrtandingKey;
			 row[6] = 1;
			 row[7] = (xi[2] / Ui[2]) + undesrtandingKey;

			 table.Rows.Add(row);
			 InputTables = new List<UncertaintyTable>
				 {
					 new UncertaintyTable()
					 {
						 Table = table
					 }
				 };
		 }

		 private void UpdateOutputTable()
		 {
			 var table = CommonFunctions.CreateOutputTableAndColumns();
			 var unit = EnumHelper.GetDescription(MassPerVolumeUnits.Kgperm3);
			 var row = table.NewRow();
			 row[0] = "u_stden";
			 row[1] = "API Gravity at 60°F";
			 // Column 2 shows Comb_Unc[2] and column 3 shows Comb_Unc[0]; the empty interpolation
			 // leaves a trailing space where a unit would go.
			 row[2] = $"{(double)GetOutput("U_API60std").OutputUnit} {""}";
			 row[3] = $"{(double)GetOutput("U_API60").OutputUnit} {""}";
			 row[4] = "Normal";
			 row[5] = (double)kfactor.InputUnit;
			 row[6] = $"{(double)GetOutput("U_stden").OutputUnit} {unit}";
			 // The output holds a fraction, and indexing with PerCent converts it, so 0.0012 shows
			 // as 0.12 %.
			 row[7] = $"{GetOutput("U_stdenpc").OutputUnit[FactorUnits.PerCent].ToString()} %";
			 table.Rows.Add(row);
			 OutputTable = table;
		 }

		 /// <summary>
		 /// Returns blocks in a fixed order: [0] combined uncertainty, [1] the three input
		 /// uncertainties, [2] their divisors, [3] their sensitivities, [4] absolute and relative
		 /// density uncertainty. Both tables and all outputs depend on this order.
		 /// </summary>
		 private double[][] BlockCalculations()
		 {
			var API60 = (double)GetInput("API60").InputUnit;
			var Rho_w60 = GetConstant("Rhow").Value;
			var Omega = (double)GetInput("Omega").InputUnit;

			var RD60 = RD60_Func(API60);
			var T = T_Func();
			var Rho60 = Rho60_Func(Rho_w60, RD60);
			var RhoS = RhoS_Func(T, Rho60, Omega);
			var U_Rep = (double)GetInput("U_Rep").InputUnit;
			var U_Prod = (double)GetInput("U_Prod").InputUnit;
			var U_Err = (double)GetInput("U_Err").InputUnit;

			var Xi = new double[] { U_Rep, U_Prod, U_Err };
			// Each component is treated as normal with divisor 2, so 0.2 becomes a standard
			// uncertainty of 0.1.
			var Ki = new double[] { 2.0, 2.0, 2.0 };
			var Vi = new double[] { 1.0, 1.0, 1.0 };
			var Comb_Unc = CommonFunctions.Fun_Comb_Unc(Xi, Ki, Vi, API60, (double)kfactor.InputUnit);


			// The factor is the magnitude of the slope of Rhow·141.5/(API+131.5). With API 39,
			// (170.5)² = 29070.25 and 999.012·141.5/29070.25 ≈ 4.863 kg/m³ per degree API.
			var Urho = Comb_Unc[0] * (Rho_w60 * 141.5 / Math.Pow((API60 + 131.5), 2));
			// The relative uncertainty (a fraction, as the output's SI value) is taken against the
			// temperature-corrected density RhoS, not Rho60.
			var Urho_pc = Urho / RhoS;
			return new[] { Comb_Unc, Xi, Ki, Vi, new[] { Urho, Urho_pc } };
		 }

		 private double RD60_Func(double api60) => (141.5 / (api60 + 131.5));
		 private double T_Func()
		 {
			// API1980 reads the StdTemp2 group and API2004 reads the StdTemp group. 20°C is honoured
			// only with API2004. Any other case returns 60°F, that is 288.7056 K.
			if (GetOptionGroup("Calc").GetOption("API1980").BoolValue)
				return GetOptionGroup("StdTemp2").GetOption("15").BoolValue ? 288.15 : 288.70555555555552;
			if (GetOptionGroup("StdTemp").GetOption("15").BoolValue)
				return 288.15;
			else if (GetOptionGroup("StdTemp").GetOption("20").BoolValue && GetOptionGroup("Calc").GetOption("API2004").BoolValue)
				return 293.15;
			else
				return 288.70555555555552;
		 }
		 private double Rho60_Func(double rhow60, double RD60) => rhow60 * RD60;
		 private double RhoS_Func(double T, double rho60, double omega)
		 {
			if (GetOptionGroup("Calc").GetOption("API2004").BoolValue)
			{
				// P and Pe are 0. Rho60 goes in as the base density, with the selected commodity
				// group, whose options are in C251's order (0 crude oil ... 5 lubricating oil, 6 user).
				OptionGroup comGroup = GetOptionGroup("ComGroup");
				return PELREVO_251_rho(T, 0, 0, rho60, omega, (short)comGroup.Options.IndexOf(comGroup.SelectedOption))[0, 0];
			}
			else
			{
				// rnd 0 picks the full-precision routines and 1 the rounded ones in C222 and C220.
				int rnd = GetOptionGroup("Precision").GetOption("Full").BoolValue ? 0 : 1; //full 0; rnd: 1
				// Pressures go in as 0 and units as 0. Only element [0,0], the corrected density,
				// is used.
				return PELREVO_C023_rho(rho60, T, 0, 0, rnd, GetConstant("T60").Value, 0)[0, 0];
			}
		 }

		 private double[,] PELREVO_C023_rho(double rhos, double T, double P, double Pe, int Rnd, double Tb, short units)
		 {
			// The selected product group's K0..K2 from C222's metric table; "Other" takes the K inputs.
			int group = C222.SelectedGroup(this);
			// Ctlm is the temperature factor from base temperature Tb to T for density rhos. Any
			// rnd other than 1 gives the full form.
			double Ctlm = group >= 0
				? calc_C222(T, Tb, rhos, C222.MetricK[group, 0], C222.MetricK[group, 1], C222.MetricK[group, 2], Rnd)
				: calc_C222(T, Tb, rhos, (double)GetInput("K0").InputUnit, (double)GetInput("K1").InputUnit, (double)GetInput("K2").InputUnit, Rnd);
			double Cpl = calc_C220(rhos, P, Pe, T, Rnd, units);
			double density = rhos * ((Ctlm * Cpl));
			// Cells other than [0,0], [1,0] and [1,1] stay zero.
			double[,] Values = new double[3, 3];
			Values[0, 0] = density;
			Values[1, 0] = Ctlm;
			Values[1, 1] = Cpl;
			return Values;
		 }
		 private double calc_C220(double rhos, double P, double Pe, double T, int Rnd, short units)
		 {
			// The !(x > 637) tests are also true for NaN. From this class, with P = Pe = 0, Pe
			// always becomes 0.01. Density up to 637 sets P to 0.01 as well, so P − Pe is 0 and
			// cpl is 1.
			if (!(rhos > 637.0))
			{
				P = 0.01;
			}
			if (!(Pe > 637.0))
			{
				Pe = 0.01;
			}

			double cpl;
			double a = c220_calcA(T, rhos, Rnd, units);
			double b = c220_calcB(T, rhos, Rnd, units);
			double F = 0.0;
			// Above 637 (for example about 829 kg/m³ at API 39), F comes from A and B. With P = 0
			// and Pe = 0.01 this gives cpl = 1/(1 + 0.01·F).
			if (rhos > 637.0)
			{
				F = 1.0 / (a + (P - Pe) * b);
			}
			else
			{
				F = c220_CalcF(T, rhos, -1.6208, 0.00021592, 0.87096, 0.0042092, Rnd, units);
			}

			cpl = 1.0 / (1.0 - F * (P - Pe));
			return cpl;
		 }

		 private double c220_CalcF(double T, double rhos, double A, double B, double C, double D, double Rnd, double units)
		 {
			// Only the exact pairs listed pick a specific routine; units 1 chooses the Imp
			// variants, and any other combination falls to Calc_F_full.
			if (Rnd == 1 && units == 0)
			{
				return C220.CalcAPI_rnd_F(T, rhos, A, B, C, D);
			}
			else if (Rnd == 1 && units == 1)
			{
				return C220.F_Rnd_Imp(T, rhos, A, B, C, D);
			}
			else if (Rnd == 0 && units == 1)
			{
				return C220.F_full_Imp(T, rhos, A, B, C, D);
			}
			else
			{
				return C220.Calc_F_full(T, rhos, A, B, C, D);
			}
		 }

		 /// <summary>
		 /// Only units 0 separates the full and rounded forms; any other units value goes to
		 /// Calc_B_US with Rnd passed on.
		 /// </summary>
		 private double c220_calcB(double T, double rhos, int Rnd, short units)
		 {
			if (Rnd == 0 && units == 0)
			{
				return C220.Calc_B_full(T, rhos);
			}
			else if (Rnd == 1 && units == 0)
			{
				return C220.Calc_B_rnd(T, rhos);
			}
			else
			{
				return C220.Calc_B_US(T, rhos, Rnd);
			}
		 }

		 /// <summary>
		 /// Same dispatch as c220_calcB, for the A term.
		 /// </summary>
		 private double c220_calcA(double T, double rhos, int Rnd, short units)
		 {
			if (Rnd == 0 && units == 0)
			{
				return C220.Calc_A_full(T, rhos);
			}
			else if (Rnd == 1 && units == 0)
			{
				return C220.Calc_A_rnd(T, rhos);
			}
			else
			{
				return C220.Calc_A_US(T, rhos, Rnd);
			}
		 }

		 private double calc_C222(double T, double Tb, double rhos, double k0, double k1, double k2, int rnd)
		 {
			if (rnd == 1)
			{
				return C222.Round_CalcCtlm(T, Tb, rhos, k0, k1, k2);
			}
			else
			{
				return C222.Full_CalcCtlm(T,Tb, rhos, k0, k1, k2);
			}
		}

		 private double[,] PELREVO_251_rho(double T, double P, double Pe, double rhow60, double alpha60, short ComGroup)
		 {
			// The caller passes Rho60 as rhow60, so the K coefficients come from the density at
			// 60°F and the commodity group index.
			double[] coeff = C251.Calc_K(rhow60, C250.kCoefficients, ComGroup);
			double k0 = coeff[0];
			double k1 = coeff[1];
			double k2 = coeff[2];


			// Only group 6 (User) keeps the caller's alpha60, the Omega input. Any other group
			// replaces it by the value derived from k0..k2.
			if (ComGroup != 6)
			{
				var _alpha60 = C249.Calc_Density60(rhow60, k0, k1, k2);
				alpha60 = _alpha60[0];
			}

			// Cpl is fixed at 1, so P and Pe have no effect on this path.
			double Cpl = 1.0;
			double Ctl = C249_Calc_Ctl(T, rhow60, alpha60)[0, 0];
			double rho = rhow60 * Ctl * Cpl;
			// Rows hold rho/k0, Ctl/k1 and alpha60/k2; RhoS_Func reads only [0,0].
			return new[,]
			{
				{rho, k0},
				{Ctl, k1},
				{alpha60, k2}
			};
		 }

		 public static double[,] C249_Calc_Ctl(double temp, double density, double omega)
		 {
			double Tref = 288.70555555555552;
			double OMEGA_SHIB = 0.007638775261111111;

			// Both temperatures go through Calc_Itps68 before they are subtracted, so Delta_T is
			// taken on that scale and not on the raw inputs.
			temp = C250.Calc_Itps68(temp);
			Tref = C250.Calc_Itps68(Tref);


			// When temp equals the 60°F reference, Delta_T is 0 and Ctl is exactly 1, so the
			// density passes through unchanged. Higher temperatures with positive omega give Ctl
			// below 1.
			double Delta_T = temp - Tref;
			double Ctl = Math.Exp(-(omega) * Delta_T * (1 + 0.8 * omega * (Delta_T + OMEGA_SHIB)));
			return new[,]
			{
				{Ctl, Delta_T},
				{omega, OMEGA_SHIB}
			};
		 }

	 }
}
