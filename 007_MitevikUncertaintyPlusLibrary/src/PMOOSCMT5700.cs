/*
 * Applies the same M301 option presets and title as the PMO-OGT-JDS calculation and differs only
 * in its reference. b005, b006, b008 and b301 get fixed options, and their option groups are
 * deactivated.
 */
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// PMO-OSC-MT5700 Uncertainty Calc (orifice-PMO-OSC-MT5700)
    /// </summary>
    public class PMOOSCMT5700 : M301
    {
        /// <summary>
        /// The title matches PMOOGTJDS's, so only UncertaintyRef tells the two apart.
        /// </summary>
        public const string CalcTitle = "Gas Metering: Orifice Plate";
        public const string UncertaintyCalcRef = "PMO-OSC-MT5700";

        public PMOOSCMT5700()
            : base()
        {
            this.Title = PMOOSCMT5700.CalcTitle;

            this.UncertaintyRef = PMOOSCMT5700.UncertaintyCalcRef;
            

            // b005's Calc group is deactivated without an option being chosen; each other group
            // has its option set first.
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

            b301.GetOptionGroup("5167Standard").GetOption("03").Value = true;
            b301.GetOptionGroup("5167Standard").IsActive = false;
        }


    }
}
