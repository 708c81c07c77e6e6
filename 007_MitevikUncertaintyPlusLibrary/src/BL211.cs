/*
 * Computes the flow-rate uncertainty budget of a volume flow meter and carries it through to
 * standard volume, mass and energy flow, either for one stream or for several meters in parallel.
 * The Init methods register option groups, string-keyed inputs and output lambdas. Each output
 * lambda calls BlockCalculations or MultipleMeterCalculation afresh; these read the current inputs
 * and return jagged arrays whose elements are picked by position. BlockCalculations also stores
 * the qv component arrays in shared fields that MultipleMeterCalculation reads, so it must run
 * first. UpdateInputTable and UpdateOutputTable are handed to the base as refresh callbacks and
 * run once in the constructor, turning the same results into display tables in per-hour units.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Input = Mitevik.Pelrevo.Calculation.Input;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Each quantity's uncertainty is built from parallel arrays of expanded component
    /// uncertainties, divisors and sensitivity coefficients, all in the same order. CommonFunctions
    /// combines them, and the input tables show each per-row contribution summed in quadrature.
    /// </summary>
    public class BL211 : UncertaintyCalculation
    {
        public const string CalcTitle = "Flow Rate";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string must stay in
        /// day/month/year order.
        /// </summary>
        public const string CalcLastModified = "18/08/2015";
        /// <summary>
        /// Kept as a field so the calculations and the output table read k without a string lookup.
        /// Every Fun_Comb_Unc call passes it as k, and it divides the expanded qv uncertainty
        /// wherever that feeds a derived quantity.
        /// </summary>
        private Input kfactor;
        const double ecfKfactor = 2;
        /// <summary>
        /// Fixed divisor for the user-entered U_VCF in the CalculatedVCF branch, independent of the
        /// KFactor input.
        /// </summary>
        const double vcfKfactor = 2;
        /// <summary>
        /// Fixed divisor for the user-entered U_Density and UStdDensity terms, and also for U_ECF
        /// in the energy block, independent of the KFactor input.
        /// </summary>
        const double densityKfactor = 2;

        #region Global Defined Variables

        /// <summary>
        /// Written on every BlockCalculations call and read by MultipleMeterCalculation, so they
        /// are null until BlockCalculations has run once. UpdateInputTable gets the m_unc_qv array
        /// itself back at row 4 of the result.
        /// </summary>
        double[] m_unc_qv, PD_Div_qv, c_qv;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the calculation's identity, registers the two table-refresh callbacks with the base
        /// and builds both tables once. The table methods call GetInput, GetOptionGroup and
        /// GetOutput and read kfactor, so inputs, option groups and outputs must already be
        /// registered when these calls run.
        /// </summary>
        public BL211()
        {
            UncertaintyRef = "BL-211";
            Title = BL211.CalcTitle;
            Revision = BL211.CalcRevision;
            // Parsing with a fixed en-GB culture makes the result independent of the machine's
            // culture. The false argument turns off user overrides of that culture's settings.
            LastModified = DateTime.Parse
                (BL211.CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            // The base keeps these delegates so it can rebuild the tables later without knowing
            // this class.
            base.UpdateInputTablesMethod = UpdateInputTable;
            base.UpdateOutputTableMetod = UpdateOutputTable;

            // Building the input table runs BlockCalculations, which also refreshes the shared qv
            // component fields.
            UpdateInputTable();
            UpdateOutputTable();
        }

        #endregion

        #region Methods

        protected override void InitOptionGroups()
        {
            // Read only by UpdateInputTable: ParallelStreams switches the qv table to the layout
            // with a correlation-coefficient column.
            OptionGroup opg = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", false);    // A grouping of options

            // Read by MRC and InitActivations: UserEntered replaces MRC's fixed coefficients with
            // the six correlation inputs.
            OptionGroup opg2 = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Correlation Coefficient", false);    // A grouping of options

            // Chooses how standard volume flow is found in BlockCalculations and
            // MultipleMeterCalculation: CalculatedVCF uses the VCF input, and the other option
            // divides mass flow by standard density.
            OptionGroup opg3 = AddOptionGroup(OptionGroupType.Radio, "Module", "Module", false);    // A grouping of options

            opg.AddNamedOption("SingleStream", "Single stream", true, true);         // An option in that group

            opg.AddNamedOption("ParallelStreams", "Parallel streams", false, true);   // Another option in that group

            opg2.AddNamedOption("Default", "Default", true, true);         // An option in that group

            opg2.AddNamedOption("UserEntered", "User entered", false, true);   // Another option in that group

            opg3.AddNamedOption("CalculatedVCF", "Calculated VCF", true, true);         // An option in that group

            opg3.AddNamedOption("StandardDensity", "Standard Density", false, true);   // Another option in that group
        }

        /// <summary>
        /// Registers each input under a string key that GetInput looks up elsewhere. Renaming a key
        /// here must be matched in BlockCalculations, MultipleMeterCalculation, MRC and
        /// InitActivations.
        /// </summary>
        protected override void InitInputs()
        {
            // The returned Input is kept in kfactor; its default of 2 is the user coverage factor.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // qv is the reference flow. Every component uncertainty and derived flow is scaled
            // from it.
            AddInput("Inputs", "qv", "Volume flow rate", 1000, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr );
            //uk_qv parameters
            AddInput("Uncertainty Parameters", "Cal", "Calibration", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            // With Cal above, the six parameters Cal, Lin, Drift, Comp, Rep and Inst are read in
            // this order into m_unc_qv, each multiplied by qv. MRC's coefficients and the table
            // rows follow the same order.
            AddInput("Uncertainty Parameters", "Lin", "Linearity", 0.25, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty Parameters", "Drift", 0.25, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty Parameters", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty Parameters", "Rep", "Repeatability", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Uncertainty Parameters", "Inst", "Installation effects", 0.5, true, new UTFactor(), FactorUnits.PerCent);
            // Density and U_Density feed the mass block in BlockCalculations. The relative
            // U_Density_Relative is read only by MultipleMeterCalculation.
            AddInput("Inputs", "Density", 0, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Inputs", "U_Density", "Uncertainty in line density", 0, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Inputs", "U_Density_Relative", "Relative uncertainty in density (Expanded)", 0, false, new UTFactor(), FactorUnits.PerCent);
            // VCF is used in both calculations. U_VCF feeds BlockCalculations, and U_VCF_Relative
            // is read only by MultipleMeterCalculation.
            AddInput("Inputs", "VCF", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "U_VCF", "Uncertainty in VCF", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "U_VCF_Relative", "Relative uncertainty in VCF (Expanded)", 0, false, new UTFactor(), FactorUnits.PerCent);
            // ECF is used in both calculations. U_ECF feeds BlockCalculations, where the tables
            // convert it from J/m³ to MJ/m³, and U_ECF_Relative is read only by
            // MultipleMeterCalculation.
            AddInput("Inputs", "ECF", 0, false, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            AddInput("Inputs", "U_ECF", "Uncertainty in ECF", 0, false, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            AddInput("Inputs", "U_ECF_Relative", "Relative uncertainty in ECF (Expanded)", 0, false, new UTFactor(), FactorUnits.PerCent);
            // StdDensity is used in both calculations in the non-VCF branch. UStdDensity feeds
            // BlockCalculations and URelativeStdDensity feeds MultipleMeterCalculation.
            AddInput("Inputs", "StdDensity", "Standard density", 0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Inputs", "UStdDensity", "Uncertainty in standard density", 0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Inputs", "URelativeStdDensity", "Relative Uncertainty in standard density", 0, false, new UTFactor(), FactorUnits.PerCent);
            // Multiplies the single-meter flow in MultipleMeterCalculation to give the total
            // through the parallel meters.
            AddInput("Inputs", "NM", "Number of parallel meter", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // These defaults (0.5, 0, 0.5, 0, 0, 0.5) match MRC's fallback array, and MRC reads
            // them only when UserEntered is chosen. The drift coefficient is keyed DriftMM,
            // distinct from the Drift uncertainty parameter.
            AddInput("Multiple run correlation coefficients", "Calibration", "Calibration", 0.5, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Linearity", "Linearity", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "DriftMM", "Drift", 0.5, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Computation", "Computation", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Repeatability", "Repeatability", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "InstallEff", "Installation effects", 0.5, false, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// No constants are registered; the fixed values are class constants and literals in the
        /// calculation methods.
        /// </summary>
        protected override void InitConstants() { }

        /// <summary>
        /// No intermediates are registered; every derived value is recomputed inside
        /// BlockCalculations or MultipleMeterCalculation.
        /// </summary>
        protected override void InitIntermediates() { }

        /// <summary>
        /// Registers four single-stream groups and four multiple-meter groups. Each lambda
        /// recomputes its whole block on every evaluation and picks one element by position, so the
        /// index layout of BlockCalculations and MultipleMeterCalculation must stay in step with
        /// these lambdas.
        /// </summary>
        protected override void InitOutputs()
        {
            // The value is the qv input itself. From BlockCalculations row 0, index 2 is the
            // standard absolute uncertainty, index 0 the expanded absolute and index 1 the
            // expanded relative.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "VolFlow", "Volume flow rate",
                    () => (double)this.GetInput("qv").InputUnit, active: true,
                    unit: new UTVolumePerTime(),
                    units: VolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "VolStdAbsUnc", "Volume",
                    () => BlockCalculations()[0][2], active: true,
                    unit: new UTVolumePerTime(),
                    units: VolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "VolExpAbsUnc", "Volume",
                    () => BlockCalculations()[0][0], active: true,
                    unit: new UTVolumePerTime(),
                    units: VolumePerTimeUnits.m3perhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "VolExpRelUnc", "Volume",
                    () => BlockCalculations()[0][1], active: true,
                    unit: new UTFactor(),
                    units: FactorUnits.PerCent)
            });

            // Rows 1 to 3 also carry the flow value at index 3: standard volume from vcf, mass
            // from actualDensity and energy from ECF.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StdVolFlow", "Standard volume flow rate",
                    () => BlockCalculations()[1][3], active: true,
                    unit: new UTStandardVolumePerTime(),
                    units: StandardVolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdVolStdAbsUnc", "StdVolume",
                    () => BlockCalculations()[1][2], active: true,
                    unit: new UTStandardVolumePerTime(),
                    units: StandardVolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdVolExpAbsUnc", "StdVolume",
                    () => BlockCalculations()[1][0], active: true,
                    unit: new UTStandardVolumePerTime(),
                    units: StandardVolumePerTimeUnits.m3perhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdVolExpRelUnc", "StdVolume",
                    () => BlockCalculations()[1][1], active: true,
                    unit: new UTFactor(),
                    units: FactorUnits.PerCent)
            });

            // Mass flow reads BlockCalculations row 2, whose value at index 3 is actualDensity, qv
            // times line density.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassFlow", "Mass flow rate",
                    () => BlockCalculations()[2][3], active: true,
                    unit: new UTMassPerTime(),
                    units: MassPerTimeUnits.KgPerhr),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassStdAbsUnc", "Mass",
                    () => BlockCalculations()[2][2], active: true,
                    unit: new UTMassPerTime(),
                    units: MassPerTimeUnits.KgPerhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassExpAbsUnc", "Mass",
                    () => BlockCalculations()[2][0], active: true,
                    unit: new UTMassPerTime(),
                    units: MassPerTimeUnits.KgPerhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassExpRelUnc", "Mass",
                    () => BlockCalculations()[2][1], active: true,
                    unit: new UTFactor(),
                    units: FactorUnits.PerCent)
            });

            // Energy flow reads BlockCalculations row 3, whose value at index 3 is qv times the
            // ECF input.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "EnergyFlow", "Energy flow rate",
                    () => BlockCalculations()[3][3], active: true,
                    unit: new UTEnergyPerTime(),
                    units: EnergyPerTimeUnits.MJperhr),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "EnergyStdAbsUnc", "Energy",
                    () => BlockCalculations()[3][2], active: true,
                    unit: new UTEnergyPerTime(),
                    units: EnergyPerTimeUnits.MJperhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "EnergyExpAbsUnc", "Energy",
                    () => BlockCalculations()[3][0], active: true,
                    unit: new UTEnergyPerTime(),
                    units: EnergyPerTimeUnits.MJperhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "EnergyExpRelUnc", "Energy",
                    () => BlockCalculations()[3][1], active: true,
                    unit: new UTFactor(),
                    units: FactorUnits.PerCent)
            });

            // Multiple-meter groups take element 0 as the value, 1 as the expanded absolute and 2
            // as the relative uncertainty, and register no standard absolute uncertainty.
            // MultipleMeterCalculation reads fields set by BlockCalculations, so a
            // BlockCalculations evaluation must come first.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeter,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "VolFlowMM", "Volume flow rate",
                    () => MultipleMeterCalculation()[0][0], active: true,
                    unit: new UTVolumePerTime(),
                    units: VolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "VolExpAbsUncMM", "Volume",
                    () => MultipleMeterCalculation()[0][1], active: true,
                    unit: new UTVolumePerTime(),
                    units: VolumePerTimeUnits.m3perhr),

                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "VolExpRelUncMM", "Volume",
                    () => MultipleMeterCalculation()[0][2], active: true,
                    unit: new UTFactor(),
                    units: FactorUnits.PerCent)
            });

            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeter,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolFlowMM", "Standard volume flow rate",
                    () => MultipleMeterCalculation()[1][0], active: true,
                    unit: new UTStandardVolumePerTime(),
                    units: StandardVolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolExpAbsUncMM", "StdVolume",
                    () => MultipleMeterCalculation()[1][1], active: true,
                    unit: new UTStandardVolumePerTime(),
                    units: StandardVolumePerTimeUnits.m3perhr),

                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolExpRelUncMM", "StdVolume",
                    () => MultipleMeterCalculation()[1][2], active: true,
                    unit: new UTFactor(),
                    units: FactorUnits.PerCent)
            });

            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeter,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassFlowMM", "Mass flow rate",
                    () => MultipleMeterCalculation()[2][0], active: true,
                    unit: new UTMassPerTime(),
                    units: MassPerTimeUnits.KgPerhr),

                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpAbsUncMM", "Mass",
                    () => MultipleMeterCalculation()[2][1], active: true,
                    unit: new UTMassPerTime(),
                    units: MassPerTimeUnits.KgPerhr),

                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpRelUncMM", "Mass",
                    () => MultipleMeterCalculation()[2][2], active: true,
                    unit: new UTFactor(),
                    units: FactorUnits.PerCent)
            });

            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeter,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyFlowMM", "Energy flow rate",
                    () => MultipleMeterCalculation()[3][0], active: true,
                    unit: new UTEnergyPerTime(),
                    units: EnergyPerTimeUnits.MJperhr),

                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyExpAbsUncMM", "Energy",
                    () => MultipleMeterCalculation()[3][1], active: true,
                    unit: new UTEnergyPerTime(),
                    units: EnergyPerTimeUnits.MJperhr),

                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyExpRelUncMM", "Energy",
                    () => MultipleMeterCalculation()[3][2], active: true,
                    unit: new UTFactor(),
                    units: FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Ties the six correlation-coefficient inputs to the UserEntered option. They are the same
        /// six keys MRC reads when that option is set.
        /// </summary>
        protected override void InitActivations()
        {
            Option UserEnteredOption = GetOptionGroup("CorrelationCoeff").GetOption("UserEntered");
            UserEnteredOption.Activates(GetInput("Calibration"));
            UserEnteredOption.Activates(GetInput("Linearity"));
            UserEnteredOption.Activates(GetInput("DriftMM"));
            UserEnteredOption.Activates(GetInput("Computation"));
            UserEnteredOption.Activates(GetInput("Repeatability"));
            UserEnteredOption.Activates(GetInput("InstallEff"));
        }

        /// <summary>
        /// Computes value and combined uncertainty for volume, standard volume, mass and energy
        /// flow, each through CommonFunctions.Fun_Comb_Unc. Rows 0 to 3 hold the results and rows 4
        /// to 15 the arrays fed to each combination, which UpdateInputTable reads by index. As a
        /// side effect it overwrites m_unc_qv, PD_Div_qv and c_qv.
        /// </summary>
        double[][] BlockCalculations()
        {
            #region Block Calculation for Flow Rate

            var qv = (double)GetInput("qv").InputUnit;
            // Each absolute component is qv times its relative parameter. UpdateInputTable
            // converts these from m³/s to m³/h for display.
            double unc_qv_abs_unc_1 = qv * (double)GetInput("Cal").InputUnit;
            double unc_qv_abs_unc_2 = qv * (double)GetInput("Lin").InputUnit;
            double unc_qv_abs_unc_3 = qv * (double)GetInput("Drift").InputUnit;
            double unc_qv_abs_unc_4 = qv * (double)GetInput("Comp").InputUnit;
            double unc_qv_abs_unc_5 = qv * (double)GetInput("Rep").InputUnit;
            double unc_qv_abs_unc_6 = qv * (double)GetInput("Inst").InputUnit;

            double stdDensity = (double)GetInput("StdDensity").InputUnit;
            double uStdDensity = (double)GetInput("UStdDensity").InputUnit;
            double kfactorValue = (double)kfactor.InputUnit;

            // The order here fixes the order of divisors, sensitivities, correlation coefficients
            // and table rows.
            m_unc_qv = new[] { unc_qv_abs_unc_1, unc_qv_abs_unc_2, unc_qv_abs_unc_3, unc_qv_abs_unc_4, unc_qv_abs_unc_5, unc_qv_abs_unc_6 };

            // A divisor of 2 goes with the rows labelled Normal and √3 with the Rectangular drift
            // and installation rows. For example, an expanded 3 m³/h over √3 gives a standard
            // value of about 1.732 m³/h.
            PD_Div_qv = new[] { 2.0, 2.0, Math.Sqrt(3), 2.0, 2.0, Math.Sqrt(3) };

            // These are the ci shown in the sensitivity column of the qv table.
            c_qv = CommonFunctions.Fun_C(m_unc_qv);

            // Going by how InitOutputs maps row 0, index 0 is the expanded absolute, 1 the
            // expanded relative and 2 the standard absolute uncertainty. Element 0 is reused below
            // as the qv term of every derived quantity.
            double[] qv_uku_qv = CommonFunctions.Fun_Comb_Unc(m_unc_qv, PD_Div_qv, c_qv, qv, kfactorValue);

            #endregion

            #region Block Calculated for actual density and VCF

            // Despite its name this is qv times line density, the mass flow value returned at row
            // 2.
            var actualDensity = qv * (double)GetInput("Density").InputUnit;
            // Element 0 is the expanded qv uncertainty, so its divisor below is the user k, while
            // U_Density takes the fixed densityKfactor.
            var rho_l_qv = new[] { qv_uku_qv[0], (double)GetInput("U_Density").InputUnit };
            var rho_l = new[] { kfactorValue, densityKfactor };
            // Sensitivities of the product qv·ρ: ∂/∂qv is ρ and ∂/∂ρ is qv, listed in the same
            // order as rho_l_qv.
            var rho_l_C = new[] { (double)GetInput("Density").InputUnit, qv };
            var rho_l_uku_qv = CommonFunctions.Fun_Comb_Unc(rho_l_qv, rho_l, rho_l_C, actualDensity, kfactorValue);

            // In both branches vcf ends up holding the standard volume flow value, returned at row
            // 1 index 3.
            double vcf = 0;
            double[] VCF_qs_Args, VCF_qs_Divisor, VCF_qs_C, VCF_qs_uku_qv;

            if (GetOptionGroup("Module").GetOption("CalculatedVCF").BoolValue)
            {
                // Standard volume flow is qv times the volume correction factor.
                vcf = qv * (double)GetInput("VCF").InputUnit;

                VCF_qs_Args = new[] { qv_uku_qv[0], (double)GetInput("U_VCF").InputUnit };
                VCF_qs_Divisor = new[] { kfactorValue, vcfKfactor };
                // Sensitivities of qv·VCF: ∂/∂qv is VCF and ∂/∂VCF is qv.
                VCF_qs_C = new[] { (double)GetInput("VCF").InputUnit, qv };

                VCF_qs_uku_qv = CommonFunctions.Fun_Comb_Unc(VCF_qs_Args, VCF_qs_Divisor, VCF_qs_C, vcf, (double)kfactor.InputUnit);
            }
            else
            {
                // Standard volume from mass divided by standard density. A StdDensity of zero
                // gives an infinite or NaN result rather than an exception, since this is double
                // division.
                vcf = actualDensity / stdDensity;

                // The mass block's expanded uncertainty takes the place of the qv term, so density
                // uncertainty carries into standard volume.
                VCF_qs_Args = new[] { rho_l_uku_qv[0], uStdDensity };
                // The mass term is divided by the user coverage factor and the standard density
                // term by the fixed densityKfactor.
                VCF_qs_Divisor = new[] { kfactorValue, densityKfactor };
                // Sensitivities for the quotient mass / standard density come from
                // CommonFunctions.Sens_qs_md.
                VCF_qs_C = CommonFunctions.Sens_qs_md(actualDensity, stdDensity);

                VCF_qs_uku_qv = CommonFunctions.Fun_Comb_Unc(VCF_qs_Args, VCF_qs_Divisor, VCF_qs_C, vcf, (double)kfactor.InputUnit);
            }

            #endregion

            #region Block Calculated for ECF and Mass Energy

            // Energy flow is qv times the ECF input, with sensitivities ECF for qv and qv for ECF,
            // as in the other product blocks.
            var ECF = qv * (double)GetInput("ECF").InputUnit;
            var ECF_un_qv = new[] { qv_uku_qv[0], (double)GetInput("U_ECF").InputUnit };
            var ECF_Output_Divisor = new[] { (double)kfactor.InputUnit, densityKfactor };
            var ECF_Output_C = new[] { (double)GetInput("ECF").InputUnit, qv };
            var ECF_Output_unc = CommonFunctions.Fun_Comb_Unc(ECF_un_qv, ECF_Output_Divisor, ECF_Output_C, ECF, (double)kfactor.InputUnit);

            #endregion

            // Rows 4 to 6 are the qv arrays, 7 to 9 the standard-volume arguments, divisors and
            // sensitivities, 10 to 12 the mass ones and 13 to 15 the energy ones. UpdateInputTable
            // reads them by these positions, so inserting an array shifts every later read.
            return new double[][]{
                new double[] { qv_uku_qv[0], qv_uku_qv[1], qv_uku_qv[2] },
                new double[] { VCF_qs_uku_qv[0], VCF_qs_uku_qv[1], VCF_qs_uku_qv[2], vcf },
                new double[] { rho_l_uku_qv[0], rho_l_uku_qv[1], rho_l_uku_qv[2], actualDensity },
                new double[] { ECF_Output_unc[0], ECF_Output_unc[1], ECF_Output_unc[2], ECF},
                
                m_unc_qv, PD_Div_qv, c_qv,
                VCF_qs_Args, VCF_qs_Divisor, VCF_qs_C, rho_l_qv, rho_l, rho_l_C, 
                ECF_un_qv, ECF_Output_Divisor, ECF_Output_C };
        }

        /// <summary>
        /// Returns the six correlation coefficients in m_unc_qv order. They are fixed defaults
        /// unless UserEntered is chosen, in which case each comes from its input. A new array is
        /// built on each call.
        /// </summary>
        double[] MRC()
        {
            #region Correlation Coefficients Upadte

            // Same values as the correlation inputs' defaults, so the Default option and untouched
            // user inputs give equal results.
            double[] m_rc = new[] { 0.5, 0, 0.5, 0, 0, 0.5 };

            if (GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").BoolValue)
            {
                m_rc[0] = (double)GetInput("Calibration").InputUnit;
                m_rc[1] = (double)GetInput("Linearity").InputUnit;
                m_rc[2] = (double)GetInput("DriftMM").InputUnit;
                m_rc[3] = (double)GetInput("Computation").InputUnit;
                m_rc[4] = (double)GetInput("Repeatability").InputUnit;
                m_rc[5] = (double)GetInput("InstallEff").InputUnit;
            }

            return m_rc;

            #endregion
        }

        /// <summary>
        /// Spreads the single-meter qv budget over NM parallel meters via
        /// CommonFunctions.Multi_Met, then combines relative uncertainties in quadrature for
        /// standard volume, mass and energy. It reads m_unc_qv, PD_Div_qv and c_qv as last written
        /// by BlockCalculations. It returns four rows of value, absolute and relative uncertainty
        /// in the order InitOutputs maps.
        /// </summary>
        double[][] MultipleMeterCalculation()
        {
            #region Multiple Meter Block

            // The multiple-meter coverage factor is fixed at 2, whatever the KFactor input holds.
            double MM_kfactor = 2.0;
            double n_M = (double)GetInput("NM").InputUnit;

            // Total reference flow is the VolFlow output, which is the qv input, times the meter
            // count. With the defaults of 1000 and 2 it is twice the single-meter flow.
            double qv_mm_ref = (double)GetOutput("VolFlow").OutputUnit * n_M;

            // result[0] becomes the absolute and result[1] the relative combined value. MRC is
            // called here so the current correlation option applies.
            double[] result = CommonFunctions.Multi_Met(MM_kfactor, n_M, m_unc_qv, PD_Div_qv, c_qv, MRC(), qv_mm_ref);

            double qv_mm_abs_std_unc_combined = result[0], 
            qv_mm_rel_exp_unc_combined = result[1];

            double vcf = (double)GetInput("VCF").InputUnit;
            double u_vcf = (double)GetInput("U_VCF_Relative").InputUnit;
            double u_pl = (double)GetInput("U_Density_Relative").InputUnit;
            double rho_l = (double)GetInput("Density").InputUnit;


            // The relative mass uncertainty adds the density term in quadrature. For example, 0.3
            // for qv and 0.4 for density give √(0.09+0.16) = 0.5.
            double qm_mm_ref = qv_mm_ref * rho_l;
            double qm_mm_rel_exp_unc_combined_2 = Math.Sqrt(Math.Pow(qv_mm_rel_exp_unc_combined, 2) + Math.Pow(u_pl, 2));
            // Each absolute value in this method is its reference flow times its combined relative
            // value.
            double qm_mm_abs_std_unc_combined_2 = qm_mm_ref * qm_mm_rel_exp_unc_combined_2;

            double qs_mm_ref = 0, qm_mm_abs_std_unc_combined_1 = 0, qm_mm_rel_exp_unc_combined_1 = 0;

            // Same Module switch as BlockCalculations, so both calculations find standard volume
            // the same way.
            if (GetOptionGroup("Module").GetOption("CalculatedVCF").BoolValue)
            {
                // With a calculated VCF, standard volume is total flow times VCF, and its
                // uncertainty combines the qv and VCF relative terms.
                qs_mm_ref = qv_mm_ref * vcf;
                qm_mm_rel_exp_unc_combined_1 = Math.Sqrt(Math.Pow(qv_mm_rel_exp_unc_combined, 2) + Math.Pow(u_vcf, 2));
                qm_mm_abs_std_unc_combined_1 = qs_mm_ref * qm_mm_rel_exp_unc_combined_1;
            }
            else
            {
                // Standard volume comes from mass over standard density. Its relative uncertainty
                // starts from the mass one, which already holds density, and adds the
                // standard-density term: 0.5 and 1.2 give 1.3.
                double stdDensity = (double)GetInput("StdDensity").InputUnit, uRelativeStdDensity = (double)GetInput("URelativeStdDensity").InputUnit;
                qs_mm_ref = qm_mm_ref / stdDensity;
                qm_mm_rel_exp_unc_combined_1 = Math.Sqrt(Math.Pow(qm_mm_rel_exp_unc_combined_2, 2) + Math.Pow(uRelativeStdDensity, 2));
                qm_mm_abs_std_unc_combined_1 = qs_mm_ref * qm_mm_rel_exp_unc_combined_1;
            }

            double u_ECF_Rel = (double)GetInput("U_ECF_Relative").InputUnit;
            double ECF = (double)GetInput("ECF").InputUnit;

            // Energy flow is total volume flow times ECF, with the qv and ECF relative terms
            // combined in quadrature.
            double qe_mm_ref = qv_mm_ref * ECF;
            double qe_mm_rel_exp_unc_combined = Math.Sqrt(Math.Pow(qv_mm_rel_exp_unc_combined, 2) + Math.Pow(u_ECF_Rel, 2));
            double qe_mm_abs_std_unc_combined = qe_mm_ref * qe_mm_rel_exp_unc_combined;

            #endregion

            // Row order is volume, standard volume, mass, energy, matching the
            // MultipleMeterCalculation indexes in InitOutputs.
            return new[] {new[] { qv_mm_ref, qv_mm_abs_std_unc_combined, qv_mm_rel_exp_unc_combined },
            new[] { qs_mm_ref, qm_mm_abs_std_unc_combined_1, qm_mm_rel_exp_unc_combined_1 },
            new[] { qm_mm_ref, qm_mm_abs_std_unc_combined_2, qm_mm_rel_exp_unc_combined_2 },
            new[] { qe_mm_ref, qe_mm_abs_std_unc_combined, qe_mm_rel_exp_unc_combined }};
        }

        /// <summary>
        /// Builds per-component uncertainty tables from one BlockCalculations evaluation: qv
        /// components and standard volume, plus mass and energy unless the base exclusion flags are
        /// set. Each row shows expanded value, distribution, divisor, standard value, sensitivity
        /// and contribution, and each table ends with a blank row and a √Σ(ci·ui)² row. Values are
        /// converted from m³/s and J/m³ to per-hour and MJ units before they are formatted.
        /// </summary>
        void UpdateInputTable()
        {
            DataRow dr;
            // Four tables are created up front; tempDataTable is replaced inside whichever station
            // branch runs.
            var tempDataTable = CommonFunctions.CreateInputTableAndColumns();
            var tableBlock1 = CommonFunctions.CreateInputTableAndColumns();
            var tableBlock2 = CommonFunctions.CreateInputTableAndColumns();
            var tableBlock3 = CommonFunctions.CreateInputTableAndColumns();

            // One evaluation serves every table here and also refreshes the shared fields.
            double[][] Input_Values = BlockCalculations();

            // Display unit for every volume figure; all conversions below target it.
            var QvUnit = VolumePerTimeUnits.m3perhr;

            var udQv = string.Concat(" ", QvUnit.GetDescription());
            var udQs = string.Concat(" ", StandardVolumePerTimeUnits.m3perhr.GetDescription());
            var udMass = string.Concat(" ", MassPerTimeUnits.KgPerhr.GetDescription());
            var udE = string.Concat(" ", EnergyPerTimeUnits.MJperhr.GetDescription());

            double[] m_unc_qv = Input_Values[4];
            // Row 4 is the m_unc_qv field array itself, so it is cloned before conversion to leave
            // the field in m³/s for MultipleMeterCalculation.
            var udm_unc = (double[])m_unc_qv.Clone();

            for (int i = 0; i < udm_unc.Length; i++)
            {
                // For example, 0.001 m³/s becomes 3.6 m³/h.
                udm_unc[i] = new UTVolumePerTime().Convert(udm_unc[i], VolumePerTimeUnits.m3pers, QvUnit);
            }

            double[] PD_Div_qv = Input_Values[5];
            double[] c_qv = Input_Values[6];

            // Accumulates the squared contribution of each row for the summary row.
            double sum = 0;

            // Single-stream layout: columns 0 to 7 are symbol, name, expanded value, distribution,
            // divisor, standard value, sensitivity and contribution.
            if (GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue == false)
            {
                tempDataTable = CommonFunctions.CreateInputTableAndColumns();

                dr = tempDataTable.NewRow();
                dr[0] = "U(cal)";
                dr[1] = "Calibration";
                dr[2] = udm_unc[0] + udQv;
                dr[3] = "Normal";
                dr[4] = PD_Div_qv[0];
                dr[5] = (udm_unc[0] / PD_Div_qv[0]) + udQv;
                dr[6] = c_qv[0];
                dr[7] = (udm_unc[0] / PD_Div_qv[0] * c_qv[0]) + udQv;
                tempDataTable.Rows.Add(dr);

                // For example, contributions of 3 and 4 m³/h across the rows give √(9+16) = 5 m³/h
                // in the summary row.
                sum += Math.Pow(udm_unc[0] / PD_Div_qv[0] * c_qv[0], 2);

                dr = tempDataTable.NewRow();
                dr[0] = "U(lin)";
                dr[1] = "Linearity";
                dr[2] = udm_unc[1] + udQv;
                dr[3] = "Normal";
                dr[4] = PD_Div_qv[1];
                dr[5] = (udm_unc[1] / PD_Div_qv[1]) + udQv;
                dr[6] = c_qv[1];
                dr[7] = (udm_unc[1] / PD_Div_qv[1] * c_qv[1]) + udQv;
                tempDataTable.Rows.Add(dr);

                sum += Math.Pow(udm_unc[1] / PD_Div_qv[1] * c_qv[1], 2);

                dr = tempDataTable.NewRow();
                dr[0] = "U(drift)";
                dr[1] = "Drift";
                dr[2] = udm_unc[2] + udQv;
                // Drift is labelled Rectangular to match its √3 divisor in PD_Div_qv.
                dr[3] = "Rectangular";
                dr[4] = PD_Div_qv[2];
                dr[5] = (udm_unc[2] / PD_Div_qv[2]) + udQv;
                dr[6] = c_qv[2];
                dr[7] = (udm_unc[2] / PD_Div_qv[2] * c_qv[2]) + udQv;
                tempDataTable.Rows.Add(dr);

                sum += Math.Pow(udm_unc[2] / PD_Div_qv[2] * c_qv[2], 2);

                dr = tempDataTable.NewRow();
                dr[0] = "U(comp)";
                dr[1] = "Computation";
                dr[2] = udm_unc[3] + udQv;
                dr[3] = "Normal";
                dr[4] = PD_Div_qv[3];
                dr[5] = (udm_unc[3] / PD_Div_qv[3]) + udQv;
                dr[6] = c_qv[3];
                dr[7] = (udm_unc[3] / PD_Div_qv[3] * c_qv[3]) + udQv;
                tempDataTable.Rows.Add(dr);

                sum += Math.Pow(udm_unc[3] / PD_Div_qv[3] * c_qv[3], 2);

                dr = tempDataTable.NewRow();
                dr[0] = "U(rep)";
                dr[1] = "Repeatability";
                dr[2] = udm_unc[4] + udQv;
                dr[3] = "Normal";
                dr[4] = PD_Div_qv[4];
                dr[5] = (udm_unc[4] / PD_Div_qv[4]) + udQv;
                dr[6] = c_qv[4];
                dr[7] = (udm_unc[4] / PD_Div_qv[4] * c_qv[4]) + udQv;
                tempDataTable.Rows.Add(dr);

                sum += Math.Pow(udm_unc[4] / PD_Div_qv[4] * c_qv[4], 2);

                dr = tempDataTable.NewRow();
                dr[0] = "U(inst)";
                dr[1] = "Installation effects";
                dr[2] = udm_unc[5] + udQv;
                dr[3] = "Rectangular";
                dr[4] = PD_Div_qv[5];
                dr[5] = (udm_unc[5] / PD_Div_qv[5]) + udQv;
                dr[6] = c_qv[5];
                dr[7] = (udm_unc[5] / PD_Div_qv[5] * c_qv[5]) + udQv;
                tempDataTable.Rows.Add(dr);

                sum += Math.Pow(udm_unc[5] / PD_Div_qv[5] * c_qv[5], 2);

                // An empty spacer row separates the components from the summary.
                dr = tempDataTable.NewRow();
                tempDataTable.Rows.Add(dr);

                dr = tempDataTable.NewRow();
                // The summary label sits in the sensitivity column and the root-sum-square in the
                // contribution column.
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = Math.Sqrt(sum) + udQv;
                tempDataTable.Rows.Add(dr);
            }
            else //Parallel Streams - Use MRC for Correlation Coefficients
            {
                // Parallel streams show MRC's coefficients beside each component.
                double[] m_rc = MRC();

                // This layout inserts the correlation coefficient at column 2, so every other
                // column moves one to the right, the summary row included.
                tempDataTable = CommonFunctions.CreateInputTableAndColumnsForMultipleMeter();

                dr = tempDataTable.NewRow();
                dr[0] = "U(cal)";
                dr[1] = "Calibration";
                dr[2] = m_rc[0];
                dr[3] = udm_unc[0] + udQv;
                dr[4] = "Normal";
                dr[5] = PD_Div_qv[0];
                dr[6] = (udm_unc[0] / PD_Div_qv[0]) + udQv;
                dr[7] = c_qv[0];
                dr[8] = (udm_unc[0] / PD_Div_qv[0] * c_qv[0]) + udQv;
                tempDataTable.Rows.Add(dr);

                sum += Math.Pow(udm_unc[0] / PD_Div_qv[0] * c_qv[0], 2);

                dr = tempDataTable.NewRow();
                dr[0] = "U(lin)";
                dr[1] = "Linearity";
                dr[2] = m_rc[1];
                dr[3] = udm_unc[1] + udQv;
                dr[4] = "Normal";
                dr[5] = PD_Div_qv[1];
                dr[6] = (udm_unc[1] / PD_Div_qv[1]) + udQv;
                dr[7] = c_qv[1];
                dr[8] = (udm_unc[1] / PD_Div_qv[1] * c_qv[1]) + udQv;
                tempDataTable.Rows.Add(dr);

                sum += Math.Pow(udm_unc[1] / PD_Div_qv[1] * c_qv[1], 2);

                dr = tempDataTable.NewRow();
                dr[0] = "U(drift)";
                dr[1] = "Drift";
                dr[2] = m_rc[2];
                dr[3] = udm_unc[2] + udQv;
                dr[4] = "Rectangular";
                dr[5] = PD_Div_qv[2];
                dr[6] = (udm_unc[2] / PD_Div_qv[2]) + udQv;
                dr[7] = c_qv[2];
                dr[8] = (udm_unc[2] / PD_Div_qv[2] * c_qv[2]) + udQv;
                tempDataTable.Rows.Add(dr);

                sum += Math.Pow(udm_unc[2] / PD_Div_qv[2] * c_qv[2], 2);

                dr = tempDataTable.NewRow();
                dr[0] = "U(comp)";
                dr[1] = "Computation";
                dr[2] = m_rc[3];
                dr[3] = udm_unc[3] + udQv;
                dr[4] = "Normal";
                dr[5] = PD_Div_qv[3];
                dr[6] = (udm_unc[3] / PD_Div_qv[3]) + udQv;
                dr[7] = c_qv[3];
                dr[8] = (udm_unc[3] / PD_Div_qv[3] * c_qv[3]) + udQv;
                tempDataTable.Rows.Add(dr);

                sum += Math.Pow(udm_unc[3] / PD_Div_qv[3] * c_qv[3], 2);

                dr = tempDataTable.NewRow();
                dr[0] = "U(rep)";
                dr[1] = "Repeatability";
                dr[2] = m_rc[4];
                dr[3] = udm_unc[4] + udQv;
                dr[4] = "Normal";
                dr[5] = PD_Div_qv[4];
                dr[6] = (udm_unc[4] / PD_Div_qv[4]) + udQv;
                dr[7] = c_qv[4];
                dr[8] = (udm_unc[4] / PD_Div_qv[4] * c_qv[4]) + udQv;
                tempDataTable.Rows.Add(dr);

                sum += Math.Pow(udm_unc[4] / PD_Div_qv[4] * c_qv[4], 2);

                dr = tempDataTable.NewRow();
                dr[0] = "U(inst)";
                dr[1] = "Installation effects";
                dr[2] = m_rc[5];
                dr[3] = udm_unc[5] + udQv;
                dr[4] = "Rectangular";
                dr[5] = PD_Div_qv[5];
                dr[6] = (udm_unc[5] / PD_Div_qv[5]) + udQv;
                dr[7] = c_qv[5];
                dr[8] = (udm_unc[5] / PD_Div_qv[5] * c_qv[5]) + udQv;
                tempDataTable.Rows.Add(dr);

                sum += Math.Pow(udm_unc[5] / PD_Div_qv[5] * c_qv[5], 2);

                dr = tempDataTable.NewRow();
                tempDataTable.Rows.Add(dr);

                dr = tempDataTable.NewRow();
                // Summary label and value move to columns 7 and 8 to match the shifted layout.
                dr[7] = "√Σ(ci·ui)²";
                dr[8] = Math.Sqrt(sum) + udQv;
                tempDataTable.Rows.Add(dr);
            }

            // The sum is reset before each later table starts accumulating.
            sum = 0;
            // Row 7 is VCF_qs_Args, holding the expanded qv uncertainty then the VCF or
            // standard-density uncertainty. Only element 0, the qv term, is in m³/s and gets
            // converted.
            var output_qv_unc = Input_Values[7];
            var udQvValue = (double[])output_qv_unc.Clone();
            
            udQvValue[0] = new UTVolumePerTime().Convert(udQvValue[0], VolumePerTimeUnits.m3pers, QvUnit);

            // Row 8 holds the divisors of the standard-volume block, whatever this local is named.
            var VCF_qs_uku_qv = Input_Values[8];

            // Row 9 holds the sensitivities. Element 1 is qv in the CalculatedVCF branch, so it is
            // converted from m³/s.
            var VCF_qs_md_uku_qv = (double[])Input_Values[9].Clone();
            VCF_qs_md_uku_qv[1] = new UTVolumePerTime().Convert(VCF_qs_md_uku_qv[1], VolumePerTimeUnits.m3pers, QvUnit);

            dr = tableBlock1.NewRow();
            dr[0] = "Qv";
            dr[1] = "Volume flow rate";
            dr[2] = udQvValue[0] + udQv;
            dr[3] = "Normal";
            dr[4] = VCF_qs_uku_qv[0];
            // The standard value is the expanded one over its divisor, and the contribution
            // multiplies that by the sensitivity, shown in standard-volume units.
            dr[5] = (udQvValue[0] / VCF_qs_uku_qv[0]) + udQv;
            dr[6] = VCF_qs_md_uku_qv[0];
            dr[7] = (udQvValue[0] / VCF_qs_uku_qv[0] * VCF_qs_md_uku_qv[0]) + udQs;
            tableBlock1.Rows.Add(dr);

            sum += Math.Pow(udQvValue[0] / VCF_qs_uku_qv[0] * VCF_qs_md_uku_qv[0], 2);

            dr = tableBlock1.NewRow();
            dr[0] = "VCF";
            dr[1] = "Volume correction factor";
            // The VCF uncertainty is shown with no unit suffix.
            dr[2] = udQvValue[1];
            dr[3] = "Normal";
            dr[4] = VCF_qs_uku_qv[1];
            dr[5] = (udQvValue[1] / VCF_qs_uku_qv[1]);
            dr[6] = VCF_qs_md_uku_qv[1];
            dr[7] = (udQvValue[1] / VCF_qs_uku_qv[1] * VCF_qs_md_uku_qv[1]) + udQs;
            tableBlock1.Rows.Add(dr);

            sum += Math.Pow(udQvValue[1] / VCF_qs_uku_qv[1] * VCF_qs_md_uku_qv[1], 2);

            dr = tableBlock1.NewRow();
            tableBlock1.Rows.Add(dr);

            dr = tableBlock1.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(sum) + udQs;
            tableBlock1.Rows.Add(dr);

            // InputTables is replaced at each stage, not appended to: two tables here, and three
            // or four below when the exclusion flags are false.
            InputTables = new List<UncertaintyTable> {
            new UncertaintyTable { Name = "Volume flow rate", Table = tempDataTable },
            new UncertaintyTable { Name = "Standard volume flow rate", Table = tableBlock1 }};

            #region Flow Rate Exclusion

            // ExcludeTableOrRow also hides the mass row in UpdateOutputTable.
            if (!base.ExcludeTableOrRow)
            {
                sum = 0;
                // Rows 10 to 12 are the mass block. The qv uncertainty and the qv sensitivity are
                // converted to m³/h so their products with kg/m³ come out in kg/h.
                double[] rho_l_qv = (double[])Input_Values[10].Clone();
                rho_l_qv[0] = new UTVolumePerTime().Convert(rho_l_qv[0], VolumePerTimeUnits.m3pers, QvUnit);

                var rho_l = Input_Values[11];
                var rho_l_C = (double[])Input_Values[12].Clone();
                rho_l_C[1] = new UTVolumePerTime().Convert(rho_l_C[1], VolumePerTimeUnits.m3pers, QvUnit);

                udQv = string.Concat(" ", QvUnit.GetDescription());
                dr = tableBlock2.NewRow();
                dr[0] = "Qv";
                dr[1] = "Volume flow rate";
                dr[2] = rho_l_qv[0] + udQv;
                dr[3] = "Normal";
                dr[4] = rho_l[0];
                dr[5] = (rho_l_qv[0] / rho_l[0]) + udQv;
                dr[6] = rho_l_C[0];
                dr[7] = (rho_l_qv[0] / rho_l[0] * rho_l_C[0]) + udMass;
                tableBlock2.Rows.Add(dr);

                sum += Math.Pow(rho_l_qv[0] / rho_l[0] * rho_l_C[0], 2);

                // Density values are shown in kg/m³ and are not converted.
                var udRho_l = string.Concat(" ", DensityUnits.Kgperm3.GetDescription());

                dr = tableBlock2.NewRow();
                dr[0] = "ρl";
                dr[1] = "Line density";
                dr[2] = rho_l_qv[1] + udRho_l;
                dr[3] = "Normal";
                dr[4] = rho_l[1];
                dr[5] = (rho_l_qv[1] / rho_l[1]) + udRho_l;
                dr[6] = rho_l_C[1];
                dr[7] = (rho_l_qv[1] / rho_l[1] * rho_l_C[1]) + udMass;
                tableBlock2.Rows.Add(dr);

                sum += Math.Pow(rho_l_qv[1] / rho_l[1] * rho_l_C[1], 2);

                dr = tableBlock2.NewRow();
                tableBlock2.Rows.Add(dr);

                dr = tableBlock2.NewRow();
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = Math.Sqrt(sum) + udMass;
                tableBlock2.Rows.Add(dr);

                InputTables = new List<UncertaintyTable> {
                    new UncertaintyTable { Name = "Volume flow rate", Table = tempDataTable},
                    new UncertaintyTable { Name = "Standard volume flow rate", Table = tableBlock1 },
                    new UncertaintyTable { Name = "Mass flow rate", Table = tableBlock2 }};
            }
            #endregion

            // ExcludeTableOrRow2 also hides the energy row in UpdateOutputTable.
            if (!base.ExcludeTableOrRow2)
            {
                sum = 0;
                // Row 13 holds the expanded qv uncertainty and U_ECF. They are converted to m³/h
                // and from J/m³ to MJ/m³ respectively.
                var rhoOutput = (double[])Input_Values[13].Clone();
                rhoOutput[0] = new UTVolumePerTime().Convert(rhoOutput[0], VolumePerTimeUnits.m3pers, QvUnit);
                rhoOutput[1] = new UTEnergyPerVolume().Convert(rhoOutput[1], EnergyPerVolumeUnits.Jperm3, EnergyPerVolumeUnits.MJperm3);

                // Row 14 holds the energy block's divisors.
                var ECF_Output_unc = Input_Values[14];

                // Row 15 holds the sensitivities ECF and qv. Converting both keeps each
                // contribution in MJ/h, as m³/h times MJ/m³.
                var ECF_Outputunc = (double[])Input_Values[15].Clone();
                ECF_Outputunc[0] = new UTEnergyPerVolume().Convert(ECF_Outputunc[0], EnergyPerVolumeUnits.Jperm3, EnergyPerVolumeUnits.MJperm3);
                ECF_Outputunc[1] = new UTVolumePerTime().Convert(ECF_Outputunc[1], VolumePerTimeUnits.m3pers, QvUnit);

                udQv = string.Concat(" ", QvUnit.GetDescription());
                dr = tableBlock3.NewRow();
                dr[0] = "Qv";
                dr[1] = "Volume flow rate";
                dr[2] = rhoOutput[0] + udQv;
                dr[3] = "Normal";
                dr[4] = ECF_Output_unc[0];
                dr[5] = (rhoOutput[0] / ECF_Output_unc[0]) + udQv;
                dr[6] = ECF_Outputunc[0];
                dr[7] = (rhoOutput[0] / ECF_Output_unc[0] * ECF_Outputunc[0]) + udE;
                tableBlock3.Rows.Add(dr);

                sum += Math.Pow(rhoOutput[0] / ECF_Output_unc[0] * ECF_Outputunc[0], 2);

                // The udRho_l name is reused here for the MJ/m³ suffix.
                var udRho_l = string.Concat(" ", EnergyPerVolumeUnits.MJperm3.GetDescription());

                dr = tableBlock3.NewRow();
                dr[0] = "ECF";
                dr[1] = "Energy correction factor";
                dr[2] = rhoOutput[1] + udRho_l;
                dr[3] = "Normal";
                dr[4] = ECF_Output_unc[1];
                dr[5] = (rhoOutput[1] / ECF_Output_unc[1]) + udRho_l;
                dr[6] = ECF_Outputunc[1];
                dr[7] = (rhoOutput[1] / ECF_Output_unc[1] * ECF_Outputunc[1]) + udE;
                tableBlock3.Rows.Add(dr);

                sum += Math.Pow(rhoOutput[1] / ECF_Output_unc[1] * ECF_Outputunc[1], 2);

                dr = tableBlock3.NewRow();
                tableBlock3.Rows.Add(dr);

                dr = tableBlock3.NewRow();
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = Math.Sqrt(sum) + udE;
                tableBlock3.Rows.Add(dr);

            
                // With both flags false, all four tables are published.
                InputTables = new List<UncertaintyTable> {
                    new UncertaintyTable { Name = "Volume flow rate", Table = tempDataTable},
                    new UncertaintyTable { Name = "Standard volume flow rate", Table = tableBlock1 },
                    new UncertaintyTable { Name = "Mass flow rate", Table = tableBlock2 },
                    new UncertaintyTable { Name = "Energy flow rate", Table = tableBlock3 }};
            }
        }

        /// <summary>
        /// Builds the summary table with one row per flow quantity: value, standard absolute
        /// uncertainty, distribution, k, expanded absolute and expanded relative. Each is read back
        /// through GetOutput in per-hour or percent units. Mass and energy rows follow the same
        /// exclusion flags as UpdateInputTable, and the finished table replaces base.OutputTable.
        /// </summary>
        void UpdateOutputTable()
        {
            var tempOutputTable = CommonFunctions.CreateOutputTableAndColumns();

            var unitqv = VolumePerTimeUnits.m3perhr.GetDescription();
            // Output Values
            var row = tempOutputTable.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            // Indexing OutputUnit by a unit reads the output in that unit, here m³/h.
            row[2] = string.Format("{0} {1}", GetOutput("VolFlow").OutputUnit[VolumePerTimeUnits.m3perhr], unitqv);
            row[3] = string.Format("{0} {1}", GetOutput("VolStdAbsUnc").OutputUnit[VolumePerTimeUnits.m3perhr], unitqv);
            row[4] = "Normal";
            // Column 5 shows the KFactor input, the k passed to Fun_Comb_Unc in BlockCalculations.
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", GetOutput("VolExpAbsUnc").OutputUnit[VolumePerTimeUnits.m3perhr], unitqv);
            // The relative uncertainty is read in percent and shown with a literal percent sign
            // appended.
            row[7] = (string)(GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";

            tempOutputTable.Rows.Add(row);
           
            var unitqs = StandardVolumePerTimeUnits.m3perhr.GetDescription();
            row = tempOutputTable.NewRow();
            row[0] = "qs";
            row[1] = "Standard volume flow rate";
            row[2] = string.Format("{0} {1}", GetOutput("StdVolFlow").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitqs);
            row[3] = string.Format("{0} {1}", GetOutput("StdVolStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitqs);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", GetOutput("StdVolExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unitqs);
            row[7] = (string)(GetOutput("StdVolExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";

            tempOutputTable.Rows.Add(row);

            // The mass row appears only when the mass input table is built too.
            if (!base.ExcludeTableOrRow)
            {
                var unitqm = MassPerTimeUnits.KgPerhr.GetDescription();
                row = tempOutputTable.NewRow();
                row[0] = "qm";
                row[1] = "Mass flow rate";
                row[2] = string.Format("{0} {1}", GetOutput("MassFlow").OutputUnit[MassPerTimeUnits.KgPerhr], unitqm);
                row[3] = string.Format("{0} {1}", GetOutput("MassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], unitqm);
                row[4] = "Normal";
                row[5] = (double)kfactor.InputUnit;
                row[6] = string.Format("{0} {1}", GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], unitqm);
                row[7] = (string)(GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";

                tempOutputTable.Rows.Add(row);
            }

            // The energy row appears only when the energy input table is built too.
            if (!base.ExcludeTableOrRow2)
            {
                var unitqe = EnergyPerTimeUnits.MJperhr.GetDescription();
                row = tempOutputTable.NewRow();
                row[0] = "qe";
                row[1] = "Energy flow rate";
                row[2] = string.Format("{0} {1}", GetOutput("EnergyFlow").OutputUnit[EnergyPerTimeUnits.MJperhr], unitqe);
                row[3] = string.Format("{0} {1}", GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.MJperhr], unitqe);
                row[4] = "Normal";
                row[5] = (double)kfactor.InputUnit;
                row[6] = string.Format("{0} {1}", GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJperhr], unitqe);
                row[7] = (string)(GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent]).ToString() + " %";

                tempOutputTable.Rows.Add(row);
            }
            // The table is assigned only after all rows are added, so base.OutputTable never holds
            // a partial table from this method.
            base.OutputTable = tempOutputTable;
        }

        #endregion
    }
}
