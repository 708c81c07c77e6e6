/*
 * Lists grams per unit of energy for kJ, MJ, Btu and dT, each tagged with its symbol.
 */
namespace Mitevik.UnitConverter
{
    public enum EnergyEmissionIntensityUnits
    {
        [EnumDescription("g/KJ")]
        gperKJ,
        [EnumDescription("g/MJ")]
        gperMJ,
        [EnumDescription("g/Btu")]
        gperBtu,
        [EnumDescription("g/dT")]
        gperdT
    }
}
