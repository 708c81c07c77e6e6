/*
 * Builds a liquid flow uncertainty calculation from five chained blocks. b001, b003 and b012 take
 * the module's pressure, temperature and density entries. Their values and expanded absolute
 * uncertainties feed b016. b016's line density and VCF, each with its uncertainty, then feed b405
 * together with the entered volume flow rate. The constructor registers the blocks and deactivates
 * the block inputs the module supplies itself, the Init overrides declare module inputs and
 * outputs, and CalculateModule does all the copying between them.
 */
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	/// Dynamic volume calculation: single turbine manual measurement entry version.
	/// </summary>
	public class M405: UncertaintyCalculation
	{
        public const string CalcTitle = "Liquid Turbine Meter";
        public const string UncertaintyCalcRef = "M405";

        /// <summary>
        /// The b001 to b405 fields are set by field initializers, which C# runs before the base
        /// constructor call and this body, so the blocks already exist when they are added and
        /// configured here.
        /// </summary>
        public M405():base()
		{
			//  Fix up attributes
			this.Title = CalcTitle;			
			this.UncertaintyRef = UncertaintyCalcRef;

			//  Add all Calculation blocks
			Blocks.Add(b001); 
			// Blocks are listed in the same order as the data chain in CalculateModule: first the
			// three measurement blocks, then b016, which reads their outputs, then b405, which
			// reads b016's outputs.
			Blocks.Add(b003); 
			Blocks.Add(b012); 
			Blocks.Add(b016); 
			Blocks.Add(b405); 

            // Make redundant variables inactive
            b001.GetInput("Pressure").IsActive = false;
            // Together with b001 Pressure above, these block inputs are filled by CalculateModule
            // from module entries or upstream outputs, so they are not entered on the block
            // itself.
            b003.GetInput("Temperature").IsActive = false;
            b012.GetInput("Dens").IsActive = false;
            // Set the volume option on b016
            b016.GetOptionGroup("FRT").GetOption("Volume").Value = true;
            // Pd and Td on b016 are deactivated, yet CalculateModule still copies the module's
            // densitometer pressure and temperature into them.
            b016.GetInput("Pd").IsActive = false;
            b016.GetInput("Td").IsActive = false;
            b405.GetInput("qv").IsActive = false;
            //Make KFactor null and void
            b001.GetInput("KFactor").IsActive = false;
            // Like b001 above, the KFactor of each block that has one is deactivated, because
            // CalculateModule pushes the single module-level coverage factor into all four.
            b003.GetInput("KFactor").IsActive = false;
            b016.GetInput("KFactor").IsActive = false;
            b405.GetInput("KFactor").IsActive = false;

            //  Add calculation method overrides
            this.CalculateModuleMethod = CalculateModule;
		}

        /// <summary>
        /// No option groups, constants, intermediates or activations are declared at module level;
        /// the blocks' own settings apply, such as the b016 Volume option set in the constructor.
        /// </summary>
        protected override void InitOptionGroups()
        {
        }

		/// <summary>
		/// Module input fields are assigned in InitInputs and read in CalculateModule.
		/// </summary>
		private Input kfactor;
		private Input pressureInput;
		private Input temperatureInput;
		private Input densitometerPressureInput;
		private Input densitometerTempInput;
		private Input densityInput;
		private Input volumeFlowRate;

		private B001 b001 = new B001();
		private B003 b003 = new B003();
		private B012 b012 = new B012();
		private B016 b016 = new B016();
		private B405 b405 = new B405();
		
        protected override void InitInputs()
        {
            // The coverage factor defaults to 2 and is the one value copied into every block's
            // KFactor.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false,
                new UTScalar(), ScalarUnits.Scalar);

            volumeFlowRate = AddInput("Inputs", "qv", "Volume flow rate", 1000, true,
               new UTVolumePerTime(),
               VolumePerTimeUnits.m3perhr);

            pressureInput = AddInput("Inputs", "Pressure", 60, true,
               new UTPressureU(),
               PressureUUnits.bar);

            temperatureInput = AddInput("Inputs", "Temperature", 50,
              true, new UTTemperature(), TemperatureUnits.Celcius);

            // Densitometer pressure and temperature default to 0 bar and 0 °C.
            densitometerPressureInput = AddInput("Inputs", "Pd", "Densitometer pressure", 0,
                true, new UTPressureU(), PressureUUnits.bar);

            densitometerTempInput = AddInput("Inputs", "Td", "Densitometer temperature", 0,
                true, new UTTemperature(), TemperatureUnits.Celcius);

            densityInput = AddInput("Inputs", "Density", 800,
                true, new UTDensity(), DensityUnits.Kgperm3);

          }

        protected override void InitConstants()
        {
           
        }

        protected override void InitIntermediates()
        {

        }

        protected override void InitOutputs()
        {
            // Each b405 output is registered once here, and the three flow rates share the "Flow
            // Rate" heading.
            Output qvO = AddOutput(b405.GetOutput("VolFlowRate"), true, "Flow Rate");
            Output qsO = AddOutput(b405.GetOutput("StdFlowRate"), true, "Flow Rate");
            Output qmO = AddOutput(b405.GetOutput("MassFlowRate"), true, "Flow Rate");

            Output absV = AddOutput(b405.GetOutput("VolExpAbsUnc"), true, "Absolute Uncertainty (k=2)");
            Output absS = AddOutput(b405.GetOutput("StdExpAbsUnc"), true, "Absolute Uncertainty (k=2)");
            Output absM = AddOutput(b405.GetOutput("MassExpAbsUnc"), true, "Absolute Uncertainty (k=2)"); 
           
            Output relV = AddOutput(b405.GetOutput("VolExpRelUnc"), true, "Relative Uncertainty (k=2)");
            Output relS = AddOutput(b405.GetOutput("StdExpRelUnc"), true, "Relative Uncertainty (k=2)");
            Output relM = AddOutput(b405.GetOutput("MassExpRelUnc"), true, "Relative Uncertainty (k=2)");



            // Each AddUncertaintyOutput call groups one basis as value, absolute and relative
            // uncertainty, so each triple must come from matching b405 outputs.
            AddUncertaintyOutput("Volume", qvO, absV, relV);
            AddUncertaintyOutput("Standard", qsO, absS, relS);
            AddUncertaintyOutput("Mass", qmO, absM, relM);
        }

        protected override void InitActivations()
        {
        }

		/// <summary>
		/// Copies values and units in dependency order: first the three measurement blocks, then
		/// b016 from their outputs, then b405 from b016's outputs. This method only assigns inputs
		/// and properties and computes nothing itself.
		/// </summary>
		private void CalculateModule()
		{
            //Set inputs and units for b001 
            b001.GetInput("KFactor").Value = kfactor.Value;
            // Units are copied with each value so the block reads the number in the unit the user
            // chose.
            b001.GetInput("Pressure").Units = pressureInput.Units;
            b001.GetInput("Pressure").Value = pressureInput.Value;

            //Set inputs and units for b003 
            b003.GetInput("KFactor").Value = kfactor.Value;
            b003.GetInput("Temperature").Units = temperatureInput.Units;
            b003.GetInput("Temperature").Value = temperatureInput.Value;

            //Set inputs and units for b012         
            b012.GetInput("Dens").Units = densityInput.Units;
            b012.GetInput("Dens").Value = densityInput.Value;

            //Set inputs and units for b016           
            
            //Set input to be compatible with Pressure output of transmitter
            b016.PressureKfactor = (double)b001.GetInput("KFactor").InputUnit;
            b016.TemperatureKfactor = (double)b003.GetInput("KFactor").InputUnit;
            b016.MeasuredDensityKfactor = 2;
            
            b016.GetInput("KFactor").Value = kfactor.Value;

            // The measured pressure and temperature given to b016 are b001's and b003's outputs,
            // not the raw module entries.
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

            // b001's expanded absolute uncertainty serves as both the measured (U_pressm) and the
            // densitometer (U_pressd) pressure uncertainty, and b003's likewise serves U_tempm and
            // U_tempd.
            b016.GetInput("U_pressm").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressm").Value = b001.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_Mden").Units = b012.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_Mden").Value = b012.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_tempm").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempm").Value = b003.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_pressd").Units = b001.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_pressd").Value = b001.GetOutput("ExpAbsUnc").Value;

            b016.GetInput("U_tempd").Units = b003.GetOutput("ExpAbsUnc").Units;
            b016.GetInput("U_tempd").Value = b003.GetOutput("ExpAbsUnc").Value;


            //Set inputs and units for b405      
            b405.VCFKfactor = (double)b016.GetInput("KFactor").InputUnit;
            b405.GetInput("KFactor").Value = kfactor.Value;
            b405.GetInput("qv").Value = volumeFlowRate.Value;
            b405.GetInput("qv").Units = volumeFlowRate.Units;
            
            //Set input to be compatible with Line Density output of b016 
            b405.GetInput("Density").Value = b016.GetOutput("LineDen").Value;
            b405.GetInput("Density").Units = b016.GetOutput("LineDen").Units;
            b405.GetInput("U_Density").Value = b016.GetOutput("LineDenExpAbsUnc").Value;
            b405.GetInput("U_Density").Units = b016.GetOutput("LineDenExpAbsUnc").Units;
            //Set input to be compatible with VCF output of b016 
            b405.GetInput("VCF").Value = b016.GetOutput("VCF").Value;
            b405.GetInput("VCF").Units = b016.GetOutput("VCF").Units;
            b405.GetInput("U_VCF").Value = b016.GetOutput("VCFExpAbsUnc").Value;
            b405.GetInput("U_VCF").Units = b016.GetOutput("VCFExpAbsUnc").Units;            
        }
	}
}
