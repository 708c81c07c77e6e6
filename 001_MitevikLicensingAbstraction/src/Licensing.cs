/*
 * Holds a replaceable global factory, which starts as the null factory, and creates license checks
 * through whichever factory is currently set.
 */
namespace Mitevik.Licensing.Abstraction
{
    public static class Licensing
    {
        public static ILicenseCheckFactory LicenseCheckFactory { get; set; } = new NullLicenseCheckFactory();

        public static ILicenseCheck CreateLicenseCheck()
        {
            return LicenseCheckFactory.CreateLicenseCheck();
        }
    }
}
