/*
 * Converts pulses per volume using pulses per cubic metre as the hub and a fixed table of unit
 * sizes in cubic metres. The first switch divides by the source unit's size and the second
 * multiplies by the target's, with the same constant in both switches for each unit. The
 * normal-volume and standard-volume pulse converters delegate here.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTPulsesPerVolume : UnitType<PulsesPerVolumeUnits>
    {
        public UTPulsesPerVolume()
        {
            InternalUnit = PulsesPerVolumeUnits.CubicMetre;
            InternalValue = 0;
        }

        public override double Convert(double value, PulsesPerVolumeUnits from, PulsesPerVolumeUnits to)
        {
            if ( double.IsNaN(value))
            {
                return value;
            }
            // Both start at 1.0, which stays as the result for a unit that matches no case.
            double result = 1.0;
            double value2 = 1.0;
            if (from == to)
            {
                result = value;
                return result;
            }
            // Dividing by the unit's size in m3 turns a per-unit count into a per-m3 count. For
            // example, 3 pulses per litre becomes 3 / 0.001 = 3000 pulses per m3.
            switch (from)
            {
                case PulsesPerVolumeUnits.CubicMetre:
                    value2 = value;
                    break;
                case PulsesPerVolumeUnits.litre:
                    value2 = value / 0.001;
                    break;
                case PulsesPerVolumeUnits.CubicInch:
                    value2 = value / 0.000016387064;
                    break;
                case PulsesPerVolumeUnits.CubicFoot:
                    value2 = value / 0.028316846592;
                    break;
                case PulsesPerVolumeUnits.CubicCentimetre:
                    value2 = value / 0.000001;
                    break;
                case PulsesPerVolumeUnits.Barrel:
                    value2 = value / 0.158987294928;
                    break;
                case PulsesPerVolumeUnits.galUS:
                    value2 = value / 0.003785411784;
                    break;
            }
            
            // Multiplying by the target unit's size reverses that step. For example, 3000 pulses
            // per m3 times 0.028316846592 gives about 84.95 pulses per cubic foot.
            switch (to)
            {
                case PulsesPerVolumeUnits.CubicMetre:
                    result = value2;
                    break;
                case PulsesPerVolumeUnits.litre:
                    result = value2 * 0.001;
                    break;
                case PulsesPerVolumeUnits.CubicInch:
                    result = value2 * 0.000016387064;
                    break;
                case PulsesPerVolumeUnits.CubicFoot:
                    result = value2 * 0.028316846592;
                    break;
                case PulsesPerVolumeUnits.CubicCentimetre:
                    result = value2 * 0.000001;
                    break;
                case PulsesPerVolumeUnits.Barrel:
                    result = value2 * 0.158987294928;
                    break;
                case PulsesPerVolumeUnits.galUS:
                    result = value2 * 0.003785411784;
                    break;
            }
            return result;
        }
    }
}
