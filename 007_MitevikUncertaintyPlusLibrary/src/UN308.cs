using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library;

/// <summary>
/// Creates Liquid Orifice Uncertainty Analysis with units at Inputs derived from Output of its previous curves
/// USE CASE: User enters a fixed density value in kg/m3
/// </summary>
public class UN308 : UN300_Liquid
{
    public const string CalcTitle = "Liquid Orifice (User entered density)";
    public const string UncertaintyCalcRef = "UN-308";

    private BL021 bl021 = new BL021();

    /// <summary>
    /// Unlike UN307, b004 stays in Blocks. bl021 and b303 are appended after the inherited blocks
    /// in this order.
    /// </summary>
    public UN308()
    {
        Title = CalcTitle;
        UncertaintyRef = UncertaintyCalcRef;
        Blocks.Add(bl021);
        Blocks.Add(b303);

        // Density is user-entered, so the densitometer temperature, pressure and measured density
        // inputs are switched off.
        densitometerTempInput.IsActive = false;
        densitometerPressureInput.IsActive = false;
        densityInput.IsActive = false;

        // Starting values for the entered densities. No units are set here, so they take whatever
        // units bl021's inputs already carry.
        bl021.GetInput("Density")
             .Value = 830;
        bl021.GetInput("StdDensity")
             .Value = 850;

        CalculateModuleMethod = CalculateModule;
    }

    /*********************   CALCULATION METHOD   *********************/
    private void CalculateModule()
    {
        // The base runs first so b001 and b003 outputs are current before they are copied into
        // bl021.
        base.CalculateModule();

        // Excluding EnergyFlowRate
        b303.ExcludeTableOrRow = true;

        // Transfering output values to liquid density block's inputs (Density)
        bl021.GetInput("P")
             .Units = b001.GetOutput("Pressure").Units;
        // Units are copied alongside each value so bl021 reads the number in the units b001 and
        // b003 produced.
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
        b303.GetInput("Density")
            .Value = bl021.GetInput("Density").Value;
        b303.GetInput("Density")
            .Units = bl021.GetInput("Density").Units;
        // The density passes straight from bl021's input, while its uncertainty comes from bl021's
        // outputs.
        b303.GetInput("UDensity")
            .Value = bl021.GetOutput("ExpAbsDensity").Value;
        b303.GetInput("UDensity")
            .Units = bl021.GetOutput("ExpAbsDensity").Units;

        /* Calculation of density from user entered density value
        * Standard       */
        b303.GetInput("StdDensity")
            .Value = bl021.GetInput("StdDensity").Value;
        b303.GetInput("StdDensity")
            .Units = bl021.GetInput("StdDensity").Units;
        b303.GetInput("UStdDensity")
            .Value = bl021.GetOutput("ExpAbsStdDensity").Value;
        b303.GetInput("UStdDensity")
            .Units = bl021.GetOutput("ExpAbsStdDensity").Units;
        b303.GetInput("URelativeStdDensity")
             .Value = bl021.GetOutput("ExpRelStdDensity").Value;
        b303.GetInput("URelativeStdDensity")
             .Units = bl021.GetOutput("ExpRelStdDensity").Units;
    }
}
