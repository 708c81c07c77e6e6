/*
 * Converts a pressure-per-pressure ratio between units by routing every change of unit through
 * pascal per pascal. Convert first turns the incoming value into Pa per Pa in one switch, then
 * turns that into the target unit in a second switch. Numerator pressures go through UTPressure
 * and denominator pressures through UTPerPressure, each built fresh for a single call, so no state
 * is shared between calls. A combined unit such as atm per bar takes two chained calls, numerator
 * first and then denominator, and the return leg uses the same order with the arguments swapped.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTPressurePerPressure : UnitType<PressurePerPressureUnits>
    {
        /// <summary>
        /// Sets the internal unit to Pa per Pa, the same unit the Convert switches use as their
        /// hub, and starts the internal value at zero.
        /// </summary>
        public UTPressurePerPressure()
        {
            InternalUnit = PressurePerPressureUnits.PaperPa;
            InternalValue = 0;
        }

        /// <summary>
        /// Returns value expressed in to when it was given in from. NaN and identical units return
        /// early, and every other pair goes from → Pa/Pa → to. Adding a unit therefore means adding
        /// one case to each switch, not one case per pair of units.
        /// </summary>
        public override double Convert(double value, PressurePerPressureUnits from, PressurePerPressureUnits to)
        {
            // NaN is handed back as is, before any helper converter is created, so it never
            // reaches UTPressure or UTPerPressure.
            if ( double.IsNaN(value))
            {
                return value;
            }
            // value2 holds the intermediate Pa per Pa figure and result holds the final one. Both
            // start at 1.0, which stays in place for a unit that matches no case in the switches
            // below.
            double value2 = 1.0;
            double result = 1.0;
            // The same unit on both sides returns the input unchanged, skipping both switches and
            // any rounding the helper converters could add.
            if (from == to)
            {
                result = value;
                return result;
            }
            // Scratch holder for the half-converted value in the two-step cases. Each case that
            // reads it assigns it just before, so it needs no initial value.
            double value3;
            // First leg: bring the value to Pa per Pa. The part of the unit before "per" is a
            // pressure and is converted to Pa with UTPressure. The part after "per" sits in the
            // denominator, so it is converted with UTPerPressure, which works on reciprocal
            // pressure.
            switch (from)
            {
                // Already the hub unit, so the value passes straight through.
                case PressurePerPressureUnits.PaperPa:
                    value2 = value;
                    break;
                // Only the denominator differs from Pa per Pa, so one UTPerPressure call from
                // per-atmosphere to per-pascal is enough. The bar and mbar cases below follow the
                // same pattern.
                case PressurePerPressureUnits.Paperatm:
                    value2 = new UTPerPressure().Convert(value, PerPressureUnits.Atmos, PerPressureUnits.Pascal);
                    break;
                case PressurePerPressureUnits.Paperbar:
                    value2 = new UTPerPressure().Convert(value, PerPressureUnits.Bar, PerPressureUnits.Pascal);
                    break;
                case PressurePerPressureUnits.Papermbar:
                    value2 = new UTPerPressure().Convert(value, PerPressureUnits.millibar, PerPressureUnits.Pascal);
                    break;
                // Only the numerator differs from Pa per Pa, so a single UTPressure call from atm
                // to Pa is enough.
                case PressurePerPressureUnits.atmperPa:
                    value2 = new UTPressure().Convert(value, PressureUnits.atm, PressureUnits.Pa);
                    break;
                // Both parts differ. value3 is the ratio with its numerator already in Pa but
                // still per atm, and the UTPerPressure call then moves the denominator to per Pa.
                case PressurePerPressureUnits.atmperatm:
                    value3 = new UTPressure().Convert(value, PressureUnits.atm, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.Atmos, PerPressureUnits.Pascal);
                    break;
                // Example trace: atm per bar runs atm→Pa on the numerator into value3, then per
                // bar→per Pa on the denominator into value2. If the target is PaperPa, the second
                // switch returns value2 unchanged.
                case PressurePerPressureUnits.atmperbar:
                    value3 = new UTPressure().Convert(value, PressureUnits.atm, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.Bar, PerPressureUnits.Pascal);
                    break;
                case PressurePerPressureUnits.atmpermbar:
                    value3 = new UTPressure().Convert(value, PressureUnits.atm, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.millibar, PerPressureUnits.Pascal);
                    break;
                // The bara group mirrors the atm group, with PressureUnits.bara as the numerator
                // unit passed to UTPressure.
                case PressurePerPressureUnits.baraperPa:
                    value2 = new UTPressure().Convert(value, PressureUnits.bara, PressureUnits.Pa);
                    break;
                case PressurePerPressureUnits.baraperatm:
                    value3 = new UTPressure().Convert(value, PressureUnits.bara, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.Atmos, PerPressureUnits.Pascal);
                    break;
                case PressurePerPressureUnits.baraperbar:
                    value3 = new UTPressure().Convert(value, PressureUnits.bara, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.Bar, PerPressureUnits.Pascal);
                    break;
                case PressurePerPressureUnits.barapermbar:
                    value3 = new UTPressure().Convert(value, PressureUnits.bara, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.millibar, PerPressureUnits.Pascal);
                    break;
                // The barg group passes PressureUnits.barg as the numerator unit, so whatever
                // UTPressure does to turn barg into Pa is applied to the ratio value itself.
                case PressurePerPressureUnits.bargperPa:
                    value2 = new UTPressure().Convert(value, PressureUnits.barg, PressureUnits.Pa);
                    break;
                case PressurePerPressureUnits.bargperatm:
                    value3 = new UTPressure().Convert(value, PressureUnits.barg, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.Atmos, PerPressureUnits.Pascal);
                    break;
                case PressurePerPressureUnits.bargperbar:
                    value3 = new UTPressure().Convert(value, PressureUnits.barg, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.Bar, PerPressureUnits.Pascal);
                    break;
                case PressurePerPressureUnits.bargpermbar:
                    value3 = new UTPressure().Convert(value, PressureUnits.barg, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.millibar, PerPressureUnits.Pascal);
                    break;
                // The mbar group repeats the same four shapes with PressureUnits.mbar as the
                // numerator.
                case PressurePerPressureUnits.mbarperPa:
                    value2 = new UTPressure().Convert(value, PressureUnits.mbar, PressureUnits.Pa);
                    break;
                case PressurePerPressureUnits.mbarperatm:
                    value3 = new UTPressure().Convert(value, PressureUnits.mbar, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.Atmos, PerPressureUnits.Pascal);
                    break;
                case PressurePerPressureUnits.mbarperbar:
                    value3 = new UTPressure().Convert(value, PressureUnits.mbar, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.Bar, PerPressureUnits.Pascal);
                    break;
                case PressurePerPressureUnits.mbarpermbar:
                    value3 = new UTPressure().Convert(value, PressureUnits.mbar, PressureUnits.Pa);
                    value2 = new UTPerPressure().Convert(value3, PerPressureUnits.millibar, PerPressureUnits.Pascal);
                    break;
            }
            
            // Second leg: from Pa per Pa to the target unit, the inverse of the first leg. Every
            // call swaps its from and to arguments relative to the matching first-leg case,
            // converting the numerator first and then the denominator.
            switch (to)
            {
                // The target is the hub, so the intermediate value is the answer.
                case PressurePerPressureUnits.PaperPa:
                    result = value2;
                    break;
                case PressurePerPressureUnits.Paperatm:
                    result = new UTPerPressure().Convert(value2, PerPressureUnits.Pascal, PerPressureUnits.Atmos);
                    break;
                case PressurePerPressureUnits.Paperbar:
                    result = new UTPerPressure().Convert(value2, PerPressureUnits.Pascal, PerPressureUnits.Bar);
                    break;
                case PressurePerPressureUnits.Papermbar:
                    result = new UTPerPressure().Convert(value2, PerPressureUnits.Pascal, PerPressureUnits.millibar);
                    break;
                // Only the numerator changes: Pa goes back to atm through UTPressure, and the
                // denominator stays per Pa.
                case PressurePerPressureUnits.atmperPa:
                    result = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.atm);
                    break;
                // Two steps again. The numerator goes Pa→atm into value3, then the denominator
                // goes per Pa→per atm into result, reusing the scratch variable from the first
                // leg.
                case PressurePerPressureUnits.atmperatm:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.atm);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.Atmos);
                    break;
                case PressurePerPressureUnits.atmperbar:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.atm);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.Bar);
                    break;
                case PressurePerPressureUnits.atmpermbar:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.atm);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.millibar);
                    break;
                case PressurePerPressureUnits.baraperPa:
                    result = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.bara);
                    break;
                case PressurePerPressureUnits.baraperatm:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.bara);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.Atmos);
                    break;
                case PressurePerPressureUnits.baraperbar:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.bara);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.Bar);
                    break;
                case PressurePerPressureUnits.barapermbar:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.bara);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.millibar);
                    break;
                case PressurePerPressureUnits.bargperPa:
                    result = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.barg);
                    break;
                case PressurePerPressureUnits.bargperatm:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.barg);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.Atmos);
                    break;
                case PressurePerPressureUnits.bargperbar:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.barg);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.Bar);
                    break;
                case PressurePerPressureUnits.bargpermbar:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.barg);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.millibar);
                    break;
                case PressurePerPressureUnits.mbarperPa:
                    result = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.mbar);
                    break;
                case PressurePerPressureUnits.mbarperatm:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.mbar);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.Atmos);
                    break;
                case PressurePerPressureUnits.mbarperbar:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.mbar);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.Bar);
                    break;
                case PressurePerPressureUnits.mbarpermbar:
                    value3 = new UTPressure().Convert(value2, PressureUnits.Pa, PressureUnits.mbar);
                    result = new UTPerPressure().Convert(value3, PerPressureUnits.Pascal, PerPressureUnits.millibar);
                    break;
            }
            return result;
        }
    }

}
