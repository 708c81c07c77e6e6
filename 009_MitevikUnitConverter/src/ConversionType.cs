namespace Mitevik.UnitConverter
{
    /// <summary>
    /// The order here differs from AllUnitTypes, so the same name has a different numeric value in
    /// each enum. Convert between them by name or description, never by casting the integer.
    /// </summary>
    public enum ConversionType
    {
        /// <summary>
        /// Scalar is value zero, so an unset ConversionType reads as Scalar.
        /// </summary>
        [EnumDescription("UTScalar")]
        Scalar,
        [EnumDescription("UTPressure")]
        Pressure,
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
        /// <summary>
        /// Each Units enum listed in these trailing comments gives the display labels for one
        /// category. Its member order fixes the numeric value a stored unit selection refers to.
        /// </summary>
        [EnumDescription("UTMass")]
        Mass,               // = kg, g, lb, tonnes, short ton, klb, Mlb, mg, µg, long ton
        [EnumDescription("UTPerMass")]
        PerMass,
        [EnumDescription("UTMassPerTime")]
        MassPerTime,        // = kg/s, kg/hr, kg/d, lb/s, lb/hr, short ton/hr, short ton/d, klb/s, klb/hr, klb/d, tonne/s, tonne/hr, tonne/d,
        // long ton/s, long ton/hr, long ton/d
        [EnumDescription("UTMassPerMole")]
        MassPerMole,        // = kg/mol, kg/kmol, kg/Mmol, g/mol
        [EnumDescription("UTVolume")]
        Volume,
        /// <summary>
        /// Std and Norm prefixes here map to the Standard and Normal descriptions used elsewhere.
        /// </summary>
        [EnumDescription("UTStandardVolume")]
        StdVolume,
        [EnumDescription("UTNormalVolume")]
        NormVolume,
        [EnumDescription("UTPerVolume")]
        PerVolume,
        [EnumDescription("UTVolumePerTime")]
        VolumePerTime,
        [EnumDescription("UTStandardVolumePerTime")]
        StdVolumePerTime,
        [EnumDescription("UTNormalVolumePerTime")]
        NormVolumePerTime,
        [EnumDescription("UTEnergy")]
        Energy,             // = J, kJ, MJ, GJ, TJ, W.h, kW.h, W.s, Btu, kBtu, MMBtu, dT, cal, kcal, MMkcal
        [EnumDescription("UTEnergyPerVolume")]
        EnergyPerVolume,    // = J/m³, kJ/m³, MJ/m³, Btu/ft³, kW.h/m³
        [EnumDescription("UTEnergyPerStandardVolume")]
        EnergyPerStdVolume, // = J/Sm³, kJ/Sm³, MJ/Sm³, Btu/Sft³, kW.h/Sm³
        [EnumDescription("UTEnergyPerMass")]
        EnergyPerMass,      // = J/kg, kJ/kg, MJ/kg, Btu/lb, dT/lb
        [EnumDescription("UTEnergyPerMole")]
        EnergyPerMole,      // = Jmol, kJmol, MJmol, J/kmol, kJ/kmol, MJ/kmol, J/Mmol, kJ/Mmol, MJ/Mmol
        [EnumDescription("UTEnergyPerTime")]
        EnergyPerTime,      // = J/s, kJ/s, MJ/s, GJ/s, MJ/hr, Btu/hr, MMBtu/hr, GJ/hr, GJ/d, MJ/d, Btu/d,
        // kBtu/hr, kBtu/d, MMBtu/d, MMBtu/s, TJ/hr, TJ/d, Btu/s
        [EnumDescription("UTDensity")]
        Density,            // = kg/m³, g/cm, Mg/m³, lb/ft³, lb/MMft³, lb/in³, mg/m³
        /// <summary>
        /// Unit labels for this category come from DensityPerTemperatureUnits, whose descriptions
        /// are the labels shown.
        /// </summary>
        [EnumDescription("UTDensityPerTemperature")]
        DensityPerTemperature,   // = kg/m³/¡C, g/cm³/¡C, Mg/m³/¡C, lb/ft³/¡F, lb/in³/¡F
        [EnumDescription("UTStandardDensity")]
        StdDensity,
        [EnumDescription("UTNormalDensity")]
        NormDensity,        // = kg/Nm³, g/Ncm³, Mg/Nm³, lb/Nft³, lb/MMNft³, lb/Nin³, mg/Nm³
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
        Length,             // = m, cm, mm, µm, in, ft, yd, mi
        [EnumDescription("UTLengthPerTemperature")]
        LengthPerTemperature,   // = m/¡C, m/F, cm/¡C, cm/F, mm/¡C, mm/F, ft/¡C, ft/F,
        // in/¡C, in/F
        [EnumDescription("UTViscosity")]
        Viscosity,
        [EnumDescription("UTKinematicViscosity")]
        KinematicViscosity, // = m²/s, mm²/s, cSt
        [EnumDescription("UTArea")]
        Area,               // = m², mm², cm², km², in², ft², yd², mi²
        [EnumDescription("UTAcceleration")]
        Acceleration,
        [EnumDescription("UTForce")]
        Force,              // = N, lbf, pdl, tonf, kgf
        [EnumDescription("UTAngle")]
        Angle,              // = rad, °, ', ''
        [EnumDescription("UTResistance")]
        Resistance,
        [EnumDescription("UTVelocity")]
        Velocity,
        [EnumDescription("UTVoltage")]
        Voltage,
        [EnumDescription("UTCurrent")]
        Current,            // = A, mA, microA
        [EnumDescription("UTPulsesPerVolume")]
        PulsesPerVolume,
        [EnumDescription("UTMole")]
        Mole,               // = mol, kmol, Mmol
        [EnumDescription("UTPerMole")]
        PerMole,
        [EnumDescription("UTVolumePerPulse")]
        VolumePerPulse,
        [EnumDescription("UTStandardVolumePerPulse")]
        StdVolumePerPulse,
        [EnumDescription("UTNormalVolumePerPulse")]
        NormVolumePerPulse, // = Nm³/plse, Ncm³/plse, Nl/plse, Nin³/plse, Nft³/plse
        [EnumDescription("UTMassPerPulse")]
        MassPerPulse,       // = kg/pulse, g/pulse, lb/pulse, tonnes/pulse
        /// <summary>
        /// DateTime has a single label-only unit, so there is nothing to scale.
        /// </summary>
        [EnumDescription("UTDateTime")]
        DateTime,           // = Date/Time
        [EnumDescription("UTEnergyPerNormalVolume")]
        EnergyPerNormVolume,    // = J/Nm³, kJ/Nm³, MJ/Nm³, Btu/Nft³
        [EnumDescription("UTPulsesPerStandardVolume")]
        PulsesPerStdVolume,
        [EnumDescription("UTPulsesPerNormalVolume")]
        PulsesPerNormVolume,
        /// <summary>
        /// Factor covers dimensionless ratios. For example, 0.05 Decimal is 5 % or 50000 PPM.
        /// </summary>
        [EnumDescription("UTFactor")]
        Factor,             // = Decimal, %, PPM
        [EnumDescription("UTPressurePerMass")]
        PressurePerMass,
        /// <summary>
        /// Boolean units are label pairs. Conversion between them changes wording only.
        /// </summary>
        [EnumDescription("UTBoolean")]
        Boolean,            // = TrueFalse, YesNo, OnOff, RisingFalling
        [EnumDescription("UTPulsesPerMass")]
        PulsesPerMass,
        [EnumDescription("UTMolePerVolume")]
        MolePerVolume,      // = mol/m³, mol/cm³, mol/dm³, mol/l, kmol/m³, Kmol/cm³,
        // kmol/l, Mmol/m³, Mmol/cm³, Mmol/l,
        [EnumDescription("UTPerNormalVolume")]
        PerNormVolume,
        [EnumDescription("UTPerStandardVolume")]
        PerStdVolume,
        [EnumDescription("UTEnergyPerMolePerTemperature")]
        EnergyPerMoleTemperature,// = J/mol.K, J/kmol.K
        [EnumDescription("UTTemperaturePerPressure")]
        TempPerPressure,
        [EnumDescription("UTPerLength")]
        PerLength,
        [EnumDescription("UTForcePerLength")]
        ForcePerLength,     // = N/m, N/cm, N/mm, N/ft, N/in, N/yd, lbf/m, lbf/cm,
        // lbf/mm lbf/ft, lbf/in, lbf/yd, pdl/m,
        // pdl/cm, pdl/mm, pdl/ft, pdl/in, pdl/yd,
        // tonf/m, tonf/cm, tonf/mm, tonf/ft, tonf/in,tonf/yd,
        // kgf/m, kgf/cm, kgf/mm, kgf/ft, kgf/in, kgf/yd
        [EnumDescription("UTEnergyPerMassTemperature")]
        EnergyPerMassTemp,  // = J/kg.K, kJ/kg.K, BTU/lb ¡F, kcal/kg.K, kgf m/kg.K
        [EnumDescription("UTMassPerVolume")]
        MassPerVolume,      // = kg/m3, lb/barrel,
        [EnumDescription("UTTemperatureDifference")]
        TemperatureDifference,
        [EnumDescription("UTVolumePerMole")]
        VolumePerMole,
        [EnumDescription("UTVolumePerMass")]
        VolumePerMass,
        [EnumDescription("UTEnergyEmissionIntensity")]
        EnergyEmissionIntensity,
        /// <summary>
        /// PressureU is last here but follows Pressure in AllUnitTypes.
        /// </summary>
        [EnumDescription("UTPressureU")]
        PressureU
    }
}
