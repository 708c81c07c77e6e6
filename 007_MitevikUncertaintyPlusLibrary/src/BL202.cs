namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Liquid ultrasonic meter block of the UN modules: the B202 block under the BL reference.
    /// </summary>
    public class BL202 : B202
    {
        public BL202()
        {
            UncertaintyRef = "BL-202";
        }
    }
}
