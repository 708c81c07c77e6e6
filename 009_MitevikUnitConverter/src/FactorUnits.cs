/*
 * Lists a ratio as a decimal, percent or PPM, so 0.01 is 1 % or 10000 PPM.
 */
namespace Mitevik.UnitConverter
{
    public enum FactorUnits
    {
        [EnumDescription("Decimal")]
        Decimal,
        [EnumDescription("%")]
        PerCent,
        [EnumDescription("PPM")]
        PPM
    }
}
