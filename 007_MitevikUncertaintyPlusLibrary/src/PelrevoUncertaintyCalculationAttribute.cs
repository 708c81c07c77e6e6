using System;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Names an uncertainty calculation's title and reference on its class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PelrevoUncertaintyCalculationAttribute : Attribute
    {
        public PelrevoUncertaintyCalculationAttribute(string title, string reference)
        {
            Title = title;
            Reference = reference;
        }

        public string Title { get; }
        public string Reference { get; }
    }
}
