/*
 * Static helpers shared by the uncertainty blocks: closed-form sensitivity coefficients,
 * standard-driven uncertainty defaults and lookup curves, root-sum-square combination of
 * components, the DataTable layouts that show inputs and results, a text formula that saves and
 * restores a module's option and input settings, and linear table interpolation. Numeric helpers
 * return plain doubles or arrays read back by position, so their element order must be kept.
 * ConvertModuleToFormula and ConfigureModuleFromFormula share one text format: a module record and
 * then one record per block, joined by '#', with fields split by ',' and parts of a field by '|'.
 * When the module has a CalculateModuleMethod, change notifications on it and its blocks are
 * suppressed while the formula is applied and each is then nudged to recalculate.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Mitevik.UncertaintyPlus.Library
{
    public static class CommonFunctions
    {
        /// <summary>
        /// Column indexes of the table CreateInputTableAndColumns makes.
        /// </summary>
        public enum InputTableHeader { Symbol, Variable, Unit, Distribution, Divisor, uxi, ci, unxi }

        /// <summary>
        /// Column indexes of the table CreateOutputTableAndColumns makes (the value column, then
        /// the standard uncertainty).
        /// </summary>
        public enum OutputTableHeader { Symbol, Variable, StandardUncertainty, AbsoluteUncertainty, Distribution, CoverageFactor, ExpandedUncertainty, ExpandedRelative }

        /// <summary>
        /// The display text of a unit.
        /// </summary>
        public static string GetJsonDescriptionAttribute(Enum unit)
        {
            return EnumHelper.GetDescription(unit);
        }

        /// <summary>
        /// Returns {CVvol, qs}: each input's sensitivity is the other input, as for a product of
        /// the two; e.g. qs=5, CVvol=0.2 gives {0.2, 5}.
        /// </summary>
        public static double[] Sens_qe(double qs, double CVvol)
        {
            double qm_de = CVvol;
            double qs_de = qs;
            double[] sens = { qm_de, qs_de };
            return sens;
        }
        /// <summary>
        /// Sensitivities of qm in the fixed order {Cd, e, d, D, deltaP, p, Tobs, Base}. Cd and e
        /// enter as qm over the value, deltaP and p as qm over twice the value, and Tobs and Base
        /// are fixed at 1. Example for the diameter terms: B=0.5 gives B⁴=0.0625, so the d term is
        /// qm/d·2/0.9375 ≈ 2.133·qm/d and the D term ≈ 0.1333·qm/D.
        /// </summary>
        public static double[] Fun_Sens_QmBL302(double qm, double d, double D, double deltaP, double p, double B, double Cd, double e)
        {
            //----------For FunBL302Cd-----------------------------------------------
            double qm_cd = qm / Cd;
            double qm_e = qm / e;
            //------------------------------------------------------------------------

            //----------Uncorrected Diameter Uncert--------
            //Orifice Diameter term sensitivity
            double qm_du = qm / d * (2.0 / (1 - Math.Pow(B, 4)));
            //Upstream pipe Diameter term sensitivity
            double qm_DU = qm / D * (2.0 * Math.Pow(B, 4) / (1 - Math.Pow(B, 4)));
            //Delta P Uncertainty sensitivity
            double qm_deltaP = qm / (2.0 * deltaP);
            //Upstream Pressure Uncertainty sensitivity
            double qm_p = qm / (2 * p);
            double qm_Tobs = 1.0;
            double qm_Base = 1.0;
            //-----------------------------------------
            double[] sens = { qm_cd, qm_e, qm_du, qm_DU, qm_deltaP, qm_p, qm_Tobs, qm_Base };
            return sens;
        }
        /// <summary>
        /// Multiplies a base fraction Ee by (deltaP/P)·e. Ee is 0.04 for standard 1 version 0,
        /// 0.026 for standard 1 other versions, 0.035/k when standard is not 1 and o_std is 2, and
        /// 0.04 otherwise. Example: standard 1, version 0, deltaP/P=0.1, e=0.99 gives 0.04·0.1·0.99
        /// = 0.00396.
        /// </summary>
        public static double Fun_U_e(double P, double deltaP, double e, double k, int standard, int version, double o_std)
        {
            double Ee;
            if (standard == 1)
            {
                if (version == 0)
                {
                    Ee = 0.04;//Initialize expansibility uncertainty
                }
                else
                {
                    Ee = 0.026;
                }
            }
            else
            {
                if (o_std == 2)
                {
                    // k=1.3 gives Ee≈0.0269 before scaling; k=0 would give infinity.
                    Ee = 0.035 / k;
                }
                else
                {
                    Ee = 0.04;
                }
            }
            Ee = Ee * (deltaP / P) * e;
            return Ee;
        }
        /// <summary>
        /// Returns {1/ps, qm/ps²}; e.g. qm=10, ps=2 gives {0.5, 2.5}, and ps=0 yields infinities.
        /// </summary>
        public static double[] Sens_qs_md(double qm, double ps)
        {
            double dpdps = 1.0 / ps;
            double dpdpm = qm / (Math.Pow(ps, 2));
            double[] sens = { dpdps, dpdpm };
            return sens;
        }
        /// <summary>
        /// Combines NM correlated meter runs. Each component uc=munc/pdDiv adds NM·(c·uc)² +
        /// MRC·(NM²−NM)·(c·uc)², so MRC=0 gives NM·(c·uc)² and MRC=1 gives (NM·c·uc)². Example:
        /// NM=3, c·uc=0.01 adds 0.0003 at MRC=0 and 0.0009 at MRC=1. Returns {k·√sum, that over
        /// measurerand, √sum}; pdDiv, c and MRC need at least munc.Length entries.
        /// </summary>
        public static double[] Multi_Met(double k, double NM, double[] munc, double[] pdDiv, double[] c, double[] MRC, double measurerand)
        {
            int n = munc.Length;
            double[] uc = new double[n];

            for (int i = 0; i < n; i++)
            {
                uc[i] = munc[i] / pdDiv[i];
            }

            double sum = 0;
            for (int i = 0; i < uc.Length; i++)
            {
                sum += (((NM * Math.Pow(c[i] * uc[i], 2)) + (MRC[i] * ((Math.Pow(NM * c[i] * uc[i], 2)) - (NM * Math.Pow(c[i] * uc[i], 2))))));
            }

            double USum = Math.Sqrt(sum);
            double u = USum * k;
            double ur = (u / measurerand);
            double[] result = { u, ur, USum };
            return result;
        }
        /// <summary>
        /// Returns {U_du, U_D_u} as fractions of du and D_u: U_du is 0.1% unless ovCd is 4, then
        /// 0.05%; U_D_u becomes 0.4% whenever o_std is 1 or ovCd is not 4, so it keeps 0.3% only
        /// when ovCd is 4 and o_std is not 1.
        /// </summary>
        public static double[] Fun_dia_UDU(double du, double D_u, double o_std, double ovCd)
        {
            double U_du = 0.001 * du; //Initialize for standard pipe diameter uncertainty
            double U_D_u = 0.003 * D_u;//Initialize for non-standard upstream diameter uncertainty
            if (ovCd == 4) //User specified uncertainty of orifice
            {
                U_du = 0.0005 * du;
            }
            if (o_std == 1 || (o_std != 1 && ovCd != 4)) //User specified uncertainty of pipe
            {
                U_D_u = 0.004 * D_u;
            }
            double[] result = { U_du, U_D_u }; //U_du, U_D_u
            return result;
        }
        /// <summary>
        /// Root-sum-square combination: uc=mUnc/PDDiv, sum of (c·uc)², u=k·√sum. Example: mUnc
        /// {0.02, 0.04}, PDDiv {2, 2}, c {1, 1}, k=2, measurand 10 gives uc {0.01, 0.02},
        /// √0.0005≈0.02236, u≈0.04472, ur≈0.004472. Returns {u, ur, √sum}; measurand 0 makes ur
        /// infinite or NaN.
        /// </summary>
        public static double[] Fun_Comb_Unc(double[] mUnc, double [] PDDiv, double[] c, double measurand, double k)
        {
            double[] uc = new double[mUnc.Length];
            for (int i = 0; i < mUnc.Length; i++)
            {
                uc[i] = mUnc[i] / PDDiv[i];
            }
            double sum = 0;
            for (int i = 0; i < uc.Length; i++)
            {
                sum += Math.Pow(c[i] * uc[i], 2);
            }
            double USum = Math.Sqrt(sum);
            double u = k * USum;
            double ur = u / measurand;
            double[] result = { u, ur, USum };
            return result;
        }
        /// <summary>
        /// Unit sensitivity for each component, one per entry of munc; only its length matters.
        /// </summary>
        public static double[] Fun_C(double[] munc)
        {
            double[] Cvalues = new double[munc.Length];
            for (int i = 0; i < munc.Length; i++) 
            { 
                Cvalues[i] = 1;
            }
            return Cvalues;
        }
        /// <summary>
        /// Returns RoR_Pr·t95[n−1]/(Dtable[n−1]·√n); e.g. RoR_Pr 0.1, t95 entry 4, D entry 2, n 4
        /// gives 0.4/4 = 0.1. n below 1 returns 0, and n larger than either table throws.
        /// </summary>
        public static double API_4_2(double RoR_Pr, int n, double[] t95, double[] Dtable)
        {
            if (n < 1)
            {
                return 0;
            }
            double t95n = t95[n - 1];
            double Dn = Dtable[n - 1];
            double repeatability = (RoR_Pr * t95n) / (Dn * Math.Sqrt(n));
            return repeatability;
        }
        /// <summary>
        /// Divisor 2 for every entry, so Fun_Comb_Unc takes each standard uncertainty as half the
        /// given value.
        /// </summary>
        public static double[] Fun_PD_Div(double[] munc)
        {
            double[] pd_div = new double[munc.Length];
            for (int i = 0; i < munc.Length; i++)
            {
                pd_div[i] = 2;
            }
            return pd_div;
        }
        /// <summary>
        /// Converts kelvin to °F, then gives 0.0005 up to 100 °F, rising 0.00002 per °F to 0.0035
        /// at 250 °F, and 0.0035 above. Example: 366.483 K is 200 °F, giving 0.00002·100 + 0.0005 =
        /// 0.0025.
        /// </summary>
        public static double Fun_UCtl_API(double T)
        {
            T = 1.8 * (T - 273.15) + 32.0;
            if (T <= 100.0)
            {
                return 0.0005;
            }
            else if (T > 100.0 && T <= 250.0)
            {
                return 0.00002 * (T - 100.0) + 0.0005;
            }
            else
            {
                return 0.0035;
            }
        }
        /// <summary>
        /// Base temperature in kelvin; Calc 3 or 4 forces 288.15 whatever StdTemp is, and StdTemp 1
        /// gives 293.15 only with Calc 0 or 7.
        /// </summary>
        public static double Calc_Tb(int StdTemp, int Calc)
        {
            if (StdTemp == 0 || Calc == 3 || Calc == 4)
            {
                return 288.15;//Tb=15 deg C
            }
            else if (StdTemp == 1)
            {
                if (Calc == 0 || Calc == 7)
                {
                    return 293.15;//Tb=68 deg F
                }
                else
                {
                    return 288.70555555555552;//Tb=60deg F
                }
            }
            else
            {
                return 288.70555555555552;//Tb=60deg F
            }
        }
        /// <summary>
        /// Corrects a standard water density to line conditions: P is scaled by 1e-5 and reduced by
        /// 1.01325, T and Tb go from kelvin to °C, Fsp is a cubic in T, Cpl = Cplmw/(1−Fsp·P), and
        /// Ctl scales Ctlmw by a B112 function at T over the same at Tb. Returns {pw, Ctl, Fsp,
        /// Cpl} with pw = pw_std·Ctl·Cpl.
        /// </summary>
        public static double[] Comp_wat(double P, double T, double Tb, double pw_std, double Ctlmw, double Cplmw, int WD, int waterChoice)
        {

            P = P * Math.Pow(10, -5) - 1.01325;//bar
            T = T - 273.15;//C
            Tb = Tb - 273.15;//C

            // Example: T=15 °C gives a denominator of about 21401.6, so Fsp≈4.673e-5; at P=10 bar,
            // Cpl≈Cplmw·1.000467.
            double Fsp = 1.0 / (19690 + 141.8 * T - 1.934 * Math.Pow(T, 2) + 0.005866 * Math.Pow(T, 3));

            double Cpl = Cplmw * (1.0 / (1.0 - Fsp * P));
            double Ctl;
            // WD 0 calls PELREVO_C036 with kelvin arguments, adding the 273.15 back; any other WD
            // calls PELREVO_C299 with °C and waterChoice.
            if (WD == 0)
            {
                Ctl = Ctlmw * (B112.PELREVO_C036(T + 273.15) / B112.PELREVO_C036(Tb + 273.15));
            }
            else
            {
                Ctl = Ctlmw * (B112.PELREVO_C299(T, waterChoice) / B112.PELREVO_C299(Tb, waterChoice));
            }

            double pw = pw_std * Ctl * Cpl;
            double[] bothC = { pw, Ctl, Fsp, Cpl };
            return bothC;
        }
        /// <summary>
        /// Pm goes through the same conversion as P in Comp_wat; the result is 0.0005 up to 34.47,
        /// linear from 0.0005 between 34.47 and 103.42, and 0.0021 above. Example: Pg=69.195 gives
        /// 34.725·0.0000304569 + 0.0005 ≈ 0.001558.
        /// </summary>
        public static double Fun_UCpl_API(double Pm)
        {
            double Pg = Pm * Math.Pow(10, -5) - 1.01325;
            if (Pg <= 34.47)
            {
                return 0.0005;
            }
            else if (Pg > 34.47 && Pg <= 103.42)
            {
                return 0.000030456852791878168 * (Pg - 34.47) + 0.0005;
            }
            else
            {
                return 0.0021;
            }
        }
        /// <summary>
        /// Discharge-coefficient uncertainty in Cd units, built in steps: a base value by standard
        /// and B, then additions for a small D, for B above 0.5 at ReD below 10000, and Cd·U_Cdadd.
        /// Example: standard 0, o_std 1, B 0.5, Cd 0.6, D 0.1, ReD 1e5, U_Cdadd 0.001 gives
        /// 0.005·0.6 + 0.0006 = 0.0036.
        /// </summary>
        public static double Fun_U_Cd(double D, double B, double Cd, double U_Cdadd, double ReD, int standard, int o_std)
        {
            // fac grows steeply as ReD falls below 4000 (ReD 4000 gives 1.7895) and is used only
            // in the last base branch.
            double fac = 1.0 + 0.7895 * Math.Pow(4000.0 / ReD, 8);
            double U_Cd;
            if (standard == 0)
            {
                // Standard 0 picks a band of B, with its own bands when o_std is 0.
                if (B >= 0.1 && B < 0.2 && o_std != 0)
                {
                    U_Cd = 0.01 * Cd * (0.7 - B);
                }
                else if (B >= 0.2 && B <= 0.6 && o_std != 0)
                {
                    U_Cd = 0.005 * Cd;
                }
                else if (B > 0.6 && B <= 0.75 && o_std != 0)
                {
                    U_Cd = 0.01 * Cd * (1.667 * B - 0.5);
                }
                else if (B <= 0.6 && o_std == 0)
                {
                    U_Cd = 0.006 * Cd;
                }
                else if (B > 0.6 && B <= 0.75 && o_std == 0)
                {
                    U_Cd = B / 100.0 * Cd;
                }
                else
                {
                    // B below 0.1 with o_std not 0, or B above 0.75, gives NaN, which stays NaN
                    // through the additions below.
                    U_Cd = 0.0 / 0.0;
                }
            }
            else if (B > 0.175)
            {
                // Other standards: B above 0.175 uses the polynomial, smaller B the linear form
                // times fac.
                U_Cd = 0.01 * Cd * (0.56 - 0.255 * B + 1.9316 * Math.Pow(B, 8));
            }
            else
            {
                U_Cd = 0.01 * Cd * (0.7 - 1.055 * B) * fac;
            }
            // The threshold is 2.8·0.0254 = 0.07112 in D's units, and D/0.0254 rescales D for the
            // factor. Example: D 0.0508, B 0.5, Cd 0.6 adds 0.009·0.6·0.25·0.8 = 0.00108.
            if (D < 2.8 * 0.0254 && standard == 0)
            {
                U_Cd += 0.009 * Cd * (0.75 - B) * ((2.8) - D / 0.0254);
            }
            if (B > 0.5 && ReD < 10000.0)
            {
                U_Cd += 0.005 * Cd;
            }
            // U_Cdadd is a fraction of Cd added linearly, not in quadrature.
            U_Cd += Cd * U_Cdadd;
            return U_Cd;
        }
        /// <summary>
        /// Builds seven relative-density components, each scaled by RD, and combines them with
        /// Fun_Comb_Unc at k=2. inuse[0] and inuse[1] are percentages, inuse[1] applied per unit of
        /// TempDifference. Returns {{U}, {U relative}, {√sum}, components}, with components ordered
        /// {trace, drift, temperature, reference calibration, site calibration, instrument,
        /// signal}; PDDiv and c must follow that order with at least seven entries.
        /// </summary>
        public static double[][] Fun_RD_Unc(double RD, double Ucalref, double Ucaltol, double Drift, double TempDifference, double Uinst, double Usig, double[] PDDiv, double[] c, double[] inuse)
        {
            double k = 2.0;
            double U_trace = ((inuse[0] / 100.0)) * RD;
            double U_tU = (inuse[1] / 100) * (TempDifference) * RD;//initialize upstream temp uncertainty
            double drift = Drift * RD;
            double U_refCal = Ucalref * RD;
            double UctlSiteCal = Ucaltol * RD;
            double U_Inst = Uinst * RD;
            double U_sig = Usig * RD;
            double[] rdunc_values = { U_trace, drift, U_tU, U_refCal, UctlSiteCal, U_Inst, U_sig };
            // The three calls take the same inputs and each keeps one element of the result.
            double U_rd = Fun_Comb_Unc(rdunc_values, PDDiv, c, RD, k)[0];
            double U_rd_r = Fun_Comb_Unc(rdunc_values, PDDiv, c, RD, k)[1];
            double U_Comb = Fun_Comb_Unc(rdunc_values, PDDiv, c, RD, k)[2];
            return new double[][] { new double[] { U_rd }, new double[] { U_rd_r }, new double[] { U_Comb }, rdunc_values };
        }
        /// <summary>
        /// Returns {U_du, U_Du}: U_du is always 0.05% of du; U_Du is 0.4% of Du for standard 0 with
        /// o_std 2, 0.3% for standard 0 with any other o_std, and 0.25% for other standards. The
        /// two conditions exclude each other, so at most one override applies.
        /// </summary>
        public static double[] Fun_dia(double du, double Du, int standard, int o_std)
        {
            double U_du = 0.0005 * du;//Initialize for standard pipe diameter uncertainty
            double U_Du = 0.0025 * Du;//Initialize for non-standard upstream diameter uncertainty
            if (standard == 0 && o_std == 2) // ASME 2005 standard pipe diameter uncertainty
            {
                U_Du = 0.004 * Du;
            }
            if (standard == 0 && o_std != 2) //User specified uncertainty of pipe
            {
                U_Du = 0.003 * Du;
            }
            double[] result = { U_du, U_Du };
            return result;
        }
        /// <summary>
        /// Maps each absolute scale to the difference unit of the same scale; a value outside the
        /// switch keeps the Kelvin default.
        /// </summary>
        public static Mitevik.UnitConverter.TemperatureDifferenceUnits
            TemperatureToTemperatureDifferenceUnits(Mitevik.UnitConverter.TemperatureUnits tempUnits)
        {
            Mitevik.UnitConverter.TemperatureDifferenceUnits convertedUnit =
                Mitevik.UnitConverter.TemperatureDifferenceUnits.Kelvin;

            switch (tempUnits)
            {
                case Mitevik.UnitConverter.TemperatureUnits.Fahrenheit:
                    convertedUnit = Mitevik.UnitConverter.TemperatureDifferenceUnits.Fahrenheit;
                    break;
                case Mitevik.UnitConverter.TemperatureUnits.Rankine:
                    convertedUnit = Mitevik.UnitConverter.TemperatureDifferenceUnits.Rankine;
                    break;
                case Mitevik.UnitConverter.TemperatureUnits.Celcius:
                    convertedUnit = Mitevik.UnitConverter.TemperatureDifferenceUnits.Celcius;
                    break;
                case Mitevik.UnitConverter.TemperatureUnits.Kelvin:
                    convertedUnit = Mitevik.UnitConverter.TemperatureDifferenceUnits.Kelvin;
                    break;
            }
            return convertedUnit;
        }
        /// <summary>
        /// Columns follow InputTableHeader order with the default column type; an error while
        /// adding columns is swallowed and the table is returned as far as built.
        /// </summary>
        public static DataTable CreateInputTableAndColumns()
        {
            DataTable Input_Table = new DataTable();
            Input_Table.Clear();
            try
            {
                Input_Table.Columns.Add("Symbol");
                Input_Table.Columns.Add("Source of Uncertainty");
                Input_Table.Columns.Add("Expanded Uncertainty (Ui)");
                Input_Table.Columns.Add("Probability Distribution");
                Input_Table.Columns.Add("Divisor");
                Input_Table.Columns.Add("Standard Uncertainty (ui)");
                Input_Table.Columns.Add("Sensitivity (ci)");
                Input_Table.Columns.Add("ci·ui");
            }
            catch { }
            return Input_Table;
        }
        /// <summary>
        /// Inserts a correlation column at index 2, so InputTableHeader indexes past Variable are
        /// one short for this table.
        /// </summary>
        public static DataTable CreateInputTableAndColumnsForMultipleMeter()
        {
            DataTable Input_Table = new DataTable();
            Input_Table.Clear();
            Input_Table.Columns.Add("Symbol");
            Input_Table.Columns.Add("Source of Uncertainty");
            Input_Table.Columns.Add("Multiple Run Correlation");
            Input_Table.Columns.Add("Expanded Uncertainty (Ui)");
            Input_Table.Columns.Add("Probability Distribution");
            Input_Table.Columns.Add("Divisor");
            Input_Table.Columns.Add("Standard Uncertainty (ui)");
            Input_Table.Columns.Add("Sensitivity (ci)");
            Input_Table.Columns.Add("ci·ui");
            return Input_Table;
        }
        /// <summary>
        /// Eight columns, one per OutputTableHeader member in order.
        /// </summary>
        public static DataTable CreateOutputTableAndColumns()
        {
            DataTable Output_Table = new DataTable();
            Output_Table.Clear();
            Output_Table.Columns.Add("Symbol");
            Output_Table.Columns.Add("Parameter");
            Output_Table.Columns.Add("Value");
            Output_Table.Columns.Add("Standard Uncertainty");
            Output_Table.Columns.Add("Probability Distribution");
            Output_Table.Columns.Add("Multiplier");
            Output_Table.Columns.Add("Expanded Uncertainty");
            Output_Table.Columns.Add("Relative Uncertainty");
            return Output_Table;
        }
        /// <summary>
        /// Seven columns with no relative uncertainty column, so OutputTableHeader.ExpandedRelative
        /// has no column here.
        /// </summary>
        public static DataTable CreateOutputTableAndColumnsWaterCut()
        {
            DataTable Output_Table = new DataTable();
            Output_Table.Clear();
            Output_Table.Columns.Add("Symbol");
            Output_Table.Columns.Add("Parameter");
            Output_Table.Columns.Add("Value");
            Output_Table.Columns.Add("Standard Absolute Uncertainty");
            Output_Table.Columns.Add("Probability Distribution");
            Output_Table.Columns.Add("Multiplier");
            Output_Table.Columns.Add("Expanded Absolute Uncertainty");
            return Output_Table;
        }
        /// <summary>
        /// Applies a formula from ConvertModuleToFormula to a module whose blocks already exist.
        /// The first record sets the module: field 2 holds option pairs groupId|optionId, fields
        /// from 3 hold inputs id|units|value. Each later record names a block by UncertaintyRef,
        /// with option pairs in field 1 and inputs from field 2. Unknown groups, options and input
        /// ids are skipped, an unknown block ref returns null, and malformed units or numbers throw
        /// from Enum.Parse or double.Parse.
        /// </summary>
        public static UncertaintyCalculation ConfigureModuleFromFormula(string stringToConvert, UncertaintyCalculation uncertaintyModule)
        {
            var blockSplitChar = '#';
            var blockParts = ',';
            //First split the module from blocks in string
            var stringBlocks = stringToConvert.Split(blockSplitChar);
            // Only the first record is the module; isModule flips after it.
            var isModule = true;
            // One counter shared by records naming B002 or BL-002: each such record takes the
            // block at this position among blocks with its ref, then advances it, so the nth
            // record configures the nth block; more records than blocks makes ElementAt throw.
            var wDIndex = 0;

            // Suppression runs only under the same condition as the re-enable step at the end, so
            // both happen or neither does.
            if(uncertaintyModule.CalculateModuleMethod != null)
            {
                uncertaintyModule.IgnorePropertyChanges = true;
                //Ignore all property changes so that no recalculations are fired
                foreach (var tb in uncertaintyModule.Blocks)
                {
                    tb.IgnorePropertyChanges = true;
                }
            }
            // Example: "M,,G|A,x|U|1.5#B9,,y|U|2" splits into "M,,G|A,x|U|1.5", which sets option
            // A of group G and input x on the module, and "B9,,y|U|2", which finds block B9 and
            // sets its input y.
            foreach (var stringBlock in stringBlocks)
            {
                //Now split out the options, inputs etc
                var tokens = stringBlock.Split(blockParts);
                

                if (isModule)
                {
                    // Split the blocks into module options and inputs
                    isModule = false;
                    // tokens[0], the module ref, and tokens[1], left empty by the writer, are not
                    // read.
                    var moduleOptions = tokens[2];

                    // Only Boolean-group options are cleared, and only when the record carries
                    // options; options of other group types are not cleared here.
                    if (!string.IsNullOrWhiteSpace(moduleOptions))
                    {
                        foreach (var optionGroup in uncertaintyModule.OptionGroups)
                        {
                            foreach (var option in optionGroup.Options)
                            {
                                switch (optionGroup.Type)
                                {
                                    case OptionGroupType.Boolean:
                                        option.Value = false;
                                        break;
                                    case OptionGroupType.ComboBox:
                                        break;
                                    case OptionGroupType.Inputs:
                                        break;
                                    case OptionGroupType.InputsWithOptionGroups:
                                        break;
                                    case OptionGroupType.RadioButtons:
                                        break;
                                }
                            }
                        }
                        // Pairs are read two at a time; a group id that matches as the last
                        // element, with no option id after it, throws an index error.
                        var optionParams = moduleOptions.Split('|');
                        var paramIndex = 0;
                        while (paramIndex < optionParams.Length)
                        {
                            var optionGroup = uncertaintyModule.OptionGroups.FirstOrDefault(x => x.Id == optionParams[paramIndex]);
                            if (optionGroup != null)
                            {
                                var option = optionGroup.Options.FirstOrDefault(x => x.Id == optionParams[paramIndex + 1]);
                                if (option != null)
                                {
                                    option.Value = true;
                                }
                            }
                            paramIndex += 2;
                        }
                    }

                    // Process the inputs
                    // got through them individually
                    for (var moduleInputIndex = 3; moduleInputIndex < tokens.Length; moduleInputIndex++)
                    {
                        // Split the input string into the id, units and value
                        var inputSpec = tokens[moduleInputIndex].Split('|');

                        // Find the input setting its value an units
                        var input = uncertaintyModule.Inputs.FirstOrDefault(x => x.Id == inputSpec[0]);
                        if (input != null)
                        {
                            // Units are parsed by enum name into the type of the input's current
                            // Units, and the value with invariant culture.
                            input.Units = (Enum)Enum.Parse(input.Units.GetType(), inputSpec[1]);
                            input.Value = double.Parse(inputSpec[2], System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                }
                else
                {
                    //Now get the block ref
                    var blockRef = tokens[0];
                    UncertaintyCalculation blockToconfigure = null;
                    //Need to do something special with B002
                    if (blockRef == "B002" || blockRef == "BL-002")
                    {
                        //Need to get the first [that is the valves]
                        var blockList = uncertaintyModule.Blocks.Where(x => x.UncertaintyRef == blockRef);
                        if (blockList.Count() > 0)
                        {
                            blockToconfigure = blockList.ElementAt(wDIndex);
                            wDIndex++;
                        }
                    }
                    else
                    {
                        blockToconfigure = uncertaintyModule.Blocks.Where(x => x.UncertaintyRef == blockRef).FirstOrDefault();
                    }
                    // Returning here leaves the IgnorePropertyChanges flags set above still true.
                    if (blockToconfigure == null) return null;

                    // Unlike the module record, a block's Boolean options are cleared even when
                    // its option field is empty.
                    foreach (var optionGroup in blockToconfigure.OptionGroups)
                    {
                        foreach (var option in optionGroup.Options)
                        {
                            switch (optionGroup.Type)
                            {
                                case OptionGroupType.Boolean:
                                    option.Value = false;
                                    break;
                                case OptionGroupType.ComboBox:
                                    break;
                                case OptionGroupType.Inputs:
                                    break;
                                case OptionGroupType.InputsWithOptionGroups:
                                    break;
                                case OptionGroupType.RadioButtons:
                                    break;
                            }
                        }
                    }
                    var optionParams = tokens[1].Split('|');
                    for (var paramIndex = 0; paramIndex < optionParams.Length; paramIndex += 2)
                    {
                        var optionGroup = blockToconfigure.OptionGroups.FirstOrDefault(x => x.Id == optionParams[paramIndex]);
                        if (optionGroup != null)
                        {
                            var option = optionGroup.Options.FirstOrDefault(x => x.Id == optionParams[paramIndex + 1]);
                            if (option != null)
                            {
                                option.Value = true;
                            }
                        }
                    }

                    // Blocks may have input groups as well as inputs
                    if (blockToconfigure.IsCompositionBlock)
                    {
                        // Process the inputgroups
                        // got through them individually
                        for (var moduleInputIndex = 2; moduleInputIndex < tokens.Length; moduleInputIndex++)
                        {
                            // Split the input string into the id, units and value
                            var inputSpec = tokens[moduleInputIndex].Split('|');

                            // And now find all input groups
                            foreach (var inputGroup in blockToconfigure.CalculationInputGroups)
                            {
                                // Find the input setting its value an units
                                var input = inputGroup.Inputs.FirstOrDefault(x => x.Id == inputSpec[0]);
                                if (input != null)
                                {
                                    input.Units = (Enum)Enum.Parse(input.Units.GetType(), inputSpec[1]);
                                    input.Value = double.Parse(inputSpec[2], System.Globalization.CultureInfo.InvariantCulture);
                                    // The search stops at the first group holding the id, so an id
                                    // repeated across groups sets only the first group's input.
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Plain blocks match fields from 2 onward against the block's own Inputs
                        // list.
                        for (var blockInputIndex = 2; blockInputIndex < tokens.Length; blockInputIndex++)
                        {
                            // Split the input string into the id, units and value
                            var inputSpec = tokens[blockInputIndex].Split('|');
                            // Find the input setting its value an units
                            var input = blockToconfigure.Inputs.FirstOrDefault(x => x.Id == inputSpec[0]);
                            if (input != null)
                            {
                                input.Units = (Enum)Enum.Parse(input.Units.GetType(), inputSpec[1]);
                                input.Value = double.Parse(inputSpec[2], System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
            if (uncertaintyModule.CalculateModuleMethod != null)
            {
                //Re-enable property changes
                foreach (var tb in uncertaintyModule.Blocks.Concat(new[] { uncertaintyModule }))
                {
                    tb.IgnorePropertyChanges = false;
                    // None of the changes above was seen: a property change of one input
                    // recalculates each block (the module still ignoring it) and last the module,
                    // which wires its blocks again.
                    var input = tb.CalculationInputGroups.SelectMany(g => g.Inputs).Cast<Input>().FirstOrDefault();
                    // Assigning IsRangable to itself raises the change; a target with no grouped
                    // inputs is re-enabled without one.
                    if (input != null) input.IsRangable = input.IsRangable;
                }
            }

            return uncertaintyModule;
        }
        /// <summary>
        /// Writes module and blocks in the format ConfigureModuleFromFormula reads. Only options
        /// whose BoolValue is true are written, and each trailing '|' or ',' is trimmed with Remove
        /// once something was appended.
        /// </summary>
        public static string ConvertModuleToFormula(UncertaintyCalculation uncertaintyModule)
        {
            var stringBuilder = new StringBuilder();
            //Start with the module
            stringBuilder.Append(uncertaintyModule.UncertaintyRef);
            // The module record keeps an empty field 1, which is why the reader finds module
            // options at field 2 and inputs from field 3.
            stringBuilder.Append(",,");
            // Do module Options
            var hasOptions = false;
            foreach(var optionGroup in uncertaintyModule.OptionGroups)
            {
                foreach (var option in optionGroup.Options)
                {
                    if (option.BoolValue)
                    {
                        // See if it is selected
                        hasOptions = true;
                        stringBuilder.Append(optionGroup.Id);
                        stringBuilder.Append("|");
                        stringBuilder.Append(option.Id);
                        stringBuilder.Append("|");
                    }
                }
            }
            if (hasOptions)
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            stringBuilder.Append(",");
            //Do module inputs
            var hasInputs = false;
            foreach (var input in uncertaintyModule.Inputs)
            {
                hasInputs = true;
                stringBuilder.Append(input.Id);
                stringBuilder.Append("|");
                stringBuilder.Append(input.Units.ToString());
                stringBuilder.Append("|");
                // en-GB writes a period as decimal separator, which double.Parse with invariant
                // culture reads back.
                stringBuilder.Append(input.Value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB")));
                stringBuilder.Append(",");
            }
            if (hasInputs)
            {
                stringBuilder.Remove(stringBuilder.Length - 1, 1);
            }
            // With no module inputs the record ends in ',' before '#', leaving an empty last
            // field.
            stringBuilder.Append("#");

            // Now do the block configs
            foreach (var block in uncertaintyModule.Blocks)
            {
                stringBuilder.Append(block.UncertaintyRef);
                stringBuilder.Append(",");
                //First options
                var hasBlockOptions = false;
                foreach (var optionGroup in block.OptionGroups)
                {
                    foreach (var option in optionGroup.Options)
                    {
                        if (option.BoolValue)
                        {
                            // See if it is selected
                            hasBlockOptions = true;
                            stringBuilder.Append(optionGroup.Id);
                            stringBuilder.Append("|");
                            stringBuilder.Append(option.Id);
                            stringBuilder.Append("|");
                        }
                    }
                }
                if (hasBlockOptions)
                {
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                }
                stringBuilder.Append(",");
                //now the inputs
                var hasBlockInputs = false;
                // Composition blocks write the inputs of every group in order, and the reader
                // looks each id up across the groups.
                if (block.IsCompositionBlock)
                {
                    // Do block inputs
                    foreach (var inputGroup in block.CalculationInputGroups)
                    {
                        foreach (var input in inputGroup.Inputs)
                        {
                            hasBlockInputs = true;
                            stringBuilder.Append(input.Id);
                            stringBuilder.Append("|");
                            stringBuilder.Append(input.Units.ToString());
                            stringBuilder.Append("|");
                            stringBuilder.Append(input.Value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB")));
                            stringBuilder.Append(",");
                        }
                    }
                }
                else
                {
                    // Do block iinputs
                    foreach (var input in block.Inputs)
                    {
                        hasBlockInputs = true;
                        stringBuilder.Append(input.Id);
                        stringBuilder.Append("|");
                        stringBuilder.Append(input.Units.ToString());
                        stringBuilder.Append("|");
                        stringBuilder.Append(input.Value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-GB")));
                        stringBuilder.Append(",");
                    }
                }
                if (hasBlockInputs)
                {
                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                }
                stringBuilder.Append("#");
            }
            // Drops the final '#', whether it ended the module record when there are no blocks, or
            // the last block record.
            stringBuilder.Remove(stringBuilder.Length - 1, 1);
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Scans intervals [vx[i−1], vx[i]] from the start and returns the lower index of the first
        /// that holds x, taking vx as ascending. With no such interval it returns ndata−2, the last
        /// interval, and with fewer than two points −1. Example: vx {0,10,20,30}, x 15 returns 1; x
        /// 10 returns 0, as the first interval includes its end.
        /// </summary>
        public static int findlo(double[] vx, double[] vy, double x)
        {
            int ndata = vx.Length;
            int ntimes = 0;
            for (int i = 1; i < ndata; i++)
            {
                ntimes++;
                if (x >= vx[i - 1] && x <= vx[i])
                {
                    break;
                }
            }
            return ntimes - 1;
        }
        /// <summary>
        /// Linear interpolation on ascending vx, extrapolating from the first segment below vx[0]
        /// and the last above vx[ndata−1]; x exactly 0 returns NaN whatever the table. Example: vx
        /// {0,10,20,30}, vy {0,100,400,900}: x 15 gives 5·30+100 = 250, and x 35 gives 15·50+400 =
        /// 1150. Needs at least two points and distinct neighbouring vx.
        /// </summary>
        public static double m_linterp(double[] vx, double[] vy, double x)
        {
            if (x == 0)
            {
                return Double.NaN;
            };
            int ndata = vx.Length;
            int ilo = 0;
            int ihi = 0;
            if (x < vx[0])
            {
                ilo = 0;
            }
            else if (x > vx[ndata - 1])
            {
                ilo = ndata - 2;
            }
            else
            {
                ilo = findlo(vx, vy, x);
            }
            ihi = ilo + 1;
            return ((x - vx[ilo]) * ((vy[ihi] - vy[ilo]) / (vx[ihi] - vx[ilo]))) + vy[ilo];
        }
    }
}
