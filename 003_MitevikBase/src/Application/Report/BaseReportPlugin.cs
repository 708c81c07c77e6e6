/*
 * Holds a plugin's reports, customisable reports and report providers in collections that the
 * constructor creates once and no outside caller can replace. Setting Host stores it and copies it
 * onto each report already in either collection at that moment. ParameterDictionary stays null
 * until a subclass assigns it.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Mitevik.Base.Application.Report
{
    /// <summary>
    /// Base of the report plugins; setting the host passes it to every report of the plugin.
    /// </summary>
    public abstract class BaseReportPlugin : IReportPlugin
    {
        private IApplicationModelHost host;

        protected BaseReportPlugin()
        {
            Reports = new BaseObservableCollection<IReport>();
            CustomisableReports = new BaseObservableCollection<ICustomisableReport>();
            ReportProviders = new ObservableCollection<ReportProvider>();
        }

        public abstract string Name { get; }

        public IApplicationModelHost Host
        {
            get { return host; }
            // Reports added after this point get no host from here, so Host has to be set again to
            // reach them.
            set
            {
                host = value;
                foreach (IReport report in Reports)
                    report.Host = value;
                foreach (ICustomisableReport report in CustomisableReports)
                    report.Host = value;
            }
        }

        public BaseObservableCollection<IReport> Reports { get; private set; }

        public BaseObservableCollection<ICustomisableReport> CustomisableReports { get; private set; }

        public ObservableCollection<ReportProvider> ReportProviders { get; private set; }

        public ResourceDictionary ParameterDictionary { get; protected set; }
    }
}
