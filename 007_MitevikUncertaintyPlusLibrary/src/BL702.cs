/*
 * Works out the uncertainty of a liquid volume prover's base volume and of the mass inferred from
 * it, and fills the tables shown to the user. The constructor wires the two table-update methods
 * into the base-class delegates and runs them once. BlockCalculations is the single source of
 * numbers: it reads the inputs from InitInputs, combines five volume contributions, then feeds the
 * expanded volume uncertainty and the line density into a second two-term mass budget. The output
 * lambdas, UpdateInputTable and UpdateOutputTable all call it again, so every table and output
 * value reflects the current inputs.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Mitevik.UncertaintyPlus.Library
{
    public class BL702 : UncertaintyCalculation
    {
        public const string CalcTitle = "Liquid Volume Prover";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "05/11/2020";

        public BL702() : base()
        {
            UncertaintyRef = "BL-702";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsed day-first, so the first field of CalcLastModified is read as the day on any
            // machine culture.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB"));  // Always interpret last modified by UK date convention.

            UpdateInputTablesMethod = UpdateInputTable; 
            UpdateOutputTableMetod = UpdateOutputTable; //UpdateOutputTableMetod is the delegate in the model that will be called to update the output table.
            // The input table is built first; the output table then reads outputs through
            // GetOutput, whose lambdas each rerun BlockCalculations.
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// Both tables hold 25 entries starting with 0 and are passed unchanged, with the
        /// calibration run count, to CommonFunctions.API_4_2.
        /// </summary>
        double[] t95table = {0, 12.706, 4.303, 3.182, 2.776, 2.571, 2.447, 2.365, 2.306, 2.262, 2.228, 2.201, 2.179, 2.16, 2.145, 2.131, 2.12, 2.11, 2.101, 2.093, 2.086, 2.08, 2.074, 2.069, 2.064};
        double[] Dtable = {0, 1.128, 1.693, 2.059, 2.326, 2.534, 2.704, 2.847, 2.97, 3.078, 3.173, 3.258, 3.336, 3.407, 3.472, 3.532, 3.588, 3.64, 3.689, 3.735, 3.778, 3.819, 3.858, 3.895, 3.931};

        // Proving of Liquid Volume Prover for total quantity measurement systems using Direct density measurement

        Input kfactor;

        /// <summary>
        /// The percent inputs are read back as decimal fractions in BlockCalculations. For example,
        /// Calref_Pr of 0.01 % with a 2 m3 base volume gives u_b = 0.0001 × 2 = 0.0002 m3. kfactor
        /// is kept in a field because it is read directly as the expansion factor and as a divisor.
        /// </summary>
        protected override void InitInputs()
        {
            // Inputs
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "rhol", "Line density", 800, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Inputs", "rho_Pr", "Expanded absolute uncertainty of line density", 0.4, false, new UTDensity(), DensityUnits.Kgperm3);

            //Prover Uncertainty Parameters
            AddInput("Prover Uncertainty Parameters", "Calref_Pr", "Calibration reference", 0.01, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prover Uncertainty Parameters", "TP_corr_Pr", "T/P corrections", 0.02, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prover Uncertainty Parameters", "drift_Pr", "Drift", 0.02, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prover Uncertainty Parameters", "Comp_pr", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);

            //Prover Volume Calibration Data
            AddInput("Prover Volume Calibration Data", "Prover_BV", "Prover Base Volume", 2.0, true, new UTVolume(), VolumeUnits.m3);
            // BlockCalculations casts this value to int, so a fractional run count is truncated
            // before it reaches API_4_2.
            AddInput("Prover Volume Calibration Data", "Cal_runs_pr", "Calibration runs", 3, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Prover Volume Calibration Data", "RoR_Pr", "Range of results", 0.01, true, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Each output is a lambda that reruns the whole BlockCalculations and picks one cell. Row
        /// 6 feeds the volume outputs and row 7 the mass outputs, in the order value, standard,
        /// expanded, relative.
        /// </summary>
        protected override void InitOutputs()
        {
            // Outputs
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "Prover_BV", "Prover Base Volume", () => BlockCalculations()[6][0], true, new UTVolume(), VolumeUnits.m3),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "U_Pr_Volstd", "Absolute uncertainty in prover base volume", () => BlockCalculations()[6][1], true, new UTVolume(), VolumeUnits.m3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "U_Pr_Vol", "Absolute uncertainty in prover base volume", () => BlockCalculations()[6][2], true, new UTVolume(), VolumeUnits.m3),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "U_Pr_Volprc", "Relative uncertainty in prover base volume", () => BlockCalculations()[6][3], true, new UTFactor(), FactorUnits.PerCent)
            });

            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()   //Add more Output rows by making use of _outputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "Prover_Mass", "Prover Mass", () => BlockCalculations()[7][0], true, new UTMass(), MassUnits.Kg),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "U_Pr_Massstd", "Absolute uncertainty in prover inferred mass", () => BlockCalculations()[7][1], true, new UTMass(), MassUnits.Kg),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "U_Pr_Mass", "Absolute uncertainty in prover inferred mass", () => BlockCalculations()[7][2], true, new UTMass(), MassUnits.Kg),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "U_Pr_Massprc", "Relative uncertainty in prover inferred mass", () => BlockCalculations()[7][3], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Recomputes every contribution from the current inputs on each call, and every output
        /// lambda calls it again, so results always match the latest inputs. Rows 0-5 are the
        /// volume and mass budget arrays and rows 6-7 are {value, standard, expanded, relative} as
        /// laid out below.
        /// </summary>
        double[][] BlockCalculations()
        {
            // Calculation

            double u_c = CommonFunctions.API_4_2(GetInput("RoR_Pr").InputUnit, (int)GetInput("Cal_runs_pr").InputUnit[ScalarUnits.Scalar], t95table, Dtable) * GetInput("Prover_BV").InputUnit[VolumeUnits.m3]; //API 4.2

            // Each percentage contribution is scaled by the base volume, so all five volume terms
            // are in m3.
            double u_b = GetInput("Calref_Pr").InputUnit[FactorUnits.Decimal] * GetInput("Prover_BV").InputUnit[VolumeUnits.m3];  //Calibration reference

            double u_d = GetInput("TP_corr_Pr").InputUnit[FactorUnits.Decimal] * GetInput("Prover_BV").InputUnit[VolumeUnits.m3]; //T/P corrections

            double u_s = GetInput("drift_Pr").InputUnit[FactorUnits.Decimal] * GetInput("Prover_BV").InputUnit[VolumeUnits.m3]; //drift correction

            double u_e = GetInput("Comp_pr").InputUnit[FactorUnits.Decimal] * GetInput("Prover_BV").InputUnit[VolumeUnits.m3]; //Computation

            // Inferred mass m = V·ρ. With the defaults this is 2 m3 × 800 kg/m3 = 1600 kg, and it
            // is returned as the mass value in row 7.
            double test = GetInput("Prover_BV").InputUnit[VolumeUnits.m3] * GetInput("rhol").InputUnit[DensityUnits.Kgperm3];

            double[] U_m = { u_b, u_c, u_d, u_s, u_e }; // values of uncertainty
            // Drift is treated as rectangular and divided by √3. The other four terms are treated
            // as normal at 95 % and divided by 2.
            double[] C_m = { 2.0, 2.0, 2.0, Math.Sqrt(3), 2.0 }; // values of divisors
            // All sensitivities are 1 because every term is already expressed in m3 of base
            // volume.
            double[] A_m = { 1, 1, 1, 1, 1 };  //values of sensitivity coefficient

            //Combine the uncertainties in volume
            double[] result1 = CommonFunctions.Fun_Comb_Unc(U_m, C_m, A_m, GetInput("Prover_BV").InputUnit[VolumeUnits.m3], kfactor.InputUnit);
            // Fun_Comb_Unc returns [0] expanded, [1] relative and [2] standard, so U_Pr_Vol holds
            // the standard and U_Pr_Volstd the expanded uncertainty, returned below in the output
            // order value, standard, expanded, relative. The mass result below is taken the
            // same way.
            var U_Pr_Vol = result1[2];
            var U_Pr_Volstd = result1[0];
            var U_Pr_Volprc = result1[1];



            // The base-volume term is the expanded uncertainty divided by the k it was expanded
            // with, as a normal contribution. Its sensitivity is the line density, while
            // density's sensitivity is the volume, following m = V·ρ.
            double[] U_mass = { GetInput("rho_Pr").InputUnit[DensityUnits.Kgperm3], U_Pr_Volstd }; // values of uncertainty
            // The density uncertainty input is expanded, so it is divided by 2. The volume term is
            // divided by the same k that expanded it.
            double[] C_mass = { 2.0, kfactor.InputUnit }; // values of divisors
            // With the defaults the density term contributes 0.4 / 2 × 2 = 0.4 kg, and each m3 of
            // standard volume uncertainty contributes 800 kg.
            double[] A_mass = { GetInput("Prover_BV").InputUnit[VolumeUnits.m3], GetInput("rhol").InputUnit[DensityUnits.Kgperm3] };  //values of sensitivity coefficient

            //Combine the uncertainties in mass

            double[] result2 = CommonFunctions.Fun_Comb_Unc(U_mass, C_mass, A_mass, test, kfactor.InputUnit);
            var U_Pr_Mass = result2[2];
            var U_Pr_Massstd = result2[0];
            var U_Pr_Massprc = result2[1];





            // Return the array of all calculated output values and their uncertainties, as well as the table used to create them.
            return new double[][]
            {
                U_m, C_m, A_m,
                U_mass, C_mass, A_mass,
            new double[] {  GetInput("Prover_BV").InputUnit[VolumeUnits.m3], U_Pr_Vol, U_Pr_Volstd, U_Pr_Volprc},
            new double[] {  test, U_Pr_Mass, U_Pr_Massstd, U_Pr_Massprc}

            };


        }

        /// <summary>
        /// Rebuilds the two budget tables from rows 0–5 of BlockCalculations. Each row holds a
        /// symbol, a description, the uncertainty with units, a distribution, a divisor, the
        /// standard uncertainty, the sensitivity and the contribution. A last row gives the
        /// root-sum-square of the contributions. InputTables is replaced as a whole, not edited.
        /// </summary>
        internal void UpdateInputTable()
        {
            DataTable InputTable1 = CommonFunctions.CreateInputTableAndColumns();   //Create the datatable and add the columns
            DataTable InputTable2 = CommonFunctions.CreateInputTableAndColumns();   //Create the datatable and add the columns

            // The leading space separates each number from its unit text when the two are
            // concatenated.
            string GetDensityUnits = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            string GetVolumeUnits = " " + EnumHelper.GetDescription(VolumeUnits.m3);

            double[][] Results = BlockCalculations();
            double[] U_m = Results[0];
            double[] C_m = Results[1];
            double[] A_m = Results[2];

            double[] U_mass = Results[3];
            double[] C_mass = Results[4];
            double[] A_mass = Results[5];

            //Block1 uncertainty calculations
            //Row1
            double Sum_Squares_volume = 0;
            DataRow row1 = InputTable1.NewRow();
            row1[0] = "U(cal)";
            row1[1] = "Reference Calibration";
            row1[2] = (U_m[0].ToString() + GetVolumeUnits);
            row1[3] = "Normal";
            row1[4] = C_m[0];
            row1[5] = ((U_m[0] / C_m[0]).ToString() + GetVolumeUnits);
            row1[6] = A_m[0];
            row1[7] = ((U_m[0] / C_m[0]) * A_m[0]);
            InputTable1.Rows.Add(row1);
            // The squared contribution is the same product written to cell 7. For example, u_b =
            // 0.0002 m3 gives 0.0002 / 2 × 1 = 0.0001 m3, which adds 1e-8 to the sum.
            Sum_Squares_volume = Sum_Squares_volume + Math.Pow(((U_m[0] / C_m[0]) * A_m[0]), 2);
            //Row2
            DataRow row2 = InputTable1.NewRow();
            row2[0] = "U(rep)";
            row2[1] = "Repeatability";
            row2[2] = (U_m[1].ToString() + GetVolumeUnits);
            row2[3] = "Normal";
            row2[4] = C_m[1];
            row2[5] = ((U_m[1] / C_m[1]).ToString() + GetVolumeUnits);
            row2[6] = A_m[1];
            row2[7] = ((U_m[1] / C_m[1]) * A_m[1]);
            InputTable1.Rows.Add(row2);
            Sum_Squares_volume = Sum_Squares_volume + Math.Pow(((U_m[1] / C_m[1]) * A_m[1]), 2);
            //Row3
            DataRow row3 = InputTable1.NewRow();
            row3[0] = "U(TPcorr)";
            row3[1] = "T/P Corrections";
            row3[2] = (U_m[2].ToString() + GetVolumeUnits);
            row3[3] = "Normal";
            row3[4] = C_m[2];
            row3[5] = ((U_m[2] / C_m[2]).ToString() + GetVolumeUnits);
            row3[6] = A_m[2];
            row3[7] = ((U_m[2] / C_m[2]) * A_m[2]);
            InputTable1.Rows.Add(row3);
            Sum_Squares_volume = Sum_Squares_volume + Math.Pow(((U_m[2] / C_m[2]) * A_m[2]), 2);
            //Row4
            DataRow row4 = InputTable1.NewRow();
            row4[0] = "U(shift)";
            row4[1] = "Drift";
            row4[2] = (U_m[3].ToString() + GetVolumeUnits);
            // This label matches the √3 divisor set for C_m[3] in BlockCalculations.
            row4[3] = "Rectangular";
            row4[4] = C_m[3];
            row4[5] = ((U_m[3] / C_m[3]).ToString() + GetVolumeUnits);
            row4[6] = A_m[3];
            row4[7] = ((U_m[3] / C_m[3]) * A_m[3]);
            InputTable1.Rows.Add(row4);
            Sum_Squares_volume = Sum_Squares_volume + Math.Pow(((U_m[3] / C_m[3]) * A_m[3]), 2);
            //Row5
            DataRow row5 = InputTable1.NewRow();
            row5[0] = "U(comp)";
            row5[1] = "Computation";
            row5[2] = (U_m[4].ToString() + GetVolumeUnits);
            row5[3] = "Normal";
            row5[4] = C_m[4];
            row5[5] = ((U_m[4] / C_m[4]).ToString() + GetVolumeUnits);
            row5[6] = A_m[4];
            row5[7] = ((U_m[4] / C_m[4]) * A_m[4]);
            InputTable1.Rows.Add(row5);
            Sum_Squares_volume = Sum_Squares_volume + Math.Pow(((U_m[4] / C_m[4]) * A_m[4]), 2);
            //Row6
            DataRow row6 = InputTable1.NewRow();
            // The row is added before its cells are set. A DataRow already in a table still takes
            // later assignments, so the summary cells appear.
            InputTable1.Rows.Add(row6);
            row6[6] = "√Σ(ci·ui)²";
            // This is the combined standard uncertainty of the base volume, before any coverage
            // factor is applied.
            row6[7] = Math.Sqrt(Sum_Squares_volume).ToString() + GetVolumeUnits;

            //Block2 uncertainty calculations

            double Sum_Squares_Mass = 0;
            DataRow row17 = InputTable2.NewRow();
            //Row1
            row17[0] = "U(Rho)";
            row17[1] = "Line Density";
            row17[2] = (U_mass[0].ToString() + GetDensityUnits);
            row17[3] = "Normal";
            row17[4] = C_mass[0];
            row17[5] = ((U_mass[0] / C_mass[0]).ToString() + GetDensityUnits);
            row17[6] = A_mass[0];
            row17[7] = ((U_mass[0] / C_mass[0]) * A_mass[0]);
            InputTable2.Rows.Add(row17);
            Sum_Squares_Mass = Sum_Squares_Mass + Math.Pow(((U_mass[0] / C_mass[0]) * A_mass[0]), 2);
            //Row2
            DataRow row18 = InputTable2.NewRow();
            row18[0] = "U(BV)";
            row18[1] = "Prover Base Volume";
            // The uncertainty is in m3, but multiplying by the line-density sensitivity makes its
            // contribution in cell 7 a mass.
            row18[2] = (U_mass[1].ToString() + GetVolumeUnits);
            row18[3] = "Normal";
            row18[4] = C_mass[1];
            row18[5] = ((U_mass[1] / C_mass[1]).ToString() + GetVolumeUnits);
            row18[6] = A_mass[1];
            row18[7] = ((U_mass[1] / C_mass[1]) * A_mass[1]);
            InputTable2.Rows.Add(row18);
            Sum_Squares_Mass = Sum_Squares_Mass + Math.Pow(((U_mass[1] / C_mass[1]) * A_mass[1]), 2);
            //Row3
            DataRow row19 = InputTable2.NewRow();
            InputTable2.Rows.Add(row19);
            row19[6] = "√Σ(ci·ui)²";
            // The unit text is written literally here, unlike the other rows, which use EnumHelper
            // descriptions.
            row19[7] = Math.Sqrt(Sum_Squares_Mass) + " kg";

            //Update the input tables with these results (which may have changed if the user changed the inputs.)
            InputTables = new List<UncertaintyTable>
            {
                new UncertaintyTable()
                {
                    Name = "Prover Base Volume",
                    Table = InputTable1
                },
                new UncertaintyTable()
                {
                    Name = "Inferred Mass",
                    Table = InputTable2
                }
            };
        }

        /// <summary>
        /// Builds a two-row summary of the relative expanded uncertainties of base volume and mass.
        /// Each GetOutput read triggers its output lambda, which reruns BlockCalculations.
        /// </summary>
        internal void UpdateOutputTable()
        {
            // Update the output table with the new results.
            DataTable OutputTable1 = CommonFunctions.CreateOutputTableAndColumns();

            //remove columns
            OutputTable1.Columns.RemoveAt(7);
            // Column 7 is removed before column 2, so removing the higher index first leaves the
            // lower index pointing at the intended column. The remaining cells are then addressed
            // as 0–5.
            OutputTable1.Columns.RemoveAt(2);

            string GetVolumeUnits = " " + EnumHelper.GetDescription(VolumeUnits.m3);
            string GetMassUnits = " " + EnumHelper.GetDescription(MassUnits.Kg);

            DataRow row = OutputTable1.NewRow();
            row[0] = "U(BV)";
            row[1] = "Prover Base Volume";
            // Cell 2 is half the relative expanded uncertainty, and cell 4 lists 2 as the divisor.
            // For example, 0.05 % expanded shows as 0.025 %.
            row[2] = (GetOutput("U_Pr_Volprc").OutputUnit[FactorUnits.PerCent] / 2).ToString() + " %";
            row[3] = "Normal";
            row[4] = 2;
            row[5] = GetOutput("U_Pr_Volprc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            OutputTable1.Rows.Add(row);

            DataRow row2 = OutputTable1.NewRow();
            row2[0] = "U(Mass)";
            row2[1] = "Prover Mass";
            row2[2] = (GetOutput("U_Pr_Massprc").OutputUnit[FactorUnits.PerCent] / 2).ToString() + " %";
            row2[3] = "Normal";
            row2[4] = 2;
            row2[5] = GetOutput("U_Pr_Massprc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            OutputTable1.Rows.Add(row2);


            // The whole OutputTable is replaced with the new table.
            OutputTable = OutputTable1;
        }
    }
}
