/*
 * Computes net oil and water flow rates, as mass and as standard volume, for an oil–water mixture,
 * and propagates the uncertainty of each. The inputs are a mass flow rate, a mixture density, a
 * water cut, and the pressure and temperature at the densitometer and at the meter. MainFunction
 * converts the densitometer reading to standard and meter conditions through the reference method
 * picked in "Calc", backs out the oil density and mass fractions, and splits the mass flow.
 * CalculateSensitivity perturbs each of twelve inputs around MainFunction. BlockCalculations
 * gathers everything into one jagged array that feeds every intermediate, every output and both
 * tables. The sub-calculation objects are shared fields, reconfigured on each use, and nothing is
 * cached, so every output or intermediate read reruns the whole block calculation.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	/// Registers its option groups, inputs, constants, intermediates, outputs and activations
	/// through the Init overrides below. The constructor then wires and builds the two result
	/// tables.
	/// </summary>
	public class BL305 : UncertaintyCalculation
	{
		#region Constants
		/// <summary>
		/// Title, revision and last-modified text copied into the base properties by the
		/// constructor.
		/// </summary>
		public const string CalcTitle = "Net Oil Flow Rates";
		public const int CalcRevision = 1;
		/// <summary>
		/// Parsed with the en-GB culture, so it must keep day-before-month order; a month-first
		/// string would be read as a different date or fail to parse.
		/// </summary>
		public const string CalcLastModified = "28/01/2015";
		#endregion

		#region Local Variables
		/// <summary>
		/// The coverage factor input, kept as a field so BlockCalculations and UpdateOutputTable
		/// can read k without a name lookup. It is assigned in InitInputs and is null before that
		/// runs.
		/// </summary>
		private Input kfactor;
		/// <summary>
		/// One sub-calculation object per reference method: c251 serves API2004, c023 API1980, c303
		/// Table24, c012 Table54API, c019 Table54IP, c022 IP, c295 TP25 and c296 TP27. Each is
		/// created once and reused by every density conversion, so each call sets again every
		/// option it relies on instead of trusting what an earlier call left behind.
		/// </summary>
		private C012 c012 = new C012();
		private C019 c019 = new C019();
		private C022 c022 = new C022();
		private C023 c023 = new C023();
		private C251 c251 = new C251();
		private C295 c295 = new C295();
		private C296 c296 = new C296();
		private C303 c303 = new C303();
		#endregion

		#region Constructor
		/// <summary>
		/// Fills the metadata, stores the two table builders and builds both tables once. Building
		/// the tables runs BlockCalculations, which looks up inputs, option groups and constants by
		/// name, so all of them must already be registered when the last two lines run.
		/// </summary>
		public BL305()
		{
			UncertaintyRef = "BL-305";
			Title = CalcTitle;
			Revision = CalcRevision;
			// The culture is created with user overrides off (false), so machine regional settings
			// cannot change how the date string is read.
			LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
			// Hands the two table builders to the base class as delegates, so they can be invoked
			// again after construction.
			UpdateInputTablesMethod = UpdateInputTable;
			UpdateOutputTableMetod = UpdateOutputTable;
			// The input table is built first. The output table then reads the registered outputs,
			// whose lambdas each call BlockCalculations again.
			UpdateInputTable();
			UpdateOutputTable();
		}
		#endregion

		/// <summary>
		/// Declares the option groups. In every radio group the first option is the only one passed
		/// true as the second argument. "Calc" chooses the reference method and drives both
		/// InitActivations and the branch taken in the density conversions. The other groups are
		/// read only on the branches that need them, and most are forwarded by id to the active
		/// sub-calculation.
		/// </summary>
		protected override void InitOptionGroups()
		{
			// These ids are matched by the if/else chains in GetSubCalcOutputs and
			// StdDensityFromSubCalc. A new id here needs a branch there, or those methods return
			// 0.0.
			var og27_09_03Mode = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
			og27_09_03Mode.AddOption("API2004", true, true, "API MPMS Ch11.1 (2004)");
			og27_09_03Mode.AddOption("API1980", false, true, "API MPMS Ch11.1 (1980)");
			og27_09_03Mode.AddOption("Table24", false, true, "Table 24:1952/API MPMS Ch11.2.1");
			og27_09_03Mode.AddOption("Table54API", false, true, "Table 54:1952/API MPMS Ch11.2.1");
			og27_09_03Mode.AddOption("Table54IP", false, true, "Table 54:1952/IP Paper 2");
			og27_09_03Mode.AddOption("IP", false, true, "IP Paper 2");
			og27_09_03Mode.AddOption("TP25", false, true, "GPA TP-25");
			og27_09_03Mode.AddOption("TP27", false, true, "GPA TP-27");

			// Read only on the API2004 path. The selected id is copied straight into c251's
			// "ComGroup", so every id here must also exist in that group.
			var og27_09_03Mode6 = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group", false);
			og27_09_03Mode6.AddOption("Crude", true, true, "Crude Oil");
			og27_09_03Mode6.AddOption("Fuel", false, true, "Fuel Oils");
			og27_09_03Mode6.AddOption("Jet", false, true, "Jet Fuels");
			og27_09_03Mode6.AddOption("Trans", false, true, "Transition Zone");
			og27_09_03Mode6.AddOption("Gas", false, true, "Gasolines");
			og27_09_03Mode6.AddOption("Lube", false, true, "Lubricating Oil");
			og27_09_03Mode6.AddOption("User", false, true, "User entered");

			// Read on the API1980 and IP paths and forwarded by id to the "ProductGroup" of c023
			// or c022. "Other" also activates the K0–K2 inputs.
			var og27_09_03Mode11 = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group", false);
			og27_09_03Mode11.AddOption("CrudeOil", true, true, "Crude Oil");
			og27_09_03Mode11.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
			og27_09_03Mode11.AddOption("JetsAndNapthenes", false, true, "Jets and Napthenes");
			og27_09_03Mode11.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuels, Kerosenes and Solvents");
			og27_09_03Mode11.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
			og27_09_03Mode11.AddOption("LubricatingOil", false, true, "Lubricating Oil");
			og27_09_03Mode11.AddOption("Other", false, true);

			// Standard temperature for the API1980 and IP paths, forwarded by id to the
			// sub-calculation's "StdTemp" group.
			var og27_09_03Mode14 = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature", false);
			og27_09_03Mode14.AddOption("15", true, true, "15°C");
			og27_09_03Mode14.AddOption("60", false, true, "60°F");

			// A second standard-temperature group with an added 20°C choice. It is used by
			// API2004, TP25 and TP27 and is also forwarded by id.
			var og27_09_03Mode1000 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature", false);
			og27_09_03Mode1000.AddOption("15", true, true, "15°C");
			og27_09_03Mode1000.AddOption("20", false, true, "20°C");
			og27_09_03Mode1000.AddOption("60", false, true, "60°F");

			// Boolean group whose single option's BoolValue is copied into the vapour-pressure
			// "Include" flag of the sub-calculation on the API1980, Table24, Table54API, Table54IP
			// and IP paths.
			var og27_09_03Mode15 = AddOptionGroup(OptionGroupType.Boolean, "VapPress", "Vapour Pressure", false);
			og27_09_03Mode15.AddOption("VapPress", false, true, "Include");

			// Read only for TP25 and TP27. The selected id, "Include" or "Calculated", is
			// forwarded to the sub-calculation's "VapPress" group.
			var og27_09_03Mode17 = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour Pressure", false);
			og27_09_03Mode17.AddOption("Include", true, true, "User entered");
			og27_09_03Mode17.AddOption("Calculated", false, true, "Calculated using TP-15");

			// The ids are forwarded unchanged to c023, c012, c019 and c022. For c303 they map to
			// "Full"/"Rounding" in "Rnd", and for c295/c296 to "FullPrec"/"FullRound".
			var og27_09_03Mode19 = AddOptionGroup(OptionGroupType.Radio, "Precision", false);
			og27_09_03Mode19.AddOption("Full", true, true);
			og27_09_03Mode19.AddOption("Rounding", false, true);

			// API makes BlockCalculations derive the two oil correction uncertainties from meter
			// pressure and temperature. Manual makes it read U_Cplmo and U_Ctlmo instead.
			var og27_09_04Mode = AddOptionGroup(OptionGroupType.Radio, "DRUnc", "Density Referral Uncertainty", true);
			og27_09_04Mode.AddOption("API", true, true, "API MPMS Ch11.1");
			og27_09_04Mode.AddOption("Manual", false, true);

			// PM makes MainFunction pass WD = 1 to the water-density call; WB leads to WD = 0.
			var og27_09_04Mode8 = AddOptionGroup(OptionGroupType.Radio, "WD", "Water Density", true);
			og27_09_04Mode8.AddOption("WB", true, true, "Wagenbreth & Blanke");
			og27_09_04Mode8.AddOption("PM", false, true, "Patterson & Morris");

			// Read only as a flag: AirSat gives waterChoice 1, anything else 0. InitActivations
			// enables it only under PM.
			var og27_09_04Mode10 = AddOptionGroup(OptionGroupType.Radio, "WC", "Water Choice", false);
			og27_09_04Mode10.AddOption("AirFree", true, true, "Air Free Water");
			og27_09_04Mode10.AddOption("AirSat", false, true, "Air Saturated Water");
		}

		/// <summary>
		/// Registers each input with its default value and unit. The id strings are the names every
		/// GetInput call in this class uses, so renaming one here means renaming all of its
		/// lookups. Values are read back through InputUnit.
		/// </summary>
		protected override void InitInputs()
		{
			// The k passed to Fun_Comb_Unc for all four flows and shown in every row of the output
			// table.
			kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
			// Equilibrium pressure. Every branch of GetSubCalcOutputs reads it by name instead of
			// taking it from the perturbed input array, so it never gets a sensitivity or a budget
			// row.
			AddInput("Inputs", "Pe", "Equilibrium pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
			AddInput("Inputs", "wStdDen", "Water standard density", 999.102, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
			AddInput("Inputs", "U_wStdDen", "Uncertainty in water standard density", 1.0, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
			AddInput("Inputs", "Thermal", "Thermal expansion coefficient", 0.001669, false, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
			// K0–K2 are passed only to c023 and c022, on every call on those paths. They are
			// activated only when ProductGroup "Other" is selected.
			AddInput("Inputs", "K0", 613.9723, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Inputs", "K1", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Inputs", "K2", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
			// Read only when DRUnc is Manual. Otherwise BlockCalculations computes both values
			// itself.
			AddInput("Inputs", "U_Cplmo", "Uncertainty in oil pressure correction", 0.05, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Inputs", "U_Ctlmo", "Uncertainty in oil temperature correction", 0.05, false, new UTFactor(), FactorUnits.PerCent);

			// Measured quantities. BlockCalculations packs them into inp at indices 0–6 in this
			// order: Pd, Td, Pm, Tm, pd, qm, WC.
			AddInput("Prerequisites", "Pd", "Densitometer pressure", 10, true, new UTPressureU(), PressureUUnits.bar);
			AddInput("Prerequisites", "Td", "Densitometer temperature", 26, true, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("Prerequisites", "Pm", "Meter pressure", 20, true, new UTPressureU(), PressureUUnits.bar);
			AddInput("Prerequisites", "Tm", "Meter temperature", 25, true, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("Prerequisites", "pd", "Measured mixture density", 916, true, new UTDensity(), DensityUnits.Kgperm3);
			AddInput("Prerequisites", "qm", "Mixture mass flow rate", 100000, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
			AddInput("Prerequisites", "WC", "Measured water cut", 31.3188, true, new UTFactor(), FactorUnits.PerCent);

			// Uncertainties of the prerequisites. They go into m_unc at the same indices as their
			// values in inp, and each is halved by PD_Div to give the perturbation step and the
			// standard uncertainty in the budget tables.
			AddInput("Prerequisites", "U_Pd", "Uncertainty in densitometer pressure", 0.04215491249, true, new UTPressureU(), PressureUUnits.bar);
			AddInput("Prerequisites", "U_Td", "Uncertainty in densitometer temperature", 0.358747822293042, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
			AddInput("Prerequisites", "U_Pm", "Uncertainty in meter pressure", 0.246271308206, true, new UTPressureU(), PressureUUnits.bar);
			AddInput("Prerequisites", "U_Tm", "Uncertainty in meter temperature", 0.400655712551, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
			AddInput("Prerequisites", "U_pd", "Uncertainty in measured density", 0.492368696541, true, new UTDensity(), DensityUnits.Kgperm3);
			AddInput("Prerequisites", "U_qm", "Uncertainty in mixture volume flow rate", 185.6824358329, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
			AddInput("Prerequisites", "U_WC", "Uncertainty in water cut", 2.009975124224, true, new UTFactor(), FactorUnits.PerCent);
		}

		/// <summary>
		/// Two fixed temperatures registered as constants. BlockCalculations places them in add_in
		/// slots 9 and 10.
		/// </summary>
		protected override void InitConstants()
		{
			AddConstant("C1", (Func<double>)(() =>
			{
				return 443;
			}), true, new UTTemperature(), TemperatureUnits.Kelvin);

			AddConstant("D1", (Func<double>)(() =>
			{
				return 543;
			}), true, new UTTemperature(), TemperatureUnits.Kelvin);
		}

		/// <summary>
		/// Exposes row 10 of BlockCalculations in its stored order: pwm, pmixm, pmixstd, pom,
		/// postd, xmw, xmo. Each getter reruns the whole block calculation, so the indices here
		/// must follow the order of that row.
		/// </summary>
		protected override void InitIntermediates()
		{
			var intermediates = "Intermediates";
			AddIntermediate(intermediates, "pwm", "Water density", (Func<double>)(() => BlockCalculations()[10][0]), true, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate(intermediates, "pmixm", "Mixture density", (Func<double>)(() => BlockCalculations()[10][1]), true, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate(intermediates, "pmixstd", "Mixture standard density", (Func<double>)(() => BlockCalculations()[10][2]), true, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate(intermediates, "pom", "Oil density", (Func<double>)(() => BlockCalculations()[10][3]), true, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate(intermediates, "postd", "Oil standard density", (Func<double>)(() => BlockCalculations()[10][4]), true, new UTDensity(), DensityUnits.Kgperm3);
			AddIntermediate(intermediates, "xmw", "Water mass fraction", (Func<double>)(() => BlockCalculations()[10][5]), true, new UTScalar(), ScalarUnits.Scalar);
			AddIntermediate(intermediates, "xmo", "Oil mass fraction", (Func<double>)(() => BlockCalculations()[10][6]), true, new UTScalar(), ScalarUnits.Scalar);
		}

		/// <summary>
		/// Registers four value/uncertainty groups, one for each of rows 0–3 of BlockCalculations.
		/// In every row, column 3 is the flow value, column 2 the standard absolute uncertainty,
		/// column 0 the expanded absolute uncertainty and column 1 the expanded relative
		/// uncertainty. Columns 0–2 come straight from Fun_Comb_Unc's result, in its order.
		/// </summary>
		protected override void InitOutputs()
		{
			var outputs = "Outputs";
			// Mass net oil flow, from row 0 (qmo).
			_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			{
				Value = AddOutput(outputs,
					"MassNetOilFlowRate",
					"Mass",
					(Func<double>)(() => BlockCalculations()[0][3]),
					true,
					new UTMassPerTime(),
					default(MassPerTimeUnits)),
				AbsoluteUncertaintyStandard = AddOutput(outputs,
					 "MassNetOilStdAbsUnc",
					 "Standard absolute uncertainty",
					 (Func<double>)(() => BlockCalculations()[0][2]),
					 true,
					 new UTMassPerTime(),
					 default(MassPerTimeUnits)),
				AbsoluteUncertaintyExpanded = AddOutput(outputs,
					 "MassNetOilExpAbsUnc",
					 "Mass",
					 (Func<double>)(() => BlockCalculations()[0][0]),
					 true,
					 new UTMassPerTime(),
					 default(MassPerTimeUnits)),
				RelativeUncertaintyExpanded = AddOutput(outputs,
					 "MassNetOilExpRelUnc",
					 "Mass",
					 (Func<double>)(() => BlockCalculations()[0][1]),
					 true,
					 new UTFactor(),
					 FactorUnits.PerCent)
			});

			// Mass water flow, from row 1 (qmw).
			_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			{
				Value = AddOutput(outputs,
					"MassWaterFlowRate",
					"Mass",
					(Func<double>)(() => BlockCalculations()[1][3]),
					true,
					new UTMassPerTime(),
					default(MassPerTimeUnits)),
				AbsoluteUncertaintyStandard = AddOutput(outputs,
					 "MassWaterStdAbsUnc",
					 "Standard absolute uncertainty",
					 (Func<double>)(() => BlockCalculations()[1][2]),
					 true,
					 new UTMassPerTime(),
					 default(MassPerTimeUnits)),
				AbsoluteUncertaintyExpanded = AddOutput(outputs,
					 "MassWaterExpAbsUnc",
					 "Mass",
					 (Func<double>)(() => BlockCalculations()[1][0]),
					 true,
					 new UTMassPerTime(),
					 default(MassPerTimeUnits)),
				RelativeUncertaintyExpanded = AddOutput(outputs,
					 "MassWaterExpRelUnc",
					 "Mass",
					 (Func<double>)(() => BlockCalculations()[1][1]),
					 true,
					 new UTFactor(),
					 FactorUnits.PerCent)
			});

			// Standard-volume water flow, from row 2 (qsw). It is registered before net oil
			// because BlockCalculations puts water in row 2 and oil in row 3.
			_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			{
				Value = AddOutput(outputs,
					"StdWaterFlowRate",
					"Standard volume",
					(Func<double>)(() => BlockCalculations()[2][3]),
					true,
					new UTStandardVolumePerTime(),
					StandardVolumePerTimeUnits.m3perhr),
				AbsoluteUncertaintyStandard = AddOutput(outputs,
					 "StdWaterStdAbsUnc",
					 "Standard absolute uncertainty",
					 (Func<double>)(() => BlockCalculations()[2][2]),
					 true,
					 new UTStandardVolumePerTime(),
					 StandardVolumePerTimeUnits.m3perhr),
				AbsoluteUncertaintyExpanded = AddOutput(outputs,
					 "StdWaterExpAbsUnc",
					 "Standard volume",
					 (Func<double>)(() => BlockCalculations()[2][0]),
					 true,
					 new UTStandardVolumePerTime(),
					 StandardVolumePerTimeUnits.m3perhr),
				RelativeUncertaintyExpanded = AddOutput(outputs,
					 "StdWaterExpRelUnc",
					 "Standard volume",
					 (Func<double>)(() => BlockCalculations()[2][1]),
					 true,
					 new UTFactor(),
					 FactorUnits.PerCent)
			});

			// Standard-volume net oil flow, from row 3 (qso).
			_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			{
				Value = AddOutput(outputs,
					"StdNetOilFlowRate",
					"Standard volume",
					(Func<double>)(() => BlockCalculations()[3][3]),
					true,
					new UTStandardVolumePerTime(),
					StandardVolumePerTimeUnits.m3perhr),
				AbsoluteUncertaintyStandard = AddOutput(outputs,
					 "StdNetOilStdAbsUnc",
					 "Standard absolute uncertainty",
					 (Func<double>)(() => BlockCalculations()[3][2]),
					 true,
					 new UTStandardVolumePerTime(),
					 StandardVolumePerTimeUnits.m3perhr),
				AbsoluteUncertaintyExpanded = AddOutput(outputs,
					 "StdNetOilExpAbsUnc",
					 "Standard volume",
					 (Func<double>)(() => BlockCalculations()[3][0]),
					 true,
					 new UTStandardVolumePerTime(),
					 StandardVolumePerTimeUnits.m3perhr),
				RelativeUncertaintyExpanded = AddOutput(outputs,
					 "StdNetOilExpRelUnc",
					 "Standard volume",
					 (Func<double>)(() => BlockCalculations()[3][1]),
					 true,
					 new UTFactor(),
					 FactorUnits.PerCent)
			});
		}

		/// <summary>
		/// Makes each reference method activate the option groups and inputs that its branch in the
		/// density conversions reads. Further links then activate inputs that depend on a specific
		/// sub-option.
		/// </summary>
		protected override void InitActivations()
		{
			var option = GetOptionGroup("Calc").GetOption("API2004");
			option.Activates(GetOptionGroup("ComGroup"));
			option.Activates(GetOptionGroup("StdTemp2"));
			// API2004 activates Pe directly, because its branch always passes Pe to c251. Other
			// methods activate Pe only through the vapour-pressure options linked below.
			option.Activates(GetInput("Pe"));

			// API1980 and IP read ProductGroup, StdTemp, VapPress and Precision. The three table
			// methods read only VapPress and Precision.
			option = GetOptionGroup("Calc").GetOption("API1980");
			option.Activates(GetOptionGroup("ProductGroup"));
			option.Activates(GetOptionGroup("StdTemp"));
			option.Activates(GetOptionGroup("VapPress"));
			option.Activates(GetOptionGroup("Precision"));

			option = GetOptionGroup("Calc").GetOption("Table24");
			option.Activates(GetOptionGroup("VapPress"));
			option.Activates(GetOptionGroup("Precision"));

			option = GetOptionGroup("Calc").GetOption("Table54API");
			option.Activates(GetOptionGroup("VapPress"));
			option.Activates(GetOptionGroup("Precision"));

			option = GetOptionGroup("Calc").GetOption("Table54IP");
			option.Activates(GetOptionGroup("VapPress"));
			option.Activates(GetOptionGroup("Precision"));

			option = GetOptionGroup("Calc").GetOption("IP");
			option.Activates(GetOptionGroup("ProductGroup"));
			option.Activates(GetOptionGroup("StdTemp"));
			option.Activates(GetOptionGroup("VapPress"));
			option.Activates(GetOptionGroup("Precision"));

			// TP25 and TP27 use the second standard-temperature group and the three-way
			// vapour-pressure group.
			option = GetOptionGroup("Calc").GetOption("TP25");
			option.Activates(GetOptionGroup("StdTemp2"));
			option.Activates(GetOptionGroup("VapPress2"));
			option.Activates(GetOptionGroup("Precision"));

			option = GetOptionGroup("Calc").GetOption("TP27");
			option.Activates(GetOptionGroup("StdTemp2"));
			option.Activates(GetOptionGroup("VapPress2"));
			option.Activates(GetOptionGroup("Precision"));

			// Water choice affects only the PM water-density path, so only PM activates it.
			GetOptionGroup("WD").GetOption("PM").Activates(GetOptionGroup("WC"));
			GetOptionGroup("VapPress").GetOption("VapPress").Activates(GetInput("Pe"));
			GetOptionGroup("VapPress2").GetOption("Include").Activates(GetInput("Pe"));
			// Thermal is passed to c251 only in its alternate-density solve. It is activated only
			// for the user-entered commodity group.
			GetOptionGroup("ComGroup").GetOption("User").Activates(GetInput("Thermal"));
			// K0–K2 feed c023 and c022 and are activated only for the Other product group.
			option = GetOptionGroup("ProductGroup").GetOption("Other");
			option.Activates(GetInput("K0"));
			option.Activates(GetInput("K1"));
			option.Activates(GetInput("K2"));

			// Manual mode enables the two oil correction uncertainty inputs that BlockCalculations
			// then reads.
			option = GetOptionGroup("DRUnc").GetOption("Manual");
			option.Activates(GetInput("U_Cplmo"));
			option.Activates(GetInput("U_Ctlmo"));
		}

		#region Block Calculations

		/// <summary>
		/// Runs the model once at the current inputs, then runs four sensitivity sweeps, and
		/// returns eleven rows. Rows 0–3 hold [expanded abs, expanded rel, standard abs, value] for
		/// qmo, qmw, qsw and qso. Row 4 is m_unc and row 5 is PD_Div. Rows 6–9 are the sensitivity
		/// vectors for qmo, qmw, qsw and qso. Row 10 holds the densities and fractions. Nothing is
		/// cached: one call makes 1 + 4×24 = 97 MainFunction evaluations.
		/// </summary>
		private double[][] BlockCalculations()
		{
			double U_Cplmo, U_Ctlmo;
			// Chooses where the two oil correction uncertainties come from. They enter m_unc at
			// slots 8 and 9, against the Cplmo and Ctlmo multipliers.
			if (GetOptionGroup("DRUnc").GetOption("Manual").BoolValue)
			{
				U_Cplmo = (double)GetInput("U_Cplmo").InputUnit;
				U_Ctlmo = (double)GetInput("U_Ctlmo").InputUnit;
			}
			else
			{
				// B112's functions are evaluated at the meter pressure and meter temperature, and
				// each result is divided by 100 before use.
				U_Cplmo = B112.Fun_UCpl_API((double)GetInput("Pm").InputUnit) / 100;
				U_Ctlmo = B112.Fun_UCtl_API((double)GetInput("Tm").InputUnit) / 100;
			}
			// The twelve model inputs, in the order MainFunction reads them: 0 Pd, 1 Td, 2 Pm, 3
			// Tm, 4 pd, 5 qm, 6 water cut, 7 water standard density, then the four correction
			// multipliers Cplmo, Ctlmo, Cplmw and Ctlmw. The multipliers are set to 1, so they
			// change the result only when they are perturbed.
			var inp = new double[] {
                 (double)GetInput("Pd").InputUnit,
                 (double)GetInput("Td").InputUnit,
                 (double)GetInput("Pm").InputUnit,
                 (double)GetInput("Tm").InputUnit,
                 (double)GetInput("pd").InputUnit,
                 (double)GetInput("qm").InputUnit,
                 (double)GetInput("WC").InputUnit,
                 (double)GetInput("wStdDen").InputUnit,
                 1,
                 1,
                 1,
                 1
            };
			// Thirteen extra values passed alongside inp to MainFunction and CalculateSensitivity.
			// Slots 2 and 3 carry Pe and Thermal, and slots 9 and 10 carry constants C1 and D1.
			var add_in = new double[] {
                 0,
                 0,
                 (double)GetInput("Pe").InputUnit,
                 (double)GetInput("Thermal").InputUnit,
                 0,
                 0,
                 0,
                 0,
                 999.016,
                 (double)GetConstant("C1").OutputUnit,
                 (double)GetConstant("D1").OutputUnit,
                 0,
                 0
            };
			// Expanded uncertainties aligned index-for-index with inp. The two water correction
			// multipliers get a fixed 0.001. Any entry of zero produces a zero sensitivity in
			// CalculateSensitivity.
			var m_unc = new double[] {
                (double)GetInput("U_Pd").InputUnit,
                (double)GetInput("U_Td").InputUnit,
                (double)GetInput("U_Pm").InputUnit,
                (double)GetInput("U_Tm").InputUnit,
                (double)GetInput("U_pd").InputUnit,
                (double)GetInput("U_qm").InputUnit,
                (double)GetInput("U_WC").InputUnit,
                (double)GetInput("U_wStdDen").InputUnit,
                U_Cplmo,
                U_Ctlmo,
                0.001,
                0.001
            };
			// Divisor for each input. m_unc[i]/2 is both the half-step of the central difference
			// and the standard uncertainty shown in the budget tables.
			var PD_Div = new double[] {
                 2,2,2,2,2,2,2,2,2,2,2,2
            };
			// Base evaluation. Its rows are [qmo, qso, xmo], [qmw, qsw, xmw] and [pom, postd, pw,
			// pmixm, pmixstd].
			double[][] MainOutput = MainFunction(inp, add_in);
			// pwm is pw, the water density at meter conditions. The fractions come from column 2
			// of rows 0 and 1.
			double pwm = MainOutput[2][2];
			double pom = MainOutput[2][0];
			double postd = MainOutput[2][1];
			double xmw = MainOutput[1][2];
			double xmo = MainOutput[0][2];
			double pmixm = MainOutput[2][3];
			double pmixstd = MainOutput[2][4];
			double qmo = MainOutput[0][0];
			// OW = 0 and MS = 0 select qmo.
			var QMO_SENS = CalculateSensitivity(inp, m_unc, PD_Div, add_in, 0, 0);
			// Fun_Comb_Unc combines m_unc, the divisors, the sensitivities, the base value and k.
			// InitOutputs binds its results [0], [1] and [2] as the expanded absolute, expanded
			// relative and standard absolute uncertainty.
			var QMOExpAbsUnc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, QMO_SENS, qmo, (double)kfactor.InputUnit);

			double qmw = MainOutput[1][0];
			// OW = 1 and MS = 0 select qmw.
			var QMW_SENS = CalculateSensitivity(inp, m_unc, PD_Div, add_in, 1, 0);
			var QMWExpAbsUnc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, QMW_SENS, qmw, (double)kfactor.InputUnit);

			double qsw = MainOutput[1][1];
			// OW = 1 and MS = 1 select qsw.
			var QSW_SENS = CalculateSensitivity(inp, m_unc, PD_Div, add_in, 1, 1);
			var QSWExpAbsUnc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, QSW_SENS, qsw, (double)kfactor.InputUnit);

			double qso = MainOutput[0][1];
			// OW = 0 and MS = 1 select qso. All four sweeps work on the same inp array, which each
			// sweep restores entry by entry before it returns.
			var QSO_SENS = CalculateSensitivity(inp, m_unc, PD_Div, add_in, 0, 1);
			var QSOExpAbsUnc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, QSO_SENS, qso, (double)kfactor.InputUnit);

			// Row order is relied on by InitIntermediates (row 10), InitOutputs (rows 0–3) and
			// UpdateInputTable (rows 4–9). Reordering here means updating all three.
			double[][] output = {
                 new double[]{ QMOExpAbsUnc[0], QMOExpAbsUnc[1], QMOExpAbsUnc[2], qmo },
                 new double[]{ QMWExpAbsUnc[0], QMWExpAbsUnc[1], QMWExpAbsUnc[2], qmw },
                 new double[]{ QSWExpAbsUnc[0], QSWExpAbsUnc[1], QSWExpAbsUnc[2], qsw },
                 new double[]{ QSOExpAbsUnc[0], QSOExpAbsUnc[1], QSOExpAbsUnc[2], qso },
                 m_unc,
                 PD_Div,
                 QMO_SENS,
                 QMW_SENS,
                 QSW_SENS,
                 QSO_SENS,
                 new double[]{ pwm, pmixm, pmixstd, pom, postd, xmw, xmo }
             };
			return output;
		}

		/// <summary>
		/// Evaluates the flow model for one input vector laid out like inp. The water density comes
		/// from B112.Comp_wat at meter conditions. The mixture standard and meter densities come
		/// from GetSubCalcOutputs, using the densitometer values from x. Oil density is then backed
		/// out of the mixture using the water cut. Only values taken from x respond to
		/// CalculateSensitivity; settings read by name deeper down stay fixed.
		/// </summary>
		private double[][] MainFunction(double[] x, double[] add_in)
		{
			// Inputs are unpacked by position. The order must match inp, m_unc and PD_Div in
			// BlockCalculations.
			double Inp__Pp = x[0];
			double Inp__Tp = x[1];
			double Inp__Pm = x[2];
			double Inp__Tm = x[3];
			double Inp__pm = x[4];
			double Inp__qm = x[5];
			double Inp__Xv = x[6];
			double wStdDen = x[7];
			// Oil and water correction multipliers, 1 at the base point. CalculateSensitivity
			// perturbs them like any other entry, which is how their model uncertainty reaches the
			// result.
			double Cplmo = x[8];
			double Ctlmo = x[9];
			double Cplmw = x[10];
			double Ctlmw = x[11];

			//Water density
			var WD = GetOptionGroup("WD").GetOption("PM").BoolValue ? 1 : 0;
			// Flags for the water-density call: WD is 1 when PM is selected, and waterChoice is 1
			// when AirSat is selected; otherwise each is 0.
			var waterChoice = GetOptionGroup("WC").GetOption("AirSat").BoolValue ? 1 : 0;
			// Water density at meter pressure and temperature. The water multipliers Cplmw and
			// Ctlmw enter the model only here, and only element 0 of the result is used.
			double pw = B112.Comp_wat(Inp__Pm, Inp__Tm, wStdDen, Ctlmw, Cplmw, WD, waterChoice)[0];

			//Mixture standard density
			double pmixstd = GetSubCalcOutputs(Inp__Pm, Inp__Tm, Inp__pm, Inp__Pp, Inp__Tp)[0];
			// Dividing by the two oil multipliers lets their perturbation move the mixture
			// standard density. At the base point the product is 1 and the division changes
			// nothing.
			pmixstd /= Cplmo * Ctlmo;

			//Mixture density at meter conditions
			double pmixm = GetSubCalcOutputs(Inp__Pm, Inp__Tm, Inp__pm, Inp__Pp, Inp__Tp, pmixstd)[1];
			// The standard density just found is passed as standardDensity, so this call converts
			// it to meter conditions, and only element 1 is read. Multiplying by the same product
			// carries the multipliers into pmixm as well.
			pmixm *= Cplmo * Ctlmo;

			//Oil density, oil standard density and mass fractions
			double pom = (pmixm - (pw * Inp__Xv)) / (1 - Inp__Xv);
			// The line above gives the oil density as pom = (pmixm − pw·Xv)/(1 − Xv), treating the
			// mixture as volume-weighted. For example, pmixm 916, pw 1000 and Xv 0.3 give (916 −
			// 300)/0.7 = 880. This needs Xv as a fraction below 1. Here pom is treated as a
			// reading at the current Pm and Tm and taken to standard density. Only element 0 is
			// read, and it is divided by the oil multipliers.
			double postd = GetSubCalcOutputs(null, null, pom, Inp__Pm, Inp__Tm)[0] / (Cplmo * Ctlmo);
			// Water mass fraction = water volume fraction × pw/pmixm. With the numbers above, (916
			// − 880)/(1000 − 880) = 0.3, which recovers Xv; times 1000/916 this gives xmw ≈
			// 0.3275. If pw equals pom the division is by zero.
			double xmw = ((pmixm - pom) / (pw - pom)) * (pw / pmixm);
			// In the example xmo ≈ 0.6725; the two fractions sum to 1 by construction.
			double xmo = 1 - xmw;

			//Mass and standard volume flow rates
			double qmo = Inp__qm * xmo;
			// The mixture mass flow splits by mass fraction. With qm 100000, qmo ≈ 67249 and qmw ≈
			// 32751, in the same unit as qm.
			double qmw = Inp__qm * xmw;
			// Each standard volume is mass divided by that phase's standard density: oil uses
			// postd, water uses x[7]. For example, 32751 / 999.102 ≈ 32.78.
			double qso = qmo / postd;
			double qsw = qmw / wStdDen;
			// Row 0 is oil and row 1 is water, with column 0 mass and column 1 standard volume,
			// which is the [OW][MS] indexing used by CalculateSensitivity. Row 2 holds the
			// densities.
			return new double[][] {
                new double[]{ qmo, qso, xmo },
                new double[]{ qmw, qsw, xmw },
                new double[]{ pom, postd, pw, pmixm, pmixstd }
            };
		}

		/// <summary>
		/// Returns the sensitivity of one MainFunction result to each input, by central difference
		/// with half-step m_unc[i]/PD_Div[i]. OW selects the oil (0) or water (1) row, and MS
		/// selects mass (0) or standard volume (1). Inputs are perturbed one at a time while the
		/// rest stay at base. MainFunction runs twice per input, 24 times for twelve inputs.
		/// </summary>
		private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in, int OW, int MS)
		{
			// factor_in and m_unc_in refer to the caller's arrays, not copies. Each perturbation
			// is therefore written into inp itself, and the reset at the end of the loop puts
			// every entry back before the next input and the next call.
			double[] factor_in = inp;
			double[] m_unc_in = m_unc;
			// tema holds the half-steps h, usum holds x − h, baseValue holds x + h, and dummy and
			// dummy_2 hold the result at x − h and at x + h.
			double[] tema = new double[inp.Length];
			double[] baseValue = new double[inp.Length];
			double[] usum = new double[inp.Length];
			double[] dummy = new double[inp.Length];
			double[] dummy_2 = new double[inp.Length];
			double[] output_sens = new double[inp.Length];
			for (var i = 0; i < inp.Length; i++)
			{

				// The half-step: for example, m_unc 0.001 with divisor 2 gives h = 0.0005.
				tema[i] = m_unc_in[i] / PD_Div[i];

				baseValue[i] = factor_in[i] + tema[i];

				usum[i] = factor_in[i] - tema[i];
				// Lower point: entry i becomes x − h while every other entry stays at its base
				// value.
				factor_in[i] = usum[i];
				// Picks the result by [OW][MS]. Any pair not matched by the first three tests,
				// including OW 1 with MS 0, falls through to [1][0].
				if (OW == 0 && MS == 0)
				{
					dummy[i] = MainFunction(factor_in, add_in)[0][0];
				}
				else if (OW == 0 && MS == 1)
				{
					dummy[i] = MainFunction(factor_in, add_in)[0][1];
				}
				else if (OW == 1 && MS == 1)
				{
					dummy[i] = MainFunction(factor_in, add_in)[1][1];
				}
				else
				{
					dummy[i] = MainFunction(factor_in, add_in)[1][0];
				}
				// Upper point: entry i becomes x + h.
				factor_in[i] = baseValue[i];
				if (OW == 0 && MS == 0)
				{
					dummy_2[i] = MainFunction(factor_in, add_in)[0][0];
				}
				else if (OW == 0 && MS == 1)
				{
					dummy_2[i] = MainFunction(factor_in, add_in)[0][1];
				}
				else if (OW == 1 && MS == 1)
				{
					dummy_2[i] = MainFunction(factor_in, add_in)[1][1];
				}
				else
				{
					dummy_2[i] = MainFunction(factor_in, add_in)[1][0];
				}

				output_sens[i] = 0;
				// A zero uncertainty gives a zero step, so the division is skipped and the
				// sensitivity stays 0.
				if (m_unc_in[i] != 0)
				{
					// For a water multiplier at 1 with h = 0.0005, the result is evaluated at
					// 0.9995 and at 1.0005, and the difference is divided by 0.001.
					output_sens[i] = (dummy_2[i] - dummy[i]) / (2 * tema[i]);
				}

				// (x + h) − h brings entry i back to its base value before the next index.
				factor_in[i] = factor_in[i] - tema[i];// reset variables
			}
			return output_sens;
		}

		/// <summary>
		/// Converts one density, given at a stated pressure and temperature, to standard density
		/// with the method chosen in "Calc". The vapour pressure is passed in rather than read from
		/// Pe. Each branch copies the relevant selections onto the shared sub-calculation, sets a
		/// standard-density solve, writes the four values and reads the standard-density output.
		/// </summary>
		private double StdDensityFromSubCalc(double pressure, double temperature, double vapourPressure, double density)
		{
			double output = 0.0;
			var ogCalc = GetOptionGroup("Calc");
			// At most one branch runs, tested in the order the Calc options were declared.
			if (ogCalc.GetOption("API2004").BoolValue)
			{
				//Select the appropriate oil/temp
				var opt = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				// The option is looked up by the selected id, so the same ids must exist in c251's
				// group. If no option is selected, FirstOrDefault returns null and opt.Id throws
				// NullReferenceException; the same holds for every lookup of this kind below.
				c251.GetOptionGroup("ComGroup").GetOption(opt.Id).Value = true;
				opt = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c251.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

				//Set the calculation to standard density from density
				c251.GetOptionGroup("Solve").GetOption("StdFromDen").Value = true;

				//Run it
				c251.AllInputsToSiUnit();
				// The values are written after AllInputsToSiUnit, and the output is read only
				// after all of them are set; every branch keeps this order.
				c251.GetInput("Pressure").Value = pressure;
				c251.GetInput("Temp").Value = temperature;
				c251.GetInput("Vapour").Value = vapourPressure;
				c251.GetInput("Density").Value = density;
				output = (double)c251.GetOutput("StdDensity").OutputUnit;
			}
			else if (ogCalc.GetOption("API1980").BoolValue)
			{
				//Select the appropriate oil/temp
				c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
				// Solve For is set to StdDen on every call, because GetSubCalcOutputs switches the
				// same object to Den for its second solve.
				c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
				var opt = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c023.GetOptionGroup("ProductGroup").GetOption(opt.Id).Value = true;
				opt = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c023.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

				//Set the rounding
				opt = GetOptionGroup("Precision").Options
					.Where(x => x.BoolValue == true).FirstOrDefault();
				// Precision ids are forwarded unchanged to c023, c012, c019 and c022.
				c023.GetOptionGroup("Precision").GetOption(opt.Id).Value = true;

				//Set if input should have the vapour pressure in the calc or not
				c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

				//Run it
				c023.AllInputsToSiUnit();
				c023.GetInput("Pressure").Value = pressure;
				c023.GetInput("T").Value = temperature;
				c023.GetInput("Equilibrium Pressure").Value = vapourPressure;
				c023.GetInput("Density").Value = density;
				// K0–K2 are passed on every API1980 call, whatever ProductGroup is selected.
				c023.GetInput("K0").Value = (double)GetInput("K0").InputUnit;
				c023.GetInput("K1").Value = (double)GetInput("K1").InputUnit;
				c023.GetInput("K2").Value = (double)GetInput("K2").InputUnit;
				output = (double)c023.GetOutput("Standard Density").OutputUnit;
			}
			else if (ogCalc.GetOption("Table24").BoolValue)
			{
				//Select the density input and the appropriate calc
				c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;
				// c303 also needs its density-input mode set to Density, alongside the solve mode.
				c303.GetOptionGroup("Solve").GetOption("StdDensity").Value = true;

				//Set the vapour pressure
				c303.GetOptionGroup("VapPress").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

				//Set the rounding
				if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
				{
					c303.GetOptionGroup("Rnd").GetOption("Full").Value = true;
				}
				else
				{
					c303.GetOptionGroup("Rnd").GetOption("Rounding").Value = true;
				}
				//Run it
				c303.AllInputsToSiUnit();
				// DummyEqPress is given the same fixed value on every call, independent of any
				// input; EqPress receives the caller's vapour pressure.
				c303.GetInput("DummyEqPress").Value = 101325;
				c303.GetInput("Pressure").Value = pressure;
				c303.GetInput("Temp").Value = temperature;
				c303.GetInput("EqPress").Value = vapourPressure;
				c303.GetInput("LineDen").Value = density;
				output = (double)c303.GetOutput("StdDensity").OutputUnit;
			}
			else if (ogCalc.GetOption("Table54API").BoolValue)
			{
				//Select the appropriate density range
				c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;

				//Select the appopriate calc
				c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

				//Set if input should have the vapour pressure in the calc or not
				c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

				//Set the rounding
				var opt = GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c012.GetOptionGroup("Precision").GetOption(opt.Id).Value = true;

				//Run it
				c012.AllInputsToSiUnit();
				c012.GetInput("Pressure").Value = pressure;
				c012.GetInput("T").Value = temperature;
				c012.GetInput("Equilibrium Pressure").Value = vapourPressure;
				c012.GetInput("Density").Value = density;
				output = (double)c012.GetOutput("Standard Density").OutputUnit;
			}
			else if (ogCalc.GetOption("Table54IP").BoolValue)
			{
				//Select the appopriate calc
				c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

				//Set if input should have the vapour pressure in the calc or not
				c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

				//Set the rounding
				var opt = GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c019.GetOptionGroup("Precision").GetOption(opt.Id).Value = true;

				//Run it
				c019.AllInputsToSiUnit();
				c019.GetInput("Pressure").Value = pressure;
				c019.GetInput("T").Value = temperature;
				c019.GetInput("Equilibrium Pressure").Value = vapourPressure;
				c019.GetInput("Density").Value = density;
				output = (double)c019.GetOutput("Standard Density").OutputUnit;
			}
			else if (ogCalc.GetOption("IP").BoolValue)
			{
				//Select the appopriate calc
				c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

				//Set if input should have the vapour pressure in the calc or not
				c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

				//Set the rounding
				var opt = GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c022.GetOptionGroup("Precision").GetOption(opt.Id).Value = true;

				//Select the appropriate oil/temp
				opt = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c022.GetOptionGroup("ProductGroup").GetOption(opt.Id).Value = true;
				opt = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c022.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

				//Run it
				c022.AllInputsToSiUnit();
				c022.GetInput("Pressure").Value = pressure;
				c022.GetInput("T").Value = temperature;
				c022.GetInput("Equilibrium Pressure").Value = vapourPressure;
				c022.GetInput("Density").Value = density;
				c022.GetInput("K0").Value = (double)GetInput("K0").InputUnit;
				c022.GetInput("K1").Value = (double)GetInput("K1").InputUnit;
				c022.GetInput("K2").Value = (double)GetInput("K2").InputUnit;
				output = (double)c022.GetOutput("Standard Density").OutputUnit;
			}
			else if (ogCalc.GetOption("TP25").BoolValue)
			{
				//Select the appropriate set of solution variables
				c295.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;

				//Select the desired vapour pressure
				var opt = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				// The selected VapPress2 id is forwarded to c295's VapPress group; the TP27 branch
				// below does the same for c296.
				c295.GetOptionGroup("VapPress").GetOption(opt.Id).Value = true;

				//Select a temperature
				opt = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c295.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

				//Set the precision
				if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
				{
					// Full maps to FullPrec; any other selection maps to FullRound.
					c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
				}
				else
				{
					c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
				}

				//Run it
				c295.AllInputsToSiUnit();
				c295.GetInput("Pressure").Value = pressure;
				c295.GetInput("Temp").Value = temperature;
				c295.GetInput("VapPress").Value = vapourPressure;
				c295.GetInput("Density").Value = density;
				output = (double)c295.GetOutput("StdDensity").OutputUnit;
			}
			else if (ogCalc.GetOption("TP27").BoolValue)
			{
				//Select the appropriate set of solution variables
				c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;

				//Select the desired vapour pressure
				var opt = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c296.GetOptionGroup("VapPress").GetOption(opt.Id).Value = true;

				//Select a temperature
				opt = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c296.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

				//Set the precision
				if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
				{
					c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
				}
				else
				{
					c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
				}

				//Run it
				c296.AllInputsToSiUnit();
				c296.GetInput("Pressure").Value = pressure;
				c296.GetInput("Temp").Value = temperature;
				c296.GetInput("VapPress").Value = vapourPressure;
				c296.GetInput("Density").Value = density;
				output = (double)c296.GetOutput("StdDensity").OutputUnit;
			}
			// Returns 0.0 if no Calc option was true.
			return output;
		}

		/// <summary>
		/// Calculate the standard density and line density with the selected reference calculation.
		/// </summary>
		/// <param name="linePressure">Line pressure, if null, uses the Pm input</param>
		/// <param name="lineTemperature">Line temperature, if null, uses the Tm input</param>
		/// <param name="measuredDensity">Measured density, if null, uses the pd input</param>
		/// <param name="densPressure">Densitometer pressure, if null, uses the Pd input</param>
		/// <param name="densTemp">Densitometer temperature, if null, uses the Td input</param>
		/// <param name="standardDensity">Standard density, if null, calculated as normal</param>
		/// <returns>
		/// double[2]: [0]=Standard Density, [1]=Line density
		/// </returns>
		private double[] GetSubCalcOutputs(object linePressure = null, object lineTemperature = null, object measuredDensity = null, object densPressure = null, object densTemp = null, object standardDensity = null)
		{
			// Runs the selected method as up to two solves on one shared object. Except for
			// API2004, it first takes the densitometer reading to standard density. It then takes
			// standardDensity, or that result when standardDensity is null, to line density.
			// API2004 makes a single solve, and a supplied standard density leaves element 0 at
			// 0.0. Every non-null argument must be a boxed double, or the (double) cast throws
			// InvalidCastException.
			double stdDen = 0.0;
			double linDen = 0.0;
			var ogCalc = GetOptionGroup("Calc");
			// Pe is read by name in every branch, so CalculateSensitivity never perturbs it.
			if (ogCalc.GetOption("API2004").BoolValue)
			{
				//Select the appropriate oil/temp
				var opt = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c251.GetOptionGroup("ComGroup").GetOption(opt.Id).Value = true;
				opt = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c251.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

				//Run it
				c251.AllInputsToSiUnit();
				// A supplied standard density switches c251 to DenFromStd and only line density is
				// produced. That is enough for MainFunction's second call, which reads only
				// element 1.
				if (standardDensity != null)
				{
					//Set the calculation to density from standard density
					c251.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
					c251.GetInput("StdDensity").Value = (double)standardDensity;
					// Null line conditions fall back to the stored Pm and Tm inputs rather than to
					// any perturbed value.
					c251.GetInput("Pressure").Value = (linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit);
					c251.GetInput("Temp").Value = (lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit);
					c251.GetInput("Vapour").Value = (double)GetInput("Pe").InputUnit;
					linDen = (double)c251.GetOutput("Density").OutputUnit;
				}
				else
				{
					//Set the calculation to density from alternate density
					c251.GetOptionGroup("Solve").GetOption("DenFromAltDen").Value = true;
					// Without a standard density, c251 solves from the alternate density. The
					// densitometer conditions and density default to the Pd, Td and pd inputs when
					// null.
					c251.GetInput("AltPressure").Value = (densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit);
					c251.GetInput("AltTemp").Value = (densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit);
					c251.GetInput("AltDensity").Value = (measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit);
					c251.GetInput("Pressure").Value = (linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit);
					c251.GetInput("Temp").Value = (lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit);
					c251.GetInput("Vapour").Value = (double)GetInput("Pe").InputUnit;
					// Thermal is written only in this solve mode.
					c251.GetInput("Thermal").Value = (double)GetInput("Thermal").InputUnit;

					// Here the standard density is read from c251's StdDen intermediate, not from
					// an output.
					stdDen = (double)c251.GetIntermediate("StdDen").OutputUnit;
					linDen = (double)c251.GetOutput("Density").OutputUnit;
				}
			}
			else if (ogCalc.GetOption("API1980").BoolValue)
			{
				//Select the appropriate oil/temp
				c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
				// First solve: standard density from the densitometer reading.
				c023.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;
				var opt = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c023.GetOptionGroup("ProductGroup").GetOption(opt.Id).Value = true;
				opt = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c023.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

				//Set the rounding
				opt = GetOptionGroup("Precision").Options
					.Where(x => x.BoolValue == true).FirstOrDefault();
				c023.GetOptionGroup("Precision").GetOption(opt.Id).Value = true;

				//Set if input should have the vapour pressure in the calc or not
				c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

				//Run it
				c023.AllInputsToSiUnit();
				// Pressure and T first receive the densitometer conditions; the second solve
				// overwrites them with line conditions.
				c023.GetInput("Pressure").Value = (densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit);
				c023.GetInput("T").Value = (densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit);
				c023.GetInput("Density").Value = (measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit);
				c023.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
				c023.GetInput("K0").Value = (double)GetInput("K0").InputUnit;
				c023.GetInput("K1").Value = (double)GetInput("K1").InputUnit;
				c023.GetInput("K2").Value = (double)GetInput("K2").InputUnit;
				// Read before Solve For is switched, so this captures the standard density from
				// the first solve.
				stdDen = (double)c023.GetOutput("Standard Density").OutputUnit;

				// Second solve on the same object. Density, Equilibrium Pressure and K0–K2 are not
				// written again.
				c023.GetOptionGroup("Solve For").GetOption("Den").Value = true;
				// A supplied standard density replaces the one just computed. MainFunction
				// supplies it when taking the mixture standard density back to meter conditions.
				c023.GetInput("Standard Density").Value = (standardDensity != null ? (double)standardDensity : stdDen);
				c023.GetInput("Pressure").Value = (linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit);
				c023.GetInput("T").Value = (lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit);
				linDen = (double)c023.GetOutput("Density").OutputUnit;
			}
			else if (ogCalc.GetOption("Table24").BoolValue)
			{
				//Select the density input and the appropriate calc
				c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;
				// Table24 uses c303's own names: Solve StdDensity, then Density, with the rounding
				// set in "Rnd".
				c303.GetOptionGroup("Solve").GetOption("StdDensity").Value = true;

				//Set the vapour pressure
				c303.GetOptionGroup("VapPress").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

				//Set the rounding
				if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
				{
					c303.GetOptionGroup("Rnd").GetOption("Full").Value = true;
				}
				else
				{
					c303.GetOptionGroup("Rnd").GetOption("Rounding").Value = true;
				}
				//Run it
				c303.AllInputsToSiUnit();
				// Written before each solve, regardless of inputs.
				c303.GetInput("DummyEqPress").Value = 101325;
				c303.GetInput("Temp").Value = (densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit);
				c303.GetInput("Pressure").Value = (densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit);
				c303.GetInput("LineDen").Value = (measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit);
				c303.GetInput("EqPress").Value = (double)GetInput("Pe").InputUnit;
				stdDen = (double)c303.GetOutput("StdDensity").OutputUnit;

				// c303's second solve takes its standard density through the input named StdDen.
				c303.GetOptionGroup("Solve").GetOption("Density").Value = true;
				c303.GetInput("Temp").Value = (lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit);
				c303.GetInput("Pressure").Value = (linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit);
				c303.GetInput("StdDen").Value = (standardDensity != null ? (double)standardDensity : stdDen);
				linDen = (double)c303.GetOutput("Density").OutputUnit;
			}
			else if (ogCalc.GetOption("Table54API").BoolValue)
			{
				//Select the appropriate density range
				c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;

				//Select the appopriate calc
				c012.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

				//Set if input should have the vapour pressure in the calc or not
				c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

				//Set the rounding
				var opt = GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c012.GetOptionGroup("Precision").GetOption(opt.Id).Value = true;

				//Run it
				c012.AllInputsToSiUnit();
				c012.GetInput("Pressure").Value = (densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit);
				c012.GetInput("T").Value = (densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit);
				c012.GetInput("Density").Value = (measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit);
				c012.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
				stdDen = (double)c012.GetOutput("Standard Density").OutputUnit;

				// Same two-step pattern as API1980, on c012 and without K0–K2.
				c012.GetOptionGroup("Solve For").GetOption("Den").Value = true;
				c012.GetInput("Standard Density").Value = (standardDensity != null ? (double)standardDensity : stdDen);
				c012.GetInput("Pressure").Value = (linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit);
				c012.GetInput("T").Value = (lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit);
				linDen = (double)c012.GetOutput("Density").OutputUnit;
			}
			else if (ogCalc.GetOption("Table54IP").BoolValue)
			{
				//Select the appopriate calc
				c019.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

				//Set if input should have the vapour pressure in the calc or not
				c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

				//Set the rounding
				var opt = GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c019.GetOptionGroup("Precision").GetOption(opt.Id).Value = true;

				//Run it
				c019.AllInputsToSiUnit();
				c019.GetInput("Pressure").Value = (densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit);
				c019.GetInput("T").Value = (densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit);
				c019.GetInput("Density").Value = (measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit);
				c019.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
				stdDen = (double)c019.GetOutput("Standard Density").OutputUnit;

				// Same two-step pattern on c019.
				c019.GetOptionGroup("Solve For").GetOption("Den").Value = true;
				c019.GetInput("Standard Density").Value = (standardDensity != null ? (double)standardDensity : stdDen);
				c019.GetInput("Pressure").Value = (linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit);
				c019.GetInput("T").Value = (lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit);
				linDen = (double)c019.GetOutput("Density").OutputUnit;
			}
			else if (ogCalc.GetOption("IP").BoolValue)
			{
				//Select the appopriate calc
				c022.GetOptionGroup("Solve For").GetOption("StdDen").Value = true;

				//Set if input should have the vapour pressure in the calc or not
				c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

				//Set the rounding
				var opt = GetOptionGroup("Precision").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				// IP also forwards ProductGroup, StdTemp and K0–K2, as API1980 does.
				c022.GetOptionGroup("Precision").GetOption(opt.Id).Value = true;

				//Select the appropriate oil/temp
				opt = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c022.GetOptionGroup("ProductGroup").GetOption(opt.Id).Value = true;
				opt = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c022.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

				//Run it
				c022.AllInputsToSiUnit();
				c022.GetInput("Pressure").Value = (densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit);
				c022.GetInput("T").Value = (densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit);
				c022.GetInput("Density").Value = (measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit);
				c022.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
				c022.GetInput("K0").Value = (double)GetInput("K0").InputUnit;
				c022.GetInput("K1").Value = (double)GetInput("K1").InputUnit;
				c022.GetInput("K2").Value = (double)GetInput("K2").InputUnit;
				stdDen = (double)c022.GetOutput("Standard Density").OutputUnit;

				// Second solve on c022, mirroring the table branches.
				c022.GetOptionGroup("Solve For").GetOption("Den").Value = true;
				c022.GetInput("Standard Density").Value = (standardDensity != null ? (double)standardDensity : stdDen);
				c022.GetInput("Pressure").Value = (linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit);
				c022.GetInput("T").Value = (lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit);
				linDen = (double)c022.GetOutput("Density").OutputUnit;
			}
			else if (ogCalc.GetOption("TP25").BoolValue)
			{
				//Select the appropriate set of solution variables
				c295.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
				// TP25 forwards VapPress2 and StdTemp2 by id to c295.
				var opt = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c295.GetOptionGroup("VapPress").GetOption(opt.Id).Value = true;
				opt = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c295.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

				//Set the precision
				if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
				{
					c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
				}
				else
				{
					c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
				}

				//Run it
				c295.AllInputsToSiUnit();
				c295.GetInput("Temp").Value = (densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit);
				c295.GetInput("Pressure").Value = (densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit);
				c295.GetInput("Density").Value = (measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit);
				c295.GetInput("VapPress").Value = (double)GetInput("Pe").InputUnit;
				stdDen = (double)c295.GetOutput("StdDensity").OutputUnit;

				// Second solve: SolveFor switches to Density, and the standard density goes in
				// through DensityCon.
				c295.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
				c295.GetInput("DensityCon").Value = (standardDensity != null ? (double)standardDensity : stdDen);
				c295.GetInput("Temp").Value = (lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit);
				c295.GetInput("Pressure").Value = (linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit);
				linDen = (double)c295.GetOutput("Density").OutputUnit;
			}
			else if (ogCalc.GetOption("TP27").BoolValue)
			{
				//Select the appropriate set of solution variables
				c296.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;
				// TP27 repeats the TP25 steps on c296.
				var opt = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c296.GetOptionGroup("VapPress").GetOption(opt.Id).Value = true;
				opt = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue == true).FirstOrDefault();
				c296.GetOptionGroup("StdTemp").GetOption(opt.Id).Value = true;

				//Set the precision
				if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
				{
					c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
				}
				else
				{
					c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
				}

				//Run it
				c296.AllInputsToSiUnit();
				c296.GetInput("Temp").Value = (densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit);
				c296.GetInput("Pressure").Value = (densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit);
				c296.GetInput("Density").Value = (measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit);
				c296.GetInput("VapPress").Value = (double)GetInput("Pe").InputUnit;
				stdDen = (double)c296.GetOutput("StdDensity").OutputUnit;

				c296.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
				c296.GetInput("DensityCon").Value = (standardDensity != null ? (double)standardDensity : stdDen);
				c296.GetInput("Temp").Value = (lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit);
				c296.GetInput("Pressure").Value = (linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit);
				linDen = (double)c296.GetOutput("Density").OutputUnit;
			}
			// [0] is the standard density, 0.0 when not computed; [1] is the line density. Both
			// are 0.0 if no Calc option is true.
			return new double[] { stdDen, linDen };
		}
		#endregion

		#region Tables Update

		/// <summary>
		/// Builds four uncertainty budget tables from one BlockCalculations run, one table per
		/// flow. Each table has a row for each of the twelve inputs and ends with the
		/// root-sum-square of the contributions. The cells are filled by index. The rows are
		/// written out in full four times, with only the sensitivity source changing.
		/// </summary>
		private void UpdateInputTable()
		{
			// Despite their names, these four tables hold the budgets for net oil mass, water
			// mass, net oil standard volume and water standard volume, in that order.
			var m_InTemp = CommonFunctions.CreateInputTableAndColumns();
			var uncTemperature = CommonFunctions.CreateInputTableAndColumns();
			var uncPressure = CommonFunctions.CreateInputTableAndColumns();
			var uncStdWater = CommonFunctions.CreateInputTableAndColumns();

			// A full recomputation at the current inputs.
			var vals = BlockCalculations();

			double sumPressure = 0;
			// meas is row 4, the entered uncertainties (m_unc), not the measured values. uncert is
			// row 5, the divisors.
			var meas = vals[4];
			var uncert = vals[5];
			// expand, sens, add_sens and add_unc are rows 6 (qmo), 7 (qmw), 8 (qsw) and 9 (qso).
			// Each table below uses the row that matches its flow.
			var expand = vals[6];
			var sens = vals[7];
			var add_unc = vals[9];
			var add_sens = vals[8];
			#region Mass flow rate (Net Oil)
			// The label is the name of the enum member with value 0, whatever unit the user has
			// picked for that input.
			string units = Enum.GetName(typeof(PressureUUnits), 0);

			var dr = m_InTemp.NewRow();
			dr[0] = "Pd";
			dr[1] = "Densitometer pressure";
			// Cell 2 is the entered uncertainty with its label, and cell 4 is its divisor.
			dr[2] = meas[0] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[0];
			// Standard uncertainty u = value / divisor; for example, an entry of 0.04 with divisor
			// 2 gives 0.02.
			dr[5] = (meas[0] / uncert[0]) + " " + units;
			dr[6] = expand[0];
			// Contribution ci·ui. For example, u = 0.02 and a sensitivity of 15 give 0.3.
			dr[7] = (meas[0] / uncert[0] * expand[0]);
			// Squares accumulate across every row of the table, not only the pressure rows. The
			// variable is reset before each table.
			sumPressure += (Math.Pow(meas[0] / uncert[0] * expand[0], 2));
			m_InTemp.Rows.Add(dr);

			units = Enum.GetName(typeof(TemperatureUnits), 0);
			dr = m_InTemp.NewRow();
			dr[0] = "Td";
			dr[1] = "Densitometer temperature";
			dr[2] = meas[1] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[1];
			dr[5] = (meas[1] / uncert[1]) + " " + units;
			dr[6] = expand[1];
			dr[7] = (meas[1] / uncert[1] * expand[1]);
			sumPressure += (Math.Pow(meas[1] / uncert[1] * expand[1], 2));
			m_InTemp.Rows.Add(dr);

			units = Enum.GetName(typeof(PressureUUnits), 0);
			dr = m_InTemp.NewRow();
			dr[0] = "Pm";
			dr[1] = "Meter pressure";
			dr[2] = meas[2] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[2];
			dr[5] = (meas[2] / uncert[2]) + " " + units;
			dr[6] = expand[2];
			dr[7] = (meas[2] / uncert[2] * expand[2]);
			sumPressure += (Math.Pow(meas[2] / uncert[2] * expand[2], 2));
			m_InTemp.Rows.Add(dr);

			units = Enum.GetName(typeof(TemperatureUnits), 0);
			dr = m_InTemp.NewRow();
			dr[0] = "Tm";
			dr[1] = "Meter temperature";
			dr[2] = meas[3] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[3];
			dr[5] = (meas[3] / uncert[3]) + " " + units;
			dr[6] = expand[3];
			dr[7] = (meas[3] / uncert[3] * expand[3]);
			sumPressure += (Math.Pow(meas[3] / uncert[3] * expand[3], 2));
			m_InTemp.Rows.Add(dr);

			units = Enum.GetName(typeof(DensityUnits), 0);
			dr = m_InTemp.NewRow();
			dr[0] = "P,mix,m";
			dr[1] = "Coriolis meter mixture density";
			dr[2] = meas[4] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[4];
			dr[5] = (meas[4] / uncert[4]) + " " + units;
			dr[6] = expand[4];
			dr[7] = (meas[4] / uncert[4] * expand[4]);
			sumPressure += (Math.Pow(meas[4] / uncert[4] * expand[4], 2));
			m_InTemp.Rows.Add(dr);

			units = Enum.GetName(typeof(MassPerTimeUnits), 0);
			dr = m_InTemp.NewRow();
			dr[0] = "Qm,mix,m";
			dr[1] = "Coriolis meter mass flowrate";
			dr[2] = meas[5] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[5];
			dr[5] = (meas[5] / uncert[5]) + " " + units;
			dr[6] = expand[5];
			dr[7] = (meas[5] / uncert[5] * expand[5]);
			sumPressure += (Math.Pow(meas[5] / uncert[5] * expand[5], 2));
			m_InTemp.Rows.Add(dr);

			dr = m_InTemp.NewRow();
			dr[0] = "WCmeas";
			dr[1] = "Measured water cut";
			// The water cut row and the four correction rows carry no unit label.
			dr[2] = meas[6];
			dr[3] = "Normal";
			dr[4] = uncert[6];
			dr[5] = meas[6] / uncert[6];
			dr[6] = expand[6];
			dr[7] = (meas[6] / uncert[6] * expand[6]);
			sumPressure += (Math.Pow(meas[6] / uncert[6] * expand[6], 2));
			m_InTemp.Rows.Add(dr);

			units = Enum.GetName(typeof(StandardDensityUnits), 0);
			dr = m_InTemp.NewRow();
			dr[0] = "Pw,std";
			dr[1] = "Water standard density";
			dr[2] = meas[7] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[7];
			dr[5] = (meas[7] / uncert[7]) + " " + units;
			dr[6] = expand[7];
			dr[7] = (meas[7] / uncert[7] * expand[7]);
			sumPressure += (Math.Pow(meas[7] / uncert[7] * expand[7], 2));
			m_InTemp.Rows.Add(dr);

			dr = m_InTemp.NewRow();
			dr[0] = "Cplm,o";
			dr[1] = "Cplm,o model uncertainty";
			dr[2] = meas[8];
			dr[3] = "Normal";
			dr[4] = uncert[8];
			dr[5] = meas[8] / uncert[8];
			dr[6] = expand[8];
			dr[7] = (meas[8] / uncert[8] * expand[8]);
			sumPressure += (Math.Pow(meas[8] / uncert[8] * expand[8], 2));
			m_InTemp.Rows.Add(dr);

			dr = m_InTemp.NewRow();
			dr[0] = "Ctlm,o";
			dr[1] = "Ctlm,o model uncertainty";
			dr[2] = meas[9];
			dr[3] = "Normal";
			dr[4] = uncert[9];
			dr[5] = (meas[9] / uncert[9]);
			dr[6] = expand[9];
			dr[7] = (meas[9] / uncert[9] * expand[9]);
			sumPressure += (Math.Pow(meas[9] / uncert[9] * expand[9], 2));
			m_InTemp.Rows.Add(dr);

			dr = m_InTemp.NewRow();
			dr[0] = "Cplm,w";
			dr[1] = "Cplm,w model uncertainty";
			dr[2] = meas[10];
			dr[3] = "Normal";
			dr[4] = uncert[10];
			dr[5] = (meas[10] / uncert[10]);
			dr[6] = expand[10];
			dr[7] = (meas[10] / uncert[10] * expand[10]);
			sumPressure += (Math.Pow(meas[10] / uncert[10] * expand[10], 2));
			m_InTemp.Rows.Add(dr);

			dr = m_InTemp.NewRow();
			dr[0] = "Ctlm,w";
			dr[1] = "Ctlm,w model uncertainty";
			dr[2] = meas[11];
			dr[3] = "Normal";
			dr[4] = uncert[11];
			dr[5] = (meas[11] / uncert[11]);
			dr[6] = expand[11];
			dr[7] = (meas[11] / uncert[11] * expand[11]);
			sumPressure += (Math.Pow(meas[11] / uncert[11] * expand[11], 2));
			m_InTemp.Rows.Add(dr);

			// A blank row, then the total. For example, contributions 0.3 and 0.4 give √(0.09 +
			// 0.16) = 0.5.
			dr = m_InTemp.NewRow();
			m_InTemp.Rows.Add(dr);
			dr = m_InTemp.NewRow();
			dr[6] = "√Σ(ci·ui)²";
			dr[7] = (Math.Sqrt(sumPressure));
			m_InTemp.Rows.Add(dr);
			#endregion

			// Reset so that the water table's total does not include the oil terms.
			sumPressure = 0;
			#region Mass flow rate (Water)
			units = Enum.GetName(typeof(PressureUUnits), 0);
			dr = uncTemperature.NewRow();
			dr[0] = "Pd";
			dr[1] = "Densitometer pressure";
			dr[2] = meas[0] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[0];
			dr[5] = (meas[0] / uncert[0]) + " " + units;
			// The water mass table takes its sensitivities from row 7 (QMW_SENS).
			dr[6] = sens[0];
			dr[7] = (meas[0] / uncert[0] * sens[0]);
			sumPressure += (Math.Pow(meas[0] / uncert[0] * sens[0], 2));
			uncTemperature.Rows.Add(dr);

			units = Enum.GetName(typeof(TemperatureUnits), 0);
			dr = uncTemperature.NewRow();
			dr[0] = "Td";
			dr[1] = "Densitometer temperature";
			dr[2] = meas[1] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[1];
			dr[5] = (meas[1] / uncert[1]) + " " + units;
			dr[6] = sens[1];
			dr[7] = (meas[1] / uncert[1] * sens[1]);
			sumPressure += (Math.Pow(meas[1] / uncert[1] * sens[1], 2));
			uncTemperature.Rows.Add(dr);

			units = Enum.GetName(typeof(PressureUUnits), 0);
			dr = uncTemperature.NewRow();
			dr[0] = "Pm";
			dr[1] = "Meter pressure";
			dr[2] = meas[2] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[2];
			dr[5] = (meas[2] / uncert[2]) + " " + units;
			dr[6] = sens[2];
			dr[7] = (meas[2] / uncert[2] * sens[2]);
			sumPressure += (Math.Pow(meas[2] / uncert[2] * sens[2], 2));
			uncTemperature.Rows.Add(dr);

			units = Enum.GetName(typeof(TemperatureUnits), 0);
			dr = uncTemperature.NewRow();
			dr[0] = "Tm";
			dr[1] = "Meter temperature";
			dr[2] = meas[3] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[3];
			dr[5] = (meas[3] / uncert[3]) + " " + units;
			dr[6] = sens[3];
			dr[7] = (meas[3] / uncert[3] * sens[3]);
			sumPressure += (Math.Pow(meas[3] / uncert[3] * sens[3], 2));
			uncTemperature.Rows.Add(dr);

			units = Enum.GetName(typeof(DensityUnits), 0);
			dr = uncTemperature.NewRow();
			dr[0] = "P,mix,m";
			dr[1] = "Coriolis meter mixture density";
			dr[2] = meas[4] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[4];
			dr[5] = (meas[4] / uncert[4]) + " " + units;
			dr[6] = sens[4];
			dr[7] = (meas[4] / uncert[4] * sens[4]);
			sumPressure += (Math.Pow(meas[4] / uncert[4] * sens[4], 2));
			uncTemperature.Rows.Add(dr);

			units = Enum.GetName(typeof(MassPerTimeUnits), 0);
			dr = uncTemperature.NewRow();
			dr[0] = "Qm,mix,m";
			dr[1] = "Coriolis meter mass flowrate";
			dr[2] = meas[5] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[5];
			dr[5] = (meas[5] / uncert[5]) + " " + units;
			dr[6] = sens[5];
			dr[7] = (meas[5] / uncert[5] * sens[5]);
			sumPressure += (Math.Pow(meas[5] / uncert[5] * sens[5], 2));
			uncTemperature.Rows.Add(dr);

			dr = uncTemperature.NewRow();
			dr[0] = "WCmeas";
			dr[1] = "Measured water cut";
			dr[2] = meas[6];
			dr[3] = "Normal";
			dr[4] = uncert[6];
			dr[5] = meas[6] / uncert[6];
			dr[6] = sens[6];
			dr[7] = (meas[6] / uncert[6] * sens[6]);
			sumPressure += (Math.Pow(meas[6] / uncert[6] * sens[6], 2));
			uncTemperature.Rows.Add(dr);

			units = Enum.GetName(typeof(StandardDensityUnits), 0);
			dr = uncTemperature.NewRow();
			dr[0] = "Pw,std";
			dr[1] = "Water standard density";
			dr[2] = meas[7] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[7];
			dr[5] = (meas[7] / uncert[7]) + " " + units;
			dr[6] = sens[7];
			dr[7] = (meas[7] / uncert[7] * sens[7]);
			sumPressure += (Math.Pow(meas[7] / uncert[7] * sens[7], 2));
			uncTemperature.Rows.Add(dr);

			dr = uncTemperature.NewRow();
			dr[0] = "Cplm,o";
			dr[1] = "Cplm,o model uncertainty";
			dr[2] = meas[8];
			dr[3] = "Normal";
			dr[4] = uncert[8];
			dr[5] = meas[8] / uncert[8];
			dr[6] = sens[8];
			dr[7] = (meas[8] / uncert[8] * sens[8]);
			sumPressure += (Math.Pow(meas[8] / uncert[8] * sens[8], 2));
			uncTemperature.Rows.Add(dr);

			dr = uncTemperature.NewRow();
			dr[0] = "Ctlm,o";
			dr[1] = "Ctlm,o model uncertainty";
			dr[2] = meas[9];
			dr[3] = "Normal";
			dr[4] = uncert[9];
			dr[5] = (meas[9] / uncert[9]);
			dr[6] = sens[9];
			dr[7] = (meas[9] / uncert[9] * sens[9]);
			sumPressure += (Math.Pow(meas[9] / uncert[9] * sens[9], 2));
			uncTemperature.Rows.Add(dr);

			dr = uncTemperature.NewRow();
			dr[0] = "Cplm,w";
			dr[1] = "Cplm,w model uncertainty";
			dr[2] = meas[10];
			dr[3] = "Normal";
			dr[4] = uncert[10];
			dr[5] = (meas[10] / uncert[10]);
			dr[6] = sens[10];
			dr[7] = (meas[10] / uncert[10] * sens[10]);
			sumPressure += (Math.Pow(meas[10] / uncert[10] * sens[10], 2));
			uncTemperature.Rows.Add(dr);

			dr = uncTemperature.NewRow();
			dr[0] = "Ctlm,w";
			dr[1] = "Ctlm,w model uncertainty";
			dr[2] = meas[11];
			dr[3] = "Normal";
			dr[4] = uncert[11];
			dr[5] = (meas[11] / uncert[11]);
			dr[6] = sens[11];
			dr[7] = (meas[11] / uncert[11] * sens[11]);
			sumPressure += (Math.Pow(meas[11] / uncert[11] * sens[11], 2));
			uncTemperature.Rows.Add(dr);

			dr = uncTemperature.NewRow();
			uncTemperature.Rows.Add(dr);
			dr = uncTemperature.NewRow();
			dr[6] = "√Σ(ci·ui)²";
			dr[7] = (Math.Sqrt(sumPressure));
			uncTemperature.Rows.Add(dr);
			#endregion

			sumPressure = 0;
			#region Standard volume flow rate (Net Oil)
			units = Enum.GetName(typeof(PressureUUnits), 0);
			dr = uncPressure.NewRow();
			dr[0] = "Pd";
			dr[1] = "Densitometer pressure";
			dr[2] = meas[0] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[0];
			dr[5] = (meas[0] / uncert[0]) + " " + units;
			// The net oil standard-volume table uses row 9 (QSO_SENS).
			dr[6] = add_unc[0];
			dr[7] = (meas[0] / uncert[0] * add_unc[0]);

			sumPressure += (Math.Pow((meas[0] / uncert[0] * add_unc[0]), 2));
			uncPressure.Rows.Add(dr);

			units = Enum.GetName(typeof(TemperatureUnits), 0);
			dr = uncPressure.NewRow();
			dr[0] = "Td";
			dr[1] = "Densitometer temperature";
			dr[2] = meas[1] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[1];
			dr[5] = (meas[1] / uncert[1]) + " " + units;
			dr[6] = add_unc[1];
			dr[7] = (meas[1] / uncert[1] * add_unc[1]);
			sumPressure += (Math.Pow((meas[1] / uncert[1] * add_unc[1]), 2));
			uncPressure.Rows.Add(dr);

			units = Enum.GetName(typeof(PressureUUnits), 0);
			dr = uncPressure.NewRow();
			dr[0] = "Pm";
			dr[1] = "Meter pressure";
			dr[2] = meas[2] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[2];
			dr[5] = (meas[2] / uncert[2]) + " " + units;
			dr[6] = add_unc[2];
			dr[7] = (meas[2] / uncert[2] * add_unc[2]);
			sumPressure += (Math.Pow((meas[2] / uncert[2] * add_unc[2]), 2));
			uncPressure.Rows.Add(dr);

			units = Enum.GetName(typeof(TemperatureUnits), 0);
			dr = uncPressure.NewRow();
			dr[0] = "Tm";
			dr[1] = "Meter temperature";
			dr[2] = meas[3] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[3];
			dr[5] = (meas[3] / uncert[3]) + " " + units;
			dr[6] = add_unc[3];
			dr[7] = (meas[3] / uncert[3] * add_unc[3]);
			sumPressure += (Math.Pow((meas[3] / uncert[3] * add_unc[3]), 2));
			uncPressure.Rows.Add(dr);

			units = Enum.GetName(typeof(DensityUnits), 0);
			dr = uncPressure.NewRow();
			dr[0] = "P,mix,m";
			dr[1] = "Coriolis meter mixture density";
			dr[2] = meas[4] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[4];
			dr[5] = (meas[4] / uncert[4]) + " " + units;
			dr[6] = add_unc[4];
			dr[7] = (meas[4] / uncert[4] * add_unc[4]);
			sumPressure += (Math.Pow((meas[4] / uncert[4] * add_unc[4]), 2));
			uncPressure.Rows.Add(dr);

			units = Enum.GetName(typeof(MassPerTimeUnits), 0);
			dr = uncPressure.NewRow();
			dr[0] = "Qm,mix,m";
			dr[1] = "Coriolis meter mass flowrate";
			dr[2] = meas[5] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[5];
			dr[5] = (meas[5] / uncert[5]) + " " + units;
			dr[6] = add_unc[5];
			dr[7] = (meas[5] / uncert[5] * add_unc[5]);
			sumPressure += (Math.Pow((meas[5] / uncert[5] * add_unc[5]), 2));
			uncPressure.Rows.Add(dr);

			dr = uncPressure.NewRow();
			dr[0] = "WCmeas";
			dr[1] = "Measured water cut";
			dr[2] = meas[6];
			dr[3] = "Normal";
			dr[4] = uncert[6];
			dr[5] = meas[6] / uncert[6];
			dr[6] = add_unc[6];
			dr[7] = (meas[6] / uncert[6] * add_unc[6]);
			sumPressure += (Math.Pow((meas[6] / uncert[6] * add_unc[6]), 2));
			uncPressure.Rows.Add(dr);

			units = Enum.GetName(typeof(StandardDensityUnits), 0);
			dr = uncPressure.NewRow();
			dr[0] = "Pw,std";
			dr[1] = "Water standard density";
			dr[2] = meas[7] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[7];
			dr[5] = (meas[7] / uncert[7]) + " " + units;
			dr[6] = add_unc[7];
			dr[7] = (meas[7] / uncert[7] * add_unc[7]);
			sumPressure += (Math.Pow((meas[7] / uncert[7] * add_unc[7]), 2));
			uncPressure.Rows.Add(dr);

			dr = uncPressure.NewRow();
			dr[0] = "Cplm,o";
			dr[1] = "Cplm,o model uncertainty";
			dr[2] = meas[8];
			dr[3] = "Normal";
			dr[4] = uncert[8];
			dr[5] = meas[8] / uncert[8];
			dr[6] = add_unc[8];
			dr[7] = (meas[8] / uncert[8] * add_unc[8]);
			sumPressure += (Math.Pow((meas[8] / uncert[8] * add_unc[8]), 2));
			uncPressure.Rows.Add(dr);

			dr = uncPressure.NewRow();
			dr[0] = "Ctlm,o";
			dr[1] = "Ctlm,o model uncertainty";
			dr[2] = meas[9];
			dr[3] = "Normal";
			dr[4] = uncert[9];
			dr[5] = (meas[9] / uncert[9]);
			dr[6] = add_unc[9];
			dr[7] = (meas[9] / uncert[9] * add_unc[9]);
			sumPressure += (Math.Pow((meas[9] / uncert[9] * add_unc[9]), 2));
			uncPressure.Rows.Add(dr);

			dr = uncPressure.NewRow();
			dr[0] = "Cplm,w";
			dr[1] = "Cplm,w model uncertainty";
			dr[2] = meas[10];
			dr[3] = "Normal";
			dr[4] = uncert[10];
			dr[5] = (meas[10] / uncert[10]);
			dr[6] = add_unc[10];
			dr[7] = (meas[10] / uncert[10] * add_unc[10]);
			sumPressure += (Math.Pow((meas[10] / uncert[10] * add_unc[10]), 2));
			uncPressure.Rows.Add(dr);

			dr = uncPressure.NewRow();
			dr[0] = "Ctlm,w";
			dr[1] = "Ctlm,w model uncertainty";
			dr[2] = meas[11];
			dr[3] = "Normal";
			dr[4] = uncert[11];
			dr[5] = (meas[11] / uncert[11]);
			dr[6] = add_unc[11];
			dr[7] = (meas[11] / uncert[11] * add_unc[11]);
			sumPressure += (Math.Pow((meas[11] / uncert[11] * add_unc[11]), 2));
			uncPressure.Rows.Add(dr);

			dr = uncPressure.NewRow();
			uncPressure.Rows.Add(dr);
			dr = uncPressure.NewRow();
			dr[6] = "√Σ(ci·ui)²";
			dr[7] = (Math.Sqrt(sumPressure));
			uncPressure.Rows.Add(dr);
			#endregion

			sumPressure = 0;
			#region Standard volume flow rate (Water)
			units = Enum.GetName(typeof(PressureUUnits), 0);
			dr = uncStdWater.NewRow();
			dr[0] = "Pd";
			dr[1] = "Densitometer pressure";
			dr[2] = meas[0] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[0];
			dr[5] = (meas[0] / uncert[0]) + " " + units;
			// The water standard-volume table uses row 8 (QSW_SENS).
			dr[6] = add_sens[0];
			dr[7] = (meas[0] / uncert[0] * add_sens[0]);
			sumPressure += (Math.Pow((meas[0] / uncert[0] * add_sens[0]), 2));
			uncStdWater.Rows.Add(dr);

			units = Enum.GetName(typeof(TemperatureUnits), 0);
			dr = uncStdWater.NewRow();
			dr[0] = "Td";
			dr[1] = "Densitometer temperature";
			dr[2] = meas[1] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[1];
			dr[5] = (meas[1] / uncert[1]) + " " + units;
			dr[6] = add_sens[1];
			dr[7] = (meas[1] / uncert[1] * add_sens[1]);
			sumPressure += (Math.Pow((meas[1] / uncert[1] * add_sens[1]), 2));
			uncStdWater.Rows.Add(dr);

			units = Enum.GetName(typeof(PressureUUnits), 0);
			dr = uncStdWater.NewRow();
			dr[0] = "Pm";
			dr[1] = "Meter pressure";
			dr[2] = meas[2] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[2];
			dr[5] = (meas[2] / uncert[2]) + " " + units;
			dr[6] = add_sens[2];
			dr[7] = (meas[2] / uncert[2] * add_sens[2]);
			sumPressure += (Math.Pow((meas[2] / uncert[2] * add_sens[2]), 2));
			uncStdWater.Rows.Add(dr);

			units = Enum.GetName(typeof(TemperatureUnits), 0);
			dr = uncStdWater.NewRow();
			dr[0] = "Tm";
			dr[1] = "Meter temperature";
			dr[2] = meas[3] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[3];
			dr[5] = (meas[3] / uncert[3]) + " " + units;
			dr[6] = add_sens[3];
			dr[7] = (meas[3] / uncert[3] * add_sens[3]);
			sumPressure += (Math.Pow((meas[3] / uncert[3] * add_sens[3]), 2));
			uncStdWater.Rows.Add(dr);

			units = Enum.GetName(typeof(DensityUnits), 0);
			dr = uncStdWater.NewRow();
			dr[0] = "P,mix,m";
			dr[1] = "Coriolis meter mixture density";
			dr[2] = meas[4] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[4];
			dr[5] = (meas[4] / uncert[4]) + " " + units;
			dr[6] = add_sens[4];
			dr[7] = (meas[4] / uncert[4] * add_sens[4]);
			sumPressure += (Math.Pow((meas[4] / uncert[4] * add_sens[4]), 2));
			uncStdWater.Rows.Add(dr);

			units = Enum.GetName(typeof(MassPerTimeUnits), 0);
			dr = uncStdWater.NewRow();
			dr[0] = "Qm,mix,m";
			dr[1] = "Coriolis meter mass flowrate";
			dr[2] = meas[5] + " " + units;
			dr[3] = "Normal";
			dr[4] = uncert[5];
			dr[5] = (meas[5] / uncert[5]) + " " + units;
			dr[6] = add_sens[5];
			dr[7] = (meas[5] / uncert[5] * add_sens[5]);
			sumPressure += (Math.Pow((meas[5] / uncert[5] * add_sens[5]), 2));
			uncStdWater.Rows.Add(dr);

			dr = uncStdWater.NewRow();
			dr[0] = "WCmeas";
			dr[1] = "Measured water cut";
			dr[2] = meas[6];
			dr[3] = "Normal";
			dr[4] = uncert[6];
			dr[5] = meas[6] / uncert[6];
			dr[6] = add_sens[6];
			dr[7] = (meas[6] / uncert[6] * add_sens[6]);
			sumPressure += (Math.Pow((meas[6] / uncert[6] * add_sens[6]), 2));
			uncStdWater.Rows.Add(dr);

			units = Enum.GetName(typeof(StandardDensityUnits), 0);
			dr = uncStdWater.NewRow();
			dr[0] = "Pw,std";
			dr[1] = "Water standard density";
			dr[2] = meas[7];
			dr[3] = "Normal";
			dr[4] = uncert[7];
			dr[5] = (meas[7] / uncert[7]) + " " + units;
			dr[6] = add_sens[7];
			dr[7] = (meas[7] / uncert[7] * add_sens[7]);
			sumPressure += (Math.Pow((meas[7] / uncert[7] * add_sens[7]), 2));
			uncStdWater.Rows.Add(dr);

			dr = uncStdWater.NewRow();
			dr[0] = "Cplm,o";
			dr[1] = "Cplm,o model uncertainty";
			dr[2] = meas[8];
			dr[3] = "Normal";
			dr[4] = uncert[8];
			dr[5] = meas[8] / uncert[8];
			dr[6] = add_sens[8];
			dr[7] = (meas[8] / uncert[8] * add_sens[8]);
			sumPressure += (Math.Pow((meas[8] / uncert[8] * add_sens[8]), 2));
			uncStdWater.Rows.Add(dr);

			dr = uncStdWater.NewRow();
			dr[0] = "Ctlm,o";
			dr[1] = "Ctlm,o model uncertainty";
			dr[2] = meas[9];
			dr[3] = "Normal";
			dr[4] = uncert[9];
			dr[5] = (meas[9] / uncert[9]);
			dr[6] = add_sens[9];
			dr[7] = (meas[9] / uncert[9] * add_sens[9]);
			sumPressure += (Math.Pow((meas[9] / uncert[9] * add_sens[9]), 2));
			uncStdWater.Rows.Add(dr);

			dr = uncStdWater.NewRow();
			dr[0] = "Cplm,w";
			dr[1] = "Cplm,w model uncertainty";
			dr[2] = meas[10];
			dr[3] = "Normal";
			dr[4] = uncert[10];
			dr[5] = (meas[10] / uncert[10]);
			dr[6] = add_sens[10];
			dr[7] = (meas[10] / uncert[10] * add_sens[10]);
			sumPressure += (Math.Pow((meas[10] / uncert[10] * add_sens[10]), 2));
			uncStdWater.Rows.Add(dr);

			dr = uncStdWater.NewRow();
			dr[0] = "Ctlm,w";
			dr[1] = "Ctlm,w model uncertainty";
			dr[2] = meas[11];
			dr[3] = "Normal";
			dr[4] = uncert[11];
			dr[5] = (meas[11] / uncert[11]);
			dr[6] = add_sens[11];
			dr[7] = (meas[11] / uncert[11] * add_sens[11]);
			sumPressure += (Math.Pow((meas[11] / uncert[11] * add_sens[11]), 2));
			uncStdWater.Rows.Add(dr);

			dr = uncStdWater.NewRow();
			uncStdWater.Rows.Add(dr);
			dr = uncStdWater.NewRow();
			dr[6] = "√Σ(ci·ui)²";
			dr[7] = (Math.Sqrt(sumPressure));
			uncStdWater.Rows.Add(dr);
			#endregion

			// Replaces the whole list on each refresh. The names here are the captions of the four
			// budgets.
			InputTables = new List<UncertaintyTable>
            {
                new UncertaintyTable {Name = "Mass Flow Rate (Net Oil)", Table = m_InTemp},
                new UncertaintyTable {Name = "Mass Flow Rate (Water)", Table = uncTemperature},
                new UncertaintyTable {Name = "Standard volume flow rate (Net Oil)", Table = uncPressure},
                new UncertaintyTable {Name = "Standard volume flow rate (Water)", Table = uncStdWater}
            };
		}

		/// <summary>
		/// Builds a four-row summary: value, standard uncertainty, k, expanded uncertainty and
		/// relative uncertainty for each flow. It reads the registered outputs, whose lambdas are
		/// backed by BlockCalculations.
		/// </summary>
		private void UpdateOutputTable()
		{
			var dataTable = CommonFunctions.CreateOutputTableAndColumns();

			// Mass rows are shown in the unit currently selected for the qm input: each output is
			// indexed by massIn.Units, and the label is that unit's description.
			var massIn = GetInput("qm");
			String units = EnumHelper.GetDescription(massIn.Units);
			var dataRow = dataTable.NewRow();
			dataRow[0] = "qmo";
			dataRow[1] = "Mass flow rate (Net Oil)";
			dataRow[2] = String.Format("{0} {1}", GetOutput("MassNetOilFlowRate").OutputUnit[massIn.Units], units);
			dataRow[3] = String.Format("{0} {1}", GetOutput("MassNetOilStdAbsUnc").OutputUnit[massIn.Units], units);
			dataRow[4] = "Normal";
			dataRow[5] = (double)kfactor.InputUnit;
			dataRow[6] = String.Format("{0} {1}", GetOutput("MassNetOilExpAbsUnc").OutputUnit[massIn.Units], units);
			// Relative uncertainty is always shown in percent, with a literal " %" appended.
			dataRow[7] = GetOutput("MassNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
			dataTable.Rows.Add(dataRow);

			dataRow = dataTable.NewRow();
			dataRow[0] = "qmw";
			dataRow[1] = "Mass flow rate (Water)";
			dataRow[2] = String.Format("{0} {1}", GetOutput("MassWaterFlowRate").OutputUnit[massIn.Units], units);
			dataRow[3] = String.Format("{0} {1}", GetOutput("MassWaterStdAbsUnc").OutputUnit[massIn.Units], units);
			dataRow[4] = "Normal";
			dataRow[5] = (double)kfactor.InputUnit;
			dataRow[6] = String.Format("{0} {1}", GetOutput("MassWaterExpAbsUnc").OutputUnit[massIn.Units], units);
			dataRow[7] = GetOutput("MassWaterExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
			dataTable.Rows.Add(dataRow);

			// The standard-volume rows use the description of the enum's default value and the
			// output's plain double value, with no unit indexing.
			units = EnumHelper.GetDescription(default(StandardVolumePerTimeUnits));
			dataRow = dataTable.NewRow();
			dataRow[0] = "qso";
			dataRow[1] = "Standard volume flow rate (Net Oil)";
			dataRow[2] = String.Format("{0} {1}", (double)GetOutput("StdNetOilFlowRate").OutputUnit, units);
			dataRow[3] = String.Format("{0} {1}", (double)GetOutput("StdNetOilStdAbsUnc").OutputUnit, units);
			dataRow[4] = "Normal";
			dataRow[5] = (double)kfactor.InputUnit;
			dataRow[6] = String.Format("{0} {1}", (double)GetOutput("StdNetOilExpAbsUnc").OutputUnit, units);
			dataRow[7] = GetOutput("StdNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
			dataTable.Rows.Add(dataRow);

			dataRow = dataTable.NewRow();
			dataRow[0] = "qsw";
			dataRow[1] = "Standard volume flow rate (Water)";
			dataRow[2] = String.Format("{0} {1}", (double)GetOutput("StdWaterFlowRate").OutputUnit, units);
			dataRow[3] = String.Format("{0} {1}", (double)GetOutput("StdWaterStdAbsUnc").OutputUnit, units);
			dataRow[4] = "Normal";
			dataRow[5] = (double)kfactor.InputUnit;
			dataRow[6] = String.Format("{0} {1}", (double)GetOutput("StdWaterExpAbsUnc").OutputUnit, units);
			dataRow[7] = GetOutput("StdWaterExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
			dataTable.Rows.Add(dataRow);

			// The base class exposes the finished table through OutputTable.
			OutputTable = dataTable;
		}


		#endregion

		#region Static

		/// <summary>
		/// Maps a temperature in kelvin to a value that is piecewise in °F. It is flat at 0.05 up
		/// to 100°F, rises by 0.002 per °F to 0.35 at 250°F, and is flat at 0.35 above that. For
		/// example, 298.15 K is 77°F, giving 0.05; 333.15 K is 140°F, giving 0.05 + 0.08 = 0.13.
		/// </summary>
		public static double Fun_UCtl_API(double T)
		{
			//% Units:
			//%T - [K];
			T = (1.8 * (T - 273.15) + 32);//convert to f

			if (T <= 100)
			{
				return (0.05);
			}
			else if (T > 100 && T <= 250)
			{
				// At 250°F this branch gives 0.002·150 + 0.05 = 0.35, so it joins the last branch
				// without a step.
				return (0.002 * (T - 100) + 0.05);
			}
			else
			{
				return (0.35);
			}
		}

		/// <summary>
		/// Converts pascals to bar by 1e-5 and subtracts atmPressure, then returns 0.05 up to
		/// 34.47, a linear ramp to 0.21 at 103.42, and 0.21 beyond. For example, 2,000,000 Pa gives
		/// 20 − 1.01325 = 18.98675, so the result is 0.05.
		/// </summary>
		public static double Fun_UCpl_API(double P)
		{
			double atmPressure = 1.01325;
			//% Units:
			//%P - [Pa];
			P = (P * (System.Math.Pow(10, -5))) - atmPressure;
			if (P <= 34.47)
			{
				return (0.05);
			}
			else if (P > 34.47 && P <= 103.42)
			{
				// The slope is 0.16 / 68.95, so the ramp reaches 0.05 + 0.16 = 0.21 exactly at
				// 103.42 and meets the last branch.
				return (0.0023205221174764316 * (P - 34.47) + 0.05);
			}
			else
			{
				return (0.21);
			}
		}

		/// <summary>
		/// Picks one of three kelvin temperatures from two integer codes. StdTemp 1 with Calc 0 or
		/// 6 gives 293.15. Every pair not caught by the two tests returns the last value, for
		/// example StdTemp 1 with Calc 4, or StdTemp 2 with Calc 0.
		/// </summary>
		public static double Calc_Tb(int StdTemp, int Calc)
		{

			// This test comes first, so Calc 2 or 3 gives 288.15 even when StdTemp is 1.
			if (StdTemp == 0 || Calc == 2 || Calc == 3)
			{
				return (288.15);
			}
			else if (StdTemp == 1)
			{
				if (Calc == 0 || Calc == 6)
				{
					return (293.15);
				}
			}
			return (288.7055555555555);

		}

		/// <summary>
		/// Evaluates a fifth-degree polynomial in Celsius for a temperature given in kelvin; the
		/// first line does the kelvin-to-Celsius shift. At 273.15 K every power term vanishes and
		/// the result is the leading coefficient, 999.8395639.
		/// </summary>
		public static double PELREVO_C036(double T)
		{
			double convertedTemp = (T - 273.15);
			return 9.998395639 * (System.Math.Pow(10, 2)) + 6.798299989 * (System.Math.Pow(10, -2)) * convertedTemp - 9.106025564 * (System.Math.Pow(10, -3))
				* (System.Math.Pow(convertedTemp, 2)) + 1.005272999 * (System.Math.Pow(10, -4)) * (System.Math.Pow(convertedTemp, 3))
				- 1.126713526 * (System.Math.Pow(10, -6)) * (System.Math.Pow(convertedTemp, 4)) + 6.591795606 * (System.Math.Pow(10, -9))
				* (System.Math.Pow(convertedTemp, 5));
		}

		/// <summary>
		/// Returns rho_0 times one minus a fifth-degree polynomial in delt, the distance of t from
		/// T_MD. Unlike PELREVO_C036 it takes t in Celsius directly.
		/// </summary>
		public static double PELREVO_C299(double t, int waterChoice)//-------water rhoC299
		{
			double rho_0 = 999.97358;

			double T_MD = 3.9818;

			// At t = T_MD delt is 0, every term vanishes, and the result for waterChoice 0 is
			// exactly rho_0.
			double delt = t - T_MD;

			double ax1 = 7.0134 * (System.Math.Pow(10, -8));
			double ax2 = 7.926504 * (System.Math.Pow(10, -6));
			double ax3 = -7.575677 * (System.Math.Pow(10, -8));
			double ax4 = 7.314894 * (System.Math.Pow(10, -10));
			double ax5 = -3.596458 * (System.Math.Pow(10, -12));
			double rest;
			// Zero selects the first formula; any other value, not only 1, takes the second.
			if (waterChoice == 0)
			{
				rest = rho_0 * (1 - (ax1 * delt + ax2 * (System.Math.Pow(delt, 2)) + ax3 * (System.Math.Pow(delt, 3))
					+ ax4 * (System.Math.Pow(delt, 4)) + ax5 * (System.Math.Pow(delt, 5))));
			}
			else
			{
				// The same polynomial minus a term that depends on temperature. At t = 15 it
				// subtracts (4.612 − 1.59)·1e-3 = 0.003022.
				rest = rho_0 * (1 - (ax1 * delt + ax2 * (System.Math.Pow(delt, 2)) + ax3 * (System.Math.Pow(delt, 3))
					+ ax4 * (System.Math.Pow(delt, 4)) + ax5 * (System.Math.Pow(delt, 5))))
					- (4.612 - 0.106 * t) * System.Math.Pow(10, -3);
			}
			return rest;
		}

		/// <summary>
		/// Computes water properties
		/// </summary>
		/// <param name="P">pressure [Pa]</param>
		/// <param name="T">temprature [K]</param>
		/// <param name="pw_std">std dinsity of water kg/m3</param>
		/// <param name="Ctlmw">constant</param>
		/// <param name="Cplmw">coefficent</param>
		/// <returns></returns>
		public static double[] Comp_wat(double P, double T, double pw_std, double Ctlmw, double Cplmw, int WD, int waterChoice)//----Water
		{
			// Builds water density from pw_std and two factors. The pressure factor Cpw comes from
			// a temperature-dependent compressibility Cplw. The thermal factor Ctw is a density
			// ratio to 15 °C, from B112's PELREVO_C036 or PELREVO_C299. Cplmw and Ctlmw scale the
			// two factors. It returns [density, Ctw, Cplw, Cpw].
			double atmPressure = 1.01325;
			// For example, 2,000,000 Pa becomes 18.98675 after the shift.
			P = (P * (System.Math.Pow(10, -5))) - atmPressure;// convert to barg
			// From here T is in °C. The C299 call takes it as it is, while the C036 call adds
			// 273.15 back.
			T = T - 273.15;
			// Compressibility per bar from a cubic in °C. At 25 °C the denominator is 19690 + 3545
			// − 1208.75 + 91.656 = 22117.906, so Cplw ≈ 4.521e-5.
			double Cplw = 1 / (19690 + 141.8 * T - 1.934 * (System.Math.Pow(T, 2)) + 0.005866 * (System.Math.Pow(T, 3)));
			// Cpw = Cplmw / (1 − Cplw·P). With the values above and P = 18.98675, Cplw·P ≈
			// 8.584e-4 and Cpw ≈ 1.000859 when Cplmw is 1.
			double Cpw = Cplmw * (1 / (1 - Cplw * P));

			double Ctw;
			// WD 0 uses C036 referenced to 288.15 K; any other WD uses C299 referenced to 15 °C,
			// with the waterChoice adjustment.
			if (WD == 0)
			{
				Ctw = Ctlmw * (B112.PELREVO_C036(T + 273.15) / (B112.PELREVO_C036(288.15)));
			}
			else
			{
				Ctw = Ctlmw * (B112.PELREVO_C299(T, waterChoice) / (B112.PELREVO_C299(15, waterChoice)));
			}
			// At 15 °C the ratio is exactly 1, so with Ctlmw 1 only the pressure factor changes
			// pw_std.
			double roW = pw_std * Ctw * Cpw;
			return new double[]{ roW, Ctw, Cplw, Cpw };
		}
		#endregion

	}
}
