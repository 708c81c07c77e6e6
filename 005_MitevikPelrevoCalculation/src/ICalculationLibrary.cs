namespace Mitevik.Pelrevo.Calculation
{
    public interface ICalculationLibrary
    {
        /// <summary>
        /// Null when no calculation has this C, F or K reference, or when it is not licensed.
        /// </summary>
        ICalculation CreateInstance(string calculationReference);
        ICalculationGroupList CalculationGroups { get; }
        ICalculationDetailsList AllCalculations { get; }
        ICalculationDetailsList AllFCalculations { get; }
    }
}
