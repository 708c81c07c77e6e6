/*
 * Converts force between newton, pound-force, poundal, tf and kilogram-force. Each unit is scaled
 * to newtons and then from newtons to the target using one fixed factor per unit.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTForce : UnitType<ForceUnits>
    {
        public UTForce() : base()
        {
            InternalUnit = ForceUnits.N;
            InternalValue = 0;
        }

        public override double Convert(double value, ForceUnits from, ForceUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double iV = 1;
            double oV = 1;

            // Identical units return the value unchanged, so no factor is applied and divided back
            // out.
            if (from == to) { oV = value; return oV; }
            switch (from)
            {
                case ForceUnits.N:
                    iV = value;
                    break;
                case ForceUnits.lbf:
                    iV = value * 4.4482216152605;
                    break;
                case ForceUnits.pdl:
                    iV = value * .138254954376;
                    break;
                // The tf factor is 2000 times the lbf factor, since 4.4482216152605 * 2000 =
                // 8896.443230521.
                case ForceUnits.tf:
                    iV = value * 8896.443230521;
                    break;
                case ForceUnits.Kgf:
                    iV = value * 9.80665;
                    break;
            }

            // Each case divides by the same factor its source case multiplied by. For example, 1
            // lbf to Kgf gives 4.4482216152605 / 9.80665, about 0.4536.
            switch (to)
            {
                case ForceUnits.N:
                    oV = iV;
                    break;
                case ForceUnits.lbf:
                    oV = iV / 4.4482216152605;
                    break;
                case ForceUnits.pdl:
                    oV = iV / .138254954376;
                    break;
                case ForceUnits.tf:
                    oV = iV / 8896.443230521;
                    break;
                case ForceUnits.Kgf:
                    oV = iV / 9.80665;
                    break;
            }

            return oV;
        }
    }
}
