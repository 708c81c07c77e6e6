namespace Mitevik.Base
{
    /// <summary>
    /// Process-wide flags shared between tools, set at startup and read elsewhere.
    /// </summary>
    public static class GlobalOptions
    {
        /// <summary>
        /// If a file was specified on the command line to open on start up then populate this with the file
        /// </summary>
        public static string FileToOpen { get; set; }
        /// <summary>
        /// Identifies if we are in a Remote client environment
        /// </summary>
        public static bool IsFm2pClient { get; set; }
        /// <summary>
        /// Indicates if the K900 regime features are unlocked for this user
        /// </summary>
        public static bool IsK900unlocked { get; set; }
    }
}
