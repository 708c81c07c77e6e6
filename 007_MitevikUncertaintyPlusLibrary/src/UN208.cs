/*
 * Builds a flare ultrasonic-meter flow uncertainty calculation by chaining four calculation
 * blocks. On each run, CalculateModule first runs the base calculation and then fills the blocks
 * in order. b001 gets pressure and b003 gets temperature, each with the coverage factor. b031
 * takes pressure, temperature and the expanded uncertainties from b001 and b003, and produces line
 * and base densities with their uncertainties. b208 receives all of these plus velocity and the
 * two Qmax values, and its gross volume, standard volume and mass flow outputs become this
 * module's results. Pressure values and units (aps, absolutePressureValue, gaugePressureInput,
 * pressureUnit) come from inherited BaseModule state.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN208 : BaseModule
    {
        public const string CalcTitle = "Flare USM (Using Velocity as M-Factor Lookup)";
        public const string UncertaintyCalcRef = "UN-208";

        private Input temperatureInput;
        private Input velocityThroughUsmInput;
        private Input qmaxInput;
        private Input qmaxLRInput;

        private Input kfactor;

        private readonly BL001 b001 = new BL001();
        private readonly BL003 b003 = new BL003();
        private readonly BL031 b031 = new BL031();
        private readonly BL208 b208 = new BL208();

        public UN208()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Each block is added to Blocks in the same order CalculateModule later fills it:
            // b001, b003, b031, then b208.
            Blocks.Add(b001);

            Blocks.Add(b003);


            Blocks.Add(b031);

            Blocks.Add(b208);

            // Every block input switched off here is one that CalculateModule overwrites on each
            // run. Its value comes from this module's own inputs or from another block's outputs.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;

            //Intermediate(Similar to the idea of prerequisites AKA Disabling the outputs to be shown as well - for use in interm only)
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;

            b031.GetInput("KFactor").IsActive = false;

            b208.GetInput("P").IsActive = false;
            b208.GetInput("t").IsActive = false;
            b208.GetInput("v").IsActive = false;
            b208.GetInput("U_P").IsActive = false;
            b208.GetInput("U_T").IsActive = false;
            b208.GetInput("Rho_line").IsActive = false;
            b208.GetInput("Rho_std").IsActive = false;
            b208.GetInput("U_Rho_line").IsActive = false;
            b208.GetInput("U_Rho_std").IsActive = false;
            b208.GetInput("Qmax").IsActive = false;
            b208.GetInput("QmaxLR").IsActive = false;

            // Hooks the private CalculateModule below as the calculation step this module runs.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {

            // The coverage factor defaults to 2. It is added before base.InitInputs, while the
            // other inputs here are added after it.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false,
            new UTScalar(), ScalarUnits.Scalar);

            base.InitInputs();

            // Defaults are 20 °C, 35 m/s through the meter, a Qmax of 40000 m3/h and a low-range
            // Qmax of 800 m3/h.
            temperatureInput = AddInput("Inputs", "Temperature", 20, true,
            new UTTemperature(), TemperatureUnits.Celcius);

            velocityThroughUsmInput = AddInput("Prerequisites", "v", "Velocity through USM", 35, true,
            new UTVelocity(), VelocityUnits.MetresPerSec);

            qmaxInput = AddInput("Inputs", "Qmax", "Qmax", 40000, true,
            new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            qmaxLRInput = AddInput("Inputs", "QmaxLR", "Qmax Low Range", 800, true,
            new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);



            // These lines run after base.InitInputs and read its inherited pressure inputs (aps,
            // gaugePressureInput, pressureUnit) to seed the blocks before any calculation.
            b208.GetInput("P").Units = aps.Units;
            b208.GetInput("P").Value = aps.Value;

            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = aps.Value;

            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;

            b001.pressureUnit.Units = pressureUnit.Units;
            b001.pressureUnit.Value = pressureUnit.Value;

            //Intermediate(Similar to the idea of prerequisites AKA Disabling the outputs to be shown as well - for use in interm only)
            b001.GetInput("KFactor").Value = kfactor.Value;

        }

        protected override void InitOutputs()
        {
            // The module's outputs are b208's own output objects re-exposed, not copies made here.
            // Each flow gets three outputs: value, absolute uncertainty and relative uncertainty.
            var Gvol = AddOutput(b208.GetOutput("Gvol"), true);
            var Gvol_U_abs = AddOutput(b208.GetOutput("Gvol_U_abs"), true);
            var Gvol_U_rel = AddOutput(b208.GetOutput("Gvol_U_rel"), true);

            var Svol = AddOutput(b208.GetOutput("Svol"), true);
            var Svol_U_abs = AddOutput(b208.GetOutput("Svol_U_abs"), true);
            var Svol_U_rel = AddOutput(b208.GetOutput("Svol_U_rel"), true);

            var mass = AddOutput(b208.GetOutput("Mass"), true);
            var mass_U_abs = AddOutput(b208.GetOutput("Mass_U_abs"), true);
            var mass_U_rel = AddOutput(b208.GetOutput("Mass_U_rel"), true);

            // Each call groups one value with its absolute and relative uncertainty under a
            // display name.
            AddUncertaintyOutput("Gross Volume Flowrate", Gvol, Gvol_U_abs, Gvol_U_rel);
            AddUncertaintyOutput("Standard Volume Flowrate", Svol, Svol_U_abs, Svol_U_rel);
            AddUncertaintyOutput("Mass Flowrate", mass, mass_U_abs, mass_U_rel);
        }
        private void CalculateModule()
        {
            // The base calculation runs before any block input is filled, so the inherited
            // pressure values read below are taken after it.
            base.CalculateModule();


            // The coverage factor is pushed into b001, b003 and b031 on every run, so a changed k
            // reaches each of those uncertainty blocks.
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;

            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;

            // Only the pressure unit's Units are copied here, not its Value as in InitInputs.
            b001.pressureUnit.Units = pressureUnit.Units;



            b003.GetInput("KFactor").Value = kfactor.Value;

            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;


            b031.GetInput("KFactor").Value = kfactor.Value;

            b031.GetInput("P").Units = aps.Units;
            b031.GetInput("P").Value = absolutePressureValue;

            b031.pressureUnit.Units = pressureUnit.Units;

            b031.GetInput("T").Units = temperatureInput.Units;
            b031.GetInput("T").Value = temperatureInput.Value;

            // b031 reads the expanded uncertainty outputs of b001 and b003, so those blocks'
            // inputs are filled above before these reads.
            b031.GetInput("UPress").Units = b001.GetOutput("ExpAbsUnc").Units;
            b031.GetInput("UPress").Value = b001.GetOutput("ExpAbsUnc").Value;

            b031.GetInput("UTemp").Units = b003.GetOutput("ExpAbsUnc").Units;
            b031.GetInput("UTemp").Value = b003.GetOutput("ExpAbsUnc").Value;


            // b208 is given absolutePressureValue here, as b001 and b031 are, so b208 works from
            // the same pressure as its pressure uncertainty.
            b208.GetInput("P").Units = aps.Units;
            b208.GetInput("P").Value = absolutePressureValue;

            b208.GetInput("t").Units = temperatureInput.Units;
            b208.GetInput("t").Value = temperatureInput.Value;

            b208.GetInput("v").Units = velocityThroughUsmInput.Units;
            b208.GetInput("v").Value = velocityThroughUsmInput.Value;

            // b208 receives the same pressure and temperature uncertainties that b031 was given.
            b208.GetInput("U_P").Units = b001.GetOutput("ExpAbsUnc").Units;
            b208.GetInput("U_P").Value = b001.GetOutput("ExpAbsUnc").Value;

            b208.GetInput("U_T").Units = b003.GetOutput("ExpAbsUnc").Units;
            b208.GetInput("U_T").Value = b003.GetOutput("ExpAbsUnc").Value;

            // Line and base densities and their expanded uncertainties all come from b031. This
            // means b031's inputs must be set before these lines.
            b208.GetInput("Rho_line").Units = b031.GetOutput("LineDensity").Units;
            b208.GetInput("Rho_line").Value = b031.GetOutput("LineDensity").Value;

            b208.GetInput("Rho_std").Units = b031.GetOutput("BaseDensity").Units;
            b208.GetInput("Rho_std").Value = b031.GetOutput("BaseDensity").Value;

            b208.GetInput("U_Rho_line").Units = b031.GetOutput("ExpAbsLineDensity").Units;
            b208.GetInput("U_Rho_line").Value = b031.GetOutput("ExpAbsLineDensity").Value;

            b208.GetInput("U_Rho_std").Units = b031.GetOutput("ExpAbsBaseDensity").Units;
            b208.GetInput("U_Rho_std").Value = b031.GetOutput("ExpAbsBaseDensity").Value;

            // Both flow limits are passed with their own units, so b208 gets m3/h unless the user
            // changes them.
            b208.GetInput("Qmax").Units = qmaxInput.Units;
            b208.GetInput("Qmax").Value = qmaxInput.Value;

            b208.GetInput("QmaxLR").Units = qmaxLRInput.Units;
            b208.GetInput("QmaxLR").Value = qmaxLRInput.Value;

            // Only b208's input and output tables are refreshed here, after all of its inputs are
            // set.
            b208.UpdateInputTable();
            b208.UpdateOutputTable();
        }
    }
}
