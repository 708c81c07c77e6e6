using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Mitevik.Base.Application.Scheduler
{
    /// <summary>
    /// Collects schedule providers exported through MEF from Mitevik*.dll files in the application
    /// directory and merges their resources.
    /// </summary>
    public class Scheduler : IScheduler
    {
        private List<IScheduleProvider> providers;
        private List<IRunnableScheduleProvider> runnableProviders;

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
