/*
 * Builds a calculation entry whose constructor copies the constants into its inherited metadata,
 * ticks the Iso697616 option in the "Std" group, passes that group to ExcludeActivation and ticks
 * "Full" in "MWCalc".
 */
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C308 : Impl.C111
    {
        public const string CalcTitle = "ISO 6976:2016 Calorific Value and Relative Density";
        public const string CalcCRef = "C308";
        public const string CalcFRef = "F110";
        /// <summary>
        /// Null here leaves KRef without a value.
        /// </summary>
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "04/04/2017";

        public C308()
        {
            Title = C308.CalcTitle;
            CRef = C308.CalcCRef;
            FRef = C308.CalcFRef;
            KRef = C308.CalcKRef;
            Revision = C308.CalcRevision;
            // The en-GB culture makes parsing read day before month whatever the machine's
            // culture, and false ignores user overrides of that culture.
            LastModified = DateTime.Parse(C308.CalcLastModified, new CultureInfo("en-GB", false));

            OptionGroup og1 = GetOptionGroup("Std");
            og1.GetOption(Iso697616).Value = true;
            ExcludeActivation(og1);
            GetOptionGroup("MWCalc").GetOption("Full").Value = true;
        }
    }
}
