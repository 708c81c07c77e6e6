/*
 * Builds a flow uncertainty calculation by chaining six sub-blocks rather than computing anything
 * itself. The constructor registers the blocks and switches off each block input that this module
 * fills. CalculateModule then copies values in one pass: it copies the module's own inputs into
 * b001, b003 and b012, then feeds their outputs into b016. It then feeds b016's line density and
 * VCF results, the flow rate and one of b701's uncertainties into b401. The module's reported
 * outputs are b401's outputs re-exposed, so b401 is where the final figures appear.
 */
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;

namespace Mitevik.UncertaintyPlus.Library
{
    public class M401 : UncertaintyCalculation
    {
        public const string CalcTitle = "Turbine Meter with Oil Prover";
        public const string UncertaintyCalcRef = "M401";

        /// <summary>
        /// User-facing inputs created in InitInputs; CalculateModule reads their current values and
        /// units on every run and pushes them into the blocks.
        /// </summary>
        private Input kfactor;
        private Input pressureInput;
        private Input temperatureInput;
        private Input densitometerPressureInput;
        private Input densitometerTempInput;
        private Input densityInput;
        private Input volumeFlowRate;

        /// <summary>
        /// These instances are both added to Blocks and wired by hand in CalculateModule, so
        /// replacing one requires updating both places.
        /// </summary>
        private B001 b001 = new B001();
        private B003 b003 = new B003();
        private B012 b012 = new B012();
        private B016 b016 = new B016();
        protected B701 b701 = new B701();
        private B401 b401 = new B401();

