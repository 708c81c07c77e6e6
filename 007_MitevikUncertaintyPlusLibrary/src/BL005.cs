/*
 * Computes gas line density and its uncertainty budget. The density comes from one of two
 * calculation objects held for the life of this instance: c318 when the 2017 standard is selected,
 * c156 otherwise. Before each density read, this class copies its options, line conditions and
 * composition into that object. Sensitivity coefficients c1–c24 are found by nudging one input of
 * the same object down and up and differencing its LineDensity, so the density path and the
 * coefficient path share that object's configured state. BlockCalculations gathers standard
 * uncertainties, divisors and coefficients and passes them to CommonFunctions.Fun_Comb_Unc.
 * UpdateInputTable and UpdateOutputTable show the same figures as display rows.
 */
using Mitevik.Pelrevo.Calculation;
using System;
using System.Collections.Generic;
using System.Globalization;
using Mitevik.UnitConverter;
using System.Linq;
using System.Data;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The paired ...Input and ...MolInput members used throughout are inherited from
    /// CompositionCalculation. The plain one is the component amount copied into the density
    /// calculation. The Mol one is treated as that component's uncertainty: it sets the
    /// perturbation step, goes into the combined-uncertainty input array, and appears in the budget
    /// table.
    /// </summary>
    public class BL005 : CompositionCalculation
    {
        public const string CalcTitle = "Density";
        public const int CalcRevision = 1;
        /// <summary>
        /// The constructor parses this with the en-GB culture, so it is read as day/month/year.
        /// Changing its layout would make DateTime.Parse throw or give a different date.
        /// </summary>
        public const string CalcLastModified = "27/04/2022";
        /// <summary>
        /// Each tuple holds three strings. The trimmed first item becomes both the input id here
        /// and the id looked up on c318 when Extended Analysis is on, so it must match there
        /// exactly. The trimmed second item is appended to the input label, and the third names a
        /// component. Because this is a field initializer, C# runs it before the base constructor,
        /// so the list already exists if base construction calls the virtual Init methods.
        /// </summary>
        protected List<Tuple<string, string, string>> reAllocationTable = new List<Tuple<string, string, string>>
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
            new Tuple<string, string, string>("Sulfur dioxide", "SO2", "Butane"),
            };
        /// <summary>
        /// Holds the divisors for components c1–c22, index-aligned with them (index 0 is methane,
        /// index 21 is oxygen). It needs at least 22 entries because indices 0 to 21 are read
        /// directly. Each divisor turns a Mol uncertainty into the standard uncertainty used as the
        /// perturbation step and in the budget. With the default 2, an entry of 0.2 % gives 0.1 %.
        /// </summary>
        double[] PD_Div = new double[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
        /// <summary>
        /// Both objects live as long as this instance and are reconfigured on every density read,
        /// so any input a coefficient calculation changes on them must be put back before the next
        /// read.
        /// </summary>
        C156 c156 = new C156();
        C318 c318 = new C318();


        private Input pressureInput;
        private Input temperatureInput;
        private Input uncertaintyTemperatureInput;
        private Input uncertaintyPressureInput;
        /// <summary>
        /// Coverage factor entered by the user. It is passed to Fun_Comb_Unc, used as the divisor
        /// of the equation-of-state row, and shown in the output table.
        /// </summary>
        private Input kfactor;
        private Input ueosInput;
        /// <summary>
        /// Only its Units are read; they pick the display unit of the pressure row in the input
        /// table.
        /// </summary>
        public Input pressureUnit;
        /// <summary>
        /// Divisors for the pressure and temperature uncertainties. They set the step size of
        /// coefficients c23 and c24 and are also the divisors given to Fun_Comb_Unc and the table
        /// rows, so both uses change together. The write-only properties at the end of the class
        /// set them.
        /// </summary>
        double pressureKfactor = 2.0;
        double temperatureKfactor = 2.0;

        public BL005()
        {
            UncertaintyRef = "BL-005";
            Title = CalcTitle;
            Revision = CalcRevision;
            // A culture-specific parse is used so the day/month/year string does not depend on the
            // machine's regional settings.
            LastModified = DateTime.Parse(CalcLastModified,
                    new CultureInfo("en-GB", false));

            //Initialisation of the tables
            this.UpdateInputTablesMethod = this.UpdateInputTable;
            // These two delegates let the framework rebuild the display tables later. The
            // immediate calls below then build them once, which reads inputs and outputs, so those
            // must already be registered when the constructor body runs.
            this.UpdateOutputTableMetod = this.UpdateOutputTable;
            this.UpdateInputTable();
            this.UpdateOutputTable();
        }

        /// <summary>
        /// Every group is a radio group. The defaults are AGA 8, the 2017 standard, Two Phase
        /// check, neo-pentane added to iPentane, no extended analysis, and a user-entered EOS
        /// uncertainty.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup osref = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference");
            osref.AddOption("AGA", true, true, "AGA 8");

            // Standard
            OptionGroup os = AddOptionGroup(OptionGroupType.Radio, "Std", "Standard");
            // Which option here is selected decides the path: 2017 routes density and coefficients
            // through c318, 85 or 94 through c156. For the EOS band table, 85 maps to std 0 and
            // both others to std 1.
            os.AddOption("85", false, true, "1985");
            os.AddOption("94", false, true, "1994");
            os.AddOption("2017", true, true, "2017");

            // Only ConfigureC318 copies this group, so it matters only under the 2017 standard,
            // which is also the only option that activates it.
            OptionGroup osCalcMeth = AddOptionGroup(OptionGroupType.Radio, "calcmethod", "Calculation Method", false);
            osCalcMeth.AddOption("No Phase checks", false);
            osCalcMeth.AddOption("Two Phase check", true);
            osCalcMeth.AddOption("Liquid Phase check", false);

            // Add neo-Pentane to...
            OptionGroup osNeoPentane = AddOptionGroup(OptionGroupType.Radio, "addto", "Add neo-Pentane to", false);
            // ConfigureC156 and ConfigureC318 copy the selected id into the inner calculation's
            // "addto" group, so these ids must exist there too.
            osNeoPentane.AddOption("iPentane", true);
            osNeoPentane.AddOption("nPentane", false);


            //for Extended gas analysis
            OptionGroup gasAnalysis = AddOptionGroup(OptionGroupType.Radio, "Gas Analysis", "Gas Analysis", false);
            // AddNamedOption gives ids that differ from the labels. ConfigureC318 finds the
            // extended option by its id "ExtendedAnalysis".
            gasAnalysis.AddNamedOption("NoExtendedAnalysis", "No Extended Analysis", true);
            gasAnalysis.AddNamedOption("ExtendedAnalysis", "Extended Analysis", false);

            // "UserEntered" makes GetUEOSInput return the U_EOS input. "Calculated" makes it look
            // the value up with Calc_U_EOS from line pressure and temperature.
            OptionGroup ueosOptionsGroup = AddOptionGroup(OptionGroupType.Radio, "EOS_OP", "Equation of State Uncertainty");
            ueosOptionsGroup.AddOption("UserEntered", true, true, "User Entered");
            ueosOptionsGroup.AddOption("Calculated", false, true, "Calculated");
        }



        /// <summary>
        /// Adds one percent-valued input per reallocation row, all in the same group and subgroup.
        /// It is virtual, so a subclass can supply a different set, but InitActivations and
        /// ConfigureC318 still loop over reAllocationTable and look inputs up by its names.
        /// </summary>
        protected virtual void InitReallocationInputs()
        {
            foreach (var aga8Input in reAllocationTable)
            {
                // The boolean passed to AddInput is true only for the row whose name contains
                // "Neopentane". That row is also the one InitReallocationActivations ties to the
                // 2017 option and the one sent to c318 without extended analysis.
                var defaultValue = aga8Input.Item1.Trim().Contains("Neopentane");
                AddInput("Fluids", "Components to be reassigned", aga8Input.Item1.Trim(), aga8Input.Item1.Trim() + " " + aga8Input.Item2.Trim(), 0.0, defaultValue, new UTFactor(), FactorUnits.PerCent);
            }
        }

        /// <summary>
        /// The order here fixes the order in which the inputs are registered. The reallocation
        /// inputs come after the line-condition inputs, and base.InitInputs runs last.
        /// </summary>
        protected override void InitInputs()
        {
            // This is the only input here created with a true flag and no activating option.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
            // The default of 0.1 % is a relative uncertainty; BlockCalculations multiplies it by
            // the density to get an absolute figure.
            ueosInput = AddInput("Inputs", "U_EOS", "Uncertainty in equation of state for line density", 0.1, false, new UTFactor(), FactorUnits.PerCent);
            ueosInput.Description = "Uncertainty in equation of state";
            // Line pressure and temperature feed both inner calculations directly. Their
            // uncertainties, UPress and UTemp, are read by id in BlockCalculations and through
            // these fields in the coefficients.
            pressureInput = AddInput("Inputs", "Pressure", 0.0, false, new UTPressureU(), PressureUUnits.kPa);
            pressureInput.Description = "** Would normally be hidden **";
            uncertaintyPressureInput = AddInput("Inputs", "UPress", "Uncertainty in pressure", 0.0, false, new UTPressureU(), PressureUUnits.kPa);
            uncertaintyPressureInput.Description = "** Would normally be hidden **";
            temperatureInput = AddInput("Inputs", "Temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            temperatureInput.Description = "** Would normally be hidden **";
            // The temperature uncertainty uses a temperature-difference unit type, so a Celsius
            // line temperature pairs with a kelvin-sized uncertainty.
            uncertaintyTemperatureInput = AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0.0, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
            uncertaintyTemperatureInput.Description = "** Would normally be hidden **";


            // The value of this input is never read; its unit choice is what UpdateInputTable
            // uses.
            pressureUnit = AddInput("Inputs", "PressureUnit", 0.0, false, new UTPressureU(), PressureUUnits.kPa);
            InitReallocationInputs();
            base.InitInputs();
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // The four values are registered together so the framework can pair the density with
            // its uncertainties. Each uncertainty lambda calls BlockCalculations again and takes
            // one index: [2] is the standard absolute, [0] the expanded absolute, and [1] the
            // expanded relative.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "LineDensity", "Line density", CalculateLineDensity, true, new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsDensity", "Absolute uncertainty in density (Standard)", () => BlockCalculations()[2], true, new UTDensity(), DensityUnits.Kgperm3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsDensity", "Absolute uncertainty in density (Expanded)", () => BlockCalculations()[0], true, new UTDensity(), DensityUnits.Kgperm3),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelDensity", "Relative uncertainty in density (Expanded)", () => BlockCalculations()[1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Index 3 is the EOS uncertainty that BlockCalculations appends after the Fun_Comb_Unc
            // result. This reports whichever value GetUEOSInput chose.
            AddOutput("Outputs", "U_EOS", "Uncertainty in equation of state", () => BlockCalculations()[3], true, new UTFactor(), FactorUnits.PerCent);
            // Coefficients c1–c22 each pass the component amount, its Mol uncertainty in percent,
            // the input id on the inner calculation, and the matching PD_Div entry. The id strings
            // must exist on both c156 and c318, since either may be in use.
            AddOutput("Coefficients", "c1", () => CalculateSensitivityCoefficient(methaneInput.InputUnit[FactorUnits.PerCent], methaneMolInput.InputUnit[FactorUnits.PerCent], "CH4", PD_Div[0]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c2", () => CalculateSensitivityCoefficient(ethaneInput.InputUnit[FactorUnits.PerCent], ethaneMolInput.InputUnit[FactorUnits.PerCent], "C2H6", PD_Div[1]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c3", () => CalculateSensitivityCoefficient(propaneInput.InputUnit[FactorUnits.PerCent], propaneMolInput.InputUnit[FactorUnits.PerCent], "C3H8", PD_Div[2]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c4", () => CalculateSensitivityCoefficient(nButaneInput.InputUnit[FactorUnits.PerCent], nButaneMolInput.InputUnit[FactorUnits.PerCent], "C4H10_n", PD_Div[3]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c5", () => CalculateSensitivityCoefficient(iButaneInput.InputUnit[FactorUnits.PerCent], iButaneMolInput.InputUnit[FactorUnits.PerCent], "C4H10_iso", PD_Div[4]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c6", () => CalculateSensitivityCoefficient(nPentaneInput.InputUnit[FactorUnits.PerCent], nPentaneMolInput.InputUnit[FactorUnits.PerCent], "C5H12_n", PD_Div[5]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c7", () => CalculateSensitivityCoefficient(iPentaneInput.InputUnit[FactorUnits.PerCent], iPentaneMolInput.InputUnit[FactorUnits.PerCent], "C5H12_iso", PD_Div[6]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c8", () => CalculateSensitivityCoefficient(neoPentaneInput.InputUnit[FactorUnits.PerCent], neoPentaneMolInput.InputUnit[FactorUnits.PerCent], "C5H12_neo", PD_Div[7]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c9", () => CalculateSensitivityCoefficient(nHexaneInput.InputUnit[FactorUnits.PerCent], nHexaneMolInput.InputUnit[FactorUnits.PerCent], "C6H14_n", PD_Div[8]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c10", () => CalculateSensitivityCoefficient(nHeptaneInput.InputUnit[FactorUnits.PerCent], nHeptaneMolInput.InputUnit[FactorUnits.PerCent], "C7H16_n", PD_Div[9]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c11", () => CalculateSensitivityCoefficient(nOctaneInput.InputUnit[FactorUnits.PerCent], nOctaneMolInput.InputUnit[FactorUnits.PerCent], "C8H18_n", PD_Div[10]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c12", () => CalculateSensitivityCoefficient(nNonaneInput.InputUnit[FactorUnits.PerCent], nNonaneMolInput.InputUnit[FactorUnits.PerCent], "C9H20_n", PD_Div[11]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c13", () => CalculateSensitivityCoefficient(nDecaneInput.InputUnit[FactorUnits.PerCent], nDecaneMolInput.InputUnit[FactorUnits.PerCent], "C10H22_n", PD_Div[12]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c14", () => CalculateSensitivityCoefficient(nitrogenInput.InputUnit[FactorUnits.PerCent], nitrogenMolInput.InputUnit[FactorUnits.PerCent], "N2", PD_Div[13]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c15", () => CalculateSensitivityCoefficient(carbonDioxideInput.InputUnit[FactorUnits.PerCent], carbonDioxideMolInput.InputUnit[FactorUnits.PerCent], "CO2", PD_Div[14]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c16", () => CalculateSensitivityCoefficient(hydrogenInput.InputUnit[FactorUnits.PerCent], hydrogenMolInput.InputUnit[FactorUnits.PerCent], "H2", PD_Div[15]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c17", () => CalculateSensitivityCoefficient(waterInput.InputUnit[FactorUnits.PerCent], waterMolInput.InputUnit[FactorUnits.PerCent], "H2O", PD_Div[16]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c18", () => CalculateSensitivityCoefficient(hydrogenSulphideInput.InputUnit[FactorUnits.PerCent], hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent], "H2S", PD_Div[17]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c19", () => CalculateSensitivityCoefficient(heliumInput.InputUnit[FactorUnits.PerCent], heliumMolInput.InputUnit[FactorUnits.PerCent], "He", PD_Div[18]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c20", () => CalculateSensitivityCoefficient(argonInput.InputUnit[FactorUnits.PerCent], argonMolInput.InputUnit[FactorUnits.PerCent], "Ar", PD_Div[19]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c21", () => CalculateSensitivityCoefficient(carbonMonoxideInput.InputUnit[FactorUnits.PerCent], carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent], "CO", PD_Div[20]), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c22", () => CalculateSensitivityCoefficient(oxygenInput.InputUnit[FactorUnits.PerCent], oxygenMolInput.InputUnit[FactorUnits.PerCent], "O2", PD_Div[21]), false, new UTScalar(), ScalarUnits.Scalar);
            // Pressure and temperature pass their raw InputUnit values and their own k-factors.
            // CalculateSensitivityCoefficient recognises these two ids and leaves the inner
            // input's unit unchanged for them.
            AddOutput("Coefficients", "c23", () => CalculateSensitivityCoefficient(pressureInput.InputUnit, uncertaintyPressureInput.InputUnit, "LinePressure", pressureKfactor), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c24", () => CalculateSensitivityCoefficient(temperatureInput.InputUnit, uncertaintyTemperatureInput.InputUnit, "LineTemp", temperatureKfactor), false, new UTScalar(), ScalarUnits.Scalar);
            // The EOS term already enters the budget as an absolute density uncertainty, so its
            // coefficient is fixed at 1.
            AddOutput("Coefficients", "c25", () => 1.0, false, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Virtual so that a subclass with a different reallocation set can choose what the 2017
        /// option activates. The id must match one created by InitReallocationInputs.
        /// </summary>
        protected virtual void InitReallocationActivations(Option option)
        {
            option.Activates(GetInput("2-Dimethylpropane (Neopentane)"));
        }

        protected override void InitActivations()
        {
            var optionStdOf94 = GetOptionGroup("Std").GetOption("94");
            // addto is activated by both 94 and 2017 but not by 85.
            optionStdOf94.Activates(GetOptionGroup("addto"));

            var optionStdOf2017 = GetOptionGroup("Std").GetOption("2017");
            optionStdOf2017.Activates(GetOptionGroup("calcmethod"));
            optionStdOf2017.Activates(GetOptionGroup("addto"));
            optionStdOf2017.Activates(GetOptionGroup("Gas Analysis"));

            // Under 2017 the neopentane reallocation input is activated even without extended
            // analysis, which is why ConfigureC318 sends it in both branches.
            InitReallocationActivations(optionStdOf2017);

            var optionExtendedAnalysis = GetOptionGroup("Gas Analysis").GetOption("ExtendedAnalysis");
            // Extended Analysis activates every other reallocation input; the neopentane row is
            // skipped because the 2017 option already activates it.
            foreach (var aga8Input in reAllocationTable)
            {
                if (!aga8Input.Item1.Trim().Contains("Neopentane"))
                {
                    optionExtendedAnalysis.Activates(GetInput(aga8Input.Item1.Trim()));
                }
            }
            // The U_EOS input is active only while the user-entered option is selected; otherwise
            // GetUEOSInput ignores it.
            var optionUserEnteredEOS = GetOptionGroup("EOS_OP").GetOption("UserEntered");
            optionUserEnteredEOS.Activates(GetInput("U_EOS"));
        }

        /// <summary>
        /// Every call reconfigures the selected inner calculation from current inputs before
        /// reading its LineDensity. That is why BlockCalculations reads this output first: it
        /// leaves the object that the coefficient outputs then perturb in the current state.
        /// </summary>
        private double CalculateLineDensity()
        {
            double ret = 0;
            if (GetOptionGroup("Std").GetOption("2017").BoolValue)
            {
                ConfigureC318(c318);
                ret = c318.GetOutput("LineDensity").OutputUnit;
            }
            else
            {
                ConfigureC156(c156);
                ret = c156.GetOutput("LineDensity").OutputUnit;
            }
            return ret;
        }

        /// <summary>
        /// Returns a fraction, for example 0.001 for 0.1 %. In Calculated mode it uses the band
        /// table, so with the 2017 standard, 5,000,000 for pressure and 300 for temperature, the
        /// result is 0.001.
        /// </summary>
        private double GetUEOSInput()
        {
            var ueos = 0.0;
            if(GetOptionGroup("EOS_OP").GetOption("UserEntered").BoolValue)
            {
                ueos = ueosInput.InputUnit;
            }
            else
            {
                // These raw values go straight to Calc_U_EOS, which divides pressure by 10^6 and
                // compares temperature with kelvin-sized bounds. The band test therefore depends
                // on the units in which InputUnit returns them.
                double PCalc = pressureInput.InputUnit;
                double TCalc = temperatureInput.InputUnit;

                // Only two band tables exist: std 0 for the 85 standard and std 1 for either 94 or
                // 2017.
                int std = 0;
                if (GetOptionGroup("Std").GetOption("94").BoolValue || GetOptionGroup("Std").GetOption("2017").BoolValue)
                {
                    std = 1;
                }
                ueos = Calc_U_EOS(PCalc, TCalc, std);
            }
            return ueos;
        }

        /// <summary>
        /// Builds three parallel 25-element arrays in one fixed order: 22 components, then
        /// pressure, temperature and EOS. Position i of the uncertainties, divisors and
        /// coefficients must describe the same quantity. The method runs once per uncertainty
        /// output read, so each read recalculates the density and all coefficients.
        /// </summary>
        private double[] BlockCalculations()
        {
            // Reading LineDensity first configures the inner calculation that coefficients c1–c24
            // will perturb when they are read below.
            var densityOutput = (double)GetOutput("LineDensity").OutputUnit;
            var UEOSInput = GetUEOSInput();

            // The last entry is the EOS uncertainty turned into density units. For example, 0.001
            // × 50 kg/m³ gives 0.05, which is paired below with coefficient 1 and the user's
            // k-factor as divisor.
            double[] compInputs = new double[] {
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
            GetInput("UPress").InputUnit,
            GetInput("UTemp").InputUnit,
            UEOSInput * densityOutput
            };

            double[] AGASensOutputs = new double[]
            {
                 GetOutput("c1").OutputUnit,   // methane
                 GetOutput("c2").OutputUnit,   // ethane 
                 GetOutput("c3").OutputUnit,   // propane
                 GetOutput("c4").OutputUnit,   // nButane
                 GetOutput("c5").OutputUnit,   // iButane
                 GetOutput("c6").OutputUnit,   // nPentane                    
                 GetOutput("c7").OutputUnit,  // iPentane
                 GetOutput("c8").OutputUnit,   // neoPentane
                 GetOutput("c9").OutputUnit,   // nHexane
                 GetOutput("c10").OutputUnit,  // nheptane
                 GetOutput("c11").OutputUnit,  // nOctane
                 GetOutput("c12").OutputUnit,  // nNonane
                 GetOutput("c13").OutputUnit,  // ndecane
                 GetOutput("c14").OutputUnit,  // nitrogen
                 GetOutput("c15").OutputUnit,  // carbonDiOxide
                 GetOutput("c16").OutputUnit,  // hydrogen
                 GetOutput("c17").OutputUnit,  // water
                 GetOutput("c18").OutputUnit, // hydrogenSulphide
                 GetOutput("c19").OutputUnit, // helium
                 GetOutput("c20").OutputUnit,  // argon
                 GetOutput("c21").OutputUnit,  // carbonMonoxide
                 GetOutput("c22").OutputUnit,  // oxygen
                 GetOutput("c23").OutputUnit, // Pressure
                 GetOutput("c24").OutputUnit, // Temperature
                 GetOutput("c25").OutputUnit  // UEOS
            };

            // The first 22 divisors must stay in step with PD_Div as used by the coefficient
            // outputs and the table rows. The EOS divisor is the user's coverage factor rather
            // than a fixed value.
            double[] DivValues = new double[]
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

            // InitOutputs reads indices 0 to 2 of this result as expanded absolute, expanded
            // relative and standard absolute uncertainty. Appending the EOS fraction makes it
            // index 3, which the U_EOS output reads.
            double[] result = CommonFunctions.Fun_Comb_Unc(compInputs, DivValues, AGASensOutputs, densityOutput, kfactor.InputUnit);
            return result.Append(UEOSInput).ToArray();
        }

        /// <summary>
        /// Mirrors the caller's option and input state into c156 before each density read. It
        /// relies on the Std and addto groups each having a selected option, since the Id of the
        /// FirstOrDefault result is read without a check.
        /// </summary>
        private void ConfigureC156(C156 calculation)
        {
            // Every c156 input is switched to its SI unit before the plain InputUnit values below
            // are assigned as its values.
            calculation.AllInputsToSiUnit();
            var optionStdInOptionGroup = GetOptionGroup("Std").Options.Where(x => x.BoolValue).FirstOrDefault();
            calculation.GetOptionGroup("Std").GetOption(optionStdInOptionGroup.Id).Value = true;

            var optionAddtoInOptionGroup = GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            calculation.GetOptionGroup("addto").GetOption(optionAddtoInOptionGroup.Id).Value = true;

            // Base conditions get fixed units here, but their values are not set, so whatever c156
            // already holds for them is kept.
            calculation.GetInput("BaseTemp").Units = TemperatureUnits.Celcius;
            calculation.GetInput("BasePressure").Units = PressureUnits.MPa;

            // The line pressure and temperature copied here are the values
            // CalculateSensitivityCoefficient later reads as the unperturbed origin for c23 and
            // c24.
            calculation.GetInput("LineTemp").Value = GetInput("Temperature").InputUnit;
            calculation.GetInput("LinePressure").Value = GetInput("Pressure").InputUnit;
            calculation.GetInput("CH4").Value = methaneInput.InputUnit;
            calculation.GetInput("C2H6").Value = ethaneInput.InputUnit;
            calculation.GetInput("C3H8").Value = propaneInput.InputUnit;
            calculation.GetInput("C4H10_n").Value = nButaneInput.InputUnit;
            calculation.GetInput("C4H10_iso").Value = iButaneInput.InputUnit;
            calculation.GetInput("C5H12_n").Value = nPentaneInput.InputUnit;
            calculation.GetInput("C5H12_iso").Value = iPentaneInput.InputUnit;
            // neo-pentane goes to c156 as an ordinary component. ConfigureC318 does not send this
            // id; there neo-pentane travels as a reallocation row instead.
            calculation.GetInput("C5H12_neo").Value = neoPentaneInput.InputUnit;
            calculation.GetInput("C6H14_n").Value = nHexaneInput.InputUnit;
            calculation.GetInput("C7H16_n").Value = nHeptaneInput.InputUnit;
            calculation.GetInput("C8H18_n").Value = nOctaneInput.InputUnit;
            calculation.GetInput("C9H20_n").Value = nNonaneInput.InputUnit;
            calculation.GetInput("C10H22_n").Value = nDecaneInput.InputUnit;
            calculation.GetInput("N2").Value = nitrogenInput.InputUnit;
            calculation.GetInput("CO2").Value = carbonDioxideInput.InputUnit;
            calculation.GetInput("H2").Value = hydrogenInput.InputUnit;
            calculation.GetInput("H2O").Value = waterInput.InputUnit;
            calculation.GetInput("H2S").Value = hydrogenSulphideInput.InputUnit;
            calculation.GetInput("He").Value = heliumInput.InputUnit;
            calculation.GetInput("Ar").Value = argonInput.InputUnit;
            calculation.GetInput("CO").Value = carbonMonoxideInput.InputUnit;
            calculation.GetInput("O2").Value = oxygenInput.InputUnit;
        }

        /// <summary>
        /// Same role as ConfigureC156 for the 2017 path, but it copies the calculation method and
        /// gas-analysis choice in place of the standard. It relies on calcmethod and addto each
        /// having a selected option.
        /// </summary>
        private void ConfigureC318(C318 calculation)
        {
            calculation.AllInputsToSiUnit();
            var optionCalcmethod = GetOptionGroup("calcmethod").Options.Where(x => x.BoolValue).FirstOrDefault();
            calculation.GetOptionGroup("calcmethod").GetOption(optionCalcmethod.Id).Value = true;

            var optionAddtoInOptionGroup = GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            calculation.GetOptionGroup("addto").GetOption(optionAddtoInOptionGroup.Id).Value = true;

            // The extended-analysis option is looked up by id. Its value is copied with SetValue
            // in both states, so turning extended analysis off is passed on as well.
            var osGasAanalysis = GetOptionGroup("Gas Analysis").Options.SingleOrDefault(x => x.Id == "ExtendedAnalysis");
            calculation.GetOptionGroup("Gas Analysis").GetOption("ExtendedAnalysis").SetValue(osGasAanalysis.Value);

            calculation.GetInput("BaseTemp").Units = TemperatureUnits.Celcius;
            calculation.GetInput("BasePressure").Units = PressureUnits.MPa;

            calculation.GetInput("LineTemp").Value = GetInput("Temperature").InputUnit;
            calculation.GetInput("LinePressure").Value = GetInput("Pressure").InputUnit;
            calculation.GetInput("CH4").Value = methaneInput.InputUnit;
            calculation.GetInput("C2H6").Value = ethaneInput.InputUnit;
            calculation.GetInput("C3H8").Value = propaneInput.InputUnit;
            calculation.GetInput("C4H10_n").Value = nButaneInput.InputUnit;
            calculation.GetInput("C4H10_iso").Value = iButaneInput.InputUnit;
            calculation.GetInput("C5H12_n").Value = nPentaneInput.InputUnit;
            calculation.GetInput("C5H12_iso").Value = iPentaneInput.InputUnit;
            calculation.GetInput("C6H14_n").Value = nHexaneInput.InputUnit;
            calculation.GetInput("C7H16_n").Value = nHeptaneInput.InputUnit;
            calculation.GetInput("C8H18_n").Value = nOctaneInput.InputUnit;
            calculation.GetInput("C9H20_n").Value = nNonaneInput.InputUnit;
            calculation.GetInput("C10H22_n").Value = nDecaneInput.InputUnit;
            calculation.GetInput("N2").Value = nitrogenInput.InputUnit;
            calculation.GetInput("CO2").Value = carbonDioxideInput.InputUnit;
            calculation.GetInput("H2").Value = hydrogenInput.InputUnit;
            calculation.GetInput("H2O").Value = waterInput.InputUnit;
            calculation.GetInput("H2S").Value = hydrogenSulphideInput.InputUnit;
            calculation.GetInput("He").Value = heliumInput.InputUnit;
            calculation.GetInput("Ar").Value = argonInput.InputUnit;
            calculation.GetInput("CO").Value = carbonMonoxideInput.InputUnit;
            calculation.GetInput("O2").Value = oxygenInput.InputUnit;
            // All reallocation values are sent under Extended Analysis. Otherwise only the
            // neopentane row, which the 2017 option always activates, is sent.
            if (osGasAanalysis.BoolValue)
            {
                foreach (var aga8Input in reAllocationTable)
                {
                    calculation.GetInput(aga8Input.Item1.Trim()).Value = GetInput(aga8Input.Item1.Trim()).InputUnit;
                }
            }
            else
            {
                calculation.GetInput("2-Dimethylpropane (Neopentane)").Value = GetInput("2-Dimethylpropane (Neopentane)").InputUnit;
            }
        }

        /// <summary>
        /// Estimates d(LineDensity)/d(input) by a central difference on the inner calculation
        /// already configured by the last density read. The step is uncertaintyValue / pdDivValue.
        /// With composition 90, uncertainty 0.2 and divisor 2, the step is 0.1, densities are taken
        /// at 89.9 and 90.1, and the result is their difference over 0.2. If the uncertainty is
        /// zero or negative it returns 0 without touching the calculation.
        /// </summary>
        private double CalculateSensitivityCoefficient(double compositionInput, double uncertaintyValue, string aga8InputId, double pdDivValue)
        {
            double result = 0;
            Calculation calculation = null;
            // The same Std test as CalculateLineDensity, so the coefficient perturbs the object
            // that produced the density.
            if (GetOptionGroup("Std").GetOption("2017").BoolValue)
            {
                calculation = c318;
            }
            else
            {
                calculation = c156;
            }

            if (uncertaintyValue > 0)
            {
                var calcInput = calculation.GetInput(aga8InputId);
                var origInput = calcInput.Value;

                // Composition arguments come in percent, so the inner input is switched to percent
                // for the perturbation. Pressure and temperature arrive in the same units as the
                // values ConfigureC156/ConfigureC318 assigned, so their units are kept.
                if (aga8InputId != "LinePressure" && aga8InputId != "LineTemp")
                {
                    calcInput.Units = FactorUnits.PerCent;
                }

                var UiMZiPlus = uncertaintyValue / pdDivValue;


                double Zmol1Plus = compositionInput + UiMZiPlus;
                double Zmol1Minus = compositionInput - UiMZiPlus;
                // The lower value is evaluated first and the upper one second. Only the difference
                // between them is used, so the order does not change the result.
                calcInput.Value = Zmol1Minus;

                double f2 = calculation.GetOutput("LineDensity").OutputUnit;


                calcInput.Value = Zmol1Plus;
                double f1 = calculation.GetOutput("LineDensity").OutputUnit;

                // The denominator is the full span between the two evaluation points, twice the
                // step.
                result = (f1 - f2) / (2 * UiMZiPlus);

                // Putting the original value back keeps the shared calculation unchanged for the
                // next coefficient. Otherwise each later coefficient would be taken around a
                // shifted composition or line condition.
                calcInput.Value = origInput;

                // Setting the unit back to Decimal after the original value is restored assumes
                // the inner composition inputs are held in Decimal when configured.
                if (aga8InputId != "LinePressure" && aga8InputId != "LineTemp")
                {
                    calcInput.Units = FactorUnits.Decimal;
                }
            }

            return result;

        }

        /// <summary>
        /// Builds one budget row per uncertainty source. The columns are symbol, name, uncertainty,
        /// distribution, divisor, standard uncertainty, sensitivity coefficient and contribution,
        /// the last being standard uncertainty × coefficient. A blank row and a root-sum-square row
        /// close the table. Each row recomputes from live inputs and outputs, so the table reflects
        /// whatever values are current when the delegate runs.
        /// </summary>
        private void UpdateInputTable()
        {
            var percentUnitDescription = " %";
            var table = CommonFunctions.CreateInputTableAndColumns();
            // Every contribution column is labelled in kg/m³, whatever unit the LineDensity output
            // is set to.
            var unit = string.Format(" {0}", (DensityUnits.Kgperm3).GetDescription());

            var nextRow = table.NewRow();
            nextRow[0] = "CH₄";
            nextRow[1] = methaneInput.Name;
            // The value shown here is the Mol uncertainty in percent, not the component amount.
            // For example, 0.2 % with divisor 2 gives 0.1 % in column 5, and multiplying by c1
            // gives the contribution in column 7.
            nextRow[2] = methaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[0];
            nextRow[5] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c1").OutputUnit;
            nextRow[7] = ((methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) * (double)GetOutput("c1").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "C₂H₆";
            nextRow[1] = ethaneInput.Name;
            nextRow[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[1];
            nextRow[5] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c2").OutputUnit;
            nextRow[7] = ((ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) * (double)GetOutput("c2").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "C₃H₈";
            nextRow[1] = propaneInput.Name;
            nextRow[2] = propaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[2];
            nextRow[5] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c3").OutputUnit;
            nextRow[7] = ((propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) * (double)GetOutput("c3").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "nC₄H₁₀";
            nextRow[1] = nButaneInput.Name;
            nextRow[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[3];
            nextRow[5] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c4").OutputUnit;
            nextRow[7] = ((nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) * (double)GetOutput("c4").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "iC₄H₁₀";
            nextRow[1] = iButaneInput.Name;
            nextRow[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[4];
            nextRow[5] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c5").OutputUnit;
            nextRow[7] = ((iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) * (double)GetOutput("c5").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "nC₅H₁₂";
            nextRow[1] = nPentaneInput.Name;
            nextRow[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[5];
            nextRow[5] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c6").OutputUnit;
            nextRow[7] = ((nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) * (double)GetOutput("c6").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "iC₅H₁₂";
            nextRow[1] = iPentaneInput.Name;
            nextRow[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[6];
            nextRow[5] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c7").OutputUnit;
            nextRow[7] = ((iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) * (double)GetOutput("c7").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "neoC₅H₁₂";
            nextRow[1] = neoPentaneInput.Name;
            nextRow[2] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[7];
            nextRow[5] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c8").OutputUnit;
            nextRow[7] = ((neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) * (double)GetOutput("c8").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "nC₆H₁₄";
            nextRow[1] = nHexaneInput.Name;
            nextRow[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[8];
            nextRow[5] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c9").OutputUnit;
            nextRow[7] = ((nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) * (double)GetOutput("c9").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "nC₇H₁₆";
            nextRow[1] = nHeptaneInput.Name;
            nextRow[2] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[9];
            nextRow[5] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c10").OutputUnit;
            nextRow[7] = ((nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) * (double)GetOutput("c10").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "nC₈H₁₈";
            nextRow[1] = nOctaneInput.Name;
            nextRow[2] = nOctaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[10];
            nextRow[5] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c11").OutputUnit;
            nextRow[7] = ((nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) * (double)GetOutput("c11").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "nC₉H₂₀";
            nextRow[1] = nNonaneInput.Name;
            nextRow[2] = nNonaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[11];
            nextRow[5] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c12").OutputUnit;
            nextRow[7] = ((nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) * (double)GetOutput("c12").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "nC₁₀H₂₂";
            nextRow[1] = nDecaneInput.Name;
            nextRow[2] = nDecaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[12];
            nextRow[5] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c13").OutputUnit;
            nextRow[7] = ((nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) * (double)GetOutput("c13").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "N₂";
            nextRow[1] = nitrogenInput.Name;
            nextRow[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[13];
            nextRow[5] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c14").OutputUnit;
            nextRow[7] = ((nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) * (double)GetOutput("c14").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "CO₂";
            nextRow[1] = carbonDioxideInput.Name;
            nextRow[2] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[14];
            nextRow[5] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c15").OutputUnit;
            nextRow[7] = ((carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) * (double)GetOutput("c15").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "H₂";
            nextRow[1] = hydrogenInput.Name;
            nextRow[2] = hydrogenMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[15];
            nextRow[5] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c16").OutputUnit;
            nextRow[7] = ((hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) * (double)GetOutput("c16").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "H₂O";
            nextRow[1] = waterInput.Name;
            nextRow[2] = waterMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[16];
            nextRow[5] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c17").OutputUnit;
            nextRow[7] = ((waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) * (double)GetOutput("c17").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "H₂S";
            nextRow[1] = hydrogenSulphideInput.Name;
            nextRow[2] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[17];
            nextRow[5] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c18").OutputUnit;
            nextRow[7] = ((hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) * (double)GetOutput("c18").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "He";
            nextRow[1] = heliumInput.Name;
            nextRow[2] = heliumMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[18];
            nextRow[5] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c19").OutputUnit;
            nextRow[7] = ((heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) * (double)GetOutput("c19").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "Ar";
            nextRow[1] = argonInput.Name;
            nextRow[2] = argonMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[19];
            nextRow[5] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c20").OutputUnit;
            nextRow[7] = ((argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) * (double)GetOutput("c20").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "CO";
            nextRow[1] = carbonMonoxideInput.Name;
            nextRow[2] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[20];
            nextRow[5] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c21").OutputUnit;
            nextRow[7] = ((carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) * (double)GetOutput("c21").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "O₂";
            nextRow[1] = oxygenInput.Name;
            nextRow[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent].ToString() + percentUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = PD_Div[21];
            nextRow[5] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]).ToString() + percentUnitDescription;
            nextRow[6] = (double)GetOutput("c22").OutputUnit;
            nextRow[7] = ((oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) * (double)GetOutput("c22").OutputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            // Pressure is shown in the unit chosen on the pressureUnit input, so the uncertainty
            // and the coefficient must both be expressed per that unit.
            var unitPressure = pressureUnit.Units;
            var pressureUnitDescription = string.Format(" {0}", (unitPressure).GetDescription());
            var uValPressure = uncertaintyPressureInput.InputUnit[unitPressure];
            // Convert treats the coefficient as if it were a value in the display unit and returns
            // it in pascals. This multiplies it by the pascals in one display unit, for example
            // 1000 for kPa, which turns a per-pascal slope into a per-kPa slope. The result is
            // correct only if c23 is per pascal.
            var sensPressure = new UTPressureU().Convert((double)GetOutput("c23").OutputUnit, (PressureUUnits)unitPressure, PressureUUnits.Pa);
            nextRow = table.NewRow();
            nextRow[0] = "P";
            nextRow[1] = "Pressure";
            nextRow[2] = uValPressure.ToString() + pressureUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = pressureKfactor;
            nextRow[5] = (uValPressure / pressureKfactor).ToString() + pressureUnitDescription;
            nextRow[6] = sensPressure;
            nextRow[7] = ((uValPressure / pressureKfactor) * sensPressure).ToString() + unit;
            table.Rows.Add(nextRow);

            // The uncertainty is shown in the difference unit matching the line temperature's
            // unit, so a Celsius line temperature gets a kelvin-sized difference. The coefficient
            // c24 is used as it is, without conversion.
            var unitTemperature = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)temperatureInput.Units);
            var temperatureUnitDescription = string.Format(" {0}", (unitTemperature).GetDescription());
            var uVal = uncertaintyTemperatureInput.InputUnit[unitTemperature];
            var sens = (double)GetOutput("c24").OutputUnit;
            nextRow = table.NewRow();
            nextRow[0] = "T";
            nextRow[1] = "Temperature";
            nextRow[2] = uVal.ToString() + temperatureUnitDescription;
            nextRow[3] = "Normal";
            nextRow[4] = temperatureKfactor;
            nextRow[5] = (uVal / temperatureKfactor).ToString() + temperatureUnitDescription;
            nextRow[6] = sens;
            nextRow[7] = ((uVal / temperatureKfactor) * sens).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[0] = "EOS";
            nextRow[1] = "Equation of state";
            // The EOS row's uncertainty is already absolute, the EOS fraction times the line
            // density, which is why its coefficient in column 6 is 1.
            nextRow[2] = GetUEOSInput() * (double)GetOutput("LineDensity").OutputUnit;
            nextRow[3] = "Normal";
            // This row uses the coverage factor entered as its divisor.
            nextRow[4] = (double)kfactor.InputUnit;
            // Divides by the user's coverage factor, matching the EOS divisor used in
            // BlockCalculations.
            nextRow[5] = (GetUEOSInput() * (double)GetOutput("LineDensity").OutputUnit) / (double)kfactor.InputUnit;
            nextRow[6] = 1;
            nextRow[7] = ((GetUEOSInput() * (double)GetOutput("LineDensity").OutputUnit) / (double)kfactor.InputUnit).ToString() + unit;
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            table.Rows.Add(nextRow);

            nextRow = table.NewRow();
            nextRow[6] = "√Σ(ci·ui)²";
            // The total comes from the StdAbsDensity output, which reruns BlockCalculations,
            // rather than being summed from the rows above. Squaring and then taking the root
            // leaves its magnitude.
            nextRow[7] = Math.Sqrt(Math.Pow(GetOutput("StdAbsDensity").OutputUnit[DensityUnits.Kgperm3], 2)).ToString() + unit;
            table.Rows.Add(nextRow);

            // A new list replaces the previous tables on each rebuild, so earlier tables are not
            // kept.
            InputTables = new List<UncertaintyTable>()
            {
                new UncertaintyTable { Table = table }
            };
        }

        /// <summary>
        /// Reports density and its uncertainties in whatever unit the LineDensity output is set to,
        /// unlike the input table, which always uses kg/m³. The relative uncertainty is always
        /// shown in percent.
        /// </summary>
        private void UpdateOutputTable()
        {
            var unit = GetOutput("LineDensity").Units;
            var unitDescription = unit.GetDescription();

            var table = CommonFunctions.CreateOutputTableAndColumns();

            var nextRow = table.NewRow();
            nextRow[0] = "ρ";
            nextRow[1] = "Line density";
            nextRow[2] = string.Format("{0} {1}", GetOutput("LineDensity").OutputUnit[unit], unitDescription);
            nextRow[3] = string.Format("{0} {1}", GetOutput("StdAbsDensity").OutputUnit[unit], unitDescription);
            nextRow[4] = "Normal";
            // The coverage factor shown is the user's input, the same value passed to
            // Fun_Comb_Unc.
            nextRow[5] = (double)kfactor.InputUnit;
            nextRow[6] = string.Format("{0} {1}", GetOutput("ExpAbsDensity").OutputUnit[unit], unitDescription);
            nextRow[7] = (GetOutput("ExpRelDensity").OutputUnit[FactorUnits.PerCent]).ToString() + " %";
            table.Rows.Add(nextRow);

            OutputTable = table;

        }
        /// <summary>
        /// Maps a line pressure and temperature onto a banded relative uncertainty for the equation
        /// of state. Bands are tested from tightest to widest, so the first band that matches wins.
        /// For std 0, pressure 15,000,000 and temperature 300, the first test fails on pressure and
        /// the second matches through its 10.3 &lt; P ≤ 17.2 clause, giving 0.003. A point outside
        /// every band, including any P of 0 or less, returns 1.0.
        /// </summary>
        public static double Calc_U_EOS(double P, double T, int std)
        {
            // After this scaling every pressure bound below is compared in units 10^6 times the
            // caller's; a pressure in pascals becomes megapascals.
            P = P / Math.Pow(10, 6);
            // The two branches use different band limits. Std 0 uses temperature bounds such as
            // 222 and 355; any other std value uses bounds on a .15 grid, such as 265.15 and
            // 335.15.
            if (std == 0)
            {
                // The non-short-circuit & and | operators on bool give the same truth value as &&
                // and ||; every comparison is simply evaluated.
                if (P > 0 & P <= 10.3 & T >= 222 & T <= 355)
                {
                    return 0.001;
                }
                else if ((P > 0 & P <= 17.2 & ((T >= 210 & T < 222) | (T > 355 & T <= 388))) | (P > 10.3 & P <= 17.2 & T >= 222 & T <= 355))
                {
                    // This band is either the wider temperature ring at up to 17.2 on the scaled
                    // pressure, or the core temperature range at pressures just above the first
                    // band.
                    return 0.003;
                }
                else if ((P > 0 & P <= 69 & ((T >= 145 & T < 210) | (T > 388 & T <= 478))) | (P > 17.2 & P <= 69 & T >= 210 & T <= 388))
                {
                    return 0.005;
                }
                else if (P > 69 & P <= 138 & T >= 145 & T <= 478)
                {
                    // The last band checks only pressure and the outermost temperature limits.
                    // Anything beyond them falls through to the 1.0 below.
                    return 0.01;
                }
                else
                {
                    return 1.0;
                }
            }
            else
            {
                // Same four-band layout as the std 0 branch, with pressure limits of 12, 17, 70
                // and 140 on the scaled value.
                if (P > 0 & P <= 12 & T >= 265.15 & T <= 335.15)
                {
                    return 0.001;
                }
                else if ((P > 0 & P <= 17 & ((T >= 213.15 & T < 265.15) | (T > 335.15 & T <= 393.15))) | (P > 12 & P <= 17 & T >= 265.15 & T <= 335.15))
                {
                    return 0.003;
                }
                else if ((P > 0 & P <= 70 & ((T >= 143.15 & T < 213.15) | (T > 393.15 & T <= 473.15))) | (P > 17 & P <= 70 & T >= 213.15 & T <= 393.15))
                {
                    return 0.005;
                }
                else if (P > 70 & P <= 140 & T >= 143.15 & T <= 473.15)
                {
                    return 0.01;
                }
                else
                {
                    // 1.0 is 100 % as a fraction, so once scaled by the density the EOS term
                    // equals the density itself in the budget.
                    return 1.0;
                }
            }
        }

        /// <summary>
        /// Write-only setters. Changing either k-factor changes both the perturbation step of its
        /// coefficient and its divisor in the budget and table.
        /// </summary>
        public double PressureKFactor { set { pressureKfactor = value; } }
        public double TemperatureKFactor { set { temperatureKfactor = value; } }
        /// <summary>
        /// Replaces the array reference outright, so the caller's array is used from then on. It
        /// must have at least 22 entries, because indices 0 to 21 are read by the coefficients,
        /// BlockCalculations and the table.
        /// </summary>
        public double[] PDDivArray { set { PD_Div = value; } }


    }
}
