/*
 * Computes the viscosity of a natural-gas mixture of thirteen fixed components from temperature,
 * pressure and percentage composition, registering each step as a named intermediate with the base
 * calculation. The composition is normalised to mole fractions. These fractions weight the
 * per-component tables into mixture properties, and through CalcCrit, CorrVol and CorrTemp into a
 * corresponding volume, temperature and pressure that reduce T and p. Zz solves a reduced-volume
 * equation of state for a simple and a heavy coefficient set, and the two results are blended by
 * acentric factor into Z, volume and reduced density. Calc_MU mixes per-component dilute-gas
 * values into a low-pressure viscosity and adds a density term for the output. Intermediates read
 * each other by key through GetIntermediate, and every table's row order must match the
 * composition array order.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    //
    // API Natural Gas Viscosity Calculation Method
    //
    public class C297 : Mitevik.Pelrevo.Calculation.Calculation
    {
        public const string CalcTitle = "API Natural Gas Viscosity Calculation";
        public const string CalcCRef = "C297";
        public const string CalcFRef = "F094";
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "25/06/2014";

        /// <summary>
        /// Copies the class constants into the base metadata. LastModified is parsed with the en-GB
        /// culture, so the string is read day-first whatever the machine's current culture is.
        /// </summary>
        public C297()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
        }

        // get inputs for calculation
        protected override void InitInputs()
        {
            // Process conditions
            base.AddInput("Process conditions", "tInput", "Temperature", 15.0, true, new UTTemperature(), TemperatureUnits.Kelvin);
            // The keys tInput and pInput are looked up by TR, PR, V, Fluid, MULP and Omega, so
            // renaming either here breaks those lambdas.
            base.AddInput("Process conditions", "pInput", "Pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);

            // Composition
            base.AddInput("Composition", "methaneInput", "Methane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            // The order in which inputs are registered does not set the component index; that
            // comes from the array order in GetCompositionInputs, which must match the rows of
            // Prop, LJ and bin.
            base.AddInput("Composition", "ethaneInput", "Ethane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Composition", "propaneInput", "Propane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Composition", "n-butaneInput", "n-Butane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Composition", "i-butaneInput", "i-Butane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Composition", "n-pentaneInput", "n-Pentane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Composition", "i-pentaneInput", "i-Pentane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Composition", "neo-pentaneInput", "neo-Pentane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Composition", "n-hexaneInput", "n-Hexane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Composition", "n-heptaneInput", "n-Heptane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Composition", "n-octaneInput", "n-octane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Composition", "carbondioxideInput", "Carbon dioxide", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            base.AddInput("Composition", "nitrogenInput", "Nitrogen", 0.0, true, new UTFactor(), FactorUnits.PerCent);
        }

        // constants for the calculation 
        protected override void InitConstants()
        {
            base.AddConstant("Constant", "Constant", "g", "g", () =>
            {
                return 0.001;
            }, false, new UTMass(), MassUnits.Kg);

            base.AddConstant("Constant", "Constant", "cP", "cP", () =>
            {
                return 0.01;
            }, false, new UTViscosity(), ViscosityUnits.Pas);

            base.AddConstant("Constant", "Constant", "kJ", "kJ", () =>
            {
                return 1000.0;
            }, false, new UTEnergy(), EnergyUnits.J);

            base.AddConstant("Constant", "Constant", "uPa", "μPa", () =>
            {
                return 1e-6;
            }, false, new UTPressure(), PressureUnits.Pa);

            // Rg enters CalcCrit's volumes, V, Vcrit and Pcorr. Vcorr, V and Vcrit all scale
            // linearly with it, while Tcorr, Pcorr and rhoR are ratios in which it cancels, so
            // changing Rg rescales the volumes but leaves the reduced values and viscosity
            // unchanged.
            base.AddConstant("Constant", "Constant", "Rg", "Gas constant", () =>
            {
                return 8.314;
            }, false, new UTEnergyPerMole(), EnergyPerMoleUnits.JperKmol);

            // This value equals n-octane's acentric factor in Prop row 10. Z and Zcrit interpolate
            // with wf/wh, so a gas whose wf equals wh takes the heavy-fluid values exactly.
            base.AddConstant("Constant", "Constant", "wh", "Acentric factor for heavy reference fluid", () =>
            {
                return 0.3978;
            }, false, new UTScalar(), ScalarUnits.Scalar);

            // Zch is the heavy end of ZCrit's interpolation, reached when wf equals wh.
            base.AddConstant("Constant", "Constant", "Zch", "Critical compressibility for heavy reference fluid", () =>
            {
                return 0.260472299;
            }, false, new UTScalar(), ScalarUnits.Scalar);

            // Zcs is the other end of ZCrit's interpolation, the value returned when wf is zero.
            base.AddConstant("Constant", "Constant", "Zcs", "Critical compressibility for heavy reference fluid", () =>
            {
                return 0.291824342;
            }, false, new UTScalar(), ScalarUnits.Scalar);
        }

        // intermediate variables for the calculation
        protected override void InitIntermediates()
        {
            #region Compsoition
            // The raw sum does not have to be 100. NormalizedComposition divides by it, so
            // entering 45 and 5 gives the same fractions as 90 and 10.
            base.AddIntermediate("Composition", "Composition", "Comp_Total", "Composition total", () =>
            {
                return CompositionTotal();
            }, true, new UTFactor(), FactorUnits.PerCent);

            // Comes out at 1 (up to rounding) whenever Comp_Total is non-zero, because each entry
            // is the input divided by that total.
            base.AddIntermediate("Composition", "Composition", "Norm_Comp_Total", "Normalised composition total", () =>
            {
                return NormalizedCompositionTotal();
            }, true, new UTFactor(), FactorUnits.PerCent);

            // Indices 0 to 12 follow the array order in GetCompositionInputs. Each lambda rebuilds
            // the whole normalised array and keeps one entry.
            base.AddIntermediate("NormalisedComposition", "Normalised composition", "methane", "Methane", () =>
            {
                return NormalizedComposition()[0];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "ethane", "Ethane", () =>
            {
                return NormalizedComposition()[1];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "propane", "Propane", () =>
            {
                return NormalizedComposition()[2];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "n-butane", "n-Butane", () =>
            {
                return NormalizedComposition()[3];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "i-butane", "i-Butane", () =>
            {
                return NormalizedComposition()[4];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "n-pentane", "n-Pentane", () =>
            {
                return NormalizedComposition()[5];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "i-pentane", "i-Pentane", () =>
            {
                return NormalizedComposition()[6];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "neo-pentane", "neo-Pentane", () =>
            {
                return NormalizedComposition()[7];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "n-hexane", "n-Hexane", () =>
            {
                return NormalizedComposition()[8];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "n-heptane", "n-Heptane", () =>
            {
                return NormalizedComposition()[9];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "n-octane", "n-octane", () =>
            {
                return NormalizedComposition()[10];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "carbondioxide", "Carbon dioxide", () =>
            {
                return NormalizedComposition()[11];
            }, true, new UTFactor(), FactorUnits.PerCent);

            base.AddIntermediate("NormalisedComposition", "Normalised composition", "nitrogen", "Nitrogen", () =>
            {
                return NormalizedComposition()[12];
            }, true, new UTFactor(), FactorUnits.PerCent);
            #endregion

            #region Simple Reference Fluid
            // Fluid() runs both Zz solves on every call, so each of these four intermediates
            // triggers two full Newton solves. Index [0] holds the simple coefficient set and [1]
            // the heavy one; within each, [0,0] is the reduced volume and [1,0] the
            // compressibility.
            base.AddIntermediate("SimpleReferenceFluid", "Simple reference fluid", "VR_simwf", "Reduced volume", () =>
            {
                return Fluid()[0][0, 0];
            }, true, new UTScalar(), ScalarUnits.Scalar);

            base.AddIntermediate("SimpleReferenceFluid", "Simple reference fluid", "Zsim", "Compressibility factor", () =>
            {
                return Fluid()[0][1, 0];
            }, true, new UTScalar(), ScalarUnits.Scalar);
            #endregion

            #region Heavy Reference Fluid 
            // Same layout as the simple fluid, but taken from the heavy coefficient result,
            // Fluid()[1].
            base.AddIntermediate("HeavyReferenceFluid", "Heavy reference fluid", "VR_HRF", "Reduced volume", () =>
            {
                return Fluid()[1][0, 0];
            }, true, new UTScalar(), ScalarUnits.Scalar);

            base.AddIntermediate("HeavyReferenceFluid", "Heavy reference fluid", "ZHRF", "Compressibility factor", () =>
            {
                return Fluid()[1][1, 0];
            }, true, new UTScalar(), ScalarUnits.Scalar);
            #endregion

            #region Gas Properties
            // Mole-fraction average of Prop column 2, converted from g/mol to kg/kmol before being
            // returned in the registered g/mol unit. Calc_MU multiplies it by 1000 before taking
            // the square root.
            base.AddIntermediate("GasProperties", "Gas properties", "MW", "Molecular weight", () =>
            {
                return new UTMassPerMole().Convert(GenericFactor(2), MassPerMoleUnits.gPerMole, MassPerMoleUnits.KgPerKMole);
            }, true, new UTMassPerMole(), MassPerMoleUnits.gPerMole);

            // Mole-weighted Prop column 0: for example, 0.9 methane with 0.1 ethane gives
            // 0.9·190.58 + 0.1·305.42 = 202.064. It feeds Calc_MU and does not feed TR, which
            // reduces by Tcorr instead.
            base.AddIntermediate("GasProperties", "Gas properties", "Tcrit_ps", "Pseudocritical temperature", () =>
            {
                return GenericFactor(0);
            }, true, new UTTemperature(), TemperatureUnits.Kelvin);

            // Mole-weighted Prop column 1, whose entries are the table values multiplied by 10^3.
            // Calc_MU converts this from Pa to kPa and then divides by 1000.
            base.AddIntermediate("GasProperties", "Gas properties", "Pcrit_ps", "Pseudocritical pressure", () =>
            {
                return GenericFactor(1);
            }, true, new UTPressure(), PressureUnits.kPa);

            // Mole-weighted Prop column 3, read by Z, Zcrit and Pcorr.
            base.AddIntermediate("GasProperties", "Gas properties", "wf", "Accentric factor", () =>
            {
                return GenericFactor(3);
            }, true, new UTScalar(), ScalarUnits.Scalar);

            // Vcorr, Tcorr and Pcorr each call ForCalcOfViscosity, which recomputes all three
            // values every time; indices 0, 1 and 2 match its return order.
            base.AddIntermediate("GasProperties", "Gas properties", "Vcorr", "Correspondence volume", () =>
            {
                return ForCalcOfViscosity()[0];
            }, true, new UTVolumePerMole(), VolumePerMoleUnits.lPerMole);

            base.AddIntermediate("GasProperties", "Gas properties", "Tcorr", "Correspondence temperature", () =>
            {
                return ForCalcOfViscosity()[1];
            }, true, new UTTemperature(), TemperatureUnits.Kelvin);

            base.AddIntermediate("GasProperties", "Gas properties", "Pcorr", "Correspondence pressure", () =>
            {
                return ForCalcOfViscosity()[2];
            }, true, new UTPressure(), PressureUnits.kPa);

            // Temperature divided by Tcorr, for example 300 / 200 = 1.5. Both TR and PR go into
            // both Zz solves through Fluid.
            base.AddIntermediate("GasProperties", "Gas properties", "TR", "Reduced temperature", () =>
            {
                return (double)GetInput("tInput").InputUnit / (double)GetIntermediate("Tcorr").OutputUnit;
            }, true, new UTScalar(), ScalarUnits.Scalar);

            // Pressure divided by Pcorr. Together with TR, it sets where the Newton iteration in
            // Zz finds its root.
            base.AddIntermediate("GasProperties", "Gas properties", "PR", "Reduced pressure", () =>
            {
                return (double)GetInput("pInput").InputUnit / (double)GetIntermediate("Pcorr").OutputUnit;
            }, true, new UTScalar(), ScalarUnits.Scalar);

            // Needs Zsim and ZHRF, so each evaluation runs Fluid twice, meaning four Newton solves
            // in total.
            base.AddIntermediate("GasProperties", "Gas properties", "Z", "Compressibility factor", () =>
            {
                return Z_CompressibilityFactor();
            }, true, new UTScalar(), ScalarUnits.Scalar);

            base.AddIntermediate("GasProperties", "Gas properties", "Zcrit", "Critical compressibility factor", () =>
            {
                return ZCrit();
            }, true, new UTScalar(), ScalarUnits.Scalar);

            // V and Vcrit are only consumed by rhoR, so they need to be in matching units only
            // relative to each other.
            base.AddIntermediate("GasProperties", "Gas properties", "V", "Volume", () =>
            {
                return V_Volume();
            }, true, new UTVolumePerMole(), VolumePerMoleUnits.lPerMole);

            base.AddIntermediate("GasProperties", "Gas properties", "Vcrit", "Critical volume", () =>
            {
                return VCrit();
            }, true, new UTVolumePerMole(), VolumePerMoleUnits.lPerMole);

            // Drives the dense-gas term in Calc_MU. At rhoR = 0, mu equals muLP.
            base.AddIntermediate("GasProperties", "Gas properties", "rhoR", "Reduced density", () =>
            {
                return rhoR();
            }, true, new UTScalar(), ScalarUnits.Scalar);

            // Element [0,1] is the mixed low-pressure value before the density term is added.
            // Calc_MU works on a scale 10^6 larger than the Pas unit registered here, hence the
            // factor.
            base.AddIntermediate("GasProperties", "Gas properties", "muLP", "Low pressure viscosity", () =>
            {
                return MULP()[0, 1] * Math.Pow(10, -6);
            }, true, new UTViscosity(), ViscosityUnits.Pas);
            #endregion
        }

        // outputs of the calcultion
        protected override void InitOutputs()
        {
            // Element [0,0] is the low-pressure value plus the density term. It calls MULP again
            // instead of sharing the call made for muLP.
            base.AddOutput("HeavyReferenceFluid", "Output", "mu", "Viscosity", () =>
            {
                return MULP()[0, 0] * Math.Pow(10, -6);
            }, true, new UTViscosity(), ViscosityUnits.Pas);
        }

        // not used
        protected override void InitActivations()
        {
        }


        /// <summary>
        /// Solves a reduced-volume equation of state by Newton's method for one 3×4 coefficient
        /// table at reduced temperature tR and pressure pR, and returns the reduced volume, the
        /// compressibility and the temperature-dependent coefficients.
        /// </summary>
        public static double[,] Zz(double t, double tC, double pC, double rG, double tR, double pR, double[,] fluid)
        {
            // Table layout: row 0 holds the four terms of b, row 1 holds the three terms of c plus
            // c4 (the weight of the exponential term), and row 2 holds the two terms of d plus
            // beta and gamma of the exponential.
            double a = fluid[0, 0];
            double e = fluid[0, 1];
            double f = fluid[0, 2];
            double g = fluid[0, 3];
            double h = fluid[1, 0];
            double i = fluid[1, 1];
            double j = fluid[1, 2];
            double c4 = fluid[1, 3];
            double k = fluid[2, 0];
            double l = fluid[2, 1];
            double beta = fluid[2, 2];
            double gamma = fluid[2, 3];
            double m = Math.Pow(tR, 2);
            double tR3 = Math.Pow(tR, 3);
            // b, c and d depend only on tR, so they are computed once and captured by both
            // closures.
            double b = a - e / tR - f / m - g / tR3;
            double c = h - i / tR + j / tR3;
            double d = k + l / tR;
            // The residual: the equation's compressibility at vR minus pR·vR/tR. Its root is the
            // vR at which the equation agrees with Z = PR·VR/TR.
            Func<double, double> n = (vR) =>
            {
                double u = Math.Pow(vR, 2.0);
                double v = Math.Pow(vR, 5);
                return 1 + b / vR + c / u + d / v + (c4 / (tR3 * u)) * (beta + gamma / u) * Math.Exp(-(gamma / u)) - pR * vR / tR;
            };

            // The analytic derivative of n with respect to vR, term by term. Each vR^-k gives
            // -k·vR^-(k+1), and the exponential term uses the product rule, where the 2γ/vR³
            // factors come from differentiating exp(-γ/vR²). Any change to n needs the matching
            // change here, or the Newton steps use a wrong slope.
            Func<double, double> o = (vR) =>
            {
                double w = Math.Pow(vR, 2);
                double x = Math.Pow(vR, 3);
                double y = Math.Pow(vR, 4);
                double z = Math.Pow(vR, 5);
                double ai = Math.Pow(vR, 6);
                double @as = Math.Exp(-(gamma / w));
                return 0 - b / w - 2 * c / x - 5 * d / ai
                        - 2 * (c4 * beta / (tR3 * x)) * @as
                        + (c4 * beta / (tR3 * w)) * (2 * gamma / x) * @as
                        - 4 * (c4 * gamma / (tR3 * z)) * @as
                        + (c4 * gamma / (tR3 * y)) * (2 * gamma / x) * @as
                        - pR / tR;

            };

            // q keeps every iterate, starting from a reduced volume of 0.35.
            int p = 1;
            var q = new List<double>() { 0.35 };
            var r = 0.0;
            var s = 0.0;

            p = 1;
            // Exactly ten Newton updates vR ← vR − n/o are taken, with no tolerance test. q ends
            // with 11 entries and p at 11, so r is q[10]. If o reaches zero, a step becomes
            // infinite or NaN and that value propagates.
            while (p < 11)
            {
                q.Add(q[p - 1] - n(q[p - 1]) / o(q[p - 1]));
                p = p + 1;
            }

            r = q[p - 1];
            // Z = PR·VR/TR, the same relation n subtracts, so at the root it equals the equation's
            // own compressibility.
            s = pR * r / tR;
            // [0,0] is the reduced volume, [1,0] is Z, and row 2 holds b, c and d; the remaining
            // cells are zero. Fluid's accessors read only [0,0] and [1,0].
            var t1 = new double[,] { { r, 0.0, 0.0 }, { s, 0.0, 0.0 }, { b, c, d } };
            return t1;
        }



        /// <summary>
        /// The calculation method for CalcCrit.
        /// </summary>
        public static double[][] CalcCrit(double rG, int n, double[,] prop)
        {
            // For each component, Pm = 0.2905 − 0.085·(column 3) and Vm = Pm·rG·(column 0)/(column
            // 1). For methane, Pm = 0.2895225 and Vm ≈ 0.2895225·8.314·190.58/4604000 ≈ 9.96e-5.
            // The callers shown read only the Vm array.
            var Pm = new double[n];
            var Vm = new double[n];
            var i = 0;

            i = 0;
            while (i < n)
            {
                Pm[i] = 0.2905 - 0.085 * prop[i, 3];
                Vm[i] = Pm[i] * rG * (prop[i, 0] / prop[i, 1]);
                i = i + 1;
            }
            var i2 = new double[][] { Pm, Vm };
            return i2;
        }

        /// <summary>
        /// The calculation method for CorrVol.
        /// </summary>
        public static double CorrVol(double rG, double[] x, int n, double[,] prop)
        {
            var a = 0.0; var b = 0.0; var c = 0.0;
            var Vm = CalcCrit(rG, n, prop)[1];

            // Accumulates Σx·Vm, Σx·Vm^(1/3) and Σx·Vm^(2/3), with Vm^(2/3) taken as the cube root
            // of Vm². x must be mole fractions summing to 1.
            for (int i = 0; i < n; i++)
            {
                a = a + x[i] * Math.Pow(Vm[i], 0.3333333333333333);
                b = b + x[i] * Math.Pow(Math.Pow(Vm[i], 2), 0.3333333333333333);
                c = c + x[i] * Vm[i];
            }
            // Vcorr = (Σx·V + 3·Σx·V^(1/3)·Σx·V^(2/3))/4. For a single component with x = 1 this
            // is (V + 3V)/4 = V, its own critical volume.
            var t6 = 0.25 * (c + 3 * a * b);
            return t6;
        }

        /// <summary>
        /// The calculation method for CorrTemp.
        /// </summary>
        public static double CorrTemp(double rG, double vCorr, double[] x, int n, double[,] prop)
        {
            var a = 0.0; var b = 0.0; var c = 0.0;
            var Vm = CalcCrit(rG, n, prop)[1];

            // Same sums as CorrVol, but with each term weighted by √Tc, and the linear sum
            // weighted by Tc. For a single component the bracket c + 3ab equals 4·V·Tc.
            for (int i = 0; i < n; i++)
            {
                a = a + x[i] * Math.Pow(Vm[i], 0.3333333333333333) * Math.Sqrt(prop[i, 0]);
                b = b + x[i] * Math.Pow(Math.Pow(Vm[i], 2), 0.3333333333333333) * Math.Sqrt(prop[i, 0]);
                c = c + x[i] * Vm[i] * prop[i, 0];
            }

            // vCorr is treated as l/mol and converted to m³/mol. If that conversion divides by
            // 1000, then 4000·m3kmol equals 4·vCorr, and a pure gas gets back its own Tc.
            var m3kmol = new UTVolumePerMole().Convert(vCorr, VolumePerMoleUnits.lPerMole, VolumePerMoleUnits.m3PerMole);
            var t7 = (1 / (4000.0 * m3kmol)) * (c + 3 * a * b);
            return t7;
        }

        /// <summary>
        /// The calculation method for CalcOmegaI.
        /// </summary>
        public static double[][] CalcOmegaI(double t, int n, double[] x, double[,] prop, double[,] lJ, double[] gConst)
        {
            var i = 0;
            var OI = new double[n];
            var Epsi = new double[n];
            i = 0;
            while (i < n)
            {
                // Components absent from the gas get zero in both arrays. The log polynomial is
                // not evaluated for them, and they add nothing to Calc_MU's sum.
                if (x[i] != 0)
                {
                    var z = 0.0;
                    for (int j = 0; j < 7; j++)
                    {
                        // A seven-term polynomial with no constant term in ln(10·T/LJ column 1),
                        // using powers 1 to 7 with g_const[0..6] as coefficients.
                        z = z + gConst[j] * Math.Pow(Math.Log(10.0 * (t / (double)lJ[i, 1])), Convert.ToDouble(j + 1));
                    }
                    // OI is the reciprocal of that polynomial. It is the divisor in Epsi below.
                    OI[i] = 1.0 / z;
                    double tSm = Math.Sqrt(prop[i, 2] * t); //sqrt
                    double s = Math.Pow(lJ[i, 0], 2);
                    // Epsi = 266.9·√(M·T)/(s·OI), with M taken from Prop column 2 and s being LJ
                    // column 0 squared. These per-component values are what Calc_MU mixes.
                    Epsi[i] = 266.9 * tSm / (s * OI[i]);
                }
                else
                {
                    OI[i] = 0;
                    Epsi[i] = 0;
                }
                i = i + 1;
            }
            var t2 = new double[][] { OI, Epsi };
            return t2;
        }

        public static double[,] Calc_MU(double t, double tC, double pC, double mw, double rhoR, int n,
            double[] x, double[,] bin, double[,] lJ, double[] gConst, double[,] prop)
        {
            // pC is converted from Pa to kPa here and later divided by 1000 again inside h.
            var pC2 = new UTPressure().Convert(pC, PressureUnits.Pa, PressureUnits.kPa);

            var i = 0;
            // Takes index [1] of CalcOmegaI, the per-component Epsi values, not the OI array.
            var Oi = CalcOmegaI(t, n, x, prop, lJ, gConst)[1];
            double DOmega = 0;

            double[] sigma = new double[n];
            var epsilon = new double[n];

            double Doo = 0;
            i = 0;
            // For each present component, sigma[i] = Σ over j≠i of bin[i,j]·x[j]/x[i]. Components
            // with x[i] = 0 get 0, which also avoids dividing by zero. For 0.9 methane with 0.1
            // ethane: sigma[0] = 1.47055·0.1/0.9 ≈ 0.1634 and sigma[1] = 0.66646·0.9/0.1 ≈ 5.998.
            while (i < n)
            {
                for (int j = 0; j < n; j++)
                {
                    if (x[i] != 0)
                    {
                        if (j != i)
                        {
                            epsilon[i] = epsilon[i] + bin[i, j] * (x[j] / x[i]);
                        }
                        else
                        {
                            epsilon[i] = epsilon[i] + 0;
                        }
                    }
                    else
                    {
                        epsilon[i] = epsilon[i] + 0;
                    }
                }
                sigma[i] = epsilon[i];
                i = i + 1;
            }

            // Each component's value is divided by 1 + sigma[k] and the results are summed. For a
            // pure gas sigma is 0, so DOmega is that gas's own Epsi; absent components contribute
            // 0 because their Epsi is 0.
            for (int k = 0; k < n; k++)
            {
                Doo = Doo + Oi[k] / (1.0 + sigma[k]);
            }
            DOmega = Doo;

            // j2 = 0.2173·Tc^(1/6) / (√(1000·mw)·(pC2/1000)^(2/3)). Squaring before the cube root
            // gives |p|^(2/3) even for a negative argument.
            var f = Math.Pow(tC, (1.0 / 6.0));
            var g = Math.Sqrt(1000.0 * mw);
            var h = Math.Pow(Math.Pow(pC2 / 1000.0, 2.0), (1.0 / 3.0));
            var j2 = 0.2173 * f / (g * h);

            // Density term: 0.108·(e^(1.439·rhoR) − e^(−1.11·rhoR^1.858))/j2. At rhoR = 0 both
            // exponentials are 1, the term vanishes and m2 equals DOmega.
            var k2 = Math.Exp(1.439 * rhoR);
            var l2 = Math.Exp(-1.11 * Math.Pow(rhoR, 1.858));
            var m2 = 0.10800 * ((k2 - l2) / j2) + DOmega;

            // [0,0] is the total, [0,1] the low-pressure value, [1,0] is j2, and [1,1] is fixed at
            // 1.0. The callers read only row 0.
            var t1 = new double[,] { { m2, DOmega }, { j2, 1.0 } };
            return t1;
        }



        /// <summary>
        /// One row per component in GetCompositionInputs order. GenericFactor uses column 0 for
        /// Tcrit_ps, column 1 (entered as table value × 10^3) for Pcrit_ps, column 2 for MW and
        /// column 3 for wf. CalcCrit and CalcOmegaI also index these columns per row.
        /// </summary>
        private static double[,] Prop = new double[,] {
        { 190.58, 4604 * Math.Pow(10,3), 16.043,0.0115}, 	//  0 'methane
	    { 305.42, 4880 * Math.Pow(10,3), 30.07,0.0908}, 	//  1 'ethane
	    { 369.82, 4250 * Math.Pow(10,3), 44.097,0.1454}, 	//  2 'propane
	    { 425.18, 3797 * Math.Pow(10,3), 58.124,0.1928}, 	//  3 'n-butane
	    { 408.14, 3648 * Math.Pow(10,3), 58.124,0.1756}, 	//  4 'i-butane
	    { 469.65, 3369 * Math.Pow(10,3), 72.151,0.251}, 	//  5 'n-pentane
	    { 460.43, 3381 * Math.Pow(10,3), 72.151,0.2273}, 	//  6 'i-pentane
	    { 433.78, 3199 * Math.Pow(10,3), 72.151,0.197}, 	//  7 'neo-pentane
	    { 507.45, 3012 * Math.Pow(10,3), 86.178,0.2957}, 	//  8 'n-hexane
	    { 540.25, 2736 * Math.Pow(10,3), 100.205,0.3506}, 	//  9 'n-heptane
	    { 568.83, 2487 * Math.Pow(10,3), 114.232,0.3978}, 	// 10 'n-octane
	    { 304.25, 7381.53* Math.Pow(10,3), 44.01,0.231}, 	// 11 'CO2
	    { 126.25, 3399 * Math.Pow(10,3), 28.02,0.0450}	 // 12 'N2
        };

        public static double[,] Cp_const = new double[,] {
        { 2.393594, -0.002218007, 0.00000574022, -0.0000000037279050, 0.0000000000008549685 }, 	//  0 'methane
	    { 1.108992, -0.0001885120, 0.00000396558, -0.0000000031402090,0.0000000000008008187 }, 	//  1 'ethane
	    { 0.7226480, 0.000708716, 0.000002923895, -0.0000000026150710,0.0000000000007000545 }, 	//  2 'propane
	    { 0.412696, 0.002028601, 0.000000702953, -0.000000001025871,0.0000000000002883394 }, 	//  3 'n-butane
	    { 0.195448, 0.002523143, 0.000000195651, -0.0000000007726150,0.0000000000002386087 }, 	//  4 'i-butane
	    { -0.011701, 0.003316498, -0.000001170510, 0.000000000199648, -0.0000000000000086652 }, 	//  5 'n-pentane
	    { -0.1319, 0.003541156, -0.000001333225, 0.000000000251463, -0.0000000000000129589 }, 	//  6 'i-pentane
	    { 0.018305, 0.003063221, -0.000000375030, -0.000000000530964,0.00000000000020591340 }, 	//  7 'neo-pentane
	    { 0.959226, -0.000614725, 0.0000061421010, -0.0000000061609520,0.000000000002086819 }, 	//  8 'n-hexane
	    { 0.754499, 0.0002617280, 0.0000043663580, -0.00000000448451,0.0000000000014842099 }, 	//  9 'n-heptane
	    { 0.724670, 0.000367845, 0.0000041428330, -0.000000004240199,0.00000000000137340550 }, 	// 10 'n-octane
	    { 0.479107, 0.000762159, -0.000000359392, 0.000000000084744, -0.0000000000000057752 }, 	// 11 'CO2
	    { 1.068490, -0.000134096, 0.000000215569, -0.000000000078632, 0.000000000000006985}  	// 12 'N2
        };

        /// <summary>
        /// Rows are in component order. Column 1 divides T inside CalcOmegaI's logarithm, and
        /// column 0 is squared in the Epsi denominator.
        /// </summary>
        public static double[,] LJ = new double[,] {
        { 38.08, 140.0 }, 	//  0 'methane
	    { 43.84, 236.0 }, 	//  1 'ethane
	    { 52.40, 206.0 }, 	//  2 'propane
	    { 58.69, 208.0 }, 	//  3 'n-butane
	    { 58.19, 217.0 }, 	//  4 'i-butane
	    { 60.99, 269.0 }, 	//  5 'n-pentane
	    { 59.68, 280.6 }, 	//  6 'i-pentane
	    { 49.20, 223.0 }, 	//  7 'neo-pentane
	    { 59.16, 423.0 }, 	//  8 'n-hexane
	    { 70.01, 287.9 }, 	//  9 'n-heptane
	    { 74.07, 333.0 }, 	// 10 'n-octane
	    { 40.00, 190.0 }, 	// 11 'CO2
	    { 38.50, 47.6 }		// 12 'N2
        };

        /// <summary>
        /// The loop in CalcOmegaI reads exactly these seven entries, pairing entry j with the
        /// (j+1)th power of the log term.
        /// </summary>
        public static double[] g_const = new double[] { 0.91426362, -1.068936, 0.68077797, -0.21208677, 0.034487186, -0.0028188225, 0.000091590342 };


        /// <summary>
        /// A 13×13 matrix indexed [i,j] in component order. The diagonal of 1.0 is never read,
        /// because Calc_MU skips j == i; the matrix is not symmetric, so the order of i and j
        /// matters.
        /// </summary>
        public static double[,] bin = new double[,] {
        { 1.0, 1.47055, 1.8545, 2.20672, 2.20701, 2.54004, 2.50121, 1.86983, 2.8669, 3.19615, 3.72041, 1.34519, 1.01352 },
        { 0.66646,  1.0, 1.27411, 1.52343, 1.52362, 1.75726, 1.73274, 1.31978, 1.98433, 2.21089, 2.53306, 0.95591, 0.71447 },
        { 0.51414, 0.77941, 1.0, 1.20073, 1.20086, 1.38858, 1.3704, 1.06514, 1.57023, 1.75055, 2.00666, 0.7664, 0.59945 },
        { 0.42313, 0.64455, 0.83045, 1.0, 1.00011, 1.15869, 1.1443, 0.9018, 1.31184, 1.46342, 1.67468, 0.64686, 0.47902 },
        { 0.42309, 0.64449, 0.83037, 0.99989, 1.0, 1.15856, 1.14418, 0.90117, 1.31169, 1.46324, 1.6732, 0.64681, 0.47898 },
        { 0.36226, 0.55299, 0.71432,  0.86182, 0.86191, 1.0, 0.98814, 0.7851, 1.13326, 1.26489, 1.43979, 0.56371, 0.41668 },
        { 0.36536, 0.55848,  0.72204,  0.87174,  0.87183,  1.01207, 1.0, 0.79299, 1.14749, 1.28134, 1.45846, 0.56886, 0.42 },
        { 0.43844, 0.69415, 0.91204, 1.11681, 1.11773, 1.31691, 1.30006, 1.0, 1.51392, 1.70046, 1.95658, 0.69362, 0.4932 },
        { 0.31816, 0.48591, 0.62855, 0.75926, 0.75933, 0.88183, 0.8718, 0.6976, 1.0, 1.11659, 1.26518, 0.50156, 0.37046},
        { 0.28444, 0.43415, 0.56193, 0.67921, 0.67928, 0.7893, 0.78065, 0.63154, 0.89541, 1.0, 1.13516, 0.45281, 0.33446},
        { 0.25198, 0.38483, 0.49631, 0.59907, 0.59944, 0.69759, 0.69065, 0.56516, 0.79308, 0.88285,  1.0, 0.40479, 0.29719 },
        { 0.66133, 1.03696, 1.35906, 1.65854, 1.65876,  1.94321, 1.9146, 1.44013, 2.22192, 2.50145, 2.90963, 1.0, 0.72125},
        { 0.95525, 1.48585,  1.93589,  2.35458,  2.3549, 2.75364, 2.70994, 2.03218, 3.14622, 3.54216, 4.23945,  1.38271, 1.0}
        };

        /// <summary>
        /// Simple-fluid coefficients in the row and column layout that Zz unpacks into a, e, f, g /
        /// h, i, j, c4 / k, l, beta, gamma.
        /// </summary>
        public static double[,] Fluid_s = new double[,] {
        { 0.1181193, 0.265728, 0.1547900, 0.0303230 },
	    { 0.0236744, 0.0186984, 0.0, 0.04272400},
	    { 0.0000155488, 0.0000623689, 0.65392000, 0.0601670	}
        };

        /// <summary>
        /// Heavy-fluid coefficients in the same layout as Fluid_s. Fluid passes both tables to Zz
        /// with identical TR and PR.
        /// </summary>
        public static double[,] Fluids_h = new double[,] {
        { 0.2026579, 0.331511, 0.0276550, 0.2034880 },
	    { 0.0313385, 0.0503618, 0.0169010, 0.0415770},
	    { 0.0000487360, 0.00000740336, 1.2260000, 0.0375400}
        };

        /// <summary>
        /// This array order fixes each component's index for every table and for the
        /// normalised-composition intermediates. Each call performs thirteen input lookups, and it
        /// is called from many places during one evaluation.
        /// </summary>
        private double[] GetCompositionInputs() =>
            new double[] { (double)GetInput("methaneInput").InputUnit, (double)GetInput("ethaneInput").InputUnit, (double)GetInput("propaneInput").InputUnit,
                (double)GetInput("n-butaneInput").InputUnit, (double)GetInput("i-butaneInput").InputUnit, (double)GetInput("n-pentaneInput").InputUnit,
                (double)GetInput("i-pentaneInput").InputUnit, (double)GetInput("neo-pentaneInput").InputUnit, (double)GetInput("n-hexaneInput").InputUnit,
                (double)GetInput("n-heptaneInput").InputUnit, (double)GetInput("n-octaneInput").InputUnit, (double)GetInput("carbondioxideInput").InputUnit,
                (double)GetInput("nitrogenInput").InputUnit};

        /// <summary>
        /// Always 13, the length of the array built above; every table must therefore have at least
        /// 13 rows.
        /// </summary>
        private int GetN() => GetCompositionInputs().Length;

        private double CompositionTotal() => GetCompositionInputs().Sum();

        /// <summary>
        /// Divides each input by the raw total, so the result is independent of the input scale.
        /// With all inputs at their registered default of zero, each entry is 0/0, which is NaN in
        /// double arithmetic, and that NaN carries into every dependent intermediate.
        /// </summary>
        private double[] NormalizedComposition()
        {
            var n = GetN();
            var comp = GetCompositionInputs();
            var compTotal = CompositionTotal();
            var normalizedComposition = new double[n];
            for (int i = 0; i < n; i++)
            {
                normalizedComposition[i] = comp[i] / compTotal;
            }

            return normalizedComposition;
        }

        /// <summary>
        /// Recomputes the normalised array only to sum it.
        /// </summary>
        private double NormalizedCompositionTotal() => NormalizedComposition().Sum();

        /// <summary>
        /// Kay-style mole-fraction average of Prop column j over all 13 components. Absent
        /// components add zero.
        /// </summary>
        private double GenericFactor(int j)
        {
            var n = GetN();
            var result = 0.0;
            var yg = NormalizedComposition();
            for (int i = 0; i < n; i++)
            {
                result += Prop[i, j] * yg[i];
            }
            return result;
        }

        /// <summary>
        /// Tcorr depends on vCorr, so CorrVol must run first. Pcorr = (0.2905 −
        /// 0.085·wf)·Rg·Tcorr/Vcorr uses the mixture acentric factor. For a pure gas whose Tcorr
        /// equals its Tc, this reduces to that gas's table pressure, because the same Pm factor
        /// appears in Vcorr.
        /// </summary>
        private double[] ForCalcOfViscosity()
        {
            var rG = (double)GetConstant("Rg").OutputUnit;
            var x = NormalizedComposition();
            var n = GetN();
            var w = (double)GetIntermediate("wf").OutputUnit;
            var prop = Prop;
            var vCorr = CorrVol(rG, x, n, prop);
            var tCorr = CorrTemp(rG, vCorr, x, n, prop);
            var pCrit = ((0.2905 - 0.085 * w) * rG) * (tCorr / vCorr);
            return new[] { vCorr, tCorr, pCrit };
        }

        /// <summary>
        /// Both solves receive identical conditions; only the coefficient table differs. Index 0 is
        /// the simple result and 1 the heavy one.
        /// </summary>
        private double[][,] Fluid()
        {
            var t = (double)GetInput("tInput").InputUnit;
            var tC = (double)GetIntermediate("Tcrit_ps").OutputUnit;
            var pC = (double)GetIntermediate("Pcrit_ps").OutputUnit;
            var rG = (double)GetConstant("Rg").OutputUnit;
            var tR = (double)GetIntermediate("TR").OutputUnit;
            var pR = (double)GetIntermediate("PR").OutputUnit;
            var FluidS = Fluid_s;
            var FluidH = Fluids_h;

            var zz1 = Zz(t, tC, pC, rG, tR, pR, FluidS);
            var zz2 = Zz(t, tC, pC, rG, tR, pR, FluidH);
            return new[] { zz1, zz2 };
        }

        /// <summary>
        /// Linear interpolation in acentric factor: Z = Zsim + (wf/wh)·(ZHRF − Zsim). wf = 0 gives
        /// Zsim and wf = wh gives ZHRF, while wf above wh extrapolates.
        /// </summary>
        private double Z_CompressibilityFactor()
        {
            var zsim = (double)GetIntermediate("Zsim").OutputUnit;
            var wf = (double)GetIntermediate("wf").OutputUnit;
            var wh = (double)GetConstant("wh").OutputUnit;
            var zhrf = (double)GetIntermediate("ZHRF").OutputUnit;
            return zsim + wf / wh * (zhrf - zsim);
        }

        /// <summary>
        /// The same interpolation as Z, applied to the fixed critical compressibilities: wf = 0
        /// gives Zcs and wf = wh gives Zch.
        /// </summary>
        private double ZCrit()
        {
            var zcs = (double)GetConstant("Zcs").OutputUnit;
            var wf = (double)GetIntermediate("wf").OutputUnit;
            var wh = (double)GetConstant("wh").OutputUnit;
            var zch = (double)GetConstant("Zch").OutputUnit;
            return zcs + wf / wh * (zch - zcs);
        }

        /// <summary>
        /// V = Z·Rg·T/p, taken with the input values in whatever units InputUnit returns.
        /// </summary>
        private double V_Volume()
        {
            var z = (double)GetIntermediate("Z").OutputUnit;
            var rG = (double)GetConstant("Rg").OutputUnit;
            var t = (double)GetInput("tInput").InputUnit;
            var p = (double)GetInput("pInput").InputUnit;
            return ((z * rG) * t) / p;
        }

        /// <summary>
        /// Vcrit = Zcrit·Rg·Tcorr/Pcorr, using the corresponding-state temperature and pressure,
        /// not the pseudocritical ones.
        /// </summary>
        private double VCrit()
        {
            var zcrit = (double)GetIntermediate("Zcrit").OutputUnit;
            var rg = (double)GetConstant("Rg").OutputUnit;
            var tcorr = (double)GetIntermediate("Tcorr").OutputUnit;
            var pcorr = (double)GetIntermediate("Pcorr").OutputUnit;
            return ((zcrit * rg) * tcorr) / pcorr;
        }

        /// <summary>
        /// Reduced density as a volume ratio: if V is twice Vcrit, rhoR is 0.5.
        /// </summary>
        private double rhoR()
        {
            var Vcrit = (double)GetIntermediate("Vcrit").OutputUnit;
            var V = (double)GetIntermediate("V").OutputUnit;
            return Vcrit / V;
        }

        /// <summary>
        /// Returns index [0] of CalcOmegaI, the reciprocal-polynomial values, not the Epsi values
        /// that Calc_MU mixes.
        /// </summary>
        private double[] Omega()
        {
            return CalcOmegaI((double)GetInput("tInput").InputUnit, GetN(), NormalizedComposition(), Prop, LJ, g_const)[0];
        }

        /// <summary>
        /// Gathers the temperature, pseudocritical values, MW and rhoR, and passes all 13
        /// normalised fractions together with the static tables to Calc_MU; every call recomputes
        /// the whole chain.
        /// </summary>
        private double[,] MULP()
        {
            var t = (double)GetInput("tInput").InputUnit;
            var tC = (double)GetIntermediate("Tcrit_ps").OutputUnit;
            var pC = (double)GetIntermediate("Pcrit_ps").OutputUnit;
            var mw = (double)GetIntermediate("MW").OutputUnit;
            var rhoR = (double)GetIntermediate("rhoR").OutputUnit;
            var x = NormalizedComposition();
            return Calc_MU(t, tC, pC, mw, rhoR, GetN(), x, bin, LJ, g_const, Prop);
        }
    }
}
