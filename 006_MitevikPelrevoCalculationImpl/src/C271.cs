/*
 * Sets up a venturi mass-flow calculation on the Calculation base class. It declares option
 * groups, inputs, intermediates and one output, and activation rules that tie options to the
 * inputs and intermediates they switch on. Every intermediate and the output is a delegate that
 * recomputes from the current inputs whenever it is read. Gas with downstream temperature sends
 * geometry and temperature through ISO5167Functions.Calc_T_d2u. Upstream temperature or liquid
 * corrects the diameters locally. CalcOVCd then reads Beta, E1, D, rho and d back through
 * GetIntermediate, so one read of qm sets off a chain of recalculations.
 */
using System;
using System.Collections.Generic;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// ISO 5167 Venturi Mass Flow Calculation
    /// </summary>
    public class C271 : Calculation
    {
        /// <summary>
        /// ISO 5167 Venturi Mass Flow Calculation
        /// </summary>
        public const string CalcTitle = "ISO 5167 Venturi Mass Flow Calculation";

        /// <summary>
        /// C271
        /// </summary>
        public const string CalcCRef = "C271";

        /// <summary>
        /// null
        /// </summary>
        public const string CalcFRef = null;

        /// <summary>
        /// null
        /// </summary>
        public const string CalcKRef = null;

        /// <summary>
        /// 1
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// 16/07/2013
        /// </summary>
        public const string CalcLastModified = "16/07/2013";

        /// <summary>
        /// Copies the class constants into the base-class properties, so each instance reports the
        /// same title, references and revision.
        /// </summary>
        public C271()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes the parse read the string day first, so the result does not
            // depend on the machine's current culture.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        #region OptionGroups

        /// <summary>
        /// The string keys given here (for example "o_StdOptnGp", "2003Optn") are looked up again
        /// by name in InitActivations and in every calculation method, so renaming one needs the
        /// same change at each use. In each radio group one option is passed true, and the methods
        /// below branch on BoolValue of these options.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup StdOptn = AddOptionGroup(OptionGroupType.Radio, "o_StdOptnGp", "Standard version", true);
            StdOptn.AddNamedOption("1991Optn", "1991", true);
            StdOptn.AddNamedOption("2003Optn", "2003");

            OptionGroup FluidOptn = AddOptionGroup(OptionGroupType.Radio, "o_flOptnGp", "Fluid", true);
            // Both fluid options share one handler, so the density input's label is refreshed
            // whichever option raises the event.
            FluidOptn.AddNamedOption("GasOptn", "Gas", true).PropertyChanged +=
                new System.ComponentModel.PropertyChangedEventHandler(FluidOption_PropertyChanged);
            FluidOptn.AddNamedOption("LiquidOptn", "Liquid").PropertyChanged +=
                new System.ComponentModel.PropertyChangedEventHandler(FluidOption_PropertyChanged);

            // CalcOVCd turns these six options into codes 0 to 5 by name, not by their position in
            // this list.
            OptionGroup v_CdOptn = AddOptionGroup(OptionGroupType.Radio, "o_v_CdOptnGp", "Discharge coefficient", true);
            v_CdOptn.AddNamedOption("UserEntOptn", "User entered", true);
            v_CdOptn.AddNamedOption("ReynoldOptn", "Variable with Reynold's number");
            v_CdOptn.AddNamedOption("as_castOptn", "Clasical venturi with 'as cast' convergent section");
            v_CdOptn.AddNamedOption("rough-weldedOptn", "Clasical venturi with rough-welded convergent section");
            v_CdOptn.AddNamedOption("machinedOptn", "Clasical venturi with a machined convergent section");
            v_CdOptn.AddNamedOption("nozzleOptn", "Venturi nozzle");

            // An integer group whose single option starts at 5. That option activates the RInput
            // and CInput calibration inputs, and only ReynoldOptn activates the group.
            AddOptionGroup(OptionGroupType.Integer, "DisCoeffValOptnGp", "Discharge coefficient calibration value ", false).AddNamedOption("nOptn", "No. of data points", 5);

            // MassFlowrateOutputs and PressureLossOutput both turn this choice into exCnOptn, 0
            // for 7° and 1 for 15°.
            OptionGroup ExCnOptn = AddOptionGroup(OptionGroupType.Radio, "Ex_cnOptnGp", "Exit cone angle", true);
            ExCnOptn.AddNamedOption("Optn_7", "7°", true);
            ExCnOptn.AddNamedOption("Optn_15", "15°");

            // Only gas activates this group. For liquid, E1Output returns 1 whatever is chosen
            // here.
            OptionGroup EOptn = AddOptionGroup(OptionGroupType.Radio, "o_EOptnGp", "Expansibility factor");
            EOptn.AddNamedOption("UserEntOptn", "User entered");
            EOptn.AddNamedOption("CalcOptn", "Calculated", true);

            OptionGroup TempOptn = AddOptionGroup(OptionGroupType.Radio, "o_TempOptnGp", "Temperature");
            TempOptn.AddNamedOption("UpstrmOptn", "Upstream", true);
            TempOptn.AddNamedOption("DownstrmOptn", "Downstream");

            // Only gas activates this group, and InitActivations also links it to downstream
            // temperature and the 2003 standard.
            OptionGroup JTOptn = AddOptionGroup(OptionGroupType.Radio, "o_JTOptnGp", "Joule-Thomson Coefficient");
            JTOptn.AddNamedOption("UserEntOptn", "User entered", true);
            JTOptn.AddNamedOption("CalcOptn", "Calculated");

            OptionGroup DenOptn = AddOptionGroup(OptionGroupType.Radio, "o_DenOptnGp", "Density");
            DenOptn.AddNamedOption("UpstrmOptn", "Upstream", true);
            DenOptn.AddNamedOption("DownstrmOptn", "Downstream");
        }

        /// <summary>
        /// Reads GasOptn directly rather than the sender, so the result is the same whichever fluid
        /// option fired. It only renames the density input and leaves its value unchanged.
        /// </summary>
        private void FluidOption_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Input inp = GetInput("rhoInput");
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {
                inp.Name = "Line density (p)";
            }
            else
            {
                inp.Name = "Liquid density (p)";
            }
        }

        #endregion

        #region Inputs

        /// <summary>
        /// Each input gets a group heading, a lookup key, a label, a starting value, a flag, a unit
        /// type and a starting unit. The temperatures start at 20 °C, and the diameters and Δp
        /// start at zero until the user enters them.
        /// </summary>
        protected override void InitInputs()
        {
            // Pipe data
            AddInput("Pipe data", "DuInput", "Pipe diameter (D)", 0.0, true, new UTLength(), LengthUnits.mm);
            // The expansion coefficients are used as d = du·(1 + α·(T − Tc)) in GetSmallDInput and
            // GetCapitalDInput.
            AddInput("Pipe data", "alphaDInput", "Pipe temperature coefficient (αD)", 0.0, true, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            AddInput("Pipe data", "TDcInput", "Pipe calibration temperature (TDc)", 20.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            // Flow element data
            AddInput("Flow element data", "duInput", "Throat diameter (d)", 0.0, true, new UTLength(), LengthUnits.mm);
            AddInput("Flow element data", "alphadInput", "Throat temperature coefficient (αd)", 0.0, true, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            AddInput("Flow element data", "TdcInput", "Venturi calibration temperature (Tdc)", 20.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            // Process data
            AddInput("Process data", "deltaPInput", "Differential pressure (Δp)", 0.0, true, new UTPressure(), PressureUnits.kPa);
            AddInput("Process data", "u1Input", "Dynamic viscosity (µ₁)", 0.0, false, new UTViscosity(), ViscosityUnits.cP);
            AddInput("Process data", "T1Input", "Upstream temperature (T₁)", 20.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Process data", "T3Input", "Downstream temperature (T3)", 20.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Process data", "uJTInput", "Joule Thomson coefficient (µJT)", 0.0, false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.KperBar);
            AddInput("Process data", "P1Input", "Upstream pressure (P₁)", 0.0, false, new UTPressure(), PressureUnits.barg);
            AddInput("Process data", "rhoInput", "Line density (p₁)", 0.0, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "rhoDInput", "Downstream density (pd)", 0.0, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "E1Input", "Expansibility factor (ε₁)", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "kInput", "Isentropic exponent (k)", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "EdInput", "Density exponent (Ed)", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "Z1Input", "Upstream compressibility (Z1)", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "Z3Input", "Downstream compressibility (Z3)", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            // Discharge coefficient
            AddInput("Discharge coefficient", "CdInput", "Discharge coefficient", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            // Certified Reynold's number
            AddInput("Certified Reynold's number", "RInput", "Certified Reynold's number", 0.0, false, new UTFactor(), FactorUnits.Decimal);
            // RInput and CInput are read as Multiples in CalcOVCd and passed as two parallel
            // lists, the calibration Reynolds numbers and their discharge coefficients.
            GetInput("RInput").UseIndexForMultipleName = true;
            // Certified discharge coefficient
            AddInput("Certified discharge coefficient", "CInput", "Certified discharge coefficient", 0.0, false, new UTFactor(), FactorUnits.Decimal);
            GetInput("CInput").UseIndexForMultipleName = true;
        }

        #endregion

        #region Constants

        /// <summary>
        /// This calculation adds no constants.
        /// </summary>
        protected override void InitConstants()
        {
        }

        #endregion

        #region Intermediates

        /// <summary>
        /// orderOutput(i, j) indexes the 2×3 array from MassFlowrateOutputs. Row 0 holds T1, Δw and
        /// µJT, and row 1 holds d, D and β. "d" and "d-Upstream" both read cell [1,0] and differ
        /// only in which options activate them.
        /// </summary>
        protected override void InitIntermediates()
        {
            this.AddIntermediate("Intermediates", "T1", "Upstream temperature (T₁)", () => this.orderOutput(0, 0), false, new UTTemperature(), TemperatureUnits.Kelvin);

            this.AddIntermediate("Intermediates", "d", "Corrected cone diameter (d)", () => this.orderOutput(1, 0), false, new UTLength(), LengthUnits.mm);
            this.AddIntermediate("Intermediates", "D", "Corrected pipe diameter (D)", () => this.orderOutput(1, 1), true, new UTLength(), LengthUnits.mm);
            this.AddIntermediate("Intermediates", "Beta", "Beta ratio (β)", () => this.orderOutput(1, 2), true, new UTScalar(), ScalarUnits.Scalar);

            this.AddIntermediate("Intermediates", "deltaW", "Pressure loss (Δw)", () => this.orderOutput(0, 1), true, new UTPressure(), PressureUnits.Pa);
            // In the upstream/liquid branch this cell is NaN, because no Joule-Thomson step is
            // taken there.
            this.AddIntermediate("Intermediates", "uJT", "Joule-Thomson coefficient (µJT)", () => this.orderOutput(0, 2), false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.KperBar);
            this.AddIntermediate("Intermediates", "d-Upstream", "Corrected throat diameter (d)", () => this.orderOutput(1, 0), false, new UTLength(), LengthUnits.mm);
            // E1 and rho are bound to method groups rather than lambdas, but they are likewise
            // evaluated on each read.
            this.AddIntermediate("Intermediates", "E1", "Expansibility factor (ε₁)", this.E1Output, true, new UTScalar(), ScalarUnits.Scalar);
            this.AddIntermediate("Intermediates", "rho", "Density (p1)", this.GetRhoInput, true, new UTDensity(), DensityUnits.Kgperm3);
            // Cd and ReD each rerun the whole of CalcOVCd, taking index 0 and index 2 of its
            // result.
            this.AddIntermediate("Intermediates", "Cd", "Discharge coefficient (Cd)", () => this.GetOVCdOutput(0), true, new UTScalar(), ScalarUnits.Scalar);
            this.AddIntermediate("Intermediates", "ReD", "Reynold's number (ReD)", () => this.GetOVCdOutput(2), false, new UTScalar(), ScalarUnits.Scalar);
        }

        #endregion

        #region Outputs

        /// <summary>
        /// The only output is the mass flow, index 1 of the CalcOVCd result.
        /// </summary>
        protected override void InitOutputs()
        {
            AddOutput("Output", "qm", "Mass flowrate (qm)", () => this.GetOVCdOutput(1), true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        }

        #endregion

        #region Activations

        /// <summary>
        /// Looks up groups, inputs and intermediates by key, so it relies on the earlier Init
        /// methods having added them. Calls that pass a second option, or a list of options, tie
        /// the target to those options as well as to the first one.
        /// </summary>
        protected override void InitActivations()
        {
            Option GasOptn = GetOptionGroup("o_flOptnGp").GetOption("GasOptn");
            GasOptn.Activates(GetInput("P1Input"));
            // Gas with upstream density uses the line density directly, and gas with downstream
            // density uses rhoDInput. This matches the two gas branches of GetRhoInput.
            GasOptn.Activates(GetInput("rhoInput"), GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn"));
            GasOptn.Activates(GetInput("rhoDInput"), GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn"));
            GasOptn.Activates(GetOptionGroup("o_EOptnGp"));
            GasOptn.Activates(GetOptionGroup("o_TempOptnGp"));
            // The Joule-Thomson choice is linked to gas, downstream temperature and the 2003
            // standard together. The 1991 downstream path uses kInput instead (see the
            // DownstrmOptn block).
            GasOptn.Activates(GetOptionGroup("o_JTOptnGp"), new List<Option> { GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn"), GetOptionGroup("o_StdOptnGp").GetOption("2003Optn") });
            GasOptn.Activates(GetOptionGroup("o_DenOptnGp"));

            Option LiquidOptn = GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn");
            LiquidOptn.Activates(GetInput("rhoInput"));
            LiquidOptn.Activates(GetInput("T1Input"));
            // Liquid activates d-Upstream just as upstream temperature does, matching the
            // "UpstrmOptn || LiquidOptn" test in the helper methods.
            LiquidOptn.Activates(GetIntermediate("d-Upstream"));

            // The uJT intermediate is tied to the calculated option. Its value comes from cell
            // [0,2], which only Calc_T_d2u fills.
            GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").Activates(GetIntermediate("uJT"));

            // Only a user-entered Cd needs CdInput. Every other discharge-coefficient option needs
            // viscosity u1 and shows ReD, because CalcOVCd then computes Cd or the Reynolds number
            // from the flow.
            GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").Activates(GetInput("CdInput"));

            Option ReynoldOptn = GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn");
            ReynoldOptn.Activates(GetOptionGroup("DisCoeffValOptnGp"));
            ReynoldOptn.Activates(GetInput("u1Input"));
            ReynoldOptn.Activates(GetIntermediate("ReD"));

            Option as_castOptn = GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn");
            as_castOptn.Activates(GetInput("u1Input"));
            as_castOptn.Activates(GetIntermediate("ReD"));

            Option roughweldedOptn = GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn");
            roughweldedOptn.Activates(GetInput("u1Input"));
            roughweldedOptn.Activates(GetIntermediate("ReD"));

            Option machinedOptn = GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn");
            machinedOptn.Activates(GetInput("u1Input"));
            machinedOptn.Activates(GetIntermediate("ReD"));

            Option nozzleOptn = GetOptionGroup("o_v_CdOptnGp").GetOption("nozzleOptn");
            nozzleOptn.Activates(GetInput("u1Input"));
            nozzleOptn.Activates(GetIntermediate("ReD"));

            Option nOptn = GetOptionGroup("DisCoeffValOptnGp").GetOption("nOptn");
            nOptn.Activates(GetInput("RInput"));
            nOptn.Activates(GetInput("CInput"));

            // The calculated expansibility needs the isentropic exponent k, which E1Output passes
            // to Calc_Ev.
            GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn").Activates(GetInput("E1Input"));
            GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").Activates(GetInput("kInput"));

            Option UpstrmOptn_TempOptnGp = GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn");
            UpstrmOptn_TempOptnGp.Activates(GetInput("T1Input"));
            UpstrmOptn_TempOptnGp.Activates(GetIntermediate("d-Upstream"));

            Option DownstrmOptn = GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn");
            DownstrmOptn.Activates(GetInput("T3Input"));
            // With the 1991 standard, a downstream temperature needs k, which Calc_T_d2u receives.
            // With 2003 it needs µJT, which reaches Calc_T_d2u through UjtInput.
            DownstrmOptn.Activates(GetInput("kInput"), GetOptionGroup("o_StdOptnGp").GetOption("1991Optn"));
            DownstrmOptn.Activates(GetInput("uJTInput"), new List<Option> { GetOptionGroup("o_StdOptnGp").GetOption("2003Optn"), GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn") });
            DownstrmOptn.Activates(GetIntermediate("T1"));
            DownstrmOptn.Activates(GetIntermediate("d"));

            Option DownstrmOptn_DenOptnGp = GetOptionGroup("o_DenOptnGp").GetOption("DownstrmOptn");
            // These three inputs feed the 2003 branch of GetRhoInput, which converts downstream
            // density using T1, T3, Z1 and Z3.
            DownstrmOptn_DenOptnGp.Activates(GetInput("T3Input"), GetOptionGroup("o_StdOptnGp").GetOption("2003Optn"));
            DownstrmOptn_DenOptnGp.Activates(GetInput("Z1Input"), GetOptionGroup("o_StdOptnGp").GetOption("2003Optn"));
            DownstrmOptn_DenOptnGp.Activates(GetInput("Z3Input"), GetOptionGroup("o_StdOptnGp").GetOption("2003Optn"));
        }

        #endregion

        #region Functions

        /// <summary>
        /// Reads every input up front, including ones the chosen branch does not use. It returns
        /// the geometry/temperature array that orderOutput indexes, with row 0 as T1, Δw, µJT and
        /// row 1 as d, D, β.
        /// </summary>
        private double[,] MassFlowrateOutputs()
        {
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            double P1 = (double)GetInput("P1Input").InputUnit;
            double du = (double)GetInput("duInput").InputUnit;
            double Du = (double)GetInput("DuInput").InputUnit;
            double Tdc = (double)GetInput("TdcInput").InputUnit;
            double TDc = (double)GetInput("TDcInput").InputUnit;
            double T3 = (double)GetInput("T3Input").InputUnit;
            double alphad = (double)GetInput("alphadInput").InputUnit;
            double alphaD = (double)GetInput("alphaDInput").InputUnit;
            // µJT comes from UjtInput, so it is either the user value or Calc_Ujt(P1, T3).
            double Ujt = this.UjtInput();
            double k = (double)GetInput("kInput").InputUnit;
            double T1 = (double)GetInput("T1Input").InputUnit;

            double[,] output = new double[2, 1];
            // stdOptn is 0 for 1991 and 1 for 2003, and exCnOptn is 0 for a 7° exit cone and 1 for
            // 15°. Both are passed on as integer codes.
            int stdOptn = 0;
            int exCnOptn = 0;

            if (GetOptionGroup("o_StdOptnGp").GetOption("2003Optn").BoolValue) // 2003
            {
                stdOptn = 1;
            }
            if (GetOptionGroup("Ex_cnOptnGp").GetOption("Optn_15").BoolValue) // 15° exit cones
            {
                exCnOptn = 1;
            }
            // Gas with downstream temperature: Calc_T_d2u derives upstream temperature and
            // corrected geometry from T3, using k or µJT depending on the standard.
            if (GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").BoolValue && GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {
                output = ISO5167Functions.Calc_T_d2u(
                    deltaP, P1, du, Du, Tdc, TDc, T3, alphad, alphaD, Ujt, k, stdOptn, exCnOptn);
            }
            else if (GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").BoolValue || GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
            {
                // These helpers repeat the same upstream/liquid test that guards this branch, so
                // here they always compute rather than return 0.
                double d = this.GetSmallDInput();
                double D = this.GetCapitalDInput();
                double Beta = this.GetBetaInput();

                double DeltaW = this.PressureLossOutput();
                // No Joule-Thomson value exists in this branch, so cell [0,2] holds NaN to keep
                // the same 2×3 layout.
                output = new double[,] { { T1, DeltaW, double.NaN }, { d, D, Beta } };
            }
            return output;
        }

        /// <summary>
        /// Each call reruns MassFlowrateOutputs in full. Reading all six row/column intermediates
        /// therefore computes the whole array six times.
        /// </summary>
        private double orderOutput(int i, int j)
        {
            return this.MassFlowrateOutputs()[i, j];
        }

        /// <summary>
        /// Returns the entered µJT unless the calculated option is chosen, in which case Calc_Ujt
        /// is evaluated from P1 and T3.
        /// </summary>
        private double UjtInput()
        {
            double Ujt = (double)GetInput("uJTInput").InputUnit;
            double P1 = (double)GetInput("P1Input").InputUnit;
            double T3 = (double)GetInput("T3Input").InputUnit;

            if (!GetOptionGroup("o_JTOptnGp").GetOption("UserEntOptn").BoolValue)
            {
                Ujt = ISO5167Functions.Calc_Ujt(P1, T3);
            }
            return Ujt;
        }

        /// <summary>
        /// Corrects the throat diameter to upstream temperature. For example, du = 100, αd =
        /// 1.6e-5, T1 = 80 and Tdc = 20 give 100·(1 + 1.6e-5·60) = 100.096. It returns 0 in the
        /// gas/downstream case, where d comes from Calc_T_d2u instead.
        /// </summary>
        private double GetSmallDInput()
        {
            double d = 0.0;
            double du = (double)GetInput("duInput").InputUnit;
            double t1 = (double)GetInput("T1Input").InputUnit;
            double Tdc = (double)GetInput("TdcInput").InputUnit;
            double alphad = (double)GetInput("alphadInput").InputUnit;

            if (GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").BoolValue || GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
            {
                d = du * (1 + alphad * (t1 - Tdc));
            }
            return d;
        }

        /// <summary>
        /// Same thermal correction for the pipe. For example, Du = 200, αD = 1.2e-5 and a 60-degree
        /// rise give 200·(1 + 0.00072) = 200.144.
        /// </summary>
        private double GetCapitalDInput()
        {
            double D = 0.0;
            double Du = (double)GetInput("DuInput").InputUnit;
            double alphaD = (double)GetInput("alphaDInput").InputUnit;
            double T1 = (double)GetInput("T1Input").InputUnit;
            double TDc = (double)GetInput("TDcInput").InputUnit;

            if (GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").BoolValue || GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
            {
                D = Du * (1 + alphaD * (T1 - TDc));
            }
            return D;
        }

        /// <summary>
        /// Recomputes both diameters rather than reading the intermediates. With the two worked
        /// values above, β = 100.096 / 200.144 ≈ 0.50012. A zero D gives Infinity or NaN, because
        /// these are doubles.
        /// </summary>
        private double GetBetaInput()
        {
            double Beta = 0.0;
            double d = this.GetSmallDInput();
            double D = this.GetCapitalDInput();

            if (GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").BoolValue || GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
            {
                Beta = d / D;
            }
            return Beta;
        }

        /// <summary>
        /// Pressure loss is only computed here for upstream temperature or liquid. In the
        /// gas/downstream case Δw comes from Calc_T_d2u.
        /// </summary>
        private double PressureLossOutput()
        {
            double DeltaW = 0.0;
            double Beta = this.GetBetaInput();
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            int exCnOptn;

            // Tests Optn_7 and treats anything else as 15°, which matches the Optn_15 test in
            // MassFlowrateOutputs because the group is a radio group.
            if (GetOptionGroup("Ex_cnOptnGp").GetOption("Optn_7").BoolValue)
            {
                exCnOptn = 0;
            }
            else
            {
                exCnOptn = 1;
            }

            if (GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").BoolValue || GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
            {
                DeltaW = ISO5167Functions.Calc_DeltaWVenturi(Beta, deltaP, exCnOptn);
            }
            return DeltaW;
        }

        /// <summary>
        /// Liquid gets ε = 1 whatever the expansibility option. For gas it returns the entered
        /// value or Calc_Ev(k, Δp, P1, β).
        /// </summary>
        private double E1Output()
        {
            double k = (double)GetInput("kInput").InputUnit;
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            double P1 = (double)GetInput("P1Input").InputUnit;
            // Reading Beta through the intermediate reruns MassFlowrateOutputs, so β comes from
            // Calc_T_d2u or from the local correction, depending on the temperature option.
            double beta = (double)GetIntermediate("Beta").OutputUnit;
            double E1 = 0.0;
            if (GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").BoolValue)
            {
                E1 = 1.0;
            }
            else if (GetOptionGroup("o_EOptnGp").GetOption("UserEntOptn").BoolValue)
            {
                E1 = (double)GetInput("E1Input").InputUnit;
            }
            else
            {
                E1 = ISO5167Functions.Calc_Ev(k, deltaP, P1, beta);
            }
            return E1;
        }

        /// <summary>
        /// Gas with upstream density and liquid both use rhoInput as entered. Gas with downstream
        /// density converts rhoD to upstream conditions through C150.
        /// </summary>
        private double GetRhoInput()
        {
            double rho = (double)GetInput("rhoInput").InputUnit;
            if (GetOptionGroup("o_flOptnGp").GetOption("GasOptn").BoolValue)
            {
                if (GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").BoolValue)
                {
                    rho = (double)GetInput("rhoInput").InputUnit;
                }
                else
                {
                    double rhoD = (double)GetInput("rhoDInput").InputUnit;
                    double P1 = (double)GetInput("P1Input").InputUnit;
                    double deltaP = (double)GetInput("deltaPInput").InputUnit;

                    if (GetOptionGroup("o_StdOptnGp").GetOption("1991Optn").BoolValue)
                    {
                        double k = (double)GetInput("kInput").InputUnit;
                        // The 1991 path passes n = 1/k. For example, k = 1.4 gives n ≈ 0.714.
                        double n = 1.0 / k;
                        rho = C150.UpstreamDensityCalculation(rhoD, P1, deltaP, n);
                    }
                    else
                    {
                        double T3 = (double)GetInput("T3Input").InputUnit;
                        // T1 is read from the intermediate, so it is Calc_T_d2u's value when
                        // downstream temperature is selected and T1Input otherwise.
                        double T1 = (double)GetIntermediate("T1").OutputUnit;
                        double Z3 = (double)GetInput("Z3Input").InputUnit;
                        double Z1 = (double)GetInput("Z1Input").InputUnit;
                        rho = C150.UpstreamDensityCalculation(rhoD, P1, deltaP, T1, T3, Z1, Z3);
                    }
                }
            }
            else
            {
                rho = (double)GetInput("rhoInput").InputUnit;
            }
            return rho;
        }

        /// <summary>
        /// Returns {Cd, Qm, ReD} in that order for GetOVCdOutput. Every path except the
        /// Reynolds-dependent one computes in a single pass. It reads β, E1, D, rho and d through
        /// the intermediates, each of which recomputes its own chain.
        /// </summary>
        private double[] CalcOVCd()
        {
            double deltaP = (double)GetInput("deltaPInput").InputUnit;
            double u1 = (double)GetInput("u1Input").InputUnit;
            double Du = (double)GetInput("DuInput").InputUnit;
            double beta = (double)GetIntermediate("Beta").OutputUnit;
            double E1 = (double)GetIntermediate("E1").OutputUnit;
            double D = (double)GetIntermediate("D").OutputUnit;
            double rho = (double)GetIntermediate("rho").OutputUnit;
            double d = (double)GetIntermediate("d").OutputUnit;
            double Cd = 0.0;
            double Qm = 0.0;
            double ReD = 0.0;
            int C_RD_Optn = 0; // stores the coefficient of discharge option on re-double calculations

            // Intermediate values used on Re-Double Calculations
            if (GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn").BoolValue) // Simple calculation (use user entered Cd)
            {
                C_RD_Optn = 0;
            }
            else if (GetOptionGroup("o_v_CdOptnGp").GetOption("ReynoldOptn").BoolValue) // Re-Double calculation
            {
                C_RD_Optn = 1;
            }
            else if (GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn").BoolValue) // Re-Single calculation
            {
                C_RD_Optn = 2;
            }
            else if (GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn").BoolValue) // Re-Single calculation
            {
                C_RD_Optn = 3;
            }
            else if (GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn").BoolValue) // Re-Single calculation
            {
                C_RD_Optn = 4;
            }
            else
            {
                // The remaining option, the venturi nozzle, falls through to code 5.
                C_RD_Optn = 5;
            }

            // Both calibration lists are built on every call, although only the code 1 path passes
            // them on.
            List<double> RList = new List<double>();
            foreach (Input inp in GetInput("RInput").Multiples)
            {
                RList.Add((double)inp.InputUnit);
            }
            List<double> CList = new List<double>();
            foreach (Input inp in GetInput("CInput").Multiples)
            {
                CList.Add((double)inp.InputUnit);
            }

            if (C_RD_Optn != 1)
            {
                if (C_RD_Optn == 0)
                {
                    Cd = (double)GetInput("CdInput").InputUnit;
                }
                else if (C_RD_Optn == 2 || C_RD_Optn == 3 || C_RD_Optn == 4 || C_RD_Optn == 5)
                {
                    // Codes 2 to 5 are passed straight to Calc_Cdv, so changing the numbering
                    // above changes which convergent type it computes for.
                    Cd = ISO5167Functions.Calc_Cdv(beta, C_RD_Optn);
                }
                Qm = ISO5167Functions.Calc_Qm(Cd, beta, E1, D, deltaP, rho);
                // ReD is derived from the flow just found, using u1 and the corrected D. For a
                // user-entered Cd the ReD intermediate is not activated, so this value is not
                // shown.
                ReD = ISO5167Functions.Calc_ReD(Qm, u1, D);
            }

            // Re-Double calculations
            if (C_RD_Optn == 1)
            {
                // The iterative result is laid out as rows 0, 1 and 2 in column 0, holding Qm, Cd
                // and ReD. It is reordered here into the {Cd, Qm, ReD} order returned below.
                double[,] temparr2 = ISO5167Functions.IvCalc_Qm(deltaP, d, D, Du, rho, u1, E1, beta, RList, CList);
                Cd = temparr2[1, 0];
                Qm = temparr2[0, 0];
                ReD = temparr2[2, 0];
            }
            return new double[] { Cd, Qm, ReD };
        }

        /// <summary>
        /// Index 0 is Cd, 1 is Qm and 2 is ReD. Each call reruns CalcOVCd in full.
        /// </summary>
        private double GetOVCdOutput(int i)
        {
            return this.CalcOVCd()[i];
        }

        #endregion
    }
}
