/*
 * One row of a composition table: a setting in its own right, plus nested settings for the primary
 * input, up to four related inputs and up to four related outputs.
 */
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RestCompositionItem : RestCalcSetting
    {
        [JsonProperty]
        public RestCalcSetting primaryInput;
        [JsonProperty]
        public RestCalcSetting relatedInput;
        [JsonProperty]
        public RestCalcSetting relatedInput2;
        [JsonProperty]
        public RestCalcSetting relatedInput3;
        [JsonProperty]
        public RestCalcSetting relatedInput4;
        [JsonProperty]
        public RestCalcSetting relatedOutput1;
        [JsonProperty]
        public RestCalcSetting relatedOutput2;
        [JsonProperty]
        public RestCalcSetting relatedOutput3;
        [JsonProperty]
        public RestCalcSetting relatedOutput4;
    }
}
