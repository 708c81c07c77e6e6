/*
 * Lists density units, metric first, then pound-based, ending with pounds per US gallon.
 */
namespace Mitevik.UnitConverter
{
    public enum DensityUnits
    {
        [EnumDescription("kg/m³")]
        Kgperm3,
        [EnumDescription("g/cm³")]
        gpercm3,
        /// <summary>
        /// Mgperm3 carries the symbol tonnes/m³ rather than Mg/m³.
        /// </summary>
        [EnumDescription("tonnes/m³")]
        Mgperm3,
        [EnumDescription("lb/ft³")]
        lbperft3,
        [EnumDescription("lb/MMft³")]
        lbperMMft3,
        [EnumDescription("lb/in³")]
        lbperin3,
        [EnumDescription("mg/m³")]
        mgperm3,
        [EnumDescription("lb/USgal")]
        lbperUSgallon
    }
}
