/*
 * Computes the net heating value of flare vent gas from one of two sources, picked in a radio
 * option group. With Components, the user sets a count and gets one input group per component,
 * each holding a fraction and a net heating value; the output is the sum of fraction times value.
 * With System, two inputs hold a measured value and a hydrogen fraction, and the output adds the
 * hydrogen correction constant times that fraction. Changing the source switches which option
 * groups and constants are active and rebuilds the inputs through InitInputs, while changing the
 * count rebuilds only the component groups. Input ids follow fixed patterns that both regexes and
 * the output lambda depend on.
 */
using Mitevik.Pelrevo.Calculation.Impl.Misc;
using Mitevik.Pelrevo.ICalculation;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mitevik.UnitConverter;
using System.Linq;
using System.ComponentModel;

namespace Mitevik.Pelrevo.Calculation.Impl.Lorvanex
{
    [CalcDetail(DetailType.Title, "Net heating value of flare vent gas based on composition / system monitoring")]
    [CalcDetail(DetailType.CRef, "C408")]
    [CalcDetail(DetailType.FRef, "F408")]
    [CalcDetail(DetailType.KRef, "")]
    [CalcDetail(DetailType.Revision, 1)]
    [CalcDetail(DetailType.LastModified, "2023-07-07")]
    public class C408 : CalculationInDetails
    {
        /// <summary>
        /// Id of the radio group that picks the source. The PropertyChanged handler also uses it to
        /// keep this group active whichever source is chosen.
        /// </summary>
        const string SOURCE = @"Monitoring source";
        const string NUMBER_OF_COMPONENTS = @"Number of components";
        /// <summary>
        /// Serves as the constant's id, its name and the key GetConstant uses in the System branch
        /// of the output, so all three must stay equal.
        /// </summary>
        const string NET_CORRECTION = @"Net correction for the measured heating value of hydrogen";
        const string COMPONENT_CONCENTRATION = @"Concentration";
        const string COMPONENT_NET_HEATING_VALUE = @"Net heating value";
        const string NET_HEATING_VALUE = @"Net heating value of flare vent gas";

        /// <summary>
        /// Hydrogen correction in Btu per cubic foot (34.95 MJ per cubic metre), multiplied by the
        /// hydrogen fraction. Example: 20 measured with xH2 0.1 gives 20 + 34.95 × 0.1 = 23.495.
        /// </summary>
        const double NET_CORRECTION_VALUE = 938;

        /// <summary>
        /// Matches ids of the form "Components &lt;digits&gt; " and captures the index in group 1.
        /// It is not anchored and needs the trailing space that IdOfGroup appends.
        /// </summary>
        readonly Regex componentsInputGroupRegex = new Regex($@"{NetHeatingValueSourceType.Components} (\d+) ", RegexOptions.Compiled);
        /// <summary>
        /// Matches the two ids IdOf builds, "System Concentration" and "System Net heating value",
        /// so InitSystemInputs can find them for removal.
        /// </summary>
        readonly Regex systemInputRegex = new Regex($@"{NetHeatingValueSourceType.System} ({COMPONENT_CONCENTRATION}|{COMPONENT_NET_HEATING_VALUE})", RegexOptions.Compiled);

        /// <summary>
        /// Builds the source radio group with one option per enum value, then the integer group
        /// that holds the component count.
        /// </summary>
        protected override void InitOptionGroups()
        {
            var source = AddOptionGroup(OptionGroupType.Radio, SOURCE, "By", true);

            // Enum.GetValues returns members in value order, so Components (0) comes first and
            // becomes the default option.
            List<NetHeatingValueSourceType> sources = ((NetHeatingValueSourceType[])Enum.GetValues(typeof(NetHeatingValueSourceType))).ToList();
            for (int i = 0; i < sources.Count; i++)
            {
                NetHeatingValueSourceType item = sources[i];
                bool isDefault = i == 0;
                // The option id is the enum name. GetOption, StartsWith in the handler and the
                // constant group id all match against this string.
                source.AddOption(item.ToString(), isDefault, true, item.GetDescription());
            }

            // Runs when the source changes. The active source is the first option whose BoolValue
            // is true, and everything below depends on its id.
            source.PropertyChanged += (s, e) =>
            {
                var activeSource = GetOptionGroup(SOURCE).Options.FirstOrDefault(g => g.BoolValue);

                foreach (var optionGroup in AllOptionGroups.Select(g => g as OptionGroup))
                {
                    // The source group and group ids that start with the active source's name
                    // stay active, which covers the matching "Components" group.
                    var wasActive = optionGroup.Id == SOURCE || optionGroup.Id.StartsWith(activeSource.Id);
                    optionGroup.IsActive = wasActive;
                }

                // A constant group stays visible only when its id equals the active source id. The
                // hydrogen correction is added under "System", so it shows only in System mode.
                foreach (var outputGroup in ConstantGroups)
                {
                    var wasActive = outputGroup.Id == activeSource.Id;

                    foreach (var output in outputGroup.Outputs.Select(o => o as Output))
                        output.IsActive = wasActive;
                }

                // Rebuilds both input sets for the new source: the source that was switched off
                // has its inputs removed, and the selected one has missing inputs added.
                InitInputs();
            };


            // The group id "Components" starts with the Components option id, so the handler
            // activates this group only in Components mode. NumberOfComponents reads its first
            // option.
            var components = AddOptionGroup(
                                OptionGroupType.Integer,
                                $@"{NetHeatingValueSourceType.Components}",
                                $@"{NetHeatingValueSourceType.Components}",
                                IsComponents);
            // The count starts at 0, so no component inputs exist until the user enters one.
            components.AddOption(NUMBER_OF_COMPONENTS, 0, IsComponents);
            // Any change to the count re-syncs the component input groups.
            components.PropertyChanged += (s, e) =>
            {
                InitComponentsInputs();
            };
        }

