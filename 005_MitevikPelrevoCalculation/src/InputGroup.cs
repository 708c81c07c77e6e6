using System;

namespace Mitevik.Pelrevo.Calculation
{
    /// <summary>
    /// A named collection of inputs, where the name falls back to the id.
    /// </summary>
    public class InputGroup : IInputGroup
    {
        private string id;
        private string name;
        private IInputList inputs;

        /// <summary>
        /// Initializes a new instance of the InputGroup class
        /// </summary>
        public InputGroup()
        {
            this.inputs = new InputList();
        }

        /// <summary>
        /// Initializs a new instance of the InputGroup class
        /// </summary>
        /// <param name="id"></param>
        public InputGroup(string id)
        {
            this.id = id;
            this.inputs = new InputList();
        }

        /// <summary>
        /// Gets the id for this input group
        /// </summary>
        public string Id
        {
            get { return this.id; }
        }

        /// <summary>
        /// Gets or sets the name for this input group
        /// </summary>
        public string Name
        {
            get
            {
                // The getter stores the fallback in name, so a later change to the id would not
                // show.
                if (string.IsNullOrEmpty(name))
                    name = id;

                // A group called "default" in any letter case is shown as "Inputs". If both name
                // and id are null, the name stays null.
                if (name != null && name.ToLower() == "default")
                    name = "Inputs";

                return name;
            }
            set { name = value; }
        }

        /// <summary>
        /// Gets the list of inputs in the group
        /// </summary>
        public IInputList Inputs
        {
            get { return this.inputs; }
        }
    }
}
