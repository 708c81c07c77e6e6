/*
 * Defines four preset orifice plate calculations: two build on a gas base and two on a liquid
 * base, and they differ only in the standard they fix. Each constructor runs the base constructor,
 * sets its title and uncertainty reference, marks one option in the base's "Standard" group as
 * chosen, then sets that group's IsActive to false.
 */
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M301 : M300_OrificeGas
    {
        public const string CalcTitle = "Gas Orifice Plate (ISO 5167)";
        public const string UncertaintyCalcRef = "M301";

        public M301() : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            // The group and option are looked up by name, so "Standard" and "5167" must match
            // names the gas base defines.
            b301.GetOptionGroup("Standard").GetOption("5167").Value = true;
            b301.GetOptionGroup("Standard").IsActive = false;
        }
    }

    public class M302 : M300_OrificeGas
    {
        public const string CalcTitle = "Gas Orifice Plate (AGA 3)";
        public const string UncertaintyCalcRef = "M302";

        public M302() : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            // Same steps as M301, but the "AGA" option is chosen instead.
            b301.GetOptionGroup("Standard").GetOption("AGA").Value = true;
            b301.GetOptionGroup("Standard").IsActive = false;
        }
    }

    public class M303 : M300_OrificeLiquid
    {
        public const string CalcTitle = "Liquid Orifice Plate (ISO 5167)";
        public const string UncertaintyCalcRef = "M303";

        public M303() : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            // The liquid base holds its standard choice in b303 rather than b301, with the same
            // option names.
            b303.GetOptionGroup("Standard").GetOption("5167").Value = true;
            b303.GetOptionGroup("Standard").IsActive = false;
        }
    }

    public class M304 : M300_OrificeLiquid
    {
        public const string CalcTitle = "Liquid Orifice Plate (AGA 3)";
        public const string UncertaintyCalcRef = "M304";

        public M304() : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            b303.GetOptionGroup("Standard").GetOption("AGA").Value = true;
            b303.GetOptionGroup("Standard").IsActive = false;
        }
    }
}
