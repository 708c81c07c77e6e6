/*
 * Converts amounts of substance between mole, kilomole and megamole by scaling to moles in the
 * first switch and from moles in the second. NaN and identical units return the input unchanged.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.UnitConverter
{
	public class UTMole : UnitType<MoleUnits>
	{
		public UTMole()
		{
			InternalUnit = MoleUnits.Mole;
			InternalValue = 0;
		}

		public override double Convert(double value, MoleUnits from, MoleUnits to)
		{
			if (double.IsNaN(value)) return value;
			double targetValue = 1;
			double convertedValue = 1;
			if (from == to) { convertedValue = value; return convertedValue; }

			switch (from)
			{
				case MoleUnits.Mole:
					targetValue = value;
					break;
				case MoleUnits.KMole:
					// For example, 2 KMole becomes 2000 mol here, and converting that to MMole
					// then gives 0.002.
					targetValue = value * 1000;
					break;
				case MoleUnits.MMole:
					targetValue = value * 1000000;
					break;
			}
			switch (to)
			{
				case MoleUnits.Mole:
					convertedValue = targetValue;
					break;
				case MoleUnits.KMole:
					convertedValue = targetValue / 1000;
					break;
				case MoleUnits.MMole:
					convertedValue = targetValue / 1000000;
					break;
			}
			return convertedValue;
		}
	}
}
