/*
 * Base class for the GPA TP-25 and TP-27 NGL/LPG density referral: it converts between density at
 * line conditions and density at a chosen standard temperature. Three embedded sub-calculations do
 * the work: c254 supplies Ctl, c220 supplies Cpl, and c243 supplies the vapour pressure when it
 * isn't entered. Results() runs the whole chain and returns {standard density, Ctl, Cpl, density},
 * and each intermediate and output lambda picks one element from it. When solving for standard
 * density, Results() iterates because Ctl and Cpl both depend on the standard density being
 * sought.
 */
using Mitevik.UnitConverter;
using System;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// NGL and LPG density referral of GPA TP-25 (C295) and TP-27 (C296): Ctl from the TP-27
    /// correlation (C254, which holds the TP-25 method extended to 15 °C and 20 °C), Cpl from API
    /// (C220, light-product range) and, when not entered, the vapour pressure from TP-15 (C243).
    /// </summary>
    public abstract class C294 : Calculation
    {
        /// <summary>
        /// Divisor that turns a 60 °F-basis density into the relative density that c254 and c243
        /// take as input.
        /// </summary>
        private const double WaterDensity60 = 999.016;

        /// <summary>
        /// These instances are kept for the life of this object and shared by every Results() call.
        /// Each helper below overwrites the inputs it uses before reading an output, so no value
        /// from an earlier evaluation is reused.
        /// </summary>
        private readonly C254 c254 = new C254();
        private readonly C220 c220 = new C220();
        private readonly C243 c243 = new C243();

        protected override void InitOptionGroups()
        {
            // Puts the sub-calculations into SI units so the values this class writes into them
            // are read in those units.
            c254.AllInputsToSiUnit();
            c220.AllInputsToSiUnit();
            c243.AllInputsToSiUnit();
            // Fixes c220 to the light-product density range and makes it use the equilibrium
            // (vapour) pressure input that Cpl() sets.
            c220.GetOptionGroup("Density Range").GetOption("350 to 637 kg/m³").Value = true;
            c220.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = true;

            OptionGroup standard = AddOptionGroup(OptionGroupType.Radio, "Standard", "Standard", true);
            standard.AddNamedOption("25", "GPA TP-25", false);
            standard.AddNamedOption("27", "GPA TP-27", false);

            OptionGroup stdTemp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard temperature", true);
            stdTemp.AddNamedOption("15", "15°C", true);
            stdTemp.AddNamedOption("20", "20°C", false);
            stdTemp.AddNamedOption("60", "60°F", false);

            OptionGroup vapPress = AddOptionGroup(OptionGroupType.Radio, "VapPress", "Vapour pressure", true);
            vapPress.AddNamedOption("Include", "User entered", false);
            vapPress.AddNamedOption("Calculated", "Calculated (GPA TP-15)", true);

            OptionGroup precision = AddOptionGroup(OptionGroupType.Radio, "Precision", "Precision", true);
            precision.AddNamedOption("FullPrec", "Full precision", true);
            precision.AddNamedOption("FullRound", "Full rounding", false);
            precision.AddNamedOption("InputsOnly", "Inputs rounded only", false);

            // Solving for standard density is the default, which matches the Density input and
            // StdDensity output being the ones active at start.
            OptionGroup solveFor = AddOptionGroup(OptionGroupType.Radio, "SolveFor", "Solve for", true);
            solveFor.AddNamedOption("StdDensity", "Standard density", true);
            solveFor.AddNamedOption("Density", "Density", false);
        }

        protected override void InitInputs()
        {
            // The defaults are 15 °C and 1.01325 bara, which is atmospheric pressure. The density
            // inputs start at 0 and stay inactive until the SolveFor option activates one of them.
            AddInput("Inputs", "Temp", "Temperature", 15.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Inputs", "Pressure", "Pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);
            AddInput("Inputs", "Density", "Density", 0.0, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Inputs", "DensityCon", "Density at standard conditions", 0.0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Inputs", "VapPress", "Vapour pressure", 1.01325, false, new UTPressure(), PressureUnits.bara);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            // These indices select elements from the array Results() returns. Each lambda calls
            // Results() again, so every intermediate and output reruns the full calculation,
            // including the iteration.
            AddIntermediate("Intermediates", "Cpl", () => Results()[2], true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("Intermediates", "Ctl", () => Results()[1], true, new UTFactor(), FactorUnits.Decimal);
        }

        protected override void InitOutputs()
        {
            AddOutput("Outputs", "Density", () => Results()[3], false, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "StdDensity", () => Results()[0], true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        protected override void InitActivations()
        {
            // Each SolveFor option activates the density it needs as input and the density it
            // produces as output. Only a user-entered vapour pressure activates the VapPress
            // input.
            Option std = GetOptionGroup("SolveFor").GetOption("StdDensity");
            std.Activates(GetInput("Density"));
            std.Activates(GetOutput("StdDensity"));

            Option den = GetOptionGroup("SolveFor").GetOption("Density");
            den.Activates(GetInput("DensityCon"));
            den.Activates(GetOutput("Density"));

            GetOptionGroup("VapPress").GetOption("Include").Activates(GetInput("VapPress"));
        }

        private bool Base60
        {
            get { return GetOptionGroup("StdTemp").GetOption("60").BoolValue; }
        }

        private double Ctl(double stdDensity, double T)
        {
            // Copies this object's standard-temperature choice onto c254: 15 stays 15, 60 °F
            // becomes "60", and anything else becomes "20".
            c254.GetOptionGroup("StdTemp").GetOption(GetOptionGroup("StdTemp").GetOption("15").BoolValue ? "15" : Base60 ? "60" : "20").Value = true;
            if (Base60)
            {
                // On the 60 °F basis c254 takes relative density, so for example 510 kg/m³ gives
                // 510 / 999.016 ≈ 0.5105. The 15 °C and 20 °C bases pass the density unchanged.
                c254.GetInput("RelDen").Value = stdDensity / WaterDensity60;
            }
            else
            {
                c254.GetInput("StdDen").Value = stdDensity;
            }
            c254.GetInput("Temp").Value = T;
            return (double)c254.GetOutput("Ctl").OutputUnit;
        }

        /// <summary>
        /// Vapour pressure (Pa): entered, or from TP-15 at the relative density at 60 °F.
        /// </summary>
        private double VapourPressure(double stdDensity, double T)
        {
            if (GetOptionGroup("VapPress").GetOption("Include").BoolValue)
            {
                return (double)GetInput("VapPress").InputUnit;
            }
            // 288.7055… K is 60 °F. On the 15 °C or 20 °C basis, the standard density is first
            // corrected to 60 °F, because TP-15 takes the relative density at 60 °F.
            double rho60 = Base60 ? stdDensity : stdDensity * Ctl(stdDensity, 288.70555555555552);
            c243.GetInput("T").Value = T;
            c243.GetInput("RD").Value = rho60 / WaterDensity60;
            return (double)c243.GetOutput("Pe").OutputUnit;
        }

        private double Cpl(double stdDensity, double T, double P)
        {
            // Only "Full rounding" switches c220 to rounding; both "Full precision" and "Inputs
            // rounded only" run c220 at full precision.
            bool rounding = GetOptionGroup("Precision").GetOption("FullRound").BoolValue;
            c220.GetOptionGroup("Precision").GetOption(rounding ? "Rounding" : "Full").Value = true;
            c220.GetInput("Equilibrium Pressure").Value = VapourPressure(stdDensity, T);
            c220.GetInput("Standard Density").Value = stdDensity;
            c220.GetInput("Temperature").Value = T;
            c220.GetInput("Pressure").Value = P;
            return (double)c220.GetOutput("Cpl").OutputUnit;
        }

        /// <summary>
        /// Returns {standard density, Ctl, Cpl, density}.
        /// </summary>
        private double[] Results()
        {
            double T = (double)GetInput("Temp").InputUnit;
            double P = (double)GetInput("Pressure").InputUnit;

            if (GetOptionGroup("SolveFor").GetOption("Density").BoolValue)
            {
                double std = (double)GetInput("DensityCon").InputUnit;
                double ctl = Ctl(std, T);
                double cpl = Cpl(std, T, P);
                return new double[] { std, ctl, cpl, std * ctl * cpl };
            }

            double density = (double)GetInput("Density").InputUnit;
            double estimate = density;
            double ctlE = 1.0, cplE = 1.0;
            // Fixed-point iteration: standard density = observed density / (Ctl·Cpl), with Ctl and
            // Cpl evaluated at the current estimate. For example, 500 kg/m³ with Ctl·Cpl = 0.98
            // gives 510.20 on the first pass, which is then reused to recompute Ctl and Cpl. The
            // loop stops once two estimates differ by less than 1e-6. After 1000 passes without
            // that happening, the last estimate is returned.
            for (int i = 0; i < 1000; i++)
            {
                ctlE = Ctl(estimate, T);
                cplE = Cpl(estimate, T, P);
                double next = density / (ctlE * cplE);
                if (Math.Abs(next - estimate) < 1e-6)
                {
                    estimate = next;
                    break;
                }
                estimate = next;
            }
            // ctlE and cplE are the factors evaluated at the estimate before the last update. On
            // convergence this differs from the returned estimate by less than 1e-6.
            return new double[] { estimate, ctlE, cplE, density };
        }
    }
}
