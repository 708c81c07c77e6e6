using Mitevik.UnitConverter;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Liquid USM (Sample based water cut, no prover)
    /// Uncertainty calculation reference: UN-416
    /// Stream type: Liquid
    /// Calculation driver(s): Volume Flowrate, Density
    /// </summary>

    public class UN416 : Model.BaseModule
    {
        public const string CalcTitle = "Liquid USM (Sample based water cut, no prover)";
        public const string UncertaintyCalcRef = "UN-416";

        private BL001 b001 = new BL001();
        private BL003 b003 = new BL003();
        private BL012 b012 = new BL012();
        private BL040 b040 = new BL040();
        private BL202 b202 = new BL202();
        private BL404 b404 = new BL404();

        private Input kfactor;
        private Input temperatureInput;
        private Input densitometerTempInput;
        private Input densityInput;
        private Input volumeFlowRate;
        private Input waterCutInput;

        public UN416()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b040);
            Blocks.Add(b202);
            Blocks.Add(b404);

            // The densitometer pressure input is shown because density is measured at conditions
            // separate from the meter.
            densitometerPressureInput.IsActive = true;

            // Block inputs that the module feeds from its own inputs are hidden so that each value
            // is entered only once.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;
            b040.GetInput("WC").IsActive = false;
            b202.GetInput("qv").IsActive = false;
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b202.GetInput("KFactor").IsActive = false;
            // Only b202's volume result is reported; b404 provides the mass and standard results.
            b202.GetOutput("StdFlowRate").IsActive = false;
            b202.GetOutput("MassFlowRate").IsActive = false;

            // All b404 inputs are filled in during the calculation from module inputs and other
            // blocks' outputs, so none are user-editable.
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

            // The module calculation is hooked in here and reads the fields set up in InitInputs.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // Default k = 2 is the usual coverage factor for an expanded uncertainty.
            kfactor = AddInput("Inputs", "KFactor", @"Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000.0, true, new UTVolumePerTime(), VolumePerTimeUnits.barrelperd);
            temperatureInput = AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            // The base inputs are added after flow and temperature, so they fall after them in the
            // "Inputs" group.
            base.InitInputs();

            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            densityInput = AddInput("Inputs", "Density", 800.0, true, new UTDensity(), DensityUnits.Kgperm3);
            waterCutInput = AddInput("Inputs", "WC", "Water cut", 10.0, true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Gross volume and its uncertainty come from b202; every net oil and water result
            // below comes from b404.
            var VFROut = AddOutput(b202.GetOutput("VolFlowRate"), true);
            var VFRUnc = AddOutput(b202.GetOutput("VolExpAbsUnc"), true);
            var VFREUnc = AddOutput(b202.GetOutput("VolExpRelUnc"), true);

            var OilMassOut = AddOutput(b404.GetOutput("MassNetOilFlowRate"), true);
            var WaterMassOut = AddOutput(b404.GetOutput("MassWaterFlowRate"), true);
            var OilStdOut = AddOutput(b404.GetOutput("StdNetOilFlowRate"), true);
            var WaterStdOut = AddOutput(b404.GetOutput("StdWaterFlowRate"), true);

            //absolute
            var oilMassUncAbs = AddOutput(b404.GetOutput("MassNetOilExpAbsUnc"), true);
            var waterMassUncAbs = AddOutput(b404.GetOutput("MassWaterExpAbsUnc"), true);
            var oilStdUncAbs = AddOutput(b404.GetOutput("StdNetOilExpAbsUnc"), true);
            var waterStdUncAbs = AddOutput(b404.GetOutput("StdWaterExpAbsUnc"), true);
            //relative
            var oilMassUncRel = AddOutput(b404.GetOutput("MassNetOilExpRelUnc"), true);
            var waterMassUncRel = AddOutput(b404.GetOutput("MassWaterExpRelUnc"), true);
            var oilStdUncRel = AddOutput(b404.GetOutput("StdNetOilExpRelUnc"), true);
            var waterStdUncRel = AddOutput(b404.GetOutput("StdWaterExpRelUnc"), true);


            // Each result is grouped with its absolute and relative expanded uncertainty, in the
            // order they are reported.
            AddUncertaintyOutput("Gross volume flow", VFROut, VFRUnc, VFREUnc);
            AddUncertaintyOutput("Mass Net Oil Flow", OilMassOut, oilMassUncAbs, oilMassUncRel);
            AddUncertaintyOutput("Mass Water Flow", WaterMassOut, waterMassUncAbs, waterMassUncRel);
            AddUncertaintyOutput("Standard Net Oil Flow", OilStdOut, oilStdUncAbs, oilStdUncRel);
            AddUncertaintyOutput("Standard Water Flow", WaterStdOut, waterStdUncAbs, waterStdUncRel);
        }

        private void CalculateModule()
        {
            // The base calculation runs first because the pressure values read below (absolute,
            // gauge, densitometer) come from it.
            base.CalculateModule();

            // Each block gets the module's own coverage factor so that all expanded uncertainties
            // use the same k; b012 and b040 are not given one here.
            b001.GetInput("KFactor").Value = kfactor.Value;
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

            b202.GetInput("KFactor").Value = kfactor.Value;
            b202.GetInput("qv").Value = volumeFlowRate.Value;
            b202.GetInput("qv").Units = volumeFlowRate.Units;

            // Only the first pass suppresses b404 notifications; later passes let every input
            // assignment reach b404 as it happens.
            if (firstTime)
                b404.IgnorePropertyChanges = true;

            //update inputs in block 404
            b404.GetInput("Pd").Value = densitometerPressureValue;
            b404.GetInput("Pd").Units = densitometerPressureInput.Units;
            b404.GetInput("Td").Value = densitometerTempInput.Value;
            b404.GetInput("Td").Units = densitometerTempInput.Units;
            b404.GetInput("Pm").Value = absolutePressureValue;
            b404.GetInput("Pm").Units = aps.Units;
            b404.GetInput("Tm").Value = temperatureInput.Value;
            b404.GetInput("Tm").Units = temperatureInput.Units;

            b404.GetInput("pd").Value = densityInput.Value;
            b404.GetInput("pd").Units = densityInput.Units;

            b404.GetInput("qv").Value = volumeFlowRate.Value;
            b404.GetInput("qv").Units = volumeFlowRate.Units;

            // b404 takes the water cut from b040's output, not the raw input, so any conversion
            // b040 applies carries through.
            b404.GetInput("WCv").Value = b040.GetOutput("Water Cut").Value;
            b404.GetInput("WCv").Units = b040.GetOutput("Water Cut").Units;
            b404.GetInput("U_Pd").Value = b001.GetOutput("ExpAbsUnc").Value; ;
            b404.GetInput("U_Pd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Td").Value = b003.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Td").Units = b003.GetOutput("ExpAbsUnc").Units;
            // Meter and densitometer pressure share the single b001 result, so both carry the same
            // uncertainty.
            b404.GetInput("U_Pm").Value = b001.GetOutput("ExpAbsUnc").Value; ;
            b404.GetInput("U_Pm").Units = b001.GetOutput("ExpAbsUnc").Units;
            // Meter and densitometer temperature likewise share the single b003 result.
            b404.GetInput("U_Tm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Tm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_pd").Value = b012.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_pd").Units = b012.GetOutput("ExpAbsUnc").Units;
            // Water cut is passed as a relative uncertainty, while the other b404 uncertainty
            // inputs take absolute values from their blocks.
            b404.GetInput("U_WC").Value = b040.GetOutput("ExpRelUnc").Value;
            b404.GetInput("U_WC").Units = b040.GetOutput("ExpRelUnc").Units;
            b404.GetInput("U_qv").Value = b202.GetOutput("VolExpAbsUnc").Value;

            // On the first pass b404 ignores property changes while its inputs are filled, then
            // resumes; U_qv units are set after, so that one change is still seen by b404.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = false;
                firstTime = false;
            }
            b404.GetInput("U_qv").Units = b202.GetOutput("VolExpAbsUnc").Units;
        }
    }
}
