/*
 * Works out the uncertainty of a turbine meter's volume flow rate, proved against an oil prover,
 * and carries it through to standard volume flow and mass flow. BlockCalculations reads the inputs
 * by name and combines seven volume-flow components into a combined uncertainty. It then
 * propagates that result, together with the VCF and density uncertainties, into the other two
 * quantities. The outputs registered in InitOutputs are lambdas that rerun BlockCalculations on
 * every read. UpdateInputTable and UpdateOutputTable turn the same figures into DataTables for
 * display, adding rows only for the outputs that are active.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The input names given to AddInput here are looked up again as strings in BlockCalculations
    /// and the table builders, so renaming one means changing every matching GetInput or GetOutput
    /// call.
    /// </summary>
    public class BL401 : UncertaintyCalculation
    {
        /// <summary>
        /// These three constants feed the metadata properties set in the constructor.
        /// </summary>
        public const string CalcTitle           = "Turbine Meter with Oil Prover";
        public const int    CalcRevision        = 1;
        /// <summary>
        /// The date string is read day-first, because the constructor parses it with the en-GB
        /// culture.
        /// </summary>
        public const string CalcLastModified    = "05/08/2015";

        /// <summary>
        /// These two inputs are kept in fields and used directly; all the other inputs are fetched
        /// by name through GetInput.
        /// </summary>
        Input kfactor;
        Input volumeFlowRate;
        /// <summary>
        /// Divisor for the U_VCF and U_Density components in BlockCalculations, 2 by default, which
        /// can be changed only through the write-only VCFKfactor property.
        /// </summary>
        double vcfKfactor       = 2;

        /// <summary>
        /// Both tables hold 25 entries and start with 0; they are passed unchanged to
        /// CommonFunctions.API_4_2 along with the run count and range of results.
        /// </summary>
        double[] t95table   = { 0, 12.706, 4.303, 3.182, 2.776, 2.571, 2.447, 2.365, 2.306, 2.262, 2.228, 2.201, 2.179, 2.16, 2.145, 2.131, 2.12, 2.11, 2.101, 2.093, 2.086, 2.08, 2.074, 2.069, 2.064 };
        double[] Dtable     = { 0, 1.128, 1.693, 2.059, 2.326, 2.534, 2.704, 2.847, 2.97, 3.078, 3.173, 3.258, 3.336, 3.407, 3.472, 3.532, 3.588, 3.64, 3.689, 3.735, 3.778, 3.819, 3.858, 3.895, 3.931 };

        /// <summary>
        /// The table builders called at the end read inputs and outputs by name, so they depend on
        /// the Init methods having registered them before this body runs.
        /// </summary>
        public BL401() : base()
        {
            UncertaintyRef  = "BL-401";
            Title           = CalcTitle;
            Revision        = CalcRevision;
            LastModified    = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Registering these delegates lets the base class rebuild the tables later; the calls
            // below fill them once straight away.
            UpdateInputTablesMethod     = UpdateInputTable;
            UpdateOutputTableMetod      = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();
        }

        protected override void InitOptionGroups()
        {
            // there are no options in this calculation
        }

        protected override void InitInputs()
        {
            // The coverage factor k is used twice: Fun_Comb_Unc uses it to expand results, and the
            // standard-volume and mass blocks divide the volume flow's expanded uncertainty by it
            // to get back to a standard uncertainty.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            // The run count is stored as a scalar double, and BlockCalculations rounds it to an
            // int before checking the range 1 to 25.
            AddInput("Meter Proving Data", "Cal_runs", "Calibration runs", 5, true, new UTScalar(), ScalarUnits.Scalar).Description = "";
            AddInput("Meter Proving Data", "Ror", "Range of results", 0.05, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "TP_corr", "T/P corrections", 0.02, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Inst", "Installation effects", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Pul", "Pulse count", 0.01, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            // Density and VCF both default to 0, so the mass and standard volume values, and their
            // coefficients on the Qv row, are zero until these inputs are set.
            AddInput("Inputs", "Density", 0, true, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "U_Density", "Uncertainty in line density", 0, true, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "VCF", 0, true, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";
            AddInput("Inputs", "U_VCF", "Uncertainty in VCF", 0, true, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";
            AddInput("Inputs", "Cal", "Calibration", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "** Will come from B701 **";
        }

        protected override void InitConstants()
        {
            // there are no constants in this calculation
        }

        protected override void InitIntermediates()
        {
            // there are no intermediates in this calculation
        }

        protected override void InitOutputs()
        {
            // The volume value comes straight from the input rather than from BlockCalculations,
            // because row 0 of its result holds only the three uncertainty figures.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs",
                                  "VolFlowRate",
                                  "Volume",
                                  () => (double)volumeFlowRate.InputUnit,
                                  true,
                                  new UTVolumePerTime(),
                                  VolumePerTimeUnits.m3pers),

                AbsoluteUncertaintyStandard = AddOutput("Outputs",
                                                         "VolStdAbsUnc",
                                                         "Standard absolute uncertainty",
                                                         () => BlockCalculations()[0][2],
                                                         true,
                                                         new UTVolumePerTime(),
                                                         VolumePerTimeUnits.m3pers),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs",
                                                         "VolExpAbsUnc",
                                                         "Volume",
                                                         () => BlockCalculations()[0][0],
                                                         true,
                                                         new UTVolumePerTime(),
                                                         VolumePerTimeUnits.m3pers),

                RelativeUncertaintyExpanded = AddOutput("Outputs",
                                                         "VolExpRelUnc",
                                                         "Volume",
                                                         () => BlockCalculations()[0][1],
                                                         true,
                                                         new UTFactor(),
                                                         FactorUnits.PerCent)
            });

            // Index 3 of row 1 is qv multiplied by the VCF input, which is the standard volume
            // flow value.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs",
                                  "StdFlowRate",
                                  "Standard volume",
                                  () => BlockCalculations()[1][3],
                                  true,
                                  new UTStandardVolumePerTime(),
                                  StandardVolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyStandard = AddOutput("Outputs",
                                                         "StdStdAbsUnc",
                                                         "Standard absolute uncertainty",
                                                         () => BlockCalculations()[1][2],
                                                         true,
                                                         new UTStandardVolumePerTime(),
                                                         StandardVolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs",
                                                         "StdExpAbsUnc",
                                                         "Standard volume",
                                                         () => BlockCalculations()[1][0],
                                                         true,
                                                         new UTStandardVolumePerTime(),
                                                         StandardVolumePerTimeUnits.m3perhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs",
                                                         "StdExpRelUnc",
                                                         "Standard volume",
                                                         () => BlockCalculations()[1][1],
                                                         true,
                                                         new UTFactor(),
                                                         FactorUnits.PerCent)
            });

            // Index 3 of row 2 is qv multiplied by the Density input, which is the mass flow
            // value.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs",
                                  "MassFlowRate",
                                  "Mass",
                                  () => BlockCalculations()[2][3],
                                  true,
                                  new UTMassPerTime(),
                                  MassPerTimeUnits.KgPerhr),

                AbsoluteUncertaintyStandard = AddOutput("Outputs",
                                                         "MassStdAbsUnc",
                                                         "Standard absolute uncertainty",
                                                         () => BlockCalculations()[2][2],
                                                         true,
                                                         new UTMassPerTime(),
                                                         MassPerTimeUnits.KgPerhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs",
                                                         "MassExpAbsUnc",
                                                         "Mass",
                                                         () => BlockCalculations()[2][0],
                                                         true,
                                                         new UTMassPerTime(),
                                                         MassPerTimeUnits.KgPerhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs",
                                                         "MassExpRelUnc",
                                                         "Mass",
                                                         () => BlockCalculations()[2][1],
                                                         true,
                                                         new UTFactor(),
                                                         FactorUnits.PerCent)
            });
        }

        protected override void InitActivations()
        {
            // there are no activations in this calculation
        }

        #region Private Calcs

        /// <summary>
        /// Returns a jagged array: rows 0 to 2 hold the results for volume, standard volume and
        /// mass, and rows 3 to 11 hold the component, divisor and coefficient arrays of each block,
        /// in that order, so that UpdateInputTable can show them.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Convert.ToInt32 rounds to the nearest integer and sends halves to the even
            // neighbour, so 4.5 becomes 4 and 5.5 becomes 6.
            int N           = Convert.ToInt32((double)GetInput("Cal_runs").InputUnit);
            double ror      = (double)GetInput("Ror").InputUnit;

            double tCal;

            // Run counts outside 1 to 25 are not passed to API_4_2; tCal becomes NaN instead, and
            // so does the repeatability component built from it.
            if (N <= 0 || N > 25)
                tCal = double.NaN;
            else
                tCal        = CommonFunctions.API_4_2(ror, N, t95table, Dtable);

            double qv       = (double)volumeFlowRate.InputUnit;
            // Every percentage input is multiplied by qv to make an absolute component; for
            // example, qv = 10 and a Drift value of 0.001 give drift = 0.01.
            double repeat   = qv * tCal;
            double tp       = qv * (double)GetInput("TP_corr").InputUnit;
            double drift    = qv * (double)GetInput("Drift").InputUnit;
            double inst     = qv * (double)GetInput("Inst").InputUnit;
            double pulse    = qv * (double)GetInput("Pul").InputUnit;
            double comp     = qv * (double)GetInput("Comp").InputUnit;

            // The order of these entries is fixed: UpdateInputTable reads indexes 0 to 6 by
            // position as calibration, repeatability, T/P, drift, installation, pulse and
            // computation.
            double[] qvComponents       = { qv * (double)GetInput("Cal").InputUnit, repeat, tp, drift, inst, pulse, comp };
            // Components labelled Normal in the input table are divided by 2, and those labelled
            // Rectangular by √3; the drift example of 0.01 gives a standard uncertainty of 0.01/√3
            // ≈ 0.00577.
            double[] qvDivisors         = { 2, 2, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), 2 };
            // All sensitivity coefficients are 1, because each component is already expressed in
            // flow units.
            double[] qvCoefficients     = { 1, 1, 1, 1, 1, 1, 1 };
            double[] qvResults          = CommonFunctions.Fun_Comb_Unc(qvComponents, qvDivisors, qvCoefficients, qv, (double)kfactor.InputUnit);

            // Despite its name, this holds the standard volume flow, qv times the VCF input, and
            // is used as the reference value for the relative uncertainty.
            double vcf      = qv * (double)GetInput("VCF").InputUnit;

            // The first component is qv's expanded absolute uncertainty, which is divided by k to
            // return it to a standard uncertainty.
            double[] stdComponents      = { qvResults[0], (double)GetInput("U_VCF").InputUnit };
            double[] stdDivisors        = { (double)kfactor.InputUnit, vcfKfactor };
            // The coefficients are the partial derivatives of qv·VCF. For example, with
            // qvResults[0] = 0.04, k = 2 and VCF = 0.98, the qv contribution is 0.04/2·0.98 =
            // 0.0196; with U_VCF = 0.001, vcfKfactor = 2 and qv = 10, the VCF contribution is
            // 0.001/2·10 = 0.005.
            double[] stdCoefficients    = { (double)GetInput("VCF").InputUnit, qv };

            double[] stdResults         = CommonFunctions.Fun_Comb_Unc(stdComponents, stdDivisors, stdCoefficients, vcf, (double)kfactor.InputUnit);

            // Mass follows the same pattern as standard volume, with density in place of VCF; its
            // density uncertainty is also divided by vcfKfactor.
            double mass     = qv * (double)GetInput("Density").InputUnit;
            double[] mComponents        = { qvResults[0], (double)GetInput("U_Density").InputUnit };
            double[] mDivisors          = { (double)kfactor.InputUnit, vcfKfactor };
            double[] mCoefficients      = { (double)GetInput("Density").InputUnit, qv };

            double[] massResults        = CommonFunctions.Fun_Comb_Unc(mComponents, mDivisors, mCoefficients, mass, (double)kfactor.InputUnit);

            // Row 0 has three entries while rows 1 and 2 have four, because the volume value is
            // read from the input and is not repeated here.
            return new double[][] { new double[] { qvResults[0], qvResults[1], qvResults[2] },                                  // Volume Flow Rate
                                    new double[] { stdResults[0], stdResults[1], stdResults[2], vcf },                          // Standard Volume
                                    new double[] { massResults[0], massResults[1], massResults[2], mass },                      // Mass
                                    qvComponents,
                                    qvDivisors,
                                    qvCoefficients,
                                    stdComponents,
                                    stdDivisors,
                                    stdCoefficients,
                                    mComponents,
                                    mDivisors,
                                    mCoefficients};
        }

        /// <summary>
        /// Each table row shows, in columns 0 to 7: symbol, description, component, distribution,
        /// divisor, standard uncertainty, coefficient and contribution. The total is computed here
        /// from the same arrays and not taken from Fun_Comb_Unc's result.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable qvTable   = Mitevik.UncertaintyPlus.Library.CommonFunctions.CreateInputTableAndColumns();
            DataTable stdTable  = Mitevik.UncertaintyPlus.Library.CommonFunctions.CreateInputTableAndColumns();
            DataTable massTable = Mitevik.UncertaintyPlus.Library.CommonFunctions.CreateInputTableAndColumns();

            string unit;

            List<UncertaintyTable> inputTables  = new List<UncertaintyTable>();

            // BlockCalculations is called only once here, so every row in all three tables comes
            // from the same set of figures.
            double[][] bc   = BlockCalculations();
            // Accumulates the squared contributions (component / divisor × coefficient)² of the
            // table being built; it is reset before each later table.
            double sum      = 0;

            double[] qvComponents   = bc[3];
            double[] qvDivisors     = bc[4];
            double[] qvCoefficients = bc[5];

            DataRow dr = qvTable.NewRow();

            dr[0] = "U(cal)";
            dr[1] = "Calibration";
            dr[2] = qvComponents[0];
            dr[3] = "Normal";
            dr[4] = qvDivisors[0];
            dr[5] = qvComponents[0] / qvDivisors[0];
            dr[6] = qvCoefficients[0];
            dr[7] = qvComponents[0] / qvDivisors[0] * qvCoefficients[0];

            qvTable.Rows.Add(dr);
            sum += Math.Pow(qvComponents[0] / qvDivisors[0] * qvCoefficients[0], 2);

            dr = qvTable.NewRow();

            dr[0] = "U(rep)";
            dr[1] = "Repeatability";
            dr[2] = qvComponents[1];
            dr[3] = "Normal";
            dr[4] = qvDivisors[1];
            dr[5] = qvComponents[1] / qvDivisors[1];
            dr[6] = qvCoefficients[1];
            dr[7] = qvComponents[1] / qvDivisors[1] * qvCoefficients[1];

            qvTable.Rows.Add(dr);
            sum += Math.Pow(qvComponents[1] / qvDivisors[1] * qvCoefficients[1], 2);

            dr = qvTable.NewRow();

            dr[0] = "U(corr)";
            dr[1] = "T/P corrections";
            dr[2] = qvComponents[2];
            dr[3] = "Normal";
            dr[4] = qvDivisors[2];
            dr[5] = qvComponents[2] / qvDivisors[2];
            dr[6] = qvCoefficients[2];
            dr[7] = qvComponents[2] / qvDivisors[2] * qvCoefficients[2];

            qvTable.Rows.Add(dr);
            sum += Math.Pow(qvComponents[2] / qvDivisors[2] * qvCoefficients[2], 2);

            dr = qvTable.NewRow();

            dr[0] = "U(drift)";
            dr[1] = "Drift";
            dr[2] = qvComponents[3];
            dr[3] = "Rectangular";
            dr[4] = qvDivisors[3];
            dr[5] = qvComponents[3] / qvDivisors[3];
            dr[6] = qvCoefficients[3];
            dr[7] = qvComponents[3] / qvDivisors[3] * qvCoefficients[3];

            qvTable.Rows.Add(dr);
            sum += Math.Pow(qvComponents[3] / qvDivisors[3] * qvCoefficients[3], 2);

            dr = qvTable.NewRow();

            dr[0] = "U(inst)";
            dr[1] = "Installation effects";
            dr[2] = qvComponents[4];
            dr[3] = "Rectangular";
            dr[4] = qvDivisors[4];
            dr[5] = qvComponents[4] / qvDivisors[4];
            dr[6] = qvCoefficients[4];
            dr[7] = qvComponents[4] / qvDivisors[4] * qvCoefficients[4];

            qvTable.Rows.Add(dr);
            sum += Math.Pow(qvComponents[4] / qvDivisors[4] * qvCoefficients[4], 2);

            dr = qvTable.NewRow();

            dr[0] = "U(pulse)";
            dr[1] = "Pulse count";
            dr[2] = qvComponents[5];
            dr[3] = "Rectangular";
            dr[4] = qvDivisors[5];
            dr[5] = qvComponents[5] / qvDivisors[5];
            dr[6] = qvCoefficients[5];
            dr[7] = qvComponents[5] / qvDivisors[5] * qvCoefficients[5];

            qvTable.Rows.Add(dr);
            sum += Math.Pow(qvComponents[5] / qvDivisors[5] * qvCoefficients[5], 2);

            dr = qvTable.NewRow();

            dr[0] = "U(comp)";
            dr[1] = "Computation";
            dr[2] = qvComponents[6];
            dr[3] = "Normal";
            dr[4] = qvDivisors[6];
            dr[5] = qvComponents[6] / qvDivisors[6];
            dr[6] = qvCoefficients[6];
            dr[7] = qvComponents[6] / qvDivisors[6] * qvCoefficients[6];

            qvTable.Rows.Add(dr);
            sum += Math.Pow(qvComponents[6] / qvDivisors[6] * qvCoefficients[6], 2);

            // This empty row only separates the component rows from the total row.
            dr = qvTable.NewRow();

            qvTable.Rows.Add(dr);

            dr = qvTable.NewRow();

            // With every coefficient at 1, this total is the root-sum-square of the seven standard
            // uncertainties; for example, contributions of 0.02 and 0.00577 alone would give
            // √(0.0004 + 0.0000333) ≈ 0.0208.
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sum);

            qvTable.Rows.Add(dr);

            inputTables.Add(new UncertaintyTable() { Name = "Volume flow rate", Table = qvTable });


            // The standard volume table is built only when its output is active, which matches the
            // row selection in UpdateOutputTable.
            if (GetOutput("StdFlowRate").IsActive)
            {
                sum = 0;

                double[] stdComponents      = bc[6];
                double[] stdDivisors        = bc[7];
                double[] stdCoefficients    = bc[8];

                unit = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

                dr = stdTable.NewRow();

                dr[0] = "Qv";
                dr[1] = "Volume flow rate";
                // The Qv cells in columns 2 and 5 are strings with the unit appended, while the
                // VCF row below stores plain numbers in those columns.
                dr[2] = stdComponents[0].ToString() + unit;
                dr[3] = "Normal";
                // This divisor is the coverage factor k, so column 5 shows the volume flow's
                // standard uncertainty.
                dr[4] = stdDivisors[0];
                dr[5] = (stdComponents[0] / stdDivisors[0]).ToString() + unit;
                dr[6] = stdCoefficients[0];
                dr[7] = (stdComponents[0] / stdDivisors[0] * stdCoefficients[0]);

                stdTable.Rows.Add(dr);
                sum += Math.Pow(stdComponents[0] / stdDivisors[0] * stdCoefficients[0], 2);

                dr = stdTable.NewRow();

                dr[0] = "VCF";
                dr[1] = "Volume correction factor";
                dr[2] = stdComponents[1];
                dr[3] = "Normal";
                dr[4] = stdDivisors[1];
                dr[5] = stdComponents[1] / stdDivisors[1];
                dr[6] = stdCoefficients[1];
                dr[7] = (stdComponents[1] / stdDivisors[1] * stdCoefficients[1]);

                stdTable.Rows.Add(dr);
                sum += Math.Pow(stdComponents[1] / stdDivisors[1] * stdCoefficients[1], 2);

                dr = stdTable.NewRow();

                stdTable.Rows.Add(dr);

                dr = stdTable.NewRow();

                dr[6] = "√Σ(ci·ui)²";
                dr[7] = Math.Sqrt(sum);

                stdTable.Rows.Add(dr);

                inputTables.Add(new UncertaintyTable() { Name = "Standard volume flow rate", Table = stdTable });
            }

            // The mass table is built only when the mass output is active; it reuses sum and the
            // shared unit variable, so both are reset before use.
            if (GetOutput("MassFlowRate").IsActive)
            {
                sum = 0;

                double[] mComponents        = bc[9];
                double[] mDivisors          = bc[10];
                double[] mCoefficients      = bc[11];

                unit = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

                dr = massTable.NewRow();

                dr[0] = "Qv";
                dr[1] = "Volume flow rate";
                dr[2] = mComponents[0].ToString() + unit;
                dr[3] = "Normal";
                dr[4] = mDivisors[0];
                dr[5] = (mComponents[0] / mDivisors[0]).ToString() + unit;
                dr[6] = mCoefficients[0];
                dr[7] = (mComponents[0] / mDivisors[0] * mCoefficients[0]);

                massTable.Rows.Add(dr);
                sum += Math.Pow(mComponents[0] / mDivisors[0] * mCoefficients[0], 2);

                // The unit is switched to density before the density row, because the first mass
                // row used the volume flow unit.
                unit = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);

                dr = massTable.NewRow();

                dr[0] = "pm";
                dr[1] = "Line density";
                dr[2] = mComponents[1].ToString() + unit;
                dr[3] = "Normal";
                dr[4] = mDivisors[1];
                dr[5] = (mComponents[1] / mDivisors[1]).ToString() + unit;
                dr[6] = mCoefficients[1];
                dr[7] = (mComponents[1] / mDivisors[1] * mCoefficients[1]);

                massTable.Rows.Add(dr);
                sum += Math.Pow(mComponents[1] / mDivisors[1] * mCoefficients[1], 2);

                dr = massTable.NewRow();

                massTable.Rows.Add(dr);

                dr = massTable.NewRow();

                dr[6] = "√Σ(ci·ui)²";
                dr[7] = Math.Sqrt(sum);

                massTable.Rows.Add(dr);

                inputTables.Add(new UncertaintyTable() { Name = "Mass flow rate", Table = massTable });
            }

            // The whole list is replaced at the end, so inactive outputs drop out of InputTables
            // the next time it is rebuilt.
            InputTables = inputTables;
        }

        /// <summary>
        /// Builds one summary row per quantity; the volume row is always present, and the other two
        /// rows appear only when their outputs are active.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable dt    = CommonFunctions.CreateOutputTableAndColumns();

            string unit     = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            DataRow dr      = dt.NewRow();

            dr[0] = "qv";
            dr[1] = "Volume flow rate";
            // The figures are read through the registered outputs, so each GetOutput read runs
            // BlockCalculations again.
            dr[2] = string.Format("{0} {1}", (double)GetOutput("VolFlowRate").OutputUnit, unit);
            dr[3] = string.Format("{0} {1}", (double)GetOutput("VolStdAbsUnc").OutputUnit, unit);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", (double)GetOutput("VolExpAbsUnc").OutputUnit, unit);
            // Relative uncertainty is read out explicitly in percent, and a literal " %" is
            // appended instead of a unit description.
            dr[7] = GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";

            dt.Rows.Add(dr);

            if (GetOutput("StdFlowRate").IsActive)
            {
                unit    = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
                dr      = dt.NewRow();

                dr[0] = "qs";
                dr[1] = "Standard volume flow rate";
                dr[2] = string.Format("{0} {1}", (double)GetOutput("StdFlowRate").OutputUnit, unit);
                dr[3] = string.Format("{0} {1}", (double)GetOutput("StdStdAbsUnc").OutputUnit, unit);
                dr[4] = "Normal";
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = string.Format("{0} {1}", (double)GetOutput("StdExpAbsUnc").OutputUnit, unit);
                dr[7] = GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";

                dt.Rows.Add(dr);
            }

            if (GetOutput("MassFlowRate").IsActive)
            {
                unit    = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
                dr      = dt.NewRow();

                dr[0] = "qm";
                dr[1] = "Mass flow rate";
                dr[2] = string.Format("{0} {1}", (double)GetOutput("MassFlowRate").OutputUnit, unit);
                dr[3] = string.Format("{0} {1}", (double)GetOutput("MassStdAbsUnc").OutputUnit, unit);
                dr[4] = "Normal";
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = string.Format("{0} {1}", (double)GetOutput("MassExpAbsUnc").OutputUnit, unit);
                dr[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";

                dt.Rows.Add(dr);
            }

            OutputTable = dt;
        }

        /// <summary>
        /// A value set here changes the divisor for U_VCF and U_Density, and the lambda outputs
        /// pick it up on their next read.
        /// </summary>
        public double VCFKfactor { set { vcfKfactor = value; } }

        #endregion
    }
}
