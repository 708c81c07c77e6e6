using System;
using System.ComponentModel;

namespace Mitevik.Pelrevo.Calculation
{
    /// <summary>
    /// A calculation as the library hands it out: references, grouped options, inputs and results.
    /// </summary>
    public interface ICalculation : INotifyPropertyChanged
    {
        string CRef { get; }
        string FRef { get; }
        int Revision { get; }
        DateTime LastModified { get; }
        IOptionGroupList OptionGroups { get; }
        IInputGroupList InputGroups { get; }
        IOutputGroupList ConstantGroups { get; }
        IOutputGroupList IntermediateGroups { get; }
        IOutputGroupList OutputGroups { get; }
        IWarningGroupList WarningGroups { get; }
    }
}
