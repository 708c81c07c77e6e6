using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Xunit;

namespace StackTests
{
    /// <summary>
    /// The 006 calculations as a user reaches them: picked from CompositeLibrary by reference,
    /// options and inputs set, outputs read.
    /// </summary>
    [Collection("Licensing")]
    public class CalculationsTests
    {
        private static Calculation Pick(string reference)
        {
            var calculation = (Calculation)new CompositeLibrary().CreateInstance(reference);
            Assert.NotNull(calculation);
            return calculation;
        }

        private static void Select(Calculation calculation, string group, string option)
        {
            calculation.GetOptionGroup(group).GetOption(option).Value = true;
        }

        [Fact]
        public void LibraryListsCalculationsByStandardAndCreatesByEachReference()
        {
            var library = new CompositeLibrary();

            Assert.Contains(library.CalculationGroups.Single(g => g.Name == "ISO").CalculationDetails, d => d.CRef == "C111");
            Assert.Contains(library.CalculationGroups.Single(g => g.Name == "ASTM").CalculationDetails, d => d.CRef == "C219");
            Assert.Contains(library.CalculationGroups.Single(g => g.Name == "IP").CalculationDetails, d => d.CRef == "C219");
            Assert.Contains(library.CalculationGroups.Single(g => g.Name == "Flare").CalculationDetails, d => d.CRef == "C404" && d.FRef == "F404");
            // Internal blocks (no F or K reference) are not offered.
            Assert.DoesNotContain(library.AllCalculations, d => d.CRef == "C244");

            foreach (var reference in new[] { "C219", "F073", "K227" })
            {
                Assert.Equal("C219", library.CreateInstance(reference).CRef);
            }
            // Identity read from the [CalcDetail] attributes.
            var flare = (Calculation)library.CreateInstance("F407");
            Assert.Equal("C407", flare.CRef);
            Assert.Equal("Flare tip velocity", flare.Title);
            Assert.Equal(new DateTime(2023, 6, 28), flare.LastModified);
        }

        /// <summary>
        /// IAPWS-IF97 region 1 verification point of the release (Table 5): T = 300 K, p = 3 MPa.
        /// </summary>
        [Fact]
        public void SteamTablesRegion1MatchTheReleaseVerificationValues()
        {
            var calculation = Pick("F057");
            calculation.GetInput("TInput").Value = 300;
            calculation.GetInput("PInput").Value = 3;

            Assert.Equal(0.100215168e-2, calculation.GetOutput("v1").Value, 11);
            Assert.Equal(0.112324818e3, calculation.GetOutput("u1").Value, 6);
            Assert.Equal(0.115331273e3, calculation.GetOutput("h1").Value, 6);
            Assert.Equal(0.392294792, calculation.GetOutput("sent1").Value, 8);
            Assert.Equal(0.417301218e1, calculation.GetOutput("cp1").Value, 7);
            Assert.Equal(0.150773921e4, calculation.GetOutput("w1").Value, 4);
        }

        /// <summary>
        /// ISO 6976:1995 at 15/15 °C with full-precision molar masses (atomic weights × atoms):
        /// 0.90 methane, 0.05 ethane, 0.05 nitrogen.
        /// </summary>
        [Fact]
        public void Iso6976MolarMassRelativeDensityAndDensityFromComposition()
        {
            var calculation = Pick("C111");
            Select(calculation, "Std", C111.Iso697695);
            Select(calculation, "RefTemp", "15_15");
            Select(calculation, "MWCalc", "Full");
            Select(calculation, "Tails", "NoTail");
            calculation.GetInput("CH4").Value = 0.90;
            calculation.GetInput("C2H6").Value = 0.05;
            calculation.GetInput("N2").Value = 0.05;

            double c = 12.011, h = 1.00794, n = 14.00674;
            double molarMass = 0.90 * (c + 4 * h) + 0.05 * (2 * c + 6 * h) + 0.05 * (2 * n);
            Assert.Equal(17.34264, molarMass, 6);
            Assert.Equal(molarMass, calculation.GetOutput("CompMW").OutputUnit[Mitevik.UnitConverter.MassPerMoleUnits.KgPerMole], 9);
            Assert.Equal(molarMass / 28.9626, calculation.GetOutput("IdealRD").Value, 9);
            Assert.Equal(molarMass * 101.325 / (8.31451 * 288.15), calculation.GetOutput("IdealDensSC").Value, 9);
        }

        /// <summary>
        /// ISO 6976:1995/GPA 2145-03 has only the 15/15 °C reference temperatures: choosing it after
        /// another reference temperature selects 15/15.
        /// </summary>
        [Fact]
        public void Gpa2145EditionSelectsItsOnlyReferenceTemperature()
        {
            var calculation = Pick("C111");
            Select(calculation, "Std", C111.Iso697616);
            Select(calculation, "RefTemp", "25_0");
            Select(calculation, "Std", C111.Gpa214503);

            Assert.True(calculation.GetOptionGroup("RefTemp").GetOption("15_15").BoolValue);
        }

