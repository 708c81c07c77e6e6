/*
 * Converts per-normal-volume values without any numeric factors of its own. Each
 * PerNormalVolumeUnits member is translated to the PerVolumeUnits member of the same name, and the
 * number is handed to UTPerVolume.Convert. Only the unit size changes; no reference-condition
 * correction is applied here. NaN values and equal units return early, before any mapping happens
 * or any converter is created.
 */
using System;
using System.Linq;
using System.Text;

namespace Mitevik.UnitConverter
{
    public class UTPerNormalVolume : UnitType<PerNormalVolumeUnits>
    {

        public UTPerNormalVolume()
        {
            base.InternalUnit = PerNormalVolumeUnits.CubicMetre;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PerNormalVolumeUnits from, PerNormalVolumeUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }
            if (from == to)
            {
                return value;
            }

            // Both targets start at CubicMetre, so a from or to value that no case below matches
            // is treated as cubic metres.
            PerVolumeUnits pv_from = PerVolumeUnits.CubicMetre;
            PerVolumeUnits pv_to = PerVolumeUnits.CubicMetre;
            switch (from)
            {
                case PerNormalVolumeUnits.CubicMetre:
                    pv_from = PerVolumeUnits.CubicMetre;
                    break;
                case PerNormalVolumeUnits.litre:
                    pv_from = PerVolumeUnits.litre;
                    break;
                case PerNormalVolumeUnits.CubicInch:
                    pv_from = PerVolumeUnits.CubicInch;
                    break;
                case PerNormalVolumeUnits.CubicFoot:
                    pv_from = PerVolumeUnits.CubicFoot;
                    break;
                case PerNormalVolumeUnits.CubicCentimetre:
                    pv_from = PerVolumeUnits.CubicCentimetre;
                    break;
                case PerNormalVolumeUnits.CubicDecimetre:
                    pv_from = PerVolumeUnits.CubicDecimetre;
                    break;
                case PerNormalVolumeUnits.Barrel:
                    pv_from = PerVolumeUnits.Barrel;
                    break;
                case PerNormalVolumeUnits.USgal:
                    pv_from = PerVolumeUnits.USgal;
                    break;
            }
            // This switch must list the same members as the one above. A unit present in one
            // switch and missing from the other would map on one side and fall back to CubicMetre
            // on the other.
            switch (to)
            {
                case PerNormalVolumeUnits.CubicMetre:
                    pv_to = PerVolumeUnits.CubicMetre;
                    break;
                case PerNormalVolumeUnits.litre:
                    pv_to = PerVolumeUnits.litre;
                    break;
                case PerNormalVolumeUnits.CubicInch:
                    pv_to = PerVolumeUnits.CubicInch;
                    break;
                case PerNormalVolumeUnits.CubicFoot:
                    pv_to = PerVolumeUnits.CubicFoot;
                    break;
                case PerNormalVolumeUnits.CubicCentimetre:
                    pv_to = PerVolumeUnits.CubicCentimetre;
                    break;
                case PerNormalVolumeUnits.CubicDecimetre:
                    pv_to = PerVolumeUnits.CubicDecimetre;
                    break;
                case PerNormalVolumeUnits.Barrel:
                    pv_to = PerVolumeUnits.Barrel;
                    break;
                case PerNormalVolumeUnits.USgal:
                    pv_to = PerVolumeUnits.USgal;
                    break;
            }
            // A new UTPerVolume is created on every call, and only its Convert method is used.
            // Example: 1 per litre maps to PerVolumeUnits.litre and comes back as 1000 per cubic
            // metre.
            return new UTPerVolume().Convert(value, pv_from, pv_to);

        }
    }
}
