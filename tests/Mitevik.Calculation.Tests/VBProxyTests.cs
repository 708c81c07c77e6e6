/*
 * Tests that drive the legacy gas density calculation through the VBProxy wrapper and the legacy
 * unit code conversions. Open fetches calculation C006 from a Library, keeps the PtzGasDensity
 * held inside the returned holder so tests can read its parameters directly, and wraps the holder
 * in a LegacyCalculation. Tests write inputs and options through the wrapper, then check what the
 * legacy object received, the outputs and warnings that come back, recovery after a failed run,
 * and the factory's error message. The second class checks that UnitConverterHelper turns legacy
 * unit codes into converter units and back without losing the code.
 */
using System;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.VBProxy;
using Mitevik.UnitConverter;
using PelrevoLibrary;
using Xunit;
using LegacyCalculation = Mitevik.Pelrevo.VBProxy.Calculation;

namespace StackTests
{
    public class VBProxyTests
    {
        /// <summary>
        /// The wrapper over the stand-in, reached as CalculationFactory reaches the COM library.
        /// </summary>
        private static LegacyCalculation Open(out PtzGasDensity legacy)
        {
            var library = new Library { ApplicationID = "{3CA9C727-BA5C-49E6-99EE-0432680B7EF0}" };
            object outer = library.GetCalculation("C006");
            // The wrapper gets the holder, but tests need the inner object to see what actually
            // reached the legacy side, so it is handed out through the out parameter.
            legacy = (PtzGasDensity)((CalculationHolder)outer).Calc;
            return new LegacyCalculation(outer, MitevikSystemType.None, "C", true);
        }

        private static IInput GetInput(LegacyCalculation calc, string id)
        {
            // Single throws if the id is missing or appears in more than one group, so a
            // duplicated input fails the test instead of picking one.
            return calc.InputGroups.SelectMany(g => g.Inputs).Single(i => i.Id == id);
        }

        private static Parameter LegacyInput(PtzGasDensity legacy, string id)
        {
            var inputs = legacy.ICalc_Inputs;
            // The legacy collection is indexed from 1, so the range runs 1..Count; Single throws
            // on a missing or repeated ParamName.
            return Enumerable.Range(1, inputs.Count).Select(i => (Parameter)inputs[i]).Single(p => p.ParamName == id);
        }

        [Fact]
        public void WrapperShowsLegacyOptionsInputsAndOutputsInTheirGroups()
        {
            var calc = Open(out _);

            Assert.Equal("C006", calc.CRef);
            Assert.Equal("F006", calc.FRef);
            var group = Assert.Single(calc.OptionGroups);
            Assert.Equal("Options", group.Id);
            Assert.Equal(OptionGroupType.MultipleOption, group.Type);
            var option = Assert.Single(group.Options);
            Assert.Equal("Calculate base density", option.Name);
            Assert.False(option.BoolValue);

            var inputs = Assert.Single(calc.InputGroups);
            Assert.Equal("Line", inputs.Id);
            Assert.Equal("Line conditions", inputs.Name);
            Assert.Equal(new[] { "P", "T", "Z", "M" }, inputs.Inputs.Select(i => i.Id));
            Assert.Equal<Enum>(PressureUnits.bara, inputs.Inputs[0].Units);

            var results = Assert.Single(calc.OutputGroups);
            Assert.Equal("Results", results.Id);
            Assert.Equal("Density", Assert.Single(results.Outputs).Name);
            Assert.Equal("Absolute temperature", Assert.Single(Assert.Single(calc.IntermediateGroups).Outputs).Name);
            Assert.Equal(8.31446261815324, Assert.Single(Assert.Single(calc.ConstantGroups).Outputs).Value);
        }

        [Fact]
        public void InputValueSiValueAndUnitsReachTheLegacyObject()
        {
            var calc = Open(out var legacy);
            var pressure = (Mitevik.Pelrevo.VBProxy.Input)GetInput(calc, "P");

            pressure.Value = 50;
            // 50 bara is 50 × 1e5 = 5e6 Pa, so setting the display value must also update the SI
            // value on the legacy parameter.
            Assert.Equal(5e6, LegacyInput(legacy, "P").SIValue, 6);
            // A changed input marks the wrapper as needing a recalculation.
            Assert.True(calc.Recalculate);

            pressure.SiValue = 2e6;
            // The reverse path: 2e6 Pa / 1e5 = 20 bara, seen on both the legacy parameter and the
            // wrapper input.
            Assert.Equal(20, LegacyInput(legacy, "P").Value, 9);
            Assert.Equal(20, pressure.Value, 9);

            pressure.Units = PressureUnits.psia;
            // The legacy side stores units as an integer code, so the wrapper must translate the
            // psia enum into that code.
            Assert.Equal(10, LegacyInput(legacy, "P").Units);
            Assert.Equal<Enum>(PressureUnits.psia, GetInput(calc, "P").Units);
        }

