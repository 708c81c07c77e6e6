namespace Mitevik.Base.Application
{
    /// <summary>
    /// The window of one running application in the shell.
    /// </summary>
    public class ApplicationViewModel : BaseModel
    {
        private bool isActive;

        public ApplicationViewModel(IApplicationModel applicationModel)
        {
            ApplicationModel = applicationModel;
        }

        public IApplicationModel ApplicationModel { get; private set; }

        public string Title
        {
            get { return ApplicationModel.Plugin != null ? ApplicationModel.Plugin.Name : string.Empty; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                isActive = value;
                OnPropertyChanged("IsActive");
            }
        }
    }
}
