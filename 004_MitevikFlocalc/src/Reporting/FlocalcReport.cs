using Mitevik.Base.Application.Report;
using Mitevik.Base.Application;
using Mitevik.Flocalc.Reporting.ReportTemplate;
using Mitevik.Pelrevo.Calculation;
using Calculation = Mitevik.Flocalc.Model.SessionObjects.Calculation;

namespace Mitevik.Flocalc.Reporting
{
    /// <summary>
    /// Report on a single calculation, taking the calculation as its only parameter.
    /// </summary>
    public class FlocalcReport : BaseReport
    {

        public FlocalcReport()
        {
            Parameters.Add(new ReportParameter<Calculation>(this));
        }

        /// <summary>
        /// This is the template that gets created when the user opts to preview the report
        /// </summary>
        protected override object GetTemplate()
        {
            return new FlocalcReportTemplate();
        }

        /// <summary>
        /// The name of the report
        /// </summary>
        public override string Name
        {
            get { return "Flocalc Report"; }
        }

        /// <summary>
        /// Indicates whether this report can be run as a standalone report, or as part of a batch/workflow
        /// </summary>
        public override bool IsStandalone
        {
            // Runs only as part of a batch or workflow, not on its own.
            get { return false; }
        }

        public override object RunReport(BaseReportParameterCollection parameters)
        {
            try
            {
                // Returns the calculation itself as report data; a missing parameter is reported
                // and yields null.
                return parameters[0].Value;
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.Handle(ex);
                return null;
            }
        }
    }
}
