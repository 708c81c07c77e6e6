/*
 * JSON override of one item inside a block or option group, giving an action and a value. Without
 * JsonObject opt-in, all public properties serialize.
 */
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    public class RestCalcOverride
    {
        [JsonProperty]
        public string Type { get; set; }
        [JsonProperty]
        public string BlockId { get; set; }
        [JsonProperty]
        public string OptionGroupId { get; set; }
        [JsonProperty]
        public string Action { get; set; }
        [JsonProperty]
        public string Value { get; set; }
        [JsonProperty]
        public string Id { get; set; }
    }
}
