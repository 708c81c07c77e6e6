/*
 * Declares a factory that creates a license check each time one is requested.
 */
namespace Mitevik.Licensing.Abstraction
{
    public interface ILicenseCheckFactory
    {
        ILicenseCheck CreateLicenseCheck();
    }
}
