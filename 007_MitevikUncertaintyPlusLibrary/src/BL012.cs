/*
 * Estimates the expanded uncertainty of a measured density for a chosen transmitter by combining
 * eight contributions: accuracy, drift, temperature, pressure, calibration reference, calibration
 * tolerance, installation and signal conversion. Choices cascade through radio groups. The
 * Uncertainty group picks a calculated or a user-entered result, a manufacturer option enables
 * that manufacturer's model group, and each model enables its own range group, whose selected
 * index picks a row from the table attached to the model option. CalculateOutputs takes that row,
 * lets AlterRow rewrite its accuracy term for the given density, and hands it with the inputs to
 * Fun_DT_Unc, which builds absolute terms and divisors and combines them. The outputs and both
 * display tables read what CalculateOutputs returns, either directly or through the outputs, and
 * recompute it on each read rather than caching it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Measured density uncertainty calculation
    /// </summary>
    public class BL012 : UncertaintyCalculation
    {
        #region member vars
        /// <summary>
        /// Title, revision and last-modified text are handed to the base in the constructor; the
        /// date string there is written day-first and is parsed with a British culture.
        /// </summary>
        public const string CalcTitle = "Measured Density";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "15/07/2015";
        /// <summary>
        /// The coverage-factor input is kept for the user-entered branch and the output table; the
        /// calculated branch takes its coverage factor from column 3 of the chosen row instead.
        /// </summary>
        private Input kfactor;

        // Options
        private OptionGroup ManufacturerOptions;
        /// <summary>
        /// There is one radio group of models per manufacturer; GetDataTable consults only the
        /// group belonging to the selected manufacturer option.
        /// </summary>
        private OptionGroup SolartronModels;
        private OptionGroup MicromotionModels;
        private OptionGroup SarasotaModels;
        private OptionGroup EndressHauserModels;
        private OptionGroup DensiTrakModels;
        private OptionGroup KrohneModels;
        private OptionGroup RheonikModels;

        // Manufacturer Options
        private Option SolartronOption;
        private Option MicromotionOption;
        private Option SarasotaOption;
        private Option EndressHauserOption;
        private Option DensiTrakOption;
        private Option KrohneOption;
        private Option RheonikOption;
        private Option UnspecifiedOption;

        // Solartron Model Options
        private Option Solartron_7835;
        /// <summary>
        /// Each model option carries its row table as attached data, so selecting a model is what
        /// chooses the table that GetDataTable returns.
        /// </summary>
        private Option Solartron_7845;
        private Option Solartron_7812;
        private Option Solartron_78267828;
        private Option Solartron_7830;
        private Option Solartron_7840;
        private Option Solartron_7810;
        private Option Solartron_7811;

        // Micromotion Model Options
        private Option Micromotion_CMF2400;
        private Option Micromotion_CMF2700;
        private Option Micromotion_DSeriesExc;
        private Option Micromotion_DSeries;
        private Option Micromotion_CDM100;
        private Option Micromotion_FDM;
        private Option Micromotion_GDM;

        // Sarasota Model Options
        private Option Sarasota_FD910;
        private Option Sarasota_FD900;

        // Endress + Hauser Model Options
        private Option EndressHauser_PromassF;
        private Option EndressHauser_PromassMEAH;
        private Option EndressHauser_PromassI;
        private Option EndressHauser_PromassS;

        // DensiTrak Model Options
        private Option DensiTrak_D625;

        // Krohne Model Options
        private Option Krohne_Optimass2000;
        private Option Krohne_Optimass6000;
        private Option Krohne_Optimass7000;

        // Rheonik Model Options
        private Option Rheonik_RHMStandard;
        private Option Rheonik_RHMGoldLine;

        // Ranges

        // Solartron Ranges
        private OptionGroup Solartron_7835Ranges;
        /// <summary>
        /// There is one range group per model. The index of the selected option within the active
        /// group is used as a row index into that model's table, so the option order and the row
        /// order in the arrays below must stay matched.
        /// </summary>
        private OptionGroup Solartron_7845Ranges;
        private OptionGroup Solartron_7812Ranges;
        private OptionGroup Solartron_78267828Ranges;
        private OptionGroup Solartron_7830Ranges;
        private OptionGroup Solartron_7840Ranges;
        private OptionGroup Solartron_7810Ranges;
        private OptionGroup Solartron_7811Ranges;

        // Micromotion Ranges
        private OptionGroup Micromotion_CMF2400Ranges;
        private OptionGroup Micromotion_CMF2700Ranges;
        private OptionGroup Micromotion_DSeriesExcRanges;
        private OptionGroup Micromotion_DSeriesRanges;
        private OptionGroup Micromotion_CDM100Ranges;
        private OptionGroup Micromotion_FDMRanges;
        private OptionGroup Micromotion_GDMRanges;

        // Sarasota Ranges
        private OptionGroup Sarasota_FD910Ranges;
        private OptionGroup Sarasota_FD900Ranges;

        // EndressHauser Ranges
        private OptionGroup EndressHauser_PromassFRanges;
        private OptionGroup EndressHauser_PromassMEAHRanges;
        private OptionGroup EndressHauser_PromassIRanges;
        private OptionGroup EndressHauser_PromassSRanges;

        // DensiTrak Ranges
        private OptionGroup DensiTrak_D625Ranges;

        // Krohne Ranges
        private OptionGroup Krohne_Optimass2000Ranges;
        private OptionGroup Krohne_Optimass6000Ranges;
        private OptionGroup Krohne_Optimass7000Ranges;

        // Rheonik Ranges
        private OptionGroup Rheonik_RHMStandardRanges;
        private OptionGroup Rheonik_RHMGoldLineRanges;

        // Row Arrays

        // Solartron Rows
        private double[][] R7835 = { new double[] { 0.019, 0.005, 0.003, 2 } };
        /// <summary>
        /// Each row is {accuracy, temperature coefficient, pressure coefficient, coverage factor k,
        /// optional extra figure}. Fun_DT_Unc treats column 0 as a percentage of reading,
        /// multiplies column 1 by the temperature difference and column 2 by the pressure
        /// difference, and divides those three terms by column 3. Column 4 exists only in some
        /// tables and is read by AlterRow. Single-row tables pair with range groups that hold a
        /// single option.
        /// </summary>
        private double[][] R7845 = { new double[] { 0.044, 0.005, 0.006, 2 } };
        /// <summary>
        /// AlterRow has no branch for the 7812, 7810 or 7811, so their column 0 stays a fixed
        /// percentage. The other Solartron rows have column 0 replaced by a constant divided by
        /// density.
        /// </summary>
        private double[][] R7812 = { new double[] { 0.15, 0.001, 0, 2 } };
        private double[][] R78267828 = { new double[] { 0.125, 0.01, 0, 2 } };
        private double[][] R7830 = { new double[] { 0.025, 0.005, 0.003, 2 } };
        private double[][] R7840 = { new double[] { 0.063, 0.1, 0.003, 2 } };
        private double[][] R7810 = { new double[] { 0.2, 0.001, 0, 2 } };
        private double[][] R7811 = { new double[] { 0.2, 0.004, 0, 2 } };

        // Micromotion Rows
        private double[][] RCMF2400S = 
        { 
            new double[] { 0.0625, 0.015,  0,      2, 0.5 },
            new double[] { 0.025,  0.015,  0.058,  2, 0.2 },
            new double[] { 0.025, 0.015,  -0.029,  2, 0.2 },
            new double[] { 0.025,  0.015, -0.087,  2, 0.2 },
            new double[] { 0.025,  0.015,  0.0145, 2, 0.2 },
            new double[] { 0.025,  0.015,  0.0029, 2, 0.2 },
            new double[] { 0.025,  0.015, -0.145,  2, 0.2 },
            new double[] { 0.025,  0.015, -0.0406, 2, 0.2 },
            new double[] { 0.025,  0.015, -0.0363, 2, 0.2 },
            new double[] { 0.025,  0.015, -0.0203, 2, 0.2 } 
        };
        /// <summary>
        /// AlterRow overwrites column 0 for this model with 50/dens, so the stored 0.0625 is not
        /// used; at dens 800 the result is 50/800 = 0.0625 again.
        /// </summary>
        private double[][] RCMF2700MVD = 
        { 
            new double[] { 0.0625, 0.015,      0, 2 },
            new double[] { 0.0625, 0.015,  0.058, 2 },
            new double[] { 0.0625, 0.015, -0.029, 2 },
            new double[] { 0.0625, 0.015, -0.087, 2 },
            new double[] { 0.0625, 0.015, 0.0145, 2 },
            new double[] { 0.0625, 0.015, 0.0029, 2 },
            new double[] { 0.0625, 0.015, -0.145, 2 },
            new double[] { 0.0625, 0.015, -0.0406, 2 },
            new double[] { 0.0625, 0.015, -0.0363, 2 },
            new double[] { 0.0625, 0.015, -0.0203, 2 } 
        };
        /// <summary>
        /// Column 4 here feeds AlterRow as 100·col4/dens. At dens 800, 100·2/800 = 0.25 reproduces
        /// the stored column 0, and the same holds for the other rows.
        /// </summary>
        private double[][] RDseriesExc =
        { 
            new double[] { 0.25, 0,  0,  2, 2 },
            new double[] { 0.0625,  0,  0, 2, 0.5 },
            new double[] { 0.125,  0, 0,  2, 1 },
            new double[] { 0.0625,  0, 0, 2, 0.5 },
            new double[] { 0.25,  0,  0, 2, 2 },
            new double[] { 0.25,  0, 0,  2, 2 },
            new double[] { 0.125,  0,  0,  2, 1 },
            new double[] { 0.125,  0, 0, 2, 1 },
            new double[] { 0.125,  0,  0, 2, 1 },
            new double[] { 0.125, 0, 0, 2, 1 } 
        };
        /// <summary>
        /// AlterRow replaces column 0 with 200/dens; at dens 800 that gives 0.25, the stored
        /// figure.
        /// </summary>
        private double[][] RDseries =
        { 
            new double[] { 0.25, 0,  0,  2 },
            new double[] { 0.25,  0,  0, 2  },
            new double[] { 0.25,  0, 0,  2  },
            new double[] { 0.25,  0,  0, 2  },
            new double[] { 0.25,  0, 0,  2  },
            new double[] { 0.25,  0,  0,  2  },
            new double[] { 0.25,  0, 0,  2  },
            new double[] { 0.25,  0,  0, 2  },
            new double[] { 0.25,  0, 0, 2  },
            new double[] { 0.25, 0, 0, 2  } 
        };
        /// <summary>
        /// The two rows match the two CDM100 range options. AlterRow uses column 4, for example
        /// 100·0.1/800 = 0.0125.
        /// </summary>
        private double[][] RCDM100 =
        { 
            new double[] { 0.0125, 0.005, 0.003, 2, 0.1 },
            new double[] { 0.025,  0.015, 0.006, 2, 0.2 }
        };
        /// <summary>
        /// Column 0 here becomes a percentage only after AlterRow rescales it by 100/dens. At dens
        /// 800, 100·1/800 = 0.125 %, which Fun_DT_Unc turns back into 0.125/100·800 = 1.
        /// </summary>
        private double[][] RFDM = { new double[] { 1,    0.1, 0,  2 } };
        /// <summary>
        /// No AlterRow branch matches GDM, so this column 0 is used as given, as a percentage of
        /// reading.
        /// </summary>
        private double[][] RGDM = { new double[] { 0.15, 0.001, 0, 2 } };

        // Sarasota Rows
        private double[][] RFD910 = { new double[] { 0.013, 0.005, 0.003, 2 } };
        /// <summary>
        /// AlterRow replaces column 0 with the larger of 0.1 and 0.2/dens, so 0.1 applies for any
        /// density above 2.
        /// </summary>
        private double[][] RFD900 = { new double[] { 0.1,   0.001, 0,     2 } };

        // Endress + Hauser Rows
        private double[][] RPromassF =
        {
            new double[] { 1.25,  0,    0, 2, 10},
            new double[] { 0.125, 0,    0, 2, 1 },
            new double[] { 0.0625,0,    0, 2, 0.5 }
        };
        /// <summary>
        /// Each Endress + Hauser table holds three rows, for the Standard, Dens and Field range
        /// options. Column 4 drives AlterRow, for example 100·20/800 = 2.5.
        /// </summary>
        private double[][] RPromassMEAH =
        {
             new double[] { 2.5,  0,    0, 2, 20 },
             new double[] { 0.25, 0,    0, 2, 2 },
             new double[] { 0.125,0,    0, 2, 1 }
        };
        private double[][] RPromassI =
        {
             new double[] { 2.5,  0,    0, 2, 20 },
             new double[] { 0.5,  0,    0, 2, 4 },
             new double[] { 0.25, 0,    0, 2, 2 }
        };
        private double[][] RPromassS =
        {
             new double[] { 1.25,  0,    0, 2, 10 },
             new double[] { 0.25, 0,    0, 2, 2 },
             new double[] { 0.0625,0,    0, 2, 0.5 }
        };

        // DensiTrak Rows
        private double[][] RD625 = { new double[] { 0.013, 0.005, 0.003, 2 } };

        // Krohne Rows
        private double[][] ROptimass2000 = { 
            new double[] { 2,   0,     0, 2 },
            new double[] { 0.5, 0,     0, 2 }
        };
        /// <summary>
        /// The Optimass 6000 and 7000 rows use column 4 in AlterRow. The Optimass 2000 table above
        /// has no column 4 and instead has its column 0 rescaled as 100·col0/dens.
        /// </summary>
        private double[][] ROptimass6000 = { 
            new double[] { 0.125, 0.015,  0, 2, 1 },
            new double[] { 0.025, 0.015,  0, 2, 0.2 }
        };
        private double[][] ROptimass7000 = { 
            new double[] { 0.25,  0,  0, 2, 2 },
            new double[] { 0.063, 0,  0, 2, 0.5 }
        };

        // Rheonik Rows
        private double[][] RRHMStandard = { 
            new double[] { 2.5,  0, 0, 2 },
            new double[] { 2.5,  0, 0, 2 },
            new double[] { 2.5,  0, 0, 2 },
            new double[] { 2,    0, 0, 2 },
            new double[] { 2,  0, 0, 2 },
            new double[] { 1.5,  0, 0, 2 },
            new double[] { 1.5,  0, 0, 2 },
            new double[] { 1.5,  0, 0, 2 },
            new double[] { 1.5,  0, 0, 2 }
        };
        /// <summary>
        /// Each Rheonik table has nine rows for the nine RHM range options, and AlterRow rescales
        /// column 0 as 100·col0/dens. At dens 800 a value of 1 becomes 0.125 %, and Fun_DT_Unc
        /// turns that into an absolute 1.
        /// </summary>
        private double[][] RRHMGoldLine = { 
            new double[] { 1,  0, 0, 2 },
            new double[] { 1,  0, 0, 2 },
            new double[] { 1,  0, 0, 2 },
            new double[] { 1,  0, 0, 2 },
            new double[] { 1,  0, 0, 2 },
            new double[] { 1,  0, 0, 2 },
            new double[] { 1,  0, 0, 2 },
            new double[] { 1,  0, 0, 2 },
            new double[] { 1,  0, 0, 2 }
        };
        #endregion

        /// <summary>
        /// C# runs the field initializers above before any base constructor code, so the row tables
        /// exist even if the option groups are built during base construction.
        /// </summary>
        public BL012()
        {
            UncertaintyRef = "BL-012";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The string is parsed day-first under a British culture; a month-first culture would
            // read its first field as the month and reject it.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            OptionsTitle = "Transmitter";

            // Hands both refresh methods to the base as delegates, which lets the base rebuild the
            // tables after this constructor has finished.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Both calls read option, input and output fields, so those must already be populated
            // by the Init overrides by this point.
            UpdateInputTable();
            UpdateOutputTable();
        }

        // Ask for OptionGroups to be added
        protected override void InitOptionGroups()
        {
            // The Uncertainty group switches between the calculated budget and a single
            // user-entered value. CalculateOutputs and UpdateInputTable both test its User option
            // before anything else.
            var uncertaintyGroup = AddOptionGroup(OptionGroupType.Radio, "Uncertainty", true);
            uncertaintyGroup.AddOption("Calculated", true);
            uncertaintyGroup.AddOption("User", false, true, "User entered");

            // Manufacturer Options
            ManufacturerOptions = AddOptionGroup(OptionGroupType.Radio, "Manufacturer", true);
            // Solartron is the default manufacturer and the first option of each model group is
            // its default, so a fresh calculation starts on the single 7835 row.
            SolartronOption = ManufacturerOptions.AddOption("Solartron", true);
            MicromotionOption = ManufacturerOptions.AddOption("Micromotion", false);
            SarasotaOption = ManufacturerOptions.AddOption("Sarasota", false);
            EndressHauserOption = ManufacturerOptions.AddOption("EH", false, true, "Endress + Hauser");
            DensiTrakOption = ManufacturerOptions.AddOption("DensiTrak", false);
            KrohneOption = ManufacturerOptions.AddOption("Krohne", false);
            RheonikOption = ManufacturerOptions.AddOption("Rheonik", false);
            UnspecifiedOption = ManufacturerOptions.AddOption("Unspecified", false);

            // Solartron Models Options
            SolartronModels = AddOptionGroup(OptionGroupType.Radio, "SolartronModels", "Model", false);
            Solartron_7835 =      SolartronModels.AddDataOption("7835", true, true, R7835);
            Solartron_7845 =      SolartronModels.AddDataOption("7845", false, true, R7845);
            Solartron_7812 =      SolartronModels.AddDataOption("7812", false, true, R7812);
            // The option key and the display text differ here; GetDataTable looks only at which
            // option is selected, never at its key.
            Solartron_78267828 =  SolartronModels.AddDataOption("78267828", "7826/7828", false, true, R78267828);
            Solartron_7830 =      SolartronModels.AddDataOption("7830", false, true, R7830);
            Solartron_7840 =      SolartronModels.AddDataOption("7840", false, true, R7840);
            Solartron_7810 =      SolartronModels.AddDataOption("7810", false, true, R7810);
            Solartron_7811 =      SolartronModels.AddDataOption("7811", false, true, R7811);

            // Micromotion Models Options
            MicromotionModels = AddOptionGroup(OptionGroupType.Radio, "MicromotionModels", "Model", false);
            Micromotion_CMF2400 =   MicromotionModels.AddDataOption("CMF2400S", "CMF 2400S", true, true, RCMF2400S);
            Micromotion_CMF2700 =   MicromotionModels.AddDataOption("CMF2700MVD", "CMF 2700MVD", false, true, RCMF2700MVD);
            Micromotion_DSeriesExc = MicromotionModels.AddDataOption("DSexIFT9701", "D Series (exc IFT9701)", false, true, RDseriesExc);
            Micromotion_DSeries =   MicromotionModels.AddDataOption("DSIFT9701", false, true, RDseries);
            Micromotion_CDM100 =    MicromotionModels.AddDataOption("CDM100", false, true, RCDM100);
            Micromotion_FDM =       MicromotionModels.AddDataOption("FDM", false, true, RFDM);
            Micromotion_GDM =       MicromotionModels.AddDataOption("GDM", false, true, RGDM);

            // Sarasota Model Options
            SarasotaModels = AddOptionGroup(OptionGroupType.Radio, "SarasotaModels", "Model", false);
            Sarasota_FD910 =        SarasotaModels.AddDataOption("FD910", "FD910/950/960", true, true, RFD910);
            Sarasota_FD900 =        SarasotaModels.AddDataOption("FDIDPD", "FD/ID/PD 900", false, true, RFD900);

            // Endress + Hauser Model Options
            EndressHauserModels = AddOptionGroup(OptionGroupType.Radio, "EHModels", "Model", false);
            EndressHauser_PromassF = EndressHauserModels.AddDataOption("F", "Promass F", true, true, RPromassF);
            EndressHauser_PromassMEAH = EndressHauserModels.AddDataOption("MEAH", "Promass M/E/A/H", false, true, RPromassMEAH);
            EndressHauser_PromassI = EndressHauserModels.AddDataOption("I", "Promass I", false, true, RPromassI);
            EndressHauser_PromassS = EndressHauserModels.AddDataOption("S", "Promass S", false, true, RPromassS);

            // DensiTrak Model Options
            DensiTrakModels =        AddOptionGroup(OptionGroupType.Radio, "DensiTrakModels", "Model", false);
            DensiTrak_D625 =         DensiTrakModels.AddDataOption("D625", true, true, RD625);

            // Krohne Model Options
            KrohneModels =           AddOptionGroup(OptionGroupType.Radio, "KrohneModels", "Model", false);
            Krohne_Optimass2000 =    KrohneModels.AddDataOption("2000", "Optimass 2000", true, true, ROptimass2000);
            Krohne_Optimass6000 =    KrohneModels.AddDataOption("6000", "Optimass 6000", false, true, ROptimass6000);
            Krohne_Optimass7000 =    KrohneModels.AddDataOption("7000", "Optimass 7000", false, true, ROptimass7000);

            // Rheonik Model Options
            RheonikModels =          AddOptionGroup(OptionGroupType.Radio, "RheonikModels", "Model", false);
            Rheonik_RHMStandard =    RheonikModels.AddDataOption("RHMS", "RHM (Standard)", true, true, RRHMStandard);
            Rheonik_RHMGoldLine =    RheonikModels.AddDataOption("RHMGL", "RHM (Gold Line)", false, true, RRHMGoldLine);

            // Range Options
            #region Solartron Ranges
            Solartron_7835Ranges =       AddOptionGroup(OptionGroupType.Radio, "7835_Ranges", "Range", false);
            // A single N/A option lets a model with a one-row table still have an active range
            // group, so GetRangeIndex returns 0 rather than -1.
            Solartron_7835Ranges.AddOption("0", true, true, "N/A");

            Solartron_7845Ranges =       AddOptionGroup(OptionGroupType.Radio, "7845_Ranges", "Range", false);
            Solartron_7845Ranges.AddOption("0", true, true, "N/A");

            Solartron_7812Ranges =       AddOptionGroup(OptionGroupType.Radio, "7812_Ranges", "Range", false);
            Solartron_7812Ranges.AddOption("0", true, true, "N/A");

            Solartron_78267828Ranges =   AddOptionGroup(OptionGroupType.Radio, "78267828_Ranges", "Range", false);
            Solartron_78267828Ranges.AddOption("0", true, true, "N/A");

            Solartron_7830Ranges =       AddOptionGroup(OptionGroupType.Radio, "7830_Ranges", "Range", false);
            Solartron_7830Ranges.AddOption("0", true, true, "N/A");

            Solartron_7840Ranges =       AddOptionGroup(OptionGroupType.Radio, "7840_Ranges", "Range", false);
            Solartron_7840Ranges.AddOption("0", true, true, "N/A");

            Solartron_7810Ranges =       AddOptionGroup(OptionGroupType.Radio, "7810_Ranges", "Range", false);
            Solartron_7810Ranges.AddOption("0", true, true, "N/A");

            Solartron_7811Ranges =       AddOptionGroup(OptionGroupType.Radio, "7811_Ranges", "Range", false);
            Solartron_7811Ranges.AddOption("0", true, true, "N/A");
            #endregion

            #region Micromotion Ranges
            Micromotion_CMF2400Ranges =  AddOptionGroup(OptionGroupType.Radio, "CMF2400_Ranges", "Range", false);
            // These ten range options map by position to the ten rows of RCMF2400S.
            Micromotion_CMF2400Ranges.AddOption("CMF010", true);
            Micromotion_CMF2400Ranges.AddOption("CMF025", false);
            Micromotion_CMF2400Ranges.AddOption("CMF050", false);
            Micromotion_CMF2400Ranges.AddOption("CMF100", false);
            Micromotion_CMF2400Ranges.AddOption("CMF200", false);
            Micromotion_CMF2400Ranges.AddOption("CMF300", false);
            Micromotion_CMF2400Ranges.AddOption("CMF400", false);
            Micromotion_CMF2400Ranges.AddOption("CMFHC2", false);
            Micromotion_CMF2400Ranges.AddOption("CMFHC3", false);
            Micromotion_CMF2400Ranges.AddOption("CMFHC4", false);

            Micromotion_CMF2700Ranges =  AddOptionGroup(OptionGroupType.Radio, "CMF2700_Ranges", "Range", false);
            Micromotion_CMF2700Ranges.AddOption("CMF010", true);
            Micromotion_CMF2700Ranges.AddOption("CMF025", false);
            Micromotion_CMF2700Ranges.AddOption("CMF050", false);
            Micromotion_CMF2700Ranges.AddOption("CMF100", false);
            Micromotion_CMF2700Ranges.AddOption("CMF200", false);
            Micromotion_CMF2700Ranges.AddOption("CMF300", false);
            Micromotion_CMF2700Ranges.AddOption("CMF400", false);
            Micromotion_CMF2700Ranges.AddOption("CMFHC2", false);
            Micromotion_CMF2700Ranges.AddOption("CMFHC3", false);
            Micromotion_CMF2700Ranges.AddOption("CMFHC4", false);

            Micromotion_DSeriesExcRanges = AddOptionGroup(OptionGroupType.Radio, "DSeriesExc_Ranges", "Range", false);
            Micromotion_DSeriesExcRanges.AddOption("D150T", true, true, "D150 Tefzel");
            Micromotion_DSeriesExcRanges.AddOption("D300", false);
            Micromotion_DSeriesExcRanges.AddOption("D300T", false, true, "D300 Tefzel");
            Micromotion_DSeriesExcRanges.AddOption("D600", false);
            Micromotion_DSeriesExcRanges.AddOption("DH100", false);
            Micromotion_DSeriesExcRanges.AddOption("DH150", false);
            Micromotion_DSeriesExcRanges.AddOption("DH300", false);
            Micromotion_DSeriesExcRanges.AddOption("DT65", false);
            Micromotion_DSeriesExcRanges.AddOption("DT100", false);
            Micromotion_DSeriesExcRanges.AddOption("DT150", false);

            Micromotion_DSeriesRanges =  AddOptionGroup(OptionGroupType.Radio, "DSeries_Ranges", "Range", false);
            Micromotion_DSeriesRanges.AddOption("D150T", true, true, "D150 Tefzel");
            Micromotion_DSeriesRanges.AddOption("D300", false);
            Micromotion_DSeriesRanges.AddOption("D300T", false, true, "D300 Tefzel");
            Micromotion_DSeriesRanges.AddOption("D600", false);
            Micromotion_DSeriesRanges.AddOption("DH100", false);
            Micromotion_DSeriesRanges.AddOption("DH150", false);
            Micromotion_DSeriesRanges.AddOption("DH300", false);
            Micromotion_DSeriesRanges.AddOption("DT65", false);
            Micromotion_DSeriesRanges.AddOption("DT100", false);
            Micromotion_DSeriesRanges.AddOption("DT150", false);

            Micromotion_CDM100Ranges =   AddOptionGroup(OptionGroupType.Radio, "CDM100_Ranges", "Range", false);
            Micromotion_CDM100Ranges.AddOption("CDM100P", true);
            Micromotion_CDM100Ranges.AddOption("CDM100M", false);

            Micromotion_FDMRanges =      AddOptionGroup(OptionGroupType.Radio, "FDM_Ranges", "Range", false);
            Micromotion_FDMRanges.AddOption("Range1", true, true, "Range 1");

            Micromotion_GDMRanges =      AddOptionGroup(OptionGroupType.Radio, "GDM_Ranges", "Range", false);
            Micromotion_GDMRanges.AddOption("Range1", true, true, "Range 1");
            #endregion

            #region Sarasota Ranges
            Sarasota_FD910Ranges =       AddOptionGroup(OptionGroupType.Radio, "FD910_Ranges", "Range", false);
            Sarasota_FD910Ranges.AddOption("0", true, true, "N/A");

            Sarasota_FD900Ranges =       AddOptionGroup(OptionGroupType.Radio, "FD900_Ranges", "Range", false);
            Sarasota_FD900Ranges.AddOption("0", true, true, "N/A");
            #endregion

            #region Endress + Hauser Ranges
            EndressHauser_PromassFRanges = AddOptionGroup(OptionGroupType.Radio, "PromassF_Ranges", "Range", false);
            // Standard, Dens and Field map to rows 0, 1 and 2 of the Promass tables.
            EndressHauser_PromassFRanges.AddOption("Standard", true);
            EndressHauser_PromassFRanges.AddOption("Dens", false, true, "Dens cal option");
            EndressHauser_PromassFRanges.AddOption("Field", false, true, "Field dens cal");

            EndressHauser_PromassMEAHRanges = AddOptionGroup(OptionGroupType.Radio, "PromassMEAH_Ranges", "Range", false);
            EndressHauser_PromassMEAHRanges.AddOption("Standard", true);
            EndressHauser_PromassMEAHRanges.AddOption("Dens", false, true, "Dens cal option");
            EndressHauser_PromassMEAHRanges.AddOption("Field", false, true, "Field dens cal");

            EndressHauser_PromassIRanges = AddOptionGroup(OptionGroupType.Radio, "PromassI_Ranges", "Range", false);
            EndressHauser_PromassIRanges.AddOption("Standard", true);
            EndressHauser_PromassIRanges.AddOption("Dens", false, true, "Dens cal option");
            EndressHauser_PromassIRanges.AddOption("Field", false, true, "Field dens cal");

            EndressHauser_PromassSRanges = AddOptionGroup(OptionGroupType.Radio, "PromassS_Ranges", "Range", false);
            EndressHauser_PromassSRanges.AddOption("Standard", true);
            EndressHauser_PromassSRanges.AddOption("Dens", false, true, "Dens cal option");
            EndressHauser_PromassSRanges.AddOption("Field", false, true, "Field dens cal");
            #endregion

            #region DensiTrak Ranges
            DensiTrak_D625Ranges = AddOptionGroup(OptionGroupType.Radio, "D625_Ranges", "Range", false);
            DensiTrak_D625Ranges.AddOption("0", true, true, "N/A");
            #endregion

            #region Krohne Ranges
            Krohne_Optimass2000Ranges = AddOptionGroup(OptionGroupType.Radio, "Optimass2000_Ranges", "Range", false);
            Krohne_Optimass2000Ranges.AddOption("0", true, true, "Standard");
            Krohne_Optimass2000Ranges.AddOption("Onsite", true, true, "On-site cal");

            Krohne_Optimass6000Ranges = AddOptionGroup(OptionGroupType.Radio, "Optimass6000_Ranges", "Range", false);
            Krohne_Optimass6000Ranges.AddOption("Standard", true);
            Krohne_Optimass6000Ranges.AddOption("Onsite", false, true, "On-site cal");

            Krohne_Optimass7000Ranges = AddOptionGroup(OptionGroupType.Radio, "Optimass7000_Ranges", "Range", false);
            Krohne_Optimass7000Ranges.AddOption("Standard", true);
            Krohne_Optimass7000Ranges.AddOption("Onsite", false, true, "On-site cal");
            #endregion

            #region Rheonik Ranges
            Rheonik_RHMStandardRanges = AddOptionGroup(OptionGroupType.Radio, "RHMStandardRanges", "Range", false);
            // These nine options align with the nine rows of each Rheonik table; selecting RHM40,
            // the fifth option, reads row index 4.
            Rheonik_RHMStandardRanges.AddOption("RHM12", true);
            Rheonik_RHMStandardRanges.AddOption("RHM15", false);
            Rheonik_RHMStandardRanges.AddOption("RHM20", false);
            Rheonik_RHMStandardRanges.AddOption("RHM30", false);
            Rheonik_RHMStandardRanges.AddOption("RHM40", false);
            Rheonik_RHMStandardRanges.AddOption("RHM60", false);
            Rheonik_RHMStandardRanges.AddOption("RHM80", false);
            Rheonik_RHMStandardRanges.AddOption("RHM100", false);
            Rheonik_RHMStandardRanges.AddOption("RHM160", false);

            Rheonik_RHMGoldLineRanges = AddOptionGroup(OptionGroupType.Radio, "RHMGoldLineRanges", "Range", false);
            Rheonik_RHMGoldLineRanges.AddOption("RHM12", true);
            Rheonik_RHMGoldLineRanges.AddOption("RHM15", false);
            Rheonik_RHMGoldLineRanges.AddOption("RHM20", false);
            Rheonik_RHMGoldLineRanges.AddOption("RHM30", false);
            Rheonik_RHMGoldLineRanges.AddOption("RHM40", false);
            Rheonik_RHMGoldLineRanges.AddOption("RHM60", false);
            Rheonik_RHMGoldLineRanges.AddOption("RHM80", false);
            Rheonik_RHMGoldLineRanges.AddOption("RHM100", false);
            Rheonik_RHMGoldLineRanges.AddOption("RHM160", false);
            #endregion
        }

        // Ask for input variables to be added
        protected override void InitInputs()
        {
            // Inputs
            AddInput("Inputs", "Dens", "Density value", 800, true, new UTDensity(), DensityUnits.Kgperm3).Description = "The density at which the uncertainty is estimated";
            // Ucalref, like Ucaltol, Drift, Inst and Usig, is read with a plain cast and
            // multiplied directly by the density in Fun_DT_Unc to give an absolute term.
            var Ucalref = AddInput("Inputs", "Inputs", "Ucalref", "Reference uncertainty", 0.01, false, new UTFactor(), FactorUnits.PerCent, () => "(of reading)");
            Ucalref.Description = "The reference uncertainty in the calibration of the density transducer";
            Ucalref.WarningSeverity = WarningSeverity.Information;

            var Ucaltol= AddInput("Inputs", "Inputs", "Ucaltol", "Calibration tolerance", 0.02, false, new UTFactor(), FactorUnits.PerCent, () => "(of span)");
            Ucaltol.Description = "The tolerance/acceptance limit for the temperature element calibration";
            Ucaltol.WarningSeverity = WarningSeverity.Information;

            var drift = AddInput("Inputs", "Inputs", "Drift", "Drift", 0.02, false, new UTFactor(), FactorUnits.PerCent, () => "(of reading)");
            drift.Description = "The interval between density transducer calibrations (based on calibrations not the manufacturer's specification)";
            drift.WarningSeverity = WarningSeverity.Information;

            // CalculateOutputs subtracts Tcal and Pcal from the Temperature and Pressure inputs,
            // and the differences scale the temperature and pressure coefficients of the chosen
            // row.
            AddInput("Inputs", "Tcal", "Calibration temperature", 20, false, new UTTemperature(), TemperatureUnits.Celcius).Description = "Temperature at transmitter calibration";
            AddInput("Inputs", "Pcal", "Calibration pressure", 1, false, new UTPressureU(), PressureUUnits.bar).Description = "Pressure at transmitter calibration";

            var Uinst = AddInput("Inputs", "Inputs", "Inst", "Installation effect", 0.02, false, new UTFactor(), FactorUnits.PerCent, () => "(of reading)");
            Uinst.Description = "The additional uncertainty due to installation effects (vibration, insulation levels, etc)";
            Uinst.WarningSeverity = WarningSeverity.Information;

            var Usig = AddInput("Inputs", "Inputs", "Usig", "Signal conversion", 0.01, false, new UTFactor(), FactorUnits.PerCent, () => "(of reading)");
            Usig.Description = "Frequency signal conversion";
            Usig.WarningSeverity = WarningSeverity.Information;

            // Transmitter
            AddInput("Transmitter", "Acc", "Accuracy", 0.025, false, new UTFactor(), FactorUnits.PerCent);
            // Acc, T_eff and P_eff matter only for the Unspecified manufacturer. In that case
            // GetRowFromTable builds the row from them, reads Acc in percent and fixes the
            // coverage factor at 2.
            AddInput("Transmitter", "T_eff", "Temperature effect", 0.005, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Transmitter", "P_eff", "Pressure effect", 0.005, false, new UTDensity(), DensityUnits.Kgperm3);

            // k divides the user-entered expanded uncertainty to give its standard value, and it
            // is shown in the output table.
            kfactor = AddInput("Inputs", "k", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // The user-entered expanded uncertainty is used as-is when the Uncertainty group is
            // set to User.
            AddInput("Inputs", "U_p_meas", "Expanded uncertainty in density (k = 2)", 1, false, new UTDensity(), DensityUnits.Kgperm3);

            // With the defaults here, the pressure difference read in bar is 0 − 1 = −1, so the
            // pressure term is negative unless Pressure is raised.
            AddInput("Inputs", "Pressure", 0, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "Temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);
        }

        // Ask for constant variables to be added
        protected override void InitConstants() { }

        // Ask for intermediate variables to be added
        protected override void InitIntermediates() { }

        // Ask for output variables to be added
        protected override void InitOutputs()
        {
            // Each lambda calls CalculateOutputs afresh. In the first returned array, index 0 is
            // the expanded absolute uncertainty, index 1 the relative one and index 2 the standard
            // one, the same layout the user branch of CalculateOutputs builds by hand.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "Dens", () => (double)GetInput("Dens").InputUnit, true, new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsUnc", "Standard absolute uncertainty", () => CalculateOutputs()[0][2], true, new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsUnc", "Density", () => CalculateOutputs()[0][0], true, new UTDensity(), DensityUnits.Kgperm3),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelUnc", "Density", () => CalculateOutputs()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        // Ask for activations to be added
        protected override void InitActivations()
        {
            // Calculated enables the manufacturer choice and the calibration, drift, installation
            // and signal inputs, while User enables only U_p_meas. Dens, k, Pressure and
            // Temperature are not tied to either option here.
            var uncertaintyCalculated = GetOptionGroup("Uncertainty").GetOption("Calculated");
            uncertaintyCalculated.Activates(ManufacturerOptions);
            uncertaintyCalculated.Activates(GetInput("Ucalref"));
            uncertaintyCalculated.Activates(GetInput("Ucaltol"));
            uncertaintyCalculated.Activates(GetInput("Drift"));
            uncertaintyCalculated.Activates(GetInput("Tcal"));
            uncertaintyCalculated.Activates(GetInput("Pcal"));
            uncertaintyCalculated.Activates(GetInput("Inst"));
            uncertaintyCalculated.Activates(GetInput("Usig"));

            var uncertaintyUser = GetOptionGroup("Uncertainty").GetOption("User");
            uncertaintyUser.Activates(GetInput("U_p_meas"));

            // Manufacturer Options
            SolartronOption.Activates(SolartronModels);
            // Each model option activates only its own range group. GetRangeIndex depends on this
            // chain, because it takes the first Range group that reports IsActive, so only the
            // chosen model's range group may be active.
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
            Micromotion_FDM.Activates(Micromotion_FDMRanges);
            Micromotion_GDM.Activates(Micromotion_GDMRanges);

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

            RheonikOption.Activates(RheonikModels);
            Rheonik_RHMStandard.Activates(Rheonik_RHMStandardRanges);
            Rheonik_RHMGoldLine.Activates(Rheonik_RHMGoldLineRanges);

            // Unspecified has no model or range group; it enables the three transmitter inputs
            // that GetRowFromTable uses in place of a table row.
            UnspecifiedOption.Activates(GetInput("Acc"));
            UnspecifiedOption.Activates(GetInput("T_eff"));
            UnspecifiedOption.Activates(GetInput("P_eff"));
        }

        #region Calculation Methods

        /// <summary>
        /// Returns either one array for the user-entered case or the four arrays from Fun_DT_Unc. A
        /// caller that indexes past [0] must check the User option first, as UpdateInputTable does.
        /// </summary>
        private double[][] CalculateOutputs()
        {
            double dens, dT, dP, Ucalref, Ucaltol, Uinst, Usig, drift;

            // In User mode the tables are skipped entirely and the answer comes from U_p_meas
            // alone.
            if (GetOptionGroup("Uncertainty").GetOption("User").BoolValue)
            {
                double Usat = (double)GetInput("U_p_meas").InputUnit;
                // For example, U_p_meas 1, Dens 800 and k 2 give {1, 0.00125, 0.5}: the expanded
                // uncertainty, the expanded uncertainty relative to density, and the standard
                // uncertainty.
                return new double[][] { new double[] { Usat, Usat / (double)GetInput("Dens").InputUnit, Usat / (double)kfactor.InputUnit } };
            }

            // AlteredRow reads Dens itself when it rescales the accuracy term, so it does not
            // depend on the locals read after it.
            var selectedRow = AlteredRow();
            dens    = (double)GetInput("Dens").InputUnit;
            Ucalref = (double)GetInput("Ucalref").InputUnit;
            Ucaltol = (double)GetInput("Ucaltol").InputUnit;
            drift   = (double)GetInput("Drift").InputUnit;
            // The temperature difference uses plain casts on both inputs, whereas the pressure
            // difference converts both inputs to bar explicitly before subtracting.
            dT      = (double)GetInput("Temperature").InputUnit - (double)GetInput("Tcal").InputUnit;
            dP      = GetInput("Pressure").InputUnit[PressureUUnits.bar] - GetInput("Pcal").InputUnit[PressureUUnits.bar];
            Uinst   = (double)GetInput("Inst").InputUnit;
            Usig    = (double)GetInput("Usig").InputUnit;

            return Fun_DT_Unc(dens, dT, dP, Ucalref, Ucaltol, Uinst, Usig, drift, selectedRow);
        }

        // Returns the selected row with the accuracy term adjusted for the selected manufacturer and model type
        private double[] AlteredRow()
        {
            // A null row, which comes from no selected model or an out-of-range index, becomes a
            // five-element zero array. Fun_DT_Unc then receives zero accuracy, zero coefficients
            // and a zero coverage factor rather than a null.
            var selectedRow = GetRowFromTable();
            double[] alteredRow = null;

            if (selectedRow != null)
                alteredRow = AlterRow(selectedRow);

            if (selectedRow == null || alteredRow == null)
                return new double[5];

            return alteredRow;
        }

        /// <summary>
        /// Rewrites column 0 of the row in place, turning the manufacturer's figure into a
        /// percentage of reading at the current density; the row must therefore be a copy, which
        /// GetRowFromTable makes by cloning. Models without a branch keep their stored percentage.
        /// The four-column Unspecified row matches none of the manufacturer branches, so column 4
        /// is never read for it.
        /// </summary>
        private double[] AlterRow(double[] inuse)
        {
            if (inuse != null)
            {
                double dens = (double)GetInput("Dens").InputUnit;
                if (SolartronOption.BoolValue)
                {
                    if (Solartron_7835.BoolValue)
                    {
                        // A constant divided by density gives a fixed absolute term: 15/800 =
                        // 0.01875 %, which Fun_DT_Unc turns into 0.01875/100 × 800 = 0.15.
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
                    if (Micromotion_CMF2400.BoolValue || Micromotion_DSeriesExc.BoolValue || Micromotion_CDM100.BoolValue)
                    {
                        // Column 4 is an absolute figure, converted here to a percentage. Row
                        // CMF025 holds 0.2, so 100 × 0.2/800 = 0.025 %, and Fun_DT_Unc gives back
                        // 0.2. Every row of these three tables has five columns.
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
                    else if (Micromotion_FDM.BoolValue)
                    {
                        // Here column 0 itself holds the absolute figure and is rescaled the same
                        // way, so 1 becomes 0.125 % at dens 800.
                        inuse[0] = 100 * inuse[0] / dens;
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
                        // The floor is 0.1 %: 0.2/dens exceeds it only for densities below 2, so
                        // at 800 the term is 0.1 % and the absolute value 0.8.
                        inuse[0] = Math.Max(0.1, 0.2 / dens);
                    }
                }
                else if (EndressHauserOption.BoolValue)
                {
                    if (EndressHauser_PromassF.BoolValue || EndressHauser_PromassMEAH.BoolValue || EndressHauser_PromassI.BoolValue || EndressHauser_PromassS.BoolValue)
                    {
                        // All four Promass tables have five columns, so column 4 is always present
                        // here.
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
                    if (Krohne_Optimass2000.BoolValue)
                    {
                        // Optimass 2000 rows have only four columns, so they use column 0 as the
                        // absolute figure; the 6000 and 7000 rows carry column 4 and use that
                        // instead.
                        inuse[0] = 100 * inuse[0] / dens;
                    }
                    else if (Krohne_Optimass6000.BoolValue || Krohne_Optimass7000.BoolValue)
                    {
                        inuse[0] = 100 * inuse[4] / dens;
                    }
                }
                else if (RheonikOption.BoolValue)
                {
                    if (Rheonik_RHMStandard.BoolValue || Rheonik_RHMGoldLine.BoolValue)
                    {
                        inuse[0] = 100 * inuse[0] / dens;
                    }
                }
            }

            // Returns the same array that was passed in, now altered.
            return inuse;
        }

        /// <summary>
        /// The Unspecified case builds a fresh four-column row from the transmitter inputs, with k
        /// fixed at 2. Otherwise the selected model's table is indexed by the selected range.
        /// </summary>
        private double[] GetRowFromTable()
        {
            if (UnspecifiedOption.BoolValue)
                return new double[] { GetInput("Acc").InputUnit[FactorUnits.PerCent], (double)GetInput("T_eff").InputUnit, (double)GetInput("P_eff").InputUnit, 2 };

            // GetDataTable returns null when no model is selected; that case falls through to the
            // null return below.
            var dataTable = GetDataTable();

            if (dataTable != null)
            {
                var rangeIndex = GetRangeIndex();

                // A -1 from GetRangeIndex, or an index beyond the table, yields null, which
                // AlteredRow turns into zeros.
                if (rangeIndex >= 0 && rangeIndex < dataTable.Length)
                {
                    // The clone keeps AlterRow's in-place rewrite out of the shared field arrays;
                    // without it, each recalculation would rescale the stored column 0 again, for
                    // example FDM's 1 becoming 0.125 and then 0.015625.
                    return (double[])dataTable[rangeIndex].Clone();
                }
            }
            

            return null;
        }

        // Gets the index of the selected option in the active Range OptionGroup
        private int GetRangeIndex()
        {
            // Scans the groups whose Name is Range in list order. It returns the position of the
            // selected option in the first group that reports IsActive, or -1 when no range group
            // is active.
            var tempGroup = OptionGroups.Where(x => x.Name == "Range").ToList();

            if (tempGroup != null)
            {
                foreach (var group in tempGroup)
                {
                    OptionGroup tempRange = (OptionGroup)group;

                    if (tempRange.IsActive)
                    {
                        return tempRange.Options.IndexOf(tempRange.Options.Where(x => x.BoolValue).FirstOrDefault());
                    }
                }

            }
            return -1;
        }

        /// <summary>
        /// Finds the selected model in the selected manufacturer's group and returns the row table
        /// attached to it. Unspecified, or a group with nothing selected, gives null.
        /// </summary>
        private double[][] GetDataTable()
        {
            Option option;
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
            else if (RheonikOption.BoolValue)
            {
                option = (Option)RheonikModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else
            {
                option = null;
            }

            if (option != null)
            {
                // The cast requires every model option to carry a jagged double array as its data,
                // as all the AddDataOption calls above supply.
                return (double[][])option.AttachedData;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Builds the budget table for the calculated case, one row per contribution, from the ui
        /// and divisor arrays of CalculateOutputs. In the User case it clears the tables and
        /// returns before calling CalculateOutputs, whose single-array result there has no index 1
        /// or 2.
        /// </summary>
        private void UpdateInputTable()
        {
            if (GetOptionGroup("Uncertainty").GetOption("User").BoolValue)
            {
                InputTables = null;
                return;
            }

            DataTable table = CommonFunctions.CreateInputTableAndColumns();

            // The unit label is always the kg/m³ description, whichever unit the Dens input is
            // shown in.
            string uts = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            var outputs = CalculateOutputs();

            // Index 1 holds the absolute terms ui and index 2 their divisors. Here inuse names the
            // ui array, not the transmitter row.
            double[] inuse = outputs[1];
            double[] row = outputs[2];
            double resU = 0;
            DataRow dr = table.NewRow();

            // The columns hold the symbol, the description, ui with its unit, the distribution,
            // the divisor, ui divided by the divisor, the sensitivity 1, and the contribution,
            // which with a sensitivity of 1 equals that quotient.
            dr[0] = "U(ac)";
            dr[1] = "Reference accuracy";
            dr[2] = inuse[0].ToString() + uts;
            dr[3] = "Normal";
            dr[4] = row[0];
            dr[5] = (inuse[0] / row[0]).ToString() + uts;
            dr[6] = 1;
            dr[7] = inuse[0] / row[0];
            table.Rows.Add(dr);
            // For example, CMF2400S at CMF025 with dens 800 gives ui 0.2 over k 2, so 0.1 is shown
            // and 0.01 is added to resU.
            resU += Math.Pow(inuse[0] / row[0] * 1, 2);

            // Drift uses √3 as its divisor, matching the Rectangular label. The labels stay
            // aligned with the divisors only while Fun_DT_Unc keeps the order ac, d, temp, press,
            // cal, tol, inst, freq.
            dr = table.NewRow();
            dr[0] = "U(d)";
            dr[1] = "Drift";
            dr[2] = inuse[1].ToString() + uts;
            dr[3] = "Rectangular";
            dr[4] = row[1];
            dr[5] = (inuse[1] / row[1]).ToString() + uts;
            dr[6] = 1;
            dr[7] = inuse[1] / row[1];
            table.Rows.Add(dr);
            resU += Math.Pow(inuse[1] / row[1] * 1, 2);

            dr = table.NewRow();
            dr[0] = "U(temp)";
            dr[1] = "Temperature effect";
            dr[2] = inuse[2].ToString() + uts;
            dr[3] = "Normal";
            dr[4] = row[2];
            dr[5] = (inuse[2] / row[2]).ToString() + uts;
            dr[6] = 1;
            dr[7] = inuse[2] / row[2];
            table.Rows.Add(dr);
            resU += Math.Pow(inuse[2] / row[2] * 1, 2);

            // A negative ui, from an operating pressure or temperature below the calibration
            // value, shows as negative here, but its square in resU is positive.
            dr = table.NewRow();
            dr[0] = "U(press)";
            dr[1] = "Pressure effect";
            dr[2] = inuse[3].ToString() + uts;
            dr[3] = "Normal";
            dr[4] = row[3];
            dr[5] = (inuse[3] / row[3]).ToString() + uts;
            dr[6] = 1;
            dr[7] = inuse[3] / row[3];
            table.Rows.Add(dr);
            resU += Math.Pow(inuse[3] / row[3] * 1, 2);

            // The calibration reference term is divided by a fixed 2, not by the row's k.
            dr = table.NewRow();
            dr[0] = "U(cal)";
            dr[1] = "Transmitter calibration reference uncertainty";
            dr[2] = inuse[4].ToString() + uts;
            dr[3] = "Normal";
            dr[4] = row[4];
            dr[5] = (inuse[4] / row[4]).ToString() + uts;
            dr[6] = 1;
            dr[7] = inuse[4] / row[4];
            table.Rows.Add(dr);
            resU += Math.Pow(inuse[4] / row[4] * 1, 2);

            dr = table.NewRow();
            dr[0] = "U(tol)";
            dr[1] = "Transmitter calibration acceptability tolerance";
            dr[2] = inuse[5].ToString() + uts;
            dr[3] = "Rectangular";
            dr[4] = row[5];
            dr[5] = (inuse[5] / row[5]).ToString() + uts;
            dr[6] = 1;
            dr[7] = inuse[5] / row[5];
            table.Rows.Add(dr);
            resU += Math.Pow(inuse[5] / row[5] * 1, 2);

            dr = table.NewRow();
            dr[0] = "U(inst)";
            dr[1] = "Installation effects";
            dr[2] = inuse[6].ToString() + uts;
            dr[3] = "Rectangular";
            dr[4] = row[6];
            dr[5] = (inuse[6] / row[6]).ToString() + uts;
            dr[6] = 1;
            dr[7] = inuse[6] / row[6];
            table.Rows.Add(dr);
            resU += Math.Pow(inuse[6] / row[6] * 1, 2);

            dr = table.NewRow();
            dr[0] = "U(freq)";
            dr[1] = "Frequency signal conversion";
            dr[2] = inuse[7].ToString() + uts;
            dr[3] = "Rectangular";
            dr[4] = row[7];
            dr[5] = (inuse[7] / row[7]).ToString() + uts;
            dr[6] = 1;
            dr[7] = inuse[7] / row[7];
            table.Rows.Add(dr);
            resU += Math.Pow(inuse[7] / row[7] * 1, 2);

            // Blank spacer row before the total.
            dr = table.NewRow();
            table.Rows.Add(dr);

            // √resU is the root-sum-square of the contributions, computed here separately from the
            // combination inside Fun_DT_Unc.
            dr = table.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(resU);
            table.Rows.Add(dr);

            // Replaces any earlier table list as a whole.
            InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = table } };
        }

        /// <summary>
        /// Builds the one-row summary, showing each density output in the unit chosen for the Dens
        /// input and the relative output in percent.
        /// </summary>
        private void UpdateOutputTable()
        {
            var m = GetInput("Dens").Units;
            string mu = EnumHelper.GetDescription(m);

            DataTable table = CommonFunctions.CreateOutputTableAndColumns();

            DataRow dr = table.NewRow();
            dr[0] = "ρ";
            dr[1] = "Density";
            dr[2] = $"{GetOutput("Dens").OutputUnit[m]} {mu}";
            dr[3] = $"{GetOutput("StdAbsUnc").OutputUnit[m]} {mu}";
            dr[4] = "Normal";
            // Shows the k input, which in the calculated case is not the coverage factor taken
            // from the row.
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = $"{GetOutput("ExpAbsUnc").OutputUnit[m]} {mu}";
            dr[7] = $"{GetOutput("ExpRelUnc").OutputUnit[FactorUnits.PerCent]} %";
            table.Rows.Add(dr);

            OutputTable = table;
        }
        
        /// <summary>
        /// Turns each source into an absolute density term ui, pairs it with a divisor, sets every
        /// sensitivity to 1, and passes all three to CommonFunctions.Fun_Comb_Unc. It returns
        /// {combined, ui, divisors, sensitivities}: the outputs read combined, and UpdateInputTable
        /// reads ui and divisors. Being static, it depends only on its arguments.
        /// </summary>
        public static double[][] Fun_DT_Unc(double dens, double deltaT, double deltaP, double Ucalref, double Ucaltol, double Uinst, double Usig, double drift, double[] inuse)
        {
            // Method to estimate the measurement uncertainty associated with a density measurement
            // Calculation is independent of manufacturer/model

            // Create all the stuff needed for combination
            double[] ui = new double[8];
            double[] sensitivity_coefficients = new double[8];
            double[] u_modifier = new double[8];

            // Column 0 is a percentage of reading, so 0.025 % at 800 gives 0.2; the factor inputs
            // in the following lines multiply density without that division.
            ui[0] = (inuse[0] / 100) * dens;
            ui[1] = drift * dens;
            // The temperature and pressure terms are coefficient times difference. They are zero
            // when operating and calibration conditions match, and negative when operation is
            // below calibration.
            ui[2] = deltaT * inuse[1];
            ui[3] = deltaP * inuse[2];
            ui[4] = Ucalref * dens;
            ui[5] = Ucaltol * dens;
            ui[6] = Uinst * dens;
            ui[7] = Usig * dens;

            // The row's coverage factor divides the accuracy, temperature and pressure terms; the
            // zero row from AlteredRow gives k = 0 here.
            double k = inuse[3];
            double sqrt3 = Math.Sqrt(3);
            double divider = k;
            // The order is ac, drift, temp, press, cal, tol, inst, freq: k for the terms taken
            // from the row, 2 for the calibration reference, and √3 for the rest.
            double[] divisors = { divider, sqrt3, divider, divider, 2, sqrt3, sqrt3, sqrt3 };

            for (int i = 0; i < ui.Length; i++)
            {   // All terms (sensitivities)ci set to 1
                // With every coefficient at 1, each contribution equals its ui divided by its
                // divisor.
                sensitivity_coefficients[i] = 1;
            }

            // Combine them together
            double[] combined = CommonFunctions.Fun_Comb_Unc(ui, divisors, sensitivity_coefficients, dens, 2);

            // UpdateInputTable relies on this order, with index 1 as ui and index 2 as the
            // divisors.
            return new double[][] { combined, ui, divisors, sensitivity_coefficients };
        }
        #endregion
    }
}
