using System;
using System.Linq;
using System.Windows;
using log4net.Config;
using Mitevik.Base.Application;
using Mitevik.Base.Application.Security;
using Mitevik.Base.Manager;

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
        /// Settings given as name=value on the command line are read by ApplicationConfig; any other
        /// argument is the file to open. The Windows user signs in through the authentication
        /// provider the settings name; with an FM2P server set, managers come from that server.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            XmlConfigurator.Configure();

            GlobalOptions.FileToOpen = e.Args.FirstOrDefault(arg => !arg.Contains("="));
            GlobalOptions.IsFm2pClient = !string.IsNullOrEmpty(ApplicationConfig.Fm2pServerUri);

            IAuthenticationProvider authenticationProvider = SignIn.CreateAuthenticationProvider(ApplicationConfig.AuthenticationProvider);
            MitevikPrincipal principal = SignIn.Authenticate(authenticationProvider, Environment.UserName, string.Empty, !GlobalOptions.IsFm2pClient);
            if (principal == null)
            {
                MessageBox.Show("Sign-in was refused for " + Environment.UserName + ".", "Mitevik");
                Shutdown();
                return;
            }

            IManagerFactory managerFactory = GlobalOptions.IsFm2pClient ? new ProxyManagerFactory(ApplicationConfig.Fm2pServerUri, principal.User, principal.Password) : null;
            Host = new ApplicationModelHost(authenticationProvider, managerFactory);
            Resources.MergedDictionaries.Add(Host.Resources);

            MainWindow = new MainWindow() { DataContext = Host };
            MainWindow.Show();
        }
    }
}
