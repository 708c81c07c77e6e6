/*
 * Lists density per normal volume, matching DensityUnits in member names and order, with N added
 * to each volume symbol except lb/USgal.
 */
namespace Mitevik.UnitConverter
{
    public enum NormalDensityUnits
    {
        [EnumDescription("kg/Nm³")]
        Kgperm3,
        [EnumDescription("g/Ncm³")]
        gpercm3,
        [EnumDescription("tonnes/Nm³")]
        Mgperm3,
        [EnumDescription("lb/Nft³")]
        lbperft3,
        [EnumDescription("lb/MMNft³")]
        lbperMMft3,
        [EnumDescription("lb/Nin³")]
        lbperin3,
        [EnumDescription("mg/Nm³")]
        mgperm3,
        [EnumDescription("lb/USgal")]
        lbperUSgallon,
    }
}
