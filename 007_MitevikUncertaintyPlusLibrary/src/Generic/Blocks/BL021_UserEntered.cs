/*
 * Registers a density uncertainty radio group offering user-entered and simple-calculation
 * options, both active, with user-entered selected initially.
 */
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library.Generic.Blocks
{
    internal class BL021_UserEntered : BL021
    {
        protected override void InitOptionGroups()
        {
            var opgDensity = AddOptionGroup(OptionGroupType.Radio, DENSITY_OPT, "Density uncertainty");
            opgDensity.AddOption(DENSITY_OPT_USERENTER, true, isActive: true, displayName: "User entered");
            opgDensity.AddOption(DENSITY_OPT_SIMPLECALC, false, isActive: true, displayName: "Simple calculation");
        }
    }
}
