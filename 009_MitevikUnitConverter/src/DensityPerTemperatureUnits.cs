/*
 * Lists density change per degree, the metric units per °C and the pound units per °F.
 */
namespace Mitevik.UnitConverter
{
    public enum DensityPerTemperatureUnits
    {
        [EnumDescription("kg/m³/°C")]
        KgPerm3PerDegC,
        /// <summary>
        /// Despite the m3 in its name, gPerm3PerDegC is tagged g/cm³/°C.
        /// </summary>
        [EnumDescription("g/cm³/°C")]
        gPerm3PerDegC,
        [EnumDescription("Mg/m³/°C")]
        MgPerm3PerDegC,
        [EnumDescription("lb/ft³/°F")]
        lbPerft3PerDegF,
        [EnumDescription("lb/in³/°F")]
        lbPerin3PerDegF
    }
}
