/*
 * Models one selectable option whose value switches other parameters or groups on and off, and
 * pushes preset values into dependent options. Activates records condition sets for each target.
 * CanActivate treats those sets as alternatives in which every option must be true, and
 * TryToActivate applies the result only while the parent group is active, tracking live targets in
 * activated. The Value setter is the main entry: a change to a value reading as true re-checks
 * every target and copies setOptions values into their options, while a change to false releases
 * what this option activated. Condition options call back through PropertyChangedListener, and the
 * parent group calls ActivateAll and DeactivateAll when it is switched on or off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation
{
    public class Option : Parameter<object, Option>, IOption
    {
        #region Fields
        /// <summary>
        /// For each target, a list of condition sets; each Activates call appends one set, and the
        /// target may be activated when any single set is satisfied.
        /// </summary>
        private Dictionary<IActivate, List<List<Option>>> activations;
        /// <summary>
        /// Targets on which this option has called Activate and not yet Deactivate, so releasing a
        /// target happens only for targets recorded here.
        /// </summary>
        private List<IActivate> activated;
        private OptionGroup parentGroup;
        /// <summary>
        /// Dependent options and the value each one receives whenever this option changes to a
        /// value reading as true.
        /// </summary>
        private Dictionary<Option, object> setOptions;

        #endregion

        #region Constructors
        public Option(string id, bool active, object value, OptionGroup parentGroup)
            : base(id, active)
        {
            this.activations = new Dictionary<IActivate, List<List<Option>>>();
            this.activated = new List<IActivate>();
            this.setOptions = new Dictionary<Option, object>();
            // Set through the base setter so the override, which reads parentGroup, is bypassed
            // while parentGroup is still null.
            base.Value = value;
            this.parentGroup = parentGroup;
        }
        #endregion
        public bool GetBoolValue()
        {
            return this.BoolValue;
        }

        #region Public Methods

        /// <summary>
        /// We set the desired value of the dependent option.
        /// Added to the DICTIONARY which will set the locked in option when
        /// the value of this option is changed.
        /// </summary>
        /// <param name="option">The dependent dependent option we are setting.</param>
        /// <param name="value">The required value of the dependent option.</param>
        public void SetsOption(Option option, object value)
        {
            if(option.ParentGroup.Type == OptionGroupType.Boolean || option.ParentGroup.Type == OptionGroupType.Flow || option.ParentGroup.Type == OptionGroupType.Radio)
            {
                // A boolean, flow or radio dependent only accepts a bool, and the first value recorded
                // for an option wins; other types are silently ignored.
                if (!this.setOptions.Keys.Contains(option) && value.GetType().Equals(typeof(bool)))
                {
                    this.setOptions.Add(option, value);
                }
            }
            // Integer dependents accept only an int and List dependents only a string; as above, a
            // second value for the same option is ignored.
            if (option.ParentGroup.Type == OptionGroupType.Integer && !this.setOptions.Keys.Contains(option) && value.GetType().Equals(typeof(int)))
            {
                this.setOptions.Add(option, value);
            }
            if (option.ParentGroup.Type == OptionGroupType.List && !this.setOptions.Keys.Contains(option) && value.GetType().Equals(typeof(string)))
            {
                this.setOptions.Add(option, value);
            }
        }

        /// <summary>
        /// Opens a fresh, empty condition set for the target and returns it for the caller to fill;
        /// an empty set left on its own makes the target unconditional.
        /// </summary>
        private List<Option> AddActivation(IActivate activation)
        {
            if (!this.activations.ContainsKey(activation))
            {
                this.activations.Add(activation, new List<List<Option>>());
            }
            List<Option> options = new List<Option>();
            this.activations[activation].Add(options);
            return options;
        }
        /// <summary>
        /// The empty set added here makes CanActivate true for this target from now on, whatever
        /// other sets it has.
        /// </summary>
        public void Activates(IActivate activation)
        {
            this.AddActivation(activation);

            // The target is tried at once only when this option is already true and its group
            // active; otherwise it waits for a value change or ActivateAll.
            if (this.BoolValue == true && this.parentGroup.IsActive == true)
            {
                this.TryToActivate(activation);
            }
        }
        /// <summary>
        /// Subscribing to ifOption lets a later change of that option re-run the checks while this
        /// option is true.
        /// </summary>
        public void Activates(IActivate activation, Option ifOption)
        {
            this.AddActivation(activation).Add(ifOption);
            ifOption.PropertyChanged += new PropertyChangedEventHandler(this.PropertyChangedListener);
            
            if (this.BoolValue == true && this.parentGroup.IsActive == true)
            {
                this.TryToActivate(activation);
            }
        }
        /// <summary>
        /// All options in ifOptions must be true together; an empty list behaves like the
        /// unconditional overload.
        /// </summary>
        public void Activates(IActivate activation, List<Option> ifOptions)
        {
            this.AddActivation(activation).AddRange(ifOptions);
            foreach (Option option in ifOptions)
            {
                option.PropertyChanged += new PropertyChangedEventHandler(this.PropertyChangedListener);
            }

            if (this.BoolValue == true && this.parentGroup.IsActive == true)
            {
                this.TryToActivate(activation);
            }
        }
        //performs the same role as Activates but removes any existing contingencies.
        public void ReActivates(IActivate activation, Option ifOption)
        {
            // Dropping the earlier condition sets leaves ifOption as the only condition for this
            // target.
            this.activations.Remove(activation);
            this.AddActivation(activation).Add(ifOption);
            ifOption.PropertyChanged += new PropertyChangedEventHandler(this.PropertyChangedListener);

            if (this.BoolValue == true && this.parentGroup.IsActive == true)
            {
                this.TryToActivate(activation);
            }
        }

        /// <summary>
        /// Example: with sets [A, B] and [C], A true, B false and C true give true through the
        /// second set; with C false as well the result is false.
        /// </summary>
        private bool CanActivate(IActivate activation)
        {
            if (this.activations[activation].Exists(delegate(List<Option> optionSet) { return optionSet.Count == 0; }))
            {
                return true;
            }
            else
            {
                return this.activations[activation].Exists(optionSet => !optionSet.Exists(option => option.BoolValue == false));
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// A target that is already active is re-checked, then either deactivated because no set
        /// holds or only resized; a new target is activated once its conditions hold. Nothing
        /// happens while the parent group is inactive.
        /// </summary>
        private void TryToActivate(IActivate activation)
        {
            if (this.parentGroup.IsActive)
            {
                if (activated.Contains(activation))
                {
                    if (!this.CanActivate(activation))
                    {
                        activation.Deactivate(this);
                        activated.Remove(activation);
                    }
                    else
                    {
                        // In an Integer group, an IMultiply target gets as many multiples as this
                        // option's int value, so a change from 2 to 4 adds two.
                        if (this.parentGroup.Type.Equals(OptionGroupType.Integer))
                        {
                            if (activation is IMultiply)
                            {
                                (activation as IMultiply).MakeMultiple((int)this.Value);
                            }
                        }
                    }
                }
                else if (this.CanActivate(activation))
                {
                    activation.Activate(this);
                    if (this.parentGroup.Type.Equals(OptionGroupType.Integer))
                    {
                        if (activation is IMultiply)
                        {
                            (activation as IMultiply).MakeMultiple((int)this.Value);
                        }
                    }
                    activated.Add(activation);
                }
            }
        }
        /// <summary>
        /// Runs when this option turns false and when the parent group is deactivated; only targets
        /// recorded in activated are released.
        /// </summary>
        internal void DeactivateAll()
        {
            foreach (var activation in this.activations.Keys)
            {
                if (this.activated.Contains(activation))
                {
                    activation.Deactivate(this);
                    this.activated.Remove(activation);
                }
            }
        }
        /// <summary>
        /// Re-tries every target, but only when this option reads as true; the parent group calls
        /// this when it is activated.
        /// </summary>
        internal void ActivateAll()
        {
            if (this.BoolValue == true)
            {
                foreach (var activation in this.activations.Keys)
                {
                    this.TryToActivate(activation);
                }
            }
        }

        /// <summary>
        /// Options cannot be multiplied, so MakeMultiple on an Option with a count above its
        /// current number ends in this exception.
        /// </summary>
        public override Option CreateMultiple(int index)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Reacts to condition options; a Value change on any one of them re-checks all targets,
        /// not only the targets tied to the sender.
        /// </summary>
        void PropertyChangedListener(object o, PropertyChangedEventArgs args)
        {
            if (this.BoolValue == true && args.PropertyName.Equals("Value"))
            {
                foreach (var activation in this.activations.Keys)
                {
                    this.TryToActivate(activation);
                }
            }
        }

        #endregion

        #region Properties
        public OptionGroup ParentGroup { get { return this.parentGroup; } }
        public override object Value
        {
            get
            {
                return base.Value;
            }

            set
            {
                // Integer groups accept any value whose text parses as an int, so "3" becomes 3,
                // while text such as "3.5" makes int.Parse throw.
                if (this.parentGroup.Type.Equals(OptionGroupType.Integer))
                {
                    if (!(value is int))
                    {
                        value = int.Parse(value.ToString());
                    }
                }

                // An equal value returns without side effects or notification.
                if (!base.Value.Equals(value))
                {
                    base.Value = value;
                    if (this.BoolValue == true)
                    {
                        foreach (var activation in this.activations.Keys)
                        {
                            this.TryToActivate(activation);
                        }
                        // Dependent values are pushed after the targets are re-checked; each
                        // assignment runs that option's own setter, so its activations and
                        // dependents follow in turn.
                        foreach (var so in this.setOptions.Keys)
                        {
                            so.Value = this.setOptions[so];
                        }
                    }
                    else
                    {
                        // A value reading as false releases every target this option activated;
                        // dependent options keep their values.
                        this.DeactivateAll();
                    }
                    // The base setter has already raised Value before the activations changed;
                    // this second notification comes after the targets and dependent options are
                    // updated.
                    this.OnPropertyChanged("Value");
                }
            }
        }
        //If true then active
        public bool BoolValue
        {
            get
            {
                // Example: false, an empty string, 0 or a negative int read as false; true, "a", 5
                // or a value of any other type, such as a double 0.0, read as true.
                if (this.Value.GetType() == typeof(bool))
                {
                    return (bool)this.Value;
                }
                else if (this.Value.GetType() == typeof(string))
                {
                    if (((string)this.Value).Length > 0)
                    {
                        return true;
                    }
                    return false;
                }
                else if (this.Value.GetType() == typeof(int))
                {
                    if ((int)this.Value > 0)
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Method form of the Value setter, with the same conversion and side effects.
        /// </summary>
        public void SetValue(object value)
        {
            this.Value = value;
        }
        public object AttachedData { get; set; }
        #endregion
    }
}
