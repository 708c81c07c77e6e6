/*
 * Computes an energy figure and its uncertainty budget from a gas composition. A calorific value
 * comes from one of four subcalculations, chosen by the Reference option, and is multiplied by the
 * VCF input to give the ECF output. Its uncertainty combines ten composition terms, a pressure
 * term, a temperature term and an equation-of-state term. Each output is a lambda that calls
 * BlockCalculations, which reads the calorific value, gathers thirteen uncertainty inputs,
 * sensitivities and divisors, and passes them to CommonFunctions.Fun_Comb_Unc. Sensitivities come
 * from CalculateSensitivity, a central difference that perturbs inputs of the heating-value,
 * standard-density and density subcalculations, reads their outputs and writes the inputs back.
 * The four subcalculation instances are fields kept across calls, so each Configure method
 * overwrites their options and inputs in place, and UpdateInputTable and UpdateOutputTable turn
 * the same arrays into the displayed tables.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.Pelrevo.Calculation.Impl;
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;

    /// <summary>
    /// The calculation will provide a breakdown of the combined uncertainty in ECF, which comprises
    /// the uncertainty of each component within the composition.
    /// </summary>
    public class BL009 : BL035
    {
        /// <summary>
        /// The calculation title.
        /// </summary>
        public const string CalcTitle = "LNG ECF";

        /// <summary>
        /// The identifier for this calculation.
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// The date when this calculation was last changed.
        /// </summary>
        public const string CalcLastModified = "18/03/2022";

        /// <summary>
        /// Options of the Reference group, created in InitOptionGroups. ConfigureSubCalc,
        /// GetHeatingValueFromSubCalc, CalculateSensitivity and B010_GetSubCalcId test them in the
        /// same order: AGA, then ASTM, then ISO. If none tests true, the API branch is taken.
        /// </summary>
        private Option b010_aga5Option;
        private Option b010_astmOption;
        private Option b010_iso6976Option;
        private Option b010_apiOption;

        /// <summary>
        /// One instance per reference, created with the object and reused. The Configure methods
        /// set options and inputs on these instances in place, and CalculateSensitivity temporarily
        /// perturbs their inputs, so their state carries over from one evaluation to the next.
        /// </summary>
        private C103 c103ForB010 = new C103();
        private C111 c111ForB010 = new C111();
        private C127 c127ForB010 = new C127();
        private C263 c263ForB010 = new C263();

        /// <summary>
        /// Inputs created in InitInputs and read through these fields. kfactor is the coverage
        /// factor, used both as the EOS divisor and as the k passed to Fun_Comb_Unc. basePressure
        /// is copied into the AGA and ASTM subcalculations.
        /// </summary>
        private Input kfactor;
        private Input ueosInput;
        private Input basePressure;
        /// <summary>
        /// Divisors that turn the pressure and temperature uncertainties into u/k in
        /// BlockCalculations, CalculateSensitivity and UpdateInputTable. Both start at 2 and change
        /// only through the PressureKFactor and TemperatureKFactor setters.
        /// </summary>
        private double temperatureKfactor = 2;
        private double pressureKfactor = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="BL009"/> class.
        /// </summary>
        public BL009()
        {
            // Identity values shown with the calculation. LastModified is parsed with the en-GB
            // culture, so the CalcLastModified string is always read day first, whatever the
            // culture of the machine.
            this.UncertaintyRef = "BL-009";
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // Registers the two table builders as delegates, so they can be run again through
            // these properties and not only from this constructor.
            this.UpdateInputTablesMethod = this.UpdateInputTable;
            this.UpdateOutputTableMetod = this.UpdateOutputTable;

            // Builds both tables at once. UpdateInputTable runs BlockCalculations and so every
            // output lambda, which means the inputs, outputs and option groups the Init methods
            // register must already exist when this body runs; UpdateOutputTable reads the ECF
            // outputs by id and needs the same.
            this.UpdateInputTable();
            this.UpdateOutputTable();
        }

        /// <summary>
        /// Initialises all options groups required for the calculation.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Base groups come first. CalculateSensitivity and UpdateInputTable also read the base
            // "Method" group by id, alongside the groups added here.
            base.InitOptionGroups();

            // The Reference group picks the heating-value subcalculation, and ISO 6976 is created
            // selected. Its options are reached through the four fields rather than by id.
            var group = this.AddOptionGroup(OptionGroupType.Radio, "B010_Calc", "Reference", true);
            this.b010_aga5Option = group.AddOption("AGA", false, true, "AGA 5");
            this.b010_astmOption = group.AddOption("ASTM", false, true, "ASTM D3588");
            this.b010_iso6976Option = group.AddOption("ISO", true, true, "ISO 6976");
            this.b010_apiOption = group.AddOption("API", false, true, "API MPMS Ch 14.5/GPA 2172");

            // Molar or volumetric heating value. ConfigureC127 reads only the Mol option, and
            // InitActivations uses Mol and Vol to choose which of the two standard-condition
            // groups below goes with AGA 5.
            group = this.AddOptionGroup(OptionGroupType.Radio, "B010_HeatVal", "Heating Value Method", false);
            group.AddOption("Mol", true, true, "Molar");
            group.AddOption("Vol", false, true, "Volumetric");

            // The option ids of this group and the next must also exist in the AGA
            // subcalculation's StdTempOptnGp and StdCondtnOptnGp. ConfigureC127 copies the
            // selected option across by its Id, not by position, so renaming an id here breaks
            // that lookup.
            group = this.AddOptionGroup(OptionGroupType.Radio, "B010_StdTempOptnGp", "Standard temperature", false);
            group.AddNamedOption("0COptn", "0°C", true);
            group.AddNamedOption("15COptn", "15°C", false);
            group.AddNamedOption("20COptn", "20°C", false);
            group.AddNamedOption("25COptn", "25°C", false);
            group.AddNamedOption("60FOptn", "60°F", false);

            // The ids here are passed on unchanged, in the same way as the standard-temperature
            // ids above.
            group = this.AddOptionGroup(OptionGroupType.Radio, "B010_StdCondtnOptnGp", "Standard conditions", false);
            group.AddNamedOption("0C100Optn", "0°C, 100kPa", true);
            group.AddNamedOption("15C101325Optn", "15°C, 101.325kPa", false);
            group.AddNamedOption("20CO980665ptn", "20°C, 98.0665kPa", false);
            group.AddNamedOption("59F14696Optn", "59°F, 14.696psi", false);
            group.AddNamedOption("60F144Optn", "60°F, 14.4psi", false);
            group.AddNamedOption("60F1465Optn", "60°F, 14.65psi", false);
            group.AddNamedOption("60F1469Optn", "60°F, 14.696psi", false);
            group.AddNamedOption("60F1473Optn", "60°F, 14.73psi", false);
            group.AddNamedOption("60F15025Optn", "60°F, 15.025psi", false);

            // ASTM edition. ConfigureC263 maps ids 89, 00 and 03 to the matching year options; any
            // other state, including no selection, falls to 2009Optn, and the id 08 carries the
            // 2009 label.
            group = this.AddOptionGroup(OptionGroupType.Radio, "B010_ASTMStd", "Standard", false);
            group.AddOption("89", true, true, "1989");
            group.AddOption("00", false, true, "2000");
            group.AddOption("03", false, true, "2003");
            group.AddOption("08", false, true, "2009");

            // ISO 6976 edition. Each edition has its own reference-temperature group below because
            // the available pairs differ, and ConfigureC111 reads only the group of the chosen
            // edition.
            group = this.AddOptionGroup(OptionGroupType.Radio, "B010_ISOStd", "Standard", false);
            group.AddOption("83", false, true, "1983");
            group.AddOption("89", false, true, "1989");
            group.AddOption("95", false, true, "1995");
            group.AddOption("16", true, true, "2016");

            // In all four RefTemp groups the option ids are copied as literal strings to the ISO
            // subcalculation's RefTemp group, so every id must exist there too. The four groups
            // differ only in which pairs they offer and which one starts selected.
            group = this.AddOptionGroup(OptionGroupType.Radio, "B010_RefTemp83", "Reference Temperature", false);
            group.AddNamedOption("25_0", "25/0", true, true);
            group.AddNamedOption("15_0", "15/0", false, true);
            group.AddNamedOption("0_0", "0/0", false, true);
            group.AddNamedOption("15_15", "15/15", false, true);

            group = this.AddOptionGroup(OptionGroupType.Radio, "B010_RefTemp89", "Reference Temperature", false);
            group.AddNamedOption("25_0", "25/0", true, true);
            group.AddNamedOption("15_0", "15/0", false, true);
            group.AddNamedOption("0_0", "0/0", false, true);
            group.AddNamedOption("15_15", "15/15", false, true);
            group.AddNamedOption("25_20", "25/20", false, true);

            group = this.AddOptionGroup(OptionGroupType.Radio, "B010_RefTemp95", "Reference Temperature", false);
            group.AddNamedOption("25_0", "25/0", false, true);
            group.AddNamedOption("15_0", "15/0", false, true);
            group.AddNamedOption("0_0", "0/0", false, true);
            group.AddNamedOption("15_15", "15/15", true, true);
            group.AddNamedOption("25_20", "25/20", false, true);
            group.AddNamedOption("20_20", "20/20", false, true);
            group.AddNamedOption("25_15", "25/15", false, true);

            // This 2016 group is the one ConfigureC111 reads for the 2016 edition and for any
            // state where 83, 89 and 95 are all unset.
            group = this.AddOptionGroup(OptionGroupType.Radio, "B010_RefTemp16", "Reference Temperature", false);
            group.AddNamedOption("25_0", "25/0", false, true);
            group.AddNamedOption("15_0", "15/0", false, true);
            group.AddNamedOption("0_0", "0/0", false, true);
            group.AddNamedOption("15_15", "15/15", true, true);
            group.AddNamedOption("25_20", "25/20", false, true);
            group.AddNamedOption("20_20", "20/20", false, true);
            group.AddNamedOption("60_60", "60/60", false, true);

            // Base-pressure choice for the API path. ConfigureC103 maps ids 0 and 1 to their own
            // PressureBase options and sends any other state to the third.
            group = this.AddOptionGroup(OptionGroupType.Radio, "B010_BasePress", "Base Pressure", false);
            group.AddOption("0", true, true, "14.696 psi");
            group.AddOption("1", false, true, "14.73 psi");
            group.AddOption("2", false, true, "14.7345 psi");
        }

        /// <summary>
        /// Initialize all input parameters for the calculation. Define the type (across, down,
        /// etc.), name, description, default value, and allowable range (hard).
        /// </summary>
        protected override void InitInputs()
        {
            // Base inputs come first: the composition, line pressure and temperature, and the
            // others this class reads by id. The inputs below are reached both through fields and
            // by id, e.g. GetInput("B010_U_press").
            base.InitInputs();
            // Coverage factor, default 2. It is the divisor of the EOS term, the k passed to
            // Fun_Comb_Unc, and column 5 of the output table.
            this.kfactor = this.AddInput("Inputs", "B010_KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // Default 1.01325 bar. It is copied into PInput for AGA and PbInput for ASTM, and
            // InitActivations reaches this input through GetInput under the same id the
            // base-pressure option group uses.
            this.basePressure = this.AddInput("Inputs", "B010_BasePress", "Base pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            // Equation-of-state uncertainty in percent. BlockCalculations multiplies it by ECF to
            // form one of the three terms of exp_term.
            this.ueosInput = this.AddInput("Inputs", "B010_UEOS", "Uncertainty in equation of state", 0.1, active: true, unit: new UTFactor(), units: FactorUnits.PerCent);

            // Four inputs that feed BlockCalculations. B010_VCF multiplies the calorific value to
            // give ECF, and B010_U_EOS_den is another term of exp_term. B010_U_press and
            // B010_U_temp are the pressure and temperature uncertainties; both default to 0, and
            // CalculateSensitivity returns 0 for a zero uncertainty, so those terms add nothing
            // until set.
            var previousCalcInput = this.AddInput("Inputs", "B010_VCF", 106.7453843, true, new UTScalar(), ScalarUnits.Scalar);
            previousCalcInput.Description = "** For B010 - Will come from B007 **";
            previousCalcInput = this.AddInput("Inputs", "B010_U_EOS_den", "Uncertainty in VCF equation", 0.1, active: true, unit: new UTFactor(), units: FactorUnits.PerCent);
            previousCalcInput.Description = "** For B010 -  Will come from B007 **";
            previousCalcInput = this.AddInput("Inputs", "B010_U_press", "Uncertainty in pressure", 0, active: true, unit: new UTPressureU(), units: PressureUUnits.bar);
            previousCalcInput.Description = "** For B010 -  Will come from B001 **";
            previousCalcInput = this.AddInput("Inputs", "B010_U_temp", "Uncertainty in temperature", 0, active: true, unit: new UTTemperatureDifference(), units: TemperatureDifferenceUnits.Kelvin);
            previousCalcInput.Description = "** For B010 -  Will come from B003 **";
        }

        /// <summary>
        /// Initialize all constants required in calculation.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Initialize all intermediate parameters required. Define the type (across, down, etc.),
        /// name, description, and how to calculate the parameter.
        /// </summary>
        protected override void InitIntermediates()
        {
            // Reading this value runs the whole of BlockCalculations, sensitivities included, and
            // returns the B010_CVvol value stored at [4][0].
            this.AddIntermediate("Intermediate", "CV", () => this.BlockCalculations()[4][0], true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
        }

        /// <summary>
        /// Initialize all output parameters. Define the type (across, down, etc.), name,
        /// description, and how to calculate the output.
        /// </summary>
        protected override void InitOutputs()
        {
            // Each coefficient calls CalculateSensitivity with a fixed index. Indices 0–6, 8, 13
            // and 21 are component numbers shared with PD_Div and B010_GetSubCalcId, 22 is
            // pressure and 23 is temperature.
            base.InitOutputs();

            #region Coefficient sensitivity factors
            // For a component, the nominal value is the composition input and the uncertainty is
            // the matching mol-uncertainty input, both read in percent, because
            // CalculateSensitivity sets the perturbed subcalculation inputs to percent before
            // writing them.
            this.AddOutput("Coefficients", "B010_c0", () => this.CalculateSensitivity(0, this.methaneInput.InputUnit[FactorUnits.PerCent], this.methaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            this.AddOutput("Coefficients", "B010_c1", () => this.CalculateSensitivity(1, this.ethaneInput.InputUnit[FactorUnits.PerCent], this.ethaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            this.AddOutput("Coefficients", "B010_c2", () => this.CalculateSensitivity(2, this.propaneInput.InputUnit[FactorUnits.PerCent], this.propaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            this.AddOutput("Coefficients", "B010_c3", () => this.CalculateSensitivity(3, this.nButaneInput.InputUnit[FactorUnits.PerCent], this.nButaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            this.AddOutput("Coefficients", "B010_c4", () => this.CalculateSensitivity(4, this.iButaneInput.InputUnit[FactorUnits.PerCent], this.iButaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            this.AddOutput("Coefficients", "B010_c5", () => this.CalculateSensitivity(5, this.nPentaneInput.InputUnit[FactorUnits.PerCent], this.nPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            this.AddOutput("Coefficients", "B010_c6", () => this.CalculateSensitivity(6, this.iPentaneInput.InputUnit[FactorUnits.PerCent], this.iPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            // n-Hexane uses component number 8, so its divisor is PD_Div[8]. In the packed arrays
            // of BlockCalculations it sits at position 7.
            this.AddOutput("Coefficients", "B010_c8", () => this.CalculateSensitivity(8, this.nHexaneInput.InputUnit[FactorUnits.PerCent], this.nHexaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            this.AddOutput("Coefficients", "B010_c13", () => this.CalculateSensitivity(13, this.nitrogenInput.InputUnit[FactorUnits.PerCent], this.nitrogenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            this.AddOutput("Coefficients", "B010_c21", () => this.CalculateSensitivity(21, this.oxygenInput.InputUnit[FactorUnits.PerCent], this.oxygenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            // Line pressure and its uncertainty are both read in bar, so this coefficient is per
            // bar.
            this.AddOutput("Coefficients", "B010_c22", () => this.CalculateSensitivity(22, this.GetInput("LinePress").InputUnit[PressureUUnits.bar], this.GetInput("B010_U_press").InputUnit[PressureUUnits.bar]), false, new UTScalar(), ScalarUnits.Scalar);
            // Line temperature and its uncertainty are cast straight to double, so they come in
            // whatever units those inputs hold.
            this.AddOutput("Coefficients", "B010_c23", () => this.CalculateSensitivity(23, (double)this.GetInput("LineTemp").InputUnit, (double)this.GetInput("B010_U_temp").InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            // The EOS term is already scaled by ECF inside BlockCalculations, so its sensitivity
            // is fixed at 1.
            this.AddOutput("Coefficients", "B010_c24", () => 1, false, new UTScalar(), ScalarUnits.Scalar);
            #endregion

            // Reading this output copies the current composition into the selected subcalculation
            // and returns its heating value. BlockCalculations reads it before any coefficient,
            // which puts the subcalculation inputs in place for the perturbations.
            this.AddOutput("Outputs", "B010_CVvol", "Calorific Value (Volumetric)", () => this.CalculateCalorificValue(), false, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            // ECF and its three uncertainties all come from row 0 of BlockCalculations: [3] is the
            // value, [2] the standard absolute, [0] the expanded absolute and [1] the relative
            // expanded uncertainty. Each lambda recomputes the full block on its own.
            this._outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = this.AddOutput("Outputs", "ECF", () => this.BlockCalculations()[0][3], true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3),
                AbsoluteUncertaintyStandard = this.AddOutput("Outputs", "StdAbsECF", "Absolute uncertainty in ECF (Standard)", () => this.BlockCalculations()[0][2], true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3),
                AbsoluteUncertaintyExpanded = this.AddOutput("Outputs", "ExpAbsECF", "Absolute uncertainty in ECF (Expanded)", () => this.BlockCalculations()[0][0], true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3),
                RelativeUncertaintyExpanded = this.AddOutput("Outputs", "RelAbsECF", "Relative uncertainty in ECF (Expanded)", () => this.BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent),
            });
        }

        /// <summary>
        /// Initialize all activations required in calculation.
        /// </summary>
        protected override void InitActivations()
        {
            // Each reference option activates the groups and inputs its subcalculation reads.
            // Where a second argument is given, activation is tied to that option too, so under
            // AGA 5 the standard-temperature group goes with Molar and the standard-conditions
            // group with Volumetric.
            this.b010_aga5Option.Activates(this.GetOptionGroup("B010_HeatVal"));
            this.b010_aga5Option.Activates(this.GetOptionGroup("B010_StdTempOptnGp"), this.GetOptionGroup("B010_HeatVal").GetOption("Mol"));
            this.b010_aga5Option.Activates(this.GetOptionGroup("B010_StdCondtnOptnGp"), this.GetOptionGroup("B010_HeatVal").GetOption("Vol"));
            // For AGA the base pressure input is tied to Molar, yet ConfigureC127 copies it into
            // PInput in both the molar and volumetric cases.
            this.b010_aga5Option.Activates(this.GetInput("B010_BasePress"), this.GetOptionGroup("B010_HeatVal").GetOption("Mol"));

            // ASTM needs its edition and the base pressure input, which ConfigureC263 copies into
            // PbInput.
            this.b010_astmOption.Activates(this.GetOptionGroup("B010_ASTMStd"));
            this.b010_astmOption.Activates(this.GetInput("B010_BasePress"));

            this.b010_iso6976Option.Activates(this.GetOptionGroup("B010_ISOStd"));
            // Each reference-temperature group is tied to its own ISO edition, which mirrors the
            // group that ConfigureC111 reads.
            this.b010_iso6976Option.Activates(this.GetOptionGroup("B010_RefTemp83"), this.GetOptionGroup("B010_ISOStd").GetOption("83"));
            this.b010_iso6976Option.Activates(this.GetOptionGroup("B010_RefTemp89"), this.GetOptionGroup("B010_ISOStd").GetOption("89"));
            this.b010_iso6976Option.Activates(this.GetOptionGroup("B010_RefTemp95"), this.GetOptionGroup("B010_ISOStd").GetOption("95"));
            this.b010_iso6976Option.Activates(this.GetOptionGroup("B010_RefTemp16"), this.GetOptionGroup("B010_ISOStd").GetOption("16"));

            // API uses the base-pressure option group rather than the input, because ConfigureC103
            // maps the choice onto a PressureBase option.
            this.b010_apiOption.Activates(this.GetOptionGroup("B010_BasePress"));

            base.InitActivations();
        }

        /// <summary>
        /// Computes the whole budget in one pass and returns a jagged array: [0] = {expanded
        /// absolute, relative, standard absolute, ECF}, [1] the 13 uncertainty inputs, [2] their
        /// sensitivities, [3] their divisors and [4] = {calorific value}. Arrays [1]–[3] line up
        /// position by position: 0–9 are the components, 10 is pressure, 11 temperature and 12 EOS.
        /// Nothing is cached, so every caller re-runs the subcalculations and all perturbations.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Reading B010_CVvol goes through CalculateCalorificValue and so through
            // ConfigureSubCalc. The coefficient outputs read below perturb the subcalculation
            // inputs this sets, so this read must stay ahead of sensitivityFactors.
            var cv = (double)this.GetOutput("B010_CVvol").OutputUnit;
            // ECF = CV × VCF. For example, a CV of 40 and a VCF of 600 give 24000 in the CV's
            // energy-per-volume units.
            var densityContribution = cv * (double)this.GetInput("B010_VCF").InputUnit;
            // Three uncertainties (B010_U_EOS_den, the base UEOS_bpc input and B010_UEOS) are each
            // multiplied by ECF and combined root-sum-square. With ECF 24000 and each cast value
            // 0.001, every term is 24 and exp_term = √(3·24²) ≈ 41.57.
            var exp_term = Math.Sqrt(Math.Pow((double)this.GetInput("B010_U_EOS_den").InputUnit * densityContribution, 2) + Math.Pow((double)this.GetInput("UEOS_bpc").InputUnit * densityContribution, 2) + Math.Pow((double)this.GetInput("B010_UEOS").InputUnit * densityContribution, 2));

            // Expanded uncertainties in the order the divisors and sensitivities use. The last
            // entry, exp_term / 1e6, puts the EOS term on the same scale as the ECF passed to
            // Fun_Comb_Unc and as the sensitivities, which CalculateSensitivity also divides by
            // 1e6.
            var inputValues = new double[]
            {
                this.methaneMolInput.InputUnit[FactorUnits.PerCent],
                this.ethaneMolInput.InputUnit[FactorUnits.PerCent],
                this.propaneMolInput.InputUnit[FactorUnits.PerCent],
                this.nButaneMolInput.InputUnit[FactorUnits.PerCent],
                this.iButaneMolInput.InputUnit[FactorUnits.PerCent],
                this.nPentaneMolInput.InputUnit[FactorUnits.PerCent],
                this.iPentaneMolInput.InputUnit[FactorUnits.PerCent],
                this.nHexaneMolInput.InputUnit[FactorUnits.PerCent],
                this.nitrogenMolInput.InputUnit[FactorUnits.PerCent],
                this.oxygenMolInput.InputUnit[FactorUnits.PerCent],
                this.GetInput("B010_U_press").InputUnit[PressureUUnits.bar],
                (double)this.GetInput("B010_U_temp").InputUnit,
                exp_term / 1000000,
            };

            // Reading each coefficient calls CalculateSensitivity, which perturbs and then writes
            // back subcalculation inputs.
            var sensitivityFactors = new double[]
            {
                (double)this.GetOutput("B010_c0").OutputUnit,
                (double)this.GetOutput("B010_c1").OutputUnit,
                (double)this.GetOutput("B010_c2").OutputUnit,
                (double)this.GetOutput("B010_c3").OutputUnit,
                (double)this.GetOutput("B010_c4").OutputUnit,
                (double)this.GetOutput("B010_c5").OutputUnit,
                (double)this.GetOutput("B010_c6").OutputUnit,
                (double)this.GetOutput("B010_c8").OutputUnit,
                (double)this.GetOutput("B010_c13").OutputUnit,
                (double)this.GetOutput("B010_c21").OutputUnit,
                (double)this.GetOutput("B010_c22").OutputUnit,
                (double)this.GetOutput("B010_c23").OutputUnit,
                (double)this.GetOutput("B010_c24").OutputUnit,
            };

            // Divisors that turn each entry of inputValues into a standard uncertainty. Components
            // use PD_Div at their component number, so position 7 reads PD_Div[8]; pressure and
            // temperature use their k-factors, and the EOS term uses the coverage factor.
            var divisors = new double[]
            {
                this.PD_Div[0],
                this.PD_Div[1],
                this.PD_Div[2],
                this.PD_Div[3],
                this.PD_Div[4],
                this.PD_Div[5],
                this.PD_Div[6],
                this.PD_Div[8],
                this.PD_Div[13],
                this.PD_Div[21],
                this.pressureKfactor,
                this.temperatureKfactor,
                (double)this.kfactor.InputUnit,
            };

            // ECF is passed divided by 1e6 to match the scaled inputs and sensitivities. The
            // outputs then read [0] as the expanded absolute, [1] as the relative and [2] as the
            // standard absolute uncertainty.
            var result = CommonFunctions.Fun_Comb_Unc(inputValues, divisors, sensitivityFactors, densityContribution / 1000000, (double)this.kfactor.InputUnit);
            // Only the two absolute results are scaled back by 1e6; the relative one is a ratio
            // and stays as returned. For example, 0.00009 becomes 90.
            result[0] *= 1000000;
            result[2] *= 1000000;
            // Row 0 keeps ECF at [3], so value and uncertainties come from one array; [4] wraps
            // the calorific value for the CV intermediate.
            return new[] { new[] { result[0], result[1], result[2], densityContribution }, inputValues, sensitivityFactors, divisors, new[] { cv } };
        }

        /// <summary>
        /// Configures the subcalculation that supplies the calorific value.
        /// </summary>
        private void ConfigureSubCalc()
        {
            // The dispatch order AGA, ASTM, ISO, else API must match GetHeatingValueFromSubCalc
            // and CalculateSensitivity, which read outputs from, and perturb inputs on, the
            // instance configured here. Only the selected instance is updated; the others keep
            // what they held before.
            if (this.b010_aga5Option.BoolValue)
            {
                this.ConfigureC127();
                return;
            }
            else if (this.b010_astmOption.BoolValue)
            {
                this.ConfigureC263();
                return;
            }
            else if (this.b010_iso6976Option.BoolValue)
            {
                this.ConfigureC111();
            }
            else
            {
                // The final else covers the API option and also the state where no reference
                // option is set.
                this.ConfigureC103();
            }
        }

        /// <summary>
        /// Configures the C103 subcalculation.
        /// </summary>
        private void ConfigureC103()
        {
            // Dry pressure conditions are set on every call. The base-pressure ids map in order: 0
            // to 760, 1 to 762, and anything else to 30.
            this.c103ForB010.GetOptionGroup("PressureConditions").GetOption("Dry").Value = true;
            if (this.GetOptionGroup("B010_BasePress").GetOption("0").BoolValue)
            {
                this.c103ForB010.GetOptionGroup("PressureBase").GetOption("760").Value = true;
            }
            else if (this.GetOptionGroup("B010_BasePress").GetOption("1").BoolValue)
            {
                this.c103ForB010.GetOptionGroup("PressureBase").GetOption("762").Value = true;
            }
            else
            {
                this.c103ForB010.GetOptionGroup("PressureBase").GetOption("30").Value = true;
            }

            // Runs before the composition copies. Each value below is the base input cast to
            // double and written unchanged into the subcalculation's input of the same component.
            this.c103ForB010.AllInputsToSiUnit();
            // Every composition input is copied, including components B010_GetSubCalcId gives no
            // id. The heating value therefore reflects the full composition, while only ten
            // components get coefficients.
            this.c103ForB010.GetInput("ch4").Value = (double)this.methaneInput.InputUnit;
            this.c103ForB010.GetInput("c2h6").Value = (double)this.ethaneInput.InputUnit;
            this.c103ForB010.GetInput("c3h8").Value = (double)this.propaneInput.InputUnit;
            this.c103ForB010.GetInput("ic4h10").Value = (double)this.iButaneInput.InputUnit;
            this.c103ForB010.GetInput("c4h10").Value = (double)this.nButaneInput.InputUnit;
            this.c103ForB010.GetInput("ic5h12").Value = (double)this.iPentaneInput.InputUnit;
            this.c103ForB010.GetInput("c5h12").Value = (double)this.nPentaneInput.InputUnit;
            this.c103ForB010.GetInput("c6h14").Value = (double)this.nHexaneInput.InputUnit;
            this.c103ForB010.GetInput("c7h16").Value = (double)this.nHeptaneInput.InputUnit;
            this.c103ForB010.GetInput("c8h18").Value = (double)this.nOctaneInput.InputUnit;
            this.c103ForB010.GetInput("c9h20").Value = (double)this.nNonaneInput.InputUnit;
            this.c103ForB010.GetInput("c10h22").Value = (double)this.nDecaneInput.InputUnit;
            this.c103ForB010.GetInput("h2").Value = (double)this.hydrogenInput.InputUnit;
            this.c103ForB010.GetInput("he").Value = (double)this.heliumInput.InputUnit;
            this.c103ForB010.GetInput("h2o").Value = (double)this.waterInput.InputUnit;
            this.c103ForB010.GetInput("co").Value = (double)this.carbonMonoxideInput.InputUnit;
            this.c103ForB010.GetInput("n2").Value = (double)this.nitrogenInput.InputUnit;
            this.c103ForB010.GetInput("o2").Value = (double)this.oxygenInput.InputUnit;
            this.c103ForB010.GetInput("h2s").Value = (double)this.hydrogenSulphideInput.InputUnit;
            this.c103ForB010.GetInput("ar").Value = (double)this.argonInput.InputUnit;
            this.c103ForB010.GetInput("co2").Value = (double)this.carbonDioxideInput.InputUnit;
            this.c103ForB010.GetInput("Nc5h12").Value = (double)this.neoPentaneInput.InputUnit;
        }

        /// <summary>
        /// Configures the ISO 6976 (C111) subcalculation.
        /// </summary>
        private void ConfigureC111()
        {
            // These two settings are reapplied on every call. For 2016, MWCalc is later switched
            // from Rounded to Full, so Rounded stays only for the earlier editions.
            this.c111ForB010.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            this.c111ForB010.GetOptionGroup("MWCalc").GetOption("Rounded").Value = true;

            OptionGroup group;
            // Each edition sets Std, the two gas-analysis flags and one RefTemp option copied from
            // the same edition's B010 group. In each chain the last else takes that group's final
            // option, which also covers a group with nothing selected.
            if (this.GetOptionGroup("B010_ISOStd").GetOption("83").BoolValue)
            {
                this.c111ForB010.GetOptionGroup("Std").GetOption("83").Value = true;
                // Extended analysis and refinery trace gases are off for the 1983 and 1989
                // editions and on for 1995 and 2016.
                this.c111ForB010.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                this.c111ForB010.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                group = this.GetOptionGroup("B010_RefTemp83");
                if (group.GetOption("25_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (group.GetOption("15_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (group.GetOption("0_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else
                {
                    // For 1983 the chain ends at 15_15, the last of that group's four options.
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
            }
            else if (this.GetOptionGroup("B010_ISOStd").GetOption("89").BoolValue)
            {
                this.c111ForB010.GetOptionGroup("Std").GetOption("89").Value = true;
                this.c111ForB010.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                this.c111ForB010.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                group = this.GetOptionGroup("B010_RefTemp89");
                if (group.GetOption("25_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (group.GetOption("15_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (group.GetOption("0_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (group.GetOption("15_15").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else
                {
                    // For 1989 the fallback is 25_20, the group's fifth and last option.
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
            }
            else if (this.GetOptionGroup("B010_ISOStd").GetOption("95").BoolValue)
            {
                this.c111ForB010.GetOptionGroup("Std").GetOption("95").Value = true;
                // 1995 ends its chain at 25_15, an option only the 1995 group offers.
                this.c111ForB010.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                this.c111ForB010.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                group = this.GetOptionGroup("B010_RefTemp95");
                if (group.GetOption("25_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (group.GetOption("15_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (group.GetOption("0_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (group.GetOption("15_15").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (group.GetOption("25_20").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (group.GetOption("20_20").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
            }
            else
            {
                // This branch serves 2016 and any state in which none of 83, 89 and 95 is set.
                this.c111ForB010.GetOptionGroup("Std").GetOption("16").Value = true;
                this.c111ForB010.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                this.c111ForB010.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                this.c111ForB010.GetOptionGroup("MWCalc").GetOption("Full").Value = true;
                // The 2016 edition also takes a base pressure, read from the base "BasePress"
                // input rather than from the basePressure field used on the AGA and ASTM paths.
                this.c111ForB010.GetInput("BasePress").Value = (double)this.GetInput("BasePress").InputUnit;

                group = this.GetOptionGroup("B010_RefTemp16");
                if (group.GetOption("25_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (group.GetOption("15_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (group.GetOption("0_0").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (group.GetOption("15_15").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (group.GetOption("25_20").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (group.GetOption("20_20").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else if (group.GetOption("25_15").BoolValue)
                {
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
                else
                {
                    // 60_60 is taken whenever no earlier option of B010_RefTemp16 tests true.
                    this.c111ForB010.GetOptionGroup("RefTemp").GetOption("60_60").Value = true;
                }
            }

            // The ISO subcalculation uses upper-case formula ids. CalculateSensitivity perturbs
            // inputs through the ids B010_GetSubCalcId returns for ISO, which must be the same
            // strings as these.
            this.c111ForB010.AllInputsToSiUnit();
            this.c111ForB010.GetInput("CH4").Value = (double)this.methaneInput.InputUnit;
            this.c111ForB010.GetInput("C2H6").Value = (double)this.ethaneInput.InputUnit;
            this.c111ForB010.GetInput("C3H8").Value = (double)this.propaneInput.InputUnit;
            this.c111ForB010.GetInput("C4H10_n").Value = (double)this.nButaneInput.InputUnit;
            this.c111ForB010.GetInput("C4H10_iso").Value = (double)this.iButaneInput.InputUnit;
            this.c111ForB010.GetInput("C5H12_n").Value = (double)this.nPentaneInput.InputUnit;
            this.c111ForB010.GetInput("C5H12_iso").Value = (double)this.iPentaneInput.InputUnit;
            this.c111ForB010.GetInput("C5H12_neo").Value = (double)this.neoPentaneInput.InputUnit;
            this.c111ForB010.GetInput("C6H14_n").Value = (double)this.nHexaneInput.InputUnit;
            this.c111ForB010.GetInput("C7H16_n").Value = (double)this.nHeptaneInput.InputUnit;
            this.c111ForB010.GetInput("C8H18_n").Value = (double)this.nOctaneInput.InputUnit;
            this.c111ForB010.GetInput("C9H20_n").Value = (double)this.nNonaneInput.InputUnit;
            this.c111ForB010.GetInput("C10H22_n").Value = (double)this.nDecaneInput.InputUnit;
            this.c111ForB010.GetInput("N2").Value = (double)this.nitrogenInput.InputUnit;
            this.c111ForB010.GetInput("CO2").Value = (double)this.carbonDioxideInput.InputUnit;
            this.c111ForB010.GetInput("O2").Value = (double)this.oxygenInput.InputUnit;
            this.c111ForB010.GetInput("CO").Value = (double)this.carbonMonoxideInput.InputUnit;
            this.c111ForB010.GetInput("H2").Value = (double)this.hydrogenInput.InputUnit;
            this.c111ForB010.GetInput("H2O").Value = (double)this.waterInput.InputUnit;
            this.c111ForB010.GetInput("H2S").Value = (double)this.hydrogenSulphideInput.InputUnit;
            this.c111ForB010.GetInput("He").Value = (double)this.heliumInput.InputUnit;
            this.c111ForB010.GetInput("Ar").Value = (double)this.argonInput.InputUnit;
        }

        /// <summary>
        /// Configures the AGA 5 (C127) subcalculation.
        /// </summary>
        private void ConfigureC127()
        {
            // Molar selects the subcalculation's molar method and copies the standard-temperature
            // choice; otherwise the volumetric method and the standard-conditions choice are
            // copied.
            if (this.GetOptionGroup("B010_HeatVal").GetOption("Mol").BoolValue)
            {
                this.c127ForB010.GetOptionGroup("HeatValMethOptnGp").GetOption("MolarOptn").Value = true;
                // The selected option is found by value and its Id reused in the subcalculation
                // group, so the ids must be identical on both sides. With no option selected,
                // FirstOrDefault returns null and option.Id throws a NullReferenceException.
                var option = this.GetOptionGroup("B010_StdTempOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c127ForB010.GetOptionGroup("StdTempOptnGp").GetOption(option.Id).Value = true;
            }
            else
            {
                this.c127ForB010.GetOptionGroup("HeatValMethOptnGp").GetOption("VolumeOptn").Value = true;
                // The same Id handover is used for the standard-conditions group, with the same
                // null case.
                var option = this.GetOptionGroup("B010_StdCondtnOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
                this.c127ForB010.GetOptionGroup("StdCondtnOptnGp").GetOption(option.Id).Value = true;
            }

            // Base pressure goes to PInput in both the molar and volumetric cases.
            this.c127ForB010.AllInputsToSiUnit();
            this.c127ForB010.GetInput("PInput").Value = (double)this.basePressure.InputUnit;
            this.c127ForB010.GetInput("MethaneInput").Value = (double)this.methaneInput.InputUnit;
            this.c127ForB010.GetInput("EthaneInput").Value = (double)this.ethaneInput.InputUnit;
            this.c127ForB010.GetInput("PropaneInput").Value = (double)this.propaneInput.InputUnit;
            this.c127ForB010.GetInput("i-ButaneInput").Value = (double)this.iButaneInput.InputUnit;
            this.c127ForB010.GetInput("n-ButaneInput").Value = (double)this.nButaneInput.InputUnit;
            this.c127ForB010.GetInput("i-PentaneInput").Value = (double)this.iPentaneInput.InputUnit;
            this.c127ForB010.GetInput("n-PentaneInput").Value = (double)this.nPentaneInput.InputUnit;
            this.c127ForB010.GetInput("n-HexaneInput").Value = (double)this.nHexaneInput.InputUnit;
            this.c127ForB010.GetInput("n-HeptaneInput").Value = (double)this.nHeptaneInput.InputUnit;
            this.c127ForB010.GetInput("n-OctaneInput").Value = (double)this.nOctaneInput.InputUnit;
            this.c127ForB010.GetInput("n-NonaneInput").Value = (double)this.nNonaneInput.InputUnit;
            this.c127ForB010.GetInput("n-DecaneInput").Value = (double)this.nDecaneInput.InputUnit;
            this.c127ForB010.GetInput("NitrogenInput").Value = (double)this.nitrogenInput.InputUnit;
            this.c127ForB010.GetInput("OxygenInput").Value = (double)this.oxygenInput.InputUnit;
            this.c127ForB010.GetInput("CarbonDioxideInput").Value = (double)this.carbonDioxideInput.InputUnit;
            this.c127ForB010.GetInput("CarbonMonoxideInput").Value = (double)this.carbonMonoxideInput.InputUnit;
            this.c127ForB010.GetInput("HydrogenSulphideInput").Value = (double)this.hydrogenSulphideInput.InputUnit;
            this.c127ForB010.GetInput("WaterInput").Value = (double)this.waterInput.InputUnit;
            this.c127ForB010.GetInput("HydrogenInput").Value = (double)this.hydrogenInput.InputUnit;
            this.c127ForB010.GetInput("HeliumInput").Value = (double)this.heliumInput.InputUnit;
            this.c127ForB010.GetInput("ArgonInput").Value = (double)this.argonInput.InputUnit;
        }

        /// <summary>
        /// Configures the ASTM D3588 (C263) subcalculation.
        /// </summary>
        private void ConfigureC263()
        {
            // RefOptn is set on every call. The edition chain falls to 2009Optn for id 08 or when
            // none of 89, 00 and 03 is selected.
            this.c263ForB010.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;
            if (this.GetOptionGroup("B010_ASTMStd").GetOption("89").BoolValue)
            {
                this.c263ForB010.GetOptionGroup("TabYrOptnGp").GetOption("1989Optn").Value = true;
            }
            else if (this.GetOptionGroup("B010_ASTMStd").GetOption("00").BoolValue)
            {
                this.c263ForB010.GetOptionGroup("TabYrOptnGp").GetOption("2000Optn").Value = true;
            }
            else if (this.GetOptionGroup("B010_ASTMStd").GetOption("03").BoolValue)
            {
                this.c263ForB010.GetOptionGroup("TabYrOptnGp").GetOption("2003Optn").Value = true;
            }
            else
            {
                this.c263ForB010.GetOptionGroup("TabYrOptnGp").GetOption("2009Optn").Value = true;
            }

            // Fewer components reach this subcalculation than the others: hydrogen, helium, argon,
            // hydrogen sulphide, water and neopentane are not copied.
            this.c263ForB010.AllInputsToSiUnit();
            // Base pressure comes from the basePressure input, as on the AGA path.
            this.c263ForB010.GetInput("PbInput").Value = (double)this.basePressure.InputUnit;
            this.c263ForB010.GetInput("MethaneInput").Value = (double)this.methaneInput.InputUnit;
            this.c263ForB010.GetInput("EthaneInput").Value = (double)this.ethaneInput.InputUnit;
            this.c263ForB010.GetInput("PropaneInput").Value = (double)this.propaneInput.InputUnit;
            this.c263ForB010.GetInput("i-ButaneInput").Value = (double)this.iButaneInput.InputUnit;
            this.c263ForB010.GetInput("n-ButaneInput").Value = (double)this.nButaneInput.InputUnit;
            this.c263ForB010.GetInput("i-PentaneInput").Value = (double)this.iPentaneInput.InputUnit;
            this.c263ForB010.GetInput("n-PentaneInput").Value = (double)this.nPentaneInput.InputUnit;
            this.c263ForB010.GetInput("n-HexaneInput").Value = (double)this.nHexaneInput.InputUnit;
            this.c263ForB010.GetInput("n-HeptaneInput").Value = (double)this.nHeptaneInput.InputUnit;
            this.c263ForB010.GetInput("n-OctaneInput").Value = (double)this.nOctaneInput.InputUnit;
            this.c263ForB010.GetInput("n-NonaneInput").Value = (double)this.nNonaneInput.InputUnit;
            this.c263ForB010.GetInput("n-DecaneInput").Value = (double)this.nDecaneInput.InputUnit;
            this.c263ForB010.GetInput("NitrogenInput").Value = (double)this.nitrogenInput.InputUnit;
            this.c263ForB010.GetInput("CarbonDioxideInput").Value = (double)this.carbonDioxideInput.InputUnit;
            this.c263ForB010.GetInput("CarbonMonoxideInput").Value = (double)this.carbonMonoxideInput.InputUnit;
            this.c263ForB010.GetInput("OxygenInput").Value = (double)this.oxygenInput.InputUnit;
        }

        /// <summary>
        /// Configures and reads in one call. This is the only caller of ConfigureSubCalc, so
        /// composition changes reach the subcalculation each time B010_CVvol is read.
        /// </summary>
        private double CalculateCalorificValue()
        {
            this.ConfigureSubCalc();
            return this.GetHeatingValueFromSubCalc();
        }

        /// <summary>
        /// Reads the heating-value output of whichever instance the reference options select,
        /// without configuring it. CalculateSensitivity calls it between perturbations, so the
        /// result reflects the input it has just changed.
        /// </summary>
        private double GetHeatingValueFromSubCalc()
        {
            double heatingValue;
            // Each subcalculation names its heating-value output differently; the branch order
            // matches ConfigureSubCalc.
            if (this.b010_aga5Option.BoolValue)
            {
                heatingValue = (double)this.c127ForB010.GetOutput("VolGHVre").OutputUnit;
            }
            else if (this.b010_astmOption.BoolValue)
            {
                heatingValue = (double)this.c263ForB010.GetOutput("RealD_GHVvol_re").OutputUnit;
            }
            else if (this.b010_iso6976Option.BoolValue)
            {
                heatingValue = (double)this.c111ForB010.GetOutput("RealCVSm").OutputUnit;
            }
            else
            {
                // The fallthrough reads the API instance, as ConfigureSubCalc does when no earlier
                // option is set.
                heatingValue = (double)this.c103ForB010.GetOutput("Hvid_z").OutputUnit;
            }

            return heatingValue;
        }

        /// <summary>
        /// Calculates the sensitivity corresponding to the given compositional input.
        /// </summary>
        /// <param name="index">The index of the compositional input.</param>
        /// <param name="inputValue">The input value.</param>
        /// <param name="uncertaintyValue">The uncertainty in the input value.</param>
        /// <returns>The sensitivity.</returns>
        private double CalculateSensitivity(int index, double inputValue, double uncertaintyValue)
        {
            // c stays 0 when the uncertainty is not positive, when the index is neither in 0–21
            // nor 22 or 23, or when no id maps to the index.
            double c = 0;

            // A density subcalculation is configured on every call, before the uncertainty test.
            // COSTALD selects the c180 path and anything else c183; the same test picks the
            // density output further down.
            if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
            {
                this.ConfigureC180();
            }
            else
            {
                this.ConfigureC183();
            }

            // Zero or negative uncertainty skips all perturbation and returns 0 with no input
            // changed.
            if (uncertaintyValue > 0)
            {
                // Compositional coefficients
                if (index >= 0 && index <= 21)
                {
                    // The id names the perturbed component in the heating-value subcalculation. A
                    // null id, e.g. for indices 7 or 9–12, gives a coefficient of 0.
                    var id = this.B010_GetSubCalcId(index);

                    if (id == null)
                    {
                        return 0;
                    }

                    // Same dispatch as ConfigureSubCalc, so the instance perturbed here is the one
                    // that was configured.
                    Calculation calculation;
                    if (this.b010_aga5Option.BoolValue)
                    {
                        calculation = this.c127ForB010;
                    }
                    else if (this.b010_astmOption.BoolValue)
                    {
                        calculation = this.c263ForB010;
                    }
                    else if (this.b010_iso6976Option.BoolValue)
                    {
                        calculation = this.c111ForB010;
                    }
                    else
                    {
                        calculation = this.c103ForB010;
                    }

                    // The ids from B010_GetSubCalcId are the same strings the Configure methods
                    // write to.
                    var input = calculation.GetInput(id);
                    // Saved before the unit switch and written back at the end of this branch.
                    var initialValue = input.Value;

                    // Switches the perturbed input to Unit so the raw value and dx are read in the
                    // same units. It is set back to a fraction at the end of this branch.
                    input.Units = FactorUnits.PerCent;
                    // dx is the component's standard uncertainty, the mol uncertainty divided by
                    // its PD_Div entry. For example, 0.2 % over a divisor of 2 gives dx = 0.1, so
                    // 90 % methane is evaluated at 89.9 and 90.1.
                    double dx = uncertaintyValue / this.PD_Div[index];

                    // Run calculation with input -dx
                    double value1 = inputValue + dx;
                    // value2 is the lower point and value1 the upper.
                    double value2 = inputValue - dx;
                    input.Value = value2;
                    // Heating value at the lower point, divided by 1e6 to match the scale at which
                    // BlockCalculations hands ECF to Fun_Comb_Unc.
                    double m1 = this.GetHeatingValueFromSubCalc() / 1000000;

                    // Run calculation with input +dx
                    input.Value = value1;
                    // Heating value at the upper point; the input stays at value1 until the reset
                    // below.
                    double m2 = this.GetHeatingValueFromSubCalc() / 1000000;

                    // Now find the standard density.
                    if (this.aga8Option.BoolValue)
                    {
                        // The standard-density instance follows the base reference options: under
                        // the AGA 8 option, Std 2017 selects c318 and any other Std selects c156;
                        // ASTM selects c263, and anything else c111. The second argument of
                        // GetSubCalcId picks the id set for that instance.
                        if (this.GetOptionGroup("Std").GetOption("2017").BoolValue)
                        {
                            calculation = this.c318;
                        }
                        else
                        {
                            calculation = this.c156;
                        }

                        // Id set 0 serves both AGA 8 instances.
                        id = this.GetSubCalcId(index, 0);
                    }
                    else if (this.astmOption.BoolValue)
                    {
                        calculation = this.c263;
                        id = this.GetSubCalcId(index, 1);
                    }
                    else
                    {
                        calculation = this.c111;
                        id = this.GetSubCalcId(index, 2);
                    }

                    // With no standard-density id for the component, the coefficient is also 0.
                    if (id == null)
                    {
                        return 0;
                    }

                    // The same dx and the same two points are applied to the standard-density
                    // input.
                    var stdDensityInput = calculation.GetInput(id);
                    var stdDensityInitialValue = stdDensityInput.Value;

                    stdDensityInput.Units = FactorUnits.PerCent;
                    dx = uncertaintyValue / this.PD_Div[index];

                    value1 = inputValue + dx;
                    value2 = inputValue - dx;

                    stdDensityInput.Value = value2;
                    // Standard density at the lower point; the line density at the same point is
                    // read once the density input has moved there too.
                    double d1 = this.GetStdDensityFromSubCalc();

                    // Now find the density.
                    id = this.GetSubCalcId(index, 3);

                    // Id set 3 of GetSubCalcId names the component in the density subcalculation,
                    // c180 under COSTALD or c183 otherwise.
                    Input densityInput = null;
                    if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                    {
                        densityInput = this.c180.GetInput(id);
                    }
                    else
                    {
                        densityInput = this.c183.GetInput(id);
                    }
                    
                    var initialDensityValue = densityInput.Value;

                    densityInput.Units = FactorUnits.PerCent;
                    densityInput.Value = value2;

                    double r1 = 0;
                    if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                    {
                        r1 = (double)this.c180.GetOutput("Density").OutputUnit;
                    }
                    else
                    {
                        r1 = (double)this.c183.GetOutput("LNG Density").OutputUnit;
                    }

                    // j1 is line density over standard density at the lower point. Multiplied by
                    // m1 it gives the lower product of the difference.
                    double j1 = r1 / d1;

                    // Repeat with +dx
                    stdDensityInput.Value = value1;
                    // At the upper point the standard density and the density inputs both move to
                    // value1, so j2 pairs values at the same composition.
                    double d2 = this.GetStdDensityFromSubCalc();

                    densityInput.Value = value1;
                    double r2 = 0;
                    if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                    {
                        r2 = (double)this.c180.GetOutput("Density").OutputUnit;
                    }
                    else
                    {
                        r2 = (double)this.c183.GetOutput("LNG Density").OutputUnit;
                    }

                    double j2 = r2 / d2;

                    // Central difference of heating value × density ratio: c = (m2·j2 − m1·j1) /
                    // (2·dx). For example, products 0.02410 and 0.02400 with dx = 0.1 give c =
                    // 0.0001 / 0.2 = 0.0005 per percent.
                    double m3 = m2 * j2;
                    double m4 = m1 * j1;
                    c = (m3 - m4) / (2 * dx);

                    // Reset inputs
                    input.Value = initialValue;
                    input.Units = FactorUnits.Decimal;

                    stdDensityInput.Value = stdDensityInitialValue;
                    stdDensityInput.Units = FactorUnits.Decimal;
                    densityInput.Value = initialDensityValue;
                    densityInput.Units = FactorUnits.Decimal;
                }
                else if (index == 22 || index == 23)
                {
                    // Work out current method value
                    double m = this.GetHeatingValueFromSubCalc() / 1000000;

                    // and the methods temp/pres divisor.
                    Input i;
                    double div;
                    // Pressure uses c180's fluid pressure in bara whatever the Method option says.
                    // Temperature uses c180 under COSTALD and c183 otherwise, and the divisor is
                    // the matching k-factor.
                    if (index == 22)
                    {
                        i = this.c180.GetInput("Pressure of Fluid");
                        div = this.pressureKfactor;
                        i.Units = PressureUnits.bara;
                    }
                    else if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                    {
                        // The temperature input's units are not changed, so the value and
                        // uncertainty passed in must already be in that input's units.
                        i = this.c180.GetInput("Temperature of Fluid");
                        div = this.temperatureKfactor;
                    }
                    else
                    {
                        i = this.c183.GetInput("Temperature");
                        div = this.temperatureKfactor;
                    }

                    // Saved so the fluid input can be written back after the two evaluations.
                    double val = i.Value;

                    // Work out the previous "division" of the temp/pres divisor.
                    double v1 = uncertaintyValue / div;
                    // The line value moves by u/k both ways. For example, 110 with uncertainty 0.5
                    // and k = 2 is evaluated at 109.75 and 110.25.
                    double v2 = inputValue + v1;
                    double v3 = inputValue - v1;

                    // Run the sub calc with input U - x/div*(prev input)
                    i.Value = v3;
                    // Only the density differs between the two runs, since the heating value m and
                    // the standard density d are each read once.
                    double r1 = 0;
                    if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                    {
                        r1 = (double)this.c180.GetOutput("Density").OutputUnit;
                    }
                    else
                    {
                        r1 = (double)this.c183.GetOutput("LNG Density").OutputUnit;
                    }

                    // Run the sub calc with input U + x/div*(prev input)
                    i.Value = v2;
                    double r2 = 0;
                    if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                    {
                        r2 = (double)this.c180.GetOutput("Density").OutputUnit;
                    }
                    else
                    {
                        r2 = (double)this.c183.GetOutput("LNG Density").OutputUnit;
                    }

                    // Work out the standard density.
                    double d = this.GetStdDensity();
                    double j1 = r1 / d;
                    double j2 = r2 / d;
                    double m1 = m * j2;
                    double m2 = m * j1;
                    // Here c = m·(r2 − r1) / d / (2·v1), the change in density ratio over a step
                    // of 2·v1 times the heating value; in the example above the step is 0.5.
                    c = (m1 - m2) / (2 * v1);

                    // Reset input.
                    i.Value = val;

                    // Reset units.
                    if (index == 2)
                    {
                        i.Units = PressureUnits.Pa;
                    }
                }
            }

            // The coefficient is per unit of the value passed in: per percent for components and
            // per bar for pressure.
            return c;
        }

        /// <summary>
        /// Maps a component number to the heating-value subcalculation's input id for the selected
        /// reference. Only 0–6, 8, 13 and 21 have ids; every other index, including any outside
        /// 0–21, returns null, which CalculateSensitivity turns into a zero coefficient.
        /// </summary>
        private string B010_GetSubCalcId(int index)
        {
            if (this.b010_aga5Option.BoolValue)
            {
                // AGA and ASTM share one mapping because both subcalculations use the same input
                // ids, e.g. "MethaneInput".
                switch (index)
                {
                    case 0: return "MethaneInput";
                    case 1: return "EthaneInput";
                    case 2: return "PropaneInput";
                    case 3: return "n-ButaneInput";
                    case 4: return "i-ButaneInput";
                    case 5: return "n-PentaneInput";
                    case 6: return "i-PentaneInput";
                    case 7: return null;
                    case 8: return "n-HexaneInput";
                    case 9: return null;
                    case 10: return null;
                    case 11: return null;
                    case 12: return null;
                    case 13: return "NitrogenInput";
                    case 14: return null;
                    case 15: return null;
                    case 16: return null;
                    case 17: return null;
                    case 18: return null;
                    case 19: return null;
                    case 20: return null;
                    case 21: return "OxygenInput";
                    default: return null;
                }
            }
            else if (this.b010_astmOption.BoolValue)
            {
                switch (index)
                {
                    case 0: return "MethaneInput";
                    case 1: return "EthaneInput";
                    case 2: return "PropaneInput";
                    case 3: return "n-ButaneInput";
                    case 4: return "i-ButaneInput";
                    case 5: return "n-PentaneInput";
                    case 6: return "i-PentaneInput";
                    case 7: return null;
                    case 8: return "n-HexaneInput";
                    case 9: return null;
                    case 10: return null;
                    case 11: return null;
                    case 12: return null;
                    case 13: return "NitrogenInput";
                    case 14: return null;
                    case 15: return null;
                    case 16: return null;
                    case 17: return null;
                    case 18: return null;
                    case 19: return null;
                    case 20: return null;
                    case 21: return "OxygenInput";
                    default: return null;
                }
            }
            else if (this.b010_iso6976Option.BoolValue)
            {
                // ISO ids are the upper-case formula names written in ConfigureC111.
                switch (index)
                {
                    case 0: return "CH4";
                    case 1: return "C2H6";
                    case 2: return "C3H8";
                    case 3: return "C4H10_n";
                    case 4: return "C4H10_iso";
                    case 5: return "C5H12_n";
                    case 6: return "C5H12_iso";
                    case 7: return null;
                    case 8: return "C6H14_n";
                    case 9: return null;
                    case 10: return null;
                    case 11: return null;
                    case 12: return null;
                    case 13: return "N2";
                    case 14: return null;
                    case 15: return null;
                    case 16: return null;
                    case 17: return null;
                    case 18: return null;
                    case 19: return null;
                    case 20: return null;
                    case 21: return "O2";
                    default: return null;
                }
            }
            else
            {
                // The last branch covers API and the no-selection state, matching the fallthrough
                // in ConfigureSubCalc.
                switch (index)
                {
                    case 0: return "ch4";
                    case 1: return "c2h6";
                    case 2: return "c3h8";
                    case 3: return "c4h10";
                    case 4: return "ic4h10";
                    case 5: return "c5h12";
                    case 6: return "ic5h12";
                    case 7: return null;
                    case 8: return "c6h14";
                    case 9: return null;
                    case 10: return null;
                    case 11: return null;
                    case 12: return null;
                    case 13: return "n2";
                    case 14: return null;
                    case 15: return null;
                    case 16: return null;
                    case 17: return null;
                    case 18: return null;
                    case 19: return null;
                    case 20: return null;
                    case 21: return "o2";
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Builds the displayed budget: one row per contribution, then a blank row and a
        /// root-sum-square total. The total is summed here from the row values, separately from the
        /// Fun_Comb_Unc result.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable dataTable = CommonFunctions.CreateInputTableAndColumns();

            var percentUnit = " %";
            var cvUnit = " " + EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3);

            // A full BlockCalculations run supplies the sensitivities. partials is packed (7 is
            // n-hexane, 8 nitrogen, 9 oxygen) while PD_Div is indexed by component number, so the
            // two indices differ from hexane onward.
            var ecf = this.BlockCalculations();
            var partials = ecf[2];
            // Accumulates (u / div · c)² over every row; the final row shows its square root.
            double combinedAbsoluteUncertainty = 0;

            DataRow row;

            // CH4
            row = dataTable.NewRow();
            // Columns: 0 symbol, 1 name, 2 uncertainty, 3 distribution, 4 divisor, 5 standard
            // uncertainty, 6 sensitivity, 7 contribution. For example, 0.2 % over 2 with c =
            // 0.0005 gives 0.1 % and 0.00005.
            row[0] = "CH₄";
            row[1] = this.methaneInput.Name;
            row[2] = this.methaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnit;
            row[3] = "Normal";
            row[4] = this.PD_Div[0];
            row[5] = (this.methaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[0]).ToString() + percentUnit;
            row[6] = partials[0];
            row[7] = ((this.methaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[0]) * partials[0]).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            // The square of the same contribution shown in column 7.
            combinedAbsoluteUncertainty += Math.Pow((this.methaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[0]) * partials[0], 2);

            // C2H6
            row = dataTable.NewRow();
            row[0] = "C₂H₆";
            row[1] = this.ethaneInput.Name;
            row[2] = this.ethaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnit;
            row[3] = "Normal";
            row[4] = this.PD_Div[1];
            row[5] = (this.ethaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[1]).ToString() + percentUnit;
            row[6] = partials[1];
            row[7] = ((this.ethaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[1]) * partials[1]).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            combinedAbsoluteUncertainty += Math.Pow((this.ethaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[1]) * partials[1], 2);

            // C3H8
            row = dataTable.NewRow();
            row[0] = "C₃H₈";
            row[1] = this.propaneInput.Name;
            row[2] = this.propaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnit;
            row[3] = "Normal";
            row[4] = this.PD_Div[2];
            row[5] = (this.propaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[2]).ToString() + percentUnit;
            row[6] = partials[2];
            row[7] = ((this.propaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[2]) * partials[2]).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            combinedAbsoluteUncertainty += Math.Pow((this.propaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[2]) * partials[2], 2);

            // nC4H10
            row = dataTable.NewRow();
            row[0] = "nC₄H₁₀";
            row[1] = this.nButaneInput.Name;
            row[2] = this.nButaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnit;
            row[3] = "Normal";
            row[4] = this.PD_Div[3];
            row[5] = (this.nButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[3]).ToString() + percentUnit;
            row[6] = partials[3];
            row[7] = ((this.nButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[3]) * partials[3]).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            combinedAbsoluteUncertainty += Math.Pow((this.nButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[3]) * partials[3], 2);

            // iC4H10
            row = dataTable.NewRow();
            row[0] = "iC₄H₁₀";
            row[1] = this.iButaneInput.Name;
            row[2] = this.iButaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnit;
            row[3] = "Normal";
            row[4] = this.PD_Div[4];
            row[5] = (this.iButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[4]).ToString() + percentUnit;
            row[6] = partials[4];
            row[7] = ((this.iButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[4]) * partials[4]).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            combinedAbsoluteUncertainty += Math.Pow((this.iButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[4]) * partials[4], 2);

            // nC5H12
            row = dataTable.NewRow();
            row[0] = "nC₅H₁₂";
            row[1] = this.nPentaneInput.Name;
            row[2] = this.nPentaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnit;
            row[3] = "Normal";
            row[4] = this.PD_Div[5];
            row[5] = (this.nPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[5]).ToString() + percentUnit;
            row[6] = partials[5];
            row[7] = ((this.nPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[5]) * partials[5]).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            combinedAbsoluteUncertainty += Math.Pow((this.nPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[5]) * partials[5], 2);

            // iC5H12
            row = dataTable.NewRow();
            row[0] = "iC₅H₁₂";
            row[1] = this.iPentaneInput.Name;
            row[2] = this.iPentaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnit;
            row[3] = "Normal";
            row[4] = this.PD_Div[6];
            row[5] = (this.iPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[6]).ToString() + percentUnit;
            row[6] = partials[6];
            row[7] = ((this.iPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[6]) * partials[6]).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            combinedAbsoluteUncertainty += Math.Pow((this.iPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[6]) * partials[6], 2);

            // nC6H14
            row = dataTable.NewRow();
            row[0] = "nC₆H₁₄";
            row[1] = this.nHexaneInput.Name;
            row[2] = this.nHexaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnit;
            row[3] = "Normal";
            row[4] = this.PD_Div[8];
            row[5] = (this.nHexaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[8]).ToString() + percentUnit;
            // n-Hexane takes its sensitivity from partials[7] but its divisor from PD_Div[8], per
            // the index note above.
            row[6] = partials[7];
            row[7] = ((this.nHexaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[8]) * partials[7]).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            combinedAbsoluteUncertainty += Math.Pow((this.nHexaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[8]) * partials[7], 2);

            // N2
            row = dataTable.NewRow();
            row[0] = "N₂";
            row[1] = this.nitrogenInput.Name;
            row[2] = this.nitrogenMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnit;
            row[3] = "Normal";
            row[4] = this.PD_Div[13];
            row[5] = (this.nitrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[13]).ToString() + percentUnit;
            row[6] = partials[8];
            row[7] = ((this.nitrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[13]) * partials[8]).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            combinedAbsoluteUncertainty += Math.Pow((this.nitrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[13]) * partials[8], 2);

            // O2
            row = dataTable.NewRow();
            row[0] = "O₂";
            row[1] = this.oxygenInput.Name;
            row[2] = this.oxygenMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnit;
            row[3] = "Normal";
            row[4] = this.PD_Div[21];
            row[5] = (this.oxygenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[21]).ToString() + percentUnit;
            row[6] = partials[9];
            row[7] = ((this.oxygenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[21]) * partials[9]).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            combinedAbsoluteUncertainty += Math.Pow((this.oxygenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[21]) * partials[9], 2);

            // The pressure row is added only under COSTALD.
            if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
            {
                // Pressure
                var pressureUnit = this.pressureUnit.Units;
                var pressureUnitDescription = " " + EnumHelper.GetDescription(pressureUnit);
                // The value comes from the base "UPress" input, in the unit held by the base
                // pressureUnit field.
                var val = this.GetInput("UPress").InputUnit[pressureUnit];
                var partial = partials[10];

                row = dataTable.NewRow();
                row[0] = "P";
                row[1] = "Pressure";
                row[2] = val.ToString() + pressureUnitDescription;
                row[3] = "Normal";
                row[4] = this.pressureKfactor;
                row[5] = (val / this.pressureKfactor).ToString() + pressureUnitDescription;
                row[6] = partial;
                row[7] = ((val / this.pressureKfactor) * partial).ToString() + cvUnit;
                dataTable.Rows.Add(row);
                combinedAbsoluteUncertainty += Math.Pow((val / this.pressureKfactor) * partial, 2);
            }

            // Temperature
            var temperatureUnit = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)this.GetInput("LineTemp").Units);
            var temperatureUnitDescription = " " + EnumHelper.GetDescription(temperatureUnit);
            // Read in the temperature-difference unit that CommonFunctions derives from LineTemp's
            // unit, and labelled with it.
            var temp = this.GetInput("UTemp").InputUnit[temperatureUnit];
            var partial2 = partials[11];

            row = dataTable.NewRow();
            row[0] = "T";
            row[1] = "Temperature";
            row[2] = temp.ToString() + temperatureUnitDescription;
            row[3] = "Normal";
            row[4] = this.temperatureKfactor;
            row[5] = (temp / this.temperatureKfactor).ToString() + temperatureUnitDescription;
            row[6] = partial2;
            row[7] = ((temp / this.temperatureKfactor) * partial2).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            combinedAbsoluteUncertainty += Math.Pow((temp / this.temperatureKfactor) * partial2, 2);

            // EOS
            var eosUnit = ecf[1][12];

            // eosUnit holds the EOS value from BlockCalculations (exp_term / 1e6), not a unit; its
            // sensitivity is shown as 1, matching the c24 output.
            row = dataTable.NewRow();
            row[0] = "EOS";
            row[1] = "Equation of state";
            row[2] = eosUnit;
            row[3] = "Normal";
            // The divisor is the coverage factor input, as BlockCalculations uses for the same
            // term, so the row agrees with the combined ECF result.
            row[4] = (double)this.kfactor.InputUnit;
            row[5] = eosUnit / (double)this.kfactor.InputUnit;
            row[6] = 1;
            row[7] = (eosUnit / (double)this.kfactor.InputUnit).ToString() + cvUnit;
            dataTable.Rows.Add(row);
            combinedAbsoluteUncertainty += Math.Pow((eosUnit / (double)this.kfactor.InputUnit), 2);

            // A blank separator row before the total.
            row = dataTable.NewRow();
            dataTable.Rows.Add(row);

            // The total row fills only the last two columns: the formula and √Σ over every row
            // added above.
            row = dataTable.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(combinedAbsoluteUncertainty).ToString() + cvUnit;
            dataTable.Rows.Add(row);

            // Replaces the whole InputTables list with a single table on each call.
            this.InputTables = new List<Mitevik.Pelrevo.Calculation.UncertaintyTable>
            {
                new Mitevik.Pelrevo.Calculation.UncertaintyTable()
                {
                    Table = dataTable,
                },
            };
        }

        /// <summary>
        /// One-row summary read from the ECF outputs. Building it evaluates those outputs and,
        /// through them, BlockCalculations.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable dataTable = CommonFunctions.CreateOutputTableAndColumns();

            var cvUnit = " " + EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3);

            DataRow row = dataTable.NewRow();
            row[0] = "ECF";
            row[1] = "ECF";
            // Values are read explicitly in MJ/m³ and percent, so the text matches the unit
            // suffixes appended.
            row[2] = this.GetOutput("ECF").OutputUnit[EnergyPerVolumeUnits.MJperm3].ToString() + cvUnit;
            row[3] = this.GetOutput("StdAbsECF").OutputUnit[EnergyPerVolumeUnits.MJperm3].ToString() + cvUnit;
            row[4] = "Normal";
            // The coverage factor, shown as the divisor between the standard and expanded
            // uncertainties.
            row[5] = (double)this.kfactor.InputUnit;
            row[6] = this.GetOutput("ExpAbsECF").OutputUnit[EnergyPerVolumeUnits.MJperm3].ToString() + cvUnit;
            row[7] = this.GetOutput("RelAbsECF").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            dataTable.Rows.Add(row);

            // Assigned whole, replacing the previous table.
            this.OutputTable = dataTable;
        }

        /// <summary>
        /// Write-only setter for the pressure divisor. Since nothing is cached, it takes effect on
        /// the next BlockCalculations, coefficient or table computation.
        /// </summary>
        public double PressureKFactor
        {
            set
            {
                this.pressureKfactor = value;
            }
        }

        /// <summary>
        /// Write-only setter for the temperature divisor, with the same immediate effect as the
        /// pressure one.
        /// </summary>
        public double TemperatureKFactor
        {
            set
            {
                this.temperatureKfactor = value;
            }
        }

        /// <summary>
        /// Replaces PD_Div as a whole. The array must have at least 22 entries, since index 21 is
        /// read, and its positions are component numbers, not the packed positions of
        /// BlockCalculations.
        /// </summary>
        public double[] PDDivArray
        {
            set
            {
                this.PD_Div = value;
            }
        }
    }
}
