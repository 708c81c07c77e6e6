/*
 * Collects the plugins found by MEF composition into ApplicationPlugins. Each launch of a plugin
 * creates an application model tracked in RunningApplications, with a matching window view model
 * in RunningApplicationViewModels, and CurrentApplication marks which window is active. Plugins
 * and their models reach shared services through Resolve, the typed event bus of Subscribe and
 * Publish, the OPC server lists and two Popup instances, MessageBox and Popup; a Show call on
 * either replaces whatever it showed before. The constructor's steps must stay in order, since
 * LoadPlugins writes into Resources and AvailableRoles and asks IsOffline, which reads the sign-in
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Mitevik.Base.Application.Command;
using Mitevik.Base.Application.Event;
using Mitevik.Base.Application.Report;
using Mitevik.Base.Application.Security;
using Mitevik.Base.Manager;
using Mitevik.Licensing.Abstraction;
using Mitevik.Opc;

namespace Mitevik.Base.Application
{
    /// <summary>
    /// The shell: finds the plugin applications exported through MEF from Mitevik*.dll files in the
    /// application directory, offers those whose licence the licence check grants, runs their
    /// application models and shows their message boxes and popups.
    /// </summary>
    public class ApplicationModelHost : BaseModel, IApplicationModelHost
    {
        /// <summary>
        /// IsOnline reads the connection status from here; a null provider counts as not connected.
        /// </summary>
        private readonly IAuthenticationProvider authenticationProvider;
        /// <summary>
        /// May be null; Resolve then returns null for anything that is not the host itself.
        /// </summary>
        private readonly IManagerFactory managerFactory;
        /// <summary>
        /// MEF fills this through the Plugins property during LoadPlugins, so it holds every
        /// exported plugin, licensed or not, while ApplicationPlugins holds only the offered ones.
        /// </summary>
        private readonly List<IApplicationModelPlugin> plugins = new List<IApplicationModelPlugin>();
        /// <summary>
        /// Listeners keyed by the type argument they subscribed with; each list holds
        /// IApplicationEventListener&lt;T&gt; objects for its key T.
        /// </summary>
        private readonly Dictionary<Type, List<object>> listeners = new Dictionary<Type, List<object>>();
        private IApplicationModel currentApplication;
        private bool showMixedMode = true;
        private bool showAll = true;
        private bool showLauncher = true;

        public ApplicationModelHost(Dispatcher dispatcher, ResourceDictionary resources, IAuthenticationProvider authenticationProvider, IManagerFactory managerFactory)
        {
            Dispatcher = dispatcher;
            Resources = resources;
            this.authenticationProvider = authenticationProvider;
            this.managerFactory = managerFactory;

            ApplicationPlugins = new BaseObservableCollection<IApplicationModelPlugin>();
            RunningApplications = new BaseObservableCollection<IApplicationModel>();
            RunningApplicationViewModels = new BaseObservableCollection<ApplicationViewModel>();
            OpcServers = new ObservableCollection<IOpcServer>();
            DataCollectorServers = new ObservableCollection<IOpcServer>();
            AvailableRoles = new List<string>();
            MessageBox = new Popup();
            Popup = new Popup();

            LoadPlugins();
            ReportCatalog = new ReportCatalog(this);
            Scheduler = new Scheduler.Scheduler();
            // The Scheduler's dictionary is merged after every offered plugin's dictionary, so it
            // wins on a duplicate key, because WPF searches merged dictionaries from last to
            // first.
            Resources.MergedDictionaries.Add(Scheduler.Resources);
        }

        /// <summary>
        /// With no setter, the composition fills the list this getter returns, which is the plugins
        /// field itself.
        /// </summary>
        [ImportMany(typeof(IApplicationModelPlugin))]
        public List<IApplicationModelPlugin> Plugins
        {
            get { return plugins; }
        }

        public Scheduler.Scheduler Scheduler { get; private set; }

        /// <summary>
        /// A plugin is offered when its licence is granted and, while the server cannot be
        /// reached, only when it is available offline.
        /// </summary>
        private void LoadPlugins()
        {
            AggregateCatalog pluginCatalog = new AggregateCatalog();
            pluginCatalog.Catalogs.Add(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, @"Mitevik*.dll"));
            CompositionContainer container = new CompositionContainer(pluginCatalog);
            try
            {
                // A composition failure is logged and loading goes on with whatever the plugins
                // list then holds, possibly nothing, so the shell still starts.
                container.ComposeParts(this);
            }
            catch (Exception exception)
            {
                ExceptionHandler.Handle(exception);
            }

            foreach (IApplicationModelPlugin plugin in plugins)
            {
                // Roles are gathered from every exported plugin before the licence check, so
                // AvailableRoles also lists roles of plugins that are not offered; a null Roles
                // counts as none and each role is added once.
                foreach (string role in plugin.Roles ?? new string[0])
                {
                    if (!AvailableRoles.Contains(role))
                        AvailableRoles.Add(role);
                }

                // A licensed plugin with AvailableOffline false is skipped when a server is
                // configured but not connected, yet it is offered when stand-alone or online.
                if (!CheckIsLicensed(plugin.LicenseName) || (IsOffline && !plugin.AvailableOffline))
                    continue;

                // Only offered plugins get their Host set, and only their resource dictionaries
                // are merged into the shell's resources.
                plugin.Host = this;
                if (plugin.ResourceDictionary != null)
                    Resources.MergedDictionaries.Add(plugin.ResourceDictionary);
                ApplicationPlugins.Add(plugin);
            }
        }

        public void AddOpcServer(string name, IOpcServer opcServer, IList<OpcItemDescription> itemFilters)
        {
            // No check is made for an existing entry with the same name, so adding twice leaves
            // two entries.
            OpcServers.Add(new OpcServerWrapper(name, opcServer, itemFilters));
        }

        public void AddDataCollectorServer(string name, IOpcServer dataCollectorServer, IList<OpcItemDescription> itemFilters)
        {
            DataCollectorServers.Add(new OpcServerWrapper(name, dataCollectorServer, itemFilters));
        }

        public IOpcServer GetOpcServer(string host, string server)
        {
            // Returns the first entry whose host and server both match with ordinal string
            // equality, or null when none matches.
            return OpcServers.FirstOrDefault(s => s.Host == host && s.Server == server);
        }

        public IOpcServer GetDataCollectorServer(string host, string server)
        {
            return DataCollectorServers.FirstOrDefault(s => s.Host == host && s.Server == server);
        }

        public void RemoveOpcServer(string name)
        {
            // ToList takes a snapshot first, because removing from the collection while the Where
            // query still enumerates it would throw; every entry with that connection name goes,
            // and an unknown name removes nothing.
            foreach (IOpcServer server in OpcServers.Where(s => s.ConnectionName == name).ToList())
                OpcServers.Remove(server);
        }

        public void RemoveDataCollectorServer(string name)
        {
            // Same snapshot rule as RemoveOpcServer.
            foreach (IOpcServer server in DataCollectorServers.Where(s => s.ConnectionName == name).ToList())
                DataCollectorServers.Remove(server);
        }

        public IAuthenticationProvider GetAuthenticationProvider()
        {
            return authenticationProvider;
        }

        public ApplicationViewModel GetApplicationViewModel(IApplicationModel applicationModel)
        {
            // Returns the window already made for this model, so once that window has been added,
            // repeated calls give the same view model.
            ApplicationViewModel viewModel = RunningApplicationViewModels.FirstOrDefault(vm => vm.ApplicationModel == applicationModel);
            if (viewModel == null)
            {
                // New windows cascade 30 units down and right per window already running and wrap
                // after ten: with 3 windows the new one sits at 90,90, and with 12 at 60,60. The
                // new view model is not added here; the caller adds it.
                int index = RunningApplicationViewModels.Count % 10;
                viewModel = new ApplicationViewModel(applicationModel) { Left = 30 * index, Top = 30 * index };
            }
            return viewModel;
        }

        public void CloseApplicationModel(IApplicationModel application)
        {
            // A model that is not running is ignored here, yet its windows are still searched for
            // and removed.
            RunningApplications.Remove(application);
            foreach (ApplicationViewModel viewModel in RunningApplicationViewModels.Where(vm => vm.ApplicationModel == application).ToList())
                RunningApplicationViewModels.Remove(viewModel);
            // When the closed model was current, the last one added among the remaining models
            // becomes current, or null once none is left.
            if (CurrentApplication == application)
                CurrentApplication = RunningApplications.LastOrDefault();
        }

        /// <summary>
        /// Resolves the host itself, the manager factory, or a manager the factory holds.
        /// </summary>
        public T Resolve<T>() where T : class
        {
            // Checked in this order: the host itself, then the factory itself, then a manager from
            // the factory; with no factory anything else yields null.
            if (this is T)
                return this as T;
            if (managerFactory is T)
                return managerFactory as T;
            return managerFactory != null ? managerFactory.GetManager<T>() : null;
        }

        public void Close()
        {
            // Ends the whole WPF application, not just one plugin application.
            System.Windows.Application.Current.Shutdown();
        }

        public void QueueBackgroundJob(Action backgroundJob)
        {
            // The job runs on a thread-pool thread, not the dispatcher thread, so UI changes must
            // go through Dispatcher. An exception it throws is logged instead of reaching the pool
            // thread, where it would end the process. The true return only fits Execute's Func<T>
            // and is discarded.
            ThreadPool.QueueUserWorkItem(state => ExceptionWrapper.Execute(() =>
            {
                backgroundJob();
                return true;
            }, false));
        }

        public void Subscribe<T>(IApplicationEventListener<T> listener)
        {
            List<object> typeListeners;
            // The first subscription for a type creates its list; subscribing the same listener
            // twice makes it run twice per event.
            if (!listeners.TryGetValue(typeof(T), out typeListeners))
            {
                typeListeners = new List<object>();
                listeners[typeof(T)] = typeListeners;
            }
            typeListeners.Add(listener);
        }

        public void Publish<T>(T applicationEvent)
        {
            List<object> typeListeners;
            // Lookup uses the compile-time type argument, so Publish<Derived> reaches only
            // Subscribe<Derived> listeners, not those subscribed for a base type; with no
            // listeners nothing happens.
            if (listeners.TryGetValue(typeof(T), out typeListeners))
            {
                // The ToList snapshot lets a listener subscribe while handling an event without
                // breaking the loop; a listener added that way first hears the next event.
                foreach (IApplicationEventListener<T> listener in typeListeners.ToList())
                    listener.HandleApplicationEvent(applicationEvent);
            }
        }

        public void HostMessageBox(string title, string message, ICommand okCommand)
        {
            // A null application model marks a host-level box; the No and Cancel commands stay
            // null.
            MessageBox.Show(null, title, message, okCommand, null, null);
        }

        public void HostMessageBox(string title, string message, ICommand okCommand, ICommand cancelCommand)
        {
            MessageBox.Show(null, title, message, okCommand, null, cancelCommand);
        }

        public void HostMessageBox(string title, string message, ICommand yesCommand, ICommand noCommand, ICommand cancelCommand, PopupDialogType dialogType = PopupDialogType.Simple)
        {
            // With PopupDialogType.YesNo the OK label becomes Yes, and noCommand fills the No
            // slot.
            MessageBox.Show(null, title, message, yesCommand, noCommand, cancelCommand, dialogType: dialogType);
        }

        public void HostPopup(string title, object content, ICommand okCommand, ICommand cancelCommand, bool stretch = false, string okString = "OK", string cancelString = "Cancel", PopupDialogType dialogType = PopupDialogType.Simple)
        {
            Popup.Show(null, title, content, okCommand, null, cancelCommand, stretch, okString, cancelString, dialogType);
        }

        public void HostPopup(string title, object content, ICommand okCommand)
        {
            Popup.Show(null, title, content, okCommand, null, null);
        }

        public void ApplicationMessageBox(IApplicationModel applicationModel, string title, string message, ICommand okCommand, PopupDialogType dialogType = PopupDialogType.Simple)
        {
            MessageBox.Show(applicationModel, title, message, okCommand, null, null, dialogType: dialogType);
        }

        public void ApplicationMessageBox(IApplicationModel applicationModel, string title, string message, ICommand okCommand, ICommand cancelCommand, PopupDialogType dialogType = PopupDialogType.Simple)
        {
            MessageBox.Show(applicationModel, title, message, okCommand, null, cancelCommand, dialogType: dialogType);
        }

        public void ApplicationMessageBox(IApplicationModel applicationModel, string title, string message, ICommand yesCommand, ICommand noCommand, ICommand cancelCommand, PopupDialogType dialogType = PopupDialogType.Simple)
        {
            MessageBox.Show(applicationModel, title, message, yesCommand, noCommand, cancelCommand, dialogType: dialogType);
        }

        public Action ShowApplicationBusyMessage(IApplicationModel applicationModel, string title, string message)
        {
            // No commands are passed, so nothing in the box closes it; it stays open until the
            // caller runs the returned action.
            MessageBox.Show(applicationModel, title, message, null, null, null);
            // The action closes MessageBox whatever it shows at that moment, so running it after
            // another message has replaced the busy one closes that message instead.
            return MessageBox.Close;
        }

        public void ApplicationPopup(IApplicationModel applicationModel, string title, object content, ICommand okCommand, bool stretch = false, string okString = "OK", string cancelString = "Cancel")
        {
            Popup.Show(applicationModel, title, content, okCommand, null, null, stretch, okString, cancelString);
        }

        public void ApplicationPopup(IApplicationModel applicationModel, string title, object content, ICommand okCommand, ICommand cancelCommand, bool stretch = false, string okString = "OK", string cancelString = "Cancel")
        {
            Popup.Show(applicationModel, title, content, okCommand, null, cancelCommand, stretch, okString, cancelString);
        }

        public Action ApplicationPopupWithClose(IApplicationModel applicationModel, string title, object content, ICommand okCommand, ICommand cancelCommand, bool stretch = false, string okString = "OK", string cancelString = "Cancel")
        {
            Popup.Show(applicationModel, title, content, okCommand, null, cancelCommand, stretch, okString, cancelString);
            // The returned Close acts on the shared Popup in the same way, closing whatever it
            // shows when called.
            return Popup.Close;
        }

        public Action ApplicationPopupWithClose(IApplicationModel applicationModel, string title, object content, bool stretch = false)
        {
            Popup.Show(applicationModel, title, content, null, null, null, stretch);
            return Popup.Close;
        }

        public Action ApplicationPopupNoBorder(IApplicationModel applicationModel, object content, bool stretch = false, bool fullScreen = false)
        {
            // A null title with no commands gives a bare popup that only the returned action
            // closes.
            Popup.Show(applicationModel, null, content, null, null, null, stretch, fullScreen: fullScreen);
            return Popup.Close;
        }

        public void ApplicationPopupTheatre(IApplicationModel applicationModel, string title, object content, bool stretch = false)
        {
            // The do-nothing OK command still closes the popup, because Popup wraps it; the button
            // is labelled Close and the popup is full screen.
            Popup.Show(applicationModel, title, content, new BaseCommand(parameter => { }), null, null, stretch, "Close", fullScreen: true);
        }

        public bool CheckIsLicensed(string definition)
        {
            // A new licence check is made on every call; LoadNewPluginApplicationCommand checks
            // again at launch, so a plugin offered at startup can still be refused then.
            return Licensing.Abstraction.Licensing.CreateLicenseCheck().ValidPlugin(definition);
        }

        public Dispatcher Dispatcher { get; private set; }

        public BaseObservableCollection<IApplicationModelPlugin> ApplicationPlugins { get; private set; }

        public IList<string> AvailableRoles { get; private set; }

        public BaseObservableCollection<IApplicationModel> RunningApplications { get; private set; }

        public BaseObservableCollection<ApplicationViewModel> RunningApplicationViewModels { get; private set; }

        public ObservableCollection<IOpcServer> OpcServers { get; private set; }

        public ObservableCollection<IOpcServer> DataCollectorServers { get; private set; }

        /// <summary>
        /// Only the current application's window is active.
        /// </summary>
        public IApplicationModel CurrentApplication
        {
            get { return currentApplication; }
            set
            {
                currentApplication = value;
                // For a model whose Host is this host, as the launch command sets it, marking its
                // window active calls back into this setter. The inner pass finds that window
                // already active and stops, because ApplicationViewModel.IsActive returns early on
                // an unchanged value.
                foreach (ApplicationViewModel viewModel in RunningApplicationViewModels)
                    viewModel.IsActive = viewModel.ApplicationModel == value;
                OnPropertyChanged("CurrentApplication");
            }
        }

        public ResourceDictionary Resources { get; private set; }

        public bool ShowMixedMode
        {
            get { return showMixedMode; }
            set { showMixedMode = value; OnPropertyChanged("ShowMixedMode"); }
        }

        public bool ShowAll
        {
            get { return showAll; }
            set { showAll = value; OnPropertyChanged("ShowAll"); }
        }

        public bool ShowLauncher
        {
            get { return showLauncher; }
            set { showLauncher = value; OnPropertyChanged("ShowLauncher"); }
        }

        /// <summary>
        /// With no server configured the shell runs stand-alone; with one, it is online while the
        /// sign-in service reaches it and offline otherwise.
        /// </summary>
        public bool IsStandAlone
        {
            // A null or empty server URI means stand-alone.
            get { return string.IsNullOrEmpty(ApplicationConfig.Fm2pServerUri); }
        }

        public bool IsOnline
        {
            // With a server configured but no provider, the shell counts as offline. The status is
            // read anew on each call, so IsOnline and IsOffline can change while the shell runs.
            get { return !IsStandAlone && authenticationProvider != null && authenticationProvider.ConnectionStatus == ConnectionState.Connected; }
        }

        public bool IsOffline
        {
            get { return !IsStandAlone && !IsOnline; }
        }

        public Popup MessageBox { get; private set; }

        public Popup Popup { get; private set; }

        public ReportCatalog ReportCatalog { get; private set; }

        public IMitevikPrincipal CurrentPrincipal
        {
            // Null when the thread's principal does not implement IMitevikPrincipal.
            get { return Thread.CurrentPrincipal as IMitevikPrincipal; }
        }

        /// <summary>
        /// Starts a new instance of the plugin given as parameter; a plugin whose licence is
        /// refused does not start.
        /// </summary>
        public ICommand LoadNewPluginApplicationCommand
        {
            get
            {
                // Each read builds a new command, which can execute only when its parameter is a
                // plugin.
                return new BaseCommand(parameter =>
                {
                    IApplicationModelPlugin plugin = (IApplicationModelPlugin)parameter;
                    if (!CheckIsLicensed(plugin.LicenseName))
                    {
                        HostMessageBox("Not licensed", plugin.Name + " is not licensed.", new BaseCommand(p => { }));
                        return;
                    }
                    IApplicationModel applicationModel = plugin.CreateApplicationModelInstance();
                    // Host and Plugin are set before the window is made, since the view model's
                    // Title reads Plugin and its IsActive reaches the host through Host.
                    applicationModel.Host = this;
                    applicationModel.Plugin = plugin;
                    RunningApplications.Add(applicationModel);
                    RunningApplicationViewModels.Add(GetApplicationViewModel(applicationModel));
                    // Set last, once the window is in RunningApplicationViewModels, so the
                    // setter's loop finds that window and activates it while deactivating the
                    // others.
                    CurrentApplication = applicationModel;
                }, parameter => parameter is IApplicationModelPlugin);
            }
        }

        public ICommand CloseApplicationCommand
        {
            // Close and select are enabled only when the parameter is an application model.
            get { return new BaseCommand(parameter => CloseApplicationModel((IApplicationModel)parameter), parameter => parameter is IApplicationModel); }
        }

        public ICommand SetCurrentAppCommand
        {
            get { return new BaseCommand(parameter => CurrentApplication = (IApplicationModel)parameter, parameter => parameter is IApplicationModel); }
        }

        public ICommand ShowMixedModeCommand
        {
            get { return new BaseCommand(parameter => ShowMixedMode = true); }
        }

        public ICommand ShowFullScreenModeCommand
        {
            get { return new BaseCommand(parameter => ShowMixedMode = false); }
        }

        public ICommand ShowAllCommand
        {
            // ShowAll and ShowLauncher flip on each run, while the mixed and full-screen commands
            // set ShowMixedMode to a fixed value.
            get { return new BaseCommand(parameter => ShowAll = !ShowAll); }
        }

        public ICommand ShowLauncherCommand
        {
            get { return new BaseCommand(parameter => ShowLauncher = !ShowLauncher); }
        }

        public ICommand ShowHelpCommand
        {
            get { return new BaseCommand(parameter => HelpManager.OpenHelp()); }
        }
    }
}
