/*
 * Computes wet-gas mass flow through a Venturi by fixed-point iteration. It registers inputs,
 * option groups, intermediates and outputs with the Calculation base, and InitActivations ties
 * them to the xLM and xMass options. Apart from Y, every intermediate and output is a lambda that
 * calls one of four solvers and picks one cell of the 2-D array it returns: pressure-loss ratio
 * (Calc_CRHG_Yin), gas mass fraction (Calc_CRHG_X), liquid mass flow (Calc_CRHG_qm_l) or total
 * mass flow (Calc_CRHG_qm_tot). All four start from a dry-gas flow estimate and repeat one shared
 * chain of Froude number, eps0, n, C, wet gas factor and qmg. They stop when the relative change
 * in qmg is at most 1e-8 or after 100 passes.
 */
using System;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Has no instance fields, so every solver call reads the current inputs and options again
    /// through GetInput and GetOptionGroup and recomputes from scratch.
    /// </summary>
    public class C313 : Calculation
    {
        /// <summary>
        /// These constants are copied into the base-class metadata properties by the constructor.
        /// </summary>
        public const string CalcTitle = "ISO TR11583 - Wet gas Venturi";
        public const string CalcCRef = "C313";
        public const string CalcFRef = "F111";
        public const string CalcKRef = "K244";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "22/04/2019";

        public C313()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes DateTime.Parse read the string as day/month/year; a
            // month-first culture would reject it.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Wires option state to items. CalculateFromMassRatio enables the xMass group, and each
        /// xMass choice enables its own input and its own set of results.
        /// CalculateFromPressureRatio enables the Y-based results and the deltaOmega input.
        /// </summary>
        protected override void InitActivations()
        {
            // Only the mass-ratio mode activates the xMass group, so the gas-fraction, liquid-flow
            // and total-flow choices matter only in that mode.
            GetOptionGroup("xLM").GetOption("CalculateFromMassRatio").Activates(GetOptionGroup("xMass"));

            // kappa is read by Expansibility only in its Calc_Ev branch, and epsilon only in its
            // user-entered branch, so each input is activated by the matching Epsilon option.
            GetOptionGroup("Epsilon").GetOption("Calculated").Activates(GetInput("kappa"));
            GetOptionGroup("Epsilon").GetOption("UserEntered").Activates(GetInput("epsilon"));
            GetOptionGroup("xMass").GetOption("GasMassFraction").Activates(GetInput("chi"));
            GetOptionGroup("xMass").GetOption("LiquidMassFlowRate").Activates(GetInput("qm_l"));
            GetOptionGroup("xMass").GetOption("TotalMassFlowRate").Activates(GetInput("qm_tot"));


            // Every item here is filled by Calc_CRHG_Yin, except Y itself. Y comes from
            // PressureLossIncreaseDueToWetness, the only reader of deltaOmega.
            Option mode_p = GetOptionGroup("xLM").GetOption("CalculateFromPressureRatio");
            mode_p.Activates(GetIntermediate("CalculateFromPressureRatio_Y"));
            mode_p.Activates(GetIntermediate("CalculateFromPressureRatio_Frg"));
            mode_p.Activates(GetIntermediate("CalculateFromPressureRatio_Frg_th"));
            mode_p.Activates(GetIntermediate("CalculateFromPressureRatio_CCh"));
            mode_p.Activates(GetIntermediate("CalculateFromPressureRatio_n"));
            mode_p.Activates(GetIntermediate("CalculateFromPressureRatio_X"));
            mode_p.Activates(GetIntermediate("CalculateFromPressureRatio_Ymax"));
            mode_p.Activates(GetIntermediate("CalculateFromPressureRatio_Cd"));
            mode_p.Activates(GetOutput("CalculateFromPressureRatio_Phi"));
            mode_p.Activates(GetOutput("CalculateFromPressureRatio_qm_g"));
            mode_p.Activates(GetInput("deltaOmega"));

            // mode_m, mode_ql and mode_qt all fetch the same CalculateFromMassRatio option. The
            // three groups of calls differ only in the xMass option passed as the second argument.
            Option mode_m = GetOptionGroup("xLM").GetOption("CalculateFromMassRatio");
            mode_m.Activates(GetIntermediate("CalculateFromGasMassRatio_Cd"), GetOptionGroup("xMass").GetOption("GasMassFraction"));
            mode_m.Activates(GetIntermediate("CalculateFromGasMassRatio_Frg"), GetOptionGroup("xMass").GetOption("GasMassFraction"));
            mode_m.Activates(GetIntermediate("CalculateFromGasMassRatio_Frg_th"), GetOptionGroup("xMass").GetOption("GasMassFraction"));
            mode_m.Activates(GetIntermediate("CalculateFromGasMassRatio_CCh"), GetOptionGroup("xMass").GetOption("GasMassFraction"));
            mode_m.Activates(GetIntermediate("CalculateFromGasMassRatio_n"), GetOptionGroup("xMass").GetOption("GasMassFraction"));
            mode_m.Activates(GetIntermediate("CalculateFromGasMassRatio_X"), GetOptionGroup("xMass").GetOption("GasMassFraction"));
            mode_m.Activates(GetOutput("CalculateFromGasMassRatio_Phi"), GetOptionGroup("xMass").GetOption("GasMassFraction"));
            mode_m.Activates(GetOutput("CalculateFromGasMassRatio_qm_g"), GetOptionGroup("xMass").GetOption("GasMassFraction"));


            Option mode_ql = GetOptionGroup("xLM").GetOption("CalculateFromMassRatio");
            mode_ql.Activates(GetIntermediate("CalculateFromLiquidMassFlowRateRatio_Cd"), GetOptionGroup("xMass").GetOption("LiquidMassFlowRate"));
            mode_ql.Activates(GetIntermediate("CalculateFromLiquidMassFlowRateRatio_Frg"), GetOptionGroup("xMass").GetOption("LiquidMassFlowRate"));
            mode_ql.Activates(GetIntermediate("CalculateFromLiquidMassFlowRateRatio_Frg_th"), GetOptionGroup("xMass").GetOption("LiquidMassFlowRate"));
            mode_ql.Activates(GetIntermediate("CalculateFromLiquidMassFlowRateRatio_CCh"), GetOptionGroup("xMass").GetOption("LiquidMassFlowRate"));
            mode_ql.Activates(GetIntermediate("CalculateFromLiquidMassFlowRateRatio_n"), GetOptionGroup("xMass").GetOption("LiquidMassFlowRate"));
            mode_ql.Activates(GetIntermediate("CalculateFromLiquidMassFlowRateRatio_X"), GetOptionGroup("xMass").GetOption("LiquidMassFlowRate"));
            mode_ql.Activates(GetOutput("CalculateFromLiquidMassFlowRateRatio_Phi"), GetOptionGroup("xMass").GetOption("LiquidMassFlowRate"));
            mode_ql.Activates(GetOutput("CalculateFromLiquidMassFlowRateRatio_qm_g"), GetOptionGroup("xMass").GetOption("LiquidMassFlowRate"));

            // Only the total-flow group has a liquid-flow intermediate, because only
            // Calc_CRHG_qm_tot derives the liquid flow, as qm_tot minus the gas estimate.
            Option mode_qt = GetOptionGroup("xLM").GetOption("CalculateFromMassRatio");
            mode_qt.Activates(GetIntermediate("CalculateFromTotalMassFlowRateRatio_Cd"), GetOptionGroup("xMass").GetOption("TotalMassFlowRate"));
            mode_qt.Activates(GetIntermediate("CalculateFromTotalMassFlowRateRatio_Frg"), GetOptionGroup("xMass").GetOption("TotalMassFlowRate"));
            mode_qt.Activates(GetIntermediate("CalculateFromTotalMassFlowRateRatio_Frg_th"), GetOptionGroup("xMass").GetOption("TotalMassFlowRate"));
            mode_qt.Activates(GetIntermediate("CalculateFromTotalMassFlowRateRatio_CCh"), GetOptionGroup("xMass").GetOption("TotalMassFlowRate"));
            mode_qt.Activates(GetIntermediate("CalculateFromTotalMassFlowRateRatio_n"), GetOptionGroup("xMass").GetOption("TotalMassFlowRate"));
            mode_qt.Activates(GetIntermediate("CalculateFromTotalMassFlowRateRatio_X"), GetOptionGroup("xMass").GetOption("TotalMassFlowRate"));
            mode_qt.Activates(GetIntermediate("CalculateFromTotalMassFlowRateRatio_qml"), GetOptionGroup("xMass").GetOption("TotalMassFlowRate"));
            mode_qt.Activates(GetOutput("CalculateFromTotalMassFlowRateRatio_Phi"), GetOptionGroup("xMass").GetOption("TotalMassFlowRate"));
            mode_qt.Activates(GetOutput("CalculateFromTotalMassFlowRateRatio_qm_g"), GetOptionGroup("xMass").GetOption("TotalMassFlowRate"));
        }

        /// <summary>
        /// No constants are registered; the correlation coefficients are numeric literals inside
        /// the solvers.
        /// </summary>
        protected override void InitConstants()
        {

        }

        /// <summary>
        /// The boolean after the default value is false for exactly deltaOmega, kappa, epsilon,
        /// chi, qm_l and qm_tot, the six inputs that InitActivations switches on by option; every
        /// other input passes true.
        /// </summary>
        protected override void InitInputs()
        {
            //Pipe
            AddInput("PipeData", "Pipe data", "Du", "Pipe diameter (D)", 0.1, true, new UTLength(), LengthUnits.m).ValidRange = new Range(LengthUnits.m, 0.05);
            // alphaD and TDC correct the pipe diameter in CorrectedDiameter. The throat has its
            // own alphad and Tdc, but both diameters are corrected to the same process temperature
            // t1.
            AddInput("PipeData", "alphaD", "Pipe temperature coefficient", 11.1e-6, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("PipeData", "TDC", "Pipe calibration temperature", 20.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            //Flow element
            AddInput("FlowElementData", "Flow element data", "du", "Throat diameter (d)", 60.0e-3, true, new UTLength(), LengthUnits.m);
            AddInput("FlowElementData", "alphad", "Throat temperature coefficient", 16.1e-6, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("FlowElementData", "Tdc", "Venturi calibration temperature", 20.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            //Process data
            AddInput("ProcessData", "Process Data", "p1", "Upstrem Pressure", 60.0, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("ProcessData", "deltap", "Differential Pressure", 500.0, true, new UTPressure(), PressureUnits.mbar);
            // Read only by PressureLossIncreaseDueToWetness, and divided there by deltap, so its
            // unit must be comparable with deltap's.
            AddInput("ProcessData", "deltaOmega", "Permanent Pressure Loss", 125.0, false, new UTPressure(), PressureUnits.mbar);
            AddInput("ProcessData", "Mu", "Dynamic Viscosity", 13.0e-2, true, new UTViscosity(), ViscosityUnits.poise);//Default is g/cm/s, same as Poise (13.0e-2 poise = 13 cP)
            AddInput("ProcessData", "t1", "Upstream Temperature", 20.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("ProcessData", "g", "Gravity", 9.81, true, new UTAcceleration(), AccelerationUnits.mPerSecPerSec);// - default is m/s/s
            AddInput("ProcessData", "kappa", "Isentropic Exponent", 1.3, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("ProcessData", "epsilon", "Expansibility factor", 0.96, false, new UTScalar(), ScalarUnits.Scalar);
            // The solvers take Math.Sqrt(rhog / (rhol - rhog)). Equal densities divide by zero,
            // and rhol below rhog makes the root NaN.
            AddInput("ProcessData", "rhol", "Liquid Density", 1000.0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("ProcessData", "rhog", "Gas Density", 50.0, true, new UTDensity(), DensityUnits.Kgperm3);
            // Calc_CRHG_X uses (1 - chi) / chi: chi = 0 divides by zero, chi = 1 gives X = 0, and
            // the default of about 2/3 gives a ratio of 0.5.
            AddInput("ProcessData", "chi", "Gas Mass Fraction", 0.66666667, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("ProcessData", "qm_l", "Liquid Mass Flow Rate", 0.68, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            AddInput("ProcessData", "qm_tot", "Total Mass Flow Rate", 7.0, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        }

        /// <summary>
        /// Each lambda makes its own solver call and keeps one cell, so this class shares no result
        /// between them. In the mass-ratio solvers [0,1] is X, [1,0] is C, [1,1] is n, [2,0] is
        /// eps0, [2,1] is the pipe Froude number and [2,2] is the throat Froude number.
        /// </summary>
        protected override void InitIntermediates()
        {
            // Calc_CRHG_Yin reads this intermediate back through GetIntermediate(...).Value, so it
            // is the input of the pressure-ratio solver.
            AddIntermediate("Intermediates", "CalculateFromPressureRatio_Y", "Pressure loss increase due to wetness", () => PressureLossIncreaseDueToWetness(), false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromPressureRatio_Frg", "Gas Froude number", () => Calc_CRHG_Yin()[2, 1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromPressureRatio_Frg_th", "Gas Froude number at venturi throat", () => Calc_CRHG_Yin()[2, 2], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromPressureRatio_CCh", "Chisholm coefficient", () => Calc_CRHG_Yin()[1, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromPressureRatio_n", "n", () => Calc_CRHG_Yin()[1, 1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromPressureRatio_X", "X", () => Calc_CRHG_Yin()[0, 1], false, new UTScalar(), ScalarUnits.Scalar);
            // Calc_CRHG_Yin puts Ymax at [0,2] and moves qmg to [1,2]; the other three solvers
            // keep qmg at [0,2].
            AddIntermediate("Intermediates", "CalculateFromPressureRatio_Ymax", "Ymax", () => Calc_CRHG_Yin()[0, 2], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromPressureRatio_Cd", "Discharge coefficient", () => Calc_CRHG_Yin()[2, 0], false, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("Intermediates", "CalculateFromGasMassRatio_Cd", "Discharge coefficient", () => Calc_CRHG_X()[2, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromGasMassRatio_Frg", "Gas Froude number", () => Calc_CRHG_X()[2, 1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromGasMassRatio_Frg_th", "Gas Froude number at venturi throat", () => Calc_CRHG_X()[2, 2], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromGasMassRatio_CCh", "Chisholm coefficient", () => Calc_CRHG_X()[1, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromGasMassRatio_n", "n", () => Calc_CRHG_X()[1, 1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromGasMassRatio_X", "X", () => Calc_CRHG_X()[0, 1], false, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("Intermediates", "CalculateFromLiquidMassFlowRateRatio_Cd", "Discharge coefficient", () => Calc_CRHG_qm_l()[2, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromLiquidMassFlowRateRatio_Frg", "Gas Froude number", () => Calc_CRHG_qm_l()[2, 1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromLiquidMassFlowRateRatio_Frg_th", "Gas Froude number at venturi throat", () => Calc_CRHG_qm_l()[2, 2], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromLiquidMassFlowRateRatio_CCh", "Chisholm coefficient", () => Calc_CRHG_qm_l()[1, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromLiquidMassFlowRateRatio_n", "n", () => Calc_CRHG_qm_l()[1, 1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromLiquidMassFlowRateRatio_X", "X", () => Calc_CRHG_qm_l()[0, 1], false, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("Intermediates", "CalculateFromTotalMassFlowRateRatio_Cd", "Discharge coefficient", () => Calc_CRHG_qm_tot()[2, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromTotalMassFlowRateRatio_Frg", "Gas Froude number", () => Calc_CRHG_qm_tot()[2, 1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromTotalMassFlowRateRatio_Frg_th", "Gas Froude number at venturi throat", () => Calc_CRHG_qm_tot()[2, 2], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromTotalMassFlowRateRatio_CCh", "Chisholm coefficient", () => Calc_CRHG_qm_tot()[1, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromTotalMassFlowRateRatio_n", "n", () => Calc_CRHG_qm_tot()[1, 1], false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "CalculateFromTotalMassFlowRateRatio_X", "X", () => Calc_CRHG_qm_tot()[0, 1], false, new UTScalar(), ScalarUnits.Scalar);
            // Cell [1,2] holds the liquid flow only in Calc_CRHG_qm_tot. This item shows it in
            // kg/h, while the gas flow outputs use kg/s.
            AddIntermediate("Intermediates", "CalculateFromTotalMassFlowRateRatio_qml", "Liquid mass flow rate", () => Calc_CRHG_qm_tot()[1, 2], false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
        }

        /// <summary>
        /// All four groups are radio groups. The option added with true is the first in each:
        /// UserEntered, Hydrocarbon, CalculateFromMassRatio and GasMassFraction. Only the xMass
        /// group passes false as its last argument.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup isEpsOptionGroup = AddOptionGroup(OptionGroupType.Radio, "Epsilon", "Expansibility factor", true);
            isEpsOptionGroup.AddNamedOption("UserEntered", "User Entered", true);
            isEpsOptionGroup.AddNamedOption("Calculated", "Calculated", false);

            // The solvers turn Water into C_Beta = 1.35 and Hydrocarbon into 1.0. The pipe Froude
            // number is divided by C_Beta in n, Ymax and X.
            OptionGroup flowingLiqOptionGroup = AddOptionGroup(OptionGroupType.Radio, "Liq_type", "Liquid", true);
            flowingLiqOptionGroup.AddNamedOption("Hydrocarbon", "Hydrocarbon", true);
            flowingLiqOptionGroup.AddNamedOption("Water", "Water", false);

            OptionGroup modeOptionGroup = AddOptionGroup(OptionGroupType.Radio, "xLM", "Lockhart-Martinelli parameter", true);
            modeOptionGroup.AddNamedOption("CalculateFromMassRatio", "Calculate From Mass Ratio", true);
            modeOptionGroup.AddNamedOption("CalculateFromPressureRatio", "Calculate From Pressure Ratio", false);

            OptionGroup modeOptionGroup2 = AddOptionGroup(OptionGroupType.Radio, "xMass", "Lockhart-Martinelli mass input", false);
            modeOptionGroup2.AddNamedOption("GasMassFraction", "Gas Mass Fraction", true);
            modeOptionGroup2.AddNamedOption("LiquidMassFlowRate", "Liquid Mass Flow Rate", false);
            modeOptionGroup2.AddNamedOption("TotalMassFlowRate", "Total Mass Flow Rate", false);
        }

        /// <summary>
        /// Phi is cell [0,0] of every solver, the variable Frg1 there, which divides the flow as
        /// the wet gas factor.
        /// </summary>
        protected override void InitOutputs()
        {
            AddOutput("Output", "CalculateFromPressureRatio_Phi", "Wet gas correction factor", () => Calc_CRHG_Yin()[0, 0], false, new UTScalar(), ScalarUnits.Scalar);
            // When Calc_CRHG_Yin exits early because Y/Ymax reaches 0.65, cells [0,0] and [1,2]
            // are -1, so both outputs show -1.
            AddOutput("Output", "CalculateFromPressureRatio_qm_g", "Gas mass flow rate", () => Calc_CRHG_Yin()[1, 2], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            AddOutput("Output", "CalculateFromGasMassRatio_Phi", "Wet gas correction factor", () => Calc_CRHG_X()[0, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Output", "CalculateFromGasMassRatio_qm_g", "Gas mass flow rate", () => Calc_CRHG_X()[0, 2], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            AddOutput("Output", "CalculateFromLiquidMassFlowRateRatio_Phi", "Wet gas correction factor", () => Calc_CRHG_qm_l()[0, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Output", "CalculateFromLiquidMassFlowRateRatio_qm_g", "Gas mass flow rate", () => Calc_CRHG_qm_l()[0, 2], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);

            AddOutput("Output", "CalculateFromTotalMassFlowRateRatio_Phi", "Wet gas correction factor", () => Calc_CRHG_qm_tot()[0, 0], false, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Output", "CalculateFromTotalMassFlowRateRatio_qm_g", "Gas mass flow rate", () => Calc_CRHG_qm_tot()[0, 2], false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
        }

        /// <summary>
        /// The user-entered expansibility factor, or the one computed from kappa when the Epsilon
        /// option is Calculated.
        /// </summary>
        private double Expansibility(double kappa, double deltaP, double p1, double beta)
        {
            // The user-entered branch ignores kappa, deltaP, p1 and beta; the calculated branch
            // passes them unchanged to ISO5167Functions.Calc_Ev.
            return GetOptionGroup("Epsilon").GetOption("UserEntered").BoolValue ? (double)GetInput("epsilon").InputUnit : ISO5167Functions.Calc_Ev(kappa, deltaP, p1, beta);
        }

        /// <summary>
        /// Linear thermal expansion from the calibration temperature to t1, used for both the pipe
        /// and the throat diameter.
        /// </summary>
        private double CorrectedDiameter(double du, double alphad, double t1, double tdc)
        {
            // Example: 0.06 m with coefficient 16.1e-6 at t1 = 70 and tdc = 20 gives 0.06 * (1 +
            // 16.1e-6 * 50) = 0.0600483 m; at t1 = tdc the diameter is unchanged.
            return du * (1 + alphad * (t1 - tdc));
        }

        /// <summary>
        /// Y: the measured ratio of permanent pressure loss to differential pressure, minus the
        /// dry-gas ratio 0.0896 + 0.48 * beta^9. deltap = 0 divides by zero.
        /// </summary>
        private double PressureLossIncreaseDueToWetness()
        {
            double deltaOmega = (double)GetInput("deltaOmega").InputUnit;
            double deltaP = (double)GetInput("deltap").InputUnit;
            double dutemp = (double)GetInput("du").InputUnit;
            double alphadd = (double)GetInput("alphad").InputUnit;
            double t1 = (double)GetInput("t1").InputUnit;
            double Tdcd = (double)GetInput("Tdc").InputUnit;
            double Dutemp = (double)GetInput("Du").InputUnit;
            double alphaDD = (double)GetInput("alphaD").InputUnit;
            double TDCc = (double)GetInput("TDC").InputUnit;

            // Each diameter is corrected with its own coefficient and calibration temperature
            // before beta is formed, matching the solvers.
            double du = CorrectedDiameter(dutemp, alphadd, t1, Tdcd);
            double Du = CorrectedDiameter(Dutemp, alphaDD, t1, TDCc);
            double ratio = du / Du;

            // Example: beta = 0.6 gives 0.6^9 = 0.0100777 and a dry term of 0.0896 + 0.0048373 =
            // 0.0944373. With 125 over 500 the ratio is 0.25, so Y = 0.1555627.
            return deltaOmega / deltaP - (0.0896 + 0.48 * Math.Pow(ratio, 9.0));
        }

        /// <summary>
        /// Solves for gas flow when the total mass flow is given. Each pass splits qm_tot into gas
        /// qmg and liquid tmp_qml and recomputes X from that split. Row 0 of the result holds Frg1,
        /// Xviscd and qmg; row 1 holds C, n and the liquid flow; row 2 holds eps0 and the pipe and
        /// throat Froude numbers.
        /// </summary>
        private double[,] Calc_CRHG_qm_tot()
        {
            double Du = (double)GetInput("Du").InputUnit;
            double alphaD = (double)GetInput("alphaD").InputUnit;
            double t1 = (double)GetInput("t1").InputUnit;
            double TDC = (double)GetInput("TDC").InputUnit;
            double deltaP = (double)GetInput("deltap").InputUnit;
            double qm_tot = (double)GetInput("qm_tot").InputUnit;

            double rhol = (double)GetInput("rhol").InputUnit;
            double rhog = (double)GetInput("rhog").InputUnit;
            double g = (double)GetInput("g").InputUnit;
            double du = (double)GetInput("du").InputUnit;
            double kappa = (double)GetInput("kappa").InputUnit;
            double eps00 = 1.0;
            double p1 = (double)GetInput("p1").InputUnit;
            double alphad = (double)GetInput("alphad").InputUnit;
            double TDCd = (double)GetInput("Tdc").InputUnit;
            // BL is 1 for Water and 0 otherwise; it is used only to pick C_Beta.
            int BL = GetOptionGroup("Liq_type").GetOption("Water").BoolValue ? 1 : 0;

            double D = CorrectedDiameter(Du, alphaD, t1, TDC);
            double d = CorrectedDiameter(du, alphad, t1, TDCd);
            double beta = d / D;
            // Dividing by eps00 = 1 leaves the pressures unchanged.
            double epsilon = Expansibility(kappa, deltaP / eps00, p1 / eps00, beta);
            int Iter = 0;

            //Coefficients
            double err = 1.0, Xviscd = 1.0, eps0 = 1.0, Frg1 = 1.0, C = 0.0;
            // C_Beta divides the pipe Froude number in the n correlation: 1.35 for water and 1.0
            // for hydrocarbon.
            double C_Beta = BL == 1 ? 1.35 : 1.0;
            // The dry-gas starting estimate has eps0 = 1 and Frg1 = 1. Example: D = 0.1, beta =
            // 0.6, deltaP = 50000, rhog = 50 and epsilon = 0.96 give 1/0.93295 * 0.96 * 0.0028274
            // * 2236.07 = 6.506.
            double qmg = eps0 / Math.Sqrt(1.0 - Math.Pow(beta, 4.0)) * epsilon * (Math.PI / 4.0) * Math.Pow(D, 2.0) * Math.Pow(beta, 2.0) * (Math.Sqrt(2.0 * deltaP * rhog) / Frg1);

            double tmp_n = 0.0;
            double tmp_Frg2 = 0.0;
            double tmp_Frg1 = 0.0;
            double tmp_qml = 0.0;

            // There is no non-convergence flag: after 100 passes the last values are returned. A
            // NaN err fails the comparison and ends the loop after that pass.
            while ((Math.Abs(err) > 0.00000001) && (Iter < 100))
            {
                Iter = Iter + 1;
                double qmgp = qmg;

                // The liquid flow is recomputed from the latest gas estimate, so it shrinks as qmg
                // grows. If qmg exceeds qm_tot it turns negative, and so does Xviscd.
                tmp_qml = qm_tot - qmg;

                // Pipe gas Froude number from the current qmg. Example: qmg = 6.506, rhog = 50,
                // rhol = 1000, D = 0.1, g = 9.81 give 26.02 / 1.5558 * 0.2294 = 3.84.
                tmp_Frg1 = 4.0 * qmg / (rhog * Math.PI * Math.Pow(D, 2.0) * Math.Sqrt(g * D)) * Math.Sqrt(rhog / (rhol - rhog));
                // Throat Froude number: dividing by beta^2.5 (0.2789 for beta = 0.6) turns 3.84
                // into about 13.8.
                tmp_Frg2 = tmp_Frg1 / Math.Pow(beta, 2.5);
                // Uses the Xviscd of the previous pass, which is 1 on the first pass. The Math.Min
                // factor stays at 1 once X reaches 0.016. Example: throat Froude 13.8 gives 1 -
                // 0.0463 * 0.502 = 0.977.
                eps0 = 1.0 - 0.0463 * Math.Pow(Math.E, (-0.05 * tmp_Frg2)) * Math.Min(1.0, Math.Sqrt(Xviscd / 0.016));
                // The second term is a floor on n: for beta = 0.6 it is 0.392 - 0.0648 = 0.3272.
                // The first term rises toward 0.5182 as the Froude number grows.
                tmp_n = Math.Max(0.583 - 0.18 * Math.Pow(beta, 2.0) - 0.578 * Math.Pow(Math.E, (-0.8 * tmp_Frg1 / C_Beta)), 0.392 - 0.18 * Math.Pow(beta, 2.0));
                // Symmetric in the density ratio. Example: rhol/rhog = 20 and n = 0.3272 give
                // 2.665 + 0.375 = 3.04.
                C = Math.Pow(rhol / rhog, tmp_n) + Math.Pow(rhog / rhol, tmp_n);
                // X as the liquid-to-gas flow ratio scaled by sqrt(rhog / rhol), taken from the
                // split made at the start of this pass.
                Xviscd = tmp_qml / qmg * Math.Sqrt(rhog / rhol);
                // Wet gas factor: X = 0 gives exactly 1, and X = 0.1118 with C = 3.04 gives
                // sqrt(1.3524) = 1.163.
                Frg1 = Math.Sqrt(1.0 + C * Xviscd + Math.Pow(Xviscd, 2.0));
                // Same formula as the starting estimate, with eps0 in place of 1 and the wet gas
                // factor in the denominator, which lowers qmg as X rises.
                qmg = eps0 / Math.Sqrt(1.0 - Math.Pow(beta, 4.0)) * epsilon * (Math.PI / 4.0) * Math.Pow(D, 2.0) * Math.Pow(beta, 2.0) * (Math.Sqrt(2.0 * deltaP * rhog) / Frg1);
                // Relative change between passes. A qmgp of 0 makes it NaN or infinite.
                err = (qmg - qmgp) / qmgp;
            }



            // The indices used by InitIntermediates and InitOutputs depend on this layout, so the
            // positions must not move.
            double[,] ret = new double[,]{
                    { Frg1, Xviscd, qmg },
                    { C, tmp_n, tmp_qml },
                    { eps0, tmp_Frg1, tmp_Frg2 }
                };

            return ret;
        }




        /// <summary>
        /// Solves for gas flow when the liquid mass flow qm_l is fixed. X changes each pass only
        /// because qmg does. The layout matches Calc_CRHG_qm_tot, except that cell [1,2] holds the
        /// pass count.
        /// </summary>
        private double[,] Calc_CRHG_qm_l()
        {
            double Du = (double)GetInput("Du").InputUnit;
            double alphaD = (double)GetInput("alphaD").InputUnit;
            double t1 = (double)GetInput("t1").InputUnit;
            double TDC = (double)GetInput("TDC").InputUnit;
            double deltaP = (double)GetInput("deltap").InputUnit;
            double qm_l = (double)GetInput("qm_l").InputUnit;

            double rhol = (double)GetInput("rhol").InputUnit;
            double rhog = (double)GetInput("rhog").InputUnit;
            double g = (double)GetInput("g").InputUnit;
            double du = (double)GetInput("du").InputUnit;
            double alphad = (double)GetInput("alphad").InputUnit;
            double TDCd = (double)GetInput("Tdc").InputUnit;
            double kappa = (double)GetInput("kappa").InputUnit;
            double eps00 = 1.0;
            double p1 = (double)GetInput("p1").InputUnit;
            int BL = GetOptionGroup("Liq_type").GetOption("Water").BoolValue ? 1 : 0;

            double D = CorrectedDiameter(Du, alphaD, t1, TDC);
            double d = CorrectedDiameter(du, alphad, t1, TDCd);
            double beta = d / D;
            double epsilon = Expansibility(kappa, deltaP / eps00, p1 / eps00, beta);
            int Iter = 0;

            //Coefficients
            double err = 1.0, Frg1 = 1.0, eps0 = 1.0, Xviscd = 1.0;
            double C_Beta = BL == 1 ? 1.35 : 1.0;
            double qmg = eps0 / Math.Sqrt(1.0 - Math.Pow(beta, 4.0)) * epsilon * (Math.PI / 4.0) * Math.Pow(D, 2.0) * Math.Pow(beta, 2.0) * (Math.Sqrt(2.0 * deltaP * rhog) / Frg1);

            double C = 0.0;
            double tmp_n = 0.0;
            double tmp_Frg1 = 0.0;
            double tmp_Frg2 = 0.0;

            while ((Math.Abs(err) > 0.00000001) && (Iter < 100))
            {
                Iter = Iter + 1;
                double qmgp = qmg;

                tmp_Frg1 = 4.0 * qmg / (rhog * Math.PI * Math.Pow(D, 2.0) * Math.Sqrt(g * D)) * Math.Sqrt(rhog / (rhol - rhog));
                tmp_Frg2 = tmp_Frg1 / Math.Pow(beta, 2.5);
                eps0 = 1.0 - 0.0463 * Math.Pow(Math.E, (-0.05 * tmp_Frg2)) * Math.Min(1.0, Math.Sqrt(Xviscd / 0.016));
                tmp_n = Math.Max(0.583 - 0.18 * Math.Pow(beta, 2.0) - 0.578 * Math.Pow(Math.E, (-0.8 * tmp_Frg1 / C_Beta)), 0.392 - 0.18 * Math.Pow(beta, 2.0));
                // Here Xviscd is computed before C, unlike in Calc_CRHG_qm_tot. The order has no
                // effect, because C depends only on n and the densities.
                Xviscd = qm_l / qmg * Math.Sqrt(rhog / rhol);
                C = Math.Pow(rhol / rhog, tmp_n) + Math.Pow(rhog / rhol, tmp_n);
                Frg1 = Math.Sqrt(1.0 + C * Xviscd + Math.Pow(Xviscd, 2.0));
                qmg = eps0 / Math.Sqrt(1.0 - Math.Pow(beta, 4.0)) * epsilon * (Math.PI / 4.0) * Math.Pow(D, 2.0) * Math.Pow(beta, 2.0) * (Math.Sqrt(2.0 * deltaP * rhog) / Frg1);
                err = (qmg - qmgp) / qmgp;
            }





            // Cells [0,0], [0,1], [0,2], [1,0], [1,1] and row 2 are read by the
            // LiquidMassFlowRateRatio intermediates and outputs.
            double[,] returns = new double[,]{
                    { Frg1, Xviscd, qmg },
                    { C, tmp_n, Iter },
                    { eps0, tmp_Frg1, tmp_Frg2 }
                };

            return returns;
        }

        /// <summary>
        /// Solves for gas flow from the gas mass fraction chi. X depends only on chi and the
        /// densities, so it is fixed before the loop, and only eps0, n, C, Frg1 and qmg change
        /// between passes.
        /// </summary>
        private double[,] Calc_CRHG_X()
        {
            double Du = (double)GetInput("Du").InputUnit;
            double alphaD = (double)GetInput("alphaD").InputUnit;
            double t1 = (double)GetInput("t1").InputUnit;
            double TDC = (double)GetInput("TDC").InputUnit;
            double deltaP = (double)GetInput("deltap").InputUnit;

            double rhol = (double)GetInput("rhol").InputUnit;
            double rhog = (double)GetInput("rhog").InputUnit;
            double g = (double)GetInput("g").InputUnit;
            double kappa = (double)GetInput("kappa").InputUnit;
            double p1 = (double)GetInput("p1").InputUnit;

            double eps00 = 1.0;

            double du = (double)GetInput("du").InputUnit;
            double alphad = (double)GetInput("alphad").InputUnit;
            double TDCd = (double)GetInput("Tdc").InputUnit;
            double chi = (double)GetInput("chi").InputUnit;
            int BL;
            if (GetOptionGroup("Liq_type").GetOption("Water").BoolValue)
            {
                BL = 1;
            }
            else
            {
                BL = 0;
            }


            double d = CorrectedDiameter(du, alphad, t1, TDCd);
            double D = CorrectedDiameter(Du, alphaD, t1, TDC);
            double beta = d / D;
            double epsilon = Expansibility(kappa, deltaP / eps00, p1 / eps00, beta);
            int Iter = 0;

            //Coefficients
            double err = 1.0, Frg1 = 1.0, eps0 = 1.0;
            double C_Beta = BL == 1 ? 1.35 : 1.0;
            // Example: chi = 2/3, rhog = 50 and rhol = 1000 give 0.5 * sqrt(0.05) = 0.1118.
            double Xviscd = (1.0 - chi) / chi * Math.Sqrt(rhog / rhol);
            double qmg = eps0 / Math.Sqrt(1.0 - Math.Pow(beta, 4.0)) * epsilon * (Math.PI / 4.0) * Math.Pow(D, 2.0) * Math.Pow(beta, 2.0) * (Math.Sqrt(2.0 * deltaP * rhog) / Frg1);

            double C = 0.0;
            double tmp_n = 0.0;
            double tmp_Frg1 = 0.0;
            double tmp_Frg2 = 0.0;

            while ((Math.Abs(err) > 0.00000001) && (Iter < 100))
            {
                Iter = Iter + 1;
                double qmgp = qmg;

                tmp_Frg1 = 4.0 * qmg / (rhog * Math.PI * Math.Pow(D, 2.0) * Math.Sqrt(g * D)) * Math.Sqrt(rhog / (rhol - rhog));
                tmp_Frg2 = tmp_Frg1 / Math.Pow(beta, 2.5);
                eps0 = 1.0 - 0.0463 * Math.Pow(Math.E, (-0.05 * tmp_Frg2)) * Math.Min(1.0, Math.Sqrt(Xviscd / 0.016));
                tmp_n = Math.Max(0.583 - 0.18 * Math.Pow(beta, 2.0) - 0.578 * Math.Pow(Math.E, (-0.8 * tmp_Frg1 / C_Beta)), 0.392 - 0.18 * Math.Pow(beta, 2.0));

                C = Math.Pow(rhol / rhog, tmp_n) + Math.Pow(rhog / rhol, tmp_n);
                Frg1 = Math.Sqrt(1.0 + C * Xviscd + Math.Pow(Xviscd, 2.0));
                qmg = eps0 / Math.Sqrt(1.0 - Math.Pow(beta, 4.0)) * epsilon * (Math.PI / 4.0) * Math.Pow(D, 2.0) * Math.Pow(beta, 2.0) * (Math.Sqrt(2.0 * deltaP * rhog) / Frg1);
                err = (qmg - qmgp) / qmgp;
            }



            // The layout matches Calc_CRHG_qm_l, with the pass count at [1,2].
            double[,] returns = new double[,]{
                    { Frg1, Xviscd, qmg },
                    { C, tmp_n, Iter },
                    { eps0, tmp_Frg1, tmp_Frg2 }
                };

            return returns;
        }

        /// <summary>
        /// Solves for gas flow from the pressure-loss ratio Y. Each pass computes Ymax from the
        /// Froude number and inverts the Y/X correlation for X. It returns early with -1 results
        /// when Y/Ymax reaches 0.65.
        /// </summary>
        private double[,] Calc_CRHG_Yin()
        {
            double Du = (double)GetInput("Du").InputUnit;
            double alphaD = (double)GetInput("alphaD").InputUnit;
            double t1 = (double)GetInput("t1").InputUnit;
            double TDC = (double)GetInput("TDC").InputUnit;
            double deltaP = (double)GetInput("deltap").InputUnit;
            double rhol = (double)GetInput("rhol").InputUnit;
            double rhog = (double)GetInput("rhog").InputUnit;
            double g = (double)GetInput("g").InputUnit;

            double D = CorrectedDiameter(Du, alphaD, t1, TDC);
            // This is the value defined by PressureLossIncreaseDueToWetness, so deltaOmega feeds
            // this solver only through it.
            double Y = GetIntermediate("CalculateFromPressureRatio_Y").Value;
            int BL = GetOptionGroup("Liq_type").GetOption("Water").BoolValue ? 1 : 0;

            double kappa = (double)GetInput("kappa").InputUnit;
            double eps00 = 1.0;
            double du = (double)GetInput("du").InputUnit;
            double alphad = (double)GetInput("alphad").InputUnit;
            double TDCd = (double)GetInput("Tdc").InputUnit;
            double p1 = (double)GetInput("p1").InputUnit;

            double d = CorrectedDiameter(du, alphad, t1, TDCd);

            double beta = d / D;
            double epsilon = Expansibility(kappa, deltaP / eps00, p1 / eps00, beta);

            int Iter = 0;

            //Coefficients
            double err = 1, Frg1 = 1, eps0 = 1, X = 1, C = 0, Ymax = 2 * Y;
            double C_Beta = BL == 1 ? 1.35 : 1.0;
            double qmg = eps0 / Math.Sqrt(1.0 - Math.Pow(beta, 4.0)) * epsilon * (Math.PI / 4.0) * Math.Pow(D, 2.0) * Math.Pow(beta, 2.0) * (Math.Sqrt(2.0 * deltaP * rhog) / Frg1);


            double tmp_n = 0.0;
            double tmp_Frg1 = 0.0;
            double tmp_Frg2 = 0.0;


            // Ymax starts at 2 * Y so the first test sees 0.5 and enters the loop. If Y is 0, 0/0
            // is NaN, the test fails, and the starting values come back unchanged.
            while ((Math.Abs(err) > 0.00000001) && ((Y / Ymax < 0.65) && Iter < 100))
            {
                double qmgp = qmg;

                tmp_Frg1 = 4.0 * qmg / (rhog * Math.PI * Math.Pow(D, 2.0) * Math.Sqrt(g * D)) * Math.Sqrt(rhog / (rhol - rhog));
                tmp_Frg2 = tmp_Frg1 / Math.Pow(beta, 2.5);
                eps0 = 1.0 - 0.0463 * Math.Pow(Math.E, (-0.05 * tmp_Frg2)) * Math.Min(1.0, Math.Sqrt(X / 0.016));
                tmp_n = Math.Max(0.583 - 0.18 * Math.Pow(beta, 2.0) - 0.578 * Math.Pow(Math.E, (-0.8 * tmp_Frg1 / C_Beta)), 0.392 - 0.18 * Math.Pow(beta, 2.0));
                C = Math.Pow(rhol / rhog, tmp_n) + Math.Pow(rhog / rhol, tmp_n);
                // Example: rhog/rhol = 0.05, Froude 3.84 and C_Beta = 1 give 0.61 * e^(-0.55 -
                // 0.173) = 0.296, so Y = 0.156 gives a ratio of 0.525 and the pass continues.
                Ymax = 0.61 * Math.Pow(Math.E, -11.0 * (rhog / rhol) - 0.045 * tmp_Frg1 / C_Beta);
                // At or above 0.65 the log inversion below is not attempted. Only Ymax, Y/Ymax and
                // the pass count are filled; every other slot, Phi and qmg included, is -1.
                if (Y / Ymax >= 0.65)
                {
                    return new double[,]{
                    { -1, -1, Ymax, Y / Ymax },
                    { -1, -1, -1,0 },
                    { -1, -1, -1,Iter }
                };
                }
                else
                {
                    // Inverts Y/Ymax = 1 - exp(-35 * X^0.75 * e^(-0.28 * Froude / C_Beta)).
                    // Example: ratio 0.525 and Froude 3.84 give 0.745 / 11.95 = 0.0624, and
                    // 0.0624^(4/3) = 0.0247.
                    X = Math.Pow(Math.Pow(-Math.Log(1.0 - Y / Ymax) / (35.0 * Math.Pow(Math.E, (-0.28 * tmp_Frg1 / C_Beta))), 4.0), (1.0 / 3.0));

                    Frg1 = Math.Sqrt(1.0 + C * X + Math.Pow(X, 2.0));
                    qmg = eps0 / Math.Sqrt(1.0 - Math.Pow(beta, 4.0)) * epsilon * (Math.PI / 4.0) * Math.Pow(D, 2.0) * Math.Pow(beta, 2.0) * (Math.Sqrt(2.0 * deltaP * rhog) / Frg1);
                    err = (qmg - qmgp) / qmgp;
                }
                // Unlike the other solvers, this one counts a pass only after completing it, so an
                // early return reports the number of completed passes.
                Iter = Iter + 1;
            }


            // Column 3 carries Y/Ymax, the final |err| and the pass count. The wet gas factor
            // stays at [0,0], and qmg is at [1,2] because [0,2] holds Ymax.
            double[,] returns = new double[,]{
                    { Frg1, X, Ymax, Y/Ymax },
                    { C, tmp_n, qmg, Math.Abs(err) },
                    { eps0, tmp_Frg1, tmp_Frg2, Iter }
                };

            return returns;
        }
    }
}
