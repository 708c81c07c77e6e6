using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Unit types for module inputs. Each read gives a new instance, as every input owns its unit
    /// object.
    /// </summary>
    public static class HelperFunctions
    {
        public static UnitTypeBase umScalar => new UTScalar();
        public static UnitTypeBase umTemperature => new UTTemperature();
        public static UnitTypeBase umVelocity => new UTVelocity();
    }
}