        /// <summary>
        /// GPA 2172, methane at 14.696 psia with 768 lb/MMscf of water measured: at the ideal molar
        /// volume R·Tb/Pb of 379.49 ft³/lbmol (Tb = 60 °F) the water mole fraction is
        /// 768 / 18.0153 × 379.49 / 10⁶ ≈ 1.618 %.
        /// </summary>
        [Theory]
        [InlineData("K249")]
        [InlineData("F108")]
        public void Gpa2172PartiallySaturatedWaterContentFromTheMeasuredWater(string reference)
        {
            var calculation = Pick(reference);
            calculation.GetInput("Methane").Value = 1.0;
            Select(calculation, "BasePress", "14696");
            Select(calculation, "Analysis", "PartiallySaturated");
            calculation.GetInput("Wmeas").Units = Mitevik.UnitConverter.DensityUnits.lbperMMft3;
            calculation.GetInput("Wmeas").Value = 768;

            Assert.Equal(768 / 18.0153 * 379.49 / 1e6 * 100, calculation.GetOutput("Wet_WaterContent").Value, 3);
        }

        /// <summary>
        /// GPA 2172, saturated analysis: the water mole fraction is the vapour pressure of water at
        /// 60 °F over the base pressure, 0.2564 / 14.696 psia ≈ 1.745 %.
        /// </summary>
        [Theory]
        [InlineData("K249")]
        [InlineData("F108")]
        public void Gpa2172SaturatedWaterContentIsTheVapourPressureOverTheBasePressure(string reference)
        {
            var calculation = Pick(reference);
            calculation.GetInput("Methane").Value = 1.0;
            Select(calculation, "BasePress", "14696");
            Select(calculation, "Analysis", "Saturated");

            Assert.Equal(0.2564 / 14.696 * 100, calculation.GetOutput("Wet_WaterContent").Value, 9);
        }

        /// <summary>
        /// GPA 2172 with GPA 2145-89 data, dry methane at 14.696 psia: the ideal gross heating value
        /// is methane's 1010 Btu/ft³.
        /// </summary>
        [Theory]
        [InlineData("K249")]
        [InlineData("F108")]
        public void Gpa2172IdealHeatingValueOfMethaneIsItsTabulatedValue(string reference)
        {
            var calculation = Pick(reference);
            calculation.GetInput("Methane").Value = 1.0;
            Select(calculation, "BasePress", "14696");

            Assert.Equal(1010, calculation.GetOutput("Dry_IdealGasHeatingValue").OutputUnit[Mitevik.UnitConverter.EnergyPerStandardVolumeUnits.Btuperft3], 6);
        }

        /// <summary>
        /// ISO 5167 orifice plate check: a plate thicker than 3.2 mm in a 60 mm meter tube fails the
        /// thickness check (code 2), so the plate fails whatever the other checks give.
        /// </summary>
        [Fact]
        public void OrificePlateFailsOnPlateThicknessInA50To64MillimetreTube()
        {
            int plateThickness = C029.Fe_error(0.06, 0.004, 0.001);
            Assert.Equal(2, plateThickness);
            Assert.Equal(1, C029.Insp(2, 2, 2, 4, 2, 2, 2));
            Assert.NotEqual(1, C029.Insp(2, 2, 2, plateThickness, 2, 2, 2));
        }

        /// <summary>
        /// API MPMS 14.3 (AGA 3, 1992) flange-tap coefficient at β = 0.5, ReD = 10⁶: the small-pipe
        /// term 0.003(1 − β)(2.8 − D) counts only for D under 2.8 in.
        /// </summary>
        [Fact]
        public void FactorsApproachCoefficientAddsTheSmallPipeTermOnlyBelow2Point8Inches()
        {
            Assert.Equal(0.6016323148188342, C104.Calc_Fc(4 * 0.0254, 0.5, 1e6), 12);
            Assert.Equal(0.6023594366647192, C104.Calc_Fc(2 * 0.0254, 0.5, 1e6), 12);
        }

        /// <summary>
        /// Orifice plate buckling, static error on mass flow at β = 0.5 with D1/D′ = 0.01: the whole
        /// slope K2 + πK3 is relative to Cc2, (K2 + πK3)/Cc2 · θ′/(1 − Cc2²β⁴) = −0.11174 %
        /// (not −0.0882 % with only πK3 over Cc2).
        /// </summary>
        [Fact]
        public void OrificeBucklingStaticErrorDividesTheWholeSlopeByCc()
        {
            var calculation = Pick("F015");
            Select(calculation, "Calculate", "Eqms");
            calculation.GetInput("Beta").Value = 0.5;
            calculation.GetInput("Ds").Value = 100;
            calculation.GetInput("D1").Value = 1;
            Assert.Equal(-0.11174, calculation.GetOutput("Eqms").Value, 5);
        }

