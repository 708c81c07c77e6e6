using System;

namespace Mitevik.UnitConverter
{
	/// <summary>
	/// The base of every converter: TUnits is the kind's unit enum and InternalUnit its SI unit.
	/// Converters derive from this directly, as ConversionHelper reads TUnits from their base type.
	/// </summary>
	public abstract class UnitType<TUnits> : UnitTypeBase where TUnits : struct, Enum
	{
		public TUnits InternalUnit { get; set; }

		public new TUnits SiUnit => InternalUnit;

		public abstract double Convert(double value, TUnits from, TUnits to);

		/// <summary>
		/// Converts value from the given unit to the SI unit.
		/// </summary>
		public double Convert(double value, TUnits from)
		{
			return Convert(value, from, InternalUnit);
		}

		protected override Enum GetSiUnit()
		{
			return InternalUnit;
		}

		protected override double ConvertUnits(double value, Enum from, Enum to)
		{
			return Convert(value, (TUnits)(object)from, (TUnits)(object)to);
		}
	}
}
