/*
 * Estimates the uncertainty of a vortex meter's oil flow rate in three stages. The first stage
 * computes volume flow from the meter factor, velocity and pipe area. The second gives standard
 * volume through the oil VCF, and the third gives mass through line density. BlockCalculations
 * does all the arithmetic: for each stage it hands the input uncertainties, divisors and
 * sensitivities to CommonFunctions.Fun_Comb_Unc, and it feeds the first stage's expanded
 * uncertainty into the other two. Every registered output is a lambda that reruns
 * BlockCalculations and picks one cell, and the two table builders rerun it again to lay out the
 * budgets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;

using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Registers inputs, one intermediate and twelve outputs through the base-class overrides, and
    /// installs its two table builders as the base class's refresh delegates.
    /// </summary>
    public class B804 : UncertaintyCalculation
    {
        /// <summary>
        /// Title, revision and last-modified text copied into the base properties by the
        /// constructor; the date string is parsed day first, so keep that order when editing it.
        /// </summary>
        public const string CalcTitle = "Oil Vortex Meter"; public const int CalcRevision = 1; public const string CalcLastModified = "03/12/2015";
        /// <summary>
        /// Kept so the coverage factor can be read without a name lookup. All three stages pass it
        /// to Fun_Comb_Unc, and the later stages also use it to divide the volume stage's expanded
        /// uncertainty back to a standard value.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Divisor applied to U_OilVCF in stage two and to U_Density in stage three; it starts at 2
        /// and can only be changed through the write-only OilVCFKFactor property.
        /// </summary>
        private double oilVCFKfactor = 2;

        public B804()
        {
            UncertaintyRef = GetType().Name; Title = CalcTitle; Revision = CalcRevision;
            // The en-GB culture makes DateTime.Parse read the string day first; a US culture would
            // swap day and month.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // Hands the table builders to the base class as delegates, then builds both tables
            // once so InputTables and OutputTable are filled right after construction. Both
            // builders look up inputs and outputs by name, so these must already be registered
            // when the constructor body runs.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// No option groups, constants or activations are used, so this override and the matching
        /// ones below stay empty.
        /// </summary>
        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // The returned input is stored in kfactor. Every other input is fetched by name
            // through GetInput, so the names given here must match those used in BlockCalculations
            // and ReynoldsNumber exactly.
            this.kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "Velocity", "Flow velocity", 30.0, true, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddInput("Inputs", "Remin", "Minimum Reynolds number", 20000.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "Remax", "Maximum Reynolds number", 2000000.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "u", "Viscosity", 0.41, true, new UTViscosity(), ViscosityUnits.cP);

            AddInput("Meter Data", "MF", "Meter factor", 1.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Meter Data", "Din", "Internal pipe diameter", 100.0, true, new UTLength(), LengthUnits.mm);
            AddInput("Meter Data", "U_Din", "Uncertainty in internal pipe diameter", 0.5, true, new UTLength(), LengthUnits.mm);

            // Percent factors; BlockCalculations multiplies each one by qv to get an absolute
            // component in flow units.
            AddInput("Uncertainty parameters", "Cal", "Calibration", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Acc", "Accuracy", 1.0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Drift", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Rep", "Repeatability", 0.2, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Inst", "Installation effects", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);

            // Density serves twice: as the mass conversion factor in stage three and as ρ in the
            // Reynolds number.
            AddInput("Inputs", "Density", 799.9157358, true, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "U_Density", "Uncertainty in line density", 0.45468069, true, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "OilVCF", "Oil VCF", 1.00184196, true, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";
            AddInput("Inputs", "U_OilVCF", "Uncertainty in Oil VCF", 0.000355784, true, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            // Re is computed by the ReynoldsNumber delegate and carries ReynoldsNumberWarning,
            // which returns text only when Re falls outside Remin..Remax.
            AddIntermediate("Calculation Parameters", "Calculation Parameters", "Re", "Reynold's number", ReynoldsNumber, true, new UTScalar(), ScalarUnits.Scalar, ReynoldsNumberWarning);
        }

        protected override void InitOutputs()
        {
            // Each lambda reruns BlockCalculations in full and picks one cell. Row 0, 1 or 2
            // selects volume, standard volume or mass. Column 0 is the expanded absolute
            // uncertainty, 1 the expanded relative, 2 the standard absolute and 3 the flow value.
            // Reading all twelve outputs therefore runs the whole calculation twelve times.
            AddOutput("Outputs", "VolFlowRate", "Volume", () => { return BlockCalculations()[0][3]; }, true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", () => { return BlockCalculations()[0][2]; }, true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "VolExpAbsUnc", "Volume", () => { return BlockCalculations()[0][0]; }, true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "VolExpRelUnc", "Volume", () => { return BlockCalculations()[0][1]; }, true, new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "StdFlowRate", "Standard volume", () => { return BlockCalculations()[1][3]; }, true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => { return BlockCalculations()[1][2]; }, true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => { return BlockCalculations()[1][0]; }, true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => { return BlockCalculations()[1][1]; }, true, new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "MassFlowRate", "Mass", () => { return BlockCalculations()[2][3]; }, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => { return BlockCalculations()[2][2]; }, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => { return BlockCalculations()[2][0]; }, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassExpRelUnc", "Mass", () => { return BlockCalculations()[2][1]; }, true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Returns twelve arrays. Rows 0 to 2 are the summaries indexed by the outputs, and rows 3
        /// to 11 are each stage's value, divisor and sensitivity arrays in that order, which
        /// UpdateInputTable reads back by position. Any change to the entry order in xik, ki and
        /// ci, or to the returned rows, must be matched there.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Volume flow is meter factor times velocity times bore area π·D²/4. For example, D =
            // 0.1 gives an area of about 0.00785, and with velocity 30 and MF 1 the flow is about
            // 0.236.
            double qv = ((double)GetInput("MF").InputUnit * (double)GetInput("Velocity").InputUnit) * (System.Math.PI * System.Math.Pow((double)GetInput("Din").InputUnit, 2) / 4.0);

            double u_acc = qv * (double)GetInput("Acc").InputUnit;
            // Any nonzero result, whether below or above range, replaces the accuracy component
            // with NaN instead of a number; the diameter and other components are left as
            // computed.
            if (ReynoldsNumberValid() != 0)
                u_acc = double.NaN;

            // The remaining components are absolute: each percent factor is multiplied by qv, so
            // they scale with the flow and each has sensitivity 1.
            double u_cal = qv * (double)GetInput("Cal").InputUnit;
            double u_drift = qv * (double)GetInput("Drift").InputUnit;
            double u_rep = qv * (double)GetInput("Rep").InputUnit;
            double u_inst = qv * (double)GetInput("Inst").InputUnit;
            double u_comp = qv * (double)GetInput("Comp").InputUnit;

            double[] xik = { (double)GetInput("U_Din").InputUnit, u_cal, u_acc, u_drift, u_rep, u_inst, u_comp };
            // Divisors pair with xik by position: √3 for the rectangular entries (diameter, drift,
            // installation) and 2 for the normal ones, matching the distribution labels that
            // UpdateInputTable writes. For example, U_Din 0.5 mm over √3 gives about 0.289 mm.
            double[] ki = { System.Math.Sqrt(3), 2, 2, System.Math.Sqrt(3), 2, System.Math.Sqrt(3), 2 };
            double[] ci = { 1, 1, 1, 1, 1, 1, 1 };
            // Only the diameter term needs a real sensitivity. π/2·V·D is the derivative of
            // V·π·D²/4 with respect to D and turns a length uncertainty into flow units; for V =
            // 30 and D = 0.1 it is about 4.71.
            ci[0] = System.Math.PI / 2.0 * (double)GetInput("Velocity").InputUnit * (double)GetInput("Din").InputUnit;

            // table1Values[0], the expanded absolute uncertainty of qv, is reused as the first
            // input of both later stages.
            double[] table1Values = CommonFunctions.Fun_Comb_Unc(xik, ki, ci, qv, (double)kfactor.InputUnit);

            double qs = (double)GetInput("OilVCF").InputUnit * qv;
            // Because qs = VCF·qv, the sensitivities are VCF for qv and qv for VCF. The
            // uncertainty of qv enters in expanded form with divisor k, which turns it back into
            // its standard value; for example, an expanded 0.004 with k = 2 gives 0.002.
            double[] xik2 = { table1Values[0], (double)GetInput("U_OilVCF").InputUnit };
            double[] ki2 = { (double)kfactor.InputUnit, oilVCFKfactor };
            double[] ci2 = { (double)GetInput("OilVCF").InputUnit, qv };

            double[] table2Values = CommonFunctions.Fun_Comb_Unc(xik2, ki2, ci2, qs, (double)kfactor.InputUnit);

            double qm = (double)GetInput("Density").InputUnit * qv;
            // Mass flow follows the same pattern with density in place of VCF, and the density
            // uncertainty uses the same oilVCFKfactor divisor as the VCF uncertainty above.
            double[] xik3 = { table1Values[0], (double)GetInput("U_Density").InputUnit };
            double[] ki3 = { (double)kfactor.InputUnit, oilVCFKfactor };
            double[] ci3 = { (double)GetInput("Density").InputUnit, qv };

            double[] table3Values = CommonFunctions.Fun_Comb_Unc(xik3, ki3, ci3, qm, (double)kfactor.InputUnit);

            // Rows 3 to 11 are the arrays themselves, so UpdateInputTable shows exactly the inputs
            // these stages used.
            return new double[][] { new double[] { table1Values[0], table1Values[1], table1Values[2], qv },
                                    new double[] { table2Values[0], table2Values[1], table2Values[2], qs },
                                    new double[] { table3Values[0], table3Values[1], table3Values[2], qm },
                                    xik, ki, ci,
                                    xik2, ki2, ci2,
                                    xik3, ki3, ci3 };
        }

        /// <summary>
        /// Text shown with the Re intermediate; an empty string means Re is within range.
        /// </summary>
        private string ReynoldsNumberWarning()
        {
            int reWarnings = ReynoldsNumberValid();
            if (reWarnings == 1)
                return "Reynold's number below minimum";
            if (reWarnings == 2)
                return "Reynold's number above maximum";

            return string.Empty;
        }

        /// <summary>
        /// Returns 0 when Re lies within Remin..Remax, 1 when it is below and 2 when it is above. A
        /// value equal to either bound counts as in range, and a NaN Re fails both tests and also
        /// returns 0.
        /// </summary>
        private int ReynoldsNumberValid()
        {
            // With the defaults, Re = 799.9·30·0.1/0.00041 ≈ 5.85e6 (0.41 cP). That is above Remax
            // (2e6), so the default inputs already trigger the above-maximum warning and the NaN
            // accuracy term.
            double re = (double)GetIntermediate("Re").OutputUnit;
            if (re < (double)GetInput("Remin").InputUnit)
                return 1;
            if (re > (double)GetInput("Remax").InputUnit)
                return 2;

            return 0;
        }

        /// <summary>
        /// Re = ρ·V·D/μ, built from line density, velocity, bore and viscosity; a zero viscosity
        /// gives infinity under double division rather than an exception.
        /// </summary>
        private double ReynoldsNumber()
        {
            return ((double)GetInput("Density").InputUnit * (double)GetInput("Velocity").InputUnit * (double)GetInput("Din").InputUnit) / (double)GetInput("u").InputUnit;
        }

        #region Members

        /// <summary>
        /// Builds the per-component budget tables from BlockCalculations rows 3 to 11. In each row,
        /// column 2 is the input value, 3 its distribution, 4 the divisor, 5 the standard
        /// uncertainty (value over divisor), 6 the sensitivity and 7 the contribution ci·ui.
        /// sqrBase sums the squared contributions, and the last row shows its root.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable qvInputTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable qsInputTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable qmInputTable = CommonFunctions.CreateInputTableAndColumns();
            string labelSuffix = string.Empty;

            List<UncertaintyTable> inputTables = new List<UncertaintyTable>();

            // One call supplies all three stages, so every table comes from the same calculation
            // run.
            double[][] bc = BlockCalculations();
            double sqrBase = 0;

            // For the volume stage, table1 holds the values, table2 the divisors and table3 the
            // sensitivities; the same names are reused for the later stages.
            double[] table1 = bc[3]; double[] table2 = bc[4]; double[] table3 = bc[5];

            DataRow qvInputRow = qvInputTable.NewRow();
            qvInputRow[0] = "U(Din)";
            qvInputRow[1] = "Internal pipe diameter";
            qvInputRow[2] = table1[0];
            // This label must agree with the √3 divisor at the same index in BlockCalculations,
            // and the same pairing holds for each row below.
            qvInputRow[3] = "Rectangular";
            qvInputRow[4] = table2[0];
            // In SI units, 0.0005 / √3 ≈ 0.000289; multiplied by the 4.71 sensitivity from the
            // earlier example, the contribution in column 7 is about 0.00136.
            qvInputRow[5] = table1[0] / table2[0];
            qvInputRow[6] = table3[0];
            qvInputRow[7] = table1[0] / table2[0] * table3[0];
            qvInputTable.Rows.Add(qvInputRow);
            sqrBase += Math.Pow(table1[0] / table2[0] * table3[0], 2);

            qvInputRow = qvInputTable.NewRow();
            qvInputRow[0] = "U(cal)";
            qvInputRow[1] = "Calibration";
            qvInputRow[2] = table1[1];
            qvInputRow[3] = "Normal";
            qvInputRow[4] = table2[1];
            qvInputRow[5] = table1[1] / table2[1];
            qvInputRow[6] = table3[1];
            qvInputRow[7] = table1[1] / table2[1] * table3[1];
            qvInputTable.Rows.Add(qvInputRow);
            sqrBase += Math.Pow(table1[1] / table2[1] * table3[1], 2);

            qvInputRow = qvInputTable.NewRow();
            qvInputRow[0] = "U(acc)";
            qvInputRow[1] = "Accuracy";
            qvInputRow[2] = table1[2];
            qvInputRow[3] = "Normal";
            qvInputRow[4] = table2[2];
            // When the Reynolds number is out of range, table1[2] is NaN, so this row, sqrBase and
            // the root-sum-square below all show NaN.
            qvInputRow[5] = table1[2] / table2[2];
            qvInputRow[6] = table3[2];
            qvInputRow[7] = table1[2] / table2[2] * table3[2];
            qvInputTable.Rows.Add(qvInputRow);
            sqrBase += Math.Pow(table1[2] / table2[2] * table3[2], 2);

            qvInputRow = qvInputTable.NewRow();
            qvInputRow[0] = "U(drift)";
            qvInputRow[1] = "Drift";
            qvInputRow[2] = table1[3];
            qvInputRow[3] = "Rectangular";
            qvInputRow[4] = table2[3];
            qvInputRow[5] = table1[3] / table2[3];
            qvInputRow[6] = table3[3];
            qvInputRow[7] = table1[3] / table2[3] * table3[3];
            qvInputTable.Rows.Add(qvInputRow);
            sqrBase += Math.Pow(table1[3] / table2[3] * table3[3], 2);

            qvInputRow = qvInputTable.NewRow();
            qvInputRow[0] = "U(rep)";
            qvInputRow[1] = "Repeatability";
            qvInputRow[2] = table1[4];
            qvInputRow[3] = "Normal";
            qvInputRow[4] = table2[4];
            qvInputRow[5] = table1[4] / table2[4];
            qvInputRow[6] = table3[4];
            qvInputRow[7] = table1[4] / table2[4] * table3[4];
            qvInputTable.Rows.Add(qvInputRow);
            sqrBase += Math.Pow(table1[4] / table2[4] * table3[4], 2);

            qvInputRow = qvInputTable.NewRow();
            qvInputRow[0] = "U(inst)";
            qvInputRow[1] = "Installation effects";
            qvInputRow[2] = table1[5];
            qvInputRow[3] = "Rectangular";
            qvInputRow[4] = table2[5];
            qvInputRow[5] = table1[5] / table2[5];
            qvInputRow[6] = table3[5];
            qvInputRow[7] = table1[5] / table2[5] * table3[5];
            qvInputTable.Rows.Add(qvInputRow);
            sqrBase += Math.Pow(table1[5] / table2[5] * table3[5], 2);

            qvInputRow = qvInputTable.NewRow();
            qvInputRow[0] = "U(comp)";
            qvInputRow[1] = "Computation";
            qvInputRow[2] = table1[6];
            qvInputRow[3] = "Normal";
            qvInputRow[4] = table2[6];
            qvInputRow[5] = table1[6] / table2[6];
            qvInputRow[6] = table3[6];
            qvInputRow[7] = table1[6] / table2[6] * table3[6];
            qvInputTable.Rows.Add(qvInputRow);
            sqrBase += Math.Pow(table1[6] / table2[6] * table3[6], 2);

            // The empty row separates the components from the total.
            qvInputRow = qvInputTable.NewRow();
            qvInputTable.Rows.Add(qvInputRow);

            qvInputRow = qvInputTable.NewRow();
            qvInputRow[6] = "√Σ(ci·ui)²";
            // The root of the summed squares is the combined standard uncertainty of the seven
            // components.
            qvInputRow[7] = Math.Sqrt(sqrBase);
            qvInputTable.Rows.Add(qvInputRow);

            inputTables.Add(new UncertaintyTable() { Name = "Volume flow rate", Table = qvInputTable });

            // Standard volume and mass tables are added only for active outputs, so InputTables
            // holds one to three tables, always starting with volume.
            if (GetOutput("StdFlowRate").IsActive)
            {
                // sqrBase must be reset here, or the volume stage's squares would be added into
                // this total.
                sqrBase = 0;

                table1 = bc[6]; table2 = bc[7]; table3 = bc[8];

                labelSuffix = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

                DataRow qsInputRow = qsInputTable.NewRow();
                qsInputRow[0] = "qv";
                qsInputRow[1] = "Volume flow rate";
                // Appending the unit text turns columns 2 and 5 of the qv row into strings, while
                // column 7 stays numeric and feeds sqrBase.
                qsInputRow[2] = table1[0].ToString() + labelSuffix;
                qsInputRow[3] = "Normal";
                qsInputRow[4] = table2[0];
                // Dividing the expanded qv uncertainty by k gives back its standard value, which
                // column 5 shows.
                qsInputRow[5] = (table1[0] / table2[0]).ToString() + labelSuffix;
                qsInputRow[6] = table3[0];
                qsInputRow[7] = table1[0] / table2[0] * table3[0];
                qsInputTable.Rows.Add(qsInputRow);
                sqrBase += Math.Pow(table1[0] / table2[0] * table3[0], 2);

                qsInputRow = qsInputTable.NewRow();
                qsInputRow[0] = "VCF";
                qsInputRow[1] = "Volume correction factor";
                qsInputRow[2] = table1[1];
                qsInputRow[3] = "Normal";
                qsInputRow[4] = table2[1];
                qsInputRow[5] = table1[1] / table2[1];
                qsInputRow[6] = table3[1];
                qsInputRow[7] = table1[1] / table2[1] * table3[1];
                qsInputTable.Rows.Add(qsInputRow);
                sqrBase += Math.Pow(table1[1] / table2[1] * table3[1], 2);

                qsInputRow = qsInputTable.NewRow();
                qsInputTable.Rows.Add(qsInputRow);

                qsInputRow = qsInputTable.NewRow();
                qsInputRow[6] = "√Σ(ci·ui)²";
                qsInputRow[7] = Math.Sqrt(sqrBase);
                qsInputTable.Rows.Add(qsInputRow);

                inputTables.Add(new UncertaintyTable() { Name = "Standard volume flow rate", Table = qsInputTable });
            }

            if (GetOutput("MassFlowRate").IsActive)
            {
                sqrBase = 0;

                table1 = bc[9]; table2 = bc[10]; table3 = bc[11];

                // The qv row uses the volume unit, and the label switches to the density unit
                // before the ρl row.
                labelSuffix = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

                DataRow qmInputRow = qmInputTable.NewRow();
                qmInputRow[0] = "qv";
                qmInputRow[1] = "Volume flow rate";
                qmInputRow[2] = table1[0].ToString() + labelSuffix;
                qmInputRow[3] = "Normal";
                qmInputRow[4] = table2[0];
                qmInputRow[5] = (table1[0] / table2[0]).ToString() + labelSuffix;
                qmInputRow[6] = table3[0];
                qmInputRow[7] = table1[0] / table2[0] * table3[0];
                qmInputTable.Rows.Add(qmInputRow);
                sqrBase += Math.Pow(table1[0] / table2[0] * table3[0], 2);

                labelSuffix = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);

                qmInputRow = qmInputTable.NewRow();
                qmInputRow[0] = "ρl";
                qmInputRow[1] = "Line density";
                qmInputRow[2] = table1[1].ToString() + labelSuffix;
                qmInputRow[3] = "Normal";
                qmInputRow[4] = table2[1];
                qmInputRow[5] = (table1[1] / table2[1]).ToString() + labelSuffix;
                qmInputRow[6] = table3[1];
                qmInputRow[7] = table1[1] / table2[1] * table3[1];
                qmInputTable.Rows.Add(qmInputRow);
                sqrBase += Math.Pow(table1[1] / table2[1] * table3[1], 2);

                qmInputRow = qmInputTable.NewRow();
                qmInputTable.Rows.Add(qmInputRow);

                qmInputRow = qmInputTable.NewRow();
                qmInputRow[6] = "√Σ(ci·ui)²";
                qmInputRow[7] = Math.Sqrt(sqrBase);
                qmInputTable.Rows.Add(qmInputRow);

                inputTables.Add(new UncertaintyTable() { Name = "Mass flow rate", Table = qmInputTable });
            }

            // Assigning replaces the whole list, so tables from an earlier refresh are dropped.
            InputTables = inputTables;
        }

        /// <summary>
        /// Builds the summary table with one row per reported flow: value, standard absolute
        /// uncertainty, k, expanded absolute and expanded relative uncertainty. Each GetOutput read
        /// here invokes an output lambda, so each row triggers five full BlockCalculations runs.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable outputTable = CommonFunctions.CreateOutputTableAndColumns();

            string labelSuffix = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            DataRow row = outputTable.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            // Outputs are cast to double for the value columns, while the relative uncertainty is
            // indexed by FactorUnits.PerCent so it is shown as a percentage.
            row[2] = string.Format("{0} {1}", (double)GetOutput("VolFlowRate").OutputUnit, labelSuffix);
            row[3] = string.Format("{0} {1}", (double)GetOutput("VolStdAbsUnc").OutputUnit, labelSuffix);
            row[4] = "Normal";
            // The same k is shown on every row because all three stages pass kfactor to
            // Fun_Comb_Unc.
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", (double)GetOutput("VolExpAbsUnc").OutputUnit, labelSuffix);
            row[7] = GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(row);

            // Rows follow the same active-output rule as UpdateInputTable, so the two tables list
            // the same flows.
            if (GetOutput("StdFlowRate").IsActive)
            {
                labelSuffix = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
                row = outputTable.NewRow();
                row[0] = "qs";
                row[1] = "Standard volume flow rate";
                row[2] = string.Format("{0} {1}", (double)GetOutput("StdFlowRate").OutputUnit, labelSuffix);
                row[3] = string.Format("{0} {1}", (double)GetOutput("StdStdAbsUnc").OutputUnit, labelSuffix);
                row[4] = "Normal";
                row[5] = (double)kfactor.InputUnit;
                row[6] = string.Format("{0} {1}", (double)GetOutput("StdExpAbsUnc").OutputUnit, labelSuffix);
                row[7] = GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                outputTable.Rows.Add(row);
            }

            if (GetOutput("MassFlowRate").IsActive)
            {
                labelSuffix = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
                row = outputTable.NewRow();
                row[0] = "qm";
                row[1] = "Mass flow rate";
                row[2] = string.Format("{0} {1}", (double)GetOutput("MassFlowRate").OutputUnit, labelSuffix);
                row[3] = string.Format("{0} {1}", (double)GetOutput("MassStdAbsUnc").OutputUnit, labelSuffix);
                row[4] = "Normal";
                row[5] = (double)kfactor.InputUnit;
                row[6] = string.Format("{0} {1}", (double)GetOutput("MassExpAbsUnc").OutputUnit, labelSuffix);
                row[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                outputTable.Rows.Add(row);
            }

            OutputTable = outputTable;
        }

        /// <summary>
        /// Write-only: changes the divisor for the VCF and density uncertainties, which
        /// BlockCalculations reads on its next run; the tables are not rebuilt here.
        /// </summary>
        public double OilVCFKFactor
        {
            set { oilVCFKfactor = value; }
        }

        #endregion
    }
}
