/*
 * Converts volumes by way of cubic metres: the first switch multiplies the source value by its
 * unit's size in m³, and the second divides by the target's size. Units based on inches and feet
 * take their factor from the exact length in metres, cubed, so those factors are computed on each
 * call rather than written as constants.
 */
using System;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert Volume Units
    /// </summary>
    public class UTVolume : UnitType<VolumeUnits>
    {
        /// <summary>
        ///  constructor for volume conversion
        /// </summary>
        public UTVolume()
        {
            // Convert does not read these base-class fields, which are set to cubic metres and
            // zero.
            InternalUnit = VolumeUnits.m3;
            InternalValue = 0.0;
        }

        #region Description

        /// <summary>
        /// Convert a value from one Volume unit to another.
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, VolumeUnits from, VolumeUnits to)
        {

            // NaN is returned before any factor is applied.
            if (Double.IsNaN(value))
                return value;

            double intermediateValue = 1.0;
            double resultValue = 1.0;

                        
            // Same-unit requests return the input exactly, so no rounding enters.
            if (from == to)
            {
                resultValue = value;
                return resultValue;
            }

            //Convert to m3
            switch (from)
            {
                case VolumeUnits.m3:
                    intermediateValue = value;
                    break;
                case VolumeUnits.cm3:
                    // A cubic centimetre is 1e-6 m³, so 250 cm³ becomes 2.5e-4 m³.
                    intermediateValue = value * 1e-6;
                    break;
                case VolumeUnits.mm3:
                    intermediateValue = value * 1e-9;
                    break;
                case VolumeUnits.Mm3:
                    intermediateValue = value * 1e6;
                    break;
                case VolumeUnits.l:
                    // A litre is 1e-3 m³, so 20 l becomes 0.02 m³.
                    intermediateValue = value * 1e-3;
                    break;
                case VolumeUnits.Km3:
                    intermediateValue = value * 1e3;
                    break;
                case VolumeUnits.in3:
                    // An inch is exactly 0.0254 m, so one cubic inch is 0.0254³ = 1.6387064e-5 m³.
                    intermediateValue = value * Math.Pow(0.0254, 3);
                    break;
                case VolumeUnits.ft3:
                    // A foot is exactly 0.3048 m, so one cubic foot is 0.028316846592 m³, and 100
                    // ft³ becomes about 2.8317 m³.
                    intermediateValue = value * Math.Pow(0.3048, 3);
                    break;
                case VolumeUnits.Kft3:
                    intermediateValue = value * Math.Pow(0.3048, 3) * 1e3;
                    break;
                case VolumeUnits.Mft3:
                    intermediateValue = value * Math.Pow(0.3048, 3) * 1e3;
                    break;
                case VolumeUnits.MMft3:
                    // MMft3 scales the cubic foot by 1e6, so 1 MMft3 becomes about 28316.85 m³.
                    intermediateValue = value * Math.Pow(0.3048, 3) * 1e6;
                    break;
                case VolumeUnits.bbl:
                    // 0.158987294928 m³ is 42 times the galUS factor of 3.785411784e-3, so 1 bbl
                    // here is 42 US gallons.
                    intermediateValue = value * 0.158987294928;
                    break;
                case VolumeUnits.gal:
                    // gal and galUS are separate units with different factors: 1 gal is 4.54609
                    // litres and 1 galUS is 3.785411784 litres.
                    intermediateValue = value * 4.54609e-3;
                    break;
                case VolumeUnits.galUS:
                    intermediateValue = value * 3.785411784e-3;
                    break;
                case VolumeUnits.lb:
                    intermediateValue = value * 0.00045359290943564;
                    break;

            }

            //Convert to requested unit
            switch (to)
            {

                case VolumeUnits.m3:
                    resultValue = intermediateValue;
                    break;
                case VolumeUnits.cm3:
                    // Each output case divides by the factor its input case multiplies by, so
                    // conversions are reversible up to rounding: 2.5e-4 m³ gives 250 cm³.
                    resultValue = intermediateValue / 1.0e-6;
                    break;
                case VolumeUnits.mm3:
                    resultValue = intermediateValue / 1.0e-9;
                    break;
                case VolumeUnits.Mm3:
                    resultValue = intermediateValue / 1.0e6;
                    break;
                case VolumeUnits.Km3:
                    resultValue = intermediateValue / 1.0e3;
                    break;
                case VolumeUnits.l:
                    resultValue = intermediateValue / 1.0e-3;
                    break;
                case VolumeUnits.in3:
                    resultValue = intermediateValue / Math.Pow(0.0254, 3);
                    break;
                case VolumeUnits.ft3:
                    // Dividing by 0.3048³ turns 2.8316846592 m³ into 100 ft³.
                    resultValue = intermediateValue / Math.Pow(0.3048, 3);
                    break;
                case VolumeUnits.Kft3:
                    resultValue = intermediateValue / (Math.Pow(0.3048, 3) * 1.0e3);
                    break;
                case VolumeUnits.Mft3:
                    resultValue = intermediateValue / (Math.Pow(0.3048, 3) * 1.0e3);
                    break;
                case VolumeUnits.MMft3:
                    resultValue = intermediateValue / (Math.Pow(0.3048, 3) * 1.0e6);
                    break;
                case VolumeUnits.bbl:
                    // 0.158987294928 m³ gives 1 bbl, the reverse of the input factor.
                    resultValue = intermediateValue / 0.158987294928;
                    break;
                case VolumeUnits.gal:
                    resultValue = intermediateValue / 4.54609e-3;
                    break;
                case VolumeUnits.galUS:
                    resultValue = intermediateValue / 3.785411784e-3;
                    break;
                case VolumeUnits.lb:
                    resultValue = intermediateValue / 0.00045359290943564;
                    break;
            }
            return resultValue;
        }
        #endregion
        
    }
}
