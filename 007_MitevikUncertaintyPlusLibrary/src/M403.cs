/*
 * Builds a net oil uncertainty calculation by chaining seven existing blocks and exposing one
 * shared set of inputs and a combined set of outputs. The constructor registers the blocks and
 * hides every block input that this class fills itself. InitInputs creates the user-facing inputs
 * and InitOutputs re-exposes chosen block outputs. On each run, CalculateModule copies those
 * inputs into the blocks, selects the prover uncertainty for b401, then wires the outputs of b001,
 * b003, b012, b036 and b401 into b404.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M403 : UncertaintyCalculation
    {
        public const string CalcTitle = "Net Oil Turbine Meter with Prover (WC Meter)";

        /// <summary>
        /// Uncertainty Calculation Reference Number
        /// </summary>
        public const string UncertaintyCalcRef = "M403";

        /// <summary>
        /// Each block field is added to Blocks in the constructor, and CalculateModule writes to
        /// them by input name, so renaming an input inside a block breaks the string lookups here.
        /// </summary>
        private B001 b001 = new B001();
        private B003 b003 = new B003();
        private B012 b012 = new B012();
        private B036 b036 = new B036();
        /// <summary>
        /// b701 is the only block field visible to derived classes; the rest are private.
        /// </summary>
        protected B701 b701 = new B701();
        private B401 b401 = new B401();

        private B404 b404 = new B404();

        /// <summary>
        /// The Input fields stay null until InitInputs assigns them, and CalculateModule reads all
        /// eight of them.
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
        /// Initializes an instance of the <see cref="M403"/> class.
        /// </summary>
        public M403() : base()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            // Registration order matches the order in which CalculateModule writes to the blocks:
            // b404 comes last because it consumes outputs of b001, b003, b012, b036 and b401.
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b036);
            Blocks.Add(b701);
            Blocks.Add(b401);
            Blocks.Add(b404);

            //setting fixed inputs that are hidden from user
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b036.GetInput("WC").IsActive = false;
            b401.GetInput("qv").IsActive = false;

            // A single kfactor input drives these five KFactor inputs; b012 has no KFactor
            // assignment anywhere in this class.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b036.GetInput("KFactor").IsActive = false;
            b701.GetInput("KFactor").IsActive = false;
            b401.GetInput("KFactor").IsActive = false;

            // Of these, only Cal is written later, from b701's prover uncertainty; Density,
            // U_Density, VCF and U_VCF are hidden but never assigned in this class.
            b401.GetInput("Density").IsActive = false;
            b401.GetInput("U_Density").IsActive = false;
            b401.GetInput("VCF").IsActive = false;
            b401.GetInput("U_VCF").IsActive = false;
            b401.GetInput("Cal").IsActive = false;

            //setting b401 outputs to inativie for mass/std flow rates to reduce clutter
            b401.GetOutput("StdFlowRate").IsActive = false;
            b401.GetOutput("MassFlowRate").IsActive = false;

            //setting fixed inputs that are hidden from user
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

            // The base class runs the calculation through this delegate, so CalculateModule needs
            // no override.
            CalculateModuleMethod = CalculateModule;
        }

        /// <summary>
        /// Initializes option groups.
        /// </summary>
        protected override void InitOptionGroups()
        {
       
        }

        /// <summary>
        /// Initializes all input values for the calculation
        /// </summary>
        protected override void InitInputs()
        {
            // Defaults are a coverage factor of 2 and a flow of 1000 barrels per day; kfactor is
            // the only input created with false as its fifth argument.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.barrelperd);

            //B001
            pressureInput = AddInput("Inputs", "Pressure", 60, true, new UTPressureU(), PressureUUnits.psia);
            
            //B003
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            
            //B404
            densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 60, true, new UTPressureU(), PressureUUnits.psia);
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            // densityInput goes to b012, and b404's pd input is then taken from b012's Dens
            // output.
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3); //B012

            //B036
            waterCutInput = AddInput("Inputs", "WC", "Water cut", 10, true, new UTFactor(), FactorUnits.PerCent);

        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Initializes all output values for the calcculation
        /// </summary>
        protected override void InitOutputs()
        {
            //volume flow rate
            var Gross      = AddOutput(b401.GetOutput("VolFlowRate"), true);
            var GrossUnc    = AddOutput(b401.GetOutput("VolExpAbsUnc"), true);
            var GrossUncRel = AddOutput(b401.GetOutput("VolExpRelUnc"), true);
            
            //mass and std net oil and water flow rate and uncertainties
            var mNetOilFlowRate       = AddOutput(b404.GetOutput("MassNetOilFlowRate"), true);
            var mWaterFlowRate        = AddOutput(b404.GetOutput("MassWaterFlowRate"), true);
            var stdNetOilFlowRate     = AddOutput(b404.GetOutput("StdNetOilFlowRate"), true);
            var stdWaterFlowRate      = AddOutput(b404.GetOutput("StdWaterFlowRate"), true);
            var mNetOilFlowRateUnc    = AddOutput(b404.GetOutput("MassNetOilExpAbsUnc"), true);
            var mWaterFlowRateUnc     = AddOutput(b404.GetOutput("MassWaterExpAbsUnc"), true);
            var stdNetOilFlowRateUnc  = AddOutput(b404.GetOutput("StdNetOilExpAbsUnc"), true);
            var stdWaterFlowRateUnc   = AddOutput(b404.GetOutput("StdWaterExpAbsUnc"), true);
            var mNetOilFlowRateUncRel = AddOutput(b404.GetOutput("MassNetOilExpRelUnc"), true);
            var mWaterFlowRateUncRel  = AddOutput(b404.GetOutput("MassWaterExpRelUnc"), true);
            var stdNetOilFlowRateUncRel = AddOutput(b404.GetOutput("StdNetOilExpRelUnc"), true);
            var stdWaterFlowRateUncRel  = AddOutput(b404.GetOutput("StdWaterExpRelUnc"), true);

            // Each call groups one value with its absolute and relative expanded uncertainty,
            // giving five reported quantities.
            AddUncertaintyOutput("Gross volume flow", Gross, GrossUnc, GrossUncRel);
            AddUncertaintyOutput("Mass Net Oil Flow", mNetOilFlowRate, mNetOilFlowRateUnc, mNetOilFlowRateUncRel);
            AddUncertaintyOutput("Mass Water Flow", mWaterFlowRate, mWaterFlowRateUnc, mWaterFlowRateUncRel);
            AddUncertaintyOutput("Standard Net Oil Flow", stdNetOilFlowRate, stdNetOilFlowRateUnc, stdNetOilFlowRateUncRel);
            AddUncertaintyOutput("Standard Water Flow", stdWaterFlowRate, stdWaterFlowRateUnc, stdWaterFlowRateUncRel);
        }

        protected override void InitActivations()
        {
        }

        void CalculateModule()
        {
            //flow rate
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;

            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            //density
            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;

            //WC
            b036.GetInput("KFactor").Value = kfactor.Value;
            b036.GetInput("WC").Units = waterCutInput.Units;
            b036.GetInput("WC").Value = waterCutInput.Value;

            // VCFKfactor is set to a fixed 2 and does not follow the kfactor input.
            b401.VCFKfactor = 2;
            //volume flow rate
            b701.GetInput("KFactor").Value = kfactor.Value;
            b401.GetInput("KFactor").Value = kfactor.Value;
            b401.GetInput("qv").Value = volumeFlowRate.Value;
            b401.GetInput("qv").Units = volumeFlowRate.Units;

            //volProver vs mmProver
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

            //calculate b404
            if (firstTime)
            {
                b404.IgnorePropertyChanges = true;
            }
            b404.GetInput("Pd").Units = densitometerPressureInput.Units;
            b404.GetInput("Pd").Value = densitometerPressureInput.Value;

            b404.GetInput("Td").Units = densitometerTempInput.Units;
            b404.GetInput("Td").Value = densitometerTempInput.Value;

            // Pm and Tm come from b001 and b003 outputs rather than from pressureInput and
            // temperatureInput directly.
            b404.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b404.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;

            b404.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b404.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;

            b404.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b404.GetInput("pd").Value = b012.GetOutput("Dens").Value;

            b404.GetInput("qv").Units = b401.GetOutput("VolFlowRate").Units;
            b404.GetInput("qv").Value = b401.GetOutput("VolFlowRate").Value;

            b404.GetInput("WCv").Value = waterCutInput.Value;
            b404.GetInput("WCv").Units = waterCutInput.Units;

            // U_Pd and U_Pm both take b001's ExpAbsUnc, and U_Td and U_Tm both take b003's
            // ExpAbsUnc. As a result, densitometer and meter conditions share one pressure
            // uncertainty and one temperature uncertainty.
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

           
            // U_WC takes b036's expanded uncertainty, while WCv above uses the user's water cut
            // directly.
            b404.GetInput("U_WC").Value = b036.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_WC").Units = b036.GetOutput("ExpAbsUnc").Units;

            b404.GetInput("U_qv").Value = b401.GetOutput("VolExpAbsUnc").Value;
            // On the first run, this block clears IgnorePropertyChanges and firstTime together, so
            // later runs never touch the flag.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = false;
                firstTime = false;
            }
            
            // This is the only b404 assignment made after IgnorePropertyChanges is cleared on the
            // first run. Every earlier assignment in that run happens while the flag is still
            // true.
            b404.GetInput("U_qv").Units = b401.GetOutput("VolExpAbsUnc").Units;

           
        }

    }
}
