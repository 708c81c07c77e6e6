/*
 * Tests for a unit-conversion library. They cover typed converters that turn a value from one unit
 * of a kind into another, and the indexer that stores a value in one unit and reads it in another,
 * with the double cast giving the SI value. They also cover ConversionHelper, which lists kinds
 * and their units and converts by kind, plus enum descriptions and how a UnitItem formats its
 * value. Most tests build their own converter. The one shared setting, the current culture, is
 * changed only by the precision test, and that test restores it.
 */
using System;
using System.Globalization;
using System.Linq;
using Mitevik.UnitConverter;
using Xunit;

namespace StackTests
{
    public class UnitConverterTests
    {
        // Job: a converter turns a value from one unit of its kind into another.
        [Theory]
        [InlineData(1.0, PressureUnits.bara, PressureUnits.Pa, 100000.0)]
        [InlineData(1.0, PressureUnits.barg, PressureUnits.Pa, 201325.0)]
        [InlineData(101325.0, PressureUnits.Pa, PressureUnits.barg, 0.0)]
        [InlineData(0.0, PressureUnits.barg, PressureUnits.psig, 0.0)]
        public void PressureConvertsBetweenGaugeAndAbsoluteUnits(double value, PressureUnits from, PressureUnits to, double expected)
        {
            // The third argument rounds both sides to 9 decimal places before comparing. Gauge
            // units add one atmosphere: 1 barg is 100000 + 101325 = 201325 Pa absolute.
            Assert.Equal(expected, new UTPressure().Convert(value, from, to), 9);
        }

        [Fact]
        public void NaNPassesThroughAConversion()
        {
            // The conversion must hand back NaN rather than throw or replace it, even with the
            // gauge offset added.
            Assert.True(double.IsNaN(new UTPressure().Convert(double.NaN, PressureUnits.barg, PressureUnits.Pa)));
        }

        // Offset units: the offset applies once on the way in and once on the way out.
        [Theory]
        [InlineData(25.0, TemperatureUnits.Celcius, TemperatureUnits.Kelvin, 298.15)]
        [InlineData(32.0, TemperatureUnits.Fahrenheit, TemperatureUnits.Celcius, 0.0)]
        [InlineData(491.67, TemperatureUnits.Rankine, TemperatureUnits.Kelvin, 273.15)]
        public void TemperatureConvertsOffsetUnits(double value, TemperatureUnits from, TemperatureUnits to, double expected)
        {
            // Traces: 32 °F minus 32 is 0, times 5/9 is 0 °C; 491.67 °R times 5/9 is 273.15 K.
            Assert.Equal(expected, new UTTemperature().Convert(value, from, to), 9);
        }

        // The converters that had no class: each goes through its SI unit with UTVolume's factors.
        [Fact]
        public void VolumeFlowPulseAndMolarVolumeConvert()
        {
            // One cubic metre spread over an hour is 1/3600 m³ per second.
            Assert.Equal(1.0 / 3600, new UTVolumePerTime().Convert(1, VolumePerTimeUnits.m3perhr, VolumePerTimeUnits.m3pers), 12);
            // One barrel is 0.158987294928 m³, so one barrel a day is that many cubic metres a
            // day.
            Assert.Equal(0.158987294928, new UTVolumePerTime().Convert(1, VolumePerTimeUnits.barrelperd, VolumePerTimeUnits.m3perd), 12);
            Assert.Equal(24.0, new UTStandardVolumePerTime().Convert(1, StandardVolumePerTimeUnits.m3perhr, StandardVolumePerTimeUnits.m3perd), 9);
            // A foot is 0.3048 m, so a cubic foot is 0.3048³ = 0.028316846592 m³, or 28.316846592
            // litres.
            Assert.Equal(28.316846592, new UTVolumePerPulse().Convert(1, VolumePerPulseUnits.ft3, VolumePerPulseUnits.l), 9);
            Assert.Equal(0.001, new UTVolumePerMole().Convert(1, VolumePerMoleUnits.lPerMole, VolumePerMoleUnits.m3PerMole), 12);
        }

