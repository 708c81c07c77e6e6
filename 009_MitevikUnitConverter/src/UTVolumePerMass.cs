/*
 * Converts specific volume by way of cubic metres per kilogram. The metric units scale by a power
 * of ten. The inch and foot units build their factor from the cubed length in metres divided by
 * 0.45359237, the number of kilograms in a pound.
 */
using System;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert Volume per Mass Units
    /// </summary>
    public class UTVolumePerMass : UnitType<VolumePerMassUnits>
    {
        /// <summary>
        /// Construct a volume to mass conversion
        /// </summary>
        public UTVolumePerMass()
        {
            // Convert does not read these base-class fields, which are set to m³/kg and zero.
            InternalUnit = VolumePerMassUnits.m3PerKg;
            InternalValue = 0.0;
        }

        #region Description

        /// <summary>
        /// Convert a value from one VolumePerMass unit to another.
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, VolumePerMassUnits from, VolumePerMassUnits to)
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

            //Convert to m3 per kg
            switch (from)
            {
                case VolumePerMassUnits.m3PerKg:
                    intermediateValue = value;
                    break;
                case VolumePerMassUnits.cm3PerKg:
                    intermediateValue = value * 1e-6;
                    break;
                case VolumePerMassUnits.lPerKg:
                    // A litre per kilogram is 1e-3 m³/kg, so 1000 l/kg becomes 1 m³/kg.
                    intermediateValue = value * 1e-3;
                    break;
                case VolumePerMassUnits.in3PerLb:
                    // One in³/lb is 1.6387064e-5 / 0.45359237 ≈ 3.6127e-5 m³/kg.
                    intermediateValue = value * (Math.Pow(0.0254, 3) / 0.45359237);
                    break;
                case VolumePerMassUnits.ft3PerLb:
                    // One ft³/lb is 0.028316846592 / 0.45359237 ≈ 0.062428 m³/kg; the bracketed
                    // ratio is applied as a single factor.
                    intermediateValue = value * (Math.Pow(0.3048, 3) / 0.45359237);
                    break;
            }

            //Convert to requested unit
            switch (to)
            {

                case VolumePerMassUnits.m3PerKg:
                    resultValue = intermediateValue;
                    break;
                case VolumePerMassUnits.cm3PerKg:
                    // Dividing by 1.0e-6 turns 1e-3 m³/kg into 1000 cm³/kg.
                    resultValue = intermediateValue / 1.0e-6;
                    break;
                case VolumePerMassUnits.lPerKg:
                    resultValue = intermediateValue / 1.0e-3;
                    break;
                case VolumePerMassUnits.in3PerLb:
                    resultValue = intermediateValue / (Math.Pow(0.0254, 3) / 0.45359237);
                    break;
                case VolumePerMassUnits.ft3PerLb:
                    // Dividing by the same bracketed ratio reverses the input step: 0.062428 m³/kg
                    // gives about 1 ft³/lb.
                    resultValue = intermediateValue / (Math.Pow(0.3048, 3) / 0.45359237);
                    break;
            }
            return resultValue;
        }
        #endregion
        
    }
}
