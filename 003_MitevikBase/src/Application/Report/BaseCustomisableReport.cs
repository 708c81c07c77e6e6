/*
 * Forms a base for reports whose model can be customised. Subclasses supply the model's name,
 * type, default instance and the report run. The base keeps a parameter collection and builds the
 * list of assembly names the model needs when that list is first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Mitevik.Base.Application.Report
{
    public abstract class BaseCustomisableReport : ICustomisableReport
    {
        private readonly BaseReportParameterCollection parameters;
        private readonly IList<string> modelAssemblies;

        protected BaseCustomisableReport()
        {
            parameters = new BaseReportParameterCollection();
            modelAssemblies = new List<string>();
        }

        public abstract string ModelName { get; }

        public abstract string ModelType { get; }

        public abstract object DefaultModel { get; }

        public IList<string> ModelAssemblies
        {
            get
            {
                // The first read fills the list with the BaseModel assembly, then the WPF assembly
                // that holds Visibility, then whatever SetModelAssemblies adds. Later reads find
                // the BaseModel assembly already present and return the list as it is.
                string assembly = typeof(BaseModel).Assembly.FullName;
                if (!modelAssemblies.Contains(assembly))
                {
                    modelAssemblies.Add(assembly);
                    modelAssemblies.Add(typeof(Visibility).Assembly.FullName);
                    SetModelAssemblies();
                }

                return modelAssemblies;
            }
        }

        public IApplicationModelHost Host { get; set; }

        public BaseReportParameterCollection Parameters { get { return parameters; } }

        public abstract object RunReport(BaseReportParameterCollection parameters);

        /// <summary>
        /// Adds the assembly of DefaultModel's runtime type when there is a default model.
        /// Overrides can add more names and are run from the first read of ModelAssemblies.
        /// </summary>
        public virtual void SetModelAssemblies()
        {
            if (DefaultModel != null)
            {
                modelAssemblies.Add(DefaultModel.GetType().Assembly.FullName);
            }
        }

        public object Template
        {
            get
            {
                // This base supplies no template.
                return null;
            }
        }

        public virtual bool CanGetModel(BaseReportParameterCollection parameters)
        {
            // By default a model can be built for any parameters.
            return true;
        }

        public abstract string Name { get; }

        public abstract bool IsStandalone { get; }
    }
}
