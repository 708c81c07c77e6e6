/*
 * Estimates the uncertainty of a liquid Coriolis meter's net-oil and water flow rates. Four
 * component blocks turn pressure, temperature, density and water cut into expanded uncertainties.
 * Those results and the measured values are fed into b112, whose flow values and uncertainties
 * become this module's outputs. The constructor registers the blocks and switches off the inputs
 * the module fills itself, and InitInputs declares the user-facing inputs. CalculateModule,
 * installed as CalculateModuleMethod, copies values and units into every block on each run.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    public class LiquidCoriolis115 : BaseModule
    {
        public const string CalcTitle = "Liquid Coriolis";
        public const string UncertaintyCalcRef = " ";
        protected Input temperatureInput;
        private Input densityInput;
        private Input waterCutInput;
        protected Input massFlowInput;
        private Input kfactor;

        /// <summary>
        /// b001, b003, b012 and b040 are added to Blocks in the constructor; b112 is not, and is
        /// reached only through the fields here.
        /// </summary>
        private BL001 b001 = new BL001();
        private BL003 b003 = new BL003();
        private BL012 b012 = new BL012();
        private BL040 b040 = new BL040();
        protected BL112 b112 = new BL112();

        public LiquidCoriolis115()
            : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b040);

            // Each input switched off from here down is one that CalculateModule writes, either
            // from a module input or from another block's output.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;
            
            b040.GetInput("WC").IsActive = false;

            b112.GetInput("Pm").IsActive = false;
            b112.GetInput("Tm").IsActive = false;
            b112.GetInput("Pd").IsActive = false;
            b112.GetInput("qm").IsActive = false;
            b112.GetInput("WC").IsActive = false;
            b112.GetInput("U_Pm").IsActive = false;
            b112.GetInput("U_Tm").IsActive = false;
            b112.GetInput("U_Pd").IsActive = false;
            b112.GetInput("U_qm").IsActive = false;
            b112.GetInput("U_WC").IsActive = false;

            // The blocks' own coverage-factor inputs are switched off; CalculateModule copies the
            // module's KFactor value into b001 and b003.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b040.GetInput("KFactor").IsActive = false;
            b112.GetInput("KFactor").IsActive = false;

            CalculateModuleMethod = CalculateModule;
        }
        
        protected override void InitInputs()
        {
            // This is added before base.InitInputs, so the coverage factor is registered ahead of
            // the base module's inputs; it defaults to k = 2.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            
            base.InitInputs();
            
            // The defaults are 50 °C, 800 kg/m3, 10 % vol water cut and 5000 kg/s mass flow.
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            temperatureInput.Description = "The temperature at which the uncertainty is estimated";
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
            waterCutInput = AddInput("Inputs", "WC", "Water cut % Vol", 10, true, new UTFactor(), FactorUnits.PerCent);
            massFlowInput = AddInput("Inputs", "qm", "Mass flow rate", 5000, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        }
        
        protected override void InitConstants()
        {
        }
        
        protected override void InitIntermediates()
        {
        }
        
        protected override void InitOutputs()
        {
            // These are b112's own Output objects, re-registered on the module in triples of flow
            // value, expanded absolute uncertainty and expanded relative uncertainty.
            Output q1 = AddOutput(b112.GetOutput("MassNetOilFlowRate"), true);
            Output q2 = AddOutput(b112.GetOutput("MassNetOilExpAbsUnc"), true);
            Output q3 = AddOutput(b112.GetOutput("MassNetOilExpRelUnc"), true);

            Output q4 = AddOutput(b112.GetOutput("MassWaterFlowRate"), true);
            Output q5 = AddOutput(b112.GetOutput("MassWaterExpAbsUnc"), true);
            Output q6 = AddOutput(b112.GetOutput("MassWaterExpRelUnc"), true);
                        
            Output q7 = AddOutput(b112.GetOutput("StdNetOilFlowRate"), true);
            Output q8 = AddOutput(b112.GetOutput("StdNetOilExpAbsUnc"), true);
            Output q9 = AddOutput(b112.GetOutput("StdNetOilExpRelUnc"), true);

            Output q10 = AddOutput(b112.GetOutput("StdWaterFlowRate"), true);
            Output q11 = AddOutput(b112.GetOutput("StdWaterExpAbsUnc"), true);
            Output q12 = AddOutput(b112.GetOutput("StdWaterExpRelUnc"), true);

            // Units are set only on the flow values and absolute uncertainties; the
            // relative-uncertainty outputs keep whatever units b112 gave them.
            q1.Units = MassPerTimeUnits.KgPers;
            q2.Units = MassPerTimeUnits.KgPers;
            q4.Units = MassPerTimeUnits.KgPers;
            q5.Units = MassPerTimeUnits.KgPers;
            
            q7.Units = StandardVolumePerTimeUnits.m3pers;
            q8.Units = StandardVolumePerTimeUnits.m3pers;
            q10.Units = StandardVolumePerTimeUnits.m3pers;
            q11.Units = StandardVolumePerTimeUnits.m3pers;

            // Each call groups one triple under a display label, in the same order as the triples
            // above.
            AddUncertaintyOutput("Mass flow rate (Net Oil)", q1, q2, q3);
            AddUncertaintyOutput("Mass flow rate (Water)", q4, q5, q6);
            AddUncertaintyOutput("Standard volume flow rate (Net Oil)", q7, q8, q9);
            AddUncertaintyOutput("Standard volume flow rate (Water)", q10, q11, q12);
        }
        
        protected void CalculateModule()
        {
            // This runs first so that the inherited aps, absolutePressureValue, gaugePressureValue
            // and pressureUnit are current before they are copied into the blocks.
            base.CalculateModule();

            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;

            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            b001.pressureUnit.Units = pressureUnit.Units;

            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            // b012 receives the measured density together with the same pressure and temperature
            // as the other blocks.
            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;
            b012.GetInput("Pressure").Units = aps.Units;
            b012.GetInput("Pressure").Value = absolutePressureValue;
            b012.GetInput("Temperature").Units = temperatureInput.Units;
            b012.GetInput("Temperature").Value = temperatureInput.Value;

            b040.GetInput("WC").Units = waterCutInput.Units;
            b040.GetInput("WC").Value = waterCutInput.Value;

            // On the first run, b112 ignores property changes while its inputs are filled one by
            // one, so it does not react to each partial update.
            if (firstTime)
            {
                b112.IgnorePropertyChanges = true;
            }
            
            // The measured values feed b112 directly, while the U_ inputs below carry the
            // component blocks' expanded uncertainties.
            b112.GetInput("Pm").Value = absolutePressureValue;
            b112.GetInput("Pm").Units = aps.Units;
            b112.GetInput("Tm").Value = temperatureInput.Value;
            b112.GetInput("Tm").Units = temperatureInput.Units;
            b112.GetInput("Pd").Value = densityInput.Value;
            b112.GetInput("Pd").Units = densityInput.Units;
            b112.GetInput("qm").Value = massFlowInput.Value;
            b112.GetInput("qm").Units = massFlowInput.Units;
            b112.GetInput("WC").Value = waterCutInput.Value;
            b112.GetInput("WC").Units = waterCutInput.Units;

            // Pressure, temperature and density pass absolute uncertainties (ExpAbsUnc), each with
            // its units.
            b112.GetInput("U_Pm").Value = b001.GetOutput("ExpAbsUnc").Value;
            b112.GetInput("U_Pm").Units = b001.GetOutput("ExpAbsUnc").Units;

            b112.GetInput("U_Tm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b112.GetInput("U_Tm").Units = b003.GetOutput("ExpAbsUnc").Units;
            
            b112.GetInput("U_Pd").Value = b012.GetOutput("ExpAbsUnc").Value;
            b112.GetInput("U_Pd").Units = b012.GetOutput("ExpAbsUnc").Units;

            // Water cut passes b040's relative uncertainty (ExpRelUnc) rather than an absolute
            // one.
            b112.GetInput("U_WC").Value = b040.GetOutput("ExpRelUnc").Value;
            // The flag is cleared before the final U_WC units assignment. That last write is
            // therefore the one b112 sees with property changes enabled, and later runs never
            // suppress changes.
            if (firstTime)
            {
                // make sure to turn the skipping off.
                b112.IgnorePropertyChanges = false;
                firstTime = false;
            }
            b112.GetInput("U_WC").Units = b040.GetOutput("ExpRelUnc").Units;
        }
    }
}
