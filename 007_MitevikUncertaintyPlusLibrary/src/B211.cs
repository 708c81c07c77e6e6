/*
 * Builds uncertainty budgets for a gas turbine meter: one for volume flow and three for quantities
 * derived from it by multiplying flow by VCF, density or ECF. Inputs are registered by name in
 * InitInputs. BlockCalculations reads them, scales each percentage by the flow rate and combines
 * the terms with CommonFunctions.Fun_Comb_Unc. It returns one jagged array, which UpdateInputTable
 * turns into four report tables published through InputTables. The constructor registers both
 * update methods and runs them once; the three k-factor setters store divisors that only later
 * rebuilds pick up.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	/// Uncertainty Calculation component
	/// </summary>
	public class B211 : UncertaintyCalculation
	{
		/// <summary>
		/// The constructor copies these constants into the base-class metadata. It parses the
		/// modification stamp with a fixed en-GB culture so day and month are read the same
		/// whatever the machine locale.
		/// </summary>
		public const string CalcTitle = "Gas Turbine Meter";
		public const int CalcRevision = 1;
		public const string CalcLastModified = "18/08/2015";

		#region attributes
		/// <summary>
		/// Input value for the calculation
		/// </summary>
		private Input kfactor;
		#endregion

        #region attributes
        /// <summary>
        /// Divisors for the supplied ECF, VCF and density uncertainties in the second to fourth
        /// budgets. Each stays at the double default of zero until its property setter is called.
        /// </summary>
        private double ecfKfactor;
        private double vcfKfactor;
        private double densityKfactor;
        #endregion

        #region methods
        /// <summary>
        /// Constructor. Create and instantiate options, inputs, constants and intermediates for the calculation
        /// </summary>
        public B211()
		{
			this.UncertaintyRef = this.GetType().Name;
			this.Title = CalcTitle;
			this.Revision = CalcRevision;
			this.LastModified = DateTime.Parse(CalcLastModified,new System.Globalization.CultureInfo("en-GB", false));

			// Uncertainty tables assignment
			this.UpdateInputTablesMethod = new Action(UpdateInputTable);
			this.UpdateOutputTableMetod = new Action(UpdateOutputTable);
			// Running both builds here means the tables exist as soon as the object is created.
			// BlockCalculations looks inputs up by name, so they must already be registered by
			// this point, and the three k-factor fields are still zero at this moment.
			this.UpdateInputTable();
			this.UpdateOutputTable();
        }

        /// <summary>
        /// Initialise and instantiate option groups for the calculation
        /// </summary>
        protected override void InitOptionGroups()
		{
		}

		/// <summary>
		/// Initialise and instantiate inputs for the calculation
		/// </summary>
		protected override void InitInputs()
		{
			// The reference is kept so BlockCalculations can read the coverage factor directly. It
			// is used as the Fun_Comb_Unc coverage factor and as the divisor for the flow term in
			// the derived budgets.
			this.kfactor = this.AddInput("Inputs", "KFactor", "Coverage factor (k)",
				2.0, false, new UTScalar(), ScalarUnits.Scalar);

			// Flow rate is the base quantity: every Uncertainty Parameters percentage is
			// multiplied by it, and each derived nominal value is this rate times Density, VCF or
			// ECF.
			this.AddInput("Inputs", "qv", "Volume flow rate",
				1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
			this.AddInput("Uncertainty Parameters", "Calref", "Calibration reference",
				0.1, false, new UTFactor(), FactorUnits.PerCent);
			this.AddInput("Uncertainty Parameters", "Lin", "Linearity",
				0.04, false, new UTFactor(), FactorUnits.PerCent);
			this.AddInput("Uncertainty Parameters", "Drift",
				0.02, false, new UTFactor(), FactorUnits.PerCent);
			this.AddInput("Uncertainty Parameters", "Comp", "Computation",
				0.001, false, new UTFactor(), FactorUnits.PerCent);
			this.AddInput("Uncertainty Parameters", "Rep", "Repeatability",
				0.1, false, new UTFactor(), FactorUnits.PerCent);
			this.AddInput("Uncertainty Parameters", "Inst", "Installation effects",
				0.1, false, new UTFactor(), FactorUnits.PerCent);
			// These six inputs default to zero, so until they are set the derived nominal values
			// are zero, and so are the sensitivities of the flow term.
			this.AddInput("Inputs", "Density",
				0.0, true, new UTDensity(), DensityUnits.Kgperm3).Description =
				"** Will come from B005 **";
			this.AddInput("Inputs", "U_Density", "Uncertainty in line density",
				0.0, true, new UTDensity(), DensityUnits.Kgperm3).Description =
				"** Will come from B005 **";
			this.AddInput("Inputs", "VCF",
				0.0, true, new UTScalar(), ScalarUnits.Scalar).Description =
				"** Will come from B007 **";
			this.AddInput("Inputs", "U_VCF", "Uncertainty in VCF",
				0.0, true, new UTScalar(), ScalarUnits.Scalar).Description =
				"** Will come from B007 **";
			this.AddInput("Inputs", "ECF",
				0.0, true, new UTScalar(), ScalarUnits.Scalar).Description =
				"** Will come from B010 **";
			this.AddInput("Inputs", "U_ECF", "Uncertainty in ECF",
				0.0, true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.KWHrperm3).Description =
				"** Will come from B010 **";
			
		}

		/// <summary>
		/// Initialise and instantiate constants for the calculation
		/// </summary>
		protected override void InitConstants()
		{
		}

		/// <summary>
		/// Initialise and instantiate intermediates for the calculation
		/// </summary>
		protected override void InitIntermediates()
		{
		}

		/// <summary>
		/// Initialise and instantiate outputs for the calculation
		/// </summary>
		protected override void InitOutputs()
		{
		}

		/// <summary>
		/// Initialise and instantiate activations for the calculation
		/// </summary>
		protected override void InitActivations()
		{
		}

		#endregion

		#region private methods



		/// <summary>
		/// Returns sixteen arrays. Indices 0 to 3 are the combined results for flow, VCF-corrected
		/// flow, density-based flow and ECF-based flow; the last three also carry their nominal
		/// value as element 3. Indices 4 to 15 are the ui, vi, ci triples of the four budgets in
		/// that order.
		/// </summary>
		private double[][] BlockCalculations()
		{



			double qv = (double)this.GetInput("qv").InputUnit;
			double calref = qv * (double)this.GetInput("Calref").InputUnit;
			double lin = qv * (double)this.GetInput("Lin").InputUnit;
			double drift = qv * (double)this.GetInput("Drift").InputUnit;
			double comp = qv * (double)this.GetInput("Comp").InputUnit;
			double rep = qv * (double)this.GetInput("Rep").InputUnit;
			double inst = qv * (double)this.GetInput("Inst").InputUnit;
			// Each term is an absolute uncertainty in flow units. For example, a factor value f
			// with qv 1000 gives 1000·f.
			double[] ui = { calref, lin, drift, comp, rep, inst };
			// Divisors turning each term into a standard uncertainty: 2 for the drift and
			// installation terms' neighbours, √3 at indices 2 and 5. For example, 0.1 divided by
			// √3 gives about 0.0577.
			double[] vi = {2.0,2.0,System.Math.Sqrt(3.0),2.0,2.0,System.Math.Sqrt(3.0)};
			double[] ci = { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 };
			// All sensitivities are 1, so each term adds ui/vi. Only element 0 of the result is
			// carried into the derived budgets.
			double[] unc1 = CommonFunctions.Fun_Comb_Unc(ui, vi, ci, qv, (double)this.kfactor.InputUnit);

			// Sensitivities follow the product rule for qv·VCF: the flow term is weighted by VCF
			// and the VCF term by qv. For example, qv 1000 and VCF 0.98 give ci = {0.98, 1000}.
			double vcf = qv * (double)this.GetInput("VCF").InputUnit;
			double[] ui2 = { unc1[0], (double)this.GetInput("U_VCF").InputUnit };
			double[] vi2 = { (double)this.kfactor.InputUnit, this.vcfKfactor };
			double[] ci2 = { (double)this.GetInput("VCF").InputUnit, qv };
			double[] unc2 = CommonFunctions.Fun_Comb_Unc(ui2, vi2, ci2, vcf, (double)this.kfactor.InputUnit);

			double density = qv * (double)this.GetInput("Density").InputUnit;
			double[] ui3 = { unc1[0], (double)this.GetInput("U_Density").InputUnit };
			double[] vi3 = { (double)this.kfactor.InputUnit, this.densityKfactor };
			double[] ci3 = { (double)this.GetInput("Density").InputUnit, qv };
			double[] unc3 = CommonFunctions.Fun_Comb_Unc(ui3, vi3, ci3, density, (double)this.kfactor.InputUnit);

			double ecf = qv * (double)this.GetInput("ECF").InputUnit;
			double[] ui4 = { unc1[0], (double)this.GetInput("U_ECF").InputUnit };
			double[] vi4 = { (double)this.kfactor.InputUnit, this.ecfKfactor };
			double[] ci4 = { (double)this.GetInput("ECF").InputUnit, qv };
			double[] unc4 = CommonFunctions.Fun_Comb_Unc(ui4, vi4, ci4, ecf, (double)this.kfactor.InputUnit);

			// Consumers read this array by fixed index, so the order here must match
			// UpdateInputTable.
			return new double[][]{new double[]{unc1[0],unc1[1],unc1[2]},
			new double[]{unc2[0],unc2[1],unc2[2],vcf},
			new double[]{unc3[0],unc3[1],unc3[2],density},
			new double[]{unc4[0],unc4[1],unc4[2],ecf},
			ui,vi,ci,ui2,vi2,ci2,ui3,vi3,ci3,ui4,vi4,ci4};
		}
		/// <summary>
		/// Create and update the input table for output reporting
		/// </summary>
		private void UpdateInputTable()
		{
			DataTable table1 = CommonFunctions.CreateInputTableAndColumns();
			DataTable table2 = CommonFunctions.CreateInputTableAndColumns();
			DataTable table3 = CommonFunctions.CreateInputTableAndColumns();
			DataTable table4 = CommonFunctions.CreateInputTableAndColumns();
			// Recomputed on every rebuild, so the tables reflect the current input values.
			double[][] blockCalcArray = this.BlockCalculations();

			double vUnc = 0;

			// Indices 4 to 6 hold the volume flow contributions (ui, vi, ci); indices 0 to 3 hold
			// the combined results and are not read here. The index layout must match the return
			// order in BlockCalculations.
			double[] ui = blockCalcArray[4];
			double[] vi = blockCalcArray[5];
			double[] ci = blockCalcArray[6];
			
			// Each row holds symbol, description, ui, distribution, divisor, ui/vi, ci and the
			// contribution ui/vi·ci in columns 0 to 7.
			DataRow dr = table1.NewRow();
			dr[0] = "U(cal)"; dr[1] = "Calibration"; dr[2] = ui[0];
			dr[3] = "Normal"; dr[4] = vi[0];
			dr[5] = ui[0] / vi[0]; dr[6] = ci[0]; dr[7] = ui[0] / vi[0] * ci[0];
			table1.Rows.Add(dr);
			// The running sum of squared contributions feeds the root-sum-square summary row.
			vUnc += Math.Pow(ui[0] / vi[0] * ci[0], 2);

			dr = table1.NewRow();
			dr[0] = "U(lin)"; dr[1] = "Linearity"; dr[2] = ui[1];
			dr[3] = "Normal"; dr[4] = vi[1];
			dr[5] = ui[1] / vi[1]; dr[6] = ci[1]; dr[7] = ui[1] / vi[1] * ci[1];
			table1.Rows.Add(dr);
			vUnc += Math.Pow(ui[1] / vi[1] * ci[1], 2);

			dr = table1.NewRow();
			dr[0] = "U(drift)"; dr[1] = "Drift"; dr[2] = ui[2];
			dr[3] = "Normal"; dr[4] = vi[2];
			dr[5] = ui[2] / vi[2]; dr[6] = ci[2]; dr[7] = ui[2] / vi[2] * ci[2];
			table1.Rows.Add(dr);
			vUnc += Math.Pow(ui[2] / vi[2] * ci[2], 2);

			dr = table1.NewRow();
			dr[0] = "U(comp)"; dr[1] = "Computation"; dr[2] = ui[3];
			dr[3] = "Rectangular"; dr[4] = vi[3];
			dr[5] = ui[3] / vi[3]; dr[6] = ci[3]; dr[7] = ui[3] / vi[3] * ci[3];
			table1.Rows.Add(dr);
			vUnc += Math.Pow(ui[3] / vi[3] * ci[3], 2);

			dr = table1.NewRow();
			dr[0] = "U(rep)"; dr[1] = "Repeatability"; dr[2] = ui[4];
			dr[3] = "Rectangular"; dr[4] = vi[4];
			dr[5] = ui[4] / vi[4]; dr[6] = ci[4]; dr[7] = ui[4] / vi[4] * ci[4];
			table1.Rows.Add(dr);
			vUnc += Math.Pow(ui[4] / vi[4] * ci[4], 2);

			dr = table1.NewRow();
			dr[0] = "U(inst)"; dr[1] = "Installation effects"; dr[2] = ui[5];
			dr[3] = "Rectangular"; dr[4] = vi[5];
			dr[5] = ui[5] / vi[5]; dr[6] = ci[5]; dr[7] = ui[5] / vi[5] * ci[5];
			table1.Rows.Add(dr);
			vUnc += Math.Pow(ui[5] / vi[5] * ci[5], 2);

			// An empty separator row is followed by the summary row. For example, contributions 3
			// and 4 give √(9+16) = 5.
			dr = table1.NewRow();
			table1.Rows.Add(dr);
			dr = table1.NewRow();
			dr[6] = "√Σ(ci·ui)²"; dr[7] = Math.Sqrt(vUnc);
			table1.Rows.Add(dr);
			// Reset so the next table's sum starts from zero.
			vUnc = 0;

			ui = blockCalcArray[7];
			vi = blockCalcArray[8];
			ci = blockCalcArray[9];
			
			// This row writes cells 2 and 5 as text with a unit suffix; the other rows store bare
			// numbers.
			string unit = " " + Mitevik.UnitConverter.EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
			dr = table2.NewRow();
			dr[0] = "Qv"; dr[1] = "Volume flow rate"; dr[2] = ui[0].ToString() + unit;
			dr[3] = "Normal"; dr[4] = vi[0];
			// vi[0] here is the coverage factor, so the flow term is divided by k rather than by a
			// fixed 2.
			dr[5] = (ui[0] / vi[0]).ToString() + unit; dr[6] = ci[0]; dr[7] = ui[0] / vi[0] * ci[0];
			table2.Rows.Add(dr);
			vUnc += Math.Pow(ui[0] / vi[0] * ci[0], 2);

			dr = table2.NewRow();
			dr[0] = "VCF"; dr[1] = "Volume correction factor"; dr[2] = ui[1];
			dr[3] = "Normal"; dr[4] = vi[1];
			dr[5] = ui[1] / vi[1]; dr[6] = ci[1]; dr[7] = ui[1] / vi[1] * ci[1];
			table2.Rows.Add(dr);
			vUnc += Math.Pow(ui[1] / vi[1] * ci[1], 2);

			dr = table2.NewRow();
			table2.Rows.Add(dr);
			dr = table2.NewRow();
			dr[6] = "√Σ(ci·ui)²"; dr[7] = Math.Sqrt(vUnc);
			table2.Rows.Add(dr);
			vUnc = 0;

			ui = blockCalcArray[10];
			vi = blockCalcArray[11];
			ci = blockCalcArray[12];
			
			unit = " " + Mitevik.UnitConverter.EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
			dr = table3.NewRow();
			dr[0] = "Qv"; dr[1] = "Volume flow rate"; dr[2] = ui[0].ToString() + unit;
			dr[3] = "Normal"; dr[4] = vi[0];
			dr[5] = (ui[0] / vi[0]).ToString() + unit; dr[6] = ci[0]; dr[7] = ui[0] / vi[0] * ci[0];
			table3.Rows.Add(dr);
			vUnc += Math.Pow(ui[0] / vi[0] * ci[0], 2);

			unit = " " + Mitevik.UnitConverter.EnumHelper.GetDescription(DensityUnits.Kgperm3);
			dr = table3.NewRow();
			dr[0] = "pm"; dr[1] = "Line density"; dr[2] = ui[1].ToString() + unit;
			dr[3] = "Normal"; dr[4] = vi[1];
			dr[5] = (ui[1] / vi[1]).ToString() + unit; dr[6] = ci[1]; dr[7] = ui[1] / vi[1] * ci[1];
			table3.Rows.Add(dr);
			vUnc += Math.Pow(ui[1] / vi[1] * ci[1], 2);

			dr = table3.NewRow();
			table3.Rows.Add(dr);
			dr = table3.NewRow();
			// This table's summary row stores the sum of squares itself, without taking its square
			// root.
			dr[6] = "Σ(ci·ui)²"; dr[7] = (vUnc);
			table3.Rows.Add(dr);
			vUnc = 0;

			ui = blockCalcArray[13];
			vi = blockCalcArray[14];
			ci = blockCalcArray[15];

			unit = " " + Mitevik.UnitConverter.EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
			dr = table4.NewRow();
			dr[0] = "Qv"; dr[1] = "Volume flow rate"; dr[2] = ui[0].ToString() + unit;
			dr[3] = "Normal"; dr[4] = vi[0];
			dr[5] = (ui[0] / vi[0]).ToString() + unit; dr[6] = ci[0]; dr[7] = ui[0] / vi[0] * ci[0];
			table4.Rows.Add(dr);
			vUnc += Math.Pow(ui[0] / vi[0] * ci[0], 2);

			unit = " " + Mitevik.UnitConverter.EnumHelper.GetDescription(EnergyPerVolumeUnits.KWHrperm3);
			dr = table4.NewRow();
			dr[0] = "ECF"; dr[1] = "Energy correction factor"; dr[2] = ui[1].ToString() + unit;
			dr[3] = "Normal"; dr[4] = vi[1];
			dr[5] = (ui[1] / vi[1]).ToString() + unit; dr[6] = ci[1]; dr[7] = ui[1] / vi[1] * ci[1];
			table4.Rows.Add(dr);
			vUnc += Math.Pow(ui[1] / vi[1] * ci[1], 2);

			dr = table4.NewRow();
			table4.Rows.Add(dr);
			dr = table4.NewRow();
			dr[6] = "√Σ(ci·ui)²"; dr[7] = Math.Sqrt(vUnc);
			table4.Rows.Add(dr);
            
			// The order and names match the four budgets built above: volume, standard volume,
			// mass and energy flow.
			this.InputTables = new List<UncertaintyTable>(){
				new UncertaintyTable(){Name=("Volume flow rate"), Table=table1},
				new UncertaintyTable(){Name=("Standard volume flow rate"), Table=table2},
				new UncertaintyTable(){Name=("Mass flow rate"), Table=table3},
				new UncertaintyTable(){Name=("Energy flow rate"), Table=table4},
			};
		}        

		/// <summary>
		/// Create and update the output table for output reporting
		/// </summary>
		private void UpdateOutputTable()
		{
			// The output table gets its columns from CommonFunctions but no rows are added.
			DataTable table0 = CommonFunctions.CreateOutputTableAndColumns();
			this.OutputTable = table0;
		}
		#endregion

        #region properties
		/// <summary>
		/// The setters only store the value. New k-factors take effect on the next call of the
		/// registered input-table update, not immediately.
		/// </summary>
		public double DensityKfactor { set { this.densityKfactor = value; } }
		public double VCFKfactor { set { this.vcfKfactor = value; } }
		public double ECFKfactor { set { this.ecfKfactor = value; } }
        #endregion
    }
}
