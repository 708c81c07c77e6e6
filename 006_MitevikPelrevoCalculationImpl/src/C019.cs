/*
 * Converts between observed liquid density and standard density by chaining two other
 * calculations. C219 gives Ctl from a standard density and temperature, and C223 gives Cpl from
 * standard density, pressure and temperature. The Solve For option picks the direction. With
 * standard density entered, Ctl and Cpl are read directly and density is their product with it.
 * With density entered, standard density is found by fixed-point iteration. The c219 and c223
 * fields keep their inputs between calls, and every evaluation overwrites them, so each output
 * read reflects the latest write.
 */
using Mitevik.Pelrevo.Calculation;
using System;
using System.Globalization;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C019 : Calculation
    {
        public const string CalcTitle = "IP Paper 2/Table 54:1952 - Density Referral";
        public const string CalcCRef = "C019";
        public const string CalcFRef = "F029";
        public const string CalcKRef = "K210";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "29/10/2013";

        #region Objects
        /// <summary>
        /// Both sub-calculations act as reusable evaluators. Their option groups and
        /// vapour-pressure input are also exposed on this calculation.
        /// </summary>
        private readonly C219 c219 = new C219(false);
        private readonly C223 c223 = new C223();
        #endregion

        #region Constructors
        public C019()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }
        #endregion

        #region Option/Input/Constant/Output/Intermediate Initialisation Methods
        protected override void InitOptionGroups()
        {
            var solveFor = AddOptionGroup(OptionGroupType.Radio, "Solve For", true);
            solveFor.AddNamedOption("StdDen", "Standard Density", true);
            solveFor.AddNamedOption("Den", "Density", false);

            // Vapour Pressure and Precision come from the sub-calculations. The Precision choice
            // read here is copied into c223 before each Cpl read.
            AddOptionGroup(c223.GetOptionGroup("Vapour Pressure"));
            AddOptionGroup(c219.GetOptionGroup("Precision"));
        }

        protected override void InitInputs()
        {
            AddInput("Default", "T", "Temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput(           "Pressure", 0, true, new UTPressure(), PressureUnits.bara);

            // The equilibrium-pressure input of c223 is added under a new name. Its unit is set to
            // bara after the SI conversion calls below.
            var vapourPressure = AddInput(c223.GetInput("Equilibrium Pressure"));
            vapourPressure.Name = "Vapour Pressure";
            AddInput("Standard Density", 0,             false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Density", 0,                      false, new UTDensity(), DensityUnits.Kgperm3);

            // assign inputs to object with respect to SI units
            c223.AllInputsToSiUnit();
            c219.AllInputsToSiUnit();

            vapourPressure.Units = PressureUnits.bara;
        }
        protected override void InitConstants()
        {
        }
        protected override void InitIntermediates()
        {
            AddIntermediate("Cpl", CplIntermediate, true);
            AddIntermediate("Ctl", CtlIntermediate, true);
        }
        protected override void InitOutputs()
        {
            AddOutput("Density", DensityOutput, false, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Standard Density", StandardDensityOutput, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }
        protected override void InitActivations()
        {
            // StdDen brings in the density input and the standard density output, and Den the
            // reverse. Temperature and Pressure are tied to neither option.
            var stdDens = GetOptionGroup("Solve For").GetOption("StdDen");
            stdDens.Activates(GetInput("Density"));
            stdDens.Activates(GetOutput("Standard Density"));

            var dens = GetOptionGroup("Solve For").GetOption("Den");
            dens.Activates(GetInput("Standard Density"));
            dens.Activates(GetOutput("Density"));
        }
        #endregion

        #region Intermediate Calculations
        /// <summary>
        /// In Den mode Cpl comes straight from c223, fed with the entered standard density.
        /// Otherwise it is element 2 of the iteration result, the Cpl at the converged standard
        /// density.
        /// </summary>
        private double CplIntermediate()
        {
            var P = (double)GetInput("Pressure").InputUnit;
            var T = (double)GetInput("T").InputUnit;
            double Cpl;

            if (GetOptionGroup("Solve For").GetOption("Den").BoolValue)
            {
                var D = (double)GetInput("Standard Density").InputUnit;

                c223.GetInput("Standard Density").Value = D;
                c223.GetInput("Pressure").Value = P;
                c223.GetInput("Temperature").Value = T;

                // c223 has its own Precision group, so the chosen rounding mode is pushed into it
                // each time.
                if (GetOptionGroup("Precision").GetOption("Rounding").BoolValue)
                {
                    c223.GetOptionGroup("Precision").GetOption("Rounding").Value = true;
                }
                else
                {
                    c223.GetOptionGroup("Precision").GetOption("Full").Value = true;
                }
                Cpl = (double)c223.GetOutput("Cpl").OutputUnit;
            }
            else
            {
                var D = (double)GetInput("Density").InputUnit;
                Cpl = CalculateStandardDensity(D, T, P)[2];
            }
            return Cpl;
        }
        /// <summary>
        /// Mirrors CplIntermediate. c219 receives only standard density and temperature, and the
        /// iterative path supplies element 1.
        /// </summary>
        private double CtlIntermediate()
        {
            var T = (double)GetInput("T").InputUnit;
            double Ctl;

            if (GetOptionGroup("Solve For").GetOption("Den").BoolValue)
            {
                var D = (double)GetInput("Standard Density").InputUnit;

                c219.GetInput("Rho15").Value = D;
                c219.GetInput("T").Value = T;

                Ctl = (double)c219.GetOutput("Ctl").OutputUnit;
            }
            else
            {
                var D = (double)GetInput("Density").InputUnit;
                var P = (double)GetInput("Pressure").InputUnit;
                Ctl = CalculateStandardDensity(D, T, P)[1];
            }
            return Ctl;
        }
        #endregion

        #region Outputs
        /// <summary>
        /// Density = ρ15 × Ctl × Cpl; for example, 850 × 0.99 × 1.002 ≈ 843.18.
        /// </summary>
        private double DensityOutput()
        {
            var D15 = (double)GetInput("Standard Density").InputUnit;
            var Ctl = (double)GetIntermediate("Ctl").OutputUnit;
            var Cpl = (double)GetIntermediate("Cpl").OutputUnit;
            return D15 * (Ctl * Cpl);
        }
        /// <summary>
        /// Element 0 of the iteration. In StdDen mode the loop runs separately for this output, for
        /// Cpl and for Ctl.
        /// </summary>
        private double StandardDensityOutput()
        {
            var D = (double)GetInput("Density").InputUnit;
            var T = (double)GetInput("T").InputUnit;
            var P = (double)GetInput("Pressure").InputUnit;
            return CalculateStandardDensity(D, T, P)[0];
        }
        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Iterates ρ15 = ρ/(Ctl(ρ15)·Cpl(ρ15)) until two successive estimates differ by less than
        /// the tolerance. If the factors came back as a constant product of 0.98 at density 800,
        /// the first estimate 720 would give 816.33, and the next pass would return 816.33 again
        /// and stop. A density of 0 leaves both estimates at 0, so the loop never runs and all four
        /// results stay 0.
        /// </summary>
        private double[] CalculateStandardDensity(double density, double temperature, double pressure)
        {
            // After 1000 passes without converging, the last values are returned without any
            // signal.
            var tollerance = Math.Pow(10, -10);     // 10^-10
            var actualDensity = density;
            var estDensity = density * 0.9;         // density * 90%
            var iterations = 0;
            double cpl = 0;
            double ctl = 0;
            double cpldens = 0;

            while (((Math.Abs(actualDensity - estDensity) >= tollerance) && iterations < 1000))
            {
                // The estimate becomes actualDensity before Ctl and Cpl are evaluated. The
                // returned standard density is therefore the one those factors belong to, within
                // tolerance of the final estimate.
                actualDensity = estDensity;

                c219.GetInput("Rho15").Value = actualDensity;
                c219.GetInput("T").Value = temperature;
                ctl = (double)c219.GetOutput("Ctl").OutputUnit;

                c223.GetInput("Standard Density").Value = actualDensity;
                c223.GetInput("Pressure").Value = pressure;
                c223.GetInput("Temperature").Value = temperature;

                if (GetOptionGroup("Precision").GetOption("Rounding").BoolValue)
                {
                    c223.GetOptionGroup("Precision").GetOption("Rounding").Value = true;
                }
                else
                {
                    c223.GetOptionGroup("Precision").GetOption("Full").Value = true;
                }

                cpl = (double)c223.GetOutput("Cpl").OutputUnit;

                cpldens = ctl * cpl;

                // If the product Ctl·Cpl is zero, the next estimate is infinite.
                estDensity = density / cpldens;

                iterations += 1;
            }

            // Callers index this array as 0 = standard density, 1 = Ctl and 2 = Cpl; element 3 is
            // their product.
            return new double[] { actualDensity, ctl, cpl, cpldens };
        }
        #endregion
    }
}
