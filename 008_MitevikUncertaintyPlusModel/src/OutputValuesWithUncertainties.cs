/*
 * Groups one output type with its value and its absolute and relative uncertainty outputs.
 */
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Model
{
    public class OutputValuesWithUncertainties
    {
        public OutputType OutputType { get; set; }
        public Output Value { get; set; }
        public Output AbsoluteUncertaintyExpanded { get; set; }
        public Output AbsoluteUncertaintyStandard { get; set; }
        public Output RelativeUncertaintyExpanded { get; set; }
    }
}
