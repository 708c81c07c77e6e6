/*
 * Top-level JSON request naming the selected calculation, its title and library group names,
 * together with the full settings to apply.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RestCalcData
    {
        [JsonProperty("SelectedCalc")]
        public string SelectedCalc { get; set; }

        [JsonProperty("CalcTitle")]
        public string CalcTitle { get; set; }

        [JsonProperty("LibraryGroups")]
        public List<string> LibraryGroups { get; set; }

        [JsonProperty]
        public RestCalculationSettings Settings { get; set; }
    }
}
