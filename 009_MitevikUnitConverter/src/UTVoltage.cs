/*
 * Converts voltages among V, mV, µV, kV and MV by scaling to volts and then from volts to the
 * target; each prefix is a power of ten.
 */
using System;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert Voltage Units
    /// </summary>    
    public class UTVoltage : UnitType<VoltageUnits>
    {
        #region Description
        /// <summary>
        /// construct a voltage conversion
        /// </summary>
        public UTVoltage()
        {
            // Convert does not read the base-class fields set here to volts and zero.
            InternalUnit = VoltageUnits.V;
            InternalValue = 0.0;
        }

        /// <summary>
        /// Convert a value from one voltage unit to another
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, VoltageUnits from, VoltageUnits to)
        {

            // NaN comes back unchanged; infinities pass through the scalings.
            if (Double.IsNaN(value))
                return value;

            double intermediateValue = 1.0;
            double resultValue = 1.0;

                        
            // Equal units return the input unchanged, with no round trip through volts.
            if (from == to)
            {
                resultValue = value;
                return resultValue;
            }

            //Convert to V
            switch (from)
            {
                case VoltageUnits.V:
                    intermediateValue = value;
                    break;
                case VoltageUnits.mV:
                    intermediateValue = value / 1000.0;
                    break;
                case VoltageUnits.uV:
                    intermediateValue = value / 1e6;
                    break;
                case VoltageUnits.KV:
                    // KV and MV multiply while mV and uV divide, since each is a multiple or a
                    // fraction of a volt; 2 kV becomes 2000 V.
                    intermediateValue = value * 1000.0;
                    break;
                case VoltageUnits.MV:
                    intermediateValue = value * 1e6;
                    break;
            }

            //Convert to requested unit
            switch (to)
            {
                case VoltageUnits.V:
                    resultValue = intermediateValue;
                    break;
                case VoltageUnits.mV:
                    // On the way out each factor is applied in reverse: 2000 V becomes 2e6 mV or 2
                    // KV.
                    resultValue = intermediateValue * 1000.0 ;
                    break;
                case VoltageUnits.uV:
                    resultValue = intermediateValue * 1e6;
                    break;
                case VoltageUnits.KV:
                    resultValue = intermediateValue / 1000.0 ;
                    break;
                case VoltageUnits.MV:
                    // Dividing by 1e6 gives megavolts: 3.3e6 V becomes 3.3 MV, up to rounding.
                    resultValue = intermediateValue / 1e6;
                    break;
            }
            return resultValue;
        }

        #endregion
        
    }
}
