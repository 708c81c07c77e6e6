/*
 * Defines the services a shell offers to plugin applications and their view models. OPC and
 * data-collector servers are registered and removed by a name, but looked up by host and server
 * strings. It also covers authentication, type resolution, background jobs and typed
 * publish/subscribe, where Publish<T> pairs with IApplicationEventListener<T>. Dialogs come in
 * host-level and per-application variants, alongside licence checks and WPF state such as the
 * Dispatcher and resources. Plugins, running applications and their view models are exposed as
 * observable collections, so bound views can follow additions and removals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Mitevik.Base.Application.Report;
using Mitevik.Base.Application.Security;
using Mitevik.Opc;

namespace Mitevik.Base.Application
{
    public interface IApplicationModelHost
    {
        /// <summary>
        /// Registers a server under a caller-chosen name, with a list of item descriptions used as
        /// filters.
        /// </summary>
        void AddOpcServer(string name, IOpcServer opcServer, IList<OpcItemDescription> itemFilters);
        void AddDataCollectorServer(string name, IOpcServer dataCollectorServer, IList<OpcItemDescription> itemFilters);

        /// <summary>
        /// Looks a server up by host and server strings, not by the name passed when it was added.
        /// </summary>
        IOpcServer GetOpcServer(string host, string server);
        IOpcServer GetDataCollectorServer(string host, string server);

        void RemoveOpcServer(string name);
        void RemoveDataCollectorServer(string name);

        IAuthenticationProvider GetAuthenticationProvider();

        ApplicationViewModel GetApplicationViewModel(IApplicationModel applicationModel);
        void CloseApplicationModel(IApplicationModel application);

        /// <summary>
        /// Unlike ITypeFactory.Resolve, T is restricted to reference types here.
        /// </summary>
        T Resolve<T>() where T : class;
        void Close();

        /// <summary>
        /// The job takes no arguments and returns nothing, so any result must reach the caller
        /// through state the delegate captures.
        /// </summary>
        void QueueBackgroundJob(Action backgroundJob);

        void Subscribe<T>(Event.IApplicationEventListener<T> listener);
        /// <summary>
        /// Events are matched to listeners by the type parameter; HandleApplicationEvent(T)
        /// receives the published value.
        /// </summary>
        void Publish<T>(T applicationEvent);

        void HostMessageBox(string title, string message, ICommand okCommand);
        void HostMessageBox(string title, string message, ICommand okCommand, ICommand cancelCommand);
        /// <summary>
        /// dialogType defaults to Simple, and PopupDialogType also offers a YesNo style for this
        /// three-command form.
        /// </summary>
        void HostMessageBox(string title, string message, ICommand yesCommand, ICommand noCommand, ICommand cancelCommand, PopupDialogType dialogType = PopupDialogType.Simple);

        void HostPopup(string title, object content, ICommand okCommand, ICommand cancelCommand, bool stretch = false, string okString = "OK", string cancelString = "Cancel", PopupDialogType dialogType = PopupDialogType.Simple);

        void HostPopup(string title, object content, ICommand okCommand);

        /// <summary>
        /// The Application overloads differ from the Host ones by taking an IApplicationModel as
        /// their first argument.
        /// </summary>
        void ApplicationMessageBox(IApplicationModel applicationModel, string title, string message, ICommand okCommand, PopupDialogType dialogType = PopupDialogType.Simple);
        void ApplicationMessageBox(IApplicationModel applicationModel, string title, string message, ICommand okCommand, ICommand cancelCommand, PopupDialogType dialogType = PopupDialogType.Simple);
        void ApplicationMessageBox(IApplicationModel applicationModel, string title, string message, ICommand yesCommand, ICommand noCommand, ICommand cancelCommand, PopupDialogType dialogType = PopupDialogType.Simple);
        /// <summary>
        /// Returns an Action to the caller instead of void, as ApplicationPopupWithClose and
        /// ApplicationPopupNoBorder also do.
        /// </summary>
        Action ShowApplicationBusyMessage(IApplicationModel applicationModel, string title, string message);

        void ApplicationPopup(IApplicationModel applicationModel, string title, object content, ICommand okCommand, bool stretch = false, string okString = "OK", string cancelString = "Cancel");
        void ApplicationPopup(IApplicationModel applicationModel, string title, object content, ICommand okCommand, ICommand cancelCommand, bool stretch = false, string okString = "OK", string cancelString = "Cancel");

        Action ApplicationPopupWithClose(IApplicationModel applicationModel, string title, object content, ICommand okCommand, ICommand cancelCommand, bool stretch = false, string okString = "OK", string cancelString = "Cancel");

        Action ApplicationPopupWithClose(IApplicationModel applicationModel, string title, object content, bool stretch = false);

        Action ApplicationPopupNoBorder(IApplicationModel applicationModel, object content, bool stretch = false, bool fullScreen = false);
        void ApplicationPopupTheatre(IApplicationModel applicationModel, string title, object content, bool stretch = false);

        bool CheckIsLicensed(string definition);

        /// <summary>
        /// Work touching WPF objects from background jobs can be marshalled through this Dispatcher
        /// to its owning thread.
        /// </summary>
        Dispatcher Dispatcher { get; }

        BaseObservableCollection<IApplicationModelPlugin> ApplicationPlugins { get; }
        IList<string> AvailableRoles { get; }

        BaseObservableCollection<IApplicationModel> RunningApplications { get; }
        BaseObservableCollection<ApplicationViewModel> RunningApplicationViewModels { get; }
        ObservableCollection<IOpcServer> OpcServers { get; }
        ObservableCollection<IOpcServer> DataCollectorServers { get; }

        /// <summary>
        /// Settable directly, alongside SetCurrentAppCommand, which is exposed for bindings.
        /// </summary>
        IApplicationModel CurrentApplication { get; set; }

        ResourceDictionary Resources { get; }

        bool ShowMixedMode { get; set; }
        bool ShowAll { get; set; }
        bool ShowLauncher { get; set; }
        /// <summary>
        /// Online, offline and stand-alone state are exposed as separate read-only flags.
        /// </summary>
        bool IsOnline { get; }
        bool IsOffline { get; }
        bool IsStandAlone { get; }

        Popup MessageBox { get; }
        Popup Popup { get; }

        ReportCatalog ReportCatalog { get; }

        IMitevikPrincipal CurrentPrincipal { get; }

        /// <summary>
        /// Commands exposed for binding from the shell's views.
        /// </summary>
        ICommand LoadNewPluginApplicationCommand { get; }
        ICommand CloseApplicationCommand { get; }
        ICommand SetCurrentAppCommand { get; }
        ICommand ShowMixedModeCommand { get; }
        ICommand ShowFullScreenModeCommand { get; }
        ICommand ShowAllCommand { get; }
        ICommand ShowLauncherCommand { get; }
        ICommand ShowHelpCommand { get; }
    }
}
