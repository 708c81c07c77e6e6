/*
 * Variant of BL006 whose reallocation hooks register one percent-valued input per
 * reallocation-table entry and leave activation handling empty.
 */
using System;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;


namespace Mitevik.UncertaintyPlus.Library
{
    public class BL006_NoNeoPentane : BL006
    {
        #region 计算方法

        protected override void InitReallocationInputs()
        {
            foreach (var reallocation in this.reAllocationTable)
            {
                // Input key is trimmed Item1 and caption joins trimmed Item1 and Item2, so ("X ",
                // " Y") gives key "X" and caption "X Y"; the starting value is 0 percent.
                this.AddInput("Fluids", "Components to be reassigned", reallocation.Item1.Trim(), reallocation.Item1.Trim() + " " + reallocation.Item2.Trim(), 0.0, false, (UnitTypeBase)new UTFactor(), (Enum)FactorUnits.PerCent);
            }
        }

        protected override void InitReallocationActivations(Option option)
        {
            // Empty override, so the option turns no reallocation input on or off here.
            return;
        }
        #endregion
    }
}
