/*
 * Wraps an ICalculation from the calculation library as a bindable view model that carries report
 * header fields, per-item OPC links, precisions and tolerances, and the selection state of its
 * tabs. Input, intermediate and output groups are built lazily from the wrapped calculation. They
 * are dropped again when the calculation raises a change for the matching group property, when Opc
 * changes or when RefreshGroups runs. Calculate queues PelrevoCalculate on the host's background
 * queue and marshals completion back through the dispatcher, or it hands the whole job to the
 * owning Workbook. FromPoco and ToPoco move the state to and from Poco.Calculation, and the
 * command properties copy the calculation, set precisions in bulk and push OPC links to each item.
 */
using Mitevik.Base.Application;
using Mitevik.Base.Application.Command;
using Mitevik.Base.Application.Report;
using Mitevik.Base.Application.Security;
using Mitevik.Base.Control;
using Mitevik.Flocalc.Reporting;
using Mitevik.Flocalc.ViewModel;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Opc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;

namespace Mitevik.Flocalc.Model.SessionObjects
{
    /// <summary>
    /// Most members dereference ApplicationModel or the wrapped calculation without a null check,
    /// so both must be set before the groups, report, servers or commands are used; the
    /// parameterless constructor leaves the wrapped calculation unset until FromPoco assigns it.
    /// </summary>
    public class Calculation : BaseViewModel
    {
        public Calculation()
            : base()
        {
            // A fresh id is generated for every instance; FromPoco replaces it with the saved id,
            // which matters because GetFlocalcInputId builds the input source keys from it.
            CalculationId = Guid.NewGuid();
            IsTemplate = false;
            // All eleven dictionaries are created here and never replaced, so the internal
            // properties below always hand out the same live instances that FromPoco fills and
            // ToPoco reads.
            outputSources = new Dictionary<string, string>();
            inputSources = new Dictionary<string, object>();
            inputItems = new Dictionary<string, OpcItem>();
            intermediateItems = new Dictionary<string, OpcItem>();
            outputItems = new Dictionary<string, OpcItem>();
            compareAgainstItems = new Dictionary<string, OpcItem>();
            comparisonResultItems = new Dictionary<string, OpcItem>();
            comparisonTolerances = new Dictionary<string, double>();
            qualityFlagItems = new Dictionary<string, OpcItem>();
            precisions = new Dictionary<string, Precision>();
            decimalPlaces = new Dictionary<string, int>();
        }

        /// <summary>
        /// preparedBy is written to the field rather than the property, so a new calculation does
        /// not start out dirty. When the thread principal is not a MitevikPrincipal, the identity
        /// name is used instead.
        /// </summary>
        public Calculation(ICalculation pelrevoCalculation)
            : this()
        {
            // Written to the field, so construction raises no LastModified change notification.
            lastModified = DateTime.Now;
            PelrevoCalculation = pelrevoCalculation;
            MitevikPrincipal k = Thread.CurrentPrincipal as MitevikPrincipal;
            preparedBy = (k != null) ? k.UserDisplayName : Thread.CurrentPrincipal.Identity.Name;
            // Must run after PelrevoCalculation is assigned, since each Has* property it reads
            // dereferences the wrapped calculation; it writes the show fields directly, so no
            // report run is triggered while the object is still being built.
            RefreshShowGroups();
        }

        /// <summary>
        /// Narrows the base model with a hard cast, so a non-null model of another type makes the
        /// getter throw InvalidCastException.
        /// </summary>
        public FlocalcApplicationModel ApplicationModel
        {
            get { return (FlocalcApplicationModel)base.ApplicationModel; }
            set { base.ApplicationModel = value; }
        }

        /// <summary>
        /// Set when the calculation belongs to a workbook; while it is set, Calculate delegates to
        /// the workbook, OpcAvailable is false and the source tree offers the calculations the
        /// workbook chooses.
        /// </summary>
        public Workbook Workbook { set; get; }

        public bool NotInWorkbook
        {
            get { return Workbook == null; }
        }

        public Guid CalculationId { get; set; }

        /// <summary>
        /// True only when the host lists at least one OPC server and the calculation is not in a
        /// workbook; for example two servers inside a workbook still give false.
        /// </summary>
        public bool OpcAvailable
        {
            get
            {
                if (OpcServers == null || OpcServers.Count < 1)
                {
                    return false;
                }
                return this.NotInWorkbook;
            }
        }

        /// <summary>
        /// Empty text when OPC is available, so a bound tooltip shows nothing in that case.
        /// </summary>
        public string OpcAvailableToolTip
        {
            get
            {
                if (!OpcAvailable)
                {
                    return "OPC linking is only available in MeterManager and when you have defined at least one OPC server";
                }
                return "";
            }
        }

        /// <summary>
        /// Set by PropertyChangedListener when the wrapped calculation reports OptionGroups, and
        /// cleared by PelrevoCalculate once the inputs are pushed; while true, Calculate and
        /// CheckRecalculate treat the calculation as needing a run even if no input reports
        /// Updated.
        /// </summary>
        public bool OptionsUpdated { get; set; }

        /// <summary>
        /// Fallback library used by FromPoco and CheckLicence when ApplicationModel is null;
        /// otherwise the application model's library is used.
        /// </summary>
        private ICalculationLibrary calculationLibrary;
        public ICalculationLibrary CalculationLibrary
        {
            get
            {
                return calculationLibrary;
            }
            set
            {
                calculationLibrary = value;
            }
        }

        /// <summary>
        /// Holds the wrapped calculation's FRef after FromPoco, is saved as PelrevoFRef, and is
        /// passed to CreateInstance by Clone.
        /// </summary>
        public string RefNo { get; set; }

        private bool isTemplate;
        public bool IsTemplate
        {
            get { return isTemplate; }
            set { isTemplate = value; }
        }

        /// <summary>
        /// Each read builds a new clone, so it returns null whenever Clone fails.
        /// </summary>
        public Calculation Copy
        {
            get { return Clone(); }
        }

        /// <summary>
        /// CanSave picks the label: a savable calculation gets the base name plus the template
        /// marker, reference, title and Id, and any other is labelled as a workbook calculation;
        /// the setter ignores the value.
        /// </summary>
        public override string Name
        {
            get
            {
                if (CanSave)
                    return base.Name + "Calculation " + (IsTemplate ? "Template " : "") + RefNo + " " + Title + " " + Id;
                else
                    return "Workbook Calculation " + RefNo + " " + Title;
            }
            set { }
        }

        /// <summary>
        /// Built once on first read and kept; later refreshes go through RunReportCommand on this
        /// same view model.
        /// </summary>
        private BaseReportViewModel reportVM;
        public BaseReportViewModel Report
        {
            get
            {
                if (reportVM == null)
                {
                    // The report's first parameter carries this calculation, and the report runs
                    // as soon as it is created, so the first read of Report already produces
                    // output; ApplicationModel and its Host must be set beforehand.
                    IReport report = new FlocalcReport();
                    report.Host = ApplicationModel.Host;
                    ((List<BaseReportParameter>)report.Parameters)[0].Value = this;
                    reportVM = new BaseReportViewModel(report);
                    reportVM.RunReportCommand.Execute(null);
                }
                return reportVM;
            }
        }

        /// <summary>
        /// Setting raises a change on every write, even when the value is unchanged;
        /// StartIsCalculating and FinishIsCalculating are the only writers in this class.
        /// </summary>
        private bool isCalculating;
        public bool IsCalculating
        {
            get
            {
                return isCalculating;
            }
            set
            {
                isCalculating = value;
                OnPropertyChanged("IsCalculating");
            }
        }

        private ICalculation pelrevoCalculation;
        public ICalculation PelrevoCalculation
        {
            get
            {
                return pelrevoCalculation;
            }
            // Besides storing the calculation, the setter subscribes PropertyChangedListener, so
            // every later change on the wrapped calculation marks this object dirty; a null value
            // makes the subscription throw.
            private set
            {
                pelrevoCalculation = value;
                pelrevoCalculation.PropertyChanged += PropertyChangedListener;
            }
        }

        /// <summary>
        /// Only the Date part of LastModified is used, so the printed time is always midnight
        /// whatever time the calculation was modified.
        /// </summary>
        public string PelrevoRevisionWithDate
        {
            get
            {
                return PelrevoCalculation.Revision.ToString() + " (Last Modified: " + PelrevoCalculation.LastModified.Date.ToString() + ")";
            }
        }

        //Helper Functions
        public bool HasOptions
        {
            // Each Has* check is false both when the group collection is null and when it is
            // empty; RefreshHasGroups raises all six names whenever the wrapped calculation
            // changes.
            get { return pelrevoCalculation.OptionGroups != null && pelrevoCalculation.OptionGroups.Count > 0; }
        }

