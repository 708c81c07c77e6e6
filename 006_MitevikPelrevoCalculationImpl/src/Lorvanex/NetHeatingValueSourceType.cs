/*
 * C408 builds its source radio options from these in value order, making Components the default.
 * The member names also form its input ids.
 */
using System.ComponentModel;

namespace Mitevik.Pelrevo.Calculation.Impl.Lorvanex
{
    public enum NetHeatingValueSourceType
    {
        [Description("Composition monitoring data on a 15-minute block average basis")]
        Components,
        [Description("System monitoring")]
        System
    }
}
