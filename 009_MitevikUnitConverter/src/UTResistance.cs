/*
 * Converts electrical resistance among ohm, kilohm and megohm, with ohm as the hub. The first
 * switch scales the input up to ohms and the second scales it down to the target. NaN and
 * identical units are returned unchanged.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTResistance : UnitType<ResistanceUnits>
    {
        public UTResistance()
        {
            InternalUnit = ResistanceUnits.Ohm;
            InternalValue = 0;
        }

        public override double Convert(double value, ResistanceUnits from, ResistanceUnits to)
        {
            
            if ( double.IsNaN(value))
            {
                return value;
            }
            // Both start at 1.0, and that value is kept for a unit with no case below.
            double result = 1.0;
            double value2 = 1.0;
            if (from == to)
            {
                result = value;
                return result;
            }
            // Example: 2.5 KOhm becomes 2500 Ohm here, and the MOhm case below turns that into
            // 2500 / 1000000 = 0.0025 MOhm.
            switch (from)
            {
                case ResistanceUnits.Ohm:
                    value2 = value;
                    break;
                case ResistanceUnits.KOhm:
                    value2 = value * 1000.0;
                    break;
                case ResistanceUnits.MOhm:
                    value2 = value * 1000000.0;
                    break;
            }
            switch (to)
            {
                case ResistanceUnits.Ohm:
                    result = value2;
                    break;
                case ResistanceUnits.KOhm:
                    result = value2 / 1000.0;
                    break;
                case ResistanceUnits.MOhm:
                    result = value2 / 1000000.0;
                    break;
            }
            return result;
        }
    }

}
