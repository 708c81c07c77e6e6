/*
 * Estimates the measurement uncertainty of a liquid turbine meter's volume flow rate, and of the
 * standard volume and mass flow rates derived from it. BlockCalculations is the single
 * computation. It scales each percentage input by the flow rate, combines the resulting
 * contributions, and then combines that volume result with the volume-correction and density
 * uncertainties. Every output lambda and both report builders call BlockCalculations again and
 * index into its jagged result, so there is no cached state between reads. The meter-calibration
 * option makes the drift term a per-year rate, multiplied by the time elapsed since the
 * calibration date.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using static System.Math;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Registers its inputs, outputs and option group through the base class's Init overrides. The
    /// calculation bodies and report tables look these up later by their string keys, so a key
    /// renamed in one place must be renamed everywhere.
    /// </summary>
    public class BL405 : UncertaintyCalculation
    {
        public const string CalcTitle = "Liquid Turbine Meter";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string is read in
        /// day/month/year order.
        /// </summary>
        public const string CalcLastModified = "21/07/2015";
        /// <summary>
        /// Coverage factor input. It expands all three combined results, and it is also the divisor
        /// that turns the expanded volume uncertainty back into a standard one in the
        /// standard-volume and mass combinations.
        /// </summary>
        private Input kfactor;
        private Input volumeFlowRate;
        /// <summary>
        /// Used only for the full-scale term, which scales with this maximum rather than with the
        /// current flow rate.
        /// </summary>
        private Input maxVolumeFlowRate;
        /// <summary>
        /// Coverage factor applied to the second component of both the standard-volume and mass
        /// combinations (U_VCF and U_Density). It can only be changed through the write-only
        /// VCFKfactor property.
        /// </summary>
        private double vcfKfactor = 2.0;

        /// <summary>
        /// The table builders read inputs and outputs by key and call BlockCalculations. Those
        /// entries must therefore already be registered when this constructor body runs, or the
        /// lookups have nothing to find.
        /// </summary>
        public BL405()
        {
            // setting common calculation properties
            // Calculation reference number.
            this.UncertaintyRef = "BL-405";
            // Calculation title
            this.Title = CalcTitle;
            // Calculation revision (started with 1)
            this.Revision = CalcRevision;
            // Date when latest changes in calculation have been made
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            // Show calibration date parameter?
            this.ShowCalibrationDate = false;

            // Hands the two report builders to the base class as delegates, so it can rebuild the
            // tables later, for example after inputs change.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Table to show in Word/App
            UpdateInputTable();
            // The input table is built before the output table. They are independent, though: each
            // calls BlockCalculations or the outputs for itself.
            UpdateOutputTable();
        }

        /// <summary>
        /// Creates a radio option group holding a single option. When that option is set, the drift
        /// input is treated as a yearly rate.
        /// </summary>
        protected override void InitOptionGroups()
        {
            var group = this.AddOptionGroup(OptionGroupType.Radio, "MeterCal", "Meter Calibration", true)
                .AddOption("CalDate", false, true, "Include calibration date");
            // The handler runs on any property change of the group. It reads the option's current
            // state instead of inspecting the event arguments.
            group.PropertyChanged += this.MeterCalibration_propertyChanged;
        }

        private void MeterCalibration_propertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Relabels the drift input and toggles the calibration-date field to match how
            // BlockCalculations will read it. When the option is set, drift is multiplied by years
            // elapsed; otherwise it is used as entered.
            if (this.GetOptionGroup("MeterCal").GetOption("CalDate").BoolValue)
            {
                this.GetInput("Drift").Name = "Drift/year";
                this.ShowCalibrationDate = true;
            }
            else
            {
                this.GetInput("Drift").Name = "Drift";
                this.ShowCalibrationDate = false;
            }
        }

        /// <summary>
        /// Initializes input parameters
        /// </summary>
        protected override void InitInputs()
        {
            // Inputs
            kfactor = this.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
            // Nearly every contribution is this flow rate times a percentage input, so a zero flow
            // rate makes all of them zero except the full-scale term.
            volumeFlowRate = this.AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            maxVolumeFlowRate = this.AddInput("Inputs", "qvMax", "Max volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            // Switch-point flow rate. BlockCalculations uses Lin above it and LinLfr at or below
            // it.
            this.AddInput("Inputs", "qlr", "Low range uppef flow rate", 250, true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            this.AddInput("Inputs", "Cal", "Calibration", 0.100, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            this.AddInput("Inputs", "Rep", "Repeatability", 0.100, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            this.AddInput("Inputs", "Lin", "Linearity (above switch point)", 0.15, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            // Used instead of Lin whenever qv does not exceed qlr, the equal case included.
            this.AddInput("Inputs", "LinLfr", "Linearity (below switch point)", 0.15, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Inputs", "Proc", "Process effects", 0.020, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            this.AddInput("Inputs", "Drift", "Drift", 0.100, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            this.AddInput("Inputs", "Inst", "Installation effects", 0.100, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            this.AddInput("Inputs", "Pul", "Pulse count", 0.010, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            this.AddInput("Inputs", "Comp", "Computation", 0.0010, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            // MRE scales with the current flow rate, whereas MFSE is scaled by qvMax. Both default
            // to zero, which makes their contributions zero.
            this.AddInput("Inputs", "MRE", "Miscellaneous effects (% reading)", 0, true, new UTFactor(), FactorUnits.PerCent);
            this.AddInput("Inputs", "MFSE", "Miscellaneous full scale effects", 0, true, new UTFactor(), FactorUnits.PerCent);
            // Density defaults to zero. The mass flow value is then zero, and the sensitivity of
            // the volume term in the mass combination is zero too.
            this.AddInput("Inputs", "Density", 0, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            this.AddInput("Inputs", "U_Density", "Uncertainty in line density", 0, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            // VCF defaults to zero. The standard flow value is then zero, and the volume term's
            // sensitivity in the standard combination is zero too, so only U_VCF times qv remains.
            this.AddInput("Inputs", "VCF", 0, false, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";
            this.AddInput("Inputs", "U_VCF", "Uncertainty in VCF", 0, false, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";
        }

        /// <summary>
        /// Initializes constant parameters
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Initializes intermediate parameters
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Defines three output groups: volume, standard volume and mass. Every uncertainty lambda
        /// re-runs BlockCalculations when it is read. The first index picks the group; the second
        /// picks 0 for expanded absolute, 1 for expanded relative, 2 for standard absolute, and 3
        /// for the derived value.
        /// </summary>
        protected override void InitOutputs()
        {
            // The volume value is read straight from the input. Only its uncertainties come from
            // BlockCalculations, whose first row has no index 3.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = this.AddOutput("Outputs", "VolFlowRate", "Volume", () => (double)volumeFlowRate.InputUnit, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "VolExpAbsUnc", "Volume", () => BlockCalculations()[0][0], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = this.AddOutput("Outputs", "VolExpRelUnc", "Volume", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
            // The value at index 3 is qv times VCF, computed inside BlockCalculations alongside
            // its uncertainties.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = this.AddOutput("Outputs", "StdFlowRate", "Standard volume", () => BlockCalculations()[1][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => BlockCalculations()[1][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = this.AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            });
            // The value at index 3 is qv times density, computed in the same way as the standard
            // volume value.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = this.AddOutput("Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[2][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[2][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => BlockCalculations()[2][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                RelativeUncertaintyExpanded = this.AddOutput("Outputs", "MassExpRelUnc", "Mass", () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Initializes activations
        /// </summary>
        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Returns twelve arrays. Rows 0–2 hold the volume, standard-volume and mass results, with
        /// the derived value at index 3 for the last two. Rows 3–5, 6–8 and 9–11 hold the
        /// contribution, coverage factor and sensitivity arrays of those three combinations, in
        /// that order. UpdateInputTable relies on this exact layout to rebuild its rows.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // The entered drift, as a percentage. It is used unchanged when the calibration-date
            // option is off.
            double drift = (double)this.GetInput("Drift").InputUnit;
            if (this.GetOptionGroup("MeterCal").GetOption("CalDate").BoolValue)
            {
                // Scales drift by the years elapsed, using 365.25 days per year. For example,
                // 730.5 days since calibration with a drift of 0.1 gives 2 × 0.1 = 0.2.
                drift = (DateTime.Today - this.CalibrationDate).TotalDays / 365.25 * drift;
            }

            // Each term is the flow rate times its percentage input, giving a contribution in flow
            // units. The contributions are then combined as uncertainties.
            double x1 = (double)this.volumeFlowRate.InputUnit * (double)this.GetInput("Cal").InputUnit;
            double x2 = (double)this.volumeFlowRate.InputUnit * (double)this.GetInput("Rep").InputUnit;
            // Set by the switch-point test below, not here.
            double x3 = 0;
            double x4 = (double)this.volumeFlowRate.InputUnit * (double)this.GetInput("Proc").InputUnit;
            double x5 = (double)this.volumeFlowRate.InputUnit * drift;
            double x6 = (double)this.volumeFlowRate.InputUnit * (double)this.GetInput("Inst").InputUnit;
            double x7 = (double)this.volumeFlowRate.InputUnit * (double)this.GetInput("Pul").InputUnit;
            double x8 = (double)this.volumeFlowRate.InputUnit * (double)this.GetInput("Comp").InputUnit;
            double x9 = (double)this.volumeFlowRate.InputUnit * (double)this.GetInput("MRE").InputUnit;
            // The only term scaled by the maximum flow rate, so it does not shrink at low flow.
            double x10 = (double)this.maxVolumeFlowRate.InputUnit * (double)this.GetInput("MFSE").InputUnit;
            // Strict comparison. With the defaults (qv 1000, qlr 250) the upper linearity input
            // Lin is used; qv equal to qlr falls to LinLfr.
            if ((double)this.volumeFlowRate.InputUnit > (double)this.GetInput("qlr").InputUnit)
                x3 = (double)this.volumeFlowRate.InputUnit * (double)this.GetInput("Lin").InputUnit;
            else
                x3 = (double)this.volumeFlowRate.InputUnit * (double)this.GetInput("LinLfr").InputUnit;

            // The order of these ten terms must match the order of the coverage factors and
            // sensitivities below. It must also match the row order in UpdateInputTable.
            double[] uncertaintyParameters = new double[] { x1, x2, x3, x4, x5, x6, x7, x8, x9, x10 };
            // A divisor of 2 marks a term the report labels Normal, and √3 one it labels
            // Rectangular. Each contribution is divided by its factor to get a standard
            // uncertainty.
            double[] uncertaintyKFactors = new double[] { 2, 2, Sqrt(3), Sqrt(3), Sqrt(3), Sqrt(3), Sqrt(3), 2, 2, 2 };
            // Every contribution already carries flow units, so each enters the volume combination
            // with unit sensitivity.
            double[] uncertaintySensitivityFactors = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
            // Combines the ten terms around the measured flow rate, using the coverage factor
            // input. The outputs treat indexes 0, 1 and 2 of the result as the expanded absolute,
            // expanded relative and standard absolute uncertainties.
            double[] volCorrectionFactors = CommonFunctions.Fun_Comb_Unc(uncertaintyParameters, uncertaintyKFactors, uncertaintySensitivityFactors, (double)volumeFlowRate.InputUnit, (double)kfactor.InputUnit);

            //std flow rate
            double x1_std = (double)this.volumeFlowRate.InputUnit * (double)this.GetInput("VCF").InputUnit;
            // The first component is the expanded volume uncertainty. Dividing it by the kfactor
            // coverage factor in the next array turns it back into a standard uncertainty.
            double[] uncertaintyParameters_std = new double[2] { volCorrectionFactors[0], (double)this.GetInput("U_VCF").InputUnit };
            // The same kfactor that expanded the volume result undoes that expansion here. The VCF
            // uncertainty is divided by vcfKfactor instead.
            double[] uncertaintyKFactors_std = new double[2] { (double)kfactor.InputUnit, vcfKfactor };
            // Sensitivities of qv·VCF: with respect to qv it is VCF, with respect to VCF it is qv.
            double[] uncertaintySensitivityFactors_std = new double[2] { (double)this.GetInput("VCF").InputUnit, (double)volumeFlowRate.InputUnit };
            // Combined around x1_std with the main coverage factor. Its first three entries feed
            // the standard-volume outputs in the same order as the volume row.
            double[] stdFlowRate = CommonFunctions.Fun_Comb_Unc(uncertaintyParameters_std, uncertaintyKFactors_std, uncertaintySensitivityFactors_std, x1_std, (double)kfactor.InputUnit);

            //mass flow rate
            double x1_mass = (double)this.volumeFlowRate.InputUnit * (double)this.GetInput("Density").InputUnit;
            // Same structure as the standard-volume combination, with density in place of VCF.
            double[] uncertaintyParameters_mass = new double[2] { volCorrectionFactors[0], (double)this.GetInput("U_Density").InputUnit };
            double[] uncertaintyKFactors_mass = new double[2] { (double)kfactor.InputUnit, vcfKfactor };
            // Sensitivities of qv·density: with respect to qv it is density, with respect to
            // density it is qv.
            double[] uncertaintySensitivityFactors_mass = new double[2] { (double)this.GetInput("Density").InputUnit, (double)volumeFlowRate.InputUnit };
            double[] massFlowRate = CommonFunctions.Fun_Comb_Unc(uncertaintyParameters_mass, uncertaintyKFactors_mass, uncertaintySensitivityFactors_mass, x1_mass, (double)kfactor.InputUnit);

            // The first row copies only three entries of the volume result. The derived values are
            // appended as the fourth entry of the standard and mass rows.
            return new double[][] { new double[3] { volCorrectionFactors[0], volCorrectionFactors[1], volCorrectionFactors[2] },
            new double[4] {stdFlowRate[0],stdFlowRate[1],stdFlowRate[2], x1_std},
            new double[4] { massFlowRate[0], massFlowRate[1], massFlowRate[2], x1_mass }, uncertaintyParameters,
            uncertaintyKFactors, uncertaintySensitivityFactors, uncertaintyParameters_std, uncertaintyKFactors_std,
            uncertaintySensitivityFactors_std, uncertaintyParameters_mass, uncertaintyKFactors_mass, uncertaintySensitivityFactors_mass };
        }

        /// <summary>
        /// Reporting related methods
        /// </summary>
        #region report methods

        private void UpdateInputTable()
        {
            // All three tables are created up front. The standard and mass tables are filled and
            // published only when their outputs are active.
            DataTable qvTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable uQsTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable uQmTable = CommonFunctions.CreateInputTableAndColumns();
            string unit = string.Empty;
            List<UncertaintyTable> uncertaintyTables = new List<UncertaintyTable>();


            // One computation feeds every row, so the table stays consistent within one build.
            double[][] blockValues = BlockCalculations();
            double sumqv = 0;
            // Rows 3–5 of the block result are the ten-term volume arrays, in the same order as
            // the rows built below.
            double[] uncertaintyParameters = blockValues[3];
            double[] uncertaintyKFactors = blockValues[4];
            double[] uncertaintySensitivityFactors = blockValues[5];
            // Each value string is given this unit suffix. It is reassigned before each later
            // section.
            unit = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            var row = qvTable.NewRow();
            row[0] = "U(cal)";
            row[1] = "Calibration";
            row[2] = uncertaintyParameters[0].ToString() + unit;
            row[3] = "Normal";
            row[4] = uncertaintyKFactors[0];
            row[5] = (uncertaintyParameters[0] / uncertaintyKFactors[0]).ToString() + unit;
            row[6] = uncertaintySensitivityFactors[0];
            row[7] = ((uncertaintyParameters[0] / uncertaintyKFactors[0]) * uncertaintySensitivityFactors[0]).ToString() + unit;
            qvTable.Rows.Add(row);
            // Each row adds the square of its contribution (contribution divided by coverage
            // factor, times sensitivity) to a running sum. For example, a contribution of 2 with a
            // factor of 2 and a sensitivity of 1 adds 1² = 1.
            sumqv = sumqv + Pow(((uncertaintyParameters[0] / uncertaintyKFactors[0]) * uncertaintySensitivityFactors[0]), 2);

            row = qvTable.NewRow();
            row[0] = "U(rep)";
            row[1] = "Repeatability";
            row[2] = uncertaintyParameters[1].ToString() + unit;
            row[3] = "Normal";
            row[4] = uncertaintyKFactors[1];
            row[5] = (uncertaintyParameters[1] / uncertaintyKFactors[1]).ToString() + unit;
            row[6] = uncertaintySensitivityFactors[1];
            row[7] = ((uncertaintyParameters[1] / uncertaintyKFactors[1]) * uncertaintySensitivityFactors[1]).ToString() + unit;
            qvTable.Rows.Add(row);
            sumqv = sumqv + Pow(((uncertaintyParameters[1] / uncertaintyKFactors[1]) * uncertaintySensitivityFactors[1]), 2);

            // The linearity row shows whichever of Lin or LinLfr BlockCalculations chose for the
            // current flow rate.
            row = qvTable.NewRow();
            row[0] = "U(lin)";
            row[1] = "Linearity";
            row[2] = uncertaintyParameters[2].ToString() + unit;
            row[3] = "Rectangular";
            row[4] = uncertaintyKFactors[2];
            row[5] = (uncertaintyParameters[2] / uncertaintyKFactors[2]).ToString() + unit;
            row[6] = uncertaintySensitivityFactors[2];
            row[7] = ((uncertaintyParameters[2] / uncertaintyKFactors[2]) * uncertaintySensitivityFactors[2]).ToString() + unit;
            qvTable.Rows.Add(row);
            sumqv = sumqv + Pow(((uncertaintyParameters[2] / uncertaintyKFactors[2]) * uncertaintySensitivityFactors[2]), 2);

            row = qvTable.NewRow();
            row[0] = "U(proc)";
            row[1] = "Process effects";
            row[2] = uncertaintyParameters[3].ToString() + unit;
            row[3] = "Rectangular";
            row[4] = uncertaintyKFactors[3];
            row[5] = (uncertaintyParameters[3] / uncertaintyKFactors[3]).ToString() + unit;
            row[6] = uncertaintySensitivityFactors[3];
            row[7] = ((uncertaintyParameters[3] / uncertaintyKFactors[3]) * uncertaintySensitivityFactors[3]).ToString() + unit;
            qvTable.Rows.Add(row);
            sumqv = sumqv + Pow(((uncertaintyParameters[3] / uncertaintyKFactors[3]) * uncertaintySensitivityFactors[3]), 2);

            row = qvTable.NewRow();
            row[0] = "U(drift)";
            row[1] = "Drift";
            row[2] = uncertaintyParameters[4].ToString() + unit;
            row[3] = "Rectangular";
            row[4] = uncertaintyKFactors[4];
            row[5] = (uncertaintyParameters[4] / uncertaintyKFactors[4]).ToString() + unit;
            row[6] = uncertaintySensitivityFactors[4];
            row[7] = ((uncertaintyParameters[4] / uncertaintyKFactors[4]) * uncertaintySensitivityFactors[4]).ToString() + unit;
            qvTable.Rows.Add(row);
            sumqv = sumqv + Pow(((uncertaintyParameters[4] / uncertaintyKFactors[4]) * uncertaintySensitivityFactors[4]), 2);

            row = qvTable.NewRow();
            row[0] = "U(inst)";
            row[1] = "Installation effects";
            row[2] = uncertaintyParameters[5].ToString() + unit;
            row[3] = "Rectangular";
            row[4] = uncertaintyKFactors[5];
            row[5] = (uncertaintyParameters[5] / uncertaintyKFactors[5]).ToString() + unit;
            row[6] = uncertaintySensitivityFactors[5];
            row[7] = ((uncertaintyParameters[5] / uncertaintyKFactors[5]) * uncertaintySensitivityFactors[5]).ToString() + unit;
            qvTable.Rows.Add(row);
            sumqv = sumqv + Pow(((uncertaintyParameters[5] / uncertaintyKFactors[5]) * uncertaintySensitivityFactors[5]), 2);

            row = qvTable.NewRow();
            row[0] = "U(pulse)";
            row[1] = "Pulse count";
            row[2] = uncertaintyParameters[6].ToString() + unit;
            row[3] = "Rectangular";
            row[4] = uncertaintyKFactors[6];
            row[5] = (uncertaintyParameters[6] / uncertaintyKFactors[6]).ToString() + unit;
            row[6] = uncertaintySensitivityFactors[6];
            row[7] = ((uncertaintyParameters[6] / uncertaintyKFactors[6]) * uncertaintySensitivityFactors[6]).ToString() + unit;
            qvTable.Rows.Add(row);
            sumqv = sumqv + Pow(((uncertaintyParameters[6] / uncertaintyKFactors[6]) * uncertaintySensitivityFactors[6]), 2);

            row = qvTable.NewRow();
            row[0] = "U(comp)";
            row[1] = "Computation";
            row[2] = uncertaintyParameters[7].ToString() + unit;
            row[3] = "Normal";
            row[4] = uncertaintyKFactors[7];
            row[5] = (uncertaintyParameters[7] / uncertaintyKFactors[7]).ToString() + unit;
            row[6] = uncertaintySensitivityFactors[7];
            row[7] = ((uncertaintyParameters[7] / uncertaintyKFactors[7]) * uncertaintySensitivityFactors[7]).ToString() + unit;
            qvTable.Rows.Add(row);
            sumqv = sumqv + Pow(((uncertaintyParameters[7] / uncertaintyKFactors[7]) * uncertaintySensitivityFactors[7]), 2);

            row = qvTable.NewRow();
            row[0] = "U(MRE)";
            row[1] = "Miscellaneous effects (% reading)";
            row[2] = uncertaintyParameters[8].ToString() + unit;
            row[3] = "Normal";
            row[4] = uncertaintyKFactors[8];
            row[5] = (uncertaintyParameters[8] / uncertaintyKFactors[8]).ToString() + unit;
            row[6] = uncertaintySensitivityFactors[8];
            row[7] = ((uncertaintyParameters[8] / uncertaintyKFactors[8]) * uncertaintySensitivityFactors[8]).ToString() + unit;
            qvTable.Rows.Add(row);
            sumqv = sumqv + Pow(((uncertaintyParameters[8] / uncertaintyKFactors[8]) * uncertaintySensitivityFactors[8]), 2);

            row = qvTable.NewRow();
            row[0] = "U(MFSE)";
            row[1] = "Miscellaneous full scale effects";
            row[2] = uncertaintyParameters[9].ToString() + unit;
            row[3] = "Normal";
            row[4] = uncertaintyKFactors[9];
            row[5] = (uncertaintyParameters[9] / uncertaintyKFactors[9]).ToString() + unit;
            row[6] = uncertaintySensitivityFactors[9];
            row[7] = ((uncertaintyParameters[9] / uncertaintyKFactors[9]) * uncertaintySensitivityFactors[9]).ToString() + unit;
            qvTable.Rows.Add(row);
            sumqv = sumqv + Pow(((uncertaintyParameters[9] / uncertaintyKFactors[9]) * uncertaintySensitivityFactors[9]), 2);

            // A blank row separates the contributions from the summary row.
            row = qvTable.NewRow();
            qvTable.Rows.Add(row);
            row = qvTable.NewRow();
            // The summary row holds the root of the summed squares. For example, contributions of
            // 3 and 4 give √(9 + 16) = 5.
            row[6] = "√Σ(ci·ui)²";
            row[7] = Sqrt(sumqv).ToString() + unit;
            qvTable.Rows.Add(row);

            // The volume table is always published and always first in the list. The other two are
            // appended only when active.
            uncertaintyTables.Add(new UncertaintyTable() { Name = "Volume flow rate", Table = qvTable });

            if (this.GetOutput("StdFlowRate").IsActive)
            {
                double sumStdFlowRate = 0;
                // Rows 6–8 hold the two-component arrays of the standard-volume combination.
                uncertaintyParameters = blockValues[6];
                uncertaintyKFactors = blockValues[7];
                uncertaintySensitivityFactors = blockValues[8];
                unit = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
                row = uQsTable.NewRow();
                row[0] = "Qv";
                row[1] = "Volume flow rate";
                row[2] = uncertaintyParameters[0].ToString() + unit;
                row[3] = "Normal";
                row[4] = uncertaintyKFactors[0];
                row[5] = (uncertaintyParameters[0] / uncertaintyKFactors[0]).ToString() + unit;
                row[6] = uncertaintySensitivityFactors[0];
                // The first contribution is the expanded volume uncertainty divided by kfactor,
                // times VCF, so a zero VCF gives a zero here.
                row[7] = (uncertaintyParameters[0] / uncertaintyKFactors[0]) * uncertaintySensitivityFactors[0];
                uQsTable.Rows.Add(row);
                sumStdFlowRate = sumStdFlowRate + Pow(((uncertaintyParameters[0] / uncertaintyKFactors[0]) * uncertaintySensitivityFactors[0]), 2);

                row = uQsTable.NewRow();
                row[0] = "VCF";
                row[1] = "Volume correction factor";
                // The VCF values in this row are written as plain numbers, without a unit suffix.
                row[2] = uncertaintyParameters[1];
                row[3] = "Normal";
                row[4] = uncertaintyKFactors[1];
                row[5] = uncertaintyParameters[1] / uncertaintyKFactors[1];
                row[6] = uncertaintySensitivityFactors[1];
                row[7] = (uncertaintyParameters[1] / uncertaintyKFactors[1]) * uncertaintySensitivityFactors[1];
                uQsTable.Rows.Add(row);
                sumStdFlowRate = sumStdFlowRate + Pow(((uncertaintyParameters[1] / uncertaintyKFactors[1]) * uncertaintySensitivityFactors[1]), 2);

                row = uQsTable.NewRow();
                uQsTable.Rows.Add(row);
                row = uQsTable.NewRow();
                row[6] = "√Σ(ci·ui)²";
                row[7] = Sqrt(sumStdFlowRate);
                uQsTable.Rows.Add(row);

                uncertaintyTables.Add(new UncertaintyTable() { Name = "Standard volume flow rate", Table = uQsTable });
            }

            // Built exactly like the standard-volume table, from rows 9–11 of the block result.
            if (this.GetOutput("MassFlowRate").IsActive)
            {
                double sumMassFlowRate = 0;
                uncertaintyParameters = blockValues[9];
                uncertaintyKFactors = blockValues[10];
                uncertaintySensitivityFactors = blockValues[11];
                unit = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
                row = uQmTable.NewRow();
                row[0] = "Qv";
                row[1] = "Volume flow rate";
                row[2] = uncertaintyParameters[0].ToString() + unit;
                row[3] = "Normal";
                row[4] = uncertaintyKFactors[0];
                row[5] = (uncertaintyParameters[0] / uncertaintyKFactors[0]).ToString() + unit;
                row[6] = uncertaintySensitivityFactors[0];
                row[7] = (uncertaintyParameters[0] / uncertaintyKFactors[0]) * uncertaintySensitivityFactors[0];
                uQmTable.Rows.Add(row);
                sumMassFlowRate = sumMassFlowRate + Pow(((uncertaintyParameters[0] / uncertaintyKFactors[0]) * uncertaintySensitivityFactors[0]), 2);

                // The density row switches the suffix to the density unit.
                unit = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
                row = uQmTable.NewRow();
                row[0] = "pm";
                row[1] = "Line density";
                row[2] = uncertaintyParameters[1].ToString() + unit;
                row[3] = "Normal";
                row[4] = uncertaintyKFactors[1];
                row[5] = (uncertaintyParameters[1] / uncertaintyKFactors[1]).ToString() + unit;
                row[6] = uncertaintySensitivityFactors[1];
                row[7] = (uncertaintyParameters[1] / uncertaintyKFactors[1]) * uncertaintySensitivityFactors[1];
                uQmTable.Rows.Add(row);
                sumMassFlowRate = sumMassFlowRate + Pow((uncertaintyParameters[1] / uncertaintyKFactors[1]) * uncertaintySensitivityFactors[1], 2);

                row = uQmTable.NewRow();
                uQmTable.Rows.Add(row);
                row = uQmTable.NewRow();
                row[6] = "√Σ(ci·ui)²";
                row[7] = Sqrt(sumMassFlowRate);
                uQmTable.Rows.Add(row);

                uncertaintyTables.Add(new UncertaintyTable() { Name = "Mass flow rate", Table = uQmTable });
            }

            // Replaces the published list entirely, so tables for outputs that have become
            // inactive disappear.
            this.InputTables = uncertaintyTables;
        }

        /// <summary>
        /// Reads values through the registered outputs, each of which re-runs BlockCalculations. It
        /// writes one summary row per active quantity, and the volume row is always included.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable qTable = CommonFunctions.CreateOutputTableAndColumns();
            string unit = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            var row = qTable.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            row[2] = string.Format("{0} {1}", (double)this.GetOutput("VolFlowRate").OutputUnit, unit);
            row[3] = string.Format("{0} {1}", (double)this.GetOutput("VolStdAbsUnc").OutputUnit, unit);
            row[4] = "Normal";
            // The coverage factor column shows the kfactor input that expanded every row's
            // uncertainty.
            row[5] = (double)this.kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", (double)this.GetOutput("VolExpAbsUnc").OutputUnit, unit);
            // The relative uncertainty is read in percent through the unit indexer and shown with
            // a percent suffix.
            row[7] = this.GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            qTable.Rows.Add(row);

            // Omitted when the output is inactive, which keeps this table in step with the input
            // tables.
            if (this.GetOutput("StdFlowRate").IsActive)
            {
                unit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
                row = qTable.NewRow();
                row[0] = "qs";
                row[1] = "Standard volume flow rate";
                row[2] = string.Format("{0} {1}", (double)this.GetOutput("StdFlowRate").OutputUnit, unit);
                row[3] = string.Format("{0} {1}", (double)this.GetOutput("StdStdAbsUnc").OutputUnit, unit);
                row[4] = "Normal";
                row[5] = (double)this.kfactor.InputUnit;
                row[6] = string.Format("{0} {1}", (double)this.GetOutput("StdExpAbsUnc").OutputUnit, unit);
                row[7] = this.GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                qTable.Rows.Add(row);
            }

            if (this.GetOutput("MassFlowRate").IsActive)
            {
                unit = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
                row = qTable.NewRow();
                row[0] = "qm";
                row[1] = "Mass flow rate";
                row[2] = string.Format("{0} {1}", (double)this.GetOutput("MassFlowRate").OutputUnit, unit);
                row[3] = string.Format("{0} {1}", (double)this.GetOutput("MassStdAbsUnc").OutputUnit, unit);
                row[4] = "Normal";
                row[5] = (double)this.kfactor.InputUnit;
                row[6] = string.Format("{0} {1}", (double)this.GetOutput("MassExpAbsUnc").OutputUnit, unit);
                row[7] = this.GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                qTable.Rows.Add(row);
            }

            // Replaces the previous output table as a whole.
            this.OutputTable = qTable;
        }


        /// <summary>
        /// Write-only. A new value affects the next BlockCalculations call, but the tables keep
        /// their old contents until they are rebuilt.
        /// </summary>
        public double VCFKfactor
        {
            set => vcfKfactor = value;
        }
        #endregion
    }
}
