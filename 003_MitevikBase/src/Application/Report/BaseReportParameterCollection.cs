using System.Collections.Generic;

namespace Mitevik.Base.Application.Report
{
    /// <summary>
    /// The parameters of a report, in the order the report reads them.
    /// </summary>
    public class BaseReportParameterCollection : List<BaseReportParameter>
    {
        /// <summary>
        /// Copies every parameter, so values set on the copy leave the original alone.
        /// </summary>
        public BaseReportParameterCollection Clone()
        {
            BaseReportParameterCollection clone = new BaseReportParameterCollection();
            foreach (BaseReportParameter parameter in this)
            {
                clone.Add(parameter.Clone());
            }
            return clone;
        }
    }
}
