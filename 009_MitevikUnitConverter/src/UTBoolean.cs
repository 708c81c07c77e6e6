/*
 * Treats boolean values as plain numbers: Convert ignores both units and returns the value
 * unchanged, NaN included.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTBoolean : UnitType<BooleanUnits>
    {
        public UTBoolean()
        {
            InternalUnit = BooleanUnits.TrueFalse;
            InternalValue = 0.0;
        }

        public override double Convert(double value, BooleanUnits from, BooleanUnits to)
        {
            return value;
        }
    }
}
