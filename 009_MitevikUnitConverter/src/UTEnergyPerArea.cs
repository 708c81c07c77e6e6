/*
 * Converts energy per area by splitting each unit into an energy unit and a per-area unit. Both
 * parts are taken to their converters' SI units, then back out to the target's parts. Unlike the
 * fallback lookups elsewhere, any unit outside the five listed here throws NotSupportedException.
 */
using System;

namespace Mitevik.UnitConverter
{
	public class UTEnergyPerArea : UnitType<EnergyPerAreaUnits>
	{
		public UTEnergyPerArea()
		{
			InternalUnit = EnergyPerAreaUnits.Jperm2;
		}

		public override double Convert(double value, EnergyPerAreaUnits from, EnergyPerAreaUnits to)
		{
			if (double.IsNaN(value))
			{
				return value;
			}

			if (from == to)
			{
				return value;
			}

			PerAreaUnits fromPerAreaUnit = PerAreaUnit(from);
			PerAreaUnits toPerAreaUnit = PerAreaUnit(to);

			var perAreaConverter = new UTPerArea();
			var energyConverter = new UTEnergy();
			// The inbound leg uses the two-argument Convert overloads. The outbound leg starts
			// explicitly from each converter's SiUnit, so the two legs must meet at that unit.
			var siValue = perAreaConverter.Convert(energyConverter.Convert(value, EnergyUnit(from)), fromPerAreaUnit);
			var outputValue = perAreaConverter.Convert(
				energyConverter.Convert(siValue, energyConverter.SiUnit, EnergyUnit(to)),
				perAreaConverter.SiUnit, toPerAreaUnit);
			return outputValue;
		}

		static EnergyUnits EnergyUnit(EnergyPerAreaUnits epeu)
		{
			switch (epeu)
			{
				case EnergyPerAreaUnits.Jperm2:
					return EnergyUnits.J;
				case EnergyPerAreaUnits.KJperm2:
					return EnergyUnits.KJ;
				case EnergyPerAreaUnits.MJperm2:
					return EnergyUnits.MJ;
				case EnergyPerAreaUnits.Btuperft2:
					return EnergyUnits.Btu;
				case EnergyPerAreaUnits.KWHrperm2:
					return EnergyUnits.KWHr;
				default:
					throw new NotSupportedException($"{epeu}");
			}
		}

		/// <summary>
		/// Btuperft2 is the only unit per square foot; every other listed unit is per square metre.
		/// </summary>
		static PerAreaUnits PerAreaUnit(EnergyPerAreaUnits epeu)
		{
			switch (epeu)
			{
				case EnergyPerAreaUnits.Btuperft2:
					return PerAreaUnits.sqFeet;
				case EnergyPerAreaUnits.Jperm2:
				case EnergyPerAreaUnits.KJperm2:
				case EnergyPerAreaUnits.MJperm2:
				case EnergyPerAreaUnits.KWHrperm2:
					return PerAreaUnits.sqMetre;
				default:
					throw new NotSupportedException($"{epeu}");
			}
		}
	}
}
