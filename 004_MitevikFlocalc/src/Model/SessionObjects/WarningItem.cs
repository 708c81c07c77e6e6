/*
 * A warning message tied to a parameter name and a warning group.
 */
namespace Mitevik.Flocalc.Model.SessionObjects
{
    using System;
    using Mitevik.Pelrevo.Calculation;

    public class WarningItem : IEquatable<WarningItem>
    {
        public string ParameterName { get; set; }
        public string Description { get; set; }
        public IWarningGroup WarningGroup { get; set; }

        /// <summary>
        /// Compares Description only: two warnings for different parameters or groups that carry
        /// the same text count as equal.
        /// </summary>
        public bool Equals(WarningItem other)
        {
            if (Description == other.Description)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
