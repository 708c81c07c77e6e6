/*
 * Wires a chain of calculation blocks into a liquid Coriolis uncertainty module whose water cut is
 * a user-entered mass percentage. The constructor registers seven blocks and switches off the
 * inputs that CalculateModule fills from other blocks or from this module's own inputs. On each
 * run, pressure, temperature and density uncertainties feed b016's standard density. That density,
 * its uncertainty and the mass flow feed b102. b102's mass and standard volume flows, together
 * with b041's water cut uncertainty, feed b120's split into net oil and water. The reported
 * results are six value, absolute and relative uncertainty triples taken from b102 and b120.
 */
namespace Mitevik.UncertaintyPlus.Library
{
    using Mitevik.UncertaintyPlus.Model;
    using Mitevik.UnitConverter;
    using Mitevik.Pelrevo.Calculation;

    /// <summary>
    /// Module identified as UN-120; Title and UncertaintyRef are set from the two constants below.
    /// </summary>
    public class UN120 : BaseModule
    {
        public const string CalcTitle = "Liquid Coriolis (Water cut from manual sample, no prover, Net oil from lab data)";
        public const string UncertaintyCalcRef = "UN-120";
        private Input waterCutInput;
        private Input massFlowRateInput;
        private Input denPressInput;
        private Input denTempInput;
        private Input measDenInput;
        /// <summary>
        /// Each block is created once per module instance and added to Blocks in the constructor,
        /// so every calculation reuses the same block objects.
        /// </summary>
        private BL001 b001 = new BL001();
        private BL003 b003 = new BL003();
        private BL012 b012 = new BL012();
        private BL016 b016 = new BL016();
        private BL041 b041 = new BL041();
        private BL102 b102 = new BL102();
        private BL120 b120 = new BL120();

        /// <summary>
        /// Deactivation happens here once, so the user is only offered the five inputs declared in
        /// InitInputs plus whatever stays active on the blocks.
        /// </summary>
        public UN120()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            b016.Title = "Calculated Std Density";
            this.Blocks.Add(b001);
            this.Blocks.Add(b003);
            this.Blocks.Add(b012);
            this.Blocks.Add(b016);
            this.Blocks.Add(b041);
            this.Blocks.Add(b102);
            this.Blocks.Add(b120);

            // Line density and VCF outputs of b016 are switched off, leaving only the standard
            // density results that b102 consumes.
            b016.GetOutput("VCF").IsActive = false;
            b016.GetOutput("VCFStdAbsUnc").IsActive = false;
            b016.GetOutput("VCFExpAbsUnc").IsActive = false;
            b016.GetOutput("VCFExpRelUnc").IsActive = false;
            b016.GetOutput("LineDen").IsActive = false;
            b016.GetOutput("LineDenStdAbsUnc").IsActive = false;
            b016.GetOutput("LineDenExpAbsUnc").IsActive = false;
            b016.GetOutput("LineDenExpRelUnc").IsActive = false;
            // These inputs are turned off because CalculateModule overwrites them on every run,
            // with values copied from other blocks or from this module's inputs.
            b102.GetInput("U_ps").IsActive = false;
            b102.GetInput("pb").IsActive = false;
            b041.GetInput("WC").IsActive = false;
            b102.GetInput("qm").IsActive = false;            
            b016.GetInput("Pd").IsActive = false;
            b016.GetInput("Td").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b012.GetInput("Pressure").IsActive = false;
            b012.GetInput("Temperature").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            // aps is hidden because CalculateModule always overwrites it with the densitometer
            // pressure.
            aps.IsActive = false;
            // Temp is set active explicitly, so b102 keeps asking the user for it even though its
            // other inputs are disabled.
            b102.GetInput("Temp").IsActive = true;

            // Selecting "Yes" and clearing "No" hides b016's line density and VCF tables, which
            // matches the outputs disabled above.
            b016.GetOptionGroup("HideLineAndVCFTables").GetOption("No").SetValue(false);
            b016.GetOptionGroup("HideLineAndVCFTables").GetOption("Yes").SetValue(true);

            // Routes the framework's calculate step to the CalculateModule of this class.
            CalculateModuleMethod = CalculateModule;
        }

