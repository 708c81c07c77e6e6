/*
 * Sets up one uncertainty calculation that chains six blocks into a single module. Module inputs
 * (coverage factor, flow rate, temperatures, density, water cut) and inherited pressure values are
 * copied into the first five blocks. Their outputs and expanded absolute uncertainties are then
 * fed into b404. The constructor registers the blocks and hides the block inputs this module
 * drives. CalculateModule does the wiring on each run and must finish with b404, because b404
 * reads the other blocks' outputs. InitOutputs exposes a gross volume result from b405 and four
 * net oil and water results from b404.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UnitConverter;
    
    public class UN404 : BaseModule
    {
        public const string CalcTitle = "Liquid Turbine (Water cut meter, no prover)";
        public const string UncertaintyCalcRef = "UN-404";
        
        /// <summary>
        /// Module-level inputs shown to the user; CalculateModule copies their values and units
        /// into the matching block inputs.
        /// </summary>
        private Input kfactor;
        private Input temperatureInput;
        private Input densitometerTempInput;
        private Input densityInput;
        private Input waterCutInput;
        private Input volumeFlowRate;

        /// <summary>
        /// One instance per block, kept in fields so CalculateModule can reach the same objects
        /// that are registered in Blocks.
        /// </summary>
        private BL001 b001 = new BL001();
        private BL003 b003 = new BL003();
        private BL012 b012 = new BL012();
        private BL036 b036 = new BL036();
        private BL405 b405 = new BL405();
        private BL404 b404 = new BL404();
        
        public UN404()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            // Blocks are added in the same order CalculateModule feeds them, ending with b404,
            // which consumes the others' outputs.
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b036);
            Blocks.Add(b405);
            Blocks.Add(b404);
            
            // Each block input switched off below gets its value from CalculateModule instead of
            // from the user, so a later edit to a block input would be overwritten on the next
            // run.
            this.densitometerPressureInput.IsActive = true;
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;
            b036.GetInput("WC").IsActive = false;
            // The per-block coverage factors are hidden because the single module KFactor input
            // (default 2) is copied into b001, b003 and b405.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b405.GetInput("KFactor").IsActive = false;
            b405.GetInput("qv").IsActive = false;
            // These b405 outputs are switched off and never passed to AddOutput, so b405
            // contributes only the gross volume flow and its uncertainties.
            b405.GetOutput("StdFlowRate").IsActive = false;
            b405.GetOutput("MassFlowRate").IsActive = false;
            // Every b404 input is hidden: all of them are filled from module inputs or from other
            // blocks' outputs in CalculateModule.
            b404.GetInput("Pd").IsActive = false;
            b404.GetInput("Td").IsActive = false;
            b404.GetInput("Pm").IsActive = false;
            b404.GetInput("Tm").IsActive = false;
            b404.GetInput("pd").IsActive = false;
            b404.GetInput("qv").IsActive = false;
            b404.GetInput("WCv").IsActive = false;
            b404.GetInput("U_Pd").IsActive = false;
            b404.GetInput("U_Td").IsActive = false;
            b404.GetInput("U_Pm").IsActive = false;
            b404.GetInput("U_Tm").IsActive = false;
            b404.GetInput("U_pd").IsActive = false;
            b404.GetInput("U_WC").IsActive = false;
            b404.GetInput("U_qv").IsActive = false;
            
            // The base class runs the calculation through this delegate, so the private
            // CalculateModule below is the entry point for each recalculation.
            this.CalculateModuleMethod = this.CalculateModule;

        }

        protected override void InitConstants()
        {
        }

        protected override void InitInputs()
        {
            // Defaults for an unedited module: k = 2, 1000 m3/h, 50 °C, and later 800 kg/m3
            // density and 10 % water cut.
            this.kfactor=AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            this.volumeFlowRate= AddInput("Inputs", "qv", "Volume flow rate", 1000,true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // Temperature and Density use the overload without a label argument, so their
            // descriptions are set on the next line instead.
            this.temperatureInput= AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            this.temperatureInput.Description = "The temperature at which the uncertainty is estimated";
            
            // The inherited inputs are added between the meter inputs above and the densitometer
            // and fluid inputs below.
            base.InitInputs();
            this.densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            this.densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
            this.densityInput.Description = "The density at which the uncertainty is estimated";
            this.waterCutInput = AddInput("Inputs", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitIntermediates()
        {
        }
        
        protected override void InitOutputs()
        {
            // The true flag is passed for every exposed block output, and each triple (flow value,
            // expanded absolute, expanded relative uncertainty) is grouped under one label further
            // down.
            var volflowrateOut = AddOutput(b405.GetOutput("VolFlowRate"), true);
            var volflowrateAbsOut = AddOutput(b405.GetOutput("VolExpAbsUnc"), true);
            var volflowrateRelOut = AddOutput(b405.GetOutput("VolExpRelUnc"), true);
            var nfrOut = AddOutput(b404.GetOutput("MassNetOilFlowRate"), true);
            var wfrOut = AddOutput(b404.GetOutput("MassWaterFlowRate"), true);
            var nstdfrOut = AddOutput(b404.GetOutput("StdNetOilFlowRate"), true);
            var wstdfrOut = AddOutput(b404.GetOutput("StdWaterFlowRate"), true);
            var nfrAbsOut = AddOutput(b404.GetOutput("MassNetOilExpAbsUnc"), true);
            var wfrAbsOut = AddOutput(b404.GetOutput("MassWaterExpAbsUnc"), true);
            var nstdfrAbsOut = AddOutput(b404.GetOutput("StdNetOilExpAbsUnc"), true);
            var wstdfrAbsOut = AddOutput(b404.GetOutput("StdWaterExpAbsUnc"), true);
            var nfrRelOut = AddOutput(b404.GetOutput("MassNetOilExpRelUnc"), true);
            var wfrRelOut = AddOutput(b404.GetOutput("MassWaterExpRelUnc"), true);
            var nstdfrRelOut = AddOutput(b404.GetOutput("StdNetOilExpRelUnc"), true);
            var wstdfrRelOut = AddOutput(b404.GetOutput("StdWaterExpRelUnc"), true);

            // Five labelled result groups: gross volume from b405, then mass and standard net oil
            // and water flows from b404.
            AddUncertaintyOutput("Gross volume flow", volflowrateOut, volflowrateAbsOut, volflowrateRelOut);
            AddUncertaintyOutput("Mass Net Oil Flow", nfrOut, nfrAbsOut, nfrRelOut);
            AddUncertaintyOutput("Mass Water Flow", wfrOut, wfrAbsOut, wfrRelOut);
            AddUncertaintyOutput("Standard Net Oil Flow", nstdfrOut, nstdfrAbsOut, nstdfrRelOut);
            AddUncertaintyOutput("Standard Water Flow", wstdfrOut, wstdfrAbsOut, wstdfrRelOut);
        }
        
        private void CalculateModule()
        {
            // Runs before any block is fed, so the inherited pressure fields and inputs read below
            // are taken after the base step.
            base.CalculateModule();
            // set up block 1
            b001.GetInput("KFactor").Value = kfactor.Value;
            // b001 gets the inherited absolute pressure in the units of aps and the gauge pressure
            // in its own input's units, and its pressure unit selector follows the module's.
            b001.GetInput("Pressure").Units = this.aps.Units;
            b001.GetInput("Pressure").Value = this.absolutePressureValue;
            b001.GetInput("GaugePressure").Units = this.gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = this.gaugePressureValue;
            b001.pressureUnit.Units = this.pressureUnit.Units;
            // set up block 3
            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;
            // set up block 12
            b012.GetInput("Dens").Units = this.densityInput.Units;
            b012.GetInput("Dens").Value = this.densityInput.Value;
            // b012 is fed with the densitometer conditions (pressure, temperature) rather than the
            // meter temperature used by b003.
            b012.GetInput("Pressure").Units = this.densitometerPressureInput.Units;
            b012.GetInput("Pressure").Value = this.densitometerPressureValue;
            b012.GetInput("Temperature").Units = this.densitometerTempInput.Units;
            b012.GetInput("Temperature").Value = this.densitometerTempInput.Value;
            // set up block 36
            b036.GetInput("WC").Units = this.waterCutInput.Units;
            b036.GetInput("WC").Value = this.waterCutInput.Value;
            // set up block 405
            b405.GetInput("KFactor").Value = this.kfactor.Value;
            // For b405 the value is assigned before the units, the reverse of the other inputs in
            // this method.
            b405.GetInput("qv").Value = this.volumeFlowRate.Value;
            b405.GetInput("qv").Units = this.volumeFlowRate.Units;
            // set up block 404
            if (this.firstTime)
            {
                b404.IgnorePropertyChanges = true;
                
            }
            b404.GetInput("Pd").Units = this.densitometerPressureInput.Units;
            b404.GetInput("Pd").Value = this.densitometerPressureValue;
            b404.GetInput("Td").Units = this.densitometerTempInput.Units;
            b404.GetInput("Td").Value = this.densitometerTempInput.Value;
            // Meter pressure and temperature come from b001 and b003 outputs, density from b012
            // and flow from b405, so those blocks must be set up above before these reads.
            b404.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b404.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;
            b404.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b404.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;
            b404.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b404.GetInput("pd").Value = b012.GetOutput("Dens").Value;
            b404.GetInput("qv").Units = b405.GetOutput("VolFlowRate").Units;
            b404.GetInput("qv").Value = b405.GetOutput("VolFlowRate").Value;
            // Water cut goes straight from the module input, while its uncertainty on U_WC comes
            // from b036.
            b404.GetInput("WCv").Units = this.waterCutInput.Units;
            b404.GetInput("WCv").Value = this.waterCutInput.Value;
            // Densitometer and meter pressure uncertainties both take b001's ExpAbsUnc, and both
            // temperature uncertainties take b003's ExpAbsUnc.
            b404.GetInput("U_Pd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Pd").Value = b001.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Td").Units = b003.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Td").Value = b003.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Pm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Pm").Value = b001.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Tm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Tm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_pd").Units = b012.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_pd").Value = b012.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_WC").Units = b036.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_WC").Value = b036.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_qv").Units = b405.GetOutput("VolExpAbsUnc").Units;
            // The flag is cleared before the final U_qv value is set, so on the first run that
            // last assignment is the only one made with changes no longer ignored; firstTime then
            // stays false for later runs.
            if (this.firstTime)
            {
                b404.IgnorePropertyChanges = false;
                this.firstTime = false;
            }
            // On later runs firstTime is false, and this assignment is made like every other
            // input.
            b404.GetInput("U_qv").Value = b405.GetOutput("VolExpAbsUnc").Value;
            
        }
    }
}
