/*
 * Computes the volume and mass flow rate through an electromagnetic water meter, together with
 * their uncertainty budgets. BlockCalculations takes the inputs and derives volume flow from meter
 * factor, velocity and bore area. It then builds nine volume contributions, combines them with
 * CommonFunctions.Fun_Comb_Unc, and carries the volume's expanded uncertainty and the density
 * uncertainty through to mass flow. Each output is a lambda that reruns BlockCalculations and
 * picks one cell of its result. UpdateInputTable and UpdateOutputTable turn the same results into
 * display tables, and the constructor registers and runs both once so the tables exist from the
 * default inputs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The input and output names given to AddInput and AddOutput are the keys that GetInput and
    /// GetOutput look up later, so renaming one means changing every matching string in this class.
    /// </summary>
    public class B805 : UncertaintyCalculation
    {
        public const string CalcTitle = "Water Electromagnetic Flow Meter";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "03/12/2015";

        /// <summary>
        /// Kept as a field because BlockCalculations and UpdateOutputTable read the coverage factor
        /// directly; it is assigned only in InitInputs, so it stays null until that has run.
        /// </summary>
        Input kfactor;

        public B805()
        {
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsing with the en-GB format fixes day-before-month order, so the result does not
            // depend on the culture of the machine running it.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false).DateTimeFormat);

            // Registering the two builders lets the base class rebuild the tables later; the
            // direct calls below need kfactor and every named input and output to exist already,
            // so InitInputs and InitOutputs must have run before this body.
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
            // Create uncertainty inputs
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "Velocity", "Flow velocity", 30, true, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddInput("Inputs", "WaterDensity", "Water density", 1000, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Inputs", "U_WaterDensity", "Uncertainty in water density", 1, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Meter Data", "MF", "Meter factor", 1, true, new UTScalar(), ScalarUnits.Scalar);
            // Din is squared for the bore area and also enters the diameter sensitivity in
            // BlockCalculations, while U_Din is used unchanged as the first contribution.
            AddInput("Meter Data", "Din", "Internal pipe diameter", 100, true, new UTLength(), LengthUnits.mm);
            AddInput("Meter Data", "U_Din", "Uncertainty in internal pipe diameter", 0.5, true, new UTLength(), LengthUnits.mm);
            // The eight percentage inputs from Lin to ADC are each multiplied by the volume flow
            // in BlockCalculations, which turns them into absolute contributions with sensitivity
            // 1.
            AddInput("Uncertainty parameters", "Lin", "Linearity", 1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Acc", "Accuracy", 1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Rep", "Repeatability", 0.2, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Drift", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "TE", "Temperature effect", 0.25, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Inst", "Installation effects", 0.25, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Dat", "Data logging", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "ADC", "ADC resolution", 0.05, true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Create uncertainty outputs
            AddOutput("Outputs", "VolFlowRate", "Volume", () => BlockCalculations()[0][3], false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "VolExpAbsUnc", "Volume", () => BlockCalculations()[0][0], false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "VolExpRelUnc", "Volume", () => BlockCalculations()[0][1], false, new UTFactor(), FactorUnits.PerCent);
            // The mass outputs mirror the volume ones but read result row [1] instead of [0].
            AddOutput("Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[1][3], false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => BlockCalculations()[1][0], false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddOutput("Outputs", "MassExpRelUnc", "Mass", () => BlockCalculations()[1][1], false, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Returns eight arrays: the volume and mass result rows, then the volume Xi, ki, ci and
        /// the mass Xi_, ki_, ci_. UpdateInputTable reads these by position as data[2] to data[7],
        /// so changing the order here breaks those indices.
        /// </summary>
        double[][] BlockCalculations()
        {
            // Volume flow = MF × velocity × πD²/4. If InputUnit yields 1, 30 and 0.1, the area is
            // π×0.01/4 ≈ 0.007854 and V ≈ 0.2356.
            double V = (double)GetInput("MF").InputUnit
                * (double)GetInput("Velocity").InputUnit
                * (Math.PI * Math.Pow((double)GetInput("Din").InputUnit, 2) / 4);

            // Each percentage scaled by V gives an absolute volume contribution; the suffixes do
            // not follow input order: Vv is accuracy, Vv1 linearity, Vv2 drift, Vv3 repeatability.
            double Vv = V * (double)GetInput("Acc").InputUnit;
            double Vv1 = V * (double)GetInput("Lin").InputUnit;
            double Vv2 = V * (double)GetInput("Drift").InputUnit;
            double Vv3 = V * (double)GetInput("Rep").InputUnit;
            double Vv4 = V * (double)GetInput("TE").InputUnit;
            double Vv5 = V * (double)GetInput("Inst").InputUnit;
            double Vv6 = V * (double)GetInput("Dat").InputUnit;
            double Vv7 = V * (double)GetInput("ADC").InputUnit;

            // Xi runs diameter, linearity, accuracy, repeatability, drift, temperature,
            // installation, data logging, ADC, matching the row order UpdateInputTable writes. ki
            // is 2 where that table labels the row Normal and √3 where it labels it Rectangular,
            // so ki entries and labels must be changed together.
            double[] Xi = { (double)GetInput("U_Din").InputUnit, Vv1, Vv, Vv3, Vv2, Vv4, Vv5, Vv6, Vv7 };
            double[] ki = { Math.Sqrt(3), 2, 2, 2, Math.Sqrt(3), 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3) };
            double[] ci = { 1, 1, 1, 1, 1, 1, 1, 1, 1 };

            // Only the diameter term needs a real sensitivity, the derivative of velocity × πD²/4
            // with respect to D, which is π/2 × velocity × D. With 30 and 0.1 this is ≈ 4.712, so
            // a U_Din of 0.0005 contributes 0.0005/√3 × 4.712 ≈ 0.00136.
            ci[0] = Math.PI / 2 * (double)GetInput("Velocity").InputUnit * (double)GetInput("Din").InputUnit;

            // The outputs read the first three entries of this result as the expanded absolute,
            // expanded relative and standard absolute uncertainty of V, with kfactor as the
            // coverage factor.
            double[] V_data = CommonFunctions.Fun_Comb_Unc(Xi, ki, ci, V, (double)kfactor.InputUnit);

            // Mass flow = V × density. Its sensitivities ci_ are the partial derivatives: density
            // for V and V for density. V_data[0] is the expanded volume uncertainty, so both Xi_
            // entries are divided by kfactor, treating U_WaterDensity as expanded at that same k.
            // With V ≈ 0.2356 and density 1000, M ≈ 235.6.
            double M = V * (double)GetInput("WaterDensity").InputUnit;
            double[] Xi_ = { V_data[0], (double)GetInput("U_WaterDensity").InputUnit };
            double[] ki_ = { (double)kfactor.InputUnit, (double)kfactor.InputUnit };
            double[] ci_ = { (double)GetInput("WaterDensity").InputUnit, V };

            double[] M_data = CommonFunctions.Fun_Comb_Unc(Xi_, ki_, ci_, M, (double)kfactor.InputUnit);

            return new double[][] {
                new double[] { V_data[0], V_data[1], V_data[2], V },
                new double[] { M_data[0], M_data[1], M_data[2], M },
                Xi,
                ki,
                ci,
                Xi_,
                ki_,
                ci_
            };
        }

        /// <summary>
        /// Builds the volume and mass budget tables, one row per contribution. The columns are
        /// symbol, description, Xi, distribution label, ki, ui = Xi/ki, ci and ci·ui. A blank
        /// spacer row and a final root-sum-square row close each table.
        /// </summary>
        void UpdateInputTable()
        {
            DataTable inputTableV = CommonFunctions.CreateInputTableAndColumns();
            DataTable outputTableV = CommonFunctions.CreateInputTableAndColumns();

            DataTable inputTableM = CommonFunctions.CreateInputTableAndColumns();
            DataTable outputTableM = CommonFunctions.CreateInputTableAndColumns();

            double[][] data = BlockCalculations();

            // apsc is shared by both blocks and reset before the mass block; each row adds its
            // squared ci·ui before the next row starts, so the final root-sum-square covers every
            // contribution.
            double apsc = 0;
            {
                double[] Xi = data[2];
                double[] ki = data[3];
                double[] ci = data[4];

                DataRow row = inputTableV.NewRow();
                row[0] = "U(Din)";
                row[1] = "Internal pipe diameter";
                row[2] = Xi[0];
                row[3] = "Rectangular";
                row[4] = ki[0];
                row[5] = Xi[0] / ki[0];
                row[6] = ci[0];
                row[7] = Xi[0] / ki[0] * ci[0];
                inputTableV.Rows.Add(row);

                apsc += Math.Pow(Xi[0] / ki[0] * ci[0], 2);
                row = inputTableV.NewRow();
                row[0] = "U(lin)";
                row[1] = "Linearity";
                row[2] = Xi[1];
                row[3] = "Normal";
                row[4] = ki[1];
                row[5] = Xi[1] / ki[1];
                row[6] = ci[1];
                row[7] = Xi[1] / ki[1] * ci[1];
                inputTableV.Rows.Add(row);

                apsc += Math.Pow(Xi[1] / ki[1] * ci[1], 2);
                row = inputTableV.NewRow();
                row[0] = "U(acc)";
                row[1] = "Accuracy";
                row[2] = Xi[2];
                row[3] = "Normal";
                row[4] = ki[2];
                row[5] = Xi[2] / ki[2];
                row[6] = ci[2];
                row[7] = Xi[2] / ki[2] * ci[2];
                inputTableV.Rows.Add(row);

                apsc += Math.Pow(Xi[2] / ki[2] * ci[2], 2);
                row = inputTableV.NewRow();
                row[0] = "U(rep)";
                row[1] = "Repeatability";
                row[2] = Xi[3];
                row[3] = "Normal";
                row[4] = ki[3];
                row[5] = Xi[3] / ki[3];
                row[6] = ci[3];
                row[7] = Xi[3] / ki[3] * ci[3];
                inputTableV.Rows.Add(row);

                apsc += Math.Pow(Xi[3] / ki[3] * ci[3], 2);
                row = inputTableV.NewRow();
                row[0] = "U(drift)";
                row[1] = "Drift";
                row[2] = Xi[4];
                row[3] = "Rectangular";
                row[4] = ki[4];
                row[5] = Xi[4] / ki[4];
                row[6] = ci[4];
                row[7] = Xi[4] / ki[4] * ci[4];
                inputTableV.Rows.Add(row);

                apsc += Math.Pow(Xi[4] / ki[4] * ci[4], 2);
                row = inputTableV.NewRow();
                row[0] = "U(TE)";
                row[1] = "Temperature effect";
                row[2] = Xi[5];
                row[3] = "Normal";
                row[4] = ki[5];
                row[5] = Xi[5] / ki[5];
                row[6] = ci[5];
                row[7] = Xi[5] / ki[5] * ci[5];
                inputTableV.Rows.Add(row);

                apsc += Math.Pow(Xi[5] / ki[5] * ci[5], 2);
                row = inputTableV.NewRow();
                row[0] = "U(Inst)";
                row[1] = "Installation effects";
                row[2] = Xi[6];
                row[3] = "Rectangular";
                row[4] = ki[6];
                row[5] = Xi[6] / ki[6];
                row[6] = ci[6];
                row[7] = Xi[6] / ki[6] * ci[6];
                inputTableV.Rows.Add(row);

                apsc += Math.Pow(Xi[6] / ki[6] * ci[6], 2);
                row = inputTableV.NewRow();
                row[0] = "U(Dat)";
                row[1] = "Data logging";
                row[2] = Xi[7];
                row[3] = "Rectangular";
                row[4] = ki[7];
                row[5] = Xi[7] / ki[7];
                row[6] = ci[7];
                row[7] = Xi[7] / ki[7] * ci[7];
                inputTableV.Rows.Add(row);

                apsc += Math.Pow(Xi[7] / ki[7] * ci[7], 2);
                row = inputTableV.NewRow();
                row[0] = "U(ADC)";
                row[1] = "ADC Resolution";
                row[2] = Xi[8];
                row[3] = "Rectangular";
                row[4] = ki[8];
                row[5] = Xi[8] / ki[8];
                row[6] = ci[8];
                row[7] = Xi[8] / ki[8] * ci[8];
                inputTableV.Rows.Add(row);

                apsc += Math.Pow(Xi[8] / ki[8] * ci[8], 2);
                // The empty row is only a visual spacer; the summary row after it fills just
                // columns 6 and 7.
                row = inputTableV.NewRow();
                inputTableV.Rows.Add(row);
                row = inputTableV.NewRow();
                row[6] = "√Σ(ci·ui)²";
                row[7] = Math.Sqrt(apsc);
                inputTableV.Rows.Add(row);
            }

            apsc = 0;
            {
                double[] Xi = data[5];
                double[] ki = data[6];
                double[] ci = data[7];

                // In the mass table the Xi and ui columns become strings with a unit suffix, while
                // ki, ci and ci·ui stay numeric.
                string strunits = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
                DataRow row = inputTableM.NewRow();
                row[0] = "Qv";
                row[1] = "Volume flow rate";
                row[2] = Xi[0].ToString() + strunits;
                row[3] = "Normal";
                row[4] = ki[0];
                row[5] = (Xi[0] / ki[0]) + strunits;
                row[6] = ci[0];
                row[7] = Xi[0] / ki[0] * ci[0];
                inputTableM.Rows.Add(row);

                apsc += Math.Pow(Xi[0] / ki[0] * ci[0], 2);
                strunits = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
                row = inputTableM.NewRow();
                row[0] = "ρw";
                row[1] = "Line density";
                row[2] = Xi[1].ToString() + strunits;
                row[3] = "Normal";
                row[4] = ki[1];
                row[5] = (Xi[1] / ki[1]) + strunits;
                row[6] = ci[1];
                row[7] = Xi[1] / ki[1] * ci[1];
                inputTableM.Rows.Add(row);

                apsc += Math.Pow(Xi[1] / ki[1] * ci[1], 2);
                row = inputTableM.NewRow();
                inputTableM.Rows.Add(row);
                row = inputTableM.NewRow();
                row[6] = "√Σ(ci·ui)²";
                row[7] = Math.Sqrt(apsc);
                inputTableM.Rows.Add(row);
            }

            // Replacing the whole list on each call keeps the tables in step with the latest
            // BlockCalculations result.
            InputTables = new List<UncertaintyTable>()
            {
                new UncertaintyTable() { Name = "Volume flow rate", Table = inputTableV },
                new UncertaintyTable() { Name = "Mass flow rate", Table = inputTableM }
            };
        }

        /// <summary>
        /// Builds one summary row each for volume and mass flow by reading the registered outputs
        /// rather than calling BlockCalculations directly. Values are formatted with the per-second
        /// unit descriptions, k is copied from kfactor, and the relative uncertainty is read in
        /// percent and given a % suffix.
        /// </summary>
        void UpdateOutputTable()
        {
            DataTable outputTable = CommonFunctions.CreateOutputTableAndColumns();

            string strunits = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            DataRow row = outputTable.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            row[2] = string.Format("{0} {1}", (double)GetOutput("VolFlowRate").OutputUnit, strunits);
            row[3] = string.Format("{0} {1}", (double)GetOutput("VolStdAbsUnc").OutputUnit, strunits);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", (double)GetOutput("VolExpAbsUnc").OutputUnit, strunits);
            row[7] = GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(row);

            strunits = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            row = outputTable.NewRow();
            row[0] = "qm";
            row[1] = "Mass flow rate";
            row[2] = string.Format("{0} {1}", (double)GetOutput("MassFlowRate").OutputUnit, strunits);
            row[3] = string.Format("{0} {1}", (double)GetOutput("MassStdAbsUnc").OutputUnit, strunits);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", (double)GetOutput("MassExpAbsUnc").OutputUnit, strunits);
            row[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(row);

            OutputTable = outputTable;
        }
    }
}
