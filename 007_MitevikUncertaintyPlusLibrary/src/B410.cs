/*
 * Computes a flow-measurement uncertainty budget in three stages: eight percentage contributions
 * times the volume flow rate give the volume flow uncertainty, which is combined with the line
 * density uncertainty for mass flow, and that result is combined with the standard density
 * uncertainty for standard volume flow. BlockCalculations does all the arithmetic and returns one
 * jagged array. The registered outputs read its first three rows, and UpdateInputTable lays out
 * its remaining rows as three budget tables. UpdateOutputTable then formats the registered outputs
 * into a summary table. The constructor stores both table builders as delegates and runs them
 * once, which needs the Input fields already assigned by InitInputs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Library;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// A calculation with one option-free input set. Constants, intermediates, option groups and
    /// activations are left empty, so all results come from the lambdas registered in InitOutputs.
    /// </summary>
    public class B410 : UncertaintyCalculation
    {
        public const string CalcTitle = "Water Turbine Meter";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so this string is read as
        /// day/month/year.
        /// </summary>
        public const string CalcLastModified = "21/01/2015";

        /// <summary>
        /// The coverage factor. It is the final expansion factor for all three combined results and
        /// the divisor for the expanded contributions in the mass and standard-volume stages.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Every one of the eight volume contributions is this flow multiplied by a percentage
        /// input, and it is also a sensitivity in the mass stage.
        /// </summary>
        private Input volumeFlowRate;
        private Input maxVolumeFlowRate;
        
        public B410()
        {
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // Stored so the tables can be rebuilt later through the base class properties; the two
            // calls below fill them once at construction.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            
            UpdateInputTable();
            UpdateOutputTable();
        }
        
        protected override void InitOptionGroups()
        {
        }
        
        protected override void InitInputs()
        {
            // AddInput returns the created Input, which is why only these three are kept in fields
            // and the rest are fetched by name with GetInput.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            maxVolumeFlowRate = AddInput("Inputs", "qvMax", "Max volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // This overload takes no display name. With the density left at 0 the mass flow is 0,
            // and the standard volume flow becomes 0/0, which is NaN.
            AddInput("Inputs", "Density", 0d, true, new UTDensity(), DensityUnits.Kgperm3).Description = "";
            AddInput("Inputs", "U_Density", "Uncertainty in line density",0.0, true, new UTDensity(), DensityUnits.Kgperm3).Description = "Combined expanded uncertainty in line density (absolute)";
            AddInput("Inputs", "StdDensity", "Standard density", 0d, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3).Description = "";
            AddInput("Inputs", "U_StdDensity", "Uncertainty in standard density",0.0, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3).Description = "Combined expanded uncertainty in standard density (absolute)";
            // The order of these eight inputs matches qv_c, k and dof in BlockCalculations and the
            // row order of the volume budget.
            AddInput("Uncertainty Parameters", "Cal", "Calibration", 0.10, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Rep", "Repeatability", 0.10, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Lin", "Linearity", 0.15, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Proc", "Process effects", 0.02, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Drift", 0.10, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Inst", "Installation effects", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Pul", "Pulse count", 0.01, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent).Description = "";
        }
        
        protected override void InitConstants()
        {
        }
        
        protected override void InitIntermediates()
        {
        }
        
        protected override void InitOutputs()
        {
            // Only this output reads the input directly. The volume row of BlockCalculations has
            // no fourth element holding the flow value, unlike the mass and standard-volume rows.
            AddOutput("Outputs", "VolFlowRate", "Volume", () => (double)volumeFlowRate.InputUnit, false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            // Each lambda reruns the whole of BlockCalculations when it is evaluated. Index 0 is
            // the expanded absolute uncertainty, 1 the relative uncertainty and 2 the standard
            // absolute uncertainty.
            AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "VolExpAbsUnc", "Volume", () => BlockCalculations()[0][0], false, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "VolExpRelUnc", "Volume", () => BlockCalculations()[0][1], false, new UTFactor(), FactorUnits.PerCent);

            // For mass and standard volume, index 3 carries the computed flow value itself.
            AddOutput("Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[1][3], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => BlockCalculations()[1][0], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassExpRelUnc", "Mass", () => BlockCalculations()[1][1], false, new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "StdFlowRate", "Standard volume", () => BlockCalculations()[2][3], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[2][2], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => BlockCalculations()[2][0], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => BlockCalculations()[2][1], false, new UTFactor(), FactorUnits.PerCent);
        }
        
        protected override void InitActivations()
        {
        }
        
        /// <summary>
        /// Returns twelve arrays. Rows 0 to 2 are the combined results for volume, mass and
        /// standard volume. Rows 3 to 11 are the contribution, divisor and coefficient arrays for
        /// each stage, in that order, and UpdateInputTable reads them back by these positions.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Turns each relative uncertainty into an absolute contribution in flow units by
            // scaling it with the same volume flow rate.
            double qvCal = (double)volumeFlowRate.InputUnit * (double)GetInput("Cal").InputUnit;
            double qvRep = (double)volumeFlowRate.InputUnit * (double)GetInput("Rep").InputUnit;
            double qvLin = (double)volumeFlowRate.InputUnit * (double)GetInput("Lin").InputUnit;
            double qvProc = (double)volumeFlowRate.InputUnit * (double)GetInput("Proc").InputUnit;
            double qvDrift = (double)volumeFlowRate.InputUnit * (double)GetInput("Drift").InputUnit;
            double qvInst = (double)volumeFlowRate.InputUnit * (double)GetInput("Inst").InputUnit;
            double qvPul = (double)volumeFlowRate.InputUnit * (double)GetInput("Pul").InputUnit;
            double qvComp = (double)volumeFlowRate.InputUnit * (double)GetInput("Comp").InputUnit;
            double[] qv_c = {qvCal, qvRep, qvLin, qvProc, qvDrift, qvInst, qvPul, qvComp };
            // Normal contributions are divided by 2 and rectangular ones by √3 ≈ 1.732. A
            // linearity contribution of 1.5 therefore becomes a standard uncertainty of about
            // 0.866. The positions match the Normal and Rectangular labels written in the volume
            // budget.
            double[] k = { 2, 2, Math.Sqrt(3.0), Math.Sqrt(3.0), Math.Sqrt(3.0), Math.Sqrt(3.0), Math.Sqrt(3.0), 2 };
            // This array fills the same argument position that later receives sensitivity
            // coefficients, and the volume budget multiplies by it. A value of 1 therefore leaves
            // each contribution unscaled.
            double[] dof = { 1, 1, 1, 1, 1, 1, 1, 1 };

            // The reading of the result's indices is fixed by how InitOutputs maps them.
            double[] qv = CommonFunctions.Fun_Comb_Unc(qv_c, k, dof, (double)volumeFlowRate.InputUnit, (double)kfactor.InputUnit);

            // Mass flow is volume flow times line density. For example, 1000 × 998 gives 998000 in
            // the product of the input units.
            double qm = (double)volumeFlowRate.InputUnit * (double)GetInput("Density").InputUnit;
            // Both entries are expanded uncertainties. The first is the expanded absolute volume
            // uncertainty just computed, so both are divided by the coverage factor in k_.
            double[] qm_c = { qv[0], (double)GetInput("U_Density").InputUnit };
            
            double[] k_ = { (double)kfactor.InputUnit, (double)kfactor.InputUnit };
            // Partial derivatives of qm = qv·ρ: with respect to qv it is ρ, and with respect to ρ
            // it is qv.
            double[] sens = { (double)GetInput("Density").InputUnit, (double)volumeFlowRate.InputUnit };
            double[] qm_unc = CommonFunctions.Fun_Comb_Unc(qm_c, k_, sens, qm, (double)kfactor.InputUnit);

            // A zero standard density, which is the default, yields infinity, or NaN when qm is
            // also 0.
            double qs = qm / (double)GetInput("StdDensity").InputUnit;
            // The expanded mass uncertainty from the previous stage feeds this stage, so the
            // volume and density contributions carry through to standard volume.
            double[] qs_c = { qm_unc[0], (double)GetInput("U_StdDensity").InputUnit };
            
            double[] k__ = { (double)kfactor.InputUnit, (double)kfactor.InputUnit };
            double[] sens_ = Sens_qs(qm, (double)GetInput("StdDensity").InputUnit);

            double[] qs_unc = CommonFunctions.Fun_Comb_Unc(qs_c, k__, sens_, qs, (double)kfactor.InputUnit);


            //returns the various flrate calculations with the various sensitivities
            return
                new double[][] { 
                    new double[] {qv[0], qv[1], qv[2]},                                 //volume flow
                    new double[] {qm_unc[0], qm_unc[1], qm_unc[2], qm},                     //mass flow
                    new double[] {qs_unc[0], qs_unc[1], qs_unc[2], qs},                     //std vol flow
                    qv_c, k, dof, qm_c, k_, sens, qs_c, k__, sens_
                };
        }
                

        /// <summary>
        /// Builds one DataTable per stage. The columns hold symbol, description, expanded value,
        /// distribution, divisor, standard uncertainty, coefficient and contribution. Each table
        /// then gets a blank row and a final row with the root-sum-square of the contributions.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable volBudget = CommonFunctions.CreateInputTableAndColumns();
            DataTable massBudget = CommonFunctions.CreateInputTableAndColumns();
            DataTable stdVolBudget = CommonFunctions.CreateInputTableAndColumns();

            // Computed once here and indexed, instead of going through the output lambdas.
            var r = BlockCalculations();

            string formatting;

            //calculate the output
            double output = 0;

            // Rows 3 to 5 of the result are the volume contributions, divisors and coefficients,
            // in the input order.
            double[] qv_c = r[3];
            double[] k = r[4];
            double[] dof = r[5];

            DataRow dr = volBudget.NewRow();
            dr[0] = "U(cal)";
            dr[1] = "Calibration";
            dr[2] = qv_c[0];
            dr[3] = "Normal";
            dr[4] = k[0];
            dr[5] = qv_c[0] / k[0];
            dr[6] = dof[0];
            dr[7] = qv_c[0] / k[0] * dof[0];
            volBudget.Rows.Add(dr);
            // Accumulates the squared contribution. For example, 1.5 / 2 × 1 = 0.75 adds 0.5625.
            output += Math.Pow(qv_c[0] / k[0] * dof[0], 2);

            dr = volBudget.NewRow();
            dr[0] = "U(rep)";
            dr[1] = "Repeatability";
            dr[2] = qv_c[1];
            dr[3] = "Normal";
            dr[4] = k[1];
            dr[5] = qv_c[1] / k[1];
            dr[6] = dof[1];
            dr[7] = qv_c[1] / k[1] * dof[1];
            volBudget.Rows.Add(dr);
            output += Math.Pow(qv_c[1] / k[1] * dof[1], 2);

            dr = volBudget.NewRow();
            dr[0] = "U(lin)";
            dr[1] = "Linearity";
            dr[2] = qv_c[2];
            dr[3] = "Rectangular";
            dr[4] = k[2];
            dr[5] = qv_c[2] / k[2];
            dr[6] = dof[2];
            dr[7] = qv_c[2] / k[2] * dof[2];
            volBudget.Rows.Add(dr);
            output += Math.Pow(qv_c[2] / k[2] * dof[2], 2);

            dr = volBudget.NewRow();
            dr[0] = "U(proc)";
            dr[1] = "Process effects";
            dr[2] = qv_c[3];
            dr[3] = "Rectangular";
            dr[4] = k[3];
            dr[5] = qv_c[3] / k[3];
            dr[6] = dof[3];
            dr[7] = qv_c[3] / k[3] * dof[3];
            volBudget.Rows.Add(dr);
            output += Math.Pow(qv_c[3] / k[3] * dof[3], 2);

            dr = volBudget.NewRow();
            dr[0] = "U(drift)";
            dr[1] = "Drift";
            dr[2] = qv_c[4];
            dr[3] = "Rectangular";
            dr[4] = k[4];
            dr[5] = qv_c[4] / k[4];
            dr[6] = dof[4];
            dr[7] = qv_c[4] / k[4] * dof[4];
            volBudget.Rows.Add(dr);
            output += Math.Pow(qv_c[4] / k[4] * dof[4], 2);

            dr = volBudget.NewRow();
            dr[0] = "U(inst)";
            dr[1] = "Installation effects";
            dr[2] = qv_c[5];
            dr[3] = "Rectangular";
            dr[4] = k[5];
            dr[5] = qv_c[5] / k[5];
            dr[6] = dof[5];
            dr[7] = qv_c[5] / k[5] * dof[5];
            volBudget.Rows.Add(dr);
            output += Math.Pow(qv_c[5] / k[5] * dof[5], 2);

            dr = volBudget.NewRow();
            dr[0] = "U(pulse)";
            dr[1] = "Pulse count";
            dr[2] = qv_c[6];
            dr[3] = "Rectangular";
            dr[4] = k[6];
            dr[5] = qv_c[6] / k[6];
            dr[6] = dof[6];
            dr[7] = qv_c[6] / k[6] * dof[6];
            volBudget.Rows.Add(dr);
            output += Math.Pow(qv_c[6] / k[6] * dof[6], 2);

            dr = volBudget.NewRow();
            dr[0] = "U(comp)";
            dr[1] = "Computation";
            dr[2] = qv_c[7];
            dr[3] = "Normal";
            dr[4] = k[7];
            dr[5] = qv_c[7] / k[7];
            dr[6] = dof[7];
            dr[7] = qv_c[7] / k[7] * dof[7];
            volBudget.Rows.Add(dr);
            output += Math.Pow(qv_c[7] / k[7] * dof[7], 2);

            // An empty row separates the contribution rows from the total.
            dr = volBudget.NewRow();
            volBudget.Rows.Add(dr);

            //output
            dr = volBudget.NewRow();
            // Only the coefficient and contribution columns are filled. The total is the square
            // root of the accumulated squares.
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = (Math.Sqrt(output));
            volBudget.Rows.Add(dr);

            // The accumulator is reset so each table's total covers only its own rows.
            output = 0;

            double[] qm_c = r[6];
            double[] k_ = r[7];
            double[] sens = r[8];

            // Appending this text turns the expanded and standard uncertainty cells into strings
            // with a unit label, while the contribution column stays numeric.
            formatting = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            dr = massBudget.NewRow();
            dr[0] = "Qv";
            dr[1] = "Volume flow rate";
            dr[2] = qm_c[0] + formatting;
            dr[3] = "Normal";
            dr[4] = k_[0];
            dr[5] = (qm_c[0] / k_[0]) + formatting;
            // Here the coefficient column holds the line density, the sensitivity of mass flow to
            // volume flow, in place of the 1 used in the volume budget.
            dr[6] = sens[0];
            dr[7] = qm_c[0] / k_[0] * sens[0];
            massBudget.Rows.Add(dr);
            output += Math.Pow(qm_c[0] / k_[0] * sens[0], 2);

            formatting = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            dr = massBudget.NewRow();
            dr[0] = "pm";
            dr[1] = "Line density";
            dr[2] = qm_c[1] + formatting;
            dr[3] = "Normal";
            dr[4] = k_[1];
            dr[5] = (qm_c[1] / k_[1]) + formatting;
            dr[6] = sens[1];
            dr[7] = qm_c[1] / k_[1] * sens[1];
            massBudget.Rows.Add(dr);
            output += Math.Pow(qm_c[1] / k_[1] * sens[1], 2);

            dr = massBudget.NewRow();
            massBudget.Rows.Add(dr);

            //output
            dr = massBudget.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = (Math.Sqrt(output));
            massBudget.Rows.Add(dr);

            output = 0;

            // Rows 9 to 11 are the standard-volume contributions, divisors and sensitivities from
            // Sens_qs.
            double[] qs_c = r[9];
            double[] k__ = r[10];
            double[] sens_ = r[11];

            formatting = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            dr = stdVolBudget.NewRow();
            dr[0] = "Qm";
            dr[1] = "Mass flow rate";
            dr[2] = qs_c[0] + formatting;
            dr[3] = "Normal";
            dr[4] = k__[0];
            dr[5] = (qs_c[0] / k__[0]) + formatting;
            dr[6] = sens_[0];
            dr[7] = qs_c[0] / k__[0] * sens_[0];
            stdVolBudget.Rows.Add(dr);
            output += Math.Pow(qs_c[0] / k__[0] * sens_[0], 2);

            dr = stdVolBudget.NewRow();
            dr[0] = "ps";
            dr[1] = "Standard density";
            // Unlike the mass-flow row above it, this row is written without a unit suffix.
            dr[2] = qs_c[1];
            dr[3] = "Normal";
            dr[4] = k__[1];
            dr[5] = (qs_c[1] / k__[1]);
            dr[6] = sens_[1];
            dr[7] = qs_c[1] / k__[1] * sens_[1];
            stdVolBudget.Rows.Add(dr);
            output += Math.Pow(qs_c[1] / k__[1] * sens_[1], 2);

            dr = stdVolBudget.NewRow();
            stdVolBudget.Rows.Add(dr);

            //output
            dr = stdVolBudget.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = (Math.Sqrt(output));
            stdVolBudget.Rows.Add(dr);

            // Replaces the whole list on each call, so repeated updates never accumulate tables.
            InputTables = new List<UncertaintyTable>
            {
                new UncertaintyTable {Name = "Volume flow rate", Table = volBudget},
                new UncertaintyTable {Name = "Mass flow rate", Table = massBudget},
                new UncertaintyTable {Name = "Standard volume flow rate", Table = stdVolBudget}
            };
        }

        /// <summary>
        /// Produces one summary row per stage. Each row holds the value, standard uncertainty,
        /// distribution, coverage factor, expanded uncertainty and relative uncertainty, all read
        /// back through the named outputs.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable dt = CommonFunctions.CreateOutputTableAndColumns();

            // Only the label text comes from this enum; the numbers come from the double cast of
            // each output.
            string unit = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            DataRow dr = dt.NewRow();
            dr[0] = "qv";
            dr[1] = "Volume flow rate";
            dr[2] = $"{(double)GetOutput("VolFlowRate").OutputUnit} {unit}";
            dr[3] = $"{(double)GetOutput("VolStdAbsUnc").OutputUnit} {unit}";
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = $"{(double)GetOutput("VolExpAbsUnc").OutputUnit} {unit}";
            // The relative uncertainty is requested explicitly in percent through the unit indexer
            // before the percent sign is appended.
            dr[7] = GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            dt.Rows.Add(dr);

            unit = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            dr = dt.NewRow();
            dr[0] = "qm";
            dr[1] = "Mass flow rate";
            dr[2] = $"{(double)GetOutput("MassFlowRate").OutputUnit} {unit}";
            dr[3] = $"{(double)GetOutput("MassStdAbsUnc").OutputUnit} {unit}";
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = $"{(double)GetOutput("MassExpAbsUnc").OutputUnit} {unit}";
            dr[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            dt.Rows.Add(dr);

            unit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            dr = dt.NewRow();
            dr[0] = "qs";
            dr[1] = "Standard volume flow rate";
            dr[2] = $"{(double)GetOutput("StdFlowRate").OutputUnit} {unit}";
            dr[3] = $"{(double)GetOutput("StdStdAbsUnc").OutputUnit} {unit}";
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = $"{(double)GetOutput("StdExpAbsUnc").OutputUnit} {unit}";
            dr[7] = GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";
            dt.Rows.Add(dr);

            OutputTable = dt;
        }

        /// <summary>
        /// Returns the sensitivities of qs = qm/ρs: 1/ρs with respect to qm and qm/ρs² with respect
        /// to ρs. The second is positive, and its sign has no effect once squared in the
        /// combination. For qm = 998 and ρs = 1.2 it gives 0.8333 and 693.06. With ρs = 0 both
        /// become infinite.
        /// </summary>
        public static double[] Sens_qs(double qm, double ps)
        {
            double qs_qm = 1d / ps;
            double qs_ps = qm / Math.Pow(ps, 2);
            return new[] { qs_qm, qs_ps };
        }
    }
}