        /// <summary>
        /// ISO 5167 sizing (C274), 10 kg/s of gas (50 kg/m³, 0.011 cP, 50 bar(g), κ 1.3) at 500 mbar
        /// in a 200 mm pipe: only the selected meter's discharge-coefficient choice counts. A V-Cone
        /// with Cd 0.8 entered keeps it although the venturi's Reynolds-variable choice is still set
        /// from before, and a venturi with Cd 0.99 entered keeps it although the cone's
        /// uncalibrated choice is still set.
        /// </summary>
        [Fact]
        public void SizingTakesTheDischargeCoefficientChoiceOfTheSelectedMeterOnly()
        {
            var calculation = new C274();
            calculation.GetInput("DuInput").Value = 0.2;
            calculation.GetInput("deltaPInput").Value = 50000;
            calculation.GetInput("qmInput").Value = 10;
            calculation.GetInput("rhoInput").Value = 50;
            calculation.GetInput("u1Input").Value = 0.011;
            calculation.GetInput("P1Input").Value = 5e6;
            calculation.GetInput("kInput").Value = 1.3;

            Select(calculation, "o_MeterTypeOptnGp", "VenturiOptn");
            Select(calculation, "o_v_CdOptnGp", "ReynoldOptn");
            Select(calculation, "o_MeterTypeOptnGp", "V-ConeOptn");
            calculation.GetInput("CdInput").Value = 0.8;
            Assert.Equal(0.8, calculation.GetIntermediate("Cd").Value, 12);
            Assert.False(double.IsNaN(calculation.GetOutput("duC").Value));

            Select(calculation, "o_MeterTypeOptnGp", "ConeISO51675Optn");
            Select(calculation, "o_c_CdOptnGp", "UncalibrateOptn");
            Select(calculation, "o_MeterTypeOptnGp", "VenturiOptn");
            Select(calculation, "o_v_CdOptnGp", "UserEntOptn");
            calculation.GetInput("CdInput").Value = 0.99;
            Assert.Equal(0.99, calculation.GetIntermediate("Cd").Value, 12);
        }

        /// <summary>
        /// ISO 3171 Annex A method B, flow nozzle: 0.01 m³/s through a 0.1 m nozzle leaves it at
        /// 0.01/(π·0.05²) = 1.27324 m/s = 4.17730 ft/s.
        /// </summary>
        [Fact]
        public void WaterInOilDispersionShowsTheNozzleExitVelocityAsAVelocity()
        {
            var calculation = Pick("F095");
            Select(calculation, "MethOptnGp", "MethodBOptn");
            Select(calculation, "ElementBOptnGp", "FlowNozzleOptn");
            calculation.GetInput("qVInput").Value = 0.01;
            calculation.GetInput("phiInput").Value = 0.1;
            var exitVelocity = calculation.GetIntermediate("vJ");
            exitVelocity.Units = Mitevik.UnitConverter.VelocityUnits.FeetPerSec;
            Assert.Equal(4.17730, exitVelocity.Value, 5);
        }

        /// <summary>
        /// Pulse-output liquid meter, mass in air from a calculated standard density (API MPMS
        /// 11.1:2004, crude, 850 kg/m³ at 30 °C): qm·(1.000149926·ρs − 1.199407795)/ρs.
        /// </summary>
        [Fact]
        public void PulseMeterMassInAirUsesTheCalculatedStandardDensity()
        {
            var calculation = Pick("F105");
            Select(calculation, "MeterType", "Mass");
            Select(calculation, "FactorType", "KFact");
            calculation.GetOptionGroup("Calculate").GetOption("Mass").Value = true;
            calculation.GetOptionGroup("Calculate").GetOption("Mass in air").Value = true;
            Select(calculation, "StdDen", "Calculated");
            Select(calculation, "DenCal", "APIDenRef04");
            Select(calculation, "StdTemp2", "15C");
            Select(calculation, "ComGroup", "Crude");
            calculation.GetInput("Freq").Value = 100;
            calculation.GetInput("KFactorMass").Value = 10;
            calculation.GetInput("C262LineDen").Value = 850;
            calculation.GetInput("SpoolTemp").Value = 30;

            double standardDensity = (double)calculation.GetIntermediate("C262StdDensity").OutputUnit;
            Assert.InRange(standardDensity, 860, 861);
            Assert.Equal(10 * (standardDensity * 1.000149926 - 1.199407795) / standardDensity, (double)calculation.GetOutput("Qm_air").OutputUnit, 9);
        }

