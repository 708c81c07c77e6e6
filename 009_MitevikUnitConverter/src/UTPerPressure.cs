/*
 * Converts per-pressure values among nine units, from pascal up to MPascal, psia and percentBar.
 * The value is first expressed per pascal in fu and then rescaled to the target unit. Pressure is
 * the denominator, so from cases divide by the unit's size in pascals and to cases multiply by it,
 * with each pair sharing one literal. NaN values and same-unit inputs are returned as they are.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPerPressure : UnitType<PerPressureUnits>
    {

        public UTPerPressure()
        {
            base.InternalUnit = PerPressureUnits.Pascal;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PerPressureUnits from, PerPressureUnits to)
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

            // First convert value to Pascal
            switch (from)
            {
                case PerPressureUnits.Pascal:
                    fu = value;
                    break;
                case PerPressureUnits.Atmos:
                    fu = value / 101325;
                    break;
                case PerPressureUnits.Bar:
                    fu = value / 100000;
                    break;
                case PerPressureUnits.percentBar:
                    // percentBar folds a factor of 100 into the bar size. For example, 5 percent
                    // per bar is 0.05 per bar, which is 5e-7 per pascal, the same as 5 / 10000000.
                    fu = value / 10000000;
                    break;
                case PerPressureUnits.millibar:
                    fu = value / 100;
                    break;
                case PerPressureUnits.KPascal:
                    fu = value / 1000;
                    break;
                case PerPressureUnits.MPascal:
                    fu = value / 1000000;
                    break;
                case PerPressureUnits.psia:
                    // This is the same pascals-per-psi factor that UTPressure uses, so a per-psi
                    // value of 6894.757293168361 becomes 1 per pascal.
                    fu = value / 6894.757293168361;
                    break;
                case PerPressureUnits.daPascal:
                    fu = value / 10;
                    break;
            }

            switch (to)
            {
                case PerPressureUnits.Pascal:
                    tu = fu;
                    break;
                case PerPressureUnits.Atmos:
                    tu = fu * 101325;
                    break;
                case PerPressureUnits.Bar:
                    tu = fu * 100000;
                    break;
                case PerPressureUnits.percentBar:
                    // Example: fu = 1e-5 per pascal is 1 per bar, which this case returns as 100
                    // percent per bar.
                    tu = fu * 10000000;
                    break;
                case PerPressureUnits.millibar:
                    tu = fu * 100;
                    break;
                case PerPressureUnits.KPascal:
                    tu = fu * 1000;
                    break;
                case PerPressureUnits.MPascal:
                    tu = fu * 1000000;
                    break;
                case PerPressureUnits.psia:
                    // Multiplying by the psi size reverses the division in the from switch, so 1
                    // per pascal becomes about 6894.76 per psi.
                    tu = fu * 6894.757293168361;
                    break;
                case PerPressureUnits.daPascal:
                    tu = fu * 10;
                    break;

            }

            return tu;
        }
    }
}
