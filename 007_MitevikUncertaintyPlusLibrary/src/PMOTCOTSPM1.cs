/*
 * Presets the inherited calculation for crude turbine metering with its title, its reference and a
 * locked prover choice.
 */
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    public class PMOTCOTSPM1 : M401 {
        public const string CalcTitle = "Crude Metering: Turbine Meter";
        public const string UncertaintyCalcRef = "PMO-TCOT-SPM1";

        public PMOTCOTSPM1()
        {
            this.Title = CalcTitle;
            this.UncertaintyRef = UncertaintyCalcRef;

            // The value is set before the group is deactivated, so the group locks holding
            // VolProv.
            b701.GetOptionGroup("Prov").GetOption("VolProv").Value = true;
            b701.GetOptionGroup("Prov").IsActive = false;
        }
    }    
}
