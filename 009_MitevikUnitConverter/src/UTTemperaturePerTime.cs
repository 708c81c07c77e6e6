using System;
using System.Text;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert TemperaturePerTime to another time
    /// </summary>
    public class UTTemperaturePerTime : UnitType<TemperaturePerTimeUnits>
    {
        #region Description
        
        /// <summary>
        /// Construct a temerature per time conversion
        /// </summary>
        public UTTemperaturePerTime()
        {
            // Base is degrees Celsius per second.
            InternalUnit = TemperaturePerTimeUnits.DegCpers;
            InternalValue = 0.0;
        }

        /// <summary>
        /// Convert a value from one Temperature / time unit to another
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, TemperaturePerTimeUnits from, TemperaturePerTimeUnits to)
        {

            // NaN is returned unchanged.
            if (Double.IsNaN(value))
                return value;

            double intermediateValue = 1.0;
            double resultValue = 1.0;

                        
            // Equal units return the input untouched.
            if (from == to)
            {
                resultValue = value;
                return resultValue;
            }

            //Convert to degC per s
            switch (from)
            {
                case TemperaturePerTimeUnits.DegCpers:
                    intermediateValue = value;
                    break;
                case TemperaturePerTimeUnits.DegCperm:
                    // Per minute to per second divides by 60: 120 C/min gives 2 C/s.
                    intermediateValue = value / 60.0;
                    break;
                case TemperaturePerTimeUnits.DegCperhr:
                    intermediateValue = value / 3600.0;
                    break;
                case TemperaturePerTimeUnits.DegFpers:
                    // The Fahrenheit cases go through UTTemperature, which applies the absolute
                    // 459.67 and 273.15 offsets to a rate. A Fahrenheit rate of 0 therefore does
                    // not become a Celsius rate of 0.
                    intermediateValue = new UTTemperature().Convert(value, TemperatureUnits.Fahrenheit, TemperatureUnits.Celcius);
                    break;
                case TemperaturePerTimeUnits.DegFperm:
                    intermediateValue = value / 60.0;
                    intermediateValue = new UTTemperature().Convert(intermediateValue, TemperatureUnits.Fahrenheit, TemperatureUnits.Celcius);
                    break;
                case TemperaturePerTimeUnits.DegFperhr:
                    intermediateValue = value / 3600.0;
                    intermediateValue = new UTTemperature().Convert(intermediateValue, TemperatureUnits.Fahrenheit, TemperatureUnits.Celcius);
                    break;

            }

            //Convert to requested unit
            switch (to)
            {
                case TemperaturePerTimeUnits.DegCpers:
                    resultValue = intermediateValue;
                    break;
                case TemperaturePerTimeUnits.DegCperm:
                    resultValue = intermediateValue * 60.0;
                    break;
                case TemperaturePerTimeUnits.DegCperhr:
                    resultValue =  intermediateValue*3600.0;
                    break;
                case TemperaturePerTimeUnits.DegFpers:
                    resultValue = new UTTemperature().Convert(intermediateValue, TemperatureUnits.Celcius, TemperatureUnits.Fahrenheit);
                    break;
                case TemperaturePerTimeUnits.DegFperm:
                    // These two Fahrenheit targets start from the original input value, not
                    // intermediateValue, so the from-unit conversion is not used on this path.
                    resultValue = value / 60.0;
                    resultValue = new UTTemperature().Convert(resultValue, TemperatureUnits.Celcius, TemperatureUnits.Fahrenheit);
                    break;
                case TemperaturePerTimeUnits.DegFperhr:
                    resultValue = value / 3600.0;
                    resultValue = new UTTemperature().Convert(resultValue, TemperatureUnits.Celcius, TemperatureUnits.Fahrenheit);
                    break;

            }
            return resultValue;
        }
        #endregion

    }
}
