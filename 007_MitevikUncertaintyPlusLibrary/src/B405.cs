/*
 * Computes the flow-rate uncertainty of a liquid turbine meter. InitInputs registers eight
 * percentage error sources plus density and volume-correction inputs, and BlockCalculations turns
 * them into combined uncertainties for volume, standard volume and mass flow rate. Each output
 * registered in InitOutputs is a lambda that reruns BlockCalculations and picks one cell of its
 * jagged result. The constructor sets UpdateInputTable and UpdateOutputTable as the base class's
 * refresh delegates and runs each once. The first renders per-source budget tables from
 * intermediate arrays that BlockCalculations also returns, and the second renders one summary row
 * per flow quantity; in both, the standard-volume and mass parts appear only while their outputs
 * are active.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Calculate the measuring uncertainty in function of flow rate of a liquid turbine meter.
    /// </summary>
    public class B405 : UncertaintyCalculation
    {
        /// <summary>
        /// The title of the code.
        /// Show on the calculation form.
        /// </summary>
        public const string CalcTitle = "Liquid Turbine Meter";

        /// <summary>
        /// The revision number of the code.
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// The last modified date of the code.
        /// </summary>
        public const string CalcLastModified = "21/07/2015";

        /// <summary>
        /// Kept from InitInputs so the calculation reads these inputs without a key lookup; the
        /// other inputs are fetched by key through GetInput.
        /// </summary>
        private Input kfactor;
        private Input volumeFlowRate;
        private Input maxVolumeFlowRate;
        /// <summary>
        /// Divisor for the VCF and density uncertainties in the standard-volume and mass budgets,
        /// changed through VCFKfactor. As a field initializer it is assigned before any base
        /// constructor body runs, so it already holds 2.0 even if the base calls the Init overrides
        /// during construction.
        /// </summary>
        private double vcfKfactor = 2.0;


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="B405" /> class.
        /// </summary>
        public B405()
        {
            #region Initialize Title

            // The block reference is the runtime class name, so it reads B405 and follows any
            // rename of the class.
            UncertaintyRef = GetType().Name;
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsed with the British culture so the date constant is read as day/month/year;
            // under a month-first culture the same string would not parse.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            #endregion Initialize Title

            // The base calls these delegates to refresh the tables, and the next two calls build
            // them once up front. Both read the input fields and the registered outputs, so
            // InitInputs and InitOutputs must already have run by this point.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            UpdateInputTable();
            UpdateOutputTable();
        }

        #endregion

        #region InitOptionGroups

        protected override void InitOptionGroups()
        {
        }

        #endregion InitOptionGroups

        #region InitInputs

        protected override void InitInputs()
        {
            // Each input is added under the Inputs group with the key GetInput uses, a label, a
            // default and a unit type; the returned Input is kept only for k, qv and qvMax.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            maxVolumeFlowRate = AddInput("Inputs", "qvMax", "Max volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // The eight percentage sources from here on are each multiplied by qv in
            // BlockCalculations, so they must stay relative to the flow rate, and their keys must
            // match the GetInput calls there.
            AddInput("Inputs", "Cal", "Calibration", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Rep", "Repeatability", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Lin", "Linearity", 0.15, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Proc", "Process effects", 0.02, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Inst", "Installation effects", 0.1, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Pul", "Pulse count", 0.01, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            AddInput("Inputs", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent).Description = "";
            // Density, U_Density, VCF and U_VCF default to zero, so until they are set the
            // standard-volume and mass flow rates are zero, and so are their sensitivities to qv.
            AddInput("Inputs", "Density", 0, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "U_Density", "Uncertainty in line density", 0, false, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B012 **";
            AddInput("Inputs", "VCF", 0, false, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";
            AddInput("Inputs", "U_VCF", "Uncertainty in VCF", 0, false, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B016 **";

        }

        #endregion

        #region InitConstants

        /// <summary>
        /// No constants are registered; every working value lives in the local arrays of
        /// BlockCalculations.
        /// </summary>
        protected override void InitConstants()
        {

        }

        #endregion InitConstants

        #region InitIntermediates

        /// <summary>
        /// No intermediates are registered either, for the same reason.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        #endregion InitIntermediates

        #region InitOutputs

        protected override void InitOutputs()
        {
            // VolFlowRate returns qv itself rather than a BlockCalculations cell. Each of the
            // other eleven lambdas reruns the whole of BlockCalculations to pick one value.
            AddOutput("Outputs", "VolFlowRate", "Volume", () => (double)volumeFlowRate.InputUnit, true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            // Row 0 copies U[0], U[1] and U[2] from Fun_Comb_Unc. The outputs read index 0 as the
            // expanded absolute uncertainty, index 1 as the relative one and index 2 as the
            // standard absolute one.
            AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[0][2], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "VolExpAbsUnc", "Volume", () => BlockCalculations()[0][0], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers);
            AddOutput("Outputs", "VolExpRelUnc", "Volume", () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent);
            // Standard-volume and mass rows carry their nominal flow at index 3, which the volume
            // row lacks; this is why VolFlowRate takes qv directly.
            AddOutput("Outputs", "StdFlowRate", "Standard volume", () => BlockCalculations()[1][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[1][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", () => BlockCalculations()[1][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Outputs", "StdExpRelUnc", "Standard volume", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[2][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", () => BlockCalculations()[2][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddOutput("Outputs", "MassExpAbsUnc", "Mass", () => BlockCalculations()[2][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddOutput("Outputs", "MassExpRelUnc", "Mass", () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent);
        }

        #endregion InitOutputs

        #region InitActivations

        /// <summary>
        /// No activation rules are added here; the IsActive checks on StdFlowRate and MassFlowRate
        /// in the table builders depend on state this class does not set.
        /// </summary>
        protected override void InitActivations()
        {
        }

        #endregion InitActivations

        #region InitCalculation

        #region BlockCalculations

        /// <summary>
        /// Perform the uncertainty calculations
        /// </summary>
        private double[][] BlockCalculations()
        {
            // xx holds each source's absolute half-width in flow units, vc its divisor and s its
            // sensitivity. The three arrays are index-aligned with the eight percentage inputs and
            // with the rows of the volume budget table.
            double[] xx = new double[8];
            double[] vc = new double[8];
            double[] s = new double[8];

            // Each percentage becomes an absolute amount by scaling with qv: with qv at 1000 and a
            // factor value f, the entry is 1000·f.
            xx[0] = (double)volumeFlowRate.InputUnit * (double)GetInput("Cal").InputUnit;
            xx[1] = (double)volumeFlowRate.InputUnit * (double)GetInput("Rep").InputUnit;
            xx[2] = (double)volumeFlowRate.InputUnit * (double)GetInput("Lin").InputUnit;
            xx[3] = (double)volumeFlowRate.InputUnit * (double)GetInput("Proc").InputUnit;
            xx[4] = (double)volumeFlowRate.InputUnit * (double)GetInput("Drift").InputUnit;
            xx[5] = (double)volumeFlowRate.InputUnit * (double)GetInput("Inst").InputUnit;
            xx[6] = (double)volumeFlowRate.InputUnit * (double)GetInput("Pul").InputUnit;
            xx[7] = (double)volumeFlowRate.InputUnit * (double)GetInput("Comp").InputUnit;
            //specify divisor
            vc[0] = 2.0;
            // Divisor 2 treats a source as normal at k = 2, and √3 treats it as a rectangular
            // bound. This matches the Normal and Rectangular labels UpdateInputTable writes for
            // the same indices, so changing a divisor here means changing that label there.
            vc[1] = 2.0;
            vc[2] = Math.Sqrt(3);
            vc[3] = Math.Sqrt(3);
            vc[4] = Math.Sqrt(3);
            vc[5] = Math.Sqrt(3);
            vc[6] = Math.Sqrt(3);
            vc[7] = 2.0;

            // Every source enters the volume flow one to one, so each sensitivity is 1.
            for (int i = 0; i < xx.Length; i++)
            {
                s[i] = 1.0;
            }

            //specify coverage factor
            double[] U = CommonFunctions.Fun_Comb_Unc(xx, vc, s, (double)volumeFlowRate.InputUnit, (double)kfactor.InputUnit);

            // Standard volume flow is the plain product qv·VCF. Its sensitivity to qv is therefore
            // VCF and its sensitivity to VCF is qv, which is why sStd pairs them crosswise against
            // xxStd.
            double standardVolFlowRate = (double)volumeFlowRate.InputUnit * (double)GetInput("VCF").InputUnit;

            // U[0] is divided by k to recover the volume's standard uncertainty, while U_VCF is
            // divided by vcfKfactor instead.
            double[] xxStd = new double[] { U[0], (double)GetInput("U_VCF").InputUnit };
            double[] vcStd = new double[] { (double)kfactor.InputUnit, vcfKfactor };
            double[] sStd = new double[] { (double)GetInput("VCF").InputUnit, (double)volumeFlowRate.InputUnit };

            double[] stdVol = CommonFunctions.Fun_Comb_Unc(xxStd, vcStd, sStd, standardVolFlowRate, (double)kfactor.InputUnit);

            // Mass flow follows the same product pattern, with line density in place of VCF; the
            // density uncertainty shares the vcfKfactor divisor.
            double massFlowRate = (double)volumeFlowRate.InputUnit * (double)GetInput("Density").InputUnit;

            double[] xxMass = new double[] { U[0], (double)GetInput("U_Density").InputUnit };
            double[] vcMass = new double[] { (double)kfactor.InputUnit, vcfKfactor };
            double[] sMass = new double[] { (double)GetInput("Density").InputUnit, (double)volumeFlowRate.InputUnit };

            double[] massVol = CommonFunctions.Fun_Comb_Unc(xxMass, vcMass, sMass, massFlowRate, (double)kfactor.InputUnit);

            // Rows 0 to 2 feed the outputs. Rows 3 to 11 return the intermediate arrays in a fixed
            // order that UpdateInputTable reads by index, so the order here and the indices there
            // must change together.
            return new[]
            {
                new[] { U[0], U[1], U[2] },
                new[] { stdVol[0], stdVol[1], stdVol[2], standardVolFlowRate },
                new[] { massVol[0], massVol[1], massVol[2], massFlowRate },
                xx, vc, s, xxStd, vcStd, sStd, xxMass, vcMass, sMass
            };

        }

        #endregion BlockCalculations

        #endregion InitCalculation

        /// <summary>
        /// Write-only; the new divisor takes effect on the next BlockCalculations run, since no
        /// result is cached.
        /// </summary>
        public double VCFKfactor
        {
            set { vcfKfactor = value; }
        }


        /// <summary>
        /// Builds one uncertainty budget per flow quantity from a single BlockCalculations run and
        /// publishes the list through InputTables. Columns hold symbol, name, half-width,
        /// distribution, divisor, standard uncertainty (half-width over divisor), sensitivity and
        /// contribution. The root-sum-square total is accumulated here from those contributions,
        /// not taken from Fun_Comb_Unc.
        /// </summary>
        private void UpdateInputTable()
        {

            DataTable dt = CommonFunctions.CreateInputTableAndColumns();
            DataTable std = CommonFunctions.CreateInputTableAndColumns();
            DataTable mass = CommonFunctions.CreateInputTableAndColumns();
            string row;
            DataRow dr;
            List<UncertaintyTable> tables = new List<UncertaintyTable>();

            double[][] ScreenCaclulations = BlockCalculations();
            double uncRss;
            row = string.Empty;

            #region Volume Flow Rate

            // uncRss is reset before each table because the one variable collects the squared
            // contributions for all three tables.
            uncRss = 0.0;
            double[] xx = ScreenCaclulations[3];
            double[] vc = ScreenCaclulations[4];
            double[] s = ScreenCaclulations[5];

            dr = dt.NewRow();
            dr[0] = "U(cal)";
            dr[1] = "Calibration";
            dr[2] = xx[0];
            dr[3] = "Normal";
            dr[4] = vc[0];
            dr[5] = xx[0] / vc[0];
            dr[6] = s[0];
            dr[7] = (xx[0] / vc[0] * s[0]);
            dt.Rows.Add(dr);
            // Example: if xx[0] is 1.0, the standard uncertainty and the contribution are both
            // 0.5, adding 0.25 here. A linearity xx[2] of 1.5 gives 1.5/√3 ≈ 0.866 and adds 0.75.
            uncRss += Math.Pow(xx[0] / vc[0] * s[0], 2.0);

            dr = dt.NewRow();
            dr[0] = "U(rep)";
            dr[1] = "Repeatability";
            dr[2] = xx[1];
            dr[3] = "Normal";
            dr[4] = vc[1];
            dr[5] = xx[1] / vc[1];
            dr[6] = s[1];
            dr[7] = (xx[1] / vc[1] * s[1]);
            dt.Rows.Add(dr);
            uncRss += Math.Pow(xx[1] / vc[1] * s[1], 2.0);

            dr = dt.NewRow();
            dr[0] = "U(lin)";
            dr[1] = "Linearity";
            dr[2] = xx[2];
            dr[3] = "Rectangular";
            dr[4] = vc[2];
            dr[5] = xx[2] / vc[2];
            dr[6] = s[2];
            dr[7] = (xx[2] / vc[2] * s[2]);
            dt.Rows.Add(dr);
            uncRss += Math.Pow(xx[2] / vc[2] * s[2], 2.0);

            dr = dt.NewRow();
            dr[0] = "U(proc)";
            dr[1] = "Process effects";
            dr[2] = xx[3];
            dr[3] = "Rectangular";
            dr[4] = vc[3];
            dr[5] = xx[3] / vc[3];
            dr[6] = s[3];
            dr[7] = (xx[3] / vc[3] * s[3]);
            dt.Rows.Add(dr);
            uncRss += Math.Pow(xx[3] / vc[3] * s[3], 2.0);

            dr = dt.NewRow();
            dr[0] = "U(drift)";
            dr[1] = "Drift";
            dr[2] = xx[4];
            dr[3] = "Rectangular";
            dr[4] = vc[4];
            dr[5] = xx[4] / vc[4];
            dr[6] = s[4];
            dr[7] = (xx[4] / vc[4] * s[4]);
            dt.Rows.Add(dr);
            uncRss += Math.Pow(xx[4] / vc[4] * s[4], 2.0);

            dr = dt.NewRow();
            dr[0] = "U(inst)";
            dr[1] = "Installation effects";
            dr[2] = xx[5];
            dr[3] = "Rectangular";
            dr[4] = vc[5];
            dr[5] = xx[5] / vc[5];
            dr[6] = s[5];
            dr[7] = (xx[5] / vc[5] * s[5]);
            dt.Rows.Add(dr);
            uncRss += Math.Pow(xx[5] / vc[5] * s[5], 2.0);

            dr = dt.NewRow();
            dr[0] = "U(pulse)";
            dr[1] = "Pulse count";
            dr[2] = xx[6];
            dr[3] = "Rectangular";
            dr[4] = vc[6];
            dr[5] = xx[6] / vc[6];
            dr[6] = s[6];
            dr[7] = (xx[6] / vc[6] * s[6]);
            dt.Rows.Add(dr);
            uncRss += Math.Pow(xx[6] / vc[6] * s[6], 2.0);

            dr = dt.NewRow();
            dr[0] = "U(comp)";
            dr[1] = "Computation";
            dr[2] = xx[7];
            dr[3] = "Normal";
            dr[4] = vc[7];
            dr[5] = xx[7] / vc[7];
            dr[6] = s[7];
            dr[7] = (xx[7] / vc[7] * s[7]);
            dt.Rows.Add(dr);
            uncRss += Math.Pow(xx[7] / vc[7] * s[7], 2.0);

            // A blank row separates the sources from the total row, which fills only the
            // sensitivity and contribution columns.
            dr = dt.NewRow();
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr[6] = "√Σ(ci·ui)²";
            dr[7] = Math.Sqrt(uncRss);

            dt.Rows.Add(dr);
            tables.Add(new UncertaintyTable
            {
                Name = "Volume flow rate",
                Table = dt
            });

            #endregion

            #region Standard Volume Flow Rate

            // Skipped when StdFlowRate is inactive, so the list may then hold just the volume
            // table, or the volume and mass tables.
            if (GetOutput("StdFlowRate").IsActive)
            {

                uncRss = 0.0;
                double[] xxStd = ScreenCaclulations[6];
                double[] vcStd = ScreenCaclulations[7];
                double[] sStd = ScreenCaclulations[8];

                // The qv entry carries its unit as text, so its half-width and
                // standard-uncertainty cells are strings while the VCF row keeps plain numbers.
                row = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

                dr = std.NewRow();
                dr[0] = "Qv";
                dr[1] = "Volume flow rate";
                dr[2] = xxStd[0].ToString() + row;
                dr[3] = "Normal";
                dr[4] = vcStd[0];
                dr[5] = (xxStd[0] / vcStd[0]).ToString() + row;
                dr[6] = sStd[0];
                dr[7] = xxStd[0] / vcStd[0] * sStd[0];
                std.Rows.Add(dr);
                // With U[0] 2.0, k 2 and VCF 0.98 this contribution is 0.98. A U_VCF of 0.001 over
                // divisor 2 with qv 1000 then adds 0.5, and the total row shows √(0.9604 + 0.25) ≈
                // 1.10.
                uncRss += Math.Pow(xxStd[0] / vcStd[0] * sStd[0], 2.0);

                dr = std.NewRow();
                dr[0] = "VCF";
                dr[1] = "Volume correction factor";
                dr[2] = xxStd[1];
                dr[3] = "Normal";
                dr[4] = vcStd[1];
                dr[5] = xxStd[1] / vcStd[1];
                dr[6] = sStd[1];
                dr[7] = xxStd[1] / vcStd[1] * sStd[1];
                std.Rows.Add(dr);
                uncRss += Math.Pow(xxStd[1] / vcStd[1] * sStd[1], 2.0);

                dr = std.NewRow();
                std.Rows.Add(dr);
                dr = std.NewRow();
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = Math.Sqrt(uncRss);

                std.Rows.Add(dr);
                tables.Add(new UncertaintyTable
                {
                    Name = "Standard volume flow rate",
                    Table = std
                });

            }

            #endregion

            #region Mass Flow Rate

            // Built like the standard-volume table, with line density taking the place of VCF.
            if (GetOutput("MassFlowRate").IsActive)
            {
                uncRss = 0.0;
                double[] xxMass = ScreenCaclulations[9];
                double[] vcMass = ScreenCaclulations[10];
                double[] sMass = ScreenCaclulations[11];

                // The mass table appends the volume flow unit to the volume flow entry and the
                // density unit to the density entry.
                row = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

                dr = mass.NewRow();
                dr[0] = "Qv";
                dr[1] = "Volume flow rate";
                dr[2] = xxMass[0].ToString() + row;
                dr[3] = "Normal";
                dr[4] = vcMass[0];
                dr[5] = (xxMass[0] / vcMass[0]).ToString() + row;
                dr[6] = sMass[0];
                dr[7] = xxMass[0] / vcMass[0] * sMass[0];
                mass.Rows.Add(dr);
                uncRss += Math.Pow(xxMass[0] / vcMass[0] * sMass[0], 2.0);

                // row is reassigned so the density entry gets the density unit label instead of
                // the flow one.
                row = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);

                dr = mass.NewRow();
                dr[0] = "pm";
                dr[1] = "Line density";
                dr[2] = xxMass[1].ToString() + row;
                dr[3] = "Normal";
                dr[4] = vcMass[1];
                dr[5] = (xxMass[1] / vcMass[1]).ToString() + row;
                dr[6] = sMass[1];
                dr[7] = xxMass[1] / vcMass[1] * sMass[1];
                mass.Rows.Add(dr);
                uncRss += Math.Pow(xxMass[1] / vcMass[1] * sMass[1], 2.0);

                dr = mass.NewRow();
                mass.Rows.Add(dr);
                dr = mass.NewRow();
                dr[6] = "√Σ(ci·ui)²";
                dr[7] = Math.Sqrt(uncRss);

                mass.Rows.Add(dr);
                tables.Add(new UncertaintyTable
                {
                    Name = "Mass flow rate",
                    Table = mass
                });

            }

            #endregion

            // The list is replaced whole on each call, so a table whose output has since become
            // inactive drops out.
            InputTables = tables;
        }

        /// <summary>
        /// Builds the summary table with one row per active flow quantity: nominal value, standard
        /// absolute uncertainty, distribution, coverage factor k, and expanded absolute and
        /// relative uncertainty. Each value is read from the registered outputs rather than from a
        /// direct BlockCalculations call.
        /// </summary>
        private void UpdateOutputTable()
        {
            DataTable table = CommonFunctions.CreateOutputTableAndColumns();
            string row = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

            DataRow dr = table.NewRow();
            dr[0] = "qv";
            dr[1] = "Volume flow rate";
            // The unit label is fixed text held in row; it is chosen separately from the number
            // obtained by casting OutputUnit.
            dr[2] =  string.Format("{0} {1}", (double)GetOutput("VolFlowRate").OutputUnit, row);
            dr[3] = string.Format("{0} {1}", (double)GetOutput("VolStdAbsUnc").OutputUnit, row);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", (double)GetOutput("VolExpAbsUnc").OutputUnit, row);
            // The relative uncertainty is read through the PerCent indexer and given a percent
            // sign as text.
            dr[7] = GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(dr);

            #region Standard Volume Outputs
            if (GetOutput("StdFlowRate").IsActive)
            {
                // Standard volume values are printed in SI, standard m³/s, so the label changes with them.
                row = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);

                dr = table.NewRow();
                dr[0] = "qs";
                dr[1] = "Standard volume flow rate";
                dr[2] = string.Format("{0} {1}", (double)GetOutput("StdFlowRate").OutputUnit, row);
                dr[3] = string.Format("{0} {1}", (double)GetOutput("StdStdAbsUnc").OutputUnit, row);
                dr[4] = "Normal";
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = string.Format("{0} {1}", (double)GetOutput("StdExpAbsUnc").OutputUnit, row);
                dr[7] = GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                table.Rows.Add(dr);
            }

            #endregion

            #region Mass Outputs

            if (GetOutput("MassFlowRate").IsActive)
            {
                // Mass values are printed in SI, kg/s.
                row = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);

                dr = table.NewRow();
                dr[0] = "qm";
                dr[1] = "Mass flow rate";
                dr[2] = string.Format("{0} {1}", (double)GetOutput("MassFlowRate").OutputUnit, row);
                dr[3] = string.Format("{0} {1}", (double)GetOutput("MassStdAbsUnc").OutputUnit, row);
                dr[4] = "Normal";
                dr[5] = (double)kfactor.InputUnit;
                dr[6] = string.Format("{0} {1}", (double)GetOutput("MassExpAbsUnc").OutputUnit, row);
                dr[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
                table.Rows.Add(dr);
            }

            #endregion

            // The table is replaced whole on each call, like InputTables.
            OutputTable = table;
        }

    }
}
