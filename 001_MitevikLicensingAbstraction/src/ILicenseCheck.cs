/*
 * Declares the two queries a license check answers: whether a plugin is valid, and its license
 * text.
 */
namespace Mitevik.Licensing.Abstraction
{
    public interface ILicenseCheck
    {
        bool ValidPlugin(string productDefinition);

        string GetLicenseInformation(string name);
    }
}
