/*
 * Defines a small calculation and two plug-in libraries that share a group name, then drives them
 * through CompositeLibrary. The tests check that groups of one name merge, that any of a
 * calculation's C, F or K references creates it, and that a license check refusing one product
 * locks it. They also check that option and input changes recompute outputs and raise warnings.
 * Each test builds its own CompositeLibrary, so whatever Licensing.LicenseCheckFactory holds at
 * that moment decides what is locked.
 */
using System.Collections.Generic;
using System.Linq;
using Mitevik.Licensing.Abstraction;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Xunit;

namespace StackTests
{
    /// <summary>
    /// A small calculation for these tests only (no 006/007 calculation is in the build yet): twice
    /// or three times the pipe diameter, chosen by a radio option group.
    /// </summary>
    public class StackTestCalculation : Calculation
    {
        /// <summary>
        /// Each library passes the same three references to this constructor as to its
        /// CalculationDetail, so an instance's CRef matches the detail it was created from.
        /// </summary>
        public StackTestCalculation(string cRef, string fRef, string kRef)
        {
            CRef = cRef;
            FRef = fRef;
            KRef = kRef;
        }

        protected override void InitOptionGroups()
        {
            // A radio group, so selecting Triple clears Double, as the option-change test checks.
            var mode = AddOptionGroup(OptionGroupType.Radio, "Mode", "Mode");
            mode.AddOption("Double", true, true);
            mode.AddOption("Triple", false, true);
        }

        protected override void InitInputs()
        {
            // The range is in metres while the input is entered in mm: the default 100 mm (0.1 m)
            // lies inside 0.05–1 m, but 20 mm (0.02 m) falls below it and raises the warning
            // tested below.
            AddInput("Pipe", "D", "Pipe diameter", 100, true, new UTLength(), LengthUnits.mm).ValidRange = new Range(LengthUnits.m, 0.05, 1);
        }

        protected override void InitConstants() { }

        protected override void InitIntermediates() { }

        protected override void InitOutputs()
        {
            // The lambda reads D and the mode each time the output is evaluated: 100 with Double
            // gives 200, and with Triple gives 300.
            AddOutput("Results", "Result", "Result",
                () => GetInput("D").Value * (GetOptionGroup("Mode").GetOption("Triple").BoolValue ? 3 : 2),
                true, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitActivations() { }
    }

    /// <summary>
    /// Two plug-in libraries in this Mitevik.*.dll, with one group name, for CompositeLibrary to find.
    /// </summary>
    public class StackTestLibraryA : SingleLibrary
    {
        public StackTestLibraryA()
        {
            var detail = new CalculationDetail("C9001", "F9001", "K9001", "Stack test A", () => new StackTestCalculation("C9001", "F9001", "K9001"));
            AllCalculations.Add(detail);
            // Both libraries use the group name "Stack tests", and CompositeLibrary is expected to
            // merge them into one group listing C9001 then C9002.
            CalculationGroups.Add(new CalculationGroup("Stack tests", new[] { detail }));
        }
    }

    public class StackTestLibraryB : SingleLibrary
    {
        public StackTestLibraryB()
        {
            var detail = new CalculationDetail("C9002", "F9002", "K9002", "Stack test B", () => new StackTestCalculation("C9002", "F9002", "K9002"));
            AllCalculations.Add(detail);
            CalculationGroups.Add(new CalculationGroup("Stack tests", new[] { detail }));
        }
    }

    [Collection("Licensing")]
    public class CalculationFrameworkTests
    {
        private class RefusingFactory : ILicenseCheckFactory
        {
            public ILicenseCheck CreateLicenseCheck() => new RefusingCheck();
        }

        /// <summary>
        /// Allows every product but calculation C9002 (F9002).
        /// </summary>
        private class RefusingCheck : ILicenseCheck
        {
            /// <summary>
            /// Refuses null and any definition ending in "9002", which here hits only the B
            /// calculation's references.
            /// </summary>
            public bool ValidPlugin(string productDefinition) => productDefinition != null && !productDefinition.EndsWith("9002");
            public string GetLicenseInformation(string name) => "test";
        }

        [Fact]
        public void CompositeLibraryMergesGroupsOfOneNameAndCreatesByEachReference()
        {
            var library = new CompositeLibrary();

            var group = library.CalculationGroups.Single(g => g.Name == "Stack tests");
            Assert.Equal(new[] { "C9001", "C9002" }, group.CalculationDetails.Select(d => d.CRef).ToArray());

            foreach (var reference in new[] { "C9001", "F9001", "K9001" })
            {
                Assert.Equal("C9001", library.CreateInstance(reference).CRef);
            }
            // An unknown reference gives null rather than an exception.
            Assert.Null(library.CreateInstance("C9999"));
        }

        [Fact]
        public void RefusedDetailStaysLockedAndGivesNoInstance()
        {
            // The factory is static and shared, so it is restored in finally to keep the refusing
            // check out of later tests even when an assertion fails.
            var original = Licensing.LicenseCheckFactory;
            try
            {
                Licensing.LicenseCheckFactory = new RefusingFactory();
                // The library is built after the swap, so its license checks come from the
                // refusing factory.
                var library = new CompositeLibrary();

                var refused = library.AllCalculations.Single(d => d.CRef == "C9002");
                Assert.True(refused.Locked);
                Assert.Null(library.CreateInstance("C9002"));
                Assert.False(library.AllCalculations.Single(d => d.CRef == "C9001").Locked);
                Assert.NotNull(library.CreateInstance("C9001"));
            }
            finally
            {
                Licensing.LicenseCheckFactory = original;
            }
        }

        [Fact]
        public void OptionChangeResetsOutputsAndRaisesGroups()
        {
            ICalculation calculation = new CompositeLibrary().CreateInstance("C9001");
            IOutput result = calculation.OutputGroups.Single(g => g.Id == "Results").Outputs.Single();
            Assert.Equal(200, result.Value, 6);

            var raised = new List<string>();
            // Subscribing after the first read means only the events raised by the option change
            // are collected.
            calculation.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            IOptionGroup mode = calculation.OptionGroups.Single(g => g.Id == "Mode");
            Assert.Equal("Double", ((OptionGroup)mode).SelectedOption.Id);
            // Setting Triple on the radio group deselects Double, and the same output object then
            // reads 300 instead of 200.
            mode.Options.Single(o => o.Id == "Triple").Value = true;

            Assert.False(mode.Options.Single(o => o.Id == "Double").BoolValue);
            Assert.Equal("Triple", ((OptionGroup)mode).SelectedOption.Id);
            Assert.Equal(300, result.Value, 6);
            Assert.Contains("OptionGroups", raised);
            Assert.Contains("InputGroups", raised);
            Assert.Contains("OutputGroups", raised);
        }

        [Fact]
        public void InputOutOfRangeCarriesItsWarning()
        {
            ICalculation calculation = new CompositeLibrary().CreateInstance("C9001");
            IInput diameter = calculation.InputGroups.Single(g => g.Id == "Pipe").Inputs.Single();
            Assert.Empty(calculation.WarningGroups);

            // 20 mm is below the range's 0.05 m.
            diameter.Value = 20;

            // Single at both levels requires exactly one warning group holding exactly one
            // warning.
            IWarning warning = calculation.WarningGroups.Single().Warnings.Single();
            Assert.Equal("Pipe diameter", warning.ParameterName);
            Assert.Equal("Out of range", warning.Description);
        }
    }
}
