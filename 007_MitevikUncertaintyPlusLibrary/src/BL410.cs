/*
 * Computes the measurement uncertainty of a water turbine meter in three chained stages: the
 * volume flow rate from eight percentage error sources, the mass flow rate from the volume result
 * and line density, and the standard volume flow rate from the mass result and standard density.
 * BlockCalculations does all the arithmetic. It returns one jagged array, and the registered
 * outputs, the three input budget tables and the summary output table each index into it. Each
 * stage passes its expanded absolute uncertainty to the next stage, which divides it by the
 * coverage factor k again. The inputs must exist before BlockCalculations or either table builder
 * runs, because all of them read the kfactor and volumeFlowRate fields and look up the other
 * inputs by key.
 */
using Mitevik.UncertaintyPlus.Model;
using System;
using System.Globalization;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Models the chain qm = qv·ρ and qs = qm/ρs. The sensitivity coefficients in the second and
    /// third stages are the partial derivatives of these two formulas.
    /// </summary>
    public class BL410 : UncertaintyCalculation
    {
        public const string CalcTitle = "Water Turbine Meter";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string must stay in
        /// day/month/year order. A month-first string would be misread or rejected by
        /// DateTime.Parse.
        /// </summary>
        public const string CalcLastModified = "21/01/2015";

        public BL410()
        {
            UncertaintyRef = "BL-410";
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            // The two table builders are handed to the base class through these delegate
            // properties and then run once below, so both tables are filled as soon as the object
            // is constructed.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // Both builders call BlockCalculations, which dereferences the kfactor and
            // volumeFlowRate fields, so InitInputs must already have run when these calls execute.
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// Defines no option groups, so the calculation has one fixed path.
        /// </summary>
        protected override void InitOptionGroups()
        {

        }
        #region Inputs

        /// <summary>
        /// These three inputs are held in fields because every calculation reads them. The
        /// remaining inputs are looked up by key through GetInput.
        /// </summary>
        private Input kfactor;
        private Input volumeFlowRate;
        private Input maxVolumeFlowRate;

        protected override void InitInputs()
        {
            // The keys given here are the strings that BlockCalculations passes to GetInput.
            // Renaming a key without updating those lookups breaks the calculation.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perd);
            maxVolumeFlowRate = AddInput("Inputs", "qvMax", "Max volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perd);

            // Line density defaults to 0, and the mass flow rate is qv times this value, so the
            // mass results stay zero until it is set.
            var density = AddInput("Inputs", "Density", 0, true, new UTDensity(), DensityUnits.Kgperm3);
            density.Description = "";
            var densityU = AddInput("Inputs", "U_Density", "Uncertainty in line density", 0, true, new UTDensity(), DensityUnits.Kgperm3);
            densityU.Description = "Combined expanded uncertainty in line density (absolute)";
            // Standard density defaults to 0 and is the divisor of the standard volume flow rate.
            // Left at 0, qs is 0/0, which is NaN in double arithmetic, and Sens_qs returns an
            // infinite coefficient.
            var stdDensityU = AddInput("Inputs", "StdDensity", "Standard density", 0, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            stdDensityU.Description = "";
            var stdDensityUU = AddInput("Inputs", "U_StdDensity", "Uncertainty in standard density", 0, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            stdDensityUU.Description = "Combined expanded uncertainty in standard density (absolute)";
            // Each of the eight parameters below is a percentage of the volume flow rate.
            // BlockCalculations multiplies the value InputUnit yields by qv to get an absolute
            // contribution.
            var cal = AddInput("Uncertainty Parameters", "Cal", "Calibration", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            cal.Description = "";
            var rep = AddInput("Uncertainty Parameters", "Rep", "Repeatability", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            rep.Description = "";
            var lin = AddInput("Uncertainty Parameters", "Lin", "Linearity", 0.15, true, new UTFactor(), FactorUnits.PerCent);
            lin.Description = "";
            var proc = AddInput("Uncertainty Parameters", "Proc", "Process effects", 0.02, true, new UTFactor(), FactorUnits.PerCent);
            proc.Description = "";
            var drift = AddInput("Uncertainty Parameters", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            drift.Description = "";
            var inst = AddInput("Uncertainty Parameters", "Inst", "Installation effects", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            inst.Description = "";
            var pul = AddInput("Uncertainty Parameters", "Pul", "Pulse count", 0.01, true, new UTFactor(), FactorUnits.PerCent);
            pul.Description = "";
            var comp = AddInput("Uncertainty Parameters", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);
            comp.Description = "";
            
        }
        #endregion
        /// <summary>
        /// Defines no constants.
        /// </summary>
        protected override void InitConstants()
        {
            
        }
        #region Intermediates

        /// <summary>
        /// Defines no intermediates, because BlockCalculations computes everything it needs
        /// locally.
        /// </summary>
        protected override void InitIntermediates()
        {
           
        }

        #endregion
        #region Outputs

        /// <summary>
        /// Registers three groups of four outputs, in the order volume, mass and standard volume.
        /// Each getter calls BlockCalculations again and picks one element, so every read
        /// recomputes the whole chain from the current inputs. In each result row, index 0 feeds
        /// the expanded absolute uncertainty, 1 the expanded relative uncertainty and 2 the
        /// standard absolute uncertainty.
        /// </summary>
        protected override void InitOutputs()
        {
            // The volume value is the qv input itself. Only its uncertainties come from
            // BlockCalculations.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "VolFlowRate", "Volume",
                    () => (double)volumeFlowRate.InputUnit, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty",
                    ()=>BlockCalculations()[0][2], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "VolExpAbsUnc", "Volume",
                    ()=>BlockCalculations()[0][0], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "VolExpRelUnc", "Volume",
                    ()=>BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // The mass value is qMass, stored at index 3 of result row 1.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "MassFlowRate", "Mass",
                    ()=>BlockCalculations()[1][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty",
                    ()=>BlockCalculations()[1][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassExpAbsUnc", "Mass",
                    ()=>BlockCalculations()[1][0]  ,  true, new UTMassPerTime(), MassPerTimeUnits.KgPers),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassExpRelUnc", "Mass",
                    ()=>BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // The standard volume value is qStd, stored at index 3 of result row 2. It is NaN
            // while both densities are 0.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "StdFlowRate", "Standard volume",
                    () => BlockCalculations()[2][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty",
                    () => BlockCalculations()[2][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdExpAbsUnc", "Standard volume",
                    () => BlockCalculations()[2][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdExpRelUnc", "Standard volume",
                    () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }
        #endregion
        #region Activations

        /// <summary>
        /// Defines no activations.
        /// </summary>
        protected override void InitActivations()
        {
           
        }
        #endregion
        #region Block calculations

        /// <summary>
        /// Returns twelve arrays. Rows 0 to 2 hold the results of the three stages. Rows 3 to 11
        /// hold the value, divisor and coefficient arrays of each stage in turn, so that
        /// UpdateInputTable can show the budget.
        /// </summary>
        private double[][] BlockCalculations()
        {
            //Volume Flow Rate
            var a1 = (double) volumeFlowRate.InputUnit*((double) GetInput("Cal").InputUnit);
            var b1 = (double) volumeFlowRate.InputUnit*((double) GetInput("Rep").InputUnit);
            var c1 = (double) volumeFlowRate.InputUnit*((double) GetInput("Lin").InputUnit);
            var d1 = (double) volumeFlowRate.InputUnit*((double) GetInput("Proc").InputUnit);
            var e1 = (double) volumeFlowRate.InputUnit*((double) GetInput("Drift").InputUnit);
            var f1 = (double) volumeFlowRate.InputUnit*((double) GetInput("Inst").InputUnit);
            var g = (double) volumeFlowRate.InputUnit*((double) GetInput("Pul").InputUnit);
            var h = (double) volumeFlowRate.InputUnit*((double) GetInput("Comp").InputUnit);

            // Positions 0 to 7 must line up with the divisors below and with the rows
            // UpdateInputTable writes, Cal first and Comp last.
            double[] valueArray1 = { a1, b1, c1, d1, e1, f1, g, h };
            // Divisor 2 is used for the three components that the budget table labels Normal (Cal,
            // Rep, Comp). √3 is used for the five it labels Rectangular. For example, a Lin
            // contribution of 1.5 gives 1.5/√3 ≈ 0.866.
            double[] divArray1 = { 2, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), 2 };
            // Every coefficient is 1, because each contribution is already an absolute amount of
            // qv.
            double[] coeffArray1 = { 1, 1, 1, 1, 1, 1, 1, 1 };


            // Index 0 of the result is the expanded absolute uncertainty, which the mass stage
            // uses as its volume term.
            var Q1 = CommonFunctions.Fun_Comb_Unc(valueArray1, divArray1, coeffArray1, (double)volumeFlowRate.InputUnit, (double)kfactor.InputUnit);


            //Mass Flow Rate
            var qMass = (double)volumeFlowRate.InputUnit * (double)GetInput("Density").InputUnit;
            // The volume term is stage one's expanded uncertainty. The density uncertainty is also
            // entered as expanded. Dividing each by k below turns it back into a standard
            // uncertainty.
            double[] valueArray2 = { Q1[0], (double)GetInput("U_Density").InputUnit };
            double[] divArray2 = { (double)kfactor.InputUnit, (double)kfactor.InputUnit };
            // These are the partial derivatives of qm = qv·ρ: ∂qm/∂qv = ρ and ∂qm/∂ρ = qv. For
            // example, qv = 2 and ρ = 1000 give the coefficients 1000 and 2.
            double[] coeffArray2 = { (double)GetInput("Density").InputUnit, (double)volumeFlowRate.InputUnit };


            var Q2 = CommonFunctions.Fun_Comb_Unc(valueArray2, divArray2, coeffArray2, qMass, (double)kfactor.InputUnit);

            //Standard Flow Rate
            var qStd = qMass / (double)GetInput("StdDensity").InputUnit;
            // Follows the same pattern as the mass stage: the expanded mass uncertainty Q2[0] and
            // the expanded standard density uncertainty, both divided by k.
            double[] valueArray3 = { Q2[0], (double)GetInput("U_StdDensity").InputUnit };
            double[] divArray3 = { (double)kfactor.InputUnit, (double)kfactor.InputUnit };
            // The coefficients come from the derivatives of qs = qm/ρs and are computed at the
            // current qm and ρs.
            var sensArray = Sens_qs(qMass, (double)GetInput("StdDensity").InputUnit);


            var Q3 = CommonFunctions.Fun_Comb_Unc(valueArray3, divArray3, sensArray, qStd, (double)kfactor.InputUnit);


            // UpdateInputTable reads rows 3 to 11 by position, so inserting or reordering an array
            // here shifts every index it uses.
            return new[]
            {
                new[] {Q1[0], Q1[1], Q1[2]},
                new[] {Q2[0], Q2[1], Q2[2], qMass},
                new[] {Q3[0], Q3[1], Q3[2], qStd},
                valueArray1,
                divArray1,
                coeffArray1,
                valueArray2,
                divArray2,
                coeffArray2,
                valueArray3,
                divArray3,
                sensArray
                
            };

        }

        /// <summary>
        /// Builds one budget table per stage from a single BlockCalculations result. Here divArray1
        /// holds the value array (row 3), divArray2 the divisors (row 4) and coeffArray1 the
        /// coefficients (row 5). Column 2 therefore gets each value, column 4 its divisor, column 5
        /// the quotient as a standard uncertainty, column 6 the coefficient and column 7 their
        /// product.
        /// </summary>
        private void UpdateInputTable()
        {
            var ipFlowvolume = CommonFunctions.CreateInputTableAndColumns();
            var ipFlowStd = CommonFunctions.CreateInputTableAndColumns();
            var ipFlowMass = CommonFunctions.CreateInputTableAndColumns();

            var tempArray = BlockCalculations();
            // Collects the squared column-7 contributions of one table and is reset to 0 before
            // the next table.
            double sum = 0;

            var divArray1 = tempArray[3];
            var divArray2 = tempArray[4];
            var coeffArray1 = tempArray[5];

            // Example: a value of 1.0 with divisor 2 gives 0.5 in column 5. With coefficient 1,
            // column 7 is also 0.5, which adds 0.25 to sum.
            var row = ipFlowvolume.NewRow();
            row[0] = "U(cal)";
            row[1] = "Calibration";
            row[2] = divArray1[0];
            row[3] = "Normal";
            row[4] = divArray2[0];
            row[5] = (divArray1[0] / divArray2[0]);
            row[6] = coeffArray1[0];
            row[7] = (divArray1[0] / divArray2[0] * coeffArray1[0]);
            ipFlowvolume.Rows.Add(row);
            sum += Math.Pow((divArray1[0] / divArray2[0] * coeffArray1[0]), 2);

            row = ipFlowvolume.NewRow();
            row[0] = "U(rep)";
            row[1] = "Repeatability";
            row[2] = divArray1[1];
            row[3] = "Normal";
            row[4] = divArray2[1];
            row[5] = (divArray1[1] / divArray2[1]);
            row[6] = coeffArray1[1];
            row[7] = (divArray1[1] / divArray2[1] * coeffArray1[1]);
            ipFlowvolume.Rows.Add(row);
            sum += Math.Pow((divArray1[1] / divArray2[1] * coeffArray1[1]), 2);

            row = ipFlowvolume.NewRow();
            row[0] = "U(lin)";
            row[1] = "Linearity";
            row[2] = divArray1[2];
            // The Rectangular label matches the √3 divisor at position 2. The labels in these rows
            // must follow divArray1 in BlockCalculations.
            row[3] = "Rectangular";
            row[4] = divArray2[2];
            row[5] = (divArray1[2] / divArray2[2]);
            row[6] = coeffArray1[2];
            row[7] = (divArray1[2] / divArray2[2] * coeffArray1[2]);
            ipFlowvolume.Rows.Add(row);
            sum += Math.Pow((divArray1[2] / divArray2[2] * coeffArray1[2]), 2);

            row = ipFlowvolume.NewRow();
            row[0] = "U(proc)";
            row[1] = "Process effects";
            row[2] = divArray1[3];
            row[3] = "Rectangular";
            row[4] = divArray2[3];
            row[5] = (divArray1[3] / divArray2[3]);
            row[6] = coeffArray1[3];
            row[7] = (divArray1[3] / divArray2[3] * coeffArray1[3]);
            ipFlowvolume.Rows.Add(row);
            sum += Math.Pow((divArray1[3] / divArray2[3] * coeffArray1[3]), 2);


            row = ipFlowvolume.NewRow();
            row[0] = "U(drift)";
            row[1] = "Drift";
            row[2] = divArray1[4];
            row[3] = "Rectangular";
            row[4] = divArray2[4];
            row[5] = (divArray1[4] / divArray2[4]);
            row[6] = coeffArray1[4];
            row[7] = (divArray1[4] / divArray2[4] * coeffArray1[4]);
            ipFlowvolume.Rows.Add(row);
            sum += Math.Pow((divArray1[4] / divArray2[4] * coeffArray1[4]), 2);

            row = ipFlowvolume.NewRow();
            row[0] = "U(inst)";
            row[1] = "Installation effects";
            row[2] = divArray1[5];
            row[3] = "Rectangular";
            row[4] = divArray2[5];
            row[5] = (divArray1[5] / divArray2[5]);
            row[6] = coeffArray1[5];
            row[7] = (divArray1[5] / divArray2[5] * coeffArray1[5]);
            ipFlowvolume.Rows.Add(row);
            sum += Math.Pow((divArray1[5] / divArray2[5] * coeffArray1[5]), 2);

            row = ipFlowvolume.NewRow();
            row[0] = "U(pulse)";
            row[1] = "Pulse count";
            row[2] = divArray1[6];
            row[3] = "Rectangular";
            row[4] = divArray2[6];
            row[5] = (divArray1[6] / divArray2[6]);
            row[6] = coeffArray1[6];
            row[7] = (divArray1[6] / divArray2[6] * coeffArray1[6]);
            ipFlowvolume.Rows.Add(row);
            sum += Math.Pow((divArray1[6] / divArray2[6] * coeffArray1[6]), 2);

            row = ipFlowvolume.NewRow();
            row[0] = "U(comp)";
            row[1] = "Computation";
            row[2] = divArray1[7];
            row[3] = "Normal";
            row[4] = divArray2[7];
            row[5] = (divArray1[7] / divArray2[7]);
            row[6] = coeffArray1[7];
            row[7] = (divArray1[7] / divArray2[7] * coeffArray1[7]);
            ipFlowvolume.Rows.Add(row);
            sum += Math.Pow((divArray1[7] / divArray2[7] * coeffArray1[7]), 2);


            // A blank spacer row before the total.
            row = ipFlowvolume.NewRow();
            ipFlowvolume.Rows.Add(row);

            row = ipFlowvolume.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // The root of the summed squares is the combined standard uncertainty of the stage.
            // For example, contributions of 0.5 and 0.866 give √(0.25 + 0.75) = 1.
            row[7] = Math.Sqrt(sum);
            ipFlowvolume.Rows.Add(row);

            sum = 0;

            // Mass stage: rows 6, 7 and 8 hold its values, its divisors (both k) and its
            // coefficients ρ and qv.
            var divArray3 = tempArray[6];
            var divArray4 = tempArray[7];
            var coeffArray2 = tempArray[8];
            // The unit description of VolumePerTimeUnits.m3pers is appended, so columns 2 and 5 of
            // this row hold strings, while columns 4, 6 and 7 hold doubles.
            var string1 = string.Format(" {0}", EnumHelper.GetDescription(VolumePerTimeUnits.m3pers));
            row = ipFlowMass.NewRow();
            row[0] = "Qv";
            row[1] = "Volume flow rate";
            row[2] = string.Format("{0}{1}", divArray3[0], string1);
            row[3] = "Normal";
            row[4] = divArray4[0];
            // Expanded volume uncertainty divided by k, which is the standard uncertainty of qv.
            row[5] = string.Format("{0}{1}", (divArray3[0] / divArray4[0]), string1);
            row[6] = coeffArray2[0];
            row[7] = (divArray3[0] / divArray4[0] * coeffArray2[0]);
            ipFlowMass.Rows.Add(row);
            sum += Math.Pow((divArray3[0] / divArray4[0] * coeffArray2[0]), 2);

            // The line density row is labelled with the description of DensityUnits.Kgperm3.
            string1 = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            row = ipFlowMass.NewRow();
            row[0] = "pm";
            row[1] = "Line density";
            row[2] = string.Format("{0}{1}", divArray3[1], string1);
            row[3] = "Normal";
            row[4] = divArray4[1];
            row[5] = string.Format("{0}{1}", (divArray3[1] / divArray4[1]), string1);
            row[6] = coeffArray2[1];
            row[7] = (divArray3[1] / divArray4[1] * coeffArray2[1]);
            ipFlowMass.Rows.Add(row);
            sum += Math.Pow((divArray3[1] / divArray4[1] * coeffArray2[1]), 2);

            row = ipFlowMass.NewRow();
            ipFlowMass.Rows.Add(row);

            row = ipFlowMass.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(sum);
            ipFlowMass.Rows.Add(row);

            sum = 0;

            // Standard volume stage: rows 9, 10 and 11 hold its values, its divisors (both k) and
            // the coefficients from Sens_qs.
            var divArray5 = tempArray[9];
            var divArray6 = tempArray[10];
            var coeffArray3 = tempArray[11];
            // The Qm row is labelled with the description of MassPerTimeUnits.KgPers, because its
            // value is the expanded mass uncertainty from stage two.
            string1 = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            row = ipFlowStd.NewRow();
            row[0] = "Qm";
            row[1] = "Mass flow rate";
            row[2] = string.Format("{0}{1}", divArray5[0], string1);
            row[3] = "Normal";
            row[4] = divArray6[0];
            row[5] = string.Format("{0}{1}", (divArray5[0] / divArray6[0]), string1);
            row[6] = coeffArray3[0];
            row[7] = (divArray5[0] / divArray6[0] * coeffArray3[0]);
            ipFlowStd.Rows.Add(row);
            sum += Math.Pow((divArray5[0] / divArray6[0] * coeffArray3[0]), 2);

            row = ipFlowStd.NewRow();
            row[0] = "ps";
            row[1] = "Standard density";
            // The ps row gets no unit text, so its columns 2 and 5 stay numeric.
            row[2] = divArray5[1];
            row[3] = "Normal";
            row[4] = divArray6[1];
            row[5] = (divArray5[1] / divArray6[1]);
            row[6] = coeffArray3[1];
            row[7] = (divArray5[1] / divArray6[1] * coeffArray3[1]);
            ipFlowStd.Rows.Add(row);
            sum += Math.Pow((divArray5[1] / divArray6[1] * coeffArray3[1]), 2);

            row = ipFlowStd.NewRow();
            ipFlowStd.Rows.Add(row);

            row = ipFlowStd.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(sum);
            ipFlowStd.Rows.Add(row);


            // Replaces the whole list on each call, in stage order: volume, mass, standard volume.
            InputTables = new System.Collections.Generic.List<UncertaintyTable>
            {
                new UncertaintyTable { Name = "Volume flow rate", Table = ipFlowvolume },
                new UncertaintyTable { Name = "Mass flow rate", Table = ipFlowMass },
                new UncertaintyTable { Name = "Standard volume flow rate", Table = ipFlowStd }
            };
        }

        /// <summary>
        /// Builds one summary table with one row per stage. Each row holds the symbol, the name,
        /// the value, the standard absolute uncertainty, the distribution, k, the expanded absolute
        /// uncertainty and the expanded relative uncertainty. The values are read from the outputs
        /// registered in InitOutputs, whose getters call BlockCalculations.
        /// </summary>
        private void UpdateOutputTable()
        {
            var opFlow = CommonFunctions.CreateOutputTableAndColumns();

            var _string = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            var row = opFlow.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            // The absolute values are printed in the SI unit OutputUnit holds, and labelled with
            // that unit.
            row[2] = $"{(double)GetOutput("VolFlowRate").OutputUnit} {_string}";
            row[3] = $"{(double)GetOutput("VolStdAbsUnc").OutputUnit} {_string}";
            row[4] = "Normal";
            // Column 5 shows the same k that BlockCalculations used for every stage.
            row[5] = (double)kfactor.InputUnit;
            row[6] = $"{(double)GetOutput("VolExpAbsUnc").OutputUnit} {_string}";
            // Indexing OutputUnit with FactorUnits.PerCent reads the relative uncertainty in
            // percent, and a % sign is added.
            row[7] = ($"{(GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent])} %");
            opFlow.Rows.Add(row);


            // The mass row's absolute values are labelled with the description of
            // MassPerTimeUnits.KgPers.
            _string = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            row = opFlow.NewRow();
            row[0] = "qm";
            row[1] = "Mass flow rate";
            row[2] = $"{(double)GetOutput("MassFlowRate").OutputUnit} {_string}";
            row[3] = $"{(double)GetOutput("MassStdAbsUnc").OutputUnit} {_string}";
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = $"{(double)GetOutput("MassExpAbsUnc").OutputUnit} {_string}";
            row[7] = ($"{(GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent])} %");
            opFlow.Rows.Add(row);

            // The standard volume row is labelled with the description of
            // StandardVolumePerTimeUnits.m3pers.
            _string = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            row = opFlow.NewRow();
            row[0] = "qs";
            row[1] = "Standard volume flow rate";
            row[2] = $"{(double)GetOutput("StdFlowRate").OutputUnit} {_string}";
            row[3] = $"{(double)GetOutput("StdStdAbsUnc").OutputUnit} {_string}";
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = $"{(double)GetOutput("StdExpAbsUnc").OutputUnit} {_string}";
            row[7] = ($"{(GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent])} %");

            opFlow.Rows.Add(row);


            // Replaces the previous output table.
            OutputTable = opFlow;
        }
        #region Sensitivity Coefficients
        /// <summary>
        /// Returns ∂qs/∂qm = 1/ρs and the magnitude of ∂qs/∂ρs, which is qm/ρs². The second
        /// derivative's minus sign is left off, and the budget table squares each contribution, so
        /// the sign has no effect there. For example, qm = 1000 and ρs = 1.25 give 0.8 and 640.
        /// </summary>
        public static double[] Sens_qs(double qm, double ps)
        {
            var derivativeArrayA = 1/ps;
            // When ρs is 0, the first element is infinite. The second is also infinite, or NaN
            // when qm is 0 too.
            var derivativeArrayB = qm/Math.Pow(ps, 2);

            return new[] { derivativeArrayA, derivativeArrayB };
        }
        #endregion
        #endregion
    }
}
