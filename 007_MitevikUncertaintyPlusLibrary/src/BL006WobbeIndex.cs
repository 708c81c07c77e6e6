using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Wobbe index (superior, real gas) of a natural gas, and its uncertainty, from a measured
    /// composition by ISO 6976 (c111). Built as BL006RelativeDensity: component index 0..21 means
    /// the same component in the sensitivities, PD_Div, the uncertainty arrays and the table rows.
    /// </summary>
    public class BL006WobbeIndex : CompositionCalculation
    {
        public const string CalcTitle = "Wobbe Index";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "18/03/2022";

        private static readonly string[] Symbols = { "CH₄", "C₂H₆", "C₃H₈", "nC₄H₁₀", "iC₄H₁₀", "nC₅H₁₂", "iC₅H₁₂", "neoC₅H₁₂", "nC₆H₁₄", "nC₇H₁₆", "nC₈H₁₈",
                                                     "nC₉H₂₀", "nC₁₀H₂₂", "N₂", "CO₂", "H₂", "H₂O", "H₂S", "He", "Ar", "CO", "O₂" };
        private static readonly string[] C111Ids = { "CH4", "C2H6", "C3H8", "C4H10_n", "C4H10_iso", "C5H12_n", "C5H12_iso", "C5H12_neo", "C6H14_n", "C7H16_n", "C8H18_n",
                                                     "C9H20_n", "C10H22_n", "N2", "CO2", "H2", "H2O", "H2S", "He", "Ar", "CO", "O2" };

        private Option c11183Std;
        private Option c11189Std;
        private Option c11195Std;
        private Option c11116Std;

        private Input kfactor;
        private Input ueosInput;

        /// <summary>
        /// One divisor per component, indexed 0..21; any array assigned needs 22 entries.
        /// </summary>
        private double[] PD_Div = new double[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
        private C111 c111 = new C111();

        public double[] PDDivArray { set { PD_Div = value; } }

        public BL006WobbeIndex()
        {
            UncertaintyRef = "BL-006";
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();
        }

        protected override void InitOptionGroups()
        {
            var gStdOptn111 = AddOptionGroup(OptionGroupType.Radio, "C111Std", "Standard", true);
            c11183Std = gStdOptn111.AddOption("83", false, true, "1983");
            c11189Std = gStdOptn111.AddOption("89", false, true, "1989");
            c11195Std = gStdOptn111.AddOption("95", false, true, "1995");
            c11116Std = gStdOptn111.AddOption("16", true, true, "2016");

            // One reference-temperature group per edition, as each edition offers its own pairs.
            var gRef83 = AddOptionGroup(OptionGroupType.Radio, "RefTemp83", "Reference Temperature (Combustion/Metering)", false);
            gRef83.AddNamedOption("25_0", "25/0", true);
            gRef83.AddNamedOption("15_0", "15/0");
            gRef83.AddNamedOption("0_0", "0/0");
            gRef83.AddNamedOption("15_15", "15/15");

            var gRef89 = AddOptionGroup(OptionGroupType.Radio, "RefTemp89", "Reference Temperature (Combustion/Metering)", false);
            gRef89.AddNamedOption("25_0", "25/0", true);
            gRef89.AddNamedOption("15_0", "15/0");
            gRef89.AddNamedOption("0_0", "0/0");
            gRef89.AddNamedOption("15_15", "15/15");
            gRef89.AddNamedOption("25_20", "25/20");

            var gRef95 = AddOptionGroup(OptionGroupType.Radio, "RefTemp95", "Reference Temperature (Combustion/Metering)", false);
            gRef95.AddNamedOption("25_0", "25/0", true);
            gRef95.AddNamedOption("15_0", "15/0");
            gRef95.AddNamedOption("0_0", "0/0");
            gRef95.AddNamedOption("15_15", "15/15");
            gRef95.AddNamedOption("25_20", "25/20");
            gRef95.AddNamedOption("20_20", "20/20");
            gRef95.AddNamedOption("25_15", "25/15");

            var gRef16 = AddOptionGroup(OptionGroupType.Radio, "RefTemp16", "Reference Temperature (Combustion/Metering)", false);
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
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "BasePress", "Base pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            ueosInput = AddInput("Inputs", "UEOS", "Uncertainty in equation of state", 0.1, true, new UTFactor(), FactorUnits.PerCent);

            base.InitInputs();
        }

        protected override void InitOutputs()
        {
            // [0] expanded absolute, [1] expanded relative, [2] standard absolute (Fun_Comb_Unc).
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "WobbeIndex", "Wobbe index", CalculateWobbeIndex, true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsWobbeIndex", "Absolute uncertainty in Wobbe index (Standard)", () => BlockCalculations()[0][2], true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsWobbeIndex", "Absolute uncertainty in Wobbe index (Expanded)", () => BlockCalculations()[0][0], true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelWobbeIndex", "Relative uncertainty in Wobbe index (Expanded)", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        protected override void InitActivations()
        {
            c11183Std.Activates(GetOptionGroup("RefTemp83"));
            c11189Std.Activates(GetOptionGroup("RefTemp89"));
            c11195Std.Activates(GetOptionGroup("RefTemp95"));
            c11116Std.Activates(GetOptionGroup("RefTemp16"));
            c11116Std.Activates(GetInput("BasePress"));
        }

        private Input[] MolInputs()
        {
            return new[] { methaneMolInput, ethaneMolInput, propaneMolInput, nButaneMolInput, iButaneMolInput, nPentaneMolInput, iPentaneMolInput, neoPentaneMolInput,
                           nHexaneMolInput, nHeptaneMolInput, nOctaneMolInput, nNonaneMolInput, nDecaneMolInput, nitrogenMolInput, carbonDioxideMolInput, hydrogenMolInput,
                           waterMolInput, hydrogenSulphideMolInput, heliumMolInput, argonMolInput, carbonMonoxideMolInput, oxygenMolInput };
        }

        private Input[] CompositionInputs()
        {
            return new[] { methaneInput, ethaneInput, propaneInput, nButaneInput, iButaneInput, nPentaneInput, iPentaneInput, neoPentaneInput,
                           nHexaneInput, nHeptaneInput, nOctaneInput, nNonaneInput, nDecaneInput, nitrogenInput, carbonDioxideInput, hydrogenInput,
                           waterInput, hydrogenSulphideInput, heliumInput, argonInput, carbonMonoxideInput, oxygenInput };
        }

        /// <summary>
        /// The combined results (Fun_Comb_Unc), the 23 sensitivities (22 components, then EOS) and
        /// the absolute EOS uncertainty.
        /// </summary>
        private double[][] BlockCalculations()
        {
            double wobbeIndex = (double)GetOutput("WobbeIndex").OutputUnit;
            double ueos = (double)ueosInput.InputUnit;
            var molInputs = MolInputs();

            var uncertainties = new double[23];
            var sensitivities = new double[23];
            var divisors = new double[23];
            for (int i = 0; i < 22; i++)
            {
                uncertainties[i] = molInputs[i].InputUnit[FactorUnits.PerCent];
                sensitivities[i] = CalculateSensitivity(i, (double)molInputs[i].InputUnit);
                divisors[i] = PD_Div[i];
            }
            uncertainties[22] = ueos * wobbeIndex;
            sensitivities[22] = 1;
            divisors[22] = (double)kfactor.InputUnit;

            double[] values = CommonFunctions.Fun_Comb_Unc(uncertainties, divisors, sensitivities, wobbeIndex, (double)kfactor.InputUnit);
            return new double[][] { values, sensitivities, new double[] { ueos * wobbeIndex } };
        }

        private double CalculateWobbeIndex()
        {
            ConfigureC111();
            return (double)c111.GetOutput("RealWI").OutputUnit;
        }

        private void ConfigureC111()
        {
            c111.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            c111.GetOptionGroup("MWCalc").GetOption("Full").Value = true;

            string edition;
            if (c11183Std.BoolValue)
            {
                edition = "83";
            }
            else if (c11189Std.BoolValue)
            {
                edition = "89";
            }
            else if (c11195Std.BoolValue)
            {
                edition = "95";
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                c111.GetOptionGroup("IdealCVmassMethod").GetOption("Definitive").Value = true;
                c111.GetOptionGroup("IdealCVvolMethod").GetOption("Definitive").Value = true;
            }
            else
            {
                edition = "16";
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                c111.GetInput("BasePress").Value = (double)GetInput("BasePress").InputUnit;
            }
            c111.GetOptionGroup("Std").GetOption(edition).Value = true;

            // The chosen pair of this edition's group is the same option id in c111's one group.
            var refTemp = GetOptionGroup("RefTemp" + edition).Options.FirstOrDefault(x => x.BoolValue);
            if (refTemp != null)
            {
                c111.GetOptionGroup("RefTemp").GetOption(refTemp.Id).Value = true;
            }

            c111.AllInputsToSiUnit();
            var compositionInputs = CompositionInputs();
            for (int i = 0; i < 22; i++)
            {
                c111.GetInput(C111Ids[i]).Value = (double)compositionInputs[i].InputUnit;
            }
        }

        /// <summary>
        /// Central difference on c111: the component is moved by ± its standard uncertainty (in
        /// percentage points) with the other inputs fixed, so the result is per percentage point.
        /// Needs c111 configured by CalculateWobbeIndex; a zero uncertainty gives 0.
        /// </summary>
        private double CalculateSensitivity(int index, double uncertaintyValue)
        {
            if (uncertaintyValue <= 0)
            {
                return 0;
            }

            var input = c111.GetInput(C111Ids[index]);
            var originalValue = input.Value;
            input.Units = FactorUnits.PerCent;

            var uncValue = (uncertaintyValue * 100) / PD_Div[index];

            input.Value = (originalValue * 100) - uncValue;
            var downValue = (double)c111.GetOutput("RealWI").OutputUnit;

            input.Value = (originalValue * 100) + uncValue;
            var result = ((double)c111.GetOutput("RealWI").OutputUnit - downValue) / (2 * uncValue);

            input.Value = originalValue;
            input.Units = FactorUnits.Decimal;

            return result;
        }

        private void UpdateInputTable()
        {
            DataTable table = CommonFunctions.CreateInputTableAndColumns();

            var percentStr = " %";
            var blocks = BlockCalculations();
            var sensitivities = blocks[1];
            var unit = GetOutput("WobbeIndex").Units;
            var unitStr = " " + EnumHelper.GetDescription(unit);
            var molInputs = MolInputs();
            var compositionInputs = CompositionInputs();
            // Sensitivities are in J/Sm³ per percentage point; the table shows the output unit.
            var toUnit = new UTEnergyPerStandardVolume();

            var sumPd = 0.0;
            DataRow row;
            for (int i = 0; i < 22; i++)
            {
                var u = molInputs[i].InputUnit[FactorUnits.PerCent];
                toUnit[EnergyPerStandardVolumeUnits.Jperm3] = u / PD_Div[i] * sensitivities[i];
                var contribution = toUnit[unit];

                row = table.NewRow();
                row[0] = Symbols[i];
                row[1] = compositionInputs[i].Name;
                row[2] = u + percentStr;
                row[3] = "Normal";
                row[4] = PD_Div[i];
                row[5] = u / PD_Div[i] + percentStr;
                row[6] = sensitivities[i];
                row[7] = contribution + unitStr;
                table.Rows.Add(row);
                sumPd += Math.Pow(contribution, 2);
            }

            toUnit[EnergyPerStandardVolumeUnits.Jperm3] = blocks[2][0];
            double eos = toUnit[unit];
            double k = (double)kfactor.InputUnit;
            row = table.NewRow();
            row[0] = "EOS";
            row[1] = "Equation of state";
            row[2] = eos + unitStr;
            row[3] = "Normal";
            row[4] = k;
            row[5] = (eos / k) + unitStr;
            row[6] = 1;
            row[7] = (eos / k) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(eos / k, 2);

            row = table.NewRow();
            table.Rows.Add(row);

            row = table.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(sumPd) + unitStr;
            table.Rows.Add(row);

            InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = table } };
        }

        private void UpdateOutputTable()
        {
            var unit = GetOutput("WobbeIndex").Units;
            var unitStr = EnumHelper.GetDescription(unit);

            DataTable table = CommonFunctions.CreateOutputTableAndColumns();

            var row = table.NewRow();
            row[0] = "WI";
            row[1] = "Wobbe index";
            row[2] = string.Format("{0} {1}", GetOutput("WobbeIndex").OutputUnit[unit], unitStr);
            row[3] = string.Format("{0} {1}", GetOutput("StdAbsWobbeIndex").OutputUnit[unit], unitStr);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", GetOutput("ExpAbsWobbeIndex").OutputUnit[unit], unitStr);
            row[7] = (double)GetOutput("ExpRelWobbeIndex").OutputUnit[FactorUnits.PerCent] + " %";
            table.Rows.Add(row);

            OutputTable = table;
        }
    }
}
