/*
 * Estimates the measurement uncertainty of a differential-pressure transmitter from stored
 * specification figures and the user's process and calibration inputs. InitOptionGroups and
 * InitActivations build a chain of choices: signal, manufacturer, model, range. GetDataTable finds
 * the selected model's attached table, GetRangeIndex gives the row position, and GetRowFromTable
 * copies that row, or builds one from manual inputs when Unspecified is chosen. AlterRow rewrites
 * the span-dependent entries of the copy, and Fun_PT_Unc turns it into component uncertainties and
 * combined results. CalculateOutputs feeds the output getters and the two table builders, and each
 * getter recomputes from the current selections when read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Each option, model and range is held in a field so that AlterRow, GetDataTable and the
    /// activation wiring can test BoolValue directly. The jagged arrays below are attached to model
    /// options and are only read, because GetRowFromTable gives AlterRow a copy of one row to
    /// change.
    /// </summary>
    public class B002 : UncertaintyCalculation
    {
        /// <summary>
        /// Used as Title and as the description in the single row that UpdateOutputTable writes.
        /// </summary>
        public const string CalcTitle = "Differential Pressure";
        public const int CalcRevision = 1;
        /// <summary>
        /// Kept as a string and turned into LastModified by the constructor.
        /// </summary>
        public const string CalcLastModified = "07/10/2014";

        /// <summary>
        /// Coverage factor entered by the user. CalculateOutputs passes its value to Fun_PT_Unc as
        /// k, and UpdateOutputTable shows it. It is separate from the k stored at index 16 of each
        /// row, which only sets the divisors of the transmitter components.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Radio group of manufacturers. Its selection decides which model group GetDataTable
        /// searches and which branch of AlterRow rewrites the row.
        /// </summary>
        private OptionGroup ManufacturerOptions;
        /// <summary>
        /// Manufacturer options. Each one except Unspecified activates its own model group and the
        /// URL intermediate. AlterRow and GetDataTable test these options in a fixed order, so the
        /// first true one decides.
        /// </summary>
        private Option RosemountOption;
        private Option YokogawaOption;
        private Option ABBOption;
        private Option FoxboroOption;
        private Option HoneywellOption;
        private Option FujiOption;
        private Option SolartronISAOption;
        private Option AutrolOption;
        private Option HartmannBraunOption;
        private Option SolartronMobOption;
        /// <summary>
        /// Manual entry. GetDataTable returns null for it, and GetRowFromTable builds the row from
        /// the Transmitter inputs, which this option activates.
        /// </summary>
        private Option UnspecifiedOption;
        /// <summary>
        /// One model group per manufacturer. Each model option in these groups carries its
        /// specification table as attached data, which GetDataTable casts back to double[][].
        /// </summary>
        private OptionGroup RosemountModels;
        private OptionGroup YokogawaModels;
        private OptionGroup HoneywellModels;
        private OptionGroup ABBModels;
        private OptionGroup FoxboroModels;
        private OptionGroup AutrolModels;
        private OptionGroup HartmannBraunModels;
        private OptionGroup SolartronMobModels;
        private OptionGroup FujiModels;
        private OptionGroup SolartronISAModels;
        /// <summary>
        /// Model options created with AddDataOption. Each one's attached table has exactly one row
        /// per option of the model's range group, in the same order.
        /// </summary>
        private Option Rosemount_3051CD;
        private Option Rosemount_3051SCD;
        private Option Rosemount_3051L;
        private Option Rosemount_1151DPSmart;
        private Option Rosemount_1151DPAna;
        private Option Rosemount_1151HPSmart;
        private Option Rosemount_1151HPAna;
        private Option Rosemount_3095M;
        private Option Rosemount_2051CD;
        private Option Rosemount_2051L;
        private Option Rosemount_DVS205;
        private Option Yokogawa_EJA110A;
        private Option Yokogawa_EJA118W;
        private Option Yokogawa_EJA130A;
        private Option Yokogawa_EJX110A;
        private Option Yokogawa_EJX130A;
        private Option Yokogawa_EJX210A;
        private Option Yokogawa_EJX910A;
        private Option Yokogawa_EJX930A;
        private Option Honeywell_ST3000100Dig;
        private Option Honeywell_ST3000100Ana;
        private Option Honeywell_ST3000900Dig;
        private Option Honeywell_ST3000900Ana;
        private Option ABB_2600T264DS;
        private Option ABB_2600T264DF;
        private Option ABB_2600T264BS;
        private Option ABB_2600T265DS;
        private Option ABB_600T621D;
        private Option ABB_KSB;
        private Option ABB_KSC;
        private Option ABB_2010TC;
        private Option Foxboro_IDP10Ana;
        private Option Foxboro_IDP10Field;
        private Option Foxboro_IDP10Hart;
        private Option Foxboro_IDP25;
        private Option Foxboro_IDP50;
        private Option Autrol_APT3100;
        private Option Autrol_APT3700;
        private Option Hartmann_ASK800;
        private Option SolartronMob_4301;
        private Option SolartronMob_4301HP;
        private Option Fuji_FCXAIII;
        private Option Fuji_FCXAIIIHighAcc;
        private Option SolatronISA_SST1505DP;
        /// <summary>
        /// Range groups. GetRangeIndex finds the active one and returns the position of its
        /// selected option, which is used directly as the row index into the model's table.
        /// </summary>
        private OptionGroup Rosemount_3051CDRanges;
        private OptionGroup Rosemount_3051SCDRanges;
        private OptionGroup Rosemount_3051LRanges;
        private OptionGroup Rosemount_1151DPSmartRanges;
        private OptionGroup Rosemount_1151DPAnaRanges;
        private OptionGroup Rosemount_1151HPSmartRanges;
        private OptionGroup Rosemount_1151HPAnaRanges;
        private OptionGroup Rosemount_3095MRanges;
        private OptionGroup Rosemount_2051CDRanges;
        private OptionGroup Rosemount_2051LRanges;
        private OptionGroup Rosemount_DVS205Ranges;
        private OptionGroup Yokogawa_EJA110ARanges;
        private OptionGroup Yokogawa_EJA118WRanges;
        private OptionGroup Yokogawa_EJA130ARanges;
        private OptionGroup Yokogawa_EJX110ARanges;
        private OptionGroup Yokogawa_EJX130ARanges;
        private OptionGroup Yokogawa_EJX210ARanges;
        private OptionGroup Yokogawa_EJX910ARanges;
        private OptionGroup Yokogawa_EJX930ARanges;
        private OptionGroup Honeywell_ST3000100DigRanges;
        private OptionGroup Honeywell_ST3000100AnaRanges;
        private OptionGroup Honeywell_ST3000900DigRanges;
        private OptionGroup Honeywell_ST3000900AnaRanges;
        private OptionGroup ABB_2600T264DSRanges;
        private OptionGroup ABB_2600T264DFRanges;
        private OptionGroup ABB_2600T264BSRanges;
        private OptionGroup ABB_2600T265DSRanges;
        private OptionGroup ABB_600T621DRanges;
        private OptionGroup ABB_KSBRanges;
        private OptionGroup ABB_KSCRanges;
        private OptionGroup ABB_2010TCRanges;
        private OptionGroup Foxboro_IDP10AnaRanges;
        private OptionGroup Foxboro_IDP10FieldRanges;
        private OptionGroup Foxboro_IDP10HartRanges;
        private OptionGroup Foxboro_IDP25Ranges;
        private OptionGroup Foxboro_IDP50Ranges;
        private OptionGroup Autrol_APT3100Ranges;
        private OptionGroup Autrol_APT3700Ranges;
        private OptionGroup Hartmann_ASK800Ranges;
        private OptionGroup SolartronMob_4301Ranges;
        private OptionGroup SolartronMob_4301HPRanges;
        private OptionGroup Fuji_FCXAIIIRanges;
        private OptionGroup Fuji_FCXAIIIHighAccRanges;
        private OptionGroup SolatronISA_SST1505DPRanges;
        /// <summary>
        /// Digital signal. With this choice the budget has seven components and PD_Div has seven
        /// divisors.
        /// </summary>
        private Option digitalOption;
        /// <summary>
        /// Analogue signal. When its BoolValue is true, CalculateOutputs uses signal 1, which adds
        /// the resistor and ADC components and two more √3 divisors.
        /// </summary>
        private Option analogueOption;
        /// <summary>
        /// Differential-pressure input. Its Units also set the display unit that UpdateInputTable
        /// and UpdateOutputTable convert their values into.
        /// </summary>
        private Input diffPressureInput;

        private double[] Coefficients = { 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        #region data tables

        #region rosemount tables

        /// <summary>
        /// Rows follow the Rosemount_3051CDRanges order: 0, 1, 2, 3, 4, H2, H3, H4. In every table
        /// Fun_PT_Unc reads the following entries. [0] is URL in bar. [1] or [3] is the reference
        /// accuracy in % span, chosen by comparing span with URL/[2]. [4] is drift on a 60 basis in
        /// % URL, and [5] is the supply effect per volt. [6]/[7] or [9]/[10] are the ambient URL
        /// and span parts, split by URL/[8]. [11]/[12] or [14]/[15] are the static URL and span
        /// parts, split by URL/[13]. [16] is k. For this table AlterRow adds [17] to the low-span
        /// accuracy.
        /// </summary>
        private double[][] R3051CD = {
                                         new[]
                                             {
                                                 0.0075, 0.1, 2.0, 0.008, 1.0, 0.005, 0.25, 0.05, 1000.0, 0.25,
                                                 0.05, 1.25, 0.75, 1000.0, 0.125, 0.075, 3.0, 0.0, 1.5
                                             },
                                         new[]
                                             {
                                                 0.0623, 0.1, 15.0, 0.031, 1.0, 0.005, 0.1, 0.25, 1000.0, 0.1,
                                                 0.25, 0.25, 0.2, 1000.0, 0.25, 0.2, 3.0, 0.025, 0.4
                                             },
                                         new[]
                                             {
                                                 0.623, 0.065, 10.0, 0.077, 0.125, 0.005, 0.0125, 0.0625, 5.0, 0.025,
                                                 0.125, 0.05, 0.05, 1000.0, 0.05, 0.05, 3.0, 0.015, 0.1
                                             },
                                         new[]
                                             {
                                                 2.49, 0.065, 10.0, 0.264, 0.125, 0.005, 0.0125, 0.0625, 5.0, 0.025,
                                                 0.125, 0.05, 0.05, 1000.0, 0.05, 0.05, 3.0, 0.015, 0.1
                                             },
                                         new[]
                                             {
                                                 20.6, 0.065, 10.0, 2.075, 0.125, 0.005, 0.0125, 0.0625, 5.0, 0.025,
                                                 0.125, 0.2348, 0.2, 1000.0, 0.2348, 0.2, 3.0, 0.015, 0.0
                                             },
                                         new[]
                                             {
                                                 0.623, 0.04, 5.0, 0.077, 0.125, 0.005, 0.0125, 0.0625, 5.0, 0.025,
                                                 0.125, 0.05, 0.05, 1000.0, 0.05, 0.05, 3.0, 0.015, 0.1
                                             },
                                         new[]
                                             {
                                                 2.49, 0.04, 5.0, 0.264, 0.125, 0.005, 0.0125, 0.0625, 5.0, 0.025,
                                                 0.125, 0.05, 0.05, 1000.0, 0.05, 0.05, 3.0, 0.015, 0.1
                                             },
                                         new[]
                                             {
                                                 20.6, 0.04, 5.0, 2.075, 0.125, 0.005, 0.0125, 0.0625, 5.0, 0.025,
                                                 0.125, 0.2348, 0.2, 1000.0, 0.2348, 0.2, 3.0, 0.015, 0.0
                                             }
                                     };

        /// <summary>
        /// Twelve rows in the Rosemount_3051SCDRanges order: Classic 0–4, Ultra 0–4, then the two
        /// flow ranges. AlterRow tests [6] &gt; 0 to choose its branch, so the flow rows, whose [6]
        /// is 0, get their accuracy and ambient figures rebuilt from ΔP/span. For the other rows
        /// the low-span accuracy is [17] + [18]·URL/span, and [19] is the static span coefficient,
        /// where 0 means a flat 0.2. For example, Ultra 2 with a 0.5 bar span gives 0.005 + 0.0035
        /// × 1.246 ≈ 0.00936 % span.
        /// </summary>
        private double[][] R3051SCD = {
                                          new[]
                                              {
                                                  0.0075, 0.1, 2.0, 0.008, 0.125, 0.005, 0.25, 0.05, 30.0, 0.25, 0.05,
                                                  1.25, 0.75, 1000.0, 1.25, 0.75, 3.0, 0.0, 0.05, 1.5
                                              },
                                          new[]
                                              {
                                                  0.0623, 0.1, 15.0, 0.031, 0.125, 0.005, 0.1, 0.25, 50.0, 0.1, 0.25,
                                                  0.25, 0.2, 1000.0, 0.25, 0.2, 3.0, 0.025, 0.005, 0.4
                                              },
                                          new[]
                                              {
                                                  0.623, 0.055, 10.0, 0.077, 0.125, 0.005, 0.0125, 0.0625, 5.0, 0.025,
                                                  0.125, 0.1174, 0.05, 1000.0, 0.1174, 0.05, 3.0, 0.015, 0.005, 0.1
                                              },
                                          new[]
                                              {
                                                  2.49, 0.055, 10.0, 0.264, 0.125, 0.005, 0.0125, 0.0625, 5.0, 0.025,
                                                  0.125, 0.1174, 0.05, 1000.0, 0.1174, 0.05, 3.0, 0.015, 0.005, 0.1
                                              },
                                          new[]
                                              {
                                                  20.6, 0.055, 10.0, 2.075, 0.125, 0.005, 0.0125, 0.0625, 5.0, 0.025,
                                                  0.125, 0.2348, 0.2, 1000.0, 0.2348, 0.2, 3.0, 0.015, 0.005, 0.0
                                              },
                                          new[]
                                              {
                                                  0.0075, 0.09, 2.0, 0.007, 0.1, 0.005, 0.25, 0.05, 30.0, 0.25, 0.05,
                                                  1.25, 0.75, 1000.0, 1.25, 0.75, 3.0, 0.0, 0.045, 1.5
                                              },
                                          new[]
                                              {
                                                  0.0623, 0.09, 15.0, 0.021, 0.1, 0.005, 0.1, 0.25, 50.0, 0.1, 0.25,
                                                  0.25, 0.2, 1000.0, 0.25, 0.2, 3.0, 0.015, 0.005, 0.4
                                              },
                                          new[]
                                              {
                                                  0.623, 0.025, 10.0, 0.049, 0.1, 0.005, 0.009, 0.025, 10.0, 0.018,
                                                  0.08, 0.0674, 0.025, 1000.0, 0.0674, 0.025, 3.0, 0.005, 0.0035, 0.05
                                              },
                                          new[]
                                              {
                                                  2.49, 0.025, 10.0, 0.179, 0.1, 0.005, 0.009, 0.025, 10.0, 0.018,
                                                  0.08, 0.0674, 0.025, 1000.0, 0.0674, 0.025, 3.0, 0.005, 0.0035, 0.05
                                              },
                                          new[]
                                              {
                                                  20.6, 0.025, 10.0, 1.447, 0.1, 0.005, 0.009, 0.025, 10.0, 0.018,
                                                  0.08, 0.2348, 0.2, 1000.0, 0.2348, 0.2, 3.0, 0.005, 0.0035, 0.0
                                              },
                                          new[]
                                              {
                                                  0.623, 0.02, 8.0, 0.0487, 0.1, 0.005, 0.0, 0.065, 100.0, 0.0,
                                                  0.298, 0.0674, 0.025, 1000.0, 0.0674, 0.025, 3.0, 0.0, 0.0, 0.05
                                              },
                                          new[]
                                              {
                                                  2.49, 0.02, 8.0, 0.1345, 0.1, 0.005, 0.0, 0.065, 100.0, 0.0, 0.996,
                                                  0.0674, 0.025, 1000.0, 0.0674, 0.025, 3.0, 0.0, 0.0, 0.05
                                              }
                                      };

        /// <summary>
        /// Ranges 2, 3 and 4. Only URL, accuracy, drift, supply effect and k are non-zero, so the
        /// ambient and static terms come out as zero. AlterRow replaces the stored [3] with 0.025 +
        /// 0.005·URL/span.
        /// </summary>
        private double[][] R3051L = {
                new[] { 0.623, 0.075, 10.0, 0.077, 0.1, 0.005, 0.0, 0.0, 5.0, 0.0, 0.0, 0.0, 0.0, 1000.0, 0.0, 0.0, 3.0, 0.0, 0.0},
                new[] { 2.49, 0.075, 10.0, 0.264, 0.1, 0.005, 0.0, 0.0, 5.0, 0.0, 0.0, 0.0, 0.0, 1000.0, 0.0, 0.0, 3.0, 0.0, 0.0},
                new[] { 20.6, 0.075, 10.0, 2.075, 0.1, 0.005, 0.0, 0.0, 5.0, 0.0, 0.0, 0.0, 0.0, 1000.0, 0.0, 0.0, 3.0, 0.0, 0.0}};

        /// <summary>
        /// Ranges 3 to 6. AlterRow overwrites [3] with 0.02·URL/span − 0.1 and sets the static span
        /// parts to [17]·ΔP/span. For example, URL 0.075 bar and span 0.01 bar give 0.02 × 7.5 −
        /// 0.1 = 0.05 % span.
        /// </summary>
        private double[][] R1151DPSmart = {
                                              new double[]
                                                  {
                                                      0.075, 0.075, 10.0, -0.07, 0.25, 0.005, 0.2, 0.18, 1000.0, 0.2,
                                                      0.18, 0.25, 0.25, 1000.0, 0.25, 0.25, 2.0, 0.5
                                                  },
                                              new double[]
                                                  {
                                                      0.373, 0.075, 10.0, 0.049, 0.25, 0.005, 0.1, 0.09, 1000.0, 0.1,
                                                      0.09, 0.125, 0.125, 1000.0, 0.125, 0.125, 2.0, 0.25
                                                  },
                                              new double[]
                                                  {
                                                      1.865, 0.075, 10.0, 0.646, 0.25, 0.005, 0.1, 0.09, 1000.0, 0.1,
                                                      0.09, 0.125, 0.125, 1000.0, 0.125, 0.125, 2.0, 0.25
                                                  },
                                              new double[]
                                                  {
                                                      6.895, 0.075, 10.0, 2.658, 0.25, 0.005, 0.1, 0.09, 1000.0, 0.1,
                                                      0.09, 0.25, 0.125, 1000.0, 0.25, 0.125, 2.0, 0.25
                                                  }
                                          };

        /// <summary>
        /// Ranges 3 to 6 for the analogue variant. [2] is 1000, so [1] applies whenever span
        /// exceeds URL/1000, and [1] equals [3] in every row. AlterRow only derives the static span
        /// parts from [17]·ΔP/span.
        /// </summary>
        private double[][] R1151DPAnalogue = {
                                                 new double[]
                                                     {
                                                         0.075, 0.2, 1000.0, 0.2, 2.0, 0.005, 0.5, 0.5, 1000.0, 0.5, 0.5,
                                                         0.25, 0.25, 1000.0, 0.25, 0.25, 2.0, 0.5
                                                     },
                                                 new double[]
                                                     {
                                                         0.373, 0.2, 1000.0, 0.2, 2.0, 0.005, 0.25, 0.25, 1000.0, 0.25,
                                                         0.25, 0.125, 0.125, 1000.0, 0.125, 0.125, 2.0, 0.25
                                                     },
                                                 new double[]
                                                     {
                                                         1.865, 0.2, 1000.0, 0.2, 2.0, 0.005, 0.25, 0.25, 1000.0, 0.25,
                                                         0.25, 0.125, 0.125, 1000.0, 0.125, 0.125, 2.0, 0.25
                                                     },
                                                 new double[]
                                                     {
                                                         6.895, 0.25, 1000.0, 0.25, 2.5, 0.005, 0.25, 0.25, 1000.0, 0.25,
                                                         0.25, 0.25, 0.125, 1000.0, 0.25, 0.125, 2.0, 0.25
                                                     }
                                             };

        /// <summary>
        /// Ranges 3 to 6. The rows end at [16], so AlterRow uses a fixed 0.25·ΔP/span for the
        /// static span parts and recomputes [3] with the same formula as for the DP Smart model.
        /// </summary>
        private double[][] R1151HPSmart = {
                                              new double[]
                                                  {
                                                      0.075, 0.075, 10.0, -0.07, 0.625, 0.005, 0.2, 0.18, 1000.0, 0.2,
                                                      0.18, 0.4444, 0.125, 1000.0, 0.4444, 0.125, 2.0
                                                  },
                                              new double[]
                                                  {
                                                      0.373, 0.075, 10.0, 0.049, 0.625, 0.005, 0.1, 0.09, 1000.0, 0.1,
                                                      0.09, 0.4444, 0.125, 1000.0, 0.4444, 0.125, 2.0
                                                  },
                                              new double[]
                                                  {
                                                      1.865, 0.075, 10.0, 0.646, 0.625, 0.005, 0.1, 0.09, 1000.0, 0.1,
                                                      0.09, 0.4444, 0.125, 1000.0, 0.4444, 0.125, 2.0
                                                  },
                                              new double[]
                                                  {
                                                      6.895, 0.075, 10.0, 2.658, 0.625, 0.005, 0.1, 0.09, 1000.0, 0.1,
                                                      0.09, 0.4444, 0.125, 1000.0, 0.4444, 0.125, 2.0
                                                  }
                                          };

        /// <summary>
        /// Ranges 3 to 6. This is like the DP analogue table, but the rows end at [16], so
        /// AlterRow's static coefficient is a fixed 0.25.
        /// </summary>
        private double[][] R1151HPAnalogue = {
                                                 new double[]
                                                     {
                                                         0.075, 0.2, 1000.0, 0.2, 2.0, 0.005, 0.5, 0.5, 1000.0, 0.5, 0.5,
                                                         0.4444, 0.125, 1000.0, 0.4444, 0.125, 2.0
                                                     },
                                                 new double[]
                                                     {
                                                         0.373, 0.2, 1000.0, 0.2, 2.0, 0.005, 0.25, 0.25, 1000.0, 0.25,
                                                         0.25, 0.4444, 0.125, 1000.0, 0.4444, 0.125, 2.0
                                                     },
                                                 new double[]
                                                     {
                                                         1.865, 0.2, 1000.0, 0.2, 2.0, 0.005, 0.25, 0.25, 1000.0, 0.25,
                                                         0.25, 0.4444, 0.125, 1000.0, 0.4444, 0.125, 2.0
                                                     },
                                                 new double[]
                                                     {
                                                         6.895, 0.25, 1000.0, 0.25, 2.5, 0.005, 0.25, 0.25, 1000.0, 0.25,
                                                         0.25, 0.4444, 0.125, 1000.0, 0.4444, 0.125, 2.0
                                                     }
                                             };

        /// <summary>
        /// Rows for ranges 1, 2 and 3 and the two flow ranges. The last two rows hold 0 at [6],
        /// which sends AlterRow to the branch that rebuilds [1], [3], [7] and [10] from ΔP/span.
        /// The other rows get [3] = 0.025 + 0.005·URL/span.
        /// </summary>
        private double[][] R3095M = {
                new[] { 0.0623, 0.1, 15.0, 0.031, 1.0, 0.005, 0.2, 0.25, 30.0, 0.24, 0.15, 0.0625, 0.5, 1000.0, 0.0625, 0.5, 3.0 },
                new[] { 0.623, 0.075, 10.0, 0.087, 0.125, 0.005, 0.025, 0.125, 30.0, 0.035, 0.175, 0.05, 0.2, 1000.0, 0.05, 0.2, 3.0 },
                new[] { 2.49, 0.075, 10.0, 0.274, 0.125, 0.005, 0.025, 0.125, 30.0, 0.035, 0.175, 0.05, 0.2, 1000.0, 0.05, 0.2, 3.0 },
                new[] { 0.623, 0.025, 3.0, 0.2057, 0.125, 0.005, 0.0, 0.065, 3.0, 0.0, 0.455, 0.05, 0.2, 1000.0, 0.05, 0.2, 3.0 },
                new[] { 2.49, 0.025, 3.0, 0.7471, 0.125, 0.005, 0.0, 0.065, 3.0, 0.0, 1.743, 0.05, 0.2, 1000.0, 0.05, 0.2, 3.0 }};

        /// <summary>
        /// Nine rows: ranges 1–5, then H2–H5. AlterRow adds [17] to 0.005·URL/span for the low-span
        /// accuracy. It uses [18] as the static span coefficient, falling back to 0.2 where [18] is
        /// 0 (ranges 4, 5, H4 and H5).
        /// </summary>
        private double[][] R2051CD = {
                                         new[]
                                             {
                                                 0.0623, 0.1, 15.0, 0.031, 1.0, 0.005, 0.2, 0.5, 1000.0, 0.2, 0.5, 0.5,
                                                 0.2, 1000.0, 0.5, 0.2, 3.0, 0.025, 0.4
                                             },
                                         new[]
                                             {
                                                 0.62, 0.075, 10.0, 0.087, 0.25, 0.005, 0.025, 0.125, 5.0, 0.05, 0.25,
                                                 0.1, 0.05, 1000.0, 0.1, 0.05, 3.0, 0.025, 0.1
                                             },
                                         new[]
                                             {
                                                 2.49, 0.075, 10.0, 0.274, 0.25, 0.005, 0.025, 0.125, 5.0, 0.05, 0.25,
                                                 0.1, 0.05, 1000.0, 0.1, 0.05, 3.0, 0.025, 0.1
                                             },
                                         new[]
                                             {
                                                 20.6, 0.075, 10.0, 2.085, 0.25, 0.005, 0.025, 0.125, 5.0, 0.05,
                                                 0.25, 0.2348, 0.2, 1000.0, 0.2348, 0.2, 3.0, 0.025, 0.0
                                             },
                                         new[]
                                             {
                                                 137.9, 0.075, 10.0, 13.815, 0.25, 0.005, 0.025, 0.125, 5.0, 0.05,
                                                 0.25, 0.2348, 0.2, 1000.0, 0.2348, 0.2, 3.0, 0.025, 0.0
                                             },
                                         new[]
                                             {
                                                 0.62, 0.065, 10.0, 0.077, 0.125, 0.005, 0.025, 0.125, 5.0, 0.05,
                                                 0.25, 0.1, 0.05, 1000.0, 0.1, 0.05, 3.0, 0.015, 0.1
                                             },
                                         new[]
                                             {
                                                 2.49, 0.065, 10.0, 0.264, 0.125, 0.005, 0.025, 0.125, 5.0, 0.05,
                                                 0.25, 0.1, 0.05, 1000.0, 0.1, 0.05, 3.0, 0.015, 0.1
                                             },
                                         new[]
                                             {
                                                 20.6, 0.065, 10.0, 2.075, 0.125, 0.005, 0.025, 0.125, 5.0, 0.05,
                                                 0.25, 0.2348, 0.2, 1000.0, 0.2348, 0.2, 3.0, 0.015, 0.0
                                             },
                                         new[]
                                             {
                                                 137.9, 0.065, 10.0, 13.805, 0.125, 0.005, 0.025, 0.125, 5.0, 0.05,
                                                 0.25, 0.2348, 0.2, 1000.0, 0.2348, 0.2, 3.0, 0.015, 0.0
                                             }
                                     };

        /// <summary>
        /// Ranges 2–4. The ambient and static figures are zero, and [17] is the offset that
        /// AlterRow adds to 0.005·URL/span.
        /// </summary>
        private double[][] R2051L = {
                new[] { 0.62, 0.075, 10.0, 0.087, 0.25, 0.005, 0.0, 0.0, 5.0, 0.0, 0.0, 0.0, 0.0, 1000.0, 0.0, 0.0, 3.0, 0.025, 0.0 },
                new[] { 2.49, 0.075, 10.0, 0.274, 0.25, 0.005, 0.0, 0.0, 5.0, 0.0, 0.0, 0.0, 0.0, 1000.0, 0.0, 0.0, 3.0, 0.025, 0.0 },
                new[] { 20.6, 0.075, 10.0, 2.085, 0.25, 0.005, 0.0, 0.0, 5.0, 0.0, 0.0, 0.0, 0.0, 1000.0, 0.0, 0.0, 3.0, 0.025, 0.0 }};

        /// <summary>
        /// Rows for 205E 622 mbar, 205E 2.5 bar, 205P 622 mbar and 205P 2.5 bar. The two 205E rows
        /// store 0 at [3], which AlterRow turns into NaN. For those rows, any span at or below
        /// URL/10 gives a NaN reference accuracy.
        /// </summary>
        private double[][] RDVS205 = {
                new[] { 0.62, 0.1, 10.0, 0.0, 0.125, 0.005, 0.025, 0.125, 30.0, 0.035, 0.175, 0.05, 0.2, 1000.0, 0.05, 0.2, 3.0 },
                new[] { 2.49, 0.1, 10.0, 0.0, 0.125, 0.005, 0.025, 0.125, 30.0, 0.035, 0.175, 0.05, 0.2, 1000.0, 0.05, 0.2, 3.0 },
                new[] { 0.62, 0.075, 10.0, 0.087, 0.125, 0.005, 0.025, 0.125, 30.0, 0.035, 0.175, 0.05, 0.2, 1000.0, 0.05, 0.2, 3.0 },
                new[] { 2.49, 0.075, 10.0, 0.274, 0.125, 0.005, 0.025, 0.125, 30.0, 0.035, 0.175, 0.05, 0.2, 1000.0, 0.05, 0.2, 3.0}};

        #endregion

        #region yokogawa

        /// <summary>
        /// Capsules L, M and H. AlterRow builds the low-span accuracy as 0.025 + 0.05·[17]/span.
        /// For capsule M and a 0.5 bar span this is 0.025 + 0.05 × 0.1/0.5 = 0.035 % span.
        /// </summary>
        private double[][] REJA110A = {
                                          new[]
                                              {
                                                  0.1, 0.075, 3.333, 0.055, 0.1, 0.005, 0.09, 0.08, 1000.0, 0.09, 0.08,
                                                  0.104, 0.14, 1000.0, 0.104, 0.14, 3.0, 0.03
                                              },
                                          new[]
                                              {
                                                  1.0, 0.075, 10.0, 0.125, 0.1, 0.005, 0.02, 0.07, 1000.0, 0.02, 0.07,
                                                  0.028, 0.1, 1000.0, 0.028, 0.1, 3.0, 0.1
                                              },
                                          new[]
                                              {
                                                  5.0, 0.075, 5.0, 1.025, 0.1, 0.005, 0.015, 0.07, 1000.0, 0.015, 0.07,
                                                  0.028, 0.1, 1000.0, 0.028, 0.1, 3.0, 1.0
                                              }
                                      };

        /// <summary>
        /// Eight rows: capsules M and H for each of four wetted materials, in option order.
        /// AlterRow rescales [7] and [12] by fixed factors and recomputes [3], [10] and [15] from
        /// [17]. [17] is 0.2 in the M rows and 1.0 in the H rows.
        /// </summary>
        private double[][] REJA118W = {
                                          new[]
                                              {
                                                  1.0, 0.2, 5.0, 0.0, 0.0, 0.005, 0.0, 1.4, 5.0, 0.0, 0.0, 0.0, 0.14,
                                                  5.0, 0.0, 0.0, 3.0, 0.2
                                              },
                                          new[]
                                              {
                                                  5.0, 0.2, 5.0, 0.0, 0.0, 0.005, 0.0, 1.4, 5.0, 0.0, 0.0, 0.0, 0.14,
                                                  5.0, 0.0, 0.0, 3.0, 1.0
                                              },
                                          new[]
                                              {
                                                  1.0, 0.2, 5.0, 0.0, 0.0, 0.005, 0.0, 2.0, 5.0, 0.0, 0.0, 0.0, 0.4,
                                                  5.0, 0.0, 0.0, 3.0, 0.2
                                              },
                                          new[]
                                              {
                                                  5.0, 0.2, 5.0, 0.0, 0.0, 0.005, 0.0, 2.0, 5.0, 0.0, 0.0, 0.0, 0.4,
                                                  5.0, 0.0, 0.0, 3.0, 1.0
                                              },
                                          new[]
                                              {
                                                  1.0, 0.2, 5.0, 0.0, 0.0, 0.005, 0.0, 2.0, 5.0, 0.0, 0.0, 0.0, 0.4,
                                                  5.0, 0.0, 0.0, 3.0, 0.2
                                              },
                                          new[]
                                              {
                                                  5.0, 0.2, 5.0, 0.0, 0.0, 0.005, 0.0, 2.0, 5.0, 0.0, 0.0, 0.0, 0.4,
                                                  5.0, 0.0, 0.0, 3.0, 1.0
                                              },
                                          new[]
                                              {
                                                  1.0, 0.2, 5.0, 0.0, 0.0, 0.005, 0.0, 2.0, 5.0, 0.0, 0.0, 0.0, 0.4,
                                                  5.0, 0.0, 0.0, 3.0, 0.2
                                              },
                                          new[]
                                              {
                                                  5.0, 0.2, 5.0, 0.0, 0.0, 0.005, 0.0, 2.0, 5.0, 0.0, 0.0, 0.0, 0.4,
                                                  5.0, 0.0, 0.0, 3.0, 1.0
                                              }
                                      };

        /// <summary>
        /// Capsules M and H. The low-span formula is the same as for the EJA110A: 0.025 +
        /// 0.05·[17]/span.
        /// </summary>
        private double[][] REJA130A = {
                                          new[]
                                              {
                                                  1.0, 0.075, 10.0, 0.125, 0.5, 0.005, 0.02, 0.07, 1000.0, 0.02, 0.07,
                                                  0.028, 0.1, 1000.0, 0.028, 0.1, 3.0, 0.1
                                              },
                                          new[]
                                              {
                                                  5.0, 0.075, 5.0, 1.025, 0.5, 0.005, 0.015, 0.07, 1000.0, 0.015, 0.07,
                                                  0.028, 0.1, 1000.0, 0.028, 0.1, 3.0, 1.0
                                              }
                                      };

        /// <summary>
        /// Capsules L, M and H. AlterRow sets [3] = [17] + URL·[18]/span. For capsule L with a 0.05
        /// bar span this is 0.015 + 0.1 × 0.005/0.05 = 0.025 % span.
        /// </summary>
        private double[][] REJX110A = {
                                          new[]
                                              {
                                                  0.1, 0.04, 5.0, 0.025, 0.05, 0.005, 0.09, 0.055, 1000.0, 0.09, 0.055,
                                                  0.05, 0.075, 1000.0, 0.05, 0.075, 3.0, 0.015, 0.005
                                              },
                                          new[]
                                              {
                                                  1.0, 0.04, 10.0, 0.075, 0.05, 0.005, 0.009, 0.04, 1000.0, 0.009, 0.04,
                                                  0.02, 0.075, 1000.0, 0.02, 0.075, 3.0, 0.005, 0.0035
                                              },
                                          new[]
                                              {
                                                  5.0, 0.04, 7.14, 0.495, 0.05, 0.005, 0.0125, 0.04, 1000.0, 0.0125,
                                                  0.04, 0.028, 0.075, 1000.0, 0.028, 0.075, 3.0, 0.005, 0.0049
                                              }
                                      };

        /// <summary>
        /// Capsules M and H. The rows end at [17], which AlterRow multiplies by URL/span and adds
        /// to 0.005.
        /// </summary>
        private double[][] REJX130A = {
                                          new[]
                                              {
                                                  1.0, 0.04, 10.0, 0.075, 0.05, 0.005, 0.009, 0.07, 1000.0, 0.009, 0.07,
                                                  0.02, 0.075, 1000.0, 0.02, 0.075, 3.0, 0.0035
                                              },
                                          new[]
                                              {
                                                  5.0, 0.04, 7.14, 0.495, 0.05, 0.005, 0.0125, 0.07, 1000.0, 0.0125,
                                                  0.07, 0.028, 0.075, 1000.0, 0.028, 0.075, 3.0, 0.0049
                                              }
                                      };

        /// <summary>
        /// Capsules M and H. The stored [3] acts as a coefficient: AlterRow multiplies it by
        /// URL/span, adds [17], and writes the result back into [3].
        /// </summary>
        private double[][] REJX210A = {
                                          new[]
                                              {
                                                  1.0, 0.075, 10.0, 0.01, 0.5, 0.005, 0.056, 0.224, 1000.0, 0.056, 0.224,
                                                  0.07, 0.28, 1000.0, 0.07, 0.28, 3.0, 0.025, 0.0
                                              },
                                          new[]
                                              {
                                                  5.0, 0.075, 5.0, 0.005, 0.5, 0.005, 0.028, 0.14, 1000.0, 0.028, 0.14,
                                                  0.07, 0.28, 1000.0, 0.07, 0.28, 3.0, 0.025, 0.0
                                              }
                                      };

        /// <summary>
        /// Ranges L, M and H. The stored [3] is a coefficient on URL/span, with an offset of 0.015
        /// for L and 0.005 for M and H.
        /// </summary>
        private double[][] REJX910A = {
                                          new[]
                                              {
                                                  0.1, 0.04, 5.0, 0.005, 0.1, 0.005, 0.09, 0.055, 1000.0, 0.09, 0.055,
                                                  0.05, 0.075, 1000.0, 0.05, 0.075, 3.0
                                              },
                                          new[]
                                              {
                                                  1.0, 0.04, 10.0, 0.0035, 0.1, 0.005, 0.009, 0.04, 1000.0, 0.009, 0.04,
                                                  0.02, 0.075, 1000.0, 0.02, 0.075, 3.0
                                              },
                                          new[]
                                              {
                                                  5.0, 0.04, 7.14, 0.0049, 0.1, 0.005, 0.0125, 0.04, 1000.0, 0.0125,
                                                  0.04, 0.028, 0.075, 1000.0, 0.028, 0.075, 3.0
                                              }
                                      };

        /// <summary>
        /// Ranges M and H. The stored [3] is a coefficient on URL/span, added to 0.005.
        /// </summary>
        private double[][] REJX930A = {
                                          new[]
                                              {
                                                  1.0, 0.04, 10.0, 0.0035, 0.05, 0.005, 0.009, 0.07, 1000.0, 0.009, 0.07,
                                                  0.02, 0.075, 1000.0, 0.02, 0.075, 3.0
                                              },
                                          new[]
                                              {
                                                  5.0, 0.04, 7.14, 0.0049, 0.05, 0.005, 0.0125, 0.07, 1000.0, 0.0125,
                                                  0.07, 0.028, 0.075, 1000.0, 0.028, 0.075, 3.0
                                              }
                                      };

        #endregion

        #region honeywell

        /// <summary>
        /// Rows for STD120, STD125, STD130 and STD120 High Acc. AlterRow uses the extra entries
        /// [17]–[21] as follows: [3] = [17] + 0.001·[18]/span, [10] = 0.025 + 0.001·[19]/span, and
        /// [15] = [20] + 0.001·[21]/span. For STD120 with a 0.5 bar span, [3] = 0.0125 + 0.001 ×
        /// 3.1/0.5 = 0.0187 % span.
        /// </summary>
        private double[][] RST3000100Dig = {
                                               new[]
                                                   {
                                                       1.0, 0.0625, 16.0, 0.075, 0.05, 0.005, 0.0, 0.075, 8.0, 0.0,
                                                       0.15, 0.0, 0.15, 8.0, 0.0, 0.244, 2.0, 0.0125, 3.1, 6.25,
                                                       0.0875, 7.8125
                                                   },
                                               new[]
                                                   {
                                                       1.5, 0.05, 24.0, 0.059, 0.075, 0.005, 0.0, 0.075, 12.0, 0.0,
                                                       0.15, 0.0, 0.2, 12.0, 0.0, 0.294, 2.0, 0.0125, 2.325, 6.25,
                                                       0.1375, 7.8125
                                                   },
                                               new[]
                                                   {
                                                       7.0, 0.0625, 6.667, 0.126, 0.2, 0.005, 0.0, 0.075, 3.333, 0.0,
                                                       0.027, 0.0, 0.15, 3.333, 0.0, 0.09, 2.0, 0.125, 0.05, 0.1,
                                                       0.0875, 0.125
                                                   },
                                               new[]
                                                   {
                                                       1.0, 0.035, 16.0, 0.075, 0.05, 0.005, 0.0, 0.075, 8.0, 0.0,
                                                       0.15, 0.0, 0.15, 8.0, 0.0, 0.244, 2.0, 0.0125, 3.1, 6.25,
                                                       0.0875, 7.8125
                                                   }
                                           };

        /// <summary>
        /// Same row order and layout as the digital table. AlterRow's ambient span formula starts
        /// from 0.05 instead of 0.025 for this model.
        /// </summary>
        private double[][] RST3000100Anal = {
                                                new[]
                                                    {
                                                        1.0, 0.075, 16.0, 0.087, 0.05, 0.005, 0.0, 0.1, 8.0, 0.0,
                                                        0.175, 0.0, 0.15, 8.0, 0.0, 0.244, 2.0, 0.025, 3.1, 6.25,
                                                        0.0875, 7.8125
                                                    },
                                                new[]
                                                    {
                                                        1.5, 0.075, 24.0, 0.084, 0.075, 0.005, 0.0, 0.1, 12.0, 0.0,
                                                        0.175, 0.0, 0.2, 12.0, 0.0, 0.294, 2.0, 0.0375, 2.325, 6.25,
                                                        0.1375, 7.8125
                                                    },
                                                new[]
                                                    {
                                                        7.0, 0.075, 6.667, 0.251, 0.2, 0.005, 0.0, 0.1, 3.333, 0.0,
                                                        0.052, 0.0, 0.15, 3.333, 0.0, 0.015, 2.0, 0.25, 0.05, 0.1,
                                                        0.0125, 0.125
                                                    },
                                                new[]
                                                    {
                                                        1.0, 0.0375, 16.0, 0.087, 0.05, 0.005, 0.0, 0.1, 8.0, 0.0,
                                                        0.175, 0.0, 0.15, 8.0, 0.0, 0.244, 2.0, 0.025, 3.1, 6.25,
                                                        0.0875, 7.8125
                                                    }
                                            };

        /// <summary>
        /// Rows for STD924 and STD930. AlterRow uses [17] in the low-span accuracy and [18] in both
        /// the ambient and static span parts.
        /// </summary>
        private double[][] RST3000900Dig = {
                                               new[]
                                                   {
                                                       1.0, 0.0625, 16.0, 0.075, 0.075, 0.005, 0.0, 0.225, 8.0, 0.0,
                                                       0.45, 0.0, 0.3, 8.0, 0.0, 0.525, 2.0, 3.1, 18.75
                                                   },
                                               new[]
                                                   {
                                                       7.0, 0.0625, 5.0, 0.014, 0.2, 0.005, 0.0, 0.225, 3.333, 0.0,
                                                       0.081, 0.0, 0.3, 3.333, 0.0, 0.156, 2.0, 0.07, 0.3
                                                   }
                                           };

        /// <summary>
        /// Analogue version with the same layout. AlterRow's constant terms are 0.025, 0.1 and
        /// 0.15.
        /// </summary>
        private double[][] RST3000900Anal = {
                                                new[]
                                                    {
                                                        1.0, 0.075, 16.0, 0.087, 0.075, 0.005, 0.0, 0.25, 8.0, 0.0,
                                                        0.475, 0.0, 0.3, 8.0, 0.0, 0.525, 2.0, 3.1, 18.75
                                                    },
                                                new[]
                                                    {
                                                        7.0, 0.075, 5.0, 0.026, 0.2, 0.005, 0.0, 0.25, 3.333, 0.0,
                                                        0.106, 0.0, 0.3, 3.333, 0.0, 0.156, 2.0, 0.07, 0.3
                                                    }
                                            };
        #endregion

        #region ABB

        /// <summary>
        /// Ranges A, B, E, F, G, H and M. AlterRow sets [3] to [17]·URL/span, so the low-span
        /// accuracy grows in proportion to URL/span.
        /// </summary>
        private double[][] R2600T264DS = {
                                             new[]
                                                 {
                                                     0.01, 0.1, 4.0, 0.005, 0.25, 0.005, 0.14, 0.14, 1000.0, 0.14, 0.14,
                                                     1.1, 1.1, 1000.0, 1.1, 1.1, 2.0, 0.025
                                                 },
                                             new[]
                                                 {
                                                     0.04, 0.1, 10.0, 0.008, 0.15, 0.005, 0.084, 0.14, 1000.0, 0.084,
                                                     0.14, 0.276, 0.276, 1000.0, 0.276, 0.276, 2.0, 0.01
                                                 },
                                             new[]
                                                 {
                                                     0.16, 0.075, 15.0, 0.016, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.16, 0.16, 1000.0, 0.16, 0.16, 2.0, 0.005
                                                 },
                                             new[]
                                                 {
                                                     0.4, 0.075, 15.0, 0.04, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.08, 0.08, 1000.0, 0.08, 0.08, 2.0, 0.005
                                                 },
                                             new[]
                                                 {
                                                     0.65, 0.075, 15.0, 0.065, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.08, 0.08, 1000.0, 0.08, 0.08, 2.0, 0.005
                                                 },
                                             new[]
                                                 {
                                                     1.6, 0.075, 15.0, 0.16, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.08, 0.08, 1000.0, 0.08, 0.08, 2.0, 0.005
                                                 },
                                             new[]
                                                 {
                                                     6.0, 0.075, 15.0, 0.6, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.08, 0.08, 1000.0, 0.08, 0.08, 2.0, 0.005
                                                 }
                                         };

        /// <summary>
        /// Ranges B, E, F, G and H. These rows match the B to H rows of the 264DS table and go
        /// through the same [17]·URL/span rule.
        /// </summary>
        private double[][] R2600T264DF = {
                                             new[]
                                                 {
                                                     0.04, 0.1, 10.0, 0.008, 0.15, 0.005, 0.084, 0.14, 1000.0, 0.084,
                                                     0.14, 0.276, 0.276, 1000.0, 0.276, 0.276, 2.0, 0.01
                                                 },
                                             new[]
                                                 {
                                                     0.16, 0.075, 15.0, 0.016, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.16, 0.16, 1000.0, 0.16, 0.16, 2.0, 0.005
                                                 },
                                             new[]
                                                 {
                                                     0.4, 0.075, 15.0, 0.04, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.08, 0.08, 1000.0, 0.08, 0.08, 2.0, 0.005
                                                 },
                                             new[]
                                                 {
                                                     0.65, 0.075, 15.0, 0.065, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.08, 0.08, 1000.0, 0.08, 0.08, 2.0, 0.005
                                                 },
                                             new[]
                                                 {
                                                     1.6, 0.075, 15.0, 0.16, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.08, 0.08, 1000.0, 0.08, 0.08, 2.0, 0.005
                                                 }
                                         };

        /// <summary>
        /// Ranges C, F, L and N. The rows end at [16], and AlterRow replaces [3] with
        /// 0.005·URL/span.
        /// </summary>
        private double[][] R2600T264BS = {
                                             new[]
                                                 {
                                                     0.06, 0.075, 15.0, 0.006, 0.15, 0.005, 0.084, 0.14, 1000.0, 0.084,
                                                     0.14, 0.103, 0.103, 1000.0, 0.103, 0.103, 2.0
                                                 },
                                             new[]
                                                 {
                                                     0.4, 0.075, 15.0, 0.04, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.103, 0.103, 1000.0, 0.103, 0.103, 2.0
                                                 },
                                             new[]
                                                 {
                                                     2.5, 0.075, 15.0, 0.25, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.103, 0.103, 1000.0, 0.103, 0.103, 2.0
                                                 },
                                             new[]
                                                 {
                                                     20.0, 0.075, 15.0, 2.0, 0.15, 0.005, 0.056, 0.091, 1000.0, 0.056,
                                                     0.091, 0.103, 0.103, 1000.0, 0.103, 0.103, 2.0
                                                 }
                                         };

        /// <summary>
        /// Ranges A, C, F, L and N. AlterRow replaces the stored [3] with 0.04 + 0.005·URL/span −
        /// 0.05, so the stored values do not reach Fun_PT_Unc.
        /// </summary>
        private double[][] R2600T265DS = {
                                             new[]
                                                 {
                                                     0.01, 0.04, 10.0, -0.009, 0.15, 0.001, 0.042, 0.07, 1000.0, 0.042,
                                                     0.07, 3.45, 3.45, 1000.0, 3.45, 3.45, 2.0
                                                 },
                                             new[]
                                                 {
                                                     0.06, 0.04, 10.0, -0.004, 0.15, 0.001, 0.042, 0.07, 1000.0, 0.042,
                                                     0.07, 0.0345, 0.0345, 1000.0, 0.0345, 0.0345, 2.0
                                                 },
                                             new[]
                                                 {
                                                     0.4, 0.04, 10.0, 0.03, 0.15, 0.001, 0.042, 0.07, 1000.0, 0.042,
                                                     0.07, 0.0345, 0.0345, 1000.0, 0.0345, 0.0345, 2.0
                                                 },
                                             new[]
                                                 {
                                                     2.5, 0.04, 10.0, 0.24, 0.15, 0.001, 0.042, 0.07, 1000.0, 0.042,
                                                     0.07, 0.0345, 0.0345, 1000.0, 0.0345, 0.0345, 2.0
                                                 },
                                             new[]
                                                 {
                                                     20.0, 0.04, 10.0, 1.99, 0.15, 0.001, 0.042, 0.07, 1000.0, 0.042,
                                                     0.07, 0.0345, 0.0345, 1000.0, 0.0345, 0.0345, 2.0
                                                 }
                                         };

        /// <summary>
        /// Ranges B, C, D and E. AlterRow replaces [3], [5], [7], [10], [12] and [15]. [7] and [10]
        /// become 0.13·ΔP/span and [12] and [15] become 0.2·ΔP/span, so with ΔP equal to span they
        /// are 0.13 and 0.2.
        /// </summary>
        private double[][] R600T621D = {
                                           new[]
                                               {
                                                   0.1, 0.1, 15.0, 0.0134, 0.25, 0.01, 0.1, 0.065, 1000.0, 0.1, 0.065,
                                                   0.12, 0.1, 1000.0, 0.12, 0.1, 2.0
                                               },
                                           new[]
                                               {
                                                   0.4, 0.1, 15.0, 0.0536, 0.25, 0.04, 0.1, 0.065, 1000.0, 0.1, 0.065,
                                                   0.12, 0.1, 1000.0, 0.12, 0.1, 2.0
                                               },
                                           new[]
                                               {
                                                   1.6, 0.1, 15.0, 0.2144, 0.25, 0.16, 0.1, 0.065, 1000.0, 0.1, 0.065,
                                                   0.12, 0.1, 1000.0, 0.12, 0.1, 2.0
                                               },
                                           new[]
                                               {
                                                   6.0, 0.1, 15.0, 0.804, 0.25, 0.6, 0.1, 0.065, 1000.0, 0.1, 0.065,
                                                   0.12, 0.1, 1000.0, 0.12, 0.1, 2.0
                                               }
                                       };

        /// <summary>
        /// A single row for the only range, H. AlterRow sets the ambient span parts to
        /// 0.56·(0.15·URL/span + 0.2). It sets the static span parts to 0.1293·ΔP/span, computed
        /// from the bar values.
        /// </summary>
        private double[][] RKSB = { new double[] {0.07, 0.1, 15, 0.1, 0.75, 0.005, 0.0, 4.2952, 1000, 0.0, 4.2952, 0.0862, 0.06465, 1000, 0.0862, 0.06465, 2} 
                                    };

        /// <summary>
        /// Ranges K, L, M, N and P. The rows differ only in URL, and AlterRow uses 0.1 instead of
        /// 0.15 in the ambient formula.
        /// </summary>
        private double[][] RKSC = {
                                      new[]
                                          {
                                              0.28, 0.1, 15.0, 0.1, 0.75, 0.005, 0.0, 2.9008, 1000.0, 0.0, 2.9008,
                                              0.0862, 0.06465, 1000.0, 0.0862, 0.06465, 2.0
                                          },
                                      new[]
                                          {
                                              0.7, 0.1, 15.0, 0.1, 0.75, 0.005, 0.0, 2.9008, 1000.0, 0.0, 2.9008,
                                              0.0862, 0.06465, 1000.0, 0.0862, 0.06465, 2.0
                                          },
                                      new[]
                                          {
                                              1.5, 0.1, 15.0, 0.1, 0.75, 0.005, 0.0, 2.9008, 1000.0, 0.0, 2.9008, 0.0862,
                                              0.06465, 1000.0, 0.0862, 0.06465, 2.0
                                          },
                                      new[]
                                          {
                                              8.0, 0.1, 15.0, 0.1, 0.75, 0.005, 0.0, 2.9008, 1000.0, 0.0, 2.9008, 0.0862,
                                              0.06465, 1000.0, 0.0862, 0.06465, 2.0
                                          },
                                      new[]
                                          {
                                              30.0, 0.1, 15.0, 0.1, 0.75, 0.005, 0.0, 2.9008, 1000.0, 0.0, 2.9008, 0.0862,
                                              0.06465, 1000.0, 0.0862, 0.06465, 2.0
                                          }
                                  };

        /// <summary>
        /// Ranges A to E. The rows differ only in URL, and AlterRow replaces [3] with 0.075 +
        /// 0.005·URL/span − 0.05.
        /// </summary>
        private double[][] R2010TC = {
                                          new[]
                                              {
                                                  0.01, 0.075, 10.0, 0.274, 0.25, 0.005, 0.112, 0.112, 1000.0, 0.112,
                                                  0.112, 0.0345, 0.0345, 1000.0, 0.0345, 0.0345, 2.0
                                              },
                                          new[]
                                              {
                                                  0.06, 0.075, 10.0, 0.274, 0.25, 0.005, 0.112, 0.112, 1000.0, 0.112,
                                                  0.112, 0.0345, 0.0345, 1000.0, 0.0345, 0.0345, 2.0
                                              },
                                          new[]
                                              {
                                                  0.4, 0.075, 10.0, 0.274, 0.25, 0.005, 0.112, 0.112, 1000.0, 0.112,
                                                  0.112, 0.0345, 0.0345, 1000.0, 0.0345, 0.0345, 2.0
                                              },
                                          new[]
                                              {
                                                  2.5, 0.075, 10.0, 0.274, 0.25, 0.005, 0.112, 0.112, 1000.0, 0.112,
                                                  0.112, 0.0345, 0.0345, 1000.0, 0.0345, 0.0345, 2.0
                                              },
                                          new[]
                                              {
                                                  20.0, 0.075, 10.0, 0.274, 0.25, 0.005, 0.112, 0.112, 1000.0, 0.112,
                                                  0.112, 0.0345, 0.0345, 1000.0, 0.0345, 0.0345, 2.0
                                              }
                                      };

        #endregion

        #region foxboro

        /// <summary>
        /// Ranges A to D. AlterRow sets [3] = 0.1 + [17]·URL/span and the static span parts to
        /// [18]·ΔP/span.
        /// </summary>
        private double[][] RIDP10Analogue = {
                                                new[]
                                                    {
                                                        0.075, 0.2, 14.9, 0.11, 0.05, 0.005, 0.18, 0.15, 1000.0, 0.18,
                                                        0.15, 0.6, 0.15, 1000.0, 0.6, 0.15, 2.0, 0.0067, 0.3
                                                    },
                                                new[]
                                                    {
                                                        0.5, 0.2, 20.0, 0.15, 0.05, 0.005, 0.03, 0.2, 1000.0, 0.03, 0.2,
                                                        0.1, 0.125, 1000.0, 0.1, 0.125, 2.0, 0.005, 0.25
                                                    },
                                                new[]
                                                    {
                                                        2.1, 0.2, 14.9, 0.381, 0.05, 0.005, 0.03, 0.2, 1000.0, 0.03, 0.2,
                                                        0.1, 0.125, 1000.0, 0.1, 0.125, 2.0, 0.0067, 0.25
                                                    },
                                                new[]
                                                    {
                                                        21.0, 0.2, 14.9, 2.914, 0.05, 0.005, 0.05, 0.18, 1000.0, 0.05,
                                                        0.18, 1.0, 0.125, 1000.0, 1.0, 0.125, 2.0, 0.0067, 0.25
                                                    }
                                            };

        /// <summary>
        /// Ranges A to D. [17] is the offset in [3] = [17] + 0.0035·URL/span, and [18] is the
        /// static coefficient.
        /// </summary>
        private double[][] RIDP10Fieldbus = {
                                                new[]
                                                    {
                                                        0.075, 0.09, 10.0, 0.06025, 0.05, 0.005, 0.18, 0.025, 1000.0, 0.18,
                                                        0.025, 0.6, 0.15, 1000.0, 0.6, 0.15, 2.0, 0.055, 0.3
                                                    },
                                                new[]
                                                    {
                                                        0.5, 0.05, 10.0, 0.05, 0.05, 0.005, 0.03, 0.06, 1000.0, 0.03,
                                                        0.06, 0.1, 0.125, 1000.0, 0.1, 0.125, 2.0, 0.015, 0.25
                                                    },
                                                new[]
                                                    {
                                                        2.1, 0.05, 10.0, 0.162, 0.05, 0.005, 0.03, 0.06, 1000.0, 0.03,
                                                        0.06, 0.1, 0.125, 1000.0, 0.1, 0.125, 2.0, 0.015, 0.25
                                                    },
                                                new[]
                                                    {
                                                        21.0, 0.05, 10.0, 1.485, 0.05, 0.005, 0.05, 0.045, 1000.0, 0.05,
                                                        0.045, 1.0, 0.125, 1000.0, 1.0, 0.125, 2.0, 0.015, 0.25
                                                    }
                                            };

        /// <summary>
        /// Ranges A to D. The rows end at [17], the offset in the low-span accuracy, and AlterRow
        /// uses a fixed 0.15·ΔP/span for the static span parts.
        /// </summary>
        private double[][] RIDP10HART = {
                                            new[]
                                                {
                                                    0.075, 0.1, 10.0, 0.07, 0.05, 0.005, 0.18, 0.025, 1000.0, 0.18,
                                                    0.025, 0.7, 0.075, 1000.0, 0.7, 0.075, 2.0, 0.065
                                                },
                                            new[]
                                                {
                                                    0.5, 0.06, 10.0, 0.06, 0.05, 0.005, 0.03, 0.06, 1000.0, 0.03, 0.06,
                                                    0.1, 0.075, 1000.0, 0.1, 0.075, 2.0, 0.025
                                                },
                                            new[]
                                                {
                                                    2.1, 0.06, 10.0, 0.172, 0.05, 0.005, 0.03, 0.06, 1000.0, 0.03, 0.06,
                                                    0.1, 0.075, 1000.0, 0.1, 0.075, 2.0, 0.025
                                                },
                                            new[]
                                                {
                                                    21.0, 0.06, 10.0, 1.495, 0.05, 0.005, 0.05, 0.045, 1000.0, 0.05,
                                                    0.045, 1.0, 0.075, 1000.0, 1.0, 0.075, 2.0, 0.025
                                                }
                                        };

        /// <summary>
        /// Ranges B and C. AlterRow sets [3] to 0.625·URL/span. For range B with a 0.25 bar span
        /// this is 0.625 × 0.5/0.25 = 1.25 % span.
        /// </summary>
        private double[][] RIDP25 = {
                                       new[]
                                           {
                                               0.5, 0.05, 80.0, 0.00625, 0.02, 0.005, 0.03, 0.06, 1000.0, 0.03, 0.06,
                                               0.07, 0.05, 1000.0, 0.07, 0.05, 2.0
                                           },
                                       new[]
                                           {
                                               2.5, 0.05, 80.0, 0.03125, 0.02, 0.005, 0.03, 0.06, 1000.0, 0.03, 0.06,
                                               0.02, 0.05, 1000.0, 0.02, 0.05, 2.0
                                           }
                                   };

        /// <summary>
        /// Ranges B and C. AlterRow sets [3] to 0.021 + 0.0004·URL/span and the static span parts
        /// to 0.1·ΔP/span.
        /// </summary>
        private double[][] RIDP50 = {
                                       new[]
                                           {
                                               0.5, 0.025, 10.0, 0.025, 0.02, 0.005, 0.015, 0.03, 1000.0, 0.015, 0.03,
                                               0.07, 0.05, 1000.0, 0.07, 0.05, 2.0
                                           },
                                       new[]
                                           {
                                               2.5, 0.025, 10.0, 0.041, 0.02, 0.005, 0.015, 0.03, 1000.0, 0.015, 0.03,
                                               0.02, 0.05, 1000.0, 0.02, 0.05, 2.0
                                           }
                                   };

        #endregion

        #region autrol

        /// <summary>
        /// Ranges 3 to 7. AlterRow replaces [3] with 0.025 + 0.005·URL/span and uses 0.2·ΔP/span
        /// for the static span parts.
        /// </summary>
        private double[][] RAPT3100 = {
                                          new[]
                                              {
                                                  0.075, 0.075, 10.0, 0.0325, 0.625, 0.005, 0.019, 0.125, 10.0, 0.025,
                                                  0.125, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                              },
                                          new[]
                                              {
                                                  0.373, 0.075, 10.0, 0.0623, 0.625, 0.005, 0.019, 0.125, 10.0, 0.025,
                                                  0.125, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                              },
                                          new[]
                                              {
                                                  1.865, 0.075, 10.0, 0.2115, 0.625, 0.005, 0.019, 0.125, 10.0, 0.025,
                                                  0.125, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                              },
                                          new[]
                                              {
                                                  6.9, 0.075, 10.0, 0.715, 0.625, 0.005, 0.019, 0.125, 10.0, 0.025,
                                                  0.125, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                              },
                                          new[]
                                              {
                                                  21.0, 0.075, 10.0, 2.125, 0.625, 0.005, 0.019, 0.125, 10.0, 0.025,
                                                  0.125, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                              }
                                      };

        /// <summary>
        /// Same ranges and figures as the APT3100 table apart from the drift at [4]. AlterRow
        /// handles both models in one branch.
        /// </summary>
        private double[][] RAPT3700 = {
                                          new[]
                                              {
                                                  0.075, 0.075, 10.0, 0.0325, 0.5, 0.005, 0.019, 0.125, 10.0, 0.025,
                                                  0.125, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                              },
                                          new[]
                                              {
                                                  0.373, 0.075, 10.0, 0.0623, 0.5, 0.005, 0.019, 0.125, 10.0, 0.025,
                                                  0.125, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                              },
                                          new[]
                                              {
                                                  1.865, 0.075, 10.0, 0.2115, 0.5, 0.005, 0.019, 0.125, 10.0, 0.025,
                                                  0.125, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                              },
                                          new[]
                                              {
                                                  6.9, 0.075, 10.0, 0.715, 0.5, 0.005, 0.019, 0.125, 10.0, 0.025,
                                                  0.125, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                              },
                                          new[]
                                              {
                                                  21.0, 0.075, 10.0, 2.125, 0.5, 0.005, 0.019, 0.125, 10.0, 0.025,
                                                  0.125, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                              }
                                      };

        #endregion

        #region hb

        /// <summary>
        /// Ranges 1 to 5. AlterRow replaces [3] with 0.1 + 0.005·URL/span − 0.05. The last two rows
        /// hold larger static figures.
        /// </summary>
        private double[][] RASK800 = {
                                         new[]
                                             {
                                                 0.06, 0.1, 10.0, 0.056, 0.5, 0.005, 0.14, 0.14, 1000.0, 0.14, 0.14,
                                                 0.14, 0.069, 1000.0, 0.14, 0.069, 2.0
                                             },
                                         new[]
                                             {
                                                 0.4, 0.1, 10.0, 0.09, 0.5, 0.005, 0.14, 0.14, 1000.0, 0.14, 0.14,
                                                 0.14, 0.069, 1000.0, 0.14, 0.069, 2.0
                                             },
                                         new[]
                                             {
                                                 2.5, 0.1, 10.0, 0.3, 0.5, 0.005, 0.14, 0.14, 1000.0, 0.14, 0.14,
                                                 0.14, 0.069, 1000.0, 0.14, 0.069, 2.0
                                             },
                                         new[]
                                             {
                                                 16.0, 0.1, 10.0, 1.65, 0.5, 0.005, 0.14, 0.14, 1000.0, 0.14, 0.14,
                                                 0.345, 0.517, 1000.0, 0.345, 0.517, 2.0
                                             },
                                         new[]
                                             {
                                                 40.0, 0.1, 10.0, 4.05, 0.5, 0.005, 0.14, 0.14, 1000.0, 0.14, 0.14,
                                                 0.345, 0.517, 1000.0, 0.345, 0.517, 2.0
                                             }
                                     };

        #endregion

        #region solartron mobrey

        /// <summary>
        /// Ranges 1 to 4. AlterRow sets [3] = 0.0375·(1 + 0.1·URL/span). With URL/span = 10 this is
        /// 0.075 % span.
        /// </summary>
        private double[][] R4301 = {
                                       new[]
                                           {
                                               0.05, 0.075, 10.0, 0.0375, 0.25, 0.005, 0.07, 0.21, 1000.0, 0.07, 0.21,
                                               0.41, 0.1, 1000.0, 0.41, 0.1, 2.0
                                           },
                                       new[]
                                           {
                                               0.5, 0.075, 10.0, 0.0375, 0.25, 0.005, 0.028, 0.14, 1000.0, 0.028,
                                               0.14, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                           },
                                       new[]
                                           {
                                               2.5, 0.075, 10.0, 0.0377, 0.25, 0.005, 0.028, 0.14, 1000.0, 0.028,
                                               0.14, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                           },
                                       new[]
                                           {
                                               25.0, 0.075, 10.0, 0.0394, 0.25, 0.005, 0.028, 0.14, 1000.0, 0.028,
                                               0.14, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                           }
                                   };

        /// <summary>
        /// Ranges 2 to 5. The 250 bar row stores 0 at [3], which AlterRow turns into NaN, so for
        /// that range any span at or below URL/10 gives NaN.
        /// </summary>
        private double[][] R4301HP = {
                                         new[]
                                             {
                                                 0.5, 0.075, 10.0, 0.0375, 0.25, 0.005, 0.028, 0.14, 1000.0, 0.028,
                                                 0.14, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                             },
                                         new[]
                                             {
                                                 2.5, 0.075, 10.0, 0.0377, 0.25, 0.005, 0.028, 0.14, 1000.0, 0.028,
                                                 0.14, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                             },
                                         new[]
                                             {
                                                 25.0, 0.075, 10.0, 0.0394, 0.25, 0.005, 0.028, 0.14, 1000.0, 0.028,
                                                 0.14, 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                             },
                                         new[]
                                             {
                                                 250.0, 0.1, 10.0, 0.0, 0.25, 0.005, 0.028, 0.14, 1000.0, 0.028, 0.14,
                                                 0.1, 0.1, 1000.0, 0.1, 0.1, 2.0
                                             }
                                     };

        #endregion

        #region fuji

        /// <summary>
        /// Fourteen rows in the FKC-11 to FKC-49 option order. [17] is the low-span offset. Where
        /// it is 0 (the last row), AlterRow uses 0.05 + 2.5/span instead. [18] and [19] give the
        /// ambient span parts as [18] + [19]·URL/span.
        /// </summary>
        private double[][] RFCXAIII = {
                                          new[]
                                              {
                                                  0.01, 0.1, 10.0, 0.299, 0.1, 0.005, 0.0, 5.13, 1000.0, 0.0, 5.13,
                                                  6.9, 0.0, 1000.0, 6.9, 0.0, 2.0, 0.05, 0.15, 0.1
                                              },
                                          new[]
                                              {
                                                  0.06, 0.1, 10.0, 0.299, 0.1, 0.005, 0.0, 5.13, 1000.0, 0.0, 5.13,
                                                  0.431, 0.0, 1000.0, 0.431, 0.0, 2.0, 0.05, 0.15, 0.1
                                              },
                                          new[]
                                              {
                                                  0.32, 0.065, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                  0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                              },
                                          new[]
                                              {
                                                  1.3, 0.065, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                  0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                              },
                                          new[]
                                              {
                                                  5.0, 0.065, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                  0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                              },
                                          new[]
                                              {
                                                  0.32, 0.065, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                  0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                              },
                                          new[]
                                              {
                                                  1.3, 0.065, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                  0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                              },
                                          new[]
                                              {
                                                  5.0, 0.065, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                  0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                              },
                                          new[]
                                              {
                                                  30.0, 0.065, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                  0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                              },
                                          new[]
                                              {
                                                  0.32, 0.065, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                  0.2, 0.0, 1000.0, 0.2, 0.0, 2.0, 0.015, 0.095, 0.0125
                                              },
                                          new[]
                                              {
                                                  1.3, 0.065, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                  0.2, 0.0, 1000.0, 0.2, 0.0, 2.0, 0.015, 0.095, 0.0125
                                              },
                                          new[]
                                              {
                                                  5.0, 0.065, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                  0.2, 0.0, 1000.0, 0.2, 0.0, 2.0, 0.015, 0.095, 0.0125
                                              },
                                          new[]
                                              {
                                                  30.0, 0.065, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                  0.2, 0.0, 1000.0, 0.2, 0.0, 2.0, 0.015, 0.095, 0.0125
                                              },
                                          new[]
                                              {
                                                  200.0, 0.1, 4.0, 50.05, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718, 0.2,
                                                  0.0, 1000.0, 0.2, 0.0, 2.0, 0.0, 0.095, 0.0125
                                              }
                                      };

        /// <summary>
        /// High-accuracy variant in the same row order. It differs from RFCXAIII only in the
        /// high-span accuracy at [1] in the middle rows.
        /// </summary>
        private double[][] RFCXHA = {
                                        new[]
                                            {
                                                0.01, 0.1, 10.0, 0.299, 0.1, 0.005, 0.0, 5.13, 1000.0, 0.0, 5.13, 6.9,
                                                0.0, 1000.0, 6.9, 0.0, 2.0, 0.05, 0.15, 0.1
                                            },
                                        new[]
                                            {
                                                0.06, 0.1, 10.0, 0.299, 0.1, 0.005, 0.0, 5.13, 1000.0, 0.0, 5.13, 0.431,
                                                0.0, 1000.0, 0.431, 0.0, 2.0, 0.05, 0.15, 0.1
                                            },
                                        new[]
                                            {
                                                0.32, 0.04, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                            },
                                        new[]
                                            {
                                                1.3, 0.04, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718, 0.035,
                                                0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                            },
                                        new[]
                                            {
                                                5.0, 0.04, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                            },
                                        new[]
                                            {
                                                0.32, 0.04, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                            },
                                        new[]
                                            {
                                                1.3, 0.04, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                            },
                                        new[]
                                            {
                                                5.0, 0.04, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718, 0.035,
                                                0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                            },
                                        new[]
                                            {
                                                30.0, 0.04, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718,
                                                0.035, 0.0, 1000.0, 0.035, 0.0, 2.0, 0.015, 0.095, 0.0125
                                            },
                                        new[]
                                            {
                                                0.32, 0.04, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718, 0.2,
                                                0.0, 1000.0, 0.2, 0.0, 2.0, 0.015, 0.095, 0.0125
                                            },
                                        new[]
                                            {
                                                1.3, 0.04, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718, 0.2,
                                                0.0, 1000.0, 0.2, 0.0, 2.0, 0.015, 0.095, 0.0125
                                            },
                                        new[]
                                            {
                                                5.0, 0.04, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718, 0.2,
                                                0.0, 1000.0, 0.2, 0.0, 2.0, 0.015, 0.095, 0.0125
                                            },
                                        new[]
                                            {
                                                30.0, 0.04, 10.0, 0.264, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718, 0.2,
                                                0.0, 1000.0, 0.2, 0.0, 2.0, 0.015, 0.095, 0.0125
                                            },
                                        new[]
                                            {
                                                200.0, 0.1, 4.0, 50.05, 0.05, 0.005, 0.0, 0.718, 1000.0, 0.0, 0.718, 0.2,
                                                0.0, 1000.0, 0.2, 0.0, 2.0, 0.0, 0.095, 0.0125
                                            }
                                    };

        #endregion

        #region solartron

        /// <summary>
        /// Ranges M and H. AlterRow chooses the low-span accuracy by range index: 0.015 + 0.5/span
        /// for M and 0.015 + 0.05/span for H. [17] only appears among the transmitter data outputs.
        /// </summary>
        private double[][] RSST1505DP = {
                                            new double[]
                                                {
                                                    1, 0.065, 10, 0.115, 0.5, 0.005, 0.02, 0.07, 1000, 0.02, 0.07, 0.028,
                                                    0.1, 1000, 0.028, 0.1, 2, 100
                                                },
                                            new double[]
                                                {
                                                    5, 0.065, 5, 1.015, 0.5, 0.005, 0.015, 0.07, 1000, 0.015, 0.07, 0.028,
                                                    0.1, 1000, 0.028, 0.1, 2, 1000
                                                }
                                        };

        #endregion

        #endregion // end of tables

        #region constructor

        /// <summary>
        /// Sets the descriptive properties, registers the two table builders as update delegates,
        /// and runs each builder once so both tables hold values after construction. The two calls
        /// read analogueOption, diffPressureInput, kfactor and the option groups, so those must
        /// already be set by the Init overrides before this body runs. Otherwise the calls fail on
        /// null.
        /// </summary>
        public B002()
        {
            // The reference is the class name, so renaming the class changes it.
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsing with en-GB culture reads the day-first constant the same way whatever the
            // current culture is.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            OptionsTitle = "Transmitter";

            // Registered as delegates so that code holding only the base type can rebuild the two
            // tables. UpdateOutputTableMetod is spelled as the base member is.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // UpdateInputTable also reads the StdAbsUnc output for its total row, so the outputs
            // must be registered before this call.
            UpdateInputTable();
            UpdateOutputTable();
        }
        #endregion

        #region option groups

        /// <summary>
        /// Builds the selection tree: signal, manufacturer, one model group per manufacturer, and
        /// one range group per model. The order of the AddOption calls in each range group matters.
        /// GetRangeIndex returns the position of the selected option, and GetRowFromTable uses that
        /// position as the row index into the model's table. Adding, removing or reordering a range
        /// option without the same change to the table rows shifts every later choice onto the
        /// wrong row. Visibility is wired separately in InitActivations.
        /// </summary>
        protected override void InitOptionGroups()
        {
            var rOG = AddOptionGroup(OptionGroupType.Radio, "Signal", true);
            digitalOption = rOG.AddOption("Digital", true);
            analogueOption = rOG.AddOption("Analogue", false, true);

            // The order of the manufacturer options is not used for indexing, unlike the order in
            // the range groups. AlterRow and GetDataTable test each option by its field.
            ManufacturerOptions = AddOptionGroup(OptionGroupType.Radio, "Manufacturer", true);
            ABBOption = ManufacturerOptions.AddOption("ABB", false, true);
            AutrolOption = ManufacturerOptions.AddOption("Autrol", false, true);
            FoxboroOption = ManufacturerOptions.AddOption("Foxboro", false, true);
            FujiOption = ManufacturerOptions.AddOption("Fuji", false, true);
            HartmannBraunOption = ManufacturerOptions.AddOption("HB", false, true, "Hartmann & Braun");
            HoneywellOption = ManufacturerOptions.AddOption("Honeywell", false, true);
            // Rosemount, 3051CD and range "2" are the options passed true in their groups. When
            // those options are selected, GetRowFromTable returns a copy of R3051CD[2], whose URL
            // is 0.623 bar.
            RosemountOption = ManufacturerOptions.AddOption("Rosemount", true, true);
            SolartronISAOption = ManufacturerOptions.AddOption("SolISA", false, true, "Solartron ISA");
            SolartronMobOption = ManufacturerOptions.AddOption("SolMob", false, true, "Solatron Mobrey");
            YokogawaOption = ManufacturerOptions.AddOption("Yokogawa", false, true);
            // Unspecified has no model or range group. It activates the manual transmitter inputs
            // instead.
            UnspecifiedOption = ManufacturerOptions.AddOption("Unspecified", false, true);

            // Each AddDataOption call ties a model option to its table. GetDataTable later reads
            // the table back through AttachedData, so each table passed here must have one row per
            // option of that model's range group.
            RosemountModels = AddOptionGroup(OptionGroupType.Radio, "RosemountModels", "Model");
            Rosemount_3051CD = RosemountModels.AddDataOption("3051CD", true, true, R3051CD);
            Rosemount_3051SCD = RosemountModels.AddDataOption("3051SCD", "3051S_CD", false, true,
                                                              R3051SCD);
            Rosemount_3051L = RosemountModels.AddDataOption("3051L", false, true, R3051L);
            Rosemount_1151DPSmart = RosemountModels.AddDataOption("1151DPS", "1151DP Smart", false, true, R1151DPSmart);
            Rosemount_1151DPAna = RosemountModels.AddDataOption("1151DPA", "1151DP Analogue", false, true,
                                                                R1151DPAnalogue);
            Rosemount_1151HPSmart = RosemountModels.AddDataOption("1151HPS", "1151HP Smart", false, true,
                                                                  R1151HPSmart);
            Rosemount_1151HPAna = RosemountModels.AddDataOption("1151HPA", "1151HP Analogue", false, true,
                                                                R1151HPAnalogue);
            Rosemount_3095M = RosemountModels.AddDataOption("3095M", false, true, R3095M);
            Rosemount_2051CD = RosemountModels.AddDataOption("2051CD", false, true, R2051CD);
            Rosemount_2051L = RosemountModels.AddDataOption("2051L", false, true, R2051L);
            Rosemount_DVS205 = RosemountModels.AddDataOption("DVS205", false, true, RDVS205);

            YokogawaModels = AddOptionGroup(OptionGroupType.Radio, "YokogawaModels", "Model");
            Yokogawa_EJA110A = YokogawaModels.AddDataOption("EJA110A", true, true, REJA110A);
            Yokogawa_EJA118W = YokogawaModels.AddDataOption("EJA118W", false, true, REJA118W);
            Yokogawa_EJA130A = YokogawaModels.AddDataOption("EJA130A", false, true, REJA130A);
            Yokogawa_EJX110A = YokogawaModels.AddDataOption("EJX110A", false, true, REJX110A);
            Yokogawa_EJX130A = YokogawaModels.AddDataOption("EJX130A", false, true, REJX130A);
            Yokogawa_EJX210A = YokogawaModels.AddDataOption("EJX210A", false, true, REJX210A);
            Yokogawa_EJX910A = YokogawaModels.AddDataOption("EJX910A", false, true, REJX910A);
            Yokogawa_EJX930A = YokogawaModels.AddDataOption("EJX930A", false, true, REJX930A);

            // Honeywell digital and analogue variants are separate models with separate tables,
            // independent of the Signal group. The Signal group only changes how many components
            // are combined.
            HoneywellModels = AddOptionGroup(OptionGroupType.Radio, "HoneywellModels", "Model");
            Honeywell_ST3000100Dig = HoneywellModels.AddDataOption("ST100D", "ST3000/100 Digital", true,
                                                                   true, RST3000100Dig);
            Honeywell_ST3000100Ana = HoneywellModels.AddDataOption("ST100A", "ST3000/100 Analogue", false,
                                                                   true, RST3000100Anal);
            Honeywell_ST3000900Dig = HoneywellModels.AddDataOption("ST900D", "ST3000/900 Digital", false,
                                                                   true, RST3000900Dig);
            Honeywell_ST3000900Ana = HoneywellModels.AddDataOption("ST900A", "ST3000/900 Analogue", false,
                                                                   true, RST3000900Anal);

            ABBModels = AddOptionGroup(OptionGroupType.Radio, "ABBModels", "Model");
            ABB_2600T264DS = ABBModels.AddDataOption("2600T264DS", "2600T/264DS", true, true, R2600T264DS);
            ABB_2600T264DF = ABBModels.AddDataOption("2600T264DF", "2600T/264DF", false, true, R2600T264DF);
            ABB_2600T264BS = ABBModels.AddDataOption("2600T264BS", "2600T/264BS", false, true, R2600T264BS);
            ABB_2600T265DS = ABBModels.AddDataOption("2600T265DS", "2600T/265DS", false, true, R2600T265DS);
            ABB_600T621D = ABBModels.AddDataOption("600T621D", "600T/621D", false, true, R600T621D);
            ABB_KSB = ABBModels.AddDataOption("KSB", "K-SB", false, true, RKSB);
            ABB_KSC = ABBModels.AddDataOption("KSC", "K-SC", false, true, RKSC);
            ABB_2010TC = ABBModels.AddDataOption("2010TC", false, true, R2010TC);

            // The three IDP10 output variants are separate models. AlterRow gives each its own
            // low-span offset and static coefficient.
            FoxboroModels = AddOptionGroup(OptionGroupType.Radio, "FoxboroModels", "Model");
            Foxboro_IDP10Ana = FoxboroModels.AddDataOption("IDP10A", "IDP10 Analogue", true, true,
                                                           RIDP10Analogue);
            Foxboro_IDP10Field = FoxboroModels.AddDataOption("IDP10F", "IDP10 Fieldbus", false, true,
                                                             RIDP10Fieldbus);
            Foxboro_IDP10Hart = FoxboroModels.AddDataOption("IDP10H", "IDP10 HART", false, true,
                                                            RIDP10HART);
            Foxboro_IDP25 = FoxboroModels.AddDataOption("IDP25", false, true, RIDP25);
            Foxboro_IDP50 = FoxboroModels.AddDataOption("IDP50", false, true, RIDP50);

            // Both Autrol models share one AlterRow branch, and their tables differ only at [4].
            AutrolModels = AddOptionGroup(OptionGroupType.Radio, "AutrolModels", "Model");
            Autrol_APT3100 = AutrolModels.AddDataOption("APT3100", true, true, RAPT3100);
            Autrol_APT3700 = AutrolModels.AddDataOption("APT3700", false, true, RAPT3700);

            HartmannBraunModels = AddOptionGroup(OptionGroupType.Radio, "HBModels", "Model");
            Hartmann_ASK800 = HartmannBraunModels.AddDataOption("ASK800", true, true, RASK800);

            SolartronMobModels = AddOptionGroup(OptionGroupType.Radio, "SolMobModels", "Model");
            SolartronMob_4301 = SolartronMobModels.AddDataOption("4301", true, true, R4301);
            SolartronMob_4301HP = SolartronMobModels.AddDataOption("4301HP", false, true, R4301HP);


            // The two Fuji models have identical range lists and AlterRow formulas. Only the table
            // values differ.
            FujiModels = AddOptionGroup(OptionGroupType.Radio, "FujiModels", "Model");
            Fuji_FCXAIII = FujiModels.AddDataOption("FCXAIII", "FCX-AIII", true, true, RFCXAIII);
            Fuji_FCXAIIIHighAcc = FujiModels.AddDataOption("FCXAIIIHA", "FCX-AIII High Acc", false, true,
                                                           RFCXHA);

            // Solartron ISA has one model, so this group holds a single option.
            SolartronISAModels = AddOptionGroup(OptionGroupType.Radio, "SolISAModels", "Model");
            SolatronISA_SST1505DP = SolartronISAModels.AddDataOption("SST1505DP", true, true, RSST1505DP);

            // Eight options for the eight R3051CD rows. AlterRow's range-specific cases refer to
            // these positions: index 0 is range "0", 4 is range "4", and 7 is "H4".
            Rosemount_3051CDRanges = AddOptionGroup(OptionGroupType.Radio, "3051CD_Ranges", "Range");
            Rosemount_3051CDRanges.AddOption("0");
            Rosemount_3051CDRanges.AddOption("1");
            Rosemount_3051CDRanges.AddOption("2", true);
            Rosemount_3051CDRanges.AddOption("3");
            Rosemount_3051CDRanges.AddOption("4");
            // The high-accuracy ranges come after the standard ones, so indices 5–7 select the
            // last three R3051CD rows.
            Rosemount_3051CDRanges.AddOption("H2", false, true, "High Acc 2");
            Rosemount_3051CDRanges.AddOption("H3", false, true, "High Acc 3");
            Rosemount_3051CDRanges.AddOption("H4", false, true, "High Acc 4");

            // Twelve options matching the twelve R3051SCD rows. CalculateOutputs checks for
            // indices 10 and 11, the two flow ranges. AlterRow treats Classic and Ultra ranges of
            // the same number as pairs, such as 4 and 9.
            Rosemount_3051SCDRanges = AddOptionGroup(OptionGroupType.Radio, "3051SCD_Ranges", "Range");
            Rosemount_3051SCDRanges.AddOption("C0", true, true, "Classic 0");
            Rosemount_3051SCDRanges.AddOption("C1", false, true, "Classic 1");
            Rosemount_3051SCDRanges.AddOption("C2", false, true, "Classic 2");
            Rosemount_3051SCDRanges.AddOption("C3", false, true, "Classic 3");
            Rosemount_3051SCDRanges.AddOption("C4", false, true, "Classic 4");
            Rosemount_3051SCDRanges.AddOption("U0", false, true, "Ultra 0");
            Rosemount_3051SCDRanges.AddOption("U1", false, true, "Ultra 1");
            Rosemount_3051SCDRanges.AddOption("U2", false, true, "Ultra 2");
            Rosemount_3051SCDRanges.AddOption("U3", false, true, "Ultra 3");
            Rosemount_3051SCDRanges.AddOption("U4", false, true, "Ultra 4");
            // Indices 10 and 11. Selecting either one makes Fun_PT_Unc choose accuracy and ambient
            // figures from ΔP instead of span.
            Rosemount_3051SCDRanges.AddOption("UF2", false, true, "Ultra for flow 2");
            Rosemount_3051SCDRanges.AddOption("UF3", false, true, "Ultra for flow 3");

            // Three options for the three R3051L rows.
            Rosemount_3051LRanges = AddOptionGroup(OptionGroupType.Radio, "3051L_Ranges", "Range");
            Rosemount_3051LRanges.AddOption("2", true);
            Rosemount_3051LRanges.AddOption("3");
            Rosemount_3051LRanges.AddOption("4");

            // Each 1151 range group has four options, matching the four rows of each 1151 table.
            Rosemount_1151DPSmartRanges = AddOptionGroup(OptionGroupType.Radio, "1151DPSmart_Ranges", "Range");
            Rosemount_1151DPSmartRanges.AddOption("3", true);
            Rosemount_1151DPSmartRanges.AddOption("4");
            Rosemount_1151DPSmartRanges.AddOption("5");
            Rosemount_1151DPSmartRanges.AddOption("6");

            Rosemount_1151DPAnaRanges = AddOptionGroup(OptionGroupType.Radio, "1151DPAna_Ranges", "Range");
            Rosemount_1151DPAnaRanges.AddOption("3", true);
            Rosemount_1151DPAnaRanges.AddOption("4");
            Rosemount_1151DPAnaRanges.AddOption("5");
            Rosemount_1151DPAnaRanges.AddOption("6");

            Rosemount_1151HPSmartRanges = AddOptionGroup(OptionGroupType.Radio, "1151HPSmart_Ranges", "Range");
            Rosemount_1151HPSmartRanges.AddOption("3", true);
            Rosemount_1151HPSmartRanges.AddOption("4");
            Rosemount_1151HPSmartRanges.AddOption("5");
            Rosemount_1151HPSmartRanges.AddOption("6");

            Rosemount_1151HPAnaRanges = AddOptionGroup(OptionGroupType.Radio, "1151HPAna_Ranges", "Range");
            Rosemount_1151HPAnaRanges.AddOption("3", true);
            Rosemount_1151HPAnaRanges.AddOption("4");
            Rosemount_1151HPAnaRanges.AddOption("5");
            Rosemount_1151HPAnaRanges.AddOption("6");

            // Options 3 and 4 are the flow ranges, whose rows hold 0 at [6].
            Rosemount_3095MRanges = AddOptionGroup(OptionGroupType.Radio, "3095M_Ranges", "Range");
            Rosemount_3095MRanges.AddOption("1", true);
            Rosemount_3095MRanges.AddOption("2");
            Rosemount_3095MRanges.AddOption("3");
            Rosemount_3095MRanges.AddOption("UF2", false, true, "Ultra for flow 2");
            Rosemount_3095MRanges.AddOption("UF3", false, true, "Ultra for flow 3");

            // Nine options for R2051CD. AlterRow's pressure-dependent static case covers indices
            // 3, 4, 7 and 8, which are ranges 4, 5, H4 and H5.
            Rosemount_2051CDRanges = AddOptionGroup(OptionGroupType.Radio, "2051CD_Ranges", "Range");
            Rosemount_2051CDRanges.AddOption("1", true);
            Rosemount_2051CDRanges.AddOption("2");
            Rosemount_2051CDRanges.AddOption("3");
            Rosemount_2051CDRanges.AddOption("4");
            Rosemount_2051CDRanges.AddOption("5");
            Rosemount_2051CDRanges.AddOption("H2", false, true, "High Acc 2");
            Rosemount_2051CDRanges.AddOption("H3", false, true, "High Acc 3");
            Rosemount_2051CDRanges.AddOption("H4", false, true, "High Acc 4");
            Rosemount_2051CDRanges.AddOption("H5", false, true, "High Acc 5");

            Rosemount_2051LRanges = AddOptionGroup(OptionGroupType.Radio, "2051L_Ranges", "Range");
            Rosemount_2051LRanges.AddOption("2", true);
            Rosemount_2051LRanges.AddOption("3");
            Rosemount_2051LRanges.AddOption("4");

            // Only the position of each option matters for the row lookup. The first two options
            // map to the RDVS205 rows that AlterRow may turn into NaN.
            Rosemount_DVS205Ranges = AddOptionGroup(OptionGroupType.Radio, "DVS205_Ranges", "Range");
            Rosemount_DVS205Ranges.AddOption("205E622m)", true, true, "205E (622 mbar)");
            Rosemount_DVS205Ranges.AddOption("205E25)", false, true, "205E (2.5 bar)");
            Rosemount_DVS205Ranges.AddOption("205P622m", false, true, "205P (622 mbar)");
            Rosemount_DVS205Ranges.AddOption("205P25", false, true, "205P (2.5 bar)");

            // Yokogawa capsule options. The length of each group matches its table.
            Yokogawa_EJA110ARanges = AddOptionGroup(OptionGroupType.Radio, "EJA110A_Ranges", "Range");
            Yokogawa_EJA110ARanges.AddOption("L", true, true, "Capsule L");
            Yokogawa_EJA110ARanges.AddOption("M", false, true, "Capsule M");
            Yokogawa_EJA110ARanges.AddOption("H", false, true, "Capsule H");

            // Eight options. AlterRow treats indices 0 and 1, the steel M and H capsules,
            // differently from the other materials.
            Yokogawa_EJA118WRanges = AddOptionGroup(OptionGroupType.Radio, "EJA118W_Ranges", "Range");
            Yokogawa_EJA118WRanges.AddOption("MS", true, true, "Capsule M (Steel)");
            Yokogawa_EJA118WRanges.AddOption("HS", false, true, "Capsule H (Steel)");
            Yokogawa_EJA118WRanges.AddOption("MH", false, true, "Capsule M (Hastelloy)");
            Yokogawa_EJA118WRanges.AddOption("HH", false, true, "Capsule H (Hastelloy)");
            Yokogawa_EJA118WRanges.AddOption("MTan", false, true, "Capsule M (Tantalum)");
            Yokogawa_EJA118WRanges.AddOption("HTan", false, true, "Capsule H (Tantalum)");
            Yokogawa_EJA118WRanges.AddOption("MTit", false, true, "Capsule M (Titanium)");
            Yokogawa_EJA118WRanges.AddOption("HTit", false, true, "Capsule H (Titanium)");

            Yokogawa_EJA130ARanges = AddOptionGroup(OptionGroupType.Radio, "EJA130A_Ranges", "Range");
            Yokogawa_EJA130ARanges.AddOption("M", true, true, "Capsule M");
            Yokogawa_EJA130ARanges.AddOption("H", false, true, "Capsule H");

            Yokogawa_EJX110ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX110A_Ranges", "Range");
            Yokogawa_EJX110ARanges.AddOption("L", true, true, "Capsule L");
            Yokogawa_EJX110ARanges.AddOption("M", false, true, "Capsule M");
            Yokogawa_EJX110ARanges.AddOption("H", false, true, "Capsule H");

            Yokogawa_EJX130ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX130A_Ranges", "Range");
            Yokogawa_EJX130ARanges.AddOption("M", true, true, "Capsule M");
            Yokogawa_EJX130ARanges.AddOption("H", false, true, "Capsule H");

            Yokogawa_EJX210ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX210A_Ranges", "Range");
            Yokogawa_EJX210ARanges.AddOption("M", true, true, "Capsule M");
            Yokogawa_EJX210ARanges.AddOption("H", false, true, "Capsule H");

            // Index 0 (L) gets the 0.015 offset in AlterRow, and M and H get 0.005.
            Yokogawa_EJX910ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX910A_Ranges", "Range");
            Yokogawa_EJX910ARanges.AddOption("L", true);
            Yokogawa_EJX910ARanges.AddOption("M");
            Yokogawa_EJX910ARanges.AddOption("H");

            Yokogawa_EJX930ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX930A_Ranges", "Range");
            Yokogawa_EJX930ARanges.AddOption("M", true);
            Yokogawa_EJX930ARanges.AddOption("H");

            // The two ST3000/100 groups list the same four ranges because their tables share the
            // same row order.
            Honeywell_ST3000100DigRanges = AddOptionGroup(OptionGroupType.Radio, "ST3000100Dig_Ranges", "Range");
            Honeywell_ST3000100DigRanges.AddOption("STD120", true);
            Honeywell_ST3000100DigRanges.AddOption("STD125");
            Honeywell_ST3000100DigRanges.AddOption("STD130");
            Honeywell_ST3000100DigRanges.AddOption("STD120H", false, true, "STD120 High Acc");

            Honeywell_ST3000100AnaRanges = AddOptionGroup(OptionGroupType.Radio, "ST3000100Ana_Ranges", "Range");
            Honeywell_ST3000100AnaRanges.AddOption("STD120", true);
            Honeywell_ST3000100AnaRanges.AddOption("STD125");
            Honeywell_ST3000100AnaRanges.AddOption("STD130");
            Honeywell_ST3000100AnaRanges.AddOption("STD120H", false, true, "STD120 High Acc");

            Honeywell_ST3000900DigRanges = AddOptionGroup(OptionGroupType.Radio, "ST3000900Dig_Ranges", "Range");
            Honeywell_ST3000900DigRanges.AddOption("STD924", true);
            Honeywell_ST3000900DigRanges.AddOption("STD930");

            Honeywell_ST3000900AnaRanges = AddOptionGroup(OptionGroupType.Radio, "ST3000900Ana_Ranges", "Range");
            Honeywell_ST3000900AnaRanges.AddOption("STD924", true);
            Honeywell_ST3000900AnaRanges.AddOption("STD930");

            // The ABB range letters are not contiguous. Each group's list is aligned with its own
            // table, not with the other models.
            ABB_2600T264DSRanges = AddOptionGroup(OptionGroupType.Radio, "2600T264DS_Ranges", "Range");
            ABB_2600T264DSRanges.AddOption("A", true);
            ABB_2600T264DSRanges.AddOption("B");
            ABB_2600T264DSRanges.AddOption("E");
            ABB_2600T264DSRanges.AddOption("F");
            ABB_2600T264DSRanges.AddOption("G");
            ABB_2600T264DSRanges.AddOption("H");
            ABB_2600T264DSRanges.AddOption("M");

            ABB_2600T264DFRanges = AddOptionGroup(OptionGroupType.Radio, "2600T264DF_Ranges", "Range");
            ABB_2600T264DFRanges.AddOption("B", true);
            ABB_2600T264DFRanges.AddOption("E");
            ABB_2600T264DFRanges.AddOption("F");
            ABB_2600T264DFRanges.AddOption("G");
            ABB_2600T264DFRanges.AddOption("H");

            ABB_2600T264BSRanges = AddOptionGroup(OptionGroupType.Radio, "2600T264BS_Ranges", "Range");
            ABB_2600T264BSRanges.AddOption("C", true);
            ABB_2600T264BSRanges.AddOption("F");
            ABB_2600T264BSRanges.AddOption("L");
            ABB_2600T264BSRanges.AddOption("N");

            ABB_2600T265DSRanges = AddOptionGroup(OptionGroupType.Radio, "2600T265DS_Ranges", "Range");
            ABB_2600T265DSRanges.AddOption("A", true);
            ABB_2600T265DSRanges.AddOption("C");
            ABB_2600T265DSRanges.AddOption("F");
            ABB_2600T265DSRanges.AddOption("L");
            ABB_2600T265DSRanges.AddOption("N");

            ABB_600T621DRanges = AddOptionGroup(OptionGroupType.Radio, "600T621D_Ranges", "Range");
            ABB_600T621DRanges.AddOption("B", true);
            ABB_600T621DRanges.AddOption("C");
            ABB_600T621DRanges.AddOption("D");
            ABB_600T621DRanges.AddOption("E");

            // A single-option group, because RKSB has one row.
            ABB_KSBRanges = AddOptionGroup(OptionGroupType.Radio, "KSB_Ranges", "Range");
            ABB_KSBRanges.AddOption("H", true);

            ABB_KSCRanges = AddOptionGroup(OptionGroupType.Radio, "KSC_Ranges", "Range");
            ABB_KSCRanges.AddOption("K", true);
            ABB_KSCRanges.AddOption("L");
            ABB_KSCRanges.AddOption("M");
            ABB_KSCRanges.AddOption("N");
            ABB_KSCRanges.AddOption("P");

            ABB_2010TCRanges = AddOptionGroup(OptionGroupType.Radio, "2010TC_Ranges", "Range");
            ABB_2010TCRanges.AddOption("A", true);
            ABB_2010TCRanges.AddOption("B");
            ABB_2010TCRanges.AddOption("C");
            ABB_2010TCRanges.AddOption("D");
            ABB_2010TCRanges.AddOption("E");

            Foxboro_IDP10AnaRanges = AddOptionGroup(OptionGroupType.Radio, "IDP10Ana_Ranges", "Range");
            Foxboro_IDP10AnaRanges.AddOption("A", true);
            Foxboro_IDP10AnaRanges.AddOption("B");
            Foxboro_IDP10AnaRanges.AddOption("C");
            Foxboro_IDP10AnaRanges.AddOption("D");

            Foxboro_IDP10FieldRanges = AddOptionGroup(OptionGroupType.Radio, "IDP10Field_Ranges", "Range");
            Foxboro_IDP10FieldRanges.AddOption("A", true);
            Foxboro_IDP10FieldRanges.AddOption("B");
            Foxboro_IDP10FieldRanges.AddOption("C");
            Foxboro_IDP10FieldRanges.AddOption("D");

            Foxboro_IDP10HartRanges = AddOptionGroup(OptionGroupType.Radio, "IDP10Hart_Ranges", "Range");
            Foxboro_IDP10HartRanges.AddOption("A", true);
            Foxboro_IDP10HartRanges.AddOption("B");
            Foxboro_IDP10HartRanges.AddOption("C");
            Foxboro_IDP10HartRanges.AddOption("D");

            Foxboro_IDP25Ranges = AddOptionGroup(OptionGroupType.Radio, "IDP25_Ranges", "Range");
            Foxboro_IDP25Ranges.AddOption("B", true);
            Foxboro_IDP25Ranges.AddOption("C");

            Foxboro_IDP50Ranges = AddOptionGroup(OptionGroupType.Radio, "IDP50_Ranges", "Range");
            Foxboro_IDP50Ranges.AddOption("B", true);
            Foxboro_IDP50Ranges.AddOption("C");

            Autrol_APT3100Ranges = AddOptionGroup(OptionGroupType.Radio, "APT3100_Ranges", "Range");
            Autrol_APT3100Ranges.AddOption("3", true);
            Autrol_APT3100Ranges.AddOption("4");
            Autrol_APT3100Ranges.AddOption("5");
            Autrol_APT3100Ranges.AddOption("6");
            Autrol_APT3100Ranges.AddOption("7");

            Autrol_APT3700Ranges = AddOptionGroup(OptionGroupType.Radio, "APT3700_Ranges", "Range");
            Autrol_APT3700Ranges.AddOption("3", true);
            Autrol_APT3700Ranges.AddOption("4");
            Autrol_APT3700Ranges.AddOption("5");
            Autrol_APT3700Ranges.AddOption("6");
            Autrol_APT3700Ranges.AddOption("7");

            Hartmann_ASK800Ranges = AddOptionGroup(OptionGroupType.Radio, "ASK800_Ranges", "Range");
            Hartmann_ASK800Ranges.AddOption("1", true);
            Hartmann_ASK800Ranges.AddOption("2");
            Hartmann_ASK800Ranges.AddOption("3");
            Hartmann_ASK800Ranges.AddOption("4");
            Hartmann_ASK800Ranges.AddOption("5");

            SolartronMob_4301Ranges = AddOptionGroup(OptionGroupType.Radio, "4301_Ranges", "Range");
            SolartronMob_4301Ranges.AddOption("1", true);
            SolartronMob_4301Ranges.AddOption("2");
            SolartronMob_4301Ranges.AddOption("3");
            SolartronMob_4301Ranges.AddOption("4");

            SolartronMob_4301HPRanges = AddOptionGroup(OptionGroupType.Radio, "4301HP_Ranges", "Range");
            SolartronMob_4301HPRanges.AddOption("2", true);
            SolartronMob_4301HPRanges.AddOption("3");
            SolartronMob_4301HPRanges.AddOption("4");
            SolartronMob_4301HPRanges.AddOption("5");

            // Fourteen FKC options in the RFCXAIII row order. The last one maps to the row whose
            // [17] is 0.
            Fuji_FCXAIIIRanges = AddOptionGroup(OptionGroupType.Radio, "FCXAIII_Ranges", "Range");
            Fuji_FCXAIIIRanges.AddOption("FKC11", true, true, "FKC-11");
            Fuji_FCXAIIIRanges.AddOption("FKC22", false, true, "FKC-22");
            Fuji_FCXAIIIRanges.AddOption("FKC23", false, true, "FKC-23");
            Fuji_FCXAIIIRanges.AddOption("FKC25", false, true, "FKC-25");
            Fuji_FCXAIIIRanges.AddOption("FKC26", false, true, "FKC-26");
            Fuji_FCXAIIIRanges.AddOption("FKC33", false, true, "FKC-33");
            Fuji_FCXAIIIRanges.AddOption("FKC35", false, true, "FKC-35");
            Fuji_FCXAIIIRanges.AddOption("FKC36", false, true, "FKC-36");
            Fuji_FCXAIIIRanges.AddOption("FKC38", false, true, "FKC-38");
            Fuji_FCXAIIIRanges.AddOption("FKC43", false, true, "FKC-43");
            Fuji_FCXAIIIRanges.AddOption("FKC45", false, true, "FKC-45");
            Fuji_FCXAIIIRanges.AddOption("FKC46", false, true, "FKC-46");
            Fuji_FCXAIIIRanges.AddOption("FKC48", false, true, "FKC-48");
            Fuji_FCXAIIIRanges.AddOption("FKC49", false, true, "FKC-49");

            Fuji_FCXAIIIHighAccRanges = AddOptionGroup(OptionGroupType.Radio, "FCXAIIIHighAcc_Ranges", "Range");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC11", true, true, "FKC-11");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC22", false, true, "FKC-22");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC23", false, true, "FKC-23");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC25", false, true, "FKC-25");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC26", false, true, "FKC-26");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC33", false, true, "FKC-33");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC35", false, true, "FKC-35");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC36", false, true, "FKC-36");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC38", false, true, "FKC-38");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC43", false, true, "FKC-43");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC45", false, true, "FKC-45");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC46", false, true, "FKC-46");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC48", false, true, "FKC-48");
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC49", false, true, "FKC-49");

            // Index 0 (M) and index 1 (H) choose between the two low-span formulas in AlterRow's
            // SST1505DP branch.
            SolatronISA_SST1505DPRanges = AddOptionGroup(OptionGroupType.Radio, "SST1505DP_Ranges", "Range");
            SolatronISA_SST1505DPRanges.AddOption("M", true);
            SolatronISA_SST1505DPRanges.AddOption("H");
           
        }

        #endregion

        #region inputs

        /// <summary>
        /// Registers the user inputs. The Inputs section feeds CalculateOutputs and Fun_PT_Unc. The
        /// Transmitter section is read only by GetRowFromTable when Unspecified is chosen. Inputs
        /// are fetched later by the key strings given here, so renaming a key means changing every
        /// GetInput call that uses it.
        /// </summary>
        protected override void InitInputs()
        {
            // Kept in a field because CalculateOutputs passes its value to Fun_PT_Unc as k and
            // UpdateOutputTable shows it.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.00, true,
                      new UTScalar(), ScalarUnits.Scalar);
            // Kept in a field so the table builders can read its Units. The calculation fetches
            // the value itself by key.
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 500, true, new UTPressureU(),
                           PressureUUnits.bar);
            // Transmitter span. SpanMessage is attached so the field can report when span exceeds
            // the URL of the current row.
            AddInput("Inputs", "Inputs", "Span", "Span", 500, true, new UTPressureU(), PressureUUnits.bar, SpanMessage);

            // Fun_PT_Unc multiplies these values directly into ΔP and span, with no division by
            // 100, unlike the percent figures stored in the rows.
            AddInput("Inputs", "RefUnc", "Calibration uncertainty", 0.1, true, new UTFactor(), units: FactorUnits.PerCent);
            AddInput("Inputs", "CalTol", "Calibration tolerance", 0.25, true, new UTFactor(), units: FactorUnits.PerCent);
            // Fun_PT_Unc scales the drift by this value divided by 60.
            AddInput("Inputs", "CalInt", "Calibration interval", 12, true, new UTInterval(), units: IntervalUnits.Month);
            // Line pressure. AlterRow compares it in bar with 138 for the higher-pressure static
            // formulas. CalculateOutputs subtracts CalPress from it to get the static pressure
            // change.
            AddInput("Inputs", "Pressure", 50, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "CalPress", "Calibration pressure", 30, true, new UTPressureU(), PressureUUnits.bar);
            // Fun_PT_Unc scales the ambient effect by this value divided by 28.
            AddInput("Inputs", "TempDiff", "ΔT ambient", 10, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            // Multiplies the per-volt supply effect stored at [5].
            AddInput("Inputs", "VoltDiff", "Voltage difference", 5, true, new UTVoltage(), VoltageUnits.V);

            // Analogue-only inputs, activated by analogueOption. They multiply ΔP and span
            // directly, and at their default of 0 both terms vanish.
            AddInput("Inputs", "Urestol", "Detector resistor tolerance", 0, false, new UTFactor(), units: FactorUnits.PerCent);
            AddInput("Inputs", "Uadcres", "ADC resolution", 0, false, new UTFactor(), units: FactorUnits.PerCent);

            // Manual transmitter data for Unspecified. GetRowFromTable reads each value in bar or
            // percent and places it at the matching table-row position.
            AddInput("Transmitter", "URL", "Upper range limit", 4.0, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Transmitter", "Ref_Acc_Hspan", "Reference accuracy (% Span)", 0.04, false, new UTFactor(), units: FactorUnits.PerCent);
            // Per-year figure. GetRowFromTable multiplies it by 5, to match the division of the
            // calibration interval by 60 in Fun_PT_Unc.
            AddInput("Transmitter", "Drift", "Drift (% URL/year)", 0.1, false, new UTFactor(), units: FactorUnits.PerCent);
            AddInput("Transmitter", "Volt_eff", "Voltage effect (% span/V)", 0.005, false, new UTFactor(), units: FactorUnits.PerCent);
            // Per-degree figure. GetRowFromTable multiplies it by 28 because Fun_PT_Unc divides ΔT
            // by 28.
            AddInput("Transmitter", "Amb_temp_eff_span", "Ambient temperature effect (% span/°C)", 0.04, false, new UTFactor(), units: FactorUnits.PerCent);
            // Per-bar figure. GetRowFromTable divides it by 0.0145037…, which multiplies it by
            // about 68.95, in line with the division of the static change by 69 in Fun_PT_Unc.
            AddInput("Transmitter", "Stat_P_eff_span", "Static pressure effect (% span/bar)", 0.075, false, new UTFactor(), units: FactorUnits.PerCent);
            // Becomes row entry [16], the divisor for the five transmitter components.
            AddInput("Transmitter", "Conf", "Coverage factor (k)", 2.00, false, new UTScalar(), ScalarUnits.Scalar);



        }

        #endregion

        #region constants

        /// <summary>
        /// Left empty. All fixed figures are in the data tables and in AlterRow's formulas.
        /// </summary>
        protected override void InitConstants()
        {
        }

        #endregion

        #region calculation parameters

        /// <summary>
        /// Registers three displayed intermediates. Each lambda is evaluated when its value is
        /// read, so it follows the current selections.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Calculation Parameters", "Differential pressure", () => diffPressureInput.InputUnit,
                            true, new UTPressureU(), PressureUUnits.bar);
            // Span shown again, with the same SpanMessage check as the input.
            AddIntermediate("Calculation Parameters", "Calculation Parameters", "Span", "Span",
                            () => GetInput("Span").InputUnit, false, new UTPressureU(), PressureUUnits.bar, SpanMessage);
            // URL from the altered row, in bar, multiplied by 100000 to put it on the scale the
            // pressure type stores, the inverse of the 10^-5 factor in Fun_PT_Unc. Every table
            // manufacturer activates this intermediate, and Unspecified shows the URL input
            // instead.
            AddIntermediate("Calculation Parameters", "URL", "Upper range limit", () => AlteredRow()[0] * 100000, false, new UTPressureU(), PressureUUnits.bar);
        }

        #endregion

        #region outputs

        /// <summary>
        /// Registers the transmitter-data outputs, which expose entries 0–21 of the altered row,
        /// and the four result outputs. Each lambda calls AlteredRow or CalculateOutputs afresh, so
        /// reading several outputs repeats the row lookup and the whole calculation each time.
        /// </summary>
        protected override void InitOutputs()
        {
            string transmitter_data_results = "Transmitter Data";
            // Each output named inuse[n] shows AlteredRow()[n] as a plain scalar with no
            // conversion. URL therefore appears in bar, and the effects appear as the percent
            // figures stored in the row.
            AddOutput(transmitter_data_results, "inuse[0]", "URL (bar)",
                      () => AlteredRow()[0], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[1]", "Ref. Acc high span (% span)",
                      () => AlteredRow()[1], false, new UTScalar(), ScalarUnits.Scalar);
            // URL/span at or above which Fun_PT_Unc uses [3] instead of [1].
            AddOutput(transmitter_data_results, "inuse[2]", "Ref. Acc change span (URL:span)",
                      () => AlteredRow()[2], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[3]", "Ref. Acc low span (% span)",
                      () => AlteredRow()[3], false, new UTScalar(), ScalarUnits.Scalar);
            // Drift on the 60 basis. Fun_PT_Unc scales it by the calibration interval divided by
            // 60.
            AddOutput(transmitter_data_results, "inuse[4]", "Drift (60 months) (% URL)",
                      () => AlteredRow()[4], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[5]", "Power supply effect per V (% span)",
                      () => AlteredRow()[5], false, new UTScalar(), ScalarUnits.Scalar);
            // Entries 6–10 make up the ambient effect. [6]/[7] apply when span exceeds URL/[8],
            // and [9]/[10] apply otherwise.
            AddOutput(transmitter_data_results, "inuse[6]", "Amb temp effect /28C (% URL)",
                      () => AlteredRow()[6], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[7]", "Amb temp effect /28C (% span)",
                      () => AlteredRow()[7], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[8]", "Amb temp effect /28C (URL:span)",
                      () => AlteredRow()[8], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[9]", "Amb temp effect /28C (% URL)",
                      () => AlteredRow()[9], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[10]", "Amb temp effect /28C (% span)",
                      () => AlteredRow()[10], false, new UTScalar(), ScalarUnits.Scalar);
            // Entries 11–15 make up the static effect in the same way, with [13] as the ratio.
            // Fun_PT_Unc scales the result by the static change divided by 69 bar.
            AddOutput(transmitter_data_results, "inuse[11]", "Stat press eff. /1000psi (% URL)",
                      () => AlteredRow()[11], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[12]", "Stat press eff. /1000psi (% span)",
                      () => AlteredRow()[12], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[13]", "Stat press change span (URL:span)",
                      () => AlteredRow()[13], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[14]", "Stat press eff. /1000psi (% URL)",
                      () => AlteredRow()[14], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[15]", "Stat press eff. /1000psi (% span)",
                      () => AlteredRow()[15], false, new UTScalar(), ScalarUnits.Scalar);
            // Entry 16 is the k of the transmitter figures and is used as the divisor for the
            // first five components.
            AddOutput(transmitter_data_results, "inuse[16]", "Confidence level (k)",
                      () => AlteredRow()[16], false, new UTScalar(), ScalarUnits.Scalar);
            // Entries 17–21 are model-specific inputs to AlterRow and have no label.
            AddOutput(transmitter_data_results, "inuse[17]", () => AlteredRow()[17], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[18]", () => AlteredRow()[18], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[19]", () => AlteredRow()[19], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[20]", () => AlteredRow()[20], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput(transmitter_data_results, "inuse[21]", () => AlteredRow()[21], false, new UTScalar(), ScalarUnits.Scalar);

            // Echoes the ΔP input so the output table can show it.
            AddOutput("Outputs", "DiffPressure", "Differential pressure", () => GetInput("DiffPressure").InputUnit, false, new UTPressureU(), PressureUUnits.bar);
            // Index 2 of the first array from CalculateOutputs is the standard uncertainty from
            // Fun_PT_Unc. UpdateInputTable's total row also reads this output.
            AddOutput("Outputs", "StdAbsUnc", "Standard absolute uncertainty", () => CalculateOutputs()[0][2], true, new UTPressureU(), PressureUUnits.bar);
            // Indices 0 and 1 are the expanded absolute and expanded relative uncertainties. The
            // relative one is reported in percent.
            AddOutput("Outputs", "ExpAbsUnc", "Differential pressure", () => CalculateOutputs()[0][0], true, new UTPressureU(), PressureUUnits.bar);
            AddOutput("Outputs", "ExpRelUnc", "Differential pressure", () => CalculateOutputs()[0][1], true, new UTFactor(), FactorUnits.PerCent);
        }

        #endregion

        #region activations

        /// <summary>
        /// Links selections to what becomes active. Analogue turns on the resistor and ADC inputs.
        /// Each table manufacturer turns on its model group and the URL intermediate, and each
        /// model turns on its range group. Unspecified turns on the manual transmitter inputs.
        /// GetRangeIndex relies on these links to find the one active range group, so a new model
        /// needs both a range group link here and a matching table.
        /// </summary>
        protected override void InitActivations()
        {
            // Only the analogue signal uses these two inputs. CalculateOutputs adds their
            // components when signal is 1.
            analogueOption.Activates(GetInput("Urestol"));
            analogueOption.Activates(GetInput("Uadcres"));
            // Rosemount block. Each manufacturer below repeats this pattern.
            RosemountOption.Activates(RosemountModels);
            RosemountOption.Activates(GetIntermediate("URL"));
            Rosemount_3051CD.Activates(Rosemount_3051CDRanges);
            Rosemount_3051L.Activates(Rosemount_3051LRanges);
            Rosemount_3051SCD.Activates(Rosemount_3051SCDRanges);
            Rosemount_1151DPSmart.Activates(Rosemount_1151DPSmartRanges);
            Rosemount_1151DPAna.Activates(Rosemount_1151DPAnaRanges);
            Rosemount_1151HPSmart.Activates(Rosemount_1151HPSmartRanges);
            Rosemount_1151HPAna.Activates(Rosemount_1151HPAnaRanges);
            Rosemount_3095M.Activates(Rosemount_3095MRanges);
            Rosemount_2051CD.Activates(Rosemount_2051CDRanges);
            Rosemount_2051L.Activates(Rosemount_2051LRanges);
            Rosemount_DVS205.Activates(Rosemount_DVS205Ranges);

            YokogawaOption.Activates(YokogawaModels);
            YokogawaOption.Activates(GetIntermediate("URL"));
            Yokogawa_EJA110A.Activates(Yokogawa_EJA110ARanges);
            Yokogawa_EJA118W.Activates(Yokogawa_EJA118WRanges);
            Yokogawa_EJA130A.Activates(Yokogawa_EJA130ARanges);
            Yokogawa_EJX110A.Activates(Yokogawa_EJX110ARanges);
            Yokogawa_EJX130A.Activates(Yokogawa_EJX130ARanges);
            Yokogawa_EJX210A.Activates(Yokogawa_EJX210ARanges);
            Yokogawa_EJX910A.Activates(Yokogawa_EJX910ARanges);
            Yokogawa_EJX930A.Activates(Yokogawa_EJX930ARanges);

            HoneywellOption.Activates(HoneywellModels);
            HoneywellOption.Activates(GetIntermediate("URL"));
            Honeywell_ST3000100Dig.Activates(Honeywell_ST3000100DigRanges);
            Honeywell_ST3000100Ana.Activates(Honeywell_ST3000100AnaRanges);
            Honeywell_ST3000900Dig.Activates(Honeywell_ST3000900DigRanges);
            Honeywell_ST3000900Ana.Activates(Honeywell_ST3000900AnaRanges);

            ABBOption.Activates(ABBModels);
            ABBOption.Activates(GetIntermediate("URL"));
            ABB_2600T264DS.Activates(ABB_2600T264DSRanges);
            ABB_2600T264DF.Activates(ABB_2600T264DFRanges);
            ABB_2600T264BS.Activates(ABB_2600T264BSRanges);
            ABB_2600T265DS.Activates(ABB_2600T265DSRanges);
            ABB_600T621D.Activates(ABB_600T621DRanges);
            ABB_KSB.Activates(ABB_KSBRanges);
            ABB_KSC.Activates(ABB_KSCRanges);
            ABB_2010TC.Activates(ABB_2010TCRanges);

            FoxboroOption.Activates(FoxboroModels);
            FoxboroOption.Activates(GetIntermediate("URL"));
            Foxboro_IDP10Ana.Activates(Foxboro_IDP10AnaRanges);
            Foxboro_IDP10Field.Activates(Foxboro_IDP10FieldRanges);
            Foxboro_IDP10Hart.Activates(Foxboro_IDP10HartRanges);
            Foxboro_IDP25.Activates(Foxboro_IDP25Ranges);
            Foxboro_IDP50.Activates(Foxboro_IDP50Ranges);

            AutrolOption.Activates(AutrolModels);
            AutrolOption.Activates(GetIntermediate("URL"));
            Autrol_APT3100.Activates(Autrol_APT3100Ranges);
            Autrol_APT3700.Activates(Autrol_APT3700Ranges);

            HartmannBraunOption.Activates(HartmannBraunModels);
            HartmannBraunOption.Activates(GetIntermediate("URL"));
            Hartmann_ASK800.Activates(Hartmann_ASK800Ranges);

            SolartronMobOption.Activates(SolartronMobModels);
            SolartronMobOption.Activates(GetIntermediate("URL"));
            SolartronMob_4301.Activates(SolartronMob_4301Ranges);
            SolartronMob_4301HP.Activates(SolartronMob_4301HPRanges);

            FujiOption.Activates(FujiModels);
            FujiOption.Activates(GetIntermediate("URL"));
            Fuji_FCXAIII.Activates(Fuji_FCXAIIIRanges);
            Fuji_FCXAIIIHighAcc.Activates(Fuji_FCXAIIIHighAccRanges);

            SolartronISAOption.Activates(SolartronISAModels);
            SolartronISAOption.Activates(GetIntermediate("URL"));
            SolatronISA_SST1505DP.Activates(SolatronISA_SST1505DPRanges);

            // Unspecified has no model or range group, so it activates the inputs that
            // GetRowFromTable reads instead.
            UnspecifiedOption.Activates(GetInput("URL"));
            UnspecifiedOption.Activates(GetInput("Ref_Acc_Hspan"));
            UnspecifiedOption.Activates(GetInput("Drift"));
            UnspecifiedOption.Activates(GetInput("Volt_eff"));
            UnspecifiedOption.Activates(GetInput("Amb_temp_eff_span"));
            UnspecifiedOption.Activates(GetInput("Stat_P_eff_span"));
            UnspecifiedOption.Activates(GetInput("Conf"));
        }

        #endregion

        /// <summary>
        /// Validation message for the Span input and intermediate. It compares the span in bar with
        /// URL at [0] of the current altered row, and returns an empty string when the span fits.
        /// When there is no row, AlteredRow returns zeros, so any positive span gets the message.
        /// </summary>
        private string SpanMessage()
        {
            double[] inuse = AlteredRow();
            if (GetInput("Span").InputUnit[PressureUUnits.bar] > inuse[0])
                return "Span is greater than upper range limit";
            else
                return string.Empty;
        }

        /// <summary>
        /// Runs the full calculation for the current selections. It reads the altered row, gathers
        /// the inputs, builds the divisor array for the signal type, gets coefficients from
        /// B001.Fun_sens, and calls Fun_PT_Unc. It returns two arrays. The first holds expanded
        /// absolute, expanded relative and standard uncertainty, followed by the nine components in
        /// bar, the last two being 0 for digital. The second is the divisor array, which
        /// UpdateInputTable shows beside each component.
        /// </summary>
        private double[][] CalculateOutputs()
        {
            // Altered copy of the selected row. Fun_PT_Unc receives it as inuse.
            double[] inuse = AlteredRow();

            // 0 for digital and 1 for analogue. The same flag decides the length of PD_Div and of
            // the component array.
            int signal = 0;
            if (analogueOption.BoolValue)
                signal = 1;

            // The pressure inputs are read through the implicit double of InputUnit, and
            // Fun_PT_Unc rescales them to bar.
            double deltaP = GetInput("DiffPressure").InputUnit;
            double span = GetInput("Span").InputUnit;
            double pressure = GetInput("Pressure").InputUnit;
            // Static pressure change between operation and calibration. It is not made positive
            // here.
            double deltaPstat = GetInput("Pressure").InputUnit - GetInput("CalPress").InputUnit;
            double deltaT = GetInput("TempDiff").InputUnit;
            double deltaV = GetInput("VoltDiff").InputUnit;
            double cal_int = GetInput("CalInt").InputUnit;
            double Ucalref = GetInput("RefUnc").InputUnit;
            double Ucaltol = GetInput("CalTol").InputUnit;
            double Urestol = GetInput("Urestol").InputUnit;
            double Uadcres = GetInput("Uadcres").InputUnit;

            // True only for the Rosemount 3051SCD flow ranges at indices 10 and 11. It makes
            // Fun_PT_Unc choose the accuracy and ambient figures from ΔP instead of span.
            Boolean useUac2AndUtemp2 = false;
            if (RosemountOption.BoolValue && Rosemount_3051SCD.BoolValue)
            {
                int rangeIndex = GetRangeIndex();
                if (rangeIndex == 10 || rangeIndex == 11)
                    useUac2AndUtemp2 = true;
            }

            double[] PD_Div;
            // The row's k divides the five transmitter components, because their figures are
            // stated at that coverage. The calibration uncertainty is divided by 2, and the
            // tolerance by √3 as a rectangular limit.
            double confLevel = inuse[16];
            if (signal == 0)
            {
                PD_Div = new[] { confLevel, confLevel, confLevel, confLevel, confLevel, 2, Math.Sqrt(3) };
            }
            else
            {
                // Analogue adds √3 divisors for the resistor tolerance and the ADC resolution.
                // This keeps PD_Div the same length as the component array that Fun_PT_Unc builds
                // for signal 1.
                PD_Div = new[] { confLevel, confLevel, confLevel, confLevel, confLevel, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3) };
            }

            // B001.Fun_sens derives the coefficients from the divisors, and they are passed on to
            // the combination.
            double[] coeff = B001.Fun_sens(PD_Div);
            // Returns expanded absolute, expanded relative and standard uncertainty. m_unc
            // receives the components in the order unpacked below.
            double[] output = Fun_PT_Unc(deltaP, pressure, span, deltaPstat, deltaT, deltaV, cal_int, Ucalref, Ucaltol, Urestol, Uadcres, PD_Div, coeff, inuse, kfactor.InputUnit, useUac2AndUtemp2, signal, out double[] m_unc);

            double exp_abs_unc = output[0]; //Exp_abs_unc
            double exp_rel_unc = output[1]; //Exp_rel_unc
            double std_abs_unc = output[2]; //Std_unc

            double std_ac = m_unc[0];
            double std_drift = m_unc[1];
            double std_ps = m_unc[2];
            double std_temp = m_unc[3];
            double std_pstat = m_unc[4];
            double std_cal = m_unc[5];
            double std_tol = m_unc[6];
            // For digital these stay at 0, so the first array always has twelve entries and
            // UpdateInputTable can index it the same way.
            double std_Rres = 0.0;
            double std_adc = 0.0;
            if (signal == 1)
            {
                std_Rres = m_unc[7];
                std_adc = m_unc[8];
            }

            // UpdateInputTable reads [0][3..11] and [1], and the output getters read [0][0..2].
            return new[] {
                                    new[] {
                                              exp_abs_unc,
                                              exp_rel_unc,
                                              std_abs_unc,
                                              std_ac,
                                              std_drift,
                                              std_ps,
                                              std_temp,
                                              std_pstat,
                                              std_cal,
                                              std_tol,
                                              std_Rres,
                                              std_adc
                                          },
                                    PD_Div
                                };
        }
        #region helper functions

        /// <summary>
        /// Returns the row currently in use: the selected table row or the manual row, after
        /// AlterRow. When no row is found, for example when no range group is active, it returns 21
        /// zeros. URL is then 0, so Fun_PT_Unc and SpanMessage treat any positive span as exceeding
        /// URL.
        /// </summary>
        private double[] AlteredRow()
        {
            double[] inuse = GetRowFromTable();
            double[] alteredInuse = null;
            if (inuse != null)
                alteredInuse = AlterRow(inuse);

            if (inuse == null || alteredInuse == null)
                return new double[21];
            else
                return alteredInuse;
        }

        /// <summary>
        /// Rewrites the span-dependent entries of the row in place for the chosen manufacturer and
        /// model, and returns the same array. Most branches overwrite [3], the low-span reference
        /// accuracy, with a formula in URL/span. Some also set the ambient parts [7]/[10] or static
        /// parts [12]/[15] from ΔP/span, reading model-specific entries from [17] on. Because the
        /// array is changed in place, each branch reads the stored values it needs before
        /// overwriting them. Unspecified matches no branch and is returned unchanged.
        /// </summary>
        private double[] AlterRow(double[] inuse)
        {
            if (inuse != null)
            {
                // deltaP and span are on the input's stored scale and are used only as the ratio
                // ΔP/span. The _barg values are in bar and are compared or divided with URL, which
                // the tables give in bar.
                double deltaP = GetInput("DiffPressure").InputUnit;
                double deltaP_barg = GetInput("DiffPressure").InputUnit[PressureUUnits.bar];
                double pressure_barg = GetInput("Pressure").InputUnit[PressureUUnits.bar];
                double span = GetInput("Span").InputUnit;
                double span_barg = GetInput("Span").InputUnit[PressureUUnits.bar];

                if (RosemountOption.BoolValue)
                {
                    if (Rosemount_3051CD.BoolValue)
                    {
                        // The range index selects the accuracy, static and coefficient cases
                        // below.
                        int rangeIndex = GetRangeIndex();

                        // Range 0 gets 0.05·URL/span, and the other ranges add [17]. With range 2,
                        // URL 0.623 bar and span 0.5 bar: 0.015 + 0.005 × 1.246 = 0.02123 % span.
                        if (rangeIndex == 0)
                            inuse[3] = 0.05 * (inuse[0] / span_barg);
                        else
                            inuse[3] = inuse[17] + 0.005 * (inuse[0] / span_barg);

                        switch (rangeIndex)
                        {
                            case 0:
                                inuse[11] = 1.25;
                                break;
                            case 1:
                                inuse[11] = 0.25;
                                break;
                            case 4:
                            case 7:
                                if (pressure_barg < 138)
                                {
                                    inuse[11] = 0.1;
                                }
                                else
                                {
                                    // Above 138 bar the limit grows linearly. At 200 bar it is 0.2
                                    // + 0.0029 × 62 = 0.3798.
                                    inuse[11] = 0.2 + 0.0029 * (pressure_barg - 138);
                                }
                                break;
                            default:
                                inuse[11] = 0.05;
                                break;
                        }

                        // Fixed coefficient per range. It scales ΔP/span for the static span part,
                        // except for ranges 4 and H4, which use a flat 0.2.
                        double ref_acc_coeff;
                        if (rangeIndex == 0)
                            ref_acc_coeff = 1.5;
                        else if (rangeIndex == 1)
                            ref_acc_coeff = 0.4;
                        else
                            ref_acc_coeff = 0.1;

                        switch (rangeIndex)
                        {
                            case 4:
                            case 7:
                                inuse[12] = 0.2;
                                break;
                            default:
                                //stat_P_eff_span
                                inuse[12] = ref_acc_coeff * (deltaP / span);
                                break;
                        }

                        // The low-span static parts copy the high-span ones. The URL/[13] split in
                        // Fun_PT_Unc therefore changes nothing here, except that range 0 divides
                        // its span part by 10.
                        inuse[14] = inuse[11];

                        if (rangeIndex == 0)
                            inuse[15] = inuse[12] / 10;
                        else
                            inuse[15] = inuse[12];
                    }
                    else if (Rosemount_3051SCD.BoolValue)
                    {
                        // Classic and Ultra rows have [6] > 0 and use [17] + [18]·URL/span. The
                        // flow rows go to the else branch, where the accuracy and ambient figures
                        // are built from ΔP/span and URL/ΔP.
                        if (inuse[6] > 0)
                            inuse[3] = inuse[17] + inuse[18] * (inuse[0] / span_barg);
                        else
                        {
                            //Ref_acc
                            inuse[1] = 0.04 * (deltaP / span);
                            // Example: URL 0.623 bar, ΔP 0.3 bar and span 0.5 bar give (0.04 +
                            // 0.0023 × 2.0767) × 0.6 ≈ 0.02687 % span.
                            inuse[3] = (0.04 + 0.0023 * (inuse[0] / deltaP_barg)) * (deltaP / span);

                            //Amb_temp_eff_span
                            inuse[7] = 0.13 * (deltaP / span);
                            inuse[10] = (0.13 + 0.0187 * (inuse[0] / deltaP_barg)) * (deltaP / span);
                        }

                        // Static URL part by range index. The pairs 4/9, 2/3, 0/5 and 1/6 share
                        // rules, and the default covers Ultra 2, Ultra 3 and both flow ranges.
                        // Above 138 bar the pressure-dependent limits grow linearly with line
                        // pressure.
                        switch (GetRangeIndex())
                        {
                            case 4:
                            case 9:
                                if (pressure_barg < 138)
                                {
                                    inuse[11] = 0.1;
                                }
                                else
                                {
                                    inuse[11] = 0.2 + 0.0029 * (pressure_barg - 138);
                                }
                                break;
                            case 2:
                            case 3:
                                if (pressure_barg < 138)
                                {
                                    inuse[11] = 0.05;
                                }
                                else
                                {
                                    inuse[11] = 0.1 + 0.00145 * (pressure_barg - 138);
                                }
                                break;
                            case 0:
                            case 5:
                                inuse[11] = 1.25;
                                break;
                            case 1:
                            case 6:
                                inuse[11] = 0.25;
                                break;
                            default:
                                if (pressure_barg < 138)
                                {
                                    inuse[11] = 0.025;
                                }
                                else
                                {
                                    inuse[11] = 0.05 + 0.00145 * (pressure_barg - 138);
                                }
                                break;
                        }

                        // When [19] > 0 the span part is proportional to ΔP/span. The rows storing
                        // 0 there, Classic 4 and Ultra 4, get 0.2.
                        if (inuse[19] > 0)
                            inuse[12] = inuse[19] * (deltaP / span);
                        else
                            inuse[12] = 0.2;

                        // Both halves of the static split use the same figures for this model.
                        inuse[14] = inuse[11];
                        inuse[15] = inuse[12];

                    }
                    else if (Rosemount_3051L.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.005 * (inuse[0] / span_barg);
                    }
                    else if (Rosemount_1151DPSmart.BoolValue)
                    {
                        inuse[3] = 0.02 * (inuse[0] / span_barg) - 0.1;
                        inuse[12] = inuse[17] * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Rosemount_1151DPAna.BoolValue)
                    {
                        // [17] holds the static coefficient in the 1151 DP tables.
                        inuse[12] = inuse[17] * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Rosemount_1151HPSmart.BoolValue)
                    {
                        inuse[3] = 0.02 * (inuse[0] / span_barg) - 0.1;
                        inuse[12] = 0.25 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Rosemount_1151HPAna.BoolValue)
                    {
                        inuse[12] = 0.25 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Rosemount_3095M.BoolValue)
                    {
                        // Rows with [6] > 0 use the fixed formula. The two flow ranges rebuild
                        // their accuracy and ambient parts from ΔP/span.
                        if (inuse[6] > 0)
                        {
                            inuse[3] = 0.025 + 0.005 * (inuse[0] / span_barg);
                        }
                        else
                        {
                            inuse[1] = 0.05 * (deltaP / span);
                            inuse[3] = (0.05 + 0.0145 * (inuse[0] / deltaP_barg)) * (deltaP / span);
                            inuse[7] = 0.13 * (deltaP / span);
                            inuse[10] = (0.05 + 0.0345 * (inuse[0] / deltaP_barg)) * (deltaP / span);
                        }
                    }
                    else if (Rosemount_2051CD.BoolValue)
                    {
                        // [17] is the offset for each range. Indices 3, 4, 7 and 8 (ranges 4, 5,
                        // H4 and H5) also get the pressure-dependent static URL part.
                        inuse[3] = inuse[17] + 0.005 * (inuse[0] / span_barg);
                        int rangeIndex = GetRangeIndex();
                        if (rangeIndex == 3 || rangeIndex == 4 || rangeIndex == 7 || rangeIndex == 8)
                        {
                            if (pressure_barg < 138)
                            {
                                inuse[11] = 0.1;
                            }
                            else
                            {
                                inuse[11] = 0.2 + 0.0029 * (pressure_barg - 138);
                            }
                        }
                        if (inuse[18] > 0)
                            inuse[12] = inuse[18] * (deltaP / span);
                        else
                            inuse[12] = 0.2;
                        inuse[14] = inuse[11];
                        inuse[15] = inuse[12];
                    }
                    else if (Rosemount_2051L.BoolValue)
                    {
                        inuse[3] = inuse[17] + 0.005 * (inuse[0] / span_barg);
                    }
                    else if (Rosemount_DVS205.BoolValue)
                    {
                        // A stored [3] of 0 marks the two 205E rows. The NaN then carries through
                        // Fun_PT_Unc whenever the low-span accuracy is chosen.
                        if (inuse[3] > 0)
                        {
                            inuse[3] = 0.025 + 0.005 * (inuse[0] / span_barg);
                        }
                        else
                        {
                            inuse[3] = Double.NaN;
                        }
                    }
                }
                else if (YokogawaOption.BoolValue)
                {
                    // These branches use [17] from the table, plus [18] for EJX110A. EJX910A,
                    // EJX930A and EJX210A instead use the stored [3] itself as a coefficient
                    // before replacing it.
                    if (Yokogawa_EJA110A.BoolValue || Yokogawa_EJA130A.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.05 * (inuse[17] / span_barg);
                    }
                    else if (Yokogawa_EJX110A.BoolValue)
                    {
                        inuse[3] = inuse[17] + inuse[0] * (inuse[18] / span_barg);
                    }
                    else if (Yokogawa_EJX130A.BoolValue)
                    {
                        inuse[3] = 0.005 + inuse[0] * (inuse[17] / span_barg);
                    }
                    else if (Yokogawa_EJX910A.BoolValue)
                    {
                        // Range 0 is capsule L.
                        if (GetRangeIndex() == 0)
                        {
                            inuse[3] = 0.015 + inuse[3] * (inuse[0] / span_barg);
                        }
                        else
                        {
                            inuse[3] = 0.005 + inuse[3] * (inuse[0] / span_barg);
                        }
                    }
                    else if (Yokogawa_EJX930A.BoolValue)
                    {
                        inuse[3] = 0.005 + inuse[3] * (inuse[0] / span_barg);
                    }
                    else if (Yokogawa_EJA118W.BoolValue)
                    {
                        // [3] comes from [17]. [7] and [12] are then rescaled by fixed factors,
                        // and [10] and [15] are rebuilt. The steel rows (indices 0 and 1) use
                        // smaller coefficients than the other materials.
                        inuse[3] = 0.015 + 0.05 * (inuse[17] / span_barg);
                        inuse[7] = 0.56 * inuse[7];
                        inuse[12] = 7.035466625682003 * inuse[12];

                        int rangeIndex = GetRangeIndex();
                        if (rangeIndex == 0 || rangeIndex == 1)
                        {
                            inuse[10] = 0.56 * (0.7 + 0.7 * (inuse[17] / span_barg));
                            inuse[15] = 7.035466625682003 * (0.04 + 0.1 * (inuse[17] / span_barg));
                        }
                        else
                        {
                            inuse[10] = 0.56 * (1.0 + 1.0 * (inuse[17] / span_barg));
                            inuse[15] = 7.035466625682003 * (0.1 + 0.3 * (inuse[17] / span_barg));
                        }
                    }
                    else if (Yokogawa_EJX210A.BoolValue)
                    {
                        inuse[3] = inuse[17] + inuse[3] * (inuse[0] / span_barg);
                    }
                }
                else if (HoneywellOption.BoolValue)
                {
                    // Each Honeywell formula adds a constant or a table entry to 0.001 × a table
                    // figure / span, using the entries from [17] on.
                    if (Honeywell_ST3000100Dig.BoolValue)
                    {
                        inuse[3] = inuse[17] + 0.001 * (inuse[18] / span_barg);
                        inuse[10] = 0.025 + 0.001 * (inuse[19] / span_barg);
                        inuse[15] = inuse[20] + 0.001 * (inuse[21] / span_barg);
                    }
                    else if (Honeywell_ST3000100Ana.BoolValue)
                    {
                        inuse[3] = inuse[17] + 0.001 * (inuse[18] / span_barg);
                        inuse[10] = 0.05 + 0.001 * (inuse[19] / span_barg);
                        inuse[15] = inuse[20] + 0.001 * (inuse[21] / span_barg);
                    }
                    else if (Honeywell_ST3000900Dig.BoolValue)
                    {
                        inuse[3] = 0.0125 + 0.001 * (inuse[17] / span_barg);
                        inuse[10] = 0.075 + 0.001 * (inuse[18] / span_barg);
                        inuse[15] = 0.15 + 0.001 * (inuse[18] / span_barg);
                    }
                    else if (Honeywell_ST3000900Ana.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.001 * (inuse[17] / span_barg);
                        inuse[10] = 0.1 + 0.001 * (inuse[18] / span_barg);
                        inuse[15] = 0.15 + 0.001 * (inuse[18] / span_barg);
                    }
                }
                else if (ABBOption.BoolValue)
                {
                    // Most ABB models only replace [3]. 600T/621D, K-SB and K-SC also rebuild the
                    // ambient and static parts.
                    if (ABB_2600T264DS.BoolValue || ABB_2600T264DF.BoolValue)
                    {
                        inuse[3] = inuse[17] * (inuse[0] / span_barg);
                    }
                    else if (ABB_2600T264BS.BoolValue)
                    {
                        inuse[3] = 0.005 * (inuse[0] / span_barg);
                    }
                    else if (ABB_2600T265DS.BoolValue)
                    {
                        inuse[3] = 0.04 + 0.005 * (inuse[0] / span_barg) - 0.05;
                    }
                    else if (ABB_600T621D.BoolValue)
                    {
                        // The supply effect [5] also becomes a URL/span formula, so the per-volt
                        // term depends on URL/span for this model.
                        inuse[3] = 0.0067 * (inuse[0] / span_barg);
                        inuse[5] = 0.005 * (inuse[0] / span_barg);
                        inuse[7] = 0.0013 * deltaP * 100 / span;
                        inuse[10] = inuse[7];
                        inuse[12] = 0.002 * deltaP * 100 / span;
                        inuse[15] = inuse[12];
                    }
                    else if (ABB_KSB.BoolValue)
                    {
                        inuse[7] = 0.56 * (0.15 * (inuse[0] / span_barg) + 0.2);
                        inuse[10] = inuse[7];
                        // Computed from bar values. 100 × 0.001293 gives 0.1293 per unit of
                        // ΔP/span.
                        inuse[12] = 100.0 * (0.001293 * deltaP_barg / span_barg);
                        inuse[15] = inuse[12];
                    }
                    else if (ABB_KSC.BoolValue)
                    {
                        inuse[7] = 0.56 * (0.1 * (inuse[0] / span_barg) + 0.2);
                        inuse[10] = inuse[7];
                        inuse[12] = 100.0 * (0.001293 * deltaP_barg / span_barg);
                        inuse[15] = inuse[12];
                    }
                    else if (ABB_2010TC.BoolValue)
                    {
                        inuse[3] = 0.075 + 0.005 * (inuse[0] / span_barg) - 0.05;
                    }
                }
                else if (FoxboroOption.BoolValue)
                {
                    // The Foxboro branches differ in offset and static coefficient. The IDP10
                    // analogue and fieldbus models take the static coefficient from [18].
                    if (Foxboro_IDP10Ana.BoolValue)
                    {
                        inuse[3] = 0.1 + inuse[17] * (inuse[0] / span_barg);
                        inuse[12] = inuse[18] * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Foxboro_IDP10Field.BoolValue)
                    {
                        inuse[3] = inuse[17] + 0.0035 * (inuse[0] / span_barg);
                        inuse[12] = inuse[18] * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Foxboro_IDP10Hart.BoolValue)
                    {
                        inuse[3] = inuse[17] + 0.0035 * (inuse[0] / span_barg);
                        inuse[12] = 0.15 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Foxboro_IDP25.BoolValue)
                    {
                        // Equivalent to 0.625·URL/span.
                        inuse[3] = 0.000625 * inuse[0] * 1000.0 / span_barg;
                        inuse[12] = 0.1 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Foxboro_IDP50.BoolValue)
                    {
                        inuse[3] = 0.021 + 0.0004 * (inuse[0] / span_barg);
                        inuse[12] = 0.1 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                }
                else if (AutrolOption.BoolValue)
                {
                    if (Autrol_APT3100.BoolValue || Autrol_APT3700.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.005 * (inuse[0] / span_barg);
                        inuse[12] = 0.2 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                }
                else if (HartmannBraunOption.BoolValue)
                {
                    if (Hartmann_ASK800.BoolValue)
                    {
                        inuse[3] = 0.1 + 0.005 * (inuse[0] / span_barg) - 0.05;
                    }
                }
                else if (SolartronMobOption.BoolValue)
                {
                    if (SolartronMob_4301.BoolValue)
                    {
                        // At URL/span = 5 this gives 0.0375 × 1.5 = 0.05625 % span.
                        inuse[3] = 0.0375 * (1.0 + 0.1 * (inuse[0] / span_barg));
                        inuse[12] = 0.2 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (SolartronMob_4301HP.BoolValue)
                    {
                        // The 250 bar row stores 0, which marks it for NaN in the same way as the
                        // 205E rows.
                        if (inuse[3] <= 0)
                        {
                            inuse[3] = Double.NaN;
                        }
                        else
                        {
                            inuse[3] = 0.0375 * (1 + 0.1 * (inuse[0] / span_barg));
                        }
                        inuse[12] = 0.2 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                }
                else if (FujiOption.BoolValue)
                {
                    if (Fuji_FCXAIII.BoolValue)
                    {
                        // Only the last Fuji row has [17] = 0. For it the low-span accuracy is
                        // 0.05 + 2.5/span in bar.
                        if (inuse[17] == 0)
                        {
                            inuse[3] = 0.05 + 0.05 * 50 / span_barg;
                        }
                        else
                        {
                            inuse[3] = inuse[17] + 0.005 * inuse[0] / span_barg;
                        }
                        // The ambient span parts for both sides of the split are [18] +
                        // [19]·URL/span.
                        inuse[7] = inuse[18] + inuse[19] * inuse[0] / span_barg;
                        inuse[10] = inuse[7];
                    }
                    else if (Fuji_FCXAIIIHighAcc.BoolValue)
                    {
                        // Same formulas as the standard FCX-AIII branch; only the table values
                        // differ.
                        if (inuse[17] == 0)
                        {
                            inuse[3] = 0.05 + 0.05 * 50 / span_barg;
                        }
                        else
                        {
                            inuse[3] = inuse[17] + 0.005 * inuse[0] / span_barg;
                        }
                        inuse[7] = inuse[18] + inuse[19] * inuse[0] / span_barg;
                        inuse[10] = inuse[7];
                    }
                }
                else if (SolartronISAOption.BoolValue && SolatronISA_SST1505DP.BoolValue)
                {
                    // Range 0 (M) adds 0.5/span and range 1 (H) adds 0.05/span. At a 1 bar span
                    // these give 0.515 and 0.065 % span.
                    if (GetRangeIndex() == 0)
                    {
                        inuse[3] = 0.015 + 0.5 / span_barg;
                    }
                    else
                    {
                        inuse[3] = 0.015 + 0.05 / span_barg;
                    }
                }
            }

            // Returns the same array it received, now altered.
            return inuse;
        }

        /// <summary>
        /// Chooses the row that AlterRow will change. For Unspecified it builds a 17-entry row from
        /// the Transmitter inputs in the table layout. Otherwise it takes the selected model's
        /// table and the active range index, and returns a copy of that row. It returns null when
        /// there is no table or the index is outside the table.
        /// </summary>
        private double[] GetRowFromTable()
        {
            if (UnspecifiedOption.BoolValue)
            {
                // Entries [2], [8] and [13] are 1, so every split in Fun_PT_Unc compares span with
                // URL itself. A span above URL already gives NaN, so the low-span entries always
                // apply: [3] for accuracy, [9]/[10] for ambient and [14]/[15] for static. [6],
                // [9], [11] and [14] are 0, so each effect scales with span only.
                return new[]{
                                GetInput("URL").InputUnit[PressureUUnits.bar],
                                GetInput("Ref_Acc_Hspan").InputUnit[FactorUnits.PerCent],
                                1,
                                GetInput("Ref_Acc_Hspan").InputUnit[FactorUnits.PerCent],
                                GetInput("Drift").InputUnit[FactorUnits.PerCent]*5,
                                GetInput("Volt_eff").InputUnit[FactorUnits.PerCent],
                                0.0,
                                GetInput("Amb_temp_eff_span").InputUnit[FactorUnits.PerCent]*28,
                                1.0,
                                0.0,
                                GetInput("Amb_temp_eff_span").InputUnit[FactorUnits.PerCent]*28,
                                0.0,
                                GetInput("Stat_P_eff_span").InputUnit[FactorUnits.PerCent]/0.01450377377302092,
                                1.0,
                                0.0,
                                GetInput("Stat_P_eff_span").InputUnit[FactorUnits.PerCent]/0.01450377377302092,

                                GetInput("Conf").InputUnit
                };
            }
            else
            {
                double[][] dt = GetDataTable();
                if (dt != null)
                {
                    int rangeIndex = GetRangeIndex();
                    if (rangeIndex >= 0 && rangeIndex < dt.Length)
                    {
                        // Cloned so that AlterRow's in-place edits never reach the stored table.
                        // Without the copy, each calculation would alter the stored figures again.
                        return (double[])dt[rangeIndex].Clone();
                    }
                }
            }
            // Returned when there is no table or no valid range index. AlteredRow turns null into
            // a zero row.
            return null;
        }

        /// <summary>
        /// Returns the position of the selected option in the first active group named "Range", or
        /// -1 when none is active. The activation links make the active Range group the one for the
        /// chosen model, so the position also serves as a row index into that model's table.
        /// </summary>
        private int GetRangeIndex()
        {
            List<IOptionGroup> rangeOptionGroup = OptionGroups.Where(x => x.Name.Equals("Range")).ToList();
            if (rangeOptionGroup != null)
            {
                foreach (IOptionGroup iog in rangeOptionGroup)
                {
                    OptionGroup og = (OptionGroup)iog;
                    if (og.IsActive)
                    {
                        // Only the first selected option is taken, and IndexOf gives its position
                        // in the group's option list.
                        return og.Options.IndexOf(og.Options.Where(x => x.BoolValue).FirstOrDefault());
                    }

                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the attached table of the selected model in the chosen manufacturer's model
        /// group. It returns null for Unspecified or when no model is selected. The manufacturer
        /// checks run in a fixed order, so the first true manufacturer option decides.
        /// </summary>
        private double[][] GetDataTable()
        {
            Option opt;
            if (RosemountOption.BoolValue)
            {
                opt = (Option)RosemountModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (YokogawaOption.BoolValue)
            {
                opt = (Option)YokogawaModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (HoneywellOption.BoolValue)
            {
                opt = (Option)HoneywellModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (ABBOption.BoolValue)
            {
                opt = (Option)ABBModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (FoxboroOption.BoolValue)
            {
                opt = (Option)FoxboroModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (AutrolOption.BoolValue)
            {
                opt = (Option)AutrolModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (HartmannBraunOption.BoolValue)
            {
                opt = (Option)HartmannBraunModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (SolartronMobOption.BoolValue)
            {
                opt = (Option)SolartronMobModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (FujiOption.BoolValue)
            {
                opt = (Option)FujiModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else if (SolartronISAOption.BoolValue)
            {
                opt = (Option)SolartronISAModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            }
            else
                opt = null; //for UnspecifiedOption
            if (opt != null)
            {
                // The attached data is the double[][] passed to AddDataOption. The explicit cast
                // throws for any other type.
                return (double[][])opt.AttachedData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the uncertainty budget: one row per component, giving its value, distribution,
        /// divisor, standard value and contribution, all converted into the ΔP input's unit. It
        /// runs CalculateOutputs once for the components and divisors. It then reads the StdAbsUnc
        /// output for the total, which runs the calculation again.
        /// </summary>
        private void UpdateInputTable()
        {
            // The ΔP input's unit is the display unit for every row.
            PressureUUnits orgUnit = (PressureUUnits)diffPressureInput.Units;
            // The leading space separates the unit from the number in each formatted cell.
            string unit = $" {EnumHelper.GetDescription(orgUnit)}";
            DataTable dt = CommonFunctions.CreateInputTableAndColumns();

            double[][] doubles = CalculateOutputs();

            double[] orgUncIn = doubles[0];
            double[] dividers = doubles[1];

            // Fun_PT_Unc produces the components in bar, so each entry is converted from bar. Only
            // indices 3–11 are shown in the rows.
            for (int i = 0; i < orgUncIn.Length; i++)
            {
                orgUncIn[i] = new UTPressureU().Convert(orgUncIn[i], PressureUUnits.bar, orgUnit);
            }

            // Columns 5 and 7 show the same value because the sensitivity in column 6 is written
            // as 1.
            DataRow row = dt.NewRow();
            row[0] = "U(ac)";
            row[1] = "Reference accuracy";
            row[2] = $"{orgUncIn[3]}{unit}";
            row[3] = "Normal";
            // dividers[0..4] are the row's k, dividers[5] is 2 and dividers[6] is √3, matching
            // PD_Div in CalculateOutputs.
            row[4] = dividers[0];
            row[5] = $"{orgUncIn[3] / dividers[0]}{unit}";
            row[6] = 1;
            row[7] = $"{orgUncIn[3] / dividers[0]}{unit}";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "U(d)";
            row[1] = "Drift (stability)";
            row[2] = $"{orgUncIn[4]}{unit}";
            row[3] = "Normal";
            row[4] = dividers[1];
            row[5] = $"{orgUncIn[4] / dividers[1]}{unit}";
            row[6] = 1;
            row[7] = $"{orgUncIn[4] / dividers[1]}{unit}";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "U(ps)";
            row[1] = "Power supply effect";
            row[2] = $"{orgUncIn[5]}{unit}";
            row[3] = "Normal";
            row[4] = dividers[2];
            row[5] = $"{orgUncIn[5] / dividers[2]}{unit}";
            row[6] = 1;
            row[7] = $"{orgUncIn[5] / dividers[2]}{unit}";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "U(temp)";
            row[1] = "Ambient temperature effect";
            row[2] = $"{orgUncIn[6]}{unit}";
            row[3] = "Normal";
            row[4] = dividers[3];
            row[5] = $"{orgUncIn[6] / dividers[3]}{unit}";
            row[6] = 1;
            row[7] = $"{orgUncIn[6] / dividers[3]}{unit}";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "U(stat)";
            row[1] = "Static pressure effect";
            row[2] = $"{orgUncIn[7]}{unit}";
            row[3] = "Normal";
            row[4] = dividers[4];
            row[5] = $"{orgUncIn[7] / dividers[4]}{unit}";
            row[6] = 1;
            row[7] = $"{orgUncIn[7] / dividers[4]}{unit}";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "U(cal)";
            row[1] = "Transmitter calibration reference uncertainty";
            row[2] = $"{orgUncIn[8]}{unit}";
            row[3] = "Normal";
            row[4] = dividers[5];
            row[5] = $"{orgUncIn[8] / dividers[5]}{unit}";
            row[6] = 1;
            row[7] = $"{orgUncIn[8] / dividers[5]}{unit}";
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "U(tol)";
            row[1] = "Transmitter calibration acceptability tolerance";
            row[2] = $"{orgUncIn[9]}{unit}";
            row[3] = "Rectangular";
            row[4] = dividers[6];
            row[5] = $"{orgUncIn[9] / dividers[6]}{unit}";
            row[6] = 1;
            row[7] = $"{orgUncIn[9] / dividers[6]}{unit}";
            dt.Rows.Add(row);

            // The resistor and ADC rows exist only for analogue, matching the extra PD_Div
            // entries. For digital, dividers has no [7] or [8].
            if (analogueOption.BoolValue)
            {
                row = dt.NewRow();
                row[0] = "U(res)";
                row[1] = "Detector resistor tolerance";
                row[2] = $"{orgUncIn[10]}{unit}";
                row[3] = "Rectangular";
                row[4] = dividers[7];
                row[5] = $"{orgUncIn[10] / dividers[7]}{unit}";
                row[6] = 1;
                row[7] = $"{orgUncIn[10] / dividers[7]}{unit}";
                dt.Rows.Add(row);

                row = dt.NewRow();
                row[0] = "U(adc)";
                row[1] = "ADC resolution";
                row[2] = $"{orgUncIn[11]}{unit}";
                row[3] = "Rectangular";
                // The ADC divisor is shown as the symbol √3 when it equals Math.Sqrt(3) exactly,
                // which it does as built in CalculateOutputs.
                row[4] = (dividers[8] == Math.Sqrt(3) ? "√3" : dividers[8].ToString());
                row[5] = $"{orgUncIn[11] / dividers[8]}{unit}";
                row[6] = 1;
                row[7] = $"{orgUncIn[11] / dividers[8]}{unit}";
                dt.Rows.Add(row);
            }

            // Spacer row between the components and the total.
            row = dt.NewRow(); // Blank Row
            dt.Rows.Add(row);

            // Total Row
            row = dt.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // The square root of the square gives the magnitude of StdAbsUnc in the display unit.
            // The combination itself happens in Fun_PT_Unc's call to Fun_Comb_Unc.
            row[7] = $"{Math.Sqrt(Math.Pow(GetOutput("StdAbsUnc").OutputUnit[orgUnit], 2))}{unit}";
            dt.Rows.Add(row);

            // Table
            InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = dt } };
        }

        /// <summary>
        /// Builds the single summary row, reading each value from the registered outputs: ΔP,
        /// standard uncertainty, the user's coverage factor, expanded absolute uncertainty in the
        /// ΔP unit, and expanded relative uncertainty in percent.
        /// </summary>
        private void UpdateOutputTable()
        {
            // Same display unit as the input table. This description has no leading space, so the
            // format strings add one.
            Enum orgUnit = diffPressureInput.Units;
            string unit = EnumHelper.GetDescription(orgUnit);
            DataTable dt = CommonFunctions.CreateOutputTableAndColumns();

            DataRow row = dt.NewRow();
            row[0] = "U(Δp)";
            row[1] = CalcTitle;
            row[2] = $"{GetOutput("DiffPressure").OutputUnit[orgUnit]} {unit}";
            row[3] = $"{GetOutput("StdAbsUnc").OutputUnit[orgUnit]} {unit}";
            row[4] = "Normal";
            // The k shown is the user input, not the row's k at [16], which only divides the
            // components.
            row[5] = (double)kfactor.InputUnit;
            row[6] = $"{GetOutput("ExpAbsUnc").OutputUnit[orgUnit]} {unit}";
            row[7] = $"{GetOutput("ExpRelUnc").OutputUnit[FactorUnits.PerCent]} %";
            dt.Rows.Add(row);

            OutputTable = dt;
        }

        /// <summary>
        /// Turns an altered row and the process inputs into component uncertainties and combines
        /// them. Pressures arrive on the inputs' stored scale and are moved to bar to match URL at
        /// inuse[0]. It picks high- or low-span figures using the ratios in the row, and computes
        /// seven components, or nine for signal 1, into m_unc. These go with PD_Div, coeff, ΔP and
        /// k to CommonFunctions.Fun_Comb_Unc. Its first three results are returned, with the
        /// absolute ones scaled back out of bar.
        /// </summary>
        public static double[] Fun_PT_Unc(double deltaP, double P, double span, double deltaPstat, double deltaT,
                                          double deltaV, double cal_int, double Ucalref, double Ucaltol, double Urestol,
                                          double Uadcres, double[] PD_Div, double[] coeff, double[] inuse, double k, bool useUac2AndUtemp2, int signal, out double[] m_unc)
        {
            // The factor 10^-5 moves the pressures to bar, and the multiplication by 100000 at the
            // end reverses it for the absolute results.
            P = P * Math.Pow(10, -5);
            span = span * Math.Pow(10, -5);
            deltaPstat = deltaPstat * Math.Pow(10, -5);

            // URL in bar, taken straight from the row. The splits below compare span and ΔP with
            // URL divided by the ratios at [2], [8] and [13].
            double URL_bar = inuse[0];

            // ΔP is scaled after the other pressures but before any use, so the calibration and
            // resistor terms are in bar too.
            deltaP = deltaP * Math.Pow(10, -5);
            var unc = 0.0; var unc_low = 0.0;

            // ΔP above span, or span above URL, gives a NaN accuracy, which carries through Uac1
            // into the components. Rounding to 8 decimals stops tiny differences left after
            // scaling from counting ΔP as above span when the two are equal.
            if (Math.Round(deltaP, 8) > Math.Round(span, 8))
            {
                unc = Double.NaN;
                unc_low = Double.NaN;
            }
            else if (Math.Round(span, 8) > URL_bar)
            {
                unc = Double.NaN;
                unc_low = Double.NaN;
            }
            else
            {
                // unc follows span, and unc_low follows ΔP. Example for 3051CD range 2: URL/[2] =
                // 0.623/10 = 0.0623 bar. A 0.5 bar span takes [1] = 0.065, while a 0.05 bar span
                // takes the altered [3] = 0.015 + 0.005 × 12.46 = 0.0773.
                if (Math.Round(span, 8) > URL_bar / inuse[2])
                {
                    unc = inuse[1];
                }
                else
                {
                    unc = inuse[3];
                }
                if (Math.Round(deltaP, 8) > URL_bar / inuse[2])
                {
                    unc_low = inuse[1];
                }
                else
                {
                    unc_low = inuse[3];
                }
            }
            double Uac_span = unc;

            // For the 3051SCD flow ranges the accuracy depends on where ΔP lies, not the span.
            if (useUac2AndUtemp2)
            {
                Uac_span = unc_low;
            }

            // Percent of span: 0.065 % of a 0.5 bar span gives 0.000325 bar.
            double Uac1 = Uac_span / 100.0 * span;
            // Drift scaled by the calibration interval over 60. For example, 0.125 % × 0.623 bar ×
            // 12/60 = 0.00015575 bar.
            double Ud = inuse[4] / 100.0 * URL_bar * (cal_int / 60.0);

            // The low-span static figures are the default, and the higher-span pair replaces them
            // when span exceeds URL/[13]. Most tables store 1000 at [13], so almost any span takes
            // [11]/[12].
            double Ustat_span = inuse[14];
            double Ustat_URL = inuse[15];
            if (span > URL_bar / inuse[13])
            {
                Ustat_span = inuse[11];
                Ustat_URL = inuse[12];
            }

            // The URL part and the span part are added, then scaled by the static change over 69
            // bar. Example: (0.05 % × 0.623 + 0.1 % × 0.5) × 20/69 ≈ 0.000235 bar.
            double Ustat = (Ustat_span / 100.0 * URL_bar + Ustat_URL / 100.0 * span) * (deltaPstat / 69.0);
            // Example: 0.005 % × 0.5 bar × 5 = 0.000125 bar.
            double Ups = inuse[5] / 100.0 * span * deltaV;

            // The ambient figures split the same way on URL/[8]. The ΔP-based span part is kept
            // separately for the flow-range case.
            double Uamb_span = inuse[10];
            double Uamb_span_low = inuse[10];
            double Uamb_URL = inuse[9];
            if (span > URL_bar / inuse[8])
            {
                Uamb_span = inuse[7];
                Uamb_URL = inuse[6];
            }
            if (deltaP > URL_bar / inuse[8])
            {
                Uamb_span_low = inuse[7];
            }
            double Uamb_span_to_use = Uamb_span;
            if (useUac2AndUtemp2)
            {
                Uamb_span_to_use = Uamb_span_low;
            }

            // Example for 3051CD range 2 with a 0.5 bar span, where URL/[8] = 0.1246: (0.0125 % ×
            // 0.623 + 0.0625 % × 0.5) × 10/28 ≈ 0.000139 bar.
            double Uamb = (Uamb_URL / 100.0 * URL_bar + Uamb_span_to_use / 100.0 * span) * (deltaT / 28.0);

            // The calibration reference scales with ΔP and the tolerance with span, and the
            // resistor tolerance and ADC resolution do likewise. The factors are used as given,
            // without dividing by 100.
            double Ucal1 = Ucalref * deltaP;
            double Ucal2 = Ucaltol * span;
            double Ures = Urestol * deltaP;
            double Uadc = Uadcres * span;

            // This order must match PD_Div from CalculateOutputs and the indices UpdateInputTable
            // reads: accuracy, drift, supply, ambient, static, calibration, tolerance, then
            // resistor and ADC.
            if (signal == 1)
            {
                m_unc = new[]
                {
                    Uac1,
                    Ud,
                    Ups,
                    Uamb,
                    Ustat,
                    Ucal1,
                    Ucal2,
                    Ures,
                    Uadc
                };
            }
            else
            {
                m_unc = new[]
                {
                    Uac1,
                    Ud,
                    Ups,
                    Uamb,
                    Ustat,
                    Ucal1,
                    Ucal2
                };
            }

            // Indices 0 and 2 are absolute values in bar and index 1 is relative. The combination
            // itself is done by Fun_Comb_Unc, not here.
            double[] combUnc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, coeff, deltaP, k);

            // Moves the absolute results back from bar to the stored scale of the pressure
            // outputs.
            double Exp_abs_unc = combUnc[0] * 100000;
            double Exp_rel_unc = combUnc[1];
            double Std_unc = combUnc[2] * 100000;

            return new[] { Exp_abs_unc, Exp_rel_unc, Std_unc };
        }

        #endregion
    }
}
