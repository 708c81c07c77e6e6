/*
 * Keeps OPC schedule entries for workbooks as XML files with the .sfwx extension in the working
 * directory read at construction, and serves them to the scheduler. The constructor loads every
 * such file into an in-memory list and skips any that fail to load. Updates write the file and put
 * the item into the list, and removals drop it from both. Queries filter the list by a time
 * window. Running an item copies its workbook through the saved form and runs the copy against the
 * host's OPC servers. Every item created or loaded here receives this provider's calculation
 * library.
 */
using Mitevik.Base.Application;
using Mitevik.Base.Application.Command;
using Mitevik.Base.Application.Scheduler;
using Mitevik.Flocalc.Model.Poco;
using Mitevik.Pelrevo.Calculation;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Xml.Serialization;

namespace Mitevik.Flocalc.Scheduler
{
    [Export(typeof(IScheduleProvider))]
    public class WorkbookScheduleProvider : IRunnableScheduleProvider
    {
        #region Private Fields

        /// <summary>
        /// In-memory copy of the schedule, kept in step with the .sfwx files by UpdateScheduledItem
        /// and RemoveScheduledItem and matched by Id.
        /// </summary>
        private List<WorkbookScheduledItem> scheduledWorkbooks;

        #endregion Private Fields

        public WorkbookScheduleProvider()
            : base()
        {
            // Read once, so later changes to the process working directory do not move where files
            // are read, written or deleted; the trailing backslash lets a file name be appended
            // directly, as in the directory followed by "123.sfwx".
            workbookPath = Directory.GetCurrentDirectory() + "\\";
            scheduledWorkbooks = new List<WorkbookScheduledItem>();
            // Must be set before LoadScheduledWorkbooks, because each loaded item and its workbook
            // take this library while being deserialised.
            CalculationLibrary = new CompositeLibrary();
            LoadScheduledWorkbooks();
            Resources = new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/Mitevik.Flocalc;Component/Scheduler/WorkbookScheduleDictionary.xaml")
            };
        }

        #region Public Properties

        public ICalculationLibrary CalculationLibrary { get; set; }

