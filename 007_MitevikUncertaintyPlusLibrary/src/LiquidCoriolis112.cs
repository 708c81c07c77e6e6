/*
 * Sets up a liquid Coriolis flow uncertainty module that wires four measurement blocks into one
 * flow block, b112. The module's own inputs, plus pressure values inherited from BaseModule, are
 * copied into the blocks in CalculateModule. The expanded absolute uncertainty of each measurement
 * block (b001 pressure, b003 temperature, b012 density, b036 water cut) is then passed into b112.
 * b112 produces net oil and water flow rates in mass and standard volume, each with absolute and
 * relative uncertainty. InitInputs and InitOutputs build the user-facing inputs and outputs;
 * CalculateModule must run afterwards, because it reads them.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
namespace Mitevik.UncertaintyPlus.Library
{
    public class LiquidCoriolis112 : BaseModule { public const string CalcTitle = "Liquid Coriolis";
        /// <summary>
        /// b012 and b112 are protected, so derived modules can reach them; the other blocks stay
        /// private.
        /// </summary>
        public const string UncertaintyCalcRef = " "; protected Input temperatureInput; private Input densityInput; private Input waterCutInput; protected Input massFlowInput; private Input kfactor; private BL001 b001 = new BL001(); private BL003 b003 = new BL003(); protected BL012 b012 = new BL012(); private BL036 b036 = new BL036(); protected BL112 b112 = new BL112();
        /// <summary>
        /// Only b001, b003, b012 and b036 are added to Blocks here; b112 is held only as a field
        /// and used through GetInput and GetOutput.
        /// </summary>
        public LiquidCoriolis112()  { Title = CalcTitle; UncertaintyRef = UncertaintyCalcRef; Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b036);
            // These block inputs are switched off because CalculateModule writes most of them from
            // the module-level inputs, so they are not set separately on each block.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;
            b036.GetInput("WC").IsActive = false;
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
            // A single coverage factor is meant to serve every block, so the per-block KFactor
            // inputs are deactivated.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b036.GetInput("KFactor").IsActive = false;
            b112.GetInput("KFactor").IsActive = false;
            // Registers CalculateModule as the action the base class uses for calculation.
            CalculateModuleMethod = new Action(CalculateModule);
        }
        protected override void InitInputs()
        {
            // KFactor is created before base.InitInputs() runs, so it comes ahead of the inherited
            // inputs; its default of 2 is a unitless scalar.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            base.InitInputs();
            // The default of 50 is in degrees Fahrenheit; the unit travels with the value to b003,
            // b012 and b112.
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit); temperatureInput.Description = "The temperature at which the uncertainty is estimated";
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
            // Water cut is a percentage, so the default of 10 means 10 % water.
            waterCutInput = AddInput("Inputs", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent); ; massFlowInput = AddInput("Inputs", "qm", "Mass flow rate", 5000, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        }
        protected override void InitConstants() { }
        protected override void InitIntermediates() { }
        protected override void InitOutputs()
        { Output outMF1 = AddOutput(b112.GetOutput("MassNetOilFlowRate"), true);
            Output outU1 = AddOutput(b112.GetOutput("MassNetOilExpAbsUnc"), true);
            Output out210 = AddOutput(b112.GetOutput("MassNetOilExpRelUnc"), true);
            Output outMF = AddOutput(b112.GetOutput("MassWaterFlowRate"), true);
            Output outU = AddOutput(b112.GetOutput("MassWaterExpAbsUnc"), true);
            Output out168 = AddOutput(b112.GetOutput("MassWaterExpRelUnc"), true);
            Output outSV = AddOutput(b112.GetOutput("StdNetOilFlowRate"), true);
            Output outU2 = AddOutput(b112.GetOutput("StdNetOilExpAbsUnc"), true);
            Output out211 = AddOutput(b112.GetOutput("StdNetOilExpRelUnc"), true);
            Output outST = AddOutput(b112.GetOutput("StdWaterFlowRate"), true);
            Output outU3 = AddOutput(b112.GetOutput("StdWaterExpAbsUnc"), true);
            Output out167 = AddOutput(b112.GetOutput("StdWaterExpRelUnc"), true);
            // Only the flow-rate and absolute-uncertainty outputs get explicit units; the relative
            // uncertainty outputs keep whatever units b112 gives them.
            outMF1.Units = MassPerTimeUnits.KgPers;
            outU1.Units = MassPerTimeUnits.KgPers;
            outMF.Units = MassPerTimeUnits.KgPers;
            outU.Units = MassPerTimeUnits.KgPers;
            outSV.Units = StandardVolumePerTimeUnits.ft3perhr;
            outU2.Units = StandardVolumePerTimeUnits.ft3perhr;
            outST.Units = StandardVolumePerTimeUnits.ft3perhr;
            outU3.Units = StandardVolumePerTimeUnits.ft3perhr;
            // Each group ties a flow rate to its expanded absolute and relative uncertainty,
            // giving four result sets.
            AddUncertaintyOutput("Mass flow rate (Net Oil)", outMF1, outU1, out210);
            AddUncertaintyOutput("Mass flow rate (Water)", outMF, outU, out168);
            AddUncertaintyOutput("Standard volume flow rate (Net Oil)", outSV, outU2, out211);
            AddUncertaintyOutput("Standard volume flow rate (Water)", outST, outU3, out167);
        }
        protected void CalculateModule()            {
            // The base step runs first; absolutePressureValue, gaugePressureValue, aps and
            // pressureUnit used below are inherited members.
            base.CalculateModule();
            b001.GetInput("KFactor").Value = kfactor.Value;
            // Pressure is passed with the units of aps and gauge pressure with the units of
            // gaugePressureInput, so b001 gets two differently sourced unit settings.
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
            b012.GetInput("Pressure").Units = aps.Units;
            b012.GetInput("Pressure").Value = absolutePressureValue;
            b012.GetInput("Temperature").Units = temperatureInput.Units;
            b012.GetInput("Temperature").Value = temperatureInput.Value;
            b036.GetInput("WC").Units = waterCutInput.Units;
            b036.GetInput("WC").Value = waterCutInput.Value;
            // On the first pass, b112 is told to ignore property changes while its inputs are
            // filled in one after another.
            if (firstTime== true) { b112.IgnorePropertyChanges = true; }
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
            // Each U_ input takes the ExpAbsUnc value and units that b001, b003, b012 or b036
            // currently holds, so these lines must follow the block inputs set above.
            b112.GetInput("U_Pm").Value = b001.GetOutput("ExpAbsUnc").Value;
            b112.GetInput("U_Pm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b112.GetInput("U_Tm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b112.GetInput("U_Tm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b112.GetInput("U_Pd").Value = b012.GetOutput("ExpAbsUnc").Value;
            b112.GetInput("U_Pd").Units = b012.GetOutput("ExpAbsUnc").Units;
            b112.GetInput("U_WC").Value = b036.GetOutput("ExpAbsUnc").Value;
            // firstTime is cleared here, so the suppression applies only to the first calculation.
            if (firstTime == true) { b112.IgnorePropertyChanges = false; firstTime = false; }
            b112.GetInput("U_WC").Units = b036.GetOutput("ExpAbsUnc").Units;

        }
    }
}
