/*
 * Converts durations among nanoseconds, microseconds, milliseconds, seconds, minutes, hours, days
 * and years by scaling to seconds and then to the target. Every factor is a fixed multiple of a
 * second, so a year here is 365 days of 86400 s with no leap days.
 */
using System;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert Time
    /// </summary>
    public class UTTime : UnitType<TimeUnits>
    {

        /// <summary>
        ///  constructor for time conversion
        /// </summary>
        public UTTime()
        {
            // Convert does not read these base-class fields, which start at seconds and zero.
            InternalUnit = TimeUnits.s;
            InternalValue = 0.0;
        }

        /// <summary>
        /// Convert a value from one TIme unit to another.  Looses absolute precision.
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, TimeUnits from, TimeUnits to)
        {

            if (Double.IsNaN(value))
                return value;

            double intermediateValue = 1.0;
            double resultValue = 1.0;

                        
            // Equal units return the input exactly and skip the two floating-point steps, which
            // can otherwise change the last bits of the result.
            if (from == to)
            {
                resultValue = value;
                return resultValue;
            }

            //Convert to s
            switch (from)
            {
                case TimeUnits.s:
                    intermediateValue = value;
                    break;
                case TimeUnits.ms:
                    intermediateValue = value / 1000.0;
                    break;
                case TimeUnits.us:
                    intermediateValue = value / 1e6;
                    break;
                case TimeUnits.day:
                    // A day is 86400 s, so 1.5 days becomes 129600 s.
                    intermediateValue = value * 86400.0;
                    break;
                case TimeUnits.hour:
                    intermediateValue = value * 3600.0;
                    break;
                case TimeUnits.min:
                    intermediateValue = value * 60.0;
                    break;
                case TimeUnits.ns:
                    // Nanoseconds are scaled by 1e-9 on the way in and divided by the same 1e-9 on
                    // the way out; 500 ns becomes 5e-7 s.
                    intermediateValue = value * 1e-9;
                    break;
                case TimeUnits.year:
                    // 3.1536e+7 is 365 × 86400 s, so 2 years gives 63072000 s, and 1 day expressed
                    // in years is 1/365 ≈ 0.00274.
                    intermediateValue = value * 3.1536e+7;
                    break;
            }

            //Convert to requested unit
            switch (to)
            {
                case TimeUnits.s:
                    resultValue = intermediateValue;
                    break;
                case TimeUnits.ms:
                    resultValue = intermediateValue * 1000.0;
                    break;
                case TimeUnits.us:
                    resultValue = intermediateValue * 1e6;
                    break;
                case TimeUnits.day:
                    resultValue = intermediateValue / 86400.0;
                    break;
                case TimeUnits.hour:
                    resultValue = intermediateValue / 3600.0;
                    break;
                case TimeUnits.min:
                    resultValue = intermediateValue / 60.0;
                    break;
                case TimeUnits.ns:
                    resultValue = intermediateValue / 1.0e-9;
                    break;
                case TimeUnits.year:
                    // Dividing by the same 365-day constant keeps year conversions reversible:
                    // 31536000 s gives exactly 1.
                    resultValue = intermediateValue / 3.1536e+7;
                    break;
            }
            return resultValue;
        }
        
    }
}
