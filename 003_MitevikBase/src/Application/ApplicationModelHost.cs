using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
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
using Mitevik.Base.Application.Scheduler;
using Mitevik.Base.Application.Security;
using Mitevik.Base.Manager;
using Mitevik.Opc;

namespace Mitevik.Base.Application
{
    /// <summary>
    /// The shell's side of IApplicationModelHost: the plugins exported through MEF from Mitevik*.dll
    /// files in the application directory, the running applications, the process-data servers and
    /// the one message box and popup the main window shows. A plugin whose licence is refused is
    /// listed but never started.
    /// </summary>
    public class ApplicationModelHost : BaseModel, IApplicationModelHost
    {
        private readonly IAuthenticationProvider authenticationProvider;
        private readonly IManagerFactory managerFactory;
        private readonly Dictionary<Type, List<object>> listeners = new Dictionary<Type, List<object>>();
        private readonly List<IApplicationModelPlugin> plugins = new List<IApplicationModelPlugin>();
        private IApplicationModel currentApplication;
        private bool showMixedMode = true;
        private bool showAll = true;
        private bool showLauncher = true;

        public ApplicationModelHost(IAuthenticationProvider authenticationProvider, IManagerFactory managerFactory)
        {
            this.authenticationProvider = authenticationProvider;
            this.managerFactory = managerFactory;
            Dispatcher = Dispatcher.CurrentDispatcher;
            Resources = new ResourceDictionary();
            ApplicationPlugins = new BaseObservableCollection<IApplicationModelPlugin>();
            RunningApplications = new BaseObservableCollection<IApplicationModel>();
            RunningApplicationViewModels = new BaseObservableCollection<ApplicationViewModel>();
            OpcServers = new ObservableCollection<IOpcServer>();
            DataCollectorServers = new ObservableCollection<IOpcServer>();
            MessageBox = new Popup();
            Popup = new Popup();

            AggregateCatalog pluginCatalog = new AggregateCatalog();
            pluginCatalog.Catalogs.Add(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, @"Mitevik*.dll"));
            CompositionContainer container = new CompositionContainer(pluginCatalog);
            try
            {
                container.ComposeParts(this);

                foreach (IApplicationModelPlugin plugin in plugins)
                {
                    plugin.Host = this;
                    ApplicationPlugins.Add(plugin);
                    if (plugin.ResourceDictionary != null)
                        Resources.MergedDictionaries.Add(plugin.ResourceDictionary);
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.Handle(exception);
            }

            AvailableRoles = ApplicationPlugins.Where(p => p.Roles != null).SelectMany(p => p.Roles).Distinct().ToList();
            Scheduler = new global::Mitevik.Base.Application.Scheduler.Scheduler();
            Resources.MergedDictionaries.Add(Scheduler.Resources);
            ReportCatalog = new ReportCatalog(this);
        }

        [ImportMany(typeof(IApplicationModelPlugin))]
        public List<IApplicationModelPlugin> Plugins
        {
            get { return plugins; }
        }

        public IScheduler Scheduler { get; private set; }

        public void AddOpcServer(string name, IOpcServer opcServer, IList<OpcItemDescription> itemFilters)
        {
            OpcServers.Add(new OpcServerWrapper(name, opcServer, itemFilters));
        }

        public void AddDataCollectorServer(string name, IOpcServer dataCollectorServer, IList<OpcItemDescription> itemFilters)
        {
            DataCollectorServers.Add(new OpcServerWrapper(name, dataCollectorServer, itemFilters));
        }

        public IOpcServer GetOpcServer(string host, string server)
        {
            return OpcServers.FirstOrDefault(s => s.Host == host && s.Server == server);
        }

        public IOpcServer GetDataCollectorServer(string host, string server)
        {
            return DataCollectorServers.FirstOrDefault(s => s.Host == host && s.Server == server);
        }

        public void RemoveOpcServer(string name)
        {
            foreach (var server in OpcServers.Where(s => s.ConnectionName == name).ToList())
                OpcServers.Remove(server);
        }

        public void RemoveDataCollectorServer(string name)
        {
            foreach (var server in DataCollectorServers.Where(s => s.ConnectionName == name).ToList())
                DataCollectorServers.Remove(server);
        }

        public IAuthenticationProvider GetAuthenticationProvider()
        {
            return authenticationProvider;
        }

        public ApplicationViewModel GetApplicationViewModel(IApplicationModel applicationModel)
        {
            return RunningApplicationViewModels.FirstOrDefault(vm => vm.ApplicationModel == applicationModel)
                ?? new ApplicationViewModel(applicationModel);
        }

        public void CloseApplicationModel(IApplicationModel application)
        {
            RunningApplicationViewModels.Remove(GetApplicationViewModel(application));
            RunningApplications.Remove(application);
            if (CurrentApplication == application)
                CurrentApplication = RunningApplications.LastOrDefault();
        }

