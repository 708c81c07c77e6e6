/*
 * Starts the application. It configures log4net, takes a file to open from the command line, and
 * signs the user in through the authentication provider type named in configuration. It then
 * builds the application host and shows the main window. The host gets a manager factory that
 * talks to the server when a server URI is configured, and to a local NHibernate database
 * otherwise. It also gets an in-memory OPC server when the configuration lists item ids. Any
 * exception during start-up is logged and shown to the user, and then the application ends.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using log4net.Config;
using Mitevik.Base.Application;
using Mitevik.Base.Application.Security;
using Mitevik.Base.Manager;
using Mitevik.Opc;
using Mitevik.Stubs;

namespace Mitevik.Base
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : BaseApplication
    {
        public App()
        {
        }

        /// <summary>
        /// Reads the settings and the file to open from the command line, signs the user in
        /// through the authentication provider the settings name, and shows the shell.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            XmlConfigurator.Configure();
            // Keeps the application alive while the sign-in dialog opens and closes, because no
            // main window exists yet; the mode switches to close-on-main-window once the shell is
            // shown.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            // Arguments containing '=' are name=value settings read by ApplicationConfig, so only
            // the first argument without '=' that names an existing file is taken; the result is
            // null when no argument qualifies.
            GlobalOptions.FileToOpen = e.Args.FirstOrDefault(arg => !arg.Contains("=") && File.Exists(arg));
            GlobalOptions.IsFm2pClient = !string.IsNullOrEmpty(ApplicationConfig.Fm2pServerUri);

            try
            {
                // Type.GetType is told to throw if the name does not resolve, and the type needs a
                // public parameterless constructor; either failure lands in the catch below and
                // ends the application.
                IAuthenticationProvider authenticationProvider = (IAuthenticationProvider)Activator.CreateInstance(Type.GetType(ApplicationConfig.AuthenticationProvider, true));
                string userName = Environment.UserName;
                string password = string.Empty;
                // With client identity the Windows user name is used as it is, and the password
                // stays empty.
                if (!authenticationProvider.UseClientIdentity)
                {
                    SignInWindow signIn = new SignInWindow(userName);
                    if (signIn.ShowDialog() != true)
                    {
                        // Cancelling sign-in must end the application explicitly, because the
                        // shutdown mode set above would otherwise keep it running with no window.
                        Shutdown();
                        return;
                    }
                    userName = signIn.UserName;
                    password = signIn.Password;
                }

                // A null user means the credentials were rejected. The third argument is true only
                // when no server URI is configured.
                Fm2pUser user = authenticationProvider.Authenticate(userName, password, !GlobalOptions.IsFm2pClient);
                if (user == null)
                {
                    MessageBox.Show("Sign-in failed.", "Mitevik");
                    Shutdown();
                    return;
                }
                // The password is kept on the principal as well as being passed to the manager
                // factory below.
                MitevikPrincipal.SetSecurityPrincipal(new MitevikPrincipal(user) { Password = password });

                // Host must be assigned before AddInMemoryOpcServer runs, because that method
                // registers its server on Host.
                Host = new ApplicationModelHost(Dispatcher, Resources, authenticationProvider, CreateManagerFactory(user.User, password));
                AddInMemoryOpcServer();

                MainWindow = new MainWindow { DataContext = Host };
                ShutdownMode = ShutdownMode.OnMainWindowClose;
                MainWindow.Show();
            }
            catch (Exception exception)
            {
                // Shutdown is needed here because, in explicit shutdown mode, no closing window
                // would end the process.
                ExceptionHandler.Handle(exception);
                MessageBox.Show(exception.Message, "Mitevik");
                Shutdown();
            }
        }

        /// <summary>
        /// Online the managers are the server's; stand-alone they come from the database the
        /// hibernate-configuration section names, if any.
        /// </summary>
        private static IManagerFactory CreateManagerFactory(string user, string password)
        {
            // In server mode the local hibernate-configuration section is not read at all, and the
            // signed-in credentials go to the proxy instead.
            if (GlobalOptions.IsFm2pClient)
                return new ProxyManagerFactory(ApplicationConfig.Fm2pServerUri, user, password);

            NHibernate.Cfg.IHibernateConfiguration hibernateConfiguration = ConfigurationManager.GetSection("hibernate-configuration") as NHibernate.Cfg.IHibernateConfiguration;
            // Returns null when the config file has no hibernate-configuration section, so the
            // host then receives a null manager factory.
            return hibernateConfiguration != null ? new NHManagerFactory(new NHConfiguration(hibernateConfiguration.SessionFactory)) : null;
        }

        /// <summary>
        /// The appSetting "InMemoryOpcServer" lists numeric item ids ("Path.Name;...") of the OPC
        /// server stand-in; without it no stand-in is added.
        /// </summary>
        private void AddInMemoryOpcServer()
        {
            string itemIds = ConfigurationManager.AppSettings["InMemoryOpcServer"];
            if (string.IsNullOrEmpty(itemIds))
                return;

            InMemoryOpcServer server = new InMemoryOpcServer("localhost", "InMemory");
            // Empty entries from doubled or trailing ';' are skipped.
            foreach (string itemId in itemIds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Splits at the last dot. For example, 'Plant.Line1.Flow' gives path 'Plant.Line1'
                // and name 'Flow'. 'Flow' has no dot, so dot is -1, the path is empty and
                // Substring(0) keeps the whole id.
                int dot = itemId.LastIndexOf('.');
                // Every item is registered as numeric with an initial value of 0.0.
                server.AddItem(dot < 0 ? string.Empty : itemId.Substring(0, dot), itemId.Substring(dot + 1), DataTypeFilter.Numeric, 0.0);
            }
            Host.AddOpcServer(server.ConnectionName, server, null);
        }
    }
}
