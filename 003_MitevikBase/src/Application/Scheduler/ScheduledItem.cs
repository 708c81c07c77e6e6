/*
 * Holds schedule enums and the observable base class for scheduled items. Each property setter
 * stores the value and then raises OnPropertyChanged with the property's name, which is how bound
 * views see edits. Subclasses supply ScheduleType and may override the start and finish times.
 */
using System;
using System.Windows;
using Mitevik.UnitConverter;

namespace Mitevik.Base.Application.Scheduler
{
    /// <summary>
    /// Unit for Frequency on recurring items, used together with the numeric count.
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
    /// EnumDescription attributes supply the spaced display text for each status.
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

    /// <summary>
    /// Base of the items a schedule provider creates, with change notification.
    /// </summary>
    public abstract class ScheduledItem : BaseModel, IScheduledItem
    {
        /// <summary>
        /// Backing fields for the notifying properties below.
        /// </summary>
        private string name;
        private string description;
        private DateTime startTime;
        private DateTime finishTime;
        private bool isRecurring;
        private ScheduleFrequencyUnit frequencyUnit;
        private int frequency;

        /// <summary>
        /// Each concrete item fixes its category here; the base class stores no value.
        /// </summary>
        public abstract ScheduleType ScheduleType { get; }

        public string Name
        {
            get { return name; }
            // The string passed to OnPropertyChanged must match the property name, so renaming a
            // property needs the literal changed too.
            set { name = value; OnPropertyChanged("Name"); }
        }

        public string Description
        {
            get { return description; }
            set { description = value; OnPropertyChanged("Description"); }
        }

        /// <summary>
        /// Virtual, so subclasses can add logic; an override should still raise the change
        /// notification or bindings go stale.
        /// </summary>
        public virtual DateTime StartTime
        {
            get { return startTime; }
            // Notification fires on every set, including when the value is unchanged.
            set { startTime = value; OnPropertyChanged("StartTime"); }
        }

        public virtual DateTime FinishTime
        {
            get { return finishTime; }
            set { finishTime = value; OnPropertyChanged("FinishTime"); }
        }

        public bool IsRecurring
        {
            get { return isRecurring; }
            set { isRecurring = value; OnPropertyChanged("IsRecurring"); }
        }

        public ScheduleFrequencyUnit FrequencyUnit
        {
            get { return frequencyUnit; }
            set { frequencyUnit = value; OnPropertyChanged("FrequencyUnit"); }
        }

        /// <summary>
        /// Public setter beyond the interface's getter-only Frequency.
        /// </summary>
        public int Frequency
        {
            get { return frequency; }
            set { frequency = value; OnPropertyChanged("Frequency"); }
        }
    }
}
