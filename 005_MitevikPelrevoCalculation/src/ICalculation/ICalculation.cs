namespace Mitevik.Pelrevo.ICalculation
{
    /// <summary>
    /// The calculation interface under the namespace that older files import.
    /// </summary>
    public interface ICalculation : Mitevik.Pelrevo.Calculation.ICalculation
    {
    }
}
