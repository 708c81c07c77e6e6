using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Library;
using Mitevik.UnitConverter;
using Xunit;

namespace StackTests
{
    /// <summary>
    /// The uncertainty modules and blocks (007/008) as the program reaches them.
    /// </summary>
    public class UncertaintyTests
    {
        [Fact]
        public void ModuleWithInputsSetGivesItsExpandedUncertaintyAndFillsItsTables()
        {
            var module = new UN110();

            module.GetInput("qm").Value = 10000; // kg/hr

            // The module's own input reaches its coriolis block before the results are read.
            Assert.Equal(10000, module.GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.KgPerhr], 6);
            double expanded = module.GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr];
            double relative = module.GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent];
            Assert.True(expanded > 0);
            Assert.Equal(expanded / 10000 * 100, relative, 6);

            Assert.Contains(module.InputTables, t => t.Name == "Mass flow rate" && t.Table.Rows.Count > 1);
            Assert.Equal(new[] { "Mass flow rate", "Standard volume flow rate" },
                module.OutputTable.Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]));
        }

        [Fact]
        public void BlockLibraryListsBlocksAndCreatesOneByName()
        {
            var library = new BlockLibrary(true);

            Assert.Contains(library.AllBlocksList, b => b.Key == "BL805" && b.Value == BL805.CalcTitle);
            var block = library.CreateInstance("BL805", "Water meter", string.Empty);
            Assert.IsType<BL805>(block);
            Assert.Equal("Water meter", block.Title);
            Assert.Equal("BL805", block.BlockIDKey);
        }

        [Fact]
        public void FormulaOfAModuleReadBackGivesTheSameOptionsAndInputs()
        {
            var module = new UN110();
            module.GetOptionGroup("PressureUnits").GetOption("Gauge").Value = true;
            module.GetInput("GaugePressure").Value = 12.5;
            module.GetInput("qm").Units = MassPerTimeUnits.tonnePerhr;
            module.GetInput("qm").Value = 7.25;

            var formula = CommonFunctions.ConvertModuleToFormula(module);
            var copy = CommonFunctions.ConfigureModuleFromFormula(formula, new UN110());

            Assert.True(copy.GetOptionGroup("PressureUnits").GetOption("Gauge").BoolValue);
            Assert.False(copy.GetOptionGroup("PressureUnits").GetOption("Absolute").BoolValue);
            Assert.Equal(12.5, copy.GetInput("GaugePressure").Value);
            Assert.Equal(MassPerTimeUnits.tonnePerhr, copy.GetInput("qm").Units);
            Assert.Equal(7.25, copy.GetInput("qm").Value);
            Assert.Equal(formula, CommonFunctions.ConvertModuleToFormula(copy));
        }

        private const string GenericVortexJson = @"{
  ""SelectedCalc"": ""UN-990"", ""CalcTitle"": ""Water vortex (generic)"", ""LibraryGroups"": [ ""Vortex Meter"" ],
  ""Settings"": {
    ""Blocks"": [ { ""BlockRef"": ""BL805"", ""BlockTitle"": ""Water meter"", ""BlockIDKey"": ""BL805"" } ],
    ""UNCSettings"": [ {
      ""Id"": ""Vol"", ""Title"": ""Volume flow rate"",
      ""Output1"": { ""Name"": ""VolFlowRate"", ""ValueBlockId"": ""BL805"", ""ValueId"": ""VolFlowRate"", ""UnitType"": ""Mitevik.UnitConverter.VolumePerTimeUnits"", ""Unit"": ""m3perhr"" },
      ""Output2"": { ""Name"": ""VolExpAbsUnc"", ""ValueBlockId"": ""BL805"", ""ValueId"": ""VolExpAbsUnc"", ""UnitType"": ""Mitevik.UnitConverter.VolumePerTimeUnits"", ""Unit"": ""m3perhr"" },
      ""Output3"": { ""Name"": ""VolExpRelUnc"", ""ValueBlockId"": ""BL805"", ""ValueId"": ""VolExpRelUnc"", ""UnitType"": ""Mitevik.UnitConverter.FactorUnits"", ""Unit"": ""PerCent"" } } ]
  }
}";

        [Fact]
        public void GenericModuleBuiltFromItsJsonComputes()
        {
            // The library reads each generic module from its JSON file in the Generics folder.
            System.IO.Directory.CreateDirectory(UncertaintyGenerics.Folder);
            var file = System.IO.Path.Combine(UncertaintyGenerics.Folder, "UN-990.json");
            System.IO.File.WriteAllText(file, GenericVortexJson);
            UN999 module;
            try
            {
                var library = new UncertaintyLibrary();
                Assert.Contains(library.CalculationGroups.Single(g => g.Name == "Vortex Meter").CalculationDetails, d => d.CRef == "UN-990");
                var detail = (CalculationDetail)library.AllCalculations.Single(d => d.CRef == "UN-990");
                detail.CheckLicence();
                module = Assert.IsType<UN999>(detail.CreateInstance());
            }
            finally
            {
                System.IO.File.Delete(file);
            }
            var block = module.Blocks.Single(b => b.BlockIDKey == "BL805");
            block.GetInput("Velocity").Value = 2; // m/s

            Assert.Equal("Water vortex (generic)", module.Title);
            var entry = module.UncertaintyOutputs.Single(e => e.Key == "Volume flow rate").Value;
            Assert.Same(block.GetOutput("VolFlowRate"), entry.Value);
            Assert.Equal(VolumePerTimeUnits.m3perhr, entry.Value.Units);
            double flow = entry.Value.Value;
            Assert.True(flow > 0);
            Assert.Equal(entry.AbsoluteUncertaintyExpanded.Value / flow * 100, entry.RelativeUncertaintyExpanded.OutputUnit[FactorUnits.PerCent], 6);
            Assert.Equal("Volume flow rate", module.OutputTable.Rows[0][0]);
        }

        [Theory]
        [InlineData("UN-303")] // orifice
        [InlineData("UN-110")] // coriolis
        [InlineData("UN-213")] // turbine
        [InlineData("UN-417")] // ultrasonic
        [InlineData("UN-323")] // venturi
        [InlineData("UN-502")] // cone
        [InlineData("UN-807")] // vortex
        [InlineData("UN-501")] // electromagnetic
        [InlineData("UN-431")] // positive displacement
        [InlineData("M001")]   // instrument
        public void EachMeterFamilyGivesAnExpandedUncertainty(string reference)
        {
            var calculation = (Mitevik.UncertaintyPlus.Model.UncertaintyCalculation)new CompositeLibrary().CreateInstance(reference);
            // BL001's transmitter tables are not in the repository: its pressure uncertainty is
            // user-entered here.
            foreach (var transmitter in calculation.Blocks.OfType<BL001>())
            {
                transmitter.GetOptionGroup("Uncertainty").GetOption("User").Value = true;
            }
            // A differential pressure within the DP transmitters' default span (500 Pa).
            var diffPressure = calculation.Inputs.Cast<Input>().FirstOrDefault(i => i.Id == "DiffPressure");
            if (diffPressure != null)
            {
                diffPressure.Units = PressureUUnits.Pa;
                diffPressure.Value = 300;
            }
            var first = calculation.UncertaintyOutputs.First().Value;

            double value = first.Value.Value;
            double expanded = first.AbsoluteUncertaintyExpanded.OutputUnit[first.Value.Units];
            double relative = first.RelativeUncertaintyExpanded.OutputUnit[FactorUnits.PerCent];
            Assert.True(value > 0 && expanded > 0 && relative > 0, $"{first.Value.Id} = {value}, U = {expanded}, U% = {relative}");
        }

        [Fact]
        public void LiquidCoriolisReadsItsMeterTableInKilogramsPerHour()
        {
            var module = (Mitevik.UncertaintyPlus.Model.UncertaintyCalculation)new CompositeLibrary().CreateInstance("UN-114");
            module.GetInput("qm").Units = MassPerTimeUnits.KgPers;
            module.GetInput("qm").Value = 10; // 36 t/h on the default CMF300 (272,000 kg/h, zero stability 6.8 kg/h)

            // Elite accuracy 0.1 % + 6.8 / 36,000 of reading, with the calibration terms: about 0.2 %.
            var gross = module.UncertaintyOutputs.First(e => e.Key == "Gross mass flow rate").Value;
            Assert.InRange(gross.RelativeUncertaintyExpanded.OutputUnit[FactorUnits.PerCent], 0.15, 0.3);
        }

        [Fact]
        public void LevelNotMeasuredAfterChoosingAPressureTransmitterIsTheEnteredLevel()
        {
            var block = new B018();
            block.GetOptionGroup("TransType").GetOption("PT").Value = true;
            block.GetOptionGroup("MS").GetOption("NM").Value = true;
            block.GetInput("LvL").Value = 4.11; // m

            Assert.Equal(4.11, block.GetOutput("Level").OutputUnit[LengthUnits.m], 6);
        }

        [Fact]
        public void WaterCutExpandedUncertaintyFollowsTheCoverageFactor()
        {
            var block = new B040();
            double atTwo = block.GetOutput("ExpRelUnc").Value;
            block.GetInput("KFactor").Value = 3;

            Assert.Equal(atTwo * 1.5, block.GetOutput("ExpRelUnc").Value, 9);
        }

        [Fact]
        public void LiquidStandardDensityByTheIpMethodAtSixtyFahrenheitIsBelowThatAtFifteenCelsius()
        {
            var block = new B016();
            block.GetOptionGroup("Calc").GetOption("IP").Value = true;
            block.GetInput("pd").Value = 800; // kg/m³ at the densitometer, 30 °C
            block.GetInput("Td").Value = 30;
            block.GetInput("Tm").Value = 30;
            double at15 = block.GetOutput("StdDen").Value;

            // 60 °F (15.56 °C) is the warmer base, so the oil is less dense there.
            block.GetOptionGroup("StdTemp").GetOption("60").Value = true;
            double at60 = block.GetOutput("StdDen").Value;
            Assert.InRange(at15 - at60, 0.1, 1);
        }

        [Fact]
        public void NetOilMassUncertaintyIncludesTheOilCorrectionFactors()
        {
            var block = new B402();
            block.GetInput("U_Cplmo").Value = 0;
            block.GetInput("U_Ctlmo").Value = 0;
            double withoutFactors = block.GetOutput("MassNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent];

            // Each factor carries 0.05 % (k = 2) straight into the mass of oil.
            block.GetInput("U_Cplmo").Value = 0.05;
            block.GetInput("U_Ctlmo").Value = 0.05;
            Assert.Equal(System.Math.Sqrt(withoutFactors * withoutFactors + 2 * 0.05 * 0.05),
                block.GetOutput("MassNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent], 4);
        }

        [Fact]
        public void GasUltrasonicEnergyFlowAtSixtyFahrenheitHasTheGasHeatingValue()
        {
            var module = (Mitevik.UncertaintyPlus.Model.UncertaintyCalculation)new CompositeLibrary().CreateInstance("M201");
            var transmitter = module.Blocks.OfType<B001>().Single();
            transmitter.GetOptionGroup("Uncertainty").GetOption("User").Value = true;
            transmitter.GetInput("UPress").Value = 0.01; // bar
            // AGA 5 at 60 °F (the SI reference temperatures need the ISO 6976 tables).
            module.Blocks.OfType<B010>().Single().GetOptionGroup("B010_StdTempOptnGp").GetOption("60FOptn").Value = true;

            var energy = module.UncertaintyOutputs.Single(e => e.Key == "Energy flow rate").Value;
            var standard = module.UncertaintyOutputs.Single(e => e.Key == "Standard volume flow rate").Value;
            // Natural gas: some 35-45 MJ per standard m³, at 1.01325 bar base pressure.
            double heatingValue = energy.Value.OutputUnit[EnergyPerTimeUnits.MJperhr] / standard.Value.OutputUnit[StandardVolumePerTimeUnits.m3perhr];
            Assert.InRange(heatingValue, 35, 45);
            // The line-pressure sensitivity is taken in the unit of the pressure it is given.
            Assert.InRange(energy.RelativeUncertaintyExpanded.OutputUnit[FactorUnits.PerCent], 0.3, 2);
        }

        /// <summary>
        /// The ECF block with ASTM D3588 standard density, which takes no hydrogen, gives hydrogen a
        /// coefficient of 0 after moving it in AGA 5; the line pressure and temperature
        /// coefficients read later are those of the entered gas, whatever hydrogen's uncertainty.
        /// </summary>
        [Fact]
        public void EcfPressureAndTemperatureCoefficientsDoNotDependOnTheUncertaintyOfAComponentTheDensityLacks()
        {
            B010 Block(double hydrogenUncertainty)
            {
                var block = new B010();
                block.GetOptionGroup("B010_StdTempOptnGp").GetOption("60FOptn").Value = true;
                block.GetOptionGroup("CalcStdDensity").GetOption("ASTM").Value = true;
                block.GetInput("LinePress").Value = 50; // bar
                block.GetInput("LineTemp").Value = 20; // °C
                block.GetInput("B010_U_press").Units = PressureUUnits.bar;
                block.GetInput("B010_U_press").Value = 0.1;
                block.GetInput("B010_U_temp").Value = 0.5; // K
                block.GetInput("Methane").Value = 0.9;
                block.GetInput("Ethane").Value = 0.05;
                block.GetInput("Hydrogen").Value = 0.05;
                block.GetInput("MolHydrogen").Value = hydrogenUncertainty;
                return block;
            }
            B010 without = Block(0), with = Block(0.01); // 1 % (k = 2)

            Assert.Equal(0, with.GetOutput("B010_c15").Value);
            Assert.Equal(without.GetOutput("B010_c22").Value, with.GetOutput("B010_c22").Value, 12);
            Assert.Equal(without.GetOutput("B010_c23").Value, with.GetOutput("B010_c23").Value, 12);
        }

        /// <summary>
        /// The ECF budget table shows the pressure and temperature uncertainties the ECF is worked
        /// from, in the kPa and K their coefficients are per, so its rows combine to the ECF's
        /// standard uncertainty.
        /// </summary>
        [Fact]
        public void EcfBudgetRowsCombineToTheStandardUncertainty()
        {
            var block = new B010();
            block.GetOptionGroup("B010_StdTempOptnGp").GetOption("60FOptn").Value = true;
            block.GetInput("LinePress").Value = 50; // bar
            block.GetInput("LineTemp").Value = 20; // °C
            block.GetInput("B010_U_press").Units = PressureUUnits.bar;
            block.GetInput("B010_U_press").Value = 0.1;
            block.GetInput("B010_U_temp").Value = 0.5; // K
            block.GetInput("Methane").Value = 0.95;
            block.GetInput("Ethane").Value = 0.05;
            block.GetInput("MolMethane").Value = 0.002; // 0.2 % (k = 2)

            var rows = block.InputTables.Single().Table.Rows.Cast<System.Data.DataRow>().ToList();
            Assert.Equal("10 kPa", rows.Single(r => (r[0] as string) == "P")[2]);
            Assert.Equal(block.GetOutput("StdAbsECF").OutputUnit[EnergyPerVolumeUnits.MJperm3], System.Convert.ToDouble(rows.Last()[7]), 9);
        }

        /// <summary>
        /// Vortex meter with its energy factor in kWh/m³: at 10 kWh/m³ (36 MJ/m³) the energy flow
        /// is the volume flow in m³/h times 36 MJ/h.
        /// </summary>
        [Fact]
        public void VortexEnergyFlowIsVolumeFlowTimesTheEnergyFactorInKilowattHours()
        {
            var block = new BL803();
            block.GetInput("ECF").Value = 10; // kWh/m³

            double volume = block.GetOutput("VolFlowRate").OutputUnit[VolumePerTimeUnits.m3perhr];
            Assert.Equal(volume * 36, block.GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.MJperhr], 6);
        }

        /// <summary>
        /// AGA 3 below β = 0.175: U(Cd) = (0.7 − 1.055·β) % of Cd, here at β = 0.15 and a Reynolds
        /// number at which the low-Reynolds factor is 1.
        /// </summary>
        [Fact]
        public void AgaDischargeCoefficientUncertaintyAtSmallBetaIsAPercentageOfCd()
        {
            Assert.Equal(0.01 * 0.6 * (0.7 - 1.055 * 0.15), CommonFunctions.Fun_U_Cd(0.2, 0.15, 0.6, 0, 1e8, 1, 0), 12);
        }

        /// <summary>
        /// AGA 8 equation-of-state uncertainty: 0.3 % up to 2500 psi and 0.5 % up to 10000 psi
        /// within their temperature ranges, also where they enclose the narrower band.
        /// </summary>
        [Theory]
        [InlineData(13.8e6, 288.15, 0.003)]
        [InlineData(5e6, 400, 0.005)]
        [InlineData(20e6, 288.15, 0.005)]
        public void Aga8EquationOfStateUncertaintyBands(double pressure, double temperature, double expected)
        {
            Assert.Equal(expected, B005.Calc_U_EOS(pressure, temperature));
        }

        /// <summary>
        /// ISO 5167 orifice for 0.1 ≤ β &lt; 0.2: U(Cd) = (0.7 − β) % of Cd, here at β = 0.15 in a
        /// 300 mm pipe at a high Reynolds number (no small-pipe or low-Reynolds terms).
        /// </summary>
        [Fact]
        public void IsoDischargeCoefficientUncertaintyAtSmallBetaIsAPercentageOfCd()
        {
            Assert.Equal(0.01 * 0.6 * (0.7 - 0.15), B301.Fun_U_Cd(0.3, 0.15, 0.6, 0, 1e8, 0), 12);
        }

        /// <summary>
        /// ISO 5167 orifice in a pipe under 71.12 mm adds 0.9·(0.75 − β)·(2.8 − D/25.4 mm) % of Cd:
        /// in a 50 mm pipe at β = 0.5, on top of the 0.5 %; below Re = 10000 at β > 0.5 another
        /// 0.5 % of Cd.
        /// </summary>
        [Fact]
        public void IsoDischargeCoefficientUncertaintyInASmallPipeAddsTheTermOfItsDiameterInInches()
        {
            Assert.Equal(0.6 * (0.005 + 0.009 * (0.75 - 0.5) * (2.8 - 50 / 25.4)), B301.Fun_U_Cd(0.05, 0.5, 0.6, 0, 1e8, 0), 12);
            Assert.Equal(0.6 * (0.005 + 0.005), CommonFunctions.Fun_U_Cd(0.3, 0.55, 0.6, 0, 5000, 0, 1), 12);
        }

        /// <summary>
        /// The mass budget of the liquid ultrasonic meter carries the volume flow's expanded
        /// uncertainty, in m³/s, the unit it is computed in.
        /// </summary>
        [Fact]
        public void UltrasonicMassBudgetShowsTheVolumeFlowUncertaintyInAVolumeFlowUnit()
        {
            var block = new B202();
            block.GetOutput("MassFlowRate").IsActive = true;
            block.GetInput("Density").Value = 800; // kg/m³

            var row = block.InputTables.Single(t => t.Name == "Mass flow rate").Table.Rows[0];
            Assert.Equal($"{block.GetOutput("VolExpAbsUnc").OutputUnit[VolumePerTimeUnits.m3pers]} m³/s", row[2]);
        }

        /// <summary>
        /// The net oil summary row shows the standard volume flow in the Sm³/hr its label names.
        /// </summary>
        [Fact]
        public void NetOilSummaryShowsTheStandardVolumeFlowInTheUnitOfItsLabel()
        {
            var block = new BL404();

            var row = block.OutputTable.Rows.Cast<System.Data.DataRow>().Single(r => (string)r[0] == "qso");
            Assert.Equal($"{block.GetOutput("StdNetOilFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr]} Sm³/hr", row[2]);
        }

        /// <summary>
        /// The water turbine summary row shows the standard volume flow in the unit its label
        /// names.
        /// </summary>
        [Fact]
        public void WaterTurbineSummaryShowsTheStandardVolumeFlowInTheUnitOfItsLabel()
        {
            var block = new B410();
            block.GetInput("Density").Value = 998; // kg/m³
            block.GetInput("StdDensity").Value = 999;

            var row = block.OutputTable.Rows.Cast<System.Data.DataRow>().Single(r => (string)r[0] == "qs");
            Assert.Equal($"{block.GetOutput("StdFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3pers]} Sm³/s", row[2]);
        }

        /// <summary>
        /// The gas flow rate energy budget closes on the energy flow's standard uncertainty in the
        /// MJ/hr its label names.
        /// </summary>
        [Fact]
        public void FlowRateEnergyBudgetTotalIsTheEnergyUncertaintyInItsLabel()
        {
            var block = new BL803();

            var rows = block.InputTables.Single(t => t.Name == "Energy flow rate").Table.Rows;
            var total = ((string)rows[rows.Count - 1][7]).Split(' ');
            Assert.Equal("MJ/hr", total[1]);
            Assert.Equal(block.GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.MJperhr], double.Parse(total[0]), 6);
        }

        /// <summary>
        /// The wet gas orifice gives the corrected gas mass flow's relative uncertainty as its
        /// expanded uncertainty over the flow they are shown with, in the same units.
        /// </summary>
        [Fact]
        public void WetGasOrificeCorrectedMassRelativeUncertaintyIsTheExpandedOverTheFlow()
        {
            var block = new BL302();
            block.GetInput("Pressure").Value = 50; // bar
            block.GetInput("DiffPressure").Value = 200; // mbar

            Assert.Equal(block.GetOutput("CorrMassFlow").OutputUnit, block.GetOutput("CorrMassFlowConverted").OutputUnit, 9);
            double expected = block.GetOutput("CorrMassExpAbsUnc").OutputUnit / block.GetOutput("CorrMassFlowConverted").OutputUnit;
            Assert.Equal(expected, block.GetOutput("CorrMassExpRelUnc").OutputUnit[FactorUnits.Decimal], 9);
        }

        /// <summary>
        /// The wet gas orifice takes the corrected mass flow's expanded uncertainty back to a
        /// standard one with the user's coverage factor: at k = 3 and an exact standard density
        /// the standard volume flow's standard uncertainty is the mass flow's over the density.
        /// </summary>
        [Fact]
        public void WetGasOrificeStandardVolumeUncertaintyUsesTheCoverageFactorGiven()
        {
            var block = new BL302();
            block.GetInput("Pressure").Value = 50; // bar
            block.GetInput("DiffPressure").Value = 200; // mbar
            block.GetInput("KFactor").Value = 3;
            block.GetInput("UStdDensity").Value = 0;

            double expected = block.GetOutput("CorrMassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr] / block.GetInput("StdDensity").InputUnit[StandardDensityUnits.Kgperm3];
            Assert.Equal(expected, block.GetOutput("StdVolStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], 9);
        }

        /// <summary>
        /// The prover block takes the base volume's expanded uncertainty back to a standard one
        /// with the coverage factor it was expanded with, so the prover mass's standard
        /// uncertainty is the same at k = 3 as at k = 2 (0.4899 kg for 2 m³ at 800 kg/m³).
        /// </summary>
        [Fact]
        public void ProverMassStandardUncertaintyIsTheSameAtAnyCoverageFactor()
        {
            var block = new BL702();
            double atK2 = block.GetOutput("U_Pr_Massstd").OutputUnit[MassUnits.Kg];
            block.GetInput("KFactor").Value = 3;

            Assert.Equal(atK2, block.GetOutput("U_Pr_Massstd").OutputUnit[MassUnits.Kg], 9);
            Assert.Equal(3 * atK2, block.GetOutput("U_Pr_Mass").OutputUnit[MassUnits.Kg], 9);
        }

        /// <summary>
        /// Gas density from molecular weight at its default 11 bar ± 0.3 bar: the pressure alone
        /// gives the line density some 2.7 % (k = 2).
        /// </summary>
        [Fact]
        public void GasDensityFromMolecularWeightCarriesThePressureUncertaintyIntoTheLineDensity()
        {
            var block = new BL031();

            Assert.InRange(block.GetOutput("ExpRelLineDensity").OutputUnit[FactorUnits.PerCent], 2.5, 3.5);
        }

        /// <summary>
        /// Gas density from molecular weight takes the temperature uncertainty as a difference,
        /// the way the gas modules pass BL003's result to it: 0.4 K is 0.4 °C.
        /// </summary>
        [Fact]
        public void GasDensityFromMolecularWeightReadsTheTemperatureUncertaintyInKelvinAsInCelsius()
        {
            var block = new BL031();
            double inCelsius = block.GetOutput("ExpAbsLineDensity").Value;

            block.GetInput("UTemp").Units = TemperatureDifferenceUnits.Kelvin;
            Assert.Equal(inCelsius, block.GetOutput("ExpAbsLineDensity").Value, 9);
        }

        /// <summary>
        /// Gas density from molecular weight, ρ = P·MW/(Z·R·T), has d(ρ)/dR = −ρ/R in both
        /// budgets: at its defaults −7.7527/8.3145 = −0.932 (line) and −0.7444/8.3145 = −0.0895
        /// (base) per J/(mol·K).
        /// </summary>
        [Fact]
        public void GasDensityFromMolecularWeightTakesTheGasConstantSensitivityAsMinusDensityOverR()
        {
            var block = new BL031();
            double r = block.GetConstant("R").Unit[EnergyPerMolePerTemperatureUnits.JpermolperK];

            var line = block.InputTables.Single(t => t.Name == "Line Density").Table.Rows;
            var std = block.InputTables.Single(t => t.Name == "Standard Density").Table.Rows;
            Assert.Equal(-block.GetOutput("LineDensity").Value / r, System.Convert.ToDouble(line[3][6]), 6);
            Assert.Equal(-block.GetOutput("BaseDensity").Value / r, System.Convert.ToDouble(std[1][6]), 6);
        }

        /// <summary>
        /// Gas density from molecular weight has d(ρ)/dP = MW/(Z·R·T) = ρ/P: at its defaults
        /// 7.7527 kg/m³ at 11.01325 bar, 0.70395 kg/m³ per bar.
        /// </summary>
        [Fact]
        public void GasDensityFromMolecularWeightTakesThePressureSensitivityAsDensityOverPressure()
        {
            var block = new BL031();

            var line = block.InputTables.Single(t => t.Name == "Line Density").Table.Rows;
            Assert.Equal(block.GetOutput("LineDensity").Value / 11.01325, System.Convert.ToDouble(line[0][6]), 6);
        }

        /// <summary>
        /// The flare USM block takes its calibration temperature uncertainty as a difference: the
        /// default 0.2 °C (normal, k = 2) adds 2·3·TC/Ctsm·Gvol·0.1 K to the gross volume's
        /// expanded uncertainty in quadrature, about 0.0000274 m³/s on 4.18 m³/s.
        /// </summary>
        [Fact]
        public void FlareUsmCalibrationTemperatureUncertaintyIsADifference()
        {
            var block = new BL208();
            block.GetOptionGroup("M_Factor_Option").GetOption("No").Value = true;
            double gvol = block.GetOutput("Gvol").OutputUnit[VolumePerTimeUnits.m3pers];
            double withTcal = block.GetOutput("Gvol_U_abs").OutputUnit[VolumePerTimeUnits.m3pers];
            block.GetInput("U_Tcal").Value = 0;
            double withoutTcal = block.GetOutput("Gvol_U_abs").OutputUnit[VolumePerTimeUnits.m3pers];

            double ctsm = 1 + 3 * 1.093E-5 * (20 - 15);
            double expected = 2 * 3 * 1.093E-5 / ctsm * gvol * 0.1;
            Assert.Equal(expected, System.Math.Sqrt((withTcal * withTcal) - (withoutTcal * withoutTcal)), 10);
        }

        /// <summary>
        /// The coriolis standard volume budget shows the mass flow's uncertainty in the kg/hr it
        /// is converted to, whatever unit the mass flow is entered in.
        /// </summary>
        [Fact]
        public void CoriolisStandardVolumeBudgetShowsTheMassUncertaintyInTheUnitOfItsLabel()
        {
            var block = new BL102();
            block.GetOptionGroup("ShowStdVol").GetOption("Yes").Value = true;
            block.GetInput("qm").Units = MassPerTimeUnits.tonnePerhr;
            block.GetInput("qm").Value = 5;

            var row = block.InputTables.Single(t => t.Name == "Standard volume flow rate").Table.Rows[0];
            Assert.Equal($"{block.GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr]} kg/hr", row[2]);
        }

        /// <summary>
        /// The water vortex block shows its Reynolds number and its accuracy each under its own
        /// id: at the defaults (1000 kg/m³, 100 m/s, 100 mm, 1 cP) Re is 1e7 and the 8800D's
        /// digital accuracy 0.65 %.
        /// </summary>
        [Fact]
        public void WaterVortexBlockGivesItsAccuracyUnderItsOwnId()
        {
            var block = new BL807();

            Assert.Equal(1e7, block.GetIntermediate("Re").Value, 3);
            Assert.Equal(0.65, block.GetIntermediate("Acc").Value, 9);
        }

        /// <summary>
        /// The water vortex block's 8800D with analog output interpolates its accuracy between Re
        /// 5000 and 10000 as the digital output does, then adds the span term: at Re 7500 and a
        /// span of 1500 that is 4 + 0.375 %.
        /// </summary>
        [Fact]
        public void WaterVortexAnalogAccuracyIsInterpolatedBetweenReynolds5000And10000()
        {
            var block = new BL807();
            block.GetOptionGroup("Output_type").GetOption("Analog").Value = true;
            block.GetInput("Velocity").Value = 0.075; // m/s, so Re = 7500

            Assert.Equal(7500, block.GetIntermediate("Re").Value, 6);
            Assert.Equal(4.375, block.GetIntermediate("Acc").Value, 9);
        }

        /// <summary>
        /// The liquid orifice's BS 1042 drain hole term takes the default drain hole of 2 mm
        /// against the 180 mm orifice.
        /// </summary>
        [Fact]
        public void LiquidOrificeDrainHoleTermTakesTheDefaultDrainHoleInMillimetres()
        {
            var block = new BL303();
            block.GetOptionGroup("Drain").GetOption("BS1042").Value = true;

            Assert.Equal(0.55 * System.Math.Pow(2.0 / 180, 2), block.GetOutput("UDrain").OutputUnit[FactorUnits.Decimal], 12);
        }

        /// <summary>
        /// The coriolis net oil block's IP Paper 2 oil density takes the standard temperature the
        /// user chose.
        /// </summary>
        [Fact]
        public void CoriolisNetOilIpPaper2DensityFollowsTheStandardTemperature()
        {
            var block = new BL103();
            block.GetOptionGroup("Calc").GetOption("IPPaper2").Value = true;
            double at15 = block.GetIntermediate("p0_m").OutputUnit;
            block.GetOptionGroup("StdTemp").GetOption("60").Value = true;

            Assert.NotEqual(at15, block.GetIntermediate("p0_m").OutputUnit, 6);
        }

        /// <summary>
        /// The thermal mass meter gives the energy flow as the standard volume flow times the
        /// volumetric calorific value, or the mass flow times the mass calorific value.
        /// </summary>
        [Fact]
        public void ThermalMassMeterEnergyFlowIsTheFlowTimesTheCalorificValue()
        {
            var block = new BL801();
            block.GetInput("qm").Value = 5; // kg/s
            block.GetInput("CVvol").Value = 40; // MJ/m³
            block.GetInput("CVmass").Value = 50; // MJ/kg

            double qs = 5 / block.GetInput("ps").InputUnit[DensityUnits.Kgperm3];
            Assert.Equal(qs, block.GetOutput("StdFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3pers], 6);
            Assert.Equal(qs * 40, block.GetOutput("VolFlowRate").OutputUnit[EnergyPerTimeUnits.MJpers], 6);
            block.GetOptionGroup("CalVal").GetOption("Mass").Value = true;
            Assert.Equal(250, block.GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.MJpers], 6);
        }

        /// <summary>
        /// A block field's value is set from its text in the caller's object, parsed to its type.
        /// </summary>
        [Fact]
        public void BlockFieldValueIsSetFromItsTextInTheCallersObject()
        {
            object flag = false, number = 1.0, other = 3;
            Mitevik.UncertaintyPlus.Library.Models.Util.setValueOfObject(ref flag, "True");
            Mitevik.UncertaintyPlus.Library.Models.Util.setValueOfObject(ref number, "2.5");
            Mitevik.UncertaintyPlus.Library.Models.Util.setValueOfObject(ref other, "x");
            Assert.Equal(new object[] { true, 2.5, "x" }, new[] { flag, number, other });
        }

        /// <summary>
        /// The net oil water cut blocks' API 2004 oil standard density takes the thermal expansion
        /// coefficient the user enters for the User commodity group.
        /// </summary>
        [Fact]
        public void NetOilWaterCutApi2004StandardDensityTakesTheUserThermalExpansionCoefficient()
        {
            var block = new BL112();
            block.GetOptionGroup("ComGroup").GetOption("User").Value = true;
            var sibling = new B112();
            sibling.GetOptionGroup("ComGroup").GetOption("User").Value = true;
            double at1669 = block.GetIntermediate("postd").OutputUnit;
            double siblingAt1669 = sibling.GetIntermediate("postd").OutputUnit;
            block.GetInput("Thermal").Value = 0.0009; // 1/K
            sibling.GetInput("Thermal").Value = 0.0009;

            Assert.NotEqual(at1669, block.GetIntermediate("postd").OutputUnit, 3);
            Assert.NotEqual(siblingAt1669, sibling.GetIntermediate("postd").OutputUnit, 3);
        }

        /// <summary>
        /// The net oil water cut block's budgets show the meter temperature's uncertainty, held
        /// as a difference in K, under the °C its sibling uses, not °F: 0.4007 K is 0.4007 °C.
        /// </summary>
        [Fact]
        public void NetOilWaterCutBudgetsShowTheTemperatureUncertaintyInTheUnitOfItsLabel()
        {
            var block = new BL112();
            string expected = $"{block.GetInput("U_Tm").InputUnit[TemperatureDifferenceUnits.Celcius]} °C";

            Assert.All(block.InputTables, t => Assert.Equal(expected, t.Table.Rows.Cast<System.Data.DataRow>().Single(r => (r[0] as string) == "Tm")[2]));
        }

        /// <summary>
        /// The net oil blocks' API 2004 oil density at the meter takes the thermal expansion
        /// coefficient the user enters for the User commodity group.
        /// </summary>
        [Fact]
        public void NetOilApi2004OilDensityTakesTheUserThermalExpansionCoefficient()
        {
            var block = new BL406();
            block.GetOptionGroup("ComGroup").GetOption("User").Value = true;
            var coriolis = new BL103();
            coriolis.GetOptionGroup("ComGroup").GetOption("User").Value = true;
            double at1669 = block.GetIntermediate("Oil density at meter conditions").OutputUnit;
            double coriolisAt1669 = coriolis.GetIntermediate("p0_m").OutputUnit;
            block.GetInput("Thermal").Value = 0.0009; // 1/°C
            coriolis.GetInput("ThermalExpansionCoefficient").Value = 0.0009;

            Assert.NotEqual(at1669, block.GetIntermediate("Oil density at meter conditions").OutputUnit, 3);
            Assert.NotEqual(coriolisAt1669, coriolis.GetIntermediate("p0_m").OutputUnit, 3);
        }

        /// <summary>
        /// Standard density by ASTM D1298 &amp; D1250 (API 2004) takes the density at 60 °F to 15 °C
        /// with the expansion coefficient of the commodity group selected, or the one the user
        /// enters for User, so its relative uncertainty (U over that density) follows them.
        /// </summary>
        [Fact]
        public void StandardDensityFromApiGravityTakesTheSelectedCommodityGroupAndTheUserThermalExpansionCoefficient()
        {
            var block = new BL042();
            double rho60 = 999.012 * 141.5 / (39 + 131.5);
            System.Func<short, double, double> ctl = (group, alphaUser) =>
                Mitevik.Pelrevo.Calculation.Impl.C251.Calc_Ctl(288.15, Mitevik.Pelrevo.Calculation.Impl.C251.Alpha60(rho60, group, alphaUser));
            double crude = block.GetOutput("U_stdenpc").Value;
            block.GetOptionGroup("ComGroup").GetOption("Lube").Value = true;
            double lube = block.GetOutput("U_stdenpc").Value;
            block.GetOptionGroup("ComGroup").GetOption("User").Value = true;
            block.GetInput("Omega").Value = 0.0009; // 1/K
            double user = block.GetOutput("U_stdenpc").Value;

            Assert.Equal(ctl(5, 0) / ctl(0, 0), crude / lube, 12);
            Assert.Equal(ctl(6, 0.0009) / ctl(0, 0), crude / user, 12);
        }

        /// <summary>
        /// Standard density by ASTM D1298 &amp; D1250 gives its relative uncertainty as U over the
        /// standard density: at API 39 ± 0.5745 (k = 2) 2.7934 kg/m³ of 829.50 kg/m³ at 15 °C,
        /// 0.33676 %.
        /// </summary>
        [Fact]
        public void StandardDensityFromApiGravityGivesItsRelativeUncertaintyAsAPercentOfTheStandardDensity()
        {
            var block = new BL042();
            double rho60 = 999.012 * 141.5 / (39 + 131.5);
            double rhoS = rho60 * Mitevik.Pelrevo.Calculation.Impl.C251.Calc_Ctl(288.15, Mitevik.Pelrevo.Calculation.Impl.C251.Alpha60(rho60, 0, 0));

            Assert.Equal(block.GetOutput("U_stden").Value / rhoS * 100, block.GetOutput("U_stdenpc").OutputUnit[FactorUnits.PerCent], 9);
        }

        /// <summary>
        /// Standard density by ASTM D1298 &amp; D1250 (API 2004) opens at 15 °C alone, so choosing
        /// 20 °C takes the standard density at 293.15 K.
        /// </summary>
        [Fact]
        public void StandardDensityFromApiGravityTakesTwentyDegreesWhenChosen()
        {
            var block = new BL042();
            block.GetOptionGroup("StdTemp").GetOption("20").Value = true;
            double rho60 = 999.012 * 141.5 / (39 + 131.5);
            double rhoS = rho60 * Mitevik.Pelrevo.Calculation.Impl.C251.Calc_Ctl(293.15, Mitevik.Pelrevo.Calculation.Impl.C251.Alpha60(rho60, 0, 0));

            Assert.Equal(block.GetOutput("U_stden").Value / rhoS * 100, block.GetOutput("U_stdenpc").OutputUnit[FactorUnits.PerCent], 9);
            Assert.False(block.GetOptionGroup("StdTemp").GetOption("15").BoolValue);
        }

        /// <summary>
        /// Standard density by ASTM D1298 &amp; D1250 (API 1980) takes the density at 60 °F
        /// (288.71 K) to 15 °C: at API 39, 829.50 kg/m³, so U 2.7934 kg/m³ is 0.3368 %.
        /// </summary>
        [Fact]
        public void StandardDensityFromApiGravityByApi1980TakesTheDensityFromSixtyFahrenheit()
        {
            var block = new BL042();
            block.GetOptionGroup("Calc").GetOption("API1980").Value = true;
            double rho60 = 999.012 * 141.5 / (39 + 131.5);
            double rhoS = rho60 * Mitevik.Pelrevo.Calculation.Impl.C222.Full_CalcCtlm(288.15, 288.70555555555552, rho60, 613.9723, 0, 0);

            Assert.Equal(block.GetOutput("U_stden").Value / rhoS * 100, block.GetOutput("U_stdenpc").OutputUnit[FactorUnits.PerCent], 6);
        }

        /// <summary>
        /// Standard density by ASTM D1298 &amp; D1250 (API 1980) takes the density at 60 °F to
        /// 15 °C with the K0..K2 of the product group selected, so its relative uncertainty (U
        /// over that density) follows the group.
        /// </summary>
        [Fact]
        public void StandardDensityFromApiGravityByApi1980TakesTheSelectedProductGroup()
        {
            var block = new BL042();
            block.GetOptionGroup("Calc").GetOption("API1980").Value = true;
            double rho60 = 999.012 * 141.5 / (39 + 131.5);
            double crude = block.GetOutput("U_stdenpc").Value;
            block.GetOptionGroup("ProductGroup").GetOption("LubricatingOil").Value = true;
            double lube = block.GetOutput("U_stdenpc").Value;

            Assert.Equal(Mitevik.Pelrevo.Calculation.Impl.C222.Full_CalcCtlm(288.15, 288.70555555555552, rho60, 0, 0.6278, 0)
                / Mitevik.Pelrevo.Calculation.Impl.C222.Full_CalcCtlm(288.15, 288.70555555555552, rho60, 613.9723, 0, 0), crude / lube, 12);
        }

        /// <summary>
        /// Standard density by ASTM D1298 &amp; D1250 shows in its budget each API gravity
        /// uncertainty's standard value, the expanded one over its divisor: 0.2 / 2, 0.5 / 2 and
        /// 0.2 / 2.
        /// </summary>
        [Fact]
        public void StandardDensityFromApiGravityBudgetShowsEachStandardUncertainty()
        {
            var block = new BL042();

            var rows = block.InputTables.Single().Table.Rows;
            Assert.Equal(new[] { 0.1, 0.25, 0.1 }, rows.Cast<System.Data.DataRow>().Select(r => System.Convert.ToDouble(r[5])));
        }

        /// <summary>
        /// The water meter volume budget shows the diameter uncertainty in the mm it is read in,
        /// whatever unit the diameter is entered in.
        /// </summary>
        [Fact]
        public void WaterMeterVolumeBudgetShowsTheDiameterUncertaintyInTheUnitOfItsLabel()
        {
            var block = new BL805();
            block.GetInput("Din").Units = LengthUnits.m;
            block.GetInput("Din").Value = 0.1;

            var row = block.InputTables.Single(t => t.Name == "Volume flow rate").Table.Rows[0];
            Assert.Equal($"{block.GetInput("U_Din").InputUnit[LengthUnits.mm]} mm", row[2]);
        }

        /// <summary>
        /// Gas density from molecular weight shows the molecular weight's and the gas constant's
        /// uncertainties in the kg/mol and J/(mol·K) they are worked in: 0.3 % of 17.5591 kg/kmol
        /// is 5.26773E-05 kg/mol.
        /// </summary>
        [Fact]
        public void GasDensityFromMolecularWeightBudgetShowsTheMolecularWeightUncertaintyInTheUnitOfItsLabel()
        {
            var block = new BL031();

            var rows = block.InputTables.Single(t => t.Name == "Line Density").Table.Rows;
            Assert.Equal($"{0.003 * block.GetInput("MW").InputUnit[MassPerMoleUnits.KgPerMole]} kg/mol", rows[2][2]);
            Assert.Equal($"{9.6e-6} J/mol.K", rows[3][2]);
        }

        /// <summary>
        /// A DP transmitter of no listed maker takes its static pressure effect in % span per bar
        /// and holds it, as the makers' tables do, per 1000 psi (68.95 bar): 0.075 % span/bar is
        /// 5.171 % span per 1000 psi, in the DP and in the flow blocks alike.
        /// </summary>
        [Fact]
        public void UnspecifiedDpTransmitterHoldsItsStaticPressureEffectPerThousandPsi()
        {
            double perThousandPsi = 0.075 * 1000 / 14.50377377302092;
            foreach (Mitevik.UncertaintyPlus.Model.UncertaintyCalculation block in new Mitevik.UncertaintyPlus.Model.UncertaintyCalculation[] { new B002(), new BL002() })
            {
                block.GetOptionGroup("Manufacturer").GetOption("Unspecified").Value = true;
                block.GetInput("Stat_P_eff_span").Value = 0.075;

                Assert.Equal(perThousandPsi, block.GetOutput("inuse[12]").Value, 9);
                Assert.Equal(perThousandPsi, block.GetOutput("inuse[15]").Value, 9);
            }
        }

        /// <summary>
        /// The AGA 8 line density budget shows each component's contribution as its standard
        /// uncertainty (the entered expanded one over its divisor of 2) times its coefficient,
        /// as for pressure and temperature, so the rows combine to the standard total.
        /// </summary>
        [Fact]
        public void LineDensityBudgetComponentRowsCombineToTheStandardUncertainty()
        {
            var block = new B005();
            block.GetInput("Pressure").Units = PressureUUnits.bar;
            block.GetInput("Pressure").Value = 50;
            block.GetInput("Temperature").Value = 300; // K
            block.GetInput("Methane").Value = 0.9;
            block.GetInput("Ethane").Value = 0.1;
            block.GetInput("MolMethane").Value = 0.002; // 0.2 % at k = 2

            var rows = block.InputTables.Single().Table.Rows.Cast<System.Data.DataRow>().Select(r => r[7] as string).Where(c => !string.IsNullOrEmpty(c))
                .Select(c => double.Parse(c.Split(' ')[0])).ToList();
            Assert.Equal(block.GetOutput("StdAbsDensity").OutputUnit[DensityUnits.Kgperm3], rows.Last(), 9);
            Assert.Equal(rows.Last(), System.Math.Sqrt(rows.Take(rows.Count - 1).Sum(u => u * u)), 9);
        }

        /// <summary>
        /// The gas orifice block on the mass calorific value gives the energy flow's uncertainty
        /// from qe = qm·CV: the mass flow's uncertainty times CV and the calorific value's
        /// uncertainty times qm (both at k = 2), not times the standard volume flow.
        /// </summary>
        [Fact]
        public void GasOrificeEnergyUncertaintyOnTheMassCalorificValueTakesTheMassFlow()
        {
            var block = new B301();
            block.GetInput("Pressure").Units = PressureUUnits.bar;
            block.GetInput("Pressure").Value = 50;
            block.GetInput("DiffPressure").Value = 250; // mbar
            block.GetInput("UDiffPress").Value = 1; // mbar
            block.GetInput("Temperature").Value = 20; // °C
            block.GetInput("Density").Value = 40; // kg/m³
            block.GetInput("UDensity").Value = 0.1;
            block.GetInput("StdDensity").Value = 0.8; // kg/m³
            block.GetInput("UStdDensity").Value = 0.002;
            block.GetInput("CVmass").Value = 50; // MJ/kg
            block.GetInput("UMassCal").Value = 0.5;
            block.GetOptionGroup("CalVal").GetOption("Mass").Value = true;

            double qm = block.GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.KgPers];
            double uqm = block.GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPers];
            Assert.Equal(System.Math.Sqrt(System.Math.Pow(50 * uqm, 2) + System.Math.Pow(qm * 0.5, 2)),
                block.GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers], 6);

            var rows = block.InputTables.Single(t => t.Name == "Energy flow rate").Table.Rows.Cast<System.Data.DataRow>();
            Assert.Equal("U(Qm)", rows.First()[0]);
            Assert.Equal(block.GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers] / 2, double.Parse(((string)rows.Last()[7]).Split(' ')[0]), 6);
        }

        /// <summary>
        /// The gas orifice block gives the energy flow as the mass flow times the mass calorific
        /// value, and its relative uncertainty as the expanded over that flow.
        /// </summary>
        [Fact]
        public void GasOrificeEnergyFlowIsTheMassFlowTimesTheCalorificValue()
        {
            var block = new B301();
            block.GetInput("Pressure").Units = PressureUUnits.bar;
            block.GetInput("Pressure").Value = 50;
            block.GetInput("DiffPressure").Value = 250; // mbar
            block.GetInput("Temperature").Value = 20; // °C
            block.GetInput("Density").Value = 40; // kg/m³
            block.GetInput("StdDensity").Value = 0.8; // kg/m³
            block.GetInput("CVmass").Value = 50; // MJ/kg
            block.GetInput("UMassCal").Value = 0.5;
            block.GetOptionGroup("CalVal").GetOption("Mass").Value = true;

            double qe = block.GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.MJpers];
            Assert.Equal(block.GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.KgPers] * 50, qe, 6);
            Assert.Equal(block.GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers] / qe * 100,
                block.GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent], 9);
        }
    }
}
