/*
 * Groups a plugin's reports, customisable reports and report providers, with a resource dictionary
 * for parameter editing.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Mitevik.Base.Application.Report
{
    public interface IReportPlugin
    {
        string Name { get; }

        IApplicationModelHost Host { get; set; }

        BaseObservableCollection<IReport> Reports { get; }
        BaseObservableCollection<ICustomisableReport> CustomisableReports { get; }
        ObservableCollection<ReportProvider> ReportProviders { get; }
        ResourceDictionary ParameterDictionary { get; }
    }
}
