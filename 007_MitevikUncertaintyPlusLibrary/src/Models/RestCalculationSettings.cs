/*
 * Whole JSON settings payload for a calculation: overrides, activations, mappings, grouped
 * options, inputs, outputs and intermediates, blocks, and uncertainty settings. Its accessors turn
 * the block and option lists into calculation objects. The other lists are returned as they are,
 * with null replaced by an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UncertaintyPlus.Model;
    using System.Collections.ObjectModel;

    [JsonObject(MemberSerialization.OptIn)]
    public class RestCalculationSettings
    {
        [JsonProperty("Overrides")]
        public List<RestCalcOverride> Overrides { get; set; }

        [JsonProperty("Activations")]
        public List<RestCalcActivation> Activations { get; set; }

        [JsonProperty("Mappings")]
        public List<RestCalcMapping> Mappings { get; set; }

        [JsonProperty("Options")]
        public List<RestCalcGroup> Options { get; set; }

        [JsonProperty("Inputs")]
        public List<RestCalcGroup> Inputs { get; set; }

        [JsonProperty("Outputs")]
        public List<RestCalcGroup> Outputs { get; set; }

        [JsonProperty("Intermediates")]
        public List<RestCalcGroup> Intermediates { get; set; }

        [JsonProperty("Blocks")]
        public List<RestCalcBlock> Blocks { get; set; }

        [JsonProperty]
        public List<RestCalcBlock> DeleteBlocks { get; set; }

        [JsonProperty]
        public List<RestCalcUNCSetting> UNCSettings { get; set; }

        [JsonProperty]
        public List<RestCalcUNCSetting> UNCSettingsMM { get; set; }

        /// <summary>
        /// Builds a new collection with one fresh calculation per block, in list order; a null
        /// Blocks gives an empty collection.
        /// </summary>
        public ObservableCollection<UncertaintyCalculation> ReturnCalculationObjectBlocks()
        {
            ObservableCollection<UncertaintyCalculation> blocks = new ObservableCollection<UncertaintyCalculation>();
            if (Blocks != null)
            {
                foreach (RestCalcBlock rcb in Blocks)
                {
                    var blockObject = rcb.ReturnCalculationObject();
                    blocks.Add(blockObject);
                }
            }

            return blocks;
        }

        /// <summary>
        /// Converts each option group entry in order; a null Options list gives an empty list.
        /// </summary>
        public List<OptionGroup> ReturnCalculationObjectOptionGroups()
        {
            List<OptionGroup> groups = new List<OptionGroup>();

            if (Options != null)
            {
                foreach (RestCalcGroup rcg in Options)
                {
                    groups.Add(rcg.returnCalculationObjectOptionGroup());
                }
            }

            return groups;
        }

        /// <summary>
        /// Returns the stored list itself, so a caller's edits change these settings. The empty
        /// list given for null is not stored, so additions to it are lost. The same holds for the
        /// other getters below.
        /// </summary>
        public List<RestCalcGroup> ReturnCalculationObjectInput()
        {
            if (Inputs == null)
            {
                return new List<RestCalcGroup>();
            }
            return Inputs;

        }

        public List<RestCalcGroup> ReturnCalculationObjectIntermediate()
        {
            if (Intermediates == null)
            {
                return new List<RestCalcGroup>();
            }
            return Intermediates;

        }

        public List<RestCalcGroup> ReturnCalculationObjectOutput()
        {
            if (Outputs == null)
            {
                return new List<RestCalcGroup>();
            }

            return Outputs;

        }

        /// <summary>
        /// UNCSettings and UNCSettingsMM are separate lists and each has its own accessor.
        /// </summary>
        public List<RestCalcUNCSetting> ReturnCalculationObjectUNCOutput()
        {
            if (UNCSettings==null)
            {
                return new List<RestCalcUNCSetting>();
            }
            return UNCSettings;
        }

        public List<RestCalcUNCSetting> ReturnCalculationObjectUNCOutputMM()
        {
            if (UNCSettingsMM == null)
            {
                return new List<RestCalcUNCSetting>();
            }
            return UNCSettingsMM;
        }
    }
}
