/*
 * Describes one library calculation by its references and title, with two settable flags, and
 * creates a new ICalculation from it.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public interface ICalculationDetails
    {
        string CRef { get; }
        string FRef { get; }
        string KRef { get; }
        string Title { get; }
        string UncertaintyRef { get; }
        bool Locked { get; set; }
        bool LoadingFromKims { get; set; }
        ICalculation CreateInstance();
    }
}
