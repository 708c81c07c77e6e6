/*
 * Converts standard density by mapping each StandardDensityUnits member to the DensityUnits member
 * of the same name and delegating the arithmetic to UTDensity. NaN and identical units return the
 * input before any mapping, and every other pair makes a single call.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTStandardDensity : UnitType<StandardDensityUnits>
    {
        /// <summary>
        /// Defaults the internal unit to kilograms per cubic metre, with a value of zero.
        /// </summary>
        public UTStandardDensity()
        {
            InternalUnit = StandardDensityUnits.Kgperm3;
            InternalValue = 0;
        }

        public override double Convert(double value, StandardDensityUnits from, StandardDensityUnits to)
        {
        
            if (double.IsNaN(value))
            {
                return value;
            }
            if (from == to)
            {
                return value;
            }
            // The mapping only renames the unit, so standard density is converted with the same
            // factors UTDensity uses for plain density.
            DensityUnits from2;
            switch (from)
            {
                case StandardDensityUnits.Kgperm3:
                    from2 = DensityUnits.Kgperm3;
                    break;
                case StandardDensityUnits.gpercm3:
                    from2 = DensityUnits.gpercm3;
                    break;
                case StandardDensityUnits.Mgperm3:
                    from2 = DensityUnits.Mgperm3;
                    break;
                case StandardDensityUnits.lbperft3:
                    from2 = DensityUnits.lbperft3;
                    break;
                case StandardDensityUnits.lbperin3:
                    from2 = DensityUnits.lbperin3;
                    break;
                case StandardDensityUnits.mgperm3:
                    from2 = DensityUnits.mgperm3;
                    break;
                case StandardDensityUnits.lbperUSgallon:
                    from2 = DensityUnits.lbperUSgallon;
                    break;
                // An unlisted source unit falls back to Kgperm3, so the value is read as kilograms
                // per cubic metre instead of raising an error.
                default:
                    from2 = DensityUnits.Kgperm3;
                    break;
            }
            DensityUnits to2;
            switch (to)
            {
                case StandardDensityUnits.Kgperm3:
                    to2 = DensityUnits.Kgperm3;
                    break;
                case StandardDensityUnits.gpercm3:
                    to2 = DensityUnits.gpercm3;
                    break;
                case StandardDensityUnits.Mgperm3:
                    to2 = DensityUnits.Mgperm3;
                    break;
                case StandardDensityUnits.lbperft3:
                    to2 = DensityUnits.lbperft3;
                    break;
                case StandardDensityUnits.lbperin3:
                    to2 = DensityUnits.lbperin3;
                    break;
                case StandardDensityUnits.mgperm3:
                    to2 = DensityUnits.mgperm3;
                    break;
                case StandardDensityUnits.lbperUSgallon:
                    to2 = DensityUnits.lbperUSgallon;
                    break;
                // The target fallback is also Kgperm3, so an unlisted target leaves the result in
                // kilograms per cubic metre.
                default:
                    to2 = DensityUnits.Kgperm3;
                    break;
            }
            // A fresh UTDensity is created for each call, so no state is kept between conversions.
            return new UTDensity().Convert(value, from2, to2);
        }
    }
}
