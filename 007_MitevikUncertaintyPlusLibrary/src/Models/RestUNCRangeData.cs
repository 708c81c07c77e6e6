/*
 * JSON data for repeating an uncertainty calculation over a range of input values. It holds the
 * repeat count, the minimum and maximum, the inputs used, and lists of resulting uncertainty
 * settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RestUNCRangeData
    {
        [JsonProperty]
        public int RepeatOccurrences;
        [JsonProperty]
        public double MinimumValue;
        [JsonProperty]
        public double MaximumValue;
        [JsonProperty]
        public List<double> RangeInputs;
        [JsonProperty]
        public List<List<RestCalcUNCSetting>> RangeOutputs;

        /// <summary>
        /// Sets one occurrence, zero bounds and empty lists, so a new instance never has null lists
        /// before JSON fills it.
        /// </summary>
        public RestUNCRangeData()
        {
            RepeatOccurrences = 1;
            MinimumValue = 0;
            MaximumValue = 0;
            RangeInputs = new List<double>();
            RangeOutputs = new List<List<RestCalcUNCSetting>>();
        }
    }
}
