/*
 * Four correction choices. None has value zero, so it is the default for an unset field.
 */
namespace Mitevik.Pelrevo.Calculation.Impl
{
    public enum CorrectionMethod
    {
        None,
        Murdock,
        Chisholm,
        User
    };
}
