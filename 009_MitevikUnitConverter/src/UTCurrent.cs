/*
 * Converts electric current between amps, milliamps and microamps, always passing through amps.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTCurrent : UnitType<CurrentUnits>
    {
        public UTCurrent()
        {
            InternalUnit = CurrentUnits.Amps;
            InternalValue = 0.0;
        }

        public override double Convert(double value, CurrentUnits from, CurrentUnits to)
        {
            // NaN and same-unit calls return the input directly.
            if (double.IsNaN(value))
            {
                return value;
            }

            double siValue = 1.0;
            double result = 1.0;
            if (from == to)
            {
                result = value;
                return result;
            }

            // Sub-units are divided down into amps, so 250 MilliAmps gives 0.25 A, which the
            // second switch multiplies by 1000000 to reach 250000 MicroAmps.
            switch (from)
            {
                case CurrentUnits.Amps:
                    siValue = value;
                    break;

                case CurrentUnits.MilliAmps:
                    siValue = value / 1000.0;
                    break;

                case CurrentUnits.MicroAmps:
                    siValue = value / 1000000.0;
                    break;
            }

            switch (to)
            {
                case CurrentUnits.Amps:
                    result = siValue;
                    break;

                case CurrentUnits.MilliAmps:
                    result = siValue * 1000;
                    break;

                case CurrentUnits.MicroAmps:
                    result = siValue * 1000000;
                    break;
            }

            return result;
        }
    }
}
