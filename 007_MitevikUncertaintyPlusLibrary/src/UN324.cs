/*
 * Runs the inherited gas venturi calculation with a density the user enters, rather than one the
 * base derives. The constructor adds four blocks and deactivates the bl012 inputs that
 * CalculateModule fills itself. It also copies b004's neo-Pentane value into b006 whenever that
 * value changes. Each run refreshes b004, runs the base calculation, then feeds density,
 * densitometer pressure and temperature into bl012. Finally it passes bl012's density and expanded
 * absolute uncertainty into b601.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UnitConverter;

    public class UN324 : GasVenturi601
    {
        public const string CalcTitle = "Gas Venturi (Measured density)";
        public const string UncertaintyCalcRef = "UN-324";

        private Input densityInput;

        #region Building Blocks
        private BL012 bl012 = new BL012();
        #endregion

        public UN324()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(bl012);
            Blocks.Add(b006);
            Blocks.Add(b008);
            Blocks.Add(b601);

            // These three bl012 inputs are assigned on every run in CalculateModule from the
            // module's own inputs, so they are deactivated here.
            bl012.GetInput("Dens").IsActive = false;
            bl012.GetInput("Temperature").IsActive = false;
            bl012.GetInput("Pressure").IsActive = false;

            // Keeps b006's neopentane entry in step with b004. Only notifications for the Value
            // property are copied; other property changes return early.
            b004.GetInput("neo-Pentane").PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != "Value")
                    return;
                b006.GetInput("2-Dimethylpropane (Neopentane)").Value = ((Input)sender).Value;
            };

            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            base.InitInputs();

            // Added after base.InitInputs, so it follows the inherited inputs; it defaults to 25
            // kg/m3.
            densityInput = AddInput("Inputs", "Density", 25d, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        private void CalculateModule()
        {
            b004.GetCoverageFactor();
            b004.GetCompositionInputs();
            b004.GetUncertaintyOutputs();

            // The densitometer pressure fed to bl012 is read only after the base calculation has
            // run.
            base.CalculateModule();

            bl012.GetInput("Dens").Units = densityInput.Units;
            bl012.GetInput("Dens").Value = densityInput.Value;
            bl012.GetInput("Pressure").Units = densitometerPressureInput.Units;
            bl012.GetInput("Pressure").Value = densitometerPressureValue;
            bl012.GetInput("Temperature").Units = temperatureInput.Units;
            bl012.GetInput("Temperature").Value = temperatureInput.Value;
            // b601 receives both bl012's density and its expanded absolute uncertainty, each as a
            // value with its units.
            b601.GetInput("Density").Value = bl012.GetOutput("Dens").Value;
            b601.GetInput("Density").Units = bl012.GetOutput("Dens").Units;
            b601.GetInput("UDensity").Value = bl012.GetOutput("ExpAbsUnc").Value;
            b601.GetInput("UDensity").Units = bl012.GetOutput("ExpAbsUnc").Units;
        }
    }
}
