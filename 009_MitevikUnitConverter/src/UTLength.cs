/*
 * Converts lengths between metric and imperial units. The value is multiplied to metres with one
 * fixed factor per unit and then divided by the target unit's factor.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTLength : UnitType<LengthUnits>
    {
        public UTLength() : base()
        {
            InternalUnit = LengthUnits.m;
            InternalValue = 0;
        }

        /// <summary>
        /// For example, 3 ft to inch gives iV = 3 * 0.3048 = 0.9144 m, then oV = 0.9144 / 0.0254 =
        /// 36.
        /// </summary>
        public override double Convert(double value, LengthUnits from, LengthUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double iV = 1;
            double oV = 1;

            if (from == to) { oV = value; return oV; }
            switch (from)
            {
                case LengthUnits.m:
                    iV = value;
                    break;
                case LengthUnits.cm:
                    iV = value * .01;
                    break;
                case LengthUnits.mm:
                    iV = value * .001;
                    break;
                case LengthUnits.mic:
                    // The micron factor is computed with Math.Pow as 10⁻⁶.
                    iV = value * Math.Pow(10, -6);
                    break;
                case LengthUnits.Km:
                    iV = value * 1000;
                    break;
                case LengthUnits.inch:
                    iV = value * .0254;
                    break;
                case LengthUnits.ft:
                    iV = value * .3048;
                    break;
                case LengthUnits.yd:
                    iV = value * .9144;
                    break;
                case LengthUnits.mi:
                    iV = value * 1609.344;
                    break;
            }

            // Every case divides by the factor its source case multiplied by, so converting to a
            // unit and back recovers the value up to floating-point rounding.
            switch (to)
            {
                case LengthUnits.m:
                    oV = iV;
                    break;
                case LengthUnits.cm:
                    oV = iV / .01;
                    break;
                case LengthUnits.mm:
                    oV = iV / .001;
                    break;
                case LengthUnits.mic:
                    oV = iV / Math.Pow(10, -6);
                    break;
                case LengthUnits.Km:
                    oV = iV / 1000;
                    break;
                case LengthUnits.inch:
                    oV = iV / .0254;
                    break;
                case LengthUnits.ft:
                    oV = iV / .3048;
                    break;
                case LengthUnits.yd:
                    oV = iV / .9144;
                    break;
                case LengthUnits.mi:
                    oV = iV / 1609.344;
                    break;
            }

            return oV;
        }
    }
}
