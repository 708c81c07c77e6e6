/*
 * Converts reciprocal-length values, meaning counts per metre, per centimetre and so on, among
 * nine units. It first rescales the value to a per-metre value in fu and then converts that to the
 * target unit. Length is in the denominator, so each from case multiplies by how many of its unit
 * fit in a metre, or divides by the unit's size in metres. The matching to case then applies the
 * inverse of the same factor. NaN values and equal units return the input at once.
 */
using System;
using System.Linq;

namespace Mitevik.UnitConverter
{
    public class UTPerLength : UnitType<PerLengthUnits>
    {

        public UTPerLength()
        {
            base.InternalUnit = PerLengthUnits.m;
            base.InternalValue = 0;
        }

        public override double Convert(double value, PerLengthUnits from, PerLengthUnits to)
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

            // First convert to meters
            switch (from)
            {
                case PerLengthUnits.m:
                    fu = value;
                    break;
                case PerLengthUnits.cm:
                    // One per centimetre is a hundred per metre, so 2 per cm gives fu = 200 per
                    // metre.
                    fu = value * 100;
                    break;
                case PerLengthUnits.mm:
                    fu = value * 1000;
                    break;
                case PerLengthUnits.ft:
                    fu = value / 0.3048;
                    break;
                case PerLengthUnits.inch:
                    fu = value / 0.0254;
                    break;
                case PerLengthUnits.Km:
                    fu = value / 1000;
                    break;
                case PerLengthUnits.micron:
                    fu = value * 1000000;
                    break;
                case PerLengthUnits.Point:
                    // The ft, inch, Point and yd cases divide by a length in metres here, and the
                    // to switch multiplies by the same literal. A round trip through per-metre
                    // therefore restores the value, up to rounding.
                    fu = value / 0.0003527778;
                    break;
                case PerLengthUnits.yd:
                    fu = value / 0.9144;
                    break;
            }
            switch (to)
            {
                case PerLengthUnits.m:
                    tu = fu;
                    break;
                case PerLengthUnits.cm:
                    tu = fu / 100;
                    break;
                case PerLengthUnits.mm:
                    tu = fu / 1000;
                    break;
                case PerLengthUnits.ft:
                    tu = fu * 0.3048;
                    break;
                case PerLengthUnits.inch:
                    tu = fu * 0.0254;
                    break;
                case PerLengthUnits.Km:
                    // Example: fu = 5 per metre becomes 5000 per kilometre.
                    tu = fu * 1000;
                    break;
                case PerLengthUnits.micron:
                    tu = fu / 1000000;
                    break;
                case PerLengthUnits.Point:
                    tu = fu * 0.0003527778;
                    break;
                case PerLengthUnits.yd:
                    tu = fu * 0.9144;
                    break;
            }
            return tu;
        }
    }
}
