/*
 * Presents one report for viewing. It keeps the result of cloning the report's parameters and
 * holds the content produced by running the report. A report with no parameters runs on the first
 * read of Content; otherwise it runs when RunReportCommand executes, using the current Parameters.
 */
using System.Windows;
using System.Windows.Input;
using Mitevik.Base.Application.Command;

namespace Mitevik.Base.Application.Report
{
	public class BaseReportViewModel : BaseViewModel
	{
		private IReport report;
		private BaseReportParameterCollection parameters;
		private object content;
		private bool contentNullHack;
		private bool showParameters = true;

		public BaseReportViewModel(IReport report)
		{
			string pluginName = string.Empty;
			foreach (IReportPlugin reportPlugin in report.Host.ReportCatalog.ReportPlugins)
			{
				foreach (IReport r in reportPlugin.Reports)
				{
					if (r.Name == report.Name)
					{
						pluginName = reportPlugin.Name;
						break;
					}
				}

				if (pluginName != string.Empty)
					break;
			}

			this.report = report;
			Name = report.Name;
			Parameters = report.Parameters.Clone();

			CanSave = false;
		}

		public override BaseApplicationModel ApplicationModel
		{
			set
			{
				base.ApplicationModel = value;
				// Each assignment also points the report's Host at the new application model's
				// Host.
				report.Host = ApplicationModel.Host;
			}
			get => base.ApplicationModel;
		}

		public override string Name
		{
			set
			{
				base.Name = value;
			}
			// The name is always read from the report; the setter only passes the value to the
			// base.
			get => report.Name;
		}

		public BaseReportParameterCollection Parameters
		{
			get { return parameters; }
			protected set { parameters = value; }
		}

		public object Content
		{
			get
			{
				// RunReport sets contentNullHack while it runs. This stops the null it assigns,
				// and bindings that re-read Content after that change notice, from starting a
				// second run.
				if (!contentNullHack && content == null && Parameters.Count == 0)
					RunReport();

				return content;
			}
			protected set
			{
				content = value;
				OnPropertyChanged("Content");
			}
		}

		public object Template
		{
			get { return report.Template; }
		}

		public bool ShowParameters
		{
			get { return showParameters; }
			set { showParameters = value; }
		}

		public bool HasParameters { get { return Parameters.Count > 0; } }

		private void RunReport()
		{
			contentNullHack = true;
			// Assigning null first makes bound views see the content cleared before the new result
			// arrives.
			Content = null;
			Content = report.RunReport(Parameters);
			contentNullHack = false;
		}

		public ICommand RunReportCommand
		{
			// Each read builds a new command. That command ignores its parameter and reruns the
			// report with the current Parameters.
			get { return new BaseCommand(parameter => { RunReport(); return true; }); }
		}
	}
}
