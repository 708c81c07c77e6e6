/*
 * Converts energy per normal volume by renaming each unit to the EnergyPerVolumeUnits member with
 * the same name. The actual conversion is handed to UTEnergyPerVolume. Only the energy and volume
 * units are translated, and no adjustment for the normal-volume basis is made here.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTEnergyPerNormalVolume : UnitType<EnergyPerNormalVolumeUnits>
    {
        public UTEnergyPerNormalVolume() : base()
        {
            InternalUnit = EnergyPerNormalVolumeUnits.Jperm3;
            InternalValue = 0;
        }

        public override double Convert(double value, EnergyPerNormalVolumeUnits from, EnergyPerNormalVolumeUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            // Identical units return early, so UTEnergyPerVolume is not created at all.
            if (from == to) { return value; }

            EnergyPerVolumeUnits fromVolumeUnit;
            // Jperm3, KJperm3, MJperm3 and Btuperft3 map one to one. Any other value falls back to
            // Jperm3.
            switch (from)
            {
                case EnergyPerNormalVolumeUnits.Jperm3:
                    fromVolumeUnit = EnergyPerVolumeUnits.Jperm3;
                    break;
                case EnergyPerNormalVolumeUnits.KJperm3:
                    fromVolumeUnit = EnergyPerVolumeUnits.KJperm3;
                    break;
                case EnergyPerNormalVolumeUnits.MJperm3:
                    fromVolumeUnit = EnergyPerVolumeUnits.MJperm3;
                    break;
                case EnergyPerNormalVolumeUnits.Btuperft3:
                    fromVolumeUnit = EnergyPerVolumeUnits.Btuperft3;
                    break;
                default:
                    fromVolumeUnit = EnergyPerVolumeUnits.Jperm3;
                    break;
            }
            EnergyPerVolumeUnits toVolumeUnit;
            // This is the same mapping for the target unit, with the same Jperm3 fallback.
            switch (to)
            {
                case EnergyPerNormalVolumeUnits.Jperm3:
                    toVolumeUnit = EnergyPerVolumeUnits.Jperm3;
                    break;
                case EnergyPerNormalVolumeUnits.KJperm3:
                    toVolumeUnit = EnergyPerVolumeUnits.KJperm3;
                    break;
                case EnergyPerNormalVolumeUnits.MJperm3:
                    toVolumeUnit = EnergyPerVolumeUnits.MJperm3;
                    break;
                case EnergyPerNormalVolumeUnits.Btuperft3:
                    toVolumeUnit = EnergyPerVolumeUnits.Btuperft3;
                    break;
                default:
                    toVolumeUnit = EnergyPerVolumeUnits.Jperm3;
                    break;
            }

            // The whole numeric work, including the Btu-per-cubic-foot factors, lives in
            // UTEnergyPerVolume.
            return new UTEnergyPerVolume().Convert(value, fromVolumeUnit, toVolumeUnit);
        }
    }
}
