using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// IP Paper II density referral: Ctl from the product group's K0, K1, K2 (C222) and Cpl from
    /// C223. Density = standard density × Ctl × Cpl; the reverse direction iterates as C019 does.
    /// </summary>
    public class C022 : Calculation
    {
        public const string CalcTitle = "IP Paper II - Density Referral";
        public const string CalcCRef = "C022";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "13/12/2026";

        /// <summary>
        /// The calculation giving Cpl; its "Vapour Pressure" and "Precision" groups are shared.
        /// It is made in InitOptionGroups, which the base constructor runs first.
        /// </summary>
        protected Calculation CplCalc { get; private set; }

        public C022()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        protected virtual Calculation CreateCplCalculation()
        {
            return new C223();
        }

        protected override void InitOptionGroups()
        {
            CplCalc = CreateCplCalculation();
            CplCalc.AllInputsToSiUnit();

            OptionGroup solveFor = AddOptionGroup(OptionGroupType.Radio, "Solve For", true);
            solveFor.AddNamedOption("StdDen", "Standard Density", true);
            solveFor.AddNamedOption("Den", "Density", false);

            OptionGroup stdTemp = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard temperature", true);
            stdTemp.AddNamedOption("15", "15°C", true);
            stdTemp.AddNamedOption("60", "60°F", false);

            C222.AddProductGroupOptions(this);

            AddOptionGroup(CplCalc.GetOptionGroup("Vapour Pressure"));
            AddOptionGroup(CplCalc.GetOptionGroup("Precision"));
        }

        protected override void InitInputs()
        {
            AddInput("Default", "T", "Temperature", 15.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);
            AddInput("Default", "Equilibrium Pressure", "Vapour Pressure", 1.01325, false, new UTPressure(), PressureUnits.bara);
            AddInput("Standard Density", 0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Density", 0, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("K0", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("K1", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("K2", 0, false, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            AddIntermediate("K0", () => GetK(0), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("K1", () => GetK(1), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("K2", () => GetK(2), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Cpl", () => Results()[2], true, new UTFactor(), FactorUnits.Decimal);
            AddIntermediate("Ctl", () => Results()[1], true, new UTFactor(), FactorUnits.Decimal);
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

            Option other = GetOptionGroup("ProductGroup").GetOption("Other");
            other.Activates(GetInput("K0"));
            other.Activates(GetInput("K1"));
            other.Activates(GetInput("K2"));
        }

        private bool Base60
        {
            get { return GetOptionGroup("StdTemp").GetOption("60").BoolValue; }
        }

        /// <summary>
        /// K0, K1 or K2 of the product group: the 15 °C tables (α per °C) or the 60 °F tables (α
        /// per °F); "Other" gives the inputs.
        /// </summary>
        private double GetK(int index)
        {
            int group = C222.SelectedGroup(this);
            if (group < 0)
            {
                return (double)GetInput("K" + index).InputUnit;
            }
            return Base60 ? C222.USK[group, index] : C222.MetricK[group, index];
        }

        /// <summary>
        /// Ctl from the base temperature to T (K) for standard density rhos.
        /// </summary>
        protected double Ctl(double rhos, double T)
        {
            // α per °F at 60 °F becomes α per K.
            double scale = Base60 ? 1.8 : 1.0;
            double Tb = Base60 ? 288.70555555555552 : 288.15;
            double k0 = (double)GetIntermediate("K0").OutputUnit * scale;
            double k1 = (double)GetIntermediate("K1").OutputUnit * scale;
            double k2 = (double)GetIntermediate("K2").OutputUnit * scale;

            if (GetOptionGroup("Precision").GetOption("Rounding").BoolValue)
            {
                return C222.Round_CalcCtlm(T, Tb, rhos, k0, k1, k2);
            }
            return C222.Full_CalcCtlm(T, Tb, rhos, k0, k1, k2);
        }

        /// <summary>
        /// Cpl from the Cpl calculation for standard density rhos at T (K) and P (Pa).
        /// </summary>
        protected double Cpl(double rhos, double T, double P)
        {
            Calculation c = CplCalc;
            c.GetInput("Standard Density").Value = rhos;
            c.GetInput("Temperature").Value = T;
            c.GetInput("Pressure").Value = P;
            c.GetInput("Equilibrium Pressure").Value = (double)GetInput("Equilibrium Pressure").InputUnit;
            return (double)c.GetOutput("Cpl").OutputUnit;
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

            // Fixed-point iteration on the standard density, as C019.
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
