/*
 * Converts densities by splitting each unit into a mass part and a per-volume part. UTMass and
 * UTPerVolume bring those parts to kilograms per cubic metre, and then both converters run again
 * from that pair to the target's parts. Any unit the lookups do not list is treated as Kgperm3.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTDensity : UnitType<DensityUnits>
    {
        public UTDensity()
        {
            InternalUnit = DensityUnits.Kgperm3;
            InternalValue = 0.0;
        }

        public override double Convert(double value, DensityUnits from, DensityUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double si = 1.0;

            // if from and to are the same, then return the value...
            if (from == to)
            {
                return value;
            }

            // The two lookups must describe the same unit: lbperft3 maps to lb and CubicFoot, and
            // Mgperm3 maps to Tonne and CubicMetre. Unlisted units fall back to Kg and CubicMetre.
            MassUnits fromMassUnit = GetMassUnits(from);
            MassUnits toMassUnit = GetMassUnits(to);
            PerVolumeUnits fromVolumeUnit = GetPerVolumeUnits(from);
            PerVolumeUnits toVolumeUnit = GetPerVolumeUnits(to);
            // Mass is taken to Kg before the volume part is taken to CubicMetre, and the return
            // line mirrors this from that base pair to the target pair.
            si = new UTPerVolume().Convert(new UTMass().Convert(value, fromMassUnit, MassUnits.Kg), fromVolumeUnit, PerVolumeUnits.CubicMetre);
            return new UTPerVolume().Convert(new UTMass().Convert(si, MassUnits.Kg, toMassUnit), PerVolumeUnits.CubicMetre, toVolumeUnit);
        }

        /// <summary>
        /// Several mass-per-cubic-metre units share CubicMetre here and differ only in their mass
        /// half.
        /// </summary>
        private PerVolumeUnits GetPerVolumeUnits(DensityUnits du)
        {
            switch (du)
            {
                case DensityUnits.Kgperm3: return PerVolumeUnits.CubicMetre;

                case DensityUnits.gpercm3: return PerVolumeUnits.CubicCentimetre;

                case DensityUnits.Mgperm3: return PerVolumeUnits.CubicMetre;

                case DensityUnits.lbperft3: return PerVolumeUnits.CubicFoot;

                case DensityUnits.lbperMMft3: return PerVolumeUnits.MMft3;

                case DensityUnits.lbperin3: return PerVolumeUnits.CubicInch;

                case DensityUnits.mgperm3: return PerVolumeUnits.CubicMetre;

                case DensityUnits.lbperUSgallon: return PerVolumeUnits.USgal;
            }

            return PerVolumeUnits.CubicMetre;
        }

        private MassUnits GetMassUnits(DensityUnits du)
        {
            switch (du)
            {
                case DensityUnits.Kgperm3: return MassUnits.Kg;

                case DensityUnits.gpercm3: return MassUnits.g;

                case DensityUnits.Mgperm3: return MassUnits.Tonne;

                case DensityUnits.lbperft3: return MassUnits.lb;

                case DensityUnits.lbperMMft3: return MassUnits.lb;

                case DensityUnits.lbperin3: return MassUnits.lb;

                case DensityUnits.mgperm3: return MassUnits.mg;

                case DensityUnits.lbperUSgallon: return MassUnits.lb;
            }
            return MassUnits.Kg;
        }
    }
}
