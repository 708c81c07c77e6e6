/*
 * Converts standard volumes by translating each StandardVolumeUnits member to the VolumeUnits
 * member of the same name and letting UTVolume do the arithmetic. The method holds no factors, and
 * both switches only rename units, so standard volumes are scaled exactly like plain volumes. NaN
 * and identical units are returned before any translation.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTStandardVolume : UnitType<StandardVolumeUnits>
    {
        /// <summary>
        /// Sets cubic metres as the internal unit and zero as the internal value.
        /// </summary>
        public UTStandardVolume()
        {
            InternalUnit = StandardVolumeUnits.m3;
            InternalValue = 0;
        }

        public override double Convert(double value, StandardVolumeUnits from, StandardVolumeUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }
            // Equal units return at once, so UTVolume is called only when the unit actually
            // changes.
            if (from == to)
            {
                return value;
            }
            // Both mapped units start at m3 and the switches have no default, so a member without
            // a case here is converted as cubic metres.
            VolumeUnits from2 = VolumeUnits.m3;
            VolumeUnits to2 = VolumeUnits.m3;
            // Names in the two enums match one to one. A new unit must be added to both switches
            // and to VolumeUnits, or it falls back to m3 without any error.
            switch (from)
            {
                case StandardVolumeUnits.m3:
                    from2 = VolumeUnits.m3;
                    break;
                case StandardVolumeUnits.cm3:
                    from2 = VolumeUnits.cm3;
                    break;
                case StandardVolumeUnits.Mm3:
                    from2 = VolumeUnits.Mm3;
                    break;
                case StandardVolumeUnits.l:
                    from2 = VolumeUnits.l;
                    break;
                case StandardVolumeUnits.Km3:
                    from2 = VolumeUnits.Km3;
                    break;
                case StandardVolumeUnits.in3:
                    from2 = VolumeUnits.in3;
                    break;
                case StandardVolumeUnits.ft3:
                    from2 = VolumeUnits.ft3;
                    break;
                case StandardVolumeUnits.Kft3:
                    from2 = VolumeUnits.Kft3;
                    break;
                case StandardVolumeUnits.Mft3:
                    from2 = VolumeUnits.Mft3;
                    break;
                case StandardVolumeUnits.MMft3:
                    from2 = VolumeUnits.MMft3;
                    break;
                case StandardVolumeUnits.bbl:
                    from2 = VolumeUnits.bbl;
                    break;
                case StandardVolumeUnits.gal:
                    from2 = VolumeUnits.gal;
                    break;
                case StandardVolumeUnits.galUS:
                    from2 = VolumeUnits.galUS;
                    break;
                case StandardVolumeUnits.mm3:
                    from2 = VolumeUnits.mm3;
                    break;

            }
            // The target mapping mirrors the source mapping, so a unit can serve as a target only
            // if it also has a case here.
            switch (to)
            {
                case StandardVolumeUnits.m3:
                    to2 = VolumeUnits.m3;
                    break;
                case StandardVolumeUnits.cm3:
                    to2 = VolumeUnits.cm3;
                    break;
                case StandardVolumeUnits.Mm3:
                    to2 = VolumeUnits.Mm3; 
                    break;
                case StandardVolumeUnits.l:
                    to2 = VolumeUnits.l;
                    break;
                case StandardVolumeUnits.Km3:
                    to2 = VolumeUnits.Km3;
                    break;
                case StandardVolumeUnits.in3:
                    to2 = VolumeUnits.in3;
                    break;
                case StandardVolumeUnits.ft3:
                    to2 = VolumeUnits.ft3;
                    break;
                case StandardVolumeUnits.Kft3:
                    to2 = VolumeUnits.Kft3; 
                    break;
                case StandardVolumeUnits.Mft3:
                    to2 = VolumeUnits.Mft3; 
                    break;
                case StandardVolumeUnits.MMft3:
                    to2 = VolumeUnits.MMft3; 
                    break;
                case StandardVolumeUnits.bbl:
                    to2 = VolumeUnits.bbl; 
                    break;
                case StandardVolumeUnits.gal:
                    to2 = VolumeUnits.gal; 
                    break;
                case StandardVolumeUnits.galUS:
                    to2 = VolumeUnits.galUS; 
                    break;
                case StandardVolumeUnits.mm3:
                    to2 = VolumeUnits.mm3; 
                    break;

            }
            // One UTVolume is built per call. For example, converting ft3 to l becomes
            // UTVolume.Convert(value, VolumeUnits.ft3, VolumeUnits.l).
            return new UTVolume().Convert(value, from2, to2);
        }
    }
}
