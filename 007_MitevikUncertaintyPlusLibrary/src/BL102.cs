/*
 * Computes the uncertainty budget for a mass flow rate measured by a meter whose performance comes
 * from per-model, per-size specification tables, and derives a standard volume flow with its own
 * uncertainty from it. The user picks a manufacturer, then a model, then a size, and each choice
 * activates the next option group. The chosen table row is cloned, adjusted for the current flow
 * by AlterRow, and turned into flow, temperature and pressure terms by Fun_Cor. CalculateOutputs
 * merges those terms with the calibration, drift, installation and computation terms through
 * CommonFunctions.Fun_Comb_Unc, then divides by standard density for the volume result. Every
 * output lambda and both table builders call CalculateOutputs afresh, so nothing is cached between
 * calls; the shared state is the inputs, the option selections and the tables, which are cloned
 * before any change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Library.Helpers;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	/// Each option built in InitOptionGroups is kept in a field so that InitActivations, AlterRow
	/// and GetDataTable can wire it or test its BoolValue directly instead of looking it up by key
	/// string each time.
	/// </summary>
	public class BL102 : UncertaintyCalculation
	{
		public const string CalcTitle = "Liquid Coriolis Meter";
		public const int CalcRevision = 1;
		/// <summary>
		/// Parsed by the constructor with the en-GB culture, so the string has to keep day, then
		/// month, then year order or the parse gives a different value or throws.
		/// </summary>
		public const string CalcLastModified = "24/04/2019";
		/// <summary>
		/// Kept as a field because CalculateOutputs divides by it, passes it to Fun_Comb_Unc and
		/// uses it as the divisor of the mass term in the volume budget, and UpdateOutputTable
		/// prints it; it holds the coverage factor input, which defaults to 2.
		/// </summary>
		private Input kfactor;
		/// <summary>
		/// Radio group whose selected option decides which branch of AlterRow and GetDataTable
		/// runs; the Unspecified option instead makes GetRowFromTable build the row from the
		/// transmitter inputs, with no table involved.
		/// </summary>
		private OptionGroup ManufacturerOptions;
		private Option MicroMotionOption;
		private Option EndressHauserOption;
		private Option YokogawaOption;
		private Option RheonikOption;
		private Option KrohneOption;
		/// <summary>
		/// When selected, enables the five transmitter inputs (wired in InitActivations) and
		/// bypasses both the tables and every branch of AlterRow.
		/// </summary>
		private Option UnspecifiedOption;
		/// <summary>
		/// One radio group per manufacturer, each activated by its manufacturer option; all of them
		/// share the display name "Model", so they are told apart only through these fields.
		/// </summary>
		private OptionGroup MicroMotionModels;
		private OptionGroup EndressHauserModels;
		private OptionGroup YokogawaModels;
		private OptionGroup RheonikModels;
		private OptionGroup KrohneModels;
		/// <summary>
		/// Each model option carries its specification table as attached data, which GetDataTable
		/// reads back with a cast to double[][]; AlterRow also tests these options one by one to
		/// pick its adjustment.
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
		private Option EndressHauser_Promass8384X;
		private Option EndressHauser_PromassF200;
		private Option EndressHauser_PromassF300;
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
		/// One radio group per model, each titled "Size". GetRangeIndex finds the active one by
		/// that title, and the position of the chosen option becomes the row index into the model's
		/// table, so option order and row order must stay aligned; every group here has exactly as
		/// many options as its table has rows.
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
		private OptionGroup EndressHauser_Promass8384XRanges;
		private OptionGroup EndressHauser_PromassF200Ranges;
		private OptionGroup EndressHauser_PromassF300Ranges;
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
		/// Divisor applied to the standard density uncertainty in the volume budget; unlike the
		/// mass term, it does not follow the user's coverage factor.
		/// </summary>
		private double densityKfactor = 2;

		/// <summary>
		/// Eighteen rows, one per option of the matching size group, in the same order. Columns 4
		/// and 5 are zero here because AlterRow overwrites them from the zero stability in column
		/// 2, and column 0 is never read for this model.
		/// </summary>
		private double[][] M_Elite_2400S = new double[][] {
			new double[]{0,110,0.002,0.05,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,108,0.004,0.05,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,330,0.01,0.05,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,330,0.02,0.05,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,25900,0.33,0.05,0 /*%*/,0 /*%*/,0.0001,-0.021},
			new double[]{0,54000,0.81,0.05,0 /*%*/,0 /*%*/,0.0001,-0.02},
			new double[]{0,108,0.002,0.05,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,108,0.0045,0.05,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,2180,0.027,0.05,0 /*%*/,0 /*%*/,0.0001,0},
			new double[]{0,6800,0.078,0.05,0 /*%*/,0 /*%*/,0.0001,0},
			new double[]{0,27200,0.47,0.05,0 /*%*/,0 /*%*/,0.0001,-0.003},
			new double[]{0,87100,1.3,0.05,0 /*%*/,0 /*%*/,0.0005,-0.009},
			new double[]{0,272000,4.4,0.05,0 /*%*/,0 /*%*/,0.0005,-0.009},
			new double[]{0,409000,8.3,0.05,0 /*%*/,0 /*%*/,0.0008,-0.023},
			new double[]{0,545000,19.71,0.05,0 /*%*/,0 /*%*/,0.0008,-0.016},
			new double[]{0,1470000,29.45,0.1,0 /*%*/,0 /*%*/,7.5E-05,-0.023},
			new double[]{0,2550000,63.56,0.1,0 /*%*/,0 /*%*/,7.5E-05,-0.015},
			new double[]{0,3265870,99.65,0.1,0 /*%*/,0 /*%*/,7.5E-05, -0.020}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Fifteen rows matching its size group, which lacks three of the sizes in the eighteen-row
		/// list above. Column 3 is a flat 0.1 used above the switch point that AlterRow writes into
		/// column 4; column 5 is also filled by AlterRow.
		/// </summary>
		private double[][] M_Elite_MVD = new double[][] {
			new double[]{0,108,0.002,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,108,0.004,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,330,0.01,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,330,0.02,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,108,0.002,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,108,0.004,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,2180,0.027,0.1,0 /*%*/,0 /*%*/,0.0001,0},
			new double[]{0,6800,0.164,0.1,0 /*%*/,0 /*%*/,0.0001,0},
			new double[]{0,27200,0.682,0.1,0 /*%*/,0 /*%*/,0.0001,-0.003},
			new double[]{0,87100,2.18,0.1,0 /*%*/,0 /*%*/,0.0005,-0.012},
			new double[]{0,272000,6.82,0.1,0 /*%*/,0 /*%*/,0.0005,-0.009},
			new double[]{0,545000,40.9,0.1,0 /*%*/,0 /*%*/,0.0008,-0.016},
			new double[]{0,1470000,68.2,0.1,0 /*%*/,0 /*%*/,7.5E-05,-0.023},
			new double[]{0,2550000,136,0.1,0 /*%*/,0 /*%*/,7.5E-05,-0.015},
			new double[]{0,3265870,205,0.1,0 /*%*/,0 /*%*/,7.5E-05,-0.02}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Eight rows matching its size group. Column 3 is zero because AlterRow replaces it with
		/// 0.1 plus zero stability as a percent of the current flow, so the accuracy term grows as
		/// flow falls.
		/// </summary>
		private double[][] M_Elite_Std = new double[][] {
			new double[]{0,108,0.002,0 /*%*/,0 /*%*/,0 /*%*/,0.0001875,0},
			new double[]{0,108,0.004,0 /*%*/,0 /*%*/,0 /*%*/,0.0001875,0},
			new double[]{0,2180,0.027,0 /*%*/,0 /*%*/,0 /*%*/,0.000125,0},
			new double[]{0,6800,0.163,0 /*%*/,0 /*%*/,0 /*%*/,0.000125,0},
			new double[]{0,27200,0.68,0 /*%*/,0 /*%*/,0 /*%*/,0.000125,-0.003},
			new double[]{0,87100,2.18,0 /*%*/,0 /*%*/,0 /*%*/,0.0005,-0.012},
			new double[]{0,272000,6.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0005,-0.009},
			new double[]{0,545000,40.91,0 /*%*/,0 /*%*/,0 /*%*/,0.00075,-0.015}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Nine rows matching its size group. Column 0 is a real lower flow here: AlterRow divides
		/// it by column 1 to scale the temperature coefficient it writes into column 6, which is
		/// why column 6 starts at zero.
		/// </summary>
		private double[][] M_D_MVD = new double[][] {
			new double[]{38136,76272,8.2,0.15,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{190680,190680,19.1,0.15,0 /*%*/,0 /*%*/,0 /*%*/,-0.131},
			new double[]{1090909,1636364,68.1,0.1,0 /*%*/,0 /*%*/,0 /*%*/,-0.073},
			new double[]{10896,21792,8.2,0.15,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{38136,76272,32.7,0.15,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{190680,190680,109,0.15,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{4086,8172,0.82,0.15,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{10896,21792,2.18,0.15,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{19680,38136,3.81,0.15,0 /*%*/,0 /*%*/,0 /*%*/,0}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Same flows and zero stabilities as the table above, but column 3 is zero because
		/// AlterRow computes the accuracy from a 0.15 base plus the zero-stability percent.
		/// </summary>
		private double[][] M_D_Std = new double[][] {
			new double[]{38136,76272,8.2,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{190680,190680,19.1,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,-0.131},
			new double[]{1090909,1636364,68.1,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,-0.073},
			new double[]{10896,21792,8.2,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{38136,76272,32.7,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{190680,190680,109,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{4086,8172,0.82,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{10896,21792,2.18,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{19680,38136,3.81,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Three rows matching its size group; column 6 is computed by AlterRow from a per-size
		/// coefficient times column 0 over column 1.
		/// </summary>
		private double[][] M_DL_MVD = new double[][] {
			new double[]{3405,6810,0.68,0.15,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{13620,21792,2.18,0.15,0 /*%*/,0 /*%*/,0 /*%*/,-0.073},
			new double[]{68100,95340,9.5,0.15,0 /*%*/,0 /*%*/,0 /*%*/,-0.131}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Column 3 and column 6 carry values here, yet AlterRow replaces both for this model, so
		/// those two entries never reach Fun_Cor.
		/// </summary>
		private double[][] M_DL_Std = new double[][] {
			new double[]{3405,6810,0.68,0.15136,0 /*%*/,0 /*%*/,0.0005,0},
			new double[]{13620,21792,2.18,0.15436,0 /*%*/,0 /*%*/,0.00125,-0.073},
			new double[]{68100,95340,9.5,0.169,0 /*%*/,0 /*%*/,0.00285714285714286,-0.131}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Five rows matching its size group; the companion table below has only four because its
		/// size list stops one size earlier.
		/// </summary>
		private double[][] M_F_MVD = new double[][] {
			new double[]{0,2720,0.1765,0.1,0 /*%*/,0 /*%*/,0.00175,-0.015},
			new double[]{0,8160,0.544,0.1,0 /*%*/,0 /*%*/,0.00175,-0.015},
			new double[]{0,32650,2.177,0.1,0 /*%*/,0 /*%*/,0.00175,-0.015},
			new double[]{0,87100,6.965,0.1,0 /*%*/,0 /*%*/,0.00175,-0.015},
			new double[]{0,272000,21.76,0.1,0 /*%*/,0 /*%*/,0.004,-0.015}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Column 3 is zero; AlterRow writes 0.2 plus the zero-stability percent of the current
		/// flow into it.
		/// </summary>
		private double[][] M_F_Std = new double[][] {
			new double[]{0,2720,0.1765,0 /*%*/,0 /*%*/,0 /*%*/,0.00175,-0.015},
			new double[]{0,8160,0.544,0 /*%*/,0 /*%*/,0 /*%*/,0.00175,-0.015},
			new double[]{0,32650,2.177,0 /*%*/,0 /*%*/,0 /*%*/,0.00175,-0.015},
			new double[]{0,87100,6.965,0 /*%*/,0 /*%*/,0 /*%*/,0.00175,-0.015}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe

		/// <summary>
		/// Column 6 is zero and AlterRow leaves it so, giving no temperature term for this model;
		/// columns 4 and 5 are set by AlterRow with a switch point of zero stability over 0.005.
		/// </summary>
		private double[][] M_R_MVD = new double[][] {
			new double[]{0,2720,0.27,0.5,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{0,8160,0.82,0.5,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{0,32650,3.27,0.5,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{0,87100,8.71,0.5,0 /*%*/,0 /*%*/,0 /*%*/,0}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// AlterRow sets column 3 to 0.5 plus the zero-stability percent; all temperature and
		/// pressure coefficients are zero, so only the flow term comes from this row.
		/// </summary>
		private double[][] M_R_Std = new double[][] {
			new double[]{0,2720,0.27,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{0,8160,0.82,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{0,32650,3.27,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{0,87100,8.71,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Five rows with columns 0 and 1 equal; column 1 is the limit that both CalculateOutputs
		/// and Fun_Cor check the flow against.
		/// </summary>
		private double[][] M_T_Ser = new double[][] {
			new double[]{680,680,0.11,0.15,0 /*%*/,0 /*%*/,0.002,0},
			new double[]{3800,3800,0.61,0.15,0 /*%*/,0 /*%*/,0.002,0},
			new double[]{14000,14000,2.24,0.15,0 /*%*/,0 /*%*/,0.002,0},
			new double[]{30000,30000,4.8,0.15,0 /*%*/,0 /*%*/,0.002,0},
			new double[]{87000,87000,13.92,0.15,0 /*%*/,0 /*%*/,0.002,0}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Column 3 is zero because AlterRow builds it from a model-specific base, 0.5 for this
		/// table, plus zero stability as a percent of flow.
		/// </summary>
		private double[][] M_40E = new double[][] {
			new double[]{0,2000,0.2,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,6500,0.65,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,18000,1.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,45000,4.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,70000,7,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,-0.009}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Same values as the table above; only the base accuracy AlterRow adds, 0.35, differs.
		/// </summary>
		private double[][] M_80E = new double[][] {
			new double[]{0,2000,0.2,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,6500,0.65,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,18000,1.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,45000,4.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,70000,7,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,-0.009}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Same values again; AlterRow adds a 0.3 base for this model.
		/// </summary>
		private double[][] M_83E = new double[][] {
			new double[]{0,2000,0.2,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,6500,0.65,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,18000,1.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,45000,4.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,0},
			new double[]{0,70000,7,0 /*%*/,0 /*%*/,0 /*%*/,0.0003,-0.009}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Seven rows matching its size group; AlterRow adds a 0.1 base.
		/// </summary>
		private double[][] M_64F = new double[][] {
			new double[]{0,1800,0.1,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,6000,0.325,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,18000,0.9,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,42000,2.25,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.003},
			new double[]{0,60000,3.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.008},
			new double[]{0,180000,9,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.009},
			new double[]{0,270000,14,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.012}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Nine rows matching its size group; AlterRow adds a 0.15 base.
		/// </summary>
		private double[][] M_80F = new double[][] {
			new double[]{0,2000,0.03,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,6500,0.2,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,18000,0.54,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,45000,2.25,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.003},
			new double[]{0,70000,3.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.008},
			new double[]{0,180000,9,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.009},
			new double[]{0,350000,14,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.012},
			new double[]{0,800000,32,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.009},
			new double[]{0,2200000,88,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.009}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Same values as the table above; it is attached to a single option covering two model
		/// numbers, and AlterRow gives that option a 0.1 base.
		/// </summary>
		private double[][] M_83F = new double[][] {
			new double[]{0,2000,0.03,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,6500,0.2,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,18000,0.54,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,45000,2.25,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.003},
			new double[]{0,70000,3.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.008},
			new double[]{0,180000,9,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.009},
			new double[]{0,350000,14,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.012},
			new double[]{0,800000,32,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.009},
			new double[]{0,2200000,88,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.009}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Column 7 is positive here, so the pressure term has the opposite sign to the tables
		/// above for the same pressure difference; AlterRow adds a 0.1 base.
		/// </summary>
		private double[][] M_64M = new double[][] {
			new double[]{0,1800,0.1,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.009},
			new double[]{0,6000,0.325,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.008},
			new double[]{0,18000,0.9,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.009},
			new double[]{0,42000,2.25,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.005},
			new double[]{0,60000,3.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,180000,9,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Six rows; AlterRow adds a 0.15 base.
		/// </summary>
		private double[][] M_80M = new double[][] {
			new double[]{0,2000,0.1,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.009},
			new double[]{0,6500,0.325,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.008},
			new double[]{0,18000,0.9,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.009},
			new double[]{0,45000,2.25,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.005},
			new double[]{0,70000,3.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,180000,9,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Attached to an option covering two model numbers; AlterRow adds a 0.1 base.
		/// </summary>
		private double[][] M_83M = new double[][] {
			new double[]{0,2000,0.1,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.009},
			new double[]{0,6500,0.325,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.008},
			new double[]{0,18000,0.9,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.009},
			new double[]{0,45000,2.25,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.005},
			new double[]{0,70000,3.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,180000,9,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Five rows; AlterRow adds a 0.175 base.
		/// </summary>
		private double[][] M_80H = new double[][] {
			new double[]{0,2000,0.2,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.017},
			new double[]{0,6500,0.65,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.021},
			new double[]{0,18000,1.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.013},
			new double[]{0,45000,4.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.018},
			new double[]{0,70000,7,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.02}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Same values as the table above; AlterRow adds a smaller 0.125 base.
		/// </summary>
		private double[][] M_83H = new double[][] {
			new double[]{0,2000,0.2,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.017},
			new double[]{0,6500,0.65,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.021},
			new double[]{0,18000,1.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.013},
			new double[]{0,45000,4.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.018},
			new double[]{0,70000,7,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.02}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Ten rows matching a size group where each full-bore option follows its standard size, so
		/// values repeat in pairs: position 2 (DN15 FB) and position 3 (DN25) both read an 18000
		/// row, and positions 8 and 9 both read 180000.
		/// </summary>
		private double[][] M_80I = new double[][] {
			new double[]{0,2000,0.2,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.006},
			new double[]{0,6500,0.65,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.004},
			new double[]{0,18000,1.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.006},
			new double[]{0,18000,1.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.006},
			new double[]{0,45000,4.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,45000,4.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,70000,7,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.006},
			new double[]{0,70000,7,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.006},
			new double[]{0,180000,18,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.003},
			new double[]{0,180000,18,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.003}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Same rows and option order as the table above; AlterRow adds 0.125 instead of 0.175.
		/// </summary>
		private double[][] M_83I = new double[][] {
			new double[]{0,2000,0.2,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.006},
			new double[]{0,6500,0.65,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.004},
			new double[]{0,18000,1.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.006},
			new double[]{0,18000,1.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.006},
			new double[]{0,45000,4.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,45000,4.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,70000,7,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.006},
			new double[]{0,70000,7,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.006},
			new double[]{0,180000,18,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.003},
			new double[]{0,180000,18,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,0.003}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Five rows; AlterRow adds a 0.15 base.
		/// </summary>
		private double[][] M_80S = new double[][] {
			new double[]{0,2000,0.2,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.002},
			new double[]{0,6500,0.65,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.006},
			new double[]{0,18000,1.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.005},
			new double[]{0,45000,4.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.005},
			new double[]{0,70000,7,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.005}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Five rows; AlterRow adds a 0.1 base.
		/// </summary>
		private double[][] M_83S = new double[][] {
			new double[]{0,2000,0.2,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.002},
			new double[]{0,6500,0.65,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.006},
			new double[]{0,18000,1.8,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.005},
			new double[]{0,45000,4.5,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.005},
			new double[]{0,70000,7,0 /*%*/,0 /*%*/,0 /*%*/,0.0002,-0.005}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Two rows for the Std and PremiumCal options, differing only in column 3 (0.1 and 0.05).
		/// AlterRow keeps column 3 and derives the switch point from it.
		/// </summary>
		private double[][] M_84X = new double[][] {
			new double[]{0,4100000,137,0.1,0 /*%*/,0 /*%*/,0.0002,-0.009},
			new double[]{0,4100000,137,0.05,0 /*%*/,0 /*%*/,0.0002,-0.009}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Six rows; column 3 holds the base accuracy that AlterRow adds the zero-stability percent
		/// to, instead of a constant written in code.
		/// </summary>
		private double[][] M_F200 = new double[][] {
			new double[]{0,2000,0.18,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,6500,0.585,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,18000,1.62,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,45000,4.05,0.1,0 /*%*/,0 /*%*/,0.0002,-0.003},
			new double[]{0,70000,6.3,0.1,0 /*%*/,0 /*%*/,0.0002,-0.008},
			new double[]{0,180000,16.2,0.1,0 /*%*/,0 /*%*/,0.0002,-0.009}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Eighteen rows in Std/PremiumCal pairs matching its size group: each size appears twice,
		/// with column 3 of 0.1 then 0.05, and AlterRow adds the zero-stability percent to
		/// whichever is chosen.
		/// </summary>
		private double[][] M_F300 = new double[][] {
			new double[]{0,2000,0.03,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,2000,0.03,0.05,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,6500,0.2,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,6500,0.2,0.05,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,18000,0.54,0.1,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,18000,0.54,0.05,0 /*%*/,0 /*%*/,0.0002,0},
			new double[]{0,45000,2.25,0.1,0 /*%*/,0 /*%*/,0.0002,-0.003},
			new double[]{0,45000,2.25,0.05,0 /*%*/,0 /*%*/,0.0002,-0.003},
			new double[]{0,70000,3.5,0.1,0 /*%*/,0 /*%*/,0.0002,-0.008},
			new double[]{0,70000,3.5,0.05,0 /*%*/,0 /*%*/,0.0002,-0.008},
			new double[]{0,180000,9,0.1,0 /*%*/,0 /*%*/,0.0002,-0.009},
			new double[]{0,180000,9,0.05,0 /*%*/,0 /*%*/,0.0002,-0.009},
			new double[]{0,350000,14,0.1,0 /*%*/,0 /*%*/,0.0002,-0.007},
			new double[]{0,350000,14,0.05,0 /*%*/,0 /*%*/,0.0002,-0.007},
			new double[]{0,800000,32,0.1,0 /*%*/,0 /*%*/,0.0002,-0.009},
			new double[]{0,800000,32,0.05,0 /*%*/,0 /*%*/,0.0002,-0.009},
			new double[]{0,2200000,88,0.1,0 /*%*/,0 /*%*/,0.0002,-0.009},
			new double[]{0,2200000,88,0.05,0 /*%*/,0 /*%*/,0.0002,-0.009}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Fourteen rows matching its size group. Columns 6 and 7 are zero, so Fun_Cor yields no
		/// temperature or pressure term; columns 4 and 5 are set by AlterRow.
		/// </summary>
		private double[][] M_RHM = new double[][] {
			new double[]{36,36,0.0036,0.15,0 /*%*/,0 /*%*/,0,0},
			new double[]{300,300,0.03,0.15,0 /*%*/,0 /*%*/,0,0},
			new double[]{600,600,0.06,0.15,0 /*%*/,0 /*%*/,0,0},
			new double[]{1200,1500,0.15,0.15,0 /*%*/,0 /*%*/,0,0},
			new double[]{3000,3000,0.3,0.15,0 /*%*/,0 /*%*/,0,0},
			new double[]{4500,6000,0.6,0.2,0 /*%*/,0 /*%*/,0,0},
			new double[]{9000,12000,1.2,0.2,0 /*%*/,0 /*%*/,0,0},
			new double[]{18000,18000,1.8,0.2,0 /*%*/,0 /*%*/,0,0},
			new double[]{36000,45000,4.5,0.2,0 /*%*/,0 /*%*/,0,0},
			new double[]{75000,90000,9,0.2,0 /*%*/,0 /*%*/,0,0},
			new double[]{150000,180000,18,0.2,0 /*%*/,0 /*%*/,0,0},
			new double[]{300000,480000,48,0.2,0 /*%*/,0 /*%*/,0,0},
			new double[]{600000,720000,72,0.2,0 /*%*/,0 /*%*/,0,0},
			new double[]{1380000,1500000,150,0.2,0 /*%*/,0 /*%*/,0,0}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe

		/// <summary>
		/// Eleven rows matching its size group; AlterRow builds the flow-dependent accuracy with a
		/// 0.15 base for the first size and 0.1 otherwise. Column 6 is zero, so there is no
		/// temperature term.
		/// </summary>
		private double[][] M_RM3S = new double[][] {
			new double[]{21,40,0.003,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{45,94,0.005,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{170,300,0.0085,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00012},
			new double[]{370,600,0.019,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00246},
			new double[]{950,1500,0.048,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0035},
			new double[]{3000,5000,0.15,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00081},
			new double[]{10000,17000,0.5,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00346},
			new double[]{32000,50000,1.6,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0095},
			new double[]{100000,170000,5,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.01058},
			new double[]{250000,300000,13,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0047},
			new double[]{500000,600000,25,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0074}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Same layout and AlterRow handling as the table above, with a few different maxima and
		/// pressure coefficients.
		/// </summary>
		private double[][] M_RM3H = new double[][] {
			new double[]{21,40,0.003,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{45,100,0.005,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0},
			new double[]{170,300,0.0085,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00012},
			new double[]{370,600,0.019,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00246},
			new double[]{950,1500,0.048,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0035},
			new double[]{3000,5000,0.15,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00084},
			new double[]{10000,17000,0.5,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00336},
			new double[]{32000,50000,1.6,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00896},
			new double[]{100000,170000,5,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00808},
			new double[]{250000,300000,13,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0278},
			new double[]{500000,600000,25,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Only columns 0, 1 and 7 carry data; AlterRow derives zero stability as 0.0001 of column
		/// 1, then the accuracy and the temperature coefficient from it.
		/// </summary>
		private double[][] M_OPT1 = new double[][] {
			new double[]{6500,6500,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00012},
			new double[]{27000,27000,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00012},
			new double[]{80000,80000,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00012},
			new double[]{170000,170000,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.00012}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Eight rows in pairs matching its size group. Column 4 holds 20 or 10, which Fun_Cor
		/// turns into a switch point of 20 or 10 kg/h; AlterRow only fills column 5 for this model.
		/// </summary>
		private double[][] M_OPT2 = new double[][] {
			new double[]{220000,420000,11,0.1,20 /*%*/,0 /*%*/,0.0008,0.0002},
			new double[]{220000,420000,11,0.05,10 /*%*/,0 /*%*/,0.0008,0.0002},
			new double[]{500000,900000,25,0.1,20 /*%*/,0 /*%*/,0.0008,0.0002},
			new double[]{500000,900000,25,0.05,10 /*%*/,0 /*%*/,0.0008,0.0002},
			new double[]{1200000,2300000,60,0.1,20 /*%*/,0 /*%*/,0.0008,0.0002},
			new double[]{1200000,2300000,60,0.05,10 /*%*/,0 /*%*/,0.0008,0.0002},
			new double[]{2400000,4600000,120,0.1,20 /*%*/,0 /*%*/,0.0008,0.0002},
			new double[]{2400000,4600000,120,0.05,10 /*%*/,0 /*%*/,0.0008,0.0002}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Three rows; as with the four-row table above, AlterRow derives zero stability and the
		/// temperature coefficient from column 1, here with 0.000057 and 0.0056.
		/// </summary>
		private double[][] M_OPT3 = new double[][] {
			new double[]{20,20,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.013},
			new double[]{130,130,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.013},
			new double[]{450,450,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.013}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Column 1 is zero and is set by AlterRow to 1.5 times column 0. Column 4 is first read by
		/// AlterRow as a fraction of column 0 below which the accuracy is replaced by the
		/// zero-stability percent.
		/// </summary>
		private double[][] M_OPT6 = new double[][] {
			new double[]{600,0,0.03,0.1,0.05,0 /*%*/,0.001,0.005},
			new double[]{1200,0,0.06,0.1,0.05,0 /*%*/,0.001,0.005},
			new double[]{3800,0,0.19,0.1,0.05,0 /*%*/,0.00075,0.005},
			new double[]{19000,0,0.95,0.1,0.05,0 /*%*/,0.00075,0.005},
			new double[]{35000,0,1.8,0.1,0.05,0 /*%*/,0.00075,0.005},
			new double[]{78000,0,3.9,0.1,0.05,0 /*%*/,0.00075,0.0055},
			new double[]{175000,0,8.8,0.1,0.05,0 /*%*/,0.00075,0.0055},
			new double[]{320000,0,16,0.1,0.05,0 /*%*/,0.00075,0.008},
			new double[]{550000,0,30,0.1,0.05,0 /*%*/,0.00075,0.008},
			new double[]{1000000,0,50,0.1,0.05,0 /*%*/,0.00075,0.008}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Column 3 is 0.05 and column 4 is 0.1, swapped relative to the table above, so the
		/// low-flow cut-off sits at 0.1 of column 0.
		/// </summary>
		private double[][] M_OPT6H = new double[][] {
			new double[]{600,0,0.03,0.05,0.1,0 /*%*/,0.001,0.005},
			new double[]{1200,0,0.06,0.05,0.1,0 /*%*/,0.001,0.005},
			new double[]{3800,0,0.19,0.05,0.1,0 /*%*/,0.00075,0.005},
			new double[]{19000,0,0.95,0.05,0.1,0 /*%*/,0.00075,0.005},
			new double[]{35000,0,1.8,0.05,0.1,0 /*%*/,0.00075,0.005},
			new double[]{78000,0,3.9,0.05,0.1,0 /*%*/,0.00075,0.0055},
			new double[]{175000,0,8.8,0.05,0.1,0 /*%*/,0.00075,0.0055},
			new double[]{320000,0,16,0.05,0.1,0 /*%*/,0.00075,0.008},
			new double[]{550000,0,30,0.05,0.1,0 /*%*/,0.00075,0.008},
			new double[]{1000000,0,50,0.05,0.1,0 /*%*/,0.00075,0.008}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Seven rows with equal columns 0 and 1; AlterRow derives zero stability as 0.00004 of
		/// column 1 and sets the temperature coefficient to 0.001.
		/// </summary>
		private double[][] M_OPT7T = new double[][] {
			new double[]{1230,1230,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{3500,3500,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{14600,14600,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{44800,44800,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{120000,120000,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{234000,234000,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{560000,560000,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe
		
		/// <summary>
		/// Same rows as the table above; AlterRow uses 0.00015 and 0.004 instead, so only the code
		/// branch tells the two apart.
		/// </summary>
		private double[][] M_OPT7SHT = new double[][] {
			new double[]{1230,1230,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{3500,3500,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{14600,14600,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{44800,44800,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{120000,120000,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{234000,234000,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011},
			new double[]{560000,560000,0,0 /*%*/,0 /*%*/,0 /*%*/,0 /*%*/,0.0011}
		}; //qmin, qmax, zs, acc, te, pe, qft, qpe

		/// <summary>
		/// Sets the identification fields and parses the last-modified string, registers
		/// UpdateInputTable and UpdateOutputTable as the refresh delegates, then builds both tables
		/// once.
		/// </summary>
		public BL102()
			: base()
		{
			UncertaintyRef = "BL-102";
			Title = CalcTitle;
			Revision = CalcRevision;
			// Passing false for useUserOverride keeps the parse from depending on the machine's
			// own regional settings.
			LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

			
			// Both table builders read inputs, option groups and outputs by name, so they only
			// work once all of those have been registered.
			UpdateInputTablesMethod = UpdateInputTable;
			UpdateOutputTableMetod = UpdateOutputTable;

			// UpdateOutputTable reads outputs whose lambdas call CalculateOutputs, so each of
			// these two calls computes the full budget again.
			UpdateInputTable();
			UpdateOutputTable();
		}
		
		/// <summary>
		/// Relabels the drift input as a yearly rate and shows the calibration date while CalDate
		/// is set, matching CalculateOutputs, which then multiplies drift by the years since
		/// CalibrationDate.
		/// </summary>
		void MeterCalibration_propertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (GetOptionGroup("MeterCal").GetOption("CalDate").BoolValue)
			{
				GetInput("drift").Name = "Drift/year";
				ShowCalibrationDate = true;
			}
			else
			{
				GetInput("drift").Name = "Drift";
				ShowCalibrationDate = false;
			}
		}
		

		/// <summary>
		/// Registers every option group; some group and option keys are looked up later by string
		/// (MeterCal, CalDate, ShowStdVol, Yes, RCCS30LR), so renaming them here breaks those
		/// lookups.
		/// </summary>
		protected override void InitOptionGroups()
		{
			OptionGroup g;
			// Read by both table builders; when Yes is not selected, the volume budget rows and
			// summary row are omitted, though the volume outputs are still computed.
			g = AddOptionGroup(OptionGroupType.Radio, "ShowStdVol", "Show standard volume", false);
			g.AddOption("Yes", true, true);
			g.AddOption("No", false, true);

			g = AddOptionGroup(OptionGroupType.Boolean, "MeterCal", "Meter Calibration", true);
			// The attached handler keeps the drift label and calibration-date display in step with
			// this checkbox.
			g.AddOption("CalDate",false,true,"Include calibration date").PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MeterCalibration_propertyChanged);
			
			// Manufacturers.
			ManufacturerOptions = AddOptionGroup(OptionGroupType.Radio, "Manufacturer", true);
			// The first manufacturer option is passed true as its first flag, as are the first
			// entries of most groups below.
			MicroMotionOption = ManufacturerOptions.AddOption("Micro", true, true, "Micro Motion");
			EndressHauserOption = ManufacturerOptions.AddOption("EH", false, true, "Endress + Hauser");
			RheonikOption = ManufacturerOptions.AddOption("Rheonik", false, true);
			YokogawaOption = ManufacturerOptions.AddOption("Yokogawa", false, true);
			KrohneOption = ManufacturerOptions.AddOption("Krohne", false, true);
			// Selecting this takes GetRowFromTable's input-driven path; it has no model or size
			// group of its own.
			UnspecifiedOption = ManufacturerOptions.AddOption("Unspecified", false, true);
			
			// Micro Motion Models.
			MicroMotionModels = AddOptionGroup(OptionGroupType.Radio, "MicroMotionModels", "Model", false);
			MicroMotion_Elite2400S = MicroMotionModels.AddDataOption("Elite2400", "Elite (2400S)", false, true, M_Elite_2400S);
			MicroMotion_EliteMVD = MicroMotionModels.AddDataOption("EliteMVD", "Elite (MVD)", false, true, M_Elite_MVD);
			// This is the model in its group passed true as its first flag; its size group gives
			// that flag to the seventh option instead of the first.
			MicroMotion_EliteStandarad = MicroMotionModels.AddDataOption("EliteS", "Elite (Standard)", true, true, M_Elite_Std);
			MicroMotion_DSeriesMVD = MicroMotionModels.AddDataOption("DMVD", "D Series (MVD)", false, true, M_D_MVD);
			MicroMotion_DSeriesStandard = MicroMotionModels.AddDataOption("DS", "D Series (Standard)", false, true, M_D_Std);
			MicroMotion_DLSeriesMVD = MicroMotionModels.AddDataOption("DLMVD", "DL Series (MVD)", false, true, M_DL_MVD);
			MicroMotion_DLSeriesStandard = MicroMotionModels.AddDataOption("DLS", "DL Series (Standard)", false, true, M_DL_Std);
			MicroMotion_FSeriesMVD = MicroMotionModels.AddDataOption("FMVD", "F Series (MVD)", false, true, M_F_MVD);
			MicroMotion_FSeriesStandard = MicroMotionModels.AddDataOption("FS", "F Series (Standard)", false, true, M_F_Std);
			MicroMotion_RSeriesMVD = MicroMotionModels.AddDataOption("RMVD", "R Series (MVD)", false, true, M_R_MVD);
			MicroMotion_RSeriesStandard = MicroMotionModels.AddDataOption("RS", "R Series (Standard)", false, true, M_R_Std);
			MicroMotion_TSeries = MicroMotionModels.AddDataOption("T", "T Series", false, true, M_T_Ser);
			
			
			// E+H Models.
			EndressHauserModels = AddOptionGroup(OptionGroupType.Radio, "EndressHauserModels", "Model", false);
			EndressHauser_Promass40E = EndressHauserModels.AddDataOption("40E", "Promass 40E", true, true, M_40E);
			EndressHauser_Promass80E = EndressHauserModels.AddDataOption("80E", "Promass 80E", false, true, M_80E);
			EndressHauser_Promass83E = EndressHauserModels.AddDataOption("83E", "Promass 83E", false, true, M_83E);
			EndressHauser_Promass64F = EndressHauserModels.AddDataOption("64F", "Promass 64F", false, true, M_64F);
			EndressHauser_Promass80F = EndressHauserModels.AddDataOption("80F", "Promass 80F", false, true, M_80F);
			EndressHauser_Promass8384F = EndressHauserModels.AddDataOption("8384F", "Promass 83/84F", false, true, M_83F);
			EndressHauser_Promass64M = EndressHauserModels.AddDataOption("64M", "Promass 64M", false, true, M_64M);
			EndressHauser_Promass80M = EndressHauserModels.AddDataOption("80M", "Promass 80M", false, true, M_80M);
			EndressHauser_Promass8384M = EndressHauserModels.AddDataOption("8384M", "Promass 83/84M", false, true, M_83M);
			EndressHauser_Promass80H = EndressHauserModels.AddDataOption("80H", "Promass 80H", false, true, M_80H);
			EndressHauser_Promass83H = EndressHauserModels.AddDataOption("83H", "Promass 83H", false, true, M_83H);
			EndressHauser_Promass80I = EndressHauserModels.AddDataOption("80I", "Promass 80I", false, true, M_80I);
			EndressHauser_Promass83I = EndressHauserModels.AddDataOption("83I", "Promass 83I", false, true, M_83I);
			EndressHauser_Promass80S = EndressHauserModels.AddDataOption("80S", "Promass 80S", false, true, M_80S);
			EndressHauser_Promass83S = EndressHauserModels.AddDataOption("83S", "Promass 83S", false, true, M_83S);
			EndressHauser_Promass8384X = EndressHauserModels.AddDataOption("84X", "Promass 83/84X", false, true, M_84X);
			EndressHauser_PromassF200 = EndressHauserModels.AddDataOption("F200", "Promass F200", false, true, M_F200);
			EndressHauser_PromassF300 = EndressHauserModels.AddDataOption("F300", "Promass F300", false, true, M_F300);
			
			// Rheonik Models
			RheonikModels = AddOptionGroup(OptionGroupType.Radio, "RheonikModels", "Model", false);
			Rheonik_RHM = RheonikModels.AddDataOption("RHM", "RHM (Standard)", true, true, M_RHM);
			
			// Yokogawa Models
			YokogawaModels = AddOptionGroup(OptionGroupType.Radio, "YokogawaModels", "Model", false);
			Yokogawa_RotaMass3Steel = YokogawaModels.AddDataOption("Steel", "RotaMass 3 Steel", true, true, M_RM3S);
			Yokogawa_RotaMass3Hastelloy = YokogawaModels.AddDataOption("Haste", "RotaMass 3 Hastelloy", false, true, M_RM3H);
			
			// Krohne Models
			KrohneModels = AddOptionGroup(OptionGroupType.Radio, "KrohneModels", "Model", false);
			// Keys here are short numbers; each display name lists the model family numbers that
			// share one table.
			Krohne_Optimass1010 = KrohneModels.AddDataOption("10", "Optimass 1010/1300", true, true, M_OPT1);
			Krohne_Optimass2010 = KrohneModels.AddDataOption("20", "Optimass 2010/2300/2400", false, true, M_OPT2);
			Krohne_Optimass3010 = KrohneModels.AddDataOption("30", "Optimass 3010/3300", false, true, M_OPT3);
			Krohne_Optimass6400 = KrohneModels.AddDataOption("64", "Optimass 6400", false, true, M_OPT6);
			Krohne_Optimass6400HiAcc = KrohneModels.AddDataOption("64Hi", "Optimass 6400 Hi Acc", false, true, M_OPT6H);
			Krohne_Optimass7010Titanium = KrohneModels.AddDataOption("70Tit", "Optimass 7010/7400 Titanium", false, true, M_OPT7T);
			Krohne_Optimass7010SS = KrohneModels.AddDataOption("70SS", "Optimass 7010/7400 SS/Hast/Tant", false, true, M_OPT7SHT);
			
			// Micro Motion Ranges
			MicroMotion_Elite2400SRanges = AddOptionGroup(OptionGroupType.Radio, "Elite2400S_Ranges", "Size", false);
			MicroMotion_Elite2400SRanges.AddOption("S010M", true, true, "CMFS010M");
			MicroMotion_Elite2400SRanges.AddOption("S010HP", false, true, "CMFS010H,P");
			MicroMotion_Elite2400SRanges.AddOption("S015M", false, true, "CMFS015M");
			MicroMotion_Elite2400SRanges.AddOption("S015HP", false, true, "CMFS015H,P");
			MicroMotion_Elite2400SRanges.AddOption("S100M", false, true, "CMFS100M");
			MicroMotion_Elite2400SRanges.AddOption("S150M", false, true, "CMFS150M");
			MicroMotion_Elite2400SRanges.AddOption("010MH", false, true, "CMF010M/H");
			MicroMotion_Elite2400SRanges.AddOption("010P", false, true, "CMF010P");
			MicroMotion_Elite2400SRanges.AddOption("025", false, true, "CMF025");
			MicroMotion_Elite2400SRanges.AddOption("050", false, true, "CMF050");
			MicroMotion_Elite2400SRanges.AddOption("100", false, true, "CMF100");
			MicroMotion_Elite2400SRanges.AddOption("200", false, true, "CMF200");
			MicroMotion_Elite2400SRanges.AddOption("300", false, true, "CMF300");
			MicroMotion_Elite2400SRanges.AddOption("350", false, true, "CMF350");
			MicroMotion_Elite2400SRanges.AddOption("400", false, true, "CMF400");
			MicroMotion_Elite2400SRanges.AddOption("HC2", false, true, "CMFHC2");
			MicroMotion_Elite2400SRanges.AddOption("HC3", false, true, "CMFHC3");
			MicroMotion_Elite2400SRanges.AddOption("HC4", false, true, "CMFHC4");
			
			MicroMotion_EliteMVDRanges = AddOptionGroup(OptionGroupType.Radio, "EliteMVD_Ranges", "Size", false);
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

			// The first flag is true on the seventh option rather than on the first entry, unlike
			// most size groups.
			MicroMotion_EliteStandardRanges = AddOptionGroup(OptionGroupType.Radio, "EliteStandard_Ranges", "Size", false);
			MicroMotion_EliteStandardRanges.AddOption("010", false, true, "CMF010");
			MicroMotion_EliteStandardRanges.AddOption("010P", false, true, "CMF010P");
			MicroMotion_EliteStandardRanges.AddOption("025", false, true, "CMF025");
			MicroMotion_EliteStandardRanges.AddOption("050", false, true, "CMF050");
			MicroMotion_EliteStandardRanges.AddOption("100", false, true, "CMF100");
			MicroMotion_EliteStandardRanges.AddOption("200", false, true, "CMF200");
			MicroMotion_EliteStandardRanges.AddOption("300", true, true, "CMF300");
			MicroMotion_EliteStandardRanges.AddOption("400", false, true, "CMF400");
			
			MicroMotion_DSeriesMVDRanges = AddOptionGroup(OptionGroupType.Radio, "DSeriesMVD_Ranges", "Size", false);
			// Option positions feed AlterRow's switch on GetRangeIndex: positions 1 and 2 pick a
			// 0.004 temperature coefficient, positions 3 to 5 pick 0.01, and the rest pick 0.002.
			MicroMotion_DSeriesMVDRanges.AddOption("D150T", true, true, "D150 Tefzel");
			MicroMotion_DSeriesMVDRanges.AddOption("D300", false, true);
			MicroMotion_DSeriesMVDRanges.AddOption("D600", false, true);
			MicroMotion_DSeriesMVDRanges.AddOption("DH100", false, true);
			MicroMotion_DSeriesMVDRanges.AddOption("DH150", false, true);
			MicroMotion_DSeriesMVDRanges.AddOption("DH300", false, true);
			MicroMotion_DSeriesMVDRanges.AddOption("DT65", false, true);
			MicroMotion_DSeriesMVDRanges.AddOption("DT100", false, true);
			MicroMotion_DSeriesMVDRanges.AddOption("DT150", false, true);
			
			// Same order as the list above, and AlterRow's identical switch depends on it.
			MicroMotion_DSeriesStandardRanges = AddOptionGroup(OptionGroupType.Radio, "DSeriesStandard_Ranges", "Size", false);
			MicroMotion_DSeriesStandardRanges.AddOption("D150T", true, true, "D150 Tefzel");
			MicroMotion_DSeriesStandardRanges.AddOption("D300", false, true);
			MicroMotion_DSeriesStandardRanges.AddOption("D600", false, true);
			MicroMotion_DSeriesStandardRanges.AddOption("DH100", false, true);
			MicroMotion_DSeriesStandardRanges.AddOption("DH150", false, true);
			MicroMotion_DSeriesStandardRanges.AddOption("DH300", false, true);
			MicroMotion_DSeriesStandardRanges.AddOption("DT65", false, true);
			MicroMotion_DSeriesStandardRanges.AddOption("DT100", false, true);
			MicroMotion_DSeriesStandardRanges.AddOption("DT150", false, true);
			
			MicroMotion_DLSeriesMVDRanges = AddOptionGroup(OptionGroupType.Radio, "DLSeriesMVD_Ranges", "Size", false);
			// Positions 0, 1 and 2 give AlterRow's temperature coefficients 0.001, 0.002 and
			// 0.004.
			MicroMotion_DLSeriesMVDRanges.AddOption("DL065S", true, true);
			MicroMotion_DLSeriesMVDRanges.AddOption("DL100S", false, true);
			MicroMotion_DLSeriesMVDRanges.AddOption("DL200S", false, true);
			
			MicroMotion_DLSeriesStandardRanges = AddOptionGroup(OptionGroupType.Radio, "DLSeriesStandard_Ranges", "Size", false);
			MicroMotion_DLSeriesStandardRanges.AddOption("DL065S", true, true);
			MicroMotion_DLSeriesStandardRanges.AddOption("DL100S", false, true);
			MicroMotion_DLSeriesStandardRanges.AddOption("DL200S", false, true);
			
			MicroMotion_FSeriesMVDRanges = AddOptionGroup(OptionGroupType.Radio, "FSeriesMVD_Ranges", "Size", false);
			MicroMotion_FSeriesMVDRanges.AddOption("F025", true, true);
			MicroMotion_FSeriesMVDRanges.AddOption("F050", false, true);
			MicroMotion_FSeriesMVDRanges.AddOption("F100", false, true);
			MicroMotion_FSeriesMVDRanges.AddOption("F200", false, true);
			MicroMotion_FSeriesMVDRanges.AddOption("F300", false, true);
			
			MicroMotion_FSeriesStandardRanges = AddOptionGroup(OptionGroupType.Radio, "FSeriesStandard_Ranges", "Size", false);
			MicroMotion_FSeriesStandardRanges.AddOption("F025", true, true);
			MicroMotion_FSeriesStandardRanges.AddOption("F050", false, true);
			MicroMotion_FSeriesStandardRanges.AddOption("F100", false, true);
			MicroMotion_FSeriesStandardRanges.AddOption("F200", false, true);
			
			MicroMotion_RSeriesMVDRanges = AddOptionGroup(OptionGroupType.Radio, "RSeriesMVD_Ranges", "Size", false);
			MicroMotion_RSeriesMVDRanges.AddOption("R025SP", true, true, "R025S/R025P");
			MicroMotion_RSeriesMVDRanges.AddOption("R050S", false, true);
			MicroMotion_RSeriesMVDRanges.AddOption("R100S", false, true);
			MicroMotion_RSeriesMVDRanges.AddOption("R200S", false, true);
			
			MicroMotion_RSeriesStandardRanges = AddOptionGroup(OptionGroupType.Radio, "RSeriesStandard_Ranges", "Size", false);
			MicroMotion_RSeriesStandardRanges.AddOption("R025SP", true, true, "R025S/R025P");
			MicroMotion_RSeriesStandardRanges.AddOption("R050S", false, true);
			MicroMotion_RSeriesStandardRanges.AddOption("R100S", false, true);
			MicroMotion_RSeriesStandardRanges.AddOption("R200S", false, true);
			
			MicroMotion_TSeriesRanges = AddOptionGroup(OptionGroupType.Radio, "TSeries_Ranges", "Size", false);
			MicroMotion_TSeriesRanges.AddOption("T025", true, true);
			MicroMotion_TSeriesRanges.AddOption("T050", false, true);
			MicroMotion_TSeriesRanges.AddOption("T075", false, true);
			MicroMotion_TSeriesRanges.AddOption("T100", false, true);
			MicroMotion_TSeriesRanges.AddOption("T150", false, true);
			
			// Endress+Hauser Ranges.
			EndressHauser_Promass40ERanges = AddOptionGroup(OptionGroupType.Radio, "40E_Ranges", "Size", false);
			EndressHauser_Promass40ERanges.AddOption("DN8", true, true);
			EndressHauser_Promass40ERanges.AddOption("DN15", false, true);
			EndressHauser_Promass40ERanges.AddOption("DN25", false, true);
			EndressHauser_Promass40ERanges.AddOption("DN40", false, true);
			EndressHauser_Promass40ERanges.AddOption("DN50", false, true);

			EndressHauser_Promass80ERanges = AddOptionGroup(OptionGroupType.Radio, "80E_Ranges", "Size", false);
			EndressHauser_Promass80ERanges.AddOption("DN8", true, true);
			EndressHauser_Promass80ERanges.AddOption("DN15", false, true);
			EndressHauser_Promass80ERanges.AddOption("DN25", false, true);
			EndressHauser_Promass80ERanges.AddOption("DN40", false, true);
			EndressHauser_Promass80ERanges.AddOption("DN50", false, true);

			EndressHauser_Promass83ERanges = AddOptionGroup(OptionGroupType.Radio, "83E_Ranges", "Size", false);
			EndressHauser_Promass83ERanges.AddOption("DN8", true, true);
			EndressHauser_Promass83ERanges.AddOption("DN15", false, true);
			EndressHauser_Promass83ERanges.AddOption("DN25", false, true);
			EndressHauser_Promass83ERanges.AddOption("DN40", false, true);
			EndressHauser_Promass83ERanges.AddOption("DN50", false, true);

			EndressHauser_Promass64FRanges = AddOptionGroup(OptionGroupType.Radio, "64F_Ranges", "Size", false);
			EndressHauser_Promass64FRanges.AddOption("DN8", true, true);
			EndressHauser_Promass64FRanges.AddOption("DN15", false, true);
			EndressHauser_Promass64FRanges.AddOption("DN25", false, true);
			EndressHauser_Promass64FRanges.AddOption("DN40", false, true);
			EndressHauser_Promass64FRanges.AddOption("DN50", false, true);
			EndressHauser_Promass64FRanges.AddOption("DN80", false, true);
			EndressHauser_Promass64FRanges.AddOption("DN100", false, true);

			EndressHauser_Promass80FRanges = AddOptionGroup(OptionGroupType.Radio, "80F_Ranges", "Size", false);
			EndressHauser_Promass80FRanges.AddOption("DN8", true, true);
			EndressHauser_Promass80FRanges.AddOption("DN15", false, true);
			EndressHauser_Promass80FRanges.AddOption("DN25", false, true);
			EndressHauser_Promass80FRanges.AddOption("DN40", false, true);
			EndressHauser_Promass80FRanges.AddOption("DN50", false, true);
			EndressHauser_Promass80FRanges.AddOption("DN80", false, true);
			EndressHauser_Promass80FRanges.AddOption("DN100", false, true);
			EndressHauser_Promass80FRanges.AddOption("DN150", false, true);
			EndressHauser_Promass80FRanges.AddOption("DN250", false, true);

			EndressHauser_Promass8384FRanges = AddOptionGroup(OptionGroupType.Radio, "83/84F_Ranges", "Size", false);
			EndressHauser_Promass8384FRanges.AddOption("DN8", true, true);
			EndressHauser_Promass8384FRanges.AddOption("DN15", false, true);
			EndressHauser_Promass8384FRanges.AddOption("DN25", false, true);
			EndressHauser_Promass8384FRanges.AddOption("DN40", false, true);
			EndressHauser_Promass8384FRanges.AddOption("DN50", false, true);
			EndressHauser_Promass8384FRanges.AddOption("DN80", false, true);
			EndressHauser_Promass8384FRanges.AddOption("DN100", false, true);
			EndressHauser_Promass8384FRanges.AddOption("DN150", false, true);
			EndressHauser_Promass8384FRanges.AddOption("DN250", false, true);

			EndressHauser_Promass64MRanges = AddOptionGroup(OptionGroupType.Radio, "64M_Ranges", "Size", false);
			EndressHauser_Promass64MRanges.AddOption("DN8", true, true);
			EndressHauser_Promass64MRanges.AddOption("DN15", false, true);
			EndressHauser_Promass64MRanges.AddOption("DN25", false, true);
			EndressHauser_Promass64MRanges.AddOption("DN40", false, true);
			EndressHauser_Promass64MRanges.AddOption("DN50", false, true);
			EndressHauser_Promass64MRanges.AddOption("DN80", false, true);

			EndressHauser_Promass80MRanges = AddOptionGroup(OptionGroupType.Radio, "80M_Ranges", "Size", false);
			EndressHauser_Promass80MRanges.AddOption("DN8", true, true);
			EndressHauser_Promass80MRanges.AddOption("DN15", false, true);
			EndressHauser_Promass80MRanges.AddOption("DN25", false, true);
			EndressHauser_Promass80MRanges.AddOption("DN40", false, true);
			EndressHauser_Promass80MRanges.AddOption("DN50", false, true);
			EndressHauser_Promass80MRanges.AddOption("DN80", false, true);

			EndressHauser_Promass8384MRanges = AddOptionGroup(OptionGroupType.Radio, "83/84M_Ranges", "Size", false);
			EndressHauser_Promass8384MRanges.AddOption("DN8", true, true);
			EndressHauser_Promass8384MRanges.AddOption("DN15", false, true);
			EndressHauser_Promass8384MRanges.AddOption("DN25", false, true);
			EndressHauser_Promass8384MRanges.AddOption("DN40", false, true);
			EndressHauser_Promass8384MRanges.AddOption("DN50", false, true);
			EndressHauser_Promass8384MRanges.AddOption("DN80", false, true);

			EndressHauser_Promass80HRanges = AddOptionGroup(OptionGroupType.Radio, "80H_Ranges", "Size", false);
			EndressHauser_Promass80HRanges.AddOption("DN8", true, true);
			EndressHauser_Promass80HRanges.AddOption("DN15", false, true);
			EndressHauser_Promass80HRanges.AddOption("DN25", false, true);
			EndressHauser_Promass80HRanges.AddOption("DN40", false, true);
			EndressHauser_Promass80HRanges.AddOption("DN50", false, true);
			
			EndressHauser_Promass83HRanges = AddOptionGroup(OptionGroupType.Radio, "83H_Ranges", "Size", false);
			EndressHauser_Promass83HRanges.AddOption("DN8", true, true);
			EndressHauser_Promass83HRanges.AddOption("DN15", false, true);
			EndressHauser_Promass83HRanges.AddOption("DN25", false, true);
			EndressHauser_Promass83HRanges.AddOption("DN40", false, true);
			EndressHauser_Promass83HRanges.AddOption("DN50", false, true);

			EndressHauser_Promass80IRanges = AddOptionGroup(OptionGroupType.Radio, "80I_Ranges", "Size", false);
			EndressHauser_Promass80IRanges.AddOption("DN8", true, true);
			EndressHauser_Promass80IRanges.AddOption("DN15", false, true);
			// Full-bore options sit right after their standard size; see the matching table for
			// the repeated row values this order relies on.
			EndressHauser_Promass80IRanges.AddOption("DN15FB", false, true, "DN15 FB");
			EndressHauser_Promass80IRanges.AddOption("DN25", false, true);
			EndressHauser_Promass80IRanges.AddOption("DN25FB", false, true, "DN25 FB");
			EndressHauser_Promass80IRanges.AddOption("DN40", false, true);
			EndressHauser_Promass80IRanges.AddOption("DN40FB", false, true, "DN40 FB");
			EndressHauser_Promass80IRanges.AddOption("DN50", false, true);
			EndressHauser_Promass80IRanges.AddOption("DN50FB", false, true, "DN50 FB");
			EndressHauser_Promass80IRanges.AddOption("DN80", false, true);
			
			EndressHauser_Promass83IRanges = AddOptionGroup(OptionGroupType.Radio, "83I_Ranges", "Size", false);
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

			EndressHauser_Promass80SRanges = AddOptionGroup(OptionGroupType.Radio, "80S_Ranges", "Size", false);
			EndressHauser_Promass80SRanges.AddOption("DN8", true, true);
			EndressHauser_Promass80SRanges.AddOption("DN15", false, true);
			EndressHauser_Promass80SRanges.AddOption("DN25", false, true);
			EndressHauser_Promass80SRanges.AddOption("DN40", false, true);
			EndressHauser_Promass80SRanges.AddOption("DN50", false, true);

			EndressHauser_Promass83SRanges = AddOptionGroup(OptionGroupType.Radio, "83S_Ranges", "Size", false);
			EndressHauser_Promass83SRanges.AddOption("DN8", true, true);
			EndressHauser_Promass83SRanges.AddOption("DN15", false, true);
			EndressHauser_Promass83SRanges.AddOption("DN25", false, true);
			EndressHauser_Promass83SRanges.AddOption("DN40", false, true);
			EndressHauser_Promass83SRanges.AddOption("DN50", false, true);

			EndressHauser_Promass8384XRanges = AddOptionGroup(OptionGroupType.Radio, "8384X_Ranges", "Size", false);
			// Positions 0 and 1 select the 0.1 and 0.05 accuracy rows of the two-row table.
			EndressHauser_Promass8384XRanges.AddOption("DN350Std", true, true, "DN350 Std");
			EndressHauser_Promass8384XRanges.AddOption("DN350PremiumCal", false, true, "DN350 PremiumCal");

			EndressHauser_PromassF200Ranges = AddOptionGroup(OptionGroupType.Radio, "F200_Ranges", "Size", false);
			EndressHauser_PromassF200Ranges.AddOption("DN8", true, true);
			EndressHauser_PromassF200Ranges.AddOption("DN15", false, true);
			EndressHauser_PromassF200Ranges.AddOption("DN25", false, true);
			EndressHauser_PromassF200Ranges.AddOption("DN40", false, true);
			EndressHauser_PromassF200Ranges.AddOption("DN50", false, true);
			EndressHauser_PromassF200Ranges.AddOption("DN80", false, true);

			EndressHauser_PromassF300Ranges = AddOptionGroup(OptionGroupType.Radio, "F300_Ranges", "Size", false);
			// Std and Premium Cal alternate, so even positions read the 0.1 rows of the table and
			// odd positions the 0.05 rows.
			EndressHauser_PromassF300Ranges.AddOption("DN8Std", true, true, "DN8 Std");
			EndressHauser_PromassF300Ranges.AddOption("DN8PremiumCal", false, true, "DN8 Premium Cal");
			EndressHauser_PromassF300Ranges.AddOption("DN15Std", false, true, "DN15 Std");
			EndressHauser_PromassF300Ranges.AddOption("DN15PremiumCal", false, true, "DN15 Premium Cal");
			EndressHauser_PromassF300Ranges.AddOption("DN25Std", false, true, "DN25 Std");
			EndressHauser_PromassF300Ranges.AddOption("DN25PremiumCal", false, true, "DN25 Premium Cal");
			EndressHauser_PromassF300Ranges.AddOption("DN40Std", false, true, "DN40 Std");
			EndressHauser_PromassF300Ranges.AddOption("DN40PremiumCal", false, true, "DN40 Premium Cal");
			EndressHauser_PromassF300Ranges.AddOption("DN50Std", false, true, "DN50 Std");
			EndressHauser_PromassF300Ranges.AddOption("DN50PremiumCal", false, true, "DN50 Premium Cal");
			EndressHauser_PromassF300Ranges.AddOption("DN80Std", false, true, "DN80 Std");
			EndressHauser_PromassF300Ranges.AddOption("DN80PremiumCal", false, true, "DN80 Premium Cal");
			EndressHauser_PromassF300Ranges.AddOption("DN100Std", false, true, "DN100 Std");
			EndressHauser_PromassF300Ranges.AddOption("DN100PremiumCal", false, true, "DN100 Premium Cal");
			EndressHauser_PromassF300Ranges.AddOption("DN150Std", false, true, "DN150 Std");
			EndressHauser_PromassF300Ranges.AddOption("DN150PremiumCal", false, true, "DN150 Premium Cal");
			EndressHauser_PromassF300Ranges.AddOption("DN250Std", false, true, "DN250 Std");
			EndressHauser_PromassF300Ranges.AddOption("DN250PremiumCal", false, true, "DN250 Premium Cal");
			
			// Rheonik Ranges.
			Rheonik_RHMRanges = AddOptionGroup(OptionGroupType.Radio, "RHM_Ranges", "Size", false);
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
			
			// Yokogawa Ranges.
			Yokogawa_RotaMass3SteelRanges = AddOptionGroup(OptionGroupType.Radio, "RotaMass3Steel_Ranges", "Size", false);
			// The first option's key is also looked up by string in AlterRow to choose the 0.15
			// base accuracy.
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
			
			Yokogawa_RotaMass3HastelloyRanges = AddOptionGroup(OptionGroupType.Radio, "RotaMass3Hastelloy_Ranges", "Size", false);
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
			
			// Krohne Ranges.
			Krohne_Optimass1010Ranges = AddOptionGroup(OptionGroupType.Radio, "Optimass1010_Ranges", "Size", false);
			Krohne_Optimass1010Ranges.AddOption("S15", true, true);
			Krohne_Optimass1010Ranges.AddOption("S25", false, true);
			Krohne_Optimass1010Ranges.AddOption("S40", false, true);
			Krohne_Optimass1010Ranges.AddOption("S50", false, true);
			
			Krohne_Optimass2010Ranges = AddOptionGroup(OptionGroupType.Radio, "Optimass2010_Ranges", "Size", false);
			// Standard at even positions and Optional at odd, matching the 20 and 10 switch values
			// in column 4 of the table.
			Krohne_Optimass2010Ranges.AddOption("S100", true, true, "S100 Standard");
			Krohne_Optimass2010Ranges.AddOption("S100Optional", false, true, "S100 Optional");
			Krohne_Optimass2010Ranges.AddOption("S150", false, true, "S150 Standard");
			Krohne_Optimass2010Ranges.AddOption("S150Optional", false, true, "S150 Optional");
			Krohne_Optimass2010Ranges.AddOption("S250", false, true, "S250 Standard");
			Krohne_Optimass2010Ranges.AddOption("S250Optional", false, true, "S250 Optional");
			Krohne_Optimass2010Ranges.AddOption("S400", false, true, "S400 Standard");
			Krohne_Optimass2010Ranges.AddOption("S400Optional", false, true, "S400 Optional");

			Krohne_Optimass3010Ranges = AddOptionGroup(OptionGroupType.Radio, "Optimass3010_Ranges", "Size", false);
			Krohne_Optimass3010Ranges.AddOption("01", true, true);
			Krohne_Optimass3010Ranges.AddOption("03", false, true);
			Krohne_Optimass3010Ranges.AddOption("04", false, true);
			
			// Ten sizes, one per row of the table whose column 1 AlterRow fills from column 0.
			Krohne_Optimass6400Ranges = AddOptionGroup(OptionGroupType.Radio, "Optimass6400_Ranges", "Size", false);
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
			
			Krohne_Optimass6400HiAccRanges = AddOptionGroup(OptionGroupType.Radio, "Optimass6400HiAcc_Ranges", "Size", false);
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
			
			Krohne_Optimass7010TitaniumRanges = AddOptionGroup(OptionGroupType.Radio, "Optimass7010Titanium_Ranges", "Size", false);
			Krohne_Optimass7010TitaniumRanges.AddOption("08", true, true);
			Krohne_Optimass7010TitaniumRanges.AddOption("10", false, true);
			Krohne_Optimass7010TitaniumRanges.AddOption("15", false, true);
			Krohne_Optimass7010TitaniumRanges.AddOption("25", false, true);
			Krohne_Optimass7010TitaniumRanges.AddOption("40", false, true);
			Krohne_Optimass7010TitaniumRanges.AddOption("50", false, true);
			Krohne_Optimass7010TitaniumRanges.AddOption("80", false, true);
			
			Krohne_Optimass7010SSRanges = AddOptionGroup(OptionGroupType.Radio, "Optimass7010SS_Ranges", "Size", false);
			Krohne_Optimass7010SSRanges.AddOption("08", true, true);
			Krohne_Optimass7010SSRanges.AddOption("10", false, true);
			Krohne_Optimass7010SSRanges.AddOption("15", false, true);
			Krohne_Optimass7010SSRanges.AddOption("25", false, true);
			Krohne_Optimass7010SSRanges.AddOption("40", false, true);
			Krohne_Optimass7010SSRanges.AddOption("50", false, true);
			Krohne_Optimass7010SSRanges.AddOption("80", false, true);
		}

		/// <summary>
		/// Registers the inputs read by name elsewhere. CalculateOutputs reads values through the
		/// double cast of InputUnit, while AlterRow, GetRowFromTable and the intermediate's warning
		/// ask for kg/h or percent explicitly.
		/// </summary>
		protected override void InitInputs()
		{
			// Stored in a field so CalculateOutputs and the output table can use it without a
			// lookup.
			kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(),ScalarUnits.Scalar);
			AddInput("Inputs", "qm", "Mass flow rate", 5000, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
			AddInput("Inputs", "Pcal", "Calibration pressure", 1.0, true, new UTPressureU(), PressureUUnits.bar);
			// CalculateOutputs subtracts this from Temp and passes the difference to Fun_Cor as
			// the temperature change; with the defaults 30 and 20 that is 10.
			AddInput("Inputs", "deltaT", "Calibration temperature", 20.0, true, new UTTemperature(), TemperatureUnits.Celcius).Description = "The maximum operational fluid temperature variation from meter zero";
			// The five percentage inputs from here on are each multiplied by qm in
			// CalculateOutputs to form an absolute budget term.
			Input calref = AddInput("Inputs", "Inputs", "calref", "Calibration uncertainty", 0.05, true,new UTFactor(), FactorUnits.PerCent, () => "(of reading)");
			calref.Description = "The reference uncertainty in calibration of coriolis meter";
			calref.WarningSeverity = WarningSeverity.Information;
			Input calerr = AddInput("Inputs", "Inputs", "calerr", "Calibration tolerance", 0.05, true,new UTFactor(), FactorUnits.PerCent, () => "(of reading)");
			calerr.Description = "The uncertainty due to uncorrected small errors observed in calibration process";
			calerr.WarningSeverity = WarningSeverity.Information;
			// While CalDate is set, this is treated as a per-year rate and its label becomes
			// Drift/year.
			AddInput("Inputs", "Inputs", "drift", "Drift", 0.05, true,new UTFactor(), FactorUnits.PerCent, () => "(of reading)").WarningSeverity = WarningSeverity.Information;
			AddInput("Inputs", "Inputs", "inst", "Installation effects", 0.1, true, new UTFactor(), FactorUnits.PerCent, () => "(of reading)").WarningSeverity = WarningSeverity.Information;
			Input comp = AddInput("Inputs", "Inputs", "comp", "Flow computer uncertainty", 0.01, true, new UTFactor(), FactorUnits.PerCent, () => "(of reading)");
			comp.Description = "The uncertainty due to flow computer calculations/ data logging";
			comp.WarningSeverity = WarningSeverity.Information;
			// Divisor of the standard volume flow and of both sensitivities from Sens_qs; a zero
			// value makes all three infinite.
			AddInput("Inputs", "pb", "Standard density", 800, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
			// Density uncertainty entering the volume budget with divisor densityKfactor.
			AddInput("Inputs", "U_ps", "Uncertainty in standard density", 0.6, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
			AddInput("Inputs", "P", "Pressure", 50.0, true, new UTPressureU(), PressureUUnits.bar);
			// CalculateOutputs subtracts deltaT from this to get the temperature change for
			// Fun_Cor.
			AddInput("Inputs", "Temp", "Temperature", 30, false, new UTTemperature(), TemperatureUnits.Celcius);
			
			// Transmitter
			AddInput("Transmitter", "QmMax", "Maximum flow rate", 100000, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
			// The transmitter inputs fill the eight-column row in GetRowFromTable when Unspecified
			// is chosen and are activated only by that option.
			AddInput("Transmitter", "Acc", "Flow accuracy", 0.1, false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Transmitter", "Zstab", "Zero stability", 10, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
			// Read in percent into column 6, the coefficient Fun_Cor multiplies by maximum flow
			// and by the temperature change.
			AddInput("Transmitter", "TE", "Temperature effect (% Qmax)", 0.0005, false, new UTFactor(), FactorUnits.PerCent);
			// Read in percent into column 7, the coefficient Fun_Cor multiplies by the pressure
			// difference scaled down by 10^5.
			AddInput("Transmitter", "PE", "Pressure effect (% readng/bar)", -0.005, false, new UTFactor(), FactorUnits.PerCent);
		}

		/// <summary>
		/// No constants are registered; the fixed values live in the tables, in AlterRow and in
		/// densityKfactor.
		/// </summary>
		protected override void InitConstants() { }
		
		protected override void InitIntermediates()
		{
			// Shows the flow in the per-second unit from intqm and attaches a warning from
			// CoriolisHelper.MassFlowRateWarning, which receives column 1 of a freshly altered row
			// as its limit.
			AddIntermediate("Calculation Parameters", "Calculation Parameters", "qm", "Mass flow rate", intqm, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr, () =>
			{	
				// AlteredRow clones the table row on each call, so calling it here does not
				// disturb the row CalculateOutputs works on.
				double[] row = AlteredRow();
				double qmin = row[1];
				return CoriolisHelper.MassFlowRateWarning(this,qmin);
			});
		}
		
		/// <summary>
		/// Supplies the value shown by the mass flow intermediate.
		/// </summary>
		private double intqm()
		{
			// Converts kg/h to per second by dividing by 3600. For example, 5000 kg/h gives about
			// 1.389.
			return GetInput("qm").InputUnit[MassPerTimeUnits.KgPerhr] / 3600;
		}

		/// <summary>
		/// Registers the two output groups; each lambda runs CalculateOutputs in full and picks one
		/// cell, so reading all eight outputs recomputes the whole budget eight times.
		/// </summary>
		protected override void InitOutputs()
		{
			// Cells of row 0 from CalculateOutputs: 3 is the flow, 2 the standard uncertainty, 0
			// the expanded and 1 the relative expanded uncertainty.
			_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			                                                 {
																 Value = AddOutput("Outputs", "MassFlowRate", "Mass", () => CalculateOutputs()[0][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
																 AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => CalculateOutputs()[0][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
																 AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => CalculateOutputs()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
																 RelativeUncertaintyExpanded = AddOutput("Outputs", "MassExpRelUnc", "Mass", () => CalculateOutputs()[0][1], true, new UTFactor(), FactorUnits.PerCent)
			                                                 });
			

			// Row 1 holds the volume results in the same cell order; its value is the mass flow
			// divided by standard density.
			_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			                                                 {
																 Value = AddOutput("Outputs", "StdFlowRate", "Standard volume", () => CalculateOutputs()[1][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
																 AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => CalculateOutputs()[1][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
																 AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => CalculateOutputs()[1][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
																 RelativeUncertaintyExpanded = AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => CalculateOutputs()[1][1], true, new UTFactor(), FactorUnits.PerCent)
			                                                 });
		}

		/// <summary>
		/// Wires the three-level selection: each manufacturer option activates its model group, and
		/// each model option its size group. GetRangeIndex relies on this to find the size group
		/// that belongs to the chosen model.
		/// </summary>
		protected override void InitActivations()
		{
			// Micro Motion
			MicroMotionOption.Activates(MicroMotionModels);

			// Each model enables only its own size list, so switching model changes which group
			// GetRangeIndex finds active.
			MicroMotion_DLSeriesMVD.Activates(MicroMotion_DLSeriesMVDRanges);
			MicroMotion_DLSeriesStandard.Activates(MicroMotion_DLSeriesStandardRanges);
			MicroMotion_DSeriesMVD.Activates(MicroMotion_DSeriesMVDRanges);
			MicroMotion_DSeriesStandard.Activates(MicroMotion_DSeriesStandardRanges);
			MicroMotion_Elite2400S.Activates(MicroMotion_Elite2400SRanges);
			MicroMotion_EliteMVD.Activates(MicroMotion_EliteMVDRanges);
			MicroMotion_EliteStandarad.Activates(MicroMotion_EliteStandardRanges);
			MicroMotion_FSeriesMVD.Activates(MicroMotion_FSeriesMVDRanges);
			MicroMotion_FSeriesStandard.Activates(MicroMotion_FSeriesStandardRanges);
			MicroMotion_RSeriesMVD.Activates(MicroMotion_RSeriesMVDRanges);
			MicroMotion_RSeriesStandard.Activates(MicroMotion_RSeriesStandardRanges);
			MicroMotion_TSeries.Activates(MicroMotion_TSeriesRanges);
			
			// E+H
			EndressHauserOption.Activates(EndressHauserModels);

			EndressHauser_Promass40E.Activates(EndressHauser_Promass40ERanges);
			EndressHauser_Promass64F.Activates(EndressHauser_Promass64FRanges);
			EndressHauser_Promass64M.Activates(EndressHauser_Promass64MRanges);
			EndressHauser_Promass80E.Activates(EndressHauser_Promass80ERanges);
			EndressHauser_Promass80F.Activates(EndressHauser_Promass80FRanges);
			EndressHauser_Promass80H.Activates(EndressHauser_Promass80HRanges);
			EndressHauser_Promass80I.Activates(EndressHauser_Promass80IRanges);
			EndressHauser_Promass80M.Activates(EndressHauser_Promass80MRanges);
			EndressHauser_Promass80S.Activates(EndressHauser_Promass80SRanges);
			EndressHauser_Promass8384F.Activates(EndressHauser_Promass8384FRanges);
			EndressHauser_Promass8384M.Activates(EndressHauser_Promass8384MRanges);
			EndressHauser_Promass83E.Activates(EndressHauser_Promass83ERanges);
			EndressHauser_Promass83H.Activates(EndressHauser_Promass83HRanges);
			EndressHauser_Promass83I.Activates(EndressHauser_Promass83IRanges);
			EndressHauser_Promass83S.Activates(EndressHauser_Promass83SRanges);
			EndressHauser_Promass8384X.Activates(EndressHauser_Promass8384XRanges);
			EndressHauser_PromassF200.Activates(EndressHauser_PromassF200Ranges);
			EndressHauser_PromassF300.Activates(EndressHauser_PromassF300Ranges);
			
			// Rheonik
			RheonikOption.Activates(RheonikModels);
			
			Rheonik_RHM.Activates(Rheonik_RHMRanges);
			
			// Yokogawa
			YokogawaOption.Activates(YokogawaModels);
			
			Yokogawa_RotaMass3Hastelloy.Activates(Yokogawa_RotaMass3HastelloyRanges);
			Yokogawa_RotaMass3Steel.Activates(Yokogawa_RotaMass3SteelRanges);
			
			// Krohne
			KrohneOption.Activates(KrohneModels);
			
			Krohne_Optimass1010.Activates(Krohne_Optimass1010Ranges);
			Krohne_Optimass2010.Activates(Krohne_Optimass2010Ranges);
			Krohne_Optimass3010.Activates(Krohne_Optimass3010Ranges);
			Krohne_Optimass6400.Activates(Krohne_Optimass6400Ranges);
			Krohne_Optimass6400HiAcc.Activates(Krohne_Optimass6400HiAccRanges);
			Krohne_Optimass7010SS.Activates(Krohne_Optimass7010SSRanges);
			Krohne_Optimass7010Titanium.Activates(Krohne_Optimass7010TitaniumRanges);

			// Unspecified.
			UnspecifiedOption.Activates(GetInput("QmMax"));
			// With QmMax above, these give the Unspecified path its accuracy, zero stability and
			// effect coefficients; no manufacturer option activates them.
			UnspecifiedOption.Activates(GetInput("Acc"));
			UnspecifiedOption.Activates(GetInput("Zstab"));
			UnspecifiedOption.Activates(GetInput("TE"));
			UnspecifiedOption.Activates(GetInput("PE"));
		}


		/// <summary>
		/// Builds the mass budget and the volume budget and returns eight arrays: mass results,
		/// volume results, then the mass terms, divisors and sensitivities, and the volume terms,
		/// divisors and kg/h sensitivities that UpdateInputTable displays.
		/// </summary>
		private double[][] CalculateOutputs()
		{
			// Drift as entered, taken through the double cast like the other percentage inputs.
			double drift = (double)GetInput("drift").InputUnit;
			
			if (GetOptionGroup("MeterCal").GetOption("CalDate").BoolValue)
			{
				// Scales drift by elapsed years; a calibration 730.5 days before today doubles it.
				drift = (DateTime.Today - CalibrationDate).TotalDays / 365.25 * drift;
			}
			
			// A fresh copy adjusted for the current flow; Fun_Cor will divide it by 100 in place.
			double[] row = AlteredRow();
			// Read before Fun_Cor divides the row, so it stays in kg/h for the comparison below;
			// despite its name it is column 1, the table's maximum flow.
			double qmin = row[1];
			Input qminput = GetInput("qm");
			// Passes Temp minus deltaT as the temperature change plus both pressures; only the
			// flow and temperature results of Fun_Cor enter the budget below.
			double[] CorFunResult = Fun_Cor((double)qminput.InputUnit, (double)GetInput("Temp").InputUnit - (double)GetInput("deltaT").InputUnit, (double)GetInput("P").InputUnit, (double)GetInput("Pcal").InputUnit, row);
			double qm = (double)qminput.InputUnit;
			// Each percentage input times qm gives an absolute term in the same unit as qm.
			double U_cal = (double)GetInput("calref").InputUnit * qm;
			double U_caltol = (double)GetInput("calerr").InputUnit * qm;
			double U_drift = drift * qm;
			double U_inst = (double)GetInput("inst").InputUnit * qm;
			double U_comp = (double)GetInput("comp").InputUnit * qm;
			// Seven budget terms in a fixed order that UpdateInputTable's rows follow by index.
			double[] Tab_Core = {CorFunResult[0], CorFunResult[1], U_cal, U_caltol, U_drift, U_inst, U_comp};
			// Every term enters with sensitivity 1.
			double[] Tab_C = {1, 1, 1, 1, 1, 1, 1};
			// Divisor 2 for the flow, temperature and calibration reference terms and √3 for the
			// last four; UpdateInputTable labels them Normal and Rectangular to match.
			double[] Tab_COV = {2, 2, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3)};
			// Stays NaN when the flow is above the limit, and that NaN then carries into the
			// volume budget through mass_output[0].
			double[] mass_output = new double[]{double.NaN, double.NaN, double.NaN};
			
			// Compared in kg/h against the undivided column 1; with AlteredRow's zero fallback the
			// limit is 0, so any positive flow leaves the mass results NaN.
			if (qminput.InputUnit[MassPerTimeUnits.KgPerhr] <= qmin)
			{
				// The three results are read as expanded absolute, expanded relative and standard
				// absolute uncertainty, in the order the return below lays out.
				mass_output = CommonFunctions.Fun_Comb_Unc(Tab_Core, Tab_COV, Tab_C, qm, (double)kfactor.InputUnit);
			}
			
			// Standard volume flow: for example 5000 kg/h over 800 kg/m³ is 6.25 m³/h.
			double pb = qm / (double)GetInput("pb").InputUnit;
			// Converts qm from kg/s to kg/h; the result feeds only the display sensitivities.
			double qm_m3h = new UTMassPerTime().Convert(qm, MassPerTimeUnits.KgPers,MassPerTimeUnits.KgPerhr);
			// The mass term is the expanded uncertainty, so its divisor on the next line is the
			// coverage factor, which brings it back to a standard uncertainty.
			double[] Tab_core_vol = {mass_output[0], (double)GetInput("U_ps").InputUnit};
			double[] Tab_COV_vol = {(double)kfactor.InputUnit, densityKfactor};
			// The sensitivities are computed twice: the per-second set is used in the calculation,
			// and the kg/h set is used only for the display table.
			double[] Tab_SENS_vol = Sens_qs(qm, (double)GetInput("pb").InputUnit);
			double[] Tab_SENS_vol_m3h = Sens_qs(qm_m3h, (double)GetInput("pb").InputUnit);
			// Combines with the per-second sensitivities; the results follow the same cell order
			// as the mass results.
			double[] vol_output = CommonFunctions.Fun_Comb_Unc(Tab_core_vol, Tab_COV_vol, Tab_SENS_vol, pb, (double)kfactor.InputUnit);
			// Absolute expanded uncertainty, relative expanded uncertainty, absolute standard uncertainty, value
			return new double[][]{new double[]{mass_output[0], mass_output[1], mass_output[2], qm}, new double[]{vol_output[0], vol_output[1], vol_output[2], pb}, Tab_Core, Tab_COV, Tab_C, Tab_core_vol, Tab_COV_vol, Tab_SENS_vol_m3h};
		}
		
		/// <summary>
		/// Returns the selected row adjusted for the current flow, or twelve zeros when no row
		/// applies, so callers can index up to column 7 without a null check.
		/// </summary>
		private double[] AlteredRow()
		{
			// Null when no model or size is selected or the size index falls outside the table.
			double[] inuse = GetRowFromTable();
			
			double[] altered = null;
			
			if (inuse != null)
			{
				altered = AlterRow(inuse);
			}
			
			
			// AlterRow returns the array it was given, so a non-null row is never swapped for the
			// zero fallback.
			if (inuse == null || altered == null)
			{
				return new double[12];
			}
			else
			{
				return altered;
			}
		}
		
		/// <summary>
		/// Fills or overwrites model-specific columns of the cloned row, working from the current
		/// flow in kg/h, by manufacturer then model. Most branches write column 3 as a base
		/// accuracy plus zero stability (column 2) as a percent of flow; others write a switch
		/// point into column 4 and a low-flow percent into column 5. The row is changed in place
		/// and returned. Unspecified rows pass through unchanged.
		/// </summary>
		private double[] AlterRow(double[] inuse)
		{
			// A zero flow makes every percent-of-flow term below infinite.
			double flowrate = GetInput("qm").InputUnit[MassPerTimeUnits.KgPerhr];
			
			if (inuse != null)
			{
				// Only the selected manufacturer's branch runs, and within it the first selected
				// model in the else-if chain.
				if (MicroMotionOption.BoolValue)
				{
					if (MicroMotion_Elite2400S.BoolValue)
					{
						// The divisor is the zero-stability fraction of qmax used as the switch
						// point into column 4. For example, 0.33 / 0.0005 gives 660 kg/h.
						inuse[4] = inuse[2] / 0.0005;
						// This expresses zero stability as a percent of the current reading. For
						// example, 0.33 kg/h at 5000 kg/h gives 0.0066 %.
						inuse[5] = 100 * (inuse[2] / flowrate);
					} 
					else if (MicroMotion_EliteMVD.BoolValue)
					{
						// Switch point is zero stability over 0.001, so 0.002 gives 2 kg/h.
						inuse[4] = inuse[2] / 0.001;
						inuse[5] = 100 * (inuse[2] / flowrate);
					} 
					else if (MicroMotion_EliteStandarad.BoolValue)
					{
						// For a row with zero stability 6.8 at 5000 kg/h: 0.1 + 100 × 6.8 / 5000 =
						// 0.236 percent.
						inuse[3] = .1 + 100 * (inuse[2] / flowrate);
					}
					else if (MicroMotion_DSeriesMVD.BoolValue)
					{
						// Same switch-point scheme with divisor 0.0015; a zero stability of 8.2
						// gives about 5467 kg/h.
						inuse[4] = inuse[2] / 0.0015;
						inuse[5] = 100 * (inuse[2] / flowrate);
						// The size position picks the temperature coefficient; see the size list
						// order in InitOptionGroups.
						int ind = GetRangeIndex();
						double dm;
						switch (ind)
						{
							case 1:
							case 2:
								dm = 0.004;
								break;
							case 3:
							case 4:
							case 5:
								dm = 0.01;
								break;
							default:
								dm = 0.002;
								break;
						}
						// Scales the coefficient by the flow ratio: the first size gives 0.002 ×
						// 38136 / 76272 = 0.001, while position 1, whose columns 0 and 1 are
						// equal, keeps 0.004.
						inuse[6] = dm * (inuse[0] / inuse[1]);
					}
					else if (MicroMotion_DSeriesStandard.BoolValue)
					{
						// Accuracy is 0.15 plus the zero-stability percent, with no switch point
						// written.
						inuse[3] = .15 + 100 * (inuse[2] / flowrate);
						int ind = GetRangeIndex();
						double dm;
						switch (ind)
						{
								case 1:
								case 2:
									dm = 0.004;
									break;
								case 3:
								case 4:
								case 5:
									dm = 0.01;
									break;
								default:
									dm = 0.002;
									break;
						}
						inuse[6] = dm * (inuse[0] / inuse[1]);
					}
					else if (MicroMotion_DLSeriesMVD.BoolValue)
					{
						// Switch point is zero stability over 0.0015, so 0.68 gives about 453
						// kg/h.
						inuse[4] = inuse[2] / 0.0015;
						inuse[5] = 100 * (inuse[2] / flowrate);
						int ind = GetRangeIndex();
						double dm;
						// Positions 0, 1 and 2 give 0.001, 0.002 and 0.004.
						if (ind == 0)
						{
							dm = 0.001;
						}
						else if (ind == 1)
						{
							dm = 0.002;
						}
						else
						{
							dm = 0.004;
						}
						// First size: 0.001 × 3405 / 6810 = 0.0005.
						inuse[6] = dm * (inuse[0] / inuse[1]);
					} 
					else if (MicroMotion_DLSeriesStandard.BoolValue)
					{
						inuse[3] = .15 + 100 * (inuse[2] / flowrate);
						int ind = GetRangeIndex();
						double dm;
						if (ind == 0)
						{
							dm = 0.001;
						}
						else if (ind == 1)
						{
							dm = 0.002;
						}
						else
						{
							dm = 0.004;
						}
						inuse[6] = dm * (inuse[0] / inuse[1]);
					} 
					else if (MicroMotion_FSeriesMVD.BoolValue)
					{
						// Switch-point divisor 0.001; the table's own temperature coefficient is
						// kept.
						inuse[4] = inuse[2] / 0.001;
						inuse[5] = 100 * (inuse[2] / flowrate);
					}
					else if (MicroMotion_FSeriesStandard.BoolValue)
					{
						inuse[3] = .2 + 100 * (inuse[2] / flowrate);
					}
					else if (MicroMotion_RSeriesMVD.BoolValue)
					{
						// Divisor 0.005, so 0.27 gives 54 kg/h.
						inuse[4] = inuse[2] / 0.005;
						inuse[5] = 100 * (inuse[2] / flowrate);
					}
					else if (MicroMotion_RSeriesStandard.BoolValue)
					{
						inuse[3] = .5 + 100 * (inuse[2] / flowrate);
					}
					else if (MicroMotion_TSeries.BoolValue)
					{
						// Divisor 0.0015, so 0.11 gives about 73 kg/h; the table's flat 0.15
						// accuracy is used above it.
						inuse[4] = inuse[2] / 0.0015;
						inuse[5] = 100 * (inuse[2] / flowrate);
					}
				}
				else if (EndressHauserOption.BoolValue)
				{
					// Each branch in this manufacturer's chain differs only in the base accuracy
					// added to the zero-stability percent, except the last three.
					if (EndressHauser_Promass40E.BoolValue)
					{
						inuse[3] = .5 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass80E.BoolValue)
					{
						inuse[3] = .35 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass83E.BoolValue)
					{
						inuse[3] = .3 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass64F.BoolValue)
					{
						inuse[3] = .1 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass80F.BoolValue)
					{
						inuse[3] = .15 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass8384F.BoolValue || EndressHauser_Promass64M.BoolValue)
					{
						// These two models share the 0.1 base.
						inuse[3] = .1 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass80M.BoolValue)
					{
						inuse[3] = .15 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass8384M.BoolValue)
					{
						inuse[3] = .1 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass80H.BoolValue)
					{
						inuse[3] = .175 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass83H.BoolValue)
					{
						inuse[3] = .125 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass80I.BoolValue)
					{
						inuse[3] = .175 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass83I.BoolValue)
					{
						inuse[3] = .125 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass80S.BoolValue)
					{
						inuse[3] = .15 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass83S.BoolValue)
					{
						inuse[3] = .1 + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_Promass8384X.BoolValue)
					{
						// Keeps the table accuracy and sets the switch point to 100 × zero
						// stability over it: 100 × 137 / 0.1 = 137000.
						inuse[4] = 100 * (inuse[2] / inuse[3]);
						inuse[5] = 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_PromassF200.BoolValue)
					{
						// Adds the percent to the table's own column 3, so rows for the same size
						// keep their 0.1 versus 0.05 difference.
						inuse[3] = inuse[3] + 100 * (inuse[2] / flowrate);
					}
					else if (EndressHauser_PromassF300.BoolValue)
					{
						inuse[3] = inuse[3] + 100 * (inuse[2] / flowrate);
					}
				}
				else if (RheonikOption.BoolValue)
				{
					if (Rheonik_RHM.BoolValue)
					{
						// Switch point at one fifth of the maximum: the first size gives 36 / 5 =
						// 7.2 kg/h.
						inuse[4] = inuse[1] / 5;
						// The low-flow percent has a floor of 0.2: 100 × 0.0036 / 5 = 0.072
						// becomes 0.2.
						inuse[5] = Math.Max(0.2, (100 * (inuse[2] / flowrate)));
					}
				}
				else if (YokogawaOption.BoolValue)
				{
					if (Yokogawa_RotaMass3Steel.BoolValue)
					{
						// Only the first option of the size list gets the 0.15 base; it is found
						// by option key, not by index.
						if (Yokogawa_RotaMass3SteelRanges.GetOption("RCCS30LR").BoolValue)
						{
							inuse[3] = .15 + 100 * (inuse[2] / flowrate);
						}
						else
						{
							inuse[3] = .1 + 100 * (inuse[2] / flowrate);
						}
					}
					else if (Yokogawa_RotaMass3Hastelloy.BoolValue)
					{
						if (Yokogawa_RotaMass3HastelloyRanges.GetOption("RCCS30LR").BoolValue)
						{
							inuse[3] = .15 + 100 * (inuse[2] / flowrate);
						}
						else
						{
							inuse[3] = .1 + 100 * (inuse[2] / flowrate);
						}
					}
					else
					{
						inuse[3] = .1 + 100 * (inuse[2] / flowrate);
					}
				}
				else if (KrohneOption.BoolValue)
				{
					if (Krohne_Optimass1010.BoolValue)
					{
						// Zero stability from the maximum: 0.0001 × 6500 = 0.65 kg/h, giving 0.15
						// + 0.013 = 0.163 percent at 5000 kg/h.
						inuse[2] = 0.0001 * inuse[1] /*% qmax*/;
						inuse[3] = .15 + 100 * (inuse[2] / flowrate);
						// Columns 0 and 1 are equal in this table, so the coefficient is 0.001.
						inuse[6] = 0.001 * (inuse[0] / inuse[1]);
					}
					else if (Krohne_Optimass2010.BoolValue)
					{
						// Keeps the table accuracy and switch point; only the low-flow percent
						// depends on flow.
						inuse[5] = 100 * (inuse[2] / flowrate);
					}
					else if (Krohne_Optimass3010.BoolValue)
					{
						// 0.000057 × 20 = 0.00114 kg/h for the smallest size; column 6 becomes
						// 0.0056, as columns 0 and 1 are equal.
						inuse[2] = 0.000057 * inuse[1] /*% qmax*/;
						inuse[3] = .1 + 100 * (inuse[2] / flowrate);
						inuse[6] = 0.0056 * (inuse[0] / inuse[1]);
					}
					else if (Krohne_Optimass6400.BoolValue)
					{
						// The table has no maximum, so it is set to 1.5 × column 0, e.g. 600 gives
						// 900 kg/h; CalculateOutputs then reads this value as its limit.
						inuse[1] = 1.5 * inuse[0];
						// Column 4 still holds the table fraction here: below 0.05 × 600 = 30 kg/h
						// the accuracy becomes the zero-stability percent alone. Fun_Cor later
						// reads the same column as a 0.05 kg/h switch point.
						if (flowrate < (inuse[4] * inuse[0]))
						{
							inuse[3] = 100 * (inuse[2] / flowrate);
						}
						// Set for Fun_Cor's low-flow branch whatever column 3 became.
						inuse[5] = 100 * (inuse[2] / flowrate);
						// Scales the table coefficient by 600 / 900, so 0.001 becomes about
						// 0.000667.
						inuse[6] = inuse[6] * (inuse[0] / inuse[1]);
					}
					else if (Krohne_Optimass6400HiAcc.BoolValue)
					{
						// Same steps as the branch above; column 4 is 0.1 here, so the cut-off for
						// the first size is 60 kg/h.
						inuse[1] = 1.5 * inuse[0];
						if (flowrate < (inuse[4] * inuse[0]))
						{
							inuse[3] = 100 * (inuse[2] / flowrate);
						}
						inuse[5] = 100 * (inuse[2] / flowrate);
						inuse[6] = inuse[6] * (inuse[0] / inuse[1]);
					}
					else if (Krohne_Optimass7010Titanium.BoolValue)
					{
						// 0.00004 × 1230 = 0.0492 kg/h for the smallest size.
						inuse[2] = 0.000040 * inuse[1] /*% qmax*/;
						inuse[3] = .1 + 100 * (inuse[2] / flowrate);
						inuse[6] = 0.001 * (inuse[0] / inuse[1]);
					}
					else if (Krohne_Optimass7010SS.BoolValue)
					{
						// 0.00015 × 1230 = 0.1845 kg/h for the smallest size, and the coefficient
						// 0.004 is four times the one in the branch above.
						inuse[2] = 0.000150 * inuse[1] /*% qmax*/;
						inuse[3] = .1 + 100 * (inuse[2] / flowrate);
						inuse[6] = 0.004 * (inuse[0] / inuse[1]);
					}
				}
			}
			// The same array the caller passed in, now altered.
			return inuse;
		}
		
		/// <summary>
		/// Returns a fresh eight-column row, built from the transmitter inputs for Unspecified or
		/// cloned from the selected model's table at the selected size; null when there is no table
		/// or no valid index.
		/// </summary>
		private double[] GetRowFromTable()
		{
			if (UnspecifiedOption.BoolValue)
			{
				// Columns 0, 4 and 5 are zero: no lower flow and no switch point, so Fun_Cor uses
				// the accuracy term for any positive flow.
				double[] dat = new double[8];
				dat[0] = 0;
				dat[1] = GetInput("QmMax").InputUnit[MassPerTimeUnits.KgPerhr];
				dat[2] = GetInput("Zstab").InputUnit[MassPerTimeUnits.KgPerhr];
				dat[3] = GetInput("Acc").InputUnit[FactorUnits.PerCent];
				dat[4] = 0;
				dat[5] = 0;
				dat[6] = GetInput("TE").InputUnit[FactorUnits.PerCent];
				dat[7] = GetInput("PE").InputUnit[FactorUnits.PerCent];
				return dat;
			}
			else
			{
				double[][] data = GetDataTable();
				
				if (data != null)
				{
					int i = GetRangeIndex();
					// GetRangeIndex returns -1 when no size group is active; that, and any index
					// past the table's end, falls through to null.
					if (i >= 0 && i < data.Length)
					{
						// Cloned because AlterRow and Fun_Cor both write into the row, and the
						// table must keep its values for later calls.
						return (double[])data[i].Clone();
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Maps the selected manufacturer to its model group and returns the table attached to the
		/// first selected model, or null for Unspecified or when no model is selected.
		/// </summary>
		private double[][] GetDataTable()
		{
			Option applicableOption;

			if (MicroMotionOption.BoolValue)
			{
				// FirstOrDefault gives null when no model is selected, which makes this method
				// return null.
				applicableOption = (Option)MicroMotionModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else if (EndressHauserOption.BoolValue)
			{
				applicableOption = (Option)EndressHauserModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else if (RheonikOption.BoolValue)
			{
				applicableOption = (Option)RheonikModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else if (YokogawaOption.BoolValue)
			{
				applicableOption = (Option)YokogawaModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else if (KrohneOption.BoolValue)
			{
				applicableOption = (Option)KrohneModels.Options.Where(x => x.BoolValue).FirstOrDefault();
			}
			else
			{
				applicableOption = null;
			}
			
			if (applicableOption != null)
			{
				// The cast matches how InitOptionGroups attaches a double[][] table to every model
				// option.
				return (double[][])applicableOption.AttachedData;
			}
			return null;
		}
		
		/// <summary>
		/// Position of the selected option in the first active size group, or -1 when none is
		/// active.
		/// </summary>
		private int GetRangeIndex()
		{
			// Matches on the Name "Size" that every range group was given, not on the group keys.
			List<IOptionGroup> rangeOptionGroups = OptionGroups.Where(x => x.Name == "Size").ToList();
			if (rangeOptionGroups != null)
			{
				foreach (IOptionGroup iog in rangeOptionGroups)
				{
					OptionGroup rangeOptionGroup = (OptionGroup)iog;
					if (rangeOptionGroup.IsActive)
					{
						// Only the first active group is examined, so the activation chain decides
						// which model's sizes are read.
						return rangeOptionGroup.Options.IndexOf(rangeOptionGroup.Options.Where(x => x.BoolValue).FirstOrDefault());
					}
				}
			}
			return -1;
		}
		
		
		/// <summary>
		/// Rebuilds the budget tables shown to the user from a fresh CalculateOutputs: seven mass
		/// rows with contribution term / divisor × sensitivity, a blank row and the
		/// root-sum-square, then, if requested, the two volume rows. The total is recomputed here
		/// from the rows rather than taken from Fun_Comb_Unc.
		/// </summary>
		private void UpdateInputTable()
		{
			DataTable massflowrate_table = CommonFunctions.CreateInputTableAndColumns();
			DataTable stdvolumeflowrate_table = CommonFunctions.CreateInputTableAndColumns();
			double[][] values = CalculateOutputs();
			double Uc = 0;
			// The mass terms, converted below in place to the qm input's display unit.
			double[] uis = values[2];
			// Despite the name, values[3] holds the divisors, 2 or √3.
			double[] cis = values[3];
			// And values[4] holds the sensitivities, all 1; so column 4 shows the divisor and
			// column 6 the sensitivity.
			double[] divs = values[4];
			Input tempinput = GetInput("qm");
			// Unit text from the qm input's chosen unit, appended to every mass cell.
			string unit = " " + EnumHelper.GetDescription(tempinput.Units);
			
			for (int i = 0; i < uis.Length; i++)
			{
				// The terms are held in kg/s; this shows them in whichever unit the user chose for
				// qm.
				uis[i] = new UTMassPerTime().Convert(uis[i], MassPerTimeUnits.KgPers, (MassPerTimeUnits)tempinput.Units);
			}
			
			DataRow tempRow = massflowrate_table.NewRow();
			tempRow[0] = "U(acc)";
			tempRow[1] = "Mass flow accuracy";
			tempRow[2] = uis[0] + unit;
			tempRow[3] = "Normal";
			tempRow[4] = cis[0];
			// Column 5 is the standard uncertainty, term over divisor; column 7 is the
			// contribution after applying the sensitivity.
			tempRow[5] = uis[0] / cis[0] + unit;
			tempRow[6] = divs[0];
			tempRow[7] = uis[0] / cis[0] * divs[0] + unit;
			massflowrate_table.Rows.Add(tempRow);
			// Squares accumulate for the combined standard uncertainty; a NaN term makes the total
			// NaN.
			Uc += Math.Pow(uis[0] / cis[0] * divs[0], 2);
			
			tempRow = massflowrate_table.NewRow();
			tempRow[0] = "U(t)";
			tempRow[1] = "Process temperature effect";
			tempRow[2] = uis[1] + unit;
			tempRow[3] = "Normal";
			tempRow[4] = cis[1];
			tempRow[5] = uis[1] / cis[1] + unit;
			tempRow[6] = divs[1];
			tempRow[7] = uis[1] / cis[1] * divs[1] + unit;
			massflowrate_table.Rows.Add(tempRow);
			Uc += Math.Pow(uis[1] / cis[1] * divs[1], 2);

			tempRow = massflowrate_table.NewRow();
			tempRow[0] = "U(cal)";
			tempRow[1] = "Meter calibration reference uncertainty";
			tempRow[2] = uis[2] + unit;
			tempRow[3] = "Normal";
			tempRow[4] = cis[2];
			tempRow[5] = uis[2] / cis[2] + unit;
			tempRow[6] = divs[2];
			tempRow[7] = uis[2] / cis[2] * divs[2] + unit;
			massflowrate_table.Rows.Add(tempRow);
			Uc += Math.Pow(uis[2] / cis[2] * divs[2], 2);

			tempRow = massflowrate_table.NewRow();
			tempRow[0] = "U(caltol)";
			tempRow[1] = "Calibration tolerance";
			tempRow[2] = uis[3] + unit;
			tempRow[3] = "Rectangular";
			tempRow[4] = cis[3];
			tempRow[5] = uis[3] / cis[3] + unit;
			tempRow[6] = divs[3];
			tempRow[7] = uis[3] / cis[3] * divs[3] + unit;
			massflowrate_table.Rows.Add(tempRow);
			Uc += Math.Pow(uis[3] / cis[3] * divs[3], 2);

			tempRow = massflowrate_table.NewRow();
			tempRow[0] = "U(drift)";
			tempRow[1] = "Drift";
			tempRow[2] = uis[4] + unit;
			tempRow[3] = "Rectangular";
			tempRow[4] = cis[4];
			tempRow[5] = uis[4] / cis[4] + unit;
			tempRow[6] = divs[4];
			tempRow[7] = uis[4] / cis[4] * divs[4] + unit;
			massflowrate_table.Rows.Add(tempRow);
			Uc += Math.Pow(uis[4] / cis[4] * divs[4], 2);

			tempRow = massflowrate_table.NewRow();
			tempRow[0] = "U(inst)";
			tempRow[1] = "Installation effects";
			tempRow[2] = uis[5] + unit;
			tempRow[3] = "Rectangular";
			tempRow[4] = cis[5];
			tempRow[5] = uis[5] / cis[5] + unit;
			tempRow[6] = divs[5];
			tempRow[7] = uis[5] / cis[5] * divs[5] + unit;
			massflowrate_table.Rows.Add(tempRow);
			Uc += Math.Pow(uis[5] / cis[5] * divs[5], 2);

			tempRow = massflowrate_table.NewRow();
			tempRow[0] = "U(comp)";
			tempRow[1] = "Computation";
			tempRow[2] = uis[6] + unit;
			tempRow[3] = "Rectangular";
			tempRow[4] = cis[6];
			tempRow[5] = uis[6] / cis[6] + unit;
			tempRow[6] = divs[6];
			tempRow[7] = uis[6] / cis[6] * divs[6] + unit;
			massflowrate_table.Rows.Add(tempRow);
			Uc += Math.Pow(uis[6] / cis[6] * divs[6], 2);

			// Blank separator row before the total.
			tempRow = massflowrate_table.NewRow();
			massflowrate_table.Rows.Add(tempRow);
			
			tempRow = massflowrate_table.NewRow();
			tempRow[6] = "√Σ(ci·ui)²";
			// Square root of the summed squares, e.g. contributions 3 and 4 give 5.
			tempRow[7] = Math.Sqrt(Uc) + unit;
			massflowrate_table.Rows.Add(tempRow);
			
			// values[5] holds the volume budget terms, values[6] the divisors, and values[7] the
			// sensitivities in kg/h. The local names here are swapped relative to that.
			if (GetOptionGroup("ShowStdVol").GetOption("Yes").BoolValue)
			{
				Uc = 0;
				double[] Sens_std_vol = values[5];
				double[] Tab_COV_vol = values[6];
				double[] Tab_Core_vol = values[7];
				string volUnit = " " + EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);
				// Only the first entry (the mass flow's expanded uncertainty, kg/s) is converted, to
				// kg/h as the sensitivities are, and labelled so. The density term keeps its own units.
				Sens_std_vol[0] = new UTMassPerTime().Convert(Sens_std_vol[0], MassPerTimeUnits.KgPers, MassPerTimeUnits.KgPerhr);
				unit = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
				
				tempRow = stdvolumeflowrate_table.NewRow();
				tempRow[0] = "qm";
				tempRow[1] = "Mass flow rate";
				tempRow[2] = Sens_std_vol[0] + unit;
				tempRow[3] = "Normal";
				tempRow[4] = Tab_COV_vol[0];
				// Mass row: expanded uncertainty over k times 1/ps; with 10 kg/h, k of 2 and a
				// density of 800 that is 5 × 0.00125 = 0.00625 m³/h.
				tempRow[5] = Sens_std_vol[0] / Tab_COV_vol[0] + unit;
				tempRow[6] = Tab_Core_vol[0];
				tempRow[7] = Sens_std_vol[0] / Tab_COV_vol[0] * Tab_Core_vol[0] + volUnit;
				stdvolumeflowrate_table.Rows.Add(tempRow);
				Uc += Math.Pow(Sens_std_vol[0] / Tab_COV_vol[0] * Tab_Core_vol[0], 2);

				// Density row: U_ps over densityKfactor times qm/ps²; at 5000 kg/h and 800 that is
				// 0.6 / 2 × 0.0078125 = 0.00234375.
				unit = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);
				tempRow = stdvolumeflowrate_table.NewRow();
				tempRow[0] = "ρb";
				tempRow[1] = "Standard density";
				tempRow[2] = Sens_std_vol[1] + unit;
				tempRow[3] = "Normal";
				tempRow[4] = Tab_COV_vol[1];
				tempRow[5] = Sens_std_vol[1] / Tab_COV_vol[1] + unit;
				tempRow[6] = Tab_Core_vol[1];
				tempRow[7] = Sens_std_vol[1] / Tab_COV_vol[1] * Tab_Core_vol[1] + volUnit;
				stdvolumeflowrate_table.Rows.Add(tempRow);

				Uc += Math.Pow(Sens_std_vol[1] / Tab_COV_vol[1] * Tab_Core_vol[1], 2);

				tempRow = stdvolumeflowrate_table.NewRow();
				stdvolumeflowrate_table.Rows.Add(tempRow);
				
				tempRow = stdvolumeflowrate_table.NewRow();
				tempRow[6] = "√Σ(ci·ui)²";
				tempRow[7] = Math.Sqrt(Uc) + volUnit;
				stdvolumeflowrate_table.Rows.Add(tempRow);

				// Both tables are shown when standard volume is requested.
				InputTables = new List<UncertaintyTable>
					                     {
						                     new UncertaintyTable {Name = "Mass flow rate", Table = massflowrate_table},
											 new UncertaintyTable {Name = "Standard volume flow rate", Table = stdvolumeflowrate_table}
					                     };
			}
			else
			{
			// Otherwise only the mass table is kept.
			InputTables = new List<UncertaintyTable>
					                     {
						                     new UncertaintyTable {Name = "Mass flow rate", Table = massflowrate_table}
					                     };
			}
		}

		/// <summary>
		/// Builds the summary table from the registered outputs, each read through its lambda and
		/// so through another CalculateOutputs call, and shown in kg/h, m³/h or percent.
		/// </summary>
		private void UpdateOutputTable()
		{
			DataTable table = CommonFunctions.CreateOutputTableAndColumns();
			string unit = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
			
			DataRow tempRow = table.NewRow();
			tempRow[0] = "qm";
			tempRow[1] = "Mass flow rate";
			// The mass outputs are registered in kg/s, so indexing with kg/h converts them for
			// display.
			tempRow[2] = GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.KgPerhr] + " " + unit;
			tempRow[3] = GetOutput("MassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr] + " " + unit;
			tempRow[4] = "Normal";
			// Column 5 shows the coverage factor, which is the same for both rows.
			tempRow[5] = (double)kfactor.InputUnit;
			tempRow[6] = GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr] + " " + unit;
			tempRow[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
			table.Rows.Add(tempRow);

			// Same ShowStdVol switch as UpdateInputTable uses.
			if (GetOptionGroup("ShowStdVol").GetOption("Yes").BoolValue)
			{
				unit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);
				tempRow = table.NewRow();
				tempRow[0] = "qs";
				tempRow[1] = "Standard volume flow rate";
				tempRow[2] = GetOutput("StdFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr] + " " + unit;
				tempRow[3] = GetOutput("StdStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr] + " " + unit;
				tempRow[4] = "Normal";
				tempRow[5] = (double)kfactor.InputUnit;
				tempRow[6] = GetOutput("StdExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr] + " " + unit;
				tempRow[7] = GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
				table.Rows.Add(tempRow);
			}
			OutputTable = table;
		}
		
		/// <summary>
		/// Turns a model row into three absolute terms for flow qm: flow accuracy, temperature and
		/// pressure. The whole row is divided by 100 first, so table percentages become fractions
		/// and kg/h flows become per-second values after a further /36. For a row with maximum
		/// 272000, zero stability 6.8 and temperature coefficient 0.0005 at 5000 kg/h: accuracy
		/// 0.00236 × 1.389 ≈ 0.00328, and temperature 0.000005 × 75.56 × 10 ≈ 0.00378.
		/// </summary>
		public static double[] Fun_Cor(double qm, double deltaT, double P, double PCal, double[] inuse)
		{
			// percentages.
			for (int i = 0; i < inuse.Length; i++)
			{
				// The row is changed in place; CalculateOutputs reads column 1 before calling
				// here, and the row is a clone, so the tables keep their values.
				inuse[i] /= 100;
			}
			// After the division by 100, the further division by 36 gives a net factor of 1/3600.
			// A table value in kg/h then ends up in the same per-second unit as intqm. For example,
			// 108 becomes 1.08 and then 0.03.
			double qmax = inuse[1] / 36;
			// Column 4 is the flow below which the zero-stability term is used in place of the
			// accuracy term. AlterRow builds it as zero stability divided by a fraction, so for
			// Elite 2400S, 0.002 / 0.0005 gives 4 kg/h.
			double qmstab = inuse[4] / 36;
			
			double U_flow = 1; // Assume not over qmax.
			// Above the maximum the accuracy term is NaN: a row maximum of 110 kg/h becomes about
			// 0.0306 per second, well under the 1.389 of 5000 kg/h.
			if (qm <= qmax)
			{
				// Strictly above the switch point the column 3 percent of reading is used; at or
				// below it, column 5. A zero switch point sends only a flow of 0 to column 5.
				if (qm > qmstab)
				{
					U_flow = inuse[3] * qm;
				}
				else
				{
					U_flow = inuse[5] * qm;
				}
			}
			else
			{
				U_flow = double.NaN;
			}
			
			// Temperature coefficient times maximum flow times the temperature change; rows with
			// zero in column 6 give no term.
			double U_temp = inuse[6] * qmax * deltaT; // Description: Uncertainty due to temperature.
			// Pressure coefficient times the pressure difference scaled down by 10^5; equal
			// pressures give zero.
			double U_pressure = inuse[7] * ((P - PCal) / Math.Pow(10, 5)); // Description: Uncertainty due to pressure.
			// CalculateOutputs uses only the first two entries.
			return new double[]{U_flow, U_temp, U_pressure};
		}
		
		/// <summary>
		/// Sensitivities of the standard volume flow qm/ps to mass flow and to density, returned in
		/// that order and both positive. With qm 5000 and ps 800: 1/800 = 0.00125 and 5000/640000 =
		/// 0.0078125.
		/// </summary>
		public static double[] Sens_qs(double qm, double ps)
		{
			double dqs_dqm = 1 / ps;
			double dqs_ds = qm / Math.Pow(ps, 2);
			return new double[]{dqs_dqm, dqs_ds};
		}
	}
}