        [Fact]
        public void KinematicViscosityConvertsMillimetreUnits()
        {
            var converter = new UTKinematicViscosity();
            // A square millimetre is (1e-3 m)², so the factor is 1e-6. The check uses 15 places to
            // resolve so small a value.
            Assert.Equal(1e-6, converter.Convert(1, KinematicViscosityUnits.SqMillimetrePerSec, KinematicViscosityUnits.SqMetrePerSec), 15);
            // A centistoke is defined as one mm²/s.
            Assert.Equal(1.0, converter.Convert(1, KinematicViscosityUnits.cSt, KinematicViscosityUnits.SqMillimetrePerSec), 12);
        }

        // The rhe is reciprocal poise: 1 rhe is 1/P, 0.1 Pa.s, and 50 cP is 0.5 P, 2 rhe.
        [Fact]
        public void ViscosityConvertsRheAsReciprocalPoise()
        {
            var converter = new UTViscosity();
            Assert.Equal(0.1, converter.Convert(1, ViscosityUnits.rhe, ViscosityUnits.Pas), 12);
            // A plain scale factor would give 0.5 here. Only the reciprocal of 0.5 P reaches 2.0,
            // so this line requires rhe to behave as an inverse unit.
            Assert.Equal(2.0, converter.Convert(50, ViscosityUnits.cP, ViscosityUnits.rhe), 12);
        }

        // A millibar is 100 Pa, so 1 ppm/mbar is 0.01 ppm/Pa and 1 ppm/bar is 0.001 ppm/mbar.
        [Fact]
        public void PpmPerPressureConvertsMillibar()
        {
            var converter = new UTPPMPerPressure();
            Assert.Equal(0.01, converter.Convert(1, PPMPerPressureUnits.MilliBar, PPMPerPressureUnits.Pascal), 12);
            // A pressure in the denominator inverts the factor: a bar is 1000 mbar, so a per-bar
            // value shrinks a thousandfold per millibar.
            Assert.Equal(0.001, converter.Convert(1, PPMPerPressureUnits.Bar, PPMPerPressureUnits.MilliBar), 12);
        }

        // The rule 005 rests on: the indexer stores a value given in one unit and reads it in any
        // other; the implicit double is the SI value.
        [Fact]
        public void IndexerStoresInOneUnitAndReadsInAnother()
        {
            // This kind has no gauge or absolute offset, so bar converts by factor alone. 2 bar is
            // stored as 200000 Pa and read back as 200 kPa.
            UnitTypeBase pressure = UnitTypeBase.UTPressureU;
            pressure[PressureUUnits.bar] = 2;
            Assert.Equal(200000.0, (double)pressure, 9);
            Assert.Equal(200.0, pressure[PressureUUnits.kPa], 9);

            UnitTypeBase temperature = new UTTemperature();
            // The stored SI value is 293.15 K. Reading in Fahrenheit applies the offset on the way
            // out: 20 × 9/5 + 32 = 68.
            temperature[TemperatureUnits.Celcius] = 20;
            Assert.Equal(293.15, (double)temperature, 9);
            Assert.Equal(68.0, temperature[TemperatureUnits.Fahrenheit], 9);
        }

        // SiUnit is the converter's internal unit, not member 0 of its enum.
        [Fact]
        public void SiUnitIsTheInternalUnitEvenWhenNotMemberZero()
        {
            UnitTypeBase unit = new UTDistancePerTemperature();
            Assert.Equal(DistancePerTemperatureUnits.mperCelcius, unit.SiUnit);
            // Trace: 5 cm/°C is stored as 0.05 m/°C, the SI unit, and reads as 50 mm/°C.
            unit[DistancePerTemperatureUnits.cmperCelcius] = 5;
            Assert.Equal(0.05, (double)unit, 12);
            Assert.Equal(50.0, unit[DistancePerTemperatureUnits.mmperCelcius], 9);
        }

        // A unitless value is stored and converted unchanged.
        [Fact]
        public void UnitlessTypeKeepsTheStoredValue()
        {
            UnitTypeBase none = new UTNone();
            none[NoneUnits.None] = 7.5;
            Assert.Equal(7.5, none[NoneUnits.None]);
            Assert.Equal(7.5, (double)none);
            Assert.Equal(3.0, new UTNone().Convert(3, NoneUnits.None, NoneUnits.None));
        }

