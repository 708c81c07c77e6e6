/*
 * Lists five force units, newton as value 0, with the tf member tagged tonf.
 */
namespace Mitevik.UnitConverter
{
    public enum ForceUnits
    {
        [EnumDescription("N")]
        N,
        [EnumDescription("lbf")]
        lbf,
        [EnumDescription("pdl")]
        pdl,
        [EnumDescription("tonf")]
        tf,
        [EnumDescription("kgf")]
        Kgf,
    }
}
