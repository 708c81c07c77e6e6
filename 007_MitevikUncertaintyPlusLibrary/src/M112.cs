/*
 * Builds a net-oil uncertainty calculation from six blocks. Four blocks estimate the expanded
 * uncertainty of pressure, temperature, density and water cut, and B102 estimates the Coriolis
 * mass-flow uncertainty. B112 combines those five uncertainties with the operating values into
 * gross, net-oil and water results. Every block input the module feeds is hidden, and
 * CalculateModule copies the module's six inputs into the blocks, then routes each helper block's
 * absolute uncertainty output into the matching U_ input of b112.
 */
using Newtonsoft.Json;

using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    //
    // Uncertainty Calculation [M112]: Coriolis Net Oil (Water Cut Meter).
    //
    public class M112 : UncertaintyCalculation
    {
        //
        // Aliases.
        //
        public const string CalcTitle        = "Coriolis Net Oil (Water Cut Meter)";
        public const string UncertaintyCalcRef = "M112";

        /// <summary>
        /// Constructor.
        /// </summary>
        public M112()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Create blocks.
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b036);
            Blocks.Add(b102);
            Blocks.Add(b112);

            // Set default block parameter activation.
            b102.GetOptionGroup("ShowStdVol").GetOption("No").Value = true;
            // b102's standard-volume display is turned off on the line above because the module
            // takes its standard-volume results from b112. b102's pb and U_ps stay inactive, and
            // CalculateModule never assigns them.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b036.GetInput("WC").IsActive = false;
            b102.GetInput("qm").IsActive = false;
            b102.GetInput("P").IsActive = false;
            b102.GetInput("pb").IsActive = false;
            b102.GetInput("U_ps").IsActive = false;
            b112.GetInput("Pm").IsActive = false;
            b112.GetInput("Tm").IsActive = false;
            b112.GetInput("Pd").IsActive = false;
            b112.GetInput("qm").IsActive = false;
            b112.GetInput("WC").IsActive = false;
            b112.GetInput("U_Pm").IsActive = false;
            b112.GetInput("U_Tm").IsActive = false;
            b112.GetInput("U_Pd").IsActive = false;
            b112.GetInput("U_qm").IsActive = false;
            b112.GetInput("U_WC").IsActive = false;
            // KFactor is hidden on the five blocks that CalculateModule feeds with the module's
            // coverage factor; b012's KFactor is neither hidden nor assigned.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b036.GetInput("KFactor").IsActive = false;
            b102.GetInput("KFactor").IsActive = false;
            b112.GetInput("KFactor").IsActive = false;

            // Registers the copy step as the routine the base class runs for this module.
            this.CalculateModuleMethod = CalculateModule;
        }

        /// <summary>
        /// Initialize option groups.
        /// </summary>
        protected override void InitOptionGroups()
        {
        }

        /// <summary>
        /// Initialize inputs.
        /// </summary>
        protected override void InitInputs()
        {
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)",
                2, false,
                new UTScalar(), ScalarUnits.Scalar);
            // This AddInput overload takes no label, so the meaning is given through Description.
            // Temperature follows the same pattern, while Density gets no Description.
            pressureInput = AddInput("Inputs", "Pressure",
                60, true,
                new UTPressureU(), PressureUUnits.psia);
            pressureInput.Description = "The pressure at which the uncertainty is estimated";
            temperatureInput = AddInput("Inputs", "Temperature",
                50, true,
                new UTTemperature(), TemperatureUnits.Celcius);
            temperatureInput.Description = "The temperature at which the uncertainty is estimated";
            densityInput = AddInput("Inputs", "Density",
                800, true,
                new UTDensity(), DensityUnits.Kgperm3);
            // Water cut is a percentage, so the default of 10 means 10 %. The same value and unit
            // go to both b036 and b112.
            waterCutInput = AddInput("Inputs", "WC", "Water cut",
                10, true,
                new UTFactor(), FactorUnits.PerCent);
            massFlowInput = AddInput("Inputs", "qm", "Mass flow rate",
                5000, true,
                new UTMassPerTime(), MassPerTimeUnits.KgPermin);
        }


        /// <summary>
        /// Initialize constants.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Initialize intermediates.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Initialize outputs.
        /// </summary>
        protected override void InitOutputs()
        {
            // Gross mass flow and its uncertainty come straight from b102. Every net-oil and water
            // result, mass and standard volume alike, comes from b112.
            Output uncGrossMassFlowRateOutput = AddOutput(b102.GetOutput("MassFlowRate"), true);
            Output uncGrossMassFlowAbsUncOutput = AddOutput(b102.GetOutput("MassExpAbsUnc"), true);
            Output uncGrossMassFlowRelUncOutput = AddOutput(b102.GetOutput("MassExpRelUnc"), true);
            Output uncNetOilMassFlowRateOutput = AddOutput(b112.GetOutput("MassNetOilFlowRate"), true);
            Output uncNetOilMassFlowAbsUncOutput = AddOutput(b112.GetOutput("MassNetOilExpAbsUnc"), true);
            Output uncNetOilMassFlowRelUncOutput = AddOutput(b112.GetOutput("MassNetOilExpRelUnc"), true);
            Output uncWaterMassFlowRateOutput = AddOutput(b112.GetOutput("MassWaterFlowRate"), true);
            Output uncWaterMassFlowAbsUncOutput = AddOutput(b112.GetOutput("MassWaterExpAbsUnc"), true);
            Output uncWaterMassFlowRelUncOutput = AddOutput(b112.GetOutput("MassWaterExpRelUnc"), true);
            Output uncNetOilStdFlowRateOutput = AddOutput(b112.GetOutput("StdNetOilFlowRate"), true);
            Output uncNetOilStdFlowAbsUncOutput = AddOutput(b112.GetOutput("StdNetOilExpAbsUnc"), true);
            Output uncNetOilStdFlowRelUncOutput = AddOutput(b112.GetOutput("StdNetOilExpRelUnc"), true);
            Output uncWaterStdFlowRateOutput = AddOutput(b112.GetOutput("StdWaterFlowRate"), true);
            Output uncWaterStdFlowAbsUncOutput = AddOutput(b112.GetOutput("StdWaterExpAbsUnc"), true);
            Output uncWaterStdFlowRelUncOutput = AddOutput(b112.GetOutput("StdWaterExpRelUnc"), true);

            // Set uncertainty output.
            AddUncertaintyOutput("Gross mass flow rate", uncGrossMassFlowRateOutput, uncGrossMassFlowAbsUncOutput, uncGrossMassFlowRelUncOutput);
            AddUncertaintyOutput("Mass flow rate (Net Oil)", uncNetOilMassFlowRateOutput, uncNetOilMassFlowAbsUncOutput, uncNetOilMassFlowRelUncOutput);
            AddUncertaintyOutput("Mass flow rate (Water)", uncWaterMassFlowRateOutput, uncWaterMassFlowAbsUncOutput, uncWaterMassFlowRelUncOutput);
            AddUncertaintyOutput("Standard volume flow rate (Net Oil)", uncNetOilStdFlowRateOutput, uncNetOilStdFlowAbsUncOutput, uncNetOilStdFlowRelUncOutput);
            AddUncertaintyOutput("Standard volume flow rate (Water)", uncWaterStdFlowRateOutput, uncWaterStdFlowAbsUncOutput, uncWaterStdFlowRelUncOutput);
        }

        /// <summary>
        /// Initialize activations.
        /// </summary>
        protected override void InitActivations()
        {
        }

        //
        // Initialize calcuation variables.
        //
        Input pressureInput;
        Input temperatureInput;
        Input densityInput;
        Input waterCutInput;
        Input massFlowInput;
        Input kfactor;
        /// <summary>
        /// These field initializers run before any constructor body, so the blocks exist when the
        /// constructor adds them to Blocks and when InitOutputs reads their outputs.
        /// </summary>
        B001 b001 = new B001();
        B003 b003 = new B003();
        B012 b012 = new B012();
        B036 b036 = new B036();
        B102 b102 = new B102();
        B112 b112 = new B112();

        /// <summary>
        /// Works in two stages. First the operating values and coverage factor go into the helper
        /// blocks. Then b112 receives the same operating values plus each helper's ExpAbsUnc output
        /// as it stands when copied.
        /// </summary>
        private void CalculateModule()
        {
            // [b001]: 
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;
            b003.GetInput("KFactor").Value = kfactor.Value;
            b036.GetInput("KFactor").Value = kfactor.Value;
            b102.GetInput("KFactor").Value = kfactor.Value;
            b112.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;
            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;
            b036.GetInput("WC").Units = waterCutInput.Units;
            b036.GetInput("WC").Value = waterCutInput.Value;
            // b102 takes the module pressure as P, with the value set before the units here, and
            // the module mass flow as qm.
            b102.GetInput("P").Value = pressureInput.Value;
            b102.GetInput("P").Units = pressureInput.Units;

            // [b102]: 
            b102.GetInput("qm").Value = massFlowInput.Value;
            b102.GetInput("qm").Units = massFlowInput.Units;

            // On the first call only, IgnorePropertyChanges is raised on b112 while its inputs are
            // filled, and it is lowered again before the last assignment. firstTime is then
            // cleared, so later calls fill b112 without touching the flag.
            if (firstTime)
            {
                b112.IgnorePropertyChanges = true;
            }
            // [b112]: 
            b112.GetInput("Pm").Value = pressureInput.Value;
            b112.GetInput("Pm").Units = pressureInput.Units;
            b112.GetInput("Tm").Value = temperatureInput.Value;
            b112.GetInput("Tm").Units = temperatureInput.Units;
            b112.GetInput("Pd").Value = densityInput.Value;
            b112.GetInput("Pd").Units = densityInput.Units;
            b112.GetInput("qm").Value = massFlowInput.Value;
            b112.GetInput("qm").Units = massFlowInput.Units;
            b112.GetInput("WC").Value = waterCutInput.Value;
            b112.GetInput("WC").Units = waterCutInput.Units;
            // Each U_ input comes from the helper block for the same quantity: U_Pm from b001,
            // U_Tm from b003, U_Pd from b012, U_qm from b102's mass uncertainty and U_WC from
            // b036. The unit is copied with each value so b112 reads the uncertainty in the
            // helper's unit.
            b112.GetInput("U_Pm").Value = b001.GetOutput("ExpAbsUnc").Value;
            b112.GetInput("U_Pm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b112.GetInput("U_Tm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b112.GetInput("U_Tm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b112.GetInput("U_Pd").Value = b012.GetOutput("ExpAbsUnc").Value;
            b112.GetInput("U_Pd").Units = b012.GetOutput("ExpAbsUnc").Units;
            b112.GetInput("U_qm").Value = b102.GetOutput("MassExpAbsUnc").Value;
            b112.GetInput("U_qm").Units = b102.GetOutput("MassExpAbsUnc").Units;
            b112.GetInput("U_WC").Value = b036.GetOutput("ExpAbsUnc").Value;
            if (firstTime)
            {
                b112.IgnorePropertyChanges = false;
                firstTime = false;
            }
            // This units copy follows the flag reset, so on the first call it is the one b112
            // assignment made with IgnorePropertyChanges false.
            b112.GetInput("U_WC").Units = b036.GetOutput("ExpAbsUnc").Units;
        }
    }
}
