/*
 * Wraps an option with its group so a form can render it as a checkable field, with a per-option
 * field name and a name shared by the group.
 */
namespace Mitevik.UncertaintyPlus.Library.Models
{
    using Mitevik.Pelrevo.Calculation;
    public class EnrichedOption
    {
        public IOptionGroup Group { get; set; }

        public IOption Option { get; set; }

        /// <summary>
        /// Reads the option's value as text. Null Option or null Value counts as unchecked;
        /// otherwise any value whose lowercase text contains "true", such as "True", counts as
        /// checked.
        /// </summary>
        public bool Checked
        {
            get
            {
                if (Option == null)
                {
                    return false;
                }
                if (Option.Value == null)
                {
                    return false;
                }
                if (Option.Value.ToString().ToLower().Contains("true") == true)
                {
                    return true;
                }
                return false;
            }
        }

        public string FieldName
        {
            get
            {
                return Util.GetFormName("Option", Group.Id, Option.Id,"");
            }
        }
        /// <summary>
        /// Depends only on the group id, so every option in one group gets the same name, unlike
        /// FieldName.
        /// </summary>
        public string GroupName
        {
            get
            {
                return Util.GetGroupName("OptionGroup", Group.Id, "");
            }
        }
        public EnrichedOption(IOption o, IOptionGroup g)
        {
            Group = g;
            Option = o;
        }

    }
}
