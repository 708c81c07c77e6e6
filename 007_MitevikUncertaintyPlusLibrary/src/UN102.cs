/*
 * Builds the gas Coriolis mass-only module around a BL101 block. The constructor switches off the
 * block inputs this module supplies or ignores, and the standard-volume and energy outputs.
 * InitInputs registers the module's own inputs, and InitOutputs republishes the block's corrected
 * mass results. On each run, CalculateModule calls the base calculation and then copies the
 * coverage factor, pressure, temperature, line density and mass flow into the matching block
 * inputs.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Gas Coriolis (Basic): mass only. Wraps BL101 with gas Coriolis inputs.
    /// </summary>
    public class UN102 : BaseModule
    {
        public const string CalcTitle = "Gas Coriolis (Basic, mass only)";
        public const string UncertaintyCalcRef = "UN-102";
        /// <summary>
        /// The same instance is added to Blocks in the constructor and read by InitOutputs and
        /// CalculateModule, so replacing it later would leave those out of step.
        /// </summary>
        private BL101 b101 = new BL101();
        private Input massFlowInput;
        private Input temperatureInput;
        private Input kfactor;
        private Input lineDensityInput;

        public UN102()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            Blocks.Add(b101);

            // KFactor, qm, P and pl are deactivated here but still get values in CalculateModule;
            // the other deactivated inputs are never set by this module.
            b101.GetInput("KFactor").IsActive = false;
            b101.GetOptionGroup("CalVal").IsActive = false;
            b101.GetInput("qm").IsActive = false;
            b101.GetInput("pb").IsActive = false;
            b101.GetInput("U_ps").IsActive = false;
            b101.GetInput("CVvol").IsActive = false;
            b101.GetInput("CVmass").IsActive = false;
            b101.GetInput("UVolCal").IsActive = false;
            b101.GetInput("UMassCal").IsActive = false;
            b101.GetInput("P").IsActive = false;
            b101.GetInput("pl").IsActive = false;
            b101.GetOutput("StdVolFlow").IsActive = false;
            b101.GetOutput("StdVolStdAbsUnc").IsActive = false;
            b101.GetOutput("StdVolExpAbsUnc").IsActive = false;
            b101.GetOutput("StdVolExpRelUnc").IsActive = false;
            b101.GetOutput("EnergyFlow").IsActive = false;
            b101.GetOutput("EnergyStdAbsUnc").IsActive = false;
            b101.GetOutput("EnergyExpAbsUnc").IsActive = false;
            b101.GetOutput("EnergyExpRelUnc").IsActive = false;

            b101.ShowEnergyFlow = false;
            b101.ShowStdVolFlow = false;

            // Hooks the private CalculateModule below into the base module's calculation.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // The coverage factor defaults to 2 and passes false where the other inputs pass true.
            // It and the mass flow are added before base.InitInputs, so they come before the base
            // inputs, and temperature and line density come after them.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            massFlowInput = AddInput("Inputs", "qm", "Mass flow rate", 5000.0, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            base.InitInputs();
            temperatureInput = AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            // Line density defaults to 0.0 and is copied unchanged into the block's pl input on
            // each run.
            lineDensityInput = AddInput("Inputs", "Line density", 0.0, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // The block's own output objects are added, so the corrected mass flow and its
            // expanded absolute and relative uncertainty are the block's results, grouped under
            // one uncertainty entry.
            var massFlowOutput = AddOutput(b101.GetOutput("CorrMassFlow"), true);
            var massExpAbsUncOutput = AddOutput(b101.GetOutput("CorrMassExpAbsUnc"), true);
            var massExpRelUncOutput = AddOutput(b101.GetOutput("CorrMassExpRelUnc"), true);
            AddUncertaintyOutput("Mass flow", massFlowOutput, massExpAbsUncOutput, massExpRelUncOutput);
        }

        private void CalculateModule()
        {
            base.CalculateModule();

            // These copies run on every calculation, after base.CalculateModule; pressure is taken
            // from the BaseModule members aps (units) and absolutePressureValue (value).
            b101.GetInput("KFactor").Value = kfactor.Value;

            b101.GetInput("P").Units = aps.Units;
            b101.GetInput("P").Value = absolutePressureValue;
            b101.GetInput("Temp").Units = temperatureInput.Units;
            b101.GetInput("Temp").Value = temperatureInput.Value;

            b101.GetInput("pl").Value = lineDensityInput.Value;
            // Here Value is set before Units, the reverse of the other inputs. Setting Units only
            // relabels the value, so either order gives the same line density and mass flow.
            b101.GetInput("pl").Units = lineDensityInput.Units;

            b101.GetInput("qm").Value = massFlowInput.Value;
            b101.GetInput("qm").Units = massFlowInput.Units;
        }
    }
}
