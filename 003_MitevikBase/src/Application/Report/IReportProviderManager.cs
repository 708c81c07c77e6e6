/*
 * Manager that saves report providers and returns all of them.
 */
using Mitevik.Base.Manager;

namespace Mitevik.Base.Application.Report
{
    public interface IReportProviderManager : IManager
    {
        bool Save(ReportProvider provider);
        ReportProviderList GetAll();
    }
}
