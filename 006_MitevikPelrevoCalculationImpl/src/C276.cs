/*
 * Computes cone-meter mass flow rate per ISO 5167-5 for a gas or a liquid, as a Calculation
 * subclass whose Init overrides declare option groups, inputs, intermediates, one output and
 * activation links. Every intermediate and the output are delegates that recompute from current
 * inputs: MFOutputs builds the corrected geometry array and O_C_Cd builds the discharge
 * coefficient, flow and Reynolds number array. O_C_Cd reads the "d", "D", "beta" and "E1"
 * intermediates, so each qm evaluation reruns the geometry chain. For a gas with downstream
 * temperature, the upstream temperature is found iteratively in Calc_T1_Rf; density may be
 * referred upstream through C150.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Option group, input and intermediate keys are plain strings shared between the Init methods
    /// and the calculation methods, so renaming a key in one place needs the same change everywhere
    /// it is looked up.
    /// </summary>
    public class C276 : Calculation
    {
        #region Constants

        public const string CalcTitle = "ISO 5167-5 Cone Meter Mass Flow Calculation";
        public const string CalcCRef = "C276";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "10/04/2017";

        #endregion

        C261 c261 = new C261();
        C262 c262 = new C262();
        C272 c272 = new C272();
        C273 c273 = new C273();
        C274 c274 = new C274();

        public C276()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes the CalcLastModified string parse day-first, whatever the
            // machine's culture.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB"));
        }

        #region Optionss

        /// <summary>
        /// Option keys such as "UserEntOptn" and "CalcOptn" repeat across groups, so lookups always
        /// go through GetOptionGroup first; the group keys here are the ones the activation and
        /// calculation methods query.
        /// </summary>
        protected override void InitOptionGroups()
        {
            var fluidOption = AddOptionGroup(OptionGroupType.Radio, "o_flOptnGp", "Fluid", true);
            // The same handler is attached to both fluid options, so whichever one changes, the
            // label is recomputed from the current GasOptn state.
            fluidOption.AddNamedOption("GasOptn", "Gas", true).PropertyChanged += FluidOption_PropertyChanged;
            fluidOption.AddNamedOption("LiquidOptn", "Liquid").PropertyChanged += FluidOption_PropertyChanged;

            var cdOptions = AddOptionGroup(OptionGroupType.Radio, "o_c_CdOptnGp", "Discharge coefficient", true);
            cdOptions.AddNamedOption("UserEntOptn", "User entered", true);
            cdOptions.AddNamedOption("ReynoldOptn", "Variable with Reynold's number");
            cdOptions.AddNamedOption("UncalibrateOptn", "Uncalibrated");


            // Integer group whose default of 5 sets the number of calibration points; it only
            // becomes active under the Reynolds-number discharge coefficient option.
            var disCoeffOption = AddOptionGroup(OptionGroupType.Integer, "DisCoeffValOptnGp", "Discharge coefficient calibration value ", false);
            disCoeffOption.AddNamedOption("nOptn", "No. of data points", 5);

            var eOptions = AddOptionGroup(OptionGroupType.Radio, "o_EOptnGp", "Expansibility factor", false);
            eOptions.AddNamedOption("UserEntOptn", "User entered");
            eOptions.AddNamedOption("CalcOptn", "Calculated", true);

            var tempOptions = AddOptionGroup(OptionGroupType.Radio, "o_TempOptnGp", "Temperature", false);
            tempOptions.AddNamedOption("UpstrmOptn", "Upstream", true);
            tempOptions.AddNamedOption("DownstrmOptn", "Downstream");

            var t_RefOptions = AddOptionGroup(OptionGroupType.Radio, "o_T_RefOptnGp", "Temperature referral", false);
            t_RefOptions.AddNamedOption("IsentropicOptn", "Isentropic", true);
            t_RefOptions.AddNamedOption("IsenthaOptn", "Isenthalpic");

            var jtOptions = AddOptionGroup(OptionGroupType.Radio, "o_JTOptnGp", "Joule Thomson coefficient", false);
            jtOptions.AddNamedOption("UserEntOptn", "User entered", true);
            jtOptions.AddNamedOption("CalcOptn", "Calculated");

            var densityOptions = AddOptionGroup(OptionGroupType.Radio, "o_DenOptnGp", "Density referral", false);
            densityOptions.AddNamedOption("UpstrmOptn", "Upstream", true);
            densityOptions.AddNamedOption("DownstrmOptn", "Downstream");

            var methodOption = AddOptionGroup(OptionGroupType.Radio, "MethOptnGp", "Method", false);
            methodOption.AddNamedOption("IsenOptn", "Isentropic", true);
            methodOption.AddNamedOption("IsenthaOptn", "Isenthalpic");
        }

        /// <summary>
        /// Relabels the shared density input so one key, "rhoInput", serves as line density for gas
        /// and liquid density for liquid.
        /// </summary>
        private void FluidOption_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var rhoInput = GetInput("rhoInput");
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
                rhoInput.Name = "Line density (p)";
            else
                rhoInput.Name = "Liquid density (p)";
        }






        #endregion

        #region Inputs

        /// <summary>
        /// The first eight inputs are flagged required; the rest are optional and shown only when
        /// InitActivations enables them. Temperature inputs default to 20 in Celsius.
        /// </summary>
        protected override void InitInputs()
        {
            //required

            AddInput("Pipe data", "DuInput", "Pipe diameter (D)", 0, true, new UTLength());
            AddInput("Pipe data", "alphaDInput", "Pipe temperature coefficient (αD)", 0, true, new UTPerTemperature());
            AddInput("Pipe data", "TDcInput", "Pipe calibration temperature (TDc)", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Flow element data", "duInput", "Cone diameter (d)", 0, true, new UTLength());
            AddInput("Flow element data", "alphadInput", "Cone temperature coefficient (αd)", 0, true, new UTPerTemperature());
            AddInput("Flow element data", "TdcInput", "Cone calibration temperature (Tdc)", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Process data", "deltaPInput", "Differential pressure (Δp)", 0, true, new UTPressure(), PressureUnits.inH2O);
            AddInput("Process data", "u1Input", "Dynamic viscosity (µ₁)", 0, true, new UTViscosity(), ViscosityUnits.Pas);


            AddInput("Process data", "T1Input", "Upstream temperature (T₁)", 20, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Process data", "T3Input", "Downstream temperature (T3)", 20, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Process data", "uJTInput", "Joule Thomson coefficient (µJT)", 0, false, new UTTemperaturePerPressure());
            AddInput("Process data", "P1Input", "Upstream pressure (P₁)", 0, false, new UTPressure(), PressureUnits.kPa);
            AddInput("Process data", "kInput", "Isentropic exponent (k)", 0, false, new UTScalar());
            AddInput("Process data", "rhoInput", "Line density (p₁)", 0, false, new UTDensity());
            AddInput("Process data", "rhoDInput", "Downstream density (pd)", 0, false, new UTDensity());
            AddInput("Process data", "E1Input", "Expansibility factor (ε₁)", 0, false, new UTScalar());
            AddInput("Process data", "Z1Input", "Upstream compressibility (Z1)", 0, false, new UTScalar());
            AddInput("Process data", "Z3Input", "Downstream compressibility (Z3)", 0, false, new UTScalar());


            // RInput and CInput take multiple values named by index; O_C_Cd reads them as two
            // parallel lists of certified Reynolds numbers and discharge coefficients.
            AddInput("Discharge coeffficient", "CdInput", "Cd ", 0, false, new UTScalar());
            AddInput("Certified Reynold's number", "RInput", "R", 0, false, new UTFactor());
            GetInput("RInput").UseIndexForMultipleName = true;            
            AddInput("Certified discharge coefficient", "CInput", "C", 0, false, new UTFactor());
            GetInput("CInput").UseIndexForMultipleName = true;
        }



        #endregion

        #region Constants

        protected override void InitConstants() 
        {

        }

        #endregion

        #region Intermediates

        /// <summary>
        /// The orderOutput indices follow the array layout from MFOutputs and Calc_T1_Rf: 0 T1, 1
        /// cone diameter, 2 pressure loss, 3 pipe diameter, 4 µJT, 5 beta.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Intermediates", "T1", "Upstream temperature (T₁)", () => orderOutput(0), false, new UTTemperature());
            AddIntermediate("Intermediates", "d", "Corrected cone diameter (d)", () => orderOutput(1), false, new UTLength());
            // "d" and "d-throat" return the same value at index 1; activation decides which label
            // shows, "d-throat" under upstream temperature and "d" for liquid or downstream
            // temperature.
            AddIntermediate("Intermediates", "d-throat", "Corrected throat diameter (d)", () => orderOutput(1), false, new UTLength());
            AddIntermediate("Intermediates", "D", "Corrected pipe diameter (D)", () => orderOutput(3), true, new UTLength());
            AddIntermediate("Intermediates", "beta", "Beta ratio (β)", () => orderOutput(5), true, new UTScalar());
            AddIntermediate("Intermediates", "deltaW", "Pressure loss (Δw)", () => orderOutput(2), true, new UTPressure());

            AddIntermediate("Intermediates", "uJT", "Joule-Thomson coefficient (µJT)", () => orderOutput(4), false, new UTTemperaturePerPressure());

            // Density goes through GetRhoInput, so it becomes the upstream-referred value when gas
            // density is entered downstream.
            AddIntermediate("Intermediates", "rho", "Density (p1)", GetRhoInput, false, new UTDensity());

            AddIntermediate("Intermediates", "E1", "Expansibility factor (ε₁)", E1Output, true, new UTScalar());


            // Cd and ReD index into the three-element O_C_Cd result [cd, qm, red].
            AddIntermediate("Intermediates", "Cd", "Discharge coefficient (Cd)", () => o_c_CdOutput(0), true, new UTScalar());
            AddIntermediate("Intermediates", "ReD", "Reynold's number (ReD)", () => o_c_CdOutput(2), true, new UTScalar());

        }

        #endregion

        #region Outputs

        protected override void InitOutputs()
        {
            // The mass flow output is index 1 of O_C_Cd, so computing it also recomputes Cd and
            // ReD.
            AddOutput("Output", "qm", "Mass flowrate (qm)", () => o_c_CdOutput(1), true, new UTMassPerTime());
        }


        #endregion

        #region Activation

        /// <summary>
        /// Each call links an option to the input, intermediate or option group it enables; the
        /// calls with extra arguments tie the link to further options in other groups as well.
        /// </summary>
        protected override void InitActivations()
        {
            Option option = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
            option.Activates(GetInput("P1Input"));
            option.Activates(GetInput("kInput"), GetOptionGroup("MethOptnGp").GetOption("IsenOptn"));
            option.Activates(GetInput("kInput"), GetOptionGroup("o_EOptnGp").GetOption("CalcOptn"));
            option.Activates(GetInput("kInput"), GetOptionGroup("o_T_RefOptnGp").GetOption("IsentropicOptn"));
            option.Activates(GetInput("rhoInput"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"));
            option.Activates(GetInput("rhoDInput"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"));
            option.Activates(GetOptionGroup("o_EOptnGp"));
            option.Activates(GetOptionGroup("o_TempOptnGp"));
            option.Activates(GetOptionGroup("o_T_RefOptnGp"), GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"));
            option.Activates(GetOptionGroup("o_JTOptnGp"), new List<Option> { GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"), GetOptionGroup("o_T_RefOptnGp").GetOption("IsenthaOptn") });
            option.Activates(GetOptionGroup("o_DenOptnGp"));
            option.Activates(GetOptionGroup("MethOptnGp"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"));

            // Liquid always uses an entered upstream temperature and density, so T1Input is
            // enabled here regardless of the temperature group.
            Option option2 = GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn");
            option2.Activates(GetInput("rhoInput"));
            option2.Activates(GetInput("T1Input"));
            option2.Activates(GetIntermediate("d"));

            Option option5 = GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn");
            option5.Activates(GetInput("T1Input"));
            option5.Activates(GetIntermediate("d-throat"));

            // Downstream temperature exposes the derived T1 and the corrected cone diameter, and
            // shows µJT only under isenthalpic referral.
            Option option6 = GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn");
            option6.Activates(GetInput("T3Input"));
            option6.Activates(GetIntermediate("T1"));
            option6.Activates(GetIntermediate("d"));
            option6.Activates(GetIntermediate("uJT"), GetOptionGroup("o_T_RefOptnGp").GetOption("IsenthaOptn"));

            GetOptionGroup("o_T_RefOptnGp").GetOption("IsenthaOptn")
                .Activates(GetInput("uJTInput"), GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn"));

            GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn").Activates(GetInput("E1Input"));

            // Only the user-entered Cd needs CdInput; the Reynolds option instead enables the
            // point-count group, which in turn enables the R and C lists.
            GetOptionGroup("o_c_CdOptnGp").GetOption("UserEntOptn").Activates(GetInput("CdInput"));
            GetOptionGroup("o_c_CdOptnGp").GetOption("ReynoldOptn").Activates(GetOptionGroup("DisCoeffValOptnGp"));
            var option9 = GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn");
            option9.Activates(GetInput("RInput"));
            option9.Activates(GetInput("CInput"));

            // The isenthalpic density method needs both compressibilities and the downstream
            // temperature for C150.UpstreamDensityCalculation.
            var option7 = GetOptionGroup("MethOptnGp").GetOption("IsenthaOptn");
            option7.Activates(GetInput("Z1Input"));
            option7.Activates(GetInput("Z3Input"));
            option7.Activates(GetInput("T3Input"),
                GetOptionGroup("MethOptnGp").GetOption("IsenthaOptn"));

            GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn").Activates(GetIntermediate("rho"));
        }

       


        #endregion

        #region Calculation methods

        /// <summary>
        /// Returns the geometry array in the layout documented for the intermediates. It holds the
        /// iterative Calc_T1_Rf result for a gas with downstream temperature, or a closed-form
        /// result built from the entered T1 otherwise.
        /// </summary>
        private double[] MFOutputs()
        { 
            // table extracted for inputs
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            double P1 = (double)GetInput("P1Input").InputUnit;
            double du = (double)GetInput("duInput").InputUnit;
            double DU = (double)GetInput("DuInput").InputUnit;
            double tdc = (double)GetInput("TdcInput").InputUnit;
            double tDC = (double)GetInput("TDcInput").InputUnit;
            double t3 = (double)GetInput("T3Input").InputUnit;
            double alphad = (double)GetInput("alphadInput").InputUnit;
            double alphaD = (double)GetInput("alphaDInput").InputUnit;
            double k = (double)GetInput("kInput").InputUnit;
            double t1 = (double)GetInput("T1Input").InputUnit;

            // otRef selects the branch inside Calc_T1_Rf: 0 uses the isentropic relation with k, 1
            // uses the Joule-Thomson relation with µJT.
            int otRef = 0;
            if (GetOptionGroup("o_T_RefOptnGp").GetOption("IsentropicOptn").BoolValue)
            {
                otRef = 0;
            }
            else
            {
                otRef = 1;
            }
            // µJT is read or computed before the branch choice, so Calc_Ujt runs even when the
            // downstream iteration is not used.
            double ujt = UjtInput();

            double[] result1 = new double[1];
            double delatW = 0;
            // The iterative path runs only when gas and downstream temperature are both selected;
            // the next block covers upstream temperature and every liquid case.
            if (GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue)
            {
                if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
                {
                    result1 = Calc_T1_Rf(deltaP, P1, du, DU, tdc, tDC, t3, alphad, alphaD, ujt, k, otRef);
                }
            }
            if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
            {
                t1 = (double)GetInput("T1Input").InputUnit;
            }

            // Here the entered T1 is taken as the upstream temperature directly, so no iteration
            // is needed. Index 4 is set to NaN because µJT plays no part in this path.
            if (GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").BoolValue
                || GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
            {
                //Both are up
                double du2 = 0;
                double DU2 = 0;
                double beta = 0;
                // Linear thermal expansion from calibration temperature: for example d = 0.1 with
                // αd = 1.2e-5 and t1 − tdc = 30 gives 0.1 × 1.00036 = 0.100036.
                du2 = du * (1 + (alphad * (t1 - tdc)));
                DU2 = DU * (1 + (alphaD * (t1 - tDC)));
                // Cone beta is sqrt(1 − d²/D²): d = 0.1, D = 0.2 gives sqrt(0.75) ≈ 0.866.
                beta = Math.Sqrt(1-((Math.Pow(du2,2))/(Math.Pow(DU2,2))));
                // With β ≈ 0.866 the factor is 1.09 − 0.704 ≈ 0.386, so the pressure loss is about
                // 0.386 Δp.
                delatW = (1.09 - (0.813 * beta)) * deltaP;
                result1 = new double[]
                {
                    t1,du2,delatW,DU2,double.NaN,beta
                };
            }
            return result1;
            
        }

        /// <summary>
        /// Each call reruns the whole MFOutputs chain, including any iteration, instead of caching
        /// the array.
        /// </summary>
        private double orderOutput(int i)
        {
            return MFOutputs()[i];
        }

        

        /// <summary>
        /// Returns upstream density. It passes rhoInput through for liquid or upstream gas density,
        /// and for downstream gas density it refers rhoD upstream through one of two C150 overloads
        /// chosen by the method group.
        /// </summary>
        private double GetRhoInput()
        { 
            double rho = (double)GetInput("rhoInput").InputUnit;

            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {
                if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
                    rho = (double)GetInput("rhoInput").InputUnit;
                else
                {
                    double rhoD = (double)GetInput("rhoDInput").InputUnit;
                    double p1 = (double)GetInput("P1Input").InputUnit;
                    double deltaP = (double)GetInput("deltaPInput").InputUnit;

                    if (GetOptionGroup("MethOptnGp").GetOption("IsenOptn").BoolValue)
                    {
                        double k = (double)GetInput("kInput").InputUnit;
                        // The isentropic overload receives the reciprocal of the isentropic
                        // exponent, not k itself.
                        double nk = 1 / k;
                       
                         rho= C150.UpstreamDensityCalculation(rhoD, p1, deltaP, nk);
                    }
                    else
                    {
                        double t3 = (double)GetInput("T3Input").InputUnit;
                        // T1 comes from the intermediate, which for downstream temperature is the
                        // converged Calc_T1_Rf value.
                        double t1 = (double)GetIntermediate("T1").OutputUnit;
                        double z3 = (double)GetInput("Z3Input").InputUnit;
                        double z1 = (double)GetInput("Z1Input").InputUnit;

                        rho = C150.UpstreamDensityCalculation(rhoD, p1, deltaP, t1, t3, z1, z3);

                    }
                }

            }
            else
                rho = (double)GetInput("rhoInput").InputUnit;
            return rho;
        }

        /// <summary>
        /// Returns the entered µJT under the user-entered option; otherwise it computes µJT from
        /// upstream pressure and downstream temperature.
        /// </summary>
        private double UjtInput()
        {
            double ujt = (double)GetInput("uJTInput").InputUnit;
            double p1 = (double)GetInput("P1Input").InputUnit;
            double t3 = (double)GetInput("T3Input").InputUnit;

            if (!GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn").BoolValue)
            {
                ujt = ISO5167Functions.Calc_Ujt(p1, t3);
            }
            return ujt;
        }


        /// <summary>
        /// Liquids are treated as incompressible with expansibility 1; for gas it is either
        /// calculated from k, Δp, P1 and beta or taken from E1Input.
        /// </summary>
        private double E1Output()
        {
            double e1 = 0;
            double kk = (double)GetInput("kInput").InputUnit;
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            double P1 = (double)GetInput("P1Input").InputUnit;
            // Reading the beta intermediate triggers a full MFOutputs recomputation.
            double beta = (double)GetIntermediate("beta").OutputUnit;

            if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
                e1 = 1;
            else if (GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").BoolValue)
                e1 = ISO5167Functions.Calc_Eoc(kk, deltaP, P1, beta, 0);
            else
                e1 = (double)GetInput("E1Input").InputUnit;

            return e1;
        }


        /// <summary>
        /// Returns [cd, qm, red]. The user-entered and uncalibrated branches compute qm from a
        /// fixed Cd and then ReD from qm; the Reynolds branch lets IcCalc_Qm2 solve Cd, qm and ReD
        /// together from the certified points.
        /// </summary>
        private double[] O_C_Cd()
        {
            double cd = (double)GetInput("CdInput").InputUnit;
            double DU24 = (double)GetIntermediate("d").OutputUnit;
            double Du = (double)GetIntermediate("D").OutputUnit;
            double beta = (double)GetIntermediate("beta").OutputUnit;
            double E1 = (double)GetIntermediate("E1").OutputUnit;
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            double u1 = (double)GetInput("u1Input").InputUnit;
            double DU = (double)GetInput("DuInput").InputUnit;
            double rho = GetRhoInput();
            double[] result = new double[1];
            double[] t = new double[1];

            double qm = 0;
            double red = 0;

            if (GetOptionGroup("o_c_CdOptnGp").GetOption("UserEntOptn").BoolValue)
            {
               


                qm = ISO5167Functions.Calc_Qm(cd, beta, E1, Du, deltaP, rho);
                red = ISO5167Functions.Calc_ReD(qm, u1, Du);
                result = new double[] { cd, qm, red };



            }
            else if (GetOptionGroup("o_c_CdOptnGp").GetOption("ReynoldOptn").BoolValue)
            {
                // The R and C multiples are copied in their input order, so the nth Reynolds
                // number pairs with the nth coefficient.
                var RMultiple = GetInput("RInput").Multiples;
                List<double> R1 = new List<double>();
                foreach (var item in RMultiple)
                {
                    R1.Add((double)item.InputUnit);
                }
                var R = R1;
                
                var CMultiple = GetInput("CInput").Multiples;
                List<double> C1 = new List<double>();
                foreach (var item in CMultiple)
                {
                    C1.Add((double)item.InputUnit);
                }
                var C = C1;

                // Of the array returned by IcCalc_Qm2, only indices 0 (qm), 1 (Cd) and 7 (ReD) are
                // used here.
                t = ISO5167Functions.IcCalc_Qm2(deltaP, DU24, Du, rho, u1, E1, beta, R, C);

                cd = t[1];
                qm = t[0];
                red = t[7];
                
                result = new double[] { cd, qm, red };

            }
            else
            {
                // Without calibration, a constant discharge coefficient of 0.82 is used.
                cd = 0.82;
                qm = ISO5167Functions.Calc_Qm(cd, beta, E1, Du, deltaP, rho);
                red = ISO5167Functions.Calc_ReD(qm, u1, Du);
               

                result = new double[] { cd, qm, red };
            }
            return result;
        }

        /// <summary>
        /// Recomputes O_C_Cd on every call, so Cd, qm and ReD each repeat the full chain.
        /// </summary>
        private double o_c_CdOutput(int i)
        {
            return O_C_Cd()[i];
        }

        /// <summary>
        /// Fixed-point iteration for the upstream temperature. Each pass corrects both diameters at
        /// the current T1 estimate, recomputes beta and pressure loss, then derives a new T1 from
        /// T3 and that loss. Corrected diameter, loss and T1 depend on one another, so they are
        /// solved together.
        /// </summary>
        private static double[] Calc_T1_Rf(double deltaP, double P1, double du, double Du, double tdc, double tDC, double t3, double alphad, double alphaD, double ujt, double k, int otRef)
        {
     
            int i = 1;
            // The convergence check starts against t3 while t1 is seeded with 273.15, so the first
            // pass runs unless t3 equals that seed.
            double converged = t3;
            double t1 = 273.15;
            double d = 0;
            double DU = 0;
            double beta = 0;
            double DelatW = 0;

            // Stops when the relative change between passes is at most 1e-9, or after the counter
            // reaches 1000, which allows at most 999 passes.
            while (Math.Abs((t1 - converged) / converged) > Math.Pow(10, -9) && i < 1000)
            {
                converged = t1;
                d = du * (1 + (alphad * (t1 - tdc)));
                DU = Du * (1 + (alphaD * (t1 - tDC)));
                beta = Math.Sqrt(1 - (Math.Pow((d / DU), 2)));
                DelatW = ((1.09 - (0.813 * beta)) * deltaP);
                if (otRef == 1)
                {

                    // The isenthalpic branch drops the temperature across the pressure loss using
                    // the supplied Joule-Thomson coefficient.
                    t1 = ISO5167Functions.CalcT1jt(t3, DelatW, ujt);
                }
                else
                {
                 
                    // The isentropic branch uses upstream pressure and k instead of µJT.
                    t1 = ISO5167Functions.CalcT1(t3, P1, DelatW, k);
                }
                i = i + 1;
            }
            // Unlike the closed-form path, index 4 here carries the µJT that was passed in, so the
            // "uJT" intermediate shows a value under downstream temperature.
            double[] result = new double[] { t1, d, DelatW, DU, ujt, beta };
            return result;


        }

      

        


        #endregion
    }


}