        public bool HasInputs
        {
            get { return pelrevoCalculation.InputGroups != null && pelrevoCalculation.InputGroups.Count > 0; }
        }

        public bool HasConstants
        {
            get { return pelrevoCalculation.ConstantGroups != null && pelrevoCalculation.ConstantGroups.Count > 0; }
        }

        public bool HasIntermediates
        {
            get { return pelrevoCalculation.IntermediateGroups != null && pelrevoCalculation.IntermediateGroups.Count > 0; }
        }

        public bool HasOutputs
        {
            get { return pelrevoCalculation.OutputGroups != null && pelrevoCalculation.OutputGroups.Count > 0; }
        }

        public bool HasWarnings
        {
            get
            {
                // Unlike the other checks, reading this also overwrites showWarnings and raises
                // ShowWarnings, so each read resets the warnings section's visibility to whether
                // warnings exist, without running the report since the field is set directly.
                bool result = pelrevoCalculation.WarningGroups != null && pelrevoCalculation.WarningGroups.Count > 0;
                showWarnings = result;
                OnPropertyChanged("ShowWarnings");
                return result;
            }
        }

        //Private Members
        private string title;

        /// <summary>
        /// Written through the LastModified property by every IsDirty write, so it records the last
        /// time the dirty flag was set, whether to true or false.
        /// </summary>
        private DateTime lastModified;

        /// <summary>
        /// From preparedBy to userNotes, each property setter raises its change and sets both
        /// IsDirty and ReportIsDirty; the constructor writes preparedBy directly to skip that.
        /// </summary>
        private string preparedBy;

        private string site;

        private string tag;

        private string client;

        private string dataRef;

        private string description;

        private string userNotes;

        /// <summary>
        /// Written directly by FromPoco, which avoids the Opc setter's notification and group
        /// rebuild while loading.
        /// </summary>
        private bool opc;

        /// <summary>
        /// OutputItems, CompareAgainstItems, ComparisonResultItems, ComparisonTolerances,
        /// QualityFlagItems, Precisions and DecimalPlaces are keyed by the bare output Id and
        /// shared by intermediates and outputs, so items with the same Id share entries.
        /// InputSources is keyed by the composite id from GetFlocalcInputId and holds either an
        /// OpcItem or another source object.
        /// </summary>
        private Dictionary<string, string> outputSources;
        private Dictionary<string, object> inputSources;
        private Dictionary<string, OpcItem> inputItems;
        private Dictionary<string, OpcItem> intermediateItems;
        private Dictionary<string, OpcItem> outputItems;
        private Dictionary<string, OpcItem> compareAgainstItems;
        private Dictionary<string, OpcItem> comparisonResultItems;
        private Dictionary<string, double> comparisonTolerances;
        private Dictionary<string, OpcItem> qualityFlagItems;
        private Dictionary<string, Precision> precisions;
        private Dictionary<string, int> decimalPlaces;

        /// <summary>
        /// These internal accessors hand out the live dictionaries, so writes through them change
        /// what ToPoco saves.
        /// </summary>
        internal Dictionary<string, OpcItem> IntermediateItems
        {
            get { return intermediateItems; }
        }

        internal Dictionary<string, OpcItem> OutputItems
        {
            get { return outputItems; }
        }

        internal Dictionary<string, OpcItem> CompareAgainstItems
        {
            get { return compareAgainstItems; }
        }

        internal Dictionary<string, OpcItem> ComparisonResultItems
        {
            get { return comparisonResultItems; }
        }

        internal Dictionary<string, double> ComparisonTolerances
        {
            get { return comparisonTolerances; }
        }

        internal Dictionary<string, OpcItem> QualityFlagItems
        {
            get { return qualityFlagItems; }
        }

        internal Dictionary<string, Precision> Precisions
        {
            get { return precisions; }
        }

        internal Dictionary<string, int> DecimalPlaces
        {
            get { return decimalPlaces; }
        }

        internal Dictionary<string, object> InputSources
        {
            get { return inputSources; }
        }

        //Summary Header Properties
        public string Title
        {
            // Assigning Title neither raises a change nor marks the calculation dirty;
            // Description's setter raises Title as well.
            get { return title; }
            set
            {
                title = value;
            }
        }

        /// <summary>
        /// Reads through to the wrapped calculation and gives 0 when none is set; the setter
        /// discards its value.
        /// </summary>
        public int Revision
        {
            get
            {
                if (PelrevoCalculation != null)
                {
                    return PelrevoCalculation.Revision;
                }

                return 0;
            }
            set { }
        }

        /// <summary>
        /// Raises the change but does not mark the calculation dirty, which lets FromPoco restore
        /// the saved time after the dirty flag is cleared.
        /// </summary>
        public DateTime LastModified
        {
            get { return lastModified; }
            set
            {
                lastModified = value;
                OnPropertyChanged("LastModified");
            }
        }

        public string PreparedBy
        {
            get { return preparedBy; }
            set
            {
                preparedBy = value;
                OnPropertyChanged("PreparedBy");
                IsDirty = true;
                ReportIsDirty = true;
            }
        }

        public string Site
        {
            get { return site; }
            set
            {
                site = value;
                OnPropertyChanged("Site");
                IsDirty = true;
                ReportIsDirty = true;
            }
        }

        public string Tag
        {
            get { return tag; }
            set
            {
                tag = value;
                OnPropertyChanged("Tag");
                IsDirty = true;
                ReportIsDirty = true;
            }
        }

        public string Client
        {
            get { return client; }
            set
            {
                client = value;
                OnPropertyChanged("Client");
                IsDirty = true;
                ReportIsDirty = true;
            }
        }

        public string DataRef
        {
            get { return dataRef; }
            set
            {
                dataRef = value;
                OnPropertyChanged("DataRef");
                IsDirty = true;
                ReportIsDirty = true;
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged("Description");
                OnPropertyChanged("Title");
                IsDirty = true;
                ReportIsDirty = true;
            }
        }

        public string UserNotes
        {
            get { return userNotes; }
            set
            {
                userNotes = value;
                OnPropertyChanged("UserNotes");
                IsDirty = true;
                ReportIsDirty = true;
            }
        }

        public bool Opc
        {
            get { return opc; }
            set
            {
                opc = value;
                OnPropertyChanged("Opc");
                // Dropping the cached wrappers makes the next read of each group list rebuild
                // them, and the warnings cache is cleared too; changing Opc does not mark the
                // calculation dirty.
                RefreshGroups();
            }
        }

        private List<FlocalcInputGroup> inputGroups;
        public List<FlocalcInputGroup> InputGroups
        {
            get
            {
                // Built once from the wrapped calculation and reused until a reset sets the field
                // back to null; when nothing has been built and there is no wrapped calculation,
                // the getter returns null.
                if (inputGroups == null && pelrevoCalculation != null)
                {
                    inputGroups = new List<FlocalcInputGroup>();

                    foreach (IInputGroup i in PelrevoCalculation.InputGroups)
                    {
                        var fig = new FlocalcInputGroup(this, i);

                        // Groups without a name are shown as "Inputs"; the same rule gives
                        // "Intermediates" and "Outputs" below.
                        if (string.IsNullOrWhiteSpace(fig.Name))
                        {
                            fig.Name = "Inputs";
                        }

                        inputGroups.Add(fig);
                    }
                }

                return inputGroups;
            }
        }

        public List<FlocalcInput> Inputs
        {
            get
            {
                // A new flat list is built on every read, in group order and then item order, so
                // adding to it does not change the groups.
                var inputs = new List<FlocalcInput>();

                InputGroups.ForEach(ig => inputs.AddRange(ig.Inputs));

                return inputs;
            }
        }

        private List<FlocalcOutputGroup> intermediateGroups;
        public List<FlocalcOutputGroup> IntermediateGroups
        {
            get
            {
                if (intermediateGroups == null && pelrevoCalculation != null)
                {
                    intermediateGroups = new List<FlocalcOutputGroup>();

                    foreach (IOutputGroup i in PelrevoCalculation.IntermediateGroups)
                    {
                        FlocalcOutputGroup fig = new FlocalcOutputGroup(this, i);

                        if (string.IsNullOrWhiteSpace(fig.Name))
                        {
                            fig.Name = "Intermediates";
                        }

                        intermediateGroups.Add(fig);
                    }
                }

                return intermediateGroups;
            }
        }

        public List<FlocalcOutput> Intermediates
        {
            get
            {
                var intermediates = new List<FlocalcOutput>();

                IntermediateGroups.ForEach(ig => intermediates.AddRange(ig.Outputs));

                return intermediates;
            }
        }

