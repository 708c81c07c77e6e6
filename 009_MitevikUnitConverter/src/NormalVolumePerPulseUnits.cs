/*
 * Lists normal volume per pulse; names give only the volume unit, and the N and per-pulse parts
 * are in the symbol.
 */
namespace Mitevik.UnitConverter
{
    public enum NormalVolumePerPulseUnits
    {
        [EnumDescription("Nm³/plse")]
        m3,
        [EnumDescription("Ncm³/plse")]
        cm3,
        [EnumDescription("Nl/plse")]
        l,
        [EnumDescription("Nin³/plse")]
        in3,
        [EnumDescription("Nft³/plse")]
        ft3
    }
}
