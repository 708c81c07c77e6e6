using System.Collections.Generic;

namespace Mitevik.Base.Application.Report
{
    /// <summary>
    /// Adds nothing to List; it gives the list its own type name.
    /// </summary>
    public class ReportProviderList : List<ReportProvider>
    {
    }
}
