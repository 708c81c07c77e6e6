/*
 * Computes the dilution-parameter net heating value using the same two-mode flow weighting as
 * C404. It adds perimeter assist air to the denominator and scales the result by a flare tip
 * diameter. That diameter is derived from the entered area as if the tip were circular. The mode
 * radio group and its change handler switch the supplemental-gas inputs exactly as in C404. The
 * output is evaluated lazily in fixed units.
 */
using Mitevik.Pelrevo.Calculation.Impl.Misc;
using Mitevik.UnitConverter;
using System;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl.Lorvanex
{
    [CalcDetail(DetailType.Title, "Net heating value of dilution parameter")]
    [CalcDetail(DetailType.CRef, "C405")]
    [CalcDetail(DetailType.FRef, "F405")]
    [CalcDetail(DetailType.KRef, "")]
    [CalcDetail(DetailType.Revision, 1)]
    [CalcDetail(DetailType.LastModified, "2023-06-22")]
    public class C405 : CalculationInDetails
    {
        private const string MODES = "Modes";
        private const string VOL_FLOW = "Cumulative volumetric flow";
        private const string VOL_FLOW_FLARE_VENT_GAS = "Cumulative volumetric flow of flare vent gas";
        private const string VOL_FLOW_FLARE_SUPPLEMENTAL_GAS = "Cumulative volumetric flow of flare supplemental gas";
        private const string VOL_FLOW_FLARE_SUPPLEMENTAL_GAS_PREV = "Cumulative volumetric flow of flare supplemental gas during the previous 15-min block period";
        private const string VOL_FLOW_TOTAL_STEAM = "Cumulative volumetric flow of total steam";
        private const string VOL_FLOW_PREMIX_ASSIST_AIR = "Cumulative volumetric flow of premix assist air";
        /// <summary>
        /// Perimeter assist air takes part only in the denominator sum, not in the heat numerator.
        /// </summary>
        private const string VOL_FLOW_PERIMETER_ASSIST_AIR = "Cumulative volumetric flow of perimeter assist air";
        private const string NET_HEATING_VALUE = "Net heating value";
        private const string NET_HEATING_VALUE_FLARE_VENT_GAS = "Net heating value of flare vent gas";
        private const string NET_HEATING_VALUE_FLARE_SUPPLEMENTAL_GAS = "Net heating value of flare supplemental gas";
        private const string NET_HEATING_VALUE_DILUTION_PARAM = "Net heating value of dilution parameter";
        /// <summary>
        /// One string serves as group, id and symbol of the area input, and the output lambda looks
        /// the input up by this value.
        /// </summary>
        private const string AREA = "Area";

        protected override void InitOptionGroups()
        {
            OptionGroup opt = AddOptionGroup(OptionGroupType.Radio, MODES, "Mode", true);
            var modes = Enum.GetValues(typeof(NetHeatingValueMode)).Cast<NetHeatingValueMode>().ToList();
            foreach (var m in modes)
            {
                bool isSelected = modes.IndexOf(m) == 0;
                opt.AddOption(m.ToString(), isSelected, true, m.GetDescription());
            }
            // Keeps QNG2, QNG1 and NHVNG active only while feed-forward is selected, re-evaluated
            // on every property change of the mode group.
            opt.PropertyChanged += (s, e) =>
            {
                Input supplFlowInput = GetInput(VOL_FLOW_FLARE_SUPPLEMENTAL_GAS);

                bool isActive = GetInput(VOL_FLOW_FLARE_SUPPLEMENTAL_GAS_PREV).IsActive = GetInput(NET_HEATING_VALUE_FLARE_SUPPLEMENTAL_GAS).IsActive = IsFeedForward;
                supplFlowInput.IsActive = isActive;
            };
        }

        protected override void InitConstants() { }

        protected override void InitIntermediates() { }

        protected override void InitInputs()
        {
            AddInput(VOL_FLOW, VOL_FLOW_FLARE_VENT_GAS, "Qvg", 0,
                isActive: true,
                type: new UTStandardVolume(),
                unit: StandardVolumeUnits.Kft3);
            AddInput(VOL_FLOW, VOL_FLOW_FLARE_SUPPLEMENTAL_GAS, "QNG2", 0,
                isActive: IsFeedForward,
                type: new UTStandardVolume(),
                unit: StandardVolumeUnits.Kft3);
            AddInput(VOL_FLOW, VOL_FLOW_FLARE_SUPPLEMENTAL_GAS_PREV, "QNG1", 0,
                isActive: IsFeedForward,
                type: new UTStandardVolume(),
                unit: StandardVolumeUnits.Kft3);
            AddInput(VOL_FLOW, VOL_FLOW_TOTAL_STEAM, "Qs", 0,
                isActive: true,
                type: new UTStandardVolume(),
                unit: StandardVolumeUnits.Kft3);
            AddInput(VOL_FLOW, VOL_FLOW_PREMIX_ASSIST_AIR, "Qapremix", 0,
                isActive: true,
                type: new UTStandardVolume(),
                unit: StandardVolumeUnits.Kft3);
            // Registered like the other flows in Kft3, and read back in Kft3 when the output is
            // computed.
            AddInput(VOL_FLOW, VOL_FLOW_PERIMETER_ASSIST_AIR, "Qaperimeter", 0,
                isActive: true,
                type: new UTStandardVolume(),
                unit: StandardVolumeUnits.Kft3);
            AddInput(NET_HEATING_VALUE, NET_HEATING_VALUE_FLARE_VENT_GAS, "NHVvg", 0,
                isActive: true,
                type: new UTEnergyPerStandardVolume(),
                unit: EnergyPerStandardVolumeUnits.Btuperft3);
            AddInput(NET_HEATING_VALUE, NET_HEATING_VALUE_FLARE_SUPPLEMENTAL_GAS, "NHVNG", 0,
                isActive: IsFeedForward,
                type: new UTEnergyPerStandardVolume(),
                unit: EnergyPerStandardVolumeUnits.Btuperft3);
            // The area is read in square feet and only used to derive a diameter.
            AddInput(AREA, AREA, AREA, 0,
                isActive: true,
                type: new UTArea(),
                unit: AreaUnits.sqFeet);
        }

        protected override void InitActivations() { }

        protected override void InitOutputs()
        {
            var energyPerArea = new UTEnergyPerArea();

            // Output result of calculation:
            AddOutput(
                "Default",
                NET_HEATING_VALUE_DILUTION_PARAM,
                "NHVdil",
                () =>
                {
                    double getValueInMSCF(string id) => GetInput(id).InputUnit[StandardVolumeUnits.Kft3];
                    double getValueInBTUPerSCF(string id) => GetInput(id).InputUnit[EnergyPerStandardVolumeUnits.Btuperft3];

                    // The sum includes perimeter air, so for the same flows the result here comes
                    // out lower per unit of diameter than the combustion-zone value in C404.
                    double sum = getValueInMSCF(VOL_FLOW_FLARE_VENT_GAS) +
                        getValueInMSCF(VOL_FLOW_TOTAL_STEAM) +
                        getValueInMSCF(VOL_FLOW_PREMIX_ASSIST_AIR) +
                        getValueInMSCF(VOL_FLOW_PERIMETER_ASSIST_AIR);
                    if (sum == 0)
                    {
                        return 0;
                    }

                    // The supplemental portion is counted only in feed-forward mode; otherwise it
                    // is 0 and all vent gas uses NHVvg.
                    double supplPortionOfFlareVentGas = IsFeedForward ? getValueInMSCF(VOL_FLOW_FLARE_SUPPLEMENTAL_GAS) - getValueInMSCF(VOL_FLOW_FLARE_SUPPLEMENTAL_GAS_PREV) : 0;
                    double area = GetInput(AREA).InputUnit[AreaUnits.sqFeet];
                    // Treats the area as a circle, giving d = 2·√(A/π); for example, A = π ft²
                    // gives d = 2 ft, and a zero area gives a zero diameter and so a zero result.
                    double flareTipInnerDiameter = 2 * Math.Sqrt(area / Math.PI);
                    // Example: Qvg 10, Qs 5, Qapremix 5, Qaperimeter 5 makes the sum 25; with
                    // portion 3, NHVvg 1000, NHVNG 900 and d = 2, the result is (7000 + 2700) × 2
                    // / 25 = 776.
                    double result =
                        ((getValueInMSCF(VOL_FLOW_FLARE_VENT_GAS) - supplPortionOfFlareVentGas) * getValueInBTUPerSCF(NET_HEATING_VALUE_FLARE_VENT_GAS) +
                            supplPortionOfFlareVentGas * getValueInBTUPerSCF(NET_HEATING_VALUE_FLARE_SUPPLEMENTAL_GAS)) * flareTipInnerDiameter / sum;

                    // Tagged as Btu/ft², matching the unit the output is declared with.
                    return energyPerArea.Convert(
                        result,
                        EnergyPerAreaUnits.Btuperft2);

                },
                isActive: true,

                type: energyPerArea,
                unit: EnergyPerAreaUnits.Btuperft2);
        }
        /// <summary>
        /// Same lookup as in C404: the selected option's Id is compared with the FeedForward name.
        /// </summary>
        private bool IsFeedForward => GetOptionGroup(MODES).Options.First(o => o.BoolValue).Id == NetHeatingValueMode.FeedForward.ToString();
    }
}
