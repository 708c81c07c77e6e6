/*
 * Converts standard volume per pulse by renaming each StandardVolumePerPulseUnits member to the
 * VolumePerPulseUnits member of the same name and delegating to UTVolumePerPulse. Five units are
 * mapped here, and the conversion factors live in the delegated converter.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTStandardVolumePerPulse : UnitType<StandardVolumePerPulseUnits>
    {
        
        public UTStandardVolumePerPulse()
        {
            InternalUnit = StandardVolumePerPulseUnits.m3;
            InternalValue = 0;
        }

        public override double Convert(double value, StandardVolumePerPulseUnits from, StandardVolumePerPulseUnits to)
        {

            if (double.IsNaN(value))
            {
                return value;
            }
            // Both mapped units start at m3, which is what an unmatched unit converts as. They are
            // set before the same-unit check but read only after it.
            VolumePerPulseUnits from2 = VolumePerPulseUnits.m3;
            VolumePerPulseUnits to2 = VolumePerPulseUnits.m3;
            // Identical units return the input without creating a UTVolumePerPulse.
            if (from == to)
            {
                return value;
            }
            switch (from)
            {
                case StandardVolumePerPulseUnits.m3:
                    from2 = VolumePerPulseUnits.m3;
                    break;
                case StandardVolumePerPulseUnits.cm3:
                    from2 = VolumePerPulseUnits.cm3;
                    break;
                case StandardVolumePerPulseUnits.l:
                    from2 = VolumePerPulseUnits.l;
                    break;
                case StandardVolumePerPulseUnits.in3:
                    from2 = VolumePerPulseUnits.in3;
                    break;
                case StandardVolumePerPulseUnits.ft3:
                    from2 = VolumePerPulseUnits.ft3;
                    break;

            }
            switch (to)
            {
                case StandardVolumePerPulseUnits.m3:
                    to2 = VolumePerPulseUnits.m3;
                    break;
                case StandardVolumePerPulseUnits.cm3:
                    to2 = VolumePerPulseUnits.cm3;
                    break;
                case StandardVolumePerPulseUnits.l:
                    to2 = VolumePerPulseUnits.l;
                    break;
                case StandardVolumePerPulseUnits.in3:
                    to2 = VolumePerPulseUnits.in3;
                    break;
                case StandardVolumePerPulseUnits.ft3:
                    to2 = VolumePerPulseUnits.ft3;
                    break;

            }
            // One fresh converter is used per call. For example, l to cm3 becomes
            // UTVolumePerPulse.Convert(value, VolumePerPulseUnits.l, VolumePerPulseUnits.cm3).
            return new UTVolumePerPulse().Convert(value, from2, to2);
        }
    }

}
