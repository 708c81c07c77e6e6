/*
 * Refers a density between measured conditions and standard conditions by driving two embedded
 * calculations. c254 supplies the Ctl factor and c220 the Cpl factor. The option groups and
 * pressure inputs are taken from those instances, so their settings appear beside this
 * calculation's own Solve For choice. Going from standard density to density is one pass, density
 * = standard × Ctl × Cpl. Going the other way iterates, because both factors depend on the unknown
 * standard density. Every output and intermediate reruns the whole referral and rewrites the
 * inputs of the two embedded instances.
 */
using System;
using System.Globalization;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// API MPMS/GPA TP-27:2007 Density Referral
    /// </summary>
    public class C257 : Calculation
    {
        /// <summary>
        /// Held for the life of this object and shared by every output. Each run writes their
        /// inputs before reading their Ctl and Cpl outputs, so no output depends on which one was
        /// evaluated earlier.
        /// </summary>
        C254 c254 = new C254();
        C220 c220 = new C220();
        
        #region constants
        public const string CalcTitle = "API MPMS/GPA TP-27:2007 Density Referral";
        public const string CalcCRef = "C257";
        public const string CalcFRef = "F064";
        public const string CalcKRef = "K213";

        public const int CalcRevision = 1;
        public const string CalcLastModified = "29/10/2013";
        #endregion
        
        public C257()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB"));
        }

        protected override void InitOptionGroups()
        {
            const string SolveFor = "Solve For";

            var group1 = AddOptionGroup(OptionGroupType.Radio, SolveFor, true);
            group1.AddNamedOption("StdDen", "Standard Density", true);
            group1.AddNamedOption("Den", "Density", false);

            // These groups come from the embedded calculations instead of being defined here.
            // CalculateStandardDensity and CalculateDensity look up StdTemp through this
            // calculation to decide which c254 input receives the standard density.
            var grpStdTemp = c254.GetOptionGroup("StdTemp");
            AddOptionGroup(grpStdTemp);

            var grpUnits = c220.GetOptionGroup("Units");
            AddOptionGroup(grpUnits);

            var grpPrecision = c220.GetOptionGroup("Precision");
            AddOptionGroup(grpPrecision);

            var grpVapPressure = c220.GetOptionGroup("Vapour Pressure");
            AddOptionGroup(grpVapPressure);

            // The density-range group is not added to this calculation. Its 350 to 637 kg/m³
            // option is set on c220 directly, matching the valid range given to StdDen below.
            var grpDensityRange = c220.GetOptionGroup("Density Range");
            var opt = grpDensityRange.GetOption("350 to 637 kg/m³");

            opt.Value = true;
        }

        protected override void InitInputs()
        {
            const string InputGp = "Inputs";

            var temp =AddInput(InputGp, "Temp", "Temperature", 0, true,
                              new UTTemperature(), TemperatureUnits.Celcius);

            // The range is given in Kelvin, 227.15 to 333.15 K, independent of the Celsius unit
            // the input is shown in.
            temp.ValidRange = new Range(TemperatureUnits.Kelvin, 227.15, 333.15);

            var inputPressure = c220.GetInput("Pressure");
            base.AddInput(inputPressure, InputGp);

            var inputEqPressure = c220.GetInput("Equilibrium Pressure");
            base.AddInput(inputEqPressure, InputGp);

            AddInput(InputGp, "Density", 0, false, new UTDensity(), DensityUnits.Kgperm3);
            var stdDen = AddInput(InputGp, "StdDen", "Density at standard conditions", 0, false, new UTDensity(), DensityUnits.Kgperm3);

            stdDen.ValidRange = new Range(DensityUnits.Kgperm3, 350, 637);

            c220.AllInputsToSiUnit();
            c254.AllInputsToSiUnit();
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            const string Intermediates = "Intermediates";

            // Each intermediate reruns the full referral in the direction Solve For selects. When
            // solving standard density, that means up to 1000 passes of the iteration per display.
            AddIntermediate(Intermediates, "Cpl", CplIntermediate, true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate(Intermediates, "Ctl", CtlIntermediate, true, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitOutputs()
        {
            AddOutput("Outputs", "Density", DensityOutput, false, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "Standard Density", StandardDensityOutput, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        protected override void InitActivations()
        {
            const string solveFor = "Solve For";
            const string standardDen = "StdDen";
            const string density = "Den";

            Option act;

            // The option key StdDen shares its name with the StdDen input. Here the option means
            // standard density is solved, so measured Density becomes the input.
            act = base.GetOptionGroup(solveFor).GetOption(standardDen);
            act.Activates(GetInput("Density"));
            act.Activates(GetOutput("Standard Density"));
                          
            act = base.GetOptionGroup(solveFor).GetOption(density);
            act.Activates(GetInput("StdDen"));
            act.Activates(GetOutput("Density"));
        }

        private double CplIntermediate()
        {
            double cpl;

            if (base.GetOptionGroup("Solve For").GetOption("StdDen").BoolValue)
            {
                var densityCalc = CalculateStandardDensity((double)GetInput("Density").InputUnit,
                                          (double)GetInput("Temp").InputUnit);

                // Index 2 of the result is Cpl and index 1 is Ctl, the order both calculate
                // methods build their arrays in.
                cpl = densityCalc[2];
            }
            else
            {
                var standardDensityCalc = CalculateDensity((double)GetInput("StdDen").InputUnit,
                                                 (double)GetInput("Temp").InputUnit);

                cpl = standardDensityCalc[2];
            }

            return cpl;
        }

        private double CtlIntermediate()
        {
            double ctl;

            if (base.GetOptionGroup("Solve For").GetOption("StdDen").BoolValue)
            {
                var densityCalc = CalculateStandardDensity((double)GetInput("Density").InputUnit,
                                          (double)GetInput("Temp").InputUnit);

                ctl = densityCalc[1];
            }
            else
            {
                var standardDensityCalc = CalculateDensity((double)GetInput("StdDen").InputUnit,
                                                 (double)GetInput("Temp").InputUnit);

                ctl = standardDensityCalc[1];
            }

            return ctl;
        }

        private double DensityOutput()
        {
            return CalculateDensity((double)GetInput("StdDen").InputUnit,
                                    (double)GetInput("Temp").InputUnit)[0];
        }

        private double StandardDensityOutput()
        {
            return CalculateStandardDensity((double)GetInput("Density").InputUnit,
                                            (double)GetInput("Temp").InputUnit)[0];
        }

        /// <summary>
        /// Finds the standard density s that satisfies density = s·Ctl(s)·Cpl(s) by fixed-point
        /// iteration. Each pass feeds the current guess into c254 and c220 and takes
        /// density/(Ctl·Cpl) as the next guess. It stops when two guesses differ by less than 1e-6
        /// or after 1000 passes, and returns the last guess without signalling non-convergence. The
        /// returned Ctl and Cpl belong to the guess before the last one.
        /// </summary>
        private double[] CalculateStandardDensity(double density, double temperature)
        {
            var delta = Math.Pow(10, -6);
            var n = density;
            // Starting 10% below the measured density makes the first gap 0.1·density, so the loop
            // runs for densities of 1e-5 and up. For smaller or zero densities it is skipped and
            // the result is 0.9·density with Ctl and Cpl of zero.
            var approxn = density * 0.9;
            int counter = 0;
            double ctl = 0;
            double cpl = 0;

            // Temperature doesn't change between passes, so it is written once before the loop.
            c220.GetInput("Temperature").Value = temperature;
            c254.GetInput("Temp").Value = temperature;

            while (Math.Abs(n - approxn) >= delta && (counter < 1000))
            {
                n = approxn;
                var standardDensity = n / 999.016;
                
                // With the StdTemp option 60 set, c254 gets the guess divided by 999.016 on its
                // RelDen input. Otherwise it gets the guess itself on StdDen.
                if (GetOptionGroup("StdTemp").GetOption("60").BoolValue)
                    c254.GetInput("RelDen").Value = standardDensity;
                else
                    c254.GetInput("StdDen").Value = n;

                c220.GetInput("Standard Density").Value = n;

                ctl = (double)c254.GetOutput("Ctl").OutputUnit;
                cpl = (double)c220.GetOutput("Cpl").OutputUnit;

                var product = ctl * cpl;

                // Example: measured 500 with Ctl·Cpl = 0.99 gives a next guess of about 505.05.
                approxn = density / product;

                counter++;
            }

            return new[] { approxn, ctl, cpl };
        }

        /// <summary>
        /// A single forward pass. The known standard density and the temperature go into c254 and
        /// c220 before either output is read. Example: 500 × 0.98 × 1.01 ≈ 494.9.
        /// </summary>
        private double[] CalculateDensity(double standardDensity, double temperature)
        {
            double density, ctl, cpl;
            var relativeDensity = standardDensity / 999.016;
            
            if (GetOptionGroup("StdTemp").GetOption("60").BoolValue)
                c254.GetInput("RelDen").Value = relativeDensity;
            else
                c254.GetInput("StdDen").Value = standardDensity;

            c220.GetInput("Standard Density").Value = standardDensity;
            c220.GetInput("Temperature").Value = temperature;
            c254.GetInput("Temp").Value = temperature;

            ctl = (double)c254.GetOutput("Ctl").OutputUnit;
            cpl = (double)c220.GetOutput("Cpl").OutputUnit;

            density = standardDensity * (ctl * cpl);

            return new[] { density, ctl, cpl };
        }
    }
}
