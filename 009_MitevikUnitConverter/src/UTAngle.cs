/*
 * Converts angles by taking the value into radians first and then out to the target unit.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTAngle : UnitType<AngleUnits>
    {
        public UTAngle()
        {
            InternalUnit = AngleUnits.Rad;
            InternalValue = 0.0;
        }

        public override double Convert(double value, AngleUnits from, AngleUnits to)
        {
            // NaN and same-unit requests return the input untouched.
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

            // A degree is π/180 rad, an arcminute π/10800 (60 per degree) and an arcsecond
            // π/648000 (3600 per degree).
            switch (from)
            {
                case AngleUnits.Rad:
                    siValue = value;
                    break;

                case AngleUnits.Deg:
                    siValue = value * Math.PI / 180;
                    break;

                case AngleUnits.Min:
                    siValue = value * Math.PI / 10800;
                    break;

                case AngleUnits.Sec:
                    siValue = value * Math.PI / 648000;
                    break;
            }

            // Output divides by the same radian size, so 90 Deg gives π/2 rad, and (π/2)/(π/10800)
            // gives 5400 Min.
            switch (to)
            {
                case AngleUnits.Rad:
                    result = siValue;
                    break;

                case AngleUnits.Deg:
                    result = siValue * 180 / Math.PI;
                    break;

                case AngleUnits.Min:
                    result = siValue / (Math.PI / 10800);
                    break;

                case AngleUnits.Sec:
                    result = siValue / (Math.PI / 648000);
                    break;
            }

            return result;
        }
    }
}
