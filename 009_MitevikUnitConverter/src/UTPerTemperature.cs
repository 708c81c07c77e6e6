/*
 * Converts per-degree coefficients between Kelvin, Celcius, Fahrenheit and Rankine, plus percent
 * forms of Kelvin and Celcius, through a per-kelvin value in fu. Only degree size is involved.
 * Kelvin and Celcius use a factor of one, Fahrenheit and Rankine use 1.8, and the percent units
 * add a factor of 100. NaN values and equal units return the input immediately.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPerTemperature : UnitType<PerTemperatureUnits>
    {

        public UTPerTemperature()
        {
            base.InternalUnit = PerTemperatureUnits.Kelvin;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PerTemperatureUnits from, PerTemperatureUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double fu = 1;
            double tu = 1;
            if (from == to)
            {
                tu = value;
                return tu;
            }

            switch (from)
            {  // Convert from to Kelvin as standard
                case PerTemperatureUnits.Kelvin:
                case PerTemperatureUnits.Celcius:
                    fu = value;
                    break;
                case PerTemperatureUnits.PerCentKelvin:
                case PerTemperatureUnits.PerCentCelcius:
                    // Percent per degree becomes a plain ratio here, so 5 percent per K gives fu =
                    // 0.05 per K.
                    fu = value / 100;
                    break;
                case PerTemperatureUnits.Fahrenheit:
                case PerTemperatureUnits.Rankine:
                    fu = 1.8 * value;
                    break;
            }
            switch (to)
            {
                case PerTemperatureUnits.Kelvin:
                case PerTemperatureUnits.Celcius:
                    tu = fu;
                    break;
                case PerTemperatureUnits.PerCentKelvin:
                case PerTemperatureUnits.PerCentCelcius:
                    // Multiplying by 100 reverses that step, so 0.05 per K becomes 5
                    // PerCentCelcius or 5 PerCentKelvin.
                    tu = fu * 100;
                    break;
                case PerTemperatureUnits.Fahrenheit:
                case PerTemperatureUnits.Rankine:
                    // Dividing by 1.8 turns 0.018 per K into 0.01 per °F, because each Fahrenheit
                    // degree is 1/1.8 of a kelvin.
                    tu = fu / 1.8;
                    break;
            }
            return tu;
        }
    }
}
