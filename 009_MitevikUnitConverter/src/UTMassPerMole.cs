/*
 * Converts molar-mass values by routing through kg per mole: the first switch brings the input to
 * kg/mol and the second takes that value to the target unit. The kilo- and mega-mole variants hand
 * their scaling to UTPerMole, while g/mol is scaled inline. NaN and identical units return the
 * input untouched.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.UnitConverter
{
	public class UTMassPerMole : UnitType<MassPerMoleUnits>
	{
		public UTMassPerMole() 
		{
			InternalUnit = MassPerMoleUnits.KgPerMole;
			InternalValue = 0;
		}

		public override double Convert(double value, MassPerMoleUnits from, MassPerMoleUnits to)
		{
			if (double.IsNaN(value)) return value;
			double targetValue = 1;
			double convertedValue = 1;
			if (from == to) { convertedValue = value; return convertedValue; }

			switch (from)
			{
				case MassPerMoleUnits.KgPerMole:
					targetValue = value;
					break;
				case MassPerMoleUnits.KgPerKMole:
					targetValue = (new UTPerMole()).Convert(value, PerMoleUnits.Kmole, PerMoleUnits.mole);
					break;
				case MassPerMoleUnits.KgPerMMole:
					targetValue = (new UTPerMole()).Convert(value, PerMoleUnits.Mmole, PerMoleUnits.mole);
					break;
				case MassPerMoleUnits.gPerMole:
					// Grams become kilograms in the numerator, so 18 g/mol becomes 0.018 kg/mol;
					// the gPerMole case of the second switch multiplies by 1000 to reverse it.
					targetValue = value/1000;
					break;
			}
			switch (to)
			{
				case MassPerMoleUnits.KgPerMole:
					convertedValue = targetValue;
					break;
				case MassPerMoleUnits.KgPerKMole:
					convertedValue = (new UTPerMole()).Convert(targetValue, PerMoleUnits.mole, PerMoleUnits.Kmole);
					break;
				case MassPerMoleUnits.KgPerMMole:
					convertedValue = (new UTPerMole()).Convert(targetValue, PerMoleUnits.mole, PerMoleUnits.Mmole);
					break;
				case MassPerMoleUnits.gPerMole:
					convertedValue = targetValue * 1000;
					break;
			}
			return convertedValue;
		}
	}
}
