using System;
using System.IO;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Xunit;

namespace StackTests
{
    /// <summary>
    /// The uncertainty modules as a user picks them: from the library by reference (the
    /// UncertaintyLibrary plug-in), inputs set, the module's uncertainty results read.
    /// </summary>
    [Collection("Licensing")]
    public class UncertaintyModulesTests
    {
        private static UncertaintyCalculation Pick(CompositeLibrary library, string reference)
        {
            var module = (UncertaintyCalculation)library.CreateInstance(reference);
            Assert.NotNull(module);
            return module;
        }

        /// <summary>
        /// The pressure transmitter blocks have no maker data here: their expanded uncertainty is
        /// entered ("User"), as for a transmitter without tables.
        /// </summary>
        private static void EnterPressureTransmitterUncertainty(UncertaintyCalculation module)
        {
            foreach (var block in module.Blocks.Where(b => b is Mitevik.UncertaintyPlus.Library.BL001 || b is Mitevik.UncertaintyPlus.Library.BL002))
            {
                block.GetOptionGroup("Uncertainty").GetOption("User").Value = true;
            }
        }

        private static OutputValuesWithUncertainties Result(UncertaintyCalculation module, string title)
        {
            return module.UncertaintyOutputs.First(e => e.Key == title && e.Value.OutputType == OutputType.BuiltIn).Value;
        }

        [Theory]
        [InlineData("UN-307", "Mass flow", "DiffPressure", 150, null, 0)]                     // orifice (gas, user entered density)
        [InlineData("UN-102", "Mass flow", "qm", 16, "Line density", 60)]                   // coriolis (small meter)
        [InlineData("UN-213", "Volume flow rate", "qv", 1500, null, 0)]                       // turbine
        [InlineData("UN-414", "Gross volume flow", "qv", 1500, null, 0)]                      // ultrasonic
        [InlineData("UN-323", "Mass flow", "DiffPressure", 50, null, 0)]                      // venturi
        [InlineData("UN-502", "Mass flow", "DiffPressure", 50, null, 0)]                      // cone
        [InlineData("UN-807", "Gross volume flow", "Velocity", 10, null, 0)]                  // vortex
        [InlineData("UN-501", "Volume flow rate", "Velocity", 3, null, 0)]                    // electromagnetic
        [InlineData("UN-431", "Volume Flow Rate", "qv", 1500, null, 0)]                       // positive displacement
        public void MeterModuleGivesAnExpandedUncertaintyFromTheInputsSet(string reference, string title, string inputId, double value, string otherInputId, double otherValue)
        {
            var module = Pick(new CompositeLibrary(), reference);
            EnterPressureTransmitterUncertainty(module);
            if (otherInputId != null)
            {
                module.GetInput(otherInputId).Value = otherValue;
            }
            module.GetInput(inputId).Value = value;

            var result = Result(module, title);
            double measured = result.Value.OutputUnit;
            double expanded = result.AbsoluteUncertaintyExpanded.OutputUnit;
            Assert.True(measured > 0 && !double.IsInfinity(measured), reference + " value " + measured);
            Assert.True(expanded > 0 && !double.IsInfinity(expanded), reference + " expanded " + expanded);
            Assert.Equal(expanded / measured * 100, result.RelativeUncertaintyExpanded.OutputUnit[FactorUnits.PerCent], 6);

            // The module's input reaches its blocks.
            module.GetInput(inputId).Value = value * 1.25;
            Assert.NotEqual(measured, (double)result.Value.OutputUnit, 6);
        }

        /// <summary>
        /// Electromagnetic meter at its defaults (30 m/s in a 100 mm pipe, U(D) = 0.5 mm, the
        /// meter's percentage terms): q = π·0.1²/4·30 m³/s, and the budget worked by hand in m³/s
        /// gives U = 1.96702 % at k = 2.
        /// </summary>
        [Fact]
        public void ElectromagneticMeterBudgetIsWorkedInOneFlowUnit()
        {
            var module = Pick(new CompositeLibrary(), "UN-501");

            var result = Result(module, "Volume flow rate");
            Assert.Equal(848.2300, result.Value.OutputUnit[VolumePerTimeUnits.m3perhr], 3);
            Assert.Equal(1.96702, result.RelativeUncertaintyExpanded.OutputUnit[FactorUnits.PerCent], 4);
            Assert.Equal(16.6849, result.AbsoluteUncertaintyExpanded.OutputUnit[VolumePerTimeUnits.m3perhr], 3);
        }

        /// <summary>
        /// Flare USM without a meter-factor table: gross volume = π·D²/4·v·Ctsm·Cpsm, here
        /// π·0.39²/4·35 m³/s with the body corrections at 20 °C and 60 bar (about +0.2 %).
        /// </summary>
        [Fact]
        public void FlareUsmGrossVolumeIsPipeAreaTimesVelocityWithTheBodyCorrections()
        {
            var module = Pick(new CompositeLibrary(), "UN-208");
            module.Blocks.OfType<Mitevik.UncertaintyPlus.Library.BL208>().Single().GetOptionGroup("M_Factor_Option").GetOption("No").Value = true;

            Assert.Equal(4.18986, Result(module, "Gross Volume Flowrate").Value.OutputUnit[VolumePerTimeUnits.m3pers], 4);
        }

