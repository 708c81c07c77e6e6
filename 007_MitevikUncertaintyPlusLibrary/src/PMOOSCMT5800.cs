/*
 * Presets the inherited calculation for orifice-plate gas metering: the constructor sets its title
 * and reference, then picks one option in several groups of b005, b006, b008 and b301 and
 * deactivates each of those groups, so the choices stay fixed.
 */
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    public class PMOOSCMT5800 : M301 {
        public const string CalcTitle = "Gas Metering: Orifice Plate";
        public const string UncertaintyCalcRef = "PMO-OSC-MT5800";

        public PMOOSCMT5800()
        {
            this.Title = CalcTitle;
            // Each option value is set before its group is deactivated, so the group is locked
            // holding the preset choice.
            this.UncertaintyRef = UncertaintyCalcRef;
            // No option is chosen in this group before it is deactivated, so it is locked holding
            // whatever value it already has.
            b005.GetOptionGroup("Calc").IsActive = false;
            b005.GetOptionGroup("Std").GetOption("94").Value = true;
            b005.GetOptionGroup("Std").IsActive = false;

            b006.GetOptionGroup("Calc").GetOption("AGA").Value = true;
            b006.GetOptionGroup("Calc").IsActive = false;
            b006.GetOptionGroup("Std").GetOption("94").Value = true;
            b006.GetOptionGroup("Std").IsActive = false;

            b008.GetOptionGroup("Calc").GetOption("ISO").Value = true;
            b008.GetOptionGroup("Calc").IsActive = false;
            b008.GetOptionGroup("ISOStd").GetOption("95").Value = true;
            b008.GetOptionGroup("ISOStd").IsActive = false;

            // Only this one group of b301 is preset here; any other b301 groups are left as they
            // are.
            b301.GetOptionGroup("5167Standard").GetOption("03").Value = true;
            b301.GetOptionGroup("5167Standard").IsActive = false;
        }
    }
}
