/*
 * An output group with an id, a name and its outputs.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public interface IOutputGroup
    {
        string Id { get; }
        string Name { get; }
        IOutputList Outputs { get; }
    }
}
