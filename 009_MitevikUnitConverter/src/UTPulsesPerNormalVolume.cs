/*
 * Converts pulses per normal volume by relabelling each unit as the PulsesPerVolumeUnits member of
 * the same name and delegating to UTPulsesPerVolume. Source and target are mapped the same way, so
 * this converter shares the plain volume factors and applies no adjustment of its own.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTPulsesPerNormalVolume : UnitType<PulsesPerNormalVolumeUnits>
    {
        public UTPulsesPerNormalVolume()
        {
            InternalUnit = PulsesPerNormalVolumeUnits.CubicMetre;
            InternalValue = 0;
        }

        public override double Convert(double value, PulsesPerNormalVolumeUnits from, PulsesPerNormalVolumeUnits to)
        {
            if ( double.IsNaN(value))
            {
                return value;
            }
            // Identical units return at once, before any mapping is done or converter created.
            if (from == to)
            {
                return value;
            }
            // Both mapped units start at CubicMetre, so a unit that no case below matches is
            // converted as cubic metres.
            PulsesPerVolumeUnits from2 = PulsesPerVolumeUnits.CubicMetre;
            PulsesPerVolumeUnits to2 = PulsesPerVolumeUnits.CubicMetre;
            switch (from)
            {
                case PulsesPerNormalVolumeUnits.CubicMetre:
                    from2 = PulsesPerVolumeUnits.CubicMetre;
                    break;
                case PulsesPerNormalVolumeUnits.litre:
                    from2 = PulsesPerVolumeUnits.litre;
                    break;
                case PulsesPerNormalVolumeUnits.CubicInch:
                    from2 = PulsesPerVolumeUnits.CubicInch; ;
                    break;
                case PulsesPerNormalVolumeUnits.CubicFoot:
                    from2 = PulsesPerVolumeUnits.CubicFoot; ;
                    break;
                case PulsesPerNormalVolumeUnits.CubicCentimetre:
                    from2 = PulsesPerVolumeUnits.CubicCentimetre;
                    break;
                case PulsesPerNormalVolumeUnits.Barrel:
                    from2 = PulsesPerVolumeUnits.Barrel;
                    break;
            }
            switch (to)
            {
                case PulsesPerNormalVolumeUnits.CubicMetre:
                    to2 = PulsesPerVolumeUnits.CubicMetre;
                    break;
                case PulsesPerNormalVolumeUnits.litre:
                    to2 = PulsesPerVolumeUnits.litre;
                    break;
                case PulsesPerNormalVolumeUnits.CubicInch:
                    to2 = PulsesPerVolumeUnits.CubicInch;
                    break;
                case PulsesPerNormalVolumeUnits.CubicFoot:
                    to2 = PulsesPerVolumeUnits.CubicFoot;
                    break;
                case PulsesPerNormalVolumeUnits.CubicCentimetre:
                    to2 = PulsesPerVolumeUnits.CubicCentimetre;
                    break;
                case PulsesPerNormalVolumeUnits.Barrel:
                    to2 = PulsesPerVolumeUnits.Barrel;
                    break;
            }
            // The delegated call divides by the source unit's size in cubic metres and multiplies
            // by the target's. For example, 2 pulses per litre comes back as 2 / 0.001 = 2000
            // pulses per cubic metre.
            return new UTPulsesPerVolume().Convert(value, from2, to2);
        }
    }
}
