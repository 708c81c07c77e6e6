/*
 * Computes a gas volume correction factor (VCF), the line density divided by the standard density,
 * together with its uncertainty budget. Line density always comes from an AGA 8 sub-calculation:
 * c318 when the 2017 edition is selected, c156 otherwise. Standard density comes from that same
 * AGA 8 calculation, from c263 for ASTM D3588, or from c111 for ISO 6976. Before each read, the
 * Configure methods copy this calculation's options, conditions and composition into the chosen
 * sub-calculations, so those objects are shared mutable state rewritten on every evaluation.
 * Sensitivities c0 to c24 come from central differences that perturb and restore one
 * sub-calculation input. BlockCalculations passes them, with the input uncertainties and divisors,
 * to CommonFunctions.Fun_Comb_Unc, and the input and output tables are built from those results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The composition inputs read here (methaneInput, methaneMolInput and the matching pairs for
    /// the other components) come from CompositionCalculation. Each component has a value input and
    /// a mol uncertainty input. The class uses one component order, from methane at 0 to oxygen at
    /// 21, for the c outputs, PD_Div, inputVals and GetSubCalcId.
    /// </summary>
    public class BL007 : CompositionCalculation
    {
        public const string CalcTitle = "Gas VCF";
        public const int CalcRevision = 1;
        /// <summary>
        /// The constructor parses this string day first with the en-GB culture, so it must stay in
        /// day/month/year order.
        /// </summary>
        public const string CalcLastModified = "18/03/2022";

        /// <summary>
        /// Holds the divisor applied to each component's mol uncertainty, indexed like c0 to c21
        /// and GetSubCalcId. A divisor of 2 turns an uncertainty of 0.2 % into 0.1 %, which is both
        /// the budget entry and the finite-difference step in CalculateSensitivity. Every entry is
        /// used as a divisor, so none may be zero. The array must hold at least 22 entries because
        /// indices 0 to 21 are read directly.
        /// </summary>
        protected double[] PD_Div = new double[] {2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2};
        /// <summary>
        /// These sub-calculations belong to this instance: c111 for ISO 6976, c156 for AGA 8
        /// 1985/1994, c263 for ASTM D3588 and c318 for AGA 8 2017. They keep whatever was last
        /// written to them, which is why reads normally go through a Configure method first.
        /// </summary>
        protected C111 c111 = new C111();
        protected C156 c156 = new C156();
        protected C263 c263 = new C263();
        protected C318 c318 = new C318();
        /// <summary>Determines if the AGA calculation is the line density calculation</summary>
        protected Option lineDensityAga8Option;
        /// <summary>Determines if the AGA calculation is the standard density calculation</summary>
        protected Option stdDensityAga8Option;
        /// <summary>Determines if ASTM is the standard density calcualtion</summary>
        protected Option astmOption;
        /// <summary>Determines if ISO is the standard density calculation</summary>
        protected Option iso6976Option;
        /// <summary>Determines if the 1983 is the standard density calculation</summary>
        private Option c11183Std;
        /// <summary>Determines if the 1989 is the standard density calculation</summary>
        private Option c11189Std;
        /// <summary>Determines if the 1995 is the standard density calculation</summary>
        private Option c11195Std;
        /// <summary>Determines if the 2016 is the standard density calculation</summary>
        private Option c11116Std;
        /// <summary>The option group to handle ISO 6976 standards</summary>
        private OptionGroup c111StdGroup;

        /// <summary>Input for k factor</summary>
        private Input kfactor;
        /// <summary>
        /// Divides the pressure uncertainty in the budget row and in BlockCalculations, and sets
        /// the step for the c22 sensitivity. It can be changed only through PressureKFactor.
        /// temperatureKfactor has the same role for temperature and c23.
        /// </summary>
        private double pressureKfactor = 2;
        private double temperatureKfactor = 2;
        /// <summary>The input EOS uncertainty for the line density</summary>
        private Input ueosLineInput;
        /// <summary>The input EOS uncertainty for the standard density</summary>
        private Input ueosStdInput;
        /// <summary>Input for calculation uncertain in temperature</summary>
        private Input uncertaintyTemperatureInput;
        /// <summary>Input for calculation uncertain in pressure</summary>
        private Input uncertaintyPressureInput;
        /// <summary>
        /// Only its Units are read in this class. They choose the unit in which UpdateInputTable
        /// shows the pressure uncertainty and from which the c22 sensitivity is converted to
        /// pascal.
        /// </summary>
        public Input pressureUnit;

        /// <summary>
        /// Components that can be reassigned, with their formula and the component they are added to
        /// </summary>
        protected List<Tuple<string, string, string>> reAllocationTable =
            new List<Tuple<string, string, string>>()
            {
                new Tuple<string, string, string>("Methanol(Methyl alcohol)", "  CH4O", "Ethane"),
                new Tuple<string, string, string>("Methanethiol(Methyl mercaptan)", "  CH4S", "Propane"),
                new Tuple<string, string, string>("Acetylene(Ethyne)", "C2H2", "Ethane"),
                new Tuple<string, string, string>("Ethylene(Ethene)", "C2H4", "Ethane"),
                new Tuple<string, string, string>("Propadiene", "C3H4", "Propane"),
                new Tuple<string, string, string>("Propylene(Propene)", " C3H6", "Propane"),
                new Tuple<string, string, string>("1,2 - Butadiene", " C4H6", "Butane"),
                new Tuple<string, string, string>("1,3 - Butadiene", " C4H6", "Butane"),
                new Tuple<string, string, string>("1 - Butene", " C4H8", "Butane"),
                new Tuple<string, string, string>("cis - 2 - Butene", "C4H8 ", "Butane"),
                new Tuple<string, string, string>("trans - 2 - Butene", " C4H8 ", "Butane"),
                new Tuple<string, string, string>("2 - Methylpropene", " C4H8 ", "Butane"),
                new Tuple<string, string, string>("1 - Pentene", " C5H10", "Pentane"),
                new Tuple<string, string, string>("Cyclopentane", " C5H10 ", "Pentane"),
                new Tuple<string, string, string>("2-Dimethylpropane (Neopentane)", "C5H12", "Pentane"),
                new Tuple<string, string, string>("Methylcyclopentane", "  C6H12", "Hexane"),
                new Tuple<string, string, string>("Cyclohexane", "  C6H12", "Hexane"),
                new Tuple<string, string, string>("2 - Methylpentane", "  C6H14", "Hexane"),
                new Tuple<string, string, string>("3 - Methylpentane", "  C6H14", "Hexane"),
                new Tuple<string, string, string>("2,2 - Dimethylbutane", "  C6H14", "Hexane"),
                new Tuple<string, string, string>("2,3 - Dimethylbutane", "  C6H14", "Hexane"),
                new Tuple<string, string, string>("Benzene", "  C6H6", "Pentane"),
                new Tuple<string, string, string>("All other C6 hydrocarbons", "", "Hexane"),
                new Tuple<string, string, string>("Ethylcyclopentane", "  C7H14", "Heptane"),
                new Tuple<string, string, string>("Methylcyclohexane", "  C7H14", "Heptane"),
                new Tuple<string, string, string>("Toluene(Methylbenzene)", "  C7H8 ", "Hexane"),
                new Tuple<string, string, string>("All other C7 hydrocarbons", "", "Heptane"),
                new Tuple<string, string, string>("Ethylbenzene", "  C8H10", "Heptane"),
                new Tuple<string, string, string>("o - Xylene", "  C8H10", "Heptane"),
                new Tuple<string, string, string>("Ethylcyclohexane", "  C8H16", "Octane"),
                new Tuple<string, string, string>("All other C8 hydrocarbons", "", "Octane"),
                new Tuple<string, string, string>("All other C9 hydrocarbons", "", "Nonane"),
                new Tuple<string, string, string>("All other C10 hydrocarbons", "", "Decane"),
                new Tuple<string, string, string>("All higher hydrocarbons", "", "Decane"),
                new Tuple<string, string, string>("Carbonyl sulfide(Carbon oxysulfide)", "COS", "Butane"),
                new Tuple<string, string, string>("Carbon disulfide", "CS2", "Pentane"),
                new Tuple<string, string, string>("Hydrogen cyanide", "HCN", "Ethane"),
                new Tuple<string, string, string>("Nitrous oxide", "N2O", "Carbon dioxide"),
                new Tuple<string, string, string>("Neon", "Ne", "Argon"),
                new Tuple<string, string, string>("Ammonia", "NH3", "Methane"),
                new Tuple<string, string, string>("Sulfur dioxide", "SO2", "Butane")
            };
        
        /// <summary>
        /// Creates an instance of the interface that represents a Gas vcf calculation
        /// </summary>
        public BL007()
        {
            // Identifying metadata. Title and Revision come from the public constants, so callers
            // can read them without creating an instance.
            UncertaintyRef = "BL-007";
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Stores the two table builders in delegate members so they can be invoked again after
            // construction, not only from this constructor.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Both tables are built at once, and both run BlockCalculations and read outputs.
            // Every option group, input and output they look up by name must therefore already be
            // registered when this constructor body runs. Field initializers such as
            // reAllocationTable and the four sub-calculations run before any base constructor, so
            // they already exist for the Init overrides.
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// This property is write-only and sets the divisor for the pressure uncertainty. The
        /// setter does not rebuild tables that were already built; the new value is used from the
        /// next evaluation onward.
        /// </summary>
        public double PressureKFactor
        {
            set { pressureKfactor = value; }
        }

        /// <summary>
        /// This property is write-only and sets the divisor for the temperature uncertainty and the
        /// step of the c23 sensitivity. Tables already built keep the old value.
        /// </summary>
        public double TemperatureKFactor
        {
            set { temperatureKfactor = value; }
        }
        
        
        /// <summary>
        /// Replaces PD_Div with the caller's array itself, so later changes the caller makes to
        /// that array are seen here. It needs at least 22 entries, all non-zero.
        /// </summary>
        public double[] PDDivArray
        {
            set { PD_Div = value; }
        }


        /// <summary>
        /// Changes the label of the Std option group depending on whether AGA 8 is selected for the standard density
        /// </summary>
        /// <param name="sender">The object which called this method</param>
        /// <param name="e">The property changed event arguments</param>
        private void CalcStdDensity_propertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both groups are looked up by name on every change, so the ids CalcStdDensity, AGA
            // and Std must match those added in InitOptionGroups.
            var stdDensityOptionGroup = GetOptionGroup("CalcStdDensity");
            var aga8Option = stdDensityOptionGroup.GetOption("AGA");
            // When AGA 8 also supplies the standard density, the Std edition governs both
            // densities. Otherwise it governs only the line density read by GetLineDensity, and
            // the label says so.
            if (aga8Option.BoolValue)
            {
                GetOptionGroup("Std").Name = "Standard (AGA 8)";
            }
            else
            {
                GetOptionGroup("Std").Name = "Standard (Line Density)";
            }
        }

        /// <summary>
        /// Overrides the InitOptionGroup in calculation to add control options for this specific model
        /// </summary>
        protected override void InitOptionGroups()
        {
            // The line-density group offers only AGA 8, selected by default, which matches
            // GetLineDensity always reading an AGA 8 sub-calculation. The option is kept in a
            // field because InitActivations attaches the Std, addto, BasePress and BaseTemp
            // activations to it.
            var calcLineDensityOptionGroup = AddOptionGroup(OptionGroupType.Radio, "CalcLineDensity",
                "Reference (Line Density)", true);
            lineDensityAga8Option =
                calcLineDensityOptionGroup.AddOption("AGA", true, true, "AGA 8");
            var calcStdDensityOptionGroup = AddOptionGroup(OptionGroupType.Radio, "CalcStdDensity",
                "Reference (Standard Density)", true);
            // The handler is attached to the group rather than to one option, so it runs for a
            // change in that group whichever of AGA, ASTM or ISO is involved.
            calcStdDensityOptionGroup.PropertyChanged += CalcStdDensity_propertyChanged;
            stdDensityAga8Option =
                calcStdDensityOptionGroup.AddOption("AGA", true, true, "AGA 8");
            astmOption = calcStdDensityOptionGroup.AddOption("ASTM", false, true, "ASTM D3588");
            iso6976Option = calcStdDensityOptionGroup.AddOption("ISO", false, true, "ISO 6976");

            // Selects the AGA 8 edition, as read by ConfigureAGA_8, GetLineDensity,
            // GetStdDensityFromSubCalc and CalculateSensitivity. 2017 selects c318; 85 or 94
            // selects c156, whose own Std group receives the selected id in ConfigureC156, so
            // those ids must exist there too.
            var calcStdOptionGroup = AddOptionGroup(OptionGroupType.Radio, "Std", "Standard (AGA 8)", false);
            calcStdOptionGroup.AddOption("85", false, true, "1985");
            calcStdOptionGroup.AddOption("94", false, true, "1994");
            calcStdOptionGroup.AddOption("2017", true, true, "2017");
            
            // Read only by ConfigureC156 and ConfigureC318, which copy the selected id into the
            // sub-calculation's addto group. iPentane and nPentane must therefore match the option
            // ids there.
            var calcAddToOptionGroup = AddOptionGroup(OptionGroupType.Radio, "addto", "Add neo-Pentane to", false);
            calcAddToOptionGroup.AddOption("iPentane", true);
            calcAddToOptionGroup.AddOption("nPentane", false);

            
            //Specific to AGA8 2017
            var calcCalcMethodOptionGroup = AddOptionGroup(OptionGroupType.Radio, "calcmethod", "Calculation Method", false);
            // Copied by selected id into c318 in ConfigureC318, with Two Phase check as the
            // default. InitActivations ties this group to the 2017 edition.
            calcCalcMethodOptionGroup.AddOption("No Phase checks", false);
            calcCalcMethodOptionGroup.AddOption("Two Phase check", true);
            calcCalcMethodOptionGroup.AddOption("Liquid Phase check", false);


            // Only the ExtendedAnalysis option is read. Its value goes to c318, and its state
            // decides whether all reassignment inputs or only neo-pentane are copied.
            var calcGasAnalysOptionGroup = AddOptionGroup(OptionGroupType.Radio, "Gas Analysis", "Gas Analysis", false);
            calcGasAnalysOptionGroup.AddNamedOption("NoExtendedAnalysis", "No Extended Analysis", true);
            calcGasAnalysOptionGroup.AddNamedOption("ExtendedAnalysis", "Extended Analysis", false);

            // These ids, ending in Optn, are copied unchanged into c263's TabYrOptnGp group by
            // ConfigureC263, so they must keep matching that group's option ids.
            var tabYrOptnGp = AddOptionGroup(OptionGroupType.Radio, "TabYrOptnGp",
                "GPA 2145 physical constants reference table", false);
            tabYrOptnGp.AddNamedOption("1989Optn", "1989", true);
            tabYrOptnGp.AddNamedOption("2000Optn", "2000", false);
            tabYrOptnGp.AddNamedOption("2003Optn", "2003", false);
            tabYrOptnGp.AddNamedOption("2009Optn", "2009", false);

            //Specific to C111

            var std = AddOptionGroup(OptionGroupType.Radio, "C111Std", "Standard (Standard Density)", false);
            // The group and each edition option are kept in fields for InitActivations and
            // ConfigureC111. ConfigureC111 tests the editions in the order 83, 89, 95 and takes
            // the 2016 branch when none of those three is set.
            c111StdGroup = std;
            c11183Std = std.AddOption("83", false, true, "1983");
            c11189Std = std.AddOption("89", false, true, "1989");
            c11195Std = std.AddOption("95", false, true, "1995");
            c11116Std = std.AddOption("16", true, true, "2016");
            
            // Each ISO 6976 edition has its own reference temperature group because the allowed
            // pairs differ: 4 for 1983, 5 for 1989, 7 for 1995 and 8 for 2016. Ids such as 25_0
            // are copied unchanged into c111's RefTemp group.
            var refTemp83Group = AddOptionGroup(OptionGroupType.Radio, "RefTemp83",
                "Reference Temperature (Combustion/Metering)", false);
            refTemp83Group.AddNamedOption("25_0", "25/0", true, true);
            refTemp83Group.AddNamedOption("15_0", "15/0", false, true);
            refTemp83Group.AddNamedOption("0_0", "0/0", false, true);
            refTemp83Group.AddNamedOption("15_15", "15/15", false, true);

            var refTemp89Group = AddOptionGroup(OptionGroupType.Radio, "RefTemp89",
                "Reference Temperature (Combustion/Metering)", false);
            refTemp89Group.AddNamedOption("25_0", "25/0", true, true);
            refTemp89Group.AddNamedOption("15_0", "15/0", false, true);
            refTemp89Group.AddNamedOption("0_0", "0/0", false, true);
            refTemp89Group.AddNamedOption("15_15", "15/15", false, true);
            refTemp89Group.AddNamedOption("25_20", "25/20", false, true);

            var refTemp95Group = AddOptionGroup(OptionGroupType.Radio, "RefTemp95",
                "Reference Temperature (Combustion/Metering)", false);
            refTemp95Group.AddNamedOption("25_0", "25/0", true, true);
            refTemp95Group.AddNamedOption("15_0", "15/0", false, true);
            refTemp95Group.AddNamedOption("0_0", "0/0", false, true);
            refTemp95Group.AddNamedOption("15_15", "15/15", false, true);
            refTemp95Group.AddNamedOption("25_20", "25/20", false, true);
            refTemp95Group.AddNamedOption("20_20", "20/20", false, true);
            refTemp95Group.AddNamedOption("25_15", "25/15", false, true);

            var refTemp16Group = AddOptionGroup(OptionGroupType.Radio, "RefTemp16",
                "Reference Temperature (Combustion/Metering)", false);
            refTemp16Group.AddNamedOption("25_0", "25/0", true, true);
            refTemp16Group.AddNamedOption("15_0", "15/0", false, true);
            refTemp16Group.AddNamedOption("0_0", "0/0", false, true);
            refTemp16Group.AddNamedOption("15_15", "15/15", false, true);
            refTemp16Group.AddNamedOption("25_20", "25/20", false, true);
            refTemp16Group.AddNamedOption("20_20", "20/20", false, true);
            refTemp16Group.AddNamedOption("25_15", "25/15", false, true);
            refTemp16Group.AddNamedOption("60_60", "60/60", false, true);
        }

        /// <summary>
        /// Initializes each available reallocation in the underlying AGA 8 calculation
        /// </summary>
        protected virtual void InitReallocationInputs()
        {
            // Adds one percentage input for each table row. The trimmed chemical name becomes the
            // input id, which InitActivations, InitReallocationActivations and ConfigureC318 look
            // up later, so names must be unique after trimming.
            foreach (var reallocation in reAllocationTable)
            {
                // Only the neo-pentane row passes true for this flag; every row starts at 0.
                // Neo-pentane is activated by the 2017 edition, and the other rows by extended
                // analysis.
                var isNeo = reallocation.Item1.Trim().Contains("Neopentane");
                AddInput("Fluids", "Components to be reassigned", reallocation.Item1.Trim(),
                    reallocation.Item1.Trim() + " " + reallocation.Item2.Trim(), 0, isNeo,
                    new UTFactor(), FactorUnits.PerCent);
            }
        }

        /// <summary>
        /// Overrides the InitInputs in calculation to add all input fields for the calculation
        /// </summary>
        protected override void InitInputs()
        {
            // The coverage factor k, default 2. It is the divisor for the EOS term in
            // BlockCalculations, the factor passed to Fun_Comb_Unc, and the coverage column of the
            // output table.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            // Base conditions are copied into both AGA 8 sub-calculations. BasePress is also
            // copied into c263, and into c111 only for the 2016 edition.
            AddInput("Inputs", "BasePress", "Base pressure", 1.01325, false, new UTPressureU(),
                PressureUUnits.bar);
            AddInput("Inputs", "BaseTemp", "Base temperature", 15, false, new UTTemperature(),
                TemperatureUnits.Celcius);

            // BlockCalculations combines the two EOS uncertainties as a root sum of squares after
            // multiplying each by VCF. With VCF = 200 and both at 0.001, each term is 0.2 and the
            // EOS input is √0.08 ≈ 0.283.
            ueosLineInput = AddInput("Inputs", "UEOS_lpc", "Uncertainty in equation of state for line density", 0.10,
                true, new UTFactor(), FactorUnits.PerCent);
            ueosStdInput = AddInput("Inputs", "UEOS_bpc", "Uncertainty in equation of state for standard density", 0.10,
                true, new UTFactor(), FactorUnits.PerCent);

            // Line conditions default to 0. LinePress and LineTemp are copied into the AGA 8
            // sub-calculations and are the midpoints of the c22 and c23 differences.
            var lpIn = AddInput("Inputs", "LinePress", "Line pressure", 0,
                true, new UTPressureU(), PressureUUnits.bar);
            lpIn.Description = "** Will come from B001 **";

            var ltIn = AddInput("Inputs", "LineTemp", "Line temperature", 0,
                true, new UTTemperature(), TemperatureUnits.Celcius);
            ltIn.Description = "** Will come from B003 **";

            // Pressure and temperature uncertainties. A value of 0 makes CalculateSensitivity
            // return 0 for c22 or c23 without touching any sub-calculation.
            uncertaintyPressureInput = AddInput("Inputs", "UPress", "Uncertainty in pressure", 0,
                true, new UTPressureU(), PressureUUnits.bar);
            uncertaintyPressureInput.Description = "** Will come from B001 **";
            // Uses a temperature-difference unit type, in line with the difference unit
            // UpdateInputTable derives from LineTemp's units when showing this value.
            uncertaintyTemperatureInput = AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0,
                true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);

            uncertaintyTemperatureInput.Description = "** Will come from B003 **";

            pressureUnit = AddInput("Inputs", "PressureUnit", 0, false, new UTPressureU(), PressureUUnits.bar);

            InitReallocationInputs();

            base.InitInputs();
        }

        /// <summary>
        /// Overriden to that this calculation has no constants
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Overriden to that this calculation has no intermediates
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Overrides the InitOutputs in calculation to add output fields for the calculation
        /// </summary>
        protected override void InitOutputs()
        {
            #region Coefficient Sensitivities

            // Sensitivities c0 to c21 follow the component order. Each lambda passes the component
            // value in percent as the midpoint and its mol uncertainty in percent as the spread;
            // CalculateSensitivity divides the spread by PD_Div at the same index.
            AddOutput("Coefficients", "c0", () => CalculateSensitivity(0, methaneInput.InputUnit[FactorUnits.PerCent], methaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c1", () => CalculateSensitivity(1, ethaneInput.InputUnit[FactorUnits.PerCent], ethaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c2", () => CalculateSensitivity(2, propaneInput.InputUnit[FactorUnits.PerCent], propaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c3", () => CalculateSensitivity(3, nButaneInput.InputUnit[FactorUnits.PerCent], nButaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c4", () => CalculateSensitivity(4, iButaneInput.InputUnit[FactorUnits.PerCent], iButaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c5", () => CalculateSensitivity(5, nPentaneInput.InputUnit[FactorUnits.PerCent], nPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c6", () => CalculateSensitivity(6, iPentaneInput.InputUnit[FactorUnits.PerCent], iPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c7", () => CalculateSensitivity(7, neoPentaneInput.InputUnit[FactorUnits.PerCent], neoPentaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c8", () => CalculateSensitivity(8, nHexaneInput.InputUnit[FactorUnits.PerCent], nHexaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c9", () => CalculateSensitivity(9, nHeptaneInput.InputUnit[FactorUnits.PerCent], nHeptaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c10", () => CalculateSensitivity(10, nOctaneInput.InputUnit[FactorUnits.PerCent], nOctaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c11", () => CalculateSensitivity(11, nNonaneInput.InputUnit[FactorUnits.PerCent], nNonaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c12", () => CalculateSensitivity(12, nDecaneInput.InputUnit[FactorUnits.PerCent], nDecaneMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c13", () => CalculateSensitivity(13, nitrogenInput.InputUnit[FactorUnits.PerCent], nitrogenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c14", () => CalculateSensitivity(14, carbonDioxideInput.InputUnit[FactorUnits.PerCent], carbonDioxideMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c15", () => CalculateSensitivity(15, hydrogenInput.InputUnit[FactorUnits.PerCent], hydrogenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c16", () => CalculateSensitivity(16, waterInput.InputUnit[FactorUnits.PerCent], waterMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c17", () => CalculateSensitivity(17, hydrogenSulphideInput.InputUnit[FactorUnits.PerCent], hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c18", () => CalculateSensitivity(18, heliumInput.InputUnit[FactorUnits.PerCent], heliumMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c19", () => CalculateSensitivity(19, argonInput.InputUnit[FactorUnits.PerCent], argonMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c20", () => CalculateSensitivity(20, carbonMonoxideInput.InputUnit[FactorUnits.PerCent], carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c21", () => CalculateSensitivity(21, oxygenInput.InputUnit[FactorUnits.PerCent], oxygenMolInput.InputUnit[FactorUnits.PerCent]), false, new UTScalar(), ScalarUnits.Scalar);
            // For c22 and c23 the line pressure and temperature are the midpoints and their
            // uncertainties the spreads. CalculateSensitivity divides these by pressureKfactor or
            // temperatureKfactor, not by PD_Div.
            AddOutput("Coefficients", "c22", () => CalculateSensitivity(22, GetInput("LinePress").InputUnit, uncertaintyPressureInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c23", () => CalculateSensitivity(23, GetInput("LineTemp").InputUnit, uncertaintyTemperatureInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            // The EOS term needs no derivative. BlockCalculations already multiplies the EOS
            // uncertainties by VCF, so that input is in VCF units and enters the sum with a
            // sensitivity of 1.
            AddOutput("Coefficients", "c24", () => 1, false, new UTScalar(), ScalarUnits.Scalar);
            #endregion

            // Each of the four outputs calls BlockCalculations separately. Each call reconfigures
            // the sub-calculations and reads c0 to c24 again. Element [0] of the result holds the
            // expanded absolute, relative expanded and standard absolute uncertainties, then VCF
            // at index 3.
            _outputValuesWithUncertainties.Add
            (new OutputValuesWithUncertainties
            {
                Value =
                    AddOutput("Outputs", "VCF", () => BlockCalculations()[0][3], true, new UTScalar(),
                        ScalarUnits.Scalar),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsVCF", "Absolute uncertainty in VCF (Standard)",
                    () => BlockCalculations()[0][2], true, new UTScalar(), ScalarUnits.Scalar),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsVCF",
                    "Absolute uncertainty in VCF (Expanded)", () => BlockCalculations()[0][0], true, new UTScalar(),
                    ScalarUnits.Scalar),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "RelAbsVCF",
                    "Relative uncertainty in VCF (Expanded)", () => BlockCalculations()[0][1], true, new UTFactor(),
                    FactorUnits.PerCent)
            });
        }
        
        /// <summary>
        /// Virtual so a subclass can change which reassignment inputs the given option activates.
        /// This class passes the AGA 8 2017 option, which activates only the neo-pentane input.
        /// </summary>
        protected virtual void InitReallocationActivations(Option option)
        {
            option.Activates(GetInput("2-Dimethylpropane (Neopentane)"));
        }

        protected override void InitActivations()
        {
            // The AGA 8 line-density option activates the edition choice, the neo-pentane target
            // and the base conditions, all of which ConfigureC156 and ConfigureC318 copy.
            lineDensityAga8Option.Activates(GetOptionGroup("Std"));
            lineDensityAga8Option.Activates(GetOptionGroup("addto"));
            lineDensityAga8Option.Activates(GetInput("BasePress"));
            lineDensityAga8Option.Activates(GetInput("BaseTemp"));

            // Only the 2017 edition activates the calculation method, the gas analysis choice and
            // the neo-pentane input; these are read only when c318 is configured.
            var agaOption = GetOptionGroup("Std").GetOption("2017");
            agaOption.Activates(GetOptionGroup("calcmethod"));
            agaOption.Activates(GetOptionGroup("addto"));
            agaOption.Activates(GetOptionGroup("Gas Analysis"));
            InitReallocationActivations(agaOption);

            var optionGroup = GetOptionGroup("Gas Analysis");
            var extendedAnalysisOption = optionGroup.GetOption("ExtendedAnalysis");
            // Extended analysis activates every other reassignment input. Neo-pentane is skipped
            // because InitReallocationActivations already ties it to the 2017 option.
            foreach (var reallocation in reAllocationTable)
            {
                if (!reallocation.Item1.Trim().Contains("Neopentane"))
                {
                    extendedAnalysisOption.Activates(GetInput(reallocation.Item1.Trim()));
                }
            }

            // ASTM D3588 needs the physical-constants table year and the base pressure, which
            // ConfigureC263 copies.
            astmOption.Activates(GetOptionGroup("TabYrOptnGp"));
            astmOption.Activates(GetInput("BasePress"));

            //Activations required for ISO 6976
            iso6976Option.Activates(c111StdGroup);

            // Each reference temperature group is passed with its edition option, pairing the
            // group with the ConfigureC111 branch that reads it.
            iso6976Option.Activates(GetOptionGroup("RefTemp83"), c11183Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp89"), c11189Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp95"), c11195Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp16"), c11116Std);
            // BasePress is paired only with the 2016 edition, the only branch of ConfigureC111
            // that copies the base pressure into c111.
            iso6976Option.Activates(GetInput("BasePress"), c11116Std);
        }

        /// <summary>
        /// Does the required block calculation for this calculation
        /// </summary>
        /// <remarks>
        /// This contains the results of calling CommonFunctions.Fun_Comb_Unc
        /// </remarks>
        private double[][] BlockCalculations()
        {
            // Configures the standard-density sub-calculation; GetStdDensity repeats this. The
            // sub-calculation stays configured for the c0 to c21 reads below, whose perturbations
            // go through GetStdDensityFromSubCalc, which does not reconfigure.
            ConfigureSubCalc();
            var stdDensity = GetStdDensity();
            // VCF is line density over standard density. A line density of 60 and a standard
            // density of 0.75 give 80. A standard density of 0 gives an infinite or NaN double
            // rather than an exception.
            var vcf = GetLineDensity() / stdDensity;

            // Both terms are multiplied by vcf, so the result is in VCF units. That is why c24,
            // its sensitivity, is the constant 1.
            var relativeLineStd = Math.Sqrt(Math.Pow(ueosLineInput.InputUnit * vcf, 2) +
                                            Math.Pow(ueosStdInput.InputUnit * vcf, 2));

            // The 25 entries line up by position with sensitivityValues and divisionFactors: 22
            // mol uncertainties in percent, then the pressure and temperature uncertainties, then
            // the EOS term. Fun_Comb_Unc receives them as parallel arrays, so changing the order
            // of one array means changing all three.
            var inputVals = new double[]
            {
                methaneMolInput.InputUnit[FactorUnits.PerCent], // CH₄
                ethaneMolInput.InputUnit[FactorUnits.PerCent], // C₂H₆
                propaneMolInput.InputUnit[FactorUnits.PerCent], // C₃H₈
                nButaneMolInput.InputUnit[FactorUnits.PerCent], // nC₄H₁₀
                iButaneMolInput.InputUnit[FactorUnits.PerCent], // iC₄H₁₀
                nPentaneMolInput.InputUnit[FactorUnits.PerCent], // nC₅H₁₂
                iPentaneMolInput.InputUnit[FactorUnits.PerCent], // iC₅H₁₂
                neoPentaneMolInput.InputUnit[FactorUnits.PerCent], // neoC₅H₁₂
                nHexaneMolInput.InputUnit[FactorUnits.PerCent], // nC₆H₁₄
                nHeptaneMolInput.InputUnit[FactorUnits.PerCent], // nC₇H₁₆
                nOctaneMolInput.InputUnit[FactorUnits.PerCent], // nC₈H₁₈
                nNonaneMolInput.InputUnit[FactorUnits.PerCent], // nC₉H₂₀
                nDecaneMolInput.InputUnit[FactorUnits.PerCent], // nC₁₀H₂₂
                nitrogenMolInput.InputUnit[FactorUnits.PerCent], // N₂
                carbonDioxideMolInput.InputUnit[FactorUnits.PerCent], // CO₂
                hydrogenMolInput.InputUnit[FactorUnits.PerCent], // H₂
                waterMolInput.InputUnit[FactorUnits.PerCent], // H₂O
                hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent], // H₂S
                heliumMolInput.InputUnit[FactorUnits.PerCent], // He
                argonMolInput.InputUnit[FactorUnits.PerCent], // Ar
                carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent], // CO
                oxygenMolInput.InputUnit[FactorUnits.PerCent], // O₂
                uncertaintyPressureInput.InputUnit, //P
                uncertaintyTemperatureInput.InputUnit, //T
                relativeLineStd //EOS
            };

            // Each sensitivity is the output registered for that position in InitOutputs. c22 and
            // c23 come from line pressure and temperature, and c24 is the constant 1.
            var sensitivityValues = new double[]
            {
                GetOutput("c0").OutputUnit, // CH₄
                GetOutput("c1").OutputUnit, // C₂H₆
                GetOutput("c2").OutputUnit, // C₃H₈
                GetOutput("c3").OutputUnit, // nC₄H₁₀
                GetOutput("c4").OutputUnit, // iC₄H₁₀ 
                GetOutput("c5").OutputUnit, // nC₅H₁₂
                GetOutput("c6").OutputUnit, // iC₅H₁₂
                GetOutput("c7").OutputUnit, // neoC₅H₁₂
                GetOutput("c8").OutputUnit, // nC₆H₁₄ 
                GetOutput("c9").OutputUnit, // nC₇H₁₆ 
                GetOutput("c10").OutputUnit, // nC₈H₁₈
                GetOutput("c11").OutputUnit, // nC₉H₂₀
                GetOutput("c12").OutputUnit, // nC₁₀H₂₂
                GetOutput("c13").OutputUnit, // N₂ 
                GetOutput("c14").OutputUnit, // CO₂
                GetOutput("c15").OutputUnit, // H₂
                GetOutput("c16").OutputUnit, // H₂O
                GetOutput("c17").OutputUnit, // H₂S
                GetOutput("c18").OutputUnit, // He
                GetOutput("c19").OutputUnit, // Ar
                GetOutput("c20").OutputUnit, // CO
                GetOutput("c21").OutputUnit, // Oxygen
                GetOutput("c22").OutputUnit, // Pressure
                GetOutput("c23").OutputUnit, // Temperature
                GetOutput("c24").OutputUnit // EOS
            };

            // Component divisors come from PD_Div, and pressure and temperature use their own
            // factors. The EOS term is divided by the coverage factor k, so with k = 2 an EOS
            // input of 0.283 becomes about 0.141.
            var divisionFactors = new double[]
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
                kfactor.InputUnit
            };

            // The outputs read retVal[0] as expanded absolute, retVal[1] as relative expanded and
            // retVal[2] as standard absolute uncertainty. vcf is passed as the value these
            // uncertainties refer to.
            var retVal = CommonFunctions.Fun_Comb_Unc(inputVals, divisionFactors, sensitivityValues, vcf,
                (double) kfactor.InputUnit);

            // Row 0 carries the results plus vcf at index 3. Rows 1 to 3 return the inputs,
            // sensitivities and divisors, so UpdateInputTable can show the EOS input and divisor
            // at index 24.
            return new[] {new[] {retVal[0], retVal[1], retVal[2], vcf}, inputVals, sensitivityValues, divisionFactors};
        }

        /// <summary>
        /// Based on the user option to use standard density values, configures the underlying subcalculation to do those appropriate calculations.
        /// </summary>
        private void ConfigureSubCalc()
        {
            // AGA 8 takes priority, then ASTM D3588. Any other state, including the ISO 6976
            // choice, configures c111.
            if (stdDensityAga8Option.BoolValue)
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
        /// Gets the standard density value from the subcalc
        /// </summary>
        /// <returns>The value of standard density</returns>
        protected double GetStdDensityFromSubCalc()
        {
            // Reads the density without reconfiguring, so CalculateSensitivity can perturb one
            // sub-calculation input and see its effect. Calling GetStdDensity there would first
            // copy the unperturbed composition back.
            double std;
            // Uses the same edition test as GetLineDensity, so with AGA 8 for both densities the
            // same sub-calculation supplies numerator and denominator.
            if (stdDensityAga8Option.BoolValue)
            {
                //2017
                if (GetOptionGroup("Std").GetOption("2017").BoolValue) 
                {
                    std = c318.GetOutput("BaseDensity").OutputUnit;
                }
                else //1994/1985
                {
                    std = c156.GetOutput("BaseDensity").OutputUnit;
                }
            }
            else if (astmOption.BoolValue)
            {
                // The output id differs by sub-calculation: rhoRe for c263, RealDensSC for c111,
                // and BaseDensity for the AGA 8 ones.
                std = c263.GetOutput("rhoRe").OutputUnit;
            }
            else
            {
                std = c111.GetOutput("RealDensSC").OutputUnit;
            }

            return std;
        }

        /// <summary>
        /// Gets the standard density value (Configures the calculation as well)
        /// </summary>
        /// <returns>The value of standard density</returns>
        protected double GetStdDensity()
        {
            // Used where no sub-calculation input is being perturbed, such as in BlockCalculations
            // and in the pressure and temperature branch of CalculateSensitivity.
            ConfigureSubCalc();
            return GetStdDensityFromSubCalc();
        }

        /// <summary>
        /// Gets the line density value from the subcalc
        /// </summary>
        /// <returns>The value of line density</returns>
        private double GetLineDensity()
        {
            // Line density never comes from c263 or c111. AGA 8 is reconfigured and read whatever
            // method supplies the standard density.
            ConfigureAGA_8();
            UnitTypeBase lineDensity;
            //2017
            if (GetOptionGroup("Std").GetOption("2017").BoolValue)
            {
                lineDensity = c318.GetOutput("LineDensity").OutputUnit;
            }
            else //1994/1985
            {
                lineDensity = c156.GetOutput("LineDensity").OutputUnit;
            }

            return lineDensity;
        }

        /// <summary>
        /// Configures the C111 (ISO 6976) calculation for use
        /// </summary>
        private void ConfigureC111()
        {
            // Set for every edition. The 2016 branch later also sets Full in the same MWCalc
            // group.
            c111.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            c111.GetOptionGroup("MWCalc").GetOption("Rounded").Value = true;

            // Editions are tested in the order 83, 89, 95. The final else serves 2016 and any
            // state in which none of the first three is set. The 1983 and 1989 branches switch
            // extended analysis and refinery trace gases off; the 1995 and 2016 branches switch
            // them on.
            if (c11183Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("83").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                // Each nested chain tests the pairs in the order they were added and sets the last
                // pair without testing it. For 1983, if 25/0, 15/0 and 0/0 are all off, 15/15 is
                // set.
                var optionGroup = GetOptionGroup("RefTemp83");
                var option = optionGroup.GetOption("25_0");
                if (option.BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else
                {
                    var option1 = optionGroup.GetOption("15_0");
                    if (option1.BoolValue)
                    {
                        c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                    }
                    else
                    {
                        var option2 = optionGroup.GetOption("0_0");
                        if (option2.BoolValue)
                        {
                            c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                        }
                        else
                        {
                            c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                        }
                    }
                }

                c111.GetInput("C5H12_neo").Value = 0.0;
            }
            else if (c11189Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("89").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                var optionGroup1 = GetOptionGroup("RefTemp89");
                var option3 = optionGroup1.GetOption("25_0");
                if (option3.BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else
                {
                    var option4 = optionGroup1.GetOption("15_0");
                    if (option4.BoolValue)
                    {
                        c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                    }
                    else
                    {
                        var option5 = optionGroup1.GetOption("0_0");
                        if (option5.BoolValue)
                        {
                            c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                        }
                        else
                        {
                            var option6 = optionGroup1.GetOption("15_15");
                            if (option6.BoolValue)
                            {
                                c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                            }
                            else
                            {
                                c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                            }
                        }
                    }
                }

                c111.GetInput("C5H12_neo").Value = 0.0;
            }

            else if (c11195Std.BoolValue)
            {
                // For 1995, a selected 20/20 is reached after 25/0, 15/0, 0/0, 15/15 and 25/20 all
                // test false; 25/15 is the untested fallback.
                c111.GetOptionGroup("Std").GetOption("95").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                var optionGroup2 = GetOptionGroup("RefTemp95");
                var option7 = optionGroup2.GetOption("25_0");
                if (option7.BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else
                {
                    var option8 = optionGroup2.GetOption("15_0");
                    if (option8.BoolValue)
                    {
                        c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                    }
                    else
                    {
                        var option9 = optionGroup2.GetOption("0_0");
                        if (option9.BoolValue)
                        {
                            c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                        }
                        else
                        {
                            var option10 = optionGroup2.GetOption("15_15");
                            if (option10.BoolValue)
                            {
                                c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                            }
                            else
                            {
                                var option11 = optionGroup2.GetOption("25_20");
                                if (option11.BoolValue)
                                {
                                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                                }
                                else
                                {
                                    var option12 = optionGroup2.GetOption("20_20");
                                    if (option12.BoolValue)
                                    {
                                        c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                                    }
                                    else
                                    {
                                        c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                c111.GetOptionGroup("Std").GetOption("16").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                c111.GetOptionGroup("MWCalc").GetOption("Full").Value = true;

                // Base pressure reaches c111 only in this branch, matching the BasePress
                // activation tied to the 2016 option in InitActivations.
                c111.GetInput("BasePress").Value = GetInput("BasePress").InputUnit;

                // 2016 has eight pairs; 60/60 is the untested fallback at the end of the chain.
                var optionGroup3 = GetOptionGroup("RefTemp16");
                var option13 = optionGroup3.GetOption("25_0");
                if (option13.BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else
                {
                    var option14 = optionGroup3.GetOption("15_0");
                    if (option14.BoolValue)
                    {
                        c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                    }
                    else
                    {
                        var option15 = optionGroup3.GetOption("0_0");
                        if (option15.BoolValue)
                        {
                            c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                        }
                        else
                        {
                            var option16 = optionGroup3.GetOption("15_15");
                            if (option16.BoolValue)
                            {
                                c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                            }
                            else
                            {
                                var option17 = optionGroup3.GetOption("25_20");
                                if (option17.BoolValue)
                                {
                                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                                }
                                else
                                {
                                    var option18 = optionGroup3.GetOption("20_20");
                                    if (option18.BoolValue)
                                    {
                                        c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                                    }
                                    else
                                    {
                                        var option19 = optionGroup3.GetOption("25_15");
                                        if (option19.BoolValue)
                                        {
                                            c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                                        }
                                        else
                                        {
                                            c111.GetOptionGroup("RefTemp").GetOption("60_60").Value = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // All c111 inputs are switched to SI units after the option choices and before the
            // composition values are written from each input's InputUnit.
            c111.AllInputsToSiUnit();
            // The 22 components use c111's ids, the same ones GetSubCalcId returns for calcIndex 2
            // and that CalculateSensitivity perturbs.
            c111.GetInput("CH4").Value = methaneInput.InputUnit;
            c111.GetInput("C2H6").Value = ethaneInput.InputUnit;
            c111.GetInput("C3H8").Value = propaneInput.InputUnit;
            c111.GetInput("C4H10_n").Value = nButaneInput.InputUnit;
            c111.GetInput("C4H10_iso").Value = iButaneInput.InputUnit;
            c111.GetInput("C5H12_n").Value = nPentaneInput.InputUnit;
            c111.GetInput("C5H12_iso").Value = iPentaneInput.InputUnit;
            c111.GetInput("C5H12_neo").Value = neoPentaneInput.InputUnit;
            c111.GetInput("C6H14_n").Value = nHexaneInput.InputUnit;
            c111.GetInput("C7H16_n").Value = nHeptaneInput.InputUnit;
            c111.GetInput("C8H18_n").Value = nOctaneInput.InputUnit;
            c111.GetInput("C9H20_n").Value = nNonaneInput.InputUnit;
            c111.GetInput("C10H22_n").Value = nDecaneInput.InputUnit;
            c111.GetInput("N2").Value = nitrogenInput.InputUnit;
            c111.GetInput("CO2").Value = carbonDioxideInput.InputUnit;
            c111.GetInput("O2").Value = oxygenInput.InputUnit;
            c111.GetInput("CO").Value = carbonMonoxideInput.InputUnit;
            c111.GetInput("H2").Value = hydrogenInput.InputUnit;
            c111.GetInput("H2O").Value = waterInput.InputUnit;
            c111.GetInput("H2S").Value = hydrogenSulphideInput.InputUnit;
            c111.GetInput("He").Value = heliumInput.InputUnit;
            c111.GetInput("Ar").Value = argonInput.InputUnit;
        }

        /// <summary>
        /// Reached through ConfigureAGA_8 when the 1985 or 1994 edition is chosen. The selected ids
        /// of Std and addto are copied by id, so c156 must define the same option ids.
        /// </summary>
        protected void ConfigureC156()
        {
            c156.AllInputsToSiUnit();
            
            // FirstOrDefault returns null when no option is selected, and reading Id then throws a
            // NullReferenceException. The radio group is expected to have exactly one selection.
            var stdOption = GetOptionGroup("Std").Options.Where(x => x.BoolValue).FirstOrDefault();
            c156.GetOptionGroup("Std").GetOption(stdOption.Id).Value = true;
            
            var reallocOption = GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            c156.GetOptionGroup("addto").GetOption(reallocOption.Id).Value = true;
            
            // The ids differ on the two sides: this class's LinePress and BasePress feed c156's
            // LinePressure and BasePressure.
            c156.GetInput("LineTemp").Value = GetInput("LineTemp").InputUnit;
            c156.GetInput("LinePressure").Value = GetInput("LinePress").InputUnit;
            c156.GetInput("BaseTemp").Value = GetInput("BaseTemp").InputUnit;
            c156.GetInput("BasePressure").Value = GetInput("BasePress").InputUnit;
            c156.GetInput("CH4").Value = methaneInput.InputUnit;
            c156.GetInput("C2H6").Value = ethaneInput.InputUnit;
            c156.GetInput("C3H8").Value = propaneInput.InputUnit;
            c156.GetInput("C4H10_n").Value = nButaneInput.InputUnit;
            c156.GetInput("C4H10_iso").Value = iButaneInput.InputUnit;
            c156.GetInput("C5H12_n").Value = nPentaneInput.InputUnit;
            c156.GetInput("C5H12_iso").Value = iPentaneInput.InputUnit;
            c156.GetInput("C5H12_neo").Value = neoPentaneInput.InputUnit;
            c156.GetInput("C6H14_n").Value = nHexaneInput.InputUnit;
            c156.GetInput("C7H16_n").Value = nHeptaneInput.InputUnit;
            c156.GetInput("C8H18_n").Value = nOctaneInput.InputUnit;
            c156.GetInput("C9H20_n").Value = nNonaneInput.InputUnit;
            c156.GetInput("C10H22_n").Value = nDecaneInput.InputUnit;
            c156.GetInput("N2").Value = nitrogenInput.InputUnit;
            c156.GetInput("CO2").Value = carbonDioxideInput.InputUnit;
            c156.GetInput("H2").Value = hydrogenInput.InputUnit;
            c156.GetInput("H2O").Value = waterInput.InputUnit;
            c156.GetInput("H2S").Value = hydrogenSulphideInput.InputUnit;
            c156.GetInput("He").Value = heliumInput.InputUnit;
            c156.GetInput("Ar").Value = argonInput.InputUnit;
            c156.GetInput("CO").Value = carbonMonoxideInput.InputUnit;
            c156.GetInput("O2").Value = oxygenInput.InputUnit;
        }

        /// <summary>
        /// Configures the C263 (ASTM D3588) calculation for use
        /// </summary>
        private void ConfigureC263()
        {
            // Always uses the RefOptn gas analysis choice, then copies the selected table-year id.
            // As in ConfigureC156, a group with nothing selected leaves gpOption null.
            c263.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;
            var gpOption = GetOptionGroup("TabYrOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c263.GetOptionGroup("TabYrOptnGp").GetOption(gpOption.Id).Value = true;
            
            c263.AllInputsToSiUnit();
            // c263 is given no neo-pentane, hydrogen, water, hydrogen sulphide, helium or argon.
            // For those components GetSubCalcId returns null with calcIndex 1, so their
            // sensitivities are 0 under ASTM D3588.
            c263.GetInput("PbInput").Value = GetInput("BasePress").InputUnit;
            c263.GetInput("MethaneInput").Value = methaneInput.InputUnit;
            c263.GetInput("EthaneInput").Value = ethaneInput.InputUnit;
            c263.GetInput("PropaneInput").Value = propaneInput.InputUnit;
            c263.GetInput("i-ButaneInput").Value = iButaneInput.InputUnit;
            c263.GetInput("n-ButaneInput").Value = nButaneInput.InputUnit;
            c263.GetInput("i-PentaneInput").Value = iPentaneInput.InputUnit;
            c263.GetInput("n-PentaneInput").Value = nPentaneInput.InputUnit;
            c263.GetInput("n-HexaneInput").Value = nHexaneInput.InputUnit;
            c263.GetInput("n-HeptaneInput").Value = nHeptaneInput.InputUnit;
            c263.GetInput("n-OctaneInput").Value = nOctaneInput.InputUnit;
            c263.GetInput("n-NonaneInput").Value = nNonaneInput.InputUnit;
            c263.GetInput("n-DecaneInput").Value = nDecaneInput.InputUnit;
            c263.GetInput("NitrogenInput").Value = nitrogenInput.InputUnit;
            c263.GetInput("CarbonDioxideInput").Value = carbonDioxideInput.InputUnit;
            c263.GetInput("CarbonMonoxideInput").Value = carbonMonoxideInput.InputUnit;
            c263.GetInput("OxygenInput").Value = oxygenInput.InputUnit;
        }

        /// <summary>
        /// Configures the C318 (AGA 8 2017) AGA 8 calculation for use
        /// </summary>
        private void ConfigureC318()
        {
            // c318 is held in a local. The three option groups are copied before the line and base
            // conditions and the composition.
            var calc = c318;
            calc.AllInputsToSiUnit();


            // Copied by the selected id, so c318's calcmethod group must contain the same three
            // option ids.
            var calcMethod = GetOptionGroup("calcmethod").Options.Where(x => x.BoolValue).FirstOrDefault();
            calc.GetOptionGroup("calcmethod").GetOption(calcMethod.Id).Value = true;


            var optionGroup = GetOptionGroup("addto");
            var option = optionGroup.Options.Where(x => x.BoolValue).FirstOrDefault();
            calc.GetOptionGroup("addto").GetOption(option.Id).Value = true;


            var optionGroup1 = GetOptionGroup("Gas Analysis");
            // SingleOrDefault finds the option by id and throws if two options share it. Its Value
            // is handed to c318 through SetValue, and its BoolValue below decides which
            // reassignment inputs are copied.
            var gasSub = optionGroup1.Options.SingleOrDefault(x => x.Id == "ExtendedAnalysis");

            calc.GetOptionGroup("Gas Analysis").GetOption("ExtendedAnalysis").SetValue(gasSub.Value);
            // Line and base conditions go to c318's LinePressure and BasePressure ids. No
            // C5H12_neo value is written in this method; neo-pentane goes in through the
            // reassignment input below.
            calc.GetInput("LineTemp").Value = GetInput("LineTemp").InputUnit;
            calc.GetInput("LinePressure").Value = GetInput("LinePress").InputUnit;
            calc.GetInput("BaseTemp").Value = GetInput("BaseTemp").InputUnit;
            calc.GetInput("BasePressure").Value = GetInput("BasePress").InputUnit;
            calc.GetInput("CH4").Value = methaneInput.InputUnit;
            calc.GetInput("C2H6").Value = ethaneInput.InputUnit;
            calc.GetInput("C3H8").Value = propaneInput.InputUnit;
            calc.GetInput("C4H10_n").Value = nButaneInput.InputUnit;
            calc.GetInput("C4H10_iso").Value = iButaneInput.InputUnit;
            calc.GetInput("C5H12_n").Value = nPentaneInput.InputUnit;
            calc.GetInput("C5H12_iso").Value = iPentaneInput.InputUnit;
            calc.GetInput("C6H14_n").Value = nHexaneInput.InputUnit;
            calc.GetInput("C7H16_n").Value = nHeptaneInput.InputUnit;
            calc.GetInput("C8H18_n").Value = nOctaneInput.InputUnit;
            calc.GetInput("C9H20_n").Value = nNonaneInput.InputUnit;
            calc.GetInput("C10H22_n").Value = nDecaneInput.InputUnit;
            calc.GetInput("N2").Value = nitrogenInput.InputUnit;
            calc.GetInput("CO2").Value = carbonDioxideInput.InputUnit;
            calc.GetInput("H2").Value = hydrogenInput.InputUnit;
            calc.GetInput("H2O").Value = waterInput.InputUnit;
            calc.GetInput("H2S").Value = hydrogenSulphideInput.InputUnit;
            calc.GetInput("He").Value = heliumInput.InputUnit;
            calc.GetInput("Ar").Value = argonInput.InputUnit;
            calc.GetInput("CO").Value = carbonMonoxideInput.InputUnit;
            calc.GetInput("O2").Value = oxygenInput.InputUnit;
            // The reallocated components are passed on only with extended analysis. Their raw
            // stored values are copied, not unit-converted ones. Otherwise only neo-pentane, which
            // the 2017 option always activates, is passed on.
            if (gasSub.BoolValue)
            {
                foreach (var reallocation in reAllocationTable)
                {
                    calc.GetInput(reallocation.Item1.Trim()).Value = GetInput(reallocation.Item1.Trim()).Value;
                }
            }
            else
            {
                calc.GetInput("2-Dimethylpropane (Neopentane)").Value = GetInput("2-Dimethylpropane (Neopentane)").InputUnit;
            }
        }

        /// <summary>
        /// Configures both the AGA_8_2017(c318) and C156 AGA 8 calculations for use, depending
        /// on the user selected standard
        /// </summary>
        protected void ConfigureAGA_8()
        {
            // The same 2017 test picks the sub-calculation in GetLineDensity,
            // GetStdDensityFromSubCalc and CalculateSensitivity, so configuring and reading target
            // the same object.
            if (GetOptionGroup("Std").GetOption("2017").BoolValue)
            {
                ConfigureC318();
            }
            else
            {
                ConfigureC156();
            }
        }

        /// <summary>
        /// Updates the InputTable with an uncertainty bugdet
        /// </summary>
        private void UpdateInputTable()
        {
            // Builds the uncertainty budget table: one row per term in the BlockCalculations
            // order, then a blank row and a root-sum-square row.
            var inputTable = CommonFunctions.CreateInputTableAndColumns();
            var units = " %";
            // One block calculation supplies the sensitivities ([2]) and the EOS input and divisor
            // ([1][24] and [3][24]). Component uncertainties are read again from the inputs.
            var result = BlockCalculations();
            var sensitivityValues = result[2];
            // Running sum of the squared contributions (u / div · c)², accumulated here separately
            // from Fun_Comb_Unc for the total row.
            var cSquSum = 0.0;

            // Every row, and the output table, labels its distribution as Normal.
            const string rowType = "Normal";

            //Composition
            DataRow row = inputTable.NewRow();
            // Columns hold the symbol, quantity name, uncertainty with unit, distribution,
            // divisor, uncertainty after the divisor, sensitivity, and the contribution u / div ·
            // c. Columns 2 and 5 are strings carrying the unit; column 7 stays numeric.
            row[0] = "CH₄";
            row[1] = methaneInput.Name; //Measured Quantity
            row[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[0]; //Div 
            // Example: a methane uncertainty of 0.2 % with divisor 2 shows 0.1 %. With a
            // sensitivity of 0.5 the contribution is 0.05, which adds 0.0025 to cSquSum.
            row[5] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) + units; //U change from div
            row[6] = sensitivityValues[0]; //Sensitivity
            row[7] = methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * sensitivityValues[0]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) *
                                sensitivityValues[0], 2);

            // Each component block repeats the methane pattern with its own inputs and index, from
            // 1 for ethane to 21 for oxygen. A change to the row layout has to be made in all 22
            // blocks.
            row = inputTable.NewRow();
            row[0] = "C₂H₆";
            row[1] = ethaneInput.Name; //Measured Quantity
            row[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[1]; //Div 
            row[5] =
                (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) + units; //U change from div
            row[6] = sensitivityValues[1]; //Sensitivity
            row[7] = ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * sensitivityValues[1]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) *
                                sensitivityValues[1], 2);

            row = inputTable.NewRow();
            row[0] = "C₃H₈";
            row[1] = propaneInput.Name; //Measured Quantity
            row[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[2]; //Div 
            row[5] =
                (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) + units; //U change from div
            row[6] = sensitivityValues[2]; //Sensitivity
            row[7] = propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * sensitivityValues[2]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) *
                                sensitivityValues[2], 2);

            row = inputTable.NewRow();
            row[0] = "nC₄H₁₀";
            row[1] = nButaneInput.Name; //Measured Quantity
            row[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[3]; //Div 
            row[5] =
                (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) + units; //U change from div
            row[6] = sensitivityValues[3]; //Sensitivity
            row[7] = nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * sensitivityValues[3]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) *
                                sensitivityValues[3], 2);

            row = inputTable.NewRow();
            row[0] = "iC₄H₁₀";
            row[1] = iButaneInput.Name; //Measured Quantity
            row[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[4]; //Div 
            row[5] =
                (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) + units; //U change from div
            row[6] = sensitivityValues[4]; //Sensitivity
            row[7] = iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * sensitivityValues[4]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) *
                                sensitivityValues[4], 2);

            row = inputTable.NewRow();
            row[0] = "nC₅H₁₂";
            row[1] = nPentaneInput.Name; //Measured Quantity
            row[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[5]; //Div 
            row[5] =
                (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) + units; //U change from div
            row[6] = sensitivityValues[5]; //Sensitivity
            row[7] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * sensitivityValues[5]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) *
                                sensitivityValues[5], 2);

            row = inputTable.NewRow();
            row[0] = "iC₅H₁₂";
            row[1] = iPentaneInput.Name; //Measured Quantity
            row[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[6]; //Div 
            row[5] =
                (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) + units; //U change from div
            row[6] = sensitivityValues[6]; //Sensitivity
            row[7] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * sensitivityValues[6]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) *
                                sensitivityValues[6], 2);

            row = inputTable.NewRow();
            row[0] = "neoC₅H₁₂";
            row[1] = neoPentaneInput.Name; //Measured Quantity
            row[2] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[7]; //Div 
            row[5] =
                (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) + units; //U change from div
            row[6] = sensitivityValues[7]; //Sensitivity
            row[7] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * sensitivityValues[7]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) *
                                sensitivityValues[7], 2);

            row = inputTable.NewRow();
            row[0] = "nC₆H₁₄";
            row[1] = nHexaneInput.Name; //Measured Quantity
            row[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[8]; //Div 
            row[5] =
                (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) + units; //U change from div
            row[6] = sensitivityValues[8]; //Sensitivity
            row[7] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * sensitivityValues[8]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) *
                                sensitivityValues[8], 2);

            row = inputTable.NewRow();
            row[0] = "nC₇H₁₆";
            row[1] = nHeptaneInput.Name; //Measured Quantity
            row[2] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[9]; //Div 
            row[5] =
                (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) + units; //U change from div
            row[6] = sensitivityValues[9]; //Sensitivity
            row[7] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * sensitivityValues[9]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) *
                                sensitivityValues[9], 2);

            row = inputTable.NewRow();
            row[0] = "nC₈H₁₈";
            row[1] = nOctaneInput.Name; //Measured Quantity
            row[2] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[10]; //Div 
            row[5] =
                (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) + units; //U change from div
            row[6] = sensitivityValues[10]; //Sensitivity
            row[7] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * sensitivityValues[10]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) *
                                sensitivityValues[10], 2);

            row = inputTable.NewRow();
            row[0] = "nC₉H₂₀";
            row[1] = nNonaneInput.Name; //Measured Quantity
            row[2] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[11]; //Div 
            row[5] =
                (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) + units; //U change from div
            row[6] = sensitivityValues[11]; //Sensitivity
            row[7] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * sensitivityValues[11]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) *
                                sensitivityValues[11], 2);

            row = inputTable.NewRow();
            row[0] = "nC₁₀H₂₂";
            row[1] = nDecaneInput.Name; //Measured Quantity
            row[2] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[12]; //Div 
            row[5] =
                (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) + units; //U change from div
            row[6] = sensitivityValues[12]; //Sensitivity
            row[7] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * sensitivityValues[12]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) *
                                sensitivityValues[12], 2);

            row = inputTable.NewRow();
            row[0] = "N₂";
            row[1] = nitrogenInput.Name; //Measured Quantity
            row[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[13]; //Div 
            row[5] =
                (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) + units; //U change from div
            row[6] = sensitivityValues[13]; //Sensitivity
            row[7] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * sensitivityValues[13]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) *
                                sensitivityValues[13], 2);

            row = inputTable.NewRow();
            row[0] = "CO₂";
            row[1] = carbonDioxideInput.Name; //Measured Quantity
            row[2] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[14]; //Div 
            row[5] =
                (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) + units; //U change from div
            row[6] = sensitivityValues[14]; //Sensitivity
            row[7] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] *
                     sensitivityValues[14]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow(
                (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) * sensitivityValues[14],
                2);

            row = inputTable.NewRow();
            row[0] = "H₂";
            row[1] = hydrogenInput.Name; //Measured Quantity
            row[2] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[15]; //Div 
            row[5] =
                (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) + units; //U change from div
            row[6] = sensitivityValues[15]; //Sensitivity
            row[7] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * sensitivityValues[15]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) *
                                sensitivityValues[15], 2);

            row = inputTable.NewRow();
            row[0] = "H₂O";
            row[1] = waterInput.Name; //Measured Quantity
            row[2] = waterMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[16]; //Div 
            row[5] =
                (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) + units; //U change from div
            row[6] = sensitivityValues[16]; //Sensitivity
            row[7] = waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * sensitivityValues[16]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) *
                                sensitivityValues[16], 2);

            row = inputTable.NewRow();
            row[0] = "H₂S";
            row[1] = hydrogenSulphideInput.Name; //Measured Quantity
            row[2] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[17]; //Div 
            row[5] =
                (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) + units; //U change from div
            row[6] = sensitivityValues[17]; //Sensitivity
            row[7] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] *
                     sensitivityValues[17]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow(
                (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) *
                sensitivityValues[17], 2);

            row = inputTable.NewRow();
            row[0] = "He";
            row[1] = heliumInput.Name; //Measured Quantity
            row[2] = heliumMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[18]; //Div 
            row[5] =
                (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) + units; //U change from div
            row[6] = sensitivityValues[18]; //Sensitivity
            row[7] = heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * sensitivityValues[18]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) *
                                sensitivityValues[18], 2);

            row = inputTable.NewRow();
            row[0] = "Ar";
            row[1] = argonInput.Name; //Measured Quantity
            row[2] = argonMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[19]; //Div 
            row[5] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) + units; //U change from div
            row[6] = sensitivityValues[19]; //Sensitivity
            row[7] = argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * sensitivityValues[19]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) *
                                sensitivityValues[19], 2);

            row = inputTable.NewRow();
            row[0] = "CO";
            row[1] = carbonMonoxideInput.Name; //Measured Quantity
            row[2] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[20]; //Div 
            row[5] =
                (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) +
                units; //U change from div
            row[6] = sensitivityValues[20]; //Sensitivity
            row[7] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] *
                     sensitivityValues[20]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow(
                (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) *
                sensitivityValues[20], 2);

            row = inputTable.NewRow();
            row[0] = "O₂";
            row[1] = oxygenInput.Name; //Measured Quantity
            row[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + units; //Uncertainty Value
            row[3] = rowType;
            row[4] = PD_Div[21]; //Div 
            row[5] =
                (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) + units; //U change from div
            row[6] = sensitivityValues[21]; //Sensitivity
            row[7] = oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * sensitivityValues[21]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) *
                                sensitivityValues[21], 2);

            // Pressure is shown in the unit chosen on the PressureUnit input. The uncertainty is
            // read in that unit, and the c22 sensitivity is converted from that unit to pascal
            // before it is shown and summed.
            var unit = pressureUnit.Units;
            units = " " + EnumHelper.GetDescription(unit);
            var currentUnitValue = uncertaintyPressureInput.InputUnit[unit];
            var valueInPd = new UTPressureU().Convert(sensitivityValues[22], (PressureUUnits) unit, PressureUUnits.Pa);
            row = inputTable.NewRow();
            row[0] = "P";
            row[1] = "Pressure"; //Measured Quantity
            row[2] = String.Concat(currentUnitValue, units); //Uncertainty Value
            row[3] = rowType;
            // The pressure divisor is pressureKfactor, the same one used for the c22 step and in
            // BlockCalculations.
            row[4] = pressureKfactor; //Div
            row[5] = (currentUnitValue / pressureKfactor) + units; //U change from div
            row[6] = valueInPd; //Sensitivity
            row[7] = currentUnitValue / pressureKfactor * valueInPd; //U change from sens
            inputTable.Rows.Add(row);

            cSquSum += Math.Pow((currentUnitValue / pressureKfactor) * valueInPd, 2);

            // The temperature uncertainty is shown in a difference unit derived from LineTemp's
            // current units, so it follows the unit in which the line temperature is entered.
            unit = GetInput("LineTemp").Units;
            unit = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits) unit);
            units = " " + EnumHelper.GetDescription(unit);
            currentUnitValue = uncertaintyTemperatureInput.InputUnit[unit];
            row = inputTable.NewRow();
            row[0] = "T";
            row[1] = "Temperature"; //Measured Quantity
            row[2] = String.Concat(currentUnitValue, units); //Uncertainty Value
            row[3] = rowType;
            row[4] = temperatureKfactor; //Div 
            row[5] = (currentUnitValue / temperatureKfactor) + units; //U change from div
            row[6] = sensitivityValues[23]; //Sensitivity
            row[7] = currentUnitValue / temperatureKfactor * sensitivityValues[23]; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((currentUnitValue / temperatureKfactor) * sensitivityValues[23], 2);

            // The EOS row takes its value and divisor from the block result because the value is
            // the combined, VCF-scaled EOS term and the divisor is k. Its sensitivity is fixed at
            // 1, as in output c24.
            var inputVal = result[1][24];
            row = inputTable.NewRow();
            row[0] = "EOS";
            row[1] = "Equation of state"; //Measured Quantity
            row[2] = inputVal; //Uncertainty Value
            row[3] = rowType;
            row[4] = result[3][24]; //Div
            row[5] = inputVal / result[3][24]; //U change from div
            row[6] = 1; //Sensitivity
            row[7] = inputVal / result[3][24] * 1; //U change from sens
            inputTable.Rows.Add(row);
            cSquSum += Math.Pow((inputVal / result[3][24]) * 1, 2);

            // An empty row separates the terms from the total.
            row = inputTable.NewRow();
            inputTable.Rows.Add(row);

            // The total is the square root of the summed squared contributions: contributions of
            // 0.0003 and 0.0004 alone would give 0.0005.
            row = inputTable.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(cSquSum);
            inputTable.Rows.Add(row);

            // Replaces the list on every call with a list holding exactly one table.
            InputTables = new List<UncertaintyTable>
                {new UncertaintyTable {Table = inputTable}};
        }

        /// <summary>
        /// Builds a one-row summary of VCF. Each output read here is defined in InitOutputs by a
        /// lambda that calls BlockCalculations, and the coverage column shows k from the kfactor
        /// input.
        /// </summary>
        private void UpdateOutputTable()
        {
            var outputTable = CommonFunctions.CreateOutputTableAndColumns();
            DataRow row = outputTable.NewRow();
            row[0] = "VCF";
            row[1] = "VCF"; //Measured Quantity
            row[2] = (double) GetOutput("VCF").OutputUnit; //Value
            row[3] = (double) GetOutput("StdAbsVCF").OutputUnit; //Standard
            row[4] = "Normal";
            row[5] = (double) kfactor.InputUnit; //Coverage
            row[6] = (double) GetOutput("ExpAbsVCF").OutputUnit; //Expanded
            // The relative uncertainty is read in percent and stored as text with a % sign, unlike
            // the numeric cells before it.
            row[7] = GetOutput("RelAbsVCF").OutputUnit[FactorUnits.PerCent] + " %"; //Relative
            outputTable.Rows.Add(row);

            OutputTable = outputTable;
        }

        /// <summary>
        /// Calculates the absolute sensitivity value of a uncertainty value. This is done by using symmetric difference quotient
        /// </summary>
        /// <param name="index">The index into the gas components array. This value is SubCalc specific.</param>
        /// <param name="inputValue">The input value of the gas component.</param>
        /// <param name="uncertaintyValue">The uncertain value in (inputValue +- uncertaintyValue).</param>
        /// <remarks>
        /// Sensitivities can be found by solving f'(x) ≈ f(x0 + δ) - f(x0 - δ)/2δ where δ = uncertainty
        /// </remarks>
        /// <returns>The calculated sensitivity value</returns>
        private double CalculateSensitivity(int index, double inputValue, double uncertaintyValue)
        {
            // Stays 0 when the uncertainty is zero or negative, or when the index is outside 0 to
            // 23. Index 24 (EOS) is never passed because c24 is the constant 1.
            double ret = 0; //Return default
            // Reconfigures AGA 8 from the current inputs so each perturbation starts from them.
            // The standard-density sub-calculation is not reconfigured here and keeps what was
            // last written to it.
            ConfigureAGA_8(); //ConfigureAGA_8 before getting C318/C156 sub calcs.

            // Picks the same AGA 8 sub-calculation that GetLineDensity reads.
            Calculation agaCalcToUse;
            var the2017Option = GetOptionGroup("Std").GetOption("2017");
            //2017
            if (the2017Option.BoolValue)
            {
                agaCalcToUse = c318;
            }
            else //1994/1985
            {
                agaCalcToUse = c156;
            }


            if (uncertaintyValue > 0.0) //don't calculate if uncertainty is zero
            {
                // Component branch: the index also selects PD_Div[index] and, through
                // GetSubCalcId, the input id in the standard-density sub-calculation.
                if (index >= 0 && index <= 21) // 22 gas components
                {
                    Calculation std;
                    string gasComponentId;
                    // Codes 0, 1 and 2 choose the id table in GetSubCalcId. With AGA 8 for
                    // standard density, std is the very object used for line density.
                    if (stdDensityAga8Option.BoolValue)
                    {
                        std = agaCalcToUse;
                        gasComponentId = GetSubCalcId(index,
                            0); /* 0 indicates it's referring to AGA8, 1 indicates C263 and 2 indicates C111 */
                    }
                    else if (astmOption.BoolValue)
                    {
                        std = c263;
                        gasComponentId = GetSubCalcId(index, 1);
                    }
                    else
                    {
                        std = c111;
                        gasComponentId = GetSubCalcId(index, 2);
                    }

                    // Components not given to c263 return a null id, so their sensitivity is 0 and
                    // nothing is perturbed.
                    if (gasComponentId == null)
                        return 0.0;
                    var gasComponentToCalc =
                        std
                            .GetInput(gasComponentId);
                    // Saved before any change so the input can be restored after both evaluations.
                    var midGas = gasComponentToCalc.Value;
                    // Units switch to percent before writing, because inputValue and the step are
                    // percentages.
                    gasComponentToCalc.Units = FactorUnits.PerCent;
                    // The step is the divided uncertainty: an uncertainty of 0.2 with divisor 2
                    // gives 0.1, so methane at 90 is evaluated at 89.9 and at 90.1.
                    var divX = uncertaintyValue / PD_Div[index];
                    var plusX = inputValue + divX;
                    var minusX = inputValue - divX;
                    gasComponentToCalc.Value = minusX;

                    // Standard density at the lower point, read without reconfiguring so the
                    // perturbed value is used.
                    var standardDensityMinus = GetStdDensityFromSubCalc();
                    // The same component is then perturbed in AGA 8 through its AGA 8 id, so the
                    // line density reflects the change too.
                    gasComponentId = GetSubCalcId(index,
                        0); /* 0 indicates it's referring to AGA8, 1 indicates C263 and 2 indicates C111 */
                    var lineGasComponentToCalc =
                        agaCalcToUse.GetInput(gasComponentId);
                    var oldLineGasComponent = lineGasComponentToCalc.Value;
                    lineGasComponentToCalc.Units = FactorUnits.PerCent;
                    lineGasComponentToCalc.Value = minusX; //Must be done on main standard for correct line density.
                    // minusLineDensity holds the ratio at the lower point: line density over the
                    // matching standard density.
                    var minusLineDensity = (double) agaCalcToUse.GetOutput("LineDensity").OutputUnit /
                                           standardDensityMinus;

                    // The upper point follows the same order: standard density first, then line
                    // density.
                    gasComponentToCalc.Value = plusX;
                    var standardDensityPlus = GetStdDensityFromSubCalc();
                    lineGasComponentToCalc.Value = plusX;
                    // Central difference (VCF(x+δ) − VCF(x−δ)) / 2δ. For example, VCF 249.98 at
                    // 89.9 and 250.02 at 90.1 give 0.04 / 0.2 = 0.2 per percent.
                    ret = (((double) agaCalcToUse.GetOutput("LineDensity").OutputUnit / standardDensityPlus) -
                           minusLineDensity) / (2 * divX);

                    // Restore value and units on both sub-calculations. Skipping this would leave
                    // later outputs computed from a perturbed composition. The line input goes back
                    // first: when it is the standard-density input, it was saved already perturbed.
                    lineGasComponentToCalc.Value = oldLineGasComponent;
                    lineGasComponentToCalc.Units = FactorUnits.Decimal|FactorUnits.Decimal;
                    gasComponentToCalc.Value = midGas;
                    gasComponentToCalc.Units = FactorUnits.Decimal|FactorUnits.Decimal;
                }
                else if (index == 22 || index == 23) //Pressure or Temperature
                {
                    // Pressure or temperature branch: only the AGA 8 line input is perturbed, with
                    // pressureKfactor or temperatureKfactor as the divisor.
                    Input lpar1;
                    double factor;
                    if (index == 22)
                    {
                        lpar1 = agaCalcToUse.GetInput("LinePressure");
                        factor = pressureKfactor;
                    }
                    else
                    {
                        lpar1 = agaCalcToUse.GetInput("LineTemp");
                        factor = temperatureKfactor;
                    }

                    // Saved so the line condition can be put back after both evaluations.
                    var current = lpar1.Value;

                    // Example: a pressure uncertainty of 0.5 with a factor of 2 gives a step of
                    // 0.25 either side of the line pressure.
                    var divInputVal = uncertaintyValue / factor;
                    var plusInputVal = inputValue + divInputVal;
                    var minInputVal = inputValue - divInputVal;

                    lpar1.Value = minInputVal;
                    double lineMinus = agaCalcToUse.GetOutput("LineDensity").OutputUnit;

                    lpar1.Value = plusInputVal;
                    double linePlus = agaCalcToUse.GetOutput("LineDensity").OutputUnit;

                    // Read once, after both line densities, because GetStdDensity reconfigures:
                    // with AGA 8 for standard density it rewrites the perturbed line input from
                    // LinePress or LineTemp. One standard density serves both points, so only the
                    // line density varies.
                    var stdDensity = GetStdDensity();

                    var valMinusBase = (double) lineMinus / stdDensity;

                    // The same central difference, here per unit of line pressure or temperature.
                    ret = ((double) linePlus / stdDensity - valMinusBase) / (2 * divInputVal);

                    lpar1.Value = current;
                }
            }

            return ret;
        }


        /// <summary>
        /// Converts from a calculation specific gas index to the corresponding ParameterId for that gas.
        /// </summary>
        /// <param name="index">The calculation specific gas index.</param>
        /// <param name="calcIndex">The index for whether it is AGA 8 (0), ASTM D3588 (1) or ISO 6976 (2).
        /// This is needed because each calc has different ids for the gases inside it.
        /// </param>
        /// <returns>The ParameterId of the gas component</returns>
        protected string GetSubCalcId(int index, int calcIndex)
        {
            // AGA 8 ids, selected by calcIndex 0.
            if (calcIndex == 0)
            {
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
            else if (calcIndex == 1)
            {
                // ASTM D3588 ids, selected by calcIndex 1. c263 uses its own names, and null marks
                // components ConfigureC263 does not pass on.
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
                        // ConfigureC263 passes no neo-pentane to c263.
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
                        // Indices 15 to 19 (hydrogen, water, hydrogen sulphide, helium, argon) are
                        // not passed to c263 either.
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
            }
            else switch (index)
            {
                // Any calcIndex other than 0 or 1 uses this ISO 6976 table, whose ids match the
                // AGA 8 ones. For example, index 14 gives CO2 here but CarbonDioxideInput for
                // calcIndex 1.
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
                // Indices outside 0 to 21 return null, as in the other two tables, so callers must
                // handle a null id.
                default:
                    return null;
            }
        }
    }
}
