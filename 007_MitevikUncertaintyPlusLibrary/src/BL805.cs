/*
 * Computes the uncertainty budget for a water electromagnetic flow meter: volume flow from meter
 * factor, velocity and pipe bore, then mass flow from volume flow times water density.
 * BlockCalculations is the single engine, and every output getter registered in InitOutputs and
 * both table builders call it afresh and pick pieces out of its array of arrays, so no result is
 * cached between reads. The volume budget combines nine contributions through
 * CommonFunctions.Fun_Comb_Unc, and its expanded result then feeds a second, two-term budget for
 * mass. UpdateInputTable lays out both budgets row by row and UpdateOutputTable summarises the
 * eight outputs; both look inputs and outputs up by name, so InitInputs and InitOutputs must have
 * run first.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class BL805 : UncertaintyCalculation
    {
        // Set new calculation revision and last modified date
        public const string CalcTitle = "Water Electromagnetic Flow Meter";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "03/12/2015";

        /// <summary>
        /// Kept as a field so the coverage factor can be read without a name lookup; it is the
        /// expansion factor for both budgets and the divisor for both mass-budget terms.
        /// </summary>
        Input kfactor;

        /// <summary>
        /// Building both tables at the end needs kfactor and every named input and output to exist
        /// already.
        /// </summary>
        public BL805()
        {
            UncertaintyRef = "BL-805";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsing with the en-GB culture fixes CalcLastModified to day-first order, whatever
            // the culture of the machine running it.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // Hands the two table builders to the base class as callbacks, then runs each once so
            // InputTables and OutputTable are filled as soon as the object exists.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            UpdateInputTable(); UpdateOutputTable();
        }

        /// <summary>
        /// This calculation uses no option groups, constants, intermediates or activations; every
        /// derived value comes straight from BlockCalculations.
        /// </summary>
        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // Default k = 2. Besides expanding both budgets, it is shown in column 5 of the output
            // table for both rows.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "Velocity", "Flow velocity", 30.0, true, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddInput("Inputs", "WaterDensity", "Water density", 1000.0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Inputs", "U_WaterDensity", "Uncertainty in water density", 1.0, true, new UTDensity(), DensityUnits.Kgperm3);


            // MF multiplies the computed flow directly, so the default 1.0 leaves it unchanged.
            AddInput("Meter Data", "MF", "Meter factor", 1.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Meter Data", "Din", "Internal pipe diameter", 100.0, true, new UTLength(), LengthUnits.mm);
            // BlockCalculations reads U_Din in millimetres whatever unit it was entered in, to
            // match the per-millimetre diameter sensitivity.
            AddInput("Meter Data", "U_Din", "Uncertainty in internal pipe diameter", 0.5, true, new UTLength(), LengthUnits.mm);

            // Each percentage below is later multiplied by the volume flow, turning it into an
            // absolute flow uncertainty.
            AddInput("Uncertainty parameters", "Lin", "Linearity", 1.0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty parameters", "Acc", "Accuracy", 1.0, true, new UTFactor(), FactorUnits.PerCent);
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


        // Declare the calculation and define how to obtain the values for the outputs
        protected override void InitOutputs()
        {
            // Each lambda reruns BlockCalculations and picks from row 0, the volume results: index
            // 3 is the flow, 2 the standard, 0 the expanded absolute and 1 the expanded relative
            // uncertainty.
            _outputValuesWithUncertainties.Add
                (
                    new OutputValuesWithUncertainties
                    {
                        Value = AddOutput
                        (
                            "Outputs", "VolFlowRate", "Volume", () => BlockCalculations()[0][3],
                            true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr
                        ),
                        AbsoluteUncertaintyStandard = AddOutput
                        (
                            "Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2],
                            true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr
                        ),
                        AbsoluteUncertaintyExpanded = AddOutput
                        (
                            "Outputs", "VolExpAbsUnc", "Volume", () => BlockCalculations()[0][0],
                            true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr
                        ),
                        RelativeUncertaintyExpanded = AddOutput
                        (
                            "Outputs", "VolExpRelUnc", "Volume", () => BlockCalculations()[0][1],
                            true, new UTFactor(), FactorUnits.PerCent
                        ),
                    }
                );

            // Same index positions as the volume group, but taken from row 1, the mass results.
            _outputValuesWithUncertainties.Add
                (
                    new OutputValuesWithUncertainties
                    {
                        Value = AddOutput
                        (
                            "Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[1][3],
                            true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr
                        ),
                        AbsoluteUncertaintyStandard = AddOutput
                        (
                            "Outputs", "MassStdAbsUnc",  "Standard absolute uncertainty", () => BlockCalculations()[1][2],
                            true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr
                        ),
                        AbsoluteUncertaintyExpanded = AddOutput
                        (
                            "Outputs", "MassExpAbsUnc", "Mass", () => BlockCalculations()[1][0],
                            true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr
                        ),
                        RelativeUncertaintyExpanded = AddOutput
                        (
                            "Outputs", "MassExpRelUnc", "Mass", () => BlockCalculations()[1][1],
                            true, new UTFactor(), FactorUnits.PerCent
                        ),
                    }
                );
        }

        protected override void InitActivations()
        {
        }

        private double[][] BlockCalculations()
        {
            // With the defaults (MF 1, v = 30 m/s, D = 0.1 m) the area is π·0.01/4 = 0.007854 m²,
            // giving 0.2356 m³/s.
            double qmeter = (double)GetInput("MF").InputUnit * (double)GetInput("Velocity").InputUnit * (Math.PI * Math.Pow((double)GetInput("Din").InputUnit, 2.0) / 4.0);
            // InputUnit gives SI values, so qmeter is already in m³/s, the unit of the volume budget.
            double qvol = qmeter;

            // Scaling by qvol keeps every relative term proportional to flow, so doubling the
            // velocity doubles each absolute contribution.
            double qvol_acc = qvol * (double)GetInput("Acc").InputUnit;
            double qvol_lin = qvol * (double)GetInput("Lin").InputUnit;
            double qvol_dri = qvol * (double)GetInput("Drift").InputUnit;
            double qvol_rep = qvol * (double)GetInput("Rep").InputUnit;
            double qvol_te = qvol * (double)GetInput("TE").InputUnit;
            double qvol_ise = qvol * (double)GetInput("Inst").InputUnit;
            double qvol_dlg = qvol * (double)GetInput("Dat").InputUnit;
            double qvol_adc = qvol * (double)GetInput("ADC").InputUnit;
            // This term stays in millimetres; vvol[0] converts it to m³/s.
            double u_Din_unit = GetInput("U_Din").InputUnit[LengthUnits.mm];

            double[] uncomb;
            double[] cvol;
            double[] vvol;
            double[] comb;
            double[] qvol_combunc;
            double[] qvol_expunc;

            // The order here must match cvol and vvol and the nine rows UpdateInputTable builds,
            // because everything is indexed by position 0 to 8.
            uncomb = new double[9] { u_Din_unit, qvol_lin, qvol_acc, qvol_rep, qvol_dri, qvol_te, qvol_ise, qvol_dlg, qvol_adc };
            // Divisors that turn each stated uncertainty into a standard one: √3 for rectangular
            // bounds, 2 for normal ones. For example 0.5 mm / √3 = 0.2887 mm.
            cvol = new double[9] { Math.Sqrt(3.0), 2.0, 2.0, 2.0, Math.Sqrt(3.0), 2.0, Math.Sqrt(3.0), Math.Sqrt(3.0), Math.Sqrt(3.0) };
            // Sensitivity 1 suits the terms already in m³/s; only index 0, the diameter, is
            // overwritten below.
            vvol = new double[9] { 1, 1, 1, 1, 1, 1, 1, 1, 1 };

            // Trace with D = 0.1 m: times 1e-6 gives 1e-7, and converted to mm that is 1e-4, which
            // is D in metres divided by 1000. This is what makes vvol[0] per millimetre.
            double din = GetInput("Din").InputUnit[LengthUnits.m];
            din *= Math.Pow(10.0, -6.0);
            din = new UTLength().Convert(din, LengthUnits.m, LengthUnits.mm);
            // The diameter sensitivity has the form (π/2)·v·D, the derivative of π·D²·v/4 with
            // respect to D, in m³/s per mm like the other flow terms.
            vvol[0] = (Math.PI / 2.0) * GetInput("Velocity").InputUnit[VelocityUnits.MetresPerSec] * (double)din;

            // comb[0] and comb[2] are read later as flow values in m³/s, and
            // comb[1] is passed through unchanged as the relative uncertainty. That fits comb[0]
            // being the expanded and comb[2] the standard uncertainty, which matches how
            // InitOutputs maps indices 0, 1 and 2.
            comb = CommonFunctions.Fun_Comb_Unc(uncomb, cvol, vvol, qvol, (double)kfactor.InputUnit);

            // This snapshot keeps the volume results before comb is overwritten by the mass
            // calculation two steps later. Index 3 is the flow value itself, in m³/s.
            qvol_combunc = new double[4] { comb[0], comb[1], comb[2], qmeter };

            double rhomass = qmeter * (double)GetInput("WaterDensity").InputUnit;
            double qmass = rhomass;
            // The expanded volume uncertainty comes first; dividing it by k through cmass turns it
            // back into a standard value. The density uncertainty is also divided by k, so it is
            // treated as expanded at the same coverage.
            double[] uncmass = new double[2] { comb[0], (double)GetInput("U_WaterDensity").InputUnit };
            double[] cmass = new double[2] { (double)kfactor.InputUnit, (double)kfactor.InputUnit };
            // Sensitivities of qm = qv·ρ: ∂qm/∂qv = ρ and ∂qm/∂ρ = qv. With the defaults they are
            // 1000 kg/m³ and 0.2356 m³/s.
            double[] vmass = new double[2] { (double)GetInput("WaterDensity").InputUnit, qvol };
            comb = CommonFunctions.Fun_Comb_Unc(uncmass, cmass, vmass, qmass, (double)kfactor.InputUnit);
            // comb now holds the mass results; index 3 is replaced by rhomass, e.g. 0.2356 × 1000
            // = 235.6 kg/s.
            qvol_expunc = comb;

            // The outputs take SI values (m³/s, kg/s); index 1 is a fraction and carries no unit,
            // and index 3 is the mass flow.
            qvol_expunc = new double[4] { qvol_expunc[0], qvol_expunc[1], qvol_expunc[2], rhomass };

            // Layout read by the outputs and UpdateInputTable: [0] volume results, [1] mass
            // results, [2]–[4] volume uncertainties, divisors and sensitivities, [5]–[7] the same
            // for mass.
            return new double[][] { qvol_combunc, qvol_expunc, uncomb, cvol, vvol, uncmass, cmass, vmass };
        }

        /// <summary>
        /// Builds two budget tables with identical columns: symbol, name, stated uncertainty,
        /// distribution, divisor, standard uncertainty, sensitivity and contribution.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable tab = CommonFunctions.CreateInputTableAndColumns();


            DataRow row;

            // A single call, so every row in both tables comes from the same set of input values.
            double[][] _calc = BlockCalculations();
            double[] outunc = _calc[2];
            double[] cof = _calc[3];
            double[] vof = _calc[4];

            // Running sum of squared contributions (ui/divisor·ci)², used for the root-sum-square
            // row; it is reset before the mass table.
            double _combvolbudget = 0;

            // The diameter row is labelled in mm, the unit BlockCalculations reads U_Din in. All
            // other volume rows are labelled in m³/s.
            string unitlabel = string.Format(" {0}", LengthUnits.mm.GetDescription());
            string unitlabel1 = string.Format(" {0}", VolumePerTimeUnits.m3pers.GetDescription());

            row = tab.NewRow();
            row[0] = "U(Din)";
            row[1] = "Internal pipe diameter";
            row[2] = outunc[0].ToString() + unitlabel;
            // The distribution label must agree with the divisor in cvol: "Rectangular" goes with
            // √3 and "Normal" with 2.
            row[3] = "Rectangular";
            row[4] = cof[0];
            row[5] = (outunc[0] / cof[0]).ToString() + unitlabel;
            row[6] = vof[0];
            row[7] = ((outunc[0] / cof[0]) * vof[0]).ToString() + unitlabel1;
            tab.Rows.Add(row);
            // Default example: 0.5 mm / √3 × 0.004712 m³/s per mm ≈ 0.00136 m³/s contributed.
            _combvolbudget += Math.Pow((outunc[0] / cof[0] * vof[0]), 2.0);

            row = tab.NewRow();
            row[0] = "U(lin)";
            row[1] = "Linearity";
            row[2] = outunc[1].ToString() + unitlabel1;
            row[3] = "Normal";
            row[4] = cof[1];
            row[5] = (outunc[1] / cof[1]).ToString() + unitlabel1;
            row[6] = vof[1];
            row[7] = ((outunc[1] / cof[1]) * vof[1]).ToString() + unitlabel1;
            tab.Rows.Add(row);
            _combvolbudget += Math.Pow((outunc[1] / cof[1] * vof[1]), 2.0);

            row = tab.NewRow();
            row[0] = "U(acc)";
            row[1] = "Accuracy";
            row[2] = outunc[2].ToString() + unitlabel1;
            row[3] = "Normal";
            row[4] = cof[2];
            row[5] = (outunc[2] / cof[2]).ToString() + unitlabel1;
            row[6] = vof[2];
            row[7] = (outunc[2] / cof[2] * vof[2]).ToString() + unitlabel1;
            tab.Rows.Add(row);
            _combvolbudget += Math.Pow((outunc[2] / cof[2] * vof[2]), 2.0);

            row = tab.NewRow();
            row[0] = "U(rep)";
            row[1] = "Repeatability";
            row[2] = outunc[3].ToString() + unitlabel1;
            row[3] = "Normal";
            row[4] = cof[3];
            row[5] = (outunc[3] / cof[3]).ToString() + unitlabel1;
            row[6] = vof[3];
            row[7] = (outunc[3] / cof[3] * vof[3]).ToString() + unitlabel1;
            tab.Rows.Add(row);
            _combvolbudget += Math.Pow((outunc[3] / cof[3] * vof[3]), 2.0);

            row = tab.NewRow();
            row[0] = "U(drift)";
            row[1] = "Drift";
            row[2] = outunc[4].ToString() + unitlabel1;
            row[3] = "Rectangular";
            row[4] = cof[4];
            row[5] = (outunc[4] / cof[4]).ToString() + unitlabel1;
            row[6] = vof[4];
            row[7] = (outunc[4] / cof[4] * vof[4]).ToString() + unitlabel1;
            tab.Rows.Add(row);
            _combvolbudget += Math.Pow((outunc[4] / cof[4] * vof[4]), 2.0);

            row = tab.NewRow();
            row[0] = "U(TE)";
            row[1] = "Temperature effect";
            row[2] = outunc[5].ToString() + unitlabel1;
            row[3] = "Normal";
            row[4] = cof[5];
            row[5] = (outunc[5] / cof[5]).ToString() + unitlabel1;
            row[6] = vof[5];
            row[7] = (outunc[5] / cof[5] * vof[5]).ToString() + unitlabel1;
            tab.Rows.Add(row);
            _combvolbudget += Math.Pow((outunc[5] / cof[5] * vof[5]), 2.0);

            row = tab.NewRow();
            row[0] = "U(Inst)";
            row[1] = "Installation effects";
            row[2] = outunc[6].ToString() + unitlabel1;
            row[3] = "Rectangular";
            row[4] = cof[6];
            row[5] = (outunc[6] / cof[6]).ToString() + unitlabel1;
            row[6] = vof[6];
            row[7] = (outunc[6] / cof[6] * vof[6]).ToString() + unitlabel1;
            tab.Rows.Add(row);
            _combvolbudget += Math.Pow((outunc[6] / cof[6] * vof[6]), 2.0);

            row = tab.NewRow();
            row[0] = "U(Dat)";
            row[1] = "Data logging";
            row[2] = outunc[7].ToString() + unitlabel1;
            row[3] = "Rectangular";
            row[4] = cof[7];
            row[5] = (outunc[7] / cof[7]).ToString() + unitlabel1;
            row[6] = vof[7];
            row[7] = (outunc[7] / cof[7] * vof[7]).ToString() + unitlabel1;
            tab.Rows.Add(row);
            _combvolbudget += Math.Pow((outunc[7] / cof[7] * vof[7]), 2.0);

            row = tab.NewRow();
            row[0] = "U(ADC)";
            row[1] = "ADC Resolution";
            row[2] = outunc[8].ToString() + unitlabel1;
            row[3] = "Rectangular";
            row[4] = cof[8];
            row[5] = (outunc[8] / cof[8]).ToString() + unitlabel1;
            row[6] = vof[8];
            row[7] = (outunc[8] / cof[8] * vof[8]).ToString() + unitlabel1;
            tab.Rows.Add(row);
            _combvolbudget += Math.Pow((outunc[8] / cof[8] * vof[8]), 2.0);

            // Blank row separating the contributions from the total.
            row = tab.NewRow();
            tab.Rows.Add(row);

            row = tab.NewRow();
            // The total is recomputed from the table's own contributions rather than read from the
            // Fun_Comb_Unc result.
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(_combvolbudget).ToString() + unitlabel1;
            tab.Rows.Add(row);

            // Reused as the accumulator for the mass table.
            _combvolbudget = 0;

            double[] combrunc = _calc[5];
            double[] acof = _calc[6];
            double[] avof = _calc[7];
            DataTable tab2 = CommonFunctions.CreateInputTableAndColumns();

            row = tab2.NewRow();
            row[0] = "Qv";
            row[1] = "Volume flow rate";
            row[2] = combrunc[0].ToString() + unitlabel1;
            row[3] = "Normal";
            row[4] = acof[0];
            row[5] = (combrunc[0] / acof[0]).ToString() + unitlabel1;
            row[6] = avof[0];
            // Reassigned between columns 6 and 7 on purpose: this row's stated and standard
            // uncertainties stay in m³/s, but its contribution, and every later contribution and
            // the total, are in kg/s.
            unitlabel1 = string.Format(" {0}", MassPerTimeUnits.KgPers.GetDescription());
            row[7] = (combrunc[0] / acof[0] * avof[0]).ToString() + unitlabel1;
            tab2.Rows.Add(row);
            _combvolbudget += Math.Pow((combrunc[0] / acof[0] * avof[0]), 2.0);

            // The density row shows its uncertainty in kg/m³; its contribution column still uses
            // unitlabel1, now kg/s.
            string unitlabel2 = string.Format(" {0}", DensityUnits.Kgperm3.GetDescription());
            row = tab2.NewRow();
            row[0] = "ρw";
            row[1] = "Line density";
            row[2] = combrunc[1].ToString() + unitlabel2;
            row[3] = "Normal";
            row[4] = acof[1];
            row[5] = (combrunc[1] / acof[1]).ToString() + unitlabel2;
            row[6] = avof[1];
            row[7] = (combrunc[1] / acof[1] * avof[1]).ToString() + unitlabel1;
            tab2.Rows.Add(row);
            _combvolbudget += Math.Pow((combrunc[1] / acof[1] * avof[1]), 2.0);

            row = tab2.NewRow();
            tab2.Rows.Add(row);

            row = tab2.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(_combvolbudget).ToString() + unitlabel1;
            tab2.Rows.Add(row);

            // Replaces the whole list on each call, so repeated refreshes never append duplicate
            // tables.
            InputTables = new List<UncertaintyTable>
            {
                new UncertaintyTable
                {
                    Name = "Volume flow rate",
                    Table = tab
                },
                new UncertaintyTable
                {
                    Name = "Mass flow rate",
                    Table = tab2
                },
            };
        }

        /// <summary>
        /// One row per flow. Columns: value, standard uncertainty, distribution, k, expanded
        /// absolute uncertainty and expanded relative uncertainty.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable tab = CommonFunctions.CreateOutputTableAndColumns();
            DataRow row;

            string unitlabel = VolumePerTimeUnits.m3pers.GetDescription();

            row = tab.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            // Outputs are read back through GetOutput and shown in m³/s, the unit used by the
            // budget rows.
            row[2] = string.Format("{0} {1}", GetOutput("VolFlowRate").OutputUnit[VolumePerTimeUnits.m3pers], unitlabel);
            row[3] = string.Format("{0} {1}", GetOutput("VolStdAbsUnc").OutputUnit[VolumePerTimeUnits.m3pers], unitlabel);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", GetOutput("VolExpAbsUnc").OutputUnit[VolumePerTimeUnits.m3pers], unitlabel);
            // The relative uncertainty is shown in percent, with the sign appended to the number
            // inside the format argument.
            row[7] = string.Format("{0}", GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %");
            tab.Rows.Add(row);

            unitlabel = MassPerTimeUnits.KgPers.GetDescription();
            row = tab.NewRow();
            row[0] = "qm";
            row[1] = "Mass flow rate";
            row[2] = string.Format("{0} {1}", GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.KgPers], unitlabel);
            row[3] = string.Format("{0} {1}", GetOutput("MassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPers], unitlabel);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPers], unitlabel);
            row[7] = string.Format("{0}", GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %");
            tab.Rows.Add(row);

            // Replaces the previous table, so each refresh shows only the current values.
            OutputTable = tab;
        }
    }
}
