/*
 * Acts as the view model for a workbook: an ordered list of calculations with shared header data,
 * OPC settings and flat lists of all their inputs, intermediates and outputs. AddCalculation wires
 * each calculation in and listens to its property changes, so group changes rebuild the flat lists
 * and reset output source trees. Calculate runs the calculations in list order on a background job
 * when options or inputs changed, with a counter keeping IsCalculating true across overlapping
 * runs. ToPoco and FromPoco convert to and from the plain data form, and the commands add, copy
 * and remove calculations and drive OPC.
 */
namespace Mitevik.Flocalc.Model.SessionObjects
{
    using Mitevik.Base.Application;
    using Mitevik.Base.Application.Command;
    using Mitevik.Base.Application.Security;
    using Mitevik.Flocalc.Model.Poco;
    using Mitevik.Flocalc.ViewModel;
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.Opc;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Security.Principal;
    using System.Threading;
    using System.Windows.Input;

    public class Workbook : BaseViewModel
    {
        private DateTime lastModified;
        private string preparedBy;
        private string site;
        private string client;
        private string description;
        private string title;
        private Calculations calculations;
        private Calculation activeCalculation;
        private bool opc;
        private int opcFrequency;
        private OpcWorkbookFrequencyUnit opcFrequencyUnit;
        /// <summary>
        /// FromPoco passes this on to each calculation it builds; AddCalculation does not set it.
        /// </summary>
        private ICalculationLibrary calculationLibrary = null;
        /// <summary>
        /// The three flat lists are created on first read of their properties and from then on only
        /// cleared and refilled, so bindings keep the same collection instances.
        /// </summary>
        private ObservableCollection<FlocalcInput> inputs = null;
        private ObservableCollection<FlocalcOutput> intermediates = null;
        private ObservableCollection<FlocalcOutput> outputs = null;
        private bool isCalculating;
        /// <summary>
        /// Counts runs started but not yet finished; IsCalculating goes back to false only when
        /// this returns to zero.
        /// </summary>
        private int isCalculatingCount = 0;
        private bool intermediatesIsSelected = false;
        private bool outputsIsSelected = false;
        /// <summary>
        /// An explicitly set server list; while it is null, OpcServers falls back to the host's
        /// list.
        /// </summary>
        private ObservableCollection<IOpcServer> opcServers;

        /// <summary>
        /// GeneralIsSelected starts true. PreparedBy comes from the current thread principal: the
        /// display name of a MitevikPrincipal, otherwise the identity name. lastModified and
        /// preparedBy are assigned to the fields directly, so these steps do not mark the workbook
        /// dirty, while the OPC frequency goes through its setters and defaults to 30 minutes.
        /// </summary>
        public Workbook()
        {
            GeneralIsSelected = true;
            calculations = new Calculations();
            lastModified = DateTime.Now;
            IPrincipal p = Thread.CurrentPrincipal;
            if (p as MitevikPrincipal != null)
            {
                preparedBy = (p as MitevikPrincipal).UserDisplayName;
            }
            else
            {
                preparedBy = p.Identity.Name;
            }
            OpcFrequency = 30;
            OpcFrequencyUnit = OpcWorkbookFrequencyUnit.Minutes;
        }

        /// <summary>
        /// The unforced form: it does nothing while a run is in progress.
        /// </summary>
        public void Calculate()
        {
            Calculate(false);
        }

