/*
 * Computes a liquid compressibility factor F and the pressure correction factor Cpl from
 * temperature, standard density, pressure and an optional equilibrium pressure. The Init overrides
 * register option groups, inputs, constants, intermediates, outputs and activations on the
 * Calculation base. CalculateCompressibilityOutput picks a correlation by density: from 638 upward
 * it uses an exponential in temperature and density built on the A–D constants, and from 350 to
 * below 638 it uses 1/(A + (P − Pe)·B) built from the two intermediates. The Units and Precision
 * options choose between metric and US-customary formulas and between step-rounded and
 * full-precision arithmetic. CalculateCplOutput reads the F output back and turns it into Cpl.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;


namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// API Calculation of Compressibility Factor and Cpl
    /// </summary>
    public class C220 : Calculation
    {
        #region Calculation Info (used to initialise the implementation)

        /// <summary>
        /// Title [string, mandatory]
        /// </summary>
        public const string CalcTitle = "API Calculation of Compressibility Factor and Cpl";

        /// <summary>
        /// Reference on local server [string, optional]
        /// </summary>
        public const string CalcCRef = "C220";

        /// <summary>
        /// Folder reference on local server [string, optional]
        /// </summary>
        public const string CalcFRef = null;

        /// <summary>
        /// KB calculation reference [string, optional]
        /// </summary>
        public const string CalcKRef = null;

        /// <summary>
        /// Latest revision [int, mandatory]
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// Last modified (dd/mm/yyyy) [string, mandatory]
        /// </summary>
        public const string CalcLastModified = "17/10/2012";

        #endregion

        #region Calculation Output References

        /// <summary>
        /// Handles to the metric coefficients registered in InitConstants. Their values come from
        /// the A–D constants at the end of the class, and the metric branches of
        /// CalculateCompressibilityOutput read them.
        /// </summary>
        private Output ConstantA;
        private Output ConstantB;
        private Output ConstantC;
        private Output ConstantD;

        /// <summary>
        /// Handles to the US-customary coefficient set. They are registered under the same display
        /// names A–D as the metric set, and only the US branches of CalculateCompressibilityOutput
        /// read them.
        /// </summary>
        private Output US_ConstantA;
        private Output US_ConstantB;
        private Output US_ConstantC;
        private Output US_ConstantD;

        /// <summary>
        /// Handles to the two light-product intermediates. InitActivations ties them to the 350 to
        /// 637 density option, and CalculateCompressibilityOutput combines them into F.
        /// </summary>
        private Output IntermediateA;
        private Output IntermediateB;

        //Intermediate A: Pressure unit
        //Intermediate B: Scalar

        #endregion

        /// <summary>
        /// C'tor for DefaultValues, of a Calculation that doesn't take any arguments.
        /// </summary>
        public C220()
        {
            // Copies the static calculation info into the base-class properties so each instance
            // describes itself without needing arguments.
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes the parse read the string as day/month/year, matching the
            // format stated on CalcLastModified.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        #region implemetation of abastract Calculation methods

        #region Init OptionGroup

        /// <summary>
        /// Registers the option groups in the order Units, Density Range, Vapour Pressure,
        /// Precision. Later code finds groups and options only by these exact strings, so renaming
        /// one here means changing every GetOptionGroup/GetOption lookup as well.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Metric is the default unit system, and the Metric option's state is the only switch
            // the calculation methods test for units.
            OptionGroup opGrp1 = AddOptionGroup(OptionGroupType.Radio, "Units", "API Compressibility", true);
            opGrp1.AddOption("Metric", true);
            opGrp1.AddOption("US Customary", false);

            OptionGroup opGrp2 = AddOptionGroup(OptionGroupType.Radio, "Density Range", true);
            opGrp2.AddOption("Auto", true);
            opGrp2.AddOption("350 to 637 kg/m³", false);
            opGrp2.AddOption("638 to 1074 kg/m³", false);

            // A MultipleOption group with a single option that starts off. When it is off, the
            // calculation methods fall back to VapourPressureDefaultValue instead of reading the
            // Equilibrium Pressure input.
            OptionGroup opGrp3 = AddOptionGroup(OptionGroupType.MultipleOption, "Vapour Pressure", true);
            opGrp3.AddOption("Include", false);

            // Full precision is the default. Choosing Rounding routes every branch to the *_rnd /
            // rnd==1 variants, which round intermediate values in fixed steps.
            OptionGroup opGrp4 = AddOptionGroup(OptionGroupType.Radio, "Precision", true);
            opGrp4.AddOption("Rounding", false);
            opGrp4.AddOption("Full", true);
        }

        #endregion

        #region Init Inputs

        /// <summary>
        /// This is the Pe used when the Vapour Pressure option is off. It is 101325 Pa, which
        /// matches the 0.101325 MPa default of the Equilibrium Pressure input.
        /// </summary>
        private const double VapourPressureDefaultValue = 101325d;

        /// <summary>
        /// Temperature's valid range is set in kelvin, from 243.15 to 363.15, which is −30 to 90
        /// °C. Standard density's valid range is 350 to 1074 kg/m³.
        /// </summary>
        protected override void InitInputs()
        {
            Input inTemperature = AddInput("Temperature", 0d, true, new UTTemperature(), TemperatureUnits.Celcius);
            inTemperature.ValidRange = new Range(TemperatureUnits.Kelvin, 243.15, 363.15);

            Input inDensity = AddInput("Standard Density", 0d, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            inDensity.ValidRange = new Range(DensityUnits.Kgperm3, 350, 1074);

            AddInput("Pressure", 0d, true, new UTPressure(), PressureUnits.MPa);
            // Equilibrium Pressure defaults to atmospheric pressure. Activations tie it to the
            // Vapour Pressure Include option.
            AddInput("Equilibrium Pressure", 0.101325d, false, new UTPressure(), PressureUnits.MPa);
        }

        #endregion

        #region Init Constants

        /// <summary>
        /// Each constant is registered with a lambda that returns the matching public const, so the
        /// Output's value always mirrors the literal declared at the bottom of the class.
        /// </summary>
        protected override void InitConstants()
        {
            ConstantA = AddConstant("A", () => { return A; }, false, new UTScalar(), ScalarUnits.Scalar);
            ConstantB = AddConstant("B", () => { return B; }, false, new UTScalar(), ScalarUnits.Scalar);
            ConstantC = AddConstant("C", () => { return C; }, false, new UTScalar(), ScalarUnits.Scalar);
            ConstantD = AddConstant("D", () => { return D; }, false, new UTScalar(), ScalarUnits.Scalar);

            US_ConstantA = AddConstant("A", () => { return US_A; }, false, new UTScalar(), ScalarUnits.Scalar);
            US_ConstantB = AddConstant("B", () => { return US_B; }, false, new UTScalar(), ScalarUnits.Scalar);
            US_ConstantC = AddConstant("C", () => { return US_C; }, false, new UTScalar(), ScalarUnits.Scalar);
            US_ConstantD = AddConstant("D", () => { return US_D; }, false, new UTScalar(), ScalarUnits.Scalar);
        }

        #endregion

        #region Init Intermediates

        /// <summary>
        /// A is displayed in kPa and B as a scalar. The Critcal Limit intermediate is looked up
        /// later by that exact misspelt string, so the name must stay identical in both places.
        /// </summary>
        protected override void InitIntermediates()
        {
            IntermediateA = AddIntermediate("A", CalculateAIntermediate, false, new UTPressure(), PressureUnits.kPa);
            IntermediateB = AddIntermediate("B", CalculateBIntermediate, false, new UTScalar(), ScalarUnits.Scalar);

            AddIntermediate("Critcal Limit", CriticalLimitIntermediate, true, new UTScalar(), ScalarUnits.Scalar);
        }

        #endregion

        #region Init Outputs

        /// <summary>
        /// F is registered under the key "F" with per-pressure units, and CalculateCplOutput
        /// fetches it by that key. Cpl is a decimal factor.
        /// </summary>
        protected override void InitOutputs()
        {
            Output outF = AddOutput("Default", "F", "Compressibility Factor", CalculateCompressibilityOutput, true, new UTPerPressure(), PerPressureUnits.MPascal);
            AddOutput("Cpl", CalculateCplOutput, true, new UTFactor(), FactorUnits.Decimal);
        }



        #endregion

        #region Init Activations

        /// <summary>
        /// Links options to the inputs, constants and intermediates they switch on. The Include
        /// option enables the Equilibrium Pressure input, and the density-range options enable
        /// either the A–D constants or the two intermediates.
        /// </summary>
        protected override void InitActivations()
        {
            GetOptionGroup("Vapour Pressure").GetOption("Include").Activates(GetInput("Equilibrium Pressure"));

            Option before350option = GetOptionGroup("Density Range").GetOption("Auto");
            before350option.Activates(ConstantA);
            before350option.Activates(ConstantB);
            before350option.Activates(ConstantC);
            before350option.Activates(ConstantD);

            Option upto1174option = GetOptionGroup("Density Range").GetOption("638 to 1074 kg/m³");
            upto1174option.Activates(ConstantA);
            upto1174option.Activates(ConstantB);
            upto1174option.Activates(ConstantC);
            upto1174option.Activates(ConstantD);
            
            Option routine350option = GetOptionGroup("Density Range").GetOption("350 to 637 kg/m³");
            routine350option.Activates(IntermediateA);
            routine350option.Activates(IntermediateB);
        }

        #endregion

        #region Calculation Methods
        /// <summary>
        /// Computes the light-product A term. In metric it picks Calc_A_rnd or Calc_A_full by
        /// precision and scales by 1000. In US units it calls Calc_A_US with rnd 1 or 0 and scales
        /// by the same factor that US-unit F results are divided by. Calc_A_US can return NaN, and
        /// the NaN then carries through the multiplication.
        /// </summary>
        private double CalculateAIntermediate()
        {
            double tempC = GetInput("Temperature").InputUnit;
            double densKgSM3 = GetInput("Standard Density").InputUnit;

            double intA;

            // Metric and Rounding are read on every call rather than cached, so toggling an option
            // takes effect on the next evaluation.
            if (GetOptionGroup("Units").GetOption("Metric").BoolValue)
            {
                if (GetOptionGroup("Precision").GetOption("Rounding").BoolValue)
                {
                    intA = Calc_A_rnd(tempC, densKgSM3);
                }
                else
                {
                    intA = Calc_A_full(tempC, densKgSM3);
                }
                intA *= 1000d;
            }
            else
            {
                if (GetOptionGroup("Precision").GetOption("Rounding").BoolValue)
                {
                    intA = Calc_A_US(tempC, densKgSM3, 1);
                }
                else
                {
                    intA = Calc_A_US(tempC, densKgSM3, 0);
                }
                intA *= 6894.757293168361;
            }
            return intA;
        }

        /// <summary>
        /// Works like CalculateAIntermediate but with the B formulas. It applies no final scaling,
        /// because the B helpers already return values multiplied by 1e5.
        /// </summary>
        private double CalculateBIntermediate()
        {
            double tempC = GetInput("Temperature").InputUnit;
            double densKgSM3 = GetInput("Standard Density").InputUnit;

            double intB;

            if (GetOptionGroup("Units").GetOption("Metric").BoolValue)
            {
                if (GetOptionGroup("Precision").GetOption("Rounding").BoolValue)
                {
                    intB = Calc_B_rnd(tempC, densKgSM3);
                }
                else
                {
                    intB = Calc_B_full(tempC, densKgSM3);
                }
            }
            else
            {
                if (GetOptionGroup("Precision").GetOption("Rounding").BoolValue)
                {
                    intB = Calc_B_US(tempC, densKgSM3, 1);
                }
                else
                {
                    intB = Calc_B_US(tempC, densKgSM3, 0);
                }
            }
            return intB;
        }

        /// <summary>
        /// Wraps Calc_TC for display and for the metric temperature check in
        /// CalculateCompressibilityOutput. It depends only on standard density.
        /// </summary>
        private double CriticalLimitIntermediate()
        {
            double densKgSM3 = GetInput("Standard Density").InputUnit;
            double critLim_C;

            critLim_C = Calc_TC(densKgSM3);

            return critLim_C;
        }

        /// <summary>
        /// F stays NaN unless density falls in one of the two bands. At 638 and above it uses the
        /// exponential correlation with the metric or US constants. From 350 to below 638 it
        /// combines the intermediates with the pressure difference. Any density outside both bands,
        /// such as 300, returns NaN.
        /// </summary>
        private double CalculateCompressibilityOutput()
        {
            double tempF = GetInput("Temperature").InputUnit;
            double densKgSM3 = GetInput("Standard Density").InputUnit;
            double pressPa;

            // These locals shadow the class constants A–D and are used only in the full-precision
            // metric call. The other branches read the Output values directly.
            double A = this.ConstantA.Value;
            double B = this.ConstantB.Value;
            double C = this.ConstantC.Value;
            double D = this.ConstantD.Value;

            double F = double.NaN;

            if (densKgSM3>=638 && densKgSM3 <= 1174)
            {
                if (GetOptionGroup("Precision").GetOption("Rounding").BoolValue)
                {
                    if (GetOptionGroup("Units").GetOption("Metric").BoolValue)
                    {
                        F = CalcAPI_rnd_F(tempF, densKgSM3, ConstantA.Value, ConstantB.Value, ConstantC.Value, ConstantD.Value);
                    }
                    else
                    {
                        // US results are divided by the same factor that CalculateAIntermediate
                        // multiplies by, which brings F back into the scale of the metric path.
                        F = F_Rnd_Imp(tempF, densKgSM3, US_ConstantA.Value, US_ConstantB.Value, US_ConstantC.Value, US_ConstantD.Value) / 6894.757293168361;
                    }
                }
                else
                {
                    if (GetOptionGroup("Units").GetOption("Metric").BoolValue)
                    {
                        F = Calc_F_full(tempF, densKgSM3, A, B, C, D);
                    }
                    else
                    {
                        F = F_full_Imp(tempF, densKgSM3, US_ConstantA.Value, US_ConstantB.Value, US_ConstantC.Value, US_ConstantD.Value) / 6894.757293168361;
                    }
                }
            }
            else if(densKgSM3 >= 350 && densKgSM3 < 638)
            {
                if (GetOptionGroup("Units").GetOption("Metric").BoolValue)
                {
                    // This is read through the registered intermediate, so it reflects Calc_TC for
                    // the current standard density.
                    double critLimit = GetIntermediate("Critcal Limit").OutputUnit;
                    // In metric units, a temperature above the critical limit leaves F as NaN, and
                    // Cpl then also comes out as NaN. The limit is in °R, so the kelvin temperature
                    // is multiplied by 1.8 before the comparison. In US units this check is not
                    // made here; Calc_A_US returns NaN instead when R exceeds the same kind of limit.
                    if (1.8 * tempF > critLimit)
                    {
                        return F;
                    }
                }

                    // IntermediateA already includes the ×1000 or US factor applied in
                    // CalculateAIntermediate, and IntermediateB is the ×1e5-scaled B.
                    double intA = (double)IntermediateA.OutputUnit;
                double intB = (double)IntermediateB.OutputUnit;
                pressPa = GetInput("Pressure").InputUnit;
                double vapourPressure = VapourPressureDefaultValue;
                
                if (GetOptionGroup("Vapour Pressure").GetOption("Include").BoolValue)
                {
                    // Read only when Include is on, so the input's own value is ignored whenever
                    // the option is off.
                    vapourPressure = (double)GetInput("Equilibrium Pressure").InputUnit;
                }
                // For the light-product range, F = 1 / (A + (P - Pe)·B). IntermediateA is in
                // pressure units and IntermediateB is a scalar, so the result comes out as
                // 1/pressure. If the Vapour Pressure option is not included, Pe is 101325, the
                // same atmospheric value as the 0.101325 MPa input default.
                F = 1 / (intA + (pressPa - vapourPressure) * intB);
            }
            return F;
        }

        /// <summary>
        /// Computes Cpl = 1/(1 − F·(P − Pe)) from the F output. It uses the same Pe choice as
        /// CalculateCompressibilityOutput, so the two stay consistent. A density outside 350 to
        /// 1174 leaves Cpl as NaN, and a NaN F also gives NaN.
        /// </summary>
        private double CalculateCplOutput()
        {
            double F = (double)GetOutput("F").OutputUnit;
            double pressPa = GetInput("Pressure").InputUnit;
            double densKgSM3 = GetInput("Standard Density").InputUnit;
            double vapourPressure = VapourPressureDefaultValue;
            double Cpl = double.NaN;

            if (GetOptionGroup("Vapour Pressure").GetOption("Include").BoolValue)
            {
                vapourPressure = (double)GetInput("Equilibrium Pressure").InputUnit;
            }

            if (densKgSM3 >= 350 && densKgSM3 <= 1174)
            {
                Cpl = Calc_Cpl(F, pressPa, vapourPressure);
            }
            return Cpl;
        }
        #endregion

        #region Additional methods
        /// <summary>
        /// F and the pressure difference must be in reciprocal units. For example, F = 0.001 per
        /// MPa with P − Pe = 10 MPa gives 1/(1 − 0.01) ≈ 1.0101. When F·(P − Pe) equals 1 the
        /// division is by zero.
        /// </summary>
        public static double Calc_Cpl(double compressFactor, double pressure, double equilibrium)
        {
            return 1 / (1 - compressFactor * (pressure - equilibrium));
        }

        /// <summary>
        /// Converts kelvin to °C and rounds to the nearest 0.25, with halves moving away from zero.
        /// For 288.40 K, t is 15.25, the remainder 0.25 falls in [0.125, 0.375), and the result is
        /// 15.25. For 270.65 K, t is −2.5, the remainder is −0.5, the sign is −1, and the result is
        /// −2.5.
        /// </summary>
        public static double CalcAPI_rnd_t(double temperature)
        {
            temperature -= 273.15;
            double intValue = Math.Truncate(temperature);
            double remainder = temperature - intValue;
            // The sign is taken from the remainder before Abs, so a negative temperature steps
            // further negative instead of toward zero.
            double sign = (remainder >= 0) ? 1 : -1;
            remainder = Math.Abs(remainder);

            if (remainder < 0.125)
            {
                return intValue;
            }
            else if (remainder >= 0.125 && remainder < 0.375)
            {
                return intValue + 0.25 * sign;
            }
            else if (remainder >= 0.375 && remainder < 0.625)
            {
                return intValue + 0.5 * sign;
            }
            else if (remainder >= 0.625 && remainder < 0.875)
            {
                return intValue + 0.75 * sign;
            }
            else
            {
                return intValue + 1 * sign; ;
            }
        }

        /// <summary>
        /// Rounds density to an even integer, with odd values going up. For 751, Truncate(375.5)·2
        /// = 750, and the leftover 1 ≥ 1 adds 2, giving 752. For 750.9 the leftover 0.9 keeps 750.
        /// </summary>
        public static double CalcAPI_rnd_d(double density)
        {
            double intValue = Math.Truncate((density / 2)) * 2;
            if (density - intValue >= 1)
            {
                intValue += 2;
            }
            return intValue;
        }

        /// <summary>
        /// Squares density in g/cm³ and keeps 5 decimals. For 752, 0.752² = 0.565504, and 56550.4 +
        /// 0.5 truncates to 56550, giving 0.5655.
        /// </summary>
        public static double CalcAPI_rnd_d2(double density)
        {
            density *= 0.001;
            return Math.Truncate(Math.Pow(density, 2) * 100000 + 0.5) * 0.00001;
        }

        /// <summary>
        /// Rounded metric F. It rounds t to 0.25 °C, density to an even kg/m³, and d² to 5
        /// decimals. It then rounds each of the B, C and D terms to 5 decimals, takes the
        /// exponential to 3 decimals, and scales by 1e-9.
        /// </summary>
        public static double CalcAPI_rnd_F(double temperature, double density, double A, double B, double C, double D)
        {
            double t = CalcAPI_rnd_t(temperature);
            density = CalcAPI_rnd_d(density);
            double d2 = CalcAPI_rnd_d2(density);
            // Adding ±0.5 before Truncate rounds half away from zero. Because B and D are positive
            // here, the sign of t is also the sign of the rounded product.
            double sign = (t < 0) ? (-1) : 1;

            double rnd_A = A;
            double rnd_B = Math.Truncate((B * 100000) * t + (0.5 * sign)) * 0.00001;
            double rnd_C = Math.Truncate((C * 100000) / d2 + 0.5) * 0.00001;
            double rnd_D = Math.Truncate((D * 100000) * (t / d2) + (0.5 * sign)) * 0.00001;

            return Math.Truncate(Math.Pow(Math.E, rnd_A + rnd_B + rnd_C + rnd_D) * 1000 + 0.5) * 0.001 * Math.Pow(10, -9);
        }

        /// <summary>
        /// Rounded A term. Temperature goes to °C and then to degrees Rankine (°F + 459.7), kept to
        /// 2 decimals. Density goes to g/cm³ at 3 decimals, the quartic polynomial gives pxpr to 3
        /// decimals, and the final polynomial times 6.894757e5 is rounded to a whole number.
        /// </summary>
        public static double Calc_A_rnd(double temperature, double density)
        {
            temperature -= 273.15;
            double rankineT = 1.8 * temperature + 32 + 459.7;
            rankineT = Math.Truncate(rankineT * 100 + 0.5) * 0.01;

            density *= 0.001;
            double rounded_density = Math.Truncate(density * 1000 + 0.5) * 0.001;
            // A quartic in density evaluated in Horner form. Dividing by 0.999012 on the next line
            // scales it before rounding.
            double pxpr = -0.03689636 + (1.24446244 + (-0.63291568 + (0.73861488 + -0.32478413 * rounded_density) * rounded_density) * rounded_density) * rounded_density;
            pxpr /= 0.999012;
            pxpr = Math.Truncate(pxpr * 1000 + 0.5) * 0.001;

            return Math.Truncate((-2.1465891 * Math.Pow(10, -6) * Math.Pow(rankineT, 2)
                + 1.5774390 * Math.Pow(10, -5) * Math.Pow(rankineT, 2) * Math.Pow(pxpr, 2)
                - 1.0502139 * Math.Pow(10, -5) * Math.Pow(rankineT, 2) * Math.Pow(pxpr, 4)
                + 2.8324481 * Math.Pow(10, -7) * Math.Pow(rankineT, 3) * Math.Pow(pxpr, 6)
                - 0.95495939
                + 7.2900662 * Math.Pow(10, -8) * Math.Pow(rankineT, 3) * Math.Pow(pxpr, 2)
                - 2.7769343 * Math.Pow(10, -7) * Math.Pow(rankineT, 3) * Math.Pow(pxpr, 4)
                + 0.03645838 * rankineT * Math.Pow(pxpr, 2)
                - 0.05110158 * rankineT * pxpr
                + 0.00795529 * rankineT
                + 9.1311491 * pxpr
                ) * 6.894757 * 100000 + 0.5);
        }

        /// <summary>
        /// Full-precision A term. Unlike Calc_A_rnd it applies no 273.15 or Rankine offset: it
        /// scales the temperature argument by 1.8 directly. It also uses the unrounded polynomial
        /// pxpr and the same 6.894757e5 factor.
        /// </summary>
        public static double Calc_A_full(double temperature, double density)
        {
            double rankineT = 1.8 * temperature;

            density *= 0.001;
            double pxpr = density;
            pxpr = -0.03689636 + (1.24446244 + (-0.63291568 + (0.73861488 + -0.32478413 * pxpr) * pxpr) * pxpr) * pxpr;
            pxpr /= 0.999012;

            return (-2.1465891 * Math.Pow(10, -6) * Math.Pow(rankineT, 2)
                + 1.5774390 * Math.Pow(10, -5) * Math.Pow(rankineT, 2) * Math.Pow(pxpr, 2)
                - 1.0502139 * Math.Pow(10, -5) * Math.Pow(rankineT, 2) * Math.Pow(pxpr, 4)
                + 2.8324481 * Math.Pow(10, -7) * Math.Pow(rankineT, 3) * Math.Pow(pxpr, 6)
                - 0.95495939
                + 7.2900662 * Math.Pow(10, -8) * Math.Pow(rankineT, 3) * Math.Pow(pxpr, 2)
                - 2.7769343 * Math.Pow(10, -7) * Math.Pow(rankineT, 3) * Math.Pow(pxpr, 4)
                + 0.03645838 * rankineT * Math.Pow(pxpr, 2)
                - 0.05110158 * rankineT * pxpr
                + 0.00795529 * rankineT
                + 9.1311491 * pxpr
                ) * 6.894757 * Math.Pow(10, 5);
        }

        /// <summary>
        /// Converts kelvin to °F and rounds to 0.5 °F. It returns NaN outside −50 to 140 °F, or
        /// when R exceeds the limit V computed from density. With rnd 1 it rounds R, Pxpr and the
        /// result; with rnd 0 it scales by 1e5 with no rounding.
        /// </summary>
        public static double Calc_A_US(double T, double ps, int rnd)
        {
            T = 1.8 * (T - 273.15) + 32;
            T = CalcAPI_rnd_X(T);
            if (T < -50 || T > 140)
            {
                return double.NaN;
            }
            double R = T + 459.7;
            if (rnd == 1)
            {
                R = Math.Truncate(R * 100 + 0.5) * 0.01;
            }
            // Here the relative density is ps/999.012 directly, not the quartic used by the metric
            // helpers and Calc_TC.
            double Pxpr = ps / 999.012;
            if (rnd == 1)
            {
                Pxpr = Math.Truncate(Pxpr * 1000 + 0.5) * 0.001;
            }
            double V = 0.96 * (621.418 - 822.686 * Pxpr + 1737.86 * Pxpr * Pxpr);

            if (R > V)
            {
                return double.NaN;
            }

            double out1 = -2.1465891 * Math.Pow(10, -6) * Math.Pow(R, 2);
            out1 += 1.577439 * Math.Pow(10, -5) * Math.Pow(R, 2) * Math.Pow(Pxpr, 2);
            out1 -= 1.0502139 * Math.Pow(10, -5) * Math.Pow(R, 2) * Math.Pow(Pxpr, 4);
            out1 += 2.8324481 * Math.Pow(10, -7) * Math.Pow(R, 3) * Math.Pow(Pxpr, 6);
            out1 -= 0.95495939;
            out1 += 7.2900662 * Math.Pow(10, -8) * Math.Pow(R, 3) * Math.Pow(Pxpr, 2);
            out1 -= 2.7769343 * Math.Pow(10, -7) * Math.Pow(R, 3) * Math.Pow(Pxpr, 4);
            out1 += 0.03645838 * R * Math.Pow(Pxpr, 2);
            out1 -= 0.05110158 * R * Pxpr;
            out1 += 0.00795529 * R;
            out1 += 9.1311491 * Pxpr;
            if (rnd == 1)
            {
                // The rounded branch leaves a whole number at the 1e5 scale, the same scale as the
                // unrounded branch.
                out1 = Math.Truncate(out1 * 100000 + 0.5);
            }
            else
            {
                out1 *= Math.Pow(10, 5);
            }

            return out1;
        }

        /// <summary>
        /// Rounded B term, prepared the same way as Calc_A_rnd. Multiplying by 1e8, rounding and
        /// multiplying by 0.001 leaves B·1e5 with 3 decimals, the same scale that Calc_B_full
        /// returns.
        /// </summary>
        public static double Calc_B_rnd(double temperature, double density)
        {
            temperature -= 273.15;
            double rankineT = 1.8 * temperature + 32 + 459.7;
            rankineT = Math.Truncate(rankineT * 100 + 0.5) * 0.01;

            density *= 0.001;
            double rounded_density = Math.Truncate(density * 1000 + 0.5) * 0.001;
            double pxpr = -0.03689636 + (1.24446244 + (-0.63291568 + (0.73861488 + -0.32478413 * rounded_density) * rounded_density) * rounded_density) * rounded_density;
            pxpr /= 0.999012;
            pxpr = Math.Truncate(pxpr * 1000 + 0.5) * 0.001;

            return Math.Truncate((-6.0357667 * Math.Pow(10, -10) * Math.Pow(rankineT, 2)
                + 2.2112678 * Math.Pow(10, -6) * rankineT * Math.Pow(pxpr, 2)
                + 0.00088384 * pxpr
                - 0.00204016 * Math.Pow(pxpr, 2)) * 100000000 + 0.5)
                * 0.001;
        }

        /// <summary>
        /// Full-precision B term, scaled by 1e5. The temperature argument is scaled by 1.8 with no
        /// offset, as in Calc_A_full.
        /// </summary>
        public static double Calc_B_full(double temperature, double density)
        {
            double rankineT = 1.8 * temperature;

            density *= 0.001;
            double pxpr = density;
            pxpr = -0.03689636 + (1.24446244 + (-0.63291568 + (0.73861488 + -0.32478413 * pxpr) * pxpr) * pxpr) * pxpr;
            pxpr /= 0.999012;


            return (-6.0357667 * Math.Pow(10, -10) * Math.Pow(rankineT, 2)
                + 2.2112678 * Math.Pow(10, -6) * rankineT * Math.Pow(pxpr, 2)
                + 0.00088384 * pxpr
                - 0.00204016 * Math.Pow(pxpr, 2)) * Math.Pow(10, 5);
        }
        /// <summary>
        /// The US counterpart of the B term, with the same °F rounding, −50 to 140 °F NaN range and
        /// Pxpr rounding as Calc_A_US. It has no R &gt; V check, and rnd is a double here but is
        /// compared with 1 in the same way.
        /// </summary>
        public static double Calc_B_US(double T, double ps, double rnd)
        {
            T = 1.8 * (T - 273.15) + 32;
            T = CalcAPI_rnd_X(T);
            if (T < -50 || T > 140)
            {
                return double.NaN;
            }
            double R = T + 459.7;
            if (rnd == 1)
            {
                R = Math.Truncate(R * 100 + 0.5) * 0.01;
            }
            double Pxpr = ps / 999.012;
            if (rnd == 1)
            {
                Pxpr = Math.Truncate(Pxpr * 1000 + 0.5) * 0.001;
            }

            double out1 = -6.0357667 * Math.Pow(10, -10) * Math.Pow(R, 2);
            out1 += 2.2112678 * Math.Pow(10, -6) * R * Math.Pow(Pxpr, 2);
            out1 += 0.00088384 * Pxpr;
            out1 -= 0.00204016 * Math.Pow(Pxpr, 2);
            if (rnd == 1)
            {
                // Same ×1e8, round, ×0.001 scaling as Calc_B_rnd, giving a 1e5-scaled value with 3
                // decimals.
                out1 = Math.Truncate(out1 * 100000000 + 0.5) * 0.001;
            }
            else
            {
                out1 *= Math.Pow(10, 5);
            }

            return out1;
        }

        /// <summary>
        /// F = e^(A + B·t + C/d² + D·t/d²)·1e-9, with t in °C and d in g/cm³. For t = 15 and d =
        /// 0.8, the exponent is −1.6208 + 0.00324 + 1.36088 + 0.09865 ≈ −0.158, giving about
        /// 8.54e-10.
        /// </summary>
        public static double Calc_F_full(double temperature, double density, double A, double B, double C, double D)
        {
            temperature -= 273.15;
            double pxpr = density * 0.001;

            return Math.Pow(Math.E, A + B * temperature + C / Math.Pow(pxpr, 2) + D * (temperature / Math.Pow(pxpr, 2))) * Math.Pow(10, -9);
        }

        /// <summary>
        /// Same exponential form, but with t in °F and a 1e-5 scale. CalculateCompressibilityOutput
        /// pairs it with the US constants.
        /// </summary>
        public static double F_full_Imp(double temperature, double density, double A, double B, double C, double D)
        {
            temperature = 1.8 * (temperature - 273.15) + 32;
            double pxpr = density * 0.001;

            return Math.Pow(Math.E, A + B * temperature + C / Math.Pow(pxpr, 2) + D * (temperature / Math.Pow(pxpr, 2))) * Math.Pow(10, -5);
        }

        /// <summary>
        /// A US-unit rounded F. It rounds t to 0.5 °F and d² to 5 decimals without the even-density
        /// step, and it scales by 1e-6 where F_Rnd_Imp scales by 1e-5.
        /// </summary>
        public static double CalcAPI_rnd_F_US(double temperature, double density, double A, double B, double C, double D)
        {
            temperature = 1.8 * (temperature - 273.15) + 32;
            double t = CalcAPI_rnd_X(temperature);
            density *= 0.001;
            double d2 = Math.Truncate(Math.Pow(density, 2) * 100000 + 0.5) * 0.00001;
            double sign = (t < 0) ? (-1) : 1;

            double rnd_A = A;
            double rnd_B = Math.Truncate((B * 100000) * t + (0.5 * sign)) * 0.00001;
            double rnd_C = Math.Truncate((C * 100000) / d2 + 0.5) * 0.00001;
            double rnd_D = Math.Truncate((D * 100000) * (t / d2) + (0.5 * sign)) * 0.00001;

            return Math.Truncate(Math.Pow(Math.E, rnd_A + rnd_B + rnd_C + rnd_D) * 1000 + 0.5) * 0.001 * Math.Pow(10, -6);
        }

        /// <summary>
        /// Rounds to the nearest 0.5, with halves moving away from zero. 60.2 gives 60, 60.3 gives
        /// 60.5 and 60.8 gives 61. For −10.8 the remainder is −0.8 with sign −1, giving −11.
        /// </summary>
        public static double CalcAPI_rnd_X(double X)
        {
            double intValue = Math.Truncate(X);
            double remainder = X - intValue;
            double sign = (remainder >= 0) ? 1 : -1;
            remainder = Math.Abs(remainder);

            if (remainder < 0.25)
            {
                return intValue;
            }
            else if (remainder >= 0.75)
            {
                return intValue + 1 * sign; ;
            }
            else
            {
                return intValue + 0.5 * sign;
            }
        }

        /// <summary>
        /// Builds the same rounded quartic pxpr as Calc_A_rnd, then returns the limit 0.96·(621.418
        /// − 822.686·pxpr + 1737.86·pxpr²). CalculateCompressibilityOutput compares this against
        /// 1.8 times the temperature input.
        /// </summary>
        public static double Calc_TC(double density)
        {
            // Multiplying by 0.001 and then 1000 keeps density in kg/m³ for the rounding step, and
            // the final 0.001 converts it to g/cm³ at 3 decimals.
            double rounded_density = Math.Truncate(density * 0.001 * 1000 + 0.5) * 0.001;
            double pxpr = -0.03689636 + (1.24446244 + (-0.63291568 + (0.73861488 + -0.32478413 * rounded_density) * rounded_density) * rounded_density) * rounded_density;
            pxpr /= 0.999012;
            pxpr = Math.Truncate(pxpr * 1000 + 0.5) * 0.001;

            return 0.96 * (621.418 - 822.686 * pxpr + 1737.86 * pxpr * pxpr);
        }
        /// <summary>
        /// Rounded US F, called by CalculateCompressibilityOutput. It rounds t to 0.5 °F, d² to 5
        /// decimals and each term to 5 decimals, takes the exponential to 3 decimals, and scales by
        /// 1e-5 to match F_full_Imp.
        /// </summary>
        public static double F_Rnd_Imp(double T, double ps, double A, double B, double C, double D)
        {
            T = 1.8 * (T - 273.15) + 32;
            double t = CalcAPI_rnd_X(T);
            ps *= 0.001;
            double d2 = Math.Truncate(Math.Pow(ps, 2) * 100000 + 0.5) * 0.00001;
            double sign = 1;

            if (t < 0)
            {
                sign = -1;
            }

            double rnd_A = A;
            double rnd_B = Math.Truncate((B * 100000) * t + (0.5 * sign)) * 0.00001;
            double rnd_C = Math.Truncate((C * 100000) / d2 + 0.5) * 0.00001;
            double rnd_D = Math.Truncate((D * 100000) * (t / d2) + (0.5 * sign)) * 0.00001;

            return Math.Truncate(Math.Pow(Math.E, rnd_A + rnd_B + rnd_C + rnd_D) * 1000 + 0.5) * 0.001 * Math.Pow(10, -5);
        }
        #endregion
        #endregion


        /// <summary>
        /// Metric coefficients for the exponential F correlation, used with t in °C and d in g/cm³
        /// through ConstantA–D.
        /// </summary>
        public const double A = -1.6208;
        public const double B = 0.00021592;
        public const double C = 0.87096;
        public const double D = 0.0042092;

        /// <summary>
        /// US-customary coefficients for the same correlation form, used with t in °F through
        /// US_ConstantA–D.
        /// </summary>
        public const double US_A = -1.9947;
        public const double US_B = 0.00013427;
        public const double US_C = 0.79392;
        public const double US_D = 0.002326;
    }
}
