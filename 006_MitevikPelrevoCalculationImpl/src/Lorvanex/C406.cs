/*
 * Converts an entered flow to a volumetric flow, using a molecular weight that is either typed in
 * or taken from a chosen gas. A radio group lists an "Undefined" entry followed by every FlareGas
 * value, and its change handler enables the molecular-weight input only for "Undefined". The
 * conversion factor is registered as a constant and read back inside the output lambda. IsUsingGas
 * decides at evaluation time which source of molecular weight applies.
 */
using Mitevik.Pelrevo.Calculation.Impl.Misc;
using Mitevik.UnitConverter;
using System;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl.Lorvanex
{
    /// <summary>
    /// Converts a mass flow to a volumetric flow by multiplying by the molar volume constant and
    /// dividing by the molecular weight. The molecular weight comes either from the user input or
    /// from the selected gas.
    /// </summary>
    [CalcDetail(DetailType.Title, "Mass flow measurement is corrected to volumetric flow rate at standard conditions")]
    [CalcDetail(DetailType.CRef, "C406")]
    [CalcDetail(DetailType.FRef, "F406")]
    [CalcDetail(DetailType.KRef, "")]
    [CalcDetail(DetailType.Revision, 1)]
    [CalcDetail(DetailType.LastModified, "2023-06-23")]
    public class C406 : CalculationInDetails
    {
        private const string GAS = "Gas";
        /// <summary>
        /// Id and label of the default option; choosing it means the molecular weight comes from
        /// the user input instead of GasHelper.
        /// </summary>
        private const string UNDEFINED_GAS = "Undefined";
        private const string CONVERSION_FACTOR = "Conversion factor";
        private const string MOLECULAR_WEIGHT = "Molecular weight of the gas";
        private const string MASS_FLOW_RATE = "Mass flow rate";
        private const string VOLUMETRIC_FLOW_RATE = "Volumetric flow rate";

        protected override void InitOptionGroups()
        {
            OptionGroup optGroup = AddOptionGroup(OptionGroupType.Radio, GAS, true);
            // Starts selected, which matches the molecular-weight input being registered as
            // active.
            optGroup.AddOption(UNDEFINED_GAS, true, true, UNDEFINED_GAS);
            foreach (var gas in (FlareGas[])Enum.GetValues(typeof(FlareGas)))
            {
                optGroup.AddOption(gas.ToString(), false, true, GasHelper.GetName(gas) + " (" + GasHelper.GetFormula(gas) + ")");
            }
            // Fires on any group property change and re-checks whether the selected option is
            // "Undefined".
            optGroup.PropertyChanged += (sender, e) =>
            {
                GetInput(MOLECULAR_WEIGHT).IsActive = GetOptionGroup(GAS).SelectedOption.Id == UNDEFINED_GAS;
            };
        }
        protected override void InitConstants()
        {
            // The value comes from the constant's own label, in ft³ per lb-mole; the output reads
            // it back through GetConstant.
            AddConstant(
                "Default", "Default", CONVERSION_FACTOR, "Conversion factor (ft³/lb-mole)",
                () => 385.3,
                isActive: true,
                type: new UTScalar(),
                displayUnits: ScalarUnits.Scalar);
        }

        protected override void InitIntermediates() { }

        protected override void InitInputs()
        {
            // Default 0 makes the output 0 until a positive weight is entered or a gas is chosen.
            AddInput("Default", MOLECULAR_WEIGHT, MOLECULAR_WEIGHT, 0,
                isActive: true,
                type: new UTMassPerMole(),
                unit: MassPerMoleUnits.KgPerKMole);
            AddInput("Default", MASS_FLOW_RATE, "Qmass", 0,
                isActive: true,
                type: new UTVolumePerTime(),
                unit: VolumePerTimeUnits.barrelperd);
        }

        protected override void InitActivations() { }

        protected override void InitOutputs()
        {
            var volPerTime = new UTVolumePerTime();
            AddOutput(
                "Default",
                VOLUMETRIC_FLOW_RATE,
                "Qvol",
                () =>
                {
                    double molWeight;
                    // IsUsingGas is false only while the "Undefined" option is checked.
                    if (!IsUsingGas)
                    {
                        molWeight = GetInput(MOLECULAR_WEIGHT).InputUnit[MassPerMoleUnits.KgPerKMole];
                    }
                    else
                    {
                        // The option Id holds the FlareGas name, set with gas.ToString() when the
                        // options were added.
                        string gasName = (GetOptionGroup(GAS).SelectedOption as Option).Id;
                        // Matches the Id against each enum value's description or its name; First
                        // throws if no value matches. The weight is taken in kg/kmol, the same
                        // unit used for the typed input.
                        molWeight = GasHelper.MolecularWeight(((FlareGas[])Enum.GetValues(typeof(FlareGas))).First(g => EnumHelper.GetDescription(g) == gasName || g.ToString() == gasName), MassPerMoleUnits.KgPerKMole);
                    }

                    // Both branches feed the same weight into the division below.
                    double carbonWeight = molWeight;
                    // Zero or negative weights return 0, which also avoids dividing by zero with
                    // the default input.
                    if (carbonWeight <= 0)
                    {
                        return 0;
                    }

                    // Example: a flow of 100 with weight 16 gives 100 × 385.3 / 16 = 2408.125.
                    double result =
                        GetInput(MASS_FLOW_RATE).InputUnit[VolumePerTimeUnits.barrelperd] * GetConstant(CONVERSION_FACTOR).OutputUnit[ScalarUnits.Scalar] / carbonWeight;

                    return volPerTime.Convert(result, VolumePerTimeUnits.barrelperd);
                },
                isActive: true,
                type: volPerTime,
                unit: VolumePerTimeUnits.barrelperd);
        }

        /// <summary>
        /// True whenever the "Undefined" option is not checked, so any listed gas selects the
        /// GasHelper branch.
        /// </summary>
        private bool IsUsingGas => !GetOptionGroup(GAS).GetOption(UNDEFINED_GAS).BoolValue;
    }
}
