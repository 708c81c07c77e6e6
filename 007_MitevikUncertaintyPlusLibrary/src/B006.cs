/*
 * Computes the standard density of a gas mixture and its uncertainty. The density itself comes
 * from one of three sub-calculations (c156, c263 or c111), chosen by the reference radio option.
 * CalculateStdDensity copies the component values and base conditions into the chosen
 * sub-calculation and reads back its density output. Each coefficient output c0 to c21 then nudges
 * one component in that same sub-calculation up and down to get a central-difference sensitivity.
 * BlockCalculations combines the component uncertainties, divisors and coefficients with an
 * equation-of-state term through Fun_Comb_Unc, and the result feeds the uncertainty outputs and
 * the two display tables. Component index 0 to 21 is a shared key across PD_Div, the coefficient
 * outputs, the cp and sc arrays, GetSubCalcId and the table rows, so those orderings must stay
 * aligned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using static Mitevik.UncertaintyPlus.Library.CommonFunctions;

namespace Mitevik.UncertaintyPlus.Library
{
    // Main Class: B006
    public class B006 : CompositionCalculation
    {
        // Constants
        public const string CalcTitle = "Standard Density";
        public const int CalcRevision = 1;
        /// <summary>
        /// The constructor parses this string with the en-GB culture, so it has to stay in
        /// day/month/year order or the parse gives a different date or throws.
        /// </summary>
        public const string CalcLastModified = "17/04/2015";

        // Private fields
        private double[] PD_Div = { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
        /// <summary>
        /// The three reference options are tested in the same order everywhere (AGA first, then
        /// ASTM, otherwise ISO), in ConfigureSubCalc, GetStdDensityFromSubCalc,
        /// CalculateSensitivity and GetSubCalcId. That order keeps the density source and the
        /// perturbed input on the same sub-calculation.
        /// </summary>
        private Option aga8Option;
        private Option astmOption;
        private Option iso6976Option;
        /// <summary>
        /// The edition options serve two places: they gate the RefTemp groups in InitActivations
        /// and they pick the branch in ConfigureC111.
        /// </summary>
        private Option c11183Std;
        private Option c11189Std;
        private Option c11195Std;
        private OptionGroup c111StdGroup;
        /// <summary>
        /// The coverage factor goes to Fun_Comb_Unc, is appended to the divisor array for the
        /// equation-of-state term, and is the divisor of the EOS row in the input table.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// The value of this input is multiplied by the standard density to give the absolute
        /// equation-of-state uncertainty, which is the last element of cp.
        /// </summary>
        private Input ueosInput;
        /// <summary>
        /// Each sub-calculation is created once and kept for the lifetime of this object. Every
        /// density evaluation rewrites its options and inputs instead of building a new one, so
        /// state left by the previous evaluation stays until it is overwritten.
        /// </summary>
        private readonly C111 c111 = new C111();
        private readonly C156 c156 = new C156();
        private readonly C263 c263 = new C263();

        // Constructor
        public B006()
        {
            // The uncertainty reference is the runtime type name, so a subclass would report its
            // own name here.
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            // These delegates let the calculation framework rebuild both tables later, using the
            // same methods the constructor calls directly.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // Both tables are built once at construction. UpdateInputTable runs BlockCalculations
            // and therefore the density and all the sensitivities, so the options, inputs and
            // outputs they read must already exist before this body runs.
            UpdateInputTable();
            UpdateOutputTable();
        }

        // Method: InitOptionGroups
        protected override void InitOptionGroups()
        {
            // Selects the density source: AGA uses c156, ASTM uses c263 and ISO uses c111. AGA is
            // the only option here created with true as its second argument.
            var optionGroup = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            aga8Option = optionGroup.AddOption("AGA", true, true, "AGA 8");
            astmOption = optionGroup.AddOption("ASTM", false, true, "ASTM D3588");
            iso6976Option = optionGroup.AddOption("ISO", false, true, "ISO 6976");

            // The ids of this group are copied by Id into c156's "Std" group in ConfigureC156, so
            // they must match option ids that exist there.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "Std", "Standard", false);
            optionGroup.AddOption("85", false, true, "1985");
            optionGroup.AddOption("94", true, true, "1994");

            // Copied by Id into c156's "addto" group, in the same way as "Std", so these ids must
            // also exist in c156.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "addto", "Add neo-Pentane to", false);
            optionGroup.AddOption("iPentane", true);
            optionGroup.AddOption("nPentane", false);

            // This group is taken from c263 itself and added here. It is only activated by the
            // ASTM option and is not copied back in ConfigureC263.
            AddOptionGroup(c263.GetOptionGroup("TabYrOptnGp"), false);

            // The group is stored in c111StdGroup and also kept in optionGroup. InitActivations
            // needs the group object, and the three edition options are kept as fields for
            // ConfigureC111.
            c111StdGroup = optionGroup = AddOptionGroup(OptionGroupType.Radio, "C111Std", "Standard", false);
            c11183Std = optionGroup.AddOption("83", true, true, "1983");
            c11189Std = optionGroup.AddOption("89", false, true, "1989");
            c11195Std = optionGroup.AddOption("95", false, true, "1995");

            // There is one reference-temperature group per c111 edition. Its option ids match
            // c111's "RefTemp" option ids and are copied across in ConfigureC111. The 1989 list
            // adds 25_20, and the 1995 list adds 20_20 and 25_15.
            optionGroup = AddOptionGroup(OptionGroupType.Radio,
                    "RefTemp83", "Reference Temperature (Combustion/Metering)", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);

            optionGroup = AddOptionGroup(OptionGroupType.Radio,
                    "RefTemp89", "Reference Temperature (Combustion/Metering)", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);
            optionGroup.AddNamedOption("25_20", "25/20", false, true);

            optionGroup = AddOptionGroup(OptionGroupType.Radio,
                    "RefTemp95", "Reference Temperature (Combustion/Metering)", false);
            optionGroup.AddNamedOption("25_0", "25/0", true, true);
            optionGroup.AddNamedOption("15_0", "15/0", false, true);
            optionGroup.AddNamedOption("0_0", "0/0", false, true);
            optionGroup.AddNamedOption("15_15", "15/15", false, true);
            optionGroup.AddNamedOption("25_20", "25/20", false, true);
            optionGroup.AddNamedOption("20_20", "20/20", false, true);
            optionGroup.AddNamedOption("25_15", "25/15", false, true);
        }

        // Method: InitInputs
        protected override void InitInputs()
        {
            // The coverage factor defaults to 2, which matches the default PD_Div divisors.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            // Base pressure and base temperature are passed only to c156. Base pressure also goes
            // to c263, and c111 receives neither.
            AddInput("Inputs", "BasePress", "Base pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "BaseTemp", "Base temperature", 15, false, new UTTemperature(), TemperatureUnits.Celcius);
            ueosInput = AddInput("Inputs", "UEOS", "Uncertainty in equation of state", 0.1, true, new UTFactor(), FactorUnits.PerCent);

            // The base inputs are added after this class's own four inputs.
            base.InitInputs();
        }

        // Method: InitConstants
        protected override void InitConstants()
        {
            // Base constant implementation (empty)
        }

        // Method: InitIntermediates
        protected override void InitIntermediates()
        {
            // Base intermediates implementation (empty)
        }

        // Method: InitOutputs
        protected override void InitOutputs()
        {
            // Each coefficient output n evaluates CalculateSensitivity for component index n,
            // passing that component's uncertainty input. The index must match the cp order in
            // BlockCalculations, PD_Div and GetSubCalcId.
            AddOutput("Coefficients", "c0", () => CalculateSensitivity(0, methaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c1", () => CalculateSensitivity(1, ethaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c2", () => CalculateSensitivity(2, propaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c3", () => CalculateSensitivity(3, nButaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c4", () => CalculateSensitivity(4, iButaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c5", () => CalculateSensitivity(5, nPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c6", () => CalculateSensitivity(6, iPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c7", () => CalculateSensitivity(7, neoPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c8", () => CalculateSensitivity(8, nHexaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c9", () => CalculateSensitivity(9, nHeptaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c10", () => CalculateSensitivity(10, nOctaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c11", () => CalculateSensitivity(11, nNonaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c12", () => CalculateSensitivity(12, nDecaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c13", () => CalculateSensitivity(13, nitrogenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c14", () => CalculateSensitivity(14, carbonDioxideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c15", () => CalculateSensitivity(15, hydrogenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c16", () => CalculateSensitivity(16, waterMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c17", () => CalculateSensitivity(17, hydrogenSulphideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c18", () => CalculateSensitivity(18, heliumMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c19", () => CalculateSensitivity(19, argonMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c20", () => CalculateSensitivity(20, carbonMonoxideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c21", () => CalculateSensitivity(21, oxygenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
            // c22 is the coefficient for the equation-of-state term. It is fixed at 1 because
            // cp[22] is already an absolute density uncertainty.
            AddOutput("Coefficients", "c22", () => 1, false, new UTScalar(), ScalarUnits.Scalar);

            // Reading this output runs CalculateStdDensity, which configures the selected
            // sub-calculation and returns its density.
            AddOutput("Outputs", "StdDensity", "Standard density", CalculateStdDensity,
                true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Each of the three uncertainty outputs runs BlockCalculations in full. The indexes
            // pick from Fun_Comb_Unc's result: [0][2] is the standard absolute value, [0][0] the
            // expanded absolute value and [0][1] the expanded relative value.
            AddOutput("Outputs", "StdAbsStdDensity", "Absolute uncertainty in standard density (Standard)",
                () => BlockCalculations()[0][2], true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "ExpAbsStdDensity", "Absolute uncertainty in standard density (Expanded)",
                () => BlockCalculations()[0][0], true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "ExpRelStdDensity", "Relative uncertainty in standard density (Expanded)",
                () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent);
        }

        // Method: InitActivations
        protected override void InitActivations()
        {
            // AGA enables both option groups copied into c156 and both base-condition inputs. ASTM
            // enables only the c263 table-year group and base pressure, matching what
            // ConfigureC263 reads.
            aga8Option.Activates(GetOptionGroup("Std"));
            aga8Option.Activates(GetOptionGroup("addto"));
            aga8Option.Activates(GetInput("BasePress"));
            aga8Option.Activates(GetInput("BaseTemp"));
            astmOption.Activates(GetOptionGroup("TabYrOptnGp"));
            astmOption.Activates(GetInput("BasePress"));

            // ISO enables the edition group. Each RefTemp group is also tied to its own edition
            // option, so only the reference temperatures of the chosen edition apply.
            iso6976Option.Activates(c111StdGroup);
            iso6976Option.Activates(GetOptionGroup("RefTemp83"), c11183Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp89"), c11189Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp95"), c11195Std);
        }

        // Method: BlockCalculations
        private double[][] BlockCalculations()
        {
            // StdDensity is read before the coefficients below. CalculateSensitivity perturbs the
            // sub-calculation as CalculateStdDensity last configured it and never configures it
            // itself.
            var stdDensityOutput = (double)GetOutput("StdDensity").OutputUnit;
            double ueosOutput = ueosInput.InputUnit;

            // cp holds the component uncertainties in percent for indexes 0 to 21. Entry 22 is the
            // absolute equation-of-state uncertainty: the UEOS value times the standard density,
            // in density units.
            var cp = new[]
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
                ueosOutput * stdDensityOutput
            };

            // sc holds the 23 sensitivity coefficients in the same index order as cp. Entry 22 is
            // always 1.
            var sc = new[]
            {
                (double)GetOutput("c0").OutputUnit, (double)GetOutput("c1").OutputUnit, (double)GetOutput("c2").OutputUnit,
                (double)GetOutput("c3").OutputUnit, (double)GetOutput("c4").OutputUnit, (double)GetOutput("c5").OutputUnit,
                (double)GetOutput("c6").OutputUnit, (double)GetOutput("c7").OutputUnit, (double)GetOutput("c8").OutputUnit,
                (double)GetOutput("c9").OutputUnit, (double)GetOutput("c10").OutputUnit, (double)GetOutput("c11").OutputUnit,
                (double)GetOutput("c12").OutputUnit, (double)GetOutput("c13").OutputUnit, (double)GetOutput("c14").OutputUnit,
                (double)GetOutput("c15").OutputUnit, (double)GetOutput("c16").OutputUnit, (double)GetOutput("c17").OutputUnit,
                (double)GetOutput("c18").OutputUnit, (double)GetOutput("c19").OutputUnit, (double)GetOutput("c20").OutputUnit,
                (double)GetOutput("c21").OutputUnit, (double)GetOutput("c22").OutputUnit
            };

            // pde holds the 22 component divisors followed by the coverage factor, which is the
            // divisor of the equation-of-state entry. It is built but not passed on below;
            // Fun_Comb_Unc receives PD_Div directly.
            var pde = new[]
            {
                PD_Div[0], PD_Div[1], PD_Div[2], PD_Div[3], PD_Div[4], PD_Div[5], PD_Div[6], PD_Div[7],
                PD_Div[8],PD_Div[9], PD_Div[10], PD_Div[11], PD_Div[12], PD_Div[13], PD_Div[14], PD_Div[15],
                PD_Div[16], PD_Div[17], PD_Div[18], PD_Div[19], PD_Div[20],
                PD_Div[21],
                (double)kfactor.InputUnit
            };

            // The result array is indexed by the StdDensity uncertainty outputs: 0 is the expanded
            // absolute value, 1 the expanded relative value and 2 the standard absolute value.
            var output = Fun_Comb_Unc(cp, pde, sc, stdDensityOutput, kfactor.InputUnit);
            // The coefficients and the single EOS value are returned alongside the result so that
            // UpdateInputTable can show the same numbers without recomputing them.
            return new[] { output, sc, new[] { ueosOutput * stdDensityOutput } };
        }

        // Method: ConfigureSubCalc
        private void ConfigureSubCalc()
        {
            // ISO is the fallback: when neither AGA nor ASTM is set, c111 is used.
            if (aga8Option.BoolValue)
            {
                ConfigureC156();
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

        // Method: GetStdDensityFromSubCalc
        private double GetStdDensityFromSubCalc()
        {
            double result;
            // This method only reads the density output and does no configuring.
            // CalculateSensitivity relies on that to re-evaluate after changing a single input,
            // without the rest of the configuration being rewritten.
            if (aga8Option.BoolValue)
            {
                result = (double)c156.GetOutput("BaseDensity").OutputUnit;
            }
            else if (astmOption.BoolValue)
            {
                result = (double)c263.GetOutput("rhoRe").OutputUnit;
            }
            else
            {
                result = (double)c111.GetOutput("RealDensSC").OutputUnit;
            }
            return result;
        }

        // Method: CalculateStdDensity
        private double CalculateStdDensity()
        {
            // Configuring must come first. Otherwise the density would be read from whatever
            // inputs were left in the sub-calculation by an earlier call or perturbation.
            ConfigureSubCalc();
            return GetStdDensityFromSubCalc();
        }

        // Method: ConfigureC111
        private void ConfigureC111()
        {
            // Set various options and inputs
            c111.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            // These two settings are applied for every edition before the edition-specific branch
            // below.
            c111.GetOptionGroup("MWCalc").GetOption("Rounded").Value = true;

            OptionGroup optionGroup;

            // The edition fields pick the c111 standard. When neither 1983 nor 1989 is set, 1995
            // applies.
            if (c11183Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("83").Value = true;
                // For 1983 and 1989 the extended analysis and refinery trace gas options are
                // switched off. The 1995 branch switches both on.
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;

                optionGroup = GetOptionGroup("RefTemp83");
                // The selected option of the local RefTemp83 group is mirrored onto the option
                // with the same id in c111's "RefTemp" group. 15_15 is the fallback when none of
                // the first three is set.
                if (optionGroup.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (optionGroup.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (optionGroup.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }

                c111.GetInput("C5H12_neo").Value = 0;
            }
            else if (c11189Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("89").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;

                // The same mirroring is used for RefTemp89, with 25_20 as the fallback.
                optionGroup = GetOptionGroup("RefTemp89");
                if (optionGroup.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (optionGroup.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (optionGroup.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (optionGroup.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }

                c111.GetInput("C5H12_neo").Value = 0;
            }
            else
            {
                c111.GetOptionGroup("Std").GetOption("95").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;

                // The same mirroring is used for RefTemp95, with 25_15 as the fallback.
                optionGroup = GetOptionGroup("RefTemp95");
                if (optionGroup.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (optionGroup.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (optionGroup.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (optionGroup.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (optionGroup.GetOption("25_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (optionGroup.GetOption("20_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
            }

            // c111's inputs are switched to SI units before the component values are written, so
            // the values below are assigned against SI units.
            c111.AllInputsToSiUnit();

            // Every component from methane through argon is copied, including neo-pentane. These
            // ids are the same ones GetSubCalcId returns on the ISO path, so CalculateSensitivity
            // perturbs exactly these inputs.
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

        // Method: ConfigureC156
        private void ConfigureC156()
        {
            // c156's inputs are switched to SI units before anything is assigned. The line
            // temperature and pressure units set just below are applied after that switch.
            c156.AllInputsToSiUnit();

            // Takes the selected option of the local radio group and turns on the option with the
            // same Id in c156. This relies on one option in the group being selected, because
            // FirstOrDefault yields null when none is.
            var std = GetOptionGroup("Std").Options.Where(x => x.BoolValue).FirstOrDefault();
            c156.GetOptionGroup("Std").GetOption(std.Id).Value = true;
            var addTo = GetOptionGroup("addto").Options.Where(x => x.BoolValue).FirstOrDefault();
            c156.GetOptionGroup("addto").GetOption(addTo.Id).Value = true;

            // Only the units of the line temperature and line pressure inputs are set here; their
            // values are not written by this class.
            c156.GetInput("LineTemp").Units = TemperatureUnits.Celcius;
            c156.GetInput("LinePressure").Units = PressureUnits.MPa;

            // The base temperature and base pressure are passed through as given by the local
            // inputs.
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

        // Method: ConfigureC263
        private void ConfigureC263()
        {
            // The gas analysis option is set before the SI unit switch; the base pressure and
            // component values are written after it.
            c263.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;
            c263.AllInputsToSiUnit();

            // Only base pressure is passed to c263, consistent with ASTM activating BasePress and
            // not BaseTemp.
            c263.GetInput("PbInput").Value = GetInput("BasePress").InputUnit;
            // Neo-pentane, hydrogen, water, hydrogen sulphide, helium and argon have no c263 input
            // here. For exactly those indexes GetSubCalcId returns null on the ASTM path, so their
            // coefficients come out as 0.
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

        // Method: UpdateInputTable
        private void UpdateInputTable()
        {
            // Builds one row per component in index order, then an EOS row, a blank row and a
            // total row. It accumulates the sum of squared contributions so the last row can show
            // their root.
            var dataTable = CreateInputTableAndColumns();
            var percent = " %";
            // The coefficients and the EOS value come from the same BlockCalculations call, so the
            // table matches the sc values that were passed to Fun_Comb_Unc.
            var blockCalcs = BlockCalculations();
            var sc = blockCalcs[1];
            // Running sum of the squared contributions (uncertainty divided by divisor, times
            // coefficient) over all 22 components plus the EOS term.
            double negSqrtSum = 0;

            var stdDensityUnit = GetOutput("StdDensity").Units;
            // Unit text of the StdDensity output, appended to every contribution so that the
            // contribution column reads in density units.
            var eosRow = " " + EnumHelper.GetDescription(stdDensityUnit);

            // Column layout: symbol, name, uncertainty in percent, distribution, divisor,
            // uncertainty after the divisor, sensitivity coefficient, and contribution in density
            // units.
            var dataRow = dataTable.NewRow();
            dataRow[0] = "CH₄";
            dataRow[1] = methaneInput.Name;
            dataRow[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[0];
            dataRow[5] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0]) + percent;
            dataRow[6] = sc[0];
            dataRow[7] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * sc[0]) + eosRow;
            dataTable.Rows.Add(dataRow);
            // Example: an uncertainty of 0.2 % with divisor 2 gives 0.1. With a coefficient of
            // 0.004, the contribution is 0.0004 and adds 1.6e-7 to the sum.
            negSqrtSum += Math.Pow((methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * sc[0]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "C₂H₆";
            dataRow[1] = ethaneInput.Name;
            dataRow[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[1];
            dataRow[5] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1]) + percent;
            dataRow[6] = sc[1];
            dataRow[7] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * sc[1]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * sc[1]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "C₃H₈";
            dataRow[1] = propaneInput.Name;
            dataRow[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[2];
            dataRow[5] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2]) + percent;
            dataRow[6] = sc[2];
            dataRow[7] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * sc[2]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * sc[2]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "nC₄H₁₀";
            dataRow[1] = nButaneInput.Name;
            dataRow[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[3];
            dataRow[5] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3]) + percent;
            dataRow[6] = sc[3];
            dataRow[7] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * sc[3]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * sc[3]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "iC₄H₁₀";
            dataRow[1] = iButaneInput.Name;
            dataRow[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[4];
            dataRow[5] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4]) + percent;
            dataRow[6] = sc[4];
            dataRow[7] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * sc[4]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * sc[4]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "nC₅H₁₂";
            dataRow[1] = nPentaneInput.Name;
            dataRow[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[5];
            dataRow[5] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5]) + percent;
            dataRow[6] = sc[5];
            dataRow[7] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * sc[5]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * sc[5]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "iC₅H₁₂";
            dataRow[1] = iPentaneInput.Name;
            dataRow[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[6];
            dataRow[5] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6]) + percent;
            dataRow[6] = sc[6];
            dataRow[7] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * sc[6]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * sc[6]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "neoC₅H₁₂";
            dataRow[1] = neoPentaneInput.Name;
            dataRow[2] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[7];
            dataRow[5] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7]) + percent;
            dataRow[6] = sc[7];
            dataRow[7] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * sc[7]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * sc[7]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "nC₆H₁₄";
            dataRow[1] = nHexaneInput.Name;
            dataRow[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[8];
            dataRow[5] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8]) + percent;
            dataRow[6] = sc[8];
            dataRow[7] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * sc[8]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * sc[8]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "nC₇H₁₆";
            dataRow[1] = nHeptaneInput.Name;
            dataRow[2] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[9];
            dataRow[5] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9]) + percent;
            dataRow[6] = sc[9];
            dataRow[7] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * sc[9]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * sc[9]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "nC₈H₁₈";
            dataRow[1] = nOctaneInput.Name;
            dataRow[2] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[10];
            dataRow[5] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10]) + percent;
            dataRow[6] = sc[10];
            dataRow[7] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * sc[10]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * sc[10]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "nC₉H₂₀";
            dataRow[1] = nNonaneInput.Name;
            dataRow[2] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[11];
            dataRow[5] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11]) + percent;
            dataRow[6] = sc[11];
            dataRow[7] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * sc[11]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * sc[11]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "nC₁₀H₂₂";
            dataRow[1] = nDecaneInput.Name;
            dataRow[2] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[12];
            dataRow[5] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12]) + percent;
            dataRow[6] = sc[12];
            dataRow[7] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * sc[12]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * sc[12]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "N₂";
            dataRow[1] = nitrogenInput.Name;
            dataRow[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[13];
            dataRow[5] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13]) + percent;
            dataRow[6] = sc[13];
            dataRow[7] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * sc[13]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * sc[13]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "CO₂";
            dataRow[1] = carbonDioxideInput.Name;
            dataRow[2] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[14];
            dataRow[5] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14]) + percent;
            dataRow[6] = sc[14];
            dataRow[7] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * sc[14]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * sc[14]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "H₂";
            dataRow[1] = hydrogenInput.Name;
            dataRow[2] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[15];
            dataRow[5] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15]) + percent;
            dataRow[6] = sc[15];
            dataRow[7] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * sc[15]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * sc[15]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "H₂O";
            dataRow[1] = waterInput.Name;
            dataRow[2] = waterMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[16];
            dataRow[5] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16]) + percent;
            dataRow[6] = sc[16];
            dataRow[7] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * sc[16]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * sc[16]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "H₂S";
            dataRow[1] = hydrogenSulphideInput.Name;
            dataRow[2] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[17];
            dataRow[5] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17]) + percent;
            dataRow[6] = sc[17];
            dataRow[7] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * sc[17]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * sc[17]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "He";
            dataRow[1] = heliumInput.Name;
            dataRow[2] = heliumMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[18];
            dataRow[5] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18]) + percent;
            dataRow[6] = sc[18];
            dataRow[7] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * sc[18]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * sc[18]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "Ar";
            dataRow[1] = argonInput.Name;
            dataRow[2] = argonMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[19];
            dataRow[5] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19]) + percent;
            dataRow[6] = sc[19];
            dataRow[7] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * sc[19]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * sc[19]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "CO";
            dataRow[1] = carbonMonoxideInput.Name;
            dataRow[2] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[20];
            dataRow[5] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20]) + percent;
            dataRow[6] = sc[20];
            dataRow[7] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * sc[20]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * sc[20]), 2);

            dataRow = dataTable.NewRow();
            dataRow[0] = "O₂";
            dataRow[1] = oxygenInput.Name;
            dataRow[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + percent;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[21];
            dataRow[5] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21]) + percent;
            dataRow[6] = sc[21];
            dataRow[7] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * sc[21]) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow((oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * sc[21]), 2);

            // The equation-of-state row uses the coverage factor as divisor and a coefficient of
            // 1, independent of PD_Div.
            var eos = blockCalcs[2][0];
            dataRow = dataTable.NewRow();
            dataRow[0] = "EOS";
            dataRow[1] = "Equation of state";
            dataRow[2] = eos;
            dataRow[3] = "Normal";
            dataRow[4] = (double)kfactor.InputUnit;
            dataRow[5] = eos / (double)kfactor.InputUnit;
            dataRow[6] = 1;
            dataRow[7] = (eos / (double)kfactor.InputUnit) + eosRow;
            dataTable.Rows.Add(dataRow);
            negSqrtSum += Math.Pow(eos / (double)kfactor.InputUnit, 2);

            // An empty row separates the component and EOS rows from the total.
            dataRow = dataTable.NewRow();
            dataTable.Rows.Add(dataRow);

            // The total row shows the square root of the summed squares, labelled in the
            // coefficient column. For example, summed squares of 1.6e-7 and 9e-8 give about
            // 0.0005.
            dataRow = dataTable.NewRow();
            dataRow[6] = "√Σ(ci·ui)²";
            dataRow[7] = Math.Sqrt(negSqrtSum) + eosRow;
            dataTable.Rows.Add(dataRow);

            // The input table collection is replaced, not appended to, on each rebuild.
            InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = dataTable } };
        }

        private void UpdateOutputTable()
        {
            // Builds the single-row output table from the StdDensity outputs already defined in
            // InitOutputs.
            var eosRow = " " + EnumHelper.GetDescription(GetOutput("StdDensity").Units);
            var dataTable = CreateOutputTableAndColumns();

            // Columns: symbol, name, density, standard absolute uncertainty, distribution,
            // coverage factor, expanded absolute uncertainty, and expanded relative uncertainty in
            // percent.
            var dataRow = dataTable.NewRow();
            dataRow[0] = "ρS";
            dataRow[1] = "Standard density";
            dataRow[2] = (double)GetOutput("StdDensity").OutputUnit + eosRow;
            dataRow[3] = (double)GetOutput("StdAbsStdDensity").OutputUnit + eosRow;
            dataRow[4] = "Normal";
            dataRow[5] = (double)kfactor.InputUnit;
            dataRow[6] = (double)GetOutput("ExpAbsStdDensity").OutputUnit + eosRow;
            dataRow[7] = GetOutput("ExpRelStdDensity").OutputUnit[FactorUnits.PerCent] + " %";
            dataTable.Rows.Add(dataRow);

            OutputTable = dataTable;
        }

        // Method: CalculateSensitivity
        private double CalculateSensitivity(int index, double uncertaintyValue)
        {
            // The sensitivity stays 0 when the component's uncertainty is not positive, so an
            // unused component leaves the sub-calculation untouched.
            double sensitivity = 0.0;

            if (uncertaintyValue > 0)
            {
                var subCalcId = GetSubCalcId(index);
                // A component with no matching input in the selected sub-calculation gets a
                // coefficient of 0.
                if (subCalcId == null)
                {
                    return 0;
                }

                Calculation subCalc;
                // This must pick the same sub-calculation as GetStdDensityFromSubCalc, because the
                // input changed here has to be the one that method reads the density from.
                if (aga8Option.BoolValue)
                {
                    subCalc = c156;
                }
                else if (astmOption.BoolValue)
                {
                    subCalc = c263;
                }
                else
                {
                    subCalc = c111;
                }

                // The current value is captured before the unit is switched. It is multiplied by
                // 100 below, so it is taken as a fraction, the form in which the Configure methods
                // wrote it.
                var subCalcInput = subCalc.GetInput(subCalcId);
                var inputValue = subCalcInput.Value;
                subCalcInput.Units = FactorUnits.PerCent;

                // Calculate u & dy
                var u = uncertaintyValue * 100 / PD_Div[index];
                // The step u is the standard uncertainty in percent; the uncertainty value is
                // treated as a fraction, hence the factor of 100. Example: a value of 0.9 with
                // uncertainty 0.002 and divisor 2 gives u = 0.1, y1 = 90.1 and y2 = 89.9.
                var y1 = (inputValue * 100) + u;
                var y2 = (inputValue * 100) - u;

                // Calculate StdDensity
                subCalcInput.Value = y2;
                // The density at y2 is taken first and the density at y1 second. Their difference
                // over 2u is the central-difference slope in density units per percent. In the
                // example, the difference is divided by 0.2.
                var result1 = GetStdDensityFromSubCalc();
                subCalcInput.Value = y1;
                sensitivity = (GetStdDensityFromSubCalc() - result1) / (2 * u);

                // Restore original Value
                subCalcInput.Value = inputValue;
                // After this line the sub-calculation input is back at its original value and in
                // decimal units, so later coefficient evaluations start from the configured state.
                subCalcInput.Units = FactorUnits.Decimal;
            }
            return sensitivity;
        }

        /// <summary>
        /// Maps component index 0 to 21 to the input id of the sub-calculation currently selected.
        /// Any other index, or a component that sub-calculation lacks, yields null.
        /// </summary>
        private string GetSubCalcId(int index)
        {
            if (aga8Option.BoolValue)
            {
                // The AGA ids match the inputs written in ConfigureC156, in the shared component
                // order.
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
            else if (astmOption.BoolValue)
            {
                // The ASTM ids match the inputs written in ConfigureC263. Null marks the six
                // components that c263 does not receive, and CalculateSensitivity turns that null
                // into a coefficient of 0.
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
            }
            else
            {
                // The ISO ids are the same as the AGA ids, and they match the inputs written in
                // ConfigureC111.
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
        }

        // Allows callers to override the probability distribution divisors
        public double[] PDDivArray { set => PD_Div = value; }
    }
}
