using System;
using System.Collections.Generic;
using System.Globalization;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Wet gas Venturi: the ISO 5167 Venturi mass flow of C271, taken as the gas over-reading in
    /// a wet gas, corrected by de Leeuw's form of the Chisholm over-reading (exponent n from the
    /// gas densiometric Froude number). The liquid is condensate, water and methanol, given as
    /// mass ratios to the gas and mixed by volume. Inputs are SI.
    /// </summary>
    public class C026 : Calculation
    {
        public const string CalcTitle = "Wet Gas Venturi";
        public const string CalcCRef = "C026";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "13/12/2026";

        /// <summary>
        /// Field initializers run before the base constructor, so c271 already exists when Init*
        /// and the activation code run. The same instance is set up again by ConfigureC271 before
        /// every read.
        /// </summary>
        private readonly C271 c271 = new C271();

        // This calculation's option ids against C271's.
        private static readonly Dictionary<string, string> C271Options = new Dictionary<string, string>
        {
            { "1991", "1991Optn" }, { "2003", "2003Optn" },
            { "UserEntered", "UserEntOptn" }, { "ClassicalAsCast", "as_castOptn" },
            { "ClassicalRoughWelded", "rough-weldedOptn" }, { "ClassicalMachined", "machinedOptn" },
            { "VenturiNozzle", "nozzleOptn" },
            { "Upstream", "UpstrmOptn" }, { "Downstream", "DownstrmOptn" }
        };

        public C026()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
            // ConfigureC271 writes this calculation's SI values into C271's inputs unconverted, so
            // C271's inputs must read in SI.
            c271.AllInputsToSiUnit();
        }

        protected override void InitOptionGroups()
        {
            // Every option id in this group, DischangeCoeff and Temperature must be a key of
            // C271Options. Otherwise ConfigureC271 throws KeyNotFoundException.
            OptionGroup group = AddOptionGroup(OptionGroupType.Radio, "YearStandard", "Standard", true);
            group.AddNamedOption("1991", "ISO 5167-1:1991", true);
            group.AddNamedOption("2003", "ISO 5167-4:2003", false);

            // ConfigureC271 matches this group id as spelled, so renaming it here also means
            // changing it there.
            group = AddOptionGroup(OptionGroupType.Radio, "DischangeCoeff", "Discharge coefficient", true);
            group.AddNamedOption("UserEntered", "User entered", true);
            group.AddNamedOption("ClassicalAsCast", "Classical venturi with 'as cast' convergent section", false);
            group.AddNamedOption("ClassicalRoughWelded", "Classical venturi with rough welded sheet iron convergent section", false);
            group.AddNamedOption("ClassicalMachined", "Classical venturi with machined convergent section", false);
            group.AddNamedOption("VenturiNozzle", "Venturi nozzle", false);

            group = AddOptionGroup(OptionGroupType.Radio, "Temperature", "Temperature", true);
            group.AddNamedOption("Upstream", "Upstream", true);
            group.AddNamedOption("Downstream", "Downstream", false);

            // These single-option groups have nothing to choose. ConfigureC271 sets C271's
            // calculated ε, calculated µJT and 7° cone whatever they hold.
            AddOptionGroup(OptionGroupType.Radio, "ExpansionFactor", "Expansibility factor", true).AddNamedOption("Calculated", "Calculated", true);
            AddOptionGroup(OptionGroupType.Radio, "JouleThom", "Joule-Thomson coefficient", true).AddNamedOption("Calculated", "Calculated", true);
            AddOptionGroup(OptionGroupType.Radio, "ConeAngle", "Exit cone angle", true).AddNamedOption("7", "7°", true);
            AddOptionGroup(OptionGroupType.Radio, "nCalc", "Exponent n", true).AddNamedOption("Calculated", "Calculated (de Leeuw)", true);
            // No equation of this calculation has an expansibility term to include or leave out
            // beyond the ε of the Venturi equation; the option is kept for its callers.
            AddOptionGroup(OptionGroupType.MultipleOption, "Eggy", "Expansibility", true).AddNamedOption("Include expansibility term", "Include expansibility term", false);
            AddOptionGroup(OptionGroupType.Radio, "CondensateDensity", "Condensate density", true).AddNamedOption("UserEntered", "User entered", true);
            AddOptionGroup(OptionGroupType.Radio, "WaterDensity", "Water density", true).AddNamedOption("UserEntered", "User entered", true);
            AddOptionGroup(OptionGroupType.Radio, "MethanolDensity", "Methanol density", true).AddNamedOption("UserEntered", "User entered", true);
        }

        protected override void InitInputs()
        {
            AddInput("Pipe data", "Du", "Pipe diameter (D)", 0.0, true, new UTLength(), LengthUnits.m);
            AddInput("Pipe data", "alphaD", "Pipe temperature coefficient", 0.0, true, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            AddInput("Pipe data", "TDcal", "Pipe calibration temperature", 293.15, true, new UTTemperature(), TemperatureUnits.Kelvin);
            AddInput("Venturi data", "dinu", "Throat diameter (d)", 0.0, true, new UTLength(), LengthUnits.m);
            AddInput("Venturi data", "alphadin", "Throat temperature coefficient", 0.0, true, new UTPerTemperature(), PerTemperatureUnits.Kelvin);
            AddInput("Venturi data", "Tdincal", "Venturi calibration temperature", 293.15, true, new UTTemperature(), TemperatureUnits.Kelvin);
            AddInput("Venturi data", "Cd", "Discharge coefficient", 0.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "P", "Upstream pressure", 0.0, true, new UTPressure(), PressureUnits.Pa);
            AddInput("Process data", "dP", "Differential pressure", 0.0, true, new UTPressure(), PressureUnits.Pa);
            AddInput("Process data", "T", "Upstream temperature", 293.15, true, new UTTemperature(), TemperatureUnits.Kelvin);
            AddInput("Process data", "T3", "Downstream temperature", 293.15, true, new UTTemperature(), TemperatureUnits.Kelvin);
            AddInput("Process data", "k", "Isentropic exponent", 1.3, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "mu", "Dynamic viscosity", 0.0, true, new UTViscosity(), ViscosityUnits.Pas);
            // No Cd option of this calculation depends on the Reynolds number; callers give it.
            AddInput("Process data", "ReDI", "Reynolds number", 0.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Process data", "g", "Gravity", 9.80665, true, new UTAcceleration(), AccelerationUnits.mPerSecPerSec);
            AddInput("Process data", "Rhog", "Gas density", 0.0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Process data", "Rhosg", "Gas standard density", 0.0, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Liquids", "Rhoc", "Condensate density", 0.0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Liquids", "Rhow", "Water density", 0.0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Liquids", "Rhom", "Methanol density", 0.0, true, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Liquids", "Psic", "Condensate to gas mass ratio", 0.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Liquids", "Psiw", "Water to gas mass ratio", 0.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Liquids", "Psim", "Methanol to gas mass ratio", 0.0, true, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            AddIntermediate("Intermediates", "Beta", "Beta ratio", () => C271Value("Beta"), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Cd", "Discharge coefficient", () => C271Value("Cd"), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Epsilon", "Expansibility factor", () => C271Value("E1"), true, new UTScalar(), ScalarUnits.Scalar);
            // Each read runs the full iteration again. F is 1/OR, so 1 for dry gas.
            AddIntermediate("Intermediates", "F", "Correction factor (1/over-reading)", () => WetGasCorrection()[1], true, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitOutputs()
        {
            AddOutput("Outputs", "Qmg_dry", "Gas mass flow rate", () => WetGasCorrection()[0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            // No input gives the water vapour content of the gas, so the saturated gas flow has
            // no value here.
            AddOutput("Outputs", "Qmg_saturated", "Saturated gas mass flow rate", () => double.NaN, true, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            // Qsv_g = Qmg_dry / Rhosg. A zero standard density gives infinity, or NaN when the gas
            // flow is also zero.
            AddOutput("Outputs", "Qsv_g", "Gas standard volume flow rate", () => WetGasCorrection()[0] / (double)GetInput("Rhosg").InputUnit, true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers);
        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Hands the options and inputs to C271 (gas, upstream density, calculated ε and µJT).
        /// </summary>
        private void ConfigureC271()
        {
            // Only these three groups are mapped. All other C271 options are fixed below.
            foreach (string group in new[] { "YearStandard", "DischangeCoeff", "Temperature" })
            {
                foreach (Option option in GetOptionGroup(group).Options)
                {
                    if (option.BoolValue)
                    {
                        string id = C271Options[option.Id];
                        // Each of this calculation's groups feeds one C271 group by name.
                        string target = group == "YearStandard" ? "o_StdOptnGp" : group == "DischangeCoeff" ? "o_v_CdOptnGp" : "o_TempOptnGp";
                        c271.GetOptionGroup(target).GetOption(id).Value = true;
                    }
                }
            }
            // Fixed settings: gas, upstream density, calculated ε and µJT, and a 7° exit cone.
            c271.GetOptionGroup("o_flOptnGp").GetOption("GasOptn").Value = true;
            c271.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").Value = true;
            c271.GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").Value = true;
            c271.GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").Value = true;
            c271.GetOptionGroup("Ex_cnOptnGp").GetOption("Optn_7").Value = true;

            // InputUnit values are SI, matching the SI units set on C271 in the constructor.
            c271.GetInput("DuInput").Value = GetInput("Du").InputUnit;
            c271.GetInput("alphaDInput").Value = GetInput("alphaD").InputUnit;
            c271.GetInput("TDcInput").Value = GetInput("TDcal").InputUnit;
            c271.GetInput("duInput").Value = GetInput("dinu").InputUnit;
            c271.GetInput("alphadInput").Value = GetInput("alphadin").InputUnit;
            c271.GetInput("TdcInput").Value = GetInput("Tdincal").InputUnit;
            c271.GetInput("CdInput").Value = GetInput("Cd").InputUnit;
            c271.GetInput("P1Input").Value = GetInput("P").InputUnit;
            c271.GetInput("deltaPInput").Value = GetInput("dP").InputUnit;
            c271.GetInput("T1Input").Value = GetInput("T").InputUnit;
            c271.GetInput("T3Input").Value = GetInput("T3").InputUnit;
            c271.GetInput("kInput").Value = GetInput("k").InputUnit;
            c271.GetInput("u1Input").Value = GetInput("mu").InputUnit;
            c271.GetInput("rhoInput").Value = GetInput("Rhog").InputUnit;
        }

        private double C271Value(string id)
        {
            // Configuring before each read makes every intermediate reflect the current inputs.
            ConfigureC271();
            return (double)c271.GetIntermediate(id).OutputUnit;
        }

        /// <summary>
        /// de Leeuw: OR = √(1 + C·X + X²), C = (ρl/ρg)^n + (ρg/ρl)^n, X = (qml/qmg)·√(ρg/ρl),
        /// n = 0.41 below Frg = 1.5, else 0.606·(1 − e^(−0.746·Frg)), with
        /// Frg = qmg/(ρg·πD²/4)/√(gD)·√(ρg/(ρl − ρg)); the gas flow is the Venturi reading over
        /// OR, iterated because Frg depends on it. Returns {gas mass flow, 1/OR}.
        /// </summary>
        private double[] WetGasCorrection()
        {
            ConfigureC271();
            // C271's mass flow is the wet-gas (over-read) Venturi reading.
            double qmWet = (double)c271.GetOutput("qm").OutputUnit;
            double D = (double)c271.GetIntermediate("D").OutputUnit;
            double rhog = (double)GetInput("Rhog").InputUnit;
            double g = (double)GetInput("g").InputUnit;
            double psic = (double)GetInput("Psic").InputUnit;
            double psiw = (double)GetInput("Psiw").InputUnit;
            double psim = (double)GetInput("Psim").InputUnit;
            double psi = psic + psiw + psim;
            // With no liquid, OR = 1 and the Venturi reading is the gas flow. This also keeps the
            // 0/0 out of the liquid density below.
            if (psi == 0.0)
            {
                return new[] { qmWet, 1.0 };
            }

            // Volume mixing is the mass-weighted harmonic mean. For example, Psic 0.02 at 700
            // kg/m³ and Psiw 0.01 at 1000 kg/m³ give 0.03 / (2.857e-5 + 1e-5) ≈ 777.8 kg/m³. A
            // zero density gives infinity, or NaN when its ratio is also zero.
            double rhol = psi / (psic / (double)GetInput("Rhoc").InputUnit + psiw / (double)GetInput("Rhow").InputUnit + psim / (double)GetInput("Rhom").InputUnit);
            // qml/qmg is psi, so X = psi·√(ρg/ρl), the Lockhart-Martinelli parameter.
            double X = psi * Math.Sqrt(rhog / rhol);
            // The first pass takes the whole reading as gas, i.e. OR = 1.
            double qmg = qmWet;
            double overReading = 1.0;
            // The loop is capped at 100 passes. If the tolerance is not met, the last value is
            // returned with no other sign.
            for (int iter = 0; iter < 100; iter++)
            {
                // The liquid density must exceed the gas density, or the square root gives NaN. D
                // and rhog must be nonzero.
                double frg = qmg / (rhog * Math.PI * D * D / 4.0) / Math.Sqrt(g * D) * Math.Sqrt(rhog / (rhol - rhog));
                double n = frg < 1.5 ? 0.41 : 0.606 * (1.0 - Math.Exp(-0.746 * frg));
                double c = Math.Pow(rhol / rhog, n) + Math.Pow(rhog / rhol, n);
                overReading = Math.Sqrt(1.0 + c * X + X * X);
                double next = qmWet / overReading;
                // Relative tolerance of 1e-12 on the gas flow between passes.
                bool done = Math.Abs(next - qmg) <= 1e-12 * Math.Abs(next);
                qmg = next;
                if (done)
                {
                    break;
                }
            }
            // overReading is from the last pass, so qmg·OR equals qmWet exactly.
            return new[] { qmg, 1.0 / overReading };
        }
    }
}
