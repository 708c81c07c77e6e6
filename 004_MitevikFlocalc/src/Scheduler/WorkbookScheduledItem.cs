/*
 * Describes one OPC schedule entry that holds a workbook loaded from disk, and converts to and
 * from the ScheduledWorkbook form that the provider stores as XML. A new entry recurs every 30
 * days by default. The workbook can be set only once and only to an OPC-enabled workbook, either
 * through the file-picker command or through FromPoco. Every workbook built here takes
 * CalculationLibrary, so that library must be set first.
 */
using Mitevik.Base.Application;
using Mitevik.Base.Application.Command;
using Mitevik.Base.Application.Scheduler;
using Mitevik.Flocalc.Model.Poco;
using Mitevik.Flocalc.Model.SessionObjects;
using Mitevik.Pelrevo.Calculation;
using Microsoft.Win32;
using System;
using System.IO;
using System.Xml.Serialization;
using Workbook = Mitevik.Flocalc.Model.SessionObjects.Workbook;

namespace Mitevik.Flocalc.Scheduler
{
    public class WorkbookScheduledItem : ScheduledItem
    {
        #region Private Fields

        private Workbook workbook;

        #endregion Private Fields

        #region Public Constructors

        public WorkbookScheduledItem()
            : base()
        {
            IsRecurring = true;
            FrequencyUnit = ScheduleFrequencyUnit.Days;
            Frequency = 30;
        }

        #endregion Public Constructors

        #region Public Properties

        public Workbook Workbook
        {
            get { return workbook; }
            set
            {
                // Later assignments, null and workbooks with Opc off are dropped silently and
                // raise no change, so picking such a file leaves the item empty and the command
                // still enabled.
                if (workbook == null && value != null && value.Opc)
                {
                    workbook = value;
                    OnPropertyChanged("Workbook");
                }
            }
        }

        public override ScheduleType ScheduleType { get { return ScheduleType.OPC; } }

        public override DateTime StartTime
        {
            get
            {
                return base.StartTime;
            }
            set
            {
                // Finish always equals start because FinishTime's own setter ignores its value, so
                // an entry has zero length.
                base.StartTime = value;
                base.FinishTime = value;
            }
        }

        public override DateTime FinishTime
        {
            get
            {
                return base.FinishTime;
            }
            set
            {
            }
        }

        public ICalculationLibrary CalculationLibrary { get; set; }

        #endregion Public Properties

        #region Public Commands

        /// <summary>
        /// A new command object is built on each read, and it is enabled only while no workbook is
        /// held.
        /// </summary>
        public System.Windows.Input.ICommand SetWorkbookCommand
        {
            get
            {
                return new BaseCommand(
                o =>
                {
                    OpenFileDialog fileDialog = new OpenFileDialog();
                    fileDialog.Filter = "Flocalc Workbooks|*.fwx";
                    bool? showDialog = fileDialog.ShowDialog();
                    // A cancelled or closed dialog returns false or null, and both count as no
                    // choice.
                    if (showDialog.GetValueOrDefault())
                    {
                        Workbook = LoadWorkbook(fileDialog.FileName);
                    }
                },
                o => Workbook == null
            );
            }
        }

        #endregion Public Commands

        #region Private Methods

        private Workbook LoadWorkbook(string id)
        {
            Stream stream = null;
            Workbook workbook;
            try
            {
                // The id argument is a full file path.
                stream = new FileStream(id, FileMode.Open);
                XmlSerializer serializer = new XmlSerializer(typeof(Model.Poco.Workbook));
                var poco = (Model.Poco.Workbook)serializer.Deserialize(stream);
                workbook = new Workbook();
                workbook.CalculationLibrary = CalculationLibrary;
                workbook.FromPoco(poco);
                // The file path becomes the workbook's Id, and CanSave and IsDirty are both set to
                // false after loading.
                workbook.Id = id;
                workbook.CanSave = false;
                workbook.IsDirty = false;
                stream.Close();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex);
                workbook = null;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return workbook;
        }

        #endregion Private Methods

        #region Public Methods

        public ScheduledWorkbook ToPoco()
        {
            ScheduledWorkbook poco = new ScheduledWorkbook();
            poco.Id = this.Id;
            poco.Name = this.Name;
            poco.Description = this.Description;
            // Throws NullReferenceException when no workbook is held; SaveScheduledWorkbook
            // catches it.
            poco.Workbook = Workbook.ToPoco();
            poco.StartTime = this.StartTime;
            poco.IsRecurring = this.IsRecurring;
            poco.RecurringFrequency = this.Frequency;
            poco.RecurringUnit = FrequencyUnit.ToString();
            return poco;
        }

        public void FromPoco(ScheduledWorkbook poco)
        {
            // The workbook is loaded before it is assigned, because the setter takes only a
            // workbook with OPC enabled.
            var workbook = new Workbook() { CalculationLibrary = CalculationLibrary };
            workbook.FromPoco(poco.Workbook);
            this.Workbook = workbook;
            this.Id = poco.Id;
            this.Name = poco.Name;
            this.Description = poco.Description;
            this.StartTime = poco.StartTime;
            this.IsRecurring = poco.IsRecurring;
            this.Frequency = poco.RecurringFrequency;
            // Enum.Parse throws on an unknown unit name; it reads back the name that ToPoco wrote
            // with ToString, such as "Days".
            this.FrequencyUnit = (ScheduleFrequencyUnit)Enum.Parse(typeof(ScheduleFrequencyUnit), poco.RecurringUnit);
        }

        #endregion Public Methods
    }
}
