/*
 * A named group exposing two detail lists, CalculationDetails and FCalculations.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public interface ICalculationGroup
    {
        string Name { get; }
        ICalculationDetailsList CalculationDetails { get; }
        ICalculationDetailsList FCalculations { get; }
    }
}
