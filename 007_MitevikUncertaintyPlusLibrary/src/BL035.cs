/*
 * Computes a volume correction factor (VCF) for LNG as line density divided by standard density,
 * and builds its uncertainty budget. The standard density is read from one of several
 * sub-calculations picked by the reference option: c156 or c318 for AGA 8, c263 for ASTM and c111
 * for ISO 6976. The line density is read from c180 when COSTALD is chosen and from c183 otherwise.
 * Each Configure method copies this calculation's options and inputs into its sub-calculation
 * before an output is read, so configuring must come before reading. Sensitivities are central
 * differences that step an input, read densities and restore the input; BlockCalculations combines
 * them with the input uncertainties and divisors into the outputs and the two report tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The component inputs used throughout (methaneInput, methaneMolInput and the like) come from
    /// CompositionCalculation. The ...Input fields hold component amounts, and the ...MolInput
    /// fields hold their uncertainties, read in per cent wherever they enter the budget.
    /// </summary>
    public class BL035 : CompositionCalculation
    {
        /// <summary>
        /// ISO 6976 edition options. ConfigureC111 tests them in the order 1983, 1989, 1995 and
        /// treats anything else as 2016. InitActivations ties each one to its own
        /// reference-temperature group.
        /// </summary>
        private Option c11183Std;
        private Option c11189Std;
        private Option c11195Std;
        private Option c11116Std;
        /// <summary>
        /// Held so that InitActivations can pass the whole edition group straight to
        /// iso6976Option.Activates without a lookup by id.
        /// </summary>
        private OptionGroup c111StdGroup;

        public const int CalcRevision = 1;
        public const string CalcTitle = "LNG VCF";

        /// <summary>
        /// Parsed in the constructor with the en-GB culture, which reads the day before the month.
        /// </summary>
        public const string CalcLastModified = "18/03/2022";

        /// <summary>
        /// The three reference options form one radio group. ConfigureSubCalc,
        /// GetStdDensityFromSubCalc and CalculateSensitivity test aga8Option first, then
        /// astmOption, and fall back to ISO 6976 when neither is set.
        /// </summary>
        protected Option aga8Option;
        protected Option astmOption;
        protected Option iso6976Option;
        /// <summary>
        /// Coverage factor k. It is the divisor of the equation-of-state row in the input table,
        /// the last entry of pd, and the expansion factor passed to Fun_Comb_Unc.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Equation-of-state uncertainties for line and standard density. BlockCalculations scales
        /// both by the VCF and adds them in quadrature.
        /// </summary>
        private Input ueosLineInput;
        private Input ueosStdInput;
        /// <summary>
        /// Pressure and temperature uncertainties. They become u[10] and u[11] in
        /// BlockCalculations; divided by the k factors below, they are the step sizes for
        /// coefficients c22 and c23 in CalculateSensitivity.
        /// </summary>
        private Input uncertaintyTemperatureInput;
        private Input uncertaintyPressureInput;
        /// <summary>
        /// In this class only its Units are read: they choose the pressure unit shown in the
        /// pressure row of the input table.
        /// </summary>
        public Input pressureUnit;
        /// <summary>
        /// Divisors that turn component uncertainties into standard uncertainties.
        /// BlockCalculations and the input table take entries 0 to 9 by position in component
        /// order. CalculateSensitivity indexes it by coefficient number (0–6, 8, 13, 21), so the
        /// array needs at least 22 entries. With the default 2, a 0.2 % uncertainty becomes 0.1 %.
        /// </summary>
        protected double[] PD_Div = new double[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };

        // Calculations
        protected C111 c111 = new C111();
        /// <summary>
        /// Sub-calculation instances that persist between calls, so each keeps whatever the last
        /// Configure call wrote into it. The standard density is read from c156 or c318 (AGA 8,
        /// c318 for the 2017 edition), c263 (ASTM) or c111 above (ISO 6976); the line density is
        /// read from c180 or c183.
        /// </summary>
        protected C156 c156 = new C156();
        protected C263 c263 = new C263();
        protected C180 c180 = new C180();
        protected C183 c183 = new C183();
        protected C318 c318 = new C318();
        /// <summary>
        /// Divisors for the pressure and temperature uncertainties in the budget array, in the
        /// input table and in the sensitivity step. They default to 2 and can be replaced through
        /// PressureKFactor and TemperatureKFactor.
        /// </summary>
        private double pressureKfactor = 2;
        private double temperatureKfactor = 2;
        /// <summary>
        /// Components that may be reported in an extended analysis. Item1, trimmed, is both the id
        /// of an input created in InitInputs and the id of the matching c318 input that
        /// ConfigureC318 fills; Item2, trimmed, is appended to that input's label. Every use trims,
        /// so the stray spaces in these strings never reach an id. C# runs this initializer before
        /// the base constructor, so the list exists even if the base constructor calls the
        /// overridden Init methods.
        /// </summary>
        List<Tuple<string, string, string>> reAllocationTable = new List<Tuple<string, string, string>>
        {
            new Tuple<string, string, string>("Methanol(Methyl alcohol)","  CH4O","Ethane"),
            new Tuple<string, string, string>("Methanethiol(Methyl mercaptan)","  CH4S","Propane"),
            new Tuple<string, string, string>("Acetylene(Ethyne)","C2H2","Ethane"),
            new Tuple<string, string, string>("Ethylene(Ethene)","C2H4","Ethane"),
            new Tuple<string, string, string>("Propadiene","C3H4","Propane"),
            new Tuple<string, string, string>("Propylene(Propene)"," C3H6","Propane"),
            new Tuple<string, string, string>("1,2 - Butadiene"," C4H6","Butane"),
            new Tuple<string, string, string>("1,3 - Butadiene"," C4H6","Butane"),
            new Tuple<string, string, string>("1 - Butene"," C4H8","Butane"),
            new Tuple<string, string, string>("cis - 2 - Butene","C4H8 ","Butane"),
            new Tuple<string, string, string>("trans - 2 - Butene"," C4H8 ","Butane"),
            new Tuple<string, string, string>("2 - Methylpropene"," C4H8 ","Butane"),
            new Tuple<string, string, string>("1 - Pentene"," C5H10","Pentane"),
            new Tuple<string, string, string>("Cyclopentane"," C5H10 ","Pentane"),
            new Tuple<string, string, string>("2-Dimethylpropane (Neopentane)","C5H12","Pentane"),
            new Tuple<string, string, string>("Methylcyclopentane","  C6H12","Hexane"),
            new Tuple<string, string, string>("Cyclohexane","  C6H12","Hexane"),
            new Tuple<string, string, string>("2 - Methylpentane","  C6H14","Hexane"),
            new Tuple<string, string, string>("3 - Methylpentane","  C6H14","Hexane"),
            new Tuple<string, string, string>("2,2 - Dimethylbutane","  C6H14","Hexane"),
            new Tuple<string, string, string>("2,3 - Dimethylbutane","  C6H14","Hexane"),
            new Tuple<string, string, string>("Benzene","  C6H6","Pentane"),
            new Tuple<string, string, string>("All other C6 hydrocarbons","","Hexane"),
            new Tuple<string, string, string>("Ethylcyclopentane","  C7H14","Heptane"),
            new Tuple<string, string, string>("Methylcyclohexane","  C7H14","Heptane"),
            new Tuple<string, string, string>("Toluene(Methylbenzene)","  C7H8 ","Hexane"),
            new Tuple<string, string, string>("All other C7 hydrocarbons","","Heptane"),
            new Tuple<string, string, string>("Ethylbenzene","  C8H10","Heptane"),
            new Tuple<string, string, string>("o - Xylene","  C8H10","Heptane"),
            new Tuple<string, string, string>("Ethylcyclohexane","  C8H16","Octane"),
            new Tuple<string, string, string>("All other C8 hydrocarbons","","Octane"),
            new Tuple<string, string, string>("All other C9 hydrocarbons","","Nonane"),
            new Tuple<string, string, string>("All other C10 hydrocarbons","","Decane"),
            new Tuple<string, string, string>("All higher hydrocarbons","","Decane"),
            new Tuple<string, string, string>("Carbonyl sulfide(Carbon oxysulfide)","COS","Butane"),
            new Tuple<string, string, string>("Carbon disulfide","CS2","Pentane"),
            new Tuple<string, string, string>("Hydrogen cyanide","HCN","Ethane"),
            new Tuple<string, string, string>("Nitrous oxide","N2O","Carbon dioxide"),
            new Tuple<string, string, string>("Neon","Ne","Argon"),
            new Tuple<string, string, string>("Ammonia","NH3","Methane"),
            new Tuple<string, string, string>("Sulfur dioxide","SO2","Butane"),
        };


        /// <summary>
        /// Sets the descriptive metadata, hands the two table builders to the base class as
        /// delegates, and then builds both tables at once. Building them runs BlockCalculations,
        /// with every sub-calculation and sensitivity behind it. The options, inputs and outputs it
        /// looks up by id must therefore already exist when this body runs.
        /// </summary>
        public BL035()
        {
            UncertaintyRef = "BL-035";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The en-GB culture parses the constant day first; parsing it under a month-first
            // culture could swap day and month or throw.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // Registers the builders with the base class in addition to the direct calls below,
            // which fill InputTables and OutputTable straight away.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();
        }


        /// <summary>
        /// Declares every option group. The selected option's Id is copied by
        /// GetOption(selected.Id) into the same-named or mapped group of a sub-calculation for Std
        /// and addto (c156), addto and calcmethod (c318), TabYrOptnGp (c263), and COSTALDMethod and
        /// PressureOption (c180). Those option ids must therefore exist in the receiving groups as
        /// well.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Reference standard for the standard density. This choice routes ConfigureSubCalc,
            // GetStdDensityFromSubCalc and CalculateSensitivity.
            var optionGroup = AddOptionGroup(OptionGroupType.Radio, "CalcStdDensity", "Reference (Standard Density)", true);
            aga8Option = optionGroup.AddOption("AGA", true, true, "AGA 8");
            astmOption = optionGroup.AddOption("ASTM", false, true, "ASTM D3588");
            iso6976Option = optionGroup.AddOption("ISO", false, true, "ISO 6976");


            // AGA 8 edition. 2017 routes to c318 and any other choice to c156, whose Std group
            // receives the selected id, so "85" and "94" must exist there.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Std", "Standard", false);
            optionGroup.AddOption("85", false, true, "1985");
            optionGroup.AddOption("94", false, true, "1994");
            optionGroup.AddOption("2017", true, true, "2017");

            // Copied by selected id into the addto groups of both c156 and c318.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "addto", "Add neo-Pentane to", false);
            optionGroup.AddOption("iPentane", true);
            optionGroup.AddOption("nPentane", false);

            // Copied by selected id into c318 only; c156 has no such group in its configuration.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "calcmethod", "Calculation Method", false);
            optionGroup.AddOption("No Phase checks", false);
            optionGroup.AddOption("Two Phase check", true);
            optionGroup.AddOption("Liquid Phase check", false);

            // Only ExtendedAnalysis is read. Its value goes to c318, and when it is set,
            // ConfigureC318 also copies every reassignment input.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Gas Analysis", "Gas Analysis", false);
            optionGroup.AddNamedOption("NoExtendedAnalysis", "No Extended Analysis", true);
            optionGroup.AddNamedOption("ExtendedAnalysis", "Extended Analysis", false);

            // ASTM physical-constants table year. The selected id (for example "1989Optn") is
            // copied into c263's group of the same name.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "TabYrOptnGp", "GPA 2145 physical constants reference table", false);
            optionGroup.AddNamedOption("1989Optn", "1989", true);
            optionGroup.AddNamedOption("2000Optn", "2000", false);
            optionGroup.AddNamedOption("2003Optn", "2003", false);
            optionGroup.AddNamedOption("2009Optn", "2009", false);

            //c11----------------------------------------------------------
            c111StdGroup = optionGroup = AddOptionGroup(OptionGroupType.Radio, "C111Std", "Standard", false);
            c11183Std = optionGroup.AddOption("83", false, true, "1983");
            c11189Std = optionGroup.AddOption("89", false, true, "1989");
            c11195Std = optionGroup.AddOption("95", false, true, "1995");
            c11116Std = optionGroup.AddOption("16", true, true, "2016");

            // Read by ConfigureC111 only when the 1983 edition is chosen. A choice that none of
            // the earlier tests match falls through to 15/15.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp83", "Reference Temperature (Combustion/Metering)", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);

            // Read only for the 1989 edition; unmatched choices fall through to 25/20.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp89", "Reference Temperature (Combustion/Metering)", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);
            optionGroup.AddNamedOption("25_20", "25/20", false, true);

            // Read only for the 1995 edition; unmatched choices fall through to 25/15.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp95", "Reference Temperature (Combustion/Metering)", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);
            optionGroup.AddNamedOption("25_20", "25/20", false, true);
            optionGroup.AddNamedOption("20_20", "20/20", false, true);
            optionGroup.AddNamedOption("25_15", "25/15", false, true);

            // Read for 2016, which is also ConfigureC111's fallback edition; unmatched choices
            // fall through to 60/60.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp16", "Reference Temperature (Combustion/Metering)", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);
            optionGroup.AddNamedOption("25_20", "25/20", false, true);
            optionGroup.AddNamedOption("20_20", "20/20", false, true);
            optionGroup.AddNamedOption("25_15", "25/15", false, true);
            optionGroup.AddNamedOption("60_60", "60/60", false, true);
            //----------------------------------------------------------

            // C180 - COSTALD
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Method", "Calculation Method", false);
            optionGroup.AddOption("KM", true, true, "Klosek-McKinley");
            optionGroup.AddOption("COSTALD", false);
            // These ids are copied into c180's Calculation Method and Pressure Correction groups.
            // "COSTALD" is also an id in the Method group, but lookups always name the group
            // first, so the two do not collide.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "COSTALDMethod", "COSTALD method", false);
            optionGroup.AddOption("COSTALD", true);
            optionGroup.AddOption("Enhanced COSTALD", false);
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "PressureOption", "Pressure Correction", false);
            optionGroup.AddOption("None", true);
            optionGroup.AddOption("COSTALD-Tait", false);
        }

        /// <summary>
        /// Creates the scalar inputs, then one per-cent input per reassignment entry, and calls the
        /// base last so that its inputs are added after these.
        /// </summary>
        protected override void InitInputs()
        {
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "BasePress", "Base pressure", 1.01325, false, new UTPressureU(), PressureUUnits.psia);
            AddInput("Inputs", "BaseTemp", "Base temperature", 15.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            // Both equation-of-state uncertainties are entered in per cent. BlockCalculations
            // reads them through the double conversion of InputUnit and multiplies each by the
            // VCF.
            ueosLineInput = AddInput("Inputs", "UEOS_lpc", "Uncertainty in equation of state for line density", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            ueosStdInput = AddInput("Inputs", "UEOS_bpc", "Uncertainty in equation of state for standard density", 0.1, true, new UTFactor(), FactorUnits.PerCent);


            // Line conditions are copied into c156, c318 and c180 (pressure only under
            // COSTALD-Tait), and the line temperature also into c183. They are the central values
            // stepped for coefficients c22 and c23.
            var linePressInput = AddInput("Inputs", "LinePress", "Line pressure", 0.0, true, new UTPressureU(), PressureUUnits.psia);
            linePressInput.Description = "** Will come from B001 **";

            var lineTempInput = AddInput("Inputs", "LineTemp", "Line temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            lineTempInput.Description = "** Will come from B003 **";


            // Its value is u[10] in the budget and, divided by pressureKfactor, the pressure step
            // in CalculateSensitivity.
            this.uncertaintyPressureInput = AddInput("Inputs", "UPress", "Uncertainty in pressure", 0.0, true, new UTPressureU(), PressureUUnits.psia);
            this.uncertaintyPressureInput.Description = "** Will come from B001 **";

            // Entered as a temperature difference, not a temperature. The input table later shows
            // it in the difference unit that matches LineTemp's unit.
            this.uncertaintyTemperatureInput = AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0.0, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            this.uncertaintyTemperatureInput.Description = "** Will come from B003 **";

            pressureUnit = AddInput("Inputs", "PressureUnit", 0.0, false, new UTPressureU(), PressureUUnits.psia);

            // Adds one input to the Fluids group per entry. Its id is the trimmed name, and its
            // label is the name, a space and the trimmed formula, so entries with an empty formula
            // get a label ending in a space. The bool passed is true only for the Neopentane
            // entry, which InitActivations ties to AGA 2017 rather than to extended analysis.
            foreach (var item in this.reAllocationTable)
            {
                bool value = item.Item1.Trim().Contains("Neopentane") ? true : false;
                AddInput("Fluids", "Components to be reassigned", item.Item1.Trim(), item.Item1.Trim() + " " + item.Item2.Trim(), 0.0, value, new UTFactor(), FactorUnits.PerCent);
            }
            base.InitInputs();
        }

        protected override void InitConstants()
        {
            //Not applicable
        }

        /// <summary>
        /// Each intermediate calls BlockCalculations in full. Every read therefore reconfigures the
        /// sub-calculations and recomputes all sensitivities just to return one density from row 4
        /// (index 0 is standard, index 1 is line).
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Intermediate", "Line Density", () =>
            {
                return this.BlockCalculations()[4][1];
            }, true, new UTDensity(), DensityUnits.Kgperm3);

            AddIntermediate("Intermediate", "Standard Density", () =>
            {
                return this.BlockCalculations()[4][0];
            }, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// The number in each coefficient id is the index passed to CalculateSensitivity and
        /// matched by GetSubCalcId; for example, c13 is nitrogen. The component lambdas pass the
        /// amount and its uncertainty in per cent, which become the central value and, divided by
        /// PD_Div[index], the step. The report outputs below read row 0 of BlockCalculations: [3]
        /// is the VCF, [2] the standard absolute, [0] the expanded absolute and [1] the expanded
        /// relative uncertainty.
        /// </summary>
        protected override void InitOutputs()
        {
            //Coefficients
            AddOutput("Coefficients", "c0", () => CalculateSensitivity(0, methaneInput.InputUnit[FactorUnits.PerCent], methaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Coefficients", "c1", () => CalculateSensitivity(1, ethaneInput.InputUnit[FactorUnits.PerCent], ethaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Coefficients", "c2", () => CalculateSensitivity(2, propaneInput.InputUnit[FactorUnits.PerCent], propaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Coefficients", "c3", () => CalculateSensitivity(3, nButaneInput.InputUnit[FactorUnits.PerCent], nButaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Coefficients", "c4", () => CalculateSensitivity(4, iButaneInput.InputUnit[FactorUnits.PerCent], iButaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Coefficients", "c5", () => CalculateSensitivity(5, nPentaneInput.InputUnit[FactorUnits.PerCent], nPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Coefficients", "c6", () => CalculateSensitivity(6, iPentaneInput.InputUnit[FactorUnits.PerCent], iPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Coefficients", "c8", () => CalculateSensitivity(8, nHexaneInput.InputUnit[FactorUnits.PerCent], nHexaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Coefficients", "c13", () => CalculateSensitivity(13, nitrogenInput.InputUnit[FactorUnits.PerCent], nitrogenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Coefficients", "c21", () => CalculateSensitivity(21, oxygenInput.InputUnit[FactorUnits.PerCent], oxygenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);

            // Pressure and temperature coefficients pass the line value and its uncertainty
            // through the double conversion of InputUnit, not through a per-cent indexer, and are
            // stepped with the k factors instead of PD_Div.
            AddOutput("Coefficients", "c22", () => CalculateSensitivity(22, (double)(this.GetInput("LinePress").InputUnit), (double)this.uncertaintyPressureInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);

            AddOutput("Coefficients", "c23", () => CalculateSensitivity(23, (double)(this.GetInput("LineTemp").InputUnit), (double)this.uncertaintyTemperatureInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);

            // Coefficient of the equation-of-state term. BlockCalculations has already scaled
            // u[12] by the VCF, so the term enters the budget with a sensitivity of 1.
            AddOutput("Coefficients", "c24", () =>
            {
                return 1.0;
            }, false, new UTScalar(), ScalarUnits.Scalar);


            // Output Write To Report
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "VCF", () => this.BlockCalculations()[0][3], true, new UTScalar(), ScalarUnits.Scalar),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsVCF", "Absolute uncertainty in VCF (Standard)", () => this.BlockCalculations()[0][2], true, new UTScalar(), ScalarUnits.Scalar),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsVCF", "Absolute uncertainty in VCF (Expanded)", () => this.BlockCalculations()[0][0], true, new UTScalar(), ScalarUnits.Scalar),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "RelAbsVCF", "Relative uncertainty in VCF (Expanded)", () => this.BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Links options to the groups and inputs they activate. BasePress has several sources
        /// (AGA, ASTM, and ISO with the 2016 edition), and addto is activated by both AGA and the
        /// AGA 2017 edition.
        /// </summary>
        protected override void InitActivations()
        {
            //Hide AGA options when using ASTM
            aga8Option.Activates(GetOptionGroup("Std"));
            aga8Option.Activates(GetOptionGroup("addto"));
            aga8Option.Activates(GetInput("BasePress"));
            aga8Option.Activates(GetInput("BaseTemp"));

            // Groups that only ConfigureC318 reads (calcmethod, Gas Analysis) hang off the 2017
            // edition, as does the Neopentane reassignment input.
            var agaOption2017 = GetOptionGroup("Std").GetOption("2017");
            agaOption2017.Activates(GetOptionGroup("calcmethod"));
            agaOption2017.Activates(GetOptionGroup("addto"));
            agaOption2017.Activates(GetOptionGroup("Gas Analysis"));
            agaOption2017.Activates(GetInput("2-Dimethylpropane (Neopentane)"));

            // Extended analysis activates every other reassignment input; these are the same
            // inputs ConfigureC318 copies when that option is set.
            Option extendedAnalysis = GetOptionGroup("Gas Analysis").GetOption("ExtendedAnalysis");

            foreach (var item in this.reAllocationTable)
            {
                // Uses the same Contains("Neopentane") test as InitInputs, so exactly the entry
                // already tied to 2017 is skipped here.
                if (!(item.Item1.Trim().Contains("Neopentane")))
                {
                    extendedAnalysis.Activates(GetInput(item.Item1.Trim()));
                }
            }

            //Hide ASTM options when using AGA
            astmOption.Activates(GetOptionGroup("TabYrOptnGp"));
            astmOption.Activates(GetInput("BasePress"));

            //C111
            iso6976Option.Activates(c111StdGroup);
            iso6976Option.Activates(GetOptionGroup("RefTemp83"), c11183Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp89"), c11189Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp95"), c11195Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp16"), c11116Std);
            // Only the 2016 edition adds BasePress under ISO, matching ConfigureC111, which copies
            // base pressure into c111 for 2016 alone.
            iso6976Option.Activates(GetInput("BasePress"), c11116Std);
        }

        /// <summary>
        /// Recomputes everything from scratch on every call and returns a jagged array. Row [0] is
        /// {expanded absolute, expanded relative, standard absolute, VCF}, using the labels the
        /// outputs give results[0..2]; [1] is u, [2] the sensitivities c, [3] the divisors pd and
        /// [4] {standard density, line density}. Nothing is cached, so every output, intermediate
        /// and table read pays for a full run.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Standard density comes first. GetStdDensity configures the selected reference
            // sub-calculation, and the sensitivity runs below read that sub-calculation through
            // GetStdDensityFromSubCalc without configuring it again.
            double stdDensity = GetStdDensity();
            double lineDensity = GetLineDensity();
            // Example: a line density of 450 and a standard density of 0.75 in the same unit give
            // a VCF of 600. This is double division, so a zero standard density yields infinity or
            // NaN rather than an exception.
            double volumeCorrectionFactor = lineDensity / stdDensity;

            // Both equation-of-state values are multiplied by the VCF and added in quadrature,
            // that is VCF·√(a²+b²). With a = b = 0.001 and a VCF of 600, each term is 0.6 and the
            // result is √0.72 ≈ 0.849.
            double uncertaintyEqOfStateInDensityUnits = Math.Sqrt(Math.Pow(((double)(ueosLineInput.InputUnit)) * volumeCorrectionFactor, 2) + Math.Pow(((double)(ueosStdInput.InputUnit)) * volumeCorrectionFactor, 2));

            // u, c and pd are parallel arrays: entry i of each belongs to the same input. This is
            // the pairing the input table uses when it forms ui = uncertainty/divisor and ci·ui.
            // Entries 0–9 are the ten component uncertainties in per cent, then come pressure,
            // temperature and the equation-of-state term.
            double[] u = {
                methaneMolInput.InputUnit [FactorUnits.PerCent],
                ethaneMolInput.InputUnit [FactorUnits.PerCent],
                propaneMolInput.InputUnit [FactorUnits.PerCent],
                nButaneMolInput.InputUnit[FactorUnits.PerCent],
                iButaneMolInput.InputUnit[FactorUnits.PerCent],
                nPentaneMolInput.InputUnit[FactorUnits.PerCent],
                iPentaneMolInput.InputUnit[FactorUnits.PerCent],
                nHexaneMolInput.InputUnit[FactorUnits.PerCent],
                nitrogenMolInput.InputUnit[FactorUnits.PerCent],
                oxygenMolInput.InputUnit[FactorUnits.PerCent],
                (double)uncertaintyPressureInput.InputUnit,
                (double)uncertaintyTemperatureInput.InputUnit,
                uncertaintyEqOfStateInDensityUnits,
            }; // Enter values as required

            // Sensitivities from the coefficient outputs, in the same order as u. The component
            // ones are c0–c6, c8, c13 and c21, so positions here differ from the coefficient
            // numbers from nitrogen onwards.
            double[] c = {
                (double)GetOutput ("c0").OutputUnit,
                (double)GetOutput ("c1").OutputUnit,
                (double)GetOutput ("c2").OutputUnit,
                (double)GetOutput ("c3").OutputUnit,
                (double)GetOutput ("c4").OutputUnit,
                (double)GetOutput ("c5").OutputUnit,
                (double)GetOutput ("c6").OutputUnit,
                (double)GetOutput ("c8").OutputUnit,
                (double)GetOutput ("c13").OutputUnit,
                (double)GetOutput ("c21").OutputUnit,
                (double)GetOutput ("c22").OutputUnit,
                (double)GetOutput ("c23").OutputUnit,
                (double)GetOutput ("c24").OutputUnit,

            }; // Enter values as required

            // The component divisors are taken from PD_Div by position (0–9). CalculateSensitivity
            // reads PD_Div by coefficient number, so nitrogen uses PD_Div[8] here and PD_Div[13]
            // for its step. The last three divisors are the pressure and temperature k factors and
            // the coverage factor for the equation-of-state term.
            double[] pd = {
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
                pressureKfactor,
                temperatureKfactor,
                (double)kfactor.InputUnit
            };

            // Fun_Comb_Unc also receives the VCF and the coverage factor. The order of its result
            // is fixed by how InitOutputs reads row 0.
            var results = CommonFunctions.Fun_Comb_Unc(u, pd, c, volumeCorrectionFactor, (double)kfactor.InputUnit);
            return new[]{
                new[]
                {
                    //VCF
                    results[0],
                    results[1],
                    results[2],
                    volumeCorrectionFactor
                },
                u,
                c,
                pd,
                new[]
                {
                    //Std Density
                    stdDensity,
                    //Line Density
                    lineDensity
                }
            };
        }

        /// <summary>
        /// Writes the current options and inputs into the reference sub-calculation chosen by the
        /// three reference options. It tests AGA, then ASTM, and otherwise uses ISO 6976.
        /// </summary>
        void ConfigureSubCalc()
        {
            if (aga8Option.BoolValue)
            {
                ConfigureAGA_8();
            }
            else if (astmOption.BoolValue)
            {
                ConfigureC263();
            }
            else
            {
                ConfigureC111();
            }
        }

        /// <summary>
        /// Reads the standard density from whichever sub-calculation the options select, each under
        /// its own output id, and never configures it. Callers must have configured it already,
        /// directly or through GetStdDensity, or be reading after writing a stepped input, as
        /// CalculateSensitivity does.
        /// </summary>
        protected double GetStdDensityFromSubCalc()
        {
            if (aga8Option.BoolValue)
            {
                if (this.GetOptionGroup("Std").GetOption("2017").BoolValue)
                {
                    return (double)c318.GetOutput("BaseDensity").OutputUnit;
                }
                else
                {
                    return (double)c156.GetOutput("BaseDensity").OutputUnit;
                }
            }
            else if (astmOption.BoolValue)
            {
                return (double)c263.GetOutput("rhoRe").OutputUnit;
            }
            else
            {
                return (double)c111.GetOutput("RealDensSC").OutputUnit;
            }
        }

        /// <summary>
        /// Configure, then read. Reading alone would return a result for whatever inputs the
        /// sub-calculation last held.
        /// </summary>
        protected double GetStdDensity()
        {
            ConfigureSubCalc();
            return GetStdDensityFromSubCalc();
        }

        /// <summary>
        /// Configures and reads c180 ("Density") when COSTALD is selected, and otherwise c183 ("LNG
        /// Density"), so the line side is always refreshed before it is read.
        /// </summary>
        private double GetLineDensity()
        {
            if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
            {
                ConfigureC180();
                return (double)c180.GetOutput("Density").OutputUnit;
            }
            else
            {
                ConfigureC183();
                return (double)c183.GetOutput("LNG Density").OutputUnit;
            }
        }

        /// <summary>
        /// Maps the ISO edition and its reference-temperature choice onto c111, resets units and
        /// copies the composition. Each edition reads only its own RefTemp group, and each chain
        /// ends in an else that selects the last pair of that group, so a choice matching none of
        /// the earlier tests lands there.
        /// </summary>
        private void ConfigureC111()
        {

            // Set before the edition branch for every edition. The 2016 branch later selects
            // MWCalc Full, so only the other editions keep Rounded.
            c111.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            c111.GetOptionGroup("MWCalc").GetOption("Rounded").Value = true;

            // The 1983 and 1989 editions run with extended analysis and refinery trace gases
            // switched off in c111.
            if (c11183Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("83").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;

                var refTempOptionGroup = GetOptionGroup("RefTemp83");
                if (refTempOptionGroup.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refTempOptionGroup.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refTempOptionGroup.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else
                {
                    //15/15
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }

                //set members of particular standard to 0
                c111.GetInput("C5H12_neo").Value = 0;
            }
            else if (c11189Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("89").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;

                var refTempOptionGroup = GetOptionGroup("RefTemp89");
                if (refTempOptionGroup.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refTempOptionGroup.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refTempOptionGroup.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (refTempOptionGroup.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else
                {
                    //25/20
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }

                //set members of particular standard to 0
                c111.GetInput("C5H12_neo").Value = 0;
            }

            else if (c11195Std.BoolValue)
            {
                // The 1995 and 2016 editions switch on both extended analysis and refinery trace
                // gases.
                c111.GetOptionGroup("Std").GetOption("95").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;

                var refTempOptionGroup = GetOptionGroup("RefTemp95");
                if (refTempOptionGroup.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refTempOptionGroup.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refTempOptionGroup.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (refTempOptionGroup.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (refTempOptionGroup.GetOption("25_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (refTempOptionGroup.GetOption("20_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else
                {
                    //25/15
                    c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
            }
            else
            {
                //should be 2016
                c111.GetOptionGroup("Std").GetOption("16").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                c111.GetOptionGroup("MWCalc").GetOption("Full").Value = true;
                // Only the 2016 edition receives this calculation's base pressure; for the other
                // editions c111's BasePress keeps whatever value it held.
                c111.GetInput("BasePress").Value = (double)GetInput("BasePress").InputUnit;

                var refTempOptionGroup = GetOptionGroup("RefTemp16");

                if (refTempOptionGroup.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refTempOptionGroup.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refTempOptionGroup.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (refTempOptionGroup.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (refTempOptionGroup.GetOption("25_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (refTempOptionGroup.GetOption("20_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else if (refTempOptionGroup.GetOption("25_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
                else
                {
                    //60/60
                    c111.GetOptionGroup("RefTemp").GetOption("60_60").Value = true;
                }
            }
            // Called after the option settings and before the component values, so no unit change
            // follows the values written below.
            c111.AllInputsToSiUnit();

            // Copies 22 components. The ids use c111's formula scheme, which GetSubCalcId's ISO
            // case matches for the components that have sensitivities.
            c111.GetInput("CH4").Value = (double)this.methaneInput.InputUnit;
            c111.GetInput("C2H6").Value = (double)this.ethaneInput.InputUnit;
            c111.GetInput("C3H8").Value = (double)this.propaneInput.InputUnit;
            c111.GetInput("C4H10_n").Value = (double)this.nButaneInput.InputUnit;
            c111.GetInput("C4H10_iso").Value = (double)this.iButaneInput.InputUnit;
            c111.GetInput("C5H12_n").Value = (double)this.nPentaneInput.InputUnit;
            c111.GetInput("C5H12_iso").Value = (double)this.iPentaneInput.InputUnit;
            c111.GetInput("C5H12_neo").Value = (double)this.neoPentaneInput.InputUnit;
            c111.GetInput("C6H14_n").Value = (double)this.nHexaneInput.InputUnit;
            c111.GetInput("C7H16_n").Value = (double)this.nHeptaneInput.InputUnit;
            c111.GetInput("C8H18_n").Value = (double)this.nOctaneInput.InputUnit;
            c111.GetInput("C9H20_n").Value = (double)this.nNonaneInput.InputUnit;
            c111.GetInput("C10H22_n").Value = (double)this.nDecaneInput.InputUnit;
            c111.GetInput("N2").Value = (double)this.nitrogenInput.InputUnit;
            c111.GetInput("CO2").Value = (double)this.carbonDioxideInput.InputUnit;
            c111.GetInput("O2").Value = (double)this.oxygenInput.InputUnit;
            c111.GetInput("CO").Value = (double)this.carbonMonoxideInput.InputUnit;
            c111.GetInput("H2").Value = (double)this.hydrogenInput.InputUnit;
            c111.GetInput("H2O").Value = (double)this.waterInput.InputUnit;
            c111.GetInput("H2S").Value = (double)this.hydrogenSulphideInput.InputUnit;
            c111.GetInput("He").Value = (double)this.heliumInput.InputUnit;
            c111.GetInput("Ar").Value = (double)this.argonInput.InputUnit;
        }

        /// <summary>
        /// Prepares c156 for the AGA 1985 or 1994 edition: unit reset, edition and addto copied by
        /// selected id, line and base conditions, and the ten components it takes. If a group has
        /// no selected option, FirstOrDefault returns null and reading Id throws
        /// NullReferenceException.
        /// </summary>
        protected void ConfigureC156()
        {
            c156.AllInputsToSiUnit();
            var stdOption = this.GetOptionGroup("Std").Options.Where(x => x.BoolValue).FirstOrDefault();
            c156.GetOptionGroup("Std").GetOption(stdOption.Id).Value = true;

            var addToOption = this.GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            c156.GetOptionGroup("addto").GetOption(addToOption.Id).Value = true;

            // Line conditions are copied as well, although GetStdDensityFromSubCalc reads only
            // BaseDensity from c156.
            c156.GetInput("LineTemp").Value = (double)GetInput("LineTemp").InputUnit;
            c156.GetInput("LinePressure").Value = (double)GetInput("LinePress").InputUnit;
            c156.GetInput("BaseTemp").Value = (double)GetInput("BaseTemp").InputUnit;
            c156.GetInput("BasePressure").Value = (double)GetInput("BasePress").InputUnit;

            c156.GetInput("CH4").Value = (double)methaneInput.InputUnit;
            c156.GetInput("C2H6").Value = (double)ethaneInput.InputUnit;
            c156.GetInput("C3H8").Value = (double)propaneInput.InputUnit;
            c156.GetInput("C4H10_n").Value = (double)this.nButaneInput.InputUnit;
            c156.GetInput("C4H10_iso").Value = (double)this.iButaneInput.InputUnit;
            c156.GetInput("C5H12_n").Value = (double)this.nPentaneInput.InputUnit;
            c156.GetInput("C5H12_iso").Value = (double)this.iPentaneInput.InputUnit;
            c156.GetInput("C6H14_n").Value = (double)this.nHexaneInput.InputUnit;
            c156.GetInput("N2").Value = (double)this.nitrogenInput.InputUnit;
            c156.GetInput("O2").Value = (double)this.oxygenInput.InputUnit;
        }

        /// <summary>
        /// Puts c263 on its RefOptn analysis and copies the table year by selected id. It then
        /// resets units and writes the base pressure and 16 components; no base temperature or line
        /// conditions are passed.
        /// </summary>
        private void ConfigureC263()
        {
            c263.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;
            var tabYrOption = this.GetOptionGroup("TabYrOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c263.GetOptionGroup("TabYrOptnGp").GetOption(tabYrOption.Id).Value = true;
            // Unlike the other Configure methods, the options are set before this unit reset
            // rather than after it.
            c263.AllInputsToSiUnit();

            c263.GetInput("PbInput").Value = (double)GetInput("BasePress").InputUnit;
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
        /// Copies the COSTALD variant and the pressure-correction choice by selected id, then the
        /// ten components and the line temperature. Line pressure is written only for COSTALD-Tait;
        /// otherwise c180 keeps the pressure it last held. CalculateSensitivity still steps c180's
        /// Pressure of Fluid for coefficient c22.
        /// </summary>
        protected void ConfigureC180()
        {
            c180.AllInputsToSiUnit();

            var calculationMethodOption = this.GetOptionGroup("COSTALDMethod").Options.Where(x => x.BoolValue).FirstOrDefault();
            c180.GetOptionGroup("Calculation Method").GetOption(calculationMethodOption.Id).Value = true;

            var pressureOption = this.GetOptionGroup("PressureOption").Options.Where(x => x.BoolValue).FirstOrDefault();
            c180.GetOptionGroup("Pressure Correction").GetOption(pressureOption.Id).Value = true;

            // The ids read on the right ("Methane", "n-Butane" and so on) belong to this
            // calculation's own component inputs; the ids on the left are c180's, mirrored by
            // GetSubCalcId's COSTALD case.
            c180.GetInput("CH4").Value = (double)this.GetInput("Methane").InputUnit;
            c180.GetInput("C2H6").Value = (double)this.GetInput("Ethane").InputUnit;
            c180.GetInput("C3H8").Value = (double)this.GetInput("Propane").InputUnit;
            c180.GetInput("nC4H10").Value = (double)this.GetInput("n-Butane").InputUnit;
            c180.GetInput("iC4H10").Value = (double)this.GetInput("i-Butane").InputUnit;
            c180.GetInput("nC5H12").Value = (double)this.GetInput("n-Pentane").InputUnit;
            c180.GetInput("iC5H12").Value = (double)this.GetInput("i-Pentane").InputUnit;
            c180.GetInput("nC6H14").Value = (double)this.GetInput("n-Hexane").InputUnit;
            c180.GetInput("N2").Value = (double)this.GetInput("Nitrogen").InputUnit;
            c180.GetInput("O2").Value = (double)this.GetInput("Oxygen").InputUnit;

            c180.GetInput("Temperature of Fluid").Value = (double)this.GetInput("LineTemp").InputUnit;

            if (this.GetOptionGroup("PressureOption").GetOption("COSTALD-Tait").BoolValue)
            {
                c180.GetInput("Pressure of Fluid").Value = (double)this.GetInput("LinePress").InputUnit;
            }
        }

        /// <summary>
        /// Klosek-McKinley line density receives only the ten components and the line temperature,
        /// with no pressure input. c183's "Hexane" input receives n-hexane, matching GetSubCalcId's
        /// index 8.
        /// </summary>
        protected void ConfigureC183()
        {
            c183.AllInputsToSiUnit();
            c183.GetInput("Methane").Value = (double)this.GetInput("Methane").InputUnit;
            c183.GetInput("Ethane").Value = (double)this.GetInput("Ethane").InputUnit;
            c183.GetInput("Propane").Value = (double)this.GetInput("Propane").InputUnit;
            c183.GetInput("n-Butane").Value = (double)this.GetInput("n-Butane").InputUnit;
            c183.GetInput("iso-Butane").Value = (double)this.GetInput("i-Butane").InputUnit;
            c183.GetInput("n-Pentane").Value = (double)this.GetInput("n-Pentane").InputUnit;
            c183.GetInput("iso-Pentane").Value = (double)this.GetInput("i-Pentane").InputUnit;
            c183.GetInput("Hexane").Value = (double)this.GetInput("n-Hexane").InputUnit;
            c183.GetInput("Nitrogen").Value = (double)this.GetInput("Nitrogen").InputUnit;
            c183.GetInput("Oxygen").Value = (double)this.GetInput("Oxygen").InputUnit;
            c183.GetInput("Temperature").Value = (double)this.GetInput("LineTemp").InputUnit;
        }

        /// <summary>
        /// Prepares c318 for AGA 2017: unit reset, calcmethod and addto by selected id, the
        /// extended-analysis flag by value, line and base conditions, and 21 components. When
        /// extended analysis is on, every reassignment input is also copied by its trimmed name.
        /// </summary>
        private void ConfigureC318()
        {
            var c = c318;
            c.AllInputsToSiUnit();

            var calculationMethodOption = this.GetOptionGroup("calcmethod").Options.Where(x => x.BoolValue).FirstOrDefault();
            c.GetOptionGroup("calcmethod").GetOption(calculationMethodOption.Id).Value = true;

            var addToOption = this.GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            c.GetOptionGroup("addto").GetOption(addToOption.Id).Value = true;

            // SingleOrDefault returns null when no option has this id and throws if more than one
            // does. With the option declared once in InitOptionGroups, it returns that option
            // whether or not it is selected.
            var gasAnalysisOption = (this.GetOptionGroup("Gas Analysis").Options).SingleOrDefault(x => x.Id == "ExtendedAnalysis");
            c.GetOptionGroup("Gas Analysis").GetOption("ExtendedAnalysis").SetValue(gasAnalysisOption.Value);

            c.GetInput("LineTemp").Value = (double)GetInput("LineTemp").InputUnit;
            c.GetInput("LinePressure").Value = (double)GetInput("LinePress").InputUnit;
            c.GetInput("BaseTemp").Value = (double)GetInput("BaseTemp").InputUnit;
            c.GetInput("BasePressure").Value = (double)GetInput("BasePress").InputUnit;

            c.GetInput("CH4").Value = (double)methaneInput.InputUnit;
            c.GetInput("C2H6").Value = (double)ethaneInput.InputUnit;
            c.GetInput("C3H8").Value = (double)propaneInput.InputUnit;
            c.GetInput("C4H10_n").Value = (double)this.nButaneInput.InputUnit;
            c.GetInput("C4H10_iso").Value = (double)this.iButaneInput.InputUnit;
            c.GetInput("C5H12_n").Value = (double)this.nPentaneInput.InputUnit;
            c.GetInput("C5H12_iso").Value = (double)this.iPentaneInput.InputUnit;
            c.GetInput("C6H14_n").Value = (double)this.nHexaneInput.InputUnit;
            c.GetInput("C7H16_n").Value = (double)this.nHeptaneInput.InputUnit;
            c.GetInput("C8H18_n").Value = (double)this.nOctaneInput.InputUnit;
            c.GetInput("C9H20_n").Value = (double)this.nNonaneInput.InputUnit;
            c.GetInput("C10H22_n").Value = (double)this.nDecaneInput.InputUnit;

            c.GetInput("N2").Value = (double)this.nitrogenInput.InputUnit;
            c.GetInput("CO2").Value = (double)this.carbonDioxideInput.InputUnit;
            c.GetInput("H2").Value = (double)this.hydrogenInput.InputUnit;
            c.GetInput("H2O").Value = (double)this.waterInput.InputUnit;
            c.GetInput("H2S").Value = (double)this.hydrogenSulphideInput.InputUnit;
            c.GetInput("He").Value = (double)this.heliumInput.InputUnit;
            c.GetInput("Ar").Value = (double)this.argonInput.InputUnit;
            c.GetInput("CO").Value = (double)this.carbonMonoxideInput.InputUnit;
            c.GetInput("O2").Value = (double)this.oxygenInput.InputUnit;

            // This copy uses Value on both sides rather than InputUnit, unlike the component
            // copies above, and it writes Neopentane too, because this loop has no Contains
            // filter.
            if (gasAnalysisOption.BoolValue)
            {
                foreach (var item in this.reAllocationTable)
                {
                    c.GetInput(item.Item1.Trim()).Value = this.GetInput(item.Item1.Trim()).Value;
                }
            }
        }

        /// <summary>
        /// Sends the 2017 edition to c318 and 1985 or 1994 to c156, the same split
        /// GetStdDensityFromSubCalc and CalculateSensitivity use when reading.
        /// </summary>
        protected void ConfigureAGA_8()
        {
            if (this.GetOptionGroup("Std").GetOption("2017").BoolValue)
            {
                ConfigureC318();
            }
            else
            {
                ConfigureC156();
            }
        }
        //---------------------------------------------------Methods-Update-Table-----------------------------------------------------------------------------

        private void UpdateInputTable()
        {
            // Builds the uncertainty-budget table: one row per component, a pressure row under
            // COSTALD only, temperature and equation-of-state rows, a blank row, and the
            // root-sum-square of the ci·ui column. Each row shows the uncertainty, its divisor, ui
            // = uncertainty/divisor, ci and ci·ui, and adds (ci·ui)² to sumOfSqr.
            var inputTable = CommonFunctions.CreateInputTableAndColumns();

            var unitString = " %";
            // A full BlockCalculations run. uncertaintyResults is row 2, the sensitivity array c,
            // ordered c0–c6, c8, c13, c21, c22, c23, c24; row 1 later supplies the
            // equation-of-state uncertainty.
            double[][] blockResults = this.BlockCalculations();
            double[] uncertaintyResults = blockResults[2];
            // Accumulates (ci·ui)² over the rows. For example, methane with a 0.2 % uncertainty,
            // divisor 2 and ci −0.5 adds (0.1·−0.5)² = 0.0025.
            double sumOfSqr = 0;

            //Plus-Only: Methane ---------------------------------------------------
            var row = inputTable.NewRow();
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "CH₄";
            row[(int)CommonFunctions.InputTableHeader.Variable] = methaneInput.Name;
            // The Unit and uxi columns hold text with " %" appended, while ci and unxi stay
            // numeric, so only the last two can be read back as numbers.
            row[(int)CommonFunctions.InputTableHeader.Unit] = $"{methaneMolInput.InputUnit[FactorUnits.PerCent]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = this.PD_Div[0];
            row[(int)CommonFunctions.InputTableHeader.uxi] = $"{methaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[0]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.ci] = uncertaintyResults[0];
            row[(int)CommonFunctions.InputTableHeader.unxi] = methaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[0] * uncertaintyResults[0];
            inputTable.Rows.Add(row);
            // The contribution is recomputed from the inputs rather than read back from the row,
            // so the row and the sum must be kept in step when a formula changes.
            sumOfSqr = sumOfSqr + Math.Pow(methaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[0] * uncertaintyResults[0], 2);

            //Plus-Only: Ethane ---------------------------------------------------
            row = inputTable.NewRow();
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "C₂H₆";
            row[(int)CommonFunctions.InputTableHeader.Variable] = ethaneInput.Name;
            row[(int)CommonFunctions.InputTableHeader.Unit] = $"{ethaneMolInput.InputUnit[FactorUnits.PerCent]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = this.PD_Div[1];
            row[(int)CommonFunctions.InputTableHeader.uxi] = $"{ethaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[1]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.ci] = uncertaintyResults[1];
            row[(int)CommonFunctions.InputTableHeader.unxi] = ethaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[1] * uncertaintyResults[1];
            inputTable.Rows.Add(row);
            sumOfSqr = sumOfSqr + Math.Pow(ethaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[1] * uncertaintyResults[1], 2);

            //Plus-Only: Propane ---------------------------------------------------
            row = inputTable.NewRow();
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "C₃H₈";
            row[(int)CommonFunctions.InputTableHeader.Variable] = propaneInput.Name;
            row[(int)CommonFunctions.InputTableHeader.Unit] = $"{propaneMolInput.InputUnit[FactorUnits.PerCent]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = this.PD_Div[2];
            row[(int)CommonFunctions.InputTableHeader.uxi] = $"{propaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[2]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.ci] = uncertaintyResults[2];
            row[(int)CommonFunctions.InputTableHeader.unxi] = propaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[2] * uncertaintyResults[2];
            inputTable.Rows.Add(row);
            sumOfSqr = sumOfSqr + Math.Pow(propaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[2] * uncertaintyResults[2], 2);

            //Plus-Only: n-Butane ---------------------------------------------------
            row = inputTable.NewRow();
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "nC₄H₁₀";
            row[(int)CommonFunctions.InputTableHeader.Variable] = nButaneInput.Name;
            row[(int)CommonFunctions.InputTableHeader.Unit] = $"{nButaneMolInput.InputUnit[FactorUnits.PerCent]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = this.PD_Div[3];
            row[(int)CommonFunctions.InputTableHeader.uxi] = $"{nButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[3]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.ci] = uncertaintyResults[3];
            row[(int)CommonFunctions.InputTableHeader.unxi] = nButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[3] * uncertaintyResults[3];
            inputTable.Rows.Add(row);
            sumOfSqr = sumOfSqr + Math.Pow(nButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[3] * uncertaintyResults[3], 2);

            //Plus-Only: iso-Butane ---------------------------------------------------
            row = inputTable.NewRow();
            // iso-Butane is position 4, which is also coefficient c4; up to here position and
            // coefficient number agree.
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "iC₄H₁₀";
            row[(int)CommonFunctions.InputTableHeader.Variable] = iButaneInput.Name;
            row[(int)CommonFunctions.InputTableHeader.Unit] = $"{iButaneMolInput.InputUnit[FactorUnits.PerCent]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = this.PD_Div[4];
            row[(int)CommonFunctions.InputTableHeader.uxi] = $"{iButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[4]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.ci] = uncertaintyResults[4];
            row[(int)CommonFunctions.InputTableHeader.unxi] = iButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[4] * uncertaintyResults[4];
            inputTable.Rows.Add(row);
            sumOfSqr = sumOfSqr + Math.Pow(iButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[4] * uncertaintyResults[4], 2);

            //Plus-Only: n-Pentane ---------------------------------------------------
            row = inputTable.NewRow();
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "nC₅H₁₂";
            row[(int)CommonFunctions.InputTableHeader.Variable] = nPentaneInput.Name;
            row[(int)CommonFunctions.InputTableHeader.Unit] = $"{nPentaneMolInput.InputUnit[FactorUnits.PerCent]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = this.PD_Div[5];
            row[(int)CommonFunctions.InputTableHeader.uxi] = $"{nPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[5]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.ci] = uncertaintyResults[5];
            row[(int)CommonFunctions.InputTableHeader.unxi] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[5] * uncertaintyResults[5];
            inputTable.Rows.Add(row);
            sumOfSqr = sumOfSqr + Math.Pow(nPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[5] * uncertaintyResults[5], 2);

            //Plus-Only: iso-Pentane ---------------------------------------------------
            row = inputTable.NewRow();
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "iC₅H₁₂";
            row[(int)CommonFunctions.InputTableHeader.Variable] = iPentaneInput.Name;
            row[(int)CommonFunctions.InputTableHeader.Unit] = $"{iPentaneMolInput.InputUnit[FactorUnits.PerCent]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = this.PD_Div[6];
            row[(int)CommonFunctions.InputTableHeader.uxi] = $"{iPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[6]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.ci] = uncertaintyResults[6];
            row[(int)CommonFunctions.InputTableHeader.unxi] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[6] * uncertaintyResults[6];
            inputTable.Rows.Add(row);
            sumOfSqr = sumOfSqr + Math.Pow(iPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[6] * uncertaintyResults[6], 2);

            //Plus-Only: n-Hexane ---------------------------------------------------
            row = inputTable.NewRow();
            // n-Hexane is position 7 here but coefficient c8; the table always indexes PD_Div and
            // the sensitivities by position.
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "nC₆H₁₄";
            row[(int)CommonFunctions.InputTableHeader.Variable] = nHexaneInput.Name;
            row[(int)CommonFunctions.InputTableHeader.Unit] = $"{nHexaneMolInput.InputUnit[FactorUnits.PerCent]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = this.PD_Div[7];
            row[(int)CommonFunctions.InputTableHeader.uxi] = $"{nHexaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[7]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.ci] = uncertaintyResults[7];
            row[(int)CommonFunctions.InputTableHeader.unxi] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[7] * uncertaintyResults[7];
            inputTable.Rows.Add(row);
            sumOfSqr = sumOfSqr + Math.Pow(nHexaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[7] * uncertaintyResults[7], 2);

            //Plus-Only: Nitrogen ---------------------------------------------------
            row = inputTable.NewRow();
            // Nitrogen is position 8 (coefficient c13), so its divisor here is PD_Div[8];
            // CalculateSensitivity steps it with PD_Div[13].
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "N₂";
            row[(int)CommonFunctions.InputTableHeader.Variable] = nitrogenInput.Name;
            row[(int)CommonFunctions.InputTableHeader.Unit] = $"{nitrogenMolInput.InputUnit[FactorUnits.PerCent]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = this.PD_Div[8];
            row[(int)CommonFunctions.InputTableHeader.uxi] = $"{nitrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[8]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.ci] = uncertaintyResults[8];
            row[(int)CommonFunctions.InputTableHeader.unxi] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[8] * uncertaintyResults[8];
            inputTable.Rows.Add(row);
            sumOfSqr = sumOfSqr + Math.Pow(nitrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[8] * uncertaintyResults[8], 2);

            //Plus-Only: Oxygen ---------------------------------------------------
            row = inputTable.NewRow();
            // Oxygen is position 9 (coefficient c21); its sensitivity step uses PD_Div[21].
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "O₂";
            row[(int)CommonFunctions.InputTableHeader.Variable] = oxygenInput.Name;
            row[(int)CommonFunctions.InputTableHeader.Unit] = $"{oxygenMolInput.InputUnit[FactorUnits.PerCent]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = this.PD_Div[9];
            row[(int)CommonFunctions.InputTableHeader.uxi] = $"{oxygenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[9]}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.ci] = uncertaintyResults[9];
            row[(int)CommonFunctions.InputTableHeader.unxi] = oxygenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[9] * uncertaintyResults[9];
            inputTable.Rows.Add(row);
            sumOfSqr = sumOfSqr + Math.Pow(oxygenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[9] * uncertaintyResults[9], 2);


            // The pressure row appears only under COSTALD. With Klosek-McKinley it is left out of
            // the table and of sumOfSqr, although BlockCalculations still passes u[10] and c[10]
            // to Fun_Comb_Unc.
            if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
            {
                //Pressure --------------------------------------------------
                var pressureInputUnit = this.pressureUnit.Units;
                // The pressureUnit input's unit chooses the display unit, and its enum description
                // becomes the unit text.
                unitString = $" {EnumHelper.GetDescription(pressureInputUnit)}";

                // The pressure uncertainty expressed in that display unit; it is shown, divided by
                // pressureKfactor, and multiplied by ci.
                var tableInputUncertainty = uncertaintyPressureInput.InputUnit[pressureInputUnit];

                // The c22 sensitivity is passed through UTPressureU.Convert with the display unit
                // and Pa before it is used as ci.
                var tableInputUncertainty2 = new UTPressureU().Convert(uncertaintyResults[10], (PressureUUnits)pressureInputUnit, PressureUUnits.Pa);


                row = inputTable.NewRow();
                row[(int)CommonFunctions.InputTableHeader.Symbol] = "P";
                row[(int)CommonFunctions.InputTableHeader.Variable] = "Pressure";
                row[(int)CommonFunctions.InputTableHeader.Unit] = $"{tableInputUncertainty}{unitString}";
                row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
                row[(int)CommonFunctions.InputTableHeader.Divisor] = this.pressureKfactor;
                row[(int)CommonFunctions.InputTableHeader.uxi] = $"{tableInputUncertainty / this.pressureKfactor}{unitString}";
                row[(int)CommonFunctions.InputTableHeader.ci] = tableInputUncertainty2;
                row[(int)CommonFunctions.InputTableHeader.unxi] = tableInputUncertainty / this.pressureKfactor * tableInputUncertainty2;
                inputTable.Rows.Add(row);
                sumOfSqr = sumOfSqr + Math.Pow(tableInputUncertainty / this.pressureKfactor * tableInputUncertainty2, 2);
            }
            //Temperature --------------------------------------------------
            var temperatureInputUnit = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)GetInput("LineTemp").Units);
            // A temperature uncertainty is an interval, so it is shown in the difference unit that
            // matches LineTemp's unit, obtained through TemperatureToTemperatureDifferenceUnits.
            unitString = $" {EnumHelper.GetDescription(temperatureInputUnit)}";

            var inputUncertainty = uncertaintyTemperatureInput.InputUnit[temperatureInputUnit];

            row = inputTable.NewRow();
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "T";
            row[(int)CommonFunctions.InputTableHeader.Variable] = "Temperature";
            row[(int)CommonFunctions.InputTableHeader.Unit] = $"{inputUncertainty}{unitString}";
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = this.temperatureKfactor;
            row[(int)CommonFunctions.InputTableHeader.uxi] = $"{inputUncertainty / this.temperatureKfactor}{unitString}";
            // ci is c23 as computed, with no unit conversion, unlike the pressure row.
            row[(int)CommonFunctions.InputTableHeader.ci] = uncertaintyResults[11];
            row[(int)CommonFunctions.InputTableHeader.unxi] = inputUncertainty / this.temperatureKfactor * uncertaintyResults[11];
            inputTable.Rows.Add(row);
            sumOfSqr = sumOfSqr + Math.Pow(inputUncertainty / this.temperatureKfactor * uncertaintyResults[11], 2);

            //Equation of state --------------------------------------------------
            double eosUncertainty = blockResults[1][12];
            // Uses u[12] from BlockCalculations, already in VCF terms, with divisor k and ci 1, so
            // ci·ui = u[12]/k; for example, 0.849/2 ≈ 0.424.
            row = inputTable.NewRow();
            row[(int)CommonFunctions.InputTableHeader.Symbol] = "EOS";
            row[(int)CommonFunctions.InputTableHeader.Variable] = "Equation of state";
            row[(int)CommonFunctions.InputTableHeader.Unit] = eosUncertainty;
            row[(int)CommonFunctions.InputTableHeader.Distribution] = "Normal";
            row[(int)CommonFunctions.InputTableHeader.Divisor] = (double)kfactor.InputUnit;
            row[(int)CommonFunctions.InputTableHeader.uxi] = eosUncertainty / (double)kfactor.InputUnit;
            row[(int)CommonFunctions.InputTableHeader.ci] = 1;
            row[(int)CommonFunctions.InputTableHeader.unxi] = eosUncertainty / (double)kfactor.InputUnit;
            inputTable.Rows.Add(row);
            sumOfSqr = sumOfSqr + Math.Pow(eosUncertainty / (double)kfactor.InputUnit, 2);

            //----------------------------------------------------------------
            row = inputTable.NewRow();
            // Empty separator row before the total.
            inputTable.Rows.Add(row);

            //Display SqrRoot
            row = inputTable.NewRow();
            // The total is √sumOfSqr over the rows shown. It is computed here on its own, apart
            // from Fun_Comb_Unc's result.
            row[(int)CommonFunctions.InputTableHeader.ci] = "√Σ(ci·ui)²";
            row[(int)CommonFunctions.InputTableHeader.unxi] = Math.Sqrt(sumOfSqr);
            inputTable.Rows.Add(row);

            // Replaces the whole list, so each call discards any earlier input tables.
            InputTables = new List<UncertaintyTable>{
                new UncertaintyTable{
                    Table = inputTable
                }
            };
        }

        /// <summary>
        /// Single-row summary read back from the registered outputs, whose lambdas call
        /// BlockCalculations. The StandardUncertainty column receives the VCF value itself,
        /// AbsoluteUncertainty the standard absolute uncertainty, and ExpandedRelative the per-cent
        /// value as text.
        /// </summary>
        private void UpdateOutputTable()
        {
            var outputTable = CommonFunctions.CreateOutputTableAndColumns();
            var row = outputTable.NewRow();
            row[(int)CommonFunctions.OutputTableHeader.Symbol] = "VCF";
            row[(int)CommonFunctions.OutputTableHeader.Variable] = "VCF";
            row[(int)CommonFunctions.OutputTableHeader.StandardUncertainty] = (double)this.GetOutput("VCF").OutputUnit;
            row[(int)CommonFunctions.OutputTableHeader.AbsoluteUncertainty] = (double)this.GetOutput("StdAbsVCF").OutputUnit;
            row[(int)CommonFunctions.OutputTableHeader.Distribution] = "Normal";
            // Coverage factor k as entered, the same value used to expand the uncertainty.
            row[(int)CommonFunctions.OutputTableHeader.CoverageFactor] = (double)this.kfactor.InputUnit;
            row[(int)CommonFunctions.OutputTableHeader.ExpandedUncertainty] = (double)this.GetOutput("ExpAbsVCF").OutputUnit;
            row[(int)CommonFunctions.OutputTableHeader.ExpandedRelative] = this.GetOutput("RelAbsVCF").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(row);
            OutputTable = outputTable;
        }
        //-------------------------------------------------------Methods-Used-For-Sensitivities
        private double CalculateSensitivity(int index, double inputValue, double uncertaintyValue)
        {
            // Central-difference sensitivity of the VCF to one input. For indexes 0–21, the
            // component is stepped by ±uncertainty/PD_Div[index] in the reference and the
            // line-density sub-calculations together. For 22 and 23, line pressure or temperature
            // is stepped by ±uncertainty/k on the line side only. A zero or negative uncertainty,
            // an index above 23, or an index GetSubCalcId cannot map gives 0.
            double sensitivity = 0;
            // The line-density sub-calculation is configured first, so both steps start from
            // current inputs. The reference side is not configured here and relies on its last
            // configuration.
            if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
            {
                ConfigureC180();
            }
            else
            {
                ConfigureC183();
            }


            // Holds output of gas standard, density ref conditions
            Mitevik.Pelrevo.Calculation.Calculation gasStandardCalculation = null;
            // For AGA, the edition chooses between c318 and c156, the same split
            // GetStdDensityFromSubCalc uses.
            if (this.GetOptionGroup("Std").GetOption("2017").BoolValue)
            {
                gasStandardCalculation = c318;
            }
            else
            {
                gasStandardCalculation = c156;
            }

            // A zero uncertainty returns 0 without touching any input, after only the configure
            // call above.
            if (uncertaintyValue > 0)
            {
                if (index >= 0 && index <= 21) //Normal inputs
                {
                    Mitevik.Pelrevo.Calculation.Calculation aga8Calc;
                    string inputId;

                    if (aga8Option.BoolValue)
                    {
                        aga8Calc = gasStandardCalculation;
                        // calcIndex 0, 1 and 2 select the AGA, ASTM and ISO id schemes in
                        // GetSubCalcId; 3 is used below for the line-density scheme.
                        inputId = GetSubCalcId(index, 0);
                    }
                    else if (astmOption.BoolValue)
                    {
                        aga8Calc = c263;
                        inputId = GetSubCalcId(index, 1);
                    }
                    else
                    {
                        aga8Calc = c111;
                        inputId = GetSubCalcId(index, 2);
                    }

                    //These indexes do not exist in this specific calc
                    if (inputId == null)
                    {
                        // Indexes with no mapping (7, 9–12, 14–20) return here, before any input
                        // is changed.
                        return 0;
                    }

                    Input somethingAgaInput = aga8Calc.GetInput(inputId);
                    // Saved so that the input can be restored after both steps.
                    double origAgaInput = somethingAgaInput.Value;
                    // Switched to per cent so that the per-cent central value and step can be
                    // written directly; the unit is set to Decimal at the end.
                    somethingAgaInput.Units = FactorUnits.PerCent;
                    // Example: methane at 90 % with a 0.2 % uncertainty and PD_Div[0] = 2 gives a
                    // step of 0.1 and evaluation points of 89.9 % and 90.1 %.
                    double deltaAgaInput = uncertaintyValue / PD_Div[index];
                    double posInputDAga = inputValue + deltaAgaInput;
                    double negInputDAga = inputValue - deltaAgaInput;

                    somethingAgaInput.Value = negInputDAga;
                    // Standard density at the lower point. It is read without reconfiguring, so
                    // the stepped value just written is the one used.
                    double negDensityStd8 = GetStdDensityFromSubCalc();

                    // The same component in the line-density sub-calculation; the id scheme
                    // follows the Method option, as the branch below does.
                    inputId = GetSubCalcId(index, 3);
                    Input somethingDensityInput = null;

                    if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                    {
                        somethingDensityInput = c180.GetInput(inputId);
                    }
                    else
                    {
                        somethingDensityInput = c183.GetInput(inputId);
                    }

                    double origDensityInput = somethingDensityInput.Value;
                    somethingDensityInput.Units = FactorUnits.PerCent;
                    // Both sub-calculations get the same lowered value, so the VCF ratio moves as
                    // a single composition change.
                    somethingDensityInput.Value = negInputDAga;
                    double densityCalculation;

                    if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                    {
                        densityCalculation = (double)c180.GetOutput("Density").OutputUnit;
                    }
                    else
                    {
                        densityCalculation = (double)c183.GetOutput("LNG Density").OutputUnit;
                    }

                    // VCF at the lower point: the line density over the lowered standard density.
                    double negVCF = densityCalculation / negDensityStd8;
                    somethingAgaInput.Value = posInputDAga;

                    //Calculate VCF * DENS Pos
                    double posDensityRef = GetStdDensityFromSubCalc();
                    // The raised value now goes to the line side, after the reference side was
                    // raised and read above.
                    somethingDensityInput.Value = posInputDAga;

                    double posDensityCalculation;
                    if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                    {
                        posDensityCalculation = (double)c180.GetOutput("Density").OutputUnit;
                    }
                    else
                    {
                        posDensityCalculation = (double)c183.GetOutput("LNG Density").OutputUnit;
                    }

                    //Work out concentration where 2k
                    sensitivity = ((posDensityCalculation / posDensityRef) - negVCF) / (2 * deltaAgaInput);

                    // Both inputs get back their saved values and Decimal units. The sensitivity
                    // was (VCF₊ − VCF₋)/(2·step); VCFs of 600.3 and 599.7 with a step of 0.1 give
                    // 0.6/0.2 = 3.
                    somethingAgaInput.Value = origAgaInput;
                    somethingAgaInput.Units = FactorUnits.Decimal;

                    somethingDensityInput.Value = origDensityInput;
                    somethingDensityInput.Units = FactorUnits.Decimal;
                }
                else if (index == 22 || index == 23) // Uncertainty of line pressure or temperature
                {
                    // Pressure (22) is always stepped on c180's Pressure of Fluid, and temperature
                    // (23) on c180 or c183 according to Method. With Klosek-McKinley, the pressure
                    // step changes c180 while the densities below are read from c183, whose inputs
                    // this branch does not change.
                    Input somethingInput;
                    double divisor;
                    if (index == 22)
                    {
                        somethingInput = c180.GetInput("Pressure of Fluid");
                        divisor = pressureKfactor;
                    }
                    else
                    {
                        if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                        {
                            somethingInput = c180.GetInput("Temperature of Fluid");
                        }
                        else
                        {
                            somethingInput = c183.GetInput("Temperature");
                        }

                        divisor = temperatureKfactor;
                    }

                    // Saved and restored after both steps. This branch leaves the input's unit as
                    // it is, unlike the component branch.
                    double origInput = somethingInput.Value;
                    // Example: an uncertainty of 0.5 with temperatureKfactor 2 gives a step of
                    // 0.25 either side of the line value.
                    double deltaInput = uncertaintyValue / divisor;

                    double negInputDAga = inputValue - deltaInput;
                    double posInputDAga = inputValue + deltaInput;

                    somethingInput.Value = negInputDAga;

                    double densityCalculation;
                    if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                    {
                        densityCalculation = (double)c180.GetOutput("Density").OutputUnit;
                    }
                    else
                    {
                        densityCalculation = (double)c183.GetOutput("LNG Density").OutputUnit;
                    }

                    //Pos
                    somethingInput.Value = posInputDAga;

                    double densityCalculationPlus;
                    if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                    {
                        densityCalculationPlus = (double)c180.GetOutput("Density").OutputUnit;
                    }
                    else
                    {
                        densityCalculationPlus = (double)c183.GetOutput("LNG Density").OutputUnit;
                    }

                    //Work out Standard density
                    double posDensityRef = GetStdDensity();

                    // A single standard density from GetStdDensity, which also configures the
                    // reference sub-calculation, divides both line densities, because line
                    // conditions are not stepped on the reference side. The result is (ρ₊ −
                    // ρ₋)/(ρstd·2·step).
                    double negVCF = densityCalculation / posDensityRef;

                    double posVCF = densityCalculationPlus / posDensityRef;


                    //Work out concentration where 2k
                    sensitivity = (posVCF - negVCF) / (2 * deltaInput);

                    // Restores the stepped input. The reference sub-calculation keeps the
                    // configuration GetStdDensity gave it.
                    somethingInput.Value = origInput;
                }
            }

            return sensitivity;
        }
        /// <summary>
        /// Maps a coefficient index to an input id in one of four schemes: 0 is AGA (c156/c318), 1
        /// is ASTM (c263), 3 is line density (c180 ids under COSTALD, c183 ids otherwise), and any
        /// other value is ISO (c111). Each scheme maps only 0–6, 8, 13 and 21; every other index
        /// falls out of its switch to the final null, which CalculateSensitivity treats as a zero
        /// sensitivity.
        /// </summary>
        protected string GetSubCalcId(int index, int calcIndex)
        {
            //AGA
            if (calcIndex == 0)
            {
                // The AGA ids are the same as the ISO ones in the last branch, because c156, c318
                // and c111 are all filled under formula-style ids.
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
                    case 8:
                        return "C6H14_n";
                    case 13:
                        return "N2";
                    case 21:
                        return "O2";
                }
            }
            else if (calcIndex == 3)
            {
                //Densities
                if (this.GetOptionGroup("Method").GetOption("COSTALD").BoolValue)
                {
                    // c180's ids, matching the names written in ConfigureC180.
                    switch (index)
                    {
                        case 0:
                            return "CH4";
                        case 1:
                            return "C2H6";
                        case 2:
                            return "C3H8";
                        case 3:
                            return "nC4H10";
                        case 4:
                            return "iC4H10";
                        case 5:
                            return "nC5H12";
                        case 6:
                            return "iC5H12";
                        case 8:
                            return "nC6H14";
                        case 13:
                            return "N2";
                        case 21:
                            return "O2";
                    }
                }
                else
                {
                    // c183's ids, matching ConfigureC183; index 8 maps to "Hexane".
                    switch (index)
                    {
                        case 0:
                            return "Methane";
                        case 1:
                            return "Ethane";
                        case 2:
                            return "Propane";
                        case 3:
                            return "n-Butane";
                        case 4:
                            return "iso-Butane";
                        case 5:
                            return "n-Pentane";
                        case 6:
                            return "iso-Pentane";
                        case 8:
                            return "Hexane";
                        case 13:
                            return "Nitrogen";
                        case 21:
                            return "Oxygen";
                    }
                }
            }
            else if (calcIndex == 1)
            {
                //ASTM
                switch (index)
                {
                    // c263's ids, matching ConfigureC263.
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
                    case 8:
                        return "n-HexaneInput";
                    case 13:
                        return "NitrogenInput";
                    case 21:
                        return "OxygenInput";
                }
            }
            else
            {
                //C111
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
                    case 8:
                        return "C6H14_n";
                    case 13:
                        return "N2";
                    case 21:
                        return "O2";
                }
            }

            // Reached by any unmapped index in any scheme.
            return null;
        }

        /// <summary>
        /// Write-only. From the next calculation onwards, the new value is the pressure divisor in
        /// pd, in the input table and in the c22 step.
        /// </summary>
        public double PressureKFactor
        {
            set
            {
                pressureKfactor = value;
            }
        }

        /// <summary>
        /// Write-only. From the next calculation onwards, the new value is the temperature divisor
        /// in pd, in the input table and in the c23 step.
        /// </summary>
        public double TemperatureKFactor
        {
            set
            {
                temperatureKfactor = value;
            }
        }

        /// <summary>
        /// Stores the caller's array itself, so later changes to it show through. It needs at least
        /// 22 entries, because CalculateSensitivity reads PD_Div[21] for oxygen, and a null array
        /// fails on its first use.
        /// </summary>
        public double[] PDDivArray
        {
            set
            {
                PD_Div = value;
            }
        }
    }
}
