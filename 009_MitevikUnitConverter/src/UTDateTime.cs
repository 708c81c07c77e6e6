/*
 * Keeps date-time values as they are: Convert returns the value for any pair of units, with no NaN
 * check needed.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTDateTime : UnitType<DateTimeUnits>
    {
        public UTDateTime()
        {
            InternalUnit = DateTimeUnits.DateTime;
            InternalValue = 0.0;
        }

        public override double Convert(double value, DateTimeUnits from, DateTimeUnits to)
        {
            return value;
        }
    }
}
