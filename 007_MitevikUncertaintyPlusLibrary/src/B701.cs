/*
 * Computes flow-rate uncertainty budgets for a volume prover, a master meter, or a prover whose
 * result feeds the master meter's calibration term, as picked in the "Prov" radio group.
 * BlockCalculations reads the registered inputs and combines each budget through
 * CommonFunctions.Fun_Comb_Unc. It returns both results together with the value, divisor and
 * sensitivity arrays it used. The output lambdas and UpdateInputTable each re-run
 * BlockCalculations, so every read reflects the current inputs. UpdateInputTable lays the
 * contributions out as rows, and UpdateOutputTable reads the outputs back as percentage strings.
 * The constructor wires both updaters as delegates and runs each once.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Mitevik.UncertaintyPlus.Library
{
    public class B701 : Model.UncertaintyCalculation
    {
        /// <summary>
        /// Copied into the base-class Title, Revision and LastModified properties by the
        /// constructor.
        /// </summary>
        public const string CalcTitle = "Prover";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "05/08/2015";

        /// <summary>
        /// Holds 25 entries with a leading 0 and is passed unchanged to CommonFunctions.API_4_2
        /// with the run count for both repeatability terms; how it is indexed is decided there.
        /// </summary>
        private readonly double[] t95table =
        {
            0, 12.706, 4.303, 3.182, 2.776, 2.571, 2.447, 2.365, 2.306, 2.262, 2.228, 2.201, 2.179, 2.16, 2.145, 2.131,
            2.12, 2.11, 2.101, 2.093, 2.086, 2.08, 2.074, 2.069, 2.064
        };

        /// <summary>
        /// Companion table to t95table, also 25 entries with a leading 0, passed alongside it to
        /// every API_4_2 call.
        /// </summary>
        private readonly double[] Dtable =
        {
            0, 1.128, 1.693, 2.059, 2.326, 2.534, 2.704, 2.847, 2.97, 3.078, 3.173, 3.258, 3.336, 3.407, 3.472, 3.532,
            3.588, 3.64, 3.689, 3.735, 3.778, 3.819, 3.858, 3.895, 3.931
        };

        public B701()
        {
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsing with en-GB and useUserOverride false keeps the day/month order of
            // CalcLastModified fixed whatever the host culture or user settings are.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            // Hands both updaters to the base class through its delegate properties so the tables
            // can be rebuilt by calling them again.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // Both calls run BlockCalculations, so the inputs, the option group and kfactor must
            // already exist when this body runs; neither call uses the other's result.
            UpdateInputTable();
            UpdateOutputTable();
        }

        #region Fields
        /// <summary>
        /// Kept as a field because BlockCalculations and UpdateOutputTable read it directly instead
        /// of looking it up by name.
        /// </summary>
        private Input kfactor;
        #endregion

        #region Initialize

        #region Inputs

        protected override void InitOptionGroups()
        {
            // The three options start with the values true, false, false, so the volume prover
            // alone is the initial choice of this radio group.
            var prov = AddOptionGroup(OptionGroupType.Radio, "Prov", CalcTitle, true);
            prov.AddOption("VolProv", (object)true, true, "Volume prover");
            prov.AddOption("MM", (object)false, true, "Master meter");
            prov.AddOption("VolProvMM", (object)false, true, "Volume prover + master meter");
        }

        protected override void InitInputs()
        {
            // The default of 2 is passed as the last argument to both Fun_Comb_Unc calls and shown
            // in the coverage-factor column of each output row.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", (double)2, true, new UTScalar(), ScalarUnits.Scalar);

            // The prover percentages below become the entries of the x array in BlockCalculations,
            // in the order calibration, repeatability, T/P, drift, computation.
            var input1 = AddInput("Prover Uncertainty Parameters", "Calref_pr", "Calibration reference", 0.01, false, new UTFactor(), FactorUnits.PerCent);
            input1.Description = "";

            var input2 = AddInput("Prover Uncertainty Parameters", "TP_corr_pr", "T/P corrections", 0.02, false, new UTFactor(), FactorUnits.PerCent);
            input2.Description = "";

            var input3 = AddInput("Prover Uncertainty Parameters", "drift_pr", "Drift", 0.02, false, new UTFactor(), FactorUnits.PerCent);
            input3.Description = "";

            var input4 = AddInput("Prover Uncertainty Parameters", "Comp_pr", "Computation", 0.001, false, new UTFactor(), FactorUnits.PerCent);
            input4.Description = "";

            // Stored as a double; BlockCalculations truncates it to an int before use, so 3.9 runs
            // count as 3.
            var input5 = AddInput("Prover Volume Calibration Data", "Cal_runs_pr", "Calibration runs", (double)3, false, new UTScalar(), ScalarUnits.Scalar);
            input5.Description = "";

            var input6 = AddInput("Prover Volume Calibration Data", "Ror_pr", "Range of results", 0.01, false, new UTFactor(), FactorUnits.PerCent);
            input6.Description = "";

            // The master meter inputs carry no Description; Calref_mm, Lin_mm and Inst_mm are read
            // only when the combined option is off.
            AddInput("Master Meter Uncertainty Parameters", "Calref_mm", "Calibration reference", 0.1, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "Lin_mm", "Linearity", 0.04, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "Inst_mm", "Installation effects", 0.1, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "TP_corr_mm", "T/P corrections", 0.02, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "drift_mm", "Drift", 0.02, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "Pul_mm", "Pulse count", 0.01, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "Comp_mm", "Computation", 0.001, false, new UTFactor(), FactorUnits.PerCent);

            // Cal_runs_mm and Ror_mm are read only in combined mode, where they supply the master
            // meter repeatability term.
            var input7 = AddInput("Master Meter Proving Data", "Cal_runs_mm", "Calibration runs", (double)5, false, new UTScalar(), ScalarUnits.Scalar);
            input7.Description = "";

            var input8 = AddInput("Master Meter Proving Data", "Ror_mm", "Range of results", 0.05, false, new UTFactor(), FactorUnits.PerCent);
            input8.Description = "";
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Each lambda re-runs the whole BlockCalculations; outer index 0 is the prover result
            // and 4 the master meter result, with element 2 feeding the standard outputs and
            // element 0 the expanded ones.
            AddOutput("Outputs", "ProvStdAbsUnc", "Mass", () => BlockCalculations()[0][2], false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "ProvExpAbsUnc", "Mass", () => BlockCalculations()[0][0], false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "MMStdAbsUnc", "Mass", () => BlockCalculations()[4][2], false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "MMExpAbsUnc", "Mass", () => BlockCalculations()[4][0], false, new UTFactor(), FactorUnits.PerCent);
        }
        #endregion

        #region Option Activations
        protected override void InitActivations()
        {
            var GSVP = GetOptionGroup("Prov").GetOption("VolProv");
            GSVP.Activates(GetInput("Calref_pr"));
            GSVP.Activates(GetInput("TP_corr_pr"));
            GSVP.Activates(GetInput("drift_pr"));
            GSVP.Activates(GetInput("Comp_pr"));
            GSVP.Activates(GetInput("Cal_runs_pr"));
            GSVP.Activates(GetInput("Ror_pr"));

            // The master-meter-only option activates the meter's own calibration, linearity and
            // installation inputs, which are the ones its else branch in BlockCalculations reads.
            var GSMM = GetOptionGroup("Prov").GetOption("MM");
            GSMM.Activates(GetInput("TP_corr_mm"));
            GSMM.Activates(GetInput("drift_mm"));
            GSMM.Activates(GetInput("Pul_mm"));
            GSMM.Activates(GetInput("Comp_mm"));
            GSMM.Activates(GetInput("Calref_mm"));
            GSMM.Activates(GetInput("Lin_mm"));
            GSMM.Activates(GetInput("Inst_mm"));

            // The combined option activates every prover input and the shared meter inputs, plus
            // Cal_runs_mm and Ror_mm, but not Calref_mm, Lin_mm or Inst_mm. This mirrors
            // BlockCalculations, where combined mode takes calibration from the prover result and
            // repeatability from the meter runs.
            var GSVPMM = GetOptionGroup("Prov").GetOption("VolProvMM");
            GSVPMM.Activates(GetInput("Calref_pr"));
            GSVPMM.Activates(GetInput("TP_corr_pr"));
            GSVPMM.Activates(GetInput("drift_pr"));
            GSVPMM.Activates(GetInput("Comp_pr"));
            GSVPMM.Activates(GetInput("Cal_runs_pr"));
            GSVPMM.Activates(GetInput("Ror_pr"));
            GSVPMM.Activates(GetInput("TP_corr_mm"));
            GSVPMM.Activates(GetInput("drift_mm"));
            GSVPMM.Activates(GetInput("Pul_mm"));
            GSVPMM.Activates(GetInput("Comp_mm"));
            GSVPMM.Activates(GetInput("Cal_runs_mm"));
            GSVPMM.Activates(GetInput("Ror_mm"));
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns eight arrays: prover result, x, k, p, then master meter result, x1, k1, p1. Both
        /// budgets are always computed whichever option is selected, and only the second one
        /// changes shape with the option.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // The double-to-int cast truncates, so a fractional run count is rounded toward zero
            // before it reaches API_4_2.
            var noMeasurements = (int)(double)GetInput("Cal_runs_pr").InputUnit;
            // The repeatability term is derived from the range of results and the run count and
            // sits second in x, matching the U(rep) row of the input table.
            var u_cal = CommonFunctions.API_4_2((double)GetInput("Ror_pr").InputUnit, noMeasurements, t95table, Dtable);
            var x = new[]
            {
                (double)GetInput("Calref_pr").InputUnit,
                u_cal,
                (double)GetInput("TP_corr_pr").InputUnit,
                (double)GetInput("drift_pr").InputUnit,
                (double)GetInput("Comp_pr").InputUnit
            };
            // Each entry divides the matching x value: 2 for the entries the input table labels
            // Normal, and √3 for drift, which it labels Rectangular.
            var k = new[] { 2, 2, 2, Math.Sqrt(3), 2 };
            // All sensitivities are 1, so each contribution in the input table equals value
            // divided by divisor.
            var p = new double[] { 1, 1, 1, 1, 1 };

            // resultanUnc1 is the prover result; callers read it only by index (0 and 2).
            var resultanUnc1 = CommonFunctions.Fun_Comb_Unc(x, k, p, 1, (double)kfactor.InputUnit);

            // Starts as the meter's own calibration input and is replaced by the prover result
            // when the combined option is on.
            var z_calref = (double)GetInput("Calref_mm").InputUnit;
            double[] x1;
            double[] k1;
            double[] p1;
            var z_tpcorr = (double)GetInput("TP_corr_mm").InputUnit;
            var z_drift = (double)GetInput("drift_mm").InputUnit;
            var z_pulse = (double)GetInput("Pul_mm").InputUnit;
            var z_computation = (double)GetInput("Comp_mm").InputUnit;

            if (GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                // In combined mode the prover's element 0, which the ProvExpAbsUnc output also
                // reads, becomes the meter's calibration contribution; this is the only link
                // between the two budgets.
                z_calref = resultanUnc1[0];
                var noMeasurements2 = (int)(double)GetInput("Cal_runs_mm").InputUnit;
                // Same derivation as the prover repeatability, but from the meter's own runs and
                // range; the truncation on the line above applies here too.
                var u_cal2 = CommonFunctions.API_4_2((double)GetInput("Ror_mm").InputUnit, noMeasurements2, t95table, Dtable);
                x1 = new[] { z_calref, u_cal2, z_tpcorr, z_drift, z_pulse, z_computation };
                // Six divisors: √3 for drift and pulse count, 2 for the rest, in the same order as
                // x1.
                k1 = new[] { 2, 2, 2, Math.Sqrt(3), Math.Sqrt(3), 2 };
                p1 = new double[] { 1, 1, 1, 1, 1, 1 };
            }
            else
            {
                // Runs for both the master-meter-only and the prover-only option; in the
                // prover-only case the result is computed but its table is not shown.
                var z_linearity = (double)GetInput("Lin_mm").InputUnit;
                var z_installation = (double)GetInput("Inst_mm").InputUnit;
                x1 = new[] { z_calref, z_linearity, z_installation, z_tpcorr, z_drift, z_pulse, z_computation };
                // Seven divisors aligned with x1: √3 at positions 2, 4 and 5 (installation, drift,
                // pulse), 2 elsewhere.
                k1 = new[] { 2, 2, Math.Sqrt(3), 2, Math.Sqrt(3), Math.Sqrt(3), 2 };
                p1 = new double[] { 1, 1, 1, 1, 1, 1, 1 };
            }
            var resultanUnc2 = CommonFunctions.Fun_Comb_Unc(x1, k1, p1, 1, (double)kfactor.InputUnit);
            // The positions in this array are relied on by the output lambdas and by
            // UpdateInputTable, so reordering it breaks both.
            return new[] { resultanUnc1, x, k, p, resultanUnc2, x1, k1, p1 };
        }

        /// <summary>
        /// Builds the prover table from the first budget and the master meter table from the
        /// second, then publishes only the tables the current option calls for.
        /// </summary>
        private void UpdateInputTable()
        {
            var dt = CommonFunctions.CreateInputTableAndColumns();
            var dt2 = CommonFunctions.CreateInputTableAndColumns();
            // A single BlockCalculations call gives both tables one consistent snapshot of the
            // inputs.
            var bCs = BlockCalculations();
            var x = bCs[1];
            var k = bCs[2];
            var p = bCs[3];

            // Accumulates the squared contributions so the last row can show their
            // root-sum-square.
            var num = 0.0;
            var row = dt.NewRow();
            // Columns hold symbol, name, value, distribution, divisor, value/divisor, sensitivity
            // and contribution in positions 0 to 7.
            row[0] = "U(cal)";
            row[1] = "Calibration";
            row[2] = x[0];
            row[3] = "Normal";
            row[4] = k[0];
            row[5] = x[0] / k[0];
            row[6] = p[0];
            row[7] = x[0] / k[0] * p[0];
            dt.Rows.Add(row);
            // With the default 0.01 and divisor 2, the contribution is 0.005 and adds 0.000025 to
            // num.
            num += Math.Pow((x[0] / k[0] * p[0]), 2);

            row = dt.NewRow();
            row[0] = "U(rep)";
            row[1] = "Repeatability";
            row[2] = x[1];
            row[3] = "Normal";
            row[4] = k[1];
            row[5] = x[1] / k[1];
            row[6] = p[1];
            row[7] = x[1] / k[1] * p[1];
            dt.Rows.Add(row);
            num += Math.Pow((x[1] / k[1] * p[1]), 2);

            row = dt.NewRow();
            row[0] = "U(corr)";
            row[1] = "T/P corrections";
            row[2] = x[2];
            row[3] = "Normal";
            row[4] = k[2];
            row[5] = x[2] / k[2];
            row[6] = p[2];
            row[7] = x[2] / k[2] * p[2];
            dt.Rows.Add(row);
            num += Math.Pow((x[2] / k[2] * p[2]), 2);

            row = dt.NewRow();
            row[0] = "U(drift)";
            row[1] = "Drift";
            row[2] = x[3];
            // Drift is divided by √3: the default 0.02 gives about 0.011547.
            row[3] = "Rectangular";
            row[4] = k[3];
            row[5] = x[3] / k[3];
            row[6] = p[3];
            row[7] = x[3] / k[3] * p[3];
            dt.Rows.Add(row);
            num += Math.Pow((x[3] / k[3] * p[3]), 2);

            row = dt.NewRow();
            row[0] = "U(comp)";
            row[1] = "Computation";
            row[2] = x[4];
            row[3] = "Normal";
            row[4] = k[4];
            row[5] = x[4] / k[4];
            row[6] = p[4];
            row[7] = x[4] / k[4] * p[4];
            dt.Rows.Add(row);
            num += Math.Pow((x[4] / k[4] * p[4]), 2);

            // An empty row separates the contributions from the summary row.
            row = dt.NewRow();
            dt.Rows.Add(row);

            // Leaving out repeatability, the defaults give 0.000025 + 0.0001 + 0.000133 +
            // 0.00000025 ≈ 0.000259, whose square root is about 0.0161.
            row = dt.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(num);
            dt.Rows.Add(row);

            var x2 = bCs[5];
            var k2 = bCs[6];
            var p2 = bCs[7];
            // Resets the running sum so the meter table's total excludes the prover rows.
            num = 0.0;
            // Must test the same option as BlockCalculations, because x2, k2 and p2 have six
            // entries in combined mode and seven otherwise.
            if (GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                row = dt2.NewRow();
                row[0] = "U(cal)";
                row[1] = "Calibration";
                // In this branch x2[0] is the prover result, not the Calref_mm input.
                row[2] = x2[0];
                row[3] = "Normal";
                row[4] = k2[0];
                row[5] = x2[0] / k2[0];
                row[6] = p2[0];
                row[7] = x2[0] / k2[0] * p2[0];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[0] / k2[0] * p2[0]), 2);

                row = dt2.NewRow();
                row[0] = "U(rep)";
                row[1] = "Repeatability";
                row[2] = x2[1];
                row[3] = "Normal";
                row[4] = k2[1];
                row[5] = x2[1] / k2[1];
                row[6] = p2[1];
                row[7] = x2[1] / k2[1] * p2[1];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[1] / k2[1] * p2[1]), 2);

                row = dt2.NewRow();
                row[0] = "U(corr)";
                row[1] = "T/P corrections";
                row[2] = x2[2];
                row[3] = "Normal";
                row[4] = k2[2];
                row[5] = x2[2] / k2[2];
                row[6] = p2[2];
                row[7] = x2[2] / k2[2] * p2[2];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[2] / k2[2] * p2[2]), 2);

                row = dt2.NewRow();
                row[0] = "U(drift)";
                row[1] = "Drift";
                row[2] = x2[3];
                row[3] = "Rectangular";
                row[4] = k2[3];
                row[5] = x2[3] / k2[3];
                row[6] = p2[3];
                row[7] = x2[3] / k2[3] * p2[3];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[3] / k2[3] * p2[3]), 2);

                row = dt2.NewRow();
                row[0] = "U(pulse)";
                row[1] = "Pulse count";
                row[2] = x2[4];
                row[3] = "Rectangular";
                row[4] = k2[4];
                row[5] = x2[4] / k2[4];
                row[6] = p2[4];
                row[7] = x2[4] / k2[4] * p2[4];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[4] / k2[4] * p2[4]), 2);

                row = dt2.NewRow();
                row[0] = "U(comp)";
                row[1] = "Computation";
                row[2] = x2[5];
                row[3] = "Normal";
                row[4] = k2[5];
                row[5] = x2[5] / k2[5];
                row[6] = p2[5];
                row[7] = x2[5] / k2[5] * p2[5];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[5] / k2[5] * p2[5]), 2);
            }
            else
            {
                // Seven rows follow the x1 order of the non-combined branch: calibration,
                // linearity, installation, T/P, drift, pulse, computation.
                row = dt2.NewRow();
                row[0] = "U(cal)";
                row[1] = "Calibration";
                row[2] = x2[0];
                row[3] = "Normal";
                row[4] = k2[0];
                row[5] = x2[0] / (k2[0]);
                row[6] = p2[0];
                row[7] = x2[0] / k2[0] * p2[0];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[0] / k2[0] * p2[0]), 2);

                row = dt2.NewRow();
                row[0] = "U(lin)";
                row[1] = "Linearity";
                row[2] = x2[1];
                row[3] = "Normal";
                row[4] = k2[1];
                row[5] = x2[1] / k2[1];
                row[6] = p2[1];
                row[7] = x2[1] / k2[1] * p2[1];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[1] / k2[1] * p2[1]), 2);

                row = dt2.NewRow();
                row[0] = "U(inst)";
                row[1] = "Installation effects";
                row[2] = x2[2];
                row[3] = "Normal";
                row[4] = k2[2];
                row[5] = x2[2] / k2[2];
                row[6] = p2[2];
                row[7] = x2[2] / k2[2] * p2[2];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[2] / k2[2] * p2[2]), 2);

                row = dt2.NewRow();
                row[0] = "U(corr)";
                row[1] = "T/P corrections";
                row[2] = x2[3];
                row[3] = "Normal";
                row[4] = k2[3];
                row[5] = x2[3] / (k2[3]);
                row[6] = p2[3];
                row[7] = x2[3] / k2[3] * p2[3];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[3] / k2[3] * p2[3]), 2);

                row = dt2.NewRow();
                row[0] = "U(drift)";
                row[1] = "Drift";
                row[2] = x2[4];
                row[3] = "Rectangular";
                row[4] = k2[4];
                row[5] = x2[4] / k2[4];
                row[6] = p2[4];
                row[7] = x2[4] / k2[4] * p2[4];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[4] / k2[4] * p2[4]), 2);

                row = dt2.NewRow();
                row[0] = "U(pulse)";
                row[1] = "Pulse count";
                row[2] = x2[5];
                row[3] = "Rectangular";
                row[4] = k2[5];
                row[5] = x2[5] / k2[5];
                row[6] = p2[5];
                row[7] = x2[5] / k2[5] * p2[5];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[5] / k2[5] * p2[5]), 2);

                row = dt2.NewRow();
                row[0] = "U(comp)";
                row[1] = "Computation";
                row[2] = x2[6];
                row[3] = "Normal";
                row[4] = k2[6];
                row[5] = x2[6] / k2[6];
                row[6] = p2[6];
                row[7] = x2[6] / k2[6] * p2[6];
                dt2.Rows.Add(row);
                num += Math.Pow((x2[6] / k2[6] * p2[6]), 2);
            }

            // Spacer and summary rows are added to the meter table after either branch, so both
            // layouts end the same way.
            row = dt2.NewRow();
            dt2.Rows.Add(row);

            row = dt2.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(num);
            dt2.Rows.Add(row);

            var lis_inputtable = new List<UncertaintyTable>();
            // The prover table is listed for the prover-only and combined options, and comes first
            // when both tables appear.
            if (GetOptionGroup("Prov").GetOption("VolProv").BoolValue || GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                lis_inputtable.Add(new UncertaintyTable()
                {
                    Name = "Prover volume flow rate",
                    Table = dt,
                });
            }
            // The meter table is listed for the master-meter-only and combined options; with no
            // option true the list stays empty.
            if (GetOptionGroup("Prov").GetOption("MM").BoolValue || GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                lis_inputtable.Add(new UncertaintyTable()
                {
                    Name = "Master meter volume flow rate",
                    Table = dt2,
                });
            }
            InputTables = lis_inputtable;
        }

        private void UpdateOutputTable()
        {
            var fillTable = CommonFunctions.CreateOutputTableAndColumns();
            // Column 7 is removed before column 2 so that removing the first does not shift the
            // index of the second.
            fillTable.Columns.RemoveAt(7);
            fillTable.Columns.RemoveAt(2);

            if (GetOptionGroup("Prov").GetOption("VolProv").BoolValue || GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                var row = fillTable.NewRow();
                // After the two removals, positions 0 to 5 are the remaining columns, filled with
                // symbol, name, standard value, distribution, coverage factor and expanded value.
                row[0] = "qv";
                row[1] = "Prover volume flow rate";
                // The output is read in percent and written as text with a " %" suffix rather than
                // as a number.
                row[2] = GetOutput("ProvStdAbsUnc").OutputUnit[FactorUnits.PerCent] + " %";
                row[3] = "Normal";
                // Shows the same kfactor passed to Fun_Comb_Unc, so a changed coverage factor
                // appears in every row.
                row[4] = (double)kfactor.InputUnit;
                row[5] = GetOutput("ProvExpAbsUnc").OutputUnit[FactorUnits.PerCent] + " %";
                fillTable.Rows.Add(row);
            }
            if (GetOptionGroup("Prov").GetOption("MM").BoolValue || GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                var row = fillTable.NewRow();
                row[0] = "qs";
                row[1] = "Master meter volume flow rate";
                row[2] = GetOutput("MMStdAbsUnc").OutputUnit[FactorUnits.PerCent] + " %";
                row[3] = "Normal";
                row[4] = (double)kfactor.InputUnit;
                row[5] = GetOutput("MMExpAbsUnc").OutputUnit[FactorUnits.PerCent] + " %";
                fillTable.Rows.Add(row);
            }

            OutputTable = fillTable;
        }
    }
}