        /// <summary>
        /// Each input switched off below is one that CalculateModule overwrites, either from a
        /// module input or from another block's output.
        /// </summary>
        public M401()
        {
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;
            
            Blocks.Add(b001);
            Blocks.Add(b003);
            Blocks.Add(b012);
            Blocks.Add(b016);
            Blocks.Add(b701); 
            Blocks.Add(b401); 
            
                     
            b001.GetInput("Pressure").IsActive = false;
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false; 

            // The FRT group's Volume option is fixed once here, and CalculateModule never changes
            // it.
            b016.GetOptionGroup("FRT").GetOption("Volume").Value = true;
            b016.GetInput("Pd").IsActive = false;
            b016.GetInput("Td").IsActive = false; 

            b401.GetInput("qv").IsActive = false;

            // The single module KFactor replaces the per-block coverage factor on five blocks;
            // b012 keeps its own KFactor input active.
            b001.GetInput("KFactor").IsActive = false;
            b003.GetInput("KFactor").IsActive = false;
            b016.GetInput("KFactor").IsActive = false;
            b701.GetInput("KFactor").IsActive = false;
            b401.GetInput("KFactor").IsActive = false;

            b401.GetInput("Density").IsActive = false;
            b401.GetInput("U_Density").IsActive = false;
            b401.GetInput("VCF").IsActive = false;
            b401.GetInput("U_VCF").IsActive = false;
            b401.GetInput("Cal").IsActive = false;

            // Registers CalculateModule as a delegate instead of overriding a method, so the
            // wiring runs through whatever calls CalculateModuleMethod.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // Default coverage factor 2. This one value is copied into b001, b003, b016, b701 and
            // b401.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new Mitevik.UnitConverter.UTScalar(), Mitevik.UnitConverter.ScalarUnits.Scalar);
            // Default 1000 m3/h; it goes unchanged into b401's qv input.
            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true, new Mitevik.UnitConverter.UTVolumePerTime(), Mitevik.UnitConverter.VolumePerTimeUnits.m3perhr);
            pressureInput = AddInput("Inputs", "Pressure", 60, true, new Mitevik.UnitConverter.UTPressureU(), Mitevik.UnitConverter.PressureUUnits.MPa);
            temperatureInput = AddInput("Inputs", "Temperature", 50, true, new Mitevik.UnitConverter.UTTemperature(), Mitevik.UnitConverter.TemperatureUnits.Celcius);
            // Pd and Td default to 0 and are used only by b016.
            densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 0, true, new Mitevik.UnitConverter.UTPressureU(), Mitevik.UnitConverter.PressureUUnits.MPa);
            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 0, true, new Mitevik.UnitConverter.UTTemperature(), Mitevik.UnitConverter.TemperatureUnits.Celcius);
            densityInput = AddInput("Inputs", "Density", 800, true, new Mitevik.UnitConverter.UTDensity(), Mitevik.UnitConverter.DensityUnits.Kgperm3);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Every output, with its display flag set to true, is a reference to an existing b401
            // output rather than a new value.
            var volFlowRate = AddOutput(b401.GetOutput("VolFlowRate"), true);
            var stdFlowRate = AddOutput(b401.GetOutput("StdFlowRate"), true);
            var massFlowRate = AddOutput(b401.GetOutput("MassFlowRate"), true);
            var volExpAbsUnc = AddOutput(b401.GetOutput("VolExpAbsUnc"), true);
            var stdExpAbsUnc = AddOutput(b401.GetOutput("StdExpAbsUnc"), true);
            var massExpAbsUnc = AddOutput(b401.GetOutput("MassExpAbsUnc"), true);
            var volExpRelUnc = AddOutput(b401.GetOutput("VolExpRelUnc"), true);
            var stdExpRelUnc = AddOutput(b401.GetOutput("StdExpRelUnc"), true);
            var massExpRelUnc = AddOutput(b401.GetOutput("MassExpRelUnc"), true);
            
            // Groups each flow value with its absolute and relative expanded uncertainty into one
            // of three result rows.
            AddUncertaintyOutput("Volume flow", volFlowRate, volExpAbsUnc, volExpRelUnc);
            AddUncertaintyOutput("Standard volume flow", stdFlowRate, stdExpAbsUnc, stdExpRelUnc);
            AddUncertaintyOutput("Mass flow", massFlowRate, massExpAbsUnc, massExpRelUnc);
        }

        protected override void InitActivations()
        {
        }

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
            
            // b016 receives the coverage factors of the pressure and temperature blocks as doubles
            // taken from their KFactor InputUnit property.
            b016.PressureKfactor = (double)b001.GetInput("KFactor").InputUnit;
            b016.TemperatureKfactor = (double)b003.GetInput("KFactor").InputUnit;
            // The measured density coverage factor is fixed at 2 whatever KFactor holds. For
            // example, with KFactor set to 3, pressure and temperature use 3 but density still
            // uses 2.
            b016.MeasuredDensityKfactor = 2;
                      
            b016.GetInput("KFactor").Value = kfactor.Value;
            // Pm and Tm come from b001 and b003 outputs, not straight from the module inputs, so
            // b016 sees whatever those blocks hold at this point.
            b016.GetInput("Pm").Units = b001.GetOutput("Pressure").Units;
            b016.GetInput("Pm").Value = b001.GetOutput("Pressure").Value;
            b016.GetInput("Tm").Units = b003.GetOutput("Temperature").Units;
            b016.GetInput("Tm").Value = b003.GetOutput("Temperature").Value;
            b016.GetInput("Pd").Units = densitometerPressureInput.Units;
            b016.GetInput("Pd").Value = densitometerPressureInput.Value;
            b016.GetInput("Td").Units = densitometerTempInput.Units;
            b016.GetInput("Td").Value = densitometerTempInput.Value;
            b016.GetInput("pd").Units = b012.GetOutput("Dens").Units;
            b016.GetInput("pd").Value = b012.GetOutput("Dens").Value;
            b016.GetInput("U_pressm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressm").Value = b001.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_Mden").Units = b012.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_Mden").Value = b012.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;
            // The densitometer pressure and temperature uncertainties reuse the same expanded
            // uncertainties as the line measurements, because no separate densitometer transmitter
            // block exists.
            b016.GetInput("U_pressd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressd").Value = b001.GetOutput("ExpAbsUnc").Value;
            b016.GetInput("U_tempd").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempd").Value = b003.GetOutput("ExpAbsUnc").Value;

            // This reads b016's KFactor after it was set from kfactor above. Moving this line
            // earlier would pick up the previous run's value.
            b401.VCFKfactor = (double)b016.GetInput("KFactor").InputUnit;
            b701.GetInput("KFactor").Value = kfactor.Value;
            b401.GetInput("KFactor").Value = kfactor.Value;
            b401.GetInput("qv").Value = volumeFlowRate.Value;
            b401.GetInput("qv").Units = volumeFlowRate.Units;
            // b401's density, VCF and their uncertainties all come from b016, which links b401's
            // standard volume and mass results to the upstream pressure, temperature and density
            // blocks.
            b401.GetInput("Density").Value = b016.GetOutput("LineDen").Value;
            b401.GetInput("Density").Units = b016.GetOutput("LineDen").Units;
            b401.GetInput("U_Density").Value = b016.GetOutput("LineDenExpAbsUnc").Value;
            b401.GetInput("U_Density").Units = b016.GetOutput("LineDenExpAbsUnc").Units;
            b401.GetInput("VCF").Value = b016.GetOutput("VCF").Value;
            b401.GetInput("VCF").Units = b016.GetOutput("VCF").Units;
            b401.GetInput("U_VCF").Value = b016.GetOutput("VCFExpAbsUnc").Value;
            b401.GetInput("U_VCF").Units = b016.GetOutput("VCFExpAbsUnc").Units;
            // The user's choice in b701's Prov group decides which calibration uncertainty reaches
            // b401. If VolProv is true, the prover expanded uncertainty is used. Otherwise
            // MMExpAbsUnc is used.
            if (b701.GetOptionGroup("Prov").GetOption("VolProv").BoolValue) {
                b401.GetInput("Cal").Value = b701.GetOutput("ProvExpAbsUnc").Value;
                b401.GetInput("Cal").Units = b701.GetOutput("ProvExpAbsUnc").Units;
            } else {
                b401.GetInput("Cal").Value = b701.GetOutput("MMExpAbsUnc").Value;
                b401.GetInput("Cal").Units = b701.GetOutput("MMExpAbsUnc").Units;
            }
        }
    }
}
