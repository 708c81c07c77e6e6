/*
 * Comparison modes for report parameters: a single value or a range.
 */
using System.Windows;
using Mitevik.Base.Application.Security;

namespace Mitevik.Base.Application.Report
{
    public enum ReportParameterCriteria
    {
        Equals,
        Between
    }
}
