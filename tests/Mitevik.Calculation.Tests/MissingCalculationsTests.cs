using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Xunit;

namespace StackTests
{
    /// <summary>
    /// The calculations that 006 and 007 embed, picked from
    /// CompositeLibrary as a user picks them.
    /// </summary>
    [Collection("Licensing")]
    public class MissingCalculationsTests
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

        /// <summary>
        /// API MPMS 11.1:2004, crude oil, 15 °C base: 850 kg/m³ observed at 30 °C and atmospheric
        /// pressure refers to 860.7433 kg/m³ (ρ60 = 860.3468 by the standard's iteration, ITS-90
        /// temperatures converted to IPTS-68), Ctl 0.9875 as Table 54A of 1980 gives it; and back.
        /// </summary>
        [Fact]
        public void Api2004DensityReferralToStandardDensityAndBack()
        {
            var calculation = Pick("C251");
            Select(calculation, "ComGroup", "Crude");
            Select(calculation, "StdTemp", "15");
            Select(calculation, "Solve", "StdFromDen");
            calculation.GetInput("Temp").Value = 30;
            calculation.GetInput("Pressure").Value = 1.01325;
            calculation.GetInput("Vapour").Value = 1.01325;
            calculation.GetInput("Density").Value = 850;

            Assert.Equal(860.74334, calculation.GetOutput("StdDensity").Value, 4);
            Assert.Equal(0.9875, calculation.GetIntermediate("Ctl").Value, 4);
            Assert.Equal(1.0, calculation.GetIntermediate("Cpl").Value, 12);

            Select(calculation, "Solve", "DenFromStd");
            calculation.GetInput("StdDensity").Value = 860.7433405603274;
            Assert.Equal(850.0, calculation.GetOutput("Density").Value, 6);
        }

        /// <summary>
        /// The other bases of API MPMS 11.1:2004: at 60 °F the standard density is ρ60 itself, at
        /// 20 °C it is ρ60 · Ctl(20 °C).
        /// </summary>
        [Theory]
        [InlineData("20", 857.17084)]
        [InlineData("60", 860.34683)]
        public void Api2004StandardDensityAtTheChosenBase(string baseTemperature, double expected)
        {
            var calculation = Pick("C251");
            Select(calculation, "ComGroup", "Crude");
            Select(calculation, "StdTemp", baseTemperature);
            Select(calculation, "Solve", "StdFromDen");
            calculation.GetInput("Temp").Value = 30;
            calculation.GetInput("Pressure").Value = 1.01325;
            calculation.GetInput("Vapour").Value = 1.01325;
            calculation.GetInput("Density").Value = 850;

            Assert.Equal(expected, calculation.GetOutput("StdDensity").Value, 4);
        }

        /// <summary>
        /// The liquid density referral (C252) by the 2004 method with a user-entered thermal
        /// expansion coefficient of 0.0005 /°C gives the standard density that C251 gives for it.
        /// </summary>
        [Fact]
        public void Api2004ReferralPassesTheUserEnteredThermalExpansionCoefficientOn()
        {
            var referral = Pick("C252");
            Select(referral, "DenCal", "APIDenRef04");
            Select(referral, "ComGroup", "User");
            Select(referral, "Solve", "StdDenFromDen");
            referral.GetInput("Temp").Value = 30;
            referral.GetInput("Pressure").Value = 101.325;
            referral.GetInput("EqPress").Value = 101.325;
            referral.GetInput("Den").Value = 850;
            referral.GetInput("Thermal").Value = 0.0005;

            var calculation = Pick("C251");
            Select(calculation, "ComGroup", "User");
            Select(calculation, "StdTemp", "15");
            Select(calculation, "Solve", "StdFromDen");
            calculation.GetInput("Temp").Value = 30;
            calculation.GetInput("Density").Value = 850;
            calculation.GetInput("Thermal").Value = 0.0005;

            Assert.Equal(calculation.GetOutput("StdDensity").Value, referral.GetOutput("StdDensity").Value, 9);
        }

