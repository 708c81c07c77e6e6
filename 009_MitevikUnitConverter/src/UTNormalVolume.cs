/*
 * Converts normal-volume quantities by mapping each NormalVolumeUnits value to the VolumeUnits
 * member of the same name and letting UTVolume do the arithmetic, so the factors are those of
 * UTVolume. NaN and identical units return before the mapping. Both switches must list the same
 * units for the mapping to stay symmetric.
 */
using System;
using Mitevik.UnitConverter;
namespace Mitevik.UnitConverter
{
	public class UTNormalVolume : UnitType<NormalVolumeUnits>
	{
		public UTNormalVolume()
		{
			InternalUnit = NormalVolumeUnits.m3;
			InternalValue = 0;
		}

		public override double Convert(double value ,NormalVolumeUnits from ,NormalVolumeUnits to)
		{
			if(double.IsNaN(value))
				return value;
			if(from == to)
			{
				return value;
			}
			// Both targets start as m3, so a unit with no case below is converted as cubic metres
			// rather than failing.
			VolumeUnits cu_from = VolumeUnits.m3 ;
			VolumeUnits cu_to = VolumeUnits.m3 ;
			
			// One case per unit, name for name; for example, NormalVolumeUnits.bbl becomes
			// VolumeUnits.bbl and nothing else changes.
			switch (from)
			{
				case NormalVolumeUnits.m3:
					cu_from = VolumeUnits.m3;
					break;
				case NormalVolumeUnits.cm3:
					cu_from = VolumeUnits.cm3;
					break;
				case NormalVolumeUnits.Mm3:
					cu_from = VolumeUnits.Mm3;
					break;
				case NormalVolumeUnits.l:
					cu_from = VolumeUnits.l;
					break;
				case NormalVolumeUnits.Km3:
					cu_from = VolumeUnits.Km3;
					break;
				case NormalVolumeUnits.in3:
					cu_from = VolumeUnits.in3;
					break;
				case NormalVolumeUnits.ft3:
					cu_from = VolumeUnits.ft3;
					break;
				case NormalVolumeUnits.Kft3:
					cu_from = VolumeUnits.Kft3;
					break;
				case NormalVolumeUnits.Mft3:
					cu_from = VolumeUnits.Mft3;
					break;
				case NormalVolumeUnits.MMft3:
					cu_from = VolumeUnits.MMft3;
					break;
				case NormalVolumeUnits.bbl:
					cu_from = VolumeUnits.bbl;
					break;
				case NormalVolumeUnits.gal:
					cu_from = VolumeUnits.gal;
					break;
				case NormalVolumeUnits.galUS:
					cu_from = VolumeUnits.galUS;
					break;
				
			}
			
			// Repeats the from mapping; adding a unit to the enum means adding a case here and
			// above, or that side silently stays m3.
			switch (to)
			{
				case NormalVolumeUnits.m3:
					cu_to = VolumeUnits.m3;
					break;
				case NormalVolumeUnits.cm3:
					cu_to = VolumeUnits.cm3;
					break;
				case NormalVolumeUnits.Mm3:
					cu_to = VolumeUnits.Mm3;
					break;
				case NormalVolumeUnits.l:
					cu_to = VolumeUnits.l;
					break;
				case NormalVolumeUnits.Km3:
					cu_to = VolumeUnits.Km3;
					break;
				case NormalVolumeUnits.in3:
					cu_to = VolumeUnits.in3;
					break;
				case NormalVolumeUnits.ft3:
					cu_to = VolumeUnits.ft3;
					break;
				case NormalVolumeUnits.Kft3:
					cu_to = VolumeUnits.Kft3;
					break;
				case NormalVolumeUnits.Mft3:
					cu_to = VolumeUnits.Mft3;
					break;
				case NormalVolumeUnits.MMft3:
					cu_to = VolumeUnits.MMft3;
					break;
				case NormalVolumeUnits.bbl:
					cu_to = VolumeUnits.bbl;
					break;
				case NormalVolumeUnits.gal:
					cu_to = VolumeUnits.gal;
					break;
				case NormalVolumeUnits.galUS:
					cu_to = VolumeUnits.galUS;
					break;
			}

			// UTVolume receives the original value unchanged, along with the two mapped units.
			return new UTVolume().Convert(value,cu_from,cu_to);
		}
	}
}
