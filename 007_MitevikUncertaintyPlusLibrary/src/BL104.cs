/*
 * Computes the combined uncertainty of a mass flow rate, and of the standard volume flow rate
 * found by dividing that mass flow by a standard density. InitInputs registers named inputs, and
 * InitOutputs registers four outputs per flow quantity, each a lambda that reruns
 * BlockCalculations. BlockCalculations reads the inputs by key and scales seven relative
 * contributions by the mass flow. It combines them through CommonFunctions.Fun_Comb_Unc, then
 * carries the mass result and the density uncertainty into a second combination for volume.
 * UpdateInputTable and UpdateOutputTable turn the same arrays into budget and summary DataTables,
 * and ExcludeTableOrRow decides whether the volume table and row appear. Every key passed to
 * GetInput or GetOutput must match a key given to AddInput or AddOutput.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;

    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UnitConverter;

    /// <summary>
    /// B BL-104.
    /// </summary>
    public class BL104 : UncertaintyCalculation
    {
        #region Fields
        /// <summary>
        /// Coverage factor used in both combinations. It also divides the mass expanded uncertainty
        /// back to a standard one before that value enters the volume combination, and it fills the
        /// k column of the summary table.
        /// </summary>
        protected Input kfactor;
        /// <summary>
        /// Mass flow input that scales every contribution. UpdateInputTable converts its results
        /// from kg/h to kg/s, so it treats the raw double from InputUnit as kg/h.
        /// </summary>
        private Input massFlowRate;
        
        /// <summary>
        /// Fixed divisor for the density uncertainty in the volume combination, kept apart from the
        /// user's coverage factor.
        /// </summary>
        private double vcfKfactor = 2;

        /// <summary>
        /// Passed with Dtable and the rounded run count to CommonFunctions.API_4_2, which turns the
        /// range of results into the repeatability term. Both tables hold 25 entries with a zero at
        /// position 0.
        /// </summary>
        private double[] t95table = new double[] { 0, 12.706, 4.303, 3.182, 2.776, 2.571, 2.447, 2.365, 2.306, 2.262, 2.228, 2.201, 2.179, 2.16, 2.145, 2.131, 2.12, 2.11, 2.101, 2.093, 2.086, 2.08, 2.074, 2.069, 2.064 };
        /// <summary>
        /// Same length as t95table; the two are only ever passed together.
        /// </summary>
        private double[] Dtable = new double[] { 0, 1.128, 1.693, 2.059, 2.326, 2.534, 2.704, 2.847, 2.97, 3.078, 3.173, 3.258, 3.336, 3.407, 3.472, 3.532, 3.588, 3.64, 3.689, 3.735, 3.778, 3.819, 3.858, 3.895, 3.931 };
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BL104"/> class.
        /// </summary>
        public BL104()
        {
            this.UncertaintyRef = "BL-104";
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            // Parsing with the en-GB culture reads the constant day-first, whatever the current
            // thread culture is.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            // Hands both table builders to the base through these delegates, so they can be
            // invoked again by whatever calls the delegates.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // Both builders look up inputs and outputs by key, so those must already be registered
            // when the constructor reaches here. Running them fills InputTables and OutputTable
            // from the default values.
            this.UpdateInputTable();
            this.UpdateOutputTable();
        }
        #endregion

        #region Other Methods

        /// <summary>
        /// Initializes the option groups.
        /// </summary>
        protected override void InitOptionGroups()
        {
            
        }
        /// <summary>
        /// Initializes the inputs.
        /// </summary>
        protected override void InitInputs()
        {
            // Only these two inputs are kept in fields; all the others are read back by key inside
            // BlockCalculations.
            kfactor = this.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
            massFlowRate = this.AddInput("Inputs", "qm", "Mass flow rate", 200, true, new UTMassPerTime(), MassPerTimeUnits.tonnePerhr);

            // Rounded to an int in BlockCalculations; a count outside 1 to 25 turns the
            // repeatability term into NaN.
            var calibrationRuns = this.AddInput("Meter Proving Data", "Cal_runs", "Calibration runs", 5.0, true, new UTScalar(), ScalarUnits.Scalar);
            calibrationRuns.Description = "";
            var Ror = this.AddInput("Meter Proving Data", "Ror", "Range of results", 0.05, true, new UTFactor(), FactorUnits.PerCent);
            Ror.Description = "";
            var TP = this.AddInput("Uncertainty Parameters", "TP_corr", "T/P corrections", 0.02, true, new UTFactor(), FactorUnits.PerCent);
            TP.Description = "";
            // Uses the AddInput overload without a label argument.
            var drift = this.AddInput("Uncertainty Parameters", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            drift.Description = "";
            var inst = this.AddInput("Uncertainty Parameters", "Inst", "Installation effects", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            inst.Description = "";
            var pul = this.AddInput("Uncertainty Parameters", "Pul", "Pulse count", 0.01, true, new UTFactor(), FactorUnits.PerCent);
            pul.Description = "";
            var comp = this.AddInput("Uncertainty Parameters", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);
            comp.Description = "";

            // These three inputs pass false where the others pass true, but their values still
            // feed BlockCalculations. StdDensity divides the mass flow, and U_StdDensity is the
            // second term of the volume combination.
            var stdDens = this.AddInput("Inputs", "StdDensity", "Standard density", 0.0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            stdDens.Description = "** Will come from B012 **";
            var uStdDns = this.AddInput("Inputs", "U_StdDensity", "Uncertainty in standard density", 0.0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            uStdDns.Description = "** Will come from B012 **";
            var cal = this.AddInput("Inputs", "Cal", "Calibration", 0.1, false, new UTFactor(), FactorUnits.PerCent);
            cal.Description = "** Will come from B701 **";
        }

        /// <summary>
        /// Initializes the constants.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Initializes the intermediates.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Initializes the outputs.
        /// </summary>
        protected override void InitOutputs()
        {
            // The volume entry is added first and reads row [1]. In both result rows, index 0 is
            // the expanded absolute uncertainty, 1 the expanded relative, 2 the standard absolute
            // and 3 the flow value itself. Each lambda calls BlockCalculations again, so every
            // evaluation recomputes the whole block.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = this.AddOutput("Outputs", "StdFlowRate", "Standard volume", () => BlockCalculations()[1][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => BlockCalculations()[1][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = this.AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent),
            });
            // The mass entry reads row [0], with the same column layout as the volume entry.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = this.AddOutput("Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[0][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => BlockCalculations()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                RelativeUncertaintyExpanded = this.AddOutput("Outputs", "MassExpRelUnc", "Mass", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent),
            });
        }
        
        /// <summary>
        /// Initializes the activations.
        /// </summary>
        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Returns eight arrays: [0] mass results plus qm, [1] volume results plus qs, [2] the
        /// seven contributions, [3] their divisors, [4] their sensitivities, and [5] to [7] the
        /// values, divisors and sensitivities of the volume combination. All arrays are allocated
        /// fresh on every call, so callers may change them in place.
        /// </summary>
        private double[][] BlockCalculations()
        {
            /* Convert to int */
            int n = System.Convert.ToInt32((double)this.GetInput("Cal_runs").InputUnit);
            // Convert.ToInt32 on a double rounds to the nearest integer with ties to even. For
            // example, 4.5 becomes 4, 5.5 becomes 6 and 4.4 becomes 4.
            double sy;
            // A run count of zero, a negative count or one above 25 skips the table lookup. The
            // NaN then flows into c2 and from there into the combined results.
            if (n <= 0 || n > 25)
            {
                sy = double.NaN;
            }
            else
            {
                sy = CommonFunctions.API_4_2((double)this.GetInput("Ror").InputUnit, n, t95table, Dtable);
            }

            /* u(cal) */
            double c1_qm__cal_ = (double)this.massFlowRate.InputUnit * (double)this.GetInput("Cal").InputUnit;

            /* u(rep) */
            double c2_qm__rep_ = (double)this.massFlowRate.InputUnit * sy;

            /* u(corr) */
            double c3_qm__corr_ = (double)this.massFlowRate.InputUnit * (double)this.GetInput("TP_corr").InputUnit;

            /* u(drift) */
            double c4_qm__drift_ = (double)this.massFlowRate.InputUnit * (double)this.GetInput("Drift").InputUnit;

            /* u(inst) */
            double c5_qm__inst_ = (double)this.massFlowRate.InputUnit * (double)this.GetInput("Inst").InputUnit;

            /* u(pulse) */
            double c6_qm__pulse_ = (double)this.massFlowRate.InputUnit * (double)this.GetInput("Pul").InputUnit;

            /* u(comp) */
            double c7_qm__comp_ = (double)this.massFlowRate.InputUnit * (double)this.GetInput("Comp").InputUnit;

            // Each contribution is the mass flow times one relative input. For example, with qm at
            // 200000 kg/h and a drift value of 0.001, c4 is 200 kg/h. The order here must match k,
            // v and the row labels in UpdateInputTable.
            double[] values = { c1_qm__cal_, c2_qm__rep_, c3_qm__corr_, c4_qm__drift_, c5_qm__inst_, c6_qm__pulse_, c7_qm__comp_ };
            // Each contribution is divided by its entry here. A drift of 200 kg/h over √3 ≈ 1.732
            // gives about 115.5 kg/h, while a normal term of 200 over 2 gives 100.
            double[] k = { 2.0, 2.0, 2.0, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), 2.0 }; /* rectangular distribution for drift, installation and pulse count, numbers are sqrt of 3 */
            double[] v = { 1, 1, 1, 1, 1, 1, 1 };  // because of the formula used we can leave these all to 1.  They come out of the equation anyway.

            // Receives the contributions, their divisors and sensitivities, the mass flow and the
            // coverage factor. Elements [0], [1] and [2] of the result are what InitOutputs
            // publishes as expanded absolute, expanded relative and standard absolute uncertainty.
            double[] qm_values = CommonFunctions.Fun_Comb_Unc(values, k, v, (double)massFlowRate.InputUnit, (double)kfactor.InputUnit);

            /* density driven volume */
            double Std_Volume = (double)massFlowRate.InputUnit / (double)this.GetInput("StdDensity").InputUnit;
            // The first term is the mass expanded absolute uncertainty. Its divisor in stdk is the
            // coverage factor, which returns it to a standard uncertainty before propagation. The
            // density uncertainty uses the fixed vcfKfactor instead.
            double[] stdvalues = { qm_values[0], (double)this.GetInput("U_StdDensity").InputUnit };  /* Need uncertainty in density from B012 */
            double[] stdk = { (double)kfactor.InputUnit, vcfKfactor };
            // Sensitivities of volume to mass flow and to density. With qm at 200000 kg/h and
            // density at 800 kg/m3, qs is 250 m3/h, 1/800 gives 0.00125 and 200000/800² gives
            // 0.3125.
            double[] stdv = Fun_sen_qs((double)massFlowRate.InputUnit, (double)this.GetInput("StdDensity").InputUnit);
            double[] std_values = CommonFunctions.Fun_Comb_Unc(stdvalues, stdk, stdv, Std_Volume, (double)kfactor.InputUnit);

            // Rows [0] and [1] follow the index layout that InitOutputs reads; the remaining rows
            // feed the budget tables.
            return new double[][] { new[] { qm_values[0], qm_values[1], qm_values[2], (double)massFlowRate.InputUnit },
                                    new[]{std_values[0],std_values[1],std_values[2],Std_Volume},
                                    new[] { c1_qm__cal_, c2_qm__rep_, c3_qm__corr_, c4_qm__drift_, c5_qm__inst_, c6_qm__pulse_, c7_qm__comp_ },
                                    k,
                                    v,
                                    stdvalues,
                                    stdk,
                                    stdv };
        }

        /// <summary>
        /// Builds one budget table for mass and, unless ExcludeTableOrRow is set, a second one for
        /// standard volume. Each contribution row holds the symbol, name, value, distribution,
        /// divisor, value over divisor, sensitivity and weighted standard uncertainty.
        /// </summary>
        protected void UpdateInputTable()
        {
            DataTable MassUncertaintiiesTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable VolumeUncertaintiesTable = CommonFunctions.CreateInputTableAndColumns();

            double[][] table = BlockCalculations();

            double root_sum_squared = 0;
            double[] c = table[2];
            double[] u = table[3];
            // Here u holds the divisors from table[3], not uncertainties; c/u gives each standard
            // uncertainty.
            double[] v = table[4];

            // Converting in place is harmless because the arrays were created by this call to
            // BlockCalculations. For example, 200 kg/h becomes about 0.0556 kg/s.
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = new UTMassPerTime().Convert(c[i], MassPerTimeUnits.KgPerhr, MassPerTimeUnits.KgPers);
            }

            string unit_string = " " + MassPerTimeUnits.KgPers.GetDescription();
            DataRow newrow = MassUncertaintiiesTable.NewRow();
            newrow[0] = "U(cal)";
            newrow[1] = "Calibration";
            newrow[2] = c[0].ToString() + unit_string;
            newrow[3] = "Normal";
            newrow[4] = u[0];
            newrow[5] = (c[0]/u[0]).ToString() + unit_string;
            newrow[6] = v[0];
            newrow[7] = ((c[0] / u[0]) * v[0]).ToString() + unit_string;
            MassUncertaintiiesTable.Rows.Add(newrow);

            // Accumulates the square of each weighted standard uncertainty. The total row takes
            // the root, giving a combined standard uncertainty in kg/s worked out here directly,
            // not read from Fun_Comb_Unc.
            root_sum_squared += Math.Pow((c[0] / u[0]) * v[0], 2);

            newrow = MassUncertaintiiesTable.NewRow();
            newrow[0] = "U(rep)";
            newrow[1] = "Repeatability";
            newrow[2] = c[1].ToString() + unit_string;
            newrow[3] = "Normal";
            newrow[4] = u[1];
            newrow[5] = (c[1] / u[1]).ToString() + unit_string;
            newrow[6] = v[1];
            newrow[7] = ((c[1] / u[1]) * v[1]).ToString() + unit_string;
            MassUncertaintiiesTable.Rows.Add(newrow);

            root_sum_squared += Math.Pow((c[1] / u[1]) * v[1], 2);

            newrow = MassUncertaintiiesTable.NewRow();
            newrow[0] = "U(corr)";
            newrow[1] = "T/P corrections";
            newrow[2] = c[2].ToString() + unit_string;
            newrow[3] = "Normal";
            newrow[4] = u[2];
            newrow[5] = (c[2] / u[2]).ToString() + unit_string;
            newrow[6] = v[2];
            newrow[7] = ((c[2] / u[2]) * v[2]).ToString() + unit_string;
            MassUncertaintiiesTable.Rows.Add(newrow);

            root_sum_squared += Math.Pow((c[2] / u[2]) * v[2], 2);

            newrow = MassUncertaintiiesTable.NewRow();
            newrow[0] = "U(drift)";
            newrow[1] = "Drift";
            newrow[2] = c[3].ToString() + unit_string;
            // The Rectangular label matches the √3 divisor at index 3 of k, as do the labels for
            // installation and pulse count.
            newrow[3] = "Rectangular";
            newrow[4] = u[3];
            newrow[5] = (c[3] / u[3]).ToString() + unit_string;
            newrow[6] = v[3];
            newrow[7] = ((c[3] / u[3]) * v[3]).ToString() + unit_string;
            MassUncertaintiiesTable.Rows.Add(newrow);

            root_sum_squared += Math.Pow((c[3] / u[3]) * v[3], 2);

            newrow = MassUncertaintiiesTable.NewRow();
            newrow[0] = "U(inst)";
            newrow[1] = "Installation effects";
            newrow[2] = c[4].ToString() + unit_string;
            newrow[3] = "Rectangular";
            newrow[4] = u[4]; ;
            newrow[5] = (c[4] / u[4]).ToString() + unit_string;
            newrow[6] = v[4];
            newrow[7] = ((c[4] / u[4]) * v[4]).ToString() + unit_string;
            MassUncertaintiiesTable.Rows.Add(newrow);

            root_sum_squared += Math.Pow((c[4] / u[4]) * v[4], 2);

            newrow = MassUncertaintiiesTable.NewRow();
            newrow[0] = "U(pulse)";
            newrow[1] = "Pulse count";
            newrow[2] = c[5].ToString() + unit_string;
            newrow[3] = "Rectangular";
            newrow[4] = u[5];
            newrow[5] = (c[5] / u[5]).ToString() + unit_string;
            newrow[6] = v[5];
            newrow[7] = ((c[5] / u[5]) * v[5]).ToString() + unit_string;
            MassUncertaintiiesTable.Rows.Add(newrow);

            root_sum_squared += Math.Pow((c[5] / u[5]) * v[5], 2);

            newrow = MassUncertaintiiesTable.NewRow();
            newrow[0] = "U(comp)";
            newrow[1] = "Computation";
            newrow[2] = c[6].ToString() + unit_string;
            newrow[3] = "Normal";
            newrow[4] = u[6];
            newrow[5] = (c[6] / u[6]).ToString() + unit_string;
            newrow[6] = v[6];
            newrow[7] = ((c[6] / u[6]) * v[6]).ToString() + unit_string;
            MassUncertaintiiesTable.Rows.Add(newrow);

            root_sum_squared += Math.Pow((c[6] / u[6]) * v[6], 2);

            // A blank spacer row, then a total row that fills only the sensitivity and result
            // columns.
            newrow = MassUncertaintiiesTable.NewRow();
            MassUncertaintiiesTable.Rows.Add(newrow);
            newrow = MassUncertaintiiesTable.NewRow();
            newrow[6] = "√Σ(ci·ui)²";
            newrow[7] = Math.Sqrt(root_sum_squared).ToString() + unit_string;
            MassUncertaintiiesTable.Rows.Add(newrow);

            // Mass-only list; it is replaced by the two-table list below when the volume budget is
            // included.
            this.InputTables = new List<UncertaintyTable> { new UncertaintyTable { Name = "Mass flow rate", Table = MassUncertaintiiesTable } };

            if (!this.ExcludeTableOrRow)
            {
                string vol_unit_string = " " + StandardVolumePerTimeUnits.m3pers.GetDescription();
                root_sum_squared = 0;
                double[] qm_values = table[5];
                double[] qm_k = table[6];
                double[] qm_v = table[7];
                // Converting both the mass uncertainty and the density sensitivity from per hour
                // to per second makes each product come out in m3/s. The mass sensitivity 1/ρ
                // carries no time unit, so it is left unchanged. For example, 0.3125 becomes about
                // 8.68e-5.
                qm_values[0] = new UTMassPerTime().Convert(qm_values[0], MassPerTimeUnits.KgPerhr, MassPerTimeUnits.KgPers);
                qm_v[1] = new UTMassPerTime().Convert(qm_v[1], MassPerTimeUnits.KgPerhr, MassPerTimeUnits.KgPers);
                newrow = VolumeUncertaintiesTable.NewRow();
                newrow[0] = "Qm";
                newrow[1] = "Mass flow rate";
                newrow[2] = qm_values[0].ToString() + unit_string;
                newrow[3] = "Normal";
                newrow[4] = qm_k[0];
                newrow[5] = (qm_values[0] / qm_k[0]).ToString() + unit_string;
                newrow[6] = qm_v[0];
                newrow[7] = ((qm_values[0] / qm_k[0]) * qm_v[0]).ToString() + vol_unit_string;
                VolumeUncertaintiesTable.Rows.Add(newrow);

                root_sum_squared += Math.Pow((qm_values[0] / qm_k[0]) * qm_v[0], 2);

                // Switches the unit shown in the value columns of the density row to kg/m3. The
                // weighted column still uses the volume unit.
                unit_string = " " + DensityUnits.Kgperm3.GetDescription();
                newrow = VolumeUncertaintiesTable.NewRow();
                newrow[0] = "ps";
                newrow[1] = "Standard denisty";
                newrow[2] = qm_values[1].ToString() + unit_string;
                newrow[3] = "Normal";
                newrow[4] = qm_k[1];
                newrow[5] = (qm_values[1] / qm_k[1]).ToString() + unit_string;
                newrow[6] = qm_v[1];
                newrow[7] = ((qm_values[1] / qm_k[1]) * qm_v[1]).ToString() + vol_unit_string;
                VolumeUncertaintiesTable.Rows.Add(newrow);

                // Same root-sum-square as the mass budget, over the two volume terms.
                root_sum_squared += Math.Pow((qm_values[1] / qm_k[1]) * qm_v[1], 2);

                newrow = VolumeUncertaintiesTable.NewRow();
                VolumeUncertaintiesTable.Rows.Add(newrow);
                newrow = VolumeUncertaintiesTable.NewRow();
                newrow[6] = "√Σ(ci·ui)²";
                newrow[7] = Math.Sqrt(root_sum_squared).ToString() + vol_unit_string;
                VolumeUncertaintiesTable.Rows.Add(newrow);

                // Replaces the earlier list so that both budgets are published together.
                this.InputTables = new List<UncertaintyTable>
                {
                    new UncertaintyTable { Name = "Mass flow rate", Table = MassUncertaintiiesTable },
                    new UncertaintyTable { Name = "Standard volume flow rate", Table = VolumeUncertaintiesTable },
                };
            }
        }

        /// <summary>
        /// Builds the summary with one row for mass and, unless ExcludeTableOrRow is set, one row
        /// for standard volume. Each value is read back through GetOutput in kg/s, m3/s or percent.
        /// </summary>
        protected void UpdateOutputTable()
        {
            DataTable uncertaintyTable = CommonFunctions.CreateOutputTableAndColumns();

            DataRow newrow;
            string unit_string = string.Empty;

            unit_string = MassPerTimeUnits.KgPers.GetDescription();
            newrow = uncertaintyTable.NewRow();
            newrow[0] = "qm";
            newrow[1] = "Mass flow rate";
            // Indexing OutputUnit by a unit enum value gives the output in that unit. Mass values
            // are shown in kg/s here, although the outputs were registered in kg/h.
            newrow[2] = string.Format(
                "{0} {1}",
                this.GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.KgPers],
                unit_string);
            newrow[3] = string.Format(
                "{0} {1}",
                this.GetOutput("MassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPers],
                unit_string);
            newrow[4] = "Normal";
            // The k column shows the user's coverage factor for both rows.
            newrow[5] = (double)kfactor.InputUnit;
            newrow[6] = string.Format(
                "{0} {1}",
                this.GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPers],
                unit_string);
            newrow[7] = this.GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            uncertaintyTable.Rows.Add(newrow);

            // Uses the same flag as UpdateInputTable, so the volume summary row and the volume
            // budget appear together.
            if (!this.ExcludeTableOrRow)
            {
                unit_string = StandardVolumePerTimeUnits.m3pers.GetDescription();
                newrow = uncertaintyTable.NewRow();
                newrow[0] = "qs";
                newrow[1] = "Standard volume flow rate";
                newrow[2] = string.Format(
                    "{0} {1}",
                    this.GetOutput("StdFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3pers],
                    unit_string);
                newrow[3] = string.Format(
                    "{0} {1}",
                    this.GetOutput("StdStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3pers],
                    unit_string);
                newrow[4] = "Normal";
                newrow[5] = (double)kfactor.InputUnit;
                newrow[6] = string.Format(
                    "{0} {1}",
                    this.GetOutput("StdExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3pers],
                    unit_string);
                newrow[7] = this.GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                uncertaintyTable.Rows.Add(newrow);
            }


            OutputTable = uncertaintyTable;
        }

        /// <summary>
        /// Returns the sensitivities of qs = qm/ps to qm and to ps as positive magnitudes; the
        /// budget squares each weighted term, so the sign does not change its total. With ps of
        /// zero, double division gives infinity for 1/ps.
        /// </summary>
        public static double[] Fun_sen_qs(double qm, double ps)
        {
            // partial derivative of Qs wrt Qm
            double psqm = (1.0 / ps);
            // partial derivative of Qs wrt ps
            double psps = (qm / Math.Pow(ps, 2));

            return new double[] { psqm, psps };
        }
        #endregion

        #region Constants

        /// <summary>
        /// The calc title.
        /// </summary>
        public const string CalcTitle = "Coriolis Meter with Oil Prover";

        /// <summary>
        /// The calc revision.
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// The calc last modified.
        /// </summary>
        public const string CalcLastModified = "05/08/2015";

        #endregion
    }
}
