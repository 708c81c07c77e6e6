/*
 * Chains seven calculation blocks into one uncertainty calculation for a liquid Coriolis meter
 * that has a water-cut input and is proved as a volume meter. The module-level inputs (k factor,
 * flow, temperatures, pressures, density, water cut) are entered once. CalculateModule then copies
 * them into the blocks on each run. It also feeds the upstream blocks' results and expanded
 * uncertainties into b106 and b404. The outputs reported are the gross volume flow from b106 and
 * the four oil/water mass and standard flows from b404, each with absolute and relative
 * uncertainty.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN118 : BaseModule
    {
        public const string CalcTitle = "Liquid Coriolis (Water cut Meter, Proved as a Volume Meter)";
        public const string UncertaintyCalcRef = "UN-118";

        Input kfactor;
        Input temperatureInput;
        Input densitometerTempInput;
        Input densityInput;
        Input volumeFlowRate;
        Input waterCutInput;

        /// <summary>
        /// The block fields are initialized inline, and C# runs field initializers before the base
        /// constructor. So these blocks already exist if the base class calls the Init overrides
        /// during construction.
        /// </summary>
        BL001 b001 = new BL001();
        BL003 b003 = new BL003();
        BL012 b012 = new BL012();
        BL036 b036 = new BL036();
        /// <summary>
        /// This is the only block field that is protected rather than private.
        /// </summary>
        protected BL701 b701 = new BL701();
        BL106 b106 = new BL106();
        BL404 b404 = new BL404();

        //**
        //* Creates an instance of the calculation module.
        //*/
        public UN118()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            //* Blocks */
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b036);
            Blocks.Add(b701);
            Blocks.Add(b106);
            Blocks.Add(b404);

            // This inherited input is switched on because this module supplies the densitometer
            // pressure that is copied into b012 and b404.
            densitometerPressureInput.IsActive = true;

            // Each block's own pressure, temperature, density, water cut and flow inputs are
            // hidden, because CalculateModule overwrites them every run from the module-level
            // inputs or from other blocks' outputs.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;
            b036.GetInput("WC").IsActive = false;
            b106.GetInput("qv").IsActive = false;
            
            // Every block that takes a coverage factor is given the module's single KFactor in
            // CalculateModule, so their own copies are hidden.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b036.GetInput("KFactor").IsActive = false;
            b701.GetInput("KFactor").IsActive = false;
            b106.GetInput("KFactor").IsActive = false;

            // Cal is written from b701 on each run. VCF and U_VCF are hidden but are not written
            // anywhere in this class.
            b106.GetInput("VCF").IsActive = false;
            b106.GetInput("U_VCF").IsActive = false;
            b106.GetInput("Cal").IsActive = false;  

            // Every input hidden on b404 is filled in CalculateModule, partly from module inputs
            // and partly from the outputs of b001, b003, b012, b036 and b106.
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

            // This routes the framework's calculate call to the private method below, which runs
            // the base calculation first.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // The defaults are k = 2, 1000 m3/h, 50 °C, 800 kg/m3 and 10 % water cut. The k factor
            // is added with false in the fifth argument, where the other inputs here pass true.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            // The base inputs are added between Temperature and Td, so they fall in that position
            // in the input list.
            base.InitInputs();
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
            waterCutInput = AddInput("Inputs", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent);

        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Only the gross volume flow triple comes from b106. The net oil and water flows, on a
            // mass and standard basis, come from b404, and each triple is grouped under one label.
            Output outputVolFlowRate = AddOutput(b106.GetOutput("VolFlowRate"), true);
            Output outputVolExpAbsUnc = AddOutput(b106.GetOutput("VolExpAbsUnc"), true);
            Output outputVolExpRelUnc = AddOutput(b106.GetOutput("VolExpRelUnc"), true);

            Output outputMassOilMassFlowRate = AddOutput(b404.GetOutput("MassNetOilFlowRate"), true);
            Output outputMassWaterMassFlowRate = AddOutput(b404.GetOutput("MassWaterFlowRate"), true);
            Output outputStdOilMassFlowRate = AddOutput(b404.GetOutput("StdNetOilFlowRate"), true);
            Output outputStdWaterMassFlowRate = AddOutput(b404.GetOutput("StdWaterFlowRate"), true);

            Output outputMassOilMassExpAbsUnc = AddOutput(b404.GetOutput("MassNetOilExpAbsUnc"), true);
            Output outputMassWaterMassExpAbsUnc = AddOutput(b404.GetOutput("MassWaterExpAbsUnc"), true);
            Output outputStdOilMassExpAbsUnc = AddOutput(b404.GetOutput("StdNetOilExpAbsUnc"), true);
            Output outputStdWaterMassExpAbsUnc = AddOutput(b404.GetOutput("StdWaterExpAbsUnc"), true);

            Output outputMassOilMassExpRelUnc = AddOutput(b404.GetOutput("MassNetOilExpRelUnc"), true);
            Output outputMassWaterMassExpRelUnc = AddOutput(b404.GetOutput("MassWaterExpRelUnc"), true);
            Output outputStdOilMassExpRelUnc = AddOutput(b404.GetOutput("StdNetOilExpRelUnc"), true);
            Output outputStdWaterMassExpRelUnc = AddOutput(b404.GetOutput("StdWaterExpRelUnc"), true);

            AddUncertaintyOutput("Gross volume flow", outputVolFlowRate, outputVolExpAbsUnc, outputVolExpRelUnc);
            AddUncertaintyOutput("Mass Net Oil Flow", outputMassOilMassFlowRate, outputMassOilMassExpAbsUnc, outputMassOilMassExpRelUnc);
            AddUncertaintyOutput("Mass Water Flow", outputMassWaterMassFlowRate, outputMassWaterMassExpAbsUnc, outputMassWaterMassExpRelUnc);
            AddUncertaintyOutput("Standard Net Oil Flow", outputStdOilMassFlowRate, outputStdOilMassExpAbsUnc, outputStdOilMassExpRelUnc);
            AddUncertaintyOutput("Standard Water Flow", outputStdWaterMassFlowRate, outputStdWaterMassExpAbsUnc, outputStdWaterMassExpRelUnc);
        }

        private void CalculateModule()
        {
            // The base calculation runs first, because the pressure values read below
            // (absolutePressureValue, gaugePressureValue, densitometerPressureValue) are used
            // right after it.
            base.CalculateModule();

            b001.GetInput("KFactor").DoubleValue = kfactor.DoubleValue;
            // b001's Pressure input takes the absolute pressure value in the units of aps, while
            // GaugePressure keeps the gauge input's units.
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").DoubleValue = absolutePressureValue;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").DoubleValue = gaugePressureValue;

            // Copies the module's selected pressure unit onto b001's pressureUnit.
            b001.pressureUnit.Units = pressureUnit.Units;

            b003.GetInput("KFactor").DoubleValue = kfactor.DoubleValue;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").DoubleValue = temperatureInput.DoubleValue;

            // The density and densitometer conditions go to b012. b106 receives the same density
            // value separately as LineDensity.
            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").DoubleValue = densityInput.DoubleValue;

            b012.GetInput("Pressure").Units = densitometerPressureInput.Units;
            b012.GetInput("Pressure").DoubleValue = densitometerPressureValue;

            b012.GetInput("Temperature").Units = densitometerTempInput.Units;
            b012.GetInput("Temperature").DoubleValue = densitometerTempInput.DoubleValue;

            b036.GetInput("KFactor").DoubleValue = kfactor.DoubleValue;
            b036.GetInput("WC").Units = waterCutInput.Units;
            b036.GetInput("WC").DoubleValue = waterCutInput.DoubleValue;

            b106.GetInput("KFactor").DoubleValue = kfactor.DoubleValue;
            b106.GetInput("qv").DoubleValue = volumeFlowRate.DoubleValue;
            b106.GetInput("qv").Units = volumeFlowRate.Units;
            b106.GetInput("LineDensity").DoubleValue = densityInput.DoubleValue;
            b106.GetInput("LineDensity").Units = densityInput.Units;

            b701.GetInput("KFactor").DoubleValue = kfactor.DoubleValue;

            // The VolProv option in b701's Prov group decides which expanded uncertainty becomes
            // b106's calibration term. When it is true, ProvExpAbsUnc is used; otherwise
            // MMExpAbsUnc is used. Value and units are copied together.
            if (b701.GetOptionGroup("Prov").GetOption("VolProv").BoolValue)
            {
                b106.GetInput("Cal").DoubleValue = b701.GetOutput("ProvExpAbsUnc").DoubleValue;
                b106.GetInput("Cal").Units = b701.GetOutput("ProvExpAbsUnc").Units;
            }
            else
            {
                b106.GetInput("Cal").DoubleValue = b701.GetOutput("MMExpAbsUnc").DoubleValue;
                b106.GetInput("Cal").Units = b701.GetOutput("MMExpAbsUnc").Units;
            }

            // On the first run only, b404 ignores property changes while its inputs are set one by
            // one below.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = true;
            }

            // These assignments read outputs from b001, b003, b012 and b106, so the values are
            // taken from those blocks as they stand after the copies above.
            b404.GetInput("Pd").Units = densitometerPressureInput.Units;
            b404.GetInput("Pd").DoubleValue = densitometerPressureValue;
            b404.GetInput("Td").Units = densitometerTempInput.Units;
            b404.GetInput("Td").DoubleValue = densitometerTempInput.DoubleValue;
            // The meter conditions Pm and Tm come from b001's and b003's outputs, while Pd and Td
            // come directly from the module's densitometer inputs.
            b404.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b404.GetInput("Pm").DoubleValue = b001.GetOutput("Pressure").DoubleValue;
            b404.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b404.GetInput("Tm").DoubleValue = b003.GetOutput("Temperature").DoubleValue;
            b404.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b404.GetInput("pd").DoubleValue = b012.GetOutput("Dens").DoubleValue;
            b404.GetInput("qv").Units = b106.GetOutput("VolFlowRate").Units;
            b404.GetInput("qv").DoubleValue = b106.GetOutput("VolFlowRate").DoubleValue;
            b404.GetInput("WCv").DoubleValue = waterCutInput.DoubleValue;
            b404.GetInput("WCv").Units = waterCutInput.Units;
            // The same b001 uncertainty feeds both U_Pd and U_Pm, and the same b003 uncertainty
            // feeds both U_Td and U_Tm.
            b404.GetInput("U_Pd").DoubleValue = b001.GetOutput("ExpAbsUnc").DoubleValue;
            b404.GetInput("U_Pd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Td").DoubleValue = b003.GetOutput("ExpAbsUnc").DoubleValue;
            b404.GetInput("U_Td").Units = b003.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Pm").DoubleValue = b001.GetOutput("ExpAbsUnc").DoubleValue;
            b404.GetInput("U_Pm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Tm").DoubleValue = b003.GetOutput("ExpAbsUnc").DoubleValue;
            b404.GetInput("U_Tm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_pd").DoubleValue = b012.GetOutput("ExpAbsUnc").DoubleValue;
            b404.GetInput("U_pd").Units = b012.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_WC").DoubleValue = b036.GetOutput("ExpAbsUnc").DoubleValue;
            b404.GetInput("U_WC").Units = b036.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_qv").DoubleValue = b106.GetOutput("VolExpAbsUnc").DoubleValue;

            // The flag is cleared and firstTime is set to false before U_qv's units are assigned.
            // On later runs the flag is never set.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = false;
                firstTime = false;
            }

            b404.GetInput("U_qv").Units = b106.GetOutput("VolExpAbsUnc").Units;

        }
    }
}
