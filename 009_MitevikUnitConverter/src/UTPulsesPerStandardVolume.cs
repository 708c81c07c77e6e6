/*
 * Converts pulses per standard volume between units. Each unit is relabelled as the
 * PulsesPerVolumeUnits member of the same name, and UTPulsesPerVolume does the arithmetic, so
 * standard volume uses the same factors as plain volume.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTPulsesPerStandardVolume : UnitType<PulsesPerStandardVolumeUnits>
    {
        public UTPulsesPerStandardVolume()
        {
            InternalUnit = PulsesPerStandardVolumeUnits.CubicMetre;
            InternalValue = 0;
        }

        /// <summary>
        /// NaN comes back unchanged, and equal units return the input without mapping. Every other
        /// pair makes one delegated call.
        /// </summary>
        public override double Convert(double value, PulsesPerStandardVolumeUnits from, PulsesPerStandardVolumeUnits to)
        {
            
            if (double.IsNaN(value))
            {
                return value;
            }
            if (from == to)
            {
                return value;
            }
            // CubicMetre is the starting value for both mapped units, so a unit outside the listed
            // cases is treated as cubic metres.
            PulsesPerVolumeUnits from2 = PulsesPerVolumeUnits.CubicMetre;
            PulsesPerVolumeUnits to2 = PulsesPerVolumeUnits.CubicMetre;
            switch (from)
            {
                case PulsesPerStandardVolumeUnits.CubicMetre:
                    from2 = PulsesPerVolumeUnits.CubicMetre;
                    break;
                case PulsesPerStandardVolumeUnits.litre:
                    from2 = PulsesPerVolumeUnits.litre;
                    break;
                case PulsesPerStandardVolumeUnits.CubicInch:
                    from2 = PulsesPerVolumeUnits.CubicInch; ;
                    break;
                case PulsesPerStandardVolumeUnits.CubicFoot:
                    from2 = PulsesPerVolumeUnits.CubicFoot; ;
                    break;
                case PulsesPerStandardVolumeUnits.CubicCentimetre:
                    from2 = PulsesPerVolumeUnits.CubicCentimetre;
                    break;
                case PulsesPerStandardVolumeUnits.Barrel:
                    from2 = PulsesPerVolumeUnits.Barrel;
                    break;
            }
            // The target mapping mirrors the source mapping case for case, so adding a unit needs
            // a case in both switches.
            switch (to)
            {
                case PulsesPerStandardVolumeUnits.CubicMetre:
                    to2 = PulsesPerVolumeUnits.CubicMetre;
                    break;
                case PulsesPerStandardVolumeUnits.litre:
                    to2 = PulsesPerVolumeUnits.litre;
                    break;
                case PulsesPerStandardVolumeUnits.CubicInch:
                    to2 = PulsesPerVolumeUnits.CubicInch;
                    break;
                case PulsesPerStandardVolumeUnits.CubicFoot:
                    to2 = PulsesPerVolumeUnits.CubicFoot;
                    break;
                case PulsesPerStandardVolumeUnits.CubicCentimetre:
                    to2 = PulsesPerVolumeUnits.CubicCentimetre;
                    break;
                case PulsesPerStandardVolumeUnits.Barrel:
                    to2 = PulsesPerVolumeUnits.Barrel;
                    break;
            }
            // Example: inside UTPulsesPerVolume, 1 pulse per cubic foot becomes 1 /
            // 0.028316846592, about 35.31 pulses per cubic metre. That figure is then multiplied
            // by the target unit's size.
            return new UTPulsesPerVolume().Convert(value, from2, to2);
        }
    }
}
