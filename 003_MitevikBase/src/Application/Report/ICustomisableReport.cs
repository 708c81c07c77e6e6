/*
 * Report whose model can be customised, naming its model type and assemblies.
 */
using System.Collections.Generic;
using Mitevik.Base.Application.Report;

namespace Mitevik.Base.Application.Report
{
    public interface ICustomisableReport : IReport
    {
        string ModelName { get; }
        string ModelType { get; }
        IList<string> ModelAssemblies { get;}

        object DefaultModel { get;}

        /// <summary>
        /// Lets callers check the parameters before a model is requested.
        /// </summary>
        bool CanGetModel(BaseReportParameterCollection parameters);
    }
}
