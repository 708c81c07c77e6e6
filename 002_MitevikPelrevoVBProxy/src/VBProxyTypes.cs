/*
 * Declares the proxy's shared contracts: interfaces for named domain objects and unit-bearing
 * parameters, callback delegates over Input, Option and OptionGroup, two small enums, and Warning,
 * a read-only IWarning pairing a parameter name with a description.
 */
using Mitevik.Pelrevo.Calculation;
using System;

namespace Mitevik.Pelrevo.VBProxy
{
    public interface IVbDomainObject
    {
        string Name { get; }

        bool IsActive { get; }

        string ParentName { get; }

        string FullName { get; }
    }

    public interface IVbParam
    {
        string Name { get; }
        double Value { get; set; }
        /// <summary>
        /// Typed as the base Enum, so it can hold a member of any unit enum, such as the values
        /// UnitConverterHelper.FromVB returns.
        /// </summary>
        Enum Units { get; set; }
    }

    public delegate bool InputIsActivated(Input input);
    public delegate void OptionChanged(Option option);
    public delegate void ResetCalulation();
    public delegate void SetGroupActivation(OptionGroup group, bool active);
    public delegate void SetInputActivation(Input input, bool active);

    public enum MitevikSystemType
    {
        None = 0,
        FloCalc = 1,
        Kims = 2
    }

    public enum OptionValue
    {
        NOTSELECTED = 0,
        SELECTED = 1
    }

    /// <summary>
    /// Both fields are set only in the constructor and exposed through getters, so a Warning does
    /// not change after creation.
    /// </summary>
    class Warning : IWarning
    {
        private string parameterName;
        private string description;

        public Warning(string parameterName, string description)
        {
            this.parameterName = parameterName;
            this.description = description;
        }

        public string ParameterName
        {
            get { return parameterName; }
        }

        public string Description
        {
            get { return description; }
        }
    }
}
