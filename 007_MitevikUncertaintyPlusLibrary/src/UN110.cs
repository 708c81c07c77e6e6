/*
 * Builds the liquid Coriolis module around a BL102 block, reporting mass flow and standard volume
 * flow with their expanded uncertainties. The constructor disables the block inputs that this
 * module's own inputs replace, and InitInputs registers those inputs. After the base calculation,
 * CalculateModule looks each input up by name and copies its units and value into the block.
 * InitOutputs exposes the block's output objects with fixed display units.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Liquid Coriolis (Basic). Wraps BL102 with liquid Coriolis inputs.
    /// </summary>
    public class UN110 : BaseModule
    {
        public const string CalcTitle = "Liquid Coriolis (Basic)";
        public const string UncertaintyCalcRef = "UN-110";
        private BL102 b102 = new BL102();
        private Input kfactor;

        public UN110()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            Blocks.Add(b102);

            // Only these five block inputs are disabled, and each is set in CalculateModule from
            // the module's coverage factor, mass flow, pressure, standard density and its
            // uncertainty.
            b102.GetInput("KFactor").IsActive = false;
            b102.GetInput("qm").IsActive = false;
            b102.GetInput("P").IsActive = false;
            b102.GetInput("pb").IsActive = false;
            b102.GetInput("U_ps").IsActive = false;

            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            // Only the coverage factor is kept in a field. The others are fetched by name in
            // CalculateModule, so the names here must match those lookups; for example,
            // Temperature feeds the block's Temp.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            base.InitInputs();
            AddInput("Inputs", "qm", "Mass flow rate", 5000.0, true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddInput("Inputs", "pb", "Standard density", 800.0, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            // Defaults to 0.6 kg/m3 against the 800 kg/m3 standard density default, using the same
            // unit type.
            AddInput("Inputs", "U_ps", "Uncertainty in standard density", 0.6, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Celcius);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            var massFlowOutput = AddOutput(b102.GetOutput("MassFlowRate"), true);
            var massExpAbsUncOutput = AddOutput(b102.GetOutput("MassExpAbsUnc"), true);
            var massExpRelUncOutput = AddOutput(b102.GetOutput("MassExpRelUnc"), true);
            var stdFlowOutput = AddOutput(b102.GetOutput("StdFlowRate"), true);
            var stdExpAbsUncOutput = AddOutput(b102.GetOutput("StdExpAbsUnc"), true);
            var stdExpRelUncOutput = AddOutput(b102.GetOutput("StdExpRelUnc"), true);

            // Mass results are shown in kg/h and standard volume results in m3/h; the relative
            // uncertainty outputs keep the block's units.
            massFlowOutput.Units = MassPerTimeUnits.KgPerhr;
            massExpAbsUncOutput.Units = MassPerTimeUnits.KgPerhr;
            stdFlowOutput.Units = StandardVolumePerTimeUnits.m3perhr;
            stdExpAbsUncOutput.Units = StandardVolumePerTimeUnits.m3perhr;

            AddUncertaintyOutput("Mass flow rate", massFlowOutput, massExpAbsUncOutput, massExpRelUncOutput);
            AddUncertaintyOutput("Standard volume flow rate", stdFlowOutput, stdExpAbsUncOutput, stdExpRelUncOutput);
        }

        protected void CalculateModule()
        {
            base.CalculateModule();
            b102.GetInput("KFactor").Value = kfactor.Value;
            b102.GetInput("qm").Units = GetInput("qm").Units;
            b102.GetInput("qm").Value = GetInput("qm").Value;
            // Pressure comes from the base aps input, units before value, as with every copy in
            // this method.
            b102.GetInput("P").Units = aps.Units;
            b102.GetInput("P").Value = aps.Value;
            b102.GetInput("Temp").Units = GetInput("Temperature").Units;
            b102.GetInput("Temp").Value = GetInput("Temperature").Value;
            b102.GetInput("pb").Units = GetInput("pb").Units;
            b102.GetInput("pb").Value = GetInput("pb").Value;
            b102.GetInput("U_ps").Units = GetInput("U_ps").Units;
            b102.GetInput("U_ps").Value = GetInput("U_ps").Value;
        }
    }
}
