/*
 * Unknown is set to -1, so UserEntered takes value zero and is the default for an unset field.
 */
namespace Mitevik.Pelrevo.Calculation.Impl
{
    public enum DischargeCoeffV
    {
        Unknown = -1,
        UserEntered,
        VariableWithRe,
        ClassicalAsCast,
        ClassicalMachined,
        ClassicalRoughWelded,
        VenturiNozzle
    }
}
