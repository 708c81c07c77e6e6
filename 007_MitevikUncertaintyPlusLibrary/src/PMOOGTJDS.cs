/*
 * Presets the inherited M301 orifice calculation under its own title and reference. It selects
 * fixed options in b005, b006, b008 and b301 and deactivates each option group it touches.
 */
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// PMO-OGT-JDS Uncertainty Calc (orifice calculation)
    /// </summary>
    public class PMOOGTJDS : M301
    {
        public const string CalcTitle = "Gas Metering: Orifice Plate";
        public const string UncertaintyCalcRef = "PMO-OGT-JDS";

        public PMOOGTJDS()
            : base()
        {
            this.Title = PMOOGTJDS.CalcTitle;

            this.UncertaintyRef = PMOOGTJDS.UncertaintyCalcRef;

            // b005's Calc group is only deactivated, with no option chosen here, unlike the other
            // groups.
            b005.GetOptionGroup("Calc").IsActive = false;
            b005.GetOptionGroup("Std").GetOption("94").Value = true;
            b005.GetOptionGroup("Std").IsActive = false;

            // Each of these groups gets its option set before IsActive is turned off.
            b006.GetOptionGroup("Calc").GetOption("AGA").Value = true;
            b006.GetOptionGroup("Calc").IsActive = false;

            b006.GetOptionGroup("Std").GetOption("94").Value = true;
            b006.GetOptionGroup("Std").IsActive = false;

            b008.GetOptionGroup("Calc").GetOption("ISO").Value = true;
            b008.GetOptionGroup("Calc").IsActive = false;

            b008.GetOptionGroup("ISOStd").GetOption("95").Value = true;
            b008.GetOptionGroup("ISOStd").IsActive = false;

            b301.GetOptionGroup("5167Standard").GetOption("03").Value = true;
            b301.GetOptionGroup("5167Standard").IsActive = false;
        }


    }
}
