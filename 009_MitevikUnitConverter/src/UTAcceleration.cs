/*
 * Converts acceleration by scaling the value into metres per second squared with a per-unit
 * factor, then dividing that by the target unit's factor.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTAcceleration : UnitType<AccelerationUnits>
    {
        public UTAcceleration()
        {
            InternalUnit = AccelerationUnits.mPerSecPerSec;
            InternalValue = 0.0;
        }

        public override double Convert(double value, AccelerationUnits from, AccelerationUnits to)
        {
            // NaN is passed through before any scaling, and identical units return the input as
            // is, skipping two floating-point steps.
            if (double.IsNaN(value))
            {
                return value;
            }

            double siValue = 1.0;
            double result = 1.0;
            if (from == to)
            {
                result = value;
                return result;
            }

            // Each factor is the number of metres per second squared in one unit: 1 gn is 9.80665,
            // 1 Gal is 0.01 and 1 mGal is 0.00001. The foot and inch factors are their exact
            // lengths in metres.
            switch (from)
            {
                case AccelerationUnits.mPerSecPerSec:
                    siValue = value;
                    break;

                case AccelerationUnits.KmPerSecPerSec:
                    siValue = value * 1000;
                    break;

                case AccelerationUnits.Gal:
                    siValue = value * 0.01;
                    break;

                case AccelerationUnits.mGal:
                    siValue = value * 0.00001;
                    break;

                case AccelerationUnits.gn:
                    siValue = value * 9.80665;
                    break;

                case AccelerationUnits.ftPerSecPerSec:
                    siValue = value * 0.3048;
                    break;

                case AccelerationUnits.inPerSecPerSec:
                    siValue = value * 0.0254;
                    break;
            }

            // Output divides by the same factors, so 2 gn becomes 19.6133 m/s² and then 19.6133 /
            // 0.3048 ≈ 64.35 ftPerSecPerSec.
            switch (to)
            {
                case AccelerationUnits.mPerSecPerSec:
                    result = siValue;
                    break;

                case AccelerationUnits.KmPerSecPerSec:
                    result = siValue / 1000;
                    break;

                case AccelerationUnits.Gal:
                    result = siValue / 0.01;
                    break;

                case AccelerationUnits.mGal:
                    result = siValue / 0.00001;
                    break;

                case AccelerationUnits.gn:
                    result = siValue / 9.80665;
                    break;

                case AccelerationUnits.ftPerSecPerSec:
                    result = siValue / 0.3048;
                    break;

                case AccelerationUnits.inPerSecPerSec:
                    result = siValue / 0.0254;
                    break;
            }

            return result;
        }
    }
}
