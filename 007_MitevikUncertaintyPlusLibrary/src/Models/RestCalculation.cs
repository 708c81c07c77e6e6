/*
 * JSON summary of a calculation's references and title, copied from ICalculationDetails with nulls
 * turned into empty strings.
 */
using System.Web;
using Mitevik.Pelrevo.Calculation;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RestCalculation
    {
        [JsonProperty]
        public string CRef { get; set; }
        [JsonProperty]
        public string FRef { get; set; }
        [JsonProperty]
        public string KRef { get; set; }
        [JsonProperty]
        public string Ref { get; set; }
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string Title { get; set; }

        /// <summary>
        /// Lets Json.NET create an empty instance and then fill properties from the JSON.
        /// </summary>
        public RestCalculation()
        {

        }

        public RestCalculation(ICalculationDetails i)
        {
            CRef = i.CRef??"";
            FRef = i.FRef??"";
            KRef = i.KRef??"";
            // Ref is filled from the same CRef value; Name is left null by this constructor.
            Ref = i.CRef??"";
            Title = i.Title??"";
        }
    }
}
