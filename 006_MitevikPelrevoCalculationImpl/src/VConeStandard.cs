/*
 * Two standard choices. Standard2000 has value zero, the default when unset.
 */
namespace Mitevik.Pelrevo.Calculation.Impl
{
    public enum VConeStandard
    {
        Standard2000,
        Standard2005
    };
}
