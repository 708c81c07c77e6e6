/*
 * Computes a gas volume correction factor (VCF) as line density divided by standard density,
 * together with its uncertainty budget. Line density is always read from the LineDensity output of
 * c156. Standard density is read from c156, c263 or c111, whichever reference option is selected.
 * Each Configure method copies this calculation's composition and conditions into its
 * sub-calculation before any output of that sub-calculation is read. Sensitivity coefficients c0
 * to c23 come from central differences: one input is moved down and then up by its standard
 * uncertainty, the VCF is recomputed each time, and the inputs are then put back.
 * BlockCalculations lines up 25 uncertainties, coefficients and divisors and passes them to
 * CommonFunctions.Fun_Comb_Unc; every output lambda and both table builders call it afresh.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// The composition inputs such as methaneInput, and their partners such as methaneMolInput, are
    /// used here without being declared, so they come from CompositionCalculation. The partner is
    /// the value passed to CalculateSensitivity as the uncertainty.
    /// </summary>
    public class B007 : Mitevik.UncertaintyPlus.Model.CompositionCalculation
    {
        public const string CalcTitle = "Gas VCF";
        public const int CalcRevision = 1;
        /// <summary>
        /// The constructor parses this with the en-GB culture, so it must stay in day-first order.
        /// </summary>
        public const string CalcLastModified = "17/04/2015";

        /// <summary>
        /// This array holds one divisor per component, indexed 0 to 21 in the order of c0 to c21
        /// and GetSubCalcId. Each expanded component uncertainty is divided by its entry to get the
        /// perturbation step and the standard uncertainty. PDDivArray can replace the array, and
        /// the replacement needs at least 22 entries or BlockCalculations throws.
        /// </summary>
        protected double[] PD_Div = new double[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };

        /// <summary>
        /// The standard-density reference is tested in the order AGA, then ASTM, then anything
        /// else. ISO 6976 therefore acts as the fallback in ConfigureSubCalc,
        /// GetStdDensityFromSubCalc and CalculateSensitivity.
        /// </summary>
        protected Option aga8Option;
        protected Option astmOption;
        protected Option iso6976Option;

        /// <summary>
        /// ConfigureC111 tests these in the order 1983, then 1989, and otherwise treats the choice
        /// as 1995.
        /// </summary>
        private Option c11183Std;
        private Option c11189Std;
        private Option c11195Std;
        private OptionGroup c111StdGroup;

        /// <summary>
        /// Instance field initializers run before any base constructor, so these sub-calculations
        /// already exist if the base class calls the Init overrides during its own construction.
        /// </summary>
        protected C111 c111 = new C111();
        protected C156 c156 = new C156();
        protected C263 c263 = new C263();

        /// <summary>
        /// This is the coverage factor for the whole result. It is passed to Fun_Comb_Unc and is
        /// also the divisor of the equation-of-state term.
        /// </summary>
        private Input kfactor;
        private Input ueosLineInput;
        private Input ueosStdInput;
        private Input uncertaintyTemperatureInput;
        private Input uncertaintyPressureInput;

        /// <summary>
        /// These are the divisors that turn the expanded pressure and temperature uncertainties
        /// into the perturbation step and the standard uncertainty. They can be changed only
        /// through the PressureKFactor and TemperatureKFactor setters.
        /// </summary>
        private double pressureKfactor = 2;
        private double temperatureKfactor = 2;

        public B007()
        {
            // GetType returns the runtime type, so a subclass reports its own name here, not B007.
            UncertaintyRef = this.GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, System.Globalization.CultureInfo.GetCultureInfo("en-GB"));

            // The two table builders are registered as delegates and then run once each, so both
            // tables exist as soon as the object is built.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Both builders run BlockCalculations, which reads the option, input and output
            // fields. These fields must already be populated when the constructor body runs.
            UpdateInputTable();
            UpdateOutputTable();
        }

        #region overrides

        /// <summary>
        /// This registers the option groups. Visibility between them is wired up later in
        /// InitActivations.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup optionGroup;
            // The line-density group offers only one option, and GetLineDensity reads c156 without
            // checking this group.
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "CalcLineDensity", "Reference (Line Density)", true);
            optionGroup.AddOption("AGA", true, true, "AGA 8");

            // Standard density
            optionGroup = AddOptionGroup(OptionGroupType.Radio, "CalcStdDensity", "Reference (Standard Density)", true);
            // These three options form one radio group. They select where GetStdDensityFromSubCalc
            // reads standard density from, and which input CalculateSensitivity perturbs.
            aga8Option = optionGroup.AddOption("AGA", true, true, "AGA 8");
            astmOption = optionGroup.AddOption("ASTM", false, true, "ASTM D3588");
            iso6976Option = optionGroup.AddOption("ISO", false, true, "ISO 6976");

            // These groups belong to the sub-calculations and are added here so they can be shown
            // to the user. InitActivations later looks them up by the same ids.
            AddOptionGroup(c156.GetOptionGroup("Std"), false);
            AddOptionGroup(c156.GetOptionGroup("addto"), false);

            AddOptionGroup(c263.GetOptionGroup("TabYrOptnGp"), false);

            // c111StdGroup is kept as a field so InitActivations can tie it to the ISO option. The
            // three year options are tested in ConfigureC111.
            c111StdGroup = optionGroup = AddOptionGroup(OptionGroupType.Radio, "C111Std", "Standard", false);
            c11183Std = optionGroup.AddOption("83", true, true, "1983");
            c11189Std = optionGroup.AddOption("89", false, true, "1989");
            c11195Std = optionGroup.AddOption("95", false, true, "1995");

            // Each year has its own reference-temperature group. The 1983 group has four choices,
            // the 1989 group adds 25/20, and the 1995 group adds 20/20 and 25/15. ConfigureC111
            // reads only the group that matches the selected year.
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
        }

        /// <summary>
        /// This adds this calculation's own inputs and then lets the base class add its inputs.
        /// </summary>
        protected override void InitInputs()
        {
            // The default coverage factor is 2. GetInput and the kfactor field both reach this
            // same input.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            // ConfigureC156 reads base pressure and base temperature, and ConfigureC263 reads base
            // pressure only. The ISO path reads neither, and takes its reference conditions from
            // the RefTemp groups instead.
            AddInput("Inputs", "BasePress", "Base pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "BaseTemp", "Base temperature", 15, false, new UTTemperature(), TemperatureUnits.Celcius);
            // These are two percentage uncertainties. BlockCalculations scales each by the VCF and
            // combines them in quadrature into a single equation-of-state term.
            ueosLineInput = AddInput("Inputs", "UEOS_lpc", "Uncertainty in equation of state for line density", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            ueosStdInput = AddInput("Inputs", "UEOS_bpc", "Uncertainty in equation of state for standard density", 0.1, true, new UTFactor(), FactorUnits.PerCent);

            // Line pressure and line temperature default to 0. Both are copied into c156, where
            // they are also the quantities perturbed for c22 and c23.
            Input fromParent = AddInput("Inputs", "LinePress", "Line pressure", 0, true, new UTPressureU(), PressureUUnits.bar);
            fromParent.Description = "** Will come from B001 **";

            fromParent = AddInput("Inputs", "LineTemp", "Line temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);
            fromParent.Description = "** Will come from B003 **";

            // The pressure uncertainty is divided by pressureKfactor to give the step in
            // CalculateSensitivity and the standard uncertainty in the input table.
            uncertaintyPressureInput = AddInput("Inputs", "UPress", "Uncertainty in pressure", 0, true, new UTPressureU(), PressureUUnits.bar);
            uncertaintyPressureInput.Description = "** Will come from B001 **";

            // A temperature-difference unit type is used here, so a change between Celsius and
            // kelvin alters the value by scale only, with no offset.
            uncertaintyTemperatureInput = AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            uncertaintyTemperatureInput.Description = "** Will come from B003 **";

            base.InitInputs();
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Outputs c0 to c21 are component sensitivities, c22 and c23 are the line-pressure and
        /// line-temperature sensitivities, and c24 is a fixed 1 for the equation-of-state term.
        /// Each is a lambda, so it is evaluated whenever the output is read.
        /// </summary>
        protected override void InitOutputs()
        {
            // The first argument is the component's value in percent and the second is its
            // uncertainty in percent. The coefficient is therefore the change in VCF per percent
            // of that component.
            AddOutput("Coefficients", "c0", () => { return CalculateSensitivity(0, methaneInput.InputUnit[FactorUnits.PerCent], methaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c1", () => { return CalculateSensitivity(1, ethaneInput.InputUnit[FactorUnits.PerCent], ethaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c2", () => { return CalculateSensitivity(2, propaneInput.InputUnit[FactorUnits.PerCent], propaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c3", () => { return CalculateSensitivity(3, nButaneInput.InputUnit[FactorUnits.PerCent], nButaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c4", () => { return CalculateSensitivity(4, iButaneInput.InputUnit[FactorUnits.PerCent], iButaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c5", () => { return CalculateSensitivity(5, nPentaneInput.InputUnit[FactorUnits.PerCent], nPentaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c6", () => { return CalculateSensitivity(6, iPentaneInput.InputUnit[FactorUnits.PerCent], iPentaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c7", () => { return CalculateSensitivity(7, neoPentaneInput.InputUnit[FactorUnits.PerCent], neoPentaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c8", () => { return CalculateSensitivity(8, nHexaneInput.InputUnit[FactorUnits.PerCent], nHexaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c9", () => { return CalculateSensitivity(9, nHeptaneInput.InputUnit[FactorUnits.PerCent], nHeptaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c10", () => { return CalculateSensitivity(10, nOctaneInput.InputUnit[FactorUnits.PerCent], nOctaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c11", () => { return CalculateSensitivity(11, nNonaneInput.InputUnit[FactorUnits.PerCent], nNonaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c12", () => { return CalculateSensitivity(12, nDecaneInput.InputUnit[FactorUnits.PerCent], nDecaneMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c13", () => { return CalculateSensitivity(13, nitrogenInput.InputUnit[FactorUnits.PerCent], nitrogenMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c14", () => { return CalculateSensitivity(14, carbonDioxideInput.InputUnit[FactorUnits.PerCent], carbonDioxideMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c15", () => { return CalculateSensitivity(15, hydrogenInput.InputUnit[FactorUnits.PerCent], hydrogenMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c16", () => { return CalculateSensitivity(16, waterInput.InputUnit[FactorUnits.PerCent], waterMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c17", () => { return CalculateSensitivity(17, hydrogenSulphideInput.InputUnit[FactorUnits.PerCent], hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c18", () => { return CalculateSensitivity(18, heliumInput.InputUnit[FactorUnits.PerCent], heliumMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c19", () => { return CalculateSensitivity(19, argonInput.InputUnit[FactorUnits.PerCent], argonMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c20", () => { return CalculateSensitivity(20, carbonMonoxideInput.InputUnit[FactorUnits.PerCent], carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c21", () => { return CalculateSensitivity(21, oxygenInput.InputUnit[FactorUnits.PerCent], oxygenMolInput.InputUnit[FactorUnits.PerCent]); }, false, new UTScalar(), ScalarUnits.Scalar);
            // The raw cast values are passed here, not percent values. The same cast feeds c156 in
            // ConfigureC156, so the perturbation is in the same unit as the value c156 receives.
            AddOutput("Coefficients", "c22", () => { return CalculateSensitivity(22, (double)GetInput("LinePress").InputUnit, (double)uncertaintyPressureInput.InputUnit); }, false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Coefficients", "c23", () => { return CalculateSensitivity(23, (double)GetInput("LineTemp").InputUnit, (double)uncertaintyTemperatureInput.InputUnit); }, false, new UTScalar(), ScalarUnits.Scalar);
            // The equation-of-state uncertainty is already in VCF units, so its sensitivity is 1.
            AddOutput("Coefficients", "c24", () => { return 1; }, false, new UTScalar(), ScalarUnits.Scalar);
            // Each of these four outputs runs the whole of BlockCalculations again and reads one
            // slot of the first row: slot 3 is the VCF, and slots 0 to 2 are the Fun_Comb_Unc
            // results in the order their labels give.
            AddOutput("Outputs", "VCF", () => { return BlockCalculations()[0][3]; }, true, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "StdAbsVCF", "Absolute uncertainty in VCF (Standard)", () => { return BlockCalculations()[0][2]; }, true, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "ExpAbsVCF", "Absolute uncertainty in VCF (Expanded)", () => { return BlockCalculations()[0][0]; }, true, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "RelAbsVCF", "Relative uncertainty in VCF (Expanded)", () => { return BlockCalculations()[0][1]; }, true, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// This links options to the groups and inputs they make relevant.
        /// </summary>
        protected override void InitActivations()
        {
            // Base pressure and base temperature are shown only under AGA, matching ConfigureC156.
            aga8Option.Activates(GetOptionGroup("Std"));
            aga8Option.Activates(GetOptionGroup("addto"));
            aga8Option.Activates(GetInput("BasePress"));
            aga8Option.Activates(GetInput("BaseTemp"));
            // Under ASTM only the tabulation-year group and base pressure apply, matching
            // ConfigureC263, which passes PbInput and no temperature.
            astmOption.Activates(GetOptionGroup("TabYrOptnGp"));
            astmOption.Activates(GetInput("BasePress"));
            // With the ISO option, the year group is shown, and each RefTemp group appears only
            // when the matching year option is also selected.
            iso6976Option.Activates(c111StdGroup);
            iso6976Option.Activates(GetOptionGroup("RefTemp83"), c11183Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp89"), c11189Std);
            iso6976Option.Activates(GetOptionGroup("RefTemp95"), c11195Std);
        }

        #endregion overrides

        #region Implementation

        /// <summary>
        /// This returns a jagged array. Row 0 holds {Fun_Comb_Unc result 0, 1, 2, vcf}, row 1 the
        /// 25 uncertainties, row 2 the 25 coefficients and row 3 the 25 divisors. The three
        /// 25-entry arrays must stay in the same order, entry for entry.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // The standard-density sub-calculation is configured here, before the coefficients are
            // read further down. The component branch of CalculateSensitivity configures only c156
            // and relies on c263 or c111 already holding the current composition.
            ConfigureSubCalc();

            // GetStdDensity runs ConfigureSubCalc again before reading, so the value is taken from
            // freshly copied inputs.
            double stdDensity = GetStdDensity();
            double lineDensity = GetLineDensity();
            // For example, a line density of 60 and a standard density of 0.75 give a VCF of 80.
            double vcf = lineDensity / stdDensity;
            // Both percentage uncertainties are scaled by the VCF and added in quadrature. If both
            // read as 0.001 and the VCF is 80, each term is 0.08, and the result is sqrt(0.0064 +
            // 0.0064), about 0.113.
            double ueoslpc = Math.Sqrt(Math.Pow((double)ueosLineInput.InputUnit * vcf, 2) + Math.Pow((double)ueosStdInput.InputUnit * vcf, 2));

            // Entries 0 to 21 are component uncertainties in percent, in the c0 to c21 order.
            // Entries 22 and 23 are the pressure and temperature uncertainties, and entry 24 is
            // the equation-of-state term.
            double[] inputs = new double[]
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
                (double)uncertaintyPressureInput.InputUnit,
                (double)uncertaintyTemperatureInput.InputUnit,
                ueoslpc
            };

            // Reading each output runs its lambda, so this step performs all 24 central-difference
            // sensitivities. Each one perturbs the sub-calculations and then restores them.
            double[] coefficients = new double[]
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
                (double)GetOutput("c22").OutputUnit,
                (double)GetOutput("c23").OutputUnit,
                (double)GetOutput("c24").OutputUnit
            };

            // The divisors line up with the inputs array: PD_Div for components, the pressure and
            // temperature factors for entries 22 and 23, and the coverage factor for the
            // equation-of-state term.
            double[] pddiv = new double[]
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

            // The VCF and the coverage factor are passed along with the three aligned arrays.
            double[] results = CommonFunctions.Fun_Comb_Unc(inputs, pddiv, coefficients, vcf, (double)kfactor.InputUnit);

            // The table builder reads rows 1 and 2 of this result.
            return new double[][] {new double[] { results[0], results[1], results[2], vcf }, inputs, coefficients, pddiv};
        }

        /// <summary>
        /// This copies this calculation's inputs into whichever sub-calculation supplies standard
        /// density. The test order matches GetStdDensityFromSubCalc, so the sub-calculation
        /// configured is always the one read.
        /// </summary>
        private void ConfigureSubCalc()
        {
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

        /// <summary>
        /// This reads standard density without reconfiguring anything. CalculateSensitivity relies
        /// on that, because reconfiguring would overwrite the value it has just perturbed.
        /// </summary>
        protected double GetStdDensityFromSubCalc()
        {
            double stdDensity;
            if (aga8Option.BoolValue)
            {
                stdDensity = (double)c156.GetOutput("BaseDensity").OutputUnit;
            }
            else if (astmOption.BoolValue)
            {
                stdDensity = (double)c263.GetOutput("rhoRe").OutputUnit;
            }
            else
            {
                stdDensity = (double)c111.GetOutput("RealDensSC").OutputUnit;
            }

            return stdDensity;
        }

        /// <summary>
        /// This reconfigures from the current inputs and then reads. Any perturbation in the
        /// sub-calculation is overwritten first.
        /// </summary>
        protected double GetStdDensity()
        {
            ConfigureSubCalc();
            
            return GetStdDensityFromSubCalc();
        }
        
        /// <summary>
        /// ConfigureC156 runs first, so the line density always reflects the current line
        /// conditions and composition.
        /// </summary>
        private double GetLineDensity()
        {
            ConfigureC156();

            return (double)c156.GetOutput("LineDensity").OutputUnit;
        }

        /// <summary>
        /// This sets c111's fixed options, then maps the chosen year and reference-temperature
        /// options onto c111's own groups, then copies all 22 components into it.
        /// </summary>
        private void ConfigureC111()
        {
            c111.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
            c111.GetOptionGroup("MWCalc").GetOption("Rounded").Value = true;
            OptionGroup refGrp;
            // The 1983 and 1989 branches switch off the extended-analysis and refinery-trace-gas
            // options, while the 1995 branch switches both on.
            if (c11183Std.BoolValue)
            {
                c111.GetOptionGroup("Std").GetOption("83").Value = true;
                c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
                c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
                refGrp = GetOptionGroup("RefTemp83");
                // The final else takes the last option of the group without testing it. The
                // mapping therefore assumes exactly one option of this radio group is set.
                if (refGrp.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refGrp.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refGrp.GetOption("0_0").BoolValue)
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
                refGrp = GetOptionGroup("RefTemp89");
                if (refGrp.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refGrp.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refGrp.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (refGrp.GetOption("15_15").BoolValue)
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
                refGrp = GetOptionGroup("RefTemp95");
                if (refGrp.GetOption("25_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
                }
                else if (refGrp.GetOption("15_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
                }
                else if (refGrp.GetOption("0_0").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
                }
                else if (refGrp.GetOption("15_15").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
                }
                else if (refGrp.GetOption("25_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
                }
                else if (refGrp.GetOption("20_20").BoolValue)
                {
                    c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
                }
                else
                {
                    c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
                }
            }

            // The switch to SI units happens after the options are set and before the values are
            // written, so each value written next is read in the sub-calculation's SI unit.
            c111.AllInputsToSiUnit();

            // Each component is written under c111's own input id. These are the same ids that
            // GetSubCalcId returns for calcIndex 2, which the sensitivity step perturbs.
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
        /// This copies line conditions, base conditions and all 22 components into c156. It is
        /// called before every LineDensity read and at the start of each sensitivity, so any
        /// earlier perturbation is wiped.
        /// </summary>
        protected void ConfigureC156()
        {
            // The SI switch comes before the values are written, as it does in ConfigureC111.
            c156.AllInputsToSiUnit();

            // Line temperature and line pressure are the inputs that CalculateSensitivity perturbs
            // for c22 and c23.
            c156.GetInput("LineTemp").Value = (double)GetInput("LineTemp").InputUnit;
            c156.GetInput("LinePressure").Value = (double)GetInput("LinePress").InputUnit;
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
        /// This sets c263's gas-analysis option, passes base pressure, and copies the 16 components
        /// that c263 has inputs for. The six components it lacks are those for which GetSubCalcId
        /// returns null under ASTM, so their sensitivities come out as 0.
        /// </summary>
        private void ConfigureC263()
        {
            c263.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;
            
            c263.AllInputsToSiUnit();

            // Only base pressure is passed; base temperature is never given to c263.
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
        /// This builds the uncertainty-budget table. Columns 0 to 7 are: symbol, name, expanded
        /// uncertainty, distribution, divisor, standard uncertainty, coefficient and contribution.
        /// It also keeps its own running sum of squared contributions for the final row.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable table = CommonFunctions.CreateInputTableAndColumns();
            string expandedUnit = " %";

            // The coefficients come from one BlockCalculations run. The divisors, however, are
            // read again from PD_Div and the k-factor fields as they are now.
            double[][] block = BlockCalculations();
            double[] coefficients = block[2];

            // The squares of all 25 contributions are added up here. For example, a methane
            // uncertainty of 0.2 % with divisor 2 and coefficient 2 contributes (0.1 × 2)² = 0.04.
            double basicUncertainty = 0.00;
            DataRow row = table.NewRow();
            row[0] = "CH₄";
            row[1] = methaneInput.Name;
            row[2] = methaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[0];
            // Standard uncertainty is the expanded uncertainty divided by the row's divisor.
            row[5] = methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] + expandedUnit;
            row[6] = coefficients[0];
            row[7] = (methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * coefficients[0]) + expandedUnit;
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(methaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[0] * coefficients[0], 2);

            row = table.NewRow();
            row[0] = "C₂H₆";
            row[1] = ethaneInput.Name;
            row[2] = ethaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[1];
            row[5] = ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] + expandedUnit;
            row[6] = coefficients[1];
            row[7] = ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * coefficients[1];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(ethaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[1] * coefficients[1], 2);

            row = table.NewRow();
            row[0] = "C₃H₈";
            row[1] = propaneInput.Name;
            row[2] = propaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[2];
            row[5] = propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] + expandedUnit;
            row[6] = coefficients[2];
            row[7] = propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * coefficients[2];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(propaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[2] * coefficients[2], 2);

            row = table.NewRow();
            row[0] = "nC₄H₁₀";
            row[1] = nButaneInput.Name;
            row[2] = nButaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[3];
            row[5] = nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] + expandedUnit;
            row[6] = coefficients[3];
            row[7] = nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * coefficients[3];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(nButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[3] * coefficients[3], 2);

            row = table.NewRow();
            row[0] = "iC₄H₁₀";
            row[1] = iButaneInput.Name;
            row[2] = iButaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[4];
            row[5] = iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] + expandedUnit;
            row[6] = coefficients[4];
            row[7] = iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * coefficients[4];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(iButaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[4] * coefficients[4], 2);

            row = table.NewRow();
            row[0] = "nC₅H₁₂";
            row[1] = nPentaneInput.Name;
            row[2] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[5];
            row[5] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] + expandedUnit;
            row[6] = coefficients[5];
            row[7] = nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * coefficients[5];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(nPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[5] * coefficients[5], 2);

            row = table.NewRow();
            row[0] = "iC₅H₁₂";
            row[1] = iPentaneInput.Name;
            row[2] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[6];
            row[5] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] + expandedUnit;
            row[6] = coefficients[6];
            row[7] = iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * coefficients[6];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(iPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[6] * coefficients[6], 2);

            row = table.NewRow();
            row[0] = "neoC₅H₁₂";
            row[1] = neoPentaneInput.Name;
            row[2] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[7];
            row[5] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] + expandedUnit;
            row[6] = coefficients[7];
            row[7] = neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * coefficients[7];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[7] * coefficients[7], 2);

            row = table.NewRow();
            row[0] = "nC₆H₁₄";
            row[1] = nHexaneInput.Name;
            row[2] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[8];
            row[5] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] + expandedUnit;
            row[6] = coefficients[8];
            row[7] = nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * coefficients[8];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(nHexaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[8] * coefficients[8], 2);

            row = table.NewRow();
            row[0] = "nC₇H₁₆";
            row[1] = nHeptaneInput.Name;
            row[2] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[9];
            row[5] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] + expandedUnit;
            row[6] = coefficients[9];
            row[7] = nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * coefficients[9];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[9] * coefficients[9], 2);

            row = table.NewRow();
            row[0] = "nC₈H₁₈";
            row[1] = nOctaneInput.Name;
            row[2] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[10];
            row[5] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] + expandedUnit;
            row[6] = coefficients[10];
            row[7] = nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * coefficients[10];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(nOctaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[10] * coefficients[10], 2);

            row = table.NewRow();
            row[0] = "nC₉H₂₀";
            row[1] = nNonaneInput.Name;
            row[2] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[11];
            row[5] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] + expandedUnit;
            row[6] = coefficients[11];
            row[7] = nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * coefficients[11];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(nNonaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[11] * coefficients[11], 2);

            row = table.NewRow();
            row[0] = "nC₁₀H₂₂";
            row[1] = nDecaneInput.Name;
            row[2] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[12];
            row[5] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] + expandedUnit;
            row[6] = coefficients[12];
            row[7] = nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * coefficients[12];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(nDecaneMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[12] * coefficients[12], 2);

            row = table.NewRow();
            row[0] = "N₂";
            row[1] = nitrogenInput.Name;
            row[2] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[13];
            row[5] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] + expandedUnit;
            row[6] = coefficients[13];
            row[7] = nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * coefficients[13];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(nitrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[13] * coefficients[13], 2);

            row = table.NewRow();
            row[0] = "CO₂";
            row[1] = carbonDioxideInput.Name;
            row[2] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[14];
            row[5] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] + expandedUnit;
            row[6] = coefficients[14];
            row[7] = carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * coefficients[14];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[14] * coefficients[14], 2);

            row = table.NewRow();
            row[0] = "H₂";
            row[1] = hydrogenInput.Name;
            row[2] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[15];
            row[5] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] + expandedUnit;
            row[6] = coefficients[15];
            row[7] = hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * coefficients[15];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(hydrogenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[15] * coefficients[15], 2);

            row = table.NewRow();
            row[0] = "H₂O";
            row[1] = waterInput.Name;
            row[2] = waterMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[16];
            row[5] = waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] + expandedUnit;
            row[6] = coefficients[16];
            row[7] = waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * coefficients[16];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(waterMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[16] * coefficients[16], 2);

            row = table.NewRow();
            row[0] = "H₂S";
            row[1] = hydrogenSulphideInput.Name;
            row[2] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[17];
            row[5] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] + expandedUnit;
            row[6] = coefficients[17];
            row[7] = hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * coefficients[17];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[17] * coefficients[17], 2);

            row = table.NewRow();
            row[0] = "He";
            row[1] = heliumInput.Name;
            row[2] = heliumMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[18];
            row[5] = heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] + expandedUnit;
            row[6] = coefficients[18];
            row[7] = heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * coefficients[18];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(heliumMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[18] * coefficients[18], 2);

            row = table.NewRow();
            row[0] = "Ar";
            row[1] = argonInput.Name;
            row[2] = argonMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[19];
            row[5] = argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] + expandedUnit;
            row[6] = coefficients[19];
            row[7] = argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * coefficients[19];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(argonMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[19] * coefficients[19], 2);

            row = table.NewRow();
            row[0] = "CO";
            row[1] = carbonMonoxideInput.Name;
            row[2] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[20];
            row[5] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] + expandedUnit;
            row[6] = coefficients[20];
            row[7] = carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * coefficients[20];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[20] * coefficients[20], 2);

            row = table.NewRow();
            row[0] = "O₂";
            row[1] = oxygenInput.Name;
            row[2] = oxygenMolInput.InputUnit[FactorUnits.PerCent] + expandedUnit;
            row[3] = "Normal";
            row[4] = PD_Div[21];
            row[5] = oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] + expandedUnit;
            row[6] = coefficients[21];
            row[7] = (oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * coefficients[21]);
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(oxygenMolInput.InputUnit[FactorUnits.PerCent] / PD_Div[21] * coefficients[21], 2);

            // The pressure row is shown in the unit the line-pressure input is displayed in, so
            // the uncertainty is converted to that unit.
            Enum linePressureUnits = GetInput("LinePress").Units;
            expandedUnit = string.Format(" {0}", EnumHelper.GetDescription(linePressureUnits));
            double uncertaintyPressure = uncertaintyPressureInput.InputUnit[linePressureUnits];
            // The coefficient is treated as per pascal and converted to per display unit. For bar,
            // Convert(c, bar, Pa) multiplies by 100000, so 1e-5 per Pa becomes 1 per bar. A 0.05
            // bar uncertainty with k 2 then contributes 0.025.
            double coefficientPressure = new UTPressureU().Convert(coefficients[22], (PressureUUnits)linePressureUnits, PressureUUnits.Pa);
            row = table.NewRow();
            row[0] = "P";
            row[1] = "Pressure";
            row[2] = uncertaintyPressure + expandedUnit;
            row[3] = "Normal";
            row[4] = pressureKfactor;
            row[5] = uncertaintyPressure / pressureKfactor + expandedUnit;
            row[6] = coefficientPressure;
            row[7] = uncertaintyPressure / pressureKfactor * coefficientPressure;
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(uncertaintyPressure / pressureKfactor * coefficientPressure, 2);

            // The line-temperature unit is mapped to its difference unit, so the uncertainty is
            // shown on the matching scale.
            Enum lineTemperatureUnits = CommonFunctions.TemperatureToTemperatureDifferenceUnits((TemperatureUnits)GetInput("LineTemp").Units);
            expandedUnit = string.Format(" {0}", EnumHelper.GetDescription(lineTemperatureUnits));
            double uncertaintyTemperature = uncertaintyTemperatureInput.InputUnit[lineTemperatureUnits];
            row = table.NewRow();
            row[0] = "T";
            row[1] = "Temperature";
            row[2] = uncertaintyTemperature + expandedUnit;
            row[3] = "Normal";
            row[4] = temperatureKfactor;
            row[5] = uncertaintyTemperature / temperatureKfactor + expandedUnit;
            row[6] = coefficients[23];
            row[7] = uncertaintyTemperature / temperatureKfactor * coefficients[23];
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(uncertaintyTemperature / temperatureKfactor * coefficients[23], 2);

            // The equation-of-state row uses the k-factor input as divisor and coefficient 1, as
            // BlockCalculations does.
            double ueoslpc = block[1][24];
            row = table.NewRow();
            row[0] = "EOS";
            row[1] = "Equation of state";
            row[2] = ueoslpc;
            row[3] = "Normal";
            row[4] = (double)kfactor.InputUnit;
            row[5] = ueoslpc / (double)kfactor.InputUnit;
            row[6] = 1;
            row[7] = ueoslpc / (double)kfactor.InputUnit;
            table.Rows.Add(row);
            basicUncertainty += Math.Pow(ueoslpc / (double)kfactor.InputUnit, 2);

            // An empty separator row comes before the total.
            row = table.NewRow();
            table.Rows.Add(row);

            // The total is the square root of the summed squares, shown in the coefficient and
            // contribution columns.
            row = table.NewRow();
            row[6] = "√Σ(ci·ui)²";
            row[7] = Math.Sqrt(basicUncertainty);
            table.Rows.Add(row);

            // This replaces any previous tables with a single new one.
            InputTables = new List<UncertaintyTable>() { new UncertaintyTable() { Table = table } };
        }

        /// <summary>
        /// This builds a one-row summary of the VCF and its uncertainties. Each GetOutput read runs
        /// BlockCalculations again through the output lambdas.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable table = CommonFunctions.CreateOutputTableAndColumns();

            DataRow row = table.NewRow();
            row[0] = "VCF";
            row[1] = "VCF";
            // Columns 2 to 7 are: VCF, standard absolute uncertainty, distribution, coverage
            // factor, expanded absolute uncertainty and relative uncertainty in percent.
            row[2] = (double)GetOutput("VCF").OutputUnit;
            row[3] = (double)GetOutput("StdAbsVCF").OutputUnit;
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = (double)GetOutput("ExpAbsVCF").OutputUnit;
            row[7] = GetOutput("RelAbsVCF").OutputUnit[FactorUnits.PerCent] + " %";
            table.Rows.Add(row);

            OutputTable = table;
        }

        /// <summary>
        /// This returns the central-difference slope of VCF with respect to one input. Indexes 0 to
        /// 21 are components, 22 is line pressure and 23 is line temperature. The result is 0 when
        /// the uncertainty is not above 0, when the index is outside 0 to 23, or when the selected
        /// standard has no input for the component.
        /// </summary>
        private double CalculateSensitivity(int index, double inputValue, double uncertaintyValue)
        {
            double result = 0;

            // Starting from a fresh c156 copy clears any perturbation left behind and makes
            // LineDensity match the current inputs before they are moved.
            ConfigureC156();

            // A zero or negative uncertainty gives a zero step, which would divide by zero in the
            // slope, so such inputs get coefficient 0.
            if (uncertaintyValue > 0)
            {
                if (index >= 0 && index <= 21)
                {
                    Calculation calc;
                    string calcInputId;
                    // The sub-calculation that supplies standard density is the one perturbed
                    // here, so the change in standard density is captured.
                    if (aga8Option.BoolValue)
                    {
                        calc = this.c156;
                        calcInputId = GetSubCalcId(index, 0);
                    }
                    else if (astmOption.BoolValue)
                    {
                        calc = this.c263;
                        calcInputId = GetSubCalcId(index, 1);
                    }
                    else
                    {
                        calc = this.c111;
                        calcInputId = GetSubCalcId(index, 2);
                    }
                    // Returning here happens before anything has been changed, so there is nothing
                    // to restore.
                    if (calcInputId == null)
                    {
                        return 0;
                    }

                    Input subcalcInput = calc.GetInput(calcInputId);
                    var orignalValue = subcalcInput.Value;
                    // The step and inputValue are both in percent, so the input is switched to
                    // percent and the perturbed values can be written directly.
                    subcalcInput.Units = FactorUnits.PerCent;

                    // This is the step. For example, methane at 90 % with an uncertainty of 0.2 %
                    // and divisor 2 gives a step of 0.1, so the input is set to 89.9 and then
                    // 90.1.
                    double kfactorNumber = uncertaintyValue / PD_Div[index];
                    double positiveInput = inputValue + kfactorNumber;
                    double negativeInput = inputValue - kfactorNumber;

                    // Standard density is read with GetStdDensityFromSubCalc rather than
                    // GetStdDensity, which would reconfigure the sub-calculation and undo this
                    // change.
                    subcalcInput.Value = negativeInput;
                    double stdDensityNegative = GetStdDensityFromSubCalc();

                    // The same component is also moved in c156, so line density responds as well.
                    // The AGA id exists for every index from 0 to 21, so this lookup always has an
                    // id.
                    calcInputId = GetSubCalcId(index, 0);
                    Input realInput = c156.GetInput(calcInputId);
                    var originalCaclValue = realInput.Value;
                    realInput.Units = FactorUnits.PerCent;
                    realInput.Value = negativeInput;

                    // Both densities now reflect the lowered value of this component.
                    double vcfNegative = (double)c156.GetOutput("LineDensity").OutputUnit / stdDensityNegative;

                    // The raised value is written to both sub-calculations before either density
                    // is read again.
                    subcalcInput.Value = positiveInput;
                    double stdDensityPositive = GetStdDensityFromSubCalc();
                    realInput.Value = positiveInput;

                    // This is the central difference. For example, a VCF of 200.0 at the lowered
                    // value and 200.4 at the raised value, with a step of 0.1, gives 0.4 / 0.2 = 2
                    // per percent.
                    result = (((double)c156.GetOutput("LineDensity").OutputUnit / stdDensityPositive) - vcfNegative) / (2.00 * kfactorNumber);

                    // The original values are restored and the units are set back to fraction, so
                    // the next sensitivity or the main VCF calculation sees unperturbed inputs.
                    // The units are set to fraction rather than restored to what they were before,
                    // so these inputs are assumed to be held in fraction. The C156 input goes back
                    // first: under AGA 8 it is the same input, saved already perturbed.
                    realInput.Value = originalCaclValue;
                    realInput.Units = FactorUnits.Decimal;
                    subcalcInput.Value = orignalValue;
                    subcalcInput.Units = FactorUnits.Decimal;
                }
                else if (index == 22 || index == 23) // Line pressure or temperature
                {
                    Input input;
                    double kfactor;
                    // For pressure and temperature, only the c156 line condition is moved, and the
                    // matching k-factor field supplies the divisor.
                    if (index == 22)
                    {
                        input = c156.GetInput("LinePressure");
                        kfactor = pressureKfactor;
                    }
                    else
                    {
                        input = c156.GetInput("LineTemp");
                        kfactor = temperatureKfactor;
                    }
                    var orig = input.Value;

                    // For example, an uncertainty of 0.05 with k 2 gives a step of 0.025 on each
                    // side of the line value.
                    double kfactorNumber = uncertaintyValue / kfactor;
                    double positiveInput = inputValue + kfactorNumber;
                    double negativeInput = inputValue - kfactorNumber;

                    // -
                    input.Value = negativeInput;
                    // Both line densities are read before GetStdDensity is called. Under AGA that
                    // call reruns ConfigureC156, which would reset the perturbed line condition.
                    double lineDensityNeg = (double)c156.GetOutput("LineDensity").OutputUnit;

                    // +
                    input.Value = positiveInput;
                    double lineDensityPos = (double)c156.GetOutput("LineDensity").OutputUnit;

                    // Standard density does not depend on line conditions, so one value serves
                    // both sides of the difference.
                    double stdDensity = GetStdDensity();
                    double vcfNeg = lineDensityNeg / stdDensity;

                    result = ((lineDensityPos / stdDensity) - vcfNeg) / (2.00 * kfactorNumber);

                    // The saved value is put back, although the next ConfigureC156 call would also
                    // overwrite it.
                    input.Value = orig;
                }
            }

            return result;
        }

        /// <summary>
        /// This maps a component index from 0 to 21, in the c0 to c21 order, to the input id of a
        /// sub-calculation. calcIndex 0 selects c156 ids, 1 selects c263 ids and any other value
        /// selects c111 ids. It returns null for an index with no matching input.
        /// </summary>
        protected string GetSubCalcId(int index, int calcIndex)
        {
            if (calcIndex == 0) // AGA 8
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
                    default : return null;
                }
            }
            else if (calcIndex == 1) // ASTM
            {
                // Null here means c263 has no input for that component. CalculateSensitivity then
                // returns 0, and ConfigureC263 never writes that component.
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
            else // ISO 6976
            {
                // These ids are the same strings as the AGA list and match the inputs written in
                // ConfigureC111.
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

        /// <summary>
        /// The setter is write-only. It changes the divisor for the pressure uncertainty in
        /// CalculateSensitivity, BlockCalculations and the input table from the next evaluation on.
        /// </summary>
        public double PressureKFactor
        {
            set
            {
                this.pressureKfactor = value;
            }
        }

        /// <summary>
        /// The setter is write-only and is the temperature counterpart of PressureKFactor.
        /// </summary>
        public double TemperatureKFactor
        {
            set
            {
                this.temperatureKfactor = value;
            }
        }

        /// <summary>
        /// This stores the caller's array reference without copying it, so later changes the caller
        /// makes to that array affect every following calculation. It needs at least 22 entries.
        /// </summary>
        public double[] PDDivArray
        {
            set
            {
                this.PD_Div = value;
            }
        }

        #endregion implementation
    }
}
