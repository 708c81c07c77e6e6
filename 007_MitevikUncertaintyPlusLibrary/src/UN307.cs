/*
 * Builds the gas orifice uncertainty calculation in which density comes from a user-entered value
 * instead of being computed. It does this by swapping block b004 for bl021 and adding b301 to the
 * inherited block list. The constructor drops energy flow from b301 by removing its third output
 * row and any input table named "Energy flow rate". On each calculation the base module runs
 * first. Pressure and temperature, with their expanded uncertainties, are then copied from b001
 * and b003 into bl021, and bl021's density values and uncertainties are copied into b301.
 * InitOutputs exposes b301's mass and standard volume flow results, for one meter and for multiple
 * meters, in fixed flow units.
 */
using System.Data;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library;

/// <summary>
/// Creates Gas Orifice Uncertainty Analysis with units at Inputs derived from Output of its previous curves
/// USE CASE: User enters a fixed density value in kg/m3
/// </summary>
public class UN307 : UN300_Gas
{
    public const string CalcTitle = "Gas Orifice (User entered density)";
    public const string UncertaintyCalcRef = "UN-307";

    /// <summary>
    /// The same instance sits in Blocks and is read in CalculateModule, so the density the user
    /// enters on it is the one forwarded to b301.
    /// </summary>
    private BL021 bl021 = new BL021();

    public UN307()
    {
        Title = CalcTitle;
        UncertaintyRef = UncertaintyCalcRef;
        Blocks.Remove(b004);
        Blocks.Add(bl021);
        Blocks.Add(b301);

        // Remove third row of the result table
        DataRow toremove = b301.OutputTable.Rows[2];
        // Index 2 requires b301's output table to hold at least three rows at construction; with
        // fewer, Rows[2] throws.
        b301.OutputTable.Rows.Remove(toremove);

        // RemoveAll drops every input table with exactly this name; if none matches, nothing
        // changes.
        b301.InputTables.RemoveAll(x => x.Name == "Energy flow rate");

        // Points the module's calculation hook at this class's CalculateModule, which wraps the
        // base calculation.
        CalculateModuleMethod = CalculateModule;
    }

    /*********************   CALCULATION METHOD   *********************/
    private void CalculateModule()
    {
        // Runs before any copying below, so the values read from b001, b003 and bl021 are those
        // present after the base step.
        base.CalculateModule();

        // Excluding EnergyFlowRate
        b301.ExcludeTableOrRow = true;

        // Transfering output values to liquid density block's inputs (Density)
        bl021.GetInput("P")
             .Units = b001.GetOutput("Pressure").Units;
        bl021.GetInput("P")
             .Value = b001.GetOutput("Pressure").Value;
        bl021.GetInput("U_Press")
             .Units = b001.GetOutput("ExpAbsUnc").Units;
        bl021.GetInput("U_Press")
             .Value = b001.GetOutput("ExpAbsUnc").Value;

        bl021.GetInput("T")
             .Units = b003.GetOutput("Temperature").Units;
        bl021.GetInput("T")
             .Value = b003.GetOutput("Temperature").Value;
        bl021.GetInput("U_Temp")
             .Units = b003.GetOutput("ExpAbsUnc").Units;
        bl021.GetInput("U_Temp")
             .Value = b003.GetOutput("ExpAbsUnc").Value;

        /* Calculation of density from user entered density value
         * Final       */
        b301.GetInput("Density")
            .Value = bl021.GetInput("Density").Value;
        // The density value is taken from bl021's input, the user's entry, while its uncertainty
        // is taken from bl021's ExpAbsDensity output.
        b301.GetInput("Density")
            .Units = bl021.GetInput("Density").Units;
        b301.GetInput("UDensity")
            .Value = bl021.GetOutput("ExpAbsDensity").Value;
        b301.GetInput("UDensity")
            .Units = bl021.GetOutput("ExpAbsDensity").Units;

        /* Calculation of density from user entered density value
         * Standard        */
        b301.GetInput("StdDensity")
            .Value = bl021.GetInput("StdDensity").Value;
        b301.GetInput("StdDensity")
            .Units = bl021.GetInput("StdDensity").Units;
        b301.GetInput("UStdDensity")
            .Value = bl021.GetOutput("ExpAbsStdDensity").Value;
        b301.GetInput("UStdDensity")
            .Units = bl021.GetOutput("ExpAbsStdDensity").Units;
        // Only standard density also forwards a relative uncertainty; the flowing density gets an
        // absolute one only.
        b301.GetInput("URelativeStdDensity")
            .Value = bl021.GetOutput("ExpRelStdDensity").Value;
        b301.GetInput("URelativeStdDensity")
            .Units = bl021.GetOutput("ExpRelStdDensity").Units;
    }

