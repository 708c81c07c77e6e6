/*
 * Computes the mass flow rate through a cone differential-pressure meter (V-cone or wafer cone)
 * for a gas or a liquid. It is a Calculation subclass that fills in its option groups, inputs,
 * intermediates, output and activation rules through the Init overrides. Every intermediate and
 * the output are registered as delegates, so each value is recomputed whenever it is read.
 * Temperature-corrected diameters, beta and pressure loss come from MFOutputs, density from
 * GetRhoInput, expansibility from E1Output, and Cd, qm and ReD from O_C_Cd. Later stages read
 * earlier ones back through GetIntermediate, so one qm evaluation reruns MFOutputs several times,
 * and each delegate's index must match its value's position in the returned arrays.
 */
using System;
using System.Collections.Generic;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Setup runs through the Init overrides of the base class; the numeric work sits in the
    /// private functions region below, which the registered delegates call.
    /// </summary>
    public class C272 : Mitevik.Pelrevo.Calculation.Calculation
    {
        // do not rename, remove or change type of these constants
        public const string CalcTitle = "Cone Mass Flow Calculation";
        public const string CalcCRef = "C272";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        // write the date of the last significant modification, format: 'dd/MM/yyyy'
        public const string CalcLastModified = "22/07/2013";


        // do not change this function
        public C272() : base()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // The en-GB culture makes DateTime.Parse read the constant day-first, matching the
            // dd/MM/yyyy format required above; a culture-dependent parse could swap day and month
            // or throw.
            this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        // OptionGroup
        protected override void InitOptionGroups()
        {

            
            // Both fluid options subscribe to the same handler, so switching the radio group in
            // either direction relabels the density input.
            OptionGroup grp_1 = AddOptionGroup(OptionGroupType.Radio, "o_flOptnGp", "Fluid", true);
            grp_1.AddNamedOption("GasOptn", "Gas", true).PropertyChanged += FluidOption_PropertyChanged; ;
            grp_1.AddNamedOption("LiquidOptn", "Liquid").PropertyChanged += FluidOption_PropertyChanged; ;
            OptionGroup grp_3 = AddOptionGroup(OptionGroupType.Radio, "o_c_CdOptnGp", "Discharge coefficient", true);
            grp_3.AddNamedOption("UserEntOptn", "User entered", true);
            grp_3.AddNamedOption("ReynoldOptn", "Variable with Reynold's number");
            // An Integer group rather than a radio group: its one option carries a count,
            // defaulting to 5, and that option activates the certified R and C inputs.
            OptionGroup grp_4 = AddOptionGroup(OptionGroupType.Integer, "DisCoeffValOptnGp", "Discharge coefficient calibration value ", false);
            grp_4.AddNamedOption("nOptn", "No. of data points", 5);
            OptionGroup grp_5 = AddOptionGroup(OptionGroupType.Radio,"ConeTypeOptnGp","Cone Type",true);
            grp_5.AddNamedOption("VconeOptn", "V-cone", true);
            grp_5.AddNamedOption("WaferConeOptn", "Wafer cone");
            
            // The groups from here down are created without the trailing true flag passed to the
            // first groups, and their visibility is driven by the activation rules in
            // InitActivations.
            OptionGroup grp_6 = AddOptionGroup(OptionGroupType.Radio, "o_Std1OptnGp", "Standard version");
            grp_6.AddNamedOption("2000Optn", "2000", true);
            grp_6.AddNamedOption("2005Optn", "2005");
            OptionGroup grp_7 = AddOptionGroup(OptionGroupType.Radio, "o_EOptnGp", "Expansibility factor");
            // Option keys such as UserEntOptn, UpstrmOptn and IsenthaOptn repeat across groups, so
            // every lookup goes through GetOptionGroup first and the group key decides which
            // option is meant.
            grp_7.AddNamedOption("UserEntOptn", "User entered");
            grp_7.AddNamedOption("CalcOptn", "Calculated", true);
            OptionGroup grp_9 = AddOptionGroup(OptionGroupType.Radio, "o_TempOptnGp", "Temperature");
            grp_9.AddNamedOption("UpstrmOptn", "Upstream", true);
            grp_9.AddNamedOption("DownstrmOptn", "Downstream");
            OptionGroup grp_10 = AddOptionGroup(OptionGroupType.Radio, "o_T_RefOptnGp", "Temperature referral");
            grp_10.AddNamedOption("IsentropicOptn", "Isentropic", true);
            grp_10.AddNamedOption("IsenthaOptn", "Isenthalpic");
            OptionGroup grp_11 = AddOptionGroup(OptionGroupType.Radio, "o_JTOptnGp", "Joule Thomson coefficient");
            grp_11.AddNamedOption("UserEntOptn", "User entered", true);
            grp_11.AddNamedOption("CalcOptn", "Calculated");
            OptionGroup grp_12 = AddOptionGroup(OptionGroupType.Radio, "o_DenOptnGp", "Density referral");
            grp_12.AddNamedOption("UpstrmOptn", "Upstream", true);
            grp_12.AddNamedOption("DownstrmOptn", "Downstream");
            OptionGroup grp_13 = AddOptionGroup(OptionGroupType.Radio, "MethOptnGp", "Method");
            grp_13.AddNamedOption("IsenOptn", "Isentropic", true);
            grp_13.AddNamedOption("IsenthaOptn", "Isenthalpic");
         }

        // renames the density input according to the selected fluid
        private void FluidOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The handler ignores sender and the event details and reads the current state of
            // GasOptn, so the label follows whichever fluid is selected after the change.
            Input input = GetInput("rhoInput");
              
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue) input.Name = "Line density (p)";
            else input.Name = "Liquid density (p)";
        }

        // Inputs
        protected override void InitInputs()
        {
                       
           // Input keys registered here are the strings the calculation methods later pass to
           // GetInput; renaming one requires changing every lookup and activation rule that uses
           // it.
           AddInput("Pipe data",
                    "DuInput","Pipe diameter (D)",0,true,new UTLength(), LengthUnits.m); 
            
            AddInput("Pipe data",
                    "alphaDInput","Pipe temperature coefficient (αD)",0,true,new UTPerTemperature(), PerTemperatureUnits.Celcius); 
             
            AddInput("Pipe data",
                    "TDcInput","Pipe calibration temperature (TDc)",20,true,new UTTemperature(), TemperatureUnits.Celcius);
                              
            AddInput("Flow element data",
                    "duInput","Cone diameter (d)",0,true,new UTLength(), LengthUnits.m);
            
            AddInput("Flow element data",
                    "alphadInput","Cone temperature coefficient (αd)",0,true,new UTPerTemperature(), PerTemperatureUnits.Celcius);
            
            AddInput("Flow element data",
                    "TdcInput","Cone calibration temperature (Tdc)",20,true,new UTTemperature(),TemperatureUnits.Celcius);
            
            AddInput("Process data",
                    "deltaPInput", "Differential pressure (Δp)",0,true,new UTPressure(),PressureUnits.kPa);
           
            AddInput("Process data",
                    "u1Input","Dynamic viscosity (µ₁)",0,false, new UTViscosity(), ViscosityUnits.Pas);
                      
            // The upstream and downstream temperatures default to 20 in Celsius, as do both
            // calibration temperatures, so with all coefficients entered the diameter corrections
            // start at zero until the user changes a temperature.
            AddInput("Process data",
                    "T1Input","Upstream temperature (T₁)",20,false,new UTTemperature(), TemperatureUnits.Celcius);
                      
            AddInput("Process data",
                             "T3Input","Downstream temperature (T3)",20,false, new UTTemperature(), TemperatureUnits.Celcius);
                      
            AddInput("Process data",
                     "uJTInput","Joule Thomson coefficient (µJT)",0,false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.CperPa);
                        
            AddInput("Process data",
                   "P1Input","Upstream pressure (P₁)",0,false, new UTPressure(), PressureUnits.kPa);
                       
            AddInput("Process data",
                    "kInput","Isentropic exponent (k)",0,false,new UTScalar(), ScalarUnits.Scalar);
                       
            // Shared by gas and liquid; FluidOption_PropertyChanged renames it, and GetRhoInput
            // either uses it directly or ignores it in favour of the downstream-referred density.
            AddInput("Process data",
                     "rhoInput","Line density (p₁)",0,false, new UTDensity(), DensityUnits.Kgperm3);
                      
            AddInput("Process data",
                     "rhoDInput","Downstream density (pd)",0,false,new UTDensity(), DensityUnits.Kgperm3);
             
            AddInput("Process data",
                    "E1Input","Expansibility factor (ε₁)",0,false, new UTScalar(), ScalarUnits.Scalar);
             
            AddInput("Process data",
                     "Z1Input","Upstream compressibility (Z1)",0,false, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Process data",
                    "Z3Input","Downstream compressibility (Z3)", 0, false, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Discharge coeffficient",
                     "CdInput", "Cd ",0,false, new UTScalar(), ScalarUnits.Scalar);

            // R and C are read as lists of multiples in O_C_Cd and handed to the iteration paired
            // by position, so the nth R belongs with the nth C.
            AddInput("Certified Reynold's number",
                    "RInput","R", 0,false, new UTFactor(), FactorUnits.Decimal);

            GetInput("RInput").UseIndexForMultipleName = true;

            AddInput("Certified discharge coefficient",
                    "CInput", "C",0,false, new UTFactor(),FactorUnits.Decimal);

            GetInput("CInput").UseIndexForMultipleName = true;

        }


        // Constants
        protected override void InitConstants()
        {
          
        }

        // Series
        protected override void InitIntermediates()
        {
                        
            // Each intermediate below is a delegate indexing into the MFOutputs array: 0 T1, 1 d,
            // 2 deltaW, 3 D, 4 uJT, 5 beta. That layout has to hold both for the six-element
            // upstream array and for the array returned by Calc_T1_Rf.
            AddIntermediate(
                "Intermediates", 
                "T1",
                 "Upstream temperature (T₁)",
                  ()=>orderOutput(0),
                  false, 
                  new UTTemperature(),
                  TemperatureUnits.Kelvin
                  );
                      
            // d and d-throat read the same index 1; which one appears depends on activation, with
            // d switched on for liquid or downstream temperature and d-throat for upstream
            // temperature.
            AddIntermediate(
                "Intermediates",
                "d", 
                "Corrected cone diameter (d)", 
                ()=>orderOutput(1),
                false,
                new UTLength(),
                LengthUnits.m
                );
                        
            AddIntermediate(
                "Intermediates",
                "d-throat",
                 "Corrected throat diameter (d)",
                 ()=>orderOutput(1), 
                 false, 
                 new UTLength(),
                 LengthUnits.m
                 );
            
            AddIntermediate(
                "Intermediates",
                "D",
                "Corrected pipe diameter (D)",
                ()=>orderOutput(3), 
                true,
                new UTLength(),
                LengthUnits.m
                );
                       
            //must be shown
            AddIntermediate(
                "Intermediates",
                "beta",
                "Beta ratio (β)", 
                ()=>orderOutput(5),
                true,
                new UTScalar(),
                ScalarUnits.Scalar
                );
                        
            AddIntermediate(
                "Intermediates", 
                "deltaW",
                "Pressure loss (Δw)",
                ()=> orderOutput(2), 
                true, 
                new UTPressure(),
                PressureUnits.Pa
                );
            
            // On the upstream and liquid path MFOutputs puts NaN at index 4, so this value only
            // carries a number on the downstream gas path; it is activated only with downstream
            // temperature and isenthalpic referral.
            AddIntermediate(
                "Intermediates",
                "uJT",
                "Joule-Thomson coefficient (µJT)",
                  ()=>orderOutput(4),
                 false, 
                new UTTemperaturePerPressure(),
                TemperaturePerPressureUnits.CperPa
                );

            // Density is registered directly on GetRhoInput rather than through MFOutputs, because
            // it depends on the density referral options, not on temperature correction.
            AddIntermediate(
                "Intermediates",
                "rho",
                "Density (p1)",
                GetRhoInput, 
                true,
                new UTDensity(),
                DensityUnits.Kgperm3);
            
            AddIntermediate(
                "Intermediates",
                "E1",
                "Expansibility factor (ε₁)",
                E1Output,
                true,
                new UTScalar(),
                ScalarUnits.Scalar
                );
            
            // Cd, ReD and the qm output all index into the same O_C_Cd result, ordered 0 Cd, 1 qm,
            // 2 ReD, so each of the three reruns the full discharge calculation.
            AddIntermediate(
                "Intermediates",
                "Cd",
                "Discharge coefficient (Cd)",
                ()=>o_c_CdOutput(0), 
                true,
                new UTScalar(),
                ScalarUnits.Scalar
                );
                        
            AddIntermediate(
                "Intermediates",
                "ReD",
                "Reynold's number (ReD)",
                ()=>o_c_CdOutput(2),
                false,
                new UTScalar(),
                ScalarUnits.Scalar
                );
        }

        // Result
        protected override void InitOutputs()
        {
            AddOutput(
                "Output", 
                "qm",
                "Mass flowrate (qm)", 
                ()=>o_c_CdOutput(1),
                true,
                new UTMassPerTime(), 
                MassPerTimeUnits.KgPers
                );
         }

        // Activation
        protected override void InitActivations()
        {
            // activation for Fluid option group
            Option GasOptn = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
                  
            // Calls with a second argument link the target to that further option, or to a list of
            // options, alongside the gas selection; for example kInput is tied to each of the
            // three choices that need the isentropic exponent.
            GasOptn.Activates(GetInput("P1Input"));
            GasOptn.Activates(GetInput("kInput"), GetOptionGroup("MethOptnGp").GetOption("IsenOptn"));
            GasOptn.Activates(GetInput("kInput"), GetOptionGroup("o_EOptnGp").GetOption("CalcOptn"));
            GasOptn.Activates(GetInput("kInput"), GetOptionGroup("o_T_RefOptnGp").GetOption("IsentropicOptn"));
            GasOptn.Activates(GetInput("rhoInput"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"));
            GasOptn.Activates(GetInput("rhoDInput"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"));
                                 
            GasOptn.Activates(GetOptionGroup("o_EOptnGp"));
            GasOptn.Activates(GetOptionGroup("o_TempOptnGp"));
            GasOptn.Activates(GetOptionGroup("o_T_RefOptnGp"), GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"));
            // The Joule-Thomson group is linked to two options at once: downstream temperature and
            // isenthalpic referral.
            GasOptn.Activates(GetOptionGroup("o_JTOptnGp"),new List<Option> { GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"), GetOptionGroup("o_T_RefOptnGp").GetOption("IsenthaOptn") } );
            GasOptn.Activates(GetOptionGroup("o_DenOptnGp"));
            GasOptn.Activates(GetOptionGroup("MethOptnGp"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"));
            
            Option LiquidOptn = GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn");
            
            LiquidOptn.Activates(GetInput("rhoInput"));
            LiquidOptn.Activates(GetInput("T1Input"));
            // d is activated both here for liquids and below for downstream temperature, matching
            // MFOutputs, which treats liquids like the upstream case but still reports index 1.
            LiquidOptn.Activates(GetIntermediate("d"));
                                               
            Option UpstrmOptn = GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn");
            
            UpstrmOptn.Activates(GetInput("T1Input"));
            UpstrmOptn.Activates(GetIntermediate("d-throat"));
                                       
            Option DownstrmOptn = GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn");
            
            DownstrmOptn.Activates(GetInput("T3Input"));
            DownstrmOptn.Activates(GetIntermediate("T1"));
            DownstrmOptn.Activates(GetIntermediate("d"));
            DownstrmOptn.Activates(GetIntermediate("uJT"), GetOptionGroup("o_T_RefOptnGp").GetOption("IsenthaOptn"));
            
            // The uJT input is linked both to isenthalpic referral and to the user-entered
            // Joule-Thomson option; with calculated uJT, UjtInput derives the value from P1 and
            // T3.
            GetOptionGroup("o_T_RefOptnGp").GetOption("IsenthaOptn").Activates(GetInput("uJTInput"), GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn"));
                                    
            GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn").Activates(GetInput("E1Input"));
            
            GetOptionGroup("o_c_CdOptnGp").GetOption("UserEntOptn").Activates(GetInput("CdInput"));
                                    
            // activation for discharge coefficient option group
            Option ReynoldOptn = GetOptionGroup("o_c_CdOptnGp").GetOption("ReynoldOptn");
            ReynoldOptn.Activates(GetOptionGroup("DisCoeffValOptnGp"));
            ReynoldOptn.Activates(GetInput("u1Input"));
            ReynoldOptn.Activates(GetIntermediate("ReD"));
                                    
            // activation for Number of data points
            Option nOptn = GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn");
            nOptn.Activates(GetInput("RInput"));
            nOptn.Activates(GetInput("CInput"));
            
            Option VconeOptn = GetOptionGroup("ConeTypeOptnGp").GetOption("VconeOptn");
            // The standard-version choice is linked to V-cone together with gas, which matches
            // E1Output, where the version only matters for a calculated gas expansibility on a
            // V-cone.
            VconeOptn.Activates(GetOptionGroup("o_Std1OptnGp"), GetOptionGroup("o_flOptnGp").GetOption("GasOptn"));
                        
            Option IsenthaOptn = GetOptionGroup("MethOptnGp").GetOption("IsenthaOptn");
            IsenthaOptn.Activates(GetInput("Z1Input"));
            IsenthaOptn.Activates(GetInput("Z3Input"));
            IsenthaOptn.Activates(GetInput("T3Input"), GetOptionGroup("MethOptnGp").GetOption("IsenthaOptn"));
        }

        #region functions 
        /// <summary>
        /// Returns the temperature-correction values in the index order listed for the
        /// intermediates. Downstream temperature with gas delegates to the Calc_T1_Rf routine,
        /// which also receives uJT and the Tfield referral flag. Upstream temperature or any liquid
        /// takes the direct branch. All inputs are read on every call, including ones that are
        /// inactive for the chosen options.
        /// </summary>
        private double[] MFOutputs()
        {

            // variables----------------------------------
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            double P1 = (double)GetInput("P1Input").InputUnit;
            double d = (double)GetInput("duInput").InputUnit;
            double D = (double)GetInput("DuInput").InputUnit;
            double Tdc = (double)GetInput("TdcInput").InputUnit;
            double TDc = (double)GetInput("TDcInput").InputUnit;
            double T3 = (double)GetInput("T3Input").InputUnit;
            double alphad = (double)GetInput("alphadInput").InputUnit;
            double alphaD = (double)GetInput("alphaDInput").InputUnit;
            double k = (double)GetInput("kInput").InputUnit;
            double T1 = (double)GetInput("T1Input").InputUnit;

            // Tfield is 0 for isentropic referral and 1 otherwise; it is the only way the referral
            // choice reaches Calc_T1_Rf.
            int Tfield = 0;

            if (GetOptionGroup("o_T_RefOptnGp").GetOption("IsentropicOptn").BoolValue) Tfield = 0;
            else Tfield = 1;

            // uJT is computed on every call, even on the upstream path where its result is not
            // used.
            double uJT = UjtInput();

            double[] outs = new double[1];

            double deltaW = 0.0;

            // output 0
            if (GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue && GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)// iteratie procedure link to Option group
                outs = ISO5167Functions.Calc_T1_Rf(deltaP, P1, d, D, Tdc, TDc, T3, alphad, alphaD, uJT, k, Tfield);

            if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)// if Liquid,force to use upsrteam temperature                
                T1 = (double)GetInput("T1Input").InputUnit;

            // output 0
            if (GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").BoolValue || GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue) // upstream  or Liquid
            {
                // Both diameters scale linearly with temperature from their own calibration point,
                // for example d = 0.05 m, αd = 1.2e-5 per degree, T1 = 120, Tdc = 20 gives 0.05 ×
                // (1 + 1.2e-5 × 100) = 0.05006 m. Only the difference T1 − Tdc enters, so it is
                // the same in Celsius or Kelvin as long as both share a scale.
                double d_value = 0.0;
                double D_value = 0.0;
                double beta = 0.0;
                

                // output 1
                d_value = d * (1 + alphad * (T1 - Tdc));
                // output 3
                D_value = D * (1 + alphaD * (T1 - TDc));
                //output 
                beta = Math.Sqrt(1.0 - Math.Pow(d_value, 2.0) / Math.Pow(D_value, 2.0));
                // output 2
                deltaW = ISO5167Functions.PressureLoss(beta, deltaP);

                // Index 4 is NaN because no Joule-Thomson coefficient is produced when T1 is
                // entered directly.
                outs = new double[6] { T1, d_value, deltaW, D_value, double.NaN, beta };
                
           }
            
            return outs;
        }

        /// <summary>
        /// Each call reruns the whole of MFOutputs, including the iteration on the downstream gas
        /// path, so reading five intermediates costs five full evaluations.
        /// </summary>
        private double orderOutput(int i)
            {
                return MFOutputs()[i];
            }

        /// <summary>
        /// Liquids and gases referred upstream use the entered density unchanged. For a gas
        /// referred downstream, the upstream density is rebuilt from the downstream density through
        /// C150.UpstreamDensityCalculation. The isentropic method passes the exponent 1/k, so k =
        /// 1.4 gives about 0.714, and k = 0 divides by zero. The isenthalpic method passes the
        /// temperatures and compressibilities instead.
        /// </summary>
        private double GetRhoInput()
        {
            double rhoInput = (double)GetInput("rhoInput").InputUnit;
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {
                if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
                {
                    rhoInput = (double)GetInput("rhoInput").InputUnit;
                }
                else
                {
                    double rhoD = (double)GetInput("rhoDInput").InputUnit;
                    double p1 = (double)GetInput("P1Input").InputUnit;
                    double deltaP = (double)GetInput("deltaPInput").InputUnit;

                    if (GetOptionGroup("MethOptnGp").GetOption("IsenOptn").BoolValue)
                    {
                        double k = (double)GetInput("kInput").InputUnit;
                        double a = 1.0 / k;
                        rhoInput = C150.UpstreamDensityCalculation(rhoD, p1, deltaP, a);
                    }
                    else
                    {
                        double t3 = (double)GetInput("T3Input").InputUnit;
                        // T1 comes from the intermediate rather than the input, so on the
                        // downstream path it is the temperature that Calc_T1_Rf referred back
                        // upstream.
                        double t1 = (double)GetIntermediate("T1").OutputUnit;
                        double z3 = (double)GetInput("Z3Input").InputUnit;
                        double z1 = (double)GetInput("Z1Input").InputUnit;
                        rhoInput = C150.UpstreamDensityCalculation(rhoD, p1, deltaP, t1, t3, z1, z3);
                    }

                }
            }
            else
            {
                rhoInput = (double)GetInput("rhoInput").InputUnit;
            }
            return rhoInput;
        }

        /// <summary>
        /// Returns the entered Joule-Thomson coefficient unless the group is set to calculated, in
        /// which case ISO5167Functions.Calc_Ujt derives it from upstream pressure and downstream
        /// temperature.
        /// </summary>
        private double UjtInput()
        {
           
            double uJTInput = (double)GetInput("uJTInput").InputUnit;

            double P1 = (double)GetInput("P1Input").InputUnit;
            double T3 = (double)GetInput("T3Input").InputUnit;

            if (!GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn").BoolValue)  // if uses calculated Joule Thomson coefficient

                uJTInput = ISO5167Functions.Calc_Ujt(P1, T3);

            return uJTInput;
        }

        /// <summary>
        /// Returns 1 for any liquid, the entered value for user-entered expansibility, and
        /// otherwise a computed value. The 2000 standard on a V-cone uses Calc_Ev; every other
        /// combination uses Calc_Eoc with funct2_5 set to 0 for V-cone and 1 for wafer cone. Beta
        /// is read from the intermediate, which reruns MFOutputs.
        /// </summary>
        private double E1Output()
        {
            double E1 = 0.0;

            double k = (double)GetInput("kInput").InputUnit;
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            double P1 = (double)GetInput("P1Input").InputUnit;
            double beta = (double)GetIntermediate("beta").OutputUnit;


            int funct2_5 = 0;

            if (GetOptionGroup("ConeTypeOptnGp").GetOption("VconeOptn").BoolValue)
                funct2_5 = 0;
            else
                funct2_5 = 1;

            if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
                E1 = 1;
            else if (GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").BoolValue)
            {
                if (GetOptionGroup("o_Std1OptnGp").GetOption("2000Optn").BoolValue && GetOptionGroup("ConeTypeOptnGp").GetOption("VconeOptn").BoolValue)
                { E1 = ISO5167Functions.Calc_Ev(k, deltaP, P1, beta);  }
                else
                {
                    E1 = ISO5167Functions.Calc_Eoc(k, deltaP, P1, beta, funct2_5);
                }
            }
            else
            {
                E1 = (double)GetInput("E1Input").InputUnit;
            }
           
            return E1;
        }

        //Cd
        private double[] O_C_Cd()
        {
            // variables ---------------------------------
            double Cd = (double)GetInput("CdInput").InputUnit;
            double beta = (double)GetIntermediate("beta").OutputUnit;
            double E1 = (double)GetIntermediate("E1").OutputUnit;
            double D = (double)GetIntermediate("D").OutputUnit;
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            double u1 = (double)GetInput("u1Input").InputUnit;
            double d = (double)GetIntermediate("d").OutputUnit;
            double DuInput = (double)GetInput("DuInput").InputUnit;
            // Density is taken by calling GetRhoInput directly instead of reading the rho
            // intermediate, which gives the same value without going through the intermediate
            // layer.
            double rhoInput = (double)GetRhoInput();

            double[] outs = new double[1]; // outputs cd qm ReD
            double[] C_out = new double[1]; // help array
            double qm = 0;
            double ReD = 0; //Reynold's number

            // With a user-entered Cd the flow is computed directly from that Cd, and the Reynolds
            // number is derived afterwards from qm, viscosity and the corrected pipe diameter.
            // Otherwise the certified R and C lists drive an iteration that returns qm, Cd and ReD
            // together.
            if (GetOptionGroup("o_c_CdOptnGp").GetOption("UserEntOptn").BoolValue)
            {
                qm = ISO5167Functions.Calc_Qm(Cd, beta, E1, D, deltaP, rhoInput);
                ReD = ISO5167Functions.Calc_ReD(qm, u1, D); // u1 - process data - Dynamic viscosity (Pa•s)
                outs = new double[3] { Cd, qm, ReD };
            }
            else
            {

                // The lists are built in the order of the multiples, which keeps each certified
                // Reynolds number aligned with its discharge coefficient for the interpolation
                // inside IcCalc_Qm2.
                List<double> lstR = new List<double>();
                foreach (Input IpR in GetInput("RInput").Multiples)
                    lstR.Add((double)IpR.InputUnit); // R – certified value for Reynold's number
                List<double> lstC = new List<double>();
                foreach (Input Ip in GetInput("CInput").Multiples)
                    lstC.Add((double)Ip.InputUnit); // C – certified value for the discharge coefficient (or CH or CDIN), dimensionless.
                                                    // iteration procedure
                                                    // input order: differential pressure, cone diameter, pipe diameter, density, dynamic viscosity, expansibility, beta, reynold's numbers, discharge coefficients
                C_out = ISO5167Functions.IcCalc_Qm2(deltaP, d, D, rhoInput, u1, E1, beta, lstR, lstC);

                // IcCalc_Qm2 returns qm at 0, Cd at 1 and ReD at 7, and these are reordered into
                // the Cd, qm, ReD layout that o_c_CdOutput indexes.
                Cd = C_out[1];
                qm = C_out[0];
                ReD = C_out[7];
                outs = new double[3] { Cd, qm, ReD };
            }

            return outs;
        }

        /// <summary>
        /// Index 0 gives Cd, 1 gives qm and 2 gives ReD, and each call recomputes everything,
        /// including density, expansibility and, through them, MFOutputs.
        /// </summary>
        private double o_c_CdOutput(int i)
        {
            return O_C_Cd()[i];
        }
        #endregion
    }
}
