/*
 * Computes a gas calorific value and its uncertainty by passing the composition to one of four
 * sub-calculations, chosen by the "Calc" radio group, and reading back its volume or mass result.
 * Each Configure method copies this calculation's options and composition into its
 * sub-calculation. CalculateSensitivity then moves one component at a time up and down in that
 * same configured instance to get a sensitivity coefficient by central difference.
 * BlockCalculations gathers the stated uncertainties, the PD_Div divisors and those coefficients,
 * adds an equation-of-state term, and passes them to CommonFunctions.Fun_Comb_Unc. The outputs,
 * the input budget table and the output table are all built from what BlockCalculations returns.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The component inputs used throughout (methaneInput, methaneMolInput and the like) are
    /// inherited from CompositionCalculation, because this class does not declare them. The plain
    /// inputs are copied into the sub-calculations as composition values. The "Mol" inputs are read
    /// in percent as each component's stated uncertainty.
    /// </summary>
    public class BL008 : CompositionCalculation
    {
        public const string CalcTitle = "Calorific Value";
        public const Int32 CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string is read day first.
        /// </summary>
        public const string CalcLastModified = "18/03/2022";

        /// <summary>
        /// Group key shared by the three inputs this class adds in InitInputs.
        /// </summary>
        protected const String INPUTS = "Inputs";

        /// <summary>
        /// Id of the Vol/Mass radio group. Many methods test its "Vol" option to decide whether
        /// results, units and table labels are volumetric or mass based.
        /// </summary>
        protected const String CALORIFIC_VALUE = "CalVal";

        /// <summary>
        /// Coverage factor k. It is the divisor of the equation-of-state term, is passed to
        /// Fun_Comb_Unc and is shown in both tables.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Kept as fields so every branch can test BoolValue directly. No field is kept for
        /// apiOption's counterpart branch: in every if/else chain here, the final else (API) falls
        /// through to c103.
        /// </summary>
        private Option aga5Option, astmOption, iso6976Option, apiOption;
        /// <summary>
        /// Relative equation-of-state uncertainty. BlockCalculations multiplies it by the current
        /// calorific value to turn it into an absolute term in calorific-value units.
        /// </summary>
        private Input ueosInput;
        /// <summary>
        /// Copied into c127 as PInput and into c263 as PbInput. It is copied into c111's BasePress
        /// input only in the 2016 branch of ConfigureC111.
        /// </summary>
        private Input basePressure;
        /// <summary>
        /// Each sub-calculation is created once and reused for the life of this object. Configure
        /// methods overwrite its options and inputs, and CalculateSensitivity temporarily changes
        /// one input and then writes it back.
        /// </summary>
        private C103 c103 = new C103();
        private C111 c111 = new C111();
        private C127 c127 = new C127();
        private C263 c263 = new C263();
        /// <summary>
        /// One divisor per component, indexed 0–21 in the same order as outputs c0–c21, the m array
        /// and the input-table rows. A stated uncertainty of 0.5 % divided by 2 gives a standard
        /// uncertainty of 0.25 %. The same divisor also sets the step size in CalculateSensitivity.
        /// </summary>
        private double[] PD_Div = new double[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2};

        public BL008() : base()
        {
            // Reference shown for this calculation.
            UncertaintyRef = "BL-008";
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Stored as delegates and also run once below. Each one replaces InputTables or
            // OutputTable with a freshly built object instead of editing the old one.
            UpdateInputTablesMethod = () =>
            {
                InputTables = UpdateInputTable().ToList();
            };

            UpdateOutputTableMetod = () =>
            {
                OutputTable = UpdateOutputTable();
            };

            // Run once to setup any outputs that may require a table to exist
            UpdateInputTablesMethod();
            // UpdateInputTable calls BlockCalculations directly, so construction already runs a
            // full calorific and sensitivity evaluation with the default options and inputs.
            UpdateOutputTableMetod();
        }

        /// <summary>
        /// Option ids here are looked up by string elsewhere, and several are forwarded by Id to
        /// sub-calculations, so renaming one breaks lookups in this class or in c111/c127/c263.
        /// </summary>
        override protected void InitOptionGroups()
        {
            // The selected option decides which of c127 (AGA), c263 (ASTM), c111 (ISO) or c103
            // (API) is configured and read. ISO is the default.
            OptionGroup optionGroup = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            aga5Option = optionGroup.AddOption("AGA", false, true, "AGA 5");
            astmOption = optionGroup.AddOption("ASTM", false, true, "ASTM D3588");
            iso6976Option = optionGroup.AddOption("ISO", true, true, "ISO 6976");
            apiOption = optionGroup.AddOption("API", false, true, "API MPMS Ch 14.5/GPA 2172");

            // "Vol" is the default. Note that the API branch ignores this group when reading its
            // result.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, CALORIFIC_VALUE, "Calorific value", false);
            optionGroup.AddOption("Vol", true, true, "Volume based");
            optionGroup.AddOption("Mass", false, true, "Mass based");

            // In ConfigureC127, "Mol" leads to the StdTempOptnGp group and "Vol" leads to the
            // StdCondtnOptnGp group.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "HeatVal", "Heating Value Method", false);
            optionGroup.AddOption("Mol", true, true, "Molar");
            optionGroup.AddOption("Vol", false, true, "Volumetric");

            // The selected option's Id is written to the group of the same name in c127, so these
            // ids must exist there unchanged.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "StdTempOptnGp", "Standard temperature", false);
            optionGroup.AddNamedOption("0COptn", "0°C", true);
            optionGroup.AddNamedOption("15COptn", "15°C", false);
            optionGroup.AddNamedOption("20COptn", "20°C", false);
            optionGroup.AddNamedOption("25COptn", "25°C", false);
            optionGroup.AddNamedOption("60FOptn", "60°F", false);

            // Forwarded by Id to c127's StdCondtnOptnGp in the same way, so the ids must stay
            // exactly as written, including "20CO980665ptn".
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "StdCondtnOptnGp", "Standard conditions", false);
            optionGroup.AddNamedOption("0C100Optn", "0°C, 100kPa", true);
            optionGroup.AddNamedOption("15C101325Optn", "15°C, 101.325kPa", false);
            optionGroup.AddNamedOption("20CO980665ptn", "20°C, 98.0665kPa", false);
            optionGroup.AddNamedOption("59F14696Optn", "59°F, 14.696psi", false);
            optionGroup.AddNamedOption("60F144Optn", "60°F, 14.4psi", false);
            optionGroup.AddNamedOption("60F1465Optn", "60°F, 14.65psi", false);
            optionGroup.AddNamedOption("60F1469Optn", "60°F, 14.696psi", false);
            optionGroup.AddNamedOption("60F1473Optn", "60°F, 14.73psi", false);
            optionGroup.AddNamedOption("60F15025Optn", "60°F, 15.025psi", false);

            // ConfigureC263 maps "89", "00" and "03" to c263 table years explicitly. "08",
            // labelled 2009, is reached through the final else and sets "2009Optn".
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "ASTMStd", "Standard", false);
            optionGroup.AddOption("89", true, true, "1989");
            optionGroup.AddOption("00", false, true, "2000");
            optionGroup.AddOption("03", false, true, "2003");
            optionGroup.AddOption("08", false, true, "2009");

            // "16" is the default. ConfigureC111 also treats any case where none of 83, 89 or 95
            // is selected as the 2016 branch.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "ISOStd", "Standard", false);
            optionGroup.AddOption("83", false, true, "1983");
            optionGroup.AddOption("89", false, true, "1989");
            optionGroup.AddOption("95", false, true, "1995");
            optionGroup.AddOption("16", true, true, "2016");

            // Each ISO edition has its own reference-temperature group with a different option
            // list. Option ids are copied to c111's "RefTemp" group by matching name. The last
            // option in each list is the fallback in ConfigureC111.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp83", "Reference Temperature", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp89", "Reference Temperature", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);
            optionGroup.AddNamedOption("25_20", "25/20", false, true);

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp95", "Reference Temperature", false);
            optionGroup.AddNamedOption("25_0", "25/0", false, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", true, true);
            optionGroup.AddNamedOption("25_20", "25/20", false, true);
            optionGroup.AddNamedOption("20_20", "20/20", false, true);
            optionGroup.AddNamedOption("25_15", "25/15", false, true);

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp16", "Reference Temperature", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);
            optionGroup.AddNamedOption("25_20", "25/20", false, true);
            optionGroup.AddNamedOption("20_20", "20/20", false, true);
            optionGroup.AddNamedOption("25_15", "25/15", false, true);
            optionGroup.AddNamedOption("60_60", "60/60", false, true);

            // The selected option's Id ("Definitive" or "Alternative") is forwarded to c111's
            // group of the same name, for the 1995 and 2016 editions.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "IdealCVmassMethod", "Ideal Gas CV (Mass) Method", false);
            optionGroup.AddNamedOption("Definitive", "Definitive (Table 3)", true);
            optionGroup.AddNamedOption("Alternative", "Alternative (Table 4)", false);

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "IdealCVvolMethod", "Ideal Gas CV (Volumetric) Method", false);
            optionGroup.AddNamedOption("Definitive", "Definitive (Table 3)", false, true);
            optionGroup.AddNamedOption("Alternative", "Alternative (Table 5)", true, true);

            // Read only by ConfigureC103. Option "0" maps to c103 PressureBase "760", "1" maps to
            // "762", and anything else maps to "30".
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "BasePress", "Base Pressure", false);
            optionGroup.AddOption("0", true, true, "14.696 psi");
            optionGroup.AddOption("1", false, true, "14.73 psi");
            optionGroup.AddOption("2", false, true, "14.7345 psi");

        }
        /// <summary>
        /// Adds this calculation's own three inputs and then lets the base class add its inputs.
        /// </summary>
        override protected void InitInputs()
        {
            // Default k = 2. In BlockCalculations it divides the equation-of-state term, and it
            // appears as the coverage factor in both tables.
            kfactor = base.AddInput(INPUTS, "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // Default 0.1 in percent units. The cast to double in BlockCalculations is what gets
            // multiplied by the calorific value.
            ueosInput = base.AddInput(INPUTS, "UEOS", "Uncertainty in equation of state", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            // Default 1.01325 bar. The sub-calculations receive it through the double cast of
            // InputUnit.
            basePressure = base.AddInput(INPUTS, "BasePress", "Base pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            base.InitInputs();
        }
        /// <summary>
        /// This calculation has no constants or intermediates of its own.
        /// </summary>
        override protected void InitConstants() { }
        override protected void InitIntermediates() { }
        /// <summary>
        /// Outputs c0–c21 are sensitivity coefficients, one per component, in the index order
        /// shared with PD_Div, GetSubCalcId and the input table. The lambdas are evaluated when the
        /// outputs are read, not here.
        /// </summary>
        override protected void InitOutputs()
        {
            // Passes the component's stated uncertainty as a double. CalculateSensitivity
            // multiplies it by 100, so the cast is expected to give a fraction.
            AddOutput("Coefficients", "c0", () => CalculateSensitivity(0, (double)methaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c1", () => CalculateSensitivity(1, (double)ethaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c2", () => CalculateSensitivity(2, (double)propaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c3", () => CalculateSensitivity(3, (double)nButaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c4", () => CalculateSensitivity(4, (double)iButaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c5", () => CalculateSensitivity(5, (double)nPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c6", () => CalculateSensitivity(6, (double)iPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c7", () => CalculateSensitivity(7, (double)neoPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c8", () => CalculateSensitivity(8, (double)nHexaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c9", () => CalculateSensitivity(9, (double)nHeptaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c10", () => CalculateSensitivity(10, (double)nOctaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c11", () => CalculateSensitivity(11, (double)nNonaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c12", () => CalculateSensitivity(12, (double)nDecaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c13", () => CalculateSensitivity(13, (double)nitrogenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c14", () => CalculateSensitivity(14, (double)carbonDioxideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c15", () => CalculateSensitivity(15, (double)hydrogenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c16", () => CalculateSensitivity(16, (double)waterMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c17", () => CalculateSensitivity(17, (double)hydrogenSulphideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c18", () => CalculateSensitivity(18, (double)heliumMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c19", () => CalculateSensitivity(19, (double)argonMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c20", () => CalculateSensitivity(20, (double)carbonMonoxideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c21", () => CalculateSensitivity(21, (double)oxygenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            // Sensitivity of the equation-of-state term. That term is already an absolute
            // calorific-value uncertainty, so its coefficient is a fixed 1.
            AddOutput("Coefficients", "c22", () => 1, false, new UTScalar(), ScalarUnits.Scalar);

            // Each uncertainty lambda reruns the whole BlockCalculations. Going by the output
            // names, element 2 of its first array is the standard absolute uncertainty, element 0
            // the expanded absolute uncertainty and element 1 the expanded relative uncertainty.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "CVvol", "CV volume", () => CalculateCalorificValue(), true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsCVvol", "Absolute uncertainty in volumetric calorfic value", () => BlockCalculations()[0][2], true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsCVvol", "Absolute uncertainty in volumetric calorfic value", () => BlockCalculations()[0][0], true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelCVvol", "Relative uncertainty in volumetric calorfic value", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Also calls CalculateCalorificValue, which chooses volume or mass from the
            // CALORIFIC_VALUE option. CVvol and CVmass therefore carry the same number, and only
            // the one that matches the selection holds the quantity its unit type names.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "CVmass", "CV mass", () => CalculateCalorificValue(), true, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsCVmass", "Absolute uncertainty in mass calorfic value", () => BlockCalculations()[0][2], true, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsCVmass", "Absolute uncertainty in mass calorfic value", () => BlockCalculations()[0][0], true, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "RelAbsCVmass", "Relative uncertainty in mass calorfic value", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }
        /// <summary>
        /// Each call links an option to a group or input it activates. The extra argument names the
        /// option, or list of options, that the activation is paired with.
        /// </summary>
        override protected void InitActivations()
        {
            // Only AGA, ASTM and ISO activate the Vol/Mass group. This matches the API branch,
            // which reads a single c103 output and is always labelled volumetric in both tables.
            GetOptionGroup("Calc").GetOption("AGA").Activates(GetOptionGroup(CALORIFIC_VALUE));
            GetOptionGroup("Calc").GetOption("ASTM").Activates(GetOptionGroup(CALORIFIC_VALUE));
            GetOptionGroup("Calc").GetOption("ISO").Activates(GetOptionGroup(CALORIFIC_VALUE));

            // For AGA, the HeatVal choice decides which follows: "Mol" brings standard temperature
            // and the base-pressure input, and "Vol" brings standard conditions. This mirrors the
            // two branches of ConfigureC127.
            aga5Option.Activates(GetOptionGroup("HeatVal"));
            aga5Option.Activates(GetOptionGroup("StdTempOptnGp"), GetOptionGroup("HeatVal").GetOption("Mol"));
            aga5Option.Activates(GetOptionGroup("StdCondtnOptnGp"), GetOptionGroup("HeatVal").GetOption("Vol"));
            aga5Option.Activates(GetInput("BasePress"), GetOptionGroup("HeatVal").GetOption("Mol"));

            // ASTM uses a table year and the base-pressure input, which ConfigureC263 reads.
            astmOption.Activates(GetOptionGroup("ASTMStd"));
            astmOption.Activates(GetInput("BasePress"));

            // For ISO, each edition option brings its own reference-temperature group.
            iso6976Option.Activates(GetOptionGroup("ISOStd"));
            iso6976Option.Activates(GetOptionGroup("RefTemp83"), GetOptionGroup("ISOStd").GetOption("83"));
            iso6976Option.Activates(GetOptionGroup("RefTemp89"), GetOptionGroup("ISOStd").GetOption("89"));
            iso6976Option.Activates(GetOptionGroup("RefTemp95"), GetOptionGroup("ISOStd").GetOption("95"));
            iso6976Option.Activates(GetOptionGroup("RefTemp16"), GetOptionGroup("ISOStd").GetOption("16"));
            // The ideal-gas method groups are tied to the 1995 edition together with the matching
            // Vol/Mass choice.
            iso6976Option.Activates(GetOptionGroup("IdealCVmassMethod"), new List<Option> { GetOptionGroup("ISOStd").GetOption("95"), GetOptionGroup(CALORIFIC_VALUE).GetOption("Mass") });
            iso6976Option.Activates(GetOptionGroup("IdealCVvolMethod"), new List<Option> { GetOptionGroup("ISOStd").GetOption("95"), GetOptionGroup(CALORIFIC_VALUE).GetOption("Vol") });

            // API uses the base-pressure option group instead of the input; ConfigureC103 maps it
            // onto c103.
            apiOption.Activates(GetOptionGroup("BasePress"));
            iso6976Option.Activates(GetInput("BasePress"));
        }

        // Multiple calculations to compute the uncertainty. Storing them to an array so the
        // current method can be used for output table creation and 2 different outputs; 
        // i.e. uncertainties for both volume base and mass base in sequence.
        private double[][] BlockCalculations()
        {
            // The current calorific value on the selected basis, in MJ/m³ or MJ/kg. It scales the
            // equation-of-state term and is also passed to Fun_Comb_Unc.
            var relativeness = GetOptionGroup(CALORIFIC_VALUE).GetOption("Vol").BoolValue ? GetOutput("CVvol").OutputUnit[EnergyPerStandardVolumeUnits.MJperm3] : GetOutput("CVmass").OutputUnit[EnergyPerMassUnits.MJperKg];
            // The equation-of-state uncertainty as the double value of its input, before being
            // scaled by the calorific value.
            double ueos = (double)ueosInput.InputUnit;
            // 23 entries: the stated uncertainties of components 0–21 in percent, in the shared
            // index order, followed by the equation-of-state term ueos × calorific value in
            // calorific-value units.
            double[] m = { methaneMolInput.InputUnit[FactorUnits.PerCent],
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
            ueos * relativeness };
            // The 23 sensitivities matching m by index. Reading c0–c21 evaluates
            // CalculateSensitivity through their output lambdas, and c22 is 1.
            double[] c = { (double)GetOutput("c0").OutputUnit, (double)GetOutput("c1").OutputUnit, (double)GetOutput("c2").OutputUnit,
            (double)GetOutput("c3").OutputUnit, (double)GetOutput("c4").OutputUnit, (double)GetOutput("c5").OutputUnit,
            (double)GetOutput("c6").OutputUnit, (double)GetOutput("c7").OutputUnit, (double)GetOutput("c8").OutputUnit,
            (double)GetOutput("c9").OutputUnit, (double)GetOutput("c10").OutputUnit, (double)GetOutput("c11").OutputUnit,
            (double)GetOutput("c12").OutputUnit, (double)GetOutput("c13").OutputUnit, (double)GetOutput("c14").OutputUnit,
            (double)GetOutput("c15").OutputUnit, (double)GetOutput("c16").OutputUnit, (double)GetOutput("c17").OutputUnit,
            (double)GetOutput("c18").OutputUnit, (double)GetOutput("c19").OutputUnit, (double)GetOutput("c20").OutputUnit,
            (double)GetOutput("c21").OutputUnit, (double)GetOutput("c22").OutputUnit };
            // Copies PD_Div for components 0–21 and appends k as the divisor of the
            // equation-of-state term. For example, a term of 0.04 with k = 2 gives a standard
            // contribution of 0.02, as in the input table's EOS row.
            double[] pd_divArray = { PD_Div[0], PD_Div[1], PD_Div[2], PD_Div[3], PD_Div[4], PD_Div[5], PD_Div[6], PD_Div[7],
            PD_Div[8], PD_Div[9], PD_Div[10], PD_Div[11], PD_Div[12], PD_Div[13], PD_Div[14], PD_Div[15], PD_Div[16],
            PD_Div[17], PD_Div[18], PD_Div[19], PD_Div[20], PD_Div[21], (double)kfactor.InputUnit };
            // The three arrays must have the same length and order. A change to one of them, such
            // as adding a component, has to be made in all three, in InitOutputs and in
            // UpdateInputTable.
            var r = CommonFunctions.Fun_Comb_Unc(m, pd_divArray, c, relativeness, (double)kfactor.InputUnit);
            // CalculateSensitivity divides the calorific value by 1e6, so the absolute results are
            // multiplied back by 1e6. The relative result r[1] is left as it is.
            r[0] *= 1e6;
            r[2] *= 1e6;
            // Layout: [0] is Fun_Comb_Unc's result, [1] the sensitivities used as input-table
            // column 6, and [2] a one-element array holding the absolute equation-of-state
            // uncertainty.
            return new[] { r, c, new[] { ueos * relativeness } };
        }
        /// <summary>
        /// Configuring must come before reading. CalculateSensitivity reuses the sub-calculation
        /// left configured here without configuring it again, so overrides should keep this order.
        /// </summary>
        protected virtual double CalculateCalorificValue()
        {
            ConfigureSubCalc();
            return GetCalorificValueFromSubCalc();
        }

        /// <summary>
        /// Only reads the selected sub-calculation's output; it does not configure it.
        /// CalculateSensitivity calls it between perturbations so that each call sees the changed
        /// input.
        /// </summary>
        private double GetCalorificValueFromSubCalc()
        {
            double cal;
            // Checked in the order AGA, ASTM, ISO, then API. This order matches ConfigureSubCalc,
            // CalculateSensitivity and GetSubCalcId, which must all pick the same sub-calculation.
            if (aga5Option.BoolValue)
            {
                // For the Vol basis it reads the volumetric output; otherwise it reads the
                // mass-based output.
                cal = GetOptionGroup(CALORIFIC_VALUE).GetOption("Vol").BoolValue
                    ? (double)c127.GetOutput("VolGHVre").OutputUnit
                    : (double)c127.GetOutput("MasGHV").OutputUnit;
            }
            else if (astmOption.BoolValue)
            {
                cal = GetOptionGroup(CALORIFIC_VALUE).GetOption("Vol").BoolValue
                    ? (double)c263.GetOutput("RealD_GHVvol_re").OutputUnit
                    : (double)c263.GetOutput("MassD_GHVmas").OutputUnit;
            }
            else if (iso6976Option.BoolValue)
            {
                cal = GetOptionGroup(CALORIFIC_VALUE).GetOption("Vol").BoolValue
                    ? (double)c111.GetOutput("RealCVSm").OutputUnit
                    : (double)c111.GetOutput("RealCVSkg").OutputUnit;
            }
            else
            {
                // The API branch reads "Hvid_z" whatever the Vol/Mass choice is.
                cal = (double)c103.GetOutput("Hvid_z").OutputUnit;
            }
            return cal;
        }

        /// <summary>
        /// Selects the sub-calculation with the same priority as GetCalorificValueFromSubCalc, so
        /// that the instance being read is the one just configured.
        /// </summary>
        private void ConfigureSubCalc()
        {
            if (aga5Option.BoolValue)
                ConfigureC127();
            else if (astmOption.BoolValue)
                ConfigureC263();
            else if (iso6976Option.BoolValue)
                ConfigureC111();
            else
                ConfigureC103();
        }

        /// <summary>
        /// Sets c103's options from this calculation's selections and then copies all 22 component
        /// values.
        /// </summary>
        private void ConfigureC103()
        {
            // The pressure condition is always forced to "Dry"; no option here changes it.
            c103.GetOptionGroup("PressureConditions").GetOption("Dry").Value = true;
            // Maps the BasePress option group onto c103's PressureBase: "0" to "760", "1" to
            // "762", and otherwise "30".
            if (GetOptionGroup("BasePress").GetOption("0").BoolValue)
            {
                c103.GetOptionGroup("PressureBase").GetOption("760").Value = true;
            }else if (GetOptionGroup("BasePress").GetOption("1").BoolValue)
            {
                c103.GetOptionGroup("PressureBase").GetOption("762").Value = true;
            }
            else
            {
                c103.GetOptionGroup("PressureBase").GetOption("30").Value = true;
            }

            // Puts c103's inputs into their SI units before the raw doubles below are assigned, so
            // the numbers taken from this calculation's inputs are read in that unit.
            c103.AllInputsToSiUnit();
            // c103 uses lower-case ids. GetSubCalcId's final branch must return these same ids for
            // sensitivities to find the inputs.
            c103.GetInput("ch4").Value = (double)methaneInput.InputUnit;
            c103.GetInput("c2h6").Value = (double)ethaneInput.InputUnit;
            c103.GetInput("c3h8").Value = (double)propaneInput.InputUnit;
            c103.GetInput("ic4h10").Value = (double)iButaneInput.InputUnit;
            c103.GetInput("c4h10").Value = (double)nButaneInput.InputUnit;
            c103.GetInput("ic5h12").Value = (double)iPentaneInput.InputUnit;
            c103.GetInput("c5h12").Value = (double)nPentaneInput.InputUnit;
            c103.GetInput("c6h14").Value = (double)nHexaneInput.InputUnit;
            c103.GetInput("c7h16").Value = (double)nHeptaneInput.InputUnit;
            c103.GetInput("c8h18").Value = (double)nOctaneInput.InputUnit;
            c103.GetInput("c9h20").Value = (double)nNonaneInput.InputUnit;
            c103.GetInput("c10h22").Value = (double)nDecaneInput.InputUnit;
            c103.GetInput("h2").Value = (double)hydrogenInput.InputUnit;
            c103.GetInput("he").Value = (double)heliumInput.InputUnit;
            c103.GetInput("h2o").Value = (double)waterInput.InputUnit;
            c103.GetInput("co").Value = (double)carbonMonoxideInput.InputUnit;
            c103.GetInput("n2").Value = (double)nitrogenInput.InputUnit;
            c103.GetInput("o2").Value = (double)oxygenInput.InputUnit;
            c103.GetInput("h2s").Value = (double)hydrogenSulphideInput.InputUnit;
            c103.GetInput("ar").Value = (double)argonInput.InputUnit;
            c103.GetInput("co2").Value = (double)carbonDioxideInput.InputUnit;
            c103.GetInput("Nc5h12").Value = (double)neoPentaneInput.InputUnit;
        }

        /// <summary>
        /// Sets c111's edition, gas-analysis flags, reference temperature and, for 1995 and 2016,
        /// the ideal-gas methods, then copies all 22 components.
        /// </summary>
        private void ConfigureC111()
        {
            // Set before the edition branches. The 2016 branch later sets MWCalc "Full" in the
            // same group, so this ordering decides which value c111 ends up with.
            c111.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            c111.GetOptionGroup("MWCalc").GetOption("Rounded").Value = true;

            // The first selected edition wins among 1983, 1989 and 1995; anything else goes to the
            // 2016 branch.
            if (GetOptionGroup("ISOStd").GetOption("83").BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("83").Value = true;
                // The 1983 and 1989 editions switch both extended-analysis flags off; 1995 and
                // 2016 switch them on.
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                // The 1983 list has four options, so any selection other than the first three is
                // sent as "15_15".
                OptionGroup temp = GetOptionGroup("RefTemp83");
                if (temp.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (temp.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (temp.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
            }
            else if (GetOptionGroup("ISOStd").GetOption("89").BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("89").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                // The 1989 list adds "25_20", which is the fallback here.
                OptionGroup temp = GetOptionGroup("RefTemp89");
                if (temp.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (temp.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (temp.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (temp.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
            }
            else if (GetOptionGroup("ISOStd").GetOption("95").BoolValue)
            {
                // The 1995 edition also forwards the ideal-gas method selections.
                c111.GetOptionGroup("Std").GetOption("95").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                // Takes the first selected option. When nothing is selected, FirstOrDefault gives
                // null and c111's group is left as it was.
                IOption calorificValueStdOption = GetOptionGroup("IdealCVmassMethod").Options.Where<IOption>(x => x.BoolValue).FirstOrDefault();
                if (calorificValueStdOption != null)
                    c111.GetOptionGroup("IdealCVmassMethod").GetOption(calorificValueStdOption.Id).Value = true;

                calorificValueStdOption = GetOptionGroup("IdealCVvolMethod").Options.Where<IOption>(x => x.BoolValue).FirstOrDefault();
                if (calorificValueStdOption != null)
                    c111.GetOptionGroup("IdealCVvolMethod").GetOption(calorificValueStdOption.Id).Value = true;

                // Seven options for 1995; "25_15" is the fallback.
                OptionGroup temp = GetOptionGroup("RefTemp95");
                if (temp.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (temp.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (temp.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (temp.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (temp.GetOption("25_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (temp.GetOption("20_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
            }
            else
            {
                // Reached for "16" and for any state where 83, 89 and 95 are all unselected.
                c111.GetOptionGroup("Std").GetOption("16").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                // Overrides the "Rounded" choice made at the start of the method, but for the 2016
                // edition only.
                c111.GetOptionGroup("MWCalc").GetOption("Full").Value = true;
                // c111 receives the base pressure only in this branch.
                c111.GetInput("BasePress").Value = (double) basePressure.InputUnit;

                // Same forwarding as the 1995 branch. The ids are copied from this calculation's
                // group to c111's group of the same name.
                IOption calorificValueStdOption = GetOptionGroup("IdealCVmassMethod").Options
                    .Where<IOption>(x => x.BoolValue).FirstOrDefault();
                if (calorificValueStdOption != null)
                    c111.GetOptionGroup("IdealCVmassMethod").GetOption(calorificValueStdOption.Id).Value = true;

                calorificValueStdOption = GetOptionGroup("IdealCVvolMethod").Options.Where<IOption>(x => x.BoolValue).FirstOrDefault();
                if (calorificValueStdOption != null)
                    c111.GetOptionGroup("IdealCVvolMethod").GetOption(calorificValueStdOption.Id).Value = true;

                // Eight options for 2016; "60_60" is the fallback.
                OptionGroup temp = GetOptionGroup("RefTemp16");
                if (temp.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (temp.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (temp.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (temp.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (temp.GetOption("25_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (temp.GetOption("20_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else if (temp.GetOption("25_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
                else
                {
                    c111.GetOptionGroup("RefTemp").GetOption("60_60").Value = true;
                }
            }

            // Sets c111's inputs to SI units before the composition doubles are written, the same
            // step taken in every Configure method.
            c111.AllInputsToSiUnit();
            // c111's ids follow chemical formulas with _n, _iso and _neo suffixes. GetSubCalcId's
            // ISO branch must return the same strings.
            c111.GetInput("CH4").Value = (double)methaneInput.InputUnit;
            c111.GetInput("C2H6").Value = (double)ethaneInput.InputUnit;
            c111.GetInput("C3H8").Value = (double)propaneInput.InputUnit;
            c111.GetInput("C4H10_n").Value = (double)nButaneInput.InputUnit;
            c111.GetInput("C4H10_iso").Value = (double)iButaneInput.InputUnit;
            c111.GetInput("C5H12_n").Value = (double)nPentaneInput.InputUnit;
            c111.GetInput("C5H12_iso").Value = (double)iPentaneInput.InputUnit;
            c111.GetInput("C5H12_neo").Value = (double)neoPentaneInput.InputUnit;
            c111.GetInput("C6H14_n").Value = (double)nHexaneInput.InputUnit;
            c111.GetInput("C7H16_n").Value = (double)nHeptaneInput.InputUnit;
            c111.GetInput("C8H18_n").Value = (double)nOctaneInput.InputUnit;
            c111.GetInput("C9H20_n").Value = (double)nNonaneInput.InputUnit;
            c111.GetInput("C10H22_n").Value = (double)nDecaneInput.InputUnit;
            c111.GetInput("N2").Value = (double)nitrogenInput.InputUnit;
            c111.GetInput("CO2").Value = (double)carbonDioxideInput.InputUnit;
            c111.GetInput("O2").Value = (double)oxygenInput.InputUnit;
            c111.GetInput("CO").Value = (double)carbonMonoxideInput.InputUnit;
            c111.GetInput("H2").Value = (double)hydrogenInput.InputUnit;
            c111.GetInput("H2O").Value = (double)waterInput.InputUnit;
            c111.GetInput("H2S").Value = (double)hydrogenSulphideInput.InputUnit;
            c111.GetInput("He").Value = (double)heliumInput.InputUnit;
            c111.GetInput("Ar").Value = (double)argonInput.InputUnit;
        }

        /// <summary>
        /// For AGA, the HeatVal choice decides which c127 method and which standard-temperature or
        /// standard-conditions group are set.
        /// </summary>
        private void ConfigureC127()
        {
            if (GetOptionGroup("HeatVal").GetOption("Mol").BoolValue)
            {
                c127.GetOptionGroup("HeatValMethOptnGp").GetOption("MolarOptn").Value = true;
                // Expects one option of the group to be selected. A null from FirstOrDefault would
                // throw when .Id is read on the next line.
                IOption selectedStdTempOption = GetOptionGroup("StdTempOptnGp").Options.Where<IOption>(x => x.BoolValue).FirstOrDefault();
                // The Id is forwarded unchanged, so c127 needs an option with the same id in a
                // group with the same name.
                c127.GetOptionGroup("StdTempOptnGp").GetOption(selectedStdTempOption.Id).Value = true;
            }
            else
            {
                c127.GetOptionGroup("HeatValMethOptnGp").GetOption("VolumeOptn").Value = true;
                IOption selectedStdCondOption = GetOptionGroup("StdCondtnOptnGp").Options.Where<IOption>(x => x.BoolValue).FirstOrDefault();
                c127.GetOptionGroup("StdCondtnOptnGp").GetOption(selectedStdCondOption.Id).Value = true;
            }
            c127.AllInputsToSiUnit();
            // The base pressure is always copied, whichever heating-value method is chosen.
            c127.GetInput("PInput").Value = (double)basePressure.InputUnit;
            // No neo-pentane input is set for c127. GetSubCalcId returns null for index 7 under
            // AGA, so c7 is 0.
            c127.GetInput("MethaneInput").Value = (double)methaneInput.InputUnit;
            c127.GetInput("EthaneInput").Value = (double)ethaneInput.InputUnit;
            c127.GetInput("PropaneInput").Value = (double)propaneInput.InputUnit;
            c127.GetInput("i-ButaneInput").Value = (double)iButaneInput.InputUnit;
            c127.GetInput("n-ButaneInput").Value = (double)nButaneInput.InputUnit;
            c127.GetInput("i-PentaneInput").Value = (double)iPentaneInput.InputUnit;
            c127.GetInput("n-PentaneInput").Value = (double)nPentaneInput.InputUnit;
            c127.GetInput("n-HexaneInput").Value = (double)nHexaneInput.InputUnit;
            c127.GetInput("n-HeptaneInput").Value = (double)nHeptaneInput.InputUnit;
            c127.GetInput("n-OctaneInput").Value = (double)nOctaneInput.InputUnit;
            c127.GetInput("n-NonaneInput").Value = (double)nNonaneInput.InputUnit;
            c127.GetInput("n-DecaneInput").Value = (double)nDecaneInput.InputUnit;
            c127.GetInput("NitrogenInput").Value = (double)nitrogenInput.InputUnit;
            c127.GetInput("OxygenInput").Value = (double)oxygenInput.InputUnit;
            c127.GetInput("CarbonDioxideInput").Value = (double)carbonDioxideInput.InputUnit;
            c127.GetInput("CarbonMonoxideInput").Value = (double)carbonMonoxideInput.InputUnit;
            c127.GetInput("HydrogenSulphideInput").Value = (double)hydrogenSulphideInput.InputUnit;
            c127.GetInput("WaterInput").Value = (double)waterInput.InputUnit;
            c127.GetInput("HydrogenInput").Value = (double)hydrogenInput.InputUnit;
            c127.GetInput("HeliumInput").Value = (double)heliumInput.InputUnit;
            c127.GetInput("ArgonInput").Value = (double)argonInput.InputUnit;
        }

        /// <summary>
        /// Sets c263's gas-analysis option and table year, then copies 16 components.
        /// </summary>
        private void ConfigureC263()
        {
            // The gas-analysis option is always "RefOptn".
            c263.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;

            // Maps "89", "00" and "03" to their years. Any other selection, including "08",
            // becomes "2009Optn".
            if (GetOptionGroup("ASTMStd").GetOption("89").BoolValue)
            {
                c263.GetOptionGroup("TabYrOptnGp").GetOption("1989Optn").Value = true;
            }
            else if (GetOptionGroup("ASTMStd").GetOption("00").BoolValue)
            {
                c263.GetOptionGroup("TabYrOptnGp").GetOption("2000Optn").Value = true;
            }
            else if (GetOptionGroup("ASTMStd").GetOption("03").BoolValue)
            {
                c263.GetOptionGroup("TabYrOptnGp").GetOption("2003Optn").Value = true;
            }
            else
            {
                c263.GetOptionGroup("TabYrOptnGp").GetOption("2009Optn").Value = true;
            }
            
            c263.AllInputsToSiUnit();
            // c263 takes the base pressure as "PbInput".
            c263.GetInput("PbInput").Value = (double) basePressure.InputUnit;
            // Hydrogen, water, hydrogen sulphide, helium, argon and neo-pentane are not set for
            // c263. For ASTM, GetSubCalcId returns null for indices 7 and 15–19, so their
            // coefficients are 0.
            c263.GetInput("MethaneInput").Value = (double)methaneInput.InputUnit;
            c263.GetInput("EthaneInput").Value = (double)ethaneInput.InputUnit;
            c263.GetInput("PropaneInput").Value = (double)propaneInput.InputUnit;
            c263.GetInput("i-ButaneInput").Value = (double)iButaneInput.InputUnit;
            c263.GetInput("n-ButaneInput").Value = (double)nButaneInput.InputUnit;
            c263.GetInput("i-PentaneInput").Value = (double)iPentaneInput.InputUnit;
            c263.GetInput("n-PentaneInput").Value = (double)nPentaneInput.InputUnit;
            c263.GetInput("n-HexaneInput").Value = (double)nHexaneInput.InputUnit;
            c263.GetInput("n-HeptaneInput").Value = (double)nHeptaneInput.InputUnit;
            c263.GetInput("n-OctaneInput").Value = (double)nOctaneInput.InputUnit;
            c263.GetInput("n-NonaneInput").Value = (double)nNonaneInput.InputUnit;
            c263.GetInput("n-DecaneInput").Value = (double)nDecaneInput.InputUnit;
            c263.GetInput("NitrogenInput").Value = (double)nitrogenInput.InputUnit;
            c263.GetInput("CarbonDioxideInput").Value = (double)carbonDioxideInput.InputUnit;
            c263.GetInput("CarbonMonoxideInput").Value = (double)carbonMonoxideInput.InputUnit;
            c263.GetInput("OxygenInput").Value = (double)oxygenInput.InputUnit;
        }

        /// <summary>
        /// Builds the uncertainty budget with one row per component, an equation-of-state row, a
        /// blank row and a total row. Each contribution is (stated uncertainty ÷ divisor) ×
        /// sensitivity, and the total is the root of the sum of squares.
        /// </summary>
        virtual protected IList<UncertaintyTable> UpdateInputTable()
        {
            // The columns come from the shared helper; the code below fills indexes 0–7.
            DataTable tbl = CommonFunctions.CreateInputTableAndColumns();
            var percent = " %";
            // A single BlockCalculations call supplies every sensitivity and the equation-of-state
            // term for this table.
            double[][] results = BlockCalculations();
            // Holds the sensitivity coefficients c0–c22 from BlockCalculations, not standard
            // uncertainties.
            double[] u_i = results[1];
            double sum = 0;
            string unit;
            // API counts as volumetric whatever the Vol/Mass option says, the same test used in
            // UpdateOutputTable.
            if (GetOptionGroup(CALORIFIC_VALUE).GetOption("Vol").BoolValue || GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                unit = " " + EnumHelper.GetDescription(EnergyPerStandardVolumeUnits.MJperm3);
            }
            else
            {
                unit = " " + EnumHelper.GetDescription(EnergyPerMassUnits.MJperKg);
            }

            //one for each available input
            DataRow row = tbl.NewRow();
            // Columns: symbol, name, stated uncertainty in percent, distribution, divisor,
            // standard uncertainty in percent, sensitivity and contribution with unit.
            row[0] = "CH₄";
            row[1] = methaneInput.Name;
            // Read in percent, like m[0] in BlockCalculations, so the table shows the same numbers
            // that were combined.
            row[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[0];
            // A stated uncertainty of 0.5 % with a divisor of 2 is shown as 0.25 %.
            row[5] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) + percent;
            row[6] = u_i[0];
            // Continuing that example with a sensitivity of 0.4, 0.25 × 0.4 gives a contribution
            // of 0.1 in calorific-value units.
            row[7] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * u_i[0]) + unit;
            tbl.Rows.Add(row);
            // Adds the squared contribution, 0.1² = 0.01 in the example, to the total used in the
            // last row.
            sum += Math.Pow(methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * u_i[0], 2);

            row = tbl.NewRow();
            // Each later row repeats the same steps with the next PD_Div and u_i index, so the row
            // order must match the component index order.
            row[0] = "C₂H₆";
            row[1] = ethaneInput.Name;
            row[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[1];
            row[5] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) + percent;
            row[6] = u_i[1];
            row[7] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * u_i[1]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * u_i[1], 2);

            row = tbl.NewRow();
            row[0] = "C₃H₈";
            row[1] = propaneInput.Name;
            row[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[2];
            row[5] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]).ToString() + percent;
            row[6] = u_i[2];
            row[7] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * u_i[2]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * u_i[2], 2);

            row = tbl.NewRow();
            // n-butane is index 3 and iso-butane index 4, matching c3/c4 in InitOutputs and the
            // cases in GetSubCalcId.
            row[0] = "nC₄H₁₀";
            row[1] = nButaneInput.Name;
            row[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[3];
            row[5] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) + percent;
            row[6] = u_i[3];
            row[7] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * u_i[3]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * u_i[3], 2);

            row = tbl.NewRow();
            row[0] = "iC₄H₁₀";
            row[1] = iButaneInput.Name;
            row[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[4];
            row[5] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) + percent;
            row[6] = u_i[4];
            row[7] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * u_i[4]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * u_i[4], 2);

            row = tbl.NewRow();
            row[0] = "nC₅H₁₂";
            row[1] = nPentaneInput.Name;
            row[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[5];
            row[5] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) + percent;
            row[6] = u_i[5];
            row[7] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * u_i[5]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * u_i[5], 2);

            row = tbl.NewRow();
            row[0] = "iC₅H₁₂";
            row[1] = iPentaneInput.Name;
            row[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[6];
            row[5] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) + percent;
            row[6] = u_i[6];
            row[7] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * u_i[6]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * u_i[6], 2);

            row = tbl.NewRow();
            // Under AGA and ASTM this row's sensitivity is 0, because GetSubCalcId returns null
            // for index 7, so the contribution is 0.
            row[0] = "neoC₅H₁₂";
            row[1] = neoPentaneInput.Name;
            row[2] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[7];
            row[5] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) + percent;
            row[6] = u_i[7];
            row[7] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * u_i[7]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * u_i[7], 2);

            row = tbl.NewRow();
            row[0] = "nC₆H₁₄";
            row[1] = nHexaneInput.Name;
            row[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[8];
            row[5] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) + percent;
            row[6] = u_i[8];
            row[7] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * u_i[8]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * u_i[8], 2);

            row = tbl.NewRow();
            row[0] = "nC₇H₁₆";
            row[1] = nHeptaneInput.Name;
            row[2] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[9];
            row[5] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) + percent;
            row[6] = u_i[9];
            row[7] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * u_i[9]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * u_i[9], 2);

            row = tbl.NewRow();
            row[0] = "nC₈H₁₈";
            row[1] = nOctaneInput.Name;
            row[2] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[10];
            row[5] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) + percent;
            row[6] = u_i[10];
            row[7] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * u_i[10]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * u_i[10], 2);

            row = tbl.NewRow();
            row[0] = "nC₉H₂₀";
            row[1] = nNonaneInput.Name;
            row[2] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[11];
            row[5] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) + percent;
            row[6] = u_i[11];
            row[7] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * u_i[11]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * u_i[11], 2);

            row = tbl.NewRow();
            row[0] = "nC₁₀H₂₂";
            row[1] = nDecaneInput.Name;
            row[2] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[12];
            row[5] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) + percent;
            row[6] = u_i[12];
            row[7] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * u_i[12]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * u_i[12], 2);

            row = tbl.NewRow();
            row[0] = "N₂";
            row[1] = nitrogenInput.Name;
            row[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[13];
            row[5] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) + percent;
            row[6] = u_i[13];
            row[7] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * u_i[13]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * u_i[13], 2);

            row = tbl.NewRow();
            row[0] = "CO₂";
            row[1] = carbonDioxideInput.Name;
            row[2] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[14];
            row[5] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) + percent;
            row[6] = u_i[14];
            row[7] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * u_i[14]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * u_i[14], 2);

            row = tbl.NewRow();
            // Under ASTM, this row and the next four (indices 15–19) have a sensitivity of 0 for
            // the same reason.
            row[0] = "H₂";
            row[1] = hydrogenInput.Name;
            row[2] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[15];
            row[5] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) + percent;
            row[6] = u_i[15];
            row[7] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * u_i[15]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * u_i[15], 2);

            row = tbl.NewRow();
            row[0] = "H₂O";
            row[1] = waterInput.Name;
            row[2] = waterMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[16];
            row[5] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) + percent;
            row[6] = u_i[16];
            row[7] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * u_i[16]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * u_i[16], 2);

            row = tbl.NewRow();
            row[0] = "H₂S";
            row[1] = hydrogenSulphideInput.Name;
            row[2] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[17];
            row[5] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) + percent;
            row[6] = u_i[17];
            row[7] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * u_i[17]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * u_i[17], 2);

            row = tbl.NewRow();
            row[0] = "He";
            row[1] = heliumInput.Name;
            row[2] = heliumMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[18];
            row[5] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) + percent;
            row[6] = u_i[18];
            row[7] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * u_i[18]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * u_i[18], 2);

            row = tbl.NewRow();
            row[0] = "Ar";
            row[1] = argonInput.Name;
            row[2] = argonMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[19];
            row[5] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) + percent;
            row[6] = u_i[19];
            row[7] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * u_i[19]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * u_i[19], 2);

            row = tbl.NewRow();
            row[0] = "CO";
            row[1] = carbonMonoxideInput.Name;
            row[2] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[20];
            row[5] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) + percent;
            row[6] = u_i[20];
            row[7] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * u_i[20]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * u_i[20], 2);

            row = tbl.NewRow();
            row[0] = "O₂";
            row[1] = oxygenInput.Name;
            row[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + percent;
            row[3] = "Normal";
            row[4] = PD_Div[21];
            row[5] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) + percent;
            row[6] = u_i[21];
            row[7] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * u_i[21]) + unit;
            tbl.Rows.Add(row);
            sum += Math.Pow(oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * u_i[21], 2);

            // The absolute equation-of-state uncertainty, ueos × calorific value, from
            // BlockCalculations.
            double uncertaintyValue = results[2][0];

            row = tbl.NewRow();
            row[0] = "EOS";
            row[1] = "Equation of state";
            // Shown without a percent sign, because this value is already absolute in
            // calorific-value units.
            row[2] = uncertaintyValue;
            row[3] = "Normal";
            // The equation-of-state row uses the coverage factor as divisor and a sensitivity of 1,
            // as BlockCalculations does.
            row[4] = (double)kfactor.InputUnit;
            row[5] = uncertaintyValue / (double)kfactor.InputUnit;
            row[6] = 1;
            row[7] = (uncertaintyValue / (double)kfactor.InputUnit) + unit;
            tbl.Rows.Add(row);
            // With a term of 0.04 and k = 2, this adds 0.02² = 0.0004 to the sum.
            sum += Math.Pow(uncertaintyValue / (double)kfactor.InputUnit, 2);

            // An empty row separates the component rows from the total.
            row = tbl.NewRow();
            tbl.Rows.Add(row);
            row = tbl.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // The root of the summed squares. Contributions of 0.1 and 0.02 alone would give
            // √(0.01 + 0.0004) ≈ 0.102.
            row[7] = Math.Sqrt(sum) + unit;
            tbl.Rows.Add(row);

            // Returned as a list with a single table.
            return new[] { new UncertaintyTable { Table = tbl } };
        }

        /// <summary>
        /// Builds one summary row for the selected basis, taking every value from the registered
        /// outputs.
        /// </summary>
        virtual protected DataTable UpdateOutputTable()
        {
            DataTable tbl = CommonFunctions.CreateOutputTableAndColumns();
            string unit;

            // The same basis test as UpdateInputTable: API always uses volumetric units.
            if (GetOptionGroup(CALORIFIC_VALUE).GetOption("Vol").BoolValue || GetOptionGroup("Calc").GetOption("API").BoolValue)
            {
                unit = EnumHelper.GetDescription(EnergyPerStandardVolumeUnits.MJperm3);
                var row = tbl.NewRow();

                // Columns: symbol, description, value, standard absolute uncertainty,
                // distribution, k, expanded absolute uncertainty and expanded relative uncertainty
                // in percent.
                row[0] = "U(CVv)";
                row[1] = "Volumetric calorific value";
                row[2] = $"{GetOutput("CVvol").OutputUnit[EnergyPerStandardVolumeUnits.MJperm3]} {unit}";
                row[3] = $"{GetOutput("StdAbsCVvol").OutputUnit[EnergyPerStandardVolumeUnits.MJperm3]} {unit}";
                row[4] = "Normal";
                // The coverage factor shown is the k input, the same value BlockCalculations uses.
                row[5] = (double)kfactor.InputUnit;
                row[6] = $"{GetOutput("ExpAbsCVvol").OutputUnit[EnergyPerStandardVolumeUnits.MJperm3]} {unit}";
                row[7] = $"{GetOutput("ExpRelCVvol").OutputUnit[FactorUnits.PerCent]}" + " %";
                tbl.Rows.Add(row);
            }
            else
            {
                unit = EnumHelper.GetDescription(EnergyPerMassUnits.MJperKg);
                var row = tbl.NewRow();

                // The mass row reads the CVmass outputs. Note that its relative output id is
                // "RelAbsCVmass", unlike "ExpRelCVvol" for volume.
                row[0] = "U(CVm)";
                row[1] = "Mass calorific value";
                row[2] = $"{GetOutput("CVmass").OutputUnit[EnergyPerMassUnits.MJperKg]} {unit}";
                row[3] = $"{GetOutput("StdAbsCVmass").OutputUnit[EnergyPerMassUnits.MJperKg]} {unit}";
                row[4] = "Normal";
                row[5] = (double)kfactor.InputUnit;
                row[6] = $"{GetOutput("ExpAbsCVmass").OutputUnit[EnergyPerMassUnits.MJperKg]} {unit}";
                row[7] = $"{GetOutput("RelAbsCVmass").OutputUnit[FactorUnits.PerCent]}" + " %";
                tbl.Rows.Add(row);
            }
            return tbl;
        }

        /// <summary>
        /// Returns the change in calorific value (÷1e6) per percentage point of one component,
        /// found by central difference on the selected sub-calculation. It expects that
        /// sub-calculation to be configured already and leaves its input as it found it.
        /// </summary>
        private double CalculateSensitivity(int index, double uncertaintyValue)
        {
            double result = 0;
            // A zero or negative stated uncertainty gives 0 without touching the sub-calculation.
            if (uncertaintyValue > 0)
            {
                string subCalcInputId = GetSubCalcId(index);
                // A component the selected sub-calculation does not have gives 0.
                if (subCalcInputId == null)
                    return 0;

                Calculation calculation;
                // The same priority order as ConfigureSubCalc, so the input changed here belongs
                // to the instance that holds the current composition.
                if (aga5Option.BoolValue)
                {
                    calculation = c127;
                }
                else if (astmOption.BoolValue)
                {
                    calculation = c263;
                }
                else if (iso6976Option.BoolValue)
                {
                    calculation = c111;
                }
                else
                {
                    calculation = c103;
                }

                Input input = calculation.GetInput(subCalcInputId);
                // Read before the unit switch, while the value is still in the unit left by the
                // Configure method.
                double currentValue = input.Value;
                // The perturbed values below are written in percent, so the step is in percentage
                // points.
                input.Units = FactorUnits.PerCent;
                // Using this up-down method will improve accuracy.
                // The values to theoretically be Confidence Level 68.27%.
                double upPertubation = (uncertaintyValue * 100) / PD_Div[index];
                // With a current value of 0.9, the upper point is 90.1 and the lower point, on the
                // next line, is 89.9.
                double x1u = currentValue * 100 + upPertubation;
                double x2u = currentValue * 100 - upPertubation;
                // The lower point is evaluated first and kept in y2u.
                input.Value = x2u;
                // Dividing by 1e6 sets the scale that BlockCalculations later multiplies back into
                // the absolute uncertainties.
                double y2u = GetCalorificValueFromSubCalc() / 1000000.0;
                input.Value = x1u;
                // (y(90.1) − y(89.9)) ÷ (2 × 0.1). A difference of 0.08 would give a sensitivity
                // of 0.4.
                result = (((GetCalorificValueFromSubCalc() / 1000000.0) - y2u) / (2 * upPertubation));
                // Writes back the value read at the start and then sets the Decimal unit, so later
                // reads of the sub-calculation see the unperturbed composition.
                input.Value = currentValue;
                input.Units = FactorUnits.Decimal;
            }
            return result;
        }

        /// <summary>
        /// Maps a component index 0–21 to the selected sub-calculation's input id, using the same
        /// priority order as the other chains. It returns null when that sub-calculation has no
        /// such component, and CalculateSensitivity then gives 0.
        /// </summary>
        private string GetSubCalcId(int index)
        {
            if (aga5Option.BoolValue)
            {
                // c127 ids. Index 7 has no counterpart here.
                switch (index)
                {
                    case 0:
                        return "MethaneInput";
                    case 1:
                        return "EthaneInput";
                    case 2:
                        return "PropaneInput";
                    case 3:
                        return "n-ButaneInput";
                    case 4:
                        return "i-ButaneInput";
                    case 5:
                        return "n-PentaneInput";
                    case 6:
                        return "i-PentaneInput";
                    case 7:
                        return null;
                    case 8:
                        return "n-HexaneInput";
                    case 9:
                        return "n-HeptaneInput";
                    case 10:
                        return "n-OctaneInput";
                    case 11:
                        return "n-NonaneInput";
                    case 12:
                        return "n-DecaneInput";
                    case 13:
                        return "NitrogenInput";
                    case 14:
                        return "CarbonDioxideInput";
                    case 15:
                        return "HydrogenInput";
                    case 16:
                        return "WaterInput";
                    case 17:
                        return "HydrogenSulphideInput";
                    case 18:
                        return "HeliumInput";
                    case 19:
                        return "ArgonInput";
                    case 20:
                        return "CarbonMonoxideInput";
                    case 21:
                        return "OxygenInput";
                    // Any index outside 0–21 gives null. c22 never calls this method.
                    default:
                        return null;
                }
            }else if (astmOption.BoolValue)
            {
                // c263 ids. Indices 7 and 15–19 have no counterpart, in line with the components
                // ConfigureC263 leaves unset.
                switch (index)
                {
                    case 0:
                        return "MethaneInput";
                    case 1:
                        return "EthaneInput";
                    case 2:
                        return "PropaneInput";
                    case 3:
                        return "n-ButaneInput";
                    case 4:
                        return "i-ButaneInput";
                    case 5:
                        return "n-PentaneInput";
                    case 6:
                        return "i-PentaneInput";
                    case 7:
                        return null;
                    case 8:
                        return "n-HexaneInput";
                    case 9:
                        return "n-HeptaneInput";
                    case 10:
                        return "n-OctaneInput";
                    case 11:
                        return "n-NonaneInput";
                    case 12:
                        return "n-DecaneInput";
                    case 13:
                        return "NitrogenInput";
                    case 14:
                        return "CarbonDioxideInput";
                    case 15:
                        return null;
                    case 16:
                        return null;
                    case 17:
                        return null;
                    case 18:
                        return null;
                    case 19:
                        return null;
                    case 20:
                        return "CarbonMonoxideInput";
                    case 21:
                        return "OxygenInput";
                    default:
                        return null;
                }

            }else if (iso6976Option.BoolValue)
            {
                // c111 ids for all 22 components, matching ConfigureC111.
                switch (index)
                {
                    case 0:
                        return "CH4";
                    case 1:
                        return "C2H6";
                    case 2:
                        return "C3H8";
                    case 3:
                        return "C4H10_n";
                    case 4:
                        return "C4H10_iso";
                    case 5:
                        return "C5H12_n";
                    case 6:
                        return "C5H12_iso";
                    case 7:
                        return "C5H12_neo";
                    case 8:
                        return "C6H14_n";
                    case 9:
                        return "C7H16_n";
                    case 10:
                        return "C8H18_n";
                    case 11:
                        return "C9H20_n";
                    case 12:
                        return "C10H22_n";
                    case 13:
                        return "N2";
                    case 14:
                        return "CO2";
                    case 15:
                        return "H2";
                    case 16:
                        return "H2O";
                    case 17:
                        return "H2S";
                    case 18:
                        return "He";
                    case 19:
                        return "Ar";
                    case 20:
                        return "CO";
                    case 21:
                        return "O2";
                    default:
                        return null;
                }
            }
            else
            {
                // c103's lower-case ids for all 22 components, matching ConfigureC103.
                switch (index)
                {
                    case 0:
                        return "ch4";
                    case 1:
                        return "c2h6";
                    case 2:
                        return "c3h8";
                    case 3:
                        return "c4h10";
                    case 4:
                        return "ic4h10";
                    case 5:
                        return "c5h12";
                    case 6:
                        return "ic5h12";
                    case 7:
                        return "Nc5h12";
                    case 8:
                        return "c6h14";
                    case 9:
                        return "c7h16";
                    case 10:
                        return "c8h18";
                    case 11:
                        return "c9h20";
                    case 12:
                        return "c10h22";
                    case 13:
                        return "n2";
                    case 14:
                        return "co2";
                    case 15:
                        return "h2";
                    case 16:
                        return "h2o";
                    case 17:
                        return "h2s";
                    case 18:
                        return "he";
                    case 19:
                        return "ar";
                    case 20:
                        return "co";
                    case 21:
                        return "o2";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Maps an index to a number: 0–2 give 0, 3 and 6 give 15, and every other value, including
        /// 4, 5, 7 and negatives, gives 20.
        /// </summary>
        public static double Tb_6976(int refTemp)
        {
            switch (refTemp)
            {
                case 0:
                case 1:
                case 2:
                    return 0d;
                case 3:
                case 6:
                    return 15d;
                default:
                    return 20d;
            }
        }

        /// <summary>
        /// Maps an index to a number: 0 gives 273.15, 1 and 4 give 288.15, 2 gives 293.15, 3 gives
        /// 298.15, and any other value, including negatives, gives 288.7055555555555.
        /// </summary>
        public static double Std_T(int stdTemp)
        {
            switch (stdTemp)
            {
                case 0:
                    return 273.15;
                case 1:
                case 4:
                    return 288.15;
                case 2:
                    return 293.15;
                case 3:
                    return 298.15;
                default:
                    return 288.7055555555555;
            }
        }

        /// <summary>
        /// Write-only replacement for PD_Div. It needs at least 22 entries, because indices 0–21
        /// are read in BlockCalculations, CalculateSensitivity and UpdateInputTable.
        /// </summary>
        public double[] PDDivArray
        {
            set
            {
                // Stores the caller's array reference rather than a copy, so later changes to that
                // array change the divisors and the step sizes.
                PD_Div = value;
            }
        }
    }
}