        /// <summary>
        /// AGA 3 orifice flow of a liquid (C266), standard volume through the embedded density
        /// referral (C262, C252, API MPMS 11.1:2004): 850 kg/m³ at 30 °C and 0 kPa g is 860.7433
        /// kg/m³ at 15 °C, so the standard volume flow is the mass flow over that density.
        /// </summary>
        [Fact]
        public void OrificeLiquidStandardVolumeUsesTheDensityReferral()
        {
            var calculation = Pick("F074");
            Select(calculation, "Fluid", "Liquid");
            Select(calculation, "SolveFor", "Flow");
            calculation.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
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

            double mass = (double)calculation.GetOutput("C262Mass").OutputUnit;
            double standard = (double)calculation.GetOutput("C262Standard").OutputUnit;
            Assert.True(mass > 0);
            Assert.Equal(860.74334, (double)calculation.GetIntermediate("C262StdDensity").OutputUnit, 4);
            Assert.Equal(860.74334, mass / standard, 4);
        }

        /// <summary>
        /// The same C266 liquid flow read at the downstream tap: 1950 kPa g there plus the 50 kPa
        /// differential is 2000 kPa g upstream, so the density referral gives the standard density
        /// of an upstream reading of 2000 kPa g.
        /// </summary>
        [Fact]
        public void OrificeLiquidDownstreamTapRefersDensityAtTheUpstreamPressure()
        {
            double[] standardDensity = new double[2];
            for (int tap = 0; tap < 2; tap++)
            {
                var calculation = Pick("F074");
                Select(calculation, "Fluid", "Liquid");
                Select(calculation, "SolveFor", "Flow");
                calculation.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
                Select(calculation, "StdDen", "Calculated");
                Select(calculation, "DenCal", "APIDenRef04");
                Select(calculation, "StdTemp2", "15C");
                Select(calculation, "ComGroup", "Crude");
                Select(calculation, "Pressure", tap == 0 ? "P1" : "P2");
                calculation.GetInput("Dr").Value = 200;
                calculation.GetInput("dr").Value = 100;
                calculation.GetInput(tap == 0 ? "Pfl" : "Pf2").Value = tap == 0 ? 2000 : 1950;
                calculation.GetInput("Tf").Value = 30;
                calculation.GetInput("Ptlp").Value = 850;
                calculation.GetInput("u").Value = 0.005;
                calculation.GetInput("deltaP").Value = 50;
                calculation.GetInput("EqPress").Value = 1;
                standardDensity[tap] = (double)calculation.GetIntermediate("C262StdDensity").OutputUnit;
            }

            Assert.Equal(standardDensity[0], standardDensity[1], 9);
        }

        /// <summary>
        /// Liquid mass in air with the standard density calculated (C262): 850 kg/m³ at 30 °C and
        /// atmospheric pressure refers to 860.7433 kg/m³, so 10 kg/s is 10 · (860.7433 ·
        /// 1.000149926 − 1.199407795) / 860.7433 = 9.98756 kg/s in air.
        /// </summary>
        [Fact]
        public void LiquidMassInAirWithCalculatedStandardDensity()
        {
            var calculation = new Mitevik.Pelrevo.Calculation.Impl.C262();
            Select(calculation, "From", "Mass");
            Select(calculation, "Calculate", "Mass");
            calculation.GetOptionGroup("Calculate").GetOption("Mass in air").Value = true;
            Select(calculation, "StdDen", "Calculated");
            Select(calculation, "DenCal", "APIDenRef04");
            Select(calculation, "StdTemp2", "15C");
            Select(calculation, "ComGroup", "Crude");
            calculation.GetInput("Mass").Value = 10;
            calculation.GetInput("LineDen").Value = 850;
            calculation.GetInput("C262Temp").Value = 30;
            calculation.GetInput("C262Pressure").Value = 101.325;
            calculation.GetInput("C262EqPress").Value = 101.325;

            Assert.Equal(860.74334, (double)calculation.GetIntermediate("C262StdDensity").OutputUnit, 4);
            Assert.Equal(9.98756, calculation.GetOutput("Qm_air").Value, 5);
        }

