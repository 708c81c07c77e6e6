/*
 * Converts time-per-pressure values by way of seconds per pascal. Each unit combines a time prefix
 * (s, ms or µs) with a pressure unit (Pa, atm, bar or mbar). The first switch removes the time
 * prefix by plain division and hands the pressure part to UTPerPressure; the second switch applies
 * the target's pressure part and time prefix in the opposite direction. Converters are created on
 * each call, so nothing is shared between calls.
 */
using System;
using System.Text;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert Time/Pressure to another Time/Pressure
    /// </summary>
    public class UTTimePerPressure : UnitType<TimePerPressureUnits>
    {
        #region Description
        /// <summary>
        /// Construct a time per pressure conversion
        /// </summary>
        public UTTimePerPressure()
        {
            // These base-class fields start at seconds per pascal and zero; Convert does not read
            // them.
            InternalUnit = TimePerPressureUnits.sperPa;
            InternalValue = 0.0;
        }

        /// <summary>
        /// Convert a value from time per pressure unit to another
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, TimePerPressureUnits from, TimePerPressureUnits to)
        {

            // NaN returns at once, before any UTPerPressure object is made.
            if (Double.IsNaN(value))
                return value;

            double intermediateValue = 1.0;
            double resultValue = 1.0;

                        
            if (from == to)
            {
                resultValue = value;
                return resultValue;
            }

            //Convert to s per PA
            switch (from)
            {
                case TimePerPressureUnits.sperPa:
                    intermediateValue = value;
                    break;
                // Seconds per atmosphere is a per-pressure quantity times seconds, so only the
                // reciprocal-pressure part goes through UTPerPressure; the time part is already in
                // seconds.
                case TimePerPressureUnits.speratm:
                    intermediateValue = new UTPerPressure().Convert(value, PerPressureUnits.Atmos, PerPressureUnits.Pascal);
                    break;
                case TimePerPressureUnits.sperbar:
                    intermediateValue = new UTPerPressure().Convert(value, PerPressureUnits.Bar, PerPressureUnits.Pascal);
                    break;
                case TimePerPressureUnits.spermbar:
                    intermediateValue = new UTPerPressure().Convert(value, PerPressureUnits.millibar, PerPressureUnits.Pascal);
                    break;
                // Milliseconds per pascal needs only the time scaling: 250 ms/Pa becomes 0.25
                // s/Pa.
                case TimePerPressureUnits.msperPa:
                    intermediateValue = value / 1000.0;
                    break;
                case TimePerPressureUnits.msperatm:
                    // The time prefix is removed first: 2000 ms/bar becomes 2 s/bar, and
                    // UTPerPressure then expresses that value per pascal.
                    double vms = value / 1000.0;
                    intermediateValue = new UTPerPressure().Convert(vms, PerPressureUnits.Atmos, PerPressureUnits.Pascal);
                    break;
                case TimePerPressureUnits.msperbar:
                    double vming= value / 1000.0;
                    intermediateValue = new UTPerPressure().Convert(vming, PerPressureUnits.Bar, PerPressureUnits.Pascal);
                    break;
                case TimePerPressureUnits.mspermbar:
                    double vparm= value / 1000.0;
                    intermediateValue = new UTPerPressure().Convert(vparm, PerPressureUnits.millibar, PerPressureUnits.Pascal);
                    break;
                case TimePerPressureUnits.usperPa:
                    // Microsecond units divide by 1e6 in the same pattern: 3 µs/Pa becomes 3e-6
                    // s/Pa.
                    intermediateValue = value / 1000000.0;
                    break;
                case TimePerPressureUnits.usperatm:
                    // Each case declares a local with its own name, because all sections of one C#
                    // switch share a single scope; reusing a name such as vms from another case of
                    // this switch would not compile.
                    double vmsc = value / 1000000.0;
                    intermediateValue = new UTPerPressure().Convert(vmsc, PerPressureUnits.Atmos, PerPressureUnits.Pascal);
                    break;
                case TimePerPressureUnits.usperbar:
                    double vmingt = value / 1000000.0;
                    intermediateValue = new UTPerPressure().Convert(vmingt, PerPressureUnits.Bar, PerPressureUnits.Pascal);
                    break;
                case TimePerPressureUnits.uspermbar:
                    double vparmc = value / 1000000.0;
                    intermediateValue = new UTPerPressure().Convert(vparmc, PerPressureUnits.millibar, PerPressureUnits.Pascal);
                    break;

            }

            //Convert to requested unit
            switch (to)
            {
                // The outgoing switch mirrors the incoming one: UTPerPressure converts the
                // pressure part from Pascal to the target unit, and the time prefix is applied by
                // multiplying.
                case TimePerPressureUnits.sperPa:
                    resultValue = intermediateValue;
                    break;
                case TimePerPressureUnits.speratm:
                    resultValue = new UTPerPressure().Convert(intermediateValue, PerPressureUnits.Pascal, PerPressureUnits.Atmos);
                    break;
                case TimePerPressureUnits.sperbar:
                    resultValue = new UTPerPressure().Convert(intermediateValue, PerPressureUnits.Pascal, PerPressureUnits.Bar);
                    break;
                case TimePerPressureUnits.spermbar:
                    resultValue = new UTPerPressure().Convert(intermediateValue, PerPressureUnits.Pascal, PerPressureUnits.millibar);
                    break;
                case TimePerPressureUnits.msperPa:
                    resultValue = intermediateValue * 1000.0;
                    break;
                case TimePerPressureUnits.msperatm:
                    // Here the value is scaled to milliseconds before the pressure step, the
                    // reverse of the input order; 0.002 s/Pa becomes 2 ms/Pa first. The name vms
                    // can be declared again because this switch has its own scope.
                    double vms = intermediateValue * 1000.0;
                    resultValue = new UTPerPressure().Convert(vms, PerPressureUnits.Pascal, PerPressureUnits.Atmos);
                    break;
                case TimePerPressureUnits.msperbar:
                    double vming = intermediateValue * 1000.0;
                    resultValue = new UTPerPressure().Convert(vming, PerPressureUnits.Pascal, PerPressureUnits.Bar);
                    break;
                case TimePerPressureUnits.mspermbar:
                    double vparm = intermediateValue * 1000.0;
                    resultValue = new UTPerPressure().Convert(vparm, PerPressureUnits.Pascal, PerPressureUnits.millibar);
                    break;
                case TimePerPressureUnits.usperPa:
                    // Microsecond targets multiply by 1e6, undoing the input division: 3e-6 s/Pa
                    // gives 3 µs/Pa, up to rounding.
                    resultValue = intermediateValue * 1000000.0;
                    break;
                case TimePerPressureUnits.usperatm:
                    double vmsc = intermediateValue * 1000000.0;
                    resultValue = new UTPerPressure().Convert(vmsc, PerPressureUnits.Pascal, PerPressureUnits.Atmos);
                    break;
                case TimePerPressureUnits.usperbar:
                    double vmingt = intermediateValue * 1000000.0;
                    resultValue = new UTPerPressure().Convert(vmingt, PerPressureUnits.Pascal, PerPressureUnits.Bar);
                    break;
                case TimePerPressureUnits.uspermbar:
                    double vparmc = intermediateValue * 1000000.0;
                    resultValue = new UTPerPressure().Convert(vparmc, PerPressureUnits.Pascal, PerPressureUnits.millibar);
                    break;
            }
            return resultValue;
        }
        #endregion
    }
}
