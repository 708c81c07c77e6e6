/*
 * Converts energy-per-volume values by breaking each unit into an EnergyUnits part and a
 * PerVolumeUnits part. The value goes through UTEnergy to J and through UTPerVolume to per cubic
 * metre. It then goes back out to the target energy and volume units. UTEnergyPerNormalVolume and
 * UTEnergyPerStandardVolume both hand their conversions to this class.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTEnergyPerVolume : UnitType<EnergyPerVolumeUnits>
    {
        public UTEnergyPerVolume() : base()
        {
            InternalUnit = EnergyPerVolumeUnits.Jperm3;
            InternalValue = 0;
        }

        /// <summary>
        /// J/m3 is the pivot. For example, Btuperft3 to KJperm3 converts Btu to J and CubicFoot to
        /// CubicMetre, then J to KJ and CubicMetre to CubicMetre.
        /// </summary>
        public override double Convert(double value, EnergyPerVolumeUnits from, EnergyPerVolumeUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double intV = 1;

            // Identical units skip both helper lookups and the four nested conversions.
            if (from == to) { return value; }


            EnergyUnits fromEnergyUnits = GetEnergyUnits(from);
            EnergyUnits toEnergyUnits = GetEnergyUnits(to);

            PerVolumeUnits fromVolumeUnits = GetPerVolumeUnits(from);
            PerVolumeUnits toVolumeUnits = GetPerVolumeUnits(to);

            // The energy scaling is applied before the volume scaling, because the UTEnergy result
            // is the input to UTPerVolume.
            intV = new UTPerVolume().Convert(new UTEnergy().Convert(value, fromEnergyUnits, EnergyUnits.J), fromVolumeUnits, PerVolumeUnits.CubicMetre);

            // The target side keeps the same order: energy out of J first, then volume out of
            // CubicMetre.
            return new UTPerVolume().Convert(new UTEnergy().Convert(intV, EnergyUnits.J, toEnergyUnits), PerVolumeUnits.CubicMetre, toVolumeUnits);
        }

        /// <summary>
        /// Only Btuperft3 and MMBtuperft3 are per cubic foot. Every other case, and the default, is
        /// per cubic metre.
        /// </summary>
        private PerVolumeUnits GetPerVolumeUnits(EnergyPerVolumeUnits eptu)
        {
            switch (eptu)
            {
                case EnergyPerVolumeUnits.Jperm3:
                    return PerVolumeUnits.CubicMetre;
                case EnergyPerVolumeUnits.KJperm3:
                    return PerVolumeUnits.CubicMetre;
                case EnergyPerVolumeUnits.MJperm3:
                    return PerVolumeUnits.CubicMetre;
                case EnergyPerVolumeUnits.Btuperft3:
                    return PerVolumeUnits.CubicFoot;
                case EnergyPerVolumeUnits.MMBtuperft3:
                    return PerVolumeUnits.CubicFoot;
                case EnergyPerVolumeUnits.KWHrperm3:
                    return PerVolumeUnits.CubicMetre;
                default:
                    return PerVolumeUnits.CubicMetre;
            }
        }
        /// <summary>
        /// The energy units named in EnergyPerVolumeUnits each map to the matching EnergyUnits
        /// member. Unlisted values default to J.
        /// </summary>
        private EnergyUnits GetEnergyUnits(EnergyPerVolumeUnits eptu)
        {
            switch (eptu)
            {
                case EnergyPerVolumeUnits.Jperm3:
                    return EnergyUnits.J;
                case EnergyPerVolumeUnits.KJperm3:
                    return EnergyUnits.KJ;
                case EnergyPerVolumeUnits.MJperm3:
                    return EnergyUnits.MJ;
                case EnergyPerVolumeUnits.Btuperft3:
                    return EnergyUnits.Btu;
                case EnergyPerVolumeUnits.MMBtuperft3:
                    return EnergyUnits.MMBtu;
                case EnergyPerVolumeUnits.KWHrperm3:
                    return EnergyUnits.KWHr;
                default:
                    return EnergyUnits.J;
            }
        }
    }
}
