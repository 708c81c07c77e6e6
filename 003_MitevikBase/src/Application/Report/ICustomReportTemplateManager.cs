/*
 * Stores custom report templates, with metadata and content handled separately. Create takes
 * metadata plus the raw template bytes. Content is fetched either by Guid or by model type and
 * report name.
 */
using System;
using System.Collections.Generic;
using Mitevik.Base.Manager;

namespace Mitevik.Base.Application.Report
{
    public interface ICustomReportTemplateManager
    {
        CustomReportTemplateResultMessage Create(CustomReportTemplateMetadata metadata, byte[] template);
        CustomReportTemplateMetadata GetTemplateMetadata(Guid id);
        CustomReportTemplateContent GetTemplateContent(Guid id);
        /// <summary>
        /// Alternative lookup by model type and report name instead of Guid.
        /// </summary>
        CustomReportTemplateContent GetTemplateContent(string modelType, string reportName);
        IList<CustomReportTemplateMetadata> GetTemplateMetadatas(string modelType);
        CustomReportTemplateResultMessage UpdateTemplateMetadata(CustomReportTemplateMetadata metadata);
        /// <summary>
        /// Content updates report only a bool, whereas metadata updates return a result message.
        /// </summary>
        bool UpdateTemplateContent(CustomReportTemplateContent content);
        bool Delete(Guid id);
    }
}
