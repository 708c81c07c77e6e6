namespace Mitevik.Pelrevo.Calculation.Impl
{
    using System;
    using System.Globalization;

    /// <summary>
    /// GPA TP-27
    /// </summary>
    public class C296 : C294
    {
        #region Constants

        /// <summary>
        /// The Calculation's title
        /// </summary>
        public const string CalcTitle = "GPA TP-27 - NGL and LPG Density Referral Calculation";

        /// <summary>
        /// The Calculation's Common Reference (used for import / export)
        /// </summary>
        public const string CalcCRef = "C296";

        /// <summary>
        /// The Calculation's File Reference (used to get stored Files)
        /// </summary>
        public const string CalcFRef = "F092";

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
        /// Initialises a new instance of the <see cref="C296" /> class
        /// </summary>
        public C296()
        {
            // ------------------------------------------------------------
            // Set the base properties of the calculation.
            // ------------------------------------------------------------

            this.Title = CalcTitle;
            // These references are what import, export and file lookup match on, so "C296" and
            // "F092" must not be reused by C295 or any other calculation.
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            // No Knowledge Reference is assigned, so KRef stays null just as it does in C295.
            this.KRef = CalcKRef;
            // Revision and LastModified describe the same change, so bump the revision whenever
            // the date is updated.
            this.Revision = CalcRevision;
            // The en-GB culture with user overrides off fixes the day-month order, so "01/05/2014"
            // is read as 1 May 2014 on every machine.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // ------------------------------------------------------------
            // Set the activation state of the selected options.
            // ------------------------------------------------------------

            this.GetOptionGroup("Standard").GetOption("27").Value = true; // Default option

            // ------------------------------------------------------------
            // Exclude any options from activating.
            // ------------------------------------------------------------

            this.ExcludeActivation(this.GetOptionGroup("Standard")); // Grouped calculation so can only have one option activated at a time
        }

        #endregion
    }
}
