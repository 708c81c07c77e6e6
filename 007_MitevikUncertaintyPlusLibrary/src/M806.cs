/*
 * Builds a net oil uncertainty calculation for a vortex meter by chaining six blocks. b001, b003,
 * b012 and b036 turn the user's pressure, temperature, density and water cut into values with
 * expanded absolute uncertainties; b804 yields the gross volume flow and its uncertainty; b404
 * combines all of them into mass and standard net oil and water flows. InitInputs creates the
 * user-facing inputs, and the constructor switches off the block inputs that CalculateModule
 * fills. CalculateModule copies units and values across on each run, and InitOutputs republishes
 * the block outputs as five value, absolute and relative uncertainty groups.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// M806 Uncertainty calculation
    /// </summary>
    public class M806
        : UncertaintyCalculation
    {
        /// <summary>
        /// Becomes the calculation's Title, while UncertaintyCalcRef below becomes its
        /// UncertaintyRef.
        /// </summary>
        public const string CalcTitle = "Net Oil Vortex Meter";
        public const string UncertaintyCalcRef = "M806";

        #region Inputs

        /// <summary>
        /// Kept as fields so CalculateModule can read each input's current Units and Value without
        /// a lookup by name.
        /// </summary>
        private Input kfactor;
        private Input pressureInput;
        private Input temperatureInput;
        private Input densitometerPressureInput;
        private Input densitometerTempInput;
        private Input densityInput;
        private Input waterCutInput;

        #endregion

        #region Modules

        /// <summary>
        /// Field initializers run before the base constructor, so these blocks already exist
        /// whenever either constructor touches them.
        /// </summary>
        private B001 b001 = new B001();
        private B003 b003 = new B003();
        private B012 b012 = new B012();
        private B036 b036 = new B036();
        private B804 b804 = new B804();
        private B404 b404 = new B404();

        #endregion
        
        /// <summary>
        /// Constructor
        /// </summary>
        public M806()
            : base()
        {
            this.Title = M806.CalcTitle;

            this.UncertaintyRef = M806.UncertaintyCalcRef;

            // Registers the six blocks with the calculation; CalculateModule and InitOutputs use
            // these same instances.
            this.Blocks.Add(b001);
            this.Blocks.Add(b003);
            this.Blocks.Add(b012);
            this.Blocks.Add(b036);
            this.Blocks.Add(b804);
            this.Blocks.Add(b404);

            // Switches off block inputs and outputs that this calculation drives itself. Most are
            // assigned in CalculateModule, but b804's U_Density, OilVCF and U_OilVCF inputs and
            // its StdFlowRate and MassFlowRate outputs are only deactivated here. b404 has
            // separate 'Pd' (densitometer pressure) and 'pd' (density from b012) inputs.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b036.GetInput("WC").IsActive = false;
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b804.GetInput("KFactor").IsActive = false;
            b804.GetInput("Density").IsActive = false;
            b804.GetInput("U_Density").IsActive = false;
            b804.GetInput("OilVCF").IsActive = false;
            b804.GetInput("U_OilVCF").IsActive = false;
            b804.GetOutput("StdFlowRate").IsActive = false;
            b804.GetOutput("MassFlowRate").IsActive = false;
            // All fourteen b404 inputs listed here are filled in CalculateModule, either from the
            // user's inputs or from other blocks.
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

            // CalculateModule is private and referenced only here, so the base reaches it only
            // through CalculateModuleMethod.
            this.CalculateModuleMethod = this.CalculateModule;
        }

        protected override void InitActivations()
        {
            // no activations
        }

        protected override void InitConstants()
        {
            // no constants
        }

        /// <summary>
        /// Create and add input values to this.inputs
        /// </summary>
        protected override void InitInputs()
        {
            // Coverage factor defaults to 2 and is copied into b001, b003 and b804 on every
            // calculation, so all three get the same k.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)",
                        2.0000, false, new UTScalar(), ScalarUnits.Scalar);

            // Meter pressure and temperature (60 psia, 50 °F) pass through b001 and b003 before
            // reaching b404 as Pm and Tm. The densitometer pair below goes to b404 directly as Pd
            // and Td.
            pressureInput = AddInput("Inputs", "Pressure", 60,
                        true, new UTPressureU(), PressureUUnits.psia);
            pressureInput.Description = "The pressure at which the uncertainty is estimated";

            temperatureInput = AddInput("Inputs", "Temperature", 50,
                        true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            temperatureInput.Description = "The temperature at which the uncertainty is estimated";

            densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 60,
                        true, new UTPressureU(), PressureUUnits.psia);

            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50,
                        true, new UTTemperature(), TemperatureUnits.Fahrenheit);

            // Density feeds only b012; b804 takes its density from b404's MixDens intermediate
            // instead.
            densityInput = AddInput("Inputs", "Density", 800,
                        true, new UTDensity(), DensityUnits.Kgperm3);
            densityInput.Description = "The density at which the uncertainty is estimated";

            // Water cut in percent (default 10) feeds b036 for its uncertainty and also goes
            // straight to b404 as WCv.
            waterCutInput = AddInput("Inputs", "WC", "Water cut", 10,
                        true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitIntermediates()
        {
            // no intermediates
        }

        protected override void InitOptionGroups()
        {
            // no option groups
        }

        /// <summary>
        /// Republishes fifteen outputs: the gross volume flow from b804, and the mass and standard
        /// net oil and water flows from b404, each with its absolute and relative uncertainty.
        /// </summary>
        protected override void InitOutputs()
        {
            // base calculation
            Output BC_exr = AddOutput(b804.GetOutput("VolFlowRate"), true);
            Output BC_u_exr = AddOutput(b804.GetOutput("VolExpAbsUnc"), true);
            Output BC_rexr = AddOutput(b804.GetOutput("VolExpRelUnc"), true);

            Output BC_tnoil = AddOutput(b404.GetOutput("MassNetOilFlowRate"), true);
            Output BC_twater = AddOutput(b404.GetOutput("MassWaterFlowRate"), true);
            Output BC_snoil = AddOutput(b404.GetOutput("StdNetOilFlowRate"), true);
            Output BC_swater = AddOutput(b404.GetOutput("StdWaterFlowRate"), true);

            Output BC_u_tnoil = AddOutput(b404.GetOutput("MassNetOilExpAbsUnc"), true);
            Output BC_u_twater = AddOutput(b404.GetOutput("MassWaterExpAbsUnc"), true);
            Output BC_u_snoil = AddOutput(b404.GetOutput("StdNetOilExpAbsUnc"), true);
            Output BC_u_swater = AddOutput(b404.GetOutput("StdWaterExpAbsUnc"), true);

            Output BC_rtnoil = AddOutput(b404.GetOutput("MassNetOilExpRelUnc"), true);
            Output BC_rtwater = AddOutput(b404.GetOutput("MassWaterExpRelUnc"), true);
            Output BC_rsnoil = AddOutput(b404.GetOutput("StdNetOilExpRelUnc"), true);
            Output BC_rswater = AddOutput(b404.GetOutput("StdWaterExpRelUnc"), true);


            // Arguments run value, absolute, relative, giving one group per flow under a display
            // name.
            AddUncertaintyOutput("Gross volume flow", BC_exr, BC_u_exr, BC_rexr);
            AddUncertaintyOutput("Mass Net Oil Flow", BC_tnoil, BC_u_tnoil, BC_rtnoil);
            AddUncertaintyOutput("Mass Water Flow", BC_twater, BC_u_twater, BC_rtwater);
            AddUncertaintyOutput("Standard Net Oil Flow", BC_snoil, BC_u_snoil, BC_rsnoil);
            AddUncertaintyOutput("Standard Water Flow", BC_swater, BC_u_swater, BC_rswater);
        }

        #region Calculate methods

        /// <summary>
        /// Copies the user's inputs into the first four blocks and b804, then wires block outputs
        /// into b404. Most pairs set Units before Value from the same source.
        /// </summary>
        private void CalculateModule()
        {
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;

            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;

            b036.GetInput("WC").Units = waterCutInput.Units;
            b036.GetInput("WC").Value = waterCutInput.Value;

            b804.GetInput("KFactor").Value = kfactor.Value;
            b804.GetInput("Velocity").Value = b804.GetInput("Velocity").Value;
            b804.GetInput("Velocity").Units = b804.GetInput("Velocity").Units;
            // b804's density is read from b404's MixDens as it stands before b404's inputs are
            // refreshed further down.
            b804.GetInput("Density").Value = b404.GetIntermediate("MixDens").Value;
            b804.GetInput("Density").Units = b404.GetIntermediate("MixDens").Units;

            // On the first call only, b404 ignores property changes while its inputs are set. The
            // flag is cleared just before U_qv's value is assigned, so that last assignment is
            // made with changes honoured.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = true;
            }

            b404.GetInput("Pd").Units = densitometerPressureInput.Units;
            b404.GetInput("Pd").Value = densitometerPressureInput.Value;

            b404.GetInput("Td").Units = densitometerTempInput.Units;
            b404.GetInput("Td").Value = densitometerTempInput.Value;

            // Pm and Tm take b001's and b003's outputs rather than the raw inputs; pd takes b012's
            // density and qv takes b804's gross volume flow.
            b404.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b404.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;

            b404.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b404.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;

            b404.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b404.GetInput("pd").Value = b012.GetOutput("Dens").Value;

            b404.GetInput("qv").Units = b804.GetOutput("VolFlowRate").Units;
            b404.GetInput("qv").Value = b804.GetOutput("VolFlowRate").Value;

            b404.GetInput("WCv").Units = waterCutInput.Units;
            b404.GetInput("WCv").Value = waterCutInput.Value;

            // U_Pd and U_Pm both take b001's ExpAbsUnc, and U_Td and U_Tm both take b003's.
            b404.GetInput("U_Pd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Pd").Value = b001.GetOutput("ExpAbsUnc").Value;

            b404.GetInput("U_Td").Units = b003.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Td").Value = b003.GetOutput("ExpAbsUnc").Value;

            b404.GetInput("U_Pm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Pm").Value = b001.GetOutput("ExpAbsUnc").Value;

            b404.GetInput("U_Tm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_Tm").Value = b003.GetOutput("ExpAbsUnc").Value;

            b404.GetInput("U_pd").Units = b012.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_pd").Value = b012.GetOutput("ExpAbsUnc").Value;

            b404.GetInput("U_WC").Units = b036.GetOutput("ExpAbsUnc").Units;
            b404.GetInput("U_WC").Value = b036.GetOutput("ExpAbsUnc").Value;

            // need to do this here so U_qv units are correct (based on B804 calc)
            b404.GetInput("U_qv").Units = b804.GetOutput("VolExpAbsUnc").Units;

            // After firstTime is cleared, later calls set every b404 input with property changes
            // honoured.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = false;
                firstTime = false;
            }

            b404.GetInput("U_qv").Value = b804.GetOutput("VolExpAbsUnc").Value;
        }

        #endregion
    }
}
