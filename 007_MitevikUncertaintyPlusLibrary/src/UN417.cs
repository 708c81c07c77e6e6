/*
 * Sets up a liquid ultrasonic meter uncertainty calculation by chaining two blocks. b016 turns
 * pressure, temperature and density inputs into a line density and a VCF with their expanded
 * uncertainties. b202 combines those with the volume flow rate and a flow-dependent linearity to
 * produce flow rates and uncertainties. On each run, CalculateModule copies the user's inputs into
 * b016 and recomputes linearity. It then passes b016's density and VCF outputs on to b202.
 * InitOutputs re-exposes b202's nine results, grouped by volume, standard and mass basis.
 */
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class UN417 : UncertaintyCalculation
    {
        public UN417()
        {			
            Title = CalcTitle;
            UncertaintyRef = UncertaintyCalcRef;           
            b202.Title = "Liquid USM";
            // The densitometer pressure and temperature inputs are switched off in b016, but
            // CalculateModule still copies Pd and Td into them.
            b016.GetInput("Pd").IsActive = false;
            b016.GetInput("Td").IsActive = false;
            // Selects the volume option in b016's FRT group, so the conversion block works on a
            // volumetric flow basis.
            b016.GetOptionGroup("FRT").GetOption("Volume").Value = true;
            // b016 is added to Blocks before b202, and b202 takes its density and VCF inputs from
            // b016's outputs.
            Blocks.Add(b016);      //adds 'Volumetric Conversions'  
            Blocks.Add(b202);      //adds 'Liquid USM'

            // Registers CalculateModule as this calculation's module step; it is the only place
            // the two blocks are linked.
            CalculateModuleMethod = CalculateModule;
        }

        protected override void InitInputs()
        {
            
            // The coverage factor defaults to 2.0. CalculateModule reads it through InputUnit, not
            // Value, and passes that to both blocks.
            AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Inputs", "qv", "Volume flow rate", 1000.0, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddInput("Inputs", "Pressure", 60.0, true, new UTPressureU(), PressureUUnits.psia);
            AddInput("Inputs", "Temperature", 50.0, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            // Pd and Td default to 0 and are forwarded to b016 even though those b016 inputs are
            // inactive.
            AddInput("Inputs", "Pd", "Densitometer pressure", 0.0, true, new UTPressureU(), PressureUUnits.psia);
            AddInput("Inputs", "Td", "Densitometer temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            AddInput("Inputs", "Density", 800.0, true, new UTDensity(), DensityUnits.Kgperm3);
            // U(Pressure) and U(Temperature) each feed two b016 inputs: the meter uncertainty and
            // the densitometer uncertainty.
            AddInput("Manual Uncertainty Inputs", "U(Pressure)", 0.4, true, new UTPressureU(), PressureUUnits.psia);
            AddInput("Manual Uncertainty Inputs", "U(Temperature)", 0.4, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            AddInput("Manual Uncertainty Inputs", "U(Density)", 0.4, true, new UTDensity(), DensityUnits.Kgperm3);

            // Lin on b202 is not user-entered. It is filled from an intermediate computed by
            // LinCalc, and CalculateModule repeats this because qv can change.
            b202.GetInput("Lin").IsActive = false;
            //Calculates Lin
            b202.AddIntermediate("Linear", "Linearity Calculated", "Lin", "Linearity", () => { return LinCalc(); }, true, new UTFactor(), FactorUnits.PerCent);
            // Sets Value of Lin for the confidence interval calculation
            b202.GetInput("Lin").Value = b202.GetIntermediate("Lin").Value;
          

        }

        protected override void InitOutputs()
        {
            // These nine b202 outputs are the only results this calculation exposes.
            Output o1 = b202.GetOutput("VolFlowRate");
            Output o2 = b202.GetOutput("StdFlowRate");
            Output o3 = b202.GetOutput("MassFlowRate");
            Output o4 = b202.GetOutput("VolExpAbsUnc");
            Output o5 = b202.GetOutput("StdExpAbsUnc");
            Output o6 = b202.GetOutput("MassExpAbsUnc");
            Output o7 = b202.GetOutput("VolExpRelUnc");
            Output o8 = b202.GetOutput("StdExpRelUnc");
            Output o9 = b202.GetOutput("MassExpRelUnc");

            Output o11 = AddOutput(o1, true, "Flow Rate");
            Output o12 = AddOutput(o2, true, "Flow Rate");
            Output o13 = AddOutput(o3, true, "Flow Rate");
            
            Output o14 = AddOutput(o4, true, "Absolute Uncertainty (k=2)");
            Output o15 = AddOutput(o5, true, "Absolute Uncertainty (k=2)");
            Output o16 = AddOutput(o6, true, "Absolute Uncertainty (k=2)");
            
            Output o17 = AddOutput(o7, true, "Relative Uncertainty (k=2)");
            Output o18 = AddOutput(o8, true, "Relative Uncertainty (k=2)");
            Output o19 = AddOutput(o9, true, "Relative Uncertainty (k=2)");
            
            // Each basis pairs its flow rate with its absolute and relative expanded uncertainty.
            AddUncertaintyOutput("Volume", o11, o14, o17);
            AddUncertaintyOutput("Standard", o12, o15, o18);
            AddUncertaintyOutput("Mass", o13, o16, o19);
            
        }

        private void CalculateModule()
        {
            b016.PressureKfactor = (double)GetInput("KFactor").InputUnit;
            b016.TemperatureKfactor = (double)GetInput("KFactor").InputUnit;
            // The measured density k factor stays at 2.0 whatever the KFactor input holds.
            b016.MeasuredDensityKfactor = 2.0;

            b016.GetInput("KFactor").Value = (double)GetInput("KFactor").InputUnit;

            // Units are copied along with each value, so b016 reads the number in the unit the
            // user chose.
            b016.GetInput("Pm").Units = GetInput("Pressure").Units;
            b016.GetInput("Pm").Value = GetInput("Pressure").Value;

            b016.GetInput("Tm").Units = GetInput("Temperature").Units;
            b016.GetInput("Tm").Value = GetInput("Temperature").Value;

            b016.GetInput("Pd").Units = GetInput("Pd").Units;
            b016.GetInput("Pd").Value = GetInput("Pd").Value;

            b016.GetInput("Td").Units = GetInput("Td").Units;
            b016.GetInput("Td").Value = GetInput("Td").Value;

            // b016's lowercase "pd" input is the measured density; it is separate from the "Pd"
            // pressure input above.
            b016.GetInput("pd").Units = GetInput("Density").Units;
            b016.GetInput("pd").Value = GetInput("Density").Value;

            b016.GetInput("U_pressm").Units = GetInput("U(Pressure)").Units;
            b016.GetInput("U_pressm").Value = GetInput("U(Pressure)").Value;

            b016.GetInput("U_tempm").Units = GetInput("U(Temperature)").Units;
            b016.GetInput("U_tempm").Value = GetInput("U(Temperature)").Value;

            b016.GetInput("U_pressd").Units = GetInput("U(Pressure)").Units;
            b016.GetInput("U_pressd").Value = GetInput("U(Pressure)").Value;

            b016.GetInput("U_tempd").Units = GetInput("U(Temperature)").Units;
            b016.GetInput("U_tempd").Value = GetInput("U(Temperature)").Value;

            b016.GetInput("U_Mden").Units = GetInput("U(Density)").Units;
            b016.GetInput("U_Mden").Value = GetInput("U(Density)").Value;

            // Linearity is recomputed from the current qv before it is copied into b202's Lin
            // input.
            b202.GetIntermediate("Lin").Value = LinCalc();
            b202.GetInput("Lin").Value = b202.GetIntermediate("Lin").Value;

            // b016's KFactor was set from the user's k above, so VCFKfactor gets that same value.
            b202.VCFKfactor = (double)b016.GetInput("KFactor").InputUnit;
            b202.GetInput("KFactor").Value = (double)GetInput("KFactor").InputUnit;
            b202.GetInput("qv").Value = GetInput("qv").Value;
            b202.GetInput("qv").Units = GetInput("qv").Units;
            // b202's density, VCF and their uncertainties come from whatever values b016's outputs
            // hold at this point, not from the raw Density input.
            b202.GetInput("Density").Value = b016.GetOutput("LineDen").Value;
            b202.GetInput("Density").Units = b016.GetOutput("LineDen").Units;
            b202.GetInput("U_Density").Value = b016.GetOutput("LineDenExpAbsUnc").Value;
            b202.GetInput("U_Density").Units = b016.GetOutput("LineDenExpAbsUnc").Units;
            b202.GetInput("VCF").Value = b016.GetOutput("VCF").Value;
            b202.GetInput("VCF").Units = b016.GetOutput("VCF").Units;
            b202.GetInput("U_VCF").Value = b016.GetOutput("VCFExpAbsUnc").Value;
            b202.GetInput("U_VCF").Units = b016.GetOutput("VCFExpAbsUnc").Units;
            

        }

        /// <summary>
        /// Returns linearity as a fraction. It is 0.4 below qmin, 0.3 above qmax, and linearly
        /// interpolated in between, then divided by 100.
        /// </summary>
        private double LinCalc()
        {
            // Linearity 

            double q = GetInput("qv").Value;

            double qmin = 569;
            double qmax = 1138;
            double upperBound = 0.4;
            double lowerBound = 0.3;
            double lin = 0;

            // If q is NaN, every comparison fails, so lin stays 0.
            if (q < 569)
            {
                lin = upperBound;
            }
            else if (q > 1138)
            {

                lin = lowerBound;
            }
            else if (569 <= q && q <= 1138)
            {

                // For the default q = 1000: 0.4 + (-0.1) × (431 / 569) ≈ 0.3243, which returns
                // about 0.003243.
                lin = upperBound + ((lowerBound - upperBound) * ((q - qmin) / (qmax - qmin)));
            }


            // The division by 100 turns the bounds into fractions: 0.4 becomes 0.004 and 0.3
            // becomes 0.003.
            return lin / 100;
        }


        /// <summary>
        /// The constructor assigns these to Title and UncertaintyRef.
        /// </summary>
        public const string CalcTitle = "Liquid Ultrasonic Meter (No Pres, Temp, Density Measurement)";
        public const string UncertaintyCalcRef = "UN-417";

        /// <summary>
        /// Field initializers run before any constructor body, so both blocks exist when the
        /// constructor configures them. Each instance owns its own pair.
        /// </summary>
        B016 b016 = new B016(); //Volumetric Conversions
        B202 b202 = new B202();

    }
}
