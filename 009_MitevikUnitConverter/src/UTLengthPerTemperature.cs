/*
 * Converts length-per-temperature values, such as thermal expansion per degree, between metre,
 * centimetre, millimetre, foot and inch lengths taken per Celsius or per Fahrenheit degree. Metre
 * per Celsius is the pivot. The length part is scaled with fixed metre factors, and the
 * temperature part is handed to UTPerTemperature between Fahrenheit and Celcius. Every Fahrenheit
 * unit goes through UTPerTemperature, so both sides depend on that converter.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTLengthPerTemperature : UnitType<LengthPerTemperatureUnits>
    {
        public UTLengthPerTemperature() : base()
        {
            InternalUnit = LengthPerTemperatureUnits.MetrePerCelcius;
            InternalValue = 0;
        }

        /// <summary>
        /// For example, 1 InchPerCelcius to MillimetrePerCelcius gives iV = 0.0254, then oV =
        /// 0.0254 / 0.001 = 25.4, with no temperature step.
        /// </summary>
        public override double Convert(double value, LengthPerTemperatureUnits from, LengthPerTemperatureUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double iV = 1;
            double oV = 1;
            // iV2 holds the length-scaled value before the Fahrenheit-to-Celsius step, and on the
            // output side before the Celsius-to-Fahrenheit step.
            double iV2 = 1;


            // Identical units return the input unchanged.
            if (from == to) { oV = value; return oV; }
            switch (from)
            {
                case LengthPerTemperatureUnits.MetrePerCelcius:
                    iV = value;
                    break;
                // A metre-based unit needs no length scaling, so only the temperature part is
                // converted.
                case LengthPerTemperatureUnits.MetrePerFahrenheit:
                    iV = new UTPerTemperature().Convert(value, PerTemperatureUnits.Fahrenheit, PerTemperatureUnits.Celcius);
                    break;
                case LengthPerTemperatureUnits.CentimetrePerCelcius:
                    iV = value * .01;
                    break;
                // On the input side the length is scaled to metres first, and that result is then
                // converted from per-Fahrenheit to per-Celsius.
                case LengthPerTemperatureUnits.CentimetrePerFahrenheit:
                    iV2 = value * .01;
                    iV = new UTPerTemperature().Convert(iV2, PerTemperatureUnits.Fahrenheit, PerTemperatureUnits.Celcius);
                    break;
                case LengthPerTemperatureUnits.MillimetrePerCelcius:
                    iV = value * .001;
                    break;
                case LengthPerTemperatureUnits.MillimetrePerFahrenheit:
                    iV2 = value * .001;
                    iV = new UTPerTemperature().Convert(iV2, PerTemperatureUnits.Fahrenheit, PerTemperatureUnits.Celcius);
                    break;
                case LengthPerTemperatureUnits.FeetPerCelcius:
                    iV = value * .3048;
                    break;
                case LengthPerTemperatureUnits.FeetPerFahrenheit:
                    iV2 = value * .3048;
                    iV = new UTPerTemperature().Convert(iV2, PerTemperatureUnits.Fahrenheit, PerTemperatureUnits.Celcius);
                    break;
                case LengthPerTemperatureUnits.InchPerCelcius:
                    iV = value * .0254;
                    break;
                case LengthPerTemperatureUnits.InchPerFahrenheit:
                    iV2 = value * .0254;
                    iV = new UTPerTemperature().Convert(iV2, PerTemperatureUnits.Fahrenheit, PerTemperatureUnits.Celcius);
                    break;
            }

            // This is the reverse path: the Celsius cases only divide by the length factor, and
            // the Fahrenheit cases also convert from Celsius to Fahrenheit.
            switch (to)
            {
                case LengthPerTemperatureUnits.MetrePerCelcius:
                    oV = iV;
                    break;
                case LengthPerTemperatureUnits.MetrePerFahrenheit:
                    oV = new UTPerTemperature().Convert(iV, PerTemperatureUnits.Celcius, PerTemperatureUnits.Fahrenheit);
                    break;
                case LengthPerTemperatureUnits.CentimetrePerCelcius:
                    oV = iV / .01;
                    break;
                // The output side keeps the same order, length first and then temperature, so iV2
                // is the centimetre value still per Celsius.
                case LengthPerTemperatureUnits.CentimetrePerFahrenheit:
                    iV2 = iV / .01;
                    oV = new UTPerTemperature().Convert(iV2, PerTemperatureUnits.Celcius, PerTemperatureUnits.Fahrenheit);
                    break;
                case LengthPerTemperatureUnits.MillimetrePerCelcius:
                    oV = iV / .001;
                    break;
                case LengthPerTemperatureUnits.MillimetrePerFahrenheit:
                    iV2 = iV / .001;
                    oV = new UTPerTemperature().Convert(iV2, PerTemperatureUnits.Celcius, PerTemperatureUnits.Fahrenheit);
                    break;
                case LengthPerTemperatureUnits.FeetPerCelcius:
                    oV = iV / .3048;
                    break;
                case LengthPerTemperatureUnits.FeetPerFahrenheit:
                    iV2 = iV / .3048;
                    oV = new UTPerTemperature().Convert(iV2, PerTemperatureUnits.Celcius, PerTemperatureUnits.Fahrenheit);
                    break;
                case LengthPerTemperatureUnits.InchPerCelcius:
                    oV = iV / .0254;
                    break;
                case LengthPerTemperatureUnits.InchPerFahrenheit:
                    iV2 = iV / .0254;
                    oV = new UTPerTemperature().Convert(iV2, PerTemperatureUnits.Celcius, PerTemperatureUnits.Fahrenheit);
                    break;
            }

            return oV;
        }
    }
}
