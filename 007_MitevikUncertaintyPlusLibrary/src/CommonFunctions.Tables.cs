using System;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public static partial class CommonFunctions
    {
        /// <summary>
        /// Column positions of the table made by CreateInputTableAndColumns.
        /// </summary>
        public enum InputTableHeader
        {
            Symbol,
            Variable,
            Unit,
            Distribution,
            Divisor,
            uxi,
            ci,
            unxi
        }

        /// <summary>
        /// Column positions of the table made by CreateOutputTableAndColumns (Symbol, Parameter,
        /// Value, Standard Uncertainty, Probability Distribution, Multiplier, Expanded
        /// Uncertainty, Relative Uncertainty).
        /// </summary>
        public enum OutputTableHeader
        {
            Symbol,
            Variable,
            StandardUncertainty,
            AbsoluteUncertainty,
            Distribution,
            CoverageFactor,
            ExpandedUncertainty,
            ExpandedRelative
        }

        /// <summary>
        /// The display text of a unit (its description attribute).
        /// </summary>
        public static string GetJsonDescriptionAttribute(Enum value)
        {
            return EnumHelper.GetDescription(value);
        }
    }
}
