/*
 * Builds HTML form names for fields, groups and blocks from their ids, and parses form text into
 * bool, double or string values. Each name part has every character other than ASCII letters,
 * digits or "-" replaced with "x" and is then uppercased. Distinct ids can therefore clash: "a.b",
 * "a b" and "axb" all become "AXB".
 */
using System;
using System.Web;

namespace Mitevik.UncertaintyPlus.Library.Models
{
    using System.Text.RegularExpressions;

    public static class Util
    {
        public static string ConvertFieldToSafeDomName(string fieldName)
        {
            Regex rgx = new Regex("[^a-zA-Z0123456789-]");
            // "flow.rate" becomes "flowxrate", then "FLOWXRATE".
            return rgx.Replace(fieldName, "x").ToUpper();
        }

        public static string GetFormName(string fieldType, string groupName, string fieldName,string blockName)
        {
            Regex rgx = new Regex("[^a-zA-Z0123456789-]");
            string _blockName = rgx.Replace(blockName, "x").ToUpper();
            string _groupName = rgx.Replace(groupName, "x").ToUpper();
            string _fieldName = rgx.Replace(fieldName, "x").ToUpper();
            // With fieldType "Input", groupName "g1", fieldName "q m" and an empty block this
            // gives "Input_Block_GroupG1_FieldQXM".
            return fieldType + "_Block" + _blockName + "_Group" + _groupName + "_Field" + _fieldName;
        }
        public static string GetBlockName(string blockName)
        {
            Regex rgx = new Regex("[^a-zA-Z0123456789-]");
            string _blockName = rgx.Replace(blockName, "x").ToUpper();
            // "b 1" gives "BlockBX1".
            return  "Block" + _blockName;
        }
        public static string GetGroupName(string fieldType, string groupName, string blockName)
        {
            Regex rgx = new Regex("[^a-zA-Z0123456789-]");
            string _groupName = rgx.Replace(groupName, "x").ToUpper();
            string _blockName = rgx.Replace(blockName, "x").ToUpper();
            // GetGroupName("OptionGroup", "g1", "") gives "OptionGroup_Block_GroupG1".
            return fieldType + "_Block" + _blockName + "_Group" +_groupName;
        }

        /// <summary>
        /// Sets the caller's object to the value, parsed to the object's type (bool, double or string).
        /// </summary>
        public static void setValueOfObject(ref object o, string value)
        {
            // A null o throws here, because GetType is called on it.
            if (o.GetType() == typeof(bool))
            {
                // Any text other than "true" or "1", in any case, sets false, for example "yes".
                bool b = stringTobool(value);
                if (b != (bool)o)
                {
                    o = b;
                }
               
                return;
            }
            else if (o.GetType() == typeof(double))
            {
                // Parses with the current culture and throws FormatException on text that is not a
                // number.
                double d = Double.Parse(value);
                if (d != (double)o)
                {
                    o = d;
                }
                
                return;
            }
            else if (o.GetType() == typeof(string))
            {
                if (value != (string)o)
                {
                    o = value;
                }
               
                return;
            }
            // Any other type is replaced by the string value.
            if((o as string)!= value)
            {
                // For non-string types the as-cast gives null, so o becomes the string unless
                // value is null; a boxed int 5 with "7" becomes the string "7".
                o = value;
            }
        }

        public static bool stringTobool(string s)
        {
            // Null and empty text both count as false before lowercasing, so ToLower is never
            // called on null.
            if(s=="" || s==null)
            {
                return false;
            }
            s = s.ToLower();
            // Only "true" in any case, or "1", is true; "0", "yes" and " true" are false.
            if (s == "true" || s == "1")
            {
                return true;
            }
            return false;
        }

    }
}
