/*
 * Creates, updates, removes and queries scheduled items of a single item type. ScheduledItemType
 * and ScheduleType let a scheduler pick this provider.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Mitevik.Base.Application.Scheduler
{
    public interface IScheduleProvider
    {
        ScheduleType ScheduleType { get; }
        Type ScheduledItemType { get; }
        string TypeName { get; }
        ResourceDictionary Resources { get; }

        IScheduledItem CreateScheduledItem();
        /// <summary>
        /// Overload that sets the item's start time at creation.
        /// </summary>
        IScheduledItem CreateScheduledItem(DateTime start);

        bool UpdateScheduledItem(IScheduledItem scheduledItem);

        bool RemoveScheduledItem(IScheduledItem scheduledItem);

        /// <summary>
        /// Returns the items that fall between the two dates.
        /// </summary>
        IList<IScheduledItem> GetScheduledItems(DateTime from, DateTime to);
    }
}
