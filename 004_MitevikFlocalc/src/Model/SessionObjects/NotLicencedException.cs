namespace Mitevik.Flocalc.Model.SessionObjects
{
    using System;

    /// <summary>
    /// Puts the PELREVO calculation reference into the message text.
    /// </summary>
    public class NotLicencedException : Exception
    {
        public NotLicencedException(string calculationReference) : base("PELREVO Calculation " + calculationReference + " Is Not Licensed")
        {
        }
    }
}
