/*
 * Converts rates between per-second, Hertz, per-millisecond, per-microsecond, per-minute, per-hour
 * and per-day forms by way of a per-second value in fu. Sec and Hertz share a factor of one, so
 * converting between them returns the input. The factors are built with Math.Pow, where a negative
 * exponent gives the reciprocal of the unit's length in seconds. The to switch divides by the same
 * expression that the from switch multiplied by.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPerTime : UnitType<PerTimeUnits>
    {

        public UTPerTime()
        {
            base.InternalUnit = PerTimeUnits.Sec;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PerTimeUnits from, PerTimeUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double fu = 1;
            double tu = 1;
            if (from == to)
            {
                tu = value;
                return tu;
            }

            // First convert to per second
            switch (from)
            {
                case PerTimeUnits.Sec:
                case PerTimeUnits.Hertz:
                    fu = value;
                    break;
                case PerTimeUnits.MilliSec:
                    // A millisecond is 10^-3 s, so 5 per millisecond is 5000 per second.
                    fu = value * Math.Pow(10, 3);
                    break;
                case PerTimeUnits.MicroSec:
                    fu = value * Math.Pow(10, 6);
                    break;
                case PerTimeUnits.Hour:
                    // Math.Pow(3600, -1) is 1/3600, so 7200 per hour gives 2 per second.
                    fu = value * Math.Pow(3600, -1);
                    break;
                case PerTimeUnits.Day:
                    fu = value * Math.Pow(86400, -1);
                    break;
                case PerTimeUnits.Minute:
                    fu = value * Math.Pow(60, -1);
                    break;
            }
            switch (to)
            {
                case PerTimeUnits.Sec:
                case PerTimeUnits.Hertz:
                    tu = fu;
                    break;
                case PerTimeUnits.MilliSec:
                    // Example: 1000 per second divided by 10^3 gives 1 per millisecond.
                    tu = fu / Math.Pow(10, 3);
                    break;
                case PerTimeUnits.MicroSec:
                    tu = fu / Math.Pow(10, 6);
                    break;
                case PerTimeUnits.Hour:
                    // Dividing by a reciprocal multiplies, so 1 per second becomes 3600 per hour.
                    tu = fu / Math.Pow(3600, -1);
                    break;
                case PerTimeUnits.Day:
                    tu = fu / Math.Pow(86400, -1);
                    break;
                case PerTimeUnits.Minute:
                    tu = fu / Math.Pow(60, -1);
                    break;
            }
            return tu;
        }
    }
}
