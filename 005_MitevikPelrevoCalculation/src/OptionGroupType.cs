namespace Mitevik.Pelrevo.Calculation
{
    /// <summary>
    /// The kind of control an option group shows, and the values its options take.
    /// </summary>
    public enum OptionGroupType
    {
        /// <summary>
        /// Options hold bool values.
        /// </summary>
        Boolean,

        /// <summary>
        /// Options hold bool values.
        /// </summary>
        Flow,

        /// <summary>
        /// Options hold int values; an activated parameter is made that many times.
        /// </summary>
        Integer,

        /// <summary>
        /// Options hold string values.
        /// </summary>
        List,

        /// <summary>
        /// Selecting one option clears the others.
        /// </summary>
        Radio,

        /// <summary>
        /// As Radio, and a change that leaves nothing selected is not announced.
        /// </summary>
        RadioButtons,

        ExclusiveOption,
        MultipleOption,
        MultipleInteger,
        CheckBoxes,
        ComboBox,
        Inputs,
        InputsWithOptionGroups
    }
}
