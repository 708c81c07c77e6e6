/*
 * Named group that a dropdown item can belong to, with a disabled flag.
 */
using System.Web;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    public class SelectListGroup
    {
        public bool Disabled { get; set; }

        public string Name { get; set; }
    }
}
