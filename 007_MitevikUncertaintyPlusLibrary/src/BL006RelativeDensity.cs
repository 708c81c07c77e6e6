/*
 * Computes the relative density of a gas mixture and its uncertainty. The density itself comes
 * from one of three nested sub-calculations, chosen by the GPA, ASTM or ISO reference option.
 * Evaluating the RelDensity output writes the selected options and the inherited component values
 * into that sub-calculation, then reads its density back. Each sensitivity coefficient is a
 * central difference: the same sub-calculation is rerun with one component moved down and up by
 * its divided uncertainty. BlockCalculations combines those coefficients, the per-component
 * uncertainties, the divisors and an equation-of-state term through CommonFunctions.Fun_Comb_Unc,
 * and both tables are rebuilt from those same values.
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

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Reads component fractions (methaneInput and its peers) and their uncertainties
    /// (methaneMolInput and its peers) from the base composition calculation. One index, 0 to 21,
    /// identifies a component in the c outputs, PD_Div, GetSubCalcId and the input table rows.
    /// Index 22 is the equation-of-state term.
    /// </summary>
    public class BL006RelativeDensity : CompositionCalculation
    {
        public const string CalcTitle = "Relative Density";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string is read day first and
        /// must keep that order.
        /// </summary>
        public const string CalcLastModified = "18/03/2022";

        /// <summary>
        /// Kept as fields because ConfigureSubCalc, GetRelDensityFromSubCalc, CalculateSensitivity
        /// and GetSubCalcId all test them in the same order: GPA first, then ASTM, otherwise ISO.
        /// </summary>
        private Option gpaOption;
        private Option astmOption;
        private Option iso6976Option;
        /// <summary>
        /// Options of the "C111Std" group, tested in the order 83, 89, 95 by ConfigureC111. The
        /// 2016 option starts selected and is also that method's fallback branch, taken whenever
        /// none of the other three is set.
        /// </summary>
        private Option c11183Std;
        private Option c11189Std;
        private Option c11195Std;
        private Option c11116Std;
        /// <summary>
        /// The same object as gStdOptn111, kept so InitActivations can attach it to the ISO option.
        /// </summary>
        private OptionGroup c111StdGroup;

        /// <summary>
        /// Coverage factor. It divides the equation-of-state term in both BlockCalculations and the
        /// input table, and it is the k passed to Fun_Comb_Unc.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// BlockCalculations multiplies this input's value by the relative density to get the
        /// absolute EOS uncertainty term.
        /// </summary>
        private Input ueosInput;

        /// <summary>
        /// Divisor per component, indexed 0 to 21 like the c outputs. It scales the step in
        /// CalculateSensitivity, the standard uncertainty column of the input table and the
        /// divisors handed to Fun_Comb_Unc. Every default entry is 2.
        /// </summary>
        private double[] PD_Div = new double[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
        /// <summary>
        /// Sub-calculation instances are created once and reused, so options and inputs written by
        /// one configuration stay in place for every later run. C# runs field initializers before
        /// the base constructor, so these exist even if the base constructor calls the overridden
        /// Init methods.
        /// </summary>
        private C111 c111 = new C111();
        private C307 c307 = new C307();
        private C263 c263 = new C263();

        /// <summary>
        /// Replaces the divisor array wholesale. Indices 0 to 21 are read directly, so a shorter
        /// array throws IndexOutOfRangeException once outputs or tables are computed. A zero entry
        /// gives an infinite or NaN double rather than an exception.
        /// </summary>
        public double[] PDDivArray { set { PD_Div = value; } }

        /// <summary>
        /// Registers the two table delegates, then builds both tables once so InputTables and
        /// OutputTable are filled straight after construction. Those builds read outputs, inputs
        /// and options, so all of them must already be registered when this body runs.
        /// </summary>
        public BL006RelativeDensity()
        {
            UncertaintyRef = "BL-006";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Passing false turns off user overrides, which fixes the day/month/year reading
            // regardless of the machine's culture settings.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Hands these methods to the base class, which can call them to refresh the tables
            // later.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();
        }

        protected override void InitOptionGroups()
        {
            // Top-level radio group that chooses which sub-calculation supplies the density. It is
            // the only group created with true as its last argument; the others are switched on
            // through InitActivations. GPA starts selected.
            var gUncertOption = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            gpaOption = gUncertOption.AddOption("GPA", true, isActive: true, displayName: "GPA 2172");
            astmOption = gUncertOption.AddOption("ASTM", false, isActive: true, displayName: "ASTM D3588");
            iso6976Option = gUncertOption.AddOption("ISO", false, isActive: true, displayName: "ISO 6976");

            // These option ids are copied one-to-one onto c307's "Tab_Source" group in
            // ConfigureC307, so they must match that group's ids.
            var gStandard = AddOptionGroup(OptionGroupType.Radio, "GpaStd", "Standard", false);
            gStandard.AddOption("89", true, isActive: true, displayName: "1989");
            gStandard.AddOption("00", false, isActive: true, displayName: "2000");
            gStandard.AddOption("03", false, isActive: true, displayName: "2003");
            gStandard.AddOption("09", false, isActive: true, displayName: "2009");
            gStandard.AddOption("16", false, isActive: true, displayName: "2016");

            // The ids mirror c307's "BasePress" options, and ConfigureC307 maps each one by the
            // same id.
            var gPress = AddOptionGroup(OptionGroupType.Radio, "RefPressure", "Base Pressure", false);
            gPress.AddOption("1465", true, isActive: true, displayName: "14.65 psi");
            gPress.AddOption("14696", false, isActive: true, displayName: "14.696 psi");
            gPress.AddOption("1473", false, isActive: true, displayName: "14.73 psi");
            gPress.AddOption("15025", false, isActive: true, displayName: "15.025 psi");

            // ConfigureC263 copies the selected option by its Id into c263's group of the same
            // name, so these ids must exist there. AddNamedOption keeps the id separate from the
            // display text.
            var gTabOption = AddOptionGroup(OptionGroupType.Radio, "TabYrOptnGp", "GPA 2145 physical constants reference table", false);
            gTabOption.AddNamedOption("1989Optn", "1989", true);
            gTabOption.AddNamedOption("2000Optn", "2000", false);
            gTabOption.AddNamedOption("2003Optn", "2003", false);
            gTabOption.AddNamedOption("2009Optn", "2009", false);

            // The ids "83", "89", "95" and "16" are also the option ids that ConfigureC111 writes
            // into c111's "Std" group.
            var gStdOptn111 = AddOptionGroup(OptionGroupType.Radio, "C111Std", "Standard", false);
            c11183Std = gStdOptn111.AddOption("83", false, isActive: true, displayName: "1983");
            c11189Std = gStdOptn111.AddOption("89", false, isActive: true, displayName: "1989");
            c11195Std = gStdOptn111.AddOption("95", false, isActive: true, displayName: "1995");
            c11116Std = gStdOptn111.AddOption("16", true, isActive: true, displayName: "2016");

            c111StdGroup = gStdOptn111;
            // There is one reference-temperature group per standard, and each lists only the pairs
            // offered for that standard. ConfigureC111 handles the last pair of each group in its
            // else branch, so adding a pair means adding an explicit test before that branch.
            var gRef83 = AddOptionGroup(OptionGroupType.Radio, "RefTemp83", "Reference Temperature (Combustion/Metering)", false);
            gRef83.AddNamedOption("25_0", "25/0", true);
            gRef83.AddNamedOption("15_0", "15/0");
            gRef83.AddNamedOption("0_0", "0/0");
            gRef83.AddNamedOption("15_15", "15/15");

            var gRef89 = AddOptionGroup(OptionGroupType.Radio, "RefTemp89", "Reference Temperature (Combustion/Metering)", false);
            gRef89.AddNamedOption("25_0", "25/0", true);
            gRef89.AddNamedOption("15_0", "15/0");
            gRef89.AddNamedOption("0_0", "0/0");
            gRef89.AddNamedOption("15_15", "15/15");
            gRef89.AddNamedOption("25_20", "25/20");

            var gRef95 = AddOptionGroup(OptionGroupType.Radio, "RefTemp95", "Reference Temperature (Combustion/Metering)", false);
            gRef95.AddNamedOption("25_0", "25/0", true);
            gRef95.AddNamedOption("15_0", "15/0");
            gRef95.AddNamedOption("0_0", "0/0");
            gRef95.AddNamedOption("15_15", "15/15");
            gRef95.AddNamedOption("25_20", "25/20");
            gRef95.AddNamedOption("20_20", "20/20");
            gRef95.AddNamedOption("25_15", "25/15");

            // Only the 2016 group offers 60/60, which ConfigureC111 reaches as its final else.
            var gRef16 = AddOptionGroup(OptionGroupType.Radio, "RefTemp16", "Reference Temperature (Combustion/Metering)", false);
            gRef16.AddNamedOption("25_0", "25/0", true);
            gRef16.AddNamedOption("15_0", "15/0");
            gRef16.AddNamedOption("0_0", "0/0");
            gRef16.AddNamedOption("15_15", "15/15");
            gRef16.AddNamedOption("25_20", "25/20");
            gRef16.AddNamedOption("20_20", "20/20");
            gRef16.AddNamedOption("25_15", "25/15");
            gRef16.AddNamedOption("60_60", "60/60");
        }

        /// <summary>
        /// Adds the four calculation-level inputs, then lets base.InitInputs add its own.
        /// </summary>
        protected override void InitInputs()
        {
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            // Starts inactive and is switched on by the ASTM option. ConfigureC263 passes it to
            // c263 as "PbInput", and the 2016 branch of ConfigureC111 passes it to c111 as
            // "BasePress".
            AddInput("Inputs", "BasePress", "Base pressure", 1.01325, active: false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "BaseTemp", "Base temperature", 15, active: false, new UTTemperature(), TemperatureUnits.Celcius);
            // Defaults to 0.1 % and is active from the start, like the coverage factor.
            ueosInput = AddInput("Inputs", "UEOS", "Uncertainty in equation of state", 0.1, true, new UTFactor(), FactorUnits.PerCent);

            base.InitInputs();
        }

        /// <summary>
        /// No constants or intermediates are registered here; every value comes from inputs, the
        /// sub-calculations or outputs.
        /// </summary>
        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Registers one sensitivity output per component plus a fixed EOS coefficient, then the
        /// four result outputs. Each lambda runs on evaluation, so the coefficients follow
        /// whichever options and inputs are current at that moment.
        /// </summary>
        protected override void InitOutputs()
        {
            // Index 0 must match methane in GetSubCalcId and PD_Div[0]. The second argument is the
            // component's uncertainty value. Zero or less makes the coefficient 0 without running
            // the sub-calculation.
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
            // The EOS term is already an absolute uncertainty in relative density, so its
            // coefficient is fixed at 1.
            AddOutput("Coefficients", "c22", () => 1d, false, new UTScalar(), ScalarUnits.Scalar);

            // Groups the value with its three uncertainties for the base class. Each uncertainty
            // lambda calls BlockCalculations on its own, and that method reads RelDensity and all
            // 23 coefficient outputs every time. Element 2 is used as the standard absolute
            // uncertainty, 0 as the expanded absolute and 1 as the expanded relative.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "RelDensity", "Relative density", CalculateRelDensity, true, new UTScalar(), ScalarUnits.Scalar),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsRelDensity", "Absolute uncertainty in relative density (Standard)", () => BlockCalculations()[0][2], true, new UTScalar(), ScalarUnits.Scalar),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsRelDensity", "Absolute uncertainty in relative density (Expanded)", () =>  BlockCalculations()[0][0], true, new UTScalar(), ScalarUnits.Scalar),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelRelDensity", "Relative uncertainty in relative density (Expanded)", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Ties visibility to the chosen reference: each reference option turns on the settings
        /// that its own Configure method reads.
        /// </summary>
        protected override void InitActivations()
        {
            // ConfigureC307 reads both RefPressure and GpaStd.
            gpaOption.Activates(GetOptionGroup("RefPressure"));
            gpaOption.Activates(GetOptionGroup("GpaStd"));
            astmOption.Activates(GetOptionGroup("TabYrOptnGp"));
            // ConfigureC263 passes this input to c263 as "PbInput".
            astmOption.Activates(GetInput("BasePress"));

            iso6976Option.Activates(c111StdGroup);
            // The second argument also ties each temperature group to one standard option, so the
            // group that ConfigureC111 reads matches the chosen standard.
            iso6976Option.Activates(GetOptionGroup("RefTemp83"), c11183Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp89"), c11189Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp95"), c11195Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp16"), c11116Std);
        }

        /// <summary>
        /// Gathers 23 uncertainty terms, coefficients and divisors, with index 22 for the equation
        /// of state, and combines them through Fun_Comb_Unc. It returns three arrays: [0] the
        /// combined results read by the uncertainty outputs, [1] the coefficients shown in the
        /// input table, and [2] a one-element array holding the absolute EOS term. Nothing is
        /// cached, so every caller recomputes.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // RelDensity is read before the coefficients. Its calculation is the only path here
            // that runs ConfigureSubCalc, and CalculateSensitivity perturbs the sub-calculation as
            // last configured.
            double relDensity = (double)GetOutput("RelDensity").OutputUnit;
            double ueosPercent = (double)ueosInput.InputUnit;

            // Component uncertainties in percent, in the fixed 0 to 21 order. The last entry makes
            // the EOS uncertainty absolute; for example, a value of 0.1 with a density of 0.6
            // gives 0.06.
            double[] componentUncertainties = new double[]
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
                ueosPercent * relDensity
            };

            // Coefficients in the same order, where c22 is the constant 1 for the EOS term.
            double[] sensitivities = new double[]
            {
                (double)GetOutput("c0").OutputUnit,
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
                (double)GetOutput("c22").OutputUnit
            };

            // Component divisors come from PD_Div, and the coverage factor is the EOS divisor,
            // matching the EOS row of the input table.
            double[] divergences = new double[]
            {
                PD_Div[0], PD_Div[1], PD_Div[2], PD_Div[3], PD_Div[4], PD_Div[5], PD_Div[6], PD_Div[7],
                PD_Div[8], PD_Div[9], PD_Div[10], PD_Div[11], PD_Div[12], PD_Div[13], PD_Div[14], PD_Div[15],
                PD_Div[16], PD_Div[17], PD_Div[18], PD_Div[19], PD_Div[20], PD_Div[21], (double)kfactor.InputUnit
            };

            // Also receives the relative density and k. InitOutputs reads element 0 as the
            // expanded absolute, 1 as the expanded relative and 2 as the standard absolute
            // uncertainty.
            double[] values = CommonFunctions.Fun_Comb_Unc(componentUncertainties, divergences, sensitivities, relDensity, (double)kfactor.InputUnit);

            // Returns the coefficients so UpdateInputTable shows the same values used in the
            // combination, and returns the EOS term so that row does not recompute it.
            return new double[][]
            {
                values,
                sensitivities,
                new double[] { ueosPercent * relDensity }
            };
        }

        /// <summary>
        /// Writes settings and composition into exactly one sub-calculation. The test order matches
        /// GetRelDensityFromSubCalc, so the sub-calculation configured is the one that is read.
        /// </summary>
        private void ConfigureSubCalc()
        {
            if (gpaOption.BoolValue)
            {
                ConfigureC307();
            }
            else if (astmOption.BoolValue)
            {
                ConfigureC263();
            }
            else
            {
                // Reached when neither GPA nor ASTM is selected, which means ISO.
                ConfigureC111();
            }
        }

        /// <summary>
        /// Reads the density from the active sub-calculation without configuring it, so the result
        /// reflects the last configured settings and the current input values. CalculateSensitivity
        /// calls it twice, changing one input in between.
        /// </summary>
        private double GetRelDensityFromSubCalc()
        {
            double relDensity;

            if (gpaOption.BoolValue)
            {
                // Each sub-calculation exposes its density under a different output name.
                relDensity = (double)c307.GetOutput("Dry_RealGasRelativeDensity").OutputUnit;
            }
            else if (astmOption.BoolValue)
            {
                relDensity = (double)c263.GetOutput("RealRDre").OutputUnit;
            }
            else
            {
                relDensity = (double)c111.GetOutput("RealRD").OutputUnit;
            }

            return relDensity;
        }

        /// <summary>
        /// Backing function of the RelDensity output. Configuring first lets the read see the
        /// current options and composition.
        /// </summary>
        private double CalculateRelDensity()
        {
            ConfigureSubCalc();
            return GetRelDensityFromSubCalc();
        }

        /// <summary>
        /// Sets c111's fixed options, then translates the chosen standard and reference temperature
        /// into c111's groups by matching ids, then copies all 22 component values.
        /// </summary>
        private void ConfigureC111()
        {
            // These two options are written on every call, whichever standard is chosen.
            c111.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            c111.GetOptionGroup("MWCalc").GetOption("Full").Value = true;

            OptionGroup refTempGroup;
            // Standards are tested in the order 83, 89, 95. Anything else, including the default,
            // lands in the 2016 branch.
            if (c11183Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("83").Value = true;
                refTempGroup = GetOptionGroup("RefTemp83");
                if (refTempGroup.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refTempGroup.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refTempGroup.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else
                {
                    // 15/15 is the last of the four 1983 pairs, so it is chosen when none of the
                    // first three is set.
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
            }
            else if (c11189Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("89").Value = true;
                refTempGroup = GetOptionGroup("RefTemp89");
                if (refTempGroup.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refTempGroup.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refTempGroup.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (refTempGroup.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else
                {
                    // 25/20 is chosen whenever none of the first four 1989 pairs is set.
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
            }
            else if (c11195Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("95").Value = true;
                // Only the 1995 and 2016 branches write the gas-analysis options. Because c111 is
                // reused, the 1983 and 1989 branches leave them as the previous run set them.
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                // The definitive mass and volume methods are written only in this branch.
                c111.GetOptionGroup("IdealCVmassMethod").GetOption("Definitive").Value = true;
                c111.GetOptionGroup("IdealCVvolMethod").GetOption("Definitive").Value = true;
                refTempGroup = GetOptionGroup("RefTemp95");
                if (refTempGroup.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refTempGroup.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refTempGroup.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (refTempGroup.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (refTempGroup.GetOption("25_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (refTempGroup.GetOption("20_20").BoolValue)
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
                c111.GetOptionGroup("Std").GetOption("16").Value = true;
                // The 2016 branch switches both analysis options on, the opposite of the 1995
                // branch.
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
                c111.GetOptionGroup("MWCalc").GetOption("Full").Value = true;
				
				// Only the 2016 branch passes the base pressure to c111.
				c111.GetInput("BasePress").Value = (double)GetInput("BasePress").InputUnit;
                refTempGroup = GetOptionGroup("RefTemp16");
                if (refTempGroup.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refTempGroup.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refTempGroup.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (refTempGroup.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (refTempGroup.GetOption("25_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (refTempGroup.GetOption("20_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else if (refTempGroup.GetOption("25_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
                else
                {
                    // 60/60 is the fallback when none of the seven earlier pairs is set.
                    c111.GetOptionGroup("RefTemp").GetOption("60_60").Value = true;
                }
            }

            // Runs after the options are set and before the composition values are written.
            c111.AllInputsToSiUnit();
            // Values are copied by c111's input ids. GetSubCalcId's ISO branch must return these
            // same ids, or the sensitivity perturbation would not reach these inputs.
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
        /// Configures c307 in three steps: fixed analysis options first, then base pressure and
        /// table source mapped by matching ids, then 21 component values.
        /// </summary>
        private void ConfigureC307()
        {
            // Here the conversion runs before the options, whereas ConfigureC111 runs it after
            // them; in both methods it comes before the component values.
            c307.AllInputsToSiUnit();
            c307.GetOptionGroup("Analysis").GetOption("Dry").Value = true;
            c307.GetOptionGroup("Ext").GetOption("Apply").Value = true;
            c307.GetOptionGroup("Tail").GetOption("NoTail").Value = true;

            var refBaseGp = c307.GetOptionGroup("BasePress");
            var optPress = GetOptionGroup("RefPressure");
            // If no pressure option is set, c307's base-pressure group keeps its previous state.
            if (optPress.GetOption("1465").BoolValue)
            {
                refBaseGp.GetOption("1465").Value = true;
            }
            else if (optPress.GetOption("14696").BoolValue)
            {
                refBaseGp.GetOption("14696").Value = true;
            }
            else if (optPress.GetOption("1473").BoolValue)
            {
                refBaseGp.GetOption("1473").Value = true;
            }
            else if (optPress.GetOption("15025").BoolValue)
            {
                refBaseGp.GetOption("15025").Value = true;
            }

            // The table source follows the same pattern and also leaves c307's group untouched
            // when nothing matches.
            var tabSrc = c307.GetOptionGroup("Tab_Source");
            var optTab = GetOptionGroup("GpaStd");
            if (optTab.GetOption("89").BoolValue)
            {
                tabSrc.GetOption("89").Value = true;
            }
            else if (optTab.GetOption("00").BoolValue)
            {
                tabSrc.GetOption("00").Value = true;
            }
            else if (optTab.GetOption("03").BoolValue)
            {
                tabSrc.GetOption("03").Value = true;
            }
            else if (optTab.GetOption("09").BoolValue)
            {
                tabSrc.GetOption("09").Value = true;
            }
            else if (optTab.GetOption("16").BoolValue)
            {
                tabSrc.GetOption("16").Value = true;
            }

            // These ids match the GPA branch of GetSubCalcId.
            c307.GetInput("Methane").Value = (double)methaneInput.InputUnit;
            c307.GetInput("Ethane").Value = (double)ethaneInput.InputUnit;
            c307.GetInput("Propane").Value = (double)propaneInput.InputUnit;
            c307.GetInput("n-Butane").Value = (double)nButaneInput.InputUnit;
            c307.GetInput("i-Butane").Value = (double)iButaneInput.InputUnit;
            c307.GetInput("n-Pentane").Value = (double)nPentaneInput.InputUnit;
            c307.GetInput("i-Pentane").Value = (double)iPentaneInput.InputUnit;
            c307.GetInput("Neo-Pentane").Value = (double)neoPentaneInput.InputUnit;
            c307.GetInput("n-Hexane").Value = (double)nHexaneInput.InputUnit;
            c307.GetInput("n-Heptane").Value = (double)nHeptaneInput.InputUnit;
            c307.GetInput("n-Octane").Value = (double)nOctaneInput.InputUnit;
            c307.GetInput("n-Nonane").Value = (double)nNonaneInput.InputUnit;
            c307.GetInput("n-Decane").Value = (double)nDecaneInput.InputUnit;
            c307.GetInput("Nitrogen").Value = (double)nitrogenInput.InputUnit;
            c307.GetInput("Carbon dioxide").Value = (double)carbonDioxideInput.InputUnit;
            c307.GetInput("Hydrogen").Value = (double)hydrogenInput.InputUnit;
            c307.GetInput("Hydrogen sulfide").Value = (double)hydrogenSulphideInput.InputUnit;
            c307.GetInput("Helium").Value = (double)heliumInput.InputUnit;
            c307.GetInput("Argon").Value = (double)argonInput.InputUnit;
            c307.GetInput("Carbon monoxide").Value = (double)carbonMonoxideInput.InputUnit;
            c307.GetInput("Oxygen").Value = (double)oxygenInput.InputUnit;
        }

        /// <summary>
        /// Configures c263: both analysis options on, the table year copied by id, then the base
        /// pressure and 16 component values.
        /// </summary>
        private void ConfigureC263()
        {
            c263.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;
            c263.GetOptionGroup("GasAnalysOptnGp").GetOption("ExtOptn").Value = true;

            // Takes the first selected table-year option. If none is selected the result is null
            // and the next line throws NullReferenceException, so this group needs a selection.
            var tabYrOptn = GetOptionGroup("TabYrOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            // Relies on c263's group of the same name using the same option ids.
            c263.GetOptionGroup("TabYrOptnGp").GetOption(tabYrOptn.Id).Value = true;

            c263.AllInputsToSiUnit();
            // The base pressure is written to "PbInput" after the conversion call.
            c263.GetInput("PbInput").Value = (double)GetInput("BasePress").InputUnit;

            // Only these 16 components are sent. The ASTM branch of GetSubCalcId returns null for
            // the others, which gives them a coefficient of 0.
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
        /// Builds the uncertainty budget: one row per component, an EOS row, a blank row, and a
        /// total row holding the root-sum-square of all contributions.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable table = CommonFunctions.CreateInputTableAndColumns();

            var percentStr = " %";
            // Coefficients come from the same BlockCalculations pass, so the table shows the
            // values used in the combination.
            var blocks = BlockCalculations();
            var sensitivities = blocks[1];

            // Running sum of each row's squared contribution.
            var sumPd = 0.0;
            var densityunit = GetOutput("RelDensity").Units;
            // The unit text added to each contribution and to the total comes from the RelDensity
            // output's units.
            var unitStr = " " + EnumHelper.GetDescription(densityunit);

            var row = table.NewRow();

            // Columns are filled as follows: symbol, component name, stated uncertainty,
            // distribution, divisor, standard uncertainty, coefficient, contribution.
            row[0] = "CH₄";
            row[1] = methaneInput.Name;
            row[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[0];
            // Standard uncertainty is the stated value over the divisor; for example, 0.1 % with
            // divisor 2 gives 0.05 %.
            row[5] = methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] + percentStr;
            row[6] = sensitivities[0];
            // Contribution is the standard uncertainty times the coefficient; for example, 0.05 ×
            // 0.004 = 0.0002.
            row[7] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * sensitivities[0]) + unitStr;
            table.Rows.Add(row);
            // The same product squared is added, so the example above adds 4e-8.
            sumPd += Math.Pow(methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * sensitivities[0], 2);

            row = table.NewRow();
            row[0] = "C₂H₆";
            row[1] = ethaneInput.Name;
            row[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[1];
            row[5] = ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] + percentStr;
            row[6] = sensitivities[1];
            row[7] = (ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * sensitivities[1]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * sensitivities[1], 2);

            row = table.NewRow();
            row[0] = "C₃H₈";
            row[1] = propaneInput.Name;
            row[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[2];
            row[5] = propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] + percentStr;
            row[6] = sensitivities[2];
            row[7] = (propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * sensitivities[2]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * sensitivities[2], 2);

            row = table.NewRow();
            row[0] = "nC₄H₁₀";
            row[1] = nButaneInput.Name;
            row[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[3];
            row[5] = nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] + percentStr;
            row[6] = sensitivities[3];
            row[7] = (nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * sensitivities[3]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * sensitivities[3], 2);

            row = table.NewRow();
            row[0] = "iC₄H₁₀";
            row[1] = iButaneInput.Name;
            row[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[4];
            row[5] = iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] + percentStr;
            row[6] = sensitivities[4];
            row[7] = (iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * sensitivities[4]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * sensitivities[4], 2);

            row = table.NewRow();
            row[0] = "nC₅H₁₂";
            row[1] = nPentaneInput.Name;
            row[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[5];
            row[5] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] + percentStr;
            row[6] = sensitivities[5];
            row[7] = (nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * sensitivities[5]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * sensitivities[5], 2);

            row = table.NewRow();
            row[0] = "iC₅H₁₂";
            row[1] = iPentaneInput.Name;
            row[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[6];
            row[5] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] + percentStr;
            row[6] = sensitivities[6];
            row[7] = (iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * sensitivities[6]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * sensitivities[6], 2);

            row = table.NewRow();
            row[0] = "neoC₅H₁₂";
            row[1] = neoPentaneInput.Name;
            row[2] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[7];
            row[5] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] + percentStr;
            row[6] = sensitivities[7];
            row[7] = (neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * sensitivities[7]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * sensitivities[7], 2);

            row = table.NewRow();
            row[0] = "nC₆H₁₄";
            row[1] = nHexaneInput.Name;
            row[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[8];
            row[5] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] + percentStr;
            row[6] = sensitivities[8];
            row[7] = (nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * sensitivities[8]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * sensitivities[8], 2);

            row = table.NewRow();
            row[0] = "nC₇H₁₆";
            row[1] = nHeptaneInput.Name;
            row[2] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[9];
            row[5] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] + percentStr;
            row[6] = sensitivities[9];
            row[7] = (nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * sensitivities[9]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * sensitivities[9], 2);

            row = table.NewRow();
            row[0] = "nC₈H₁₈";
            row[1] = nOctaneInput.Name;
            row[2] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[10];
            row[5] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] + percentStr;
            row[6] = sensitivities[10];
            row[7] = (nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * sensitivities[10]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * sensitivities[10], 2);

            row = table.NewRow();
            row[0] = "nC₉H₂₀";
            row[1] = nNonaneInput.Name;
            row[2] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[11];
            row[5] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] + percentStr;
            row[6] = sensitivities[11];
            row[7] = (nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * sensitivities[11]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * sensitivities[11], 2);

            row = table.NewRow();
            row[0] = "nC₁₀H₂₂";
            row[1] = nDecaneInput.Name;
            row[2] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[12];
            row[5] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] + percentStr;
            row[6] = sensitivities[12];
            row[7] = (nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * sensitivities[12]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * sensitivities[12], 2);

            // Rows follow indices 0 to 21, so nitrogen uses PD_Div[13] and sensitivities[13], just
            // as c13 does.
            row = table.NewRow();
            row[0] = "N₂";
            row[1] = nitrogenInput.Name;
            row[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[13];
            row[5] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] + percentStr;
            row[6] = sensitivities[13];
            row[7] = (nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * sensitivities[13]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * sensitivities[13], 2);

            row = table.NewRow();
            row[0] = "CO₂";
            row[1] = carbonDioxideInput.Name;
            row[2] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[14];
            row[5] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] + percentStr;
            row[6] = sensitivities[14];
            row[7] = (carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * sensitivities[14]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * sensitivities[14], 2);

            row = table.NewRow();
            row[0] = "H₂";
            row[1] = hydrogenInput.Name;
            row[2] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[15];
            row[5] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] + percentStr;
            row[6] = sensitivities[15];
            row[7] = (hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * sensitivities[15]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * sensitivities[15], 2);

            row = table.NewRow();
            row[0] = "H₂O";
            row[1] = waterInput.Name;
            row[2] = waterMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[16];
            row[5] = waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] + percentStr;
            row[6] = sensitivities[16];
            row[7] = (waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * sensitivities[16]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * sensitivities[16], 2);

            row = table.NewRow();
            row[0] = "H₂S";
            row[1] = hydrogenSulphideInput.Name;
            row[2] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[17];
            row[5] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] + percentStr;
            row[6] = sensitivities[17];
            row[7] = (hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * sensitivities[17]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * sensitivities[17], 2);

            row = table.NewRow();
            row[0] = "He";
            row[1] = heliumInput.Name;
            row[2] = heliumMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[18];
            row[5] = heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] + percentStr;
            row[6] = sensitivities[18];
            row[7] = (heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * sensitivities[18]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * sensitivities[18], 2);

            row = table.NewRow();
            row[0] = "Ar";
            row[1] = argonInput.Name;
            row[2] = argonMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[19];
            row[5] = argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] + percentStr;
            row[6] = sensitivities[19];
            row[7] = (argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * sensitivities[19]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * sensitivities[19], 2);

            row = table.NewRow();
            row[0] = "CO";
            row[1] = carbonMonoxideInput.Name;
            row[2] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[20];
            row[5] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] + percentStr;
            row[6] = sensitivities[20];
            row[7] = (carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * sensitivities[20]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * sensitivities[20], 2);

            // Oxygen is index 21, the last component, and no PD_Div entry beyond it is read.
            row = table.NewRow();
            row[0] = "O₂";
            row[1] = oxygenInput.Name;
            row[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + percentStr;
            row[3] = "Normal";
            row[4] = PD_Div[21];
            row[5] = oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] + percentStr;
            row[6] = sensitivities[21];
            row[7] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * sensitivities[21]) + unitStr;
            table.Rows.Add(row);
            sumPd += Math.Pow(oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * sensitivities[21], 2);

            // The EOS row shows the coverage factor as divisor and a sensitivity of 1 here,
            // independent of PD_Div.
            double eos = blocks[2][0];
            row = table.NewRow();
            row[0] = "EOS";
            row[1] = "Equation of state";
            // The EOS value is the absolute term from BlockCalculations and is shown without a
            // percent sign.
            row[2] = eos;
            row[3] = "Normal";
            row[4] = (double)kfactor.InputUnit;
            row[5] = eos / (double)kfactor.InputUnit;
            row[6] = 1;
            row[7] = (eos / (double)kfactor.InputUnit) + unitStr;
            table.Rows.Add(row);
            // The EOS contribution, divided by the coverage factor with a coefficient of 1, is
            // added to the same sum of squares.
            sumPd += Math.Pow(eos / (double)kfactor.InputUnit, 2);

            // Empty separator row before the total.
            row = table.NewRow();
            table.Rows.Add(row);

            row = table.NewRow();
            row[6] = "√Σ(ci·ui)²";
            // Square root of the summed squares; for example, contributions of 0.0003 and 0.0004
            // give 0.0005.
            row[7] = Math.Sqrt(sumPd) + unitStr;
            table.Rows.Add(row);

            // Each rebuild replaces the list with a single new table.
            InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = table } };
        }

        /// <summary>
        /// Builds a one-row summary from the four result outputs and the coverage factor.
        /// </summary>
        private void UpdateOutputTable()
        {
            // The unit description is added to the value and to both absolute uncertainties; the
            // relative uncertainty is shown in percent instead.
            var unitStr = EnumHelper.GetDescription(GetOutput("RelDensity").Units);

            DataTable table = CommonFunctions.CreateOutputTableAndColumns();

            var row = table.NewRow();
            row[0] = "RD";
            row[1] = "Relative density";
            row[2] = string.Format("{0} {1}", (double)GetOutput("RelDensity").OutputUnit, unitStr);
            // Column 3 holds the standard absolute uncertainty, and column 6 the expanded one.
            row[3] = string.Format("{0} {1}", (double)GetOutput("StdAbsRelDensity").OutputUnit, unitStr);
            row[4] = "Normal";
            // The coverage factor sits between the standard and expanded columns.
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", (double)GetOutput("ExpAbsRelDensity").OutputUnit, unitStr);
            row[7] = GetOutput("ExpRelRelDensity").OutputUnit[FactorUnits.PerCent] + " %";

            table.Rows.Add(row);

            OutputTable = table;
        }

        /// <summary>
        /// Finds one component's coefficient by a central difference on the active sub-calculation.
        /// The input is switched to percent and set to its value times 100, first minus and then
        /// plus the step, with the density read after each. The slope is taken over the full span
        /// of twice the step, and the stored value and Decimal units are then put back. Returns 0
        /// when the uncertainty is not positive or when the active sub-calculation has no input for
        /// this index.
        /// </summary>
        private double CalculateSensitivity(int index, double uncertaintyValue)
        {
            var result = 0.0;

            // A zero or negative uncertainty skips both sub-calculation runs.
            if (uncertaintyValue > 0)
            {
                var inputId = GetSubCalcId(index);
                // Null means the active sub-calculation has no matching input, as for several ASTM
                // indices.
                if (inputId == null) return 0;

                Calculation calc;
                // Uses the same GPA, ASTM, ISO order as ConfigureSubCalc, so the input being
                // perturbed belongs to the sub-calculation that GetRelDensityFromSubCalc reads.
                if (gpaOption.BoolValue)
                {
                    calc = c307;
                }
                else if (astmOption.BoolValue)
                {
                    calc = c263;
                }
                else
                {
                    calc = c111;
                }

                var input = calc.GetInput(inputId);
                var originalValue = input.Value;
                // Units switch to percent so that the perturbed values below, scaled by 100, are
                // taken as percent.
                input.Units = FactorUnits.PerCent;

                // Step in percent: the uncertainty times 100, divided by this component's divisor.
                // For example, 0.001 with divisor 2 gives 0.05.
                var uncValue = (uncertaintyValue * 100) / PD_Div[index];

                // The stored value is scaled to percent; for example, 0.9 becomes 90, so up is
                // 90.05 and down is 89.95.
                var up = (originalValue * 100) + uncValue;
                var down = (originalValue * 100) - uncValue;

                input.Value = down;
                // The down result is read and held first. Both reads share every other setting of
                // the sub-calculation.
                var downValue = GetRelDensityFromSubCalc();

                input.Value = up;
                // Slope over twice the step; for example, densities of 0.6001 and 0.6000 give
                // 0.0001 / 0.1 = 0.001 per percent.
                result = (GetRelDensityFromSubCalc() - downValue) / (2 * uncValue);

                // Puts back the stored value and sets Decimal units, so the next coefficient or
                // density read does not start from the up value.
                input.Value = originalValue;
                input.Units = FactorUnits.Decimal;
            }

            return result;
        }

        /// <summary>
        /// Maps a component index to the active sub-calculation's input id, testing options in the
        /// same order as ConfigureSubCalc. Indices outside 0 to 21 return null, which
        /// CalculateSensitivity turns into a coefficient of 0.
        /// </summary>
        private string GetSubCalcId(int index)
        {
            if (gpaOption.BoolValue)
            {
                switch (index)
                {
                    // GPA ids, named after c307's inputs.
                    case 0: return "Methane";
                    case 1: return "Ethane";
                    case 2: return "Propane";
                    case 3: return "n-Butane";
                    case 4: return "i-Butane";
                    case 5: return "n-Pentane";
                    case 6: return "i-Pentane";
                    case 7: return "Neo-Pentane";
                    case 8: return "n-Hexane";
                    case 9: return "n-Heptane";
                    case 10: return "n-Octane";
                    case 11: return "n-Nonane";
                    case 12: return "n-Decane";
                    case 13: return "Nitrogen";
                    case 14: return "Carbon dioxide";
                    case 15: return "Hydrogen";
                    case 16: return "Water";
                    case 17: return "Hydrogen sulfide";
                    case 18: return "Helium";
                    case 19: return "Argon";
                    case 20: return "Carbon monoxide";
                    case 21: return "Oxygen";
                    default: return null;
                }
            }
            else if (astmOption.BoolValue)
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
                    // Neo-pentane (index 7) and indices 15 to 19 return null, matching the
                    // components that ConfigureC263 does not send, so their coefficients are 0
                    // under ASTM.
                    case 7: return null;
                    case 8: return "n-HexaneInput";
                    case 9: return "n-HeptaneInput";
                    case 10: return "n-OctaneInput";
                    case 11: return "n-NonaneInput";
                    case 12: return "n-DecaneInput";
                    case 13: return "NitrogenInput";
                    case 14: return "CarbonDioxideInput";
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

            // Reached only when neither GPA nor ASTM is selected. These are c111's input ids as
            // ConfigureC111 writes them.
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
    }
}
