/*
 * Swaps in a factory whose checks refuse every product to show that Licensing.CreateLicenseCheck
 * uses whichever factory is set at each call.
 */
using Mitevik.Licensing.Abstraction;
using Xunit;

namespace StackTests
{
    public class LicensingTests
    {
        private class RefusingFactory : ILicenseCheckFactory
        {
            public ILicenseCheck CreateLicenseCheck() => new RefusingCheck();
        }

        private class RefusingCheck : ILicenseCheck
        {
            public bool ValidPlugin(string productDefinition) => false;
            public string GetLicenseInformation(string productDefinition) => "refused";
        }

        [Fact]
        public void CreateLicenseCheckAsksTheCurrentFactoryOnEveryCall()
        {
            var original = Licensing.LicenseCheckFactory;
            try
            {
                var before = Licensing.CreateLicenseCheck();
                Assert.True(before.ValidPlugin("C001"));

                Licensing.LicenseCheckFactory = new RefusingFactory();
                Assert.False(Licensing.CreateLicenseCheck().ValidPlugin("C001"));
                // The earlier check still accepts, so the swap affects only checks created
                // afterwards.
                Assert.True(before.ValidPlugin("C001"));
            }
            finally
            {
                // Restored in finally so later tests see the previous factory even if an assertion
                // fails.
                Licensing.LicenseCheckFactory = original;
            }
        }
    }
}
