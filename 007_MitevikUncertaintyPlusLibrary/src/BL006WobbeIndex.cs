/*
 * Computes the superior Wobbe index of a 22-component gas through an internal C111 calculation and
 * builds its uncertainty budget. Reading the WobbeIndex output copies base pressure, the
 * reference-temperature choice and the composition into that shared C111 object and reads its
 * RealWI result. Each sensitivity output c0..c21 perturbs one C111 component down and up, takes
 * the central difference and restores the component. BlockCalculations gathers component
 * uncertainties, sensitivities and divisors plus an equation-of-state term and passes them to
 * Fun_Comb_Unc, whose results feed the three uncertainty outputs. The constructor builds the
 * budget and results tables once, and the registered delegates rebuild them on later resets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Superior Wobbe index of a gas from its composition (ISO 6976, C111), with its uncertainty
    /// from the component uncertainties and the equation of state, built as BL006RelativeDensity
    /// is: a central-difference sensitivity per component, combined by Fun_Comb_Unc.
    /// </summary>
    public class BL006WobbeIndex : CompositionCalculation
    {
        public const string CalcTitle = "Wobbe Index";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "18/03/2022";

        /// <summary>
        /// Index-aligned with Symbols, PD_Div, MolInputs and CompositionInputs: position i names
        /// the C111 input that component i is written to and perturbed on.
        /// </summary>
        private static readonly string[] C111Ids = { "CH4", "C2H6", "C3H8", "C4H10_n", "C4H10_iso", "C5H12_n", "C5H12_iso", "C5H12_neo", "C6H14_n", "C7H16_n", "C8H18_n", "C9H20_n", "C10H22_n", "N2", "CO2", "H2", "H2O", "H2S", "He", "Ar", "CO", "O2" };
        private static readonly string[] Symbols = { "CH₄", "C₂H₆", "C₃H₈", "n-C₄H₁₀", "i-C₄H₁₀", "n-C₅H₁₂", "i-C₅H₁₂", "neo-C₅H₁₂", "C₆H₁₄", "C₇H₁₆", "C₈H₁₈", "C₉H₂₀", "C₁₀H₂₂", "N₂", "CO₂", "H₂", "H₂O", "H₂S", "He", "Ar", "CO", "O₂" };

        private Input kfactor;
        private Input ueosInput;

        /// <summary>
        /// One divisor per component, indexed 0..21 like the c0..c21 outputs (k = 2 by default).
        /// </summary>
        private double[] PD_Div = new double[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
        /// <summary>
        /// Shared by the Wobbe index, every sensitivity and the budget, since each reads RealWI
        /// from this one object; its inputs have to hold the configured composition whenever a
        /// sensitivity runs.
        /// </summary>
        private C111 c111 = new C111();

        /// <summary>
        /// Replaces the whole divisor array; it is read by index 0..21 in CalculateSensitivity,
        /// BlockCalculations and UpdateInputTable, so the new array needs those 22 entries.
        /// </summary>
        public double[] PDDivArray { set { PD_Div = value; } }

        public BL006WobbeIndex()
        {
            UncertaintyRef = "BL-006";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsed with the en-GB culture so the day-first constant is read as day then month
            // whatever the machine's culture.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // The base Reset invokes these delegates after every input or option change, which
            // keeps both tables current.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Called directly here as well, so the tables exist before any change has triggered a
            // Reset.
            UpdateInputTable();
            UpdateOutputTable();
        }

        protected override void InitOptionGroups()
        {
            // ConfigureC111 looks up the chosen option under the same id in C111's RefTemp group,
            // so each id here has to name an option there.
            var gRef16 = AddOptionGroup(OptionGroupType.Radio, "RefTemp16", "Reference Temperature (Combustion/Metering)", true);
            gRef16.AddNamedOption("25_0", "25/0", true);
            gRef16.AddNamedOption("15_0", "15/0");
            gRef16.AddNamedOption("0_0", "0/0");
            gRef16.AddNamedOption("15_15", "15/15");
            gRef16.AddNamedOption("25_20", "25/20");
            gRef16.AddNamedOption("20_20", "20/20");
            gRef16.AddNamedOption("25_15", "25/15");
            gRef16.AddNamedOption("60_60", "60/60");
        }

        protected override void InitInputs()
        {
            // The same k serves as the overall coverage factor passed to Fun_Comb_Unc and as the
            // divisor of the equation-of-state term.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "BasePress", "Base pressure", 1.01325, true, new UTPressureU(), PressureUUnits.bar);
            // Applied as a fraction of the Wobbe index in BlockCalculations.
            ueosInput = AddInput("Inputs", "UEOS", "Uncertainty in equation of state", 0.1, true, new UTFactor(), FactorUnits.PerCent);

            base.InitInputs();
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            Input[] molInputs = MolInputs();
            for (int i = 0; i < molInputs.Length; i++)
            {
                int index = i;
                // index is copied on each pass because a lambda capturing i would see its final
                // value, 22, for every output; the uncertainty is read when the output is
                // evaluated, not now.
                AddOutput("Coefficients", "c" + i, () => CalculateSensitivity(index, (double)molInputs[index].InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            }
            // The equation-of-state term enters with a sensitivity of 1.
            AddOutput("Coefficients", "c22", () => 1d, false, new UTScalar(), ScalarUnits.Scalar);

            // Each of the three uncertainty outputs calls BlockCalculations on its own, so every
            // read reruns all 22 sensitivities, each one a pair of C111 evaluations.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "WobbeIndex", "Wobbe index (superior)", CalculateWobbeIndex, true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsWobbeIndex", "Absolute uncertainty in Wobbe index (Standard)", () => BlockCalculations()[0][2], true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsWobbeIndex", "Absolute uncertainty in Wobbe index (Expanded)", () => BlockCalculations()[0][0], true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelWobbeIndex", "Relative uncertainty in Wobbe index (Expanded)", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        protected override void InitActivations()
        {
        }

        private Input[] MolInputs()
        {
            return new[] { methaneMolInput, ethaneMolInput, propaneMolInput, nButaneMolInput, iButaneMolInput, nPentaneMolInput, iPentaneMolInput, neoPentaneMolInput, nHexaneMolInput, nHeptaneMolInput, nOctaneMolInput, nNonaneMolInput, nDecaneMolInput, nitrogenMolInput, carbonDioxideMolInput, hydrogenMolInput, waterMolInput, hydrogenSulphideMolInput, heliumMolInput, argonMolInput, carbonMonoxideMolInput, oxygenMolInput };
        }

        private Input[] CompositionInputs()
        {
            return new[] { methaneInput, ethaneInput, propaneInput, nButaneInput, iButaneInput, nPentaneInput, iPentaneInput, neoPentaneInput, nHexaneInput, nHeptaneInput, nOctaneInput, nNonaneInput, nDecaneInput, nitrogenInput, carbonDioxideInput, hydrogenInput, waterInput, hydrogenSulphideInput, heliumInput, argonInput, carbonMonoxideInput, oxygenInput };
        }

        /// <summary>
        /// The combined results (expanded, relative expanded, standard), the 23 sensitivities, and
        /// the absolute EOS uncertainty, as in BL006RelativeDensity.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Evaluating the Wobbe index first configures C111, which the sensitivities rely on.
            double wobbeIndex = (double)GetOutput("WobbeIndex").OutputUnit;
            // Used as a fraction of the Wobbe index: if it reads as 0.001 and the index is 50
            // MJ/m³, the absolute EOS uncertainty is 0.05 MJ/m³.
            double ueos = (double)ueosInput.InputUnit;

            Input[] molInputs = MolInputs();
            var componentUncertainties = new double[23];
            var sensitivities = new double[23];
            var divisors = new double[23];
            for (int i = 0; i < 22; i++)
            {
                // Component uncertainties are taken in percent, matching the per-percentage-point
                // sensitivities, so each product is in Wobbe index units.
                componentUncertainties[i] = molInputs[i].InputUnit[FactorUnits.PerCent];
                sensitivities[i] = (double)GetOutput("c" + i).OutputUnit;
                divisors[i] = PD_Div[i];
            }
            // Slot 22 is the equation-of-state term: an absolute uncertainty divided by k, with
            // the fixed sensitivity 1 of output c22.
            componentUncertainties[22] = ueos * wobbeIndex;
            sensitivities[22] = (double)GetOutput("c22").OutputUnit;
            divisors[22] = (double)kfactor.InputUnit;

            // The outputs index this result as [0] expanded absolute, [1] relative expanded and
            // [2] standard absolute.
            double[] values = CommonFunctions.Fun_Comb_Unc(componentUncertainties, divisors, sensitivities, wobbeIndex, (double)kfactor.InputUnit);

            return new double[][]
            {
                values,
                sensitivities,
                new double[] { ueos * wobbeIndex }
            };
        }

        private double CalculateWobbeIndex()
        {
            // C111 is reconfigured on every read, so changes to composition, base pressure or
            // reference temperature reach RealWI.
            ConfigureC111();
            return GetWobbeIndexFromC111();
        }

        private double GetWobbeIndexFromC111()
        {
            return (double)c111.GetOutput("RealWI").OutputUnit;
        }

        private void ConfigureC111()
        {
            // Fixed C111 settings: no tail, full molecular-weight calculation, the "16" standard
            // option and the extended analysis with refinery trace gases.
            c111.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            c111.GetOptionGroup("MWCalc").GetOption("Full").Value = true;
            c111.GetOptionGroup("Std").GetOption("16").Value = true;
            c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
            c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
            c111.GetInput("BasePress").Value = (double)GetInput("BasePress").InputUnit;
            // Only the selected option's value is written to C111; the group's other options are
            // left as they are.
            foreach (var option in GetOptionGroup("RefTemp16").Options)
            {
                if (option.BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption(option.Id).Value = true;
                }
            }

            // Runs before the composition is written; CalculateSensitivity treats these values as
            // decimal fractions and scales them by 100 to perturb in percent.
            c111.AllInputsToSiUnit();
            Input[] composition = CompositionInputs();
            for (int i = 0; i < C111Ids.Length; i++)
            {
                c111.GetInput(C111Ids[i]).Value = (double)composition[i].InputUnit;
            }
        }

        /// <summary>
        /// Central difference of the Wobbe index on one component, per percentage point, as
        /// BL006RelativeDensity does for relative density.
        /// </summary>
        private double CalculateSensitivity(int index, double uncertaintyValue)
        {
            var result = 0.0;
            // A zero or negative uncertainty gives sensitivity 0 and leaves C111 untouched.
            if (uncertaintyValue > 0)
            {
                var input = c111.GetInput(C111Ids[index]);
                var originalValue = input.Value;
                input.Units = FactorUnits.PerCent;

                // Example: uncertainty 0.002 with divisor 2 gives uncValue 0.1; a fraction of 0.9
                // becomes 90 %, which is evaluated at 89.9 and 90.1, and the slope is their
                // difference over 0.2.
                var uncValue = (uncertaintyValue * 100) / PD_Div[index];
                var up = (originalValue * 100) + uncValue;
                var down = (originalValue * 100) - uncValue;

                input.Value = down;
                var downValue = GetWobbeIndexFromC111();
                input.Value = up;
                // The down result is kept and the up result is read last, so the C111 input stays
                // at the up value until the restore below.
                result = (GetWobbeIndexFromC111() - downValue) / (2 * uncValue);

                // Restores the value and decimal units so later reads of RealWI see the
                // unperturbed composition.
                input.Value = originalValue;
                input.Units = FactorUnits.Decimal;
            }
            return result;
        }

        private void UpdateInputTable()
        {
            DataTable table = CommonFunctions.CreateInputTableAndColumns();

            var percentStr = " %";
            // BlockCalculations reads the WobbeIndex output, which configures C111 before the
            // sensitivities are taken.
            var blocks = BlockCalculations();
            var sensitivities = blocks[1];
            var unitStr = " " + EnumHelper.GetDescription(GetOutput("WobbeIndex").Units);
            Input[] composition = CompositionInputs();
            Input[] molInputs = MolInputs();

            var sumPd = 0.0;
            DataRow row;
            for (int i = 0; i < 22; i++)
            {
                // Each row lists the uncertainty in percent, its divisor, the standard uncertainty
                // u/divisor, the sensitivity, and their product as the contribution in Wobbe index
                // units.
                double u = molInputs[i].InputUnit[FactorUnits.PerCent];
                row = table.NewRow();
                row[0] = Symbols[i];
                row[1] = composition[i].Name;
                row[2] = u + percentStr;
                row[3] = "Normal";
                row[4] = PD_Div[i];
                row[5] = u / PD_Div[i] + percentStr;
                row[6] = sensitivities[i];
                row[7] = (u / PD_Div[i] * sensitivities[i]) + unitStr;
                table.Rows.Add(row);
                // Squares are summed over the components and, below, the EOS term to give the
                // root-sum-square total.
                sumPd += Math.Pow(u / PD_Div[i] * sensitivities[i], 2);
            }

            double eos = blocks[2][0];
            row = table.NewRow();
            row[0] = "EOS";
            row[1] = "Equation of state";
            row[2] = eos;
            row[3] = "Normal";
            row[4] = (double)kfactor.InputUnit;
            // The EOS standard uncertainty is its absolute value over k, with sensitivity 1.
            row[5] = eos / (double)kfactor.InputUnit;
            row[6] = 1;
            row[7] = (eos / (double)kfactor.InputUnit) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(eos / (double)kfactor.InputUnit, 2);

            // A blank spacer row separates the budget from its total.
            row = table.NewRow();
            table.Rows.Add(row);

            row = table.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // Root-sum-square of the contributions: for example, contributions of 0.03 and 0.04
            // give 0.05.
            row[7] = Math.Sqrt(sumPd) + unitStr;
            table.Rows.Add(row);

            InputTables = new List<UncertaintyTable> { new UncertaintyTable { Name = CalcTitle, Table = table } };
        }

        private void UpdateOutputTable()
        {
            var unitStr = EnumHelper.GetDescription(GetOutput("WobbeIndex").Units);

            DataTable table = CommonFunctions.CreateOutputTableAndColumns();

            var row = table.NewRow();
            row[0] = "WI";
            row[1] = "Wobbe index (superior)";
            // The value and the standard and expanded absolute uncertainties are shown with the
            // unit description of the WobbeIndex output.
            row[2] = string.Format("{0} {1}", GetOutput("WobbeIndex").Value, unitStr);
            row[3] = string.Format("{0} {1}", GetOutput("StdAbsWobbeIndex").Value, unitStr);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", GetOutput("ExpAbsWobbeIndex").Value, unitStr);
            // The relative expanded uncertainty is converted to percent for display.
            row[7] = GetOutput("ExpRelWobbeIndex").OutputUnit[FactorUnits.PerCent] + " %";
            table.Rows.Add(row);

            OutputTable = table;
        }
    }
}
