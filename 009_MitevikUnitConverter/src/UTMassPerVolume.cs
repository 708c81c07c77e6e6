/*
 * Converts between kg/m3 and pounds per barrel by routing through kg/m3. On the way in, UTMass
 * changes the mass part from lb to kg and then UTPerVolume changes the volume denominator from
 * barrel to cubic metre; the way out runs the same two steps in reverse. NaN and identical units
 * return the input unchanged.
 */
using System;
namespace Mitevik.UnitConverter
{
	public class UTMassPerVolume : UnitType<MassPerVolumeUnits>
	{
		public UTMassPerVolume()
		{
			InternalUnit = MassPerVolumeUnits.Kgperm3;
			InternalValue = 0;
		}

		public override double Convert(double value, MassPerVolumeUnits from, MassPerVolumeUnits to)
		{
			if (double.IsNaN(value)) return value;
			double targetValue = 1;
			double convertedValue = 1;
			if (from == to) { convertedValue = value; return convertedValue; }
			switch (from)
			{
				case MassPerVolumeUnits.Kgperm3:
					targetValue = value;
					break;
				case MassPerVolumeUnits.lbPerBarrel:
					var temp = (new UTMass()).Convert(value, MassUnits.lb, MassUnits.Kg);
					targetValue = (new UTPerVolume()).Convert(temp, PerVolumeUnits.Barrel, PerVolumeUnits.CubicMetre);
					break;
			}
			switch (to)
			{
				case MassPerVolumeUnits.Kgperm3:
					convertedValue = targetValue;
					break;
				case MassPerVolumeUnits.lbPerBarrel:
					var temp = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.lb);
					convertedValue = (new UTPerVolume()).Convert(temp, PerVolumeUnits.CubicMetre, PerVolumeUnits.Barrel);
					break;
			}
			return convertedValue;
		}
	}
}
