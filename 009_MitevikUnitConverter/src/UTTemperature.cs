/*
 * Converts absolute temperatures among Celsius, Fahrenheit, Kelvin and Rankine by way of Kelvin:
 * the first switch turns the input into kelvin and the second turns kelvin into the target unit.
 * Celsius and Fahrenheit carry a zero offset, so their steps add or subtract as well as scale.
 */
using System;
using System.Globalization;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert Temperature Units
    /// </summary>
    public class UTTemperature : UnitType<TemperatureUnits>
    {
        private const string LastModified  = "$Date: 2014-01-09 09:41:33 +0000 (Thu, 09 Jan 2014) $";
        private const string Revision      = "$Revision: 7508 $";

        /// <summary>
        ///  constructor for conversion
        /// </summary>
        public UTTemperature()
        {
            InternalUnit = TemperatureUnits.Kelvin;
            InternalValue = 0.0;
        }

        /// <summary>
        /// Convert a value from one temperature unit to another
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, TemperatureUnits from, TemperatureUnits to)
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

            //Convert to Kelvin
            switch (from)
            {
                case TemperatureUnits.Celcius:
                    intermediateValue = value + 273.15;
                    break;
                case TemperatureUnits.Fahrenheit:
                    // The Fahrenheit formula runs in decimal, so 459.67 and 1.8 are exact; for
                    // example 32 °F gives (32 + 459.67) / 1.8 = 273.15 K, rounded only when the
                    // result goes back to double. Convert.ToDecimal throws OverflowException for
                    // infinite or very large inputs, so this branch does not pass infinities
                    // through.
                    intermediateValue = System.Convert.ToDouble((System.Convert.ToDecimal(value, CultureInfo.InvariantCulture) + 459.67M) / 1.8M, CultureInfo.InvariantCulture);
                    break;
                case TemperatureUnits.Kelvin:
                    intermediateValue = value;
                    break;
                case TemperatureUnits.Rankine:
                    // Rankine shares the Kelvin zero and its degree is 1/1.8 of a kelvin, so no
                    // offset is needed: 491.67 °R gives 273.15 K.
                    intermediateValue = value / 1.8;
                    break;
            }

            //Convert to requested unit
            switch (to)
            {
                case TemperatureUnits.Celcius:
                    resultValue = intermediateValue - 273.15;
                    break;
                case TemperatureUnits.Fahrenheit:
                    // The reverse step also uses decimal: 373.15 K gives 373.15 × 1.8 − 459.67 =
                    // 212 °F.
                    resultValue = System.Convert.ToDouble((System.Convert.ToDecimal(intermediateValue, CultureInfo.InvariantCulture) * 1.8M) - 459.67M, CultureInfo.InvariantCulture);
                    break;
                case TemperatureUnits.Kelvin:
                    resultValue = intermediateValue;
                    break;
                case TemperatureUnits.Rankine:
                    resultValue = intermediateValue * 1.8;
                    break;
            }
            return resultValue;
        }
        
    }
}
