/*
 * Builds an uncertainty calculation for a liquid turbine meter with sample-based water cut and a
 * prover by chaining seven calculation blocks. The constructor registers the blocks and switches
 * off block inputs that the module fills itself. InitInputs declares the user-facing inputs, and
 * InitOutputs republishes outputs of b401 and b404 as five labelled results. On each run
 * CalculateModule copies the module inputs, kfactor and pressure values into b001, b003, b012,
 * b040 and b401, then feeds their outputs and expanded uncertainties into b404. b701's prover
 * option decides which of its uncertainties becomes b401's calibration input.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN405 : BaseModule
    {
        public const string CalcTitle = "Liquid Turbine (Sample based water cut, prover)";
        public const string UncertaintyCalcRef = "UN-405";

        /// <summary>
        /// The blocks are created with the module, and the constructor adds all seven to Blocks.
        /// Their inputs and outputs are looked up by string name throughout, so each name used here
        /// must match the block's own.
        /// </summary>
        BL001 b001 = new BL001();
        BL003 b003 = new BL003();
        BL012 b012 = new BL012();
        BL040 b040 = new BL040();
        BL701 b701 = new BL701();
        BL401 b401 = new BL401();
        BL404 b404 = new BL404();

        /// <summary>
        /// Handles to the module's own inputs. They are assigned in InitInputs, read in
        /// CalculateModule, and stay null until InitInputs has run.
        /// </summary>
        Mitevik.Pelrevo.Calculation.Input kfactor;
        Mitevik.Pelrevo.Calculation.Input temperatureInput;
        Mitevik.Pelrevo.Calculation.Input densitometerTempInput;
        Mitevik.Pelrevo.Calculation.Input densityInput;
        Mitevik.Pelrevo.Calculation.Input volumeFlowRate;
        Mitevik.Pelrevo.Calculation.Input waterCutInput;

        public UN405()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b040);
            Blocks.Add(b701);
            Blocks.Add(b401);
            Blocks.Add(b404);

            // CalculateModule feeds this input's value to both b012's Pressure and b404's Pd.
            densitometerPressureInput.IsActive = true;

            // Every block input switched off from here on is written by CalculateModule on each
            // run, from a module input or from another block's output.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;
            b040.GetInput("WC").IsActive = false;
            b401.GetInput("qv").IsActive = false;

            // The coverage factor is entered once, as kfactor, and copied into each block,
            // b701 included, in CalculateModule.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b701.GetInput("KFactor").IsActive = false;
            b401.GetInput("KFactor").IsActive = false;
            b401.GetInput("Density").IsActive = false;
            b401.GetInput("U_Density").IsActive = false;
            b401.GetInput("VCF").IsActive = false;
            b401.GetInput("U_VCF").IsActive = false;
            b401.GetInput("Cal").IsActive = false;
            // From b401 the module publishes only the volume outputs; mass and standard flows are
            // taken from b404 instead.
            b401.GetOutput("StdFlowRate").IsActive = false;
            b401.GetOutput("MassFlowRate").IsActive = false;

            // All of b404's process inputs and their uncertainties are switched off. Values come
            // from the densitometer inputs, from b001, b003, b012 and b040, and from b401's volume
            // flow.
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

            // Registers CalculateModule as the module's calculation step; that method runs
            // base.CalculateModule itself before doing its own copying.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // Defaults are k = 2, 1000 m3/h, 50 °C at the meter and densitometer, 800 kg/m3 and 10
            // % water cut.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)",
                2, false, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true,
                new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            temperatureInput = AddInput("Inputs", "Temperature", 50, true,
                new UTTemperature(), TemperatureUnits.Celcius);
            // The base module's inputs are registered between the meter temperature and the
            // densitometer temperature, so the three fields below are assigned only after it
            // returns.
            base.InitInputs();
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50, true,
                new UTTemperature(), TemperatureUnits.Celcius);
            densityInput = AddInput("Inputs", "Density", 800, true,
                new UTDensity(), DensityUnits.Kgperm3);
            waterCutInput = AddInput("Inputs", "WC", "Water cut", 10, true,
                new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Each result is a value plus its expanded absolute and relative uncertainty, taken
            // directly from the block outputs. Three come from b401 for gross volume and twelve
            // from b404, three for each of four net oil and water flows.
            Output qvFullOutput = AddOutput(b401.GetOutput("VolFlowRate"), true);
            Output qvFullAbsExpUnc = AddOutput(b401.GetOutput("VolExpAbsUnc"), true);
            Output qvFullRelExpUnc = AddOutput(b401.GetOutput("VolExpRelUnc"), true);


            Output massNetOilFlowRateOutput = AddOutput(b404.GetOutput("MassNetOilFlowRate"), true);
            Output massWaterFlowRateOutput = AddOutput(b404.GetOutput("MassWaterFlowRate"), true);
            Output stdNetOilFlowRateOutput = AddOutput(b404.GetOutput("StdNetOilFlowRate"), true);
            Output stdWaterFlowRateOutput = AddOutput(b404.GetOutput("StdWaterFlowRate"), true);

            Output massNetOilAbsExpUncOutput = AddOutput(b404.GetOutput("MassNetOilExpAbsUnc"), true);
            Output massWaterAbsExpUncOutput = AddOutput(b404.GetOutput("MassWaterExpAbsUnc"), true);
            Output stdNetOilAbsExpUncOutput = AddOutput(b404.GetOutput("StdNetOilExpAbsUnc"), true);
            Output stdWaterAbsExpUncOutput = AddOutput(b404.GetOutput("StdWaterExpAbsUnc"), true);

            Output massNetOilRelExpUncOutput = AddOutput(b404.GetOutput("MassNetOilExpRelUnc"), true);
            Output massWaterRelExpUncOutput = AddOutput(b404.GetOutput("MassWaterExpRelUnc"), true);
            Output stdNetOilRelExpUncOutput = AddOutput(b404.GetOutput("StdNetOilExpRelUnc"), true);
            Output stdWaterRelExpUncOutput = AddOutput(b404.GetOutput("StdWaterExpRelUnc"), true);

            // Groups each value with its absolute and relative uncertainty under a display label,
            // giving five rows in the order listed.
            AddUncertaintyOutput("Gross volume flow", qvFullOutput,
                qvFullAbsExpUnc, qvFullRelExpUnc);
            AddUncertaintyOutput("Mass Net Oil Flow", massNetOilFlowRateOutput,
                massNetOilAbsExpUncOutput, massNetOilRelExpUncOutput);
            AddUncertaintyOutput("Mass Water Flow", massWaterFlowRateOutput,
                massWaterAbsExpUncOutput, massWaterRelExpUncOutput);
            AddUncertaintyOutput("Standard Net Oil Flow", stdNetOilFlowRateOutput,
                stdNetOilAbsExpUncOutput, stdNetOilRelExpUncOutput);
            AddUncertaintyOutput("Standard Water Flow", stdWaterFlowRateOutput,
                stdWaterAbsExpUncOutput, stdWaterRelExpUncOutput);
        }

        void CalculateModule()
        {
            // Runs first, so absolutePressureValue, gaugePressureValue and
            // densitometerPressureValue are read only after it returns.
            base.CalculateModule();

            b001.GetInput("KFactor").Value = kfactor.Value;

            // b001's absolute pressure takes its units from aps but its value from
            // absolutePressureValue, so both must be expressed in the same unit.
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;

            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;
            b001.pressureUnit.Units = pressureUnit.Units;

            b003.GetInput("KFactor").Value = kfactor.Value;
            b701.GetInput("KFactor").Value = kfactor.Value;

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

            // The VCF coverage factor is set to a fixed 2.0, independent of the kfactor input.
            b401.VCFKfactor = 2.0;
            b401.GetInput("KFactor").Value = kfactor.Value;
            b401.GetInput("qv").Value = volumeFlowRate.Value;
            b401.GetInput("qv").Units = volumeFlowRate.Units;
            // With the VolProv option true, b401's calibration uncertainty is b701's prover
            // expanded absolute uncertainty; otherwise it is the MMExpAbsUnc output. Units are
            // copied with the value each time, so b401 converts consistently.
            if (b701.GetOptionGroup("Prov").GetOption("VolProv").BoolValue)
            {
                b401.GetInput("Cal").Value = b701.GetOutput("ProvExpAbsUnc").Value;
                b401.GetInput("Cal").Units = b701.GetOutput("ProvExpAbsUnc").Units;
            }
            else
            {
                b401.GetInput("Cal").Value = b701.GetOutput("MMExpAbsUnc").Value;
                b401.GetInput("Cal").Units = b701.GetOutput("MMExpAbsUnc").Units;
            }

            // On the first run only, b404 ignores property changes while its inputs are written.
            // The flag is cleared further down, and firstTime is set to false so later runs skip
            // both steps.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = true;
            }

            b404.GetInput("Pd").Units = densitometerPressureInput.Units;
            b404.GetInput("Pd").Value = densitometerPressureValue;
            b404.GetInput("Td").Units = densitometerTempInput.Units;
            b404.GetInput("Td").Value = densitometerTempInput.Value;
            // Meter pressure and temperature come from b001 and b003 outputs, not from module
            // inputs. b404 therefore sees whatever those blocks hold at this point.
            b404.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b404.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;
            b404.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b404.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;
            b404.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b404.GetInput("pd").Value = b012.GetOutput("Dens").Value;
            // b404's volume flow is b401's gross volume flow output, not the raw qv input.
            b404.GetInput("qv").Units = b401.GetOutput("VolFlowRate").Units;
            b404.GetInput("qv").Value = b401.GetOutput("VolFlowRate").Value;
            b404.GetInput("WCv").Value = waterCutInput.Value;
            b404.GetInput("WCv").Units = waterCutInput.Units;

            // Pd and Pm both take b001's expanded absolute uncertainty, and Td and Tm both take
            // b003's.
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
            // Water cut uncertainty is passed as b040's relative expanded uncertainty, unlike the
            // other absolute values passed to b404.
            b404.GetInput("U_WC").Value = b040.GetOutput("ExpRelUnc").Value;
            b404.GetInput("U_WC").Units = b040.GetOutput("ExpRelUnc").Units;
            b404.GetInput("U_qv").Value = b401.GetOutput("VolExpAbsUnc").Value;
            // The first-run flag is cleared before U_qv's units are written, so that last
            // assignment happens with property changes no longer ignored.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = false;
                firstTime = false;
            }
            b404.GetInput("U_qv").Units = b401.GetOutput("VolExpAbsUnc").Units;
        }
    }
}
