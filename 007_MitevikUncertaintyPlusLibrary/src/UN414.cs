/*
 * Builds a liquid ultrasonic meter uncertainty calculation by chaining six building blocks. The
 * constructor registers the blocks and switches off the block inputs that are fed internally.
 * InitInputs and InitOutputs define the user-facing inputs and re-expose selected block outputs as
 * grouped uncertainty results. On each calculation, CalculateModule copies the module inputs into
 * b001 (pressure), b003 (temperature), b012 (density), b036 (water cut) and b202 (volume flow). It
 * then passes their expanded uncertainties, together with the process values, into b404, which
 * supplies the net oil and water results.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN414 : BaseModule
    {
        public const string CalcTitle = "Liquid USM (Water cut meter, no prover)";
        public const string UncertaintyCalcRef = "UN-414";
        private Input kfactor;
        private Input temperatureInput;
        private Input densitometerTempInput;
        private Input densityInput;
        private Input volumeFlowRate;
        private Input waterCutInput;

        /// <summary>
        /// Each block is created once per module and kept for its lifetime, so values copied into
        /// it persist between calculations.
        /// </summary>
        private BL001 b001 = new BL001();
        private BL003 b003 = new BL003();
        private BL012 b012 = new BL012();
        private BL036 b036 = new BL036();
        private BL202 b202 = new BL202();
        private BL404 b404 = new BL404();

        public UN414()
        {
            this.Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b036);
            Blocks.Add(b202);
            Blocks.Add(b404);

            // Turns on the inherited densitometer pressure input, because CalculateModule passes
            // its value to b012 as Pressure and to b404 as Pd.
            this.densitometerPressureInput.IsActive = true;
            // Block inputs that repeat a module input are deactivated; CalculateModule overwrites
            // them from the module inputs on every calculation.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;
            b036.GetInput("WC").IsActive = false;
            b202.GetInput("qv").IsActive = false;


            //set statically calculated inputs as inactive
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b036.GetInput("KFactor").IsActive = false;
            b202.GetInput("KFactor").IsActive = false;

            // b202 contributes only its gross volume flow; its standard and mass flow outputs are
            // hidden, and the net oil and water mass and standard flows come from b404.
            b202.GetOutput("StdFlowRate").IsActive = false;
            b202.GetOutput("MassFlowRate").IsActive = false;
            // Every b404 input, whether a process value or an uncertainty, is filled by
            // CalculateModule from module inputs or from other blocks' outputs.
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

            // Registers CalculateModule as this module's calculation routine in place of the base
            // one.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // Defaults are coverage factor 2.0, 1000 m3/d, 50 °C metering temperature, 50 °C
            // densitometer temperature, 800 kg/m3 and 10 % water cut; this single coverage factor
            // is copied into b001, b003, b036 and b202.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perd);
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            // The base inputs are added after the metering inputs and before the densitometer
            // inputs, which fixes their place in the input list.
            base.InitInputs();

            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
            waterCutInput = AddInput("Inputs", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent);
        }


        /// <summary>
        /// No constants or intermediates are defined here; every value comes from inputs or block
        /// outputs.
        /// </summary>
        protected override void InitConstants()
        {

        }

        protected override void InitIntermediates()
        {

        }

        protected override void InitOutputs()
        {
            // Each output is a block output re-exposed on the module, and the blocks' own objects
            // are passed in rather than copies of their values.
            var VolFlowRate_B202 = AddOutput(b202.GetOutput("VolFlowRate"), true);
            var VolExpAbsUnc_B202 = AddOutput(b202.GetOutput("VolExpAbsUnc"), true);
            var VolExpRelUnc_B202 = AddOutput(b202.GetOutput("VolExpRelUnc"), true);
            var MassNetOilFlowRate = AddOutput(b404.GetOutput("MassNetOilFlowRate"), true);
            var MassWaterFlowRate = AddOutput(b404.GetOutput("MassWaterFlowRate"), true);
            var StdNetOilFlowRate = AddOutput(b404.GetOutput("StdNetOilFlowRate"), true);
            var StdWaterFlowRate = AddOutput(b404.GetOutput("StdWaterFlowRate"), true);
            var MassNetOilExpAbsUnc = AddOutput(b404.GetOutput("MassNetOilExpAbsUnc"), true);
            var MassWaterExpAbsUnc = AddOutput(b404.GetOutput("MassWaterExpAbsUnc"), true);
            var StdNetOilExpAbsUnc = AddOutput(b404.GetOutput("StdNetOilExpAbsUnc"), true);
            var StdWaterExpAbsUnc = AddOutput(b404.GetOutput("StdWaterExpAbsUnc"), true);
            var MassNetOilExpRelUnc = AddOutput(b404.GetOutput("MassNetOilExpRelUnc"), true);
            var MassWaterExpRelUnc = AddOutput(b404.GetOutput("MassWaterExpRelUnc"), true);
            var StdNetOilExpRelUnc = AddOutput(b404.GetOutput("StdNetOilExpRelUnc"), true);
            var StdWaterExpRelUnc = AddOutput(b404.GetOutput("StdWaterExpRelUnc"), true);


            // Each group pairs a flow rate with its expanded absolute and relative uncertainty
            // under one heading: gross volume from b202, and the four net oil and water figures
            // from b404.
            AddUncertaintyOutput("Gross volume flow", VolFlowRate_B202, VolExpAbsUnc_B202, VolExpRelUnc_B202);
            AddUncertaintyOutput("Mass Net Oil Flow", MassNetOilFlowRate, MassNetOilExpAbsUnc, MassNetOilExpRelUnc);
            AddUncertaintyOutput("Mass Water Flow", MassWaterFlowRate, MassWaterExpAbsUnc, MassWaterExpRelUnc);
            AddUncertaintyOutput("Standard Net Oil Flow", StdNetOilFlowRate, StdNetOilExpAbsUnc, StdNetOilExpRelUnc);
            AddUncertaintyOutput("Standard Water Flow", StdWaterFlowRate, StdWaterExpAbsUnc, StdWaterExpRelUnc);
        }

        /// <summary>
        /// Feeds every block from the module inputs, then passes the upstream blocks' expanded
        /// absolute uncertainties to b404.
        /// </summary>
        private void CalculateModule()
        {
            // The base calculation runs first, and absolutePressureValue, gaugePressureValue and
            // densitometerPressureValue are read only after it.
            base.CalculateModule();


            b001.GetInput("KFactor").Value = kfactor.Value;
            // Units are copied with each value, so the block receives the number in the unit the
            // user selected rather than in a fixed unit.
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = this.absolutePressureValue;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = this.gaugePressureValue;
            b001.pressureUnit.Units = this.pressureUnit.Units;

            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;
            b012.GetInput("Pressure").Units = densitometerPressureInput.Units;
            b012.GetInput("Pressure").Value = this.densitometerPressureValue;
            b012.GetInput("Temperature").Units = densitometerTempInput.Units;
            b012.GetInput("Temperature").Value = densitometerTempInput.Value;

            b036.GetInput("KFactor").Value = kfactor.Value;
            b036.GetInput("WC").Units = waterCutInput.Units;
            b036.GetInput("WC").Value = waterCutInput.Value;

            b202.GetInput("KFactor").Value = kfactor.Value;
            b202.GetInput("qv").Value = volumeFlowRate.Value;
            b202.GetInput("qv").Units = volumeFlowRate.Units;

            // On the first calculation only, b404 ignores property changes while its inputs are
            // filled.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = true;
            }

            b404.GetInput("Pd").Value = this.densitometerPressureValue;
            b404.GetInput("Pd").Units = densitometerPressureInput.Units;
            b404.GetInput("Td").Value = densitometerTempInput.Value;
            b404.GetInput("Td").Units = densitometerTempInput.Units;
            b404.GetInput("Pm").Value = this.absolutePressureValue;
            b404.GetInput("Pm").Units = aps.Units;
            b404.GetInput("Tm").Value = temperatureInput.Value;
            b404.GetInput("Tm").Units = temperatureInput.Units;
            b404.GetInput("pd").Value = densityInput.Value;
            b404.GetInput("pd").Units = densityInput.Units;
            b404.GetInput("qv").Value = volumeFlowRate.Value;
            b404.GetInput("qv").Units = volumeFlowRate.Units;
            // Water cut reaches b404 through b036's WC output, not straight from waterCutInput.
            b404.GetInput("WCv").Value = b036.GetOutput("WC").Value;
            b404.GetInput("WCv").Units = b036.GetOutput("WC").Units;

            // Both pressures take b001's expanded uncertainty and both temperatures take b003's,
            // so U_Pd equals U_Pm and U_Td equals U_Tm.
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
            b404.GetInput("U_qv").Units = b202.GetOutput("VolExpAbsUnc").Units;
            // The flag is cleared before U_qv's value is set, so that final assignment is made
            // with b404 observing property changes again; firstTime then stays false.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = false;
                firstTime = false;
            }
            b404.GetInput("U_qv").Value = b202.GetOutput("VolExpAbsUnc").Value;

        }

    }
}
