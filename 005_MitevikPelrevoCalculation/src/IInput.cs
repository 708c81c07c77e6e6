/*
 * One input: settable value and units, change notification and a warning trigger.
 */
using System;
using System.ComponentModel;

namespace Mitevik.Pelrevo.Calculation
{
    public interface IInput : INotifyPropertyChanged, IActivate
    {
        string Name { get; }
        double Value { get; set; }
        Enum Units { get; set; }
        void FireWarningMethod();
    }
}
