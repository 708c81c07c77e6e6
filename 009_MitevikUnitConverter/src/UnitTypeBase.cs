using System;

namespace Mitevik.UnitConverter
{
	/// <summary>
	/// A value of one kind of unit, held in the kind's SI unit. The indexer sets it from, and
	/// reads it in, any unit of the kind.
	/// </summary>
	public abstract class UnitTypeBase
	{
		/// <summary>
		/// The value in the SI unit.
		/// </summary>
		public double InternalValue { get; set; }

		public Enum SiUnit => GetSiUnit();

		protected abstract Enum GetSiUnit();

		protected abstract double ConvertUnits(double value, Enum from, Enum to);

		/// <summary>
		/// Set stores a value given in units; get returns the value converted to units. units must
		/// be a member of this kind's enum.
		/// </summary>
		public double this[Enum units]
		{
			get
			{
				return ConvertUnits(InternalValue, SiUnit, units);
			}
			set
			{
				InternalValue = ConvertUnits(value, units, SiUnit);
			}
		}

		/// <summary>
		/// A new instance of the same kind, holding zero.
		/// </summary>
		public UnitTypeBase NewInstance()
		{
			return (UnitTypeBase)Activator.CreateInstance(GetType());
		}

		public static implicit operator double(UnitTypeBase unit)
		{
			return unit.InternalValue;
		}

		public static UnitTypeBase UTScalar => new UTScalar();
		public static UnitTypeBase UTFactor => new UTFactor();
		public static UnitTypeBase UTDensity => new UTDensity();
		public static UnitTypeBase UTMassPerTime => new UTMassPerTime();
		public static UnitTypeBase UTPressureU => new UTPressureU();
		public static UnitTypeBase UTLength => new UTLength();
		public static UnitTypeBase UTTemperature => new UTTemperature();
		public static UnitTypeBase UTStandardVolumePerTime => new UTStandardVolumePerTime();
		public static UnitTypeBase UTEnergyPerTime => new UTEnergyPerTime();
		public static UnitTypeBase UTStandardDensity => new UTStandardDensity();
		public static UnitTypeBase UTPerTemperature => new UTPerTemperature();
		public static UnitTypeBase UTEnergyPerStandardVolume => new UTEnergyPerStandardVolume();
		public static UnitTypeBase UTEnergyPerMass => new UTEnergyPerMass();
		public static UnitTypeBase UTViscosity => new UTViscosity();
		public static UnitTypeBase UTTemperatureDifference => new UTTemperatureDifference();
		public static UnitTypeBase UTAcceleration => new UTAcceleration();
	}
}
