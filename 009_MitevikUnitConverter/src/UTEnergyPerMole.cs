/*
 * Converts energy-per-mole values between joule, kilojoule and megajoule amounts taken per mole,
 * per kmol and per Mmol. Convert works in two steps. The first switch scales the input to J/mol,
 * and the second switch scales that from J/mol to the target unit. Each call is independent and
 * keeps no state beyond the base class fields set in the constructor.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTEnergyPerMole : UnitType<EnergyPerMoleUnits>
    {
        /// <summary>
        /// Fixes the internal unit at Jpermol and resets the internal value to zero. Both are
        /// members of the UnitType base class.
        /// </summary>
        public UTEnergyPerMole() : base()
        {
            InternalUnit = EnergyPerMoleUnits.Jpermol;
            InternalValue = 0;
        }

        /// <summary>
        /// J/mol is the pivot unit. For example, 2 KJpermol to JperKmol gives iV = 2 * 1000 = 2000
        /// J/mol, then oV = 2000 * 1000 = 2,000,000.
        /// </summary>
        public override double Convert(double value, EnergyPerMoleUnits from, EnergyPerMoleUnits to)
        {
            // NaN is returned as is, before the units are even compared.
            if (double.IsNaN(value))
            {
                return value;
            }

            double iV = 1;
            double oV = 1;

            // Identical units return the input untouched, so no multiply-then-divide rounding is
            // added.
            if (from == to) { oV = value; return oV; }
            switch (from)
            {
                case EnergyPerMoleUnits.Jpermol:
                    iV = value;
                    break;
                case EnergyPerMoleUnits.KJpermol:
                    iV = value * 1000;
                    break;
                case EnergyPerMoleUnits.MJpermol:
                    iV = (value * 1e+6);
                    break;
                // An amount per kmol is spread over 1000 times more moles, so J per kmol divides
                // by 1000. KJperKmol and MJperMmol work out to exactly J/mol and pass through
                // unchanged.
                case EnergyPerMoleUnits.JperKmol:
                    iV = (value / 1000);
                    break;
                case EnergyPerMoleUnits.KJperKmol:
                    iV = (value);
                    break;
                case EnergyPerMoleUnits.MJperKmol:
                    iV = (value * 1000);
                    break;
                case EnergyPerMoleUnits.JperMmol:
                    iV = (value / 1e+6);
                    break;
                case EnergyPerMoleUnits.KJperMmol:
                    iV = (value / 1000);
                    break;
                case EnergyPerMoleUnits.MJperMmol:
                    iV = (value);
                    break;
            }

            // Each case here undoes the matching case of the first switch.
            switch (to)
            {
                case EnergyPerMoleUnits.Jpermol:
                    oV = iV;
                    break;
                case EnergyPerMoleUnits.KJpermol:
                    oV = (iV / 1000);
                    break;
                case EnergyPerMoleUnits.MJpermol:
                    oV = (iV / 1e+6);
                    break;
                case EnergyPerMoleUnits.JperKmol:
                    oV = (iV * 1000);
                    break;
                case EnergyPerMoleUnits.KJperKmol:
                    oV = (iV);
                    break;
                case EnergyPerMoleUnits.MJperKmol:
                    oV = (iV / 1000);
                    break;
                case EnergyPerMoleUnits.JperMmol:
                    oV = (iV * 1e+6);
                    break;
                case EnergyPerMoleUnits.KJperMmol:
                    oV = (iV * 1000);
                    break;
                case EnergyPerMoleUnits.MJperMmol:
                    oV = (iV);
                    break;
            }

            return oV;
        }
    }
}
