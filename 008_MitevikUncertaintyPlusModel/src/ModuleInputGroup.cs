/*
 * Pairs an input group with the ModuleInput wrappers of its inputs.
 */
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Model
{
    public class ModuleInputGroup
    {
        public InputGroup OriginalInputGroup { get; set; }
        public List<ModuleInput> ModuleInputs { get; set; }
    }
}
