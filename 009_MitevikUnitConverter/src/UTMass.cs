/*
 * Converts masses between metric, US and imperial units. Kilograms are the pivot: each unit is
 * scaled to kg with a fixed factor and then scaled from kg to the target by the inverse operation.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTMass : UnitType<MassUnits>
    {
        public UTMass() : base()
        {
            InternalUnit = MassUnits.Kg;
            InternalValue = 0;
        }

        /// <summary>
        /// For example, 2 Klb to Tonne gives iV = 2 * 0.45359237 * 1000 = 907.18474 kg, then oV =
        /// 907.18474 / 1000 = 0.90718474.
        /// </summary>
        public override double Convert(double value, MassUnits from, MassUnits to)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            double iV = 1;
            double oV = 1;

            if (from == to) { oV = value; return oV; }
            switch (from)
            {
                case MassUnits.Kg:
                    iV = value;
                    break;
                case MassUnits.g:
                    iV = value / 1000;
                    break;
                case MassUnits.lb:
                    iV = value * .45359237;
                    break;
                // Klb is 1000 pounds, built from the pound factor.
                case MassUnits.Klb:
                    iV = value * .45359237 * 1000;
                    break;
                // The Ton factor equals 2000 pounds (2000 * 0.45359237 = 907.18474), so one Ton is
                // two Klb here.
                case MassUnits.Ton:
                    iV = value * 907.18474;
                    break;
                case MassUnits.Tonne:
                    iV = value * 1000;
                    break;
                case MassUnits.mg:
                    iV = value / 1000000;
                    break;
                // Mlb is one million pounds: 0.45359237 * 1e6 = 453592.37.
                case MassUnits.Mlb:
                    iV = value * 453592.37;
                    break;
                case MassUnits.mcg:
                    iV = value / 1000000000;
                    break;
                case MassUnits.longton:
                    iV = value * 1016.0469088;
                    break;
            }

            // Each target case inverts its source case. Metric units below a kilogram multiply
            // here where they divided before.
            switch (to)
            {
                case MassUnits.Kg:
                    oV = iV;
                    break;
                case MassUnits.g:
                    oV = iV * 1000;
                    break;
                case MassUnits.lb:
                    oV = iV / .45359237;
                    break;
                case MassUnits.Klb:
                    oV = iV / .45359237 / 1000;
                    break;
                case MassUnits.Ton:
                    oV = iV / 907.18474;
                    break;
                case MassUnits.Tonne:
                    oV = iV / 1000;
                    break;
                case MassUnits.mg:
                    oV = iV * 1000000;
                    break;
                case MassUnits.Mlb:
                    oV = iV / 453592.37;
                    break;
                case MassUnits.mcg:
                    oV = iV * 1000000000;
                    break;
                case MassUnits.longton:
                    oV = iV / 1016.0469088;
                    break;
            }

            return oV;
        }
    }
}
