/*
 * Converts energy per mass by splitting each unit into an energy unit and a per-mass unit.
 * UTEnergy and UTPerMass normalise the value to joules per kilogram, and the same converters then
 * take it to the target pair.
 */
using System;

namespace Mitevik.UnitConverter
{
	public class UTEnergyPerMass : UnitType<EnergyPerMassUnits>
	{
		public UTEnergyPerMass()
		{
			InternalUnit = EnergyPerMassUnits.JperKg;
			InternalValue = 0.0;
		}

		public override double Convert(double value, EnergyPerMassUnits from, EnergyPerMassUnits to)
		{
			if (double.IsNaN(value))
			{
				return value;
			}

			double si = 1.0;

			if (from == to)
			{
				return value;
			}

			EnergyUnits fromEnergyUnits = GetEnergyUnits(from);
			EnergyUnits toEnergyUnits = GetEnergyUnits(to);
			PerMassUnits fromPerMassUnit = GetPerMassUnits(from);
			PerMassUnits toPerMassUnit = GetPerMassUnits(to);
			// Energy goes to J before the per-mass part goes to Kg, and the return line reverses
			// both steps into the target's energy and per-mass units.
			si = new UTPerMass().Convert(new UTEnergy().Convert(value, fromEnergyUnits, EnergyUnits.J), fromPerMassUnit, PerMassUnits.Kg);
			return new UTPerMass().Convert(new UTEnergy().Convert(si, EnergyUnits.J, toEnergyUnits), PerMassUnits.Kg, toPerMassUnit);
		}

		/// <summary>
		/// The metric units share the per-kilogram half and differ only in energy, while BTUperlb
		/// and dTperlb are per pound. Unlisted units fall back to Kg here and to J below, so they
		/// act as JperKg.
		/// </summary>
		private PerMassUnits GetPerMassUnits(EnergyPerMassUnits epmu)
		{
			switch (epmu)
			{
				case EnergyPerMassUnits.JperKg:
				case EnergyPerMassUnits.KJperKg:
				case EnergyPerMassUnits.MJperKg:
					return PerMassUnits.Kg;

				case EnergyPerMassUnits.BTUperlb:
				case EnergyPerMassUnits.dTperlb:
					return PerMassUnits.lb;
			}
			return PerMassUnits.Kg;
		}

		private EnergyUnits GetEnergyUnits(EnergyPerMassUnits epmu)
		{
			switch (epmu)
			{
				case EnergyPerMassUnits.JperKg: return EnergyUnits.J;

				case EnergyPerMassUnits.KJperKg: return EnergyUnits.KJ;

				case EnergyPerMassUnits.MJperKg: return EnergyUnits.MJ;

				case EnergyPerMassUnits.BTUperlb: return EnergyUnits.Btu;

				case EnergyPerMassUnits.dTperlb: return EnergyUnits.dT;
			}

			return EnergyUnits.J;
		}
	}
}
