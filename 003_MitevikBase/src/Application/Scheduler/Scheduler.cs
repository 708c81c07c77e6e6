using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace Mitevik.Base.Application.Scheduler
{
    /// <summary>
    /// Collects schedule providers exported through MEF from Mitevik*.dll files in the application
    /// directory and merges their resources. Every half second it runs the items of the runnable
    /// providers that fell due since the last pass.
    /// </summary>
    public class Scheduler : IScheduler
    {
        private List<IScheduleProvider> providers;
        private List<IRunnableScheduleProvider> runnableProviders;
        private Timer timer;
        private DateTime lastRun;

        public Scheduler()
        {
            providers = new List<IScheduleProvider>();
            runnableProviders = new List<IRunnableScheduleProvider>();
            Resources = new ResourceDictionary();

            AggregateCatalog pluginCatalog = new AggregateCatalog();
            pluginCatalog.Catalogs.Add(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, @"Mitevik*.dll"));
            CompositionContainer container = new CompositionContainer(pluginCatalog);
            try
            {
                Console.WriteLine(@"Loading IScheduleProvider plugins");

                // A composition failure is handled and logged rather than thrown, leaving the
                // scheduler with whatever providers were composed, possibly none.
                container.ComposeParts(this);

                foreach (IScheduleProvider provider in Providers)
                {
                    Resources.MergedDictionaries.Add(provider.Resources);
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.Handle(exception);
            }

            // Runs after composition, even after a failure, so RunnableProviders is always a
            // subset of Providers.
            InitRunnable();

            // Items are run from the time the scheduler starts; the timer is set again after each
            // pass, so passes never overlap, and a pass covers less than a second, the shortest
            // recurrence.
            lastRun = DateTime.Now;
            timer = new Timer(RunDueItems, null, 500, Timeout.Infinite);
        }

        [ImportMany(typeof(IScheduleProvider))]
        public List<IScheduleProvider> Providers
        {
            get { return providers; }
        }

        public List<IRunnableScheduleProvider> RunnableProviders
        {
            get { return runnableProviders; }
        }

        public ResourceDictionary Resources
        {
            get; private set;
        }

        private void InitRunnable()
        {
            foreach (IScheduleProvider sp in Providers)
            {
                if (typeof(IRunnableScheduleProvider).IsAssignableFrom(sp.GetType()))
                {
                    this.RunnableProviders.Add((IRunnableScheduleProvider)sp);
                }
            }
        }

        /// <summary>
        /// Runs once each item with a due time since the last pass (once also when several fell
        /// due, after a long run or while the machine slept); a failed run is handled and logged,
        /// and the other items still run.
        /// </summary>
        private void RunDueItems(object state)
        {
            DateTime from = lastRun;
            DateTime to = lastRun = DateTime.Now;
            foreach (IRunnableScheduleProvider provider in RunnableProviders)
            {
                foreach (IScheduledItem item in ExceptionWrapper.Execute(() => provider.GetScheduledItems(from, to), new List<IScheduledItem>()))
                {
                    ExceptionWrapper.Execute(() =>
                    {
                        if (IsDue(item, from, to))
                        {
                            provider.Run(item);
                        }
                        return true;
                    }, false);
                }
            }
            timer.Change(500, Timeout.Infinite);
        }

        /// <summary>
        /// Whether a due time of the item falls after from and at or before to: its start and, for
        /// a recurring item, every Frequency times FrequencyUnit after it (calendar months for
        /// Months).
        /// </summary>
        private static bool IsDue(IScheduledItem item, DateTime from, DateTime to)
        {
            DateTime due = item.StartTime;
            if (item.IsRecurring && item.Frequency > 0 && due < to)
            {
                // Moves due to the last due time at or before to.
                if (item.FrequencyUnit == ScheduleFrequencyUnit.Months)
                {
                    int months = ((to.Year - due.Year) * 12 + to.Month - due.Month) / item.Frequency * item.Frequency;
                    due = due.AddMonths(due.AddMonths(months) <= to ? months : months - item.Frequency);
                }
                else
                {
                    // Ticks per second, minute, hour and day, in the order of ScheduleFrequencyUnit.
                    long interval = new[] { TimeSpan.TicksPerSecond, TimeSpan.TicksPerMinute, TimeSpan.TicksPerHour, TimeSpan.TicksPerDay }[(int)item.FrequencyUnit] * item.Frequency;
                    due = due.AddTicks((to - due).Ticks / interval * interval);
                }
            }
            return due > from && due <= to;
        }

        /// <summary>
        /// Returns the first provider for the item type, or null if none matches.
        /// </summary>
        public IScheduleProvider GetProvider(Type scheduledItemType)
        {
            return Providers.Find(sp => sp.ScheduledItemType.Equals(scheduledItemType));
        }

        public List<IScheduleProvider> GetProviders(ScheduleType scheduleType)
        {
            return Providers.FindAll(sp => sp.ScheduleType == scheduleType);
        }

        /// <summary>
        /// Items are concatenated in provider order; nothing is sorted or deduplicated.
        /// </summary>
        public List<IScheduledItem> GetScheduledItems(DateTime from, DateTime to)
        {
            List<IScheduledItem> scheduledItems = new List<IScheduledItem>();

            foreach (IScheduleProvider provider in Providers)
            {
                scheduledItems.AddRange(provider.GetScheduledItems(from, to));
            }

            return scheduledItems;
        }

        public List<IScheduledItem> GetScheduledItems(ScheduleType scheduleType, DateTime from, DateTime to)
        {
            List<IScheduledItem> scheduledItems = new List<IScheduledItem>();

            foreach (IScheduleProvider provider in GetProviders(scheduleType))
            {
                scheduledItems.AddRange(provider.GetScheduledItems(from, to));
            }

            return scheduledItems;
        }


        /// <summary>
        /// Only providers whose item type is in the list are queried; an empty list gives an empty
        /// result.
        /// </summary>
        public List<IScheduledItem> GetScheduledItems(IList<Type> scheduledItemTypes, DateTime from, DateTime to)
        {
            List<IScheduledItem> scheduledItems = new List<IScheduledItem>();

            foreach (IScheduleProvider provider in Providers.FindAll(p => scheduledItemTypes.Contains(p.ScheduledItemType)))
            {
                scheduledItems.AddRange(provider.GetScheduledItems(from, to));
            }

            return scheduledItems;
        }
    }
}
