/*
 * Gives the uncertainty of a line density and a standard density in one of two modes, chosen by a
 * radio option group. In simple-calculation mode, the line-density uncertainty combines a
 * calculation-method percentage with the pressure and temperature uncertainties, using
 * BL017.Fun_Sens_MD for sensitivities and CommonFunctions.Fun_Comb_Unc to combine them. The
 * standard-density uncertainty in that mode comes from the method percentage alone. In
 * user-entered mode, both uncertainties come from entered relative expanded values.
 * BlockCalculations does the arithmetic and every output lambda re-runs it; UpdateInputTable
 * builds a budget only in simple mode, and UpdateOutputTable lays out one summary row per density.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System.Data;

namespace Mitevik.UncertaintyPlus.Library
{
    public class BL021 : UncertaintyCalculation
    {
        public const string CalcTitle = "Miscellaneous Density";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "14/03/2017";

        #region local definitions
        /// <summary>
        /// Key strings shared by registration, activation and lookup, so a changed key must match
        /// everywhere. "U_pbpc" and the three standard-density output keys are written as literals
        /// rather than through constants.
        /// </summary>
        private protected const string KFACTOR = "KFactor";
        private protected const string DENSITY_OPT = "Den";
        private protected const string DENSITY_OPT_USERENTER = "UserEntered";
        private protected const string DENSITY_OPT_SIMPLECALC = "SimpleCalc";

        private protected const string DENSITY = "Density";
        private protected const string STANDARD_DENSITY = "StdDensity";
        private protected const string RELATED_EXPANDED_UNCERTAINTY = "U_plpc";
        private protected const string UNCERTAINTY_OF_CALC_METHOD = "U_Calcpc";
        private protected const string COVERAGE_FACTOR_UNCERTAINTY_OF_CALC_METHOD = "kucm";
        private protected const string STANDARD_ABSOLUTE_DENSITY = "StdAbsDensity";
        private protected const string EXPANDED_ABSOLUTE_DENSITY = "ExpAbsDensity";
        private protected const string EXPANDED_RELATIVE_DENSITY = "ExpRelDensity";

        /// <summary>
        /// PRESSURE and TEMPERATURE hold the same strings as the "P" and "T" literals used to
        /// register and read those inputs.
        /// </summary>
        private protected const string PRESSURE = "P";
        private protected const string TEMPERATURE = "T";
        private protected const string UNCERTAINTY_PRESSURE = "U_Press";
        private protected const string UNCERTAINTY_TEMPERATURE = "U_Temp";

        #region option checkbox
        /// <summary>
        /// Reads the option's current state on every access, so each caller sees whichever mode is
        /// selected at that moment. The option group must already exist when it is read.
        /// </summary>
        private bool IsUserEntered { get { return this.GetOptionGroup(DENSITY_OPT).GetOption(DENSITY_OPT_USERENTER).BoolValue; } }

        private bool IsSimpleCalc { get { return this.GetOptionGroup(DENSITY_OPT).GetOption(DENSITY_OPT_SIMPLECALC).BoolValue; } }
        #endregion

        #endregion

        #region BL-021 Constructor

        public BL021() : base()
        {
            // base : Calculation
            this.UncertaintyRef = "BL-021";
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB"));

            // UpdateInputTable returns null in user-entered mode, and the ?. then leaves
            // InputTables null.
            UpdateInputTablesMethod = () => InputTables = UpdateInputTable()?.ToList();
            UpdateOutputTableMetod = () => OutputTable = UpdateOutputTable();

            // Get table header
            UpdateInputTablesMethod();
            UpdateOutputTableMetod();

        }
        #endregion

        #region UncertaintyCalculation Implementation

        protected override void InitOptionGroups()
        {
            // BlockCalculations and UpdateInputTable test only IsSimpleCalc. Any state in which
            // that option is not set follows the user-entered path.
            OptionGroup grp = AddOptionGroup(OptionGroupType.Radio, DENSITY_OPT, "Density uncertainty", true);
            grp.AddOption(DENSITY_OPT_USERENTER , false, true, "User entered");
            grp.AddOption(DENSITY_OPT_SIMPLECALC, true, true, "Simple calculation");
        }

        protected override void InitInputs()
        {
            AddInput("Inputs",                 KFACTOR                         , "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs",                 DENSITY                         , DENSITY, 33.5, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Inputs",                 STANDARD_DENSITY                , "Standard density" , 0.75, true, new UTDensity(), DensityUnits.Kgperm3);
            // The flag argument takes the option state at registration time, so InitOptionGroups
            // must run before InitInputs.
            AddInput("Inputs",                 RELATED_EXPANDED_UNCERTAINTY    , $"Relative expanded uncertainty in line density (k = {2})", 0.5, IsUserEntered, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs",                 "U_pbpc"                        , $"Relative expanded uncertainty in standard density (k = {2})", 0.5, IsUserEntered, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs",                 UNCERTAINTY_OF_CALC_METHOD      , "Uncertainty in calculation method", 5, IsSimpleCalc, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs",                 COVERAGE_FACTOR_UNCERTAINTY_OF_CALC_METHOD  , "Coverage factor for calculation method uncertainty", 2, IsSimpleCalc, new UTScalar(), ScalarUnits.Scalar);
            // Pressure is read in bar and both uncertainties are expanded values. These four
            // prerequisites are used only in simple mode.
            AddInput("Prerequisites",          "P"                             , "Pressure", 51.01325, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites",          "T"                             , "Temperature", 50, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites",          "U_Press"                       , "Combined expanded uncertainty in pressure", 0.2505545, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites",          "U_Temp"                        , "Combined expanded uncertainty in temperature", 0.4278434, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
        }

        protected override void InitOutputs()
        {
            // Row 0 of BlockCalculations has six entries: line-density standard, expanded and
            // relative, then standard-density standard, expanded and relative. Both branches fill
            // all six, so every lambda works in either mode.
            AddOutput("Outputs", "StdAbsDensity", "Absolute uncertainty in density", () => this.BlockCalculations()[0][0], true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "ExpAbsDensity", "Absolute uncertainty in line density", () => this.BlockCalculations()[0][1], true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "ExpRelDensity", "Relative uncertainty in density", () => this.BlockCalculations()[0][2], true, new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "StdAbsStdDensity", "Absolute uncertainty in density", () => this.BlockCalculations()[0][3], true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddOutput("Outputs", "ExpAbsStdDensity", "Absolute uncertainty in standard density", () => this.BlockCalculations()[0][4], true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddOutput("Outputs", "ExpRelStdDensity", "Relative uncertainty in density", () => this.BlockCalculations()[0][5], true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitActivations()
        {
            // Options : Propose Calculation
            Option simpleCal = this.GetOptionGroup(DENSITY_OPT).GetOption(DENSITY_OPT_SIMPLECALC);
            // Simple calculation is linked to the method uncertainty, its coverage factor, and
            // three outputs: the line relative uncertainty and the standard-density standard and
            // relative ones.
            simpleCal.Activates(this.GetInput(UNCERTAINTY_OF_CALC_METHOD));
            simpleCal.Activates(this.GetInput(COVERAGE_FACTOR_UNCERTAINTY_OF_CALC_METHOD));
            simpleCal.Activates(this.GetOutput(EXPANDED_RELATIVE_DENSITY));
            simpleCal.Activates(this.GetOutput("StdAbsStdDensity"));
            simpleCal.Activates(this.GetOutput("ExpRelStdDensity"));

            // Options : User entered value
            Option userEnteredOption = this.GetOptionGroup(DENSITY_OPT).GetOption(DENSITY_OPT_USERENTER);
            // User entry is linked only to the two entered relative expanded uncertainties.
            userEnteredOption.Activates(this.GetInput(RELATED_EXPANDED_UNCERTAINTY));
            userEnteredOption.Activates(this.GetInput("U_pbpc"));
        }

        private double[][] BlockCalculations()
        {
            // Inputs     
            double density = (double)GetInput(DENSITY).InputUnit;
            double stdDensity = (double)GetInput(STANDARD_DENSITY).InputUnit;
            double kFactor = (double)GetInput(KFACTOR).InputUnit;

            // The branch is decided again on every call from the live option state.
            if (this.IsSimpleCalc)
            {
                double uCfCal, uPress1, uTemp1, press1, temp1, uCfCal_coverage_factor;

                double[] uPar;
                double[] di;

                uCfCal = (double)GetInput(UNCERTAINTY_OF_CALC_METHOD).InputUnit;
                uPress1 = GetInput(UNCERTAINTY_PRESSURE).InputUnit[PressureUUnits.bar];
                uTemp1 = (double)GetInput(UNCERTAINTY_TEMPERATURE).InputUnit;
                press1 = GetInput("P").InputUnit[PressureUUnits.bar];
                temp1 = (double)GetInput("T").InputUnit;
                uCfCal_coverage_factor = (double)GetInput(COVERAGE_FACTOR_UNCERTAINTY_OF_CALC_METHOD).InputUnit;

                // Absolute calculation-method uncertainty in density units; a factor f applied to
                // the default 33.5 gives 33.5·f.
                double uu = uCfCal * density;
                // The array names differ from their roles. CPar holds the three uncertainties
                // (method, pressure, temperature) and uPar holds their divisors (kucm for the
                // method, k for the other two). di holds the sensitivities. They are passed in the
                // same order as in BL019: uncertainties, divisors, sensitivities.
                uPar = new double[] { uCfCal_coverage_factor, kFactor, kFactor };
                double[] CPar = new double[] { uu, uPress1, uTemp1 };
                // Fun_Sens_MD must return its coefficients in the method, pressure, temperature
                // order of CPar, because all three arrays are paired by index.
                di = BL017.Fun_Sens_MD(press1, temp1, density);
                double[] U_Cal_output = CommonFunctions.Fun_Comb_Unc(CPar, uPar, di, density, kFactor);

                //% Uncertainty measurement standard
                //% Uncertainty in calculation
                double AbsoluteUncertaintyStd = uCfCal * stdDensity / uCfCal_coverage_factor;
                // The standard-density figures use only the method uncertainty. Standard is
                // f·ρb/kucm, expanded is k times that, and relative is k·f/kucm. So with k = kucm
                // = 2, the relative result equals f.
                double AbsoluteUncertaintyExpanded = kFactor * AbsoluteUncertaintyStd;
                double AbsoluteUncertaintyRelative = AbsoluteUncertaintyExpanded / stdDensity;


                // UpdateInputTable reads rows 1 to 3 back as uncertainties, divisors and
                // sensitivities, in that order.
                return new double[][] {
                    new double[] { U_Cal_output[2], U_Cal_output[0], U_Cal_output[1], AbsoluteUncertaintyStd, AbsoluteUncertaintyExpanded, AbsoluteUncertaintyRelative },
                    CPar,
                    uPar,
                    di
                };
                

            }
            else
            {
                // The entered values are relative expanded uncertainties. Multiplying by the
                // density gives the expanded absolute value, and dividing that by k gives the
                // standard value. With k = 2, a density of 33.5 and a factor f, expanded is 33.5·f
                // and standard is 16.75·f.
                double relatedExpandedUncertainty = (double)GetInput(RELATED_EXPANDED_UNCERTAINTY).InputUnit;
                double userEntered = (double)GetInput("U_pbpc").InputUnit;

                double absoluteUncertaintyFluid = relatedExpandedUncertainty * density;
                double absoluteUncertaintyFluid_b = userEntered * stdDensity;

                double absoluteUncertaintyExpandedDensity = absoluteUncertaintyFluid / kFactor;
                double absoluteUncertaintyExpandedDensity_b = absoluteUncertaintyFluid_b / kFactor;

                // Only row 0 is returned here. UpdateInputTable returns null in this mode before
                // it would read any further rows.
                return new double[][] {
                    new double[] { absoluteUncertaintyExpandedDensity, absoluteUncertaintyFluid, relatedExpandedUncertainty, absoluteUncertaintyExpandedDensity_b, absoluteUncertaintyFluid_b, userEntered }
                };
            }
        }
        #endregion

        /// <summary>
        /// Builds the simple-mode budget: one row each for method, pressure and temperature, using
        /// the same eight columns as BL019, then a blank row and the root-sum-square of the
        /// contributions.
        /// </summary>
        protected virtual IList<UncertaintyTable> UpdateInputTable()
        {
            // get the required table with formatted columns
            DataTable table = CommonFunctions.CreateInputTableAndColumns();

            if (this.IsSimpleCalc)
            {
                // Carry out relevant calculations once for all Blocks
                double[][] calcResults = this.BlockCalculations();
                double u_y = 0;

                // The local names follow the table columns, not BlockCalculations: index 1 holds
                // the uncertainties, 2 the divisors and 3 the sensitivities.
                double[] uPar = calcResults[1];
                double[] di = calcResults[2];
                double[] ci = calcResults[3];

                DataRow row;


                // Error (c_i * u_i)
                string dpeUnit = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
                // The density suffix goes on every contribution column, since each sensitivity
                // carries its source into density units. The source columns use bar and
                // temperature-difference Celsius.
                string dpUnit = " " + EnumHelper.GetDescription(PressureUUnits.bar);
                string dtUnit = " " + EnumHelper.GetDescription(TemperatureDifferenceUnits.Celcius);


                // get the required table with formatted columns
                table = CommonFunctions.CreateInputTableAndColumns();

                // Build rows
                // Block1   --Density--
                row = table.NewRow();
                row[0] = "U_Calc";
                row[1] = "Calculation method";
                row[2] = uPar[0] + dpeUnit;
                row[3] = "Normal";
                row[4] = di[0];
                row[5] = uPar[0] / di[0] + dpeUnit;
                row[6] = ci[0];
                row[7] = uPar[0] / di[0] * ci[0] + dpeUnit;
                table.Rows.Add(row);

                // Squared contributions accumulate for the total row; for example, 0.3 and 0.4
                // give √0.25 = 0.5.
                u_y += Math.Pow(uPar[0] / di[0] * ci[0], 2);

                // U_press
                row = table.NewRow();
                row[0] = "U_press";
                row[1] = "Pressure";
                row[2] = uPar[1] + dpUnit;
                row[3] = "Normal";
                row[4] = di[1];
                row[5] = uPar[1] / di[1] + dpUnit;
                row[6] = ci[1];
                row[7] = uPar[1] / di[1] * ci[1] + dpeUnit;
                table.Rows.Add(row);

                u_y += Math.Pow(uPar[1] / di[1] * ci[1], 2);

                // U_temp
                row = table.NewRow();
                row[0] = "U_temp";
                row[1] = "Temperature";
                row[2] = uPar[2] + dtUnit;
                row[3] = "Normal";
                row[4] = di[2];
                row[5] = uPar[2] / di[2] + dtUnit;
                row[6] = ci[2];
                row[7] = uPar[2] / di[2] * ci[2] + dpeUnit;
                table.Rows.Add(row);

                u_y += Math.Pow(uPar[2] / di[2] * ci[2], 2);

                // Blank separator row before the total.
                row = table.NewRow();
                table.Rows.Add(row);


                row = table.NewRow();
                // The label and total sit in columns 6 and 7, under the sensitivity and
                // contribution columns.
                row[6] = "√Σ(ci·ui)²";
                row[7] = Math.Sqrt(u_y);
                table.Rows.Add(row);
                return new List<UncertaintyTable>() { new UncertaintyTable() { Table = table } };
            }

            // User-entered mode has no per-source breakdown, so no table is produced.
            return null;
        }

        protected virtual DataTable UpdateOutputTable()
        {
            // get the required table with formatted columns
            DataTable table = CommonFunctions.CreateOutputTableAndColumns();

            // Build rows
            // 1st Row 
            Enum unit = GetInput(DENSITY).Units;
            // Values and absolute uncertainties are shown in the unit currently set on the density
            // input, with that unit's description as the symbol, so the columns stay comparable
            // when the unit changes.
            string symbol = EnumHelper.GetDescription(unit);
            DataRow row = table.NewRow();
            row[0] = "ρl";
            row[1] = DENSITY;
            row[2] = $"{GetInput(DENSITY).InputUnit[unit]} {symbol}";
            row[3] = $"{GetOutput(STANDARD_ABSOLUTE_DENSITY).OutputUnit[unit]} {symbol}";
            row[4] = "Normal";
            row[5] = (double)GetInput(KFACTOR).InputUnit;
            row[6] = $"{GetOutput(EXPANDED_ABSOLUTE_DENSITY).OutputUnit[unit]} {symbol}"; ;
            // The relative uncertainty is converted to percent explicitly before the % sign is
            // appended.
            row[7] = GetOutput(EXPANDED_RELATIVE_DENSITY).OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(row);

            // 2nd Row 
            unit = GetInput(STANDARD_DENSITY).Units;
            // The second row repeats the layout for the standard density, using the unit currently
            // set on the StdDensity input.
            symbol = EnumHelper.GetDescription(unit);
            row = table.NewRow();
            row[0] = "ρb";
            row[1] = "Standard density";
            row[2] = $"{GetInput(STANDARD_DENSITY).InputUnit[unit]} {symbol}";
            row[3] = $"{GetOutput("StdAbsStdDensity").OutputUnit[unit]} {symbol}";
            row[4] = "Normal";
            row[5] = (double)GetInput(KFACTOR).InputUnit;
            row[6] = $"{GetOutput("ExpAbsStdDensity").OutputUnit[unit]} {symbol}"; ;
            row[7] = GetOutput("ExpRelStdDensity").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(row);

            // End Blocks
            return table;
        }
    }
}
