using System;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    /// <summary>
    /// A named group of settings sent with a calculation: an option group, or a group of inputs,
    /// intermediates or outputs.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class RestCalcGroup
    {
        [JsonProperty]
        public string Id { get; set; }

        [JsonProperty]
        public string Title { get; set; }

        /// <summary>
        /// The OptionGroupType name of an option group; missing or unknown gives Radio.
        /// </summary>
        [JsonProperty]
        public string Type { get; set; }

        [JsonProperty]
        public List<RestCalcSetting> Entries { get; set; }

        /// <summary>
        /// An active option group with one option per entry, in order.
        /// </summary>
        public OptionGroup returnCalculationObjectOptionGroup()
        {
            if (!Enum.TryParse(Type, out OptionGroupType type))
            {
                type = OptionGroupType.Radio;
            }
            var group = new OptionGroup(type, Id, Title, true);
            if (Entries != null)
            {
                foreach (var entry in Entries)
                {
                    entry.AddNamedOptionToGroup(group);
                }
            }
            return group;
        }
    }
}
