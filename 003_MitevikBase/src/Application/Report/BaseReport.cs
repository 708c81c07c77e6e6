namespace Mitevik.Base.Application.Report
{
    /// <summary>
    /// Base of the plugin reports: the parameters, and the template built by the report.
    /// </summary>
    public abstract class BaseReport : IReport
    {
        private readonly BaseReportParameterCollection parameters = new BaseReportParameterCollection();

        public abstract string Name { get; }

        public abstract bool IsStandalone { get; }

        public IApplicationModelHost Host { get; set; }

        public BaseReportParameterCollection Parameters
        {
            get { return parameters; }
        }

        public object Template
        {
            get { return GetTemplate(); }
        }

        protected abstract object GetTemplate();

        public abstract object RunReport(BaseReportParameterCollection parameters);
    }
}
