/*
 * Lists nine length units, metric from m down to µm, then km, then imperial from inch to mile.
 */
namespace Mitevik.UnitConverter
{
    public enum LengthUnits
    {
        [EnumDescription("m")]
        m,
        [EnumDescription("cm")]
        cm,
        [EnumDescription("mm")]
        mm,
        [EnumDescription("µm")]
        mic,
        [EnumDescription("km")]
        Km,
        [EnumDescription("in")]
        inch,
        [EnumDescription("ft")]
        ft,
        [EnumDescription("yd")]
        yd,
        [EnumDescription("mi")]
        mi,
    }
}
