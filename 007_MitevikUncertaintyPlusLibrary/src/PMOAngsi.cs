/*
 * Presets the inherited M403 calculation under its own title and reference. It sets b701's 'Prov'
 * group to 'VolProv', then deactivates that group.
 */
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// PMO-Angsi Uncertainty Calc (turbine PMO-Angsi)
    /// </summary>
    public class PMOAngsi
        : M403
    {
        public const string CalcTitle = "Crude Metering: Turbine Meter";
        public const string UncertaintyCalcRef = "PMO-Angsi";

        /// <summary>
        /// Constructor
        /// </summary>
        public PMOAngsi()
            : base()
        {
            this.Title = PMOAngsi.CalcTitle;

            this.UncertaintyRef = PMOAngsi.UncertaintyCalcRef;

            // The option is chosen before the group is deactivated.
            b701.GetOptionGroup("Prov").GetOption("VolProv").Value=true;
            b701.GetOptionGroup("Prov").IsActive = false;

        }


    }
}
