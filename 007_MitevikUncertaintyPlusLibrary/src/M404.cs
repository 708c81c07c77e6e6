/*
 * Builds the "Net Oil Turbine Meter with Prover" uncertainty calculation by wiring seven blocks
 * together. The constructor registers the blocks and switches off every block input that is fed
 * from elsewhere. InitInputs declares the module's own user inputs, and InitOutputs re-exposes
 * chosen b401 and b404 outputs as value, absolute and relative uncertainty triplets.
 * CalculateModule, set as CalculateModuleMethod, copies the module inputs into b001, b003, b012,
 * b040, b701 and b401. It then passes their outputs, with the module's densitometer and water cut
 * inputs, into b404, using the inherited firstTime flag to handle the first run differently.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M404 : UncertaintyCalculation
    {
        public const string CalcTitle = "Net Oil Turbine Meter with Prover";
        public const string UncertaintyCalcRef = "M404";

        /// <summary>
        /// These hold the module's own inputs, created in InitInputs and read only in
        /// CalculateModule, where each is copied into one or more blocks.
        /// </summary>
        private Input kfactor;
        private Input pressureInput;
        private Input temperatureInput;
        private Input densitometerPressureInput;
        private Input densitometerTempInput;
        private Input densityInput;
        private Input volumeFlowRate;
        private Input waterCutInput;

        /// <summary>
        /// Field initializers run before the constructor body, so every block already exists when
        /// it is added to Blocks and configured.
        /// </summary>
        private B001 b001 = new B001();
        private B003 b003 = new B003();
        private B012 b012 = new B012();
        private B040 b040 = new B040();
        private B701 b701 = new B701();
        private B401 b401 = new B401();
        private B404 b404 = new B404();

        public M404()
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

            // Each input switched off here is one that CalculateModule overwrites from a module
            // input.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b040.GetInput("WC").IsActive = false;
            b401.GetInput("qv").IsActive = false;

            // These KFactor inputs are all driven from the single coverage factor input. b012 and
            // b040 keep their own KFactor because nothing here sets it.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b701.GetInput("KFactor").IsActive = false;
            b401.GetInput("KFactor").IsActive = false;

            // Cal is filled from a b701 output in CalculateModule. Density, U_Density, VCF and
            // U_VCF are switched off but are not assigned anywhere in this class.
            b401.GetInput("Density").IsActive = false;
            b401.GetInput("U_Density").IsActive = false;
            b401.GetInput("VCF").IsActive = false;
            b401.GetInput("U_VCF").IsActive = false;
            b401.GetInput("Cal").IsActive = false;

            // Mass and standard flow results for this module come from b404, so the matching b401
            // outputs are switched off.
            b401.GetOutput("StdFlowRate").IsActive = false;
            b401.GetOutput("MassFlowRate").IsActive = false;

            // Every b404 input switched off here is assigned in CalculateModule from module inputs
            // or from other blocks' outputs.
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

            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // The default coverage factor of 2 reaches b001, b003, b701 and b401 when
            // CalculateModule runs.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);

            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // Pressure and Temperature use the overload without a description string, unlike the
            // other inputs.
            pressureInput = AddInput("Inputs", "Pressure", 60, true, new UTPressureU(), PressureUUnits.psia);
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 60, true, new UTPressureU(), PressureUUnits.psia);
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50, true, new UTTemperature(), TemperatureUnits.Celcius);
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
            // The default water cut is 10 percent. It feeds both b040's WC and b404's WCv.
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
            // These are the block's own Output objects re-registered on the module, so their
            // values come straight from b401 and b404.
            Output ov = AddOutput(b401.GetOutput("VolFlowRate"), true);
            Output ovabs = AddOutput(b401.GetOutput("VolExpAbsUnc"), true);
            Output ovrel = AddOutput(b401.GetOutput("VolExpRelUnc"), true);

            Output mno = AddOutput(b404.GetOutput("MassNetOilFlowRate"), true);
            Output mw = AddOutput(b404.GetOutput("MassWaterFlowRate"), true);
            Output sno = AddOutput(b404.GetOutput("StdNetOilFlowRate"), true);
            Output sw = AddOutput(b404.GetOutput("StdWaterFlowRate"), true);

            Output mnoabs = AddOutput(b404.GetOutput("MassNetOilExpAbsUnc"), true);
            Output mwabs = AddOutput(b404.GetOutput("MassWaterExpAbsUnc"), true);
            Output snoabs = AddOutput(b404.GetOutput("StdNetOilExpAbsUnc"), true);
            Output swabs = AddOutput(b404.GetOutput("StdWaterExpAbsUnc"), true);

            Output mnorel = AddOutput(b404.GetOutput("MassNetOilExpRelUnc"), true);
            Output mwrel = AddOutput(b404.GetOutput("MassWaterExpRelUnc"), true);
            Output snorel = AddOutput(b404.GetOutput("StdNetOilExpRelUnc"), true);
            Output swrel = AddOutput(b404.GetOutput("StdWaterExpRelUnc"), true);

            // Each call groups a flow value with its expanded absolute and relative uncertainty
            // under one display label.
            AddUncertaintyOutput("Gross volume flow", ov, ovabs, ovrel);
            AddUncertaintyOutput("Mass Net Oil Flow", mno, mnoabs, mnorel);
            AddUncertaintyOutput("Mass Water Flow", mw, mwabs, mwrel);
            AddUncertaintyOutput("Standard Net Oil Flow", sno, snoabs, snorel);
            AddUncertaintyOutput("Standard Water Flow", sw, swabs, swrel);
        }

        protected override void InitActivations()
        {
        }

        private void CalculateModule()
        {
            // Steps run in this order because the b404 section further down reads outputs of b001,
            // b003, b012, b040, b401 and b701.
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;

            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;

            b040.GetInput("WC").Units = waterCutInput.Units;
            b040.GetInput("WC").Value = waterCutInput.Value;

            // The VCF coverage factor is fixed at 2 and does not follow the kfactor input.
            b401.VCFKfactor = 2;
            b701.GetInput("KFactor").Value = kfactor.Value;
            b401.GetInput("KFactor").Value = kfactor.Value;
            b401.GetInput("qv").Value = volumeFlowRate.Value;
            b401.GetInput("qv").Units = volumeFlowRate.Units;

            // The VolProv option in b701's Prov group chooses whether b401's Cal takes the prover
            // uncertainty or the master meter uncertainty. Value and units are copied together in
            // both branches.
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

            // On the first run only, b404 ignores property changes while its inputs are filled.
            // The flag is cleared again further down.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = true;
            }

            b404.GetInput("Pd").Units = densitometerPressureInput.Units;
            b404.GetInput("Pd").Value = densitometerPressureInput.Value;
            b404.GetInput("Td").Units = densitometerTempInput.Units;
            b404.GetInput("Td").Value = densitometerTempInput.Value;
            b404.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b404.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;
            b404.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b404.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;
            b404.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b404.GetInput("pd").Value = b012.GetOutput("Dens").Value;
            b404.GetInput("qv").Units = b401.GetOutput("VolFlowRate").Units;
            b404.GetInput("qv").Value = b401.GetOutput("VolFlowRate").Value;
            // The raw water cut input feeds b404 directly, while its uncertainty comes from b040
            // below.
            b404.GetInput("WCv").Value = waterCutInput.Value;
            b404.GetInput("WCv").Units = waterCutInput.Units;

            // Densitometer and meter conditions share one source each. U_Pd and U_Pm both take
            // b001's ExpAbsUnc, and U_Td and U_Tm both take b003's. U_WC is the only one taken
            // from a relative uncertainty output.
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
            b404.GetInput("U_WC").Value = b040.GetOutput("ExpRelUnc").Value;
            b404.GetInput("U_WC").Units = b040.GetOutput("ExpRelUnc").Units;
            b404.GetInput("U_qv").Value = b401.GetOutput("VolExpAbsUnc").Value;

            // Clearing the flag here, before the U_qv units are set, means that last assignment is
            // handled as a normal property change even on the first run. firstTime is set false so
            // this block runs once.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = false;
                firstTime = false;
            }

            b404.GetInput("U_qv").Units = b401.GetOutput("VolExpAbsUnc").Units;
        }
    }
}
