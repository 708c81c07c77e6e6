/*
 * Converts plain pressures by mapping each PressureUUnits member to a PressureUnits counterpart
 * and delegating the arithmetic to UTPressure. Convert holds no conversion factors of its own; it
 * only translates the two enums and makes a single call. The pressure-per-time converter uses it
 * to move pressures into and out of bar.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTPressureU : UnitType<PressureUUnits>
    {
        /// <summary>
        /// Defaults the internal unit to pascal, with a value of zero.
        /// </summary>
        public UTPressureU()
        {
            InternalUnit = PressureUUnits.Pa;
            InternalValue = 0;
        }

        /// <summary>
        /// There is no same-unit shortcut here. A call with from equal to to still goes through the
        /// mapping and UTPressure, so any identity handling is left to UTPressure.
        /// </summary>
        public override double Convert(double value, PressureUUnits from, PressureUUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }
            // Each case maps a unit to the PressureUnits member of the same name, except bar.
            PressureUnits from2;
            switch (from)
            {
                case PressureUUnits.Pa:
                    from2 = PressureUnits.Pa;
                    break;
                case PressureUUnits.kPa:
                    from2 = PressureUnits.kPa;
                    break;
                case PressureUUnits.MPa:
                    from2 = PressureUnits.MPa;
                    break;
                case PressureUUnits.GPa:
                    from2 = PressureUnits.GPa;
                    break;
                case PressureUUnits.psia:
                    from2 = PressureUnits.psia;
                    break;
                // The bar in this enum is mapped to PressureUnits.bara, so it is converted as
                // absolute bar. The target switch below uses the same mapping.
                case PressureUUnits.bar:
                    from2 = PressureUnits.bara;
                    break;
                case PressureUUnits.mbar:
                    from2 = PressureUnits.mbar;
                    break;
                case PressureUUnits.inH2O:
                    from2 = PressureUnits.inH2O;
                    break;
                case PressureUUnits.inH2O_60:
                    from2 = PressureUnits.inH2O_60;
                    break;
                case PressureUUnits.inH2O_68:
                    from2 = PressureUnits.inH2O_68;
                    break;
                case PressureUUnits.mmH2O:
                    from2 = PressureUnits.mmH2O;
                    break;
                case PressureUUnits.kgfpercm2:
                    from2 = PressureUnits.kgfpercm2;
                    break;

                // A member not listed here falls back to pascal, so an unlisted source unit is
                // read as Pa instead of raising an error.
                default:
                    from2 = PressureUnits.Pa;
                    break;
            }
            PressureUnits to2;
            switch (to)
            {
                case PressureUUnits.Pa:
                    to2 = PressureUnits.Pa;
                    break;
                case PressureUUnits.kPa:
                    to2 = PressureUnits.kPa;
                    break;
                case PressureUUnits.MPa:
                    to2 = PressureUnits.MPa;
                    break;
                case PressureUUnits.GPa:
                    to2 = PressureUnits.GPa;
                    break;
                case PressureUUnits.psia:
                    to2 = PressureUnits.psia;
                    break;
                case PressureUUnits.bar:
                    to2 = PressureUnits.bara;
                    break;
                case PressureUUnits.mbar:
                    to2 = PressureUnits.mbar;
                    break;
                case PressureUUnits.inH2O:
                    to2 = PressureUnits.inH2O;
                    break;
                case PressureUUnits.inH2O_60:
                    to2 = PressureUnits.inH2O_60;
                    break;
                case PressureUUnits.inH2O_68:
                    to2 = PressureUnits.inH2O_68;
                    break;
                case PressureUUnits.mmH2O:
                    to2 = PressureUnits.mmH2O;
                    break;
                case PressureUUnits.kgfpercm2:
                    to2 = PressureUnits.kgfpercm2;
                    break;

                // The target uses the same fallback, so an unlisted target unit yields a result in
                // Pa.
                default:
                    to2 = PressureUnits.Pa;
                    break;
            }
            // One UTPressure instance is created per call, so nothing carries over between
            // conversions.
            return new UTPressure().Convert(value, from2, to2);
        }
    }

}
