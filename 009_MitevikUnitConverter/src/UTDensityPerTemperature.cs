/*
 * Converts density change per degree by scaling into kilograms per cubic metre per degree Celsius.
 * Metric units need only a power of ten. Pound-based units convert the density part with a fixed
 * factor and hand the per-degree part to UTPerTemperature, which converts between Fahrenheit and
 * Celcius.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTDensityPerTemperature : UnitType<DensityPerTemperatureUnits>
    {
        public UTDensityPerTemperature()
        {
            InternalUnit = DensityPerTemperatureUnits.KgPerm3PerDegC;
            InternalValue = 0.0;
        }

        public override double Convert(double value, DensityPerTemperatureUnits from, DensityPerTemperatureUnits to)
        {
            // NaN and same-unit requests return the input as is.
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

            switch (from)
            {
                // gPerm3PerDegC is a thousandth of the base unit, and MgPerm3PerDegC is a thousand
                // times it.
                case DensityPerTemperatureUnits.KgPerm3PerDegC:
                    siValue = value;
                    break;

                case DensityPerTemperatureUnits.gPerm3PerDegC:
                    siValue = value * 0.001;
                    break;

                case DensityPerTemperatureUnits.MgPerm3PerDegC:
                    siValue = value * 1000;
                    break;

                // 16.0185 is the number of kilograms per cubic metre in one pound per cubic foot.
                // The density part is scaled first, and then the per-Fahrenheit rate becomes a
                // per-Celcius rate.
                case DensityPerTemperatureUnits.lbPerft3PerDegF:
                    var lbPerft3PerK = value * 16.0185;
                    siValue = new UTPerTemperature().Convert(lbPerft3PerK, PerTemperatureUnits.Fahrenheit, PerTemperatureUnits.Celcius);

                    break;

                // 27679.9 is the number of kilograms per cubic metre in one pound per cubic inch,
                // and this case is handled the same way.
                case DensityPerTemperatureUnits.lbPerin3PerDegF:
                    var lbPerin3PerK = value * 27679.9;
                    siValue = new UTPerTemperature().Convert(lbPerin3PerK, PerTemperatureUnits.Fahrenheit, PerTemperatureUnits.Celcius);
                    break;
            }

            switch (to)
            {
                case DensityPerTemperatureUnits.KgPerm3PerDegC:
                    result = siValue;
                    break;

                case DensityPerTemperatureUnits.gPerm3PerDegC:
                    result = siValue / 0.001;
                    break;

                case DensityPerTemperatureUnits.MgPerm3PerDegC:
                    result = siValue / 1000;
                    break;

                // Output reverses the input path: the density is divided back into pounds, then
                // the per-Celcius rate is converted to per Fahrenheit.
                case DensityPerTemperatureUnits.lbPerft3PerDegF:
                    var lbPerft3PerC = siValue / 16.0185;
                    result = new UTPerTemperature().Convert(lbPerft3PerC, PerTemperatureUnits.Celcius, PerTemperatureUnits.Fahrenheit);
                    break;

                case DensityPerTemperatureUnits.lbPerin3PerDegF:
                    var lbPerin3PerC = siValue / 27679.9;
                    result = new UTPerTemperature().Convert(lbPerin3PerC, PerTemperatureUnits.Celcius, PerTemperatureUnits.Fahrenheit);
                    break;
            }

            return result;
        }
    }
}
