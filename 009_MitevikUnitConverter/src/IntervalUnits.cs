/*
 * Lists months and years as interval units; Month is value 0.
 */
namespace Mitevik.UnitConverter
{
    public enum IntervalUnits
    {
        [EnumDescription("months")]
        Month,
        [EnumDescription("years")]
        Year
    }
}
