/*
 * Registers through an MEF export a report plugin that holds one report and loads its parameter
 * views from a XAML resource dictionary in the same assembly.
 */
using System;
using System.ComponentModel.Composition;
using Mitevik.Base.Application.Report;
using Mitevik.Base.Application;
using System.Windows;

namespace Mitevik.Flocalc.Reporting
{
    [Export(typeof(IReportPlugin))]
    public class FlocalcReportsPlugin : BaseReportPlugin
    {
        public FlocalcReportsPlugin()
        {
            this.Reports.Add(new FlocalcReport());

            // The pack URI is built from the running assembly's own name, so the lookup always
            // points at this assembly.
            ParameterDictionary = new ResourceDictionary()
            {
                Source = new Uri("pack://application:,,,/" + this.GetType().Assembly.GetName().Name + ";Component/Reporting/ParameterView/ParameterDictionary.xaml")
            };
        }

        /// <summary>
        /// Name of plugin that appears in menus
        /// </summary>
        public override string Name
        {
            get { return "FLOCALC.net"; }
        }

    }
}
