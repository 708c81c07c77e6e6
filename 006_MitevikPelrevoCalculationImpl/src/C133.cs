/*
 * Computes a corrected liquid or gas density from a densitometer's time period and calibration
 * constants. It then applies the temperature, pressure, temperature-pressure coupling,
 * velocity-of-sound (VOS) and upstream corrections chosen through option groups. The Init methods
 * register option groups, inputs, intermediates and outputs with the base class, and
 * InitActivations ties each of them to the options that switch it on. Each intermediate and output
 * is backed by a private method that reads other inputs and intermediates by their string names,
 * so UncorrDensity feeds the temperature, pressure and gas corrections in turn. The public static
 * Calc_ methods hold the formulas on plain doubles, while the private methods gather values and
 * pick branches; gas upstream correction hands its density to the contained C150 instance and
 * returns that instance's Rho1 output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Density Computation – Micro Motion - C133
    /// </summary>
    public class C133 : Calculation
    {
        public const string CalcTitle = "Density Computation - Micro Motion";
        public const string CalcCRef = "C133";
        public const string CalcFRef = null;
        public const string CalcKRef = "K149";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "21/10/2012";

        /// <summary>
        /// One instance per C133. Its Process and Correction option groups and its P1, DP, Exp, T1,
        /// T3, Z1 and Zrho inputs are fetched from it and registered here, and GasDensityOutput
        /// writes its Rho input and reads its Rho1 output.
        /// </summary>
        private C150 c150 = new C150();   // For mass flow computation


        public C133()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes DateTime.Parse read the string day-first, so the month and
            // day are not swapped as they would be under a US culture.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Set to kg/m³ so that it matches the DensityUnits.Kgperm3 used by every density
            // intermediate here, because GasDensityOutput assigns a kg/m³ figure straight into
            // this input's Value.
            c150.GetInput("Rho").Units = DensityUnits.Kgperm3;

        }

        /// <summary>
        /// Fluid is the master radio group. The other groups and options are created with a
        /// trailing false that leaves them disabled, as the inline comments note, until
        /// InitActivations turns them on for the chosen fluid and sub-options. Option and group
        /// names given here are the keys used by every later GetOptionGroup and GetOption lookup,
        /// so they must match exactly.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup group = AddOptionGroup(OptionGroupType.Radio, "Fluid");
            group.AddOption("Liquid", true);
            group.AddOption("Gas", false);

            group = AddOptionGroup(OptionGroupType.MultipleOption, "Correct For");
            group.AddOption("Temperature", false);
            group.AddOption("Pressure", false, false);   // Disabled unless liquid selected
            group.AddOption("VOS", false, false, "Velocity of sound");   // Disabled unless gas selected
            group.AddOption("Upstream", false, false, "Upstream conditions");   // Disabled unless gas selected

            // UseC switches the liquid pressure correction from Calc_Cp to Calc_Cp_New, which adds
            // the quadratic K20C and K21C terms.
            group = AddOptionGroup(OptionGroupType.MultipleOption, "AddConstants", "Revised pressure constants", false);
            group.AddOption("UseC", false, true, "Use K20C and K21C");

            // Read only by GetUnitsOptionValue, and only when Liquid is selected: Metric maps to
            // 0, US to 1 and KPA to 2. This code then picks the pressure scale factor and the
            // ×1000 density scaling in the Calc_ methods.
            group = AddOptionGroup(OptionGroupType.Radio, "Units", "Calibration certificate units", false);
            group.AddOption("Metric", true, true, "bar and °C");
            group.AddOption("US", false, true, "psi and °F");
            group.AddOption("KPA", false, true, "kPa and °C");

            // Apply is consulted only inside the UseC branch of LiquidDensityOutput, so coupling
            // has no effect without the revised constants.
            group = AddOptionGroup(OptionGroupType.MultipleOption, "TempCoupling", "Temperature-pressure coupling", false);
            group.AddOption("Apply", false);

            // Pd routes GasDensityOutput through PdDensityOutput, and User routes it through
            // UserGasDensityOutput.
            group = AddOptionGroup(OptionGroupType.Radio, "VOS", false);  // Disabled unless gas selected
            group.AddNamedOption("Pd", "P/D method", true);
            group.AddNamedOption("User", "User gas", false);

            // Nitrogen and Argon choose a column of nitrogenArgosGasConstants. Other instead takes
            // the calibration gas constant from the CalibrationGasConstant group below.
            group = AddOptionGroup(OptionGroupType.Radio, "CalibrationGas", "Calibration Gas", false);  // Disabled unless gas selected
            group.AddNamedOption("Nitrogen", "Nitrogen", true);
            group.AddNamedOption("Argon", "Argon", false);
            group.AddNamedOption("Other", "Other", false);

            group = AddOptionGroup(OptionGroupType.Radio, "MeasuredGasRatio", "Measured Gas Ratio", false);
            group.AddNamedOption("User", "User Entered", true);
            group.AddNamedOption("Calculated", "Calculated", false);

            // "User Entered" is added with AddOption, and CalibrationGasConstantIntermediate and
            // InitActivations look it up by that exact string. G and SG are looked up by their
            // short names.
            group = AddOptionGroup(OptionGroupType.Radio, "CalibrationGasConstant", "Calibration Gas Constant", false);
            group.AddOption("User Entered", true);
            group.AddNamedOption("G", "Calculated from ratio (G)", false);
            group.AddNamedOption("SG", "Calculated from specific gravity (SG)", false);

            group = AddOptionGroup(OptionGroupType.Radio, "MeasuredGasVOS", "VOS of Measured Gas", false);
            group.AddNamedOption("User", "User Entered", true);
            group.AddNamedOption("Calculated", "Calculated", false);

            group = AddOptionGroup(OptionGroupType.Radio, "CalibrationGasVOS", "VOS of Calibration Gas", false);
            group.AddNamedOption("User", "User Entered", true);
            group.AddNamedOption("Calculated", "Calculated", false);

            // 7810, 7811 and 7812 become indexes 0–2 into transducerTypeConstants in
            // PdDensityOutput, and Other makes it read the K input instead.
            group = AddOptionGroup(OptionGroupType.Radio, "TransducerType", "Transducer Type", false);
            group.AddOption("7810", true);
            group.AddOption("7811", false);
            group.AddOption("7812", false);
            group.AddOption("Other", false);

            // Distinct from the CalibrationGas group above, despite the same caption. This group
            // serves the P/D method and selects the row of calculatedCalibratedGasConstants:
            // Nitrogen 0, Nitrogen2 1, Methane 2, Argon 3.
            group = AddOptionGroup(OptionGroupType.Radio, "CalGas", "Calibration Gas", false); // Disabled unless gas selected
            group.AddNamedOption("Nitrogen", "Nitrogen (0-100 kg/m³)", true);
            group.AddNamedOption("Nitrogen2", "Nitrogen (0-400 kg/m³)", false);
            group.AddNamedOption("Methane", "Methane (0-250 kg/m³)", false);
            group.AddNamedOption("Argon", "Argon (0-400 kg/m³)", false);

            // Adds C150's own groups so that the upstream correction's process options appear
            // here. InitActivations enables them only for Gas with Upstream selected.
            AddOptionGroup(c150.GetOptionGroup("Process"), false);
            AddOptionGroup(c150.GetOptionGroup("Correction"), false);
        }

        /// <summary>
        /// Each input's second argument is the key read by GetInput elsewhere, including the
        /// spelling "Nitorgen", which GetNormalisedCompositions and InitActivations use verbatim.
        /// The numeric argument is the starting value, for example 1.01325 for Pden and 0.00236 for
        /// GasConstantC.
        /// </summary>
        protected override void InitInputs()
        {
            AddInput("Inputs", "T", "Time period", 0.0, true, new UTTime(), TimeUnits.s);
            AddInput("Inputs", "VosMeasuredGas", "Velocity of sound of measured gas", 0.0, false, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddInput("Inputs", "VosCalibratedGas", "Velocity of sound of calibration gas", 0.0, false, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddInput("Inputs", "K", "Velocity of sound constant for sensor", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Densitometer Calibration Constants", "K0", 0.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Densitometer Calibration Constants", "K1", 0.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Densitometer Calibration Constants", "K2", 0.0, true, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Temperature", "Tden", "Densitometer", 20.0, false, new UTTemperature(), TemperatureUnits.Kelvin);
            AddInput("Temperature", "Tref", "Reference", 20.0, false, new UTTemperature(), TemperatureUnits.Kelvin);
            AddInput("Temperature Calibration Constants", "K18", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Temperature Calibration Constants", "K19", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Pressure", "Pden", "Densitometer", 1.01325, false, new UTPressure(), PressureUnits.bara);
            AddInput("Pressure", "Pref", "Reference", 1.0, false, new UTPressure(), PressureUnits.bara);
            AddInput("Pressure Calibration Constants", "K20A", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Pressure Calibration Constants", "K20B", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Pressure Calibration Constants", "K20C", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Pressure Calibration Constants", "K21A", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Pressure Calibration Constants", "K21B", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Pressure Calibration Constants", "K21C", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Temperature-Pressure Coupling Calibration Constants", "K22", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Temperature-Pressure Coupling Calibration Constants", "K23", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

            AddInput("User Gas", "TmGas", "Measured gas temperature", 20.0, false, new UTTemperature(), TemperatureUnits.Kelvin);
            AddInput("User Gas", "MeasuredRatio", "Measured gas ratio (G)", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("User Gas", "SGg", "Measured gas specific gravity (SG)", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("User Gas", "RhoOg", "Measured gas ratio of specific heats", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("User Gas", "TcGas", "Calibration gas temperature", 20.0, false, new UTTemperature(), TemperatureUnits.Kelvin);
            AddInput("User Gas", "CalibratedRatio", "Calibration gas ratio (G)", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("User Gas", "SGc", "Calibration gas specific gravity (SG)", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("User Gas", "RhoOc", "Calibration gas ratio of specific heats", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("User Gas", "GasConstantC", "Calibration gas constant (C)", 0.00236, false, new UTScalar(), ScalarUnits.Scalar);

            AddInput("VOS Calibration Constants", "K3", "K3", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("VOS Calibration Constants", "K4", "K4", 0.0, false, new UTScalar(), ScalarUnits.Scalar);

            // GetNormalisedCompositions reads these nine inputs in this order. The table51 arrays
            // are indexed in the same order, so adding or reordering a component here must be
            // mirrored in both places.
            AddInput("Composition", "Methane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Composition", "Ethane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Composition", "Propane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Composition", "i-Butane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Composition", "n-Pentane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Composition", "Hexane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Composition", "Heptane", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Composition", "Nitorgen", "Nitrogen", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Composition", "CO2", "Carbon dioxide", 0.0, false, new UTFactor(), FactorUnits.PerCent);

            // C150's inputs are shown under "Inputs" and are enabled only for Gas with Upstream,
            // through InitActivations.
            AddInput(c150.GetInput("P1"), false, "Inputs");
            AddInput(c150.GetInput("DP"), false, "Inputs");
            AddInput(c150.GetInput("Exp"), false, "Inputs");
            AddInput(c150.GetInput("T1"), false, "Inputs");
            AddInput(c150.GetInput("T3"), false, "Inputs");
            AddInput(c150.GetInput("Z1"), false, "Inputs");
            AddInput(c150.GetInput("Zrho"), false, "Inputs");
        }

        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Each intermediate is bound to the method that computes it. Those methods read each other
        /// through GetIntermediate(name).OutputUnit, so renaming one key means updating every
        /// lookup of it.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Intermediates", "UncorrDensity", "Uncorrected density", UncorrectedDensityIntermediate, true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "TempCorrDensity", "Temperature corrected density", TemperatureDensityIntermediate, false, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Intermediates", "PressCorrDensity", "Pressure corrected density", PressureDensityIntermediate, false, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Corrections", "UserGasCorr", "User gas correction", UserGasCorrectionIntermediate, false, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("User Gas", "CalSpecGrav", "Calibration specific gravity (SG)", CalibrationGasSpecificGravityIntermediate, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("User Gas", "CalGasRatioHeats", "Calibration gas ratio of specific heats", CalibrationGasSpecificHeatsIntermediate, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("User Gas", "CalGasConstant", "Calibration gas constant (C)", CalibrationGasConstantIntermediate, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddIntermediate("User Gas", "CalGasRatio", "Calibration gas ratio (G)", CalibrationGasRatioIntermediate, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("User Gas", "MeasuredGasRatio", "Measured gas ratio (G)", MeasuredGasRatioIntermediate, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("User Gas", "MeasuredGasConstant", "Measured gas constant (C)", MeasuredGasConstantIntermediate, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);

            AddIntermediate("P/D Method", "VosCalibratedGas", "VOS of calibrated gas", VosCalibratedGasIntermediate, false, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddIntermediate("P/D Method", "VosMeasuredGas", "VOS of measured gas", VosMeasuredGasIntermediate, false, new UTVelocity(), VelocityUnits.MetresPerSec);

            // One method serves seven intermediates through the type argument. Types 0–2 (r0, K5,
            // K6) are composition-weighted averages of the table51 columns. Types 3–6 (KA–KD) are
            // the four polynomial coefficients of the CalGas row.
            AddIntermediate("Density Correction Factor", "r0", "γ.o", () => DensityCorrectionFactorIntermediate(0), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Density Correction Factor", "K5", "K5", () => DensityCorrectionFactorIntermediate(1), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Density Correction Factor", "K6", "K6", () => DensityCorrectionFactorIntermediate(2), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Density Correction Factor", "KA", "KA", () => DensityCorrectionFactorIntermediate(3), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Density Correction Factor", "KB", "KB", () => DensityCorrectionFactorIntermediate(4), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Density Correction Factor", "KC", "KC", () => DensityCorrectionFactorIntermediate(5), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Density Correction Factor", "KD", "KD", () => DensityCorrectionFactorIntermediate(6), false, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Both outputs carry the same caption. Liquid activates LiqDensity and Gas activates
        /// GasDensity, so only the one matching the Fluid radio is enabled.
        /// </summary>
        protected override void InitOutputs()
        {
            AddOutput("Outputs", "LiqDensity", "Corrected density", LiquidDensityOutput, false, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "GasDensity", "Corrected density", GasDensityOutput, false, new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// Each Activates call links an option to a group, option, input, intermediate or output.
        /// An optional second argument names one further option, or a list of options, that the
        /// link is tied to as well. Everything referenced here must already have been registered by
        /// the Init methods above, because all lookups are by name.
        /// </summary>
        protected override void InitActivations()
        {
            Option fluid = GetOptionGroup("Fluid").GetOption("Liquid");
            fluid.Activates(GetOptionGroup("Correct For").GetOption("Pressure"));
            fluid.Activates(GetOptionGroup("Units"));
            fluid.Activates(GetOutput("LiqDensity"));

            fluid = GetOptionGroup("Fluid").GetOption("Gas");
            fluid.Activates(GetOptionGroup("Correct For").GetOption("VOS"));
            fluid.Activates(GetOptionGroup("Correct For").GetOption("Upstream"));
            fluid.Activates(GetOutput("GasDensity"));

            Option corrFor = GetOptionGroup("Correct For").GetOption("VOS");
            // The VOS method group is linked to both the VOS correction option and the Gas fluid
            // option.
            corrFor.Activates(GetOptionGroup("VOS"), GetOptionGroup("Fluid").GetOption("Gas"));

            corrFor = GetOptionGroup("Correct For").GetOption("Upstream");
            corrFor.Activates(GetOptionGroup("Process"), GetOptionGroup("Fluid").GetOption("Gas"));
            // The Correction group and the Exp input are linked to the Isentropic option of C150's
            // Process group, while T1, T3, Z1 and Zrho are linked to Isenthalpic.
            corrFor.Activates(GetOptionGroup("Correction"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("Process").GetOption("Isentropic") });
            corrFor.Activates(GetInput("P1"), GetOptionGroup("Fluid").GetOption("Gas"));
            corrFor.Activates(GetInput("DP"), GetOptionGroup("Fluid").GetOption("Gas"));
            corrFor.Activates(GetInput("Exp"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("Process").GetOption("Isentropic") });
            corrFor.Activates(GetInput("T1"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("Process").GetOption("Isenthalpic") });
            corrFor.Activates(GetInput("T3"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("Process").GetOption("Isenthalpic") });
            corrFor.Activates(GetInput("Z1"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("Process").GetOption("Isenthalpic") });
            corrFor.Activates(GetInput("Zrho"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("Process").GetOption("Isenthalpic") });

            corrFor = GetOptionGroup("Correct For").GetOption("Temperature");
            corrFor.Activates(GetInput("Tden"));
            corrFor.Activates(GetInput("Tref"));
            corrFor.Activates(GetInput("K18"));
            corrFor.Activates(GetInput("K19"));
            corrFor.Activates(GetIntermediate("TempCorrDensity"));

            corrFor = GetOptionGroup("Correct For").GetOption("Pressure");
            corrFor.Activates(GetOptionGroup("AddConstants"), GetOptionGroup("Fluid").GetOption("Liquid"));
            // TempCoupling is linked to both Liquid and UseC. This mirrors LiquidDensityOutput,
            // which applies Calc_Cpt only inside the UseC branch.
            corrFor.Activates(GetOptionGroup("TempCoupling"), new List<Option> { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("AddConstants").GetOption("UseC") });
            corrFor.Activates(GetInput("Pden"), GetOptionGroup("Fluid").GetOption("Liquid"));
            corrFor.Activates(GetInput("Pref"), GetOptionGroup("Fluid").GetOption("Liquid"));
            corrFor.Activates(GetInput("K20A"), GetOptionGroup("Fluid").GetOption("Liquid"));
            corrFor.Activates(GetInput("K20B"), GetOptionGroup("Fluid").GetOption("Liquid"));
            corrFor.Activates(GetInput("K20C"), new List<Option> { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("AddConstants").GetOption("UseC") });
            corrFor.Activates(GetInput("K21A"), GetOptionGroup("Fluid").GetOption("Liquid"));
            corrFor.Activates(GetInput("K21B"), GetOptionGroup("Fluid").GetOption("Liquid"));
            corrFor.Activates(GetInput("K21C"), new List<Option> { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("AddConstants").GetOption("UseC") });
            // K22, K23, Tden and Tref are needed by Calc_Cpt, so they are also linked here to
            // coupling with UseC, in addition to the plain Temperature links above.
            corrFor.Activates(GetInput("K22"), new List<Option> { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("TempCoupling").GetOption("Apply"), GetOptionGroup("AddConstants").GetOption("UseC") });
            corrFor.Activates(GetInput("K23"), new List<Option> { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("TempCoupling").GetOption("Apply"), GetOptionGroup("AddConstants").GetOption("UseC") });
            corrFor.Activates(GetInput("Tden"), new List<Option> { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("TempCoupling").GetOption("Apply"), GetOptionGroup("AddConstants").GetOption("UseC") });
            corrFor.Activates(GetInput("Tref"), new List<Option> { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("TempCoupling").GetOption("Apply"), GetOptionGroup("AddConstants").GetOption("UseC") });
            // PressCorrDensity is linked to Liquid, Apply and UseC. PressureDensityIntermediate
            // itself always calls Calc_Cp_New whatever UseC holds.
            corrFor.Activates(GetIntermediate("PressCorrDensity"), new List<Option> { GetOptionGroup("Fluid").GetOption("Liquid"), GetOptionGroup("TempCoupling").GetOption("Apply"), GetOptionGroup("AddConstants").GetOption("UseC") });

            corrFor = GetOptionGroup("VOS").GetOption("User");
            corrFor.Activates(GetOptionGroup("CalibrationGas"), GetOptionGroup("Fluid").GetOption("Gas"));
            corrFor.Activates(GetOptionGroup("MeasuredGasRatio"), GetOptionGroup("Fluid").GetOption("Gas"));
            corrFor.Activates(GetInput("TmGas"), GetOptionGroup("Fluid").GetOption("Gas"));
            corrFor.Activates(GetInput("K3"), GetOptionGroup("Fluid").GetOption("Gas"));
            corrFor.Activates(GetInput("K4"), GetOptionGroup("Fluid").GetOption("Gas"));
            corrFor.Activates(GetIntermediate("MeasuredGasRatio"));
            // CalGasRatio gets several links: Argon, Nitrogen, or Other together with G or SG.
            // This covers every case except Other with User Entered, where
            // CalibrationGasConstantIntermediate reads GasConstantC and never reads this ratio.
            corrFor.Activates(GetIntermediate("CalGasRatio"), GetOptionGroup("CalibrationGas").GetOption("Argon"));
            corrFor.Activates(GetIntermediate("CalGasRatio"), GetOptionGroup("CalibrationGas").GetOption("Nitrogen"));
            corrFor.Activates(GetIntermediate("CalGasRatio"), new List<Option> { GetOptionGroup("CalibrationGas").GetOption("Other"), GetOptionGroup("CalibrationGasConstant").GetOption("G") });
            corrFor.Activates(GetIntermediate("CalGasRatio"), new List<Option> { GetOptionGroup("CalibrationGas").GetOption("Other"), GetOptionGroup("CalibrationGasConstant").GetOption("SG") });
            corrFor.Activates(GetIntermediate("MeasuredGasConstant"));
            corrFor.Activates(GetIntermediate("CalGasConstant"));
            corrFor.Activates(GetIntermediate("UserGasCorr"));
            
            corrFor = GetOptionGroup("VOS").GetOption("Pd");
            corrFor.Activates(GetOptionGroup("MeasuredGasVOS"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas") });
            corrFor.Activates(GetOptionGroup("CalibrationGasVOS"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas") });
            corrFor.Activates(GetOptionGroup("TransducerType"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas") });
            corrFor.Activates(GetIntermediate("VosCalibratedGas"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas") });
            corrFor.Activates(GetIntermediate("VosMeasuredGas"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas") });
            // r0, K5 and K6 feed only the calculated measured-gas VOS, and KA–KD feed only the
            // calculated calibration-gas VOS, so each set is linked to its own Calculated option.
            corrFor.Activates(GetIntermediate("r0"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("MeasuredGasVOS").GetOption("Calculated") });
            corrFor.Activates(GetIntermediate("K5"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("MeasuredGasVOS").GetOption("Calculated") });
            corrFor.Activates(GetIntermediate("K6"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("MeasuredGasVOS").GetOption("Calculated") });
            corrFor.Activates(GetIntermediate("KA"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("CalibrationGasVOS").GetOption("Calculated") });
            corrFor.Activates(GetIntermediate("KB"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("CalibrationGasVOS").GetOption("Calculated") });
            corrFor.Activates(GetIntermediate("KC"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("CalibrationGasVOS").GetOption("Calculated") });
            corrFor.Activates(GetIntermediate("KD"), new List<Option> { GetOptionGroup("Fluid").GetOption("Gas"), GetOptionGroup("CalibrationGasVOS").GetOption("Calculated") });
            
            GetOptionGroup("CalibrationGas").GetOption("Other").Activates(GetOptionGroup("CalibrationGasConstant"));

            // The CalGas row selection matters only when the calibration-gas VOS is calculated
            // from the polynomial.
            GetOptionGroup("CalibrationGasVOS").GetOption("Calculated").Activates(GetOptionGroup("CalGas"));

            Option calGas = GetOptionGroup("CalibrationGas").GetOption("Nitrogen");
            calGas.Activates(GetInput("TcGas"));
            calGas.Activates(GetIntermediate("CalSpecGrav"));
            calGas.Activates(GetIntermediate("CalGasRatioHeats"));

            calGas = GetOptionGroup("CalibrationGas").GetOption("Argon");
            calGas.Activates(GetInput("TcGas"));
            calGas.Activates(GetIntermediate("CalSpecGrav"));
            calGas.Activates(GetIntermediate("CalGasRatioHeats"));

            GetOptionGroup("CalibrationGasConstant").GetOption("User Entered").Activates(GetInput("GasConstantC"));

            Option calGas2 = GetOptionGroup("CalibrationGasConstant").GetOption("G");
            calGas2.Activates(GetInput("CalibratedRatio"));
            calGas2.Activates(GetInput("TcGas"));

            Option calGas3 = GetOptionGroup("CalibrationGasConstant").GetOption("SG");
            calGas3.Activates(GetInput("SGc"));
            calGas3.Activates(GetInput("RhoOc"));
            calGas3.Activates(GetInput("TcGas"));

            GetOptionGroup("MeasuredGasRatio").GetOption("User").Activates(GetInput("MeasuredRatio"));

            Option measuredGas = GetOptionGroup("MeasuredGasRatio").GetOption("Calculated");
            measuredGas.Activates(GetInput("SGg"));
            measuredGas.Activates(GetInput("RhoOg"));

            GetOptionGroup("MeasuredGasVOS").GetOption("User").Activates(GetInput("VosMeasuredGas"));
            GetOptionGroup("CalibrationGasVOS").GetOption("User").Activates(GetInput("VosCalibratedGas"));

            GetOptionGroup("TransducerType").GetOption("Other").Activates(GetInput("K"));

            // The calculated measured-gas VOS needs Pden and the full composition for Calc_Cg and
            // the table51 averages.
            Option pdMethod = GetOptionGroup("MeasuredGasVOS").GetOption("Calculated");
            pdMethod.Activates(GetInput("Pden"));
            pdMethod.Activates(GetInput("Methane"));
            pdMethod.Activates(GetInput("Ethane"));
            pdMethod.Activates(GetInput("Propane"));
            pdMethod.Activates(GetInput("i-Butane"));
            pdMethod.Activates(GetInput("n-Pentane"));
            pdMethod.Activates(GetInput("Hexane"));
            pdMethod.Activates(GetInput("Heptane"));
            pdMethod.Activates(GetInput("Nitorgen"));
            pdMethod.Activates(GetInput("CO2"));
        }

        // derive user gas correction - from spreadsheet
        private double UserGasCorrectionIntermediate()
        {
            double stdDensity;
            if (GetOptionGroup("Correct For").GetOption("Temperature").BoolValue)
            {
                stdDensity = UserGasDensityOutput((double)GetIntermediate("TempCorrDensity").OutputUnit)[1];
            }
            else
            {
                stdDensity = UserGasDensityOutput((double)GetIntermediate("UncorrDensity").OutputUnit)[1];
            }

            return stdDensity;
        }

        // derive calibration specific gravity - from spreadsheet
        private double CalibrationGasSpecificGravityIntermediate()
        {
            // Column 0 holds nitrogen and column 1 argon. Any other selection falls back to column
            // 0, but this intermediate is activated only for Nitrogen or Argon.
            short index = 0;
            if (GetOptionGroup("CalibrationGas").GetOption("Argon").BoolValue)
            {
                index = 1;
            }
            return nitrogenArgosGasConstants[0, index];
        }

        //derive calibration gas ratio of specific heats - C149 
        private double CalibrationGasSpecificHeatsIntermediate()
        {
            // Row 1 of the same table holds the ratio of specific heats, using the same
            // nitrogen/argon column choice as the specific gravity.
            short index = 0;
            if (GetOptionGroup("CalibrationGas").GetOption("Argon").BoolValue)
            {
                index = 1;
            }
            return nitrogenArgosGasConstants[1, index];
        }

        private double[] GetNormalisedCompositions()
        {
            // Normalise divides each entry by the total, so the fractions sum to 1; for example,
            // 90 % and 10 % become 0.9 and 0.1. If every composition input is zero, the total is 0
            // and every entry becomes NaN.
            return Normalise(new double[] {   (double)GetInput("Methane").InputUnit,
                                              (double)GetInput("Ethane").InputUnit,
                                              (double)GetInput("Propane").InputUnit,
                                              (double)GetInput("i-Butane").InputUnit,
                                              (double)GetInput("n-Pentane").InputUnit,
                                              (double)GetInput("Hexane").InputUnit,
                                              (double)GetInput("Heptane").InputUnit,
                                              (double)GetInput("Nitorgen").InputUnit,
                                              (double)GetInput("CO2").InputUnit
            });
        }

        // Measured gas ratio - from spreadsheet cond formatting
        private double MeasuredGasRatioIntermediate()
        {
            double ratio;
            if (GetOptionGroup("MeasuredGasRatio").GetOption("Calculated").BoolValue)
            {
                // Gas ratio G = SG / ratio of specific heats. A zero RhoOg produces an infinity or
                // NaN under double arithmetic rather than an exception.
                ratio = ((double)GetInput("SGg").InputUnit / (double)GetInput("RhoOg").InputUnit);
            }
            else
            {
                ratio = (double)GetInput("MeasuredRatio").InputUnit;
            }
            return ratio;
        }

        // derive calibration gas ratio - from spreadsheet cond formatting
        private double CalibrationGasRatioIntermediate()
        {
            double ratio;
            // Other with G takes the entered ratio. Other with SG or User Entered computes
            // SGc/RhoOc. For Nitrogen or Argon the ratio comes from the table, so for nitrogen it
            // is 0.967157 / 1.4 ≈ 0.6908.
            if (GetOptionGroup("CalibrationGas").GetOption("Other").BoolValue)
            {
                if (GetOptionGroup("CalibrationGasConstant").GetOption("G").BoolValue)
                {
                    ratio = (double)GetInput("CalibratedRatio").InputUnit;
                }
                else
                {
                    ratio = ((double)GetInput("SGc").InputUnit / (double)GetInput("RhoOc").InputUnit);
                }
            }
            else
            {
                ratio = ((double)GetIntermediate("CalSpecGrav").OutputUnit / (double)GetIntermediate("CalGasRatioHeats").OutputUnit);
            }
            return ratio;
        }

        // derive the measured gas constant - from spreadsheet
        private double MeasuredGasConstantIntermediate()
        {
            // The gas constant is the ratio divided by the measured gas temperature; a ratio of
            // 0.6 at TmGas 300 gives 0.002. This constant and CalGasConstant form the difference
            // used by Calc_Cug.
            return ((double)GetIntermediate("MeasuredGasRatio").OutputUnit / (double)GetInput("TmGas").InputUnit);
        }

        // derive the calibration gas constant - from spreadsheet
        private double CalibrationGasConstantIntermediate()
        {
            double constant;
            if (GetOptionGroup("CalibrationGas").GetOption("Other").BoolValue
                && GetOptionGroup("CalibrationGasConstant").GetOption("User Entered").BoolValue)
            {
                // The entered constant is used only when Other and User Entered are both selected.
                // Otherwise the constant is the ratio divided by TcGas, for example 0.6908 / TcGas
                // for nitrogen.
                constant = (double)GetInput("GasConstantC").InputUnit;
            }
            else
            {
                constant = ((double)GetIntermediate("CalGasRatio").OutputUnit / (double)GetInput("TcGas").InputUnit);
            }
            return constant;
        }

        // Calibrated gas VOS cell =H30
        private double VosCalibratedGasIntermediate()
        {
            double VOSCGas;
            // Calculated mode evaluates a cubic in the uncorrected density, since it reads
            // UncorrDensity despite the local's name. The coefficients come from the CalGas row,
            // and with no later option selected the row stays 0.
            if (GetOptionGroup("CalibrationGasVOS").GetOption("Calculated").BoolValue)
            {
                short i = 0; // index

                double tempCorrDensity = (double)GetIntermediate("UncorrDensity").OutputUnit;

                OptionGroup optGrp = GetOptionGroup("CalGas");

                if (optGrp.GetOption("Nitrogen2").BoolValue)
                {
                    i = 1;
                }
                else if (optGrp.GetOption("Methane").BoolValue)
                {
                    i = 2;
                }
                else if (optGrp.GetOption("Argon").BoolValue)
                {
                    i = 3;
                }

                double a1 = calculatedCalibratedGasConstants[i, 0];
                double a2 = calculatedCalibratedGasConstants[i, 1];
                double a3 = calculatedCalibratedGasConstants[i, 2];
                double a4 = calculatedCalibratedGasConstants[i, 3];

                double[] kValues = new double[] { a1, a2, a3, a4 };

                // Calc_Cc returns a1 + a2·ρ + a3·ρ² + a4·ρ³. At ρ = 0 that is just a1; at ρ = 10
                // it is a1 + 10·a2 + 100·a3 + 1000·a4.
                VOSCGas = Calc_Cc(tempCorrDensity, kValues);
            }
            else
            {
                VOSCGas = (double)GetInput("VosCalibratedGas").InputUnit;
            }

            return VOSCGas;
        }

        // velocity of sound of measured gas - from spreadsheet
        private double VosMeasuredGasIntermediate()
        {
            double VOSMGas;
            if (GetOptionGroup("MeasuredGasVOS").GetOption("Calculated").BoolValue)
            {
                // Also based on the uncorrected density, so the measured and calibration VOS
                // values are both taken at the same density.
                double tempCorrdDensity = (double)GetIntermediate("UncorrDensity").OutputUnit;

                // Density factor
                double r0 = (double)GetIntermediate("r0").OutputUnit;
                double k5 = (double)GetIntermediate("K5").OutputUnit;
                double k6 = (double)GetIntermediate("K6").OutputUnit;

                double pden = (double)GetInput("Pden").InputUnit;

                // Calc_Cg computes √(r0·Pden/ρ + K5·ρ² + K6·ρ³). An uncorrected density of 0
                // divides by zero, and a negative sum under the root yields NaN.
                VOSMGas = Calc_Cg(r0, pden, tempCorrdDensity, k5, k6);
            }
            else
            {
                VOSMGas = (double)GetInput("VosMeasuredGas").InputUnit;
            }

            return VOSMGas;
        }

        // Cell H16, H17, H18, H21, H22, H23, H24 - same formula
        // type 0 - H16, 1 - H17 & H21, 2 - H18 & H22, 3 - H23 (KA), 4 - H24 (KB), 5 - KC, 6 - KD
        private double DensityCorrectionFactorIntermediate(int type)
        {
            // The composition is re-read and normalised on every call, including types 3–6, which
            // do not use it.
            double ret;
            double[] composition = GetNormalisedCompositions();

            switch (type)
            {
                case 0:
                    ret = Calc_GammaO(composition, table51Column3Data);
                    break;
                case 1:
                    ret = Calc_K(composition, table51Column4Data);
                    break;
                case 2:
                    ret = Calc_K(composition, table51Column5Data);
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                    short i = 0;

                    OptionGroup optGrp = GetOptionGroup("CalGas");

                    if (optGrp.GetOption("Nitrogen2").BoolValue)
                    {
                        i = 1;
                    }
                    else if (optGrp.GetOption("Methane").BoolValue)
                    {
                        i = 2;
                    }
                    else if (optGrp.GetOption("Argon").BoolValue)
                    {
                        i = 3;
                    }

                    double a1 = calculatedCalibratedGasConstants[i, 0];
                    double a2 = calculatedCalibratedGasConstants[i, 1];
                    double a3 = calculatedCalibratedGasConstants[i, 2];
                    double a4 = calculatedCalibratedGasConstants[i, 3];

                    double[] kValues = new double[] { a1, a2, a3, a4 };

                    // Types 3–6 map to coefficient indexes 0–3, so KA is a1 and KD is a4, the same
                    // values VosCalibratedGasIntermediate uses.
                    ret = kValues[type - 3];

                    break;

                default:
                    // Not reached from the lambdas in InitIntermediates, which pass only types 0
                    // to 6.
                    ret = 0;
                    break;
            }

            return ret;
        }

        // Uncorrected density - combines some common computations found in
        // P, Ct, VOS calcs (cell H14's here).
        private double UncorrectedDensityIntermediate()
        {
            double period = (double)GetInput("T").InputUnit;
            double k0 = (double)GetInput("K0").InputUnit;
            double k1 = (double)GetInput("K1").InputUnit;
            double k2 = (double)GetInput("K2").InputUnit;
            // For Gas this is always 0, so Calc_P never applies the US ×1000 scaling to gas.
            int units = GetUnitsOptionValue();

            return Calc_P(period, k0, k1, k2, units);
        }

        // Temperature corrected density - from spreadsheet
        private double TemperatureDensityIntermediate()
        {
            double uncorrectedDensity = (double)GetIntermediate("UncorrDensity").OutputUnit;
            double k18 = (double)GetInput("K18").InputUnit;
            double k19 = (double)GetInput("K19").InputUnit;
            double tden = (double)GetInput("Tden").InputUnit;
            double tref = (double)GetInput("Tref").InputUnit;
            int units = GetUnitsOptionValue();

            // Calc_Ct returns {a, b, corrected density}, and only the corrected density at index 2
            // is used here.
            return Calc_Ct(uncorrectedDensity, k18, k19, tden, tref, units)[2];
        }

        // Pressure corrected density - from spreadsheet
        private double PressureDensityIntermediate()
        {
            // Always uses Calc_Cp_New. When K20C and K21C are 0, its result equals Calc_Cp's,
            // because the added terms vanish.
            double inputDensity;

            if (GetOptionGroup("Correct For").GetOption("Temperature").BoolValue)
            {
                inputDensity = (double)GetIntermediate("TempCorrDensity").OutputUnit;
            }
            else
            {
                inputDensity = (double)GetIntermediate("UncorrDensity").OutputUnit;
            }

            double k20A = (double)GetInput("K20A").InputUnit;
            double k20B = (double)GetInput("K20B").InputUnit;
            double k21A = (double)GetInput("K21A").InputUnit;
            double k21B = (double)GetInput("K21B").InputUnit;
            double pden = (double)GetInput("Pden").InputUnit;
            double pref = (double)GetInput("Pref").InputUnit;

            double k20C = (double)GetInput("K20C").InputUnit;
            double k21C = (double)GetInput("K21C").InputUnit;

            int units = GetUnitsOptionValue();

            return Calc_Cp_New(inputDensity, k20A, k20B, k20C, k21A, k21B, k21C, pden, pref, units);
        }


        // Computed gas density output
        // P, Ct, VOS, GC into a single formula to get the density output
        private double GasDensityOutput()
        {
            // The corrections are applied in a fixed order: the base density
            // (temperature-corrected or not), then either the P/D or the user-gas VOS correction,
            // then the upstream correction. Each step consumes the previous step's result, so
            // reordering them changes the output.
            double outputDensity;
            if (GetOptionGroup("Correct For").GetOption("Temperature").BoolValue)
            {
                outputDensity = (double)GetIntermediate("TempCorrDensity").OutputUnit;
            }
            else
            {
                outputDensity = (double)GetIntermediate("UncorrDensity").OutputUnit;
            }

            // Speed of sound correction method has been selected
            if (GetOptionGroup("Correct For").GetOption("VOS").BoolValue)
            {
                // Pd method
                if (GetOptionGroup("VOS").GetOption("Pd").BoolValue)
                {
                    outputDensity = PdDensityOutput(outputDensity);
                }
                else // User defined method
                {
                    outputDensity = UserGasDensityOutput(outputDensity)[0];
                }
            }

            // Upstream correction has been selected
            if (GetOptionGroup("Correct For").GetOption("Upstream").BoolValue)
            {
                // The write must come before the read so that Rho1 is derived from this density
                // rather than from whatever Rho last held.
                c150.GetInput("Rho").Value = outputDensity;   // Init upstream density from above
                outputDensity = (double)c150.GetOutput("Rho1").OutputUnit;
            }

            return outputDensity;
        }

        // Computed liquid density output
        // P, Ct into a single formula to get the output density (cell D18 here)
        private double LiquidDensityOutput()
        {
            // Temperature correction first, then pressure correction on its result. The pressure
            // step chooses between the linear constants (Calc_Cp) and the revised constants
            // (Calc_Cp_New), with Calc_Cpt optionally applied on top of the revised result.
            double outputDensity;
            if (GetOptionGroup("Correct For").GetOption("Temperature").BoolValue)
            {
                outputDensity = (double)GetIntermediate("TempCorrDensity").OutputUnit;
            }
            else
            {
                outputDensity = (double)GetIntermediate("UncorrDensity").OutputUnit;
            }

            if (GetOptionGroup("Correct For").GetOption("Pressure").BoolValue)
            {
                double k20A = (double)GetInput("K20A").InputUnit;
                double k20B = (double)GetInput("K20B").InputUnit;
                double k21A = (double)GetInput("K21A").InputUnit;
                double k21B = (double)GetInput("K21B").InputUnit;
                double pden = (double)GetInput("Pden").InputUnit;
                double pref = (double)GetInput("Pref").InputUnit;
                int units = GetUnitsOptionValue();

                if (GetOptionGroup("AddConstants").GetOption("UseC").BoolValue)
                {
                    double k20C = (double)GetInput("K20C").InputUnit;
                    double k21C = (double)GetInput("K21C").InputUnit;
                    outputDensity = Calc_Cp_New(outputDensity, k20A, k20B, k20C, k21A, k21B, k21C, pden, pref, units);

                    if (GetOptionGroup("TempCoupling").GetOption("Apply").BoolValue)
                    {
                        double k22 = (double)GetInput("K22").InputUnit;
                        double k23 = (double)GetInput("K23").InputUnit;
                        double tden = (double)GetInput("Tden").InputUnit;
                        double tref = (double)GetInput("Tref").InputUnit;
                        // Coupling is applied on top of the Calc_Cp_New result, using the same
                        // Pden and Pref and the densitometer and reference temperatures.
                        outputDensity = Calc_Cpt(outputDensity, k22, k23, tden, tref, pden, pref, units);
                    }
                }
                else
                {
                    // Without UseC, K20C, K21C and coupling are ignored even if values were
                    // entered.
                    outputDensity = Calc_Cp(outputDensity, k20A, k20B, k21A, k21B, pden, pref, units);
                }
            }

            return outputDensity;
        }

        private int GetUnitsOptionValue()
        {
            // Returns 0 for Gas whatever the Units group holds, because that group is enabled only
            // for Liquid.
            int units = 0;
            if (GetOptionGroup("Fluid").GetOption("Liquid").BoolValue)
            {
                if (GetOptionGroup("Units").GetOption("Metric").BoolValue)
                {
                    units = 0;
                }
                else if (GetOptionGroup("Units").GetOption("US").BoolValue)
                {
                    units = 1;
                }
                else
                {
                    // Reached for KPA, and also if neither Metric nor US is selected.
                    units = 2;
                }
            }

            return units;
        }


        // flowing temperature and pressure corrected density using the user gas method - from spreadsheet
        private double[] UserGasDensityOutput(double density)
        {
            // Returns {corrected density, factor}: GasDensityOutput takes element 0 and
            // UserGasCorrectionIntermediate takes element 1.
            double k3 = (double)GetInput("K3").InputUnit;
            double k4 = (double)GetInput("K4").InputUnit;
            double cc = (double)GetIntermediate("CalGasConstant").OutputUnit;
            double cg = (double)GetIntermediate("MeasuredGasConstant").OutputUnit;
            return Calc_Cug(cc, cg, k3, k4, density);
        }

        // Pd gas method calc
        private double PdDensityOutput(double density)
        {
            double timePeriod = (double)GetInput("T").InputUnit;

            OptionGroup optGrp = GetOptionGroup("TransducerType");

            // Starts at 3 so that Other, or no matching transducer, takes the user-entered K
            // instead of a table entry.
            short index = 3;

            if (optGrp.GetOption("7810").BoolValue)
            {
                index = 0;
            }
            else if (optGrp.GetOption("7811").BoolValue)
            {
                index = 1;
            }
            else if (optGrp.GetOption("7812").BoolValue)
            {
                index = 2;
            }

            double vosConstant;
            if (index > 2)
            {
                vosConstant = (double)GetInput("K").InputUnit;
            }
            else
            {
                vosConstant = transducerTypeConstants[index];
            }

            double vosCalGas = (double)GetIntermediate("VosCalibratedGas").OutputUnit;
            double vosMeasuredGas = (double)GetIntermediate("VosMeasuredGas").OutputUnit;

            // Uses the same raw time period as the uncorrected density, together with the two VOS
            // intermediates, each of which is either entered or calculated.
            return Calc_Cpd(vosConstant, timePeriod, vosCalGas, vosMeasuredGas, density);
        }


        // Uncorrected density from time period
        public static double Calc_P(double timePeriod, double k0, double k1, double k2, int units)
        {
            // The period arrives in seconds and is converted to microseconds before the quadratic.
            // For example, 0.0005 s becomes 500; with K0 = −1000, K1 = 0 and K2 = 0.008 the
            // density is −1000 + 0.008·250000 = 1000.
            timePeriod *= Math.Pow(10, 6);
            double density = k0 + k1 * timePeriod + k2 * Math.Pow(timePeriod, 2);

            // With US certificate units, the quadratic result is multiplied by 1000.
            if (units == 1)
            {
                density = density * 1000;
            }

            return density;
        }

        // Temperature corrected density of liquid Corr
        public static double Calc_Pt(double density, double k18, double k19, double densitometerTemperature, double refTemperature)
        {
            return density * (1 + k18 * (densitometerTemperature - refTemperature)) + k19 * (densitometerTemperature - refTemperature);
        }

        // Pressure corrected density of liquid Corr
        public static double Calc_Cp(double density, double k20A, double k20B, double k21A, double k21B, double densitometerPressure, double refPressure, int units)
        {
            // The scale factor per unit system (kPa 10⁻³, psi its own constant, otherwise 10⁻⁵)
            // multiplies the pressure difference before it enters the formula. In metric, Pden
            // 11.01325 and Pref 1.01325 give dp = 10·10⁻⁵ = 10⁻⁴.
            double unitStandard = 0;

            if (units == 2) // kPa
            {
                unitStandard = Math.Pow(10, -3);
            }
            else if (units == 1) // psi
            {
                unitStandard = 1.45037737730209 * Math.Pow(10, -4);
            }
            else
            {
                unitStandard = Math.Pow(10, -5);
            }

            double dp = unitStandard * (densitometerPressure - refPressure);

            // For US units the formula is evaluated on density/1000 and the result is multiplied
            // back by 1000 below, so the K constants act on the scaled density.
            if (units == 1)
            {
                density = 0.001 * density;
            }

            double k = k20A + k20B * dp;
            double kPrime = k21A + k21B * dp;

            double a = 1 + k * dp;
            // Reuses dp to hold K'·dp. This must happen after a is computed, because a needs the
            // original dp.
            dp = kPrime * dp;
            double b = density * a + dp;

            if (units == 1)
            {
                b = 1000 * b;
            }

            return b;
        }

        // Pressure corrected density of liquid Corr
        public static double Calc_Cp_New(double density, double k20A, double k20B, double k20C, double k21A, double k21B, double k21C, double densitometerPressure, double refPressure, int units)
        {
            double unitStandard = 0;

            if (units == 2) // kPa
            {
                unitStandard = Math.Pow(10, -3);
            }
            else if (units == 1) // psi
            {
                unitStandard = 1.45037737730209 * Math.Pow(10, -4);
            }
            else
            {
                unitStandard = Math.Pow(10, -5);
            }

            double dp = unitStandard * (densitometerPressure - refPressure);

            if (units == 1)
            {
                density = 0.001 * density;
            }

            // The same as Calc_Cp apart from the dp² terms. With dp = 10⁻⁴, each quadratic term is
            // 10⁻⁸ times its constant.
            double k = k20A + k20B * dp + k20C * Math.Pow(dp, 2);
            double kPrime = k21A + k21B * dp + k21C * Math.Pow(dp, 2);

            double a = 1 + k * dp;
            double b = density * a + kPrime * dp;

            if (units == 1)
            {
                b = 1000 * b;
            }

            return b;
        }

        // Temperature-and-pressure-corrected density Corr
        public static double Calc_Cpt(double density, double k22, double k23, double temp, double tempRef, double pressure, double pressureRef, int units)
        {
            double unitStandard = 0;
            if (units == 2) // kPa
            {
                unitStandard = Math.Pow(10, -3);
            }
            else if (units == 1) // psi
            {
                unitStandard = 1.45037737730209 * Math.Pow(10, -4);
            }
            else
            {
                unitStandard = Math.Pow(10, -5);
            }

            // Uses the same US temperature scaling as Calc_Ct, applied before the temperature
            // difference meets the scaled pressure difference.
            double rateChange = units == 1 ? 1.8 : 1;
            double pressureDiff = unitStandard * (pressure - pressureRef);
            double tempDiff = rateChange * (temp - tempRef);

            if (units == 1)
            {
                density = 0.001 * density;
            }

            // Both constants multiply the product of the temperature and pressure differences.
            // With tempDiff 10, pressureDiff 10⁻⁴, K22 = 1 and K23 = 0, a density of 800 becomes
            // 800·1.001 = 800.8.
            double retDensity = density * (1 + k22 * tempDiff * pressureDiff) + k23 * tempDiff * pressureDiff;

            if (units == 1)
            {
                retDensity = 1000 * retDensity;
            }

            return retDensity;
        }

        // Pd method for corrected gas flow calculations
        public static double Calc_Pc(double density, double measuredGasTemp, double measuredGasRatio, double k3,
                               double k4, double calibratedGas)
        {
            double a = 1 + k3 / (density + k4) * (calibratedGas - measuredGasRatio / measuredGasTemp);
            return density * a;
        }

        // Calc speed of sound correction on the density Corr
        public static double Calc_Cpd(double velocitySoundConstant, double timePeriod, double vosCalGas,
                               double vosMeasuredGas, double density)
        {
            // The period is converted to microseconds, as in Calc_P. With K = 13500, 500 µs, 350
            // m/s calibration VOS and 400 m/s measured VOS, the factor is 1.005951 / 1.004556 ≈
            // 1.00139. Equal velocities give exactly 1.
            timePeriod *= Math.Pow(10, 6);
            double b = (1 + Math.Pow(velocitySoundConstant / (timePeriod * vosCalGas), 2)) /
                       (1 + Math.Pow(velocitySoundConstant / (timePeriod * vosMeasuredGas), 2));
            return density * b;
        }

        // Calc VOS of calibrated gas Corr
        public static double Calc_Cc(double p, double[] k)
        {
            // k must hold at least four coefficients, in the order constant, linear, quadratic,
            // cubic.
            return k[0] + k[1] * p + k[2] * Math.Pow(p, 2) + k[3] * Math.Pow(p, 3);
        }

        // Calc VOS of measured gas Corr
        public static double Calc_Cg(double densityCorrectionFactor, double pressure, double density, double k5, double k6)
        {
            // Pressure and density must be positive for a real result; the square root of a
            // negative sum is NaN.
            return Math.Sqrt(densityCorrectionFactor * pressure / density + k5 * Math.Pow(density, 2) + k6 * Math.Pow(density, 3));
        }

        // Measured gas density correction Corr
        public static double[] Calc_Cug(double cc, double cg, double k3, double k4, double density)
        {
            // For example, K3 = 100, K4 = 50, density 50 and cc − cg = 0.001 give a = 1 +
            // (100/100)·0.001 = 1.001, so the corrected density is 50.05. The factor is returned
            // alongside the corrected density.
            double a = 1 + k3 / (density + k4) * (cc - cg);
            double correctedDensity = density * a;
            return new double[] { correctedDensity, a };
        }

        // Cubic Multi Method temperature correction Corr
        public static double[] Calc_Ct(double density, double k18, double k19, double temp, double refTemp, int units)
        {
            // For example, in metric with density 800, K18 = −0.0005, K19 = 0.1 and a 10-degree
            // difference: a = 0.995, b = 1 and the result is 797. For US units the density is
            // scaled by 0.001 first and the result by 1000 afterwards, as in Calc_Cp.
            double rateChange = units == 1 ? 1.8 : 1; // °f is 1.8°C
            if (units == 1)
            {
                density = 0.001 * density;
            }
            double t = rateChange * (temp - refTemp);
            double a = 1 + k18 * t;
            double b = k19 * t;
            double retDensity = density * a + b;
            if (units == 1)
            {
                retDensity = 1000 * retDensity;
            }
            return new double[] { a, b, retDensity };
        }

        // derive gamma.o - H16 and H20
        public static double Calc_GammaO(double[] composition, double[] gammaO)
        {
            // Returns the composition-weighted average of gammaO, dividing by the total again so
            // unnormalised input also works. For 0.9 methane and 0.1 ethane it gives 0.9·1.307 +
            // 0.1·1.194 = 1.2957. gammaO must be at least as long as composition.
            double sum = 0;

            double total = 0;
            for (int i = 0; i < composition.Length; i++)
            {
                total += composition[i];
            }

            for (int i = 0; i < composition.Length; i++)
            {
                sum += (composition[i] * gammaO[i] / total);
            }

            return sum;
        }


        // normalise composition - this series of function are based on 'Derive VOS' calc
        public static double[] Normalise(double[] composition)
        {
            // Overwrites the caller's array in place and returns that same array. A zero sum turns
            // every entry into NaN.
            double sum = 0.0;
            for (int i = 0; i < composition.Length; i++)
            {
                sum += composition[i];
            }

            for (int j = 0; j < composition.Length; j++)
            {
                composition[j] = (composition[j] / sum);
            }

            return composition;
        }

        // composition-weighted average of the given constants
        public static double Calc_K(double[] composition, double[] k)
        {
            // Uses the same weighting as Calc_GammaO. For 0.9 methane and 0.1 ethane with the
            // column-4 table, it gives 0.9·0.0034 + 0.1·(−0.0042) = 0.00264.
            double sum = 0;

            double total = 0;
            for (int i = 0; i < composition.Length; i++)
            {
                total += composition[i];
            }

            for (int i = 0; i < composition.Length; i++)
            {
                sum += (composition[i] * k[i] / total);
            }

            return sum;
        }

        /// <summary>
        /// Each table51 array has nine entries, indexed in the composition order of
        /// GetNormalisedCompositions: methane first, CO2 last.
        /// </summary>
        private readonly static double[] table51Column3Data = { 1.307, 1.194, 1.132, 1.097, 1.076, 1.063, 1.054, 1.4, 1.29 };
        private readonly static double[] table51Column4Data = { 0.0034, -0.0042, -0.014, -0.02, -0.03, -0.06, -0.07, 0.001, -0.005 };
        private readonly static double[] table51Column5Data = { 3.6 * Math.Pow(10, -6), 8 * Math.Pow(10, -6), 7.1 * Math.Pow(10, -6), 1.5 * Math.Pow(10, -5), 2 * Math.Pow(10, -5), 6 * Math.Pow(10, -5), 9 * Math.Pow(10, -5), -5 * Math.Pow(10, -6), -1.5 * Math.Pow(10, -5) };

        /// <summary>
        /// Rows follow the CalGas index (Nitrogen, Nitrogen2, Methane, Argon), and columns are the
        /// coefficients a1–a4 used by Calc_Cc and by the KA–KD intermediates.
        /// </summary>
        private readonly static double[,] calculatedCalibratedGasConstants = {{349.007, -0.0530984, 0.00595473, -3.14834*Math.Pow(10, -5) },
                                                                      { 348.994, -0.044632, 0.00297076, -4.18178*Math.Pow(10, -6) },
                                                                      { 442.987, -0.0579479, 0.00623017, 0 },
                                                                      { 318.079, 0.0913056, 0.000155044, -2.564*Math.Pow(10, -7) }};

        /// <summary>
        /// Column 0 is used for nitrogen and column 1 for argon, with rows indexed by the two
        /// calibration-gas intermediates.
        /// </summary>
        private readonly static double[,] nitrogenArgosGasConstants = {{0.967157, 1.379197},  // Specific gravity
                                                                {1.4, 1.677 }}; // Ratio of specific heats

        /// <summary>
        /// Indexed 0–2 for transducer types 7810, 7811 and 7812 in PdDensityOutput; Other bypasses
        /// this table.
        /// </summary>
        private readonly static double[] transducerTypeConstants = { 13500, 26200, 21000 };
    }
}
