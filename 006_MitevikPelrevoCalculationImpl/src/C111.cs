/*
 * Computes compressibility, molar mass, ideal and real densities, relative density, calorific
 * values and Wobbe indices of a gas from a component analysis, under one of the six options of the
 * Std group and one reference-condition option. The Init* overrides register option groups,
 * inputs, constants, intermediates and outputs with the calculation base, and InitActivations ties
 * each standard, tail and reference option to the items it brings into play. Intermediates turn
 * raw entries into mole fractions, spreading a C6+, C7+ or C9+ entry over the normal alkanes by
 * split ratios, and ActiveComponents feeds those fractions to the output methods. Per-component
 * coefficients come from embedded XML tables: ConstantsResource picks the table and ColumnName
 * picks the columns, and each table is cached after its first read. Many outputs read other
 * outputs through GetOutput, so ideal results feed the real and user-condition results built on
 * them.
 */
using Mitevik.Pelrevo.ICalculation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Keeps no per-run state beyond the lazily built component list and the resource cache. Every
    /// result is recomputed from the current option and input values whenever an output delegate
    /// runs, so a changed option takes effect on the next evaluation without any reset call.
    /// </summary>
    public class C111 : Mitevik.Pelrevo.Calculation.Calculation
    {
        /// <summary>
        /// Metadata constants. The constructor copies them into the base Title, CRef, FRef, KRef,
        /// Revision and LastModified properties, and CalcFRef is null, so FRef is set to null.
        /// </summary>
        public const string CalcTitle = "Calorific Value and Relative Density - ISO 6976";
        public const string CalcCRef = "C111";
        public const string CalcFRef = null;
        public const string CalcKRef = "K143";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "30/11/2010";
        /// <summary>
        /// Option ids for the Std radio group. InitOptionGroups registers them, and every branch
        /// that picks a standard looks them up by these same strings, so the code compares the id
        /// value and never the display label.
        /// </summary>
        public const string Iso697683 = "83";
        public const string Iso697689 = "89";
        public const string Iso697695 = "95";
        public const string Gpa214500 = "00";
        public const string Gpa214503 = "03";
        public const string Iso697616 = "16";
        /// <summary>
        /// Filled lazily by the AllComponents getter with standard, refinery and extended ids in
        /// that order. That order fixes the iteration order of ActiveComponents, and with it the
        /// summation order of every per-component total.
        /// </summary>
        private List<string> allComponents;
        /// <summary>
        /// Keyed by resource name. GetResourceDataset creates it on first use and keeps each parsed
        /// DataSet for the life of the instance, so each embedded table is read from the assembly
        /// once.
        /// </summary>
        private Dictionary<string, DataSet> resourceCache;
        /// <summary>
        /// Index i of this array labels index i of allStandardIds. InitInputs and InitIntermediates
        /// walk the two arrays together, so both must keep the same length and order.
        /// </summary>
        private string[] allStandardDisplayNames = new string[] {
                "Methane",
                "Ethane",
                "Propane",
                "n-Butane",
                "Iso-Butane",
                "n-Pentane",
                "Iso-Pentane",
                "neo-Pentane",
                "n-Hexane",
                "n-Heptane",
                "n-Octane",
                "n-Nonane",
                "n-Decane",
                "Nitrogen",
                "Carbon Dioxide"};
        /// <summary>
        /// Ids of the standard-analysis components. Each id names both an input and an
        /// intermediate, and GetResourceValue looks the same id up as ParamName in tblComponents to
        /// find its table rows.
        /// </summary>
        private string[] allStandardIds = new string[] {
                "CH4",
                "C2H6",
                "C3H8",
                "C4H10_n",
                "C4H10_iso",
                "C5H12_n",
                "C5H12_iso",
                "C5H12_neo",
                "C6H14_n",
                "C7H16_n",
                "C8H18_n",
                "C9H20_n",
                "C10H22_n",
                "N2",
                "CO2"};
        /// <summary>
        /// Labels that pair by index with allRefineryIds in InitInputs and InitIntermediates.
        /// </summary>
        private string[] allRefineryDisplayNames = new string[] {
                "Ethylene",
                "Propylene",
                "1-Butene",
                "cis-2-Butene",
                "trans-2-Butene",
                "2-Methylpropene",
                "1-Pentene",
                "Propadiene",
                "1,2-Butadiene",
                "1,3-Butadiene",
                "Acetylene",
                "Methanethiol",
                "Ammonia",
                "Hydrogen Cyanide",
                "Carbon Monoxide",
                "Carbonyl Sulphide",
                "Carbon Disulphide",
                "Neon",
                "Oxygen",
                "Sulphur Dioxide",
                "Dinitrogen Monoxide",
                "Krypton",
                "Xenon"};
        /// <summary>
        /// Refinery and trace ids, 23 in all. The 1995 option activates every one of them together
        /// with the RefineryTraceGases analysis option, while the 2016 option uses the shorter
        /// RefineryIds16.
        /// </summary>
        private string[] allRefineryIds = new string[] {
                "C2H4",
                "C3H6",
                "C4H8_1",
                "C4H8_cis2",
                "C4H8_trans2",
                "C4H8_2",
                "C5H10_1",
                "C3H4",
                "C4H6_12",
                "C4H6_13",
                "C2H2",
                "CH4S",
                "NH4",
                "HCN",
                "CO",
                "COS",
                "CS2",
                "Ne",
                "O2",
                "SO2",
                "N2O",
                "Kr",
                "Xe"};
        /// <summary>
        /// Labels that pair by index with allExtendedIds.
        /// </summary>
        private string[] allExtendedDisplayNames = new string[] {
                "2-Methylpentane",
                "3-Methylpentane",
                "2,2-Dimethylbutane",
                "2,3-Dimethylbutane",
                "Cyclopentane",
                "Methylcyclopentane",
                "Ethylcyclopentane",
                "Cyclohexane",
                "Methylcyclohexane",
                "Ethylcyclohexane",
                "Benzene",
                "Toluene",
                "Ethylbenzene",
                "o-Xylene",
                "Methanol",
                "Hydrogen",
                "Water",
                "Hydrogen Sulphide",
                "Helium",
                "Argon",
                "n-Undecane",
                "n-Dodecane",
                "n-Tridecane",
                "n-Tetradecane",
                "n-Pentadecane"};
        /// <summary>
        /// Extended-analysis ids, 25 in all. ExtendedIds95 holds the first 20 of them, so only the
        /// 2016 option exposes the last five.
        /// </summary>
        private string[] allExtendedIds = new string[] {
                "C6H14_2",
                "C6H14_3",
                "C6H14_22",
                "C6H14_23",
                "C5H10_c",
                "C6H12_mc",
                "C7H14_ec",
                "C6H12_c",
                "C7H14_mc",
                "C8H16_ec",
                "C6H6",
                "C7H8",
                "C8H10_e",
                "C8H10_o",
                "CH4O",
                "H2",
                "H2O",
                "H2S",
                "He",
                "Ar",
                "CH11H24_n",
                "CH12H26_n",
                "C13H28_n",
                "C14H30_n",
                "C15H32_n"};
        private string[] allHydrocarbonDisplayNames = new string[] {
                "Methane",
                "Ethane",
                "Propane",
                "n-Butane",
                "Iso-Butane",
                "n-Pentane",
                "Iso-Pentane",
                "neo-Pentane",
                "n-Hexane",
                "n-Heptane",
                "n-Octane",
                "n-Nonane",
                "n-Decane",
                "2-Methylpentane",
                "3-Methylpentane",
                "2,2-Dimethylbutane",
                "2,3-Dimethylbutane",
                "Cyclopentane",
                "Methylcyclopentane",
                "Ethylcyclopentane",
                "Cyclohexane",
                "Methylcyclohexane",
                "Ethylcyclohexane",
                "Benzene",
                "Toluene",
                "Ethylbenzene",
                "o-Xylene",
                "Methanol",
                "Hydrogen",
                "Ethylene",
                "Propylene",
                "1-Butene",
                "cis-2-Butene",
                "trans-2-Butene",
                "2-Methylpropene",
                "1-Pentene",
                "Propadiene",
                "1,2-Butadiene",
                "1,3-Butadiene",
                "Acetylene",
                "Methanethiol"};
        /// <summary>
        /// Ids that HydroCarbonComponents walks to build the HydrocarbonTotal intermediate. Only
        /// ids whose intermediate is active contribute, so an entry whose intermediate is switched
        /// off adds nothing.
        /// </summary>
        private string[] allHydrocarbonIds = new string[] {
                "CH4",
                "C2H6",
                "C3H8",
                "C4H10_n",
                "C4H10_iso",
                "C5H12_n",
                "C5H12_iso",
                "C5H12_neo",
                "C6H14_n",
                "C7H16_n",
                "C8H18_n",
                "C9H20_n",
                "C10H22_n",
                "C6H14_2",
                "C6H14_3",
                "C6H14_22",
                "C6H14_23",
                "C5H10_c",
                "C6H12_mc",
                "C7H14_ec",
                "C6H12_c",
                "C7H14_mc",
                "C8H16_ec",
                "C6H6",
                "C7H8",
                "C8H10_e",
                "C8H10_o",
                "CH4O",
                "C2H4",
                "C3H6",
                "C4H8_1",
                "C4H8_cis2",
                "C4H8_trans2",
                "C4H8_2",
                "C5H10_1",
                "C3H4",
                "C4H6_12",
                "C4H6_13",
                "C2H2",
                "CH4S"};
        /// <summary>
        /// The normal alkanes whose values may come from a C6+, C7+ or C9+ entry instead of their
        /// own inputs. TailComponent and CompositionMole start from this list and drop the members
        /// that stay individually entered under the selected tail.
        /// </summary>
        private string[] allTailComponents = new string[] {
                "C6H14_n",
                "C7H16_n",
                "C8H18_n",
                "C9H20_n",
                "C10H22_n"};
        /// <summary>
        /// Component sets per standard, which the matching Std option activates as inputs and
        /// intermediates in InitActivations. components83 and components89 list the same nine ids,
        /// and components95 and components16 add C5H12_neo as a tenth.
        /// </summary>
        private string[] components83 = new string[] {
                "CH4",
                "C2H6",
                "C3H8",
                "C4H10_n",
                "C4H10_iso",
                "C5H12_n",
                "C5H12_iso",
                "N2",
                "CO2"};
        private string[] components89 = new string[] {
                "CH4",
                "C2H6",
                "C3H8",
                "C4H10_n",
                "C4H10_iso",
                "C5H12_n",
                "C5H12_iso",
                "N2",
                "CO2"};
        private string[] components95 = new string[] {
                "CH4",
                "C2H6",
                "C3H8",
                "C4H10_n",
                "C4H10_iso",
                "C5H12_n",
                "C5H12_iso",
                "N2",
                "CO2",
                "C5H12_neo"};
        /// <summary>
        /// Extended ids offered under the 1995 option. Each one is activated only together with the
        /// ExtendedAnalysis option of the GasAnalysis group.
        /// </summary>
        private string[] ExtendedIds95 = new string[] {
                "C6H14_2",
                "C6H14_3",
                "C6H14_22",
                "C6H14_23",
                "C5H10_c",
                "C6H12_mc",
                "C7H14_ec",
                "C6H12_c",
                "C7H14_mc",
                "C8H16_ec",
                "C6H6",
                "C7H8",
                "C8H10_e",
                "C8H10_o",
                "CH4O",
                "H2",
                "H2O",
                "H2S",
                "He",
                "Ar"};
        private string[] components16 = new string[] {
                "CH4",
                "C2H6",
                "C3H8",
                "C4H10_n",
                "C4H10_iso",
                "C5H12_n",
                "C5H12_iso",
                "N2",
                "CO2",
                "C5H12_neo"};
        /// <summary>
        /// Refinery ids offered under the 2016 option: allRefineryIds without its last three
        /// entries, N2O, Kr and Xe.
        /// </summary>
        private string[] RefineryIds16 = new string[] {
                "C2H4",
                "C3H6",
                "C4H8_1",
                "C4H8_cis2",
                "C4H8_trans2",
                "C4H8_2",
                "C5H10_1",
                "C3H4",
                "C4H6_12",
                "C4H6_13",
                "C2H2",
                "CH4S",
                "NH4",
                "HCN",
                "CO",
                "COS",
                "CS2",
                "Ne",
                "O2",
                "SO2"};
        /// <summary>
        /// Set for the GPA 2145-00 option: the nine common ids plus H2O, H2S, He, C2H4, C3H6 and
        /// O2, fifteen in all. They are activated directly, because neither GPA option activates
        /// the GasAnalysis group.
        /// </summary>
        private string[] componentsGPA00 = new string[] {
                "CH4",
                "C2H6",
                "C3H8",
                "C4H10_n",
                "C4H10_iso",
                "C5H12_n",
                "C5H12_iso",
                "N2",
                "CO2",
                "H2O",
                "H2S",
                "He",
                "C2H4",
                "C3H6",
                "O2"};
        /// <summary>
        /// Set for the GPA 2145-03 option: the 2145-00 set without C2H4 and C3H6, thirteen ids.
        /// </summary>
        private string[] componentsGPA03 = new string[] {
                "CH4",
                "C2H6",
                "C3H8",
                "C4H10_n",
                "C4H10_iso",
                "C5H12_n",
                "C5H12_iso",
                "N2",
                "CO2",
                "H2O",
                "H2S",
                "He",
                "O2"};
        /// <summary>
        /// Four air compressibility values picked by ZairCompressibility. Index 0 serves the x/0
        /// reference options, 2 serves 60_60, 3 serves 25_20 and 20_20, and 1 is the fallback for
        /// everything else. Only RealRelativeDensity under the 2016 option reads the result,
        /// through the CompZair output.
        /// </summary>
        private double[] TabA4 = new double[] {
                (0.999419),
                (0.999595),
                (0.999601),
                (0.999645)};
        /// <summary>
        /// Per-standard molar mass of air, the divisor in IdealRelativeDensity, and air
        /// compressibility factors that RealRelativeDensity picks by reference option. The 1983 set
        /// has no 20 entry because the 1983 option offers no x/20 reference.
        /// </summary>
        private double ISO6976_83MassMoleAir = 28.9641;
        private double ISO6976_83CompFacAir0 = 0.99941;
        private double ISO6976_83CompFacAir15 = 0.99958;
        /// <summary>
        /// Gas constant and reference pressure in kPa for the ideal density M·p/(R·T) under the
        /// 1989 and 1995 options. ISO6976_95RefPress is also passed as piso to the user-condition
        /// conversions, whatever standard is selected.
        /// </summary>
        private double ISO6976_89GasConst = 8.31451;
        private double ISO6976_89MassMoleAir = 28.9626;
        private double ISO6976_89CompFacAir0 = 0.99941;
        private double ISO6976_89CompFacAir15 = 0.99958;
        private double ISO6976_89CompFacAir20 = 0.99963;
        private double ISO6976_89RefPress = 101.325;
        private double ISO6976_95GasConst = 8.31451;
        private double ISO6976_95MassMoleAir = 28.9626;
        private double ISO6976_95CompFacAir0 = 0.99941;
        private double ISO6976_95CompFacAir15 = 0.99958;
        private double ISO6976_95CompFacAir20 = 0.99963;
        private double ISO6976_95RefPress = 101.325;
        /// <summary>
        /// Air molar masses for the two GPA options, read only in IdealRelativeDensity.
        /// </summary>
        private double GPA2145_00MassMoleAir = 28.9625;
        private double GPA2145_03MassMoleAir = 28.959;
        /// <summary>
        /// Fills the base metadata from the constants above. Option groups, inputs and the rest are
        /// registered by the Init* overrides, not here.
        /// </summary>
        public C111()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // Parsing with a fixed en-GB culture instead of the current one keeps the day/month
            // order of the stored string the same on every machine.
            this.LastModified = System.DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }
        /// <summary>
        /// Registers seven option groups. In each Radio group exactly one entry is passed true as
        /// its first boolean argument. The selected entries drive ColumnName, RefTemp and the
        /// branches of every output method.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Std entries use the Iso/Gpa id constants. The code tests only these ids, so a label
            // can change without touching any calculation.
            Mitevik.Pelrevo.Calculation.OptionGroup optionGroup1 = this.AddOptionGroup(OptionGroupType.Radio, "Std", "Standard", true);
            optionGroup1.AddNamedOption(Iso697683, "ISO 6976:1983", true);
            optionGroup1.AddNamedOption(Iso697689, "ISO 6976:1989 (Draft)", false);
            optionGroup1.AddNamedOption(Iso697695, "ISO 6976:1995", false);
            optionGroup1.AddNamedOption(Gpa214500, "ISO 6976:1995/GPA 2145-00", false);
            optionGroup1.AddNamedOption(Gpa214503, "ISO 6976:1995/GPA 2145-03", false);
            optionGroup1.AddNamedOption(Iso697616, "ISO 6976:2016", false);
            // The tail choice decides which of C6H14_n to C10H22_n come from their own inputs and
            // which are split out of the C6+, C7+ or C9+ input; TailComponent and CompositionMole
            // follow it.
            Mitevik.Pelrevo.Calculation.OptionGroup optionGroup2 = this.AddOptionGroup(OptionGroupType.Radio, "Tails", "Hydrocarbon Tail", true);
            optionGroup2.AddNamedOption("NoTail", "No Tail", false, true);
            optionGroup2.AddNamedOption("C6Tail", "C6 Tail", true, true);
            optionGroup2.AddNamedOption("C7Tail", "C7 Tail", false, true);
            optionGroup2.AddNamedOption("C9Tail", "C9 Tail", false, true);
            // Ids name the combustion and metering temperatures as the labels do. RefTemp turns
            // the selected id into a metering temperature in kelvin, ColumnName turns it into
            // table column names, and InitActivations decides which ids each standard offers.
            Mitevik.Pelrevo.Calculation.OptionGroup optionGroup3 = this.AddOptionGroup(OptionGroupType.Radio, "RefTemp", "Reference Temperature (Combustion/Metering)", true);
            optionGroup3.AddNamedOption("25_0", "25/0", false, false);
            optionGroup3.AddNamedOption("15_0", "15/0", false, false);
            optionGroup3.AddNamedOption("0_0", "0/0", false, false);
            optionGroup3.AddNamedOption("15_15", "15/15", true, false);
            optionGroup3.AddNamedOption("25_20", "25/20", false, false);
            optionGroup3.AddNamedOption("20_20", "20/20", false, false);
            optionGroup3.AddNamedOption("25_15", "25/15", false, false);
            optionGroup3.AddNamedOption("60_60", "60/60", false, false);
            optionGroup3.AddNamedOption("User", "User entered reference conditions (ISO 13443)", false, false);
            // Chooses whether ComponentMolecularWeight reads a tabulated MW column (Rounded) or
            // sums atomic weights times atom counts (Full). The 2016 option always uses the table
            // and does not activate this group.
            Mitevik.Pelrevo.Calculation.OptionGroup optionGroup4 = this.AddOptionGroup(OptionGroupType.Radio, "MWCalc", "Molecular Weights", false);
            optionGroup4.AddOption("Rounded", true);
            optionGroup4.AddNamedOption("Full", "Full Precision", false);
            // Only the 1995 option activates this group and the next one. IdealCV reads
            // IdealCVmassMethod in its kg branch and IdealCVvolMethod in its m branch, and only
            // while that standard is selected.
            Mitevik.Pelrevo.Calculation.OptionGroup optionGroup5 = this.AddOptionGroup(OptionGroupType.Radio, "IdealCVmassMethod", "Ideal Gas Calorific Value (Mass) Method", false);
            optionGroup5.AddNamedOption("Definitive", "Definitive (Table 3)", true);
            optionGroup5.AddNamedOption("Alternative", "Alternative (Table 4)", false);
            Mitevik.Pelrevo.Calculation.OptionGroup optionGroup6 = this.AddOptionGroup(OptionGroupType.Radio, "IdealCVvolMethod", "Ideal Gas Calorific Value (Volumetric) Method", false);
            optionGroup6.AddNamedOption("Definitive", "Definitive (Table 3)", false, true);
            optionGroup6.AddNamedOption("Alternative", "Alternative (Table 5)", true, true);
            // A MultipleOption group, so both entries can be on at once. Under the 1995 and 2016
            // options, each entry gates the extended or refinery component inputs and
            // intermediates.
            Mitevik.Pelrevo.Calculation.OptionGroup optionGroup7 = this.AddOptionGroup(OptionGroupType.MultipleOption, "GasAnalysis", "Gas Analysis", false);
            optionGroup7.AddNamedOption("ExtendedAnalysis", "Extended Analysis", true);
            optionGroup7.AddNamedOption("RefineryTraceGases", "Refinery/Trace Gases", true);
        }
        /// <summary>
        /// Registers the component entries, the three plus-totals, the five tail split ratios and
        /// the user-condition inputs. Everything defaults to zero except the temperatures and
        /// pressures. Each loop pairs an id with the label at the same index, so an id array longer
        /// than its label array throws IndexOutOfRangeException.
        /// </summary>
        protected override void InitInputs()
        {
            for (int i = 0; i < this.allStandardIds.Length; i++)
            {
                this.AddInput("StandardAnalysis", "Standard Analysis", this.allStandardIds[i], this.allStandardDisplayNames[i], 0d, false, new UTFactor(), FactorUnits.Decimal);
            }
            // C6+, C7+ and C9+ each hold a combined amount for the normal alkanes from that carbon
            // number up. Only the one matching the selected tail is activated, and TailComponent
            // multiplies it by a normalised split.
            this.AddInput("StandardAnalysis", "Standard Analysis", "C6+", "C6+", 0d, false, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("StandardAnalysis", "Standard Analysis", "C7+", "C7+", 0d, false, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("StandardAnalysis", "Standard Analysis", "C9+", "C9+", 0d, false, new UTFactor(), FactorUnits.Decimal);
            for (int i = 0; i < this.allRefineryIds.Length; i++)
            {
                this.AddInput("RefineryTraceGases", "Refinery Trace Gases", this.allRefineryIds[i], this.allRefineryDisplayNames[i], 0d, false, new UTFactor(), FactorUnits.Decimal);
            }
            for (int i = 0; i < this.allExtendedIds.Length; i++)
            {
                this.AddInput("ExtendedAnalysis", "Extended Analysis", this.allExtendedIds[i], this.allExtendedDisplayNames[i], 0d, false, new UTFactor(), FactorUnits.Decimal);
            }
            // Raw split ratios, which need not sum to one: TailMole totals them and each CnTailN
            // intermediate divides by that total.
            this.AddInput("HydrocarbonTail", "Hydrocarbon Tail", "C6Tail", "C6 Split", 0d, false, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("HydrocarbonTail", "Hydrocarbon Tail", "C7Tail", "C7 Split", 0d, false, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("HydrocarbonTail", "Hydrocarbon Tail", "C8Tail", "C8 Split", 0d, false, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("HydrocarbonTail", "Hydrocarbon Tail", "C9Tail", "C9 Split", 0d, false, new UTFactor(), FactorUnits.Decimal);
            this.AddInput("HydrocarbonTail", "Hydrocarbon Tail", "C10Tail", "C10 Split", 0d, false, new UTFactor(), FactorUnits.Decimal);
            // User-condition temperatures. The valid range is given in kelvin while the default is
            // entered in Celsius; 25 °C and 15 °C both fall inside 270–300 K.
            this.AddInput("Inputs", "T1", "Combustion temperature", 25d, false, new UTTemperature(), TemperatureUnits.Celcius).ValidRange = (new Range(TemperatureUnits.Kelvin, 270, 300));
            this.AddInput("Inputs", "T2", "Metering temperature", 15d, false, new UTTemperature(), TemperatureUnits.Celcius).ValidRange = (new Range(TemperatureUnits.Kelvin, 270, 300));
            // Metering pressure for the user-condition conversions, limited to 95–105 kPa.
            // BasePress on the next line, limited to 90–110 kPa, is the pressure the 2016 density,
            // volumetric calorific value and compressibility formulas use.
            this.AddInput("Inputs", "P2", "Metering pressure", 101.325, false, new UTPressure(), PressureUnits.kPa).ValidRange = (new Range(PressureUnits.kPa, 95, 105));
            this.AddInput("Inputs", "BasePress", "Base pressure", 101.325, false, new UTPressure(), PressureUnits.kPa).ValidRange = (new Range(PressureUnits.kPa, 90, 110));
        }
        /// <summary>
        /// Constants are exposed as lambdas, so every read calls for the current value. Carbon,
        /// nitrogen, sulphur and helium each have a second 2016 entry. InitActivations switches on
        /// the plain ones for the older options and the 2016 ones for the 2016 option.
        /// ComponentMolecularWeight reads the plain ids in its Full branch, which the 2016 option
        /// never takes.
        /// </summary>
        protected override void InitConstants()
        {
            this.AddConstant("MW", "Atomic Weight", "C_MW", "Carbon", () => 0.012010999999999999, false, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "C_MW2016", "Carbon", () => 0.0120107, false, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "H_MW", "Hydrogen", () => 0.0010079400000000001, true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "O_MW", "Oxygen", () => 0.0159994, true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "N_MW", "Nitrogen", () => 0.01400674, true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "N_MW2016", "Nitrogen", () => 0.0140067, true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "S_MW", "Sulphur", () => 0.032066000000000004, false, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "S_MW2016", "Sulphur", () => 0.032064999999999996, false, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "He_MW", "Helium", () => 0.0040026, false, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "He_MW2016", "Helium", () => 0.004002602, false, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "Ne_MW", "Neon", () => 0.020179700000000002, true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "Ar_MW", "Argon", () => 0.039948, true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "Kr_MW", "Krypton", () => 0.0838, false, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("MW", "Atomic Weight", "Xe_MW", "Xenon", () => 0.13129, false, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            // R is the 2016 gas constant. IdealStandardDensity and the 2016 volumetric IdealCV
            // branch both use M·p/(R·T) with it.
            this.AddConstant("GasConstant", "Gas Constant", "R", "R", () => 8.3144621, false, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
            // Mair is the 2016 divisor for relative density. pISO is the pressure against which
            // CompressibilityFactor scales BasePress under the 2016 option.
            this.AddConstant("MWAir", "Molar Mass", "Mair", "Air", () => 0.028965460000000002, false, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddConstant("2016Constants", "pISO", () => 101.325, false, new UTPressure(), PressureUnits.kPa);
            this.AddConstant("2016Constants", "TISO", () => 288.15, false, new UTTemperature(), TemperatureUnits.Kelvin);
        }

        /// <summary>
        /// Intermediates turn raw entries into the mole fractions that every output works from.
        /// Each loop declares its Input local inside the loop body, so each lambda captures its own
        /// component rather than the last one. Every component intermediate divides by
        /// CompositionMolePcnt, which is built from raw inputs only, so it does not depend on the
        /// fractions it divides.
        /// </summary>
        protected override void InitIntermediates()
        {
            for (int i = 0; i < this.allStandardIds.Length; i++)
            {
                Input StandardInput = this.GetInput(this.allStandardIds[i]);
                // Standard components go through TailComponent so that C6 to C10 alkanes can come
                // from a tail split. Every other standard id there reduces to its input over the
                // raw total.
                this.AddIntermediate("StandardAnalysis", "Standard Analysis", this.allStandardIds[i], this.allStandardDisplayNames[i], () => TailComponent(StandardInput.Id), false, new UTFactor(), FactorUnits.Decimal);
            }
            for (int i = 0; i < this.allRefineryIds.Length; i++)
            {
                Input RefineryInput = this.GetInput(this.allRefineryIds[i]);
                // Refinery and extended fractions are simply input over the raw total; for
                // example, 0.5 entered with a total of 100 gives 0.005.
                this.AddIntermediate("RefineryTraceGases", "Refinery Trace Gases", this.allRefineryIds[i], this.allRefineryDisplayNames[i], () => RefineryInput.InputUnit / GetIntermediate("CompositionMolePcnt").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
            }
            for (int i = 0; i < this.allExtendedIds.Length; i++)
            {
                Input ExtendedInput = this.GetInput(this.allExtendedIds[i]);
                this.AddIntermediate("ExtendedAnalysis", "Extended Analysis", this.allExtendedIds[i], this.allExtendedDisplayNames[i], () => ExtendedInput.InputUnit / GetIntermediate("CompositionMolePcnt").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
            }
            // Raw total of the active entries, the divisor for every fraction above.
            this.AddIntermediate("ComponentTotals", "Component Totals", "CompositionMolePcnt", "Composition Mole", () => this.CompositionMole(), true, new UTFactor(), FactorUnits.Decimal);
            // Sum of the fractions. It comes to 1, up to rounding, when the raw total is nonzero
            // and, with a tail selected, the split total is nonzero too, so it serves as a check
            // on the normalisation.
            this.AddIntermediate("ComponentTotals", "Component Totals", "CompositionMolePcntNorm", "Normailsed Composition Mole", () => this.NormalisedCompositionMole(), true, new UTFactor(), FactorUnits.Decimal);
            // Sum of the active hydrocarbon fractions, taken from HydroCarbonComponents.
            this.AddIntermediate("ComponentTotals", "Component Totals", "HydrocarbonTotal", "Hydrocarbon Total", () => this.HydrocarbonTotal(), true, new UTFactor(), FactorUnits.Decimal);
            // TailMolePcnt totals the raw splits of the selected tail. TailMolePcntNorm totals
            // their normalised forms, which gives 1 whenever the raw total is nonzero.
            this.AddIntermediate("ComponentTotals", "Component Totals", "TailMolePcnt", "Tail Mole", () => this.TailMole(), false, new UTFactor(), FactorUnits.Decimal);
            this.AddIntermediate("ComponentTotals", "Component Totals", "TailMolePcntNorm", "Normalised Tail Mole", () => this.NormalisedTailMole(), false, new UTFactor(), FactorUnits.Decimal);
            // Each split over the raw split total. For example, C9Tail with splits 3 and 1 gives
            // TailMole 4, C9TailN 0.75 and C10TailN 0.25.
            this.AddIntermediate("NormalisedHydrocarbonTail", "Normalised Hydrocarbon Tail", "C6TailN", "C6 Split", () => GetInput("C6Tail").InputUnit / GetIntermediate("TailMolePcnt").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
            this.AddIntermediate("NormalisedHydrocarbonTail", "Normalised Hydrocarbon Tail", "C7TailN", "C7 Split", () => GetInput("C7Tail").InputUnit / GetIntermediate("TailMolePcnt").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
            this.AddIntermediate("NormalisedHydrocarbonTail", "Normalised Hydrocarbon Tail", "C8TailN", "C8 Split", () => GetInput("C8Tail").InputUnit / GetIntermediate("TailMolePcnt").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
            this.AddIntermediate("NormalisedHydrocarbonTail", "Normalised Hydrocarbon Tail", "C9TailN", "C9 Split", () => GetInput("C9Tail").InputUnit / GetIntermediate("TailMolePcnt").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
            this.AddIntermediate("NormalisedHydrocarbonTail", "Normalised Hydrocarbon Tail", "C10TailN", "C10 Split", () => GetInput("C10Tail").InputUnit / GetIntermediate("TailMolePcnt").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);

        }

        /// <summary>
        /// Outputs are delegates evaluated on demand, and many read other outputs through
        /// GetOutput, forming a chain. CompMW and CompFact feed the densities, ideal calorific
        /// values feed the real ones, and both feed the Wobbe indices and the User* outputs. Output
        /// ids are the strings the other methods look up, so renaming one breaks every GetOutput
        /// that names it.
        /// </summary>
        protected override void InitOutputs()
        {
            this.AddOutput("Default", "CompMW", "Molecular Weight", new Func<double>(this.MolecularWeight), false, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddOutput("Default", "CompFact", "Compressibility Factor", new Func<double>(this.CompressibilityFactor), false, new UTFactor(), FactorUnits.Decimal);
            this.AddOutput("Default", "CompZair", "Compressibility of air at metering reference conditions", new Func<double>(this.ZairCompressibility), false, new UTFactor(), FactorUnits.Decimal);
            this.AddOutput("Ideal", "IdealDensSC", "Standard Density", new Func<double>(IdealStandardDensity), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            this.AddOutput("Ideal", "IdealRD", "Relative Density", new Func<double>(IdealRelativeDensity), false, new UTFactor(), FactorUnits.Decimal);
            // IdealCV and RealCV take a basis (m, kg or mol) and a superior flag. ColumnName
            // builds its key from them; for example, (kg, false) reads the CVIkg column.
            this.AddOutput("Ideal", "IdealCVSm", "Calorific Value (Superior)", new Func<double>(() => IdealCV("m", true)), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Ideal", "IdealCVSkg", "Calorific Value (Superior)", new Func<double>(() => IdealCV("kg", true)), false, new UTEnergyPerMass(), EnergyPerMassUnits.JperKg);
            this.AddOutput("Ideal", "IdealCVSmol", "Calorific Value (Superior)", new Func<double>(() => IdealCV("mol", true)), false, new UTEnergyPerMole(), EnergyPerMoleUnits.Jpermol);
            this.AddOutput("Ideal", "IdealCVIm", "Calorific Value (Inferior)", new Func<double>(() => IdealCV("m", false)), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Ideal", "IdealCVIkg", "Calorific Value (Inferior)", new Func<double>(() => IdealCV("kg", false)), false, new UTEnergyPerMass(), EnergyPerMassUnits.JperKg);
            this.AddOutput("Ideal", "IdealCVImol", "Calorific Value (Inferior)", new Func<double>(() => IdealCV("mol", false)), false, new UTEnergyPerMole(), EnergyPerMoleUnits.Jpermol);
            // Wobbe index = volumetric CV / √RD; for example, 37.7e6 and RD 0.5539 give 37.7e6 /
            // 0.74424 ≈ 50.66e6. The 2016 pair on the next lines is computed the same way but
            // registered separately so the 2016 option can switch it, and its net form uses the
            // inferior CV.
            this.AddOutput("Ideal", "IdealWI", "Wobbe Index (Superior)", new Func<double>(() => GetOutput("IdealCVSm").OutputUnit / Math.Sqrt(GetOutput("IdealRD").OutputUnit)), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Ideal", "2016IdealWIGross", "Wobbe Index (Superior)", new Func<double>(() => GetOutput("IdealCVSm").OutputUnit / Math.Sqrt(GetOutput("IdealRD").OutputUnit)), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Ideal", "2016IdealWINet", "Wobbe Index (Inferior)", new Func<double>(() => GetOutput("IdealCVIm").OutputUnit / Math.Sqrt(GetOutput("IdealRD").OutputUnit)), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            // Real standard density is the ideal density over the compressibility factor; for
            // example, 0.6785 / 0.998 ≈ 0.6799.
            this.AddOutput("Real", "RealDensSC", "Standard Density", new Func<double>(() => GetOutput("IdealDensSC").OutputUnit / GetOutput("CompFact").OutputUnit), false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Real relative density needs both CompFact and, under the 2016 option, CompZair, so
            // those outputs must stay activated wherever this one is.
            this.AddOutput("Real", "RealRD", "Relative Density", new Func<double>(this.RealRelativeDensity), false, new UTFactor(), FactorUnits.Decimal);
            // Real volumetric values are divided by CompFact, while the kg and mol forms pass the
            // ideal value through unchanged; see RealCV.
            this.AddOutput("Real", "RealCVSm", "Calorific Value (Superior)", new Func<double>(() => RealCV("m", true)), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Real", "RealCVSkg", "Calorific Value (Superior)", new Func<double>(() => RealCV("kg", true)), false, new UTEnergyPerMass(), EnergyPerMassUnits.JperKg);
            this.AddOutput("Real", "RealCVSmol", "Calorific Value (Superior)", new Func<double>(() => RealCV("mol", true)), false, new UTEnergyPerMole(), EnergyPerMoleUnits.Jpermol);
            this.AddOutput("Real", "RealCVIm", "Calorific Value (Inferior)", new Func<double>(() => RealCV("m", false)), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Real", "RealCVIkg", "Calorific Value (Inferior)", new Func<double>(() => RealCV("kg", false)), false, new UTEnergyPerMass(), EnergyPerMassUnits.JperKg);
            this.AddOutput("Real", "RealCVImol", "Calorific Value (Inferior)", new Func<double>(() => RealCV("mol", false)), false, new UTEnergyPerMole(), EnergyPerMoleUnits.Jpermol);
            this.AddOutput("Real", "RealWI", "Wobbe Index (Superior)", new Func<double>(() => GetOutput("RealCVSm").OutputUnit / Math.Sqrt(GetOutput("RealRD").OutputUnit)), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Real", "2016RealWIGross", "Wobbe Index (Superior)", new Func<double>(() => GetOutput("RealCVSm").OutputUnit / Math.Sqrt(GetOutput("RealRD").OutputUnit)), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Real", "2016RealWINet", "Wobbe Index (Inferior)", new Func<double>(() => GetOutput("RealCVIm").OutputUnit / Math.Sqrt(GetOutput("RealRD").OutputUnit)), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            // UserCompMW and UserIdealRD reuse the base values unchanged. The other User* outputs
            // each take one index of a freshly computed array, and each delegate recomputes the
            // whole array. The index positions here must therefore match the order in which
            // Output1, Output2 and Output3 return their values.
            this.AddOutput("Outputs", "UserCompMW", "Molecular Weight", () => GetOutput("CompMW").OutputUnit, false, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
            this.AddOutput("Outputs", "UserCompFact", "Compressibility Factor", () => (CalculateUserOutputs())[0], false, new UTFactor(), FactorUnits.Decimal);
            this.AddOutput("Ideal", "UserIdealDensSC", "Standard Density", () => (CalculateUserOutputs())[1], false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            this.AddOutput("Ideal", "UserIdealRD", "Relative Density", () => GetOutput("IdealRD").OutputUnit, false, new UTFactor(), FactorUnits.Decimal);
            this.AddOutput("Ideal", "UserIdealCVSm", "Calorific Value (Superior)", () => (CalculateUserIdeals())[0], false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Ideal", "UserIdealCVSkg", "Calorific Value (Superior)", () => (CalculateUserIdeals())[1], false, new UTEnergyPerMass(), EnergyPerMassUnits.JperKg);
            this.AddOutput("Ideal", "UserIdealCVSmol", "Calorific Value (Superior)", () => (CalculateUserIdeals())[2], false, new UTEnergyPerMole(), EnergyPerMoleUnits.Jpermol);
            this.AddOutput("Ideal", "UserIdealCVIm", "Calorific Value (Inferior)", () => (CalculateUserIdeals())[3], false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Ideal", "UserIdealCVIkg", "Calorific Value (Inferior)", () => (CalculateUserIdeals())[4], false, new UTEnergyPerMass(), EnergyPerMassUnits.JperKg);
            this.AddOutput("Ideal", "UserIdealCVImol", "Calorific Value (Inferior)", () => (CalculateUserIdeals())[5], false, new UTEnergyPerMole(), EnergyPerMoleUnits.Jpermol);
            this.AddOutput("Ideal", "UserIdealWI", "Wobbe Index (Superior)", () => (CalculateUserIdeals())[6], false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Real", "UserRealDensSC", "Standard Density", () => (CalculateUserOutputs())[2], false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            this.AddOutput("Real", "UserRealRD", "Relative Density", () => (CalculateUserOutputs())[3], false, new UTFactor(), FactorUnits.Decimal);
            this.AddOutput("Real", "UserRealCVSm", "Calorific Value (Superior)", () => (CalculateUserReals())[0], false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Real", "UserRealCVSkg", "Calorific Value (Superior)", () => (CalculateUserReals())[1], false, new UTEnergyPerMass(), EnergyPerMassUnits.JperKg);
            this.AddOutput("Real", "UserRealCVSmol", "Calorific Value (Superior)", () => (CalculateUserReals())[2], false, new UTEnergyPerMole(), EnergyPerMoleUnits.Jpermol);
            this.AddOutput("Real", "UserRealCVIm", "Calorific Value (Inferior)", () => (CalculateUserReals())[3], false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
            this.AddOutput("Real", "UserRealCVIkg", "Calorific Value (Inferior)", () => (CalculateUserReals())[4], false, new UTEnergyPerMass(), EnergyPerMassUnits.JperKg);
            this.AddOutput("Real", "UserRealCVImol", "Calorific Value (Inferior)", () => (CalculateUserReals())[5], false, new UTEnergyPerMole(), EnergyPerMoleUnits.Jpermol);
            this.AddOutput("Real", "UserRealWI", "Wobbe Index (Superior)", () => (CalculateUserReals())[6], false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Jperm3);
        }

        /// <summary>
        /// Declares which inputs, intermediates, outputs, constants and sub-options each option
        /// brings into play. Single-argument Activates calls list what an option switches on. The
        /// two-argument form pairs an item with a second option, which the 1995 and 2016 blocks use
        /// to list each output once per reference option they offer. ActiveComponents reads
        /// IsActive on intermediates, so these tables decide which components enter every sum.
        /// </summary>
        protected override void InitActivations()
        {
            // 1983 block: nine components, four reference options, and only the volumetric
            // calorific value and density outputs. No per-kg or per-mol outputs are listed, and
            // ColumnName likewise gives the 1983 option no CVSmol or CVSkg columns.
            Option option = GetOptionGroup("Std").GetOption(Iso697683);

            foreach (var component in components83)
            {
                option.Activates(GetInput(component));
                option.Activates(GetIntermediate(component));
            }

            option.Activates(GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOptionGroup("MWCalc"));

            option.Activates(GetOutput("IdealDensSC"));
            option.Activates(GetOutput("RealDensSC"));
            option.Activates(GetOutput("RealRD"));
            option.Activates(GetOutput("RealWI"));
            option.Activates(GetOutput("CompMW"));
            option.Activates(GetOutput("CompFact"));
            option.Activates(GetOutput("IdealRD"));
            option.Activates(GetOutput("IdealCVSm"));
            option.Activates(GetOutput("IdealCVIm"));
            option.Activates(GetOutput("IdealWI"));
            option.Activates(GetOutput("RealCVSm"));
            option.Activates(GetOutput("RealCVIm"));
            option.Activates(GetConstant("Kr_MW"));
            option.Activates(GetConstant("Xe_MW"));
            option.Activates(GetConstant("C_MW"));
            option.Activates(GetConstant("N_MW"));
            option.Activates(GetConstant("S_MW"));
            option.Activates(GetConstant("He_MW"));

            // 1989 block: the same nine components as 1983, plus the 25_20 reference option and
            // the per-kg and per-mol calorific values, for which ColumnName supplies 1989 columns.
            option = GetOptionGroup("Std").GetOption(Iso697689);

            foreach (var component in components89)
            {
                option.Activates(GetInput(component));
                option.Activates(GetIntermediate(component));
            }

            option.Activates(GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOptionGroup("MWCalc"));
            option.Activates(GetOutput("IdealDensSC"));
            option.Activates(GetOutput("IdealCVSkg"));
            option.Activates(GetOutput("IdealCVIkg"));
            option.Activates(GetOutput("IdealCVSmol"));
            option.Activates(GetOutput("IdealCVImol"));
            option.Activates(GetOutput("RealDensSC"));
            option.Activates(GetOutput("RealRD"));
            option.Activates(GetOutput("RealCVSkg"));
            option.Activates(GetOutput("RealCVIkg"));
            option.Activates(GetOutput("RealCVSmol"));
            option.Activates(GetOutput("RealCVImol"));
            option.Activates(GetOutput("RealWI"));
            option.Activates(GetOutput("CompMW"));
            option.Activates(GetOutput("CompFact"));
            option.Activates(GetOutput("IdealRD"));
            option.Activates(GetOutput("IdealCVSm"));
            option.Activates(GetOutput("IdealCVIm"));
            option.Activates(GetOutput("IdealWI"));
            option.Activates(GetOutput("RealCVSm"));
            option.Activates(GetOutput("RealCVIm"));
            option.Activates(GetConstant("Kr_MW"));
            option.Activates(GetConstant("Xe_MW"));
            option.Activates(GetConstant("C_MW"));
            option.Activates(GetConstant("S_MW"));
            option.Activates(GetConstant("He_MW"));

            // 1995 block: activates the two ideal-CV method groups, GasAnalysis and MWCalc, the
            // ten components95, seven fixed reference options plus User, and then lists every
            // output once per fixed reference option.
            option = GetOptionGroup("Std").GetOption(Iso697695);
            option.Activates(GetOptionGroup("IdealCVmassMethod"));
            option.Activates(GetOptionGroup("IdealCVvolMethod"));
            option.Activates(GetOptionGroup("GasAnalysis"));
            option.Activates(GetOptionGroup("MWCalc"));

            foreach (var component in components95)
            {
                option.Activates(GetInput(component));
                option.Activates(GetIntermediate(component));
            }

            option.Activates(GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("User"));

            option.Activates(GetConstant("Kr_MW"));
            option.Activates(GetConstant("Xe_MW"));
            option.Activates(GetConstant("C_MW"));
            option.Activates(GetConstant("N_MW"));
            option.Activates(GetConstant("S_MW"));
            option.Activates(GetConstant("He_MW"));

            // Twenty outputs per reference option, repeated for each of the seven fixed options.
            // Adding an output to the 1995 standard means adding it to every one of these runs.
            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealWI"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealWI"), GetOptionGroup("RefTemp").GetOption("25_0"));

            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealWI"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealWI"), GetOptionGroup("RefTemp").GetOption("15_0"));

            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealWI"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealWI"), GetOptionGroup("RefTemp").GetOption("0_0"));

            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealWI"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealWI"), GetOptionGroup("RefTemp").GetOption("15_15"));

            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealWI"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealWI"), GetOptionGroup("RefTemp").GetOption("25_20"));

            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealWI"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealWI"), GetOptionGroup("RefTemp").GetOption("20_20"));

            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealWI"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealWI"), GetOptionGroup("RefTemp").GetOption("25_15"));

            // Under 1995, extended components also depend on the ExtendedAnalysis option and
            // refinery ones on RefineryTraceGases; all 23 refinery ids are used here.
            foreach (var component in ExtendedIds95)
            {
                option.Activates(GetInput(component), GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis"));
                option.Activates(GetIntermediate(component), GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis"));
            }

            foreach (var component in allRefineryIds)
            {
                option.Activates(GetInput(component), GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases"));
                option.Activates(GetIntermediate(component), GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases"));
            }

            // 2016 block: its own gas constant, air molar mass and 2016 atomic weights, no MWCalc
            // group, and nine reference options including 60_60 and User. Its per-reference
            // listings add BasePress, CompZair and the 2016 Wobbe outputs in place of IdealWI and
            // RealWI.
            option = GetOptionGroup("Std").GetOption(Iso697616);

            option.Activates(GetOptionGroup("GasAnalysis"));
            option.Activates(GetConstant("R"));
            option.Activates(GetConstant("Mair"));
            option.Activates(GetConstant("C_MW2016"));
            option.Activates(GetConstant("N_MW2016"));
            option.Activates(GetConstant("S_MW2016"));
            option.Activates(GetConstant("He_MW2016"));

            foreach (var component in components16)
            {
                option.Activates(GetInput(component));
                option.Activates(GetIntermediate(component));
            }

            option.Activates(GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOptionGroup("RefTemp").GetOption("User"));

            // Uses all 25 extended ids, unlike the 20 of ExtendedIds95, together with the shorter
            // RefineryIds16 list.
            foreach (var component in allExtendedIds)
            {
                option.Activates(GetInput(component), GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis"));
                option.Activates(GetIntermediate(component), GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis"));
            }

            foreach (var component in RefineryIds16)
            {
                option.Activates(GetInput(component), GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases"));
                option.Activates(GetIntermediate(component), GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases"));
            }

            // BasePress matters only under the 2016 option, where IdealStandardDensity,
            // CompressibilityFactor and the volumetric IdealCV read it, so only this block
            // activates it.
            option.Activates(GetInput("BasePress"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("CompZair"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("2016IdealWIGross"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("2016IdealWINet"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("2016RealWIGross"), GetOptionGroup("RefTemp").GetOption("25_0"));
            option.Activates(GetOutput("2016RealWINet"), GetOptionGroup("RefTemp").GetOption("25_0"));

            option.Activates(GetInput("BasePress"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("CompZair"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("2016IdealWIGross"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("2016IdealWINet"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("2016RealWIGross"), GetOptionGroup("RefTemp").GetOption("15_0"));
            option.Activates(GetOutput("2016RealWINet"), GetOptionGroup("RefTemp").GetOption("15_0"));

            option.Activates(GetInput("BasePress"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("CompZair"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("2016IdealWIGross"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("2016IdealWINet"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("2016RealWIGross"), GetOptionGroup("RefTemp").GetOption("0_0"));
            option.Activates(GetOutput("2016RealWINet"), GetOptionGroup("RefTemp").GetOption("0_0"));

            option.Activates(GetInput("BasePress"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("CompZair"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("2016IdealWIGross"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("2016IdealWINet"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("2016RealWIGross"), GetOptionGroup("RefTemp").GetOption("15_15"));
            option.Activates(GetOutput("2016RealWINet"), GetOptionGroup("RefTemp").GetOption("15_15"));

            option.Activates(GetInput("BasePress"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("CompZair"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("2016IdealWIGross"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("2016IdealWINet"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("2016RealWIGross"), GetOptionGroup("RefTemp").GetOption("25_20"));
            option.Activates(GetOutput("2016RealWINet"), GetOptionGroup("RefTemp").GetOption("25_20"));

            option.Activates(GetInput("BasePress"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("CompZair"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("2016IdealWIGross"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("2016IdealWINet"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("2016RealWIGross"), GetOptionGroup("RefTemp").GetOption("20_20"));
            option.Activates(GetOutput("2016RealWINet"), GetOptionGroup("RefTemp").GetOption("20_20"));

            option.Activates(GetInput("BasePress"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("CompZair"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("2016IdealWIGross"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("2016IdealWINet"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("2016RealWIGross"), GetOptionGroup("RefTemp").GetOption("25_15"));
            option.Activates(GetOutput("2016RealWINet"), GetOptionGroup("RefTemp").GetOption("25_15"));

            option.Activates(GetInput("BasePress"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("CompMW"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("CompFact"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("CompZair"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("IdealDensSC"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("IdealRD"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("IdealCVSm"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("IdealCVSkg"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("IdealCVSmol"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("IdealCVIm"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("IdealCVIkg"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("IdealCVImol"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("2016IdealWIGross"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("2016IdealWINet"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("RealDensSC"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("RealRD"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("RealCVSm"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("RealCVSkg"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("RealCVSmol"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("RealCVIm"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("RealCVIkg"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("RealCVImol"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("2016RealWIGross"), GetOptionGroup("RefTemp").GetOption("60_60"));
            option.Activates(GetOutput("2016RealWINet"), GetOptionGroup("RefTemp").GetOption("60_60"));


            // GPA 2145-00 block: fifteen components, MWCalc, and superior per-kg and per-mol
            // outputs. It lists no inferior per-kg or per-mol outputs and no IdealDensSC, and
            // IdealStandardDensity returns 0 for this standard in any case.
            option = GetOptionGroup("Std").GetOption(Gpa214500);

            foreach (var component in componentsGPA00)
            {
                option.Activates(GetInput(component));
                option.Activates(GetIntermediate(component));
            }

            option.Activates(GetOptionGroup("RefTemp").GetOption("15_15"));
            // Each GPA option offers and sets only 15_15. ColumnName fills GPA column names only
            // under 15_15, so any other selection would leave them empty and every table read at
            // zero.
            option.SetsOption(GetOptionGroup("RefTemp").GetOption("15_15"), true);
            option.Activates(GetOptionGroup("MWCalc"));

            option.Activates(GetOutput("IdealCVSkg"));
            option.Activates(GetOutput("RealCVSkg"));
            option.Activates(GetOutput("IdealCVSmol"));
            option.Activates(GetOutput("RealCVSmol"));
            option.Activates(GetOutput("CompMW"));
            option.Activates(GetOutput("CompFact"));
            option.Activates(GetOutput("IdealRD"));
            option.Activates(GetOutput("IdealCVSm"));
            option.Activates(GetOutput("IdealCVIm"));
            option.Activates(GetOutput("IdealWI"));
            option.Activates(GetOutput("RealCVSm"));
            option.Activates(GetOutput("RealCVIm"));

            option.Activates(GetConstant("Kr_MW"));
            option.Activates(GetConstant("Xe_MW"));
            option.Activates(GetConstant("C_MW"));
            option.Activates(GetConstant("N_MW"));
            option.Activates(GetConstant("S_MW"));
            option.Activates(GetConstant("He_MW"));

            option = GetOptionGroup("Std").GetOption(Gpa214503);

            option.Activates(GetConstant("Kr_MW"));
            option.Activates(GetConstant("Xe_MW"));
            option.Activates(GetConstant("C_MW"));
            option.Activates(GetConstant("N_MW"));
            option.Activates(GetConstant("S_MW"));
            option.Activates(GetConstant("He_MW"));

            foreach (var component in componentsGPA03)
            {
                option.Activates(GetInput(component));
                option.Activates(GetIntermediate(component));
            }

            option.Activates(GetOptionGroup("RefTemp").GetOption("15_15"));
            // GPA 2145-03 offers only 15/15, so it also selects it.
            option.SetsOption(GetOptionGroup("RefTemp").GetOption("15_15"), true);
            option.Activates(GetOptionGroup("MWCalc"));

            option.Activates(GetOutput("IdealCVSkg"));
            option.Activates(GetOutput("RealCVSkg"));
            option.Activates(GetOutput("IdealCVSmol"));
            option.Activates(GetOutput("RealCVSmol"));
            option.Activates(GetOutput("CompMW"));
            option.Activates(GetOutput("CompFact"));
            option.Activates(GetOutput("IdealRD"));
            option.Activates(GetOutput("IdealCVSm"));
            option.Activates(GetOutput("IdealCVIm"));
            option.Activates(GetOutput("IdealWI"));
            option.Activates(GetOutput("RealCVSm"));
            option.Activates(GetOutput("RealCVIm"));

            // NoTail: every C6 to C10 alkane is entered individually, so their inputs and
            // intermediates are on and no plus-total or split is.
            option = GetOptionGroup("Tails").GetOption("NoTail");
            option.Activates(GetInput("C6H14_n"));
            option.Activates(GetInput("C7H16_n"));
            option.Activates(GetInput("C8H18_n"));
            option.Activates(GetInput("C9H20_n"));
            option.Activates(GetInput("C10H22_n"));
            option.Activates(GetIntermediate("C6H14_n"));
            option.Activates(GetIntermediate("C7H16_n"));
            option.Activates(GetIntermediate("C8H18_n"));
            option.Activates(GetIntermediate("C9H20_n"));
            option.Activates(GetIntermediate("C10H22_n"));

            // C6Tail: the C6+ total and all five splits replace the individual C6 to C10 inputs.
            // The intermediates stay on, so the split-out fractions still enter ActiveComponents.
            option = GetOptionGroup("Tails").GetOption("C6Tail");
            option.Activates(GetIntermediate("TailMolePcnt"));
            option.Activates(GetIntermediate("TailMolePcntNorm"));
            option.Activates(GetInput("C6+"));
            option.Activates(GetInput("C6Tail"));
            option.Activates(GetInput("C7Tail"));
            option.Activates(GetInput("C8Tail"));
            option.Activates(GetInput("C9Tail"));
            option.Activates(GetInput("C10Tail"));
            option.Activates(GetIntermediate("C6TailN"));
            option.Activates(GetIntermediate("C7TailN"));
            option.Activates(GetIntermediate("C8TailN"));
            option.Activates(GetIntermediate("C9TailN"));
            option.Activates(GetIntermediate("C10TailN"));
            option.Activates(GetIntermediate("C6H14_n"));
            option.Activates(GetIntermediate("C7H16_n"));
            option.Activates(GetIntermediate("C8H18_n"));
            option.Activates(GetIntermediate("C9H20_n"));
            option.Activates(GetIntermediate("C10H22_n"));

            // C7Tail: C6H14_n stays an individual input while C7+ and the C7 to C10 splits cover
            // the rest.
            option = GetOptionGroup("Tails").GetOption("C7Tail");
            option.Activates(GetIntermediate("TailMolePcnt"));
            option.Activates(GetIntermediate("TailMolePcntNorm"));
            option.Activates(GetInput("C6H14_n"));
            option.Activates(GetInput("C7+"));
            option.Activates(GetInput("C7Tail"));
            option.Activates(GetInput("C8Tail"));
            option.Activates(GetInput("C9Tail"));
            option.Activates(GetInput("C10Tail"));
            option.Activates(GetIntermediate("C7TailN"));
            option.Activates(GetIntermediate("C8TailN"));
            option.Activates(GetIntermediate("C9TailN"));
            option.Activates(GetIntermediate("C10TailN"));
            option.Activates(GetIntermediate("C6H14_n"));
            option.Activates(GetIntermediate("C7H16_n"));
            option.Activates(GetIntermediate("C8H18_n"));
            option.Activates(GetIntermediate("C9H20_n"));
            option.Activates(GetIntermediate("C10H22_n"));

            // C9Tail: C6 to C8 are entered individually, and C9+ is split between C9 and C10 only.
            option = GetOptionGroup("Tails").GetOption("C9Tail");
            option.Activates(GetIntermediate("TailMolePcnt"));
            option.Activates(GetIntermediate("TailMolePcntNorm"));
            option.Activates(GetInput("C6H14_n"));
            option.Activates(GetInput("C7H16_n"));
            option.Activates(GetInput("C8H18_n"));
            option.Activates(GetInput("C9+"));
            option.Activates(GetInput("C9Tail"));
            option.Activates(GetInput("C10Tail"));
            option.Activates(GetIntermediate("C9TailN"));
            option.Activates(GetIntermediate("C10TailN"));
            option.Activates(GetIntermediate("C6H14_n"));
            option.Activates(GetIntermediate("C7H16_n"));
            option.Activates(GetIntermediate("C8H18_n"));
            option.Activates(GetIntermediate("C9H20_n"));
            option.Activates(GetIntermediate("C10H22_n"));

            // The User reference option activates T1, T2 and P2 and the User* outputs, which
            // convert the results computed at RefTemp's User value of 288.15 K to those
            // conditions.
            option = GetOptionGroup("RefTemp").GetOption("User");
            option.Activates(GetInput("T1"));
            option.Activates(GetInput("T2"));
            option.Activates(GetInput("P2"));
            option.Activates(GetOutput("UserCompMW"));
            option.Activates(GetOutput("UserCompFact"));
            option.Activates(GetOutput("UserIdealDensSC"));
            option.Activates(GetOutput("UserIdealRD"));
            option.Activates(GetOutput("UserIdealCVSm"));
            option.Activates(GetOutput("UserIdealCVSkg"));
            option.Activates(GetOutput("UserIdealCVSmol"));
            option.Activates(GetOutput("UserIdealCVIm"));
            option.Activates(GetOutput("UserIdealCVIkg"));
            option.Activates(GetOutput("UserIdealCVImol"));
            option.Activates(GetOutput("UserIdealWI"));
            option.Activates(GetOutput("UserRealDensSC"));
            option.Activates(GetOutput("UserRealRD"));
            option.Activates(GetOutput("UserRealCVSm"));
            option.Activates(GetOutput("UserRealCVSkg"));
            option.Activates(GetOutput("UserRealCVSmol"));
            option.Activates(GetOutput("UserRealCVIm"));
            option.Activates(GetOutput("UserRealCVIkg"));
            option.Activates(GetOutput("UserRealCVImol"));
            option.Activates(GetOutput("UserRealWI"));
        }
        /// <summary>
        /// Collects the currently active component intermediates in AllComponents order, rebuilding
        /// the list on each call. Activation comes from InitActivations, so the set changes with
        /// the standard, tail and GasAnalysis options. Every composition sum and output loop
        /// iterates this list.
        /// </summary>
        private System.Collections.Generic.List<Mitevik.Pelrevo.Calculation.Output> ActiveComponents()
        {
            System.Collections.Generic.List<Mitevik.Pelrevo.Calculation.Output> list = new System.Collections.Generic.List<Mitevik.Pelrevo.Calculation.Output>();
            foreach (string current in this.AllComponents)
            {
                Mitevik.Pelrevo.Calculation.Output intermediate = this.GetIntermediate(current);
                if (intermediate.IsActive)
                {
                    list.Add(intermediate);
                }
            }
            return list;
        }
        /// <summary>
        /// Returns the table named row from an embedded XML resource, loading and caching the whole
        /// DataSet on first request. Later calls return the same cached table object, so changes
        /// made to a returned table persist for later callers.
        /// </summary>
        private System.Data.DataTable GetResourceDataset(string resourceName)
        {
            if (this.resourceCache == null)
            {
                this.resourceCache = new System.Collections.Generic.Dictionary<string, System.Data.DataSet>();
            }
            if (this.resourceCache.ContainsKey(resourceName))
            {
                return this.resourceCache[resourceName].Tables["row"];
            }
            System.Data.DataSet dataSet = new System.Data.DataSet();
            // The manifest name is the fixed namespace prefix, then the resource name, then .XML.
            // GetManifestResourceStream returns null when no resource matches, and because Add
            // runs only after ReadXml, a failed read leaves nothing in the cache.
            System.IO.Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Mitevik.Pelrevo.Calculation.Impl.Resources.Data." + resourceName + ".XML");
            dataSet.ReadXml(manifestResourceStream);
            manifestResourceStream.Close();
            this.resourceCache.Add(resourceName, dataSet);
            return dataSet.Tables["row"];
        }
        /// <summary>
        /// Two-step lookup. tblComponents maps the component id, held as ParamName, to a
        /// ComponentID; the requested resource is then searched by that ComponentID and the named
        /// column parsed as a double. Returns 0 when the column name is empty, when the resource
        /// has no row for the component, or when the cell is DBNull. Callers rely on an empty
        /// column from ColumnName giving 0.
        /// </summary>
        private double GetResourceValue(string resource, string component, string column)
        {
            double result = 0.0;
            if (!string.IsNullOrEmpty(column))
            {
                // Indexing [0] means that a component id missing from tblComponents throws
                // IndexOutOfRangeException instead of returning 0.
                string columnName = (string)this.GetResourceDataset("tblComponents").Select("ParamName = '" + component + "'")[0]["ComponentID"];
                System.Data.DataRow[] array = this.GetResourceDataset(resource).Select("ComponentID = '" + columnName + "'");
                if (array.Length != 0)
                {
                    object value = array[0][column];
                    if (value.GetType() != typeof(System.DBNull))
                    {
                        // Cells are cast to string and parsed with the invariant culture, so a
                        // decimal point is expected whatever the machine culture. The cast depends
                        // on ReadXml inferring string columns, as it does when no schema is
                        // present.
                        result = double.Parse((string)value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Mole fraction of one standard component. For C6H14_n to C10H22_n it chooses, by tail
        /// option, between the component's own input and its normalised split times the active
        /// plus-total; every other id is its input over the raw total. Example: C6Tail, C6+ = 2,
        /// C6TailN = 0.5 and a total of 100 give C6H14_n = 0.5 × 2 / 100 = 0.01.
        /// </summary>
        private double TailComponent(string component)
        {
            double result = 0.0;
            double value = 0.0;

            // A zero total gets a DivideByZero warning on this intermediate, but the divisions
            // below still run, so the double result becomes infinity or NaN.
            if (this.GetIntermediate("CompositionMolePcnt").OutputUnit == 0) 
            {
                this.GetIntermediate(component).AddWarning(WarningType.DivideByZero);
            }

            if (new System.Collections.Generic.List<string>(this.allTailComponents).Contains(component))
            {
                // value holds the active plus-total and stays 0 under NoTail. It is used only in
                // the split branches, which NoTail never reaches.
                if (this.GetOptionGroup("Tails").GetOption("C6Tail").BoolValue)
                {
                    value = this.GetInput("C6+").InputUnit;
                }
                else if (this.GetOptionGroup("Tails").GetOption("C7Tail").BoolValue)
                {
                    value = this.GetInput("C7+").InputUnit;
                }
                else if (this.GetOptionGroup("Tails").GetOption("C9Tail").BoolValue)
                {
                    value = this.GetInput("C9+").InputUnit;
                }
                if (component.Equals("C6H14_n"))
                {
                    if (this.GetOptionGroup("Tails").GetOption("C6Tail").BoolValue)
                    {
                        // Only C6Tail splits out C6H14_n; under C7Tail and C9Tail it is entered
                        // individually.
                        result = this.GetIntermediate("C6TailN").OutputUnit * value / this.GetIntermediate("CompositionMolePcnt").OutputUnit;
                    }
                    else
                    {
                        result = this.GetInput(component).InputUnit / this.GetIntermediate("CompositionMolePcnt").OutputUnit;
                    }
                }
                else if (component.Equals("C7H16_n"))
                {
                    // C7 and C8 come from their split under C6Tail or C7Tail, and from their own
                    // inputs under C9Tail or NoTail.
                    if (this.GetOptionGroup("Tails").GetOption("C6Tail").BoolValue || this.GetOptionGroup("Tails").GetOption("C7Tail").BoolValue)
                    {
                        result = this.GetIntermediate("C7TailN").OutputUnit * value / this.GetIntermediate("CompositionMolePcnt").OutputUnit;
                    }
                    else
                    {
                        result = this.GetInput(component).InputUnit / this.GetIntermediate("CompositionMolePcnt").OutputUnit;
                    }
                }
                else if (component.Equals("C8H18_n"))
                {
                    if (this.GetOptionGroup("Tails").GetOption("C6Tail").BoolValue || this.GetOptionGroup("Tails").GetOption("C7Tail").BoolValue)
                    {
                        result = this.GetIntermediate("C8TailN").OutputUnit * value / this.GetIntermediate("CompositionMolePcnt").OutputUnit;
                    }
                    else
                    {
                        result = this.GetInput(component).InputUnit / this.GetIntermediate("CompositionMolePcnt").OutputUnit;
                    }
                }
                else if (component.Equals("C9H20_n"))
                {
                    // C9 and C10 come from their split under any tail option, and from their own
                    // inputs only under NoTail.
                    if (this.GetOptionGroup("Tails").GetOption("C6Tail").BoolValue || this.GetOptionGroup("Tails").GetOption("C7Tail").BoolValue || this.GetOptionGroup("Tails").GetOption("C9Tail").BoolValue)
                    {
                        result = this.GetIntermediate("C9TailN").OutputUnit * value / this.GetIntermediate("CompositionMolePcnt").OutputUnit;
                    }
                    else
                    {
                        result = this.GetInput(component).InputUnit / this.GetIntermediate("CompositionMolePcnt").OutputUnit;
                    }
                }
                else if (component.Equals("C10H22_n"))
                {
                    if (this.GetOptionGroup("Tails").GetOption("C6Tail").BoolValue || this.GetOptionGroup("Tails").GetOption("C7Tail").BoolValue || this.GetOptionGroup("Tails").GetOption("C7Tail").BoolValue || this.GetOptionGroup("Tails").GetOption("C9Tail").BoolValue)
                    {
                        result = this.GetIntermediate("C10TailN").OutputUnit * value / this.GetIntermediate("CompositionMolePcnt").OutputUnit;
                    }
                    else
                    {
                        result = this.GetInput(component).InputUnit / this.GetIntermediate("CompositionMolePcnt").OutputUnit;
                    }
                }
            }
            else
            {
                // Non-tail standard ids; for example, CH4 entered as 90 with a total of 100 gives
                // 0.9.
                result = this.GetInput(component).InputUnit / this.GetIntermediate("CompositionMolePcnt").OutputUnit;
            }
            return result;
        }
        /// <summary>
        /// Sum of the raw split inputs that the selected tail uses: five for C6Tail, four for
        /// C7Tail, two for C9Tail, and 0 under NoTail. The CnTailN intermediates divide by this
        /// sum, so a zero sum with a tail selected makes them 0/0.
        /// </summary>
        private double TailMole()
        {
            double result = 0.0;
            if (this.GetOptionGroup("Tails").GetOption("C6Tail").BoolValue)
            {
                result = this.GetInput("C6Tail").InputUnit + this.GetInput("C7Tail").InputUnit + this.GetInput("C8Tail").InputUnit + this.GetInput("C9Tail").InputUnit + this.GetInput("C10Tail").InputUnit;
            }
            else if (this.GetOptionGroup("Tails").GetOption("C7Tail").BoolValue)
            {
                result = this.GetInput("C7Tail").InputUnit + this.GetInput("C8Tail").InputUnit + this.GetInput("C9Tail").InputUnit + this.GetInput("C10Tail").InputUnit;
            }
            else if (this.GetOptionGroup("Tails").GetOption("C9Tail").BoolValue)
            {
                result = this.GetInput("C9Tail").InputUnit + this.GetInput("C10Tail").InputUnit;
            }
            return result;
        }
        /// <summary>
        /// Sum of the normalised splits for the selected tail. For example, C7Tail with raw splits
        /// 2, 1, 1 and 0 gives 0.5 + 0.25 + 0.25 + 0 = 1; any nonzero split total gives 1 up to
        /// rounding.
        /// </summary>
        private double NormalisedTailMole()
        {
            double result = 0.0;
            if (this.GetOptionGroup("Tails").GetOption("C6Tail").BoolValue)
            {
                result = this.GetIntermediate("C6TailN").OutputUnit + this.GetIntermediate("C7TailN").OutputUnit + this.GetIntermediate("C8TailN").OutputUnit + this.GetIntermediate("C9TailN").OutputUnit + this.GetIntermediate("C10TailN").OutputUnit;
            }
            else if (this.GetOptionGroup("Tails").GetOption("C7Tail").BoolValue)
            {
                result = this.GetIntermediate("C7TailN").OutputUnit + this.GetIntermediate("C8TailN").OutputUnit + this.GetIntermediate("C9TailN").OutputUnit + this.GetIntermediate("C10TailN").OutputUnit;
            }
            else if (this.GetOptionGroup("Tails").GetOption("C9Tail").BoolValue)
            {
                result = this.GetIntermediate("C9TailN").OutputUnit + this.GetIntermediate("C10TailN").OutputUnit;
            }
            return result;
        }
        /// <summary>
        /// Raw total of the analysis, the divisor for all component fractions. It starts from the
        /// plus-total of the selected tail and keeps in list the tail alkanes that the total
        /// covers, then adds the raw input of each active component not in that list. Under a tail
        /// those covered alkanes have active intermediates but inactive inputs, so the plus-total
        /// stands in for their values.
        /// </summary>
        private double CompositionMole()
        {
            double num;
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(this.allTailComponents);
            if (this.GetOptionGroup("Tails").GetOption("C6Tail").BoolValue)
            {
                num = this.GetInput("C6+").InputUnit;
            }
            else if (this.GetOptionGroup("Tails").GetOption("C7Tail").BoolValue)
            {
                // C7+ does not cover C6H14_n, so it leaves the list and its own input is added in
                // the loop.
                num = this.GetInput("C7+").InputUnit;
                list.Remove("C6H14_n");
            }
            else if (this.GetOptionGroup("Tails").GetOption("C9Tail").BoolValue)
            {
                num = this.GetInput("C9+").InputUnit;
                list.Remove("C6H14_n");
                list.Remove("C7H16_n");
                list.Remove("C8H18_n");
            }
            else
            {
                // NoTail: nothing is covered, so every active component's input counts. Example:
                // CH4 90, C2H6 5 and N2 5 give 100.
                num = 0.0;
                list.Clear();
            }
            // Under C9Tail with C9+ = 1, the loop adds every active input except C9H20_n and
            // C10H22_n, and the starting value of 1 stands for those two.
            foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
            {
                if (!list.Contains(current.Id))
                {
                    num += this.GetInput(current.Id).InputUnit;
                }
            }
            return num;
        }
        /// <summary>
        /// Adds the active fractions; see the CompositionMolePcntNorm intermediate for when this
        /// reaches 1.
        /// </summary>
        private double NormalisedCompositionMole()
        {
            double result = 0.0;
            foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
            {
                result += current.OutputUnit;
            }
            return result;
        }
        /// <summary>
        /// Sum of the active hydrocarbon fractions. N2, CO2 and H2 are not in allHydrocarbonIds, so
        /// they never count here.
        /// </summary>
        private double HydrocarbonTotal()
        {
            double result = 0.0;
            foreach (Mitevik.Pelrevo.Calculation.Output current in this.HydroCarbonComponents)
            {
                result += current.OutputUnit;
            }
            return result;
        }
        /// <summary>
        /// Molar mass of the mixture: the sum of ComponentMolecularWeight over the active
        /// components, set on a UTMassPerMole in KgPerMole and then read back through its double
        /// conversion.
        /// </summary>
        private double MolecularWeight()
        {
            double num = 0.0;
            foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
            {
                num += this.ComponentMolecularWeight(current);
            }
            UTMassPerMole massPerMole = new UTMassPerMole();
            massPerMole[MassPerMoleUnits.KgPerMole] = num;
            return (double)(UnitType<MassPerMoleUnits>)massPerMole;
        }
        /// <summary>
        /// Returns the component's fraction times its molar mass, taken either from atom counts or
        /// from a tabulated column, so summing over all components gives the mixture value. Example
        /// with the table route: a fraction of 0.9 and a column value of 16.043 contribute 14.4387.
        /// </summary>
        private double ComponentMolecularWeight(Mitevik.Pelrevo.Calculation.Output component)
        {
            double num = 0.0;
            string columnName = this.ColumnName("MW");

            string table = "tblComponentAtoms";
            // The atom-count route runs only when the Full option of MWCalc is on and the 2016
            // option is off; the 2016 option always reads its table column.
            if (!this.GetOptionGroup("Std").GetOption(Iso697616).BoolValue && this.GetOptionGroup("MWCalc").GetOption("Full").BoolValue)
            {
                // Each atomic-weight constant is multiplied by 1000 and by the atom count in the
                // matching column of tblComponentAtoms, and an empty cell adds 0. With the carbon
                // and hydrogen constants at their defined values, a row with C = 2 and H = 6 gives
                // 2 × 12.011 + 6 × 1.00794 = 30.06964.
                num += this.GetConstant("C_MW").OutputUnit * 1000.0 * this.GetResourceValue(table, component.Id, "C");
                num += this.GetConstant("H_MW").OutputUnit * 1000.0 * this.GetResourceValue(table, component.Id, "H");
                num += this.GetConstant("O_MW").OutputUnit * 1000.0 * this.GetResourceValue(table, component.Id, "O");
                num += this.GetConstant("N_MW").OutputUnit * 1000.0 * this.GetResourceValue(table, component.Id, "N");
                num += this.GetConstant("S_MW").OutputUnit * 1000.0 * this.GetResourceValue(table, component.Id, "S");
                num += this.GetConstant("He_MW").OutputUnit * 1000.0 * this.GetResourceValue(table, component.Id, "He");
                num += this.GetConstant("Ne_MW").OutputUnit * 1000.0 * this.GetResourceValue(table, component.Id, "Ne");
                num += this.GetConstant("Ar_MW").OutputUnit * 1000.0 * this.GetResourceValue(table, component.Id, "Ar");
                num += this.GetConstant("Kr_MW").OutputUnit * 1000.0 * this.GetResourceValue(table, component.Id, "Kr");
                num += this.GetConstant("Xe_MW").OutputUnit * 1000.0 * this.GetResourceValue(table, component.Id, "Xe");
            }
            else
            {
                // Table route: the standard's MW column, read from its constants resource.
                num = this.GetResourceValue(this.ConstantsResource, component.Id, columnName);
            }
            // The weighting by the component's own fraction happens here, so callers that need a
            // mass fraction divide this by the mixture molar mass, as the kg branches of IdealCV
            // do.
            return component.OutputUnit * num;
        }
        /// <summary>
        /// Maps the selected standard and reference option to the column names of each coefficient,
        /// then returns the one that type asks for. Every name starts empty, and any combination
        /// not handled below keeps it empty, which makes GetResourceValue return 0. An unknown type
        /// string also returns an empty name. IdealCV builds its type keys, such as CVSkg, from its
        /// own arguments.
        /// </summary>
        private string ColumnName(string type)
        {
            string cf = "";
            string id = "";
            string mw = "";
            string cVSm = "";
            string cVIm = "";
            string cVSmol = "";
            string cVImol = "";
            string cVSkg = "";
            string cVIkg = "";
            string col4 = "";

            // 1983: only the CF, ID, MW and volumetric CV columns are set. ID is filled for this
            // standard alone, matching IdealStandardDensity, which reads it only under 1983.
            if (this.GetOptionGroup("Std").GetOption(Iso697683).GetBoolValue())
            {
                mw = "ISO6976_83MW";
                if (this.GetOptionGroup("RefTemp").GetOption("25_0").GetBoolValue())
                {
                    cf = "ISO6976_83SF0";
                    id = "ISO6976_83ID0";
                    cVSm = "ISO6976_83ICVS250";
                    cVIm = "ISO6976_83ICVI250";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("15_0").GetBoolValue())
                {
                    cf = "ISO6976_83SF0";
                    id = "ISO6976_83ID0";
                    cVSm = "ISO6976_83ICVS150";
                    cVIm = "ISO6976_83ICVI150";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("0_0").GetBoolValue())
                {
                    cf = "ISO6976_83SF0";
                    id = "ISO6976_83ID0";
                    cVSm = "ISO6976_83ICVS00";
                    cVIm = "ISO6976_83ICVI00";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("15_15").GetBoolValue())
                {
                    cf = "ISO6976_83SF15";
                    id = "ISO6976_83ID15";
                    cVSm = "ISO6976_83ICVS1515";
                    cVIm = "ISO6976_83ICVI1515";
                }
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697689).GetBoolValue())
            {
                // 1989: the per-mol and per-kg columns depend only on combustion temperature, so
                // 25_0 and 25_20 share the ...25 columns while their volumetric columns differ.
                mw = "ISO6976_89MW";
                if (this.GetOptionGroup("RefTemp").GetOption("25_0").GetBoolValue())
                {
                    cf = "ISO6976_89SF0";
                    cVSm = "ISO6976_89ICVSm250";
                    cVIm = "ISO6976_89ICVIm250";
                    cVSmol = "ISO6976_89ICVSmol25";
                    cVImol = "ISO6976_89ICVImol25";
                    cVSkg = "ISO6976_89ICVSkg25";
                    cVIkg = "ISO6976_89ICVIkg25";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("15_0").GetBoolValue())
                {
                    cf = "ISO6976_89SF0";
                    cVSm = "ISO6976_89ICVSm150";
                    cVIm = "ISO6976_89ICVIm150";
                    cVSmol = "ISO6976_89ICVSmol15";
                    cVImol = "ISO6976_89ICVImol15";
                    cVSkg = "ISO6976_89ICVSkg15";
                    cVIkg = "ISO6976_89ICVIkg15";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("0_0").GetBoolValue())
                {
                    cf = "ISO6976_89SF0";
                    cVSm = "ISO6976_89ICVSm00";
                    cVIm = "ISO6976_89ICVIm00";
                    cVSmol = "ISO6976_89ICVSmol0";
                    cVImol = "ISO6976_89ICVImol0";
                    cVSkg = "ISO6976_89ICVSkg0";
                    cVIkg = "ISO6976_89ICVIkg0";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("15_15").GetBoolValue())
                {
                    cf = "ISO6976_89SF15";
                    cVSm = "ISO6976_89ICVSm1515";
                    cVIm = "ISO6976_89ICVIm1515";
                    cVSmol = "ISO6976_89ICVSmol15";
                    cVImol = "ISO6976_89ICVImol15";
                    cVSkg = "ISO6976_89ICVSkg15";
                    cVIkg = "ISO6976_89ICVIkg15";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("25_20").GetBoolValue())
                {
                    cf = "ISO6976_89SF20";
                    cVSm = "ISO6976_89ICVSm2520";
                    cVIm = "ISO6976_89ICVIm2520";
                    cVSmol = "ISO6976_89ICVSmol25";
                    cVImol = "ISO6976_89ICVImol25";
                    cVSkg = "ISO6976_89ICVSkg25";
                    cVIkg = "ISO6976_89ICVIkg25";
                }
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697695).GetBoolValue())
            {
                mw = "ISO6976_95MW";
                if (this.GetOptionGroup("RefTemp").GetOption("25_0").GetBoolValue())
                {
                    cf = "ISO6976_95SF0";
                    cVSm = "ISO6976_95ICVSm250";
                    cVIm = "ISO6976_95ICVIm250";
                    cVSmol = "ISO6976_95ICVSmol25";
                    cVImol = "ISO6976_95ICVImol25";
                    cVSkg = "ISO6976_95ICVSkg25";
                    cVIkg = "ISO6976_95ICVIkg25";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("15_0").GetBoolValue())
                {
                    cf = "ISO6976_95SF0";
                    cVSm = "ISO6976_95ICVSm150";
                    cVIm = "ISO6976_95ICVIm150";
                    cVSmol = "ISO6976_95ICVSmol15";
                    cVImol = "ISO6976_95ICVImol15";
                    cVSkg = "ISO6976_95ICVSkg15";
                    cVIkg = "ISO6976_95ICVIkg15";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("0_0").GetBoolValue())
                {
                    cf = "ISO6976_95SF0";
                    cVSm = "ISO6976_95ICVSm00";
                    cVIm = "ISO6976_95ICVIm00";
                    cVSmol = "ISO6976_95ICVSmol0";
                    cVImol = "ISO6976_95ICVImol0";
                    cVSkg = "ISO6976_95ICVSkg0";
                    cVIkg = "ISO6976_95ICVIkg0";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("15_15").BoolValue || this.GetOptionGroup("RefTemp").GetOption("User").BoolValue)
                {
                    // User shares the 15_15 columns here, and the User* outputs then convert those
                    // results with T1, T2 and P2.
                    cf = "ISO6976_95SF15";
                    cVSm = "ISO6976_95ICVSm1515";
                    cVIm = "ISO6976_95ICVIm1515";
                    cVSmol = "ISO6976_95ICVSmol15";
                    cVImol = "ISO6976_95ICVImol15";
                    cVSkg = "ISO6976_95ICVSkg15";
                    cVIkg = "ISO6976_95ICVIkg15";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("25_20").GetBoolValue())
                {
                    cf = "ISO6976_95SF20";
                    cVSm = "ISO6976_95ICVSm2520";
                    cVIm = "ISO6976_95ICVIm2520";
                    cVSmol = "ISO6976_95ICVSmol25";
                    cVImol = "ISO6976_95ICVImol25";
                    cVSkg = "ISO6976_95ICVSkg25";
                    cVIkg = "ISO6976_95ICVIkg25";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("20_20").GetBoolValue())
                {
                    cf = "ISO6976_95SF20";
                    cVSm = "ISO6976_95ICVSm2020";
                    cVIm = "ISO6976_95ICVIm2020";
                    cVSmol = "ISO6976_95ICVSmol20";
                    cVImol = "ISO6976_95ICVImol20";
                    cVSkg = "ISO6976_95ICVSkg20";
                    cVIkg = "ISO6976_95ICVIkg20";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("25_15").BoolValue)
                {
                    cf = "ISO6976_95SF15";
                    cVSm = "ISO6976_95ICVSm2515";
                    cVIm = "ISO6976_95ICVIm2515";
                    cVSmol = "ISO6976_95ICVSmol25";
                    cVImol = "ISO6976_95ICVImol25";
                    cVSkg = "ISO6976_95ICVSkg25";
                    cVIkg = "ISO6976_95ICVIkg25";
                }
            }
            else if (this.GetOptionGroup("Std").GetOption(Gpa214500).GetBoolValue())
            {
                // GPA columns are filled only under 15_15, the only reference option the GPA
                // blocks activate.
                mw = "GPA2145_00MW";
                if(this.GetOptionGroup("RefTemp").GetOption("15_15").GetBoolValue())
                {
                    cf = "GPA2145_00SF15";
                    cVSm = "GPA2145_00ICVSm15";
                    cVIm = "GPA2145_00ICVIm150";
                    cVSmol = "GPA2145_00ICVSkg15";
                }
            }
            else if (this.GetOptionGroup("Std").GetOption(Gpa214503).GetBoolValue())
            {
                mw = "GPA2145_03MW";
                if (this.GetOptionGroup("RefTemp").GetOption("15_15").GetBoolValue())
                {
                    cf = "GPA2145_03SF15";
                    cVSm = "GPA2145_03ICVSm15";
                    cVIm = "GPA2145_03ICVIm150";
                    cVSmol = "GPA2145_03ICVSkg15";
                }
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697616).GetBoolValue())
            {
                // 2016: cVSm and cVIm stay empty because IdealCV derives the volumetric values
                // from the molar ones under this standard. CVSmol and CVImol name the same column
                // because the inferior molar value is the superior one less a water term.
                mw = "ISO6976_16MW";
                // col4 names the per-component factor that IdealCV multiplies by one half and by
                // water's value when it forms the 2016 inferior molar value.
                col4 = "ISO6976_16MW04";
                if (this.GetOptionGroup("RefTemp").GetOption("25_0").GetBoolValue())
                {
                    cf = "ISO6976_16ICVIkg0";
                    cVSmol = "ISO6976_16ICVSkg25";
                    cVImol = "ISO6976_16ICVSkg25";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("15_0").GetBoolValue())
                {
                    cf = "ISO6976_16ICVIkg0";
                    cVSmol = "ISO6976_16ICVSkg15";
                    cVImol = "ISO6976_16ICVSkg15";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("0_0").GetBoolValue())
                {
                    cf = "ISO6976_16ICVIkg0";
                    cVSmol = "ISO6976_16ICVSkg0";
                    cVImol = "ISO6976_16ICVSkg0";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("15_15").GetBoolValue() || this.GetOptionGroup("RefTemp").GetOption("User").BoolValue)
                {
                    cf = "ISO6976_16ICVIkg15";
                    cVSmol = "ISO6976_16ICVSkg15";
                    cVImol = "ISO6976_16ICVSkg15";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("25_20").GetBoolValue())
                {
                    cf = "ISO6976_16ICVIkg20";
                    cVSmol = "ISO6976_16ICVSkg25";
                    cVImol = "ISO6976_16ICVSkg25";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("20_20").GetBoolValue())
                {
                    cf = "ISO6976_16ICVIkg20";
                    cVSmol = "ISO6976_16ICVSkg20";
                    cVImol = "ISO6976_16ICVSkg20";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("25_15").GetBoolValue())
                {
                    cf = "ISO6976_16ICVIkg15";
                    cVSmol = "ISO6976_16ICVSkg25";
                    cVImol = "ISO6976_16ICVSkg25";
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("60_60").GetBoolValue())
                {
                    cf = "ISO6976_16ICVIkg60";
                    cVSmol = "ISO6976_16ICVSkg60";
                    cVImol = "ISO6976_16ICVSkg60";
                }
            }
            // Keys are compared exactly and case matters, so "cvsm" would fall through to the
            // empty string.
            if (type == "CF")
            {
                return cf;
            }
            if (type == "ID")
            {
                return id;
            }
            if (type == "MW")
            {
                return mw;
            }
            if (type == "CVSm")
            {
                return cVSm;
            }
            if (type == "CVIm")
            {
                return cVIm;
            }
            if (type == "CVSmol")
            {
                return cVSmol;
            }
            if (type == "CVImol")
            {
                return cVImol;
            }
            if (type == "CVSkg")
            {
                return cVSkg;
            }
            if (type == "CVIkg")
            {
                return cVIkg;
            }
            if (type == "Col4")
            {
                return col4;
            }
            return "";
        }
        /// <summary>
        /// Compressibility factor of the mixture as 1 − (Σ xᵢ·bᵢ)², where bᵢ is the component's
        /// value in the CF column. The GPA options scale each term by √101.325, and the 2016 option
        /// scales the square by BasePress/pISO. Example: a weighted sum of 0.04 gives 1 − 0.0016 =
        /// 0.9984.
        /// </summary>
        private double CompressibilityFactor()
        {
            double num = 0.0;
            string columnName = this.ColumnName("CF");
            if (this.GetOptionGroup("Std").GetOption(Gpa214500).GetBoolValue() || this.GetOptionGroup("Std").GetOption(Gpa214503).GetBoolValue())
            {
                foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
                {
                    // With the √101.325 ≈ 10.066 factor, a raw sum of 0.004 becomes about 0.04026
                    // and the result about 0.99838.
                    num += current.OutputUnit * this.GetResourceValue(this.ConstantsResource, current.Id, columnName) * System.Math.Sqrt(101.325);
                }
                return 1.0 - System.Math.Pow(num, 2.0);
            }
            if (this.GetOptionGroup("Std").GetOption(Iso697616).GetBoolValue())
            {
                foreach (Mitevik.Pelrevo.Calculation.Output current2 in this.ActiveComponents())
                {
                    num += current2.OutputUnit * this.GetResourceValue(this.ConstantsResource, current2.Id, columnName);
                }
                {
                    // BasePress is read in kPa to match the kPa pISO constant.
                    double num2 = this.GetInput("BasePress").InputUnit[PressureUnits.kPa];
                    {
                        double value = (double)this.GetConstant("pISO").OutputUnit;
                        // At the default BasePress of 101.325 kPa the ratio is 1. At 110 kPa with
                        // a sum of 0.04 the result is 1 − 1.0856 × 0.0016 ≈ 0.99826.
                        return 1.0 - num2 / value * System.Math.Pow(num, 2.0);
                    }
                }
            }
            // The 1983, 1989 and 1995 options use the plain form.
            foreach (Mitevik.Pelrevo.Calculation.Output current3 in this.ActiveComponents())
            {
                num += current3.OutputUnit * this.GetResourceValue(this.ConstantsResource, current3.Id, columnName);
            }
            return 1.0 - System.Math.Pow(num, 2.0);
        }
        /// <summary>
        /// Picks the air compressibility from TabA4 by reference option, checking 60_60 first, then
        /// the x/20 options, then the x/0 options. Everything else, including 15_15, 25_15 and
        /// User, falls through to index 1.
        /// </summary>
        private double ZairCompressibility()
        {
            if (this.GetOptionGroup("RefTemp").GetOption("60_60").GetBoolValue())
            {
                return this.TabA4[2];
            }
            if (this.GetOptionGroup("RefTemp").GetOption("25_20").GetBoolValue() || this.GetOptionGroup("RefTemp").GetOption("20_20").GetBoolValue())
            {
                return this.TabA4[3];
            }
            if (this.GetOptionGroup("RefTemp").GetOption("25_0").GetBoolValue() || this.GetOptionGroup("RefTemp").GetOption("15_0").GetBoolValue() || this.GetOptionGroup("RefTemp").GetOption("0_0").GetBoolValue())
            {
                return this.TabA4[0];
            }
            return this.TabA4[1];
        }
        /// <summary>
        /// Ideal-gas density at the reference conditions, by standard. 1983 sums fraction × ID
        /// column; 1989 and 1995 use M·p/(R·T) with the class constants; 2016 uses the same form
        /// with R and BasePress; both GPA options return 0. Example for 1995 at 15_15 with CompMW
        /// reading 16.043: 16.043 × 101.325 / (8.31451 × 288.15) ≈ 0.6785.
        /// </summary>
        private double IdealStandardDensity()
        {
            double num = 0.0;
            if (this.GetOptionGroup("Std").GetOption(Iso697683).GetBoolValue())
            {
                string columnName = this.ColumnName("ID");
                foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
                {
                    num += current.OutputUnit * this.GetResourceValue(this.ConstantsResource, current.Id, columnName);
                }
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697689).GetBoolValue())
            {
                num = this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole] * this.ISO6976_89RefPress / (this.ISO6976_89GasConst * this.RefTemp);
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697695).GetBoolValue())
            {
                num = this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole] * this.ISO6976_95RefPress / (this.ISO6976_95GasConst * this.RefTemp);
            }
            else if (this.GetOptionGroup("Std").GetOption(Gpa214500).GetBoolValue())
            {
                num = 0.0;
            }
            else if (this.GetOptionGroup("Std").GetOption(Gpa214503).GetBoolValue())
            {
                num = 0.0;
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697616).GetBoolValue())
            {
                // Written as M / (R·(T/p)), which is algebraically M·p/(R·T). At a BasePress of
                // 110 kPa the density rises by 110/101.325 ≈ 1.0856 over its 101.325 kPa value.
                num = this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole] / ((double)this.GetConstant("R").OutputUnit * (this.RefTemp / this.GetInput("BasePress").InputUnit[PressureUnits.kPa]));
            }
            return num;
        }
        /// <summary>
        /// Mixture molar mass over the air molar mass of the selected standard; for example, 16.043
        /// / 28.9626 ≈ 0.5539 under 1989 or 1995. Returns 0 when no Std option is selected.
        /// </summary>
        private double IdealRelativeDensity()
        {
            double num = 0.0;
            if (this.GetOptionGroup("Std").GetOption(Iso697683).GetBoolValue())
            {
                num = this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole] / this.ISO6976_83MassMoleAir;
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697689).GetBoolValue())
            {
                num = this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole] / this.ISO6976_89MassMoleAir;
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697695).GetBoolValue())
            {
                num = this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole] / this.ISO6976_95MassMoleAir;
            }
            else if (this.GetOptionGroup("Std").GetOption(Gpa214500).GetBoolValue())
            {
                num = this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole] / this.GPA2145_00MassMoleAir;
            }
            else if (this.GetOptionGroup("Std").GetOption(Gpa214503).GetBoolValue())
            {
                num = this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole] / this.GPA2145_03MassMoleAir;
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697616).GetBoolValue())
            {
                // 2016 divides by the Mair constant, with both values read in KgPerMole.
                num = this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole] / this.GetConstant("Mair").OutputUnit[MassPerMoleUnits.KgPerMole];
            }
            return num;
        }
        /// <summary>
        /// Ideal relative density corrected by the ratio of air to gas compressibility, Zair/Z.
        /// Example: ideal 0.5539 with Zair 0.99958 and Z 0.998 gives 0.5539 × 1.00158 ≈ 0.5548. The
        /// GPA options take no branch and return 0.
        /// </summary>
        private double RealRelativeDensity()
        {
            double num = 0.0;
            if (this.GetOptionGroup("Std").GetOption(Iso697683).GetBoolValue())
            {
                double num2;
                if (this.GetOptionGroup("RefTemp").GetOption("15_15").GetBoolValue())
                {
                    num2 = this.ISO6976_83CompFacAir15;
                }
                else
                {
                    num2 = this.ISO6976_83CompFacAir0;
                }
                double num3 = 0.0;
                foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
                {
                    // 1983 rebuilds the ideal relative density from a per-component ISO6976_83IRD
                    // column instead of reading the IdealRD output. It takes the 15 air factor
                    // only under 15_15 and the 0 factor otherwise.
                    num3 += current.OutputUnit * this.GetResourceValue(this.ConstantsResource, current.Id, "ISO6976_83IRD");
                }
                num = num3 * (num2 / this.GetOutput("CompFact").OutputUnit);
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697689).GetBoolValue())
            {
                double num2;
                if (this.GetOptionGroup("RefTemp").GetOption("15_15").GetBoolValue())
                {
                    num2 = this.ISO6976_89CompFacAir15;
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("25_20").GetBoolValue())
                {
                    num2 = this.ISO6976_89CompFacAir20;
                }
                else
                {
                    num2 = this.ISO6976_89CompFacAir0;
                }
                num = this.GetOutput("IdealRD").OutputUnit * (num2 / this.GetOutput("CompFact").OutputUnit);
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697695).GetBoolValue())
            {
                double num2;
                // 1995 groups the reference options by metering temperature: 15 for 15_15, 25_15
                // and User, 20 for 25_20 and 20_20, and 0 for the rest.
                if (this.GetOptionGroup("RefTemp").GetOption("15_15").GetBoolValue() || this.GetOptionGroup("RefTemp").GetOption("25_15").GetBoolValue() || this.GetOptionGroup("RefTemp").GetOption("User").GetBoolValue())
                {
                    num2 = this.ISO6976_95CompFacAir15;
                }
                else if (this.GetOptionGroup("RefTemp").GetOption("25_20").GetBoolValue() || this.GetOptionGroup("RefTemp").GetOption("20_20").GetBoolValue())
                {
                    num2 = this.ISO6976_95CompFacAir20;
                }
                else
                {
                    num2 = this.ISO6976_95CompFacAir0;
                }
                num = this.GetOutput("IdealRD").OutputUnit * (num2 / this.GetOutput("CompFact").OutputUnit);
            }
            else if (this.GetOptionGroup("Std").GetOption(Iso697616).GetBoolValue())
            {
                // 2016 takes its air compressibility from the CompZair output, which reads TabA4,
                // instead of from the class fields.
                num = this.GetOutput("IdealRD").OutputUnit * this.GetOutput("CompZair").OutputUnit / this.GetOutput("CompFact").OutputUnit;
            }
            return num;
        }
        /// <summary>
        /// Ideal-gas calorific value on a volume (m), molar (mol) or mass (kg) basis, superior or
        /// inferior. Most branches sum fraction × table column, but several derive one basis from
        /// another output: the 1995 Definitive and 2016 volumetric values from the molar output,
        /// the default mass value from the molar output over the molar mass, and the 2016 inferior
        /// molar value from the superior one. Each basis passes through its unit type before
        /// returning.
        /// </summary>
        private double IdealCV(string type, bool superior)
        {
            double num = 0.0;
            // The key is CV, then S or I, then the basis, giving names such as CVSm or CVImol that
            // ColumnName recognises.
            string columnName = this.ColumnName("CV" + (superior ? "S" : "I") + type);
            if (type == "m")
            {
                if (this.GetOptionGroup("Std").GetOption(Iso697695).GetBoolValue() && this.GetOptionGroup("IdealCVvolMethod").GetOption("Definitive").GetBoolValue())
                {
                    // Molar value × 1.01325E+08 / (8.314501E+06 × T). The constant ratio is about
                    // 12.1865, so at 288.15 K the molar value is multiplied by about 0.042292.
                    num = this.GetOutput(string.Format("IdealCV{0}mol", (superior ? "S" : "I"))).OutputUnit[EnergyPerMoleUnits.Jpermol] * 1.0132499999999999E+08 / (8.3145009999999995E+06 * this.RefTemp);
                }
                else if (this.GetOptionGroup("Std").GetOption(Iso697616).GetBoolValue())
                {
                    // 2016: molar value × BasePress / (R × T), the same pressure and temperature
                    // form as the 2016 density.
                    num = this.GetOutput(string.Format("IdealCV{0}mol", (superior ? "S" : "I"))).OutputUnit[EnergyPerMoleUnits.Jpermol] / ((double)this.GetConstant("R").OutputUnit * (this.RefTemp / this.GetInput("BasePress").InputUnit[PressureUnits.kPa]));
                }
                else
                {
                    // Table sum for 1983, 1989, the GPA options and the 1995 Alternative method;
                    // N2 and CO2 are skipped outright.
                    foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
                    {
                        if (!current.Id.Equals("N2") && !current.Id.Equals("CO2"))
                        {
                            num += current.OutputUnit * this.GetResourceValue(this.ConstantsResource, current.Id, columnName);
                        }
                    }
                }
                UTEnergyPerVolume energyPerVolume = new UTEnergyPerVolume();
                energyPerVolume[EnergyPerVolumeUnits.Jperm3] = num;
                num = (double)(UnitType<EnergyPerVolumeUnits>)energyPerVolume;
            }
            else if (type == "mol")
            {
                if (this.GetOptionGroup("Std").GetOption(Gpa214500).GetBoolValue() || this.GetOptionGroup("Std").GetOption(Gpa214503).GetBoolValue())
                {
                    foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
                    {
                        // GPA molar value: a component counts when its CVIm column value is
                        // positive, or when it is H2O. Each counted component adds fraction × CV
                        // column × MW column.
                        if (GetResourceValue(this.ConstantsResource, current.Id, this.ColumnName("CVIm")) > 0.0 || current.Id == "H2O")
                        {
                            string columnName2 = this.ColumnName("MW");
                            num += current.OutputUnit * GetResourceValue(this.ConstantsResource, current.Id, columnName) * GetResourceValue(this.ConstantsResource, current.Id, columnName2);
                        }
                    }
                }
                else if (this.GetOptionGroup("Std").GetOption(Iso697616).GetBoolValue())
                {
                    if (superior)
                    {
                        foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
                        {
                            num += current.OutputUnit * this.GetResourceValue(this.ConstantsResource, current.Id, columnName);
                        }
                    }
                    else
                    {
                        // 2016 inferior: the superior molar output minus, over the active
                        // components, 0.5 × fraction × Col4 value × water's value in this same
                        // column. Example: one component with fraction 1, a Col4 value of 2 and a
                        // water value of 10 subtracts 10.
                        double num2 = 0.0;
                        string columnName3 = this.ColumnName("Col4");
                        foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
                        {
							num2 += 0.5 * current.OutputUnit * this.GetResourceValue(this.ConstantsResource, current.Id, columnName3) * this.GetResourceValue(this.ConstantsResource, "H2O", columnName);
                        }
                        num = this.GetOutput("IdealCVSmol").OutputUnit[EnergyPerMoleUnits.Jpermol] - num2;
                    }
                }
                else
                {
                    // Table sum with N2 and CO2 skipped, as in the volumetric branch.
                    foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
                    {
                        if (!current.Id.Equals("N2") && !current.Id.Equals("CO2"))
                        {
                            num += current.OutputUnit * this.GetResourceValue(this.ConstantsResource, current.Id, columnName);
                        }
                    }
                }
                UTEnergyPerMole energyPerMole = new UTEnergyPerMole();
                energyPerMole[EnergyPerMoleUnits.Jpermol] = num;
                num = (double)(UnitType<EnergyPerMoleUnits>)energyPerMole;
            }
            else if (type == "kg")
            {
                // 1989 mass basis: each non-N2/CO2 component's mass fraction, its
                // ComponentMolecularWeight over the mixture CompMW, times its per-kg column.
                // Example: fraction 0.9 and molar mass 16.043 in a mixture of 17.0 give 14.4387 /
                // 17.0 ≈ 0.8493 as the weight.
                if (this.GetOptionGroup("Std").GetOption(Iso697689).GetBoolValue())
                {
                    foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
                    {
                        if (!current.Id.Equals("N2") && !current.Id.Equals("CO2"))
                        {
                            num += this.ComponentMolecularWeight(current) / this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole] * this.GetResourceValue(this.ConstantsResource, current.Id, columnName);
                        }
                    }
                }
                else if (this.GetOptionGroup("Std").GetOption(Iso697695).GetBoolValue() && this.GetOptionGroup("IdealCVmassMethod").GetOption("Alternative").GetBoolValue())
                {
                    // 1995 Alternative: the same mass-fraction sum, without the N2/CO2 exclusion.
                    foreach (Mitevik.Pelrevo.Calculation.Output current in this.ActiveComponents())
                    {
                        num += this.ComponentMolecularWeight(current) / this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole] * this.GetResourceValue(this.ConstantsResource, current.Id, columnName);
                    }
                }
                else
                {
                    // All other cases divide the molar output by the mixture molar mass; for
                    // example, 890000 / 16.043 ≈ 55476.
                    num = this.GetOutput(string.Format("IdealCV{0}mol", (superior ? "S" : "I"))).OutputUnit[EnergyPerMoleUnits.Jpermol] / this.GetOutput("CompMW").OutputUnit[MassPerMoleUnits.KgPerMole];
                }
                UTEnergyPerMass energyPerMass = new UTEnergyPerMass();
                energyPerMass[EnergyPerMassUnits.JperKg] = num;
                num = (double)(UnitType<EnergyPerMassUnits>)energyPerMass;
            }
            return num;
        }

        /// <summary>
        /// Real calorific value. The volumetric forms divide the ideal value by the compressibility
        /// factor, for example 37.7e6 / 0.998 ≈ 37.776e6, while the molar and mass forms equal the
        /// ideal output.
        /// </summary>
        private double RealCV(string type, bool superior)
        {
            double num = 0.0;
            if (type == "m")
            {
                num = this.GetOutput(string.Format("IdealCV{0}m", (superior ? "S" : "I"))).OutputUnit / this.GetOutput("CompFact").OutputUnit;
            }
            else
            {
                num = this.GetOutput(string.Format("IdealCV{0}{1}", (superior ? "S" : "I"), type)).OutputUnit;
            }
            return num;
        }
        /// <summary>
        /// Gathers the reference results (Z, both densities and the real relative density) with T1,
        /// T2, P2 and RefTemp and passes them to Output1. The UserCompFact, UserIdealDensSC,
        /// UserRealDensSC and UserRealRD delegates each read one index of the result.
        /// </summary>
        private double[] CalculateUserOutputs()
        {
            double t = this.GetInput("T1").InputUnit;
            double t2 = this.GetInput("T2").InputUnit;
            double tiso = this.RefTemp;
            double p = this.GetInput("P2").InputUnit[PressureUnits.kPa];
            // piso is always the 1995 field value of 101.325 kPa, whichever standard is selected.
            double piso = this.ISO6976_95RefPress;
            double z = this.GetOutput("CompFact").OutputUnit;
            double rho_id = this.GetOutput("IdealDensSC").OutputUnit;
            double rho_re = this.GetOutput("RealDensSC").OutputUnit;
            double rd_re1515 = this.GetOutput("RealRD").OutputUnit;
            return C111.Output1(t, t2, tiso, p, piso, z, rho_id, rho_re, rd_re1515);
        }
        /// <summary>
        /// Same conditions, with the six ideal calorific values and the ideal superior Wobbe index,
        /// passed to Output2.
        /// </summary>
        private double[] CalculateUserIdeals()
        {
            double t = this.GetInput("T1").InputUnit;
            double t2 = this.GetInput("T2").InputUnit;
            double tiso = this.RefTemp;
            double p = this.GetInput("P2").InputUnit[PressureUnits.kPa];
            double piso = this.ISO6976_95RefPress;
            double sup_CV_vol_id = this.GetOutput("IdealCVSm").OutputUnit;
            double sup_CV_mas_id = this.GetOutput("IdealCVSkg").OutputUnit;
            double sup_CV_mol_id = this.GetOutput("IdealCVSmol").OutputUnit;
            double inf_CV_vol_id = this.GetOutput("IdealCVIm").OutputUnit;
            double inf_CV_mas_id = this.GetOutput("IdealCVIkg").OutputUnit;
            double inf_CV_mol_id = this.GetOutput("IdealCVImol").OutputUnit;
            double sup_Wob_id = 0.0;
            // The Wobbe source follows the standard because the 2016 option activates its own
            // Wobbe outputs in place of IdealWI.
            if (this.GetOptionGroup("Std").GetOption(Iso697616).GetBoolValue())
            {
                sup_Wob_id = this.GetOutput("2016IdealWIGross").OutputUnit;
            }
            else
            {
                sup_Wob_id = this.GetOutput("IdealWI").OutputUnit;
            }
            return C111.Output2(t, t2, tiso, p, piso, sup_CV_vol_id, sup_CV_mas_id, sup_CV_mol_id, inf_CV_vol_id, inf_CV_mas_id, inf_CV_mol_id, sup_Wob_id);
        }
        /// <summary>
        /// Real-value counterpart of CalculateUserIdeals, passed to Output3, with the same Wobbe
        /// switch for the 2016 option.
        /// </summary>
        private double[] CalculateUserReals()
        {
            double t = this.GetInput("T1").InputUnit;
            double t2 = this.GetInput("T2").InputUnit;
            double tiso = this.RefTemp;
            double p = this.GetInput("P2").InputUnit[PressureUnits.kPa];
            double piso = this.ISO6976_95RefPress;
            double sup_CV_vol_re = this.GetOutput("RealCVSm").OutputUnit;
            double sup_CV_mas_re = this.GetOutput("RealCVSkg").OutputUnit;
            double sup_CV_mol_re = this.GetOutput("RealCVSmol").OutputUnit;
            double inf_CV_vol_re = this.GetOutput("RealCVIm").OutputUnit;
            double inf_CV_mas_re = this.GetOutput("RealCVIkg").OutputUnit;
            double inf_CV_mol_re = this.GetOutput("RealCVImol").OutputUnit;
            double sup_Wob_re = 0.0;
            if (this.GetOptionGroup("Std").GetOption(Iso697616).GetBoolValue())
            {
                sup_Wob_re = this.GetOutput("2016RealWIGross").OutputUnit;
            }
            else
            {
                sup_Wob_re = this.GetOutput("RealWI").OutputUnit;
            }
            return C111.Output3(t, t2, tiso, p, piso, sup_CV_vol_re, sup_CV_mas_re, sup_CV_mol_re, inf_CV_vol_re, inf_CV_mas_re, inf_CV_mol_re, sup_Wob_re);
        }
        /// <summary>
        /// Converts reference-condition results to the metering conditions p2 and t2. num is the
        /// ideal-gas factor p2·tiso/(piso·t2), and num2 is a linear compressibility correction in
        /// pressure and temperature. Example: p2 105, piso 101.325 and t2 = tiso give num ≈ 1.03627
        /// and num2 ≈ 1.0000735, so an ideal density of 0.6785 becomes about 0.7031.
        /// </summary>
        public static double[] Output1(double t1, double t2, double tiso, double p2, double piso, double z1515, double rho_id1515, double rho_re1515, double rd_re1515)
        {
            double num = p2 * tiso / (piso * t2);
            double num2 = (1.0 + 2E-05 * (p2 - piso)) / (1.0 + 2.5000000000000001E-05 * (t2 - tiso));
            // Compressibility at metering conditions is Z divided by num2; with the example num2,
            // a Z of 0.998 becomes about 0.99793.
            double num3 = z1515 / num2;
            double num4 = rho_id1515 * num;
            double num5 = rho_re1515 * num * num2;
            // Relative density uses the same pressure term as num2 but a smaller temperature
            // coefficient, so it cannot reuse num2.
            double num6 = rd_re1515 * ((1.0 + 2E-05 * (p2 - piso)) / (1.0 + 1.4E-05 * (t2 - tiso)));
            // Order Z, ideal density, real density, real relative density matches indexes 0 to 3
            // as read in InitOutputs.
            return new double[] {
                (num3),
                (num4),
                (num5),
                (num6)};
        }
        /// <summary>
        /// Converts ideal calorific values and the Wobbe index. num2 and num3 are linear
        /// combustion-temperature corrections for superior and inferior values, and the volumetric
        /// values and Wobbe index also take the ideal-gas factor num. Example: t1 = tiso + 10 gives
        /// num2 = 1.001 and num3 = 1.0001, so a superior mass value of 55.5e6 becomes about
        /// 55.4446e6.
        /// </summary>
        public static double[] Output2(double t1, double t2, double tiso, double p2, double piso, double sup_CV_vol_id1515, double sup_CV_mas_id1515, double sup_CV_mol_id1515, double inf_CV_vol_id1515, double inf_CV_mas_id1515, double inf_CV_mol_id1515, double sup_Wob_id1515)
        {
            double num = p2 * tiso / (piso * t2);
            double num2 = 1.0 + 0.0001 * (t1 - tiso);
            double num3 = 1.0 + 1E-05 * (t1 - tiso);
            double num4 = sup_CV_vol_id1515 * (num / num2);
            double num5 = sup_CV_mas_id1515 / num2;
            double num6 = sup_CV_mol_id1515 / num2;
            double num7 = inf_CV_vol_id1515 * (num / num3);
            double num8 = inf_CV_mas_id1515 / num3;
            double num9 = inf_CV_mol_id1515 / num3;
            double num10 = sup_Wob_id1515 * (num / num2);
            // Order must match the indexes read in InitOutputs: superior volume, mass, mole, then
            // inferior volume, mass, mole, then Wobbe.
            return new double[] {
                (num4),
                (num5),
                (num6),
                (num7),
                (num8),
                (num9),
                (num10)};
        }
        /// <summary>
        /// Real counterpart of Output2. Volumetric values take num and the compressibility
        /// correction num2 as well as the combustion-temperature factor, while mass and molar
        /// values take only the combustion factor. The Wobbe index is scaled by num/num3 and by the
        /// square root of a pressure-temperature ratio with its own temperature coefficient.
        /// </summary>
        public static double[] Output3(double t1, double t2, double tiso, double p2, double piso, double sup_CV_vol_re1515, double sup_CV_mas_re1515, double sup_CV_mol_re1515, double inf_CV_vol_re1515, double inf_CV_mas_re1515, double inf_CV_mol_re1515, double sup_Wob_re1515)
        {
            double num = p2 * tiso / (piso * t2);
            double num2 = (1.0 + 2E-05 * (p2 - piso)) / (1.0 + 2.5000000000000001E-05 * (t2 - tiso));
            double num3 = 1.0 + 0.0001 * (t1 - tiso);
            double num4 = 1.0 + 1E-05 * (t1 - tiso);
            double num5 = sup_CV_vol_re1515 * (num * num2 / num3);
            double num6 = sup_CV_mas_re1515 / num3;
            double num7 = sup_CV_mol_re1515 / num3;
            double num8 = inf_CV_vol_re1515 * (num * num2 / num4);
            double num9 = inf_CV_mas_re1515 / num4;
            double num10 = inf_CV_mol_re1515 / num4;
            // With t2 = tiso and p2 = piso the square-root term is 1, and with t1 = tiso as well
            // every output equals its input.
            double num11 = sup_Wob_re1515 * (num / num3) * System.Math.Sqrt((1.0 + 2E-05 * (p2 - piso)) / (1.0 + 3.6000000000000002E-05 * (t2 - tiso)));
            return new double[] {
                (num5),
                (num6),
                (num7),
                (num8),
                (num9),
                (num10),
                (num11)};
        }
        /// <summary>
        /// Built once, on first read, from the standard, refinery and extended ids, 63 entries, and
        /// reused after that.
        /// </summary>
        private System.Collections.Generic.List<string> AllComponents
        {
            get
            {
                if (this.allComponents == null)
                {
                    this.allComponents = new System.Collections.Generic.List<string>(this.allStandardIds);
                    this.allComponents.AddRange(this.allRefineryIds);
                    this.allComponents.AddRange(this.allExtendedIds);
                }
                return this.allComponents;
            }
        }
        /// <summary>
        /// Rebuilt on every read: the active intermediates among allHydrocarbonIds, in that array's
        /// order.
        /// </summary>
        private System.Collections.Generic.List<Mitevik.Pelrevo.Calculation.Output> HydroCarbonComponents
        {
            get
            {
                System.Collections.Generic.List<Mitevik.Pelrevo.Calculation.Output> list = new System.Collections.Generic.List<Mitevik.Pelrevo.Calculation.Output>();
                string[] array = this.allHydrocarbonIds;
                for (int i = 0; i < array.Length; i++)
                {
                    string name = array[i];
                    Mitevik.Pelrevo.Calculation.Output intermediate = this.GetIntermediate(name);
                    if (intermediate.IsActive)
                    {
                        list.Add(intermediate);
                    }
                }
                return list;
            }
        }
        /// <summary>
        /// Name of the embedded coefficient table for the selected standard, which GetResourceValue
        /// reads through GetResourceDataset.
        /// </summary>
        private string ConstantsResource
        {
            get
            {
                if (this.GetOptionGroup("Std").GetOption(Iso697683).GetBoolValue())
                {
                    return "F003_83Constants";
                }
                if (this.GetOptionGroup("Std").GetOption(Iso697689).GetBoolValue())
                {
                    return "F003_89Constants";
                }
                if (this.GetOptionGroup("Std").GetOption(Iso697695).GetBoolValue())
                {
                    return "F003_95Constants";
                }
                if (this.GetOptionGroup("Std").GetOption(Gpa214500).GetBoolValue())
                {
                    return "F003_00Constants";
                }
                if (this.GetOptionGroup("Std").GetOption(Gpa214503).GetBoolValue())
                {
                    return "F003_03Constants";
                }
                if (this.GetOptionGroup("Std").GetOption(Iso697616).GetBoolValue())
                {
                    return "F110_16Constants";
                }
                // With no Std option selected the name is empty, giving a manifest name with
                // nothing between the prefix and .XML.
                return "";
            }
        }
        /// <summary>
        /// Metering reference temperature in kelvin, taken from the second number of the selected
        /// RefTemp id: 273.15 for x/0, 288.15 for x/15 and User, and 293.15 for x/20. The density,
        /// volumetric calorific value and user-condition calculations use it.
        /// </summary>
        private double RefTemp
        {
            get
            {
                // Under the 2016 option the fallback is 288.15, covering 15_15, 25_15 and User,
                // and 60_60 has its own value. The older standards fall back to 273.15 instead.
                if (this.GetOptionGroup("Std").GetOption(Iso697616).BoolValue)
                {
                    if (this.GetOptionGroup("RefTemp").GetOption("25_20").BoolValue || this.GetOptionGroup("RefTemp").GetOption("20_20").BoolValue)
                    {
                        return 293.14999999999998;
                    }
                    if (this.GetOptionGroup("RefTemp").GetOption("60_60").BoolValue)
                    {
                        // Returned for 60_60, which only the 2016 block offers.
                        return 288.70555555555558;
                    }
                    if (this.GetOptionGroup("RefTemp").GetOption("0_0").BoolValue || this.GetOptionGroup("RefTemp").GetOption("15_0").BoolValue || this.GetOptionGroup("RefTemp").GetOption("25_0").BoolValue)
                    {
                        return 273.14999999999998;
                    }
                    return 288.14999999999998;
                }
                else
                {
                    if (this.GetOptionGroup("RefTemp").GetOption("25_20").BoolValue || this.GetOptionGroup("RefTemp").GetOption("20_20").BoolValue)
                    {
                        return 293.14999999999998;
                    }
                    if (this.GetOptionGroup("RefTemp").GetOption("15_15").BoolValue || this.GetOptionGroup("RefTemp").GetOption("25_15").BoolValue || this.GetOptionGroup("RefTemp").GetOption("User").BoolValue)
                    {
                        return 288.14999999999998;
                    }
                    return 273.14999999999998;
                }
            }
        }
    }
}
