/*
 * Converts temperature-per-pressure coefficients by way of kelvin per pascal. Kelvin and Celsius
 * steps are the same size, so each K and C pair shares a case and only the pressure part changes.
 * UTPerPressure converts that part as a reciprocal pressure, and UTPressure supplies the mmHg
 * factor. Each call builds new converter objects and keeps no state.
 */
using System;
using System.Text;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Convert Temperature per Pressure Units
    /// </summary>
    public class UTTemperaturePerPressure : UnitType<TemperaturePerPressureUnits>
    {
        #region Description

 
        /// <summary>
        /// construct a temperature per pressure conversion
        /// </summary>
        public UTTemperaturePerPressure()
        {
            // Convert does not read the InternalUnit and InternalValue set here; they are
            // base-class state that starts at kelvin per pascal and zero.
            InternalUnit = TemperaturePerPressureUnits.KperPa;
            InternalValue = 0.0;
        }

        /// <summary>
        /// Convert a value from one temperature per pressure unit to another
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, TemperaturePerPressureUnits from, TemperaturePerPressureUnits to)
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

            //Convert to Kelvin per Pa
            switch (from)
            {
                // The per-pascal units need no scaling: 2 °C/Pa and 2 K/Pa are the same
                // coefficient.
                case TemperaturePerPressureUnits.KperPa:
                case TemperaturePerPressureUnits.CperPa:
                    intermediateValue = value;
                    break;
                case TemperaturePerPressureUnits.KpermBar:
                case TemperaturePerPressureUnits.CpermBar:
                    // The temperature part needs no scaling, so the whole value is converted as a
                    // per-pressure quantity. A per-pressure quantity changes in inverse proportion
                    // to the pressure unit, which is why UTPerPressure is used here rather than
                    // UTPressure.
                    intermediateValue = new UTPerPressure().Convert(value, PerPressureUnits.millibar, PerPressureUnits.Pascal);
                    break;
                case TemperaturePerPressureUnits.KperBar:
                case TemperaturePerPressureUnits.CperBar:
                    intermediateValue = new UTPerPressure().Convert(value, PerPressureUnits.Bar,PerPressureUnits.Pascal);
                    break;
                // KperkPa and KperMPa have no Celsius partner in this switch, so each has a case
                // of its own.
                case TemperaturePerPressureUnits.KperkPa:
                    intermediateValue = new UTPerPressure().Convert(value, PerPressureUnits.KPascal, PerPressureUnits.Pascal);
                    break;
                case TemperaturePerPressureUnits.KperMPa:
                    intermediateValue = new UTPerPressure().Convert(value, PerPressureUnits.MPascal, PerPressureUnits.Pascal);
                    break;
                // The per-pressure units have no mmHg, so UTPressure's mmHg factor is used.
                case TemperaturePerPressureUnits.CpermmHg:
                    // Dividing by the number of pascals in 1 mmHg turns a per-mmHg coefficient
                    // into a per-pascal one; a fresh UTPressure is built for the lookup on every
                    // call.
                    intermediateValue = value / new UTPressure().Convert(1, PressureUnits.mmHg, PressureUnits.Pa);
                    break;
            }

            //Convert to requested unit
            switch (to)
            {
                case TemperaturePerPressureUnits.KperPa:
                case TemperaturePerPressureUnits.CperPa:
                    resultValue = intermediateValue;
                    break;
                case TemperaturePerPressureUnits.KpermBar:
                case TemperaturePerPressureUnits.CpermBar:
                    // The outgoing step mirrors the incoming one, converting from Pascal to the
                    // target per-pressure unit.
                    resultValue = new UTPerPressure().Convert(intermediateValue, PerPressureUnits.Pascal, PerPressureUnits.millibar);                    
                    break;
                case TemperaturePerPressureUnits.KperBar:
                case TemperaturePerPressureUnits.CperBar:
                    resultValue = new UTPerPressure().Convert(intermediateValue, PerPressureUnits.Pascal, PerPressureUnits.Bar);
                    break;
                case TemperaturePerPressureUnits.KperkPa:
                    resultValue = new UTPerPressure().Convert(intermediateValue, PerPressureUnits.Pascal, PerPressureUnits.KPascal);
                    break;
                case TemperaturePerPressureUnits.KperMPa:
                    resultValue = new UTPerPressure().Convert(intermediateValue, PerPressureUnits.Pascal, PerPressureUnits.MPascal);
                    break;
                case TemperaturePerPressureUnits.CpermmHg:
                    // Multiplying by the same pascal value reverses the division above, so a
                    // CpermmHg value survives a round trip through K per Pa.
                    resultValue = intermediateValue * new UTPressure().Convert(1, PressureUnits.mmHg, PressureUnits.Pa);
                    break;
            }
            return resultValue;
        }
        #endregion
    }
}
