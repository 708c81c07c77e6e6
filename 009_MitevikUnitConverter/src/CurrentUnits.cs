/*
 * Lists amperes, milliamperes and microamperes with symbols; Amps is value 0.
 */
namespace Mitevik.UnitConverter
{
    public enum CurrentUnits
    {
        [EnumDescription("A")]
        Amps,
        [EnumDescription("mA")]
        MilliAmps,
        [EnumDescription("µA")]
        MicroAmps
    }
}
