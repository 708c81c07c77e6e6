/*
 * Checks a calculation's mass flow input against a model maximum in kg/hr. It copies the converted
 * value into the intermediate of the same id, then returns a warning text, or an empty string when
 * the value is in range.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library.Helpers
{
    public static class CoriolisHelper
    {
        public static string MassFlowRateWarning(this UncertaintyCalculation calculation, double maxFlowRate)
        {
            var input = (Calculation)calculation;
            var qm = input.GetInput("qm");
            var qmInter = input.GetIntermediate("qm");
            // The intermediate is set before the check, so it holds the flow even when the warning
            // is returned.
            qmInter.Value = qm.InputUnit[MassPerTimeUnits.KgPerhr];
            // The negated <= also sends a NaN flow to the warning, since any comparison with NaN
            // is false.
            if (!(qm.InputUnit[MassPerTimeUnits.KgPerhr] <= maxFlowRate))
            {
                return $"Mass flow rate of {qm.InputUnit[MassPerTimeUnits.KgPerhr]}Kg/hr is out of range for model selected (max {maxFlowRate}Kg/hr)";
            }

            return string.Empty;
        }
    }
}
