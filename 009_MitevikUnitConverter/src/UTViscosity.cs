/*
 * Converts dynamic viscosity by way of pascal-seconds: the source value is scaled to Pa·s by a
 * fixed factor, and the target's factor is then divided out. The rhe is handled as a reciprocal
 * unit, so it is the only case that divides a constant by the value instead of multiplying the
 * value by a factor.
 */
using System;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert Viscosity Units
    /// </summary>
    public class UTViscosity : UnitType<ViscosityUnits>
    {
        #region Description
        /// <summary>
        ///  constructor for conversion
        /// </summary>
        public UTViscosity()
        {
            // The base-class state starts at Pa·s and zero; Convert does not read it.
            InternalUnit = ViscosityUnits.Pas;
            InternalValue = 0.0;
        }

        /// <summary>
        /// Convert a value from one viscosity unit to another.  Looses absolute precision.
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, ViscosityUnits from, ViscosityUnits to)
        {

            if (Double.IsNaN(value))
                return value;

            double intermediateValue = 1.0;
            double resultValue = 1.0;

                        
            if (from == to)
            {
                resultValue = value;
                return resultValue;
            }

            //Convert to Pas
            switch (from)
            {
                case ViscosityUnits.Pas:
                    intermediateValue = value;
                    break;
                case ViscosityUnits.cP:
                    // A centipoise is 0.001 Pa·s, so 100 cP becomes 0.1 Pa·s.
                    intermediateValue = value * 0.001;
                    break;
                case ViscosityUnits.kgfsperm2:
                    // One kilogram-force second per square metre is 9.80665 Pa·s, the standard
                    // gravity value.
                    intermediateValue = value * 9.80665;
                    break;
                case ViscosityUnits.lbfhperft2:
                    // The hour form is the second form times 3600: 47.8803 × 3600 ≈ 172369.
                    intermediateValue = value * 172369.0;
                    break;
                case ViscosityUnits.lbfsperft2:
                    intermediateValue = value * 47.8803;
                    break;
                case ViscosityUnits.pdlsperft2:
                // Poundal-seconds per square foot and pounds per foot-second measure the same
                // quantity, so both share one factor.
                case ViscosityUnits.lbperfts:
                    intermediateValue = value * 1.48816394356955337209;
                    break;
                case ViscosityUnits.poise:
                    intermediateValue = value * 0.1;
                    break;
                case ViscosityUnits.rhe:
                    // The rhe is reciprocal poise, so 0.1 is divided by the value on the way in and
                    // on the way out.
                    intermediateValue = 0.1 / value;
                    break;


            }

            //Convert to requested unit
            switch (to)
            {
                case ViscosityUnits.Pas:
                    resultValue = intermediateValue;
                    break;
                case ViscosityUnits.cP:
                    resultValue = intermediateValue / 0.001;
                    break;
                case ViscosityUnits.kgfsperm2:
                    resultValue = intermediateValue / 9.80665;
                    break;
                case ViscosityUnits.lbfhperft2:
                    resultValue = intermediateValue / 172369.0;
                    break;
                case ViscosityUnits.lbfsperft2:
                    resultValue = intermediateValue / 47.8803;
                    break;
                case ViscosityUnits.pdlsperft2:
                case ViscosityUnits.lbperfts:
                    resultValue = intermediateValue / 1.48816394356955337209;
                    break;
                case ViscosityUnits.poise:
                    // Poise is 0.1 Pa·s, so 0.5 Pa·s becomes 5 poise.
                    resultValue = intermediateValue / 0.1;
                    break;
                case ViscosityUnits.rhe:
                    // A viscosity of zero gives positive infinity here, and a source of 0 rhe
                    // gives infinite Pa·s on the way in, because double division by zero does not
                    // throw.
                    resultValue = 0.1 / intermediateValue;
                    break;


            }
            return resultValue;
        }
        #endregion
        
    }
}
