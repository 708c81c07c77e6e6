/*
 * Links UnitItem records to the UT* converter classes through reflection. A unit-type item's
 * EnumName becomes a class name in this assembly, and an instance of that class is created. The
 * generic argument of the instance's base class gives the units enum: Units lists that enum's
 * members, and DoConvert parses the chosen members back into it before invoking the instance's own
 * Convert. UnitTypes and GetDisplayName build a sorted, readable list from ConversionType, while
 * GetConversionType maps a units enum's type name back to a ConversionType. No state is kept
 * between calls, and converters are created anew every time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Mitevik.UnitConverter
{
	public static class ConversionHelper
	{
		/// <summary>
		/// Simple name of the executing assembly. Converter uses it both as the assembly to load
		/// from and as the namespace prefix of the class name, so converter classes must sit in a
		/// namespace equal to that name.
		/// </summary>
		private static string AssemblyName => Assembly.GetExecutingAssembly().GetName().Name;

		/// <summary>
		/// Each member of the converter's units enum becomes a UnitItem whose EnumValue holds the
		/// member's numeric value, which DoConvert later parses back into the enum.
		/// </summary>
		public static List<UnitItem> Units(UnitItem unitTypeItem)
		{
			IList list = EnumHelper.ToExtendedList<int>(GetUnitsForUnitType(unitTypeItem));
			var unitItems = new List<UnitItem>();
			// The list is non-generic, so foreach casts each element to KeyValueTriplet<int,
			// string, string>; an element of any other shape throws InvalidCastException.
			foreach (KeyValueTriplet<int, string, string> vt in list)
			{
				UnitItem unitItem = new UnitItem()
				{
					EnumValue = vt.Key,
					EnumName = vt.NumericKey,
					UnitLabel = vt.Value
				};

				unitItems.Add(unitItem);
			}

			return unitItems;
		}

		/// <summary>
		/// Both units are rebuilt as members of the converter's enum from their numeric EnumValue,
		/// which works because Enum.Parse accepts a numeric string. The three arguments then match
		/// the converter's Convert(double, enum, enum) signature.
		/// </summary>
		public static double DoConvert(UnitItem unitTypeItem, double inputVal, UnitItem fromUnit, UnitItem toUnit)
		{
			Type unitsForUnitType = GetUnitsForUnitType(unitTypeItem);
			object[] objArray = new object[3]
			{
				inputVal,
				Enum.Parse(unitsForUnitType, fromUnit.EnumValue.ToString()),
				Enum.Parse(unitsForUnitType, toUnit.EnumValue.ToString())
			};

			// Converter runs twice on this line and once inside GetUnitsForUnitType, so each call
			// creates three instances of the same class. DeclaredOnly limits the lookup to members
			// declared on that class, where the Convert override lives, and the boxed result is
			// turned into a double with the invariant culture.
			return Convert.ToDouble(Converter(unitTypeItem).GetType().InvokeMember("Convert", BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, Converter(unitTypeItem), objArray), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// If EnumName is UTArea, the class name is "&lt;assembly&gt;.UTArea", and Unwrap turns the
		/// returned ObjectHandle into the instance itself. A name with no matching class makes
		/// CreateInstance throw.
		/// </summary>
		private static object Converter(UnitItem unitTypeItem)
		{
			var fullName = $"{AssemblyName}.{unitTypeItem.EnumName}";
			return Activator.CreateInstance(AssemblyName, fullName).Unwrap();
		}

		private static Type GetUnitsForUnitType(UnitItem unitTypeItem)
		{
			// Reads T from the direct base class UnitType<T>; for example, UTArea yields
			// AreaUnits. If the direct base is not generic, GetGenericArguments returns an empty
			// array and [0] throws.
			return Converter(unitTypeItem).GetType().BaseType.GetGenericArguments()[0];
		}

		/// <summary>
		/// The regex inserts a space before every capital letter except one in the first position,
		/// which splits acronyms letter by letter, so the steps below repair the known cases.
		/// </summary>
		public static string GetDisplayName(string unitType)
		{
			string str = Regex.Replace(unitType, "(?!^)([A-Z])", " $1");

			// Example: "PPMPerPressure" becomes "P P M Per Pressure", and replacing its first six
			// characters "P P M " gives "PPM Per Pressure".
			if (str.StartsWith("P P M"))
			{
				str = "PPM " + str.Substring(6);
			}

			// Abbreviations are spelled out after splitting, so "StdVolume" becomes "Std Volume"
			// and then "Standard Volume"; "NormDensity" likewise ends as "Normal Density".
			if (str.Contains("Std"))
			{
				str = str.Replace("Std", "Standard");
			}

			if (str.Contains("Norm"))
			{
				str = str.Replace("Norm", "Normal");
			}

			return str;
		}

		/// <summary>
		/// Matches on the enum's type name, not its value. A null argument and any unlisted type,
		/// such as EnergyPerAreaUnits or DistancePerTemperatureUnits, both give Scalar. Several
		/// targets are abbreviated, for example StandardVolumeUnits maps to StdVolume.
		/// </summary>
		public static ConversionType GetConversionType(Enum units)
		{
			if (units == null)
			{
				return ConversionType.Scalar;
			}

			string clsName = units.GetType().Name;

			switch (clsName)
			{
				case "ScalarUnits":
					return ConversionType.Scalar;

				case "PressureUnits":
					return ConversionType.Pressure;

				case "PerPressureUnits":
					return ConversionType.PerPressure;

				case "PressurePerPressureUnits":
					return ConversionType.PressurePerPressure;

				case "TemperatureUnits":
					return ConversionType.Temperature;

				case "PerTemperatureUnits":
					return ConversionType.PerTemperature;

				case "PPMPerPressureUnits":
					return ConversionType.PPMPerPressure;

				case "PPMPerTemperatureUnits":
					return ConversionType.PPMPerTemperature;

				case "MassUnits":
					return ConversionType.Mass;

				case "PerMassUnits":
					return ConversionType.PerMass;

				case "MassPerTimeUnits":
					return ConversionType.MassPerTime;

				case "MassPerMoleUnits":
					return ConversionType.MassPerMole;

				case "VolumeUnits":
					return ConversionType.Volume;

				case "StandardVolumeUnits":
					return ConversionType.StdVolume;

				case "NormalVolumeUnits":
					return ConversionType.NormVolume;

				case "PerVolumeUnits":
					return ConversionType.PerVolume;

				case "VolumePerTimeUnits":
					return ConversionType.VolumePerTime;

				case "StandardVolumePerTimeUnits":
					return ConversionType.StdVolumePerTime;

				case "NormalVolumePerTimeUnits":
					return ConversionType.NormVolumePerTime;

				case "EnergyUnits":
					return ConversionType.Energy;

				case "EnergyPerVolumeUnits":
					return ConversionType.EnergyPerVolume;

				case "EnergyPerStandardVolumeUnits":
					return ConversionType.EnergyPerStdVolume;

				case "EnergyPerMassUnits":
					return ConversionType.EnergyPerMass;

				case "EnergyPerMoleUnits":
					return ConversionType.EnergyPerMole;

				case "EnergyPerTimeUnits":
					return ConversionType.EnergyPerTime;

				case "DensityUnits":
					return ConversionType.Density;

				case "DensityPerTemperatureUnits":
					return ConversionType.DensityPerTemperature;

				case "StandardDensityUnits":
					return ConversionType.StdDensity;

				case "NormalDensityUnits":
					return ConversionType.NormDensity;

				case "PowerPerMassUnits":
					return ConversionType.PowerPerMass;

				case "PowerUnits":
					return ConversionType.Power;

				case "TimeUnits":
					return ConversionType.Time;

				case "PerTimeUnits":
					return ConversionType.PerTime;

				case "TimePerTemperatureUnits":
					return ConversionType.TimePerTemperature;

				case "TimePerPressureUnits":
					return ConversionType.TimePerPressure;

				case "LengthUnits":
					return ConversionType.Length;

				case "LengthPerTemperatureUnits":
					return ConversionType.LengthPerTemperature;

				case "ViscosityUnits":
					return ConversionType.Viscosity;

				case "KinematicViscosityUnits":
					return ConversionType.KinematicViscosity;

				case "AreaUnits":
					return ConversionType.Area;

				case "AccelerationUnits":
					return ConversionType.Acceleration;

				case "ForceUnits":
					return ConversionType.Force;

				case "AngleUnits":
					return ConversionType.Angle;

				case "ResistanceUnits":
					return ConversionType.Resistance;

				case "VelocityUnits":
					return ConversionType.Velocity;

				case "VoltageUnits":
					return ConversionType.Voltage;

				case "CurrentUnits":
					return ConversionType.Current;

				case "PulsesPerVolumeUnits":
					return ConversionType.PulsesPerVolume;

				case "MoleUnits":
					return ConversionType.Mole;

				case "PerMoleUnits":
					return ConversionType.PerMole;

				case "VolumePerPulseUnits":
					return ConversionType.VolumePerPulse;

				case "StandardVolumePerPulseUnits":
					return ConversionType.StdVolumePerPulse;

				case "NormalVolumePerPulseUnits":
					return ConversionType.NormVolumePerPulse;

				case "MassPerPulseUnits":
					return ConversionType.MassPerPulse;

				case "DateTimeUnits":
					return ConversionType.DateTime;

				case "EnergyPerNormalVolumeUnits":
					return ConversionType.EnergyPerNormVolume;

				case "PulsesPerStandardVolumeUnits":
					return ConversionType.PulsesPerStdVolume;

				case "PulsesPerNormalVolumeUnits":
					return ConversionType.PulsesPerNormVolume;

				case "FactorUnits":
					return ConversionType.Factor;

				case "PressurePerMassUnits":
					return ConversionType.PressurePerMass;

				case "BooleanUnits":
					return ConversionType.Boolean;

				case "PulsesPerMassUnits":
					return ConversionType.PulsesPerMass;

				case "MolePerVolumeUnits":
					return ConversionType.MolePerVolume;

				case "PerNormalVolumeUnits":
					return ConversionType.PerNormVolume;

				case "PerStandardVolumeUnits":
					return ConversionType.PerStdVolume;

				case "EnergyPerMolePerTemperatureUnits":
					return ConversionType.EnergyPerMoleTemperature;

				case "TemperaturePerPressureUnits":
					return ConversionType.TempPerPressure;

				case "PerLengthUnits":
					return ConversionType.PerLength;

				case "ForcePerLengthUnits":
					return ConversionType.ForcePerLength;

				case "EnergyPerMassTemperatureUnits":
					return ConversionType.EnergyPerMassTemp;

				case "MassPerVolumeUnits":
					return ConversionType.MassPerVolume;

				case "TemperatureDifferenceUnits":
					return ConversionType.TemperatureDifference;

				case "VolumePerMoleUnits":
					return ConversionType.VolumePerMole;

				case "VolumePerMassUnits":
					return ConversionType.VolumePerMass;

				default:
					return ConversionType.Scalar;
			}
		}

		/// <summary>
		/// Builds a new list on every read, with one UnitItem per ConversionType member and a label
		/// from GetDisplayName. The list is then ordered by UnitItem's own comparison, which
		/// List.Sort needs UnitItem to provide.
		/// </summary>
		public static List<UnitItem> UnitTypes
		{
			get
			{
				var unitTypes = new List<UnitItem>();

				foreach (KeyValueTriplet<int, string, string> unitType in EnumHelper.ToExtendedList<int>(typeof(ConversionType)))
				{
					UnitItem unitItem =
						new UnitItem
						{
							EnumValue = unitType.Key,
							EnumName = unitType.Value,
							UnitLabel = GetDisplayName(unitType.NumericKey)
						};

					unitTypes.Add(unitItem);
				}

				unitTypes.Sort();

				return unitTypes;
			}
		}
	}
}
