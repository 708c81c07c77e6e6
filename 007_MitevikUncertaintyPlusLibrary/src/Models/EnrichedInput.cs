/*
 * Wraps one Input together with its group so a form can render it. It builds the form field names
 * from Util.GetFormName and a dropdown of every unit in the input's unit enum. Group and input
 * must be non-null before any name or dropdown is read, because each getter dereferences them.
 */
using System.Collections.Generic;
using System.Web;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    public class EnrichedInput
    {
        public Input input { get; set; }

        public IInputGroup Group { get; set; }

        /// <summary>
        /// Enumerates every value of the enum type of input.Units, using the enum name as both Text
        /// and Value. The item whose name equals the current unit's name is marked selected.
        /// </summary>
        public List<SelectListItem> UnitDDL
        {
            get
            {
                List<SelectListItem> items = new List<SelectListItem>();
                foreach (object o in System.Enum.GetValues(input.Units.GetType()))
                {
                    bool bSelected = false;
                    if (input.Units.ToString() == o.ToString()) bSelected = true;
                    items.Add(new SelectListItem() { Value = o.ToString(), Text = o.ToString(), Selected = bSelected });
                }
                return items;
            }
        }

        public string UnitChangeFormName
        {
            get
            {
                return FieldName + "_UnitChange";
            }
        }
        public string PrevUnitsFormName
        {
            get
            {
                return FieldName + "_PrevUnit";
            }
        }
        public string FieldName
        {
            get
            {
                // With group "g1" and input "flow rate" this gives
                // "Input_Block_GroupG1_FieldFLOWXRATE", because the block name is empty.
                return Util.GetFormName("Input", Group.Id, input.Id, "");
            }
        }
        public string UnitsDDLName
        {
            get
            {
                return FieldName + "_UnitsDDL_" + input.InputUnit.GetType()?.ToString()+"_"+input.Units.GetType()?.ToString();
            }
        }


        public EnrichedInput(IInput i, IInputGroup group)
        {
            Group = group;
            // Throws InvalidCastException for an IInput that is not an Input.
            input = (Input)i;
        }

    }
}
