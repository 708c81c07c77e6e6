using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// API 1984-86/Table 54 density referral: Ctl from ASTM-IP Table 54 (C219) and Cpl from API
    /// (C220), as C019 does with C223. Density = standard density × Ctl × Cpl; the reverse
    /// direction iterates on the standard density.
    /// </summary>
    public class C012 : Calculation
    {
        public const string CalcTitle = "API 1984-86/Table 54 - Density Referral";
        public const string CalcCRef = "C012";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "13/12/2026";

        private readonly C219 c219 = new C219(false);
        private readonly C220 c220 = new C220();

        public C012()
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
            OptionGroup solveFor = AddOptionGroup(OptionGroupType.Radio, "Solve For", true);
            solveFor.AddNamedOption("StdDen", "Standard Density", true);
            solveFor.AddNamedOption("Den", "Density", false);

            // Shared with C220, which reads them itself; C219 is driven from "Precision".
            AddOptionGroup(c220.GetOptionGroup("Units"));
            AddOptionGroup(c220.GetOptionGroup("Density Range"));
            AddOptionGroup(c220.GetOptionGroup("Vapour Pressure"));
            AddOptionGroup(c220.GetOptionGroup("Precision"));
        }

        protected override void InitInputs()
        {
            AddInput("Default", "T", "Temperature", 15.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);
            AddInput("Default", "Equilibrium Pressure", "Vapour Pressure", 1.01325, false, new UTPressure(), PressureUnits.bara);
            AddInput("Standard Density", 0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Density", 0, false, new UTDensity(), DensityUnits.Kgperm3);

            c219.AllInputsToSiUnit();
            c220.AllInputsToSiUnit();
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            AddIntermediate("Cpl", () => Results()[2], true);
            AddIntermediate("Ctl", () => Results()[1], true);
        }

        protected override void InitOutputs()
        {
            AddOutput("Density", () => Results()[3], false, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Standard Density", () => Results()[0], true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        protected override void InitActivations()
        {
            Option stdDen = GetOptionGroup("Solve For").GetOption("StdDen");
            stdDen.Activates(GetInput("Density"));
            stdDen.Activates(GetOutput("Standard Density"));

            Option den = GetOptionGroup("Solve For").GetOption("Den");
            den.Activates(GetInput("Standard Density"));
            den.Activates(GetOutput("Density"));

            GetOptionGroup("Vapour Pressure").GetOption("Include").Activates(GetInput("Equilibrium Pressure"));
        }

        private double Ctl(double rhos, double T)
        {
            bool rounding = GetOptionGroup("Precision").GetOption("Rounding").BoolValue;
            c219.GetOptionGroup("Precision").GetOption(rounding ? "Rounding" : "Full").Value = true;
            c219.GetInput("Rho15").Value = rhos;
            c219.GetInput("T").Value = T;
            return (double)c219.GetOutput("Ctl").OutputUnit;
        }

        private double Cpl(double rhos, double T, double P)
        {
            c220.GetInput("Standard Density").Value = rhos;
            c220.GetInput("Temperature").Value = T;
            c220.GetInput("Pressure").Value = P;
            c220.GetInput("Equilibrium Pressure").Value = (double)GetInput("Equilibrium Pressure").InputUnit;
            return (double)c220.GetOutput("Cpl").OutputUnit;
        }

        /// <summary>
        /// Returns {standard density, Ctl, Cpl, density} for the selected direction.
        /// </summary>
        private double[] Results()
        {
            double T = (double)GetInput("T").InputUnit;
            double P = (double)GetInput("Pressure").InputUnit;

            if (GetOptionGroup("Solve For").GetOption("Den").BoolValue)
            {
                double rhos = (double)GetInput("Standard Density").InputUnit;
                double ctl = Ctl(rhos, T);
                double cpl = Cpl(rhos, T, P);
                return new double[] { rhos, ctl, cpl, rhos * ctl * cpl };
            }

            double density = (double)GetInput("Density").InputUnit;
            double estimate = density;
            double ctlE = 1.0, cplE = 1.0;
            for (int i = 0; i < 1000; i++)
            {
                ctlE = Ctl(estimate, T);
                cplE = Cpl(estimate, T, P);
                double next = density / (ctlE * cplE);
                if (Math.Abs(next - estimate) < 1e-10)
                {
                    estimate = next;
                    break;
                }
                estimate = next;
            }
            return new double[] { estimate, ctlE, cplE, density };
        }
    }
}
