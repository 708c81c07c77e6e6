/*
 * Computes a liquid's compressibility factor F and, from it, the pressure correction factor Cpl,
 * both through static helpers on C220 with C220's A, B, C and D constants. The Precision option
 * picks the rounded or full F helper. CplOutput reads the F output back rather than recomputing
 * it, so Cpl follows the same precision choice. The Equilibrium Pressure input is only activated,
 * and only read, when the Vapour Pressure option is included; otherwise AtmosphericPressure stands
 * in as Pe.
 */
using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// IP Paper No. 2 pressure correction of a liquid: F = e^(A + B·t + C/ρ² + D·t/ρ²) with the
    /// constants of C220 (t in °C, ρ standard density in g/cm³), Cpl = 1 / (1 - F·(P - Pe)).
    /// Without vapour pressure Pe is atmospheric, as in C220.
    /// </summary>
    public class C223 : Calculation
    {
        public const string CalcTitle = "IP Paper 2 - Compressibility Factor and Cpl";
        public const string CalcCRef = "C223";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "13/12/2026";

        /// <summary>
        /// Used as Pe for C220.Calc_Cpl whenever the Include option is off; the Equilibrium
        /// Pressure input's own default is not read in that case.
        /// </summary>
        private const double AtmosphericPressure = 101325d;

        public C223()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
            OptionGroup vapour = AddOptionGroup(OptionGroupType.Boolean, "Vapour Pressure", true);
            vapour.AddOption("Include", false);

            OptionGroup precision = AddOptionGroup(OptionGroupType.Radio, "Precision", true);
            // CompressibilityOutput only tests Rounding, so whenever it is off, including the
            // default Full, the full-precision helper is used.
            precision.AddOption("Rounding", false);
            precision.AddOption("Full", true);
        }

        protected override void InitInputs()
        {
            AddInput("Standard Density", 0d, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Temperature", 0d, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Pressure", 0d, true, new UTPressure(), PressureUnits.bara);
            AddInput("Equilibrium Pressure", 1.01325d, false, new UTPressure(), PressureUnits.bara);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Registered with id F so that CplOutput can fetch it by that name; Cpl depends on
            // this id staying the same.
            AddOutput("Default", "F", "Compressibility Factor", CompressibilityOutput, true, new UTPerPressure(), PerPressureUnits.Bar);
            AddOutput("Cpl", CplOutput, true, new UTFactor(), FactorUnits.Decimal);
        }

        protected override void InitActivations()
        {
            GetOptionGroup("Vapour Pressure").GetOption("Include").Activates(GetInput("Equilibrium Pressure"));
        }

        private double CompressibilityOutput()
        {
            double T = (double)GetInput("Temperature").InputUnit;
            double rho = (double)GetInput("Standard Density").InputUnit;

            if (GetOptionGroup("Precision").GetOption("Rounding").BoolValue)
            {
                return C220.CalcAPI_rnd_F(T, rho, C220.A, C220.B, C220.C, C220.D);
            }
            return C220.Calc_F_full(T, rho, C220.A, C220.B, C220.C, C220.D);
        }

        private double CplOutput()
        {
            double F = (double)GetOutput("F").OutputUnit;
            double P = (double)GetInput("Pressure").InputUnit;
            double Pe = AtmosphericPressure;

            // Vapour pressure replaces the atmospheric Pe only when Include is set, and the same
            // option is what activates that input.
            if (GetOptionGroup("Vapour Pressure").GetOption("Include").BoolValue)
            {
                Pe = (double)GetInput("Equilibrium Pressure").InputUnit;
            }

            return C220.Calc_Cpl(F, P, Pe);
        }
    }
}
