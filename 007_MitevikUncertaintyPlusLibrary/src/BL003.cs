/*
 * Estimates the uncertainty of a temperature measured with a resistance element, either alone or
 * through a transmitter, and lays the result out as an uncertainty budget. The Uncertainty option
 * picks one of three modes. User returns an entered expanded uncertainty. PRT builds a five-term
 * budget from the element class and drift. Calculated adds transmitter terms taken from per-model
 * data tables. For a transmitter, GetRowFromTable picks the row for the selected manufacturer,
 * model and element, AlterRow rewrites some columns with model formulas, and Fun_TT_Unc turns that
 * row and the inputs into contributors and combined results. CalculateOutputs feeds the output
 * lambdas and UpdateInputTable, which divides each contributor by its entry in the shared PdDiv
 * array that UpdatePdDiv sets for the selected model.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Library;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Calculation registered as BL-003. All selection state lives in the option and input objects
    /// created by the Init overrides, and the calculation methods below recompute their results
    /// from those objects on each call. The only exception is PdDiv, which UpdatePdDiv rewrites in
    /// place.
    /// </summary>
    public class BL003 : UncertaintyCalculation
    {
        /// <summary>
        /// Also used as the name of the temperature input and of the value output, so
        /// GetInput(CalcTitle) and GetOutput(CalcTitle) depend on this string.
        /// </summary>
        public const string CalcTitle = "Temperature";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so it is read day first.
        /// </summary>
        public const string CalcLastModified = "22/12/2022";

        /// <summary>
        /// Divisors that turn each contributor into a standard uncertainty, in Fun_TT_Unc's
        /// analogue contributor order: element, digital accuracy, power supply, drift, ambient,
        /// calibration, tolerance, installation, resistor, ADC. Entries 6, 8 and 9 are √3 for the
        /// rectangular terms. UpdatePdDiv rewrites entries 1–4, and UpdateInputTable reads all ten
        /// for its divisor column.
        /// </summary>
        private double[] PdDiv = new double[] { 2, 2, 2, 2, 2, 2, Math.Sqrt(3), 2, Math.Sqrt(3), Math.Sqrt(3) };

        private double[] Coefficients = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };

        /// <summary>
        /// Maximum element temperature in °C. It is used as the PRT-mode row maximum, in the URL
        /// intermediate and the temperature warning, and as the T_max default.
        /// </summary>
        private const double PRTTemperatureLimit = 850.0;

        /// <summary>
        /// Each row is {constant, per-degree coefficient} of the element tolerance, chosen by the
        /// Class option: 0 AA, 1 A, 2 B, 3 1/3 DIN, 4 1/10 DIN. Fun_TT_Unc computes TE[0] +
        /// TE[1]·|t|, so class A at 50 °C gives 0.15 + 0.002 × 50 = 0.25.
        /// </summary>
        private double[,] TBSEN60751 = new double[,] {
            { 0.10, 0.0017 },
            { 0.15, 0.0020 },
            { 0.30, 0.0050 },
            { 0.10, 0.0017 },
            { 0.03, 0.0005 }
        };

        /// <summary>
        /// Transmitter table layout, shared by every table below: one row per option of the model's
        /// Element group, in the same order (here PT100, PT200, PT500, PT1000). The seven columns,
        /// as labelled in InitOutputs, are: max temperature °C, digital accuracy °C, D/A accuracy %
        /// span, 60-month drift °C, voltage effect per V % span, ambient digital accuracy °C/°C,
        /// ambient D/A accuracy % span.
        /// </summary>
        private double[][] E3144P = new double[][] {
            new double[] { 850, 0.100, 0.020, 0.25, 0.005, 0.0015, 0.001 },
            new double[] { 850, 0.220, 0.020, 0.25, 0.005, 0.0023, 0.001 },
            new double[] { 850, 0.140, 0.020, 0.25, 0.005, 0.0015, 0.001 },
            new double[] { 300, 0.100, 0.020, 0.25, 0.005, 0.0015, 0.001 }
        };

        /// <summary>
        /// Four rows for the four 644 element options. This model's rows are used as stored, since
        /// AlterRow has no 644 branch.
        /// </summary>
        private double[][] E644 = new double[][] {
            new double[] { 850, 0.150, 0.030, 0.375, 0.005, 0.0030, 0.001 },
            new double[] { 850, 0.270, 0.030, 0.375, 0.005, 0.0040, 0.001 },
            new double[] { 850, 0.190, 0.030, 0.375, 0.005, 0.0030, 0.001 },
            new double[] { 300, 0.190, 0.030, 0.375, 0.005, 0.0030, 0.001 }
        };

        /// <summary>
        /// Single-row tables like this one belong to models whose Element group offers only PT100,
        /// so range index 0 always finds a row.
        /// </summary>
        private double[][] E3095M = new double[][] {
            new double[] { 816, 0.560, 0.000, 2.80, 0.005, 0.0000, 0.000 }
        };

        /// <summary>
        /// Column 5 is replaced in AlterRow by a temperature-dependent value, so its stored zero is
        /// not what reaches Fun_TT_Unc.
        /// </summary>
        private double[][] E244R = new double[][] {
            new double[] { 300, 0.000, 0.200, 1.00, 0.005, 0.0000, 0.000 }
        };

        /// <summary>
        /// Column 3 is replaced in AlterRow by 2 % of span, so its stored value is not what reaches
        /// Fun_TT_Unc.
        /// </summary>
        private double[][] E444 = new double[][] {
            new double[] { 225, 0.000, 0.200, 0.0, 0.005, 0.0060, 0.010 }
        };

        /// <summary>
        /// AlterRow raises columns 1 and 5 of these rows to span-based minimums.
        /// </summary>
        private double[][] E248 = new double[][] {
            new double[] { 850, 0.200, 0.000, 0.50, 0.005, 0.0060, 0.000 },
            new double[] { 850, 1.170, 0.000, 0.50, 0.005, 0.0180, 0.000 },
            new double[] { 850, 0.470, 0.000, 0.50, 0.005, 0.0180, 0.000 },
            new double[] { 300, 0.230, 0.000, 0.50, 0.005, 0.0100, 0.000 }
        };

        /// <summary>
        /// Column 3 of each row is replaced in AlterRow by a temperature-based drift.
        /// </summary>
        private double[][] E648 = new double[][] {
            new double[] { 850, 0.225, 0.000, 0.0, 0.000, 0.0045, 0.000 },
            new double[] { 850, 0.405, 0.000, 0.0, 0.000, 0.0060, 0.000 },
            new double[] { 850, 0.285, 0.000, 0.0, 0.000, 0.0045, 0.000 },
            new double[] { 300, 0.285, 0.000, 0.0, 0.000, 0.0045, 0.000 }
        };

        private double[][] ETR32 = new double[][] {
            new double[] { 850, 0.100, 0.040, 0.25, 0.000, 0.0030, 0.010 }
        };

        private double[][] EMCR = new double[][] {
            new double[] { 300, 0.000, 0.400, 0.0, 0.000, 0.0000, 0.000 }
        };

        /// <summary>
        /// Three rows to match the three YTA110 element options. Columns 2 and 5 are recomputed by
        /// Fun_YTA110A.
        /// </summary>
        private double[][] EYTA110 = new double[][] {
            new double[] { 850, 0.0, 0.14, 0.2, 0.005, 0.000, 0.000 },
            new double[] { 850, 0.0, 0.30, 0.2, 0.005, 0.000, 0.000 },
            new double[] { 850, 0.0, 0.20, 0.2, 0.005, 0.000, 0.000 }
        };

        /// <summary>
        /// Column 5 is rescaled in AlterRow with the temperature in °C.
        /// </summary>
        private double[][] EYTAField = new double[][] {
            new double[] { 850, 0.100, 0.000, 0.2, 0.005, 0.0150, 0.000 },
            new double[] { 850, 0.220, 0.000, 0.2, 0.005, 0.0230, 0.000 },
            new double[] { 850, 0.140, 0.000, 0.2, 0.005, 0.0150, 0.000 }
        };

        /// <summary>
        /// Columns 2 and 5 are recomputed by Fun_YTAHART, which also reads the element index and
        /// LRV.
        /// </summary>
        private double[][] EYTAHart = new double[][] {
            new double[] { 850, 0.000, 0.14, 0.2, 0.005, 0.000, 0.000 },
            new double[] { 850, 0.000, 0.30, 0.2, 0.005, 0.000, 0.000 },
            new double[] { 850, 0.000, 0.20, 0.2, 0.005, 0.000, 0.000 }
        };

        /// <summary>
        /// Column 3 of each row is replaced in AlterRow by a span-based drift.
        /// </summary>
        private double[][] ETTH300 = new double[][] {
            new double[] { 850, 0.080, 0.050, 0.0, 0.001, 0.0040, 0.003 },
            new double[] { 850, 0.240, 0.050, 0.0, 0.001, 0.0200, 0.003 },
            new double[] { 850, 0.160, 0.050, 0.0, 0.001, 0.0080, 0.003 },
            new double[] { 850, 0.080, 0.050, 0.0, 0.001, 0.0040, 0.003 }
        };

        /// <summary>
        /// Columns 1 and 3 are recomputed by Fun_TR11 from span and LRV.
        /// </summary>
        private double[][] ETR11 = new double[][] {
            new double[] { 850, 0.100, 0.100, 0.25, 0.000, 0.0100, 0.010 }
        };

        /// <summary>
        /// Columns 2, 3 and 6 are recomputed by Fun_TS11.
        /// </summary>
        private double[][] ETS11 = new double[][] {
            new double[] { 850, 0.000, 0.000, 0.0, 0.001, 0.0000, 0.000 }
        };

        private double[][] E2010TC = new double[][] {
            new double[] { 850, 0.300, 0.000, 0.0, 0.005, 0.0000, 0.000 }
        };

        /// <summary>
        /// Two rows to match the two STT250 element options, PT100 and PT200.
        /// </summary>
        private double[][] ESST250 = new double[][] {
            new double[] { 850, 0.150, 0.025, 0.0, 0.005, 0.0150, 0.0045 },
            new double[] { 850, 0.300, 0.025, 0.0, 0.005, 0.0150, 0.0045 }
        };

        /// <summary>
        /// Columns 1 and 5 are replaced in AlterRow with span-based floors.
        /// </summary>
        private double[][] EPR5333 = new double[][] {
            new double[] { 850, 0.000, 0.000, 0.0, 0.005, 0.0000, 0.000 }
        };

        private double[][] EPR5333A = new double[][] {
            new double[] { 850, 0.000, 0.000, 0.0, 0.005, 0.0000, 0.000 }
        };

        /// <summary>
        /// Column 2 is replaced in AlterRow by max(0.1, 15 / span).
        /// </summary>
        private double[][] EFRC = new double[][] {
            new double[] { 850, 0.000, 0.000, 0.0, 0.003, 0.0000, 0.015 }
        };

        /// <summary>
        /// Used unchanged; its 150 °C maximum makes the temperature warning fire above that.
        /// </summary>
        private double[][] ESST3010T = new double[][] {
            new double[] { 150, 0.000, 0.300, 0.5, 0.001, 0.0000, 0.006 }
        };

        private double[][] E_TMT162R = new double[][] {
            new double[] { 600, 0.100, 0.020, 0.0, 0.000, 0.0000, 0.000 }
        };

        /// <summary>
        /// Columns 2 and 5 are recomputed by Fun_YTA610. Selecting this model, or YTA710, also
        /// switches PdDiv entries 1–4 to 3.
        /// </summary>
        private double[][] E_YTA_610 = new double[][] {
            new double[] { 850, 0.0, 0.14, 0.25, 0.005, 0.000, 0.000 },
            new double[] { 850, 0.0, 0.25, 0.25, 0.005, 0.000, 0.000 },
            new double[] { 850, 0.0, 0.18, 0.25, 0.005, 0.000, 0.000 }
        };

        /// <summary>
        /// Columns 2 and 5 are recomputed by Fun_YTA710, whose column-2 formula has no 0.1 floor.
        /// </summary>
        private double[][] E_YTA_710 = new double[][] {
            new double[] { 850, 0.0, 0.10, 0.20, 0.005, 0.000, 0.000 },
            new double[] { 850, 0.0, 0.22, 0.20, 0.005, 0.000, 0.000 },
            new double[] { 850, 0.0, 0.14, 0.20, 0.005, 0.000, 0.000 }
        };

        public BL003()
        {
            UncertaintyRef = "BL-003";
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            OptionsTitle = "Transmitter";

            // Hands the two table builders to the base class through these delegate properties.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Builds both tables once. They read temperatureInput, kfactor and the option fields,
            // which only the Init overrides assign, so those must already have run before the
            // constructor body.
            UpdateInputTable();
            UpdateOutputTable();
        }

        #region Class Fields

        /// <summary>
        /// Coverage factor. It divides a user-entered expanded uncertainty, is passed to
        /// Fun_Comb_Unc as k, and is shown in the output table.
        /// </summary>
        Input kfactor;

        Input temperatureInput;

        /// <summary>
        /// Class options pick the TBSEN60751 row in CalculateOutputs. Class B is not tested
        /// directly; it is the fallback when none of the other four is selected.
        /// </summary>
        Option ClassAAOption;

        Option ClassAOption;

        Option ClassBOption;

        Option ClassDin13Option;

        Option ClassDin110Option;

        /// <summary>
        /// The calculation tests only analogueOption. The digital path is taken whenever
        /// analogueOption is false.
        /// </summary>
        Option digitalOption;

        Option analogueOption;

        /// <summary>
        /// Manufacturer radio group. GetDataTable, AlterRow and UpdatePdDiv branch on which of its
        /// options is selected.
        /// </summary>
        OptionGroup ManufacturerOptions;

        /// <summary>
        /// Per-manufacturer model groups. Each option carries its transmitter table as attached
        /// data.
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

        /// <summary>
        /// Manufacturer options. Each activates its model group, and Unspecified instead activates
        /// the manual transmitter inputs.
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

        Option UnspecifiedOption;

        /// <summary>
        /// Model options. Each activates its own Element group, and AlterRow and UpdatePdDiv test
        /// them directly.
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

        Option Yokogawa_YTA610;

        Option Yokogawa_YTA710;

        Option ABB_TTH300;

        Option ABB_TR11;

        Option ABB_TS11;

        Option ABB_2010TC;

        Option Honeywell_STT250;

        Option Sandelius_PR5333;

        Option Sandelius_PR5333A;

        Option Fuji_FRC;

        Option EndressHauser_TMT162R;

        Option SolartronISA_SST3010T;

        /// <summary>
        /// Element groups, one per model. All are created with "Element" as their second string,
        /// which is what GetRangeIndex filters on.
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

        OptionGroup Yokogawa_YTA610Ranges;

        OptionGroup Yokogawa_YTA710Ranges;

        OptionGroup ABB_TTH300Ranges;

        OptionGroup ABB_TR11Ranges;

        OptionGroup ABB_TS11Ranges;

        OptionGroup ABB_2010TCRanges;

        OptionGroup Honeywell_STT250Ranges;

        OptionGroup Sandelius_PR5333Ranges;

        OptionGroup Sandelius_PR5333ARanges;

        OptionGroup Fuji_FRCRanges;

        OptionGroup SolartronISA_SST3010TRanges;

        OptionGroup EndressHauser_TMT162RRanges;

        #endregion

        #region Base Method Overloads

        /// <summary>
        /// In every group created here exactly one option is given true as the second AddOption
        /// argument: Calculated, AA, Analogue, Yokogawa, each group's first model and each group's
        /// PT100. Visibility between groups is wired in InitActivations.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup group;

            // The three modes are fetched by the names "Calculated", "PRT" and "User" throughout
            // the class, so those strings must stay as they are.
            group = AddOptionGroup(OptionGroupType.Radio, "Uncertainty", true);

            group.AddOption("Calculated", true, true, "Transmitter");
            group.AddOption("PRT", false, true, "PRT only");
            group.AddOption("User", false, true, "User entered");

            // The Class group is looked up by name only in InitActivations. The calculation uses
            // the option fields instead.
            group = AddOptionGroup(OptionGroupType.Radio, "Class", false);

            ClassAAOption = group.AddOption("AA", true, true);
            ClassAOption = group.AddOption("A", false, true);
            ClassBOption = group.AddOption("B", false, true);
            ClassDin13Option = group.AddOption("1/3 DIN", false, true);
            ClassDin110Option = group.AddOption("1/10 DIN", false, true);

            // Analogue adds the resistor and ADC contributors. Digital leaves an eight-term
            // budget.
            group = AddOptionGroup(OptionGroupType.Radio, "Signal", false);

            digitalOption = group.AddOption("Digital", false, true);
            analogueOption = group.AddOption("Analogue", true, true);

            // The order options are added here does not affect GetDataTable, which tests
            // manufacturers in its own order. Unspecified has no model group.
            ManufacturerOptions = AddOptionGroup(OptionGroupType.Radio, "Manufacturer", false);

            ABBOption = ManufacturerOptions.AddOption("ABB", false, true);
            EndressHauserOption = ManufacturerOptions.AddOption("EH", false, true, "Endress + Hauser");
            FujiOption = ManufacturerOptions.AddOption("Fuji", false, true);
            HoneywellOption = ManufacturerOptions.AddOption("Honeywell", false, true);
            PheonixOption = ManufacturerOptions.AddOption("Pheonix", false, true);
            RosemountOption = ManufacturerOptions.AddOption("Rosemount", false, true);
            SandeliusOption = ManufacturerOptions.AddOption("Sand", false, true, "Sandelius/PR");
            SolartronISAOption = ManufacturerOptions.AddOption("Solartron", false, true);
            ThermoOption = ManufacturerOptions.AddOption("Thermo", false, true, "Thermo Instruments");
            YokogawaOption = ManufacturerOptions.AddOption("Yokogawa", true, true);
            UnspecifiedOption = ManufacturerOptions.AddOption("Unspecified", false, true);

            // AddDataOption attaches each model's table. GetDataTable casts AttachedData back to
            // double[][], so any data attached here must have that type.
            RosemountModels = AddOptionGroup(OptionGroupType.Radio, "RosemountModels", "Model", false);
            Rosemount_3144P = RosemountModels.AddDataOption("3144P", true, true, E3144P);
            Rosemount_644 = RosemountModels.AddDataOption("644", false, true, E644);
            Rosemount_3095M = RosemountModels.AddDataOption("3095M", false, true, E3095M);
            Rosemount_244R = RosemountModels.AddDataOption("244R", false, true, E244R);
            Rosemount_444 = RosemountModels.AddDataOption("444", false, true, E444);
            Rosemount_248 = RosemountModels.AddDataOption("248", false, true, E248);
            Rosemount_648 = RosemountModels.AddDataOption("648", false, true, E648);

            ThermoModels = AddOptionGroup(OptionGroupType.Radio, "ThermoModels", "Model", false);
            Thermo_TR32 = ThermoModels.AddDataOption("TR32", true, true, ETR32);
            PheonixModels = AddOptionGroup(OptionGroupType.Radio, "PheonixModels", "Model", false);
            Pheonix_MCR = PheonixModels.AddDataOption("MCR", true, true, EMCR);

            YokogawaModels = AddOptionGroup(OptionGroupType.Radio, "YokogawaModels", "Model", false);
            Yokogawa_YTA110 = YokogawaModels.AddDataOption("YTA110", true, true, EYTA110);
            // These options use the overload with a separate key and display text, so the key
            // differs from the label shown.
            Yokogawa_YTA310Field = YokogawaModels.AddDataOption("YTA310320F", "YTA310/320 Fieldbus", false, true, EYTAField);
            Yokogawa_YTA310Hart = YokogawaModels.AddDataOption("YTA310320H", "YTA310/320 HART", false, true, EYTAHart);
            Yokogawa_YTA610 = YokogawaModels.AddDataOption("YTA610", "YTA610", false, true, E_YTA_610);
            Yokogawa_YTA710 = YokogawaModels.AddDataOption("YTA710", "YTA710", false, true, E_YTA_710);

            ABBModels = AddOptionGroup(OptionGroupType.Radio, "ABBModels", "Model", false);
            ABB_TTH300 = ABBModels.AddDataOption("TTH300", true, true, ETTH300);
            ABB_TR11 = ABBModels.AddDataOption("TR11", "TR11,TR01-EX", false, true, ETR11);
            ABB_TS11 = ABBModels.AddDataOption("TS11", false, true, ETS11);
            ABB_2010TC = ABBModels.AddDataOption("2010TC", false, true, E2010TC);
            
            HoneywellModels = AddOptionGroup(OptionGroupType.Radio, "HoneywellModels", "Model", false);
            Honeywell_STT250 = HoneywellModels.AddDataOption("STT250", true, true, ESST250);
            SandeliusModels = AddOptionGroup(OptionGroupType.Radio, "SandModels", "Model", false);
            Sandelius_PR5333 = SandeliusModels.AddDataOption("PR5333", true, true, EPR5333);
            Sandelius_PR5333A = SandeliusModels.AddDataOption("PR5333A", false, true, EPR5333A);
            FujiModels = AddOptionGroup(OptionGroupType.Radio, "FujiModels", "Model", false);
            Fuji_FRC = FujiModels.AddDataOption("FRC", true, true, EFRC);
            SolartronISAModels = AddOptionGroup(OptionGroupType.Radio, "SolISAModels", "Model", false);
            SolartronISA_SST3010T = SolartronISAModels.AddDataOption("SST3010T", true, true, ESST3010T);
            EndressHauserModels = AddOptionGroup(OptionGroupType.Radio, "EHModels", "Model", false);
            EndressHauser_TMT162R = EndressHauserModels.AddDataOption("TMT162R", true, true, E_TMT162R);

            // Option order must match the row order of the model's table, because GetRangeIndex
            // returns a position that indexes the table. For example, PT500 is position 2 and
            // selects the third row of E3144P.
            Rosemount_3144PRanges = AddOptionGroup(OptionGroupType.Radio, "3144P_Ranges", "Element", false);
            Rosemount_3144PRanges.AddOption("PT100", true, true);
            Rosemount_3144PRanges.AddOption("PT200", false, true);
            Rosemount_3144PRanges.AddOption("PT500", false, true);
            Rosemount_3144PRanges.AddOption("PT1000", false, true);

            Rosemount_644Ranges = AddOptionGroup(OptionGroupType.Radio, "644_Ranges", "Element", false);
            Rosemount_644Ranges.AddOption("PT100", true, true);
            Rosemount_644Ranges.AddOption("PT200", false, true);
            Rosemount_644Ranges.AddOption("PT500", false, true);
            Rosemount_644Ranges.AddOption("PT1000", false, true);

            Rosemount_3095MRanges = AddOptionGroup(OptionGroupType.Radio, "3095M_Ranges", "Element", false);
            Rosemount_3095MRanges.AddOption("PT100", true, true);

            Rosemount_244RRanges = AddOptionGroup(OptionGroupType.Radio, "244R_Ranges", "Element", false);
            Rosemount_244RRanges.AddOption("PT100", true, true);

            Rosemount_444Ranges = AddOptionGroup(OptionGroupType.Radio, "444_Ranges", "Element", false);
            Rosemount_444Ranges.AddOption("PT100", true, true);

            Rosemount_248Ranges = AddOptionGroup(OptionGroupType.Radio, "248_Ranges", "Element", false);
            Rosemount_248Ranges.AddOption("PT100", true, true);
            Rosemount_248Ranges.AddOption("PT200", false, true);
            Rosemount_248Ranges.AddOption("PT500", false, true);
            Rosemount_248Ranges.AddOption("PT1000", false, true);

            Rosemount_648Ranges = AddOptionGroup(OptionGroupType.Radio, "648_Ranges", "Element", false);
            Rosemount_648Ranges.AddOption("PT100", true, true);
            Rosemount_648Ranges.AddOption("PT200", false, true);
            Rosemount_648Ranges.AddOption("PT500", false, true);
            Rosemount_648Ranges.AddOption("PT1000", false, true);

            Thermo_TR32Ranges = AddOptionGroup(OptionGroupType.Radio, "TR32_Ranges", "Element", false);
            Thermo_TR32Ranges.AddOption("PT100", true, true);

            Pheonix_MCRRanges = AddOptionGroup(OptionGroupType.Radio, "MCR_Ranges", "Element", false);
            Pheonix_MCRRanges.AddOption("PT100", true, true);

            // Three options, matching the three rows of EYTA110.
            Yokogawa_YTA110Ranges = AddOptionGroup(OptionGroupType.Radio, "YTA110_Ranges", "Element", false);
            Yokogawa_YTA110Ranges.AddOption("PT100", true, true);
            Yokogawa_YTA110Ranges.AddOption("PT200", false, true);
            Yokogawa_YTA110Ranges.AddOption("PT500", false, true);

            Yokogawa_YTA310FieldRanges = AddOptionGroup(OptionGroupType.Radio, "YTA310Field_Ranges", "Element", false);
            Yokogawa_YTA310FieldRanges.AddOption("PT100", true, true);
            Yokogawa_YTA310FieldRanges.AddOption("PT200", false, true);
            Yokogawa_YTA310FieldRanges.AddOption("PT500", false, true);

            Yokogawa_YTA310HartRanges = AddOptionGroup(OptionGroupType.Radio, "YTA310Hart_Ranges", "Element", false);
            Yokogawa_YTA310HartRanges.AddOption("PT100", true, true);
            Yokogawa_YTA310HartRanges.AddOption("PT200", false, true);
            Yokogawa_YTA310HartRanges.AddOption("PT500", false, true);

            Yokogawa_YTA610Ranges = AddOptionGroup(OptionGroupType.Radio, "YTA610_Ranges", "Element", false);
            Yokogawa_YTA610Ranges.AddOption("PT100", true, true);
            Yokogawa_YTA610Ranges.AddOption("PT200", false, true);
            Yokogawa_YTA610Ranges.AddOption("PT500", false, true);

            Yokogawa_YTA710Ranges = AddOptionGroup(OptionGroupType.Radio, "YTA610_Ranges", "Element", false);
            Yokogawa_YTA710Ranges.AddOption("PT100", true, true);
            Yokogawa_YTA710Ranges.AddOption("PT200", false, true);
            Yokogawa_YTA710Ranges.AddOption("PT500", false, true);

            ABB_TTH300Ranges = AddOptionGroup(OptionGroupType.Radio, "TTH300_Ranges", "Element", false);
            ABB_TTH300Ranges.AddOption("PT100", true, true);
            ABB_TTH300Ranges.AddOption("PT200", false, true);
            ABB_TTH300Ranges.AddOption("PT500", false, true);
            ABB_TTH300Ranges.AddOption("PT1000", false, true);

            ABB_TR11Ranges = AddOptionGroup(OptionGroupType.Radio, "TR11_Ranges", "Element", false);
            ABB_TR11Ranges.AddOption("PT100", true, true);

            ABB_TS11Ranges = AddOptionGroup(OptionGroupType.Radio, "TS11_Ranges", "Element", false);
            ABB_TS11Ranges.AddOption("PT100", true, true);

            ABB_2010TCRanges = AddOptionGroup(OptionGroupType.Radio, "2010TC_Ranges", "Element", false);
            ABB_2010TCRanges.AddOption("PT100", true, true);

            // Two options, matching the two rows of ESST250.
            Honeywell_STT250Ranges = AddOptionGroup(OptionGroupType.Radio, "STT250", "Element", false);
            Honeywell_STT250Ranges.AddOption("PT100", true, true);
            Honeywell_STT250Ranges.AddOption("PT200", false, true);

            Sandelius_PR5333Ranges = AddOptionGroup(OptionGroupType.Radio, "PR5333_Ranges", "Element", false);
            Sandelius_PR5333Ranges.AddOption("PT100", true, true);

            Sandelius_PR5333ARanges = AddOptionGroup(OptionGroupType.Radio, "PR5333A_Ranges", "Element", false);
            Sandelius_PR5333ARanges.AddOption("PT100", true, true);

            Fuji_FRCRanges = AddOptionGroup(OptionGroupType.Radio, "FRC_Ranges", "Element", false);
            Fuji_FRCRanges.AddOption("PT100", true, true);

            SolartronISA_SST3010TRanges = AddOptionGroup(OptionGroupType.Radio, "SST3010T_Ranges", "Element", false);
            SolartronISA_SST3010TRanges.AddOption("PT100", true, true);

            EndressHauser_TMT162RRanges = AddOptionGroup(OptionGroupType.Radio, "TMT162R_Ranges", "Element", false);
            EndressHauser_TMT162RRanges.AddOption("PT100", true, true);
        }

        /// <summary>
        /// Declares the user inputs. Those under "Transmitter" are read only for an Unspecified
        /// manufacturer.
        /// </summary>
        protected override void InitInputs()
        {
            // Default k = 2, so the default standard uncertainty is half the expanded one.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);

            // Default 50 °C. Its InputUnit is read in Kelvin (the Fun_ methods subtract 273.15),
            // while AlterRow and TemperatureMessage ask for Celsius explicitly.
            temperatureInput = AddInput("Inputs", CalcTitle, 50, true, new UTTemperature(), TemperatureUnits.Celcius);

            temperatureInput.Description = "The temperature at which the uncertainty is estimated";

            // Default 100 K. Several model formulas divide by it, so a zero span gives infinite or
            // NaN values.
            AddInput("Inputs", "Span", 100, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);

            // Read only on the YTA310/320 HART and TR11 paths, which are also the only options
            // that activate it.
            AddInput("Inputs", "LRV", "Lower range value", 0, false, new UTTemperature(), TemperatureUnits.Celcius);

            // CalculateOutputs reads this through Value rather than InputUnit. UpdateInputTable
            // converts its table row from this input's own units.
            AddInput("Inputs", "Inst", "Installation effect", 0.1, false, new UTTemperature(), TemperatureUnits.Celcius).Description = "Installation effects due to thermal gradients and immersion errors";

            // A percentage of span. Fun_TT_Unc multiplies it by the span to get the calibration
            // term.
            Input ucalref = AddInput("Inputs", "Inputs", "Ucalref", "Calibration uncertainty", 0.1, false, new UTFactor(), FactorUnits.PerCent, () => "(of span)");
            ucalref.Description = "The calibration uncertainty in the calibration of the temperature elemet";
            ucalref.WarningSeverity = WarningSeverity.Warning;

            Input ucaltol = AddInput("Inputs", "Inputs", "Ucaltol", "Calibration tolerance", 0.25, false, new UTFactor(), FactorUnits.PerCent, () => "(of span)");
            ucaltol.Description = "The tolerance/acceptance limit for the temperature element calibration";
            ucaltol.WarningSeverity = WarningSeverity.Warning;

            // Fun_TT_Unc scales the 60-month drift column by CalInt / 60, so the interval sets
            // what share of that drift is counted.
            AddInput("Inputs", "CalInt", "Calibration interval", 12, false, new UTInterval(), IntervalUnits.Month).Description = "The interval between temperature element calibrations";
            AddInput("Inputs", "VoltDiff", "Voltage difference", 5, false, new UTVoltage(), VoltageUnits.V).
                Description = "The difference in supply voltage between transmitter calibration and operation";
            AddInput("Inputs", "TempDiff", "ΔT ambient", 10, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);

            // Per-year PRT drift. GetRowFromTable subtracts 273.15 from its InputUnit and
            // multiplies by 5 to fill the 60-month drift column.
            AddInput("Inputs", "PRTDrift", "Drift / year (°C)", 0.25, false, new UTTemperature(), TemperatureUnits.Celcius);

            // A percentage of reading. Fun_TT_Unc multiplies it by the temperature in °C rather
            // than by the span.
            Input urestol = AddInput("Inputs", "Inputs", "Urestol", "Detector resistor tolerance", 0.01, false, new UTFactor(), FactorUnits.PerCent, () => "(of reading)");
            urestol.Description = "Detector resistance tolerance";
            urestol.WarningSeverity = WarningSeverity.Warning;

            Input uadcres = AddInput("Inputs", "Inputs", "Uadcres", "ADC resolution", 0.05, false, new UTFactor(), FactorUnits.PerCent, () => "(of span)");
            uadcres.Description = "The tolerance/resolution of the ADC";
            uadcres.WarningSeverity = WarningSeverity.Warning;

            // Manual transmitter figures. GetRowFromTable reads them in °C or percent so they
            // match the table columns.
            AddInput("Transmitter", "T_max", "Maximum Temperature", PRTTemperatureLimit, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Transmitter", "Dig_Acc", "Digital Accuracy (°C)", 0.1, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Transmitter", "Drift", "Drift / year (°C)", 0.25, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Transmitter", "Volt_eff", "Voltage effect/V (% span)", 0.005, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Transmitter", "Amb_temp_DA_Acc", "Ambient Temperature Digital Accuracy per °C (% span)", 0.001, false, new UTFactor(), FactorUnits.PerCent);

            // The expanded uncertainty returned unchanged in User mode.
            AddInput("Inputs", "UTemp", "Expanded uncertainty in temperature (k = 2)", 1, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
        }

        /// <summary>
        /// This calculation defines no constants.
        /// </summary>
        protected override void InitConstants()
        {
        }
        protected override void InitIntermediates()
        {
            // Upper range limit shown as an intermediate, with TemperatureMessage supplying its
            // warning text.
            AddIntermediate("Calculation Parameters", "Calculation Parameters", "URL", "Upper range limit", () =>
            {
                // PRT mode uses the fixed element limit. Adding 273.15 gives the Kelvin value, for
                // example 850 → 1123.15.
                if (GetOptionGroup("Uncertainty").GetOption("PRT").BoolValue)
                {
                    return PRTTemperatureLimit + 273.15;
                }

                // Otherwise uses the altered row's maximum. When no row is found this is 0 °C, so
                // the result is 273.15.
                return AlteredRow()[0] + 273.15;
            }, false, new UTTemperature(), TemperatureUnits.Celcius, TemperatureMessage);
        }

        protected override void InitOutputs()
        {
            // Each Transmitter Data output calls AlteredRow again and exposes one column of the
            // row after model adjustments.
            AddOutput("Transmitter Data", "inuse[0]", "Max temp (°C)", () =>
            {
                return AlteredRow()[0];
            }, false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "inuse[1]", "Digital accuracy (°C)", () =>
            {
                return AlteredRow()[1];
            }, false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "inuse[2]", "D/A accuracy (% span)", () =>
            {
                return AlteredRow()[2];
            }, false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "inuse[3]", "Drift (60 months) (°C)", () =>
            {
                return AlteredRow()[3];
            }, false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "inuse[4]", "Voltage effect /V (% span)", () =>
            {
                return AlteredRow()[4];
            }, false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "inuse[5]", "Amb temp dig acc (°C/°C)", () =>
            {
                return AlteredRow()[5];
            }, false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Transmitter Data", "inuse[6]", "Amb temp D/A acc (% span)", () =>
            {
                return AlteredRow()[6];
            }, false, new UTScalar(), ScalarUnits.Scalar);

            // Groups the echoed temperature with its standard and expanded uncertainties. The
            // value lambda returns the temperature input unchanged.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", CalcTitle, () => { return temperatureInput.InputUnit; }, true, new UTTemperature(), TemperatureUnits.Celcius),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsUnc", "Standard absolute uncertainty",
                () =>
                {
                    // Position 2 of CalculateOutputs is the standard uncertainty. In User mode it
                    // is UTemp / k.
                    return CalculateOutputs()[2];
                }, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsUnc", CalcTitle, () => { return CalculateOutputs()[0]; }, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin)
            });
        }

        /// <summary>
        /// Makes each option show or enable the groups and inputs its path reads, so stale
        /// selections on other paths stay hidden.
        /// </summary>
        protected override void InitActivations()
        {
            // Calculated mode exposes signal, class, manufacturer and all budget inputs, but not
            // PRTDrift.
            Option calOption = GetOptionGroup("Uncertainty").GetOption("Calculated");

            calOption.Activates(GetOptionGroup("Signal"));
            calOption.Activates(GetOptionGroup("Class"));
            calOption.Activates(ManufacturerOptions);
            calOption.Activates(GetInput("Span"));
            calOption.Activates(GetInput("VoltDiff"));
            calOption.Activates(GetInput("TempDiff"));
            calOption.Activates(GetInput("Inst"));
            calOption.Activates(GetInput("Ucalref"));
            calOption.Activates(GetInput("Ucaltol"));
            calOption.Activates(GetInput("CalInt"));

            // PRT mode exposes the class, calibration and drift inputs but no Signal or
            // Manufacturer group, matching its five-term budget.
            Option prtOption = GetOptionGroup("Uncertainty").GetOption("PRT");

            prtOption.Activates(GetOptionGroup("Class"));
            prtOption.Activates(GetInput("Span"));
            prtOption.Activates(GetInput("Inst"));
            prtOption.Activates(GetInput("Ucalref"));
            prtOption.Activates(GetInput("Ucaltol"));
            prtOption.Activates(GetInput("CalInt"));
            prtOption.Activates(GetInput("PRTDrift"));

            // User mode needs only the expanded uncertainty.
            Option userSpecified = GetOptionGroup("Uncertainty").GetOption("User");

            userSpecified.Activates(GetInput("UTemp"));

                        // These two inputs feed the resistor and ADC contributors, which exist
                        // only in the analogue budget.
                        analogueOption.Activates(GetInput("Urestol"));
                        analogueOption.Activates(GetInput("Uadcres"));

            // Chains manufacturer → model group → element group, so that normally one Element
            // group is active, as GetRangeIndex assumes.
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
            // Fun_YTAHART uses LRV, so this model exposes it.
            Yokogawa_YTA310Hart.Activates(GetInput("LRV"));
            Yokogawa_YTA610.Activates(Yokogawa_YTA610Ranges);
            Yokogawa_YTA710.Activates(Yokogawa_YTA710Ranges);

            ABBOption.Activates(ABBModels);
            ABB_2010TC.Activates(ABB_2010TCRanges);
            ABB_TR11.Activates(ABB_TR11Ranges);
            // Fun_TR11 chooses its accuracy by whether LRV is 0 °C, so this model exposes it.
            ABB_TR11.Activates(GetInput("LRV"));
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

            EndressHauserOption.Activates(EndressHauserModels);
            EndressHauser_TMT162R.Activates(EndressHauser_TMT162RRanges);

            // With no table, GetRowFromTable builds the row from these five inputs.
            UnspecifiedOption.Activates(GetInput("T_max"));
            UnspecifiedOption.Activates(GetInput("Dig_Acc"));
            UnspecifiedOption.Activates(GetInput("Drift"));
            UnspecifiedOption.Activates(GetInput("Volt_eff"));
            UnspecifiedOption.Activates(GetInput("Amb_temp_DA_Acc"));
        }
        #endregion


        /// <summary>
        /// Warning text for the URL intermediate. It compares the entered temperature in °C with
        /// the limit that applies to the current mode.
        /// </summary>
        string TemperatureMessage()
        {
            double[] row = AlteredRow();

            // Both sides are rounded to 8 decimals, so a temperature that equals the limit apart
            // from unit-conversion noise, such as 850.0000000001 °C, does not count as above it.
            if ((GetOptionGroup("Uncertainty").GetOption("PRT").BoolValue && Math.Round(temperatureInput.InputUnit[TemperatureUnits.Celcius], 8) > PRTTemperatureLimit) ||
                (!GetOptionGroup("Uncertainty").GetOption("PRT").BoolValue && Math.Round(temperatureInput.InputUnit[TemperatureUnits.Celcius], 8) > Math.Round(row[0], 8)))
            {
                return "Temperature is greater than URL of transmitter";
            }

            // An empty string means no warning.
            return string.Empty;
        }
        #region Computation Related Methods
        /// <summary>
        /// Sets divisors 1–4 of the shared PdDiv to 3 for Rosemount 3144P or Yokogawa YTA610/710,
        /// and to 2 otherwise. The other entries never change. It must run before PdDiv is cloned
        /// or shown in the table.
        /// </summary>
        void UpdatePdDiv()
        {
            // Checks both the manufacturer and the model, because the 3144P option can stay
            // selected while another manufacturer is chosen.
            if (RosemountOption.BoolValue && Rosemount_3144P.BoolValue)
            {
                PdDiv[1] = 3;
                PdDiv[2] = 3;
                PdDiv[3] = 3;
                PdDiv[4] = 3;
            }
            else if (YokogawaOption.BoolValue)
            {
                // Within Yokogawa, only the 610 and 710 use 3. The other Yokogawa models fall back
                // to 2.
                if (Yokogawa_YTA610.BoolValue || Yokogawa_YTA710.BoolValue)
                {
                    PdDiv[1] = 3;
                    PdDiv[2] = 3;
                    PdDiv[3] = 3;
                    PdDiv[4] = 3;
                }
                else
                {
                    PdDiv[1] = 2;
                    PdDiv[2] = 2;
                    PdDiv[3] = 2;
                    PdDiv[4] = 2;
                }
            }
            else
            {
                // Every other manufacturer, including Unspecified, restores 2, undoing an earlier
                // 3.
                PdDiv[1] = 2;
                PdDiv[2] = 2;
                PdDiv[3] = 2;
                PdDiv[4] = 2;
            }
        }
        /// <summary>
        /// Returns 13 values: [0] expanded, [1] NaN, [2] standard, then [3..12] the unscaled
        /// contributors in the order element, digital accuracy, power supply, drift, ambient,
        /// calibration, tolerance, installation, resistor, ADC. A term not in the current mode is
        /// 0. User mode returns only three values.
        /// </summary>
        double[] CalculateOutputs()
        {
            // For example, UTemp 1 K with k = 2 gives {1, 0, 0.5}. Because this array is short,
            // UpdateInputTable returns before indexing past position 2.
            if (GetOptionGroup("Uncertainty").GetOption("User").BoolValue)
            {
                double UTemp = GetInput("UTemp").InputUnit;
                return new double[] { UTemp, 0, UTemp / kfactor.InputUnit };
            }

            double[] row = AlteredRow();
            int digital = 0, analogue = 0;
            // analogue becomes Fun_TT_Unc's signal argument and selects the ten-term list.
            if (analogueOption.BoolValue)
            {
                analogue = 1;
            }

            // digital is set by PRT mode, not by the Signal group. It becomes Fun_TT_Unc's
            // uncertainty argument and selects the five-term list.
            if (GetOptionGroup("Uncertainty").GetOption("PRT").BoolValue)
            {
                digital = 1;
            }

            // InputUnit gives Kelvin here. Fun_TT_Unc subtracts 273.15 before use.
            double temp = GetInput(CalcTitle).InputUnit;
            double Tspan = GetInput("Span").InputUnit;
            double deltaV = GetInput("VoltDiff").InputUnit;
            double deltaT = GetInput("TempDiff").InputUnit;
            double Inst = GetInput("Inst").Value;
            double Ucalref = GetInput("Ucalref").InputUnit;
            double Ucaltol = GetInput("Ucaltol").InputUnit;
            double Cal_int = GetInput("CalInt").InputUnit;
            double Urestol = GetInput("Urestol").InputUnit;
            double Uadcres = GetInput("Uadcres").InputUnit;

            double[] TE;

            // Tested in the order AA, A, 1/3 DIN, 1/10 DIN, so B is reached only through the final
            // else.
            if (ClassAAOption.BoolValue)
            {
                TE = new double[] { TBSEN60751[0, 0], TBSEN60751[0, 1] };
            }
            else if (ClassAOption.BoolValue)
            {
                TE = new double[] { TBSEN60751[1, 0], TBSEN60751[1, 1] };
            }
            else if (ClassDin13Option.BoolValue)
            {
                TE = new double[] { TBSEN60751[3, 0], TBSEN60751[3, 1] };
            }
            else if (ClassDin110Option.BoolValue)
            {
                TE = new double[] { TBSEN60751[4, 0], TBSEN60751[4, 1] };
            }
            else
            {
                // Class B, row 2: at 50 °C this gives 0.30 + 0.005 × 50 = 0.55.
                TE = new double[] { TBSEN60751[2, 0], TBSEN60751[2, 1] };
            }

            // Runs before the clone, so the copy reflects the currently selected model.
            UpdatePdDiv();

            // Working on a copy means whatever Fun_sens and Fun_Comb_Unc do with the vector leaves
            // PdDiv, which the table reads, as UpdatePdDiv set it.
            double[] PddivVector = (double[])PdDiv.Clone();

            // Digital signal in Calculated mode: eight divisors to match the eight-term list,
            // dropping the resistor and ADC entries and repeating UpdatePdDiv's model rule for
            // entries 1–4.
            if (digital == 0 && analogue == 0)
            {
                PddivVector = new double[] { 2, 2, 2, 2, 2, 2, Math.Sqrt(3), 2 };
                if (RosemountOption.BoolValue && Rosemount_3144P.BoolValue)
                {
                    PddivVector[1] = 3;
                    PddivVector[2] = 3;
                    PddivVector[3] = 3;
                    PddivVector[4] = 3;
                }
                else if (YokogawaOption.BoolValue)
                {
                    if (Yokogawa_YTA610.BoolValue || Yokogawa_YTA710.BoolValue)
                    {
                        PddivVector[1] = 3;
                        PddivVector[2] = 3;
                        PddivVector[3] = 3;
                        PddivVector[4] = 3;
                    }
                    else
                    {
                        PddivVector[1] = 2;
                        PddivVector[2] = 2;
                        PddivVector[3] = 2;
                        PddivVector[4] = 2;
                    }
                }
                else
                {
                    PddivVector[1] = 2;
                    PddivVector[2] = 2;
                    PddivVector[3] = 2;
                    PddivVector[4] = 2;
                }
            }

            // PRT mode: five divisors for element, drift, calibration, tolerance (√3) and
            // installation, replacing any vector built above.
            if (digital == 1)
            {
                PddivVector = new double[] { 2, 2, 2, Math.Sqrt(3), 2 };
            }

            // The vector c comes from B001.Fun_sens applied to the divisor vector and is passed
            // straight on to Fun_Comb_Unc.
            double[] c = B001.Fun_sens(PddivVector);

            double[] m_conv;
            // m holds the combined results. The out value m_conv receives the raw contributor
            // list, before any division.
            double[] m = Fun_TT_Unc(temp, Tspan, deltaT, Inst, deltaV, Cal_int, Ucalref, Ucaltol, Urestol, Uadcres, PddivVector, c, TE, row, kfactor.InputUnit, analogue, out m_conv, digital);

            double Std_U_TT = 0;
            double Std_U_Tda = 0;
            double Std_U_Ttol = 0;
            double Std_U_Tins = 0;
            double Std_U_Tps = 0;
            double Std_U_Td = 0;
            double Std_U_Ttamb = 0;
            double Std_U_Tcal = 0;
            double Std_U_Tres = 0;
            double Std_U_Tadc = 0;

            // Copies the eight (or, for analogue, ten) contributors into positions 3 onward,
            // leaving resistor and ADC at 0 for a digital signal.
            if (GetOptionGroup("Uncertainty").GetOption("Calculated").BoolValue)
            {
                Std_U_TT = m_conv[0];
                Std_U_Tda = m_conv[1];
                Std_U_Ttol = m_conv[2];
                Std_U_Tins = m_conv[3];
                Std_U_Tps = m_conv[4];
                Std_U_Td = m_conv[5];
                Std_U_Ttamb = m_conv[6];
                Std_U_Tcal = m_conv[7];
                Std_U_Tres = 0;
                Std_U_Tadc = 0;
                if (analogue == 1)
                {
                    Std_U_Tres = m_conv[8];
                    Std_U_Tadc = m_conv[9];
                }
            }

            // The five PRT terms go to the positions whose table rows they fill: element → 3,
            // drift → 6, calibration → 8, tolerance → 9, installation → 10. Everything else is
            // zero.
            if (GetOptionGroup("Uncertainty").GetOption("PRT").BoolValue)
            {
                Std_U_TT = m_conv[0];
                Std_U_Tda = 0;
                Std_U_Ttol = 0;
                Std_U_Tins = m_conv[1];
                Std_U_Tps = 0;
                Std_U_Td = m_conv[2];
                Std_U_Ttamb = m_conv[3];
                Std_U_Tcal = m_conv[4];
                Std_U_Tres = 0;
                Std_U_Tadc = 0;
            }

            // Position 1 is NaN, copying m[1], which Fun_TT_Unc always returns as NaN.
            return new double[] { m[0], double.NaN, m[2], 
                Std_U_TT, Std_U_Tda, Std_U_Ttol, Std_U_Tins, Std_U_Tps, Std_U_Td, Std_U_Ttamb, Std_U_Tcal, 
                Std_U_Tres, Std_U_Tadc};
        }
        /// <summary>
        /// Fetches a fresh copy of the current row and applies the model adjustments on every call.
        /// Outputs, the URL intermediate and the warning each call it separately.
        /// </summary>
        double[] AlteredRow()
        {
            double[] row = GetRowFromTable();
            double[] alteredRow = null;

            if (row != null)
            {
                alteredRow = AlterRow(row);
            }

            // An unknown or unselected model yields seven zeros. The zero maximum then makes the
            // warning fire for any temperature above 0 °C.
            if (row == null || alteredRow == null)
            {
                return new double[7];
            }

            return alteredRow;
        }

        /// <summary>
        /// Edits the passed row in place and returns the same array. It depends on GetRowFromTable
        /// cloning rows so the stored tables stay unchanged. Manufacturers without a branch here
        /// pass through unaltered.
        /// </summary>
        double[] AlterRow(double[] inuse)
        {
            if (inuse != null)
            {
                // Span and temp are read as InputUnit (Kelvin for temp), while Temp is explicitly
                // °C, because some formulas below need °C directly.
                double TSpan = GetInput("Span").InputUnit;
                double temp = GetInput(CalcTitle).InputUnit;
                double Temp = GetInput(CalcTitle).InputUnit[TemperatureUnits.Celcius];

                if (RosemountOption.BoolValue)
                {
                    // Above 100 °C the proportional term wins: at 200 °C this gives 0.01 + 0.02 =
                    // 0.03.
                    if (Rosemount_244R.BoolValue)
                    {
                        // Temp is in °C here. For example, at 50 °C the max picks 0.01, giving
                        // 0.02.
                        inuse[5] = 0.01 + Math.Max(0.0001 * Temp, 0.01);
                    }
                    else if (Rosemount_444.BoolValue)
                    {
                        // 2 % of span, so a 100 K span gives a 2 °C drift.
                        inuse[3] = 0.02 * TSpan;
                    }
                    else if (Rosemount_248.BoolValue)
                    {
                        // Span-based floors: with a 1000 K span and PT100, column 1 becomes
                        // max(0.2, 1.0) = 1.0 and column 5 becomes max(0.006, 0.04) = 0.04.
                        inuse[1] = Math.Max(inuse[1], 0.001 * TSpan);
                        inuse[5] = Math.Max(inuse[5], 0.00004 * TSpan); ;
                    }
                    else if (Rosemount_648.BoolValue)
                    {
                        // At 50 °C, 0.0015 × 50 = 0.075 is below 0.15, so drift = 0.15 × 2.5 =
                        // 0.375. It grows only above 100 °C.
                        inuse[3] = Math.Max(0.15, 0.0015 * Temp) * 2.5;
                    }
                }
                else if (YokogawaOption.BoolValue)
                {
                    // For PT100 at 50 °C with a 100 K span, column 2 becomes 0.16 and column 5
                    // becomes 0.01; Fun_YTA110A shows how.
                    if (Yokogawa_YTA110.BoolValue)
                    {
                        double[] newValues = Fun_YTA110A(temp, TSpan, inuse);
                        inuse[2] = newValues[0];
                        inuse[5] = newValues[1];
                    }
                    else if (Yokogawa_YTA310Field.BoolValue)
                    {
                        // For PT100 at 50 °C: 0.10 × (0.015 + 0.0025) = 0.00175.
                        inuse[5] = 0.10 * (inuse[5] + 0.00005 * Temp);
                    }
                    else if (Yokogawa_YTA310Hart.BoolValue)
                    {
                        // The element index is the position in the active Element group. LRV is
                        // passed in Kelvin, and Fun_YTAHART converts both temperatures to °C.
                        int element = GetRangeIndex();
                        double TLRV = GetInput("LRV").InputUnit;
                        double[] newValues = Fun_YTAHART(temp, TSpan, TLRV, inuse, element);
                        inuse[2] = newValues[0];
                        inuse[5] = newValues[1];
                    }
                    else if (Yokogawa_YTA610.BoolValue)
                    {
                        double[] newValues = Fun_YTA610(temp, TSpan, inuse);
                        inuse[2] = newValues[0];
                        inuse[5] = newValues[1];
                    }
                    else if (Yokogawa_YTA710.BoolValue)
                    {
                        double[] newValues = Fun_YTA710(temp, TSpan, inuse);
                        inuse[2] = newValues[0];
                        inuse[5] = newValues[1];
                    }
                }
                else if (ABBOption.BoolValue)
                {
                    if (ABB_TTH300.BoolValue)
                    {
                        inuse[3] = 5 * Math.Max(0.05, 0.0005 * TSpan);
                    }
                    else if (ABB_TR11.BoolValue)
                    {
                        // Fun_TR11 needs only span and LRV. The stored table values for columns 1
                        // and 3 are discarded.
                        double TLRV = GetInput("LRV").InputUnit;
                        double[] newValues = Fun_TR11(TSpan, TLRV);
                        inuse[1] = newValues[0];
                        inuse[3] = newValues[1];
                    }
                    else if (ABB_TS11.BoolValue)
                    {
                        // Overwrites columns 2, 3 and 6 with span- and temperature-based values.
                        double[] newValues = Fun_TS11(temp, TSpan);
                        inuse[2] = newValues[0];
                        inuse[3] = newValues[1];
                        inuse[6] = newValues[2];
                    }
                    else if (ABB_2010TC.BoolValue)
                    {
                        // 0.25 % of span: 0.25 °C for 100 K.
                        inuse[3] = 0.0025 * TSpan;
                    }
                }
                else if (HoneywellOption.BoolValue)
                {
                    if (Honeywell_STT250.BoolValue)
                    {
                        // Same drift rule as TTH300: 5 × max(0.05, 0.0005 × span), which is 0.25
                        // for spans up to 100 K.
                        inuse[3] = 5 * Math.Max(0.05, 0.0005 * TSpan);
                    }
                }
                else if (SandeliusOption.BoolValue)
                {
                    if (Sandelius_PR5333.BoolValue)
                    {
                        // The 0.5 floor holds until the span reaches 5000 K. Column 5 stays 0.05
                        // until 500 K.
                        inuse[1] = Math.Max(0.5, 0.0001 * TSpan);
                        inuse[5] = Math.Max(0.05, 0.0001 * TSpan); ;
                    }
                    else if (Sandelius_PR5333A.BoolValue)
                    {
                        // Same as PR5333 except column 1 scales at 0.001 × span, so its 0.5 floor
                        // holds only up to 500 K.
                        inuse[1] = Math.Max(0.5, 0.001 * TSpan);
                        inuse[5] = Math.Max(0.05, 0.0001 * TSpan); ;
                    }
                }
                else if (FujiOption.BoolValue)
                {
                    if (Fuji_FRC.BoolValue)
                    {
                        // Span 100 gives 0.15 and span 200 gives 0.1 (0.075 floored). A zero span
                        // gives positive infinity, since double division does not throw.
                        inuse[2] = Math.Max(0.1, 15 / TSpan);
                    }
                }
            }

            return inuse;
        }

        /// <summary>
        /// Checks PRT mode first, then Unspecified, then the model tables. Returns null when no row
        /// applies.
        /// </summary>
        double[] GetRowFromTable()
        {
            if (GetOptionGroup("Uncertainty").GetOption("PRT").BoolValue)
            {
                // Fixed PRT row: the limit as maximum, transmitter terms zero, and drift for 60
                // months. For example, 0.25 °C/year × 5 = 1.25.
                return new double[] { PRTTemperatureLimit, 0, 0, 5 * (GetInput("PRTDrift").InputUnit - 273.15), 0, 0, 0 };
            }

            if (UnspecifiedOption.BoolValue)
            {
                // Dig_Acc and Drift are read through Value, while the temperature and percentage
                // inputs are read in °C and percent so they match the stored table columns.
                return new double[] { GetInput("T_max").InputUnit[TemperatureUnits.Celcius], GetInput("Dig_Acc").Value, 0, GetInput("Drift").Value * 5, GetInput("Volt_eff").InputUnit[FactorUnits.PerCent], 0, GetInput("Amb_temp_DA_Acc").InputUnit[FactorUnits.PerCent] };
            }

            double[][] dataTable = GetDataTable();
            int rangeIndex;

            if (dataTable != null)
            {
                rangeIndex = GetRangeIndex();
                // A missing Element selection (-1), or a position past the table's end, gives null
                // rather than an exception.
                if (rangeIndex >= 0 && rangeIndex < dataTable.Length)
                {
                    // A clone, because AlterRow writes into the returned array.
                    return (double[])dataTable[rangeIndex].Clone();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the selected position in the first active Element group, or -1.
        /// </summary>
        int GetRangeIndex()
        {
            // Matches the range groups by the "Element" string passed as their second argument.
            var opts = OptionGroups.Where(x => x.Name == "Element").ToList();

            if (opts != null)
            {
                foreach (var op in opts)
                {
                    OptionGroup group = (OptionGroup)op;
                    // Takes the first active group, which is correct only while activation leaves
                    // just the selected model's group active.
                    if (group.IsActive)
                    {
                        // When no option is selected, FirstOrDefault gives null and IndexOf finds
                        // nothing, so the result is -1.
                        return group.Options.IndexOf(group.Options.Where(x => x.BoolValue).FirstOrDefault());
                    }
                }
            }

            return -1;
        }
        /// <summary>
        /// Returns the table attached to the selected model of the selected manufacturer, or null
        /// for Unspecified or when no model is selected.
        /// </summary>
        double[][] GetDataTable()
        {
            Option model;

            if (RosemountOption.BoolValue)
            {
                // The first selected option, or null if the radio group has none selected.
                model = (Option)RosemountModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (ThermoOption.BoolValue)
            {
                model = (Option)ThermoModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (PheonixOption.BoolValue)
            {
                model = (Option)PheonixModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (YokogawaOption.BoolValue)
            {
                model = (Option)YokogawaModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (ABBOption.BoolValue)
            {
                model = (Option)ABBModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (HoneywellOption.BoolValue)
            {
                model = (Option)HoneywellModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (SandeliusOption.BoolValue)
            {
                model = (Option)SandeliusModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (FujiOption.BoolValue)
            {
                model = (Option)FujiModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (SolartronISAOption.BoolValue)
            {
                model = (Option)SolartronISAModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (EndressHauserOption.BoolValue)
            {
                model = (Option)EndressHauserModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else
                model = null;

            // The cast succeeds because every AddDataOption call attaches a double[][].
            if (model != null)
            {
                return (double[][])model.AttachedData;
            }

            return null;
        }

        #endregion

        #region Table Generation

        /// <summary>
        /// Rebuilds the budget table from a fresh CalculateOutputs, showing one row per contributor
        /// in the current mode and then the combined standard uncertainty.
        /// </summary>
        void UpdateInputTable()
        {
            // User mode has no contributors, so it shows no input table.
            if (GetOptionGroup("Uncertainty").GetOption("User").BoolValue)
            {
                InputTables = null;

                return;
            }

            // Makes the PdDiv divisors shown below match the selected model.
            UpdatePdDiv();

            // Contributor values are displayed in the difference unit that matches the temperature
            // input's unit, with its description appended to each number.
            Enum tempUnit = temperatureInput.Units;
            TemperatureDifferenceUnits tempDiffUnit = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)tempUnit);
            string tempDiffDesc = string.Format(" {0}", tempDiffUnit.GetDescription());

            DataTable table = CommonFunctions.CreateInputTableAndColumns();

            double[] outputs = CalculateOutputs();

            // Converts every output into the display difference unit. Most are converted from
            // Kelvin, while positions 4, 6 and 10 are converted from the units of Dig_Acc, Drift
            // and Inst.
            for (int i = 0; i < outputs.Length; i++)
            {
                switch (i)
                {
                    case 4:
                        outputs[i] = new UTTemperatureDifference().Convert(outputs[i], 
                            CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)GetInput("Dig_Acc").Units), tempDiffUnit);
                        break;
                    case 6:
                        outputs[i] = new UTTemperatureDifference().Convert(outputs[i], 
                            CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)GetInput("Drift").Units), tempDiffUnit);
                        break;
                    case 10:
                        outputs[i] = new UTTemperatureDifference().Convert(outputs[i], 
                            CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)GetInput("Inst").Units), tempDiffUnit);
                        break;
                    // Also converts the NaN at position 1 and the combined values at 0 and 2,
                    // although the rows below use only positions 3 to 12.
                    default:
                        outputs[i] = new UTTemperatureDifference().Convert(outputs[i], TemperatureDifferenceUnits.Kelvin, tempDiffUnit);
                        break;
                }
                
            }

            DataRow row;

            //Uncertainty Rows
            row = table.NewRow();
            // Element accuracy is shown in every non-User mode.
            row[0] = "U(rtd)";
            row[1] = "RTD accuracy";
            row[2] = outputs[3].ToString() + tempDiffDesc;
            row[3] = "Normal";
            row[4] = PdDiv[0];
            // The standard uncertainty is the value divided by its divisor with sensitivity 1: for
            // example, 0.25 K / 2 = 0.125 K.
            row[5] = (outputs[3] / PdDiv[0]).ToString() + tempDiffDesc;
            row[6] = 1;
            row[7] = (outputs[3] / PdDiv[0]).ToString() + tempDiffDesc;
            table.Rows.Add(row);

            // Digital accuracy and power supply appear only in Calculated mode. In PRT mode these
            // two positions are zero.
            if (GetOptionGroup("Uncertainty").GetOption("Calculated").BoolValue)
            {
                row = table.NewRow();
                row[0] = "U(da)";
                row[1] = "Transmitter digital accuracy";
                row[2] = outputs[4].ToString() + tempDiffDesc;
                row[3] = "Normal";
                row[4] = PdDiv[1];
                row[5] = (outputs[4] / PdDiv[1]).ToString() + tempDiffDesc;
                row[6] = 1;
                row[7] = (outputs[4] / PdDiv[1]).ToString() + tempDiffDesc;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "U(ps)";
                row[1] = "Power supply effect";
                row[2] = outputs[5].ToString() + tempDiffDesc;
                row[3] = "Normal";
                row[4] = PdDiv[2];
                row[5] = (outputs[5] / PdDiv[2]).ToString() + tempDiffDesc;
                row[6] = 1;
                row[7] = (outputs[5] / PdDiv[2]).ToString() + tempDiffDesc;
                table.Rows.Add(row);
            }

            // Drift appears in both modes.
            row = table.NewRow();
            row[0] = "U(d)";
            row[1] = "Drift (stability)";
            row[2] = outputs[6].ToString() + tempDiffDesc;
            row[3] = "Normal";
            row[4] = PdDiv[3];
            row[5] = (outputs[6] / PdDiv[3]).ToString() + tempDiffDesc;
            row[6] = 1;
            row[7] = (outputs[6] / PdDiv[3]).ToString() + tempDiffDesc;
            table.Rows.Add(row);

            if (GetOptionGroup("Uncertainty").GetOption("Calculated").BoolValue)
            {
                row = table.NewRow();
                row[0] = "U(tamb)";
                row[1] = "Ambient temperature effect";
                row[2] = outputs[7].ToString() + tempDiffDesc;
                row[3] = "Normal";
                row[4] = PdDiv[4];
                row[5] = (outputs[7] / PdDiv[4]).ToString() + tempDiffDesc;
                row[6] = 1;
                row[7] = (outputs[7] / PdDiv[4]).ToString() + tempDiffDesc;
                table.Rows.Add(row);
            }

            row = table.NewRow();
            row[0] = "U(cal)";
            row[1] = "Calibration";
            row[2] = outputs[8].ToString() + tempDiffDesc;
            row[3] = "Normal";
            row[4] = PdDiv[5];
            row[5] = (outputs[8] / PdDiv[5]).ToString() + tempDiffDesc;
            row[6] = 1;
            row[7] = (outputs[8] / PdDiv[5]).ToString() + tempDiffDesc;
            table.Rows.Add(row);

            // Rectangular with divisor √3: 0.25 K gives about 0.144 K.
            row = table.NewRow();
            row[0] = "U(tol)";
            row[1] = "Calibration tolerance";
            row[2] = outputs[9].ToString() + tempDiffDesc;
            row[3] = "Rectangular";
            row[4] = PdDiv[6];
            row[5] = (outputs[9] / PdDiv[6]).ToString() + tempDiffDesc;
            row[6] = 1;
            row[7] = (outputs[9] / PdDiv[6]).ToString() + tempDiffDesc;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "U(inst)";
            row[1] = "Installation effects";
            row[2] = outputs[10].ToString() + tempDiffDesc;
            row[3] = "Normal";
            row[4] = PdDiv[7];
            row[5] = (outputs[10] / PdDiv[7]).ToString() + tempDiffDesc;
            row[6] = 1;
            row[7] = (outputs[10] / PdDiv[7]).ToString() + tempDiffDesc;
            table.Rows.Add(row);
            
            // Resistor and ADC rows need both Calculated mode and an analogue signal, matching
            // when positions 11 and 12 are filled.
            if (GetOptionGroup("Uncertainty").GetOption("Calculated").BoolValue && analogueOption.BoolValue)
            {
                row = table.NewRow();
                row[0] = "U(res)";
                row[1] = "Detector resistor tolerance";
                row[2] = outputs[11].ToString() + tempDiffDesc;
                row[3] = "Rectangular";
                row[4] = PdDiv[8];
                row[5] = (outputs[11] / PdDiv[8]).ToString() + tempDiffDesc;
                row[6] = 1;
                row[7] = (outputs[11] / PdDiv[8]).ToString() + tempDiffDesc;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "U(adc)";
                row[1] = "ADC resolution";
                row[2] = outputs[12].ToString() + tempDiffDesc;
                row[3] = "Rectangular";
                row[4] = PdDiv[9];
                row[5] = (outputs[12] / PdDiv[9]).ToString() + tempDiffDesc;
                row[6] = 1;
                row[7] = (outputs[12] / PdDiv[9]).ToString() + tempDiffDesc;
                table.Rows.Add(row);
            }

            //Blank Line
            row = table.NewRow();
            // An empty separator row before the total.
            table.Rows.Add(row);

            //Combined Uncertainty
            Enum tempDiffunit = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)tempUnit);
            row = table.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // The square root of a square is the magnitude of the StdAbsUnc output, shown in the
            // display difference unit.
            row[7] = (Math.Sqrt(Math.Pow(GetOutput("StdAbsUnc").OutputUnit[tempDiffunit], 2))).ToString() + tempDiffDesc;
            table.Rows.Add(row);

            InputTables = new List<UncertaintyTable>
            {
                new UncertaintyTable
                {
                    Table = table,
                }
            };
        }

        /// <summary>
        /// Builds a one-row summary: the temperature, its standard uncertainty, k and the expanded
        /// uncertainty, each in the input's unit family.
        /// </summary>
        void UpdateOutputTable()
        {
            Enum tempUnit = temperatureInput.Units;
            string tempUnitDesc = tempUnit.GetDescription();

            Enum tempDiffUnit = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)tempUnit);
            string tempDiffUnitDesc = tempDiffUnit.GetDescription();

            DataTable table = CommonFunctions.CreateOutputTableAndColumns();
            // This summary shows no relative uncertainty, so that column is removed before the row
            // is filled.
            table.Columns.Remove("Relative Uncertainty");
            
            DataRow tempRow = table.NewRow();
            tempRow[0] = "U(t)";
            tempRow[1] = CalcTitle;
            // The temperature is shown in the input's own unit, while the uncertainties use the
            // matching difference unit.
            tempRow[2] = string.Format("{0} {1}",
                GetOutput(CalcTitle).OutputUnit[tempUnit], tempUnitDesc);
            tempRow[3] = string.Format("{0} {1}",
                GetOutput("StdAbsUnc").OutputUnit[tempDiffUnit], tempDiffUnitDesc);
            tempRow[4] = "Normal";
            // Shows the entered k, the same value Fun_TT_Unc received.
            tempRow[5] = (double)kfactor.InputUnit;
            tempRow[6] = string.Format("{0} {1}",
                GetOutput("ExpAbsUnc").OutputUnit[tempDiffUnit], tempDiffUnitDesc);

            table.Rows.Add(tempRow);

            OutputTable = table;
        }
        #endregion

        #region Instrument Behavioural Methods
        /// <summary>
        /// Returns new values for columns 2 and 5 of a YTA110 row. T arrives in Kelvin.
        /// </summary>
        static double[] Fun_YTA110A(double T, double TSpan, double[] inuse)
        {
            T = T - 273.15;

            // With 0.14 and a 100 K span this gives 0.14 + 0.02 = 0.16. With a 20 K span it gives
            // 0.72. The result never drops below 0.1.
            double newInuse2 = Math.Max(0.1, 100 * inuse[2] / TSpan + 0.02);
            // Multiplying back by TSpan/10 makes this max(0.0001 × span, (0.08 + 0.0002·|t|)/10).
            // At 50 °C with a 100 K span, 0.0009 is floored to 0.001, and 0.001 × 10 = 0.01.
            double newInuse5 = Math.Max(0.001, (0.08 + 0.0002 * Math.Abs(T)) / TSpan) * (TSpan / 10);

            return new double[] { newInuse2, newInuse5 };
        }

        /// <summary>
        /// Same as Fun_YTA110A except the column-2 offset is 0.03. With 0.14 and a 100 K span this
        /// gives 0.17.
        /// </summary>
        static double[] Fun_YTA610(double T, double TSpan, double[] inuse)
        {
            T = T - 273.15;

            double newInuse2 = Math.Max(0.1, 100 * inuse[2] / TSpan + 0.03);
            double newInuse5 = Math.Max(0.001, (0.08 + 0.0002 * Math.Abs(T)) / TSpan) * (TSpan / 10);

            return new double[] { newInuse2, newInuse5 };
        }

        /// <summary>
        /// Column 2 has no 0.1 floor: with 0.10 and a 100 K span it is 0.12. Column 5 follows the
        /// YTA110 rule.
        /// </summary>
        static double[] Fun_YTA710(double T, double TSpan, double[] inuse)
        {
            T = T - 273.15;

            double newInuse2 = (double)(decimal)(100 * inuse[2] / TSpan + 0.02);
            double newInuse5 = Math.Max(0.001, (0.08 + 0.0002 * Math.Abs(T)) / TSpan) * (TSpan / 10);

            return new double[] { newInuse2, newInuse5 };
        }

        /// <summary>
        /// HART variant: column 2 follows the YTA110 rule, and column 5 depends on the element, the
        /// temperature, the span and the distance above LRV, all in °C.
        /// </summary>
        static double[] Fun_YTAHART(double T, double TSpan, double TLRV, double[] inuse, int Element)
        {
            T = T - 273.15;
            TLRV = TLRV - 273.15;

            double newInuse2 = Math.Max(0.1, 100 * inuse[2] / TSpan + 0.02);
            double newInuse5;
            // Element positions 0 and 1 are PT100 and PT200 in the HART group.
            switch (Element)
            {
                // At 50 °C, 100 K span, LRV 0 °C: 0.0001 × (47 + 4.5 + 8.8 + 3.5) = 0.00638.
                case 0:
                    newInuse5 = 0.0001 * (47 + 0.09 * T + 0.088 * TSpan + 0.070 * (T - TLRV));
                    break;
                // PT200 uses 65 and 0.12: the same case gives 0.0001 × (65 + 6 + 8.8 + 3.5) =
                // 0.00833.
                case 1:
                    newInuse5 = 0.0001 * (65 + 0.12 * T + 0.088 * TSpan + 0.070 * (T - TLRV));
                    break;
                // PT500, and a -1 index from no selection, use the PT100 formula.
                default:
                    newInuse5 = 0.0001 * (47 + 0.09 * T + 0.088 * TSpan + 0.070 * (T - TLRV));
                    break;
            }

            return new double[] { newInuse2, newInuse5 };
        }

        /// <summary>
        /// Returns new columns 1 and 3. Only the span and the LRV, converted from Kelvin to °C,
        /// matter.
        /// </summary>
        static double[] Fun_TR11(double TSpan, double TLRV)
        {
            TLRV = TLRV - 273.15;

            double newInuse1;
            // An exact comparison: only an LRV that converts to exactly 0 °C takes the lower
            // figures. For a 100 K span that gives 0.1 against 0.15 otherwise.
            if (TLRV == 0)
            {
                newInuse1 = Math.Max(0.1, 0.001 * TSpan);
            }
            else
            {
                newInuse1 = Math.Max(0.15, 0.0015 * TSpan);
            }
            // 5 × max(0.05, 0.0005 × span): 0.25 up to a 100 K span, then 0.0025 × span.
            double newInuse3 = 5 * Math.Max(0.05, 0.0005 * TSpan);

            return new double[] { newInuse1, newInuse3 };
        }

        /// <summary>
        /// Returns new columns 2, 3 and 6 for the TS11.
        /// </summary>
        static double[] Fun_TS11(double T, double TSpan)
        {
            T = T - 273.15;
            double newInuse2 = Math.Max(0.2, 0.002 * TSpan);
            double newInuse3 = 5 * Math.Max(0.05, 0.0005 * TSpan);
            // At 50 °C with a 100 K span: 0.005 + 0.0025 + 0.0063 = 0.0138.
            double newInuse6 = 0.005 + 0.005 * (T / TSpan) + 0.63 / TSpan;

            return new double[] { newInuse2, newInuse3, newInuse6 };
        }



        /// <summary>
        /// Builds the contributor list for the chosen mode, combines it through
        /// CommonFunctions.Fun_Comb_Unc, and returns {expanded, NaN, position 2 of the combined
        /// result}. The out parameter returns the unscaled list. PDDiv must have the same length as
        /// the list chosen.
        /// </summary>
        static double[] Fun_TT_Unc(double T, double Tspan, double deltaT, double Inst, double deltaV,
            double cal_int, double Ucalref, double Ucaltol, double Urestol, double Uadcres, double[] PDDiv, double[] c, double[] TE,
            double[] inuse, double k, int signal, out double[] m_unc, int uncertainty)
        {
            // Works in °C from here on, both for the element tolerance and for the resistor term.
            T = T - 273.15;

            double Treset;

            // Rounded like TemperatureMessage, so a temperature above the row maximum marks the
            // element term as NaN.
            if (Math.Round(T, 8) > Math.Round(inuse[0], 8))
                Treset = Double.NaN;
            else
                Treset = TE[0] + TE[1] * Math.Abs(T);

            // Voltage effect: for 3144P PT100, 0.005/100 × 100 K × 5 V = 0.025.
            double Tda = inuse[4] / 100 * Tspan * deltaV;
            // Root sum square of the digital and D/A ambient effects: for 3144P PT100, √(0.015² +
            // 0.01²) ≈ 0.018.
            double Ttamb = Math.Sqrt(Math.Pow(inuse[5] * deltaT, 2) + Math.Pow(inuse[6] / 100 * Tspan * deltaT, 2));
            // Root sum square of the digital accuracy and the D/A accuracy converted from percent
            // of span: for 3144P PT100, √(0.1² + 0.02²) ≈ 0.102.
            double Ttsen = Math.Sqrt(Math.Pow(inuse[1], 2) + Math.Pow(inuse[2] / 100 * Tspan, 2));
            // Scales the 60-month drift by the interval: if CalInt arrives as 12, then 0.25 ×
            // 12/60 = 0.05.
            double Td = inuse[3] * (cal_int / 60);


            // Calibration and tolerance both scale with the span, since their inputs are given as
            // a fraction of span.
            double Tcal = Ucalref * Tspan;
            double Ttol = Ucaltol * Tspan;
            double Tins = Inst;

            // Scales with the reading in °C, so it is zero at 0 °C and negative below.
            double Tres = Urestol * T;
            double Tadc = Uadcres * Tspan;

            // uncertainty 0 is Calculated mode. Within it, signal 1 (analogue) adds the resistor
            // and ADC terms for ten entries; otherwise there are eight.
            if (uncertainty == 0)
            {
                if (signal == 1)
                {
                    m_unc = new double[] { Treset, Ttsen, Tda, Td, Ttamb, Tcal, Ttol, Tins, Tres, Tadc };
                }
                else
                {
                    m_unc = new double[] { Treset, Ttsen, Tda, Td, Ttamb, Tcal, Ttol, Tins };
                }
            }
            else
            {
                // PRT mode keeps only the element, drift, calibration, tolerance and installation
                // terms, in that order.
                m_unc = new double[] { Treset, Td, Tcal, Ttol, Tins };
            }

            double[] TT_comb_unc = CommonFunctions.Fun_Comb_Unc(m_unc, PDDiv, c, T, k);

            double U_exp_TT = TT_comb_unc[0];
            double U_rel_TT = TT_comb_unc[2];

            // The middle entry is always NaN. CalculateOutputs takes [0] as the expanded and [2]
            // as the standard uncertainty.
            return new double[] { U_exp_TT, Double.NaN, U_rel_TT };
        }
        #endregion
    }
}