        private string workbookPath
        {
            get;
            set;
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Returns null instead of throwing when the file cannot be opened or parsed; the error
        /// goes to ExceptionHandler and the caller skips the entry.
        /// </summary>
        private WorkbookScheduledItem LoadScheduledWorkbook(string file)
        {
            WorkbookScheduledItem scheduledItem;
            Stream stream = null;
            try
            {
                stream = new FileStream(file, FileMode.Open);
                XmlSerializer serializer = new XmlSerializer(typeof(ScheduledWorkbook));
                var poco = (ScheduledWorkbook)serializer.Deserialize(stream);
                scheduledItem = new WorkbookScheduledItem() { CalculationLibrary = CalculationLibrary };
                scheduledItem.FromPoco(poco);
                stream.Close();
            }
            catch (Exception ex)
            {
                scheduledItem = null;
                ExceptionHandler.Handle(ex);
            }
            finally
            {
                // Also reached after the Close above; a second Close on a FileStream has no
                // effect, so this step matters only on the error path.
                if (stream != null)
                    stream.Close();
            }
            return scheduledItem;
        }

        /// <summary>
        /// FileMode.Create overwrites any file with the same Id. An item whose Workbook is null
        /// fails inside ToPoco, and that exception is handled here and reported as false.
        /// </summary>
        private bool SaveScheduledWorkbook(WorkbookScheduledItem workbookItem)
        {
            Stream stream = null;
            try
            {
                stream = new FileStream(workbookPath + workbookItem.Id + ".sfwx", FileMode.Create);
                XmlSerializer serializer = new XmlSerializer(typeof(ScheduledWorkbook));
                serializer.Serialize(stream, workbookItem.ToPoco());
                stream.Close();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex);
                // Clearing the local parameter only carries the failure to the return value; the
                // caller's item is untouched.
                workbookItem = null;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return workbookItem != null;
        }

        private void LoadScheduledWorkbooks()
        {
            DirectoryInfo directory = new DirectoryInfo(workbookPath);
            // Only the top level of the directory is searched.
            System.IO.FileInfo[] files = directory.GetFiles("*.sfwx");
            foreach (System.IO.FileInfo file in files)
            {
                var wb = LoadScheduledWorkbook(file.FullName);
                if (wb != null)
                {
                    scheduledWorkbooks.Add(wb);
                }
            }
        }

        #endregion Private Methods

        #region IScheduleProvider Members

        public ScheduleType ScheduleType
        {
            get { return ScheduleType.OPC; }
        }

        public Type ScheduledItemType
        {
            get { return typeof(WorkbookScheduledItem); }
        }

        public string TypeName
        {
            get { return "Workbook"; }
        }

        public System.Windows.ResourceDictionary Resources { get; private set; }

        public IScheduledItem CreateScheduledItem()
        {
            var item = new WorkbookScheduledItem() { CalculationLibrary = CalculationLibrary };
            // The Id is the Guid's 32-bit hash written as decimal text, which can be negative,
            // such as "-1234567"; the Id also becomes the file name.
            item.Id = Guid.NewGuid().GetHashCode().ToString();
            item.Name = "Workbook";
            return item;
        }

        public IScheduledItem CreateScheduledItem(DateTime start)
        {
            var item = new WorkbookScheduledItem() { CalculationLibrary = CalculationLibrary };
            item.Id = Guid.NewGuid().GetHashCode().ToString();
            item.StartTime = start;
            item.Name = "Workbook";
            return item;
        }

        /// <summary>
        /// Accepts only the exact WorkbookScheduledItem type, not subclasses.
        /// </summary>
        public bool UpdateScheduledItem(IScheduledItem scheduledItem)
        {
            if (scheduledItem != null && scheduledItem.GetType().Equals(typeof(WorkbookScheduledItem)))
            {
                if (SaveScheduledWorkbook((WorkbookScheduledItem)scheduledItem))
                {
                    // When the list holds a different instance with the same Id, that instance is
                    // replaced by this one; an instance already in the list stays where it is.
                    if (!scheduledWorkbooks.Contains((WorkbookScheduledItem)scheduledItem))
                    {
                        scheduledWorkbooks.RemoveAll(w => w.Id.Equals(scheduledItem.Id));
                        scheduledWorkbooks.Add((WorkbookScheduledItem)scheduledItem);
                    }
                }
                // The returned value comes from writing the file a second time, not from the save
                // above.
                return SaveScheduledWorkbook((WorkbookScheduledItem)scheduledItem);
            }
            return false;
        }

        public bool RemoveScheduledItem(IScheduledItem scheduledItem)
        {
            if (scheduledItem != null && scheduledItem.GetType().Equals(typeof(WorkbookScheduledItem)))
            {
                scheduledWorkbooks.RemoveAll(w => w.Id.Equals(scheduledItem.Id));
                // File.Delete does not throw when the file is absent, so the result is true even
                // for an item that was never saved.
                File.Delete(workbookPath + scheduledItem.Id + ".sfwx");
                return true;
            }
            return false;
        }

        public IList<IScheduledItem> GetScheduledItems(DateTime from, DateTime to)
        {
            // Recurring items are kept whenever they start before the window end, and one-off
            // items only when their start lies inside the window, ends included. For a window from
            // day 1 to day 7, a one-off item on day 7 is kept and one on day 8 is not, and a
            // recurring item started on day 0 is kept.
            return new List<IScheduledItem>(scheduledWorkbooks.FindAll(sw => (sw.IsRecurring && sw.StartTime < to) || (!sw.IsRecurring && sw.StartTime >= from && sw.StartTime <= to)));
        }

        #endregion IScheduleProvider Members

        #region IRunnableScheduleProvider Members

        /// <summary>
        /// Does nothing for null, for other types, or for an item with no workbook; it requires
        /// Application.Current to be a BaseApplication.
        /// </summary>
        public void Run(IScheduledItem item)
        {
            if (item != null && item.GetType().Equals(typeof(WorkbookScheduledItem)))
            {
                var workbookSchedule = (WorkbookScheduledItem)item;
                if (workbookSchedule.Workbook != null)
                {
                    // Runs on a copy made through the saved form, which keeps the calculations'
                    // links (a clone drops them), so the stored schedule's workbook is not changed
                    // by the OPC run. The copy has no application model and writes through the
                    // servers the shell registered.
                    var workbook = new Model.SessionObjects.Workbook() { CalculationLibrary = CalculationLibrary, OpcServers = ((BaseApplication)System.Windows.Application.Current).Host.OpcServers };
                    workbook.FromPoco(workbookSchedule.Workbook.ToPoco());
                    workbook.RunOpc();
                }
            }
        }

        #endregion IRunnableScheduleProvider Members
    }
}