        /// <summary>
        /// Managers come from the FM2P server; standalone there is none, and null is returned.
        /// </summary>
        public T Resolve<T>() where T : class
        {
            return managerFactory != null ? managerFactory.GetManager<T>() : null;
        }

        public void Close()
        {
            System.Windows.Application.Current.Shutdown();
        }

        public void QueueBackgroundJob(Action backgroundJob)
        {
            ThreadPool.QueueUserWorkItem(delegate (object state)
            {
                try
                {
                    backgroundJob();
                }
                catch (Exception e)
                {
                    ExceptionHandler.Handle(e);
                }
            });
        }

        public void Subscribe<T>(IApplicationEventListener<T> listener)
        {
            if (!listeners.ContainsKey(typeof(T)))
                listeners[typeof(T)] = new List<object>();
            listeners[typeof(T)].Add(listener);
        }

        public void Publish<T>(T applicationEvent)
        {
            List<object> subscribed;
            if (listeners.TryGetValue(typeof(T), out subscribed))
            {
                foreach (IApplicationEventListener<T> listener in subscribed.ToList())
                    listener.HandleApplicationEvent(applicationEvent);
            }
        }

        public void HostMessageBox(string title, string message, ICommand okCommand)
        {
            MessageBox.Show(null, title, message, okCommand, null, null);
        }

        public void HostMessageBox(string title, string message, ICommand okCommand, ICommand cancelCommand)
        {
            MessageBox.Show(null, title, message, okCommand, null, cancelCommand);
        }

        public void HostMessageBox(string title, string message, ICommand yesCommand, ICommand noCommand, ICommand cancelCommand, PopupDialogType dialogType = PopupDialogType.Simple)
        {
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
            MessageBox.Show(applicationModel, title, message, null, null, null);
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
            return Popup.Close;
        }

        public Action ApplicationPopupWithClose(IApplicationModel applicationModel, string title, object content, bool stretch = false)
        {
            Popup.Show(applicationModel, title, content, null, null, null, stretch);
            return Popup.Close;
        }

        public Action ApplicationPopupNoBorder(IApplicationModel applicationModel, object content, bool stretch = false, bool fullScreen = false)
        {
            Popup.Show(applicationModel, null, content, null, null, null, stretch, fullScreen: fullScreen);
            return Popup.Close;
        }

        public void ApplicationPopupTheatre(IApplicationModel applicationModel, string title, object content, bool stretch = false)
        {
            Popup.Show(applicationModel, title, content, null, null, null, stretch, fullScreen: true);
        }

        /// <summary>
        /// Asks the licence check that Licensing gives; a refusal is final.
        /// </summary>
        public bool CheckIsLicensed(string definition)
        {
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
        /// The current application's window is the active one; the others are not.
        /// </summary>
        public IApplicationModel CurrentApplication
        {
            get { return currentApplication; }
            set
            {
                currentApplication = value;
                foreach (var viewModel in RunningApplicationViewModels)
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
        /// Standalone when no FM2P server is set; online when signed in through a reachable server.
        /// </summary>
        public bool IsOnline
        {
            get { return GlobalOptions.IsFm2pClient && authenticationProvider.ConnectionStatus == ConnectionState.Connected; }
        }

        public bool IsOffline
        {
            get { return GlobalOptions.IsFm2pClient && !IsOnline; }
        }

        public bool IsStandAlone
        {
            get { return !GlobalOptions.IsFm2pClient; }
        }

        public Popup MessageBox { get; private set; }
        public Popup Popup { get; private set; }

        public ReportCatalog ReportCatalog { get; private set; }

        public IMitevikPrincipal CurrentPrincipal
        {
            get { return Thread.CurrentPrincipal as IMitevikPrincipal; }
        }

        /// <summary>
        /// Starts a new instance of the plugin given as parameter, in its own window.
        /// </summary>
        public ICommand LoadNewPluginApplicationCommand
        {
            get
            {
                return new BaseCommand(parameter =>
                {
                    var plugin = (IApplicationModelPlugin)parameter;
                    if (!CheckIsLicensed(plugin.LicenseName))
                    {
                        HostMessageBox(plugin.Name, plugin.Name + " is not licensed.", new BaseCommand(p => true), null, null, PopupDialogType.Error);
                        return;
                    }
                    var application = plugin.CreateApplicationModelInstance();
                    application.Host = this;
                    application.Plugin = plugin;
                    var viewModel = GetApplicationViewModel(application);
                    viewModel.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == "IsActive" && viewModel.IsActive && CurrentApplication != application)
                            CurrentApplication = application;
                    };
                    RunningApplications.Add(application);
                    RunningApplicationViewModels.Add(viewModel);
                    CurrentApplication = application;
                });
            }
        }

        public ICommand CloseApplicationCommand
        {
            get { return new BaseCommand(parameter => CloseApplicationModel((IApplicationModel)parameter)); }
        }

        public ICommand SetCurrentAppCommand
        {
            get { return new BaseCommand(parameter => CurrentApplication = (IApplicationModel)parameter); }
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