        /// <summary>
        /// The same through the orifice calculation (C266): its mass in air uses the calculated
        /// standard density of the referral above, whether or not the standard volume is also asked for.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OrificeLiquidMassInAirWithCalculatedStandardDensity(bool standardVolume)
        {
            var calculation = Pick("F074");
            Select(calculation, "Fluid", "Liquid");
            Select(calculation, "SolveFor", "Flow");
            calculation.GetOptionGroup("CalcFor").GetOption("Standard").Value = standardVolume;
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

            double mass = (double)calculation.GetOutput("C262Mass").OutputUnit;
            Assert.Equal(mass * (860.74334 * 1.000149926 - 1.199407795) / 860.74334, (double)calculation.GetOutput("Qm_air").OutputUnit, 4);
        }

        /// <summary>
        /// AGA 8 (1994) detail method through C156: the 21-component check mixture of the detail
        /// method at 400 K and 50 MPa has Z = 1.173801364147 and 12.807924036 mol/dm³ (molar mass
        /// 20.54333051 g/mol).
        /// </summary>
        [Fact]
        public void Aga8DetailCompressibilityOfTheCheckMixture()
        {
            var calculation = Pick("K141");
            Select(calculation, "Std", "94");
            var composition = new[]
            {
                new object[] { "CH4", 77.824 }, new object[] { "N2", 2.0 }, new object[] { "CO2", 6.0 },
                new object[] { "C2H6", 8.0 }, new object[] { "C3H8", 3.0 }, new object[] { "C4H10_iso", 0.15 },
                new object[] { "C4H10_n", 0.3 }, new object[] { "C5H12_iso", 0.05 }, new object[] { "C5H12_n", 0.165 },
                new object[] { "C6H14_n", 0.215 }, new object[] { "C7H16_n", 0.088 }, new object[] { "C8H18_n", 0.024 },
                new object[] { "C9H20_n", 0.015 }, new object[] { "C10H22_n", 0.009 }, new object[] { "H2", 0.4 },
                new object[] { "O2", 0.5 }, new object[] { "CO", 0.2 }, new object[] { "H2O", 0.01 },
                new object[] { "H2S", 0.25 }, new object[] { "He", 0.7 }, new object[] { "Ar", 0.1 },
            };
            foreach (var component in composition)
            {
                calculation.GetInput((string)component[0]).Value = (double)component[1];
            }
            var pressure = calculation.GetInput("LinePressure");
            pressure.Units = PressureUnits.bara;
            pressure.Value = 500;
            calculation.GetInput("LineTemp").Value = 126.85;

            Assert.Equal(1.173801364147, calculation.GetOutput("LineCompFactor").Value, 9);
            Assert.Equal(12.807924036488 * 20.54333051, calculation.GetOutput("LineDensity").Value, 6);
        }

        /// <summary>
        /// AGA 7 turbine meter: Qb = Qf·(Pf/Pb)·(Tb/Tf)·(Zb/Zf) = 100 m³/h · (50/1.01325) ·
        /// (288.15/293.15) · (0.998/0.9) = 5378.6112 m³/h, and the mass flow rate at 0.8 kg/Sm³.
        /// </summary>
        [Fact]
        public void Aga7BaseFlowRateFromFlowingConditions()
        {
            var calculation = Pick("F088");
            Select(calculation, "Calculate", "Mass");
            calculation.GetInput("Qf").Value = 100;
            calculation.GetInput("Pf").Value = 50;
            calculation.GetInput("Tf").Value = 20;
            calculation.GetInput("Zf").Value = 0.9;
            calculation.GetInput("Pb").Value = 1.01325;
            calculation.GetInput("Tb").Value = 15;
            calculation.GetInput("Zb").Value = 0.998;
            calculation.GetInput("RhoB").Value = 0.8;

            Assert.Equal(5378.611167, calculation.GetOutput("Qb").Value, 5);
            Assert.Equal(5378.611167 * 0.8, calculation.GetOutput("Qm").Value, 4);
        }