        private List<FlocalcOutputGroup> outputGroups;
        public List<FlocalcOutputGroup> OutputGroups
        {
            get
            {
                if (outputGroups == null && pelrevoCalculation != null)
                {
                    outputGroups = new List<FlocalcOutputGroup>();

                    foreach (IOutputGroup i in PelrevoCalculation.OutputGroups)
                    {
                        FlocalcOutputGroup fig = new FlocalcOutputGroup(this, i);

                        if (string.IsNullOrWhiteSpace(fig.Name))
                        {
                            fig.Name = "Outputs";
                        }

                        outputGroups.Add(fig);
                    }
                }

                return outputGroups;
            }
        }

        public List<FlocalcOutput> Outputs
        {
            get
            {
                var outputs = new List<FlocalcOutput>();

                OutputGroups.ForEach(ig => outputs.AddRange(ig.Outputs));

                return outputs;
            }
        }

        /// <summary>
        /// Unlike the group lists, this cache is filled even when WarningGroups is null, leaving an
        /// empty list rather than null.
        /// </summary>
        private List<WarningItem> warnings;
        public List<WarningItem> Warnings
        {
            get
            {
                if (warnings == null && pelrevoCalculation != null)
                {
                    warnings = new List<WarningItem>();

                    if (pelrevoCalculation.WarningGroups != null)
                    {
                        foreach (IWarningGroup wg in PelrevoCalculation.WarningGroups)
                        {
                            foreach (IWarning i in wg.Warnings)
                            {
                                // Each warning keeps a reference to its group along with its
                                // parameter name and description.
                                warnings.Add(new WarningItem() { WarningGroup = wg, ParameterName = i.ParameterName, Description = i.Description });
                            }
                        }
                    }
                }

                // Duplicates are removed on every read by Description, keeping the first item of
                // each description; for example A in group 1, B in group 1 and A again in group 2
                // give two items, the A from group 1 and B. The cache keeps all entries, and a new
                // list is returned each time.
                var distinctWarnings = warnings.GroupBy(x => x.Description).Select(x => x.First()).ToList();

                return distinctWarnings;
            }
        }

        /// <summary>
        /// Selection flags of the workbook tabs: selecting intermediates, outputs or warnings
        /// starts a calculation, and selecting the report reruns it only when ReportIsDirty is set.
        /// </summary>
        private bool reportIsSelected;

        private bool intermediatesIsSelected;
        private bool outputsIsSelected;
        private bool warningsIsSelected;

        /// <summary>
        /// Set by the header setters, the listener and the precision commands; when the report tab
        /// is selected, setting it true reruns the report at once through ReportIsSelected.
        /// </summary>
        private bool reportIsDirty;

        /// <summary>
        /// Resets all four caches so bound views re-read and rebuild them; the Has* flags are not
        /// raised here.
        /// </summary>
        internal void RefreshGroups()
        {
            inputGroups = null;
            OnPropertyChanged("InputGroups");

            intermediateGroups = null;
            OnPropertyChanged("IntermediateGroups");

            outputGroups = null;
            OnPropertyChanged("OutputGroups");

            warnings = null;
            OnPropertyChanged("Warnings");
        }

        /// <summary>
        /// Only notifies; each getter recomputes its value when a binding reads it, and reading
        /// HasWarnings also resets ShowWarnings.
        /// </summary>
        private void RefreshHasGroups()
        {
            OnPropertyChanged("HasOptions");
            OnPropertyChanged("HasInputs");
            OnPropertyChanged("HasConstants");
            OnPropertyChanged("HasIntermediates");
            OnPropertyChanged("HasOutputs");
            OnPropertyChanged("HasWarnings");
        }

        /// <summary>
        /// Visibility of the report sections; the public setters rerun the report on change, so
        /// internal code writes these fields directly.
        /// </summary>
        private bool showOptions;
        private bool showInputs;
        private bool showConstants;
        private bool showIntermediates;
        private bool showOutputs;
        private bool showWarnings;

        /// <summary>
        /// Called at construction and after FromPoco, so each section starts visible exactly when
        /// its group collection is non-empty.
        /// </summary>
        private void RefreshShowGroups()
        {
            showOptions = HasOptions;
            showInputs = HasInputs;
            showIntermediates = HasIntermediates;
            showOutputs = HasOutputs;
            showConstants = HasConstants;
            showWarnings = HasWarnings;
        }

        /// <summary>
        /// Runs for every change raised by the wrapped calculation: it marks this object dirty,
        /// which also stamps LastModified, and re-announces the Has* flags before handling the
        /// specific property.
        /// </summary>
        private void PropertyChangedListener(object o, PropertyChangedEventArgs args)
        {
            IsDirty = true;
            RefreshHasGroups();

            // Checked apart from the chain below, since an options change only needs the next
            // calculation to run, not a rebuilt wrapper list.
            if (args.PropertyName.Equals("OptionGroups"))
            {
                OptionsUpdated = true;
            }

            // Only the group list that changed is dropped and re-announced; the other cached
            // wrappers are kept.
            if (args.PropertyName.Equals("InputGroups"))
            {
                inputGroups = null;
                OnPropertyChanged("InputGroups");
            }
            else if (args.PropertyName.Equals("IntermediateGroups"))
            {
                intermediateGroups = null;
                OnPropertyChanged("IntermediateGroups");
            }
            else if (args.PropertyName.Equals("OutputGroups"))
            {
                outputGroups = null;
                OnPropertyChanged("OutputGroups");
            }
            else if (args.PropertyName.Equals("WarningGroups"))
            {
                warnings = null;
                OnPropertyChanged("Warnings");
            }

            // Done last so that, when the report tab is selected, the report reruns after the
            // caches have been reset.
            ReportIsDirty = true;
        }

        /// <summary>
        /// These helpers walk the cached wrapper groups in order and apply the action to each item;
        /// the precision commands use them.
        /// </summary>
        private void ForEachOutput(Action<FlocalcOutput> action)
        {
            foreach (var og in OutputGroups)
            {
                foreach (var o in og.Outputs)
                {
                    action(o);
                }
            }
        }

        private void ForEachIntermediate(Action<FlocalcOutput> action)
        {
            foreach (var og in IntermediateGroups)
            {
                foreach (var o in og.Outputs)
                {
                    action(o);
                }
            }
        }

        //For Workbook Calculations
        public bool IntermediatesIsSelected
        {
            get { return intermediatesIsSelected; }
            set
            {
                // Setting true runs a non-forced Calculate, which does nothing while a calculation
                // is running or when nothing has changed; setting false only stores the flag.
                intermediatesIsSelected = value;
                if (value)
                {
                    Calculate();
                }
            }
        }

        public bool OutputsIsSelected
        {
            get { return outputsIsSelected; }
            set
            {
                outputsIsSelected = value;
                if (value)
                {
                    Calculate();
                }
            }
        }

        public bool WarningsIsSelected
        {
            get { return warningsIsSelected; }
            set
            {
                warningsIsSelected = value;
                if (value)
                {
                    Calculate();
                }
            }
        }

        public bool ReportIsSelected
        {
            get { return reportIsSelected; }
            set
            {
                reportIsSelected = value;
                if (value)
                {
                    // Clearing ReportIsDirty here re-enters its setter with false, which does no
                    // further work, so the report does not run twice.
                    if (ReportIsDirty)
                    {
                        Report.RunReportCommand.Execute(null);
                        ReportIsDirty = false;
                    }
                }
            }
        }

        public bool ReportIsDirty
        {
            get { return reportIsDirty; }
            set
            {
                reportIsDirty = value;
                // With the report tab selected, marking dirty goes straight through
                // ReportIsSelected, which runs the report and sets the flag back to false; with
                // the tab not selected, the flag stays true until the tab is selected.
                if (value && ReportIsSelected)
                {
                    ReportIsSelected = true;
                }
            }
        }

        public bool ShowOptions
        {
            get { return showOptions; }
            set
            {
                // The report reruns only on an actual change, with this calculation as the command
                // parameter; setting the same value again does nothing.
                bool updateReport = showOptions != value;
                showOptions = value;
                if (updateReport)
                {
                    Report.RunReportCommand.Execute(this);
                }
            }
        }

        public bool ShowInputs
        {
            get { return showInputs; }
            set
            {
                bool updateReport = showInputs != value;
                showInputs = value;
                if (updateReport)
                {
                    Report.RunReportCommand.Execute(this);
                }
            }
        }

        public bool ShowConstants
        {
            get { return showConstants; }
            set
            {
                bool updateReport = showConstants != value;
                showConstants = value;
                if (updateReport)
                {
                    Report.RunReportCommand.Execute(this);
                }
            }
        }