        /// <summary>
        /// Flare USM with gauge pressure entered: the flow block works at gauge plus atmospheric
        /// pressure, as its pressure and density blocks do, so 20 barg gives the flow at 21.01325 bara.
        /// </summary>
        [Fact]
        public void FlareUsmWithGaugePressureGivesTheFlowAtTheSameAbsolutePressure()
        {
            var library = new CompositeLibrary();
            var absolute = Pick(library, "UN-208");
            var gauge = Pick(library, "UN-208");
            foreach (var module in new[] { absolute, gauge })
            {
                module.Blocks.OfType<Mitevik.UncertaintyPlus.Library.BL208>().Single().GetOptionGroup("M_Factor_Option").GetOption("No").Value = true;
            }
            absolute.GetInput("Pressure").Value = 21.01325;
            gauge.GetOptionGroup("PressureUnits").GetOption("Gauge").Value = true;
            gauge.GetInput("GaugePressure").Value = 20;

            Assert.Equal(Result(absolute, "Gross Volume Flowrate").Value.OutputUnit[VolumePerTimeUnits.m3pers],
                Result(gauge, "Gross Volume Flowrate").Value.OutputUnit[VolumePerTimeUnits.m3pers], 9);
        }

        /// <summary>
        /// Pressure transmitter instrument with an entered uncertainty (the path that works without
        /// maker data): 60 mbar absolute, U = 1.5 mbar at k = 2.
        /// </summary>
        [Fact]
        public void PressureTransmitterWithEnteredUncertaintyGivesItAndItsRelativeValue()
        {
            var module = Pick(new CompositeLibrary(), "M001");
            var transmitter = module.Blocks.Single();
            transmitter.GetOptionGroup("Uncertainty").GetOption("User").Value = true;
            transmitter.GetInput("UPress").Units = PressureUUnits.mbar;
            transmitter.GetInput("UPress").Value = 1.5;
            module.GetInput("Pressure").Value = 60;

            var result = Result(module, "Pressure");
            Assert.Equal(60, result.Value.OutputUnit[PressureUUnits.mbar], 9);
            Assert.Equal(1.5, result.AbsoluteUncertaintyExpanded.OutputUnit[PressureUUnits.mbar], 9);
            Assert.Equal(2.5, result.RelativeUncertaintyExpanded.OutputUnit[FactorUnits.PerCent], 9);
            Assert.Equal(0.75, transmitter.GetOutput("StdAbsUnc").OutputUnit[PressureUUnits.mbar], 9);
        }

        /// <summary>
        /// Pressure transmitter of no listed maker, absolute, analogue, at 60 bar with its defaults
        /// (URL 320 bar, span 100 bar): by the block's own formulas the terms are accuracy 0.1,
        /// drift 0.32, supply 0.025, temperature 0.778, calibration 0.06 and 0.25, resistor 0.006
        /// and ADC 0.05 bar; the first five divided by k = 2, the rest by √3, give u = 0.44952 bar
        /// and U = 0.89904 bar. The budget's rows combine to its total.
        /// </summary>
        [Fact]
        public void UnspecifiedVendorTransmitterGivesTheUncertaintyOfItsOwnFormulas()
        {
            var module = Pick(new CompositeLibrary(), "M001");
            var transmitter = module.Blocks.Single();
            transmitter.GetOptionGroup("Manufacturer").GetOption("Unspecified").Value = true;
            transmitter.GetOptionGroup("Type").GetOption("Absolute").Value = true;
            module.GetInput("Pressure").Units = PressureUUnits.bar;
            module.GetInput("Pressure").Value = 60;

            var result = Result(module, "Pressure");
            Assert.Equal(0.899043, result.AbsoluteUncertaintyExpanded.OutputUnit[PressureUUnits.bar], 6);
            Assert.Equal(1.498405, result.RelativeUncertaintyExpanded.OutputUnit[FactorUnits.PerCent], 6);

            var rows = module.InputTables.Single().Table.Rows.Cast<System.Data.DataRow>().Select(r => r[7] as string).Where(c => !string.IsNullOrEmpty(c))
                .Select(c => double.Parse(c.Split(' ')[0])).ToList();
            Assert.Equal(0.449521, rows.Last(), 6);
            Assert.Equal(rows.Last(), Math.Sqrt(rows.Take(rows.Count - 1).Sum(u => u * u)), 9);
        }

