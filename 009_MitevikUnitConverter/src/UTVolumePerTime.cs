/*
 * Converts volume flows in two steps through m³/s. First, the value's volume part goes to m³ with
 * a new UTVolume and is divided by the from-unit's seconds. Then it is multiplied by the to-unit's
 * seconds and converted from m³ to the to-unit's volume. VolumeUnit and Seconds split each member
 * into those two parts, and they fall back to m³ and one second for members they do not list.
 */
using System;

namespace Mitevik.UnitConverter
{
	/// <summary>
	/// Converts volume flows through m³/s: the volume part with UTVolume's factors, the time part
	/// in seconds.
	/// </summary>
	public class UTVolumePerTime : UnitType<VolumePerTimeUnits>
	{
		public UTVolumePerTime()
		{
			InternalUnit = VolumePerTimeUnits.m3pers;
			InternalValue = 0.0;
		}

		public override double Convert(double value, VolumePerTimeUnits from, VolumePerTimeUnits to)
		{
			if (double.IsNaN(value) || from == to)
			{
				return value;
			}

			var volume = new UTVolume();
			// For example, 7200 m3perhr to m3pers: VolumeUnit gives m³ and Seconds gives 3600, so
			// 7200 / 3600 = 2 m³/s; m3pers then takes one second and m³, which leaves 2.
			double siValue = volume.Convert(value, VolumeUnit(from), VolumeUnits.m3) / Seconds(from);
			return volume.Convert(siValue * Seconds(to), VolumeUnits.m3, VolumeUnit(to));
		}

		static VolumeUnits VolumeUnit(VolumePerTimeUnits units)
		{
			switch (units)
			{
				case VolumePerTimeUnits.km3perhr:
				case VolumePerTimeUnits.km3pers:
				case VolumePerTimeUnits.km3perd:
					return VolumeUnits.Km3;
				case VolumePerTimeUnits.Mm3perhr:
				case VolumePerTimeUnits.Mm3perd:
					return VolumeUnits.Mm3;
				case VolumePerTimeUnits.ft3perhr:
				case VolumePerTimeUnits.ft3perd:
				case VolumePerTimeUnits.ft3pers:
				case VolumePerTimeUnits.cfperhr:
				case VolumePerTimeUnits.cfperd:
					return VolumeUnits.ft3;
				case VolumePerTimeUnits.kft3perd:
				case VolumePerTimeUnits.kft3perhr:
					return VolumeUnits.Kft3;
				case VolumePerTimeUnits.Mft3perd:
				case VolumePerTimeUnits.Mft3perhr:
					return VolumeUnits.Mft3;
				case VolumePerTimeUnits.MMft3hr:
				case VolumePerTimeUnits.MMft3day:
					return VolumeUnits.MMft3;
				// Barrels per second, minute, hour and day all map to bbl here; only Seconds tells
				// them apart.
				case VolumePerTimeUnits.barrelperd:
				case VolumePerTimeUnits.barrelpers:
				case VolumePerTimeUnits.barrelperm:
				case VolumePerTimeUnits.barrelperhr:
					return VolumeUnits.bbl;
				// UTVolume's fixed volume per pound.
				case VolumePerTimeUnits.lbsPerS:
					return VolumeUnits.lb;
				case VolumePerTimeUnits.lpermin:
				case VolumePerTimeUnits.lpers:
					return VolumeUnits.l;
				case VolumePerTimeUnits.ft3permin:
					return VolumeUnits.ft3;
				case VolumePerTimeUnits.kft3permin:
					return VolumeUnits.Kft3;
				// m³-based members such as m3pers, m3perhr and m3perd are not listed above and
				// fall through to m³.
				default:
					return VolumeUnits.m3;
			}
		}

		/// <summary>
		/// Gives the length in seconds of each member's time period: per-minute, per-hour and
		/// per-day members give 60, 3600 and 86400, and every other member, the per-second ones
		/// included, gives 1.
		/// </summary>
		static double Seconds(VolumePerTimeUnits units)
		{
			switch (units)
			{
				case VolumePerTimeUnits.barrelperm:
				case VolumePerTimeUnits.lpermin:
				case VolumePerTimeUnits.ft3permin:
				case VolumePerTimeUnits.kft3permin:
					return 60;
				case VolumePerTimeUnits.m3perhr:
				case VolumePerTimeUnits.ft3perhr:
				case VolumePerTimeUnits.km3perhr:
				case VolumePerTimeUnits.kft3perhr:
				case VolumePerTimeUnits.Mft3perhr:
				case VolumePerTimeUnits.Mm3perhr:
				case VolumePerTimeUnits.barrelperhr:
				case VolumePerTimeUnits.cfperhr:
				case VolumePerTimeUnits.MMft3hr:
					return 3600;
				case VolumePerTimeUnits.m3perd:
				case VolumePerTimeUnits.km3perd:
				case VolumePerTimeUnits.ft3perd:
				case VolumePerTimeUnits.kft3perd:
				case VolumePerTimeUnits.Mft3perd:
				case VolumePerTimeUnits.Mm3perd:
				case VolumePerTimeUnits.barrelperd:
				case VolumePerTimeUnits.cfperd:
				case VolumePerTimeUnits.MMft3day:
					return 86400;
				default:
					return 1;
			}
		}
	}
}
