namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Pressure transmitter block of the instrument modules: the BL001 block under its own
    /// reference.
    /// </summary>
    public class B001 : BL001
    {
        public B001()
        {
            UncertaintyRef = GetType().Name;
        }
    }
}
