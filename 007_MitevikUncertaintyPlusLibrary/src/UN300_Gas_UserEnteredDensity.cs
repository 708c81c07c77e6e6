using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The hand-written half of the generated UN_300_Gas_UserEnteredDensity: the names the
    /// template uses for the blocks and inputs that UN300_Gas and BaseModule already hold.
    /// </summary>
    public abstract partial class UN_300_Gas_UserEnteredDensity
    {
        protected BL001 _b001 => b001;
        protected BL003 _b003 => b003;
        protected BL004 _b004 => b004;
        protected BL301 _b301 => b301;

        protected Input absolutePressureInput => aps;

        protected Input bl008KFactor => _bl008.GetInput("KFactor");
    }
}
