/*
 * Computes an uncertainty budget for a vortex-meter oil volume flow rate, then uses it to derive
 * the uncertainties of a VCF-corrected volume flow rate and of a mass flow rate. BlockCalculations
 * is the single numeric core. It turns the registered inputs into a jagged array: the first three
 * rows hold each result with its uncertainties, and the remaining nine rows hold the per-component
 * estimates, divisors and sensitivity coefficients. The output lambdas read the first three rows,
 * UpdateInputTable reads the later rows to build the budget tables, and UpdateOutputTable reads
 * the outputs back to build the summary table. The Reynolds-number intermediate gates the accuracy
 * term, which becomes NaN outside the Remin to Remax range.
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
    /// <summary>
    /// Each Init override registers inputs, intermediates or outputs by name. Every later GetInput,
    /// GetIntermediate or GetOutput lookup depends on those exact strings, so renaming one means
    /// changing every lookup that uses it.
    /// </summary>
    public class BL804 : UncertaintyCalculation
    {
        /// <summary>
        /// Column indexes of the input tables (CommonFunctions.CreateInputTableAndColumns).
        /// </summary>
        private enum ColumnHeaders { Symbol, Quantity, Estimate, Distribution, StandardEquivalent, SensitivityCoefficient, UncertaintyContribution, UncertaintyContributionPercentage }

        /// <summary>
        /// Column indexes of the output table (CommonFunctions.CreateOutputTableAndColumns).
        /// </summary>
        private enum OutputTableHeader { Symbol, Quantity, Estimate, StandardAbsoluteUncertainty, KDistribution, CoverageFactor, ExpandedAbsoluteUncertainty, ExpandedPercentageUncertainty }

        /// <summary>
        /// These constants are copied into the base-class properties in the constructor.
        /// CalcLastModified is parsed with a British culture, so its string must stay in
        /// day/month/year order.
        /// </summary>
        public const string CalcTitle = "Oil Vortex Meter";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "03/12/2015";

        /// <summary>
        /// The Input is kept as a field so the coverage factor is read without a name lookup. It is
        /// the k passed to all three Fun_Comb_Unc calls, the divisor that turns rc[0] back into a
        /// standard uncertainty, and the value shown in every output-table row.
        /// </summary>
        Input kfactor;
        /// <summary>
        /// This divisor is applied to both U_OilVCF and U_Density when they enter the second and
        /// third budgets; only the write-only OilVCFKFactor property changes it.
        /// </summary>
        double oilVCFKfactor = 2.0;

        public BL804()
        {
            UncertaintyRef = "BL-804";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The en-GB culture reads the constant day first, and the false argument makes the
            // parse ignore user overrides of that culture's settings.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Stores the two table builders in base-class delegate properties, alongside the
            // direct calls below that build both tables once during construction.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Both builders look up inputs, the Re intermediate and outputs by name, so those
            // registrations must already exist when this body runs. The two calls do not depend on
            // each other's results.
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// Left empty because this calculation registers no option groups.
        /// </summary>
        protected override void InitOptionGroups()
        {

        }

        protected override void InitInputs()
        {
            // The returned Input is stored in kfactor. It is the only input here registered with
            // false as its fifth argument; all others pass true.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)",
                2,
                false, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Inputs", "Velocity", "Flow velocity",
                30, true, new UTVelocity(), VelocityUnits.MetresPerSec);

            // Remin and Remax bound the range checked by ReynoldsNumberValid. With these defaults,
            // any Re below 20000 or above 2000000 is flagged and the accuracy term turns NaN.
            AddInput("Inputs", "Remin", "Minimum Reynolds number",
                20000, true, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Inputs", "Remax", "Maximum Reynolds number",
                2000000, true, new UTScalar(), ScalarUnits.Scalar);

            // u is the divisor in ReynoldsNumber. A zero viscosity with a positive numerator gives
            // positive infinity, which ReynoldsNumberValid reports as above the maximum.
            AddInput("Inputs", "u", "Viscosity",
                0.41, true, new UTViscosity(), ViscosityUnits.cP);

            AddInput("Meter Data", "MF", "Meter factor",
                1, true, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Meter Data", "Din", "Internal pipe diameter",
                100, true, new UTLength(), LengthUnits.mm);

            // U_Din enters the volume budget as an absolute length, not as a percentage like the
            // terms below. It is divided by √3 and scaled by the diameter sensitivity coefficient.
            AddInput("Meter Data", "U_Din", "Uncertainty in internal pipe diameter",
                0.5, true, new UTLength(), LengthUnits.mm);

            // Each percentage term is multiplied by qv in BlockCalculations to give an absolute
            // flow-rate uncertainty. Acc is the one of them that becomes NaN when Re is out of
            // range.
            AddInput("Uncertainty parameters", "Cal", "Calibration",
                0.5, true, new UTFactor(), FactorUnits.PerCent);

            AddInput("Uncertainty parameters", "Acc", "Accuracy",
                1, true, new UTFactor(), FactorUnits.PerCent);

            // This overload takes no description argument, unlike its neighbours.
            AddInput("Uncertainty parameters", "Drift",
                0.5, true, new UTFactor(), FactorUnits.PerCent);

            AddInput("Uncertainty parameters", "Rep", "Repeatability",
                0.2, true, new UTFactor(), FactorUnits.PerCent);

            AddInput("Uncertainty parameters", "Inst", "Installation effects",
                0.5, true, new UTFactor(), FactorUnits.PerCent);

            AddInput("Uncertainty parameters", "Comp", "Computation",
                0.001, true, new UTFactor(), FactorUnits.PerCent);

            // AddInput returns the created input, so Description is set on it directly after
            // registration.
            AddInput("Inputs", "Density",
                799.9157358, true, new UTDensity(), DensityUnits.Kgperm3).
                Description = "** Will come from B012 **";

            AddInput("Inputs", "U_Density", "Uncertainty in line density",
                0.45468069, true, new UTDensity(), DensityUnits.Kgperm3).
                Description = "** Will come from B012 **";

            // OilVCF multiplies qv to give the corrected flow rate. It also serves as the
            // sensitivity coefficient applied to the volume uncertainty in that budget.
            AddInput("Inputs", "OilVCF", "Oil VCF",
                1.00184196, true, new UTScalar(), ScalarUnits.Scalar).
                Description = "** Will come from B016 **";

            // U_OilVCF is divided by oilVCFKfactor, not by kfactor, when it enters the VCF budget.
            AddInput("Inputs", "U_OilVCF", "Uncertainty in Oil VCF",
                0.000355784, true, new UTScalar(), ScalarUnits.Scalar).
                Description = "** Will come from B016 **";
        }

        protected override void InitConstants()
        {

        }

        /// <summary>
        /// Re is computed on demand by ReynoldsNumber, and ReynoldsNumberWarning supplies its
        /// message text. ReynoldsNumberValid reads the value back through GetIntermediate("Re")
        /// rather than calling ReynoldsNumber itself.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Calculation Parameters", "Calculation Parameters", "Re", "Reynold's number",
                ReynoldsNumber, true, new UTScalar(), ScalarUnits.Scalar, ReynoldsNumberWarning);
        }

        /// <summary>
        /// Registers three groups of four outputs. Every lambda calls BlockCalculations afresh and
        /// picks one cell, so reading all twelve outputs repeats the full calculation twelve times.
        /// Within a result row, column 3 is the value, 2 the standard absolute, 0 the expanded
        /// absolute and 1 the expanded relative uncertainty.
        /// </summary>
        protected override void InitOutputs()
        {
            // Row 0 is the uncorrected volume flow rate qv and its uncertainties.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "VolFlowRate", "Volume",
                    () => { return BlockCalculations()[0][3]; },
                    true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty",
                    () => { return BlockCalculations()[0][2]; },
                    true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "VolExpAbsUnc", "Volume",
                    () => { return BlockCalculations()[0][0]; },
                    true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "VolExpRelUnc", "Volume",
                    () => { return BlockCalculations()[0][1]; },
                    true, new UTFactor(), FactorUnits.PerCent),

            });

            // Row 1 is qv multiplied by OilVCF, reported in standard-volume units.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StdFlowRate", "Standard volume",
                    () => { return BlockCalculations()[1][3]; },
                    true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty",
                    () => { return BlockCalculations()[1][2]; },
                    true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdExpAbsUnc", "Standard volume",
                    () => { return BlockCalculations()[1][0]; },
                    true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdExpRelUnc", "Standard volume",
                    () => { return BlockCalculations()[1][1]; },
                    true, new UTFactor(), FactorUnits.PerCent)
            });

            // Row 2 is qv multiplied by Density; the VCF correction is not applied here.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassFlowRate", "Mass",
                    () => { return BlockCalculations()[2][3]; },
                    true, new UTMassPerTime(), MassPerTimeUnits.KgPers),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty",
                    () => { return BlockCalculations()[2][2]; },
                    true, new UTMassPerTime(), MassPerTimeUnits.KgPers),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassExpAbsUnc", "Mass",
                    () => { return BlockCalculations()[2][0]; },
                    true, new UTMassPerTime(), MassPerTimeUnits.KgPers),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassExpRelUnc", "Mass",
                    () => { return BlockCalculations()[2][1]; },
                    true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        protected override void InitActivations()
        {

        }

        /// <summary>
        /// Returns twelve arrays. Rows 0 to 2 are the volume, VCF-corrected and mass results, each
        /// laid out as rc[0], rc[1], rc[2] and then the value. Rows 3 to 5 hold the volume budget's
        /// estimates, divisors and sensitivities, rows 6 to 8 the same for the VCF budget, and rows
        /// 9 to 11 for the mass budget. UpdateInputTable reads these rows by fixed index, so the
        /// order must not change.
        /// </summary>
        double[][] BlockCalculations()
        {
            // Volume flow rate
            double qv = (double)GetInput("MF").InputUnit * (double)GetInput("Velocity").InputUnit * (Math.PI * Math.Pow((double)GetInput("Din").InputUnit, 2) / 4);
            // qv is MF × velocity × π·Din²/4; with MF 1, velocity 2 and Din 0.1 it is 2·π·0.01/4 ≈
            // 0.0157. Each percentage term is scaled by this qv to become an absolute flow-rate
            // uncertainty.
            double qvMatrix_volumeuncorrected = qv * (double)GetInput("Acc").InputUnit;
            // ReynoldsNumberValid returns 0 only when Re lies within Remin to Remax. For example,
            // Re 15000 against Remin 20000 returns 1, so the accuracy entry becomes NaN and shows
            // as NaN in the budget table.
            if (ReynoldsNumberValid() != 0) qvMatrix_volumeuncorrected = double.NaN;
            double qvMatrix_volumeuncorrected_cal = qv * (double)GetInput("Cal").InputUnit;
            double qvMatrix_volumeuncorrected_drift = qv * (double)GetInput("Drift").InputUnit;
            double qvMatrix_volumeuncorrected_rep = qv * (double)GetInput("Rep").InputUnit;
            double qvMatrix_volumeuncorrected_inst = qv * (double)GetInput("Inst").InputUnit;
            double qvMatrix_volumeuncorrected_comp = qv * (double)GetInput("Comp").InputUnit;

            // The seven components are ordered Din, calibration, accuracy, drift, repeatability,
            // installation, computation. a1a and b2 use the same positions, and UpdateInputTable
            // labels its rows in this order, so all three arrays must change together.
            double[] bu = new double[] { (double)GetInput("U_Din").InputUnit,
                qvMatrix_volumeuncorrected_cal, qvMatrix_volumeuncorrected, qvMatrix_volumeuncorrected_drift,
                qvMatrix_volumeuncorrected_rep, qvMatrix_volumeuncorrected_inst, qvMatrix_volumeuncorrected_comp };

            // These divisors convert each estimate to a standard uncertainty: √3 for the entries
            // the budget table labels Rectangular (Din, drift, installation) and 2 for the Normal
            // ones.
            double[] a1a = new double[] { Math.Sqrt(3), 2, 2, Math.Sqrt(3), 2, Math.Sqrt(3), 2 };
            double[] b2 = new double[] { 1, 1, 1, 1, 1, 1, 1 };
            // Only Din needs a coefficient other than 1, because the other entries are already
            // flow-rate uncertainties. C# evaluates 1.0/2.0*Math.PI left to right, giving
            // (π/2)·velocity·Din, the derivative of velocity·π·Din²/4 with respect to Din. With
            // velocity 2 and Din 0.1 it is ≈ 0.314.
            b2[0] = 1.0 / 2.0 * Math.PI * (double)GetInput("Velocity").InputUnit * (double)GetInput("Din").InputUnit;

            // rc is the combined volume result at coverage factor k. Its element 0 feeds the
            // expanded absolute output and is reused as the qv estimate in the next two budgets.
            double[] rc = CommonFunctions.Fun_Comb_Unc(bu, a1a, b2, qv, (double)kfactor.InputUnit);

            // Volume flow rate and oil VCF
            double qvvcfMatrix_volumeuncorrected = qv * (double)GetInput("OilVCF").InputUnit;
            // rc[0] is an expanded uncertainty, so it is paired with kfactor as its divisor to
            // recover qv's standard uncertainty.
            double[] buVcf = new double[] { rc[0], (double)GetInput("U_OilVCF").InputUnit };
            double[] a1aVcf = new double[] { (double)kfactor.InputUnit, oilVCFKfactor };
            // These are the sensitivities of the product qv·VCF: with respect to qv it is VCF, and
            // with respect to VCF it is qv.
            double[] b2Vcf = new double[] { (double)GetInput("OilVCF").InputUnit, qv };

            double[] rc2 = CommonFunctions.Fun_Comb_Unc(buVcf, a1aVcf, b2Vcf, qvvcfMatrix_volumeuncorrected, (double)kfactor.InputUnit);

            // Mass flow rate
            double qs = qv * (double)GetInput("Density").InputUnit;
            // The mass budget repeats the VCF pattern with density in place of VCF. It starts from
            // uncorrected qv, and U_Density also takes oilVCFKfactor as its divisor.
            double[] buDensity = new double[] { rc[0], (double)GetInput("U_Density").InputUnit };
            double[] a1aDensity = new double[] { (double)kfactor.InputUnit, oilVCFKfactor };
            // These are the sensitivities of qv·ρ: ρ for qv and qv for ρ.
            double[] b2Density = new double[] { (double)GetInput("Density").InputUnit, qv };

            double[] rc3 = CommonFunctions.Fun_Comb_Unc(buDensity, a1aDensity, b2Density, qs, (double)kfactor.InputUnit);

            // The outputs read only rows 0 to 2; the remaining nine rows exist for the budget
            // tables built in UpdateInputTable.
            double[][] uncs = new double[][] { new double[] { rc[0], rc[1], rc[2], qv },
                new double[] { rc2[0], rc2[1], rc2[2], qvvcfMatrix_volumeuncorrected }, new double[] { rc3[0], rc3[1], rc3[2], qs },
                bu, a1a, b2, buVcf, a1aVcf, b2Vcf, buDensity, a1aDensity, b2Density };

            return uncs;
        }



        /// <summary>
        /// Maps the range-check code to a message; code 0 yields an empty string.
        /// </summary>
        string ReynoldsNumberWarning()
        {
            int validationCode = ReynoldsNumberValid();
            if (validationCode == 1)
            {
                return "Reynold's number below minimum";
            }
            else if (validationCode == 2)
            {
                return "Reynold's number above maximum";
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns 0 for Re within Remin to Remax inclusive, 1 below and 2 above. A NaN Re fails
        /// both comparisons and therefore returns 0.
        /// </summary>
        int ReynoldsNumberValid()
        {
            double reynoldsNumber = (double)GetIntermediate("Re").OutputUnit;
            if (reynoldsNumber < (double)GetInput("Remin").InputUnit)
            {
                return 1;
            }
            if (reynoldsNumber > (double)GetInput("Remax").InputUnit)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Computes ρ·v·D/μ directly from the four input values.
        /// </summary>
        double ReynoldsNumber()
        {
            return (double)GetInput("Density").InputUnit * (double)GetInput("Velocity").InputUnit * (double)GetInput("Din").InputUnit / (double)GetInput("u").InputUnit;
        }

        /// <summary>
        /// Builds up to three budget tables from one BlockCalculations call: the volume table
        /// always, and the VCF and mass tables only when their outputs are active. Each component
        /// row writes the estimate, then the divisor in the StandardEquivalent column,
        /// estimate/divisor in the SensitivityCoefficient column, the sensitivity in the
        /// UncertaintyContribution column, and their product in the percentage column.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable dt = CommonFunctions.CreateInputTableAndColumns();
            DataTable dt2 = CommonFunctions.CreateInputTableAndColumns();
            DataTable dt3 = CommonFunctions.CreateInputTableAndColumns();

            string unitQ = string.Empty;

            List<UncertaintyTable> uncertaintyTables = new List<UncertaintyTable>();

            double[][] drw1 = BlockCalculations();

            // Accumulates (estimate/divisor × sensitivity)² for the current table and is reset
            // before each conditional table.
            double sum = 0.0;
            // Rows 3, 4 and 5 are the volume estimates, divisors and sensitivities, indexed 0 to 6
            // in the order Din, cal, acc, drift, rep, inst, comp.
            double[] qv_drw2 = drw1[3];
            double[] qv_drw3 = drw1[4];
            double[] qv_drw4 = drw1[5];

            DataRow dr = dt.NewRow();
            dr[(int)ColumnHeaders.Symbol] = "U(Din)";
            dr[(int)ColumnHeaders.Quantity] = "Internal pipe diameter";
            dr[(int)ColumnHeaders.Estimate] = qv_drw2[0];
            // Distribution labels must match a1a: Rectangular rows use √3 and Normal rows use 2.
            dr[(int)ColumnHeaders.Distribution] = "Rectangular";
            dr[(int)ColumnHeaders.StandardEquivalent] = qv_drw3[0];
            dr[(int)ColumnHeaders.SensitivityCoefficient] = qv_drw2[0] / qv_drw3[0];
            dr[(int)ColumnHeaders.UncertaintyContribution] = qv_drw4[0];
            // For U(Din) with estimate 0.5, divisor √3 and sensitivity 0.314, the contribution is
            // 0.5/1.732 × 0.314 ≈ 0.0906.
            dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = qv_drw2[0] / qv_drw3[0] * qv_drw4[0];
            dt.Rows.Add(dr);
            sum += Math.Pow(qv_drw2[0] / qv_drw3[0] * qv_drw4[0], 2);

            dr = dt.NewRow();
            dr[(int)ColumnHeaders.Symbol] = "U(cal)";
            dr[(int)ColumnHeaders.Quantity] = "Calibration";
            dr[(int)ColumnHeaders.Estimate] = qv_drw2[1];
            dr[(int)ColumnHeaders.Distribution] = "Normal";
            dr[(int)ColumnHeaders.StandardEquivalent] = qv_drw3[1];
            dr[(int)ColumnHeaders.SensitivityCoefficient] = qv_drw2[1] / qv_drw3[1];
            dr[(int)ColumnHeaders.UncertaintyContribution] = qv_drw4[1];
            dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = qv_drw2[1] / qv_drw3[1] * qv_drw4[1];
            dt.Rows.Add(dr);
            sum += Math.Pow(qv_drw2[1] / qv_drw3[1] * qv_drw4[1], 2);

            dr = dt.NewRow();
            dr[(int)ColumnHeaders.Symbol] = "U(acc)";
            dr[(int)ColumnHeaders.Quantity] = "Accuracy";
            // When Re is out of range, this estimate and every cell derived from it are NaN.
            // Math.Pow then adds NaN to sum, so the final root is NaN too.
            dr[(int)ColumnHeaders.Estimate] = qv_drw2[2];
            dr[(int)ColumnHeaders.Distribution] = "Normal";
            dr[(int)ColumnHeaders.StandardEquivalent] = qv_drw3[2];
            dr[(int)ColumnHeaders.SensitivityCoefficient] = qv_drw2[2] / qv_drw3[2];
            dr[(int)ColumnHeaders.UncertaintyContribution] = qv_drw4[2];
            dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = qv_drw2[2] / qv_drw3[2] * qv_drw4[2];
            dt.Rows.Add(dr);
            sum += Math.Pow(qv_drw2[2] / qv_drw3[2] * qv_drw4[2], 2);

            dr = dt.NewRow();
            dr[(int)ColumnHeaders.Symbol] = "U(drift)";
            dr[(int)ColumnHeaders.Quantity] = "Drift";
            dr[(int)ColumnHeaders.Estimate] = qv_drw2[3];
            dr[(int)ColumnHeaders.Distribution] = "Rectangular";
            dr[(int)ColumnHeaders.StandardEquivalent] = qv_drw3[3];
            dr[(int)ColumnHeaders.SensitivityCoefficient] = qv_drw2[3] / qv_drw3[3];
            dr[(int)ColumnHeaders.UncertaintyContribution] = qv_drw4[3];
            dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = qv_drw2[3] / qv_drw3[3] * qv_drw4[3];
            dt.Rows.Add(dr);
            sum += Math.Pow(qv_drw2[3] / qv_drw3[3] * qv_drw4[3], 2);

            dr = dt.NewRow();
            dr[(int)ColumnHeaders.Symbol] = "U(rep)";
            dr[(int)ColumnHeaders.Quantity] = "Repeatability";
            dr[(int)ColumnHeaders.Estimate] = qv_drw2[4];
            dr[(int)ColumnHeaders.Distribution] = "Normal";
            dr[(int)ColumnHeaders.StandardEquivalent] = qv_drw3[4];
            dr[(int)ColumnHeaders.SensitivityCoefficient] = qv_drw2[4] / qv_drw3[4];
            dr[(int)ColumnHeaders.UncertaintyContribution] = qv_drw4[4];
            dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = qv_drw2[4] / qv_drw3[4] * qv_drw4[4];
            dt.Rows.Add(dr);
            sum += Math.Pow(qv_drw2[4] / qv_drw3[4] * qv_drw4[4], 2);

            dr = dt.NewRow();
            dr[(int)ColumnHeaders.Symbol] = "U(inst)";
            dr[(int)ColumnHeaders.Quantity] = "Installation effects";
            dr[(int)ColumnHeaders.Estimate] = qv_drw2[5];
            dr[(int)ColumnHeaders.Distribution] = "Rectangular";
            dr[(int)ColumnHeaders.StandardEquivalent] = qv_drw3[5];
            dr[(int)ColumnHeaders.SensitivityCoefficient] = qv_drw2[5] / qv_drw3[5];
            dr[(int)ColumnHeaders.UncertaintyContribution] = qv_drw4[5];
            dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = qv_drw2[5] / qv_drw3[5] * qv_drw4[5];
            dt.Rows.Add(dr);
            sum += Math.Pow(qv_drw2[5] / qv_drw3[5] * qv_drw4[5], 2);

            dr = dt.NewRow();
            dr[(int)ColumnHeaders.Symbol] = "U(comp)";
            dr[(int)ColumnHeaders.Quantity] = "Computation";
            dr[(int)ColumnHeaders.Estimate] = qv_drw2[6];
            dr[(int)ColumnHeaders.Distribution] = "Normal";
            dr[(int)ColumnHeaders.StandardEquivalent] = qv_drw3[6];
            dr[(int)ColumnHeaders.SensitivityCoefficient] = qv_drw2[6] / qv_drw3[6];
            dr[(int)ColumnHeaders.UncertaintyContribution] = qv_drw4[6];
            dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = qv_drw2[6] / qv_drw3[6] * qv_drw4[6];
            dt.Rows.Add(dr);
            sum += Math.Pow(qv_drw2[6] / qv_drw3[6] * qv_drw4[6], 2);

            // The blank row separates the component rows from the root-sum-square row.
            dr = dt.NewRow();
            dt.Rows.Add(dr);

            dr = dt.NewRow();
            dr[(int)ColumnHeaders.UncertaintyContribution] = "√Σ(ci·ui)²";
            // This root is recomputed here from the table's own contributions, not read from rc.
            dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = Math.Sqrt(sum);
            dt.Rows.Add(dr);

            uncertaintyTables.Add(new UncertaintyTable { Name = "Volume flow rate", Table = dt });



            // Rows 6 to 8 are read only when StdFlowRate is active; otherwise dt2 is never added
            // to the list.
            if (GetOutput("StdFlowRate").IsActive)
            {
                sum = 0.0;

                double[] qvStd_drw2_2 = drw1[6];
                double[] qvStd_drw3_2 = drw1[7];
                double[] qvStd_drw4_2 = drw1[8];

                // unitQ is appended to the Estimate and SensitivityCoefficient cells, turning them
                // into text with a unit suffix while the other cells stay numeric.
                unitQ = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

                dr = dt2.NewRow();
                dr[(int)ColumnHeaders.Symbol] = "qv";
                dr[(int)ColumnHeaders.Quantity] = "Volume flow rate";
                dr[(int)ColumnHeaders.Estimate] = qvStd_drw2_2[0] + unitQ;
                dr[(int)ColumnHeaders.Distribution] = "Normal";
                dr[(int)ColumnHeaders.StandardEquivalent] = qvStd_drw3_2[0];
                dr[(int)ColumnHeaders.SensitivityCoefficient] = qvStd_drw2_2[0] / qvStd_drw3_2[0] + unitQ;
                dr[(int)ColumnHeaders.UncertaintyContribution] = qvStd_drw4_2[0];
                dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = qvStd_drw2_2[0] / qvStd_drw3_2[0] * qvStd_drw4_2[0];
                dt2.Rows.Add(dr);
                sum += Math.Pow(qvStd_drw2_2[0] / qvStd_drw3_2[0] * qvStd_drw4_2[0], 2);

                dr = dt2.NewRow();
                dr[(int)ColumnHeaders.Symbol] = "VCF";
                dr[(int)ColumnHeaders.Quantity] = "Volume correction factor";
                // The VCF row gets no unit suffix; OilVCF is registered as a scalar.
                dr[(int)ColumnHeaders.Estimate] = qvStd_drw2_2[1];
                dr[(int)ColumnHeaders.Distribution] = "Normal";
                dr[(int)ColumnHeaders.StandardEquivalent] = qvStd_drw3_2[1];
                dr[(int)ColumnHeaders.SensitivityCoefficient] = qvStd_drw2_2[1] / qvStd_drw3_2[1];
                dr[(int)ColumnHeaders.UncertaintyContribution] = qvStd_drw4_2[1];
                dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = qvStd_drw2_2[1] / qvStd_drw3_2[1] * qvStd_drw4_2[1];
                dt2.Rows.Add(dr);
                sum += Math.Pow(qvStd_drw2_2[1] / qvStd_drw3_2[1] * qvStd_drw4_2[1], 2);

                dr = dt2.NewRow();
                dt2.Rows.Add(dr);

                dr = dt2.NewRow();
                dr[(int)ColumnHeaders.UncertaintyContribution] = "√Σ(ci·ui)²";
                dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = Math.Sqrt(sum);
                dt2.Rows.Add(dr);

                uncertaintyTables.Add(new UncertaintyTable { Name = "Standard volume flow rate", Table = dt2 });
            }

            // Same layout as the VCF table, reading rows 9 to 11, with unitQ switched to the
            // density unit before the ρl row.
            if (GetOutput("MassFlowRate").IsActive)
            {
                sum = 0.0;

                double[] qvMass_drw2_3 = drw1[9];
                double[] qvMass_drw3_3 = drw1[10];
                double[] qvMass_drw4_3 = drw1[11];

                unitQ = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);

                dr = dt3.NewRow();
                dr[(int)ColumnHeaders.Symbol] = "qv";
                dr[(int)ColumnHeaders.Quantity] = "Volume flow rate";
                dr[(int)ColumnHeaders.Estimate] = qvMass_drw2_3[0] + unitQ;
                dr[(int)ColumnHeaders.Distribution] = "Normal";
                dr[(int)ColumnHeaders.StandardEquivalent] = qvMass_drw3_3[0];
                dr[(int)ColumnHeaders.SensitivityCoefficient] = qvMass_drw2_3[0] / qvMass_drw3_3[0] + unitQ;
                dr[(int)ColumnHeaders.UncertaintyContribution] = qvMass_drw4_3[0];
                dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = qvMass_drw2_3[0] / qvMass_drw3_3[0] * qvMass_drw4_3[0];
                dt3.Rows.Add(dr);
                sum += Math.Pow(qvMass_drw2_3[0] / qvMass_drw3_3[0] * qvMass_drw4_3[0], 2);

                // From here the line-density row carries the density unit instead of the mass-flow
                // unit used in the qv row.
                unitQ = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);

                dr = dt3.NewRow();
                dr[(int)ColumnHeaders.Symbol] = "ρl";
                dr[(int)ColumnHeaders.Quantity] = "Line density";
                dr[(int)ColumnHeaders.Estimate] = qvMass_drw2_3[1] + unitQ;
                dr[(int)ColumnHeaders.Distribution] = "Normal";
                dr[(int)ColumnHeaders.StandardEquivalent] = qvMass_drw3_3[1];
                dr[(int)ColumnHeaders.SensitivityCoefficient] = qvMass_drw2_3[1] / qvMass_drw3_3[1] + unitQ;
                dr[(int)ColumnHeaders.UncertaintyContribution] = qvMass_drw4_3[1];
                dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = qvMass_drw2_3[1] / qvMass_drw3_3[1] * qvMass_drw4_3[1];
                dt3.Rows.Add(dr);
                sum += Math.Pow(qvMass_drw2_3[1] / qvMass_drw3_3[1] * qvMass_drw4_3[1], 2);

                dr = dt3.NewRow();
                dt3.Rows.Add(dr);

                dr = dt3.NewRow();
                dr[(int)ColumnHeaders.UncertaintyContribution] = "√Σ(ci·ui)²";
                dr[(int)ColumnHeaders.UncertaintyContributionPercentage] = Math.Sqrt(sum);
                dt3.Rows.Add(dr);

                uncertaintyTables.Add(new UncertaintyTable { Name = "Mass flow rate", Table = dt3 });
            }
            // The list is replaced as a whole, and tables for inactive outputs are absent, so only
            // the first entry's position is fixed.
            InputTables = uncertaintyTables;
        }

        /// <summary>
        /// Builds the summary from registered outputs, so each GetOutput read runs that output's
        /// lambda and thus BlockCalculations. The volume row is always added; the other two rows
        /// appear only when their value outputs are active.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable dt = CommonFunctions.CreateOutputTableAndColumns();
            string unitQ = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

            DataRow dr = dt.NewRow();
            dr[(int)OutputTableHeader.Symbol] = "qv";
            dr[(int)OutputTableHeader.Quantity] = "Volume flow rate";
            // string.Format renders the number with the current culture and appends the unit
            // description after a space.
            dr[(int)OutputTableHeader.Estimate] = string.Format("{0} {1}",
                (double)GetOutput("VolFlowRate").OutputUnit, unitQ);
            dr[(int)OutputTableHeader.StandardAbsoluteUncertainty] = string.Format("{0} {1}",
                (double)GetOutput("VolStdAbsUnc").OutputUnit, unitQ);
            dr[(int)OutputTableHeader.KDistribution] = "Normal";
            // Every row shows the same kfactor value, including the VCF and mass rows, even though
            // those budgets divide their second component by oilVCFKfactor.
            dr[(int)OutputTableHeader.CoverageFactor] = (double)kfactor.InputUnit;
            dr[(int)OutputTableHeader.ExpandedAbsoluteUncertainty] = string.Format("{0} {1}",
                (double)GetOutput("VolExpAbsUnc").OutputUnit, unitQ);
            // The relative uncertainty is read through OutputUnit's PerCent indexer and given a
            // literal percent suffix.
            dr[(int)OutputTableHeader.ExpandedPercentageUncertainty] =
                GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            dt.Rows.Add(dr);

            if (GetOutput("StdFlowRate").IsActive)
            {
                // The standard-volume row uses the StandardVolumePerTime unit description.
                unitQ = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);

                dr = dt.NewRow();
                dr[(int)OutputTableHeader.Symbol] = "qs";
                dr[(int)OutputTableHeader.Quantity] = "Standard volume flow rate";
                dr[(int)OutputTableHeader.Estimate] = string.Format("{0} {1}",
                    (double)GetOutput("StdFlowRate").OutputUnit, unitQ);
                dr[(int)OutputTableHeader.StandardAbsoluteUncertainty] = string.Format("{0} {1}",
                    (double)GetOutput("StdStdAbsUnc").OutputUnit, unitQ);
                dr[(int)OutputTableHeader.KDistribution] = "Normal";
                dr[(int)OutputTableHeader.CoverageFactor] = (double)kfactor.InputUnit;
                dr[(int)OutputTableHeader.ExpandedAbsoluteUncertainty] = string.Format("{0} {1}",
                    (double)GetOutput("StdExpAbsUnc").OutputUnit, unitQ);
                dr[(int)OutputTableHeader.ExpandedPercentageUncertainty] =
                    GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                dt.Rows.Add(dr);
            }

            if (GetOutput("MassFlowRate").IsActive)
            {
                unitQ = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);

                dr = dt.NewRow();
                dr[(int)OutputTableHeader.Symbol] = "qm";
                dr[(int)OutputTableHeader.Quantity] = "Mass flow rate";
                dr[(int)OutputTableHeader.Estimate] = string.Format("{0} {1}",
                    (double)GetOutput("MassFlowRate").OutputUnit, unitQ);
                dr[(int)OutputTableHeader.StandardAbsoluteUncertainty] = string.Format("{0} {1}",
                    (double)GetOutput("MassStdAbsUnc").OutputUnit, unitQ);
                dr[(int)OutputTableHeader.KDistribution] = "Normal";
                dr[(int)OutputTableHeader.CoverageFactor] = (double)kfactor.InputUnit;
                dr[(int)OutputTableHeader.ExpandedAbsoluteUncertainty] = string.Format("{0} {1}",
                    (double)GetOutput("MassExpAbsUnc").OutputUnit, unitQ);
                dr[(int)OutputTableHeader.ExpandedPercentageUncertainty] =
                    GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                dt.Rows.Add(dr);
            }
            // Replaces the previous output table in a single assignment.
            OutputTable = dt;
        }

        /// <summary>
        /// Write-only property. A new value affects the next BlockCalculations call; tables already
        /// built keep the old divisor until they are rebuilt.
        /// </summary>
        public double OilVCFKFactor { set { oilVCFKfactor = value; } }
    }
}
