/*
 * Pairs an enum value with display text taken from EnumHelper.GetDescription, or the member name
 * when that returns nothing. Equality and hashing depend on Value alone, so two instances for the
 * same member match in lists and hash-based collections.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.Base.ValueConverter
{
    public class EnumValueDescription
    {
        public EnumValueDescription(System.Enum value)
        {
            this.Value = value;
            this.Description = EnumHelper.GetDescription(value); if (string.IsNullOrEmpty(this.Description)) this.Description = value.ToString();
        }

        public EnumValueDescription(System.Enum value, string description)
        {
            this.Value = value;
            this.Description = description;
        }

        public override string ToString()
        {
            // Returns the member name, not Description.
            return Value.ToString();
        }

        public System.Enum Value
        {
            get;
            set;
        }
        
        public string Description
        {
            get;
            set;
        }

        public override bool Equals(object obj)
        {
            if ( obj!= null && obj.GetType().Equals(typeof(EnumValueDescription)) &&  this.Value.Equals(((EnumValueDescription)obj).Value) )
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            // Hashes the member name. Equal values share a name, so this agrees with Equals.
            return this.Value.ToString().GetHashCode();
        }
    }
}
