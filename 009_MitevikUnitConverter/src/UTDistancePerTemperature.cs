/*
 * Converts length change per degree Celsius between metres, centimetres and millimetres, passing
 * through metres per degree.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTDistancePerTemperature : UnitType<DistancePerTemperatureUnits>
    {
        public UTDistancePerTemperature()
        {
            InternalUnit = DistancePerTemperatureUnits.mperCelcius;
            InternalValue = 0.0;
        }

        public override double Convert(double value, DistancePerTemperatureUnits from, DistancePerTemperatureUnits to)
        {
            // NaN and same-unit calls return the value unchanged.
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

            // Centimetres are divided by 100 and millimetres by 1000. For example, 5 cmperCelcius
            // gives 0.05 m per degree, which the second switch multiplies by 1000 to reach 50
            // mmperCelcius.
            switch (from)
            {
                case DistancePerTemperatureUnits.mperCelcius:
                    siValue = value;
                    break;

                case DistancePerTemperatureUnits.cmperCelcius:
                    siValue = value / 100;
                    break;

                case DistancePerTemperatureUnits.mmperCelcius:
                    siValue = value / 1000;
                    break;
            }

            switch (to)
            {
                case DistancePerTemperatureUnits.mperCelcius:
                    result = siValue;
                    break;

                case DistancePerTemperatureUnits.cmperCelcius:
                    result = siValue * 100;
                    break;

                case DistancePerTemperatureUnits.mmperCelcius:
                    result = siValue * 1000;
                    break;
            }

            return result;
        }
    }
}