        /// <summary>
        /// Ultrasonic meter, liquid, mass in air with the standard density input as relative
        /// density (0.85 × 1000 kg/m³): qm·(1.000149926·ρs − 1.199407795)/ρs.
        /// </summary>
        [Fact]
        public void UltrasonicMeterMassInAirUsesTheStandardDensityFromRelativeDensity()
        {
            var calculation = Pick("C170");
            Select(calculation, "Fluid", "Liquid");
            Select(calculation, "SpoolCorrFact", "User Entered");
            calculation.GetInput("SpoolCorrFact").Value = 1;
            calculation.GetOptionGroup("CalculateFor").GetOption("Mass").Value = true;
            calculation.GetOptionGroup("CalculateFor").GetOption("Mass in air").Value = true;
            calculation.GetInput("x").Value = 10;
            calculation.GetInput("Density").Value = 850;
            Select(calculation, "StdDensity", "RelDen");
            calculation.GetInput("RelDen").Value = 0.85;
            calculation.GetInput("DensityAir").Value = 1000;

            double mass = (double)calculation.GetOutput("Mass").OutputUnit;
            Assert.True(mass > 0);
            Assert.Equal(mass * (850 * 1.000149926 - 1.199407795) / 850, (double)calculation.GetOutput("Qm_air").OutputUnit, 12);
        }

        /// <summary>
        /// AGA 3 orifice totalisation, liquid, mass in air over an hour with the standard density
        /// calculated (API MPMS 11.1:2004, crude, 850 kg/m³ at 30 °C): total·(1.000149926·ρs −
        /// 1.199407795)/ρs.
        /// </summary>
        [Fact]
        public void OrificeTotalisationMassInAirUsesTheCalculatedStandardDensity()
        {
            var calculation = Pick("K127");
            Select(calculation, "Fluid", "Liquid");
            calculation.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
            calculation.GetOptionGroup("CalcFor").GetOption("Mass in air").Value = true;
            Select(calculation, "StdDen", "Calculated");
            Select(calculation, "DenCal", "APIDenRef04");
            Select(calculation, "StdTemp2", "15C");
            Select(calculation, "ComGroup", "Crude");
            calculation.GetInput("Dr").Value = 200;
            calculation.GetInput("dr").Value = 100;
            calculation.GetInput("Pfl").Value = 0;
            calculation.GetInput("Tf").Value = 30;
            calculation.GetInput("Ptlp").Value = 850;
            calculation.GetInput("u").Value = 0.005;
            calculation.GetInput("deltaP").Value = 50;
            calculation.GetInput("EqPress").Value = 1;
            calculation.GetInput("Duration").Value = 3600;

            double standardDensity = (double)calculation.GetIntermediate("C262StdDensity").OutputUnit;
            Assert.InRange(standardDensity, 860, 861);
            double total = (double)calculation.GetOutput("TotalMass").OutputUnit;
            Assert.True(total > 0);
            Assert.Equal((standardDensity * 1.000149926 - 1.199407795) / standardDensity, (double)calculation.GetOutput("TotalMassInAir").OutputUnit / total, 12);
        }

        /// <summary>
        /// Table 54 (1952) algorithm: at the 15 °C base temperature the correction is exactly 1;
        /// out of range, or by the lookup-table option (no table data shipped), it is NaN.
        /// </summary>
        [Fact]
        public void Table54CtlIsOneAtBaseTemperatureAndNaNOutOfRangeOrWithoutTableData()
        {
            var calculation = Pick("F073");
            calculation.GetInput("Rho15").Value = 850;
            calculation.GetInput("T").Value = 15;
            Assert.Equal(1.0, calculation.GetOutput("Ctl").Value, 12);

            calculation.GetInput("T").Value = 40;
            Assert.True(calculation.GetOutput("Ctl").Value < 1.0);

            // Outside the algorithm's 500–1200 kg/m³ range the input warns and Ctl is NaN.
            calculation.GetInput("Rho15").Value = 450;
            Assert.True(double.IsNaN(calculation.GetOutput("Ctl").Value));
            Assert.False(string.IsNullOrEmpty(calculation.GetInput("Rho15").InputWarning));
            calculation.GetInput("Rho15").Value = 850;

            Select(calculation, SharedConstants.CalcOptnGp, SharedConstants.tableOptn);
            Assert.True(double.IsNaN(calculation.GetOutput("Ctl").Value));
        }

        /// <summary>
        /// The table interpolation of C219 must reproduce a table that is linear in temperature
        /// and density, inside any cell and on its edges; values outside the table give
        /// IndexOutOfRangeException (which C219 and C198 turn into NaN).
        /// </summary>
        [Theory]
        [InlineData(15.0, 850.0)]
        [InlineData(15.2, 852.5)]
        [InlineData(15.5, 855.0)]
        [InlineData(16.0, 860.0)]
        public void TableLookupInterpolatesWithinTheBracketingCell(double temperatureC, double density)
        {
            Func<double, double, double> plane = (t, rho) => 1.0 - 0.001 * (t - 15.0) + 0.00002 * (rho - 850.0);
            double[] temperatures = { 15.0, 15.5, 16.0 };
            double[] densities = { 850.0, 855.0, 860.0 };
            var table = new double[temperatures.Length + 1, densities.Length + 1];
            for (int i = 0; i < temperatures.Length; i++)
            {
                table[i + 1, 0] = temperatures[i];
            }
            for (int j = 0; j < densities.Length; j++)
            {
                table[0, j + 1] = densities[j];
                for (int i = 0; i < temperatures.Length; i++)
                {
                    table[i + 1, j + 1] = plane(temperatures[i], densities[j]);
                }
            }

            Assert.Equal(plane(temperatureC, density), C219.Calc_IntCtl(temperatureC + 273.15, density, table, false), 12);
            Assert.Throws<IndexOutOfRangeException>(() => C219.Calc_IntCtl(16.5 + 273.15, density, table, false));
            Assert.Throws<IndexOutOfRangeException>(() => C219.Calc_IntCtl(temperatureC + 273.15, 845.0, table, false));
        }

