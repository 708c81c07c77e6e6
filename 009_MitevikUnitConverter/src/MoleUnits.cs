/*
 * Lists mol, kmol and Mmol, each a thousand times the one before.
 */
namespace Mitevik.UnitConverter
{
    public enum MoleUnits
    {
        [EnumDescription("mol")]
        Mole,
        [EnumDescription("kmol")]
        KMole,
        [EnumDescription("Mmol")]
        MMole
    }
}
