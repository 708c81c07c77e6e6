using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// API density referral 1980-86: the Ctl of C022 (API MPMS 11.1:1980, C222) with the API Cpl
    /// of C220, whose "Units" and "Density Range" groups are shared as well.
    /// </summary>
    public class C023 : C022
    {
        public new const string CalcTitle = "API Density Referral 1980-86";
        public new const string CalcCRef = "C023";
        public new const string CalcFRef = null;
        public new const string CalcKRef = null;
        public new const int CalcRevision = 1;
        public new const string CalcLastModified = "13/12/2026";

        public C023()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        protected override Calculation CreateCplCalculation()
        {
            return new C220();
        }

        protected override void InitOptionGroups()
        {
            base.InitOptionGroups();
            AddOptionGroup(CplCalc.GetOptionGroup("Units"));
            AddOptionGroup(CplCalc.GetOptionGroup("Density Range"));
        }
    }
}
