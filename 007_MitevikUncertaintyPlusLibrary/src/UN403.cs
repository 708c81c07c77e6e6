/*
 * Builds an uncertainty module for a turbine meter measuring oil and water, by wiring seven
 * calculation blocks under one set of user inputs. The constructor registers the blocks and hides
 * each block input that the module fills itself. InitInputs and InitOutputs define the visible
 * inputs and the grouped results. CalculateModule runs through the CalculateModuleMethod delegate:
 * it copies user inputs into BL-001, BL-003, BL-012, BL-036, BL-401 and BL-701 and picks the
 * prover-derived calibration uncertainty for BL-401. It then feeds their outputs and uncertainties
 * into BL-404, which yields the mass and standard net oil and water flows.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Model;
    using Mitevik.UnitConverter;
    using Mitevik.Pelrevo.Calculation;

    /// <summary>
    /// Uncertainty calculation that determines the uncertainty of an turbine meter in oil and water (water cut meter)
    /// measurement using proving and water cut meter.
    /// </summary>
    public class UN403 : BaseModule
    {
        #region FIELDS

        /// <summary>
        /// The title of the uncertainty calculation.
        /// </summary>
        public const string CalcTitle = "Liquid Turbine (Water cut meter, prover)";

        /// <summary>
        /// The uncertainty calculation reference number.
        /// </summary>
        public const string UncertaintyCalcRef = "UN-403";

        /// <summary>
        /// The coverage factor input.
        /// </summary>
        private Input kfactor;

        /// <summary>
        /// The temperature input.
        /// </summary>
        private Input temperatureInput;

        /// <summary>
        /// The densitometer temperature input.
        /// </summary>
        private Input densitometerTempInput;

        /// <summary>
        /// The density input.
        /// </summary>
        private Input densityInput;

        /// <summary>
        /// The volume flow rate input.
        /// </summary>
        private Input volumeFlowRate;

        /// <summary>
        /// The water cut input.
        /// </summary>
        private Input waterCutInput;

        /// <summary>
        /// The calculation block BL-001.
        /// </summary>
        private BL001 b001 = new BL001();

        /// <summary>
        /// The calculation block BL-003.
        /// </summary>
        private BL003 b003 = new BL003();

        /// <summary>
        /// The calculation block BL-012.
        /// </summary>
        private BL012 b012 = new BL012();

        /// <summary>
        /// The calculation block BL-036.
        /// </summary>
        private BL036 b036 = new BL036();

        /// <summary>
        /// The calculation module SUB-BL701.
        /// </summary>
        protected BL701 b701 = new BL701();

        /// <summary>
        /// The calculation block BL-401.
        /// </summary>
        private BL401 b401 = new BL401();

        /// <summary>
        /// The calculation block BL-404.
        /// </summary>
        private BL404 b404 = new BL404();

        #endregion FIELDS

        #region CONSTRUCTORS

        /// <summary>
        /// Initializes a new instance of the <see cref="UN403"/> class.
        /// </summary>
        public UN403()
        {
            this.Title = CalcTitle;
            this.UncertaintyRef = UncertaintyCalcRef;

            // Every block field is registered in Blocks, and the module keeps its own references
            // so CalculateModule can read and write their inputs and outputs directly.
            this.Blocks.Add(this.b001);
            this.Blocks.Add(this.b003);
            this.Blocks.Add(this.b012);
            this.Blocks.Add(this.b036);
            this.Blocks.Add(this.b701);
            this.Blocks.Add(this.b401);
            this.Blocks.Add(this.b404);

            // densitometerPressureInput is not declared in this class; switching it on exposes the
            // densitometer pressure that CalculateModule passes to BL-012 as Pressure and to
            // BL-404 as Pd.
            this.densitometerPressureInput.IsActive = true;

            // Every input switched off from here on is written by CalculateModule, either from
            // this module's own inputs or from another block's output.
            this.b001.GetInput("Pressure").IsActive = false;
            this.b003.GetInput("Temperature").IsActive = false;
            this.b012.GetInput("Dens").IsActive = false;
            this.b012.GetInput("Temperature").IsActive = false;
            this.b012.GetInput("Pressure").IsActive = false;
            this.b036.GetInput("WC").IsActive = false;
            this.b401.GetInput("qv").IsActive = false;
            this.b001.GetInput("KFactor").IsActive = false;
            this.b003.GetInput("KFactor").IsActive = false;
            this.b036.GetInput("KFactor").IsActive = false;
            this.b701.GetInput("KFactor").IsActive = false;
            this.b401.GetInput("KFactor").IsActive = false;
            this.b401.GetInput("Density").IsActive = false;
            this.b401.GetInput("U_Density").IsActive = false;
            this.b401.GetInput("VCF").IsActive = false;
            this.b401.GetInput("U_VCF").IsActive = false;
            this.b401.GetInput("Cal").IsActive = false;
            // BL-401's standard and mass flow outputs are switched off because the module only
            // takes its gross volume flow and that flow's uncertainty; standard and mass results
            // come from BL-404 instead.
            this.b401.GetOutput("StdFlowRate").IsActive = false;
            this.b401.GetOutput("MassFlowRate").IsActive = false;
            this.b404.GetInput("Pd").IsActive = false;
            this.b404.GetInput("Td").IsActive = false;
            this.b404.GetInput("Pm").IsActive = false;
            this.b404.GetInput("Tm").IsActive = false;
            this.b404.GetInput("pd").IsActive = false;
            this.b404.GetInput("qv").IsActive = false;
            this.b404.GetInput("WCv").IsActive = false;
            this.b404.GetInput("U_Pd").IsActive = false;
            this.b404.GetInput("U_Td").IsActive = false;
            this.b404.GetInput("U_Pm").IsActive = false;
            this.b404.GetInput("U_Tm").IsActive = false;
            this.b404.GetInput("U_pd").IsActive = false;
            this.b404.GetInput("U_WC").IsActive = false;
            this.b404.GetInput("U_qv").IsActive = false;

            // CalculateModuleMethod now points at the private CalculateModule below, so invoking
            // the delegate runs this module's block wiring.
            this.CalculateModuleMethod = this.CalculateModule;
        }

        #endregion CONSTRUCTORS

        #region METHODS

        /// <summary>
        /// Initializes the inputs.
        /// </summary>
        protected override void InitInputs()
        {
            // The coverage factor defaults to 2.0 and is copied into BL-001, BL-003, BL-036, BL-701
            // and BL-401, whose own KFactor inputs are hidden.
            this.kfactor = this.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            this.volumeFlowRate = this.AddInput("Inputs", "qv", "Volume flow rate", 1000.0, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            this.temperatureInput = this.AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            // base.InitInputs is called between the module's own inputs, so whatever it adds is
            // added after Temperature and before the densitometer temperature.
            base.InitInputs();
            this.densitometerTempInput = this.AddInput("Inputs", "Td", "Densitometer temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            this.densityInput = this.AddInput("Inputs", "Density", 800.0, true, new UTDensity(), DensityUnits.Kgperm3);
            // Water cut is entered as a percentage, defaulting to 10 %, and is passed unchanged to
            // BL-036 as WC and to BL-404 as WCv.
            this.waterCutInput = this.AddInput("Inputs", "WC", "Water cut", 10.0, true, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Initializes the constants.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Initializes the intermediates.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Initializes the outputs.
        /// </summary>
        protected override void InitOutputs()
        {
            // add all outputs first so we have full control of the order of the outputs in both datagrids
            Output vf = this.AddOutput(this.b401.GetOutput("VolFlowRate"), true);
            Output vfu = this.AddOutput(this.b401.GetOutput("VolExpAbsUnc"), true);
            Output vfr = this.AddOutput(this.b401.GetOutput("VolExpRelUnc"), true);
            Output mno = this.AddOutput(this.b404.GetOutput("MassNetOilFlowRate"), true);
            Output mwa = this.AddOutput(this.b404.GetOutput("MassWaterFlowRate"), true);
            Output sno = this.AddOutput(this.b404.GetOutput("StdNetOilFlowRate"), true);
            Output swa = this.AddOutput(this.b404.GetOutput("StdWaterFlowRate"), true);
            Output mnou = this.AddOutput(this.b404.GetOutput("MassNetOilExpAbsUnc"), true);
            Output mwau = this.AddOutput(this.b404.GetOutput("MassWaterExpAbsUnc"), true);
            Output snou = this.AddOutput(this.b404.GetOutput("StdNetOilExpAbsUnc"), true);
            Output swau = this.AddOutput(this.b404.GetOutput("StdWaterExpAbsUnc"), true);
            Output mnor = this.AddOutput(this.b404.GetOutput("MassNetOilExpRelUnc"), true);
            Output mwar = this.AddOutput(this.b404.GetOutput("MassWaterExpRelUnc"), true);
            Output snor = this.AddOutput(this.b404.GetOutput("StdNetOilExpRelUnc"), true);
            Output swar = this.AddOutput(this.b404.GetOutput("StdWaterExpRelUnc"), true);

            // add outputs in correct order for the datagrids
            this.AddUncertaintyOutput("Gross volume flow", vf, vfu, vfr);
            this.AddUncertaintyOutput("Mass Net Oil Flow", mno, mnou, mnor);
            this.AddUncertaintyOutput("Mass Water Flow", mwa, mwau, mwar);
            this.AddUncertaintyOutput("Standard Net Oil Flow", sno, snou, snor);
            this.AddUncertaintyOutput("Standard Water Flow", swa, swau, swar);
        }

        /// <summary>
        /// Calculates the module.
        /// </summary>
        private void CalculateModule()
        {
            // base.CalculateModule is the base class method; CalculateModuleMethod is set to this
            // very method, so calling the delegate here would re-enter it without end. It runs
            // before any block input below is written.
            base.CalculateModule(); // BE SURE TO USE CalculateModule()! NOT CalculateModuleMethod()!!!!!!!!!!!!!!!

            // Block BL-001 inputs
            this.b001.GetInput("KFactor").Value = this.kfactor.Value;
            // BL-001 receives both absolute and gauge pressure along with the selected pressure
            // unit; its Pressure output later becomes BL-404's meter pressure Pm.
            this.b001.GetInput("Pressure").Units = this.aps.Units;
            this.b001.GetInput("Pressure").Value = this.absolutePressureValue;
            this.b001.GetInput("GaugePressure").Units = this.gaugePressureInput.Units;
            this.b001.GetInput("GaugePressure").Value = this.gaugePressureValue;
            this.b001.pressureUnit.Units = this.pressureUnit.Units;

            // Block BL-003 inputs
            this.b003.GetInput("KFactor").Value = this.kfactor.Value;
            // BL-003 takes the meter temperature; its Temperature output and ExpAbsUnc go to
            // BL-404 as Tm and U_Tm.
            this.b003.GetInput("Temperature").Units = this.temperatureInput.Units;
            this.b003.GetInput("Temperature").Value = this.temperatureInput.Value;

            // Block BL-012 inputs
            this.b012.GetInput("Dens").Units = this.densityInput.Units;
            this.b012.GetInput("Dens").Value = this.densityInput.Value;
            this.b012.GetInput("Pressure").Units = this.densitometerPressureInput.Units;
            this.b012.GetInput("Pressure").Value = this.densitometerPressureValue;
            this.b012.GetInput("Temperature").Units = this.densitometerTempInput.Units;
            this.b012.GetInput("Temperature").Value = this.densitometerTempInput.Value;

            // Block BL-036 inputs
            this.b036.GetInput("WC").Units = this.waterCutInput.Units;
            this.b036.GetInput("WC").Value = this.waterCutInput.Value;
            this.b036.GetInput("KFactor").Value = this.kfactor.Value;

            // Block BL-401 inputs
            this.b401.VCFKfactor = 2.0;
            this.b401.GetInput("KFactor").Value = this.kfactor.Value;
            // The user's volume flow rate feeds BL-401's qv; BL-404 later receives BL-401's
            // VolFlowRate output as its qv, not this input.
            this.b401.GetInput("qv").Value = this.volumeFlowRate.Value;
            this.b401.GetInput("qv").Units = this.volumeFlowRate.Units;
            // BL-701 shares the user's coverage factor like the other blocks, since its own
            // KFactor input is hidden.
            this.b701.GetInput("KFactor").Value = this.kfactor.Value;
            
            // If volume prover, use flow rate expanded uncertainty obtained from the uncertainty model for prover.
            // Otherwise, use master meter expanded uncertainty (for pipe prover)
            if (this.b701.GetOptionGroup("Prov").GetOption("VolProv").BoolValue)
            {
                // Value and units are copied as a pair, so Cal keeps the unit in which BL-701
                // reports the prover uncertainty.
                this.b401.GetInput("Cal").Value = this.b701.GetOutput("ProvExpAbsUnc").Value;
                this.b401.GetInput("Cal").Units = this.b701.GetOutput("ProvExpAbsUnc").Units;
            }
            else
            {
                // Reached whenever the VolProv option is false, whatever other prover option is
                // chosen.
                this.b401.GetInput("Cal").Value = this.b701.GetOutput("MMExpAbsUnc").Value;
                this.b401.GetInput("Cal").Units = this.b701.GetOutput("MMExpAbsUnc").Units;
            }

            //Block BL-404 inputs
            if (this.firstTime) this.b404.IgnorePropertyChanges = true;
            // Pd and Td come straight from the module's densitometer inputs, while Pm and Tm come
            // from the BL-001 and BL-003 outputs.
            this.b404.GetInput("Pd").Units = this.densitometerPressureInput.Units;
            this.b404.GetInput("Pd").Value = this.densitometerPressureValue;
            this.b404.GetInput("Td").Units = this.densitometerTempInput.Units;
            this.b404.GetInput("Td").Value = this.densitometerTempInput.Value;
            this.b404.GetInput("Pm").Units = this.b001.GetOutput("Pressure").Units;
            this.b404.GetInput("Pm").Value = this.b001.GetOutput("Pressure").Value;
            this.b404.GetInput("Tm").Units = this.b003.GetOutput("Temperature").Units;
            this.b404.GetInput("Tm").Value = this.b003.GetOutput("Temperature").Value;
            this.b404.GetInput("pd").Units = this.b012.GetOutput("Dens").Units;
            this.b404.GetInput("pd").Value = this.b012.GetOutput("Dens").Value;
            this.b404.GetInput("qv").Units = this.b401.GetOutput("VolFlowRate").Units;
            this.b404.GetInput("qv").Value = this.b401.GetOutput("VolFlowRate").Value;
            this.b404.GetInput("WCv").Value = this.waterCutInput.Value;
            this.b404.GetInput("WCv").Units = this.waterCutInput.Units;
            // U_Pd and U_Pm both take BL-001's ExpAbsUnc, and U_Td and U_Tm both take BL-003's
            // ExpAbsUnc, so one pressure and one temperature uncertainty serve both the
            // densitometer and the meter.
            this.b404.GetInput("U_Pd").Value = this.b001.GetOutput("ExpAbsUnc").Value;
            this.b404.GetInput("U_Pd").Units = this.b001.GetOutput("ExpAbsUnc").Units;
            this.b404.GetInput("U_Td").Value = this.b003.GetOutput("ExpAbsUnc").Value;
            this.b404.GetInput("U_Td").Units = this.b003.GetOutput("ExpAbsUnc").Units;
            this.b404.GetInput("U_Pm").Value = this.b001.GetOutput("ExpAbsUnc").Value;
            this.b404.GetInput("U_Pm").Units = this.b001.GetOutput("ExpAbsUnc").Units;
            this.b404.GetInput("U_Tm").Value = this.b003.GetOutput("ExpAbsUnc").Value;
            this.b404.GetInput("U_Tm").Units = this.b003.GetOutput("ExpAbsUnc").Units;
            this.b404.GetInput("U_pd").Value = this.b012.GetOutput("ExpAbsUnc").Value;
            this.b404.GetInput("U_pd").Units = this.b012.GetOutput("ExpAbsUnc").Units;
            // The water cut uncertainty comes from BL-036, while the water cut value itself is the
            // raw user input.
            this.b404.GetInput("U_WC").Value = this.b036.GetOutput("ExpAbsUnc").Value;
            this.b404.GetInput("U_WC").Units = this.b036.GetOutput("ExpAbsUnc").Units;
            this.b404.GetInput("U_qv").Value = this.b401.GetOutput("VolExpAbsUnc").Value;
            if (this.firstTime)
            {
                // The flag is cleared before the last assignment, so on the first run U_qv's Units
                // is the only BL-404 input set while property changes are handled.
                this.b404.IgnorePropertyChanges = false;
                this.firstTime = false;
            }
            this.b404.GetInput("U_qv").Units = this.b401.GetOutput("VolExpAbsUnc").Units;
        }

        #endregion METHODS
    }
}
