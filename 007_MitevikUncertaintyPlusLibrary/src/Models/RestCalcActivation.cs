/*
 * JSON shapes for an activation rule: a chosen option, named by group id and option id, and the
 * targets it activates, each given as a type, an id and an option id.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RestCalcActivation
    {
        [JsonProperty]
        public string OptionGroupId { get; set; }
        [JsonProperty]
        public string OptionId { get; set; }
        [JsonProperty]
        public List<RestCalcActivationTarget> Activates { get; set; }
    }

    /// <summary>
    /// Has no JsonObject attribute, so Json.NET uses its default opt-out mode; every property
    /// carries JsonProperty either way.
    /// </summary>
    public class RestCalcActivationTarget
    { 
        [JsonProperty]
        public string Type { get; set; }
        [JsonProperty]
        public string Id { get; set; }
        [JsonProperty]
        public string OptionId { get; set; }
    }
}
