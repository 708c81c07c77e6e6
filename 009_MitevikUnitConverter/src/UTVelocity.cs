/*
 * Converts speeds by splitting each velocity unit into a length unit and a per-time unit. UTLength
 * and UTPerTime convert the value to SI length per SI time, and it is then re-expressed in the
 * target's length and per-time units. The two private helpers hold the split, and a unit missing
 * from either helper throws NotSupportedException.
 */
using System;
using System.Text;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert Velocity Units
    /// </summary>
    public class UTVelocity : UnitType<VelocityUnits>
    {
        #region Description

         /// <summary>
        /// Construct a Velocity conversion
        /// </summary>
        public UTVelocity()
        {
            // Only InternalUnit is set here, and Convert does not read it.
            InternalUnit= VelocityUnits.MetresPerSec;
        }

        /// <summary>
        /// Convert a value from one Velocity Unit to another.
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, VelocityUnits from, VelocityUnits to)
        {
            // Equal units return before the helpers run, so even a unit the helpers do not support
            // converts to itself without throwing.
            if ((double.IsNaN(value)) || (from == to))
                return value;

            UTPerTime utI2 = new UTPerTime();
            UTLength utL = new UTLength();
            
            // The per-time part is converted first and the length part second; for KmPerHour, the
            // Hour part and then the Km part are each taken to their SI units.
            double intermediateValue = utL.Convert( utI2.Convert(value,PerTimeUnit(from)), LengthUnit(from));

            // The way out starts from each converter's SiUnit, matching the two-argument calls
            // above, and ends at the parts of the target unit; for FeetPerMin those parts are
            // Minute and ft.
            return utL.Convert(utI2.Convert(intermediateValue, utI2.SiUnit, PerTimeUnit(to)), utL.SiUnit, LengthUnit(to));

            
        }

        /// <summary>
        /// Each velocity unit maps to the per-time unit of its denominator. The default throws, so
        /// a VolumePerTime member added to VelocityUnits fails here until it is listed.
        /// </summary>
        private static PerTimeUnits PerTimeUnit(VelocityUnits unit)
        {
            switch (unit)
            {
                case VelocityUnits.MetresPerSec:
                case VelocityUnits.KmPerSec:
                case VelocityUnits.FeetPerSec:
                case VelocityUnits.InchesPerSecond:
                    return PerTimeUnits.Sec;
                case VelocityUnits.MetresPerMin:
                case VelocityUnits.FeetPerMin:
                    return PerTimeUnits.Minute;
                case VelocityUnits.KmPerHour:
                case VelocityUnits.MetersPerHour:
                case VelocityUnits.FeetPerHour:
                    return PerTimeUnits.Hour;
                case VelocityUnits.MetresPerDay:
                case VelocityUnits.FeetPerDay:
                    return PerTimeUnits.Day;
                default:
                    throw new NotSupportedException(string.Format("{0}", unit));
            }
        }

        private static LengthUnits LengthUnit(VelocityUnits unit)
        {
            switch (unit)
            {
                case VelocityUnits.MetresPerSec:
                case VelocityUnits.MetersPerHour:
                case VelocityUnits.MetresPerMin:
                case VelocityUnits.MetresPerDay:
                    return LengthUnits.m;
                case VelocityUnits.FeetPerSec:
                case VelocityUnits.FeetPerMin:
                case VelocityUnits.FeetPerHour:
                case VelocityUnits.FeetPerDay:
                    return LengthUnits.ft;
                case VelocityUnits.KmPerSec:
                case VelocityUnits.KmPerHour:
                    return LengthUnits.Km;
                case VelocityUnits.InchesPerSecond:
                    return LengthUnits.inch;
                default:
                    throw new NotSupportedException(string.Format("{0}", unit));
            }
        }

        #endregion
        
    }
}
