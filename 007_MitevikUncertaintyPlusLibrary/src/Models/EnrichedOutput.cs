/*
 * Wraps one Output together with its group so a form can render it. It mirrors the input wrapper,
 * with the "Output" prefix in its field names and a unit dropdown taken from output.Units. Group
 * and output must be non-null before any getter is read.
 */
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;
using Mitevik.Pelrevo.Calculation.Impl;
using Newtonsoft.Json;
using Mitevik.UncertaintyPlus.Model;
using Newtonsoft.Json.Serialization;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    public class EnrichedOutput
    {
        public Output output { get; set; }

        public IOutputGroup Group { get; set; }

        /// <summary>
        /// Lists every value of the enum type of output.Units, with the enum name as Text and
        /// Value. The item matching the current unit's name is marked selected.
        /// </summary>
        public List<SelectListItem> UnitDDL
        {
            get
            {
                List<SelectListItem> items = new List<SelectListItem>();
                foreach (object o in System.Enum.GetValues(output.Units.GetType()))
                {
                    bool bSelected = false;
                    if (output.Units.ToString() == o.ToString()) bSelected = true;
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
                // With group "g1" and output "u" this gives "Output_Block_GroupG1_FieldU".
                return Util.GetFormName("Output", Group.Id, output.Id, "");
            }
        }
        public string UnitsDDLName
        {
            get
            {
                // Appends the full type names of OutputUnit and Units, so the dropdown name
                // changes whenever either type changes.
                return FieldName + "_UnitsDDL_" + output.OutputUnit.GetType()?.ToString()+"_"+output.Units.GetType()?.ToString();
            }
        }

        public EnrichedOutput(IOutput i, IOutputGroup group)
        {
            // Throws InvalidCastException for an IOutput that is not an Output.
            output = (Output)i;
            Group = group;
        }
    }
}
