/*
 * Converts power values between W, KW, MW and GW through a watt value in fu. The value is
 * multiplied by the unit's size in watts on the way in and divided by it on the way out. Here the
 * unit is in the numerator, so larger units multiply on entry. NaN values and equal units return
 * untouched.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPower : UnitType<PowerUnits>
    {
        
        public UTPower()
        {
            base.InternalUnit = PowerUnits.W;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PowerUnits from, PowerUnits to)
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

            // Convert from to W as standard
            switch (from)
            {
                case PowerUnits.W:
                    fu = value;
                    break;
                case PowerUnits.KW:
                    fu = value * 1000;
                    break;
                case PowerUnits.MW:
                    fu = value * 1000000;
                    break;
                case PowerUnits.GW:
                    // The literal is an int that still fits in 32 bits. Multiplying it by the
                    // double value promotes it, so 2.5 GW gives 2.5e9 W.
                    fu = value * 1000000000;
                    break;
            }
            switch (to)
            {
                case PowerUnits.W:
                    tu = fu;
                    break;
                case PowerUnits.KW:
                    tu = fu / 1000;
                    break;
                case PowerUnits.MW:
                    // Example: fu = 3500000 W gives 3.5 MW.
                    tu = fu / 1000000;
                    break;
                case PowerUnits.GW:
                    tu = fu / 1000000000;
                    break;
            }
            return tu;
        }
    }
}