        [Fact]
        public void NewInstanceIsAFreshUnitOfTheSameKind()
        {
            UnitTypeBase unit = new UTLength();
            unit[LengthUnits.mm] = 100;
            // The copy has the same runtime type but starts at 0. It does not carry the 0.1 m
            // stored on the original.
            UnitTypeBase copy = unit.NewInstance();
            Assert.IsType<UTLength>(copy);
            Assert.Equal(0.0, (double)copy);
        }

        // Job: ConversionHelper lists the kinds, the units of a kind and converts by kind.
        [Fact]
        public void ConversionHelperListsKindsSortedByConverterName()
        {
            var kinds = ConversionHelper.UnitTypes;
            // One kind is listed for each ConversionType member.
            Assert.Equal(Enum.GetValues(typeof(ConversionType)).Length, kinds.Count);
            // The list is compared with a sorted copy of itself under the default string comparer,
            // so it must already be in that order.
            Assert.Equal(kinds.Select(k => k.EnumName).OrderBy(n => n).ToList(), kinds.Select(k => k.EnumName).ToList());
            // The label reads as spaced words and drops the UT prefix of the converter name.
            Assert.Equal("Standard Volume Per Time", kinds.Single(k => k.EnumName == "UTStandardVolumePerTime").UnitLabel);
        }

        [Fact]
        public void ConversionHelperListsTheUnitsOfEveryKind()
        {
            foreach (var kind in ConversionHelper.UnitTypes)
            {
                // Every kind must expose at least one unit.
                Assert.NotEmpty(ConversionHelper.Units(kind));
            }

            var pressure = ConversionHelper.UnitTypes.First(k => k.EnumName == "UTPressure");
            var units = ConversionHelper.Units(pressure);
            // One unit item is listed for each PressureUnits member. EnumValue holds the integer
            // value and UnitLabel holds the description.
            Assert.Equal(Enum.GetValues(typeof(PressureUnits)).Length, units.Count);
            var barg = units.Single(u => u.EnumName == "barg");
            Assert.Equal((int)PressureUnits.barg, barg.EnumValue);
            Assert.Equal(PressureUnits.barg.GetDescription(), barg.UnitLabel);
        }

        [Fact]
        public void ConversionHelperConvertsByKind()
        {
            var pressure = ConversionHelper.UnitTypes.First(k => k.EnumName == "UTPressure");
            var units = ConversionHelper.Units(pressure);
            var bara = units.Single(u => u.EnumName == "bara");
            var pa = units.Single(u => u.EnumName == "Pa");
            // DoConvert takes the kind and unit items instead of enum values, and must match the
            // typed converter: 1 bara is 100000 Pa.
            Assert.Equal(100000.0, ConversionHelper.DoConvert(pressure, 1, bara, pa), 9);
        }

        // "Pressure U" is the kind of the pressures without gauge or absolute: bar is bara.
        [Fact]
        public void PressureUListsItsOwnUnitsAndConverts()
        {
            // Single fails unless exactly one kind carries this label.
            var pressureU = ConversionHelper.UnitTypes.Single(k => k.UnitLabel == "Pressure U");
            var units = ConversionHelper.Units(pressureU);
            // Sequence equality compares element by element, so the units must appear in the order
            // Enum.GetNames returns.
            Assert.Equal(Enum.GetNames(typeof(PressureUUnits)), units.Select(u => u.EnumName));
            var bar = units.Single(u => u.EnumName == "bar");
            Assert.Equal(100.0, ConversionHelper.DoConvert(pressureU, 1, bar, units.Single(u => u.EnumName == "kPa")), 9);
        }

        [Fact]
        public void AllUnitTypesHelperNamesEveryKind()
        {
            var units = AllUnitTypesHelper.Units();
            // The ids match the AllUnitTypes names in order. Name is the spaced label form.
            Assert.Equal(Enum.GetNames(typeof(AllUnitTypes)), units.Select(u => u.Id));
            Assert.Equal("PPM Per Pressure", units.Single(u => u.Id == "PPMPerPressure").Name);
        }

