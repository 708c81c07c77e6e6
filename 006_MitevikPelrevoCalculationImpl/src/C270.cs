/*
 * Computes an orifice-plate mass flow rate and its intermediate values, with the choice of
 * formulas driven by radio options. The Init overrides register option groups, inputs,
 * intermediates, the single output and the rules that link options to the inputs and groups they
 * switch on. Every intermediate and the output is a lambda that calls orderQmOutputs with a slot
 * index, so each read reruns CalculateQmOutputs in full and picks one element of its 11-slot
 * result. CalculateQmOutputs turns options into integer codes and sends the inputs to one of the
 * ISO5167Functions solvers or to the two local iterative helpers. The private getters supply the
 * density and the temperature-corrected diameters, beta and expansibility.
 */
using System;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Option group, input and intermediate ids registered in the Init overrides are looked up
    /// again by exact string in the calculation methods, so a renamed id must be changed everywhere
    /// it is looked up.
    /// </summary>
    public class C270 : Mitevik.Pelrevo.Calculation.Calculation
    {
        /// <summary>
        /// These constants are copied into the base class properties by the constructor.
        /// </summary>
        public const string CalcTitle = "ISO 5167 Orifice Mass Flow Calculation";
        public const string CalcCRef = "C270";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "22/07/2013";

        /// <summary>
        /// When true, the Cd, e1, d and D values come from the BL302 inputs and the local
        /// HasIntermediate helpers run instead of the matching ISO5167Functions solvers. Nothing in
        /// this class sets the field, so it stays false unless outside code sets it.
        /// </summary>
        public bool HasIntermediate;

        public C270()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes the parse read the string day first. An unparsable string
            // throws from the constructor.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
            // Standard Version
            OptionGroup StdOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_StdOptnGp", "Standard version", true);
            // CalculateQmOutputs maps these options to std 0, 1 and 2. GetDeltaW and GetE1Output
            // test only 2003Optn, so 1991 and 1998 share the same formulas there.
            StdOptnGp.AddNamedOption("1991Optn", "1991", true);
            StdOptnGp.AddNamedOption("1998Optn", "1998", false);
            StdOptnGp.AddNamedOption("2003Optn", "2003", false);

            // Tapping Type 
            OptionGroup sTappingOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_tappOptnGp", "Tapping type", true);
            // These options map to tap 0, 1 and 2 in CalculateQmOutputs. Any state other than
            // flange or D/D2 falls through to 2.
            sTappingOptnGp.AddNamedOption("FlangeOptn", "Flange", true);
            sTappingOptnGp.AddNamedOption("D_D2Optn", "D / D2", false);
            sTappingOptnGp.AddNamedOption("CornerOptn", "Corner", false);

            // Drain Hole
            OptionGroup drainOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_drainOptnGp", "Drain hole", true);
            // None maps to drain 0 and BS 1042 to 1. BS 1042 also makes GetSmallDInput enlarge the
            // orifice diameter by the drain-hole term.
            drainOptnGp.AddNamedOption("NoneOptn", "None", true);
            drainOptnGp.AddNamedOption("BS1042Optn", "BS 1042", false);

            // Fluid
            OptionGroup flOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_flOptnGp", "Fluid", true);
            // The same handler is attached to both fluid options, so the rhoInput label follows
            // whichever one is set when either option raises a property change.
            Option gasoptn = flOptnGp.AddNamedOption("GasOptn", "Gas", true);
            gasoptn.PropertyChanged += FluidOption_PropertyChanged;
            Option liquidoptn = flOptnGp.AddNamedOption("LiquidOptn", "Liquid", false);
            liquidoptn.PropertyChanged += FluidOption_PropertyChanged;

            // Expansibility factor
            OptionGroup EOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_EOptnGp", "Expansibility factor", false);
            // The ids UserEntOptn and CalcOptn are reused in the Joule-Thomson group. Lookups go
            // through GetOptionGroup first, so each pair stays distinct.
            EOptnGp.AddNamedOption("UserEntOptn", "User entered", false);
            EOptnGp.AddNamedOption("CalcOptn", "Calculated", true);

            // Temperature
            OptionGroup TempOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_TempOptnGp", "Temperature", false);
            // Choosing downstream here is the test CalculateQmOutputs uses to pick the iterative
            // solvers. Upstream uses direct thermal corrections at T1 instead.
            TempOptnGp.AddNamedOption("UpstrmOptn", "Upstream (P1)", true);
            TempOptnGp.AddNamedOption("DownstrmOptn", "Downstream (P3)", false);

            // Isentropic maps to oTRef 0 and isenthalpic to oTRef 1. The oTRef code is passed only
            // to the downstream-temperature solvers.
            OptionGroup Trefoptn = AddOptionGroup(OptionGroupType.Radio, "o_T_ROptnGp", "Temperature referral", false);
            Option TrefIooptn = Trefoptn.AddNamedOption("IsenOptn", "Isentropic", true);
            Option TrefIthoptn = Trefoptn.AddNamedOption("IsenthaOptn", "Isenthalpic", false);

            // Joule-Thomson Coefficient
            OptionGroup JToptnGp = AddOptionGroup(OptionGroupType.Radio, "o_JTOptnGp", "Joule-Thomson Coefficient", false);
            JToptnGp.AddNamedOption("UserEntOptn", "User entered", true);
            JToptnGp.AddNamedOption("CalcOptn", "Calculated", false);

            // Density 
            OptionGroup DenOptnGp = AddOptionGroup(OptionGroupType.Radio, "o_DenOptnGp", "Density", false);
            // With upstream density, rhoInput is used as it is. With downstream density, rhoDInput
            // is referred to upstream conditions by GetRhoInput or by the selected solver.
            DenOptnGp.AddNamedOption("UpstrmOptn", "Upstream (P1)", true);
            DenOptnGp.AddNamedOption("DownstrmOptn", "Downstream (P2)", false);

            // This group id has no o_ prefix, and every lookup spells it exactly as
            // DenRefMethOptnGp.
            OptionGroup DenRefOptn = AddOptionGroup(OptionGroupType.Radio, "DenRefMethOptnGp", "Density referral", false);
            Option DenRefIooptn = DenRefOptn.AddNamedOption("IsenOptn", "Isentropic", true);
            Option DenRefIthoptn = DenRefOptn.AddNamedOption("IsenthaOptn", "Isenthalpic", false);
        }

        /// <summary>
        /// The handler reads the current GasOptn state rather than the sender, so the label is
        /// correct whichever option fired. It needs rhoInput to be registered already.
        /// </summary>
        private void FluidOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Input rhoInput = GetInput("rhoInput");
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {
                rhoInput.Name = "Line density (p)";
            }
            else
            {
                rhoInput.Name = "Liquid density (p)";
            }
        }

        /// <summary>
        /// Each call passes group, id, label, default value, a flag, unit type and default unit.
        /// Inputs flagged false are the ones InitActivations switches on through options, except
        /// the four BL302 inputs, which nothing here activates.
        /// </summary>
        protected override void InitInputs()
        {
            // Pipe Data Inputs
            AddInput("Pipe data", "DuInput", "Pipe diameter (D)", 0d, true, new UTLength(), LengthUnits.mm);
            AddInput("Pipe data", "alphaDInput", "Pipe temperature coefficient (αD)", 0d, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            // Calibration temperatures default to 20 °C. The thermal corrections scale by (T1 −
            // calibration temperature), so at these defaults a T1 of 20 °C leaves the diameters
            // unchanged.
            AddInput("Pipe data", "TDcInput", "Pipe calibration temperature (TDc)", 20d, true, new UTTemperature(), TemperatureUnits.Celcius);

            // Flow Element Data Inputs
            AddInput("Flow element data", "duInput", "Orifice diameter (d)", 0d, true, new UTLength(), LengthUnits.mm);
            AddInput("Flow element data", "alphadInput", "Orifice temperature coefficient (αd)", 0d, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Flow element data", "TdcInput", "Orifice calibration temperature (Tdc)", 20d, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Flow element data", "drInput", "Drain hole diameter (dr)", 0d, false, new UTLength(), LengthUnits.mm);

            // Process Data Inputs
            AddInput("Process data", "deltaPInput", "Differential pressure (Δp)", 0d, true, new UTPressure(), PressureUnits.mbar);
            AddInput("Process data", "u1Input", "Dynamic viscosity (µ₁)", 0d, true, new UTViscosity(), ViscosityUnits.cP);
            AddInput("Process data", "T1Input", "Upstream temperature (T₁)", 20d, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Process data", "T3Input", "Downstream temperature (T3)", 20d, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Process data", "uJTInput", "Joule Thomson coefficient (µJT)", 0d, false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.CpermmHg);
            AddInput("Process data", "P1Input", "Upstream pressure (P₁)", 0d, false, new UTPressure(), PressureUnits.Pa);
            AddInput("Process data", "rhoInput", "Line density (p)", 0d, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "rhoDInput", "Downstream density (pd)", 0d, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "EInput", "Expansibility factor (ε)", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "kInput", "Isentropic exponent (k)", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "Z1Input", "Upstream compressibility (Z1)", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "Z3Input", "Downstream Compressibility (Z3)", 0d, false, new UTScalar(), ScalarUnits.Scalar);

            // If has Intermediate
            AddInput("Flow Element Data", "BL302Cd", "cd", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Flow Element Data", "BL302E1", "e1", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Flow Element Data", "BL302d", "d", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Flow Element Data", "BL302D", "D", 0d, false, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitConstants()
        {
            // None
        }

        /// <summary>
        /// Each lambda is evaluated lazily and recomputes the whole calculation, so reading all ten
        /// intermediates and the output runs CalculateQmOutputs eleven times. Indices follow the
        /// returned array: 0 T1, 1 d, 2 D, 3 diameter ratio, 4 Δw, 5 ε, 6 Cd, 7 Re, 8 µJT, 9 qm, 10
        /// ρ.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Intermediates", "T1", "Upstream Temperature (T₁)", () => orderQmOutputs(0), true, new UTTemperature(), TemperatureUnits.Kelvin);
            AddIntermediate("Intermediates", "d", "Corrected orifice diameter (d)", () => orderQmOutputs(1), true, new UTLength(), LengthUnits.mm);
            AddIntermediate("Intermediates", "D", "Corrected pipe diameter (D)", () => orderQmOutputs(2), true, new UTLength(), LengthUnits.mm);
            // Slot 3 holds Do_do, which every branch takes from solver slot 4, the d/D or beta
            // value.
            AddIntermediate("Intermediates", "Beta", "Beta ratio (β)", () => orderQmOutputs(3), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "deltaW", "Pressure loss (Δw)", () => orderQmOutputs(4), true, new UTPressure(), PressureUnits.mbar);
            AddIntermediate("Intermediates", "e1", "Expansibility factor (ε₁)", () => orderQmOutputs(5), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Cd", "Discharge coefficient (Cd)", () => orderQmOutputs(6), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Re", "Reynolds number (Re)", () => orderQmOutputs(7), true, new UTScalar(), ScalarUnits.Scalar);
            // Slot 8 stays 0 unless the downstream, non-user-entered-JT branch runs with
            // isenthalpic temperature referral.
            AddIntermediate("Intermediates", "uJT", "Joule-Thomson coefficient (µJT)", () => orderQmOutputs(8), false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.CpermmHg);
            // Slot 10 is skipped over slot 9 because 9 holds the mass flow rate read by the
            // output.
            AddIntermediate("Intermediates", "rho", "Density (ρ₁)", () => orderQmOutputs(10), false, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitOutputs()
        {
            // This reads slot 9, the Qm value from whichever branch ran last. When liquid is
            // selected, that is the liquid block at the end of CalculateQmOutputs.
            AddOutput("Output", "qm", "Mass flowrate (qm)", () => orderQmOutputs(9), true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        }

        /// <summary>
        /// Activates is called with a target alone, or with a target plus one option or a list of
        /// options; how those combine is decided by Activates. kInput is a target of downstream
        /// temperature with isentropic referral, downstream density, calculated expansibility and
        /// isentropic density referral, matching the paths that pass k.
        /// </summary>
        protected override void InitActivations()
        {
            Option GasOptn = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
            GasOptn.Activates(GetInput("P1Input"));
            GasOptn.Activates(GetOptionGroup("o_EOptnGp"));
            GasOptn.Activates(GetOptionGroup("o_TempOptnGp"));
            // Temperature referral is only relevant to the downstream solvers, so the group is
            // tied to the downstream temperature option as well as to gas.
            GasOptn.Activates(GetOptionGroup("o_T_ROptnGp"), GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"));
            GasOptn.Activates(GetOptionGroup("o_JTOptnGp"), new List<Option> { GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"), GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn") });
            GasOptn.Activates(GetOptionGroup("o_DenOptnGp"));
            GasOptn.Activates(GetOptionGroup("DenRefMethOptnGp"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"));
            Option LiquidOptn = GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn");
            LiquidOptn.Activates(GetInput("rhoInput"));
            LiquidOptn.Activates(GetInput("T1Input"));

            // When the drain option is None, CalculateQmOutputs forces dr to 0 on the downstream
            // path, so a stale drInput value does not reach the solvers.
            GetOptionGroup("o_drainOptnGp").GetOption("BS1042Optn").Activates(GetInput("drInput"));

            GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").Activates(GetInput("T1Input"));
            Option DstrmOptn = GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn");
            DstrmOptn.Activates(GetInput("T3Input"));
            DstrmOptn.Activates(GetInput("kInput"), GetOptionGroup("o_T_ROptnGp").GetOption("IsenOptn"));

            GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn").Activates(GetInput("uJTInput"));

            GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").Activates(GetInput("rhoInput"));
            Option DenOptn = GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn");
            DenOptn.Activates(GetInput("rhoDInput"));
            DenOptn.Activates(GetInput("kInput"));

            GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").Activates(GetInput("kInput"));
            GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn").Activates(GetInput("EInput"));

            Option denRef = GetOptionGroup("DenRefMethOptnGp").GetOption("IsenthaOptn");
            denRef.Activates(GetInput("Z1Input"));
            denRef.Activates(GetInput("Z3Input"));
            // T3Input is also activated by the downstream temperature option, and GetRhoInput
            // reads T3 for isenthalpic density referral.
            denRef.Activates(GetInput("T3Input"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"));

            GetOptionGroup("DenRefMethOptnGp").GetOption("IsenOptn").Activates(GetInput("kInput"));

            // for referral method
            GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn").Activates(GetIntermediate("rho"));
            GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn").Activates(GetIntermediate("uJT"), GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn"));

        }
        /// <summary>
        /// Every input is read whatever its activation, so inactive inputs hold their stored values
        /// and matter only if the chosen branch passes them on. The returned order is the slot
        /// contract used by InitIntermediates and InitOutputs. Any slot that a branch leaves unset
        /// keeps its initial 0, apart from rho.
        /// </summary>
        private double[] CalculateQmOutputs()
        {
            // Parameters
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            double P1 = (double)GetInput("P1Input").InputUnit;
            double du = (double)GetInput("duInput").InputUnit;
            double Du = (double)GetInput("DuInput").InputUnit;
            double Tdc = (double)GetInput("TdcInput").InputUnit;
            double TDC = (double)GetInput("TDcInput").InputUnit;
            double T3 = (double)GetInput("T3Input").InputUnit;
            double alphad = (double)GetInput("alphadInput").InputUnit;
            double alphaD = (double)GetInput("alphaDInput").InputUnit;
            double u1 = (double)GetInput("u1Input").InputUnit;
            double uJT = (double)GetInput("uJTInput").InputUnit;
            double k = (double)GetInput("kInput").InputUnit;
            double dr = (double)GetInput("drInput").InputUnit;
            double rhoD = (double)GetInput("rhoDInput").InputUnit;
            double Z1 = (double)GetInput("Z1Input").InputUnit;
            double Z3 = (double)GetInput("Z3Input").InputUnit;
            double Cd = (double)GetInput("BL302Cd").InputUnit;
            double e1 = (double)GetInput("BL302E1").InputUnit;
            double d = (double)GetInput("BL302d").InputUnit;
            double D = (double)GetInput("BL302D").InputUnit;
            // rho1 is the upstream density from GetRhoInput. That value may already be referred
            // from rhoDInput with the isentropic or isenthalpic method.
            double rho1 = GetRhoInput();



            short tap = 0;
            bool isFlange = GetOptionGroup("o_tappOptnGp").GetOption("FlangeOptn").BoolValue;
            bool isD_D2 = GetOptionGroup("o_tappOptnGp").GetOption("D_D2Optn").BoolValue;
            if (isFlange)
            {
                tap = 0;
            }
            else if (isD_D2)
            {
                tap = 1;
            }
            else
            {
                tap = 2;
            }


            int std = 0;
            bool is1991 = GetOptionGroup("o_StdOptnGp").GetOption("1991Optn").BoolValue;
            bool is1998 = GetOptionGroup("o_StdOptnGp").GetOption("1998Optn").BoolValue;
            if (is1991)
            {
                std = 0;
            }
            else if (is1998)
            {
                std = 1;
            }
            else
            {
                std = 2;
            }


            int drain = 0;
            bool isNone = GetOptionGroup("o_drainOptnGp").GetOption("NoneOptn").BoolValue;
            if (isNone)
            {
                drain = 0;
            }
            else
            {
                drain = 1;
            }


            int oTRef = 0;
            bool tempRefIso = GetOptionGroup("o_T_ROptnGp").GetOption("IsenOptn").BoolValue;
            if (tempRefIso)
            {
                oTRef = 0;
            }
            else
            {
                oTRef = 1;
            }


            // The result slots start at 0, and rho starts at the GetRhoInput value. A branch that
            // skips a slot, such as uJTo in most paths, therefore returns these starting values.
            double Qm = 0;
            double Cdo = 0;
            double Reo = 0;
            double Do = 0;
            double dodo = 0;
            double Do_do = 0;
            double deltaw = 0;
            double T1 = 0;
            double e1o = 0;
            double uJTo = 0;
            double rho = GetRhoInput();
            // The downstream test runs before the liquid check. For liquid, the block at the end
            // recomputes and overwrites the values this if/else produces.
            bool isDownstream = GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue;
            if (isDownstream)
            {
                if (GetOptionGroup("o_drainOptnGp").GetOption("NoneOptn").BoolValue)
                {
                    dr = 0;
                }

                // Despite its name, this flag is true when isenthalpic density referral is
                // selected.
                bool rhoReferralIso = GetOptionGroup("DenRefMethOptnGp").GetOption("IsenthaOptn").BoolValue;
                bool ujtUserEnt = GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn").BoolValue;
                bool ref_isenthalpic = GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn").BoolValue;
                // The _Jtin and _JTp solvers take the user's µJT. The else path handles isentropic
                // referral, or isenthalpic referral with a calculated µJT.
                if (ref_isenthalpic && ujtUserEnt)
                {
                    double[] iterationResult = { };
                    bool isE = GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn").BoolValue;
                    // Upstream density, or downstream density referred isentropically, uses rho1,
                    // which GetRhoInput has already referred. Downstream density with isenthalpic
                    // referral passes the raw rhoDInput value with Z1 and Z3 so the solver can do
                    // the referral.
                    if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue || (GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn").BoolValue && GetOptionGroup("DenRefMethOptnGp").GetOption("IsenOptn").BoolValue))
                    {
                        if (!isE)
                        {
                            // The final null argument is used when expansibility is to be
                            // calculated. The user-entered branch passes EInput instead.
                            iterationResult = ISO5167Functions.IoCalc_Qm_03_Jtin(
             deltaP, P1, du, Du, dr, Tdc, TDC, T3, alphad, alphaD, rho1, u1,
             uJT, k, tap, drain, null);
                        }
                        else
                        {
                            double E = (double)GetInput("EInput").InputUnit;
                            iterationResult = ISO5167Functions.IoCalc_Qm_03_Jtin(
                                deltaP, P1, du, Du, dr, Tdc, TDC, T3, alphad, alphaD, rho1, u1,
                                uJT, k, tap, drain, E);
                        }

                    }
                    else
                    {
                        double rho2 = (double)GetInput("rhoDInput").InputUnit;
                        double z1 = (double)GetInput("Z1Input").InputUnit;
                        double z3 = (double)GetInput("Z3Input").InputUnit;

                        if (!isE)
                        {
                            iterationResult = ISO5167Functions.IoCalc_Qm_03_JTp(
              deltaP, P1, du, Du, dr, Tdc, TDC, T3, alphad, alphaD, rho2,
              u1, uJT, k, z1, z3, tap, drain, std, null);
                        }
                        else
                        {
                            double E = (double)GetInput("EInput").InputUnit;
                            iterationResult = ISO5167Functions.IoCalc_Qm_03_JTp(
                                deltaP, P1, du, Du, dr, Tdc, TDC, T3, alphad, alphaD, rho2,
                                u1, uJT, k, z1, z3, tap, drain, std, E);
                        }
                    }

                    // rho is replaced by solver slot 10 only for downstream density with
                    // isenthalpic referral. Otherwise it keeps the GetRhoInput value.
                    if (GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn").BoolValue && rhoReferralIso)
                    {
                        rho = iterationResult[10];
                    }

                    // set outputs
                    T1 = iterationResult[7];
                    dodo = iterationResult[5];
                    Do = iterationResult[3];
                    Do_do = iterationResult[4];
                    deltaw = iterationResult[6];
                    e1o = iterationResult[8];
                    Cdo = iterationResult[1];
                    Reo = iterationResult[2];
                    Qm = iterationResult[0];

                }
                else
                {
                    double[] iterationResult = { 0 };
                    if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue
                        || (GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn").BoolValue && GetOptionGroup("DenRefMethOptnGp").GetOption("IsenOptn").BoolValue))
                    {
                        // With HasIntermediate, the local helper uses the BL302 Cd, e1, d and D
                        // values instead of deriving them, and it also receives Z1 and Z3.
                        if (HasIntermediate)
                        {
                            iterationResult = IoCalc_Qm_DstHasIntermediate(deltaP, P1, du, Du, dr, Tdc, TDC, T3, alphad,
               alphaD, rho1, u1, k, Z1, Z3, std, tap, drain, oTRef, Cd, e1, d, D);
                        }
                        else
                        {
                            iterationResult = ISO5167Functions.IoCalc_Qm_Dst(deltaP, P1, du, Du, dr, Tdc, TDC, T3, alphad, alphaD,
                                rho1, u1, k, std, tap, drain, oTRef);
                        }
                    }
                    else
                    {
                        // This solver gets rhoDInput directly with Z1 and Z3, because isenthalpic
                        // density referral is left to the solver.
                        double rho2 = (double)GetInput("rhoDInput").InputUnit;
                        iterationResult = ISO5167Functions.IoCalc_Qm_DsTp(deltaP, P1, du, Du, dr, Tdc, TDC, T3, alphad, alphaD,
                            rho2, u1, k, Z1, Z3, std, tap, drain, oTRef);
                    }


                    // Solver slot 9 carries µJT, which is copied only when temperature referral is
                    // isenthalpic.
                    if (GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn").BoolValue)
                    {
                        uJTo = iterationResult[9];
                    }
                    if (GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn").BoolValue && rhoReferralIso)
                    {
                        rho = iterationResult[10];
                    }

                    // set outputs
                    T1 = iterationResult[7];
                    dodo = iterationResult[5];
                    Do = iterationResult[3];
                    Do_do = iterationResult[4];
                    deltaw = iterationResult[6];
                    e1o = iterationResult[8];
                    Cdo = iterationResult[1];
                    Reo = iterationResult[2];
                    Qm = iterationResult[0];


                }
            }
            else
            {
                // This branch covers upstream temperature, where T1 is entered and the diameters
                // are corrected directly. No downstream iteration is needed here beyond the
                // Reynolds loop inside the Qm solver.
                double[] iterationResult = { 0 };
                // references
                double beta = GetBetaInput();
                T1 = (double)GetInput("T1Input").InputUnit;
                dodo = GetSmallDInput();
                Do = GetCapitalDInput();
                e1o = GetE1Output();


                if (HasIntermediate)
                {
                    // Here Cd is the BL302 value, so the helper does not need std or tap.
                    iterationResult = IoCalc_Qm2HasIntermediate(deltaP, Do, rho1, u1, beta, e1o, Cd);
                }
                else
                {
                    // std and tap are passed because Cd is derived inside the solver rather than
                    // entered.
                    iterationResult = ISO5167Functions.IoCalc_Qm2(deltaP, Do, rho1, u1, beta, e1o, std, tap);
                }

                // set outputs
                Cdo = iterationResult[1];
                // GetDeltaW takes Cd from the Cd intermediate's OutputUnit, not from the Cdo value
                // just set.
                deltaw = GetDeltaW();
                Reo = iterationResult[2];
                // For IoCalc_Qm2HasIntermediate, slot 4 is the beta passed in, so the
                // diameter-ratio slot equals beta on this path.
                Do_do = iterationResult[4];
                Qm = iterationResult[0];

            }

            // When liquid is selected, this block always runs last and overwrites T1, d, D, ε, Cd,
            // Δw, Re, the diameter ratio and Qm. uJTo and rho keep whatever the earlier branch
            // left.
            bool isLiquid = GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue;
            if (isLiquid)
            {
                if (GetOptionGroup("o_drainOptnGp").GetOption("NoneOptn").BoolValue)
                {
                    dr = 0;
                }

                double[] iterationResult = { 0 };

                double beta = GetBetaInput();
                T1 = (double)GetInput("T1Input").InputUnit;
                dodo = GetSmallDInput();
                Do = GetCapitalDInput();
                // For liquid, GetE1Output returns 1 unless HasIntermediate is set, in which case
                // it returns BL302E1.
                e1o = GetE1Output();

                // This call always uses the ISO5167Functions solver, even when HasIntermediate is
                // set. The BL302 values still reach it through the getters for D, beta and ε.
                iterationResult = ISO5167Functions.IoCalc_Qm2(deltaP, Do, rho1, u1, beta, e1o, std, tap);

                // set outputs
                Cdo = iterationResult[1];
                deltaw = GetDeltaW();
                Reo = iterationResult[2];
                Do_do = iterationResult[4];
                Qm = iterationResult[0];

            }

            // pack output
            return new double[] { T1, dodo, Do, Do_do, deltaw, e1o, Cdo, Reo, uJTo, Qm, rho };
        }

        /**
       * Mass flow rate equation for entering upstream density, with intermediate values calc
       * @param deltaP - Differential pressure, in pascals
       * @param P1 - Upstream pressure, in pascals
       * @param du - Orifice diameter at 20ºC, in metres
       * @param Du - Pipe diameter at 20ºC, in metres
       * @param dr - Drain hole diameter at 20ºC, in metres
       * @param Tdc - Orifice plate calibration temperature, i.e. 20 deg C, in kelvins
       * @param TDC - Pipe calibration temperature, i.e. 20 deg C, in kelvins
       * @param T3 - Downstream temperature, in kelvins
       * @param alphad - Coefficient of thermal expansion of orifice plate material in range 20 to 30 deg C
       * @param alphaD - Coefficient of thermal expansion of the pipe material in range 20 to 30 deg C
       * @param rho1 - Density at P1 and T1
       * @param u1 - Dynamic viscosity, in newtons seconds per square metre
       * @param k - Isentropic exponent of the fluid
       * @param Z1 - Fluid compressibility factor at P1,T1
       * @param Z3 - Fluid compressibility factor at P3,T3
       * @param std - Standard (2003 or 1991) as int, 2 or 0
       * @param tap - tapping type as short; tappings(flange, D/D2, corner), 0, 1, 2
       * @param drain - drain type as int, none or BS 1042, 0 or 1
       * @param oTRef - Temperature refferal method as an int, isentropic (0) or isenthalpic (1)
       * @param Cd - Discharge coefficient
       * @param e1 - Expansibility Factor at P1, T1
       * @param d - Orifice diameter at P1, T1
       * @param D - Pipe diameter at P1, T1
       * 
       * @res value 0 - Mass flow rate
       * @res value 1 - CD
       * @res value 2 - Re
       * @res value 3 - D
       * @res value 4 - dD
       * @res value 5 - d
       * @res value 6 - deltaW
       * @res value 7 - T1
       * @res value 8 - Expansibility factor at P1, T1
       * @res value 9 - UJT
       * @res value 10 - Upstream density at P1, T1
       * @res value 11 - No. of iterations
       * @return mass flow rate in kg per second
       */
        public static double[] IoCalc_Qm_DstHasIntermediate(double deltaP, double P1, double du, double Du, double dr,
            double Tdc, double TDC, double T3, double alphad, double alphaD, double rho1, double u1, double k, double Z1, double Z3,
            int std, short tap, int drain, int oTRef, double Cd, double e1, double d, double D)
        {
            // The first ΔW pass uses the uncorrected ratio du/Du. Every later pass uses d/D, set
            // further down the loop.
            double db_Db = du / Du;
            int i = 0;
            // These starting values force at least one pass: |(1e6 − 1e5) / 1e6| = 0.9 exceeds the
            // 1e-9 tolerance. The loop stops once the relative change in Reynolds number drops
            // below 1e-9, or after 2000 passes.
            double isenDiff = Math.Pow(10, 5);
            double reo = Math.Pow(10, 6);

            double deltaw = 0;
            double ujt = 0;
            double T1 = 0;
            double Qm = 0;
            // Qm depends only on arguments that stay fixed across passes. So, given deterministic
            // helper results, the second pass reproduces reo, the relative change is 0, and the
            // method returns with i == 2.
            while (Math.Abs((reo - isenDiff) / reo) > Math.Pow(10, -9) && i < 2000)
            {

                isenDiff = reo;
                // std 2 (2003) uses the 2003 pressure-loss formula. std 0 and 1 (1991 and 1998)
                // both use the 1991 one.
                if (std == 2)
                {
                    deltaw = ISO5167Functions.Calc_DeltaW03(db_Db, Cd, deltaP);
                }
                else
                {
                    deltaw = ISO5167Functions.Calc_DeltaW91(db_Db, Cd, deltaP);
                }
                // µJT is computed from P1 and T3 whatever oTRef is, and it is returned in slot 9.
                // Only oTRef 1 feeds it into T1.
                ujt = ISO5167Functions.Calc_Ujt(P1, T3);

                if (oTRef == 1)
                {
                    T1 = ISO5167Functions.CalcT1jt(T3, deltaw, ujt);
                }
                else
                {
                    T1 = ISO5167Functions.CalcT1(T3, P1, deltaw, k);
                }

                // using double d, double D for new functions
                db_Db = d / D;

                // A zero differential pressure gives zero flow without calling Calc_Qm.
                if (deltaP == 0)
                {
                    Qm = 0;
                }
                else
                {
                    Qm = ISO5167Functions.Calc_Qm(Cd, db_Db, e1, D, deltaP, rho1);
                }
                reo = ISO5167Functions.Calc_ReD(Qm, u1, D);
                i++;
            }
            // The array has 12 slots: slot 10 is rho1 returned unchanged and slot 11 is the pass
            // count. CalculateQmOutputs reads slots 0 to 10.
            return new double[] { Qm, Cd, reo, D, db_Db, d, deltaw, T1, e1, ujt, rho1, i };
        }

        /**
        * Mass flow rate equation with entered discharge coefficient and expansibility factor
        * @param deltaP - Differential pressure, in pascals
        * @param d - Pipe diameter at P1, T1
        * @param p1 - Upstream density, in kg per cubic metre
        * @param u1 - Dynamic viscosity, in newtons seconds per square metre
        * @param beta - Beta ratio
        * @param e1 - Expansibility Factor at P1, T1
        * @param Cd - Discharge coefficient
        * 
        * @res value 0 - Mass flow rate
        * @res value 1 - CD
        * @res value 2 - Re
        * @res value 3 - Pipe diameter at P1, T1
        * @res value 4 - Beta ratio
        * @res value 5 - No. of iterations
        * @return mass flow rate in kg per second
        */
        public static double[] IoCalc_Qm2HasIntermediate(double deltaP, double d, double p1, double u1, double beta, double e1,
            double Cd)
        {

            // The loop works like the one in IoCalc_Qm_DstHasIntermediate: the starting values
            // give a relative difference of 0.9, forcing the first pass. With fixed Cd, beta and
            // e1, the second pass normally repeats the first and ends the loop.
            int i = 0;
            double isenDiff = Math.Pow(10, 5);
            double reo = Math.Pow(10, 6);
            double Qm = 0;

            while (Math.Abs((reo - isenDiff) / reo) > Math.Pow(10, -9) && i < 2000)
            {

                isenDiff = reo;
                if (deltaP == 0)
                {
                    Qm = 0;
                }
                else
                {
                    Qm = ISO5167Functions.Calc_Qm(Cd, beta, e1, d, deltaP, p1);
                }

                reo = ISO5167Functions.Calc_ReD(Qm, u1, d);
                i++;
            }
            // Slot 4 is the beta argument and slot 5 is the pass count. Callers read slots 0, 1, 2
            // and 4.
            return new double[] { Qm, Cd, reo, d, beta, i };
        }

        /// <summary>
        /// Nothing is cached, so every call recomputes all branches and getters from the current
        /// inputs and options.
        /// </summary>
        private double orderQmOutputs(int i)
        {
            return CalculateQmOutputs()[i];
        }

        /// <summary>
        /// Only the 2003 option selects the 2003 formula; 1991 and 1998 both use the 1991 one. Beta
        /// comes from GetBetaInput, so it is 0 unless upstream temperature or liquid is selected.
        /// </summary>
        private double GetDeltaW()
        {
            double delW = 0;
            double beta = GetBetaInput();
            double cd = (double)GetIntermediate("Cd").OutputUnit;
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            bool std = GetOptionGroup("o_StdOptnGp").GetOption("2003Optn").BoolValue;
            if (std)
            {
                delW = ISO5167Functions.Calc_DeltaW03(beta, cd, deltaP);
            }
            else
            {
                delW = ISO5167Functions.Calc_DeltaW91(beta, cd, deltaP);
            }
            return delW;
        }

        /// <summary>
        /// Liquid, or gas with upstream density, returns rhoInput unchanged. Gas with downstream
        /// density refers rhoDInput to upstream conditions, using P1Input as the pressure.
        /// Isentropic referral passes the exponent 1/k, so k = 1.4 gives about 0.714. Isenthalpic
        /// referral is applied only with upstream temperature, using T1, T3, Z1 and Z3. Any other
        /// combination falls back to the rhoInput value read at the start.
        /// </summary>
        private double GetRhoInput()
        {
            double rho1 = (double)GetInput("rhoInput").InputUnit;
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {

                if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
                {
                    rho1 = (double)GetInput("rhoInput").InputUnit;
                }
                else
                {
                    double rho2 = (double)GetInput("rhoDInput").InputUnit;
                    double p2 = (double)GetInput("P1Input").InputUnit;
                    double deltaP = (double)GetInput("deltaPInput").InputUnit;

                    if (GetOptionGroup("DenRefMethOptnGp").GetOption("IsenOptn").BoolValue)
                    {
                        double k = (double)GetInput("kInput").InputUnit;
                        double power = 1 / k;
                        // With k = 0 the exponent 1/k is infinite in double arithmetic, so kInput
                        // must be set whenever this branch is reachable.
                        rho1 = C150.UpstreamDensityCalculation(rho2, p2, deltaP, power);
                    }

                    if (GetOptionGroup("DenRefMethOptnGp").GetOption("IsenthaOptn").BoolValue
                        && GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").BoolValue)
                    {
                        double tlo = (double)GetInput("T3Input").InputUnit;
                        double thi = (double)GetInput("T1Input").InputUnit;
                        rho1 = C150.UpstreamDensityCalculation(rho2, p2, deltaP, thi, tlo, (double)GetInput("Z1Input").InputUnit, (double)GetInput("Z3Input").InputUnit);
                    }
                }
            }
            else
            {
                rho1 = (double)GetInput("rhoInput").InputUnit;
            }
            return rho1;
        }

        /// <summary>
        /// Returns the orifice diameter corrected for the drain hole and thermal expansion: du · (1
        /// + 0.55·(dr/du)²) · (1 + αd·(T1 − Tdc)). For example, du = 100, dr = 10, αd = 1.6e-5 and
        /// T1 − Tdc = 30 give 100 · 1.0055 · 1.00048 ≈ 100.598. It returns 0 when neither upstream
        /// temperature nor liquid is selected.
        /// </summary>
        private double GetSmallDInput()
        {
            if (HasIntermediate)
            {
                return (double)GetInput("BL302d").InputUnit;

            }
            else
            {
                double db = 0;
                double ratio = 0;
                double thermexp = 0;
                double dr = (double)GetInput("drInput").InputUnit;
                double du = (double)GetInput("duInput").InputUnit;
                double T1 = (double)GetInput("T1Input").InputUnit;
                double Tdc = (double)GetInput("TdcInput").InputUnit;
                double alphad = (double)GetInput("alphadInput").InputUnit;
                if (GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").BoolValue
                    || GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
                {
                    if (GetOptionGroup("o_drainOptnGp").GetOption("BS1042Optn").BoolValue)
                    {
                        ratio = 1 + 0.55 * Math.Pow((dr / du), 2);

                    }
                    else
                    {
                        ratio = 1;
                    }
                    thermexp = 1 + alphad * (T1 - Tdc);
                    db = du * ratio * thermexp;
                }
                return db;
            }
        }
        /// <summary>
        /// Returns Du · (1 + αD·(T1 − TDC)). For example, Du = 200, αD = 1.2e-5 and a 30-degree
        /// rise give 200 · 1.00036 = 200.072. With HasIntermediate it returns BL302D directly. It
        /// returns 0 when neither upstream temperature nor liquid is selected.
        /// </summary>
        private double GetCapitalDInput()
        {
            if (HasIntermediate)
            {
                return (double)GetInput("BL302D").InputUnit;
            }
            else
            {
                double Db = 0;
                double Du = (double)GetInput("DuInput").InputUnit;
                double alphaD = (double)GetInput("alphaDInput").InputUnit;
                double T1 = (double)GetInput("T1Input").InputUnit;
                double TDC = (double)GetInput("TDcInput").InputUnit;
                if (GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").BoolValue
                    || GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
                {
                    Db = Du * (1 + alphaD * (T1 - TDC));
                }
                return Db;
            }
        }
        /// <summary>
        /// Beta is the ratio of the two corrected diameters. With the example values above it is
        /// 100.598 / 200.072 ≈ 0.5028. It stays 0 outside the upstream-temperature or liquid cases.
        /// </summary>
        private double GetBetaInput()
        {
            double beta = 0;
            double db = GetSmallDInput();
            double Db = GetCapitalDInput();
            if (GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").BoolValue
                    || GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
            {
                beta = db / Db;
            }
            return beta;
        }

        /// <summary>
        /// The checks run in order: HasIntermediate returns BL302E1; liquid returns 1; a
        /// user-entered factor returns EInput; 2003 uses Calc_Eo03; otherwise 1991 and 1998 both
        /// use Calc_Eo91. k, Δp, P1 and beta are read before the checks, even on paths that do not
        /// use them.
        /// </summary>
        private double GetE1Output()
        {
            if (HasIntermediate)
            {
                return (double)GetInput("BL302E1").InputUnit;
            }
            else
            {
                double k = (double)GetInput("kInput").InputUnit;
                double dP1 = (double)GetInput("deltaPInput").InputUnit;
                double P1 = (double)GetInput("P1Input").InputUnit;
                double beta = GetBetaInput();

                if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
                {
                    return 1;
                }
                else if (GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn").BoolValue)
                {
                    return (double)GetInput("EInput").InputUnit;
                }
                else if (GetOptionGroup("o_StdOptnGp").GetOption("2003Optn").BoolValue)
                {
                    return ISO5167Functions.Calc_Eo03(k, dP1, P1, beta);
                }
                else
                {
                    return ISO5167Functions.Calc_Eo91(k, dP1, P1, beta);
                }
            }
        }
    }
}
