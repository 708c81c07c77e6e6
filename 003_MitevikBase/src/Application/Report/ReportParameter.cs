using System;

namespace Mitevik.Base.Application.Report
{
    /// <summary>
    /// A report parameter whose value is of type T; the parameter views pick their template by T.
    /// </summary>
    public class ReportParameter<T> : BaseReportParameter
    {
        public ReportParameter(IReport owner)
            : base(owner)
        {
        }

        public Type ParameterType
        {
            get { return typeof(T); }
        }

        public override BaseReportParameter Clone()
        {
            return new ReportParameter<T>(Owner) { Value = Value };
        }
    }
}
