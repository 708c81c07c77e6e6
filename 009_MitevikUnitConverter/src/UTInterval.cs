/*
 * Converts time intervals between months and years, using months as the pivot and 12 months per
 * year.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTInterval : UnitType<IntervalUnits>
    {
        public UTInterval() : base()
        {
            InternalUnit = IntervalUnits.Month;
            InternalValue = 0;
        }

        public override double Convert(double value, IntervalUnits from, IntervalUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double iV = 1;
            double oV = 1;

            if (from == to) { oV = value; return oV; }
            // For example, 18 Month to Year gives iV = 18, then oV = 18 / 12 = 1.5.
            switch (from)
            {
                case IntervalUnits.Month:
                    iV = value;
                    break;
                case IntervalUnits.Year:
                    iV = value * 12;
                    break;
            }

            switch (to)
            {
                case IntervalUnits.Month:
                    oV = iV;
                    break;
                case IntervalUnits.Year:
                    oV = iV / 12;
                    break;
            }

            return oV;
        }
    }
}
