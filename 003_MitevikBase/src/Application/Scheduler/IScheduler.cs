/*
 * Aggregates schedule providers and queries items across them. Queries can span all providers,
 * those of one ScheduleType, or a list of item types.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Mitevik.Base.Application.Scheduler
{
    public interface IScheduler
    {
        List<IScheduleProvider> Providers { get; }
        /// <summary>
        /// Finds the provider responsible for a given scheduled item type.
        /// </summary>
        IScheduleProvider GetProvider(Type scheduledItemType);
        ResourceDictionary Resources { get; }

        List<IScheduleProvider> GetProviders(ScheduleType scheduleType);

        List<IScheduledItem> GetScheduledItems(DateTime from, DateTime to);
        List<IScheduledItem> GetScheduledItems(ScheduleType scheduleType, DateTime from, DateTime to);
        /// <summary>
        /// Filters by the concrete item types, not by ScheduleType.
        /// </summary>
        List<IScheduledItem> GetScheduledItems(IList<Type> scheduledItemTypes, DateTime from, DateTime to);
    }

}
