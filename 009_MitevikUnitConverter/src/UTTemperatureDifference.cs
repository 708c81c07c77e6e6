/*
 * Converts temperature intervals, not absolute readings, by way of kelvin. An interval has no zero
 * point, so no offsets appear: Kelvin and Celsius steps are equal, Fahrenheit and Rankine steps
 * are each 1/1.8 of a kelvin, and a change of 10 K is a change of 18 °F.
 */
using System;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert Temperature difference Units
    /// </summary>
    public class UTTemperatureDifference : UnitType<TemperatureDifferenceUnits>
    {
        private const string LastModified  = "$Date: 2013-12-23 10:11:40 +0100 (Mon, 23 Dec 2013) $";
        private const string Revision      = "$Revision: 1 $";

        #region Description
        /// <summary>
        ///  constructor for conversion
        /// </summary>
        public UTTemperatureDifference()
        {
            InternalUnit = TemperatureDifferenceUnits.Kelvin;
            InternalValue = 0.0;
        }

        /// <summary>
        /// Convert a value from one temperature difference unit to another
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, TemperatureDifferenceUnits from, TemperatureDifferenceUnits to)
        {

            // NaN is returned as it is; infinities pass through the scalings and stay infinite.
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
                case TemperatureDifferenceUnits.Kelvin:                    
                    intermediateValue = value;
                    break;
                // Celsius takes no 273.15 offset here, because the offset cancels when two
                // readings are subtracted: a 5 °C change is a 5 K change.
                case TemperatureDifferenceUnits.Celcius:                    
                    intermediateValue = value;
                    break;
                case TemperatureDifferenceUnits.Fahrenheit:                    
                    // Fahrenheit and Rankine share one divisor because their degree sizes are
                    // equal; a 9 °F change becomes 5 K.
                    intermediateValue = value / 1.8;
                    break;
                case TemperatureDifferenceUnits.Rankine:
                    intermediateValue = value / 1.8;
                    break;
            }

            //Convert to requested unit
            switch (to)
            {
                case TemperatureDifferenceUnits.Kelvin:
                    resultValue = intermediateValue;
                    break;
                case TemperatureDifferenceUnits.Celcius:
                    resultValue = intermediateValue;
                    break;
                case TemperatureDifferenceUnits.Fahrenheit:
                    // On the way out the same factor is applied in reverse: 5 K becomes 9 °F or 9
                    // °R.
                    resultValue = intermediateValue * 1.8;
                    break;
                case TemperatureDifferenceUnits.Rankine:
                    resultValue = intermediateValue * 1.8;
                    break;
            }
            return resultValue;
        }
        #endregion

    }
}
