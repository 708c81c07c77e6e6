/*
 * Named report with parameters and a template, run with a parameter collection.
 */
namespace Mitevik.Base.Application.Report
{
    public interface IReport
    {
        string Name { get; }
        bool IsStandalone { get; }

        IApplicationModelHost Host { get; set; }

        BaseReportParameterCollection Parameters { get; }
        object Template { get;}

        object RunReport(BaseReportParameterCollection parameters);
    }
}
