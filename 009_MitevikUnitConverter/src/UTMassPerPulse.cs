using System;

namespace Mitevik.UnitConverter
{
	/// <summary>
	/// Provides methods to convert between various units of mass per pulse.
	/// This class handles conversions between kilograms, grams, pounds, and tons
	/// per pulse by first converting the value to a base unit and then to the target unit.
	/// </summary>
	public class UTMassPerPulse : UnitType<MassPerPulseUnits>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UTMassPerPulse"/> class
		/// with the internal unit set to kilograms and the internal value set to 0.
		/// </summary>
		public UTMassPerPulse()
		{
			// Kilograms per pulse is the hub unit that both switches in Convert pass through.
			InternalUnit = MassPerPulseUnits.Kg;
			InternalValue = 0;
		}

		/// <summary>
		/// Converts a value from one mass per pulse unit to another.
		/// The conversion first converts the input value to kilograms per pulse (the base unit)
		/// and then converts from kilograms per pulse to the target unit.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <param name="from">The original mass per pulse unit.</param>
		/// <param name="to">The target mass per pulse unit.</param>
		/// <returns>The converted value in the target unit.</returns>
		public override double Convert(double value, MassPerPulseUnits from, MassPerPulseUnits to)
		{
			// NaN is returned as is, so a missing meter factor is not turned into a number.
			if (double.IsNaN(value)) return value;
			double targetValue = 1;
			double convertedValue = 1;
			// When the units match, the value returns untouched, so no rounding error is added by
			// a trip through kilograms.
			if (from == to) { convertedValue = value; return convertedValue; }

			switch (from)
			{
				case MassPerPulseUnits.Kg:
					targetValue = value;
					break;
				case MassPerPulseUnits.g:
					// The mass scaling is delegated to UTMass, because the per-pulse part is the
					// same on both sides and cancels.
					targetValue = (new UTMass()).Convert(value, MassUnits.g, MassUnits.Kg);
					break;
				case MassPerPulseUnits.lb:
					targetValue = (new UTMass()).Convert(value, MassUnits.lb, MassUnits.Kg);
					break;
				case MassPerPulseUnits.Ton:
					// Ton per pulse maps to MassUnits.Tonne, not MassUnits.Ton, so this unit is
					// the metric tonne.
					targetValue = (new UTMass()).Convert(value, MassUnits.Tonne, MassUnits.Kg);
					break;
			}
			switch (to)
			{
				case MassPerPulseUnits.Kg:
					convertedValue = targetValue;
					break;
				case MassPerPulseUnits.g:
					convertedValue = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.g);
					break;
				case MassPerPulseUnits.lb:
					convertedValue = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.lb);
					break;
				case MassPerPulseUnits.Ton:
					convertedValue = (new UTMass()).Convert(targetValue, MassUnits.Kg, MassUnits.Tonne);
					break;
			}

			return convertedValue;
		}
	}
}
