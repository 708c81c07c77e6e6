/*
 * Converts normal volumetric flow rates by translating each NormalVolumePerTimeUnits value into
 * the VolumePerTimeUnits member of the same name, then passing the value and both translated units
 * to UTVolumePerTime. No arithmetic happens here, so every factor, including the time base and the
 * size prefixes, comes from UTVolumePerTime. NaN and identical units return before translation.
 */
using System;
using Mitevik.UnitConverter;
namespace Mitevik.UnitConverter
{
	public class UTNormalVolumePerTime : UnitType<NormalVolumePerTimeUnits>
	{
		public UTNormalVolumePerTime()
		{
			InternalUnit = NormalVolumePerTimeUnits.m3pers;
			InternalValue = 0;
		}

		public override double Convert(double value ,NormalVolumePerTimeUnits from ,NormalVolumePerTimeUnits to)
		{
			if(double.IsNaN(value))
				return value;
			// Compares the normal-unit enums directly, so an identical pair never reaches
			// UTVolumePerTime; for example, m3perhr to m3perhr returns the input as is.
			if(from == to)
			{
				return value;
			}
			// Both default to m3pers, which becomes the effective unit for any enum value not
			// named in its switch, so such a value is read or written as cubic metres per second
			// rather than raising an error.
			VolumePerTimeUnits cu_from = VolumePerTimeUnits.m3pers ;
			VolumePerTimeUnits cu_to = VolumePerTimeUnits.m3pers ;
			
			// Pure name-for-name translation covering the cubic metre, cubic foot, prefixed and
			// barrel rates; cfperhr and ft3perhr are mapped separately, each to its own namesake,
			// so whether the two agree is decided by UTVolumePerTime.
			switch (from)
			{
				case NormalVolumePerTimeUnits.m3pers:
					cu_from = VolumePerTimeUnits.m3pers;
					break;
				case NormalVolumePerTimeUnits.m3perhr:
					cu_from = VolumePerTimeUnits.m3perhr;
					break;
				case NormalVolumePerTimeUnits.ft3perhr:
					cu_from = VolumePerTimeUnits.ft3perhr;
					break;
				case NormalVolumePerTimeUnits.cfperhr:
					cu_from = VolumePerTimeUnits.cfperhr;
					break;
				case NormalVolumePerTimeUnits.ft3perd:
					cu_from = VolumePerTimeUnits.ft3perd;
					break;
				case NormalVolumePerTimeUnits.cfperd:
					cu_from = VolumePerTimeUnits.cfperd;
					break;
				case NormalVolumePerTimeUnits.kft3perd:
					cu_from = VolumePerTimeUnits.kft3perd;
					break;
				case NormalVolumePerTimeUnits.Mft3perd:
					cu_from = VolumePerTimeUnits.Mft3perd;
					break;
				case NormalVolumePerTimeUnits.kft3perhr:
					cu_from = VolumePerTimeUnits.kft3perhr;
					break;
				case NormalVolumePerTimeUnits.Mft3perhr:
					cu_from = VolumePerTimeUnits.Mft3perhr;
					break;
				case NormalVolumePerTimeUnits.km3perhr:
					cu_from = VolumePerTimeUnits.km3perhr;
					break;
				case NormalVolumePerTimeUnits.km3pers:
					cu_from = VolumePerTimeUnits.km3pers;
					break;
				case NormalVolumePerTimeUnits.m3perd:
					cu_from = VolumePerTimeUnits.m3perd;
					break;
				case NormalVolumePerTimeUnits.km3perd:
					cu_from = VolumePerTimeUnits.km3perd;
					break;
				case NormalVolumePerTimeUnits.Mm3perhr:
					cu_from = VolumePerTimeUnits.Mm3perhr;
					break;
				case NormalVolumePerTimeUnits.Mm3perd:
					cu_from = VolumePerTimeUnits.Mm3perd;
					break;
				case NormalVolumePerTimeUnits.barrelperd:
					cu_from = VolumePerTimeUnits.barrelperd;
					break;
				case NormalVolumePerTimeUnits.barrelpers:
					cu_from = VolumePerTimeUnits.barrelpers;
					break;
				case NormalVolumePerTimeUnits.barrelperm:
					cu_from = VolumePerTimeUnits.barrelperm;
					break;
				case NormalVolumePerTimeUnits.barrelperhr:
					cu_from = VolumePerTimeUnits.barrelperhr;
					break;
                // The MMft3 entries follow the same rule and need their twins in the to switch
                // below.
                case NormalVolumePerTimeUnits.MMft3hr:
                    cu_from = VolumePerTimeUnits.MMft3hr;
                    break;
                case NormalVolumePerTimeUnits.MMft3day:
                    cu_from = VolumePerTimeUnits.MMft3day;
                    break;
            }
			
			// Must mirror the from switch case for case; a unit present in only one switch
			// converts correctly in one direction and as m3pers in the other.
			switch (to)
			{
				case NormalVolumePerTimeUnits.m3pers:
					cu_to = VolumePerTimeUnits.m3pers;
					break;
				case NormalVolumePerTimeUnits.m3perhr:
					cu_to = VolumePerTimeUnits.m3perhr;
					break;
				case NormalVolumePerTimeUnits.ft3perhr:
					cu_to = VolumePerTimeUnits.ft3perhr;
					break;
				case NormalVolumePerTimeUnits.cfperhr:
					cu_to = VolumePerTimeUnits.cfperhr;
					break;
				case NormalVolumePerTimeUnits.ft3perd:
					cu_to = VolumePerTimeUnits.ft3perd;
					break;
				case NormalVolumePerTimeUnits.cfperd:
					cu_to = VolumePerTimeUnits.cfperd;
					break;
				case NormalVolumePerTimeUnits.kft3perd:
					cu_to = VolumePerTimeUnits.kft3perd;
					break;
				case NormalVolumePerTimeUnits.Mft3perd:
					cu_to = VolumePerTimeUnits.Mft3perd;
					break;
				case NormalVolumePerTimeUnits.kft3perhr:
					cu_to = VolumePerTimeUnits.kft3perhr;
					break;
				case NormalVolumePerTimeUnits.Mft3perhr:
					cu_to = VolumePerTimeUnits.Mft3perhr;
					break;
				case NormalVolumePerTimeUnits.km3perhr:
					cu_to = VolumePerTimeUnits.km3perhr;
					break;
				case NormalVolumePerTimeUnits.km3pers:
					cu_to = VolumePerTimeUnits.km3pers;
					break;
				case NormalVolumePerTimeUnits.m3perd:
					cu_to = VolumePerTimeUnits.m3perd;
					break;
				case NormalVolumePerTimeUnits.km3perd:
					cu_to = VolumePerTimeUnits.km3perd;
					break;
				case NormalVolumePerTimeUnits.Mm3perhr:
					cu_to = VolumePerTimeUnits.Mm3perhr;
					break;
				case NormalVolumePerTimeUnits.Mm3perd:
					cu_to = VolumePerTimeUnits.Mm3perd;
					break;
				case NormalVolumePerTimeUnits.barrelperd:
					cu_to = VolumePerTimeUnits.barrelperd;
					break;
				case NormalVolumePerTimeUnits.barrelpers:
					cu_to = VolumePerTimeUnits.barrelpers;
					break;
				case NormalVolumePerTimeUnits.barrelperm:
					cu_to = VolumePerTimeUnits.barrelperm;
					break;
				case NormalVolumePerTimeUnits.barrelperhr:
					cu_to = VolumePerTimeUnits.barrelperhr;
					break;
                case NormalVolumePerTimeUnits.MMft3hr:
                    cu_to = VolumePerTimeUnits.MMft3hr;
                    break;
                case NormalVolumePerTimeUnits.MMft3day:
                    cu_to = VolumePerTimeUnits.MMft3day;
                    break;
            }

			// For example, from m3perhr to m3perd this calls UTVolumePerTime with
			// VolumePerTimeUnits.m3perhr and VolumePerTimeUnits.m3perd and returns its result
			// untouched.
			return new UTVolumePerTime().Convert(value,cu_from,cu_to);
		}
	}
}
