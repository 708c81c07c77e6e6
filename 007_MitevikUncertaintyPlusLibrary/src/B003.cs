/*
 * Estimates the combined uncertainty of a temperature measurement made with a resistance element,
 * optionally read through a transmitter. Radio option groups choose the signal type, element
 * class, manufacturer, model and element. The chosen model's attached table row, or a row built
 * from user inputs for the unspecified manufacturer, is copied and adjusted by model-specific
 * formulas in AlterRow. Fun_TT_Unc then combines that row with the numeric inputs into a component
 * list for CommonFunctions.Fun_Comb_Unc. Nothing is cached: every output lambda and both table
 * builders rerun the whole chain, so results always reflect the current selections.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;

namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	/// The Init overrides below populate the option groups, inputs, outputs and activations that
	/// the calculation and table methods look up by field or by name.
	/// </summary>
	public class B003 : UncertaintyCalculation
	{
		#region Const variables

		/// <summary>
		/// Also used as the key of the temperature input and of the temperature output, so
		/// GetOutput(CalcTitle) depends on this string.
		/// </summary>
		public const string CalcTitle = "Temperature";
		public const int CalcRevision = 1;
		/// <summary>
		/// Parsed with the en-GB culture in the constructor, so the string is read day first.
		/// </summary>
		public const string CalcLastModified = "22/12/2022";

		#endregion

		/// <summary>
		/// Coverage factor passed to Fun_TT_Unc as k and shown in the k column of the output table.
		/// </summary>
		Input kfactor;
		/// <summary>
		/// Kept as a field because its unit sets the units of both tables and its value feeds
		/// AlterRow and CalculateOutputs.
		/// </summary>
		Input temperatureInput;
		/// <summary>
		/// CalculateOutputs tests only ClassAOption: when it is set, row 0 of TBSEN60751 is used,
		/// otherwise row 1.
		/// </summary>
		Option ClassAOption;
		Option ClassBOption;
		/// <summary>
		/// Only analogueOption is tested elsewhere; when it is set, two extra components (resistor
		/// and ADC) are added and their inputs are activated.
		/// </summary>
		Option digitalOption;
		Option analogueOption;

		#region Option groups

		/// <summary>
		/// Manufacturer radio group; its selected option decides which model group is activated and
		/// which table GetDataTable consults.
		/// </summary>
		OptionGroup ManufacturerOptions;
		/// <summary>
		/// Model groups, each activated by its manufacturer option; each model option inside
		/// carries its data table.
		/// </summary>
		OptionGroup RosemountModels;
		OptionGroup ThermoModels;
		OptionGroup PheonixModels;
		OptionGroup YokogawaModels;
		OptionGroup ABBModels;
		OptionGroup HoneywellModels;
		OptionGroup SandeliusModels;
		OptionGroup FujiModels;
		OptionGroup SolartronISAModels;
		OptionGroup EndressHauserModels;
		OptionGroup PRTModels;
		#endregion
		#region Manufacturer options
		/// <summary>
		/// GetDataTable tests these in a fixed order and stops at the first set one. PRTOption and
		/// UnspecifiedOption have no branch there; GetRowFromTable handles UnspecifiedOption before
		/// any table lookup.
		/// </summary>
		Option RosemountOption;
		Option ThermoOption;
		Option PheonixOption;
		Option YokogawaOption;
		Option ABBOption;
		Option HoneywellOption;
		Option SandeliusOption;
		Option FujiOption;
		Option SolartronISAOption;
		Option EndressHauserOption;
		Option PRTOption;
		Option UnspecifiedOption;
		#endregion
		#region Transmitter·model·options
		/// <summary>
		/// Each model option carries its table as attached data and may also select a branch of
		/// overrides in AlterRow.
		/// </summary>
		Option Rosemount_3144P;
		Option Rosemount_644;
		Option Rosemount_3095M;
		Option Rosemount_244R;
		Option Rosemount_444;
		Option Rosemount_248;
		Option Rosemount_648;

		Option Thermo_TR32;

		Option Pheonix_MCR;

		Option Yokogawa_YTA110;
		Option Yokogawa_YTA310Field;
		Option Yokogawa_YTA310Hart;

		Option ABB_TTH300;
		Option ABB_TR11;
		Option ABB_TS11;
		Option ABB_2010TC;

		Option Honeywell_STT250;

		Option Sandelius_PR5333;
		Option Sandelius_PR5333A;

		Option Fuji_FRC;

		Option PRT_NA;

		Option EndressHauser_TMT162R;

		Option SolartronISA_SST3010T;


		#endregion
		#region Element options

		/// <summary>
		/// One element group per model. The position of the selected option in the active group is
		/// the row index into that model's table, so option order must match row order.
		/// </summary>
		OptionGroup Rosemount_3144PRanges;
		OptionGroup Rosemount_644Ranges;
		OptionGroup Rosemount_3095MRanges;
		OptionGroup Rosemount_244RRanges;
		OptionGroup Rosemount_444Ranges;
		OptionGroup Rosemount_248Ranges;
		OptionGroup Rosemount_648Ranges;
		OptionGroup Thermo_TR32Ranges;
		OptionGroup Pheonix_MCRRanges;
		OptionGroup Yokogawa_YTA110Ranges;
		OptionGroup Yokogawa_YTA310FieldRanges;
		OptionGroup Yokogawa_YTA310HartRanges;
		OptionGroup ABB_TTH300Ranges;
		OptionGroup ABB_TR11Ranges;
		OptionGroup ABB_TS11Ranges;
		OptionGroup ABB_2010TCRanges;
		OptionGroup Honeywell_STT250Ranges;
		OptionGroup Sandelius_PR5333Ranges;
		OptionGroup Sandelius_PR5333ARanges;
		OptionGroup Fuji_FRCRanges;
		OptionGroup SolartronISA_SST3010TRanges;
		OptionGroup PRT_NARanges;
		OptionGroup EndressHauser_TMT162RRanges;

		#endregion

		#region Transmitter·data
		/// <summary>
		/// PdDiv[i] is the divisor for component i of the m_unc list built in Fun_TT_Unc: 2 for the
		/// components shown as Normal, √3 for the three shown as Rectangular (calibration
		/// tolerance, resistor, ADC). For example, a value of 0.3 becomes 0.15 with divisor 2.
		/// </summary>
		double[] PdDiv = new double[] { 2, 2, 2, 2, 2, 2, Math.Sqrt(3), 2, Math.Sqrt(3), Math.Sqrt(3) };
		double[] Coefficients = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
		/// <summary>
		/// Row 0 is used for class A, row 1 for class B; element tolerance = column 0 + column 1 ·
		/// |t in °C|. For class B at 50 °C that gives 0.3 + 0.005·50 = 0.55.
		/// </summary>
		double[,] TBSEN60751 = new double[,] { { 0.15, 0.002 }, { 0.3, 0.005 } };

		/// <summary>
		/// Every transmitter table row has seven columns, labelled by InitOutputs: max temp °C,
		/// digital accuracy °C, D/A accuracy % span, drift over 60 months °C, voltage effect per V
		/// % span, ambient digital term °C/°C, ambient D/A term % span. Row i serves element option
		/// i, so PT1000 here reads row 3. Column 0 is only displayed and never enters the
		/// calculation.
		/// </summary>
		double[][] E3144P = new double[][]
		 {
			new double[]{850,	0.1,	0.02,	0.25,	0.005,	0.0015,	0.001,},
			new double[]{850,	0.22,	0.02,	0.25,	0.005,	0.0023,	0.001,},
			new double[]{850,	0.14,	0.02,	0.25,	0.005,	0.0015,	0.001,},
			new double[]{300,	0.1,	0.02,	0.25,	0.005,	0.0015,	0.001,}
		 };

		/// <summary>
		/// Four rows for the four element options; AlterRow has no branch for this model, so the
		/// rows are used as stored.
		/// </summary>
		double[][] E644 = new double[][]
		 {
			new double[]{850,	0.15,	0.03,	0.375,	0.005,	0.003,	0.001,},
			new double[]{850,	0.27,	0.03,	0.375,	0.005,	0.004,	0.001,},
			new double[]{850,	0.19,	0.03,	0.375,	0.005,	0.003,	0.001,},
			new double[]{300,	0.19,	0.03,	0.375,	0.005,	0.003,	0.001,}
		 };

		/// <summary>
		/// Single row; its element group has one option, so index 0 is the only valid lookup.
		/// </summary>
		double[][] E3095M = new double[][]
		{
				new double[]{816,	0.56,	0,	2.8,	0.005,	0,	0,},
		};
		/// <summary>
		/// Column 5 is replaced in AlterRow by a temperature-dependent ambient term.
		/// </summary>
		double[][] E244R = new double[][]
		{
				new double[]{300,	0,	0.2,	1,	0.005,	0,	0,},
		};
		/// <summary>
		/// The drift column is replaced in AlterRow by 2 % of span.
		/// </summary>
		double[][] E444 = new double[][]
		{
				new double[]{225,	0,	0.2,	0,	0.005,	0.006,	0.01,}
		};
		/// <summary>
		/// AlterRow raises columns 1 and 5 to span-based floors; the stored values act as minimums.
		/// </summary>
		double[][] E248 = new double[][]
		{
				new double[]{850,	0.2,	0,	0.5,	0.005,	0.006,	0,},
				new double[]{850,	1.17,	0,	0.5,	0.005,	0.018,	0,},
				new double[]{850,	0.47,	0,	0.5,	0.005,	0.018,	0,},
				new double[]{300,	0.23,	0,	0.5,	0.005,	0.01,	0,},
		};
		/// <summary>
		/// The drift column is recomputed in AlterRow from the temperature, so the stored zero is
		/// never used.
		/// </summary>
		double[][] E648 = new double[][]
		{
				new double[]{850,	0.225,	0,	0,	0,	0.0045,	0,},
				new double[]{850,	0.405,	0,	0,	0,	0.006,	0,},
				new double[]{850,	0.285,	0,	0,	0,	0.0045,	0,},
				new double[]{300,	0.285,	0,	0,	0,	0.0045,	0,},
		};


		/// <summary>
		/// Used as stored; its element group has one option.
		/// </summary>
		double[][] ETR32 = new double[][]
		{
				new double[]{850, 0.1, 0.04, 0.25,	0,	0.003, 0.01}
		};

		/// <summary>
		/// Only the D/A column is non-zero, so digital, drift and ambient terms contribute nothing
		/// for this model.
		/// </summary>
		double[][] EMCR = new double[][]
		{
				new double[]{300,0,	0.4,	0,	0,	0,	0}
		};

		/// <summary>
		/// Three rows for the three element options; Fun_YTA110A reads column 2 and rewrites
		/// columns 2 and 5.
		/// </summary>
		double[][] EYTA110 = new double[][]
		{
				new double[]{850,0,	0.14,	0.2,	0.005,	0,	0,},
				new double[]{850,0,	0.3,	0.2,	0.005,	0,	0,},
				new double[]{850,0,	0.2,	0.2,	0.005,	0,	0,}

		};
		/// <summary>
		/// Column 5 is rescaled in AlterRow with a temperature term.
		/// </summary>
		double[][] EYTAField = new double[][]
		{
				new double[]{850,0.1,	0,	0.2,	0.005,	0.015,	0,},
				new double[]{850,0.22,	0,	0.2,	0.005,	0.023,	0,},
				new double[]{850,0.14,	0,	0.2,	0.005,	0.015,	0,},

		};
		/// <summary>
		/// Columns 2 and 5 are rewritten from Fun_YTAHART, which also takes the element index.
		/// </summary>
		double[][] EYTAHart = new double[][]
		{
				new double[]{850,0,	0.14,	0.2,	0.005,	0,	0,},
				new double[]{850,0,	0.3,	0.2,	0.005,	0,	0,},
				new double[]{850,0,	0.2,	0.2,	0.005,	0,	0,},
		};

		/// <summary>
		/// Drift column 0 is overwritten in AlterRow by a span-based value.
		/// </summary>
		double[][] ETTH300 = new double[][]
		{
				new double[]{850,	0.08,	0.05,	0,	0.001,	0.004,	0.003,},
				new double[]{850,	0.24,	0.05,	0,	0.001,	0.02,	0.003,},
				new double[]{850,	0.16,	0.05,	0,	0.001,	0.008,	0.003,},
				new double[]{850,	0.08,	0.05,	0,	0.001,	0.0040,	0.003,}
		};

		/// <summary>
		/// Columns 1 and 3 are replaced from Fun_TR11, which depends on the LRV input.
		/// </summary>
		double[][] ETR11 = new double[][]
		{
				new double[]{850,0.1,	0.1,	0.25,	0,	0.01,	0.01,},
		};

		/// <summary>
		/// Only the voltage column is used as stored; columns 2, 3 and 6 come from Fun_TS11.
		/// </summary>
		double[][] ETS11 = new double[][]
		{
				new double[]{850,	0,	0,	0,	0.001,	0,	0,}
		};
		/// <summary>
		/// The drift column is replaced by 0.25 % of span in AlterRow.
		/// </summary>
		double[][] E2010TC = new double[][]
		{
				new double[]{850,	0.3,	0,	0,	0.005,	0,	0,}
		};

		/// <summary>
		/// Two rows matching the two element options; drift is replaced in AlterRow.
		/// </summary>
		double[][] ESST250 = new double[][]
		{
				new double[]{850,	0.15,	0.025,	0,	0.005,	0.015,	0.0045,}
		,
				new double[]{850,	0.3,	0.025,	0,	0.005,	0.015,	0.0045,}
		};

		/// <summary>
		/// Columns 1 and 5 are replaced in AlterRow by span-based values with fixed floors.
		/// </summary>
		double[][] EPR5333 = new double[][]
		{
				new double[]{850,0,0,0,0.005,0,0.0}
		};
		double[][] EPR5333A = new double[][]
		{
				new double[]{850,0,0,0,0.005,0,0.0}
		};

		/// <summary>
		/// Column 2 is replaced in AlterRow by max(0.1, 15 / span).
		/// </summary>
		double[][] EFRC = new double[][]
		{
				new double[]{850,0,0,0,0.003,0,0.015}
		};

		/// <summary>
		/// Used as stored; column 0 limits the displayed max temperature to 150.
		/// </summary>
		double[][] ESST3010T = new double[][]
		{
				new double[]{150,0,0.3,0.5,0.001,0,0.006}
		};

		/// <summary>
		/// Used as stored, with digital and D/A accuracy as its only non-zero terms after column 0.
		/// </summary>
		double[][] E_TMT162R = new double[][]
		{
				new double[]{600,0.1,0.02,0,0,0,0}
		};

		#endregion
		/// <summary>
		/// Fills metadata, registers the two table builders as the base class's refresh callbacks,
		/// then builds both tables once.
		/// </summary>
		public B003()
		{
			// Uses the runtime type name, so a derived class reports its own name.
			this.UncertaintyRef = this.GetType().Name;
			this.Title = CalcTitle;
			this.Revision = CalcRevision;
			this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
			this.OptionsTitle = "Transmitter";
			this.UpdateInputTablesMethod = this.UpdateInputTable;
			this.UpdateOutputTableMetod = this.UpdateOutputTable;

			// Both builders read temperatureInput, option fields and outputs, so the Init
			// overrides must have created them before this body runs. UpdateInputTable reads
			// StdAbsUnc, which recomputes on demand, so calling it first does not leave stale
			// values.
			UpdateInputTable();
			UpdateOutputTable();

		}

		/* Input Groups and Options */
		#region Input Groups and Options

		protected override void InitOptionGroups()
		{
			// Each radio group gets exactly one option created with a second argument of true.
			// GetDataTable and GetRangeIndex later pick options by BoolValue.
			var signal = this.AddOptionGroup(OptionGroupType.Radio, "Signal");
			digitalOption = signal.AddOption("Digital", false);
			analogueOption = signal.AddOption("Analogue", true);

			var classGroup = this.AddOptionGroup(OptionGroupType.Radio, "Class");
			ClassAOption = classGroup.AddOption("A", true);
			ClassBOption = classGroup.AddOption("B");
			#region Manufacturer·Options
			ManufacturerOptions = this.AddOptionGroup(OptionGroupType.Radio, "Manufacturer");
			ABBOption = ManufacturerOptions.AddOption("ABB");
			// The four-argument form supplies display text that differs from the short key.
			EndressHauserOption = ManufacturerOptions.AddOption("EH", false, true, "Endress + Hauser");
			FujiOption = ManufacturerOptions.AddOption("Fuji");
			HoneywellOption = ManufacturerOptions.AddOption("Honeywell");
			PheonixOption = ManufacturerOptions.AddOption("Pheonix");
			RosemountOption = ManufacturerOptions.AddOption("Rosemount");
			SandeliusOption = ManufacturerOptions.AddOption("Sand", false, true, "Sandelius/PR");
			SolartronISAOption = ManufacturerOptions.AddOption("Solartron");
			ThermoOption = ManufacturerOptions.AddOption("Thermo", false, true, "Thermo Instruments");
			YokogawaOption = ManufacturerOptions.AddOption("Yokogawa", true);
			// Has a model group and an element group holding a single N/A entry with no table, so
			// the transmitter row falls back to zeros.
			PRTOption = ManufacturerOptions.AddOption("PRT", false, true, "No Transmitter (PRT Only)");


			// Activates five manual transmitter inputs instead of a model group; GetRowFromTable
			// builds the row from them.
			UnspecifiedOption = ManufacturerOptions.AddOption("Unspecified");


			#endregion
			#region Rosemount·Model·Options
			// All model groups pass "Model" as the third string and differ by key; AddDataOption
			// attaches the table that GetDataTable returns when that option is selected.
			RosemountModels = this.AddOptionGroup(OptionGroupType.Radio, "RosemountModels", "Model");
			Rosemount_3144P = RosemountModels.AddDataOption("3144P", true, true, E3144P);
			Rosemount_644 = RosemountModels.AddDataOption("644", false, true, E644);
			Rosemount_3095M = RosemountModels.AddDataOption("3095M", false, true, E3095M);
			Rosemount_244R = RosemountModels.AddDataOption("244R", false, true, E244R);
			Rosemount_444 = RosemountModels.AddDataOption("444", false, true, E444);
			Rosemount_248 = RosemountModels.AddDataOption("248", false, true, E248);
			Rosemount_648 = RosemountModels.AddDataOption("648", false, true, E648);



			#endregion
			#region Thermo·Model·Options
			ThermoModels = this.AddOptionGroup(OptionGroupType.Radio, "ThermoModels", "Model");

			Thermo_TR32 = ThermoModels.AddDataOption("TR32", true, true, ETR32);

			#endregion
			#region Pheonix·Models·Options
			PheonixModels = this.AddOptionGroup(OptionGroupType.Radio, "PheonixModels", "Model");

			Pheonix_MCR = PheonixModels.AddDataOption("MCR", true, true, EMCR);

			#endregion
			#region Yokogawa·Model·Options
			YokogawaModels = this.AddOptionGroup(OptionGroupType.Radio, "YokogawaModels", "Model");

			Yokogawa_YTA110 = YokogawaModels.AddDataOption("YTA110", true, true, EYTA110);
			// The six-argument form separates the key from the displayed label.
			Yokogawa_YTA310Field = YokogawaModels.AddDataOption("YTA310320F", "YTA310/320 Fieldbus", false, true, EYTAField);
			Yokogawa_YTA310Hart = YokogawaModels.AddDataOption("YTA310320H", "YTA310/320 HART", false, true, EYTAHart);


			#endregion
			#region ABB·Model·Options
			ABBModels = this.AddOptionGroup(OptionGroupType.Radio, "ABBModels", "Model");

			ABB_TTH300 = ABBModels.AddDataOption("TTH300", true, true, ETTH300);
			ABB_TR11 = ABBModels.AddDataOption("TR11", "TR11,TR01-EX", false, true, ETR11);
			ABB_TS11 = ABBModels.AddDataOption("TS11", false, true, ETS11);
			ABB_2010TC = ABBModels.AddDataOption("2010TC", false, true, E2010TC);

			#endregion
			#region Honeywell·Model·Options
			HoneywellModels = this.AddOptionGroup(OptionGroupType.Radio, "HoneywellModels", "Model");

			Honeywell_STT250 = HoneywellModels.AddDataOption("STT250", true, true, ESST250);

			#endregion
			#region Sandelius·Model·Options
			SandeliusModels = this.AddOptionGroup(OptionGroupType.Radio, "SandModels", "Model");

			Sandelius_PR5333 = SandeliusModels.AddDataOption("PR5333", true, true, EPR5333);
			Sandelius_PR5333A = SandeliusModels.AddDataOption("PR5333A", false, true, EPR5333A);

			#endregion
			#region Fuji·Model·Options
			FujiModels = this.AddOptionGroup(OptionGroupType.Radio, "FujiModels", "Model");

			Fuji_FRC = FujiModels.AddDataOption("FRC", true, true, EFRC);

			#endregion
			#region SolartronISA·Model·Options
			SolartronISAModels = this.AddOptionGroup(OptionGroupType.Radio, "SolISAModels", "Model");

			SolartronISA_SST3010T = SolartronISAModels.AddDataOption("SST3010T", true, true, ESST3010T);


			#endregion
			#region PRT·Model·Options
			PRTModels = this.AddOptionGroup(OptionGroupType.Radio, "PRTModels", "Model");

			// Attaches no table; GetDataTable has no branch for this manufacturer in any case.
			PRT_NA = PRTModels.AddDataOption("0", "N/A", true, true, null);


			#endregion
			#region EndressHauser·Model·Options
			EndressHauserModels = this.AddOptionGroup(OptionGroupType.Radio, "EHModels", "Model");

			EndressHauser_TMT162R = EndressHauserModels.AddDataOption("TMT162R", true, true, E_TMT162R);

			#endregion
			#region Rosemount·Element·options
			// Every element group passes "Element" as its third string, which GetRangeIndex
			// filters on. Option order is row order, so selecting PT500 here picks row 2 of the
			// model's table.
			Rosemount_3144PRanges = this.AddOptionGroup(OptionGroupType.Radio, "3144P_Ranges", "Element");

			Rosemount_3144PRanges.AddOption("PT100", true);
			Rosemount_3144PRanges.AddOption("PT200");
			Rosemount_3144PRanges.AddOption("PT500");
			Rosemount_3144PRanges.AddOption("PT1000");


			Rosemount_644Ranges = this.AddOptionGroup(OptionGroupType.Radio, "644_Ranges", "Element");

			Rosemount_644Ranges.AddOption("PT100", true);
			Rosemount_644Ranges.AddOption("PT200");
			Rosemount_644Ranges.AddOption("PT500");
			Rosemount_644Ranges.AddOption("PT1000");

			Rosemount_3095MRanges = this.AddOptionGroup(OptionGroupType.Radio, "3095M_Ranges", "Element");

			Rosemount_3095MRanges.AddOption("PT100", true);

			Rosemount_244RRanges = this.AddOptionGroup(OptionGroupType.Radio, "244R_Ranges", "Element");

			Rosemount_244RRanges.AddOption("PT100", true);

			Rosemount_444Ranges = this.AddOptionGroup(OptionGroupType.Radio, "444_Ranges", "Element");

			Rosemount_444Ranges.AddOption("PT100", true);
			Rosemount_248Ranges = this.AddOptionGroup(OptionGroupType.Radio, "248_Ranges", "Element");

			Rosemount_248Ranges.AddOption("PT100", true);
			Rosemount_248Ranges.AddOption("PT200");
			Rosemount_248Ranges.AddOption("PT500");
			Rosemount_248Ranges.AddOption("PT1000");

			Rosemount_648Ranges = this.AddOptionGroup(OptionGroupType.Radio, "648_Ranges", "Element");

			Rosemount_648Ranges.AddOption("PT100", true);
			Rosemount_648Ranges.AddOption("PT200");
			Rosemount_648Ranges.AddOption("PT500");
			Rosemount_648Ranges.AddOption("PT1000");



			#endregion
			#region Thermo·Element·Options
			Thermo_TR32Ranges = this.AddOptionGroup(OptionGroupType.Radio, "TR32_Ranges", "Element");

			Thermo_TR32Ranges.AddOption("PT100", true);



			#endregion
			#region Pheonix·Element·Options
			Pheonix_MCRRanges = this.AddOptionGroup(OptionGroupType.Radio, "MCR_Ranges", "Element");

			Pheonix_MCRRanges.AddOption("PT100", true);

			#endregion
			#region Yokogawa·Element·Options
			// Three options, matching the three rows of the corresponding table.
			Yokogawa_YTA110Ranges = this.AddOptionGroup(OptionGroupType.Radio, "YTA110_Ranges", "Element");

			Yokogawa_YTA110Ranges.AddOption("PT100", true);
			Yokogawa_YTA110Ranges.AddOption("PT200");
			Yokogawa_YTA110Ranges.AddOption("PT500");

			Yokogawa_YTA310FieldRanges = this.AddOptionGroup(OptionGroupType.Radio, "YTA310Field_Ranges", "Element");

			Yokogawa_YTA310FieldRanges.AddOption("PT100", true);
			Yokogawa_YTA310FieldRanges.AddOption("PT200");
			Yokogawa_YTA310FieldRanges.AddOption("PT500");

			Yokogawa_YTA310HartRanges = this.AddOptionGroup(OptionGroupType.Radio, "YTA310Hart_Ranges", "Element");

			Yokogawa_YTA310HartRanges.AddOption("PT100", true);
			Yokogawa_YTA310HartRanges.AddOption("PT200");
			Yokogawa_YTA310HartRanges.AddOption("PT500");



			#endregion
			#region ABB·Element·Options
			ABB_TTH300Ranges = this.AddOptionGroup(OptionGroupType.Radio, "TTH300_Ranges", "Element");
			ABB_TTH300Ranges.AddOption("PT100", true);
			ABB_TTH300Ranges.AddOption("PT200");
			ABB_TTH300Ranges.AddOption("PT500");
			ABB_TTH300Ranges.AddOption("PT1000");
			ABB_TR11Ranges = this.AddOptionGroup(OptionGroupType.Radio, "TR11_Ranges", "Element");
			ABB_TR11Ranges.AddOption("PT100", true);
			ABB_TS11Ranges = this.AddOptionGroup(OptionGroupType.Radio, "TS11_Ranges", "Element");
			ABB_TS11Ranges.AddOption("PT100", true);
			ABB_2010TCRanges = this.AddOptionGroup(OptionGroupType.Radio, "2010TC_Ranges", "Element");
			ABB_2010TCRanges.AddOption("PT100", true);

			#endregion
			#region Honeywell·Element·Options
			// The key lacks the _Ranges suffix, but GetRangeIndex finds the group through the
			// shared "Element" string.
			Honeywell_STT250Ranges = this.AddOptionGroup(OptionGroupType.Radio, "STT250", "Element");

			Honeywell_STT250Ranges.AddOption("PT100", true);
			Honeywell_STT250Ranges.AddOption("PT200");


			#endregion
			#region Sandelius·Element·Options
			Sandelius_PR5333Ranges = this.AddOptionGroup(OptionGroupType.Radio, "PR5333_Ranges", "Element");

			Sandelius_PR5333Ranges.AddOption("PT100", true);

			Sandelius_PR5333ARanges = this.AddOptionGroup(OptionGroupType.Radio, "PR5333A_Ranges", "Element");

			Sandelius_PR5333ARanges.AddOption("PT100", true);


			#endregion
			#region Fuji·Element·Options
			Fuji_FRCRanges = this.AddOptionGroup(OptionGroupType.Radio, "FRC_Ranges", "Element");

			Fuji_FRCRanges.AddOption("PT100", true);

			#endregion
			#region SolartronISA·Element·Options
			SolartronISA_SST3010TRanges = this.AddOptionGroup(OptionGroupType.Radio, "SST3010T_Ranges", "Element");

			SolartronISA_SST3010TRanges.AddOption("PT100", true);
			#endregion
			#region PRT·Element·Options
			PRT_NARanges = this.AddOptionGroup(OptionGroupType.Radio, "PRT_NARanges", "Element");

			// Key "0" with display text N/A; it only lets GetRangeIndex return index 0.
			PRT_NARanges.AddOption("0", true, true, "N/A");

			#endregion
			#region EndressHauser·Element·Options
			EndressHauser_TMT162RRanges = this.AddOptionGroup(OptionGroupType.Radio, "TMT162R_Ranges", "Element");

			EndressHauser_TMT162RRanges.AddOption("PT100", true);

			#endregion
		}
		/// <summary>
		/// Every input created with false as its fifth argument (LRV, Urestol, Uadcres and the five
		/// transmitter inputs) is one that InitActivations ties to an option; the rest have no
		/// activation.
		/// </summary>
		protected override void InitInputs()
		{
			kfactor = (Input)this.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
			// Registered under CalcTitle, the same key the temperature output uses.
			temperatureInput = (Input)this.AddInput("Inputs", CalcTitle, 50, true, new UTTemperature(), TemperatureUnits.Celcius);
			temperatureInput.Description = "The temperature at which the uncertainty is estimated";

			this.AddInput("Inputs", "Span", 100, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
			// Read only by the two model branches in AlterRow that call Fun_YTAHART and Fun_TR11;
			// those are the model options that activate it.
			this.AddInput("Inputs", "LRV", "Lower range value", 0, false, new UTTemperature(), TemperatureUnits.Celcius);


			this.AddInput("Inputs", "VoltDiff", "Voltage difference", 5, true, new UTVoltage(), VoltageUnits.V).Description = "The difference in supply voltage between transmitter calibration and operation";

			this.AddInput("Inputs", "TempDiff", "ΔT ambient", 10, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
			// CalculateOutputs reads this with .Value, and UpdateInputTable converts its slot from
			// this input's own units.
			this.AddInput("Inputs", "Inst", "Installation effect", 0.1, true, new UTTemperature(), TemperatureUnits.Celcius).Description  = "Installation effects due to thermal gradients and immersion errors";


			// These four factor inputs are multiplied by span (or by temperature) in Fun_TT_Unc
			// without the /100 applied to the table's percent columns.
			this.AddInput("Inputs", "Ucalref", "Calibration uncertainty", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "The calibration uncertainty in the calibration of the temperature elemet";
			this.AddInput("Inputs", "Ucaltol", "Calibration tolerance", 0.25, true, new UTFactor(), FactorUnits.PerCent).Description = "The tolerance/acceptance limit for the temperature element calibration";
			this.AddInput("Inputs", "CalInt", "Calibration interval", 12, true, new UTInterval(), IntervalUnits.Month).Description = "The interval between temperature element calibrations";

			this.AddInput("Inputs", "Urestol", "Detector resistor tolerance", 0.01, false, new UTFactor(), FactorUnits.PerCent).Description = "Detector resistance tolerance";
			this.AddInput("Inputs", "Uadcres", "ADC resolution", 0.05, false, new UTFactor(), FactorUnits.PerCent).Description = "The tolerance/resolution of the ADC";

			/* Transmitter parameters not provided*/
			this.AddInput("Transmitter", "T_max", "Maximum Temperature", 850.0, false, new UTTemperature(), TemperatureUnits.Celcius);
			// Read by GetRowFromTable when the unspecified manufacturer is chosen. Drift is per
			// year and is multiplied by 5 there to fill the 60-month column.
			this.AddInput("Transmitter", "Dig_Acc", "Digital Accuracy (°C)", 0.1, false, new UTTemperature(), TemperatureUnits.Celcius);
			this.AddInput("Transmitter", "Drift", "Drift/year (°C)", 0.25, false, new UTTemperature(), TemperatureUnits.Celcius);
			this.AddInput("Transmitter", "Volt_eff", "Voltage effect/V (% span)", 0.005, false, new UTFactor(), FactorUnits.PerCent);
			this.AddInput("Transmitter", "Amb_temp_DA_Acc", "Ambient Temperature Digital Accuracy per °C (% span)", 0.001, false, new UTFactor(), FactorUnits.PerCent);
		}

		protected override void InitConstants()
		{


		}

		protected override void InitIntermediates()
		{

		}

		protected override void InitOutputs()
		{
			 // Each lambda calls AlteredRow afresh, re-cloning and re-adjusting the selected row
			 // on every read; with no row available all seven show 0.
			 this.AddOutput("Transmitter Data", "inuse[0]", "Max temp (°C)", () => AlteredRow()[0], false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Transmitter Data", "inuse[1]", "Digital accuracy (°C)", () => AlteredRow()[1], false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Transmitter Data", "inuse[2]", "D/A accuracy (% span)", () => AlteredRow()[2], false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Transmitter Data", "inuse[3]", "Drift (60 months) (°C)", () => AlteredRow()[3], false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Transmitter Data", "inuse[4]", "Voltage effect /V (% span)", () => AlteredRow()[4], false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Transmitter Data", "inuse[5]", "Amb temp dig acc (°C/°C)", () => AlteredRow()[5], false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Transmitter Data", "inuse[6]", "Amb temp D/A acc (% span)", () => AlteredRow()[6], false, new UTScalar(), ScalarUnits.Scalar);

			// Echoes the temperature input so the output table can show it in the input's unit.
			this.AddOutput("Outputs", CalcTitle, () => temperatureInput.InputUnit, false, new UTTemperature(), TemperatureUnits.Celcius);
			// Index 2 of CalculateOutputs becomes the standard output and index 0 the expanded
			// one; each read runs the full computation.
			this.AddOutput("Outputs", "StdAbsUnc", "Standard absolute uncertainty", () => CalculateOutputs()[2], false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
			this.AddOutput("Outputs", "ExpAbsUnc", CalcTitle, () => CalculateOutputs()[0], false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);

		}

		protected override void InitActivations()
		{
			// The resistor and ADC inputs are only meaningful in analogue mode, where Fun_TT_Unc
			// adds their components.
			analogueOption.Activates(this.GetInput("Urestol"));
			analogueOption.Activates(this.GetInput("Uadcres"));
			// Activation chains run manufacturer option → model group → model option → element
			// group, so normally only the selected model's element group is active, which
			// GetRangeIndex relies on.
			RosemountOption.Activates(RosemountModels);
			Rosemount_244R.Activates(Rosemount_244RRanges);
			Rosemount_248.Activates(Rosemount_248Ranges);
			Rosemount_3095M.Activates(Rosemount_3095MRanges);
			Rosemount_3144P.Activates(Rosemount_3144PRanges);
			Rosemount_444.Activates(Rosemount_444Ranges);
			Rosemount_644.Activates(Rosemount_644Ranges);
			Rosemount_648.Activates(Rosemount_648Ranges);

			ThermoOption.Activates(ThermoModels);
			Thermo_TR32.Activates(Thermo_TR32Ranges);

			PheonixOption.Activates(PheonixModels);
			Pheonix_MCR.Activates(Pheonix_MCRRanges);

			YokogawaOption.Activates(YokogawaModels);
			Yokogawa_YTA110.Activates(Yokogawa_YTA110Ranges);
			Yokogawa_YTA310Field.Activates(Yokogawa_YTA310FieldRanges);
			Yokogawa_YTA310Hart.Activates(Yokogawa_YTA310HartRanges);
			// These two models read LRV in AlterRow, so they are the only ones that expose it.
			Yokogawa_YTA310Hart.Activates(this.GetInput("LRV"));

			ABBOption.Activates(ABBModels);
			ABB_2010TC.Activates(ABB_2010TCRanges);
			ABB_TR11.Activates(ABB_TR11Ranges);
			ABB_TR11.Activates(this.GetInput("LRV"));
			ABB_TS11.Activates(ABB_TS11Ranges);
			ABB_TTH300.Activates(ABB_TTH300Ranges);

			HoneywellOption.Activates(HoneywellModels);
			Honeywell_STT250.Activates(Honeywell_STT250Ranges);

			SandeliusOption.Activates(SandeliusModels);
			Sandelius_PR5333.Activates(Sandelius_PR5333Ranges);
			Sandelius_PR5333A.Activates(Sandelius_PR5333ARanges);

			FujiOption.Activates(FujiModels);
			Fuji_FRC.Activates(Fuji_FRCRanges);
			SolartronISAOption.Activates(SolartronISAModels);
			SolartronISA_SST3010T.Activates(SolartronISA_SST3010TRanges);
			PRTOption.Activates(PRTModels);
			PRT_NA.Activates(PRT_NARanges);
			EndressHauserOption.Activates(EndressHauserModels);
			EndressHauser_TMT162R.Activates(EndressHauser_TMT162RRanges);

			// The five manual transmitter inputs are shown only for the unspecified manufacturer,
			// matching the branch at the top of GetRowFromTable.
			UnspecifiedOption.Activates(this.GetInput("T_max"));
			UnspecifiedOption.Activates(this.GetInput("Dig_Acc"));
			UnspecifiedOption.Activates(this.GetInput("Drift"));
			UnspecifiedOption.Activates(this.GetInput("Volt_eff"));
			UnspecifiedOption.Activates(this.GetInput("Amb_temp_DA_Acc"));



		}
		#endregion
		#region Calculation

		/// <summary>
		/// Gathers the inputs, picks the element tolerance and divisors, runs Fun_TT_Unc and
		/// flattens its results into a 13-slot array. Slots 0 and 2 are the combined results, slot
		/// 1 is NaN, and slots 3–12 are the component values in m_unc order; slots 11 and 12 stay 0
		/// in digital mode.
		/// </summary>
		private double[] CalculateOutputs()
		{
			var inuse = AlteredRow();
			// 1 means analogue, 0 digital; Fun_TT_Unc uses the same flag to size its component
			// list.
			var signal = 0;
			if(analogueOption.BoolValue)
				signal = 1;

			//Input values
			double T = temperatureInput.InputUnit;
			double TSpan = this.GetInput("Span").InputUnit; 
			double VoltDiff = this.GetInput("VoltDiff").InputUnit;
			double TempDiff = this.GetInput("TempDiff").InputUnit;

			// Uses .Value rather than InputUnit, so the number stays in whatever unit the Inst
			// input is set to.
			double Inst = this.GetInput("Inst").Value;

			double Ucalref = this.GetInput("Ucalref").InputUnit;
			double Ucaltol = this.GetInput("Ucaltol").InputUnit;
			double CalInt = this.GetInput("CalInt").InputUnit;
			double Urestol = this.GetInput("Urestol").InputUnit;
			double Uadcres = this.GetInput("Uadcres").InputUnit;

			double[] TE;
			if(ClassAOption.BoolValue)
			{
				TE = new double[] { TBSEN60751[0, 0], TBSEN60751[0, 1] };
			}
			else
			{
				TE = new double[] { TBSEN60751[1, 0], TBSEN60751[1, 1] };
			}
			// Cloned so the field array is never altered. In digital mode it is replaced by an
			// 8-entry array that drops the two trailing rectangular divisors, matching the 8
			// components Fun_TT_Unc then builds.
			double[] PDDiv = (double[])PdDiv.Clone();
			if (signal == 0)
			{
				PDDiv =  new double[] { 2, 2, 2, 2, 2, 2, Math.Sqrt(3), 2};
			}


			// Derived from the same divisor array, so its length follows the signal mode as well.
			double[] Coefficients = B001.Fun_sens(PDDiv);




			double[] AllOut;
			double[] Unc = Fun_TT_Unc(T, TSpan, TempDiff, Inst, VoltDiff, CalInt, Ucalref, Ucaltol, Urestol, Uadcres, PDDiv, Coefficients, TE, inuse, kfactor.InputUnit, signal, out AllOut);


			// AllOut follows the m_unc order of Fun_TT_Unc (element, D/A, power supply, drift,
			// ambient, calibration, calibration tolerance, installation); these locals are copied
			// straight into slots 3–10 in that order.
			double Td = AllOut[0];
			double Digital_Accuracy = AllOut[1];
			double DA_Accuracy = AllOut[2];
			double Drift = AllOut[3];
			double PEffect = AllOut[4];
			double Amb_Dig_Acc = AllOut[5];
			double Amb_temp_DA_Acc = AllOut[6];
			double Tamb_Unc = AllOut[7];

			double Cal_Tol = 0;
			double ADC_Acc = 0;

			// AllOut has only 8 entries in digital mode, so indexes 8 and 9 are read only when
			// analogue.
			if (signal == 1)
			{
				Cal_Tol = AllOut[8];
				ADC_Acc = AllOut[9];

			}

			return new double[] { Unc[0],double.NaN, Unc[2], Td, Digital_Accuracy, DA_Accuracy, Drift, PEffect, Amb_Dig_Acc, Amb_temp_DA_Acc, Tamb_Unc, Cal_Tol, ADC_Acc };

		}


		/// <summary>
		/// Returns the adjusted copy of the selected transmitter row. When no row can be found (PRT
		/// only, an out-of-range element index or no table), it returns seven zeros, so only the
		/// element, calibration, installation and analogue terms remain.
		/// </summary>
		private double[] AlteredRow()
		{
			var row = GetRowFromTable();
			double[] alteredRow = null;

			if (row != null)
			{
				alteredRow = AlterRow(row);
			}

			if (row == null || alteredRow == null)
			{
				return new double[7];
			}
			return alteredRow;
		}

		/// <summary>
		/// Overwrites columns of the cloned row in place for models whose specifications depend on
		/// span or temperature. Models without a branch keep their stored row, and a null argument
		/// is returned unchanged.
		/// </summary>
		private double[] AlterRow(double[] inuse)
		{
			if(inuse!=null)
			{

				double TSpan = this.GetInput("Span").InputUnit;
				double T = temperatureInput.InputUnit;
				// T is the input's plain double, which the Fun_ helpers shift by 273.15, while
				// TLRV is read explicitly in °C for the inline formulas below.
				double TLRV =   temperatureInput.InputUnit[TemperatureUnits.Celcius];
				if (RosemountOption.BoolValue)
				{
					// Ambient column = 0.01 + max(0.0001·t, 0.010); at 50 °C this is 0.01 +
					// max(0.005, 0.010) = 0.02, and the floor governs below 100 °C.
					if(Rosemount_244R.BoolValue)
					{
						// TLRV is the temperature input in °C, so the ambient term scales with
						// Celsius.
						inuse[5] = 0.01 + Math.Max(0.0001 * TLRV, 0.010); 
						
					}
					else if (Rosemount_444.BoolValue)
					{
						// With a span of 100 the 60-month drift becomes 2.
						inuse[3] = 0.02 * TSpan;
					}
					else if (Rosemount_248.BoolValue)
					{
						// Digital accuracy is at least 0.1 % of span: the stored 0.2 stays for
						// span 100, and span 500 gives 0.5.
						inuse[1] = Math.Max(inuse[1], 0.001 * TSpan);
						// Ambient term floor of 0.004 % of span; at span 100 this is 0.004, so the
						// stored 0.006 remains.
						inuse[5] = Math.Max(inuse[5], 0.00004 * TSpan);
					}
					else if (Rosemount_648.BoolValue)
					{
						// At 50 °C, 0.0015·50 = 0.075, so max gives 0.15 and the drift is 0.375.
						inuse[3] = (Math.Max(0.15, 0.0015 * TLRV)) * 2.5; 
					}
				}else if(YokogawaOption.BoolValue)
				{
					if(Yokogawa_YTA110.BoolValue)
					{
						
						// Returns the D/A accuracy for column 2 and a second value that replaces
						// column 5.
						var YTA110A = Fun_YTA110A(T, TSpan, inuse);
						inuse[2] = YTA110A[0];
						inuse[5] = YTA110A[1];
					}
					else if(Yokogawa_YTA310Field.BoolValue)
					{
						// At 50 °C with the stored 0.015: 0.1·(0.015 + 0.0025) = 0.00175.
						inuse[5] = 0.1*(inuse[5]+ 0.00005*TLRV);
					}
					else if (Yokogawa_YTA310Hart.BoolValue)
					{
						// The element index changes the drift formula inside Fun_YTAHART.
						var el = GetRangeIndex();
						var TLRVY = (double)this.GetInput("LRV").InputUnit;

						var Yok = Fun_YTAHART(T, TSpan, TLRVY, inuse, el);
						inuse[2] = Yok[0];
						inuse[5] = Yok[1];
					}
				}else if(ABBOption.BoolValue)
				{
					if(ABB_TTH300.BoolValue)
					{
						// 5 · max(0.05, 0.05 % of span): span 100 gives 0.25, span 200 gives 0.5.
						inuse[3] =  5.0 * Math.Max(0.05, 0.0005 * TSpan);
					}
					else if(ABB_TR11.BoolValue)
					{
						double TLRVAbb = this.GetInput("LRV").InputUnit;
						var ABB = Fun_TR11(TSpan, TLRVAbb);
						inuse[1] = ABB[0];
						inuse[3] = ABB[1];
					}
					else if (ABB_TS11.BoolValue)
					{

						// Fills columns 2, 3 and 6 from the span and the temperature.
						var ABBTS11 = Fun_TS11(T, TSpan);
						inuse[2] = ABBTS11[0];
						inuse[3] = ABBTS11[1];
						inuse[6] = ABBTS11[2];
					}
					else if (ABB_2010TC.BoolValue)
					{
						// Span 100 gives a drift of 0.25.
						inuse[3] = 0.0025 * TSpan;
					}
				}
				else if (HoneywellOption.BoolValue)
				{
					if(Honeywell_STT250.BoolValue)
					{
						// Same rule as the first model of the earlier group: span 100 gives 0.25.
						inuse[3] = 5.0 * Math.Max(0.05, 0.0005 * TSpan);
					}
				}
				else if (SandeliusOption.BoolValue)
				{
					if(Sandelius_PR5333.BoolValue)
					{
						// The 0.5 floor holds until the span reaches 5000; the ambient floor of
						// 0.05 holds until 500.
						inuse[1] = Math.Max(0.5, 0.0001 * TSpan);
						inuse[5] = Math.Max(0.05, 0.0001 * TSpan);
					}else if(Sandelius_PR5333A.BoolValue)
					{
						// Unlike the previous model, 0.1 % of span here exceeds the 0.5 floor
						// above a span of 500.
						inuse[1] = Math.Max(0.5, 0.001 * TSpan);
						inuse[5] = Math.Max(0.05, 0.0001 * TSpan);
					}
				}else if(FujiOption.BoolValue)
				{
					if(Fuji_FRC.BoolValue)
					{
						// Span 100 gives 0.15 and span 150 gives 0.1. A zero span makes 15/TSpan
						// positive infinity, which Max then returns.
						inuse[2] = Math.Max(0.1, 15.0 / TSpan);
					}
				}
			}
			return inuse;
		}

		/// <summary>
		/// The unspecified manufacturer takes precedence over any table; otherwise the row comes
		/// from the selected model's table at the active element index, or null.
		/// </summary>
		private double[] GetRowFromTable()
		{
			if(UnspecifiedOption.BoolValue)
			{
				// Column order matches the table layout. Column 2 (D/A) and column 5 are 0, Drift
				// is multiplied by 5 (per year to 60 months), and the percent inputs are read in
				// percent so they match the stored tables.
				return new double[] { this.GetInput("T_max").InputUnit[TemperatureUnits.Celcius], this.GetInput("Dig_Acc").Value, 0, this.GetInput("Drift").Value * 5, this.GetInput("Volt_eff").InputUnit[FactorUnits.PerCent], 0, this.GetInput("Amb_temp_DA_Acc").InputUnit[FactorUnits.PerCent] };
			}
			double[][] TransmitterChosen = GetDataTable();
			if (TransmitterChosen != null)
			{
				var ind = GetRangeIndex();
				if (ind >= 0 && ind < TransmitterChosen.Length)
				{
					// Cloned because AlterRow writes into the row; without the copy, adjustments
					// would accumulate in the shared tables across recalculations.
					return (double[])TransmitterChosen[ind].Clone();
				}
			}
			return null;

		}

		/// <summary>
		/// Finds the first active group named "Element" and returns the position of its selected
		/// option, or -1 when no element group is active.
		/// </summary>
		private int GetRangeIndex()
		{
			var eles = OptionGroups.Where(x => x.Name == "Element")?.ToList();
			if (eles != null)
			{
				foreach (IOptionGroup ele in eles)
				{
					var e = (OptionGroup)ele;
					if (e.IsActive)
					{
						// If more than one element group were active, the first in OptionGroups
						// order would win.
						return e.Options.IndexOf(e.Options.Where(x => x.BoolValue).FirstOrDefault());

					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Chooses the selected model of the first set manufacturer in a fixed order and returns
		/// its attached table. PRT, Unspecified or no selection yield null.
		/// </summary>
		double[][] GetDataTable()
		{
			Option t;
			if(RosemountOption.BoolValue)
			{
				t = (Option)RosemountModels.Options.Where(x => x.BoolValue).FirstOrDefault();

			}else if(ThermoOption.BoolValue)
			{
				t = (Option)ThermoModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else if (PheonixOption.BoolValue)
			{
				t = (Option)PheonixModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else if (YokogawaOption.BoolValue)
			{
				t = (Option)YokogawaModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else if (ABBOption.BoolValue)
			{
				t = (Option)ABBModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else if (HoneywellOption.BoolValue)
			{
				t = (Option)HoneywellModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else if (SandeliusOption.BoolValue)
			{
				t = (Option)SandeliusModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else if (FujiOption.BoolValue)
			{
				t = (Option)FujiModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else if (SolartronISAOption.BoolValue)
			{
				t = (Option)SolartronISAModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}else if (EndressHauserOption.BoolValue)
			{
				t = (Option)EndressHauserModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else
				t = null;
			if (t != null)
			{
				// The cast assumes every model option was attached a double[][] through
				// AddDataOption.
				return (double[][])t.AttachedData;
			}
			return null;
		}



		#endregion
		#region Tables
		/// <summary>
		/// Builds the component table: the values are converted into the temperature-difference
		/// unit matching the temperature input's unit. Rows list value, distribution, divisor and
		/// value/divisor per component, followed by a blank row and the combined standard
		/// uncertainty.
		/// </summary>
		void UpdateInputTable()
		{
			var temperatureUnit = temperatureInput.Units;
			// Maps the temperature input's unit to its difference unit, so °C input gives °C
			// differences and the symbol carries a leading space.
			var tempdiffUnit =  CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)temperatureUnit);
			var temperatureUnitSymbol = $" {EnumHelper.GetDescription(tempdiffUnit)}";
			DataTable InputData = CommonFunctions.CreateInputTableAndColumns();
			var Outputs = this.CalculateOutputs();



			// Slots 4, 6 and 10 are converted from the units of Dig_Acc, Drift and Inst; every
			// other slot, including the NaN in slot 1, is treated as a kelvin difference.
			for (int i = 0; i < Outputs.Length; i++)
			{
				switch (i)
				{
					case 4:
						var commonUnitType = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)this.GetInput("Dig_Acc").Units);
						Outputs[i] = new UTTemperatureDifference().Convert(Outputs[i], commonUnitType, tempdiffUnit);
						break;
					case 6:
						commonUnitType = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)this.GetInput("Drift").Units);
						Outputs[i] = new UTTemperatureDifference().Convert(Outputs[i], commonUnitType, tempdiffUnit);
						break;
					case 10:
						commonUnitType = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)this.GetInput("Inst").Units);
						Outputs[i] = new UTTemperatureDifference().Convert(Outputs[i], commonUnitType, tempdiffUnit);
						break;
					default:
						Outputs[i] = new UTTemperatureDifference().Convert(Outputs[i],  TemperatureDifferenceUnits.Kelvin, tempdiffUnit);
						break;
				}
			}

			// Columns per row: symbol, description, value, distribution, divisor, value ÷ divisor,
			// a fixed 1, then value ÷ divisor again. The divisors come from the 10-entry PdDiv
			// field.
			var row = InputData.NewRow();
			row[0] = "U(rtd)";
			row[1] = "RTD accuracy";
			row[2] = Outputs[3].ToString() + temperatureUnitSymbol;
			row[3] = "Normal";
			row[4] = PdDiv[0];

			row[5] = (Outputs[3] / PdDiv[0]).ToString() + temperatureUnitSymbol;
			row[6] = 1;
			row[7] = (Outputs[3] / PdDiv[0]).ToString() + temperatureUnitSymbol;
			InputData.Rows.Add(row);
			row = InputData.NewRow();
			row[0] = "U(da)";
			row[1] = "Transmitter digital accuracy";
			row[2] = Outputs[4].ToString() + temperatureUnitSymbol;
			row[3] = "Normal";
			row[4] = PdDiv[1];
			row[5] = (Outputs[4] / PdDiv[1]).ToString() + temperatureUnitSymbol;
			row[6] = 1;
			row[7] = (Outputs[4] / PdDiv[1]).ToString() + temperatureUnitSymbol;
			InputData.Rows.Add(row);
			row = InputData.NewRow();
			row[0] = "U(ps)";
			row[1] = "Power supply effect";
			row[2] = Outputs[5].ToString() + temperatureUnitSymbol;
			row[3] = "Normal";
			row[4] = PdDiv[2];
			row[5] = (Outputs[5] / PdDiv[2]).ToString() + temperatureUnitSymbol;
			row[6] = 1;
			row[7] = (Outputs[5] / PdDiv[2]).ToString() + temperatureUnitSymbol;
			InputData.Rows.Add(row);
			row = InputData.NewRow();
			row[0] = "U(d)";
			row[1] = "Drift (stability)";
			row[2] = Outputs[6].ToString() + temperatureUnitSymbol;
			row[3] = "Normal";
			row[4] = PdDiv[3];
			row[5] = (Outputs[6] / PdDiv[3]).ToString() + temperatureUnitSymbol;
			row[6] = 1;
			row[7] = (Outputs[6] / PdDiv[3]).ToString() + temperatureUnitSymbol;
			InputData.Rows.Add(row);
			row = InputData.NewRow();
			row[0] = "U(tamb)";
			row[1] = "Ambient temperature effect";
			row[2] = Outputs[7].ToString() + temperatureUnitSymbol;
			row[3] = "Normal";
			row[4] = PdDiv[4];
			row[5] = (Outputs[7] / PdDiv[4]).ToString() + temperatureUnitSymbol;
			row[6] = 1;
			row[7] = (Outputs[7] / PdDiv[4]).ToString() + temperatureUnitSymbol;
			InputData.Rows.Add(row);


			row = InputData.NewRow();
			row[0] = "U(cal)";
			row[1] = "Transmitter calibration";
			row[2] = Outputs[8].ToString() + temperatureUnitSymbol;
			row[3] = "Normal";
			row[4] = PdDiv[5];
			row[5] = (Outputs[8] / PdDiv[5]).ToString() + temperatureUnitSymbol;
			row[6] = 1;
			row[7] = (Outputs[8] / PdDiv[5]).ToString() + temperatureUnitSymbol;
			InputData.Rows.Add(row);
			row = InputData.NewRow();
			row[0] = "U(tol)";
			row[1] = "Transmitter calibration tolerance";
			row[2] = Outputs[9].ToString() + temperatureUnitSymbol;
			row[3] = "Rectangular";
			row[4] = PdDiv[6];
			row[5] = (Outputs[9] / PdDiv[6]).ToString() + temperatureUnitSymbol;
			row[6] = 1;
			row[7] = (Outputs[9] / PdDiv[6]).ToString() + temperatureUnitSymbol;
			InputData.Rows.Add(row);
			row = InputData.NewRow();
			row[0] = "U(inst)";
			row[1] = "Installation effects";
			row[2] = Outputs[10].ToString() + temperatureUnitSymbol;
			row[3] = "Normal";
			row[4] = PdDiv[7];
			row[5] = (Outputs[10] / PdDiv[7]).ToString() + temperatureUnitSymbol;
			row[6] = 1;
			row[7] = (Outputs[10] / PdDiv[7]).ToString() + temperatureUnitSymbol;
			InputData.Rows.Add(row);
			// The resistor and ADC rows exist only in analogue mode, matching the components
			// Fun_TT_Unc adds.
			if(analogueOption.BoolValue)
			{
				row = InputData.NewRow();
				row[0] = "U(res)";
				row[1] = "Detector resistor tolerance";
				row[2] = Outputs[11].ToString() + temperatureUnitSymbol;
				row[3] = "Rectangular";
				row[4] = PdDiv[8];
				row[5] = (Outputs[11] / PdDiv[8]).ToString() + temperatureUnitSymbol;
				row[6] = 1;
				row[7] = (Outputs[11] / PdDiv[8]).ToString() + temperatureUnitSymbol;
				InputData.Rows.Add(row);
				row = InputData.NewRow();
				row[0] = "U(adc)";
				row[1] = "ADC resolution";
				row[2] = Outputs[12].ToString() + temperatureUnitSymbol;
				row[3] = "Rectangular";
				row[4] = PdDiv[9];
				row[5] = (Outputs[12] / PdDiv[9]).ToString() + temperatureUnitSymbol;
				row[6] = 1;
				row[7] = (Outputs[12] / PdDiv[9]).ToString() + temperatureUnitSymbol;
				InputData.Rows.Add(row);
			}
			// An empty row separates the components from the total.
			row = InputData.NewRow();
			InputData.Rows.Add(row);
			var unit = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)temperatureUnit);
			row = InputData.NewRow();
			row[6] = "√Σ(ci·ui)²";
			// Shows the magnitude of the StdAbsUnc output in the matching difference unit.
			row[7] = (Math.Sqrt(Math.Pow(GetOutput("StdAbsUnc").OutputUnit[unit],2))) .ToString()+ temperatureUnitSymbol;
			InputData.Rows.Add(row);
			//Display table
			this.InputTables = new List<UncertaintyTable>() { new UncertaintyTable() { Table = InputData } };
		}

		/// <summary>
		/// Builds the single-row summary: the temperature in its own unit, the standard and
		/// expanded uncertainties in the matching difference unit, and the coverage factor.
		/// </summary>
		void UpdateOutputTable()
		{
			var temperatureUnit = temperatureInput.Units;						
			//Generate the symbol for temperature
			var temperatureUnitSymbol = Mitevik.UnitConverter.EnumHelper.GetDescription(temperatureUnit);

			
			// The uncertainties are differences, so they use the difference unit derived from the
			// temperature unit rather than the temperature unit itself.
			var uct = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)temperatureUnit);
			var uctSymbol = Mitevik.UnitConverter.EnumHelper.GetDescription(uct);

			//Generate new datatable
			DataTable OutputData = CommonFunctions.CreateOutputTableAndColumns();

			//Remove the relative uncertainty column
			OutputData.Columns.Remove("Relative Uncertainty");
			// With "Relative Uncertainty" removed, the indexes 0–6 below address the remaining
			// columns.
			var row = OutputData.NewRow();

			row[0] = "U(t)";
			row[1] = CalcTitle;
			row[2] = String.Format("{0} {1}", GetOutput(CalcTitle).OutputUnit[temperatureUnit], temperatureUnitSymbol);
			row[3] = String.Format("{0} {1}", GetOutput("StdAbsUnc").OutputUnit[uct], uctSymbol);
			row[4] = "Normal";
			row[5] = (double)kfactor.InputUnit;
			row[6] = String.Format("{0} {1}",  GetOutput("ExpAbsUnc").OutputUnit[uct],uctSymbol);
			OutputData.Rows.Add(row);
			//Display output table
			this.OutputTable = OutputData;
		}
		#endregion


		#region Uncertainty Equations

		/// <summary>
		/// Example at 50 °C, span 100, stored D/A 0.14: U_acc = max(0.1, 0.14 + 0.02) = 0.16. Drift
		/// = max(0.001, 0.09/100) · 10 = 0.01.
		/// </summary>
		static double[] Fun_YTA110A(double T, double TSpan, double[] inuse)
		{
			T -= 273.15;
			var U_acc = Math.Max(0.1, (100.0 * inuse[2] / TSpan) + 0.02);
			var Drift = Math.Max(0.001, (0.08 + 0.0002 * Math.Abs(T)) / TSpan) * (TSpan / 10.0) ;
			return new double[] { U_acc, Drift };
		}

		/// <summary>
		/// Element 0 and every other index except 1 (including -1) use the 47/0.09 formula; element
		/// 1 uses 65/0.12. At 50 °C, span 100, LRV 0 °C, element 0: 0.0001·(47 + 4.5 + 8.8 + 3.5) =
		/// 0.00638.
		/// </summary>
		static double[] Fun_YTAHART(double T, double TSpan, double TLRV, double[] inuse, int Element)
		{
			T -= 273.15;
			TLRV -= 273.15;
			var U_acc = Math.Max(0.1, 100.0 * inuse[2] / TSpan + 0.02);
			double Drift ;

			switch(Element)
			{
				case 0:
					Drift = 0.0001 * (47.0 + 0.09 * T + 0.088 * TSpan + 0.07 * (T - TLRV));
					break;

				case 1:
					Drift = 0.0001 * (65.0 + 0.12 * T + 0.088 * TSpan + 0.07 * (T - TLRV));
					break;
				default:
					Drift = 0.0001 * (47.0 + 0.09 * T + 0.088 * TSpan + 0.07 * (T - TLRV));
					break;

			}
			return new double[] { U_acc, Drift };
		}

		/// <summary>
		/// The first branch is taken only when the shifted LRV is exactly 0, i.e. an LRV value of
		/// exactly 273.15; any other value uses the wider 0.15 / 0.15 % rule.
		/// </summary>
		static double[] Fun_TR11(double TSpan, double TLRV)
		{
			TLRV -= 273.15;
			double U_acc;
			if (TLRV == 0)
			{
				U_acc = Math.Max(0.1, 0.001 * TSpan);
			}
			else
			{
				U_acc = Math.Max(0.15, 0.0015 * TSpan);
			}

			double Drift = 5.0 * Math.Max(0.05, 0.0005 * TSpan);

			return new double[] { U_acc, Drift };

		}

		/// <summary>
		/// Example at 50 °C and span 100: U_acc = 0.2, Drift = 0.25, Jcidx = 0.005 + 0.0025 +
		/// 0.0063 = 0.0138.
		/// </summary>
		static double[] Fun_TS11(double T, double TSpan)
		{
			T -= 273.15;
			double U_acc = Math.Max(0.2, 0.002 * TSpan);
			double Drift = 5.0 * Math.Max(0.05, 0.0005 * TSpan);
			double Jcidx = 0.005 + 0.005 * (T / TSpan) + 0.63 / TSpan;
			return new double[] { U_acc, Drift, Jcidx };
		}

		/// <summary>
		/// Builds the component list in the fixed order matched by PdDiv, CalculateOutputs and
		/// UpdateInputTable, then combines it. Ten components for analogue, eight for digital;
		/// PDDiv and c must have the same length.
		/// </summary>
		static double[] Fun_TT_Unc(double T, double Tspan, double deltaT, double Inst, double deltaV,
			double cal_int, double Ucalref, double Ucaltol, double Urestol, double Uadcres,
			double[] PDDiv, double[] c, double[] TE, double[] inuse, double k, int signal, out double[] m_unc)
		{
			T -= 273.15;
			// Class A at 50 °C gives 0.15 + 0.002·50 = 0.25.
			double TE_Acc = TE[0] + TE[1] * Math.Abs(T);

			// The percent-per-volt effect scales with span: 0.005 / 100 · 100 · 5 V = 0.025.
			double PEffect = inuse[4] / 100.0 * Tspan * deltaV;
			// Digital and D/A ambient parts are added in quadrature: with 0.0015, 0.001 %, ΔT 10
			// and span 100, this is √(0.015² + 0.01²) ≈ 0.018.
			double Amb_temp_DA_Acc = Math.Sqrt(Math.Pow(inuse[5] * deltaT, 2) + Math.Pow((inuse[6] / 100.0) * Tspan * deltaT, 2));
			// Quadrature of the digital accuracy and the D/A percent of span: √(0.1² + 0.02²) ≈
			// 0.102.
			double DA_Accuracy = Math.Sqrt(Math.Pow(inuse[1], 2) + Math.Pow((inuse[2] / 100.0) * Tspan, 2));
			// The table drift covers 60 months and is scaled by the calibration interval: 1.25
			// with cal_int 12 gives 0.25.
			double Drift = inuse[3] * (cal_int / 60.0);

			double Cal_Tol = Ucalref * Tspan;
			double Cal_Tol_Limit = Ucaltol * Tspan;
			double Inst_Eff = Inst;
			// Scales with the Celsius temperature rather than the span, so it is negative below 0
			// °C and zero at 0 °C.
			double Res_Acc = Urestol * T;
			double ADC_Acc = Uadcres * Tspan;
			if (signal == 1)
			{
				m_unc = new double[] { TE_Acc, DA_Accuracy, PEffect, Drift, Amb_temp_DA_Acc, Cal_Tol, Cal_Tol_Limit, Inst_Eff, Res_Acc, ADC_Acc};
			}
			else
			{
				m_unc = new double[] { TE_Acc, DA_Accuracy, PEffect, Drift, Amb_temp_DA_Acc, Cal_Tol, Cal_Tol_Limit, Inst_Eff };
			}

			// T passed here is already shifted by 273.15; index 0 of the result is returned first
			// and index 2 last, with a NaN placeholder between them.
			var Output0 = CommonFunctions.Fun_Comb_Unc(m_unc, PDDiv, c, T, k);

			double Unc = Output0[0];
			double ExpAbsUncCal = Output0[2];

			return new double[] { Unc, double.NaN, ExpAbsUncCal };

		}
		#endregion
	}
}
