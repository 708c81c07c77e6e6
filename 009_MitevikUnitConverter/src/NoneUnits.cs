/*
 * Holds a single member, None, which is both the zero value and the only choice.
 */
namespace Mitevik.UnitConverter
{
    public enum NoneUnits
    {
        [EnumDescription("")]
        None
    }
}
