/*
 * Lists joule multiples per kilogram, then Btu and dT per pound, each with its symbol.
 */
namespace Mitevik.UnitConverter
{
    public enum EnergyPerMassUnits
    {
        [EnumDescription("J/kg")]
        JperKg,
        [EnumDescription("kJ/kg")]
        KJperKg,
        [EnumDescription("MJ/kg")]
        MJperKg,
        [EnumDescription("Btu/lb")]
        BTUperlb,
        [EnumDescription("dT/lb")]
        dTperlb
    }
}
