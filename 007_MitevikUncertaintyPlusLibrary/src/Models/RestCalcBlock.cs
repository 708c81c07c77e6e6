/*
 * JSON description of one calculation block, by reference, title and id key, that can be turned
 * into a live calculation through BlockLibrary.
 */
using System.Xml.Serialization;
using Mitevik.UncertaintyPlus.Model;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RestCalcBlock
    {
        [JsonProperty]
        public string BlockRef { get; set; }
        [JsonProperty]
        public string BlockTitle { get; set; }
        [JsonProperty]
        public string BlockIDKey { get; set; }
        [JsonProperty]
        public bool? Active { get; set; }

        /// <summary>
        /// Creates a new BlockLibrary on each call and returns a fresh instance. Active is not
        /// passed to it.
        /// </summary>
        public UncertaintyCalculation ReturnCalculationObject()
        {
            BlockLibrary bl = new BlockLibrary();
            UncertaintyCalculation block = bl.CreateInstance(BlockRef, BlockTitle, BlockIDKey);
            return block;
        }
    }

}
