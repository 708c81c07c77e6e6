/*
 * Exposes Flocalc to the host through MEF as an IApplicationModelPlugin with fixed descriptive
 * strings, a single role, offline availability and a resource dictionary loaded when the plugin is
 * constructed. CreateApplicationModelInstance builds a FlocalcApplicationModel that copies Host
 * and points back to this plugin, so Host must be set before that call. It also takes a workbook
 * or template file from the shared GlobalOptions.FileToOpen and opens it in that new model.
 */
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
    /// MEF-exported plugin that starts Flocalc. Its resources hold the views of the workbook, the
    /// calculation and the calculation library.
    /// </summary>
    [Export(typeof(IApplicationModelPlugin))]
    public class FlocalcApplicationModelPlugin : IApplicationModelPlugin
    {
        public FlocalcApplicationModelPlugin()
        {
            SubPlugins = new List<IApplicationModelPlugin>();
            // Setting Source loads FlocalcDictionary.xaml from the Mitevik.Flocalc assembly's
            // resources through a pack URI.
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
            get { return "Flocalc"; }
        }

        public string Description
        {
            get { return "Flow calculations"; }
        }

        public string LongDescription
        {
            get { return "Workbooks of flow calculations, linked to each other and to OPC servers."; }
        }

        public string VersionDescription
        {
            // Reads the assembly version of this plugin's type on each call.
            get { return "Version " + GetType().Assembly.GetName().Version; }
        }

        public string DefaultRole
        {
            get { return "Flocalc"; }
        }

        public string[] Roles
        {
            get { return new[] { DefaultRole }; }
        }

        public bool IsCorePlugin
        {
            get { return false; }
        }

        /// <summary>
        /// Workbooks and templates are files, so Flocalc needs no server.
        /// </summary>
        public bool AvailableOffline
        {
            get { return true; }
        }

        public IApplicationModelHost Host { get; set; }

        public T CreateInstance<T>()
        {
            // T needs a public parameterless constructor; Activator throws otherwise.
            return Activator.CreateInstance<T>();
        }

        /// <summary>
        /// A .fwx or .ftx file named on the command line is opened in the first Flocalc started.
        /// </summary>
        public IApplicationModel CreateApplicationModelInstance()
        {
            var model = new FlocalcApplicationModel() { Host = Host, Plugin = this };
            string file = GlobalOptions.FileToOpen;
            // The extension check ignores case, so "PLANT.FWX" also matches; any other extension
            // leaves FileToOpen untouched.
            if (!string.IsNullOrEmpty(file)
                && (Path.GetExtension(file).Equals(".fwx", StringComparison.OrdinalIgnoreCase) || Path.GetExtension(file).Equals(".ftx", StringComparison.OrdinalIgnoreCase)))
            {
                // Cleared before loading, so later instances never open the same file, even if
                // this load throws.
                GlobalOptions.FileToOpen = null;
                // The direct cast means a loaded object that is not a BaseViewModel throws rather
                // than being skipped.
                model.OpenViewModel((BaseViewModel)model.LoadFlocalcObject(file));
            }
            return model;
        }

        public ResourceDictionary ResourceDictionary { get; private set; }

        public string ParentPluginName { get; set; }

        public List<IApplicationModelPlugin> SubPlugins { get; private set; }
    }
}
