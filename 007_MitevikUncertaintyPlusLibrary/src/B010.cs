/*
 * Computes an energy content factor (ECF) as the volumetric heating value of a gas times a VCF
 * input, and builds the uncertainty budget for that result. The selected reference option picks
 * one of four held sub-calculations. ConfigureSubCalc fills that sub-calculation with this block's
 * options and composition before its heating value is read. Each sensitivity coefficient is a
 * central difference: CalculateSensitivity moves one composition, line pressure or line
 * temperature input down and up by its standard uncertainty, reads heating value and density, then
 * puts the input back. BlockCalculations lines up 25 uncertainties, divisors and coefficients in
 * one shared index order and combines them through CommonFunctions.Fun_Comb_Unc. The outputs and
 * both tables read from that combination, and every step shares the same sub-calculation objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Uncertainty block for the ECF, built on B007, from which it inherits the composition inputs
    /// (methaneInput and its pair methaneMolInput, and so on), the PD_Div divisors, the density
    /// sub-calculations and their helpers.
    /// </summary>
    public class B010 : B007
    {
        /// <summary>
        /// Used as the block title, as the id of the main ECF output and as the label in the output
        /// table, so renaming it renames that output id as well.
        /// </summary>
        public const string CalcTitle = "ECF";
        /// <summary>
        /// Revision number copied into the inherited Revision property by the constructor.
        /// </summary>
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with an en-GB culture, so the string is read day first,
        /// whatever the culture of the machine.
        /// </summary>
        public const string CalcLastModified = "11/08/2014";

        #region Option Groups Declaration
        /// <summary>
        /// The four options of the Reference radio group. Their BoolValue, tested in this order
        /// (AGA, ASTM, ISO, then API as fallback), decides which sub-calculation is configured and
        /// read.
        /// </summary>
        private Option b010_aga5Option;
        private Option b010_astmOption;
        private Option b010_iso6976Option;
        private Option b010_apiOption;
        #endregion

        #region Global Inputs Declarations
        /// <summary>
        /// Coverage factor k. BlockCalculations passes it to Fun_Comb_Unc, uses it as the divisor
        /// of the EOS term, and the output table shows it.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Input "B010_UEOS". BlockCalculations reads it again by id, combined with
        /// "B010_U_EOS_den" into the EOS uncertainty.
        /// </summary>
        private Input ueosInput;
        #endregion

        #region Input Declarations
        /// <summary>
        /// Base pressure copied into the "PInput" input of the sub-calculation behind
        /// b010_aga5Option and the "PbInput" input of the one behind b010_astmOption. Its id
        /// matches an option group's id; GetInput and GetOptionGroup keep the two apart.
        /// </summary>
        private Input basePressure;
        #endregion

        #region Global SubCalcs Declarations
        /// <summary>
        /// Heating-value sub-calculations, one per reference: c103 for the API fallback, c111 for
        /// ISO, c127 for AGA and c263 for ASTM. They are created once and reconfigured in place, so
        /// input values set on them persist between calls.
        /// </summary>
        private C103 c103ForB010 = new C103();
        private C111 c111ForB010 = new C111();
        private C127 c127ForB010 = new C127();
        private C263 c263ForB010 = new C263();
        #endregion

        #region Intermediate Declarations
        #endregion

        #region Output Declarations
        #endregion

        #region Constants Declarations
        #endregion

        #region Utility Declarations
        /// <summary>
        /// Divisors that turn the pressure and temperature uncertainties into standard
        /// uncertainties. Both default to 2 and can be changed only through the write-only
        /// PressureKFactor and TemperatureKFactor properties.
        /// </summary>
        private double temperatureKfactor = 2;
        private double pressureKfactor = 2;
        #endregion


        /// <summary>
        /// The base constructor runs first. UpdateInputTable and UpdateOutputTable are then called
        /// here and read inputs, outputs and option fields, so those must already exist when this
        /// body runs.
        /// </summary>
        public B010() : base()
        {
            // The class name, "B010", serves as the uncertainty reference.
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            // Registers the two table builders as callbacks on the base class so they can be rerun
            // later. The two direct calls below fill the tables once at construction.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// Declares every option group the block shows. Option ids given here are the ones
        /// ConfigureC103, ConfigureC111, ConfigureC127 and ConfigureC263 test by string, so an id
        /// change must be made in both places.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // The base groups are declared first; this block's groups follow them.
            base.InitOptionGroups();

            // The Reference group; the second argument of AddOption marks AGA 5 as the default
            // choice. ConfigureSubCalc, GetHeatingValueFromSubCalc, CalculateSensitivity and
            // B010_GetSubCalcId all branch on it in the same order.
            OptionGroup b010_Calc = AddOptionGroup(OptionGroupType.Radio, "B010_Calc", "Reference", true);
            b010_aga5Option = b010_Calc.AddOption("AGA", true, true, "AGA 5");
            b010_astmOption = b010_Calc.AddOption("ASTM", false, true, "ASTM D3588");
            b010_iso6976Option = b010_Calc.AddOption("ISO", false, true, "ISO 6976");
            b010_apiOption = b010_Calc.AddOption("API", false, true, "API MPMS Ch 14.5/GPA 2172");

            // Molar or volumetric heating value, used only by ConfigureC127; InitActivations shows
            // it only when b010_aga5Option is set.
            OptionGroup b010_HeatingValMeth = AddOptionGroup(OptionGroupType.Radio, "B010_HeatVal", "Heating Value Method");
            b010_HeatingValMeth.AddOption("Mol", true, isActive: true, displayName: "Molar");
            b010_HeatingValMeth.AddOption("Vol", false, isActive: true, displayName: "Volumetric");

            // The ids of these options ("0COptn" and so on) are passed unchanged to C127's
            // "StdTempOptnGp" by ConfigureC127. Each id must therefore exist there as well.
            OptionGroup b010_StdTempOptnGp = AddOptionGroup(OptionGroupType.Radio, "B010_StdTempOptnGp", "Standard temperature");
            b010_StdTempOptnGp.AddNamedOption("0COptn", "0°C", true);
            b010_StdTempOptnGp.AddNamedOption("15COptn", "15°C");
            b010_StdTempOptnGp.AddNamedOption("20COptn", "20°C");
            b010_StdTempOptnGp.AddNamedOption("25COptn", "25°C");
            b010_StdTempOptnGp.AddNamedOption("60FOptn", "60°F");

            // Standard-conditions choices for the volumetric method. Like the temperature group,
            // ConfigureC127 forwards the checked option's id to C127's "StdCondtnOptnGp".
            OptionGroup b010_StdCondtnOptnGp = AddOptionGroup(OptionGroupType.Radio, "B010_StdCondtnOptnGp", "Standard conditions");
            b010_StdCondtnOptnGp.AddNamedOption("0C100Optn", "0°C, 100kPa", true);
            b010_StdCondtnOptnGp.AddNamedOption("15C101325Optn", "15°C, 101.325kPa");
            b010_StdCondtnOptnGp.AddNamedOption("20CO980665ptn", "20°C, 98.0665kPa");
            b010_StdCondtnOptnGp.AddNamedOption("59F14696Optn", "59°F, 14.696psi");
            b010_StdCondtnOptnGp.AddNamedOption("60F144Optn", "60°F, 14.4psi");
            b010_StdCondtnOptnGp.AddNamedOption("60F1465Optn", "60°F, 14.65psi");
            b010_StdCondtnOptnGp.AddNamedOption("60F1469Optn", "60°F, 14.696psi");
            b010_StdCondtnOptnGp.AddNamedOption("60F1473Optn", "60°F, 14.73psi");
            b010_StdCondtnOptnGp.AddNamedOption("60F15025Optn", "60°F, 15.025psi");

            // ASTM edition. ConfigureC263 maps ids "89", "00" and "03" to table-year options. Any
            // other state, which here means "08" (shown as 2009), falls to "2009Optn".
            OptionGroup b010_ASTMStd = AddOptionGroup(OptionGroupType.Radio, "B010_ASTMStd", "Standard");
            b010_ASTMStd.AddOption("89", true, isActive: true, displayName: "1989");
            b010_ASTMStd.AddOption("00", false, isActive: true, displayName: "2000");
            b010_ASTMStd.AddOption("03", false, isActive: true, displayName: "2003");
            b010_ASTMStd.AddOption("08", false, isActive: true, displayName: "2009");

            // ISO edition, 1995 by default. ConfigureC111 treats any state other than "83" or "89"
            // as 1995.
            OptionGroup b010_ISOStd = AddOptionGroup(OptionGroupType.Radio, "B010_ISOStd", "Standard");
            b010_ISOStd.AddOption("83", false, isActive: true, displayName: "1983");
            b010_ISOStd.AddOption("89", false, isActive: true, displayName: "1989");
            b010_ISOStd.AddOption("95", true, isActive: true, displayName: "1995");

            // Reference temperatures for the 1983 edition. Each option id is forwarded as the same
            // id to C111's "RefTemp" group, and the last one ("15_15") is the fallback in
            // ConfigureC111.
            OptionGroup b010_RefTemp83 = AddOptionGroup(OptionGroupType.Radio, "B010_RefTemp83", "Reference Temperature");
            b010_RefTemp83.AddNamedOption("25_0", "25/0", true, true);
            b010_RefTemp83.AddNamedOption("15_0", "15/0", false, true);
            b010_RefTemp83.AddNamedOption("0_0", "0/0", false, true);
            b010_RefTemp83.AddNamedOption("15_15", "15/15", false, true);

            // The 1989 list adds "25_20", which is the fallback in ConfigureC111 for this edition.
            OptionGroup b010_RefTemp89 = AddOptionGroup(OptionGroupType.Radio, "B010_RefTemp89", "Reference Temperature");
            b010_RefTemp89.AddNamedOption("25_0", "25/0", true, true);
            b010_RefTemp89.AddNamedOption("15_0", "15/0", false, true);
            b010_RefTemp89.AddNamedOption("0_0", "0/0", false, true);
            b010_RefTemp89.AddNamedOption("15_15", "15/15", false, true);
            b010_RefTemp89.AddNamedOption("25_20", "25/20", false, true);

            // The 1995 list has seven entries and defaults to "15_15"; "25_15", the last entry, is
            // the fallback in ConfigureC111.
            OptionGroup b010_RefTemp95 = AddOptionGroup(OptionGroupType.Radio, "B010_RefTemp95", "Reference Temperature");
            b010_RefTemp95.AddNamedOption("25_0", "25/0", false, true);
            b010_RefTemp95.AddNamedOption("15_0", "15/0", false, true);
            b010_RefTemp95.AddNamedOption("0_0", "0/0", false, true);
            b010_RefTemp95.AddNamedOption("15_15", "15/15", true, true);
            b010_RefTemp95.AddNamedOption("25_20", "25/20", false, true);
            b010_RefTemp95.AddNamedOption("20_20", "20/20", false, true);
            b010_RefTemp95.AddNamedOption("25_15", "25/15", false, true);

            // Base-pressure choice for the API fallback. ConfigureC103 maps "0" and "1" to two
            // C103 PressureBase options, and anything else to the third.
            OptionGroup b010_BasePress = AddOptionGroup(OptionGroupType.Radio, "B010_BasePress", "Base Pressure");
            b010_BasePress.AddOption("0", true, isActive: true, displayName: "14.696 psi");
            b010_BasePress.AddOption("1", false, isActive: true, displayName: "14.73 psi");
            b010_BasePress.AddOption("2", false, isActive: true, displayName: "14.7345 psi");
        }

        /// <summary>
        /// Adds the block's own inputs after those of B007. The ids given here are looked up again
        /// by string in BlockCalculations, InitActivations and InitOutputs.
        /// </summary>
        protected override void InitInputs()
        {
            base.InitInputs();

            // Default k of 2. The fourth argument is false here as for base pressure, while the
            // uncertainty inputs below pass true.
            kfactor = AddInput("Inputs", "B010_KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);

            // Default 1.01325 bar. It is copied only into the AGA and ASTM sub-calculations.
            basePressure = AddInput("Inputs", "B010_BasePress", "Base pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);

            // Entered as 0.1 %. BlockCalculations reads it as a plain double through the cast on
            // InputUnit and scales it by cv.
            ueosInput = AddInput("Inputs", "B010_UEOS", "Uncertainty in equation of state", 0.1, true, new UTFactor(), FactorUnits.PerCent);

            // VCF multiplier for the heating value in BlockCalculations; this overload gives no
            // display name.
            Input VCFInput = AddInput("Inputs", "B010_VCF", 106.7453843, true, new UTScalar(), ScalarUnits.Scalar);
            VCFInput.Description = "** For B010 - Will come from B007 **";

            // The second relative EOS term. BlockCalculations adds it in quadrature with
            // "B010_UEOS".
            Input UEOSInput = AddInput("Inputs", "B010_U_EOS_den", "Uncertainty in VCF equation", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            UEOSInput.Description = "** For B010 -  Will come from B007 **";

            // Defaults to 0. CalculateSensitivity returns 0 for any uncertainty that is not
            // positive, so coefficient c22 stays 0 until a value is entered.
            Input uPressInput = AddInput("Inputs", "B010_U_press", "Uncertainty in pressure", 0, true, new UTPressureU(), PressureUUnits.kPa);
            uPressInput.Description = "** For B010 -  Will come from B001 **";

            // Defaults to 0 K, which leaves coefficient c23 at 0 for the same reason as pressure.
            Input tempInput = AddInput("Inputs", "B010_U_temp", "Uncertainty in temperature", 0, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
            tempInput.Description = "** For B010 -  Will come from B003 **";
        }

        /// <summary>
        /// This block declares no constants.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// No intermediates are declared either; all working values are locals in BlockCalculations
        /// and CalculateSensitivity.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Declares 25 coefficient outputs and the result outputs. Each output is given as a
        /// lambda, so its value comes from the current inputs and options whenever the framework
        /// reads it.
        /// </summary>
        protected override void InitOutputs()
        {
            // The base outputs are added before the coefficient outputs below.
            base.InitOutputs();

            // Coefficients c0 to c21 follow the fixed component order shared with the compositions
            // array, PD_Div and B010_GetSubCalcId. Each passes its index, the component's value in
            // percent and the paired Mol input (its uncertainty) in percent.
            AddOutput("Coefficients", "B010_c0", () => CalculateSensitivity(0, methaneInput.InputUnit[FactorUnits.PerCent], methaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c1", () => CalculateSensitivity(1, ethaneInput.InputUnit[FactorUnits.PerCent], ethaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c2", () => CalculateSensitivity(2, propaneInput.InputUnit[FactorUnits.PerCent], propaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c3", () => CalculateSensitivity(3, nButaneInput.InputUnit[FactorUnits.PerCent], nButaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c4", () => CalculateSensitivity(4, iButaneInput.InputUnit[FactorUnits.PerCent], iButaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c5", () => CalculateSensitivity(5, nPentaneInput.InputUnit[FactorUnits.PerCent], nPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c6", () => CalculateSensitivity(6, iPentaneInput.InputUnit[FactorUnits.PerCent], iPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c7", () => CalculateSensitivity(7, neoPentaneInput.InputUnit[FactorUnits.PerCent], neoPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c8", () => CalculateSensitivity(8, nHexaneInput.InputUnit[FactorUnits.PerCent], nHexaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c9", () => CalculateSensitivity(9, nHeptaneInput.InputUnit[FactorUnits.PerCent], nHeptaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c10", () => CalculateSensitivity(10, nOctaneInput.InputUnit[FactorUnits.PerCent], nOctaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c11", () => CalculateSensitivity(11, nNonaneInput.InputUnit[FactorUnits.PerCent], nNonaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c12", () => CalculateSensitivity(12, nDecaneInput.InputUnit[FactorUnits.PerCent], nDecaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c13", () => CalculateSensitivity(13, nitrogenInput.InputUnit[FactorUnits.PerCent], nitrogenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c14", () => CalculateSensitivity(14, carbonDioxideInput.InputUnit[FactorUnits.PerCent], carbonDioxideMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c15", () => CalculateSensitivity(15, hydrogenInput.InputUnit[FactorUnits.PerCent], hydrogenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c16", () => CalculateSensitivity(16, waterInput.InputUnit[FactorUnits.PerCent], waterMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c17", () => CalculateSensitivity(17, hydrogenSulphideInput.InputUnit[FactorUnits.PerCent], hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c18", () => CalculateSensitivity(18, heliumInput.InputUnit[FactorUnits.PerCent], heliumMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c19", () => CalculateSensitivity(19, argonInput.InputUnit[FactorUnits.PerCent], argonMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c20", () => CalculateSensitivity(20, carbonMonoxideInput.InputUnit[FactorUnits.PerCent], carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "B010_c21", () => CalculateSensitivity(21, oxygenInput.InputUnit[FactorUnits.PerCent], oxygenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            // c22 passes line pressure and its uncertainty, both in kPa, matching the kPa unit
            // CalculateSensitivity sets on the line-pressure input before perturbing it.
            AddOutput("Coefficients", "B010_c22", () => CalculateSensitivity(22, GetInput("LinePress").InputUnit[PressureUUnits.kPa], GetInput("B010_U_press").InputUnit[PressureUUnits.kPa]), false, new UTScalar(), ScalarUnits.Scalar);
            // c23 passes line temperature and its uncertainty in each input's default unit,
            // through the implicit conversion of InputUnit.
            AddOutput("Coefficients", "B010_c23", () => CalculateSensitivity(23, GetInput("LineTemp").InputUnit, GetInput("B010_U_temp").InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            // The EOS term enters the budget directly, so its coefficient is fixed at 1 and never
            // goes through CalculateSensitivity.
            AddOutput("Coefficients", "B010_c24", () => 1, false, new UTScalar(), ScalarUnits.Scalar);
            // The volumetric heating value that BlockCalculations multiplies by the VCF input.
            AddOutput("Outputs", "B010_CVvol", "Calorific Value (Volumetric)", () => CalculateCalorificValue(), false, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            // Each of these four outputs calls BlockCalculations afresh and picks one slot of row
            // 0: [3] is the ECF, [2] the standard uncertainty, [0] the expanded uncertainty and
            // [1] the relative uncertainty.
            AddOutput("Outputs", CalcTitle, () => BlockCalculations()[0][3], true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            AddOutput("Outputs", "StdAbsECF", "Absolute uncertainty in ECF (Standard)", () => BlockCalculations()[0][2], true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            AddOutput("Outputs", "ExpAbsECF", "Absolute uncertainty in ECF (Expanded)", () => BlockCalculations()[0][0], true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            AddOutput("Outputs", "RelAbsECF", "Relative uncertainty in ECF (Expanded)", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Wires which option groups and inputs each Reference option shows. The second argument,
        /// where given, narrows this to when a further option is also checked.
        /// </summary>
        protected override void InitActivations()
        {
            // For the AGA reference, the heating-value method group is shown. It then shows
            // standard temperature for Molar and standard conditions for Volumetric.
            b010_aga5Option.Activates(GetOptionGroup("B010_HeatVal"));
            b010_aga5Option.Activates(GetOptionGroup("B010_StdTempOptnGp"), GetOptionGroup("B010_HeatVal").GetOption("Mol"));
            b010_aga5Option.Activates(GetOptionGroup("B010_StdCondtnOptnGp"), GetOptionGroup("B010_HeatVal").GetOption("Vol"));
            // The base-pressure input, not the option group of the same id, is shown for AGA only
            // in molar mode.
            b010_aga5Option.Activates(GetInput("B010_BasePress"), GetOptionGroup("B010_HeatVal").GetOption("Mol"));

            // For ASTM, the edition group and the base-pressure input are shown.
            b010_astmOption.Activates(GetOptionGroup("B010_ASTMStd"));
            b010_astmOption.Activates(GetInput("B010_BasePress"));

            // For ISO, the edition group is shown along with one reference-temperature group per
            // edition, each tied to its edition option.
            b010_iso6976Option.Activates(GetOptionGroup("B010_ISOStd"));
            b010_iso6976Option.Activates(GetOptionGroup("B010_RefTemp83"), GetOptionGroup("B010_ISOStd").GetOption("83"));
            b010_iso6976Option.Activates(GetOptionGroup("B010_RefTemp89"), GetOptionGroup("B010_ISOStd").GetOption("89"));
            b010_iso6976Option.Activates(GetOptionGroup("B010_RefTemp95"), GetOptionGroup("B010_ISOStd").GetOption("95"));

            // For the API fallback, the base-pressure option group is shown rather than the
            // numeric input, matching what ConfigureC103 reads.
            b010_apiOption.Activates(GetOptionGroup("B010_BasePress"));


            // The base activations are added after this block's own.
            base.InitActivations();
        }

        /// <summary>
        /// Builds the full uncertainty budget and returns four rows. Row 0 holds the results, and
        /// rows 1 to 3 hold the uncertainties, coefficients and divisors, all in the same 25-entry
        /// index order. UpdateInputTable relies on rows 1 and 2, and the result outputs on row 0.
        /// </summary>
        private double[][] BlockCalculations()
        {
            #region B010_CV
            // ECF is the heating value times the VCF input. For example, a heating value of 0.5
            // times the default VCF of 106.7453843 gives about 53.37.
            double cv = ((double)GetOutput("B010_CVvol").OutputUnit) * ((double)GetInput("B010_VCF").InputUnit);
            // Both relative EOS uncertainties are scaled by cv and added in quadrature. For
            // example, with both factors reading 0.001 and cv at 1.0e9, this gives √(1e12 + 1e12)
            // ≈ 1.414e6.
            double uEOS_Conv_Rho = Math.Sqrt(Math.Pow((double)(GetInput("B010_U_EOS_den").InputUnit) * cv, 2) + Math.Pow((double)(GetInput("B010_UEOS").InputUnit) * cv, 2));

            #region Compositions, Coefficients, SensDiv
            // Despite its name, this array holds uncertainties. Entries 0 to 21 are the
            // per-component Mol inputs in percent, then come the pressure uncertainty in kPa and
            // the temperature uncertainty. The last entry is the EOS term divided by 1e6, to match
            // the cv/1e6 passed to Fun_Comb_Unc.
            double[] compositions = new double[25]
           {
               methaneMolInput.InputUnit[FactorUnits.PerCent],
               ethaneMolInput.InputUnit[FactorUnits.PerCent],
               propaneMolInput.InputUnit[FactorUnits.PerCent],
               nButaneMolInput.InputUnit[FactorUnits.PerCent],
               iButaneMolInput.InputUnit[FactorUnits.PerCent],
               nPentaneMolInput.InputUnit[FactorUnits.PerCent],
               iPentaneMolInput.InputUnit[FactorUnits.PerCent],
               neoPentaneMolInput.InputUnit[FactorUnits.PerCent],
               nHexaneMolInput.InputUnit[FactorUnits.PerCent],
               nHeptaneMolInput.InputUnit[FactorUnits.PerCent],
               nOctaneMolInput.InputUnit[FactorUnits.PerCent],
               nNonaneMolInput.InputUnit[FactorUnits.PerCent],
               nDecaneMolInput.InputUnit[FactorUnits.PerCent],
               nitrogenMolInput.InputUnit[FactorUnits.PerCent],
               carbonDioxideMolInput.InputUnit[FactorUnits.PerCent],
               hydrogenMolInput.InputUnit[FactorUnits.PerCent],
               waterMolInput.InputUnit[FactorUnits.PerCent],
               hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent],
               heliumMolInput.InputUnit[FactorUnits.PerCent],
               argonMolInput.InputUnit[FactorUnits.PerCent],
               carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent],
               oxygenMolInput.InputUnit[FactorUnits.PerCent],
               GetInput("B010_U_press").InputUnit[PressureUUnits.kPa],
               GetInput("B010_U_temp").InputUnit,
               uEOS_Conv_Rho / Math.Pow(10, 6)
           };

            // Reading each coefficient output runs its lambda from InitOutputs. Under that wiring,
            // building this array performs the sensitivity calculations, each of which perturbs
            // and restores sub-calculation inputs.
            double[] coefficients = new double[]
            {
                (double)GetOutput("B010_c0").OutputUnit,
                (double)GetOutput("B010_c1").OutputUnit,
                (double)GetOutput("B010_c2").OutputUnit,
                (double)GetOutput("B010_c3").OutputUnit,
                (double)GetOutput("B010_c4").OutputUnit,
                (double)GetOutput("B010_c5").OutputUnit,
                (double)GetOutput("B010_c6").OutputUnit,
                (double)GetOutput("B010_c7").OutputUnit,
                (double)GetOutput("B010_c8").OutputUnit,
                (double)GetOutput("B010_c9").OutputUnit,
                (double)GetOutput("B010_c10").OutputUnit,
                (double)GetOutput("B010_c11").OutputUnit,
                (double)GetOutput("B010_c12").OutputUnit,
                (double)GetOutput("B010_c13").OutputUnit,
                (double)GetOutput("B010_c14").OutputUnit,
                (double)GetOutput("B010_c15").OutputUnit,
                (double)GetOutput("B010_c16").OutputUnit,
                (double)GetOutput("B010_c17").OutputUnit,
                (double)GetOutput("B010_c18").OutputUnit,
                (double)GetOutput("B010_c19").OutputUnit,
                (double)GetOutput("B010_c20").OutputUnit,
                (double)GetOutput("B010_c21").OutputUnit,
                (double)GetOutput("B010_c22").OutputUnit,
                (double)GetOutput("B010_c23").OutputUnit,
                (double)GetOutput("B010_c24").OutputUnit
            };

            // Divisors converting each uncertainty to a standard uncertainty. The final entry
            // reuses the coverage factor k as the EOS divisor.
            double[] sensDiv = new double[]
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
            #endregion
            // The value is passed as cv/1e6, and the result is read per the comments below: [0]
            // expanded, [1] relative percent, [2] standard.
            double[] bReturn = CommonFunctions.Fun_Comb_Unc(compositions, sensDiv, coefficients, cv / Math.Pow(10, 6), (double)kfactor.InputUnit);
            // Converting the values back from MJ/m^3 to J/m^3
            bReturn[0] *= Math.Pow(10, 6);
            // The relative value [1] is a ratio, so only [0] and [2] are scaled back.
            bReturn[2] *= Math.Pow(10, 6);
            #endregion

            // cv in row 0 is the unscaled product, while rows 1 to 3 are the arrays built above,
            // in their shared index order.
            return new double[][]
            {
                new double[]{ bReturn[0], // Expanded at coverage factor k in CalcScope: ECF / MJ.m-3
                              bReturn[1], // Expanded at coverage factor k in %
                              bReturn[2], // Standard at coverage factor k = 1 / MJ.m-3
                              cv }, // Energy Content Factor (ECF) is similar to calorific value

                compositions, // Total of 25 values
                coefficients, // Total of 25 values
                sensDiv // Total of 25 values, 22 for compositions, 2 for units conversion of pressure and temp

            };
        }

        /// <summary>
        /// Configures only the sub-calculation the Reference group selects, testing options in the
        /// same order as GetHeatingValueFromSubCalc so that the configured sub-calculation and the
        /// one read always agree.
        /// </summary>
        private void ConfigureSubCalc()
        {
            // The first checked option wins. If none of the first three is checked, the API
            // sub-calculation is used.
            if (b010_aga5Option.BoolValue)
            {
                ConfigureC127();
            }
            else if (b010_astmOption.BoolValue)
            {
                ConfigureC263();
            }
            else if (b010_iso6976Option.BoolValue)
            {
                ConfigureC111();
            }
            else
            {
                // The fallback configures C103 for the API reference.
                ConfigureC103();
            }
        }

        /// <summary>
        /// Sets C103's options and copies all 22 component values into it. C103 takes neopentane
        /// too, so B010_GetSubCalcId gives it an id for every index.
        /// </summary>
        private void ConfigureC103()
        {
            // The pressure condition is always "Dry"; no option here changes it.
            c103ForB010.GetOptionGroup("PressureConditions").GetOption("Dry").Value = true;
            // The three base-pressure options map in order to C103's PressureBase ids "760", "762"
            // and "30". The last is the fallback.
            if (GetOptionGroup("B010_BasePress").GetOption("0").BoolValue)
            {
                c103ForB010.GetOptionGroup("PressureBase").GetOption("760").Value = true;
            }
            else if (GetOptionGroup("B010_BasePress").GetOption("1").BoolValue)
            {
                c103ForB010.GetOptionGroup("PressureBase").GetOption("762").Value = true;
            }
            else // B010_BasePressOptn_2 == Selected
            {
                c103ForB010.GetOptionGroup("PressureBase").GetOption("30").Value = true;
            }
            // Switching units to SI comes before the value copies, so each value lands in an input
            // already set to its SI unit.
            c103ForB010.AllInputsToSiUnit();
            // The composition inputs, not their uncertainty pairs, are copied.
            // CalculateSensitivity later perturbs these same sub-calculation inputs by id.
            c103ForB010.GetInput("ch4").Value = methaneInput.InputUnit;
            c103ForB010.GetInput("c2h6").Value = ethaneInput.InputUnit;
            c103ForB010.GetInput("c3h8").Value = propaneInput.InputUnit;
            c103ForB010.GetInput("ic4h10").Value = iButaneInput.InputUnit;
            c103ForB010.GetInput("c4h10").Value = nButaneInput.InputUnit;
            c103ForB010.GetInput("ic5h12").Value = iPentaneInput.InputUnit;
            c103ForB010.GetInput("c5h12").Value = nPentaneInput.InputUnit;
            c103ForB010.GetInput("c6h14").Value = nHexaneInput.InputUnit;
            c103ForB010.GetInput("c7h16").Value = nHeptaneInput.InputUnit;
            c103ForB010.GetInput("c8h18").Value = nOctaneInput.InputUnit;
            c103ForB010.GetInput("c9h20").Value = nNonaneInput.InputUnit;
            c103ForB010.GetInput("c10h22").Value = nDecaneInput.InputUnit;
            c103ForB010.GetInput("h2").Value = hydrogenInput.InputUnit;
            c103ForB010.GetInput("he").Value = heliumInput.InputUnit;
            c103ForB010.GetInput("h2o").Value = waterInput.InputUnit;
            c103ForB010.GetInput("co").Value = carbonMonoxideInput.InputUnit;
            c103ForB010.GetInput("n2").Value = nitrogenInput.InputUnit;
            c103ForB010.GetInput("o2").Value = oxygenInput.InputUnit;
            c103ForB010.GetInput("h2s").Value = hydrogenSulphideInput.InputUnit;
            c103ForB010.GetInput("ar").Value = argonInput.InputUnit;
            c103ForB010.GetInput("co2").Value = carbonDioxideInput.InputUnit;
            c103ForB010.GetInput("Nc5h12").Value = neoPentaneInput.InputUnit;
        }

        /// <summary>
        /// Sets C111's analysis options and edition, then copies all 22 component values. The ISO
        /// branch of B010_GetSubCalcId therefore has an id for every index.
        /// </summary>
        private void ConfigureC111()
        {
            // These two settings are the same for every edition.
            c111ForB010.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            c111ForB010.GetOptionGroup("MWCalc").GetOption("Rounded").Value = true;

            // Each edition branch selects the matching C111 edition and then copies the checked
            // reference temperature, using the id read from this block's group for that edition.
            if (GetOptionGroup("B010_ISOStd").GetOption("83").BoolValue)
            {
                c111ForB010.GetOptionGroup("Std").GetOption("83").Value = true;
                // The 1983 and 1989 branches switch off the extended analysis and refinery trace
                // gases; only the 1995 branch switches them on.
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                var refTemp83OptionGroupsAvailableOptions = GetOptionGroup("B010_RefTemp83");
                if (refTemp83OptionGroupsAvailableOptions.GetOption("25_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refTemp83OptionGroupsAvailableOptions.GetOption("15_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refTemp83OptionGroupsAvailableOptions.GetOption("0_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else
                {
                    // If no earlier 1983 option is checked, "15_15" is used, the last in that
                    // list.
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
            }
            else if (GetOptionGroup("B010_ISOStd").GetOption("89").BoolValue)
            {
                c111ForB010.GetOptionGroup("Std").GetOption("89").Value = true;
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                var refTemp89OptionGroupsAvailableOptions = GetOptionGroup("B010_RefTemp89");
                if (refTemp89OptionGroupsAvailableOptions.GetOption("25_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refTemp89OptionGroupsAvailableOptions.GetOption("15_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refTemp89OptionGroupsAvailableOptions.GetOption("0_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (refTemp89OptionGroupsAvailableOptions.GetOption("15_15").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else
                {
                    // "25_20" is the fallback for the 1989 list.
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
            }
            else
            {
                // Reached for "95" and also for any state where neither "83" nor "89" is checked.
                c111ForB010.GetOptionGroup("Std").GetOption("95").Value = true;
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111ForB010.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                var refTemp95OptionGroupsAvailableOptions = GetOptionGroup("B010_RefTemp95");
                if (refTemp95OptionGroupsAvailableOptions.GetOption("25_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refTemp95OptionGroupsAvailableOptions.GetOption("15_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refTemp95OptionGroupsAvailableOptions.GetOption("0_0").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (refTemp95OptionGroupsAvailableOptions.GetOption("15_15").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (refTemp95OptionGroupsAvailableOptions.GetOption("25_20").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (refTemp95OptionGroupsAvailableOptions.GetOption("20_20").BoolValue)
                {
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else
                {
                    // "25_15" is the fallback for the 1995 list.
                    c111ForB010.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
            }
            // As in the other configure methods, units are set to SI before the values are copied
            // in.
            c111ForB010.AllInputsToSiUnit();
            c111ForB010.GetInput("CH4").Value = methaneInput.InputUnit;
            c111ForB010.GetInput("C2H6").Value = ethaneInput.InputUnit;
            c111ForB010.GetInput("C3H8").Value = propaneInput.InputUnit;
            c111ForB010.GetInput("C4H10_n").Value = nButaneInput.InputUnit;
            c111ForB010.GetInput("C4H10_iso").Value = iButaneInput.InputUnit;
            c111ForB010.GetInput("C5H12_n").Value = nPentaneInput.InputUnit;
            c111ForB010.GetInput("C5H12_iso").Value = iPentaneInput.InputUnit;
            c111ForB010.GetInput("C5H12_neo").Value = neoPentaneInput.InputUnit;
            c111ForB010.GetInput("C6H14_n").Value = nHexaneInput.InputUnit;
            c111ForB010.GetInput("C7H16_n").Value = nHeptaneInput.InputUnit;
            c111ForB010.GetInput("C8H18_n").Value = nOctaneInput.InputUnit;
            c111ForB010.GetInput("C9H20_n").Value = nNonaneInput.InputUnit;
            c111ForB010.GetInput("C10H22_n").Value = nDecaneInput.InputUnit;
            c111ForB010.GetInput("N2").Value = nitrogenInput.InputUnit;
            c111ForB010.GetInput("CO2").Value = carbonDioxideInput.InputUnit;
            c111ForB010.GetInput("O2").Value = oxygenInput.InputUnit;
            c111ForB010.GetInput("CO").Value = carbonMonoxideInput.InputUnit;
            c111ForB010.GetInput("H2").Value = hydrogenInput.InputUnit;
            c111ForB010.GetInput("H2O").Value = waterInput.InputUnit;
            c111ForB010.GetInput("H2S").Value = hydrogenSulphideInput.InputUnit;
            c111ForB010.GetInput("He").Value = heliumInput.InputUnit;
            c111ForB010.GetInput("Ar").Value = argonInput.InputUnit;
        }

        /// <summary>
        /// Configures C127 for the AGA reference. C127 takes no neopentane input, so
        /// B010_GetSubCalcId returns null for index 7 under this option.
        /// </summary>
        private void ConfigureC127()
        {
            // The molar branch forwards the checked standard temperature; the volumetric branch
            // forwards the checked standard conditions.
            if (GetOptionGroup("B010_HeatVal").GetOption("Mol").BoolValue)
            {
                c127ForB010.GetOptionGroup("HeatValMethOptnGp").GetOption("MolarOptn").Value = true;
                // FirstOrDefault takes the checked radio option. Its Id is used as a C127 option
                // id, so exactly one option must be checked and the ids must match on both sides;
                // with none checked, reading Id throws.
                IOption optionGroupOption = GetOptionGroup("B010_StdTempOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                c127ForB010.GetOptionGroup("StdTempOptnGp").GetOption(optionGroupOption.Id).Value = true;
            }
            else
            {
                c127ForB010.GetOptionGroup("HeatValMethOptnGp").GetOption("VolumeOptn").Value = true;
                // The volumetric path is the same, using the standard-conditions group and C127's
                // "StdCondtnOptnGp".
                IOption optionGroupOption = GetOptionGroup("B010_StdCondtnOptnGp").Options.Where(x => x.BoolValue == true).FirstOrDefault();
                c127ForB010.GetOptionGroup("StdCondtnOptnGp").GetOption(optionGroupOption.Id).Value = true;
            }
            // Units go to SI first, then base pressure and the 21 component values are copied in.
            c127ForB010.AllInputsToSiUnit();
            c127ForB010.GetInput("PInput").Value = basePressure.InputUnit;
            c127ForB010.GetInput("MethaneInput").Value = methaneInput.InputUnit;
            c127ForB010.GetInput("EthaneInput").Value = ethaneInput.InputUnit;
            c127ForB010.GetInput("PropaneInput").Value = propaneInput.InputUnit;
            c127ForB010.GetInput("i-ButaneInput").Value = iButaneInput.InputUnit;
            c127ForB010.GetInput("n-ButaneInput").Value = nButaneInput.InputUnit;
            c127ForB010.GetInput("i-PentaneInput").Value = iPentaneInput.InputUnit;
            c127ForB010.GetInput("n-PentaneInput").Value = nPentaneInput.InputUnit;
            c127ForB010.GetInput("n-HexaneInput").Value = nHexaneInput.InputUnit;
            c127ForB010.GetInput("n-HeptaneInput").Value = nHeptaneInput.InputUnit;
            c127ForB010.GetInput("n-OctaneInput").Value = nOctaneInput.InputUnit;
            c127ForB010.GetInput("n-NonaneInput").Value = nNonaneInput.InputUnit;
            c127ForB010.GetInput("n-DecaneInput").Value = nDecaneInput.InputUnit;
            c127ForB010.GetInput("NitrogenInput").Value = nitrogenInput.InputUnit;
            c127ForB010.GetInput("OxygenInput").Value = oxygenInput.InputUnit;
            c127ForB010.GetInput("CarbonDioxideInput").Value = carbonDioxideInput.InputUnit;
            c127ForB010.GetInput("CarbonMonoxideInput").Value = carbonMonoxideInput.InputUnit;
            c127ForB010.GetInput("HydrogenSulphideInput").Value = hydrogenSulphideInput.InputUnit;
            c127ForB010.GetInput("WaterInput").Value = waterInput.InputUnit;
            c127ForB010.GetInput("HydrogenInput").Value = hydrogenInput.InputUnit;
            c127ForB010.GetInput("HeliumInput").Value = heliumInput.InputUnit;
            c127ForB010.GetInput("ArgonInput").Value = argonInput.InputUnit;
        }

        /// <summary>
        /// Configures C263 for the ASTM reference. It receives 16 components, with no neopentane,
        /// hydrogen, water, hydrogen sulphide, helium or argon. This matches the nulls at indexes 7
        /// and 15 to 19 in B010_GetSubCalcId.
        /// </summary>
        private void ConfigureC263()
        {
            // The gas-analysis option is always "RefOptn".
            c263ForB010.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;
            // Edition ids map to C263 table years. The final else catches "08", shown as 2009.
            if (GetOptionGroup("B010_ASTMStd").GetOption("89").BoolValue)
            {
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
            else // B010_ASTMStd_2 == Selected
            {
                c263ForB010.GetOptionGroup("TabYrOptnGp").GetOption("2009Optn").Value = true;
            }
            // Units go to SI, then base pressure and the compositions are copied.
            c263ForB010.AllInputsToSiUnit();
            // The base-pressure input on C263 is named "PbInput", unlike "PInput" on C127.
            c263ForB010.GetInput("PbInput").Value = basePressure.InputUnit;
            c263ForB010.GetInput("MethaneInput").Value = methaneInput.InputUnit;
            c263ForB010.GetInput("EthaneInput").Value = ethaneInput.InputUnit;
            c263ForB010.GetInput("PropaneInput").Value = propaneInput.InputUnit;
            c263ForB010.GetInput("i-ButaneInput").Value = iButaneInput.InputUnit;
            c263ForB010.GetInput("n-ButaneInput").Value = nButaneInput.InputUnit;
            c263ForB010.GetInput("i-PentaneInput").Value = iPentaneInput.InputUnit;
            c263ForB010.GetInput("n-PentaneInput").Value = nPentaneInput.InputUnit;
            c263ForB010.GetInput("n-HexaneInput").Value = nHexaneInput.InputUnit;
            c263ForB010.GetInput("n-HeptaneInput").Value = nHeptaneInput.InputUnit;
            c263ForB010.GetInput("n-OctaneInput").Value = nOctaneInput.InputUnit;
            c263ForB010.GetInput("n-NonaneInput").Value = nNonaneInput.InputUnit;
            c263ForB010.GetInput("n-DecaneInput").Value = nDecaneInput.InputUnit;
            c263ForB010.GetInput("NitrogenInput").Value = nitrogenInput.InputUnit;
            c263ForB010.GetInput("CarbonDioxideInput").Value = carbonDioxideInput.InputUnit;
            c263ForB010.GetInput("CarbonMonoxideInput").Value = carbonMonoxideInput.InputUnit;
            c263ForB010.GetInput("OxygenInput").Value = oxygenInput.InputUnit;
        }

        /// <summary>
        /// Called through the B010_CVvol output. It configures first, because
        /// GetHeatingValueFromSubCalc only reads an output and would otherwise return whatever the
        /// sub-calculation last held.
        /// </summary>
        private double CalculateCalorificValue()
        {
            ConfigureSubCalc();
            return GetHeatingValueFromSubCalc();
        }

        /// <summary>
        /// Reads the heating-value output of the sub-calculation the Reference group selects,
        /// without configuring it. CalculateSensitivity depends on this to read values after
        /// perturbing a single input.
        /// </summary>
        private double GetHeatingValueFromSubCalc()
        {
            double heatingValue;
            // Each reference reads a differently named output: "VolGHVre", "RealD_GHVvol_re",
            // "RealCVSm" or "Hvid_z". The branch order matches ConfigureSubCalc.
            if (b010_aga5Option.BoolValue)
                heatingValue = (double)c127ForB010.GetOutput("VolGHVre").OutputUnit;
            else if (b010_astmOption.BoolValue)
                heatingValue = (double)c263ForB010.GetOutput("RealD_GHVvol_re").OutputUnit;
            else if (b010_iso6976Option.BoolValue)
                heatingValue = (double)c111ForB010.GetOutput("RealCVSm").OutputUnit;
            else
                heatingValue = (double)c103ForB010.GetOutput("Hvid_z").OutputUnit;
            // Returned in the output's default unit; callers divide by 1e6 where they need it.
            return heatingValue;
        }

        /// <summary>
        /// Returns the sensitivity coefficient for one budget index by central difference. Indexes
        /// 0 to 21 are components and 22 and 23 are line pressure and temperature; any other index,
        /// or an uncertainty of zero or less, gives 0. Sub-calculation inputs are changed in place
        /// and set back before returning.
        /// </summary>
        private double CalculateSensitivity(int index, double inputValue, double uncertaintyValue)
        {
            // Stays 0 when no branch runs or when the first branch exits early.
            double nCsc = 0;

            // The inherited C156 density calculation is configured before any of its inputs are
            // read or perturbed.
            ConfigureC156();
            // A zero uncertainty returns 0, which is what the default pressure and temperature
            // uncertainties produce.
            if (uncertaintyValue > 0)
            {
                // For B010_c0 to B010_c21
                if (index >= 0 && index <= 21)
                {
                    // Finds the heating-value sub-calculation input for this component. A null
                    // means that sub-calculation has no such component, and the coefficient is 0.
                    string subCalcInputId = B010_GetSubCalcId(index);
                    if (subCalcInputId == null) return 0;

                    #region Calculate HV for cpLessThanUTwoSquare
                    double activeCalcHV;
                    Calculation activeCalcSC;

                    // The same reference precedence as ConfigureSubCalc, so the input perturbed
                    // belongs to the sub-calculation that GetHeatingValueFromSubCalc reads.
                    if (b010_aga5Option.BoolValue)
                        activeCalcSC = c127ForB010;
                    else if (b010_astmOption.BoolValue)
                        activeCalcSC = c263ForB010;
                    else if (b010_iso6976Option.BoolValue)
                        activeCalcSC = c111ForB010;
                    else
                        activeCalcSC = c103ForB010;

                    // The original value is saved before the units change, so it can be written
                    // back once both evaluations are done.
                    var compositionHV = activeCalcSC.GetInput(subCalcInputId);
                    // Store original composition to later set back to this value
                    double originalCompositionHV = compositionHV.Value;
                    // The input is switched to percent because inputValue and uncertaintyValue
                    // arrive in percent from InitOutputs.
                    compositionHV.Units = FactorUnits.PerCent;
                    // The step is the standard uncertainty. For example, an uncertainty of 0.1 %
                    // with PD_Div[index] = 2 gives δ = 0.05. A composition of 90 % is then
                    // evaluated at 89.95 and 90.05.
                    double deltaHV = uncertaintyValue / PD_Div[index];
                    double valueHVPlusDelta = inputValue + deltaHV;
                    double valueHVMinusDelta = inputValue - deltaHV;

                    // The minus point is read first and the plus point second; both results are
                    // divided by 1e6, the same scale BlockCalculations applies to cv.
                    compositionHV.Value = valueHVMinusDelta;
                    activeCalcHV = GetHeatingValueFromSubCalc() / Math.Pow(10, 6);

                    // The input is left at the plus point; it is restored only after the density
                    // step.
                    compositionHV.Value = valueHVPlusDelta;
                    double activeCalcHVPlusUi = GetHeatingValueFromSubCalc() / Math.Pow(10, 6);
                    #endregion

                    #region Calculate LineDensity for cpLessThanUTwoSquare
                    double activeCalcStdD;

                    Calculation activeCalcMD;
                    // The density sub-calculation is chosen by the inherited aga8Option and
                    // astmOption, not by this block's Reference group. The second argument of
                    // GetSubCalcId selects the matching id set.
                    if (aga8Option.BoolValue)
                    {
                        activeCalcMD = c156;
                        subCalcInputId = GetSubCalcId(index, 0);
                    }
                    else if (astmOption.BoolValue)
                    {
                        activeCalcMD = c263;
                        subCalcInputId = GetSubCalcId(index, 1);
                    }
                    else
                    {
                        activeCalcMD = c111;
                        subCalcInputId = GetSubCalcId(index, 2);
                    }
                    // A component the density equation does not take also yields a coefficient of
                    // 0; the heating-value input perturbed above is set back first.
                    if (subCalcInputId == null)
                    {
                        compositionHV.Value = originalCompositionHV;
                        compositionHV.Units = FactorUnits.Decimal;
                        return 0;
                    }

                    // The same component is perturbed in the density sub-calculation, with the
                    // same δ as the heating-value step.
                    var composition = activeCalcMD.GetInput(subCalcInputId);
                    double originalComposition = composition.Value;
                    composition.Units = FactorUnits.PerCent;
                    // deltaHV is recomputed from the same inputs, so it equals the value above,
                    // and the final divisor 2δ applies to both perturbations.
                    deltaHV = uncertaintyValue / PD_Div[index];
                    valueHVPlusDelta = inputValue + deltaHV;
                    valueHVMinusDelta = inputValue - deltaHV;

                    // Standard density is read at the minus point before the C156 input is moved,
                    // and again at the plus point further down.
                    composition.Value = valueHVMinusDelta;
                    activeCalcStdD = GetStdDensityFromSubCalc();

                    // The C156 input is looked up by its own id set, index 0. Under the AGA 8
                    // option it is the same object as composition above.
                    subCalcInputId = GetSubCalcId(index, 0);
                    var pressureMD = c156.GetInput(subCalcInputId);
                    double originalPressureMD = pressureMD.Value;
                    pressureMD.Units = FactorUnits.PerCent;
                    pressureMD.Value = valueHVMinusDelta;
                    // Line density over standard density at the minus point; this ratio multiplies
                    // the heating value in the difference below.
                    double activeCalcMDMinusUi = (double)c156.GetOutput("LineDensity").OutputUnit / activeCalcStdD;

                    // Both inputs move to the plus point before the second ratio is read.
                    composition.Value = valueHVPlusDelta;
                    double activeCalcStdDPlusUi = GetStdDensityFromSubCalc();

                    pressureMD.Value = valueHVPlusDelta;
                    double activeCalcMDPlusUi = (double)c156.GetOutput("LineDensity").OutputUnit / activeCalcStdDPlusUi;
                    #endregion

                    // Each side multiplies heating value by the density ratio at that point. For
                    // example, products of 38.02 and 38.00 with δ = 0.05 give a coefficient of
                    // (38.02 − 38.00) / 0.1 = 0.2.
                    double numerator = activeCalcHVPlusUi * activeCalcMDPlusUi;
                    double denominator = activeCalcHV * activeCalcMDMinusUi;
                    // Central difference over the full width 2δ between the two points.
                    nCsc = (numerator - denominator) / (2 * deltaHV);

                    // Resetting the original values. The C156 input goes back first: under AGA 8 it
                    // is the same input as composition, saved already perturbed.
                    compositionHV.Value = originalCompositionHV;
                    compositionHV.Units = FactorUnits.Decimal;
                    pressureMD.Value = originalPressureMD;
                    pressureMD.Units = FactorUnits.Decimal;
                    composition.Value = originalComposition;
                    composition.Units = FactorUnits.Decimal;
                }
                // For B010_c22 and B010_c23
                else if (index == 22 || index == 23)
                {
                    // Pressure and temperature do not enter the heating-value sub-calculations, so
                    // the heating value is read once, unperturbed, and scaled by 1e6 as in the
                    // component branch.
                    double sensHV;

                    sensHV = GetHeatingValueFromSubCalc() / Math.Pow(10, 6);

                    Input pressureOrTemp;
                    double pressureOrTempDiv;

                    if (index == 22)
                    {
                        // Line pressure is perturbed on C156 with pressureKfactor as divisor;
                        // temperature uses "LineTemp" with temperatureKfactor.
                        pressureOrTemp = c156.GetInput("LinePressure");
                        pressureOrTempDiv = pressureKfactor;
                        // Line pressure is perturbed in kPa, the unit of the value passed in.
                        pressureOrTemp.Units = PressureUnits.kPa;
                    }
                    else
                    {
                        pressureOrTemp = c156.GetInput("LineTemp");
                        pressureOrTempDiv = temperatureKfactor;
                    }

                    double originalPressureOrTemp = pressureOrTemp.Value;
                    // For example, an uncertainty of 10 kPa with pressureKfactor = 2 gives δ = 5
                    // kPa. A line pressure of 5000 kPa is then evaluated at 4995 and 5005 kPa.
                    double deltaPressureOrTemp = uncertaintyValue / pressureOrTempDiv;
                    double pressureOrTempPlusUI = inputValue + deltaPressureOrTemp;
                    double pressureOrTempMinusUI = inputValue - deltaPressureOrTemp;

                    // Line density is read at each point. Standard density does not depend on line
                    // conditions, so it is read once below from GetStdDensity.
                    pressureOrTemp.Value = pressureOrTempMinusUI;
                    double lineDensityMinusUi = (double)c156.GetOutput("LineDensity").OutputUnit;

                    pressureOrTemp.Value = pressureOrTempPlusUI;
                    double lineDensityPlusUi = (double)c156.GetOutput("LineDensity").OutputUnit;

                    // Both line densities are divided by the same standard density.
                    double stdDensity = GetStdDensity();
                    double sensSDMinus = lineDensityMinusUi / stdDensity;
                    double sensSDPlus = lineDensityPlusUi / stdDensity;

                    double PCb = sensHV * sensSDPlus;
                    double MCb = sensHV * sensSDMinus;

                    // Gives heating value × (ρ₊ − ρ₋) / ρstd / 2δ.
                    nCsc = (PCb - MCb) / (2 * deltaPressureOrTemp);

                    // The saved line value is written back before returning.
                    pressureOrTemp.Value = originalPressureOrTemp;
                    if (index == 22)
                        pressureOrTemp.Units = PressureUnits.kPa;
                }
            }
            // For indexes outside 0 to 23, or after an early return, the value here is 0.
            return nCsc;
        }

        /// <summary>
        /// Maps a budget index to the component input id of the heating-value sub-calculation for
        /// the current Reference option. It returns null where that sub-calculation lacks the
        /// component or the index is outside 0 to 21. The index order must match the compositions
        /// array in BlockCalculations.
        /// </summary>
        private string B010_GetSubCalcId(int index)
        {
            // The ids match those ConfigureC127 writes; only neopentane at index 7 has none.
            if (b010_aga5Option.BoolValue)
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
                    // Index 7 is null because ConfigureC127 copies no neopentane input.
                    case 7: return null;
                    case 8: return "n-HexaneInput";
                    case 9: return "n-HeptaneInput";
                    case 10: return "n-OctaneInput";
                    case 11: return "n-NonaneInput";
                    case 12: return "n-DecaneInput";
                    case 13: return "NitrogenInput";
                    case 14: return "CarbonDioxideInput";
                    case 15: return "HydrogenInput";
                    case 16: return "WaterInput";
                    case 17: return "HydrogenSulphideInput";
                    case 18: return "HeliumInput";
                    case 19: return "ArgonInput";
                    case 20: return "CarbonMonoxideInput";
                    case 21: return "OxygenInput";
                    default: return null;
                }
            }
            // The ids match ConfigureC263, which leaves out more components than the other
            // branches.
            if (b010_astmOption.BoolValue)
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
                    case 9: return "n-HeptaneInput";
                    case 10: return "n-OctaneInput";
                    case 11: return "n-NonaneInput";
                    case 12: return "n-DecaneInput";
                    case 13: return "NitrogenInput";
                    case 14: return "CarbonDioxideInput";
                    // Indexes 15 to 19 (hydrogen, water, hydrogen sulphide, helium, argon) are
                    // null because C263 is given none of them.
                    case 15: return null;
                    case 16: return null;
                    case 17: return null;
                    case 18: return null;
                    case 19: return null;
                    case 20: return "CarbonMonoxideInput";
                    case 21: return "OxygenInput";
                    default: return null;
                }
            }
            // ISO ids match ConfigureC111; every component from 0 to 21 has one.
            if (b010_iso6976Option.BoolValue)
            {
                switch (index)
                {
                    case 0: return "CH4";
                    case 1: return "C2H6";
                    case 2: return "C3H8";
                    case 3: return "C4H10_n";
                    case 4: return "C4H10_iso";
                    case 5: return "C5H12_n";
                    case 6: return "C5H12_iso";
                    case 7: return "C5H12_neo";
                    case 8: return "C6H14_n";
                    case 9: return "C7H16_n";
                    case 10: return "C8H18_n";
                    case 11: return "C9H20_n";
                    case 12: return "C10H22_n";
                    case 13: return "N2";
                    case 14: return "CO2";
                    case 15: return "H2";
                    case 16: return "H2O";
                    case 17: return "H2S";
                    case 18: return "He";
                    case 19: return "Ar";
                    case 20: return "CO";
                    case 21: return "O2";
                    default: return null;
                }
            }

            // Without a return above, this is the API fallback, using C103's lower-case ids, with
            // "Nc5h12" for neopentane.
            switch (index)
            {
                case 0: return "ch4";
                case 1: return "c2h6";
                case 2: return "c3h8";
                case 3: return "c4h10";
                case 4: return "ic4h10";
                case 5: return "c5h12";
                case 6: return "ic5h12";
                case 7: return "Nc5h12";
                case 8: return "c6h14";
                case 9: return "c7h16";
                case 10: return "c8h18";
                case 11: return "c9h20";
                case 12: return "c10h22";
                case 13: return "n2";
                case 14: return "co2";
                case 15: return "h2";
                case 16: return "h2o";
                case 17: return "h2s";
                case 18: return "he";
                case 19: return "ar";
                case 20: return "co";
                case 21: return "o2";
                default: return null;
            }
        }

        /// <summary>
        /// Builds the input uncertainty table, one row per budget entry in index order. Each row
        /// holds symbol, name, uncertainty, distribution, divisor, standard uncertainty,
        /// coefficient and contribution. The squared contributions add up to a root-sum-square in
        /// the last row.
        /// </summary>
        private void UpdateInputTable()
        {
            // The eight columns written below come from
            // CommonFunctions.CreateInputTableAndColumns.
            DataTable inputTable = CommonFunctions.CreateInputTableAndColumns();

            string uncertaintyUnit = " %"; // For Composition
            // One full budget run supplies the coefficients (row 2) and the EOS uncertainty (row
            // 1, index 24).
            double[][] blockCalculations = BlockCalculations();

            double[] coefficients = blockCalculations[2];
            // Collects each row's squared contribution; the square root is taken only in the final
            // row.
            double sumOfSquaresWithoutSquareRoot = 0.0d;

            #region Inputs

            // Every component row shows the paired Mol input as the uncertainty and divides it by
            // the PD_Div entry for the same index. For example, 0.2 % with a divisor of 2 gives a
            // standard uncertainty of 0.1 %. With coefficient 0.3 that is a contribution of 0.03,
            // adding 0.0009 to the sum.
            DataRow row = inputTable.NewRow();
            row[0] = "CH₄";
            row[1] = methaneInput.Name;
            row[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[0];
            // The unit suffix turns the standard-uncertainty column into text, while the
            // contribution column stays a number.
            row[5] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) + uncertaintyUnit;
            row[6] = coefficients[0];
            row[7] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) * coefficients[0];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) * coefficients[0], 2);

            row = inputTable.NewRow();
            row[0] = "C₂H₆";
            row[1] = ethaneInput.Name;
            row[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[1];
            row[5] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) + uncertaintyUnit;
            row[6] = coefficients[1];
            row[7] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) * coefficients[1];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) * coefficients[1], 2);

            row = inputTable.NewRow();
            row[0] = "C₃H₈";
            row[1] = propaneInput.Name;
            row[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[2];
            row[5] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) + uncertaintyUnit;
            row[6] = coefficients[2];
            row[7] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) * coefficients[2];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) * coefficients[2], 2);

            row = inputTable.NewRow();
            row[0] = "nC₄H₁₀";
            row[1] = nButaneInput.Name;
            row[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[3];
            row[5] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) + uncertaintyUnit;
            row[6] = coefficients[3];
            row[7] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) * coefficients[3];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) * coefficients[3], 2);

            row = inputTable.NewRow();
            row[0] = "iC₄H₁₀";
            row[1] = iButaneInput.Name;
            row[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[4];
            row[5] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) + uncertaintyUnit;
            row[6] = coefficients[4];
            row[7] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) * coefficients[4];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) * coefficients[4], 2);

            row = inputTable.NewRow();
            row[0] = "nC₅H₁₂";
            row[1] = nPentaneInput.Name;
            row[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[5];
            row[5] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) + uncertaintyUnit;
            row[6] = coefficients[5];
            row[7] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) * coefficients[5];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) * coefficients[5], 2);

            row = inputTable.NewRow();
            row[0] = "iC₅H₁₂";
            row[1] = iPentaneInput.Name;
            row[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[6];
            row[5] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) + uncertaintyUnit;
            row[6] = coefficients[6];
            row[7] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) * coefficients[6];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) * coefficients[6], 2);

            row = inputTable.NewRow();
            // Neopentane is listed under every reference; where the active sub-calculation has no
            // such input, its coefficient from CalculateSensitivity is 0, so it adds nothing to
            // the sum.
            row[0] = "neoC₅H₁₂";
            row[1] = neoPentaneInput.Name;
            row[2] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[7];
            row[5] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) + uncertaintyUnit;
            row[6] = coefficients[7];
            row[7] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) * coefficients[7];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) * coefficients[7], 2);

            row = inputTable.NewRow();
            row[0] = "nC₆H₁₄";
            row[1] = nHexaneInput.Name;
            row[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[8];
            row[5] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) + uncertaintyUnit;
            row[6] = coefficients[8];
            row[7] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) * coefficients[8];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) * coefficients[8], 2);

            row = inputTable.NewRow();
            row[0] = "nC₇H₁₆";
            row[1] = nHeptaneInput.Name;
            row[2] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[9];
            row[5] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) + uncertaintyUnit;
            row[6] = coefficients[9];
            row[7] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) * coefficients[9];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) * coefficients[9], 2);

            row = inputTable.NewRow();
            row[0] = "nC₈H₁₈";
            row[1] = nOctaneInput.Name;
            row[2] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[10];
            row[5] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) + uncertaintyUnit;
            row[6] = coefficients[10];
            row[7] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) * coefficients[10];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) * coefficients[10], 2);

            row = inputTable.NewRow();
            row[0] = "nC₉H₂₀";
            row[1] = nNonaneInput.Name;
            row[2] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[11];
            row[5] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) + uncertaintyUnit;
            row[6] = coefficients[11];
            row[7] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) * coefficients[11];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) * coefficients[11], 2);

            row = inputTable.NewRow();
            row[0] = "nC₁₀H₂₂";
            row[1] = nDecaneInput.Name;
            row[2] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[12];
            row[5] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) + uncertaintyUnit;
            row[6] = coefficients[12];
            row[7] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) * coefficients[12];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) * coefficients[12], 2);

            row = inputTable.NewRow();
            row[0] = "N₂";
            row[1] = nitrogenInput.Name;
            row[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[13];
            row[5] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) + uncertaintyUnit;
            row[6] = coefficients[13];
            row[7] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) * coefficients[13];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) * coefficients[13], 2);

            row = inputTable.NewRow();
            row[0] = "CO₂";
            row[1] = carbonDioxideInput.Name;
            row[2] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[14];
            row[5] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) + uncertaintyUnit;
            row[6] = coefficients[14];
            row[7] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) * coefficients[14];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) * coefficients[14], 2);

            row = inputTable.NewRow();
            row[0] = "H₂";
            row[1] = hydrogenInput.Name;
            row[2] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[15];
            row[5] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) + uncertaintyUnit;
            row[6] = coefficients[15];
            row[7] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) * coefficients[15];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) * coefficients[15], 2);

            row = inputTable.NewRow();
            row[0] = "H₂O";
            row[1] = waterInput.Name;
            row[2] = waterMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[16];
            row[5] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) + uncertaintyUnit;
            row[6] = coefficients[16];
            row[7] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) * coefficients[16];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) * coefficients[16], 2);

            row = inputTable.NewRow();
            row[0] = "H₂S";
            row[1] = hydrogenSulphideInput.Name;
            row[2] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[17];
            row[5] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) + uncertaintyUnit;
            row[6] = coefficients[17];
            row[7] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) * coefficients[17];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) * coefficients[17], 2);

            row = inputTable.NewRow();
            row[0] = "He";
            row[1] = heliumInput.Name;
            row[2] = heliumMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[18];
            row[5] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) + uncertaintyUnit;
            row[6] = coefficients[18];
            row[7] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) * coefficients[18];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) * coefficients[18], 2);

            row = inputTable.NewRow();
            row[0] = "Ar";
            row[1] = argonInput.Name;
            row[2] = argonMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[19];
            row[5] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) + uncertaintyUnit;
            row[6] = coefficients[19];
            row[7] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) * coefficients[19];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) * coefficients[19], 2);

            row = inputTable.NewRow();
            row[0] = "CO";
            row[1] = carbonMonoxideInput.Name;
            row[2] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[20];
            row[5] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) + uncertaintyUnit;
            row[6] = coefficients[20];
            row[7] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) * coefficients[20];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) * coefficients[20], 2);

            row = inputTable.NewRow();
            row[0] = "O₂";
            row[1] = oxygenInput.Name;
            row[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = PD_Div[21];
            row[5] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) + uncertaintyUnit;
            row[6] = coefficients[21];
            row[7] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) * coefficients[21];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) * coefficients[21], 2);

            // Pressure and temperature rows take the uncertainties the budget takes, in the kPa and
            // K their coefficients are per.
            var measurementPressureInputUnit = PressureUUnits.kPa;
            // The description text of the unit enum becomes the suffix, replacing the " %" used
            // for the component rows.
            uncertaintyUnit = " " + EnumHelper.GetDescription(measurementPressureInputUnit);
            // Read in kPa, the same unit c22 was computed with, so uncertainty and coefficient
            // agree.
            double uncertaintyPressure = GetInput("B010_U_press").InputUnit[measurementPressureInputUnit];

            row = inputTable.NewRow();
            row[0] = "P";
            row[1] = "Pressure";
            row[2] = uncertaintyPressure + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = pressureKfactor;
            row[5] = (uncertaintyPressure / pressureKfactor) + uncertaintyUnit;
            row[6] = coefficients[22];
            row[7] = (uncertaintyPressure / pressureKfactor) * coefficients[22];
            inputTable.Rows.Add(row);
            // The pressure divisor is pressureKfactor, the same one CalculateSensitivity uses for
            // the step size.
            sumOfSquaresWithoutSquareRoot += Math.Pow((uncertaintyPressure / pressureKfactor) * coefficients[22], 2);

            var measurementTemperatureInputUnit = TemperatureDifferenceUnits.Kelvin;
            uncertaintyUnit = " " + EnumHelper.GetDescription(measurementTemperatureInputUnit);
            double uncertaintyTemperature = GetInput("B010_U_temp").InputUnit[measurementTemperatureInputUnit];

            row = inputTable.NewRow();
            row[0] = "T";
            row[1] = "Temperature";
            row[2] = uncertaintyTemperature + uncertaintyUnit;
            row[3] = "Normal";
            row[4] = temperatureKfactor;
            row[5] = (uncertaintyTemperature / temperatureKfactor) + uncertaintyUnit;
            row[6] = coefficients[23];
            row[7] = (uncertaintyTemperature / temperatureKfactor) * coefficients[23];
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow((uncertaintyTemperature / temperatureKfactor) * coefficients[23], 2);

            // Entry 24 of the uncertainty row is the EOS term already divided by 1e6 in
            // BlockCalculations.
            double uEOS = blockCalculations[1][24];
            row = inputTable.NewRow();
            row[0] = "EOS";
            row[1] = "Equation of state";
            row[2] = uEOS;
            row[3] = "Normal";
            // The EOS row uses a fixed divisor of 2 and coefficient 1, so its contribution is half
            // the EOS uncertainty.
            row[4] = 2;
            row[5] = uEOS / 2;
            row[6] = 1;
            row[7] = uEOS / 2;
            inputTable.Rows.Add(row);
            sumOfSquaresWithoutSquareRoot += Math.Pow(uEOS / 2, 2);

            // An empty row separates the budget rows from the total.
            row = inputTable.NewRow();
            inputTable.Rows.Add(row);

            // Only the last two columns are filled: a label and the root-sum-square of all
            // contributions.
            row = inputTable.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(sumOfSquaresWithoutSquareRoot);
            inputTable.Rows.Add(row);
            #endregion

            // Replaces the whole list, so each run leaves one table.
            InputTables = new List<UncertaintyTable> {
                new UncertaintyTable { Table = inputTable }
            };
        }

        /// <summary>
        /// Builds a one-row output table from the current ECF outputs, each read in MJ/m³; relative
        /// uncertainty is read in percent.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable outputTable = CommonFunctions.CreateOutputTableAndColumns();

            // The suffix comes from the unit's description, matching the MJ/m³ read in each cell
            // below.
            string uncertaintyUnit = " " + EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3);

            DataRow row = outputTable.NewRow();
            row[0] = CalcTitle;
            row[1] = CalcTitle;
            // The ECF value and the three uncertainty outputs each call BlockCalculations again
            // when read.
            row[2] = GetOutput(CalcTitle).OutputUnit[EnergyPerVolumeUnits.MJperm3] + uncertaintyUnit;
            row[3] = GetOutput("StdAbsECF").OutputUnit[EnergyPerVolumeUnits.MJperm3] + uncertaintyUnit;
            row[4] = "Normal";
            // The coverage factor is shown as a plain number in the k column.
            row[5] = (double)kfactor.InputUnit;
            row[6] = GetOutput("ExpAbsECF").OutputUnit[EnergyPerVolumeUnits.MJperm3] + uncertaintyUnit;
            row[7] = GetOutput("RelAbsECF").OutputUnit[FactorUnits.PerCent] + " %";
            outputTable.Rows.Add(row);
            // Replaces the previous output table.
            OutputTable = outputTable;
        }

        /// <summary>
        /// Write-only. Changing it alters the step in CalculateSensitivity and the divisor in
        /// BlockCalculations and the table for the pressure term.
        /// </summary>
        public double PressureKFactor
        {
            set { pressureKfactor = value; }
        }
        /// <summary>
        /// Write-only counterpart for temperature, used in the same three places.
        /// </summary>
        public double TemperatureKFactor
        {
            set { temperatureKfactor = value; }
        }

        /// <summary>
        /// Replaces the inherited PD_Div array outright. It must hold at least 22 entries, since
        /// indexes 0 to 21 are read in BlockCalculations, CalculateSensitivity and
        /// UpdateInputTable.
        /// </summary>
        public double[] PDDivArray
        {
            set { PD_Div = value; }
        }

    }
}
