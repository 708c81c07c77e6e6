/*
 * Default display units for the flow calculations' inputs and outputs, one constant per unit type,
 * mostly SI-based such as kg/s, m³/s and MJ/kg.
 */
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Default display units of the flow calculations' inputs and outputs.
    /// </summary>
    public static class Flow
    {
        /// <summary>
        /// These are compile-time constants, so changing one takes effect only in assemblies
        /// recompiled against this class.
        /// </summary>
        public const FactorUnits DefaultFactor = FactorUnits.Decimal;
        public const DensityUnits DefaultDensity = DensityUnits.Kgperm3;
        /// <summary>
        /// Standard and normal densities and volume rates are separate unit types from their plain
        /// forms, so they get separate constants even though the units are the same.
        /// </summary>
        public const StandardDensityUnits DefaultStandardDensity = StandardDensityUnits.Kgperm3;
        public const NormalDensityUnits DefaultNormalDensity = NormalDensityUnits.Kgperm3;
        public const AccelerationUnits DefaultAcceleration = AccelerationUnits.mPerSecPerSec;
        public const PressureUnits DefaultPressure = PressureUnits.bara;
        public const TemperatureUnits DefaultTemperature = TemperatureUnits.Celcius;
        public const MassPerTimeUnits DefaultMassPerTime = MassPerTimeUnits.KgPers;
        public const VolumePerTimeUnits DefaultVolumePerTime = VolumePerTimeUnits.m3pers;
        public const StandardVolumePerTimeUnits DefaultStandardVolumePerTime = StandardVolumePerTimeUnits.m3pers;
        public const NormalVolumePerTimeUnits DefaultNormalVolumePerTime = NormalVolumePerTimeUnits.m3pers;
        public const EnergyPerMassUnits DefaultEnergyPerMass = EnergyPerMassUnits.MJperKg;
        public const EnergyPerStandardVolumeUnits DefaultEnergyPerStandardVolume = EnergyPerStandardVolumeUnits.MJperm3;
        public const EnergyPerTimeUnits DefaultEnergyPerTime = EnergyPerTimeUnits.MJpers;
    }
}
