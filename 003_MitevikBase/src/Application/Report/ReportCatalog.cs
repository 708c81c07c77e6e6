/*
 * Building the catalog does all the discovery. The constructor scans the assemblies that match the
 * pattern in the application's base directory, lets MEF fill the plugin list, and then hands the
 * host to each plugin it found, which passes it on to that plugin's reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace Mitevik.Base.Application.Report
{
    /// <summary>
    /// Collects the report plugins exported through MEF from Mitevik*.dll files in the application
    /// directory, and gives each the host.
    /// </summary>
    public class ReportCatalog
    {
        private readonly List<IReportPlugin> reportPlugins = new List<IReportPlugin>();

        public ReportCatalog(IApplicationModelHost host)
        {
            AggregateCatalog pluginCatalog = new AggregateCatalog();
            pluginCatalog.Catalogs.Add(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory, @"Mitevik*.dll"));
            CompositionContainer container = new CompositionContainer(pluginCatalog);
            try
            {
                // MEF fills the list behind the get-only ReportPlugins import. If composition
                // fails, the host loop is skipped and the exception goes to
                // ExceptionHandler.Handle.
                container.ComposeParts(this);

                foreach (IReportPlugin reportPlugin in reportPlugins)
                {
                    reportPlugin.Host = host;
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.Handle(exception);
            }
        }

        [ImportMany(typeof(IReportPlugin))]
        public List<IReportPlugin> ReportPlugins
        {
            get { return reportPlugins; }
        }
    }
}