        [Fact]
        public void GetDescriptionFallsBackToTheMemberName()
        {
            // The result "Pa g" differs from the member name PaGauge, so it comes from a
            // description. Round has no separate text and falls back to its name.
            Assert.Equal("Pa g", PressureUnits.PaGauge.GetDescription());
            Assert.Equal("Round", EnumHelper.GetDescription(PrecisionType.Round));
        }

        // Job: a unit row shows its value with its precision.
        [Theory]
        [InlineData(PrecisionType.Full, 0, "1,234.5678")]
        [InlineData(PrecisionType.Round, 2, "1,234.57")]
        [InlineData(PrecisionType.Truncate, 2, "1,234.56")]
        public void UnitItemShowsTheValueWithItsPrecision(PrecisionType type, int places, string expected)
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // The invariant culture fixes the thousands separator as a comma and the decimal
                // mark as a point, which the expected strings depend on.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                var item = new UnitItem { Precision = new Precision { Type = type, DecimalPlaces = places } };
                item.Value = 1234.5678;
                // Round gives 1234.57. Truncate drops the 0.0078 to give 1234.56. Full keeps all
                // four digits and ignores the zero place count.
                Assert.Equal(expected, item.ValueString);
            }
            finally
            {
                // The current culture belongs to the running thread. Restoring it in finally, even
                // after a failed assertion, keeps it from leaking into later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        // A temperature rate takes the degree size alone: 3600 °C/hr is 1 °C/s, 108 °F/min.
        [Fact]
        public void TemperatureRateConvertsByTheDegreeSize()
        {
            var converter = new UTTemperaturePerTime();
            // A rate uses only the degree size, with no 32 offset. 3600 °C/hr is 60 °C/min, and ×
            // 1.8 that is 108 °F/min.
            Assert.Equal(108.0, converter.Convert(3600, TemperaturePerTimeUnits.DegCperhr, TemperaturePerTimeUnits.DegFperm), 9);
            Assert.Equal(1.0, converter.Convert(1.8, TemperaturePerTimeUnits.DegFpers, TemperaturePerTimeUnits.DegCpers), 12);
        }

        // A unit is listed under its label and converts by its kind.
        [Theory]
        [InlineData("UTPPMPerTemperature", "Fahrenheit", "ppm/°F", "Kelvin", 1.0, 1.8)]
        [InlineData("UTTemperaturePerPressure", "KperMPa", "K/MPa", "KperPa", 1.0, 1e-6)]
        [InlineData("UTTemperaturePerPressure", "KperkPa", "K/kPa", "KperMPa", 1.0, 1000.0)]
        [InlineData("UTTemperaturePerPressure", "CpermmHg", "°C/mmHg", "KperBar", 1.0, 750.0615050434)]
        [InlineData("UTPerPressure", "daPascal", "/daPa", "KPascal", 1.0, 100.0)]
        [InlineData("UTPressure", "mH2O_4", "mH2O @ 4°C", "mbar", 1.0, 98.0638)]
        [InlineData("UTPulsesPerVolume", "galUS", "pulses/USgal", "CubicMetre", 1.0, 264.1720523581)]
        public void AddedUnitsAreListedAndConvert(string kind, string from, string label, string to, double value, double expected)
        {
            // Each row looks up a unit by enum name, checks its label, and converts. For example,
            // a kelvin is 1.8 °F, so 1 ppm/°F is 1.8 ppm/K. A cubic metre holds 264.172… US
            // gallons, so pulses per gallon scale up by that count.
            var unitType = ConversionHelper.UnitTypes.First(k => k.EnumName == kind);
            var units = ConversionHelper.Units(unitType);
            var fromUnit = units.Single(u => u.EnumName == from);
            Assert.Equal(label, fromUnit.UnitLabel);
            // Both sides are rounded to 9 places. The expected values for mmHg, mH2O and gallons
            // are given only to about ten digits.
            Assert.Equal(expected, ConversionHelper.DoConvert(unitType, value, fromUnit, units.Single(u => u.EnumName == to)), 9);
        }
    }
}
