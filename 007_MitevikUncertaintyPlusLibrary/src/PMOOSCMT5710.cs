/*
 * Presets the inherited M401 turbine calculation under its own title and reference. It fixes
 * b701's 'Prov' group to 'VolProv' as PMOAngsi does for M403, then deactivates the group.
 */
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// PMO-OSC-MT5710 Uncertainty Calc (turbine)
    /// </summary>
    public class PMOOSCMT5710 : M401
    {
        public const string CalcTitle = "Condensate Metering: Turbine Meter";
        public const string UncertaintyCalcRef = "PMO-OSC-MT5710";

        public PMOOSCMT5710()
            : base()
        {
            this.Title = PMOOSCMT5710.CalcTitle;

            this.UncertaintyRef = PMOOSCMT5710.UncertaintyCalcRef;

            b701.GetOptionGroup("Prov").GetOption("VolProv").Value = true;
            b701.GetOptionGroup("Prov").IsActive = false;
        }
    }
}
