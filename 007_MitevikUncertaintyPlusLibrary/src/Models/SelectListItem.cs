/*
 * One dropdown entry with display text, submitted value, selection and disabled flags, and an
 * optional group.
 */
using System.Web;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    public class SelectListItem
    {
        public SelectListItem() { }

        public bool Disabled { get; set; }

        public SelectListGroup Group { get; set; }

        public bool Selected { get; set; }

        public string Text { get; set; }

        public string Value { get; set; }
    }
}