        /// <summary>
        /// Calibration correction by correction values (interpolating on the raw value): points
        /// (0, 0) and (10, 20), given out of order. Beyond the last point the end segment is
        /// extended, unless "No extrapolation" holds it at the end value.
        /// </summary>
        [Theory]
        [InlineData(5.0, 0, 10.0)]
        [InlineData(15.0, 0, 30.0)]
        [InlineData(15.0, 1, 20.0)]
        [InlineData(-5.0, 0, -10.0)]
        [InlineData(-5.0, 1, 0.0)]
        public void CalibrationCorrectionExtrapolatesUnlessLimited(double x, int limits, double expected)
        {
            var points = new List<double> { 10.0, 0.0 };
            var corrected = new List<double> { 20.0, 0.0 };
            Assert.Equal(expected, C244.CalculateCorrectionC244(x, points, corrected, 1, 0, false, 0.0, limits), 12);
        }

        /// <summary>
        /// Table 24 (1952) referral of a light liquid: specific gravity 0.6 observed at 86 °F refers
        /// to a standard density that, referred back to 86 °F, is 0.6 × 999.012 = 599.4072 kg/m³.
        /// </summary>
        [Fact]
        public void Table24StandardDensityOfALightLiquidRefersBack()
        {
            var calculation = Pick("F103");
            Select(calculation, "Solve", "StdDensity");
            Select(calculation, "DenIn", "SpecGravity");
            calculation.GetInput("SGt_60").Value = 0.6;
            double standardDensity = calculation.GetOutput("StdDensity").Value;
            Assert.False(double.IsNaN(standardDensity));

            Select(calculation, "Solve", "Density");
            Select(calculation, "DenIn", "Density");
            calculation.GetInput("StdDen").Value = standardDensity;
            Assert.Equal(0.6 * 999.012, calculation.GetOutput("Density").Value, 3);
        }

        /// <summary>
        /// API compressibility (C220, as C108 and C294 embed it) of a light product (350–637 kg/m³,
        /// metric): at 400 kg/m³ the critical limit is 547.04 °R (30.8 °C), so at 60 °C F and Cpl
        /// are NaN; at 20 °C they are not.
        /// </summary>
        [Fact]
        public void LightProductCompressibilityIsNaNAboveTheCriticalTemperature()
        {
            var calculation = new C220();
            calculation.GetInput("Standard Density").Value = 400;
            calculation.GetInput("Pressure").Value = 2;
            calculation.GetInput("Temperature").Value = 20;
            Assert.False(double.IsNaN(calculation.GetOutput("Cpl").Value));

            calculation.GetInput("Temperature").Value = 60;
            Assert.True(double.IsNaN(calculation.GetOutput("F").Value));
            Assert.True(double.IsNaN(calculation.GetOutput("Cpl").Value));
        }

        /// <summary>
        /// C220 with Vapour Pressure included and the default equilibrium pressure (atmospheric,
        /// 101325 Pa) gives the same Cpl as with the option off, where Pe is 101325 Pa.
        /// </summary>
        [Fact]
        public void ApiCompressibilityDefaultEquilibriumPressureIsAtmospheric()
        {
            var calculation = new C220();
            calculation.GetInput("Standard Density").Value = 800;
            calculation.GetInput("Pressure").Value = 5;
            calculation.GetInput("Temperature").Value = 20;
            var cplWithout = calculation.GetOutput("Cpl").Value;

            calculation.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = true;
            Assert.Equal(cplWithout, calculation.GetOutput("Cpl").Value, 9);
        }

        /// <summary>
        /// ASTM D1555, benzene: at 60 °F the VCF to 60 °F is 1, so the volume at 60 °F is the
        /// entered 1 m³ (264.17 US gal), as the 15 °C path gives its volume at 15 °C.
        /// </summary>
        [Fact]
        public void AstmD1555VolumeAt60FIsTheEnteredVolumeAt60F()
        {
            var calculation = Pick("K236");
            Select(calculation, "StdTemp", "60");
            calculation.GetInput("T").Value = 288.705556;
            calculation.GetInput("V").Value = 1;

            Assert.Equal(1.0, (double)calculation.GetOutput("vs60").OutputUnit, 5);
        }

