/*
 * Implements a license check that accepts every plugin and returns the same fixed license text,
 * whatever the input.
 */
namespace Mitevik.Licensing.Abstraction
{
    public class NullLicenseCheck : ILicenseCheck
    {
        public string GetLicenseInformation(string name)
        {
            return "NULL License";
        }

        public bool ValidPlugin(string productDefinition)
        {
            return true;
        }
    }
}
