/*
 * Estimates flow uncertainty for a liquid vortex meter with a water cut, by chaining six
 * calculation blocks and feeding each one from module inputs or from other blocks' outputs. The
 * constructor registers the blocks and switches off block inputs, most of which CalculateModule
 * later writes. InitOutputs republishes chosen b804 and b404 outputs as the module's results. On
 * each calculation the base step runs first. Then pressure, temperature, density, water cut and
 * the coverage factor go into b001, b003, b012, b036 and b804, and last every value and
 * uncertainty that b404 needs is copied from those blocks. Units are copied alongside values, so
 * each target holds the unit of its source.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;


namespace Mitevik.UncertaintyPlus.Library
{
    public class UN423 : BaseModule
    {
        public const string CalcTitle = "Liquid Vortex (Water cut meter)";
        public const string UncertaintyCalcRef = "UN-423";

        /// <summary>
        /// Coverage factor shared by b001, b003 and b804; b012 and b036 do not receive it.
        /// </summary>
        private Input kfactor;
        private Input temperatureInput;
        private Input densitometerTempInput;
        private Input densityInput;
        private Input waterCutInput;

        
        /// <summary>
        /// Field initializers run before this body, so the six blocks below already exist when they
        /// are added and configured here.
        /// </summary>
        public UN423() : base()
        {
            Title = CalcTitle;
            this.UncertaintyRef = UncertaintyCalcRef;
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b036);
            Blocks.Add(b804);
            Blocks.Add(b404);
            // Turned on here because b012 and b404 read densitometerPressureValue in
            // CalculateModule.
            densitometerPressureInput.IsActive = true;
            // Inputs switched off from here on are ones the module supplies itself. The block's
            // own input is inactive, and the module writes its value on each calculation.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive =false;
            b012.GetInput("Pressure").IsActive = false;
            b036.GetInput("WC").IsActive= false;
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b804.GetInput("KFactor").IsActive = false;
            b804.GetInput("Density").IsActive=false;
            b804.GetInput("U_Density").IsActive = false;
            b804.GetInput("OilVCF").IsActive = false;
            b804.GetInput("U_OilVCF").IsActive =false;
            // Only the volume flow output of b804 stays active; InitOutputs exposes VolFlowRate
            // and its uncertainties.
            b804.GetOutput("StdFlowRate").IsActive = false;
            b804.GetOutput("MassFlowRate").IsActive = false;
            // All fourteen b404 inputs switched off here are written in CalculateModule from
            // module inputs or other blocks' outputs.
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
            b404.GetInput("U_pd").IsActive =false;
            b404.GetInput("U_WC").IsActive = false;
            b404.GetInput("U_qv").IsActive = false;
            // Registers the private CalculateModule as the routine the base class runs for this
            // module.
            CalculateModuleMethod = CalculateModule;

        }

        private BL001 b001 = new BL001();
        private BL003 b003 = new BL003();
        private BL012 b012 = new BL012();
        private BL036 b036 = new BL036();
        private BL804 b804 = new BL804();
        private BL404 b404 = new BL404();


        protected override void InitConstants()
        {
            
        }

        protected override void InitInputs()
        {
            // Added before base.InitInputs, so the coverage factor and temperature come ahead of
            // the base inputs, and the densitometer, density and water cut inputs come after them.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            temperatureInput = AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Celcius);         
            temperatureInput.Description = "The temperature at which the uncertainty is estimated";
            base.InitInputs();
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            // Defaults: density 800 kg/m3, water cut 10 %, densitometer temperature 50 °C.
            densityInput = AddInput("Inputs", "Density", 800.0, true, new UTDensity(), DensityUnits.Kgperm3);
            densityInput.Description = "The density at which the uncertainty is estimated";
            waterCutInput = AddInput("Inputs", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent);
        }
        protected override void InitIntermediates()
        {
           
        }

        protected override void InitOutputs()
        {
            // These are the block's own output objects. Each uncertainty group pairs a value with
            // its absolute and relative expanded uncertainty.
            Output q0 = AddOutput(b804.GetOutput("VolFlowRate"), true);
            Output q0Unc = AddOutput(b804.GetOutput("VolExpAbsUnc"), true);
            Output q0RelUnc = AddOutput(b804.GetOutput("VolExpRelUnc"), true);            
            Output qo = AddOutput(b404.GetOutput("MassNetOilFlowRate"), true);
            Output qw = AddOutput(b404.GetOutput("MassWaterFlowRate"), true);            
            Output qso= AddOutput(b404.GetOutput("StdNetOilFlowRate"), true);
            Output qsw= AddOutput(b404.GetOutput("StdWaterFlowRate"), true);
            Output uqo = AddOutput(b404.GetOutput("MassNetOilExpAbsUnc"), true);
            Output uqw = AddOutput(b404.GetOutput("MassWaterExpAbsUnc"), true);
            Output uqso= AddOutput(b404.GetOutput("StdNetOilExpAbsUnc"), true);
            Output uqsw= AddOutput(b404.GetOutput("StdWaterExpAbsUnc"), true);
            Output uqoP = AddOutput(b404.GetOutput("MassNetOilExpRelUnc"), true);
            Output uqwP = AddOutput(b404.GetOutput("MassWaterExpRelUnc"), true);
            Output uqsoP = AddOutput(b404.GetOutput("StdNetOilExpRelUnc"), true);
            Output uqswP = AddOutput(b404.GetOutput("StdWaterExpRelUnc"), true);            
            // Five groups: gross volume from b804, then mass and standard-condition net oil and
            // water from b404.
            AddUncertaintyOutput("Gross volume flow", q0, q0Unc, q0RelUnc);
            AddUncertaintyOutput("Mass Net Oil Flow", qo, uqo, uqoP);
            AddUncertaintyOutput("Mass Water Flow", qw, uqw, uqwP);
            AddUncertaintyOutput("Standard Net Oil Flow", qso, uqso, uqsoP);
            AddUncertaintyOutput("Standard Water Flow", qsw, uqsw, uqswP);
        }

        private void CalculateModule()
        {
                               
            // Runs before any base-held value such as absolutePressureValue, gaugePressureValue or
            // densitometerPressureValue is read below.
            base.CalculateModule();

            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;           
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            // Passes the module's pressure unit to b001 separately from the pressure inputs
            // themselves.
            b001.pressureUnit.Units = pressureUnit.Units;
            
            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;
            
            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;
            b012.GetInput("Pressure").Units = densitometerPressureInput.Units;
            b012.GetInput("Pressure").Value = densitometerPressureValue;
            b012.GetInput("Temperature").Units = densitometerTempInput.Units;
            b012.GetInput("Temperature").Value = densitometerTempInput.Value;
           
            b036.GetInput("WC").Units = waterCutInput.Units;
            b036.GetInput("WC").Value = waterCutInput.Value;
            
            // b804's velocity input is reassigned to itself, so it keeps whatever value and unit
            // it already held.
            b804.GetInput("KFactor").Value = kfactor.Value;
            b804.GetInput("Velocity").Value = b804.GetInput("Velocity").Value;
            b804.GetInput("Velocity").Units = b804.GetInput("Velocity").Units;
            // MixDens is read from b404 before b404 receives this pass's inputs further down, so
            // b804 gets the mixture density b404 held from its earlier state.
            b804.GetInput("Density").Value = b404.GetIntermediate("MixDens").Value;
            b804.GetInput("Density").Units = b404.GetIntermediate("MixDens").Units;

            // On the first pass b404 ignores property changes while its inputs are loaded.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = true;
            }
            b404.GetInput("Pd").Units = densitometerPressureInput.Units;
            b404.GetInput("Pd").Value = densitometerPressureValue;
            b404.GetInput("Td").Units = densitometerTempInput.Units;
            b404.GetInput("Td").Value = densitometerTempInput.Value;
            // The meter pressure and temperature come from the b001 and b003 outputs, while the
            // densitometer pressure and temperature come straight from module values.
            b404.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b404.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;
            b404.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b404.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;
            b404.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b404.GetInput("pd").Value = b012.GetOutput("Dens").Value;
            // Gross volume flow from b804 becomes b404's volume input, and the raw water cut
            // input, not a b036 output, becomes its water cut.
            b404.GetInput("qv").Units = b804.GetOutput("VolFlowRate").Units;
            b404.GetInput("qv").Value = b804.GetOutput("VolFlowRate").Value;
            b404.GetInput("WCv").Units = waterCutInput.Units;
            b404.GetInput("WCv").Value = waterCutInput.Value;
            // b001's expanded uncertainty fills both U_Pd and U_Pm, and b003's fills both U_Td and
            // U_Tm.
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
            // The water cut uncertainty is the only value taken from b036.
            b404.GetInput("U_WC").Units = b036.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_WC").Value = b036.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_qv").Units = b804.GetOutput("VolExpAbsUnc").Units;
            // Change handling is switched back on before the U_qv value is assigned, so that last
            // assignment is made while changes are not ignored. Clearing firstTime means later
            // passes skip the suppression.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = false;
                firstTime = false;
            }
            b404.GetInput("U_qv").Value = b804.GetOutput("VolExpAbsUnc").Value;
        }
    }
}
