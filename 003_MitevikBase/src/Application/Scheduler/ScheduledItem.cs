using System;
using System.Windows;
using Mitevik.UnitConverter;

namespace Mitevik.Base.Application.Scheduler
{
    /// <summary>
    /// Unit of the recurrence interval; Months gives calendar months rather than a fixed length.
    /// </summary>
    public enum ScheduleFrequencyUnit
    {
        Seconds,
        Minutes,
        Hours,
        Days,
        Months
    }

    /// <summary>
    /// EnumDescription gives the text shown in the UI for each value.
    /// </summary>
    public enum ScheduleStatus
    {
        [EnumDescription("Not Started")]
        NotStarted,
        [EnumDescription("In Progress")]
        InProgress,
        [EnumDescription("Completed")]
        Completed,
        [EnumDescription("Failed")]
        Failed
    }
}
