/*
 * Lists four angle units, radians to arc seconds, each tagged with its symbol.
 */
namespace Mitevik.UnitConverter
{
    public enum AngleUnits
    {
        [EnumDescription("rad")]
        Rad,
        [EnumDescription("°")]
        Deg,
        [EnumDescription("\'")]
        Min,
        [EnumDescription("\'\'")]
        Sec,
    }
}
