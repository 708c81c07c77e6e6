/*
 * Holds one member, so DateTime is both the zero value and the only choice.
 */
namespace Mitevik.UnitConverter
{
    public enum DateTimeUnits
    {
        [EnumDescription("Date/Time")]
        DateTime
    }
}
