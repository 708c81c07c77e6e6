/*
 * Computes the uncertainty budget for a volume flow rate entered by the user, and derives
 * standard-volume and mass flow rates with their uncertainties. The Init overrides register option
 * groups, inputs and outputs, and each output is a lambda that calls BlockCalculations or
 * MultipleMeterCalculation again every time it is read. BlockCalculations scales nine percentage
 * contributions by the flow rate and combines them. It then propagates the volume result through
 * VCF and density, and stores the per-contribution arrays in fields. MultipleMeterCalculation
 * reads those stored arrays, so it needs BlockCalculations to have run first, which the
 * constructor ensures through UpdateInputTable. UpdateInputTable and UpdateOutputTable turn the
 * same numbers into DataTables, adding the standard-volume and mass parts only when those outputs
 * are active.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Mitevik.Pelrevo.Calculation;

using Mitevik.UncertaintyPlus.Model;

using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Mitevik UncertaintyPlus™ Calculation - Positive Displacement Meter
    /// </summary>
    public class BL431 : UncertaintyCalculation
    {
        #region Constant

        /// <summary>
        /// Calculation title constant
        /// </summary>
        public new const string CalcTitle = "Positive Displacement Meter with Oil Prover";

        /// <summary>
        /// Revision constant
        /// </summary>
        public new const int CalcRevision = 1;

        /// <summary>
        /// Last modified date constant
        /// </summary> 
        public new const string CalcLastModified = "07/03/2019";

        #endregion

        #region Members
        /// <summary>
        /// Coverage factor (k)
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// Volume flow rate
        /// </summary>
        Input volumeFlowRate;

        /// <summary>
        /// Divisor applied to the entered U_VCF and U_Density when they join the second-stage
        /// combinations in BlockCalculations; it starts at 2 and changes only through the
        /// write-only VCFKfactor property.
        /// </summary>
        private double vcfKfactor = 2;

        /// <summary>
        /// Per-contribution expanded absolute uncertainties of the volume flow rate, in the order
        /// calibration, repeatability, linearity, viscous, T/P, drift, installation, pulse,
        /// computation; rewritten on every BlockCalculations call and read afterwards by
        /// MultipleMeterCalculation.
        /// </summary>
        private double[] m_unc_qv;

        /// <summary>
        /// Divisors that turn each entry of m_unc_qv into a standard uncertainty, index-aligned
        /// with it: 2 for the normally distributed terms and √3 for the three rectangular ones
        /// (drift, installation, pulse count).
        /// </summary>
        private double[] PD_Div_qv;

        /// <summary>
        /// Sensitivity coefficients for the nine volume contributions; all are 1, so each term
        /// enters the combination unscaled.
        /// </summary>
        private double[] c_qv;

        /// <summary>
        /// Two-sided critical t95 table of Students at 24 degrees of freedom.
        /// </summary>
        private double[] t95table = new double[] { 0, 12.706, 4.303, 3.182, 2.776, 2.571, 2.447, 2.365, 2.306, 2.262, 2.228, 2.201, 2.179, 2.16, 2.145, 2.131, 2.12, 2.11, 2.101, 2.093, 2.086, 2.08, 2.074, 2.069, 2.064 };

        /// <summary>
        /// Critical D50 table for rectangular distribution with 24 degrees of freedom.
        /// </summary>
        private double[] Dtable = new double[] { 0, 1.128, 1.693, 2.059, 2.326, 2.534, 2.704, 2.847, 2.97, 3.078, 3.173, 3.258, 3.336, 3.407, 3.472, 3.532, 3.588, 3.64, 3.689, 3.735, 3.778, 3.819, 3.858, 3.895, 3.931 };

        #endregion Members

        /// <summary>
        /// Constructor for BL431: Positive Displacement Meter with Oil Prover
        /// </summary>
        public BL431()
        {
            UncertaintyRef = "BL-431";

            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsed with an en-GB culture so the day/month order of the constant is read the same
            // way on any machine.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Hands both table builders to the base class so it can rebuild them later; the direct
            // calls below build the tables once at construction. Both builders read kfactor,
            // volumeFlowRate and named inputs, so those must already be registered at this point.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();

        }

        /// <summary>
        /// Two radio groups: StationUnc picks the single or parallel-stream layout of the input
        /// table, and CorrelationCoeff picks whether MRC uses its built-in coefficients or the MM*
        /// inputs; in each group the first option is passed true and the second false.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup optionGr1 = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", false);
            optionGr1.AddNamedOption("SingleStream", "Single stream", true, true);
            optionGr1.AddNamedOption("ParallelStreams", "Parallel streams", false, true);

            OptionGroup optionGr2 = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Correlation Coefficient", false);
            optionGr2.AddNamedOption("Default", "Default", true, true);
            optionGr2.AddNamedOption("UserEntered", "User entered", false, true);

        }

        /// <summary>
        /// Init inputs
        /// </summary>
        protected override void InitInputs()
        {
            // kfactor and volumeFlowRate are kept as fields because nearly every calculation reads
            // them; all other inputs are fetched by key through GetInput, so a key renamed here
            // must also be renamed at every GetInput call.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // Run count and range of results feed the repeatability term; BlockCalculations looks
            // them up only for 1 to 25 runs, matching the 25-entry tables above.
            AddInput("Calibration Data for API MPMS 4.2 Repeatability Calculation", "Cal_runs", "Calibration runs", 5, true, new UTScalar(), ScalarUnits.Scalar).Description = "";
            AddInput("Calibration Data for API MPMS 4.2 Repeatability Calculation", "Ror", "Range of results", 0.05, true, new UTFactor(), FactorUnits.PerCent).Description = "";

            // Each percentage input from here down to Comp, plus Cal, is multiplied by the volume
            // flow rate to give one absolute contribution; these keys are the ones
            // BlockCalculations looks up.
            AddInput("Uncertainty Parameters", "Lin", "Linearity", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "ViscEff", "Viscous effects", 0.0, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "TP_corr", "T/P corrections", 0.02, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Inst", "Installation effects", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Pul", "Pulse count", 0.01, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Uncertainty Parameters", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent).Description = "";

            // Density and U_Density drive the mass propagation in BlockCalculations, while the
            // relative forms U_Density_Relative and U_VCF_Relative are read only by
            // MultipleMeterCalculation.
            AddInput("Inputs", "Density", 0, true, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "U_Density", "Uncertainty in line density", 0, true, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "U_Density_Relative", "Relative uncertainty in density (Expanded)", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs", "VCF", 0, true, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";
            AddInput("Inputs", "U_VCF", "Uncertainty in VCF", 0, true, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";
            AddInput("Inputs", "U_VCF_Relative", "Relative uncertainty in VCF (Expanded)", 0, false, new UTFactor(), FactorUnits.PerCent);

            AddInput("Inputs", "Cal", "Calibration", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "** Will come from B701 **";

            // NM multiplies the single-meter flow in MultipleMeterCalculation. The MM*
            // coefficients below are index-aligned with m_unc_qv and are used only when the
            // UserEntered correlation option is set; their defaults equal the built-in array in
            // MRC.
            AddInput("Inputs", "NM", "Number of parallel meter", 2, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "MMCal", "Calibration", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "MMRep", "Repeatability", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "MMLin", "Linearity", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "MMViscEff", "Viscous effects", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "MMTP_corr", "T/P corrections", 0.5, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "MMDrift", "Drift", 0.5, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "MMInst", "Installation effects", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "MMPul", "Pulse count", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "MMComp", "Computation", 0, false, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Init outputs
        /// </summary>
        protected override void InitOutputs()
        {
            // Reading any of these outputs runs BlockCalculations again from the current inputs.
            // Its rows are indexed as [0] expanded absolute, [1] expanded relative and [2]
            // standard absolute, with [3] holding the standard-volume or mass value itself. The
            // volume value is the entered flow rate, returned unchanged.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "VolFlowRate", "Volume", () => (double)volumeFlowRate.InputUnit, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "VolExpAbsUnc", "Volume", () => BlockCalculations()[0][0], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "VolExpRelUnc", "Volume", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)

            });
            // Standard volume comes from row 1, which propagates the volume result through VCF.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StdFlowRate", "Standard volume", () => BlockCalculations()[1][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => BlockCalculations()[1][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)

            });
            // Mass comes from row 2, which propagates the volume result through line density.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[2][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[2][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => BlockCalculations()[2][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassExpRelUnc", "Mass", () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)

            });
            // The multiple-meter outputs call MultipleMeterCalculation, whose rows are laid out as
            // [0] value, [1] expanded absolute and [2] relative, an order different from
            // BlockCalculations; they set no standard absolute uncertainty.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = Model.OutputType.BuiltIn,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "VolFlowMM", "Volume flow rate", () => MultipleMeterCalculation()[0][0], false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "VolExpAbsUncMM", "Volume", () => MultipleMeterCalculation()[0][1], false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "VolExpRelUncMM", "Volume", () => MultipleMeterCalculation()[0][2], false, new UTFactor(), FactorUnits.PerCent)

            });
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = Model.OutputType.BuiltIn,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolFlowMM", "Standard volume flow rate", () => MultipleMeterCalculation()[1][0], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolExpAbsUncMM", "StdVolume", () => MultipleMeterCalculation()[1][1], false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolExpRelUncMM", "StdVolume", () => MultipleMeterCalculation()[1][2], false, new UTFactor(), FactorUnits.PerCent)

            });
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                OutputType = Model.OutputType.BuiltIn,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassFlowMM", "Mass flow rate", () => MultipleMeterCalculation()[2][0], false, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpAbsUncMM", "Mass", () => MultipleMeterCalculation()[2][1], false, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpRelUncMM", "Mass", () => MultipleMeterCalculation()[2][2], false, new UTFactor(), FactorUnits.PerCent)

            });
        }

        /// <summary>
        /// Returns a jagged array. Rows 0–2 are the volume, standard-volume and mass results. Rows
        /// 3–5 are the nine-term volume budget. Rows 6–11 are the uncertainties, divisors and
        /// sensitivities of the two-term standard-volume and mass budgets, which UpdateInputTable
        /// reads by index. As a side effect it overwrites the m_unc_qv, PD_Div_qv and c_qv fields.
        /// </summary>
        private double[][] BlockCalculations()
        {

            int calibration_runs = Convert.ToInt32(GetInput("Cal_runs").InputUnit);


            double range_of_results;
            // Runs outside 1..25 are not looked up in the 25-entry tables; repeatability is set to
            // NaN instead, which makes rep_usd NaN as well.
            if (calibration_runs > 0 && calibration_runs <= 25)
                range_of_results = CommonFunctions.API_4_2(GetInput("Ror").InputUnit, calibration_runs, t95table, Dtable);
            else
                range_of_results = double.NaN;


            // Each term is the flow rate times a fractional input; for example, a flow rate of
            // 1000 and a Cal value of 0.001 give a cal_usd of 1 in the flow rate's unit.
            double cal_usd = volumeFlowRate.InputUnit * GetInput("Cal").InputUnit;
            double rep_usd = volumeFlowRate.InputUnit * range_of_results;
            double lin_usd = volumeFlowRate.InputUnit * GetInput("Lin").InputUnit;
            double viseff_usd = volumeFlowRate.InputUnit * GetInput("ViscEff").InputUnit;
            double tp_usd = volumeFlowRate.InputUnit * GetInput("TP_corr").InputUnit;
            double drift_usd = volumeFlowRate.InputUnit * GetInput("Drift").InputUnit;
            double ins_usd = volumeFlowRate.InputUnit * GetInput("Inst").InputUnit;
            double pul_usd = volumeFlowRate.InputUnit * GetInput("Pul").InputUnit;
            double comp_usd = volumeFlowRate.InputUnit * GetInput("Comp").InputUnit;
            this.m_unc_qv = new double[] { cal_usd, rep_usd, lin_usd, viseff_usd, tp_usd, drift_usd, ins_usd, pul_usd, comp_usd };
            // With cal_usd 1 and divisor 2 the standard term is 0.5, and a drift term of 1 over √3
            // gives about 0.577.
            this.PD_Div_qv = new double[] { 2, 2, 2, 2, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), 2 };
            this.c_qv = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 };


            // First stage: combines the nine terms using the flow rate and coverage factor.
            // f_qv[0], the expanded absolute volume uncertainty, then becomes the first input of
            // both later stages.
            double[] f_qv = CommonFunctions.Fun_Comb_Unc(m_unc_qv, PD_Div_qv, c_qv, volumeFlowRate.InputUnit, kfactor.InputUnit);
            // Standard volume is the flow rate times VCF, e.g. 1000 × 0.98 = 980.
            double VCF_qs = volumeFlowRate.InputUnit * GetInput("VCF").InputUnit;

            // Second stage for standard volume. The expanded volume uncertainty is divided by k
            // and the entered U_VCF by vcfKfactor. Their sensitivities are VCF and the flow rate
            // respectively, because qs = qv·VCF.
            double[] U1 = new double[] { f_qv[0], GetInput("U_VCF").InputUnit };
            double[] k1 = new double[] { kfactor.InputUnit, this.vcfKfactor };
            double[] v1 = new double[] { GetInput("VCF").InputUnit, volumeFlowRate.InputUnit };
            double[] f_qv_unc = CommonFunctions.Fun_Comb_Unc(U1, k1, v1, VCF_qs, kfactor.InputUnit);



            // Mass is the flow rate times line density; with the default Density of 0 both the
            // mass value and the sensitivity of the volume term are 0.
            double pm_qm = volumeFlowRate.InputUnit * GetInput("Density").InputUnit;

            // Uses the same two-term scheme as for VCF with density in its place; U_Density is
            // also divided by vcfKfactor.
            double[] U2 = new double[] { f_qv[0], GetInput("U_Density").InputUnit };
            double[] k2 = new double[] { kfactor.InputUnit, this.vcfKfactor };
            double[] v2 = new double[] { GetInput("Density").InputUnit, volumeFlowRate.InputUnit };
            double[] f_qm_unc = CommonFunctions.Fun_Comb_Unc(U2, k2, v2, pm_qm, kfactor.InputUnit);


            // Rows 1 and 2 carry the computed value as a fourth element, which the outputs read at
            // index 3.
            return new double[][] { new double[] { f_qv[0], f_qv[1], f_qv[2] }, new double[] { f_qv_unc[0], f_qv_unc[1], f_qv_unc[2], VCF_qs }, new double[] { f_qm_unc[0], f_qm_unc[1], f_qm_unc[2], pm_qm }, m_unc_qv, PD_Div_qv, c_qv, U1, k1, v1, U2, k2, v2 };

        }

        /// <summary>
        /// Returns the nine correlation coefficients between parallel meters, in m_unc_qv order,
        /// building a new array on every call; the built-in values are replaced element by element
        /// from the MM* inputs only when UserEntered is selected.
        /// </summary>
        private double[] MRC()
        {
            double[] mMRC = new double[9] { 1, 0, 0, 1, 0.5, 0.5, 0, 0, 0 };
            if (GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").BoolValue)
            {
                mMRC[0] = GetInput("MMCal").InputUnit;
                mMRC[1] = GetInput("MMRep").InputUnit;
                mMRC[2] = GetInput("MMLin").InputUnit;
                mMRC[3] = GetInput("MMViscEff").InputUnit;
                mMRC[4] = GetInput("MMTP_corr").InputUnit;
                mMRC[5] = GetInput("MMDrift").InputUnit;
                mMRC[6] = GetInput("MMInst").InputUnit;
                mMRC[7] = GetInput("MMPul").InputUnit;
                mMRC[8] = GetInput("MMComp").InputUnit;
            }
            return mMRC;
        }

        /// <summary>
        /// Scales the single-meter result to NM meters and combines the uncertainties with the MRC
        /// correlations. It reads m_unc_qv, PD_Div_qv and c_qv as the latest BlockCalculations call
        /// left them, so those fields must be set first; the table build in the constructor sets
        /// them.
        /// </summary>
        private double[][] MultipleMeterCalculation()
        {


            double double2 = 2;

            double nm = GetInput("NM").InputUnit;
            // Total flow is the published single-meter flow times the meter count, e.g. 1000 × 2 =
            // 2000.
            double qv = GetOutput("VolFlowRate").OutputUnit * nm;

            // The result of Multi_Met is read as [0] expanded absolute and [1] relative
            // uncertainty of the total flow.
            double[] valueArr = CommonFunctions.Multi_Met(double2, nm, this.m_unc_qv, this.PD_Div_qv, this.c_qv, this.MRC(), qv);

            double[] resultArr = valueArr;
            double mmUV = resultArr[0];
            double mmRe = resultArr[1];

            double vcf = GetInput("VCF").InputUnit;
            double uVcf = GetInput("U_VCF_Relative").InputUnit;
            double mStdVol = qv * vcf;

            // Relative uncertainties of the two factors add in quadrature, and the absolute value
            // is that result times the standard volume. For example, mmRe 0.1 and uVcf 0.05 give
            // uclm = √(0.01 + 0.0025) ≈ 0.1118. This uses the entered relative VCF input, not the
            // absolute U_VCF that BlockCalculations uses.
            double uclm = Math.Sqrt(Math.Pow(mmRe, 2) + Math.Pow(uVcf, 2));
            double mmOtVcf = mStdVol * uclm;

            double uLDen = GetInput("U_Density_Relative").InputUnit;
            double lDen = GetInput("Density").InputUnit;
            double mmFl = qv * lDen;
            // Mass follows the same quadrature rule, using the relative density uncertainty.
            double uitmp = Math.Sqrt(Math.Pow(mmRe, 2) + Math.Pow(uLDen, 2));
            double mmOtgm = mmFl * uitmp;


            return new double[][] { new double[] { qv, mmUV, mmRe }, new double[] { mStdVol, mmOtVcf, uclm }, new double[] { mmFl, mmOtgm, uitmp } };
        }

        /// <summary>
        /// Fills a .NET DataTable with needed data.
        /// </summary>
        private void UpdateInputTable()
        {
            // Three tables: the volume budget, plus the standard-volume and mass budgets, which
            // are filled and listed only when their outputs are active.
            DataTable dataTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable qvStationTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable qmStationTable = CommonFunctions.CreateInputTableAndColumns();

            DataRow dataRow;
            string unitString = string.Empty;
            List<UncertaintyTable> uncertaintyTablList = new List<UncertaintyTable>();

            // A single BlockCalculations call supplies every figure shown below and also refreshes
            // the fields that MultipleMeterCalculation reads.
            double[][] varrArr = BlockCalculations();

            string unit_qv = string.Format(" {0}", EnumHelper.GetDescription(VolumePerTimeUnits.m3pers));
            double sum_qv = 0;
            double[] Uqv = varrArr[3];
            double[] Kqv = varrArr[4];
            double[] Cqv = varrArr[5];

            // These three arrays are index-aligned with m_unc_qv and PD_Div_qv; the Rectangular
            // entries at indices 5–7 match the √3 divisors.
            string[] symbols = new string[] { "U(cal)", "U(rep)", "U(lin)", "U(visc)", "U(corr)", "U(drift)", "U(inst)", "U(pulse)", "U(comp)" };
            string[] descriptions = new string[] { "Calibration", "Repeatability", "Linearity", "Viscous effects", "T/P corrections", "Drift", "Installation effects", "Pulse count", "Computation" };
            string[] distributions = new string[] { "Normal", "Normal", "Normal", "Normal", "Normal", "Rectangular", "Rectangular", "Rectangular", "Normal" };

            // parallel streams add a correlation coefficient column in front of the values
            bool parallelStreams = GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue;
            double[] correlations = null;
            // col shifts every later column one place to the right when the correlation column is
            // inserted at index 2.
            int col = 0;
            if (parallelStreams)
            {
                correlations = MRC();
                // The parallel-stream layout replaces the default table created above, which is
                // then left unused.
                dataTable = CommonFunctions.CreateInputTableAndColumnsForMultipleMeter();
                col = 1;
            }

            for (int idx = 0; idx < symbols.Length; idx++)
            {
                dataRow = dataTable.NewRow();
                dataRow[0] = symbols[idx];
                dataRow[1] = descriptions[idx];
                if (parallelStreams)
                    dataRow[2] = correlations[idx];
                // The columns hold expanded uncertainty, distribution, divisor, standard
                // uncertainty, sensitivity and contribution; e.g. U of 1 with divisor 2 and
                // sensitivity 1 shows 0.5 in both the standard-uncertainty and contribution
                // columns.
                dataRow[2 + col] = string.Format("{0}{1}", Uqv[idx], unit_qv);
                dataRow[3 + col] = distributions[idx];
                dataRow[4 + col] = Kqv[idx];
                dataRow[5 + col] = string.Format("{0}{1}", Uqv[idx] / Kqv[idx], unit_qv);
                dataRow[6 + col] = Cqv[idx];
                dataRow[7 + col] = string.Format("{0}{1}", Uqv[idx] / Kqv[idx] * Cqv[idx], unit_qv);

                dataTable.Rows.Add(dataRow);

                // The squared contributions accumulate so the total row can show their
                // root-sum-square; contributions of only 0.5 and 0.577 would give √(0.25 + 0.333)
                // ≈ 0.764.
                sum_qv += Math.Pow(Uqv[idx] / Kqv[idx] * Cqv[idx], 2);
            }

            // An empty row separates the budget from its total.
            dataRow = dataTable.NewRow();
            dataTable.Rows.Add(dataRow);

            dataRow = dataTable.NewRow();
            dataRow[6 + col] = "√Σ(ci·ui)²";
            dataRow[7 + col] = string.Format("{0}{1}", Math.Sqrt(sum_qv), unit_qv);
            dataTable.Rows.Add(dataRow);

            uncertaintyTablList.Add(new UncertaintyTable { Name = "Volume flow rate", Table = dataTable });


            // The standard-volume rows come from rows 6–8: the volume term uses k with sensitivity
            // VCF, and the VCF term uses vcfKfactor with sensitivity qv.
            if (this.GetOutput("StdFlowRate").IsActive)
            {
                unitString = string.Format(" {0}", EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers));

                double sum_qs = 0;

                double[] Uqs = varrArr[6];

                double[] Kqs = varrArr[7];

                double[] Cqs = varrArr[8];

                dataRow = qvStationTable.NewRow();
                // With f_qv[0] = 2, k = 2 and VCF 0.98, this contribution is 2 / 2 × 0.98 = 0.98.
                dataRow[0] = "Qv";
                dataRow[1] = "Volume flow rate";
                dataRow[2] = string.Format("{0}{1}", Uqs[0], unit_qv);
                dataRow[3] = "Normal";
                dataRow[4] = Kqs[0];
                dataRow[5] = string.Format("{0}{1}", Uqs[0] / Kqs[0], unit_qv);
                dataRow[6] = Cqs[0];
                dataRow[7] = string.Format("{0}{1}", Uqs[0] / Kqs[0] * Cqs[0], unitString);

                qvStationTable.Rows.Add(dataRow);

                sum_qs += Math.Pow(Uqs[0] / Kqs[0] * Cqs[0], 2);

                dataRow = qvStationTable.NewRow();
                dataRow[0] = "VCF";
                dataRow[1] = "Volume correction factor";
                // The VCF uncertainty and its standard value are written as plain numbers, with no
                // unit label.
                dataRow[2] = Uqs[1];
                dataRow[3] = "Normal";
                dataRow[4] = Kqs[1];
                dataRow[5] = Uqs[1] / Kqs[1];
                dataRow[6] = Cqs[1];
                dataRow[7] = string.Format("{0}{1}", Uqs[1] / Kqs[1] * Cqs[1], unitString);


                qvStationTable.Rows.Add(dataRow);

                sum_qs += Math.Pow(Uqs[1] / Kqs[1] * Cqs[1], 2);


                dataRow = qvStationTable.NewRow();
                qvStationTable.Rows.Add(dataRow);

                dataRow = qvStationTable.NewRow();
                dataRow[6] = "√Σ(ci·ui)²";
                dataRow[7] = string.Format("{0}{1}", Math.Sqrt(sum_qs), unitString);
                qvStationTable.Rows.Add(dataRow);

                uncertaintyTablList.Add(new UncertaintyTable { Name = "Standard volume flow rate", Table = qvStationTable });

            }

            // The mass rows come from rows 9–11: vv holds the uncertainties, Uv the divisors and
            // Kv the sensitivities, written in the same U, k, c column layout as the other tables.
            if (this.GetOutput("MassFlowRate").IsActive)
            {
                double sum_qm = 0;

                double[] vv = varrArr[9];

                double[] Uv = varrArr[10];

                double[] Kv = varrArr[11];

                unitString = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));

                dataRow = qmStationTable.NewRow();
                dataRow[0] = "Qv";
                dataRow[1] = "Volume flow rate";
                dataRow[2] = string.Format("{0}{1}", vv[0], unit_qv);
                dataRow[3] = "Normal";
                dataRow[4] = Uv[0];
                dataRow[5] = string.Format("{0}{1}", vv[0] / Uv[0], unit_qv);
                dataRow[6] = Kv[0];
                dataRow[7] = string.Format("{0}{1}", vv[0] / Uv[0] * Kv[0], unitString);

                qmStationTable.Rows.Add(dataRow);

                sum_qm += Math.Pow(vv[0] / Uv[0] * Kv[0], 2);

                string densityUnit = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
                dataRow = qmStationTable.NewRow();
                // Density term: U_Density divided by vcfKfactor, times the flow rate as its
                // sensitivity.
                dataRow[0] = "pm";
                dataRow[1] = "Line density";
                dataRow[2] = string.Format("{0}{1}", vv[1], densityUnit);
                dataRow[3] = "Normal";
                dataRow[4] = Uv[1];
                dataRow[5] = string.Format("{0}{1}", vv[1] / Uv[1], densityUnit);
                dataRow[6] = Kv[1];
                dataRow[7] = string.Format("{0}{1}", vv[1] / Uv[1] * Kv[1], unitString);


                qmStationTable.Rows.Add(dataRow);

                sum_qm += Math.Pow(vv[1] / Uv[1] * Kv[1], 2);


                dataRow = qmStationTable.NewRow();
                qmStationTable.Rows.Add(dataRow);

                dataRow = qmStationTable.NewRow();
                dataRow[6] = "√Σ(ci·ui)²";
                dataRow[7] = string.Format("{0}{1}", Math.Sqrt(sum_qm), unitString);
                qmStationTable.Rows.Add(dataRow);

                uncertaintyTablList.Add(new UncertaintyTable { Name = "Mass flow rate", Table = qmStationTable });

            }



            // capture the results
            this.InputTables = uncertaintyTablList;
        }

        // Fills a .NET DataTable with needed data.
        private void UpdateOutputTable()
        {
            // One summary row per quantity: volume always, standard volume and mass only when
            // their outputs are active. Each cell reads a published output, so every read
            // recomputes through that output's lambda.
            DataTable dataTable = CommonFunctions.CreateOutputTableAndColumns();


            string unitString = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

            DataRow dataRow;

            dataRow = dataTable.NewRow();
            dataRow[0] = "qv";
            dataRow[1] = "Volume flow rate";
            dataRow[2] = string.Format("{0} {1}", (double)GetOutput("VolFlowRate").OutputUnit, unitString);
            dataRow[3] = string.Format("{0} {1}", (double)GetOutput("VolStdAbsUnc").OutputUnit, unitString);
            dataRow[4] = "Normal";
            // This column shows kfactor on every row, since all three expanded values are built
            // with it.
            dataRow[5] = (double)kfactor.InputUnit;
            dataRow[6] = string.Format("{0} {1}", (double)GetOutput("VolExpAbsUnc").OutputUnit, unitString);
            // The relative value is read through the PerCent indexer, so the shown number is in
            // percent.
            dataRow[7] = GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";

            dataTable.Rows.Add(dataRow);


            // Corrected

            if (this.GetOutput("StdFlowRate").IsActive)
            {
                unitString = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
                dataRow = dataTable.NewRow();
                dataRow[0] = "qs";
                dataRow[1] = "Standard volume flow rate";
                dataRow[2] = string.Format("{0} {1}", (double)GetOutput("StdFlowRate").OutputUnit, unitString);
                dataRow[3] = string.Format("{0} {1}", (double)GetOutput("StdStdAbsUnc").OutputUnit, unitString); ;
                dataRow[4] = "Normal";
                dataRow[5] = (double)kfactor.InputUnit;
                dataRow[6] = string.Format("{0} {1}", (double)GetOutput("StdExpAbsUnc").OutputUnit, unitString); ;
                dataRow[7] = GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";

                dataTable.Rows.Add(dataRow);

            }


            // Mass

            if (this.GetOutput("MassFlowRate").IsActive)
            {

                unitString = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
                dataRow = dataTable.NewRow();
                dataRow[0] = "qm";
                dataRow[1] = "Mass flow rate";
                dataRow[2] = string.Format("{0} {1}", (double)GetOutput("MassFlowRate").OutputUnit, unitString);
                dataRow[3] = string.Format("{0} {1}", (double)GetOutput("MassStdAbsUnc").OutputUnit, unitString); ;
                dataRow[4] = "Normal";
                dataRow[5] = (double)kfactor.InputUnit;
                dataRow[6] = string.Format("{0} {1}", (double)GetOutput("MassExpAbsUnc").OutputUnit, unitString); ;
                dataRow[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent] + " %";

                dataTable.Rows.Add(dataRow);


            }





            // capture the results
            this.OutputTable = dataTable;
        }
        /// <summary>
        /// Write-only setter for the divisor of the entered U_VCF and U_Density. It takes effect on
        /// the next BlockCalculations call and does not rebuild the tables itself.
        /// </summary>
        public double VCFKfactor
        {
            set
            {
                this.vcfKfactor = value;
            }
        }


    }
}
