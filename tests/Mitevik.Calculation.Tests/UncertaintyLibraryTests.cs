/*
 * Checks that CompositeLibrary lists uncertainty modules under their named groups and builds a
 * module from its reference. It also checks that a licence check refusing every plug-in marks the
 * module locked and yields no instance. The second test replaces the static
 * Licensing.LicenseCheckFactory and restores it afterwards, so other tests still see the original
 * factory.
 */
using System.Linq;
using Mitevik.Licensing.Abstraction;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Library;
using Xunit;

namespace StackTests
{
    /// <summary>
    /// The uncertainty modules as a user picks them: from CompositeLibrary, behind the licence check.
    /// </summary>
    public class UncertaintyLibraryTests
    {
        /// <summary>
        /// Factory whose checks return false for every product definition.
        /// </summary>
        private class RefusingFactory : ILicenseCheckFactory
        {
            public ILicenseCheck CreateLicenseCheck() => new RefusingCheck();
        }

        private class RefusingCheck : ILicenseCheck
        {
            public bool ValidPlugin(string productDefinition) => false;
            public string GetLicenseInformation(string name) => "refused";
        }

        [Fact]
        public void CompositeLibraryListsTheModulesInTheirGroupsAndCreatesOneByItsUncertaintyReference()
        {
            var library = new CompositeLibrary();

            Assert.Contains(library.CalculationGroups.Single(g => g.Name == "Coriolis Meter").CalculationDetails, d => d.UncertaintyRef == "UN-110");
            Assert.Contains(library.CalculationGroups.Single(g => g.Name == "Orifice Plate").CalculationDetails, d => d.UncertaintyRef == "UN-301");
            Assert.Contains(library.AllUncertaintyCalculations, d => d.UncertaintyRef == "UN-221");

            Assert.IsType<UN110>(library.CreateInstance("UN-110"));
        }

        [Fact]
        public void RefusedLicenceGivesNoModule()
        {
            var original = Licensing.LicenseCheckFactory;
            try
            {
                Licensing.LicenseCheckFactory = new RefusingFactory();
                // The library is built only after the swap, so it is created while the refusing
                // factory is in place.
                var library = new CompositeLibrary();

                // The refused module is still listed, only marked locked.
                Assert.True(library.AllCalculations.Single(d => d.CRef == "UN-110").Locked);
                Assert.Null(library.CreateInstance("UN-110"));
            }
            finally
            {
                // Restoring in finally keeps the refusing factory out of later tests, even when an
                // assertion fails.
                Licensing.LicenseCheckFactory = original;
            }
        }
    }
}
