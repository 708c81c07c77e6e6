/*
 * Lists energy per standard volume, with S marking each volume symbol; KWHrperm3 has no
 * normal-volume counterpart.
 */
namespace Mitevik.UnitConverter
{
    public enum EnergyPerStandardVolumeUnits
    {
        [EnumDescription("J/Sm³")]
        Jperm3,
        [EnumDescription("kJ/Sm³")]
        KJperm3,
        [EnumDescription("MJ/Sm³")]
        MJperm3,
        [EnumDescription("Btu/Sft³")]
        Btuperft3,
        [EnumDescription("kW.h/Sm³")]
        KWHrperm3,
    }
}
