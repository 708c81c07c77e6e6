/*
 * Three density choices. Auto has value zero and is the default for an unset field.
 */
namespace Mitevik.Pelrevo.Calculation.Impl
{
    public enum DensityRange
    {
        Auto,
        Density350To637,
        Density638To1074
    }
}
