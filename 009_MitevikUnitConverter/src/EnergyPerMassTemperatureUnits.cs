/*
 * Lists energy per mass per degree; BTUperlbmf is per °F and the other four are per kelvin.
 */
namespace Mitevik.UnitConverter
{
    public enum EnergyPerMassTemperatureUnits
    {
        [EnumDescription("J/kg.K")]
        JperKgK,
        [EnumDescription("kJ/kg.K")]
        KJperKgK,
        [EnumDescription("BTU/lb ℉")]
        BTUperlbmf,
        [EnumDescription("kcal/kg.K")]
        KcperKgK,
        [EnumDescription("kgf m/kg.K")]
        KgfmperKgK
    }
}
