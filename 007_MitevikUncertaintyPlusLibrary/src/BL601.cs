/*
 * Computes uncertainty budgets for gas flow through a venturi meter, in a chain from mass flow to
 * standard volume flow to energy flow. The flow values come from an embedded C281 calculation,
 * which GetC281Outputs fills from this class's options and inputs. BlockCalculations then builds
 * the uncertainty components, divisors and sensitivity coefficients for each quantity and combines
 * them through CommonFunctions.Fun_Comb_Unc. The output delegates and both table builders call
 * BlockCalculations again instead of caching a result, so every read recomputes from the current
 * inputs. BlockCalculations also stores the mass-flow budget in m_unc1, PD_Div1 and c1, and
 * MultipleMeterCalculation reuses these with correlation coefficients to scale the result to NM
 * parallel meters.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using System.Globalization;
 
namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Uncertainty calculation for a gas venturi. It overrides the UncertaintyCalculation Init*
    /// hooks to declare its option groups, inputs, outputs and activations, and it supplies two
    /// table builders through delegates.
    /// </summary>
    public class BL601 : UncertaintyCalculation
    {
        /// <summary>
        /// Coverage factor input. It is kept as a field because BlockCalculations and
        /// UpdateOutputTable read it many times. It is assigned only in InitInputs, so it is null
        /// until that method has run.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Divisor for the standard-density uncertainty when that uncertainty is combined into the
        /// standard volume flow budget.
        /// </summary>
        private double k006 = 2;
        /// <summary>
        /// Divisor for the calorific-value uncertainty in the energy flow budget, used for both the
        /// volume-based and the mass-based choice.
        /// </summary>
        private double k008 = 2;
        /// <summary>
        /// Embedded flow calculation that supplies qm, qs, qe, expansibility, beta, discharge
        /// coefficient and Reynolds number. Most of its options are fixed in the constructor. Its
        /// inputs are rewritten on every GetC281Outputs call.
        /// </summary>
        private C281 c281 = new C281();
        /// <summary>
        /// Eight mass-flow uncertainty components in the order Cd, expansibility, throat diameter,
        /// pipe diameter, differential pressure, density, computation and drift. BlockCalculations
        /// replaces this array on each run, and MultipleMeterCalculation reads whatever the last
        /// run left. Before any run it holds eight zeros.
        /// </summary>
        private double[] m_unc1 = new double[8];
        /// <summary>
        /// Coverage divisors that match m_unc1 index for index. BlockCalculations sets all eight to
        /// 2.
        /// </summary>
        private double[] PD_Div1 = new double[8];
        /// <summary>
        /// Sensitivity coefficients of qm for the same eight components, rebuilt by Sens_qm on
        /// every BlockCalculations run.
        /// </summary>
        private double[] c1 = new double[8];

        public BL601()
        {
            UncertaintyRef = "BL-601";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The en-GB culture makes the constant parse as day/month/year, which is the form it
            // is written in.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
         
            // Hands both table builders to the base class through its delegate properties, then
            // runs each one once so that InputTables and OutputTable have content straight after
            // construction.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            UpdateInputTable();
            UpdateOutputTable();

            // Sets up C281 to solve for the flow of a gas and to produce mass, observed, standard
            // and energy results, with normal conditions switched off. Calculated energy, upstream
            // density, the density method and a user-supplied standard density are also selected.
            // Within this class only the standard-year, discharge-coefficient and temperature
            // groups of C281 are changed later, by GetC281Outputs.
            c281.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
            c281.GetOptionGroup("o_flOptnGp").GetOption("GasOptn").Value = true;
            c281.GetOptionGroup("Ex_cnOptnGp").GetOption("Optn_7").Value = true;
            c281.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
            c281.GetOptionGroup("CalcFor").GetOption("Observed").Value = true;
            c281.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
            c281.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
            c281.GetOptionGroup("CalcFor").GetOption("Energy").Value = true;
            c281.GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").Value = true;
            c281.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").Value = true;
            c281.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
            c281.GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;
            // Converts C281's inputs to SI units once its options are set. GetC281Outputs later
            // writes this class's input values into it as plain doubles.
            c281.AllInputsToSiUnit();
        }


        /// <summary>
        /// Builds three budget tables and assigns them to InputTables. Each component row shows the
        /// quoted uncertainty, its distribution, its divisor, the standard uncertainty (uncertainty
        /// ÷ divisor), the sensitivity, and the contribution (standard uncertainty × sensitivity).
        /// The square of each contribution is added to a running sum, and after a blank row the
        /// last row shows the square root of that sum. For example, 0.005 with divisor 2 and
        /// sensitivity 1000 gives 0.0025, a contribution of 2.5, and adds 6.25 to the sum.
        /// </summary>
        private void UpdateInputTable() {

            var table = CommonFunctions.CreateInputTableAndColumns();
            var table_qm = CommonFunctions.CreateInputTableAndColumns();
            var table_qe = CommonFunctions.CreateInputTableAndColumns();

            // A single BlockCalculations call supplies every array used here. Rows 3 to 5 hold the
            // mass-flow components, divisors and sensitivities, in m_unc1 order.
            var BlockCalculations = this.BlockCalculations();
            var ComUnc = BlockCalculations[3];
            var PDDiv = BlockCalculations[4];
            var SenArr = BlockCalculations[5];

            var DisplayUnit = " ";
            DataRow dr = table.NewRow();
            // Running sum of squared contributions, reset to 0 before each table. The name var is
            // legal because var is only a contextual keyword in C#.
            double var = 0;

            // Unit suffix for the contribution column of the mass-flow table. It is reassigned
            // later for the other two tables.
            string strMassRatePerUnit = " " + EnumHelper.GetDescription(MassPerTimeUnits.gPers);

            // The single-stream layout uses the standard table. Parallel streams switch to the
            // multiple-meter table, which puts the correlation coefficient from MRC in column 2
            // and shifts every other value one column to the right.
            if (!GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue)
            {
                dr[0] = "U(Cd)";
                dr[1] = "Discharge coefficient";
                dr[2] = ComUnc[0];
                dr[3] = "Normal";
                dr[4] = PDDiv[0];
                dr[5] = (ComUnc[0] / PDDiv[0]);
                dr[6] = SenArr[0];
                dr[7] = ((ComUnc[0] / PDDiv[0] * SenArr[0]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[0] / PDDiv[0] * SenArr[0], 2);

                dr = table.NewRow();
                dr[0] = "U(ε)";
                dr[1] = "Expansiblity factor";
                dr[2] = ComUnc[1];
                dr[3] = "Normal";
                dr[4] = PDDiv[1];
                dr[5] = (ComUnc[1] / PDDiv[1]);
                dr[6] = SenArr[1];
                dr[7] = ((ComUnc[1] / PDDiv[1] * SenArr[1]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[1] / PDDiv[1] * SenArr[1], 2);

                dr = table.NewRow();
                dr[0] = "U(du)";
                dr[1] = "Venturi throat diameter";
                // BlockCalculations has already multiplied the diameter uncertainties by 1000,
                // which is why these rows carry an mm suffix.
                dr[2] = ComUnc[2].ToString() + " mm";
                dr[3] = "Normal";
                dr[4] = PDDiv[2];
                dr[5] = (ComUnc[2] / PDDiv[2]).ToString() + " mm";
                dr[6] = SenArr[2];
                dr[7] = ((ComUnc[2] / PDDiv[2] * SenArr[2]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[2] / PDDiv[2] * SenArr[2], 2);

                dr = table.NewRow();
                dr[0] = "U(Du)";
                dr[1] = "Pipe diameter";
                dr[2] = ComUnc[3].ToString() + " mm";
                dr[3] = "Normal";
                dr[4] = PDDiv[3];
                dr[5] = (ComUnc[3] / PDDiv[3]).ToString() + " mm";
                dr[6] = SenArr[3];
                dr[7] = ((ComUnc[3] / PDDiv[3] * SenArr[3]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[3] / PDDiv[3] * SenArr[3], 2);

                dr = table.NewRow();
                dr[0] = "U(Δp)";
                dr[1] = "Differential pressure";
                // The suffix is mbar because BlockCalculations reads UDiffPress explicitly in
                // mbar.
                dr[2] = ComUnc[4].ToString() + " mbar";
                dr[3] = "Normal";
                dr[4] = PDDiv[4];
                dr[5] = (ComUnc[4] / PDDiv[4]).ToString() + " mbar";
                dr[6] = SenArr[4];
                dr[7] = ((ComUnc[4] / PDDiv[4] * SenArr[4]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[4] / PDDiv[4] * SenArr[4], 2);

                // Density uncertainty is shown in kg/m3, the unit the UDensity input was declared
                // with.
                DisplayUnit = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
                dr = table.NewRow();
                dr[0] = "U(Den)";
                dr[1] = "Density";
                dr[2] = ComUnc[5].ToString() + DisplayUnit;
                dr[3] = "Normal";
                dr[4] = PDDiv[5];
                dr[5] = (ComUnc[5] / PDDiv[5]).ToString() + DisplayUnit;
                dr[6] = SenArr[5];
                dr[7] = ((ComUnc[5] / PDDiv[5] * SenArr[5]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[5] / PDDiv[5] * SenArr[5], 2);

                // From here on the quoted unit is the mass-rate unit, because the computation and
                // drift components are fractions multiplied by qm.
                DisplayUnit = " " + EnumHelper.GetDescription(MassPerTimeUnits.gPers);
                dr = table.NewRow();
                dr[0] = "U(Comp)";
                dr[1] = "Computation";
                dr[2] = ComUnc[6].ToString() + DisplayUnit;
                dr[3] = "Normal";
                dr[4] = PDDiv[6];
                dr[5] = (ComUnc[6] / PDDiv[6]).ToString() + DisplayUnit;
                dr[6] = SenArr[6];
                dr[7] = ((ComUnc[6] / PDDiv[6] * SenArr[6]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[6] / PDDiv[6] * SenArr[6], 2);

                dr = table.NewRow();
                dr[0] = "U(d)";
                dr[1] = "Drift";
                dr[2] = ComUnc[7].ToString() + DisplayUnit;
                dr[3] = "Normal";
                dr[4] = PDDiv[7];
                dr[5] = (ComUnc[7] / PDDiv[7]).ToString() + DisplayUnit;
                dr[6] = SenArr[7];
                dr[7] = ((ComUnc[7] / PDDiv[7] * SenArr[7]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[7] / PDDiv[7] * SenArr[7], 2);

                // Blank separator row before the total.
                dr = table.NewRow();
                table.Rows.Add(dr);

                // Total row: the combined standard uncertainty of qm, √Σ(c·u)², with no cross
                // terms between components. For example, contributions of 3 and 4 give √(9+16) =
                // 5.
                dr = table.NewRow(); dr[6] = "√Σ(ci·ui)²"; dr[7] = Math.Sqrt(var);
                table.Rows.Add(dr);
            }
            else
            {
                // The correlation coefficients are only displayed here. The total row is still the
                // single-meter root-sum-square, not the Multi_Met result.
                double[] MRC = this.MRC();
                // Swaps in the multiple-meter column layout before any row is added, so every row
                // below is built on the new table.
                table = CommonFunctions.CreateInputTableAndColumnsForMultipleMeter();

                dr = table.NewRow();
                dr[0] = "U(Cd)";
                dr[1] = "Discharge coefficient";
                dr[2] = MRC[0];
                dr[3] = ComUnc[0];
                dr[4] = "Normal";
                dr[5] = PDDiv[0];
                dr[6] = (ComUnc[0] / PDDiv[0]);
                dr[7] = SenArr[0];
                dr[8] = ((ComUnc[0] / PDDiv[0] * SenArr[0]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[0] / PDDiv[0] * SenArr[0], 2);

                dr = table.NewRow();
                dr[0] = "U(ε)";
                dr[1] = "Expansiblity factor";
                dr[2] = MRC[1];
                dr[3] = ComUnc[1];
                dr[4] = "Normal";
                dr[5] = PDDiv[1];
                dr[6] = (ComUnc[1] / PDDiv[1]);
                dr[7] = SenArr[1];
                dr[8] = ((ComUnc[1] / PDDiv[1] * SenArr[1]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[1] / PDDiv[1] * SenArr[1], 2);

                dr = table.NewRow();
                dr[0] = "U(du)";
                dr[1] = "Venturi throat diameter";
                dr[2] = MRC[2];
                dr[3] = ComUnc[2].ToString() + " mm";
                dr[4] = "Normal";
                dr[5] = PDDiv[2];
                dr[6] = (ComUnc[2] / PDDiv[2]).ToString() + " mm";
                dr[7] = SenArr[2];
                dr[8] = ((ComUnc[2] / PDDiv[2] * SenArr[2]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[2] / PDDiv[2] * SenArr[2], 2);

                dr = table.NewRow();
                dr[0] = "U(Du)";
                dr[1] = "Pipe diameter";
                dr[2] = MRC[3];
                dr[3] = ComUnc[3].ToString() + " mm";
                dr[4] = "Normal";
                dr[5] = PDDiv[3];
                dr[6] = (ComUnc[3] / PDDiv[3]).ToString() + " mm";
                dr[7] = SenArr[3];
                dr[8] = ((ComUnc[3] / PDDiv[3] * SenArr[3]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[3] / PDDiv[3] * SenArr[3], 2);

                dr = table.NewRow();
                dr[0] = "U(Δp)";
                dr[1] = "Differential pressure";
                dr[2] = MRC[4];
                dr[3] = ComUnc[4].ToString() + " mbar";
                dr[4] = "Normal";
                dr[5] = PDDiv[4];
                dr[6] = (ComUnc[4] / PDDiv[4]).ToString() + " mbar";
                dr[7] = SenArr[4];
                dr[8] = ((ComUnc[4] / PDDiv[4] * SenArr[4]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[4] / PDDiv[4] * SenArr[4], 2);

                DisplayUnit = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
                dr = table.NewRow();
                dr[0] = "U(Den)";
                dr[1] = "Density";
                dr[2] = MRC[5];
                dr[3] = ComUnc[5].ToString() + DisplayUnit;
                dr[4] = "Normal";
                dr[5] = PDDiv[5];
                dr[6] = (ComUnc[5] / PDDiv[5]).ToString() + DisplayUnit;
                dr[7] = SenArr[5];
                dr[8] = ((ComUnc[5] / PDDiv[5] * SenArr[5]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[5] / PDDiv[5] * SenArr[5], 2);

                DisplayUnit = " " + EnumHelper.GetDescription(MassPerTimeUnits.gPers);
                dr = table.NewRow();
                dr[0] = "U(Comp)";
                dr[1] = "Computation";
                dr[2] = MRC[6];
                dr[3] = ComUnc[6].ToString() + DisplayUnit;
                dr[4] = "Normal";
                dr[5] = PDDiv[6];
                dr[6] = (ComUnc[6] / PDDiv[6]).ToString() + DisplayUnit;
                dr[7] = SenArr[6];
                dr[8] = ((ComUnc[6] / PDDiv[6] * SenArr[6]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[6] / PDDiv[6] * SenArr[6], 2);

                dr = table.NewRow();
                dr[0] = "U(d)";
                dr[1] = "Drift";
                dr[2] = MRC[7];
                dr[3] = ComUnc[7].ToString() + DisplayUnit;
                dr[4] = "Normal";
                dr[5] = PDDiv[7];
                dr[6] = (ComUnc[7] / PDDiv[7]).ToString() + DisplayUnit;
                dr[7] = SenArr[7];
                dr[8] = ((ComUnc[7] / PDDiv[7] * SenArr[7]).ToString() + strMassRatePerUnit);
                table.Rows.Add(dr);
                var += Math.Pow(ComUnc[7] / PDDiv[7] * SenArr[7], 2);

                dr = table.NewRow();
                table.Rows.Add(dr);

                dr = table.NewRow(); dr[7] = "√Σ(ci·ui)²"; dr[8] = Math.Sqrt(var);
                table.Rows.Add(dr);
            }

            // Rows 6 to 8 form the standard-volume budget: the expanded qm uncertainty and the
            // standard-density uncertainty, with divisors k and k006. Rows 9 to 11 form the energy
            // budget.
            var ComUncs = BlockCalculations[6];
            var PDDivs = BlockCalculations[7];
            var SenArr_qm = BlockCalculations[8];
            var ComUnc_1 = BlockCalculations[9];
            var PDDiv_1 = BlockCalculations[10];
            var SenArr_qe = BlockCalculations[11];

            var = 0;

                // Contributions in this table are standard volume flow rates. The quoted
                // uncertainties use the mass-rate unit in the first row and the density unit in
                // the second.
                DisplayUnit = " " + EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
                strMassRatePerUnit = " " + EnumHelper.GetDescription(MassPerTimeUnits.gPers);
                dr = table_qm.NewRow();
                // The first component is the expanded mass-flow uncertainty. Dividing it by the
                // coverage factor in PDDivs[0] turns it back into a standard uncertainty.
                dr[0] = "U(qm)";
                dr[1] = "Mass flow rate";
                dr[2] = ComUncs[0].ToString() + strMassRatePerUnit;
                dr[3] = "Normal";
                dr[4] = PDDivs[0];
                dr[5] = (ComUncs[0] / PDDivs[0]).ToString() + strMassRatePerUnit;
                dr[6] = SenArr_qm[0];
                dr[7] = ((ComUncs[0] / PDDivs[0] * SenArr_qm[0]).ToString() + DisplayUnit);
                table_qm.Rows.Add(dr);
                var += Math.Pow(ComUncs[0] / PDDivs[0] * SenArr_qm[0], 2);

                    // The suffix switches to standard-density units for the second row.
                    strMassRatePerUnit = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);
                dr = table_qm.NewRow();
                dr[0] = "U(ps)";
                dr[1] = "Standard density";
                dr[2] = ComUncs[1].ToString() + strMassRatePerUnit;
                dr[3] = "Normal";
                dr[4] = PDDivs[1];
                dr[5] = (ComUncs[1] / PDDivs[1]).ToString() + strMassRatePerUnit;
                dr[6] = SenArr_qm[1];
                dr[7] = ((ComUncs[1] / PDDivs[1] * SenArr_qm[1]).ToString() + DisplayUnit);
                table_qm.Rows.Add(dr);
                var += Math.Pow(ComUncs[1] / PDDivs[1] * SenArr_qm[1], 2);

                dr = table_qm.NewRow();
                table_qm.Rows.Add(dr);

                dr = table_qm.NewRow(); dr[6] = "√Σ(ci·ui)²"; dr[7] = Math.Sqrt(var);
                table_qm.Rows.Add(dr);

            var = 0;

                // Contributions in the energy table are in kJ/s. The first row's label and unit
                // follow the calorific-value basis, which matches the branch BlockCalculations
                // takes.
                strMassRatePerUnit = " " + EnumHelper.GetDescription(EnergyPerTimeUnits.KJpers);
                DisplayUnit = " " + (GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers) : EnumHelper.GetDescription(MassPerTimeUnits.gPers));
                dr = table_qe.NewRow();
                // The volume basis propagates the standard volume flow uncertainty, while the mass
                // basis propagates the mass flow uncertainty directly.
                dr[0] = (GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? "U(qs)" : "U(qm)");
                dr[1] = (GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? "Standard volume flow rate" : "Corrected mass flow rate");
                dr[2] = ComUnc_1[0].ToString() + DisplayUnit;
                dr[3] = "Normal";
                dr[4] = PDDiv_1[0];
                dr[5] = (ComUnc_1[0] / PDDiv_1[0]).ToString() + DisplayUnit;
                dr[6] = SenArr_qe[0];
                dr[7] = ((ComUnc_1[0] / PDDiv_1[0] * SenArr_qe[0]).ToString() + strMassRatePerUnit);
                table_qe.Rows.Add(dr);
                var += Math.Pow(ComUnc_1[0] / PDDiv_1[0] * SenArr_qe[0], 2);

                    // The calorific-value unit also follows the basis: kJ/m3 for volume and MJ/kg
                    // for mass. These are the units BlockCalculations reads the CV uncertainties
                    // in.
                    DisplayUnit = " " + (GetOptionGroup("CalVal").GetOption("Vol").BoolValue ? EnumHelper.GetDescription(EnergyPerVolumeUnits.KJperm3) : EnumHelper.GetDescription(EnergyPerMassUnits.MJperKg));
                dr = table_qe.NewRow();
                dr[0] = "U(CV)";
                dr[1] = "Calorific value";
                dr[2] = ComUnc_1[1].ToString() + DisplayUnit;
                dr[3] = "Normal";
                dr[4] = PDDiv_1[1];
                dr[5] = (ComUnc_1[1] / PDDiv_1[1]).ToString() + DisplayUnit;
                dr[6] = SenArr_qe[1];
                dr[7] = ((ComUnc_1[1] / PDDiv_1[1] * SenArr_qe[1]).ToString() + strMassRatePerUnit);
                table_qe.Rows.Add(dr);
                var += Math.Pow(ComUnc_1[1] / PDDiv_1[1] * SenArr_qe[1], 2);

                dr = table_qe.NewRow();
                table_qe.Rows.Add(dr);

                dr = table_qe.NewRow(); dr[6] = "√Σ(ci·ui)²"; dr[7] = Math.Sqrt(var);
                table_qe.Rows.Add(dr);

            // The display names are in chain order. The second entry, built in table_qm, is the
            // standard-volume budget.
            var list = new List<UncertaintyTable>();
            list.Add(new UncertaintyTable { Name = "Mass Flow Rate", Table = table });
            list.Add(new UncertaintyTable { Name = "Standard Volume Flow Rate", Table = table_qm });
            list.Add(new UncertaintyTable { Name = "Energy Flow Rate", Table = table_qe });

            InputTables = list;

        }

        /// <summary>
        /// Declares the radio option groups, each with one option passed true: volume calorific
        /// value, user-entered discharge coefficient, upstream temperature, the 1991 standard,
        /// standard-default diameter uncertainties, single stream and default correlation.
        /// </summary>
        protected override void InitOptionGroups()
        {
            var calVal = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", true);
            calVal.AddOption("Vol", true, true, "Volume based");
            calVal.AddOption("Mass", false, true, "Mass based");

            // GetC281Outputs copies the selected id unchanged into C281's group of the same name,
            // so these ids must exist there. BlockCalculations also maps them to Cd_opion values 0
            // to 4.
            var o_v_CdOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_v_CdOptnGp", "Discharge coefficient", true);
            o_v_CdOptnGp.AddNamedOption("UserEntOptn", "User entered", true);
            o_v_CdOptnGp.AddNamedOption("as_castOptn", "Classical venturi with 'as cast' convergent section", false);
            o_v_CdOptnGp.AddNamedOption("rough-weldedOptn", "Classical venturi with rough-welded convergent section", false);
            o_v_CdOptnGp.AddNamedOption("machinedOptn", "Classical venturi with a machined convergent section", false);
            o_v_CdOptnGp.AddNamedOption("nozzleOptn", "Venturi nozzle", false);

            // UpstrmOptn or DownstrmOptn is copied by id into C281's o_TempOptnGp.
            var Temperature = AddOptionGroup(OptionGroupType.Radio, "Temperature", true);
            Temperature.AddNamedOption("UpstrmOptn", "Upstream", true);
            Temperature.AddNamedOption("DownstrmOptn", "Downstream", false);
            

            // 1991Optn or 2003Optn is copied by id into C281's o_StdOptnGp. BlockCalculations also
            // turns 2003Optn into Std_year 1 for the default diameter uncertainties.
            var YearStandard = AddOptionGroup(OptionGroupType.Radio, "YearStandard", "Standard", true);
            YearStandard.AddOption("1991Optn", true, true, "1991");
            YearStandard.AddOption("2003Optn", false, true, "2003");

            // This group controls the pipe-diameter uncertainty and the next group controls the
            // throat-diameter uncertainty. Choosing UserEntered activates PipeU_Du or PipeUdu
            // respectively; StandDefault takes the value from Fun_dia_UDU.
            var PipeDiaUncO_UD = AddOptionGroup(OptionGroupType.Radio, "PipeDiaUncO_UD", "Pipe diameter uncertainty", true);
            PipeDiaUncO_UD.AddOption("StandDefault", true, true, "Standard default");
            PipeDiaUncO_UD.AddOption("UserEntered", false, true, "User entered");

            var PipeDiaUncO_Ud = AddOptionGroup(OptionGroupType.Radio, "PipeDiaUncO_Ud", "Venturi diameter uncertainty", true);
            PipeDiaUncO_Ud.AddOption("StandDefault", true, true, "Standard default");
            PipeDiaUncO_Ud.AddOption("UserEntered", false, true, "User entered");

            // Parallel streams switches UpdateInputTable to the multiple-meter layout and
            // activates the correlation-coefficient group.
            var StationUnc = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", false);
            StationUnc.AddNamedOption("SingleStream", "Single stream", true, true);
            StationUnc.AddNamedOption("ParallelStreams", "Parallel streams", false, true);


            // User entered replaces the built-in MRC coefficients with the eight multiple-run
            // correlation inputs.
            var CorrelationCoeff = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Correlation coefficient", false);
            CorrelationCoeff.AddNamedOption("Default", "Default", true, true);
            CorrelationCoeff.AddNamedOption("UserEntered", "User entered", false, true);
        }

        /// <summary>
        /// Each input is declared with a group, id, label, default value, unit type and display
        /// unit. Calculations read inputs back by id, so these ids must stay in step with
        /// BlockCalculations, GetC281Outputs and MultipleMeterCalculation.
        /// </summary>
        protected override void InitInputs()
        {
            // Default coverage factor of 2. It divides the propagated expanded uncertainties in
            // BlockCalculations and appears in the output table.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)",2 ,true, new UTScalar(), ScalarUnits.Scalar);


            // Pipe and venturi geometry. These values feed C281, Sens_qm and the default diameter
            // uncertainties.
            AddInput("Pipe data", "PipeDia", "Pipe diameter (D)", 300, true, new UTLength(), LengthUnits.mm);
            AddInput("Pipe data", "PipeTempCo", "Pipe temperature expansion coefficient", 0.000011, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Pipe data", "PipeCalTemp", "Pipe calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Pipe data", "PipeU_Du", "Uncertainty in measured pipe diameter", 1, false, new UTLength(), LengthUnits.mm);

            AddInput("Venturi data", "VenturiDia", "Venturi throat diameter (d)", 180, true, new UTLength(), LengthUnits.mm);
            AddInput("Venturi data", "VenturiTempCo", "Venturi thermal expansion coefficient", 0.000016, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Venturi data", "VenturiCalTemp", "Venturi calibration temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Venturi data", "PipeUdu", "Uncertainty in measured throat diameter", 0.1, false, new UTLength(), LengthUnits.mm);

            // Viscosity and isentropic exponent are only forwarded to C281, as u1Input and kInput.
            AddInput("Uncertainty parameters", "u1", "Dynamic viscosity", 0.018, true, new UTViscosity(), ViscosityUnits.cP);
            AddInput("Uncertainty parameters", "k", "Isentropic exponent", 1.30, true, new UTScalar(), ScalarUnits.Scalar);
 
            // Drift and computation are fractions of qm. BlockCalculations multiplies each by qm
            // to get an absolute mass-rate uncertainty with a sensitivity of 1.
            AddInput("Process data", "Drift", 0.01, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Process data", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);
            // Cd is always sent to C281, but these two inputs only set the uncertainty when the
            // user-entered coefficient option is chosen. Otherwise Fun_UCd uses a fixed fraction
            // for the venturi type.
            AddInput("Discharge coefficient", "Cd", "Discharge Coefficient", 0.99, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Discharge coefficient", "U_Cdin", "Uncertainty in discharge coefficient", 0.5, false, new UTFactor(), FactorUnits.PerCent);
            // These three percentages are summed and added to the base discharge-coefficient
            // uncertainty in Fun_UCd, whichever Cd option is selected.
            AddInput("Additional discharge coefficient uncertainty", "StrLengths", "Straight lengths", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "PipeCircle", "Pipe circularity", 0, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "Alignment", "Pipe/venturi alignment", 0, true, new UTFactor(), FactorUnits.PerCent);
            
            // NM multiplies the single-meter mass flow in MultipleMeterCalculation and weights the
            // correlation terms in Multi_Met.
            AddInput("Inputs", "NM", "Number of parallel meter", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // The defaults equal the built-in MRC array (1, 1, 0, 0, 0, 1, 0, 0.5), in the same
            // component order.
            AddInput("Multiple run correlation coefficients", "UdisCoeff", "Discharge coefficient", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Uexpans", "Expansibility factor", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "UorificeTD", "Venturi throat diameter", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Udiameter", "Pipe diameter", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Upressure", "Differential pressure", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Udensity", "Density", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Ucomp", "Computation", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Udrift", "Drift", 0.5, false, new UTScalar(), ScalarUnits.Scalar);

            // Process values sent to C281 and used in the sensitivities. UDiffPress, UDensity,
            // UStdDensity, UVolCal and UMassCal are read as absolute uncertainties with a divisor
            // of 2.
            AddInput("Prerequisites", "Pressure", 50, true, new UTPressureU(), PressureUUnits.kPa);
            AddInput("Prerequisites", "DiffPressure", "Differential pressure", 100, true, new UTPressureU(), PressureUUnits.mbar);
            AddInput("Prerequisites", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "Density", 41.6732638604414, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "StdDensity", "Standard density", 0.84148249, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Relative uncertainty used only by MultipleMeterCalculation, where it is combined by
            // root-sum-square with the multiple-meter relative flow uncertainty.
            AddInput("Prerequisites", "URelativeStdDensity", "Relative Uncertainty in standard density", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prerequisites", "CVvol", "Calorific Value (Volumetric)", 43.2699286, true,new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.KJperm3);
            AddInput("Prerequisites", "CVmass", "Calorific Value (Mass)", 51.4163181385905, true, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);

            AddInput("Prerequisites", "UPress", "Uncertainty in pressure", 0.2505545, true, new UTPressureU(), PressureUUnits.kPa);
            AddInput("Prerequisites", "UDiffPress", "Uncertainty in differential pressure", 0.319705715, true, new UTPressureU(), PressureUUnits.mbar);
            AddInput("Prerequisites", "UTemp", "Uncertainty in temperature", 0.46306047, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            AddInput("Prerequisites", "UDensity", "Uncertainty in density", 0.24823945, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "UStdDensity", "Uncertainty in standard density", 0.00110635, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Prerequisites", "UVolCal", "Uncertainty in volumetric calorific value", 0.05691286, true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.KJperm3);
            AddInput("Prerequisites", "UMassCal", "Uncertainty in mass calorific value", 0.06332791, true, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            // The two relative calorific-value uncertainties are likewise read only in
            // MultipleMeterCalculation, one for each calorific-value basis.
            AddInput("Prerequisites", "UVolCalRelative", "Relative Uncertainty in volumetric calorific value", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Prerequisites", "UMassCalRelative", "Relative Uncertainty in mass calorific value", 0, false, new UTFactor(), FactorUnits.PerCent);
            
        }

        protected override void InitConstants()
        {

        }

        protected override void InitIntermediates()
        {

        }

        /// <summary>
        /// Registers three single-stream groups backed by BlockCalculations rows 0 to 2. In each
        /// row, index 3 is the value, 2 the combined standard uncertainty, 0 the expanded absolute
        /// uncertainty and 1 the expanded relative uncertainty. Each delegate re-runs the whole
        /// calculation when it is evaluated.
        /// </summary>
        protected override void InitOutputs()
        {
            _outputValuesWithUncertainties.Add(
            new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassFlow", "Mass flow rate",
                    () => BlockCalculations()[0][3], true, new UTMassPerTime(), MassPerTimeUnits.gPers),

                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassStdAbsUnc", "Mass",
                    () => BlockCalculations()[0][2], true, new UTMassPerTime(), MassPerTimeUnits.gPers),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassExpAbsUnc", "Mass",
                    () => BlockCalculations()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.gPers),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassExpRelUnc", "Mass",
                    () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });
            _outputValuesWithUncertainties.Add(
            new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StdVolFlow", "Standard volume flow rate",
                    () => BlockCalculations()[1][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdVolStdAbsUnc", "Mass",
                    () => BlockCalculations()[1][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdVolExpAbsUnc", "Mass",
                    () => BlockCalculations()[1][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdVolExpRelUnc", "Mass",
                    () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            _outputValuesWithUncertainties.Add(
             new OutputValuesWithUncertainties
             {
                 Value = AddOutput("Outputs", "EnergyFlow", "Energy flow rate",
                     () => BlockCalculations()[2][3], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),
                 AbsoluteUncertaintyStandard = AddOutput("Outputs", "EnergyStdAbsUnc", "Mass",
                     () => BlockCalculations()[2][2], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),

                 AbsoluteUncertaintyExpanded = AddOutput("Outputs", "EnergyExpAbsUnc", "Mass",
                     () => BlockCalculations()[2][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),

                 RelativeUncertaintyExpanded = AddOutput("Outputs", "EnergyExpRelUnc", "Mass",
                     () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)
             });


            // The multiple-meter groups take index 0 as the total value over NM meters, 1 as the
            // expanded absolute uncertainty and 2 as the relative uncertainty of the matching
            // MultipleMeterCalculation row. They have no standard-uncertainty entry.
            _outputValuesWithUncertainties.Add(
            new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeterOutput,

                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassStdAbsUncMM", "Mass",
                    () => MultipleMeterCalculation()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.gPers),

                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpAbsUncMM", "Mass",
                    () => MultipleMeterCalculation()[0][1], true, new UTMassPerTime(), MassPerTimeUnits.gPers),

                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpRelUncMM", "Mass",
                    () => MultipleMeterCalculation()[0][2], true, new UTFactor(), FactorUnits.PerCent)

            });


            _outputValuesWithUncertainties.Add(
            new OutputValuesWithUncertainties
            {
                OutputType = OutputType.MultipleMeterOutput,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolStdAbsUncMM", "Mass",
                    () => MultipleMeterCalculation()[1][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),

                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolExpAbsUncMM", "Mass",
                    () => MultipleMeterCalculation()[1][1], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),

                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolExpRelUncMM", "Mass",
                    () => MultipleMeterCalculation()[1][2], true, new UTFactor(), FactorUnits.PerCent)

            });

            _outputValuesWithUncertainties.Add(
             new OutputValuesWithUncertainties
             {
                 OutputType = OutputType.MultipleMeterOutput,

                 Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyStdAbsUncMM", "Mass",
                     () => MultipleMeterCalculation()[2][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),

                 AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyExpAbsUncMM", "Mass",
                     () => MultipleMeterCalculation()[2][1], true, new UTEnergyPerTime(), EnergyPerTimeUnits.KJpers),

                 RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyExpRelUncMM", "Mass", 
                     () => MultipleMeterCalculation()[2][2], true, new UTFactor(), FactorUnits.PerCent)
             });

        }

        /// <summary>
        /// Links options to what they activate. The user-entered Cd option enables Cd and U_Cdin,
        /// parallel streams enables the correlation group, user-entered correlation enables its
        /// eight coefficients, and each user-entered diameter option enables its own uncertainty
        /// input.
        /// </summary>
        protected override void InitActivations()
        {
            var o_v_CdOptnGp_UserEntOptn = GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn");
            o_v_CdOptnGp_UserEntOptn.Activates(GetInput("Cd"));
            o_v_CdOptnGp_UserEntOptn.Activates(GetInput("U_Cdin"));

            var o_v_MultipleMeterGp = GetOptionGroup("StationUnc").GetOption("ParallelStreams");
            o_v_MultipleMeterGp.Activates(GetOptionGroup("CorrelationCoeff"));

            var o_v_CorrelationCoeff_UserEntered = GetOptionGroup("CorrelationCoeff").GetOption("UserEntered");
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("UdisCoeff"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("Uexpans"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("UorificeTD"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("Udiameter"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("Upressure"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("Udensity"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("Udrift"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("Ucomp"));

            var o_v_PipeDiaUncO_UD_UserEntered = GetOptionGroup("PipeDiaUncO_UD").GetOption("UserEntered");
            o_v_PipeDiaUncO_UD_UserEntered.Activates(GetInput("PipeU_Du"));

            var o_v_PipeDiaUncO_Ud_UserEntered = GetOptionGroup("PipeDiaUncO_Ud").GetOption("UserEntered");
            o_v_PipeDiaUncO_Ud_UserEntered.Activates(GetInput("PipeUdu"));
        }


        #region "Calculations"

        /// <summary>
        /// Runs the whole single-stream calculation and returns twelve arrays. Rows 0 to 2 hold
        /// {expanded absolute, expanded relative, combined standard, value} for mass, standard
        /// volume and energy flow. Rows 3 to 5 hold the mass budget (uncertainties, divisors,
        /// sensitivities), rows 6 to 8 the standard-volume budget and rows 9 to 11 the energy
        /// budget. As a side effect it replaces m_unc1, PD_Div1 and c1.
        /// </summary>
        private Double[][] BlockCalculations()
        {
            // The C281 results arrive in the order qm, qs, qe, expansibility, beta, Cd, ReD.
            var reusults = GetC281Outputs();
            var qm = reusults[0];
            var qs = reusults[1];
            var qe = reusults[2];
            var E1 = reusults[3];
            var B1 = reusults[4];
            var cd = reusults[5];

            // D holds the throat diameter and Du the pipe diameter, the pair passed to
            // Fun_dia_UDU.
            var D = (double)GetInput("VenturiDia").InputUnit;
            var Du = (double)GetInput("PipeDia").InputUnit;
            // Sum of the three additional discharge-coefficient percentages. With all three at
            // their default of 0 it adds nothing.
            var UCd = (double)GetInput("StrLengths").InputUnit + (double)GetInput("PipeCircle").InputUnit +
                      (double)GetInput("Alignment").InputUnit;

            // 0 means user entered, 1 as cast, 2 rough-welded, 3 machined and 4 nozzle. Fun_UCd
            // and Fun_dia_UDU both take this code.
            var Cd_opion = 0;
            if (GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn").BoolValue)
            {
                Cd_opion = 1;
            }
            else if (GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn").BoolValue)
            {
                Cd_opion = 2;
            }
            else if (GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn").BoolValue)
            {
                Cd_opion = 3;
            }
            else if (GetOptionGroup("o_v_CdOptnGp").GetOption("nozzleOptn").BoolValue)
            {
                Cd_opion = 4;
            }

            // 0 selects the 1991 standard and 1 selects 2003.
            var Std_year = 0;
            if (GetOptionGroup("YearStandard").GetOption("2003Optn").BoolValue)
            {
                Std_year = 1;
            }

            // Cd and beta here are the values C281 computed, so the absolute uncertainty scales
            // with the coefficient C281 used.
            var U_Cd = Fun_UCd(cd, UCd, (double)GetInput("U_Cdin").InputUnit, B1, Cd_opion);
            // Only the ratio of differential pressure to pressure enters, so both must be in the
            // same unit.
            var U_e = Fun_U_e((double)GetInput("Pressure").InputUnit, (double)GetInput("DiffPressure").InputUnit, E1, B1);
            // User-entered diameter uncertainties. They are overwritten below when the
            // standard-default option is chosen.
            var Uadd_d = (double)GetInput("PipeUdu").InputUnit;
            var Uadd_D = (double)GetInput("PipeU_Du").InputUnit;

            if (GetOptionGroup("PipeDiaUncO_Ud").GetOption("StandDefault").BoolValue)
            {
                // Fun_dia_UDU returns the throat uncertainty at [0] and the pipe uncertainty at
                // [1]. It is called separately for each group so that either one can be defaulted
                // on its own.
                var res_dia_UDU = CommonFunctions.Fun_dia_UDU(D, Du, Std_year, Cd_opion);
                Uadd_d = res_dia_UDU[0];
            }

            if (GetOptionGroup("PipeDiaUncO_UD").GetOption("StandDefault").BoolValue)
            {
                var res_dia_UDU = CommonFunctions.Fun_dia_UDU(D, Du, Std_year, Cd_opion);
                Uadd_D = res_dia_UDU[1];
            }

            // Drift and computation fractions times qm, which gives absolute uncertainties in qm's
            // unit.
            var U_Den_drift = (double)GetInput("Drift").InputUnit * qm;
            var U_Den_comp = (double)GetInput("Computation").InputUnit * qm;

             // The order must match Sens_qm, MRC and the budget table rows. The diameter
             // uncertainties are multiplied by 1000 to pair with the 1000·d and 1000·D divisors in
             // Sens_qm. The differential-pressure uncertainty is read explicitly in mbar.
             m_unc1 = new double[]
                {
                    U_Cd, U_e, Uadd_d*1000, Uadd_D*1000, GetInput("UDiffPress").InputUnit[PressureUUnits.mbar],(double)GetInput("UDensity").InputUnit,U_Den_comp,U_Den_drift
                };
           // Every component is treated as an expanded uncertainty with coverage 2.
           PD_Div1 = new double[]
                {
                    2, 2, 2, 2, 2, 2, 2, 2
                };
             // The sensitivities use the differential pressure, density and diameter inputs, but
             // beta, Cd and expansibility from C281.
             c1 = Sens_qm(qm, (double)GetInput("DiffPressure").InputUnit, (double)GetInput("Density").InputUnit, (double)GetInput("PipeDia").InputUnit, (double)GetInput("VenturiDia").InputUnit,B1, cd, E1);


            // Following the output mapping, [0] is the expanded absolute, [1] the expanded
            // relative and [2] the combined standard uncertainty of qm.
            var ComUnc = CommonFunctions.Fun_Comb_Unc(this.m_unc1, this.PD_Div1, this.c1, qm, (double)kfactor.InputUnit);

            // The expanded qm uncertainty goes back in with divisor k, which recovers its standard
            // value; for example, 0.4 with k = 2 gives 0.2. It is paired with the standard-density
            // uncertainty and divisor k006, and qs is C281's standard volume flow.
            var m_unc2 = new[] { ComUnc[0], (double)GetInput("UStdDensity").InputUnit };
            var m_PD_Div2 = new[] { (double)kfactor.InputUnit, this.k006 };
            var Sens_qs1 = Sens_qs(qm, (double)GetInput("StdDensity").InputUnit);
            var ComUnc_1 = CommonFunctions.Fun_Comb_Unc(m_unc2, m_PD_Div2, Sens_qs1, qs, (double)kfactor.InputUnit);

            double qe1;
            double[] m_unc3, m_PD_Div3, Sens_qe1;

            // On the volume basis, qe = qs × CVvol and the budget propagates qs's uncertainty. On
            // the mass basis, qe = qm × CVmass and the budget propagates qm's. Each CV uncertainty
            // and sensitivity is read in an explicit unit.
            if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
            {
                qe1 = qs*(double)GetInput("CVvol").InputUnit;
                m_unc3 = new[] { ComUnc_1[0], GetInput("UVolCal").InputUnit[EnergyPerVolumeUnits.KJperm3] };
                m_PD_Div3 = new[] { (double)kfactor.InputUnit, this.k008 };
                Sens_qe1 = Sens_qe(qs, GetInput("CVvol").InputUnit[EnergyPerVolumeUnits.KJperm3]);
            }
            else
            {
                
                qe1 = qm*(double)GetInput("CVmass").InputUnit;
                m_unc3 = new[] { ComUnc[0],  GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg] };
                m_PD_Div3 = new[] { (double)kfactor.InputUnit, this.k008 };
                Sens_qe1 = Sens_qe(qm, GetInput("CVmass").InputUnit[EnergyPerMassUnits.MJperKg]);
            }
            // The measurand passed is qe1/1000. The results are scaled back by 1e6 for the
            // absolute figures and by 1000 for the relative one, while qe1 itself is returned
            // unscaled as the value.
            var ComUnc_2 = CommonFunctions.Fun_Comb_Unc(m_unc3, m_PD_Div3, Sens_qe1, qe1/1000, (double)kfactor.InputUnit);
            

            return new[] { new[]
                {
               ComUnc[0],ComUnc[1],ComUnc[2], qm
            },
                new[] { 
                    ComUnc_1[0],ComUnc_1[1],ComUnc_1[2], qs
                }, new[] { ComUnc_2[0]*1000000,ComUnc_2[1]*1000,ComUnc_2[2]*1000000, qe1 }
                ,(m_unc1)
                ,this.PD_Div1
                ,this.c1
                ,m_unc2
                ,m_PD_Div2
                ,Sens_qs1
                ,m_unc3
                ,m_PD_Div3
                ,Sens_qe1
        };

        }

        /// <summary>
        /// Returns eight correlation coefficients between parallel meters, one per component in
        /// m_unc1 order. In Multi_Met, 1 adds a component linearly across meters and 0 adds it in
        /// quadrature. The defaults apply unless the user-entered option is chosen, in which case
        /// all eight come from the inputs.
        /// </summary>
        private double[] MRC()
        {
            var mrc = new[] {1.0, 1, 0, 0, 0, 1, 0, 0.5};
            if (GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").BoolValue)
            {
                mrc[0] = (double) GetInput("UdisCoeff").InputUnit;
                mrc[1] = (double) GetInput("Uexpans").InputUnit;
                mrc[2] = (double) GetInput("UorificeTD").InputUnit;
                mrc[3] = (double) GetInput("Udiameter").InputUnit;
                mrc[4] = (double) GetInput("Upressure").InputUnit;
                mrc[5] = (double) GetInput("Udensity").InputUnit;
                mrc[6] = (double) GetInput("Ucomp").InputUnit;
                mrc[7] = (double) GetInput("Udrift").InputUnit;
            }
            return mrc;
        }

        /// <summary>
        /// Scales the single-meter result to NM parallel meters. The mass flow is the MassFlow
        /// output times NM, and its uncertainty comes from Multi_Met using the stored budget arrays
        /// and MRC. Standard volume and energy values are then derived by division and
        /// multiplication, with relative uncertainties combined by root-sum-square. It returns
        /// three rows, each {value, expanded absolute, relative}.
        /// </summary>
        private double[][] MultipleMeterCalculation()
        {
            // m_unc1, PD_Div1 and c1 must already hold a BlockCalculations result. While they are
            // still the initial zeros, Multi_Met returns zero uncertainty.
            var QmValue = (double) GetOutput("MassFlow").OutputUnit;
            var StdDensityRele = (double) GetInput("StdDensity").InputUnit;
            var StdDensityRelativeUnc = (double) GetInput("URelativeStdDensity").InputUnit;
            
            var UVolCal = (double) GetInput("CVvol").InputUnit;
            var UVolCalRelativeUnc = (double) GetInput("UVolCalRelative").InputUnit;

            var UMassCal = (double) GetInput("CVmass").InputUnit;
            var UMassCalRelativeUnc = (double) GetInput("UMassCalRelative").InputUnit;
            
            // Coverage here is fixed at 2, independent of the KFactor input.
            var k = 2.0;
            var NM = (double) GetInput("NM").InputUnit;
            // The measurand is the total flow of all meters; for example, 3 per meter × 2 meters
            // gives 6.
            QmValue = QmValue*NM;
            // res[0] is the expanded absolute uncertainty, res[1] that value relative to QmValue,
            // and res[2] the combined standard uncertainty, held in the local mrc.
            var res = this.Multi_Met(k, NM, this.m_unc1, this.PD_Div1, this.c1, this.MRC(), QmValue);
            var mrc = res[2];
            var MFunit = res[0];
            var MRUnit = res[1];

            // qs = qm/ps, so the relative uncertainties add in quadrature. For example, 0.004 and
            // 0.003 give √(0.000016 + 0.000009) = 0.005.
            var QsValue = QmValue/StdDensityRele;
            var QsRUnc = Math.Sqrt(Math.Pow(MRUnit, 2) + Math.Pow(StdDensityRelativeUnc, 2));
            var QsunitUnc = QsValue*QsRUnc;

            double NetEValue = 0, NetERUnc = 0, NetEunitUnc = 0;
            // The volume basis chains from QsRUnc, and the mass basis chains directly from MRUnit,
            // mirroring the branch in BlockCalculations.
            if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue)
            {
                NetEValue = QsValue*UVolCal;
                NetERUnc = Math.Sqrt(Math.Pow(QsRUnc, 2) + Math.Pow(UVolCalRelativeUnc, 2));
                NetEunitUnc = NetEValue*NetERUnc;
            }
            else
            {
               NetEValue = QmValue * UMassCal;
               NetERUnc = Math.Sqrt(Math.Pow(MRUnit, 2) + Math.Pow(UMassCalRelativeUnc, 2));
               NetEunitUnc = NetEValue * NetERUnc;
            }
            return new[]
            {
                new[] { QmValue, MFunit, MRUnit},
                new[] { QsValue, QsunitUnc, QsRUnc },
                new[] { NetEValue, NetEunitUnc, NetERUnc }
            };
        }

        /// <summary>
        /// Combined uncertainty of NM identical meters whose components are correlated with
        /// coefficient MRC[i]. munc, PD_Div, c and MRC are read index for index, so the last three
        /// need at least munc.Length entries. It returns {expanded, expanded ÷ measurand, combined
        /// standard}.
        /// </summary>
        double[] Multi_Met(double k, double NM, double[] munc, double[] PD_Div, double[] c, double[] MRC,double measurerand)
        {
            var m = munc.Length;
            var munc1 = new double[m];

            for (int s = 0; s < m; s++)
            {
                // Turns each quoted uncertainty into a standard uncertainty.
                munc1[s] = munc[s] / PD_Div[s];
            }

            double _qm_comb, mFunit, mRUnit;

            double z = 0;
            for (int i = 0; i < munc1.Length; i++)
            {
                // The term simplifies to (c·u)²·(NM + r·NM·(NM − 1)). With NM = 2 and c·u = 3, r =
                // 0 adds 18, r = 1 adds 36 and r = 0.5 adds 27.
                z = z + NM * Math.Pow(c[i] * munc1[i], 2) + MRC[i] * (Math.Pow(NM * c[i] * munc1[i], 2) - NM * (Math.Pow(c[i] * munc1[i], 2)));
            }

            _qm_comb = Math.Sqrt(z);
            mFunit = k * _qm_comb;
            // A zero measurand makes the relative result infinite or NaN under IEEE double
            // arithmetic.
            mRUnit = mFunit / measurerand;

            return new[] { mFunit, mRUnit, _qm_comb };
        }


         /// <summary>
         /// Builds the results table from the three single-stream outputs, converting for display
         /// to kg/s, m3/h and MJ/s. The coverage factor goes in column 5.
         /// </summary>
         private void UpdateOutputTable()
        {
            var table = CommonFunctions.CreateOutputTableAndColumns();
            var DisplayUnit = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);

            DataRow dr = table.NewRow();
            dr[0] = "qm";
            dr[1] = "Mass flow rate";
            dr[2] = string.Format("{0} {1}", GetOutput("MassFlow").OutputUnit[MassPerTimeUnits.KgPers], DisplayUnit);
            dr[3] = string.Format("{0} {1}", GetOutput("MassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPers], DisplayUnit);
            dr[4] = "Normal";
            dr[5] = (double) kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPers], DisplayUnit);
            dr[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(dr);


            DisplayUnit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);
            dr = table.NewRow();
            dr[0] = "qs";
            dr[1] = "Standard volume flow rate";
            dr[2] = string.Format("{0} {1}", GetOutput("StdVolFlow").OutputUnit[StandardVolumePerTimeUnits.m3perhr], DisplayUnit);
            dr[3] = string.Format("{0} {1}", GetOutput("StdVolStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], DisplayUnit);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", GetOutput("StdVolExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], DisplayUnit);
            dr[7] = GetOutput("StdVolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(dr);

            DisplayUnit = EnumHelper.GetDescription(EnergyPerTimeUnits.MJpers);
            dr = table.NewRow();
            dr[0] = "qe";
            dr[1] = "Energy flow rate";
            dr[2] = string.Format("{0} {1}", GetOutput("EnergyFlow").OutputUnit[EnergyPerTimeUnits.MJpers], DisplayUnit);
            dr[3] = string.Format("{0} {1}", GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers], DisplayUnit);
            dr[4] = "Normal";
            dr[5] = (double)kfactor.InputUnit;
            dr[6] = string.Format("{0} {1}", GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJpers], DisplayUnit);
            dr[7] = GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(dr);

            OutputTable = table;
        }

        private double[] GetC281Outputs()
        {
            // Copies each selected radio option into C281 by id. If no option in a group is
            // selected, FirstOrDefault returns null and the Id access throws.
            var o_YearStandard = GetOptionGroup("YearStandard").Options.Where(x => x.BoolValue).FirstOrDefault();
            c281.GetOptionGroup("o_StdOptnGp").GetOption(o_YearStandard.Id).Value = true;

            var o_v_CdOptnGp = GetOptionGroup("o_v_CdOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c281.GetOptionGroup("o_v_CdOptnGp").GetOption(o_v_CdOptnGp.Id).Value = true;

            var o_TempOptnGp = GetOptionGroup("Temperature").Options.Where(x => x.BoolValue).FirstOrDefault();
            c281.GetOptionGroup("o_TempOptnGp").GetOption(o_TempOptnGp.Id).Value = true;

            // Input values are passed as plain doubles. Both T1Input and T3Input receive the
            // single Temperature input.
            c281.GetInput("CdInput").Value = (double)GetInput("Cd").InputUnit;
            c281.GetInput("DuInput").Value = (double)GetInput("PipeDia").InputUnit;
            c281.GetInput("alphaDInput").Value = (double)GetInput("PipeTempCo").InputUnit;
            c281.GetInput("TDcInput").Value = (double)GetInput("PipeCalTemp").InputUnit;
            c281.GetInput("duInput").Value = (double)GetInput("VenturiDia").InputUnit;
            c281.GetInput("alphadInput").Value = (double)GetInput("VenturiTempCo").InputUnit;
            c281.GetInput("TdcInput").Value = (double)GetInput("VenturiCalTemp").InputUnit;
            c281.GetInput("T1Input").Value = (double)GetInput("Temperature").InputUnit;
            c281.GetInput("T3Input").Value = (double)GetInput("Temperature").InputUnit;
            c281.GetInput("P1Input").Value = (double)GetInput("Pressure").InputUnit;
            c281.GetInput("deltaPInput").Value = (double)GetInput("DiffPressure").InputUnit;
            c281.GetInput("rhoInput").Value = (double)GetInput("Density").InputUnit;
            c281.GetInput("StandardDen").Value = (double)GetInput("StdDensity").InputUnit;
            c281.GetInput("CVvolInput").Value = (double)GetInput("CVvol").InputUnit; //input calorifice value volumn
            c281.GetInput("CVmassInput").Value = (double)GetInput("CVmass").InputUnit; //input calorifice value Mass
            c281.GetInput("kInput").Value = (double)GetInput("k").InputUnit;
            c281.GetInput("u1Input").Value = (double)GetInput("u1").InputUnit;

            // The returned order (qm, qs, qe, E1, beta, Cd, ReD) is the one BlockCalculations
            // indexes into.
            return new[] { (double)c281.GetOutput("C271qm").OutputUnit, (double)c281.GetOutput("C261QsOutput").OutputUnit, (double)c281.GetOutput("C261QeOutput").OutputUnit
                , (double)c281.GetIntermediate("C271E1").OutputUnit, (double)c281.GetIntermediate("C271Beta").OutputUnit
                , (double)c281.GetIntermediate("C271Cd").OutputUnit, (double)c281.GetIntermediate("C271ReD").OutputUnit
            };
       }

             /// <summary>
             /// Expansibility factor for a venturi, from isentropic exponent k, pressure ratio τ =
             /// (p1 − Δp)/p1 and beta. For example, p1 = 50 and Δp = 10 give τ = 0.8. Δp = 0 gives
             /// τ = 1 and a 0/0 NaN, and k = 1 divides by zero.
             /// </summary>
             private static double Calc_Ev(double k,double deltaP, double p1,double beta)
             {
                 double _calc_ev;
                 double x1 = (p1 - deltaP) / p1;
                 _calc_ev = Math.Sqrt(k * Math.Pow(x1, 2 / k) / (k - 1) * 
                     (1 - Math.Pow(beta,4)) / (1 - Math.Pow(beta, 4) * Math.Pow(x1, 2 / k)) * 
                     (1 - Math.Pow(x1, (k - 1) / k)) / (1 - x1));
                 return _calc_ev;
             }

             /// <summary>
             /// Absolute discharge-coefficient uncertainty. A base fraction is chosen by venturi
             /// type and added to U_Cdadd, then the sum is multiplied by Cd. For the nozzle, beta =
             /// 0.6 gives β⁴ = 0.1296 and (1.2 + 0.1944)/100 = 0.013944. U_Cdin and U_Cdadd are
             /// added directly, so they must be in the same fractional form.
             /// </summary>
             private static double Fun_UCd(double Cd, double U_Cdadd, double U_Cdin,double beta,int Cd_opion)
             {
                double u_Cd,U_Cd;
             if (Cd_opion==1)
             {
                 u_Cd=0.007;   
             }
             else if (Cd_opion==2)
             {
                 u_Cd=0.015;
             }
             else if (Cd_opion==3)
             {
                 u_Cd=0.010;
             }
             else if (Cd_opion==4)
             {
                 u_Cd=(1.2+1.5*Math.Pow(beta,4))/100;
             }
             else
             {
                 // Code 0, or any value outside 1 to 4, falls back to the user-entered
                 // uncertainty.
                 u_Cd=U_Cdin;                
             }
             U_Cd = (u_Cd + U_Cdadd) * Cd;
             return U_Cd;
             }

             /// <summary>
             /// Absolute expansibility uncertainty (0.04 + β⁸)·(Δp/p)·ε. With β = 0.6 (β⁸ ≈ 0.0168)
             /// and Δp/p = 0.2, it is about 0.01136·ε.
             /// </summary>
             private static double Fun_U_e(double P ,double diffPress,double e,double B)
             {
             double U_e;
             U_e = (0.04 + Math.Pow(B,8))*(diffPress/P * e);
             return U_e;
             }

        /// <summary>
        /// Partial derivatives of qm, which is proportional to Cd·ε·d²·√(Δp·ρ)/√(1 − β⁴), in m_unc1
        /// order. Cd and ε give qm/Cd and qm/ε, density gives qm/(2ρ), and the throat and pipe
        /// terms are the magnitudes 2/(d(1 − β⁴)) and 2β⁴/(D(1 − β⁴)) times qm. The 1000 divisors
        /// match the ×1000 diameter uncertainties, and β = 1 divides by zero.
        /// </summary>
        private static double[] Sens_qm(double qm, double dP, double p,double D, double d, double B, double Cd, double e)
        {
            // The 0.02·dP divisor rescales the half-power Δp sensitivity qm/(2·Δp) to the
            // mbar-based pressure uncertainty. Computation and drift are already in qm units, so
            // their sensitivity is 1.
            var SensArr = new[]{qm/Cd, qm/e,qm/(1000*d)*(2/(1-Math.Pow(B,4))),qm/(1000*D)*(2*Math.Pow(B,4)/(1-Math.Pow(B,4)))
                ,qm/(0.02*dP),qm/(2*p),1,1};

            return SensArr;
        }

        /// <summary>
        /// Magnitudes of the derivatives of qs = qm/ps with respect to qm and ps.
        /// </summary>
        private static double[] Sens_qs(double qm,double ps)
        {
            var SensArr = new [] { 1 / ps,qm/(Math.Pow(ps,2)) };

            return SensArr;
        }

        /// <summary>
        /// Derivatives of a product flow × calorific value. The mass basis passes qm and CVmass
        /// through these same parameters.
        /// </summary>
        private static double[] Sens_qe(double qs, double CVvol)
        {
            var SensArr = new [] {CVvol, qs};

            return SensArr;
        }

        #endregion

        #region Constant varaiables

        #region "Const"

        /// <summary>
        /// Title, revision and modification-date string read by the constructor.
        /// </summary>
        public const string CalcTitle = "Gas Venturi Flow Rate";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "15/07/2016";

        #endregion
        #endregion
    }
}
