namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Lists 23 energy-rate units tagged with symbols, in no size order: per-second SI units come
    /// first, and later entries mix hours, days and minutes, so a member's value says nothing about
    /// its size.
    /// </summary>
    public enum EnergyPerTimeUnits
    {
        [EnumDescription("J/s")]
        Jpers,
        [EnumDescription("kJ/s")]
        KJpers,
        [EnumDescription("MJ/s")]
        MJpers,
        [EnumDescription("GJ/s")]
        GJpers,
        [EnumDescription("MJ/hr")]
        MJperhr,
        [EnumDescription("Btu/hr")]
        Btuperhr,
        [EnumDescription("MMBtu/hr")]
        MMBtuperhr,
        [EnumDescription("GJ/hr")]
        GJperhr,
        [EnumDescription("GJ/d")]
        GJperd,
        [EnumDescription("MJ/d")]
        MJperd,
        [EnumDescription("Btu/d")]
        Btuperd,
        [EnumDescription("kBtu/hr")]
        KBtuperhr,
        [EnumDescription("kBtu/d")]
        KBtuperd,
        [EnumDescription("MMBtu/d")]
        MMBtuperd,
        [EnumDescription("MMBtu/s")]
        MMBtupers,
        [EnumDescription("TJ/hr")]
        TJperhr,
        [EnumDescription("TJ/d")]
        TJperd,
        [EnumDescription("Btu/s")]
        Btupers,
        /// <summary>
        /// KWHrperhr is kW.h per hour, which is one kilowatt, or 1000 J/s, per unit.
        /// </summary>
        [EnumDescription("kW.h/hr")]
        KWHrperhr,
        [EnumDescription("Btu/min")]
        Btupermin,
        [EnumDescription("MW.h/d")]
        MWHrperd,
        [EnumDescription("GW.h/d")]
        GWHrperd,
        /// <summary>
        /// TJpers is value 22, the last member, placed after the day-based units rather than beside
        /// the other per-second units.
        /// </summary>
        [EnumDescription("TJ/s")]
        TJpers
    }
}
