/*
 * Converts molar volume by converting only its volume part with a new UTVolume, since the per-mole
 * part is the same on both sides and cancels; VolumeUnit maps each member to its VolumeUnits
 * counterpart.
 */
using System;

namespace Mitevik.UnitConverter
{
	/// <summary>
	/// Converts molar volume through m³/mol with UTVolume's factors.
	/// </summary>
	public class UTVolumePerMole : UnitType<VolumePerMoleUnits>
	{
		public UTVolumePerMole()
		{
			InternalUnit = VolumePerMoleUnits.m3PerMole;
			InternalValue = 0.0;
		}

		public override double Convert(double value, VolumePerMoleUnits from, VolumePerMoleUnits to)
		{
			// NaN and same-unit input come back unchanged without building a UTVolume.
			if (double.IsNaN(value) || from == to)
			{
				return value;
			}

			return new UTVolume().Convert(value, VolumeUnit(from), VolumeUnit(to));
		}

		static VolumeUnits VolumeUnit(VolumePerMoleUnits units)
		{
			switch (units)
			{
				case VolumePerMoleUnits.cm3PerMole:
					return VolumeUnits.cm3;
				case VolumePerMoleUnits.lPerMole:
					return VolumeUnits.l;
				case VolumePerMoleUnits.in3PerMole:
					return VolumeUnits.in3;
				case VolumePerMoleUnits.ft3PerMole:
					return VolumeUnits.ft3;
				default:
					return VolumeUnits.m3;
			}
		}
	}
}
