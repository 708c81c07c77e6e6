/*
 * Subclass of BL005 that adds one percent-valued reallocation input per table row and sets up no
 * reallocation activations.
 */
using System;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class BL005_NoNeoPentane : BL005
    {
        protected override void InitReallocationInputs()
        {
            foreach (var row in reAllocationTable)
            {
                // Each input starts at 0 percent, is keyed by the trimmed first column and
                // labelled with both trimmed columns.
                AddInput("Fluids", "Components to be reassigned", row.Item1.Trim(), $"{row.Item1.Trim()} {row.Item2.Trim()}", 0, false, new UTFactor(), FactorUnits.PerCent);
            }
        }
        /// <summary>
        /// Empty, so the option is ignored.
        /// </summary>
        protected override void InitReallocationActivations(Option option) { }

    }
}
