/*
 * One result: read-only value, settable units, change notification and a warning trigger.
 */
using System;
using System.ComponentModel;

namespace Mitevik.Pelrevo.Calculation
{
    public interface IOutput : INotifyPropertyChanged, IActivate
    {
        string Name { get; }
        double Value { get; }
        Enum Units { get; set; }
        void FireWarningMethod();
    }
}
