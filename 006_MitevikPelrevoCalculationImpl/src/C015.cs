/*
 * Estimates how an orifice plate's deflection affects measurement: the largest differential
 * pressure before the plate yields, the mass-flow errors from deflection under load and from
 * static deformation, and a flatness error. The Calculate radio group picks which result is
 * wanted. Through the activations, that choice also decides which inputs, intermediates and
 * outputs take part. The Beta group sets whether β is typed in or taken as d/D. Intermediates and
 * outputs are lambdas that read inputs and other intermediates by name. Every β-dependent
 * coefficient (K1–K3, S1, S, a, b) comes from linear interpolation of the six-row tables at the
 * current β.
 */
using Mitevik.Pelrevo.Calculation;
using System;
using System.Globalization;
using System.Linq;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C015 : Calculation
    {
        /// <summary>
        /// These fixed identifiers are copied into the base-class properties by the constructor.
        /// </summary>
        public const string CalcTitle = "Orifice Plate Buckling";
        public const string CalcCRef = "C015";
        public const string CalcFRef = "F015";
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "25/06/2013";

        #region Constructors
        public C015()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes the stored string parse day-first.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }
        #endregion

        #region Lookup Tables
        /// <summary>
        /// vB is the shared x axis. Each other table holds one coefficient at β = 0.2, 0.3 … 0.7,
        /// so every table must keep six entries in the same order as vB.
        /// </summary>
        private static double[] vB = { 0.2, 0.3, 0.4, 0.5, 0.6, 0.7 };
        private static double[] vS1 = { 0.82, 0.85, 0.825, 0.7, 0.525, 0.375 };
        private static double[] vS = { 0.45, 0.475, 0.48, 0.49, 0.495, 0.5 };
        private static double[] va = { 0.02511, 0.02794, 0.02913, 0.02571, 0.021565, 0.015676 };
        private static double[] vb = { 0.001475, 0.0020525, 0.002512, 0.002292, 0.001746, 0.001154 };
        private static double[] vK1 = { 0.948, 0.944, 0.934, 0.923, 0.908, 0.895 };
        private static double[] vK2 = { -0.300485, -0.294118, -0.278203, -0.257831, -0.225363, -0.190986 };
        private static double[] vK3 = { 0.05674, 0.0567399, 0.0543082, 0.0510659, 0.0437708, 0.0372862 };
        #endregion

        #region Option/Input/Constant/Output/Intermediate Initialisation Methods
        protected override void InitOptionGroups()
        {
            var calculate = AddOptionGroup(OptionGroupType.Radio, "Calculate", "Calculate", true);
            calculate.AddNamedOption("dPy", "Maximum DP before yield", false);
            calculate.AddNamedOption("Eqm", "Fractional error on mass flow", false);
            calculate.AddNamedOption("Eqms", "Static error on mass flow", false);
            calculate.AddNamedOption("Eft", "Total error on flatness", false);

            var beta = AddOptionGroup(OptionGroupType.Radio, "Beta", "Beta ratio", false);
            beta.AddNamedOption("User", "User entered", true);
            beta.AddNamedOption("Calculated", "Calculated", false);
        }

        protected override void InitInputs()
        {
            // Inputs are read back through InputUnit as doubles by the formula methods below.
            AddInput("Inputs", "Ds", "Support diameter (D′)", 0.00, true, new UTLength(), LengthUnits.mm);
            AddInput("Inputs", "din", "Orifice diameter (d)", 0.00, false, new UTLength(), LengthUnits.mm);
            AddInput("Inputs", "sigmay", "Orifice plate yield stress (σy)", 0.00, false, new UTPressure(), PressureUnits.MPa);
            AddInput("Inputs", "t", "Orifice plate thickness (E)", 0.00, false, new UTLength(), LengthUnits.mm);
            AddInput("Inputs", "dP", "Differential pressure (Δp)", 0.00, false, new UTPressure(), PressureUnits.mbar);
            AddInput("Inputs", "E", "Youngs modulus (E′)", 0.00, false, new UTPressure(), PressureUnits.kPa);
            AddInput("Inputs", "D1", "Static deformation (D1)", 0.00, false, new UTLength(), LengthUnits.mm);
            AddInput("Inputs", "D", "Meter tube diameter (D)", 0.00, false, new UTLength(), LengthUnits.mm);
            // Only the typed β is limited to 0.2–0.7, the span of the lookup tables. A β computed
            // as d/D carries no such range and can fall outside it, where the interpolation
            // extrapolates.
            AddInput("Inputs", "Beta", "Diameter ratio (β)", 0, false, new UTFactor(), FactorUnits.Decimal).ValidRange = (new Range(FactorUnits.Decimal, 0.2, 0.7));
       }
        protected override void InitConstants()
        {
        }
        protected override void InitIntermediates()
        {
            // Each entry reads only inputs and intermediates registered above it. y uses S1 and N,
            // θ uses y, and Cc combines K1–K3 with θ. Cc2 does the same with θ′, which comes from
            // the static deformation.
            AddIntermediate("Intermediates", "K1", "K1", () => { return Calc_m_lintOutput(vK1); });
            AddIntermediate("Intermediates", "K2", "K2", () => { return Calc_m_lintOutput(vK2); });
            AddIntermediate("Intermediates", "K3", "K3", () => { return Calc_m_lintOutput(vK3); });
            AddIntermediate("Intermediates", "S1", "S1", () => { return Calc_m_lintOutput(vS1); });
            AddIntermediate("Intermediates", "N", "N", () => { return Calc_N((double)GetInput("dP").InputUnit, (double)GetInput("E").InputUnit, (double)GetInput("Ds").InputUnit, (double)GetInput("t").InputUnit); });
            AddIntermediate("Intermediates", "y", "y", () => { return Calc_y((double)GetIntermediate("S1").OutputUnit, (double)GetIntermediate("N").OutputUnit, (double)GetInput("Ds").InputUnit); }, false, new UTLength(), LengthUnits.m);
            AddIntermediate("Intermediates", "S", "S", () => { return Calc_m_lintOutput(vS); });
            AddIntermediate("Intermediates", "a", "a", () => { return Calc_m_lintOutput(va); });
            AddIntermediate("Intermediates", "b", "b", () => { return Calc_m_lintOutput(vb); });
            AddIntermediate("Intermediates", "theta", "θ", () => { return Calc_Theta((double)GetIntermediate("y").OutputUnit, (double)GetInput("Ds").InputUnit, GetInputB()); });
            AddIntermediate("Intermediates", "Cc", "Cc", () => { return Calc_Cc((double)GetIntermediate("K1").OutputUnit, (double)GetIntermediate("K2").OutputUnit, (double)GetIntermediate("K3").OutputUnit, (double)GetIntermediate("theta").OutputUnit); });
            AddIntermediate("Intermediates", "Ed", "Ed", () => { return Calc_Ed(GetInputB(), (double)GetIntermediate("S").OutputUnit, (double)GetInput("dP").InputUnit, (double)GetInput("E").InputUnit, (double)GetInput("Ds").InputUnit, (double)GetInput("t").InputUnit); });
            AddIntermediate("Intermediates", "Ecc", "ECc", () => { return Calc_ECc((double)GetIntermediate("a").OutputUnit, (double)GetIntermediate("N").OutputUnit, (double)GetIntermediate("b").OutputUnit); });
            AddIntermediate("Intermediates", "thetap", "θ′", () => { return Calc_Theta1((double)GetInput("D1").InputUnit, (double)GetInput("Ds").InputUnit); });
            AddIntermediate("Intermediates", "Cc2", "Cc2", () => { return Calc_Cc((double)GetIntermediate("K1").OutputUnit, (double)GetIntermediate("K2").OutputUnit, (double)GetIntermediate("K3").OutputUnit, (double)GetIntermediate("thetap").OutputUnit); });
            // β is exposed as an intermediate so the value actually used, typed or d/D, can be
            // shown.
            AddIntermediate("Intermediates", "Beta", "Beta ratio (β)", () => { return GetInputB(); }, false, new UTFactor(), FactorUnits.Decimal);
        }
        protected override void InitOutputs()
        {
            AddOutput("Outputs", "dPy", "Maximum DP before yield (ΔPy)", () => { return Calc_DPyOutput(); }, false, new UTPressure(), PressureUnits.mbar);
            AddOutput("Outputs", "Eqm", "Fractional Error on Mass Flow (Eqm)", () => { return Calc_EqmOutput(); }, false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "Eqms", "Static error on mass flow (Eqms)", () => { return Calc_EqmsOutput(); }, false, new UTFactor(), FactorUnits.PerCent);
            // Eqmt is the plain sum of the two percentage errors, so it depends on both Eqm and
            // Eqms being computable.
            AddOutput("Outputs", "Eqmt", "Total error on mass flow (Eqmt)", () => { return (double)GetOutput("Eqm").OutputUnit + (double)GetOutput("Eqms").OutputUnit; }, false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Outputs", "Eft", "Total error on flatness (Eft)", () => { return Calc_EftOutput(); }, false, new UTFactor(), FactorUnits.PerCent);
        }
        protected override void InitActivations()
        {
            // Each option brings in the listed inputs, intermediates and outputs when selected.
            // Every Calculate option also activates the Beta group. Calculated brings in d and D,
            // while User brings in the β input.
            var beta_calc = GetOptionGroup("Beta").GetOption("Calculated");
            beta_calc.Activates(GetInput("din"));
            beta_calc.Activates(GetInput("D"));

            var beta_usr = GetOptionGroup("Beta").GetOption("User");
            beta_usr.Activates(GetInput("Beta"));

            var calc_dPy = GetOptionGroup("Calculate").GetOption("dPy");
            calc_dPy.Activates(GetOptionGroup("Beta"));
            calc_dPy.Activates(GetInput("sigmay"));
            calc_dPy.Activates(GetInput("t"));
            calc_dPy.Activates(GetOutput("dPy"));

            var calc_Eft = GetOptionGroup("Calculate").GetOption("Eft");
            calc_Eft.Activates(GetOptionGroup("Beta"));
            calc_Eft.Activates(GetInput("t"));
            calc_Eft.Activates(GetInput("dP"));
            calc_Eft.Activates(GetInput("E"));
            calc_Eft.Activates(GetInput("D1"));
            calc_Eft.Activates(GetInput("D"));
            calc_Eft.Activates(GetIntermediate("S1"));
            calc_Eft.Activates(GetIntermediate("N"));
            calc_Eft.Activates(GetIntermediate("y"));
            calc_Eft.Activates(GetOutput("Eft"));

            var calc_Eqm = GetOptionGroup("Calculate").GetOption("Eqm");
            calc_Eqm.Activates(GetOptionGroup("Beta"));
            calc_Eqm.Activates(GetInput("t"));
            calc_Eqm.Activates(GetInput("dP"));
            calc_Eqm.Activates(GetInput("E"));
            calc_Eqm.Activates(GetIntermediate("K1"));
            calc_Eqm.Activates(GetIntermediate("K2"));
            calc_Eqm.Activates(GetIntermediate("K3"));
            calc_Eqm.Activates(GetIntermediate("S1"));
            calc_Eqm.Activates(GetIntermediate("N"));
            calc_Eqm.Activates(GetIntermediate("y"));
            calc_Eqm.Activates(GetIntermediate("S"));
            calc_Eqm.Activates(GetIntermediate("a"));
            calc_Eqm.Activates(GetIntermediate("b"));
            calc_Eqm.Activates(GetIntermediate("theta"));
            calc_Eqm.Activates(GetIntermediate("Cc"));
            calc_Eqm.Activates(GetIntermediate("Ed"));
            calc_Eqm.Activates(GetIntermediate("Ecc"));
            calc_Eqm.Activates(GetOutput("Eqm"));

            var calc_Eqms = GetOptionGroup("Calculate").GetOption("Eqms");
            calc_Eqms.Activates(GetOptionGroup("Beta"));
            calc_Eqms.Activates(GetInput("D1"));
            calc_Eqms.Activates(GetIntermediate("K1"));
            calc_Eqms.Activates(GetIntermediate("K2"));
            calc_Eqms.Activates(GetIntermediate("K3"));
            calc_Eqms.Activates(GetIntermediate("thetap"));
            calc_Eqms.Activates(GetIntermediate("Cc2"));
            calc_Eqms.Activates(GetOutput("Eqms"));

            // Eqmt is attached to both Eqm and Eqms, each call passing the other option as its
            // second argument.
            calc_Eqm.Activates(GetOutput("Eqmt"), calc_Eqms);
            calc_Eqms.Activates(GetOutput("Eqmt"), calc_Eqm);
        }
        #endregion

        #region Misc Private Methods
        /// <summary>
        /// The option is read on every call, so β is never cached. In Calculated mode, d = 50 mm
        /// and D = 100 mm give 0.5. D = 0 yields an infinite or NaN β rather than an exception,
        /// since this is double division.
        /// </summary>
        private double GetInputB()
        {
            var Beta = 0.00;
            if (GetOptionGroup("Beta").GetOption("User").BoolValue)
            {
                Beta = (double)GetInput("Beta").InputUnit;
            }
            else
            {
                Beta = (double)GetInput("din").InputUnit / (double)GetInput("D").InputUnit;
            }
            return Beta;
        }
        /// <summary>
        /// The four output wrappers gather named inputs and intermediates and pass them to the
        /// formula methods, which work only on their arguments.
        /// </summary>
        private double Calc_DPyOutput()
        {
            var sigmay = (double)GetInput("sigmay").InputUnit;
            var t = (double)GetInput("t").InputUnit;
            var Ds = (double)GetInput("Ds").InputUnit;
            var Beta = GetInputB();

            return Calc_DPy(sigmay, t, Ds, Beta);
        }
        private double Calc_EqmOutput()
        {
            var Cc = (double)GetIntermediate("Cc").OutputUnit;
            var Beta = GetInputB();
            var ECc = (double)GetIntermediate("Ecc").OutputUnit;
            var Ed = (double)GetIntermediate("Ed").OutputUnit;

            return Calc_Eqm(Cc, Beta, ECc, Ed);
        }
        private double Calc_EqmsOutput()
        {
            var Cc2 = (double)GetIntermediate("Cc2").OutputUnit;
            var Beta = GetInputB();
            var K2 = (double)GetIntermediate("K2").OutputUnit;
            var K3 = (double)GetIntermediate("K3").OutputUnit;
            var Theta1 = (double)GetIntermediate("thetap").OutputUnit;

            return Calc_Eqms(Cc2, Beta, K2, K3, Theta1);
        }
        private double Calc_EftOutput()
        {
            var D1 = (double)GetInput("D1").InputUnit;
            var y = (double)GetIntermediate("y").OutputUnit;
            var Ds = (double)GetInput("Ds").InputUnit;
            var D = (double)GetInput("D").InputUnit;
            var Beta = GetInputB();

            return Calc_Eft(D1, y, Ds, D, Beta);
        }
        #endregion

        #region Calculation Methods
        /// <summary>
        /// Interpolates the given coefficient table against vB at the current β.
        /// </summary>
        private double Calc_m_lintOutput(double[] vy)
        {
            var vx = vB;
            var vy1 = vy;
            var x = GetInputB();
            return Calc_m_lint(vx, vy1, x);
        }
        /// <summary>
        /// Piecewise-linear interpolation picks a segment lo..lo+1, then returns vy[lo] + (x −
        /// vx[lo]) × slope. For vK1 at β = 0.45 the segment is 0.4–0.5: 0.934 + 0.05 × (0.923 −
        /// 0.934)/0.1 = 0.9285.
        /// </summary>
        private static double Calc_m_lint(double[] vx, double[] vy, double x)
        {
            // A β of zero returns NaN, so every table coefficient becomes NaN instead of being
            // extrapolated.
            if (x == 0)
                return double.NaN;

            var len = vx.Length;
            var lo = 0;
            var hi = 0;
            // Outside the table the end segments are reused. x = 0.1 extrapolates along the
            // 0.2–0.3 line and x = 0.8 along the 0.6–0.7 line.
            if (x < vx[0])
            {
                lo = 0;
            }
            else if (x > vx[len - 1])
            {
                lo = len - 2;
            }
            else
            {
                lo = Calc_findlo(vx, vy, x);
            }
            hi = lo + 1;

            return ((x - vx[lo]) * ((vy[hi] - vy[lo]) / (vx[hi] - vx[lo]))) + vy[lo];
        }
        /// <summary>
        /// Returns the index of the first segment whose closed interval holds x. For x = 0.45 the
        /// loop breaks at k = 3 with i = 3, giving 2. A grid value such as 0.3 matches the earlier
        /// segment (index 0), which gives the same result because neighbouring segments share their
        /// end point.
        /// </summary>
        private static int Calc_findlo(double[] vx, double[] vy, double x)
        {
            var len = vx.Length;
            var i = 0;
            for (var k = 1; k < len; k++)
            {
                i++;
                if ((x >= vx[k - 1] && x <= vx[k]))
                {
                    break;
                }
            }
            return (i - 1);
        }
        /// <summary>
        /// Computes N = (Δp/E′)(D′/t)³. Here E1 is Young's modulus, E the plate thickness and sD
        /// the support diameter.
        /// </summary>
        private double Calc_N(double Dp, double E1, double sD, double E)
        {
            return (Dp / E1) * Math.Pow((sD / E), 3);
        }
        /// <summary>
        /// Computes y = S1·N·D′/16; the intermediate is registered as a length in metres.
        /// </summary>
        private double Calc_y(double S1, double N, double sD)
        {
            return (S1 / 16) * N * sD;
        }
        /// <summary>
        /// Computes θ = π/2 − 2y/(D′(1 − β)). With y = 0, θ is exactly π/2, and β = 1 divides by
        /// zero.
        /// </summary>
        private double Calc_Theta(double y, double sD, double B)
        {
            return (Math.PI / 2) - (2 * y / (sD * (1 - B)));
        }
        /// <summary>
        /// The contraction coefficient is a quadratic in θ. It is used twice: with θ for Cc and
        /// with θ′ for Cc2.
        /// </summary>
        private double Calc_Cc(double K1, double K2, double K3, double Theta)
        {
            return K1 + (K2 * Theta) + (K3 * Math.Pow(Theta, 2));
        }
        /// <summary>
        /// Computes Ed = −1.5(1 − β)·S·(Δp/E′)·(D′/t)². It is negative whenever β &lt; 1 and the
        /// other factors are positive.
        /// </summary>
        private double Calc_Ed(double B, double S, double Dp, double E1, double sD, double E)
        {
            return -1.5 * (1 - B) * S * (Dp / E1) * Math.Pow((sD / E), 2);
        }
        /// <summary>
        /// Computes ECc = aN + bN², with a and b interpolated from β.
        /// </summary>
        private double Calc_ECc(double a, double N, double b)
        {
            return (a * N) + (b * Math.Pow(N, 2));
        }
        /// <summary>
        /// θ′ is the angle whose tangent is the static deformation over the support diameter.
        /// </summary>
        private double Calc_Theta1(double D1, double sD)
        {
            return Math.Atan(D1 / sD);
        }
        /// <summary>
        /// Computes Eqm = −(ECc + 2Ed)/(1 − Cc²β⁴); the division binds before the multiplication.
        /// For Cc = 0.6 and β = 0.5, Cc²β⁴ = 0.36 × 0.0625 = 0.0225, so the leading factor is
        /// −1/0.9775 ≈ −1.023.
        /// </summary>
        private static double Calc_Eqm(double Cc, double B, double ECc, double Ed)
        {
            return -1.0 / (1.0 - (Math.Pow(Cc, 2) * Math.Pow(B, 4))) * (ECc + (2 * Ed));
        }
        /// <summary>
        /// Computes Eqms = θ′(K2 + πK3)/(Cc2·(1 − Cc2²β⁴)). A Cc2 of zero produces an infinite
        /// result.
        /// </summary>
        private static double Calc_Eqms(double Cc2, double B, double K2, double K3, double Theta1)
        {
            return (1.0 / (1.0 - (Math.Pow(Cc2, 2) * Math.Pow(B, 4)))) * ((K2 + (Math.PI * K3)) / Cc2) * (Theta1);
        }
        /// <summary>
        /// Computes ΔPy = σy(t/D′)² × 4/(6(0.454 − 0.434β)). At β = 0.5 the bracket is 0.237, so
        /// the factor is 4/1.422 ≈ 2.813. The bracket reaches zero near β ≈ 1.046.
        /// </summary>
        public double Calc_DPy(double ry, double E, double sD, double B)
        {
            if (B == 0) return Double.NaN;
            return ry * Math.Pow((E / sD), 2) * (4d / (6 * (0.454 - (0.434 * B))));
        }
        /// <summary>
        /// Computes Eft = 2(D1 + y)/(D′ − Dβ). When D′ equals D, the denominator reduces to D′(1 −
        /// β).
        /// </summary>
        private double Calc_Eft(double D1, double y, double sD, double D, double B)
        {
            return (2 * (D1 + y)) / (sD - (D * B));
        }
        #endregion
    }
}
