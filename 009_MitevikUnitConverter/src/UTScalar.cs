/*
 * Treats scalars as unitless: Convert hands back the input unchanged for any pair of units, NaN
 * included.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTScalar : UnitType<ScalarUnits>
    {
        public UTScalar()
        {
            InternalUnit = ScalarUnits.Scalar;
            InternalValue = 0;
        }

        public override double Convert(double value, ScalarUnits from, ScalarUnits to)
        {
            

                return value;
        }
    }

}
