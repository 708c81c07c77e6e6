namespace Mitevik.Base.Application.Report
{
    /// <summary>
    /// One parameter of a report; the report reads Value when it runs.
    /// </summary>
    public abstract class BaseReportParameter : BaseModel
    {
        private object value;

        protected BaseReportParameter(IReport owner)
        {
            Owner = owner;
        }

        public IReport Owner { get; private set; }

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// A copy of the parameter holding the same value, so the copy can be edited apart.
        /// </summary>
        public abstract BaseReportParameter Clone();
    }
}
