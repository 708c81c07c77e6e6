/*
 * Estimates the measurement uncertainty of a tank level reading for four transmitter kinds: guided
 * wave radar, magnetostrictive, servo gauge and pressure transmitter. A chain of radio option
 * groups selects the kind, then the manufacturer, then the model, then a probe or output choice.
 * The selected model's data table supplies one row, which AlterRow rescales against the current
 * level, probe length, maximum level or temperature. CalculateOutputs turns that row, or the
 * pressure inputs, into component uncertainties and combines them. The output lambdas and both
 * table builders read their numbers back through CalculateOutputs.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Registered as an UncertaintyCalculation, so the base class drives the Init overrides and
    /// calls the two update delegates set in the constructor. Option, input and output ids are
    /// plain strings, and GetOptionGroup, GetInput and GetOutput look them up by those strings
    /// throughout the class.
    /// </summary>
    public class B018 : UncertaintyCalculation
    {
        /// <summary>
        /// Copied into the base Title, Revision and LastModified properties by the constructor.
        /// </summary>
        public const string CalcTitle = "Level Transmitter";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "04/02/2015";

        /// <summary>
        /// Model groups, one per manufacturer. Each is activated only by its manufacturer option,
        /// and GetDataTable reads the selected model from whichever group matches the selected
        /// manufacturer.
        /// </summary>
        private OptionGroup RosemountModels;
        private OptionGroup MagnetrolModels;
        private OptionGroup EndressHauserModels;
        private OptionGroup KrohneModels;
        private OptionGroup ABBModels;
        private OptionGroup HoneywellModels;
        /// <summary>
        /// Manufacturer options, kept as fields because AlterRow, CalculateOutputs and GetDataTable
        /// test their BoolValue directly instead of looking them up by id.
        /// </summary>
        private Option RosemountOption;
        private Option MagnetrolOption;
        private Option EndressHauserOption;
        private Option KrohneOption;
        private Option ABBOption;
        private Option HoneywellOption;
        /// <summary>
        /// Model options created with AddDataOption, so each carries one of the M_ tables as
        /// AttachedData. AlterRow tests them to pick the model-specific rescaling.
        /// </summary>
        private Option Rosemount_3300;
        private Option Rosemount_5300;
        private Option Magnetrol_Eclipse705;
        private Option EndressHauser_FMP40;
        private Option EndressHauser_FMP51;
        private Option Krohne_BM700;
        private Option Krohne_BM70A;
        private Option ABB_AT100;
        private Option Honeywell_854XTG;
        /// <summary>
        /// Probe and output choice groups. Every id ends in "Ranges", which GetRangeIndex depends
        /// on. The position of the selected option in a group is the row index taken from that
        /// model's data table.
        /// </summary>
        private OptionGroup Rosemount_3300Ranges;
        private OptionGroup Rosemount_5300Ranges;
        private OptionGroup Magnetrol_Eclipse705Ranges;
        private OptionGroup EndressHauser_FMP40Ranges;
        private OptionGroup EndressHauser_FMP51Ranges;
        private OptionGroup Krohne_BM700Ranges;
        private OptionGroup Krohne_BM70ARanges;
        private OptionGroup ABB_AT100Ranges;
        private OptionGroup Honeywell_854XTGRanges;
        /// <summary>
        /// Kept as a field because the coverage factor is read many times, as the divisor for
        /// normally distributed components and as the k passed to Fun_Comb_Unc.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Each model table has one row per option in that model's Ranges group, and AlterRow and
        /// CalculateOutputs read the columns by position. 0 is the accuracy term, with 1 as its
        /// percentage of level. 2 is repeatability, with 3 as its percentage. 4 and 5 are a
        /// linearity pair, and 6 is the temperature effect. 7 is a per-degree coefficient applied
        /// to |T − column 8|. 9 is resolution and 10 a dielectric term. Absolute values are in
        /// millimetres, since CalculateOutputs multiplies them by 0.001 and the budget labels them
        /// in metres.
        /// </summary>
        private double[][] M_3300 = new[]
				{
						new[]
						{	5, 0.15, 1, 0, 0, 0, 0, 1E-05, 25, 0, 0	},
						new[]
						{	5, 0.1, 1, 0, 0, 0, 0, 1E-05, 25, 0, 0	},
				};
        /// <summary>
        /// A single row, matched by the single "N/A" option in the 5300_Ranges group, so the range
        /// index is always 0 for this model.
        /// </summary>
        private double[][] M_5300 = new[]
				{
						new[]
						{	3, 0.03, 1, 0, 0, 0, 0.2, 3E-05, 25, 0, 0	},
				};
        /// <summary>
        /// Row 0 pairs with the "Single" probe option and row 1 with "Twin", following the option
        /// order in Ec705_Ranges.
        /// </summary>
        private double[][] M_EC705 = new[]
				{
						new[]
						{	13, 0.5, 2.5, 0, 8, 0.3, 0, 0.0002, 20, 2.5, 7.5	},
						new[]
						{	2.5, 0.1, 2.5, 0, 2.5, 0.1, 0, 0.0002, 20, 2.5, 7.5	},
				};
        /// <summary>
        /// Row 0 pairs with the "Digital" output option and row 1 with "Analogue". AlterRow scales
        /// column 9 by maximum level only for the analogue row.
        /// </summary>
        private double[][] M_FMP40 = new[]
				{
						new[]
						{	3, 0.03, 0, 0, 0, 0, 0, 0, 0, 1, 0	},
						new[]
						{	0, 0.06, 0, 0, 0, 0, 0, 0, 0, 0.00625, 0	},
				};
        /// <summary>
        /// Same Digital and Analogue row order as the FMP40 table. AlterRow uses column 6 as an
        /// absolute temperature term for Digital and columns 7 and 8 for Analogue.
        /// </summary>
        private double[][] M_FMP51 = new[]
				{
						new[]
						{	2, 0, 0, 0, 0, 0, 0.6, 0, 24, 1, 0	},
						new[]
						{	0, 0.02, 0, 0, 0, 0, 0, 0.05, 24, 0.00625, 0	},
				};
        /// <summary>
        /// One-row tables for the remaining models, matched by single "N/A" options in their Ranges
        /// groups, so the row index is 0.
        /// </summary>
        private double[][] M_BM700 = new[]
				{
						new[]
						{	10, 0.3, 5, 0.15, 0, 0, 0, 0, 0, 1, 0	},
				};
        private double[][] M_BM70A = new[]
				{
						new[]
						{	15, 0.3, 7.5, 0.15, 0, 0, 0, 0, 0, 1, 0	},
				};
        private double[][] M_AT100 = new[]
				{
						new[]
						{	1.27, 0.01, 0.381, 0.005, 0.889, 0.01, 0, 0, 0, 0, 0	},
				};
        private double[][] M_854_XTG = new[]
				{
						new[]
						{	0.4, 0, 0.1, 0, 0.1, 0, 0, 0, 0, 0, 0	},
				};

        /// <summary>
        /// Initializes a new instance of the <see cref="B018" /> class.
        /// </summary>
        public B018()
        {
            // The type name serves as the reference id, so renaming the class changes that
            // identifier.
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsed with a fixed en-GB culture so the day and month order of CalcLastModified
            // does not depend on the machine's regional settings.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            // Registers both builders with the base class so they can be rerun later. The next two
            // calls build the tables at once, so a new instance already has InputTables and
            // OutputTable filled. These calls need the option groups, inputs and outputs already
            // registered, because both builders read them by id.
            this.UpdateInputTablesMethod = this.UpdateInputTable;
            this.UpdateOutputTableMetod = this.UpdateOutputTable;
            // The input table is built before the output table. Both call CalculateOutputs, but
            // the output table reads only output values.
            this.UpdateInputTable();
            this.UpdateOutputTable();
        }

        /// <summary>
        /// Inits the option groups.
        /// </summary>
        /// <remarks>The order in which they are added effects the order displayed in the UI</remarks>
        protected override void InitOptionGroups()
        {
            // MS is the root switch. "M" (measured) activates the transmitter type group, and "NM"
            // (not measured) falls back to a manually entered level with a fixed percentage
            // uncertainty.
            OptionGroup grp = this.AddOptionGroup(OptionGroupType.Radio, "MS", string.Format("Level {0}", "Measured"), true);//default display on
            grp.AddOption("M", true, true, "Measured");//default true
            grp.AddOption("NM", false, true, "Not measured");

            // The option ids "GWR", "M", "SG" and "PT" are tested throughout AlterRow,
            // CalculateOutputs and GetDataTable. Changing an id here silently sends those branches
            // down their else paths.
            grp = this.AddOptionGroup(OptionGroupType.Radio, "TransType", string.Format("Level Transmitter Type"), false);
            grp.AddOption("GWR", true, true, "Guided Wave Radar");//default true
            grp.AddOption("M", false, true, "Magnetostrictive");
            grp.AddOption("SG", false, true, "Servo gauge");
            grp.AddOption("PT", false, true, "Pressure transmitter");

            grp = this.AddOptionGroup(OptionGroupType.Radio, "UnitType", string.Format("Level {0}", "Measurement"), false);
            grp.AddOption("Length", true, true);//default true
            grp.AddOption("Percent", false, true, "Percentage");

            // Three manufacturer groups, one per transmitter kind. Only the group activated by the
            // selected kind matters, since GetDataTable checks the kind before reading the
            // manufacturer fields.
            grp = this.AddOptionGroup(OptionGroupType.Radio, "GWR_Man", "Manufacturer", false);
            RosemountOption = grp.AddOption("Rosemount", true, true);//default true
            MagnetrolOption = grp.AddOption("Magnetrol", false, true);
            EndressHauserOption = grp.AddOption("EH", false, true, "Endress + Hauser");
            KrohneOption = grp.AddOption("Krohne", false, true);

            grp = this.AddOptionGroup(OptionGroupType.Radio, "Mag_Man", "Manufacturer", false);
            ABBOption = grp.AddOption("ABB", true, true);//default true

            grp = this.AddOptionGroup(OptionGroupType.Radio, "Servo_Man", "Manufacturer", false);
            HoneywellOption = grp.AddOption("Honeywell", true, true);//default true

            // Option order sets the display order, and the option flagged true is the initial
            // selection. GetDataTable takes the first option with BoolValue set, so a radio group
            // with one selection gives a single model.
            RosemountModels = this.AddOptionGroup(OptionGroupType.Radio, "RosemountModels", "Model", false);
            Rosemount_3300 = RosemountModels.AddDataOption("3300", true, true, M_3300);//default true
            Rosemount_5300 = RosemountModels.AddDataOption("5300", false, true, M_5300);

            MagnetrolModels = this.AddOptionGroup(OptionGroupType.Radio, "MagnetrolModels", "Model", false);
            Magnetrol_Eclipse705 = MagnetrolModels.AddDataOption("705", "Eclipse 705", true, true, M_EC705);//default true

            EndressHauserModels = this.AddOptionGroup(OptionGroupType.Radio, "EHModels", "Model", false);
            EndressHauser_FMP40 = EndressHauserModels.AddDataOption("FMP40", true, true, M_FMP40);//default true
            EndressHauser_FMP51 = EndressHauserModels.AddDataOption("FMP51", false, true, M_FMP51);

            KrohneModels = this.AddOptionGroup(OptionGroupType.Radio, "KrohneModels", "Model", false);
            Krohne_BM700 = KrohneModels.AddDataOption("BM700", true, true, M_BM700);//default true
            Krohne_BM70A = KrohneModels.AddDataOption("BM70A", "BM70 A", false, true, M_BM70A);

            ABBModels = this.AddOptionGroup(OptionGroupType.Radio, "ABBModels", "Model", false);
            ABB_AT100 = ABBModels.AddDataOption("AT100", true, true, M_AT100);//default true

            HoneywellModels = this.AddOptionGroup(OptionGroupType.Radio, "HoneywellModels", "Model", false);
            Honeywell_854XTG = HoneywellModels.AddDataOption("854", "854 XTG", true, true, M_854_XTG);//default true

            // Option order in each Ranges group is significant: GetRangeIndex returns the position
            // of the selected option, and that position indexes the model table's rows. Adding an
            // option needs a matching row in the attached table. Otherwise GetRowFromTable returns
            // null and AlteredRow falls back to zeros.
            Rosemount_3300Ranges = this.AddOptionGroup(OptionGroupType.Radio, "3300_Ranges", "Probe", false);
            Rosemount_3300Ranges.AddOption("Flexible", true, true);//default true
            Rosemount_3300Ranges.AddOption("Rigid", false, true);

            Rosemount_5300Ranges = this.AddOptionGroup(OptionGroupType.Radio, "5300_Ranges", "Probe", false);
            Rosemount_5300Ranges.AddOption("0", true, true, "N/A");//default true

            Magnetrol_Eclipse705Ranges = this.AddOptionGroup(OptionGroupType.Radio, "Ec705_Ranges", "Probe", false);
            Magnetrol_Eclipse705Ranges.AddOption("Single", true, true);//default true
            Magnetrol_Eclipse705Ranges.AddOption("Twin", false, true, "Coaxial / twin");

            EndressHauser_FMP40Ranges = this.AddOptionGroup(OptionGroupType.Radio, "FMP40_Ranges", "Output", false);
            EndressHauser_FMP40Ranges.AddOption("Digital", true, true);//default true
            EndressHauser_FMP40Ranges.AddOption("Analogue", false, true);

            EndressHauser_FMP51Ranges = this.AddOptionGroup(OptionGroupType.Radio, "FMP51_Ranges", "Output", false);
            EndressHauser_FMP51Ranges.AddOption("Digital", true, true);//default true
            EndressHauser_FMP51Ranges.AddOption("Analogue", false, true);

            Krohne_BM700Ranges = this.AddOptionGroup(OptionGroupType.Radio, "BM700_Ranges", "Output", false);
            Krohne_BM700Ranges.AddOption("0", true, true, "N/A");//default true

            Krohne_BM70ARanges = this.AddOptionGroup(OptionGroupType.Radio, "BM70A_Ranges", "Output", false);
            Krohne_BM70ARanges.AddOption("0", true, true, "N/A");//default true

            ABB_AT100Ranges = this.AddOptionGroup(OptionGroupType.Radio, "AT100_Ranges", "Output", false);
            ABB_AT100Ranges.AddOption("0", true, true, "N/A");//default true

            Honeywell_854XTGRanges = this.AddOptionGroup(OptionGroupType.Radio, "854XTG_Ranges", "Output", false);
            Honeywell_854XTGRanges.AddOption("0", true, true, "N/A");//default true
        }

        /// <summary>
        /// Inits the input.
        /// </summary>
        protected override void InitInputs()
        {
            #region Left panel

            // KFactor is the only input shown by default, because MS starts as "Measured" with
            // guided wave radar. The other left-panel inputs become visible through the
            // activations in InitActivations.
            this.kfactor = AddInput("Inputs", "KFactor", string.Format("{0} ({1})", "Coverage factor", "k"), 2d, true, new UTScalar(), ScalarUnits.Scalar);//default display on
            // LvL and LvP are alternatives for the same level. InitActivations shows LvL for the
            // Length unit type and LvP for Percent, and the Level output multiplies LvP by MaxLv.
            AddInput("Inputs", "LvL", string.Format("{0}", "Level"), 4.11, false, new UTLength(), LengthUnits.m);//default display off
            AddInput("Inputs", "LvP", string.Format("{0}", "Level"), 69.7, false, new UTFactor(), FactorUnits.PerCent);//default display off
            AddInput("Inputs", "MaxLv", string.Format("{0}", "Maximum level"), 15, false, new UTLength(), LengthUnits.m);//default display off
            AddInput("Inputs", "ULv", string.Format("{0} in {1}", "Uncertainty", "level"), 0.5, false, new UTFactor(), FactorUnits.PerCent);//default display off
            AddInput("Inputs", "PL", string.Format("{0}", "Probe length"), 4.5, false, new UTLength(), LengthUnits.m);//default display off
            AddInput("Inputs", "T", string.Format("{0}", "Temperature"), 35, false, new UTTemperature(), TemperatureUnits.Celcius);//default display off
            AddInput("Inputs", "Prod", string.Format("{0} {1}", "Product build up", "effect"), 0.0, false, new UTFactor(), FactorUnits.PerCent);//default display off
            AddInput("Inputs", "UBZ", string.Format("{0} {1}", "Transition zone", "effect"), 0.0, false, new UTLength(), LengthUnits.mm);//default display off
            AddInput("Inputs", "DiE", string.Format("{0} {1}", "Dielectric", "effect"), 0.0, false, new UTFactor(), FactorUnits.PerCent);//default display off
            AddInput("Inputs", "Lin", string.Format("{0}", "Linearity"), 0.05, false, new UTFactor(), FactorUnits.PerCent);//default display off
            AddInput("Inputs", "Res", string.Format("{0}", "Resolution"), 0.05, false, new UTFactor(), FactorUnits.PerCent);//default display off

            #endregion

            #region Right Panel
            // Inputs for the pressure transmitter path. DP, p and g feed Fun_Lev, and U_DP, U_p
            // and U_g are their uncertainties, each divided by the coverage factor.
            AddInput("Pressure Transmitter", "DP", string.Format("{0}", "Differential pressure"), 1.025285258, false, new UTPressureU(), PressureUUnits.mmH2O);//default display off
            AddInput("Pressure Transmitter", "U_DP", string.Format("{0} in {1}", "Uncertainty", "differential pressure"), 0.00448, false, new UTPressureU(), PressureUUnits.mmH2O);//default display off
            AddInput("Pressure Transmitter", "g", string.Format("{0}", "Local gravity"), 9.80665, false, new UTAcceleration(), AccelerationUnits.mPerSecPerSec);//default display off
            AddInput("Pressure Transmitter", "U_g", string.Format("{0} in {1}", "Uncertainty", "local gravity"), 0.00980665, false, new UTAcceleration(), AccelerationUnits.mPerSecPerSec);//default display off
            AddInput("Pressure Transmitter", "p", string.Format("{0}", "Fluid density"), 1000, false, new UTDensity(), DensityUnits.Kgperm3);//default display off
            AddInput("Pressure Transmitter", "U_p", string.Format("{0} in {1}", "Uncertainty", "fluid density"), 1, false, new UTDensity(), DensityUnits.Kgperm3);//default display off
            #endregion
        }

        /// <summary>
        /// Inits the constants.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Inits the intermediates.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Inits the outputs.
        /// </summary>
        protected override void InitOutputs()
        {
            // Level is the reference value for every relative term. AlterRow reads it in
            // millimetres, and CalculateOutputs reads it in its base unit as the multiplier for
            // percentage inputs.
            AddOutput("Outputs", "Level", () =>
            {
                // With a measured pressure transmitter the level is not entered. It comes from
                // element 3 of CalculateOutputs, which holds the Fun_Lev result.
                if (GetOptionGroup("MS").GetOption("M").BoolValue && GetOptionGroup("TransType").GetOption("PT").BoolValue)
                {
                    return CalculateOutputs()[0][3];
                }
                else
                {
                    // When not measured, or measured with the Length unit, the entered LvL is the
                    // level directly.
                    if (GetOptionGroup("MS").GetOption("NM").BoolValue || GetOptionGroup("UnitType").GetOption("Length").BoolValue)
                    {
                        return (double)GetInput("LvL").InputUnit;
                    }
                    else
                    {
                        // Percentage mode: the level is LvP scaled by the maximum level MaxLv.
                        return (double)GetInput("LvP").InputUnit * (double)GetInput("MaxLv").InputUnit;
                    }
                }
            }, true, new UTLength(), LengthUnits.m);//default display on

            // CalculateOutputs returns a first row ordered as expanded absolute, expanded
            // relative, standard absolute, level. These three outputs map indices 2, 0 and 1 of
            // that row.
            AddOutput("Outputs", "StdAbsLevel", "Level", () => { return CalculateOutputs()[0][2]; }, true, new UTLength(), LengthUnits.m);//default display on
            AddOutput("Outputs", "ExpAbsLevel", "Level", () => { return CalculateOutputs()[0][0]; }, true, new UTLength(), LengthUnits.m);//default display on
            AddOutput("Outputs", "ExpRelLevel", "Level", () => { return CalculateOutputs()[0][1]; }, true, new UTFactor(), FactorUnits.PerCent);//default display on
        }

        #region Activation and Calculation
        /// <summary>
        /// Inits the activations.
        /// </summary>
        protected override void InitActivations()
        {
            #region GWR

            // Activation builds the visibility tree: each option shows the groups or inputs linked
            // to it. The two-argument form shows an input only while the second option is also
            // selected.
            GetOptionGroup("MS").GetOption("M").Activates(GetOptionGroup("TransType"));
            var grp = GetOptionGroup("TransType").GetOption("GWR");
            grp.Activates(GetOptionGroup("GWR_Man"));
            grp.Activates(GetOptionGroup("UnitType"));
            // Only one of LvL and LvP is active at a time, chosen by the UnitType option. This
            // matches the Level output's Length versus percent branches.
            grp.Activates(GetInput("LvL"), GetOptionGroup("UnitType").GetOption("Length"));
            grp.Activates(GetInput("LvP"), GetOptionGroup("UnitType").GetOption("Percent"));
            grp.Activates(GetInput("PL"));
            grp.Activates(GetInput("T"));
            grp.Activates(GetInput("Prod"));
            grp.Activates(GetInput("UBZ"));
            grp.Activates(GetInput("MaxLv"));

            // DiE and Lin appear for three of the four radar manufacturers. The one left out draws
            // its linearity and dielectric terms from its data table row in CalculateOutputs, not
            // from these inputs.
            grp.Activates(GetInput("DiE"), RosemountOption);
            grp.Activates(GetInput("DiE"), EndressHauserOption);
            grp.Activates(GetInput("DiE"), KrohneOption);

            grp.Activates(GetInput("Lin"), RosemountOption);
            grp.Activates(GetInput("Lin"), EndressHauserOption);
            grp.Activates(GetInput("Lin"), KrohneOption);

            // Res appears for only one radar manufacturer, the one whose ures comes from the Res
            // input in CalculateOutputs. The others read column 9 of the table row.
            grp.Activates(GetInput("Res"), RosemountOption);
            #endregion

            #region Magnetostrictive
            // Magnetostrictive and servo gauge show every left-panel input unconditionally.
            // CalculateOutputs uses the Lin, DiE and Res inputs for both kinds.
            Option option = GetOptionGroup("TransType").GetOption("M");
            option.Activates(GetOptionGroup("Mag_Man"));
            option.Activates(GetOptionGroup("UnitType"));
            option.Activates(GetInput("LvL"), GetOptionGroup("UnitType").GetOption("Length"));
            option.Activates(GetInput("LvP"), GetOptionGroup("UnitType").GetOption("Percent"));
            option.Activates(GetInput("PL"));
            option.Activates(GetInput("T"));
            option.Activates(GetInput("Prod"));
            option.Activates(GetInput("UBZ"));
            option.Activates(GetInput("MaxLv"));
            option.Activates(GetInput("DiE"));
            option.Activates(GetInput("Lin"));
            option.Activates(GetInput("Res"));
            #endregion

            #region Servo Gauge
            // The servo gauge branch of AlterRow does nothing, so its table row is used exactly as
            // stored.
            option = GetOptionGroup("TransType").GetOption("SG");
            option.Activates(GetOptionGroup("Servo_Man"));
            option.Activates(GetOptionGroup("UnitType"));
            option.Activates(GetInput("LvL"), GetOptionGroup("UnitType").GetOption("Length"));
            option.Activates(GetInput("LvP"), GetOptionGroup("UnitType").GetOption("Percent"));
            option.Activates(GetInput("PL"));
            option.Activates(GetInput("T"));
            option.Activates(GetInput("Prod"));
            option.Activates(GetInput("UBZ"));
            option.Activates(GetInput("MaxLv"));
            option.Activates(GetInput("DiE"));
            option.Activates(GetInput("Lin"));
            option.Activates(GetInput("Res"));
            #endregion

            #region PT
            // The pressure transmitter shows only the right-panel pressure, gravity and density
            // inputs, because its result comes from Fun_Lev, not from a table row.
            option = GetOptionGroup("TransType").GetOption("PT");
            option.Activates(GetInput("DP"));
            option.Activates(GetInput("U_DP"));
            option.Activates(GetInput("g"));
            option.Activates(GetInput("U_g"));
            option.Activates(GetInput("p"));
            option.Activates(GetInput("U_p"));
            #endregion

            #region Items Activations
            // Each manufacturer option shows its model group, and each model option shows its own
            // Ranges group. GetRangeIndex depends on this to find the active Ranges group for the
            // selected model.
            RosemountOption.Activates(RosemountModels);
            MagnetrolOption.Activates(MagnetrolModels);
            EndressHauserOption.Activates(EndressHauserModels);
            KrohneOption.Activates(KrohneModels);
            ABBOption.Activates(ABBModels);
            HoneywellOption.Activates(HoneywellModels);
            Rosemount_3300.Activates(Rosemount_3300Ranges);
            Rosemount_5300.Activates(Rosemount_5300Ranges);
            Magnetrol_Eclipse705.Activates(Magnetrol_Eclipse705Ranges);
            EndressHauser_FMP40.Activates(EndressHauser_FMP40Ranges);
            EndressHauser_FMP51.Activates(EndressHauser_FMP51Ranges);
            Krohne_BM700.Activates(Krohne_BM700Ranges);
            Krohne_BM70A.Activates(Krohne_BM70ARanges);
            ABB_AT100.Activates(ABB_AT100Ranges);
            Honeywell_854XTG.Activates(Honeywell_854XTGRanges);
            #endregion

            // In not-measured mode only the entered level and its percentage uncertainty are
            // shown, matching the short else branch of CalculateOutputs.
            var c = GetOptionGroup("MS").GetOption("NM");
            c.Activates(GetInput("ULv"));
            c.Activates(GetInput("LvL"));
        }

        /// <summary>
        /// Alters the standard data row for the selected Level Transmitter model
        /// </summary>
        /// <param name="inuse">The row.</param>
        /// <returns>An altered row</returns>
        private double[] AlterRow(double[] inuse)
        {
            // A null row is passed through unchanged, and AlteredRow then replaces it with zeros.
            // The row is a clone from GetRowFromTable, so the edits below never change the stored
            // M_ tables.
            if (inuse != null)
            {
                // Level in millimetres, the unit of the table's absolute columns. With the default
                // LvL of 4.11 m this is 4110, the value used in the examples below.
                var output = this.GetOutput("Level").OutputUnit[LengthUnits.mm];
                // Row index from the active Ranges group. The two output-choice models test it as
                // 0 for Digital and 1 for Analogue.
                int rangeChoice = this.GetRangeIndex();

                if (this.GetOptionGroup("TransType").GetOption("GWR").BoolValue)
                {
                    if (this.RosemountOption.BoolValue)
                    {
                        if (this.Rosemount_3300.BoolValue) // Rosemount 3300 series
                        {
                            double t = this.GetInput("T").InputUnit[TemperatureUnits.Celcius];
                            // For long probes the accuracy term becomes a percentage of level,
                            // replacing the fixed value. At level 4110 the flexible row gives
                            // 0.15/100 × 4110 = 6.165.
                            if ((double)this.GetInput("PL").InputUnit > 5)
                            {
                                // Assigned directly, not compared with the fixed value, so the
                                // percentage form applies even where it is smaller.
                                inuse[0] = (inuse[1] / 100) * output; // ubr_e, 349, 30-Jan-15
                            }

                            // Temperature effect grows with distance from column 8 and with level.
                            // At T = 35 °C on the 3300 row: 1E-05 × |35 − 25| × 4110 = 0.411.
                            inuse[6] = inuse[7] * Math.Abs(t - inuse[8]) * output; // ut_prc, 353, 4-Feb-15
                        }
                        else if (this.Rosemount_5300.BoolValue) // Rosemount 5300 series
                        {
                            // Accuracy is the larger of the fixed value and the percentage of
                            // level. At 4110, 0.03/100 × 4110 = 1.233 is below 3, so column 0
                            // stays at 3.
                            double d = (inuse[1] / 100) * output;
                            double t = this.GetInput("T").InputUnit[TemperatureUnits.Celcius];

                            // Applies the same larger-of rule to the accuracy term.
                            if (d > inuse[0])
                            {
                                inuse[0] = d; // ubr_e, 628, 30-Jan-15
                            }

                            // The temperature term takes the larger of column 6 and the per-degree
                            // term. At 35 °C and 4110: 3E-05 × 10 × 4110 = 1.233, which beats 0.2.
                            d = inuse[7] * Math.Abs(t - inuse[8]) * output; // ut_prc, 653, 4-Feb-15
                            if (d > inuse[6])
                            {
                                inuse[6] = d;
                            }
                        }
                    }
                    else if (this.MagnetrolOption.BoolValue)
                    {
                        if (this.Magnetrol_Eclipse705.BoolValue) // Magnetrol Eclipse 705 series
                        {
                            // This model scales by probe length (PL), not by level, despite the
                            // local's name. The default 4.5 m gives 4500.
                            double maxLevel = this.GetInput("PL").InputUnit[LengthUnits.mm];
                            double t = this.GetInput("T").InputUnit[TemperatureUnits.Celcius];
                            // The percentage of probe length plus 2.5 is compared with the fixed
                            // accuracy. Single probe row: 0.5/100 × 4500 + 2.5 = 25 > 13, so
                            // column 0 becomes 25.
                            double d = (inuse[1] / 100) * maxLevel + 2.5;

                            if (d > inuse[0])
                            {
                                inuse[0] = d; // R1_e, 945, 30-Jan-15
                            }
                            else
                            {
                                // When the fixed value wins, 2.5 is still added. A probe length of
                                // 1000 mm on the single row gives 7.5 < 13, so column 0 becomes
                                // 15.5.
                                inuse[0] = inuse[0] + 2.5; // R2_e, 946, 30-Jan-15
                            }

                            // Column 4 becomes the larger of its fixed value and column 5 percent
                            // of probe length. Single row at 4500: 0.3/100 × 4500 = 13.5 > 8.
                            // CalculateOutputs later uses column 4 as linearity for this
                            // manufacturer.
                            d = (inuse[5] / 100) * maxLevel; // ucorrect, 955, 30-Jan-15
                            if (d > inuse[4])
                            {
                                inuse[4] = d; // uclamp, 1140, 30-Jan-15
                            }

                            // Below 2500 mm of probe length the temperature term keeps the table's
                            // column 6 value. At 4500 mm and 35 °C: 0.0002 × |35 − 20| × 4500 =
                            // 13.5.
                            if (maxLevel >= 2500)
                            {
                                inuse[6] = inuse[7] * Math.Abs(t - inuse[8]) * maxLevel; // ut_prc, 956, 4-Feb-15
                            }
                        }
                    }
                    else if (this.EndressHauserOption.BoolValue)
                    {
                        if (this.EndressHauser_FMP40.BoolValue) // Endress Hauser FMP40
                        {
                            // Digital output at a maximum level of 10 or less in MaxLv's cast unit
                            // adds 4 to the fixed accuracy, giving 3 + 4 = 7. Otherwise the term
                            // becomes a percentage of maximum level in millimetres.
                            if (rangeChoice == 0 && (double)this.GetInput("MaxLv").InputUnit <= 10)
                            {
                                inuse[0] = inuse[0] + 4; // ubr_e_add, 294, 30-Jan-15
                            }
                            else
                            {
                                // Analogue row at MaxLv 15 m: (0.06 + 0.03)/100 × 15000 = 13.5.
                                inuse[0] = ((inuse[1] + 0.03) / 100) * this.GetInput("MaxLv").InputUnit[LengthUnits.mm];
                            }

                            // Only the analogue row's column 9 is a percentage to scale.
                            // 0.00625/100 × 15000 = 0.9375. The digital row keeps its stored
                            // absolute value.
                            if (rangeChoice != 0)
                            {
                                inuse[9] = (inuse[9] / 100) * this.GetInput("MaxLv").InputUnit[LengthUnits.mm]; // udig, 284, 30-Jan-15
                            }
                        }
                        else if (this.EndressHauser_FMP51.BoolValue) // Endress Hauser FMP51
                        {
                            double t = this.GetInput("T").InputUnit[TemperatureUnits.Celcius];

                            // Analogue: (0 + 0.03)/100 × MaxLv in mm. Digital above 15000 mm: 5 ×
                            // 2 + 4 = 14. Otherwise the digital row gives 2 + 4 = 6.
                            if (rangeChoice == 1)
                            {
                                inuse[0] = ((inuse[1] + 0.03) / 100) * this.GetInput("MaxLv").InputUnit[LengthUnits.mm];
                            }
                            else if (rangeChoice == 0 && this.GetInput("MaxLv").InputUnit[LengthUnits.mm] > 15000)
                            {
                                // The branch tests MaxLv in millimetres, so at exactly 15000 mm
                                // (the 15 m default) the else branch applies and gives 6.
                                inuse[0] = (double)5 * inuse[0] + 4;
                            }
                            else
                            {
                                inuse[0] = inuse[0] + 4;
                            }

                            if (rangeChoice == 1)
                            {
                                // Analogue temperature effect, per 10 degrees, as a percentage of
                                // level. At 35 °C and 4110: (0.05/100) × (11/10) × 4110 = 2.2605.
                                inuse[6] = ((inuse[7] / 100) * (Math.Abs(t - inuse[8]) / 10)) * output;
                            }
                            else
                            {
                                // Digital temperature effect scales the fixed column 6 per 10
                                // degrees: 0.6 × |35 − 24| / 10 = 0.66.
                                inuse[6] = inuse[6] * (Math.Abs(t - inuse[8]) / 10);
                            }

                            if (rangeChoice != 0)
                            {
                                inuse[9] = (inuse[9] / 100) * this.GetInput("MaxLv").InputUnit[LengthUnits.mm]; // udig
                            }
                        }
                    }
                    else if (this.KrohneOption.BoolValue)
                    {
                        if (this.Krohne_BM700.BoolValue) // Krohne 
                        {
                            // Accuracy takes the percentage of level when it is at least the fixed
                            // value. At 4110: 0.3/100 × 4110 = 12.33 ≥ 10, so column 0 becomes
                            // 12.33.
                            if (((inuse[1] / 100) * output) >= inuse[0])
                            {
                                inuse[0] = (inuse[1] / 100) * output; // uww1, 1142, 30-Jan-15
                            }

                            // Repeatability is tied to the final accuracy term, not taken from the
                            // table: 12.33 × 0.5 = 6.165.
                            inuse[2] = 0.5 * inuse[0];
                        }
                        else if (this.Krohne_BM70A.BoolValue && output >= 3000)
                        {
                            // Only from 3000 mm of level upward are accuracy and repeatability
                            // replaced by percentages of level. At 4110 they become 12.33 and
                            // 6.165. Below 3000 the stored 15 and 7.5 remain.
                            inuse[0] = (inuse[1] / 100) * output; // uww1, 1142, 30-Jan-15
                            inuse[2] = (inuse[3] / 100) * output;
                        }
                    }
                }
                else if (this.GetOptionGroup("TransType").GetOption("M").BoolValue)
                {
                    if (this.ABBOption.BoolValue)
                    {
                        if (this.ABB_AT100.BoolValue) //ABB
                        {
                            // Accuracy, repeatability and linearity each take the larger of their
                            // fixed value and their percentage of level. At 4110 all fixed values
                            // win: 0.411 < 1.27, 0.2055 < 0.381, 0.411 < 0.889. The accuracy
                            // percentage overtakes its fixed value only above 12700 mm.
                            double r = (inuse[1] / 100) * output;
                            if (r > inuse[0])
                            {
                                inuse[0] = r;
                            }

                            r = (inuse[3] / 100) * output;
                            if (r > inuse[2])
                            {
                                inuse[2] = r;
                            }

                            r = (inuse[5] / 100) * output;
                            if (r > inuse[4])
                            {
                                inuse[4] = r;
                            }
                        }
                    }
                }
            }

            return inuse;
        }

        /// <summary>
        /// Returns a jagged array. Row 0 holds expanded absolute, expanded relative and standard
        /// absolute uncertainty plus the level value, in that order. Rows 1 to 3 hold the component
        /// uncertainties, their divisors and their sensitivity coefficients. The not-measured
        /// branch returns only row 0.
        /// </summary>
        private double[][] CalculateOutputs()
        {
            double output;
            double[] unc;
            double[] div;

            if (this.GetOptionGroup("MS").GetOption("M").BoolValue)
            {
                // The measured reading in its base unit. Percentage inputs (Prod, Lin, DiE, Res)
                // are multiplied by it to become absolute components.
                output = (double)this.GetOutput("Level").OutputUnit;
                if (!this.GetOptionGroup("TransType").GetOption("PT").BoolValue)
                {
                    // The table-driven path. The row's absolute columns are in millimetres, so the
                    // three fixed terms are converted to metres with 0.001. The 3300 example's
                    // temperature term of 0.411 becomes 0.000411.
                    double[] inuse = this.AlteredRow();
                    // Column 0 feeds the accuracy component, column 2 repeatability and column 6
                    // the temperature effect. AlterRow has already fitted all three to the current
                    // level.
                    double ubr_e = inuse[0] * 0.001;
                    double ult = inuse[2] * 0.001;
                    double uc = inuse[6] * 0.001;

                    // The product build-up effect is proportional to the level.
                    double ut_prod = (double)this.GetInput("Prod").InputUnit * output;
                    double ulin;
                    double di_e;
                    double ures;

                    if (this.GetOptionGroup("TransType").GetOption("GWR").BoolValue)
                    {
                        // For this manufacturer, linearity, dielectric effect and resolution all
                        // come from the table row. The matching inputs are never activated for it
                        // in InitActivations.
                        if (this.MagnetrolOption.BoolValue)
                        {
                            ulin = inuse[4] * 0.001;//uclamp
                            di_e = inuse[10] * 0.001; //ubzr
                            ures = inuse[9] * 0.001; // ubrd
                        }
                        else
                        {
                            ulin = (double)this.GetInput("Lin").InputUnit * output;
                            di_e = (double)this.GetInput("DiE").InputUnit * output;
                            // These two manufacturers take resolution from column 9, which
                            // AlterRow scales for analogue outputs. The remaining radar
                            // manufacturer uses the Res input scaled by level.
                            if (this.EndressHauserOption.BoolValue || this.KrohneOption.BoolValue)
                            {
                                ures = inuse[9] * 0.001;//ubrd
                            }
                            else
                            {
                                ures = (double)this.GetInput("Res").InputUnit * output;
                            }
                        }
                    }
                    else
                    {
                        ulin = (double)this.GetInput("Lin").InputUnit * output;
                        di_e = (double)this.GetInput("DiE").InputUnit * output;
                        ures = (double)this.GetInput("Res").InputUnit * output;
                    }

                    // The transition zone effect is taken as entered, not scaled by level.
                    double ut_bz = (double)this.GetInput("UBZ").InputUnit;

                    // Component order here fixes the row order of the uncertainty budget in
                    // UpdateInputTable, which labels div[0] to div[7] by position.
                    div = new[] { ubr_e, ult, uc, ulin, ures, di_e, ut_prod, ut_bz };

                    // Seven components are treated as normal and divided by the coverage factor.
                    // The transition zone term is divided by √3, matching the "Rectangular" label
                    // in the budget.
                    double[] PD_Div = new[]
						{
								(double)this.kfactor.InputUnit,
								(double)this.kfactor.InputUnit,
								(double)this.kfactor.InputUnit,
								(double)this.kfactor.InputUnit,
								(double)this.kfactor.InputUnit,
								(double)this.kfactor.InputUnit,
								(double)this.kfactor.InputUnit,
                                Math.Sqrt(3),
						};

                    // All sensitivity coefficients are 1, because each component is already
                    // expressed as a length.
                    double[] cItem = new[]
						{
								1.0,
								1.0,
								1.0,
								1.0,
								1.0,
								1.0,
								1.0,
								1.0,
						};

                    // The level is passed as the reference value, presumably for the relative
                    // result that becomes ExpRelLevel.
                    unc = CommonFunctions.Fun_Comb_Unc(div, PD_Div, cItem, output, (double)this.kfactor.InputUnit);
                    // Returns the combined results with the level appended, followed by the arrays
                    // UpdateInputTable needs to rebuild the budget rows.
                    return new[]
						{
								new[] { unc[0], unc[1], unc[2], output },
								div,
								PD_Div,
								cItem
						};
                }
                else
                {
                    // Fun_Lev expects the order density, differential pressure, gravity. The div
                    // and PD_Div arrays below must keep the same order, because Fun_sens pairs
                    // them by index.
                    double[] xin = new[]
						{
								(double)this.GetInput("p").InputUnit,
								(double)this.GetInput("DP").InputUnit,
								(double)this.GetInput("g").InputUnit
						};
                    // This computed level is also what the Level output returns in pressure
                    // transmitter mode.
                    double resultAnswer = Fun_Lev(xin);

                    div = new[]
						{
								(double)this.GetInput("U_p").InputUnit,
								(double)this.GetInput("U_DP").InputUnit,
								(double)this.GetInput("U_g").InputUnit
						};

                    double[] PD_Div = new[]
						{
								(double)this.kfactor.InputUnit,
								(double)this.kfactor.InputUnit,
								(double)this.kfactor.InputUnit
						};

                    // Sensitivity coefficients come from numeric differentiation of Fun_Lev.
                    // Fun_sens changes and then restores each element of xin while it works.
                    var cItem = Fun_sens(xin, div, PD_Div);

                    double[] ans = CommonFunctions.Fun_Comb_Unc(div, PD_Div, cItem, resultAnswer, (double)this.kfactor.InputUnit);

                    return new[]
						{
								new[] { ans[0], ans[1], ans[2], resultAnswer },
								div,
								PD_Div,
								cItem
						};
                }
            }
            else
            {
                // Not measured: only the entered level and its percentage uncertainty count. The
                // expanded value is lev × ULv and the standard value is that divided by k. The
                // fourth element is a fixed 0, not the level.
                var lev = (double)this.GetInput("LvL").InputUnit;
                // ULv is the uncertainty in lev reading
                double ULv = (double)this.GetInput("ULv").InputUnit;
                // this is typically 2 (or put as input param)
                double kval = (double)this.kfactor.InputUnit;
                // This single-row result works because UpdateInputTable sets InputTables to null
                // in this mode and never reads rows 1 to 3.
                var lev_N_unc = lev * ULv / kval;
                var answer = lev * ULv;
                return new[]
						{
								new[] { answer, ULv, lev_N_unc, (double)0 },
						};
            }
        }

        #endregion

        #region Data Retrieval

        /// <summary>
        /// Alters a row for use, Data has to be altered specifically for the selected manufacturer models.
        /// </summary>
        /// <returns>The altered row</returns>
        private double[] AlteredRow()
        {
            // Chains the row lookup and the model rescaling. If there is no table, no matching row
            // or no model selection, the result is a row of zeros, so CalculateOutputs still
            // indexes safely up to column 10 and yields zero table terms.
            double[] inuse = this.GetRowFromTable();
            double[] newInUse = null;

            if (inuse != null)
            {
                newInUse = this.AlterRow(inuse);
            }

            // The zero row is longer than any model row, so every column CalculateOutputs reads
            // exists.
            if (inuse == null || newInUse == null)
            {
                return new[] { 0D, 0D, 0D, 0D, 0D, 0D, 0D, 0D, 0D, 0D, 0D, 0D, 0D, 0D, 0D };
            }

            return newInUse;
        }

        /// <summary>
        /// Returns a copy of the row chosen by the active Ranges group, or null if no table is
        /// attached or the index falls outside the table, including the −1 from GetRangeIndex.
        /// </summary>
        private double[] GetRowFromTable()
        {
            double[][] table = this.GetDataTable();
            if (table != null)
            {
                int rangeIndex = this.GetRangeIndex();
                if (rangeIndex >= 0 && rangeIndex < table.Length)
                {
                    // Clone gives AlterRow its own array, so rescaling never builds up across
                    // repeated calls on the shared M_ tables.
                    return (double[])table[rangeIndex].Clone();
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the Item, NOTE: you cannot call the Item Index in each model, since we have special cases where we have a blend of items.
        /// </summary>
        /// <returns></returns>
        private int GetRangeIndex()
        {
            // Searches all groups whose id contains "Ranges", in registration order, and uses the
            // first active one. The activation chain in InitActivations links each Ranges group to
            // its model option.
            var ranges = this.OptionGroups.Where(x => x.Id.Contains("Ranges")).ToList();
            if (ranges != null)
            {
                foreach (OptionGroup range in ranges)
                {
                    if (range.IsActive)
                    {
                        // Position of the selected option within the group. This is the row index
                        // into the model table and the value AlterRow tests as rangeChoice.
                        return range.Options.IndexOf(range.Options.Where(x => x.BoolValue).FirstOrDefault());
                    }
                }
            }
            // −1 when no Ranges group is active. GetRowFromTable rejects it as out of range, and
            // AlterRow's comparisons against 0 and 1 treat it as not Digital.
            return -1;
        }

        /// <summary>
        /// Gets the data table attached to the selected manufacturer model.
        /// </summary>
        /// <returns></returns>
        private double[][] GetDataTable()
        {
            // Follows the same kind, then manufacturer, then model chain as AlterRow. The servo
            // gauge is the final else, so a pressure transmitter selection also lands there, but
            // CalculateOutputs never calls this for that kind.
            Option option;
            if (this.GetOptionGroup("TransType").GetOption("GWR").BoolValue)
            {
                if (this.RosemountOption.BoolValue)
                {
                    option = (Option)this.RosemountModels.Options.Where(x => x.BoolValue).FirstOrDefault();
                }
                else if (this.MagnetrolOption.BoolValue)
                {
                    option = (Option)this.MagnetrolModels.Options.Where(x => x.BoolValue).FirstOrDefault();
                }
                else if (this.EndressHauserOption.BoolValue)
                {
                    option = (Option)this.EndressHauserModels.Options.Where(x => x.BoolValue).FirstOrDefault();
                }
                else if (this.KrohneOption.BoolValue)
                {
                    option = (Option)this.KrohneModels.Options.Where(x => x.BoolValue).FirstOrDefault();
                }
                else
                {
                    option = null;
                }
            }
            else if (this.GetOptionGroup("TransType").GetOption("M").BoolValue)
            {
                if (this.ABBOption.BoolValue)
                {
                    option = (Option)this.ABBModels.Options.Where(x => x.BoolValue).FirstOrDefault();
                }
                else
                {
                    option = null;
                }
            }
            else
            {
                if (this.HoneywellOption.BoolValue)
                {
                    option = (Option)this.HoneywellModels.Options.Where(x => x.BoolValue).FirstOrDefault();
                }
                else
                {
                    option = null;
                }
            }

            // AttachedData is the M_ table passed to AddDataOption for the selected model.
            if (option != null)
            {
                return (double[][])option.AttachedData;
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Builds the uncertainty budget shown for the inputs. Each row gives a component's value,
        /// distribution, divisor, standard uncertainty, sensitivity and contribution, then a blank
        /// row and the root sum of squares of the contributions.
        /// </summary>
        private void UpdateInputTable()
        {
            // Update the left input data tables output action
            if (this.GetOptionGroup("MS").GetOption("M").BoolValue)
            {
                if (!this.GetOptionGroup("TransType").GetOption("PT").BoolValue)
                {
                    // Table-driven path: every component is already in metres and has sensitivity
                    // 1, so each contribution is just value divided by divisor.
                    var t = CommonFunctions.CreateInputTableAndColumns();
                    double[][] data = this.CalculateOutputs();
                    double[] div = data[1];
                    double[] PD_Div = data[2];
                    // Running sum of squared contributions. Its square root in the last row is the
                    // combined standard uncertainty of the listed components.
                    double sum_all_2 = 0;

                    var r = t.NewRow();
                    r[0] = "U(Acc)";
                    r[1] = "Accuracy";
                    r[2] = div[0] + " m";
                    r[3] = "Normal";
                    r[4] = PD_Div[0];
                    r[5] = (div[0] / PD_Div[0]) + " m";
                    r[6] = 1;
                    r[7] = div[0] / PD_Div[0];
                    t.Rows.Add(r);
                    // The product with 1 mirrors the sensitivity shown in column 6. Each row adds
                    // (u / divisor × 1)².
                    sum_all_2 = sum_all_2 + Math.Pow(div[0] / PD_Div[0] * 1, 2);

                    r = t.NewRow();
                    r[0] = "U(rep)";
                    r[1] = "Repeatability";
                    r[2] = div[1] + " m";
                    r[3] = "Normal";
                    r[4] = PD_Div[1];
                    r[5] = (div[1] / PD_Div[1]) + " m";
                    r[6] = 1;
                    r[7] = div[1] / PD_Div[1];
                    t.Rows.Add(r);
                    sum_all_2 = sum_all_2 + Math.Pow(div[1] / PD_Div[1] * 1, 2);

                    r = t.NewRow();
                    r[0] = "U(TE)";
                    r[1] = "Operating Temperature Effect";
                    r[2] = div[2] + " m";
                    r[3] = "Normal";
                    r[4] = PD_Div[2];
                    r[5] = (div[2] / PD_Div[2]) + " m";
                    r[6] = 1;
                    r[7] = div[2] / PD_Div[2];
                    t.Rows.Add(r);
                    sum_all_2 = sum_all_2 + Math.Pow(div[2] / PD_Div[2] * 1, 2);

                    r = t.NewRow();
                    r[0] = "U(Lin)";
                    r[1] = "Linearity";
                    r[2] = div[3] + " m";
                    r[3] = "Normal";
                    r[4] = PD_Div[3];
                    r[5] = (div[3] / PD_Div[3]) + " m";
                    r[6] = 1;
                    r[7] = div[3] / PD_Div[3];
                    t.Rows.Add(r);
                    sum_all_2 = sum_all_2 + Math.Pow(div[3] / PD_Div[3] * 1, 2);

                    r = t.NewRow();
                    r[0] = "U(Res)";
                    r[1] = "Resolution";
                    r[2] = div[4] + " m";
                    r[3] = "Normal";
                    r[4] = PD_Div[4];
                    r[5] = (div[4] / PD_Div[4]) + " m";
                    r[6] = 1;
                    r[7] = div[4] / PD_Div[4];
                    t.Rows.Add(r);
                    sum_all_2 = sum_all_2 + Math.Pow(div[4] / PD_Div[4] * 1, 2);

                    r = t.NewRow();
                    r[0] = "U(Di_E)";
                    r[1] = "Process Dielectric Effect";
                    r[2] = div[5] + " m";
                    r[3] = "Normal";
                    r[4] = PD_Div[5];
                    r[5] = (div[5] / PD_Div[5]) + " m";
                    r[6] = 1;
                    r[7] = div[5] / PD_Div[5];
                    t.Rows.Add(r);
                    sum_all_2 = sum_all_2 + Math.Pow(div[5] / PD_Div[5] * 1, 2);

                    r = t.NewRow();
                    r[0] = "U(Prod)";
                    r[1] = "Product build up effects";
                    r[2] = div[6] + " m";
                    r[3] = "Normal";
                    r[4] = PD_Div[6];
                    r[5] = (div[6] / PD_Div[6]) + " m";
                    r[6] = 1;
                    r[7] = div[6] / PD_Div[6];
                    t.Rows.Add(r);
                    sum_all_2 = sum_all_2 + Math.Pow(div[6] / PD_Div[6] * 1, 2);

                    r = t.NewRow();
                    r[0] = "U(BZ)";
                    r[1] = "Transition zone effect";
                    r[2] = div[7] + " m";
                    r[3] = "Rectangular";
                    r[4] = PD_Div[7];
                    r[5] = (div[7] / PD_Div[7]) + " m";
                    r[6] = 1;
                    r[7] = div[7] / PD_Div[7];
                    t.Rows.Add(r);
                    sum_all_2 = sum_all_2 + Math.Pow(div[7] / PD_Div[7] * 1, 2);

                    // An empty row separates the components from the total.
                    r = t.NewRow();
                    t.Rows.Add(r);

                    // Only columns 6 and 7 are filled in the total row: the formula label and its
                    // value.
                    r = t.NewRow();
                    r[6] = "√Σ(ci·ui)²";
                    r[7] = Math.Sqrt(sum_all_2);
                    t.Rows.Add(r);

                    // Replaces any previous table list. The delegate reruns this builder after
                    // changes, so the list is rebuilt, not appended to.
                    this.InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = t } };
                }
                else
                {
                    var t = CommonFunctions.CreateInputTableAndColumns();

                    double[][] data = this.CalculateOutputs();
                    double[] div = data[1];
                    double[] PD_Div = data[2];
                    double[] cItem = data[3];
                    double sum_all_2 = 0;

                    // The pressure path labels each row with its own unit, because density,
                    // pressure and gravity differ. Sensitivities come from cItem, not 1.
                    string unit = " " + DensityUnits.Kgperm3.GetDescription();
                    var r = t.NewRow();
                    r[0] = "U(ρ)";
                    r[1] = "Uncertainty in fluid density";
                    r[2] = div[0] + unit;
                    r[3] = "Normal";
                    r[4] = PD_Div[0];
                    r[5] = (div[0] / PD_Div[0]) + unit;
                    r[6] = cItem[0];
                    r[7] = div[0] / PD_Div[0] * cItem[0];
                    t.Rows.Add(r);
                    sum_all_2 = sum_all_2 + Math.Pow(div[0] / PD_Div[0] * cItem[0], 2);

                    r = t.NewRow();
                    r[0] = "U(Δp)";
                    r[1] = "Uncertainty in differential pressure";
                    r[2] = div[1] + " Pa";
                    r[3] = "Normal";
                    r[4] = PD_Div[1];
                    // When the pressure divisor is zero the display shows 0 for this row instead
                    // of dividing. The sum on the next line still divides.
                    r[5] = PD_Div[1] != 0 ? (div[1] / PD_Div[1]) + " Pa" : "0 Pa";
                    r[6] = cItem[1];
                    r[7] = PD_Div[1] != 0 ? div[1] / PD_Div[1] * cItem[1] : 0;
                    t.Rows.Add(r);
                    sum_all_2 = sum_all_2 + Math.Pow(div[1] / PD_Div[1] * cItem[1], 2);

                    unit = " " + AccelerationUnits.mPerSecPerSec.GetDescription();
                    r = t.NewRow();
                    r[0] = "U(g)";
                    r[1] = "Uncertainty in local gravity";
                    r[2] = div[2] + unit;
                    r[3] = "Normal";
                    r[4] = PD_Div[2];
                    r[5] = (div[2] / PD_Div[2]) + unit;
                    r[6] = cItem[2];
                    r[7] = div[2] / PD_Div[2] * cItem[2];
                    t.Rows.Add(r);
                    sum_all_2 = sum_all_2 + Math.Pow(div[2] / PD_Div[2] * cItem[2], 2);

                    r = t.NewRow();
                    t.Rows.Add(r);

                    r = t.NewRow();
                    r[6] = "√Σ(ci·ui)²";
                    r[7] = Math.Sqrt(sum_all_2);
                    t.Rows.Add(r);

                    this.InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = t } };
                }
            }
            else
            {
                // Not measured mode has no component budget, so the input table list is cleared.
                this.InputTables = null;
            }
        }

        // Update the output data table action
        private void UpdateOutputTable()
        {
            // The output row is shown in the unit chosen for the LvL input, so all three level
            // values share that unit. The relative value is always shown in percent.
            var levelUnit = this.GetInput("LvL").Units;
            var unit = levelUnit.GetDescription();
            var t = CommonFunctions.CreateOutputTableAndColumns();
            var r = t.NewRow();
            r[0] = "Lv";
            r[1] = "Level";
            // Each cell reads the registered outputs, which call CalculateOutputs again, so the
            // figures always match the current selections.
            r[2] = string.Format("{0} {1}", this.GetOutput("Level").OutputUnit[levelUnit], unit);
            r[3] = string.Format("{0} {1}", this.GetOutput("StdAbsLevel").OutputUnit[levelUnit], unit);
            r[4] = "Normal";
            r[5] = 2;// k factor always 2
            r[6] = string.Format("{0} {1}", this.GetOutput("ExpAbsLevel").OutputUnit[levelUnit], unit);
            r[7] = this.GetOutput("ExpRelLevel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            t.Rows.Add(r);
            this.OutputTable = t;
        }

        /// <summary>
        /// Central-difference sensitivity of Fun_Lev to each input. The step is that input's
        /// standard uncertainty (m_unc / PD_Div). Example: inputs {1000, 9806.65, 9.80665} give
        /// level 1. With density uncertainty 1 and divisor 2 the step is 0.5, so c = (0.9995 −
        /// 1.0005) / 1 = −0.001, which is the analytic −1000/ρ².
        /// </summary>
        public static double[] Fun_sens(double[] inp, double[] m_unc, double[] PD_Div)
        {
            double[] xin = inp;
            double[] m_unc_1 = m_unc;
            double[] delx = new double[inp.Length];
            double[] xm = new double[inp.Length];
            double[] xp = new double[inp.Length];
            double[] onexm = new double[inp.Length];
            double[] onexp = new double[inp.Length];
            double[] c = new double[inp.Length];

            for (int x = 0; x < inp.Length; x++)
            {
                // xm holds x + step and xp holds x − step. onexm is evaluated at xp and onexp at
                // xm, so the difference below is f(x + step) − f(x − step).
                delx[x] = m_unc_1[x] / PD_Div[x];
                xm[x] = xin[x] + delx[x];
                xp[x] = xin[x] - delx[x];
                // xin is the caller's array, not a copy, so each element is shifted in place while
                // Fun_Lev is evaluated.
                xin[x] = xp[x];
                onexm[x] = Fun_Lev(xin);
                xin[x] = xm[x];
                onexp[x] = Fun_Lev(xin);
                c[x] = 0;

                if (m_unc_1[x] != 0)
                {
                    // Skipped when the uncertainty is zero, which leaves c at 0 and avoids
                    // dividing by a zero step.
                    c[x] = (onexp[x] - onexm[x]) / (2.0 * delx[x]);
                }

                // xin[x] holds x + step at this point, so subtracting the step restores the
                // caller's value, up to rounding, before the next input is varied.
                xin[x] = xin[x] - delx[x];
            }

            return c;
        }

        /// <summary>
        /// Hydrostatic level h = Δp / (ρ · g) from the array ordered density, differential
        /// pressure, gravity. For {1000, 9806.65, 9.80665} it returns 1.
        /// </summary>
        public static double Fun_Lev(double[] x)
        {
            return x[1] / (x[0] * x[2]);
        }
    }
}