        public bool ShowIntermediates
        {
            get { return showIntermediates; }
            set
            {
                bool updateReport = showIntermediates != value;
                showIntermediates = value;
                if (updateReport)
                {
                    Report.RunReportCommand.Execute(this);
                }
            }
        }

        public bool ShowOutputs
        {
            get { return showOutputs; }
            set
            {
                bool updateReport = showOutputs != value;
                showOutputs = value;
                if (updateReport)
                {
                    Report.RunReportCommand.Execute(this);
                }
            }
        }

        public bool ShowWarnings
        {
            get { return showWarnings; }
            set
            {
                bool updateReport = showWarnings != value;
                showWarnings = value;
                if (updateReport)
                {
                    Report.RunReportCommand.Execute(this);
                }
            }
        }

        public override bool IsDirty
        {
            get
            {
                return base.IsDirty;
            }
            set
            {
                // Every write, including setting false, stamps LastModified with the current time
                // before the base flag changes; FromPoco writes base.IsDirty to avoid that stamp.
                LastModified = DateTime.Now;
                base.IsDirty = value;
            }
        }

        /// <summary>
        /// Both server lists come straight from the host on each read, so ApplicationModel and its
        /// Host must be set.
        /// </summary>
        public ObservableCollection<IOpcServer> OpcServers
        {
            get
            {
                return ApplicationModel.Host.OpcServers;
            }
        }

        public ObservableCollection<IOpcServer> DataCollectorServers
        {
            get
            {
                return ApplicationModel.Host.DataCollectorServers;
            }
        }


        /// <summary>
        /// Builds a new combined collection on each read, with OPC servers first and data collector
        /// servers after them.
        /// </summary>
        public ObservableCollection<IOpcServer> OpcServersAll
        {
            get
            {
                List<IOpcServer> servers = new List<IOpcServer>();
                if (OpcServers != null && OpcServers.Any())
                {
                    servers.AddRange(OpcServers);
                }
                if (DataCollectorServers != null && DataCollectorServers.Any())
                {
                    foreach (var s in DataCollectorServers)
                    {
                        // Each data collector server is cast to OpcServerWrapper and all its items
                        // get DataType DateTime, so reading this property also changes those items
                        // in place; a server of another type makes the cast throw.
                        foreach (var item in ((OpcServerWrapper)s).ItemList)
                        {
                            item.DataType = DataTypeFilter.DateTime;
                        }
                    }
                    servers.AddRange(DataCollectorServers);
                }
                return new ObservableCollection<IOpcServer>(servers);
            }
        }

        /// <summary>
        /// Sets the OutputSourcesTree of every input in every group to null.
        /// </summary>
        public void ResetOutputTreeSourcesTrees()
        {
            foreach (var ig in this.InputGroups)
            {
                foreach (var input in ig.Inputs)
                {
                    input.OutputSourcesTree = null;
                }
            }
        }

        /// <summary>
        /// Counts running calculations so that forced overlapping runs keep IsCalculating true
        /// until the last one ends; for example two forced runs give a count of 2, the first finish
        /// leaves 1 and still calculating, and the second brings it to 0 and clears the flag.
        /// </summary>
        private int isCalculatingCount = 0;
        public void StartIsCalculating()
        {
            isCalculatingCount++;
            IsCalculating = true;
        }

        /// <summary>
        /// Each call must pair with one StartIsCalculating; Calculate keeps that pairing through
        /// its finally block.
        /// </summary>
        public void FinishIsCalculating()
        {
            isCalculatingCount--;
            if (isCalculatingCount == 0)
            {
                IsCalculating = false;
            }
        }

        /// <summary>
        /// Recalculates, forced past any running calculation, only when a result tab is shown and
        /// either options changed or some input reports Updated; the report tab alone does not
        /// trigger it.
        /// </summary>
        public void CheckRecalculate()
        {
            if ((IntermediatesIsSelected || OutputsIsSelected || WarningsIsSelected)
                && (OptionsUpdated || Inputs.Exists(fi => fi.Updated)))
            {
                Calculate(true);
            }
        }

        public void Calculate()
        {
            Calculate(false);
        }

