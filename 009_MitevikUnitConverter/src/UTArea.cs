/*
 * Converts areas by scaling the value into square metres and then applying the inverse factor of
 * the target unit.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTArea : UnitType<AreaUnits>
    {
        public UTArea()
        {
            InternalUnit = AreaUnits.sqMetre;
            InternalValue = 0.0;
        }

        public override double Convert(double value, AreaUnits from, AreaUnits to)
        {
            // NaN passes through, and identical units return the value without a round trip
            // through square metres.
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

            // Metric units use powers of ten: 1 sqKm is 1,000,000 sqMetre and 1 sqcm is 1/10000.
            // Square inches and square feet square the exact lengths 0.0254 m and 0.3048 m, sqYard
            // uses 0.83612736 (0.9144²), and sqMile uses the rounded 2589988.
            switch (from)
            {
                case AreaUnits.sqMetre:
                    siValue = value;
                    break;

                case AreaUnits.sqmm:
                    siValue = value / 1000000;
                    break;

                case AreaUnits.sqcm:
                    siValue = value / 10000;
                    break;

                case AreaUnits.sqKm:
                    siValue = value * 1000000;
                    break;

                case AreaUnits.sqInch:
                    siValue = value * Math.Pow(0.0254, 2);
                    break;

                case AreaUnits.sqFeet:
                    siValue = value * Math.Pow(0.3048, 2);
                    break;

                case AreaUnits.sqYard:
                    siValue = value * 0.83612736;
                    break;

                case AreaUnits.sqMile:
                    siValue = value * 2589988;
                    break;
            }

            // Output reverses each factor, so 1 sqYard is 0.83612736 m², and dividing by 0.3048²
            // (0.09290304) gives 9 sqFeet.
            switch (to)
            {
                case AreaUnits.sqMetre:
                    result = siValue;
                    break;

                case AreaUnits.sqmm:
                    result = siValue * 1000000;
                    break;

                case AreaUnits.sqcm:
                    result = siValue * 10000;
                    break;

                case AreaUnits.sqKm:
                    result = siValue / 1000000;
                    break;

                case AreaUnits.sqInch:
                    result = siValue / Math.Pow(0.0254, 2);
                    break;

                case AreaUnits.sqFeet:
                    result = siValue / Math.Pow(0.3048, 2);
                    break;

                case AreaUnits.sqYard:
                    result = siValue / 0.83612736;
                    break;

                case AreaUnits.sqMile:
                    result = siValue / 2589988;
                    break;
            }

            return result;
        }
    }
}
