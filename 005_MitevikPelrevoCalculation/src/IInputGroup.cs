/*
 * An input group with an id, a name and its inputs.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public interface IInputGroup
    {
        string Id { get; }
        string Name { get; }
        IInputList Inputs { get; }
    }
}
