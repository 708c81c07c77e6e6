using System.Reflection;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Pelrevo.VBProxy
{
    /// <summary>
    /// Wraps one COM option group. The group is itself a 1-based collection of option items, and
    /// for a dropdown (OptionType 4) its Value holds the value of the chosen item.
    /// </summary>
    public class OptionGroup : IOptionGroup
    {
        private readonly object optionGroup;
        private readonly SetGroupActivation setGroupActivation;
        private readonly OptionList options = new OptionList();
        bool activeGroup = true;

        public OptionGroup(object optionGroup, SetGroupActivation setGroupActivation,
                           SetInputActivation setInputActivation)
        {
            this.optionGroup = optionGroup;
            this.setGroupActivation = setGroupActivation;

            object[] param1 = { };
            int count = (int)optionGroup.GetType().InvokeMember("Count", BindingFlags.GetProperty, null,
                                                                optionGroup, param1);
            for (int i = 1; i <= count; i++)
            {
                object[] paramMembers = { i };
                object optionItem = optionGroup.GetType().InvokeMember("Item", BindingFlags.GetProperty, null,
                                                                       optionGroup, paramMembers);
                string id = (string)optionItem.GetType().InvokeMember("OptionName", BindingFlags.GetProperty, null,
                                                                      optionItem, param1);
                Option option = new Option(id, optionItem, new OptionChanged(OptionChanged), setGroupActivation,
                                           setInputActivation, Name);
                option.ParentGroup = this;
                options.Add(option);
            }
        }

        public string Id
        {
            get
            {
                object[] param1 = { };
                return (string)optionGroup.GetType().InvokeMember("GroupName", BindingFlags.GetProperty, null,
                                                                  optionGroup, param1);
            }
        }

        public string Name
        {
            get
            {
                object[] param1 = { };
                return (string)optionGroup.GetType().InvokeMember("DisplayName", BindingFlags.GetProperty, null,
                                                                  optionGroup, param1);
            }
        }

        /// <summary>
        /// The legacy control type of the group; 4 is a dropdown.
        /// </summary>
        public int VBOptionType
        {
            get
            {
                object[] param1 = { };
                return (int)optionGroup.GetType().InvokeMember("OptionType", BindingFlags.GetProperty, null,
                                                               optionGroup, param1);
            }
        }

        /// <summary>
        /// The group's current value: for a dropdown, the value of the chosen item.
        /// </summary>
        public object VBValue
        {
            get
            {
                object[] param1 = { };
                return optionGroup.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, optionGroup, param1);
            }
            set
            {
                object[] paramMembers = { value };
                optionGroup.GetType().InvokeMember("Value", BindingFlags.SetProperty, null, optionGroup, paramMembers);
            }
        }

        /// <summary>
        /// A dropdown picks one item; any other group holds options that are each on or off.
        /// </summary>
        public OptionGroupType Type
        {
            get { return VBOptionType == 4 ? OptionGroupType.ExclusiveOption : OptionGroupType.MultipleOption; }
        }

        public IOptionList Options
        {
            get { return options; }
        }

        public bool IsActive
        {
            get { return activeGroup; }
            set { activeGroup = value; }
        }

        public void Activate(object activator)
        {
            IsActive = true;
        }

        public void Deactivate(object activator)
        {
            IsActive = false;
        }

        /// <summary>
        /// Passes the group's unchanged state to the calculation, which then drops its cached
        /// intermediates and outputs so that they are read again for the new option value.
        /// </summary>
        void OptionChanged(Option option)
        {
            setGroupActivation(this, IsActive);
        }
    }
}
