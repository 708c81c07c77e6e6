using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.Pelrevo.ICalculation;
using System.ComponentModel;

namespace Mitevik.Pelrevo.Calculation
{
    /// <summary>
    /// Use this OptionGroup class to declare a group of options available to the user in the PELREVO user interface when quoting a job. This OptionGroup class helps you to define a group of
    /// checkboxes, radio buttons, drop-down lists, or drop-down check boxes. It declares which of these types of controls to use as well as the label for the group.
    /// It also contains a collection of Option objects defining the values and labels for each control.
    /// </summary>
    public class OptionGroup : IOptionGroup, IActivate, INotifyPropertyChanged
    {
        private OptionList options;
        private bool isActive;
        private List<object> activators;

        private string id;
        private string name;
        private IOption selectedOption;

        /// <summary>
        /// The declared type of this option select control in the PELREVO user interface.
        /// </summary>
        public OptionGroupType Type { get; set; }

        /// <summary>
        /// This read-only property returns the value that was provided for the id parameter when this instance of OptionGroup was constructed. You cannot change the Id value of an existing Option
        /// object. You can use the Id to find a specific option within the OptionGroup object’s Options collection.
        /// </summary>
        public string Id
        {
            get
            {
                return this.id;
            }

        }

        /// <summary>
        /// Use this property to change the name. The name will still always default to the group ID.
        /// </summary>
        public string Name
        {
            get
            {
                // The id is stored as the name when the name is null or empty. Assigning an empty
                // name therefore makes it read back as the id.
                if (string.IsNullOrEmpty(this.name))
                {
                    this.name = this.id;
                }

                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// This is not intended to be used by quoting templates.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.isActive;
            }

            set
            {
                this.isActive = value;
            }
        }

        /// <summary>
        /// This read-only property returns an OptionList of the available Options.
        /// </summary>
        public IOptionList Options
        {
            // Returns a new list on every call, so adding to or removing from the result never
            // changes the group. Inactive options are left out, and each multiple option is
            // replaced in place by its Multiples. For example, [A, M, B] where M has multiples
            // [M1, M2] comes back as [A, M1, M2, B].
            get
            {
                OptionList returnOptions = new OptionList();
                returnOptions.AddRange(this.options.FindAll(o => ((Option)o).IsActive));
                // The loop walks a FindAll snapshot, so inserting into and removing from
                // returnOptions inside it does not disturb the iteration.
                foreach (Option o in returnOptions.FindAll((o) => ((Option)o).IsMultiple))
                {
                    // Inserting at the multiple's index before removing it keeps the expanded
                    // entries in the multiple's original position.
                    returnOptions.InsertRange(returnOptions.IndexOf(o), o.Multiples);
                    returnOptions.Remove(o);
                }

                return returnOptions;
            }
        }

        /// <summary>
        /// This is not intended to be used by quoting templates.
        /// </summary>
        public IOption SelectedOption
        {
            get
            {
                // The first active option whose value is true is cached until it is no longer
                // selected; null when no option is selected.
                if (this.selectedOption == null || !this.selectedOption.BoolValue)
                {
                    this.selectedOption = this.Options.Where(x => x.BoolValue).FirstOrDefault();
                    if (this.selectedOption != null)
                        this.selectedOption.Value = true;
                }

                return this.selectedOption;
            }

            set
            {
                // The previous selection is cleared before the new one is set, so at most one
                // option is marked through this property. Assigning null just clears the
                // selection.
                if (this.selectedOption != null)
                {
                    this.selectedOption.Value = false;
                }

                this.selectedOption = value;

                if (this.selectedOption != null)
                {
                    this.selectedOption.Value = true;
                }

                this.OnPropertyChanged("SelectedOption");
            }
        }

        /// <summary>
        /// Creates an instance of OptionGroup
        /// </summary>
        /// <param name="type">The OptionGroupType option type of this option group.</param>
        /// <param name="id">A unique reference identifier for this Option Group.</param>
        public OptionGroup(OptionGroupType type, string id, bool isActive)
        {
            this.Type = type;
            this.id = id;
            this.isActive = isActive;
            this.activators = new List<object>();
            this.options = new OptionList();
        }

        /// <summary>
        /// Creates an instance of OptionGroup
        /// </summary>
        /// <param name="type">The OptionGroupType option type of this option group.</param>
        /// <param name="id">A unique reference identifier for this Option Group.</param>
        public OptionGroup(OptionGroupType type, string id, string name, bool isActive)
        {
            this.Type = type;
            this.id = id;
            this.name = name;
            this.isActive = isActive;
            this.activators = new List<object>();
            this.options = new OptionList();
        }

        /// <summary>
        /// This is not intended to be used by quoting templates.
        /// </summary>
        /// <param name="activator"></param>
        public void Activate(object activator)
        {
            this.isActive = true;
            // Each activator is stored once, so one Deactivate call from it is enough to release
            // it.
            if (!this.activators.Contains(activator))
            {
                this.activators.Add(activator);
            }

            // Only options whose value is currently true pass activation on to what they control.
            foreach (Option o in this.options.FindAll(x => x.BoolValue))
            {
                o.ActivateAll();
            }
        }

        /// <summary>
        /// This is not intended to be used by quoting templates.
        /// </summary>
        /// <param name="activator"></param>
        public void Deactivate(object activator)
        {
            this.activators.Remove(activator);
            // The group stays active until every activator has deactivated it. A group built with
            // isActive true has no activators, so the first Deactivate call makes it inactive.
            if (this.activators.Count == 0)
            {
                this.isActive = false;
                foreach (Option o in this.options.FindAll(x => x.BoolValue))
                {
                    o.DeactivateAll();
                }
            }
        }