        /// <summary>
        /// Keeps component groups in step with the count. Example: going from 3 to 2 removes
        /// "Components 3 ", and going from 2 to 4 adds groups 3 and 4. Groups that remain keep
        /// their entered values.
        /// </summary>
        private void InitComponentsInputs()
        {
            if (!IsComponents)
            {
                foreach (var group in InputGroups
                    .Where(x => componentsInputGroupRegex.IsMatch(x.Id)))
                {
                    RemoveInputGroup(group.Id);
                }

                return;
            }

            // A group is removed if its index can't be parsed as int or exceeds the count. Indexes
            // start at 1, so a count of 0 removes every group.
            foreach (var group in InputGroups
                .Where(x => componentsInputGroupRegex.IsMatch(x.Id)
                            && (!int.TryParse(componentsInputGroupRegex.Match(x.Id).Groups[1].Value, out int index)
                                || index > NumberOfComponents)))
            {
                RemoveInputGroup(group.Id);
            }

            // Only missing groups are added, so values already typed for kept components survive a
            // change of count.
            for (int i = 1; i <= NumberOfComponents; i++)
            {
                string inputGroupId = IdOfGroup(i);
                if (!InputGroups.Any(x => x.Id == inputGroupId))
                {
                    // Each group gets a scalar fraction and a net heating value in MJ per normal
                    // cubic metre. Their ids are the group id plus the input name, which the
                    // output lambda looks up exactly.
                    AddInput(
                        inputGroupId,
                        string.Format("Component {0}", i),
                        IdOfInput(i, COMPONENT_CONCENTRATION),
                        $@"x",
                        0,
                        IsComponents,
                        new UTScalar(),
                        ScalarUnits.Scalar);

                    AddInput(
                        inputGroupId,
                        string.Format("Component {0}", i),
                        IdOfInput(i, COMPONENT_NET_HEATING_VALUE),
                        $@"NHV",
                        0,
                        IsComponents,
                        new UTEnergyPerNormalVolume(),
                        EnergyPerNormalVolumeUnits.MJperm3);
                }
            }
        }

        /// <summary>
        /// The trailing space is what the regex's "(\d+) " requires, and it separates the index
        /// from the input name in ids such as "Components 2 Concentration".
        /// </summary>
        private string IdOfGroup(int compositionIndex) => $"{NetHeatingValueSourceType.Components} {compositionIndex} ";

        private string IdOfInput(int compositionIndex, string inputId) => $"{IdOfGroup(compositionIndex)}{inputId}";

        /// <summary>
        /// When System is off, removes both system inputs and then the "System" group. When it is
        /// on, each input is added only if absent, so running again keeps entered values.
        /// </summary>
        private void InitSystemInputs()
        {
            if (!IsSystem)
            {
                // ToList gathers the matches first, so removing inputs doesn't change the sequence
                // being walked.
                foreach (var input in AllInputs
                    .Where(x => systemInputRegex.IsMatch(x.Id)).ToList())
                {
                    RemoveInput("System", input.Id);
                }

                RemoveInputGroup("System");

                return;
            }

            // In System mode the concentration input is the hydrogen fraction, shown as xH2.
            string concentrationId = IdOf(COMPONENT_CONCENTRATION);
            if (!AllInputs.Any(i => i.Id == concentrationId))
            {
                AddInput(
                        @"System",
                        concentrationId,
                        $@"xH2",
                        0,
                        IsSystem,
                        new UTScalar(),
                        ScalarUnits.Scalar);
            }

            string netHeatingValueId = IdOf(COMPONENT_NET_HEATING_VALUE);
            if (!AllInputs.Any(i => i.Id == netHeatingValueId))
            {
                AddInput(
                        @"System",
                        netHeatingValueId,
                        $@"NHVmeasured",
                        0,
                        IsSystem,
                        new UTEnergyPerNormalVolume(),
                        EnergyPerNormalVolumeUnits.MJperm3);
            }
        }

