/*
 * Holds a display name for an enum field. Null or empty text is rejected when the attribute is
 * constructed on reading.
 */
using System;

namespace Mitevik.Pelrevo.Calculation.Impl.Lorvanex
{
    [AttributeUsage(AttributeTargets.Field)]
    internal class NameAttribute: Attribute
    {
        public NameAttribute(string name) 
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Must be both not null or not empty", nameof(name));

            Name = name;
        }

        public string Name { get; }
    }
}
