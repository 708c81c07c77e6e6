/*
 * Converts specific-heat figures through joules per kilogram per kelvin, multiplying in by a
 * per-unit factor and dividing out by the same factor.
 */
using System;

namespace Mitevik.UnitConverter
{
	public class UTEnergyPerMassTemperature : UnitType<EnergyPerMassTemperatureUnits>
	{
		public UTEnergyPerMassTemperature()
		{
			InternalUnit = EnergyPerMassTemperatureUnits.JperKgK;
			InternalValue = 0.0;
		}

		public override double Convert(
			double value,
			EnergyPerMassTemperatureUnits from,
			EnergyPerMassTemperatureUnits to)
		{
			// NaN and same-unit calls return the input unchanged.
			if (double.IsNaN(value))
			{
				return value;
			}

			double siValue = 1.0;
			double result = 1.0;
			if (from == to)
			{
				result = value;
				return result;
			}

			switch (from)
			{
				case EnergyPerMassTemperatureUnits.JperKgK:
					siValue = value;
					break;

				case EnergyPerMassTemperatureUnits.KJperKgK:
					siValue = value * 1000;
					break;

				// BTUperlbmf and KcperKgK share the factor 4186.8, so converting between them
				// returns the same number. KgfmperKgK uses 9.80665 J per kilogram-force metre.
				case EnergyPerMassTemperatureUnits.BTUperlbmf:
					siValue = value * 4186.8;
					break;

				case EnergyPerMassTemperatureUnits.KcperKgK:
					siValue = value * 4186.8;
					break;

				case EnergyPerMassTemperatureUnits.KgfmperKgK:
					siValue = value * 9.80665;
					break;
			}

			switch (to)
			{
				case EnergyPerMassTemperatureUnits.JperKgK:
					result = siValue;
					break;

				case EnergyPerMassTemperatureUnits.KJperKgK:
					result = siValue / 1000;
					break;

				case EnergyPerMassTemperatureUnits.BTUperlbmf:
					result = siValue / 4186.8;
					break;

				case EnergyPerMassTemperatureUnits.KcperKgK:
					result = siValue / 4186.8;
					break;

				case EnergyPerMassTemperatureUnits.KgfmperKgK:
					result = siValue / 9.80665;
					break;
			}

			return result;
		}
	}
}
