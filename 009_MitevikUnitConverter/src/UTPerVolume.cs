/*
 * Converts per-volume values among nine units by way of a per-cubic-metre value in fu. It also
 * does the numeric work for UTPerNormalVolume and UTPerStandardVolume, which map their own units
 * onto these. Each from case divides by the unit's size in cubic metres, and the paired to case
 * multiplies by the same literal. NaN values and same-unit inputs return at once.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPerVolume : UnitType<PerVolumeUnits>
    {

        public UTPerVolume()
        {
            base.InternalUnit = PerVolumeUnits.CubicMetre;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PerVolumeUnits from, PerVolumeUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double fu = 1;
            double tu = 1;
            if (from == to)
            {
                tu = value;
                return tu;
            }

            // First convert to cubic metres
            switch (from)
            {
                case PerVolumeUnits.CubicMetre:
                    fu = value;
                    break;
                case PerVolumeUnits.litre:
                    // Dividing by 0.001 multiplies by 1000, so 2 per litre is 2000 per cubic
                    // metre. CubicDecimetre uses the same factor.
                    fu = value / 0.001;
                    break;
                case PerVolumeUnits.CubicInch:
                    fu = value / 0.000016387064;
                    break;
                case PerVolumeUnits.CubicFoot:
                    fu = value / 0.028316846592;
                    break;
                case PerVolumeUnits.MMft3:
                    // MMft3 combines the cubic-foot size with a factor of a million. One per MMft3
                    // is 1 / (0.028316846592 × 1000000), about 3.53e-5 per cubic metre.
                    fu = value / 0.028316846592 / 1000000;
                    break;
                case PerVolumeUnits.CubicCentimetre:
                    fu = value / 0.000001;
                    break;
                case PerVolumeUnits.CubicDecimetre:
                    fu = value / 0.001;
                    break;
                case PerVolumeUnits.Barrel:
                    fu = value / 0.158987294928;
                    break;
                case PerVolumeUnits.USgal:
                    fu = value / 0.003785411784;
                    break;

            }
            switch (to)
            {
                case PerVolumeUnits.CubicMetre:
                    tu = fu;
                    break;
                case PerVolumeUnits.litre:
                    tu = fu * 0.001;
                    break;
                case PerVolumeUnits.CubicInch:
                    tu = fu * 0.000016387064;
                    break;
                case PerVolumeUnits.CubicFoot:
                    tu = fu * 0.028316846592;
                    break;
                case PerVolumeUnits.MMft3:
                    // This reverses both divisions above in one expression, so per-MMft3 round
                    // trips return the input, up to rounding.
                    tu = fu * 0.028316846592 * 1000000;
                    break;
                case PerVolumeUnits.CubicCentimetre:
                    tu = fu * 0.000001;
                    break;
                case PerVolumeUnits.CubicDecimetre:
                    tu = fu * 0.001;
                    break;
                case PerVolumeUnits.Barrel:
                    tu = fu * 0.158987294928;
                    break;
                case PerVolumeUnits.USgal:
                    tu = fu * 0.003785411784;
                    break;

            }
            return tu;
        }
    }
}
