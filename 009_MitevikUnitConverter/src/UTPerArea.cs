/*
 * Converts quantities expressed per unit area, using per square metre as the hub. The first switch
 * multiplies by a factor to reach per square metre, and the second divides by the same unit's
 * factor, so each unit uses one constant in both directions. Unlike the other converters here, a
 * unit that is not listed throws NotSupportedException naming that unit.
 */
using System;

namespace Mitevik.UnitConverter
{

	public class UTPerArea : UnitType<PerAreaUnits>
	{
		public UTPerArea() 
		{
			InternalUnit = PerAreaUnits.sqMetre;
			InternalValue = 0;
		}

		public override double Convert(double value, PerAreaUnits from, PerAreaUnits to)
		{
			if (double.IsNaN(value)) return value;
			if (from == to) { return value; }
			double targetValue = value;
			switch (from)
			{
				case PerAreaUnits.sqMetre:
					targetValue = value;
					break;
				case PerAreaUnits.sqcm:
					// A count per square centimetre is 10000 per square metre, so 3 per sqcm
					// becomes 30000; converting to sqmm then divides by 1000000 to give 0.03.
					targetValue *= 10000;
					break;
				case PerAreaUnits.sqmm:
					targetValue *= 1000000;
					break;
				case PerAreaUnits.sqFeet:
					targetValue *= 10.76391041670971;
					break;
				case PerAreaUnits.sqInch:
					targetValue *= 1550.0031000062;
					break;
				case PerAreaUnits.sqKm:
					targetValue *= 0.000001;
					break;
				case PerAreaUnits.sqMile:
					targetValue *= 0.0000003861021585335463;
					break;
				case PerAreaUnits.sqYard:
					targetValue *= 1.1959900463010802;
					break;
				default:
					throw new NotSupportedException(string.Format("{0}", from));
			}
			switch (to)
			{
				case PerAreaUnits.sqMetre:
					return targetValue;
				case PerAreaUnits.sqcm:
					return targetValue / 10000;
				case PerAreaUnits.sqmm:
					return targetValue / 1000000;
				case PerAreaUnits.sqFeet:
					return targetValue / 10.76391041670971;
				case PerAreaUnits.sqInch:
					return targetValue / 1550.0031000062;
				case PerAreaUnits.sqKm:
					return targetValue / 0.000001;
				case PerAreaUnits.sqMile:
					return targetValue / 0.0000003861021585335463;
				case PerAreaUnits.sqYard:
					return targetValue / 1.1959900463010802;
				default:
					throw new NotSupportedException(string.Format("{0}", to));
			}



		}
	}

}
