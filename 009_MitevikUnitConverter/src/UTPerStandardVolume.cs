/*
 * Converts per-standard-volume values by renaming each PerStandardVolumeUnits member to the
 * matching PerVolumeUnits member and delegating the arithmetic to UTPerVolume.Convert. The
 * standard-volume form therefore scales exactly like a plain volume; no pressure or temperature
 * correction is applied in this method. NaN values and identical units are returned before either
 * mapping runs.
 */
using System;
using System.Linq;
using System.Text;

namespace Mitevik.UnitConverter
{
    public class UTPerStandardVolume : UnitType<PerStandardVolumeUnits>
    {

        public UTPerStandardVolume()
        {
            base.InternalUnit = PerStandardVolumeUnits.CubicMetre;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PerStandardVolumeUnits from, PerStandardVolumeUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }
            if (from == to)
            {
                return value;
            }

            // CubicMetre is the starting value, so any unit not named in the switch below is
            // treated as cubic metres.
            PerVolumeUnits pv_from = PerVolumeUnits.CubicMetre;
            PerVolumeUnits pv_to = PerVolumeUnits.CubicMetre;
            switch (from)
            {
                case PerStandardVolumeUnits.CubicMetre:
                    pv_from = PerVolumeUnits.CubicMetre;
                    break;
                case PerStandardVolumeUnits.litre:
                    pv_from = PerVolumeUnits.litre;
                    break;
                case PerStandardVolumeUnits.CubicInch:
                    pv_from = PerVolumeUnits.CubicInch;
                    break;
                case PerStandardVolumeUnits.CubicFoot:
                    pv_from = PerVolumeUnits.CubicFoot;
                    break;
                case PerStandardVolumeUnits.CubicCentimetre:
                    pv_from = PerVolumeUnits.CubicCentimetre;
                    break;
                case PerStandardVolumeUnits.CubicDecimetre:
                    pv_from = PerVolumeUnits.CubicDecimetre;
                    break;
                case PerStandardVolumeUnits.Barrel:
                    pv_from = PerVolumeUnits.Barrel;
                    break;
                case PerStandardVolumeUnits.USgal:
                    pv_from = PerVolumeUnits.USgal;
                    break;
            }
            // This switch has to stay in step with the one above. Adding a unit to only one of
            // them would leave the other side on the CubicMetre default.
            switch (to)
            {
                case PerStandardVolumeUnits.CubicMetre:
                    pv_to = PerVolumeUnits.CubicMetre;
                    break;
                case PerStandardVolumeUnits.litre:
                    pv_to = PerVolumeUnits.litre;
                    break;
                case PerStandardVolumeUnits.CubicInch:
                    pv_to = PerVolumeUnits.CubicInch;
                    break;
                case PerStandardVolumeUnits.CubicFoot:
                    pv_to = PerVolumeUnits.CubicFoot;
                    break;
                case PerStandardVolumeUnits.CubicCentimetre:
                    pv_to = PerVolumeUnits.CubicCentimetre;
                    break;
                case PerStandardVolumeUnits.CubicDecimetre:
                    pv_to = PerVolumeUnits.CubicDecimetre;
                    break;
                case PerStandardVolumeUnits.Barrel:
                    pv_to = PerVolumeUnits.Barrel;
                    break;
                case PerStandardVolumeUnits.USgal:
                    pv_to = PerVolumeUnits.USgal;
                    break;
            }
            // The delegate repeats its own NaN and equal-unit checks, which matters when two
            // different standard units map onto the same plain unit. Example: 1 per CubicFoot
            // becomes about 35.31 per cubic metre.
            return new UTPerVolume().Convert(value, pv_from, pv_to);
        }
    }
}
