/*
 * Converts normal volume per pulse by mapping each NormalVolumePerPulseUnits value to the
 * same-named VolumePerPulseUnits member and delegating to UTVolumePerPulse. NaN and identical
 * units return first, and either side defaults to m3 when its unit has no case.
 */
using System;
using Mitevik.UnitConverter;
namespace Mitevik.UnitConverter
{
	public class UTNormalVolumePerPulse : UnitType<NormalVolumePerPulseUnits>
	{
		public UTNormalVolumePerPulse()
		{
			InternalUnit = NormalVolumePerPulseUnits.m3;
			InternalValue = 0;
		}

		public override double Convert(double value ,NormalVolumePerPulseUnits from ,NormalVolumePerPulseUnits to)
		{
			if(double.IsNaN(value))
				return value;
			if(from == to)
			{
				return value;
			}
			VolumePerPulseUnits cu_from = VolumePerPulseUnits.m3 ;
			VolumePerPulseUnits cu_to = VolumePerPulseUnits.m3 ;
			
			// Five units are mapped here: m3, cm3, l, in3 and ft3; the to switch lists the same
			// five.
			switch (from)
			{
				case NormalVolumePerPulseUnits.m3:
					cu_from = VolumePerPulseUnits.m3;
					break;
				case NormalVolumePerPulseUnits.cm3:
					cu_from = VolumePerPulseUnits.cm3;
					break;
				case NormalVolumePerPulseUnits.l:
					cu_from = VolumePerPulseUnits.l;
					break;
				case NormalVolumePerPulseUnits.in3:
					cu_from = VolumePerPulseUnits.in3;
					break;
				case NormalVolumePerPulseUnits.ft3:
					cu_from = VolumePerPulseUnits.ft3;
					break;
				
			}
			
			switch (to)
			{
				case NormalVolumePerPulseUnits.m3:
					cu_to = VolumePerPulseUnits.m3;
					break;
				case NormalVolumePerPulseUnits.cm3:
					cu_to = VolumePerPulseUnits.cm3;
					break;
				case NormalVolumePerPulseUnits.l:
					cu_to = VolumePerPulseUnits.l;
					break;
				case NormalVolumePerPulseUnits.in3:
					cu_to = VolumePerPulseUnits.in3;
					break;
				case NormalVolumePerPulseUnits.ft3:
					cu_to = VolumePerPulseUnits.ft3;
					break;
			}

			// The conversion factors come entirely from UTVolumePerPulse; this method only
			// translates the enum pair.
			return new UTVolumePerPulse().Convert(value,cu_from,cu_to);
		}
	}
}
