/*
 * Computes a standard density and its uncertainty budget by handing the composition to one of four
 * sub-calculation objects and combining per-component sensitivities. The reference options decide
 * which object is used: c318 for aga8Option with the "2017" Std choice, c156 for aga8Option
 * otherwise, c263 for astmOption, and c111 for anything else. ConfigureSubCalc,
 * GetStdDensityFromSubCalc and CalculateSensitivity must all agree on that choice. Each
 * sensitivity is a central difference, taken by nudging one component on the sub-calculation that
 * is already configured. BlockCalculations passes the uncertainties, sensitivities and divisors to
 * CommonFunctions.Fun_Comb_Unc, and the two Update methods turn the same numbers into report
 * tables.
 */
using System;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System.Linq;
using System.Data;
using Mitevik.UncertaintyPlus.Model;
using System.Collections.Generic;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The composition inputs used throughout, such as methaneInput and methaneMolInput, are not
    /// declared in this class, so they come from CompositionCalculation. For each component, the
    /// plain input is the amount passed to the sub-calculation. The Mol input is treated as that
    /// amount's uncertainty: it fills C_Array and the uncertainty column of the report.
    /// </summary>
    public class BL006 : CompositionCalculation
    {
        public const string CalcTitle = "Standard Density";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "18/03/2022";


        #region Option Groups        
        /// <summary>
        /// Kept as a field because InitActivations needs this second group labelled "Standard",
        /// while the first group with that label is found by its id "Std".
        /// </summary>
        private OptionGroup c111StdGroup;
        /// <summary>
        /// The three reference options share one radio group. aga8Option and astmOption are tested
        /// in the same order in ConfigureSubCalc, GetStdDensityFromSubCalc, CalculateSensitivity
        /// and GetSubCalcId. iso6976Option is never tested there, so it is reached only through the
        /// final else branch of each.
        /// </summary>
        private Option aga8Option;
        private Option astmOption;
        private Option iso6976Option;
        /// <summary>
        /// Options of c111StdGroup. Each one activates its own RefTemp group in InitActivations and
        /// also selects the matching branch of ConfigureC111. The 16 choice is the fallback there
        /// when none of the other three is set.
        /// </summary>
        private Option c11183Std;
        private Option c11189Std;
        private Option c11195Std;
        private Option c11116Std;
        #endregion

        #region Option Activations
        /// <summary>
        /// Makes the neo-pentane reassignment input depend on the given option; InitActivations
        /// passes the "2017" Std option. Because the method is virtual, a derived class can change
        /// which reassigned inputs that option controls.
        /// </summary>
        protected virtual void InitReallocationActivations(Option option)
        {
            // The id must equal the trimmed neo-pentane name in reAllocationTable, because
            // InitReallocationInputs registers each input under that trimmed name.
            option.Activates(GetInput("2-Dimethylpropane (Neopentane)"));
        }
        #endregion

        #region Inputs
        /// <summary>
        /// Kept in fields so that BlockCalculations, CalculateSensitivity's callers and both report
        /// builders can reach these inputs without a lookup by id.
        /// </summary>
        private Input kfactor;
        private Input ueosInput;

        /// <summary>
        /// Adds one percent input per reAllocationTable row. The trimmed first item becomes the
        /// input id, which InitActivations and ConfigureC318 look up again, so ids must stay unique
        /// and match exactly after trimming. The label joins the trimmed name and formula:
        /// "Methanol(Methyl alcohol)" with "  CH4O" gives "Methanol(Methyl alcohol) CH4O". A row
        /// with an empty formula, such as "All other C6 hydrocarbons", keeps a trailing space.
        /// </summary>
        protected virtual void InitReallocationInputs()
        {
            // Runs once per table row. No two rows share a name, which keeps every generated input
            // id distinct.
            foreach (var reallocationRow in reAllocationTable)
            {
                // Exactly one table row contains "Neopentane", so only that row gets true for this
                // flag. InitActivations and ConfigureC318 single out the same row with the same
                // kind of test.
                bool inputVisibility = reallocationRow.Item1.Trim().Contains("Neopentane");
                AddInput("Fluids", "Components to be reassigned", reallocationRow.Item1.Trim(), reallocationRow.Item1.Trim() + " " + reallocationRow.Item2.Trim(), 0, inputVisibility, new UTFactor(), (Enum)FactorUnits.PerCent);
            }
        }
        #endregion

        #region Constants

        #endregion

        #region Intermediates

        #endregion

        #region Outputs

        #endregion
        /// <summary>
        /// Divisors for the 22 component uncertainties, in the index order used by C_Array, the
        /// c0–c21 outputs and GetSubCalcId. Each uncertainty is divided by its entry; with 2, a 0.2
        /// % uncertainty becomes 0.1 %. PDDivArray can replace this array, and every index from 0
        /// to 21 is read, so a replacement needs at least 22 entries.
        /// </summary>
        double[] PD_Div = new double[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };                       
        /// <summary>
        /// One instance of each sub-calculation lives as long as this object. The Configure methods
        /// overwrite its options and inputs on every density evaluation. CalculateSensitivity then
        /// changes one input on it for a while, so it perturbs whatever state the last
        /// configuration left behind.
        /// </summary>
        C111 c111 = new C111();
        C156 c156 = new C156();
        C263 c263 = new C263();
        C318 c318 = new C318();

        /// <summary>
        /// Trace components that can be entered separately. Item1, trimmed, is the input id on both
        /// this calculation and c318; Item2 is the formula appended to the label; Item3 is a
        /// component name. Stray spaces in the strings do no harm because every read trims them. C#
        /// runs instance field initializers before the base constructor, so the table is filled
        /// even if the Init methods run during base construction.
        /// </summary>
        protected List<Tuple<string, string, string>> reAllocationTable =
          new List<Tuple<string, string, string>> {
                {new Tuple<string, string, string>("Methanol(Methyl alcohol)", "  CH4O", "Ethane") },
                {new Tuple<string, string, string>("Methanethiol(Methyl mercaptan)", "  CH4S", "Propane") },
                {new Tuple<string, string, string>("Acetylene(Ethyne)", "C2H2", "Ethane") },
                {new Tuple<string, string, string>("Ethylene(Ethene)", "C2H4", "Ethane") },
                {new Tuple<string, string, string>("Propadiene", "C3H4", "Propane") },
                {new Tuple<string, string, string>("Propylene(Propene)", " C3H6", "Propane") },
                {new Tuple<string, string, string>("1,2 - Butadiene", " C4H6", "Butane") },
                {new Tuple<string, string, string>("1,3 - Butadiene", " C4H6", "Butane") },
                {new Tuple<string, string, string>("1 - Butene", " C4H8", "Butane") },
                {new Tuple<string, string, string>("cis - 2 - Butene", "C4H8 ", "Butane") },
                {new Tuple<string, string, string>("trans - 2 - Butene", " C4H8 ", "Butane") },
                {new Tuple<string, string, string>("2 - Methylpropene", " C4H8 ", "Butane") },
                {new Tuple<string, string, string>("1 - Pentene", " C5H10", "Pentane") },
                {new Tuple<string, string, string>("Cyclopentane", " C5H10 ", "Pentane") },
                {new Tuple<string, string, string>("2-Dimethylpropane (Neopentane)", "C5H12", "Pentane") },
                {new Tuple<string, string, string>("Methylcyclopentane", "  C6H12", "Hexane") },
                {new Tuple<string, string, string>("Cyclohexane", "  C6H12", "Hexane") },
                {new Tuple<string, string, string>("2 - Methylpentane", "  C6H14", "Hexane") },
                {new Tuple<string, string, string>("3 - Methylpentane", "  C6H14", "Hexane") },
                {new Tuple<string, string, string>("2,2 - Dimethylbutane", "  C6H14", "Hexane") },
                {new Tuple<string, string, string>("2,3 - Dimethylbutane", "  C6H14", "Hexane") },
                {new Tuple<string, string, string>("Benzene", "  C6H6", "Pentane") },
                {new Tuple<string, string, string>("All other C6 hydrocarbons", "", "Hexane") },
                {new Tuple<string, string, string>("Ethylcyclopentane", "  C7H14", "Heptane") },
                {new Tuple<string, string, string>("Methylcyclohexane", "  C7H14", "Heptane") },
                {new Tuple<string, string, string>("Toluene(Methylbenzene)", "  C7H8 ", "Hexane") },
                {new Tuple<string, string, string>("All other C7 hydrocarbons", "", "Heptane") },
                {new Tuple<string, string, string>("Ethylbenzene", "  C8H10", "Heptane") },
                {new Tuple<string, string, string>("o - Xylene", "  C8H10", "Heptane") },
                {new Tuple<string, string, string>("Ethylcyclohexane", "  C8H16", "Octane") },
                {new Tuple<string, string, string>("All other C8 hydrocarbons", "", "Octane") },
                {new Tuple<string, string, string>("All other C9 hydrocarbons", "", "Nonane") },
                {new Tuple<string, string, string>("All other C10 hydrocarbons", "", "Decane") },
                {new Tuple<string, string, string>("All higher hydrocarbons", "", "Decane") },
                {new Tuple<string, string, string>("Carbonyl sulfide(Carbon oxysulfide)", "COS", "Butane") },
                {new Tuple<string, string, string>("Carbon disulfide", "CS2", "Pentane") },
                {new Tuple<string, string, string>("Hydrogen cyanide", "HCN", "Ethane") },
                {new Tuple<string, string, string>("Nitrous oxide", "N2O", "Carbon dioxide") },
                {new Tuple<string, string, string>("Neon", "Ne", "Argon") },
                {new Tuple<string, string, string>("Ammonia", "NH3", "Methane") },
                {new Tuple<string, string, string>("Sulfur dioxide", "SO2", "Butane") },
            };

        /// <summary>
        /// Sets the identifying metadata, stores the two report builders as delegates and also
        /// builds both tables at once. Both builders read inputs and outputs such as StdDensity and
        /// kfactor, so these must already exist when this body runs. Building the input table runs
        /// BlockCalculations, and with it a full density and sensitivity evaluation.
        /// </summary>
        public BL006()
        {
            UncertaintyRef = "BL-006";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsing with the en-GB culture fixes day-first ordering, so the result does not
            // depend on the machine's current culture.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// Creates every option group up front; InitActivations decides which ones apply. Option
        /// ids matter beyond this method. The Std, addto, calcmethod and TabYrOptnGp selections are
        /// forwarded to the sub-calculations by Id, so these ids must equal the ids in the matching
        /// sub-calculation groups.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Selects the sub-calculation. AGA is the default here and "2017" is the default in
            // the next group, so a fresh instance uses c318.
            var optionGroup = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            aga8Option = optionGroup.AddOption("AGA", true, true, "AGA 8");
            astmOption = optionGroup.AddOption("ASTM", false, true, "ASTM D3588");
            iso6976Option = optionGroup.AddOption("ISO", false, true, "ISO 6976");

            // The "2017" choice sends aga8Option to c318. A selection of "85" or "94" goes to
            // c156, and its Id is copied into c156's Std group.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Std", "Standard", false);
            optionGroup.AddOption("85", false, true, "1985");
            optionGroup.AddOption("94", false, true, "1994");
            optionGroup.AddOption("2017", true, true, "2017");

            // The selected Id is copied unchanged into the addto group of c156 or c318, so
            // "iPentane" and "nPentane" must exist there.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "addto", "Add neo-Pentane to", false);
            optionGroup.AddOption("iPentane", true);
            optionGroup.AddOption("nPentane", false);

            // Copied by Id to c318 only; ConfigureC156 passes no calcmethod choice to c156.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "calcmethod", "Calculation Method", false);
            optionGroup.AddOption("No Phase checks", false);
            optionGroup.AddOption("Two Phase check", true);
            optionGroup.AddOption("Liquid Phase check", false);

            // ExtendedAnalysis is copied to c318. It also decides in ConfigureC318 whether every
            // reassigned trace input is sent or only neo-pentane.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Gas Analysis", "Gas Analysis", false);
            optionGroup.AddNamedOption("NoExtendedAnalysis", "No Extended Analysis", true);
            optionGroup.AddNamedOption("ExtendedAnalysis", "Extended Analysis", false);

            // Read only under astmOption. ConfigureC263 forwards the selected Id to c263's group
            // of the same name, so these ids must exist in that group.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "TabYrOptnGp", "GPA 2145 physical constants reference table", false);
            optionGroup.AddNamedOption("1989Optn", "1989", true);
            optionGroup.AddNamedOption("2000Optn", "2000", false);
            optionGroup.AddNamedOption("2003Optn", "2003", false);
            optionGroup.AddNamedOption("2009Optn", "2009", false);

            // A second group labelled "Standard", with id C111Std, used only for c111. The chained
            // assignment stores the group in c111StdGroup and keeps optionGroup pointing at it for
            // the AddOption calls below.
            c111StdGroup = optionGroup = AddOptionGroup(OptionGroupType.Radio, "C111Std", "Standard", false);
            c11183Std = optionGroup.AddOption("83", false, true, "1983");
            c11189Std = optionGroup.AddOption("89", false, true, "1989");
            c11195Std = optionGroup.AddOption("95", false, true, "1995");
            c11116Std = optionGroup.AddOption("16", true, true, "2016");

            // One reference-temperature group per c111 standard; each later group has a longer
            // list of options. ConfigureC111 reads these by option id through if/else chains whose
            // final else selects the group's last option. An option added here therefore needs a
            // new branch there, or selecting it gives that last option.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp83", "Reference Temperature (Combustion/Metering)", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);
           
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp89", "Reference Temperature (Combustion/Metering)", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);
            optionGroup.AddNamedOption("25_20", "25/20", false, true);
            
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp95", "Reference Temperature (Combustion/Metering)", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);
            optionGroup.AddNamedOption("25_20", "25/20", false, true);
            optionGroup.AddNamedOption("20_20", "20/20", false, true);
            optionGroup.AddNamedOption("25_15", "25/15", false, true);

            optionGroup = AddOptionGroup(OptionGroupType.Radio, "RefTemp16", "Reference Temperature (Combustion/Metering)", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);
            optionGroup.AddNamedOption("25_20", "25/20", false, true);
            optionGroup.AddNamedOption("20_20", "20/20", false, true);
            optionGroup.AddNamedOption("25_15", "25/15", false, true);
            optionGroup.AddNamedOption("60_60", "60/60", false, true);
        }

        /// <summary>
        /// Adds this calculation's own inputs, then the reassignment inputs, then calls
        /// base.InitInputs. kfactor and ueosInput are stored because BlockCalculations and the
        /// report builders read them on every run.
        /// </summary>
        protected override void InitInputs()
        {
            // k has two uses: it is the EOS divisor in PDDiv and the last argument of
            // Fun_Comb_Unc. With the default of 2, the EOS row of the report shows half of the
            // absolute EOS uncertainty.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            // Base pressure is forwarded to c156, c263 and c318, and to c111 only for the 16
            // standard. Base temperature goes only to c156 and c318.
            AddInput("Inputs", "BasePress", "Base pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "BaseTemp", "Base temperature", 15, false, new UTTemperature(), TemperatureUnits.Celcius);
            // Relative uncertainty of the equation of state. BlockCalculations multiplies its
            // double value by the standard density to get an absolute term.
            ueosInput = AddInput("Inputs", "UEOS", "Uncertainty in equation of state", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            // Runs before base.InitInputs and reads only reAllocationTable, so it does not depend
            // on anything the base adds.
            InitReallocationInputs();
            base.InitInputs();
        }

        /// <summary>
        /// Registers outputs as lambdas that are handed to AddOutput, not evaluated here. c0 to c22
        /// are the sensitivity coefficients, and the four outputs below form the result. Each of
        /// the three uncertainty lambdas calls BlockCalculations on its own.
        /// </summary>
        protected override void InitOutputs()
        {
            #region c

            // Output cN wraps CalculateSensitivity for component index N and passes the double
            // value of that component's Mol input as the uncertainty. BlockCalculations reads
            // these outputs back by name into S_Array, so the index, the name and the S_Array slot
            // must agree.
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
            // c22 is the sensitivity of the EOS term. It is fixed at 1 because that term already
            // enters C_Array as an absolute density.
            AddOutput("Coefficients", "c22", () => 1, false, new UTScalar(), ScalarUnits.Scalar);

            #endregion

            // Groups the density with its three uncertainties. Each uncertainty takes one slot of
            // the first array from BlockCalculations, labelled as follows: 0 is expanded absolute,
            // 1 is expanded relative in percent, and 2 is standard absolute. If the order returned
            // by Fun_Comb_Unc changes, these indices must change with it.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput ("Outputs", "StdDensity", "Standard density", CalculateStdDensity, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsStdDensity", "Absolute uncertainty in standard density (Standard)", () => BlockCalculations()[0][2], true, new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsStdDensity", "Absolute uncertainty in standard density (Expanded)", () => BlockCalculations()[0][0], true, new UTDensity(), DensityUnits.Kgperm3),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelStdDensity", "Relative uncertainty in standard density (Expanded)", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }        

        /// <summary>
        /// Wires which options make which groups and inputs relevant. aga8Option controls Std,
        /// addto and both base conditions. The "2017" Std option also controls calcmethod, addto,
        /// Gas Analysis and the neo-pentane input. astmOption controls TabYrOptnGp and base
        /// pressure, and iso6976Option controls the c111 standard and its RefTemp groups.
        /// </summary>
        protected override void InitActivations()
        {
            aga8Option.Activates(GetOptionGroup("Std"));
            aga8Option.Activates(GetOptionGroup("addto"));
            aga8Option.Activates(GetInput("BasePress"));
            aga8Option.Activates(GetInput("BaseTemp"));

            // The "2017" option is found by id. Renaming it in InitOptionGroups would break this
            // line and the same lookups in ConfigureSubCalc, GetStdDensityFromSubCalc and
            // CalculateSensitivity.
            var std2017Option = GetOptionGroup("Std").GetOption("2017");
            std2017Option.Activates(GetOptionGroup("calcmethod"));
            std2017Option.Activates(GetOptionGroup("addto"));
            std2017Option.Activates(GetOptionGroup("Gas Analysis"));

            InitReallocationActivations(std2017Option);

            // Every reassignment input except neo-pentane is tied to ExtendedAnalysis. Neo-pentane
            // is left to InitReallocationActivations, so it is available whenever "2017" is
            // chosen, with or without extended analysis. This matches ConfigureC318, which copies
            // neo-pentane alone when extended analysis is off.
            var xIsolatedEnabled = GetOptionGroup("Gas Analysis").GetOption("ExtendedAnalysis");
            foreach (var reallocationRow in reAllocationTable)
            {
                // The same "Neopentane" test as in InitReallocationInputs; both must pick out the
                // same single row.
                if (!reallocationRow.Item1.Trim().Contains("Neopentane"))
                {
                    xIsolatedEnabled.Activates(GetInput(reallocationRow.Item1.Trim()));
                }
            }


            astmOption.Activates(GetOptionGroup("TabYrOptnGp"));
            astmOption.Activates(GetInput("BasePress"));

            iso6976Option.Activates(c111StdGroup);
            // Each RefTemp group is tied to iso6976Option together with the one C111Std option
            // whose branch in ConfigureC111 reads that group.
            iso6976Option.Activates(GetOptionGroup("RefTemp83"), c11183Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp89"), c11189Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp95"), c11195Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp16"), c11116Std);
        }

        /// <summary>
        /// Returns three arrays: the result of Fun_Comb_Unc, the 23 sensitivities, and a
        /// one-element array holding the absolute EOS uncertainty. The three arrays passed in all
        /// have 23 slots in the same order, the 22 components followed by the EOS term, and
        /// Fun_Comb_Unc pairs them by position.
        /// </summary>
        double[][] BlockCalculations()
        {
            // Read first because evaluating StdDensity runs CalculateStdDensity, which configures
            // the selected sub-calculation. The c0–c21 outputs read further down perturb that
            // configured object without configuring it again.
            double standardDensity = (double)GetOutput("StdDensity").OutputUnit;
            double UncertaintyInEOS = (double)ueosInput.InputUnit;
            #region variable declarations

            // Component uncertainties in percent, followed by the EOS term as an absolute density.
            // For example, a UEOS double value of 0.001 and a standard density of 0.8 put 0.0008
            // in the last slot.
            double[] C_Array = new double[23] {       methaneMolInput.InputUnit[FactorUnits.PerCent],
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
                                                      (UncertaintyInEOS * standardDensity), };
                                                

            // Sensitivities are read back through the outputs, so each cN read can run a pair of
            // perturbed sub-calculation evaluations. A component with zero uncertainty gives 0
            // without running the sub-calculation.
            double[] S_Array = new double[23] {       (double)GetOutput("c0").OutputUnit,
                                                      (double)GetOutput("c1").OutputUnit,
                                                      (double)GetOutput("c2").OutputUnit,
                                                      (double)GetOutput("c3").OutputUnit,
                                                      (double)GetOutput("c4").OutputUnit,
                                                      (double)GetOutput("c5").OutputUnit,
                                                      (double)GetOutput("c6").OutputUnit,
                                                      (double)GetOutput("c7").OutputUnit,
                                                      (double)GetOutput("c8").OutputUnit,
                                                      (double)GetOutput("c9").OutputUnit,
                                                      (double)GetOutput("c10").OutputUnit,
                                                      (double)GetOutput("c11").OutputUnit,
                                                      (double)GetOutput("c12").OutputUnit,
                                                      (double)GetOutput("c13").OutputUnit,
                                                      (double)GetOutput("c14").OutputUnit,
                                                      (double)GetOutput("c15").OutputUnit,
                                                      (double)GetOutput("c16").OutputUnit,
                                                      (double)GetOutput("c17").OutputUnit,
                                                      (double)GetOutput("c18").OutputUnit,
                                                      (double)GetOutput("c19").OutputUnit,
                                                      (double)GetOutput("c20").OutputUnit,
                                                      (double)GetOutput("c21").OutputUnit,
                                                      (double)GetOutput("c22").OutputUnit};

            // The 22 PD_Div entries followed by k, so the EOS slot is divided by the coverage
            // factor instead of by a PD_Div entry.
            double[] PDDiv = new double[23] { PD_Div[0],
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
                                              (double)kfactor.InputUnit};

            #endregion
            // Performs the relative and absolute uncertainty calculations
            double[] URArray = CommonFunctions.Fun_Comb_Unc (C_Array, PDDiv, S_Array, standardDensity, (double)kfactor.InputUnit);
            // The third array repeats standardDensity * UncertaintyInEOS, the last C_Array entry,
            // for the EOS row in UpdateInputTable.
            return new double[][] { URArray, S_Array, new double[] { standardDensity * UncertaintyInEOS } };
        }

        #region Sub-calculation Configuration Methods

        /// <summary>
        /// Writes the current inputs and options into the sub-calculation picked by the reference
        /// options. The branch conditions must stay identical to those in GetStdDensityFromSubCalc
        /// and CalculateSensitivity, because those methods read or perturb whichever object this
        /// method configured.
        /// </summary>
        void ConfigureSubCalc()
        {
            if (aga8Option.BoolValue)
            {
                // Only the "2017" Std option sends aga8Option to c318; "85" and "94" both use
                // c156.
                if (GetOptionGroup("Std").GetOption("2017").BoolValue) { ConfigureC318(); }
                else { ConfigureC156(); }
            }
            else if (astmOption.BoolValue)
            {
                ConfigureC263();
            }
            else { ConfigureC111(); };
        }

        /// <summary>
        /// Reads the density output from the sub-calculation chosen by the same conditions as
        /// ConfigureSubCalc; each sub-calculation names that output differently. The method
        /// configures nothing, which is why CalculateSensitivity can call it repeatedly after
        /// changing one input.
        /// </summary>
        double GetStdDensityFromSubCalc()
        {
            double standardDensity;
            if (aga8Option.BoolValue)
            {
                if (GetOptionGroup("Std").GetOption("2017").BoolValue)
                { standardDensity = (double)c318.GetOutput("BaseDensity").OutputUnit; }
                else { standardDensity = (double)c156.GetOutput("BaseDensity").OutputUnit; }
            }
            else if (astmOption.BoolValue)
            {
                standardDensity = (double)c263.GetOutput("rhoRe").OutputUnit;
            }
            else { standardDensity = (double)c111.GetOutput("RealDensSC").OutputUnit; }
            return standardDensity;
        }

        /// <summary>
        /// Backs the StdDensity output: configure first, then read. Calling
        /// GetStdDensityFromSubCalc alone would return a value based on whatever was last written
        /// to the sub-calculation.
        /// </summary>
        double CalculateStdDensity()
        {
            ConfigureSubCalc();
            return GetStdDensityFromSubCalc();
        }

        /// <summary>
        /// Prepares c111 for the final else branch. NoTail and Rounded are set on every run. Then
        /// one branch per C111Std choice sets the standard, the analysis flags and the reference
        /// temperature, and the composition values are written only after AllInputsToSiUnit.
        /// </summary>
        void ConfigureC111()
        {
            c111.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            c111.GetOptionGroup("MWCalc").GetOption("Rounded").Value = true;
            OptionGroup c111RefTemp;

            // Tested in the order 83, 89, 95, with 16, the default option, as the fallback.
            if (c11183Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("83").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                c111RefTemp = GetOptionGroup("RefTemp83");
                // Each chain checks options in their creation order, and the last else takes the
                // group's final option. With RefTemp83, for example, any selection other than
                // 25_0, 15_0 and 0_0 becomes 15_15.
                if (c111RefTemp.GetOption("25_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                else if (c111RefTemp.GetOption("15_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                else if (c111RefTemp.GetOption("0_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                else c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                c111.GetInput("C5H12_neo").Value = 0;
            }
            else if (c11189Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("89").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                c111RefTemp = GetOptionGroup("RefTemp89");
                if (c111RefTemp.GetOption("25_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                else if (c111RefTemp.GetOption("15_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                else if (c111RefTemp.GetOption("0_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                else if (c111RefTemp.GetOption("15_15").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                else c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                c111.GetInput("C5H12_neo").Value = 0;
            }
            else if (c11195Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("95").Value = true;
                // The 95 and 16 branches switch ExtendedAnalysis and RefineryTraceGases on; the 83
                // and 89 branches switch them off.
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                c111RefTemp = GetOptionGroup("RefTemp95");
                if (c111RefTemp.GetOption("25_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                else if (c111RefTemp.GetOption("15_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                else if (c111RefTemp.GetOption("0_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                else if (c111RefTemp.GetOption("15_15").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                else if (c111RefTemp.GetOption("25_20").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                else if (c111RefTemp.GetOption("20_20").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                else c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
            }
            else
            {
                // Only the 16 branch selects Full in MWCalc, after Rounded was selected at the top
                // of the method. It is also the only branch that passes base pressure to c111.
                c111.GetOptionGroup("Std").GetOption("16").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                c111.GetOptionGroup("MWCalc").GetOption("Full").Value = true;
                c111.GetInput("BasePress").Value = (double)GetInput("BasePress").InputUnit;
                c111RefTemp = GetOptionGroup("RefTemp16");
                if (c111RefTemp.GetOption("25_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                else if (c111RefTemp.GetOption("15_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                else if (c111RefTemp.GetOption("0_0").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                else if (c111RefTemp.GetOption("15_15").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                else if (c111RefTemp.GetOption("25_20").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                else if (c111RefTemp.GetOption("20_20").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                else if (c111RefTemp.GetOption("25_15").BoolValue) c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                else c111.GetOptionGroup("RefTemp").GetOption("60_60").Value = true;                
            }

            // Placed after the option settings and before the composition writes, so the values
            // below are written to inputs that have already been through this call.
            c111.AllInputsToSiUnit();
            // assigning input values to c111
            c111.GetInput("CH4").Value = (double)methaneInput.InputUnit;
            // Every id written here matches one returned by the final branch of GetSubCalcId, so
            // each of the 22 components can later be perturbed on c111.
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
        /// Prepares c156 for aga8Option with a Std choice other than "2017". The selected Std and
        /// addto options are forwarded by Id, so c156 must define the same option ids in its Std
        /// and addto groups.
        /// </summary>
        void ConfigureC156()
        {
            c156.AllInputsToSiUnit();
            // FirstOrDefault returns null when no option in the group is set, and the .Id access
            // below would then throw. The radio group must therefore always have a selection.
            var selectedStandard = GetOptionGroup("Std").Options.Where(x => x.BoolValue).FirstOrDefault();
            c156.GetOptionGroup("Std").GetOption(selectedStandard.Id).Value = true;

            var selectedAddTo = GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            c156.GetOptionGroup("addto").GetOption(selectedAddTo.Id).Value = true;

            // Only the units of the line conditions are set here; no line values are written. c156
            // gets kPaGauge, while ConfigureC318 uses kPa.
            c156.GetInput("LineTemp").Units = (Enum)TemperatureUnits.Celcius;
            c156.GetInput("LinePressure").Units = (Enum)PressureUnits.kPaGauge;
            // Base conditions come from this calculation's own inputs, and both are always sent;
            // c111 receives base pressure only for the 16 standard.
            c156.GetInput("BaseTemp").Value = (double)GetInput("BaseTemp").InputUnit;
            c156.GetInput("BasePressure").Value = (double)GetInput("BasePress").InputUnit;
            c156.GetInput("CH4").Value = (double)methaneInput.InputUnit;
            c156.GetInput("C2H6").Value = (double)ethaneInput.InputUnit;
            c156.GetInput("C3H8").Value = (double)propaneInput.InputUnit;
            c156.GetInput("C4H10_n").Value = (double)nButaneInput.InputUnit;
            c156.GetInput("C4H10_iso").Value = (double)iButaneInput.InputUnit;
            c156.GetInput("C5H12_n").Value = (double)nPentaneInput.InputUnit;
            c156.GetInput("C5H12_iso").Value = (double)iPentaneInput.InputUnit;
            c156.GetInput("C5H12_neo").Value = (double)neoPentaneInput.InputUnit;
            c156.GetInput("C6H14_n").Value = (double)nHexaneInput.InputUnit;
            c156.GetInput("C7H16_n").Value = (double)nHeptaneInput.InputUnit;
            c156.GetInput("C8H18_n").Value = (double)nOctaneInput.InputUnit;
            c156.GetInput("C9H20_n").Value = (double)nNonaneInput.InputUnit;
            c156.GetInput("C10H22_n").Value = (double)nDecaneInput.InputUnit;
            c156.GetInput("N2").Value = (double)nitrogenInput.InputUnit;
            c156.GetInput("CO2").Value = (double)carbonDioxideInput.InputUnit;
            c156.GetInput("H2").Value = (double)hydrogenInput.InputUnit;
            c156.GetInput("H2O").Value = (double)waterInput.InputUnit;
            c156.GetInput("H2S").Value = (double)hydrogenSulphideInput.InputUnit;
            c156.GetInput("He").Value = (double)heliumInput.InputUnit;
            c156.GetInput("Ar").Value = (double)argonInput.InputUnit;
            c156.GetInput("CO").Value = (double)carbonMonoxideInput.InputUnit;
            c156.GetInput("O2").Value = (double)oxygenInput.InputUnit;
        }

        /// <summary>
        /// Prepares c263 for astmOption. The gas analysis choice is fixed to RefOptn and the
        /// TabYrOptnGp selection is forwarded by Id. As in ConfigureC111 and unlike ConfigureC156
        /// and ConfigureC318, options are set before AllInputsToSiUnit.
        /// </summary>
        void ConfigureC263()
        {
            c263.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;
            var selectedOption = GetOptionGroup("TabYrOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c263.GetOptionGroup("TabYrOptnGp").GetOption(selectedOption.Id).Value = true;
            c263.AllInputsToSiUnit();


            // Base pressure and 16 components are written. Neo-pentane, hydrogen, water, hydrogen
            // sulphide, helium and argon are not, which matches the null ids that GetSubCalcId
            // returns for them under astmOption.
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
        /// Neo-pentane is always written to C318. The addto option tells C318 which pentane should
        /// receive it.
        /// </summary>
        void ConfigureC318()
        {
            // Works through a local alias of c318. Copies calcmethod and addto by Id, mirrors
            // ExtendedAnalysis, sets the line units and base conditions, then writes 21 main
            // components. No C5H12_neo input is written; the trace inputs follow.
            C318 c318Calc = c318;
            c318Calc.AllInputsToSiUnit();
            // Same precondition as in ConfigureC156: if the group has no selected option, the .Id
            // access throws.
            var selectedCalcMethod = GetOptionGroup("calcmethod").Options.Where(x => x.BoolValue).FirstOrDefault();
            c318Calc.GetOptionGroup("calcmethod").GetOption(selectedCalcMethod.Id).Value = true;

            var selectedAddTo = GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            c318Calc.GetOptionGroup("addto").GetOption(selectedAddTo.Id).Value = true;

            // SingleOrDefault finds the option by Id and would throw if two options shared that
            // id. Its Value is passed to c318's ExtendedAnalysis option whether the option is
            // selected or not.
            var gasAnalysisOption = GetOptionGroup("Gas Analysis").Options.SingleOrDefault(x => x.Id == "ExtendedAnalysis");
            c318Calc.GetOptionGroup("Gas Analysis").GetOption("ExtendedAnalysis").SetValue(gasAnalysisOption.Value);

            // Only the line units are set, with no line values. Pressure here is kPa, not the
            // kPaGauge used for c156.
            c318Calc.GetInput("LineTemp").Units = (Enum)TemperatureUnits.Celcius;
            c318Calc.GetInput("LinePressure").Units = (Enum)PressureUnits.kPa;
            c318Calc.GetInput("BaseTemp").Value = (double)GetInput("BaseTemp").InputUnit;
            c318Calc.GetInput("BasePressure").Value = (double)GetInput("BasePress").InputUnit;
            c318Calc.GetInput("CH4").Value = (double)methaneInput.InputUnit;
            c318Calc.GetInput("C2H6").Value = (double)ethaneInput.InputUnit;
            c318Calc.GetInput("C3H8").Value = (double)propaneInput.InputUnit;
            c318Calc.GetInput("C4H10_n").Value = (double)nButaneInput.InputUnit;
            c318Calc.GetInput("C4H10_iso").Value = (double)iButaneInput.InputUnit;
            c318Calc.GetInput("C5H12_n").Value = (double)nPentaneInput.InputUnit;
            c318Calc.GetInput("C5H12_iso").Value = (double)iPentaneInput.InputUnit;
            c318Calc.GetInput("C6H14_n").Value = (double)nHexaneInput.InputUnit;
            c318Calc.GetInput("C7H16_n").Value = (double)nHeptaneInput.InputUnit;
            c318Calc.GetInput("C8H18_n").Value = (double)nOctaneInput.InputUnit;
            c318Calc.GetInput("C9H20_n").Value = (double)nNonaneInput.InputUnit;
            c318Calc.GetInput("C10H22_n").Value = (double)nDecaneInput.InputUnit;
            c318Calc.GetInput("N2").Value = (double)nitrogenInput.InputUnit;
            c318Calc.GetInput("CO2").Value = (double)carbonDioxideInput.InputUnit;
            c318Calc.GetInput("H2").Value = (double)hydrogenInput.InputUnit;
            c318Calc.GetInput("H2O").Value = (double)waterInput.InputUnit;
            c318Calc.GetInput("H2S").Value = (double)hydrogenSulphideInput.InputUnit;
            c318Calc.GetInput("He").Value = (double)heliumInput.InputUnit;
            c318Calc.GetInput("Ar").Value = (double)argonInput.InputUnit;
            c318Calc.GetInput("CO").Value = (double)carbonMonoxideInput.InputUnit;
            c318Calc.GetInput("O2").Value = (double)oxygenInput.InputUnit;
            // Reassigned trace components are copied only when extended analysis is on. Otherwise
            // only neo-pentane, which the 2017 option always activates, is copied.
            if (gasAnalysisOption.BoolValue)
            {
                // Copies the raw Value of every row, neo-pentane included, to the c318 input with
                // the same trimmed id, so c318 must define an input for each reAllocationTable
                // name.
                foreach (var reallocationRow in reAllocationTable)
                {
                    c318Calc.GetInput(reallocationRow.Item1.Trim()).Value = GetInput(reallocationRow.Item1.Trim()).Value;
                }
            }
            else
            {
                // This branch reads through InputUnit, while the extended branch copies Value
                // directly.
                c318Calc.GetInput("2-Dimethylpropane (Neopentane)").Value = (double)GetInput("2-Dimethylpropane (Neopentane)").InputUnit;
            }
        }
        #endregion
        #region Reporting

        /// <summary>
        /// Builds the input uncertainty report with one row per component, one row for the EOS
        /// term, a blank row and a total. Each component row shows the uncertainty, divisor,
        /// standard uncertainty, sensitivity and the product ci·ui. The total is the square root of
        /// the sum of the squared products, computed here on its own rather than taken from
        /// Fun_Comb_Unc.
        /// </summary>
        void UpdateInputTable()
        {
            DataTable mTable = CommonFunctions.CreateInputTableAndColumns();

            // (char)0x25 is '%', so " %" is appended to percent values.
            string symbolStr = " " + (char)0x25 + "";

            // A single BlockCalculations run supplies the sensitivities (result[1]) and the EOS
            // value (result[2][0]); this table does not use result[0].
            var result = BlockCalculations();
            var S_Array = result[1];
            double SumUC_Squire = 0;
            var enumValue = GetOutput("StdDensity").Units;
            // The unit text is the enum description of the StdDensity output, with a leading
            // space. It is appended to every contribution and to the total.
            var stdDensityUnitShortName = " " + EnumHelper.GetDescription(enumValue);
            
            DataRow row = mTable.NewRow();
            row[0] = "CH₄";
            row[1] = methaneInput.Name;
            row[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[0];
            row[5] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) + symbolStr;
            row[6] = S_Array[0];
            row[7] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * S_Array[0]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            // For example, a 0.2 % uncertainty, divisor 2 and sensitivity 0.005 give 0.1 % and a
            // contribution of 0.0005, which adds 2.5e-7 to the sum. The same pattern repeats below
            // for indices 1 to 21, in C_Array order.
            SumUC_Squire += Math.Pow((methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * S_Array[0]), 2);

            row = mTable.NewRow();
            row[0] = "C₂H₆";
            row[1] = ethaneInput.Name;
            row[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[1];
            row[5] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) + symbolStr;
            row[6] = S_Array[1];
            row[7] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * S_Array[1]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * S_Array[1]), 2);

            row = mTable.NewRow();
            row[0] = "C₃H₈";
            row[1] = propaneInput.Name;
            row[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[2];
            row[5] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) + symbolStr;
            row[6] = S_Array[2];
            row[7] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * S_Array[2]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * S_Array[2]), 2);

            row = mTable.NewRow();
            row[0] = "nC₄H₁₀";
            row[1] = nButaneInput.Name;
            row[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[3];
            row[5] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) + symbolStr;
            row[6] = S_Array[3];
            row[7] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * S_Array[3]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * S_Array[3]), 2);

            row = mTable.NewRow();
            row[0] = "iC₄H₁₀";
            row[1] = iButaneInput.Name;
            row[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[4];
            row[5] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) + symbolStr;
            row[6] = S_Array[4];
            row[7] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * S_Array[4]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * S_Array[4]), 2);

            row = mTable.NewRow();
            row[0] = "nC₅H₁₂";
            row[1] = nPentaneInput.Name;
            row[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[5];
            row[5] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) + symbolStr;
            row[6] = S_Array[5];
            row[7] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * S_Array[5]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * S_Array[5]), 2);

            row = mTable.NewRow();
            row[0] = "iC₅H₁₂";
            row[1] = iPentaneInput.Name;
            row[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[6];
            row[5] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) + symbolStr;
            row[6] = S_Array[6];
            row[7] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * S_Array[6]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * S_Array[6]), 2);

            row = mTable.NewRow();
            row[0] = "neoC₅H₁₂";
            row[1] = neoPentaneInput.Name;
            row[2] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[7];
            row[5] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) + symbolStr;
            // Under astmOption this sensitivity is 0, because GetSubCalcId has no c263 id for
            // neo-pentane, so the row adds nothing to the sum.
            row[6] = S_Array[7];
            row[7] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * S_Array[7]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * S_Array[7]), 2);

            row = mTable.NewRow();
            row[0] = "nC₆H₁₄";
            row[1] = nHexaneInput.Name;
            row[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[8];
            row[5] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) + symbolStr;
            row[6] = S_Array[8];
            row[7] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * S_Array[8]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * S_Array[8]), 2);

            row = mTable.NewRow();
            row[0] = "nC₇H₁₆";
            row[1] = nHeptaneInput.Name;
            row[2] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[9];
            row[5] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) + symbolStr;
            row[6] = S_Array[9];
            row[7] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * S_Array[9]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * S_Array[9]), 2);

            row = mTable.NewRow();
            row[0] = "nC₈H₁₈";
            row[1] = nOctaneInput.Name;
            row[2] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[10];
            row[5] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) + symbolStr;
            row[6] = S_Array[10];
            row[7] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * S_Array[10]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * S_Array[10]), 2);

            row = mTable.NewRow();
            row[0] = "nC₉H₂₀";
            row[1] = nNonaneInput.Name;
            row[2] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[11];
            row[5] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) + symbolStr;
            row[6] = S_Array[11];
            row[7] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * S_Array[11]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * S_Array[11]), 2);

            row = mTable.NewRow();
            row[0] = "nC₁₀H₂₂";
            row[1] = nDecaneInput.Name;
            row[2] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[12];
            row[5] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) + symbolStr;
            row[6] = S_Array[12];
            row[7] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * S_Array[12]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * S_Array[12]), 2);

            row = mTable.NewRow();
            row[0] = "N₂";
            row[1] = nitrogenInput.Name;
            row[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[13];
            row[5] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) + symbolStr;
            row[6] = S_Array[13];
            row[7] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * S_Array[13]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * S_Array[13]), 2);

            row = mTable.NewRow();
            row[0] = "CO₂";
            row[1] = carbonDioxideInput.Name;
            row[2] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[14];
            row[5] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) + symbolStr;
            row[6] = S_Array[14];
            row[7] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * S_Array[14]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * S_Array[14]), 2);

            row = mTable.NewRow();
            row[0] = "H₂";
            row[1] = hydrogenInput.Name;
            row[2] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[15];
            row[5] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) + symbolStr;
            row[6] = S_Array[15];
            row[7] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * S_Array[15]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * S_Array[15]), 2);

            row = mTable.NewRow();
            row[0] = "H₂O";
            row[1] = waterInput.Name;
            row[2] = waterMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[16];
            row[5] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) + symbolStr;
            row[6] = S_Array[16];
            row[7] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * S_Array[16]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * S_Array[16]), 2);

            row = mTable.NewRow();
            row[0] = "H₂S";
            row[1] = hydrogenSulphideInput.Name;
            row[2] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[17];
            row[5] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) + symbolStr;
            row[6] = S_Array[17];
            row[7] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * S_Array[17]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * S_Array[17]), 2);

            row = mTable.NewRow();
            row[0] = "He";
            row[1] = heliumInput.Name;
            row[2] = heliumMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[18];
            row[5] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) + symbolStr;
            row[6] = S_Array[18];
            row[7] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * S_Array[18]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * S_Array[18]), 2);

            row = mTable.NewRow();
            row[0] = "Ar";
            row[1] = argonInput.Name;
            row[2] = argonMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[19];
            row[5] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) + symbolStr;
            row[6] = S_Array[19];
            row[7] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * S_Array[19]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * S_Array[19]), 2);

            row = mTable.NewRow();
            row[0] = "CO";
            row[1] = carbonMonoxideInput.Name;
            row[2] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[20];
            row[5] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) + symbolStr;
            row[6] = S_Array[20];
            row[7] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * S_Array[20]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * S_Array[20]), 2);

            row = mTable.NewRow();
            row[0] = "O₂";
            row[1] = oxygenInput.Name;
            row[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + symbolStr;
            row[3] = "Normal";
            row[4] = PD_Div[21];
            row[5] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) + symbolStr;
            row[6] = S_Array[21];
            row[7] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * S_Array[21]) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            SumUC_Squire += Math.Pow((oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * S_Array[21]), 2);

            // The EOS row uses the kfactor input as divisor and sensitivity 1.
            var UEOS = result[2][0];
            row = mTable.NewRow();
            row[0] = "EOS";
            row[1] = "Equation of state";
            row[2] = UEOS;
            row[3] = "Normal";
            row[4] = (double)kfactor.InputUnit;
            row[5] = UEOS / (double)kfactor.InputUnit;
            row[6] = 1;
            row[7] = (UEOS / (double)kfactor.InputUnit) + stdDensityUnitShortName;
            mTable.Rows.Add(row);
            // The EOS contribution is UEOS / k. With UEOS 0.0008 and k 2, it is 0.0004 and adds
            // 1.6e-7 to the sum.
            SumUC_Squire += Math.Pow((UEOS / (double)kfactor.InputUnit), 2);

            // An empty row separates the component rows from the total.
            row = mTable.NewRow();
            mTable.Rows.Add(row);

            row = mTable.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // Continuing the examples above, a sum of 2.5e-7 + 1.6e-7 = 4.1e-7 gives a total of
            // about 0.00064.
            row[7] = Math.Sqrt(SumUC_Squire) + stdDensityUnitShortName;
            mTable.Rows.Add(row);

            // The list is replaced on each call and always holds a single table.
            InputTables = new List<UncertaintyTable>
            {
                new UncertaintyTable { Table = mTable } 
            };
        }        

        /// <summary>
        /// Builds the one-row result table from the four outputs registered in InitOutputs. The
        /// three uncertainty outputs are backed by lambdas that call BlockCalculations.
        /// </summary>
        void UpdateOutputTable()
        {            
            DataTable mTable = CommonFunctions.CreateOutputTableAndColumns();
            var enumValue = GetOutput("StdDensity").Units;
            var stdDensityUnitShortName = EnumHelper.GetDescription(enumValue);
            DataRow row = mTable.NewRow();
            row[0] = "ρS";            
            row[1] = "Standard density";
            // string.Format without a format provider uses the current culture's number format for
            // these values.
            row[2] = string.Format("{0} {1}", (double)GetOutput("StdDensity").OutputUnit, stdDensityUnitShortName);
            row[3] = string.Format("{0} {1}", (double)GetOutput("StdAbsStdDensity").OutputUnit, stdDensityUnitShortName);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", (double)GetOutput("ExpAbsStdDensity").OutputUnit, stdDensityUnitShortName);
            // The relative uncertainty is read in FactorUnits.PerCent and given a literal " %"
            // suffix instead of a unit description.
            row[7] = GetOutput("ExpRelStdDensity").OutputUnit[FactorUnits.PerCent] + " %";
            mTable.Rows.Add(row);

            OutputTable = mTable;
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Central-difference sensitivity of standard density to one component. The component's
        /// value on the configured sub-calculation is moved down and then up by its divided
        /// uncertainty, in percent, and the density change is divided by the span. For example,
        /// value 0.9 and uncertainty 0.002 with divisor 2 give a step of 0.1. The input is set to
        /// 89.9, then 90.1, and s = (ρhigh − ρlow) / 0.2.
        /// </summary>
        double CalculateSensitivity(int index, double uncertaintyValue)
        {
            double s = 0;
            // Zero or negative uncertainty returns 0 without touching the sub-calculation, so such
            // a component adds nothing and costs no evaluations.
            if (uncertaintyValue > 0)
            {
                string subcalcInput = GetSubCalcId(index);
                // A null id means the selected sub-calculation has no input for this component;
                // this happens for several components under astmOption and for any index above 21.
                // The sensitivity is then 0.
                if (subcalcInput == null) return 0;
                Calculation subCalc;
                // Same selection order as ConfigureSubCalc; choosing a different object here would
                // perturb a sub-calculation that was not configured for this run.
                if (aga8Option.BoolValue)
                {
                    if (GetOptionGroup("Std").GetOption("2017").BoolValue) subCalc = c318;
                    else subCalc = c156;
                }
                else if (astmOption.BoolValue)
                {
                    subCalc = c263;
                }
                else
                {
                    subCalc = c111;
                }

                var input = subCalc.GetInput(subcalcInput);
                // The stored value is saved so it can be restored after both evaluations.
                var initialValue = input.Value;
                // The unit is switched to percent, and both the value and the uncertainty are
                // multiplied by 100 to match.
                input.Units = (Enum)FactorUnits.PerCent;
                var PDDiv = uncertaintyValue *100 / PD_Div[index];
                var PCHigh = (initialValue*100) + PDDiv;
                var PCLow = (initialValue * 100) - PDDiv;
                input.Value = PCLow;
                // The low side is evaluated first, then the high side. GetStdDensityFromSubCalc
                // picks the object by the same conditions, so both densities come from the input
                // just changed.
                var lowvalue = GetStdDensityFromSubCalc();
                input.Value = PCHigh;
                // The divisor is the full span 2·PDDiv between PCLow and PCHigh.
                s = (GetStdDensityFromSubCalc() - lowvalue) / (2 * PDDiv);
                // Restores the saved value and leaves the input in Decimal units before the next
                // component is perturbed.
                input.Value = initialValue;
                input.Units = (Enum)FactorUnits.Decimal;
            }
            return s;
        }
        /// <summary>
        /// Maps a component index, 0 to 21 in C_Array order, to an input id on the sub-calculation
        /// that the reference options select. The aga8Option branch and the final branch return the
        /// same ids. The astmOption branch uses c263's names and returns null where c263 gets no
        /// value, and any other index returns null.
        /// </summary>
        string GetSubCalcId(int index)
        {
            if (aga8Option.BoolValue)
            {
                // This branch serves both c156 and c318, whichever Std choice is active.
                switch (index)
                {
                    case 0: { return "CH4"; }
                    case 1: { return "C2H6"; }
                    case 2: { return "C3H8"; }
                    case 3: { return "C4H10_n"; }
                    case 4: { return "C4H10_iso"; }
                    case 5: { return "C5H12_n"; }
                    case 6: { return "C5H12_iso"; }
                    case 7: { return "C5H12_neo"; }
                    case 8: { return "C6H14_n"; }
                    case 9: { return "C7H16_n"; }
                    case 10: { return "C8H18_n"; }
                    case 11: { return "C9H20_n"; }
                    case 12: { return "C10H22_n"; }
                    case 13: { return "N2"; }
                    case 14: { return "CO2"; }
                    case 15: { return "H2"; }
                    case 16: { return "H2O"; }
                    case 17: { return "H2S"; }
                    case 18: { return "He"; }
                    case 19: { return "Ar"; }
                    case 20: { return "CO"; }
                    case 21: { return "O2"; }
                    default: { return null; }
                }
            }
            else if (astmOption.BoolValue)
            {
                // Index 7 and indices 15 to 19 return null here because ConfigureC263 writes no
                // value for those components.
                switch (index)
                {
                    case 0: { return "MethaneInput"; }
                    case 1: { return "EthaneInput"; }
                    case 2: { return "PropaneInput"; }
                    case 3: { return "n-ButaneInput"; }
                    case 4: { return "i-ButaneInput"; }
                    case 5: { return "n-PentaneInput"; }
                    case 6: { return "i-PentaneInput"; }
                    case 7: { return null; }// Neo-pentane is not an input.
                    case 8: { return "n-HexaneInput"; }
                    case 9: { return "n-HeptaneInput"; }
                    case 10: { return "n-OctaneInput"; }
                    case 11: { return "n-NonaneInput"; }
                    case 12: { return "n-DecaneInput"; }
                    case 13: { return "NitrogenInput"; }
                    case 14: { return "CarbonDioxideInput"; }
                    case 15: { return null; } // hydrogen is not an input.
                    case 16: { return null; } // water is not an input.
                    case 17: { return null; } // Hydrogen Sulphide is not an input.
                    case 18: { return null; } // Helium is not an input.
                    case 19: { return null; } // Argon is not an input.
                    case 20: { return "CarbonMonoxideInput"; }
                    case 21: { return "OxygenInput"; }
                    default: { return null; }
                }
            }
            else
            {
                switch (index)
                {
                    case 0: { return "CH4"; }
                    case 1: { return "C2H6"; }
                    case 2: { return "C3H8"; }
                    case 3: { return "C4H10_n"; }
                    case 4: { return "C4H10_iso"; }
                    case 5: { return "C5H12_n"; }
                    case 6: { return "C5H12_iso"; }
                    case 7: { return "C5H12_neo"; }
                    case 8: { return "C6H14_n"; }
                    case 9: { return "C7H16_n"; }
                    case 10: { return "C8H18_n"; }
                    case 11: { return "C9H20_n"; }
                    case 12: { return "C10H22_n"; }
                    case 13: { return "N2"; }
                    case 14: { return "CO2"; }
                    case 15: { return "H2"; }
                    case 16: { return "H2O"; }
                    case 17: { return "H2S"; }
                    case 18: { return "He"; }
                    case 19: { return "Ar"; }
                    case 20: { return "CO"; }
                    case 21: { return "O2"; }
                    default: { return null; }
                }
            }
        }
        #endregion
        /// <summary>
        /// Write-only. It replaces the divisors used by BlockCalculations, UpdateInputTable and
        /// CalculateSensitivity. Assigning an array stores the reference, so later changes to the
        /// caller's array also change these divisors.
        /// </summary>
        public double[] PDDivArray
        {
            set { PD_Div = value; }
        }
        /// <summary>
        /// These wrappers repeat the lambdas of outputs c0 to c21, with the same index and the same
        /// Mol input passed as the uncertainty.
        /// </summary>
        double MethaneSensitivity() { return CalculateSensitivity(0, (double)methaneMolInput.InputUnit); }
        double EthaneSensitivity() { return CalculateSensitivity(1, (double)ethaneMolInput.InputUnit); }
        double PropaneSensitivity() { return CalculateSensitivity(2, (double)propaneMolInput.InputUnit); }
        double NButaneSensitivity() { return CalculateSensitivity(3, (double)nButaneMolInput.InputUnit); }
        double IButaneSensitivity() { return CalculateSensitivity(4, (double)iButaneMolInput.InputUnit); }
        double NPentaneSensitivity() { return CalculateSensitivity(5, (double)nPentaneMolInput.InputUnit); }
        double IPentaneSensitivity() { return CalculateSensitivity(6, (double)iPentaneMolInput.InputUnit); }
        double NeoPentaneSensitivity() { return CalculateSensitivity(7, (double)neoPentaneMolInput.InputUnit); }
        double NHexaneSensitivity() { return CalculateSensitivity(8, (double)nHexaneMolInput.InputUnit); }
        double NHeptaneSensitivity() { return CalculateSensitivity(9, (double)nHeptaneMolInput.InputUnit); }
        double NOctaneSensitivity() { return CalculateSensitivity(10, (double)nOctaneMolInput.InputUnit); }
        double NNonaneSensitivity() { return CalculateSensitivity(11, (double)nNonaneMolInput.InputUnit); }
        double NDecaneSensitivity() { return CalculateSensitivity(12, (double)nDecaneMolInput.InputUnit); }
        double NitrogenSensitivity() { return CalculateSensitivity(13, (double)nitrogenMolInput.InputUnit); }
        double CarbonDioxideSensitivity() { return CalculateSensitivity(14, (double)carbonDioxideMolInput.InputUnit); }
        double HydrogenSensitivity() { return CalculateSensitivity(15, (double)hydrogenMolInput.InputUnit); }
        double WaterSensitivity() { return CalculateSensitivity(16, (double)waterMolInput.InputUnit); }
        double HydrogenSulphideSensitivity() { return CalculateSensitivity(17, (double)hydrogenSulphideMolInput.InputUnit); }
        double HeliumSensitivity() { return CalculateSensitivity(18, (double)heliumMolInput.InputUnit); }
        double ArgonSensitivity() { return CalculateSensitivity(19, (double)argonMolInput.InputUnit); }
        double CarbonMonoxideSensitivity() { return CalculateSensitivity(20, (double)carbonMonoxideMolInput.InputUnit); }
        double OxygenSensitivity() { return CalculateSensitivity(21, (double)oxygenMolInput.InputUnit); }
        /// <summary>
        /// Same slot mapping as the uncertainty outputs in InitOutputs; each call runs a full
        /// BlockCalculations.
        /// </summary>
        double StandardAbsoluteUncertainty() { return BlockCalculations()[0][2]; }
        double ExpandedAbsoluteUncertainty() { return BlockCalculations()[0][0]; }
        double ExpandedRelativeUncertainty() { return BlockCalculations()[0][1]; }
    }
}
