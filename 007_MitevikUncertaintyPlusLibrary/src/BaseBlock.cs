/*
 * Minimal UncertaintyCalculation subclass whose constructor only sets the title and reference to a
 * single space.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;

    public class BaseBlock : UncertaintyCalculation
    {
        public BaseBlock()
        {
            Title = " ";
            UncertaintyRef = " ";
        }
    }
}
