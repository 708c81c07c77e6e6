/*
 * Converts per-amount values between mole, Kmole and Mmole through a per-mole value in fu. The
 * value is divided by the unit's size in moles on the way in and multiplied by it on the way out.
 * NaN values and matching units return the input as given.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPerMole : UnitType<PerMoleUnits>
    {

        public UTPerMole()
        {
            base.InternalUnit = PerMoleUnits.mole;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PerMoleUnits from, PerMoleUnits to)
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

            // First convert to mole
            switch (from)
            {
                case PerMoleUnits.mole:
                    fu = value;
                    break;
                case PerMoleUnits.Kmole:
                    // Example: 3000 per Kmole becomes 3 per mole, and the to switch turns 3 per
                    // mole back into 3000 per Kmole.
                    fu = value / 1000;
                    break;
                case PerMoleUnits.Mmole:
                    fu = value / 1000000;
                    break;
            }
            switch (to)
            {
                case PerMoleUnits.mole:
                    tu = fu;
                    break;
                case PerMoleUnits.Kmole:
                    tu = fu * 1000;
                    break;
                case PerMoleUnits.Mmole:
                    tu = fu * 1000000;
                    break;
            }
            return tu;
        }
    }
}
