namespace Mitevik.Base.Application
{
    /// <summary>
    /// The window of one running application in the shell: its place on the shell's canvas and
    /// whether it is the current application.
    /// </summary>
    public class ApplicationViewModel : BaseModel
    {
        private bool isActive;
        private double left;
        private double top;
        private double width = 800;
        private double height = 600;

        public ApplicationViewModel(IApplicationModel applicationModel)
        {
            ApplicationModel = applicationModel;
        }

        public IApplicationModel ApplicationModel { get; private set; }

        public string Title
        {
            get { return ApplicationModel.Plugin != null ? ApplicationModel.Plugin.Name : string.Empty; }
        }

        /// <summary>
        /// Activating the window makes its application the host's current application.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (isActive == value)
                    return;
                isActive = value;
                OnPropertyChanged("IsActive");
                if (value && ApplicationModel.Host != null)
                    ApplicationModel.Host.CurrentApplication = ApplicationModel;
            }
        }

        public double Left
        {
            get { return left; }
            set { left = value; OnPropertyChanged("Left"); }
        }

        public double Top
        {
            get { return top; }
            set { top = value; OnPropertyChanged("Top"); }
        }

        public double Width
        {
            get { return width; }
            set { width = value; OnPropertyChanged("Width"); }
        }

        public double Height
        {
            get { return height; }
            set { height = value; OnPropertyChanged("Height"); }
        }
    }
}
