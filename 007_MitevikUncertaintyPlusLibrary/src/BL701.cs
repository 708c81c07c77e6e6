/*
 * Works out a combined and an expanded uncertainty for a volume prover, a master meter, or a
 * master meter calibrated against the prover, chosen by the "Prov" option group. BlockCalculations
 * is the single place where the numbers are derived: it reads the active inputs, runs the
 * repeatability helper and the combining helper, and returns every intermediate array in a fixed
 * order. The output lambdas, UpdateInputTable and UpdateOutputTable all call it again instead of
 * keeping results, so every read recomputes from the current inputs. The two Update methods turn
 * those arrays into the budget tables and the summary table that the base class holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Registers options, inputs and outputs through the UncertaintyCalculation overrides and keeps
    /// no cached results; the only state it keeps is the k-factor input and the two lookup tables.
    /// </summary>
    public class BL701 : UncertaintyCalculation
    {
        public const string CalcTitle = "Prover";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "05/08/2015";

        /// <summary>
        /// Kept as a field because BlockCalculations and UpdateOutputTable both need the coverage
        /// factor, and this avoids a lookup by key each time.
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// Lookup table with 25 entries, indices 0 to 24, with zero at index 0. It is passed with
        /// Dtable to CommonFunctions.API_4_2, and that helper is what reads it.
        /// </summary>
        private double[] t95table =
        {
            0, 12.706, 4.303, 3.182, 2.776, 2.571, 2.447, 2.365, 2.306, 2.262, 2.228, 2.201, 2.179, 2.16, 2.145, 2.131,
            2.12, 2.11, 2.101, 2.093, 2.086, 2.08, 2.074, 2.069, 2.064
        };

        /// <summary>
        /// Companion table to t95table, also 25 entries with zero at index 0. Both tables go into
        /// every API_4_2 call, for the prover and for the master meter.
        /// </summary>
        private double[] Dtable =
        {
            0, 1.128, 1.693, 2.059, 2.326, 2.534, 2.704, 2.847, 2.97, 3.078, 3.173, 3.258, 3.336, 3.407, 3.472, 3.532,
            3.588, 3.64, 3.689, 3.735, 3.778, 3.819, 3.858, 3.895, 3.931
        };

        /// <summary>
        /// Sets the reference, title and revision metadata, then hooks up the two table builders so
        /// the base class can call them again later.
        /// </summary>
        public BL701()
        {
            this.UncertaintyRef = "BL-701";
            this.Title = CalcTitle;
            this.Revision = BL701.CalcRevision;
            // The date text is parsed with a fixed en-GB culture, so the day and month order does
            // not depend on the culture of the machine it runs on.
            this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // Both tables are built once here so they exist before the first recalculation. These
            // calls read inputs and options, so they rely on those already being registered when
            // the constructor body runs.
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// Declares a single radio group named "Prov" with three options. Every other method looks
        /// up these keys by string, so renaming one means changing every GetOption call as well.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup optGroupProver = AddOptionGroup(Mitevik.Pelrevo.Calculation.OptionGroupType.Radio, "Prov", CalcTitle, true);
            optGroupProver.AddOption("VolProv", true, true, "Volume prover");
            optGroupProver.AddOption("MM", false, true, "Master meter");
            optGroupProver.AddOption("VolProvMM", false, true, "Volume prover + master meter");
        }

        /// <summary>
        /// Declares all inputs of both blocks, grouped by section. Percentage inputs use UTFactor
        /// with PerCent units, and run counts are plain scalars. Each key string must match the
        /// keys read in BlockCalculations and InitActivations.
        /// </summary>
        protected override void InitInputs()
        {
            // General
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
            // Prover Uncertainty Parameters
            AddInput("Prover Uncertainty Parameters", "Calref_pr", "Calibration reference", 0.01, false, new UTFactor(),
                FactorUnits.PerCent).Description = "";
            AddInput("Prover Uncertainty Parameters", "TP_corr_pr", "T/P corrections", 0.02, false, new UTFactor(),
                FactorUnits.PerCent).Description = "";
            AddInput("Prover Uncertainty Parameters", "drift_pr", "Drift", 0.02, false, new UTFactor(), FactorUnits.PerCent).Description =
                "";
            AddInput("Prover Uncertainty Parameters", "Comp_pr", "Computation", 0.001, false, new UTFactor(),
                FactorUnits.PerCent).Description = "";
            // Calibration Data for API MPMS 4.2 Repeatability Calculation
            AddInput("Calibration Data for API MPMS 4.2 Repeatability Calculation", "Cal_runs_pr", "Calibration runs",
                3.0, false, new UTScalar(), ScalarUnits.Scalar).Description = "";
            AddInput("Calibration Data for API MPMS 4.2 Repeatability Calculation", "Ror_pr", "Range of results", 0.01,
                false, new UTFactor(), FactorUnits.PerCent).Description = "";
            // Master Meter Uncertainty Parameters
            AddInput("Master Meter Uncertainty Parameters", "Calref_mm", "Calibration reference", 0.1, false, new UTFactor(),
                FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "Lin_mm", "Linearity", 0.04, false, new UTFactor(),
                FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "Inst_mm", "Installation effects", 0.1, false, new UTFactor(),
                FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "TP_corr_mm", "T/P corrections", 0.02, false, new UTFactor(),
                FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "drift_mm", "Drift", 0.02, false, new UTFactor(),
                FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "Pul_mm", "Pulse count", 0.01, false, new UTFactor(),
                FactorUnits.PerCent);
            AddInput("Master Meter Uncertainty Parameters", "Comp_mm", "Computation", 0.001, false, new UTFactor(),
                FactorUnits.PerCent);
            // Master Meter Calibration Data for API MPMS 4.2 Repeatability Calculation
            AddInput("Master Meter Calibration Data for API MPMS 4.2 Repeatability Calculation", "Cal_runs_mm",
                "Calibration runs", 5.0, false, new UTScalar(), ScalarUnits.Scalar).Description = "";
            AddInput("Master Meter Calibration Data for API MPMS 4.2 Repeatability Calculation", "Ror_mm",
                "Range of results", 0.05, false, new UTFactor(), FactorUnits.PerCent).Description = "";
        }

        /// <summary>
        /// No constants are registered; every fixed value is written as a literal in
        /// BlockCalculations.
        /// </summary>
        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Each output is a lambda that calls BlockCalculations afresh. Within the
        /// combined-uncertainty array that the helper returns, index 2 is shown as the standard
        /// value and index 0 as the expanded value, for both the prover block [0] and the master
        /// meter block [4].
        /// </summary>
        protected override void InitOutputs()
        {
            AddOutput("Outputs", "ProvStdAbsUnc", "Mass", () => this.BlockCalculations()[0][2], true, new UTFactor(),
                FactorUnits.PerCent);
            AddOutput("Outputs", "ProvExpAbsUnc", "Mass", () => this.BlockCalculations()[0][0], true, new UTFactor(),
                FactorUnits.PerCent);
            AddOutput("Outputs", "MMStdAbsUnc", "Mass", () => this.BlockCalculations()[4][2], true, new UTFactor(),
                FactorUnits.PerCent);
            AddOutput("Outputs", "MMExpAbsUnc", "Mass", () => this.BlockCalculations()[4][0], true, new UTFactor(),
                FactorUnits.PerCent);
        }

        /// <summary>
        /// Links each option to the inputs it enables. "MM" enables Calref_mm, Lin_mm and Inst_mm
        /// but not the run count or range. "VolProvMM" does the reverse for the master meter,
        /// because in that mode BlockCalculations takes the calibration reference from the prover
        /// result and repeatability from Cal_runs_mm and Ror_mm.
        /// </summary>
        protected override void InitActivations()
        {
            Option pro_opt = GetOptionGroup("Prov").GetOption("VolProv");
            pro_opt.Activates(GetInput("Calref_pr"));
            pro_opt.Activates(GetInput("TP_corr_pr"));
            pro_opt.Activates(GetInput("drift_pr"));
            pro_opt.Activates(GetInput("Comp_pr"));
            pro_opt.Activates(GetInput("Cal_runs_pr"));
            pro_opt.Activates(GetInput("Ror_pr"));
            Option mm_opt = GetOptionGroup("Prov").GetOption("MM");
            mm_opt.Activates(GetInput("TP_corr_mm"));
            mm_opt.Activates(GetInput("drift_mm"));
            mm_opt.Activates(GetInput("Pul_mm"));
            mm_opt.Activates(GetInput("Comp_mm"));
            mm_opt.Activates(GetInput("Calref_mm"));
            mm_opt.Activates(GetInput("Lin_mm"));
            mm_opt.Activates(GetInput("Inst_mm"));
            Option pro_mm_opt = GetOptionGroup("Prov").GetOption("VolProvMM");
            pro_mm_opt.Activates(GetInput("Calref_pr"));
            pro_mm_opt.Activates(GetInput("TP_corr_pr"));
            pro_mm_opt.Activates(GetInput("drift_pr"));
            pro_mm_opt.Activates(GetInput("Comp_pr"));
            pro_mm_opt.Activates(GetInput("Cal_runs_pr"));
            pro_mm_opt.Activates(GetInput("Ror_pr"));
            pro_mm_opt.Activates(GetInput("TP_corr_mm"));
            pro_mm_opt.Activates(GetInput("drift_mm"));
            pro_mm_opt.Activates(GetInput("Pul_mm"));
            pro_mm_opt.Activates(GetInput("Comp_mm"));
            pro_mm_opt.Activates(GetInput("Cal_runs_mm"));
            pro_mm_opt.Activates(GetInput("Ror_mm"));
        }

        /// <summary>
        /// Computes both blocks whichever option is selected, so prover inputs are read even in
        /// master-meter-only mode. It returns eight arrays in this order: prover result,
        /// uncertainties, divisors, sensitivities, then the same four for the master meter. The
        /// Update methods and the outputs depend on this order.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // The run count is stored as a double. The double-then-int cast truncates it, so 3.9
            // runs becomes 3, and that integer is what goes to API_4_2 together with both lookup
            // tables.
            int dof_pr = (int) (double) this.GetInput("Cal_runs_pr").InputUnit;
            double calib_pr = CommonFunctions.API_4_2((double) this.GetInput("Ror_pr").InputUnit, dof_pr, this.t95table, this.Dtable);
            double[] unc_pr =
            {
                (double) this.GetInput("Calref_pr").InputUnit, calib_pr, (double) this.GetInput("TP_corr_pr").InputUnit,
                (double) this.GetInput("drift_pr").InputUnit, (double) this.GetInput("Comp_pr").InputUnit
            };
            // Divisors match the element order of unc_pr. Drift uses √3 as a rectangular term and
            // the rest use 2. For example, a drift of 0.02 gives 0.02/√3 ≈ 0.01155.
            double[] mul_pr = {2.0, 2.0, 2.0, Math.Sqrt(3.0), 2.0};
            // Every sensitivity is 1, so each term enters the combination at its own weight.
            double[] sens_pr = {1.0, 1.0, 1.0, 1.0, 1.0};
            double[] _qv =
                CommonFunctions.Fun_Comb_Unc(unc_pr, mul_pr, sens_pr, 1.0, (double) this.kfactor.InputUnit);
            double[] unc_mm;
            double[] mul_mm;
            double[] sens_mm;
            // These are read before the branch because both master meter layouts use them.
            // calref_mm may then be overwritten in the combined mode.
            double calref_mm = (double) this.GetInput("Calref_mm").InputUnit;
            double tp_corr_mm = (double) this.GetInput("TP_corr_mm").InputUnit;
            double drift_mm = (double) this.GetInput("drift_mm").InputUnit;
            double pul_mm = (double) this.GetInput("Pul_mm").InputUnit;
            double comp_mm = (double) this.GetInput("Comp_mm").InputUnit;
            // Only the combined option changes the layout. Both "MM" and "VolProv" take the else
            // branch, so the master meter block is also computed when only the prover is shown.
            if (this.GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                // Do API 4.2 repeatability
                calref_mm = _qv[0];
                int dof_mm = (int) (double) this.GetInput("Cal_runs_mm").InputUnit;
                double calib_mm = CommonFunctions.API_4_2((double) this.GetInput("Ror_mm").InputUnit, dof_mm, this.t95table, this.Dtable);
                // Six terms in the order cal, repeatability, T/P, drift, pulse, computation.
                // mul_mm and sens_mm must keep the same length and order.
                unc_mm = new[]
                {
                    calref_mm, calib_mm, tp_corr_mm, drift_mm, pul_mm, comp_mm
                };
                mul_mm = new[]
                {
                    2.0, 2.0, 2.0, Math.Sqrt(3.0), Math.Sqrt(3.0), 2.0
                };
                sens_mm = new[]
                {
                    1.0, 1.0, 1.0, 1.0, 1.0, 1.0
                };
            }
            else
            {
                // Without the prover link, linearity and installation effects take the place of
                // the repeatability term, which gives seven terms: cal, lin, inst, T/P, drift,
                // pulse, computation.
                double lin_mm = (double) this.GetInput("Lin_mm").InputUnit;
                double inst_mm = (double) this.GetInput("Inst_mm").InputUnit;
                unc_mm = new[]
                {
                    calref_mm, lin_mm, inst_mm, tp_corr_mm, drift_mm, pul_mm, comp_mm
                };
                mul_mm = new[]
                {
                    2.0, 2.0, Math.Sqrt(3.0), 2.0, Math.Sqrt(3.0), Math.Sqrt(3.0), 2.0
                };
                sens_mm = new[]
                {
                    1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0
                };
            }
            // Same combination as the prover block, but over the array layout chosen above and
            // with the same k-factor.
            double[] _qs = CommonFunctions.Fun_Comb_Unc(unc_mm, mul_mm, sens_mm, 1.0, (double) this.kfactor.InputUnit);
            // Returns fresh arrays built in this call, so callers can change them without
            // affecting later calculations.
            return new[] {_qv, unc_pr, mul_pr, sens_pr, _qs, unc_mm, mul_mm, sens_mm};
        }

        /// <summary>
        /// Builds one budget table per block from BlockCalculations. Each row shows the
        /// uncertainty, distribution, divisor, u = U/divisor, sensitivity, and contribution c·u.
        /// Each table ends with a blank row and then a root-sum-square row.
        /// </summary>
        private void UpdateInputTable()
        {
            var provInputs = CommonFunctions.CreateInputTableAndColumns();
            var mmInputs = CommonFunctions.CreateInputTableAndColumns();
            FactorUnits uPerc = FactorUnits.PerCent;
            string unit = " " + uPerc.GetDescription();
            // Calls BlockCalculations once and reuses the result for both tables, so both come
            // from the same input snapshot.
            double[][] uncRows = BlockCalculations();
            // Prover inputs
            double[] pr_unc = uncRows[1];
            // Converts the prover uncertainties in place from decimal to percent for display. This
            // only changes this call's arrays, not the values that the outputs read.
            for (int i = 0; i < pr_unc.Length; i++)
            {
                pr_unc[i] = new UTFactor().Convert(pr_unc[i], FactorUnits.Decimal, uPerc);
            }

            double[] pr_mul = uncRows[2];
            double[] pr_sens = uncRows[3];
            // Running sum of squared contributions. For example, a term of 0.01 with divisor 2
            // adds (0.005)² = 0.000025.
            double pr_resSum = 0.0;
            var row = provInputs.NewRow();
            row[0] = "U(cal)";
            row[1] = "Calibration";
            row[2] = pr_unc[0] + unit;
            row[3] = "Normal";
            row[4] = pr_mul[0];
            row[5] = (pr_unc[0]/pr_mul[0]) + unit;
            row[6] = pr_sens[0];
            row[7] = (pr_unc[0]/pr_mul[0])*pr_sens[0] + unit;
            provInputs.Rows.Add(row);
            // The squared term must be added after each row so that the final row equals
            // √Σ(ci·ui)². Adding a row without its square would leave the total out of step with
            // the table.
            pr_resSum += Math.Pow((pr_unc[0]/pr_mul[0])*pr_sens[0], 2.0);
            row = provInputs.NewRow();
            row[0] = "U(rep)";
            row[1] = "Repeatability";
            row[2] = pr_unc[1] + unit;
            row[3] = "Normal";
            row[4] = pr_mul[1];
            row[5] = (pr_unc[1]/pr_mul[1]) + unit;
            row[6] = pr_sens[1];
            row[7] = (pr_unc[1]/pr_mul[1])*pr_sens[1] + unit;
            provInputs.Rows.Add(row);
            pr_resSum += Math.Pow((pr_unc[1]/pr_mul[1])*pr_sens[1], 2.0);
            row = provInputs.NewRow();
            row[0] = "U(corr)";
            row[1] = "T/P corrections";
            row[2] = pr_unc[2] + unit;
            row[3] = "Normal";
            row[4] = pr_mul[2];
            row[5] = (pr_unc[2]/pr_mul[2]) + unit;
            row[6] = pr_sens[2];
            row[7] = (pr_unc[2]/pr_mul[2])*pr_sens[2] + unit;
            provInputs.Rows.Add(row);
            pr_resSum += Math.Pow((pr_unc[2]/pr_mul[2])*pr_sens[2], 2.0);
            row = provInputs.NewRow();
            row[0] = "U(drift)";
            row[1] = "Drift";
            row[2] = pr_unc[3] + unit;
            row[3] = "Rectangular";
            row[4] = pr_mul[3];
            row[5] = (pr_unc[3]/pr_mul[3]) + unit;
            row[6] = pr_sens[3];
            row[7] = (pr_unc[3]/pr_mul[3])*pr_sens[3] + unit;
            provInputs.Rows.Add(row);
            pr_resSum += Math.Pow((pr_unc[3]/pr_mul[3])*pr_sens[3], 2.0);
            row = provInputs.NewRow();
            row[0] = "U(comp)";
            row[1] = "Computation";
            row[2] = pr_unc[4] + unit;
            row[3] = "Normal";
            row[4] = pr_mul[4];
            row[5] = (pr_unc[4]/pr_mul[4]) + unit;
            row[6] = pr_sens[4];
            row[7] = (pr_unc[4]/pr_mul[4])*pr_sens[4] + unit;
            provInputs.Rows.Add(row);
            pr_resSum += Math.Pow((pr_unc[4]/pr_mul[4])*pr_sens[4], 2.0);
            row = provInputs.NewRow();
            // An empty row acts as a visual spacer before the total.
            provInputs.Rows.Add(row);
            row = provInputs.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // Stored as a bare number without the unit suffix, unlike the per-row string values.
            row[7] = Math.Sqrt(pr_resSum);
            provInputs.Rows.Add(row);
            
            // MM Inputs
            double[] mm_unc = uncRows[5];
            // Same in-place percent conversion for the master meter array, whose length is 6 or 7
            // depending on the branch taken in BlockCalculations.
            for (int i = 0; i < mm_unc.Length; i++)
            {
                mm_unc[i] = new UTFactor().Convert(mm_unc[i], FactorUnits.Decimal, uPerc);
            }

            double[] mm_mul = uncRows[6];
            double[] mm_sens = uncRows[7];
            double mm_resSum = 0.0;
            // The row layout must match the array order BlockCalculations chose for the same
            // option. Here index 1 is repeatability and index 4 is pulse count.
            if (this.GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                row = mmInputs.NewRow();
                row[0] = "U(cal)";
                row[1] = "Calibration";
                row[2] = mm_unc[0] + unit;
                row[3] = "Normal";
                row[4] = mm_mul[0];
                row[5] = (mm_unc[0]/mm_mul[0]) + unit;
                row[6] = mm_sens[0];
                row[7] = (mm_unc[0]/mm_mul[0])*mm_sens[0] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[0]/mm_mul[0])*mm_sens[0], 2.0);
                row = mmInputs.NewRow();
                row[0] = "U(rep)";
                row[1] = "Repeatability";
                row[2] = mm_unc[1] + unit;
                row[3] = "Normal";
                row[4] = mm_mul[1];
                row[5] = (mm_unc[1]/mm_mul[1]) + unit;
                row[6] = mm_sens[1];
                row[7] = (mm_unc[1]/mm_mul[1])*mm_sens[1] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[1]/mm_mul[1])*mm_sens[1], 2.0);
                row = mmInputs.NewRow();
                row[0] = "U(corr)";
                row[1] = "T/P corrections";
                row[2] = mm_unc[2] + unit;
                row[3] = "Normal";
                row[4] = mm_mul[2];
                row[5] = (mm_unc[2]/mm_mul[2]) + unit;
                row[6] = mm_sens[2];
                row[7] = (mm_unc[2]/mm_mul[2])*mm_sens[2] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[2]/mm_mul[2])*mm_sens[2], 2.0);
                row = mmInputs.NewRow();
                row[0] = "U(drift)";
                row[1] = "Drift";
                row[2] = mm_unc[3] + unit;
                // Drift is labelled Rectangular because its divisor at mul_mm[3] is √3 in this
                // layout.
                row[3] = "Rectangular";
                row[4] = mm_mul[3];
                row[5] = (mm_unc[3]/mm_mul[3]) + unit;
                row[6] = mm_sens[3];
                row[7] = (mm_unc[3]/mm_mul[3])*mm_sens[3] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[3]/mm_mul[3])*mm_sens[3], 2.0);
                row = mmInputs.NewRow();
                row[0] = "U(pulse)";
                row[1] = "Pulse count";
                row[2] = mm_unc[4] + unit;
                row[3] = "Rectangular";
                row[4] = mm_mul[4];
                row[5] = (mm_unc[4]/mm_mul[4]) + unit;
                row[6] = mm_sens[4];
                row[7] = (mm_unc[4]/mm_mul[4])*mm_sens[4] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[4]/mm_mul[4])*mm_sens[4], 2.0);
                row = mmInputs.NewRow();
                row[0] = "U(comp)";
                row[1] = "Computation";
                row[2] = mm_unc[5] + unit;
                row[3] = "Normal";
                row[4] = mm_mul[5];
                row[5] = (mm_unc[5]/mm_mul[5]) + unit;
                row[6] = mm_sens[5];
                row[7] = (mm_unc[5]/mm_mul[5])*mm_sens[5] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[5]/mm_mul[5])*mm_sens[5], 2.0);
            }
            else
            {
                row = mmInputs.NewRow();
                row[0] = "U(cal)";
                row[1] = "Calibration";
                row[2] = mm_unc[0] + unit;
                row[3] = "Normal";
                row[4] = mm_mul[0];
                row[5] = (mm_unc[0]/mm_mul[0]) + unit;
                row[6] = mm_sens[0];
                row[7] = (mm_unc[0]/mm_mul[0])*mm_sens[0] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[0]/mm_mul[0])*mm_sens[0], 2.0);
                row = mmInputs.NewRow();
                row[0] = "U(lin)";
                row[1] = "Linearity";
                row[2] = mm_unc[1] + unit;
                row[3] = "Normal";
                row[4] = mm_mul[1];
                row[5] = (mm_unc[1]/mm_mul[1]) + unit;
                row[6] = mm_sens[1];
                row[7] = (mm_unc[1]/mm_mul[1])*mm_sens[1] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[1]/mm_mul[1])*mm_sens[1], 2.0);
                row = mmInputs.NewRow();
                row[0] = "U(inst)";
                row[1] = "Installation effects";
                row[2] = mm_unc[2] + unit;
                row[3] = "Rectangular";
                row[4] = mm_mul[2];
                row[5] = (mm_unc[2]/mm_mul[2]) + unit;
                row[6] = mm_sens[2];
                row[7] = (mm_unc[2]/mm_mul[2])*mm_sens[2] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[2]/mm_mul[2])*mm_sens[2], 2.0);
                row = mmInputs.NewRow();
                row[0] = "U(corr)";
                row[1] = "T/P corrections";
                row[2] = mm_unc[3] + unit;
                row[3] = "Normal";
                row[4] = mm_mul[3];
                row[5] = (mm_unc[3]/mm_mul[3]) + unit;
                row[6] = mm_sens[3];
                row[7] = (mm_unc[3]/mm_mul[3])*mm_sens[3] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[3]/mm_mul[3])*mm_sens[3], 2.0);
                row = mmInputs.NewRow();
                row[0] = "U(drift)";
                row[1] = "Drift";
                row[2] = mm_unc[4] + unit;
                row[3] = "Rectangular";
                row[4] = mm_mul[4];
                row[5] = (mm_unc[4]/mm_mul[4]) + unit;
                row[6] = mm_sens[4];
                row[7] = (mm_unc[4]/mm_mul[4])*mm_sens[4] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[4]/mm_mul[4])*mm_sens[4], 2.0);
                row = mmInputs.NewRow();
                row[0] = "U(pulse)";
                row[1] = "Pulse count";
                row[2] = mm_unc[5] + unit;
                row[3] = "Rectangular";
                row[4] = mm_mul[5];
                row[5] = (mm_unc[5]/mm_mul[5]) + unit;
                row[6] = mm_sens[5];
                row[7] = (mm_unc[5]/mm_mul[5])*mm_sens[5] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[5]/mm_mul[5])*mm_sens[5], 2.0);
                row = mmInputs.NewRow();
                row[0] = "U(comp)";
                row[1] = "Computation";
                row[2] = mm_unc[6] + unit;
                row[3] = "Normal";
                row[4] = mm_mul[6];
                row[5] = (mm_unc[6]/mm_mul[6]) + unit;
                row[6] = mm_sens[6];
                row[7] = (mm_unc[6]/mm_mul[6])*mm_sens[6] + unit;
                mmInputs.Rows.Add(row);
                mm_resSum += Math.Pow((mm_unc[6]/mm_mul[6])*mm_sens[6], 2.0);
            }
            // Spacer and total rows are added after either branch, so both layouts end the same
            // way.
            row = mmInputs.NewRow();
            mmInputs.Rows.Add(row);
            row = mmInputs.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(mm_resSum);
            mmInputs.Rows.Add(row);
            // Both tables are always built, but each is published only when its option, or the
            // combined option, is selected. This gives one or two tables.
            var tableList = new List<UncertaintyTable>();
            if (this.GetOptionGroup("Prov").GetOption("VolProv").BoolValue || this.GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                tableList.Add(new UncertaintyTable
                {
                    Name = "Prover volume flow rate",
                    Table = provInputs
                });
            }
            if (this.GetOptionGroup("Prov").GetOption("MM").BoolValue || this.GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                tableList.Add(new UncertaintyTable
                {
                    Name = "Master meter volume flow rate",
                    Table = mmInputs
                });
            }
            // Replaces the whole list, so a table from a previously selected option does not carry
            // over.
            InputTables = tableList;
        }

        /// <summary>
        /// Builds the summary table, with at most one row per block, from the four outputs and the
        /// k-factor.
        /// </summary>
        private void UpdateOutputTable()
        {
            var outputTable = CommonFunctions.CreateOutputTableAndColumns();
            // Column 7 is removed before column 2 so that the earlier removal does not shift the
            // later index. Six columns remain, indexed 0 to 5.
            outputTable.Columns.RemoveAt(7);
            outputTable.Columns.RemoveAt(2);
            DataRow row;
            // Same condition as the prover budget table, so the summary row and the budget table
            // appear together.
            if (this.GetOptionGroup("Prov").GetOption("VolProv").BoolValue || this.GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                row = outputTable.NewRow();
                row[0] = "qv";
                row[1] = "Prover volume flow rate";
                // Reading OutputUnit in PerCent triggers the output lambda and a full
                // recalculation. The text " %" is added because the value is stored as a number in
                // percent.
                row[2] = this.GetOutput("ProvStdAbsUnc").OutputUnit[FactorUnits.PerCent] + " %";
                row[3] = "Normal";
                // The coverage factor is written as a number so the table shows the k used for the
                // expanded value in column 5.
                row[4] = (double) this.kfactor.InputUnit;
                row[5] = this.GetOutput("ProvExpAbsUnc").OutputUnit[FactorUnits.PerCent] + " %";
                outputTable.Rows.Add(row);
            }

            // Same condition as the master meter budget table. In combined mode both rows appear,
            // and the qs figures already include the prover result as their calibration term.
            if (this.GetOptionGroup("Prov").GetOption("MM").BoolValue || this.GetOptionGroup("Prov").GetOption("VolProvMM").BoolValue)
            {
                row = outputTable.NewRow();
                row[0] = "qs";
                row[1] = "Master meter volume flow rate";
                row[2] = this.GetOutput("MMStdAbsUnc").OutputUnit[FactorUnits.PerCent] + " %";
                row[3] = "Normal";
                row[4] = (double) this.kfactor.InputUnit;
                row[5] = this.GetOutput("MMExpAbsUnc").OutputUnit[FactorUnits.PerCent] + " %";
                outputTable.Rows.Add(row);
            }
            // Assigned after all rows are added, so the base class never sees a partly built
            // table.
            this.OutputTable = outputTable;
        }
    }
}
