/*
 * Pairs an enum value with display text, which is the member name unless a description is passed
 * in.
 */
using System;
using Mitevik.UnitConverter;

namespace Mitevik.Base.ValueConverter
{
    public class EnumObject
    {
        public EnumObject(System.Enum value)
        {
            this.Value = value;
            this.Description = value.ToString();
        }

        public EnumObject(System.Enum value, string description)
        {
            this.Value = value;
            this.Description = description;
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

        /// <summary>
        /// Equal only to another object of exactly this type whose Value is equal. The description
        /// is ignored, so the same value with two different texts compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj.GetType().Equals(typeof(EnumObject)) && ((EnumObject)obj).Value.Equals(this.Value))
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
