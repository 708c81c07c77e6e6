/*
 * Converts power-like energy-per-time values by breaking each unit into an energy unit and a
 * per-time unit. The input goes to J with UTEnergy and to per-second with UTPerTime, giving J/s.
 * The output is then converted from J to the target energy and from Sec to the target time base.
 * The two private helpers hold the whole unit breakdown, so a new EnergyPerTimeUnits member needs
 * a case in each. Every step creates new converter instances and keeps no shared state.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTEnergyPerTime : UnitType<EnergyPerTimeUnits>
    {
        public UTEnergyPerTime() : base()
        {
            InternalUnit = EnergyPerTimeUnits.Jpers;
            InternalValue = 0;
        }

        /// <summary>
        /// For example, MJperhr to KJpers splits into MJ and Hour. It converts MJ to J and Hour to
        /// Sec, then J to KJ, and Sec stays Sec.
        /// </summary>
        public override double Convert(double value, EnergyPerTimeUnits from, EnergyPerTimeUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double intV = 1;

            // Identical units return the input before any breakdown, so no rounding from the round
            // trip is added.
            if (from == to) { return value; }


            // The energy part and the per-time part are looked up separately, from and to alike.
            EnergyUnits fromEnergyUnits = GetEnergyUnits(from);
            EnergyUnits toEnergyUnits = GetEnergyUnits(to);

            // Despite their names, these hold per-time units (Sec, Minute, Hour or Day), not
            // temperature units.
            PerTimeUnits fromTemperatureUnits = GetPerTimeUnits(from);
            PerTimeUnits toTemperatureUnits = GetPerTimeUnits(to);

            // The energy is converted first, to J, and that result is then converted from the
            // source time base to per-second.
            intV = new UTPerTime().Convert(new UTEnergy().Convert(value, fromEnergyUnits, EnergyUnits.J), fromTemperatureUnits, PerTimeUnits.Sec);

            // This leaves J/s in the reverse order: energy first to the target unit, then the time
            // base from Sec to the target.
            return new UTPerTime().Convert(new UTEnergy().Convert(intV, EnergyUnits.J, toEnergyUnits), PerTimeUnits.Sec, toTemperatureUnits);
        }

        /// <summary>
        /// This is the time half of each unit name. Sec, Minute, Hour and Day are the only
        /// outcomes, and unlisted values default to Sec.
        /// </summary>
        private PerTimeUnits GetPerTimeUnits(EnergyPerTimeUnits eptu)
        {
            switch (eptu)
            {
                case EnergyPerTimeUnits.Jpers:
                    return PerTimeUnits.Sec;
                case EnergyPerTimeUnits.KJpers:
                    return PerTimeUnits.Sec;
                case EnergyPerTimeUnits.MJpers:
                    return PerTimeUnits.Sec;
                case EnergyPerTimeUnits.GJpers:
                    return PerTimeUnits.Sec;
                case EnergyPerTimeUnits.MJperhr:
                    return PerTimeUnits.Hour;
                case EnergyPerTimeUnits.Btuperhr:
                    return PerTimeUnits.Hour;
                case EnergyPerTimeUnits.MMBtuperhr:
                    return PerTimeUnits.Hour;
                case EnergyPerTimeUnits.GJperhr:
                    return PerTimeUnits.Hour;
                case EnergyPerTimeUnits.GJperd:
                    return PerTimeUnits.Day;
                case EnergyPerTimeUnits.MJperd:
                    return PerTimeUnits.Day;
                case EnergyPerTimeUnits.Btuperd:
                    return PerTimeUnits.Day;
                case EnergyPerTimeUnits.KBtuperhr:
                    return PerTimeUnits.Hour;
                case EnergyPerTimeUnits.KBtuperd:
                    return PerTimeUnits.Day;
                case EnergyPerTimeUnits.MMBtuperd:
                    return PerTimeUnits.Day;
                case EnergyPerTimeUnits.MMBtupers:
                    return PerTimeUnits.Sec;
                case EnergyPerTimeUnits.TJperhr:
                    return PerTimeUnits.Hour;
                case EnergyPerTimeUnits.TJperd:
                    return PerTimeUnits.Day;
                case EnergyPerTimeUnits.Btupers:
                    return PerTimeUnits.Sec;
                case EnergyPerTimeUnits.KWHrperhr:
                    return PerTimeUnits.Hour;
                case EnergyPerTimeUnits.Btupermin:
                    return PerTimeUnits.Minute;
                // MWHrperd and GWHrperd share the Day case through fall-through.
                case EnergyPerTimeUnits.MWHrperd:
                case EnergyPerTimeUnits.GWHrperd:
                    return PerTimeUnits.Day;
                case EnergyPerTimeUnits.TJpers:
                    return PerTimeUnits.Sec;
                default:
                    return PerTimeUnits.Sec;
            }
        }
        /// <summary>
        /// This is the energy half of each unit name. Unlisted values default to J, so an unknown
        /// unit is handled as J/s when paired with the Sec default.
        /// </summary>
        private EnergyUnits GetEnergyUnits(EnergyPerTimeUnits eptu)
        {
            switch (eptu)
            {
                case EnergyPerTimeUnits.Jpers:
                    return EnergyUnits.J;
                case EnergyPerTimeUnits.KJpers:
                    return EnergyUnits.KJ;
                case EnergyPerTimeUnits.MJpers:
                    return EnergyUnits.MJ;
                case EnergyPerTimeUnits.GJpers:
                    return EnergyUnits.GJ;
                case EnergyPerTimeUnits.MJperhr:
                    return EnergyUnits.MJ;
                case EnergyPerTimeUnits.Btuperhr:
                    return EnergyUnits.Btu;
                case EnergyPerTimeUnits.MMBtuperhr:
                    return EnergyUnits.MMBtu;
                case EnergyPerTimeUnits.GJperhr:
                    return EnergyUnits.GJ;
                case EnergyPerTimeUnits.GJperd:
                    return EnergyUnits.GJ;
                case EnergyPerTimeUnits.MJperd:
                    return EnergyUnits.MJ;
                case EnergyPerTimeUnits.Btuperd:
                    return EnergyUnits.Btu;
                case EnergyPerTimeUnits.KBtuperhr:
                    return EnergyUnits.KBtu;
                case EnergyPerTimeUnits.KBtuperd:
                    return EnergyUnits.KBtu;
                case EnergyPerTimeUnits.MMBtuperd:
                    return EnergyUnits.MMBtu;
                case EnergyPerTimeUnits.MMBtupers:
                    return EnergyUnits.MMBtu;
                case EnergyPerTimeUnits.TJperhr:
                    return EnergyUnits.TJ;
                case EnergyPerTimeUnits.TJperd:
                    return EnergyUnits.TJ;
                case EnergyPerTimeUnits.Btupers:
                    return EnergyUnits.Btu;
                case EnergyPerTimeUnits.KWHrperhr:
                    return EnergyUnits.KWHr;
                case EnergyPerTimeUnits.Btupermin:
                    return EnergyUnits.Btu;
                case EnergyPerTimeUnits.MWHrperd:
                    return EnergyUnits.MWHr;
                case EnergyPerTimeUnits.GWHrperd:
                    return EnergyUnits.GWHr;
                case EnergyPerTimeUnits.TJpers:
                    return EnergyUnits.TJ;
                default:
                    return EnergyUnits.J;
            }
        }
    }
}
