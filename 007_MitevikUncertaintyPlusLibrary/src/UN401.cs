/*
 * Estimates flow uncertainty for a liquid turbine meter with a density-based water cut and a
 * prover. The constructor registers six blocks and deactivates the block inputs the module
 * supplies. InitInputs adds flow, temperature, densitometer temperature and density around the
 * base inputs. InitOutputs republishes block outputs as five uncertainty groups. CalculateModule
 * runs the base, then fills bl001, bl003, bl012 and bl401, and fills bl406 last because it reads
 * all their outputs.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.Pelrevo.Calculation;
    using Mitevik.UnitConverter;

    public class UN401 : BaseModule
    {
        public const string CalcTitle = "Liquid Turbine (Density based water cut, prover)";
        public const string UncertaintyCalcRef = "UN-401";

        /// <summary>
        /// The value 2 is written on every run into bl001, bl003 and bl401, both as bl401's KFactor
        /// input and as its VCFKfactor.
        /// </summary>
        const double KFactor = 2;

        // Inputs
        private Input temperatureInput;
        /// <summary>
        /// Temperature at the densitometer, used by bl012 and bl406; it is separate from the line
        /// temperature passed to bl003.
        /// </summary>
        private Input densitometerTempInput;
        private Input densityInput;
        /// <summary>
        /// Gross volume flow, which becomes bl401's qv input.
        /// </summary>
        private Input volumeFlowRate;

        #region Building Blocks
        private BL001 bl001 = new BL001();
        private BL003 bl003 = new BL003();
        private BL012 bl012 = new BL012();
        private BL701 bl701 = new BL701();
        private BL401 bl401 = new BL401();
        private BL406 bl406 = new BL406();
        #endregion

        public UN401()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(bl001);
            Blocks.Add(bl003);
            Blocks.Add(bl012);
            Blocks.Add(bl701);
            Blocks.Add(bl401);
            Blocks.Add(bl406);

            // Densitometer pressure is inherited from the base. It is activated here because it
            // feeds both bl012 and bl406.
            densitometerPressureInput.IsActive = true;
            // Most inputs deactivated below are overwritten in CalculateModule from module inputs
            // or other blocks' outputs. bl701's KFactor and bl401's Density, U_Density, VCF and
            // U_VCF are deactivated without being set in this class.
            bl001.GetInput("Pressure").IsActive = false;
            bl003.GetInput("Temperature").IsActive = false;
            bl012.GetInput("Dens").IsActive = false;
            bl012.GetInput("Temperature").IsActive = false;
            bl012.GetInput("Pressure").IsActive = false;
            bl401.GetInput("qv").IsActive = false;
            bl701.GetInput("KFactor").IsActive = false;
            bl401.GetInput("KFactor").IsActive = false;
            bl401.GetInput("Density").IsActive = false;
            bl401.GetInput("U_Density").IsActive = false;
            bl401.GetInput("VCF").IsActive = false;
            bl401.GetInput("U_VCF").IsActive = false;
            bl401.GetInput("Cal").IsActive = false;
            // Standard and mass flow are not taken from bl401. Those results come from bl406.
            bl401.GetOutput("StdFlowRate").IsActive = false;
            bl401.GetOutput("MassFlowRate").IsActive = false;
            bl406.GetInput("Pd").IsActive = false;
            bl406.GetInput("Td").IsActive = false;
            bl406.GetInput("Pm").IsActive = false;
            bl406.GetInput("Tm").IsActive = false;
            bl406.GetInput("pd").IsActive = false;
            bl406.GetInput("qv").IsActive = false;
            bl406.GetInput("U_PdensMeter").IsActive = false;
            bl406.GetInput("U_Td").IsActive = false;
            bl406.GetInput("U_Pm").IsActive = false;
            bl406.GetInput("U_Tm").IsActive = false;
            bl406.GetInput("U_pd").IsActive = false;
            bl406.GetInput("U_qv").IsActive = false;

            CalculateModuleMethod = CalculateModule;
        }

        /// <summary>
        /// No constants are added, and base.InitConstants is not called.
        /// </summary>
        protected override void InitConstants()
        {
            
        }

        protected override void InitInputs()
        {
            // Defaults to 1000 m3/h. This input and Temperature are added before the base inputs,
            // while Td and Density are added after them.
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000d, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            temperatureInput = AddInput("Inputs", "Temperature", 50d, true, new UTTemperature(), TemperatureUnits.Celcius);
            temperatureInput.Description = "The temperature at which the uncertainty is estimated";

            base.InitInputs();

            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50d, true, new UTTemperature(), TemperatureUnits.Celcius);
            densityInput = AddInput("Inputs", "Density", 800d, true, new UTDensity(), DensityUnits.Kgperm3);
            densityInput.Description = "The density at which the uncertainty is estimated";
        }

        /// <summary>
        /// Empty, and base.InitIntermediates is not called.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Each module output is fetched from bl401 or bl406 by its name in that block, so
            // renaming a block output breaks this lookup.
            Output volFlowRate = AddOutput(bl401.GetOutput("VolFlowRate"), true);
            Output volExpAbsUnc = AddOutput(bl401.GetOutput("VolExpAbsUnc"), true);
            Output volExpRelUnc = AddOutput(bl401.GetOutput("VolExpRelUnc"), true);
            Output massOilFlow = AddOutput(bl406.GetOutput("MassNetOilFlowRate"), true);
            Output massWaterFlow = AddOutput(bl406.GetOutput("MassWaterFlowRate"), true);
            Output stdOilFlow = AddOutput(bl406.GetOutput("StdNetOilFlowRate"), true);
            Output stdWaterFlow = AddOutput(bl406.GetOutput("StdWaterFlowRate"), true);
            Output massOilExpAbsUnc = AddOutput(bl406.GetOutput("MassNetOilExpAbsUnc"), true);
            Output massWaterExpAbsUnc = AddOutput(bl406.GetOutput("MassWaterExpAbsUnc"), true);
            Output stdOilExpAbsUnc = AddOutput(bl406.GetOutput("StdNetOilExpAbsUnc"), true);
            Output stdWaterExpAbsUnc = AddOutput(bl406.GetOutput("StdWaterExpAbsUnc"), true);
            Output massOilExpRelUnc = AddOutput(bl406.GetOutput("MassNetOilExpRelUnc"), true);
            Output massWaterExpRelUnc = AddOutput(bl406.GetOutput("MassWaterExpRelUnc"), true);
            Output stdOilExpRelUnc = AddOutput(bl406.GetOutput("StdNetOilExpRelUnc"), true);
            Output stdWaterExpRelUnc = AddOutput(bl406.GetOutput("StdWaterExpRelUnc"), true);

            // Each group pairs a flow with its expanded absolute and relative uncertainty. Gross
            // volume comes from bl401, and the four net oil and water flows come from bl406.
            AddUncertaintyOutput("Gross volume flow", volFlowRate, volExpAbsUnc, volExpRelUnc);
            AddUncertaintyOutput("Mass Flow (Net Oil)", massOilFlow, massOilExpAbsUnc, massOilExpRelUnc);
            AddUncertaintyOutput("Mass Flow (Water)", massWaterFlow, massWaterExpAbsUnc, massWaterExpRelUnc);
            AddUncertaintyOutput("Standard Volume Flow (Net Oil)", stdOilFlow, stdOilExpAbsUnc, stdOilExpRelUnc);
            AddUncertaintyOutput("Standard Volume Flow (Water)", stdWaterFlow, stdWaterExpAbsUnc, stdWaterExpRelUnc);
        }

        private void CalculateModule()
        {
            // The base runs first. absolutePressureValue, gaugePressureValue and
            // densitometerPressureValue are read only after it.
            base.CalculateModule();

            
            bl001.GetInput("KFactor").Value = KFactor;
            // Absolute pressure takes its units from aps and its value from absolutePressureValue.
            // Gauge pressure and the display unit are passed separately.
            bl001.GetInput("Pressure").Units = aps.Units;
            bl001.GetInput("Pressure").Value = absolutePressureValue;

            bl001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            bl001.GetInput("GaugePressure").Value = gaugePressureValue;
            bl001.pressureUnit.Units = pressureUnit.Units;

            bl003.GetInput("KFactor").Value = KFactor;
            bl003.GetInput("Temperature").Units = temperatureInput.Units;
            bl003.GetInput("Temperature").Value = temperatureInput.Value;

            // bl012 evaluates density at densitometer conditions, using densitometer pressure and
            // densitometer temperature rather than the line temperature.
            bl012.GetInput("Dens").Units = densityInput.Units;
            bl012.GetInput("Dens").Value = densityInput.Value;
            bl012.GetInput("Pressure").Units = densitometerPressureInput.Units;
            bl012.GetInput("Pressure").Value = densitometerPressureValue;
            bl012.GetInput("Temperature").Units = densitometerTempInput.Units;
            bl012.GetInput("Temperature").Value = densitometerTempInput.Value;

            // Both bl401's VCFKfactor field and its KFactor input are set to the same value, 2.
            bl401.VCFKfactor = KFactor;
            bl401.GetInput("KFactor").Value = KFactor;
            bl401.GetInput("qv").Value = volumeFlowRate.Value;
            bl401.GetInput("qv").Units = volumeFlowRate.Units;

            // bl701's VolProv option picks which calibration uncertainty goes into bl401's Cal
            // input. When it is true, Cal takes ProvExpAbsUnc; otherwise Cal takes MMExpAbsUnc.
            if (bl701.GetOptionGroup("Prov").GetOption("VolProv").BoolValue)
            {
                bl401.GetInput("Cal").Value = bl701.GetOutput("ProvExpAbsUnc").Value;
                bl401.GetInput("Cal").Units = bl701.GetOutput("ProvExpAbsUnc").Units;
            }
            else
            {
                bl401.GetInput("Cal").Value = bl701.GetOutput("MMExpAbsUnc").Value;
                bl401.GetInput("Cal").Units = bl701.GetOutput("MMExpAbsUnc").Units;
            }

            // This step must come after the four blocks above, because bl406 reads their outputs.
            // Pd and Td come straight from module inputs. Pm and Tm come from bl001's and bl003's
            // outputs.
            bl406.GetInput("Pd").Units = densitometerPressureInput.Units;
            bl406.GetInput("Pd").Value = densitometerPressureValue;
            bl406.GetInput("Td").Units = densitometerTempInput.Units;
            bl406.GetInput("Td").Value = densitometerTempInput.Value;
            bl406.GetInput("Pm").Units = bl001.GetOutput("Pressure").Units;
            bl406.GetInput("Pm").Value = bl001.GetOutput("Pressure").Value;
            bl406.GetInput("Tm").Units = bl003.GetOutput("Temperature").Units;
            bl406.GetInput("Tm").Value = bl003.GetOutput("Temperature").Value;
            bl406.GetInput("pd").Units = bl012.GetOutput("Dens").Units;
            bl406.GetInput("pd").Value = bl012.GetOutput("Dens").Value;
            bl406.GetInput("qv").Units = bl401.GetOutput("VolFlowRate").Units;
            bl406.GetInput("qv").Value = bl401.GetOutput("VolFlowRate").Value;
            // U_PdensMeter and U_Pm both take bl001's ExpAbsUnc, and U_Td and U_Tm both take
            // bl003's. So densitometer and meter conditions carry the same pressure and
            // temperature uncertainty.
            bl406.GetInput("U_PdensMeter").Value = bl001.GetOutput("ExpAbsUnc").Value;
            bl406.GetInput("U_PdensMeter").Units = bl001.GetOutput("ExpAbsUnc").Units;
            bl406.GetInput("U_Td").Value = bl003.GetOutput("ExpAbsUnc").Value;
            bl406.GetInput("U_Td").Units = bl003.GetOutput("ExpAbsUnc").Units;
            bl406.GetInput("U_Pm").Value = bl001.GetOutput("ExpAbsUnc").Value;
            bl406.GetInput("U_Pm").Units = bl001.GetOutput("ExpAbsUnc").Units;
            bl406.GetInput("U_Tm").Value = bl003.GetOutput("ExpAbsUnc").Value;
            bl406.GetInput("U_Tm").Units = bl003.GetOutput("ExpAbsUnc").Units;
            bl406.GetInput("U_pd").Value = bl012.GetOutput("ExpAbsUnc").Value;
            bl406.GetInput("U_pd").Units = bl012.GetOutput("ExpAbsUnc").Units;
            // U_qv is bl401's gross volume expanded uncertainty, which was computed earlier in
            // this same run.
            bl406.GetInput("U_qv").Value = bl401.GetOutput("VolExpAbsUnc").Value;
            bl406.GetInput("U_qv").Units = bl401.GetOutput("VolExpAbsUnc").Units;
        }
    }
}
