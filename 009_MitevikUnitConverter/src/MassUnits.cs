/*
 * Lists ten mass units in mixed order; Ton is the short ton, Tonne the metric tonne and longton
 * the long ton, and Klb and Mlb carry the dotted symbols k.lb and M.lb.
 */
namespace Mitevik.UnitConverter
{
    public enum MassUnits
    {
        [EnumDescription("kg")]
        Kg,
        [EnumDescription("g")]
        g,
        [EnumDescription("k.lb")]
        Klb,
        [EnumDescription("lb")]
        lb,
        [EnumDescription("short ton")]
        Ton,
        [EnumDescription("tonne")]
        Tonne,
        [EnumDescription("mg")]
        mg,
        [EnumDescription("M.lb")]
        Mlb,
        [EnumDescription("µg")]
        mcg,
        [EnumDescription("long ton")]
        longton
    }
}
