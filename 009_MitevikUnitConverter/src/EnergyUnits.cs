/*
 * Lists 17 energy units tagged with symbols: joule multiples, watt-based units, the Btu family, dT
 * and the calorie family, with MW.h and GW.h at the end instead of beside W.h and kW.h.
 */
namespace Mitevik.UnitConverter
{
    public enum EnergyUnits
    {
        [EnumDescription("J")]
        J,
        [EnumDescription("kJ")]
        KJ,
        [EnumDescription("MJ")]
        MJ,
        [EnumDescription("GJ")]
        GJ,
        [EnumDescription("TJ")]
        TJ,
        [EnumDescription("W.h")]
        WHr,
        [EnumDescription("kW.h")]
        KWHr,
        /// <summary>
        /// WSec, the watt-second, is the same size as one joule, so it and J differ only in symbol.
        /// </summary>
        [EnumDescription("W.s")]
        WSec,
        [EnumDescription("Btu")]
        Btu,
        [EnumDescription("kBtu")]
        KBtu,
        [EnumDescription("MMBtu")]
        MMBtu,
        [EnumDescription("dT")]
        dT,
        [EnumDescription("cal")]
        cal,
        [EnumDescription("kcal")]
        Kcal,
        [EnumDescription("MMkcal")]
        MMKcal,
        [EnumDescription("MW.h")]
        MWHr,
        [EnumDescription("GW.h")]
        GWHr
    }
}
