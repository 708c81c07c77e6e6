/*
 * Holds a report template as raw bytes and notifies listeners whenever the template is replaced.
 */
namespace Mitevik.Base.Application.Report
{
	public class CustomReportTemplateContent : BaseModel
	{
		public CustomReportTemplateContent()
		{

		}

		private byte[] template;

		public byte[] Template
		{
			get { return template; }
			set
			{
				template = value;
				OnPropertyChanged("Template");
			}
		}
	}
}
