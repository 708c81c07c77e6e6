/*
 * Computes a gas stream's calorific value per volume and its uncertainty budget, building on the
 * fluid composition, density calculations and divisor array inherited from BL007. A radio choice
 * of reference method picks one of four held sub-calculations: ConfigureSubCalc copies the
 * composition and matching options into it, and GetHeatingValueFromSubCalc reads its heating-value
 * output back. Coefficients c0 to c23 come from central differences: one component or line
 * condition is moved by its uncertainty over a divisor, heating value and density ratio are
 * recomputed, and the moved inputs are put back. BlockCalculations scales the heating value by the
 * VCF input and gathers uncertainties, divisors and coefficients in one 25-slot order for
 * CommonFunctions.Fun_Comb_Unc; the four result outputs and both tables read from it. The
 * coefficient path reads the selected sub-calculation without configuring it, and
 * BlockCalculations reads B010_CVvol, whose function configures it, before the coefficients.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Mitevik.UncertaintyPlus.Model;


namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Uses inherited members it does not declare, among them the component inputs and their Mol
    /// uncertainty inputs, PD_Div, reAllocationTable, the c318, c156, c263 and c111 calculations,
    /// stdDensityAga8Option, astmOption and the standard-density helpers.
    /// </summary>
    public class BL010 : BL007
    {
        /// <summary>
        /// Serves as the base title, as the id of the main value output and as the label in the
        /// output table row.
        /// </summary>
        public const string CalcTitle = "ECF";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string is read day first, then
        /// month.
        /// </summary>
        public const string CalcLastModified = "28/04/2022";

        #region private property

        /// <summary>
        /// Divisor for the temperature uncertainty in the c23 perturbation, slot 23 of the divisor
        /// array and the temperature table row; 2 until set through TemperatureKFactor.
        /// </summary>
        private double temperatureKfactor = 2;

        /// <summary>
        /// Divisor for the pressure uncertainty in the c22 perturbation, slot 22 of the divisor
        /// array and the pressure table row; 2 until set through PressureKFactor.
        /// </summary>
        private double pressureKfactor = 2;

        #endregion

        #region private fields

        /// <summary>
        /// The four reference options are always tested in the same order, AGA, ASTM, then ISO,
        /// with the C103 path as the fall-through; changing the order in one method and not the
        /// others would pair a configuration with the wrong output.
        /// </summary>
        private Option b010_aga5Option;

        private Option b010_astmOption;

        private Option b010_iso6976Option;

        /// <summary>
        /// Only used in InitActivations; the API choice is reached in the other methods because
        /// none of the three options tested before it is set.
        /// </summary>
        private Option b010_apiOption;

        /// <summary>
        /// The coverage factor: slot 24 of the divisor array, the last argument to Fun_Comb_Unc and
        /// the k column of the output table.
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// The same input that BlockCalculations looks up by the id B010_UEOS for the third term of
        /// the root-sum-square.
        /// </summary>
        private Input ueosInput;

        /// <summary>
        /// Copied to PInput of the AGA sub-calculation and to PbInput of the ASTM one; the ISO and
        /// C103 paths do not read it.
        /// </summary>
        private Input basePressure;

        /// <summary>
        /// Created once per instance and reused, so options and values written by earlier Configure
        /// calls stay on it between calculations; serves the API selection.
        /// </summary>
        private C103 c103ForB010 = new C103();

        /// <summary>
        /// Sub-calculation for the ISO 6976 selection, filled by ConfigureC111 and read through its
        /// RealCVSm output.
        /// </summary>
        private C111 c111ForB010 = new C111();

        /// <summary>
        /// Sub-calculation for the AGA 5 selection, filled by ConfigureC127 and read through its
        /// VolGHVre output.
        /// </summary>
        private C127 c127ForB010 = new C127();

        /// <summary>
        /// Sub-calculation for the ASTM D3588 selection, filled by ConfigureC263 and read through
        /// its RealD_GHVvol_re output.
        /// </summary>
        private C263 c263ForB010 = new C263();

        #endregion

        /// <summary>
        /// Sets the identity fields, registers the two table builders as refresh callbacks, then
        /// builds both tables once; those calls run the whole budget, so every input, output and
        /// option group they read by id must already exist when this body runs.
        /// </summary>
        public BL010()
        {
            UncertaintyRef = "BL-010";
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB"));
            // The same methods are called directly below, so the tables are filled at construction
            // and again whenever the base class invokes these delegates.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// Adds this block's option groups after the base groups, then turns off two base groups
        /// and moves the base Std selection; the ids given here are the ones the Configure methods
        /// and InitActivations look up by string.
        /// </summary>
        protected override void InitOptionGroups()
        {
            base.InitOptionGroups();

            // The options of this group are kept in fields because every method that chooses a
            // sub-calculation tests them directly; among them only ISO 6976 is created with true
            // as its second argument.
            OptionGroup og = AddOptionGroup(OptionGroupType.Radio, "B010_Calc", "Reference", true);
            b010_aga5Option = og.AddOption("AGA", false, true, "AGA 5");
            b010_astmOption = og.AddOption("ASTM", false, true, "ASTM D3588");
            b010_iso6976Option = og.AddOption("ISO", true, true, "ISO 6976");
            b010_apiOption = og.AddOption("API", false, true, "API MPMS Ch 14.5/GPA 2172");

            // Activated only under AGA 5; its Mol or Vol choice decides whether the standard
            // temperature or the standard conditions group is copied to the AGA sub-calculation.
            og = AddOptionGroup(OptionGroupType.Radio, "B010_HeatVal", "Heating Value Method", false);
            og.AddOption("Mol", true, true, "Molar");
            og.AddOption("Vol", false, true, "Volumetric");

            // The option ids here are passed unchanged to the AGA sub-calculation's StdTempOptnGp
            // in ConfigureC127, so each id must match an option id there.
            og = AddOptionGroup(OptionGroupType.Radio, "B010_StdTempOptnGp", "Standard temperature", false);
            og.AddNamedOption("0COptn", "0°C", true);
            og.AddNamedOption("15COptn", "15°C", false);
            og.AddNamedOption("20COptn", "20°C", false);
            og.AddNamedOption("25COptn", "25°C", false);
            og.AddNamedOption("60FOptn", "60°F", false);

            // As with the temperature group, these ids are passed unchanged to StdCondtnOptnGp of
            // the AGA sub-calculation, so renaming one here breaks that lookup.
            og = AddOptionGroup(OptionGroupType.Radio, "B010_StdCondtnOptnGp", "Standard conditions", false);
            og.AddNamedOption("0C100Optn", "0°C, 100kPa", true);
            og.AddNamedOption("15C101325Optn", "15°C, 101.325kPa", false);
            og.AddNamedOption("20CO980665ptn", "20°C, 98.0665kPa", false);
            og.AddNamedOption("59F14696Optn", "59°F, 14.696psi", false);
            og.AddNamedOption("60F144Optn", "60°F, 14.4psi", false);
            og.AddNamedOption("60F1465Optn", "60°F, 14.65psi", false);
            og.AddNamedOption("60F1469Optn", "60°F, 14.696psi", false);
            og.AddNamedOption("60F1473Optn", "60°F, 14.73psi", false);
            og.AddNamedOption("60F15025Optn", "60°F, 15.025psi", false);

            // ConfigureC263 maps these ids to table-year options; 89, 00 and 03 are tested by name
            // and anything else, including 08, selects 2009Optn.
            og = AddOptionGroup(OptionGroupType.Radio, "B010_ASTMStd", "Standard", false);
            og.AddOption("89", true, true, "1989");
            og.AddOption("00", false, true, "2000");
            og.AddOption("03", false, true, "2003");
            og.AddOption("08", false, true, "2009");

            // Picks the ISO 6976 edition; ConfigureC111 tests 83, 89 and 95 in turn and treats
            // every other state as 16.
            og = AddOptionGroup(OptionGroupType.Radio, "B010_ISOStd", "Standard", false);
            og.AddOption("83", false, true, "1983");
            og.AddOption("89", false, true, "1989");
            og.AddOption("95", false, true, "1995");
            og.AddOption("16", true, true, "2016");

            // One reference temperature group per ISO edition; InitActivations shows only the
            // group of the chosen edition, and the option ids match those set on the ISO
            // sub-calculation's RefTemp group.
            og = AddOptionGroup(OptionGroupType.Radio, "B010_RefTemp83", "Reference Temperature", false);
            og.AddNamedOption("25_0", "25/0", true, true);
            og.AddNamedOption("15_0", "15/0", false, true);
            og.AddNamedOption("0_0", "0/0", false, true);
            og.AddNamedOption("15_15", "15/15", false, true);

            // The 1989 group adds 25_20 to the four options of the 1983 group; ConfigureC111
            // treats it as the last branch.
            og = AddOptionGroup(OptionGroupType.Radio, "B010_RefTemp89", "Reference Temperature", false);
            og.AddNamedOption("25_0", "25/0", true, true);
            og.AddNamedOption("15_0", "15/0", false, true);
            og.AddNamedOption("0_0", "0/0", false, true);
            og.AddNamedOption("15_15", "15/15", false, true);
            og.AddNamedOption("25_20", "25/20", false, true);

            // The 1995 group has seven options and is the only edition group here whose option
            // created with true is 15_15 rather than 25_0.
            og = AddOptionGroup(OptionGroupType.Radio, "B010_RefTemp95", "Reference Temperature", false);
            og.AddNamedOption("25_0", "25/0", false, true);
            og.AddNamedOption("15_0", "15/0", false, true);
            og.AddNamedOption("0_0", "0/0", false, true);
            og.AddNamedOption("15_15", "15/15", true, true);
            og.AddNamedOption("25_20", "25/20", false, true);
            og.AddNamedOption("20_20", "20/20", false, true);
            og.AddNamedOption("25_15", "25/15", false, true);

            // The 2016 group is the largest, adding 60_60, which ConfigureC111 reaches through its
            // final else.
            og = AddOptionGroup(OptionGroupType.Radio, "B010_RefTemp16", "Reference Temperature", false);
            og.AddNamedOption("25_0", "25/0", true, true);
            og.AddNamedOption("15_0", "15/0", false, true);
            og.AddNamedOption("0_0", "0/0", false, true);
            og.AddNamedOption("15_15", "15/15", false, true);
            og.AddNamedOption("25_20", "25/20", false, true);
            og.AddNamedOption("20_20", "20/20", false, true);
            og.AddNamedOption("25_15", "25/15", false, true);
            og.AddNamedOption("60_60", "60/60", false, true);

            // Read only in ConfigureC103, where ids 0 and 1 are tested and any other state takes
            // the third PressureBase option.
            og = AddOptionGroup(OptionGroupType.Radio, "B010_BasePress", "Base Pressure", false);
            og.AddOption("0", true, true, "14.696 psi");
            og.AddOption("1", false, true, "14.73 psi");
            og.AddOption("2", false, true, "14.7345 psi");

            // Deactivates base groups by id; both ids must exist in the base option groups or
            // GetOptionGroup would not find them.
            GetOptionGroup("calcmethod").IsActive = false;

            GetOptionGroup("Gas Analysis").IsActive = false;

            // Moves the base Std selection to option 94; CalculateSensitivity uses c318 only when
            // the 2017 option of this group is set, so with this setting it uses c156.
            GetOptionGroup("Std").SelectedOption = GetOptionGroup("Std").GetOption("94");
        }

        /// <summary>
        /// Adds the block's inputs after the base inputs, all under the Inputs category.
        /// </summary>
        protected override void InitInputs()
        {
            base.InitInputs();

            //add required inputs
            kfactor = AddInput("Inputs", "B010_KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // Used only by the AGA and ASTM paths; InitActivations shows it for ASTM and for AGA
            // with the molar method.
            basePressure = AddInput("Inputs", "B010_BasePress", "Base pressure", 1.01325, false, new UTPressureU(), PressureUUnits.kPa);
            ueosInput = AddInput("Inputs", "B010_UEOS", "Uncertainty in equation of state", 0.1, true, new UTFactor(), FactorUnits.PerCent);           
            // Multiplies the calorific value in BlockCalculations to give the reported value UQv.
            AddInput("Inputs", "B010_VCF", 106.7453843, true, new UTScalar(), ScalarUnits.Scalar).Description = "** For B010 - Will come from B007 **";
            // First of the three relative terms combined into ubc in BlockCalculations, each
            // scaled by UQv.
            AddInput("Inputs", "B010_U_EOS_den", "Uncertainty in VCF equation", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "** For B010 -  Will come from B007 **";
            // Defaults to 0, and CalculateSensitivity returns 0 for a non-positive uncertainty, so
            // c22 and the pressure contribution stay 0 until a value is entered.
            AddInput("Inputs", "B010_U_press", "Uncertainty in pressure", 0d, true, new UTPressureU(), PressureUUnits.kPa).Description = "** For B010 -  Will come from B001 **";
            // Defaults to 0 like the pressure uncertainty, so c23 and the temperature contribution
            // are 0 until it is set.
            AddInput("Inputs", "B010_U_temp", "Uncertainty in temperature", 0d, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius).Description = "** For B010 -  Will come from B003 **";
        }

        /// <summary>
        /// Empty and without a base call, unlike InitInputs and InitOutputs.
        /// </summary>
        protected override void InitConstants()
        {
            //add required constants
        }

        /// <summary>
        /// Empty and without a base call, like InitConstants.
        /// </summary>
        protected override void InitIntermediates()
        {
            //add required outputs that is used by other calculations.
        }

        /// <summary>
        /// Adds one coefficient output per budget slot, the calorific value output and the four
        /// result outputs; the slot numbers in the c ids must match the index order that
        /// BlockCalculations uses for its three arrays.
        /// </summary>
        protected override void InitOutputs()
        {
            base.InitOutputs();
            
            // Each component coefficient passes the slot index, the component amount in percent
            // and the component's Mol uncertainty input in percent; the index picks the PD_Div
            // divisor and the input id moved in the sub-calculation.
            IOutput o = AddOutput("Coefficients", "B010_c0", () => CalculateSensitivity(0, methaneInput.InputUnit[FactorUnits.PerCent], methaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c1", () => CalculateSensitivity(1, ethaneInput.InputUnit[FactorUnits.PerCent], ethaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c2", () => CalculateSensitivity(2, propaneInput.InputUnit[FactorUnits.PerCent], propaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c3", () => CalculateSensitivity(3, nButaneInput.InputUnit[FactorUnits.PerCent], nButaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c4", () => CalculateSensitivity(4, iButaneInput.InputUnit[FactorUnits.PerCent], iButaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c5", () => CalculateSensitivity(5, nPentaneInput.InputUnit[FactorUnits.PerCent], nPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c6", () => CalculateSensitivity(6, iPentaneInput.InputUnit[FactorUnits.PerCent], iPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c7", () => CalculateSensitivity(7, neoPentaneInput.InputUnit[FactorUnits.PerCent], neoPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c8", () => CalculateSensitivity(8, nHexaneInput.InputUnit[FactorUnits.PerCent], nHexaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c9", () => CalculateSensitivity(9, nHeptaneInput.InputUnit[FactorUnits.PerCent], nHeptaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c10", () => CalculateSensitivity(10, nOctaneInput.InputUnit[FactorUnits.PerCent], nOctaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c11", () => CalculateSensitivity(11, nNonaneInput.InputUnit[FactorUnits.PerCent], nNonaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c12", () => CalculateSensitivity(12, nDecaneInput.InputUnit[FactorUnits.PerCent], nDecaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c13", () => CalculateSensitivity(13, nitrogenInput.InputUnit[FactorUnits.PerCent], nitrogenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c14", () => CalculateSensitivity(14, carbonDioxideInput.InputUnit[FactorUnits.PerCent], carbonDioxideMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c15", () => CalculateSensitivity(15, hydrogenInput.InputUnit[FactorUnits.PerCent], hydrogenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c16", () => CalculateSensitivity(16, waterInput.InputUnit[FactorUnits.PerCent], waterMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c17", () => CalculateSensitivity(17, hydrogenSulphideInput.InputUnit[FactorUnits.PerCent], hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c18", () => CalculateSensitivity(18, heliumInput.InputUnit[FactorUnits.PerCent], heliumMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c19", () => CalculateSensitivity(19, argonInput.InputUnit[FactorUnits.PerCent], argonMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c20", () => CalculateSensitivity(20, carbonMonoxideInput.InputUnit[FactorUnits.PerCent], carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            o = AddOutput("Coefficients", "B010_c21", () => CalculateSensitivity(21, oxygenInput.InputUnit[FactorUnits.PerCent], oxygenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            // The pressure coefficient takes line pressure and its uncertainty both in kPa, the
            // unit CalculateSensitivity switches the line pressure input to before moving it.
            o = AddOutput("Coefficients", "B010_c22", () => CalculateSensitivity(22, GetInput("LinePress").InputUnit[PressureUUnits.kPa], GetInput("B010_U_press").InputUnit[PressureUUnits.kPa]), false, new UTScalar(), ScalarUnits.Scalar);
            // Unlike pressure, temperature and its uncertainty are passed as raw doubles in
            // whatever units those inputs hold, with no unit conversion.
            o = AddOutput("Coefficients", "B010_c23", () => CalculateSensitivity(23, (double)GetInput("LineTemp").InputUnit, (double)GetInput("B010_U_temp").InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            // Fixed at 1 because the equation-of-state term, ubc, is already an energy per volume
            // and enters the sum unscaled.
            o = AddOutput("Coefficients", "B010_c24", () => 1, false, new UTScalar(), ScalarUnits.Scalar);
            // Its function configures the selected sub-calculation before reading the heating
            // value, which is why BlockCalculations reads this output first.
            o = AddOutput("Outputs", "B010_CVvol", "Calorific Value (Volumetric)", CalculateCalorificValue, false, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            // Groups the value and its three uncertainty outputs so the base class can find them
            // together in _outputValuesWithUncertainties.
            var outputValues = new OutputValuesWithUncertainties();
            // Each of these four functions calls BlockCalculations afresh and takes one entry of
            // its first row: [3] is UQv, [2] the standard uncertainty, [0] the expanded one, [1]
            // the relative one.
            o = AddOutput("Outputs", CalcTitle, "Calorific Value Of The Output Gas Stream", () => BlockCalculations()[0][3], true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            outputValues.Value = (Output)o;
            o = AddOutput("Outputs", "StdAbsECF", "Absolute uncertainty in ECF (Standard)", () => BlockCalculations()[0][2], true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            outputValues.AbsoluteUncertaintyStandard = (Output)o;
            o = AddOutput("Outputs", "ExpAbsECF", "Absolute uncertainty in ECF (Expanded)", () => BlockCalculations()[0][0], true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            outputValues.AbsoluteUncertaintyExpanded = (Output)o;
            // Entry [1] is the one result that BlockCalculations does not scale back by 10^6, and
            // it is shown in percent.
            o = AddOutput("Outputs", "RelAbsECF", "Relative uncertainty in ECF (Expanded)", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent);
            outputValues.RelativeUncertaintyExpanded = (Output)o;
            _outputValuesWithUncertainties.Add(outputValues);
        }

        /// <summary>
        /// Links options to the groups and inputs they reveal, before the base links run; the
        /// two-argument Activates calls reveal the target only when the second option is also set.
        /// </summary>
        protected override void InitActivations()
        {
            b010_aga5Option.Activates(GetOptionGroup("B010_HeatVal"));
            // Standard temperature is shown only for AGA 5 with the molar method, and standard
            // conditions only with the volumetric method.
            b010_aga5Option.Activates(GetOptionGroup("B010_StdTempOptnGp"), GetOptionGroup("B010_HeatVal").GetOption("Mol"));
            b010_aga5Option.Activates(GetOptionGroup("B010_StdCondtnOptnGp"), GetOptionGroup("B010_HeatVal").GetOption("Vol"));
            // For AGA the base pressure input is shown only with the molar method, though
            // ConfigureC127 writes it to PInput under both methods.
            b010_aga5Option.Activates(GetInput("B010_BasePress"), GetOptionGroup("B010_HeatVal").GetOption("Mol"));

            b010_astmOption.Activates(GetOptionGroup("B010_ASTMStd"));
            b010_astmOption.Activates(GetInput("B010_BasePress"));

            // The ISO edition group is shown first and each edition then reveals just its own
            // reference temperature group, so only the group ConfigureC111 will read is visible.
            b010_iso6976Option.Activates(GetOptionGroup("B010_ISOStd"));
            b010_iso6976Option.Activates(GetOptionGroup("B010_RefTemp83"), GetOptionGroup("B010_ISOStd").GetOption("83"));
            b010_iso6976Option.Activates(GetOptionGroup("B010_RefTemp89"), GetOptionGroup("B010_ISOStd").GetOption("89"));
            b010_iso6976Option.Activates(GetOptionGroup("B010_RefTemp95"), GetOptionGroup("B010_ISOStd").GetOption("95"));
            b010_iso6976Option.Activates(GetOptionGroup("B010_RefTemp16"), GetOptionGroup("B010_ISOStd").GetOption("16"));

            // The API option activates the base pressure option group, not the base pressure input
            // that the ASTM and AGA options activate.
            b010_apiOption.Activates(GetOptionGroup("B010_BasePress"));

            // Base activations run after this block's own links.
            base.InitActivations();

            // Drops from the Fluids category every input whose id is the trimmed first item of a
            // reAllocationTable entry.
            foreach (Tuple<string, string, string> tuple in reAllocationTable)
            {
                RemoveInput("Fluids", tuple.Item1.Trim());
            }
        }

        /// <summary>
        /// Returns a jagged array: [0] holds expanded, relative and standard uncertainty plus UQv,
        /// [1] the 25 uncertainties, [2] the 25 coefficients and [3] the 25 divisors; both table
        /// builders and the four result outputs index into this layout.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Reading this output runs CalculateCalorificValue, loading the selected
            // sub-calculation before the coefficient outputs are read below.
            double CVvol = (double)GetOutput("B010_CVvol").OutputUnit;
            // UQv is the calorific value times the VCF input; for example a calorific value of 40
            // with a VCF of 2 gives 80.
            double UQv = CVvol * (double)GetInput("B010_VCF").InputUnit;

            // Root-sum-square of three relative uncertainties, each first scaled by UQv; with all
            // three at 0.001 and UQv 100 each term is 0.1 and ubc is √0.03, about 0.173.
            var ubc = Math.Sqrt(Math.Pow((double)GetInput("B010_U_EOS_den").InputUnit * UQv, 2) + Math.Pow((double)GetInput("UEOS_bpc").InputUnit * UQv, 2) + Math.Pow((double)GetInput("B010_UEOS").InputUnit * UQv, 2));

            // Slots 0 to 21 are the components' Mol uncertainties in percent, 22 the pressure
            // uncertainty in kPa, 23 the raw temperature uncertainty and 24 ubc brought down by
            // 10^6, the same scale as the value passed to Fun_Comb_Unc.
            var Xcalori = new[]
            {
                methaneMolInput.InputUnit[FactorUnits.PerCent] ,
                ethaneMolInput.InputUnit[FactorUnits.PerCent] ,
                propaneMolInput.InputUnit[FactorUnits.PerCent] ,
                nButaneMolInput.InputUnit[FactorUnits.PerCent] ,
                iButaneMolInput.InputUnit[FactorUnits.PerCent] ,
                nPentaneMolInput.InputUnit[FactorUnits.PerCent] ,
                iPentaneMolInput.InputUnit[FactorUnits.PerCent] ,
                neoPentaneMolInput.InputUnit[FactorUnits.PerCent] ,
                nHexaneMolInput.InputUnit[FactorUnits.PerCent] ,
                nHeptaneMolInput.InputUnit[FactorUnits.PerCent] ,
                nOctaneMolInput.InputUnit[FactorUnits.PerCent] ,
                nNonaneMolInput.InputUnit[FactorUnits.PerCent] ,
                nDecaneMolInput.InputUnit[FactorUnits.PerCent] ,
                nitrogenMolInput.InputUnit[FactorUnits.PerCent] ,
                carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] ,
                hydrogenMolInput.InputUnit[FactorUnits.PerCent] ,
                waterMolInput.InputUnit[FactorUnits.PerCent] ,
                hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] ,
                heliumMolInput.InputUnit[FactorUnits.PerCent] ,
                argonMolInput.InputUnit[FactorUnits.PerCent] ,
                carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] ,
                oxygenMolInput.InputUnit[FactorUnits.PerCent] ,
                GetInput("B010_U_press").InputUnit[PressureUUnits.kPa] ,
                (double)GetInput("B010_U_temp").InputUnit ,
                ubc/1000000
            };


            // The coefficient for each slot, read from the outputs c0 to c24 in the same order as
            // the uncertainty array; a component the chosen method lacks has coefficient 0.
            var SensitivityCalori = new[]
            {
                (double)GetOutput("B010_c0").OutputUnit ,
                (double)GetOutput("B010_c1").OutputUnit ,
                (double)GetOutput("B010_c2").OutputUnit ,
                (double)GetOutput("B010_c3").OutputUnit ,
                (double)GetOutput("B010_c4").OutputUnit ,
                (double)GetOutput("B010_c5").OutputUnit ,
                (double)GetOutput("B010_c6").OutputUnit ,
                (double)GetOutput("B010_c7").OutputUnit ,
                (double)GetOutput("B010_c8").OutputUnit ,
                (double)GetOutput("B010_c9").OutputUnit ,
                (double)GetOutput("B010_c10").OutputUnit ,
                (double)GetOutput("B010_c11").OutputUnit ,
                (double)GetOutput("B010_c12").OutputUnit ,
                (double)GetOutput("B010_c13").OutputUnit ,
                (double)GetOutput("B010_c14").OutputUnit ,
                (double)GetOutput("B010_c15").OutputUnit ,
                (double)GetOutput("B010_c16").OutputUnit ,
                (double)GetOutput("B010_c17").OutputUnit ,
                (double)GetOutput("B010_c18").OutputUnit ,
                (double)GetOutput("B010_c19").OutputUnit ,
                (double)GetOutput("B010_c20").OutputUnit ,
                (double)GetOutput("B010_c21").OutputUnit ,
                (double)GetOutput("B010_c22").OutputUnit,
                (double)GetOutput("B010_c23").OutputUnit,
                (double)GetOutput("B010_c24").OutputUnit
            };

            // The divisor for each slot: the inherited PD_Div entries for the components, the two
            // k factor fields for pressure and temperature, and the coverage factor input for the
            // equation-of-state term.
            var KFactor = new[]
            {
                PD_Div[0],
                PD_Div[1],
                PD_Div[2],
                PD_Div[3],
                PD_Div[4],
                PD_Div[5],
                PD_Div[6],
                PD_Div[7],
                PD_Div[8],
                PD_Div[9],
                PD_Div[10],
                PD_Div[11],
                PD_Div[12],
                PD_Div[13],
                PD_Div[14],
                PD_Div[15],
                PD_Div[16],
                PD_Div[17],
                PD_Div[18],
                PD_Div[19],
                PD_Div[20],
                PD_Div[21],
                pressureKfactor,
                temperatureKfactor,
                (double)kfactor.InputUnit
            };

            // The value is passed down by 10^6 to match the scaled ubc in slot 24; entries 0 and 2
            // are scaled back up below, so an expanded result of 0.05 becomes 50000, while entry 1
            // stays a ratio.
            var UOrigDouble = CommonFunctions.Fun_Comb_Unc(Xcalori, KFactor, SensitivityCalori, (UQv / Math.Pow(10, 6)), (double)kfactor.InputUnit);
            UOrigDouble[0] *= Math.Pow(10, 6); //Expanded
            UOrigDouble[2] *= Math.Pow(10, 6); //Standard           

            // The first row puts UQv last so that the output functions can reach both value and
            // uncertainties through one call.
            return new[] { new[] { UOrigDouble[0], UOrigDouble[1], UOrigDouble[2], UQv }, Xcalori, SensitivityCalori, KFactor };
        }

        /// <summary>
        /// Loads exactly one sub-calculation and returns; the test order matches
        /// GetHeatingValueFromSubCalc, CalculateSensitivity and B010_GetSubCalcId, and C103 handles
        /// the API selection and any state where none of the three is set.
        /// </summary>
        private void ConfigureSubCalc()
        {
            if (b010_aga5Option.BoolValue)
            {
                ConfigureC127();
                return;
            }

            if (b010_astmOption.BoolValue)
            {
                ConfigureC263();
                return;
            }

            if (b010_iso6976Option.BoolValue)
            {
                ConfigureC111();
                return;
            }

            ConfigureC103();
        }

        /// <summary>
        /// Writes the options first, then resets units, then writes all 22 composition values into
        /// the C103 sub-calculation by its lower-case input ids.
        /// </summary>
        private void ConfigureC103()
        {
            //c103ForB010

            //PressureConditions
            c103ForB010.GetOptionGroup("PressureConditions").GetOption("Dry").Value = true;

            //PressureBase
            if (GetOptionGroup("B010_BasePress").GetOption("0").BoolValue)
            {
                // Base pressure options 0, 1 and 2 of this block map to the C103 PressureBase
                // options 760, 762 and 30 in that order.
                c103ForB010.GetOptionGroup("PressureBase").GetOption("760").Value = true;
            }
            else if (GetOptionGroup("B010_BasePress").GetOption("1").BoolValue)
            {
                c103ForB010.GetOptionGroup("PressureBase").GetOption("762").Value = true;
            }
            else
            {
                // Reached for option 2 and for any state where neither option 0 nor option 1 is
                // set.
                c103ForB010.GetOptionGroup("PressureBase").GetOption("30").Value = true;
            }

            // Runs after the options and before the values; CalculateSensitivity later switches
            // one of these inputs to PerCent while it moves it and sets it to Decimal afterwards.
            c103ForB010.AllInputsToSiUnit();

            // The ids here, with c4h10 for n-butane and Nc5h12 for neo-pentane, must match the
            // else branch of B010_GetSubCalcId, which the sensitivity code uses to find the input
            // to move.
            c103ForB010.GetInput("ch4").Value = (double)methaneInput.InputUnit;
            c103ForB010.GetInput("c2h6").Value = (double)ethaneInput.InputUnit;
            c103ForB010.GetInput("c3h8").Value = (double)propaneInput.InputUnit;
            c103ForB010.GetInput("ic4h10").Value = (double)iButaneInput.InputUnit;
            c103ForB010.GetInput("c4h10").Value = (double)nButaneInput.InputUnit;
            c103ForB010.GetInput("ic5h12").Value = (double)iPentaneInput.InputUnit;
            c103ForB010.GetInput("c5h12").Value = (double)nPentaneInput.InputUnit;
            c103ForB010.GetInput("c6h14").Value = (double)nHexaneInput.InputUnit;
            c103ForB010.GetInput("c7h16").Value = (double)nHeptaneInput.InputUnit;
            c103ForB010.GetInput("c8h18").Value = (double)nOctaneInput.InputUnit;
            c103ForB010.GetInput("c9h20").Value = (double)nNonaneInput.InputUnit;
            c103ForB010.GetInput("c10h22").Value = (double)nDecaneInput.InputUnit;
            c103ForB010.GetInput("h2").Value = (double)hydrogenInput.InputUnit;
            c103ForB010.GetInput("he").Value = (double)heliumInput.InputUnit;
            c103ForB010.GetInput("h2o").Value = (double)waterInput.InputUnit;
            c103ForB010.GetInput("co").Value = (double)carbonMonoxideInput.InputUnit;
            c103ForB010.GetInput("n2").Value = (double)nitrogenInput.InputUnit;
            c103ForB010.GetInput("o2").Value = (double)oxygenInput.InputUnit;
            c103ForB010.GetInput("h2s").Value = (double)hydrogenSulphideInput.InputUnit;
            c103ForB010.GetInput("ar").Value = (double)argonInput.InputUnit;
            c103ForB010.GetInput("co2").Value = (double)carbonDioxideInput.InputUnit;
            c103ForB010.GetInput("Nc5h12").Value = (double)neoPentaneInput.InputUnit;
        }

        /// <summary>
        /// Fixes Tails and MWCalc, then sets Std, the gas analysis flags and the reference
        /// temperature for the selected ISO edition, and finally resets units and copies the 22
        /// components.
        /// </summary>
        private void ConfigureC111()
        {
            //c111ForB010
            //Tails
            c111ForB010.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            //MWCalc
            c111ForB010.GetOptionGroup("MWCalc").GetOption("Rounded").Value = true;

            // Holds the reference temperature group of the chosen edition; its option ids are
            // copied one to one into the sub-calculation's RefTemp group.
            OptionGroup og = null;

            // Editions are tested 83, 89, 95 in turn, so 2016 is the fall-through branch at the
            // end.
            if (GetOptionGroup("B010_ISOStd").GetOption("83").BoolValue)
            {
                //Std
                c111ForB010.GetOptionGroup("Std").GetOption("83").Value = true;
                //GasAnalysis
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                // Both analysis flags are turned off for 1983 and 1989 and on for 1995 and 2016.
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;

                // The 1983 group has four options, so its final else covers 15_15.
                og = GetOptionGroup("B010_RefTemp83");
                //RefTemp
                if (og.GetOption("25_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (og.GetOption("15_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (og.GetOption("0_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else
                {
                    // Also reached if none of the first three 1983 options is set.
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
            }
            else if (GetOptionGroup("B010_ISOStd").GetOption("89").BoolValue)
            {
                //Std
                c111ForB010.GetOptionGroup("Std").GetOption("89").Value = true;
                //GasAnalysis
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;

                // The 1989 group adds 25_20, which becomes the final else here.
                og = GetOptionGroup("B010_RefTemp89");
                //RefTemp
                if (og.GetOption("25_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (og.GetOption("15_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (og.GetOption("0_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (og.GetOption("15_15").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else
                {
                    // Reached for 25_20 or when no earlier 1989 option is set.
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
            }
            else if (GetOptionGroup("B010_ISOStd").GetOption("95").BoolValue)
            {
                //Std
                c111ForB010.GetOptionGroup("Std").GetOption("95").Value = true;
                //GasAnalysis
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;

                // The 1995 group has seven options; 25_15 is the fall-through.
                og = GetOptionGroup("B010_RefTemp95");
                //RefTemp
                if (og.GetOption("25_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (og.GetOption("15_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (og.GetOption("0_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (og.GetOption("15_15").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (og.GetOption("25_20").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (og.GetOption("20_20").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else
                {
                    // Reached for 25_15 or when none of the earlier 1995 options is set.
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
            }
            else
            {
                //Std
                c111ForB010.GetOptionGroup("Std").GetOption("16").Value = true;

                // Only the 2016 branch also switches MWCalc to Full, replacing the Rounded choice
                // set at the top, and copies the input with id BasePress into the sub-calculation.
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;

                //MWCalc
                c111ForB010.GetOptionGroup("MWCalc").GetOption("Full").Value = true;

                //BasePress
                c111ForB010.GetInput("BasePress").Value = (double)GetInput("BasePress").InputUnit;

                // The 2016 group has eight options; 60_60 is the fall-through.
                og = GetOptionGroup("B010_RefTemp16");
                //RefTemp
                if (og.GetOption("25_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (og.GetOption("15_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (og.GetOption("0_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (og.GetOption("15_15").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (og.GetOption("25_20").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (og.GetOption("20_20").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else if (og.GetOption("25_15").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
                else
                {
                    // Reached for 60_60 or when no earlier 2016 option is set.
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("60_60").Value = true;
                }
            }

            // Runs after all option changes and before the composition values, as in the other
            // Configure methods.
            c111ForB010.AllInputsToSiUnit();

            // The ISO ids here, such as C4H10_n and C5H12_neo, must match the ISO branch of
            // B010_GetSubCalcId; all 22 components are copied, neo-pentane included.
            c111ForB010.GetInput("CH4").Value = (double)methaneInput.InputUnit;
            c111ForB010.GetInput("C2H6").Value = (double)ethaneInput.InputUnit;
            c111ForB010.GetInput("C3H8").Value = (double)propaneInput.InputUnit;
            c111ForB010.GetInput("C4H10_n").Value = (double)nButaneInput.InputUnit;
            c111ForB010.GetInput("C4H10_iso").Value = (double)iButaneInput.InputUnit;
            c111ForB010.GetInput("C5H12_n").Value = (double)nPentaneInput.InputUnit;
            c111ForB010.GetInput("C5H12_iso").Value = (double)iPentaneInput.InputUnit;
            c111ForB010.GetInput("C5H12_neo").Value = (double)neoPentaneInput.InputUnit;
            c111ForB010.GetInput("C6H14_n").Value = (double)nHexaneInput.InputUnit;
            c111ForB010.GetInput("C7H16_n").Value = (double)nHeptaneInput.InputUnit;
            c111ForB010.GetInput("C8H18_n").Value = (double)nOctaneInput.InputUnit;
            c111ForB010.GetInput("C9H20_n").Value = (double)nNonaneInput.InputUnit;
            c111ForB010.GetInput("C10H22_n").Value = (double)nDecaneInput.InputUnit;
            c111ForB010.GetInput("N2").Value = (double)nitrogenInput.InputUnit;
            c111ForB010.GetInput("CO2").Value = (double)carbonDioxideInput.InputUnit;
            c111ForB010.GetInput("O2").Value = (double)oxygenInput.InputUnit;
            c111ForB010.GetInput("CO").Value = (double)carbonMonoxideInput.InputUnit;
            c111ForB010.GetInput("H2").Value = (double)hydrogenInput.InputUnit;
            c111ForB010.GetInput("H2O").Value = (double)waterInput.InputUnit;
            c111ForB010.GetInput("H2S").Value = (double)hydrogenSulphideInput.InputUnit;
            c111ForB010.GetInput("He").Value = (double)heliumInput.InputUnit;
            c111ForB010.GetInput("Ar").Value = (double)argonInput.InputUnit;
        }

        /// <summary>
        /// Sets the heating-value method and the matching standard condition choice on the AGA
        /// sub-calculation, then resets units and writes base pressure and 21 components.
        /// </summary>
        private void ConfigureC127()
        {
            //c127ForB010
            IOption option;

            //HeatValMethOptnGp
            if (GetOptionGroup("B010_HeatVal").GetOption("Mol").BoolValue)
            {
                // Molar method: the selected standard temperature option's Id is used as the
                // option id on the sub-calculation.
                c127ForB010.GetOptionGroup("HeatValMethOptnGp").GetOption("MolarOptn").Value = true;
                // One option of the group must be selected; with none, FirstOrDefault returns null
                // and reading option.Id throws.
                option = GetOptionGroup("B010_StdTempOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
                //StdTempOptnGp
                c127ForB010.GetOptionGroup("StdTempOptnGp").GetOption(option.Id).Value = true;
            }
            else
            {
                // Volumetric method: the standard conditions choice is passed across instead of
                // the temperature.
                c127ForB010.GetOptionGroup("HeatValMethOptnGp").GetOption("VolumeOptn").Value = true;
                option = GetOptionGroup("B010_StdCondtnOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
                // The same Id lookup applies, so the ids of B010_StdCondtnOptnGp must exist in the
                // sub-calculation's StdCondtnOptnGp.
                c127ForB010.GetOptionGroup("StdCondtnOptnGp").GetOption(option.Id).Value = true;
            }

            // Placed after the option changes and before the values, as in the other Configure
            // methods.
            c127ForB010.AllInputsToSiUnit();

            // Written under both heating-value methods, though InitActivations shows the base
            // pressure input only with the molar method.
            c127ForB010.GetInput("PInput").Value = (double)basePressure.InputUnit;
            // Neo-pentane is not written here, which matches the null that B010_GetSubCalcId
            // returns for index 7 under AGA; its coefficient is then 0.
            c127ForB010.GetInput("MethaneInput").Value = (double)methaneInput.InputUnit;
            c127ForB010.GetInput("EthaneInput").Value = (double)ethaneInput.InputUnit;
            c127ForB010.GetInput("PropaneInput").Value = (double)propaneInput.InputUnit;
            c127ForB010.GetInput("i-ButaneInput").Value = (double)iButaneInput.InputUnit;
            c127ForB010.GetInput("n-ButaneInput").Value = (double)nButaneInput.InputUnit;
            c127ForB010.GetInput("i-PentaneInput").Value = (double)iPentaneInput.InputUnit;
            c127ForB010.GetInput("n-PentaneInput").Value = (double)nPentaneInput.InputUnit;
            c127ForB010.GetInput("n-HexaneInput").Value = (double)nHexaneInput.InputUnit;
            c127ForB010.GetInput("n-HeptaneInput").Value = (double)nHeptaneInput.InputUnit;
            c127ForB010.GetInput("n-OctaneInput").Value = (double)nOctaneInput.InputUnit;
            c127ForB010.GetInput("n-NonaneInput").Value = (double)nNonaneInput.InputUnit;
            c127ForB010.GetInput("n-DecaneInput").Value = (double)nDecaneInput.InputUnit;
            c127ForB010.GetInput("NitrogenInput").Value = (double)nitrogenInput.InputUnit;
            c127ForB010.GetInput("OxygenInput").Value = (double)oxygenInput.InputUnit;
            c127ForB010.GetInput("CarbonDioxideInput").Value = (double)carbonDioxideInput.InputUnit;
            c127ForB010.GetInput("CarbonMonoxideInput").Value = (double)carbonMonoxideInput.InputUnit;
            c127ForB010.GetInput("HydrogenSulphideInput").Value = (double)hydrogenSulphideInput.InputUnit;
            c127ForB010.GetInput("WaterInput").Value = (double)waterInput.InputUnit;
            c127ForB010.GetInput("HydrogenInput").Value = (double)hydrogenInput.InputUnit;
            c127ForB010.GetInput("HeliumInput").Value = (double)heliumInput.InputUnit;
            c127ForB010.GetInput("ArgonInput").Value = (double)argonInput.InputUnit;
        }

        /// <summary>
        /// Selects the reference gas analysis option and the table year, then resets units and
        /// writes base pressure and 16 components.
        /// </summary>
        private void ConfigureC263()
        {
            //c263ForB010
            //GasAnalysOptnGp
            c263ForB010.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;

            //TabYr
            if (GetOptionGroup("B010_ASTMStd").GetOption("89").BoolValue)
            {
                // Year options map 89 to 1989Optn, 00 to 2000Optn and 03 to 2003Optn; the else
                // below covers 08.
                c263ForB010.GetOptionGroup("TabYrOptnGp").GetOption("1989Optn").Value = true;
            }
            else if (GetOptionGroup("B010_ASTMStd").GetOption("00").BoolValue)
            {
                c263ForB010.GetOptionGroup("TabYrOptnGp").GetOption("2000Optn").Value = true;
            }
            else if (GetOptionGroup("B010_ASTMStd").GetOption("03").BoolValue)
            {
                c263ForB010.GetOptionGroup("TabYrOptnGp").GetOption("2003Optn").Value = true;
            }
            else
            {
                // Reached for option 08, and for any state where none of the three earlier options
                // is set.
                c263ForB010.GetOptionGroup("TabYrOptnGp").GetOption("2009Optn").Value = true;
            }

            // Runs between the option changes and the value writes, as in the other Configure
            // methods.
            c263ForB010.AllInputsToSiUnit();

            // Base pressure is written as a raw double, like the composition values below.
            c263ForB010.GetInput("PbInput").Value = (double)basePressure.InputUnit;
            // Neo-pentane, hydrogen, water, hydrogen sulphide, helium and argon are not written;
            // B010_GetSubCalcId returns null for those six indexes under ASTM, so their
            // coefficients are 0.
            c263ForB010.GetInput("MethaneInput").Value = (double)methaneInput.InputUnit;
            c263ForB010.GetInput("EthaneInput").Value = (double)ethaneInput.InputUnit;
            c263ForB010.GetInput("PropaneInput").Value = (double)propaneInput.InputUnit;
            c263ForB010.GetInput("i-ButaneInput").Value = (double)iButaneInput.InputUnit;
            c263ForB010.GetInput("n-ButaneInput").Value = (double)nButaneInput.InputUnit;
            c263ForB010.GetInput("i-PentaneInput").Value = (double)iPentaneInput.InputUnit;
            c263ForB010.GetInput("n-PentaneInput").Value = (double)nPentaneInput.InputUnit;
            c263ForB010.GetInput("n-HexaneInput").Value = (double)nHexaneInput.InputUnit;
            c263ForB010.GetInput("n-HeptaneInput").Value = (double)nHeptaneInput.InputUnit;
            c263ForB010.GetInput("n-OctaneInput").Value = (double)nOctaneInput.InputUnit;
            c263ForB010.GetInput("n-NonaneInput").Value = (double)nNonaneInput.InputUnit;
            c263ForB010.GetInput("n-DecaneInput").Value = (double)nDecaneInput.InputUnit;
            c263ForB010.GetInput("NitrogenInput").Value = (double)nitrogenInput.InputUnit;
            c263ForB010.GetInput("CarbonDioxideInput").Value = (double)carbonDioxideInput.InputUnit;
            c263ForB010.GetInput("CarbonMonoxideInput").Value = (double)carbonMonoxideInput.InputUnit;
            c263ForB010.GetInput("OxygenInput").Value = (double)oxygenInput.InputUnit;
        }

        /// <summary>
        /// Loads the selected sub-calculation and returns its heating value; the B010_CVvol output
        /// is computed this way.
        /// </summary>
        private double CalculateCalorificValue()
        {
            ConfigureSubCalc();

            return GetHeatingValueFromSubCalc();
        }

        /// <summary>
        /// Reads the heating value of the sub-calculation selected by the same option order as
        /// ConfigureSubCalc, without configuring it, so a value moved by CalculateSensitivity is
        /// seen in the result.
        /// </summary>
        private double GetHeatingValueFromSubCalc()
        {
            double heatValId;

            if (b010_aga5Option.BoolValue)
            {
                // Each sub-calculation names its heating-value output differently; the four ids
                // must match the outputs of those calculations.
                heatValId = (double)c127ForB010.GetOutput("VolGHVre").OutputUnit;
            }
            else if (b010_astmOption.BoolValue)
            {
                heatValId = (double)c263ForB010.GetOutput("RealD_GHVvol_re").OutputUnit;
            }
            else if (b010_iso6976Option.BoolValue)
            {
                heatValId = (double)c111ForB010.GetOutput("RealCVSm").OutputUnit;
            }
            else
            {
                // The C103 output serves the API selection and any state where none of the other
                // three options is set.
                heatValId = (double)c103ForB010.GetOutput("Hvid_z").OutputUnit;
            }

            return heatValId;
        }

        /// <summary>
        /// Write-only; a new value changes the pressure perturbation step, slot 22 of the divisor
        /// array and the pressure table row from the next calculation on.
        /// </summary>
        public double PressureKFactor
        {
            set
            {
                pressureKfactor = value;
            }
        }

        /// <summary>
        /// Write-only; the temperature counterpart of PressureKFactor.
        /// </summary>
        public double TemperatureKFactor
        {
            set
            {
                temperatureKfactor = value;
            }
        }

        /// <summary>
        /// Replaces the inherited PD_Div reference with the given array; indexes 0 to 21 are read
        /// throughout, so it needs at least 22 entries.
        /// </summary>
        public double[] PDDivArray
        {
            set
            {
                PD_Div = value;
            }
        }

        /// <summary>
        /// Central-difference sensitivity for one budget slot: 0 to 21 move a component in both the
        /// heating-value and standard-density calculations, 22 and 23 move line pressure or
        /// temperature in the line-density calculation only, and any other index, or a non-positive
        /// uncertainty, gives 0.
        /// </summary>
        private double CalculateSensitivity(int index, double inputValue, double uncertaintyValue)
        {
            double sensitivity = 0;

            // Refreshes the inherited AGA 8 setup before choosing which line-density calculation
            // to move.
            ConfigureAGA_8();

            Calculation c = null;            

            // Only the 2017 option of the base Std group picks c318; InitOptionGroups selects
            // option 94, so c156 is used unless that is changed.
            if (GetOptionGroup("Std").GetOption("2017").BoolValue)
            {
                c = c318;
            }
            else
            {
                c = c156;
            }

            // A zero or negative uncertainty skips the whole perturbation and returns 0, which is
            // how the default 0 pressure and temperature uncertainties give coefficients of 0.
            if (uncertaintyValue > 0)
            {
                if (index >= 0 && index <= 21)
                {
                    // A null id means the selected method has no input for this component, for
                    // example neo-pentane under AGA or ASTM, and the coefficient is 0 with nothing
                    // moved.
                    string subId = B010_GetSubCalcId(index);

                    if (subId == null)
                    {
                        return 0;
                    }

                    double newH = 0;

                    Calculation subCalc;
                    // Same option order as ConfigureSubCalc, so the input moved belongs to the
                    // sub-calculation whose output GetHeatingValueFromSubCalc reads.
                    if (b010_aga5Option.BoolValue)
                    {
                        subCalc = c127ForB010;
                    }
                    else if (b010_astmOption.BoolValue)
                    {
                        subCalc = c263ForB010;
                    }
                    else if (b010_iso6976Option.BoolValue)
                    {
                        subCalc = c111ForB010;
                    }
                    else
                    {
                        subCalc = c103ForB010;
                    }

                    var subInput = subCalc.GetInput(subId);
                    // The value is saved before the unit change so it can be written back when the
                    // unit is set back to Decimal.
                    double prevInput = subInput.Value;
                    // The unit is switched to mol percent so that the perturbed value is in the
                    // same unit as inputValue. It is set back to a fraction after the calculation.
                    subInput.Units = FactorUnits.PerCent;
                    // Step is the uncertainty over its divisor: an uncertainty of 0.2 with PD_Div
                    // 2 gives 0.1, so an amount of 90 is moved to 89.9 and 90.1.
                    double diff = uncertaintyValue / PD_Div[index];
                    double inputHigh = inputValue + diff;
                    double inputLow = inputValue - diff;

                    // Low then high; each heating value is read straight after its value is
                    // written and divided by 10^6.
                    subInput.Value = inputLow;
                    double previousH = GetHeatingValueFromSubCalc() / Math.Pow(10, 6);
                    subInput.Value = inputHigh;
                    newH = GetHeatingValueFromSubCalc() / Math.Pow(10, 6);

                    Calculation nextCalc;
                    // The standard density source follows the inherited options: AGA 8 uses the
                    // line-density calculation c, ASTM the inherited c263, otherwise the inherited
                    // c111; these are separate objects from the ASTM and ISO sub-calculations held
                    // by this block.
                    if (stdDensityAga8Option.BoolValue)
                    {
                        nextCalc = c;
                        subId = GetSubCalcId(index, 0);
                    }
                    else if (astmOption.BoolValue)
                    {
                        nextCalc = c263;
                        subId = GetSubCalcId(index, 1);
                    }
                    else
                    {
                        nextCalc = c111;
                        subId = GetSubCalcId(index, 2);
                    }

                    // No input in the standard-density calculation: the heating-value input
                    // perturbed above is set back before the coefficient of 0 is returned.
                    if (subId == null)
                    {
                        subInput.Value = prevInput;
                        subInput.Units = FactorUnits.Decimal;
                        return 0;
                    }

                    // The same uncertainty over divisor is used, so the density step equals the
                    // heating-value step.
                    var subInputs = nextCalc.GetInput(subId);
                    double prevInputs = subInputs.Value;
                    subInputs.Units = FactorUnits.PerCent;
                    diff = uncertaintyValue / PD_Div[index];
                    inputHigh = inputValue + diff;
                    inputLow = inputValue - diff;
                    subInputs.Value = inputLow;
                    // Standard density at the low point, taken before the line-density input is
                    // moved.
                    double densityLow = GetStdDensityFromSubCalc();
                    // The line-density calculation always takes the AGA 8 id, whichever source
                    // gave the standard density.
                    subId = GetSubCalcId(index, 0);
                    var subInput2 = c.GetInput(subId);
                    double prevInput2 = subInput2.Value;
                    subInput2.Units = FactorUnits.PerCent;
                    subInput2.Value = inputLow;
                    // Ratio of line density to standard density with both at the low composition.
                    double RhoA = (double)c.GetOutput("LineDensity").OutputUnit / densityLow;


                    // The same sequence for the high composition, standard density first, then
                    // line density.
                    subInputs.Value = inputHigh;
                    double densityHigh = GetStdDensityFromSubCalc();
                    subInput2.Value = inputHigh;
                    double RhoB = (double)c.GetOutput("LineDensity").OutputUnit / densityHigh;

                    // Each heating value is scaled by its density ratio; for example newH 40.2
                    // with RhoB 1.01 gives 40.602, previousH 40.0 with RhoA 1.0 gives 40.0, and
                    // with diff 0.1 the coefficient is 0.602 / 0.2 = 3.01.
                    double H1 = newH * RhoB;
                    double H2 = previousH * RhoA;

                    sensitivity = (H1 - H2) / (2 * diff);

                    // Every perturbed input is put back to its prior value and set to a fraction.
                    // Without this, the shared calculations would keep the last perturbed
                    // composition for later outputs. The line-density input goes back first: when
                    // AGA 8 gives the standard density, it is the same input, saved perturbed.
                    subInput.Value = prevInput;
                    subInput.Units = FactorUnits.Decimal;
                    subInput2.Value = prevInput2;
                    subInput2.Units = FactorUnits.Decimal;
                    subInputs.Value = prevInputs;
                    subInputs.Units = FactorUnits.Decimal;
                }
                else if (index == 22 || index == 23) //Pressure or Temperature
                {
                    // For pressure and temperature the heating value is read once and not moved;
                    // only line density changes, measured against a single standard density.
                    double Q = GetHeatingValueFromSubCalc() / Math.Pow(10, 6);
                    Input input;
                    double uncertaintyKfactor;

                    if (index == 22)
                    {
                        input = c.GetInput("LinePressure");
                        // The step uses the k factor field rather than PD_Div, since PD_Div covers
                        // only the components.
                        uncertaintyKfactor = pressureKfactor;
                        // The line pressure is perturbed in kPa, the unit of the value passed
                        // in, and left in kPa at the end. The value restored is the one read
                        // after the unit change.
                        input.Units = PressureUnits.kPa;

                    }
                    else
                    {
                        // Temperature units are not changed, so the moved value is written in
                        // whatever unit the LineTemp input currently holds.
                        input = c.GetInput("LineTemp");
                        uncertaintyKfactor = temperatureKfactor;
                    }

                    double Rho1, Rho2;
                    double prevInput = input.Value;
                    // For example an uncertainty of 0.5 with k factor 2 gives a step of 0.25 on
                    // each side.
                    double diff = uncertaintyValue / uncertaintyKfactor;
                    double inputHigh = inputValue + diff;
                    double inputLow = inputValue - diff;

                    input.Value = inputLow;
                    double Dens1 = (double)c.GetOutput("LineDensity").OutputUnit;
                    input.Value = inputHigh;
                    double Dens2 = (double)c.GetOutput("LineDensity").OutputUnit;

                    // Standard density is taken once, after both line densities, and divides both.
                    var stdDensity = GetStdDensity();

                    double RhoA = Dens1 / stdDensity;
                    double RhoB = Dens2 / stdDensity;

                    Rho2 = Q * RhoB;
                    Rho1 = Q * RhoA;

                    // With Q 40, line densities 100 and 100.5, standard density 1 and diff 0.25,
                    // the coefficient is (4020 − 4000) / 0.5 = 40.
                    sensitivity = (Rho2 - Rho1) / (2 * diff);

                    // Puts back the value read at the start.
                    input.Value = prevInput;

                    if (index == 22)
                    {
                        input.Units = PressureUnits.kPa;
                    }
                }
            }

            // Stays 0 when the uncertainty is not positive and for index 24, whose output c24 is
            // the constant 1.
            return sensitivity;
        }

        /// <summary>
        /// Maps a budget index from 0 to 21 to the input id of the selected sub-calculation; null
        /// means the method has no such input, and indexes outside 0 to 21 reach the final return
        /// null.
        /// </summary>
        private string B010_GetSubCalcId(int index)
        {
            // AGA ids match those written in ConfigureC127; index 3 is n-butane and 4 is i-butane,
            // the order used for the coefficient outputs.
            if (b010_aga5Option.BoolValue)
            {
                if (index == 0)
                {
                    return "MethaneInput";
                }
                else if (index == 1)
                {
                    return "EthaneInput";
                }
                else if (index == 2)
                {
                    return "PropaneInput";
                }
                else if (index == 3)
                {
                    return "n-ButaneInput";
                }
                else if (index == 4)
                {
                    return "i-ButaneInput";
                }
                else if (index == 5)
                {
                    return "n-PentaneInput";
                }
                else if (index == 6)
                {
                    return "i-PentaneInput";
                }
                else if (index == 7)
                {
                    //Neo-Pentane not used in AGA - 5
                    return null;
                }
                else if (index == 8)
                {
                    return "n-HexaneInput";
                }
                else if (index == 9)
                {
                    return "n-HeptaneInput";
                }
                else if (index == 10)
                {
                    return "n-OctaneInput";
                }
                else if (index == 11)
                {
                    return "n-NonaneInput";
                }
                else if (index == 12)
                {
                    return "n-DecaneInput";
                }
                else if (index == 13)
                {
                    return "NitrogenInput";
                }
                else if (index == 14)
                {
                    return "CarbonDioxideInput";
                }
                else if (index == 15)
                {
                    return "HydrogenInput";
                }
                else if (index == 16)
                {
                    return "WaterInput";
                }
                else if (index == 17)
                {
                    return "HydrogenSulphideInput";
                }
                else if (index == 18)
                {
                    return "HeliumInput";
                }
                else if (index == 19)
                {
                    return "ArgonInput";
                }
                else if (index == 20)
                {
                    return "CarbonMonoxideInput";
                }
                else if (index == 21)
                {
                    return "OxygenInput";
                }
            }
            else if (b010_astmOption.BoolValue)
            {
                // ASTM ids match ConfigureC263; null for indexes 7 and 15 to 19 covers the six
                // components it does not write.
                if (index == 0)
                {
                    return "MethaneInput";
                }
                else if (index == 1)
                {
                    return "EthaneInput";
                }
                else if (index == 2)
                {
                    return "PropaneInput";
                }
                else if (index == 3)
                {
                    return "n-ButaneInput";
                }
                else if (index == 4)
                {
                    return "i-ButaneInput";
                }
                else if (index == 5)
                {
                    return "n-PentaneInput";
                }
                else if (index == 6)
                {
                    return "i-PentaneInput";
                }
                else if (index == 7)
                {
                    //Neo-Pentane not used in ASTM
                    return null;
                }
                else if (index == 8)
                {
                    return "n-HexaneInput";
                }
                else if (index == 9)
                {
                    return "n-HeptaneInput";
                }
                else if (index == 10)
                {
                    return "n-OctaneInput";
                }
                else if (index == 11)
                {
                    return "n-NonaneInput";
                }
                else if (index == 12)
                {
                    return "n-DecaneInput";
                }
                else if (index == 13)
                {
                    return "NitrogenInput";
                }
                else if (index == 14)
                {
                    return "CarbonDioxideInput";
                }
                else if (index == 15)
                {
                    //Hydrogen not used in ASTM
                    return null;
                }
                else if (index == 16)
                {
                    //Water not used in ASTM
                    return null;
                }
                else if (index == 17)
                {
                    //Hydrogen Sulphide not used in ASTM
                    return null;
                }
                else if (index == 18)
                {
                    //Helium not used in ASTM
                    return null;
                }
                else if (index == 19)
                {
                    //Argon not used in ASTM
                    return null;
                }
                else if (index == 20)
                {
                    return "CarbonMonoxideInput";
                }
                else if (index == 21)
                {
                    return "OxygenInput";
                }
            }
            else if (b010_iso6976Option.BoolValue)
            {
                // ISO ids match ConfigureC111, which writes all 22 components, so no index from 0
                // to 21 gives null here.
                if (index == 0)
                {
                    return "CH4";
                }
                else if (index == 1)
                {
                    return "C2H6";
                }
                else if (index == 2)
                {
                    return "C3H8";
                }
                else if (index == 3)
                {
                    return "C4H10_n";
                }
                else if (index == 4)
                {
                    return "C4H10_iso";
                }
                else if (index == 5)
                {
                    return "C5H12_n";
                }
                else if (index == 6)
                {
                    return "C5H12_iso";
                }
                else if (index == 7)
                {
                    return "C5H12_neo";
                }
                else if (index == 8)
                {
                    return "C6H14_n";
                }
                else if (index == 9)
                {
                    return "C7H16_n";
                }
                else if (index == 10)
                {
                    return "C8H18_n";
                }
                else if (index == 11)
                {
                    return "C9H20_n";
                }
                else if (index == 12)
                {
                    return "C10H22_n";
                }
                else if (index == 13)
                {
                    return "N2";
                }
                else if (index == 14)
                {
                    return "CO2";
                }
                else if (index == 15)
                {
                    return "H2";
                }
                else if (index == 16)
                {
                    return "H2O";
                }
                else if (index == 17)
                {
                    return "H2S";
                }
                else if (index == 18)
                {
                    return "He";
                }
                else if (index == 19)
                {
                    return "Ar";
                }
                else if (index == 20)
                {
                    return "CO";
                }
                else if (index == 21)
                {
                    return "O2";
                }
            }
            else
            {
                // The C103 branch also serves the API selection; its lower-case ids must match
                // ConfigureC103.
                if (index == 0)
                {
                    return "ch4";
                }
                else if (index == 1)
                {
                    return "c2h6";
                }
                else if (index == 2)
                {
                    return "c3h8";
                }
                else if (index == 3)
                {
                    return "c4h10";
                }
                else if (index == 4)
                {
                    return "ic4h10";
                }
                else if (index == 5)
                {
                    return "c5h12";
                }
                else if (index == 6)
                {
                    return "ic5h12";
                }
                else if (index == 7)
                {
                    return "Nc5h12";
                }
                else if (index == 8)
                {
                    return "c6h14";
                }
                else if (index == 9)
                {
                    return "c7h16";
                }
                else if (index == 10)
                {
                    return "c8h18";
                }
                else if (index == 11)
                {
                    return "c9h20";
                }
                else if (index == 12)
                {
                    return "c10h22";
                }
                else if (index == 13)
                {
                    return "n2";
                }
                else if (index == 14)
                {
                    return "co2";
                }
                else if (index == 15)
                {
                    return "h2";
                }
                else if (index == 16)
                {
                    return "h2o";
                }
                else if (index == 17)
                {
                    return "h2s";
                }
                else if (index == 18)
                {
                    return "he";
                }
                else if (index == 19)
                {
                    return "ar";
                }
                else if (index == 20)
                {
                    return "co";
                }
                else if (index == 21)
                {
                    return "o2";
                }
            }
            // Reached for any index outside 0 to 21 in every branch.
            return null;
        }

        /// <summary>
        /// Builds the input budget table: one row per component plus pressure, temperature and
        /// equation of state, then a blank row and the combined total; the coefficients come from
        /// one BlockCalculations call.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable t = CommonFunctions.CreateInputTableAndColumns();

            string unitText;
            string newUnitText;
            string AlphaN;

            // Component uncertainties are shown in percent and each contribution in the
            // energy-per-volume unit.
            unitText = " " + "%";
            newUnitText = " " + CommonFunctions.GetJsonDescriptionAttribute(EnergyPerVolumeUnits.MJperm3);

            // One full budget run; its coefficient array is reused by every row below.
            var BUncertainCalcs = BlockCalculations();

            // KFactor here holds BUncertainCalcs[2], the sensitivity coefficients, and fills
            // column 6; the divisors in column 4 are read from PD_Div directly.
            var KFactor = BUncertainCalcs[2];

            // Collects the square of each row's contribution; its root is the total in the last
            // row.
            double sumSquared = 0;

            // Columns are symbol, name, uncertainty, distribution, divisor, standard uncertainty,
            // coefficient and contribution; for example 0.2 % over divisor 2 gives 0.1 %, and a
            // coefficient of 0.35 gives a contribution of 0.035.
            DataRow r = t.NewRow();
            r[0] = "CH₄";
            r[1] = methaneInput.Name;
            r[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[0];
            AlphaN = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[0];
            r[7] = ((methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) * KFactor[0]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) * KFactor[0], 2);

            r = t.NewRow();
            r[0] = "C₂H₆";
            r[1] = ethaneInput.Name;
            r[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[1];
            AlphaN = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[1];
            r[7] = ((ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) * KFactor[1]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) * KFactor[1], 2);

            r = t.NewRow();
            r[0] = "C₃H₈";
            r[1] = propaneInput.Name;
            r[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[2];
            AlphaN = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[2];
            r[7] = ((propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) * KFactor[2]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) * KFactor[2], 2);

            // Row order follows the budget indexes, so n-butane is slot 3 and i-butane slot 4.
            r = t.NewRow();
            r[0] = "nC₄H₁₀";
            r[1] = nButaneInput.Name;
            r[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[3];
            AlphaN = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[3];
            r[7] = ((nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) * KFactor[3]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) * KFactor[3], 2);

            r = t.NewRow();
            r[0] = "iC₄H₁₀";
            r[1] = iButaneInput.Name;
            r[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[4];
            AlphaN = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[4];
            r[7] = ((iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) * KFactor[4]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) * KFactor[4], 2);

            r = t.NewRow();
            r[0] = "nC₅H₁₂";
            r[1] = nPentaneInput.Name;
            r[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[5];
            AlphaN = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[5];
            r[7] = ((nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) * KFactor[5]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) * KFactor[5], 2);

            r = t.NewRow();
            r[0] = "iC₅H₁₂";
            r[1] = iPentaneInput.Name;
            r[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[6];
            AlphaN = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[6];
            r[7] = ((iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) * KFactor[6]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) * KFactor[6], 2);

            // Under AGA or ASTM this row's coefficient is 0, so it adds nothing to the total.
            r = t.NewRow();
            r[0] = "neoC₅H₁₂";
            r[1] = neoPentaneInput.Name;
            r[2] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[7];
            AlphaN = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[7];
            r[7] = ((neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) * KFactor[7]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) * KFactor[7], 2);

            r = t.NewRow();
            r[0] = "nC₆H₁₄";
            r[1] = nHexaneInput.Name;
            r[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[8];
            AlphaN = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[8];
            r[7] = ((nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) * KFactor[8]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) * KFactor[8], 2);

            r = t.NewRow();
            r[0] = "nC₇H₁₆";
            r[1] = nHeptaneInput.Name;
            r[2] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[9];
            AlphaN = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[9];
            r[7] = ((nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) * KFactor[9]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) * KFactor[9], 2);

            r = t.NewRow();
            r[0] = "nC₈H₁₈";
            r[1] = nOctaneInput.Name;
            r[2] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[10];
            AlphaN = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[10];
            r[7] = ((nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) * KFactor[10]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) * KFactor[10], 2);

            r = t.NewRow();
            r[0] = "nC₉H₂₀";
            r[1] = nNonaneInput.Name;
            r[2] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[11];
            AlphaN = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[11];
            r[7] = ((nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) * KFactor[11]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) * KFactor[11], 2);

            r = t.NewRow();
            r[0] = "nC₁₀H₂₂";
            r[1] = nDecaneInput.Name;
            r[2] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[12];
            AlphaN = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[12];
            r[7] = ((nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) * KFactor[12]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) * KFactor[12], 2);

            r = t.NewRow();
            r[0] = "N₂";
            r[1] = nitrogenInput.Name;
            r[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[13];
            AlphaN = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[13];
            r[7] = ((nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) * KFactor[13]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) * KFactor[13], 2);

            r = t.NewRow();
            r[0] = "CO₂";
            r[1] = carbonDioxideInput.Name;
            r[2] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[14];
            AlphaN = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[14];
            r[7] = ((carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) * KFactor[14]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) * KFactor[14], 2);

            // Hydrogen, and the water, hydrogen sulphide, helium and argon rows after it, have
            // coefficient 0 under ASTM.
            r = t.NewRow();
            r[0] = "H₂";
            r[1] = hydrogenInput.Name;
            r[2] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[15];
            AlphaN = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[15];
            r[7] = ((hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) * KFactor[15]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) * KFactor[15], 2);

            r = t.NewRow();
            r[0] = "H₂O";
            r[1] = waterInput.Name;
            r[2] = waterMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[16];
            AlphaN = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[16];
            r[7] = ((waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) * KFactor[16]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) * KFactor[16], 2);

            r = t.NewRow();
            r[0] = "H₂S";
            r[1] = hydrogenSulphideInput.Name;
            r[2] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[17];
            AlphaN = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[17];
            r[7] = ((hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) * KFactor[17]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) * KFactor[17], 2);

            r = t.NewRow();
            r[0] = "He";
            r[1] = heliumInput.Name;
            r[2] = heliumMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[18];
            AlphaN = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[18];
            r[7] = ((heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) * KFactor[18]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) * KFactor[18], 2);

            r = t.NewRow();
            r[0] = "Ar";
            r[1] = argonInput.Name;
            r[2] = argonMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[19];
            AlphaN = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[19];
            r[7] = ((argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) * KFactor[19]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) * KFactor[19], 2);

            r = t.NewRow();
            r[0] = "CO";
            r[1] = carbonMonoxideInput.Name;
            r[2] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[20];
            AlphaN = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[20];
            r[7] = ((carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) * KFactor[20]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) * KFactor[20], 2);

            // Last component row; slot 21 closes the component part of the budget.
            r = t.NewRow();
            r[0] = "O₂";
            r[1] = oxygenInput.Name;
            r[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + unitText;
            r[3] = "Normal";
            r[4] = PD_Div[21];
            AlphaN = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) + unitText;
            r[5] = AlphaN;
            r[6] = KFactor[21];
            r[7] = ((oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) * KFactor[21]) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) * KFactor[21], 2);

            // The pressure and temperature rows take the uncertainties the budget takes, in the
            // kPa and K their coefficients are per.
            Enum eUnit = PressureUUnits.kPa;
            unitText = " " + CommonFunctions.GetJsonDescriptionAttribute(eUnit);
            // Read in kPa, as in BlockCalculations and the c22 coefficient.
            double InputPressure = GetInput("B010_U_press").InputUnit[eUnit];
            // Index 22 of the coefficient array, the c22 output.
            double PressureKFD = BUncertainCalcs[2][22];

            r = t.NewRow();
            r[0] = "P";
            r[1] = "Pressure";
            r[2] = InputPressure + unitText;
            r[3] = "Normal";
            // Uses the pressure k factor field, the same value as slot 22 of the divisor array in
            // BlockCalculations.
            r[4] = pressureKfactor;
            AlphaN = (InputPressure / pressureKfactor) + unitText;
            r[5] = AlphaN;
            r[6] = PressureKFD;
            r[7] = ((InputPressure / pressureKfactor) * PressureKFD) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((InputPressure / pressureKfactor) * PressureKFD, 2);

            // Unlike BlockCalculations, which takes the raw double of this input, the row reads
            // the temperature uncertainty in kelvin.
            Enum eUnit2 = TemperatureDifferenceUnits.Kelvin;
            unitText = " " + CommonFunctions.GetJsonDescriptionAttribute(eUnit2);
            double InputTemperature = GetInput("B010_U_temp").InputUnit[eUnit2];
            // Index 23 of the coefficient array, the c23 output.
            double TemperatureKFD = BUncertainCalcs[2][23];

            r = t.NewRow();
            r[0] = "T";
            r[1] = "Temperature";
            r[2] = InputTemperature + unitText;
            r[3] = "Normal";
            r[4] = temperatureKfactor;
            AlphaN = (InputTemperature / temperatureKfactor) + unitText;
            r[5] = AlphaN;
            r[6] = TemperatureKFD;
            r[7] = ((InputTemperature / temperatureKfactor) * TemperatureKFD) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((InputTemperature / temperatureKfactor) * TemperatureKFD, 2);


            // Slot 24 of the uncertainty array: ubc divided by 10^6.
            double EOSInput = BUncertainCalcs[1][24];

            r = t.NewRow();
            r[0] = "EOS";
            r[1] = "Equation of state"; 
            r[2] = EOSInput;
            r[3] = "Normal";
            // This row divides by the literal 2, while BlockCalculations divides this term by the
            // coverage factor input; the two agree at that input's default of 2.
            r[4] = 2;
            r[5] = (EOSInput / 2);
            // The coefficient matches the constant c24 output.
            r[6] = 1;
            r[7] = (EOSInput / 2) + newUnitText;
            t.Rows.Add(r);
            sumSquared += Math.Pow((EOSInput / 2), 2);

            // A blank separator row, then the total row with only columns 6 and 7 filled.
            r = t.NewRow();
            t.Rows.Add(r);
            r = t.NewRow();            
            r[6] = "√Σ(ci·ui)²";
            // Combined standard uncertainty of the table; contributions of 0.03 and 0.04 give
            // √0.0025 = 0.05.
            r[7] = Math.Sqrt(sumSquared) + newUnitText;
            t.Rows.Add(r);

            // Replaces the table list with this single table on every rebuild.
            InputTables = new List<UncertaintyTable>() { new UncertaintyTable() { Table = t } };
        }

        /// <summary>
        /// Builds the one-row output table from the four result outputs, each read in MJ/m³ or
        /// percent.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable t = CommonFunctions.CreateOutputTableAndColumns();

            string newUnitText = " " + EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3);

            DataRow r = t.NewRow();
            r[0] = CalcTitle;
            r[1] = CalcTitle;
            // Reading these outputs calls their functions, so building this row can run
            // BlockCalculations several times.
            r[2] = GetOutput(CalcTitle).OutputUnit[EnergyPerVolumeUnits.MJperm3] + newUnitText;
            r[3] = GetOutput("StdAbsECF").OutputUnit[EnergyPerVolumeUnits.MJperm3] + newUnitText;
            r[4] = "Normal";
            // The coverage factor input as a raw double, the same value passed to Fun_Comb_Unc.
            r[5] = (double)kfactor.InputUnit;
            r[6] = GetOutput("ExpAbsECF").OutputUnit[EnergyPerVolumeUnits.MJperm3] + newUnitText;
            r[7] = GetOutput("RelAbsECF").OutputUnit[FactorUnits.PerCent] + " %";
            t.Rows.Add(r);

            // Replaces the previous output table on every rebuild.
            OutputTable = t;
        }
    }
}
