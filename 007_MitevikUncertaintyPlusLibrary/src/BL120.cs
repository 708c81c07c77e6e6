/*
 * Computes the standard-volume and mass flow rates of net oil and of water from a gross mass flow,
 * a standard volume flow, a mass-basis water cut and lab densities, together with the uncertainty
 * of each result. Each of four block methods builds input and uncertainty arrays and hands them to
 * C_calc. C_calc moves one input at a time up and down by its uncertainty and forms a
 * central-difference sensitivity from the flow formula picked by cCalcType. The block results are
 * registered as lambda outputs in InitOutputs. UpdateInputTable and UpdateOutputTable then read
 * those outputs back by key to build the budget tables and the summary table shown to the client.
 */
using Mitevik.Pelrevo;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Calculate the uncertaintities for a Net Oil From Lab Data
    /// </summary>
    public class BL120 : UncertaintyCalculation
    {
        /// <summary>
        /// Copied into the base Title property by the constructor, so it is the name the
        /// calculation reports.
        /// </summary>
        public const string CalcTitle = "Net Oil From Lab Data";
        /// <summary>
        /// Copied into the base Revision property by the constructor.
        /// </summary>
        public const int CalcRevision = 1;

        public const string CalcLastModified = "07/10/2019";

        //Coverage factor, gives level of confidence of 95%
        double k = 2;

        /// <summary>
        /// The table builders run at the end of the constructor. They look every input and output
        /// up by its string key, so those keys must already be registered with the base class when
        /// construction reaches them.
        /// </summary>
        public BL120()
            : base()
        {
            // Reference code reported for this calculation.
            UncertaintyRef = "BL-120";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The en-GB culture fixes the string as day/month/year, so the parse gives the same
            // value whatever culture the host machine runs under.
            LastModified = DateTime.Parse("28/01/2015", new CultureInfo("en-GB", false));
            // Hands both table builders to the base class as delegates, so the base class can
            // rebuild the tables after inputs change without knowing this class's private methods.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            // Load and update the JSON data for the Input and Output tables
            UpdateInputTable();
            // Must follow UpdateInputTable only in the sense that both read the same outputs.
            // Neither builder depends on the other's tables, so either order gives the same
            // result.
            UpdateOutputTable();

        }



        /// <summary>
        /// Builds four uncertainty budget tables. Each row holds a label, a description, the
        /// expanded input uncertainty, its distribution, a divisor of 2, the standard uncertainty
        /// U/2, the sensitivity coefficient read from a registered output, and their product. A
        /// closing row holds the root-sum-square of the products. The sensitivity keys here must
        /// match those registered in InitOutputs exactly, or GetOutput cannot find them.
        /// </summary>
        void UpdateInputTable()
        {
            #region Build up the Standard voluem data table

            //Containes the sum of voluem uncertainities being calculated.
            //This is then squared and rooted leaving only the value for uncertainty calulation remaining.
            double sum_numbers = 0;
            // The shared helper supplies the eight columns that are filled by index below, so the
            // index order here must stay in step with that helper.
            DataTable table_SVol = CommonFunctions.CreateInputTableAndColumns();

            //WC is U_in_Stack 0
            DataRow jrowWC_SVol = table_SVol.NewRow();
            jrowWC_SVol[0] = "U(WC)"; //label
            jrowWC_SVol[1] = "Water cut (mass basis)"; //description
            // Water cut is a dimensionless scalar, so it is read through Value rather than through
            // a unit indexer as the density and flow inputs are.
            jrowWC_SVol[2] = GetInput("U_WC_mass").Value; //value
            jrowWC_SVol[3] = "Normal"; //distribution
            jrowWC_SVol[4] = 2; //divisor
            // Dividing the expanded uncertainty by the divisor of 2 gives the standard
            // uncertainty. With the default 0.959015127035024 the result is about 0.4795.
            jrowWC_SVol[5] = GetInput("U_WC_mass").Value / 2; //U_x
            // c_net_svol_all_0 is the central-difference slope of the net oil volume with respect
            // to water cut. Dry_SVol gives this slope as -q_svol·ρlab/(ρw−Sal)/100. With q_svol at
            // 100 m3/h and the default densities, that is about -0.9197.
            jrowWC_SVol[6] = GetOutput("c_net_svol_all_0").OutputUnit[VolumePerTimeUnits.m3perhr]; //base our prediction of outputs on inputs and sensitivities like this
            // Contribution of this input to the output's standard uncertainty. Continuing the
            // example, 0.4795 × -0.9197 ≈ -0.441. The sign drops out when the value is squared for
            // the sum below.
            jrowWC_SVol[7] = GetInput("U_WC_mass").Value / 2 * GetOutput("c_net_svol_all_0").OutputUnit[VolumePerTimeUnits.m3perhr];
            table_SVol.Rows.Add(jrowWC_SVol);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_WC_mass").Value / 2 * GetOutput("c_net_svol_all_0").OutputUnit[VolumePerTimeUnits.m3perhr], 2);

            //Rho Std Lab Data is U_in_Stack 1
            DataRow jrowRho_Std_Lab_SVol = table_SVol.NewRow();
            jrowRho_Std_Lab_SVol[0] = "U(Rhos)"; //label
            jrowRho_Std_Lab_SVol[1] = "Wet oil std density (lab result)"; //description
            // Density uncertainties are read in kg/m3 so that they are in the same units as the
            // densities that C_calc perturbs.
            jrowRho_Std_Lab_SVol[2] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3]; //value
            jrowRho_Std_Lab_SVol[3] = "Normal"; //distribution
            jrowRho_Std_Lab_SVol[4] = 2; //divisor
            jrowRho_Std_Lab_SVol[5] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            jrowRho_Std_Lab_SVol[6] = GetOutput("c_net_svol_all_1").OutputUnit[VolumePerTimeUnits.m3perhr];
            jrowRho_Std_Lab_SVol[7] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_svol_all_1").OutputUnit[VolumePerTimeUnits.m3perhr];
            table_SVol.Rows.Add(jrowRho_Std_Lab_SVol);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_svol_all_1").OutputUnit[VolumePerTimeUnits.m3perhr], 2);

            //Rho Std Water is U_in_Stack 2
            DataRow jrowRho_Std_Water_SVol = table_SVol.NewRow();
            jrowRho_Std_Water_SVol[0] = "U(Wat)"; //label
            jrowRho_Std_Water_SVol[1] = "Water std density"; //description
            jrowRho_Std_Water_SVol[2] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3]; //value
            jrowRho_Std_Water_SVol[3] = "Normal"; //distribution
            jrowRho_Std_Water_SVol[4] = 2; //divisor
            jrowRho_Std_Water_SVol[5] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            jrowRho_Std_Water_SVol[6] = GetOutput("c_net_svol_all_2").OutputUnit[VolumePerTimeUnits.m3perhr];
            jrowRho_Std_Water_SVol[7] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_svol_all_2").OutputUnit[VolumePerTimeUnits.m3perhr];
            table_SVol.Rows.Add(jrowRho_Std_Water_SVol);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_svol_all_2").OutputUnit[VolumePerTimeUnits.m3perhr], 2);

            //Salt is U_in_Stack 3
            DataRow jrowSal_SVol = table_SVol.NewRow();
            jrowSal_SVol[0] = "U(Sal)"; //label
            jrowSal_SVol[1] = "Water salinity correction"; //description
            // The salinity correction is treated as a density and is subtracted from the water
            // density inside Dry_SVol. Its sensitivity therefore has the same magnitude as the
            // water density's, with the opposite sign.
            jrowSal_SVol[2] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3]; //value
            jrowSal_SVol[3] = "Normal"; //distribution
            jrowSal_SVol[4] = 2; //divisor
            jrowSal_SVol[5] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            jrowSal_SVol[6] = GetOutput("c_net_svol_all_3").OutputUnit[VolumePerTimeUnits.m3perhr];
            jrowSal_SVol[7] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_svol_all_3").OutputUnit[VolumePerTimeUnits.m3perhr];
            table_SVol.Rows.Add(jrowSal_SVol);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_svol_all_3").OutputUnit[VolumePerTimeUnits.m3perhr], 2);


            //Uncertainity value of Standard volume Flowrate is U_in_Stack 4
            DataRow jrowSVol_SVol = table_SVol.NewRow();
            jrowSVol_SVol[0] = "U(Svol)"; //label
            jrowSVol_SVol[1] = "Std volume flowrate"; //description
            // Dry_SVol is linear in q_svol, so this row's sensitivity equals the net oil fraction
            // itself, about 0.9825 with the default lab data.
            jrowSVol_SVol[2] = GetInput("U_q_svol").InputUnit[VolumePerTimeUnits.m3perhr]; //value
            jrowSVol_SVol[3] = "Normal"; //distribution
            jrowSVol_SVol[4] = 2; //divisor
            jrowSVol_SVol[5] = GetInput("U_q_svol").InputUnit[VolumePerTimeUnits.m3perhr] / 2; //U_x
            jrowSVol_SVol[6] = GetOutput("c_net_svol_all_4").OutputUnit[VolumePerTimeUnits.m3perhr];
            jrowSVol_SVol[7] = GetInput("U_q_svol").InputUnit[VolumePerTimeUnits.m3perhr] / 2 * GetOutput("c_net_svol_all_4").OutputUnit[VolumePerTimeUnits.m3perhr];
            table_SVol.Rows.Add(jrowSVol_SVol);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_q_svol").InputUnit[VolumePerTimeUnits.m3perhr] / 2 * GetOutput("c_net_svol_all_4").OutputUnit[VolumePerTimeUnits.m3perhr], 2);

            //At the end of the table perform a sum of squared then squareroot
            jrowSVol_SVol = table_SVol.NewRow();
            // The closing row fills only the sensitivity and product columns. The other six cells
            // of this row are left unset, so they hold DBNull.
            jrowSVol_SVol[6] = "√Σ(ci·ui)²"; //label
            // Combined standard uncertainty of the net oil volume. For example, contributions of
            // 0.3 and 0.4 give √(0.09+0.16) = 0.5.
            jrowSVol_SVol[7] = Math.Sqrt(sum_numbers); //value
            table_SVol.Rows.Add(jrowSVol_SVol);

            #endregion

            //Reset the summed number as the next calculation will need to start at 0
            sum_numbers = 0;

            #region Build up the water SVol data table
            // Water volume is q_svol minus the net oil volume. Its sensitivities to water cut,
            // densities and salinity are therefore the negatives of the oil ones, and its q_svol
            // sensitivity is 1 minus the oil fraction, about 0.0175 with the defaults.
            DataTable table_Water_SVol = CommonFunctions.CreateInputTableAndColumns();

            //WC is U_in_Stack 0
            DataRow jrowWC_Water_SVol = table_Water_SVol.NewRow();
            jrowWC_Water_SVol[0] = "U(WC)"; //label
            jrowWC_Water_SVol[1] = "Water cut (mass basis)"; //description
            jrowWC_Water_SVol[2] = GetInput("U_WC_mass").Value; //value
            jrowWC_Water_SVol[3] = "Normal"; //distribution
            jrowWC_Water_SVol[4] = 2; //divisor
            jrowWC_Water_SVol[5] = GetInput("U_WC_mass").Value / 2; //U_x
            // Reads the water-volume sensitivity to water cut. This is the negative of the value
            // used in the net oil table, so the squared contribution is the same.
            jrowWC_Water_SVol[6] = GetOutput("c_net_water_svol_all_0").OutputUnit[VolumePerTimeUnits.m3perhr]; //base our prediction of outputs on inputs and sensitivities like this
            jrowWC_Water_SVol[7] = GetInput("U_WC_mass").Value / 2 * GetOutput("c_net_water_svol_all_0").OutputUnit[VolumePerTimeUnits.m3perhr];
            table_Water_SVol.Rows.Add(jrowWC_Water_SVol);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_WC_mass").Value / 2 * GetOutput("c_net_water_svol_all_0").OutputUnit[VolumePerTimeUnits.m3perhr], 2);

            //Rho Std Lab Data is U_in_Stack 1
            DataRow jrowRho_Std_Lab_Water_SVol = table_Water_SVol.NewRow();
            jrowRho_Std_Lab_Water_SVol[0] = "U(Rhos)"; //label
            jrowRho_Std_Lab_Water_SVol[1] = "Wet oil std density (lab result)"; //description
            jrowRho_Std_Lab_Water_SVol[2] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3]; //value
            jrowRho_Std_Lab_Water_SVol[3] = "Normal"; //distribution
            jrowRho_Std_Lab_Water_SVol[4] = 2; //divisor
            jrowRho_Std_Lab_Water_SVol[5] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            jrowRho_Std_Lab_Water_SVol[6] = GetOutput("c_net_water_svol_all_1").OutputUnit[VolumePerTimeUnits.m3perhr];
            jrowRho_Std_Lab_Water_SVol[7] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_water_svol_all_1").OutputUnit[VolumePerTimeUnits.m3perhr];
            table_Water_SVol.Rows.Add(jrowRho_Std_Lab_Water_SVol);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_water_svol_all_1").OutputUnit[VolumePerTimeUnits.m3perhr], 2);

            //Rho Std Water is U_in_Stack 2
            DataRow jrowRho_Std_Water_Water_SVol = table_Water_SVol.NewRow();
            jrowRho_Std_Water_Water_SVol[0] = "U(Wat)"; //label
            jrowRho_Std_Water_Water_SVol[1] = "Water std density"; //description
            jrowRho_Std_Water_Water_SVol[2] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3]; //value
            jrowRho_Std_Water_Water_SVol[3] = "Normal"; //distribution
            jrowRho_Std_Water_Water_SVol[4] = 2; //divisor
            jrowRho_Std_Water_Water_SVol[5] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            jrowRho_Std_Water_Water_SVol[6] = GetOutput("c_net_water_svol_all_2").OutputUnit[VolumePerTimeUnits.m3perhr];
            jrowRho_Std_Water_Water_SVol[7] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_water_svol_all_2").OutputUnit[VolumePerTimeUnits.m3perhr];
            table_Water_SVol.Rows.Add(jrowRho_Std_Water_Water_SVol);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_water_svol_all_2").OutputUnit[VolumePerTimeUnits.m3perhr], 2);

            //Salt is U_in_Stack 3
            DataRow jrowSal_Water_SVol = table_Water_SVol.NewRow();
            jrowSal_Water_SVol[0] = "U(Sal)"; //label
            jrowSal_Water_SVol[1] = "Water salinity correction"; //description
            jrowSal_Water_SVol[2] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3]; //value
            jrowSal_Water_SVol[3] = "Normal"; //distribution
            jrowSal_Water_SVol[4] = 2; //divisor
            jrowSal_Water_SVol[5] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            jrowSal_Water_SVol[6] = GetOutput("c_net_water_svol_all_3").OutputUnit[VolumePerTimeUnits.m3perhr];
            jrowSal_Water_SVol[7] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_water_svol_all_3").OutputUnit[VolumePerTimeUnits.m3perhr];
            table_Water_SVol.Rows.Add(jrowSal_Water_SVol);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_net_water_svol_all_3").OutputUnit[VolumePerTimeUnits.m3perhr], 2);


            //Uncertainity value of Standard volume Flowrate is U_in_Stack 4
            DataRow jrowSVol_Water_SVol = table_Water_SVol.NewRow();
            jrowSVol_Water_SVol[0] = "U(Svol)"; //label
            jrowSVol_Water_SVol[1] = "Std volume flowrate"; //description
            jrowSVol_Water_SVol[2] = GetInput("U_q_svol").InputUnit[VolumePerTimeUnits.m3perhr]; //value
            jrowSVol_Water_SVol[3] = "Normal"; //distribution
            jrowSVol_Water_SVol[4] = 2; //divisor
            jrowSVol_Water_SVol[5] = GetInput("U_q_svol").InputUnit[VolumePerTimeUnits.m3perhr] / 2; //U_x
            jrowSVol_Water_SVol[6] = GetOutput("c_net_water_svol_all_4").OutputUnit[VolumePerTimeUnits.m3perhr];
            jrowSVol_Water_SVol[7] = GetInput("U_q_svol").InputUnit[VolumePerTimeUnits.m3perhr] / 2 * GetOutput("c_net_water_svol_all_4").OutputUnit[VolumePerTimeUnits.m3perhr];
            table_Water_SVol.Rows.Add(jrowSVol_Water_SVol);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_q_svol").InputUnit[VolumePerTimeUnits.m3perhr] / 2 * GetOutput("c_net_water_svol_all_4").OutputUnit[VolumePerTimeUnits.m3perhr], 2);

            //At the end of the table perform a sum of squared then squareroot
            jrowSVol_Water_SVol = table_Water_SVol.NewRow();
            jrowSVol_Water_SVol[6] = "√Σ(ci·ui)²"; //label
            // Combined standard uncertainty of the water standard volume flow, built the same way
            // as the net oil total.
            jrowSVol_Water_SVol[7] = Math.Sqrt(sum_numbers); //value
            table_Water_SVol.Rows.Add(jrowSVol_Water_SVol);

            #endregion


            //Reset the summed number as the next calculation will need to start at 0
            sum_numbers = 0;

            #region Build up the Mass data table

            // The mass tables carry a sixth row, for the gross mass flow, which comes first.
            // Dry_Mass subtracts water volume × water density from q_m, so its q_m sensitivity is
            // 1.
            DataTable table_Mass = CommonFunctions.CreateInputTableAndColumns();

            //Uncertainity value of Mass 5
            DataRow jrowMass_Mass = table_Mass.NewRow();
            jrowMass_Mass[0] = "U(Mass)"; //label
            jrowMass_Mass[1] = "Gross Mass Flow rate"; //description
            jrowMass_Mass[2] = GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr]; //value
            jrowMass_Mass[3] = "Normal"; //distribution
            jrowMass_Mass[4] = 2; //divisor
            jrowMass_Mass[5] = GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr] / 2; //U_x
            // c_mass_all_5 maps to element 9 of NetMassBlockCalculations, which is C_calc's
            // sensitivity for input 4, the gross mass flow.
            jrowMass_Mass[6] = GetOutput("c_mass_all_5").OutputUnit[MassPerTimeUnits.KgPerhr];
            jrowMass_Mass[7] = GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr] / 2 * GetOutput("c_mass_all_5").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Mass.Rows.Add(jrowMass_Mass);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr] / 2 * GetOutput("c_mass_all_5").OutputUnit[MassPerTimeUnits.KgPerhr], 2);

            //WC is U_in_Stack 0
            DataRow jrowWC_Mass = table_Mass.NewRow();
            jrowWC_Mass[0] = "U(WC)"; //label
            jrowWC_Mass[1] = "Water cut (mass basis)"; //description
            jrowWC_Mass[2] = GetInput("U_WC_mass").Value; //value
            jrowWC_Mass[3] = "Normal"; //distribution
            jrowWC_Mass[4] = 2; //divisor
            jrowWC_Mass[5] = GetInput("U_WC_mass").Value / 2; //U_x
            // Net oil mass falls by water density × d(water volume)/d(WC). With q_svol at 100 m3/h
            // this is about -0.009197 × 100 × 1022 ≈ -940 kg/h per unit of water cut.
            jrowWC_Mass[6] = GetOutput("c_mass_all_0").OutputUnit[MassPerTimeUnits.KgPerhr]; //base our prediction of outputs on inputs and sensitivities like this
            jrowWC_Mass[7] = GetInput("U_WC_mass").Value / 2 * GetOutput("c_mass_all_0").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Mass.Rows.Add(jrowWC_Mass);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_WC_mass").Value / 2 * GetOutput("c_mass_all_0").OutputUnit[MassPerTimeUnits.KgPerhr], 2);

            //Rho Std Lab Data is U_in_Stack 1
            DataRow jrowRho_Std_Lab_Mass = table_Mass.NewRow();
            jrowRho_Std_Lab_Mass[0] = "U(Rhos)"; //label
            jrowRho_Std_Lab_Mass[1] = "Wet oil std density (lab result)"; //description
            jrowRho_Std_Lab_Mass[2] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3]; //value
            jrowRho_Std_Lab_Mass[3] = "Normal"; //distribution
            jrowRho_Std_Lab_Mass[4] = 2; //divisor
            jrowRho_Std_Lab_Mass[5] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            jrowRho_Std_Lab_Mass[6] = GetOutput("c_mass_all_1").OutputUnit[MassPerTimeUnits.KgPerhr];
            jrowRho_Std_Lab_Mass[7] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_mass_all_1").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Mass.Rows.Add(jrowRho_Std_Lab_Mass);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_mass_all_1").OutputUnit[MassPerTimeUnits.KgPerhr], 2);

            //Rho Std Water is U_in_Stack 2
            DataRow jrowRho_Std_Water_Mass = table_Mass.NewRow();
            jrowRho_Std_Water_Mass[0] = "U(Wat)"; //label
            jrowRho_Std_Water_Mass[1] = "Water std density"; //description
            jrowRho_Std_Water_Mass[2] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3]; //value
            jrowRho_Std_Water_Mass[3] = "Normal"; //distribution
            jrowRho_Std_Water_Mass[4] = 2; //divisor
            jrowRho_Std_Water_Mass[5] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            jrowRho_Std_Water_Mass[6] = GetOutput("c_mass_all_2").OutputUnit[MassPerTimeUnits.KgPerhr];
            jrowRho_Std_Water_Mass[7] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_mass_all_2").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Mass.Rows.Add(jrowRho_Std_Water_Mass);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_mass_all_2").OutputUnit[MassPerTimeUnits.KgPerhr], 2);

            //Salt is U_in_Stack 3
            DataRow jrowSal_Mass = table_Mass.NewRow();
            jrowSal_Mass[0] = "U(Sal)"; //label
            jrowSal_Mass[1] = "Water salinity correction"; //description
            jrowSal_Mass[2] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3]; //value
            jrowSal_Mass[3] = "Normal"; //distribution
            jrowSal_Mass[4] = 2; //divisor
            jrowSal_Mass[5] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            // The key must match the registered output name character for character. This one has
            // no underscore after the leading c, as registered in InitOutputs.
            jrowSal_Mass[6] = GetOutput("cmass_all_3").OutputUnit[MassPerTimeUnits.KgPerhr];
            jrowSal_Mass[7] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("cmass_all_3").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Mass.Rows.Add(jrowSal_Mass);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("cmass_all_3").OutputUnit[MassPerTimeUnits.KgPerhr], 2);


            //Uncertainity value of Standard volume Flowrate is U_in_Stack 4
            DataRow jrowSVol_Mass = table_Mass.NewRow();
            jrowSVol_Mass[0] = "U(Svol)"; //label
            jrowSVol_Mass[1] = "Std volume flowrate"; //description
            // The mass tables read the volume uncertainty in standard-volume units, which is the
            // same unit family the block methods use for q_svol.
            jrowSVol_Mass[2] = GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr]; //value
            jrowSVol_Mass[3] = "Normal"; //distribution
            jrowSVol_Mass[4] = 2; //divisor
            jrowSVol_Mass[5] = GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] / 2; //U_x
            // In Dry_Mass the volume flow enters only through Water_SVol × ρw, so this sensitivity
            // is about −0.0175 × ρw with the defaults, roughly −17.9 kg/h per m3/h.
            jrowSVol_Mass[6] = GetOutput("c_mass_all_4").OutputUnit[MassPerTimeUnits.KgPerhr];
            jrowSVol_Mass[7] = GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] / 2 * GetOutput("c_mass_all_4").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Mass.Rows.Add(jrowSVol_Mass);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] / 2 * GetOutput("c_mass_all_4").OutputUnit[MassPerTimeUnits.KgPerhr], 2);
            //At the end of the table perform a sum of squared then squareroot
            jrowSVol_Mass = table_Mass.NewRow();
            jrowSVol_Mass[6] = "√Σ(ci·ui)²"; //label
            jrowSVol_Mass[7] = Math.Sqrt(sum_numbers); //value
            // Combined standard uncertainty of the net oil mass flow.
            table_Mass.Rows.Add(jrowSVol_Mass);

            #endregion

            //Reset the summed number as the next calculation will need to start at 0
            sum_numbers = 0;

            #region Build up the water mass data table

            // Water mass reduces to Water_SVol × ρw, because q_m cancels between Water_Mass and
            // Dry_Mass. Its gross-mass sensitivity is therefore zero apart from rounding, so the
            // first row contributes nearly nothing.
            DataTable table_Water_Mass = CommonFunctions.CreateInputTableAndColumns();

            //Uncertainity value of Mass 5
            DataRow jrowMass_Water_Mass = table_Water_Mass.NewRow();
            jrowMass_Water_Mass[0] = "U(Mass)"; //label
            jrowMass_Water_Mass[1] = "Gross Mass Flow rate"; //description
            jrowMass_Water_Mass[2] = GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr]; //value
            jrowMass_Water_Mass[3] = "Normal"; //distribution
            jrowMass_Water_Mass[4] = 2; //divisor
            jrowMass_Water_Mass[5] = GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr] / 2; //U_x
            // Key with a double underscore. It must stay identical to the name registered in
            // InitOutputs.
            jrowMass_Water_Mass[6] = GetOutput("cwater__mass_all_5").OutputUnit[MassPerTimeUnits.KgPerhr];
            jrowMass_Water_Mass[7] = GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr] / 2 * GetOutput("cwater__mass_all_5").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Water_Mass.Rows.Add(jrowMass_Water_Mass);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr] / 2 * GetOutput("cwater__mass_all_5").OutputUnit[MassPerTimeUnits.KgPerhr], 2);

            //WC is U_in_Stack 0
            DataRow jrowWC_Water_Mass = table_Water_Mass.NewRow();
            jrowWC_Water_Mass[0] = "U(WC)"; //label
            jrowWC_Water_Mass[1] = "Water cut (mass basis)"; //description
            jrowWC_Water_Mass[2] = GetInput("U_WC_mass").Value; //value
            jrowWC_Water_Mass[3] = "Normal"; //distribution
            jrowWC_Water_Mass[4] = 2; //divisor
            jrowWC_Water_Mass[5] = GetInput("U_WC_mass").Value / 2; //U_x
            jrowWC_Water_Mass[6] = GetOutput("c_water_mass_all_0").OutputUnit[MassPerTimeUnits.KgPerhr]; //base our prediction of outputs on inputs and sensitivities like this
            jrowWC_Water_Mass[7] = GetInput("U_WC_mass").Value / 2 * GetOutput("c_water_mass_all_0").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Water_Mass.Rows.Add(jrowWC_Water_Mass);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_WC_mass").Value / 2 * GetOutput("c_water_mass_all_0").OutputUnit[MassPerTimeUnits.KgPerhr], 2);

            //Rho Std Lab Data is U_in_Stack 1
            DataRow jrowRho_Std_Lab_Mass_Water = table_Water_Mass.NewRow();
            jrowRho_Std_Lab_Mass_Water[0] = "U(Rhos)"; //label
            jrowRho_Std_Lab_Mass_Water[1] = "Wet oil std density (lab result)"; //description
            jrowRho_Std_Lab_Mass_Water[2] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3]; //value
            jrowRho_Std_Lab_Mass_Water[3] = "Normal"; //distribution
            jrowRho_Std_Lab_Mass_Water[4] = 2; //divisor
            jrowRho_Std_Lab_Mass_Water[5] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            jrowRho_Std_Lab_Mass_Water[6] = GetOutput("c_water_mass_all_1").OutputUnit[MassPerTimeUnits.KgPerhr];
            jrowRho_Std_Lab_Mass_Water[7] = GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_water_mass_all_1").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Water_Mass.Rows.Add(jrowRho_Std_Lab_Mass_Water);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Rho_std_lab").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_water_mass_all_1").OutputUnit[MassPerTimeUnits.KgPerhr], 2);

            //Rho Std Water is U_in_Stack 2
            DataRow jrowRho_Std_Water_Mass_Water = table_Water_Mass.NewRow();
            jrowRho_Std_Water_Mass_Water[0] = "U(Wat)"; //label
            jrowRho_Std_Water_Mass_Water[1] = "Water std density"; //description
            jrowRho_Std_Water_Mass_Water[2] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3]; //value
            jrowRho_Std_Water_Mass_Water[3] = "Normal"; //distribution
            jrowRho_Std_Water_Mass_Water[4] = 2; //divisor
            jrowRho_Std_Water_Mass_Water[5] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            jrowRho_Std_Water_Mass_Water[6] = GetOutput("c_water_mass_all_2").OutputUnit[MassPerTimeUnits.KgPerhr];
            jrowRho_Std_Water_Mass_Water[7] = GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_water_mass_all_2").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Water_Mass.Rows.Add(jrowRho_Std_Water_Mass_Water);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Rho_std_water").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("c_water_mass_all_2").OutputUnit[MassPerTimeUnits.KgPerhr], 2);

            //Salt is U_in_Stack 3
            DataRow jrowSal_Mass_Water = table_Water_Mass.NewRow();
            jrowSal_Mass_Water[0] = "U(Sal)"; //label
            jrowSal_Mass_Water[1] = "Water salinity correction"; //description
            jrowSal_Mass_Water[2] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3]; //value
            jrowSal_Mass_Water[3] = "Normal"; //distribution
            jrowSal_Mass_Water[4] = 2; //divisor
            jrowSal_Mass_Water[5] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2; //U_x
            // Key without an underscore after the c, matching its registration in InitOutputs.
            jrowSal_Mass_Water[6] = GetOutput("cwater_mass_all_3").OutputUnit[MassPerTimeUnits.KgPerhr];
            jrowSal_Mass_Water[7] = GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("cwater_mass_all_3").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Water_Mass.Rows.Add(jrowSal_Mass_Water);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_Sal").InputUnit[DensityUnits.Kgperm3] / 2 * GetOutput("cwater_mass_all_3").OutputUnit[MassPerTimeUnits.KgPerhr], 2);


            //Uncertainity value of Standard volume Flowrate is U_in_Stack 4
            DataRow jrowSVol_Mass_Water = table_Water_Mass.NewRow();
            jrowSVol_Mass_Water[0] = "U(Svol)"; //label
            jrowSVol_Mass_Water[1] = "Std volume flowrate"; //description
            jrowSVol_Mass_Water[2] = GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr]; //value
            jrowSVol_Mass_Water[3] = "Normal"; //distribution
            jrowSVol_Mass_Water[4] = 2; //divisor
            jrowSVol_Mass_Water[5] = GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] / 2; //U_x
            // Another double-underscore key that must match its registration exactly.
            jrowSVol_Mass_Water[6] = GetOutput("cwater__mass_all_4").OutputUnit[MassPerTimeUnits.KgPerhr];
            jrowSVol_Mass_Water[7] = GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] / 2 * GetOutput("cwater__mass_all_4").OutputUnit[MassPerTimeUnits.KgPerhr];
            table_Water_Mass.Rows.Add(jrowSVol_Mass_Water);

            //We need to square these values for the sum of uncertainties
            sum_numbers = sum_numbers + Math.Pow(GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] / 2 * GetOutput("cwater__mass_all_4").OutputUnit[MassPerTimeUnits.KgPerhr], 2);
            //At the end of the table perform a sum of squared then squareroot
            jrowSVol_Mass_Water = table_Water_Mass.NewRow();
            jrowSVol_Mass_Water[6] = "√Σ(ci·ui)²"; //label
            jrowSVol_Mass_Water[7] = Math.Sqrt(sum_numbers); //value
            // Combined standard uncertainty of the water mass flow.
            table_Water_Mass.Rows.Add(jrowSVol_Mass_Water);

            #endregion

            // Replaces the whole list each time it runs, so no rows from an earlier build remain.
            // The order here sets the order in which the client shows the tables.
            InputTables = new List<UncertaintyTable>()
            {
                //One table for each source of uncertainty
                new UncertaintyTable() { Name = "Standard volume flow rate (net oil)", Table = table_SVol },
                new UncertaintyTable() { Name = "Standard volume flow rate (water)", Table = table_Water_SVol },
                new UncertaintyTable() { Name = "Net Mass flow rate (oil)", Table = table_Mass },
                new UncertaintyTable() { Name = "Net Mass flow rate (water)", Table = table_Water_Mass }
            };



        }



        /// <summary>
        /// Builds a single four-row summary. Each row gives the value, its absolute standard
        /// uncertainty, distribution, coverage factor k, expanded absolute uncertainty and expanded
        /// relative uncertainty. Values and uncertainties are formatted as strings with a unit
        /// label appended.
        /// </summary>
        void UpdateOutputTable()
        {


            //Seperate datatable for the output table not a datatable for each type of uncertainity
            DataTable outputDataTable = CommonFunctions.CreateOutputTableAndColumns();

            //Add the expected trace uncertainty value to calculation output ID output table
            string voluemUnitNameExpected = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr); //We need the short names in brackets for the calculation

            // The unit label for kg/h is taken from the enum's description, so renaming the
            // description changes the displayed text.
            string standardMassType_LaTex_Name_Expected = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr); //Unit name for kg/hr

            //Different type for each output
            DataRow rowExpectedNetSVol = outputDataTable.NewRow();
            // Short symbol for the net oil standard volume flow.
            rowExpectedNetSVol[0] = "qso"; ;
            rowExpectedNetSVol[1] = "Standard volume flow rate (net oil)"; //description
            // Formats the number and its unit with a space between them. The cell then holds text
            // rather than a number, so any consumer must parse it to compute with it.
            rowExpectedNetSVol[2] = string.Format("{0} {1}", GetOutput("yNetSVol").OutputUnit[StandardVolumePerTimeUnits.m3perhr], voluemUnitNameExpected); //add the unit names

            //We add an SVol divide both Sm3/hr with this host of formatting to add the " " between values.
            rowExpectedNetSVol[3] = string.Format("{0} {1}", GetOutput("U_q_svol_net_abs_std").OutputUnit[StandardVolumePerTimeUnits.m3perhr], voluemUnitNameExpected); ;

            rowExpectedNetSVol[4] = "Normal"; //distribution
            // The same k is passed to Fun_Comb_Unc in every block method, so the factor shown here
            // matches the one used for the expanded values.
            rowExpectedNetSVol[5] = k; //coverage factor
            //Now report the expanded absolute uncertainty value (at the chosen coverage factor level)
            rowExpectedNetSVol[6] = string.Format("{0} {1}", GetOutput("U_q_svol_net_abs_exp").OutputUnit[StandardVolumePerTimeUnits.m3perhr], voluemUnitNameExpected);
            // Reads the relative uncertainty in percent through FactorUnits and appends a literal
            // percent sign.
            rowExpectedNetSVol[7] = (GetOutput("U_q_svol_net_rel_exp").OutputUnit[FactorUnits.PerCent] + " %");
            outputDataTable.Rows.Add(rowExpectedNetSVol);

            // Water volume row, built the same way as the net oil row.
            DataRow rowExpectedWaterSVol = outputDataTable.NewRow();
            rowExpectedWaterSVol[0] = "qsw";
            rowExpectedWaterSVol[1] = "Standard volume flow rate (water)"; //description
            rowExpectedWaterSVol[2] = string.Format("{0} {1}", GetOutput("yWaterSVol").OutputUnit[StandardVolumePerTimeUnits.m3perhr], voluemUnitNameExpected);
            rowExpectedWaterSVol[3] = string.Format("{0} {1}", GetOutput("U_q_water_svol_net_abs_std").OutputUnit[StandardVolumePerTimeUnits.m3perhr], voluemUnitNameExpected);
            rowExpectedWaterSVol[4] = "Normal"; //distribution
            rowExpectedWaterSVol[5] = k; //coverage factor
            rowExpectedWaterSVol[6] = string.Format("{0} {1}", GetOutput("U_q_water_svol_net_abs_exp").OutputUnit[StandardVolumePerTimeUnits.m3perhr], voluemUnitNameExpected);
            rowExpectedWaterSVol[7] = (GetOutput("U_q_water_svol_net_rel_exp").OutputUnit[FactorUnits.PerCent] + " %");
            outputDataTable.Rows.Add(rowExpectedWaterSVol);

            // Net oil mass row. Its cells use the kg/h label instead of the volume label.
            DataRow rowExpectedMass = outputDataTable.NewRow();
            rowExpectedMass[0] = "qmo";
            rowExpectedMass[1] = "Mass flow rate (net oil)"; //description
            rowExpectedMass[2] = string.Format("{0} {1}", GetOutput("yMass").OutputUnit[MassPerTimeUnits.KgPerhr], standardMassType_LaTex_Name_Expected);
            rowExpectedMass[3] = string.Format("{0} {1}", GetOutput("U_q_mass_net_abs_std").OutputUnit[MassPerTimeUnits.KgPerhr], standardMassType_LaTex_Name_Expected);
            rowExpectedMass[4] = "Normal"; //distribution
            rowExpectedMass[5] = k; //coverage factor
            rowExpectedMass[6] = string.Format("{0} {1}", GetOutput("U_q_mass_net_abs_exp").OutputUnit[MassPerTimeUnits.KgPerhr], standardMassType_LaTex_Name_Expected);
            rowExpectedMass[7] = (GetOutput("U_q_mass_net_rel_exp").OutputUnit[FactorUnits.PerCent] + " %");
            outputDataTable.Rows.Add(rowExpectedMass);

            // Water mass row, built the same way as the net oil mass row.
            DataRow rowExpectedWaterMass = outputDataTable.NewRow();
            rowExpectedWaterMass[0] = "qmw"; ;
            rowExpectedWaterMass[1] = "Mass flow rate (water)"; //description
            rowExpectedWaterMass[2] = string.Format("{0} {1}", GetOutput("yWaterMass").OutputUnit[MassPerTimeUnits.KgPerhr], standardMassType_LaTex_Name_Expected);
            rowExpectedWaterMass[3] = string.Format("{0} {1}", GetOutput("U_q_water_mass_net_abs_std").OutputUnit[MassPerTimeUnits.KgPerhr], standardMassType_LaTex_Name_Expected);
            rowExpectedWaterMass[4] = "Normal"; //distribution
            rowExpectedWaterMass[5] = k; //coverage factor
            rowExpectedWaterMass[6] = string.Format("{0} {1}", GetOutput("U_q_water_mass_net_abs_exp").OutputUnit[MassPerTimeUnits.KgPerhr], standardMassType_LaTex_Name_Expected);
            rowExpectedWaterMass[7] = (GetOutput("U_q_water_mass_net_rel_exp").OutputUnit[FactorUnits.PerCent] + " %");
            outputDataTable.Rows.Add(rowExpectedWaterMass);

            //Update the output table that the client will display
            OutputTable = outputDataTable;
        }

        /// <summary>
        /// Registers no option groups. Left empty, the calculation offers no selectable options.
        /// </summary>
        protected override void InitOptionGroups()
        {

        }


        protected override void InitInputs()
        {
            // The base registrations come first. The inputs below are added after them under the
            // group names given as the first argument.
            base.InitInputs();
            // The default is stored in kg/s, but the block methods read this input through the
            // kg/h indexer. The unit converter supplies the per-hour figure that the formulas use.
            AddInput("Inputs", "q_m", "Mass flow", 133491.1, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddInput("Inputs", "q_svol", "Std volume flowrate", 145.965398891261, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers); //Net standard volume flow rate
            AddInput("Inputs", "U_q_m", "Uncertainty of Mass flow", 334.49311813346, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddInput("Inputs", "U_q_svol", "Uncertainty of Std volume flowrate ", 0.422104114, false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
            // Water cut is passed as a plain scalar. Dry_SVol divides its product by 100, so the
            // value is in percent: 1.9 means 1.9 %.
            AddInput("Inputs", "U_WC_mass", "Uncertainty of  Water Cut (mass basis)", 0.959015127035024, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "WC_mass", "Water Cut (mass basis)", 1.9, false, new UTScalar(), ScalarUnits.Scalar);
            // Lab densities are read in kg/m3. Dry_SVol uses the ratio ρlab/(ρw−Sal), so with the
            // defaults ρw−Sal = 1022−29 = 993.
            AddInput("Lab data", "Rho_std_lab", "Wet oil Standard density (lab result)", 913.26, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Lab data", "Rho_std_water", "Water standard density", 1022, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Lab data", "Sal", "Water salinity correction", 29, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Lab data uncertainty parameters", "U_Rho_std_lab", "Uncertainty of Wet oil Standard density (lab result)", 2.5, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Lab data uncertainty parameters", "U_Rho_std_water", "Uncertainty of Water standard density", 30, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Lab data uncertainty parameters", "U_Sal", "Uncertainty of Water salinity correction", 5, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitOutputs()
        {
            // Base outputs are registered first. Every output below is a lambda, so the block
            // methods run again each time the base class evaluates one.
            base.InitOutputs();

            // Output group
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "U_q_svol_net_abs_std", "Absolute uncertainty in net standard volume flow rate",
                        () => new UTVolumePerTime().Convert(NetSVolBlockCalculations()[0],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "U_q_svol_net_abs_exp", "Absolute uncertainty in net standard volume flow rate",
                        () => new UTVolumePerTime().Convert(NetSVolBlockCalculations()[1],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "U_q_svol_net_rel_exp", "Relative uncertainty in net standard volume flow rate",
                        () => NetSVolBlockCalculations()[2], true, new UTFactor(), FactorUnits.PerCent),

                Value = AddOutput("Outputs", "yNetSVol", "Standard volume flow rate (net oil)",
                    () => new UTVolumePerTime().Convert(NetSVolBlockCalculations()[3],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr)
            });

            // c_net_svol_all_0 to _3 read block elements 4–7, which are C_calc's sensitivities for
            // water cut, lab density, water density and salinity. c_net_svol_all_4 reads element
            // 8, the q_svol sensitivity.
            AddOutput("Outputs", "c_net_svol_all_0", "Watercut sensitivity Coefficient",
                () => new UTVolumePerTime().Convert(NetSVolBlockCalculations()[4],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            AddOutput("Outputs", "c_net_svol_all_1", "Watercut sensitivity Coefficient",
                () => new UTVolumePerTime().Convert(NetSVolBlockCalculations()[5],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            AddOutput("Outputs", "c_net_svol_all_2", "Watercut sensitivity Coefficient",
                () => new UTVolumePerTime().Convert(NetSVolBlockCalculations()[6],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            AddOutput("Outputs", "c_net_svol_all_3", "Watercut sensitivity Coefficient",
                () => new UTVolumePerTime().Convert(NetSVolBlockCalculations()[7],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            AddOutput("Outputs", "c_net_svol_all_4", "Watercut sensitivity Coefficient",
                () => new UTVolumePerTime().Convert(NetSVolBlockCalculations()[8],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            //Water Standard volume
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "U_q_water_svol_net_abs_std", "Absolute uncertainty in net standard volume flow rate",
                        () => new UTVolumePerTime().Convert(WaterSVolBlockCalculations()[0],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "U_q_water_svol_net_abs_exp", "Absolute uncertainty in net standard volume flow rate",
                        () => new UTVolumePerTime().Convert(WaterSVolBlockCalculations()[1],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "U_q_water_svol_net_rel_exp", "Relative uncertainty in net standard volume flow rate",
                        () => WaterSVolBlockCalculations()[2], true, new UTFactor(), FactorUnits.PerCent),

                Value = AddOutput("Outputs", "yWaterSVol", "Standard volume flow rate (water)",
                    () => new UTVolumePerTime().Convert(WaterSVolBlockCalculations()[3],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr)
            });

            //We want to add all of the sacled sensitivities (coefficients) for the table too
            AddOutput("Outputs", "c_net_water_svol_all_0", "Watercut sensitivity Coefficient",
                 () => new UTVolumePerTime().Convert(WaterSVolBlockCalculations()[4],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            AddOutput("Outputs", "c_net_water_svol_all_1", "Watercut sensitivity Coefficient",
                 () => new UTVolumePerTime().Convert(WaterSVolBlockCalculations()[5],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            AddOutput("Outputs", "c_net_water_svol_all_2", "Watercut sensitivity Coefficient",
                () => new UTVolumePerTime().Convert(WaterSVolBlockCalculations()[6],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            AddOutput("Outputs", "c_net_water_svol_all_3", "Watercut sensitivity Coefficient",
                () => new UTVolumePerTime().Convert(WaterSVolBlockCalculations()[7],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            AddOutput("Outputs", "c_net_water_svol_all_4", "Watercut sensitivity Coefficient",
                () => new UTVolumePerTime().Convert(WaterSVolBlockCalculations()[8],
                            VolumePerTimeUnits.m3perhr,
                            VolumePerTimeUnits.m3pers), true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            //Net mass flow rate (oil)
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "U_q_mass_net_abs_std", "Absolute uncertainty in net standard volume flow rate",
                        () => new UTMassPerTime().Convert(NetMassBlockCalculations()[0],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "U_q_mass_net_abs_exp", "Absolute uncertainty in net standard volume flow rate",
                        () => new UTMassPerTime().Convert(NetMassBlockCalculations()[1],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "U_q_mass_net_rel_exp", "Relative uncertainty in net standard volume flow rate",
                        () => NetMassBlockCalculations()[2], true, new UTFactor(), FactorUnits.PerCent),

                Value = AddOutput("Outputs", "yMass", "Mass flow rate (net oil)",
                    () => new UTMassPerTime().Convert(NetMassBlockCalculations()[3],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr)
            });

            AddOutput("Outputs", "c_mass_all_0", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(NetMassBlockCalculations()[4],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            AddOutput("Outputs", "c_mass_all_1", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(NetMassBlockCalculations()[5],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            AddOutput("Outputs", "c_mass_all_2", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(NetMassBlockCalculations()[6],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            AddOutput("Outputs", "cmass_all_3", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(NetMassBlockCalculations()[7],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            AddOutput("Outputs", "c_mass_all_4", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(NetMassBlockCalculations()[8],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            // Element 9 holds the gross mass flow sensitivity, which exists only in the mass
            // blocks. That is why only the mass groups register a _5 output.
            AddOutput("Outputs", "c_mass_all_5", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(NetMassBlockCalculations()[9],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            //Gross water mass Flow rate
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "U_q_water_mass_net_abs_std", "Absolute uncertainty in net standard volume flow rate",
                        () => new UTMassPerTime().Convert(WaterMassBlockCalculations()[0],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),

                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "U_q_water_mass_net_abs_exp", "Absolute uncertainty in net standard volume flow rate",
                        () => new UTMassPerTime().Convert(WaterMassBlockCalculations()[1],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),

                RelativeUncertaintyExpanded = AddOutput("Outputs", "U_q_water_mass_net_rel_exp", "Relative uncertainty in net standard volume flow rate",
                        () => WaterMassBlockCalculations()[2], true, new UTFactor(), FactorUnits.PerCent),

                Value = AddOutput("Outputs", "yWaterMass", "Mass flow rate (water)",
                    () => new UTMassPerTime().Convert(WaterMassBlockCalculations()[3],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr)
            });

            AddOutput("Outputs", "c_water_mass_all_0", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(WaterMassBlockCalculations()[4],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            AddOutput("Outputs", "c_water_mass_all_1", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(WaterMassBlockCalculations()[5],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            AddOutput("Outputs", "c_water_mass_all_2", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(WaterMassBlockCalculations()[6],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            AddOutput("Outputs", "cwater_mass_all_3", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(WaterMassBlockCalculations()[7],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            AddOutput("Outputs", "cwater__mass_all_4", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(WaterMassBlockCalculations()[8],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            // Gross-mass sensitivity of the water mass, which comes out close to zero because q_m
            // cancels in Water_Mass.
            AddOutput("Outputs", "cwater__mass_all_5", "Watercut sensitivity Coefficient",
                () => new UTMassPerTime().Convert(WaterMassBlockCalculations()[9],
                            MassPerTimeUnits.KgPerhr,
                            MassPerTimeUnits.KgPers), true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
        }

        /// <summary>
        /// Net SVol calulations
        /// </summary>
        /// <returns>return the Absolute uncertainity, expended uncertainty and the relative uncertainity values</returns>
        private double[] NetSVolBlockCalculations()
        {
            // Input positions are fixed: 0 water cut, 1 lab density, 2 water density, 3 salinity,
            // 4 gross mass flow (kg/h), 5 standard volume flow (m3/h). The formula methods index
            // by these positions, so the order must not change.
            double[] _inputs = new double[] { (double)GetInput("WC_mass").InputUnit, (double)GetInput("Rho_std_lab").InputUnit, (double)GetInput("Rho_std_water").InputUnit, (double)GetInput("Sal").InputUnit, GetInput("q_m").InputUnit[MassPerTimeUnits.KgPerhr], GetInput("q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };
            // Must follow the same order as _inputs, because C_calc pairs each input with the
            // uncertainty at the same index.
            double[] _Uncertainities = new double[] { (double)GetInput("U_WC_mass").InputUnit, (double)GetInput("U_Rho_std_lab").InputUnit, (double)GetInput("U_Rho_std_water").InputUnit, (double)GetInput("U_Sal").InputUnit, GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr], GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };

            // Leaves out the gross mass uncertainty. Dry_SVol never reads position 4, so that
            // sensitivity is zero and the list keeps five entries, ordered to match
            // Ustack_Sensitivities_abs.
            double[] CommonInputVarNames = new double[] { (double)GetInput("U_WC_mass").InputUnit, (double)GetInput("U_Rho_std_lab").InputUnit, (double)GetInput("U_Rho_std_water").InputUnit, (double)GetInput("U_Sal").InputUnit, GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };

            //Make coverage factors = to div_2, do this for each input variable
            double[] covCommonInputVarNames = new double[] { 2, 2, 2, 2, 2 };

            // Element 7 of C_calc's result is the array of central-difference sensitivities ci,
            // one per input position.
            double[] absStd_Not_Squared = C_calc(_inputs, _Uncertainities, cCalcType.DrySVol)[7];

            // Skips position 4 so that the sensitivities line up one to one with
            // CommonInputVarNames and the five divisors.
            double[] Ustack_Sensitivities_abs = new double[] { absStd_Not_Squared[0], absStd_Not_Squared[1], absStd_Not_Squared[2], absStd_Not_Squared[3], absStd_Not_Squared[5] };

            // Element 6 holds the formula evaluated at the unperturbed inputs for every position,
            // so item 0 is the nominal output. This is a second C_calc run over the same inputs.
            double OutputResults = C_calc(_inputs, _Uncertainities, cCalcType.DrySVol)[6][0];

            // Combines the uncertainties, divisors, sensitivities, nominal value and k. The code
            // reads results[0], [1] and [2] from the returned array.
            double[] results = CommonFunctions.Fun_Comb_Unc(CommonInputVarNames, covCommonInputVarNames, Ustack_Sensitivities_abs, OutputResults, k);

            double OutputU_rel = results[2];

            double OutputU_abs = results[0];
            double OutputU_exp = results[1];
            // Element 0 holds results[2], 1 holds results[0], 2 holds results[1] and 3 holds the
            // nominal value. Elements 4–8 hold the sensitivities for positions 0–3 and 5. The
            // output lambdas in InitOutputs read these indexes.
            return new double[] { OutputU_rel, OutputU_abs, OutputU_exp, OutputResults, absStd_Not_Squared[0], absStd_Not_Squared[1], absStd_Not_Squared[2], absStd_Not_Squared[3], absStd_Not_Squared[5] };
        }

        /// <summary>
        /// Net Water SVol calulations
        /// </summary>
        /// <returns>return the Absolute uncertainity, expended uncertainty and the relative uncertainity values</returns>
        private double[] WaterSVolBlockCalculations()
        {
            // Uses the same six-position layout as the other blocks. Only the cCalcType passed to
            // C_calc differs.
            double[] _inputs = new double[] { (double)GetInput("WC_mass").InputUnit, (double)GetInput("Rho_std_lab").InputUnit, (double)GetInput("Rho_std_water").InputUnit, (double)GetInput("Sal").InputUnit, GetInput("q_m").InputUnit[MassPerTimeUnits.KgPerhr], GetInput("q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };
            double[] _Uncertainities = new double[] { (double)GetInput("U_WC_mass").InputUnit, (double)GetInput("U_Rho_std_lab").InputUnit, (double)GetInput("U_Rho_std_water").InputUnit, (double)GetInput("U_Sal").InputUnit, GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr], GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };

            double[] CommonInputVarNames = new double[] { (double)GetInput("U_WC_mass").InputUnit, (double)GetInput("U_Rho_std_lab").InputUnit, (double)GetInput("U_Rho_std_water").InputUnit, (double)GetInput("U_Sal").InputUnit, GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };

            //Make coverage factors = to div_2, do this for each input variable
            double[] covCommonInputVarNames = new double[] { 2, 2, 2, 2, 2 };

            // Sensitivities of Water_SVol. For each input these are the negatives of the net oil
            // ones, except at q_svol, where the value is 1 minus the oil fraction.
            double[] absStd_Not_Squared = C_calc(_inputs, _Uncertainities, cCalcType.WaterSVol)[7];

            double[] Ustack_Sensitivities_abs = new double[] { absStd_Not_Squared[0], absStd_Not_Squared[1], absStd_Not_Squared[2], absStd_Not_Squared[3], absStd_Not_Squared[5] };

            // Nominal water standard volume. With q_svol at 100 m3/h and the default lab data this
            // is about 1.747 m3/h.
            double OutputResults = C_calc(_inputs, _Uncertainities, cCalcType.WaterSVol)[6][0];

            double[] results = CommonFunctions.Fun_Comb_Unc(CommonInputVarNames, covCommonInputVarNames, Ustack_Sensitivities_abs, OutputResults, k);

            double OutputU_rel = results[2];

            double OutputU_abs = results[0];
            double OutputU_exp = results[1];
            // Same layout as NetSVolBlockCalculations, so the c_net_water_svol outputs use indexes
            // 4–8.
            return new double[] { OutputU_rel, OutputU_abs, OutputU_exp, OutputResults, absStd_Not_Squared[0], absStd_Not_Squared[1], absStd_Not_Squared[2], absStd_Not_Squared[3], absStd_Not_Squared[5] };
        }

        /// <summary>
        /// Net Mass calulations
        /// </summary>
        /// <returns>return the Absolute uncertainity, expended uncertainty and the relative uncertainity values</returns>
        private double[] NetMassBlockCalculations()
        {
            double[] _inputs = new double[] { (double)GetInput("WC_mass").InputUnit, (double)GetInput("Rho_std_lab").InputUnit, (double)GetInput("Rho_std_water").InputUnit, (double)GetInput("Sal").InputUnit, GetInput("q_m").InputUnit[MassPerTimeUnits.KgPerhr], GetInput("q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };
            double[] _Uncertainities = new double[] { (double)GetInput("U_WC_mass").InputUnit, (double)GetInput("U_Rho_std_lab").InputUnit, (double)GetInput("U_Rho_std_water").InputUnit, (double)GetInput("U_Sal").InputUnit, GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr], GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };

            // The mass blocks put the gross mass uncertainty first, and every input then follows
            // in its usual order. The divisor array therefore has six entries.
            double[] CommonInputVarNames = new double[] { GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr], (double)GetInput("U_WC_mass").InputUnit, (double)GetInput("U_Rho_std_lab").InputUnit, (double)GetInput("U_Rho_std_water").InputUnit, (double)GetInput("U_Sal").InputUnit, GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };

            //Make coverage factors = to div_2, do this for each input variable
            double[] covCommonInputVarNames = new double[] { 2, 2, 2, 2, 2, 2 };

            double[] absStd_Not_Squared = C_calc(_inputs, _Uncertainities, cCalcType.DryMass)[7];

            // Reorders the sensitivities to match CommonInputVarNames, with the gross mass
            // sensitivity at position 4 moved to the front.
            double[] Ustack_Sensitivities_abs = new double[] { absStd_Not_Squared[4], absStd_Not_Squared[0], absStd_Not_Squared[1], absStd_Not_Squared[2], absStd_Not_Squared[3], absStd_Not_Squared[5] };

            // Nominal net oil mass. With q_m at 10000 kg/h and q_svol at 100 m3/h: 10000 − 1.7474
            // × 1022 ≈ 8214 kg/h.
            double OutputResults = C_calc(_inputs, _Uncertainities, cCalcType.DryMass)[6][0];

            double[] results = CommonFunctions.Fun_Comb_Unc(CommonInputVarNames, covCommonInputVarNames, Ustack_Sensitivities_abs, OutputResults, k);

            double OutputU_rel = results[2];

            double OutputU_abs = results[0];
            double OutputU_exp = results[1];
            // Appends the gross mass sensitivity as element 9, after the five that share the
            // volume blocks' positions, so indexes 4–8 keep the same meaning across all four
            // blocks.
            return new double[] { OutputU_rel, OutputU_abs, OutputU_exp, OutputResults, absStd_Not_Squared[0], absStd_Not_Squared[1], absStd_Not_Squared[2], absStd_Not_Squared[3], absStd_Not_Squared[5], absStd_Not_Squared[4] };
        }

        /// <summary>
        /// Net Water Mass calulations
        /// </summary>
        /// <returns>return the Absolute uncertainity, expended uncertainty and the relative uncertainity values</returns>
        private double[] WaterMassBlockCalculations()
        {
            double[] _inputs = new double[] { (double)GetInput("WC_mass").InputUnit, (double)GetInput("Rho_std_lab").InputUnit, (double)GetInput("Rho_std_water").InputUnit, (double)GetInput("Sal").InputUnit, GetInput("q_m").InputUnit[MassPerTimeUnits.KgPerhr], GetInput("q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };
            double[] _Uncertainities = new double[] { (double)GetInput("U_WC_mass").InputUnit, (double)GetInput("U_Rho_std_lab").InputUnit, (double)GetInput("U_Rho_std_water").InputUnit, (double)GetInput("U_Sal").InputUnit, GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr], GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };

            double[] CommonInputVarNames = new double[] { GetInput("U_q_m").InputUnit[MassPerTimeUnits.KgPerhr], (double)GetInput("U_WC_mass").InputUnit, (double)GetInput("U_Rho_std_lab").InputUnit, (double)GetInput("U_Rho_std_water").InputUnit, (double)GetInput("U_Sal").InputUnit, GetInput("U_q_svol").InputUnit[StandardVolumePerTimeUnits.m3perhr] };

            //Make coverage factors = to div_2, do this for each input variable
            double[] covCommonInputVarNames = new double[] { 2, 2, 2, 2, 2, 2 };

            // Sensitivities of Water_Mass. The gross mass entry cancels to about zero, and the
            // rest scale the water-volume sensitivities by ρw.
            double[] absStd_Not_Squared = C_calc(_inputs, _Uncertainities, cCalcType.WaterMass)[7];

            double[] Ustack_Sensitivities_abs = new double[] { absStd_Not_Squared[4], absStd_Not_Squared[0], absStd_Not_Squared[1], absStd_Not_Squared[2], absStd_Not_Squared[3], absStd_Not_Squared[5] };

            // Nominal water mass, Water_SVol × ρw. Continuing the example, that is 1.7474 × 1022 ≈
            // 1786 kg/h.
            double OutputResults = C_calc(_inputs, _Uncertainities, cCalcType.WaterMass)[6][0];

            double[] results = CommonFunctions.Fun_Comb_Unc(CommonInputVarNames, covCommonInputVarNames, Ustack_Sensitivities_abs, OutputResults, k);

            double OutputU_rel = results[2];

            double OutputU_abs = results[0];
            double OutputU_exp = results[1];
            return new double[] { OutputU_rel, OutputU_abs, OutputU_exp, OutputResults, absStd_Not_Squared[0], absStd_Not_Squared[1], absStd_Not_Squared[2], absStd_Not_Squared[3], absStd_Not_Squared[5], absStd_Not_Squared[4] };
        }


        /// <summary>
        /// Selects which flow formula SMethod evaluates. The names are used only inside this class.
        /// </summary>
        enum cCalcType
        {
            DrySVol,
            WaterSVol,
            DryMass,
            WaterMass
        }
        /// <param name="_inputs">C1...Cn</param>
        /// <param name="_U_Stack">Uc1...Ucn</param>
        private double[][] C_calc(double[] _inputs, double[] _U_Stack, cCalcType calcType)
        {
            // uci and ci get one slot per input, so _U_Stack must be at least as long as _inputs
            // or the loop indexes past its end.
            double[] uci = new double[_inputs.Length];
            double[] ci = new double[_inputs.Length];

            double[] UnewPlus = new double[_inputs.Length];
            double[] UnewMinus = new double[_inputs.Length];

            double[] Splus = new double[_inputs.Length];
            double[] Sminus = new double[_inputs.Length];

            // Perturbs one input at a time and leaves all the others at their nominal values. For
            // six inputs this makes 18 formula evaluations per call.
            for (int tt = 0; tt <= _inputs.Length - 1; tt++)
            {
                // Saves the raised and lowered values so they can be returned for inspection at
                // elements 2 and 3.
                UnewPlus[tt] = _inputs[tt] + _U_Stack[tt];
                UnewMinus[tt] = _inputs[tt] - _U_Stack[tt];

                // _inputs is modified in place, so the caller's array is changed during the loop.
                // The next steps restore it.
                _inputs[tt] = UnewPlus[tt];

                Splus[tt] = SMethod(_inputs, calcType);

                _inputs[tt] = UnewMinus[tt];

                Sminus[tt] = SMethod(_inputs, calcType);

                // Adds the uncertainty back to the lowered value, which returns the input to its
                // nominal value before the next position is perturbed.
                _inputs[tt] = _inputs[tt] + _U_Stack[tt];

                // Central-difference slope. For Dry_SVol and q_svol: with q_svol = 100 and U = 1,
                // S+ = 101 × 0.98253 and S− = 99 × 0.98253, so ci = 1.96505/2 = 0.98253. If an
                // uncertainty is zero, S+ equals S− and the division gives NaN.
                ci[tt] = (Splus[tt] - Sminus[tt]) / (2 * _U_Stack[tt]);

                // Runs after the input is restored, so every entry holds the same nominal output.
                // That is why callers read only item 0.
                uci[tt] = SMethod(_inputs, calcType);
            }

            // Result layout: 0 the restored inputs, 1 the uncertainties, 2 and 3 the raised and
            // lowered inputs, 4 and 5 the raised and lowered outputs, 6 the nominal outputs, 7 the
            // sensitivities.
            return new double[][] { _inputs, _U_Stack, UnewPlus, UnewMinus, Splus, Sminus, uci, ci };
        }

        /// <summary>
        /// Dispatches to one formula by calcType. A value outside the four cases leaves the answer
        /// at 0.
        /// </summary>
        private double SMethod(double[] _inputs, cCalcType calcType)
        {
            double _answer = 0;

            switch (calcType)
            {
                case cCalcType.DryMass:
                    _answer = Dry_Mass(_inputs);
                    break;
                case cCalcType.DrySVol:
                    _answer = Dry_SVol(_inputs);
                    break;
                case cCalcType.WaterMass:
                    _answer = Water_Mass(_inputs);
                    break;
                case cCalcType.WaterSVol:
                    _answer = Water_SVol(_inputs);
                    break;
            }

            return _answer;
        }

        /// <summary>
        /// Net oil standard volume: q_svol × (1 − WC × ρlab/(ρw − Sal)/100). With the defaults,
        /// 913.26/993 ≈ 0.9197; × 1.9/100 ≈ 0.01747, so the oil fraction is about 0.98253. The
        /// formula never reads position 4, and ρw = Sal makes the denominator zero.
        /// </summary>
        private double Dry_SVol(double[] _inputs)
        {
            //wc_mass = _inputs[0]
            //q_svol = _inputs[5]
            return _inputs[5] * (1 - (_inputs[0] * (_inputs[1] / (_inputs[2] - _inputs[3])) / 100));
        }

        /// <summary>
        /// Water standard volume is whatever part of q_svol is not net oil: about 0.01747 × q_svol
        /// with the defaults.
        /// </summary>
        private double Water_SVol(double[] _inputs)
        {
            //wc_mass = _inputs[0]
            //q_svol = _inputs[5]
            return _inputs[5] - Dry_SVol(_inputs);
        }

        /// <summary>
        /// Subtracts the water mass, water volume × water standard density, from the gross mass
        /// flow. For q_m = 10000 kg/h and 1.7474 m3/h of water this gives about 8214 kg/h.
        /// </summary>
        private double Dry_Mass(double[] _inputs)
        {
            //wc_mass = _inputs[0]
            //q_mass = _inputs[4]
            return _inputs[4] - (Water_SVol(_inputs) * _inputs[2]);
        }

        /// <summary>
        /// Equal in exact arithmetic to Water_SVol × ρw, because q_m cancels. This is why the water
        /// mass sensitivity to gross mass flow is about zero.
        /// </summary>
        private double Water_Mass(double[] _inputs)
        {
            //wc_mass = _inputs[0]
            //q_mass = _inputs[4]
            return _inputs[4] - Dry_Mass(_inputs);
        }
    }
}
