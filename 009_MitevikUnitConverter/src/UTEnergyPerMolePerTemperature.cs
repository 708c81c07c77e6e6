/*
 * Converts energy per mole per temperature by splitting each unit into an energy-per-mole part and
 * a per-temperature part. The value goes to J/mol through UTEnergyPerMole and then to per-Kelvin
 * through UTPerTemperature. The result is then carried back out through both converters into the
 * target parts. Fresh converter instances are created for every step, so nothing is shared between
 * calls.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTEnergyPerMolePerTemperature : UnitType<EnergyPerMolePerTemperatureUnits>
    {
        public UTEnergyPerMolePerTemperature() : base()
        {
            InternalUnit = EnergyPerMolePerTemperatureUnits.JpermolperK;
            InternalValue = 0;
        }

        public override double Convert(double value, EnergyPerMolePerTemperatureUnits from, EnergyPerMolePerTemperatureUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double intV = 1;


            if (from == to) { return value; }

            EnergyPerMoleUnits fromEnergyUnits = GetEnergyPerMoleUnits(from);
            EnergyPerMoleUnits toEnergyUnits = GetEnergyPerMoleUnits(to);

            PerTemperatureUnits fromTemperatureUnits = GetPerTemperatureUnits(from);
            PerTemperatureUnits toTemperatureUnits = GetPerTemperatureUnits(to);

            // The energy leg runs before the temperature leg. For example, 1000 JperKmolperK first
            // becomes 1000 / 1000 = 1 J/mol, and then its Kelvin part is converted to Kelvin.
            intV = new UTPerTemperature().Convert(new UTEnergyPerMole().Convert(value, fromEnergyUnits, EnergyPerMoleUnits.Jpermol), fromTemperatureUnits, PerTemperatureUnits.Kelvin);

            // This is the reverse path: J/mol to the target energy unit, then Kelvin to the target
            // temperature unit.
            return new UTPerTemperature().Convert(new UTEnergyPerMole().Convert(intV, EnergyPerMoleUnits.Jpermol, toEnergyUnits), PerTemperatureUnits.Kelvin, toTemperatureUnits);
        }
        /// <summary>
        /// Every branch, including the default, returns Kelvin. So both temperature legs in Convert
        /// run from Kelvin to Kelvin.
        /// </summary>
        private PerTemperatureUnits GetPerTemperatureUnits(EnergyPerMolePerTemperatureUnits epmptu)
        {
            switch (epmptu)
            {
                case EnergyPerMolePerTemperatureUnits.JpermolperK:
                    return PerTemperatureUnits.Kelvin;
                case EnergyPerMolePerTemperatureUnits.JperKmolperK:
                    return PerTemperatureUnits.Kelvin;
                default:
                    return PerTemperatureUnits.Kelvin;
            }
        }
        /// <summary>
        /// JperKmolperK maps to JperKmol. JpermolperK and any other value map to Jpermol.
        /// </summary>
        private EnergyPerMoleUnits GetEnergyPerMoleUnits(EnergyPerMolePerTemperatureUnits epmptu)
        {
            switch (epmptu)
            {
                case EnergyPerMolePerTemperatureUnits.JpermolperK:
                    return EnergyPerMoleUnits.Jpermol;
                case EnergyPerMolePerTemperatureUnits.JperKmolperK:
                    return EnergyPerMoleUnits.JperKmol;
                default:
                    return EnergyPerMoleUnits.Jpermol;
            }

        }
    }
}
