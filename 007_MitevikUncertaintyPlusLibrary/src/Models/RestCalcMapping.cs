/*
 * JSON link from one field to another. Each side is given by an id, a block, a type and an option,
 * and the link also carries a mode and a title.
 */
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RestCalcMapping
    {
        [JsonProperty]
        public string FromId { get; set; }
        [JsonProperty]
        public string FromBlock { get; set; }
        [JsonProperty]
        public string FromType { get; set; }
        [JsonProperty]
        public string FromOption { get; set; }
        [JsonProperty]
        public string ToId { get; set; }
        [JsonProperty]
        public string ToBlock { get; set; }
        [JsonProperty]
        public string ToType { get; set; }
        [JsonProperty]
        public string ToOption { get; set; }
        [JsonProperty]
        public string Mode { get; set; }
        [JsonProperty]
        public string Title { get; set; }
    }
}
