/*
 * Converts time-per-temperature values by way of seconds per kelvin. Celsius shares the kelvin
 * degree and Fahrenheit shares the Rankine degree, so each pair falls into one case. What remains
 * is a time prefix (s, ms, µs) and, for the Fahrenheit and Rankine units, a factor of 1.8 for the
 * degree size.
 */
using System;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert Time per Temperature Units
    /// </summary>
    public class UTTimePerTemperature : UnitType<TimePerTemperatureUnits>
    {
        #region Description

 
        /// <summary>
        /// Construct a time per temperature conversion
        /// </summary>
        public UTTimePerTemperature()
        {
            // Convert does not read these base-class fields, which are set to seconds per kelvin
            // and zero.
            InternalUnit = TimePerTemperatureUnits.sperkelvin;
            InternalValue = 0.0;
        }

        /// <summary>
        /// Convert a value from one ctime per temperature unit to another
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, TimePerTemperatureUnits from, TimePerTemperatureUnits to)
        {

            if (Double.IsNaN(value))
                return value;

            double intermediateValue = 1.0;
            double resultValue = 1.0;

                        
            if (from == to)
            {
                resultValue = value;
                return resultValue;
            }

            //Convert to s per K
            switch (from)
            {
                // Kelvin and Celsius degrees are equal, so s/K and s/°C need no scaling.
                case TimePerTemperatureUnits.sperkelvin:
                case TimePerTemperatureUnits.sperdegcelcius:
                    intermediateValue = value;
                    break;
                case TimePerTemperatureUnits.msperkelvin:
                case TimePerTemperatureUnits.msperdegcelcius:
                    intermediateValue = value / 1000.0;
                    break;
                case TimePerTemperatureUnits.usperkelvin:
                case TimePerTemperatureUnits.usperdegcelcius:
                    intermediateValue = value / 1000000.0;
                    break;
                case TimePerTemperatureUnits.sperdegfarenheit:
                case TimePerTemperatureUnits.sperrankine:
                    // A kelvin spans 1.8 Fahrenheit or Rankine degrees, so time per kelvin is 1.8
                    // times time per °F: 10 s/°F becomes 18 s/K. This multiplies where
                    // UTTemperatureDifference divides, because here the temperature sits in the
                    // denominator.
                    intermediateValue = value *1.8;
                    break;
                case TimePerTemperatureUnits.msperdegfarenheit:
                case TimePerTemperatureUnits.msperrankine:
                    // Both factors apply in one step: 500 ms/°R gives 1.8 × 500 / 1000 = 0.9 s/K.
                    intermediateValue = 1.8*value / 1000.0;
                    break;
                case TimePerTemperatureUnits.usperdegfarenheit:
                case TimePerTemperatureUnits.usperrankine:
                    // The microsecond pair follows the same pattern with 1e6: 1000 µs/°F gives
                    // 0.0018 s/K.
                    intermediateValue = 1.8*value / 1000000.0;
                    break;
            }

            //Convert to requested unit
            switch (to)
            {
                case TimePerTemperatureUnits.sperkelvin:
                case TimePerTemperatureUnits.sperdegcelcius:
                    resultValue = intermediateValue;
                    break;
                case TimePerTemperatureUnits.msperkelvin:
                case TimePerTemperatureUnits.msperdegcelcius:
                    resultValue = intermediateValue * 1000.0;
                    break;
                case TimePerTemperatureUnits.usperkelvin:
                case TimePerTemperatureUnits.usperdegcelcius:
                    resultValue = intermediateValue * 1000000.0;
                    break;
                case TimePerTemperatureUnits.sperdegfarenheit:
                case TimePerTemperatureUnits.sperrankine:
                    // On the way out the 1.8 is divided out: 18 s/K becomes 10 s/°F.
                    resultValue = intermediateValue/ 1.8;
                    break;
                case TimePerTemperatureUnits.msperdegfarenheit:
                case TimePerTemperatureUnits.msperrankine:
                    // The operations are evaluated left to right, so 0.9 s/K gives 0.9 × 1000 /
                    // 1.8 = 500 ms/°F.
                    resultValue = intermediateValue * 1000.0/ 1.8;
                    break;
                case TimePerTemperatureUnits.usperdegfarenheit:
                case TimePerTemperatureUnits.usperrankine:
                    resultValue = intermediateValue * 1000000.0/ 1.8;
                    break;
            }
            return resultValue;
        }
        #endregion
    }
}
