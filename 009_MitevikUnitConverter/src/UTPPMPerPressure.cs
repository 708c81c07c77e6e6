/*
 * Converts a ppm-per-pressure value between pascal, atmosphere, bar and millibar by first
 * expressing it per pascal in fu and then rescaling it into the target unit. Pressure sits in the
 * denominator, so the from step divides by the unit's size in pascals and the to step multiplies
 * by that size. NaN values and same-unit requests return the input untouched.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPPMPerPressure : UnitType<PPMPerPressureUnits>
    {

        /// <summary>
        /// Sets the base type's internal unit to Pascal, the same unit the Convert switches pass
        /// through, and its internal value to zero.
        /// </summary>
        public UTPPMPerPressure()
        {
            InternalUnit = PPMPerPressureUnits.Pascal;
            InternalValue = 0;
        }

        public override double Convert(double value, PPMPerPressureUnits from, PPMPerPressureUnits to)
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

            // First convert to pascal
            switch (from)
            {
                case PPMPerPressureUnits.Pascal:
                    fu = value;
                    break;
                case PPMPerPressureUnits.Atmos:
                    fu = value / 101325;
                    break;
                case PPMPerPressureUnits.Bar:
                    fu = value / 100000;
                    break;
                // This MilliBar factor is one thousandth of the Bar factor. Its inverse in the to switch
                // must stay equal to it, so that round trips hold.
                case PPMPerPressureUnits.MilliBar:
                    fu = value / 100;
                    break;
            }
            // Example: 101325 ppm per atmosphere becomes 1 ppm per pascal in the first switch, and
            // this switch turns that into 100000 ppm per bar.
            switch (to)
            {
                case PPMPerPressureUnits.Pascal:
                    tu = fu;
                    break;
                case PPMPerPressureUnits.Atmos:
                    tu = fu * 101325;
                    break;
                case PPMPerPressureUnits.Bar:
                    tu = fu * 100000;
                    break;
                case PPMPerPressureUnits.MilliBar:
                    tu = fu * 100;
                    break;
            }
            return tu;
        }
    }
}
