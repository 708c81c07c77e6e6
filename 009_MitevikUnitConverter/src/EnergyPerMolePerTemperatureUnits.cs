/*
 * Lists joules per kelvin per mol and per kmol; JpermolperK is value 0.
 */
namespace Mitevik.UnitConverter
{
    public enum EnergyPerMolePerTemperatureUnits
    {
        [EnumDescription("J/mol.K")]
        JpermolperK,
        [EnumDescription("J/kmol.K")]
        JperKmolperK
    }
}