        /// <summary>
        /// Reynolds number of one flow stated six ways: D = 200 mm, ρ = 800 kg/m³,
        /// μ = 0.002 Pa·s (ν = 2.5 cSt), qm = 100 kg/s, qv = 0.125 m³/s, v = qv / (π D² / 4).
        /// Re = 4 qm / (π μ D) = 318 309.886.
        /// </summary>
        [Theory]
        [InlineData("MassFlowRate", "Dynamic")]
        [InlineData("MassFlowRate", "Kinematic")]
        [InlineData("VolumeFlowRate", "Dynamic")]
        [InlineData("VolumeFlowRate", "Kinematic")]
        [InlineData("FlowVelocity", "Dynamic")]
        [InlineData("FlowVelocity", "Kinematic")]
        public void ReynoldsNumberAgreesWhicheverQuantityItIsCalculatedFrom(string calculateFrom, string viscosity)
        {
            var calculation = Pick("F312");
            Select(calculation, "CalcFrom", calculateFrom);
            Select(calculation, "Viscosity", viscosity);
            calculation.GetInput("D").Value = 200;
            calculation.GetInput("rho").Value = 800;
            calculation.GetInput("mu").Value = 0.002;
            calculation.GetInput("nu").Value = 2.5;
            calculation.GetInput("qm").Value = 100;
            calculation.GetInput("qv").Value = 0.125;
            calculation.GetInput("v").Value = 0.125 / (Math.PI * 0.2 * 0.2 / 4);

            Assert.Equal(4 * 100 / (Math.PI * 0.002 * 0.2), calculation.GetOutput("Re").Value, 6);
        }

        /// <summary>
        /// ISO/TR 11583 wet gas venturi (defaults: β = 0.6, Δp = 500 mbar, p1 = 60 bar, κ = 1.3):
        /// a user-entered expansibility equal to the calculated one gives the calculated gas flow,
        /// and a smaller one a smaller flow, in each of the four solvers.
        /// </summary>
        [Theory]
        [InlineData("CalculateFromMassRatio", "GasMassFraction", "CalculateFromGasMassRatio_qm_g")]
        [InlineData("CalculateFromMassRatio", "LiquidMassFlowRate", "CalculateFromLiquidMassFlowRateRatio_qm_g")]
        [InlineData("CalculateFromMassRatio", "TotalMassFlowRate", "CalculateFromTotalMassFlowRateRatio_qm_g")]
        [InlineData("CalculateFromPressureRatio", "GasMassFraction", "CalculateFromPressureRatio_qm_g")]
        public void WetGasVenturiUsesTheUserEnteredExpansibility(string mode, string massInput, string gasFlow)
        {
            var calculation = Pick("K244");
            Select(calculation, "xLM", mode);
            Select(calculation, "xMass", massInput);
            Select(calculation, "Epsilon", "Calculated");
            double calculated = calculation.GetOutput(gasFlow).Value;

            Select(calculation, "Epsilon", "UserEntered");
            calculation.GetInput("epsilon").Value = ISO5167Functions.Calc_Ev(1.3, 50000, 60e5, 0.6);
            Assert.Equal(calculated, calculation.GetOutput(gasFlow).Value, 9);
            calculation.GetInput("epsilon").Value = 0.9;
            Assert.True(calculation.GetOutput(gasFlow).Value < calculated);
        }

        /// <summary>
        /// ISO/TR 11583 wet gas venturi with water (defaults, 7 kg/s in total): the liquid flow and
        /// the gas mass fraction that the total-flow solver finds give the same gas flow in the
        /// liquid-flow and gas-mass-fraction solvers, which apply the same water factor to n.
        /// </summary>
        [Fact]
        public void WetGasVenturiWithWaterGivesOneGasFlowWhicheverMassInputIsGiven()
        {
            var calculation = Pick("K244");
            Select(calculation, "Liq_type", "Water");
            Select(calculation, "xMass", "TotalMassFlowRate");
            double gas = calculation.GetOutput("CalculateFromTotalMassFlowRateRatio_qm_g").Value;

            Select(calculation, "xMass", "LiquidMassFlowRate");
            calculation.GetInput("qm_l").Value = 7 - gas;
            Assert.Equal(gas, calculation.GetOutput("CalculateFromLiquidMassFlowRateRatio_qm_g").Value, 6);

            Select(calculation, "xMass", "GasMassFraction");
            calculation.GetInput("chi").Value = gas / 7;
            Assert.Equal(gas, calculation.GetOutput("CalculateFromGasMassRatio_qm_g").Value, 6);
        }

