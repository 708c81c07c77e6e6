/*
 * Computes a gas standard volume flow rate through an orifice by multiplying a set of correction
 * factors, where the discharge coefficient depends on a Reynolds number that itself depends on the
 * flow. The constructor fills descriptive metadata, and the Init overrides register seventeen
 * inputs, fourteen intermediates and one output with the base Calculation. The diameter
 * intermediates correct the pipe and orifice bores to upstream temperature, and their ratio feeds
 * IterativeFlowCalculation, which gathers the inputs and calls Calc_Qv. Calc_Qv repeats Calc_Fc,
 * Calc_Fsl and Calc_ReD until the Reynolds number settles, then returns a 4x4 array from which
 * each flow-based intermediate and the output pick one cell.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C104 : Calculation
    {
        #region Instance Variables
        public const string CalcTitle = "API MPMS Ch.14:1992  - Gas Volume Flowrate (Factors Approach Method)";
        public const string CalcCRef = "C104";
        public const string CalcFRef = "F034";
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "03/12/2012";
        #endregion

        #region Constructors
        public C104()
        {
            Title = C104.CalcTitle;
            CRef = C104.CalcCRef;
            FRef = C104.CalcFRef;
            KRef = C104.CalcKRef;
            Revision = C104.CalcRevision;
            // Parsed with the en-GB culture, so the constant string is read day-first whatever the
            // machine's culture is.
            LastModified = DateTime.Parse(C104.CalcLastModified, new CultureInfo("en-GB", false));
        }
        #endregion

        #region Setup
        protected override void InitOptionGroups()
        {
        }
        protected override void InitInputs()
        {
            // Each input is later read as a double through InputUnit; the conversions in Calc_Fn,
            // Calc_ReD and Calc_Qv treat those values as metres, pascals, pascal-seconds and
            // kelvin.
            AddInput("Flow Conditions", "Differential pressure", 0, true, new UTPressure(), PressureUnits.kPa);
            AddInput("Flow Conditions", "Upstream pressure", 0, true, new UTPressure(), PressureUnits.kPa);
            AddInput("Flow Conditions", "Upstream temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Flow Conditions", "Compressibility of gas at flowing conditions", 0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Flow Conditions", "Isentropic exponent", 0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Flow Conditions", "Dynamic viscosity", 0, true, new UTViscosity(), ViscosityUnits.cP);

            AddInput("Base Conditions", "Base pressure", 0, true, new UTPressure(), PressureUnits.kPa);
            AddInput("Base Conditions", "Base temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Base Conditions", "Compressibility of air at base conditions", 0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Base Conditions", "Compressibility of gas at base conditions", 0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Base Conditions", "Real gas relative density", 0, true, new UTScalar(), ScalarUnits.Scalar);

            AddInput("Pipe Data", "Pipe diameter", 0, true, new UTLength(), LengthUnits.mm);
            AddInput("Pipe Data", "Pipe temperature coefficient", 0, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Pipe Data", "Pipe reference temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);

            AddInput("Orifice Data", "Orifice diameter", 0, true, new UTLength(), LengthUnits.mm);
            AddInput("Orifice Data", "Orifice temperature coefficient", 0, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Orifice Data", "Orifice reference temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius);
        }
        protected override void InitConstants()
        {
        }
        protected override void InitIntermediates()
        {
            // Every lambda here calls IterativeFlowCalculation afresh, so each evaluation reruns
            // the whole iteration; indices follow the array built at the end of Calc_Qv, e.g. [1,
            // 3] is Fpv and [2, 3] is the Reynolds number of the final pass.
            AddIntermediate("Numeric conversion factor", () => IterativeFlowCalculation()[1, 0], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Orifice calculation factor", () => IterativeFlowCalculation()[1, 1], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Slope factor", () => IterativeFlowCalculation()[1, 2], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Ratio of differential to upstream pressure", () => IterativeFlowCalculation()[2, 0], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Expansion factor", () => IterativeFlowCalculation()[2, 1], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Pressure base factor", () => IterativeFlowCalculation()[2, 2], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Base temperature factor", () => IterativeFlowCalculation()[3, 0], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Flowing temperature factor", () => IterativeFlowCalculation()[3, 1], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Real gas relative density (specific gravity) factor", () => IterativeFlowCalculation()[3, 2], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Super compressibility factor", () => IterativeFlowCalculation()[1, 3], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Reynolds number", () => IterativeFlowCalculation()[2, 3], true, new UTScalar(), ScalarUnits.Scalar);
            // These three bind methods directly, and IterativeFlowCalculation reads the pipe
            // diameter and the ratio, so every flow intermediate depends on them.
            AddIntermediate("Orifice diameter at flowing temperature", OrificeDiameterFlowTemperature, true, new UTLength(), LengthUnits.mm);
            AddIntermediate("Pipe diameter at flowing temperature", PipeDiameterFlowTemperature, true, new UTLength(), LengthUnits.mm);
            AddIntermediate("Diameter Ratio", DiameterRatio, true, new UTScalar(), ScalarUnits.Scalar);
        }
        protected override void InitOutputs()
        {
            AddOutput("Standard volume flow rate", () => IterativeFlowCalculation()[0, 0], true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
        }
        protected override void InitActivations()
        {
        }
        #endregion

        private double OrificeDiameterFlowTemperature()
        {
            double dr = (double)GetInput("Orifice diameter").InputUnit;
            double omega = (double)GetInput("Orifice temperature coefficient").InputUnit;
            double tr = (double)GetInput("Orifice reference temperature").InputUnit;
            double tf = (double)GetInput("Upstream temperature").InputUnit;

            // Linear expansion from the reference temperature, e.g. dr 100 mm, omega 0.0000116, tf
            // 50, tr 20 gives 100 * (1 + 0.000348) = 100.0348 mm.
            return DiameterCalculation(dr, omega, tf, tr);
        }
        private double PipeDiameterFlowTemperature()
        {
            double dr = (double)GetInput("Pipe diameter").InputUnit;
            double omega = (double)GetInput("Pipe temperature coefficient").InputUnit;
            double tr = (double)GetInput("Pipe reference temperature").InputUnit;
            double tf = (double)GetInput("Upstream temperature").InputUnit;

            return DiameterCalculation(dr, omega, tf, tr);
        }
        private double DiameterRatio()
        {
            // Both bores are already at flowing temperature; a zero pipe diameter gives infinity
            // or NaN, which then flows into every factor that uses beta.
            return (double)GetIntermediate("Orifice diameter at flowing temperature").OutputUnit
                / (double)GetIntermediate("Pipe diameter at flowing temperature").OutputUnit;
        }
        private double[,] IterativeFlowCalculation()
        {
            double d = (double)GetIntermediate("Pipe diameter at flowing temperature").OutputUnit;
            double beta = (double)GetIntermediate("Diameter Ratio").OutputUnit;
            double tf = (double)GetInput("Upstream temperature").InputUnit;
            double pf1 = (double)GetInput("Upstream pressure").InputUnit;
            double hw = (double)GetInput("Differential pressure").InputUnit;
            double k = (double)GetInput("Isentropic exponent").InputUnit;
            double tb = (double)GetInput("Base temperature").InputUnit;
            double pb = (double)GetInput("Base pressure").InputUnit;
            double gr = (double)GetInput("Real gas relative density").InputUnit;
            double zb = (double)GetInput("Compressibility of gas at base conditions").InputUnit;
            double zf1 = (double)GetInput("Compressibility of gas at flowing conditions").InputUnit;
            double zBair = (double)GetInput("Compressibility of air at base conditions").InputUnit;
            double u = (double)GetInput("Dynamic viscosity").InputUnit;

            // Argument order matters: Calc_Qv takes pf1 before hw and beta before d.
            return Calc_Qv(pf1, hw, beta, d, k, tb, tf, pb, gr, zb, zf1, zBair, u);
        }

        public static double Calc_Fn(double d, double beta, double zBair)
        {
            d /= 0.0254; // Convert to inches
            // Velocity-of-approach term, e.g. beta 0.5 gives 1 / sqrt(1 - 0.0625) ≈ 1.0328; beta
            // of 1 divides by zero.
            double e = 1.0 / Math.Pow(1.0 - Math.Pow(beta, 4.0), 0.5);
            // Example: d 0.1016 m becomes 4 in, beta 0.5, zBair 1, giving 338.265 * 1.0328 * 16 *
            // 0.25 ≈ 1397.4.
            return 338.265 * e * Math.Pow(d, 2) * Math.Pow(beta, 2) * Math.Sqrt(zBair);
        }
        public static double Calc_Fc(double d, double beta, double reD)
        {
            d /= 0.0254; // Convert to inches
            double fb = 0;
            // Small-pipe correction applies only when the pipe diameter d is under 2.8 in;
            // its size scales with the pipe term (2.8 - d).
            if (d < 2.8)
            {
                // Example: d 2 in, beta 0.5 gives 0.003 * 0.5 * 0.8 = 0.0012.
                fb = 0.003 * (1 - beta) * (2.8 - d);
            }
            // reD divides in both (19000 * beta / reD) terms, so it must be non-zero, and beta of
            // 1 makes (1 - beta^4) and (1 - beta) zero.
            return 0.5961 + 0.0291 * Math.Pow(beta, 2) - 0.229 * Math.Pow(beta, 8)
              + (0.0433 + 0.0712 * Math.Pow(Math.E, -8.5 / d) - 0.1145 * Math.Pow(Math.E, -6 / d)) * (1 - 0.23 * Math.Pow(((19000 * beta) / reD), 0.8)) * (Math.Pow(beta, 4) / (1 - Math.Pow(beta, 4)))
              - 0.0116 * ((2 / (d * (1 - beta))) - 0.52 * Math.Pow((2 / (d * (1 - beta))), 1.3)) * Math.Pow(beta, 1.1) * (1 - 0.14 * Math.Pow(((19000 * beta) / reD), 0.8))
              + fb;
        }
        public static double Calc_Fsl(double beta, double reD)
        {
            // Every reD term sits in a denominator with a positive exponent, so this slope
            // contribution shrinks as the Reynolds number grows.
            return 0.000511 * Math.Pow(((1e6 * beta) / reD), 0.7) + (0.021 + 0.0049 * Math.Pow(((19000 * beta) / reD), 0.8)) * (Math.Pow(beta, 4) * Math.Pow((1e6 / reD), 0.35));
        }
        public static double Calc_ReD(double qv, double pb, double gr, double u, double d, double ts, double zBair)
        {
            // Multiplying by 3600 / 0.3048^3 is the exact inverse of the factor that Calc_Qv
            // applies to Qv, so the flow passed in and the flow produced share units.
            qv *= 3600 / Math.Pow(0.3048, 3); // Convert to ft3/hr
            pb /= 6894.757293168361; // Convert to psia
            u /= 1.4881639435695537; // Convert to lb/ft/s
            d /= 0.0254; // Convert to inches
            // Kelvin times 1.8 gives Rankine, matching the other field-unit conversions above.
            ts *= 1.8; // Convert to degrees Rankine
            return 0.0114541 * ((qv * pb * gr) / (u * d * ts * zBair));
        }

        public static double DiameterCalculation(double dr, double omega, double tf, double tr)
        {
            return dr * (1 + omega * (tf - tr));
        }

        public static double[,] Calc_Qv(double pf1, double hw, double beta, double d, double k, double tb, double tf, double pb, double gr, double zb, double zf1, double zBair, double u)
        {
            // Scales Rankine to kelvin, so 519.67 * R ≈ 288.706 K; Ftf and Ftb equal 1 when their
            // temperature equals that value.
            const double R = (1.0 / 1.8);

            double Fpv = Math.Sqrt(zb / zf1);
            double FG = Math.Sqrt(1 / gr);
            double Ftf = Math.Sqrt((519.67 * R) / tf);
            // Ratio of a fixed pressure constant to pb, so it equals 1 only when pb equals that
            // constant.
            double Fpb = 101559.77492836995 / pb;  // Metric
            double Ftb = tb / (519.67 * R);

            double x = hw / pf1;

            double ya1 = 0.41 + 0.35 * Math.Pow(beta, 4);
            // Example: beta 0.5 gives ya1 = 0.431875; with x 0.02 and k 1.3, Y1 = 1 - 0.431875 *
            // 0.015385 ≈ 0.99336.
            double Y1 = 1 - (ya1) * (x / k);

            // Fn, Y1 and the five fixed factors do not depend on the Reynolds number, so they are
            // computed once outside the loop.
            double Fn = Calc_Fn(d, beta, zBair);

            // Kept as a double so it can be stored directly in the returned array.
            double i = 0;
            // The two seeds differ by 1000, so the first relative change is about 0.001 and the
            // loop always runs at least once; 1000000 becomes the first Reynolds guess.
            double previous = 1000000;
            double current = 1001000;

            double Fc = 0.0;
            double Fsl = 0.0;
            double Qv = 0.0;

            // Stops once the relative change is at most 1e-9 or after 2000 passes; a NaN ratio
            // also ends the loop because the comparison is then false.
            while ((Math.Abs((current - previous) / current) > 0.000000001) && i < 2000)
            {
                previous = current;

                Fc = Calc_Fc(d, beta, previous);
                Fsl = Calc_Fsl(beta, previous);

                // Pressures enter through the same psia divisor used in Calc_ReD and the 248.84
                // divisor, and the final factor turns the result back from ft3/hr.
                Qv = Fn * (Fc + Fsl) * Y1 * Fpb * Ftb * Ftf * FG * Fpv * Math.Sqrt(pf1 / 6894.757293168361 * (hw / 248.84)) * ((Math.Pow(0.3048, 3)) / 3600); // Metric

                // Calc_ReD receives the base temperature tb as its temperature argument, not tf.
                current = Calc_ReD(Qv, pb, gr, u, d, tb, zBair);
                i++;
            }
            // Row 0 holds Qv and the pass count, row 1 Fn, Fc, Fsl, Fpv, row 2 x, Y1, Fpb and
            // previous, row 3 Ftb, Ftf, FG; previous is the Reynolds number that produced the
            // final Fc, Fsl and Qv, not the newer current value, and the cells [0, 2], [0, 3] and
            // [3, 3] stay zero.
            double[,] md = { { Qv, i, 0.0, 0.0 }, { Fn, Fc, Fsl, Fpv }, { x, Y1, Fpb, previous }, { Ftb, Ftf, FG, 0.0 } };
            return md;
        }
    }
}
