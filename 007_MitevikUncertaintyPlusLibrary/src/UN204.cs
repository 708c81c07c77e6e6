/*
 * Computes a flow measurement uncertainty by chaining four calculation blocks. The module's own
 * inputs are copied into b001 and b003. Their expanded absolute uncertainties, ExpAbsUnc, feed
 * b031, whose line and base densities and their uncertainties then feed b201. b201 produces
 * observed volume, standard volume, mass and energy flow, each with absolute and relative expanded
 * uncertainty, and the module exposes these as its outputs. The constructor registers the blocks
 * and fixes their defaults, InitInputs creates the module inputs, and CalculateModule re-copies
 * every routed value on each run in upstream-to-downstream order.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using System.Linq;
using static Mitevik.UncertaintyPlus.Library.HelperFunctions;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN204 : BaseModule
    {
        public const string CalcTitle = "Flare Gas USM (Calculated density from MW)";
        public const string UncertaintyCalcRef = "UN-204";

        //Blocks
        private BL001 b001 = new BL001();
        private BL003 b003 = new BL003();
        private BL031 b031 = new BL031();
        private BL201 b201 = new BL201(false);

        //Inputs
        Input temperatureInput;
        Input kfactor;
        Input velocityInput;

        public UN204()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b031);
            Blocks.Add(b201);

            // These block inputs are switched off because most of them are overwritten in
            // CalculateModule from module inputs or from upstream block outputs, so values typed
            // into the block would not survive a calculation.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b031.GetInput("KFactor").IsActive = false;
            b201.GetInput("KFactor").IsActive = false;
            b201.GetInput("P").IsActive = false;
            b201.GetInput("U_P").IsActive = false;
            b201.GetInput("T").IsActive = false;
            b201.GetInput("U_T").IsActive = false;
            b201.GetInput("pl").IsActive = false;
            b201.GetInput("U_pl").IsActive = false;
            b201.GetInput("VCF").IsActive = false;
            b201.GetInput("U_VCF").IsActive = false;
            b201.GetInput("ECF").IsActive = false;
            b201.GetInput("U_ECF").IsActive = false;

            // Fixed defaults are written once, at construction; unlike the inputs above, these are
            // not deactivated, and CalculateModule never overwrites them.
            b031.GetInput("U_MW").Value = 1.8;

            b201.GetInput("Pcal").Value = 1.013;
            b201.GetInput("U_Pcal").Value = 0.01;
            b201.GetInput("Tcal").Value = 15.0;
            b201.GetInput("U_acc_loPc").Value = 5.0;
            b201.GetInput("U_acc_pc").Value = 2.0;
            b201.GetInput("U_d").Value = 2.5;
            b201.GetInput("U_inst").Value = 2.5;
            b201.GetInput("Zs").Value = 0.004;

            // The calculation is handed to the base class as a delegate and not as an override; it
            // points at the private CalculateModule below.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // This single coverage factor is copied into the KFactor input of every block in
            // CalculateModule, so all four blocks expand their uncertainties with the same k, by
            // default 2.0.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, umScalar, ScalarUnits.Scalar);

            base.InitInputs();

            // aps is used only after base.InitInputs has run, and this line then gives it a
            // default of 2.0.
            aps.Value = 2.0;
            temperatureInput = AddInput("Inputs", "Temperature", 50.0, true, umTemperature, TemperatureUnits.Celcius);
            temperatureInput.Description = "The temperature at which the uncertainty is estimated";
            velocityInput = AddInput("Inputs", "v", "Velocity", 30.0, true, umVelocity, VelocityUnits.MetresPerSec);

            // Seeds b001 before the first calculation. Here Pressure takes aps.Value, whereas
            // CalculateModule later writes absolutePressureValue into it.
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = aps.Value;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            b001.pressureUnit.Units = pressureUnit.Units;
            b001.pressureUnit.Value = pressureUnit.Value;
            b001.GetInput("KFactor").Value = kfactor.Value;
        }

        protected override void InitOutputs()
        {
            // Each module output is the b201 output object itself, so the module shows whatever
            // b201 last computed.
            var outputObVolFlowRate = AddOutput(b201.GetOutput("VolumeFlow"), true);
            var outputObVolFlowExpAbs = AddOutput(b201.GetOutput("ObVolExpAbs"), true);
            var outputObVolExpRel = AddOutput(b201.GetOutput("ObVolExpRel"), true);

            var outputStdFlowRate = AddOutput(b201.GetOutput("StdFlowRate"), true);
            var outputStdExpAbs = AddOutput(b201.GetOutput("StdExpAbs"), true);
            var outputStdExpRel = AddOutput(b201.GetOutput("StdExpRel"), true);

            var outputMassFlowRate = AddOutput(b201.GetOutput("MassFlow"), true);
            var outputMassExpAbs = AddOutput(b201.GetOutput("MassExpAbs"), true);
            var outputMassExpRel = AddOutput(b201.GetOutput("MassExpRel"), true);

            var outputEnergyFlowRate = AddOutput(b201.GetOutput("EnergyFlowRate"), true);
            var outputEnergyExpAbs = AddOutput(b201.GetOutput("EnergyExpAbs"), true);
            var outputEnergyExpRel = AddOutput(b201.GetOutput("EnergyExpRel"), true);


            // Only three value-plus-uncertainty groups are formed; the energy outputs added above
            // are left out of these groups.
            AddUncertaintyOutput("Observed volume flow rate", outputObVolFlowRate, outputObVolFlowExpAbs, outputObVolExpRel);
            AddUncertaintyOutput("Standard volume flow rate", outputStdFlowRate, outputStdExpAbs, outputStdExpRel);
            AddUncertaintyOutput("Mass flow rate", outputMassFlowRate, outputMassExpAbs, outputMassExpRel);
        }

        private void CalculateModule()
        {
            // The base calculation runs first, and the block inputs are refreshed afterwards from
            // the module fields.
            base.CalculateModule();

            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            b001.pressureUnit.Units = pressureUnit.Units;
            // b003 receives the module temperature with its own units, so the block does any unit
            // handling itself.
            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;
            // b031 reads b001's and b003's ExpAbsUnc outputs as its pressure and temperature
            // uncertainties, so those two blocks are wired before this point.
            b031.GetInput("KFactor").Value = kfactor.Value;
            b031.GetInput("P").Units = aps.Units;
            b031.GetInput("P").Value = absolutePressureValue;
            b031.pressureUnit.Units = pressureUnit.Units;
            b031.GetInput("T").Units = temperatureInput.Units;
            b031.GetInput("T").Value = temperatureInput.Value;
            b031.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b031.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;
            b031.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b031.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;
            // This option is re-applied on every run, so it holds regardless of what the block's
            // option group held before.
            b201.GetOptionGroup("Module").GetOption("MeasuredDensity").Value = true; // We dont need the user to select this option.
            b201.GetInput("KFactor").Value = kfactor.Value;
            b201.GetInput("v").Units = velocityInput.Units;
            b201.GetInput("v").Value = velocityInput.Value;
            b201.GetInput("P").Units = aps.Units;
            b201.GetInput("P").Value = absolutePressureValue;
            b201.GetInput("T").Units = temperatureInput.Units;
            b201.GetInput("T").Value = temperatureInput.Value;
            b201.GetInput("U_P").Units = b001.GetOutput("ExpAbsUnc").Units;
            b201.GetInput("U_P").Value = b001.GetOutput("ExpAbsUnc").Value;
            b201.GetInput("U_T").Units = b003.GetOutput("ExpAbsUnc").Units;
            b201.GetInput("U_T").Value = b003.GetOutput("ExpAbsUnc").Value;
            // b201's density inputs come from b031. LineDensity goes to pl and BaseDensity to
            // StdDensity, and each uncertainty is copied along with its value. Units are always
            // copied before values, so each number is read in the unit it was produced in.
            b201.GetInput("pl").Units = b031.GetOutput("LineDensity").Units;
            b201.GetInput("pl").Value = b031.GetOutput("LineDensity").Value;
            b201.GetInput("StdDensity").Units = b031.GetOutput("BaseDensity").Units;
            b201.GetInput("StdDensity").Value = b031.GetOutput("BaseDensity").Value;
            b201.GetInput("U_pl").Units = b031.GetOutput("ExpAbsLineDensity").Units;
            b201.GetInput("U_pl").Value = b031.GetOutput("ExpAbsLineDensity").Value;
            b201.GetInput("UStdDensity").Units = b031.GetOutput("ExpAbsBaseDensity").Units;
            b201.GetInput("UStdDensity").Value = b031.GetOutput("ExpAbsBaseDensity").Value;

            // Both tables are refreshed only after every input has been written, so b201 reflects
            // this run's complete set of values.
            b201.UpdateInputTable();
            b201.UpdateOutputTable();
        }
    }
}
