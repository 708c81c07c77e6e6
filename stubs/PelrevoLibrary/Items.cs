// Stand-in for the item objects of the legacy COM library "PELREVO.Library": its 1-based
// collections, input/output items, option groups, options and calculation errors, with the
// members Mitevik.Pelrevo.VBProxy reads by late binding.
using System;
using System.Collections.Generic;

namespace PelrevoLibrary
{
    /// <summary>
    /// A COM-style collection: Count and a 1-based Item.
    /// </summary>
    public class ItemCollection
    {
        readonly List<object> items = new List<object>();

        public ItemCollection(IEnumerable<object> items)
        {
            this.items.AddRange(items);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public object this[int index]
        {
            get { return items[index - 1]; }
        }
    }

    /// <summary>
    /// An input, output, intermediate or constant. The value is held in SI units; Value gives it
    /// in the item's legacy unit code.
    /// </summary>
    public class Parameter
    {
        public Parameter(string paramName, string displayName, string groupName, string groupDisplayName,
                         int valueType, int units, double value)
        {
            ParamName = paramName;
            DisplayName = displayName;
            GroupName = groupName;
            GroupDisplayName = groupDisplayName;
            ValueType = valueType;
            Units = units;
            Value = value;
        }

        public string ParamName { get; private set; }
        public string DisplayName { get; private set; }
        public string GroupName { get; private set; }
        public string GroupDisplayName { get; private set; }
        public int ValueType { get; private set; }
        public int Units { get; set; }
        public double SIValue { get; set; }

        public double Value
        {
            get { return LegacyUnits.FromSI(ValueType, Units, SIValue); }
            set { SIValue = LegacyUnits.ToSI(ValueType, Units, value); }
        }
    }

    /// <summary>
    /// An option group is the collection of its options. OptionType 4 is a dropdown, whose Value
    /// is the value of the chosen option.
    /// </summary>
    public class OptionGroupItem : ItemCollection
    {
        public OptionGroupItem(string groupName, string displayName, int optionType, params OptionItem[] options)
            : base(options)
        {
            GroupName = groupName;
            DisplayName = displayName;
            OptionType = optionType;
        }

        public string GroupName { get; private set; }
        public string DisplayName { get; private set; }
        public int OptionType { get; private set; }
        public object Value { get; set; }
    }

    public class OptionItem
    {
        public OptionItem(string optionName, string displayName, object value)
        {
            OptionName = optionName;
            DisplayName = displayName;
            Value = value;
        }

        public string OptionName { get; private set; }
        public string DisplayName { get; private set; }
        public object Value { get; set; }
    }

    public class CalcError
    {
        public CalcError(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    /// <summary>
    /// The legacy unit codes the stand-in converts, per legacy value type: SI = value * factor +
    /// offset. The codes are those Mitevik.Pelrevo.VBProxy.UnitConverterHelper maps.
    /// </summary>
    public static class LegacyUnits
    {
        public const int Scalar = 0, Pressure = 1, Temperature = 4, MassPerMole = 11, Density = 25,
                         EnergyPerMoleTemperature = 66;

        static readonly Dictionary<Tuple<int, int>, double[]> units = new Dictionary<Tuple<int, int>, double[]>
        {
            { Tuple.Create(Scalar, 0), new[] { 1.0, 0.0 } },
            { Tuple.Create(Pressure, 0), new[] { 1.0, 0.0 } },                   // Pa
            { Tuple.Create(Pressure, 1), new[] { 1e3, 0.0 } },                   // kPa
            { Tuple.Create(Pressure, 3), new[] { 1e6, 0.0 } },                   // MPa
            { Tuple.Create(Pressure, 10), new[] { 6894.757293168361, 0.0 } },    // psia
            { Tuple.Create(Pressure, 12), new[] { 1e5, 0.0 } },                  // bara
            { Tuple.Create(Temperature, 0), new[] { 1.0, 0.0 } },                // K
            { Tuple.Create(Temperature, 1), new[] { 1.0, 273.15 } },             // °C
            { Tuple.Create(Temperature, 2), new[] { 5.0 / 9.0, 273.15 - 32.0 * 5.0 / 9.0 } }, // °F
            { Tuple.Create(Temperature, 3), new[] { 5.0 / 9.0, 0.0 } },          // R
            { Tuple.Create(MassPerMole, 0), new[] { 1.0, 0.0 } },                // kg/mol
            { Tuple.Create(MassPerMole, 1), new[] { 1e-3, 0.0 } },               // kg/kmol
            { Tuple.Create(MassPerMole, 3), new[] { 1e-3, 0.0 } },               // g/mol
            { Tuple.Create(Density, 255), new[] { 1.0, 0.0 } },                  // kg/m³
            { Tuple.Create(Density, 1049855), new[] { 1e3, 0.0 } },              // g/cm³
            { Tuple.Create(Density, 2098175), new[] { 16.018463373960138, 0.0 } }, // lb/ft³
            { Tuple.Create(EnergyPerMoleTemperature, 0), new[] { 1.0, 0.0 } }    // J/(mol.K)
        };

        public static double ToSI(int valueType, int code, double value)
        {
            double[] unit = Find(valueType, code);
            return value * unit[0] + unit[1];
        }

        public static double FromSI(int valueType, int code, double siValue)
        {
            double[] unit = Find(valueType, code);
            return (siValue - unit[1]) / unit[0];
        }

        static double[] Find(int valueType, int code)
        {
            double[] unit;
            if (!units.TryGetValue(Tuple.Create(valueType, code), out unit))
                throw new ArgumentException("Unit code " + code + " is not supported for value type " + valueType);
            return unit;
        }
    }
}
