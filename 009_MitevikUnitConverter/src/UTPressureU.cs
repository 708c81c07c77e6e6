using System;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Converts pressures that carry no gauge or absolute qualifier by mapping each unit onto
    /// PressureUnits and then calling UTPressure.
    /// </summary>
    public class UTPressureU : UnitType<PressureUUnits>
    {
        public UTPressureU()
        {
            InternalUnit = PressureUUnits.Pa;
            InternalValue = 0;
        }

        public override double Convert(double value, PressureUUnits from, PressureUUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }
            // Any unit without a case falls to Pa through the default branch, so it converts as Pa
            // and raises no error.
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
                // Plain bar maps to absolute bar, so no gauge offset is ever applied here.
                case PressureUUnits.bar:
                    from2 = PressureUnits.bara;
                    break;
                case PressureUUnits.mbar:
                    from2 = PressureUnits.mbar;
                    break;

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

                default:
                    to2 = PressureUnits.Pa;
                    break;
            }
            // Equal from and to units are not short-circuited here; the call is always passed on
            // to UTPressure.
            return new UTPressure().Convert(value, from2, to2);
        }
    }

}
