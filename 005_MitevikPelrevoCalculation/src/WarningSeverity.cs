namespace Mitevik.Pelrevo.Calculation
{
    /// <summary>
    /// How serious the warning text of an input or output is.
    /// </summary>
    public enum WarningSeverity
    {
        /// <summary>
        /// No warning; the default of outputs.
        /// </summary>
        None,

        /// <summary>
        /// A note for the user, such as "(of reading)".
        /// </summary>
        Information,

        Warning,

        /// <summary>
        /// The default of inputs.
        /// </summary>
        Critical
    }
}
