/*
 * Holds the option groups, inputs, constants, intermediates and outputs of one calculation and
 * presents filtered, flattened views of them for display. A derived class fills it through the Add
 * methods while the base constructor runs. Each item added goes into a flat master list and into a
 * named group, and the class subscribes to its change events. When an option group or input
 * changes, the listener marks every intermediate and output dirty and notifies them. It then
 * announces the group views and warnings as changed and fires TriggerDerivedEvents. Each view
 * property builds fresh lists on every read, keeps only active, non-excluded items and replaces
 * any item flagged IsMultiple by its Multiples in place.
 */
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation
{
    /// <summary>
    /// Derived classes supply their content only through the six abstract Init overrides, which the
    /// base constructor calls. Filtering, grouping and change propagation are all handled in this
    /// base class.
    /// </summary>
    public abstract class Calculation : ICalculation, INotifyPropertyChanged
    {
        #region Private Variables
        /// <summary>
        /// Items listed here are hidden from every filtered view and from WarningGroups, whatever
        /// their IsActive. ExcludeActivation checks before adding, so entries are unique. The
        /// Outputs view ignores this list when KRef is "K321".
        /// </summary>
        private List<IActivate> excludedActivations;
        /// <summary>
        /// Groups are kept in order of first use. Each AddInput overload looks a group up by id and
        /// appends a new one on a miss, so the InputGroups order follows the order in which group
        /// ids were first named.
        /// </summary>
        private List<InputGroup> inputGroups;
        /// <summary>
        /// Constant groups in order of first use. A group created with a name reading "default" in
        /// any letter case is relabeled "Constants".
        /// </summary>
        private List<OutputGroup> constantGroups;
        /// <summary>
        /// Intermediate groups in order of first use. A new group whose name reads "default" in any
        /// case is relabeled "Intermediates".
        /// </summary>
        private List<OutputGroup> intermediateGroups;
        /// <summary>
        /// Output groups in order of first use. A new group whose name reads "default" in any case
        /// is relabeled "Outputs".
        /// </summary>
        private List<OutputGroup> outputGroups;
        #endregion

        #region Public Variables
        /// <summary>
        /// While true, PropertyChangedListener returns at once, so changes to option groups and
        /// inputs neither reset outputs nor raise any notices. This class never sets it itself; it
        /// stays at its default false until a caller changes it.
        /// </summary>
        public bool IgnorePropertyChanges;
        #endregion

        #region Events
        /// <summary>
        /// Raised through OnPropertyChanged with the names of the view properties that should be
        /// read again, such as "InputGroups" or "WarningGroups".
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public delegate void DerivedPropertyChangesMethod();
        /// <summary>
        /// Raised after the built-in notices each time the listener handles an option group or
        /// input change. Derived classes can use it to announce their own computed properties. It
        /// is skipped when no handler is attached.
        /// </summary>
        public event DerivedPropertyChangesMethod TriggerDerivedEvents;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets the string properties to empty, creates every list and then runs the Init
        /// overrides. The lists must exist first because the overrides call the Add methods, which
        /// write into them.
        /// </summary>
        public Calculation()
        {
            // UncertaintyRef is not set here and stays null unless a derived class assigns it. The
            // listener tests it before announcing IntermediateGroups.
            Title = string.Empty;
            CRef = string.Empty;
            FRef = string.Empty;
            KRef = string.Empty;
            ExpectedDeviceType = string.Empty;

            AllOptionGroups = new OptionGroupList();
            AllInputs = new InputList();
            AllConstants = new OutputList();
            AllIntermediates = new OutputList();
            AllOutputs = new OutputList();

            inputGroups = new List<InputGroup>();
            constantGroups = new List<OutputGroup>();
            intermediateGroups = new List<OutputGroup>();
            outputGroups = new List<OutputGroup>();

            excludedActivations = new List<IActivate>();

            // The order matters: a later step can look up items made by earlier ones, so
            // InitOutputs can use GetInput on inputs created in InitInputs. These are virtual
            // calls from the base constructor, so the derived constructor body has not run yet and
            // the overrides must not depend on state it sets.
            InitOptionGroups();
            InitInputs();
            InitConstants();
            InitIntermediates();
            InitOutputs();
            InitActivations();
        }
        #endregion

        #region Property Changed Methods
        /// <summary>
        /// Copies the delegate to a local before the null test, so an unsubscription between the
        /// test and the call cannot lead to invoking null.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Handles change events from every option group, input, constant, intermediate and output
        /// added here. The branch is chosen by exact runtime type, so an object of a class derived
        /// from OptionGroup or Input matches neither branch. Changes from Output objects are also
        /// ignored.
        /// </summary>
        private void PropertyChangedListener(object o, PropertyChangedEventArgs args)
        {
            if (IgnorePropertyChanges)
            {
                return;
            }

            // An option change can turn whole groups on or off. After the outputs are reset, every
            // group view and the warnings are announced as changed.
            if (o.GetType().Equals(typeof(OptionGroup)))
            {
                ResetOutputs();

                OnPropertyChanged("OptionGroups");
                OnPropertyChanged("InputGroups");
                OnPropertyChanged("ConstantGroups");
                OnPropertyChanged("IntermediateGroups");
                OnPropertyChanged("OutputGroups");
                OnPropertyChanged("WarningGroups");

                if (TriggerDerivedEvents != null)
                {
                    TriggerDerivedEvents();
                }
            }
            else if (o.GetType().Equals(typeof(Input)))
            {
                // A change named "InputWarning" is dropped without refreshing warnings or
                // resetting outputs.
                if (args.PropertyName == "InputWarning")
                {
                    return;
                }

                // Warnings are refreshed on all inputs, active or not, before the outputs are
                // reset. Only the warning list is always announced; the input views are not.
                AllInputs.ForEach(x => x.FireWarningMethod());
                ResetOutputs();

                OnPropertyChanged("WarningGroups");
                // IntermediateGroups is announced only when UncertaintyRef is set and at least one
                // intermediate group exists. Otherwise an input edit leaves that view unannounced.
                if (UncertaintyRef != null && intermediateGroups != null && intermediateGroups.Count > 0) {
                    OnPropertyChanged("IntermediateGroups");
                }

                if (TriggerDerivedEvents != null)
                {
                    TriggerDerivedEvents();
                }
            }
        }
        #endregion

        #region Init Methods (Abstract)
        /// <summary>
        /// Each Init method is called once, from the constructor, in the order shown there.
        /// </summary>
        protected abstract void InitOptionGroups();
        protected abstract void InitInputs();
        protected abstract void InitConstants();
        protected abstract void InitIntermediates();
        protected abstract void InitOutputs();
        protected abstract void InitActivations();
        #endregion

        #region Activation Methods
        /// <summary>
        /// Adding the same activation twice leaves a single entry. The list is private and nothing
        /// removes entries, so an exclusion lasts for the object's lifetime.
        /// </summary>
        public void ExcludeActivation(IActivate activation)
        {
            if (!excludedActivations.Contains(activation))
            {
                excludedActivations.Add(activation);
            }
        }

        /// <summary>
        /// Membership test on the same list that the filtered views and WarningGroups consult.
        /// </summary>
        public bool IsExcluded(IActivate activation)
        {
            if (excludedActivations.Contains(activation))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Option Methods
        /// <summary>
        /// Matches Id by ordinal, case-sensitive string equality. Unlike GetInput and the other
        /// item getters, it does not throw on a miss; it returns the result of Find cast to
        /// OptionGroup.
        /// </summary>
        public OptionGroup GetOptionGroup(string id)
        {
            return (OptionGroup)AllOptionGroups.Find(optionGroup => ((OptionGroup)optionGroup).Id.Equals(id));
        }

        /// <summary>
        /// Keeps the group's own IsActive. Every AddOptionGroup overload attaches the listener, so
        /// later changes to the group reset outputs and refresh every view. A repeated id is not
        /// checked and is added again.
        /// </summary>
        public OptionGroup AddOptionGroup(OptionGroup group)
        {
            AllOptionGroups.Add(group);
            group.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return group;
        }

        /// <summary>
        /// Overwrites the group's IsActive before the listener is attached, so this assignment
        /// triggers no reset.
        /// </summary>
        public OptionGroup AddOptionGroup(OptionGroup group, bool active)
        {
            group.IsActive = active;
            AllOptionGroups.Add(group);
            group.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return group;
        }

        /// <summary>
        /// Builds the group itself from type, id and active and leaves its name to the OptionGroup
        /// constructor.
        /// </summary>
        public OptionGroup AddOptionGroup(OptionGroupType type, string id, bool active)
        {
            OptionGroup group = new OptionGroup(type, id, active);
            AllOptionGroups.Add(group);
            group.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return group;
        }

        public OptionGroup AddOptionGroup(OptionGroupType type, string id, string name, bool active)
        {
            OptionGroup group = new OptionGroup(type, id, name, active);
            AllOptionGroups.Add(group);
            group.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return group;
        }

        /// <summary>
        /// The group is active.
        /// </summary>
        public OptionGroup AddOptionGroup(OptionGroupType type, string id)
        {
            return AddOptionGroup(type, id, true);
        }

        public OptionGroup AddOptionGroup(OptionGroupType type, string id, string name)
        {
            return AddOptionGroup(type, id, name, true);
        }
        #endregion

        #region Input Methods
        /// <summary>
        /// Throws a plain Exception naming the id when no input matches. Ids compare by ordinal,
        /// case-sensitive equality, so "Flow" and "flow" are different inputs.
        /// </summary>
        public Input GetInput(string id)
        {
            var input = (Input) AllInputs.Find(i => ((Input) i).Id.Equals(id));
            if (input == null)
            {
                throw new Exception("Input " + id + " Not Found");
            }

            return input;
        }

        /// <summary>
        /// Returns null on a miss rather than throwing, unlike GetInput.
        /// </summary>
        public InputGroup GetInputGroup(string id)
        {
            return inputGroups.Find(i => i.Id.Equals(id));
        }

        /// <summary>
        /// Returns the Multiples of the named input. For an unknown id the exception from GetInput
        /// propagates.
        /// </summary>
        protected List<Input> GetInputMultiples(string id)
        {
            return GetInput(id).Multiples;
        }

        /// <summary>
        /// Passes the input's current IsActive and the "Default" group. The full overload then
        /// writes that same value back.
        /// </summary>
        public Input AddInput(Input input)
        {
            return AddInput(input, input.IsActive, "Default");
        }

        public Input AddInput(Input input, string groupId)
        {
            return AddInput(input, input.IsActive, groupId);
        }

        public Input AddInput(Input input, bool active)
        {
            return AddInput(input, active, "Default");
        }

        /// <summary>
        /// Shared core for caller-built Input objects. It finds or creates the group, overwrites
        /// IsActive, records the input in both the flat list and the group, and then attaches the
        /// listener. IsActive is set before the listener is attached, so it triggers no reset.
        /// Nothing checks for an existing id or an input added twice.
        /// </summary>
        public Input AddInput(Input input, bool active, string groupId)
        {
            InputGroup group = inputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new InputGroup(groupId);
                inputGroups.Add(group);
            }

            input.IsActive = active;
            AllInputs.Add(input);
            group.Inputs.Add(input);
            input.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return input;
        }

        /// <summary>
        /// On a miss it creates the group with only its id, so the group's Name is whatever the
        /// InputGroup constructor gives it. An existing group is used unchanged.
        /// </summary>
        public Input AddInput(string groupId, string id, double value, bool active, UnitTypeBase unit, Enum units)
        {
            InputGroup group = inputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new InputGroup(groupId);
                inputGroups.Add(group);
            }

            Input input = new Input(id, value, active, unit, units);
            AllInputs.Add(input);
            group.Inputs.Add(input);
            input.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return input;
        }

        /// <summary>
        /// Same as the previous overload, but also sets the input's Name after construction. This
        /// happens before the listener is attached, so it raises no reset.
        /// </summary>
        public Input AddInput(string groupId, string id, string displayName, double value, bool active, UnitTypeBase unit, Enum units)
        {
            InputGroup group = inputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new InputGroup(groupId);
                inputGroups.Add(group);
            }

            Input input = new Input(id, value, active, unit, units);
            input.Name = displayName;
            AllInputs.Add(input);
            group.Inputs.Add(input);
            input.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return input;
        }

        /// <summary>
        /// groupDisplayName is applied only when this call creates the group, so the first call
        /// that names a group fixes its label. Example: adding to "Flow" with display name "Flow A"
        /// and later with "Flow B" leaves the label "Flow A".
        /// </summary>
        public Input AddInput(string groupId, string groupDisplayName, string id, string displayName, double value, bool active, UnitTypeBase unit, Enum units)
        {
            InputGroup group = inputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new InputGroup(groupId);
                group.Name = groupDisplayName;
                inputGroups.Add(group);
            }

            Input input = new Input(id, value, active, unit, units);
            input.Name = displayName;
            AllInputs.Add(input);
            group.Inputs.Add(input);
            input.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return input;
        }

        /// <summary>
        /// Unitless input: no unit type or units are passed to the Input constructor.
        /// </summary>
        public Input AddInput(string groupId, string id, double value, bool active)
        {
            InputGroup group = inputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new InputGroup(groupId);
                inputGroups.Add(group);
            }

            Input input = new Input(id, value, active);
            AllInputs.Add(input);
            group.Inputs.Add(input);
            input.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return input;
        }

        /// <summary>
        /// Puts the input in "Default", which the InputGroups view lists under id " " (a single
        /// space).
        /// </summary>
        public Input AddInput(string id, double value, bool active, UnitTypeBase unit, Enum units) {
            return AddInput("Default", id, value, active, unit, units);
        }

        /// <summary>
        /// Without units the value is taken in the unit type's SI unit.
        /// </summary>
        public Input AddInput(string groupId, string id, double value, bool active, UnitTypeBase unit)
        {
            return AddInput(groupId, id, value, active, unit, unit.SiUnit);
        }

        /// <summary>
        /// Passes unit.SiUnit as units, so the value is taken in the SI unit of that unit type.
        /// </summary>
        public Input AddInput(string groupId, string id, string displayName, double value, bool active, UnitTypeBase unit)
        {
            return AddInput(groupId, id, displayName, value, active, unit, unit.SiUnit);
        }

        /// <summary>
        /// The group's display name is its id.
        /// </summary>
        public Input AddInput(string groupId, string id, string displayName, double value, bool active, UnitTypeBase unit, Enum units, Func<string> warningMethod)
        {
            return AddInput(groupId, groupId, id, displayName, value, active, unit, units, warningMethod);
        }

        public Input AddInput(string id, double value, bool active)
        {
            return AddInput("Default", id, value, active);
        }

        /// <summary>
        /// The most complete input overload, reached by several shorter ones. The warning function
        /// is handed to the Input constructor. FireWarningMethod is later called on inputs by the
        /// listener and by the InputGroups view.
        /// </summary>
        public Input AddInput(string groupId, string groupDisplayName, string id, string displayName, double value, bool active, UnitTypeBase unit, Enum units, Func<string> warningMethod)
        {
            InputGroup group = inputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new InputGroup(groupId);
                group.Name = groupDisplayName;
                inputGroups.Add(group);
            }

            Input input = new Input(id, value, active, unit, units, warningMethod);
            input.Name = displayName;
            AllInputs.Add(input);
            group.Inputs.Add(input);
            input.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return input;
        }

        /// <summary>
        /// Searches only the named group, so nothing is removed if the input sits in another group
        /// or the group does not exist. Only the first input whose Id is == inputId is removed. It
        /// is taken out of both the group and the flat list, so views and GetInput agree
        /// afterwards.
        /// </summary>
        public void RemoveInput(string groupId, string inputId)
        {
            InputGroup group = inputGroups.Find(g => g.Id.Equals(groupId));
            if (group != null)
            {
                var input = group.Inputs.FirstOrDefault(x => x.Id == inputId);
                if (input != null)
                {
                    AllInputs.Remove(input);
                    group.Inputs.Remove(input);
                }
            }
        }

        /// <summary>
        /// Sets every input to the unit returned by its GetSiUnit, including inactive and excluded
        /// inputs.
        /// </summary>
        public void AllInputsToSiUnit()
        {
            foreach (Input input in AllInputs)
            {
                input.Units = input.GetSiUnit();
            }
        }
        #endregion

        #region Constant Methods
        /// <summary>
        /// Throws a plain Exception naming the id when no constant matches, as GetInput does.
        /// </summary>
        public Output GetConstant(string id)
        {
            var constant =  (Output) AllConstants.Find(o => ((Output) o).Id.Equals(id));
            if (constant == null)
            {
                throw new Exception("Constant " + id + " Not Found");
            }
            return constant;
        }
        
        /// <summary>
        /// A new group whose name, as left by the constructor, reads "default" in any case is
        /// renamed "Constants". The check runs only when the group is created, so an existing
        /// group's name is never touched. Constants get the listener too, but the listener acts
        /// only on OptionGroup and Input senders.
        /// </summary>
        public Output AddConstant(string groupId, string id, Func<double> func, bool active, UnitTypeBase unit, Enum units)
        {
            OutputGroup group = constantGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Constants";
                }
                constantGroups.Add(group);
            }

            Output constant = new Output(id, func, active, unit, units);
            AllConstants.Add(constant);
            group.Outputs.Add(constant);
            constant.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return constant;
        }

        /// <summary>
        /// Here the check applies to groupDisplayName. A display name of "Default" or "DEFAULT"
        /// becomes "Constants"; any other display name is kept as given.
        /// </summary>
        public Output AddConstant(string groupId, string groupDisplayName, string id, string displayName, Func<double> func, bool active, UnitTypeBase unit, Enum units)
        {
            OutputGroup group = constantGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                group.Name = groupDisplayName;
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Constants";
                }
                constantGroups.Add(group);
            }

            Output constant = new Output(id, func, active, unit, units);
            constant.Name = displayName;
            AllConstants.Add(constant);
            group.Outputs.Add(constant);
            constant.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return constant;
        }

        /// <summary>
        /// Unitless constant: no unit type or units reach the Output constructor.
        /// </summary>
        public Output AddConstant(string groupId, string id, Func<double> func, bool active)
        {
            OutputGroup group = constantGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Constants";
                }
                constantGroups.Add(group);
            }

            Output constant = new Output(id, func, active);
            AllConstants.Add(constant);
            group.Outputs.Add(constant);
            constant.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return constant;
        }

        /// <summary>
        /// Files the constant under group id "Default", whose group ends up labeled "Constants" if
        /// its constructor-given name reads "default".
        /// </summary>
        public Output AddConstant(string id, Func<double> func, bool active, UnitTypeBase unit, Enum units) { 
            return AddConstant("Default", id, func, active, unit, units);
        }

        public Output AddConstant(string id, Func<double> func, bool active)
        {
            return AddConstant("Default", id, func, active);
        }
        #endregion

        #region Intermediate Methods
        /// <summary>
        /// Throws a plain Exception naming the id when no intermediate matches.
        /// </summary>
        public Output GetIntermediate(string id)
        {
            var intermediate =  (Output) AllIntermediates.Find(o => ((Output) o).Id.Equals(id));
            if (intermediate == null)
            {
                throw new Exception("Intermediate " + id + " Not Found");
            }
            return intermediate;
        }

        /// <summary>
        /// Returns null on a miss rather than throwing.
        /// </summary>
        public OutputGroup GetIntermediateGroup(string id)
        {
            return intermediateGroups.Find(i => i.Id.Equals(id));
        }

        /// <summary>
        /// Always files the object under the "Default" group. Unlike AddOutput(Output, bool), it
        /// keeps whatever IsActive the caller set on it.
        /// </summary>
        public Output AddIntermediate(Output intermediate)
        {
            OutputGroup group = intermediateGroups.Find(g => g.Id.Equals("Default"));
            if (group == null)
            {
                group = new OutputGroup("Default");
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Intermediates";
                }
                intermediateGroups.Add(group);
            }
            AllIntermediates.Add(intermediate);
            group.Outputs.Add(intermediate);
            intermediate.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return intermediate;
        }

        /// <summary>
        /// A new group whose name reads "default" in any case is labeled "Intermediates". The
        /// intermediate's display name is set before the listener is attached.
        /// </summary>
        public Output AddIntermediate(string groupId, string id, string displayName, Func<double> func, bool active, UnitTypeBase unit, Enum units) {
            OutputGroup group = intermediateGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Intermediates";
                }
                intermediateGroups.Add(group);
            }

            Output intermediate = new Output(id, func, active, unit, units);
            intermediate.Name = displayName;
            AllIntermediates.Add(intermediate);
            group.Outputs.Add(intermediate);
            intermediate.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return intermediate;
        }

        /// <summary>
        /// groupDisplayName is used only when the group is created. It is then replaced by
        /// "Intermediates" if it reads "default" in any case.
        /// </summary>
        public Output AddIntermediate(string groupId, string groupDisplayName, string id, string displayName, Func<double> func, bool active, UnitTypeBase unit, Enum units)
        {
            OutputGroup group = intermediateGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                group.Name = groupDisplayName;
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Intermediates";
                }
                intermediateGroups.Add(group);
            }

            Output intermediate = new Output(id, func, active, unit, units);
            intermediate.Name = displayName;
            AllIntermediates.Add(intermediate);
            group.Outputs.Add(intermediate);
            intermediate.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return intermediate;
        }

        /// <summary>
        /// Like the display-name overload above, but leaves the intermediate's Name as the Output
        /// constructor sets it.
        /// </summary>
        public Output AddIntermediate(string groupId, string id, Func<double> func, bool active, UnitTypeBase unit, Enum units)
        {
            OutputGroup group = intermediateGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Intermediates";
                }
                intermediateGroups.Add(group);
            }

            Output intermediate = new Output(id, func, active, unit, units);
            AllIntermediates.Add(intermediate);
            group.Outputs.Add(intermediate);
            intermediate.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return intermediate;
        }

        /// <summary>
        /// Unitless intermediate: no unit type or units reach the Output constructor.
        /// </summary>
        public Output AddIntermediate(string groupId, string id, Func<double> func, bool active)
        {
            OutputGroup group = intermediateGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Intermediates";
                }
                intermediateGroups.Add(group);
            }

            Output intermediate = new Output(id, func, active);
            AllIntermediates.Add(intermediate);
            group.Outputs.Add(intermediate);
            intermediate.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return intermediate;
        }

        /// <summary>
        /// Files the intermediate under group id "Default".
        /// </summary>
        public Output AddIntermediate(string id, Func<double> func, bool active, UnitTypeBase unit, Enum units) { 
            return AddIntermediate("Default", id, func, active, unit, units);
        }

        /// <summary>
        /// An active intermediate without a unit.
        /// </summary>
        public Output AddIntermediate(string groupId, string id, string displayName, Func<double> func)
        {
            return AddIntermediate(groupId, id, displayName, func, true, new UTNone(), NoneUnits.None);
        }

        /// <summary>
        /// Without units the value is shown in the unit type's SI unit.
        /// </summary>
        public Output AddIntermediate(string groupId, string id, string displayName, Func<double> func, bool active, UnitTypeBase unit)
        {
            return AddIntermediate(groupId, id, displayName, func, active, unit, unit.SiUnit);
        }

        /// <summary>
        /// The group's display name is its id.
        /// </summary>
        public Output AddIntermediate(string groupId, string id, string displayName, Func<double> func, bool active, UnitTypeBase unit, Enum units, Func<string> warningMethod)
        {
            return AddIntermediate(groupId, groupId, id, displayName, func, active, unit, units, warningMethod);
        }

        /// <summary>
        /// Unitless intermediate in the "Default" group.
        /// </summary>
        public Output AddIntermediate(string id, Func<double> func, bool active)
        {
            return AddIntermediate("Default", id, func, active);
        }

        /// <summary>
        /// Variant whose calculation function takes an Output parameter. The function is passed
        /// straight to the Output constructor, which decides how it is called.
        /// </summary>
        public Output AddIntermediate(string groupId, string id, Func<Output, double> func, bool active, UnitTypeBase unit,
            Enum units)
        {
            OutputGroup group = intermediateGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Intermediates";
                }
                intermediateGroups.Add(group);
            }

            Output intermediate = new Output(id, func, active, unit, units);
            AllIntermediates.Add(intermediate);
            group.Outputs.Add(intermediate);
            intermediate.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return intermediate;
        }

        /// <summary>
        /// Unitless form of the Output-parameter variant.
        /// </summary>
        public Output AddIntermediate(string groupId, string id, Func<Output, double> func, bool active)
        {
            OutputGroup group = intermediateGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Intermediates";
                }
                intermediateGroups.Add(group);
            }

            Output intermediate = new Output(id, func, active);
            AllIntermediates.Add(intermediate);
            group.Outputs.Add(intermediate);
            intermediate.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return intermediate;
        }

        /// <summary>
        /// Output-parameter variant filed under "Default".
        /// </summary>
        public Output AddIntermediate(string id, Func<Output, double> func, bool active, UnitTypeBase unit, Enum units)
        {
            return AddIntermediate("Default", id, func, active, unit, units);
        }

        public Output AddIntermediate(string id, Func<Output, double> func, bool active)
        {
            return AddIntermediate("Default", id, func, active);
        }

        /// <summary>
        /// Also stores a warning function. FireWarningMethod is run on active, non-excluded
        /// intermediates whenever IntermediateGroups is read.
        /// </summary>
        public Output AddIntermediate(string groupId, string groupDisplayName, string id, string displayName, Func<double> func, bool active, UnitTypeBase unit, Enum units, Func<string> warningMethod)
        {
            OutputGroup group = intermediateGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                group.Name = groupDisplayName;
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Intermediates";
                }
                intermediateGroups.Add(group);
            }

            Output intermediate = new Output(id, func, active, unit, units, warningMethod);
            intermediate.Name = displayName;
            AllIntermediates.Add(intermediate);
            group.Outputs.Add(intermediate);
            intermediate.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return intermediate;
        }
        #endregion

        #region Output Methods
        /// <summary>
        /// Throws a plain Exception naming the id when no output matches.
        /// </summary>
        public Output GetOutput(string id)
        {
            var output = (Output)AllOutputs.Find(o => ((Output) o).Id.Equals(id));
            if (output == null)
            {
                throw new Exception("Output " + id + " Not Found");
            }

            return output;
        }

        /// <summary>
        /// Overwrites the output's IsActive with active and files it under "Default".
        /// </summary>
        public Output AddOutput(Output output, bool active)
        {
            return AddOutput(output, active, "Default");
        }

        /// <summary>
        /// Core for caller-built outputs. A new group whose name reads "default" in any case is
        /// labeled "Outputs". IsActive is assigned before the listener is attached, so the
        /// assignment triggers no reset.
        /// </summary>
        public Output AddOutput(Output output, bool active, string groupId)
        {
            OutputGroup group = outputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Outputs";
                }
                outputGroups.Add(group);
            }

            output.IsActive = active;
            AllOutputs.Add(output);
            group.Outputs.Add(output);
            output.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return output;
        }

        /// <summary>
        /// Creates the output from its function and units. Its Name is left to the Output
        /// constructor.
        /// </summary>
        public Output AddOutput(string groupId, string id, Func<double> func, bool active, UnitTypeBase unit, Enum units)
        {
            OutputGroup group = outputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Outputs";
                }
                outputGroups.Add(group);
            }

            Output output = new Output(id, func, active, unit, units);
            AllOutputs.Add(output);
            group.Outputs.Add(output);
            output.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return output;
        }

        /// <summary>
        /// Sets the output's display name before the listener is attached.
        /// </summary>
        public Output AddOutput(string groupId, string id, string displayName, Func<double> func, bool active, UnitTypeBase unit, Enum units)
        {
            OutputGroup group = outputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Outputs";
                }
                outputGroups.Add(group);
            }

            Output output = new Output(id, func, active, unit, units);
            output.Name = displayName;
            AllOutputs.Add(output);
            group.Outputs.Add(output);
            output.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return output;
        }

        /// <summary>
        /// groupDisplayName applies only when the group is created, and is replaced by "Outputs" if
        /// it reads "default" in any case.
        /// </summary>
        public Output AddOutput(string groupId, string groupDisplayName, string id, string displayName, Func<double> func, bool active, UnitTypeBase unit, Enum units)
        {
            OutputGroup group = outputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                group.Name = groupDisplayName;
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Outputs";
                }
                outputGroups.Add(group);
            }

            Output output = new Output(id, func, active, unit, units);
            output.Name = displayName;
            AllOutputs.Add(output);
            group.Outputs.Add(output);
            output.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return output;
        }

        /// <summary>
        /// Stores a warning function on the output. The OutputGroups view runs FireWarningMethod on
        /// active, non-excluded outputs each time it is read.
        /// </summary>
        public Output AddOutput(string groupId, string groupDisplayName, string id, string displayName, Func<double> func, bool active, UnitTypeBase unit, Enum units, Func<string> warningMethod)
        {
            OutputGroup group = outputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                group.Name = groupDisplayName;
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Outputs";
                }
                outputGroups.Add(group);
            }

            Output output = new Output(id, func, active, unit, units, warningMethod);
            output.Name = displayName;
            AllOutputs.Add(output);
            group.Outputs.Add(output);
            output.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return output;
        }

        /// <summary>
        /// Unitless output: no unit type or units reach the Output constructor.
        /// </summary>
        public Output AddOutput(string groupId, string id, Func<double> func, bool active)
        {
            OutputGroup group = outputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Outputs";
                }
                outputGroups.Add(group);
            }

            Output output = new Output(id, func, active);
            AllOutputs.Add(output);
            group.Outputs.Add(output);
            output.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return output;
        }

        /// <summary>
        /// Files the output under group id "Default".
        /// </summary>
        public Output AddOutput(string id, Func<double> func, bool active, UnitTypeBase unit, Enum units)
        {
            return AddOutput("Default", id, func, active, unit, units);
        }

        /// <summary>
        /// Keeps the output's own IsActive and places it in the "Default" group, as AddInput(Input)
        /// does.
        /// </summary>
        public Output AddOutput(Output output)
        {
            return AddOutput(output, output.IsActive, "Default");
        }

        /// <summary>
        /// Without units the value is shown in the unit type's SI unit.
        /// </summary>
        public Output AddOutput(string groupId, string id, string displayName, Func<double> func, bool active, UnitTypeBase unit)
        {
            // Passes unit.SiUnit as units, so the value is shown in the SI unit of that unit type.
            return AddOutput(groupId, id, displayName, func, active, unit, unit.SiUnit);
        }

        /// <summary>
        /// The group's display name is its id.
        /// </summary>
        public Output AddOutput(string groupId, string id, string displayName, Func<double> func, bool active, UnitTypeBase unit, Enum units, Func<string> warningMethod)
        {
            return AddOutput(groupId, groupId, id, displayName, func, active, unit, units, warningMethod);
        }

        public Output AddOutput(string id, Func<double> func, bool active)
        {
            return AddOutput("Default", id, func, active);
        }

        /// <summary>
        /// Variant whose calculation function takes an Output parameter, passed straight to the
        /// Output constructor.
        /// </summary>
        public Output AddOutput(string groupId, string id, Func<Output, double> func, bool active, UnitTypeBase unit, Enum units)
        {
            OutputGroup group = outputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Outputs";
                }
                outputGroups.Add(group);
            }

            Output output = new Output(id, func, active, unit, units);
            AllOutputs.Add(output);
            group.Outputs.Add(output);
            output.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return output;
        }

        /// <summary>
        /// Unitless form of the Output-parameter variant.
        /// </summary>
        public Output AddOutput(string groupId, string id, Func<Output, double> func, bool active)
        {
            OutputGroup group = outputGroups.Find(g => g.Id.Equals(groupId));
            if (group == null)
            {
                group = new OutputGroup(groupId);
                if (group.Name.ToLower() == "default")
                {
                    group.Name = "Outputs";
                }
                outputGroups.Add(group);
            }

            Output output = new Output(id, func, active);
            AllOutputs.Add(output);
            group.Outputs.Add(output);
            output.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedListener);
            return output;
        }

        /// <summary>
        /// Output-parameter variant filed under "Default".
        /// </summary>
        public Output AddOutput(string id, Func<Output, double> func, bool active, UnitTypeBase unit, Enum units)
        {
            return AddOutput("Default", id, func, active, unit, units);
        }

        /// <summary>
        /// Unitless Output-parameter variant filed under "Default".
        /// </summary>
        public Output AddOutput(string id, Func<Output, double> func, bool active)
        {
            return AddOutput("Default", id, func, active);
        }

        /// <summary>
        /// inputId holds the id of the output to remove. The search is limited to the named group,
        /// and only the first match is removed, from both the group and the flat output list.
        /// </summary>
        public void RemoveOutput(string groupId, string inputId)
        {
            OutputGroup group = outputGroups.Find(g => g.Id.Equals(groupId));
            if (group != null)
            {
                var output = group.Outputs.FirstOrDefault(x => x.Id == inputId);
                if (output != null)
                {
                    AllOutputs.Remove(output);
                    group.Outputs.Remove(output);
                }
            }
        }
        #endregion

        #region Base Calculation
        /// <summary>
        /// Hook run at the end of ResetOutputs, after all notices have gone out. The base version
        /// does nothing.
        /// </summary>
        protected virtual void Reset()
        {

        }

        /// <summary>
        /// Covers intermediates and outputs, including each entry in a Multiples list, but not
        /// constants. It iterates the combination of the two lists produced by OutputList's +
        /// operator.
        /// </summary>
        protected void ResetOutputs()
        {
            foreach (Output outputOrIntermediate in AllIntermediates + AllOutputs)
            {
                if (outputOrIntermediate.IsMultiple)
                {
                    foreach (Output multipleOutput in outputOrIntermediate.Multiples)
                    {
                        multipleOutput.IsDirty = true;
                    }
                }

                outputOrIntermediate.IsDirty = true;
            }

            // Second pass: notices go out only after every item is marked dirty, so a handler
            // reacting to the first notice already finds all other intermediates and outputs
            // dirty. Each multiple's entries are notified before the item itself.
            foreach (Output outputOrIntermediate in AllIntermediates + AllOutputs)
            {
                if (outputOrIntermediate.IsMultiple)
                {
                    foreach (Output multipleOutput in outputOrIntermediate.Multiples)
                    {
                        multipleOutput.RaisePropertyChanged();
                    }
                }

                outputOrIntermediate.RaisePropertyChanged();
            }
            
            Reset();
        }

        /// <summary>
        /// Title is the only public setter among these properties. The others are set only by this
        /// class or derived classes.
        /// </summary>
        public virtual string Title { get; set; }
        public virtual string CRef { get; protected set; }
        public virtual string FRef { get; protected set; }
        public virtual string KRef { get; protected set; }
        public virtual string UncertaintyRef { get; protected set; }
        public virtual string ExpectedDeviceType { get; protected set; }
        /// <summary>
        /// Revision and LastModified are never set here. They keep 0 and DateTime.MinValue unless a
        /// derived class assigns them.
        /// </summary>
        public virtual int Revision { get; protected set; }
        public virtual DateTime LastModified { get; protected set; }

        /// <summary>
        /// Flat master lists in insertion order across all groups. The Get methods and the filtered
        /// views read from these.
        /// </summary>
        protected OptionGroupList AllOptionGroups { get; set; }
        protected InputList AllInputs { get; set; }
        protected OutputList AllConstants { get; set; }
        protected OutputList AllIntermediates { get; set; }
        protected OutputList AllOutputs { get; set; }

        /// <summary>
        /// Builds a new list on every read, so changing the result does not affect the
        /// calculation's own lists.
        /// </summary>
        public IOutputList Outputs
        {
            get
            {
                OutputList results = new OutputList();
                // When KRef equals "K321", every output is included regardless of IsActive or
                // exclusion. Otherwise only active, non-excluded outputs are kept.
                if (KRef == "K321")
                {
                    results.AddRange(AllOutputs);
                }
                else
                {
                    results.AddRange(AllOutputs.FindAll(o => ((Output)o).IsActive && !excludedActivations.Contains(o)));
                }

                // The loop walks the list returned by FindAll, not results itself, so results can
                // be edited inside it. Example: [A, M, B], where M has Multiples [M1, M2].
                // IndexOf(M) is 1, InsertRange gives [A, M1, M2, M, B], and Remove leaves [A, M1,
                // M2, B].
                foreach (Output multipleOutput in results.FindAll(o => ((Output)o).IsMultiple))
                {
                    results.InsertRange(results.IndexOf(multipleOutput), multipleOutput.Multiples);

                    results.Remove(multipleOutput);
                }

                return results;
            }
        }

        /// <summary>
        /// Builds a copy of each group holding only its active, non-excluded outputs and drops
        /// groups left empty. The copy of the "Default" group gets id " " but keeps the original
        /// Name, such as "Outputs". Warnings are refreshed before multiples are expanded, so
        /// FireWarningMethod runs on each multiple item and not on its entries.
        /// </summary>
        public IOutputGroupList OutputGroups
        {
            get
            {
                OutputGroupList results = new OutputGroupList();
                foreach (OutputGroup outputGroup in outputGroups)
                {
                    OutputGroup newOutputGroup = new OutputGroup(outputGroup.Id.Equals("Default") ? " " : outputGroup.Id);
                    newOutputGroup.Name = outputGroup.Name;
                    newOutputGroup.Outputs.AddRange(((OutputList)outputGroup.Outputs).FindAll(o => ((Output)o).IsActive && !excludedActivations.Contains(o)));
                    if (((OutputList)newOutputGroup.Outputs).Count > 0)
                    {
                        OutputList allOutputs = (OutputList)newOutputGroup.Outputs;
                        allOutputs.ForEach(x => x.FireWarningMethod());
                        foreach (Output multipleOutput in allOutputs.FindAll(o => ((Output) o).IsMultiple))
                        {
                            allOutputs.InsertRange(allOutputs.IndexOf(multipleOutput), multipleOutput.Multiples);
                            allOutputs.Remove(multipleOutput);
                        }
                        results.Add(newOutputGroup);
                    }
                }

                return results;
            }
        }

        /// <summary>
        /// Filters option groups by IsActive and exclusion only; option groups are not expanded.
        /// </summary>
        public IOptionGroupList OptionGroups
        {
            get
            {
                OptionGroupList results = new OptionGroupList();
                results.AddRange(AllOptionGroups.FindAll(optionGroup => ((OptionGroup) optionGroup).IsActive && !excludedActivations.Contains(optionGroup)));
                return results;
            }
        }

        /// <summary>
        /// Active, non-excluded inputs with multiples expanded in place. Unlike InputGroups, this
        /// does not refresh warnings.
        /// </summary>
        public IInputList Inputs
        {
            get
            {
                InputList results = new InputList();
                results.AddRange(AllInputs.FindAll(i => ((Input)i).IsActive && !excludedActivations.Contains(i)));
                foreach (Input multipleInput in results.FindAll(i => ((Input) i).IsMultiple))
                {
                    results.InsertRange(results.IndexOf(multipleInput), multipleInput.Multiples);

                    results.Remove(multipleInput);
                }
                return results;
            }
        }

        /// <summary>
        /// Same scheme as OutputGroups: filtered group copies, empty groups dropped, "Default"
        /// shown as id " ", and warnings fired before expansion.
        /// </summary>
        public IInputGroupList InputGroups
        {
            get
            {
                InputGroupList results = new InputGroupList();
                foreach (InputGroup inputGroup in inputGroups)
                {
                    InputGroup newInputGroup = new InputGroup(inputGroup.Id.Equals("Default") ? " " : inputGroup.Id);
                    newInputGroup.Name = inputGroup.Name;
                    newInputGroup.Inputs.AddRange(((InputList)inputGroup.Inputs).FindAll(i => ((Input)i).IsActive && !excludedActivations.Contains(i)));
                    if (((InputList)newInputGroup.Inputs).Count > 0)
                    {
                        InputList allOutputs = (InputList)newInputGroup.Inputs;
                        allOutputs.ForEach(x => x.FireWarningMethod());
                        foreach (Input multipleInput in allOutputs.FindAll(i => ((Input)i).IsMultiple))
                        {
                            allOutputs.InsertRange(allOutputs.IndexOf(multipleInput), multipleInput.Multiples);

                            allOutputs.Remove(multipleInput);
                        }
                        results.Add(newInputGroup);
                    }
                }

                return results;
            }
        }

        /// <summary>
        /// Active, non-excluded constants with multiples expanded in place, in the same way as
        /// Outputs but without the "K321" case.
        /// </summary>
        public IOutputList Constants
        {
            get
            {
                OutputList results = new OutputList();
                results.AddRange(AllConstants.FindAll(o => ((Output)o).IsActive && !excludedActivations.Contains(o)));
                foreach (Output multipleOutput in results.FindAll(o => ((Output)o).IsMultiple))
                {
                    results.InsertRange(results.IndexOf(multipleOutput), multipleOutput.Multiples);

                    results.Remove(multipleOutput);
                }
                return results;
            }
        }

        /// <summary>
        /// Filtered group copies as in OutputGroups, but no warning methods are run on constants.
        /// </summary>
        public IOutputGroupList ConstantGroups
        {
            get
            {
                OutputGroupList results = new OutputGroupList();
                foreach (OutputGroup constantGroup in constantGroups)
                {
                    OutputGroup newConstantGroup = new OutputGroup(constantGroup.Id.Equals("Default") ? " " : constantGroup.Id);
                    newConstantGroup.Name = constantGroup.Name;
                    newConstantGroup.Outputs.AddRange(((OutputList)constantGroup.Outputs).FindAll(o => ((Output)o).IsActive && !excludedActivations.Contains(o)));
                    if (((OutputList)newConstantGroup.Outputs).Count > 0)
                    {
                        OutputList allOutputs = (OutputList)newConstantGroup.Outputs;
                        foreach (Output multipleOutput in allOutputs.FindAll(o => ((Output) o).IsMultiple))
                        {
                            allOutputs.InsertRange(allOutputs.IndexOf(multipleOutput), multipleOutput.Multiples);

                            allOutputs.Remove(multipleOutput);
                        }
                        results.Add(newConstantGroup);
                    }
                }

                return results;
            }
        }

        /// <summary>
        /// Active, non-excluded intermediates with multiples expanded in place.
        /// </summary>
        public IOutputList Intermediates
        {
            get
            {
                OutputList results = new OutputList();
                results.AddRange(AllIntermediates.FindAll(i => ((Output)i).IsActive && !excludedActivations.Contains(i)));
                foreach (Output multipleOutput in results.FindAll(o => ((Output)o).IsMultiple))
                {
                    results.InsertRange(results.IndexOf(multipleOutput), multipleOutput.Multiples);

                    results.Remove(multipleOutput);
                }
                return results;
            }
        }

        /// <summary>
        /// Filtered group copies as in OutputGroups. FireWarningMethod runs on the kept
        /// intermediates before their multiples are expanded.
        /// </summary>
        public IOutputGroupList IntermediateGroups
        {
            get
            {
                OutputGroupList results = new OutputGroupList();
                foreach (OutputGroup intermediateGroup in intermediateGroups)
                {
                    OutputGroup newIntermediateGroup = new OutputGroup(intermediateGroup.Id.Equals("Default") ? " " : intermediateGroup.Id);
                    newIntermediateGroup.Name = intermediateGroup.Name;
                    newIntermediateGroup.Outputs.AddRange(((OutputList)intermediateGroup.Outputs).FindAll(o => ((Output)o).IsActive && !excludedActivations.Contains(o)));
                    if (((OutputList)newIntermediateGroup.Outputs).Count > 0)
                    {
                        OutputList allOutputs = (OutputList)newIntermediateGroup.Outputs;
                        allOutputs.ForEach(x => x.FireWarningMethod());
                        foreach (Output multipleOutput in allOutputs.FindAll(o => ((Output) o).IsMultiple))
                        {
                            allOutputs.InsertRange(allOutputs.IndexOf(multipleOutput), multipleOutput.Multiples);

                            allOutputs.Remove(multipleOutput);
                        }
                        results.Add(newIntermediateGroup);
                    }
                }

                return results;
            }
        }

        /// <summary>
        /// Returns up to three groups in fixed order: inputs, intermediates, outputs. A group
        /// appears only if it holds at least one warning, and constants are not covered. Warnings
        /// are read from each active, non-excluded item, with multiples not expanded. This getter
        /// does not call FireWarningMethod itself.
        /// </summary>
        public IWarningGroupList WarningGroups
        {
            get
            {
                WarningGroupList results = new WarningGroupList();

                WarningGroup inputs = new WarningGroup("Input Warnings");
                foreach (Input input in AllInputs.FindAll(i => ((Input)i).IsActive && !excludedActivations.Contains(i)))
                {
                    ((WarningList)inputs.Warnings).AddRange(input.Warnings);
                }
                if (((WarningList)inputs.Warnings).Count > 0)
                {
                    results.Add(inputs);
                }

                WarningGroup intermediates = new WarningGroup("Intermediate Warnings");
                foreach (Output intermediate in AllIntermediates.FindAll(i => ((Output)i).IsActive && !excludedActivations.Contains(i)))
                {
                    ((WarningList)intermediates.Warnings).AddRange(intermediate.Warnings);
                }
                if (((WarningList)intermediates.Warnings).Count > 0)
                {
                    results.Add(intermediates);
                }

                WarningGroup outputs = new WarningGroup("Output Warnings");
                foreach (Output output in AllOutputs.FindAll(o => ((Output)o).IsActive && !excludedActivations.Contains(o)))
                {
                    ((WarningList)outputs.Warnings).AddRange(output.Warnings);
                }
                if (((WarningList)outputs.Warnings).Count > 0)
                {
                    results.Add(outputs);
                }

                return results;
            }
        }

        /// <summary>
        /// Returns the private group list itself rather than a filtered copy, so it includes
        /// inactive inputs, and changes made through it alter the calculation's own groups.
        /// </summary>
        public List<InputGroup> CalculationInputGroups { get { return inputGroups; } }
        #endregion

        /// <summary>
        /// Does nothing in the base class; derived classes can override it.
        /// </summary>
        public virtual void AddOptionsToCalc(List<Tuple<string, string, bool>> OptionsList) { }
        public virtual void AddIntermediatesToCalc(List<IOutput> intermediates) { }
        public virtual void AddOutputsToCalc(List<IOutput> outputs) { }
        /// <summary>
        /// Does nothing in the base class; derived classes can override it.
        /// </summary>
        public virtual void RemoveAllOutputs()
        {

        }
    }
}
