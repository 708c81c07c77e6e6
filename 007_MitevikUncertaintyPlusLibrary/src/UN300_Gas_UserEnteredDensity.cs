using System.Linq;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The hand-written half of the generated module: the names the template uses for the
    /// blocks and inputs of UN300_Gas.
    /// </summary>
    public abstract partial class UN_300_Gas_UserEnteredDensity
    {
        // Without a KFactor input on the density block, the module's own coverage factor is used.
        protected Input bl008KFactor => _bl008.Inputs.Any(i => i.Id == "KFactor") ? _bl008.GetInput("KFactor") : GetInput("KFactor");
        protected BL001 _b001 => b001;
        protected BL003 _b003 => b003;
        protected BL004 _b004 => b004;
        protected BL301 _b301 => b301;
        protected Input absolutePressureInput => aps;
    }
}
