/*
 * Estimates the uncertainty of a density reading from a chosen transmitter. The user walks a
 * three-level radio tree of manufacturer, model and range. The chosen model carries a coefficient
 * table, the chosen range picks a row from it, and AlterRow rewrites that row's accuracy for the
 * current density; the Unspecified manufacturer builds the row from three user inputs instead.
 * Fun_DT_Unc turns the row and the user inputs into eight uncertainty components with divisors and
 * unit sensitivities, then hands them to a shared combining routine. The outputs and both table
 * builders rerun CalculateOutputs on every call, so they always follow the current inputs and
 * options.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using System.Globalization;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Option selections and input values hold all the calculation state; the fields only hold the
    /// option tree and the fixed coefficient tables, and no result is cached between calls.
    /// </summary>
    public class B012 : UncertaintyCalculation
    {
        // Information based on Excel file
        #region Excel Information
        public const string CalcTitle = "Measured Density";
        /// <summary>
        /// Copied into the base Revision property by the constructor.
        /// </summary>
        public const int CalcRevision = 1;
        /// <summary>
        /// The constructor parses this with an en-GB culture, so it reads as day/month/year; a
        /// month-first culture would reject it because the first field is greater than twelve.
        /// </summary>
        public const string CalcLastModified = "15/07/2015";
        #endregion

        #region Option Definitions
        /// <summary>
        /// One manufacturer group plus one model group per manufacturer. Each model group is
        /// activated by its manufacturer option in InitActivations, and GetDataTable reads the
        /// selected option of the model group that matches the selected manufacturer.
        /// </summary>
        private OptionGroup ManufacturerOptions;
        private OptionGroup SolartronModels;
        private OptionGroup MicromotionModels;
        private OptionGroup SarasotaModels;
        private OptionGroup EndressHauserModels;
        private OptionGroup DensiTrakModels;
        private OptionGroup KrohneModels;
        #endregion

        #region Option Definitions at top level
        /// <summary>
        /// AlterRow and GetDataTable test these in a fixed if/else order, so only the first one
        /// whose BoolValue is true in that order counts.
        /// </summary>
        private Option SolartronOption;
        private Option MicromotionOption;
        private Option SarasotaOption;
        private Option EndressHauserOption;
        private Option DensiTrakOption;
        private Option KrohneOption;
        /// <summary>
        /// Unspecified has no model group. When it is selected, GetRowFromTable builds the row from
        /// the Acc, T_eff and P_eff inputs, which this option activates.
        /// </summary>
        private Option UnspecifiedOption;
        #endregion

        #region Option Definitions at Solartron second level
        /// <summary>
        /// Each model option carries its coefficient table as attached data (see InitOptionGroups)
        /// and activates its own range group; AlterRow also tests them directly.
        /// </summary>
        private Option Solartron_7835;
        private Option Solartron_7845;
        /// <summary>
        /// AlterRow has no branch for 7812, 7810 or 7811, so for these models the accuracy value in
        /// column 0 of the table is used unchanged.
        /// </summary>
        private Option Solartron_7812;
        private Option Solartron_78267828;
        private Option Solartron_7830;
        private Option Solartron_7840;
        private Option Solartron_7810;
        private Option Solartron_7811;
        #endregion

        #region Option Definitions at Micromotion second level
        private Option Micromotion_CMF2400;
        private Option Micromotion_CMF2700;
        private Option Micromotion_DSeriesExc;
        private Option Micromotion_DSeries;
        private Option Micromotion_CDM100;
        #endregion

        #region Option Definitions at Sarasota second level
        private Option Sarasota_FD910;
        private Option Sarasota_FD900;
        #endregion

        #region Option Definitions at EndressHauser second level
        private Option EndressHauser_PromassF;
        private Option EndressHauser_PromassMEAH;
        private Option EndressHauser_PromassI;
        private Option EndressHauser_PromassS;
        #endregion

        #region Option Definitions at DensiTrak second level
        private Option DensiTrak_D625;
        #endregion

        #region Option Definitions at Krohne second level
        private Option Krohne_Optimass2000;
        private Option Krohne_Optimass6000;
        private Option Krohne_Optimass7000;
        #endregion

        #region Option Definitions at Ranges levels
        /// <summary>
        /// There is one range group per model. The position of the selected option within its group
        /// is used as the row index into that model's table, so options must be added in the same
        /// order as the table rows. Models with a single-row table get a single N/A option, which
        /// gives index 0.
        /// </summary>
        private OptionGroup Solartron_7835Ranges;
        private OptionGroup Solartron_7845Ranges;
        private OptionGroup Solartron_7812Ranges;
        private OptionGroup Solartron_78267828Ranges;
        private OptionGroup Solartron_7830Ranges;
        private OptionGroup Solartron_7840Ranges;
        private OptionGroup Solartron_7810Ranges;
        private OptionGroup Solartron_7811Ranges;

        private OptionGroup Micromotion_CMF2400Ranges;
        private OptionGroup Micromotion_CMF2700Ranges;
        private OptionGroup Micromotion_DSeriesExcRanges;
        private OptionGroup Micromotion_DSeriesRanges;
        private OptionGroup Micromotion_CDM100Ranges;

        private OptionGroup Sarasota_FD910Ranges;
        private OptionGroup Sarasota_FD900Ranges;

        private OptionGroup EndressHauser_PromassFRanges; // Not the range at the second but the third level
        private OptionGroup EndressHauser_PromassMEAHRanges; // Not the range at the second but the third level
        private OptionGroup EndressHauser_PromassIRanges; // Not the range at the second but the third level
        private OptionGroup EndressHauser_PromassSRanges; // Not the range at the second but the third level

        private OptionGroup DensiTrak_D625Ranges;

        private OptionGroup Krohne_Optimass2000Ranges;
        private OptionGroup Krohne_Optimass6000Ranges;
        private OptionGroup Krohne_Optimass7000Ranges;
        #endregion

        #region Constant Data Definition
        // Array 0 
        // Row 0 -------------------------------   Solartron 7835
        private double[][] R7835 = new double[][]{
            new double[] {0.019, 0.005, 0.003, 2}                         };

        // Row 1 -------------------------------   Solartron 7845
        private double[][] R7845 = new double[][] {
            new double[] {0.044, 0.005, 0.006, 2}                         };

        // Row 2 -------------------------------   Solartron 7812
        private double[][] R7812 = new double[][] {
            new double[] {0.15, 0.001, 0, 2}                         };
        
        // Row 3 -------------------------------   Solartron 7826/7828
        private double[][] R78267828 = new double[][] {
            new double[] {0.125, 0.01, 0, 2}                           };
        
        // Row 4 -------------------------------   Solartron 7830
        private double[][] R7830 = new double[][] {
            new double[] {0.025, 0.005, 0.003, 2}                        };
     
        // Row 5 -------------------------------   Solartron 7840
        private double[][] R7840 = new double[][] {
            new double[] {0.063, 0.1, 0.003, 2}                          };

        // Row 6 -------------------------------   Solartron 7810
        private double[][] R7810 = new double[][] {
            new double[] {0.2, 0.001, 0, 2}                           };

        // Row 7 -------------------------------   Solartron 7811
        private double[][] R7811 = new double[][] {
            new double[] {0.2, 0.004, 0, 2}                              };


        /// <summary>
        /// Every model table row shares one layout. Column 0 is an accuracy in percent of density
        /// (Fun_DT_Unc computes inuse[0] / 100 * dens). Column 1 is multiplied by the temperature
        /// difference, and column 2 by the pressure difference in kPa. Column 3 is the divisor for
        /// the accuracy, temperature and pressure terms. The optional column 4 is an absolute
        /// accuracy in density units, which AlterRow turns into column 0. Rows here have five
        /// columns because AlterRow reads column 4 for this model.
        /// </summary>
        private double[][] RCMF2400S = new double[][]   {
            new double[] {0.0625, 0.015, 0, 2, 0.5},     // Row 0 -------------------------------   Micromotion CMF 2400 S     CMF010
            new double[] {0.025, 0.015, 0.058, 2, 0.2},  // Row 1 -------------------------------   Micromotion CMF 2400 S     CMF025
            new double[] {0.025, 0.015, -0.029, 2, 0.2}, // Row 2 -------------------------------   Micromotion CMF 2400 S     CMF050
            new double[] {0.025, 0.015, -0.087, 2, 0.2}, // Row 3 -------------------------------   Micromotion CMF 2400 S     CMF100
            new double[] {0.025, 0.015, 0.0145, 2, 0.2}, // Row 4 -------------------------------   Micromotion CMF 2400 S     CMF200
            new double[] {0.025, 0.015, 0.0029, 2, 0.2}, // Row 5 -------------------------------   Micromotion CMF 2400 S     CMF300
            new double[] {0.025, 0.015, -0.145, 2, 0.2}, // Row 6 -------------------------------   Micromotion CMF 2400 S     CMF400
            new double[] {0.025, 0.015, -0.0406, 2, 0.2},// Row 7 -------------------------------   Micromotion CMF 2400 S     CMFHC2
            new double[] {0.025, 0.015, -0.0363, 2, 0.2},// Row 8 -------------------------------   Micromotion CMF 2400 S     CMFHC3
            new double[] {0.025, 0.015, -0.0203, 2, 0.2},// Row 9 -------------------------------   Micromotion CMF 2400 S     CMFHC4
        };

        /// <summary>
        /// Rows have only four columns. For this model AlterRow replaces column 0 with 50 / dens
        /// and never reads column 4, so the 0.0625 entries do not reach the result.
        /// </summary>
        private double[][] RCMF2700MVD = new double[][]   {
            new double[] {0.0625, 0.015, 0, 2},     // Row 0 -------------------------------   Micromotion CMF 2700 MVD     CMF010
            new double[] {0.0625, 0.015, 0.058, 2},  // Row 1 -------------------------------   Micromotion CMF 2700 MVD     CMF025
            new double[] {0.0625, 0.015, -0.029, 2}, // Row 2 -------------------------------   Micromotion CMF 2700 MVD     CMF050
            new double[] {0.0625, 0.015, -0.087, 2}, // Row 3 -------------------------------   Micromotion CMF 2700 MVD     CMF100
            new double[] {0.0625, 0.015, 0.0145, 2}, // Row 4 -------------------------------   Micromotion CMF 2700 MVD     CMF200
            new double[] {0.0625, 0.015, 0.0029, 2}, // Row 5 -------------------------------   Micromotion CMF 2700 MVD     CMF300
            new double[] {0.0625, 0.015, -0.145, 2}, // Row 6 -------------------------------   Micromotion CMF 2700 MVD     CMF400
            new double[] {0.0625, 0.015, -0.0406, 2},// Row 7 -------------------------------   Micromotion CMF 2700 MVD     CMFHC2
            new double[] {0.0625, 0.015, -0.0363, 2},// Row 8 -------------------------------   Micromotion CMF 2700 MVD     CMFHC3
            new double[] {0.0625, 0.015, -0.0203, 2},// Row 9 -------------------------------   Micromotion CMF 2700 MVD     CMFHC4
        };

        /// <summary>
        /// For this model AlterRow sets column 0 to 100 * column 4 / dens and overwrites the table
        /// value. The D150T row therefore gives an accuracy term of exactly 2 density units at any
        /// density.
        /// </summary>
        private double[][] RDseriesExc = new double[][]   {
            new double[] {0.25, 0, 0, 2, 2},     // Row 0 -------------------------------   Micromotion Series D (excl. IFT9701)    D150T Tefzel
            new double[] {0.0625, 0, 0, 2, 0.5}, // Row 1 -------------------------------   Micromotion Series D (excl. IFT9701)    D300
            new double[] {0.125, 0, 0, 2, 1},    // Row 2 -------------------------------   Micromotion Series D (excl. IFT9701)    D300T Tefzel
            new double[] {0.0625, 0, 0, 2, 0.5}, // Row 3 -------------------------------   Micromotion Series D (excl. IFT9701)    D600
            new double[] {0.25, 0, 0, 2, 2},     // Row 4 -------------------------------   Micromotion Series D (excl. IFT9701)    DH100
            new double[] {0.25, 0, 0, 2, 2},     // Row 5 -------------------------------   Micromotion Series D (excl. IFT9701)    DH150
            new double[] {0.125, 0, 0, 2, 1},    // Row 6 -------------------------------   Micromotion Series D (excl. IFT9701)    DH300
            new double[] {0.125, 0, 0, 2, 1},    // Row 7 -------------------------------   Micromotion Series D (excl. IFT9701)    DT65
            new double[] {0.125, 0, 0, 2, 1},    // Row 8 -------------------------------   Micromotion Series D (excl. IFT9701)    DT100
            new double[] {0.125, 0, 0, 2, 1},    // Row 9 -------------------------------   Micromotion Series D (excl. IFT9701)    DT150
        };

        /// <summary>
        /// Every row is identical, and AlterRow replaces column 0 with 200 / dens, so the chosen
        /// range does not change the result. The accuracy term is 200 / dens / 100 * dens = 2
        /// density units.
        /// </summary>
        private double[][] RDseries = new double[][]   {
            new double[] {0.25, 0, 0, 2},     // Row 0 -------------------------------   Micromotion Series D     D150T Tefzel
            new double[] {0.25, 0, 0, 2}, // Row 1 -------------------------------   Micromotion Series D     D300
            new double[] {0.25, 0, 0, 2},    // Row 2 -------------------------------   Micromotion Series D     D300T Tefzel
            new double[] {0.25, 0, 0, 2}, // Row 3 -------------------------------   Micromotion Series D     D600
            new double[] {0.25, 0, 0, 2},     // Row 4 -------------------------------   Micromotion Series D     DH100
            new double[] {0.25, 0, 0, 2},     // Row 5 -------------------------------   Micromotion Series D     DH150
            new double[] {0.25, 0, 0, 2},    // Row 6 -------------------------------   Micromotion Series D     DH300
            new double[] {0.25, 0, 0, 2},    // Row 7 -------------------------------   Micromotion Series D     DT65
            new double[] {0.25, 0, 0, 2},    // Row 8 -------------------------------   Micromotion Series D     DT100
            new double[] {0.25, 0, 0, 2},    // Row 9 -------------------------------   Micromotion Series D     DT150
        };

        /// <summary>
        /// The two rows match the CDM100P and CDM100M range options by position. With the CDM100M
        /// row at a density of 800, AlterRow sets column 0 to 100 × 0.2 / 800 = 0.025, and
        /// Fun_DT_Unc turns that back into 0.025 / 100 × 800 = 0.2.
        /// </summary>
        private double[][] RCDM100 = new double[][]   
        {
            new double[] {0.0125, 0.005, 0.003, 2, 0.1},      // Row 0 -------------------------------   Micromotion CDM 100    CDM100P
            new double[] {0.025, 0.015, 0.006, 2, 0.2}        // Row 1 -------------------------------   Micromotion CDM 100    CDM100M
        };

        /// <summary>
        /// AlterRow replaces column 0 with 10 / dens, which gives a fixed accuracy term of 0.1
        /// density units.
        /// </summary>
        private double[][] RFD910 = new double[][] {
            new double[] {0.013, 0.005, 0.003, 2}                         };

        /// <summary>
        /// For this model AlterRow sets column 0 to Math.Max(0.1, 0.2 / dens). At a density of 800
        /// the quotient is 0.00025, so 0.1 wins and the accuracy term is 0.1 / 100 × 800 = 0.8. The
        /// quotient only wins below a density of 2.
        /// </summary>
        private double[][] RFD900 = new double[][] {
            new double[] {0.1, 0.001, 0, 2}                         };

        /// <summary>
        /// Each row scales the base values by a factor. AlterRow uses only column 4, so row 0
        /// yields an accuracy term of 0.5 × 20 = 10 density units, row 1 yields 1, and row 2 yields
        /// 0.5.
        /// </summary>
        private double[][] RPromassF = new double[][]   {
            new double[] {0.0625 * 20, 0, 0, 2, 0.5 * 20},     // Row 0 -------------------------------   EH Promass F  ( For 20 - 250g / cc)
            new double[] {0.0625 * 2, 0, 0, 2, 0.5 * 2},   // Row 1 -------------------------------   EH Promass F  ( For 1.4 - 20g / cc)
            new double[] {0.0625, 0, 0, 2, 0.5}        // Row 2 -------------------------------   EH Promass F  ( For 0 - 5g/cc)
        };

        /// <summary>
        /// Same scheme with a base of 1 in column 4: accuracy terms of 20, 2 and 1 density units
        /// for rows 0, 1 and 2.
        /// </summary>
        private double[][] RPromassMEAH = new double[][]   {
            new double[] {0.125 * 20, 0, 0, 2, 1 * 20},     // Row 0 -------------------------------   EH Promass M/E/A/H  ( For 20 - 250g / cc)
            new double[] {0.125 * 2, 0, 0, 2, 1 * 2},   // Row 1 -------------------------------   EH Promass M/E/A/H  ( For 1.4 - 20g / cc)
            new double[] {0.125, 0, 0, 2, 1}        // Row 2 -------------------------------   EH Promass M/E/A/H  ( For 0 - 5g/cc)
        };

        /// <summary>
        /// Row 1 applies a factor of 8 to the 0.5 base, giving an accuracy term of 4 density units;
        /// rows 0 and 2 give 20 and 2.
        /// </summary>
        private double[][] RPromassI = new double[][]   {
            new double[] {0.125 * 20, 0, 0, 2, 1 * 20},     // Row 0 -------------------------------   EH Promass I  ( For 20 - 250g / cc)
            new double[] {0.0625 * 8, 0, 0, 2, 0.5 * 8},   // Row 1 -------------------------------   EH Promass I  ( For 1.4 - 20g / cc)
            new double[] {0.125 * 2, 0, 0, 2, 1 * 2}        // Row 2 -------------------------------   EH Promass I  ( For 0 - 5g/cc)
        };

        /// <summary>
        /// Column 4 gives accuracy terms of 10, 2 and 0.5 density units for rows 0, 1 and 2.
        /// </summary>
        private double[][] RPromassS = new double[][]   {
            new double[] {0.0625 * 20, 0, 0, 2, 0.5 * 20},     // Row 0 -------------------------------   EH Promass S  ( For 20 - 250g / cc)
            new double[] {0.125 * 2, 0, 0, 2, 1 * 2},   // Row 1 -------------------------------   EH Promass S  ( For 1.4 - 20g / cc)
            new double[] {0.0625, 0, 0, 2, 0.5}        // Row 2 -------------------------------   EH Promass S  ( For 0 - 5g/cc)
        };

        /// <summary>
        /// AlterRow replaces column 0 with 10 / dens, which gives a fixed accuracy term of 0.1
        /// density units.
        /// </summary>
        private double[][] RD625 = new double[][] {
            new double[] {0.013, 0.005, 0.003, 2}                         };

        /// <summary>
        /// A single four-column row. AlterRow replaces column 0 with 200 / dens, which gives a
        /// fixed accuracy term of 2 density units.
        /// </summary>
        private double[][] ROptimass2000 = new double[][] {
            new double[] {0.25, 0, 0, 2}                         };

        /// <summary>
        /// The Standard and Onsite rows give accuracy terms of 1 and 0.2 density units through
        /// column 4.
        /// </summary>
        private double[][] ROptimass6000 = new double[][]   {
            new double[] {0.125, 0.015, 0, 2, 1},     // Row 0 -------------------------------   Krohne Optimass 6000    Standard
            new double[] {0.025, 0.015, 0, 2, 0.2}        // Row 1 -------------------------------   Krohne Optimass 6000   Onsite
        };

        /// <summary>
        /// Accuracy terms of 2 and 0.5 density units for Standard and Onsite, read from column 4.
        /// </summary>
        private double[][] ROptimass7000 = new double[][]   {
            new double[] {0.25, 0, 0, 2, 2},     // Row 0 -------------------------------   Krohne Optimass 7000    Standard
            new double[] {0.063, 0, 0, 2, 0.5}        // Row 1 -------------------------------   Krohne Optimass 7000    Onsite
        };
        #endregion
        
        // Constructor
        public B012() : base()
        {
            // Taken from the runtime type name, so a subclass would report its own name rather
            // than B012.
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            // A CultureInfo created with useUserOverride set to false ignores customised regional
            // settings on the machine, so the parse does not depend on them.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            
            // Give the options page a name
            OptionsTitle = "Transmitter";

            // Registers both table builders with the base class as delegates.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            
            // Builds both tables once at construction. This runs CalculateOutputs, which reads
            // inputs and option selections by name, so those must already exist when the
            // constructor body runs.
            UpdateInputTable();
            UpdateOutputTable();
        }

        // Define the calculation options
        protected override void InitOptionGroups()
        {
            // Add the three level options - Manufacturer, Model and the range
            // Manufacturer
            ManufacturerOptions = AddOptionGroup(OptionGroupType.Radio, "Manufacturer", true);

            // Each option is kept in a field because AlterRow, GetDataTable and InitActivations
            // test or wire these objects directly rather than looking them up by key.
            SolartronOption = ManufacturerOptions.AddOption("Solartron", true, true);
            MicromotionOption = ManufacturerOptions.AddOption("Micromotion", false, true);
            SarasotaOption = ManufacturerOptions.AddOption("Sarasota", false, true);
            EndressHauserOption = ManufacturerOptions.AddOption("EH", false, true, "Endress + Hauser");
            DensiTrakOption = ManufacturerOptions.AddOption("DensiTrak", false, true);
            KrohneOption = ManufacturerOptions.AddOption("Krohne", false, true);
            UnspecifiedOption = ManufacturerOptions.AddOption("Unspecified", false, true);

            // Solartron
            SolartronModels = AddOptionGroup(OptionGroupType.Radio, "SolartronModels", "Model", false);
            // AddDataOption attaches the model's coefficient table to the option. GetDataTable
            // later reads it back through AttachedData and casts it to double[][], so every data
            // option here must be given a double[][].
            Solartron_7835 = SolartronModels.AddDataOption("7835", true, true, R7835);
            Solartron_7845 = SolartronModels.AddDataOption("7845", false, true, R7845);
            Solartron_7812 = SolartronModels.AddDataOption("7812", false, true, R7812);
            // The key 78267828 with display text 7826/7828 is one option covering both models,
            // which share the R78267828 table.
            Solartron_78267828 = SolartronModels.AddDataOption("78267828", "7826/7828", false, true, R78267828);
            Solartron_7830 = SolartronModels.AddDataOption("7830", false, true, R7830);
            Solartron_7840 = SolartronModels.AddDataOption("7840", false, true, R7840);
            Solartron_7810 = SolartronModels.AddDataOption("7810", false, true, R7810);
            Solartron_7811 = SolartronModels.AddDataOption("7811", false, true, R7811);

            // Micromotion
            MicromotionModels = AddOptionGroup(OptionGroupType.Radio, "MicromotionModels", "Model", false);
            Micromotion_CMF2400 = MicromotionModels.AddDataOption("CMF2400S", "CMF 2400S", true, true, RCMF2400S);
            Micromotion_CMF2700 = MicromotionModels.AddDataOption("CMF2700MVD", "CMF 2700MVD", false, true, RCMF2700MVD);
            Micromotion_DSeriesExc = MicromotionModels.AddDataOption("DSexIFT9701", "D Series (exc IFT9701)", false, true, RDseriesExc);
            Micromotion_DSeries = MicromotionModels.AddDataOption("DSIFT9701", false, true, RDseries);
            Micromotion_CDM100 = MicromotionModels.AddDataOption("CDM100", false, true, RCDM100);

            // Sarasota
            SarasotaModels = AddOptionGroup(OptionGroupType.Radio, "SarasotaModels", "Model", false);
            Sarasota_FD910 = SarasotaModels.AddDataOption("FD910", "FD910/950/960", true, true, RFD910);
            Sarasota_FD900 = SarasotaModels.AddDataOption("FDIDPD", "FD/ID/PD 900", false, true, RFD900);

            // Endress + Hauser
            EndressHauserModels = AddOptionGroup(OptionGroupType.Radio, "EHModels", "Model", false);
            EndressHauser_PromassF = EndressHauserModels.AddDataOption("F", "Promass F", true, true, RPromassF);
            EndressHauser_PromassMEAH = EndressHauserModels.AddDataOption("MEAH", "Promass M/E/A/H", false, true, RPromassMEAH);
            EndressHauser_PromassI = EndressHauserModels.AddDataOption("I", "Promass I", false, true, RPromassI);
            EndressHauser_PromassS = EndressHauserModels.AddDataOption("S", "Promass S", false, true, RPromassS);

            // DensiTrak
            DensiTrakModels = AddOptionGroup(OptionGroupType.Radio, "DensiTrakModels", "Model", false);
            DensiTrak_D625 = DensiTrakModels.AddDataOption("D625", true, true, RD625);

            // Krohne
            KrohneModels = AddOptionGroup(OptionGroupType.Radio, "KrohneModels", "Model", false);
            Krohne_Optimass2000 = KrohneModels.AddDataOption("2000", "Optimass 2000", true, true, ROptimass2000);
            Krohne_Optimass6000 = KrohneModels.AddDataOption("6000", "Optimass 6000", false, true, ROptimass6000);
            Krohne_Optimass7000 = KrohneModels.AddDataOption("7000", "Optimass 7000", false, true, ROptimass7000);

            // Solartron ranges
            Solartron_7835Ranges = AddOptionGroup(OptionGroupType.Radio, "7835_Ranges", "Range", false);
            // A single-option range group makes GetRangeIndex return 0, so a single-row table is
            // always read at row 0.
            Solartron_7835Ranges.AddOption("0", true, true, "N/A");

            Solartron_7845Ranges = AddOptionGroup(OptionGroupType.Radio, "7845_Ranges", "Range", false);
            Solartron_7845Ranges.AddOption("0", true, true, "N/A");

            Solartron_7812Ranges = AddOptionGroup(OptionGroupType.Radio, "7812_Ranges", "Range", false);
            Solartron_7812Ranges.AddOption("0", true, true, "N/A");

            Solartron_78267828Ranges = AddOptionGroup(OptionGroupType.Radio, "78267828_Ranges", "Range", false);
            Solartron_78267828Ranges.AddOption("0", true, true, "N/A");

            Solartron_7830Ranges = AddOptionGroup(OptionGroupType.Radio, "7830_Ranges", "Range", false);
            Solartron_7830Ranges.AddOption("0", true, true, "N/A");

            Solartron_7840Ranges = AddOptionGroup(OptionGroupType.Radio, "7840_Ranges", "Range", false);
            Solartron_7840Ranges.AddOption("0", true, true, "N/A");

            Solartron_7810Ranges = AddOptionGroup(OptionGroupType.Radio, "7810_Ranges", "Range", false);
            Solartron_7810Ranges.AddOption("0", true, true, "N/A");

            Solartron_7811Ranges = AddOptionGroup(OptionGroupType.Radio, "7811_Ranges", "Range", false);
            Solartron_7811Ranges.AddOption("0", true, true, "N/A");

            // Micromotion ranges
            Micromotion_CMF2400Ranges = AddOptionGroup(OptionGroupType.Radio, "CMF2400_Ranges", "Range", false);
            // Added in the same order as the rows of RCMF2400S. Reordering these options would
            // silently select a different row.
            Micromotion_CMF2400Ranges.AddOption("CMF010", true, true);
            Micromotion_CMF2400Ranges.AddOption("CMF025", false, true);
            Micromotion_CMF2400Ranges.AddOption("CMF050", false, true);
            Micromotion_CMF2400Ranges.AddOption("CMF100", false, true);
            Micromotion_CMF2400Ranges.AddOption("CMF200", false, true);
            Micromotion_CMF2400Ranges.AddOption("CMF300", false, true);
            Micromotion_CMF2400Ranges.AddOption("CMF400", false, true);
            Micromotion_CMF2400Ranges.AddOption("CMFHC2", false, true);
            Micromotion_CMF2400Ranges.AddOption("CMFHC3", false, true);
            Micromotion_CMF2400Ranges.AddOption("CMFHC4", false, true);

            Micromotion_CMF2700Ranges = AddOptionGroup(OptionGroupType.Radio, "CMF2700_Ranges", "Range", false);
            // Same order as the rows of RCMF2700MVD.
            Micromotion_CMF2700Ranges.AddOption("CMF010", true, true);
            Micromotion_CMF2700Ranges.AddOption("CMF025", false, true);
            Micromotion_CMF2700Ranges.AddOption("CMF050", false, true);
            Micromotion_CMF2700Ranges.AddOption("CMF100", false, true);
            Micromotion_CMF2700Ranges.AddOption("CMF200", false, true);
            Micromotion_CMF2700Ranges.AddOption("CMF300", false, true);
            Micromotion_CMF2700Ranges.AddOption("CMF400", false, true);
            Micromotion_CMF2700Ranges.AddOption("CMFHC2", false, true);
            Micromotion_CMF2700Ranges.AddOption("CMFHC3", false, true);
            Micromotion_CMF2700Ranges.AddOption("CMFHC4", false, true);

            Micromotion_DSeriesExcRanges = AddOptionGroup(OptionGroupType.Radio, "DSeriesExc_Ranges", "Range", false);
            // The key D150T carries the display text D150 Tefzel. The order matches the rows of
            // RDseriesExc.
            Micromotion_DSeriesExcRanges.AddOption("D150T", true, true, "D150 Tefzel");
            Micromotion_DSeriesExcRanges.AddOption("D300", false, true);
            Micromotion_DSeriesExcRanges.AddOption("D300T", false, true, "D300 Tefzel");
            Micromotion_DSeriesExcRanges.AddOption("D600", false, true);
            Micromotion_DSeriesExcRanges.AddOption("DH100", false, true);
            Micromotion_DSeriesExcRanges.AddOption("DH150", false, true);
            Micromotion_DSeriesExcRanges.AddOption("DH300", false, true);
            Micromotion_DSeriesExcRanges.AddOption("DT65", false, true);
            Micromotion_DSeriesExcRanges.AddOption("DT100", false, true);
            Micromotion_DSeriesExcRanges.AddOption("DT150", false, true);

            Micromotion_DSeriesRanges = AddOptionGroup(OptionGroupType.Radio, "DSeries_Ranges", "Range", false);
            // Same order as the rows of RDseries.
            Micromotion_DSeriesRanges.AddOption("D150T", true, true, "D150 Tefzel");
            Micromotion_DSeriesRanges.AddOption("D300", false, true);
            Micromotion_DSeriesRanges.AddOption("D300T", false, true, "D300 Tefzel");
            Micromotion_DSeriesRanges.AddOption("D600", false, true);
            Micromotion_DSeriesRanges.AddOption("DH100", false, true);
            Micromotion_DSeriesRanges.AddOption("DH150", false, true);
            Micromotion_DSeriesRanges.AddOption("DH300", false, true);
            Micromotion_DSeriesRanges.AddOption("DT65", false, true);
            Micromotion_DSeriesRanges.AddOption("DT100", false, true);
            Micromotion_DSeriesRanges.AddOption("DT150", false, true);

            Micromotion_CDM100Ranges = AddOptionGroup(OptionGroupType.Radio, "CDM100_Ranges", "Range", false);
            // CDM100P selects row 0 and CDM100M selects row 1 of RCDM100.
            Micromotion_CDM100Ranges.AddOption("CDM100P", true, true);
            Micromotion_CDM100Ranges.AddOption("CDM100M", false, true);

            // Sarasota ranges
            Sarasota_FD910Ranges = AddOptionGroup(OptionGroupType.Radio, "FD910_Ranges", "Range", false);
            Sarasota_FD910Ranges.AddOption("0", true, true, "N/A");

            Sarasota_FD900Ranges = AddOptionGroup(OptionGroupType.Radio, "FD900_Ranges", "Range", false);
            Sarasota_FD900Ranges.AddOption("0", true, true, "N/A");

            // E+H ranges
            EndressHauser_PromassFRanges = AddOptionGroup(OptionGroupType.Radio, "PromassF_Ranges", "Range", false);
            // Standard, Dens and Field select rows 0, 1 and 2 of the matching Promass table by
            // position; the other three Promass groups below follow the same order.
            EndressHauser_PromassFRanges.AddOption("Standard", true, true);
            EndressHauser_PromassFRanges.AddOption("Dens", false, true, "Dens cal option");
            EndressHauser_PromassFRanges.AddOption("Field", false, true, "Field dens cal");

            EndressHauser_PromassMEAHRanges = AddOptionGroup(OptionGroupType.Radio, "PromassMEAH_Ranges", "Range", false);
            EndressHauser_PromassMEAHRanges.AddOption("Standard", true, true);
            EndressHauser_PromassMEAHRanges.AddOption("Dens", false, true, "Dens cal option");
            EndressHauser_PromassMEAHRanges.AddOption("Field", false, true, "Field dens cal");

            EndressHauser_PromassIRanges = AddOptionGroup(OptionGroupType.Radio, "PromassI_Ranges", "Range", false);
            EndressHauser_PromassIRanges.AddOption("Standard", true, true);
            EndressHauser_PromassIRanges.AddOption("Dens", false, true, "Dens cal option");
            EndressHauser_PromassIRanges.AddOption("Field", false, true, "Field dens cal");

            EndressHauser_PromassSRanges = AddOptionGroup(OptionGroupType.Radio, "PromassS_Ranges", "Range", false);
            EndressHauser_PromassSRanges.AddOption("Standard", true, true);
            EndressHauser_PromassSRanges.AddOption("Dens", false, true, "Dens cal option");
            EndressHauser_PromassSRanges.AddOption("Field", false, true, "Field dens cal");

            // DensiTrak ranges
            DensiTrak_D625Ranges = AddOptionGroup(OptionGroupType.Radio, "D625_Ranges", "Range", false);
            DensiTrak_D625Ranges.AddOption("0", true, true, "N/A");

            // Krohne ranges
            Krohne_Optimass2000Ranges = AddOptionGroup(OptionGroupType.Radio, "Optimass2000_Ranges", "Range", false);
            // The single N/A option yields index 0 into the one-row ROptimass2000.
            Krohne_Optimass2000Ranges.AddOption("0", true, true, "N/A");

            Krohne_Optimass6000Ranges = AddOptionGroup(OptionGroupType.Radio, "Optimass6000_Ranges", "Range", false);
            // Standard selects row 0 and Onsite selects row 1 of ROptimass6000; the Optimass 7000
            // group below maps the same way onto ROptimass7000.
            Krohne_Optimass6000Ranges.AddOption("Standard", true, true);
            Krohne_Optimass6000Ranges.AddOption("Onsite", false, true, "On-site cal");

            Krohne_Optimass7000Ranges = AddOptionGroup(OptionGroupType.Radio, "Optimass7000_Ranges", "Range", false);
            Krohne_Optimass7000Ranges.AddOption("Standard", true, true);
            Krohne_Optimass7000Ranges.AddOption("Onsite", false, true, "On-site cal");
        }

        /// <summary>
        /// CalculateOutputs and GetRowFromTable read these inputs by key, so renaming a key here
        /// requires changing the matching GetInput call as well.
        /// </summary>
        protected override void InitInputs()
        {
            // The user inputs
            AddInput("Inputs", "Dens", "Density value", 800, true, new UTDensity(), DensityUnits.Kgperm3).Description = "The density at which the uncertainty is estimated";
            AddInput("Inputs", "Ucalref", "Reference uncertainty", 0.01, true, new UTFactor(), FactorUnits.PerCent).Description = "The reference uncertainty in the calibration of the density transducer";
            AddInput("Inputs", "Ucaltol", "Calibration tolerance", 0.02, true, new UTFactor(), FactorUnits.PerCent).Description = "The tolerance/acceptance limit for the temperature element calibration";
            // Registered through the overload without a separate display name; CalculateOutputs
            // reads it by the key Drift.
            AddInput("Inputs", "Drift", 0.02, true, new UTFactor(), FactorUnits.PerCent).Description = "The interval between density transducer calibrations (based on calibrations not the manufacturer's specification)";
            AddInput("Inputs", "TempDiff", "Temperature difference", 50, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius).Description = "Difference in process temperature between transmitter calibration and operation";
            // CalculateOutputs converts only this input explicitly, to kPa, so the pressure
            // coefficient in column 2 of every table row applies per kPa.
            AddInput("Inputs", "PressDiff", "Pressure difference", 20, true, new UTPressureU(), PressureUUnits.kPa).Description = "Difference in process pressure between transmitter calibration and operation.  For Coriolis meters this can be corrected out";
            AddInput("Inputs", "Inst", "Installation effect", 0.02, true, new UTFactor(), FactorUnits.PerCent).Description = "The additional uncertainty due to installation effects (vibration, insulation levels, etc)";
            AddInput("Inputs", "Usig", "Signal conversion", 0.01, true, new UTFactor(), FactorUnits.PerCent).Description = "Frequency signal conversion";

            // Inputs set by the transmitter chosen
            AddInput("Transmitter", "Acc", "Accuracy", 0.025, false, new UTFactor(), FactorUnits.PerCent);
            // Acc, T_eff and P_eff are only read by GetRowFromTable when Unspecified is chosen,
            // and InitActivations ties them to that option. Acc is read in percent so that it
            // matches the meaning of column 0.
            AddInput("Transmitter", "T_eff", "Temperature effect", 0.005, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Transmitter", "P_eff", "Pressure effect", 0.005, false, new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// No constants are registered. The divisors shown in the input table come from the arrays
        /// Fun_DT_Unc returns.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// No intermediates are registered. The eight component uncertainties are returned by
        /// Fun_DT_Unc and read by position in UpdateInputTable.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Each output lambda calls CalculateOutputs afresh and picks one element of the first
        /// array it returns, which is the result of CommonFunctions.Fun_Comb_Unc. Reading all four
        /// outputs therefore reruns the whole calculation each time.
        /// </summary>
        protected override void InitOutputs()
        {
            // Define the output
            AddOutput("Outputs", "Dens", () => (double)GetInput("Dens").InputUnit, false, new UTDensity(), DensityUnits.Kgperm3);
            // Elements 2, 0 and 1 are chosen for the standard absolute, expanded absolute and
            // expanded relative outputs. These indices must stay in step with the order of the
            // array Fun_Comb_Unc returns.
            AddOutput("Outputs", "StdAbsUnc", "Standard absolute uncertainty", () => CalculateOutputs()[0][2], false, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "ExpAbsUnc", "Density", () => CalculateOutputs()[0][0], false, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "ExpRelUnc", "Density", () => CalculateOutputs()[0][1], false, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Builds the chain from manufacturer to model group to range group. GetDataTable reads the
        /// selected model and GetRangeIndex reads the active range group, and the resulting row
        /// only makes sense when both belong to the same model.
        /// </summary>
        protected override void InitActivations()
        {
            // After the three level options are set the user can pick between the various models
            SolartronOption.Activates(SolartronModels);
            Solartron_7835.Activates(Solartron_7835Ranges);
            Solartron_7845.Activates(Solartron_7845Ranges);
            Solartron_7812.Activates(Solartron_7812Ranges);
            Solartron_78267828.Activates(Solartron_78267828Ranges);
            Solartron_7830.Activates(Solartron_7830Ranges);
            Solartron_7840.Activates(Solartron_7840Ranges);
            Solartron_7810.Activates(Solartron_7810Ranges);
            Solartron_7811.Activates(Solartron_7811Ranges);

            MicromotionOption.Activates(MicromotionModels);
            Micromotion_CMF2400.Activates(Micromotion_CMF2400Ranges);
            Micromotion_CMF2700.Activates(Micromotion_CMF2700Ranges);
            Micromotion_DSeriesExc.Activates(Micromotion_DSeriesExcRanges);
            Micromotion_DSeries.Activates(Micromotion_DSeriesRanges);
            Micromotion_CDM100.Activates(Micromotion_CDM100Ranges);

            SarasotaOption.Activates(SarasotaModels);
            Sarasota_FD910.Activates(Sarasota_FD910Ranges);
            Sarasota_FD900.Activates(Sarasota_FD900Ranges);

            EndressHauserOption.Activates(EndressHauserModels);
            EndressHauser_PromassF.Activates(EndressHauser_PromassFRanges);
            EndressHauser_PromassMEAH.Activates(EndressHauser_PromassMEAHRanges);
            EndressHauser_PromassI.Activates(EndressHauser_PromassIRanges);
            EndressHauser_PromassS.Activates(EndressHauser_PromassSRanges);

            DensiTrakOption.Activates(DensiTrakModels);
            DensiTrak_D625.Activates(DensiTrak_D625Ranges);

            KrohneOption.Activates(KrohneModels);
            Krohne_Optimass2000.Activates(Krohne_Optimass2000Ranges);
            Krohne_Optimass6000.Activates(Krohne_Optimass6000Ranges);
            Krohne_Optimass7000.Activates(Krohne_Optimass7000Ranges);

            // If unspecified is chosen then the user can choose the parameters
            UnspecifiedOption.Activates(GetInput("Acc"));
            // These inputs are tied to Unspecified because GetRowFromTable reads them only in that
            // case.
            UnspecifiedOption.Activates(GetInput("T_eff"));
            UnspecifiedOption.Activates(GetInput("P_eff"));
        }

        // Calculate the outputs
        private double[][] CalculateOutputs()
        {
            // The row is built first: the transmitter's accuracy, coefficients and divisor,
            // already adjusted for the current density, or an all-zero row if none could be found.
            double[] inuse = AlteredRow();

            // These explicit conversions take each input's value as InputUnit holds it; only the
            // pressure difference is converted to a named unit.
            double dens = (double)GetInput("Dens").InputUnit;
            double Ucalref = (double)GetInput("Ucalref").InputUnit;
            double Ucaltol = (double)GetInput("Ucaltol").InputUnit;
            double drift = (double)GetInput("Drift").InputUnit;
            double deltaT = (double)GetInput("TempDiff").InputUnit;
            double deltaP = GetInput("PressDiff").InputUnit[PressureUUnits.kPa];
            double Uinst = (double)GetInput("Inst").InputUnit;
            double Usig = (double)GetInput("Usig").InputUnit;

            // Returns four arrays: the combined result, the eight component uncertainties, their
            // divisors and their sensitivities.
            return Fun_DT_Unc(dens, deltaT, deltaP, Ucalref, Ucaltol, Uinst, Usig, drift, inuse);
        }

        // In some cases the user can change a row in the table
        private double[] AlteredRow()
        {
            // GetRowFromTable returns a cloned row, or a fresh array for Unspecified, so AlterRow
            // can edit it in place without touching the model tables.
            double[] outRow = GetRowFromTable();
            double[] editedRow = null;
            if (outRow != null)
            {
                editedRow = AlterRow(outRow);
            }
            
            // Falls back to a five-column row of zeros when there is no model table, no active
            // range group, or an index outside the table.
            if (outRow == null || editedRow == null)
            {
                return new double[] { 0, 0, 0, 0, 0 };
            }

            return editedRow;
        }

        // Edit the row for the manufacturer and model
        private double[] AlterRow(double[] inuse)
        {
            // Only column 0 is rewritten, and always so that Fun_DT_Unc's inuse[0] / 100 * dens
            // comes out as a fixed absolute amount. For example, the 7835 at a density of 800
            // gives 15 / 800 = 0.01875 percent, which becomes 0.15 density units.
            if (inuse != null)
            {
                // The density is read again here rather than passed in. These are double
                // divisions, so a density of zero yields infinity rather than an exception.
                double dens = (double)GetInput("Dens").InputUnit;
                // Manufacturers are tested in a fixed order. Unspecified has no branch, so its
                // four-column row passes through unchanged.
                if (SolartronOption.BoolValue)
                {
                    if (Solartron_7835.BoolValue)
                    {
                        inuse[0] = 15 / dens;
                    }
                    else if (Solartron_7845.BoolValue)
                    {
                        inuse[0] = 35 / dens;
                    }
                    else if (Solartron_78267828.BoolValue)
                    {
                        inuse[0] = 100 / dens;
                    }
                    else if (Solartron_7830.BoolValue)
                    {
                        inuse[0] = 20 / dens;
                    }
                    else if (Solartron_7840.BoolValue)
                    {
                        inuse[0] = 50 / dens;
                    }
                }
                else if (MicromotionOption.BoolValue)
                {
                    // These models carry a fifth column with an absolute accuracy. The expression
                    // 100 * inuse[4] / dens cancels against Fun_DT_Unc's / 100 * dens, so the
                    // accuracy term equals column 4. A four-column row for one of these models
                    // would throw IndexOutOfRangeException.
                    if (Micromotion_CMF2400.BoolValue || Micromotion_DSeriesExc.BoolValue || Micromotion_CDM100.BoolValue)
                    {
                        inuse[0] = 100 * inuse[4] / dens;
                    }
                    else if (Micromotion_CMF2700.BoolValue)
                    {
                        inuse[0] = 50 / dens;
                    }
                    else if (Micromotion_DSeries.BoolValue)
                    {
                        inuse[0] = 200 / dens;
                    }
                }
                else if (SarasotaOption.BoolValue)
                {
                    if (Sarasota_FD910.BoolValue)
                    {
                        inuse[0] = 10 / dens;
                    }
                    else if (Sarasota_FD900.BoolValue)
                    {
                        inuse[0] = Math.Max(0.1,0.2 / dens);
                    }
                }
                else if (EndressHauserOption.BoolValue)
                {
                    // All four Promass models read column 4, so the selected range row directly
                    // sets the absolute accuracy term.
                    if (EndressHauser_PromassF.BoolValue ||
                        EndressHauser_PromassMEAH.BoolValue ||
                        EndressHauser_PromassI.BoolValue ||
                        EndressHauser_PromassS.BoolValue)
                    {
                        inuse[0] = 100 * inuse[4] / dens;
                    }
                }
                else if (DensiTrakOption.BoolValue)
                {
                    if (DensiTrak_D625.BoolValue)
                    {
                        inuse[0] = 10 / dens;
                    }
                }
                else if (KrohneOption.BoolValue)
                {
                    // Optimass 2000 has no column 4 and gets a fixed 200 / dens, while the 6000
                    // and 7000 read column 4 from their selected row.
                    if (Krohne_Optimass2000.BoolValue)
                    {
                        inuse[0] = 200 / dens;
                    }
                    else if (Krohne_Optimass6000.BoolValue ||
                             Krohne_Optimass7000.BoolValue)
                    {
                        inuse[0] = 100 * inuse[4] / dens;
                    }
                }
            }

            // Returns the same array it was given, edited in place; a null argument comes back as
            // null.
            return inuse;
        }

        // Get the row from the data table depending on the transmitter
        private double[] GetRowFromTable()
        {
            // Unspecified is handled first because GetDataTable returns null for it.
            if (UnspecifiedOption.BoolValue)
            {
                // Builds a four-column row from the user's transmitter inputs with a fixed divisor
                // of 2. With the defaults, Acc gives 0.025 percent, which at a density of 800
                // becomes an accuracy term of 0.2.
                return new double[4] { GetInput("Acc").InputUnit[FactorUnits.PerCent], (double)GetInput("T_eff").InputUnit, (double)GetInput("P_eff").InputUnit, 2 };
            }

            double[][] rowValues = GetDataTable();
            if (rowValues != null)
            {
                // The model table comes from the selected model and the row index from the active
                // range group. An index of -1 or past the end of the table gives null.
                int rangeIndex = GetRangeIndex();
                if (rangeIndex >= 0 && rangeIndex < rowValues.Length)
                {
                    // Clone copies the row's doubles into a new array, so AlterRow's writes to
                    // column 0 leave the declared table as it is.
                    return (double[])rowValues[rangeIndex].Clone();
                }
            }

            return null;
        }

        // Get the index for the selected option in the active range group
        private int GetRangeIndex()
        {
            // Collects every option group whose Name is Range. Only the first active one, in
            // OptionGroups order, is used.
            List<IOptionGroup> ranges = OptionGroups.Where(x => x.Name == "Range").ToList();
            if (ranges != null)
            {
                foreach (var item in ranges)
                {
                    var range = (OptionGroup)item;
                    if (range.IsActive)
                    {
                        // Returns the position of the first option in that group whose BoolValue
                        // is true; this position is the row index into the model table.
                        return range.Options.IndexOf(range.Options.Where(x => x.BoolValue).FirstOrDefault());
                    }
                }
            }
            // Reached when no range group is active, which makes GetRowFromTable return null.
            return -1;
        }

        // Get the data table depending on the transmitter selected
        private double[][] GetDataTable()
        {
            // Only the first manufacturer whose BoolValue is true, in the order below, is used,
            // and within its model group only the first selected model.
            Option option;

            // Only one of the options below will be true
            if (SolartronOption.BoolValue)
            {
                option = (Option)SolartronModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (MicromotionOption.BoolValue)
            {
                option = (Option)MicromotionModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (SarasotaOption.BoolValue)
            {
                option = (Option)SarasotaModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (EndressHauserOption.BoolValue)
            {
                option = (Option)EndressHauserModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (DensiTrakOption.BoolValue)
            {
                option = (Option)DensiTrakModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (KrohneOption.BoolValue)
            {
                option = (Option)KrohneModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else
            {
                // Unspecified, or no manufacturer selected, ends here, and GetRowFromTable then
                // returns null unless Unspecified was caught earlier.
                option = null;
            }

            if (option != null)
            {
                // The cast assumes the attached data is a double[][], which every AddDataOption
                // call in InitOptionGroups passes.
                return (double[][])option.AttachedData;
            }

            return null;
        }

        // Update the Input Table
        private void UpdateInputTable()
        {
            // Builds the uncertainty budget. It writes one row per component in the order of
            // Fun_DT_Unc's xuu array, then a blank row, then a root-sum-square total.
            DataTable inputTable = CommonFunctions.CreateInputTableAndColumns();

            // The unit label always comes from the description of DensityUnits.Kgperm3, whatever
            // unit the density input is set to.
            string densityUnits = $" {EnumHelper.GetDescription(DensityUnits.Kgperm3)}";

            double[][] outputs = CalculateOutputs();
            // outputs[1] holds the component uncertainties and outputs[2] their divisors. The
            // sensitivities in outputs[3] are all 1, which is why column 6 of each row is written
            // as 1.
            double[] intermediates = outputs[1];
            double[] constants = outputs[2];

            // x accumulates the square of each standard uncertainty times its sensitivity of 1;
            // its square root goes into the last row.
            double x = 0;

            DataRow row = inputTable.NewRow();
            // Each component row holds the symbol, description, raw uncertainty with unit,
            // distribution, divisor, standard uncertainty (raw / divisor), sensitivity and
            // contribution. For the Solartron 7835 at a density of 800, the raw value is 0.15, the
            // divisor 2 and the standard value 0.075.
            row[0] = "U(ac)";
            row[1] = "Reference accuracy";
            row[2] = $"{Convert.ToString(intermediates[0])}{densityUnits}";
            // Labelled Normal because the divisor is the row's column 3 value; the rows labelled
            // Rectangular use the square root of 3.
            row[3] = "Normal";
            row[4] = constants[0];
            row[5] = $"{Convert.ToString(intermediates[0] / constants[0])}{densityUnits}";
            row[6] = 1;
            row[7] = intermediates[0] / constants[0];
            inputTable.Rows.Add(row);
            x += Math.Pow((intermediates[0] / constants[0] * 1.0), 2.0);


            // Drift is drift × dens divided by √3.
            row = inputTable.NewRow();
            row[0] = "U(d)";
            row[1] = "Drift";
            row[2] = $"{Convert.ToString(intermediates[1])}{densityUnits}";
            row[3] = "Rectangular";
            row[4] = constants[1];
            row[5] = $"{Convert.ToString(intermediates[1] / constants[1])}{densityUnits}";
            row[6] = 1;
            row[7] = intermediates[1] / constants[1];
            inputTable.Rows.Add(row);
            x += Math.Pow((intermediates[1] / constants[1] * 1.0), 2.0);


            // Temperature effect is the temperature difference × column 1. With the 7835 row and a
            // difference of 50, 50 × 0.005 = 0.25, which divided by 2 gives 0.125.
            row = inputTable.NewRow();
            row[0] = "U(temp)";
            row[1] = "Temperature effect";
            row[2] = $"{Convert.ToString(intermediates[2])}{densityUnits}";
            row[3] = "Normal";
            row[4] = constants[2];
            row[5] = $"{Convert.ToString(intermediates[2] / constants[2])}{densityUnits}";
            row[6] = 1;
            row[7] = intermediates[2] / constants[2];
            inputTable.Rows.Add(row);
            x += Math.Pow((intermediates[2] / constants[2] * 1.0), 2.0);

            // Pressure effect is the difference in kPa × column 2. With the 7835 row and 20 kPa,
            // 20 × 0.003 = 0.06, with a standard value of 0.03.
            row = inputTable.NewRow();
            row[0] = "U(press)";
            row[1] = "Pressure effect";
            row[2] = $"{Convert.ToString(intermediates[3])}{densityUnits}";
            row[3] = "Normal";
            row[4] = constants[3];
            row[5] = $"{Convert.ToString(intermediates[3] / constants[3])}{densityUnits}";
            row[6] = 1;
            row[7] = intermediates[3] / constants[3];
            inputTable.Rows.Add(row);
            x += Math.Pow((intermediates[3] / constants[3] * 1.0), 2.0);

            // The divisor here is the fixed 2.0 from Fun_DT_Unc, not the row's column 3.
            row = inputTable.NewRow();
            row[0] = "U(cal)";
            row[1] = "Transmitter calibration reference uncertainty";
            row[2] = $"{Convert.ToString(intermediates[4])}{densityUnits}";
            row[3] = "Normal";
            row[4] = constants[4];
            row[5] = $"{Convert.ToString(intermediates[4] / constants[4])}{densityUnits}";
            row[6] = 1;
            row[7] = intermediates[4] / constants[4];
            inputTable.Rows.Add(row);
            x += Math.Pow((intermediates[4] / constants[4] * 1.0), 2.0);

            // The tolerance, installation and signal rows all divide by √3.
            row = inputTable.NewRow();
            row[0] = "U(tol)";
            row[1] = "Transmitter calibration acceptability tolerance";
            row[2] = $"{Convert.ToString(intermediates[5])}{densityUnits}";
            row[3] = "Rectangular";
            row[4] = constants[5];
            row[5] = $"{Convert.ToString(intermediates[5] / constants[5])}{densityUnits}";
            row[6] = 1;
            row[7] = intermediates[5] / constants[5];
            inputTable.Rows.Add(row);
            x += Math.Pow((intermediates[5] / constants[5] * 1.0), 2.0);

            row = inputTable.NewRow();
            row[0] = "U(inst)";
            row[1] = "Installation effects";
            row[2] = $"{Convert.ToString(intermediates[6])}{densityUnits}";
            row[3] = "Rectangular";
            row[4] = constants[6];
            row[5] = $"{Convert.ToString(intermediates[6] / constants[6])}{densityUnits}";
            row[6] = 1;
            row[7] = intermediates[6] / constants[6];
            inputTable.Rows.Add(row);
            x += Math.Pow((intermediates[6] / constants[6] * 1.0), 2.0);

            row = inputTable.NewRow();
            row[0] = "U(freq)";
            row[1] = "Frequency signal conversion";
            row[2] = $"{Convert.ToString(intermediates[7])}{densityUnits}";
            row[3] = "Rectangular";
            row[4] = constants[7];
            row[5] = $"{Convert.ToString(intermediates[7] / constants[7])}{densityUnits}";
            row[6] = 1;
            row[7] = intermediates[7] / constants[7];
            inputTable.Rows.Add(row);
            x += Math.Pow((intermediates[7] / constants[7] * 1.0), 2.0);

            // Blank separator row before the total.
            row = inputTable.NewRow();
            inputTable.Rows.Add(row);

            row = inputTable.NewRow();
            // The total is the square root of x. The three rows derived from the transmitter in
            // the 7835 example alone give √(0.075² + 0.125² + 0.03²) ≈ 0.149, and the other rows
            // add to this.
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(x);
            inputTable.Rows.Add(row);
            
            // Replaces the whole list with a single table each time it runs.
            InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = inputTable } };
        }

        // Update the Output Table
        private void UpdateOutputTable()
        {
            // Every density value is shown in the unit the density input is currently set to, so
            // the output row follows the user's unit choice. The relative uncertainty is always
            // shown in percent.
            Enum densityActiveUnit = GetInput("Dens").Units;
            string densityUnits = EnumHelper.GetDescription(densityActiveUnit);

            DataTable outputTable = CommonFunctions.CreateOutputTableAndColumns();

            DataRow row = outputTable.NewRow();
            row[0] = "ρ";
            row[1] = "Density";
            // Each GetOutput read here reruns CalculateOutputs through the output lambdas.
            row[2] = $"{GetOutput("Dens").OutputUnit[densityActiveUnit]} {densityUnits}";
            row[3] = $"{GetOutput("StdAbsUnc").OutputUnit[densityActiveUnit]} {densityUnits}";
            row[4] = ("Normal");
            // The coverage factor is shown as 2, the same value passed as the last argument to
            // Fun_Comb_Unc.
            row[5] = 2;
            row[6] = $"{GetOutput("ExpAbsUnc").OutputUnit[densityActiveUnit]} {densityUnits}";
            row[7] = Convert.ToString(GetOutput("ExpRelUnc").OutputUnit[FactorUnits.PerCent]) + " %";
            outputTable.Rows.Add(row);
            
            OutputTable = outputTable;
        }

        // The main body of the calculation
        public static double[][] Fun_DT_Unc(double dens, double deltaT, double deltaP, double Ucalref, double Ucaltol, double Uinst, double Usig, double drift, double[] inuse)
        {
            // Column 0 is a percentage of density: 0.01875 / 100 × 800 = 0.15 for the 7835
            // example.
            double Uaccref = inuse[0] / 100 * dens;
            // The temperature and pressure terms are absolute: the difference times the row's
            // coefficient, with no density factor.
            double Uteff = deltaT * inuse[1];
            double Upeff = deltaP * inuse[2];
            // The remaining user inputs are scaled by density so that they become absolute
            // uncertainties in the same units as the accuracy term.
            double Uaccref_tp = Ucalref * dens;
            double Ucaltol_tp = Ucaltol * dens;
            // Reassigning the parameter only changes this method's local copy of the value.
            Uinst *= dens;
            double drif = drift * dens;
            double Usig_tp = Usig * dens;
            // kk is the row's column 3 divisor, shared by the accuracy, temperature and pressure
            // terms. The Unspecified row fixes it at 2.
            double kk = inuse[3];

            // UpdateInputTable reads and labels these eight entries in this order, so reordering
            // them here would mislabel the input table.
            double[] xuu = new double[] { Uaccref, drif, Uteff, Upeff, Uaccref_tp, Ucaltol_tp, Uinst, Usig_tp }; // uncertainties
            // The divisors are kk for the terms derived from the row, 2.0 for the calibration
            // reference, and √3 for drift, tolerance, installation and signal.
            double[] ygg = new double[] { kk, Math.Sqrt(3.0), kk, kk, 2.0, Math.Sqrt(3.0), Math.Sqrt(3.0), Math.Sqrt(3.0) };
            // Sensitivity coefficients, all set to 1 by the loop below.
            double[] zss = new double[xuu.Length];
            for (int i = 0; i < xuu.Length; i++)
            {
                zss[i] = 1;
            }

            // UpdateInputTable recomputes the root-sum-square itself from the same three arrays
            // for its total row.
            double[] ReferenceDens = CommonFunctions.Fun_Comb_Unc(xuu, ygg, zss, dens, 2);

            // The first array feeds the outputs; the other three feed UpdateInputTable.
            return new double[4][] { ReferenceDens, xuu, ygg, zss };
        }
    }
}
