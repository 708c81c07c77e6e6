/*
 * Three expansion-factor choices. User has value zero and is the default when unset.
 */
namespace Mitevik.Pelrevo.Calculation.Impl
{
    public enum ExpansionFactor
    {
        User,
        Calculated,
        Liquid
    };
}
