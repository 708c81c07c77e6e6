/*
 * Builds a net oil and water flow uncertainty result by wiring six reusable blocks together rather
 * than computing anything itself. The constructor registers the blocks and deactivates their own
 * inputs and some outputs, so that only this module's eight inputs are shown. InitInputs declares
 * those inputs, and InitOutputs re-exposes chosen block outputs. On each run, CalculateModule
 * copies the user's values and units into b001, b003, b012, b036 and b202. It then feeds their
 * expanded uncertainties and b036's water cut into b404, which supplies the mass and standard net
 * oil and water results.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Relies on AddInput, AddOutput, AddUncertaintyOutput, Blocks, CalculateModuleMethod and the
    /// firstTime flag from UncertaintyCalculation.
    /// </summary>
    public class M204 : UncertaintyCalculation
    {
        public const string CalcTitle = "Net Oil Ultrasonic Meter";
        public const string UncertaintyCalcRef = "M204";

        /// <summary>
        /// These are the only values the user edits, and CalculateModule is the only place they
        /// reach the blocks, so a new input has no effect until it is copied there.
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
        /// Each block is held in a field so that the constructor, InitOutputs and CalculateModule
        /// all work on the same instance that was added to Blocks.
        /// </summary>
        private B001 b001 = new B001();
        private B003 b003 = new B003();
        private B012 b012 = new B012();
        private B036 b036 = new B036();
        private B202 b202 = new B202();
        private B404 b404 = new B404();

        public M204()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;

            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b036);
            Blocks.Add(b202);
            Blocks.Add(b404);

            // Hiding these block inputs leaves one user-facing copy of each quantity;
            // CalculateModule sets them from this module's inputs instead.
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            b036.GetInput("WC").IsActive = false;
            b202.GetInput("qv").IsActive = false;

            // A single coverage factor is entered here and copied into b001, b003, b036 and b202.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b036.GetInput("KFactor").IsActive = false;
            b202.GetInput("KFactor").IsActive = false;

            // From b202, only the volume flow and its uncertainties are shown; b404 supplies the
            // mass and standard flow results.
            b202.GetOutput("StdFlowRate").IsActive = false;
            b202.GetOutput("MassFlowRate").IsActive = false;

            // Every b404 input is hidden because CalculateModule fills all fourteen, either from
            // user inputs or from other blocks' outputs.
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


            // Hands CalculateModule to the base class as this module's calculation step.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // b012 and b404 receive no coverage factor from this input; only the four blocks named
            // above do.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new UTVolumePerTime(), VolumePerTimeUnits.barrelperd);
            pressureInput = AddInput("Inputs", "Pressure", 60, true, new UTPressureU(), PressureUUnits.psia);
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            // Densitometer pressure and temperature reach only b404's Pd and Td values. Their
            // uncertainties come from b001 and b003, which are computed from the meter pressure
            // and temperature.
            densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 60, true, new UTPressureU(), PressureUUnits.psia);
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 50, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            densityInput = AddInput("Inputs", "Density", 800, true, new UTDensity(), DensityUnits.Kgperm3);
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
            // Every output registered here belongs to b202 or b404; this module adds no output of
            // its own.
            Output volumeFlowRateOutput = AddOutput(b202.GetOutput("VolFlowRate"), true);
            Output exVolumeFlowAbsUnc = AddOutput(b202.GetOutput("VolExpAbsUnc"), true);
            Output exVolumeFlowRelUnc = AddOutput(b202.GetOutput("VolExpRelUnc"), true);

            Output massNetOilFlowRate = AddOutput(b404.GetOutput("MassNetOilFlowRate"), true);
            Output massWaterFlowRate = AddOutput(b404.GetOutput("MassWaterFlowRate"), true);

            Output stdNetOilFlowRate = AddOutput(b404.GetOutput("StdNetOilFlowRate"), true);
            Output stdWaterFlowRate = AddOutput(b404.GetOutput("StdWaterFlowRate"), true);

            Output exMassNetOilAbsUnc = AddOutput(b404.GetOutput("MassNetOilExpAbsUnc"), true);
            Output exMassWaterAbsUnc = AddOutput(b404.GetOutput("MassWaterExpAbsUnc"), true);

            Output exStdNetOilAbsUnc = AddOutput(b404.GetOutput("StdNetOilExpAbsUnc"), true);
            Output exStdWaterAbsUnc = AddOutput(b404.GetOutput("StdWaterExpAbsUnc"), true);

            Output exMassNetOilRelUnc = AddOutput(b404.GetOutput("MassNetOilExpRelUnc"), true);
            Output exMassWaterRelUnc = AddOutput(b404.GetOutput("MassWaterExpRelUnc"), true);

            Output exStdNetOilRelUnc = AddOutput(b404.GetOutput("StdNetOilExpRelUnc"), true);
            Output exStdWaterRelUnc = AddOutput(b404.GetOutput("StdWaterExpRelUnc"), true);

            // Pairs each flow rate with its absolute and relative expanded uncertainty under one
            // label, giving five groups.
            AddUncertaintyOutput("Gross volume flow", volumeFlowRateOutput, exVolumeFlowAbsUnc, exVolumeFlowRelUnc);
            AddUncertaintyOutput("Mass Net Oil Flow", massNetOilFlowRate, exMassNetOilAbsUnc, exMassNetOilRelUnc);
            AddUncertaintyOutput("Mass Water Flow", massWaterFlowRate, exMassWaterAbsUnc, exMassWaterRelUnc);
            AddUncertaintyOutput("Standard Net Oil Flow", stdNetOilFlowRate, exStdNetOilAbsUnc, exStdNetOilRelUnc);
            AddUncertaintyOutput("Standard Water Flow", stdWaterFlowRate, exStdWaterAbsUnc, exStdWaterRelUnc);
        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Sets the source blocks' inputs before b404 reads their outputs, so b404 takes those
        /// outputs after the new inputs have been given.
        /// </summary>
        private void CalculateModule()
        {
            // Example: with k = 2, b001, b003, b036 and b202 each receive 2, while b012 is given
            // only the density.
            b001.GetInput("KFactor").Value = kfactor.Value;
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;

            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;

            b036.GetInput("KFactor").Value = kfactor.Value;
            b036.GetInput("WC").Units = waterCutInput.Units;
            b036.GetInput("WC").Value = waterCutInput.Value;

            b202.GetInput("KFactor").Value = kfactor.Value;
            b202.GetInput("qv").Value = volumeFlowRate.Value;
            b202.GetInput("qv").Units = volumeFlowRate.Units;

            // On the first run only, b404 ignores property changes while its inputs are being
            // filled.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = true;
            }

            //input
            b404.GetInput("Pd").Value = densitometerPressureInput.Value;
            b404.GetInput("Pd").Units = densitometerPressureInput.Units;

            b404.GetInput("Td").Value = densitometerTempInput.Value;
            b404.GetInput("Td").Units = densitometerTempInput.Units;

            b404.GetInput("Pm").Value = pressureInput.Value;
            b404.GetInput("Pm").Units = pressureInput.Units;

            b404.GetInput("Tm").Value = temperatureInput.Value;
            b404.GetInput("Tm").Units = temperatureInput.Units;

            b404.GetInput("pd").Value = densityInput.Value;
            b404.GetInput("pd").Units = densityInput.Units;

            b404.GetInput("qv").Value = volumeFlowRate.Value;
            b404.GetInput("qv").Units = volumeFlowRate.Units;

            b404.GetInput("WCv").Value = b036.GetOutput("WC").Value;
            // WCv takes the water cut as b036 outputs it, in b036's output units, rather than
            // copying waterCutInput directly.
            b404.GetInput("WCv").Units = b036.GetOutput("WC").Units;

            //uncertainty
            b404.GetInput("U_Pd").Value = b001.GetOutput("ExpAbsUnc").Value;
            // U_Pd and U_Pm both take b001's single expanded uncertainty, and U_Td and U_Tm both
            // take b003's, so the meter and the densitometer share one pressure uncertainty and
            // one temperature uncertainty.
            b404.GetInput("U_Pd").Units = b001.GetOutput("ExpAbsUnc").Units;

            b404.GetInput("U_Td").Value = b003.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Td").Units = b003.GetOutput("ExpAbsUnc").Units;

            b404.GetInput("U_Pm").Value = b001.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Pm").Units = b001.GetOutput("ExpAbsUnc").Units;

            b404.GetInput("U_Tm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_Tm").Units = b003.GetOutput("ExpAbsUnc").Units;

            b404.GetInput("U_pd").Value = b012.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_pd").Units = b012.GetOutput("ExpAbsUnc").Units;

            b404.GetInput("U_WC").Value = b036.GetOutput("ExpAbsUnc").Value;
            b404.GetInput("U_WC").Units = b036.GetOutput("ExpAbsUnc").Units;

            // Unlike the other pairs, this value is written while changes may still be ignored,
            // but its units are written after the flag is reset.
            b404.GetInput("U_qv").Value = b202.GetOutput("VolExpAbsUnc").Value;

            // The flag is cleared before U_qv's units are set, so that last assignment is the
            // first b404 input change made with property changes observed. Setting firstTime to
            // false stops later runs from suppressing changes again.
            if (firstTime)
            {
                b404.IgnorePropertyChanges = false;
                firstTime = false;
            }
            b404.GetInput("U_qv").Units = b202.GetOutput("VolExpAbsUnc").Units;
        }
    }
}
