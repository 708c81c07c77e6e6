/*
 * Lists every quantity kind in one enum, each member tagged with an EnumDescription key that
 * spells the kind after a UT prefix rather than giving a unit symbol. Members take implicit int
 * values in declaration order from zero. A member added at the end keeps every existing value,
 * while one inserted in the middle shifts every member after it. The order is not the one
 * ConversionType uses, so the same name can stand for different numbers in the two enums.
 */
namespace Mitevik.UnitConverter
{
    public enum AllUnitTypes
    {
        /// <summary>
        /// Scalar is value 0, so default(AllUnitTypes) and any unassigned field of this type read
        /// as Scalar.
        /// </summary>
        [EnumDescription("UTScalar")]
        Scalar,
        /// <summary>
        /// This member and the eight after it, up to TemperaturePerTime, have no same-named member
        /// in ConversionType; that is why Pressure is 10 here but 1 there.
        /// </summary>
        [EnumDescription("UTSoundIntensity")]
        SoundIntensity,
        [EnumDescription("UTDistancePerTemperature")]
        DistancePerTemperature,
        [EnumDescription("UTEnergyPerArea")]
        EnergyPerArea,
        [EnumDescription("UTInterval")]
        Interval,
        [EnumDescription("UTPressurePerTime")]
        PressurePerTime,
        [EnumDescription("UTMoleComposition")]
        MoleComposition,
        /// <summary>
        /// None is value 7, not the zero value, so a field left at its default is Scalar rather
        /// than None.
        /// </summary>
        [EnumDescription("UTNone")]
        None,
        [EnumDescription("UTPerArea")]
        PerArea,
        [EnumDescription("UTTemperaturePerTime")]
        TemperaturePerTime,
        [EnumDescription("UTPressure")]
        Pressure,
        /// <summary>
        /// PressureU carries the same description key as Pressure, so the key alone does not tell
        /// the two apart.
        /// </summary>
        [EnumDescription("UTPressure")]
        PressureU,
        [EnumDescription("UTPerPressure")]
        PerPressure,
        [EnumDescription("UTPressurePerPressure")]
        PressurePerPressure,
        [EnumDescription("UTTemperature")]
        Temperature,
        [EnumDescription("UTPerTemperature")]
        PerTemperature,
        [EnumDescription("UTPPMPerPressure")]
        PPMPerPressure,
        [EnumDescription("UTPPMPerTemperature")]
        PPMPerTemperature,
        [EnumDescription("UTMass")]
        Mass,
        [EnumDescription("UTPerMass")]
        PerMass,
        [EnumDescription("UTMassPerTime")]
        MassPerTime,
        [EnumDescription("UTMassPerMole")]
        MassPerMole,
        [EnumDescription("UTVolume")]
        Volume,
        [EnumDescription("UTStandardVolume")]
        StandardVolume,
        /// <summary>
        /// Names here shorten words that the keys spell in full, as NormVolume with UTNormalVolume,
        /// so a key is not always UT plus the member name.
        /// </summary>
        [EnumDescription("UTNormalVolume")]
        NormVolume,
        [EnumDescription("UTPerVolume")]
        PerVolume,
        [EnumDescription("UTVolumePerTime")]
        VolumePerTime,
        [EnumDescription("UTStandardVolumePerTime")]
        StandardVolumePerTime,
        [EnumDescription("UTNormalVolumePerTime")]
        NormVolumePerTime,
        [EnumDescription("UTEnergy")]
        Energy,
        [EnumDescription("UTEnergyPerVolume")]
        EnergyPerVolume,
        [EnumDescription("UTEnergyPerStandardVolume")]
        EnergyPerStandardVolume,
        [EnumDescription("UTEnergyPerMass")]
        EnergyPerMass,
        [EnumDescription("UTEnergyPerMole")]
        EnergyPerMole,
        [EnumDescription("UTEnergyPerTime")]
        EnergyPerTime,
        [EnumDescription("UTDensity")]
        Density,
        [EnumDescription("UTDensityPerTemperature")]
        DensityPerTemperature,
        [EnumDescription("UTStandardDensity")]
        StandardDensity,
        [EnumDescription("UTNormalDensity")]
        NormDensity,
        [EnumDescription("UTPowerPerMass")]
        PowerPerMass,
        [EnumDescription("UTPower")]
        Power,
        [EnumDescription("UTTime")]
        Time,
        [EnumDescription("UTPerTime")]
        PerTime,
        [EnumDescription("UTTimePerTemperature")]
        TimePerTemperature,
        [EnumDescription("UTTimePerPressure")]
        TimePerPressure,
        [EnumDescription("UTLength")]
        Length,
        [EnumDescription("UTLengthPerTemperature")]
        LengthPerTemperature,
        [EnumDescription("UTViscosity")]
        Viscosity,
        [EnumDescription("UTKinematicViscosity")]
        KinematicViscosity,
        [EnumDescription("UTArea")]
        Area,
        [EnumDescription("UTAcceleration")]
        Acceleration,
        [EnumDescription("UTForce")]
        Force,
        [EnumDescription("UTAngle")]
        Angle,
        [EnumDescription("UTResistance")]
        Resistance,
        [EnumDescription("UTVelocity")]
        Velocity,
        [EnumDescription("UTVoltage")]
        Voltage,
        [EnumDescription("UTCurrent")]
        Current,
        [EnumDescription("UTPulsesPerVolume")]
        PulsesPerVolume,
        [EnumDescription("UTMole")]
        Mole,
        [EnumDescription("UTPerMole")]
        PerMole,
        [EnumDescription("UTVolumePerPulse")]
        VolumePerPulse,
        [EnumDescription("UTStandardVolumePerPulse")]
        StandardVolumePerPulse,
        [EnumDescription("UTNormalVolumePerPulse")]
        NormVolumePerPulse,
        [EnumDescription("UTMassPerPulse")]
        MassPerPulse,
        /// <summary>
        /// DateTime and Boolean are enum members, written AllUnitTypes.DateTime and
        /// AllUnitTypes.Boolean, and are not the System types.
        /// </summary>
        [EnumDescription("UTDateTime")]
        DateTime,
        [EnumDescription("UTEnergyPerNormalVolume")]
        EnergyPerNormVolume,
        [EnumDescription("UTPulsesPerStandardVolume")]
        PulsesPerStandardVolume,
        [EnumDescription("UTPulsesPerNormalVolume")]
        PulsesPerNormVolume,
        [EnumDescription("UTFactor")]
        Factor,
        [EnumDescription("UTPressurePerMass")]
        PressurePerMass,
        [EnumDescription("UTBoolean")]
        Boolean,
        [EnumDescription("UTPulsesPerMass")]
        PulsesPerMass,
        [EnumDescription("UTMolePerVolume")]
        MolePerVolume,
        [EnumDescription("UTPerNormalVolume")]
        PerNormVolume,
        [EnumDescription("UTPerStandardVolume")]
        PerStandardVolume,
        /// <summary>
        /// The key for this member has a Per that its name leaves out.
        /// </summary>
        [EnumDescription("UTEnergyPerMolePerTemperature")]
        EnergyPerMoleTemperature,
        [EnumDescription("UTTemperaturePerPressure")]
        TempPerPressure,
        [EnumDescription("UTPerLength")]
        PerLength,
        [EnumDescription("UTForcePerLength")]
        ForcePerLength,
        [EnumDescription("UTEnergyPerMassTemperature")]
        EnergyPerMassTemp,
        [EnumDescription("UTMassPerVolume")]
        MassPerVolume,
        [EnumDescription("UTTemperatureDifference")]
        TemperatureDifference,
        [EnumDescription("UTVolumePerMole")]
        VolumePerMole,
        [EnumDescription("UTVolumePerMass")]
        VolumePerMass,
        [EnumDescription("UTEnergyEmissionIntensity")]
        EnergyEmissionIntensity,
    }
}