        private string IdOf(string systemId) => $"{NetHeatingValueSourceType.System} {systemId}";

        /// <summary>
        /// Adds the hydrogen correction under group "System", the id the source handler compares
        /// against. The value comes from a lambda that converts the Btu-per-cubic-foot figure and
        /// is displayed in MJ per cubic metre.
        /// </summary>
        protected override void InitConstants()
        {
            var energyPerVol = new UTEnergyPerVolume();
            AddConstant(
                    NetHeatingValueSourceType.System.ToString(),
                    @"Default",
                    NET_CORRECTION,
                    NET_CORRECTION,
                    () => energyPerVol.Convert(NET_CORRECTION_VALUE, EnergyPerVolumeUnits.Btuperft3),
                    IsSystem,
                    energyPerVol,
                    EnergyPerVolumeUnits.MJperm3);
        }

        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Nothing is needed here because activation is switched in the source option handler
        /// instead.
        /// </summary>
        protected override void InitActivations()
        {
        }

        private Option ComponentsOption => GetOptionGroup(SOURCE).GetOption(NetHeatingValueSourceType.Components.ToString());

        private bool IsComponents => ComponentsOption.BoolValue;

        /// <summary>
        /// Is 0 when Components isn't selected or the value isn't an integer string; for example
        /// "3" gives 3. A negative count adds no groups and removes all of them.
        /// </summary>
        private int NumberOfComponents => IsComponents && int.TryParse(GetOptionGroup(NetHeatingValueSourceType.Components.ToString()).Options[0].Value.ToString(), out var i) 
                            ? i 
                            : 0;

        private Option SystemOption => GetOptionGroup(SOURCE).GetOption(NetHeatingValueSourceType.System.ToString());

        private bool IsSystem => SystemOption.BoolValue;

        /// <summary>
        /// Each step removes its own inputs when its source isn't selected, so after one call only
        /// the active source's inputs remain.
        /// </summary>
        protected override void InitInputs()
        {
            InitComponentsInputs();
            InitSystemInputs();
        }

        protected override void InitOutputs()
        {
            var energyPerVol = new UTEnergyPerVolume();
            this.AddOutput(NET_HEATING_VALUE,
                           NET_HEATING_VALUE,
                           $@"NHVvg",
                           () => {
                               double result = 0;

                               // Sums fraction × value over every matching group. Example: 0.6 ×
                               // 35 + 0.4 × 20 = 21 + 8 = 29 MJ per cubic metre. With zero
                               // components the sum is 0.
                               if (IsComponents)
                               {
                                   result = this.InputGroups
                                                   .Where(ig => componentsInputGroupRegex.IsMatch(ig.Id))
                                                   .Sum(ig =>
                                                   {
                                                       // First needs both inputs present in each matched
                                                       // group, which holds because InitComponentsInputs
                                                       // always adds them as a pair.
                                                       var concentration = ig.Inputs.First(i => i.Id == ig.Id + COMPONENT_CONCENTRATION) as Input;
                                                       var netHeatingValue = ig.Inputs.First(i => i.Id == ig.Id + COMPONENT_NET_HEATING_VALUE) as Input;

                                                       return concentration.InputUnit[ScalarUnits.Scalar]
                                                                * netHeatingValue.InputUnit[EnergyPerNormalVolumeUnits.MJperm3];
                                                   });
                               }
                               else if (IsSystem)
                               {
                                   // Adds the correction constant, read in MJ per cubic metre,
                                   // times the hydrogen fraction to the measured value. Example:
                                   // 30 + 34.95 × 0.5 = 47.475.
                                   double netHeatingValue = GetInput(IdOf(COMPONENT_NET_HEATING_VALUE))
                                                               .InputUnit[EnergyPerNormalVolumeUnits.MJperm3];
                                   double concentration = GetInput(IdOf(COMPONENT_CONCENTRATION))
                                                               .InputUnit[ScalarUnits.Scalar];

                                   result = netHeatingValue + GetConstant(NET_CORRECTION).OutputUnit[EnergyPerVolumeUnits.MJperm3] * concentration;
                               }

                               // If neither source is selected, result stays 0. The MJ per normal
                               // cubic metre inputs are carried over numerically as MJ per cubic
                               // metre.
                               return energyPerVol.Convert(result, EnergyPerVolumeUnits.MJperm3);
                           },
                           true,
                           energyPerVol,
                           EnergyPerVolumeUnits.MJperm3);
        }
    }
}
