/*
 * Declares the power-per-mass unit type with WperKg as its internal unit. Its Convert returns the
 * input for every pair of units, NaN included.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPowerPerMass : UnitType<PowerPerMassUnits>
    {

        public UTPowerPerMass()
        {
            base.InternalUnit = PowerPerMassUnits.WperKg;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PowerPerMassUnits from, PowerPerMassUnits to)
        {
            return value;
        }

    }
}
