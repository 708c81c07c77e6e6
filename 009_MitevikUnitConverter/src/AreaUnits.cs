/*
 * Lists eight area units, metric then imperial, each tagged with its squared symbol; sqMetre is
 * value 0.
 */
namespace Mitevik.UnitConverter
{
    public enum AreaUnits
    {
        [EnumDescription("m²")]
        sqMetre,
        [EnumDescription("mm²")]
        sqmm,
        [EnumDescription("cm²")]
        sqcm,
        [EnumDescription("km²")]
        sqKm,
        [EnumDescription("in²")]
        sqInch,
        [EnumDescription("ft²")]
        sqFeet,
        [EnumDescription("yd²")]
        sqYard,
        [EnumDescription("mi²")]
        sqMile
    }
}
