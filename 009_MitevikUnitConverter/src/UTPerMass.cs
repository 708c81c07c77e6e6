/*
 * Converts per-mass values between kilogram, gram, pound, Ton and Tonne, passing through a
 * per-kilogram value held in fu. Each from case divides by the unit's mass in kilograms, or
 * multiplies by how many of the unit fit in one kilogram. The matching to case reverses that step.
 * NaN values and same-unit calls return the input untouched.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPerMass : UnitType<PerMassUnits>
    {
        public UTPerMass()
        {
            base.InternalUnit = PerMassUnits.Kg;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PerMassUnits from, PerMassUnits to)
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
            switch (from)
            {
                case PerMassUnits.Kg:
                    fu = value;
                    break;
                case PerMassUnits.g:
                    fu = value * 1000;
                    break;
                case PerMassUnits.lb:
                    // Converting per pound to per kilogram divides by the pound's value in
                    // kilograms, so 0.45359237 per lb becomes 1 per kg.
                    fu = value / 0.45359237;
                    break;
                case PerMassUnits.Ton:
                    fu = value / 907.18474;
                    break;
                case PerMassUnits.Tonne:
                    fu = value / 1000;
                    break;
            }
            switch(to)
            {
                case PerMassUnits.Kg:
                    tu = fu;
                    break;
                case PerMassUnits.g:
                    // A kilogram holds a thousand grams, so 1 per kg becomes 0.001 per g.
                    tu = fu / 1000;
                    break;
                case PerMassUnits.lb:
                    tu = fu * 0.45359237;
                    break;
                case PerMassUnits.Ton:
                    tu = fu * 907.18474;
                    break;
                case PerMassUnits.Tonne:
                    tu = fu * 1000;
                    break;
            }
            return tu;
        }
    }
}
