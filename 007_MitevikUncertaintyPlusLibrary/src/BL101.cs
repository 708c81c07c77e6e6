/*
 * Works out the uncertainty of a Coriolis meter's mass flow and propagates it to standard volume
 * flow and energy flow for a meter picked by manufacturer, model and size. The manufacturer
 * selection activates a model group, and the model activates a size group. The chosen model's
 * attached table supplies one row per size, which is cloned, completed by model-specific formulas
 * and reduced to accuracy, temperature and pressure terms. Calibration, drift and computation
 * inputs join those terms, and the result goes through standard density and calorific value. Each
 * output reruns the full chain, and the table builders display the same intermediate arrays.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Library.Helpers;
using Mitevik.UncertaintyPlus.Library;
using System;
using System.Linq;
using System.Data;
using System.Globalization;

namespace Mitevik.UncertaintyPlus.Library
{

    /// <summary>
    /// Inputs, option groups, outputs and the table delegates come from the base class and are
    /// filled in by the Init overrides. The data tables sit at the end of the class, but C# runs
    /// field initializers before any base constructor, so the tables are populated before base
    /// construction begins.
    /// </summary>
    public class BL101 : UncertaintyCalculation
    {

        #region Calc Info Constants

        public const string CalcTitle = "Flow Rate";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed with the en-GB culture in the constructor, so it must remain in day/month/year
        /// form; swapping the order gives a different date, or an exception once the first field
        /// exceeds 12.
        /// </summary>
        public const string CalcLastModified = "24/04/2019";

        #endregion

        #region Calc Fields

        /// <summary>
        /// Manufacturer radio group; its selection drives the top-level branch in both GetDataTable
        /// and AlterRow and activates one model group.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.OptionGroup ManufacturerOptions;
        /// <summary>
        /// Model group whose options each carry the model's double[][] table as attached data; the
        /// E+H, Krohne and Yokogawa groups work the same way.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.OptionGroup MicromotionModels;
        private Mitevik.Pelrevo.Calculation.OptionGroup EndressHauserModels;
        private Mitevik.Pelrevo.Calculation.OptionGroup KrohneModels;
        private Mitevik.Pelrevo.Calculation.OptionGroup YokogawaModels;

        /// <summary>
        /// Kept as fields so that AlterRow and GetDataTable can test BoolValue directly instead of
        /// going through key lookups.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.Option MicromotionOption;
        private Mitevik.Pelrevo.Calculation.Option EndressHauserOption;
        private Mitevik.Pelrevo.Calculation.Option KrohneOption;
        private Mitevik.Pelrevo.Calculation.Option YokogawaOption;


        /// <summary>
        /// Starts false, so the energy sections are left out of both tables until a caller sets
        /// ShowEnergyFlow.
        /// </summary>
        private bool showEnergyFlow;

        /// <summary>
        /// Starts false, so the standard volume sections are left out until ShowStdVolFlow is set.
        /// </summary>
        private bool showStdVolFlow;

        /// <summary>
        /// Model options, used by InitActivations to link size groups and by AlterRow to choose the
        /// formula branch.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.Option Micromotion_EliteCMF;
        private Mitevik.Pelrevo.Calculation.Option Micromotion_CMFS;
        private Mitevik.Pelrevo.Calculation.Option Micromotion_RFTTx;
        private Mitevik.Pelrevo.Calculation.Option Micromotion_DSeriesMVD;
        private Mitevik.Pelrevo.Calculation.Option Micromotion_DSeriesS;
        private Mitevik.Pelrevo.Calculation.Option Micromotion_DLSeriesMVD;
        private Mitevik.Pelrevo.Calculation.Option Micromotion_DLSeriesS;
        private Mitevik.Pelrevo.Calculation.Option Micromotion_FSeriesMVD;
        private Mitevik.Pelrevo.Calculation.Option Micromotion_FSeriesS;
        private Mitevik.Pelrevo.Calculation.Option Micromotion_RSeriesMVD;
        private Mitevik.Pelrevo.Calculation.Option Micromotion_RSeriesS;

        private Mitevik.Pelrevo.Calculation.Option EndressHauser_Promass40E;
        private Mitevik.Pelrevo.Calculation.Option EndressHauser_Promass80E;
        private Mitevik.Pelrevo.Calculation.Option EndressHauser_Promass80F;
        private Mitevik.Pelrevo.Calculation.Option EndressHauser_Promass80M;
        private Mitevik.Pelrevo.Calculation.Option EndressHauser_Promass80I;
        private Mitevik.Pelrevo.Calculation.Option EndressHauser_Promass80S;
        private Mitevik.Pelrevo.Calculation.Option EndressHauser_Promass83O;
        private Mitevik.Pelrevo.Calculation.Option EndressHauser_Promass83X;
        private Mitevik.Pelrevo.Calculation.Option EndressHauser_PromassF200;
        private Mitevik.Pelrevo.Calculation.Option EndressHauser_PromassF300;

        private Mitevik.Pelrevo.Calculation.Option Krohne_Optimass1000;
        private Mitevik.Pelrevo.Calculation.Option Krohne_Optimass2000;
        private Mitevik.Pelrevo.Calculation.Option Krohne_Optimass3000;
        private Mitevik.Pelrevo.Calculation.Option Krohne_Optimass6000;
        private Mitevik.Pelrevo.Calculation.Option Krohne_Optimass7000Tit;
        private Mitevik.Pelrevo.Calculation.Option Krohne_Optimass7000SS;

        private Mitevik.Pelrevo.Calculation.Option Yokogawa_RotamassSteel;
        private Mitevik.Pelrevo.Calculation.Option Yokogawa_RotamassHastelloy;


        /// <summary>
        /// One size group per model, each created with "Size" as its third argument so that
        /// GetRangeIndex can find it; the selected option's position is the row index into the
        /// model's table.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.OptionGroup Micromotion_EliteCMFRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Micromotion_CMFSRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Micromotion_RFTTxRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Micromotion_DSeriesMVDRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Micromotion_DSeriesSRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Micromotion_DLSeriesMVDRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Micromotion_DLSeriesSRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Micromotion_FSeriesMVDRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Micromotion_FSeriesSRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Micromotion_RSeriesMVDRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Micromotion_RSeriesSRanges;

        private Mitevik.Pelrevo.Calculation.OptionGroup EndressHauser_Promass40ERanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup EndressHauser_Promass80ERanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup EndressHauser_Promass80FRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup EndressHauser_Promass80MRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup EndressHauser_Promass80IRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup EndressHauser_Promass80SRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup EndressHauser_Promass83ORanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup EndressHauser_Promass83XRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup EndressHauser_PromassF200Ranges;
        private Mitevik.Pelrevo.Calculation.OptionGroup EndressHauser_PromassF300Ranges;

        private Mitevik.Pelrevo.Calculation.OptionGroup Krohne_Optimass1000Ranges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Krohne_Optimass2000Ranges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Krohne_Optimass3000Ranges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Krohne_Optimass6000Ranges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Krohne_Optimass7000TitRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Krohne_Optimass7000SSRanges;

        private Mitevik.Pelrevo.Calculation.OptionGroup Yokogawa_RotamassSteelRanges;
        private Mitevik.Pelrevo.Calculation.OptionGroup Yokogawa_RotamassHastelloyRanges;


        /// <summary>
        /// Coverage factor input, held in a field because the outputs, the budgets and the
        /// summary's k column all read it.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.Input kfactor;

        /// <summary>
        /// Divisor applied to U_ps in the standard volume budget, treating it as expanded at k = 2
        /// independently of the user's k.
        /// </summary>
        private double densityKfactor = 2;
        /// <summary>
        /// Divisor applied to the calorific value uncertainty in the energy budget.
        /// </summary>
        private double k008 = 2;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the metadata, registers the two table builders with the base class and builds the
        /// tables once. The builds read inputs, options and outputs, which therefore must exist
        /// when base() returns.
        /// </summary>
        public BL101() : base()
        {
            // Set unique ID for this reference 
            UncertaintyRef = "BL-101";

            // Set the title of the calc - this will appear in the list and calc title bar
            Title = CalcTitle;

            // Set the revision of the calc. Use major numbers only, e.g.,  2,3,4. 
            // Letter suffixes will be added later. 
            Revision = CalcRevision;

            // The format of the date is important. Remember to check local Windows date format settings.
            // This would be better implemented as the build date of the calc.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Lets the base class call the builders again after construction.
            UpdateInputTablesMethod = UpdateInputTables;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Under the default selections (Micromotion, Elite CMF, first size, 10 kg/h), the flow
            // sits below column 1 (110 kg/h), so the first tables hold computed figures.
            UpdateInputTables();
            UpdateOutputTable();

        }

        #endregion

        #region Calc Overrides

        /// <summary>
        /// Keeps the drift label and the base class's calibration-date display in line with the
        /// CalDate checkbox; CalculateOutputs checks the same option when deciding whether drift is
        /// a yearly rate.
        /// </summary>
        private void MeterCalibration_propertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {

         // Reads the option's current value rather than the event's property name, so any change
         // on that option leaves the label and display consistent with it.
         if (GetOptionGroup("MeterCal").GetOption("CalDate").BoolValue)
         {
            this.GetInput("drift").Name = "Drift/year";
            // While true, the base class shows the calibration date; CalculateOutputs reads
            // CalibrationDate only while the checkbox is on.
            ShowCalibrationDate = true;	
         }
         else
         {
            this.GetInput("drift").Name = "Drift";
            ShowCalibrationDate = false;
         }
      }


        /// <summary>
        /// Creates every option group and assigns the fields that InitActivations, AlterRow and
        /// GetDataTable use, so it has to run before them. Size options are added in the same order
        /// as their table rows, because the selected option's index selects the row.
        /// </summary>
        protected override void InitOptionGroups()
        {

            // Selects between volume-based and mass-based energy; CalculateOutputs and
            // UpdateInputTables look it up by "CalVal" and "Vol", so those strings must match.
            OptionGroup CALVAL = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", true);
            CALVAL.AddOption("Vol", true, true, "Volume based");
            CALVAL.AddOption("Mass", false, true, "Mass based");

            // Starts unticked, which makes drift a fixed fraction of reading until the user
            // includes the calibration date.
            Option calDate= (Option)(AddOptionGroup(OptionGroupType.Boolean, "MeterCal", "Meter Calibration", true).AddOption("CalDate", false, true, "Include calibration date"));
            // Without this subscription, ticking the box would still switch the calculation to
            // yearly drift, but the label and date field would stay as they were.
            calDate.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MeterCalibration_propertyChanged);
            
            
            // Micromotion starts selected, giving GetDataTable a table on the first calculation.
            ManufacturerOptions = AddOptionGroup(OptionGroupType.Radio, "Manufacturer", true);
            MicromotionOption = ManufacturerOptions.AddOption("Micromotion", true);
            EndressHauserOption = ManufacturerOptions.AddOption("EH", false, true, "Endress + Hauser");
            KrohneOption = ManufacturerOptions.AddOption("Krohne", false);
            YokogawaOption = ManufacturerOptions.AddOption("Yokogawa", false);

            MicromotionModels = AddOptionGroup(OptionGroupType.Radio, "MicroMotionModels", "Model");
            // AddDataOption takes the model's table; GetDataTable casts AttachedData back to
            // double[][], and GetRowFromTable clones a row before any in-place editing.
            Micromotion_EliteCMF = MicromotionModels.AddDataOption("EliteCMF", "Elite CMF", true, true, M_Elite_CMF);
            Micromotion_CMFS = MicromotionModels.AddDataOption("EliteCMFS", "Elite CMFS", false, true, M_Elite_CMFS);
            Micromotion_RFTTx = MicromotionModels.AddDataOption("EliteRFTTx", "Elite RFT Tx", false, true, M_Elite_RFT);
            Micromotion_DSeriesMVD = MicromotionModels.AddDataOption("DMVD", "D Series (MVD)", false, true, M_D_MVD);
            Micromotion_DSeriesS = MicromotionModels.AddDataOption("DS", "D Series (Standard)", false, true, M_D_Std);
            Micromotion_DLSeriesMVD = MicromotionModels.AddDataOption("DLMVD", "DL Series (MVD)", false, true, M_DL_MVD);
            Micromotion_DLSeriesS = MicromotionModels.AddDataOption("DLS", "DL Series (Standard)", false, true, M_DL_Std);
            Micromotion_FSeriesMVD = MicromotionModels.AddDataOption("FMVD", "F Series (MVD)", false, true, M_F_MVD);
            Micromotion_FSeriesS = MicromotionModels.AddDataOption("FS", "F Series (Standard)", false, true, M_F_Std);
            Micromotion_RSeriesMVD = MicromotionModels.AddDataOption("RMVD", "R Series (MVD)", false, true, M_R_MVD);
            Micromotion_RSeriesS = MicromotionModels.AddDataOption("RS", "R Series (Standard)", false, true, M_R_Std);

            // Endress + Hauser models; their rows need a tenth column because AlterRow divides
            // column 1 by index 9.
            EndressHauserModels = AddOptionGroup(OptionGroupType.Radio, "EndressHauserModels", "Model");
            EndressHauser_Promass40E = EndressHauserModels.AddDataOption("40E", "Promass 40E", true, true, M_40E);
            EndressHauser_Promass80E = EndressHauserModels.AddDataOption("80E", "Promass 80/83E", false, true, M_80E);
            EndressHauser_Promass80F = EndressHauserModels.AddDataOption("80F", "Promass 80/83/84F", false, true, M_80F);
            EndressHauser_Promass80M = EndressHauserModels.AddDataOption("80M", "Promass 80/83/84M", false, true, M_80M);
            EndressHauser_Promass80I = EndressHauserModels.AddDataOption("80I", "Promass 80/83I", false, true, M_80I);
            EndressHauser_Promass80S = EndressHauserModels.AddDataOption("80S", "Promass 80/83S", false, true, M_80S);
            EndressHauser_Promass83O = EndressHauserModels.AddDataOption("83O", "Promass 83/84O", false, true, M_83O);
            EndressHauser_Promass83X = EndressHauserModels.AddDataOption("83X", "Promass 83/84X", false, true, M_83X);
            // F200 uses the M_80M_F200 table and, being selected through its own option, takes the
            // shared E+H branch in AlterRow rather than the 80M one.
            EndressHauser_PromassF200 = EndressHauserModels.AddDataOption("F200", "Promass F200", false, true, M_80M_F200);
            EndressHauser_PromassF300 = EndressHauserModels.AddDataOption("F300", "Promass F300", false, true, M_80M_F300);

            // Krohne models; AlterRow derives column 3 and the coefficients for 1000, 3000 and
            // both 7000 options, which is why those tables hold zeros there.
            KrohneModels = AddOptionGroup(OptionGroupType.Radio, "KrohneModels", "Model");
            Krohne_Optimass1000 = KrohneModels.AddDataOption("10", "Optimass 1000", true, true, M_1000);
            Krohne_Optimass2000 = KrohneModels.AddDataOption("20", "Optimass 2000", false, true, M_2000);
            Krohne_Optimass3000 = KrohneModels.AddDataOption("30", "Optimass 3000", false, true, M_3000);
            Krohne_Optimass6000 = KrohneModels.AddDataOption("60", "Optimass 6000", false, true, M_6000);
            Krohne_Optimass7000Tit = KrohneModels.AddDataOption("70Tit", "Optimass 7000 Titanium", false, true, M_7000T);
            Krohne_Optimass7000SS = KrohneModels.AddDataOption("70SS", "Optimass 7000 SS/Hastelloy/Tantalum", false, true, M_7000SHT);

            // Both Rotamass options share one AlterRow branch and differ only in their tables.
            YokogawaModels = AddOptionGroup(OptionGroupType.Radio, "YokogawaModels", "Model");
            Yokogawa_RotamassSteel = YokogawaModels.AddDataOption("Steel", "RotaMass 3 Steel", true, true, M_RM3S);
            Yokogawa_RotamassHastelloy = YokogawaModels.AddDataOption("Haste", "RotaMass 3 Hastelloy", false, true, M_RM3H);

            // Thirteen sizes in the order of M_Elite_CMF's thirteen rows; reordering options
            // without reordering rows would shift sizes onto other sizes' data.
            Micromotion_EliteCMFRanges = AddOptionGroup(OptionGroupType.Radio, "CMF_Ranges", "Size");
            Micromotion_EliteCMFRanges.AddOption("CMF010MLH", true, true, "CMF010M,L,H");
            Micromotion_EliteCMFRanges.AddOption("CMF010P");
            Micromotion_EliteCMFRanges.AddOption("CMF025");
            Micromotion_EliteCMFRanges.AddOption("CMF050");
            Micromotion_EliteCMFRanges.AddOption("CMF100");
            Micromotion_EliteCMFRanges.AddOption("CMF200");
            Micromotion_EliteCMFRanges.AddOption("CMF300");
            Micromotion_EliteCMFRanges.AddOption("CMF350A");
            Micromotion_EliteCMFRanges.AddOption("CMF350M");
            Micromotion_EliteCMFRanges.AddOption("CMF400");
            Micromotion_EliteCMFRanges.AddOption("CMFHC2");
            Micromotion_EliteCMFRanges.AddOption("CMFHC3");
            Micromotion_EliteCMFRanges.AddOption("CMFHC4");

            // Fifteen sizes aligned with the fifteen rows of M_Elite_CMFS; the M and H,P variants
            // are separate options because they index separate rows.
            Micromotion_CMFSRanges = AddOptionGroup(OptionGroupType.Radio, "CMFS_Ranges", "Size");
            Micromotion_CMFSRanges.AddOption("CMFS007M", true);
            Micromotion_CMFSRanges.AddOption("CMFS010M");
            Micromotion_CMFSRanges.AddOption("CMFS010HP", false, true, "CMFS010H,P");
            Micromotion_CMFSRanges.AddOption("CMFS015M");
            Micromotion_CMFSRanges.AddOption("CMFS015HP", false, true, "CMFS015H,P");
            Micromotion_CMFSRanges.AddOption("CMFS025M");
            Micromotion_CMFSRanges.AddOption("CMFS025HP", false, true, "CMFS025H,P");
            Micromotion_CMFSRanges.AddOption("CMFS040M");
            Micromotion_CMFSRanges.AddOption("CMFS050M");
            Micromotion_CMFSRanges.AddOption("CMFS050HP", false, true, "CMFS050H,P");
            Micromotion_CMFSRanges.AddOption("CMFS075M");
            Micromotion_CMFSRanges.AddOption("CMFS100M");
            Micromotion_CMFSRanges.AddOption("CMFS100HP", false, true, "CMFS100H,P");
            Micromotion_CMFSRanges.AddOption("CMFS150M");
            Micromotion_CMFSRanges.AddOption("CMFS150HP", false, true, "CMFS150H,P");

            // Eight sizes aligned with the eight rows of M_Elite_RFT.
            Micromotion_RFTTxRanges = AddOptionGroup(OptionGroupType.Radio, "RFTTx_Ranges", "Size");
            Micromotion_RFTTxRanges.AddOption("CMF010", true);
            Micromotion_RFTTxRanges.AddOption("CMF010P");
            Micromotion_RFTTxRanges.AddOption("CMF025");
            Micromotion_RFTTxRanges.AddOption("CMF050");
            Micromotion_RFTTxRanges.AddOption("CMF100");
            Micromotion_RFTTxRanges.AddOption("CMF200");
            Micromotion_RFTTxRanges.AddOption("CMF300");
            Micromotion_RFTTxRanges.AddOption("CMF400");

            // Index positions also pick AlterRow's temperature factor: index 1 (D600) gets 0.004,
            // indices 2 and 3 (DH100, DH150) get 0.01, and the others 0.002.
            Micromotion_DSeriesMVDRanges = AddOptionGroup(OptionGroupType.Radio, "DSeriesMVD_Ranges", "Size");
            Micromotion_DSeriesMVDRanges.AddOption("D150T", true, true, "D150 Tefzel");
            Micromotion_DSeriesMVDRanges.AddOption("D600");
            Micromotion_DSeriesMVDRanges.AddOption("DH100");
            Micromotion_DSeriesMVDRanges.AddOption("DH150");
            Micromotion_DSeriesMVDRanges.AddOption("DT65");
            Micromotion_DSeriesMVDRanges.AddOption("DT100");
            Micromotion_DSeriesMVDRanges.AddOption("DT150");

            // Same sizes in the same order as the MVD group, so the same index-based factors
            // apply.
            Micromotion_DSeriesSRanges = AddOptionGroup(OptionGroupType.Radio, "DSeriesS_Ranges", "Size");
            Micromotion_DSeriesSRanges.AddOption("D150T", true, true, "D150 Tefzel");
            Micromotion_DSeriesSRanges.AddOption("D600");
            Micromotion_DSeriesSRanges.AddOption("DH100");
            Micromotion_DSeriesSRanges.AddOption("DH150");
            Micromotion_DSeriesSRanges.AddOption("DT65");
            Micromotion_DSeriesSRanges.AddOption("DT100");
            Micromotion_DSeriesSRanges.AddOption("DT150");

            // Indices 0, 1 and 2 map to AlterRow's factors 0.001, 0.002 and 0.004.
            Micromotion_DLSeriesMVDRanges = AddOptionGroup(OptionGroupType.Radio, "DLSeriesMVD_Ranges", "Size");
            Micromotion_DLSeriesMVDRanges.AddOption("DL065S", true);
            Micromotion_DLSeriesMVDRanges.AddOption("DL100S");
            Micromotion_DLSeriesMVDRanges.AddOption("DL200S");

            Micromotion_DLSeriesSRanges = AddOptionGroup(OptionGroupType.Radio, "DLSeriesS_Ranges", "Size");
            Micromotion_DLSeriesSRanges.AddOption("DL065S", true);
            Micromotion_DLSeriesSRanges.AddOption("DL100S");
            Micromotion_DLSeriesSRanges.AddOption("DL200S");

            // Five F series sizes for M_F_MVD; the standard group below has four, matching
            // M_F_Std.
            Micromotion_FSeriesMVDRanges = AddOptionGroup(OptionGroupType.Radio, "FSeriesMVD_Ranges", "Size");
            Micromotion_FSeriesMVDRanges.AddOption("F025", true);
            Micromotion_FSeriesMVDRanges.AddOption("F050");
            Micromotion_FSeriesMVDRanges.AddOption("F100");
            Micromotion_FSeriesMVDRanges.AddOption("F200");
            Micromotion_FSeriesMVDRanges.AddOption("F300");

            Micromotion_FSeriesSRanges = AddOptionGroup(OptionGroupType.Radio, "FSeriesS_Ranges", "Size");
            Micromotion_FSeriesSRanges.AddOption("F025", true);
            Micromotion_FSeriesSRanges.AddOption("F050");
            Micromotion_FSeriesSRanges.AddOption("F100");
            Micromotion_FSeriesSRanges.AddOption("F200");

            Micromotion_RSeriesMVDRanges = AddOptionGroup(OptionGroupType.Radio, "RSeriesMVD_Ranges", "Size");
            Micromotion_RSeriesMVDRanges.AddOption("R025", true, true, "R025S/R025P");
            Micromotion_RSeriesMVDRanges.AddOption("R050S");
            Micromotion_RSeriesMVDRanges.AddOption("R100S");
            Micromotion_RSeriesMVDRanges.AddOption("R200S");

            Micromotion_RSeriesSRanges = AddOptionGroup(OptionGroupType.Radio, "RSeriesS_Ranges", "Size");
            Micromotion_RSeriesSRanges.AddOption("R025", true, true, "R025S/R025P");
            Micromotion_RSeriesSRanges.AddOption("R050S");
            Micromotion_RSeriesSRanges.AddOption("R100S");
            Micromotion_RSeriesSRanges.AddOption("R200S");

            // Six DN sizes in the order of the six rows of the 40E table.
            EndressHauser_Promass40ERanges = AddOptionGroup(OptionGroupType.Radio, "40E_Ranges", "Size");
            EndressHauser_Promass40ERanges.AddOption("DN8", true);
            EndressHauser_Promass40ERanges.AddOption("DN15");
            EndressHauser_Promass40ERanges.AddOption("DN25");
            EndressHauser_Promass40ERanges.AddOption("DN40");
            EndressHauser_Promass40ERanges.AddOption("DN50");
            EndressHauser_Promass40ERanges.AddOption("DN80");

            EndressHauser_Promass80ERanges = AddOptionGroup(OptionGroupType.Radio, "80E_Ranges", "Size");
            EndressHauser_Promass80ERanges.AddOption("DN8", true);
            EndressHauser_Promass80ERanges.AddOption("DN15");
            EndressHauser_Promass80ERanges.AddOption("DN25");
            EndressHauser_Promass80ERanges.AddOption("DN40");
            EndressHauser_Promass80ERanges.AddOption("DN50");
            EndressHauser_Promass80ERanges.AddOption("DN80");

            EndressHauser_Promass80FRanges = AddOptionGroup(OptionGroupType.Radio, "80F_Ranges", "Size");
            EndressHauser_Promass80FRanges.AddOption("DN8", true);
            EndressHauser_Promass80FRanges.AddOption("DN15");
            EndressHauser_Promass80FRanges.AddOption("DN25");
            EndressHauser_Promass80FRanges.AddOption("DN40");
            EndressHauser_Promass80FRanges.AddOption("DN50");
            EndressHauser_Promass80FRanges.AddOption("DN80");
            EndressHauser_Promass80FRanges.AddOption("DN100");
            EndressHauser_Promass80FRanges.AddOption("DN150");
            EndressHauser_Promass80FRanges.AddOption("DN250");

            EndressHauser_Promass80MRanges = AddOptionGroup(OptionGroupType.Radio, "80M_Ranges", "Size");
            EndressHauser_Promass80MRanges.AddOption("DN8", true);
            EndressHauser_Promass80MRanges.AddOption("DN15");
            EndressHauser_Promass80MRanges.AddOption("DN25");
            EndressHauser_Promass80MRanges.AddOption("DN40");
            EndressHauser_Promass80MRanges.AddOption("DN50");
            EndressHauser_Promass80MRanges.AddOption("DN80");

            // The FB sizes are their own options, so ten entries line up with the ten rows of
            // M_80I, where each FB row repeats the previous size's column-1 flow with a larger
            // column 3.
            EndressHauser_Promass80IRanges = AddOptionGroup(OptionGroupType.Radio, "80I_Ranges", "Size");
            EndressHauser_Promass80IRanges.AddOption("DN8", true);
            EndressHauser_Promass80IRanges.AddOption("DN15");
            EndressHauser_Promass80IRanges.AddOption("DN15FB", false, true, "DN15 FB");
            EndressHauser_Promass80IRanges.AddOption("DN25");
            EndressHauser_Promass80IRanges.AddOption("DN25FB", false, true, "DN25 FB");
            EndressHauser_Promass80IRanges.AddOption("DN40");
            EndressHauser_Promass80IRanges.AddOption("DN40FB", false, true, "DN40 FB");
            EndressHauser_Promass80IRanges.AddOption("DN50");
            EndressHauser_Promass80IRanges.AddOption("DN50FB", false, true, "DN50 FB");
            EndressHauser_Promass80IRanges.AddOption("DN80");

            EndressHauser_Promass80SRanges = AddOptionGroup(OptionGroupType.Radio, "80S_Ranges", "Size");
            EndressHauser_Promass80SRanges.AddOption("DN8", true);
            EndressHauser_Promass80SRanges.AddOption("DN15");
            EndressHauser_Promass80SRanges.AddOption("DN25");
            EndressHauser_Promass80SRanges.AddOption("DN40");
            EndressHauser_Promass80SRanges.AddOption("DN50");

            EndressHauser_Promass83ORanges = AddOptionGroup(OptionGroupType.Radio, "83O_Ranges", "Size");
            EndressHauser_Promass83ORanges.AddOption("DN80", true);
            EndressHauser_Promass83ORanges.AddOption("DN100");
            EndressHauser_Promass83ORanges.AddOption("DN150");

            // One size for the one row of M_83X, so only index 0 reaches a row.
            EndressHauser_Promass83XRanges = AddOptionGroup(OptionGroupType.Radio, "83X_Ranges", "Size");
            EndressHauser_Promass83XRanges.AddOption("DN350");

            // Six sizes for the six rows of M_80M_F200.
            EndressHauser_PromassF200Ranges = AddOptionGroup(OptionGroupType.Radio, "80M_Ranges", "Size");
            EndressHauser_PromassF200Ranges.AddOption("DN8", true);
            EndressHauser_PromassF200Ranges.AddOption("DN15");
            EndressHauser_PromassF200Ranges.AddOption("DN25");
            EndressHauser_PromassF200Ranges.AddOption("DN40");
            EndressHauser_PromassF200Ranges.AddOption("DN50");
            EndressHauser_PromassF200Ranges.AddOption("DN80");

            // Nine sizes for the nine rows of M_80M_F300.
            EndressHauser_PromassF300Ranges = AddOptionGroup(OptionGroupType.Radio, "80F_Ranges", "Size");
            EndressHauser_PromassF300Ranges.AddOption("DN8", true);
            EndressHauser_PromassF300Ranges.AddOption("DN15");
            EndressHauser_PromassF300Ranges.AddOption("DN25");
            EndressHauser_PromassF300Ranges.AddOption("DN40");
            EndressHauser_PromassF300Ranges.AddOption("DN50");
            EndressHauser_PromassF300Ranges.AddOption("DN80");
            EndressHauser_PromassF300Ranges.AddOption("DN100");
            EndressHauser_PromassF300Ranges.AddOption("DN150");
            EndressHauser_PromassF300Ranges.AddOption("DN250");

            // Krohne groups with 4, 4, 3, 10, 7 and 7 options, matching their tables' row counts.
            Krohne_Optimass1000Ranges = AddOptionGroup(OptionGroupType.Radio, "1000_Ranges", "Size");
            Krohne_Optimass1000Ranges.AddOption("S15", true);
            Krohne_Optimass1000Ranges.AddOption("S25");
            Krohne_Optimass1000Ranges.AddOption("S40");
            Krohne_Optimass1000Ranges.AddOption("S50");

            Krohne_Optimass2000Ranges = AddOptionGroup(OptionGroupType.Radio, "2000_Ranges", "Size");
            Krohne_Optimass2000Ranges.AddOption("S100", true);
            Krohne_Optimass2000Ranges.AddOption("S150");
            Krohne_Optimass2000Ranges.AddOption("S250");
            Krohne_Optimass2000Ranges.AddOption("S400");

            Krohne_Optimass3000Ranges = AddOptionGroup(OptionGroupType.Radio, "3000_Ranges", "Size");
            Krohne_Optimass3000Ranges.AddOption("01", true);
            Krohne_Optimass3000Ranges.AddOption("03");
            Krohne_Optimass3000Ranges.AddOption("04");

            Krohne_Optimass6000Ranges = AddOptionGroup(OptionGroupType.Radio, "6000_Ranges", "Size");
            Krohne_Optimass6000Ranges.AddOption("8", true);
            Krohne_Optimass6000Ranges.AddOption("10");
            Krohne_Optimass6000Ranges.AddOption("15");
            Krohne_Optimass6000Ranges.AddOption("25");
            Krohne_Optimass6000Ranges.AddOption("50");
            Krohne_Optimass6000Ranges.AddOption("80");
            Krohne_Optimass6000Ranges.AddOption("100");
            Krohne_Optimass6000Ranges.AddOption("150");
            Krohne_Optimass6000Ranges.AddOption("200");
            Krohne_Optimass6000Ranges.AddOption("250");

            Krohne_Optimass7000TitRanges = AddOptionGroup(OptionGroupType.Radio, "7000Tit_Ranges", "Size");
            Krohne_Optimass7000TitRanges.AddOption("8", true);
            Krohne_Optimass7000TitRanges.AddOption("10");
            Krohne_Optimass7000TitRanges.AddOption("15");
            Krohne_Optimass7000TitRanges.AddOption("25");
            Krohne_Optimass7000TitRanges.AddOption("40");
            Krohne_Optimass7000TitRanges.AddOption("50");
            Krohne_Optimass7000TitRanges.AddOption("80");

            Krohne_Optimass7000SSRanges = AddOptionGroup(OptionGroupType.Radio, "7000SS_Ranges", "Size");
            Krohne_Optimass7000SSRanges.AddOption("8", true);
            Krohne_Optimass7000SSRanges.AddOption("10");
            Krohne_Optimass7000SSRanges.AddOption("15");
            Krohne_Optimass7000SSRanges.AddOption("25");
            Krohne_Optimass7000SSRanges.AddOption("40");
            Krohne_Optimass7000SSRanges.AddOption("50");
            Krohne_Optimass7000SSRanges.AddOption("80");

            // Eleven sizes per material, aligned with the eleven rows of M_RM3S and M_RM3H.
            Yokogawa_RotamassSteelRanges = AddOptionGroup(OptionGroupType.Radio, "RotamassSteel_Ranges", "Size");
            Yokogawa_RotamassSteelRanges.AddOption("RCCS30LR", true);
            Yokogawa_RotamassSteelRanges.AddOption("RCCS30");
            Yokogawa_RotamassSteelRanges.AddOption("RCCS31");
            Yokogawa_RotamassSteelRanges.AddOption("RCCS32");
            Yokogawa_RotamassSteelRanges.AddOption("RCCS33");
            Yokogawa_RotamassSteelRanges.AddOption("RCCx34");
            Yokogawa_RotamassSteelRanges.AddOption("RCCx36");
            Yokogawa_RotamassSteelRanges.AddOption("RCCx38");
            Yokogawa_RotamassSteelRanges.AddOption("RCCx39");
            Yokogawa_RotamassSteelRanges.AddOption("RCCx39IR", false, true, "RCCx39 IR");
            Yokogawa_RotamassSteelRanges.AddOption("RCCx39XR", false, true, "RCCx39 XR");

            Yokogawa_RotamassHastelloyRanges = AddOptionGroup(OptionGroupType.Radio, "RotamassHaste_Ranges", "Size");
            Yokogawa_RotamassHastelloyRanges.AddOption("RCCS30LR", true);
            Yokogawa_RotamassHastelloyRanges.AddOption("RCCS30");
            Yokogawa_RotamassHastelloyRanges.AddOption("RCCS31");
            Yokogawa_RotamassHastelloyRanges.AddOption("RCCS32");
            Yokogawa_RotamassHastelloyRanges.AddOption("RCCS33");
            Yokogawa_RotamassHastelloyRanges.AddOption("RCCx34");
            Yokogawa_RotamassHastelloyRanges.AddOption("RCCx36");
            Yokogawa_RotamassHastelloyRanges.AddOption("RCCx38");
            Yokogawa_RotamassHastelloyRanges.AddOption("RCCx39");
            Yokogawa_RotamassHastelloyRanges.AddOption("RCCx39IR", false, true, "RCCx39 IR");
            Yokogawa_RotamassHastelloyRanges.AddOption("RCCx39XR", false, true, "RCCx39 XR");

        }

        /// <summary>
        /// Declares the user inputs; the keys here are what CalculateOutputs and the handler pass
        /// to GetInput, so changing a key breaks those lookups.
        /// </summary>
        protected override void InitInputs()
        {

            // Expands every combined result, and also divides the expanded mass uncertainty where
            // that enters the standard volume and energy budgets.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);

            // Read in kg/h through the indexer for comparisons with table flows, and as the plain
            // cast value, named qmkgps in CalculateOutputs, for the arithmetic.
            AddInput("Inputs", "qm", "Mass flow rate", 10, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddInput("Inputs", "Pcal", "Calibration pressure", 1, true, new UTPressureU(), PressureUUnits.bar);
            // Subtracted from Temp to give the temperature difference passed to Fun_Cor; the
            // defaults 30 and 20 give 10.
            AddInput("Inputs", "deltaT", "Calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius).Description = "Maximum operational fluid temperature variation from meter zero";

            // Times the flow, this gives the calibration reference component, which the budget
            // treats as normal with divisor 2.
            Input calref = AddInput("Inputs", "calref", "Calibration uncertainty", 25.0 / 100.0, true, new UTFactor(), FactorUnits.PerCent, () => "(of reading)");
            calref.Description = "Reference uncertainty in calibration of coriolis meter";
            calref.WarningSeverity = WarningSeverity.Information;

            // Times the flow, this gives the tolerance component, which the budget treats as
            // rectangular with divisor √3.
            Input calerr = AddInput("Inputs", "calerr", "Calibration tolerance", 5.0 / 100.0, true, new UTFactor(), FactorUnits.PerCent, () => "(of reading)");
            calerr.Description = "Uncertainty due to uncorrected small errors observed in calibration process";
            calerr.WarningSeverity = WarningSeverity.Information;

            // A fraction of reading, or a yearly fraction scaled by the years since
            // CalibrationDate while the calibration date is included.
            AddInput("Inputs", "drift", "Drift", 25.0 / 100.0, true, new UTFactor(), FactorUnits.PerCent, () => "(of reading)").WarningSeverity = WarningSeverity.Information;

            // Times the flow, this gives the computation component, which the budget treats as
            // rectangular with divisor √3.
            Input ufc = AddInput("Inputs", "ufc", "Computation uncertainty", 1.0 / 100.0, true, new UTFactor(), FactorUnits.PerCent, () => "(of reading)");
            ufc.Description = "Uncertainty due to flow computer calculations";
            ufc.WarningSeverity = WarningSeverity.Information;

            // Divides mass flow into standard volume flow, and enters Sens_qs for both
            // sensitivities.
            AddInput("Prerequisites", "pb", "Standard density", 0.8415503, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Divided by densityKfactor rather than the user's k in the standard volume budget.
            AddInput("Prerequisites", "U_ps", "Uncertainty in standard density", 0.00112771, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);

            // Only the calorific value matching the CalVal selection enters a given calculation.
            AddInput("Prerequisites", "CVvol", "Calorific Value (Volumetric)", 51.4169226, true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "CVmass", "Calorific Value (Mass)", 43.269929, true, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);

            // Divided by k008 in the energy budget and multiplied by the flow as its sensitivity.
            AddInput("Prerequisites", "UVolCal", "Uncertainty in volumetric calorific value", 0.07477081, true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "UMassCal", "Uncertainty in mass calorific value", 0.056912855, true, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);

            // Fun_Cor divides P minus Pcal by 10^5 before applying the pressure coefficient.
            AddInput("Prerequisites", "P", "Pressure", 60, true, new UTPressureU(), PressureUUnits.bar);

            // Used only by the Endress + Hauser branches of AlterRow, which scale column 1 over
            // column 9 by it to fill column 2.
            AddInput("Prerequisites", "pl", "Line density", 50.8, true, new UTDensity(), DensityUnits.Kgperm3);
            // Passes false as the fifth argument, unlike the other inputs, yet still enters the
            // temperature difference in CalculateOutputs.
            AddInput("Prerequisites", "Temp", "Temperature", 30, false, new UTTemperature(), TemperatureUnits.Celcius);

        }


        /// <summary>
        /// Left empty; this calculation's fixed factors live in literals and fields.
        /// </summary>
        protected override void InitConstants()
        {

        }

        protected override void InitIntermediates()
        {
            // Shows the flow in kg/h divided by 3600; the warning uses column 2 of the adjusted
            // row, above which the accuracy term becomes NaN, and AlteredRow reruns whenever it is
            // evaluated.
            AddIntermediate("Calculation Parameters", "Calculation Parameters", "qm", "Mass flow rate", () => GetInput("qm").InputUnit[MassPerTimeUnits.KgPerhr] / 3600, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr, () => CoriolisHelper.MassFlowRateWarning(this, AlteredRow()[2]));
        }

        protected override void InitOutputs()
        {
            // Each lambda reruns CalculateOutputs and selects from row 0, 1 or 2 (mass, standard
            // volume, energy): element 3 is the value, 2 the standard absolute, 0 the expanded
            // absolute and 1 the expanded relative uncertainty.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "CorrMassFlow", "Corrected mass flow rate", () => CalculateOutputs()[0][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "CorrMassStdAbsUnc", "Mass", () => CalculateOutputs()[0][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "CorrMassExpAbsUnc", "Mass", () => CalculateOutputs()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "CorrMassExpRelUnc", "Mass", () => CalculateOutputs()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Standard volume results from row 1, declared in m3/s.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StdVolFlow", "Standard volume flow rate", () => CalculateOutputs()[1][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdVolStdAbsUnc", "Mass", () => CalculateOutputs()[1][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdVolExpAbsUnc", "Mass", () => CalculateOutputs()[1][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdVolExpRelUnc", "Mass", () => CalculateOutputs()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Energy results from row 2, whose scaling in CalculateOutputs sets the magnitudes
            // reported in MJ/s.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "EnergyFlow", "Energy flow rate", () => CalculateOutputs()[2][3], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "EnergyStdAbsUnc", "Mass", () => CalculateOutputs()[2][2], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "EnergyExpAbsUnc", "Mass", () => CalculateOutputs()[2][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "EnergyExpRelUnc", "Mass", () => CalculateOutputs()[2][1], true, new UTFactor(), FactorUnits.PerCent)
            });

        }


        /// <summary>
        /// Links manufacturers to model groups and models to size groups; GetRangeIndex uses the
        /// first active Size group, so these links must leave only the selected model's size group
        /// active.
        /// </summary>
        protected override void InitActivations()
        {
            // A model missing its Activates call here would leave its sizes disconnected from the
            // selection.
            MicromotionOption.Activates(MicromotionModels);
            Micromotion_EliteCMF.Activates(Micromotion_EliteCMFRanges);
            Micromotion_CMFS.Activates(Micromotion_CMFSRanges);
            Micromotion_RFTTx.Activates(Micromotion_RFTTxRanges);
            Micromotion_DSeriesMVD.Activates(Micromotion_DSeriesMVDRanges);
            Micromotion_DSeriesS.Activates(Micromotion_DSeriesSRanges);
            Micromotion_DLSeriesMVD.Activates(Micromotion_DLSeriesMVDRanges);
            Micromotion_DLSeriesS.Activates(Micromotion_DLSeriesSRanges);
            Micromotion_FSeriesMVD.Activates(Micromotion_FSeriesMVDRanges);
            Micromotion_FSeriesS.Activates(Micromotion_FSeriesSRanges);
            Micromotion_RSeriesMVD.Activates(Micromotion_RSeriesMVDRanges);
            Micromotion_RSeriesS.Activates(Micromotion_RSeriesSRanges);

            EndressHauserOption.Activates(EndressHauserModels);
            EndressHauser_Promass40E.Activates(EndressHauser_Promass40ERanges);
            EndressHauser_Promass80E.Activates(EndressHauser_Promass80ERanges);
            EndressHauser_Promass80F.Activates(EndressHauser_Promass80FRanges);
            EndressHauser_Promass80M.Activates(EndressHauser_Promass80MRanges);
            EndressHauser_Promass80I.Activates(EndressHauser_Promass80IRanges);
            EndressHauser_Promass80S.Activates(EndressHauser_Promass80SRanges);
            EndressHauser_Promass83O.Activates(EndressHauser_Promass83ORanges);
            EndressHauser_Promass83X.Activates(EndressHauser_Promass83XRanges);
            EndressHauser_PromassF200.Activates(EndressHauser_PromassF200Ranges);
            EndressHauser_PromassF300.Activates(EndressHauser_PromassF300Ranges);

            YokogawaOption.Activates(YokogawaModels);
            Yokogawa_RotamassHastelloy.Activates(Yokogawa_RotamassHastelloyRanges);
            Yokogawa_RotamassSteel.Activates(Yokogawa_RotamassSteelRanges);

            KrohneOption.Activates(KrohneModels);
            Krohne_Optimass1000.Activates(Krohne_Optimass1000Ranges);
            Krohne_Optimass2000.Activates(Krohne_Optimass2000Ranges);
            Krohne_Optimass3000.Activates(Krohne_Optimass3000Ranges);
            Krohne_Optimass6000.Activates(Krohne_Optimass6000Ranges);
            Krohne_Optimass7000SS.Activates(Krohne_Optimass7000SSRanges);
            Krohne_Optimass7000Tit.Activates(Krohne_Optimass7000TitRanges);

        }

        /// <summary>
        /// Runs the full calculation and returns twelve arrays: rows 0 to 2 are mass, standard
        /// volume and energy as {expanded absolute, expanded relative, standard absolute, value};
        /// rows 3 to 11 are the components, divisors and sensitivities of the three budgets. The
        /// mass uncertainty carries into standard volume, and standard volume carries into energy
        /// when CalVal is volume based.
        /// </summary>
        private double[][] CalculateOutputs()
        {

         // A plain fraction of reading, unless the calibration date turns it into a yearly rate.
         double drift = (double)GetInput("drift").InputUnit;

         // For example, 365.25 days since CalibrationDate make 1 year, and 1095.75 days turn a 0.1
         // % rate into 0.3 %.
         if (GetOptionGroup("MeterCal").GetOption("CalDate").BoolValue)
         { drift = (DateTime.Today - CalibrationDate).TotalDays / 365.25 * (double)GetInput("drift").InputUnit ; }

            // A fresh adjusted copy of the selected row, or twelve zeros when the selection does
            // not resolve to a row.
            double[] inuse = AlteredRow();
            // Must be read before Fun_Cor divides the array by 100 in place, or the threshold
            // would fall a hundredfold; for the zero row it is 0, which keeps the mass results NaN
            // for any positive flow.
            double qmin = inuse[1];
            // The flow in kg/s, the unit the outputs declare: 10 kg/h is about 0.002778.
            double qmkgps = (double)GetInput("qm").InputUnit;
            // Yields accuracy, temperature and pressure terms, with Temp minus the calibration
            // temperature as the temperature difference.
            double[] Fcfat = Fun_Cor(qmkgps, (double)GetInput("Temp").InputUnit - (double)GetInput("deltaT").InputUnit, (double)GetInput("P").InputUnit, (double)GetInput("Pcal").InputUnit, inuse);

            // Turns the fractional inputs into absolute flows, so all six components share the
            // unit of qmkgps.
            double qmabs = qmkgps * (double)(GetInput("calref").InputUnit);
            double qmdiff = qmkgps * (double)(GetInput("calerr").InputUnit);
            double ufd = qmkgps * drift;
            double ufc = qmkgps * (double)(GetInput("ufc").InputUnit);


            // Order matters: UpdateInputTables labels these positions as accuracy, temperature,
            // calibration reference, tolerance, drift and computation.
            double[] q = { Fcfat[0], Fcfat[1], qmabs, qmdiff, ufd, ufc };
            // Sensitivity 1 throughout, since each component is already an absolute flow.
            double[] c = { 1, 1, 1, 1, 1, 1 };
            // Divisors giving standard uncertainties: 2 for normal components, √3 for tolerance
            // and computation, matching the distribution labels in the budget.
            double[] kv = { 2, 2, 2, Math.Sqrt(3), 2, Math.Sqrt(3) };
            // Left as NaN when the flow in kg/h exceeds column 1, and that NaN is passed into the
            // standard volume and energy combinations.
            double[] results = { Double.NaN, Double.NaN, Double.NaN };

            // For Elite CMF's first size, 10 kg/h against column 1 = 110 passes.
            if (GetInput("qm").InputUnit[MassPerTimeUnits.KgPerhr] <= qmin)
         {
                // Combined with the user's k, returning {expanded absolute, expanded relative,
                // standard absolute}.
                results = CommonFunctions.Fun_Comb_Unc(q, kv, c, qmkgps, (double)kfactor.InputUnit);
            }

            // Standard volume flow is qmkgps over pb: about 0.002778 / 0.8415503 ≈ 0.0033 with the
            // defaults.
            double pskgpsm3 = qmkgps / (double)GetInput("pb").InputUnit;

            // The expanded mass uncertainty and U_ps, divided in the budget by the user's k and by
            // 2.
            double[] rhoComp = { results[0], (double)GetInput("U_ps").InputUnit };
            double[] rhoKVals = { (double)kfactor.InputUnit, densityKfactor };
            // Sensitivities of qmkgps / pb to each of its two operands.
            double[] sens_qs = Sens_qs(qmkgps, (double)GetInput("pb").InputUnit);

            // Taken relative to the standard volume flow as the nominal value.
            double[] qsVar = CommonFunctions.Fun_Comb_Unc(rhoComp, rhoKVals, sens_qs, pskgpsm3, (double)kfactor.InputUnit);

            double Efph, calcomp1, calcomp1k;
            double[] calktval, calsens;

            // Picks the flow and uncertainty that feed energy: standard volume for volume-based,
            // mass for mass-based.
            if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true)
            {
                // Standard volume flow times the volumetric calorific value.
                Efph = pskgpsm3 * (double)GetInput("CVvol").InputUnit;
                // The expanded standard volume uncertainty, divided by the user's k in the energy
                // budget.
                calcomp1 = qsVar[0];
                calcomp1k = GetInput("UVolCal").InputUnit[EnergyPerVolumeUnits.MJperm3];
                calktval = new[] { (double)kfactor.InputUnit, k008 };
                // Sensitivities of the product: the calorific value for the flow term, and the
                // flow for the calorific value term.
                calsens = new[] { GetInput("CVvol").InputUnit[EnergyPerVolumeUnits.MJperm3], pskgpsm3 };
            }
            else
            {
                // Mass flow times the mass calorific value.
                Efph = qmkgps * (double)GetInput("CVmass").InputUnit;
                calcomp1 = results[0];
                calcomp1k = GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg];
                calktval = new[] { (double)kfactor.InputUnit, k008 };
                calsens = new[] { GetInput("CVmass").InputUnit[EnergyPerMassUnits.MJperKg], qmkgps };
            }

            // The nominal value passed is Efph / 1000 with unscaled components; the return array
            // rescales the results.
            double[] Efchan = CommonFunctions.Fun_Comb_Unc(new double[] { calcomp1, calcomp1k }, calktval, calsens, Efph / 1000, (double)kfactor.InputUnit);

            // Row 2 multiplies the absolute results by 1e6 and the relative one by 1000, and keeps
            // Efph unchanged. Rows 3 to 11 are the very arrays used above, so the budgets match
            // the outputs.
            return new double[][]{
                new[]{results[0],results[1],results[2],qmkgps},
                new[] {qsVar[0],qsVar[1],qsVar[2],pskgpsm3},
                new[]{Efchan[0]*1e6,Efchan[1]*1000,Efchan[2]*1e6,Efph},
                q,
                kv,
                c,
                rhoComp,
                rhoKVals,
                sens_qs,
                new double[]{calcomp1,calcomp1k},
                calktval,
                calsens
            };
        }

        /// <summary>
        /// Returns an array in both cases: the adjusted row, or twelve zeros, enough to cover index
        /// 9, the highest one read.
        /// </summary>
        private double[] AlteredRow()
        {
            double[] Row_InUse = GetRowFromTable();
            double[] Row_InUse_new = null;

            if (Row_InUse != null)
            {
                Row_InUse_new = AlterRow(Row_InUse);
            }

            if (Row_InUse == null || Row_InUse_new == null)
            {
                // A zero row makes Fun_Cor's thresholds and its temperature and pressure terms all
                // 0.
                return new double[12];
            }
            else
            {
                return Row_InUse_new;
            }
        }

        /// <summary>
        /// Completes the derived columns of a row for the selected manufacturer and model, using
        /// the flow in kg/h, and returns the same array after editing it in place.
        /// </summary>
        private double[] AlterRow(double[] inuse)
        {
            // In kg/h like the table flows, so column 3 over qm has no unit.
            double qm = GetInput("qm").InputUnit[MassPerTimeUnits.KgPerhr];
            // The selected size's position, which the D and DL branches use to pick a temperature
            // factor.
            int GT = GetRangeIndex();

            if (inuse != null)
            {
                if (MicromotionOption.BoolValue == true)
                {
                    if (Micromotion_EliteCMF.BoolValue)
                    {
                        // Switch point at column 3 / 0.0035: row 0 gives 0.002 / 0.0035 ≈ 0.571
                        // kg/h.
                        inuse[5] = inuse[3] / 0.0035;
                        // Low-flow percentage: 0.002 / 10 × 100 = 0.02 % at 10 kg/h.
                        inuse[6] = inuse[3] / qm * 100;
                    }
                    else if (Micromotion_CMFS.BoolValue)
                    {
                        // Divisor 0.001: row 0 gives 0.0012 / 0.001 = 1.2 kg/h.
                        inuse[5] = inuse[3] / 0.001;
                        inuse[6] = inuse[3] / qm * 100;
                    }
                    else if (Micromotion_RFTTx.BoolValue)
                    {
                        // At 108 kg/h, row 0 gives 0.5 + 100 × 0.002 / 108 ≈ 0.5019 %; columns 5
                        // and 6 stay zero, so this value applies to every positive flow up to
                        // column 2.
                        inuse[4] = 0.5 + 100 * (inuse[3] / qm);
                    }
                    else if (Micromotion_DSeriesMVD.BoolValue)
                    {
                        // Switch point at column 3 / 0.0065: row 0 gives 8.2 / 0.0065 ≈ 1261.5
                        // kg/h.
                        inuse[5] = inuse[3] / 0.0065;
                        inuse[6] = inuse[3] / qm * 100;

                        // 0.004 for D600, 0.01 for DH100 and DH150, 0.002 otherwise.
                        double gt = 0.002;
                        if (GT == 1)
                        { gt = 0.004; }
                        else if (GT == 2 || GT == 3)
                        { gt = 0.01; }

                        // Replaces the zero in column 7: row 1 (D600) gives 0.004 × 980640 /
                        // 1362000 = 0.00288.
                        inuse[7] = gt * (inuse[0] / inuse[1]);
                    }
                    else if (Micromotion_DSeriesS.BoolValue)
                    {
                        // The standard variant adds the column-3 term to a 0.65 % base instead of
                        // switching at a low-flow point.
                        inuse[4] = 0.65 + 100 * (inuse[3] / qm);

                        double gt = 0.002;
                        if (GT == 1)
                        { gt = 0.004; }
                        else if (GT == 2 || GT == 3)
                        { gt = 0.01; }

                        inuse[7] = gt * (inuse[0] / inuse[1]);
                    }
                    else if (Micromotion_DLSeriesMVD.BoolValue)
                    {
                        // Row 0 gives 0.68 / 0.0065 ≈ 104.6 kg/h.
                        inuse[5] = inuse[3] / 0.0065;
                        inuse[6] = inuse[3] / qm * 100;

                        // 0.001 for DL065S, 0.002 for DL100S, and 0.004 by default for DL200S.
                        double gt = 0.004;
                        if (GT == 0)
                        { gt = 0.001; }
                        else if (GT == 1)
                        { gt = 0.002; }

                        // Row 0 gives 0.001 × 3405 / 6810 = 0.0005.
                        inuse[7] = gt * (inuse[0] / inuse[1]);
                    }
                    else if (Micromotion_DLSeriesS.BoolValue)
                    {
                        // At 1000 kg/h, row 0 gives 0.65 + 100 × 0.68 / 1000 = 0.718 %.
                        inuse[4] = 0.65 + 100 * (inuse[3] / qm);

                        double gt = 0.004;
                        if (GT == 0)
                        { gt = 0.001; }
                        else if (GT == 1)
                        { gt = 0.002; }

                        inuse[7] = gt * (inuse[0] / inuse[1]);
                    }
                    else if (Micromotion_FSeriesMVD.BoolValue)
                    {
                        // Switch point at column 3 / 0.005: row 0 gives 35.3 kg/h.
                        inuse[5] = inuse[3] / 0.005;
                        inuse[6] = inuse[3] / qm * 100;
                    }
                    else if (Micromotion_FSeriesS.BoolValue)
                    {
                        // At 100 kg/h, row 0 gives 0.7 + 0.1765 = 0.8765 %.
                        inuse[4] = 0.7 + 100 * (inuse[3] / qm);
                    }
                    else if (Micromotion_RSeriesMVD.BoolValue)
                    {
                        // Switch point at column 3 / 0.0075: row 0 gives 36 kg/h.
                        inuse[5] = inuse[3] / 0.0075;
                        inuse[6] = inuse[3] / qm * 100;
                    }
                    else if (Micromotion_RSeriesS.BoolValue)
                    {
                        // At 27 kg/h, row 0 gives 1 + 100 × 0.27 / 27 = 2 %.
                        inuse[4] = 1 + 100 * (inuse[3] / qm);
                    }
                }
                else if (EndressHauserOption.BoolValue == true)
                {
                    // Eight Endress + Hauser models share this rule, with 80M and F300 handled
                    // below; each E+H table has ten columns, so index 9 exists.
                    if (EndressHauser_Promass40E.BoolValue || EndressHauser_Promass80E.BoolValue || EndressHauser_Promass80F.BoolValue ||
                        EndressHauser_Promass80I.BoolValue || EndressHauser_Promass80S.BoolValue || EndressHauser_Promass83O.BoolValue ||
                        EndressHauser_Promass83X.BoolValue || EndressHauser_PromassF200.BoolValue)
                    {
                        // Column 2 scales with line density: 40E row 0 with pl at 50.8 gives 2000
                        // / 85 × 50.8 ≈ 1195.3 kg/h.
                        inuse[2] = (inuse[1] / inuse[9]) * (double)GetInput("pl").InputUnit;
                        // Switch point as column 3 over column 4 in percent: 40E row 0 gives 20
                        // kg/h.
                        inuse[5] = 100 * (inuse[3] / inuse[4]);
                        inuse[6] = inuse[3] / qm * 100;
                    }
                    else if (EndressHauser_Promass80M.BoolValue)
                    {
                        // For 80M, columns 5 and 6 stay zero, so the accuracy below applies at
                        // every positive flow up to column 2.
                        inuse[2] = (inuse[1] / inuse[9]) * (double)GetInput("pl").InputUnit;
                        inuse[4] = 0.5 + 100 * (inuse[3] / qm);
                    }
                    else if (EndressHauser_PromassF300.BoolValue)
                    {
                        inuse[2] = (inuse[1] / inuse[9]) * (double)GetInput("pl").InputUnit;
                        // Builds on the table's own 0.25: row 0 at 100 kg/h gives 0.25 + 0.03 =
                        // 0.28 %.
                        inuse[4] = inuse[4] + 100 * (inuse[3] / qm);
                    }
                }
                else if (KrohneOption.BoolValue == true)
                {
                    if (Krohne_Optimass1000.BoolValue)
                    {
                        // Column 3 derived from column 2: row 0 gives 0.0001 × 6500 = 0.65.
                        inuse[3] = 0.0001 * inuse[2];
                        // Quadrature of two percentage terms: row 0 at 1000 kg/h has x = 0.065,
                        // giving √(0.565² + 0.115²) ≈ 0.5766 %.
                        inuse[4] = Math.Sqrt(Math.Pow(0.5 + 100 * (inuse[3] / qm), 2) + Math.Pow(0.05 + 100 * (inuse[3] / qm), 2));
                        // Rises with flow: 0.001 / 6500 × 1000 ≈ 1.54e-4.
                        inuse[7] = 0.001 / inuse[2] * qm;
                        // Falls with flow: 0.00012 × 6500 / 1000 = 0.00078.
                        inuse[8] = 0.00012 * (inuse[2] / qm);
                    }
                    else if (Krohne_Optimass2000.BoolValue)
                    {
                        // Uses the table's own column 3: row 0 at 100000 kg/h has x = 0.011,
                        // giving about 0.418 %.
                        inuse[4] = Math.Sqrt(Math.Pow(0.35 + 100 * (inuse[3] / qm), 2) + Math.Pow(0.2 + 100 * (inuse[3] / qm), 2));
                    }
                    else if (Krohne_Optimass3000.BoolValue)
                    {
                        // Same pattern as the Optimass 1000, with 0.000057, 0.0056 and 0.013.
                        inuse[3] = 0.000057 * inuse[2];
                        inuse[4] = Math.Sqrt(Math.Pow(0.5 + 100 * (inuse[3] / qm), 2) + Math.Pow(0.05 + 100 * (inuse[3] / qm), 2));
                        inuse[7] = 0.0056 / inuse[2] * qm;
                        inuse[8] = 0.013 * (inuse[2] / qm);
                    }
                    else if (Krohne_Optimass6000.BoolValue)
                    {
                        inuse[4] = Math.Sqrt(Math.Pow(0.35 + 100 * (inuse[3] / qm), 2) + Math.Pow(0.2 + 100 * (inuse[3] / qm), 2));
                    }
                    else if (Krohne_Optimass7000Tit.BoolValue)
                    {
                        // Takes column 1, which equals column 2 in this table.
                        inuse[3] = 0.00004 * inuse[1];
                        inuse[4] = Math.Sqrt(Math.Pow(0.35 + 100 * (inuse[3] / qm), 2) + Math.Pow(0.05 + 100 * (inuse[3] / qm), 2));
                        inuse[7] = 0.001 / inuse[2] * qm;
                        inuse[8] = 0.0011 * (inuse[2] / qm);
                    }
                    else if (Krohne_Optimass7000SS.BoolValue)
                    {
                        // 0.00015 of column 2, with a temperature factor of 0.004.
                        inuse[3] = 0.00015 * inuse[2];
                        inuse[4] = Math.Sqrt(Math.Pow(0.35 + 100 * (inuse[3] / qm), 2) + Math.Pow(0.05 + 100 * (inuse[3] / qm), 2));
                        inuse[7] = 0.004 / inuse[2] * qm;
                        inuse[8] = 0.0011 * (inuse[2] / qm);
                    }
                }
                else if (YokogawaOption.BoolValue == true)
                {
                    // The same accuracy rule for both materials; columns 5 and 6 stay zero.
                    if (Yokogawa_RotamassHastelloy.BoolValue || Yokogawa_RotamassSteel.BoolValue)
                    {
                        inuse[4] = 0.5 + 100 * (inuse[3] / qm);
                    }
                }
            }

            // The same array that was passed in.
            return inuse;
        }

        /// <summary>
        /// A copy of the selected size's row, or null when the table, the active size group or an
        /// in-range index is missing.
        /// </summary>
        private double[] GetRowFromTable()
        {
            double[][] table = GetDataTable();

            if (table != null)
            {
                int RI = GetRangeIndex();

                if (RI >= 0 && RI < table.Length)
                {
                    // The clone keeps AlterRow's and Fun_Cor's in-place edits out of the model
                    // table; without it, each calculation would divide the stored row by 100
                    // again.
                    return (double[])table[RI].Clone();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the selected model's attached table within the selected manufacturer, or null.
        /// </summary>
        private double[][] GetDataTable()
        {
            Option option;

            if (MicromotionOption.BoolValue == true)
            {
                // The first selected option, which in a radio group is the selected model.
                option = MicromotionModels.Options.Where(x => x.BoolValue == true).FirstOrDefault() as Option;
            }
            else if (EndressHauserOption.BoolValue == true)
            {
                option = EndressHauserModels.Options.Where(x => x.BoolValue == true).FirstOrDefault() as Option;
            }
            else if (YokogawaOption.BoolValue == true)
            {
                option = YokogawaModels.Options.Where(x => x.BoolValue == true).FirstOrDefault() as Option;
            }
            else if (KrohneOption.BoolValue == true)
            {
                option = KrohneModels.Options.Where(x => x.BoolValue == true).FirstOrDefault() as Option;
            }
            else
            {
                option = null;
            }

            if (option != null)
            {
                return ((double[][])(option.AttachedData));
            }

            return null;
        }

        /// <summary>
        /// Position of the selected option in the first active Size group, or -1 when none is
        /// active.
        /// </summary>
        private int GetRangeIndex()
        {
            // Every range group shares the name "Size", so activation decides which one is found
            // first.
            var options = OptionGroups.Where(x => x.Name == "Size").ToList();
            if (options != null)
            {
                foreach (OptionGroup OG in options)
                {
                    if (OG.IsActive == true)
                    {
                        // This position is the row index into the model table.
                        return OG.Options.IndexOf(OG.Options.Where(x => x.BoolValue == true).FirstOrDefault() as IOption);
                    }
                }
            }
            return -1;
        }

        #endregion Calc Overrides

        #region Calc Methods

        /// <summary>
        /// Builds the mass budget, and the standard volume and energy budgets when switched on,
        /// from one CalculateOutputs call. Each row shows component, distribution, divisor,
        /// standard uncertainty, sensitivity and contribution, ending with the root sum of squares.
        /// </summary>
        private void UpdateInputTables()
        {
            DataTable resultTable1 = CommonFunctions.CreateInputTableAndColumns();
            DataTable resultTable2 = CommonFunctions.CreateInputTableAndColumns();
            DataTable resultTable3 = CommonFunctions.CreateInputTableAndColumns();

            var inputTables = new System.Collections.Generic.List<UncertaintyTable>();

            double sumOfSquares = 0;

            // Rows 3 to 11 of this result are the arrays that produced the outputs.
            double[][] a = CalculateOutputs();

            // Mass components in kg/s, converted below into the qm input's display unit.
            double[] b = a[3]; //results
            double[] c = a[4]; //kv
            double[] d = a[5]; //c

            var qmUomInput = GetInput("qm");
            // Unit suffix for the mass table's figures.
            string QMUOM = " " + EnumHelper.GetDescription(qmUomInput.Units);

            for (int i = 0; i < b.Length; i++)
            {
                // Converts in place, so a[3] is changed too; nothing later reads it in kg/s.
                b[i] = new UTMassPerTime().Convert(b[i], MassPerTimeUnits.KgPers, (MassPerTimeUnits)qmUomInput.Units);
            }

            // Accuracy
            DataRow stdValuesRow1 = resultTable1.NewRow();
            stdValuesRow1[0] = "U(acc)";
            stdValuesRow1[1] = "Mass flow accuracy";
            stdValuesRow1[2] = b[0].ToString() + QMUOM;
            stdValuesRow1[3] = "Normal";
            stdValuesRow1[4] = c[0];
            // Standard uncertainty, e.g. 0.05 kg/h over √3 ≈ 0.0289 kg/h for a rectangular row.
            stdValuesRow1[5] = (b[0] / c[0]).ToString() + QMUOM;
            stdValuesRow1[6] = d[0];
            // Contribution: standard uncertainty times sensitivity, 1 for every mass row.
            stdValuesRow1[7] = (b[0] / c[0] * d[0]).ToString() + QMUOM;

            resultTable1.Rows.Add(stdValuesRow1);

            // Squares of the contributions are accumulated for the combined row at the end.
            sumOfSquares += Math.Pow(b[0] / c[0] * d[0], 2);

            // Temperature
            DataRow stdValuesRow2 = resultTable1.NewRow();
            stdValuesRow2[0] = "U(t)";
            stdValuesRow2[1] = "Process temperature effect";
            stdValuesRow2[2] = b[1].ToString() + QMUOM;
            stdValuesRow2[3] = "Normal";
            stdValuesRow2[4] = c[1];
            stdValuesRow2[5] = (b[1] / c[1]).ToString() + QMUOM;
            stdValuesRow2[6] = d[1];
            stdValuesRow2[7] = (b[1] / c[1] * d[1]).ToString() + QMUOM;

            resultTable1.Rows.Add(stdValuesRow2);

            sumOfSquares += Math.Pow(b[1] / c[1] * d[1], 2);

            // Reference uncertainty in calibration
            DataRow stdValuesRow3 = resultTable1.NewRow();
            stdValuesRow3[0] = "U(cal)";
            stdValuesRow3[1] = "Meter calibration reference uncertainty";
            stdValuesRow3[2] = b[2].ToString() + QMUOM;
            stdValuesRow3[3] = "Normal";
            stdValuesRow3[4] = c[2];
            stdValuesRow3[5] = (b[2] / c[2]).ToString() + QMUOM;
            stdValuesRow3[6] = d[2];
            stdValuesRow3[7] = (b[2] / c[2] * d[2]).ToString() + QMUOM;

            resultTable1.Rows.Add(stdValuesRow3);

            sumOfSquares += Math.Pow(b[2] / c[2] * d[2], 2);

            // Calibration error
            DataRow stdValuesRow4 = resultTable1.NewRow();
            stdValuesRow4[0] = "U(caltol)";
            stdValuesRow4[1] = "Calibration tolerance";
            stdValuesRow4[2] = b[3].ToString() + QMUOM;
            // "Rectangular" matches the √3 divisor given to this component, as for computation.
            stdValuesRow4[3] = "Rectangular";
            stdValuesRow4[4] = c[3];
            stdValuesRow4[5] = (b[3] / c[3]).ToString() + QMUOM;
            stdValuesRow4[6] = d[3];
            stdValuesRow4[7] = (b[3] / c[3] * d[3]).ToString() + QMUOM;

            resultTable1.Rows.Add(stdValuesRow4);

            sumOfSquares += Math.Pow(b[3] / c[3] * d[3], 2);

            // Drift uncertainties
            DataRow stdValuesRow5 = resultTable1.NewRow();
            stdValuesRow5[0] = "U(drift)";
            stdValuesRow5[1] = "Drift";
            stdValuesRow5[2] = b[4].ToString() + QMUOM;
            stdValuesRow5[3] = "Normal";
            stdValuesRow5[4] = c[4];
            stdValuesRow5[5] = (b[4] / c[4]).ToString() + QMUOM;
            stdValuesRow5[6] = d[4];
            stdValuesRow5[7] = (b[4] / c[4] * d[4]).ToString() + QMUOM;

            resultTable1.Rows.Add(stdValuesRow5);

            sumOfSquares += Math.Pow(b[4] / c[4] * d[4], 2);

            // Computation
            DataRow stdValuesRow6 = resultTable1.NewRow();
            stdValuesRow6[0] = "U(comp)";
            stdValuesRow6[1] = "Computation";
            stdValuesRow6[2] = b[5].ToString() + QMUOM;
            stdValuesRow6[3] = "Rectangular";
            stdValuesRow6[4] = c[5];
            stdValuesRow6[5] = (b[5] / c[5]).ToString() + QMUOM;
            stdValuesRow6[6] = d[5];
            stdValuesRow6[7] = (b[5] / c[5] * d[5]).ToString() + QMUOM;

            resultTable1.Rows.Add(stdValuesRow6);

            sumOfSquares += Math.Pow(b[5] / c[5] * d[5], 2);

            // Blank separator row
            resultTable1.Rows.Add(resultTable1.NewRow());

            // Combined standard uncertainty
            DataRow stdValuesRow7 = resultTable1.NewRow();
            stdValuesRow7[6] = "√Σ(ci·ui)²";
            // Root sum of squares: contributions of 3 and 4, for instance, give 5.
            stdValuesRow7[7] = (Math.Sqrt(sumOfSquares).ToString() + QMUOM);

            resultTable1.Rows.Add(stdValuesRow7);

            inputTables.Add(new UncertaintyTable() { Name = "Mass Flow Rate", Table = resultTable1 });

            // Standard volume budget from rows 6 to 8; sumOfSquares restarts below.
            if (ShowStdVolFlow)
            {
                // e is {expanded mass uncertainty, U_ps}, f is {k, 2}, and g is {1 / pb, qm /
                // pb²}.
                double[] e = a[6];
                double[] f = a[7];
                double[] g = a[8];
                sumOfSquares = 0;

                // Variation of mass flow rate
                QMUOM = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);

                // Mass row: the expanded uncertainty over k, times 1 / pb.
                DataRow stdValuesRow2_1 = resultTable2.NewRow();
                stdValuesRow2_1[0] = "U(qm)";
                stdValuesRow2_1[1] = "Mass flow rate";
                stdValuesRow2_1[2] = e[0].ToString() + QMUOM;
                stdValuesRow2_1[3] = "Normal";
                stdValuesRow2_1[4] = f[0];
                stdValuesRow2_1[5] = (e[0] / f[0]).ToString() + QMUOM;
                stdValuesRow2_1[6] = g[0];
                stdValuesRow2_1[7] = (e[0] / f[0] * g[0]).ToString() + QMUOM;

                resultTable2.Rows.Add(stdValuesRow2_1);

                sumOfSquares += Math.Pow(e[0] / f[0] * g[0], 2);

                // Standard density
                QMUOM = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);

                // Density row: U_ps over 2, times qm / pb².
                DataRow stdValuesRow2_2 = resultTable2.NewRow();
                stdValuesRow2_2[0] = "U(ps)";
                stdValuesRow2_2[1] = "Standard density";
                stdValuesRow2_2[2] = e[1].ToString() + QMUOM;
                stdValuesRow2_2[3] = "Normal";
                stdValuesRow2_2[4] = f[1];
                stdValuesRow2_2[5] = (e[1] / f[1]).ToString() + QMUOM;
                stdValuesRow2_2[6] = g[1];
                stdValuesRow2_2[7] = (e[1] / f[1] * g[1]).ToString() + QMUOM;

                resultTable2.Rows.Add(stdValuesRow2_2);

                sumOfSquares += Math.Pow(e[1] / f[1] * g[1], 2);

                // Blank separator row
                resultTable2.Rows.Add(resultTable2.NewRow());

                // Combined standard uncertainty
                DataRow stdValuesRow2_3 = resultTable2.NewRow();
                stdValuesRow2_3[6] = "√Σ(ci·ui)²";
                stdValuesRow2_3[7] = (Math.Sqrt(sumOfSquares).ToString() + QMUOM);

                resultTable2.Rows.Add(stdValuesRow2_3);
                inputTables.Add(new UncertaintyTable() { Name = "Standard Volume Flow Rate", Table = resultTable2 });
            }

            // Energy budget from rows 9 to 11, labelled according to CalVal.
            if (ShowEnergyFlow)
            {
                // h is {flow uncertainty, calorific value uncertainty}, i is {k, 2}, and j is
                // {calorific value, flow}.
                double[] h = a[9];
                double[] i = a[10];
                double[] j = a[11];
                sumOfSquares = 0;

                // Variation of flow
                QMUOM = " " + (GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true ? EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers) : EnumHelper.GetDescription(MassPerTimeUnits.KgPers));

                DataRow qtyRow1L = resultTable3.NewRow();
                // Names the flow that entered the energy product: standard volume or mass.
                qtyRow1L[0] = (GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true ? "U(qs)" : "U(qm)");
                qtyRow1L[1] = (GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true ? "Standard volume flow rate" : "Mass flow rate");
                qtyRow1L[2] = h[0].ToString() + QMUOM;
                qtyRow1L[3] = "Normal";
                qtyRow1L[4] = i[0];
                qtyRow1L[5] = (h[0] / i[0]).ToString() + QMUOM;
                qtyRow1L[6] = j[0];
                qtyRow1L[7] = (h[0] / i[0] * j[0]).ToString() + QMUOM;

                resultTable3.Rows.Add(qtyRow1L);

                sumOfSquares += Math.Pow(h[0] / i[0] * j[0], 2);

                // Calorific value uncertainties
                QMUOM = " " + (GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true ? EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3) : EnumHelper.GetDescription(EnergyPerMassUnits.MJperKg));

                DataRow cvRow2L = resultTable3.NewRow();
                cvRow2L[0] = "U(CV)";
                cvRow2L[1] = "Calorific value";
                cvRow2L[2] = h[1].ToString() + QMUOM;
                cvRow2L[3] = "Normal";
                cvRow2L[4] = i[1];
                cvRow2L[5] = (h[1] / i[1]).ToString() + QMUOM;
                cvRow2L[6] = j[1];
                cvRow2L[7] = (h[1] / i[1] * j[1]).ToString() + QMUOM;

                resultTable3.Rows.Add(cvRow2L);

                sumOfSquares += Math.Pow(h[1] / i[1] * j[1], 2);

                // Blank separator row
                resultTable3.Rows.Add(resultTable3.NewRow());

                // Combined standard uncertainty
                DataRow stdValuesRowEF4 = resultTable3.NewRow();
                stdValuesRowEF4[6] = "√Σ(ci·ui)²";
                stdValuesRowEF4[7] = (Math.Sqrt(sumOfSquares).ToString() + QMUOM);

                resultTable3.Rows.Add(stdValuesRowEF4);

                inputTables.Add(new UncertaintyTable() { Name = "Energy Flow Rate", Table = resultTable3 });
            }

            // Replaces the table list in one assignment.
            InputTables = inputTables;

        }

        /// <summary>
        /// Builds the summary from the outputs in fixed units: kg/h, m3/s and MJ/s.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable outputTable = CommonFunctions.CreateOutputTableAndColumns();

            string unit = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);

            DataRow qmRow = outputTable.NewRow();
            qmRow[0] = "qm";
            qmRow[1] = "Mass flow rate";
            // Mass is shown in kg/h here regardless of the unit chosen for the qm input, which the
            // mass budget uses instead.
            qmRow[2] = (string.Format("{0} {1}", GetOutput("CorrMassFlow").OutputUnit[MassPerTimeUnits.KgPerhr], unit));
            qmRow[3] = (string.Format("{0} {1}", GetOutput("CorrMassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], unit));
            qmRow[4] = "Normal";
            // The user's k is repeated in each row's k column.
            qmRow[5] = ((double)kfactor.InputUnit);
            qmRow[6] = (string.Format("{0} {1}", GetOutput("CorrMassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], unit));
            qmRow[7] = (GetOutput("CorrMassExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %");

            outputTable.Rows.Add(qmRow);

            // Added only while ShowStdVolFlow is on; the energy row likewise needs ShowEnergyFlow.
            if (ShowStdVolFlow)
            {
                unit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);

                DataRow qsRow = outputTable.NewRow();
                qsRow[0] = "qs";
                qsRow[1] = "Gas standard volume flow rate";
                qsRow[2] = (string.Format("{0} {1}", GetOutput("StdVolFlow").OutputUnit[StandardVolumePerTimeUnits.m3pers], unit));
                qsRow[3] = (string.Format("{0} {1}", GetOutput("StdVolStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3pers], unit));
                qsRow[4] = "Normal";
                qsRow[5] = ((double)kfactor.InputUnit);
                qsRow[6] = (string.Format("{0} {1}", GetOutput("StdVolExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3pers], unit));
                qsRow[7] = (GetOutput("StdVolExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %");

                outputTable.Rows.Add(qsRow);
            }

            if (ShowEnergyFlow)
            {
                unit = EnumHelper.GetDescription(EnergyPerTimeUnits.MJpers);

                DataRow qeRow = outputTable.NewRow();
                qeRow[0] = "qe";
                qeRow[1] = "Energy flow rate";
                qeRow[2] = (string.Format("{0} {1}", GetOutput("EnergyFlow").OutputUnit[EnergyPerTimeUnits.MJpers], unit));
                qeRow[3] = (string.Format("{0} {1}", GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers], unit));
                qeRow[4] = "Normal";
                qeRow[5] = ((double)kfactor.InputUnit);
                qeRow[6] = (string.Format("{0} {1}", GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers], unit));
                qeRow[7] = (GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %");

                outputTable.Rows.Add(qeRow);
            }

            // Replaces the summary table in one step.
            OutputTable = outputTable;
        }

        /// <summary>
        /// Static and depending only on its arguments, this reduces an adjusted row to absolute
        /// accuracy, temperature and pressure terms at flow qm in kg/s. Dividing the row by 100
        /// turns percentages into fractions, and the kg/h flows then become kg/s with a further
        /// division by 36.
        /// </summary>
        public static double[] Fun_Cor(double qm, double deltaT, double P, double Pcal, double[] inuse)
        {
            // Edits the caller's array, leaving each element at a hundredth of its AlterRow value.
            for (int i = 0; i < inuse.Length; i++)
            {
                inuse[i] = inuse[i] / 100;
            }

            // For Elite CMF row 0, 23 / 100 / 36 ≈ 0.006389 kg/s.
            double qit = inuse[2] / 3.6e+01;                        //Convert a measured Mass flow [kg/h] to a measured Mass flow [kg/s]
            double qmin = inuse[5] / 3.6e+01;                       //Convert a recommended measured flowrate [kg/h] to a recommended measured flowrate [kg/s]
            double fcfat;
            // Above column 2 the accuracy term becomes NaN, which then enters the combination with
            // the other components.
            if (qm <= qit)
            {
                // Above the switch point the accuracy percentage applies, otherwise the low-flow
                // one: at 10 kg/h, Elite CMF row 0 gives 0.0025 × 0.002778 ≈ 6.9e-6 kg/s.
                if (qm > qmin)
                { fcfat = inuse[4] * qm; }
                else
                { fcfat = inuse[6] * qm; }
            }
            else
            {
                fcfat = Double.NaN;
            }

            // Uses the column-2 flow, not qm: Elite CMF row 0 with a difference of 10 gives 2e-6 ×
            // 0.006389 × 10 ≈ 1.28e-7 kg/s.
            double ufp = inuse[7] * qit * deltaT;               // uncertainty of effects due to fluid process temperature
            // Zero whenever the row's pressure coefficient is zero.
            double ufrh = inuse[8] * ((P - Pcal) / Math.Pow(10, 5));        //uncertainty of effects due to fluid process pressure
            return new[] { fcfat, ufp, ufrh };
        }

        /// <summary>
        /// Sensitivities of qm / ps: 1 / ps with respect to qm, and qm / ps² in magnitude with
        /// respect to ps; pb = 0.8415503 gives about 1.188 for the first.
        /// </summary>
        public static double[] Sens_qs(double qm, double ps)
        {
            // The derivative of qm / ps with respect to qm.
            double pbuie = 1 / ps;
            double qmdpbuie = qm / (Math.Pow(ps, 2));
            return new[] { pbuie, qmdpbuie };
        }

        #endregion Calc Methods

        #region Properties

        /// <summary>
        /// Changing this does not rebuild the tables; the next run of the builders picks it up.
        /// </summary>
        public bool ShowEnergyFlow
        {
            get { return showEnergyFlow; }
            set { showEnergyFlow = value; }
        }

        /// <summary>
        /// Same behaviour as ShowEnergyFlow, for the standard volume section.
        /// </summary>
        public bool ShowStdVolFlow
        {
            get { return showStdVolFlow; }
            set { showStdVolFlow = value; }
        }

        #endregion Properties

        /// <summary>
        /// Thirteen rows, one per CMF_Ranges option in order. The columns, as AlterRow, Fun_Cor and
        /// CalculateOutputs use them, are: 1, the kg/h flow at or below which results are computed;
        /// 2, the kg/h flow above which accuracy becomes NaN; 3, the source of columns 5 and 6; 4,
        /// accuracy in percent; 5, the low-flow switch point in kg/h; 6, the low-flow percentage;
        /// 7, the temperature coefficient; 8, the pressure coefficient. AlterRow fills the zeros in
        /// columns 5 and 6.
        /// </summary>
        private double[][] M_Elite_CMF =
        {
         new[] { 0, 110, 23, 0.002, 0.25, 0, 0, 2.0e-4, 0 },
         new[] { 0, 110, 17, 0.004, 0.25, 0, 0, 2.0e-4, 0 },
         new[] { 0, 2180, 310, 0.027, 0.25, 0, 0, 1.0e-4, 0 },
         new[] { 0, 6800, 810, 0.164, 0.25, 0, 0, 1.0e-4, 0 },
         new[] { 0, 27200, 3600, 0.682, 0.25, 0, 0, 1.0e-4, 0 },
         new[] { 0, 87100, 10000, 2.18, 0.25, 0, 0, 5.0e-4, -0.6/100 },
         new[] { 0, 272000, 36000, 6.82, 0.25, 0, 0, 5.0e-4, -0.4/100 },
         new[] { 0, 409000, 62000, 27.2, 0.25, 0, 0, 8.0e-4, -2.5/100 },
         new[] { 0, 409000, 62000, 13.6, 0.25, 0, 0, 8.0e-4, -2.5/100 },
         new[] { 0, 545000, 92000, 40.9, 0.25, 0, 0, 8.0e-4, -1.6/100 },
         new[] { 0, 1.306e6, 150000, 68.2, 0.25, 0, 0, 3.0e-4, -2.3/100 },
         new[] { 0, 2.55e6, 240000, 136, 0.25, 0, 0, 3.0e-4, -1.5/100 },
         new[] { 0, 3.26587e6, 380000, 205, 0.25, 0, 0, 3.0e-4, -2.0/100 }
   };

        /// <summary>
        /// Fifteen rows, one per CMFS_Ranges option; AlterRow fills columns 5 and 6 with divisor
        /// 0.001.
        /// </summary>
        private double[][] M_Elite_CMFS = {
         new[] { 0, 40.9, 15, 0.0012, 0.25, 0, 0, 2.0e-4, 0 },
         new[] { 0, 110, 30, 0.002, 0.25, 0, 0, 2.0e-4, 0 },
         new[] { 0, 110, 26, 0.0045, 0.25, 0, 0, 2.0e-4, 0 },
         new[] { 0, 330, 76, 0.0081, 0.25, 0, 0, 2.0e-4, 0 },
         new[] { 0, 330, 58, 0.012, 0.25, 0, 0, 2.0e-4, 0 },
         new[] { 0, 2100, 240, 0.017, 0.25, 0, 0, 1.0e-4, 0 },
         new[] { 0, 1770, 210, 0.031, 0.25, 0, 0, 1.0e-4, 0 },
         new[] { 0, 4640, 540, 0.05, 0.25, 0, 0, 1.0e-4, -0.5/100 },
         new[] { 0, 6820, 770, 0.07, 0.25, 0, 0, 1.0e-4, -1.5/100 },
         new[] { 0, 5130, 590, 0.12, 0.25, 0, 0, 1.0e-4, 0 },
         new[] { 0, 12500, 1400, 0.19, 0.25, 0, 0, 1.0e-4, -1.0/100 },
         new[] { 0, 25900, 2900, 0.33, 0.25, 0, 0, 1.0e-4, -2.1/100 },
         new[] { 0, 23500, 2600, 0.34, 0.25, 0, 0, 1.0e-4, -0.5/100 },
         new[] { 0, 54000, 6100, 0.81, 0.25, 0, 0, 1.0e-4, -2.0/100 },
         new[] { 0, 49100, 5600, 0.82, 0.25, 0, 0, 1.0e-4, -0.6/100 }
        };

        /// <summary>
        /// Eight rows; AlterRow replaces the zero in column 4 with 0.5 plus column 3 as a
        /// percentage of flow, and columns 5 and 6 stay zero, so no low-flow switch applies.
        /// </summary>
        private double[][] M_Elite_RFT =
         {
         new[] { 0, 108, 108, 0.002, 0, 0, 0, 2.0e-4, 0 },
         new[] { 0, 108, 108, 0.004, 0, 0, 0, 2.0e-4, 0 },
         new[] { 0, 2180, 2180, 0.027, 0, 0, 0, 2.0e-4, 0 },
         new[] { 0, 6800, 6800, 0.163, 0, 0, 0, 2.0e-4, 0 },
         new[] { 0, 27200, 27200, 0.68, 0, 0, 0, 2.0e-4, 0 },
         new[] { 0, 87100, 87100, 2.18, 0, 0, 0, 5.0e-4, -0.6/100 },
         new[] { 0, 272000, 272000, 6.8, 0, 0, 0, 5.0e-4, -0.45/100 },
         new[] { 0, 545000, 545000, 40.91, 0, 0, 0, 7.0e-4, -2.2/100 },
        };

        /// <summary>
        /// Seven rows; column 7 is not used as given, because AlterRow sets it to a size factor
        /// times column 0 over column 1 (row 0: 0.002 × 0.5 = 0.001).
        /// </summary>
        private double[][] M_D_MVD = {
         new[] { 38136, 76272, 76272, 8.2, 0.65, 0, 0, 0.00, 0 },
         new[] { 980640, 1362000, 1362000, 68.1, 0.65, 0, 0, 0.00, -7.3/100 },
         new[] { 10896, 21792, 21792, 8.2, 0.65, 0, 0, 0.00, 0 },
         new[] { 38136, 76272, 76272, 32.7, 0.65, 0, 0, 0.00, 0 },
         new[] { 4086, 8172, 8172, 0.82, 0.65, 0, 0, 0.00, 0 },
         new[] { 10896, 21792, 21792, 2.18, 0.65, 0, 0, 0.00, 0 },
         new[] { 19680, 38136, 38136, 3.81, 0.65, 0, 0, 0.00, 0 }
        };

        /// <summary>
        /// Same flows as the MVD table; column 4 becomes 0.65 plus column 3 as a percentage of
        /// flow, e.g. 1.47 % for row 0 at 1000 kg/h.
        /// </summary>
        private double[][] M_D_Std = { // NOTE: These are not identified within the TUV manual (just variable names)
         new[] { 38136, 76272, 76272, 8.2, 0, 0, 0, 0.00, 0 },
         new[] { 980640, 1362000, 1362000, 68.1, 0, 0, 0, 0.00, -7.3/100 },
         new[] { 10896, 21792, 21792, 8.2, 0, 0, 0, 0.00, 0 },
         new[] { 38136, 76272, 76272, 32.7, 0, 0, 0, 0.00, 0 },
         new[] { 4086, 8172, 8172, 0.82, 0, 0, 0, 0.00, 0 },
         new[] { 10896, 21792, 21792, 2.18, 0, 0, 0, 0.00, 0 },
         new[] { 19680, 38136, 38136, 3.81, 0, 0, 0, 0.00, 0 }
        };

        /// <summary>
        /// Three rows; AlterRow sets column 7 from column 0 over column 1 with factors 0.001, 0.002
        /// and 0.004.
        /// </summary>
        private double[][] M_DL_MVD = {
         new[] { 3405, 6810, 6810, 0.68, 0.65, 0, 0, 0, 0 },
         new[] { 13620, 21792, 21792, 2.18, 0.65, 0, 0, 0, -7.3/100 },
         new[] { 68100, 95340, 95340, 9.5, 0.65, 0, 0, 0, -13.1/100 }
        };

        /// <summary>
        /// Column 7 is recomputed in AlterRow to these same values (0.0005, 0.00125, ≈0.002857),
        /// and column 4 is replaced by 0.65 plus column 3 as a percentage of flow.
        /// </summary>
        private double[][] M_DL_Std = {
         new[] { 3405, 6810, 6810, 0.68, 0.15136, 0, 0, 0.0005, 0 },
         new[] { 13620, 21792, 21792, 2.18, 0.15436, 0, 0, 0.00125, -7.3/100 },
         new[] { 68100, 95340, 95340, 9.5, 0.169, 0, 0, 0.002857143, -13.1/100 }
        };

        /// <summary>
        /// Five rows; AlterRow sets column 5 to column 3 / 0.005, so row 0 switches at 35.3 kg/h.
        /// </summary>
        private double[][] M_F_MVD = {
         new[] { 0, 2720, 2720, 0.1765, 0.5, 0, 0, 0.00175, -1.5/100 },
         new[] { 0, 8160, 8160, 0.544, 0.5, 0, 0, 0.00175, -1.5/100 },
         new[] { 0, 32650, 32650, 2.177, 0.5, 0, 0, 0.00175, -1.5/100 },
         new[] { 0, 87100, 87100, 6.965, 0.5, 0, 0, 0.00175, -1.5/100 },
         new[] { 0, 272000, 272000, 21.76, 0.5, 0, 0, 0.004, -1.5/100 }
        };

        /// <summary>
        /// Four rows, matching the four standard F sizes; accuracy becomes 0.7 plus column 3 as a
        /// percentage of flow.
        /// </summary>
        private double[][] M_F_Std = { // NOTE: These are not identified within the TUV manual (just variable names)
         new[] { 0, 2720, 2720, 0.1765, 0, 0, 0, 0.00175, -1.5/100 },
         new[] { 0, 8160, 8160, 0.544, 0, 0, 0, 0.00175, -1.5/100 },
         new[] { 0, 32650, 32650, 2.177, 0, 0, 0, 0.00175, -1.5/100 },
         new[] { 0, 87100, 87100, 6.965, 0, 0, 0, 0.00175, -1.5/100 }
        };

        /// <summary>
        /// Four rows; the switch point is column 3 / 0.0075, i.e. 36 kg/h for row 0.
        /// </summary>
        private double[][] M_R_MVD = {
         new[] { 0, 2720, 2720, 0.27, 0.75, 0, 0, 0, 0 },
         new[] { 0, 8160, 8160, 0.82, 0.75, 0, 0, 0, 0 },
         new[] { 0, 32650, 32650, 3.27, 0.75, 0, 0, 0, 0 },
         new[] { 0, 87100, 87100, 8.71, 0.75, 0, 0, 0, 0 }
        };

        /// <summary>
        /// Accuracy becomes 1 plus column 3 as a percentage of flow; the zero coefficients make the
        /// temperature and pressure terms zero.
        /// </summary>
        private double[][] M_R_Std = { // NOTE: These are not identified within the TUV manual (just variable names)
         new[] { 0, 2720, 2720, 0.27, 0, 0, 0, 0, 0 },
         new[] { 0, 8160, 8160, 0.82, 0, 0, 0, 0, 0 },
         new[] { 0, 32650, 32650, 3.27, 0, 0, 0, 0, 0 },
         new[] { 0, 87100, 87100, 8.71, 0, 0, 0, 0, 0 }
        };

        // 40E
        private double[][] M_40E = {
         new[] { 0, 2000, 0, 0.2, 1, 0, 0, 3.0e-4, 0, 85 },
         new[] { 0, 6500, 0, 0.65, 1, 0, 0, 3.0e-4, 0, 110 },
         new[] { 0, 18000, 0, 1.8, 1, 0, 0, 3.0e-4, 0, 125 },
         new[] { 0, 45000, 0, 4.5, 1, 0, 0, 3.0e-4, 0, 125 },
         new[] { 0, 70000, 0, 7, 1, 0, 0, 3.0e-4, -0.9/100, 125 },
         new[] { 0, 180000, 0, 18, 1, 0, 0, 3.0e-4, -2.0/100, 155 }
        };

        // 80E
        private double[][] M_80E = {
         new[] { 0, 2000, 0, 0.2, 0.75, 0, 0, 2.0e-4, 0, 85 },
         new[] { 0, 6500, 0, 0.65, 0.75, 0, 0, 2.0e-4, 0, 110 },
         new[] { 0, 18000, 0, 1.8, 0.75, 0, 0, 2.0e-4, 0, 125 },
         new[] { 0, 45000, 0, 4.5, 0.75, 0, 0, 2.0e-4, 0, 125 },
         new[] { 0, 70000, 0, 7, 0.75, 0, 0, 2.0e-4, -0.9/100, 125 },
         new[] { 0, 180000, 0, 18, 0.75, 0, 0, 2.0e-4, -2.0/100, 155 }
        };

        // 80F
        private double[][] M_80F = {
         new[] { 0, 2000, 0, 0.03, 0.35, 0, 0, 2.0e-4, 0, 60 },
         new[] { 0, 6500, 0, 0.2, 0.35, 0, 0, 2.0e-4, 0, 80 },
         new[] { 0, 18000, 0, 0.54, 0.35, 0, 0, 2.0e-4, 0, 90 },
         new[] { 0, 45000, 0, 2.25, 0.35, 0, 0, 2.0e-4, -0.3/100, 90 },
         new[] { 0, 70000, 0, 3.5, 0.35, 0, 0, 2.0e-4, -0.8/100, 90 },
         new[] { 0, 180000, 0, 9, 0.35, 0, 0, 2.0e-4, -0.9/100, 110 },
         new[] { 0, 350000, 0, 14, 0.35, 0, 0, 2.0e-4, -0.7/100, 130 },
         new[] { 0, 800000, 0, 32, 0.35, 0, 0, 2.0e-4, -0.9/100, 200 },
         new[] { 0, 2.2e6, 0, 88, 0.35, 0, 0, 2.0e-4, -0.9/100, 200 }
        };

        // 80M
        private double[][] M_80M = {
         new[] { 0, 2000, 0, 0.1, 0, 0, 0, 2.0e-4, 0.9/100, 60 },
         new[] { 0, 6500, 0, 0.325, 0, 0, 0, 2.0e-4, 0.8/100, 80 },
         new[] { 0, 18000, 0, 0.9, 0, 0, 0, 2.0e-4, 0.9/100, 90 },
         new[] { 0, 45000, 0, 2.25, 0, 0, 0, 2.0e-4, 0.5/100, 90 },
         new[] { 0, 70000, 0, 3.5, 0, 0, 0, 2.0e-4, 0, 90 },
         new[] { 0, 180000, 0, 9, 0, 0, 0, 2.0e-4, 0, 110 }
        };

        // 80I
        private double[][] M_80I = {
         new[] { 0, 2000, 0, 0.15, 0.5, 0, 0, 2.0e-4, 0, 60 },
         new[] { 0, 6500, 0, 0.488, 0.5, 0, 0, 2.0e-4, 0, 80 },
         new[] { 0, 6500, 0, 1.35, 0.5, 0, 0, 2.0e-4, 0.3/100, 90 },
         new[] { 0, 18000, 0, 1.35, 0.5, 0, 0, 2.0e-4, 0.3/100, 90 },
         new[] { 0, 18000, 0, 3.375, 0.5, 0, 0, 2.0e-4, 0, 90 },
         new[] { 0, 45000, 0, 3.375, 0.5, 0, 0, 2.0e-4, 0, 90 },
         new[] { 0, 45000, 0, 5.25, 0.5, 0, 0, 2.0e-4, 0, 90 },
         new[] { 0, 70000, 0, 5.25, 0.5, 0, 0, 2.0e-4, 0, 90 },
         new[] { 0, 70000, 0, 13.5, 0.5, 0, 0, 2.0e-4, 0, 110 },
         new[] { 0, 180000, 0, 13.5, 0.5, 0, 0, 2.0e-4, 0, 110 }
        };

        // 80S
        private double[][] M_80S = {
         new[] { 0, 2000, 0, 0.2, 0.5, 0, 0, 2.0e-4, -0.2/100, 60 },
         new[] { 0, 6500, 0, 0.65, 0.5, 0, 0, 2.0e-4, -0.6/100, 80 },
         new[] { 0, 18000, 0, 1.8, 0.5, 0, 0, 2.0e-4, -0.5/100, 90 },
         new[] { 0, 45000, 0, 4.5, 0.5, 0, 0, 2.0e-4, -0.5/100, 90 },
         new[] { 0, 70000, 0, 7, 0.5, 0, 0, 2.0e-4, -0.5/100, 90 }
        };

        // 83O
        private double[][] M_83O = {
         new[] { 0, 180000, 0, 9, 0.35, 0, 0, 2.0e-4, -0.55/100, 110 },
         new[] { 0, 350000, 0, 14, 0.35, 0, 0, 2.0e-4, -0.35/100, 130 },
         new[] { 0, 800000, 0, 32, 0.35, 0, 0, 2.0e-4, -0.2/100, 200 }
        };

        // 83X
        private double[][] M_83X = {
         new[] { 0, 4.1e6, 0, 137, 0.35, 0, 0, 2.0e-4, -0.9/100, 200 }
        };

        // 80M_F200
        private double[][] M_80M_F200 = {
         new[] { 0, 2000, 0, 0.18, 0.35, 0, 0, 2.0e-4, 0, 60 },
         new[] { 0, 6500, 0, 0.585, 0.35, 0, 0, 2.0e-4, 0, 80 },
         new[] { 0, 18000, 0, 1.62, 0.35, 0, 0, 2.0e-4, 0, 90 },
         new[] { 0, 45000, 0, 4.05, 0.35, 0, 0, 2.0e-4, -0.3/100, 90 },
         new[] { 0, 70000, 0, 6.3, 0.35, 0, 0, 2.0e-4, -0.8/100, 90 },
         new[] { 0, 180000, 0, 16.2, 0.35, 0, 0, 2.0e-4, -0.9/100, 110 }
        };

        // 80M_F300
        private double[][] M_80M_F300 = {
         new[] { 0, 2000, 0, 0.03, 0.25, 0, 0, 2.0e-4, 0, 60 },
         new[] { 0, 6500, 0, 0.2, 0.25, 0, 0, 2.0e-4, 0, 80 },
         new[] { 0, 18000, 0, 0.54, 0.25, 0, 0, 2.0e-4, 0, 90 },
         new[] { 0, 45000, 0, 2.25, 0.25, 0, 0, 2.0e-4, -0.3/100, 90 },
         new[] { 0, 70000, 0, 3.5, 0.25, 0, 0, 2.0e-4, -0.8/100, 90 },
         new[] { 0, 180000, 0, 9, 0.25, 0, 0, 2.0e-4, -0.9/100, 110 },
         new[] { 0, 350000, 0, 14, 0.25, 0, 0, 2.0e-4, -0.7/100, 130 },
         new[] { 0, 800000, 0, 32, 0.25, 0, 0, 2.0e-4, -0.9/100, 200 },
         new[] { 0, 2.2e6, 0, 88, 0.25, 0, 0, 2.0e-4, -0.9/100, 200 }
        };

        // KROHNE
        // 1000
        private double[][] M_1000 = {
         new[] { 6500, 6500, 6500, 0, 0, 0, 0, 0.00, 0 },
         new[] { 27000, 27000, 27000, 0.00, 0, 0, 0, 0.00, 0 },
         new[] { 80000, 80000, 80000, 0.00, 0, 0, 0, 0.00, 0 },
         new[] { 170000, 170000, 170000, 0.00, 0, 0, 0, 0.00, 0 }
        };

        // 2000
        private double[][] M_2000 = {
         new[] { 220000, 420000, 420000, 11, 0, 0, 0, 4.0e-4, 0.02/100 },
         new[] { 500000, 900000, 900000, 25, 0, 0, 0, 4.0e-4, 0.02/100 },
         new[] { 1200000, 2300000, 2300000, 60, 0, 0, 0, 4.0e-4, 0.02/100 },
         new[] { 2400000, 4600000, 4600000, 120, 0, 0, 0, 4.0e-4, 0.02/100 }
        };

        // 3000
        private double[][] M_3000 =
        {
         new double[] { 20, 20, 20, 0, 0, 0, 0, 0, 0 },
         new double[] { 130, 130, 130, 0, 0, 0, 0, 0, 0 },
         new double[] { 450, 450, 450, 0, 0, 0, 0, 0, 0 }
        };

        // 6000
        private double[][] M_6000 = {
         new[] { 600, 600, 600, 0.03, 0, 0, 0, 1.0e-3, 0.5/100 },
         new[] { 1200, 1200, 1200, 0.06, 0, 0, 0, 1.0e-3, 0.5/100 },
         new[] { 3800, 3800, 3800, 0.19, 0, 0, 0, 7.5e-4, 0.5/100 },
         new[] { 19000, 19000, 19000, 0.95, 0, 0, 0, 7.5e-4, 0.5/100 },
         new[] { 35000, 35000, 35000, 1.8, 0, 0, 0, 7.5e-4, 0.5/100 },
         new[] { 78000, 78000, 78000, 3.9, 0, 0, 0, 7.5e-4, 0.55/100 },
         new[] { 175000, 175000, 175000, 8.8, 0, 0, 0, 7.5e-4, 0.55/100 },
         new[] { 320000, 320000, 320000, 16, 0, 0, 0, 7.5e-4, 0.8/100 },
         new[] { 550000, 550000, 550000, 30, 0, 0, 0, 7.5e-4, 0.8/100 },
         new[] { 1000000, 1000000, 1000000, 50, 0, 0, 0, 7.5e-4, 0.8/100 }
        };

        // 7000 Ti
        private double[][] M_7000T =
        {
         new double[] { 1230, 1230, 1230, 0, 0, 0, 0, 0, 0 },
         new double[] { 3500, 3500, 3500, 0, 0, 0, 0, 0, 0 },
         new double[] { 14600, 14600, 14600, 0, 0, 0, 0, 0, 0 },
         new double[] { 44800, 44800, 44800, 0, 0, 0, 0, 0, 0 },
         new double[] { 120000, 120000, 120000, 0, 0, 0, 0, 0, 0 },
         new double[] { 234000, 234000, 234000, 0, 0, 0, 0, 0, 0 },
         new double[] { 560000, 560000, 560000, 0, 0, 0, 0, 0, 0 }
        };

        // 7000 SS
        private double[][] M_7000SHT =
        {
         new double[] { 1230, 1230, 1230, 0, 0, 0, 0, 0, 0 },
         new double[] { 3500, 3500, 3500, 0, 0, 0, 0, 0, 0 },
         new double[] { 14600, 14600, 14600, 0, 0, 0, 0, 0, 0 },
         new double[] { 44800, 44800, 44800, 0, 0, 0, 0, 0, 0 },
         new double[] { 120000, 120000, 120000, 0, 0, 0, 0, 0, 0 },
         new double[] { 234000, 234000, 234000, 0, 0, 0, 0, 0, 0 },
         new double[] { 560000, 560000, 560000, 0, 0, 0, 0, 0, 0 }
        };

        // YOKOGAWA
        // Rotamass III Steel
        private double[][] M_RM3S = {
         new[] { 21, 40, 40, 0.003, 0, 0, 0, 0, 0 },
         new[] { 45, 94, 94, 0.005, 0, 0, 0, 0, 0 },
         new[] { 170, 300, 300, 0.0085, 0, 0, 0, 0, 0.012/100 },
         new[] { 370, 600, 600, 0.019, 0, 0, 0, 0, 0.246/100 },
         new[] { 950, 1500, 1500, 0.048, 0, 0, 0, 0, 0.35/100 },
         new[] { 3000, 5000, 5000, 0.15, 0, 0, 0, 0, 0.081/100 },
         new[] { 10000, 17000, 17000, 0.5, 0, 0, 0, 0,  0.346/100 },
         new[] { 32000, 50000, 50000, 1.6, 0, 0, 0, 0, 0.95/100 },
         new[] { 100000, 170000, 170000, 5, 0, 0, 0, 0, 1.058/100 },
         new[] { 250000, 300000, 300000, 13, 0, 0, 0, 0, 0.47/100 },
         new[] { 500000, 600000, 600000, 25, 0, 0, 0, 0, 0.74/100 }
        };

        // Rotamass III Hastelloy
        private double[][] M_RM3H = {
         new[] { 21, 40, 40, 0.003, 0, 0, 0, 0, 0 },
         new[] { 45, 94, 94, 0.005, 0, 0, 0, 0, 0 },
         new[] { 170, 300, 300, 0.0085, 0, 0, 0, 0, 0.012/100 },
         new[] { 370, 600, 600, 0.019, 0, 0, 0, 0, 0.246/100 },
         new[] { 950, 1500, 1500, 0.048, 0, 0, 0, 0, 0.35/100 },
         new[] { 3000, 5000, 5000, 0.15, 0, 0, 0, 0, 0.084/100 },
         new[] { 10000, 17000, 17000, 0.5, 0, 0, 0, 0, 0.336/100 },
         new[] { 32000, 50000, 50000, 1.6, 0, 0, 0, 0, 0.896/100 },
         new[] { 100000, 170000, 170000, 5, 0, 0, 0, 0, 0.808/100 },
         new[] { 250000, 300000, 300000, 13, 0, 0, 0, 0, 2.87/100 },
         new double[] { 500000, 600000, 600000, 25, 0, 0, 0, 0, 0 }
        };
    }
}
