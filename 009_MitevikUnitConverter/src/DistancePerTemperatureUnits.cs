/*
 * Lists millimetres, centimetres and metres per degree Celsius, smallest first.
 */
namespace Mitevik.UnitConverter
{
    public enum DistancePerTemperatureUnits
    {
        [EnumDescription("mm/°C")]
        mmperCelcius,
        [EnumDescription("cm/°C")]
        cmperCelcius,
        [EnumDescription("m/°C")]
        mperCelcius
    }
}
