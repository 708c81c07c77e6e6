/*
 * A warning description tied to the name of a parameter.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public interface IWarning
    {
        string ParameterName { get; }
        string Description { get; }
    }
}
