using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;

namespace Mitevik.UncertaintyPlus.Library.Generic.Blocks
{
    /// <summary>
    /// Block where the calorific value and its relative uncertainty are both entered directly, so
    /// no input uncertainty table is built.
    /// </summary>
    internal class BL008_UserEntered : BL008
    {
        private const string RELATIVE_UNCERTAINTY = "RelUncertainty";

        private Input _calorificValueInput;
        private Input _relativeUncertaintyInput;

        protected override void InitOptionGroups()
        {
            var calorificValueOg = AddOptionGroup(OptionGroupType.Radio, CALORIFIC_VALUE, "Calorific value");
            calorificValueOg.AddOption("Vol", true, Reset:true, Label: "Volume based");
            calorificValueOg.AddOption("Mass", false,  Reset: true, Label: "Mass based");

            // Any change to the option group re-points the calorific value input at the unit type
            // and unit of the newly chosen mode.
            calorificValueOg.PropertyChanged += delegate (object o, System.ComponentModel.PropertyChangedEventArgs e)
            {
                var calorificValueInput = GetInput(CALORIFIC_VALUE);
                calorificValueInput.InputUnit = InputUnit;
                calorificValueInput.Units = Unit;
            };
        }

        protected override void InitActivations()
        { }

        protected override void InitInputs()
        {
            // Created with the unit type of the mode active at setup; later switches rely on the
            // handler above.
            _calorificValueInput = AddInput(INPUTS, CALORIFIC_VALUE, CalcTitle, 0, true, InputUnit, Unit);
            _relativeUncertaintyInput = AddInput(INPUTS, RELATIVE_UNCERTAINTY, "Relative Uncertainty", 0, true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitOutputs()
        {
            // Both volume and mass outputs are always registered; the output table reads only the
            // set matching the current mode.
            AddOutput("Outputs", "CVvol", "CV volume", CalculateCalorificValue, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddOutput("Outputs", "ExpAbsCVvol", "Absolute uncertainty in volumetric calorfic value", ExpandedAbsoluteCalorificValue, true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddOutput("Outputs", "ExpRelCVvol", "Relative uncertainty in volumetric calorfic value", ExpandedRelativeCalorificValue, true, new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "CVmass", "CV mass", CalculateCalorificValue, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            AddOutput("Outputs", "ExpAbsCVmass", "Absolute uncertainty in mass calorfic value", ExpandedAbsoluteCalorificValue, true, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            AddOutput("Outputs", "RelAbsCVmass", "Relative uncertainty in mass calorfic value", ExpandedRelativeCalorificValue, true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override double CalculateCalorificValue()
        { return _calorificValueInput.InputUnit; }

        /// <summary>
        /// Absolute uncertainty is value times relative factor, e.g. 40 MJ/m3 with 0.5 % (0.005)
        /// gives 0.2 MJ/m3.
        /// </summary>
        private double ExpandedAbsoluteCalorificValue()
        { return _calorificValueInput.InputUnit * _relativeUncertaintyInput.InputUnit; }

        /// <summary>
        /// The relative uncertainty is passed through as entered; no coverage multiplier is applied
        /// to it.
        /// </summary>
        private double ExpandedRelativeCalorificValue()
        { return _relativeUncertaintyInput.InputUnit; }

        /// <summary>
        /// Empty because there are no contributing inputs to tabulate.
        /// </summary>
        protected override IList<UncertaintyTable> UpdateInputTable()
        { return new UncertaintyTable[] { }; }

        protected override DataTable UpdateOutputTable()
        {
            var resultsTable = new DataTable();

            resultsTable.Clear();
            resultsTable.Columns.Add("Symbol");
            resultsTable.Columns.Add("Parameter");
            resultsTable.Columns.Add("Value");
            resultsTable.Columns.Add("Probability Distribution");
            resultsTable.Columns.Add("Multiplier");
            resultsTable.Columns.Add("Expanded Uncertainty");
            resultsTable.Columns.Add("Relative Uncertainty");

            // One unit label serves the value and absolute uncertainty, which holds because Unit
            // is always MJ/m3 or MJ/kg, the same units used for the absolute outputs.
            var unitText = Unit.GetDescription();
            object[] row = IsVolumeMode ?
                new object[] { "U(CVv)", "Volumetric calorific value", $"{GetOutput("CVvol").OutputUnit[Unit]} {unitText}", "Normal", Multiplier, $"{ GetOutput("ExpAbsCVvol").OutputUnit[EnergyPerStandardVolumeUnits.MJperm3]} {unitText}", $"{GetOutput("ExpRelCVvol").OutputUnit[FactorUnits.PerCent]} %" }
                : new object[] { "U(CVm)", "Mass calorific value", $"{GetOutput("CVmass").OutputUnit[Unit]} {unitText}", "Normal", Multiplier, $"{ GetOutput("ExpAbsCVmass").OutputUnit[EnergyPerMassUnits.MJperKg]} {unitText}", $"{GetOutput("RelAbsCVmass").OutputUnit[FactorUnits.PerCent]} %" };

            resultsTable.Rows.Add(row);

            return resultsTable;
        }

        /// <summary>
        /// Coverage multiplier is fixed at 1 and is only shown in the table, never applied in a
        /// calculation.
        /// </summary>
        private double Multiplier => 1;
        /// <summary>
        /// Mass mode is whenever the "Vol" option is not set.
        /// </summary>
        private bool IsVolumeMode => GetOptionGroup(CALORIFIC_VALUE).GetOption("Vol").BoolValue;
        private Enum Unit => IsVolumeMode ? (Enum)EnergyPerStandardVolumeUnits.MJperm3 : EnergyPerMassUnits.MJperKg;
        private UnitTypeBase InputUnit => IsVolumeMode ? (UnitTypeBase)new UTEnergyPerStandardVolume() : new UTEnergyPerMass();
    }
}