        /// <summary>
        /// Sampler interval: 1000 m³ exported, 1 l increments, 10 l required, at 100 m³/h gives
        /// 1000 × 0.001 / (0.01 × 100 / 3600) = 3600 s. A zero flowrate warns of the division by zero
        /// on both divisor inputs.
        /// </summary>
        [Fact]
        public void SamplerIntervalAndDivideByZeroWarning()
        {
            var calculation = Pick("K161");
            calculation.GetInput("Total Export Volume For Period").Value = 1000;
            calculation.GetInput("Volume Of Sample Increment").Value = 1;
            calculation.GetInput("Total Sample Volume Required").Value = 10;
            calculation.GetInput("Displayed Flowrate").Units = Mitevik.UnitConverter.VolumePerTimeUnits.m3perhr;
            calculation.GetInput("Displayed Flowrate").Value = 100;
            Output interval = calculation.GetOutput("Time Intervals Between Samples");
            Assert.Equal(3600, interval.Value, 9);
            Assert.Empty(calculation.GetInput("Displayed Flowrate").Warnings);

            calculation.GetInput("Displayed Flowrate").Value = 0;
            Assert.True(double.IsPositiveInfinity(interval.Value));
            Assert.Contains(calculation.GetInput("Displayed Flowrate").Warnings, w => WarningType.DivideByZero.Equals(((Warning)w).WarningType));
            Assert.Contains(calculation.GetInput("Total Sample Volume Required").Warnings, w => WarningType.DivideByZero.Equals(((Warning)w).WarningType));
        }

        /// <summary>
        /// PRT by BS EN 60751, Pt1000 (R0 = 1 kΩ) at −148 °F (−100 °C), where the C term counts:
        /// R = R0 (1 + A t + B t² + C (t − 100) t³) = 602.5584 Ω, and back to −100 °C.
        /// </summary>
        [Fact]
        public void PrtResistanceAndTemperatureOfAPt1000BelowZero()
        {
            var calculation = Pick("C193");
            calculation.GetInput("PRT Resistance at 0°C").Units = Mitevik.UnitConverter.ResistanceUnits.KOhm;
            calculation.GetInput("PRT Resistance at 0°C").Value = 1;

            Select(calculation, "Solve For", "Resistance");
            calculation.GetInput("Temperature").Units = Mitevik.UnitConverter.TemperatureUnits.Fahrenheit;
            calculation.GetInput("Temperature").Value = -148;
            Assert.Equal(602.5584, calculation.GetOutput("PRT Resistance").Value, 9);

            Select(calculation, "Solve For", "Temperature");
            calculation.GetInput("PRT Resistance").Value = 602.5584;
            Assert.Equal(-100.0, calculation.GetOutput("Temperature").Value, 9);
        }

        /// <summary>
        /// Flare tip velocity: 9 MSCF (9000 scf) over 1 ft² in a 900 s block is 10 ft/s.
        /// </summary>
        [Fact]
        public void FlareTipVelocityFromCumulativeFlowAndArea()
        {
            var calculation = Pick("F407");
            calculation.GetInput("Cumulative volumetric flow over 15-minute block average period").Value = 9;
            calculation.GetInput("Unobstructed area of the flare tip").Value = 1;
            Assert.Equal(10, calculation.GetOutput("Flare tip velocity").Value, 9);
        }

        /// <summary>
        /// Flare vent gas net heating value by composition (Σ xᵢ·NHVᵢ) with one input group per
        /// component: lowering the count removes the groups above it; by system monitoring it is
        /// NHVmeasured + 938 Btu/ft³ (34.9489 MJ/m³)·xH2.
        /// </summary>
        [Fact]
        public void FlareNetHeatingValueFollowsComponentCountAndSource()
        {
            var calculation = Pick("F408");
            calculation.GetOptionGroup("Components").GetOption("Number of components").Value = 2;
            calculation.GetInput("Components 1 Concentration").Value = 0.6;
            calculation.GetInput("Components 1 Net heating value").Value = 30;
            calculation.GetInput("Components 2 Concentration").Value = 0.4;
            calculation.GetInput("Components 2 Net heating value").Value = 40;
            Output netHeatingValue = calculation.GetOutput("Net heating value of flare vent gas");
            Assert.Equal(34, netHeatingValue.Value, 9);

            calculation.GetOptionGroup("Components").GetOption("Number of components").Value = 1;
            Assert.DoesNotContain(calculation.CalculationInputGroups, g => g.Id == "Components 2 ");
            Assert.Equal(18, netHeatingValue.Value, 9);

            Select(calculation, "Monitoring source", "System");
            Assert.DoesNotContain(calculation.CalculationInputGroups, g => g.Id.StartsWith("Components"));
            calculation.GetInput("System Concentration").Value = 0.1;
            calculation.GetInput("System Net heating value").Value = 20;
            Assert.Equal(20 + 938 * 1055.05585262 / 0.028316846592 / 1e6 * 0.1, netHeatingValue.Value, 9);
        }

