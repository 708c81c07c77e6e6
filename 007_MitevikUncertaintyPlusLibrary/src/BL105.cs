/*
 * Two uncertainty calculation blocks, each pairing a calculation that returns jagged arrays of
 * numbers with builders that turn those numbers into display tables. BL105 extends BL104: it
 * multiplies the base block's mass flow rate by a mass calorific value to get an energy flow rate,
 * then combines the two input uncertainties into standard and expanded results. BL106 stands
 * alone: it forms a volume flow rate uncertainty from eight contributions, one of them a
 * repeatability figure from calibration runs. In both classes each registered output is a lambda
 * that reruns BlockCalculations and picks one element from its first row: index 0 is the expanded
 * absolute uncertainty, 1 the expanded relative uncertainty, 2 the standard absolute uncertainty
 * and 3 the value. The table builders are stored as delegates and also run once in each
 * constructor, so InputTables and OutputTable are filled from the default inputs as soon as an
 * instance exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Adds an energy flow rate stage on top of BL104, reading the mass flow input "qm" and the
    /// mass flow outputs ("MassExpAbsUnc" and others) that this class never adds itself.
    /// </summary>
    public class BL105 : BL104
    {
        public const string CalcTitle = "Coriolis Meter with Oil Prover";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "14/03/2018";

        public BL105()
            : base()
        {
            UncertaintyRef = "BL-105";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The en-GB culture makes DateTime.Parse read the constant as day/month/year; a
            // month-first culture would reject a day above 12 in the second position.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB"));
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Runs both builders once so the tables reflect the default inputs straight after
            // construction, in addition to storing them in the delegate properties above.
            UpdateInputTable();
            UpdateOutputTable();
        }

        protected override void InitOptionGroups()
        {
            base.InitOptionGroups();
        }

        protected override void InitInputs()
        {
            base.InitInputs();

            // These inputs default to 0.0, so the energy flow rate stays zero until "CVmass" is
            // given a value.
            AddInput("Inputs", "CVvol", "Calorific Value (Volumetric)", 0.0,  false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3).Description =
                "** Will come from CV block **";
            AddInput("Inputs", "CVmass", "Calorific Value (Mass)", 0.0,  false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg).Description =
                "** Will come from CV block **";
            AddInput("Inputs", "UVolCal", "Uncertainty in volumetric calorific value", 0.0,  false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3).Description =
                "** Will come from CV block **";
            AddInput("Inputs", "UMassCal", "Uncertainty in mass calorific value", 0.0,  false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg).Description =
                "** Will come from CV block **";
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            base.InitOutputs();

            // Each of the four outputs recomputes the whole block when it is evaluated; the index
            // after [0] selects which result it exposes, so the order of BlockCalculations' first
            // row must not change.
            _outputValuesWithUncertainties.Add(new Model.OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "EnergyFlowRate", "Energy", () => BlockCalculations()[0][3], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "EnergyStdAbsUnc", "Standard absolute u ncertainty", () => BlockCalculations()[0][2], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "EnergyExpAbsUnc", "Energy", () => BlockCalculations()[0][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "EnergyExpRelUnc", "Energy", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Returns two rows: row 0 holds the three combined uncertainties scaled by 1,000,000
        /// followed by the unscaled energy flow rate, and row 1 holds the two sensitivities.
        /// </summary>
        private double[][] BlockCalculations()
        {
            double[] _uncertainties, _sens, _divisors;
            double energyFlowRate = 0.0;
            double massFlowRate = (double)GetInput("qm").InputUnit;
            double calorificValueMass = (double)GetInput("CVmass").InputUnit;

            // Energy flow rate is E = qm · CV; for example qm = 10 and CV = 50 give E = 500, in
            // whatever units the two inputs are held in.
            energyFlowRate = massFlowRate * calorificValueMass;

            new UTEnergyPerTime().Convert(massFlowRate * calorificValueMass, EnergyPerTimeUnits.MJperhr, EnergyPerTimeUnits.MJpers);

            // The mass flow rate's expanded absolute uncertainty comes from the base block's
            // output, so this stage depends on the base calculation running first.
            double uncMassFlowRateAbs = (double)GetOutput("MassExpAbsUnc").OutputUnit;
            double t95_mass = GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg];
            _uncertainties = new double[] { uncMassFlowRateAbs, t95_mass };
            // Both contributions are divided by the same coverage factor k, which turns expanded
            // uncertainties back into standard ones before they are combined.
            _divisors = new double[] { (double)kfactor.InputUnit, (double)kfactor.InputUnit };
            // Sensitivities are the partial derivatives of E = qm · CV: ∂E/∂qm is CV and ∂E/∂CV is
            // qm, so with qm = 10 and CV = 50 the array is {50, 10}.
            _sens = new double[] { GetInput("CVmass").InputUnit[EnergyPerMassUnits.MJperKg], massFlowRate };

            double[] comb_unc = CommonFunctions.Fun_Comb_Unc(_uncertainties, _divisors, _sens, energyFlowRate, (double)kfactor.InputUnit);

            // Only the three uncertainty values are multiplied by 1,000,000; the energy flow rate
            // in slot 3 is returned as computed.
            return new double[][] { new double[] { comb_unc[0] * 1000000.0, comb_unc[1] * 1000000.0, comb_unc[2] * 1000000.0, energyFlowRate }, _sens };
        }

        public void UpdateInputTable()
        {
            // The base tables are built first because the new list at the end keeps the first two
            // of them.
            base.UpdateInputTable();

            double[][] _outputs = BlockCalculations();

            DataTable _inputTable = CommonFunctions.CreateInputTableAndColumns();
            System.Data.DataRow _tempDataRow;

            double _tmp = 0.0;
            double _uncMass;
            // Calorific value uncertainty is read explicitly in MJ/kg so the row's text unit
            // matches the number.
            double _uncCv = GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg];
            string _Ecv = string.Format(" {0}", EnumHelper.GetDescription(EnergyPerMassUnits.MJperKg));
            string _massDescription = "Mass flow rate";
            string _massSymbol = "U(Qm)";
            string _unit_mass = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
            // Mass flow uncertainty is read in kg/h here, whereas BlockCalculations uses the
            // output's own unit.
            _uncMass = GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr];
            string _unit_energy = string.Format(" {0}", EnumHelper.GetDescription(EnergyPerTimeUnits.MJperhr));

            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[0] = _massSymbol;
            _tempDataRow[1] = _massDescription;
            _tempDataRow[2] = _uncMass.ToString() + _unit_mass;
            _tempDataRow[3] = "Normal";
            // The divisor in both rows is a fixed 2, not the kfactor input; the standard
            // uncertainty column and the running sum use that 2.
            _tempDataRow[4] = 2;
            _tempDataRow[5] = (_uncMass / 2.0).ToString() + _unit_mass;
            // Sensitivity for the mass flow row is row 1, element 0 of the block result, i.e. the
            // calorific value.
            _tempDataRow[6] = _outputs[1][0];
            _tempDataRow[7] = (_outputs[1][0] * (_uncMass / 2.0)).ToString() + _unit_energy;
            _inputTable.Rows.Add(_tempDataRow);
            // Squares of each contribution ci·ui are summed so the total row can show their
            // root-sum-square.
            _tmp += Math.Pow(_outputs[1][0] * (_uncMass / 2.0), 2);

            // Converts the qm sensitivity from a per-second to a per-hour rate before the
            // calorific value row uses it; this alters only the local copy returned by
            // BlockCalculations.
            _outputs[1][1] = new UTMassPerTime().Convert(_outputs[1][1], MassPerTimeUnits.KgPers, MassPerTimeUnits.KgPerhr);

            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[0] = "U(Cv)";
            _tempDataRow[1] = "Calorific value";
            _tempDataRow[2] = _uncCv.ToString() + _Ecv;
            _tempDataRow[3] = "Normal";
            _tempDataRow[4] = 2;
            _tempDataRow[5] = (_uncCv / 2.0).ToString() + _Ecv;
            _tempDataRow[6] = _outputs[1][1];
            _tempDataRow[7] = (_outputs[1][1] * (_uncCv / 2.0)).ToString() + _unit_energy;
            _inputTable.Rows.Add(_tempDataRow);
            _tmp += Math.Pow(_outputs[1][1] * (_uncCv / 2.0), 2);

            // An empty row separates the contribution rows from the total.
            _tempDataRow = _inputTable.NewRow();
            _inputTable.Rows.Add(_tempDataRow);

            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[6] = "√Σ(ci·ui)²";
            // The total is √(Σ(ci·ui)²); for contributions 3 and 4 it shows 5.
            _tempDataRow[7] = Math.Sqrt(_tmp).ToString() + _unit_energy;
            _inputTable.Rows.Add(_tempDataRow);

            var _inputTab = new Mitevik.Pelrevo.Calculation.UncertaintyTable
            {
                Name = "Energy flow rate",
                Table = _inputTable
            };

            // Keeps the first two existing input tables and appends this one, so InputTables must
            // already hold at least two entries or the indexing throws.
            InputTables = new List<Mitevik.Pelrevo.Calculation.UncertaintyTable> { InputTables[0], InputTables[1], _inputTab };
        }

        private void UpdateOutputTable()
        {
            var _outputTable = CommonFunctions.CreateOutputTableAndColumns();
            System.Data.DataRow _tempDataRow;
            string _unit = string.Empty;

            _unit = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
            _tempDataRow = _outputTable.NewRow();
            _tempDataRow[0] = "qm";
            _tempDataRow[1] = "Mass flow rate";
            // Each output row has the columns symbol, description, value, standard uncertainty,
            // distribution, coverage factor, expanded uncertainty and relative percentage.
            _tempDataRow[2] = string.Format("{0} {1}", GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.KgPerhr], _unit);
            _tempDataRow[3] = string.Format("{0} {1}", GetOutput("MassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], _unit);
            _tempDataRow[4] = "Normal";
            _tempDataRow[5] = (double)kfactor.InputUnit;
            _tempDataRow[6] = string.Format("{0} {1}", GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], _unit);
            _tempDataRow[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            _outputTable.Rows.Add(_tempDataRow);

            _unit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);
            _tempDataRow = _outputTable.NewRow();
            _tempDataRow[0] = "qs";
            _tempDataRow[1] = "Standard volume flow rate";
            _tempDataRow[2] = string.Format("{0} {1}", GetOutput("StdFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr], _unit);
            _tempDataRow[3] = string.Format("{0} {1}", GetOutput("StdStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], _unit);
            _tempDataRow[4] = "Normal";
            _tempDataRow[5] = (double)kfactor.InputUnit;
            _tempDataRow[6] = string.Format("{0} {1}", GetOutput("StdExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], _unit);
            _tempDataRow[7] = GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            _outputTable.Rows.Add(_tempDataRow);

            // The energy row is shown in MJ/s through the unit indexer, although the outputs are
            // registered in MJ/hr.
            _unit = EnumHelper.GetDescription(EnergyPerTimeUnits.MJpers);
            _tempDataRow = _outputTable.NewRow();
            _tempDataRow[0] = "qe";
            _tempDataRow[1] = "Energy flow rate";
            _tempDataRow[2] = string.Format("{0} {1}", GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.MJpers], _unit);
            _tempDataRow[3] = string.Format("{0} {1}", GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers], _unit);
            _tempDataRow[4] = "Normal";
            _tempDataRow[5] = (double)kfactor.InputUnit;
            _tempDataRow[6] = string.Format("{0} {1}", GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers], _unit);
            _tempDataRow[7] = GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            _outputTable.Rows.Add(_tempDataRow);

            OutputTable = _outputTable;
        }
    }

    /// <summary>
    /// Computes the uncertainty of an observed volume flow rate from calibration, repeatability,
    /// density and several percentage effects, combined by root-sum-square.
    /// </summary>
    public class BL106 : UncertaintyCalculation
    {
        public const string CalcTitle = "Coriolis as a Proved Volume Meter";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "22/08/2018";

        /// <summary>
        /// Coverage factor input; protected so derived classes can read it when dividing or
        /// displaying expanded uncertainties.
        /// </summary>
        protected Mitevik.Pelrevo.Calculation.Input kfactor;
        /// <summary>
        /// Observed volume flow rate that scales every percentage contribution and feeds the
        /// density sensitivity.
        /// </summary>
        private Mitevik.Pelrevo.Calculation.Input volFlowRate;

        /// <summary>
        /// Both tables have 25 entries with 0 at index 0, so they are indexed by the number of
        /// calibration runs; they are passed as given to CommonFunctions.API_4_2.
        /// </summary>
        double[] t95table = new double[25] { 0, 12.706, 4.303, 3.182, 2.776, 2.571, 2.447, 2.365, 2.306, 2.262, 2.228, 2.201, 2.179, 2.16, 2.145, 2.131, 2.12, 2.11, 2.101, 2.093, 2.086, 2.08, 2.074, 2.069, 2.064 };
        double[] Dtable = new double[25] { 0, 1.128, 1.693, 2.059, 2.326, 2.534, 2.704, 2.847, 2.97, 3.078, 3.173, 3.258, 3.336, 3.407, 3.472, 3.532, 3.588, 3.64, 3.689, 3.735, 3.778, 3.819, 3.858, 3.895, 3.931 };

        public BL106()
            : base()
        {
            UncertaintyRef = "BL-106";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Passing false disables user overrides of the en-GB culture, so the day/month/year
            // parse does not depend on machine settings.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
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
            // Default k = 2; the same value appears in the output table's coverage factor column.
            this.kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);

            volFlowRate = AddInput("Inputs", "qv", "Observed volume flow rate", 265.0, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // Calibration runs is held as a double and rounded to an int in BlockCalculations.
            AddInput("Calibration Data for API MPMS 4.2 Repeatability Calculation", "Cal_runs", "Calibration runs", 05.0, true, new UTScalar(), ScalarUnits.Scalar).Description = "";
            AddInput("Calibration Data for API MPMS 4.2 Repeatability Calculation", "Ror", "Range of results", 0.05, true, new UTFactor(), FactorUnits.PerCent).Description = "";

            AddInput("Uncertainty Parameters", "TP_corr", "T/P corrections", 0.02, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Inst", "Installation effects", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Pul", "Pulse count", 0.01, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Uaccden", "Coriolis density accuracy", 2.0, true, new UTDensity(), DensityUnits.Kgperm3).Description = "";

            // Inputs marked as coming from other blocks default here; "LineDensity" starts at 0,
            // which matters for the density sensitivity.
            AddInput("Inputs", "Cal", "Calibration", 0.1, false, new UTFactor(), FactorUnits.PerCent).Description = "** Will come from B701 **";
            AddInput("Inputs", "LineDensity", "Line density", 0.0, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "U_LineDensity", "Uncertainty in line density", 0.0, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "VCF", "VCF", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "U_VCF", "Uncertainty in VCF", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Same output layout as BL105: each lambda reruns BlockCalculations and picks slot 3,
            // 2, 0 or 1 of row 0.
            _outputValuesWithUncertainties.Add(new Model.OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "VolFlowRate", "Volume", () => BlockCalculations()[0][3], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "VolExpAbsUnc", "Volume", () => BlockCalculations()[0][0], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "VolExpRelUnc", "Volume", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Returns six rows: results {expanded abs, expanded rel, standard abs, flow rate}, two
        /// empty arrays, then the uncertainties, divisors and sensitivities that UpdateInputTable
        /// reads from indices 3, 4 and 5.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even number,
            // so 4.5 becomes 4 and 5.5 becomes 6.
            int CalibrationRuns = Convert.ToInt32((double)GetInput("Cal_runs").InputUnit);

            double Sr;
            // Run counts outside 1 to 25 are not looked up; Sr becomes NaN, and so does the
            // repeatability term computed from it.
            if (CalibrationRuns <= 0 || CalibrationRuns > 25)
            {
                Sr = double.NaN;
            }
            else
            {
                Sr = CommonFunctions.API_4_2((double)GetInput("Ror").InputUnit, CalibrationRuns, t95table, Dtable);
            }

            // Each percentage parameter becomes an absolute flow uncertainty by multiplying it by
            // the observed flow rate, so all these terms share the flow rate's unit.
            double flowRateVolUncert = (double)volFlowRate.InputUnit * (double)GetInput("Cal").InputUnit;
            double repeatability = (double)volFlowRate.InputUnit * Sr;
            double t_p_corrs = (double)volFlowRate.InputUnit * (double)GetInput("TP_corr").InputUnit;
            double coriolis_drift = (double)volFlowRate.InputUnit * (double)GetInput("Drift").InputUnit;
            double inst = (double)volFlowRate.InputUnit * (double)GetInput("Inst").InputUnit;
            double pulseCount = (double)volFlowRate.InputUnit * (double)GetInput("Pul").InputUnit;
            double compute = (double)volFlowRate.InputUnit * (double)GetInput("Comp").InputUnit;
            // The density accuracy stays an absolute density value; the sensitivity below converts
            // it into flow rate terms.
            double dCor = (double)GetInput("Uaccden").InputUnit;

            //Uncertainty array
            double[] _uncertainties = new double[] { flowRateVolUncert, repeatability, dCor, t_p_corrs, coriolis_drift, inst, pulseCount, compute };

            //Divisor array
            double[] _divisors = new double[] { 2.0, 2.0, 2.0, 2.0, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), 2.0 };

            //Sensitivity array
            double[] _sens = new double[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 };
            // Sensitivity of flow rate to density is qv / ρ; with qv = 265 and ρ = 800 it is
            // 0.33125, and with the default ρ = 0 the double division gives infinity (or NaN if qv
            // is also 0) instead of throwing.
            _sens[2] = ((double)volFlowRate.InputUnit) / (double)GetInput("LineDensity").InputUnit;

            //Combined uncertainty
            double[] comb_unc = CommonFunctions.Fun_Comb_Unc(_uncertainties, _divisors, _sens, (double)volFlowRate.InputUnit, (double)kfactor.InputUnit);

            // The uncertainty, divisor and sensitivity arrays are returned as the same instances,
            // so UpdateInputTable's in-place conversions only affect that call's copy.
            return new double[][] { new double[] { comb_unc[0], comb_unc[1], comb_unc[2], (double)volFlowRate.InputUnit }, new double[0], new double[0],
                _uncertainties, _divisors, _sens };
        }

        protected void UpdateInputTable()
        {
            DataTable _inputTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable _input2Table = CommonFunctions.CreateInputTableAndColumns();
            DataTable _input3Table = CommonFunctions.CreateInputTableAndColumns();

            double[][] _outputs = BlockCalculations();
            double tmp = 0.0;

            // Rows 3, 4 and 5 of the block result line up index by index: element i of each array
            // describes the same contribution.
            double[] _uncertainty = _outputs[3], _divisor = _outputs[4], _sens = _outputs[5];
            DataRow _tempDataRow;

            for (int idx = 0; idx < _uncertainty.Length; idx++)
            {
                // Index 2 is the density accuracy, which is not a flow rate, so it is left
                // unconverted.
                if (idx != 2)
                {
                    // Rewrites each flow contribution from a per-second to a per-hour value in
                    // place, so later rows use the converted numbers.
                    _uncertainty[idx] = new UTVolumePerTime().Convert(_uncertainty[idx], VolumePerTimeUnits.m3pers, VolumePerTimeUnits.m3perhr);
                }
            }

            // Density sensitivity converted the same way, but only for display; the density row's
            // contribution uses the raw _sens[2] and multiplies by 3600 itself.
            double _sensDen = new UTVolumePerTime().Convert(_sens[2], VolumePerTimeUnits.m3pers, VolumePerTimeUnits.m3perhr);

            string _unit3600 = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3perhr);
            string _densityConvertUnitString = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);

            //calibration
            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[0] = "U(cal)";
            _tempDataRow[1] = "Calibration";
            _tempDataRow[2] =  _uncertainty[0].ToString() + _unit3600;
            _tempDataRow[3] = "Normal";
            _tempDataRow[4] = _divisor[0];
            _tempDataRow[5] = (_uncertainty[0] / _divisor[0]).ToString() + _unit3600;
            _tempDataRow[6] = _sens[0];
            // With divisor 2 and sensitivity 1, an uncertainty of 0.53 contributes 0.265.
            _tempDataRow[7] = ((_uncertainty[0] / _divisor[0]) * _sens[0]).ToString() + _unit3600;
            _inputTable.Rows.Add(_tempDataRow);
            tmp += Math.Pow((_uncertainty[0] / _divisor[0]) * _sens[0], 2);

            //repeatibility
            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[0] = "U(rep)";
            _tempDataRow[1] = "Repeatability";
            _tempDataRow[2] =  _uncertainty[1].ToString() + _unit3600;
            _tempDataRow[3] = "Normal";
            _tempDataRow[4] = _divisor[1];
            _tempDataRow[5] = (_uncertainty[1] / _divisor[1]).ToString() + _unit3600;
            _tempDataRow[6] = _sens[1];
            _tempDataRow[7] = ((_uncertainty[1] / _divisor[1]) * _sens[1]).ToString() + _unit3600;
            _inputTable.Rows.Add(_tempDataRow);
            tmp += Math.Pow((_uncertainty[1] / _divisor[1]) * _sens[1], 2);

            //density
            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[0] = "U(acc_den)";
            _tempDataRow[1] = "Coriolis density accuracy";
            _tempDataRow[2] =  _uncertainty[2].ToString() + _densityConvertUnitString;
            _tempDataRow[3] = "Normal";
            _tempDataRow[4] = _divisor[2];
            _tempDataRow[5] = (_uncertainty[2] / _divisor[2]).ToString() + _densityConvertUnitString;
            _tempDataRow[6] = _sensDen;
            // Multiplying by 3600 turns the per-second sensitivity into a per-hour contribution;
            // for u = 2, divisor 2 and _sens[2] = 0.33125 the contribution is 2·3600/2·0.33125 =
            // 1192.5.
            _tempDataRow[7] = (((_uncertainty[2] * 3600) / _divisor[2]) * _sens[2]).ToString() + _unit3600;
            _inputTable.Rows.Add(_tempDataRow);
            tmp += Math.Pow(((_uncertainty[2] * 3600) / _divisor[2]) * _sens[2], 2);

            //temp correction
            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[0] = "U(corr)";
            _tempDataRow[1] = "T/P corrections";
            _tempDataRow[2] =  _uncertainty[3].ToString() + _unit3600;
            _tempDataRow[3] = "Normal";
            _tempDataRow[4] = _divisor[3];
            _tempDataRow[5] = (_uncertainty[3] / _divisor[3]).ToString() + _unit3600;
            _tempDataRow[6] = _sens[3];
            _tempDataRow[7] = ((_uncertainty[3] / _divisor[3]) * _sens[3]).ToString() + _unit3600;
            _inputTable.Rows.Add(_tempDataRow);
            tmp += Math.Pow((_uncertainty[3] / _divisor[3]) * _sens[3], 2);

            //coriolis drift
            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[0] = "U(drift)";
            _tempDataRow[1] = "Drift";
            _tempDataRow[2] =  _uncertainty[4].ToString() + _unit3600;
            // Rectangular rows use a divisor of √3 ≈ 1.732, so an uncertainty of 0.265 becomes
            // about 0.153.
            _tempDataRow[3] = "Rectangular";
            _tempDataRow[4] = _divisor[4];
            _tempDataRow[5] = (_uncertainty[4] / _divisor[4]).ToString() + _unit3600;
            _tempDataRow[6] = _sens[4];
            _tempDataRow[7] = ((_uncertainty[4] / _divisor[4]) * _sens[4]).ToString() + _unit3600;
            _inputTable.Rows.Add(_tempDataRow);
            tmp += Math.Pow((_uncertainty[4] / _divisor[4]) * _sens[4], 2);

            //inst
            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[0] = "U(inst)";
            _tempDataRow[1] = "Installation effects";
            _tempDataRow[2] =  _uncertainty[5].ToString() + _unit3600;
            _tempDataRow[3] = "Rectangular";
            _tempDataRow[4] = _divisor[5];
            _tempDataRow[5] = (_uncertainty[5] / _divisor[5]).ToString() + _unit3600;
            _tempDataRow[6] = _sens[5];
            _tempDataRow[7] = ((_uncertainty[5] / _divisor[5]) * _sens[5]).ToString() + _unit3600;
            _inputTable.Rows.Add(_tempDataRow);
            tmp += Math.Pow((_uncertainty[5] / _divisor[5]) * _sens[5], 2);

            //pulse
            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[0] = "U(pulse)";
            _tempDataRow[1] = "Pulse count";
            _tempDataRow[2] =  _uncertainty[6].ToString() + _unit3600;
            _tempDataRow[3] = "Rectangular";
            _tempDataRow[4] = _divisor[6];
            _tempDataRow[5] = (_uncertainty[6] / _divisor[6]).ToString() + _unit3600;
            _tempDataRow[6] = _sens[6];
            _tempDataRow[7] = ((_uncertainty[6] / _divisor[6]) * _sens[6]).ToString() + _unit3600;
            _inputTable.Rows.Add(_tempDataRow);
            tmp += Math.Pow((_uncertainty[6] / _divisor[6]) * _sens[6], 2);

            //compute
            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[0] = "U(comp)";
            _tempDataRow[1] = "Computation";
            _tempDataRow[2] =  _uncertainty[7].ToString() + _unit3600;
            _tempDataRow[3] = "Normal";
            _tempDataRow[4] = _divisor[7];
            _tempDataRow[5] = (_uncertainty[7] / _divisor[7]).ToString() + _unit3600;
            _tempDataRow[6] = _sens[7];
            _tempDataRow[7] = ((_uncertainty[7] / _divisor[7]) * _sens[7]).ToString() + _unit3600;
            _inputTable.Rows.Add(_tempDataRow);
            tmp += Math.Pow((_uncertainty[7] / _divisor[7]) * _sens[7], 2);

            // A blank row followed by the total row, matching the layout used in BL105.
            _tempDataRow = _inputTable.NewRow();
            _inputTable.Rows.Add(_tempDataRow);
            _tempDataRow = _inputTable.NewRow();
            _tempDataRow[6] = "√Σ(ci·ui)²";
            // Root of the accumulated squares; a NaN repeatability or an infinite density
            // sensitivity carries straight into this total.
            _tempDataRow[7] = Math.Sqrt(tmp).ToString() + _unit3600;
            _inputTable.Rows.Add(_tempDataRow);

            var inputTab = new Mitevik.Pelrevo.Calculation.UncertaintyTable
            {
                Name = "Volume flow rate",
                Table = _inputTable
            };

            // Unlike BL105, this replaces InputTables with a list holding only this one table.
            InputTables = new List<Mitevik.Pelrevo.Calculation.UncertaintyTable>() { inputTab };

        }

        /// <summary>
        /// Builds the single summary row for the volume flow rate, reading each output in m³/h and
        /// the relative value in percent.
        /// </summary>
        protected void UpdateOutputTable()
        {
            var _outputTable = CommonFunctions.CreateOutputTableAndColumns();
            DataRow _tempDataRow;

            string _unit = string.Empty;

            //volume flow rate
            _unit = EnumHelper.GetDescription(VolumePerTimeUnits.m3perhr);
            _tempDataRow = _outputTable.NewRow();
            _tempDataRow[0] = "qv";
            _tempDataRow[1] = "Volume flow rate";
            _tempDataRow[2] = string.Format("{0} {1}", GetOutput("VolFlowRate").OutputUnit[VolumePerTimeUnits.m3perhr], _unit);
            _tempDataRow[3] = string.Format("{0} {1}", GetOutput("VolStdAbsUnc").OutputUnit[VolumePerTimeUnits.m3perhr], _unit);
            _tempDataRow[4] = "Normal";
            _tempDataRow[5] = (double)kfactor.InputUnit;
            _tempDataRow[6] = string.Format("{0} {1}", GetOutput("VolExpAbsUnc").OutputUnit[VolumePerTimeUnits.m3perhr], _unit);
            _tempDataRow[7] = GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            _outputTable.Rows.Add(_tempDataRow);

            OutputTable = _outputTable;
        }

        /// <summary>
        /// Sensitivities of qs = qm / ps: 1/ps for qm and qm/ps², the size of the ps derivative,
        /// for ps; for example qm = 100 and ps = 0.8 give {1.25, 156.25}, and ps = 0 gives infinite
        /// or NaN values.
        /// </summary>
        public static double[] Fun_sen_qs(double qm, double ps)
        {
            double d_qs_qm = 1.0 / ps;
            double d_qs_ps = qm / Math.Pow(ps, 2.0);

            return new double[] { d_qs_qm, d_qs_ps };

        }
    }
}
