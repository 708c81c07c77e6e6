/*
 * A group that holds a list of warnings.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public interface IWarningGroup
    {
        IWarningList Warnings { get; }
    }
}