        #region Setting Inputs, Constatnts, Intermediates and Outputs
        protected override void InitInputs()
        {
            base.InitInputs();

            // Defaults are 10 % mass water cut and 5000 kg/h mass flow; the true argument is
            // passed to every input declared here.
            waterCutInput = AddInput("Inputs", "WC_mass", "Watercut % Mass", 10, true, new UTScalar(), ScalarUnits.Scalar);
            massFlowRateInput = AddInput("Inputs", "qm", "Mass flow rate", 5000, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            // The densitometer pressure, temperature and measured density feed b012 and b016, and
            // Pd also feeds aps.
            denPressInput = AddInput("Inputs", "Pd", "Densitometer pressure", 60.0, true, new UTPressureU(), PressureUUnits.psia);
            denTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            measDenInput = AddInput("Inputs", "Dens", "Measured Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Each triple holds a value, its expanded absolute uncertainty and its expanded
            // relative uncertainty, and AddUncertaintyOutput groups them at the end of this
            // method.
            var output1 = AddOutput(b102.GetOutput("MassFlowRate"));
            var output2 = AddOutput(b102.GetOutput("MassExpAbsUnc"));
            var output3 = AddOutput(b102.GetOutput("MassExpRelUnc"));

            // Units are set only on the value and absolute outputs; the relative ones keep
            // whatever units the block gives them.
            output1.Units = MassPerTimeUnits.KgPerhr;
            output2.Units = MassPerTimeUnits.KgPerhr;

            var output4 = AddOutput(b102.GetOutput("StdFlowRate"));
            var output5 = AddOutput(b102.GetOutput("StdExpAbsUnc"));
            var output6 = AddOutput(b102.GetOutput("StdExpRelUnc"));

            output4.Units = StandardVolumePerTimeUnits.m3perhr;
            output5.Units = StandardVolumePerTimeUnits.m3perhr;

            var output7 = AddOutput(b120.GetOutput("yNetSVol"));
            var output8 = AddOutput(b120.GetOutput("U_q_svol_net_abs_exp"));
            var output9 = AddOutput(b120.GetOutput("U_q_svol_net_rel_exp"));
            output7.Units = StandardVolumePerTimeUnits.m3perhr;
            output8.Units = StandardVolumePerTimeUnits.m3perhr;

            var output10 = AddOutput(b120.GetOutput("yWaterSVol"));
            var output11 = AddOutput(b120.GetOutput("U_q_water_svol_net_abs_exp"));
            var output12 = AddOutput(b120.GetOutput("U_q_water_svol_net_rel_exp"));
            output10.Units = StandardVolumePerTimeUnits.m3perhr;
            output11.Units = StandardVolumePerTimeUnits.m3perhr;

            var output13 = AddOutput(b120.GetOutput("yMass"));
            var output14 = AddOutput(b120.GetOutput("U_q_mass_net_abs_exp"));
            var output15 = AddOutput(b120.GetOutput("U_q_mass_net_rel_exp"));
            output13.Units = MassPerTimeUnits.KgPerhr;
            output14.Units = MassPerTimeUnits.KgPerhr;

            var output16 = AddOutput(b120.GetOutput("yWaterMass"));
            var output17 = AddOutput(b120.GetOutput("U_q_water_mass_net_abs_exp"));
            var output18 = AddOutput(b120.GetOutput("U_q_water_mass_net_rel_exp"));
            output16.Units = MassPerTimeUnits.KgPerhr;
            output17.Units = MassPerTimeUnits.KgPerhr;

            // Six groups: gross mass and standard volume from b102, then net oil and water in
            // standard volume and mass from b120.
            AddUncertaintyOutput("Mass flow rate", output1, output2, output3);
            AddUncertaintyOutput("Standard volume flow rate", output4, output5, output6);

            AddUncertaintyOutput("Standard volume flow rate (net oil)", output7, output8, output9);
            AddUncertaintyOutput("Standard volume flow rate (water)", output10, output11, output12);
            AddUncertaintyOutput("Mass flow rate (net oil)", output13, output14, output15);
            AddUncertaintyOutput("Mass flow rate (water)", output16, output17, output18);
        }
        #endregion

        protected void CalculateModule()
        {

            // aps is assigned before base.CalculateModule runs, so the base step sees the
            // densitometer pressure rather than an entered absolute pressure.
            aps.Value = denPressInput.Value;

            base.CalculateModule();

            // absolutePressureValue and gaugePressureValue are read after the base call; their
            // units are taken from aps and gaugePressureInput.
            b001.GetInput("Pressure").Units = aps.Units;
            b001.GetInput("Pressure").Value = absolutePressureValue;
            b001.GetInput("GaugePressure").Units = gaugePressureInput.Units;
            b001.GetInput("GaugePressure").Value = gaugePressureValue;

            b003.GetInput("Temperature").Units = denTempInput.Units;
            b003.GetInput("Temperature").Value = denTempInput.Value;
            
            b012.GetInput("Dens").Units = measDenInput.Units;
            b012.GetInput("Dens").Value = measDenInput.Value;
            b012.GetInput("Pressure").Units = denPressInput.Units;
            b012.GetInput("Pressure").Value = denPressInput.Value;
            b012.GetInput("Temperature").Units = denTempInput.Units;
            b012.GetInput("Temperature").Value = denTempInput.Value;

            // The one pressure uncertainty from b001 is used for both the U_pressm and U_pressd
            // inputs of b016.
            b016.GetInput("U_pressm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressm").Value = b001.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_pressd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressd").Value = b001.GetOutput("ExpAbsUnc").Value;

            // Likewise, b003's temperature uncertainty, computed at the densitometer temperature,
            // is used for both temperature inputs.
            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_tempd").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempd").Value = b003.GetOutput("ExpAbsUnc").Value;

            // b012's expanded absolute density uncertainty becomes b016's U_Mden.
            b016.GetInput("U_Mden").Units = b012.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_Mden").Value = b012.GetOutput("ExpAbsUnc").Value;

            // b016 receives the same densitometer pressure, temperature and density that were
            // given to b012, each with its unit.
            b016.GetInput("Pd").Units = denPressInput.Units;
            b016.GetInput("Pd").Value = denPressInput.Value;
            b016.GetInput("Td").Units = denTempInput.Units;
            b016.GetInput("Td").Value = denTempInput.Value;
            b016.GetInput("pd").Units = measDenInput.Units;
            b016.GetInput("pd").Value = measDenInput.Value;

            // Only the value is copied here, with no units, so the water cut percentage keeps the
            // scalar unit it was entered in.
            b041.GetInput("WC").Value = waterCutInput.Value;


            // b102 converts mass flow to standard volume flow using b016's standard density and
            // that density's expanded absolute uncertainty.
            b102.GetInput("U_ps").Units = b016.GetOutput("StdDenExpAbsUnc").Units;
            b102.GetInput("U_ps").Value = b016.GetOutput("StdDenExpAbsUnc").Value;
            b102.GetInput("pb").Units = b016.GetOutput("StdDen").Units;
            b102.GetInput("pb").Value = b016.GetOutput("StdDen").Value;
            b102.GetInput("qm").Units = massFlowRateInput.Units;
            b102.GetInput("qm").Value = massFlowRateInput.Value;

            // Each b120 input copies an output of a block whose inputs were set above it, so this
            // assignment order follows the block chain.
            b120.GetInput("q_m").Units = b102.GetOutput("MassFlowRate").Units;
            b120.GetInput("q_m").Value = b102.GetOutput("MassFlowRate").Value;
            b120.GetInput("q_svol").Units = b102.GetOutput("StdFlowRate").Units;
            b120.GetInput("q_svol").Value = b102.GetOutput("StdFlowRate").Value;
            b120.GetInput("U_q_m").Units = b102.GetOutput("MassExpAbsUnc").Units;
            b120.GetInput("U_q_m").Value = b102.GetOutput("MassExpAbsUnc").Value;
            b120.GetInput("U_q_svol").Units = b102.GetOutput("StdExpAbsUnc").Units;
            b120.GetInput("U_q_svol").Value = b102.GetOutput("StdExpAbsUnc").Value;
            // U_WC_mass gets b041's expanded relative uncertainty, and WC_mass gets the raw water
            // cut; both are copied as values only.
            b120.GetInput("U_WC_mass").Value = b041.GetOutput("ExpRelUnc").Value;
            b120.GetInput("WC_mass").Value = waterCutInput.Value;
        }
    }
}
