/*
 * Builds a liquid ultrasonic meter flow uncertainty by chaining five calculation blocks. Pressure
 * (b001), temperature (b003) and density (b012) results feed b016, which produces line density,
 * VCF and their expanded uncertainties. Those results and the volume flow rate feed b202, whose
 * volume, standard and mass flow rates and uncertainties become this module's outputs. The
 * constructor registers the blocks and deactivates every block input that CalculateModule
 * overwrites. CalculateModule copies module inputs and upstream block outputs into downstream
 * inputs, using whatever those outputs hold when it is called.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;

    /// <summary>
    /// Module for the liquid ultrasonic meter, referenced as M202; it has no constants,
    /// intermediates or activations of its own.
    /// </summary>
    public class M202 : UncertaintyCalculation
    {
        public const string CalcTitle = "Liquid Ultrasonic Meter";
        public const string UncertaintyCalcRef = "M202";

        /// <summary>
        /// Module-level inputs the user edits; CalculateModule copies them into the blocks.
        /// </summary>
        private Input kfactor;
        private Input pressureInput;
        private Input temperatureInput;
        private Input densitometerPressureInput;
        private Input densitometerTempInput;
        private Input densityInput;
        private Input volumeFlowRate;

        /// <summary>
        /// The blocks this module wires together. Each instance belongs to this module and is added
        /// to Blocks in the constructor.
        /// </summary>
        private B001 b001 = new B001();
        private B003 b003 = new B003();
        private B012 b012 = new B012();
        private B016 b016 = new B016();
        private B202 b202 = new B202();

        public M202()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Overrides the display title of the flow block inside this module.
            b202.Title = "Liquid USM";

            // b001, b003 and b012 feed b016, and b016 feeds b202.
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b016);
            Blocks.Add(b202);

            // Each input switched off here is written by CalculateModule from a module input or an
            // upstream block output, so it is not set separately on the block.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            // Selects the Volume option in b016's FRT option group.
            b016.GetOptionGroup("FRT").GetOption("Volume").Value = true;
            b016.GetInput("Pd").IsActive = false;
            b016.GetInput("Td").IsActive = false;
            b202.GetInput("qv").IsActive = false;
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b016.GetInput("KFactor").IsActive = false;
            b202.GetInput("KFactor").IsActive = false;

            // Passes CalculateModule to the base class as this module's calculation step.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // With the default of 2.0, CalculateModule passes 2.0 to the KFactor inputs of b001,
            // b003, b016 and b202.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            // Defaults to 1000 m3/h; passed unchanged to b202's qv input.
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000.0, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            pressureInput = AddInput("Inputs", "Pressure", 60, true, new UTPressureU(), PressureUUnits.bar);
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            // Densitometer conditions default to 0 and go straight to b016's Pd and Td inputs.
            densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 0.0, true, new UTPressureU(), PressureUUnits.bar);
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            densityInput = AddInput("Inputs", "Density", 800.0, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Republishes b202's outputs as this module's results. All nine share b202's values
            // and units.
            Output out_qv = AddOutput(b202.GetOutput("VolFlowRate"), true, "Flow Rate");
            Output out_qv_ss = AddOutput(b202.GetOutput("StdFlowRate"), true, "Flow Rate");
            Output out_qm = AddOutput(b202.GetOutput("MassFlowRate"), true, "Flow Rate");
            Output out_qv_u = AddOutput(b202.GetOutput("VolExpAbsUnc"), true, "Absolute Uncertainty (k=2)");
            Output out_qv_ss_u = AddOutput(b202.GetOutput("StdExpAbsUnc"), true, "Absolute Uncertainty (k=2)");
            Output out_qm_u = AddOutput(b202.GetOutput("MassExpAbsUnc"), true, "Absolute Uncertainty (k=2)");
            Output out_qv_rel_u = AddOutput(b202.GetOutput("VolExpRelUnc"), true, "Relative Uncertainty (k=2)");
            Output out_qv_ss_rel_u = AddOutput(b202.GetOutput("StdExpRelUnc"), true, "Relative Uncertainty (k=2)");
            Output out_qm_rel_u = AddOutput(b202.GetOutput("MassExpRelUnc"), true, "Relative Uncertainty (k=2)");
            // Groups each flow rate with its absolute and relative uncertainty under the Volume,
            // Standard and Mass headings.
            AddUncertaintyOutput("Volume", out_qv, out_qv_u, out_qv_rel_u);
            AddUncertaintyOutput("Standard", out_qv_ss, out_qv_ss_u, out_qv_ss_rel_u);
            AddUncertaintyOutput("Mass", out_qm, out_qm_u, out_qm_rel_u);
        }

        protected override void InitActivations()
        {
        }

        private void CalculateModule()
        {
            // Set inputs for the 001 block
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;

            // Set inputs for the 003 block
            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            // Set inputs for the 012 block
            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;

            // Set inputs for the 016 block
            b016.PressureKfactor = (double)b001.GetInput("KFactor").InputUnit;
            b016.TemperatureKfactor = (double)b003.GetInput("KFactor").InputUnit;
            // The density block has no KFactor input set here, so b016 uses a fixed 2.0 for
            // measured density.
            b016.MeasuredDensityKfactor = 2.0;
            b016.GetInput("KFactor").Value = kfactor.Value;
            // The measured pressure and temperature come from b001 and b003 outputs, not the raw
            // module inputs, together with their units.
            b016.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b016.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;
            b016.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b016.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;
            b016.GetInput("Pd").Units = densitometerPressureInput.Units;
            b016.GetInput("Pd").Value = densitometerPressureInput.Value;
            b016.GetInput("Td").Units = densitometerTempInput.Units;
            b016.GetInput("Td").Value = densitometerTempInput.Value;
            // Measured density and its uncertainty come from b012's outputs.
            b016.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b016.GetInput("pd").Value = b012.GetOutput("Dens").Value;
            b016.GetInput("U_pressm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressm").Value = b001.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_Mden").Units = b012.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_Mden").Value = b012.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;
            // The densitometer pressure and temperature uncertainties reuse the line pressure and
            // temperature uncertainties from b001 and b003. No separate densitometer sensor
            // uncertainty is computed.
            b016.GetInput("U_pressd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressd").Value = b001.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_tempd").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempd").Value = b003.GetOutput("ExpAbsUnc").Value;

            // Set inputs for the 202 block
            b202.VCFKfactor = (double)b016.GetInput("KFactor").InputUnit;
            b202.GetInput("KFactor").Value = kfactor.Value;
            // Flow rate comes straight from the module input. Density, VCF and their uncertainties
            // come from b016, so b016's outputs must be current when this step runs.
            b202.GetInput("qv").Value = volumeFlowRate.Value;
            b202.GetInput("qv").Units = volumeFlowRate.Units;
            b202.GetInput("Density").Value = b016.GetOutput("LineDen").Value;
            b202.GetInput("Density").Units = b016.GetOutput("LineDen").Units;
            b202.GetInput("U_Density").Value = b016.GetOutput("LineDenExpAbsUnc").Value;
            b202.GetInput("U_Density").Units = b016.GetOutput("LineDenExpAbsUnc").Units;
            b202.GetInput("VCF").Value = b016.GetOutput("VCF").Value;
            b202.GetInput("VCF").Units = b016.GetOutput("VCF").Units;
            b202.GetInput("U_VCF").Value = b016.GetOutput("VCFExpAbsUnc").Value;
            b202.GetInput("U_VCF").Units = b016.GetOutput("VCFExpAbsUnc").Units;
        }
    }
}
