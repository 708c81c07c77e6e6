/*
 * JSON layout for a composition table: an id, name, title and description, a list of entries,
 * header text for the primary input, up to four related inputs and four related outputs, and
 * nullable flags for showing each related column.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RestCompositionGroup
    {
        [JsonProperty]
        public string Id;
        [JsonProperty]
        public string Name;
        [JsonProperty]
        public string Title;
        [JsonProperty]
        public string Description;
        /// <summary>
        /// Each entry's primaryInput, relatedInput, relatedInput2 to relatedInput4 and
        /// relatedOutput1 to relatedOutput4 line up with the headers below.
        /// </summary>
        [JsonProperty]
        public List<RestCompositionItem> Entry;
        [JsonProperty]
        public string output1Header;
        [JsonProperty]
        public string output2Header;
        [JsonProperty]
        public string output3Header;
        [JsonProperty]
        public string output4Header;
        [JsonProperty]
        public string relatedInputHeader;
        [JsonProperty]
        public string relatedInput2Header;
        [JsonProperty]
        public string relatedInput3Header;
        [JsonProperty]
        public string relatedInput4Header;
        [JsonProperty]
        public string primaryInputHeader;
        /// <summary>
        /// Nullable, so a flag absent from the JSON stays null rather than false.
        /// </summary>
        [JsonProperty]
        public bool? showRelatedInputs;
        [JsonProperty]
        public bool? showRelatedInputs2;
        [JsonProperty]
        public bool? showRelatedInputs3;
        [JsonProperty]
        public bool? showRelatedInputs4;
        [JsonProperty]
        public bool? showRelatedOutputs1;
        [JsonProperty]
        public bool? showRelatedOutputs2;
        [JsonProperty]
        public bool? showRelatedOutputs3;
        [JsonProperty]
        public bool? showRelatedOutputs4;
    }
}
