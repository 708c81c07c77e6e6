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
                    // A rate takes the degree size alone: a Fahrenheit degree is 1/1.8 of a Celsius degree.
                    intermediateValue = value / 1.8;
                    break;
                case TemperaturePerTimeUnits.DegFperm:
                    intermediateValue = value / 60.0;
                    intermediateValue = intermediateValue / 1.8;
                    break;
                case TemperaturePerTimeUnits.DegFperhr:
                    intermediateValue = value / 3600.0;
                    intermediateValue = intermediateValue / 1.8;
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
                    resultValue = intermediateValue * 1.8;
                    break;
                case TemperaturePerTimeUnits.DegFperm:
                    resultValue = intermediateValue * 60.0;
                    resultValue = resultValue * 1.8;
                    break;
                case TemperaturePerTimeUnits.DegFperhr:
                    resultValue = intermediateValue * 3600.0;
                    resultValue = resultValue * 1.8;
                    break;

            }
            return resultValue;
        }
        #endregion

    }
}
