/*
 * Default factory used by Licensing; each call returns a new NullLicenseCheck instance.
 */
namespace Mitevik.Licensing.Abstraction
{
    public class NullLicenseCheckFactory : ILicenseCheckFactory
    {
        public ILicenseCheck CreateLicenseCheck()
        {
            return new NullLicenseCheck();
        }
    }
}
