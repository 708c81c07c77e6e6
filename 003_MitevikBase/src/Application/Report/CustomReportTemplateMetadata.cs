using System;

namespace Mitevik.Base.Application.Report
{
    /// <summary>
    /// Describes a stored custom report template: the report and model it belongs to, and whether
    /// only its owner sees it.
    /// </summary>
    public class CustomReportTemplateMetadata
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ModelType { get; set; }
        public string ReportName { get; set; }
        public bool IsPrivate { get; set; }
        public Guid OwnerId { get; set; }
    }
}
