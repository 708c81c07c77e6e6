/*
 * Converts volume per pulse by converting only the volume part with a new UTVolume, since the
 * pulse count is the same on both sides; VolumeUnit maps each member to its VolumeUnits
 * counterpart.
 */
using System;

namespace Mitevik.UnitConverter
{
	/// <summary>
	/// Converts volume per pulse through m³/pulse with UTVolume's factors.
	/// </summary>
	public class UTVolumePerPulse : UnitType<VolumePerPulseUnits>
	{
		public UTVolumePerPulse()
		{
			InternalUnit = VolumePerPulseUnits.m3;
			InternalValue = 0.0;
		}

		public override double Convert(double value, VolumePerPulseUnits from, VolumePerPulseUnits to)
		{
			if (double.IsNaN(value) || from == to)
			{
				return value;
			}

			return new UTVolume().Convert(value, VolumeUnit(from), VolumeUnit(to));
		}

		static VolumeUnits VolumeUnit(VolumePerPulseUnits units)
		{
			switch (units)
			{
				case VolumePerPulseUnits.cm3:
					return VolumeUnits.cm3;
				case VolumePerPulseUnits.l:
					return VolumeUnits.l;
				case VolumePerPulseUnits.in3:
					return VolumeUnits.in3;
				case VolumePerPulseUnits.ft3:
					return VolumeUnits.ft3;
				// m3, the internal unit, and any member not listed above fall through to m³.
				default:
					return VolumeUnits.m3;
			}
		}
	}
}