        /// <summary>
        /// With force false nothing happens while IsCalculating is true. With force true a run
        /// starts anyway; the counter then reaches two, and IsCalculating stays true until both
        /// runs have finished.
        /// </summary>
        public void Calculate(bool force)
        {
            if (!IsCalculating | force)
            {
                // A run starts only when some calculation reports OptionsUpdated or some flattened
                // input reports Updated; otherwise the call returns without work.
                if (new List<Calculation>(Calculations).Exists(delegate (Calculation c)
                {
                    return c.OptionsUpdated;
                }) || new List<FlocalcInput>(Inputs).Exists(delegate (FlocalcInput fi)
                {
                    return fi.Updated;
                }))
                {
                    // The flags are raised on the calling thread before the job is queued, so the
                    // workbook and each calculation show as calculating from the moment the call
                    // returns.
                    StartIsCalculating();
                    foreach (Calculation calculation in Calculations)
                    {
                        calculation.StartIsCalculating();
                    }
                    // The job updates input sources and then calculates each calculation in list
                    // order, so every calculation refreshes its sources only after all earlier
                    // ones have been calculated; this matches GetOutputSourceCalculations, which
                    // offers only earlier calculations as sources.
                    ApplicationModel.Host.QueueBackgroundJob(delegate ()
                    {
                        try
                        {
                            foreach (Calculation calculation in Calculations)
                            {
                                calculation.UpdateInputSources();
                                calculation.PelrevoCalculate();
                            }
                        }
                        finally
                        {
                            // Placed in finally so the flags are cleared on the dispatcher thread
                            // even when a calculation throws; each calculation is finished and
                            // fires its output changes before the workbook's own counter is
                            // decremented.
                            ApplicationModel.Host.Dispatcher.Invoke(delegate ()
                            {
                                foreach (Calculation calculation in Calculations)
                                {
                                    calculation.FinishIsCalculating();
                                    ApplicationModel.Host.Dispatcher.Invoke(delegate ()
                                    {
                                        calculation.FireOutputChanges();
                                    });
                                }
                                FinishIsCalculating();
                            });
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Runs every calculation synchronously on the calling thread, but only when some flattened
        /// input reports Updated; changed options alone do not start it, and no calculating flags
        /// are set.
        /// </summary>
        public void PelrevoCalculate()
        {
            if (new List<FlocalcInput>(Inputs).Exists(delegate (FlocalcInput fi)
            {
                return fi.Updated;
            }))
            {
                foreach (Calculation calculation in Calculations)
                {
                    calculation.PelrevoCalculate();
                }
            }
        }

        /// <summary>
        /// Each StartIsCalculating needs one matching FinishIsCalculating; for example, two starts
        /// and one finish leave the count at 1 with IsCalculating still true.
        /// </summary>
        public void StartIsCalculating()
        {
            isCalculatingCount++;
            IsCalculating = true;
        }

        public void FinishIsCalculating()
        {
            isCalculatingCount--;
            if (isCalculatingCount == 0)
            {
                IsCalculating = false;
            }
        }

        /// <summary>
        /// Copies the header fields, the OPC flag as IsOpc, and each calculation's own plain form
        /// in list order; LastModified and the OPC frequency settings are not copied.
        /// </summary>
        public Poco.Workbook ToPoco()
        {
            Poco.Workbook poco = new Poco.Workbook();
            poco.PreparedBy = PreparedBy;
            poco.Site = Site;
            poco.Client = Client;
            poco.Description = Description;
            poco.IsOpc = Opc;
            poco.Title = Title;
            foreach (Calculation calculation in Calculations)
            {
                poco.Calculations.Add(calculation.ToPoco());
            }
            return poco;
        }

        /// <summary>
        /// Assigns through the property setters, so each one raises change notifications and marks
        /// the workbook dirty, which also stamps LastModified with the current time. Calculations
        /// are appended to any already present; each one gets the library and application model
        /// before its own FromPoco runs, and is then wired in through AddCalculation.
        /// </summary>
        public void FromPoco(Poco.Workbook poco)
        {
            PreparedBy = poco.PreparedBy;
            Site = poco.Site;
            Client = poco.Client;
            Description = poco.Description;
            Opc = poco.IsOpc;
            Title = poco.Title;
            foreach (Poco.Calculation calculationPoco in poco.Calculations)
            {
                Calculation calculation = new Calculation();
                calculation.CalculationLibrary = CalculationLibrary;
                calculation.ApplicationModel = ApplicationModel;
                calculation.FromPoco(calculationPoco);
                AddCalculation(calculation);
            }
        }

        /// <summary>
        /// Builds a new workbook holding clones of every calculation in order, copying the
        /// application model, description and title; the other header fields keep the new
        /// workbook's constructor defaults, so PreparedBy becomes the current user. Returns null as
        /// soon as any calculation fails to clone, and the partly built copy is dropped.
        /// </summary>
        public Workbook Clone()
        {
            Workbook workbook = new Workbook();
            workbook.ApplicationModel = ApplicationModel;
            workbook.Description = Description;
            workbook.Title = Title;
            foreach (Calculation calculation in Calculations)
            {
                Calculation cloneCalc = calculation.Clone();
                if (cloneCalc == null)
                {
                    return null;
                }
                cloneCalc.Workbook = workbook;
                workbook.AddCalculation(cloneCalc);
            }
            return workbook;
        }

        /// <summary>
        /// Wires a calculation in: it shares the application model and OPC flag, points the
        /// calculation at this workbook, clears its CanSave, subscribes PropertyChangedListener,
        /// marks the workbook dirty and rebuilds the three flat lists. Adding straight to
        /// Calculations skips all of this. A null calculation is ignored.
        /// </summary>
        public void AddCalculation(Calculation calculation)
        {
            if (calculation != null)
            {
                calculation.ApplicationModel = ApplicationModel;
                calculation.Workbook = this;
                calculation.Opc = Opc;
                calculation.CanSave = false;
                calculations.Add(calculation);
                calculation.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
                IsDirty = true;
                RefreshInputs();
                RefreshIntermediates();
                RefreshOutputs();
            }
        }

        /// <summary>
        /// Does nothing unless the calculation is in the list. Before removal, string input sources
        /// in every later calculation that contain the removed calculation's id are cleared;
        /// earlier calculations are not scanned, since GetOutputSourceCalculations offers only
        /// earlier calculations as sources. The view is then closed, the calculation removed, the
        /// flat lists rebuilt and every remaining calculation's output source trees reset.
        /// </summary>
        public void RemoveCalculation(Calculation calculation)
        {
            if (Calculations.Contains(calculation))
            {
                int index = Calculations.IndexOf(calculation);
                for (int i = index + 1; i < Calculations.Count; i++)
                {
                    // Looping over a copy of the keys keeps the loop valid if clearing a source
                    // changes InputSources.
                    List<string> inputIds = new List<string>(Calculations[i].InputSources.Keys);
                    foreach (string inputId in inputIds)
                    {
                        object source = Calculations[i].InputSources[inputId];
                        // Matches when the id's string form appears anywhere in the source string;
                        // sources of other types are left as they are.
                        if (source.GetType().Equals(typeof(string)) && (source as string).Contains(calculation.CalculationId.ToString()))
                        {
                            Calculations[i].GetInput(inputId).Source = null;
                        }
                    }
                }
                ApplicationModel.CloseViewModel(calculation);
                Calculations.Remove(calculation);
                IsDirty = true;
                RefreshInputs();
                RefreshIntermediates();
                RefreshOutputs();
                foreach (Calculation c in Calculations)
                {
                    c.ResetOutputTreeSourcesTrees();
                }
            }
        }

        /// <summary>
        /// Returns the calculations before the given one, in order. For example, at index 2 of four
        /// it returns those at 0 and 1. It returns null for the first calculation or when the
        /// workbook holds at most one; a calculation not in a list of two or more gives an IndexOf
        /// of -1 and so an empty list.
        /// </summary>
        public List<Calculation> GetOutputSourceCalculations(Calculation calculation)
        {
            int index = Calculations.IndexOf(calculation);
            if (Calculations.Count <= 1 || index == 0)
            {
                return null;
            }
            else
            {
                List<Calculation> upstreamCalcs = new List<Calculation>();
                for (int i = 0; i < index; i++)
                {
                    upstreamCalcs.Add(Calculations[i]);
                }
                return upstreamCalcs;
            }
        }

        /// <summary>
        /// Searches the calculations in list order and returns the first input with the id, or
        /// null; when several calculations share an id, the earlier calculation wins.
        /// </summary>
        public FlocalcInput GetCalculationInput(string id)
        {
            FlocalcInput flocalcInput;
            foreach (Calculation calculation in Calculations)
            {
                flocalcInput = calculation.GetInput(id);
                if (flocalcInput != null)
                {
                    return flocalcInput;
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-match search for outputs, returning null when no calculation has the id.
        /// </summary>
        public FlocalcOutput GetCalculationOutput(string id)
        {
            FlocalcOutput flocalcOutput;
            foreach (Calculation calculation in Calculations)
            {
                flocalcOutput = calculation.GetOutput(id);
                if (flocalcOutput != null)
                {
                    return flocalcOutput;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls SetOpcOutputs on each calculation in list order, the same work that SetOpcOutputs
        /// below does.
        /// </summary>
        public void RunOpc()
        {
            foreach (Calculation calculation in Calculations)
            {
                calculation.SetOpcOutputs();
            }
        }

        /// <summary>
        /// Calls SetOpcInputs on each calculation in list order; the command that wraps it is
        /// enabled only while Opc is true.
        /// </summary>
        public void SetOpcInputs()
        {
            foreach (Calculation calculation in Calculations)
            {
                calculation.SetOpcInputs();
            }
        }

        public void SetOpcOutputs()
        {
            foreach (Calculation calculation in Calculations)
            {
                calculation.SetOpcOutputs();
            }
        }

        /// <summary>
        /// Clears and refills the same collection with every calculation's inputs, calculations in
        /// list order, so bound views see the change without getting a new collection. The first
        /// call goes through the lazy Inputs getter, which fills the list once before it is cleared
        /// and filled again.
        /// </summary>
        public void RefreshInputs()
        {
            Inputs.Clear();
            foreach (Calculation calculation in Calculations)
            {
                foreach(FlocalcInput fi in calculation.GetAllInputs())
                {
                    Inputs.Add(fi);
                }
            }
        }

        /// <summary>
        /// Same clear-and-refill pattern, for intermediates.
        /// </summary>
        public void RefreshIntermediates()
        {
            Intermediates.Clear();
            foreach (Calculation calculation in Calculations)
            {
                foreach (FlocalcOutput fi in calculation.GetAllIntermediates())
                {
                    Intermediates.Add(fi);
                }
            }
        }

        /// <summary>
        /// Same clear-and-refill pattern, for outputs.
        /// </summary>
        public void RefreshOutputs()
        {
            Outputs.Clear();
            foreach (Calculation calculation in Calculations)
            {
                foreach (FlocalcOutput fi in calculation.GetAllOutputs())
                {
                    Outputs.Add(fi);
                }
            }
        }

        /// <summary>
        /// AddCalculation attaches this to each calculation. An IsDirty change on a calculation
        /// marks the workbook dirty. A change to one of its group lists rebuilds the matching flat
        /// list and resets the output source trees of every calculation, not only the sender's.
        /// Other property names are ignored.
        /// </summary>
        private void PropertyChangedListener(object o, PropertyChangedEventArgs args)
        {
            if (args.PropertyName.Equals("IsDirty"))
            {
                IsDirty = true;
            }
            else if (args.PropertyName.Equals("InputGroups"))
            {
                RefreshInputs();
                foreach (Calculation c in Calculations)
                {
                    c.ResetOutputTreeSourcesTrees();
                }
            }
            else if (args.PropertyName.Equals("IntermediateGroups"))
            {
                RefreshIntermediates();
                foreach (Calculation c in Calculations)
                {
                    c.ResetOutputTreeSourcesTrees();
                }
            }
            else if (args.PropertyName.Equals("OutputGroups"))
            {
                RefreshOutputs();
                foreach (Calculation c in Calculations)
                {
                    c.ResetOutputTreeSourcesTrees();
                }
            }
        }

        /// <summary>
        /// Raises a change notification on each set; within this class it is set only by
        /// StartIsCalculating and FinishIsCalculating.
        /// </summary>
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

        /// <summary>
        /// Setting this to true starts an unforced Calculate, which still does nothing while a run
        /// is in progress or when nothing has changed; no change notification is raised.
        /// </summary>
        public bool IntermediatesIsSelected
        {
            get
            {
                return intermediatesIsSelected;
            }
            set
            {
                intermediatesIsSelected = value;
                if (value == true)
                {
                    Calculate();
                }
            }
        }

        /// <summary>
        /// Same as IntermediatesIsSelected: selecting it starts an unforced Calculate.
        /// </summary>
        public bool OutputsIsSelected
        {
            get
            {
                return outputsIsSelected;
            }
            set
            {
                outputsIsSelected = value;
                if (value == true)
                {
                    Calculate();
                }
            }
        }

        /// <summary>
        /// Joins the base name, the word Workbook, the quoted title and the bracketed id, leaving
        /// out blank parts; for example, an empty base name, title Gas and id 7 give: Workbook
        /// "Gas" (7). The setter discards its value.
        /// </summary>
        public override string Name
        {
            get
            {
                string idString = string.Empty;
                if (!string.IsNullOrWhiteSpace(Id))
                {
                    idString = " (" + Id + ")";
                }
                string titleString = string.Empty;
                if (!string.IsNullOrWhiteSpace(Title))
                {
                    titleString = " \"" + Title + "\"";
                }
                return base.Name + "Workbook" + titleString + idString;
            }
            set
            {

            }
        }

        /// <summary>
        /// Also notifies TitleWithLastModified, which is built from this value.
        /// </summary>
        public DateTime LastModified
        {
            get
            {
                return lastModified;
            }

            set
            {
                lastModified = value;
                OnPropertyChanged("LastModified");
                OnPropertyChanged("TitleWithLastModified");
            }
        }

        /// <summary>
        /// The PreparedBy, Site, Client and Description setters each notify and set IsDirty, which
        /// also stamps LastModified.
        /// </summary>
        public string PreparedBy
        {
            get
            {
                return preparedBy;
            }

            set
            {
                preparedBy = value;
                OnPropertyChanged("PreparedBy");
                IsDirty = true;
            }
        }

        public string Site
        {
            get
            {
                return site;
            }

            set
            {
                site = value;
                OnPropertyChanged("Site");
                IsDirty = true;
            }
        }

        public string Client
        {
            get
            {
                return client;
            }

            set
            {
                client = value;
                OnPropertyChanged("Client");
                IsDirty = true;
            }
        }

        /// <summary>
        /// The title, a comma and LastModified in the default date format of the current culture;
        /// it has no notification of its own and relies on the Title and LastModified setters to
        /// raise one.
        /// </summary>
        public string TitleWithLastModified
        {
            get
            {
                return Title + ", " + LastModified.ToString();
            }
        }

        /// <summary>
        /// Also notifies Name and TitleWithLastModified, since both include the title.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
                OnPropertyChanged("Title");
                OnPropertyChanged("Name");
                OnPropertyChanged("TitleWithLastModified");
                IsDirty = true;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
                OnPropertyChanged("Description");
                IsDirty = true;
            }
        }

        /// <summary>
        /// There is no setter: the collection is created once, and calculations need to be added
        /// through AddCalculation to be wired in.
        /// </summary>
        public Calculations Calculations
        {
            get
            {
                return calculations;
            }
        }

        /// <summary>
        /// RemoveCalculationCommand removes whichever calculation this holds when the user
        /// confirms.
        /// </summary>
        public Calculation ActiveCalculation
        {
            get
            {
                return activeCalculation;
            }

            set
            {
                activeCalculation = value;
                OnPropertyChanged("ActiveCalculation");
            }
        }

        /// <summary>
        /// Built on first read; after that RefreshInputs refills the same instance.
        /// </summary>
        public ObservableCollection<FlocalcInput> Inputs
        {
            get
            {
                if (inputs == null)
                {
                    inputs = new ObservableCollection<FlocalcInput>();
                    RefreshInputs();
                }
                return inputs;
            }
        }

        public ObservableCollection<FlocalcOutput> Intermediates
        {
            get
            {
                if (intermediates == null)
                {
                    intermediates = new ObservableCollection<FlocalcOutput>();
                    RefreshIntermediates();
                }
                return intermediates;
            }
        }

        public FlocalcOutput SelectedIntermediate
        {
            get;
            set;
        }

        public ObservableCollection<FlocalcOutput> Outputs
        {
            get
            {
                if (outputs == null)
                {
                    outputs = new ObservableCollection<FlocalcOutput>();
                    RefreshOutputs();
                }
                return outputs;
            }
        }

        /// <summary>
        /// Hides the base property and casts its value to FlocalcApplicationModel. Setting it also
        /// hands the value to every calculation already added, and AddCalculation does the same for
        /// calculations added later.
        /// </summary>
        public new FlocalcApplicationModel ApplicationModel
        {
            get
            {
                return (FlocalcApplicationModel)base.ApplicationModel;
            }

            set
            {
                base.ApplicationModel = value;
                foreach(Calculation calculation in calculations)
                {
                    calculation.ApplicationModel = value;
                }
            }
        }

        /// <summary>
        /// Every set stamps LastModified with the current time before the flag changes, including a
        /// set to false.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                return base.IsDirty;
            }

            set
            {
                LastModified = DateTime.Now;
                base.IsDirty = value;
            }
        }

        /// <summary>
        /// Setting it notifies, rebuilds the three flat lists and then copies the flag to every
        /// calculation; AddCalculation copies it to calculations added later. It does not mark the
        /// workbook dirty.
        /// </summary>
        public bool Opc
        {
            get
            {
                return opc;
            }

            set
            {
                opc = value;
                OnPropertyChanged("Opc");
                RefreshInputs();
                RefreshIntermediates();
                RefreshOutputs();
                foreach (Calculation calculation in Calculations)
                {
                    calculation.Opc = value;
                }
            }
        }

        /// <summary>
        /// False when the servers resolve to null or to an empty list.
        /// </summary>
        public bool OpcAvailable
        {
            get
            {
                if (OpcServers == null || OpcServers.Count < 1)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns an empty string when OPC is available, otherwise the explanation text.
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
        /// The host's servers, or those set for a workbook without an application model (a
        /// scheduled run).
        /// </summary>
        public ObservableCollection<IOpcServer> OpcServers
        {
            get
            {
                return opcServers ?? ApplicationModel.Host.OpcServers;
            }
            set
            {
                opcServers = value;
            }
        }

        public bool GeneralIsSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Notifies but does not mark the workbook dirty, and ToPoco does not carry either OPC
        /// frequency setting.
        /// </summary>
        public int OpcFrequency
        {
            get
            {
                return opcFrequency;
            }
            set
            {
                opcFrequency = value;
                OnPropertyChanged("OpcFrequency");
            }
        }

        public OpcWorkbookFrequencyUnit OpcFrequencyUnit
        {
            get
            {
                return opcFrequencyUnit;
            }

            set
            {
                opcFrequencyUnit = value;
                OnPropertyChanged("OpcFrequencyUnit");
            }
        }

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
        /// Every read returns a new command. The library picker is given a callback that adds the
        /// chosen calculation through AddCalculation.
        /// </summary>
        public ICommand NewCalculationCommand
        {
            get
            {
                return new BaseCommand(delegate (object parameter)
                {
                    ApplicationModel.NewCalculationFromLibrary(calculation =>
                    {
                        AddCalculation(calculation);
                        return true;
                    });
                    return true;
                });
            }
        }

        /// <summary>
        /// Asks for a template file. On OK the loaded object is cast to Calculation and a clone of
        /// it is added; on cancel the command returns false.
        /// </summary>
        public ICommand NewCalculationFromTemplateCommand
        {
            get
            {
                return new BaseCommand(delegate (object parameter)
                {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = "Calculation Templates|*.ftx";
                    if (ofd.ShowDialog() == true)
                    {
                        AddCalculation(((Calculation)ApplicationModel.LoadFlocalcObject(ofd.FileName)).Clone());
                        return true;
                    }
                    return false;
                });
            }
        }

        /// <summary>
        /// Opens a clone of this workbook as a new view model, marked savable and dirty; returns
        /// false when Clone returns null.
        /// </summary>
        public ICommand CopyToNewCommand
        {
            get
            {
                return new BaseCommand(delegate (object parameter)
                {
                    BaseViewModel clone = Clone();
                    if (clone == null)
                    {
                        return false;
                    }
                    clone.CanSave = true;
                    clone.IsDirty = true;
                    ApplicationModel.OpenViewModel(clone);
                    return true;
                });
            }
        }

        /// <summary>
        /// Asks for confirmation before removing: Yes removes whatever ActiveCalculation holds at
        /// the moment it is clicked, and No does nothing. The command is enabled only while there
        /// is an active calculation and GeneralIsSelected is true.
        /// </summary>
        public ICommand RemoveCalculationCommand
        {
            get
            {
                return new BaseCommand(delegate (object parameter)
                {
                    ApplicationModel.Host.ApplicationMessageBox(
                        ApplicationModel,
                        "Confirm",
                        string.Format("Are you sure you want to remove '{0}' calculation?", ActiveCalculation.Name),
                        new BaseCommand(delegate (object p)
                        {
                            RemoveCalculation(ActiveCalculation);
                        }),
                        new BaseCommand(delegate (object p)
                        {
                            // Do Nothing
                        }),
                        null, PopupDialogType.YesNo
                    );
                }, delegate (object parameter)
                {
                    return ActiveCalculation != null && GeneralIsSelected;
                });
            }
        }

        /// <summary>
        /// Enabled only while Opc is true.
        /// </summary>
        public ICommand SetOpcInputsCommand
        {
            get
            {
                return new BaseCommand(delegate (object parameter)
                {
                    SetOpcInputs();
                }, delegate (object parameter)
                {
                    return Opc;
                });
            }
        }

        /// <summary>
        /// Same guard as SetOpcInputsCommand.
        /// </summary>
        public ICommand SetOpcOutputsCommand
        {
            get
            {
                return new BaseCommand(delegate (object parameter)
                {
                    SetOpcOutputs();
                }, delegate (object parameter)
                {
                    return Opc;
                });
            }
        }

        /// <summary>
        /// EnableOpcCommand and DisableOpcCommand are each enabled only in the opposite state, and
        /// both go through the Opc setter, so the flat lists and every calculation follow the
        /// change.
        /// </summary>
        public ICommand EnableOpcCommand
        {
            get
            {
                return new BaseCommand(delegate (object parameter)
                {
                    Opc = true;
                    return true;
                }, delegate (object parameter)
                {
                    return !Opc;
                });
            }
        }

        public ICommand DisableOpcCommand
        {
            get
            {
                return new BaseCommand(delegate (object parameter)
                {
                    Opc = false;
                    return true;
                }, delegate (object parameter)
                {
                    return Opc;
                });
            }
        }
    }
}
