/*
 * Computes a two-stage measurement uncertainty budget and publishes it as inputs, outputs and
 * budget tables. Seven percentage contributions, each scaled by the mass flow rate, are combined
 * into a mass flow rate uncertainty. That result and a standard density uncertainty are then
 * carried through qs = qm / ps into a standard volume flow rate uncertainty. BlockCalculations is
 * the only place the numbers are produced: every output delegate indexes into its result, and
 * UpdateInputTable reads its contribution arrays. The kfactor and massFlowRate fields are set in
 * InitInputs, so inputs must exist before BlockCalculations or either table builder runs.
 */
using System;
using System.Data;
using System.Globalization;
using System.Collections.Generic;

using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;

using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	/// Uncertainty calculation B104 that uses the functions that are declared in the model class.
	/// </summary>
	public class B104 : UncertaintyCalculation
	{
		#region Constants

		/// <summary>
		/// The constructor copies these into the base properties, and it parses the date string
		/// with a fixed culture, so the string must keep its day-month order.
		/// </summary>
		public const string CalcTitle = "Coriolis Meter with Oil Prover";
		public const int CalcRevision = 1;
		public const string CalcLastModified = "05/08/2015";

		#endregion

		#region Constructors

		public B104() : base()
		{
			this.UncertaintyRef = this.GetType().Name;
			this.Title = CalcTitle;
			this.Revision = CalcRevision;
            // Parsing with the en-GB culture fixes the day-month order no matter what culture the
            // current thread uses.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            // Storing the two builders as delegates lets the base class rebuild the tables later.
            // The direct calls below fill InputTables and OutputTable once, as soon as the object
            // exists.
            this.UpdateInputTablesMethod = UpdateInputTable;
            this.UpdateOutputTableMetod = UpdateOutputTable;
            // The input table is built first. Both builders need kfactor and massFlowRate, because
            // both reach BlockCalculations, directly or through the output delegates.
            this.UpdateInputTable();
            this.UpdateOutputTable();    
        }

        #endregion

        #region Methods

        protected override void InitOptionGroups()
        {
        }

        /// <summary>
        /// Only kfactor and massFlowRate are kept in fields. The other inputs are looked up by key
        /// string in BlockCalculations, so renaming a key here needs the same change there.
        /// </summary>
        protected override void InitInputs()
        {
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            massFlowRate = AddInput("Inputs", "qm", "Mass flow rate", 200, true, new UTMassPerTime(), MassPerTimeUnits.tonnePerhr);
            // The run count is stored as a scalar double and converted to an int in
            // BlockCalculations.
            AddInput("Meter Proving Data", "Cal_runs", "Calibration runs", 5, true, new UTScalar(), ScalarUnits.Scalar).Description = "";
            AddInput("Meter Proving Data", "Ror", "Range of results", 0.05, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "TP_corr", "T/P corrections", 0.02, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Inst", "Installation effects", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Pul", "Pulse count", 0.01, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            // Standard density defaults to 0. Until it is set, qm / ps and 1 / ps are double
            // divisions by zero, which give infinity rather than throwing.
            AddInput("Inputs", "StdDensity", "Standard density", 0, true,new UTStandardDensity(),StandardDensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "U_StdDensity", "Uncertainty in standard density", 0, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "Cal", "Calibration", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "** Will come from B701 **";
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Each delegate reruns BlockCalculations on every read and picks [block][slot]. Block
            // 0 is mass and block 1 is standard volume; slot 0 is expanded absolute, 1 expanded
            // relative, 2 standard absolute and 3 the flow rate itself. Changing the returned
            // layout means changing these indices.
            AddOutput("Outputs", "StdFlowRate", "Standard volume", delegate () { return BlockCalculations()[1][3]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", delegate () { return BlockCalculations()[1][2]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", delegate () { return BlockCalculations()[1][0]; }, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdExpRelUnc", "Standard volume", delegate () { return BlockCalculations()[1][1]; }, false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "MassFlowRate", "Mass", delegate () { return BlockCalculations()[0][3]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", delegate () { return BlockCalculations()[0][2]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassExpAbsUnc", "Mass",delegate() { return BlockCalculations()[0][0]; }, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddOutput("Outputs", "MassExpRelUnc", "Mass", delegate () { return BlockCalculations()[0][1]; }, false, new UTFactor(), FactorUnits.PerCent);

        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Calculation blocks are done here
        /// </summary>
        /// <returns>
        /// [0] : expanded absolute uncertainty, expanded relative uncertainty, standard absolute uncertainty, mass flow rate
        /// [1] : expanded absolute uncertainty, expanded relative uncertainty, standard absolute uncertainty, standard volume flow rate
        /// [2] : U values of the mass flow rate contributions
        /// [3] : divisors of the mass flow rate contributions
        /// [4] : sensitivity coefficients of the mass flow rate contributions
        /// [5] : U values of the standard volume flow rate contributions
        /// [6] : coverage factors of the standard volume flow rate contributions
        /// [7] : sensitivity coefficients of the standard volume flow rate contributions
        /// </returns>
        private double[][] BlockCalculations()
        {
            // Convert.ToInt32 rounds a double to the nearest integer with ties to even, so 4.5
            // becomes 4 and 5.5 becomes 6.
            int calRuns = Convert.ToInt32((double)GetInput("Cal_runs").InputUnit);
            double repeatability;
            // A run count outside 1 to 25 skips API_4_2 and sets repeatability to NaN. NaN then
            // carries into the U(rep) value, its table row and the block 1 root-sum-square total.
            if ((calRuns <= 0) || (calRuns > 25))
            {
                repeatability = double.NaN;
            }
            else
            {
                // The range of results, the run count and both lookup tables are passed unchanged.
                repeatability = CommonFunctions.API_4_2((double)GetInput("Ror").InputUnit, calRuns, t95table, Dtable);
            }
            //Calibration
            double calcCalibration = (double)massFlowRate.InputUnit * (double)GetInput("Cal").InputUnit;
            //Repeatability
            double calcRepeatability = (double)massFlowRate.InputUnit * repeatability;
            //T/P cor
            double calcTpCor = (double)massFlowRate.InputUnit * (double)GetInput("TP_corr").InputUnit;
            //Drift
            double calcDrift = (double)massFlowRate.InputUnit * (double)GetInput("Drift").InputUnit;
            //Installation effects
            double calcInsEff = (double)massFlowRate.InputUnit * (double)GetInput("Inst").InputUnit;
            //PulseCount
            double calcPulseCount = (double)massFlowRate.InputUnit * (double)GetInput("Pul").InputUnit;
            //Computation
            double calcComp = (double)massFlowRate.InputUnit * (double)GetInput("Comp").InputUnit;

            //Block 1 - U values
            double[] Blk1arr = { calcCalibration,
                        calcRepeatability,
                        calcTpCor,
                        calcDrift,
                        calcInsEff,
                        calcPulseCount,
                        calcComp
                      };

            //Divisors
            double[] uarrBlk1 = { 2,
                             2,
                             2,
                             Math.Sqrt(3),
                             Math.Sqrt(3),
                             Math.Sqrt(3),
                             2
                           };

            //ci - Sensitivity coefficients
            double[] cBlk1 = { 1,
                          1,
                          1,
                          1,
                          1,
                          1,
                          1
                        };
            // Each U value is the mass flow rate times a factor input. For example, a cast flow of
            // 100 and a factor of 0.002 give U = 0.2. Divisor 2 pairs with the rows labelled
            // Normal and √3 with those labelled Rectangular in UpdateInputTable. All sensitivities
            // are 1. Results 0 to 2 are read as expanded absolute, expanded relative and standard
            // absolute uncertainty.
            double[] Blk1comb = CommonFunctions.Fun_Comb_Unc(Blk1arr, uarrBlk1, cBlk1, (double)massFlowRate.InputUnit,(double)kfactor.InputUnit);

            //Block 2
            double STDcalc = (double)massFlowRate.InputUnit / (double)GetInput("StdDensity").InputUnit;
            // The standard volume is qm / ps, so qm = 10 and ps = 2 give 5. Its two contributions
            // are the expanded mass uncertainty from block 1 and the standard density uncertainty
            // input.
            double[] Func2arr = { Blk1comb[0], 
                             (double)GetInput("U_StdDensity").InputUnit
                           };

            // The mass contribution is divided by the same k that Fun_Comb_Unc received for block
            // 1. The density contribution uses the fixed vcfKfactor instead of an input.
            double[] uarrfunc2 = { (double)kfactor.InputUnit,
                              vcfKfactor
                            };

            //Sensitivity coefficients
            double[] sqFunc2arr = Fun_sen_qs((double)massFlowRate.InputUnit,(double)GetInput("StdDensity").InputUnit);

            // The sensitivities come from Fun_sen_qs; for qm = 10 and ps = 2 they are 0.5 and 2.5.
            // STDcalc is passed as the reference value for the relative result.
            double[] Func2comb = CommonFunctions.Fun_Comb_Unc(Func2arr, uarrfunc2, sqFunc2arr, STDcalc,(double)kfactor.InputUnit);

            // The order of these eight arrays is a contract: the output delegates read [0] and
            // [1], and UpdateInputTable reads [2] to [7].
            return new[] {
            new[] { Blk1comb[0], Blk1comb[1], Blk1comb[2], (double)massFlowRate.InputUnit },
            new[] { Func2comb[0], Func2comb[1], Func2comb[2], STDcalc },
            Blk1arr,
            uarrBlk1,
            cBlk1,
            Func2arr,
            uarrfunc2,
            sqFunc2arr
               };
        }

        /// <summary>
        /// Builds the input uncertainty tables for the mass flow rate and the standard volume flow rate.
		/// </summary>
        private void UpdateInputTable()
        {
            // Both tables share one layout: symbol, name, U, distribution, divisor, u = U /
            // divisor, ci, and ci·u.
            DataTable inputTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable inputTable2 = CommonFunctions.CreateInputTableAndColumns();
            // The calculation runs once here and its arrays feed every row of both tables.
            double[][] calcBlocks = BlockCalculations();
            //Block 1 
            double sumSquareU = 0;

            // Indices 0 to 6 follow Blk1arr order: calibration, repeatability, T/P, drift,
            // installation, pulse count, computation. Each row below must use its own index.
            double[] commonU = calcBlocks[2];
            double[] commonArray = calcBlocks[3];
            double[] commonCs = calcBlocks[4];
            DataRow newRow = inputTable.NewRow();
            newRow[0] = "U(cal)";
            newRow[1] = "Calibration";
            newRow[2] = commonU[0];
            newRow[3] = "Normal";
            newRow[4] = commonArray[0];
            newRow[5] = commonU[0] / commonArray[0];
            newRow[6] = commonCs[0];
            newRow[7] = commonU[0] / commonArray[0] * commonCs[0];
            inputTable.Rows.Add(newRow);
            // Each row adds (u·ci)² to the running sum. For example, U = 0.2, divisor 2 and ci = 1
            // give 0.1, which adds 0.01.
            sumSquareU += Math.Pow(commonU[0] / commonArray[0] * commonCs[0], 2);

            newRow = inputTable.NewRow();
            newRow[0] = "U(rep)";
            newRow[1] = "Repeatability";
            newRow[2] = commonU[1];
            newRow[3] = "Normal";
            newRow[4] = commonArray[1];
            newRow[5] = commonU[1] / commonArray[1];
            newRow[6] = commonCs[1];
            newRow[7] = commonU[1] / commonArray[1] * commonCs[1];
            inputTable.Rows.Add(newRow);
            sumSquareU += Math.Pow(commonU[1] / commonArray[1] * commonCs[1], 2);

            newRow = inputTable.NewRow();
            newRow[0] = "U(corr)";
            newRow[1] = "T/P corrections";
            newRow[2] = commonU[2];
            newRow[3] = "Normal";
            newRow[4] = commonArray[2];
            newRow[5] = commonU[2] / commonArray[2];
            newRow[6] = commonCs[2];
            newRow[7] = commonU[2] / commonArray[2] * commonCs[2];
            inputTable.Rows.Add(newRow);
            sumSquareU += Math.Pow(commonU[2] / commonArray[2] * commonCs[2], 2);

            newRow = inputTable.NewRow();
            newRow[0] = "U(drift)";
            newRow[1] = "Drift";
            newRow[2] = commonU[3];
            // Rectangular rows use the divisor √3, so U = 0.2 gives u ≈ 0.1155.
            newRow[3] = "Rectangular";
            newRow[4] = commonArray[3];
            newRow[5] = commonU[3] / commonArray[3];
            newRow[6] = commonCs[3];
            newRow[7] = commonU[3] / commonArray[3] * commonCs[3];
            inputTable.Rows.Add(newRow);
            sumSquareU += Math.Pow(commonU[3] / commonArray[3] * commonCs[3], 2);

            newRow = inputTable.NewRow();
            newRow[0] = "U(inst)";
            newRow[1] = "Installation effects";
            newRow[2] = commonU[4];
            newRow[3] = "Rectangular";
            newRow[4] = commonArray[4];
            newRow[5] = commonU[4] / commonArray[4];
            newRow[6] = commonCs[4];
            newRow[7] = commonU[4] / commonArray[4] * commonCs[4];
            inputTable.Rows.Add(newRow);
            sumSquareU += Math.Pow(commonU[4] / commonArray[4] * commonCs[4], 2);

            newRow = inputTable.NewRow();
            newRow[0] = "U(pulse)";
            newRow[1] = "Pulse count";
            newRow[2] = commonU[5];
            newRow[3] = "Rectangular";
            newRow[4] = commonArray[5];
            newRow[5] = commonU[5] / commonArray[5];
            newRow[6] = commonCs[5];
            newRow[7] = commonU[5] / commonArray[5] * commonCs[5];
            inputTable.Rows.Add(newRow);
            sumSquareU += Math.Pow(commonU[5] / commonArray[5] * commonCs[5], 2);

            newRow = inputTable.NewRow();
            newRow[0] = "U(comp)";
            newRow[1] = "Computation";
            newRow[2] = commonU[6];
            newRow[3] = "Normal";
            newRow[4] = commonArray[6];
            newRow[5] = commonU[6] / commonArray[6];
            newRow[6] = commonCs[6];
            newRow[7] = commonU[6] / commonArray[6] * commonCs[6];
            inputTable.Rows.Add(newRow);
            sumSquareU += Math.Pow(commonU[6] / commonArray[6] * commonCs[6], 2);

            // A blank row separates the contributions from the total.
            newRow = inputTable.NewRow();
            inputTable.Rows.Add(newRow);

            newRow = inputTable.NewRow();
            newRow[6] = "√Σ(ci·ui)²";
            // The total is the root-sum-square of the rows above. Contributions of 0.1 and 0.1155
            // give √(0.01 + 0.01333) ≈ 0.1528.
            newRow[7] = Math.Sqrt(sumSquareU);
            inputTable.Rows.Add(newRow);

            // The sum is reset so the standard volume table starts its own total.
            sumSquareU = 0;
            double[] mfrTable = calcBlocks[5];
            double[] mfrDiv = calcBlocks[6];
            double[] mfrCs = calcBlocks[7];

            // The Qm row shows U and u as text with a unit suffix, while the ps row shows plain
            // numbers. The squared sum uses the raw doubles, so the suffix does not change it.
            string units = " " +EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            newRow = inputTable2.NewRow();
            newRow[0] = "Qm";
            newRow[1] = "Mass flow rate";
            newRow[2] = mfrTable[0] + units;
            newRow[3] = "Normal";
            newRow[4] = mfrDiv[0];
            newRow[5] = mfrTable[0] / mfrDiv[0] + units;
            newRow[6] = mfrCs[0];
            // With a mass U of 0.4, k = 2 and ps = 2: u = 0.2 and ci = 0.5, giving 0.1.
            newRow[7] = mfrTable[0] / mfrDiv[0] * mfrCs[0];
            inputTable2.Rows.Add(newRow);
            sumSquareU += Math.Pow(mfrTable[0] / mfrDiv[0] * mfrCs[0], 2);

            newRow = inputTable2.NewRow();
            newRow[0] = "ps";
            newRow[1] = "Standard denisty";
            newRow[2] = mfrTable[1];
            newRow[3] = "Normal";
            newRow[4] = mfrDiv[1];
            newRow[5] = mfrTable[1] / mfrDiv[1];
            newRow[6] = mfrCs[1];
            // A density U of 0.02 with divisor 2 gives u = 0.01. Times ci = 2.5 (for qm = 10, ps =
            // 2) that is 0.025.
            newRow[7] = mfrTable[1] / mfrDiv[1] * mfrCs[1];
            inputTable2.Rows.Add(newRow);
            sumSquareU += Math.Pow(mfrTable[1] / mfrDiv[1] * mfrCs[1], 2);

            newRow = inputTable2.NewRow();
            inputTable2.Rows.Add(newRow);

            newRow = inputTable2.NewRow();
            newRow[6] = "√Σ(ci·ui)²";
            // Continuing the example, √(0.01 + 0.000625) ≈ 0.1031.
            newRow[7] = Math.Sqrt(sumSquareU);
            inputTable2.Rows.Add(newRow);


            // Each call replaces the whole list rather than adding to it.
            InputTables = new List<UncertaintyTable>()
            {
                new UncertaintyTable()
                {
                    Name = "Mass flow rate",
                    Table = inputTable,
                },
                new UncertaintyTable()
                {
                    Name = "Standard volume flow rate",
                    Table = inputTable2,
                },
            };
        }

		/// <summary>
		/// Builds the output table for the standard volume flow rate and the mass flow rate.
		/// </summary>
        private void UpdateOutputTable()
        {
            // There is one row per quantity: symbol, name, value, standard absolute, distribution,
            // k, expanded absolute and expanded relative.
            DataTable outputTable = CommonFunctions.CreateOutputTableAndColumns();
            
            string units = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            DataRow newRow = outputTable.NewRow();
            newRow[0] = "qs";
            newRow[1] = "Standard volume flow rate";
            newRow[2] = String.Format("{0} {1}", (double)GetOutput("StdFlowRate").OutputUnit,units);
            newRow[3] = String.Format("{0} {1}", (double)GetOutput("StdStdAbsUnc").OutputUnit, units);
            newRow[4] = "Normal";
            newRow[5] = (double)kfactor.InputUnit;
            newRow[6] = String.Format("{0} {1}", (double)GetOutput("StdExpAbsUnc").OutputUnit, units);
            // The relative uncertainty is read through the PerCent unit indexer and shown with a %
            // suffix.
            newRow[7] = GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(newRow);

            units = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            newRow = outputTable.NewRow();
            newRow[0] = "qm";
            newRow[1] = "Mass flow rate";
            newRow[2] = String.Format("{0} {1}", (double)GetOutput("MassFlowRate").OutputUnit, units);
            newRow[3] = String.Format("{0} {1}", (double)GetOutput("MassStdAbsUnc").OutputUnit, units);
            newRow[4] = "Normal";
            // Both rows show the same coverage factor, taken from the kfactor input.
            newRow[5] = (double)kfactor.InputUnit;
            newRow[6] = String.Format("{0} {1}", (double)GetOutput("MassExpAbsUnc").OutputUnit, units);
            newRow[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(newRow);
            
            // The previous output table is replaced, not merged.
            OutputTable = outputTable;
        }
        /// <summary>
        /// Uses the following formula:
        ///    sq[1,1] = 1/ps (represented as 1st double return)
        ///    sq[1,2] = qm/(ps^2) (represented as the 2nd double return)
        /// </summary>
        /// <param name="qm">qm in the formula</param>
        /// <param name="ps">ps in the formula</param>
        /// <returns>a double array containing the results of sq[1,1] and sq[1,2]</returns>
        public static double[] Fun_sen_qs(double qm, double ps)
        {
            // These are 1 / ps and the magnitude of -qm / ps², the partial derivatives of qm / ps.
            // A ps of 0 makes both infinite.
            double sq1 = 1 / ps;
            double sq2 = qm / Math.Pow(ps, 2);
            double[] results = { sq1, sq2 };
            return results;
        }
        #endregion

        #region Variables

        /// <summary>
        /// Set once in InitInputs and read throughout BlockCalculations and the output table.
        /// </summary>
        private Input kfactor;
        private Input massFlowRate;
        
        /// <summary>
        /// This fixed divisor for the density uncertainty is not exposed as an input.
        /// </summary>
        double vcfKfactor = 2;
        
        /// <summary>
        /// Instance field initializers run before the base constructor, so this table is filled
        /// before any base-class call can reach BlockCalculations. It has 25 entries, the first
        /// being 0, and is passed unchanged to API_4_2.
        /// </summary>
        double[] t95table = { 0, 12.706,4.303, 3.182, 2.776, 2.571,  2.447, 2.365, 2.306,
            2.262, 2.228, 2.201, 2.179, 2.160 , 2.145, 2.131, 2.120, 2.110, 2.101, 2.093, 2.086,
            2.080, 2.074, 2.069, 2.064 };

        /// <summary>
        /// This table has the same 25-entry length as t95table, also starting at 0, and goes to
        /// API_4_2 alongside it.
        /// </summary>
        double[] Dtable = { 0, 1.128, 1.693, 2.059, 2.326, 2.534, 2.704, 2.847, 2.970, 3.078,
            3.173, 3.258, 3.336, 3.407, 3.472, 3.532, 3.588, 3.640, 3.689, 3.735, 3.778, 3.819,
            3.858, 3.895, 3.931 };

        #endregion
	}
}
