using System;

namespace Mitevik.Pelrevo.Calculation.Impl.Misc
{
    /// <summary>
    /// One identity detail (title, references, revision, last-modified date) of a calculation
    /// class. CalculationInDetails and the 006 library read them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CalcDetailAttribute : Attribute
    {
        public CalcDetailAttribute(DetailType type, object value)
        {
            this.Type = type;
            this.Value = value;
        }

        public DetailType Type { get; private set; }

        public object Value { get; private set; }

        /// <summary>
        /// The value of the given detail on a class, or null when the class has none.
        /// </summary>
        public static object Get(Type calculationType, DetailType type)
        {
            foreach (CalcDetailAttribute detail in calculationType.GetCustomAttributes(typeof(CalcDetailAttribute), true))
            {
                if (detail.Type == type)
                {
                    return detail.Value;
                }
            }
            return null;
        }
    }
}