        /// <summary>
        /// ISO 5167-5 cone meter (C282 over C272), liquid, user discharge coefficient: D = 100 mm,
        /// cone 70 mm, so β² = 1 − 0.49 = 0.51; qm = C/√(1 − β⁴)·(π/4)·D²β²·√(2Δpρ) = 0.8/√0.7399 ·
        /// 0.0040055 m² · √(2·10 kPa·1000 kg/m³) = 16.66014 kg/s.
        /// </summary>
        [Fact]
        public void ConeMeterLiquidMassFlow()
        {
            var calculation = Pick("F080");
            Select(calculation, "SolveFor", "Flow");
            Select(calculation, "o_flOptnGp", "LiquidOptn");
            Select(calculation, "o_v_CdOptnGp", "UserEntOptn");
            calculation.GetInput("DuInput").Value = 0.1;
            calculation.GetInput("duInput").Value = 0.07;
            calculation.GetInput("deltaPInput").Value = 10;
            calculation.GetInput("rhoInput").Value = 1000;
            calculation.GetInput("CdInput").Value = 0.8;

            Assert.Equal(16.66014, (double)calculation.GetOutput("C272qm").OutputUnit, 4);
        }

        /// <summary>
        /// Wet gas Venturi (C026, as the 007 wet-gas block sets it up): D = 300 mm, d = 180 mm
        /// (β = 0.6), machined convergent (C = 0.995), 50 bar a, Δp = 1 bar, κ = 1.3, ρg = 41.673
        /// kg/m³: ε = 0.98616 and the Venturi reads 77.2662 kg/s. 5 % condensate (800 kg/m³) by
        /// mass gives X = 0.05·√(41.673/800) = 0.011412; de Leeuw at Frg = 3.4785 gives n =
        /// 0.56076, C = 5.43382, OR = 1.03060, so the gas flow is 74.97195 kg/s (F = 0.970307)
        /// and 89.0951 Sm³/s at 0.84148 kg/Sm³.
        /// </summary>
        [Fact]
        public void WetGasVenturiCorrectsTheOverReadingByDeLeeuw()
        {
            var calculation = new Mitevik.Pelrevo.Calculation.Impl.C026();
            calculation.GetOptionGroup("DischangeCoeff").GetOption("ClassicalMachined").Value = true;
            calculation.AllInputsToSiUnit();
            calculation.GetInput("Du").Value = 0.3;
            calculation.GetInput("dinu").Value = 0.18;
            calculation.GetInput("T").Value = 323.15;
            calculation.GetInput("T3").Value = 323.15;
            calculation.GetInput("P").Value = 5e6;
            calculation.GetInput("dP").Value = 1e5;
            calculation.GetInput("k").Value = 1.3;
            calculation.GetInput("Rhog").Value = 41.6732638604414;
            calculation.GetInput("Rhosg").Value = 0.84148249;
            calculation.GetInput("Psic").Value = 0.05;
            calculation.GetInput("Rhoc").Value = 800;
            calculation.GetInput("Rhow").Value = 1020;
            calculation.GetInput("Rhom").Value = 1;

            Assert.Equal(0.98616, (double)calculation.GetIntermediate("Epsilon").OutputUnit, 5);
            Assert.Equal(0.970307, (double)calculation.GetIntermediate("F").OutputUnit, 6);
            Assert.Equal(74.97195, (double)calculation.GetOutput("Qmg_dry").OutputUnit, 4);
            Assert.Equal(89.0951, (double)calculation.GetOutput("Qsv_g").OutputUnit, 3);
        }