        /// <summary>
        /// The flare monitoring source can be changed back: composition, system, composition.
        /// </summary>
        [Fact]
        public void FlareMonitoringSourceCanBeChangedBack()
        {
            var calculation = Pick("F408");
            Select(calculation, "Monitoring source", "System");
            Assert.True(calculation.GetOptionGroup("Monitoring source").IsActive);

            Select(calculation, "Monitoring source", "Components");
            calculation.GetOptionGroup("Components").GetOption("Number of components").Value = 1;
            calculation.GetInput("Components 1 Concentration").Value = 0.5;
            calculation.GetInput("Components 1 Net heating value").Value = 30;
            Assert.Equal(15, calculation.GetOutput("Net heating value of flare vent gas").Value, 9);
        }

        /// <summary>
        /// Deadweight tester (C189 and C186), Kn method, head corrected without gravity correction:
        /// the mass solved for a pressure gives that pressure back, although local and calibration
        /// gravity were entered while the gravity correction was on.
        /// </summary>
        [Fact]
        public void DeadweightKnMassGivesItsPressureBackWithHeadButNoGravityCorrection()
        {
            foreach (var reference in new[] { "F026", "K200" })
            {
                var calculation = Pick(reference);
                Select(calculation, "RefStd", "DWT - 'Kn' method");
                Select(calculation, "Correct for", "Gravity");
                calculation.GetInput("Local gravity").Value = 9.81;
                calculation.GetInput("Calibration gravity").Value = 9.79;
                calculation.GetOptionGroup("Correct for").GetOption("Gravity").Value = false;
                Select(calculation, "Correct for", "Head");
                Select(calculation, "Solve for", "Mass");
                calculation.GetInput("Pressure").Value = 50;
                double mass = calculation.GetOutput("Mass").Value;

                Select(calculation, "Solve for", "Pressure");
                calculation.GetInput("Mass").Value = mass;
                Assert.Equal(50, calculation.GetOutput("Pressure").Value, 6);
            }
        }

        /// <summary>
        /// C315 at its defaults (meter 25 °C, WIO analyser 15 °C, water 999.016 kg/m³ at 15 °C): the
        /// water corrections take the ITS-90 temperatures in °C, so the analyser's water factor is 1
        /// at 15 °C and water at the meter is about 997 kg/m³.
        /// </summary>
        [Fact]
        public void WaterInOilWaterCorrectionsTakeTheTemperaturesInCelsius()
        {
            var calculation = new C315();
            Assert.Equal(25, calculation.GetOutput("tmc90").Value, 9);
            Assert.Equal(15, calculation.GetOutput("twioc90").Value, 9);
            Assert.Equal(1, calculation.GetOutput("Ctww").Value, 12);
            Assert.InRange(calculation.GetOutput("rhowatl").Value, 996.5, 997.1);
        }

        /// <summary>
        /// C315 at 100 psig (6.894757 bar(g)) at the meter, densitometer and WIO analyser: the water
        /// pressure corrections are 1 / (1 − Fw·p) with Fw, the water compressibility per bar, times
        /// the gauge pressure in bar.
        /// </summary>
        [Fact]
        public void WaterInOilWaterPressureCorrectionsTakeThePressureInBar()
        {
            var calculation = new C315();
            foreach (var input in new[] { "pmi", "pdi", "panalyser" })
            {
                calculation.GetInput(input).Value = 100;
            }
            double bar = 100 * 0.0689475729;
            Assert.Equal(1 / (1 - calculation.GetOutput("Fwm").Value * bar), calculation.GetOutput("Cpwl").Value, 12);
            Assert.Equal(1 / (1 - calculation.GetOutput("Fwd").Value * bar), calculation.GetOutput("Cpwd").Value, 12);
            Assert.Equal(1 / (1 - calculation.GetOutput("Fww").Value * bar), calculation.GetOutput("Cpww").Value, 12);
        }

        /// <summary>
        /// C315 at its defaults (densitometer 681.0305 kg/m³ at 30 °C, WIO analyser at 15 °C): the
        /// standard-to-line copies of the WIO analyser factors and of the pure oil reference
        /// density read the measured-to-standard intermediates they repeat.
        /// </summary>
        [Fact]
        public void WaterInOilStandardToLineFactorsRepeatTheMeasuredToStandardOnes()
        {
            var calculation = new C315();
            Assert.Equal(calculation.GetIntermediate("CpowMS").Value, calculation.GetOutput("CpowSL").Value, 12);
            Assert.Equal(calculation.GetIntermediate("CtowMS").Value, calculation.GetOutput("CtowSL").Value, 12);
            Assert.Equal(calculation.GetIntermediate("CtpowMS").Value, calculation.GetOutput("CtpowSL").Value, 12);
            Assert.Equal(calculation.GetIntermediate("rhoref_o_pure").Value, calculation.GetOutput("rhoref_o_pure_2").Value, 9);
            Assert.False(double.IsNaN(calculation.GetOutput("rhoref_o_pure_2").Value));
        }
    }
}
