/*
 * Converts pulse counts per unit mass, using pulses per kilogram as the hub. Because the mass sits
 * in the denominator, both legs use UTPerMass rather than a mass converter. The first switch takes
 * the source unit to per-kilogram, and the second takes that to the target. NaN and identical
 * units are returned unchanged before any conversion.
 */
using System;

namespace Mitevik.UnitConverter
{
    public class UTPulsesPerMass : UnitType<PulsesPerMassUnits>
    {
        public UTPulsesPerMass()
        {
            InternalUnit = PulsesPerMassUnits.Kg;
            InternalValue = 0;
        }

        public override double Convert(double value, PulsesPerMassUnits from, PulsesPerMassUnits to)
        {
            if ( double.IsNaN(value))
            {
                return value;
            }
            // result and value2 start at 1.0. A unit with no case in its switch leaves that
            // starting value in place.
            double result = 1.0;
            double value2 = 1.0;
            if (from == to)
            {
                result = value;
                return result;
            }
            switch (from)
            {
                case PulsesPerMassUnits.Kg:
                    value2 = value;
                    break;
                case PulsesPerMassUnits.g:
                    // Pulses per gram is converted as a per-gram quantity to per-kilogram, so the
                    // reciprocal mass scaling is done inside UTPerMass.
                    value2 = new UTPerMass().Convert(value, PerMassUnits.g, PerMassUnits.Kg);
                    break;
                case PulsesPerMassUnits.lb:
                    value2 = new UTPerMass().Convert(value, PerMassUnits.lb, PerMassUnits.Kg);
                    break;
                case PulsesPerMassUnits.ton:
                    value2 = new UTPerMass().Convert(value, PerMassUnits.Ton, PerMassUnits.Kg);
                    break;
                case PulsesPerMassUnits.tonne:
                    value2 = new UTPerMass().Convert(value, PerMassUnits.Tonne, PerMassUnits.Kg);
                    break;
            }
            
            // Second leg: per kilogram to the target per-mass unit. Each call's units are the
            // reverse of the matching first-leg case.
            switch (to)
            {
                case PulsesPerMassUnits.Kg:
                    result = value2;
                    break;
                case PulsesPerMassUnits.g:
                    result = new UTPerMass().Convert(value2, PerMassUnits.Kg, PerMassUnits.g);
                    break;
                case PulsesPerMassUnits.lb:
                    result = new UTPerMass().Convert(value2, PerMassUnits.Kg, PerMassUnits.lb);
                    break;
                case PulsesPerMassUnits.ton:
                    result = new UTPerMass().Convert(value2, PerMassUnits.Kg, PerMassUnits.Ton);
                    break;
                case PulsesPerMassUnits.tonne:
                    result = new UTPerMass().Convert(value2, PerMassUnits.Kg, PerMassUnits.Tonne);
                    break;
            }
            return result;
        }
    }
}
