/*
 * Computes a differential pressure from a mass flow rate for orifice, venturi, cone and nozzle
 * meters, following the option selections and inputs a user enters. The Init overrides register
 * option groups, inputs, intermediates and one output by string key, and they wire options to the
 * groups and inputs each one activates. The same keys are later used to look these items up again.
 * Evaluation enters through DeltapOutput, which runs DpOutputs. DpOutputs gathers the corrected
 * diameters, beta, discharge coefficient and expansibility, turns the option choices into integer
 * codes and calls ISO5167Functions. Nothing is cached, so every evaluation re-reads all inputs and
 * option states.
 */
using System;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
     public class C273 : Calculation
     {
          /// <summary>
          /// The constructor copies these constants into the base-class properties. FRef and KRef
          /// are left null for this calculation.
          /// </summary>
          public const string CalcTitle = "ISO 5167 Differential Pressure Calculation";
          public const string CalcCRef = "C273";
          public const string CalcFRef = null;
          public const string CalcKRef = null;
          public const int CalcRevision = 1;
          public const string CalcLastModified = "23/07/2013";
          
          public C273()
          {
               Title = CalcTitle;
               CRef = CalcCRef;
               FRef = CalcFRef;
               KRef = CalcKRef;
               Revision = CalcRevision;
               // The en-GB culture makes the parser read the stored string as day/month/year.
               // Under a month-first culture the same text would not parse, because its first
               // field is greater than 12.
               LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB"));
          }
 	 	 	 
          protected override void InitOptionGroups()
          {
               // Each group and option key here is looked up again by string in InitActivations
               // and the private methods, so a rename must be made everywhere. Keys such as
               // UserEntOptn and ReynoldOptn appear in several groups and are always reached
               // through their own group.
               OptionGroup meterTypeOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_MeterTypeOptnGp", "Meter type", true);
               meterTypeOptnGp.AddNamedOption("OrificeOptn", "Orifice", true);
               meterTypeOptnGp.AddNamedOption("VenturiOptn", "Venturi", false);
               meterTypeOptnGp.AddNamedOption("VConeOptn", "V-Cone", false);
               meterTypeOptnGp.AddNamedOption("WaferConeOptn", "Wafer-Cone", false);
               meterTypeOptnGp.AddNamedOption("ConeISO51675Optn", "Cone (ISO5167-5)", false);
               meterTypeOptnGp.AddNamedOption("NozzleOptn", "Nozzle", false);

               // This group and o_Std1OptnGp share the label "Standard version". This one becomes
               // std 0/1/2 in DpOutputs and chooses between Calc_Cs and Calc_Crhg for the orifice.
               // The other becomes stdO 0/1.
               OptionGroup stdOptionGp = AddOptionGroup(OptionGroupType.Radio, "o_StdOptnGp", "Standard version", false);
               stdOptionGp.AddNamedOption("1991Optn", "1991", true);
               stdOptionGp.AddNamedOption("1998Optn", "1998", false);
               stdOptionGp.AddNamedOption("2003Optn", "2003", false);

               OptionGroup std1OptionGp = AddOptionGroup(OptionGroupType.Radio, "o_Std1OptnGp", "Standard version", false);
               std1OptionGp.AddNamedOption("2000Optn", "2000", true);
               std1OptionGp.AddNamedOption("2005Optn", "2005", false);

               OptionGroup flOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_flOptnGp", "Fluid", true);
               flOptnGp.AddNamedOption("GasOptn", "Gas", true);
               flOptnGp.AddNamedOption("LiquidOptn", "Liquid", false);              

               // In GetE1Input the liquid option forces ε to 1 whatever is chosen here. DpOutputs
               // reads the calculated option to switch to IovcCalc_DeltaP.
               OptionGroup eOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_EOptnGp", "Expansibility factor", false);
               eOptnGp.AddNamedOption("UserEntOptn", "User entered", false);
               eOptnGp.AddNamedOption("CalcOptn", "Calculated", true);

               // GetCdInput maps these options, in this order, to tappingtype 0, 1 and 2. Only the
               // orifice Cd formulas receive that value.
               OptionGroup tappOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_tappOptnGp", "Tapping type", false);
               tappOptnGp.AddNamedOption("FlangeOptn", "Flange", true);
               tappOptnGp.AddNamedOption("D_D2Optn", "D / D2", false);
               tappOptnGp.AddNamedOption("CornerOptn", "Corner", false);

               OptionGroup drainOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_drainOptnGp", "Drain hole", false);
               drainOptnGp.AddNamedOption("NoneOptn", "None", true);
               drainOptnGp.AddNamedOption("BS1042Optn", "BS 1042", false);

               // The order of these six options fixes the classicalventuri code 0 to 5 in
               // GetCdInput. Only codes 2 to 5 reach Calc_Cdv, because 0 and 1 take the
               // user-entered and interpolation branches.
               OptionGroup v_CdOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_v_CdOptnGp", "Discharge coefficient", false);
               v_CdOptnGp.AddNamedOption("UserEntOptn", "User entered",true);
               v_CdOptnGp.AddNamedOption("ReynoldOptn", "Variable with Reynold's number", false);
               v_CdOptnGp.AddNamedOption("as_castOptn", "Clasical venturi with 'as cast' convergent section", false);
               v_CdOptnGp.AddNamedOption("rough-weldedOptn", "Clasical venturi with rough-welded convergent section", false);
               v_CdOptnGp.AddNamedOption("machinedOptn", "Clasical venturi with a machined convergent section", false);
               v_CdOptnGp.AddNamedOption("nozzleOptn", "Venturi nozzle", false);

               // V-Cone, Wafer-Cone and Cone (ISO5167-5) share this group. "Uncalibrated" gives
               // the fixed 0.82 only for the ISO5167-5 cone. For the other two cones it falls
               // through to interpolation in GetCdInput.
               OptionGroup c_CdOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_c_CdOptnGp", "Discharge coefficient", false);
               c_CdOptnGp.AddNamedOption("UserEntOptn", "User entered", true);
               c_CdOptnGp.AddNamedOption("ReynoldOptn", "Variable with reynold's number", false);
               c_CdOptnGp.AddNamedOption("UncalibrateOptn", "Uncalibrated", false);

               // The integer option nOptn activates RInput and CInput, which GetCdInput reads as
               // paired calibration points.
               OptionGroup CdValOptnGp = AddOptionGroup(OptionGroupType.Integer, "DisCoeffValOptnGp", "Discharge coefficient calibration value ", false);
               CdValOptnGp.AddNamedOption("nOptn", "No. of data points", 5);

          }
 	 	 	 
          protected override void InitInputs()
          {
              // The three flow-element blocks below are parallel sets, marked by the suffix O, V
              // or C, and GetInputValues reads exactly one set per evaluation.
              AddInput("Pipe data", "DuInput", "Pipe diameter (D)", 0d, true, new UTLength(), LengthUnits.m);
              AddInput("Pipe data", "alphaDInput", "Pipe temperature coefficient (αD)", 0d, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
              // Calibration temperatures default to 20, the same as T1Input, so with the defaults
              // T1 − Tc = 0 and every thermal correction factor is exactly 1.
              AddInput("Pipe data", "TDcInput", "Pipe calibration temperature (TDc)", 20d, true, new UTTemperature(), TemperatureUnits.Celcius);

              AddInput("Flow element data", "duInputO", "Orifice diameter (d)", 0d, false, new UTLength(), LengthUnits.m);
              AddInput("Flow element data", "alphadInputO", "Orifice temperature coefficient (αd)", 0d, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
              AddInput("Flow element data", "TdcInputO", "Orifice calibration temperature (Tdc)", 20d, false, new UTTemperature(), TemperatureUnits.Celcius);
              // GetSmallDInput uses this value only when the orifice meter and the BS 1042 drain
              // option are both selected.
              AddInput("Flow element data", "drInput", "Drain hole diameter (dr)", 0d, false, new UTLength(), LengthUnits.m);


              AddInput("Flow element data", "duInputV", "Throat diameter (d)", 0d, false, new UTLength(), LengthUnits.m);
              AddInput("Flow element data", "alphadInputV", "Throat temperature coefficient (αd)", 0d, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
              AddInput("Flow element data", "TdcInputV", "Venturi calibration temperature (Tdc)", 20d, false, new UTTemperature(), TemperatureUnits.Celcius);

              AddInput("Flow element data", "duInputC", "Cone diameter (d)", 0d, false, new UTLength(), LengthUnits.m);
              AddInput("Flow element data", "alphadInputC", "Cone temperature coefficient (αd)", 0d, false, new UTPerTemperature(), PerTemperatureUnits.Celcius);
              AddInput("Flow element data", "TdcInputC", "Cone calibration temperature (Tdc)", 20d, false, new UTTemperature(), TemperatureUnits.Celcius);

              AddInput("Process data", "qmInput", "Mass Flowrate (qm)", 0d, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
              AddInput("Process data", "T1Input", "Upstream temperature (T₁)", 20d, true, new UTTemperature(), TemperatureUnits.Celcius);
              AddInput("Process data", "rhoInput", "Line density (p)", 0d, true, new UTDensity(), DensityUnits.Kgperm3);
              AddInput("Process data", "u1Input", "Dynamic viscosity (µ₁)", 0d, true, new UTViscosity(), ViscosityUnits.cP);
              // P1Input and kInput are passed only to IovcCalc_DeltaP on the
              // calculated-expansibility path. EInput reaches only ICalc_DeltaP, through
              // GetE1Input.
              AddInput("Process data", "P1Input", "Upstream pressure (P₁)", 0d, false, new UTPressure(), PressureUnits.bara);
              AddInput("Process data", "kInput", "Isentropic exponent (k)", 0d, false, new UTScalar(), ScalarUnits.Scalar);
              AddInput("Process data", "EInput", "Expansibility factor (ε₁)", 0d, false, new UTScalar(), ScalarUnits.Scalar);

              // The venturi and cone user-entered Cd options both read this single input.
              AddInput("Discharge coeffficient", "CdInput", "Cd ", 0d, false, new UTScalar(), ScalarUnits.Scalar);
              AddInput("Certified Reynold's number", "RInput", "R", 0d, false, new UTFactor(), FactorUnits.Decimal);
              // GetCdInput reads RInput and CInput through their Multiples and pairs the n-th
              // Reynolds number with the n-th coefficient by position.
              GetInput("RInput").UseIndexForMultipleName = true;
              AddInput("Certified Discharge coefficient", "CInput", "C", 0d, false, new UTFactor(), FactorUnits.Decimal);
              GetInput("CInput").UseIndexForMultipleName = true;
          }
          
          protected override void InitConstants()
          {
           
          }
 	 	 	 
          protected override void InitIntermediates()
          {
               // Both diameter intermediates evaluate GetSmallDInput, which handles every meter
               // type. The activations show "d" for the orifice and "d-throat" for the venturi and
               // cones.
               AddIntermediate("Intermediates", "d", "Corrected orifice diameter (d)",()=>this.GetSmallDInput(), false, new UTLength(), LengthUnits.m);
               AddIntermediate("Intermediates", "d-throat", "Corrected throat diameter (d)",()=>this.GetSmallDInput(), false, new UTLength(), LengthUnits.m);
               AddIntermediate("Intermediates", "D", "Corrected pipe diameter (D)",()=>this.GetCapitalDInput(), true, new UTLength(), LengthUnits.m);
               // The Cd and B entries show elements 0 and 1 of the DpOutputs array. These come
               // from results[1,0] and results[1,1] of the ISO5167Functions call, not from
               // GetCdInput or GetBetaInput.
               AddIntermediate("Intermediates", "Cd", "Discharge coefficient (Cd)",()=>this.DeltapOutput(0), true, new UTScalar(), ScalarUnits.Scalar);
               AddIntermediate("Intermediates", "Re", "Reynold's number (ReD)",()=>this.GetReDInput(), true, new UTScalar(), ScalarUnits.Scalar);
               AddIntermediate("Intermediates", "B", "Beta ratio (β)",()=>this.DeltapOutput(1), true, new UTScalar(), ScalarUnits.Scalar);
          }
 	 	 	 
          protected override void InitOutputs()
          {
              // Element 2 of DpOutputs is results[0,0]. The Cd, B and deltap entries each rerun
              // the whole DpOutputs chain, so one refresh computes the diameters, β, Cd and ReD
              // several times.
              AddOutput("Output", "deltap", "Differential pressure (Dp)",()=> this.DeltapOutput(2), true, new UTPressure(), PressureUnits.Pa);
          }
 	 	 	 
          protected override void InitActivations()
          {
               //Orifice Activation
               Option OrificeOptn = GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn");
               OrificeOptn.Activates(GetOptionGroup("o_StdOptnGp"));
               OrificeOptn.Activates(GetOptionGroup("o_tappOptnGp"));
               OrificeOptn.Activates(GetOptionGroup("o_drainOptnGp"));
               OrificeOptn.Activates(GetInput("duInputO"));
               OrificeOptn.Activates(GetInput("alphadInputO"));
               OrificeOptn.Activates(GetInput("TdcInputO"));
               // This call also passes the BS 1042 drain option, which matches the only condition
               // under which GetSmallDInput reads dr.
               OrificeOptn.Activates(GetInput("drInput"), GetOptionGroup("o_drainOptnGp").GetOption("BS1042Optn"));
               OrificeOptn.Activates(GetIntermediate("d"));

               //Venturi Activation
               Option VenturiOptn = GetOptionGroup("o_MeterTypeOptnGp").GetOption("VenturiOptn");
               // The venturi shares o_StdOptnGp with the orifice, so its std code also reaches
               // IovcCalc_DeltaP for gas with calculated ε.
               VenturiOptn.Activates(GetOptionGroup("o_StdOptnGp"));
               VenturiOptn.Activates(GetOptionGroup("o_v_CdOptnGp"));
               VenturiOptn.Activates(GetInput("duInputV"));
               VenturiOptn.Activates(GetInput("alphadInputV"));
               VenturiOptn.Activates(GetInput("TdcInputV"));
               VenturiOptn.Activates(GetIntermediate("d-throat"));

               //VCone Activation
               Option VConeOptn = GetOptionGroup("o_MeterTypeOptnGp").GetOption("VConeOptn");
               // Only V-Cone activates the 2000/2005 group. DpOutputs still reads stdO for the
               // ISO5167-5 cone and passes 0 for the Wafer-Cone.
               VConeOptn.Activates(GetOptionGroup("o_Std1OptnGp"));
               VConeOptn.Activates(GetOptionGroup("o_c_CdOptnGp"));
               VConeOptn.Activates(GetInput("duInputC"));
               VConeOptn.Activates(GetInput("alphadInputC"));
               VConeOptn.Activates(GetInput("TdcInputC"));
               VConeOptn.Activates(GetIntermediate("d-throat"));

               //WaferCone Activation
               Option WaferConeOptn = GetOptionGroup("o_MeterTypeOptnGp").GetOption("WaferConeOptn");
               WaferConeOptn.Activates(GetOptionGroup("o_c_CdOptnGp"));
               WaferConeOptn.Activates(GetInput("duInputC"));
               WaferConeOptn.Activates(GetInput("alphadInputC"));
               WaferConeOptn.Activates(GetInput("TdcInputC"));
               WaferConeOptn.Activates(GetIntermediate("d-throat"));
               
               //Cone(ISO5167-5) Activation
               Option ConeISO51675Optn = GetOptionGroup("o_MeterTypeOptnGp").GetOption("ConeISO51675Optn");
               ConeISO51675Optn.Activates(GetOptionGroup("o_c_CdOptnGp"));
               ConeISO51675Optn.Activates(GetInput("duInputC"));
               ConeISO51675Optn.Activates(GetInput("alphadInputC"));
               ConeISO51675Optn.Activates(GetInput("TdcInputC"));
               ConeISO51675Optn.Activates(GetIntermediate("d-throat"));

               //Gas Entered activation
               Option GasOptn = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
               // Only the gas option exposes the expansibility choice. With liquid the group stays
               // inactive and GetE1Input returns 1.
               GasOptn.Activates(GetOptionGroup("o_EOptnGp"));

               //Calculated Expansibility factor activation
               Option CalcOptn = GetOptionGroup("o_EOptnGp").GetOption("CalcOptn");
               // Calculated ε needs P1 and k for IovcCalc_DeltaP. User-entered ε needs only
               // EInput.
               CalcOptn.Activates(GetInput("P1Input"));
               CalcOptn.Activates(GetInput("kInput"));

               //User entered Expansibility factor
               Option UserEntOptn1 = GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn");
               UserEntOptn1.Activates(GetInput("EInput"));

               //User entered Discharge coefficient
               Option UserEntOptn2 = GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn");
               // CdInput is activated from both the venturi Cd group and the cone Cd group; these
               // are separate options acting on one input.
               UserEntOptn2.Activates(GetInput("CdInput"));
                 
               //Reynolds number activation
               Option ReynoldOptn = GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn");
               // The venturi and cone Reynolds-number options open the same data-point group, so
               // both meter families share one set of calibration lists.
               ReynoldOptn.Activates(GetOptionGroup("DisCoeffValOptnGp"));
                 
               //User entered Discharge coefficient
               Option UserEntOptn3 = GetOptionGroup("o_c_CdOptnGp").GetOption("UserEntOptn");
               UserEntOptn3.Activates(GetInput("CdInput"));
                 
               //Reynolds number activation
               Option ReynoldOptn2 = GetOptionGroup("o_c_CdOptnGp").GetOption("ReynoldOptn");
               ReynoldOptn2.Activates(GetOptionGroup("DisCoeffValOptnGp"));

               //no. of data points Activation
               Option DataPointOptn = GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn");
               DataPointOptn.Activates(GetInput("RInput"));
               DataPointOptn.Activates(GetInput("CInput"));
                }


          /// <summary>
          /// Fills the nominal diameter, expansion coefficient and calibration temperature from the
          /// O, V or C input set according to the meter type. Every choice other than Orifice and
          /// Venturi, Nozzle included, reads the cone set. The incoming ref values are ignored
          /// because each branch assigns all three.
          /// </summary>
          private void GetInputValues(OptionGroup optionGroup, ref double du, ref double alphad, ref double Tdc)
          {
               if (optionGroup.GetOption("OrificeOptn").BoolValue == true)
               {
                    du = (double)GetInput("duInputO").InputUnit;
                    alphad = (double)GetInput("alphadInputO").InputUnit;
                    Tdc = (double)GetInput("TdcInputO").InputUnit;
               }
               else if (optionGroup.GetOption("VenturiOptn").BoolValue == true)
               {
                    du = (double)GetInput("duInputV").InputUnit;
                    alphad = (double)GetInput("alphadInputV").InputUnit;
                    Tdc = (double)GetInput("TdcInputV").InputUnit;
               }
               else
               {
                    du = (double)GetInput("duInputC").InputUnit;
                    alphad = (double)GetInput("alphadInputC").InputUnit;
                    Tdc = (double)GetInput("TdcInputC").InputUnit;
               }
          }
                 
          /// <summary>
          /// Corrects the element diameter for temperature as du·(1 + αd·(T1 − Tdc)). For an
          /// orifice with a BS 1042 drain hole it also multiplies by 1 + 0.55·(dr/du)². Example: du
          /// 0.05, dr 0.005, αd 1.6e-5, T1 70, Tdc 20 gives 0.05 · 1.0055 · 1.0008 ≈ 0.050315.
          /// </summary>
          private double GetSmallDInput()
          {
               double d1 = 0;
               // dr is read for every meter type but used only in the drain branch.
               double dr = (double)GetInput("drInput").InputUnit;
               double T1 = (double)GetInput("T1Input").InputUnit;
               double du1 = 0, k1 = 0;
               double du = 0, alphad = 0, Tdc = 0;
               OptionGroup meterTypeOptnGp = GetOptionGroup("o_MeterTypeOptnGp");
               GetInputValues(meterTypeOptnGp, ref du, ref alphad, ref Tdc);
               if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn").BoolValue == true)
               {
                     if (GetOptionGroup("o_drainOptnGp").GetOption("BS1042Optn").BoolValue == true)
                    {
                         // If du is 0, IEEE division makes dr/du infinite or NaN, so d comes out
                         // as NaN rather than raising an exception.
                         du1 = 1 + 0.55 * Math.Pow(dr / du, 2);
                    }
                    else
                    {
                         du1 = 1;
                    }
                    k1 = 1 + alphad * (T1 - Tdc);
                    d1 = du * du1 * k1;
               }
               else
               {
                    // Non-orifice meters get only the thermal factor, which is the orifice formula
                    // with the drain factor fixed at 1.
                    d1 = du * (1 + alphad * (T1 - Tdc));
               }
               return d1;
          }

          /// <summary>
          /// Applies the same thermal correction to the pipe bore. With αD 1.2e-5, T1 120 and TDc
          /// 20, a bore of 0.1 becomes 0.1 · 1.0012 = 0.10012.
          /// </summary>
          private double GetCapitalDInput()
          {
               double DuI = (double)GetInput("DuInput").InputUnit;
               double alphaDI = (double)GetInput("alphaDInput").InputUnit;
               double TDcI = (double)GetInput("TDcInput").InputUnit;
               double T1 = (double)GetInput("T1Input").InputUnit;
               double D1 = DuI * (1 + alphaDI * (T1 - TDcI));
               return D1;
          }

           /// <summary>
           /// For the three cone types β is the square root of the open-area fraction, 1 − d²/D²;
           /// for all other types it is d/D. Example: with d 0.08 and D 0.1, a cone gives √0.36 =
           /// 0.6 and an orifice gives 0.8. A cone with d &gt; D yields NaN.
           /// </summary>
           private double GetBetaInput()
          {
               double B1 = 0;
               double d = GetSmallDInput();
               double D = GetCapitalDInput();
               if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("VConeOptn").BoolValue == true
                    ||GetOptionGroup("o_MeterTypeOptnGp").GetOption("WaferConeOptn").BoolValue == true
                    || GetOptionGroup("o_MeterTypeOptnGp").GetOption("ConeISO51675Optn").BoolValue == true)
               {
                    B1 = Math.Sqrt(1 - Math.Pow(d, 2) / Math.Pow(D, 2));
               }
               else
               {
                    B1 = d / D;
               }
               return B1;
          }

          /// <summary>
          /// Passes the mass flow, dynamic viscosity and corrected pipe diameter to
          /// ISO5167Functions.Calc_ReD.
          /// </summary>
          private double GetReDInput()
          {
               double qm = (double)GetInput("qmInput").InputUnit;
               double u1 = (double)GetInput("u1Input").InputUnit;
               double D = GetCapitalDInput();
               double ReD = ISO5167Functions.Calc_ReD(qm, u1, D);
               return ReD;
          }

          /// <summary>
          /// Picks the discharge coefficient by checking the meter type first, then the Cd option
          /// of that meter family. The orifice always uses a standard correlation with β, D,
          /// tapping type and ReD. Venturi and cones can use a user value, interpolation over
          /// calibration points, or a fixed or formula value.
          /// </summary>
          private double GetCdInput()
          {
               double cd = 0;
               double B = GetBetaInput();
               double D = GetCapitalDInput();
               short tappingtype = 0;
               if (GetOptionGroup("o_tappOptnGp").GetOption("FlangeOptn").BoolValue == true)
               {
                    tappingtype = 0;
               }
               else if (GetOptionGroup("o_tappOptnGp").GetOption("D_D2Optn").BoolValue == true)
               {
                    tappingtype = 1;
               }
               else
               {
                    tappingtype = 2;
               }
               double ReD = GetReDInput();
                
               // Both lists are built on every call, even when the chosen branch ignores them.
               // They keep the Multiples order, so index n of each list forms one calibration
               // point.
               List<double> ReDMultiples = new List<double>();
               foreach (Input i in GetInput("RInput").Multiples)
               {
                    ReDMultiples.Add((double)i.InputUnit);
               }
               List<double> CdMultiples = new List<double>();
               foreach (Input i in GetInput("CInput").Multiples)
               {
                    CdMultiples.Add((double)i.InputUnit );
               }
               // If the venturi group has none of its first five options set, the final else gives
               // code 5, the venturi nozzle.
               int classicalventuri = 0;
               if (GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").BoolValue == true)
               {
                    classicalventuri = 0;
               }
               else if (GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn").BoolValue == true)
               {
                    classicalventuri = 1;
               }
               else if (GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn").BoolValue == true)
               {
                    classicalventuri = 2;
               }
               else if (GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn").BoolValue == true)
               {
                    classicalventuri = 3;
               }
               else if (GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn").BoolValue == true)
               {
                    classicalventuri = 4;
               }
               else
               {
                    classicalventuri = 5;
               }

               if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn").BoolValue == true)
               {
                    // The 1991 standard uses Calc_Cs; the 1998 and 2003 choices both go to
                    // Calc_Crhg.
                    if (GetOptionGroup("o_StdOptnGp").GetOption("1991Optn").BoolValue == true)
                    {
                         cd = ISO5167Functions.Calc_Cs(B, D, tappingtype, ReD);
                    }
                    else
                    {
                         cd = ISO5167Functions.Calc_Crhg(B, D, tappingtype, ReD);
                    }
               }
               else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("VenturiOptn").BoolValue == true)
               {
                    if (GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").BoolValue == true)
                    {
                         cd = (double)GetInput("CdInput").InputUnit;
                    }
                    else if (GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn").BoolValue == true)
                    {
                         cd = TransducerInterpolation.LinearInterpolation(ReDMultiples, CdMultiples, ReD);
                    }
                    else
                    {
                         cd = ISO5167Functions.Calc_Cdv(B, classicalventuri);
                    }
               }
               else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("ConeISO51675Optn").BoolValue == true && GetOptionGroup("o_c_CdOptnGp").GetOption("UncalibrateOptn").BoolValue == true)
               {
                    cd = 0.82;
               }
               else if (GetOptionGroup("o_c_CdOptnGp").GetOption("UserEntOptn").BoolValue == true)
               {
                    cd = (double)GetInput("CdInput").InputUnit;
               }
               else
               {
                    cd = TransducerInterpolation.LinearInterpolation(ReDMultiples, CdMultiples, ReD);
               }
               return cd;
          }

           /// <summary>
           /// The value read first is overwritten in both branches. Liquid gives ε = 1. For gas
           /// this returns EInput even when ε is set to calculated, but DpOutputs then uses
           /// IovcCalc_DeltaP, which does not take E1.
           /// </summary>
           private double GetE1Input()
          {
               double E = (double)GetInput("EInput").InputUnit;
               if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue == true)
               {
                    E = 1;
               }
               else
               {
                    E = (double)GetInput("EInput").InputUnit;
               }
               return E;
          }

           /// <summary>
           /// Reads every input and derived value once, encodes the standard, cone standard and
           /// meter type as integers, and picks ICalc_DeltaP or IovcCalc_DeltaP. It returns
           /// results[1,0], results[1,1] and results[0,0] in that order, which DeltapOutput indexes
           /// as 0, 1 and 2.
           /// </summary>
           private double[] DpOutputs()
           {
               double qmO, D1;
               double beta1, E1;
               double P1, rho, k, cd1;  
               int std;               
               int flMeterType;
               int stdO;

               qmO = (double)GetInput("qmInput").InputUnit;
               beta1 = GetBetaInput();
               D1 = GetCapitalDInput();
               E1 = GetE1Input();
               cd1 = GetCdInput();
               P1 = (double)GetInput("P1Input").InputUnit;
               rho = (double)GetInput("rhoInput").InputUnit;
               k = (double)GetInput("kInput").InputUnit;

               if (GetOptionGroup("o_StdOptnGp").GetOption("1991Optn").BoolValue == true)
               {
                    std = 0;
               }
               else if (GetOptionGroup("o_StdOptnGp").GetOption("1998Optn").BoolValue == true)
               {
                    std = 1;
               }
               else
               {
                    std = 2;
               }
               if (GetOptionGroup("o_Std1OptnGp").GetOption("2000Optn").BoolValue == true)
               {
                    stdO = 0;
               }
               else
               {
                    stdO = 1;
               }
               // The final else gives 4 to both Cone (ISO5167-5) and Nozzle.
               if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn").BoolValue == true)
               {
                    flMeterType = 0;
               }
               else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("VenturiOptn").BoolValue == true)
               {
                    flMeterType = 1;
               }
               else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("VConeOptn").BoolValue == true)
               {
                    flMeterType = 2;
               }
               else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("WaferConeOptn").BoolValue == true)
               {
                    flMeterType = 3;
               }
               else
               {
                    flMeterType = 4;
               }

               double EpsD = 0, EpsD1 = 0, differentialpressure = 0;
               
               if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("OrificeOptn").BoolValue == true)
               {
                    // Liquid, or gas with user-entered ε, calls ICalc_DeltaP with E1, where E1 is
                    // 1 for liquid. Gas with calculated ε calls IovcCalc_DeltaP with P1, k, std
                    // and the meter code.
                    if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue == true)
                    {
                         double[,] results = ISO5167Functions.ICalc_DeltaP(qmO, beta1, D1, rho, E1, cd1);
                         EpsD = results[1, 0];
                         EpsD1 = results[1, 1];
                         differentialpressure = results[0, 0];
           
                    }
                    else if (GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn").BoolValue == true)
                    {
                         double[,] results = ISO5167Functions.ICalc_DeltaP(qmO, beta1, D1, rho, E1, cd1);
                         EpsD = results[1, 0];
                         EpsD1 = results[1, 1];
                         differentialpressure = results[0, 0];
                    }
                    else
                    {
                         double[,] results = ISO5167Functions.IovcCalc_DeltaP(qmO, P1, beta1, D1, rho, k, cd1, std, flMeterType);
                         EpsD = results[1, 0];
                         EpsD1 = results[1, 1];
                         differentialpressure = results[0, 0];
                    }
               }
               else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("VenturiOptn").BoolValue == true)
               {
                    if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue == true)
                    {
                         double[,] results = ISO5167Functions.ICalc_DeltaP(qmO, beta1, D1, rho, E1, cd1);
                         EpsD = results[1, 0];
                         EpsD1 = results[1, 1];
                         differentialpressure = results[0, 0];
                    }
                    else if (GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn").BoolValue == true)
                    {
                         double[,] results = ISO5167Functions.ICalc_DeltaP(qmO, beta1, D1, rho, E1, cd1);
                         EpsD = results[1, 0];
                         EpsD1 = results[1, 1];
                         differentialpressure = results[0, 0];
                    }
                    else
                    {
                         double[,] results = ISO5167Functions.IovcCalc_DeltaP(qmO, P1, beta1, D1, rho, k, cd1, std, flMeterType);
                         EpsD = results[1, 0];
                         EpsD1 = results[1, 1];
                         differentialpressure = results[0, 0];
                    }
               }
               else
               {
                    // Cone and nozzle meters first take the ICalc_DeltaP result. For gas with
                    // calculated ε this is overwritten for V-Cone and the ISO5167-5 cone, which
                    // use stdO, and for Wafer-Cone, which uses standard code 0. A gas nozzle keeps
                    // the ICalc_DeltaP result, computed with the EInput value.
                    double[,] results = ISO5167Functions.ICalc_DeltaP(qmO, beta1, D1, rho, E1, cd1);
                    EpsD = results[1, 0];
                    EpsD1 = results[1, 1];
                    differentialpressure = results[0, 0];
                    if (!(GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue == true || GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn").BoolValue == true))
                    {
                         if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("VConeOptn").BoolValue == true
                              || GetOptionGroup("o_MeterTypeOptnGp").GetOption("ConeISO51675Optn").BoolValue == true)
                         {
                              double[,] results1 = ISO5167Functions.IovcCalc_DeltaP(qmO, P1, beta1, D1, rho, k, cd1, stdO, flMeterType);
                              EpsD = results1[1, 0];
                              EpsD1 = results1[1, 1];
                              differentialpressure = results1[0, 0];
                         }
                         else if (GetOptionGroup("o_MeterTypeOptnGp").GetOption("WaferConeOptn").BoolValue == true)
                         {
                              double[,] results2 = ISO5167Functions.IovcCalc_DeltaP(qmO, P1, beta1, D1, rho, k, cd1, 0, flMeterType);
                              EpsD = results2[1, 0];
                              EpsD1 = results2[1, 1];
                              differentialpressure = results2[0, 0];
                         }  
                    }
               }
               return new double[] { EpsD, EpsD1, differentialpressure};
           }

           /// <summary>
           /// Recomputes the whole DpOutputs array on each call and returns one element: 0 and 1
           /// are the two results[1,·] values and 2 is the differential pressure. Any other index
           /// throws IndexOutOfRangeException.
           /// </summary>
           private double DeltapOutput(int i)
           {
               return DpOutputs()[i];

           }

     }
}
