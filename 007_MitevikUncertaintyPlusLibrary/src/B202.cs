/*
 * Computes the uncertainty of a liquid ultrasonic meter's volume flow rate from eight percentage
 * contributions. It then carries that result into a standard volume flow rate through a volume
 * correction factor, and into a mass flow rate through a line density. BlockCalculations is the
 * single source of numbers: each output's value lambda and both table builders call it afresh, so
 * nothing is cached between reads. The constructor registers UpdateInputTable and
 * UpdateOutputTable as the base class's refresh delegates and runs each once. The standard volume
 * and mass parts of both tables appear only when the StdFlowRate or MassFlowRate output is active.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// B202 Liquid ultrasonic meter uncertainty calculations
    /// </summary>
    public class B202 : UncertaintyCalculation
    {
        #region Constants

        /// <summary>
        /// The calculation title
        /// </summary>
        public const string CalcTitle = "Liquid Ultrasonic Meter";

        /// <summary>
        /// The calculation revision
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// The last modified date
        /// </summary>
        public const string CalcLastModified = "09/03/2016";
        #endregion Constants


        #region Inputs
        /// <summary>
        /// Coverage factor
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// Volume flow rate
        /// </summary>
        private Input volumeFlowRate;

        /// <summary>
        /// Maximum volume flow rate
        /// </summary>
        private Input maxVolumeFlowRate;
        #endregion Inputs


        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="B202"/> class.
        /// </summary>
        public B202()
        {
            // The constructor body runs after the base constructor, and the two table builders
            // called below read the input fields through BlockCalculations and look up outputs by
            // key, so those inputs and outputs must already exist by this point.
            this.UncertaintyRef = GetType().Name;
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            // Parsing with the en-GB culture makes the constant read as day/month/year whatever
            // the culture of the machine running it.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            // Hands the table builders to the base class as delegates so it can rebuild the tables
            // later; the direct calls that follow fill them once at construction, when vcfKfactor
            // still holds its initial value of 2.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            UpdateInputTable();
            UpdateOutputTable();
        }
        #endregion Constructors


        #region Private Methods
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
            // Only these three inputs are kept in fields; the rest are looked up by key through
            // GetInput in BlockCalculations, so a key renamed here must be renamed there too or
            // the lookup no longer matches.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            maxVolumeFlowRate = AddInput("Inputs", "qvMax", "Max volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            // Each of these eight percentage factors becomes one row of the volume table;
            // BlockCalculations multiplies each by the flow rate, and the factor's position in its
            // arrays decides whether it gets divisor 2 or √3.
            AddInput("Inputs", "Cal", "Calibration", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Rep", "Repeatability", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Lin", "Linearity", 0.15, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Proc", "Process effects", 0.02, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Inst", "Installation effects", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Pul", "Pulse count", 0.01, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent).Description = "";

            // Density, VCF and their uncertainties default to 0 with the flag false, unlike the
            // factors above; with a 0 VCF or density the standard volume or mass nominal computed
            // in BlockCalculations is 0 as well.
            AddInput("Inputs", "Density", 0, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "U_Density", "Uncertainty in line density", 0, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            
            AddInput("Inputs", "VCF", 0, false, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";
            AddInput("Inputs", "U_VCF", "Uncertainty in VCF", 0, false, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";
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
            // Each lambda calls BlockCalculations on every evaluation and picks one cell: the
            // first index chooses the block (0 volume, 1 standard volume, 2 mass), the second the
            // result (0 expanded absolute, 1 expanded relative, 2 standard absolute). The volume
            // value itself is read straight from the input because block 0 has no fourth, nominal
            // cell.
            AddOutput("Outputs", "VolFlowRate", "Volume", () => { return (double)volumeFlowRate.InputUnit; }, true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", () => { return BlockCalculations()[0][2]; }, true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "VolExpAbsUnc", "Volume", () => { return BlockCalculations()[0][0]; }, true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "VolExpRelUnc", "Volume", () => { return BlockCalculations()[0][1]; }, true, new UTFactor(), FactorUnits.PerCent);

            // Blocks 1 and 2 keep their nominal flow in cell 3 (VCF0 and pm0), which is why these
            // rates come from BlockCalculations and not from an input.
            AddOutput("Outputs", "StdFlowRate", "Standard volume", () => { return BlockCalculations()[1][3]; }, true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => { return BlockCalculations()[1][2]; }, true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => { return BlockCalculations()[1][0]; }, true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => { return BlockCalculations()[1][1]; }, true, new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "MassFlowRate", "Mass", () => { return BlockCalculations()[2][3]; }, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => { return BlockCalculations()[2][2]; }, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => { return BlockCalculations()[2][0]; }, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddOutput("Outputs", "MassExpRelUnc", "Mass", () => { return BlockCalculations()[2][1]; }, true, new UTFactor(), FactorUnits.PerCent);

        }

        /// <summary>
        /// Initializes the activations.
        /// </summary>
        protected override void InitActivations()
        {
          
        }

        /// <summary>
        /// Returns twelve arrays in a fixed order that the outputs and UpdateInputTable read by
        /// position: 0 to 2 are the volume, standard volume and mass results, 3 to 5 the volume
        /// contributions, divisors and sensitivities, 6 to 8 the same for the VCF block and 9 to 11
        /// for the density block. Reordering them breaks every reader.
        /// </summary>
        private double[][] BlockCalculations()
        {
            //Block Q
            double UxQ = (volumeFlowRate.InputUnit * GetInput("Cal").InputUnit);
            // Every contribution is the flow rate times its factor, so it is in flow units; with a
            // flow value of 1000 and a factor value of 0.001, a contribution is 1.
            double UxQr = (volumeFlowRate.InputUnit * GetInput("Rep").InputUnit);
            double UxQl = (volumeFlowRate.InputUnit * GetInput("Lin").InputUnit);
            double UxQpr = (volumeFlowRate.InputUnit * GetInput("Proc").InputUnit);
            double UxQd = (volumeFlowRate.InputUnit * GetInput("Drift").InputUnit);
            double UxQi = (volumeFlowRate.InputUnit * GetInput("Inst").InputUnit);
            double UxQp = (volumeFlowRate.InputUnit * GetInput("Pul").InputUnit);
            double UxQc = (volumeFlowRate.InputUnit * GetInput("Comp").InputUnit);
            double[] UxQ_array = { UxQ, UxQr, UxQl, UxQpr, UxQd, UxQi, UxQp, UxQc };
            // Divisors match the distributions labelled in UpdateInputTable: 2 for the Normal
            // terms (calibration, repeatability, computation) and √3 for the Rectangular ones. A
            // contribution of 1 with divisor √3 gives a standard uncertainty of about 0.577.
            double[] kxQ = { 2, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), 2 };
            // All sensitivities are 1 because each contribution is already expressed in flow
            // units.
            double[] cxQ = { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 };
            // Results of this combination are read by index in this class as expanded absolute
            // [0], expanded relative [1] and standard absolute [2], matching the output mapping in
            // InitOutputs.
            double[] UequipQ = CommonFunctions.Fun_Comb_Unc(UxQ_array, kxQ, cxQ, volumeFlowRate.InputUnit, kfactor.InputUnit);

            //Block VCF
            double VCF0 = volumeFlowRate.InputUnit * GetInput("VCF").InputUnit;
            // Treats standard flow as the product qv·VCF: the flow term is the expanded volume
            // uncertainty, which the divisor below turns back into a standard one through the
            // coverage factor, and the VCF term is U_VCF divided by vcfKfactor.
            double[] UxQx1a = { UequipQ[0], GetInput("U_VCF").InputUnit };
            double[] UxQx1b = { kfactor.InputUnit, vcfKfactor };
            // Sensitivities are the partial derivatives of qv·VCF, so the flow term is weighted by
            // VCF and the VCF term by qv; for example, qv 1000 and VCF 0.99 give weights 0.99 and
            // 1000.
            double[] UxQx1c = { GetInput("VCF").InputUnit, volumeFlowRate.InputUnit };
            // VCF0 is the nominal standard flow about which this block is combined, and it is also
            // returned as cell 3 of result row 1.
            double[] UequipQx1 = CommonFunctions.Fun_Comb_Unc(UxQx1a, UxQx1b, UxQx1c, VCF0, kfactor.InputUnit);

            //Block PM
            double pm0 = volumeFlowRate.InputUnit * GetInput("Density").InputUnit;
            // Repeats the VCF pattern for the product qv·density, with vcfKfactor also serving as
            // the divisor for the density uncertainty.
            double[] UxQx2a = { UequipQ[0], GetInput("U_Density").InputUnit };
            double[] UxQx2b = { kfactor.InputUnit, vcfKfactor };
            // Weights follow the same partial derivatives: density for the flow term, qv for the
            // density term.
            double[] UxQx2c = { GetInput("Density").InputUnit, volumeFlowRate.InputUnit };
            double[] UequipQx2 = CommonFunctions.Fun_Comb_Unc(UxQx2a, UxQx2b, UxQx2c, pm0, kfactor.InputUnit);

            // Each result row copies the first three combined results, and the two derived blocks
            // add their nominal as a fourth cell; the raw term arrays follow so the input tables
            // can show every term.
            return new double[][] { 
                new double[] { UequipQ[0], UequipQ[1], UequipQ[2] },
                new double[] { UequipQx1[0], UequipQx1[1], UequipQx1[2], VCF0 },
                new double[] { UequipQx2[0], UequipQx2[1], UequipQx2[2], pm0 },

                UxQ_array, kxQ, cxQ, UxQx1a, UxQx1b, UxQx1c, UxQx2a, UxQx2b, UxQx2c
            };
        }

        /// <summary>
        /// Updates the input table.
        /// </summary>
        private void UpdateInputTable()
        {
            // All three tables are created up front, but only the volume table is always added;
            // the other two are added only when their outputs are active.
            var qvTable = CommonFunctions.CreateInputTableAndColumns();
            var qvxTable = CommonFunctions.CreateInputTableAndColumns();
            var pmTable = CommonFunctions.CreateInputTableAndColumns();
            var unitsString = string.Empty;
            var inputTables = new List<UncertaintyTable>();
            // One call supplies every number shown, so all rows of all three tables are computed
            // from the same input values.
            var vals = BlockCalculations();
            // Running sum of squared weighted contributions for the table being built; it is reset
            // before each later table so totals don't mix.
            double sqTerm = 0.0;

            double[] xi = vals[3];
            double[] kxi = vals[4];
            double[] cxi = vals[5];
            // Columns are, in order: symbol, name, contribution, distribution, divisor, standard
            // uncertainty, sensitivity and weighted contribution. For a contribution of 1 with
            // divisor 2 and sensitivity 1, columns 5 and 7 both show 0.5, and 0.25 is added to the
            // sum.
            var row = qvTable.NewRow();
            row[0] = "U(cal)";
            row[1] = "Calibration";
            row[2] = xi[0];
            row[3] = "Normal";
            row[4] = kxi[0];
            row[5] = xi[0] / kxi[0];
            row[6] = cxi[0];
            row[7] = (xi[0] / kxi[0] * cxi[0]);
            qvTable.Rows.Add(row);
            sqTerm += Math.Pow(xi[0] / kxi[0] * cxi[0], 2);

            row = qvTable.NewRow();
            row[0] = "U(rep)";
            row[1] = "Repeatability";
            row[2] = xi[1];
            row[3] = "Normal";
            row[4] = kxi[1];
            row[5] = xi[1] / kxi[1];
            row[6] = cxi[1];
            row[7] = (xi[1] / kxi[1] * cxi[1]);
            qvTable.Rows.Add(row);
            sqTerm += Math.Pow(xi[1] / kxi[1] * cxi[1], 2);

            row = qvTable.NewRow();
            row[0] = "U(lin)";
            row[1] = "Linearity";
            row[2] = xi[2];
            // The Rectangular label goes with the √3 divisor at this index in kxQ; labels and
            // divisors have to be kept in step by hand.
            row[3] = "Rectangular";
            row[4] = kxi[2];
            row[5] = xi[2] / kxi[2];
            row[6] = cxi[2];
            row[7] = (xi[2] / kxi[2] * cxi[2]);
            qvTable.Rows.Add(row);
            sqTerm += Math.Pow(xi[2] / kxi[2] * cxi[2], 2);

            row = qvTable.NewRow();
            row[0] = "U(proc)";
            row[1] = "Process effects";
            row[2] = xi[3];
            row[3] = "Rectangular";
            row[4] = kxi[3];
            row[5] = xi[3] / kxi[3];
            row[6] = cxi[3];
            row[7] = (xi[3] / kxi[3] * cxi[3]);
            qvTable.Rows.Add(row);
            sqTerm += Math.Pow(xi[3] / kxi[3] * cxi[3], 2);

            row = qvTable.NewRow();
            row[0] = "U(drift)";
            row[1] = "Drift";
            row[2] = xi[4];
            row[3] = "Rectangular";
            row[4] = kxi[4];
            row[5] = xi[4] / kxi[4];
            row[6] = cxi[4];
            row[7] = (xi[4] / kxi[4] * cxi[4]);
            qvTable.Rows.Add(row);
            sqTerm += Math.Pow(xi[4] / kxi[4] * cxi[4], 2);

            row = qvTable.NewRow();
            row[0] = "U(inst)";
            row[1] = "Installation effects";
            row[2] = xi[5];
            row[3] = "Rectangular";
            row[4] = kxi[5];
            row[5] = xi[5] / kxi[5];
            row[6] = cxi[5];
            row[7] = (xi[5] / kxi[5] * cxi[5]);
            qvTable.Rows.Add(row);
            sqTerm += Math.Pow(xi[5] / kxi[5] * cxi[5], 2);

            row = qvTable.NewRow();
            row[0] = "U(pulse)";
            row[1] = "Pulse count";
            row[2] = xi[6];
            row[3] = "Rectangular";
            row[4] = kxi[6];
            row[5] = xi[6] / kxi[6];
            row[6] = cxi[6];
            row[7] = (xi[6] / kxi[6] * cxi[6]);
            qvTable.Rows.Add(row);
            sqTerm += Math.Pow(xi[6] / kxi[6] * cxi[6], 2);

            row = qvTable.NewRow();
            row[0] = "U(comp)";
            row[1] = "Computation";
            row[2] = xi[7];
            row[3] = "Normal";
            row[4] = kxi[7];
            row[5] = xi[7] / kxi[7];
            row[6] = cxi[7];
            row[7] = (xi[7] / kxi[7] * cxi[7]);
            qvTable.Rows.Add(row);
            sqTerm += Math.Pow(xi[7] / kxi[7] * cxi[7], 2);

            // Adds a blank separator row, then a summary row with the root of the summed squares
            // in the last column; for example, weighted terms of 0.5 and 0.5 give √0.5 ≈ 0.707.
            row = qvTable.NewRow();
            qvTable.Rows.Add(row);
            row = qvTable.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(sqTerm);
            qvTable.Rows.Add(row);

            inputTables.Add(new UncertaintyTable { Name = "Volume flow rate", Table = qvTable });

            if (GetOutput("StdFlowRate").IsActive)
            {
                // Without this reset the standard volume total would include the eight volume
                // terms already summed.
                sqTerm = 0.0;

                double[] xix1 = vals[6];
                double[] kxix1 = vals[7];
                double[] cxix1 = vals[8];
                // The flow row shows its value and standard uncertainty as text with a unit label
                // appended, so those two cells hold strings, while the VCF row holds plain
                // numbers.
                unitsString = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

                // The contribution in this row is the expanded volume uncertainty and its divisor
                // the coverage factor, so column 5 recovers the standard volume uncertainty.
                row = qvxTable.NewRow();
                row[0] = "Qv";
                row[1] = "Volume flow rate";
                row[2] = xix1[0].ToString() + unitsString;
                row[3] = "Normal";
                row[4] = kxix1[0];
                row[5] = (xix1[0] / kxix1[0]).ToString() + unitsString;
                row[6] = cxix1[0];
                row[7] = (xix1[0] / kxix1[0] * cxix1[0]);
                qvxTable.Rows.Add(row);
                sqTerm += Math.Pow(xix1[0] / kxix1[0] * cxix1[0], 2);
                row = qvxTable.NewRow();
                row[0] = "VCF";
                row[1] = "Volume correction factor";
                row[2] = xix1[1];
                row[3] = "Normal";
                row[4] = kxix1[1];
                row[5] = (xix1[1] / kxix1[1]);
                row[6] = cxix1[1];
                row[7] = xix1[1] / kxix1[1] * cxix1[1];
                qvxTable.Rows.Add(row);
                sqTerm += Math.Pow(xix1[1] / kxix1[1] * cxix1[1], 2);
                row = qvxTable.NewRow();
                qvxTable.Rows.Add(row);
                row = qvxTable.NewRow();
                row[6] = "√Σ(ci·ui)²";
                row[7] = Math.Sqrt(sqTerm);
                qvxTable.Rows.Add(row);

                inputTables.Add(new UncertaintyTable { Name = "Standard volume flow rate", Table = qvxTable });
            }

            if (GetOutput("MassFlowRate").IsActive)
            {
                // Reset for the same reason as above, so the mass total holds only its own two
                // terms.
                sqTerm = 0.0;

                double[] xix2 = vals[9];
                double[] kxix2 = vals[10];
                double[] cxix2 = vals[11];
                unitsString = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

                row = pmTable.NewRow();
                row[0] = "Qv";
                row[1] = "Volume flow rate";
                row[2] = xix2[0].ToString() + unitsString;
                row[3] = "Normal";
                row[4] = kxix2[0];
                row[5] = (xix2[0] / kxix2[0]).ToString() + unitsString;
                row[6] = cxix2[0];
                row[7] = (xix2[0] / kxix2[0] * cxix2[0]);
                pmTable.Rows.Add(row);
                sqTerm += Math.Pow(xix2[0] / kxix2[0] * cxix2[0], 2);

                // The label switches to the density unit before the density row, so each row
                // carries its own unit text.
                unitsString = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
                row = pmTable.NewRow();
                row[0] = "pm";
                row[1] = "Line density";
                row[2] = xix2[1].ToString() + unitsString;
                row[3] = "Normal";
                row[4] = kxix2[1];
                row[5] = (xix2[1] / kxix2[1]).ToString() + unitsString;
                row[6] = cxix2[1];
                row[7] = (xix2[1] / kxix2[1] * cxix2[1]);
                pmTable.Rows.Add(row);
                sqTerm += Math.Pow(xix2[1] / kxix2[1] * cxix2[1], 2);

                row = pmTable.NewRow();
                pmTable.Rows.Add(row);
                row = pmTable.NewRow();
                row[6] = "√Σ(ci·ui)²";
                row[7] = Math.Sqrt(sqTerm);
                pmTable.Rows.Add(row);

                inputTables.Add(new UncertaintyTable { Name = "Mass flow rate", Table = pmTable });
            }


            // Replaces the whole list on each call, so after an output is deactivated its table is
            // gone at the next refresh.
            this.InputTables = inputTables;
        }

        /// <summary>
        /// Updates the output table.
        /// </summary>
        private void UpdateOutputTable()
        {
            // Builds one summary row per quantity from the registered outputs. The columns are
            // symbol, name, value, standard absolute uncertainty, distribution, coverage factor,
            // expanded absolute and expanded relative.
            var outputTable = CommonFunctions.CreateOutputTableAndColumns();
            var unitsTxt = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            var row = outputTable.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            // Value cells are number-plus-label strings formatted with the current culture's
            // number format.
            row[2] = string.Format("{0} {1}", (double)GetOutput("VolFlowRate").OutputUnit, unitsTxt);
            row[3] = string.Format("{0} {1}", (double)GetOutput("VolStdAbsUnc").OutputUnit, unitsTxt);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", (double)GetOutput("VolExpAbsUnc").OutputUnit, unitsTxt);
            // The relative uncertainty is read explicitly in per cent through the unit indexer, so
            // it is shown as a percentage regardless of the unit the output holds.
            row[7] = GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(row);

            // The row conditions mirror those in UpdateInputTable, so both tables list the same
            // quantities.
            if (GetOutput("StdFlowRate").IsActive)
            {
                unitsTxt = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
                row = outputTable.NewRow();
                row[0] = "qs";
                row[1] = "Standard volume flow rate";
                row[2] = string.Format("{0} {1}", (double)GetOutput("StdFlowRate").OutputUnit, unitsTxt);
                row[3] = string.Format("{0} {1}", (double)GetOutput("StdStdAbsUnc").OutputUnit, unitsTxt);
                row[4] = "Normal";
                row[5] = (double)kfactor.InputUnit;
                row[6] = string.Format("{0} {1}", (double)GetOutput("StdExpAbsUnc").OutputUnit, unitsTxt);
                row[7] = GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                outputTable.Rows.Add(row);
            }

            if (GetOutput("MassFlowRate").IsActive)
            {
                unitsTxt = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
                row = outputTable.NewRow();
                row[0] = "qm";
                row[1] = "Mass flow rate";
                row[2] = string.Format("{0} {1}", (double)GetOutput("MassFlowRate").OutputUnit, unitsTxt);
                row[3] = string.Format("{0} {1}", (double)GetOutput("MassStdAbsUnc").OutputUnit, unitsTxt);
                row[4] = "Normal";
                row[5] = (double)kfactor.InputUnit;
                row[6] = string.Format("{0} {1}", (double)GetOutput("MassExpAbsUnc").OutputUnit, unitsTxt);
                row[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                outputTable.Rows.Add(row);
            }
            // Replaces the previous table outright rather than appending to it.
            this.OutputTable = outputTable;
        }
        #endregion Private Methods

        #region Properties
        /// <summary>
        /// Sets the VCF Kfactor
        /// </summary>
        /// <value>
        /// The vcf kfactor.
        /// </value>
        public double VCFKfactor
        {
            // Setter only: the value becomes the divisor for both U_VCF and U_Density in
            // BlockCalculations and in the input table rows, so it has to be non-zero. It takes
            // effect the next time the outputs or tables are recomputed.
            set { vcfKfactor = value; }
        }

        /// <summary>
        /// The VCF k expected value
        /// </summary>
        private double vcfKfactor = 2;
        #endregion Properties
    }
}
