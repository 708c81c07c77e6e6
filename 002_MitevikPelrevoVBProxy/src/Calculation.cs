/*
 * Wraps a late-bound calculation object as an ICalculation, reaching its members by reflection and
 * rewrapping its options, inputs, constants, intermediates, outputs and errors. Option groups and
 * inputs are rebuilt on each read, and constants on each read or reset. Intermediates and outputs
 * stay cached until a group activation change clears them. Wrappers get delegates back into this
 * class: inputs call InputsReset, which flags Recalculate, and option groups get
 * SetGroupActivation and SetInputActivation, which enforce option dependencies; SetGroupActivation
 * then runs Calculate. Calculate works only when flagged and idle, and property-change events name
 * the lists that views should reread.
 */
#region PELREVO 1.0
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.VBProxy
{
    using ICalculation = Mitevik.Pelrevo.Calculation.ICalculation;

    public class Calculation : ICalculation, INotifyPropertyChanged
    {
        /// <summary>
        /// The inner calculation object. Every read and call on the wrapped calculation goes
        /// through it by reflection, so it must be assigned before the constructor reads CRef and
        /// the other identifiers.
        /// </summary>
        readonly object outerPointer;

        /// <summary>
        /// CalcNumber asks the object for the number under systemType and prefixes it with
        /// systemTypeString, falling back to the None type and "C" when that number is 0.
        /// </summary>
        readonly string systemTypeString;
        MitevikSystemType systemType;
        /// <summary>
        /// These identifiers are read once in the constructor and are not refreshed by this class,
        /// so later changes in the wrapped object do not reach them.
        /// </summary>
        public virtual string CRef { get; protected set; }
        public virtual string FRef { get; protected set; }
        public virtual string KRef { get; protected set; }
        public virtual string ExpectedDeviceType { get; protected set; }
        public virtual int Revision { get; protected set; }
        public virtual DateTime LastModified { get; protected set; }
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// With fromOuter true, calc is an outer object whose Calc property (any visibility,
        /// declared on its own type) holds the real calculation; with false, calc already is that
        /// object. A missing member or an unexpected result type in any of the identifier reads
        /// throws from the constructor.
        /// </summary>
        public Calculation(object calc, MitevikSystemType systemType, string systemTypeString, bool fromOuter)
        {
            this.systemType = systemType;
            this.systemTypeString = systemTypeString;
            object[] param1 = { };
            object objCalc = null;
            if (fromOuter)
            {
                objCalc = calc.GetType().InvokeMember("Calc", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.GetProperty, null, calc, param1);
            }
            else
            {
                objCalc = calc;//we have already softlinked and got the inner object - don't softLink it again
            }

            outerPointer = objCalc;


            // These lists are created once and later cleared and refilled in place; intermediates
            // and outputs instead start null and are created on their first read.
            AllOptionGroups = new OptionGroupList();
            AllInputs = new InputList();
            AllConstants = new OutputList();

            CRef = CalcNumber;
            KRef = KNumber;
            FRef = FNumber;
            Revision = Rev;
            LastModified = ModifiedDate;
        }

        /// <summary>
        /// Set by InputsReset after an input changes and cleared by Calculate when it starts;
        /// Calculate does nothing while it is false.
        /// </summary>
        private bool recalculate = false;
        public bool Recalculate
        {
            get { return recalculate; }
            set
            {
                recalculate = value;
                OnPropertyChanged("Recalculate");
            }
        }

        /// <summary>
        /// Guards Calculate against re-entry, so a call made during a run, such as from a handler
        /// of the events raised there, returns without work.
        /// </summary>
        private bool isCalculating = false;
        public bool IsCalculating
        {
            get
            {
                return isCalculating;
            }
            set
            {
                isCalculating = value;
                OnPropertyChanged("IsCalculating");
            }
        }

        /// <summary>
        /// Set by Calculate; true only when ICalc_Calculate returned a boxed bool true.
        /// </summary>
        internal bool IsValid { get; set; }

        protected void OnPropertyChanged(string name)
        {
            //fire property changed event
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public override string ToString()
        {
            return DisplayName;
        }

        #region Option logic

        /// <summary>
        /// Refills AllOptionGroups from ICalc_Options with new OptionGroup wrappers on every call,
        /// handing each one delegates to SetGroupActivation and SetInputActivation so option
        /// changes route back here. A null collection leaves the list empty.
        /// </summary>
        private void GetOptionGroupList()
        {
            AllOptionGroups.Clear();

            object[] param1 = { };
            object vbOptionGroupList = outerPointer.GetType().InvokeMember("ICalc_Options",
                                                          BindingFlags.GetProperty, null, outerPointer, param1);
            if (vbOptionGroupList != null)
            {
                int count = (int)vbOptionGroupList.GetType().InvokeMember("Count", BindingFlags.GetProperty, null,
                                                                     vbOptionGroupList, param1);
                // The wrapped collections are indexed from 1 to Count inclusive; a Count of 0 adds
                // nothing.
                for (int i = 1; i <= count; i++)
                {
                    object[] paramMembers = { i };
                    object vbOptionGroup = vbOptionGroupList.GetType().InvokeMember("Item",
                                                                        BindingFlags.GetProperty, null, vbOptionGroupList, paramMembers);
                    
                    OptionGroup optionGroup = new OptionGroup(vbOptionGroup, new SetGroupActivation(SetGroupActivation),
                        new SetInputActivation(SetInputActivation));
                    AllOptionGroups.Add(optionGroup);
                }
            }
        }

        /// <summary>
        /// A change is applied only when the state actually differs, and deactivation is refused
        /// while any selected option in a currently active group lists this group among those it
        /// activates. When applied, the change cascades to the groups activated by this group's
        /// selected options; since IsActive is set before recursing, a group reached again with the
        /// same state stops the cascade. Whatever the outcome, the method then calculates and drops
        /// the cached intermediates and outputs.
        /// </summary>
        private void SetGroupActivation(OptionGroup group, bool isActive)
        {
            if (group.IsActive != isActive)
            {
                bool canChange = true;
                if (isActive == false)
                {
                    // OptionGroups rebuilds the active groups from the object on this read, so
                    // only options in active groups can hold a group active.
                    foreach (OptionGroup optionGroup in OptionGroups)
                    {
                        // A selected option is one whose GetBoolValue is true; only those count.
                        foreach (Option option in ((OptionList)optionGroup.Options).FindAll(o => (o as Option).GetBoolValue()))
                        {
                            if (option.ActivatedOptionGroups.Contains(group))
                            {
                                canChange = false;
                                break;
                            }
                        }
                        if (canChange == false)
                            break;
                    }
                }
                if (canChange)
                {
                    group.IsActive = isActive;
                    foreach (Option option in ((OptionList)group.Options).FindAll(o => (o as Option).GetBoolValue()))
                    {
                        foreach (OptionGroup activatedGroup in option.ActivatedOptionGroups)
                            SetGroupActivation(activatedGroup, isActive);
                    }
                    // These names are raised again after Calculate below, together with
                    // WarningGroups, so a handler can see each one twice in a single call.
                    OnPropertyChanged("OptionGroups");
                    OnPropertyChanged("InputGroups");
                    OnPropertyChanged("ConstantGroups");
                    OnPropertyChanged("IntermediateGroups");
                    OnPropertyChanged("OutputGroups");
                }
            }
            // Runs even when nothing changed or the change was refused; Calculate returns at once
            // unless an input change has set Recalculate.
            Calculate();
            // Nulling the caches makes Intermediates and Outputs build fresh wrappers from the
            // object on their next read.
            AllIntermediates = null;
            AllOutputs = null;
            OnPropertyChanged("OptionGroups");
            OnPropertyChanged("InputGroups");
            OnPropertyChanged("ConstantGroups");
            OnPropertyChanged("IntermediateGroups");
            OnPropertyChanged("OutputGroups");
            OnPropertyChanged("WarningGroups");
        }
        #endregion

        #region calculations

        //Method to call the PELREVO calculation and move the outputs into the Output collection
        public void Calculate()
        {
            // Recalculate is cleared before the call, so a change raised during the run flags a
            // new one. On failure it is set back so the next call retries, and the exception is
            // rethrown.
            if (Recalculate && !IsCalculating)
            {
                Recalculate = false;
                IsCalculating = true;

                object objCalculateOK = null;
                object[] paramCalcualtes = { };
                try
                {
                    objCalculateOK = outerPointer.GetType().InvokeMember("ICalc_Calculate",
                                                                                BindingFlags.InvokeMethod, null,
                                                                                outerPointer, paramCalcualtes);

                    // Any result other than a boxed bool, including null, counts as invalid; a
                    // bool is taken as is.
                    IsValid = (objCalculateOK != null && objCalculateOK.GetType().Equals(typeof(bool)))
                                        ? (bool)objCalculateOK : false;
                }
                catch
                {
                    Recalculate = true;
                    throw;
                }
                finally
                {
                    // IsCalculating is cleared on both paths, but the reset that follows runs only
                    // when the call did not throw.
                    IsCalculating = false;
                }

                //to update intermediates
                IOReset();
            }
        }


        #region Reset Input Output Changes

        /// <summary>
        /// AddOptionsToCalc is virtual so a derived wrapper can take the option list; here it and
        /// the three methods below have no effect.
        /// </summary>
        public virtual void AddOptionsToCalc(List<Tuple<string, string, bool>> OptionsList)
        {
            //do nothing;
        }

        public void AddIntermediatesToCalc(List<IOutput> intermediates)
        {
            //do nothing;
        }

        public void AddOutputsToCalc(List<IOutput> outputs)
        {
            //do nothing;
        }

        public void RemoveAllOutputs()
        {
            //do nothing;
        }

        #region CommonImplementations

        /// <summary>
        /// Read from the object on every access, as is CalcID; a result that is not a string throws
        /// InvalidCastException.
        /// </summary>
        public string Title
        {
            get
            {
                object[] emptyParam = { };
                string vbTitle = (string)outerPointer.GetType().InvokeMember("ICalcInfo_Title",
                                                                              BindingFlags.GetProperty, null, outerPointer,
                                                                              emptyParam);
                return vbTitle;
            }
        }

        /// <summary>
        /// Asks for the number under the Kims system and prefixes it with "K", padded to at least
        /// three digits: 7 gives "K007" and 1234 gives "K1234". A 0 means no such number and gives
        /// an empty string.
        /// </summary>
        private string KNumber
        {
            get
            {
                string sysString = GetSystemTypeString(MitevikSystemType.Kims);
                object[] paramKIMSCalc = new object[] { MitevikSystemType.Kims };
                int iNumber = (int)outerPointer.GetType().InvokeMember("ICalcInfo_CalcNumber", BindingFlags.GetProperty, null, outerPointer, paramKIMSCalc);
                if (iNumber == 0) return string.Empty;

                return  sysString + string.Format("{0:000}", iNumber);
            }
        }

        /// <summary>
        /// Tries the FloCalc number with prefix "F" and falls back to the None number with prefix
        /// "C": FloCalc 0 and None 12 give "C012", and both 0 give an empty string.
        /// </summary>
        private string FNumber
        {
            get
            {
                string sysString = GetSystemTypeString(MitevikSystemType.FloCalc);
                object[] paramFLOCalc = new object[] { MitevikSystemType.FloCalc };
                int iNumber = (int)outerPointer.GetType().InvokeMember("ICalcInfo_CalcNumber", BindingFlags.GetProperty, null, outerPointer, paramFLOCalc);
                if (iNumber == 0)
                {
                    sysString = GetSystemTypeString(MitevikSystemType.None);
                    object[] paramNoSystem = new object[] { MitevikSystemType.None };
                    iNumber = (int)outerPointer.GetType().InvokeMember("ICalcInfo_CalcNumber", BindingFlags.GetProperty, null, outerPointer, paramNoSystem);
                }
                if (iNumber == 0) return string.Empty;

                return  sysString + string.Format("{0:000}", iNumber);
            }
        }

        /// <summary>
        /// Every type other than FloCalc and Kims, including None, maps to "C".
        /// </summary>
        private string GetSystemTypeString(MitevikSystemType type)
        {
            switch (type)
            {
                case MitevikSystemType.FloCalc:
                    return "F";
                case MitevikSystemType.Kims:
                    return "K";
                default:
                    return "C";
            }
        }

        /// <summary>
        /// These are unboxing casts, so the object must return exactly an int here and a DateTime
        /// below, or the constructor throws.
        /// </summary>
        private int Rev
        {
            get
            {
                    object[] noParam = {};
                    return (int) outerPointer.GetType().InvokeMember("ICalcInfo_Revision",
                                                                     BindingFlags.GetProperty, null,
                                                                     outerPointer, noParam);
            }
        }

        private DateTime ModifiedDate
        {
            get
            {
                object[] noParam = { };
                return (DateTime)outerPointer.GetType().InvokeMember("ICalcInfo_LastModified",
                                                                 BindingFlags.GetProperty, null,
                                                                 outerPointer, noParam);
            }
        }
        #endregion
        #endregion
        #endregion

        #region ICalcInfo implementations
        /// <summary>
        /// Same lookup as FNumber but for the constructor's system type and prefix, and with no
        /// empty case: if both lookups give 0 the result is "C000". With the factory's None and
        /// "C", both lookups ask for the same None number.
        /// </summary>
        public string CalcNumber
        {
            get
            {
                string sysString = systemTypeString;
                object[] parameter = { systemType };
                int iNumber = (int)outerPointer.GetType().InvokeMember("ICalcInfo_CalcNumber", BindingFlags.GetProperty, null, outerPointer, parameter);
                if (iNumber == 0)
                {
                    sysString = GetSystemTypeString(MitevikSystemType.None);
                    object[] paramNoSystem = new object[] { MitevikSystemType.None };
                    iNumber = (int)outerPointer.GetType().InvokeMember("ICalcInfo_CalcNumber", BindingFlags.GetProperty, null, outerPointer, paramNoSystem);
                }

                return sysString + string.Format("{0:000}", iNumber);
            }
        }

        /// <summary>
        /// Joins CalcID and Title with " - ", so "A1" and "Pump" give "A1 - Pump"; ToString returns
        /// this, so each ToString makes two reflective reads.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return CalcID + " - " + Title;
            }
        }
        #endregion

        #region INamedContainer Implementations
        /// <summary>
        /// Rebuilds every group from the object on each read and returns a new list holding only
        /// the groups whose IsActive is true; AllOptionGroups also keeps the inactive ones.
        /// </summary>
        public IOptionGroupList OptionGroups
        {
            get
            {
                GetOptionGroupList();
                var retOptionGroups = new OptionGroupList();
                retOptionGroups.AddRange(AllOptionGroups.FindAll(optionGroup => (optionGroup as OptionGroup).IsActive));
                return retOptionGroups;
            }
        }

        private OptionGroupList AllOptionGroups { get; set; }
        #endregion

        #region INamedIO Implementations
        private InputList AllInputs { get; set; }
        /// <summary>
        /// Each read rebuilds AllInputs with new Input wrappers in the same list instance, so state
        /// held on a wrapper, such as its cached value or IsActive flag, lasts only until the next
        /// read.
        /// </summary>
        public IInputList Inputs
        {
            get
            {
                GetInputsList();
                return AllInputs;
            }
        }

        #region Input logic
        /// <summary>
        /// Works like SetGroupActivation for a single input: deactivation is refused while any
        /// selected option in an active group lists the input in ActivatedInputs. Unlike group
        /// changes, nothing cascades and no calculation runs.
        /// </summary>
        private void SetInputActivation(Input input, bool isActive)
        {
            if (input.IsActive == isActive) return;

            bool canChange = true;
            if (isActive == false)
            {
                foreach (OptionGroup group in OptionGroups)
                {
                    foreach (Option option in ((OptionList)group.Options).FindAll(o => (o as Option).GetBoolValue()))
                    {
                        if (option.ActivatedInputs.Contains(input))
                        {
                            canChange = false;
                            break;
                        }
                    }
                    if (canChange == false)
                        break;
                }
            }
            if (canChange)
            {
                input.IsActive = isActive;
                OnPropertyChanged("Inputs");
                OnPropertyChanged("InputGroups");
            }
        }
        #endregion

        /// <summary>
        /// Each wrapper gets InputsReset as its reset callback, so setting a value through it flags
        /// this calculation for recalculation.
        /// </summary>
        void GetInputsList()
        {
            AllInputs.Clear();
            object[] param1 = { };
            object vbInputList = outerPointer.GetType().InvokeMember("ICalc_Inputs",
                                                         BindingFlags.GetProperty, null, outerPointer, param1);
            if (vbInputList != null)
            {
                int count = (int)vbInputList.GetType().InvokeMember("Count", BindingFlags.GetProperty, null,
                                                                    vbInputList, param1);
                for (int i = 1; i <= count; i++)
                {
                    object[] paramMembers = { i };
                    object vbInput = vbInputList.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, vbInputList,
                                                       paramMembers);
                    Input input = new Input(vbInput, new SetGroupActivation(SetGroupActivation),
                                            new SetInputActivation(SetInputActivation), new ResetCalulation(InputsReset));
                    AllInputs.Add(input);
                }
            }
        }

        /// <summary>
        /// Groups inputs by GroupDisplayName in order of first appearance: inputs in groups A, B, A
        /// give two groups, A with two inputs and B with one. Inactive inputs are included, and
        /// every group created holds at least one input.
        /// </summary>
        public IInputGroupList InputGroups
        {
            get
            {
                Dictionary<string, InputGroup> groupDictionary = new Dictionary<string, InputGroup>();
                InputGroupList retList = new InputGroupList();

                // Reading Inputs rebuilds all input wrappers first, so the groups hold fresh
                // wrappers.
                IInputList outputs = Inputs;

                foreach (Input input in outputs)
                {
                    InputGroup group;
                    if (!groupDictionary.ContainsKey(input.GroupDisplayName))
                    {
                        group = new InputGroup();
                        group.Name = input.GroupDisplayName;
                        group.Inputs = new InputList();
                        retList.Add(group);
                        groupDictionary.Add(input.GroupDisplayName, group);
                    }
                    else
                        group = groupDictionary[input.GroupDisplayName];

                    group.Inputs.Add(input);
                }
                return retList;
            }
        }
        #endregion

        #region WarningManager

        public string CalcID
        {
            get
            {
                object[] emptyParam = { };
                string vbCalcId = (string)outerPointer.GetType().InvokeMember("ICalcInfo_CalcID",
                                                                              BindingFlags.GetProperty, null, outerPointer,
                                                                              emptyParam);
                return vbCalcId;
            }
        }

        public string SystemTypeString
        {
            get { return systemTypeString; }
        }

        /// <summary>
        /// Returns at most one group, "Warnings", with one Warning per error item, each with source
        /// "Calculation" and the item's Description. A count of 0 or below yields an empty list,
        /// since the group is added only when it holds warnings.
        /// </summary>
        public IWarningGroupList WarningGroups
        {
            get
            {
                WarningGroupList retList = new WarningGroupList();
                WarningGroup group;
                //calculation warnings
                int count;
                try
                {
                    object[] noParam = { };
                    count = (int)outerPointer.GetType().InvokeMember("ICalcErrors_Count", BindingFlags.GetProperty, null,
                                                                     outerPointer, noParam);
                }
                catch //in case user calculation didn't inherit the calc object that does error stuff we wil deal with it as best we can for it
                {
                    count = 0;
                }
                if (count != 0)
                {
                    group = new WarningGroup("Warnings");
                    for (int i = 1; i <= count; i++)
                    {
                        object[] vbParameters = {i};
                        // Each error item is read through ICalcErrors_Item and must expose
                        // Description as a string.
                        object vbException = outerPointer.GetType().InvokeMember("ICalcErrors_Item",
                                                                                 BindingFlags.GetProperty, null,
                                                                                 outerPointer,
                                                                                 vbParameters);
                        object[] noParam = {};
                        string description = (string) vbException.GetType().InvokeMember("Description",
                                                                                         BindingFlags.GetProperty, null,
                                                                                         vbException,
                                                                                         noParam);

                        group.Warnings.Add(new Warning("Calculation", description));
                    }
                    if (group.Warnings.Count > 0)
                        retList.Add(group);
                }
                return retList;
            }
        }
        #endregion

        #region IOutputManager Implementations

        #region Outputs

        /// <summary>
        /// Built lazily from ICalc_Outputs and kept until SetGroupActivation sets AllOutputs to
        /// null; resets in between keep the same Output wrappers.
        /// </summary>
        protected OutputList AllOutputs { get; set; }
        public IOutputList Outputs
        {
            get
            {
                if (AllOutputs == null)
                {
                    AllOutputs = new OutputList();
                    GetOutputList(AllOutputs, "ICalc_Outputs", false);
                }
                return AllOutputs;
            }
        }

        public IOutputGroupList OutputGroups
        {
            get
            {
                return GetOutputsGroupList(Outputs);
            }
        }

        #endregion

        #region Intermediates
        /// <summary>
        /// Built lazily from ICalc_Intermediates and kept until SetGroupActivation sets
        /// AllIntermediates to null.
        /// </summary>
        protected OutputList AllIntermediates { get; set; }
        public IOutputList Intermediates
        {
            get
            {
                if (AllIntermediates == null)
                {
                    AllIntermediates = new OutputList();
                    GetOutputList(AllIntermediates, "ICalc_Intermediates", false);
                }
                return AllIntermediates;
            }
        }

        public IOutputGroupList IntermediateGroups
        {
            get
            {
                return GetOutputsGroupList(Intermediates);
            }
        }
        #endregion

        #region Constants
        /// <summary>
        /// Unlike outputs and intermediates, constants are reloaded into the same list on every
        /// read and on each reset, so they match the object's state at that moment.
        /// </summary>
        protected OutputList AllConstants { get; set; }
        public IOutputList Constants
        {
            get
            {
                GetOutputList(AllConstants, "ICalcConstants_Constants", true);
                
                return AllConstants;
            }
        }

        public IOutputGroupList ConstantGroups
        {
            get
            {
                return GetOutputsGroupList(Constants);
            }
        }
        #endregion

        #region Common Outputs 
        #region Reset Methods
        /// <summary>
        /// Each Input gets this method as its reset callback. It differs from IOReset only in
        /// setting Recalculate, which lets the next Calculate call run; existing intermediate and
        /// output wrappers are reset in place rather than rebuilt.
        /// </summary>
        void InputsReset()
        {
            Recalculate = true;
            GetOutputList(AllConstants, "ICalcConstants_Constants", true);
            // Intermediates and outputs not yet read stay null and are built later.
            if (AllIntermediates != null)
            {
                foreach (Output output in AllIntermediates)
                    output.Reset();
            }
            if (AllOutputs != null)
            {
                foreach (Output output in AllOutputs)
                    output.Reset();
            }
            OnPropertyChanged("ConstantGroups");
            OnPropertyChanged("WarningGroups");
        }

        /// <summary>
        /// Called by Calculate after a successful run; it refreshes constants and resets cached
        /// outputs without touching Recalculate, which Calculate has already cleared.
        /// </summary>
        void IOReset()
        {
            GetOutputList(AllConstants, "ICalcConstants_Constants", true);
            if (AllIntermediates != null)
            {
                foreach (Output output in AllIntermediates)
                    output.Reset();
            }
            if (AllOutputs != null)
            {
                foreach (Output output in AllOutputs)
                    output.Reset();
            }
            OnPropertyChanged("ConstantGroups");
            OnPropertyChanged("WarningGroups");
        }

        /// <summary>
        /// Clears and refills the caller's list in place, giving each Output this calculation and
        /// the isConstant flag.
        /// </summary>
        private void GetOutputList(OutputList outputList, string propertyName, bool isConstant)
        {
            if (outputList == null)
                outputList = new OutputList();

            // Clearing first means a missing or failing property leaves the list empty rather than
            // stale.
            outputList.Clear();
            object[] param1 = { };
            object objOutputList = null;
            try
            {
                objOutputList = outerPointer.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null,
                                                                   outerPointer, param1);
            }
            catch
            {
                objOutputList = null;
            }
            if (objOutputList != null)
            {
                // Only the property lookup is guarded; a failure reading Count or an item
                // propagates to the caller.
                int count = (int)objOutputList.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, objOutputList, param1);
                for (int i = 1; i <= count; i++)
                {
                    object[] paramMembers = { i };
                    object vbOutput = objOutputList.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, objOutputList,
                                                       paramMembers);
                    Output output = new Output(this, vbOutput, isConstant);
                    outputList.Add(output);
                }
            }
        }

        /// <summary>
        /// Uses the same first-appearance grouping by GroupDisplayName as InputGroups; an empty
        /// list gives an empty group list.
        /// </summary>
        private OutputGroupList GetOutputsGroupList(IOutputList outputList)
        {
            Dictionary<string, OutputGroup> groupDictionary = new Dictionary<string, OutputGroup>();
            OutputGroupList retList = new OutputGroupList();

            foreach (Output output in outputList)
            {
                OutputGroup group;
                if (!groupDictionary.ContainsKey(output.GroupDisplayName))
                {
                    group = new OutputGroup();
                    group.Name = output.GroupDisplayName;
                    group.Outputs = new OutputList();
                    retList.Add(group);
                    groupDictionary.Add(output.GroupDisplayName, group);
                }
                else
                    group = groupDictionary[output.GroupDisplayName];

                group.Outputs.Add(output);
            }
            return retList;
        }

        #endregion


        #endregion

        #endregion
    }
}
#endregion
