/*
 * Computes a vortex-meter gas flow rate from velocity, meter factor and pipe diameter, then
 * carries its uncertainty forward into standard volume, mass and energy flow rates. Each output is
 * a lambda that reruns BlockCalculations and picks one cell from its jagged result.
 * UpdateInputTable and UpdateOutputTable also call BlockCalculations, and lay its numbers out as
 * DataTables: a per-contributor budget for each of the four quantities, and a summary row per
 * quantity. The volume chain's first result element feeds the other three chains as their volume
 * uncertainty, so any change to the volume step moves every later result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    public class B803 : UncertaintyCalculation
    {
        public const string CalcTitle = "Gas Vortex Meter";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "02/12/2015";

        /// <summary>
        /// Kept as a field because the coverage factor is read in many places: as the divisor on
        /// the volume uncertainty in each downstream chain, as the k passed to every combination
        /// call, and in column 5 of the output table.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Divisor for the density uncertainty in the mass chain, where U_Density / densityKfactor
        /// gives its standard uncertainty. It starts at 2 and can only be changed through the
        /// write-only DensityKfactor property.
        /// </summary>
        private double densityKfactor = 2;
        private double vcfKfactor = 2;
        private double ecfKfactor = 2;

        public B803()
        {
            this.UncertaintyRef = this.GetType().Name;
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            // The date is parsed with the en-GB culture, so the day/month order does not depend on
            // the machine's culture.
            this.LastModified = DateTime.Parse(CalcLastModified, System.Globalization.CultureInfo.GetCultureInfo("en-GB"));

            // Registering both table builders as delegates lets them be run again later. The
            // direct calls that follow fill both tables once at construction.
            this.UpdateInputTablesMethod = UpdateInputTable;
            this.UpdateOutputTableMetod = UpdateOutputTable;
            UpdateInputTable();
            UpdateOutputTable();
        }

        protected override void InitOptionGroups()
        {
        }
        protected override void InitInputs(){
            
           // The KFactor input is kept in a field; the other inputs are fetched by their key
           // strings through GetInput.
           kfactor = this.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
           this.AddInput("Inputs", "Velocity", "Flow velocity", 30, true, new UTVelocity(), VelocityUnits.MetresPerSec);
           this.AddInput("Inputs", "Remin", "Minimum Reynolds number", 20000, true, new UTScalar(), ScalarUnits.Scalar);
           this.AddInput("Inputs", "Remax", "Maximum Reynolds number", 2000000, true, new UTScalar(), ScalarUnits.Scalar);
           this.AddInput("Inputs", "u", "Viscosity", 0.020, true, new UTViscosity(), ViscosityUnits.cP);
           this.AddInput("Meter Data", "MF", "Meter factor", 1, true, new UTScalar(), ScalarUnits.Scalar);
           this.AddInput("Meter Data", "Din", "Internal pipe diameter", 100, true,new UTLength(), LengthUnits.mm);
           this.AddInput("Meter Data", "U_Din", "Uncertainty in internal pipe diameter", 0.5, true, new UTLength(), LengthUnits.mm);
           this.AddInput("Uncertainty parameters", "Cal", "Calibration", 0.5, true, new UTFactor(), FactorUnits.PerCent);
           this.AddInput("Uncertainty parameters", "Acc", "Accuracy", 1, true, new UTFactor(), FactorUnits.PerCent);
           this.AddInput("Uncertainty parameters", "Drift", 0.5, true, new UTFactor(), FactorUnits.PerCent);
           this.AddInput("Uncertainty parameters", "Rep", "Repeatability", 0.2, true, new UTFactor(), FactorUnits.PerCent);
           this.AddInput("Uncertainty parameters", "Inst", "Installation effects", 0.5, true, new UTFactor(), FactorUnits.PerCent);
           this.AddInput("Uncertainty parameters", "Comp", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);

            this.AddInput("Inputs", "Density", 89.831614262, true, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B005 **";
            this.AddInput("Inputs", "U_Density", "Uncertainty in line density", 0.4570379389, true, new UTDensity(), DensityUnits.Kgperm3).Description = "** Will come from B005 **";
            this.AddInput("Inputs", "VCF", 106.7453843, true, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B007 **";
            this.AddInput("Inputs", "U_VCF", "Uncertainty in VCF", 0.537453199, true, new UTScalar(), ScalarUnits.Scalar).Description = "** Will come from B007 **";
            this.AddInput("Inputs", "ECF", 4618.86516, true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3).Description = "** Will come from B010 **";
            this.AddInput("Inputs", "U_ECF", "Uncertainty in ECF", 23.8176366702, true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3).Description = "** Will come from B010 **";
        }
        protected override void InitConstants(){
            
        }
        protected override void InitIntermediates(){
           // Re is worked out on demand by ReynoldsNumber. BlockCalculations reads it back through
           // GetIntermediate to decide whether the accuracy contribution is usable.
           this.AddIntermediate("Calculation Parameters", "Re", "Reynold's number", new Func<double>(ReynoldsNumber), true, new UTScalar(), ScalarUnits.Scalar);

        }
        protected override void InitOutputs(){
            
            // Every output lambda reruns the whole BlockCalculations chain and picks one cell, so
            // each read recomputes everything. Within each of rows 0–3, cell [3] is the rate, [2]
            // feeds the standard absolute uncertainty, [0] the expanded absolute uncertainty and
            // [1] the expanded relative uncertainty.
            this.AddOutput("Outputs", "VolFlowRate", "Volume", (Func<double>)(() => { return BlockCalculations()[0][3]; }), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "VolStdAbsUnc", "Standard absolute uncertainty", (Func<double>)(() => { return BlockCalculations()[0][2]; }), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "VolExpAbsUnc", "Volume", (Func<double>)(() => { return BlockCalculations()[0][0]; }), false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "VolExpRelUnc", "Volume", (Func<double>)(() => { return BlockCalculations()[0][1]; }), false, new UTFactor(), FactorUnits.PerCent);
            
            this.AddOutput("Outputs", "StdFlowRate", "Standard volume", (Func<double>)(() => { return BlockCalculations()[1][3]; }), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdStdAbsUnc", "Standard absolute uncertainty", (Func<double>)(() => { return BlockCalculations()[1][2]; }), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdExpAbsUnc", "Standard volume", (Func<double>)(() => { return BlockCalculations()[1][0]; }), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            this.AddOutput("Outputs", "StdExpRelUnc", "Standard volume", (Func<double>)(() => { return BlockCalculations()[1][1]; }), false, new UTFactor(), FactorUnits.PerCent);

            this.AddOutput("Outputs", "MassFlowRate", "Mass", (Func<double>)(() => { return BlockCalculations()[2][3]; }), false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty", (Func<double>)(() => { return BlockCalculations()[2][2]; }), false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassExpAbsUnc", "Mass", (Func<double>)(() => { return BlockCalculations()[2][0]; }), false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            this.AddOutput("Outputs", "MassExpRelUnc", "Mass", (Func<double>)(() => { return BlockCalculations()[2][1]; }), false, new UTFactor(), FactorUnits.PerCent);
            
            // Row 3 has already been multiplied by 1E6 inside BlockCalculations. That turns the
            // MJ-based energy figures into J-based values for the Jpers unit.
            this.AddOutput("Outputs", "EnergyFlowRate", "Energy", (Func<double>)(() => { return BlockCalculations()[3][3]; }), false, new UTEnergyPerTime(), EnergyPerTimeUnits.Jpers);
            this.AddOutput("Outputs", "EnergyStdAbsUnc", "Standard absolute uncertainty", (Func<double>)(() => { return BlockCalculations()[3][2]; }), false, new UTEnergyPerTime(), EnergyPerTimeUnits.Jpers);
            this.AddOutput("Outputs", "EnergyExpAbsUnc", "Energy", (Func<double>)(() => { return BlockCalculations()[3][0]; }), false, new UTEnergyPerTime(), EnergyPerTimeUnits.Jpers);
            this.AddOutput("Outputs", "EnergyExpRelUnc", "Energy", (Func<double>)(() => { return BlockCalculations()[3][1]; }), false, new UTFactor(), FactorUnits.PerCent);
        }
        protected override void InitActivations() { }

        /// <summary>
        /// Performs the chained calculation steps to propagate uncertainty.
        /// </summary>
        /// <returns>An array with results and uncertainty components from the volume, standard volume, mass and energy calculation steps</returns>
        private double[][] BlockCalculations()
        {
            double Re; //Re
            double Q; //VolFlowRate
            double CMP;
            double CCa = 0, CCdr = 0, CCre = 0, CCi = 0, CCco = 0;
            
            double Qstd; //StdFlowRate
            
            double RHO; //MassFlowRate

            double Qe; //EnergyFLowRate

            double[] uXi = new double[7];
            double[] cXi = new double[7];
            double[] sXi = new double[7];

            // Re is read before the volume step because it decides below whether the accuracy
            // contribution is kept or set to NaN.
            Re = (double)this.GetIntermediate("Re").OutputUnit;  
            // Q = MF · velocity · π·D²/4, the velocity times the pipe's cross-section area. For
            // example, MF 1, velocity 30 and diameter 0.1 give Q = 30·π·0.01/4 ≈ 0.2356.
            Q = (double)GetInput("MF").InputUnit * (double)GetInput("Velocity").InputUnit * (Math.PI * Math.Pow((double)GetInput("Din").InputUnit, 2)) / 4;
                    
            // Each percentage term is scaled by Q to turn it into an absolute uncertainty on the
            // flow rate.
            CMP = Q * (double)GetInput("Acc").InputUnit;
            // Outside the [Remin, Remax] range the accuracy term becomes NaN. The NaN then carries
            // into the budget sum and the root-sum-square row in UpdateInputTable, rather than
            // leaving a number that only looks valid.
            if (Re < (double)GetInput("Remin").InputUnit || Re> (double)GetInput("Remax").InputUnit)
                CMP = double.NaN;
            
            CCa = (double)Q * (double)GetInput("Cal").InputUnit;            
            CCdr = (double)Q * (double)GetInput("Drift").InputUnit;
            CCre = (double)Q * (double)GetInput("Rep").InputUnit;
            CCi = (double)Q * (double)GetInput("Inst").InputUnit;
            CCco = (double)Q * (double)GetInput("Comp").InputUnit;

            // The slot order here (Din, cal, acc, drift, rep, inst, comp) must match the row order
            // that UpdateInputTable builds from results[4..6].
            uXi = new double[7] { (double)GetInput("U_Din").InputUnit, CCa, CMP, CCdr, CCre, CCi, CCco };
            // Each divisor turns a quoted uncertainty into a standard one. √3 is used for the
            // contributors UpdateInputTable labels Rectangular (Din, drift, inst), and 2 for those
            // it labels Normal.
            cXi = new double[7] { Math.Sqrt(3), 2, 2, Math.Sqrt(3), 2, Math.Sqrt(3), 2 };
            // Every percentage-derived term already has Q's units, so its sensitivity is 1.
            sXi = new double[7] { 1, 1, 1, 1, 1, 1, 1 };
            // The diameter sensitivity is ∂(V·π·D²/4)/∂D = π·V·D/2. With velocity 30 and diameter
            // 0.1 it is π·30·0.1/2 ≈ 4.712.
            sXi[0] = Math.PI * (double)GetInput("Velocity").InputUnit * (double)GetInput("Din").InputUnit / 2;

            // Vol_Result[0] is reused below as the volume uncertainty in the standard-volume, mass
            // and energy chains, each time divided by the coverage factor k.
            var Vol_Result = CommonFunctions.Fun_Comb_Unc(uXi, cXi, sXi, Q, (double)kfactor.InputUnit);
                        
            // The standard volume flow rate is Q scaled by the VCF input. The two sensitivities
            // below are the partial derivatives of Q·VCF.
            Qstd = (double)Q * (double)GetInput("VCF").InputUnit;
            
            // The two contributors are the volume uncertainty (divisor k) and U_VCF (divisor
            // vcfKfactor). Their sensitivities are VCF and Q, since ∂(Q·VCF)/∂Q = VCF and
            // ∂(Q·VCF)/∂VCF = Q.
            double[] VCF_uXi = new double[] { Vol_Result[0], (double)GetInput("U_VCF").InputUnit };
            double[] VCF_cXi = new double[] { (double)kfactor.InputUnit, vcfKfactor };
            double[] VCF_sXi = new double[] { (double)GetInput("VCF").InputUnit, Q };
            var VCF_Result = CommonFunctions.Fun_Comb_Unc(VCF_uXi, VCF_cXi, VCF_sXi, Qstd, (double)kfactor.InputUnit);
                
            // Mass flow rate = Q · line density. This follows the same two-term pattern as the VCF
            // step, with densityKfactor as the divisor on U_Density.
            RHO = (double)Q * (double)GetInput("Density").InputUnit;

            double[] RHO_uXi = new double[] { Vol_Result[0], (double)GetInput("U_Density").InputUnit };
            double[] RHO_cXi = new double[] { (double)kfactor.InputUnit, densityKfactor };
            double[] RHO_sXi = new double[] { (double)GetInput("Density").InputUnit, Q };
            var RHO_Result = CommonFunctions.Fun_Comb_Unc(RHO_uXi, RHO_cXi, RHO_sXi, RHO, (double)kfactor.InputUnit);
                
            // ECF and U_ECF are read explicitly in MJ/m³ through the unit indexer, so Qe and its
            // uncertainty are in MJ-based units until they are scaled by 1E6 below.
            Qe = (double)Q * GetInput("ECF").InputUnit[EnergyPerVolumeUnits.MJperm3];

            double[] ECF_uXi = new double[] { Vol_Result[0], GetInput("U_ECF").InputUnit[EnergyPerVolumeUnits.MJperm3] };
            double[] ECF_cXi = new double[] { (double)kfactor.InputUnit, ecfKfactor };
            double[] ECF_sXi = new double[] { GetInput("ECF").InputUnit[EnergyPerVolumeUnits.MJperm3], Q };
            var ECF_Result = CommonFunctions.Fun_Comb_Unc(ECF_uXi, ECF_cXi, ECF_sXi, Qe, (double)kfactor.InputUnit);

            // Rows 0–3 hold {result[0], result[1], result[2], rate} for volume, standard volume,
            // mass and energy; the outputs and UpdateOutputTable rely on these positions. In the
            // energy row, cells [0], [2] and the rate are multiplied by 1E6, while [1], which
            // feeds the relative-uncertainty output, is left as is. Rows 4–15 are the u, c and s
            // arrays of the four chains, in that order, for UpdateInputTable.
            double[][] results = new double[][] {
                new double[] { Vol_Result[0], Vol_Result[1], Vol_Result[2], Q },
                new double[] { VCF_Result[0], VCF_Result[1], VCF_Result[2], Qstd },
                new double[] { RHO_Result[0], RHO_Result[1], RHO_Result[2], RHO },
                new double[] { ECF_Result[0] * 1E6, ECF_Result[1], ECF_Result[2] * 1E6, Qe * 1E6 },
                uXi, cXi, sXi,
                VCF_uXi, VCF_cXi, VCF_sXi,
                RHO_uXi, RHO_cXi, RHO_sXi,
                ECF_uXi, ECF_cXi, ECF_sXi };

            return results;
        }

        /// <summary>
        /// Calculates the Reynold's number based on pipe diameter, viscosity and velocity.
        /// </summary>
        /// <returns>The Reynold's number as a Double</returns>
        private double ReynoldsNumber()
        {
            // Re = density · velocity · diameter / viscosity. Each factor is the double value of
            // its input, so zero viscosity gives an infinite or NaN Re, which then falls outside
            // the Remin/Remax check.
            return (double)GetInput("Density").InputUnit * (double)GetInput("Velocity").InputUnit 
                * (double)GetInput("Din").InputUnit / (double)GetInput("u").InputUnit;
        }

        /// <summary>
        /// Updates the intput tables on change of an input.
        /// </summary>
        private void UpdateInputTable()
        {
            // Each table is laid out by CommonFunctions.CreateInputTableAndColumns. Columns 0–7
            // are filled as symbol, description, uncertainty, distribution, divisor, standard
            // uncertainty (u/c), sensitivity and contribution (u/c·s).
            DataTable VolInputTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable StdInputTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable MassInputTable = CommonFunctions.CreateInputTableAndColumns();
            DataTable EnergyInputTable = CommonFunctions.CreateInputTableAndColumns();
                        
            // sum builds up the squared contributions (u/c·s)² of one table. It is reset to zero
            // after each table's root-sum-square row.
            double sum = 0;
            // BlockCalculations is run once here, and the u, c and s arrays come from rows 4–15 of
            // its result. The row order below follows the slot order set there.
            var results = BlockCalculations();
                
            double[] uXi = results[4];
            double[] cXi = results[5];
            double[] sXi = results[6];

            DataRow UDinRow = VolInputTable.NewRow();
            UDinRow[0] = "U(Din)";
            UDinRow[1] = "Internal pipe diameter";
            UDinRow[2] = uXi[0];
            UDinRow[3] = "Rectangular";
            UDinRow[4] = cXi[0];
            UDinRow[5] = uXi[0] / cXi[0];
            UDinRow[6] = sXi[0];
            UDinRow[7] = uXi[0] / cXi[0] * sXi[0];
            VolInputTable.Rows.Add(UDinRow);
            // The value squared here is the same as column 7, so √sum at the bottom of the table
            // is the combined standard uncertainty of the budget. If any contribution is NaN, the
            // total becomes NaN as well.
            sum += Math.Pow(uXi[0] / cXi[0] * sXi[0], 2);

            UDinRow = VolInputTable.NewRow();
            UDinRow[0] = "U(cal)";
            UDinRow[1] = "Calibration";
            UDinRow[2] = uXi[1];
            UDinRow[3] = "Normal";
            UDinRow[4] = cXi[1];
            UDinRow[5] = uXi[1] / cXi[1];
            UDinRow[6] = sXi[1];
            UDinRow[7] = uXi[1] / cXi[1] * sXi[1];
            VolInputTable.Rows.Add(UDinRow);
            sum += Math.Pow(uXi[1] / cXi[1] * sXi[1], 2);

            UDinRow = VolInputTable.NewRow();
            UDinRow[0] = "U(acc)";
            UDinRow[1] = "Accuracy";
            UDinRow[2] = uXi[2];
            UDinRow[3] = "Normal";
            UDinRow[4] = cXi[2];
            UDinRow[5] = uXi[2] / cXi[2];
            UDinRow[6] = sXi[2];
            UDinRow[7] = uXi[2] / cXi[2] * sXi[2];
            VolInputTable.Rows.Add(UDinRow);
            sum += Math.Pow(uXi[2] / cXi[2] * sXi[2], 2);

            UDinRow = VolInputTable.NewRow();
            UDinRow[0] = "U(drift)";
            UDinRow[1] = "Drift";
            UDinRow[2] = uXi[3];
            UDinRow[3] = "Rectangular";
            UDinRow[4] = cXi[3];
            UDinRow[5] = uXi[3] / cXi[3];
            UDinRow[6] = sXi[3];
            UDinRow[7] = uXi[3] / cXi[3] * sXi[3];
            VolInputTable.Rows.Add(UDinRow);
            sum += Math.Pow(uXi[3] / cXi[3] * sXi[3], 2);

            UDinRow = VolInputTable.NewRow();
            UDinRow[0] = "U(rep)";
            UDinRow[1] = "Repeatability";
            UDinRow[2] = uXi[4];
            UDinRow[3] = "Normal";
            UDinRow[4] = cXi[4];
            UDinRow[5] = uXi[4] / cXi[4];
            UDinRow[6] = sXi[4];
            UDinRow[7] = uXi[4] / cXi[4] * sXi[4];
            VolInputTable.Rows.Add(UDinRow);
            sum += Math.Pow(uXi[4] / cXi[4] * sXi[4], 2);

            UDinRow = VolInputTable.NewRow();
            UDinRow[0] = "U(inst)";
            UDinRow[1] = "Installation effects";
            UDinRow[2] = uXi[5];
            UDinRow[3] = "Rectangular";
            UDinRow[4] = cXi[5];
            UDinRow[5] = uXi[5] / cXi[5];
            UDinRow[6] = sXi[5];
            UDinRow[7] = uXi[5] / cXi[5] * sXi[5];
            VolInputTable.Rows.Add(UDinRow);
            sum += Math.Pow(uXi[5] / cXi[5] * sXi[5], 2);

            UDinRow = VolInputTable.NewRow();
            UDinRow[0] = "U(comp)";
            UDinRow[1] = "Computation";
            UDinRow[2] = uXi[6];
            UDinRow[3] = "Normal";
            UDinRow[4] = cXi[6];
            UDinRow[5] = uXi[6] / cXi[6];
            UDinRow[6] = sXi[6];
            UDinRow[7] = uXi[6] / cXi[6] * sXi[6];
            VolInputTable.Rows.Add(UDinRow);
            sum += Math.Pow(uXi[6] / cXi[6] * sXi[6], 2);

            // An empty row separates the contributors from the total row.
            UDinRow = VolInputTable.NewRow();
            VolInputTable.Rows.Add(UDinRow);

            // The total row fills only columns 6 and 7: a formula label and the root of the summed
            // squares.
            UDinRow = VolInputTable.NewRow();
            UDinRow[6] = "√Σ(ci·ui)²";
            UDinRow[7] = Math.Sqrt(sum);
            VolInputTable.Rows.Add(UDinRow);
            sum = 0;

            // Rows 7–9 hold the standard-volume chain's arrays. Slot 0 is the volume uncertainty
            // and slot 1 is the VCF uncertainty.
            double[] StdFlow_uXi = results[7];
            double[] StdFlow_cXi = results[8];
            double[] StdFlow_sXi = results[9];
            
            // Adding the unit suffix turns columns 2 and 5 into text for this row. Column 7 stays
            // a number.
            string unitString = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

            DataRow UDinRow2 = StdInputTable.NewRow();
            UDinRow2[0] = "qv";
            UDinRow2[1] = "Volume flow rate";
            // This is Vol_Result[0] from the volume step, not the root-sum-square of the table
            // above.
            UDinRow2[2] = StdFlow_uXi[0] + unitString;
            UDinRow2[3] = "Normal";
            UDinRow2[4] = StdFlow_cXi[0];
            UDinRow2[5] = (StdFlow_uXi[0] / StdFlow_cXi[0]) + unitString;
            UDinRow2[6] = StdFlow_sXi[0];
            UDinRow2[7] = StdFlow_uXi[0] / StdFlow_cXi[0] * StdFlow_sXi[0];
            StdInputTable.Rows.Add(UDinRow2);
            sum += Math.Pow(StdFlow_uXi[0] / StdFlow_cXi[0] * StdFlow_sXi[0], 2);
           
            UDinRow2 = StdInputTable.NewRow();
            UDinRow2[0] = "VCF";
            UDinRow2[1] = "Volume correction factor";
            UDinRow2[2] = StdFlow_uXi[1];
            UDinRow2[3] = "Normal";
            UDinRow2[4] = StdFlow_cXi[1];
            UDinRow2[5] = (StdFlow_uXi[1] / StdFlow_cXi[1]);
            UDinRow2[6] = StdFlow_sXi[1];
            UDinRow2[7] = StdFlow_uXi[1] / StdFlow_cXi[1] * StdFlow_sXi[1];
            StdInputTable.Rows.Add(UDinRow2);
            sum += Math.Pow(StdFlow_uXi[1] / StdFlow_cXi[1] * StdFlow_sXi[1], 2);
            
            UDinRow2 = StdInputTable.NewRow();
            StdInputTable.Rows.Add(UDinRow2);

            UDinRow2 = StdInputTable.NewRow();
            UDinRow2[6] = "√Σ(ci·ui)²";
            UDinRow2[7] = Math.Sqrt(sum);
            StdInputTable.Rows.Add(UDinRow2);
            
            sum = 0;

            double[] MassFlow_uXi = results[10];
            double[] MassFlow_cXi = results[11];
            double[] MassFlow_sXi = results[12];

            // The volume uncertainty in the mass table is labelled in m³/s, the same as in the
            // standard-volume table.
            unitString = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

            DataRow UDinRow5 = MassInputTable.NewRow();
            UDinRow5[0] = "qv";
            UDinRow5[1] = "Volume flow rate";
            UDinRow5[2] = MassFlow_uXi[0] + unitString;
            UDinRow5[3] = "Normal";
            UDinRow5[4] = MassFlow_cXi[0];
            UDinRow5[5] = (MassFlow_uXi[0] / MassFlow_cXi[0]) + unitString;
            UDinRow5[6] = MassFlow_sXi[0];
            UDinRow5[7] = MassFlow_uXi[0] / MassFlow_cXi[0] * MassFlow_sXi[0];
            MassInputTable.Rows.Add(UDinRow5);
            sum += Math.Pow(MassFlow_uXi[0] / MassFlow_cXi[0] * MassFlow_sXi[0], 2);

            // The density row carries a density unit suffix on its uncertainty and
            // standard-uncertainty cells.
            unitString = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);

            DataRow UDinRow6 = MassInputTable.NewRow();
            UDinRow6[0] = "ρl";
            UDinRow6[1] = "Line density";
            UDinRow6[2] = MassFlow_uXi[1] + unitString;
            UDinRow6[3] = "Normal";
            UDinRow6[4] = MassFlow_cXi[1];
            UDinRow6[5] = (MassFlow_uXi[1] / MassFlow_cXi[1]) + unitString;
            UDinRow6[6] = MassFlow_sXi[1];
            UDinRow6[7] = MassFlow_uXi[1] / MassFlow_cXi[1] * MassFlow_sXi[1];
            MassInputTable.Rows.Add(UDinRow6);
            sum += Math.Pow(MassFlow_uXi[1] / MassFlow_cXi[1] * MassFlow_sXi[1], 2);

            UDinRow6 = MassInputTable.NewRow();
            MassInputTable.Rows.Add(UDinRow6);

            UDinRow6 = MassInputTable.NewRow();
            UDinRow6[6] = "√Σ(ci·ui)²";
            UDinRow6[7] = Math.Sqrt(sum);
            MassInputTable.Rows.Add(UDinRow6);

            sum = 0;

            // Rows 13–15 hold the energy chain's arrays. Their values are still MJ-based, because
            // the 1E6 scaling in BlockCalculations applies only to row 3.
            double[] EnergyFlow_uXi = results[13];
            double[] EnergyFlow_cXi = results[14];
            double[] EnergyFlow_sXi = results[15];

            unitString = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);

            DataRow UDinRow7 = EnergyInputTable.NewRow();
            UDinRow7[0] = "qv";
            UDinRow7[1] = "Volume flow rate";
            UDinRow7[2] = EnergyFlow_uXi[0] + unitString;
            UDinRow7[3] = "Normal";
            UDinRow7[4] = EnergyFlow_cXi[0];
            UDinRow7[5] = (EnergyFlow_uXi[0] / EnergyFlow_cXi[0]) + unitString;
            UDinRow7[6] = EnergyFlow_sXi[0];
            UDinRow7[7] = EnergyFlow_uXi[0] / EnergyFlow_cXi[0] * EnergyFlow_sXi[0];
            EnergyInputTable.Rows.Add(UDinRow7);
            sum += Math.Pow(EnergyFlow_uXi[0] / EnergyFlow_cXi[0] * EnergyFlow_sXi[0], 2);

            // The ECF row is labelled in MJ/m³, matching the unit indexer used to read ECF and
            // U_ECF in BlockCalculations.
            string unit = EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3);

            DataRow UDinRow8 = EnergyInputTable.NewRow();
            UDinRow8[0] = "ECF";
            UDinRow8[1] = "Energy correction factor";
            UDinRow8[2] = EnergyFlow_uXi[1] + " " + unit;
            UDinRow8[3] = "Normal";
            UDinRow8[4] = EnergyFlow_cXi[1];
            UDinRow8[5] = (EnergyFlow_uXi[1] / EnergyFlow_cXi[1]) + " " + unit;
            UDinRow8[6] = EnergyFlow_sXi[1];
            UDinRow8[7] = EnergyFlow_uXi[1] / EnergyFlow_cXi[1] * EnergyFlow_sXi[1];
            EnergyInputTable.Rows.Add(UDinRow8);
            sum += Math.Pow(EnergyFlow_uXi[1] / EnergyFlow_cXi[1] * EnergyFlow_sXi[1], 2);
            
            UDinRow8 = EnergyInputTable.NewRow();
            EnergyInputTable.Rows.Add(UDinRow8);

            UDinRow8 = EnergyInputTable.NewRow();
            UDinRow8[6] = "√Σ(ci·ui)²";
            UDinRow8[7] = Math.Sqrt(sum);
            EnergyInputTable.Rows.Add(UDinRow8);
            
            // Assigning a new list replaces all four budget tables at once, in the order volume,
            // standard volume, mass, energy.
            this.InputTables = new List<UncertaintyTable>() { 
                new UncertaintyTable() { Name = "Volume flow rate", Table = VolInputTable },
                new UncertaintyTable() { Name = "Standard volume flow rate", Table = StdInputTable },
                new UncertaintyTable() { Name = "Mass flow rate", Table = MassInputTable },
                new UncertaintyTable() { Name = "Energy flow rate", Table = EnergyInputTable }
            };
        
        }

        /// <summary>
        /// Update the output table on change of an input.
        /// </summary>
        private void UpdateOutputTable()
        {
            // One row per flow quantity. Columns 0–7 are symbol, name, rate, standard absolute
            // uncertainty, distribution, coverage factor, expanded absolute uncertainty and
            // relative uncertainty.
            DataTable outputTable = CommonFunctions.CreateOutputTableAndColumns();

            string unitString = EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            DataRow row = outputTable.NewRow();
            row[0] = "qv";
            row[1] = "Volume flow rate";
            // Every GetOutput read here runs BlockCalculations again through the lambdas
            // registered in InitOutputs.
            row[2] = String.Format("{0} {1}", (double)GetOutput("VolFlowRate").OutputUnit, unitString);
            row[3] = String.Format("{0} {1}", (double)GetOutput("VolStdAbsUnc").OutputUnit, unitString);
            row[4] = "Normal";
            // The same coverage factor k is shown for all four rows, since each combination call
            // in BlockCalculations receives kfactor.
            row[5] = (double)this.kfactor.InputUnit;
            row[6] = String.Format("{0} {1}", (double)GetOutput("VolExpAbsUnc").OutputUnit, unitString);
            // The relative uncertainty is read through the PerCent indexer and shown with a
            // literal % sign.
            row[7] = GetOutput("VolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(row);



            unitString = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            row = outputTable.NewRow();
            row[0] = "qs";
            row[1] = "Standard volume flow rate";
            row[2] = String.Format("{0} {1}", (double)GetOutput("StdFlowRate").OutputUnit, unitString);
            row[3] = String.Format("{0} {1}", (double)GetOutput("StdStdAbsUnc").OutputUnit, unitString);
            row[4] = "Normal";
            row[5] = (double)this.kfactor.InputUnit;
            row[6] = String.Format("{0} {1}", (double)GetOutput("StdExpAbsUnc").OutputUnit, unitString);
            row[7] = GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(row);



            unitString = EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            row = outputTable.NewRow();
            row[0] = "qm";
            row[1] = "Mass flow rate";
            row[2] = String.Format("{0} {1}", (double)GetOutput("MassFlowRate").OutputUnit, unitString);
            row[3] = String.Format("{0} {1}", (double)GetOutput("MassStdAbsUnc").OutputUnit, unitString);
            row[4] = "Normal";
            row[5] = (double)this.kfactor.InputUnit;
            row[6] = String.Format("{0} {1}", (double)GetOutput("MassExpAbsUnc").OutputUnit, unitString);
            row[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(row);


            // The energy unit label comes from the output's own Units, while the values below are
            // read through the Jpers indexer.
            unitString = EnumHelper.GetDescription(GetOutput("EnergyFlowRate").Units);
            row = outputTable.NewRow();
            row[0] = "qe";
            row[1] = "Energy flow rate";
            row[2] = String.Format("{0} {1}", GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.Jpers], unitString);
            row[3] = String.Format("{0} {1}", GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.Jpers], unitString);
            row[4] = "Normal";
            row[5] = (double)this.kfactor.InputUnit;
            row[6] = String.Format("{0} {1}", GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.Jpers], unitString);
            row[7] = GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            outputTable.Rows.Add(row);

            this.OutputTable = outputTable;
        }

        /// <summary>
        /// Write-only setter for the density divisor used in the mass chain. New values take effect
        /// the next time BlockCalculations runs.
        /// </summary>
        public double DensityKfactor
        {
            set
            {
                densityKfactor = value;
            }
        }
        /// <summary>
        /// Write-only setter for the VCF divisor used in the standard-volume chain. It is read only
        /// when BlockCalculations runs.
        /// </summary>
        public double VCFKfactor
        {
            set
            {
                vcfKfactor = value;
            }
        }
        /// <summary>
        /// Write-only setter for the ECF divisor used in the energy chain. It is applied to U_ECF
        /// in MJ/m³ before the 1E6 scaling.
        /// </summary>
        public double ECFKfactor
        {
            set
            {
                ecfKfactor = value;
            }
        }
    }
}
