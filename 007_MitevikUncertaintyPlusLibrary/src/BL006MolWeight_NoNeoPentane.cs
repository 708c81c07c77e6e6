/*
 * Adds one percentage input per reallocation table row, with no activation logic for them.
 */
using System;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    public class BL006MolWeight_NoNeoPentane : BL006MolWeight
    {
        protected override void InitReallocationInputs()
        {
            // Each input is keyed by the row's trimmed first item and labelled with both trimmed
            // items, starting at 0 percent.
            foreach (Tuple<string, string, string> l in reAllocationTable)
                AddInput("Fluids", "Components to be reassigned", l.Item1.Trim(), l.Item1.Trim()+" "+l.Item2.Trim(),
                    0, false, new UnitConverter.UTFactor(), UnitConverter.FactorUnits.PerCent);
        }

        /// <summary>
        /// The body is empty and the base is not called, so no activation happens for any option.
        /// </summary>
        protected override void InitReallocationActivations(Option option)
        {
          
        }

    }
}
