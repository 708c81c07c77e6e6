/*
 * Common shape of a scheduled entry: identity, timing, recurrence unit and frequency.
 */
using System;

namespace Mitevik.Base.Application.Scheduler
{
    public interface IScheduledItem
    {
        string Id { get; }
        ScheduleType ScheduleType { get; }
        string Name { get; }
        string Description { get; set; }
        DateTime StartTime { get; set; }
        DateTime FinishTime { get; set; }
        bool IsRecurring { get; set; }
        ScheduleFrequencyUnit FrequencyUnit { get; set; }
        /// <summary>
        /// Read-only here, although ScheduledItem adds a public setter.
        /// </summary>
        int Frequency { get; }
    }
}
