/*
 * Two modes, each carrying a Description text. Average has value zero, the default for an unset
 * field.
 */
using System.ComponentModel;

namespace Mitevik.Pelrevo.Calculation.Impl.Lorvanex
{
    public enum NetHeatingValueMode
    {
        [Description("15-minute block average")]
        Average,

        [Description("Feed forward")]
        FeedForward
    }
}
