/*
 * Keeps the view models an application has open and tracks which one is current; OpenViewModel and
 * CloseViewModel are the paths that change both, and subclasses can override them.
 */
using System.Linq;

namespace Mitevik.Base.Application
{
    /// <summary>
    /// Application model that holds the open view models; the last one opened is current.
    /// </summary>
    public abstract class BaseApplicationModel : BaseModel, IApplicationModel
    {
        private BaseViewModel currentViewModel;

        protected BaseApplicationModel()
        {
            ViewModels = new BaseViewModelList(this);
        }

        public IApplicationModelHost Host { get; set; }

        public IApplicationModelPlugin Plugin { get; set; }

        public BaseViewModelList ViewModels { get; private set; }

        public BaseViewModel CurrentViewModel
        {
            get { return currentViewModel; }
            set
            {
                currentViewModel = value;
                OnPropertyChanged("CurrentViewModel");
            }
        }

        public virtual void OpenViewModel(BaseViewModel viewModel)
        {
            // The back reference is set even for a view model already open; reopening one adds no
            // duplicate but makes it current again.
            viewModel.ApplicationModel = this;
            if (!ViewModels.Contains(viewModel))
                ViewModels.Add(viewModel);
            CurrentViewModel = viewModel;
        }

        public virtual void CloseViewModel(BaseViewModel viewModel)
        {
            ViewModels.Remove(viewModel);
            // Closing the current view model falls back to the last one in the list, or to null
            // when none remain.
            if (CurrentViewModel == viewModel)
                CurrentViewModel = ViewModels.LastOrDefault();
        }
    }
}
