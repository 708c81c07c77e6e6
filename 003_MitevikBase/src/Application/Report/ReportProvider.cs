using System;

namespace Mitevik.Base.Application.Report
{
    /// <summary>
    /// A stored source of reports, listed by the report plugins.
    /// </summary>
    public class ReportProvider
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string PluginName { get; set; }
    }
}
