/*
 * Holds submitted form entries as name-to-value text pairs.
 */
using System.Collections.Generic;
using System.Web;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    public class RestFormData
    {
        public Dictionary<string, string> RestFormEntry { get; set; }

    }
}
