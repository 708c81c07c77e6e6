/*
 * Holds one document's name, dirty and save flags and the application model that shows it, raising
 * a change notice on each set so bindings follow.
 */
namespace Mitevik.Base.Application
{
    /// <summary>
    /// A document shown by an application model, with a name and save state.
    /// </summary>
    public class BaseViewModel : BaseModel
    {
        private BaseApplicationModel applicationModel;
        private string name;
        private bool isDirty;
        private bool canSave;

        public virtual BaseApplicationModel ApplicationModel
        {
            get { return applicationModel; }
            set
            {
                // BaseApplicationModel.OpenViewModel sets this when it opens the document.
                applicationModel = value;
                OnPropertyChanged("ApplicationModel");
            }
        }

        public virtual string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public virtual bool IsDirty
        {
            get { return isDirty; }
            set
            {
                // Every set raises IsDirty, even when the value is unchanged; the other setters
                // here behave the same way.
                isDirty = value;
                OnPropertyChanged("IsDirty");
            }
        }

        public bool CanSave
        {
            get { return canSave; }
            set
            {
                canSave = value;
                OnPropertyChanged("CanSave");
            }
        }
    }
}
