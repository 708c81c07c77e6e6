/*
 * Lists five lengths, m, cm, mm, ft and in, each per °C then per °F, so even values are per
 * Celsius and odd per Fahrenheit: FeetPerFahrenheit is 7.
 */
namespace Mitevik.UnitConverter
{
    public enum LengthPerTemperatureUnits
    {
        [EnumDescription("m/°C")]
        MetrePerCelcius,
        [EnumDescription("m/°F")]
        MetrePerFahrenheit,
        [EnumDescription("cm/°C")]
        CentimetrePerCelcius,
        [EnumDescription("cm/°F")]
        CentimetrePerFahrenheit,
        [EnumDescription("mm/°C")]
        MillimetrePerCelcius,
        [EnumDescription("mm/°F")]
        MillimetrePerFahrenheit,
        [EnumDescription("ft/°C")]
        FeetPerCelcius,
        [EnumDescription("ft/°F")]
        FeetPerFahrenheit,
        [EnumDescription("in/°C")]
        InchPerCelcius,
        [EnumDescription("in/°F")]
        InchPerFahrenheit,
    }
}
