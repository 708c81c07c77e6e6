/*
 * Lists mass per pulse in kg, g, lb and tonnes; names give only the mass, the symbol adds per
 * pulse.
 */
namespace Mitevik.UnitConverter
{
    public enum MassPerPulseUnits
    {
        [EnumDescription("kg/pulse")]
        Kg,
        [EnumDescription("g/pulse")]
        g,
        [EnumDescription("lb/pulse")]
        lb,
        [EnumDescription("tonnes/pulse")]
        Ton
    }
}
