using Mitevik.Base;
using Mitevik.Base.Application;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;

namespace Mitevik.Flocalc
{
    /// <summary>
    /// MEF-exported plugin the shell lists and starts; each start is a new FlocalcApplicationModel.
    /// A .fwx or .ftx file named on the command line opens in the first Flocalc started.
    /// </summary>
    [Export(typeof(IApplicationModelPlugin))]
    public class FlocalcPlugin : IApplicationModelPlugin
    {
        public FlocalcPlugin()
        {
            SubPlugins = new List<IApplicationModelPlugin>();
            ResourceDictionary = new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/Mitevik.Flocalc;Component/View/FlocalcDictionary.xaml")
            };
        }

        public string Name
        {
            get { return "FLOCALC.net"; }
        }

        public string LicenseName
        {
            get { return "FLOCALC.net"; }
        }

        public string Description
        {
            get { return "Flow calculations"; }
        }

        public string LongDescription
        {
            get { return "Workbooks of flow-measurement calculations, saved as .fwx files, and calculation templates (.ftx)."; }
        }

        public string VersionDescription
        {
            get { return "Version " + GetType().Assembly.GetName().Version; }
        }

        public string DefaultRole
        {
            get { return null; }
        }

        public string[] Roles
        {
            get { return new string[0]; }
        }

        public bool IsCorePlugin
        {
            get { return false; }
        }

        public bool AvailableOffline
        {
            get { return true; }
        }

        public IApplicationModelHost Host { get; set; }

        public T CreateInstance<T>()
        {
            return Activator.CreateInstance<T>();
        }

        public IApplicationModel CreateApplicationModelInstance()
        {
            var applicationModel = new FlocalcApplicationModel() { Host = Host, Plugin = this };

            string file = GlobalOptions.FileToOpen;
            if (file != null && (Path.GetExtension(file).Equals(".fwx", StringComparison.OrdinalIgnoreCase) || Path.GetExtension(file).Equals(".ftx", StringComparison.OrdinalIgnoreCase)))
            {
                GlobalOptions.FileToOpen = null;
                applicationModel.OpenViewModel((BaseViewModel)applicationModel.LoadFlocalcObject(file));
            }
            return applicationModel;
        }

        public ResourceDictionary ResourceDictionary { get; private set; }

        public string ParentPluginName { get; set; }

        public List<IApplicationModelPlugin> SubPlugins { get; private set; }
    }
}
