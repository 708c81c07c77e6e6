/*
 * Lists five energy-per-area units, joule multiples first, then Btu/ft² and kW.h/m².
 */
namespace Mitevik.UnitConverter
{
    public enum EnergyPerAreaUnits
    {
        [EnumDescription("J/m²")]
        Jperm2,
        [EnumDescription("kJ/m²")]
        KJperm2,
        [EnumDescription("MJ/m²")]
        MJperm2,
        [EnumDescription("Btu/ft²")]
        Btuperft2,
        [EnumDescription("kW.h/m²")]
        KWHrperm2
    }
}
