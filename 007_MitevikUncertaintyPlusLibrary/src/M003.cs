/*
 * Wraps the B003 block as a temperature transmitter module. The module owns the coverage factor
 * and temperature inputs and deactivates the block's matching inputs; CalculateModule copies the
 * module values into the block before it calculates. The outputs are the module temperature and
 * the block's expanded absolute uncertainty, grouped as one uncertainty output with no relative
 * part.
 */
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M003 : UncertaintyCalculation
    {
        public const string CalcTitle = "Temperature Transmitter";
        public const string UncertaintyCalcRef = "M003";

        B003 b003 = new B003();

        public M003()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b003);

            // Deactivate child inputs as they're provided by module inputs
            b003.GetInput("KFactor").IsActive = false;
            // With both block inputs inactive, the user sets only the module's inputs, and
            // CalculateModule copies them across.
            b003.GetInput("Temperature").IsActive = false;

            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
        }

        Input kfactor;
        Input temperatureInput;

        protected override void InitInputs()
        {
            // Create uncertainty inputs
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            // The default of 50 is in degrees Celsius, the same unit the temperature output
            // reports.
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Create uncertainty outputs
            Output mod_P = AddOutput("Temperature", () => (double)temperatureInput.InputUnit, true, new UTTemperature(), TemperatureUnits.Celcius);
            Output mod_PUnc = AddOutput(b003.GetOutput("ExpAbsUnc"), true);
            // A temperature uncertainty can only have an absolute uncertainty, no need for relative
            Output mod_PRelUnc = null;

            // Passing null for the relative output leaves this group with only the value and the
            // absolute uncertainty.
            AddUncertaintyOutput("Temperature", mod_P, mod_PUnc, mod_PRelUnc);
        }

        protected override void InitActivations()
        {
        }

        void CalculateModule()
        {
            // Update child module inputs with values from table
            b003.GetInput("KFactor").Value = kfactor.Value;

            // Units travel with Value so the block gets the temperature in the unit the module
            // input holds it in.
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;
        }
    }
}
