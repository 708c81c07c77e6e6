/*
 * Wraps a calculation input with a repeat-selection flag whose setter raises a property-changed
 * notification for bound views.
 */
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Model
{
    public class ModuleInput : BaseModel
    {
        private bool selectedForRepeat;
        public bool SelectedForRepeat
        {
            get { return selectedForRepeat; }
            set
            {
                selectedForRepeat = value;
                OnPropertyChanged("SelectedForRepeat");
            }
        }
        public Input OriginalInput { get; set; }
    }
}
