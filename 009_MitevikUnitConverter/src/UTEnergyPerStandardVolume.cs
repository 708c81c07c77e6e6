/*
 * Converts energy per standard volume by renaming each unit to the EnergyPerVolumeUnits member
 * with the same name. The conversion is then delegated to UTEnergyPerVolume. It follows the same
 * pattern as the normal-volume converter but also accepts KWHrperm3. The standard-volume basis
 * itself is not adjusted; only unit names are translated.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTEnergyPerStandardVolume : UnitType<EnergyPerStandardVolumeUnits>
    {
        public UTEnergyPerStandardVolume() : base()
        {
            InternalUnit = EnergyPerStandardVolumeUnits.Jperm3;
            InternalValue = 0;
        }

        public override double Convert(double value, EnergyPerStandardVolumeUnits from, EnergyPerStandardVolumeUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            // Identical units return the input unchanged without creating a UTEnergyPerVolume.
            if (from == to) { return value; }

            EnergyPerVolumeUnits fromVolumeUnit;
            // Five units map one to one, KWHrperm3 included. Anything unlisted is treated as
            // Jperm3.
            switch (from)
            {
                case EnergyPerStandardVolumeUnits.Jperm3:
                    fromVolumeUnit = EnergyPerVolumeUnits.Jperm3;
                    break;
                case EnergyPerStandardVolumeUnits.KJperm3:
                    fromVolumeUnit = EnergyPerVolumeUnits.KJperm3;
                    break;
                case EnergyPerStandardVolumeUnits.MJperm3:
                    fromVolumeUnit = EnergyPerVolumeUnits.MJperm3;
                    break;
                case EnergyPerStandardVolumeUnits.Btuperft3:
                    fromVolumeUnit = EnergyPerVolumeUnits.Btuperft3;
                    break;
                case EnergyPerStandardVolumeUnits.KWHrperm3:
                    fromVolumeUnit = EnergyPerVolumeUnits.KWHrperm3;
                    break;
                default:
                    fromVolumeUnit = EnergyPerVolumeUnits.Jperm3;
                    break;
            }
            EnergyPerVolumeUnits toVolumeUnit;
            // This mirrors the source mapping for the target unit. Adding a unit means adding a
            // case to both switches and to EnergyPerVolumeUnits.
            switch (to)
            {
                case EnergyPerStandardVolumeUnits.Jperm3:
                    toVolumeUnit = EnergyPerVolumeUnits.Jperm3;
                    break;
                case EnergyPerStandardVolumeUnits.KJperm3:
                    toVolumeUnit = EnergyPerVolumeUnits.KJperm3;
                    break;
                case EnergyPerStandardVolumeUnits.MJperm3:
                    toVolumeUnit = EnergyPerVolumeUnits.MJperm3;
                    break;
                case EnergyPerStandardVolumeUnits.Btuperft3:
                    toVolumeUnit = EnergyPerVolumeUnits.Btuperft3;
                    break;
                case EnergyPerStandardVolumeUnits.KWHrperm3:
                    toVolumeUnit = EnergyPerVolumeUnits.KWHrperm3;
                    break;
                default:
                    toVolumeUnit = EnergyPerVolumeUnits.Jperm3;
                    break;
            }

            // The energy scaling and the per-volume scaling both happen inside UTEnergyPerVolume.
            return new UTEnergyPerVolume().Convert(value, fromVolumeUnit, toVolumeUnit);
        }
    }
}
