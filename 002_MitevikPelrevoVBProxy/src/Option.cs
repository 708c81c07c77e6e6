/*
 * Wraps one late-bound option item so it can be read and set as a raw value or a boolean, and
 * carries the option groups and inputs it activates. Where the value lives depends on the parent
 * group's type: in a type 4 group the selection is held on the group, elsewhere on the item.
 * Setting a value writes it, calls the change delegate and pushes the resulting boolean to each
 * activated group and input through the activation delegates given at construction.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Pelrevo.VBProxy
{
    public class Option : IOption, IVbDomainObject
    {

        public Option(string id, object optionItem, OptionChanged optionChanged, 
            SetGroupActivation setGroupActivation, SetInputActivation setInputActivation, string groupName)
        {
            Id = id;
            this.optionItem = optionItem;
            this.optionChanged = optionChanged;
            this.setGroupActivation = setGroupActivation;
            this.setInputActivation = setInputActivation;
            ActivatedOptionGroups = new OptionGroupList();
            ActivatedInputs = new InputList();
            GroupName = groupName;
        }

        /// <summary>
        /// The Value setter calls optionChanged first, then setGroupActivation and
        /// setInputActivation for each activated group and input.
        /// </summary>
        OptionChanged optionChanged;
        SetGroupActivation setGroupActivation;
        SetInputActivation setInputActivation;
        object optionItem;

        public bool IsActive
        {
            get
            {
                return GetBoolValue();
            }
        }

        public string ParentName
        {
            get
            {
                return GroupName;
            }
        }

        public string FullName
        {
            get
            {
                return ParentName + "__" + Name;
            }
        }

        /// <summary>
        /// Gets or sets the parent group
        /// </summary>
        public OptionGroup ParentGroup {
            // Must be set before Value, IsActive or BoolValue is read or Value is assigned, since
            // each of them reads the group's VBOptionType.
            get; set;
        }

        /// <summary>
        /// Gets or sets the GroupName
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// The setter ignores assignments, including the one in the constructor, so Id always reads
        /// the item's OptionName.
        /// </summary>
        public string Id
        {
            get
            {
                object[] emptyParam = { };
                string vbOptionName = (string)optionItem.GetType().InvokeMember("OptionName",
                                                                                BindingFlags.GetProperty, null, optionItem,
                                                                                emptyParam);
                return vbOptionName;
            }

            set { }
        }

        public string Name
        {
            get
            {
                object[] emptyParam = { };
                string vbOptionName = (string)optionItem.GetType().InvokeMember("DisplayName",
                                                                                BindingFlags.GetProperty, null, optionItem,
                                                                                emptyParam);
                return vbOptionName;
            }
        }

        /// <summary>
        /// Gets the value of the optionItem wrapped by this option
        /// </summary>
        public object VBValue
        {
            get
            {
                object[] emptyParam = { };
                object optionValue = optionItem.GetType().InvokeMember("Value",
                                                                       BindingFlags.GetProperty, null, optionItem,
                                                                       emptyParam);
                return optionValue;
            }
        }

        /// <summary>
        /// Gets or sets the value of this option
        /// </summary>
        public object Value
        {
            // In a type 4 group the result is a bool, true when the group's value equals this
            // item's value, so among items with distinct values only one reads as selected. Other
            // groups return the item's raw value, which may be a bool, number, string or another
            // type.
            get
            {
                object retval;
                //if vb value is a single option then check to see if its this option that is checked
                if (ParentGroup.VBOptionType == 4)//dropdown
                {
                    object ss = ParentGroup.VBValue;
                    if (ss.Equals(VBValue))
                        retval = true;
                    else
                        retval = false;
                }
                else
                {
                    object[] emptyParam = { };
                    retval =
                        optionItem.GetType().InvokeMember("Value",
                                                          BindingFlags.GetProperty, null, optionItem, emptyParam);
                }
                return retval;
            }
            // In a type 4 group only true changes the object, making this item's value the
            // group's; false leaves the group as it was, yet the delegates below still run.
            set
            {
                if (ParentGroup.VBOptionType == 4)//dropdown
                {
                    if ((bool)value)
                        ParentGroup.VBValue = VBValue;
                }
                else
                {
                    object[] param = { value };
                    optionItem.GetType().InvokeMember("Value",
                                                  BindingFlags.SetProperty, null, optionItem, param);
                }
                //activate all the groups and inputs that this value activates
                optionChanged(this);
                // The state is read back after the write, so setting false on the selected option
                // of a type 4 group still passes true, since the group kept this item's value.
                foreach (OptionGroup group in ActivatedOptionGroups)
                {
                    bool isActive = GetBoolValue();
                    setGroupActivation(group, isActive);
                }
                foreach (Input input in ActivatedInputs)
                    setInputActivation(input, GetBoolValue());
            }
        }

        /// <summary>
        /// Gets the option groups activated by this option
        /// </summary>
        public OptionGroupList ActivatedOptionGroups { get; set; }

        /// <summary>
        /// Gets the inputs activated by this option
        /// </summary>
        public InputList ActivatedInputs { get; set; } 

        /// <summary>
        /// These build the activation lists; List.Add keeps duplicates, so a target registered
        /// twice is signalled twice by the Value setter.
        /// </summary>
        public void ActivatesInput(Input input)
        {
            ActivatedInputs.Add(input);
        }
        public void ActivatesGroup(OptionGroup group)
        {
            ActivatedOptionGroups.Add(group);
        }

        /// <summary>
        /// A bool is used as is, an int is true when above zero, and a string is true when
        /// non-empty; other types, such as short or double, give false. For example, 3 gives true,
        /// -1 false and "" false. Each test reads Value again, so one call may query the object up
        /// to four times, and a null Value throws.
        /// </summary>
        internal bool GetBoolValue()
        {
            if(Value.GetType()==typeof(bool))
            {
                return (bool)Value;
            }
            if(Value.GetType()==typeof(int))
            {
                return (int)Value>0?true:false;
            }
            if(Value.GetType()==typeof(string))
            {
                return ((string)Value).Length>0?true:false;
            }
            return false;
        }

        public bool BoolValue
        {
            get
            {
                return GetBoolValue();
            }
        }

        /// <summary>
        /// Same as assigning Value, including the delegate calls that follow the write.
        /// </summary>
        public void SetValue(object value)
        {
            Value = value;
        }
    }
}
