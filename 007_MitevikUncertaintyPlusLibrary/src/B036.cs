namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Water cut block of the instrument modules: the BL036 block under its own reference.
    /// </summary>
    public class B036 : BL036
    {
        public B036()
        {
            UncertaintyRef = GetType().Name;
        }
    }
}
