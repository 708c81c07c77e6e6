namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Ultrasonic meter with prover block of the instrument modules: the BL401 block under its
    /// own reference.
    /// </summary>
    public class B401 : BL401
    {
        public B401()
        {
            UncertaintyRef = GetType().Name;
        }
    }
}
