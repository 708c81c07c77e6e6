/*
 * Builds an uncertainty module that chains six calculation blocks. Module inputs feed the
 * pressure, temperature, densitometer, water cut and b405 blocks, and b404 then takes their
 * outputs and expanded uncertainties as its own inputs. The constructor registers the blocks and
 * deactivates nested inputs that are filled from elsewhere. InitInputs and InitOutputs define what
 * is edited and reported, and CalculateModule copies values and units across on each run.
 */
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN406 : BaseModule
    {
        public const string CalcTitle = "Liquid Turbine (Sample based water cut, no prover)";
        public const string UncertaintyCalcRef = "UN-406";

        #region Inputs

        private Pelrevo.Calculation.Input kfactor; // Coverage factor(k)
        /// <summary>
        /// Line temperature, registered as "Temperature" with a default of 50 °C; its value and
        /// units are passed to b003.
        /// </summary>
        private Pelrevo.Calculation.Input temperatureInput;
        private Pelrevo.Calculation.Input densitometerTempInput; // Densitometer temperature
        private Pelrevo.Calculation.Input densityInput; // Density input
        private Pelrevo.Calculation.Input volumeFlowRate; // Volume flow rate
        private Pelrevo.Calculation.Input waterCutInput; // Water cut input

        #endregion

        #region Blocks

        private BL001 b001 = new BL001(); // Absolute pressure
        private BL003 b003 = new BL003(); // Temperature
        private BL012 b012 = new BL012(); // Densitometer Calibration
        private BL040 b040 = new BL040(); // Water Cut
        /// <summary>
        /// Takes the module's volume flow rate and k; its VolFlowRate and VolExpAbsUnc outputs
        /// become b404's qv and U_qv.
        /// </summary>
        private BL405 b405 = new BL405();
        /// <summary>
        /// Last block in the chain: all fourteen inputs set on it in CalculateModule come from
        /// module inputs or from other blocks' outputs, and it supplies twelve of the module's
        /// outputs.
        /// </summary>
        private BL404 b404 = new BL404();

        #endregion

        public UN406()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Blocks are added in the same order CalculateModule fills them, with b404, which
            // reads the others' outputs, last.
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b040);
            Blocks.Add(b405);
            Blocks.Add(b404);

            // Turns on the inherited densitometer pressure input, which feeds both b012's Pressure
            // and b404's Pd.
            densitometerPressureInput.IsActive = true;

            #region Hide nested values which are actually inputs for the module.

            // CalculateModule overwrites these from the module's own inputs on every run.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;
            b040.GetInput("WC").IsActive = false;
            b405.GetInput("qv").IsActive = false;

            #endregion

            #region Hide nested values which are actually intermediaries for the module.

            // Each KFactor here is overwritten with the module's single k value.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b405.GetInput("KFactor").IsActive = false;
            b405.GetInput("Density").IsActive = false;
            b405.GetInput("U_Density").IsActive = false;
            b405.GetInput("VCF").IsActive = false;
            b405.GetInput("U_VCF").IsActive = false;

            #endregion

            // Standard and mass flow are reported from b404, so these b405 outputs are turned off.
            b405.GetOutput("StdFlowRate").IsActive = false;
            b405.GetOutput("MassFlowRate").IsActive = false;

            #region Hide nested values which are actually intermediaries for the module.

            // Each of these is assigned in CalculateModule from a module input or another block's
            // output.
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

            #endregion
            
            // Hands the private CalculateModule to the base class through the
            // CalculateModuleMethod delegate.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // Coverage factor, default 2, copied unchanged into b001, b003 and b405.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.barrelperhr);
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);

            // Called between the two groups, so the inputs the base registers are added after
            // KFactor, qv and Temperature and before Td, Density and WC.
            base.InitInputs();

            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
            // Water cut in percent, default 10. The raw value goes to b040 and also directly to
            // b404's WCv.
            waterCutInput = AddInput("Inputs", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Left empty: the module defines no constants of its own.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Left empty: the module defines no intermediates of its own.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Re-exposes b405's gross volume flow with its expanded absolute and relative
            // uncertainty.
            var outVolFlowRate = AddOutput(b405.GetOutput("VolFlowRate"), true);
            var outVolExpAbsUnc = AddOutput(b405.GetOutput("VolExpAbsUnc"), true);
            var outVolExpRelUnc = AddOutput(b405.GetOutput("VolExpRelUnc"), true);

            // Twelve b404 outputs: mass and standard flow for net oil and for water, each with
            // expanded absolute and relative uncertainty.
            var outMassNetOilFlowRate = AddOutput(b404.GetOutput("MassNetOilFlowRate"), true);
            var outMassWaterFlowRate = AddOutput(b404.GetOutput("MassWaterFlowRate"), true);
            var outStdNetOilFlowRate = AddOutput(b404.GetOutput("StdNetOilFlowRate"), true);
            var outStdWaterFlowRate = AddOutput(b404.GetOutput("StdWaterFlowRate"), true);
            var outMassNetOilExpAbsUnc = AddOutput(b404.GetOutput("MassNetOilExpAbsUnc"), true);
            var outMassWaterExpAbsUnc = AddOutput(b404.GetOutput("MassWaterExpAbsUnc"), true);
            var outStdNetOilExpAbsUnc = AddOutput(b404.GetOutput("StdNetOilExpAbsUnc"), true);
            var outStdWaterExpAbsUnc = AddOutput(b404.GetOutput("StdWaterExpAbsUnc"), true);
            var outMassNetOilExpRelUnc = AddOutput(b404.GetOutput("MassNetOilExpRelUnc"), true);
            var outMassWaterExpRelUnc = AddOutput(b404.GetOutput("MassWaterExpRelUnc"), true);
            var outStdNetOilExpRelUnc = AddOutput(b404.GetOutput("StdNetOilExpRelUnc"), true);
            var outStdWaterExpRelUnc = AddOutput(b404.GetOutput("StdWaterExpRelUnc"), true);


            // Each call groups a flow with its absolute and relative expanded uncertainty under
            // one label, giving five groups.
            AddUncertaintyOutput("Gross volume flow", outVolFlowRate, outVolExpAbsUnc, outVolExpRelUnc);
            AddUncertaintyOutput("Mass Net Oil Flow", outMassNetOilFlowRate, outMassNetOilExpAbsUnc, outMassNetOilExpRelUnc);
            AddUncertaintyOutput("Mass Water Flow", outMassWaterFlowRate, outMassWaterExpAbsUnc, outMassWaterExpRelUnc);
            AddUncertaintyOutput("Standard Net Oil Flow", outStdNetOilFlowRate, outStdNetOilExpAbsUnc, outStdNetOilExpRelUnc);
            AddUncertaintyOutput("Standard Water Flow", outStdWaterFlowRate, outStdWaterExpAbsUnc, outStdWaterExpRelUnc);
        }

        private void CalculateModule()
        {
            // Runs the base step first; the inherited values read below, such as
            // absolutePressureValue, gaugePressureValue and densitometerPressureValue, come from
            // the base class.
            base.CalculateModule();

            b001.GetInput("KFactor").Value = kfactor.Value;
            // b001 gets both absolute and gauge pressure, each paired with its own units, plus the
            // unit used for pressure.
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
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

            b040.GetInput("WC").Units = waterCutInput.Units;
            b040.GetInput("WC").Value = waterCutInput.Value;

            b405.GetInput("KFactor").Value = kfactor.Value;
            // With the defaults, b405's qv becomes 1000 in barrels per hour.
            b405.GetInput("qv").Value = volumeFlowRate.Value;
            b405.GetInput("qv").Units = volumeFlowRate.Units;

            // On the first run only, b404 ignores property changes while its inputs are being
            // filled.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = true;
            }
            // The other blocks are filled first; from here on b404 reads their outputs rather than
            // the module inputs, apart from Pd, Td and WCv.
            b404.GetInput("Pd").Units = densitometerPressureInput.Units;
            b404.GetInput("Pd").Value = densitometerPressureValue;
            b404.GetInput("Td").Units = densitometerTempInput.Units;
            b404.GetInput("Td").Value = densitometerTempInput.Value;
            b404.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b404.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;
            b404.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b404.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;
            b404.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b404.GetInput("pd").Value = b012.GetOutput("Dens").Value;
            b404.GetInput("qv").Units = b405.GetOutput("VolFlowRate").Units;
            b404.GetInput("qv").Value = b405.GetOutput("VolFlowRate").Value;
            // WCv takes the raw water cut input, not a b040 output.
            b404.GetInput("WCv").Value = waterCutInput.Value;
            b404.GetInput("WCv").Units = waterCutInput.Units;
            // Both pressure uncertainties, U_Pd and U_Pm, take b001's ExpAbsUnc, and both
            // temperature uncertainties, U_Td and U_Tm, take b003's.
            b404.GetInput("U_Pd").Value = b001.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Pd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Td").Value = b003.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Td").Units = b003.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Pm").Value = b001.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Pm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Tm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Tm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_pd").Value = b012.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_pd").Units = b012.GetOutput("ExpAbsUnc").Units;
            // Unlike the other uncertainty inputs, U_WC takes b040's relative uncertainty rather
            // than an absolute one.
            b404.GetInput("U_WC").Value = b040.GetOutput("ExpRelUnc").Value;
            b404.GetInput("U_WC").Units = b040.GetOutput("ExpRelUnc").Units;
            b404.GetInput("U_qv").Value = b405.GetOutput("VolExpAbsUnc").Value;
            // The flag is cleared before U_qv's units are assigned, so on the first run that last
            // assignment is made with property changes handled again, and firstTime stays false
            // afterwards.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = false;
                firstTime = false;
            }
            b404.GetInput("U_qv").Units = b405.GetOutput("VolExpAbsUnc").Units;
        }
    }
}
