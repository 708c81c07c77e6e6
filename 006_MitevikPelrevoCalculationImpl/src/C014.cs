using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// AGA 8 compressibility and molecular weight of a gas composition at base conditions, as
    /// GPA 2172 (C306) needs them: the calculation of C156 under its own reference.
    /// </summary>
    public class C014 : C156
    {
        public new const string CalcTitle = "AGA 8 - Compressibility Factor";
        public new const string CalcCRef = "C014";
        public new const string CalcFRef = null;
        public new const string CalcKRef = null;
        public new const int CalcRevision = 1;
        public new const string CalcLastModified = "13/12/2026";

        public C014()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }
    }
}
