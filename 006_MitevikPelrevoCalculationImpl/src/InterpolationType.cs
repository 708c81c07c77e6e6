/*
 * Three interpolation kinds. Linear has value zero, the default for an unset field.
 */
namespace Mitevik.Pelrevo.Calculation.Impl
{
    public enum InterpolationType
    {
        Linear,
        Polynomial,
        Spline
    };
}
