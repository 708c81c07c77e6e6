/*
 * Holds one measurement range for a named model. The range key, the raw six-value array and six
 * unit-typed Input objects carry flow maximum, accuracy of reading and of span, repeatability, and
 * temperature and pressure effects. The parameterless constructor zeroes everything; the other
 * copies array positions 0–5 into the six Inputs.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Newtonsoft.Json;
using System;

namespace Mitevik.UncertaintyPlus.Library
{
    public class RangeVal
    {
        public string Model;
        public string RangeKey;
        public double[] RangeValues;
       
        /// <summary>
        /// Each Input is created with value 0, its fixed unit type and unit, and a null
        /// Func&lt;string&gt;.
        /// </summary>
        public Input QMax = new Input("QMax", 0, true, new UTMassPerTime(), MassPerTimeUnits.KgPermin, (Func<string>)null);
        public Input AccRead = new Input("AccReading", 0, true, new UTFactor(), FactorUnits.PerCent, (Func<string>)null);
        public Input AccSpan = new Input("AccSpan", 0, true, new UTFactor(), FactorUnits.PerCent, (Func<string>)null);
        public Input Rep = new Input("Rep", 0, true, new UTFactor(), FactorUnits.PerCent, (Func<string>)null);
        public Input T_eff = new Input("T_eff", 0, true, new UTPerTemperature(), PerTemperatureUnits.Celcius, (Func<string>)null);
        public Input P_eff = new Input("P_eff", 0, true, new UTPerPressure(), PerPressureUnits.Bar, (Func<string>)null);


        public RangeVal()
        {
            Model = "";
            RangeKey = "";
            // The array has six slots, one for each Input below, in the same order the other
            // constructor reads them.
            RangeValues = new double[6];

            QMax.Value = 0;
            AccRead.Value = 0;
            AccSpan.Value = 0;
            Rep.Value = 0;
            T_eff.Value = 0;
            P_eff.Value = 0;
        }


        /// <summary>
        /// Values needs at least six elements, or the indexing below throws. The array itself is
        /// stored in RangeValues, but the Inputs take copies of the numbers, so later edits to the
        /// array do not reach them.
        /// </summary>
        public RangeVal(string model, string key, double[] Values)
        {
            Model = model;
            RangeKey = key;
            RangeValues = Values;
            QMax.Units = MassPerTimeUnits.KgPermin;
            // Values[0] is taken as kg/min, and Values[1]–Values[3] are taken in the percent units
            // of their Inputs.
            QMax.Value = Values[0];
            AccRead.Units = FactorUnits.PerCent;
            AccSpan.Units = FactorUnits.PerCent;
            AccRead.Value = Values[1];
            AccSpan.Value = Values[2];
            Rep.Value = Values[3];
            T_eff.Value = Values[4];
            P_eff.Value = Values[5];
        }
    }
}
