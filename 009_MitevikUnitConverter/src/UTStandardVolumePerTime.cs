/*
 * Converts flow rates given in standard volume per time units by matching each unit to the
 * VolumePerTimeUnits member of the same name and passing the value to UTVolumePerTime.Convert. No
 * correction for standard conditions is applied here, so the result differs from the input only by
 * the volume and time factors that UTVolumePerTime uses. Convert keeps no state between calls and
 * builds a fresh UTVolumePerTime each time. Convert does not read the InternalUnit and
 * InternalValue set in the constructor.
 */
using System;
using System.Linq;
using System.Text;

namespace Mitevik.UnitConverter
{
    /// <summary>
    /// Return a standard volume/time
    /// </summary>
    public class UTStandardVolumePerTime : UnitType<StandardVolumePerTimeUnits>
    {

        /// <summary>
        /// Construct a StandardVolumePerTime conversion
        /// </summary>
        public UTStandardVolumePerTime()
        {
            // The UnitType state starts at cubic metres per second with a value of zero; Convert
            // below neither reads nor changes these fields.
            InternalUnit = StandardVolumePerTimeUnits.m3pers;
            InternalValue = 0.0;
        }

        /// <summary>
        /// Convert a value from one standard volume / time unit to another
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="from">unit to convert from</param>
        /// <param name="to">unit to convert to</param>
        /// <returns>converted value</returns>
        public override double Convert(double value, StandardVolumePerTimeUnits from, StandardVolumePerTimeUnits to)
        {
 
            // NaN passes straight through before any unit lookup, so a NaN input gives NaN back
            // for every unit pair.
            if (double.IsNaN(value))
                return value;

            // Both mapped units start as m3pers. A StandardVolumePerTimeUnits member without a
            // case in the switches below keeps this default and is converted as cubic metres per
            // second.
            VolumePerTimeUnits fvpt = VolumePerTimeUnits.m3pers;
            VolumePerTimeUnits tvpt = VolumePerTimeUnits.m3pers;

            // Same-unit requests return the input unchanged, with no rounding and without building
            // a UTVolumePerTime; for example 5.0 ft3permin to ft3permin gives exactly 5.0.
            if (from == to)
                return value;

            // The mapping goes by member name, not by a numeric cast, so the two enums may declare
            // their members in different orders or with different values. A new standard unit
            // needs a case here and another in the switch on the target unit.
            switch(from)
            {
                case StandardVolumePerTimeUnits.ft3permin:
                    fvpt = VolumePerTimeUnits.ft3permin;
                    break;
                case StandardVolumePerTimeUnits.lpermin:
                    fvpt = VolumePerTimeUnits.lpermin;
                    break;
                case StandardVolumePerTimeUnits.lpers:
                    fvpt = VolumePerTimeUnits.lpers;
                    break;
                case StandardVolumePerTimeUnits.kft3permin:
                    fvpt = VolumePerTimeUnits.kft3permin;
                    break;
                case StandardVolumePerTimeUnits.m3pers:
                    fvpt = VolumePerTimeUnits.m3pers;
                    break;
                case StandardVolumePerTimeUnits.m3perhr:
                    fvpt = VolumePerTimeUnits.m3perhr;
                    break;
                case StandardVolumePerTimeUnits.ft3perhr:
                    fvpt = VolumePerTimeUnits.ft3perhr;
                    break;
                // cfperhr and ft3perhr stay separate members on both sides; each maps to its own
                // namesake, and any relation between them is left to UTVolumePerTime.
                case StandardVolumePerTimeUnits.cfperhr:
                    fvpt = VolumePerTimeUnits.cfperhr;
                    break;
                case StandardVolumePerTimeUnits.ft3perd:
                    fvpt = VolumePerTimeUnits.ft3perd;
                    break;
                case StandardVolumePerTimeUnits.cfperd:
                    fvpt = VolumePerTimeUnits.cfperd;
                    break;
                case StandardVolumePerTimeUnits.kft3perd:
                    fvpt = VolumePerTimeUnits.kft3perd;
                    break;
                case StandardVolumePerTimeUnits.Mft3perd:
                    fvpt = VolumePerTimeUnits.Mft3perd;
                    break;
                case StandardVolumePerTimeUnits.kft3perhr:
                    fvpt = VolumePerTimeUnits.kft3perhr;
                    break;
                case StandardVolumePerTimeUnits.Mft3perhr:
                    fvpt = VolumePerTimeUnits.Mft3perhr;
                    break;
                case StandardVolumePerTimeUnits.km3perhr:
                    fvpt = VolumePerTimeUnits.km3perhr;
                    break;
                case StandardVolumePerTimeUnits.km3pers:
                    fvpt = VolumePerTimeUnits.km3pers;
                    break;
                case StandardVolumePerTimeUnits.m3perd:
                    fvpt = VolumePerTimeUnits.m3perd;
                    break;
                case StandardVolumePerTimeUnits.km3perd:
                    fvpt = VolumePerTimeUnits.km3perd;
                    break;
                case StandardVolumePerTimeUnits.Mm3perhr:
                    fvpt = VolumePerTimeUnits.Mm3perhr;
                    break;
                case StandardVolumePerTimeUnits.Mm3perd:
                    fvpt = VolumePerTimeUnits.Mm3perd;
                    break;
                // The barrel units map across by name in the same way; their volume factor comes
                // entirely from UTVolumePerTime.
                case StandardVolumePerTimeUnits.barrelperd:
                    fvpt = VolumePerTimeUnits.barrelperd;
                    break;
                case StandardVolumePerTimeUnits.barrelpers:
                    fvpt = VolumePerTimeUnits.barrelpers;
                    break;
                case StandardVolumePerTimeUnits.barrelperm:
                    fvpt = VolumePerTimeUnits.barrelperm;
                    break;
                case StandardVolumePerTimeUnits.barrelperhr:
                    fvpt = VolumePerTimeUnits.barrelperhr;
                    break;
                // MMft3hr and MMft3day must be spelled the same in both enums, so renaming either
                // member in only one enum stops this mapping from compiling.
                case StandardVolumePerTimeUnits.MMft3hr:
                    fvpt = VolumePerTimeUnits.MMft3hr;
                    break;
                case StandardVolumePerTimeUnits.MMft3day:
                    fvpt = VolumePerTimeUnits.MMft3day;
                    break;
            }

            // The target unit is mapped the same way, name for name. If the two switches list
            // different members, a unit converts correctly in one direction but falls back to
            // m3pers in the other.
            switch (to)
            {
                case StandardVolumePerTimeUnits.ft3permin:
                    tvpt = VolumePerTimeUnits.ft3permin;
                    break;
                case StandardVolumePerTimeUnits.lpermin:
                    tvpt = VolumePerTimeUnits.lpermin;
                    break;
                case StandardVolumePerTimeUnits.lpers:
                    tvpt = VolumePerTimeUnits.lpers;
                    break;
                case StandardVolumePerTimeUnits.kft3permin:
                    tvpt = VolumePerTimeUnits.kft3permin;
                    break;
                case StandardVolumePerTimeUnits.m3pers:
                    tvpt = VolumePerTimeUnits.m3pers;
                    break;
                case StandardVolumePerTimeUnits.m3perhr:
                    tvpt = VolumePerTimeUnits.m3perhr;
                    break;
                case StandardVolumePerTimeUnits.ft3perhr:
                    tvpt = VolumePerTimeUnits.ft3perhr;
                    break;
                case StandardVolumePerTimeUnits.cfperhr:
                    tvpt = VolumePerTimeUnits.cfperhr;
                    break;
                case StandardVolumePerTimeUnits.ft3perd:
                    tvpt = VolumePerTimeUnits.ft3perd;
                    break;
                case StandardVolumePerTimeUnits.cfperd:
                    tvpt = VolumePerTimeUnits.cfperd;
                    break;
                case StandardVolumePerTimeUnits.kft3perd:
                    tvpt = VolumePerTimeUnits.kft3perd;
                    break;
                case StandardVolumePerTimeUnits.Mft3perd:
                    tvpt = VolumePerTimeUnits.Mft3perd;
                    break;
                case StandardVolumePerTimeUnits.kft3perhr:
                    tvpt = VolumePerTimeUnits.kft3perhr;
                    break;
                case StandardVolumePerTimeUnits.Mft3perhr:
                    tvpt = VolumePerTimeUnits.Mft3perhr;
                    break;
                case StandardVolumePerTimeUnits.km3perhr:
                    tvpt = VolumePerTimeUnits.km3perhr;
                    break;
                case StandardVolumePerTimeUnits.km3pers:
                    tvpt = VolumePerTimeUnits.km3pers;
                    break;
                case StandardVolumePerTimeUnits.m3perd:
                    tvpt = VolumePerTimeUnits.m3perd;
                    break;
                case StandardVolumePerTimeUnits.km3perd:
                    tvpt = VolumePerTimeUnits.km3perd;
                    break;
                case StandardVolumePerTimeUnits.Mm3perhr:
                    tvpt = VolumePerTimeUnits.Mm3perhr;
                    break;
                case StandardVolumePerTimeUnits.Mm3perd:
                    tvpt = VolumePerTimeUnits.Mm3perd;
                    break;
                case StandardVolumePerTimeUnits.barrelperd:
                    tvpt = VolumePerTimeUnits.barrelperd;
                    break;
                case StandardVolumePerTimeUnits.barrelpers:
                    tvpt = VolumePerTimeUnits.barrelpers;
                    break;
                case StandardVolumePerTimeUnits.barrelperm:
                    tvpt = VolumePerTimeUnits.barrelperm;
                    break;
                case StandardVolumePerTimeUnits.barrelperhr:
                    tvpt = VolumePerTimeUnits.barrelperhr;
                    break;
                case StandardVolumePerTimeUnits.MMft3hr:
                    tvpt = VolumePerTimeUnits.MMft3hr;
                    break;
                case StandardVolumePerTimeUnits.MMft3day:
                    tvpt = VolumePerTimeUnits.MMft3day;
                    break;
            }

            // A new converter is built on each call, and nothing from it is kept once the call
            // returns.
            UTVolumePerTime vt = new UTVolumePerTime();

            // The result is whatever UTVolumePerTime gives for the mapped pair; for example a
            // request from lpers to lpermin becomes a VolumePerTimeUnits lpers to lpermin
            // conversion of the same number.
            return vt.Convert(value, fvpt, tvpt);
        }


    }
}