        [Fact]
        public void CalculateRunsTheLegacyCalculationAndBringsBackOutputsAndErrors()
        {
            var calc = Open(out _);
            GetInput(calc, "P").Value = 50;
            GetInput(calc, "T").Value = 15;
            GetInput(calc, "Z").Value = 0.9;
            GetInput(calc, "M").Value = 17.5;

            var density = calc.OutputGroups.Single().Outputs.Single();
            // No Calculate call precedes this read, yet the result is expected. 40.5801 fits
            // P·M/(Z·R·T) with 5e6 Pa, 0.0175 kg/mol, Z 0.9, the shown constant and 288.15 K.
            Assert.Equal(40.5801, density.Value, 4);
            Assert.Empty(calc.WarningGroups);

            GetInput(calc, "Z").Value = 0;
            calc.Calculate();
            // The density object fetched earlier is read again, so the wrapper must update the
            // existing output rather than replace it.
            Assert.Equal(0, density.Value);
            var warning = Assert.Single(Assert.Single(calc.WarningGroups).Warnings);
            Assert.Equal("Compressibility must be greater than zero", warning.Description);
        }

        /// <summary>
        /// The stand-in whose first calculation fails, as a COM call can.
        /// </summary>
        public class FailingOnceGasDensity : PtzGasDensity
        {
            /// <summary>
            /// Starts false, so only the first call throws and every later call reaches the base
            /// calculation.
            /// </summary>
            bool failed;

            /// <summary>
            /// Declared with new, so it hides the base member instead of overriding it; only
            /// callers bound to this type see the failure.
            /// </summary>
            public new bool ICalc_Calculate()
            {
                if (!failed)
                {
                    failed = true;
                    throw new InvalidOperationException("COM call failed");
                }
                return base.ICalc_Calculate();
            }
        }

        [Fact]
        public void CalculateRunsAgainAfterTheLegacyCalculationThrows()
        {
            // The legacy object is passed directly here, not wrapped in a holder as Open does.
            var calc = new LegacyCalculation(new FailingOnceGasDensity(), MitevikSystemType.None, "C", false);
            GetInput(calc, "P").Value = 50;
            GetInput(calc, "T").Value = 15;
            GetInput(calc, "Z").Value = 0.9;
            GetInput(calc, "M").Value = 17.5;

            Assert.ThrowsAny<Exception>(() => calc.Calculate());

            // Reading the output after the failed run must trigger a fresh, successful
            // calculation; a wrapper left stuck on the failure would give no 40.5801.
            Assert.Equal(40.5801, calc.OutputGroups.Single().Outputs.Single().Value, 4);
        }

        [Fact]
        public void OptionThatActivatesBaseConditionsChangesWhatIsShown()
        {
            var calc = Open(out _);
            Assert.Single(calc.OutputGroups.Single().Outputs);

            // Switching the single option on must add the base conditions input group and the base
            // density output.
            calc.OptionGroups.Single().Options.Single().Value = true;

            Assert.Equal(new[] { "Line conditions", "Base conditions" }, calc.InputGroups.Select(g => g.Name));
            Assert.Equal(new[] { "Density", "Base density" }, calc.OutputGroups.Single().Outputs.Select(o => o.Name));
            Assert.True(calc.OptionGroups.Single().Options.Single().BoolValue);
        }

        [Fact]
        public void CreateInstanceTurnsAFailedComLibraryIntoUnableToCreate()
        {
            // Assert.Throws matches the exact type, so a derived exception type would fail the
            // test.
            var ex = Assert.Throws<Exception>(() => CalculationFactory.CreateInstance("C006"));
            Assert.Equal("Unable to create requested calculation - C006", ex.Message);
        }
    }

    public class VBProxyUnitConverterHelperTests
    {
        /// <summary>
        /// A legacy parameter as UnitConverterHelper reads and writes it.
        /// </summary>
        public class LegacyParam
        {
            public int Units { get; set; }
            public int ValueType { get; set; }
        }

        /// <summary>
        /// A legacy unit code read into a converter unit and written back gives the same code.
        /// </summary>
        [Theory]
        [InlineData(LegacyUnits.Pressure, 18)]
        [InlineData(LegacyUnits.Pressure, 12)]
        [InlineData(LegacyUnits.Density, 1049855)]
        [InlineData(12, 12)]
        [InlineData(10, 1)]
        [InlineData(63, 9)]
        public void LegacyUnitCodeSurvivesTheRoundTrip(int valueType, int code)
        {
            var param = new LegacyParam { ValueType = valueType, Units = code };

            Enum unit = UnitConverterHelper.FromVB(param);
            // Cleared to -1 so the assertion proves ToVB wrote the code rather than leaving the
            // original value in place.
            param.Units = -1;
            UnitConverterHelper.ToVB(unit, param);

            Assert.Equal(code, param.Units);
        }

        [Theory]
        [InlineData(17, PressureUnits.mmHgGauge)]
        [InlineData(18, PressureUnits.inH2O)]
        public void LegacyPressureCodeGivesItsOwnUnit(int code, PressureUnits unit)
        {
            // Codes 17 and 18 must map to different units, not fall back to one shared pressure
            // unit.
            var param = new LegacyParam { ValueType = LegacyUnits.Pressure, Units = code };

            Assert.Equal<Enum>(unit, UnitConverterHelper.FromVB(param));
        }
    }
}
