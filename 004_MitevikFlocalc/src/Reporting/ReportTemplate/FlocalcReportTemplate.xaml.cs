using System.Windows.Controls;

namespace Mitevik.Flocalc.Reporting.ReportTemplate
{
    /// <summary>
    /// Preview of the Flocalc report; shows the Content (the calculation) of the report view-model
    /// set as its DataContext.
    /// </summary>
    public partial class FlocalcReportTemplate : UserControl
    {
        public FlocalcReportTemplate()
        {
            InitializeComponent();
        }
    }
}
