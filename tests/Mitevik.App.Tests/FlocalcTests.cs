/*
 * Tests for the Flocalc calculation library view, calculations, workbooks and their saved forms. A
 * two-option test calculation, Y = 2·X or 3·X, is registered in a library built while a refusing
 * licence factory is installed. That library feeds a FlocalcApplicationModel, and helpers create
 * calculations from it and a workbook of two linked calculations. Tests then calculate, save to
 * .fwx, .ftx or scheduled XML, load again, and check values, options, links and OPC items. The
 * static licence factory is swapped only during library creation, and the "Licensing" collection
 * keeps these tests from running in parallel with others that use that static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mitevik.Flocalc;
using Mitevik.Flocalc.Model;
using Mitevik.Flocalc.Model.Poco;
using Mitevik.Flocalc.Model.SessionObjects;
using Mitevik.Flocalc.Scheduler;
using Mitevik.Flocalc.ViewModel;
using Mitevik.Licensing.Abstraction;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using System.Xml.Serialization;
using Xunit;
using Calculation = Mitevik.Flocalc.Model.SessionObjects.Calculation;
using Workbook = Mitevik.Flocalc.Model.SessionObjects.Workbook;

namespace AppTests
{
    /// <summary>
    /// A small calculation for the workbook, library and file tests: Y is X times two or three,
    /// chosen by a radio option group.
    /// </summary>
    public class FlocalcTestCalculation : Mitevik.Pelrevo.Calculation.Calculation
    {
        /// <summary>
        /// CRef and FRef come from the library detail, so each instance reports the references it
        /// was registered under.
        /// </summary>
        public FlocalcTestCalculation(string cRef, string fRef)
        {
            CRef = cRef;
            FRef = fRef;
        }

        protected override void InitOptionGroups()
        {
            // Triple starts off, so Y is 2·X by default: the linked workbook turns X = 5 into 10.
            var mode = AddOptionGroup(OptionGroupType.Radio, "Mode", "Mode");
            mode.AddOption("Double", true, true);
            mode.AddOption("Triple", false, true);
        }

        protected override void InitInputs()
        {
            // The single input "X" is the one the Y formula reads through GetInput.
            AddInput("In", "X", "X", 1, true, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitConstants() { }

        protected override void InitIntermediates() { }

        protected override void InitOutputs()
        {
            // The delegate reads X and the Triple option each time Y is calculated: for example, X
            // = 4 with Triple off gives 8.
            AddOutput("Results", "Y", "Y",
                () => GetInput("X").Value * (GetOptionGroup("Mode").GetOption("Triple").BoolValue ? 3 : 2),
                true, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitActivations() { }
    }

    /// <summary>
    /// The tests in this class share the static Licensing.LicenseCheckFactory with other tests in
    /// the "Licensing" collection, which xUnit does not run in parallel.
    /// </summary>
    [Collection("Licensing")]
    public class FlocalcTests
    {
        /// <summary>
        /// Refuses every product ending in "2" (here F902) and the developer list.
        /// </summary>
        private class RefusingCheck : ILicenseCheck
        {
            /// <summary>
            /// Both C9102 and F902 end in "2", so both are refused. F9013 ends in "3" and passes
            /// the licence check.
            /// </summary>
            public bool ValidPlugin(string productDefinition) => productDefinition != null && !productDefinition.EndsWith("2") && productDefinition != "devlist";
            public string GetLicenseInformation(string name) => "test";
        }

        private class RefusingFactory : ILicenseCheckFactory
        {
            public ILicenseCheck CreateLicenseCheck() => new RefusingCheck();
        }

        /// <summary>
        /// Groups "Flow" (F901; F902, which the licence check refuses; F9013, whose reference is
        /// too long for the short list), "Legacy" (F904) and "EPA" (F905). Each detail's licence
        /// is checked as CompositeLibrary does.
        /// </summary>
        private static SingleLibrary CreateLibrary()
        {
            // The static factory is replaced only while the details check their licences, and it
            // is restored in finally so other tests see the original.
            var original = Licensing.LicenseCheckFactory;
            try
            {
                Licensing.LicenseCheckFactory = new RefusingFactory();
                var library = new SingleLibrary();
                Func<string, string, CalculationDetail> detail = (cRef, fRef) =>
                    new CalculationDetail(cRef, fRef, null, "Test " + fRef, () => new FlocalcTestCalculation(cRef, fRef));
                var flow = new[] { detail("C9101", "F901"), detail("C9102", "F902"), detail("C9103", "F9013") };
                var legacy = new[] { detail("C9104", "F904") };
                var epa = new[] { detail("C9105", "F905") };
                foreach (var d in flow.Concat(legacy).Concat(epa))
                {
                    // CheckLicence runs under the refusing factory, so F902's detail ends up
                    // locked. The library test shows this: hiding locked calculations removes it,
                    // and it cannot be used.
                    d.CheckLicence();
                    // AllCalculations holds every detail, and the groups below hold the same
                    // detail objects.
                    library.AllCalculations.Add(d);
                }
                library.CalculationGroups.Add(new CalculationGroup("Flow", flow));
                library.CalculationGroups.Add(new CalculationGroup("Legacy", legacy));
                library.CalculationGroups.Add(new CalculationGroup("EPA", epa));
                return library;
            }
            finally
            {
                Licensing.LicenseCheckFactory = original;
            }
        }

        private static FlocalcApplicationModel CreateModel()
        {
            // The model gets its own refusing check, so checks made through the model refuse the
            // same products.
            return new FlocalcApplicationModel(CreateLibrary(), new RefusingCheck());
        }

        private static Calculation NewCalculation(FlocalcApplicationModel model, string cRef)
        {
            // The instance is created from the library by reference, and RefNo is copied from its
            // FRef: "C9101" gives "F901".
            var calculation = new Calculation(model.CalculationLibrary.PelrevoLibrary.CreateInstance(cRef));
            calculation.RefNo = calculation.PelrevoCalculation.FRef;
            return calculation;
        }

        /// <summary>
        /// Two calculations of one workbook, the second taking its X from the first's Y.
        /// </summary>
        private static Workbook NewLinkedWorkbook(FlocalcApplicationModel model)
        {
            var workbook = new Workbook();
            workbook.ApplicationModel = model;
            workbook.AddCalculation(NewCalculation(model, "C9101"));
            workbook.AddCalculation(NewCalculation(model, "C9101"));
            // With X = 5, the first Y is 10, and the second calculation takes that as its X and
            // gives 20.
            workbook.Calculations[0].Inputs.Single().Value = 5;
            // A link is made by setting an input's Source to another calculation's output object.
            workbook.Calculations[1].Inputs.Single().Source = workbook.Calculations[0].Outputs.Single();
            return workbook;
        }

        [Fact]
        public void LibraryHidesLegacyEpaLongAndLockedCalculationsAndReturnsTheChosenOne()
        {
            var library = CreateModel().CalculationLibrary;

            // At first only "Flow" shows. "EPA" stays hidden even after the legacy group is
            // switched on.
            Assert.Equal(new[] { "Flow" }, library.GroupList.Select(g => g.Name).ToArray());
            // The group is selected first because the calculation list that follows shows the
            // selected group's details.
            library.SelectedGroup = library.GroupList.First();
            library.ShowLegacyGroup = true;
            Assert.Equal(new[] { "Flow", "Legacy" }, library.GroupList.Select(g => g.Name).ToArray());

            // F902 still shows, because locked calculations are shown by default. F9013 does not
            // appear.
            Assert.Equal(new[] { "F901", "F902" }, library.CalculationListToDisplay.Select(c => c.FRef).ToArray());
            // Hiding locked calculations removes F902.
            library.ShowLockedCalcs = false;
            Assert.Equal(new[] { "F901" }, library.CalculationListToDisplay.Select(c => c.FRef).ToArray());

            library.SelectedCalculation = library.SelectedGroup.CalculationDetails.Single(c => c.FRef == "F902");
            // A locked calculation cannot be used even when it is selected.
            Assert.False(library.UseCalculation.CanExecute(null));

            Calculation chosen = null;
            bool closed = false;
            // ReturnCalculation and CloseLibrary are hooks set by the caller. Here
            // ReturnCalculation accepts the calculation by returning true, and the library is then
            // expected to close.
            library.ReturnCalculation = c => { chosen = c; return true; };
            library.CloseLibrary = () => closed = true;
            library.SelectedCalculation = library.CalculationListToDisplay.Single();
            library.UseCalculation.Execute(null);

            Assert.True(closed);
            // The returned calculation carries the detail's FRef as RefNo and its CRef on the
            // Pelrevo calculation.
            Assert.Equal("F901", chosen.RefNo);
            Assert.Equal("C9101", chosen.PelrevoCalculation.CRef);
        }

        /// <summary>
        /// The 006 steam tables (F057) at the IAPWS-IF97 region 1 verification point of the release
        /// (Table 5): T = 300 K, p = 3 MPa.
        /// </summary>
        [Fact]
        public void CalculationComputesThroughPelrevoCalculate()
        {
            var library = new SingleLibrary();
            library.AllCalculations.Add(new CalculationDetail(C160.CalcCRef, C160.CalcFRef, C160.CalcKRef, C160.CalcTitle, () => new C160()));
            // NullLicenseCheck is used so the steam-table calculation can be created here.
            var model = new FlocalcApplicationModel(library, new NullLicenseCheck());
            var calculation = NewCalculation(model, "F057");
            // Inputs are picked by their Pelrevo input ids.
            calculation.Inputs.Single(i => i.PelrevoInput.Id == "TInput").Value = 300;
            calculation.Inputs.Single(i => i.PelrevoInput.Id == "PInput").Value = 3;

            calculation.PelrevoCalculate();

            var volume = calculation.Outputs.Single(o => o.PelrevoOutput.Id == "v1");
            Assert.True(volume.HasCalculated);
            // The result is compared to 11 decimal places.
            Assert.Equal(0.100215168e-2, volume.Value, 11);
            // After calculating, no input is still flagged as Updated.
            Assert.DoesNotContain(calculation.Inputs, i => i.Updated);
        }

        [Fact]
        public void WorkbookOfTwoLinkedCalculationsComputesThroughPelrevoCalculate()
        {
            var workbook = NewLinkedWorkbook(CreateModel());

            workbook.PelrevoCalculate();

            // The values are 5 × 2 = 10 and then 10 × 2 = 20, which is only possible if the second
            // calculation takes the first's fresh output through the link.
            Assert.Equal(10, workbook.Calculations[0].Outputs.Single().Value, 9);
            Assert.Equal(20, workbook.Calculations[1].Outputs.Single().Value, 9);
            Assert.True(workbook.Outputs.All(o => o.HasCalculated));
            Assert.DoesNotContain(workbook.Inputs, i => i.Updated);
        }

        [Fact]
        public void WorkbookSavedToFwxOpensAgainWithOptionsInputsAndLinks()
        {
            var model = CreateModel();
            var workbook = NewLinkedWorkbook(model);
            workbook.Title = "Run";
            // Triple is switched on but nothing is recalculated, so saved values and options can
            // be told apart after loading.
            workbook.Calculations[0].PelrevoCalculation.OptionGroups.Single().Options.Single(o => o.Id == "Triple").Value = true;
            // The first input's Source becomes an OPC item, while its value of 5 is kept.
            workbook.Calculations[0].Inputs.Single().Source = new Mitevik.Opc.OpcItem { Host = "plant-host", Server = "Sim", Path = "Plant", Name = "X" };
            workbook.Calculations[1].Outputs.Single().OutputOpcItem = new Mitevik.Opc.OpcItem { Host = "plant-host", Server = "Sim", Path = "Plant", Name = "Y" };
            // A unique temporary file is used and deleted in finally.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".fwx");
            try
            {
                model.SaveFlocalcObject(workbook, path);
                var loaded = (Workbook)model.LoadFlocalcObject(path);

                Assert.Equal("Run", loaded.Title);
                Assert.Equal(2, loaded.Calculations.Count);
                var first = loaded.Calculations[0];
                Assert.Equal(workbook.Calculations[0].CalculationId, first.CalculationId);
                Assert.Equal(5, first.Inputs.Single().Value);
                Assert.True((bool)first.PelrevoCalculation.OptionGroups.Single().Options.Single(o => o.Id == "Triple").Value);
                // The link is restored to the loaded output object itself, not to a copy.
                Assert.Same(first.Outputs.Single(), loaded.Calculations[1].Inputs.Single().Source);
                // The second X loads as 10, the value saved, not the 15 that Triple would now
                // give, so loading does not recalculate.
                Assert.Equal(10, loaded.Calculations[1].Inputs.Single().Value);
                // ItemId joins Path and Name with a dot.
                Assert.Equal("Plant.X", ((Mitevik.Opc.OpcItem)first.Inputs.Single().Source).ItemId);
                Assert.Equal("Y", loaded.Calculations[1].Outputs.Single().OutputOpcItem.Name);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void CalculationSavedAsFtxTemplateOpensAgainAndCopiesIntoANewCalculation()
        {
            var model = CreateModel();
            var calculation = NewCalculation(model, "C9101");
            calculation.ApplicationModel = model;
            calculation.Inputs.Single().Value = 4;
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ftx");
            try
            {
                model.SaveFlocalcObject(calculation, path);
                var template = (Calculation)model.LoadFlocalcObject(path);
                // Clone makes a new calculation with its own CalculationId but the template's
                // inputs.
                var copy = template.Clone();

                // A calculation loaded from an .ftx file is marked as a template.
                Assert.True(template.IsTemplate);
                Assert.Equal("F901", template.RefNo);
                Assert.Equal(4, template.Inputs.Single().Value);
                Assert.NotEqual(template.CalculationId, copy.CalculationId);
                Assert.Equal(4, copy.Inputs.Single().Value);
                // The copy's output is already 8 = 4 × 2.
                Assert.Equal(8, copy.Outputs.Single().Value, 9);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ScheduledWorkbookSavedToSfwxLoadsAgain()
        {
            var model = CreateModel();
            var workbook = NewLinkedWorkbook(model);
            workbook.Opc = true;
            // The scheduled item needs the Pelrevo library so that FromPoco can rebuild the
            // workbook's calculations.
            var item = new WorkbookScheduledItem { CalculationLibrary = model.CalculationLibrary.PelrevoLibrary, Id = "42", Name = "Nightly" };
            item.Workbook = workbook;
            item.StartTime = new DateTime(2026, 1, 2, 3, 4, 5);
            var serializer = new XmlSerializer(typeof(ScheduledWorkbook));
            var stream = new MemoryStream();
            // ToPoco gives the ScheduledWorkbook that XmlSerializer writes, and the stream is then
            // rewound for reading.
            serializer.Serialize(stream, item.ToPoco());
            stream.Position = 0;

            var loaded = new WorkbookScheduledItem { CalculationLibrary = model.CalculationLibrary.PelrevoLibrary };
            loaded.FromPoco((ScheduledWorkbook)serializer.Deserialize(stream));

            Assert.Equal("Nightly", loaded.Name);
            Assert.Equal(item.StartTime, loaded.StartTime);
            // Frequency and its unit were never set, so Days and 30 are the values an unset item
            // carries through a save and load.
            Assert.Equal(Mitevik.Base.Application.Scheduler.ScheduleFrequencyUnit.Days, loaded.FrequencyUnit);
            Assert.Equal(30, loaded.Frequency);
            Assert.NotNull(loaded.Workbook);
            Assert.True(loaded.Workbook.Opc);
            Assert.Equal(2, loaded.Workbook.Calculations.Count);
            // The link between the two calculations survives the scheduled item's save and load.
            Assert.Same(loaded.Workbook.Calculations[0].Outputs.Single(), loaded.Workbook.Calculations[1].Inputs.Single().Source);
        }

        /// <summary>
        /// WorkbookScheduleProvider (a WPF class, which Mono can't load) saves the item as .sfwx,
        /// loads it again and runs it on a copy made through its saved form, given the servers the
        /// shell registered: its lines are followed here, with the in-memory server as the shell
        /// registers it.
        /// </summary>
        [Fact]
        public void ScheduledOpcWorkbookLoadedFromSfwxRunsAndWritesItsOutputToTheOpcItem()
        {
            var model = CreateModel();
            var library = model.CalculationLibrary.PelrevoLibrary;
            var workbook = NewLinkedWorkbook(model);
            workbook.Opc = true;
            // The second calculation's Y is to be written to Plant.Y on the in-memory server.
            workbook.Calculations[1].Outputs.Single().OutputOpcItem = new Mitevik.Opc.OpcItem { Host = "localhost", Server = "InMemory", Path = "Plant", Name = "Y" };
            var item = new WorkbookScheduledItem { CalculationLibrary = library, Id = "42", Name = "Nightly" };
            item.Workbook = workbook;
            var server = new Mitevik.Stubs.InMemoryOpcServer("localhost", "InMemory");
            // The item starts at 0.0, so reading 20 back shows that the run wrote it.
            server.AddItem("Plant", "Y", Mitevik.Opc.DataTypeFilter.Numeric, 0.0);
            var serializer = new XmlSerializer(typeof(ScheduledWorkbook));
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sfwx");
            try
            {
                using (var stream = new FileStream(path, FileMode.Create))
                {
                    serializer.Serialize(stream, item.ToPoco());
                }
                var loaded = new WorkbookScheduledItem { CalculationLibrary = library };
                using (var stream = new FileStream(path, FileMode.Open))
                {
                    loaded.FromPoco((ScheduledWorkbook)serializer.Deserialize(stream));
                }

                // The run workbook finds the output's server among these wrappers. The server is
                // registered under its ConnectionName, and the item list is null.
                var run = new Workbook { CalculationLibrary = library, OpcServers = new System.Collections.ObjectModel.ObservableCollection<Mitevik.Opc.IOpcServer> { new Mitevik.Opc.OpcServerWrapper(server.ConnectionName, server, null) } };
                // The run workbook is a new Workbook filled from the loaded workbook's POCO.
                run.FromPoco(loaded.Workbook.ToPoco());
                // RunOpc calculates 5 → 10 → 20 and writes the final Y to its OPC item.
                run.RunOpc();

                // The value is read back by Path and Name alone.
                Assert.Equal(20, (double)server.ReadValue(new Mitevik.Opc.OpcItem { Path = "Plant", Name = "Y" }), 9);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SavedCalculationWhoseLicenceIsRefusedGivesNotLicencedException()
        {
            var model = CreateModel();
            var poco = NewCalculation(model, "C9101").ToPoco();
            // The POCO comes from a licensed calculation, and only its CRef is then switched to
            // the refused C9102.
            poco.PelrevoCRef = "C9102";
            var calculation = new Calculation();
            calculation.ApplicationModel = model;

            // FromPoco refuses the saved calculation, and the exception message names the CRef.
            var e = Assert.Throws<NotLicencedException>(() => calculation.FromPoco(poco));
            Assert.Contains("C9102", e.Message);
        }

        [Fact]
        public void LoadedCalculationKeepsItsSavedLastModifiedAndIsNotDirty()
        {
            var model = CreateModel();
            var poco = NewCalculation(model, "C9101").ToPoco();
            // An old LastModified is set so that any refresh on load would show.
            poco.LastModified = new DateTime(2020, 1, 2, 3, 4, 5);
            var calculation = new Calculation();
            calculation.ApplicationModel = model;

            calculation.FromPoco(poco);

            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), calculation.LastModified);
            // Loading keeps the saved LastModified and does not mark the calculation as dirty.
            Assert.False(calculation.IsDirty);
        }

        /// <summary>
        /// Mitevik.Flocalc.dll lies beside the tests, and under Mono its WPF types cannot load; the
        /// plug-in scan still loads the calculation libraries beside it.
        /// </summary>
        [Fact]
        public void CompositeLibraryLoadsBesideAPluginWhoseTypesCannotAllLoad()
        {
            // CompositeLibrary scans the assemblies beside the tests.
            Assert.NotEmpty(new CompositeLibrary().AllCalculations);
        }

        [Theory]
        [InlineData("Full", "2.3456789")]
        [InlineData("R3", "2.346")]
        [InlineData("T3", "2.345")]
        public void OutputPrecisionCommandSetsHowOutputsShow(string precision, string shown)
        {
            var calculation = NewCalculation(CreateModel(), "C9101");
            // The input is half the shown value, so Y = 2 × X = 2.3456789.
            calculation.Inputs.Single().Value = 2.3456789 / 2;

            // "Full" shows every digit, "R3" rounds to three decimals (2.346) and "T3" truncates
            // to three (2.345).
            calculation.SetOutputPrecisionCommand.Execute(precision);

            // Commas are replaced so the comparison also holds under cultures that use a decimal
            // comma.
            Assert.Equal(shown, calculation.Outputs.Single().DisplayValue.Replace(',', '.'));
        }
    }
}
