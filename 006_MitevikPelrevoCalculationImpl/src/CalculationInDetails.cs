/*
 * Base class for calculations that declare their identity in CalcDetail attributes instead of
 * Calc* constants; the constructor reads those attributes into the inherited identity properties.
 * It also offers forwarding Add* methods with the same signatures as Calculation's, plus a way to
 * remove a whole input group with its inputs.
 */
using System;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation.Impl.Misc;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Base of the calculations that state their identity in [CalcDetail] attributes instead of
    /// Calc* constants. Dates are written yyyy-MM-dd.
    /// </summary>
    public abstract class CalculationInDetails : Calculation
    {
        protected CalculationInDetails()
        {
            // Uses the runtime type, so the attributes read are those on the concrete subclass.
            // Because CalcDetailAttribute.Get asks for inherited attributes as well, a base
            // class's attributes count too.
            Type type = this.GetType();
            Title = (string)CalcDetailAttribute.Get(type, DetailType.Title);
            CRef = (string)CalcDetailAttribute.Get(type, DetailType.CRef);
            FRef = (string)CalcDetailAttribute.Get(type, DetailType.FRef);
            KRef = (string)CalcDetailAttribute.Get(type, DetailType.KRef);
            // Title and the references become null when their attribute is missing, whereas
            // Revision and LastModified keep their inherited values. Convert.ToInt32 accepts
            // either an int or a numeric string.
            object revision = CalcDetailAttribute.Get(type, DetailType.Revision);
            if (revision != null)
            {
                Revision = Convert.ToInt32(revision, CultureInfo.InvariantCulture);
            }
            object lastModified = CalcDetailAttribute.Get(type, DetailType.LastModified);
            if (lastModified != null)
            {
                // The value must be a string such as "2024-03-31"; any other format makes
                // ParseExact throw FormatException.
                LastModified = DateTime.ParseExact((string)lastModified, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// These hide the Calculation methods of the same signature and forward every argument to
        /// them unchanged.
        /// </summary>
        public new Input AddInput(string groupId, string id, string name, double value, bool isActive, UnitTypeBase type, Enum unit)
        {
            return base.AddInput(groupId, id, name, value, isActive, type, unit);
        }

        public new Output AddOutput(string groupId, string id, string name, Func<double> func, bool isActive, UnitTypeBase type, Enum unit)
        {
            return base.AddOutput(groupId, id, name, func, isActive, type, unit);
        }

        public new Output AddConstant(string groupId, string groupName, string id, string name, Func<double> func, bool isActive, UnitTypeBase type, Enum displayUnits)
        {
            return base.AddConstant(groupId, groupName, id, name, func, isActive, type, displayUnits);
        }

        public new Output AddConstant(string id, Func<double> func, bool isActive, UnitTypeBase type, Enum displayUnits)
        {
            return base.AddConstant(id, func, isActive, type, displayUnits);
        }

        /// <summary>
        /// Removes an input group and every input in it. Nothing happens when no group has the id.
        /// </summary>
        public void RemoveInputGroup(string groupId)
        {
            InputGroup group = CalculationInputGroups.Find(g => g.Id.Equals(groupId));
            if (group != null)
            {
                // Loops over a copied list so that RemoveInput may change group.Inputs while the
                // loop runs. The group itself is removed only after its inputs are gone.
                foreach (Input input in group.Inputs.Cast<Input>().ToList())
                {
                    RemoveInput(groupId, input.Id);
                }
                CalculationInputGroups.Remove(group);
            }
        }
    }
}
