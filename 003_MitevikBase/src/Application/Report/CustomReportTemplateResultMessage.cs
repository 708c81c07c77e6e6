using Mitevik.Base.Manager;

namespace Mitevik.Base.Application.Report
{
    /// <summary>
    /// Result of storing custom report template metadata.
    /// </summary>
    public class CustomReportTemplateResultMessage : BaseResultMessage<CustomReportTemplateMetadata>
    {
    }
}
