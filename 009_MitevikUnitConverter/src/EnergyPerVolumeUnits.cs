/*
 * Lists energy per actual volume, its symbols unmarked by S or N, ending with MMBtu/ft³, which
 * neither the standard- nor the normal-volume enum has.
 */
namespace Mitevik.UnitConverter
{
    public enum EnergyPerVolumeUnits
    {
        [EnumDescription("J/m³")]
        Jperm3,
        [EnumDescription("kJ/m³")]
        KJperm3,
        [EnumDescription("MJ/m³")]
        MJperm3,
        [EnumDescription("Btu/ft³")]
        Btuperft3,
        [EnumDescription("kW.h/m³")]
        KWHrperm3,
        [EnumDescription("MMBtu/ft³")]
        MMBtuperft3,
    }
}
