/*
 * JSON form of one named setting, which holds its value as text plus unit names, range limits and
 * warning data. Its methods parse the text into int, bool or double values, add the setting as an
 * option to a group, and build an Output. For units, the type names in UnitType and Type are
 * resolved by reflection in the assembly that holds UTNone.
 */
using System;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Newtonsoft.Json;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RestCalcSetting
    {
        [JsonProperty]
        public string Id { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Title { get; set; }

        [JsonProperty]
        public string Value { get; set; }

        [JsonProperty]
        public string ValueId { get; set; }

        [JsonProperty]
        public string ValueBlockId { get; set; }

        [JsonProperty]
        public string Unit { get; set; }

        [JsonProperty]
        public string UnitType { get; set; }

        [JsonProperty]
        public string Type { get; set; }

        [JsonProperty]
        public List<string> Warning { get; set; }

        [JsonProperty]
        public string WarningSeverity {  get; set; }

        [JsonProperty]
        public bool IsActive { get; set; }

        [JsonProperty]
        public bool? ValidRange {  get; set; }

        [JsonProperty]
        public bool EnforceRange { get; set; }

        [JsonProperty]
        public string RangeUnits { get; set; }//represents custom units of min and max values

        [JsonProperty]
        public double? MinValue { get; set; }

        [JsonProperty]
        public double? MaxValue { get; set; }

        [JsonProperty]
        public bool? AllowEqualTo { get; set; }

        [JsonProperty]
        public bool? IsRangeable { get; set; }

        [JsonProperty]
        public bool? RangeSelected { get; set; }



        /// <summary>
        /// Integer groups get ValueAsInt; every other group type gets ValueAsBoolean, so unparsable
        /// text is added as a null value.
        /// </summary>
        public void AddNamedOptionToGroup(OptionGroup parent)
        {
            if (parent.Type == OptionGroupType.Integer)
            {
                parent.AddOption(Id, ValueAsInt(), IsActive, Title);
            }
            else
            {
                parent.AddOption(Id, ValueAsBoolean(), IsActive, Title);
            }
        }

        /// <summary>
        /// Any parse failure gives NaN, including a null Value; "2.5" gives 2.5 under a culture
        /// that uses "." as the decimal mark.
        /// </summary>
        public double ValueAsDouble()
        {
            double output;
            try
            {
                 output = double.Parse(Value);
            }
            catch (Exception ex)
            {
                output = double.NaN;
            }
            return output;
        }

        /// <summary>
        /// Returns null for text that is not a whole number, such as "3.5", or for a null Value.
        /// </summary>
        public int? ValueAsInt()
        {
            try
            {
                return int.Parse(Value);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The lowered text must be "true" or "false"; "1" or a null Value (whose ToLower throws
        /// inside the try) gives null.
        /// </summary>
        public bool? ValueAsBoolean()
        {
            try
            {
                return Boolean.Parse(Value.ToLower());
            }
            catch (Exception ex)
            {
                return null;
            }
        }


        public void SetOutputUnit(Output o)
        {
            // Assembly.GetType needs the namespace-qualified name in UnitType. An unknown name
            // returns null, so CreateInstance throws.
            var assembly = typeof(UTNone).Assembly;
       
            Enum target = (Enum)Activator.CreateInstance(assembly.GetType(UnitType));

            // Compares names case-sensitively. If no member matches Unit, o.Units is left
            // unchanged.
            foreach (object o1 in System.Enum.GetValues(target.GetType()))
            {
                if (o1.ToString() == Unit)
                {
                    o.Units = (Enum)(o1);
                 }
            }
        }

        public Output AsOutput(UN999 CalcInstance)
        {
            var unitType = new UTNone();
            var assembly = typeof(UTNone).Assembly;
            // Creating an enum instance yields its zero value, and newValueUnits keeps that value
            // when Unit matches no member name.
            Enum targetUnits = (Enum)Activator.CreateInstance(assembly.GetType(UnitType));
            Enum newValueUnits = (Enum)Activator.CreateInstance(assembly.GetType(UnitType));
            foreach (object o in System.Enum.GetValues(targetUnits.GetType()))
            {
                if (o.ToString() == Unit)
                {
                    newValueUnits = (Enum)(o);
                 }
            }

            // Type must name a UnitTypeBase subclass in the same assembly that has a parameterless
            // constructor.
            UnitTypeBase u = (UnitTypeBase)Activator.CreateInstance(assembly.GetType(Type));
            // The value is passed as a lambda, so GetTheOutput runs when Output invokes it, using
            // the ValueId and ValueBlockId held at that moment.
            return new Output(Id, () => CalcInstance.GetTheOutput(ValueId, ValueBlockId), IsActive ,u, newValueUnits);
        }
    }
}