        /// <summary>
        /// A module restored from its formula (CommonFunctions) shows the results of the module it
        /// was written from: gas orifice at 450 Pa, within its DP transmitter's 500 Pa span.
        /// </summary>
        [Fact]
        public void ModuleRestoredFromItsFormulaShowsTheResultsOfTheOriginal()
        {
            var library = new CompositeLibrary();
            var original = Pick(library, "UN-307");
            original.Blocks.OfType<Mitevik.UncertaintyPlus.Library.BL001>().Single().GetOptionGroup("Uncertainty").GetOption("User").Value = true;
            original.GetInput("DiffPressure").Units = PressureUUnits.Pa;
            original.GetInput("DiffPressure").Value = 450;

            var copy = Mitevik.UncertaintyPlus.Library.CommonFunctions.ConfigureModuleFromFormula(
                Mitevik.UncertaintyPlus.Library.CommonFunctions.ConvertModuleToFormula(original), Pick(library, "UN-307"));

            Assert.True(Result(original, "Mass flow").AbsoluteUncertaintyExpanded.Value > 0);
            Assert.Equal(original.UncertaintyOutputs.Count, copy.UncertaintyOutputs.Count);
            for (int i = 0; i < original.UncertaintyOutputs.Count; i++)
            {
                var expected = original.UncertaintyOutputs[i].Value;
                var restored = copy.UncertaintyOutputs[i].Value;
                Assert.Equal(expected.Value.Value, restored.Value.Value, 9);
                Assert.Equal(expected.AbsoluteUncertaintyExpanded.Value, restored.AbsoluteUncertaintyExpanded.Value, 9);
            }
        }

        /// <summary>
        /// A generic module defined by a RestCalcData file: one pressure transmitter block, the
        /// module's pressure mapped onto it, its results listed as the module's uncertainty.
        /// </summary>
        private const string GenericPressureJson = @"{
  ""SelectedCalc"": ""UN-901"", ""CalcTitle"": ""Pressure (generic)"", ""LibraryGroups"": [ ""Instruments"" ],
  ""Settings"": {
    ""Blocks"": [ { ""BlockRef"": ""BL001"", ""BlockTitle"": ""Pressure transmitter"", ""BlockIDKey"": ""BL001"" } ],
    ""Overrides"": [ { ""Type"": ""Option"", ""OptionGroupId"": ""DP_Transmitters"", ""Action"": ""IsActiveFalse"" } ],
    ""Mappings"": [
      { ""FromId"": ""Pressure"", ""FromType"": ""Input"", ""ToBlock"": ""BL001"", ""ToId"": ""Pressure"", ""ToType"": ""Input"", ""Mode"": ""UV"" },
      { ""FromId"": ""KFactor"", ""FromType"": ""Input"", ""ToBlock"": ""BL001"", ""ToId"": ""KFactor"", ""ToType"": ""Input"", ""Mode"": ""V"" } ],
    ""UNCSettings"": [ {
      ""Id"": ""P"", ""Title"": ""Pressure"",
      ""Output1"": { ""Name"": ""Pressure"", ""ValueBlockId"": ""BL001"", ""ValueId"": ""Pressure"", ""UnitType"": ""Mitevik.UnitConverter.PressureUUnits"", ""Unit"": ""bar"" },
      ""Output2"": { ""Name"": ""ExpAbsUnc"", ""ValueBlockId"": ""BL001"", ""ValueId"": ""ExpAbsUnc"", ""UnitType"": ""Mitevik.UnitConverter.PressureUUnits"", ""Unit"": ""bar"" },
      ""Output3"": { ""Name"": ""ExpRelUnc"", ""ValueBlockId"": ""BL001"", ""ValueId"": ""ExpRelUnc"", ""UnitType"": ""Mitevik.UnitConverter.FactorUnits"", ""Unit"": ""PerCent"" } } ]
  }
}";

        [Fact]
        public void GenericModuleFromItsJsonFileIsListedAndComputes()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Generics");
            var file = Path.Combine(folder, "UN-901.json");
            bool created = !Directory.Exists(folder);
            Directory.CreateDirectory(folder);
            File.WriteAllText(file, GenericPressureJson);
            try
            {
                var library = new CompositeLibrary();
                Assert.Contains(library.CalculationGroups.Single(g => g.Name == "Instruments").CalculationDetails, d => d.CRef == "UN-901");

                var module = Pick(library, "UN-901");
                Assert.Equal("Pressure (generic)", module.Title);
                var transmitter = module.Blocks.Single(b => b.BlockIDKey == "BL001");
                transmitter.GetOptionGroup("Uncertainty").GetOption("User").Value = true;
                transmitter.GetOptionGroup("Type").GetOption("Absolute").Value = true;
                transmitter.GetInput("UPress").Units = PressureUUnits.bar;
                transmitter.GetInput("UPress").Value = 0.5;
                module.GetInput("Pressure").Units = PressureUUnits.bar;
                module.GetInput("Pressure").Value = 50;

                var result = Result(module, "Pressure");
                Assert.Equal(50, result.Value.OutputUnit[PressureUUnits.bar], 9);
                Assert.Equal(0.5, result.AbsoluteUncertaintyExpanded.OutputUnit[PressureUUnits.bar], 9);
                Assert.Equal(1, result.RelativeUncertaintyExpanded.OutputUnit[FactorUnits.PerCent], 9);
            }
            finally
            {
                File.Delete(file);
                if (created)
                {
                    Directory.Delete(folder);
                }
            }
        }
    }
}
