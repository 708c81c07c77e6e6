using Mitevik.Base.Application;
using Mitevik.Flocalc.Model.SessionObjects;
using Mitevik.Pelrevo.Calculation;
using System.Collections.Generic;
using Calculation = Mitevik.Flocalc.Model.SessionObjects.Calculation;

namespace Mitevik.Flocalc.ViewModel
{
    /// <summary>
    /// View-model for one PELREVO input group of a calculation; wraps each PELREVO input as a
    /// FlocalcInput.
    /// </summary>
    public class FlocalcInputGroup : BaseModel
    {
        private IInputGroup pelrevoGroup;
        private string name;
        private List<FlocalcInput> inputs;

        public FlocalcInputGroup(Calculation calculation, IInputGroup pelrevoGroup)
            : base()
        {
            Calculation = calculation;
            this.pelrevoGroup = pelrevoGroup;
            inputs = new List<FlocalcInput>();
            foreach (IInput input in pelrevoGroup.Inputs)
            {
                inputs.Add(new FlocalcInput(calculation, this, input));
            }
        }

        public Calculation Calculation { get; set; }

        public IInputGroup PelrevoGroup
        {
            get { return pelrevoGroup; }
        }

        /// <summary>
        /// Falls back to the PELREVO group name while none is set.
        /// </summary>
        public string Name
        {
            get
            {
                if (name == null)
                {
                    name = pelrevoGroup.Name;
                }
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public List<FlocalcInput> Inputs
        {
            get { return inputs; }
        }

        /// <summary>
        /// Input values are written to the PELREVO inputs as they are set; a run takes them in
        /// here, so they no longer count as changed.
        /// </summary>
        public void UpdatePelrevoInputs()
        {
            foreach (FlocalcInput input in inputs)
            {
                input.Updated = false;
            }
        }
    }
}
