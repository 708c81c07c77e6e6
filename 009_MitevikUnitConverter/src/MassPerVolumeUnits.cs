/*
 * Holds only kg/m³ and lb/barrel; Kgperm3 is value 0.
 */
namespace Mitevik.UnitConverter
{
    public enum MassPerVolumeUnits
    {
        [EnumDescription("kg/m³")]
        Kgperm3,
        [EnumDescription("lb/barrel")]
        lbPerBarrel
    }
}
