/*
 * Computes an uncertainty budget for a liquid mass flow measured by a flow meter whose data comes
 * from a per-model table, and for the standard volume flow found by dividing that mass flow by a
 * standard density. The option groups form a chain: a manufacturer option activates a model group,
 * each model option carries a table, and each model activates a size group whose selected position
 * picks one table row. The Unspecified option takes the place of a table and activates free
 * transmitter inputs. CalculateOutputs clones the row, lets AlterRow rewrite columns from the
 * current flow, and passes it to Fun_Cor for the accuracy and temperature terms. It then combines
 * these with percentage inputs through CommonFunctions.Fun_Comb_Unc. Every registered output and
 * both table builders call CalculateOutputs again, so each read recomputes from the current
 * selections and inputs.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Keeps every option and option group in a field so that InitActivations can wire them and
    /// AlterRow can test which one is selected; the data tables are attached to model options, and
    /// no code here writes to them directly, because GetRowFromTable hands out clones.
    /// </summary>
    public class B102 : Mitevik.UncertaintyPlus.Model.UncertaintyCalculation
    {
        /// <summary>
        /// Title, revision and modification date are copied onto the base properties in the
        /// constructor; the date string is parsed there with a day-first culture, so its format
        /// must stay day/month/year.
        /// </summary>
        public const string CalcTitle = "Liquid Coriolis Meter";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "07/12/2015";

        /// <summary>
        /// Coverage factor input; its value scales both final results through Fun_Comb_Unc, and in
        /// the standard volume budget it divides the expanded mass uncertainty back to a standard
        /// one.
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// Radio group of manufacturers; AlterRow and GetDataTable test its options in the same
        /// order, and only the Unspecified option has no model group of its own.
        /// </summary>
        private OptionGroup ManufacturerOptions;
        private Option MicroMotionOption;
        private Option EndressHauserOption;
        private Option YokogawaOption;
        private Option RheonikOption;
        private Option KrohneOption;
        private Option UnspecifiedOption;

        /// <summary>
        /// One model group per manufacturer that has tables; each is activated by its manufacturer
        /// option in InitActivations.
        /// </summary>
        private OptionGroup MicroMotionModels;
        private OptionGroup EndressHauserModels;
        private OptionGroup YokogawaModels;
        private OptionGroup RheonikModels;
        private OptionGroup KrohneModels;

        /// <summary>
        /// Model options; each carries its data table through AddDataOption, and AlterRow tests
        /// these fields to decide how to rewrite the selected row.
        /// </summary>
        private Option MicroMotion_Elite2400S;
        private Option MicroMotion_EliteMVD;
        private Option MicroMotion_EliteStandarad;
        private Option MicroMotion_DSeriesMVD;
        private Option MicroMotion_DSeriesStandard;
        private Option MicroMotion_DLSeriesMVD;
        private Option MicroMotion_DLSeriesStandard;
        private Option MicroMotion_FSeriesMVD;
        private Option MicroMotion_FSeriesStandard;
        private Option MicroMotion_RSeriesMVD;
        private Option MicroMotion_RSeriesStandard;
        private Option MicroMotion_TSeries;

        private Option EndressHauser_Promass40E;
        private Option EndressHauser_Promass80E;
        private Option EndressHauser_Promass83E;
        private Option EndressHauser_Promass64F;
        private Option EndressHauser_Promass80F;
        private Option EndressHauser_Promass8384F;
        private Option EndressHauser_Promass64M;
        private Option EndressHauser_Promass80M;
        private Option EndressHauser_Promass8384M;
        private Option EndressHauser_Promass80H;
        private Option EndressHauser_Promass83H;
        private Option EndressHauser_Promass80I;
        private Option EndressHauser_Promass83I;
        private Option EndressHauser_Promass80S;
        private Option EndressHauser_Promass83S;

        private Option Rheonik_RHM;

        private Option Yokogawa_RotaMass3Steel;
        private Option Yokogawa_RotaMass3Hastelloy;

        private Option Krohne_Optimass1010;
        private Option Krohne_Optimass2010;
        private Option Krohne_Optimass3010;
        private Option Krohne_Optimass6400;
        private Option Krohne_Optimass6400HiAcc;
        private Option Krohne_Optimass7010Titanium;
        private Option Krohne_Optimass7010SS;

        /// <summary>
        /// Size groups, one per model; the position of the selected option in a group is used
        /// directly as a row index into that model's table, so the option order and the row order
        /// must match.
        /// </summary>
        private OptionGroup MicroMotion_Elite2400SRanges;
        private OptionGroup MicroMotion_EliteMVDRanges;
        private OptionGroup MicroMotion_EliteStandardRanges;
        private OptionGroup MicroMotion_DSeriesMVDRanges;
        private OptionGroup MicroMotion_DSeriesStandardRanges;
        private OptionGroup MicroMotion_DLSeriesMVDRanges;
        private OptionGroup MicroMotion_DLSeriesStandardRanges;
        private OptionGroup MicroMotion_FSeriesMVDRanges;
        private OptionGroup MicroMotion_FSeriesStandardRanges;
        private OptionGroup MicroMotion_RSeriesMVDRanges;
        private OptionGroup MicroMotion_RSeriesStandardRanges;
        private OptionGroup MicroMotion_TSeriesRanges;

        private OptionGroup EndressHauser_Promass40ERanges;
        private OptionGroup EndressHauser_Promass80ERanges;
        private OptionGroup EndressHauser_Promass83ERanges;
        private OptionGroup EndressHauser_Promass64FRanges;
        private OptionGroup EndressHauser_Promass80FRanges;
        private OptionGroup EndressHauser_Promass8384FRanges;
        private OptionGroup EndressHauser_Promass64MRanges;
        private OptionGroup EndressHauser_Promass80MRanges;
        private OptionGroup EndressHauser_Promass8384MRanges;
        private OptionGroup EndressHauser_Promass80HRanges;
        private OptionGroup EndressHauser_Promass83HRanges;
        private OptionGroup EndressHauser_Promass80IRanges;
        private OptionGroup EndressHauser_Promass83IRanges;
        private OptionGroup EndressHauser_Promass80SRanges;
        private OptionGroup EndressHauser_Promass83SRanges;

        private OptionGroup Rheonik_RHMRanges;

        private OptionGroup Yokogawa_RotaMass3SteelRanges;
        private OptionGroup Yokogawa_RotaMass3HastelloyRanges;

        private OptionGroup Krohne_Optimass1010Ranges;
        private OptionGroup Krohne_Optimass2010Ranges;
        private OptionGroup Krohne_Optimass3010Ranges;
        private OptionGroup Krohne_Optimass6400Ranges;
        private OptionGroup Krohne_Optimass6400HiAccRanges;
        private OptionGroup Krohne_Optimass7010TitaniumRanges;
        private OptionGroup Krohne_Optimass7010SSRanges;

        /// <summary>
        /// Coverage factor assumed for the U_ps input; it divides that expanded value down to a
        /// standard uncertainty in the standard volume budget, independently of the user's k.
        /// </summary>
        private double densityKfactor = 2d;

        /// <summary>
        /// Each row holds eight values read by index: 0 a flow in kg/h that scales column 6 in some
        /// branches; 1 the maximum flow in kg/h, checked against qm; 2 the zero stability in kg/h;
        /// 3 the accuracy in percent of reading; 4 the flow in kg/h below which Fun_Cor switches
        /// from column 3 to column 5; 5 a low-flow percentage; 6 the temperature effect in percent
        /// of maximum flow; 7 the pressure effect percentage. AlterRow fills columns 4 and 5 for
        /// this table: for row 8, column 4 becomes 0.682 / 0.0005 = 1364 kg/h.
        /// </summary>
        private double[][] M_Elite_2400S = new double[][]
        {
            new double[] { 0, 108, 0.002, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 108, 0.004, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 330, 0.01, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 330, 0.02, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 108, 0.002, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 108, 0.004, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 2180, 0.027, 0.05, 0, 0, 0.0001, 0 },
            new double[] { 0, 6800, 0.164, 0.05, 0, 0, 0.0001, 0 },
            new double[] { 0, 27200, 0.682, 0.05, 0, 0, 0.0001, -0.003 },
            new double[] { 0, 87100, 2.18, 0.05, 0, 0, 0.0005, -0.012 },
            new double[] { 0, 272000, 6.82, 0.05, 0, 0, 0.0005, -0.009 },
            new double[] { 0, 545000, 40.9, 0.05, 0, 0, 0.0008, -0.016 },
            new double[] { 0, 1306000, 68.2, 0.1, 0, 0, 0.0003, -0.023 },
            new double[] { 0, 2550000, 136, 0.1, 0, 0, 0.0003, -0.015 },
            new double[] { 0, 3265870, 205, 0.1, 0, 0, 0.0003, -0.02 }
        };

        /// <summary>
        /// Same values as M_Elite_2400S; only the divisor in AlterRow differs (0.001 instead of
        /// 0.0005), so column 4 of row 8 becomes 682 kg/h rather than 1364.
        /// </summary>
        private double[][] M_Elite_MVD = new double[][]
        {
            new double[] { 0, 108, 0.002, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 108, 0.004, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 330, 0.01, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 330, 0.02, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 108, 0.002, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 108, 0.004, 0.05, 0, 0, 0.0002, 0 },
            new double[] { 0, 2180, 0.027, 0.05, 0, 0, 0.0001, 0 },
            new double[] { 0, 6800, 0.164, 0.05, 0, 0, 0.0001, 0 },
            new double[] { 0, 27200, 0.682, 0.05, 0, 0, 0.0001, -0.003 },
            new double[] { 0, 87100, 2.18, 0.05, 0, 0, 0.0005, -0.012 },
            new double[] { 0, 272000, 6.82, 0.05, 0, 0, 0.0005, -0.009 },
            new double[] { 0, 545000, 40.9, 0.05, 0, 0, 0.0008, -0.016 },
            new double[] { 0, 1306000, 68.2, 0.1, 0, 0, 0.0003, -0.023 },
            new double[] { 0, 2550000, 136, 0.1, 0, 0, 0.0003, -0.015 },
            new double[] { 0, 3265870, 205, 0.1, 0, 0, 0.0003, -0.02 }
        };

        /// <summary>
        /// Eight rows for the eight sizes of its group; column 3 is zero because AlterRow replaces
        /// it with 0.1 plus the zero stability as a percent of qm, and column 4 stays zero, so
        /// Fun_Cor uses column 3 for any positive qm within range.
        /// </summary>
        private double[][] M_Elite_Std = new double[][]
        {
            new double[] { 0, 108, 0.002, 0, 0, 0, 0.0001875, 0 },
            new double[] { 0, 108, 0.004, 0, 0, 0, 0.0001875, 0 },
            new double[] { 0, 2180, 0.027, 0, 0, 0, 0.000125, 0 },
            new double[] { 0, 6800, 0.163, 0, 0, 0, 0.000125, 0 },
            new double[] { 0, 27200, 0.68, 0, 0, 0, 0.000125, -0.003 },
            new double[] { 0, 87100, 2.18, 0, 0, 0, 0.0005, -0.012 },
            new double[] { 0, 272000, 6.8, 0, 0, 0, 0.0005, -0.009 },
            new double[] { 0, 545000, 40.91, 0, 0, 0, 0.00075, -0.015 }
        };

        /// <summary>
        /// Columns 0 and 1 differ here, and column 6 is zero because AlterRow computes it as a
        /// size-dependent zero term times column 0 over column 1; for row 0 that is 0.002 × 38136 /
        /// 76272 = 0.001.
        /// </summary>
        private double[][] M_D_MVD = new double[][]
        {
            new double[] { 38136, 76272, 8.2, 0.15, 0, 0, 0, 0 },
            new double[] { 190680, 190680, 19.1, 0.15, 0, 0, 0, -0.131 },
            new double[] { 1090909, 1636364, 68.1, 0.1, 0, 0, 0, -0.073 },
            new double[] { 10896, 21792, 8.2, 0.15, 0, 0, 0, 0 },
            new double[] { 38136, 76272, 32.7, 0.15, 0, 0, 0, 0 },
            new double[] { 190680, 190680, 109, 0.15, 0, 0, 0, 0 },
            new double[] { 4086, 8172, 0.82, 0.15, 0, 0, 0, 0 },
            new double[] { 10896, 21792, 2.18, 0.15, 0, 0, 0, 0 },
            new double[] { 19680, 38136, 3.81, 0.15, 0, 0, 0, 0 }
        };

        /// <summary>
        /// Matches M_D_MVD except column 3, which AlterRow overwrites with 0.15 plus the zero
        /// stability over qm, so the zero stored here has no effect.
        /// </summary>
        private double[][] M_D_Std = new double[][]
        {
            new double[] { 38136, 76272, 8.2, 0, 0, 0, 0, 0 },
            new double[] { 190680, 190680, 19.1, 0, 0, 0, 0, -0.131 },
            new double[] { 1090909, 1636364, 68.1, 0, 0, 0, 0, -0.073 },
            new double[] { 10896, 21792, 8.2, 0, 0, 0, 0, 0 },
            new double[] { 38136, 76272, 32.7, 0, 0, 0, 0, 0 },
            new double[] { 190680, 190680, 109, 0, 0, 0, 0, 0 },
            new double[] { 4086, 8172, 0.82, 0, 0, 0, 0, 0 },
            new double[] { 10896, 21792, 2.18, 0, 0, 0, 0, 0 },
            new double[] { 19680, 38136, 3.81, 0, 0, 0, 0, 0 }
        };

        /// <summary>
        /// Three rows for the three sizes; AlterRow sets column 6 to 0.001, 0.002 or 0.004 times
        /// column 0 over column 1 for rows 0, 1 and 2.
        /// </summary>
        private double[][] M_DL_MVD = new double[][]
        {
            new double[] { 3405, 6810, 0.68, 0.15, 0, 0, 0, 0 },
            new double[] { 13620, 21792, 2.18, 0.15, 0, 0, 0, -0.073 },
            new double[] { 68100, 95340, 9.5, 0.15, 0, 0, 0, -0.131 }
        };

        /// <summary>
        /// Columns 3 and 6 carry values, but AlterRow overwrites both for this model, so only
        /// columns 0, 1, 2 and 7 reach Fun_Cor as stored.
        /// </summary>
        private double[][] M_DL_Std = new double[][]
        {
            new double[] { 3405, 6810, 0.68, 0.15136, 0, 0, 0.0005, 0 },
            new double[] { 13620, 21792, 2.18, 0.15436, 0, 0, 0.00125, -0.073 },
            new double[] { 68100, 95340, 9.5, 0.169, 0, 0, 0.002857143, -0.131 }
        };

        /// <summary>
        /// Five rows for five sizes; AlterRow derives column 4 as column 2 / 0.001, for example
        /// 0.544 / 0.001 = 544 kg/h for row 1.
        /// </summary>
        private double[][] M_F_MVD = new double[][]
        {
            new double[] { 0, 2720, 0.1765, 0.1, 0, 0, 0.00175, -0.015 },
            new double[] { 0, 8160, 0.544, 0.1, 0, 0, 0.00175, -0.015 },
            new double[] { 0, 32650, 2.177, 0.1, 0, 0, 0.00175, -0.015 },
            new double[] { 0, 87100, 6.965, 0.1, 0, 0, 0.00175, -0.015 },
            new double[] { 0, 272000, 21.76, 0.1, 0, 0, 0.004, -0.015 }
        };

        /// <summary>
        /// Four rows for the four sizes of its group, one fewer than M_F_MVD; column 3 is replaced
        /// by 0.2 plus the zero stability over qm.
        /// </summary>
        private double[][] M_F_Std = new double[][]
        {
            new double[] { 0, 2720, 0.1765, 0, 0, 0, 0.00175, -0.015 },
            new double[] { 0, 8160, 0.544, 0, 0, 0, 0.00175, -0.015 },
            new double[] { 0, 32650, 2.177, 0, 0, 0, 0.00175, -0.015 },
            new double[] { 0, 87100, 6.965, 0, 0, 0, 0.00175, -0.015 }
        };

        /// <summary>
        /// Column 3 holds 0.5; AlterRow derives column 4 as column 2 / 0.005, for example 0.82 /
        /// 0.005 = 164 kg/h for row 1.
        /// </summary>
        private double[][] M_R_MVD = new double[][]
        {
            new double[] { 0, 2720, 0.27, 0.5, 0, 0, 0, 0 },
            new double[] { 0, 8160, 0.82, 0.5, 0, 0, 0, 0 },
            new double[] { 0, 32650, 3.27, 0.5, 0, 0, 0, 0 },
            new double[] { 0, 87100, 8.71, 0.5, 0, 0, 0, 0 }
        };

        /// <summary>
        /// Same flows as M_R_MVD; column 3 is rebuilt as 0.5 plus the zero stability over qm, so
        /// row 0 at qm 5000 kg/h gives 0.5 + 100 × 0.27 / 5000 = 0.5054 %.
        /// </summary>
        private double[][] M_R_Std = new double[][]
        {
            new double[] { 0, 2720, 0.27, 0, 0, 0, 0, 0 },
            new double[] { 0, 8160, 0.82, 0, 0, 0, 0, 0 },
            new double[] { 0, 32650, 3.27, 0, 0, 0, 0, 0 },
            new double[] { 0, 87100, 8.71, 0, 0, 0, 0, 0 }
        };

        /// <summary>
        /// Columns 0 and 1 are equal, and column 0 is not read for this model; AlterRow fills
        /// columns 4 and 5 using a 0.0015 divisor.
        /// </summary>
        private double[][] M_T_Ser = new double[][]
        {
            new double[] { 680, 680, 0.11, 0.15, 0, 0, 0.002, 0 },
            new double[] { 3800, 3800, 0.61, 0.15, 0, 0, 0.002, 0 },
            new double[] { 14000, 14000, 2.24, 0.15, 0, 0, 0.002, 0 },
            new double[] { 30000, 30000, 4.8, 0.15, 0, 0, 0.002, 0 },
            new double[] { 87000, 87000, 13.92, 0.15, 0, 0, 0.002, 0 }
        };

        /// <summary>
        /// Tables of this group leave column 3 at zero; AlterRow writes a model-specific base
        /// percentage plus 100 × column 2 / qm, so row 0 at qm 5000 kg/h becomes 0.5 + 0.004 =
        /// 0.504 %.
        /// </summary>
        private double[][] M_40E = new double[][]
        {
            new double[] { 0, 2000, 0.2, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 6500, 0.65, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 18000, 1.8, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 45000, 4.5, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 70000, 7, 0, 0, 0, 0.0003, -0.009 }
        };

        /// <summary>
        /// Same rows as M_40E; the only difference is the base percentage in AlterRow, 0.35 instead
        /// of 0.5.
        /// </summary>
        private double[][] M_80E = new double[][]
        {
            new double[] { 0, 2000, 0.2, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 6500, 0.65, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 18000, 1.8, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 45000, 4.5, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 70000, 7, 0, 0, 0, 0.0003, -0.009 }
        };

        /// <summary>
        /// Same rows again, with a base percentage of 0.3 in AlterRow.
        /// </summary>
        private double[][] M_83E = new double[][]
        {
            new double[] { 0, 2000, 0.2, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 6500, 0.65, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 18000, 1.8, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 45000, 4.5, 0, 0, 0, 0.0003, 0 },
            new double[] { 0, 70000, 7, 0, 0, 0, 0.0003, -0.009 }
        };

        /// <summary>
        /// Seven rows for the seven sizes; columns 1, 2 and 7 differ from M_80F, and the base
        /// percentage in AlterRow is 0.1.
        /// </summary>
        private double[][] M_64F = new double[][]
        {
            new double[] { 0, 1800, 0.1, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 6000, 0.325, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 18000, 0.9, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 42000, 2.25, 0, 0, 0, 0.0002, -0.003 },
            new double[] { 0, 60000, 3.5, 0, 0, 0, 0.0002, -0.008 },
            new double[] { 0, 180000, 9, 0, 0, 0, 0.0002, -0.009 },
            new double[] { 0, 270000, 14, 0, 0, 0, 0.0002, -0.012 }
        };

        /// <summary>
        /// Nine rows for nine sizes with a base percentage of 0.15; M_83F holds the same values but
        /// gets base 0.1.
        /// </summary>
        private double[][] M_80F = new double[][]
        {
            new double[] { 0, 2000, 0.03, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 6500, 0.2, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 18000, 0.54, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 45000, 2.25, 0, 0, 0, 0.0002, -0.003 },
            new double[] { 0, 70000, 3.5, 0, 0, 0, 0.0002, -0.008 },
            new double[] { 0, 180000, 9, 0, 0, 0, 0.0002, -0.009 },
            new double[] { 0, 350000, 14, 0, 0, 0, 0.0002, -0.012 },
            new double[] { 0, 800000, 32, 0, 0, 0, 0.0002, -0.009 },
            new double[] { 0, 2200000, 88, 0, 0, 0, 0.0002, -0.009 }
        };

        /// <summary>
        /// Attached to the combined 83/84F option, which AlterRow gives a base of 0.1.
        /// </summary>
        private double[][] M_83F = new double[][]
        {
            new double[] { 0, 2000, 0.03, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 6500, 0.2, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 18000, 0.54, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 45000, 2.25, 0, 0, 0, 0.0002, -0.003 },
            new double[] { 0, 70000, 3.5, 0, 0, 0, 0.0002, -0.008 },
            new double[] { 0, 180000, 9, 0, 0, 0, 0.0002, -0.009 },
            new double[] { 0, 350000, 14, 0, 0, 0, 0.0002, -0.012 },
            new double[] { 0, 800000, 32, 0, 0, 0, 0.0002, -0.009 },
            new double[] { 0, 2200000, 88, 0, 0, 0, 0.0002, -0.009 }
        };

        /// <summary>
        /// Column 7 is positive here, unlike the F tables; AlterRow handles this model in the same
        /// branch as the 83/84F option, with base 0.1.
        /// </summary>
        private double[][] M_64M = new double[][]
        {
            new double[] { 0, 1800, 0.1, 0, 0, 0, 0.0002, 0.009 },
            new double[] { 0, 6000, 0.325, 0, 0, 0, 0.0002, 0.008 },
            new double[] { 0, 18000, 0.9, 0, 0, 0, 0.0002, 0.009 },
            new double[] { 0, 42000, 2.25, 0, 0, 0, 0.0002, 0.005 },
            new double[] { 0, 60000, 3.5, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 180000, 9, 0, 0, 0, 0.0002, 0 }
        };

        /// <summary>
        /// Six rows for six sizes, base 0.15 in AlterRow.
        /// </summary>
        private double[][] M_80M = new double[][]
        {
            new double[] { 0, 2000, 0.1, 0, 0, 0, 0.0002, 0.009 },
            new double[] { 0, 6500, 0.325, 0, 0, 0, 0.0002, 0.008 },
            new double[] { 0, 18000, 0.9, 0, 0, 0, 0.0002, 0.009 },
            new double[] { 0, 45000, 2.25, 0, 0, 0, 0.0002, 0.005 },
            new double[] { 0, 70000, 3.5, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 180000, 9, 0, 0, 0, 0.0002, 0 }
        };

        /// <summary>
        /// Attached to the combined 83/84M option, base 0.1.
        /// </summary>
        private double[][] M_83M = new double[][]
        {
            new double[] { 0, 2000, 0.1, 0, 0, 0, 0.0002, 0.009 },
            new double[] { 0, 6500, 0.325, 0, 0, 0, 0.0002, 0.008 },
            new double[] { 0, 18000, 0.9, 0, 0, 0, 0.0002, 0.009 },
            new double[] { 0, 45000, 2.25, 0, 0, 0, 0.0002, 0.005 },
            new double[] { 0, 70000, 3.5, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 180000, 9, 0, 0, 0, 0.0002, 0 }
        };

        /// <summary>
        /// Base 0.175 in AlterRow; column 7 is negative for every row.
        /// </summary>
        private double[][] M_80H = new double[][]
        {
            new double[] { 0, 2000, 0.2, 0, 0, 0, 0.0002, -0.017 },
            new double[] { 0, 6500, 0.65, 0, 0, 0, 0.0002, -0.021 },
            new double[] { 0, 18000, 1.8, 0, 0, 0, 0.0002, -0.013 },
            new double[] { 0, 45000, 4.5, 0, 0, 0, 0.0002, -0.018 },
            new double[] { 0, 70000, 7, 0, 0, 0, 0.0002, -0.02 }
        };

        /// <summary>
        /// Same values as M_80H, with base 0.125.
        /// </summary>
        private double[][] M_83H = new double[][]
        {
            new double[] { 0, 2000, 0.2, 0, 0, 0, 0.0002, -0.017 },
            new double[] { 0, 6500, 0.65, 0, 0, 0, 0.0002, -0.021 },
            new double[] { 0, 18000, 1.8, 0, 0, 0, 0.0002, -0.013 },
            new double[] { 0, 45000, 4.5, 0, 0, 0, 0.0002, -0.018 },
            new double[] { 0, 70000, 7, 0, 0, 0, 0.0002, -0.02 }
        };

        /// <summary>
        /// Ten rows for ten size options in which each FB size sits between two standard sizes, so
        /// consecutive rows repeat flows: rows 2 and 3 (DN15 FB and DN25) both hold 18000, rows 4
        /// and 5 hold 45000, rows 6 and 7 hold 70000, and rows 8 and 9 hold 180000.
        /// </summary>
        private double[][] M_80I = new double[][]
        {
            new double[] { 0, 2000, 0.2, 0, 0, 0, 0.0002, 0.006 },
            new double[] { 0, 6500, 0.65, 0, 0, 0, 0.0002, 0.004 },
            new double[] { 0, 18000, 1.8, 0, 0, 0, 0.0002, 0.006 },
            new double[] { 0, 18000, 1.8, 0, 0, 0, 0.0002, 0.006 },
            new double[] { 0, 45000, 4.5, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 45000, 4.5, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 70000, 7, 0, 0, 0, 0.0002, 0.006 },
            new double[] { 0, 70000, 7, 0, 0, 0, 0.0002, 0.006 },
            new double[] { 0, 180000, 18, 0, 0, 0, 0.0002, 0.003 },
            new double[] { 0, 180000, 18, 0, 0, 0, 0.0002, 0.003 }
        };

        /// <summary>
        /// Same rows as M_80I, with base 0.125.
        /// </summary>
        private double[][] M_83I = new double[][]
        {
            new double[] { 0, 2000, 0.2, 0, 0, 0, 0.0002, 0.006 },
            new double[] { 0, 6500, 0.65, 0, 0, 0, 0.0002, 0.004 },
            new double[] { 0, 18000, 1.8, 0, 0, 0, 0.0002, 0.006 },
            new double[] { 0, 18000, 1.8, 0, 0, 0, 0.0002, 0.006 },
            new double[] { 0, 45000, 4.5, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 45000, 4.5, 0, 0, 0, 0.0002, 0 },
            new double[] { 0, 70000, 7, 0, 0, 0, 0.0002, 0.006 },
            new double[] { 0, 70000, 7, 0, 0, 0, 0.0002, 0.006 },
            new double[] { 0, 180000, 18, 0, 0, 0, 0.0002, 0.003 },
            new double[] { 0, 180000, 18, 0, 0, 0, 0.0002, 0.003 }
        };

        /// <summary>
        /// Base 0.15 in AlterRow.
        /// </summary>
        private double[][] M_80S = new double[][]
        {
            new double[] { 0, 2000, 0.2, 0, 0, 0, 0.0002, -0.002 },
            new double[] { 0, 6500, 0.65, 0, 0, 0, 0.0002, -0.006 },
            new double[] { 0, 18000, 1.8, 0, 0, 0, 0.0002, -0.005 },
            new double[] { 0, 45000, 4.5, 0, 0, 0, 0.0002, -0.005 },
            new double[] { 0, 70000, 7, 0, 0, 0, 0.0002, -0.005 }
        };

        /// <summary>
        /// Same values as M_80S, with base 0.1.
        /// </summary>
        private double[][] M_83S = new double[][]
        {
            new double[] { 0, 2000, 0.2, 0, 0, 0, 0.0002, -0.002 },
            new double[] { 0, 6500, 0.65, 0, 0, 0, 0.0002, -0.006 },
            new double[] { 0, 18000, 1.8, 0, 0, 0, 0.0002, -0.005 },
            new double[] { 0, 45000, 4.5, 0, 0, 0, 0.0002, -0.005 },
            new double[] { 0, 70000, 7, 0, 0, 0, 0.0002, -0.005 }
        };

        /// <summary>
        /// AlterRow overwrites column 4 with one fifth of column 1 and column 5 with at least 0.2
        /// %; for row 3 column 4 becomes 1500 / 5 = 300 kg/h.
        /// </summary>
        private double[][] M_RHM = new double[][]
        {
            new double[] { 36, 36, 0.0036, 0.15, 0, 0, 0, 0 },
            new double[] { 300, 300, 0.03, 0.15, 0, 0, 0, 0 },
            new double[] { 600, 600, 0.06, 0.15, 0, 0, 0, 0 },
            new double[] { 1200, 1500, 0.15, 0.15, 0, 0, 0, 0 },
            new double[] { 3000, 3000, 0.3, 0.15, 0, 0, 0, 0 },
            new double[] { 4500, 6000, 0.6, 0.2, 0, 0, 0, 0 },
            new double[] { 9000, 12000, 1.2, 0.2, 0, 0, 0, 0 },
            new double[] { 18000, 18000, 1.8, 0.2, 0, 0, 0, 0 },
            new double[] { 36000, 45000, 4.5, 0.2, 0, 0, 0, 0 },
            new double[] { 75000, 90000, 9, 0.2, 0, 0, 0, 0 },
            new double[] { 150000, 180000, 18, 0.2, 0, 0, 0, 0 },
            new double[] { 300000, 480000, 48, 0.2, 0, 0, 0, 0 },
            new double[] { 600000, 720000, 72, 0.2, 0, 0, 0, 0 },
            new double[] { 1380000, 1500000, 150, 0.2, 0, 0, 0, 0 }
        };

        /// <summary>
        /// Column 6 is zero, so the temperature term in Fun_Cor is zero; column 3 is rebuilt as 0.5
        /// plus the zero stability over qm.
        /// </summary>
        private double[][] M_RM3S = new double[][]
        {
            new double[] { 21, 40, 0.003, 0, 0, 0, 0, 0 },
            new double[] { 45, 94, 0.005, 0, 0, 0, 0, 0 },
            new double[] { 170, 300, 0.0085, 0, 0, 0, 0, 0.00012 },
            new double[] { 370, 600, 0.019, 0, 0, 0, 0, 0.00246 },
            new double[] { 950, 1500, 0.048, 0, 0, 0, 0, 0.0035 },
            new double[] { 3000, 5000, 0.15, 0, 0, 0, 0, 0.00081 },
            new double[] { 10000, 17000, 0.5, 0, 0, 0, 0, 0.00346 },
            new double[] { 32000, 50000, 1.6, 0, 0, 0, 0, 0.0095 },
            new double[] { 100000, 170000, 5, 0, 0, 0, 0, 0.01058 },
            new double[] { 250000, 300000, 13, 0, 0, 0, 0, 0.0047 },
            new double[] { 500000, 600000, 25, 0, 0, 0, 0, 0.0074 }
        };

        /// <summary>
        /// Differs from M_RM3S only in column 1 of row 1 and in some column 7 values.
        /// </summary>
        private double[][] M_RM3H = new double[][]
        {
            new double[] { 21, 40, 0.003, 0, 0, 0, 0, 0 },
            new double[] { 45, 100, 0.005, 0, 0, 0, 0, 0 },
            new double[] { 170, 300, 0.0085, 0, 0, 0, 0, 0.00012 },
            new double[] { 370, 600, 0.019, 0, 0, 0, 0, 0.00246 },
            new double[] { 950, 1500, 0.048, 0, 0, 0, 0, 0.0035 },
            new double[] { 3000, 5000, 0.15, 0, 0, 0, 0, 0.00084 },
            new double[] { 10000, 17000, 0.5, 0, 0, 0, 0, 0.00336 },
            new double[] { 32000, 50000, 1.6, 0, 0, 0, 0, 0.00896 },
            new double[] { 100000, 170000, 5, 0, 0, 0, 0, 0.00808 },
            new double[] { 250000, 300000, 13, 0, 0, 0, 0, 0.0278 },
            new double[] { 500000, 600000, 25, 0, 0, 0, 0, 0 }
        };

        /// <summary>
        /// Columns 2, 3 and 6 are computed in AlterRow: column 2 becomes 0.0001 × column 1, 0.65
        /// kg/h for row 0, and column 6 becomes 0.001 × column 0 / column 1 = 0.001.
        /// </summary>
        private double[][] M_OPT1 = new double[][]
        {
            new double[] { 6500, 6500, 0, 0, 0, 0, 0, 0.00012 },
            new double[] { 27000, 27000, 0, 0, 0, 0, 0, 0.00012 },
            new double[] { 80000, 80000, 0, 0, 0, 0, 0, 0.00012 },
            new double[] { 170000, 170000, 0, 0, 0, 0, 0, 0.00012 }
        };

        /// <summary>
        /// Column 3 becomes 0.1 plus the zero stability over qm, and column 6 becomes 0.0004 ×
        /// column 0 / column 1, for example 0.0004 × 220000 / 420000 ≈ 0.00021 for row 0.
        /// </summary>
        private double[][] M_OPT2 = new double[][]
        {
            new double[] { 220000, 420000, 7, 0, 0, 0, 0, 0.0002 },
            new double[] { 500000, 900000, 18, 0, 0, 0, 0, 0.0002 },
            new double[] { 1200000, 2300000, 50, 0, 0, 0, 0, 0.0002 }
        };

        /// <summary>
        /// Column 2 becomes 0.000057 × column 1 (0.00114 kg/h for row 0), and column 6 becomes
        /// 0.0056 because columns 0 and 1 are equal.
        /// </summary>
        private double[][] M_OPT3 = new double[][]
        {
            new double[] { 20, 20, 0, 0, 0, 0, 0, 0.013 },
            new double[] { 130, 130, 0, 0, 0, 0, 0, 0.013 },
            new double[] { 450, 450, 0, 0, 0, 0, 0, 0.013 }
        };

        /// <summary>
        /// Column 1 is zero because AlterRow sets it to 1.5 × column 0; column 4 is a fraction of
        /// column 0, below which column 3 is replaced by the zero stability over qm, for example
        /// 0.05 × 600 = 30 kg/h for row 0.
        /// </summary>
        private double[][] M_OPT6 = new double[][]
        {
            new double[] { 600, 0, 0.03, 0.1, 0.05, 0, 0.001, 0.005 },
            new double[] { 1200, 0, 0.06, 0.1, 0.05, 0, 0.001, 0.005 },
            new double[] { 3800, 0, 0.19, 0.1, 0.05, 0, 0.00075, 0.005 },
            new double[] { 19000, 0, 0.95, 0.1, 0.05, 0, 0.00075, 0.005 },
            new double[] { 35000, 0, 1.8, 0.1, 0.05, 0, 0.00075, 0.005 },
            new double[] { 78000, 0, 3.9, 0.1, 0.05, 0, 0.00075, 0.0055 },
            new double[] { 175000, 0, 8.8, 0.1, 0.05, 0, 0.00075, 0.0055 },
            new double[] { 320000, 0, 16, 0.1, 0.05, 0, 0.00075, 0.008 },
            new double[] { 550000, 0, 30, 0.1, 0.05, 0, 0.00075, 0.008 },
            new double[] { 1000000, 0, 50, 0.1, 0.05, 0, 0.00075, 0.008 }
        };

        /// <summary>
        /// Accuracy 0.05 % with a switch fraction of 0.1, so row 0 switches below 0.1 × 600 = 60
        /// kg/h.
        /// </summary>
        private double[][] M_OPT6H = new double[][]
        {
            new double[] { 600, 0, 0.03, 0.05, 0.1, 0, 0.001, 0.005 },
            new double[] { 1200, 0, 0.06, 0.05, 0.1, 0, 0.001, 0.005 },
            new double[] { 3800, 0, 0.19, 0.05, 0.1, 0, 0.00075, 0.005 },
            new double[] { 19000, 0, 0.95, 0.05, 0.1, 0, 0.00075, 0.005 },
            new double[] { 35000, 0, 1.8, 0.05, 0.1, 0, 0.00075, 0.005 },
            new double[] { 78000, 0, 3.9, 0.05, 0.1, 0, 0.00075, 0.0055 },
            new double[] { 175000, 0, 8.8, 0.05, 0.1, 0, 0.00075, 0.0055 },
            new double[] { 320000, 0, 16, 0.05, 0.1, 0, 0.00075, 0.008 },
            new double[] { 550000, 0, 30, 0.05, 0.1, 0, 0.00075, 0.008 },
            new double[] { 1000000, 0, 50, 0.05, 0.1, 0, 0.00075, 0.008 }
        };

        /// <summary>
        /// Only columns 0, 1 and 7 are given; AlterRow sets column 2 to 0.00004 × column 1 and
        /// column 6 to 0.001.
        /// </summary>
        private double[][] M_OPT7T = new double[][]
        {
            new double[] { 1230, 1230, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 3500, 3500, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 14600, 14600, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 44800, 44800, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 120000, 120000, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 234000, 234000, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 560000, 560000, 0, 0, 0, 0, 0, 0.0011 }
        };

        /// <summary>
        /// Same values as M_OPT7T, but its branch in AlterRow uses 0.00015 for column 2 and 0.004
        /// for column 6.
        /// </summary>
        private double[][] M_OPT7SHT = new double[][]
        {
            new double[] { 1230, 1230, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 3500, 3500, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 14600, 14600, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 44800, 44800, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 120000, 120000, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 234000, 234000, 0, 0, 0, 0, 0, 0.0011 },
            new double[] { 560000, 560000, 0, 0, 0, 0, 0, 0.0011 }
        };

        /// <summary>
        /// Hands the base its two table builders and fills both tables once; both calls read
        /// options, inputs and outputs, so they rely on the Init overrides having created these
        /// before this point.
        /// </summary>
        public B102() : base()
        {
            this.UncertaintyRef = this.GetType().Name;
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            // The en-GB culture makes the parse read the constant day-first whatever the culture
            // of the machine.
            this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            this.UpdateInputTablesMethod = UpdateInputTable;
            this.UpdateOutputTableMetod = UpdateOutputTable;
            // UpdateInputTable runs first, but each builder recomputes the outputs itself, so no
            // state passes between the two calls.
            this.UpdateInputTable();
            this.UpdateOutputTable();
        }

        /// <summary>
        /// Creates every selection group and option; the order of the AddOption calls inside a size
        /// group sets the position that GetRangeIndex returns, and the first flag is true only on
        /// each group's first option.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Both table builders test the "Yes" option of the group keyed "ShowStdVol" by those
            // strings, so the keys must stay as written.
            OptionGroup showDisplayCoverageGroup = this.AddOptionGroup(OptionGroupType.Radio, "ShowStdVol", "Show standard volume", false);
            showDisplayCoverageGroup.AddOption("Yes", true, true);
            showDisplayCoverageGroup.AddOption("No", false, true);

            // Six manufacturers; the Unspecified option has no model group and instead activates
            // the transmitter inputs in InitActivations.
            this.ManufacturerOptions = this.AddOptionGroup(OptionGroupType.Radio, "Manufacturer", true);
            this.MicroMotionOption = ManufacturerOptions.AddOption("Micro", true, true, "Micro Motion");
            this.EndressHauserOption = ManufacturerOptions.AddOption("EH", false, true, "Endress + Hauser");
            this.RheonikOption = ManufacturerOptions.AddOption("Rheonik", false, true);
            this.YokogawaOption = ManufacturerOptions.AddOption("Yokogawa", false, true);
            this.KrohneOption = ManufacturerOptions.AddOption("Krohne", false, true);
            this.UnspecifiedOption = ManufacturerOptions.AddOption("Unspecified", false, true);

            // ************************************************************************************
            this.MicroMotionModels = this.AddOptionGroup(OptionGroupType.Radio, "MicroMotionModels", "Model", false);
            // AddDataOption stores the table on the option; GetDataTable later reads it back
            // through AttachedData and casts it to double[][].
            this.MicroMotion_Elite2400S = MicroMotionModels.AddDataOption("Elite2400", "Elite (2400S)", true, true, M_Elite_2400S);
            this.MicroMotion_EliteMVD = MicroMotionModels.AddDataOption("EliteMVD", "Elite (MVD)", false, true, M_Elite_MVD);
            this.MicroMotion_EliteStandarad = MicroMotionModels.AddDataOption("EliteS", "Elite (Standard)", false, true, M_Elite_Std);
            this.MicroMotion_DSeriesMVD = MicroMotionModels.AddDataOption("DMVD", "D Series (MVD)", false, true, M_D_MVD);
            this.MicroMotion_DSeriesStandard = MicroMotionModels.AddDataOption("DS", "D Series (Standard)", false, true, M_D_Std);
            this.MicroMotion_DLSeriesMVD = MicroMotionModels.AddDataOption("DLMVD", "DL Series (MVD)", false, true, M_DL_MVD);
            this.MicroMotion_DLSeriesStandard = MicroMotionModels.AddDataOption("DLS", "DL Series (Standard)", false, true, M_DL_Std);
            this.MicroMotion_FSeriesMVD = MicroMotionModels.AddDataOption("FMVD", "F Series (MVD)", false, true, M_F_MVD);
            this.MicroMotion_FSeriesStandard = MicroMotionModels.AddDataOption("FS", "F Series (Standard)", false, true, M_F_Std);
            this.MicroMotion_RSeriesMVD = MicroMotionModels.AddDataOption("RMVD", "R Series (MVD)", false, true, M_R_MVD);
            this.MicroMotion_RSeriesStandard = MicroMotionModels.AddDataOption("RS", "R Series (Standard)", false, true, M_R_Std);
            this.MicroMotion_TSeries = MicroMotionModels.AddDataOption("T", "T Series", false, true, M_T_Ser);

            // ************************************************************************************
            this.EndressHauserModels = this.AddOptionGroup(OptionGroupType.Radio, "EndressHauserModels", "Model", false);
            this.EndressHauser_Promass40E = EndressHauserModels.AddDataOption("40E", "Promass 40E", true, true, M_40E);
            this.EndressHauser_Promass80E = EndressHauserModels.AddDataOption("80E", "Promass 80E", false, true, M_80E);
            this.EndressHauser_Promass83E = EndressHauserModels.AddDataOption("83E", "Promass 83E", false, true, M_83E);
            this.EndressHauser_Promass64F = EndressHauserModels.AddDataOption("64F", "Promass 64F", false, true, M_64F);
            this.EndressHauser_Promass80F = EndressHauserModels.AddDataOption("80F", "Promass 80F", false, true, M_80F);
            this.EndressHauser_Promass8384F = EndressHauserModels.AddDataOption("8384F", "Promass 83/84F", false, true, M_83F);
            this.EndressHauser_Promass64M = EndressHauserModels.AddDataOption("64M", "Promass 64M", false, true, M_64M);
            this.EndressHauser_Promass80M = EndressHauserModels.AddDataOption("80M", "Promass 80M", false, true, M_80M);
            this.EndressHauser_Promass8384M = EndressHauserModels.AddDataOption("8384M", "Promass 83/84M", false, true, M_83M);
            this.EndressHauser_Promass80H = EndressHauserModels.AddDataOption("80H", "Promass 80H", false, true, M_80H);
            this.EndressHauser_Promass83H = EndressHauserModels.AddDataOption("83H", "Promass 83H", false, true, M_83H);
            this.EndressHauser_Promass80I = EndressHauserModels.AddDataOption("80I", "Promass 80I", false, true, M_80I);
            this.EndressHauser_Promass83I = EndressHauserModels.AddDataOption("83I", "Promass 83I", false, true, M_83I);
            this.EndressHauser_Promass80S = EndressHauserModels.AddDataOption("80S", "Promass 80S", false, true, M_80S);
            this.EndressHauser_Promass83S = EndressHauserModels.AddDataOption("83S", "Promass 83S", false, true, M_83S);


            // ************************************************************************************
            this.RheonikModels = this.AddOptionGroup(OptionGroupType.Radio, "RheonikModels", "Model", false);
            // A single model, so selecting this manufacturer always leads to M_RHM.
            this.Rheonik_RHM = RheonikModels.AddDataOption("RHM", "RHM (Standard)", true, true, M_RHM);

            // ************************************************************************************
            this.YokogawaModels = this.AddOptionGroup(OptionGroupType.Radio, "YokogawaModels", "Model", false);
            this.Yokogawa_RotaMass3Steel = YokogawaModels.AddDataOption("Steel", "RotaMass 3 Steel", true, true, M_RM3S);
            this.Yokogawa_RotaMass3Hastelloy = YokogawaModels.AddDataOption("Haste", "RotaMass 3 Hastelloy", false, true, M_RM3H);

            // ************************************************************************************
            this.KrohneModels = this.AddOptionGroup(OptionGroupType.Radio, "KrohneModels", "Model", false);
            // AlterRow identifies these options by their fields, not by their short keys.
            this.Krohne_Optimass1010 = KrohneModels.AddDataOption("10", "Optimass 1010/1300", true, true, M_OPT1);
            this.Krohne_Optimass2010 = KrohneModels.AddDataOption("20", "Optimass 2010/2300/2400", false, true, M_OPT2);
            this.Krohne_Optimass3010 = KrohneModels.AddDataOption("30", "Optimass 3010/3300", false, true, M_OPT3);
            this.Krohne_Optimass6400 = KrohneModels.AddDataOption("64", "Optimass 6400", false, true, M_OPT6);
            this.Krohne_Optimass6400HiAcc = KrohneModels.AddDataOption("64Hi", "Optimass 6400 Hi Acc", false, true, M_OPT6H);
            this.Krohne_Optimass7010Titanium = KrohneModels.AddDataOption("70Tit", "Optimass 7010/7400 Titanium", false, true, M_OPT7T);
            this.Krohne_Optimass7010SS = KrohneModels.AddDataOption("70SS", "Optimass 7010/7400 SS/Hast/Tant", false, true, M_OPT7SHT);

            // ************************************************************************************
            this.MicroMotion_Elite2400SRanges = this.AddOptionGroup(OptionGroupType.Radio, "Elite2400S_Ranges", "Size", false);
            // Fifteen sizes added in the same order as the fifteen rows of M_Elite_2400S, because
            // the selected position is used directly as the row index.
            MicroMotion_Elite2400SRanges.AddOption("S010M", true, true, "CMFS010M");
            MicroMotion_Elite2400SRanges.AddOption("S010HP", false, true, "CMFS010H,P");
            MicroMotion_Elite2400SRanges.AddOption("S015M", false, true, "CMFS015M");
            MicroMotion_Elite2400SRanges.AddOption("S015HP", false, true, "CMFS015H,P");
            MicroMotion_Elite2400SRanges.AddOption("010MH", false, true, "CMF010M/H");
            MicroMotion_Elite2400SRanges.AddOption("010P", false, true, "CMF010P");
            MicroMotion_Elite2400SRanges.AddOption("025", false, true, "CMF025");
            MicroMotion_Elite2400SRanges.AddOption("050", false, true, "CMF050");
            MicroMotion_Elite2400SRanges.AddOption("100", false, true, "CMF100");
            MicroMotion_Elite2400SRanges.AddOption("200", false, true, "CMF200");
            MicroMotion_Elite2400SRanges.AddOption("300", false, true, "CMF300");
            MicroMotion_Elite2400SRanges.AddOption("400", false, true, "CMF400");
            MicroMotion_Elite2400SRanges.AddOption("HC2", false, true, "CMFHC2");
            MicroMotion_Elite2400SRanges.AddOption("HC3", false, true, "CMFHC3");
            MicroMotion_Elite2400SRanges.AddOption("HC4", false, true, "CMFHC4");

            // ************************************************************************************
            this.MicroMotion_EliteMVDRanges = this.AddOptionGroup(OptionGroupType.Radio, "EliteMVD_Ranges", "Size", false);
            // Same fifteen sizes as the group above, aligned with the rows of M_Elite_MVD.
            MicroMotion_EliteMVDRanges.AddOption("S010M", true, true, "CMFS010M");
            MicroMotion_EliteMVDRanges.AddOption("S010HP", false, true, "CMFS010H,P");
            MicroMotion_EliteMVDRanges.AddOption("S015M", false, true, "CMFS015M");
            MicroMotion_EliteMVDRanges.AddOption("S015HP", false, true, "CMFS015H,P");
            MicroMotion_EliteMVDRanges.AddOption("010MH", false, true, "CMF010M/H");
            MicroMotion_EliteMVDRanges.AddOption("010P", false, true, "CMF010P");
            MicroMotion_EliteMVDRanges.AddOption("025", false, true, "CMF025");
            MicroMotion_EliteMVDRanges.AddOption("050", false, true, "CMF050");
            MicroMotion_EliteMVDRanges.AddOption("100", false, true, "CMF100");
            MicroMotion_EliteMVDRanges.AddOption("200", false, true, "CMF200");
            MicroMotion_EliteMVDRanges.AddOption("300", false, true, "CMF300");
            MicroMotion_EliteMVDRanges.AddOption("400", false, true, "CMF400");
            MicroMotion_EliteMVDRanges.AddOption("HC2", false, true, "CMFHC2");
            MicroMotion_EliteMVDRanges.AddOption("HC3", false, true, "CMFHC3");
            MicroMotion_EliteMVDRanges.AddOption("HC4", false, true, "CMFHC4");

            // ************************************************************************************
            this.MicroMotion_EliteStandardRanges = this.AddOptionGroup(OptionGroupType.Radio, "EliteStandard_Ranges", "Size", false);
            // Eight sizes, matching the eight rows of M_Elite_Std.
            MicroMotion_EliteStandardRanges.AddOption("010", true, true, "CMF010");
            MicroMotion_EliteStandardRanges.AddOption("010P", false, true, "CMF010P");
            MicroMotion_EliteStandardRanges.AddOption("025", false, true, "CMF025");
            MicroMotion_EliteStandardRanges.AddOption("050", false, true, "CMF050");
            MicroMotion_EliteStandardRanges.AddOption("100", false, true, "CMF100");
            MicroMotion_EliteStandardRanges.AddOption("200", false, true, "CMF200");
            MicroMotion_EliteStandardRanges.AddOption("300", false, true, "CMF300");
            MicroMotion_EliteStandardRanges.AddOption("400", false, true, "CMF400");

            // ************************************************************************************
            this.MicroMotion_DSeriesMVDRanges = this.AddOptionGroup(OptionGroupType.Radio, "DSeriesMVD_Ranges", "Size", false);
            // Nine sizes matching M_D_MVD; their positions also choose the zero term in AlterRow,
            // where positions 1-2 and 3-5 get larger values.
            MicroMotion_DSeriesMVDRanges.AddOption("D150T", true, true, "D150 Tefzel");
            MicroMotion_DSeriesMVDRanges.AddOption("D300", false, true);
            MicroMotion_DSeriesMVDRanges.AddOption("D600", false, true);
            MicroMotion_DSeriesMVDRanges.AddOption("DH100", false, true);
            MicroMotion_DSeriesMVDRanges.AddOption("DH150", false, true);
            MicroMotion_DSeriesMVDRanges.AddOption("DH300", false, true);
            MicroMotion_DSeriesMVDRanges.AddOption("DT65", false, true);
            MicroMotion_DSeriesMVDRanges.AddOption("DT100", false, true);
            MicroMotion_DSeriesMVDRanges.AddOption("DT150", false, true);

            // ************************************************************************************
            this.MicroMotion_DSeriesStandardRanges = this.AddOptionGroup(OptionGroupType.Radio, "DSeriesStandard_Ranges", "Size", false);
            MicroMotion_DSeriesStandardRanges.AddOption("D150T", true, true, "D150 Tefzel");
            MicroMotion_DSeriesStandardRanges.AddOption("D300", false, true);
            MicroMotion_DSeriesStandardRanges.AddOption("D600", false, true);
            MicroMotion_DSeriesStandardRanges.AddOption("DH100", false, true);
            MicroMotion_DSeriesStandardRanges.AddOption("DH150", false, true);
            MicroMotion_DSeriesStandardRanges.AddOption("DH300", false, true);
            MicroMotion_DSeriesStandardRanges.AddOption("DT65", false, true);
            MicroMotion_DSeriesStandardRanges.AddOption("DT100", false, true);
            MicroMotion_DSeriesStandardRanges.AddOption("DT150", false, true);

            // ************************************************************************************
            this.MicroMotion_DLSeriesMVDRanges = this.AddOptionGroup(OptionGroupType.Radio, "DLSeriesMVD_Ranges", "Size", false);
            // Positions 0, 1 and 2 select zero terms of 0.001, 0.002 and 0.004 in AlterRow.
            MicroMotion_DLSeriesMVDRanges.AddOption("DL065S", true, true);
            MicroMotion_DLSeriesMVDRanges.AddOption("DL100S", false, true);
            MicroMotion_DLSeriesMVDRanges.AddOption("DL200S", false, true);

            // ************************************************************************************
            this.MicroMotion_DLSeriesStandardRanges = this.AddOptionGroup(OptionGroupType.Radio, "DLSeriesStandard_Ranges", "Size", false);
            MicroMotion_DLSeriesStandardRanges.AddOption("DL065S", true, true);
            MicroMotion_DLSeriesStandardRanges.AddOption("DL100S", false, true);
            MicroMotion_DLSeriesStandardRanges.AddOption("DL200S", false, true);

            // ************************************************************************************
            this.MicroMotion_FSeriesMVDRanges = this.AddOptionGroup(OptionGroupType.Radio, "FSeriesMVD_Ranges", "Size", false);
            MicroMotion_FSeriesMVDRanges.AddOption("F025", true, true);
            MicroMotion_FSeriesMVDRanges.AddOption("F050", false, true);
            MicroMotion_FSeriesMVDRanges.AddOption("F100", false, true);
            MicroMotion_FSeriesMVDRanges.AddOption("F200", false, true);
            MicroMotion_FSeriesMVDRanges.AddOption("F300", false, true);

            // ************************************************************************************
            this.MicroMotion_FSeriesStandardRanges = this.AddOptionGroup(OptionGroupType.Radio, "FSeriesStandard_Ranges", "Size", false);
            // Four sizes, against five in the MVD group, matching the four rows of M_F_Std.
            MicroMotion_FSeriesStandardRanges.AddOption("F025", true, true);
            MicroMotion_FSeriesStandardRanges.AddOption("F050", false, true);
            MicroMotion_FSeriesStandardRanges.AddOption("F100", false, true);
            MicroMotion_FSeriesStandardRanges.AddOption("F200", false, true);

            // ************************************************************************************
            this.MicroMotion_RSeriesMVDRanges = this.AddOptionGroup(OptionGroupType.Radio, "RSeriesMVD_Ranges", "Size", false);
            MicroMotion_RSeriesMVDRanges.AddOption("R025SP", true, true, "R025S/R025P");
            MicroMotion_RSeriesMVDRanges.AddOption("R050S", false, true);
            MicroMotion_RSeriesMVDRanges.AddOption("R100S", false, true);
            MicroMotion_RSeriesMVDRanges.AddOption("R200S", false, true);

            // ************************************************************************************
            this.MicroMotion_RSeriesStandardRanges = this.AddOptionGroup(OptionGroupType.Radio, "RSeriesStandard_Ranges", "Size", false);
            MicroMotion_RSeriesStandardRanges.AddOption("R025SP", true, true, "R025S/R025P");
            MicroMotion_RSeriesStandardRanges.AddOption("R050S", false, true);
            MicroMotion_RSeriesStandardRanges.AddOption("R100S", false, true);
            MicroMotion_RSeriesStandardRanges.AddOption("R200S", false, true);

            // ************************************************************************************
            this.MicroMotion_TSeriesRanges = this.AddOptionGroup(OptionGroupType.Radio, "TSeries_Ranges", "Size", false);
            MicroMotion_TSeriesRanges.AddOption("T025", true, true);
            MicroMotion_TSeriesRanges.AddOption("T050", false, true);
            MicroMotion_TSeriesRanges.AddOption("T075", false, true);
            MicroMotion_TSeriesRanges.AddOption("T100", false, true);
            MicroMotion_TSeriesRanges.AddOption("T150", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass40ERanges = this.AddOptionGroup(OptionGroupType.Radio, "40E_Ranges", "Size", false);
            EndressHauser_Promass40ERanges.AddOption("DN8", true, true);
            EndressHauser_Promass40ERanges.AddOption("DN15", false, true);
            EndressHauser_Promass40ERanges.AddOption("DN25", false, true);
            EndressHauser_Promass40ERanges.AddOption("DN40", false, true);
            EndressHauser_Promass40ERanges.AddOption("DN50", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass80ERanges = this.AddOptionGroup(OptionGroupType.Radio, "80E_Ranges", "Size", false);
            EndressHauser_Promass80ERanges.AddOption("DN8", true, true);
            EndressHauser_Promass80ERanges.AddOption("DN15", false, true);
            EndressHauser_Promass80ERanges.AddOption("DN25", false, true);
            EndressHauser_Promass80ERanges.AddOption("DN40", false, true);
            EndressHauser_Promass80ERanges.AddOption("DN50", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass83ERanges = this.AddOptionGroup(OptionGroupType.Radio, "83E_Ranges", "Size", false);
            EndressHauser_Promass83ERanges.AddOption("DN8", true, true);
            EndressHauser_Promass83ERanges.AddOption("DN15", false, true);
            EndressHauser_Promass83ERanges.AddOption("DN25", false, true);
            EndressHauser_Promass83ERanges.AddOption("DN40", false, true);
            EndressHauser_Promass83ERanges.AddOption("DN50", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass64FRanges = this.AddOptionGroup(OptionGroupType.Radio, "64F_Ranges", "Size", false);
            EndressHauser_Promass64FRanges.AddOption("DN8", true, true);
            EndressHauser_Promass64FRanges.AddOption("DN15", false, true);
            EndressHauser_Promass64FRanges.AddOption("DN25", false, true);
            EndressHauser_Promass64FRanges.AddOption("DN40", false, true);
            EndressHauser_Promass64FRanges.AddOption("DN50", false, true);
            EndressHauser_Promass64FRanges.AddOption("DN80", false, true);
            EndressHauser_Promass64FRanges.AddOption("DN100", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass80FRanges = this.AddOptionGroup(OptionGroupType.Radio, "80F_Ranges", "Size", false);
            EndressHauser_Promass80FRanges.AddOption("DN8", true, true);
            EndressHauser_Promass80FRanges.AddOption("DN15", false, true);
            EndressHauser_Promass80FRanges.AddOption("DN25", false, true);
            EndressHauser_Promass80FRanges.AddOption("DN40", false, true);
            EndressHauser_Promass80FRanges.AddOption("DN50", false, true);
            EndressHauser_Promass80FRanges.AddOption("DN80", false, true);
            EndressHauser_Promass80FRanges.AddOption("DN100", false, true);
            EndressHauser_Promass80FRanges.AddOption("DN150", false, true);
            EndressHauser_Promass80FRanges.AddOption("DN250", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass8384FRanges = this.AddOptionGroup(OptionGroupType.Radio, "83/84F_Ranges", "Size", false);
            EndressHauser_Promass8384FRanges.AddOption("DN8", true, true);
            EndressHauser_Promass8384FRanges.AddOption("DN15", false, true);
            EndressHauser_Promass8384FRanges.AddOption("DN25", false, true);
            EndressHauser_Promass8384FRanges.AddOption("DN40", false, true);
            EndressHauser_Promass8384FRanges.AddOption("DN50", false, true);
            EndressHauser_Promass8384FRanges.AddOption("DN80", false, true);
            EndressHauser_Promass8384FRanges.AddOption("DN100", false, true);
            EndressHauser_Promass8384FRanges.AddOption("DN150", false, true);
            EndressHauser_Promass8384FRanges.AddOption("DN250", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass64MRanges = this.AddOptionGroup(OptionGroupType.Radio, "64M_Ranges", "Size", false);
            EndressHauser_Promass64MRanges.AddOption("DN8", true, true);
            EndressHauser_Promass64MRanges.AddOption("DN15", false, true);
            EndressHauser_Promass64MRanges.AddOption("DN25", false, true);
            EndressHauser_Promass64MRanges.AddOption("DN40", false, true);
            EndressHauser_Promass64MRanges.AddOption("DN50", false, true);
            EndressHauser_Promass64MRanges.AddOption("DN80", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass80MRanges = this.AddOptionGroup(OptionGroupType.Radio, "80M_Ranges", "Size", false);
            EndressHauser_Promass80MRanges.AddOption("DN8", true, true);
            EndressHauser_Promass80MRanges.AddOption("DN15", false, true);
            EndressHauser_Promass80MRanges.AddOption("DN25", false, true);
            EndressHauser_Promass80MRanges.AddOption("DN40", false, true);
            EndressHauser_Promass80MRanges.AddOption("DN50", false, true);
            EndressHauser_Promass80MRanges.AddOption("DN80", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass8384MRanges = this.AddOptionGroup(OptionGroupType.Radio, "83/84M_Ranges", "Size", false);
            EndressHauser_Promass8384MRanges.AddOption("DN8", true, true);
            EndressHauser_Promass8384MRanges.AddOption("DN15", false, true);
            EndressHauser_Promass8384MRanges.AddOption("DN25", false, true);
            EndressHauser_Promass8384MRanges.AddOption("DN40", false, true);
            EndressHauser_Promass8384MRanges.AddOption("DN50", false, true);
            EndressHauser_Promass8384MRanges.AddOption("DN80", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass80HRanges = this.AddOptionGroup(OptionGroupType.Radio, "80H_Ranges", "Size", false);
            EndressHauser_Promass80HRanges.AddOption("DN8", true, true);
            EndressHauser_Promass80HRanges.AddOption("DN15", false, true);
            EndressHauser_Promass80HRanges.AddOption("DN25", false, true);
            EndressHauser_Promass80HRanges.AddOption("DN40", false, true);
            EndressHauser_Promass80HRanges.AddOption("DN50", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass83HRanges = this.AddOptionGroup(OptionGroupType.Radio, "83H_Ranges", "Size", false);
            EndressHauser_Promass83HRanges.AddOption("DN8", true, true);
            EndressHauser_Promass83HRanges.AddOption("DN15", false, true);
            EndressHauser_Promass83HRanges.AddOption("DN25", false, true);
            EndressHauser_Promass83HRanges.AddOption("DN40", false, true);
            EndressHauser_Promass83HRanges.AddOption("DN50", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass80IRanges = this.AddOptionGroup(OptionGroupType.Radio, "80I_Ranges", "Size", false);
            EndressHauser_Promass80IRanges.AddOption("DN8", true, true);
            EndressHauser_Promass80IRanges.AddOption("DN15", false, true);
            // FB sizes are interleaved with the standard sizes, which is why M_80I repeats flows
            // in consecutive rows.
            EndressHauser_Promass80IRanges.AddOption("DN15FB", false, true, "DN15 FB");
            EndressHauser_Promass80IRanges.AddOption("DN25", false, true);
            EndressHauser_Promass80IRanges.AddOption("DN25FB", false, true, "DN25 FB");
            EndressHauser_Promass80IRanges.AddOption("DN40", false, true);
            EndressHauser_Promass80IRanges.AddOption("DN40FB", false, true, "DN40 FB");
            EndressHauser_Promass80IRanges.AddOption("DN50", false, true);
            EndressHauser_Promass80IRanges.AddOption("DN50FB", false, true, "DN50 FB");
            EndressHauser_Promass80IRanges.AddOption("DN80", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass83IRanges = this.AddOptionGroup(OptionGroupType.Radio, "83I_Ranges", "Size", false);
            EndressHauser_Promass83IRanges.AddOption("DN8", true, true);
            EndressHauser_Promass83IRanges.AddOption("DN15", false, true);
            EndressHauser_Promass83IRanges.AddOption("DN15FB", false, true, "DN15 FB");
            EndressHauser_Promass83IRanges.AddOption("DN25", false, true);
            EndressHauser_Promass83IRanges.AddOption("DN25FB", false, true, "DN25 FB");
            EndressHauser_Promass83IRanges.AddOption("DN40", false, true);
            EndressHauser_Promass83IRanges.AddOption("DN40FB", false, true, "DN40 FB");
            EndressHauser_Promass83IRanges.AddOption("DN50", false, true);
            EndressHauser_Promass83IRanges.AddOption("DN50FB", false, true, "DN50 FB");
            EndressHauser_Promass83IRanges.AddOption("DN80", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass80SRanges = this.AddOptionGroup(OptionGroupType.Radio, "80S_Ranges", "Size", false);
            EndressHauser_Promass80SRanges.AddOption("DN8", true, true);
            EndressHauser_Promass80SRanges.AddOption("DN15", false, true);
            EndressHauser_Promass80SRanges.AddOption("DN25", false, true);
            EndressHauser_Promass80SRanges.AddOption("DN40", false, true);
            EndressHauser_Promass80SRanges.AddOption("DN50", false, true);

            // ************************************************************************************
            this.EndressHauser_Promass83SRanges = this.AddOptionGroup(OptionGroupType.Radio, "83S_Ranges", "Size", false);
            EndressHauser_Promass83SRanges.AddOption("DN8", true, true);
            EndressHauser_Promass83SRanges.AddOption("DN15", false, true);
            EndressHauser_Promass83SRanges.AddOption("DN25", false, true);
            EndressHauser_Promass83SRanges.AddOption("DN40", false, true);
            EndressHauser_Promass83SRanges.AddOption("DN50", false, true);


            // ************************************************************************************
            this.Rheonik_RHMRanges = this.AddOptionGroup(OptionGroupType.Radio, "RHM_Ranges", "Size", false);
            // Fourteen sizes for the fourteen rows of M_RHM.
            Rheonik_RHMRanges.AddOption("RHM015", true, true);
            Rheonik_RHMRanges.AddOption("RHM03", false, true);
            Rheonik_RHMRanges.AddOption("RHM04", false, true);
            Rheonik_RHMRanges.AddOption("RHM06", false, true);
            Rheonik_RHMRanges.AddOption("RHM08", false, true);
            Rheonik_RHMRanges.AddOption("RHM12", false, true);
            Rheonik_RHMRanges.AddOption("RHM15", false, true);
            Rheonik_RHMRanges.AddOption("RHM20", false, true);
            Rheonik_RHMRanges.AddOption("RHM30", false, true);
            Rheonik_RHMRanges.AddOption("RHM40", false, true);
            Rheonik_RHMRanges.AddOption("RHM60", false, true);
            Rheonik_RHMRanges.AddOption("RHM80", false, true);
            Rheonik_RHMRanges.AddOption("RHM100", false, true);
            Rheonik_RHMRanges.AddOption("RHM160", false, true);

            // ************************************************************************************
            this.Yokogawa_RotaMass3SteelRanges = this.AddOptionGroup(OptionGroupType.Radio, "RotaMass3Steel_Ranges", "Size", false);
            // Eleven sizes for M_RM3S; the Hastelloy group repeats the same list for M_RM3H.
            Yokogawa_RotaMass3SteelRanges.AddOption("RCCS30LR", true, true);
            Yokogawa_RotaMass3SteelRanges.AddOption("RCCS30", false, true);
            Yokogawa_RotaMass3SteelRanges.AddOption("RCCS31", false, true);
            Yokogawa_RotaMass3SteelRanges.AddOption("RCCS32", false, true);
            Yokogawa_RotaMass3SteelRanges.AddOption("RCCS33", false, true);
            Yokogawa_RotaMass3SteelRanges.AddOption("RCCx34", false, true);
            Yokogawa_RotaMass3SteelRanges.AddOption("RCCx36", false, true);
            Yokogawa_RotaMass3SteelRanges.AddOption("RCCx38", false, true);
            Yokogawa_RotaMass3SteelRanges.AddOption("RCCx39", false, true);
            Yokogawa_RotaMass3SteelRanges.AddOption("RCCx39IR", false, true, "RCCx39 IR");
            Yokogawa_RotaMass3SteelRanges.AddOption("RCCx39XR", false, true, "RCCx39 XR");

            // ************************************************************************************
            this.Yokogawa_RotaMass3HastelloyRanges = this.AddOptionGroup(OptionGroupType.Radio, "RotaMass3Hastelloy_Ranges", "Size", false);
            Yokogawa_RotaMass3HastelloyRanges.AddOption("RCCS30LR", true, true);
            Yokogawa_RotaMass3HastelloyRanges.AddOption("RCCS30", false, true);
            Yokogawa_RotaMass3HastelloyRanges.AddOption("RCCS31", false, true);
            Yokogawa_RotaMass3HastelloyRanges.AddOption("RCCS32", false, true);
            Yokogawa_RotaMass3HastelloyRanges.AddOption("RCCS33", false, true);
            Yokogawa_RotaMass3HastelloyRanges.AddOption("RCCx34", false, true);
            Yokogawa_RotaMass3HastelloyRanges.AddOption("RCCx36", false, true);
            Yokogawa_RotaMass3HastelloyRanges.AddOption("RCCx38", false, true);
            Yokogawa_RotaMass3HastelloyRanges.AddOption("RCCx39", false, true);
            Yokogawa_RotaMass3HastelloyRanges.AddOption("RCCx39IR", false, true, "RCCx39 IR");
            Yokogawa_RotaMass3HastelloyRanges.AddOption("RCCx39XR", false, true, "RCCx39 XR");

            // ************************************************************************************
            this.Krohne_Optimass1010Ranges = this.AddOptionGroup(OptionGroupType.Radio, "Optimass1010_Ranges", "Size", false);
            Krohne_Optimass1010Ranges.AddOption("S15", true, true);
            Krohne_Optimass1010Ranges.AddOption("S25", false, true);
            Krohne_Optimass1010Ranges.AddOption("S40", false, true);
            Krohne_Optimass1010Ranges.AddOption("S50", false, true);

            // ************************************************************************************
            this.Krohne_Optimass2010Ranges = this.AddOptionGroup(OptionGroupType.Radio, "Optimass2010_Ranges", "Size", false);
            Krohne_Optimass2010Ranges.AddOption("S100", true, true);
            Krohne_Optimass2010Ranges.AddOption("S150", false, true);
            Krohne_Optimass2010Ranges.AddOption("S250", false, true);

            // ************************************************************************************
            this.Krohne_Optimass3010Ranges = this.AddOptionGroup(OptionGroupType.Radio, "Optimass3010_Ranges", "Size", false);
            Krohne_Optimass3010Ranges.AddOption("01", true, true);
            Krohne_Optimass3010Ranges.AddOption("03", false, true);
            Krohne_Optimass3010Ranges.AddOption("04", false, true);

            // ************************************************************************************
            this.Krohne_Optimass6400Ranges = this.AddOptionGroup(OptionGroupType.Radio, "Optimass6400_Ranges", "Size", false);
            // Ten sizes for M_OPT6; the HiAcc group repeats them for M_OPT6H.
            Krohne_Optimass6400Ranges.AddOption("08", true, true);
            Krohne_Optimass6400Ranges.AddOption("10", false, true);
            Krohne_Optimass6400Ranges.AddOption("15", false, true);
            Krohne_Optimass6400Ranges.AddOption("25", false, true);
            Krohne_Optimass6400Ranges.AddOption("50", false, true);
            Krohne_Optimass6400Ranges.AddOption("80", false, true);
            Krohne_Optimass6400Ranges.AddOption("100", false, true);
            Krohne_Optimass6400Ranges.AddOption("150", false, true);
            Krohne_Optimass6400Ranges.AddOption("200", false, true);
            Krohne_Optimass6400Ranges.AddOption("250", false, true);

            // ************************************************************************************
            this.Krohne_Optimass6400HiAccRanges = this.AddOptionGroup(OptionGroupType.Radio, "Optimass6400HiAcc_Ranges", "Size", false);
            Krohne_Optimass6400HiAccRanges.AddOption("08", true, true);
            Krohne_Optimass6400HiAccRanges.AddOption("10", false, true);
            Krohne_Optimass6400HiAccRanges.AddOption("15", false, true);
            Krohne_Optimass6400HiAccRanges.AddOption("25", false, true);
            Krohne_Optimass6400HiAccRanges.AddOption("50", false, true);
            Krohne_Optimass6400HiAccRanges.AddOption("80", false, true);
            Krohne_Optimass6400HiAccRanges.AddOption("100", false, true);
            Krohne_Optimass6400HiAccRanges.AddOption("150", false, true);
            Krohne_Optimass6400HiAccRanges.AddOption("200", false, true);
            Krohne_Optimass6400HiAccRanges.AddOption("250", false, true);

            // ************************************************************************************
            this.Krohne_Optimass7010TitaniumRanges = this.AddOptionGroup(OptionGroupType.Radio, "Optimass7010Titanium_Ranges", "Size", false);
            // Seven sizes, shared in order by both 7010 tables.
            Krohne_Optimass7010TitaniumRanges.AddOption("08", true, true);
            Krohne_Optimass7010TitaniumRanges.AddOption("10", false, true);
            Krohne_Optimass7010TitaniumRanges.AddOption("15", false, true);
            Krohne_Optimass7010TitaniumRanges.AddOption("25", false, true);
            Krohne_Optimass7010TitaniumRanges.AddOption("40", false, true);
            Krohne_Optimass7010TitaniumRanges.AddOption("50", false, true);
            Krohne_Optimass7010TitaniumRanges.AddOption("80", false, true);

            // ************************************************************************************
            this.Krohne_Optimass7010SSRanges = this.AddOptionGroup(OptionGroupType.Radio, "Optimass7010SS_Ranges", "Size", false);
            Krohne_Optimass7010SSRanges.AddOption("08", true, true);
            Krohne_Optimass7010SSRanges.AddOption("10", false, true);
            Krohne_Optimass7010SSRanges.AddOption("15", false, true);
            Krohne_Optimass7010SSRanges.AddOption("25", false, true);
            Krohne_Optimass7010SSRanges.AddOption("40", false, true);
            Krohne_Optimass7010SSRanges.AddOption("50", false, true);
            Krohne_Optimass7010SSRanges.AddOption("80", false, true);

            // ************************************************************************************
        }

        /// <summary>
        /// Adds the inputs that the other methods read by key; the flag after the default value is
        /// true for the general inputs and false for the transmitter inputs, which InitActivations
        /// ties to the Unspecified option.
        /// </summary>
        protected override void InitInputs()
        {
            // Kept in a field because CalculateOutputs and UpdateOutputTable read it directly
            // instead of through GetInput.
            this.kfactor = base.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0d, true, new UTScalar(), ScalarUnits.Scalar);

            // qm is read both as a plain double and in kg/h; the kg/h value is compared with table
            // flows in AlterRow and CalculateOutputs.
            base.AddInput("Inputs", "qm", "Mass flow rate", 5000d, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            base.AddInput("Inputs", "Pcal", "Calibration pressure", 1d, true, new UTPressureU(), PressureUUnits.bar);
            // deltaT multiplies the temperature term in Fun_Cor.
            base.AddInput("Inputs", "deltaT", "Temperature difference", 10d, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin).Description = "The maximum operational fluid temperature variation from meter zero";
            // Each of these five factor inputs is multiplied by qm to form one absolute component
            // in CalculateOutputs.
            base.AddInput("Inputs", "calref", "Reference uncertainty", 0.05d, true, new UTFactor(), FactorUnits.PerCent).Description = "The reference uncertainty in calibration of coriolis meter";
            base.AddInput("Inputs", "calerr", "Calibration error uncertainty", 0.05d, true, new UTFactor(), FactorUnits.PerCent).Description = "The uncertainty due to uncorrected small errors observed in calibration process";
            base.AddInput("Inputs", "drift", "Drift", 0.05d, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Inputs", "inst", "Installation effects", 0.1d, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Inputs", "comp", "Flow computer uncertainty", 0.01d, true, new UTFactor(), FactorUnits.PerCent).Description = "The uncertainty due to flow computer calculations/ data logging";
            // pb divides qm to give the standard volume flow and sets both sensitivities in
            // Sens_qs.
            base.AddInput("Inputs", "pb", "Standard density", 800d, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Treated as an expanded value with coverage factor densityKfactor, not kfactor.
            base.AddInput("Inputs", "U_ps", "Uncertainty in standard density", 0.6d, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // P and Pcal feed only the pressure term of Fun_Cor.
            base.AddInput("Inputs", "P", "Pressure", 50d, true, new UTPressureU(), PressureUUnits.bar);

            // GetRowFromTable reads these in kg/h and percent, the units of the table columns, to
            // build the row for the Unspecified option.
            base.AddInput("Transmitter", "QmMax", "Maximum flow rate", 100000d, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            base.AddInput("Transmitter", "Acc", "Flow accuracy", 0.1d, false, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Transmitter", "Zstab", "Zero stability", 10d, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            // Becomes column 6 of the built row, which Fun_Cor scales by the maximum flow and
            // deltaT.
            base.AddInput("Transmitter", "TE", "Temperature effect (% Qmax)", 0.0005d, false, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Transmitter", "PE", "Pressure effect (% readng/bar)", -0.005d, false, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Each output is a lambda that reruns CalculateOutputs and picks one element, so reading
        /// all eight costs eight full calculations; in each result row, index 0 is published as
        /// expanded absolute, 1 as expanded relative, 2 as standard absolute, and 3 is the flow
        /// itself.
        /// </summary>
        protected override void InitOutputs()
        {
            base.AddOutput("Outputs", "MassFlowRate", "Mass", () => { return this.CalculateOutputs()[0][3]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            base.AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => { return this.CalculateOutputs()[0][2]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            base.AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => { return this.CalculateOutputs()[0][0]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            base.AddOutput("Outputs", "MassExpRelUnc", "Mass", () => { return this.CalculateOutputs()[0][1]; }, false, new UTFactor(), FactorUnits.PerCent);
            // Row 1 of the result holds the standard volume flow and its uncertainties in the same
            // order.
            base.AddOutput("Outputs", "StdFlowRate", "Standard volume", () => { return this.CalculateOutputs()[1][3]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            base.AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => { return this.CalculateOutputs()[1][2]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            base.AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => { return this.CalculateOutputs()[1][0]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            base.AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => { return this.CalculateOutputs()[1][1]; }, false, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Wires each option to the group or input it makes active, forming the chain manufacturer,
        /// model, size; GetRangeIndex depends on this chain because it takes the first active size
        /// group.
        /// </summary>
        protected override void InitActivations()
        {
            // Each manufacturer option activates only its own model group.
            this.MicroMotionOption.Activates(this.MicroMotionModels);

            // D Series
            this.MicroMotion_DLSeriesMVD.Activates(this.MicroMotion_DLSeriesMVDRanges);
            // Each model option activates its own size group, so changing the model changes which
            // size group GetRangeIndex sees.
            this.MicroMotion_DLSeriesStandard.Activates(this.MicroMotion_DLSeriesStandardRanges);
            this.MicroMotion_DSeriesMVD.Activates(this.MicroMotion_DSeriesMVDRanges);
            this.MicroMotion_DSeriesStandard.Activates(this.MicroMotion_DSeriesStandardRanges);
            this.MicroMotion_Elite2400S.Activates(this.MicroMotion_Elite2400SRanges);
            this.MicroMotion_EliteMVD.Activates(this.MicroMotion_EliteMVDRanges);
            this.MicroMotion_EliteStandarad.Activates(this.MicroMotion_EliteStandardRanges);
            this.MicroMotion_FSeriesMVD.Activates(this.MicroMotion_FSeriesMVDRanges);
            this.MicroMotion_FSeriesStandard.Activates(this.MicroMotion_FSeriesStandardRanges);
            this.MicroMotion_RSeriesMVD.Activates(this.MicroMotion_RSeriesMVDRanges);
            this.MicroMotion_RSeriesStandard.Activates(this.MicroMotion_RSeriesStandardRanges);
            this.MicroMotion_TSeries.Activates(this.MicroMotion_TSeriesRanges);

            this.EndressHauserOption.Activates(this.EndressHauserModels);
            this.EndressHauser_Promass40E.Activates(this.EndressHauser_Promass40ERanges);
            this.EndressHauser_Promass64F.Activates(this.EndressHauser_Promass64FRanges);
            this.EndressHauser_Promass64M.Activates(this.EndressHauser_Promass64MRanges);
            this.EndressHauser_Promass80E.Activates(this.EndressHauser_Promass80ERanges);
            this.EndressHauser_Promass80F.Activates(this.EndressHauser_Promass80FRanges);
            this.EndressHauser_Promass80H.Activates(this.EndressHauser_Promass80HRanges);
            this.EndressHauser_Promass80I.Activates(this.EndressHauser_Promass80IRanges);
            this.EndressHauser_Promass80M.Activates(this.EndressHauser_Promass80MRanges);
            this.EndressHauser_Promass80S.Activates(this.EndressHauser_Promass80SRanges);
            this.EndressHauser_Promass8384F.Activates(this.EndressHauser_Promass8384FRanges);
            this.EndressHauser_Promass8384M.Activates(this.EndressHauser_Promass8384MRanges);
            this.EndressHauser_Promass83E.Activates(this.EndressHauser_Promass83ERanges);
            this.EndressHauser_Promass83H.Activates(this.EndressHauser_Promass83HRanges);
            this.EndressHauser_Promass83I.Activates(this.EndressHauser_Promass83IRanges);
            this.EndressHauser_Promass83S.Activates(this.EndressHauser_Promass83SRanges);

            this.RheonikOption.Activates(this.RheonikModels);
            this.Rheonik_RHM.Activates(this.Rheonik_RHMRanges);

            this.YokogawaOption.Activates(this.YokogawaModels);
            this.Yokogawa_RotaMass3Hastelloy.Activates(this.Yokogawa_RotaMass3HastelloyRanges);
            this.Yokogawa_RotaMass3Steel.Activates(this.Yokogawa_RotaMass3SteelRanges);

            this.KrohneOption.Activates(this.KrohneModels);
            this.Krohne_Optimass1010.Activates(this.Krohne_Optimass1010Ranges);
            this.Krohne_Optimass2010.Activates(this.Krohne_Optimass2010Ranges);
            this.Krohne_Optimass3010.Activates(this.Krohne_Optimass3010Ranges);
            this.Krohne_Optimass6400.Activates(this.Krohne_Optimass6400Ranges);
            this.Krohne_Optimass6400HiAcc.Activates(this.Krohne_Optimass6400HiAccRanges);
            this.Krohne_Optimass7010SS.Activates(this.Krohne_Optimass7010SSRanges);
            this.Krohne_Optimass7010Titanium.Activates(this.Krohne_Optimass7010TitaniumRanges);

            // The five transmitter inputs become active only with the Unspecified option, whose
            // row GetRowFromTable builds from them.
            this.UnspecifiedOption.Activates(this.GetInput("QmMax"));
            this.UnspecifiedOption.Activates(this.GetInput("Acc"));
            this.UnspecifiedOption.Activates(this.GetInput("Zstab"));
            this.UnspecifiedOption.Activates(this.GetInput("TE"));
            this.UnspecifiedOption.Activates(this.GetInput("PE"));
        }

        /// <summary>
        /// Returns eight arrays: the mass result, the standard volume result, then the mass
        /// components, divisors and sensitivities, then the same three for standard volume;
        /// UpdateInputTable reads indices 2 to 7 for its budget rows.
        /// </summary>
        private double[][] CalculateOutputs()
        {
            // AlteredRow returns a fresh, already adjusted array, or twelve zeros when no row
            // applies.
            double[] inuse = this.AlteredRow();
            // Q1 must be read before Fun_Cor divides the same array by 100 in place; read
            // afterwards, it would be 100 times smaller.
            double Q1 = inuse[1];

            Input qm_input = this.GetInput("qm");
            // Fun_Cor returns three components; only its first two, accuracy and temperature, are
            // placed in the mass budget below.
            double[] Q2 = Fun_Cor(qm_input.InputUnit, this.GetInput("deltaT").InputUnit, this.GetInput("P").InputUnit, this.GetInput("Pcal").InputUnit, inuse);
            double qm = qm_input.InputUnit;
            // Each percentage input times qm gives an absolute component in the same unit as qm.
            double E1qm = this.GetInput("calref").InputUnit * qm;
            double E2qm = this.GetInput("calerr").InputUnit * qm;
            double E3qm = this.GetInput("drift").InputUnit * qm;
            double E4qm = this.GetInput("inst").InputUnit * qm;
            double E5qm = this.GetInput("comp").InputUnit * qm;

            // Seven components in a fixed order that the rows of UpdateInputTable assume:
            // accuracy, temperature, calibration reference, calibration error, drift,
            // installation, computation.
            double[] AbsUncompQm = new double[] { Q2[0], Q2[1], E1qm, E2qm, E3qm, E4qm, E5qm };
            // Every sensitivity is 1 because each component is already an absolute error on qm.
            double[] qmVar = new double[] { 1, 1, 1, 1, 1, 1, 1 };
            // Divisors turn each component into a standard uncertainty: 2 for those
            // UpdateInputTable labels Normal, and √3 ≈ 1.732 for the two labelled Rectangular,
            // calerr and comp.
            double[] qmDist = new double[] { 2, 2, 2, Math.Sqrt(3), 2, 2, Math.Sqrt(3) };

            // Stays NaN when qm exceeds the maximum of the selected row, and that NaN spreads into
            // every mass and standard volume output.
            double[] qmUnc = new double[] { double.NaN, double.NaN, double.NaN };
            // The comparison is in kg/h because Q1 is the raw table value; for example 5000 kg/h
            // fails against row 0 of M_Elite_2400S (108) and passes against row 8 (27200).
            if (qm_input.InputUnit[MassPerTimeUnits.KgPerhr] <= Q1)
            {
                qmUnc = CommonFunctions.Fun_Comb_Unc(AbsUncompQm, qmDist, qmVar, qm, this.kfactor.InputUnit);
            }

            // Standard volume flow as qm over pb; for example 5000 kg/h ≈ 1.3889 kg/s over 800
            // gives about 0.001736 in the m3/s unit the outputs are registered in.
            double qs = qm / this.GetInput("pb").InputUnit;
            double[] AbsUncompQs = new double[] { qmUnc[0], this.GetInput("U_ps").InputUnit };
            // qmUnc[0] is the value published as the expanded mass uncertainty, so dividing it by
            // kfactor recovers the standard value; U_ps is divided by the fixed densityKfactor.
            double[] AbsUncompQsDist = new double[] { this.kfactor.InputUnit, this.densityKfactor };
            // Sensitivities are 1/pb and qm/pb², the size of the derivative of qs with respect to
            // pb.
            double[] AbsUncompQsVar = Sens_qs(qm, this.GetInput("pb").InputUnit);
            // A NaN in qmUnc[0] from the range check carries through into every standard volume
            // result as well.
            double[] qsUnc = CommonFunctions.Fun_Comb_Unc(AbsUncompQs, AbsUncompQsDist, AbsUncompQsVar, qs, this.kfactor.InputUnit);

            // AbsUncompQm is returned by reference and UpdateInputTable converts its elements in
            // place; this touches no other result because each call builds a new array.
            return new double[][] { new double[] { qmUnc[0], qmUnc[1], qmUnc[2], qm }, new double[] { qsUnc[0], qsUnc[1], qsUnc[2], qs }, AbsUncompQm, qmDist, qmVar, AbsUncompQs, AbsUncompQsDist, AbsUncompQsVar };
        }

        /// <summary>
        /// Gets the selected data row and adjusts for specific conditions
        /// </summary>
        /// <returns></returns>
        private double[] AlteredRow()
        {
            // GetRowFromTable returns a copied table row, a row built from inputs, or null when no
            // table or size applies.
            double[] row = this.GetRowFromTable();
            double[] result = null;
            if (row != null)
            {
                result = this.AlterRow(row);
            }
            // Falls back to twelve zeros, so Q1 is 0 and R3 in Fun_Cor is 0; any positive qm then
            // fails both range checks, and every output becomes NaN rather than an exception.
            return result == null ? new double[12] : result;
        }

        /// <summary>
        /// Rewrites the copied row in place for the selected model, using qm in kg/h; the else-if
        /// chains follow the option hierarchy, so only the first matching branch runs. The
        /// Unspecified option and any model without a branch leave the row as it came.
        /// </summary>
        private double[] AlterRow(double[] inuse)
        {
            // Holds the current qm in kg/h, the denominator of every zero-stability percentage
            // below; qm of 0 gives infinity or NaN there.
            double LowFlow = this.GetInput("qm").InputUnit[MassPerTimeUnits.KgPerhr];
            if (inuse != null)
            {
                // Tests the manufacturer first, then the model, in the order of the option fields.
                if (this.MicroMotionOption.BoolValue)
                {
                    // Column 4 becomes the flow at which column 2 is 0.05 % of that flow, and
                    // column 5 becomes column 2 as a percent of qm; for row 8 at 5000 kg/h that is
                    // 1364 kg/h and 100 × 0.682 / 5000 ≈ 0.0136 %.
                    if (this.MicroMotion_Elite2400S.BoolValue)
                    {
                        inuse[4] = inuse[2] / 0.0005d;
                        inuse[5] = 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.MicroMotion_EliteMVD.BoolValue)
                    {
                        // Same pattern with 0.1 %, which halves column 4 to 682 kg/h for row 8.
                        inuse[4] = inuse[2] / 0.001d;
                        inuse[5] = 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.MicroMotion_EliteStandarad.BoolValue)
                    {
                        // Standard variants fold the zero stability into column 3 instead of using
                        // columns 4 and 5, which stay 0, so Fun_Cor takes column 3.
                        inuse[3] = 0.1d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.MicroMotion_DSeriesMVD.BoolValue)
                    {
                        // Uses a 0.15 % switch point; row 0 gives 8.2 / 0.0015 ≈ 5467 kg/h.
                        inuse[4] = inuse[2] / 0.0015d;
                        inuse[5] = 100d * (inuse[2] / LowFlow);

                        int diRange = this.GetRangeIndex();
                        double zeroUnc = 0d;
                        // Size positions 1-2 get 0.004, positions 3-5 get 0.010, and all others,
                        // including -1 when no size is selected, get 0.002.
                        switch (diRange)
                        {
                            case 1: case 2:
                                zeroUnc = 0.004d;
                                break;
                            case 3: case 4: case 5:
                                zeroUnc = 0.010d;
                                break;
                            default:
                                zeroUnc = 0.002d;
                                break;
                        }
                        // Replaces column 6, which is zero in the table, with the zero term scaled
                        // by column 0 over column 1; row 1 has equal columns and stays 0.004,
                        // while row 2 gives 0.004 × 1090909 / 1636364 ≈ 0.00267.
                        inuse[6] = zeroUnc * inuse[0] / inuse[1];
                    }
                    else if (this.MicroMotion_DSeriesStandard.BoolValue)
                    {
                        // Same zero-term switch as the MVD branch, with 0.15 plus the
                        // zero-stability percentage written into column 3.
                        inuse[3] = 0.15d + 100d * (inuse[2] / LowFlow);

                        int diRange = this.GetRangeIndex();
                        double zeroUnc = 0d;
                        switch (diRange)
                        {
                            case 1: case 2:
                                zeroUnc = 0.004d;
                                break;
                            case 3: case 4: case 5:
                                zeroUnc = 0.010d;
                                break;
                            default:
                                zeroUnc = 0.002d;
                                break;
                        }
                        inuse[6] = zeroUnc * inuse[0] / inuse[1];
                    }
                    else if (this.MicroMotion_DLSeriesMVD.BoolValue)
                    {
                        inuse[4] = inuse[2] / 0.0015d;
                        inuse[5] = 100d * (inuse[2] / LowFlow);

                        // Defaults to 0.004 for any size position other than 0 or 1, including -1.
                        int diRange = this.GetRangeIndex();
                        double zero = 0.004d;
                        if (diRange == 0)
                        {
                            zero = 0.001d;
                        }
                        else if (diRange == 1)
                        {
                            zero = 0.002d;
                        }
                        // Row 0 gives 0.001 × 3405 / 6810 = 0.0005.
                        inuse[6] = zero * inuse[0] / inuse[1];
                    }
                    else if (this.MicroMotion_DLSeriesStandard.BoolValue)
                    {
                        // Overwrites both the column 3 and the column 6 values stored in M_DL_Std.
                        inuse[3] = 0.15d + (100d * (inuse[2] / LowFlow));

                        int diRange = this.GetRangeIndex();
                        double zero = 0.004d;
                        if (diRange == 0)
                        {
                            zero = 0.001d;
                        }
                        else if (diRange == 1)
                        {
                            zero = 0.002d;
                        }
                        inuse[6] = zero * inuse[0] / inuse[1];
                    }
                    else if (this.MicroMotion_FSeriesMVD.BoolValue)
                    {
                        // Uses a 0.1 % switch point; row 0 gives 0.1765 / 0.001 = 176.5 kg/h.
                        inuse[4] = inuse[2] / 0.001d;
                        inuse[5] = 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.MicroMotion_FSeriesStandard.BoolValue)
                    {
                        inuse[3] = 0.2d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.MicroMotion_RSeriesMVD.BoolValue)
                    {
                        // Uses a 0.5 % switch point; row 0 gives 0.27 / 0.005 = 54 kg/h.
                        inuse[4] = inuse[2] / 0.005d;
                        inuse[5] = 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.MicroMotion_RSeriesStandard.BoolValue)
                    {
                        inuse[3] = 0.5d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.MicroMotion_TSeries.BoolValue)
                    {
                        // Uses a 0.15 % switch point; row 0 gives 0.11 / 0.0015 ≈ 73.3 kg/h.
                        inuse[4] = inuse[2] / 0.0015d;
                        inuse[5] = 100d * (inuse[2] / LowFlow);
                    }
                }
                else if (this.EndressHauserOption.BoolValue)
                {
                    // Every model in this group uses the same form, a base percentage plus column
                    // 2 over qm; only the base varies between branches.
                    if (this.EndressHauser_Promass40E.BoolValue)
                    {
                        inuse[3] = 0.5d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass80E.BoolValue)
                    {
                        inuse[3] = 0.35d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass83E.BoolValue)
                    {
                        inuse[3] = 0.3d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass64F.BoolValue)
                    {
                        inuse[3] = 0.1d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass80F.BoolValue)
                    {
                        inuse[3] = 0.15d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass8384F.BoolValue || this.EndressHauser_Promass64M.BoolValue)
                    {
                        inuse[3] = 0.1d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass80M.BoolValue)
                    {
                        inuse[3] = 0.15d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass8384M.BoolValue)
                    {
                        inuse[3] = 0.1d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass80H.BoolValue)
                    {
                        inuse[3] = 0.175d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass83H.BoolValue)
                    {
                        inuse[3] = 0.125d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass80I.BoolValue)
                    {
                        inuse[3] = 0.175d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass83I.BoolValue)
                    {
                        inuse[3] = 0.125d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass80S.BoolValue)
                    {
                        inuse[3] = 0.15d + 100d * (inuse[2] / LowFlow);
                    }
                    else if (this.EndressHauser_Promass83S.BoolValue)
                    {
                        inuse[3] = 0.1d + 100d * (inuse[2] / LowFlow);
                    }
                }
                else if (this.RheonikOption.BoolValue)
                {
                    // Column 4 becomes a fifth of column 1 regardless of the zero stability, and
                    // column 5 is the zero-stability percentage but at least 0.2 %; row 0 at 5000
                    // kg/h gives 7.2 kg/h and max(0.2, 0.000072) = 0.2.
                    if (this.Rheonik_RHM.BoolValue)
                    {
                        inuse[4] = inuse[1] / 5d;
                        inuse[5] = Math.Max(0.2d, 100d * (inuse[2] / LowFlow));
                    }
                }
                else if (this.YokogawaOption.BoolValue)
                {
                    // Both materials share one formula; their tables differ only in a few values.
                    if (this.Yokogawa_RotaMass3Steel.BoolValue || this.Yokogawa_RotaMass3Hastelloy.BoolValue)
                    {
                        inuse[3] = 0.5d + 100d * (inuse[2] / LowFlow);
                    }
                }
                else if (this.KrohneOption.BoolValue)
                {
                    // Several branches below derive column 2 from column 1 before column 3 uses
                    // it, so within a branch column 2 must be written first.
                    if (this.Krohne_Optimass1010.BoolValue)
                    {
                        // Row 0 gives 0.0001 × 6500 = 0.65 kg/h, then column 3 = 0.15 + 100 × 0.65
                        // / 5000 = 0.163 % at qm 5000 kg/h.
                        inuse[2] = 0.0001 * inuse[1];
                        inuse[3] = 0.15d + 100d * (inuse[2] / LowFlow);
                        // Columns 0 and 1 are equal in M_OPT1, so column 6 becomes 0.001 for every
                        // row.
                        inuse[6] = 0.001 * inuse[0] / inuse[1];
                    }
                    else if (this.Krohne_Optimass2010.BoolValue)
                    {
                        // Column 2 comes from the table here; row 0 gives 0.1 + 100 × 7 / 5000 =
                        // 0.24 %.
                        inuse[3] = 0.1d + 100d * (inuse[2] / LowFlow);
                        inuse[6] = 0.0004d * inuse[0] / inuse[1];
                    }
                    else if (this.Krohne_Optimass3010.BoolValue)
                    {
                        // Row 2 gives 0.000057 × 450 = 0.02565 kg/h.
                        inuse[2] = 0.000057d * inuse[1];
                        inuse[3] = 0.1d + 100d * (inuse[2] / LowFlow);
                        inuse[6] = 0.0056d * inuse[0] / inuse[1];
                    }
                    else if (this.Krohne_Optimass6400.BoolValue)
                    {
                        // Column 1 must be set here because the range check in CalculateOutputs
                        // and R3 in Fun_Cor both read it; row 0 gives 1.5 × 600 = 900 kg/h.
                        inuse[1] = 1.5d * inuse[0];
                        // Column 4 is a fraction of column 0 here, so the threshold is a flow: row
                        // 0 with 0.05 gives 30 kg/h, and below it column 3 becomes the zero
                        // stability over qm alone, for example 100 × 0.03 / 20 = 0.15 % at 20
                        // kg/h.
                        if (LowFlow < inuse[4] * inuse[0])
                        {
                            inuse[3] = 100d * (inuse[2] / LowFlow);
                        }
                        // Column 4 keeps its fractional value, which Fun_Cor turns into 0.05 /
                        // 3600 ≈ 0.000014 kg/s, so Fun_Cor picks column 3 whenever qm exceeds
                        // that.
                        inuse[5] = 100d * (inuse[2] / LowFlow);
                        // Multiplies the table's column 6 by column 0 / column 1, which is 2/3
                        // after column 1 was set above: 0.001 becomes about 0.000667.
                        inuse[6] *= inuse[0] / inuse[1];
                    }
                    else if (this.Krohne_Optimass6400HiAcc.BoolValue)
                    {
                        // Same steps for M_OPT6H, where the 0.1 fraction puts the row 0 threshold
                        // at 60 kg/h.
                        inuse[1] = 1.5d * inuse[0];
                        if (LowFlow < inuse[4] * inuse[0])
                        {
                            inuse[3] = 100d * (inuse[2] / LowFlow);
                        }
                        inuse[5] = 100d * (inuse[2] / LowFlow);
                        inuse[6] *= inuse[0] / inuse[1];
                    }
                    else if (this.Krohne_Optimass7010Titanium.BoolValue)
                    {
                        // Row 0 gives 0.00004 × 1230 = 0.0492 kg/h, and column 6 is 0.001 because
                        // columns 0 and 1 are equal.
                        inuse[2] = 0.00004d * inuse[1];
                        inuse[3] = 0.1d + 100d * (inuse[2] / LowFlow);
                        inuse[6] = 0.001d * inuse[0] / inuse[1];
                    }
                    else if (this.Krohne_Optimass7010SS.BoolValue)
                    {
                        // Row 0 gives 0.00015 × 1230 = 0.1845 kg/h, and column 6 is 0.004.
                        inuse[2] = 0.00015d * inuse[1];
                        inuse[3] = 0.1d + 100d * (inuse[2] / LowFlow);
                        inuse[6] = 0.004 * inuse[0] / inuse[1];
                    }
                }
            }
            // Returns the same array it received, now modified, so the caller's reference already
            // sees the changes.
            return inuse;
        }

        /// <summary>
        /// Supplies the row for the current selection, always as an array the caller may modify: a
        /// new row from inputs, a clone of a table row, or null.
        /// </summary>
        private double[] GetRowFromTable()
        {
            // For the Unspecified option, the inputs are read in kg/h and percent so the row
            // matches the units of the table rows; columns 0, 4 and 5 are 0, so AlterRow leaves
            // column 6 as entered, and Fun_Cor uses column 3 for any positive qm within range.
            if (this.UnspecifiedOption.BoolValue)
            {
                return new double[] {
                    0,
                    this.GetInput("QmMax").InputUnit[MassPerTimeUnits.KgPerhr],
                    this.GetInput("Zstab").InputUnit[MassPerTimeUnits.KgPerhr],
                    this.GetInput("Acc").InputUnit[FactorUnits.PerCent],
                    0,
                    0,
                    this.GetInput("TE").InputUnit[FactorUnits.PerCent],
                    this.GetInput("PE").InputUnit[FactorUnits.PerCent]
                };
            }
            else
            {
                // Null when the manufacturer has no model table or no model is selected.
                double[][] table = this.GetDataTable();
                if (table != null)
                {
                    // The size position is used directly as the row index; -1 or a position past
                    // the end of the table gives null rather than an exception.
                    int rangeIndex = this.GetRangeIndex();
                    if (rangeIndex >= 0 && rangeIndex < table.Length)
                    {
                        // Cloning keeps the shared table intact: AlterRow and Fun_Cor both write
                        // into the row, and without the copy each recalculation would divide the
                        // stored values by 100 again.
                        return (double[])table[rangeIndex].Clone();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the current data table using the option selections
        /// </summary>
        /// <returns></returns>
        private double[][] GetDataTable()
        {
            // Looks only at the model group of the selected manufacturer, tested in the same order
            // as in AlterRow.
            Option selectedOption;
            if (this.MicroMotionOption.BoolValue)
            {
                // Takes the first selected option; in a radio group that is the only one, and with
                // no selection the result is null.
                selectedOption = (Option)(this.MicroMotionModels.Options.Where(x => x.BoolValue).FirstOrDefault());
            }
            else if (this.EndressHauserOption.BoolValue)
            {
                selectedOption = (Option)(this.EndressHauserModels.Options.Where(x => x.BoolValue).FirstOrDefault());
            }
            else if (this.RheonikOption.BoolValue)
            {
                selectedOption = (Option)(this.RheonikModels.Options.Where(x => x.BoolValue).FirstOrDefault());
            }
            else if (this.YokogawaOption.BoolValue)
            {
                selectedOption = (Option)(this.YokogawaModels.Options.Where(x => x.BoolValue).FirstOrDefault());
            }
            else if (this.KrohneOption.BoolValue)
            {
                selectedOption = (Option)(this.KrohneModels.Options.Where(x => x.BoolValue).FirstOrDefault());
            }
            else
            {
                // The Unspecified option, or no manufacturer at all, has no table.
                selectedOption = null;
            }

            // AttachedData holds the array given to AddDataOption, so the cast matches the type
            // stored there.
            return selectedOption == null ? null : (double[][])(selectedOption.AttachedData);
        }

        /// <summary>
        /// Returns the position of the selected size in the first active size group, or -1 when no
        /// size group is active.
        /// </summary>
        private int GetRangeIndex()
        {
            // Matches the "Size" string that each range group is created with in InitOptionGroups;
            // a range group created with another string would be ignored here.
            var sizeOptionGroupFolder = this.OptionGroups.Where(x => x.Name == "Size").ToList();
            if (sizeOptionGroupFolder != null)
            {
                foreach (IOptionGroup selectionFolder in sizeOptionGroupFolder)
                {
                    OptionGroup selectionList = (OptionGroup)selectionFolder;
                    // Inactive groups are skipped, so only the size group activated by the
                    // selected model counts; if two were active, the first one enumerated would
                    // win.
                    if (selectionList.IsActive)
                    {
                        // The selected option's position within the group becomes the row index
                        // for GetRowFromTable.
                        return selectionList.Options.IndexOf(selectionList.Options.Where(x => x.BoolValue).FirstOrDefault());
                    }
                }
            }
            // -1 makes GetRowFromTable return null and falls into the default zero term in the
            // size switches of AlterRow.
            return -1;
        }

        /// <summary>
        /// Builds the budget tables shown for the inputs: seven mass rows plus a root-sum-square
        /// row and, when standard volume is shown, two more rows with their own sum; the base
        /// receives them through InputTables.
        /// </summary>
        private void UpdateInputTable()
        {
            // dt holds the mass budget and dt2 the standard volume budget; both get their column
            // layout from CreateInputTableAndColumns.
            DataTable dt = CommonFunctions.CreateInputTableAndColumns();
            DataTable dt2 = CommonFunctions.CreateInputTableAndColumns();

            // A full recalculation; the arrays it returns are new, so converting them below
            // affects no other result.
            double[][] outputs = this.CalculateOutputs();
            double UcSquared = 0.0;
            // Indices 2, 3 and 4 of the result are the mass components, divisors and
            // sensitivities, in the order of the rows written below.
            double[] abscomps = outputs[2];
            double[] vars = outputs[4];
            double[] Dists = outputs[3];

            // Input quantities
            Input qm = this.GetInput("qm");
            // Mass rows are shown in the unit chosen for qm and labelled with that unit's
            // description.
            string unit = " " + EnumHelper.GetDescription(qm.Units);

            // Converts each component from kg/s, the unit the outputs are registered in, to qm's
            // display unit; the contribution column and the sum then use these converted values
            // too.
            for (int i = 0; i < abscomps.Length; i++)
            {
                abscomps[i] = new UTMassPerTime().Convert(abscomps[i], MassPerTimeUnits.KgPers, (MassPerTimeUnits)qm.Units);
            }

            DataRow row;

            // Each row holds the symbol, description, expanded value, distribution, divisor,
            // standard value (expanded / divisor), sensitivity and contribution (standard value ×
            // sensitivity).
            row = dt.NewRow();
            row[0] = "U(acc)";
            row[1] = "Mass flow accuracy";
            row[2] = abscomps[0].ToString() + unit;
            row[3] = "Normal";
            row[4] = Dists[0];
            row[5] = (abscomps[0] / Dists[0]).ToString() + unit;
            row[6] = vars[0];
            row[7] = abscomps[0] / Dists[0] * vars[0];
            dt.Rows.Add(row);
            // Accumulates the squared contribution for the sum row; for example a component of 0.5
            // with divisor 2 and sensitivity 1 adds 0.25² = 0.0625.
            UcSquared += Math.Pow(abscomps[0] / Dists[0] * vars[0], 2);
            row = dt.NewRow();
            row[0] = "U(t)";
            row[1] = "Process temperature effect";
            row[2] = abscomps[1].ToString() + unit;
            row[3] = "Normal";
            row[4] = Dists[1];
            row[5] = (abscomps[1] / Dists[1]).ToString() + unit;
            row[6] = vars[1];
            row[7] = abscomps[1] / Dists[1] * vars[1];
            dt.Rows.Add(row);
            UcSquared += Math.Pow(abscomps[1] / Dists[1] * vars[1], 2);
            row = dt.NewRow();
            row[0] = "U(cal)";
            row[1] = "Meter calibration reference uncertainty";
            row[2] = abscomps[2].ToString() + unit;
            row[3] = "Normal";
            row[4] = Dists[2];
            row[5] = (abscomps[2] / Dists[2]).ToString() + unit;
            row[6] = vars[2];
            row[7] = abscomps[2] / Dists[2] * vars[2];
            dt.Rows.Add(row);
            UcSquared += Math.Pow(abscomps[2] / Dists[2] * vars[2], 2);
            row = dt.NewRow();
            row[0] = "U(calerr)";
            row[1] = "Uncorrected calibration errors";
            row[2] = abscomps[3].ToString() + unit;
            // Rectangular rows use the √3 divisor set in qmDist.
            row[3] = "Rectangular";
            row[4] = Dists[3];
            row[5] = (abscomps[3] / Dists[3]).ToString() + unit;
            row[6] = vars[3];
            row[7] = abscomps[3] / Dists[3] * vars[3];
            dt.Rows.Add(row);
            UcSquared += Math.Pow(abscomps[3] / Dists[3] * vars[3], 2);
            row = dt.NewRow();
            row[0] = "U(drift)";
            row[1] = "Drift";
            row[2] = abscomps[4].ToString() + unit;
            row[3] = "Normal";
            row[4] = Dists[4];
            row[5] = (abscomps[4] / Dists[4]).ToString() + unit;
            row[6] = vars[4];
            row[7] = abscomps[4] / Dists[4] * vars[4];
            dt.Rows.Add(row);
            UcSquared += Math.Pow(abscomps[4] / Dists[4] * vars[4], 2);
            row = dt.NewRow();
            row[0] = "U(inst)";
            row[1] = "Installation effects";
            row[2] = abscomps[5].ToString() + unit;
            row[3] = "Normal";
            row[4] = Dists[5];
            row[5] = (abscomps[5] / Dists[5]).ToString() + unit;
            row[6] = vars[5];
            row[7] = abscomps[5] / Dists[5] * vars[5];
            dt.Rows.Add(row);
            UcSquared += Math.Pow(abscomps[5] / Dists[5] * vars[5], 2);
            row = dt.NewRow();
            row[0] = "U(comp)";
            row[1] = "Computation";
            row[2] = abscomps[6].ToString() + unit;
            row[3] = "Rectangular";
            row[4] = Dists[6];
            row[5] = (abscomps[6] / Dists[6]).ToString() + unit;
            row[6] = vars[6];
            row[7] = abscomps[6] / Dists[6] * vars[6];
            dt.Rows.Add(row);
            UcSquared += Math.Pow(abscomps[6] / Dists[6] * vars[6], 2);
            // An empty row separates the components from the sum row.
            row = dt.NewRow();
            dt.Rows.Add(row);
            row = dt.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // Square root of the summed squares, in qm's display unit.
            row[7] = Math.Sqrt(UcSquared);
            dt.Rows.Add(row);

            // The second table exists only when the Yes option of ShowStdVol is selected;
            // otherwise InputTables holds the mass table alone.
            if (this.GetOptionGroup("ShowStdVol").GetOption("Yes").BoolValue)
            {
                // Reset so that the standard volume sum does not include the mass contributions.
                UcSquared = 0.0;
                double[] abscompsStd = outputs[5];
                double[] varsStd = outputs[7];
                double[] DistsStd = outputs[6];

                row = dt2.NewRow();
                row[0] = "qm";
                row[1] = "Mass flow rate";
                // Only the displayed values use qm's unit; the contribution and the sum keep the
                // unconverted value, because the sensitivity 1/pb was computed from the same
                // values as qs and must add to the density row in the same unit.
                double qmUncDisplay = new UTMassPerTime().Convert(abscompsStd[0], MassPerTimeUnits.KgPers, (MassPerTimeUnits)qm.Units);
                row[2] = qmUncDisplay.ToString() + unit;
                row[3] = "Normal";
                row[4] = DistsStd[0];
                row[5] = (qmUncDisplay / DistsStd[0]).ToString() + unit;
                row[6] = varsStd[0];
                // For example an expanded mass uncertainty of 0.002 kg/s with k = 2 and pb = 800
                // gives 0.002 / 2 / 800 = 1.25e-6.
                row[7] = abscompsStd[0] / DistsStd[0] * varsStd[0];
                dt2.Rows.Add(row);
                UcSquared += Math.Pow(abscompsStd[0] / DistsStd[0] * varsStd[0], 2);

                // The density rows are labelled kg/m3 whatever unit pb was entered in.
                unit = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);
                row = dt2.NewRow();
                row[0] = "ρb";
                row[1] = "Standard density";
                row[2] = abscompsStd[1].ToString() + unit;
                row[3] = "Normal";
                row[4] = DistsStd[1];
                row[5] = (abscompsStd[1] / DistsStd[1]).ToString() + unit;
                row[6] = varsStd[1];
                // For example U_ps 0.6 with divisor 2 and sensitivity 1.3889 / 640000 ≈ 2.17e-6
                // gives 0.3 × 2.17e-6 ≈ 6.5e-7.
                row[7] = abscompsStd[1] / DistsStd[1] * varsStd[1];
                dt2.Rows.Add(row);
                UcSquared += Math.Pow(abscompsStd[1] / DistsStd[1] * varsStd[1], 2);
                row = dt2.NewRow();
                dt2.Rows.Add(row);
                row = dt2.NewRow();
                row[6] = "√Σ(ci·ui)²";
                row[7] = Math.Sqrt(UcSquared);
                dt2.Rows.Add(row);

                // Replaces the whole list on each call, so a table from an earlier ShowStdVol
                // choice does not remain.
                this.InputTables = new List<Mitevik.Pelrevo.Calculation.UncertaintyTable>()
                {
                    new Mitevik.Pelrevo.Calculation.UncertaintyTable()
                    {
                        Name = "Mass flow rate",
                        Table = dt
                    },
                    new Mitevik.Pelrevo.Calculation.UncertaintyTable()
                    {
                        Name = "Standard volume flow rate",
                        Table = dt2
                    }
                };
            }
            else
            {
                this.InputTables = new List<Mitevik.Pelrevo.Calculation.UncertaintyTable>()
                {
                    new Mitevik.Pelrevo.Calculation.UncertaintyTable()
                    {
                        Name = "Mass flow rate",
                        Table = dt
                    }
                };
            }
        }

        /// <summary>
        /// Builds the results table, one mass row and optionally one standard volume row, by
        /// reading the registered outputs; each output read runs CalculateOutputs again.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable dtOutput = CommonFunctions.CreateOutputTableAndColumns();
            Input qm = this.GetInput("qm");
            // Mass values are shown in qm's chosen unit, converted through each output's
            // OutputUnit indexer.
            string unit = EnumHelper.GetDescription(qm.Units);

            DataRow row = dtOutput.NewRow();
            row[0] = "qm";
            row[1] = "Mass flow rate";
            // Columns hold the symbol, description, flow, standard uncertainty, distribution,
            // coverage factor, expanded absolute and expanded relative uncertainty.
            row[2] = string.Format("{0} {1}", this.GetOutput("MassFlowRate").OutputUnit[qm.Units], unit);
            row[3] = string.Format("{0} {1}", this.GetOutput("MassStdAbsUnc").OutputUnit[qm.Units], unit);
            row[4] = "Normal";
            // The k shown is the user's coverage factor, the same value passed to Fun_Comb_Unc.
            row[5] = (double)this.kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", this.GetOutput("MassExpAbsUnc").OutputUnit[qm.Units], unit);
            // Relative uncertainty is shown in percent whatever the mass unit.
            row[7] = this.GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            dtOutput.Rows.Add(row);

            // Tested the same way as in UpdateInputTable, so both tables agree on whether standard
            // volume is shown.
            if (this.GetOptionGroup("ShowStdVol").GetOption("Yes").BoolValue)
            {
                unit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
                row = dtOutput.NewRow();
                row[0] = "qs";
                row[1] = "Standard volume flow rate";
                // Standard volume values are cast to plain doubles rather than converted to a
                // chosen unit, and labelled with the m3/s description.
                row[2] = string.Format("{0} {1}", (double)this.GetOutput("StdFlowRate").OutputUnit, unit);
                row[3] = string.Format("{0} {1}", (double)this.GetOutput("StdStdAbsUnc").OutputUnit, unit);
                row[4] = "Normal";
                row[5] = (double)this.kfactor.InputUnit;
                row[6] = string.Format("{0} {1}", (double)this.GetOutput("StdExpAbsUnc").OutputUnit, unit);
                row[7] = this.GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                dtOutput.Rows.Add(row);
            }
            // Assigning OutputTable hands the new results to the base.
            this.OutputTable = dtOutput;
        }

        /// <summary>
        /// Returns the sensitivity coefficients of qs = qm / ps: 1/ps for qm and qm/ps² for ps, the
        /// size of that derivative; ps of 0 gives infinities.
        /// </summary>
        public static double[] Sens_qs(double qm, double ps)
        {
            double q1 = 1.0 / ps;
            // The sign is positive while the derivative is negative; UpdateInputTable squares each
            // contribution before summing.
            double q2 = qm / Math.Pow(ps, 2);
            double[] sensitiveBalance = new[] { q1, q2 };
            return sensitiveBalance;
        }

        /// <summary>
        /// Turns the adjusted row into three absolute components of the mass uncertainty: the
        /// accuracy or low-flow term, the temperature term and the pressure term. It divides the
        /// caller's array in place, so the caller must read any raw column first and pass an array
        /// it owns.
        /// </summary>
        public static double[] Fun_Cor(double qm, double deltaT, double P, double PCal, double[] inuse)
        {
            // Divides every column by 100, the flow columns included: percent columns become
            // fractions, and flows in kg/h become kg/h ÷ 100, which the division by 36 below
            // completes to kg/s.
            for (int i = 0; i <= inuse.Length - 1; i++)
            {
                inuse[i] = inuse[i] / 100d;
            }
            // % converted to decimal
            double R3 = inuse[1] / 36d;
            // Like R3, column 4 is now in kg/s: for row 8 of M_Elite_2400S, 27200 kg/h gives R3 ≈
            // 7.556 and 1364 kg/h gives R4 ≈ 0.379.
            double R4 = inuse[4] / 36d;
            // The initial value is always replaced by one of the branches below.
            double E3qm = 1d;
            // qm is compared as a plain double against kg/s limits, so the code treats that double
            // as kg/s; above the maximum the component is NaN.
            if (qm <= R3)
            {
                // Above the switch flow the accuracy fraction applies: with qm ≈ 1.389 kg/s and R4
                // ≈ 0.379 this branch gives 0.0005 × 1.389 ≈ 0.000694.
                if (qm > R4)
                {
                    E3qm = inuse[3] * qm;
                }
                else
                {
                    // When AlterRow set column 5 to 100 × column 2 / qm, this product reduces to
                    // the zero stability converted to kg/s; a column 5 of 0 gives 0 here.
                    E3qm = inuse[5] * qm;
                }
            }
            else
            {
                // if out of range then return NaN which will cause the calculation to fail
                E3qm = double.NaN;
            }
            // Temperature term: a fraction of the maximum flow per unit temperature difference,
            // times the maximum flow and deltaT; row 8 of M_Elite_2400S with deltaT 10 gives
            // 0.000001 × 7.556 × 10 ≈ 0.0000756.
            double E6qm = inuse[6] * R3 * deltaT;
            // Pressure term: the column 7 fraction times the difference between operating and
            // calibration pressure divided by 10^5; equal pressures give 0.
            double E7qm = inuse[7] * ((P - PCal) / Math.Pow(10, 5d));
            // The order matters: CalculateOutputs takes elements 0 and 1 as the accuracy and
            // temperature components.
            double[] AbsUncompQm = new[] { E3qm, E6qm, E7qm };
            return AbsUncompQm;

        }
    }
}
