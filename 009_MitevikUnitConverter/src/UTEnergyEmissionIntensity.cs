/*
 * Converts mass per energy rates (grams per MJ, KJ, dT or Btu) by converting only the energy in
 * the denominator.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTEnergyEmissionIntensity : UnitType<EnergyEmissionIntensityUnits>
    {
        public UTEnergyEmissionIntensity()
        {
            InternalUnit = EnergyEmissionIntensityUnits.gperMJ;
            InternalValue = 0.0;
        }

        public override double Convert(double value, EnergyEmissionIntensityUnits from, EnergyEmissionIntensityUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            // if from and to are the same, then return the value...
            if (from == to)
            {
                return value;
            }

            EnergyUnits fromEnergyUnits = GetEnergyUnits(from);
            EnergyUnits toEnergyUnits = GetEnergyUnits(to);
             // Because energy is the denominator, UTEnergy is called with the units swapped. For
             // example, 10 gperMJ to gperKJ computes 10 × 1000 J / 1,000,000 J, which is 0.01
             // gperKJ.
             return new UTEnergy().Convert(value, toEnergyUnits, fromEnergyUnits);
        }

        /// <summary>
        /// Unlisted units fall back to MJ, so they behave like gperMJ.
        /// </summary>
        private EnergyUnits GetEnergyUnits(EnergyEmissionIntensityUnits epmu)
        {
            switch (epmu)
            {
                case EnergyEmissionIntensityUnits.gperMJ: return EnergyUnits.MJ;

                case EnergyEmissionIntensityUnits.gperKJ: return EnergyUnits.KJ;

                case EnergyEmissionIntensityUnits.gperdT: return EnergyUnits.dT;

                case EnergyEmissionIntensityUnits.gperBtu: return EnergyUnits.Btu;
            }

            return EnergyUnits.MJ;
        }
    }
}
