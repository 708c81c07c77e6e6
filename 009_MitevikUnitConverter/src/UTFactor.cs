/*
 * Converts dimensionless factors between decimal, percent and parts per million, using the plain
 * decimal as the pivot value.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTFactor : UnitType<FactorUnits>
    {
        public UTFactor() : base()
        {
            InternalUnit = FactorUnits.Decimal;
            InternalValue = 0;
        }

        public override double Convert(double value, FactorUnits from, FactorUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double iV = 1;
            double oV = 1;

            // Identical units return the input unchanged.
            if (from == to) { oV = value; return oV; }
            // For example, 5 PerCent to PPM gives iV = 5 / 100 = 0.05, then oV = 0.05 * 1e6 =
            // 50000.
            switch (from)
            {
                case FactorUnits.Decimal:
                    iV = value;
                    break;
                case FactorUnits.PerCent:
                    iV = (value / 100);
                    break;
                case FactorUnits.PPM:
                    iV = (value / 1e+6);
                    break;
            }

            switch (to)
            {
                case FactorUnits.Decimal:
                    oV = iV;
                    break;
                case FactorUnits.PerCent:
                    oV = (iV * 100);
                    break;
                case FactorUnits.PPM:
                    oV = (iV * 1e+6);
                    break;
            }

            return oV;
        }
    }
}
