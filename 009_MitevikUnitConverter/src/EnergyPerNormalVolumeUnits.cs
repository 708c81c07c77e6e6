/*
 * Lists energy per normal volume; member names match the standard-volume enum, but each symbol
 * marks the volume with N, as J/Nm³.
 */
namespace Mitevik.UnitConverter
{
    public enum EnergyPerNormalVolumeUnits
    {
        [EnumDescription("J/Nm³")]
        Jperm3,
        [EnumDescription("kJ/Nm³")]
        KJperm3,
        [EnumDescription("MJ/Nm³")]
        MJperm3,
        [EnumDescription("Btu/Nft³")]
        Btuperft3,
    }
}
