/*
 * Holds one member, mole percent, which is also the zero value.
 */
namespace Mitevik.UnitConverter
{
    public enum MoleCompositionUnits
    {
        [EnumDescription("mol%")]
        MolePercent
    }
}
