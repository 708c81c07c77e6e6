/*
 * Lists molar-mass units; kg/kmol and g/mol are the same size, both one gram per mole.
 */
namespace Mitevik.UnitConverter
{
    public enum MassPerMoleUnits
    {
        [EnumDescription("kg/mol")]
        KgPerMole,
        [EnumDescription("kg/kmol")]
        KgPerKMole,
        [EnumDescription("kg/Mmol")]
        KgPerMMole,
        [EnumDescription("g/mol")]
        gPerMole
    }
}
