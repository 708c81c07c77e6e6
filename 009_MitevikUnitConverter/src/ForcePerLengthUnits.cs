/*
 * Lists 30 units as a grid of five force units, N, lbf, pdl, tonf and kgf, each over six lengths
 * in the fixed order m, cm, mm, ft, in, yd. A member's value is six times its force's position
 * plus its length's position, so lbfperft is 1×6+3 = 9 and kgfperyd is 4×6+5 = 29. Adding a length
 * or force anywhere but the end breaks that pattern for every later member.
 */
namespace Mitevik.UnitConverter
{
    public enum ForcePerLengthUnits
    {
        [EnumDescription("N/m")]
        Nperm,
        [EnumDescription("N/cm")]
        Npercm,
        [EnumDescription("N/mm")]
        Npermm,
        [EnumDescription("N/ft")]
        Nperft,
        [EnumDescription("N/in")]
        Nperin,
        [EnumDescription("N/yd")]
        Nperyd,
        [EnumDescription("lbf/m")]
        lbfperm,
        [EnumDescription("lbf/cm")]
        lbfpercm,
        [EnumDescription("lbf/mm")]
        lbfpermm,
        [EnumDescription("lbf/ft")]
        lbfperft,
        [EnumDescription("lbf/in")]
        lbfperin,
        [EnumDescription("lbf/yd")]
        lbfperyd,
        [EnumDescription("pdl/m")]
        pdlperm,
        [EnumDescription("pdl/cm")]
        pdlpercm,
        [EnumDescription("pdl/mm")]
        pdlpermm,
        [EnumDescription("pdl/ft")]
        pdlperft,
        [EnumDescription("pdl/in")]
        pdlperin,
        [EnumDescription("pdl/yd")]
        pdlperyd,
        /// <summary>
        /// The tonf members are named with tf, as in ForceUnits.
        /// </summary>
        [EnumDescription("tonf/m")]
        tfperm,
        [EnumDescription("tonf/cm")]
        tfpercm,
        [EnumDescription("tonf/mm")]
        tfpermm,
        [EnumDescription("tonf/ft")]
        tfperft,
        [EnumDescription("tonf/in")]
        tfperin,
        [EnumDescription("tonf/yd")]
        tfperyd,
        [EnumDescription("kgf/m")]
        kgfperm,
        [EnumDescription("kgf/cm")]
        kgfpercm,
        [EnumDescription("kgf/mm")]
        kgfpermm,
        [EnumDescription("kgf/ft")]
        kgfperft,
        [EnumDescription("kgf/in")]
        kgfperin,
        [EnumDescription("kgf/yd")]
        kgfperyd
    }
}
