/*
 * Converts a ppm-per-degree coefficient between Kelvin, Celcius, Rankine and Fahrenheit. Only
 * degree size matters here, never a scale offset. Kelvin and Celcius share one degree size, and so
 * do Rankine and Fahrenheit, whose degree is 1/1.8 of a kelvin. The value passes through a
 * per-kelvin form in fu.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPPMPerTemperature : UnitType<PPMPerTemperatureUnits>
    {
        public UTPPMPerTemperature()
        {
            base.InternalUnit = PPMPerTemperatureUnits.Kelvin;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PPMPerTemperatureUnits from, PPMPerTemperatureUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double fu = 1; // In Kelvin or Celcius
            double tu = 1; // In Kelvin or Celcius
            // Equal units skip both switches; Kelvin to Celcius also returns the input unchanged,
            // because both of those cases use a factor of one.
            if (from == to)
            {
                tu = value;
            }
            else
            {
                switch (from)
                {
                    case PPMPerTemperatureUnits.Kelvin:
                    case PPMPerTemperatureUnits.Celcius:
                        fu = value;
                        break;
                    case PPMPerTemperatureUnits.Rankine:
                    case PPMPerTemperatureUnits.Fahrenheit:
                        // A Fahrenheit or Rankine degree is smaller, so a per-degree value grows
                        // by 1.8 when it is expressed per kelvin: 10 ppm/°F becomes 18 ppm/K.
                        fu = 1.8 * value;
                        break;
                }

                switch (to)
                {
                    case PPMPerTemperatureUnits.Celcius:
                    case PPMPerTemperatureUnits.Kelvin:
                        tu = fu;
                        break;
                    case PPMPerTemperatureUnits.Rankine:
                    case PPMPerTemperatureUnits.Fahrenheit:
                        // This is the inverse of the 1.8 above: 18 ppm/K goes back to 10 ppm/°F.
                        tu = fu / 1.8;
                        break;
                }
            }
            return tu;
        }
    }
}