        /// <summary>
        /// Inside a workbook the whole decision, including force, is left to the workbook.
        /// </summary>
        public void Calculate(bool force)
        {
            if (Workbook != null)
            {
                Workbook.Calculate(force);
            }
            else
            {
                // A non-forced call is dropped while a calculation runs; force queues another
                // background job alongside it.
                if (!IsCalculating || force)
                {
                    // This check runs on the calling thread before queueing; PelrevoCalculate
                    // checks the same condition again on the background thread.
                    if (OptionsUpdated || Inputs.Exists(fi => fi.Updated))
                    {
                        //just make sure this is set to true
                        StartIsCalculating();
                        // The job is queued only after StartIsCalculating, so IsCalculating is
                        // already true when Calculate returns, and a second non-forced call is
                        // dropped.
                        ApplicationModel.Host.QueueBackgroundJob(() =>
                        {
                            try
                            {
                                PelrevoCalculate();
                            }
                            finally
                            {
                                // The finally block marshals back through the dispatcher, so the
                                // counter is decremented and output changes are raised on the UI
                                // thread even when PelrevoCalculate throws.
                                ApplicationModel.Host.Dispatcher.Invoke(() =>
                                {
                                    FinishIsCalculating();
                                    FireOutputChanges();
                                });
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Calls UpdateSource on each input of every group, in group order.
        /// </summary>
        public void UpdateInputSources()
        {
            foreach (var input in Inputs)
            {
                input.UpdateSource();
            }
        }

        /// <summary>
        /// Raises changes for intermediates first and then outputs, the same order in which
        /// PelrevoCalculate evaluates them.
        /// </summary>
        public void FireOutputChanges()
        {
            foreach (var output in Intermediates)
            {
                output.FireChanges();
            }

            foreach (var output in Outputs)
            {
                output.FireChanges();
            }
        }

        /// <summary>
        /// Runs on the background thread. Nothing is computed unless an option has changed or at
        /// least one input reports Updated. Inputs are pushed into the library first, then intermediates are evaluated
        /// before outputs, so the outputs read already computed intermediate values.
        /// </summary>
        public void PelrevoCalculate()
        {
            if (OptionsUpdated || Inputs.Exists(fi => fi.Updated))
            {
                double val;

                foreach (var ig in InputGroups)
                {
                    ig.UpdatePelrevoInputs();
                }

                // Cleared after the inputs are pushed but before any output is read, so an option
                // change raised during evaluation sets it again.
                OptionsUpdated = false;

                foreach (var output in Intermediates)
                {
                    // The value itself is discarded; only the read matters, after which the
                    // wrapper is flagged as calculated.
                    val = output.PelrevoOutput.Value; //This does the calculation
                    output.HasCalculated = true;
                }

                foreach (var output in Outputs)
                {
                    val = output.PelrevoOutput.Value; //This does the calculation
                    output.HasCalculated = true;
                }
            }
        }

        /// <summary>
        /// Creates a fresh instance from the library by RefNo and copies the header fields. It then
        /// copies option values by matching group and option Ids, and input values and units by
        /// input Id. OPC links, precisions, tolerances and input sources are not copied. Any
        /// exception goes to ExceptionHandler and the result is null.
        /// </summary>
        public Calculation Clone()
        {
            try
            {
                Calculation copy = new Calculation(ApplicationModel.CalculationLibrary.PelrevoLibrary.CreateInstance(RefNo));
                copy.ApplicationModel = ApplicationModel;
                copy.RefNo = this.RefNo;
                copy.Title = this.Title;
                // These assignments go through the property setters, so the copy ends up dirty
                // with LastModified set to now.
                copy.PreparedBy = this.PreparedBy;
                copy.Site = this.Site;
                copy.Tag = this.Tag;
                copy.Client = this.Client;
                copy.DataRef = this.DataRef;
                copy.Description = this.Description;
                copy.UserNotes = this.UserNotes;

                //Copy Options
                List<IOptionGroup> optionGroupsLeft
                    = new List<IOptionGroup>(PelrevoCalculation.OptionGroups);

                // Each old group is matched by Id against the new groups; a match is removed from
                // the list and the scan restarts at 0, while i also advances once for each new
                // group that does not match. The loop stops when i reaches the count still left.
                // Example: old A and B, new A' and B': A matches at once and is removed; B skips
                // A' (i becomes 1), matches B' and is removed, leaving an empty list.
                for (int i = 0; (optionGroupsLeft.Count > 0) && (i < optionGroupsLeft.Count);)
                {
                    IOptionGroup oldOptionGroup = optionGroupsLeft[i];

                    foreach (var newGroup in copy.PelrevoCalculation.OptionGroups)
                    {
                        List<IOption> optionsToCheck
                            = new List<IOption>(newGroup.Options);
                        if (newGroup.Id.Equals(oldOptionGroup.Id))
                        {
                            foreach (var oldOption in oldOptionGroup.Options)
                            {
                                // An old option whose Id the new group lacks makes Find return
                                // null and the assignment throw, which sends Clone to its catch
                                // and returns null.
                                optionsToCheck
                                    .Find(o => o.Id.Equals(oldOption.Id)).Value = oldOption.Value;
                            }
                            optionGroupsLeft.Remove(oldOptionGroup);
                            i = 0;
                            break;
                        }
                        i++;
                    }
                }

                //Copy Inputs
                List<IInput> inputs = new List<IInput>();

                foreach (IInputGroup ig in this.PelrevoCalculation.InputGroups)
                {
                    inputs.AddRange(ig.Inputs);
                }

                // For each source input every group of the copy is searched; break leaves only the
                // inner loop, so the same Id in several groups is set in each of them.
                foreach (IInput i in inputs)
                {
                    foreach (IInputGroup ig in copy.PelrevoCalculation.InputGroups)
                    {
                        foreach (IInput j in ig.Inputs)
                        {
                            if (j.Id.Equals(i.Id))
                            {
                                j.Value = i.Value;
                                j.Units = i.Units;

                                break;
                            }
                        }
                    }
                }

                return copy;
            }
            catch (Exception e)
            {
                // The failure is reported through ExceptionHandler and callers see null, which
                // CopyToNewCommand checks.
                ExceptionHandler.Handle(e);
                return null;
            }
        }

        /// <summary>
        /// Composite key for InputSources; for example calculation id G, group "g1" and input "p"
        /// give "G_Input_g1_p".
        /// </summary>
        private string GetFlocalcInputId(IInputGroup group, IInput input)
        {
            return CalculationId.ToString() + "_Input_" + group.Id + "_" + input.Id;
        }

        /// <summary>
        /// Looks up the details by CRef in the application model's library, or in
        /// CalculationLibrary when there is no model; true only when an entry exists and is not
        /// Locked, so an unknown reference counts as unlicensed.
        /// </summary>
        private bool CheckLicence(string calculationReference)
        {
            ICalculationDetails d;

            if (ApplicationModel != null)
            {
                d = ApplicationModel.CalculationLibrary.PelrevoLibrary.AllCalculations.ToList()
                        .Find(cd => cd.CRef.Equals(calculationReference));
            }
            else
            {
                d = CalculationLibrary.AllCalculations.ToList()
                        .Find(cd => cd.CRef.Equals(calculationReference));
            }
            if (d != null && !d.Locked)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads saved state in this order: header fields, a new engine instance from PelrevoCRef,
        /// option values, input values, units and sources, and then intermediate and output units,
        /// precisions, tolerances and OPC links. Problems with single items are collected as
        /// messages in the returned list instead of stopping the load. A failure to create the
        /// instance is thrown. At the end the dirty flag is cleared and the saved LastModified
        /// restored.
        /// </summary>
        public List<string> FromPoco(Poco.Calculation calculationModel)
        {
            List<string> result = new List<string>();

            // CalculationId must be set before any input source is stored, because the source keys
            // are built from it.
            this.CalculationId = calculationModel.CalculationId;
            IsTemplate = calculationModel.IsTemplate;
            this.LastModified = calculationModel.LastModified;
            Title = calculationModel.Title;
            PreparedBy = calculationModel.PreparedBy;
            Site = calculationModel.Site;
            Tag = calculationModel.Tag;
            Client = calculationModel.Client;
            DataRef = calculationModel.DataRef;
            Description = calculationModel.Description;
            UserNotes = calculationModel.UserNotes;
            opc = calculationModel.Opc;

            try
            {
                // The instance comes from the application model's library when there is one and
                // from CalculationLibrary otherwise; assigning it subscribes
                // PropertyChangedListener.
                if (ApplicationModel != null)
                {
                    PelrevoCalculation = ApplicationModel.CalculationLibrary.PelrevoLibrary.CreateInstance(calculationModel.PelrevoCRef);
                }
                else
                {
                    PelrevoCalculation = CalculationLibrary.CreateInstance(calculationModel.PelrevoCRef);
                }
            }
            catch (Exception e)
            {
                // When creation fails, an unlicensed or unknown reference is reported as
                // NotLicencedException; otherwise the caught exception is thrown again.
                if (!CheckLicence(calculationModel.PelrevoCRef))
                {
                    throw new NotLicencedException(calculationModel.PelrevoCRef);
                }
                throw e;
            }

            // RefNo is taken from the created instance, not from the saved PelrevoFRef.
            RefNo = pelrevoCalculation.FRef;

            // Uses the same restart scheme as Clone: a matched group is removed from
            // calculationModel.OptionGroups, and index is set to -1 so the increment brings it
            // back to 0; an unmatched group only moves index on. The caller's Poco option groups
            // therefore lose every group that matched.
            int index = 0;

            try
            {
                while (calculationModel.OptionGroups.Count > 0 && index < calculationModel.OptionGroups.Count)
                {
                    Poco.OptionGroup oldOptionGroup = calculationModel.OptionGroups[index];

                    foreach (var newGroup in PelrevoCalculation.OptionGroups)
                    {
                        List<IOption> optionsToCheck
                            = new List<IOption>(newGroup.Options);
                        if (newGroup.Id.Equals(oldOptionGroup.Id))
                        {
                            foreach (var oldOption in oldOptionGroup.Options)
                            {
                                optionsToCheck
                                    .Find(o => o.Id.Equals(oldOption.Id)).Value = oldOption.Value;
                            }
                            calculationModel.OptionGroups.Remove(oldOptionGroup);
                            index = -1;
                            break;
                        }
                    }
                    index++;
                }
            }
            catch (Exception)
            {
                // One exception, for example an option Id the new group lacks, stops the rest of
                // the option import and adds a single message.
                result.Add("Error importing some options");
            }

            List<Poco.Input> inputs = new List<Poco.Input>();

            foreach (Poco.InputGroup ig in calculationModel.InputGroups)
            {
                inputs.AddRange(ig.Inputs);
            }


            // Inputs are matched by Id across all engine groups; break leaves only the inner loop,
            // so later groups are searched too.
            foreach (Poco.Input i2 in inputs)
            {
                foreach (IInputGroup ig in PelrevoCalculation.InputGroups)
                {
                    foreach (IInput input in ig.Inputs)
                    {
                        if (input.Id.Equals(i2.Id))
                        {
                            try
                            {
                                input.Value = i2.Value;
                                // Saved units have the form TypeName.Value written by ToPoco, and
                                // only the part after the first dot is parsed against the input's
                                // current unit type; for example "LengthUnits.Metre" has its dot
                                // at index 11, so "Metre" is parsed. A string without a dot gives
                                // IndexOf -1 and is parsed whole.
                                input.Units = (Enum)Enum.Parse(input.Units.GetType(),
                                    i2.Units.Substring(i2.Units.IndexOf(".") + 1));

                                if (i2.Source != null)
                                {
                                    // A saved OPC source is converted from the Poco OpcItem to a
                                    // live OpcItem with the same host, server, path and name; any
                                    // other source object is stored as it is.
                                    if (i2.Source.GetType().Equals(typeof(Poco.OpcItem)))
                                    {
                                        Poco.OpcItem oldOpcItem = (Poco.OpcItem)i2.Source;
                                        OpcItem newOpcItem = new OpcItem()
                                        {
                                            Host = oldOpcItem.Host,
                                            Server = oldOpcItem.Server,
                                            Path = oldOpcItem.Path,
                                            Name = oldOpcItem.Name
                                        };
                                        InputSources[GetFlocalcInputId(ig, input)] = newOpcItem;
                                    }
                                    else
                                    {
                                        InputSources[GetFlocalcInputId(ig, input)] = i2.Source;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // A failure in value, units or source affects only this input and
                                // adds a message naming its Id.
                                result.Add(string.Format("Error importing inputs : {0}", i2.Id));
                            }

                            break;
                        }
                    }
                }
            }

            List<Poco.Intermediate> intermediates = new List<Poco.Intermediate>();

            foreach (Poco.IntermediateGroup ig in calculationModel.IntermediateGroups)
            {
                intermediates.AddRange(ig.Intermediates);
            }


            foreach (Poco.Intermediate i2 in intermediates)
            {
                foreach (IOutputGroup ig in PelrevoCalculation.IntermediateGroups)
                {
                    foreach (IOutput i in ig.Outputs)
                    {
                        if (i.Id.Equals(i2.Id))
                        {
                            try
                            {
                                // Units, precision and decimal places share one try, so a units
                                // failure also skips the precision and decimal places of this
                                // item.
                                i.Units = (Enum)Enum.Parse(i.Units.GetType(),
                                   i2.Units.Substring(i2.Units.IndexOf(".") + 1));
                                Precisions[i2.Id] = (Precision)Enum.Parse(typeof(Precision), i2.Precision);
                                DecimalPlaces[i2.Id] = i2.DecimalPlaces;
                            }
                            catch (Exception)
                            {
                                result.Add(string.Format("Error importing intermediates : {0}", i2.Id));
                            }

                            // The tolerance and the OPC links are set outside the try, so they are
                            // imported even when units or precision failed.
                            ComparisonTolerances[i2.Id] = i2.Tolerance;

                            if (i2.OpcOutput != null)
                            {
                                // An intermediate's OPC output is stored in OutputItems under its
                                // bare Id, the same dictionary outputs use.
                                OutputItems[i2.Id] = new OpcItem()
                                {
                                    Host = i2.OpcOutput.Host,
                                    Server = i2.OpcOutput.Server,
                                    Path = i2.OpcOutput.Path,
                                    Name = i2.OpcOutput.Name
                                };
                            }

                            if (i2.OpcCompareAgainst != null)
                            {
                                CompareAgainstItems[i2.Id] = new OpcItem()
                                {
                                    Host = i2.OpcCompareAgainst.Host,
                                    Server = i2.OpcCompareAgainst.Server,
                                    Path = i2.OpcCompareAgainst.Path,
                                    Name = i2.OpcCompareAgainst.Name
                                };
                            }

                            if (i2.OpcComparisonResult != null)
                            {
                                ComparisonResultItems[i2.Id] = new OpcItem()
                                {
                                    Host = i2.OpcComparisonResult.Host,
                                    Server = i2.OpcComparisonResult.Server,
                                    Path = i2.OpcComparisonResult.Path,
                                    Name = i2.OpcComparisonResult.Name
                                };
                            }

                            if (i2.OpcQualityFlag != null)
                            {
                                QualityFlagItems[i2.Id] = new OpcItem()
                                {
                                    Host = i2.OpcQualityFlag.Host,
                                    Server = i2.OpcQualityFlag.Server,
                                    Path = i2.OpcQualityFlag.Path,
                                    Name = i2.OpcQualityFlag.Name
                                };
                            }
                            break;
                        }
                    }
                }
            }

            List<Poco.Output> outputs = new List<Poco.Output>();

            foreach (Poco.OutputGroup ig in calculationModel.OutputGroups)
            {
                outputs.AddRange(ig.Outputs);
            }


            // Outputs are imported the same way as the intermediates above, each failure adding
            // its own message.
            foreach (Poco.Output i2 in outputs)
            {
                foreach (IOutputGroup ig in PelrevoCalculation.OutputGroups)
                {
                    foreach (IOutput i in ig.Outputs)
                    {
                        if (i.Id.Equals(i2.Id))
                        {
                            try
                            {
                                i.Units = (Enum)Enum.Parse(i.Units.GetType(),
                                   i2.Units.Substring(i2.Units.IndexOf(".") + 1));
                                Precisions[i2.Id] = (Precision)Enum.Parse(typeof(Precision), i2.Precision);
                                DecimalPlaces[i2.Id] = i2.DecimalPlaces;
                            }
                            catch (Exception)
                            {
                                result.Add(string.Format("Error importing outputs : {0}", i2.Id));
                            }

                            ComparisonTolerances[i2.Id] = i2.Tolerance;

                            if (i2.OpcOutput != null)
                            {
                                OutputItems[i2.Id] = new OpcItem()
                                {
                                    Host = i2.OpcOutput.Host,
                                    Server = i2.OpcOutput.Server,
                                    Path = i2.OpcOutput.Path,
                                    Name = i2.OpcOutput.Name
                                };
                            }

                            if (i2.OpcCompareAgainst != null)
                            {
                                CompareAgainstItems[i2.Id] = new OpcItem()
                                {
                                    Host = i2.OpcCompareAgainst.Host,
                                    Server = i2.OpcCompareAgainst.Server,
                                    Path = i2.OpcCompareAgainst.Path,
                                    Name = i2.OpcCompareAgainst.Name
                                };
                            }

                            if (i2.OpcComparisonResult != null)
                            {
                                ComparisonResultItems[i2.Id] = new OpcItem()
                                {
                                    Host = i2.OpcComparisonResult.Host,
                                    Server = i2.OpcComparisonResult.Server,
                                    Path = i2.OpcComparisonResult.Path,
                                    Name = i2.OpcComparisonResult.Name
                                };
                            }

                            if (i2.OpcQualityFlag != null)
                            {
                                QualityFlagItems[i2.Id] = new OpcItem()
                                {
                                    Host = i2.OpcQualityFlag.Host,
                                    Server = i2.OpcQualityFlag.Server,
                                    Path = i2.OpcQualityFlag.Path,
                                    Name = i2.OpcQualityFlag.Name
                                };
                            }
                            break;
                        }
                    }
                }
            }

            // Resets the section flags from the freshly loaded groups without running the report.
            RefreshShowGroups();

            // The setters above marked the calculation dirty and stamped LastModified with now;
            // writing base.IsDirty avoids another stamp, and the next line restores the saved
            // time.
            base.IsDirty = false;
            LastModified = calculationModel.LastModified;

            return result;
        }

        /// <summary>
        /// Builds a new Poco.Calculation from the header fields, the engine's option groups, the
        /// wrapper input groups with their sources, and the engine's intermediate and output groups
        /// with units, precisions, tolerances and OPC links; FromPoco reads the same shape back.
        /// </summary>
        public Poco.Calculation ToPoco()
        {
            Poco.Calculation calculationModel = new Poco.Calculation();

            calculationModel.CalculationId = CalculationId;
            calculationModel.IsTemplate = IsTemplate;
            calculationModel.LastModified = LastModified;
            calculationModel.Title = title;
            calculationModel.PreparedBy = PreparedBy;
            calculationModel.Site = Site;
            calculationModel.Tag = Tag;
            calculationModel.Client = Client;
            calculationModel.DataRef = DataRef;
            calculationModel.Description = Description;
            calculationModel.UserNotes = UserNotes;
            // RefNo is stored as PelrevoFRef, but FromPoco recreates the instance from PelrevoCRef
            // and takes RefNo from that instance.
            calculationModel.PelrevoFRef = RefNo;
            calculationModel.PelrevoCRef = pelrevoCalculation.CRef;
            calculationModel.Opc = this.Opc;

            foreach (IOptionGroup og in this.PelrevoCalculation.OptionGroups)
            {
                Poco.OptionGroup options = calculationModel.AddOptionGroup(og.Id, og.Name);
                foreach (IOption o in og.Options)
                {
                    options.AddOption(o.Id, o.Name, o.Value);
                }
            }

            foreach (FlocalcInputGroup ig in InputGroups)
            {
                Poco.InputGroup group = calculationModel.AddInputGroup(ig.PelrevoGroup.Id, ig.PelrevoGroup.Name);
                foreach (FlocalcInput input in ig.Inputs)
                {
                    // Units are written as type name, a dot and the value name, which is the form
                    // FromPoco's parse expects.
                    var pocoInput = group.AddInput(input.PelrevoInput.Id, input.PelrevoInput.Name,
                            input.PelrevoInput.Value, input.PelrevoInput.Units.GetType().Name + "." + input.PelrevoInput.Units.ToString());

                    // Only OpcItem and string sources are written; a source of any other type is
                    // left out of the saved input.
                    if (InputSources.ContainsKey(input.InputId))
                    {
                        if (InputSources[input.InputId].GetType().Equals(typeof(OpcItem)))
                        {
                            var oldOpcItem = (OpcItem)InputSources[input.InputId];
                            pocoInput.Source = new Poco.OpcItem()
                            {
                                Host = oldOpcItem.Host,
                                Server = oldOpcItem.Server,
                                Name = oldOpcItem.Name,
                                Path = oldOpcItem.Path
                            };
                        }
                        else if (InputSources[input.InputId].GetType().Equals(typeof(string)))
                        {
                            pocoInput.Source = (string)InputSources[input.InputId];
                        }
                    }
                }
            }

            // Intermediates are read from the engine's groups, not the wrapper lists, so no cached
            // wrappers are built for them here.
            foreach (IOutputGroup og in PelrevoCalculation.IntermediateGroups)
            {
                var group = calculationModel.AddIntermediateGroup(og.Id, og.Name);
                foreach (IOutput output in og.Outputs)
                {
                    var pocoOutput = group.AddIntermediate(output.Id, output.Name,
                                output.Value, output.Units.GetType().Name + "." + output.Units.ToString());
                    // An item with no stored settings is saved as Full precision with 6 decimal
                    // places.
                    pocoOutput.Precision = Precisions.ContainsKey(output.Id) ? Precisions[output.Id].ToString() : Precision.Full.ToString();
                    pocoOutput.DecimalPlaces = DecimalPlaces.ContainsKey(output.Id) ? DecimalPlaces[output.Id] : 6;
                    // A missing key and a key mapped to null are both skipped, leaving that OPC
                    // field unset in the saved item.
                    if (OutputItems.ContainsKey(output.Id))
                    {
                        var opcItem = OutputItems[output.Id];
                        if (opcItem != null)
                        {
                            pocoOutput.OpcOutput = new Poco.OpcItem()
                            {
                                Host = opcItem.Host,
                                Server = opcItem.Server,
                                Path = opcItem.Path,
                                Name = opcItem.Name
                            };
                        }
                    }

                    if (CompareAgainstItems.ContainsKey(output.Id))
                    {
                        var compareOpcItem = CompareAgainstItems[output.Id];
                        if (compareOpcItem != null)
                        {
                            pocoOutput.OpcCompareAgainst = new Poco.OpcItem()
                            {
                                Host = compareOpcItem.Host,
                                Server = compareOpcItem.Server,
                                Path = compareOpcItem.Path,
                                Name = compareOpcItem.Name
                            };
                        }
                    }

                    if (ComparisonResultItems.ContainsKey(output.Id))
                    {
                        var compResultOpcItem = ComparisonResultItems[output.Id];
                        if (compResultOpcItem != null)
                        {
                            pocoOutput.OpcComparisonResult = new Poco.OpcItem()
                            {
                                Host = compResultOpcItem.Host,
                                Server = compResultOpcItem.Server,
                                Path = compResultOpcItem.Path,
                                Name = compResultOpcItem.Name
                            };
                        }
                    }

                    // The tolerance is written only when one is stored, so the saved item
                    // otherwise keeps its own default.
                    if (ComparisonTolerances.ContainsKey(output.Id))
                    {
                        pocoOutput.Tolerance = ComparisonTolerances[output.Id];
                    }

                    if (QualityFlagItems.ContainsKey(output.Id))
                    {
                        var qfOpcItem = QualityFlagItems[output.Id];
                        if (qfOpcItem != null)
                        {
                            pocoOutput.OpcQualityFlag = new Poco.OpcItem()
                            {
                                Host = qfOpcItem.Host,
                                Server = qfOpcItem.Server,
                                Path = qfOpcItem.Path,
                                Name = qfOpcItem.Name
                            };
                        }
                    }

                }
            }

            // Outputs are saved the same way as intermediates, with the same defaults.
            foreach (IOutputGroup og in PelrevoCalculation.OutputGroups)
            {
                var group = calculationModel.AddOutputGroup(og.Id, og.Name);
                foreach (IOutput output in og.Outputs)
                {
                    Poco.Output pocoOutput = group.AddOutput(output.Id, output.Name,
                                output.Value, output.Units.GetType().Name + "." + output.Units.ToString());

                    pocoOutput.Precision = Precisions.ContainsKey(output.Id) ? Precisions[output.Id].ToString() : Precision.Full.ToString();
                    pocoOutput.DecimalPlaces = DecimalPlaces.ContainsKey(output.Id) ? DecimalPlaces[output.Id] : 6;

                    if (OutputItems.ContainsKey(output.Id))
                    {
                        var opcItem = OutputItems[output.Id];
                        if (opcItem != null)
                        {
                            pocoOutput.OpcOutput = new Poco.OpcItem()
                            {
                                Host = opcItem.Host,
                                Server = opcItem.Server,
                                Path = opcItem.Path,
                                Name = opcItem.Name
                            };
                        }
                    }

                    if (CompareAgainstItems.ContainsKey(output.Id))
                    {
                        var compareOpcItem = CompareAgainstItems[output.Id];
                        if (compareOpcItem != null)
                        {
                            pocoOutput.OpcCompareAgainst = new Poco.OpcItem()
                            {
                                Host = compareOpcItem.Host,
                                Server = compareOpcItem.Server,
                                Path = compareOpcItem.Path,
                                Name = compareOpcItem.Name
                            };
                        }
                    }

                    if (ComparisonResultItems.ContainsKey(output.Id))
                    {
                        var compResultOpcItem = ComparisonResultItems[output.Id];
                        if (compResultOpcItem != null)
                        {
                            pocoOutput.OpcComparisonResult = new Poco.OpcItem()
                            {
                                Host = compResultOpcItem.Host,
                                Server = compResultOpcItem.Server,
                                Path = compResultOpcItem.Path,
                                Name = compResultOpcItem.Name
                            };
                        }
                    }

                    if (ComparisonTolerances.ContainsKey(output.Id))
                    {
                        pocoOutput.Tolerance = ComparisonTolerances[output.Id];
                    }

                    if (QualityFlagItems.ContainsKey(output.Id))
                    {
                        var qfOpcItem = QualityFlagItems[output.Id];
                        if (qfOpcItem != null)
                        {
                            pocoOutput.OpcQualityFlag = new Poco.OpcItem()
                            {
                                Host = qfOpcItem.Host,
                                Server = qfOpcItem.Server,
                                Path = qfOpcItem.Path,
                                Name = qfOpcItem.Name
                            };
                        }
                    }

                }
            }

            return calculationModel;
        }

        /// <summary>
        /// Builds a tree of this calculation for choosing a source: the child function maps the
        /// calculation to three category names, each name to its group list, and each group to its
        /// items. The type checks use exact GetType equality, so subclasses of these types get no
        /// children.
        /// </summary>
        public TreeVM GetSourceTree()
        {
            TreeVM calculationVM = new TreeVM(this, ApplicationModel.Host.Dispatcher,
                model =>
                {
                    if (model != null && model.GetType().Equals(typeof(Calculation)))
                    {
                        return new List<string>() { "Inputs", "Intermediates", "Outputs" };
                    }
                    else if ("Inputs".Equals(model))
                    {
                        return InputGroups;
                    }
                    else if ("Intermediates".Equals(model))
                    {
                        return IntermediateGroups;
                    }
                    else if ("Outputs".Equals(model))
                    {
                        return OutputGroups;
                    }
                    else if (model != null && model.GetType().Equals(typeof(FlocalcInputGroup)))
                    {
                        return ((FlocalcInputGroup)model).Inputs;
                    }
                    else if (model != null && model.GetType().Equals(typeof(FlocalcOutputGroup)))
                    {
                        return ((FlocalcOutputGroup)model).Outputs;
                    }
                    else
                    {
                        return null;
                    }
                });
            // The root node is labelled with the engine calculation's FRef.
            calculationVM.Name = PelrevoCalculation.FRef;
            // Only input and output items can be selected; the calculation, the categories and the
            // groups cannot.
            calculationVM.CanSelectFunc = (treeVM) =>
            {
                if (treeVM.Model != null)
                {
                    if (treeVM.Model.GetType().Equals(typeof(FlocalcOutput))
                        || treeVM.Model.GetType().Equals(typeof(FlocalcInput)))
                    {
                        return true;
                    }
                }

                return false;
            };

            return calculationVM;
        }

        /// <summary>
        /// Lists the choices for an input's source: "User Entered" first, then the workbook's
        /// calculations when in a workbook, then the OPC and data collector server trees when Opc
        /// is on. The workbook, OPC and Modules nodes themselves cannot be selected.
        /// </summary>
        internal List<TreeVM> GetOutputSourcesTree()
        {
            List<TreeVM> result = new List<TreeVM>();

            result.Add(new TreeVM(null) { Name = "User Entered" });

            if (Workbook != null)
            {
                ObservableCollection<TreeVM> calculationsVM = new ObservableCollection<TreeVM>();
                // The workbook decides which calculations are offered; a null result leaves that
                // node without children.
                List<Calculation> calculations = Workbook.GetOutputSourceCalculations(this);
                if (calculations != null)
                {
                    foreach (var c in calculations)
                        calculationsVM.Add(c.GetSourceTree());
                }
                result.Add(new TreeVM("Workbook Calculations")
                {
                    Name = "Workbook Calculations",
                    Children = calculationsVM,
                    CanSelectFunc = (treeVM) => false
                });
            }
            if (Opc)
            {
                var opcChildren = new ObservableCollection<TreeVM>();
                foreach (IOpcServer s in OpcServers)
                {
                    opcChildren.Add(OpcComboTreeControl.ConvertToTreeVM(
                        this.ApplicationModel.Host.Dispatcher, s, null));
                }
                result.Add(new TreeVM("OPC") { Name = "OPC", Children = opcChildren, CanSelectFunc = (treeVM) => false });

                var dcChildren = new ObservableCollection<TreeVM>();
                foreach (IOpcServer s in DataCollectorServers)
                {
                    dcChildren.Add(OpcComboTreeControl.ConvertToTreeVM(
                        this.ApplicationModel.Host.Dispatcher, s, null));
                }
                result.Add(new TreeVM("Modules") { Name = "Modules", Children = dcChildren, CanSelectFunc = (treeVM) => false });
            }

            return result;
        }

        /// <summary>
        /// Each read creates a new command. The copy is opened as savable and dirty; when Clone
        /// fails, the command returns false and opens nothing.
        /// </summary>
        public ICommand CopyToNewCommand
        {
            get
            {
                return new BaseCommand((parameter) =>
                {
                    var newCalculation = Clone();
                    if (newCalculation == null)
                    {
                        return false;
                    }
                    newCalculation.CanSave = true;
                    newCalculation.IsDirty = true;
                    ApplicationModel.OpenViewModel(newCalculation);
                    return true;
                });
            }
        }

        /// <summary>
        /// Creates a savable, dirty workbook that holds a clone of this calculation and opens it.
        /// </summary>
        public ICommand CopyToNewWorkbookCommand
        {
            get
            {
                return new BaseCommand((parameter) =>
                {
                    var workbook = new Workbook();
                    workbook.ApplicationModel = ApplicationModel;
                    workbook.CanSave = true;
                    workbook.IsDirty = true;
                    workbook.AddCalculation(Copy);
                    ApplicationModel.OpenViewModel(workbook);
                    return true;
                });
            }
        }

        /// <summary>
        /// Parameter strings: "Full" sets full precision, and "R" or "T" followed by a number sets
        /// rounding or truncation to that many decimal places, so "R3" gives Round with 3 and "T0"
        /// gives Truncate with 0. Intermediates are set before outputs, and then the report is
        /// marked dirty. A non-string parameter or an unknown prefix does nothing; a letter without
        /// a valid number makes int.Parse throw on the first item.
        /// </summary>
        public ICommand SetAllPrecisionCommand
        {
            get
            {
                return new BaseCommand((o) =>
                {
                    var precision = o as string;
                    if (precision != null)
                    {
                        if (precision.Equals("Full"))
                        {
                            ForEachIntermediate(output => output.Precision = Precision.Full);
                            ForEachOutput(output => output.Precision = Precision.Full);
                            ReportIsDirty = true;
                        }
                        else if (precision.StartsWith("R"))
                        {
                            Action<FlocalcOutput> action = output =>
                            {
                                output.Precision = Precision.Round;
                                output.DecimalPlaces = int.Parse(precision.Substring(1));
                            };
                            ForEachIntermediate(action);
                            ForEachOutput(action);
                            ReportIsDirty = true;
                        }
                        else if (precision.StartsWith("T"))
                        {
                            Action<FlocalcOutput> action = output =>
                            {
                                output.Precision = Precision.Truncate;
                                output.DecimalPlaces = int.Parse(precision.Substring(1));
                            };
                            ForEachIntermediate(action);
                            ForEachOutput(action);
                            ReportIsDirty = true;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Takes the same parameter format as SetAllPrecisionCommand but applies it to
        /// intermediates only.
        /// </summary>
        public ICommand SetIntermediatePrecisionCommand
        {
            get
            {
                return new BaseCommand((o) =>
                {
                    var precision = o as string;
                    if (precision != null)
                    {
                        if (precision.Equals("Full"))
                        {
                            ForEachIntermediate(output => output.Precision = Precision.Full);
                            ReportIsDirty = true;
                        }
                        else if (precision.StartsWith("R"))
                        {
                            Action<FlocalcOutput> action = output =>
                            {
                                output.Precision = Precision.Round;
                                output.DecimalPlaces = int.Parse(precision.Substring(1));
                            };
                            ForEachIntermediate(action);
                            ReportIsDirty = true;
                        }
                        else if (precision.StartsWith("T"))
                        {
                            Action<FlocalcOutput> action = output =>
                            {
                                output.Precision = Precision.Truncate;
                                output.DecimalPlaces = int.Parse(precision.Substring(1));
                            };
                            ForEachIntermediate(action);
                            ReportIsDirty = true;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Takes the same parameter format as SetAllPrecisionCommand but applies it to outputs
        /// only.
        /// </summary>
        public ICommand SetOutputPrecisionCommand
        {
            get
            {
                return new BaseCommand((o) =>
                {
                    var precision = o as string;
                    if (precision != null)
                    {
                        if (precision.Equals("Full"))
                        {
                            ForEachOutput(output => output.Precision = Precision.Full);
                            ReportIsDirty = true;
                        }
                        else if (precision.StartsWith("R"))
                        {
                            Action<FlocalcOutput> action = output =>
                            {
                                output.Precision = Precision.Round;
                                output.DecimalPlaces = int.Parse(precision.Substring(1));
                            };
                            ForEachOutput(action);
                            ReportIsDirty = true;
                        }
                        else if (precision.StartsWith("T"))
                        {
                            Action<FlocalcOutput> action = output =>
                            {
                                output.Precision = Precision.Truncate;
                                output.DecimalPlaces = int.Parse(precision.Substring(1));
                            };
                            ForEachOutput(action);
                            ReportIsDirty = true;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Can execute only while Opc is on; executing calls SetOpcInput on each input of every
        /// group.
        /// </summary>
        public ICommand SetOpcInputsCommand
        {
            get
            {
                return new BaseCommand((parameter) =>
                {
                    SetOpcInputs();
                }, (parameter) =>
                {
                    return Opc;
                });
            }
        }

        public void SetOpcInputs()
        {
            foreach (var ig in InputGroups)
            {
                foreach (var input in ig.Inputs)
                {
                    input.SetOpcInput();
                }
            }
        }

        /// <summary>
        /// Can execute only while Opc is on; SetOpcOutput is called on intermediates first and then
        /// on outputs.
        /// </summary>
        public ICommand SetOpcOutputsCommand
        {
            get
            {
                return new BaseCommand((parameter) =>
                {
                    SetOpcOutputs();
                }, (parameter) =>
                {
                    return Opc;
                });
            }
        }

        public void SetOpcOutputs()
        {
            foreach (var og in IntermediateGroups)
            {
                foreach (var o in og.Outputs)
                {
                    o.SetOpcOutput();
                }
            }

            foreach (var og in OutputGroups)
            {
                foreach (var o in og.Outputs)
                {
                    o.SetOpcOutput();
                }
            }
        }

        /// <summary>
        /// Gives the same flattened lists as Inputs, Intermediates and Outputs, built fresh on each
        /// call.
        /// </summary>
        public List<FlocalcInput> GetAllInputs()
        {
            List<FlocalcInput> inputs = new List<FlocalcInput>();
            foreach (var ig in InputGroups)
            {
                inputs.AddRange(ig.Inputs);
            }
            return inputs;
        }

        public List<FlocalcOutput> GetAllIntermediates()
        {
            List<FlocalcOutput> inputs = new List<FlocalcOutput>();
            foreach (var ig in IntermediateGroups)
            {
                inputs.AddRange(ig.Outputs);
            }
            return inputs;
        }

        public List<FlocalcOutput> GetAllOutputs()
        {
            List<FlocalcOutput> inputs = new List<FlocalcOutput>();
            foreach (var ig in OutputGroups)
            {
                inputs.AddRange(ig.Outputs);
            }
            return inputs;
        }

        /// <summary>
        /// Matches on the wrapper's InputId, not the engine Id, and returns the first match in
        /// group order, or null.
        /// </summary>
        public FlocalcInput GetInput(string id)
        {
            var group = InputGroups.Find(g => g.Inputs.Exists(i => i.InputId.Equals(id)));
            if (group != null)
            {
                return group.Inputs.Find(i => i.InputId.Equals(id));
            }
            return null;
        }

        /// <summary>
        /// Intermediates are searched before outputs, so an id present in both returns the
        /// intermediate; null when nothing matches.
        /// </summary>
        public FlocalcOutput GetOutput(string Id)
        {
            var outputGroups = new List<FlocalcOutputGroup>();
            outputGroups.AddRange(IntermediateGroups);
            outputGroups.AddRange(OutputGroups);

            var group = outputGroups.Find(g => g.Outputs.Exists(o => o.OutputId.Equals(Id)));
            if (group != null)
            {
                return group.Outputs.Find(o => o.OutputId.Equals(Id));
            }

            return null;
        }
    }
}