    protected override void InitOutputs()
    {
        // The returned Output objects are kept so their units can be overridden after they are
        // added.
        Output massFlowRate = AddOutput(b301.GetOutput("MassFlowRate"), true);
        Output stdFlowRate = AddOutput(b301.GetOutput("StdFlowRate"), true);
        Output expAbsUncMass = AddOutput(b301.GetOutput("MassExpAbsUnc"), true);
        Output expAbsUncStd = AddOutput(b301.GetOutput("StdExpAbsUnc"), true);
        Output expRelUncMass = AddOutput(b301.GetOutput("MassExpRelUnc"), true);
        Output expRelUncStd = AddOutput(b301.GetOutput("StdExpRelUnc"), true);

        // Flow rates and absolute uncertainties are fixed to kg/h and m3/h; relative uncertainties
        // keep whatever units b301 gives them.
        massFlowRate.Units = MassPerTimeUnits.KgPerhr;
        stdFlowRate.Units = StandardVolumePerTimeUnits.m3perhr;
        expAbsUncMass.Units = MassPerTimeUnits.KgPerhr;
        expAbsUncStd.Units = StandardVolumePerTimeUnits.m3perhr;

        AddUncertaintyOutput("Mass flow", massFlowRate, expAbsUncMass, expRelUncMass);
        AddUncertaintyOutput("Standard volume flow", stdFlowRate, expAbsUncStd, expRelUncStd);

        // Same six quantities for the multiple-meter case, added to the "MultipleMeterOutputGroup"
        // group and reported through AddUncertaintyMMOutput.
        Output massFlowRateMM = AddOutput(b301.GetOutput("MassStdAbsUncMM"), true, "MultipleMeterOutputGroup");
        Output stdFlowRateMM = AddOutput(b301.GetOutput("StdStdAbsUncMM"), true, "MultipleMeterOutputGroup");
        Output expAbsUncMassMM = AddOutput(b301.GetOutput("MassExpAbsUncMM"), true, "MultipleMeterOutputGroup");
        Output expAbsUncStdMM = AddOutput(b301.GetOutput("StdExpAbsUncMM"), true, "MultipleMeterOutputGroup");
        Output expRelUncMassMM = AddOutput(b301.GetOutput("MassExpRelUncMM"), true, "MultipleMeterOutputGroup");
        Output expRelUncStdMM = AddOutput(b301.GetOutput("StdExpRelUncMM"), true, "MultipleMeterOutputGroup");

        massFlowRateMM.Units = MassPerTimeUnits.KgPerhr;
        stdFlowRateMM.Units = StandardVolumePerTimeUnits.m3perhr;
        expAbsUncMassMM.Units = MassPerTimeUnits.KgPerhr;
        expAbsUncStdMM.Units = StandardVolumePerTimeUnits.m3perhr;

        AddUncertaintyMMOutput("Mass flow", massFlowRateMM, expAbsUncMassMM, expRelUncMassMM);
        AddUncertaintyMMOutput("Standard volume flow", stdFlowRateMM, expAbsUncStdMM, expRelUncStdMM);
    }
}
