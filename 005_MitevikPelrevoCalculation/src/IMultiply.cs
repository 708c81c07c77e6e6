/*
 * Declares an identified contract with a method taking an integer count.
 */
namespace Mitevik.Pelrevo.Calculation
{
    public interface IMultiply
    {
        string Id { get; }
        void MakeMultiple(int number);
    }
}
