/*
 * Setting for an uncertainty result that carries three nested output settings and the range value
 * used, on top of every field and conversion it inherits.
 */
using System.Web;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RestCalcUNCSetting : RestCalcSetting
    {
        [JsonProperty]
        public RestCalcSetting Output1 { get; set; }

        [JsonProperty]
        public RestCalcSetting Output2 { get; set; }

        [JsonProperty]
        public RestCalcSetting Output3 { get; set; }

        [JsonProperty]
        public double RangeValueUsed { get; set; }
    }
}
