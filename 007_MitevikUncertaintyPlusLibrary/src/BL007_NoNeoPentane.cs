/*
 * Specializes BL007 so that each reallocation-table entry becomes a percent input, while no
 * reallocation activations are set up.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using System;

    using Mitevik.UnitConverter;

    using Mitevik.Pelrevo.Calculation;

    public class BL007_NoNeoPentane : BL007
    {
        /// <summary>
        /// Inits the reallocation inputs.
        /// </summary>
        protected override void InitReallocationInputs()
        { 
            // Adds one input per table entry, so an empty table adds none.
            foreach (var reallocation in this.reAllocationTable)
            {
                // The key is the trimmed Item1 and the label joins the trimmed Item1 and Item2
                // with a space, so "A" and " B " give "A B"; each input starts at 0.
                this.AddInput(
                              "Fluids",
                              "Components to be reassigned",
                              reallocation.Item1.Trim(),
                              reallocation.Item1.Trim() + " " + reallocation.Item2.Trim(),
                              0,
                              false,
                              new UTFactor(),
                              FactorUnits.PerCent);                
            }
        }

        /// <summary>
        /// This override is empty and does not call the base, so no activations are set up for any
        /// option.
        /// </summary>
        protected override void InitReallocationActivations(Option option) { }
    }
}
