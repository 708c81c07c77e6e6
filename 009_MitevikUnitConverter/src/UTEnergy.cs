/*
 * Converts energy by taking the value into joules with a per-unit factor, then dividing by the
 * target unit's factor. Every unit uses the same number in both switches, so the two steps are
 * exact inverses apart from floating-point rounding.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTEnergy : UnitType<EnergyUnits>
    {
        public UTEnergy()
        {
            InternalUnit = EnergyUnits.J;
            InternalValue = 0.0;
        }

        public override double Convert(double value, EnergyUnits from, EnergyUnits to)
        {
            // NaN passes through, and identical units return the value with no floating-point
            // rounding.
            if (double.IsNaN(value))
            {
                return value;
            }

            double siValue = 1.0;
            double result = 1.0;
            if (from == to)
            {
                result = value;
                return result;
            }

            switch (from)
            {
                case EnergyUnits.J:
                    siValue = value;
                    break;

                // Metric prefixes scale by powers of ten, from KJ at 10³ J up to TJ at 10¹² J.
                case EnergyUnits.KJ:
                    siValue = value * 1000;
                    break;

                case EnergyUnits.MJ:
                    siValue = value * 1000000;
                    break;

                case EnergyUnits.GJ:
                    siValue = value * 1000000000;
                    break;

                case EnergyUnits.TJ:
                    siValue = value * 1000000000000;
                    break;

                // Watt-hour units use 3600 J per WHr, so KWHr is 3,600,000 J. WSec is one joule,
                // so it shares the identity factor with J.
                case EnergyUnits.KWHr:
                    siValue = value * 3600000;
                    break;

                case EnergyUnits.MWHr:
                    siValue = value * 3600000000;
                    break;

                case EnergyUnits.GWHr:
                    siValue = value * 3600000000000;
                    break;

                // A Btu is 1055.05585262 J, and KBtu and MMBtu multiply that by 10³ and 10⁶. dT
                // uses the same factor as MMBtu, so dT and MMBtu convert one to one.
                case EnergyUnits.Btu:
                    siValue = value * 1055.05585262;
                    break;

                case EnergyUnits.KBtu:
                    siValue = value * 1055.05585262 * 1000;
                    break;

                case EnergyUnits.MMBtu:
                    siValue = value * 1055.05585262 * 1000000;
                    break;

                case EnergyUnits.dT:
                    siValue = value * 1055.05585262 * 1000000;
                    break;

                case EnergyUnits.WHr:
                    siValue = value * 3600;
                    break;

                case EnergyUnits.WSec:
                    siValue = value;
                    break;

                // A cal is 4.1868 J, so Kcal is 4186.8 J and MMKcal, a million Kcal, is
                // 4,186,800,000 J.
                case EnergyUnits.cal:
                    siValue = value * 4.1868;
                    break;

                case EnergyUnits.Kcal:
                    siValue = value * 4186.8;
                    break;

                case EnergyUnits.MMKcal:
                    siValue = value * 4186800000;
                    break;
            }

            // The output switch divides by the same numbers. For example, 2 KWHr gives 7,200,000
            // J, and dividing by 1055.05585262 gives about 6824.3 Btu.
            switch (to)
            {
                case EnergyUnits.J:
                    result = siValue;
                    break;

                case EnergyUnits.KJ:
                    result = siValue / 1000;
                    break;

                case EnergyUnits.MJ:
                    result = siValue / 1000000;
                    break;

                case EnergyUnits.GJ:
                    result = siValue / 1000000000;
                    break;

                case EnergyUnits.TJ:
                    result = siValue / 1000000000000;
                    break;

                case EnergyUnits.KWHr:
                    result = siValue / 3600000;
                    break;

                case EnergyUnits.MWHr:
                    result = siValue / 3600000000;
                    break;

                case EnergyUnits.GWHr:
                    result = siValue / 3600000000000;
                    break;

                case EnergyUnits.Btu:
                    result = siValue / 1055.05585262;
                    break;

                case EnergyUnits.KBtu:
                    // Compound factors are in parentheses so the value is divided by their
                    // product, which mirrors the multiplication on input.
                    result = siValue / (1055.05585262 * 1000);
                    break;

                case EnergyUnits.MMBtu:
                    result = siValue / (1055.05585262 * 1000000);
                    break;

                case EnergyUnits.dT:
                    result = siValue / (1055.05585262 * 1000000);
                    break;

                case EnergyUnits.WHr:
                    result = siValue / 3600;
                    break;

                case EnergyUnits.WSec:
                    result = siValue;
                    break;

                case EnergyUnits.cal:
                    result = siValue / 4.1868;
                    break;

                case EnergyUnits.Kcal:
                    result = siValue / 4186.8;
                    break;

                case EnergyUnits.MMKcal:
                    result = siValue / 4186800000;
                    break;
            }

            return result;
        }
    }
}
