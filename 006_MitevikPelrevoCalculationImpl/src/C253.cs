/*
 * Computes gas compressibility, supercompressibility and densities from relative density, carbon
 * dioxide content and either a gross heating value (Method 1) or an entered nitrogen fraction
 * (Method 2). Options, inputs, constants, intermediates and outputs are registered with the
 * calculation framework as lambdas, and each lambda recomputes its chain from the inputs when
 * called. Method1and2Output picks a method from the radio options and iterates base
 * compressibility, returning the hydrocarbon fraction, its molar heating value, molar mass, base
 * compressibility and base density in a 3×2 array that several accessors index. Line values then
 * chain through the framework: the Bmix and Cmix intermediates read the HCH and XCH intermediates,
 * and GetOutput reads the M and Z0 outputs plus both virial coefficients before solving for line
 * molar density.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    // reference calculation class with calc ref number "C253" giving AGA 8 - Gross Characterisation Methods results
    public class C253 : Calculation
    {
        // Calc Ref: C253
        // Calc Title: AGA 8 - Gross Characterisation Methods
        // Calc Last Modified: 10/02/2014
        // Calc first defined: 10/02/2014
        // Calc Type : CIS
        // Calc Future enhancement to consider :       
        // Input Pressure from output
        // Input Temperature from output
        // Overview: No calculations can be solitarily derived from Purity.  
        // Inputs       None
        // Outputs      M (Mass per mole), Tim_40, Fp (Supercompressibility factor), D (B/R), F (Fei/Feiz)
        // Intermediates
        // X_CH,X_N2, GrossH -> CL_heatingVal.cv, CL_ideal_GrossH,B, C, M  
        public C253()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = 1;
            // The en-GB culture makes the constant parse day first.
            this.LastModified = DateTime.Parse(CalcLastModifiedOptn, new System.Globalization.CultureInfo("en-GB", false));
        }

        // Calc Title: AGA 8 - Gross Characterisation Methods
        public const string CalcTitle = "AGA 8 - Gross Characterisation Methods";

        // Calc Ref: C253
        public const string CalcCRef = "C253";

        // Calc FRef: F063
        public const string CalcFRef = "F063";

        // Calc KRef: K125
        public const string CalcKRef = "K125";

        // Calc Revision:
        public const int CalcRevision = 1;

        // Calc Last Modified: 10/02/2014
        public const string CalcLastModifiedOptn = "10/02/2014";

        /// <summary>
        /// The option ids are the keys RefCon switches on, so renaming one here needs the matching
        /// case changed there.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Options:
            // Method 1, Method 2
            // Reference Condition 
            OptionGroup methodOptions = this.AddOptionGroup(OptionGroupType.Radio, "MethOptnGp", "Methods", true);
            methodOptions.AddNamedOption("Meth1Optn", "Method 1", true);
            methodOptions.AddNamedOption("Meth2Optn", "Method 2", false);

            // Options are added in the order of the indices RefCon returns, 0 to 6, which
            // Dis_refcon turns into two temperatures and a pressure.
            OptionGroup testingElementOptions = this.AddOptionGroup(OptionGroupType.Radio, "RefConsOptnGp", "Reference conditions", false);
            testingElementOptions.AddNamedOption("0C0COptn", "0℃, 0℃, 1.01325 bar", true);
            testingElementOptions.AddNamedOption("15C15COptn", "15℃, 15℃, 1.01325 bar", false);
            testingElementOptions.AddNamedOption("25C0COptn", "25℃, 0℃, 1.01325 bar", false);
            testingElementOptions.AddNamedOption("25C20COptn", "25℃, 20℃, 1.01325 bar", false);
            testingElementOptions.AddNamedOption("60F60F14696Optn", "60℉, 60℉, 14.696 psi", false);
            testingElementOptions.AddNamedOption("60F60F1473Optn", "60℉, 60℉, 14.73 psi", false);
            testingElementOptions.AddNamedOption("60F60F15025Optn", "60℉, 60℉, 15.025 psi", false);
        }

        protected override void InitInputs()
        {
            // Inputs:
            // GrInput.x1, XCO2Input.x2, HVInput.x3, XN2Input.x4, TInput.x5, PInput.p, TgrInput.x7, PgrInput.x8 
            AddInput("Gas", "Gas composition", "GrInput", "Relative density", 0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Gas", "Gas composition", "XCO2Input", "Carbon dioxide", 0, true, new UTFactor(), FactorUnits.PerCent);
            // HVInput is read only by Method_1 and XN2Input only by Method_2; InitActivations ties
            // each to its method.
            AddInput("Gas", "Gas composition", "HVInput", "Volumetric gross heating value", 0, false, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            AddInput("Gas", "Gas composition", "XN2Input", "Nitrogen", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Line", "Line conditions", "TInput", "Temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Line", "Line conditions", "PInput", "Pressure", 0, true, new UTPressure(), PressureUnits.bara);
            // Base temperature and pressure feed air density and base compressibility in both
            // methods; line temperature and pressure feed only the virial coefficients and the
            // density solve.
            AddInput("Base", "Base conditions", "TgrInput", "Temperature", 15, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Base", "Base conditions", "PgrInput", "Pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);
        }

        protected override void InitConstants()
        {
            //constant values
            // R (Gas constant), MAIR (molar mass of air), MN2 (molar mass of nitrogen), MCO2 (molar mass of carbon dioxide)
            AddConstant("ConstantsR", "Gas constants", "R", "R", () => 8.31451, true, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
            AddConstant("Constants", "Molar mass", "Mair", "Air", () => 0.02896256, true, new UTMassPerMole(), MassPerMoleUnits.gPerMole);
            AddConstant("Constants", "Molar mass", "Mn2", "Nitrogen", () => 0.0280135, true, new UTMassPerMole(), MassPerMoleUnits.gPerMole);
            AddConstant("Constants", "Molar mass", "Mco2", "Carbon dioxide", () => 0.04401, true, new UTMassPerMole(), MassPerMoleUnits.gPerMole);
        }

        protected override void InitIntermediates()
        {
            // The array from Method1and2Output has rows {hydrocarbon heating value per mole, Z0},
            // {hydrocarbon fraction, molar mass}, {nitrogen fraction or pass count, base density};
            // XCH reads the hydrocarbon fraction from either method.
            AddIntermediate("Intermediates", "Gas characteristics", "XCH", "Hydrocarbon equivalent", () => Method1and2Output()[1, 0], true, new UTFactor(), FactorUnits.PerCent);
            // Slot [2,0] holds the nitrogen fraction only under Method 1; under Method 2 it holds
            // the loop count, and InitActivations enables this intermediate only for Method 1.
            AddIntermediate("Intermediates", "Gas characteristics", "XN2", "Nitrogen", () => Method1and2Output()[2, 0], false, new UTFactor(), FactorUnits.PerCent);
            // Scaled by 1000 here; BmixOutput and CmixOutput divide by 1000 again, so the virial
            // routines receive the raw [0,0] value, the heating value per mole of hydrocarbon
            // equivalent.
            AddIntermediate("Intermediates", "Gas characteristics", "HCH", "Ideal gross heating value of hydrocarbon equivalent", () => Method1and2Output()[0, 0] * 1000, true, new UTEnergyPerMole(), EnergyPerMoleUnits.Jpermol);
            // Bmix and Cmix are evaluated at line temperature, so they follow TInput although the
            // base iteration does not.
            AddIntermediate("Intermediates", "Intermediates", "Bmix", "Bmix", () => BmixOutput(), false, new UTVolumePerMole(), VolumePerMoleUnits.lPerMole);
            AddIntermediate("Intermediates", "Intermediates", "Cmix", "Cmix", () => CmixOutput(), false, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitOutputs()
        {
            // ouputs
            // 0 - compressbility, 1 - Supercompressibility factor, 2 - d, 3 - Density
            AddOutput("Outputs", "Outputs", "M", "Molar Mass", () => Method1and2Output()[1, 1] / 1000, true, new UTMassPerMole(), MassPerMoleUnits.gPerMole);
            // Each line output calls GetOutput, which reruns the secant density solve; its array
            // is {Z, Fp, molar density, mass density}.
            AddOutput("Outputs", "Outputs", "Fp", "Supercompressibility ", () => GetOutput()[1], true, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "Outputs", "d", "d", () => GetOutput()[2], false, new UTVolumePerMole(), VolumePerMoleUnits.m3PerMole);
            // Z0 and Rho0 come from the base iteration alone and do not depend on line conditions.
            AddOutput("BaseOutput", "Base", "Z0", "Compressibility", () => Method1and2Output()[0, 1], true, new UTFactor(), FactorUnits.Decimal);
            AddOutput("BaseOutput", "Base", "Rho0", "Density", () => Method1and2Output()[2, 1], true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Line", "Line", "Z", "Compressibility", () => GetOutput()[0], true, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Line", "Line", "Rho", "Density", () => GetOutput()[3], true, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitActivations()
        {
            // Method 1 needs reference conditions, the heating value and the computed nitrogen
            // fraction; Method 2 instead takes nitrogen as an input.
            var method1Option = GetOptionGroup("MethOptnGp").GetOption("Meth1Optn");
            method1Option.Activates(GetOptionGroup("RefConsOptnGp"));
            method1Option.Activates(GetInput("HVInput"));
            method1Option.Activates(GetIntermediate("XN2"));

            GetOptionGroup("MethOptnGp").GetOption("Meth2Optn").Activates(GetInput("XN2Input"));
        }

        // Dis_refcon Function
        private int RefCon()
        {
            //refcon
            var option = GetOptionGroup("RefConsOptnGp").Options.Where(o => o.BoolValue).FirstOrDefault();
            // The selected option is the first with BoolValue set; the group is expected to have
            // one checked.
            var refCon = 0;

            // An id not listed falls back to 0, the 0℃ conditions.
            switch (option.Id)
            {
                case "0C0COptn":
                    refCon = 0;
                    break;

                case "15C15COptn":
                    refCon = 1;
                    break;

                case "25C0COptn":
                    refCon = 2;
                    break;

                case "25C20COptn":
                    refCon = 3;
                    break;

                case "60F60F14696Optn":
                    refCon = 4;
                    break;

                case "60F60F1473Optn":
                    refCon = 5;
                    break;

                case "60F60F15025Optn":
                    refCon = 6;
                    break;

                default:
                    refCon = 0;
                    break;
            }

            return refCon;
        }

        private double GetXN2()
        {
            // Method 1 uses the nitrogen fraction derived as 1 − xCH − xCO2 inside Method_1;
            // Method 2 uses the entered fraction. Both feed the same virial mixing.
            return GetOptionGroup("MethOptnGp").GetOption("Meth1Optn").BoolValue ? (double)GetIntermediate("XN2").OutputUnit : (double)GetInput("XN2Input").InputUnit;
        }

        private double[,] Method1and2Output()
        {
            // The three values are the heating-value reference temperature, the density reference
            // temperature and the reference pressure for the selected index.
            double tH = Dis_refcon(RefCon())[0];
            double tD = Dis_refcon(RefCon())[1];
            double pD = Dis_refcon(RefCon())[2];

            double tGr = (double)GetInput("TgrInput").InputUnit;
            double pGr = (double)GetInput("PgrInput").InputUnit;
            // hV and xN2 are read whatever the method; Method_1 ignores xN2 and Method_2 ignores
            // hV and the reference conditions.
            double hV = (double)GetInput("HVInput").InputUnit;

            double gR = (double)GetInput("GrInput").InputUnit;

            double xCO2 = (double)GetInput("XCO2Input").InputUnit;
            double xN2 = (double)GetInput("XN2Input").InputUnit;

            double[,] output = null;

            if (GetOptionGroup("MethOptnGp").GetOption("Meth1Optn").BoolValue)
            {
                output = Method_1(tH, tD, tGr, pD, pGr, hV, gR, xCO2);
            }
            else
            {
                output = Method_2(tGr, pGr, gR, xCO2, xN2);
            }

            return output;
        }

        private double BmixOutput()
        {
            double tLine = (double)GetInput("TInput").InputUnit;
            // The hydrocarbon heating value is taken back out of the ×1000 HCH intermediate.
            double hCH = (double)GetIntermediate("HCH").OutputUnit / 1000.0;
            double xCO2 = (double)GetInput("XCO2Input").InputUnit;
            double xN2 = GetXN2();
            double xCH = (double)GetIntermediate("XCH").OutputUnit;

            double bMix = Calc_Bmix(tLine, hCH, xCO2, xN2, xCH, B, BCH);

            // Divided by 1000 before being stored against the litres-per-mole unit; GetOutput
            // applies no further factor to it, unlike Cmix.
            return bMix / 1000.0;
        }

        private double CmixOutput()
        {
            // Same inputs as BmixOutput, but Cmix is returned unscaled here and divided by 1E+06
            // in GetOutput.
            double tLine = (double)GetInput("TInput").InputUnit;
            double hCH = (double)GetIntermediate("HCH").OutputUnit / 1000.0;
            double xCO2 = (double)GetInput("XCO2Input").InputUnit;
            double xN2 = GetXN2();
            double xCH = (double)GetIntermediate("XCH").OutputUnit;

            double cMix = Calc_Cmix(tLine, hCH, xCO2, xN2, xCH, C, CCH);

            return cMix;
        }

        private double[] GetOutput()
        {
            double tLine = (double)GetInput("TInput").InputUnit;
            double pLine = (double)GetInput("PInput").InputUnit;
            // M and Z0 are read through the framework outputs, so they arrive after the same
            // scaling the output lambdas apply, with M divided by 1000.
            double m = (double)GetOutput("M").OutputUnit;
            double z0 = (double)GetOutput("Z0").OutputUnit;
            double bMix = (double)GetIntermediate("Bmix").OutputUnit;
            // Cmix is divided by 1E+06 here and Bmix by 1000 in BmixOutput before both enter the
            // density equation.
            double cMix = (double)GetIntermediate("Cmix").OutputUnit / 1E+06;

            return CalcOutput(tLine, pLine, m, z0, bMix, cMix);
        }

        // Calculation Dis_refcon Function
        // Determines reference conditions, tH, tD, and pD
        public static double[] Dis_refcon(int refCon)
        {
            // These starting values are overwritten by the default branch of each switch below.
            double tH = 288.7055555555555;
            double tD = 288.7055555555555;
            double pD = 101325;

            //refrence conditions
            switch (refCon)
            {
                // Indices 4 to 6, the 60℉ options, reach default here and in the tD switch, while
                // only they change pD below; indices 2 and 3 share a heating-value temperature and
                // differ in density temperature.
                case 0:
                    tH = 273.15;
                    break;

                case 1:
                    tH = 288.15;
                    break;

                case 2:
                    tH = 298.15;
                    break;

                case 3:
                    tH = 298.15;
                    break;

                default:
                    tH = 288.7055555555555;
                    break;
            }

            switch (refCon)
            {
                case 0:
                    tD = 273.15;
                    break;

                case 1:
                    tD = 288.15;
                    break;

                case 2:
                    tD = 273.15;
                    break;

                case 3:
                    tD = 293.15;
                    break;

                default:
                    tD = 288.7055555555555;
                    break;
            }

            switch (refCon)
            {
                case 4:
                    pD = 101325.35318040224;
                    break;

                case 5:
                    pD = 101559.77492836995;
                    break;

                case 6:
                    pD = 103593.72832985462;
                    break;

                default:
                    pD = 101325;
                    break;
            }

            // Example: refCon 2 gives { 298.15, 273.15, 101325 }, and refCon 5 gives { 288.7055…,
            // 288.7055…, 101559.77… }.
            return new double[] { tH, tD, pD };
        }

        // Calc_RhoAir function
        public static double Calc_RhoAir(double t, double p)
        {
            double R = 8.31451 * Math.Pow(10, -3);
            double MAIR = 28.96256;
            // B is a quadratic in t; this local shadows the static table B, which plays no part
            // here.
            double B = -0.12527 + (5.91 * Math.Pow(10, -4) * t) - (6.62 * Math.Pow(10, -7) * Math.Pow(t, 2.0));

            // Density is molar mass over the molar volume R·t/p + B; with t = 288.15 and p =
            // 0.101325, B ≈ −0.00994, R·t/p ≈ 23.645 and the result ≈ 1.2254.
            return MAIR / (R * (t / p) + B);
        }

        //======================================================================
        //========= Unsolitary Subroutine (Part 3)==============================
        //======================================================================
        // inputs:  xCHmix,xN2mix,xCO2mix
        // outputs:  Bmix and Cmix
        //======================================================================

        // Calc_Bmix function
        public static double Calc_Bmix(double t, double hCH, double xCO2, double xN2, double xCH, double[,] b, double[,] bCH)
        {
            // Each coefficient taken from b and bCH is a quadratic in t: a row gives row[0] +
            // row[1]·t + row[2]·t².
            double squaredt = Math.Pow(t, 2.0);

            double squaredHch = Math.Pow(hCH, 2.0);

            double squaredxCo2 = Math.Pow(xCO2, 2.0);
            double squaredxN2 = Math.Pow(xN2, 2.0);
            double squaredxCh = Math.Pow(xCH, 2.0);

            // Dataset 1
            double B1a = b[0, 0] + (b[0, 1] * t) + (b[0, 2] * squaredt);
            // Row 0 pairs with xN2², row 1 with xCO2² and row 2 with the 2·xCO2·xN2 cross term.
            double B1b = b[1, 0] + (b[1, 1] * t) + (b[1, 2] * squaredt);
            double B1c = b[2, 0] + (b[2, 1] * t) + (b[2, 2] * squaredt);

            // // Dataset 2
            double B2a = bCH[0, 0] + (bCH[0, 1] * t) + (bCH[0, 2] * squaredt); // a
            double B2b = bCH[1, 0]; // b
            double B2c = bCH[1, 1] * t; // bH
            double B2c2 = bCH[1, 2] * squaredt; // bH2
            // The hydrocarbon coefficient is itself quadratic in hCH: BCHmix = a(t) + b(t)·hCH +
            // c(t)·hCH², with bCH rows 0, 1 and 2 giving a, b and c.
            double B2c1 = B2b + B2c + B2c2;
            double B2d = bCH[2, 0] + (bCH[2, 1] * t) + (bCH[2, 2] * squaredt); // c
            double B2c2Calc = B2c1 * hCH;
            // The cross terms below are built from these: CO2–hydrocarbon is −0.865·√(B1b·BCHmix),
            // which is NaN unless B1b·BCHmix ≥ 0, and N2–hydrocarbon scales the mean of B1a and
            // BCHmix by 0.72 + 1.875e-5·(320 − t)². Bmix is then Σ xi·xj·Bij over CO2, N2 and
            // hydrocarbon, with each unlike pair counted twice.
            double B2dSquaredHch = B2d * squaredHch;

            // // Dataset 3  
            double BCHmix = B2a + B2c2Calc + B2dSquaredHch;

            // Consolidation 4
            // // BnCH
            double BnCH = Math.Sqrt(B1b * BCHmix);

            // // BCO2CH
            double BCO2CH = -0.865 * BnCH;

            // // BnNCH
            double BnNCH = (0.72 + 1.875 * Math.Pow(10.0, -5.0) * Math.Pow(320.0 - t, 2.0)) * ((B1a + BCHmix) / 2.0);

            // // Bmix
            return (B1b * squaredxCo2) + (B1a * squaredxN2) + (BCHmix * squaredxCh) + (2.0 * B1c * xCO2 * xN2) + (2.0 * BCO2CH * xCO2 * xCH) + (2.0 * BnNCH * xN2 * xCH);
        }

        /// <summary>
        /// Third virial coefficient of the three-component mixture, built like Calc_Bmix but cubic
        /// in the fractions: c rows 0 to 3 give Ca (N2³), Cb (CO2³), Cc (CO2·N2²) and Cd (CO2²·N2).
        /// Hydrocarbon cross terms are cube-root geometric means scaled by 0.92, or by 0.92 +
        /// 0.0013·(t − 270) for nitrogen pairs, and the three-way term by 1.1, weighted 3 and 6 in
        /// the sum; Math.Pow with a fractional exponent returns NaN for a negative base.
        /// </summary>
        public static double Calc_Cmix(double t, double hCH, double xCO2, double xN2, double xCH, double[,] c, double[,] cCH)
        {
            double squaredt = Math.Pow(t, 2.0);

            double squaredHch = Math.Pow(hCH, 2.0);

            double cubedXco2 = Math.Pow(xCO2, 3.0);
            double cubedXn2 = Math.Pow(xN2, 3.0);
            double cubedXch = Math.Pow(xCH, 3.0);

            double squaredXco2 = Math.Pow(xCO2, 2.0);
            double squaredXn2 = Math.Pow(xN2, 2.0);
            double squaredXch = Math.Pow(xCH, 2.0);

            // Input consolidation 1
            // Dataset 2
            // // Ca -> not the HV
            double Ca = c[0, 0] + (c[0, 1] * t) + (c[0, 2] * squaredt);
            double Cb = c[1, 0] + (c[1, 1] * t) + (c[1, 2] * squaredt);
            double Cc = c[2, 0] + (c[2, 1] * t) + (c[2, 2] * squaredt);
            double Cd = c[3, 0] + (c[3, 1] * t) + (c[3, 2] * squaredt);

            // Dataset 3
            double Ca2 = cCH[0, 0] + (cCH[0, 1] * t) + (cCH[0, 2] * squaredt);
            // Ca1 below is Ca2 + Cb2·hCH + Cc2·hCH², each coefficient again quadratic in t.
            double Cb2 = cCH[1, 0] + (cCH[1, 1] * t) + (cCH[1, 2] * squaredt);
            double Cc2 = cCH[2, 0] + (cCH[2, 1] * t) + (cCH[2, 2] * squaredt);

            // HV, Squared HV
            // Consolidation 2
            // Ca1 -> HV and HV squared inputs
            double Ca1 = Ca2 + (Cb2 * hCH) + (Cc2 * squaredHch);

            // Consolidation 4
            // // CnCH
            double CnCH = Math.Pow((Math.Pow(Cb, 2.0) * Ca1), (1.0 / 3.0));

            // // CnCCH
            double CnCCH = 0.92 * CnCH;

            // // CnjCH
            double CnjCH = 0.92 * Math.Pow((Cb * Math.Pow(Ca1, 2.0)), (1.0 / 3.0));

            // // CjnCH
            double CjnCH = (0.92 + 0.0013 * (t - 270)) * Math.Pow((Math.Pow(Ca, 2) * Ca1), (1.0 / 3.0));

            // // CjjCH
            double CjjCH = (0.92 + 0.0013 * (t - 270)) * Math.Pow((Ca * Math.Pow(Ca1, 2.0)), (1.0 / 3.0));

            // // Cmab
            double Cmab = 1.1 * Math.Pow((Cb * Ca * Ca1), (1.0 / 3.0));

            // Calculate Cmix
            return (Cb * cubedXco2) + (Ca * cubedXn2) + (Ca1 * cubedXch) + (3.0 * Cd * squaredXco2 * xN2) + (3.0 * CnCCH * squaredXco2 * xCH) + (3.0 * Cc * xCO2 * squaredXn2) + (3.0 * CnjCH * xCO2 * squaredXch) + (3.0 * CjnCH * squaredXn2 * xCH) + (3.0 * CjjCH * xN2 * squaredXch) + (6.0 * Cmab * xCO2 * xN2 * xCH);
        }

        //======================================================================
        //========= Unsolitary Subroutine (Part 6)==============================
        //======================================================================
        // inputs:  M,Z0,Bmix,Cmix,D
        // outputs:  Zm, Rhomass, Fp
        //======================================================================

        public static double[] CalcOutput(double t, double p, double m, double z0, double bMix, double cMix)
        {
            //Line state calcs (Iterative)
            // within 1e-12, at most 10 iterations
            double R = 8.31451;
            // n caps the list at ten densities, so at most eight secant steps follow the two
            // starting guesses 10 and 10000.
            int n = 10;
            int i = 2;

            // Initialise array
            List<double> densities = new List<double> { 10, 10000 };

            // Local function
            Func<double, double> EqOfF = parameterD =>
            {
                // Residual of the truncated virial equation p = R·t·ρ·(1 + Bmix·ρ + Cmix·ρ²); its
                // root in ρ is the line molar density.
                return (R * t * parameterD * (1 + (bMix * parameterD) + (cMix * Math.Pow(parameterD, 2.0)))) - p;
            };

            for (i = 2; i < n; i++)
            {
                // Secant step through the last two densities; it needs their residuals to differ.
                double newVal = densities[i - 1] - (EqOfF.Invoke(densities[i - 1]) * ((densities[i - 1] - densities[i - 2]) / (EqOfF.Invoke(densities[i - 1]) - EqOfF.Invoke(densities[i - 2]))));

                densities.Add(newVal);

                // Stops once two successive estimates differ by less than 1e-12.
                if (Math.Abs(densities[i] - densities[i - 1]) < (1.0 * Math.Pow(10.0, -12.0)))
                {
                    break;
                }
            }

            // After a break, i indexes the newest estimate and i − 1 the one before, within 1e-12
            // of it; without a break i ends at 10 and i − 1 is the last of the ten entries.
            double roH = densities[i - 1];
            // m is the M output, so mass density is molar mass times molar density.
            double den = m * roH; // Mass density
            // Line compressibility from the same virial series evaluated at the solved density.
            double Zproj = 1 + (bMix * roH) + (cMix * Math.Pow(roH, 2.0));

            //Fp
            double Fp = Math.Pow(z0 / Zproj, 0.5);

            // Fp = √(Z0/Z); for example Z0 = 0.998 and Z = 0.90 give Fp ≈ 1.053.
            return new double[] { Zproj, Fp, roH, den };
        }

        //======================================================
        //========= Unsolitary Subroutine (Part 9)==============
        //======================================================
        // inputs:  
        //   gasProp:  various properties of the gas, such as:
        //     tH: reference temperature for the heating value.
        //     tD: reference temperature for the density.
        //     pD: reference pressure.
        //     tGr base temperature
        //     pGr base pressure
        //     ideal gross heating value
        //     relative density
        //     xCO2 = carbon dioxide molecular fraction
        // outputs:
        //   M: molar mass of the gas.
        //   xCH: calculated theoretical hydrocarbon molecular fraction.
        //   Z0 = theoretical base compressibility.
        //   Rho0: Base density
        //======================================================
        //======================================================
        //========= Method 1 Algorithm =========================
        //======================================================

        public static double[,] Method_1(double tH, double tD, double tGr, double pD, double pGr, double hV, double gR, double xCO2)
        {
            // R carries the same 10^-3 factor as in Calc_RhoAir, and pressure is passed on
            // multiplied by 10^-6.
            double R = 8.31451 * Math.Pow(10, -3);
            // Compressibility starts at 1 and is refined by fixed-point iteration.
            double z0 = 1.0;
            double mCO2 = 44.01;
            double mN2 = 28.0135;

            // Consolidation 2
            // // pGrBara_pGrPasc
            double pGrBara_pGrPasc = Math.Pow(10, -6);

            // Consolidation 3
            // // pgr
            double pgr = pGr * pGrBara_pGrPasc;

            // Consolidation 4
            // // rhoAir
            double rhoAir = Calc_RhoAir(tGr, pgr);

            // Consolidation 5
            // // RhoGR
            double RhoGR = gR * rhoAir;

            // differrence starts above the tolerance so the loop runs at least once; the loop has
            // no pass limit and ends only when |z0 − Z| ≤ 5e-11.
            double differrence = 0.005;
            int k = 0;
            double HCH = 0.0;
            double M = 0.0;
            double MF_CH = 0.0;
            double MF_N2 = 0.0;
            double xgCHmix = 0.0;
            double Z = 0.0;

            while (differrence > (5.0 * Math.Pow(10.0, -11.0)))
            {
                // Each pass rescales by the current z0: HCH is hV times the molar volume
                // z0·R·tD/pD with a correction for tH away from 298.15, and M is gR·rhoAir times
                // the molar volume z0·R·tGr/pgr.
                double Dthnew = ((1.0 + (1.027 * Math.Pow(10.0, -4.0) * (tH - 298.15))) / pD);

                // Consolidation 5
                HCH = hV * z0 * R * tD * Dthnew;

                // Consolidation 6
                // // Molar mass
                M = gR * z0 * R * (tGr * rhoAir / pgr);

                // Consolidation 7
                MF_CH = (M - (0.021062199 * HCH) - mN2 + (xCO2 * mN2) - (xCO2 * mCO2)) / (-2.709328 - mN2);

                // =>
                MF_N2 = 1.0 - MF_CH - xCO2;
                // The lines above solve M = xCO2·mCO2 + xN2·mN2 + xCH·(−2.709328 +
                // 0.021062199·hCH) for xCH with xN2 = 1 − xCH − xCO2, where xCH·hCH is the mixture
                // value HCH; this line recovers hCH, the heating value per mole of hydrocarbon.
                xgCHmix = HCH / MF_CH;

                // The second virial coefficient at base temperature gives Z = 1 + Bmix·p/(R·t),
                // the new base compressibility.
                double hgCHmix = Calc_Bmix(tGr, xgCHmix, xCO2, MF_N2, MF_CH, B, BCH) * pgr / (R * tGr);

                Z = 1.0 + hgCHmix;
                // Convergence is measured before z0 takes the new value, so the returned z0 is the
                // last Z.
                differrence = Math.Abs(z0 - Z);
                z0 = Z;
                k++;
            }

            // The layout matches Method_2 so the accessors can index either: [0,0] hydrocarbon
            // heating value per mole, [0,1] Z0, [1,0] xCH, [1,1] M, [2,0] xN2, [2,1] base density.
            return new double[,] { { xgCHmix, z0 }, { MF_CH, M }, { MF_N2, RhoGR } };
        }

        //======================================================
        //========= Method 2 Algorithm =========================
        //======================================================

        public static double[,] Method_2(double tGr, double pGr, double gR, double xCO2, double xN2)
        {
            double R = 8.31451 * Math.Pow(10, -3);

            double z0 = 0.997854660301443;
            double mCO2 = 44.01;
            double mN2 = 28.0135;

            double pGrBara_pGrPasc = Math.Pow(10, -6);
            double pgr = pGr * pGrBara_pGrPasc;
            double rhoAir = Calc_RhoAir(tGr, pgr);
            double RhoGR = gR * rhoAir;
            // The hydrocarbon fraction comes straight from the entered nitrogen and carbon
            // dioxide, so unlike Method_1 it stays fixed through the loop.
            double MF_theoretical = 1.0 - xN2 - xCO2;

            double differrence = 0.005;
            int k = 0;

            double HCH = 0;
            double MF_CH = 0.0;
            double Bmix = 0.0;
            double Z = 0.0;

            while (differrence > (5.0 * Math.Pow(10.0, -11.0)))
            {
                // MF_CH holds the molar mass, computed as M is in Method_1.
                MF_CH = gR * z0 * R * (tGr * rhoAir / pgr);
                // Inverts Method_1's linear molar-mass model for the hydrocarbon heating value per
                // mole; subtracting −2.709328 adds it back. Example: M = 18, xCO2 = 0.01, xN2 =
                // 0.02 gives xCH = 0.97, (18 − 0.4401 − 0.56027)/0.97 + 2.709328 ≈ 20.2347, so HCH
                // ≈ 960.7.
                HCH = ((MF_CH - (xCO2 * mCO2) - (xN2 * mN2)) / MF_theoretical - -2.709328) / 0.021062199;
                // Bmix uses the fixed hydrocarbon fraction and the current HCH at base
                // temperature.
                Bmix = Calc_Bmix(tGr, HCH, xCO2, xN2, MF_theoretical, B, BCH);
                Z = 1.0 + ((Bmix * pgr) / (R * tGr));
                // As in Method_1, the returned z0 is the Z from the last pass.
                differrence = Math.Abs(z0 - Z);
                z0 = Z;
                k++;
            }

            // [1,1] carries the molar mass and [2,0] the pass count k, where Method_1 puts its
            // nitrogen fraction.
            return new double[,] { { HCH, z0 }, { MF_theoretical, MF_CH }, { k, RhoGR } };
        }

        //======================================================
        //========= Unsolitary Subroutine (Part 4)==============
        //======================================================

        // reference
        private static double[,] B = new double[,] { { -0.1446, 0.00074091, -0.00000091195 }, { -0.86834, 0.0040376, -0.0000051657 }, { -0.339693, 0.00161176, -0.00000204429 } };
        /// <summary>
        /// Rows of B and C are quadratics in temperature (constant, t, t²); B rows 0 to 2 serve the
        /// N2², CO2² and CO2·N2 terms of Calc_Bmix, and C rows 0 to 3 the N2³, CO2³, CO2·N2² and
        /// CO2²·N2 terms of Calc_Cmix.
        /// </summary>
        private static double[,] C = new double[,] { { 0.0078498, -0.000039895, 0.000000061187 }, { 0.0020513, 0.000034888, -0.000000083703 }, { 0.00552066, -0.0000168609, 0.0000000157169 }, { 0.00358783, 0.00000806674, -0.0000000325798 } };

        // Hydrocarbon characterastics
        private static double[,] BCH = new double[,] { { -0.425468, 0.002865, -0.00000462073 }, { 0.000877118, -0.00000556281, 0.0000000088151 }, { -0.000000824747, 0.00000000431436, -0.00000000000608319 } };
        /// <summary>
        /// In BCH and CCH, row 0 is the part constant in hCH, row 1 multiplies hCH and row 2
        /// multiplies hCH², each row again quadratic in temperature.
        /// </summary>
        private static double[,] CCH = new double[,] { { -0.302488, 0.00195861, -0.00000316302 }, { 0.000646422, -0.00000422876, 0.00000000688157 }, { -0.000000332805, 0.0000000022316, -0.00000000000367713 } };
    }
}