        public Option GetOption(string id)
        {
            // The match is an exact, case-sensitive comparison, and only the first option with
            // that id is returned.
            Option option = (Option)this.options.Find(o => ((Option)o).Id.Equals(id));
            if (option == null)
            {
                throw new System.Exception("Option " + id + " not found.");
            }

            return option;
        }

        /// <summary>
        /// Use this method when constructing your quoting calculation template to define the available options for the option group.
        /// The options that you add can then be seen in the OptionSelect object in the VisualQuote portion of the PELREVO quoting software.
        /// Defines an option to be selected in the OptionSelect UI control
        /// </summary>
        /// <param name="name">The name or label of the option in the OptionSelect UI control</param>
        /// <param name="optionValue">The value of the option in the OptionSelect UI control</param>
        /// <returns></returns>
        public Option AddOption(string name, object optionValue)
        {
            return this.AddOption(name, optionValue, true);
        }

        /// <summary>
        /// This is not intended to be used by quoting templates.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="optionValue"></param>
        /// <param name="isActive"></param>
        /// <returns></returns>
        public Option AddOption(string name, object optionValue, bool isActive)
        {
            // The first argument becomes the option's id, as AddNamedOption shows. Here the name
            // therefore serves as the id, and the option stays active by default.
            Option newOption = new Option(name, isActive, optionValue, this);
            // The listener is attached before the option is added, so value changes from the
            // moment it joins the group are seen.
            newOption.PropertyChanged += this.PropertyChangedListener;
            this.options.Add(newOption);
            return newOption;
        }

        /// <summary>
        /// This is not intended to be used by quoting templates.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="optionValue"></param>
        /// <param name="isActive"></param>
        /// <returns></returns>
        public Option AddOption(string name, object optionValue, bool isActive, string displayName)
        {
            Option newOption = new Option(name, isActive, optionValue, this);
            newOption.Name = displayName;
            newOption.PropertyChanged += this.PropertyChangedListener;
            this.options.Add(newOption);
            return newOption;
        }

        /// <summary>
        /// Unlike the four-argument overload, this one keeps the id separate from the display name.
        /// </summary>
        public Option AddDataOption(string id, string displayName, object optionValue, bool isActive, object attachedData)
        {
            Option newDataOption = new Option(id, isActive, optionValue, this);
            newDataOption.Name = displayName;
            newDataOption.AttachedData = attachedData;
            newDataOption.PropertyChanged += this.PropertyChangedListener;
            this.options.Add(newDataOption);
            return newDataOption;
        }

        public Option AddDataOption(string name, object optionValue, bool isActive, object attachedData)
        {
            Option newDataOption = new Option(name, isActive, optionValue, this);
            newDataOption.AttachedData = attachedData;
            newDataOption.PropertyChanged += this.PropertyChangedListener;
            this.options.Add(newDataOption);
            return newDataOption;
        }

        /// <summary>
        /// An active option that starts unselected (value false).
        /// </summary>
        public Option AddOption(string id)
        {
            return this.AddOption(id, false, true);
        }

        public Option AddNamedOption(string id, string name)
        {
            return this.AddNamedOption(id, name, false);
        }

        public Option AddNamedOption(string id, string name, object optionValue)
        {
            Option newOption = new Option(id, true, optionValue, this);
            newOption.Name = name;
            newOption.PropertyChanged += this.PropertyChangedListener;
            this.options.Add(newOption);
            return newOption;
        }

        public Option AddNamedOption(string id, string name, object optionValue, bool isActive)
        {
            Option newOption = new Option(id, isActive, optionValue, this);
            newOption.Name = name;
            newOption.PropertyChanged += this.PropertyChangedListener;
            this.options.Add(newOption);
            return newOption;
        }

        public void RemoveOption(string id)
        {
            Option option = (Option)this.options.Find(o => ((Option)o).Id.Equals(id));
            this.options.Remove(option);
        }

        /// <summary>
        /// Only "Value" changes matter here. Any other property change on an option never raises
        /// "Options".
        /// </summary>
        private void PropertyChangedListener(object o, PropertyChangedEventArgs args)
        {
            if (args.PropertyName.Equals("Value"))
            {
                // For radio-style groups, turning one option on turns every other selected option
                // off. Each of those assignments comes back through this listener with a false
                // value.
                if (this.Type == OptionGroupType.Radio || this.Type == OptionGroupType.RadioButtons)
                {
                    // This is an exact type check, so instances of types derived from Option are
                    // not made exclusive here.
                    if (o.GetType().Equals(typeof(Option)))
                    {
                        if (((Option)o).BoolValue)
                        {
                            foreach (Option op in this.options.FindAll(op => op.BoolValue && (object)op != o))
                            {
                                op.Value = false;
                            }
                        }
                    }
                }

                // For RadioButtons, a change that leaves no option selected, such as unchecking
                // the only selected one, returns without raising "Options".
                if (this.Type == OptionGroupType.RadioButtons)
                {
                    if (o.GetType().Equals(typeof(Option)))
                    {
                        if (!this.options.Any(x => x.BoolValue))
                        {
                            return;
                        }
                    }
                }

                this.OnPropertyChanged("Options");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied first so an unsubscribe between the null check and the call
            // cannot leave a null to invoke.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
