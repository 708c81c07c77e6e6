/*
 * Computes a flow-rate uncertainty budget from meter velocity and pipe diameter. A volume flow
 * rate is formed from velocity, bore area and meter factor, then carried into standard-volume,
 * mass and energy flow rates through the VCF, line density and ECF inputs. BlockCalculations does
 * all the arithmetic, combining each block's contributions through CommonFunctions.Fun_Comb_Unc
 * and feeding the volume block's expanded uncertainty into the other three. Every registered
 * output reads one cell of that result, and UpdateInputTable and UpdateOutputTable turn the same
 * numbers into display tables. A Reynolds number outside the Remin–Remax range turns the accuracy
 * term into NaN, which both table builders detect and replace with a message.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    using Description = System.ComponentModel.DescriptionAttribute;

    /// <summary>
    /// Uncertainty calculation registered as BL-803. The Init overrides below fill the base class's
    /// input, intermediate and output registries, and every other method reads them back by name.
    /// </summary>
    public class BL803 : UncertaintyCalculation
    {
        #region Constants

        /// <summary>
        /// Title copied into the base in the constructor.
        /// </summary>
        public const string CalcTitle = "Flow Rate";

        public const int CalcRevision = 1;

        /// <summary>
        /// Parsed in the constructor with en-GB rules, so the text is read day first, month second.
        /// </summary>
        public const string CalcLastModified = "02/12/2015";

        /// <summary>
        /// Text written into table cells in place of any figure that depends on the NaN accuracy
        /// term when the Reynolds number is out of range.
        /// </summary>
        private const string REYNOLD_RANGE_ISSUE = "Reynold's range issue";

        #endregion

        #region Fields

        /// <summary>
        /// Kept so the coverage factor can be read without a name lookup. It divides the expanded
        /// volume uncertainty in the three chained blocks and is the final coverage factor passed
        /// to every Fun_Comb_Unc call.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.Input kfactor;

        /// <summary>
        /// Coverage factor that divides U_Density in the mass block; only changed through
        /// DensityKfactor.
        /// </summary>
        private double densityKfactor = 2;

        /// <summary>
        /// Same role for U_VCF in the standard-volume block.
        /// </summary>
        private double vcfKfactor = 2;

        /// <summary>
        /// Same role for U_ECF in the energy block.
        /// </summary>
        private double ecfKfactor = 2;

        #endregion

        #region Constructors

        /// <summary>
        /// The Init overrides must already have registered the named inputs and outputs by this
        /// point, because both table builders look them up by name and run BlockCalculations
        /// immediately.
        /// </summary>
        public BL803()
        {
            this.UncertaintyRef = "BL-803";

            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            // A fixed en-GB culture keeps the parse independent of the machine's regional
            // settings.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Stored so the base can rebuild the tables later; the constructor's own calls below
            // only produce the initial tables.
            this.UpdateInputTablesMethod = new Action(this.UpdateInputTable);
            this.UpdateOutputTableMetod = new Action(this.UpdateOutputTable);

            // Input tables are built before the output table, and both recompute from the current
            // input values.
            this.UpdateInputTable();
            this.UpdateOutputTable();
        }

        #endregion

        #region Non-public methods

        /// <summary>
        /// Nothing is added here, in InitConstants or in InitActivations; the empty overrides only
        /// satisfy the base.
        /// </summary>
        protected override void InitOptionGroups()
        {
        }

        /// <summary>
        /// Inputs are grouped by their first argument. The second argument is the key that GetInput
        /// uses in BlockCalculations, ReynoldsNumber and the table builders, so renaming one breaks
        /// those lookups.
        /// </summary>
        protected override void InitInputs()
        {
        // Inputs
            kfactor = this.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "Velocity", "Flow velocity", 30, false, new UTVelocity(), default(VelocityUnits));
            // Remin and Remax bound the Reynolds number, inclusive at both ends; outside them the
            // accuracy contribution becomes NaN.
            this.AddInput("Inputs", "Remin", "Minimum Reynolds number", 20000, true, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "Remax", "Maximum Reynolds number", 20000000, true, new UTScalar(), ScalarUnits.Scalar);
            // Viscosity is the divisor of the Reynolds number; a zero value gives an infinite Re,
            // which fails the Remax test.
            this.AddInput("Inputs", "u", "Viscosity", 0.02, true, new UTViscosity(), ViscosityUnits.cP);

            this.AddInput("Meter Data", "MF", "Meter factor", 1, true, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Meter Data", "Din", "Internal pipe diameter", 100, true, new UTLength(), LengthUnits.mm);
            // U_Din is the first budget contribution and is divided by √3 as a rectangular
            // distribution.
            this.AddInput("Meter Data", "U_Din", "Uncertainty in internal pipe diameter", 0.5, true, new UTLength(), LengthUnits.mm);

        // Uncertainty parameters
            this.AddInput("Uncertainty parameters", "Cal", "Calibration", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Uncertainty parameters", "Acc", "Accuracy", 1, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Uncertainty parameters", "Drift", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Uncertainty parameters", "Rep", "Repeatability", 0.2, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Uncertainty parameters", "Inst", "Installation effects", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            // Each value in this group is multiplied by the observed volume flow rate to give an
            // absolute contribution in flow units.
            this.AddInput("Uncertainty parameters", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);

        // Inputs from calculation BLXXX (aka B00x)
            this.AddInput("Inputs", "Density", 89.831614262, true, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B005 **";
            // U_Density, U_VCF and U_ECF are treated as expanded values and divided by their own
            // coverage factors (densityKfactor, vcfKfactor, ecfKfactor).
            this.AddInput("Inputs", "U_Density", "Uncertainty in line density", 0.4570379389, true, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B005 **";

            this.AddInput("Inputs", "VCF", 106.7453843, true, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B007 **";
            this.AddInput("Inputs", "U_VCF", "Uncertainty in VCF", 0.537453199, true, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B007 **";

            // ECF and U_ECF are read back explicitly in kW·h/m³ rather than through the plain
            // double cast, so the energy block works in kW·h/s.
            this.AddInput("Inputs", "ECF", 4618.86516, true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.KWHrperm3).Description = "** Will come from B010 **";
            this.AddInput("Inputs", "U_ECF", "Uncertainty in ECF", 23.8176366702, true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.KWHrperm3).Description = "** Will come from B010 **";
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            // ReynoldsNumber computes Re on demand, and BlockCalculations reads it back through
            // GetIntermediate.
            this.AddIntermediate("Calculation Parameters", "Re", "Reynold's number", this.ReynoldsNumber, true, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// The four output groups map to rows 0–3 of BlockCalculations. Within a row, index 3 is
        /// the value, 2 the standard absolute uncertainty, 0 the expanded absolute uncertainty and
        /// 1 the expanded relative uncertainty. Each lambda reruns the whole BlockCalculations.
        /// </summary>
        protected override void InitOutputs()
        {
            this._outputValuesWithUncertainties.Add(
                new OutputValuesWithUncertainties
                    {
                        Value = this.AddOutput("Outputs", "VolFlowRate", "Volume", () => this.BlockCalculations()[0][3], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                        AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", () => this.BlockCalculations()[0][2], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                        AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "VolExpAbsUnc", "Volume", () => this.BlockCalculations()[0][0], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                        RelativeUncertaintyExpanded = this.AddOutput("Outputs", "VolExpRelUnc", "Volume", () => this.BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            this._outputValuesWithUncertainties.Add(
                new OutputValuesWithUncertainties
                    {
                        Value = this.AddOutput("Outputs", "StdFlowRate", "Standard volume", () => this.BlockCalculations()[1][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                        AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => this.BlockCalculations()[1][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                        AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => this.BlockCalculations()[1][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                        RelativeUncertaintyExpanded = this.AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => this.BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            this._outputValuesWithUncertainties.Add(
                new OutputValuesWithUncertainties
                    {
                        Value = this.AddOutput("Outputs", "MassFlowRate", "Mass", () => this.BlockCalculations()[2][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                        AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => this.BlockCalculations()[2][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                        AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => this.BlockCalculations()[2][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                        RelativeUncertaintyExpanded = this.AddOutput("Outputs", "MassExpRelUnc", "Mass", () => this.BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // BlockCalculations scales the energy row's value and absolute uncertainties to J/s
            // before these outputs read them.
            this._outputValuesWithUncertainties.Add(
                new OutputValuesWithUncertainties
                {
                    Value = this.AddOutput("Outputs", "EnergyFlowRate", "Energy", () => this.BlockCalculations()[3][3], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr),
                    AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "EnergyStdAbsUnc", "Standard absolute uncertainty", () => this.BlockCalculations()[3][2], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr),
                    AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "EnergyExpAbsUnc", "Energy", () => this.BlockCalculations()[3][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr),
                    RelativeUncertaintyExpanded = this.AddOutput("Outputs", "EnergyExpRelUnc", "Energy", () => this.BlockCalculations()[3][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Returns 16 arrays. Rows 0–3 are the four results, each in the order {expanded absolute,
        /// expanded relative, standard absolute, value}. Rows 4–15 are the ui, k and sensitivity
        /// arrays of the four Fun_Comb_Unc calls, three per block, which UpdateInputTable reuses to
        /// lay out each budget.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // NaN marks the range failure; the table builders test for it with double.IsNaN.
            const double OUT_OF_RANGE_REYNOLD_VALUE = double.NaN;

            double re = (double)this.GetIntermediate("Re").OutputUnit;
            // q = MF·v·πD²/4. With MF 1, v 30 m/s and D 0.1 m, the area is 0.007854 m² and q is
            // about 0.2356 m³/s.
            double flowRateAtObsConditions = (double)this.GetInput("MF").InputUnit * (double)this.GetInput("Velocity").InputUnit * (Math.PI * Math.Pow((double)this.GetInput("Din").InputUnit, 2) / 4);

            double flowRateAccuracy = flowRateAtObsConditions * (double)this.GetInput("Acc").InputUnit;
            // The bounds are inclusive, so an Re equal to Remin or Remax keeps the accuracy term.
            if (re < (double)this.GetInput("Remin").InputUnit || re > (double)this.GetInput("Remax").InputUnit)
            {
                flowRateAccuracy = OUT_OF_RANGE_REYNOLD_VALUE;
            }

            /////////////////////////
            // uncertainty section //
            /////////////////////////
            double flowRateCalibration = flowRateAtObsConditions * (double)this.GetInput("Cal").InputUnit;
            // The calibration, drift, repeatability, installation and computation contributions
            // are each the input value times q, so they scale with flow.
            double flowRateDrift = flowRateAtObsConditions * (double)this.GetInput("Drift").InputUnit;
            double flowRateRepeatability = flowRateAtObsConditions * (double)this.GetInput("Rep").InputUnit;
            double flowRateInstallationEffects = flowRateAtObsConditions * (double)this.GetInput("Inst").InputUnit;
            double flowRateUncertaintyComputation = flowRateAtObsConditions * (double)this.GetInput("Comp").InputUnit;

            // Order matters: positions match kValues, dy and the rows of the volume table (Din,
            // cal, acc, drift, rep, inst, comp).
            double[] ui = { 
                                (double)this.GetInput("U_Din").InputUnit, flowRateCalibration, flowRateAccuracy, 
                                flowRateDrift, flowRateRepeatability, flowRateInstallationEffects, flowRateUncertaintyComputation };

            // The √3 divisors are the rectangular terms (Din, drift, installation) and the 2s are
            // the normal ones, matching the distribution labels in UpdateInputTable.
            double[] kValues =
                {                               
                    Math.Sqrt(3), 2, 2, Math.Sqrt(3), 2,
                    Math.Sqrt(3), 2
                                            };
            double[] dy = { 1, 1, 1, 1, 1, 1, 1 };
            // The sensitivity of v·πD²/4 to D is πvD/2; with v 30 m/s and D 0.1 m that is about
            // 4.712 m²/s. The other terms are already in flow units, so their sensitivity stays 1.
            dy[0] = 0.5 * Math.PI * (double)this.GetInput("Velocity").InputUnit * (double)this.GetInput("Din").InputUnit;
             
            // Index 0 of the result is the expanded absolute uncertainty, which each chained block
            // below takes as its first ui.
            double[] outputVolumeFlowArr = CommonFunctions.Fun_Comb_Unc(ui, kValues, dy, flowRateAtObsConditions, (double)this.kfactor.InputUnit);

            // Standard volume flow is q times VCF.
            double stdFlowRateAtObsConditions = flowRateAtObsConditions * (double)this.GetInput("VCF").InputUnit;

            // The expanded volume uncertainty is divided back by the k factor to a standard value,
            // while U_VCF is divided by vcfKfactor.
            double[] ui1 = { outputVolumeFlowArr[0], (double)this.GetInput("U_VCF").InputUnit };
            double[] kVals = { (double)this.kfactor.InputUnit, this.vcfKfactor };
            // The sensitivities of q·VCF are VCF with respect to q and q with respect to VCF.
            double[] dYi = { (double)this.GetInput("VCF").InputUnit, flowRateAtObsConditions };
            double[] outputStdVolumeFlowArr = CommonFunctions.Fun_Comb_Unc(ui1, kVals, dYi, stdFlowRateAtObsConditions, (double)this.kfactor.InputUnit);

            ///////////////////////////
            // uncertainty section ////
            ///////////////////////////
            double massFlowRateAtObsConditions = flowRateAtObsConditions * (double)this.GetInput("Density").InputUnit;

            // Same pattern as the standard-volume block, with density in place of VCF: the
            // sensitivity is density for q and q for density.
            double[] ui2 = { outputVolumeFlowArr[0], (double)this.GetInput("U_Density").InputUnit };
            double[] kValues1 = { (double)this.kfactor.InputUnit, this.densityKfactor };
            double[] dYi1 = { (double)this.GetInput("Density").InputUnit, flowRateAtObsConditions };
            double[] outputMassFlowArr = CommonFunctions.Fun_Comb_Unc(ui2, kValues1, dYi1, massFlowRateAtObsConditions, (double)this.kfactor.InputUnit);

            // Energy flow is q in m³/s times ECF in kW·h/m³, so this block works in kW·h/s.
            double energyFlowRateAtObsConditions = flowRateAtObsConditions * this.GetInput("ECF").InputUnit[EnergyPerVolumeUnits.KWHrperm3];

            double[] ui3 = { outputVolumeFlowArr[0], this.GetInput("U_ECF").InputUnit[EnergyPerVolumeUnits.KWHrperm3] };
            double[] kValues2 = { (double)this.kfactor.InputUnit, this.ecfKfactor };
            double[] dYi2 = { this.GetInput("ECF").InputUnit[EnergyPerVolumeUnits.KWHrperm3], flowRateAtObsConditions };
            // With q 0.2356 m³/s and ECF 4618.87 kW·h/m³, the energy value is about 1088.3 kW·h/s
            // before scaling.
            double[] outputEnergyArr = CommonFunctions.Fun_Comb_Unc(ui3, kValues2, dYi2, energyFlowRateAtObsConditions, (double)this.kfactor.InputUnit);

            // The energy row's absolute entries and value are multiplied by 3.6e6, turning kW·h/s
            // into J/s. The relative entry at index 1 is unitless and left as is.
            return new[]
                       {
                           new[] { outputVolumeFlowArr[0], outputVolumeFlowArr[1], outputVolumeFlowArr[2], flowRateAtObsConditions },
                           new[] { outputStdVolumeFlowArr[0], outputStdVolumeFlowArr[1], outputStdVolumeFlowArr[2], stdFlowRateAtObsConditions },
                           new[] { outputMassFlowArr[0], outputMassFlowArr[1], outputMassFlowArr[2], massFlowRateAtObsConditions },
                           new[] { outputEnergyArr[0] * 3.6e6, outputEnergyArr[1], outputEnergyArr[2] * 3.6e6, energyFlowRateAtObsConditions * 3.6e6 },
                           ui,
                           kValues,
                           dy,
                           ui1,
                           kVals,
                           dYi,
                           ui2,
                           kValues1,
                           dYi1,
                           ui3,
                           kValues2,
                           dYi2
                                                                   };
        }

        /// <summary>
        /// Re = ρ·v·D/μ. In SI units, with 89.83 kg/m³, 30 m/s, 0.1 m and 0.02 cP (2e-5 Pa·s), Re
        /// is about 1.35e7, inside the default range of 20000 to 2e7.
        /// </summary>
        private double ReynoldsNumber()
        {
            return (double)this.GetInput("Density").InputUnit * (double)this.GetInput("Velocity").InputUnit * (double)this.GetInput("Din").InputUnit
                   / (double)this.GetInput("u").InputUnit;
        }

        /// <summary>
        /// Builds the four budget tables. Each row holds symbol, description, uncertainty with
        /// unit, distribution, divisor, standard uncertainty ui/k, sensitivity ci and contribution
        /// ci·ui; a blank row and a root-sum-square row close each table. The squares are summed
        /// here from the arrays passed to Fun_Comb_Unc, not read from its result.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable roundedSumOfSquares = CommonFunctions.CreateInputTableAndColumns();
            DataTable stdFlowRateBlockTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable massFlowRateBlockTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable energyFlowRateBlockTable = CommonFunctions.CreateInputTableAndColumns();

            // A single call supplies the arrays for all four tables, so they describe the same
            // input state.
            double[][] outputArr = this.BlockCalculations();

            // These unit labels are text only; no value is converted with them.
            string lengthDesc = " " + EnumHelper.GetDescription(LengthUnits.m); // Meter
            string volumePerTimeDesc = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers); // m³/s
            string standardVolumePerTimeDesc = " " + EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers); // Sm³/s
            string massPerTimeDesc = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers); // kg/s
            string energyPerTimeDesc = " " + EnumHelper.GetDescription(EnergyPerTimeUnits.MJperhr); // MJ/h

            // Running sum of squared contributions, reset to zero before each table.
            double uncertaintyOutput = 0;

            double[] ui = outputArr[4];
            double[] kValues = outputArr[5];
            double[] dy = outputArr[6];

            DataRow row = roundedSumOfSquares.NewRow();
            row[0] = "U(Din)";
            row[1] = "Internal pipe diameter";
            // The Din uncertainty is a length; its contribution becomes a flow once multiplied by
            // the πvD/2 sensitivity.
            row[2] = ui[0] + lengthDesc;
            row[3] = "Rectangular";
            row[4] = kValues[0];
            row[5] = ui[0] / kValues[0] + lengthDesc;
            row[6] = dy[0];
            row[7] = (ui[0] / kValues[0] * dy[0]) + volumePerTimeDesc;
            roundedSumOfSquares.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui[0] / kValues[0] * dy[0], 2);

            row = roundedSumOfSquares.NewRow();
            row[0] = "U(cal)";
            row[1] = "Calibration";
            row[2] = ui[1] + volumePerTimeDesc;
            row[3] = "Normal";
            row[4] = kValues[1];
            row[5] = ui[1] / kValues[1] + volumePerTimeDesc;
            row[6] = dy[1];
            row[7] = (ui[1] / kValues[1] * dy[1]) + volumePerTimeDesc;
            roundedSumOfSquares.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui[1] / kValues[1] * dy[1], 2);

            row = roundedSumOfSquares.NewRow();
            row[0] = "U(acc)";
            row[1] = "Accuracy";
            // A NaN accuracy term makes the volume total, and every row built from the expanded
            // volume uncertainty, show the range message. Its square still turns uncertaintyOutput
            // into NaN, which is why the total is replaced too.
            bool reynoldIssue = double.IsNaN(ui[2]);
            row[2] = reynoldIssue ? REYNOLD_RANGE_ISSUE : ui[2] + volumePerTimeDesc;
            row[3] = "Normal";
            row[4] = kValues[2];
            row[5] = reynoldIssue ? REYNOLD_RANGE_ISSUE : (ui[2] / kValues[2]) + volumePerTimeDesc;
            row[6] = dy[2];
            row[7] = reynoldIssue ? REYNOLD_RANGE_ISSUE : (ui[2] / kValues[2] * dy[2]) + volumePerTimeDesc;
            roundedSumOfSquares.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui[2] / kValues[2] * dy[2], 2);

            row = roundedSumOfSquares.NewRow();
            row[0] = "U(drift)";
            row[1] = "Drift";
            row[2] = ui[3] + volumePerTimeDesc;
            row[3] = "Rectangular";
            row[4] = kValues[3];
            row[5] = ui[3] / kValues[3] + volumePerTimeDesc;
            row[6] = dy[3];
            row[7] = (ui[3] / kValues[3] * dy[3]) + volumePerTimeDesc;
            roundedSumOfSquares.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui[3] / kValues[3] * dy[3], 2);

            row = roundedSumOfSquares.NewRow();
            row[0] = "U(rep)";
            row[1] = "Repeatability";
            row[2] = ui[4] + volumePerTimeDesc;
            row[3] = "Normal";
            row[4] = kValues[4];
            row[5] = ui[4] / kValues[4] + volumePerTimeDesc;
            row[6] = dy[4];
            row[7] = (ui[4] / kValues[4] * dy[4]) + volumePerTimeDesc;
            roundedSumOfSquares.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui[4] / kValues[4] * dy[4], 2);

            row = roundedSumOfSquares.NewRow();
            row[0] = "U(inst)";
            row[1] = "Installation effects";
            row[2] = ui[5] + volumePerTimeDesc;
            row[3] = "Rectangular";
            row[4] = kValues[5];
            row[5] = ui[5] / kValues[5] + volumePerTimeDesc;
            row[6] = dy[5];
            row[7] = (ui[5] / kValues[5] * dy[5]) + volumePerTimeDesc;
            roundedSumOfSquares.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui[5] / kValues[5] * dy[5], 2);

            row = roundedSumOfSquares.NewRow();
            row[0] = "U(comp)";
            row[1] = "Computation";
            row[2] = ui[6] + volumePerTimeDesc;
            row[3] = "Normal";
            row[4] = kValues[6];
            row[5] = ui[6] / kValues[6] + volumePerTimeDesc;
            row[6] = dy[6];
            row[7] = (ui[6] / kValues[6] * dy[6]) + volumePerTimeDesc;
            roundedSumOfSquares.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui[6] / kValues[6] * dy[6], 2);

            // Blank spacer row before the total.
            row = roundedSumOfSquares.NewRow();
            roundedSumOfSquares.Rows.Add(row);

            row = roundedSumOfSquares.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // The total is the square root of the summed squared contributions above.
            row[7] = reynoldIssue ? REYNOLD_RANGE_ISSUE : Math.Sqrt(uncertaintyOutput) + volumePerTimeDesc;
            roundedSumOfSquares.Rows.Add(row);

            uncertaintyOutput = 0;

            // Rows 7–9 are the standard-volume block's ui, k and sensitivity arrays.
            double[] ui1 = outputArr[7];
            double[] kVals = outputArr[8];
            double[] dYi = outputArr[9];

            row = stdFlowRateBlockTable.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            // ui1[0] is the expanded volume uncertainty, so it inherits the range failure.
            row[2] = reynoldIssue ? REYNOLD_RANGE_ISSUE : ui1[0] + volumePerTimeDesc;
            row[3] = "Normal";
            row[4] = kVals[0];
            row[5] = reynoldIssue ? REYNOLD_RANGE_ISSUE : (ui1[0] / kVals[0]) + volumePerTimeDesc;
            row[6] = dYi[0];
            // Multiplying by VCF turns the contribution into standard volume, hence the Sm³/s
            // label.
            row[7] = reynoldIssue ? REYNOLD_RANGE_ISSUE : (ui1[0] / kVals[0] * dYi[0]) + standardVolumePerTimeDesc;
            stdFlowRateBlockTable.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui1[0] / kVals[0] * dYi[0], 2);

            row = stdFlowRateBlockTable.NewRow();
            row[0] = "VCF";
            row[1] = "Volume correction factor";
            // VCF is a plain scalar, so its uncertainty carries no unit label.
            row[2] = ui1[1];
            row[3] = "Normal";
            row[4] = kVals[1];
            row[5] = ui1[1] / kVals[1];
            row[6] = dYi[1];
            row[7] = (ui1[1] / kVals[1] * dYi[1]) + standardVolumePerTimeDesc;
            stdFlowRateBlockTable.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui1[1] / kVals[1] * dYi[1], 2);

            row = stdFlowRateBlockTable.NewRow();
            stdFlowRateBlockTable.Rows.Add(row);

            row = stdFlowRateBlockTable.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = reynoldIssue ? REYNOLD_RANGE_ISSUE : Math.Sqrt(uncertaintyOutput) + standardVolumePerTimeDesc;
            stdFlowRateBlockTable.Rows.Add(row);

            uncertaintyOutput = 0;
            // Rows 10–12 are the mass block's arrays.
            double[] ui2 = outputArr[10];
            double[] kValues1 = outputArr[11];
            double[] dYi1 = outputArr[12];

            row = massFlowRateBlockTable.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            row[2] = reynoldIssue ? REYNOLD_RANGE_ISSUE : ui2[0] + volumePerTimeDesc;
            row[3] = "Normal";
            row[4] = kValues1[0];
            row[5] = reynoldIssue ? REYNOLD_RANGE_ISSUE : (ui2[0] / kValues1[0]) + volumePerTimeDesc;
            row[6] = dYi1[0];
            // Multiplying by density turns the contribution into mass flow.
            row[7] = reynoldIssue ? REYNOLD_RANGE_ISSUE : (ui2[0] / kValues1[0] * dYi1[0]) + massPerTimeDesc;
            massFlowRateBlockTable.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui2[0] / kValues1[0] * dYi1[0], 2);

            string densityDesc = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
            row = massFlowRateBlockTable.NewRow();
            row[0] = "ρl";
            row[1] = "Line density";
            row[2] = ui2[1] + densityDesc;
            row[3] = "Normal";
            row[4] = kValues1[1];
            row[5] = ui2[1] / kValues1[1] + densityDesc;
            row[6] = dYi1[1];
            // The density uncertainty times q gives a contribution in kg/s.
            row[7] = (ui2[1] / kValues1[1] * dYi1[1]) + massPerTimeDesc;
            massFlowRateBlockTable.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui2[1] / kValues1[1] * dYi1[1], 2);

            row = massFlowRateBlockTable.NewRow();
            massFlowRateBlockTable.Rows.Add(row);

            row = massFlowRateBlockTable.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = reynoldIssue ? REYNOLD_RANGE_ISSUE : Math.Sqrt(uncertaintyOutput) + massPerTimeDesc;
            massFlowRateBlockTable.Rows.Add(row);

            uncertaintyOutput = 0;
            // Rows 13–15 are the energy block's arrays.
            double[] ui3 = outputArr[13];
            double[] kValues2 = outputArr[14];
            double[] dYi2 = outputArr[15];

            // The contributions are in kW·h/s (m³/s times kW·h/m³); 3.6 MJ a kW·h and 3600 s an
            // hour give the MJ/h of their label.
            row = energyFlowRateBlockTable.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            row[2] = reynoldIssue ? REYNOLD_RANGE_ISSUE : ui3[0] + volumePerTimeDesc;
            row[3] = "Normal";
            row[4] = kValues2[0];
            row[5] = reynoldIssue ? REYNOLD_RANGE_ISSUE : (ui3[0] / kValues2[0]) + volumePerTimeDesc;
            row[6] = dYi2[0];
            // Only the displayed contribution is scaled to MJ/h. The squared sum below stays in
            // kW·h/s, and the total is scaled after the square root.
            row[7] = reynoldIssue ? REYNOLD_RANGE_ISSUE : (ui3[0] / kValues2[0] * dYi2[0] * 3.6 * 3600) + energyPerTimeDesc;
            energyFlowRateBlockTable.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui3[0] / kValues2[0] * dYi2[0], 2);

            string energyDesc = " " + EnumHelper.GetDescription(EnergyPerVolumeUnits.KWHrperm3);
            row = energyFlowRateBlockTable.NewRow();
            row[0] = "ECF";
            row[1] = "Energy correction factor";
            // Example: 23.8177/2 = 11.909 kW·h/m³, times 0.2356 m³/s, gives about 2.806 kW·h/s,
            // shown as about 36,360 MJ/h.
            row[2] = ui3[1] + energyDesc;
            row[3] = "Normal";
            row[4] = kValues2[1];
            row[5] = ui3[1] / kValues2[1] + energyDesc;
            row[6] = dYi2[1];
            row[7] = (ui3[1] / kValues2[1] * dYi2[1] * 3.6 * 3600) + energyPerTimeDesc;
            energyFlowRateBlockTable.Rows.Add(row);
            uncertaintyOutput = uncertaintyOutput + Math.Pow(ui3[1] / kValues2[1] * dYi2[1], 2);

            row = energyFlowRateBlockTable.NewRow();
            energyFlowRateBlockTable.Rows.Add(row);

            row = energyFlowRateBlockTable.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // Scaling after the root gives the same result as scaling each contribution first,
            // because every term carries the same factor.
            row[7] = reynoldIssue ? REYNOLD_RANGE_ISSUE : Math.Sqrt(uncertaintyOutput) * 3.6 * 3600 + energyPerTimeDesc;
            energyFlowRateBlockTable.Rows.Add(row);

            // Replaces any previous list; the names become the table titles.
            this.InputTables = new List<UncertaintyTable>
                                   {
                                       new UncertaintyTable { Name = "Volume flow rate", Table = roundedSumOfSquares }, 
                                       new UncertaintyTable { Name = "Standard volume flow rate", Table = stdFlowRateBlockTable }, 
                                       new UncertaintyTable { Name = "Mass flow rate", Table = massFlowRateBlockTable }, 
                                       new UncertaintyTable { Name = "Energy flow rate", Table = energyFlowRateBlockTable }, 
                                   };
        }

        /// <summary>
        /// Builds the summary table from the registered outputs rather than calling
        /// BlockCalculations directly. It has one row per block with value, standard uncertainty,
        /// distribution, k, expanded uncertainty and relative expanded uncertainty in percent.
        /// </summary>
        private void UpdateOutputTable()
        {
            System.Data.DataTable olsAndDds = CommonFunctions.CreateOutputTableAndColumns();
            string unitDesc = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

            // A NaN in any of the volume uncertainties marks all four rows, because the other
            // blocks take the expanded volume uncertainty as an input.
            bool hasReynoldsIssue = double.IsNaN((double)this.GetOutput("VolStdAbsUnc").OutputUnit) || double.IsNaN((double)this.GetOutput("VolExpAbsUnc").OutputUnit)
                                    || double.IsNaN(this.GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent]);
            DataRow row = olsAndDds.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            // The plain double cast is labelled m³/s here, as in the input tables.
            row[2] = string.Format("{0} {1}", (double)((double)this.GetOutput("VolFlowRate").OutputUnit), unitDesc);
            row[3] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : string.Format("{0} {1}", (double)((double)this.GetOutput("VolStdAbsUnc").OutputUnit), unitDesc);
            row[4] = "Normal";
            // Every row shows the same k, because it is the final coverage factor in all four
            // Fun_Comb_Unc calls.
            row[5] = (double)this.kfactor.InputUnit;
            row[6] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : string.Format("{0} {1}", (double)((double)this.GetOutput("VolExpAbsUnc").OutputUnit), unitDesc);
            // Read explicitly in percent and given a " %" suffix.
            row[7] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : this.GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            olsAndDds.Rows.Add(row);

            unitDesc = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            row = olsAndDds.NewRow();
            row[0] = "qs";
            row[1] = "Standard volume flow rate";
            row[2] = string.Format("{0} {1}", (double)((double)this.GetOutput("StdFlowRate").OutputUnit), unitDesc);
            row[3] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : string.Format("{0} {1}", (double)((double)this.GetOutput("StdStdAbsUnc").OutputUnit), unitDesc);
            row[4] = "Normal";
            row[5] = (double)this.kfactor.InputUnit;
            row[6] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : string.Format("{0} {1}", (double)((double)this.GetOutput("StdExpAbsUnc").OutputUnit), unitDesc);
            row[7] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : this.GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            olsAndDds.Rows.Add(row);

            unitDesc = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            row = olsAndDds.NewRow();
            row[0] = "qm";
            row[1] = "Mass flow rate";
            row[2] = string.Format("{0} {1}", (double)((double)this.GetOutput("MassFlowRate").OutputUnit), unitDesc);
            row[3] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : string.Format("{0} {1}", (double)((double)this.GetOutput("MassStdAbsUnc").OutputUnit), unitDesc);
            row[4] = "Normal";
            row[5] = (double)this.kfactor.InputUnit;
            row[6] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : string.Format("{0} {1}", (double)((double)this.GetOutput("MassExpAbsUnc").OutputUnit), unitDesc);
            row[7] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : this.GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            olsAndDds.Rows.Add(row);

            // The label comes from the output's current unit, while the three figures below are
            // read explicitly in MJ/h.
            unitDesc = EnumHelper.GetDescription(this.GetOutput("EnergyFlowRate").Units);
            row = olsAndDds.NewRow();
            row[0] = "qe";
            row[1] = "Energy flow rate";
            row[2] = string.Format("{0} {1}", this.GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.MJperhr], unitDesc);
            row[3] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : string.Format(
                "{0} {1}", this.GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.MJperhr], unitDesc);
            row[4] = "Normal";
            row[5] = (double)this.kfactor.InputUnit;
            row[6] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : string.Format(
                "{0} {1}", this.GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJperhr], unitDesc);
            row[7] = hasReynoldsIssue ? REYNOLD_RANGE_ISSUE : this.GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            olsAndDds.Rows.Add(row);

            // Replaces the previous output table.
            this.OutputTable = olsAndDds;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Write-only. The new value is used from the next BlockCalculations run, and existing
        /// tables keep their old figures until UpdateInputTable and UpdateOutputTable run again.
        /// </summary>
        public double DensityKfactor
        {
            set
            {
                this.densityKfactor = value;
            }
        }

        /// <summary>
        /// Same behaviour for the VCF coverage factor.
        /// </summary>
        public double VCFKfactor
        {
            set
            {
                this.vcfKfactor = value;
            }
        }

        /// <summary>
        /// Same behaviour for the ECF coverage factor.
        /// </summary>
        public double ECFKfactor
        {
            set
            {
                this.ecfKfactor = value;
            }
        }

        #endregion
    }
}
