/*
 * Converts a pressure-change rate between units, using bar per second as the hub and UTPressureU
 * to move the numerator pressure into and out of bar. Every unit handled here is per second, so
 * only the pressure part is converted.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTPressurePerTime : UnitType<PressurePerTimeUnits>
    {
        public UTPressurePerTime()
        {
            InternalUnit = PressurePerTimeUnits.Barpers;
            InternalValue = 0;
        }

        /// <summary>
        /// NaN and identical units return the input at once. Otherwise value2 holds the rate in bar
        /// per second between the two switches. Example: Pa/s to mbar/s runs Pa→bar in the first
        /// switch, then bar→mbar in the second.
        /// </summary>
        public override double Convert(double value, PressurePerTimeUnits from, PressurePerTimeUnits to)
        {
            if ( double.IsNaN(value))
            {
                return value;
            }
            double value2 = 1.0;
            double result = 1.0;
            if (from == to)
            {
                result = value;
                return result;
            }
            switch (from)
            {
                case PressurePerTimeUnits.Barpers:
                    value2 = value;
                    break;
                case PressurePerTimeUnits.Papers:
                    value2 = new UTPressureU().Convert(value, PressureUUnits.Pa, PressureUUnits.bar);
                    break;
                case PressurePerTimeUnits.mBarpers:
                    value2 = new UTPressureU().Convert(value, PressureUUnits.mbar, PressureUUnits.bar);
                    break;
            }
            
            switch (to)
            {
                case PressurePerTimeUnits.Barpers:
                    result = value2;
                    break;
                case PressurePerTimeUnits.Papers:
                    result = new UTPressureU().Convert(value2, PressureUUnits.bar, PressureUUnits.Pa);
                    break;
                case PressurePerTimeUnits.mBarpers:
                    result = new UTPressureU().Convert(value2, PressureUUnits.bar, PressureUUnits.mbar);
                    break;
            }
            return result;
        }
    }

}
