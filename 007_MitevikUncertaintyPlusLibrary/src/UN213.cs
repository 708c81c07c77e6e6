/*
 * Sets up a GasTurbine211 calculation that feeds bl021 results into bl211 and reports mass flow.
 * The constructor registers bl021 and then bl211, turns on bl211's StandardDensity option, removes
 * its fourth output row and its energy flow input table, and installs its own CalculateModule.
 * InitOutputs adds the mass flow value with its expanded absolute and relative uncertainty, once
 * for a single meter and once for the multiple meter output group. CalculateModule runs the base
 * calculation and passes pressure and temperature with their uncertainties from bl001 and bl003
 * into bl021. It then copies density and standard density, with their uncertainties, into bl211.
 */
using Mitevik.Pelrevo.Calculation;

using Mitevik.UncertaintyPlus.Model;
using System.Collections.Generic;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN213 : GasTurbine211
    {
        public const string CalcTitle = "Gas Turbine (Basic)";
        public const string UncertaintyCalcRef = "UN-213";

        private BL021 bl021 = new BL021();

        public UN213()
            : base()
        {
            this.Title = CalcTitle;
            this.UncertaintyRef = UncertaintyCalcRef;

            //UN211 block
            this.Blocks.Add(bl021);
            this.Blocks.Add(bl211);

            this.bl211.GetOptionGroup("Module").GetOption("StandardDensity").Value = true;

            var row3 = bl211.OutputTable.Rows[3];
            // Rows.Remove takes the row out immediately, unlike Delete, so no AcceptChanges call
            // is needed here. The output table must have at least four rows.
            bl211.OutputTable.Rows.Remove(row3);

            this.bl211.InputTables.RemoveAll(x => x.Name == "Energy flow rate");
            
            this.CalculateModuleMethod = this.CalculateModule;
        }

        protected override void InitOutputs()
        {
            base.InitOutputs();

            // Each value, absolute uncertainty and relative uncertainty triple is grouped under
            // the "Mass flow rate" label by AddUncertaintyOutput.
            var MassFlow = this.AddOutput(bl211.GetOutput("MassFlow"), active: true);
            var MassExpAbsUnc = this.AddOutput(bl211.GetOutput("MassExpAbsUnc"), active: true);
            var MassExpRelUnc = this.AddOutput(bl211.GetOutput("MassExpRelUnc"), active: true);
            this.AddUncertaintyOutput("Mass flow rate", MassFlow, MassExpAbsUnc, MassExpRelUnc);


            // The multiple meter outputs go into MultipleMeterOutputGroup and are registered
            // separately through AddUncertaintyMMOutput.
            var MassFlowMM = this.AddOutput(bl211.GetOutput("MassFlowMM"), active: true, groupId: "MultipleMeterOutputGroup");
            var MassExpAbsUncMM = this.AddOutput(bl211.GetOutput("MassExpAbsUncMM"), active: true, groupId: "MultipleMeterOutputGroup");
            var MassExpRelUncMM = this.AddOutput(bl211.GetOutput("MassExpRelUncMM"), active: true, groupId: "MultipleMeterOutputGroup");
            this.AddUncertaintyMMOutput("Mass flow rate", MassFlowMM, MassExpAbsUncMM, MassExpRelUncMM);
        }

        private void CalculateModule()
        {
            base.CalculateModule();

            // Only ExcludeTableOrRow2 is set here, so ExcludeTableOrRow keeps whatever value it
            // already had.
            this.bl211.ExcludeTableOrRow2 = true;


            this.bl021.GetInput("P").Units = this.bl001.GetOutput("Pressure").Units;
            this.bl021.GetInput("P").Value = this.bl001.GetOutput("Pressure").Value;

            this.bl021.GetInput("U_Press").Units = this.bl001.GetOutput("ExpAbsUnc").Units;
            this.bl021.GetInput("U_Press").Value = this.bl001.GetOutput("ExpAbsUnc").Value;

            this.bl021.GetInput("T").Units = this.bl003.GetOutput("Temperature").Units;
            this.bl021.GetInput("T").Value = this.bl003.GetOutput("Temperature").Value;

            this.bl021.GetInput("U_Temp").Units = this.bl003.GetOutput("ExpAbsUnc").Units;
            this.bl021.GetInput("U_Temp").Value = this.bl003.GetOutput("ExpAbsUnc").Value;

            // The density and standard density values are read from bl021's inputs, while their
            // uncertainties come from bl021's outputs.
            this.bl211.GetInput("Density").Value = this.bl021.GetInput("Density").Value;
            this.bl211.GetInput("Density").Units = this.bl021.GetInput("Density").Units;

            this.bl211.GetInput("U_Density").Value = this.bl021.GetOutput("ExpAbsDensity").Value;
            this.bl211.GetInput("U_Density").Units = this.bl021.GetOutput("ExpAbsDensity").Units;

            this.bl211.GetInput("U_Density_Relative").Units = this.bl021.GetOutput("ExpRelDensity").Units;
            this.bl211.GetInput("U_Density_Relative").Value = this.bl021.GetOutput("ExpRelDensity").Value;


            this.bl211.GetInput("StdDensity").Value = this.bl021.GetInput("StdDensity").Value;
            this.bl211.GetInput("StdDensity").Units = this.bl021.GetInput("StdDensity").Units;

            this.bl211.GetInput("UStdDensity").Value = this.bl021.GetOutput("ExpAbsStdDensity").Value;
            this.bl211.GetInput("UStdDensity").Units = this.bl021.GetOutput("ExpAbsStdDensity").Units;

            this.bl211.GetInput("URelativeStdDensity").Value = this.bl021.GetOutput("ExpRelStdDensity").Value;
            this.bl211.GetInput("URelativeStdDensity").Units = this.bl021.GetOutput("ExpRelStdDensity").Units;
        }
    }
}
