/*
 * Lists m²/s, mm²/s and centistokes; 1 cSt equals 1 mm²/s, so those two are the same size.
 */
namespace Mitevik.UnitConverter
{
    public enum KinematicViscosityUnits
    {
        [EnumDescription("m²/s")]
        SqMetrePerSec,
        [EnumDescription("mm²/s")]
        SqMillimetrePerSec,
        [EnumDescription("cSt")]
        cSt
    }
}
