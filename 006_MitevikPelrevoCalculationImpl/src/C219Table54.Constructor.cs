/*
 * Adds a public parameterless constructor with an empty body to this partial class.
 */
namespace Mitevik.Pelrevo.Calculation.Impl
{
    public partial class C219Table54
    {
        public C219Table54()
        {
        }
    }
}