        /// <summary>
        /// AGA 5 heating value (C127) at 60 °F and 14.65 psia from the GPA 2145-09 table: 90 %
        /// methane, 5 % ethane, 3 % nitrogen, 2 % carbon dioxide give M = 17.662292, a mass GHV of
        /// 21431.914 Btu/lb, Σ x·√b = 0.0121526, Z = 1 − 14.65·0.0121526² = 0.9978364 and a real
        /// GHV of 997.485·(14.65/14.696)/Z = 996.5188 Btu/ft³.
        /// </summary>
        [Fact]
        public void Aga5HeatingValueAt60FFromTheGpaTable()
        {
            var calculation = new Mitevik.Pelrevo.Calculation.Impl.C127();
            calculation.GetOptionGroup("HeatValMethOptnGp").GetOption("VolumeOptn").Value = true;
            calculation.GetOptionGroup("StdCondtnOptnGp").GetOption("60F1465Optn").Value = true;
            calculation.GetInput("MethaneInput").Value = 90;
            calculation.GetInput("EthaneInput").Value = 5;
            calculation.GetInput("NitrogenInput").Value = 3;
            calculation.GetInput("CarbonDioxideInput").Value = 2;

            Assert.Equal(21431.914, calculation.GetOutput("MasGHV").Value, 3);
            Assert.Equal(996.5188, calculation.GetOutput("VolGHVre").Value, 4);
        }

        /// <summary>
        /// GPA 2172 with the GPA 2145-09 table (C306), dry gas at 14.696 psia: 90 % methane, 5 %
        /// ethane, 3 % nitrogen, 2 % carbon dioxide give Σ x·√b = 0.0121526 and
        /// Z = 1 − 14.696·0.0121526² = 0.9978296.
        /// </summary>
        [Fact]
        public void Gpa2172CompressibilityBySummationFactors()
        {
            var calculation = Pick("F108");
            Select(calculation, "Tab_Source", "09");
            Select(calculation, "BasePress", "14696");
            calculation.GetInput("Methane").Value = 0.90;
            calculation.GetInput("Ethane").Value = 0.05;
            calculation.GetInput("Nitrogen").Value = 0.03;
            calculation.GetInput("Carbon dioxide").Value = 0.02;

            Assert.Equal(0.9978296, calculation.GetOutput("Dry_CompressibilityOfGas").Value, 7);
        }

        /// <summary>
        /// GPA 2172 with a C6 tail: C6+ 1 % split 0.6 hexane / 0.4 heptane is the same gas as
        /// 0.6 % n-hexane and 0.4 % n-heptane entered without a tail.
        /// </summary>
        [Fact]
        public void Gpa2172C6TailSplitsThePlusFractionIntoItsComponents()
        {
            var noTail = Pick("F108");
            Select(noTail, "Tab_Source", "09");
            noTail.GetInput("Methane").Value = 0.90;
            noTail.GetInput("Ethane").Value = 0.05;
            noTail.GetInput("n-Hexane").Value = 0.006;
            noTail.GetInput("n-Heptane").Value = 0.004;
            noTail.GetInput("Nitrogen").Value = 0.03;
            noTail.GetInput("Carbon dioxide").Value = 0.01;

            var tail = Pick("F108");
            Select(tail, "Tab_Source", "09");
            Select(tail, "Tail", "C6Tail");
            tail.GetInput("Methane").Value = 0.90;
            tail.GetInput("Ethane").Value = 0.05;
            tail.GetInput("C6+").Value = 0.01;
            tail.GetInput("C6").Value = 0.6;
            tail.GetInput("C7").Value = 0.4;
            tail.GetInput("Nitrogen").Value = 0.03;
            tail.GetInput("Carbon dioxide").Value = 0.01;

            Assert.Equal(noTail.GetOutput("Dry_CompressibilityOfGas").Value, tail.GetOutput("Dry_CompressibilityOfGas").Value, 9);
        }
    }
}
