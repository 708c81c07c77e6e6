namespace Mitevik.Pelrevo.Calculation.Impl
{
    using System;
    using System.Globalization;

    /// <summary>
    /// GPA TP-25
    /// </summary>
    public class C295 : C294
    {
        #region Constants

        /// <summary>
        /// The Calculation's title
        /// </summary>
        public const string CalcTitle = "GPA TP-25 - NGL and LPG Density Referral Calculation";

        /// <summary>
        /// The Calculation's Common Reference (used for import / export)
        /// </summary>
        public const string CalcCRef = "C295";

        /// <summary>
        /// The Calculation's File Reference (used to get stored Files)
        /// </summary>
        public const string CalcFRef = "F091";

        /// <summary>
        /// The Calculation's Knowledge Reference (also used for import / export)
        /// </summary>
        public const string CalcKRef = null;

        /// <summary>
        /// The Calculation's Revision
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// The Calculation's Last Modified Date
        /// </summary>
        public const string CalcLastModified = "01/05/2014";

        #endregion

        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="C295" /> class
        /// </summary>
        public C295()
        {
            // ------------------------------------------------------------
            // Set the base properties of the calculation.
            // ------------------------------------------------------------

            this.Title = CalcTitle;
            // CRef and FRef must stay unique to this class, because import, export and stored-file
            // lookup are keyed on these strings rather than on the type.
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            // KRef is null here, so this calculation carries no Knowledge Reference for import or
            // export.
            this.KRef = CalcKRef;
            // Revision and LastModified are set together and should be changed together whenever
            // the calculation's behaviour changes.
            this.Revision = CalcRevision;
            // The date is parsed with the en-GB culture so "01/05/2014" always reads day first,
            // giving 1 May 2014 rather than 5 January on a US-culture machine. Passing false
            // ignores user overrides of that culture.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // ------------------------------------------------------------
            // Set the activation state of the selected options.
            // ------------------------------------------------------------

            this.GetOptionGroup("Standard").GetOption("25").Value = true; // Default option

            // ------------------------------------------------------------
            // Exclude any options from activating.
            // ------------------------------------------------------------

            this.ExcludeActivation(this.GetOptionGroup("Standard")); // Grouped calculation so can only have one option activated at a time
        }

        #endregion
    }
}
