using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// API MPMS 11.1 (1980) Ctl: α = K0/ρ² + K1/ρ + K2 at the base temperature, Ctl =
    /// e^(-α·ΔT·(1 + 0.8·α·ΔT)) with ΔT = T - Tb. The product group gives K0, K1 and K2 of the
    /// metric tables (54A, 54B, 54D); "Other" takes them from the inputs.
    /// </summary>
    public class C222 : Calculation
    {
        public const string CalcTitle = "API MPMS 11.1:1980 - Ctl";
        public const string CalcCRef = "C222";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "13/12/2026";

        /// <summary>
        /// K0, K1, K2 per product group with ρ in kg/m³ and α per °C (15 °C base), in the order of
        /// the ProductGroup options.
        /// </summary>
        public static readonly double[,] MetricK = new double[,] {
            {613.9723, 0.0, 0.0},           // crude oil (54A)
            {346.4228, 0.4388, 0.0},        // gasolines
            {2680.3206, 0.0, -0.00336312},  // transition zone
            {594.5418, 0.0, 0.0},           // jet fuels, kerosenes
            {186.9696, 0.4862, 0.0},        // fuel oils
            {0.0, 0.6278, 0.0}              // lubricating oils (54D)
        };

        /// <summary>
        /// The same groups with α per °F (60 °F base, tables 6A, 6B, 6D).
        /// </summary>
        public static readonly double[,] USK = new double[,] {
            {341.0957, 0.0, 0.0},
            {192.4571, 0.2438, 0.0},
            {1489.0670, 0.0, -0.0018684},
            {330.3010, 0.0, 0.0},
            {103.8720, 0.2701, 0.0},
            {0.0, 0.34878, 0.0}
        };

        public static readonly string[] ProductGroups = new string[] {
            "CrudeOil", "GasolinesAndNapthenes", "JetsAndNapthenes", "JetFuelsKerosenesAndSolvents", "DieselAndHeatingOil", "LubricatingOil", "Other" };

        public C222()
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
            OptionGroup precision = AddOptionGroup(OptionGroupType.Radio, "Precision", true);
            precision.AddOption("Full", true);
            precision.AddNamedOption("Rounding", "Rounded", false);

            AddProductGroupOptions(this);
        }

        /// <summary>
        /// Adds the ProductGroup option group (ids as C108 and C252 use them) to a calculation.
        /// </summary>
        internal static OptionGroup AddProductGroupOptions(Calculation calc)
        {
            OptionGroup productGroup = calc.AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group", true);
            productGroup.AddNamedOption("CrudeOil", "Crude oil", true);
            productGroup.AddNamedOption("GasolinesAndNapthenes", "Gasolines and napthenes", false);
            productGroup.AddNamedOption("JetsAndNapthenes", "Jets and napthenes", false);
            productGroup.AddNamedOption("JetFuelsKerosenesAndSolvents", "Jet fuels, kerosenes and solvents", false);
            productGroup.AddNamedOption("DieselAndHeatingOil", "Diesel and heating oil", false);
            productGroup.AddNamedOption("LubricatingOil", "Lubricating oil", false);
            productGroup.AddNamedOption("Other", "Other", false);
            return productGroup;
        }

        protected override void InitInputs()
        {
            AddInput("Rho15", 0d, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("BaseT", 15d, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("T", 15d, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("K0", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("K1", 0d, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("K2", 0d, false, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            AddIntermediate("K0", () => GetK(0), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("K1", () => GetK(1), true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("K2", () => GetK(2), true, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitOutputs()
        {
            AddOutput("Ctl", CtlOutput, true, new UTFactor(), FactorUnits.Decimal);
        }

        protected override void InitActivations()
        {
            Option other = GetOptionGroup("ProductGroup").GetOption("Other");
            other.Activates(GetInput("K0"));
            other.Activates(GetInput("K1"));
            other.Activates(GetInput("K2"));
        }

        private double GetK(int index)
        {
            int group = SelectedGroup(this);
            if (group < 0)
            {
                return (double)GetInput("K" + index).InputUnit;
            }
            return MetricK[group, index];
        }

        /// <summary>
        /// Index of the selected ProductGroup option in the K tables, or -1 for "Other".
        /// </summary>
        public static int SelectedGroup(Calculation calc)
        {
            OptionGroup group = calc.GetOptionGroup("ProductGroup");
            for (int i = 0; i < ProductGroups.Length - 1; i++)
            {
                if (group.GetOption(ProductGroups[i]).BoolValue)
                {
                    return i;
                }
            }
            return -1;
        }

        private double CtlOutput()
        {
            double T = (double)GetInput("T").InputUnit;
            double Tb = (double)GetInput("BaseT").InputUnit;
            double rho = (double)GetInput("Rho15").InputUnit;
            double k0 = (double)GetIntermediate("K0").OutputUnit;
            double k1 = (double)GetIntermediate("K1").OutputUnit;
            double k2 = (double)GetIntermediate("K2").OutputUnit;

            if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
            {
                return Full_CalcCtlm(T, Tb, rho, k0, k1, k2);
            }
            return Round_CalcCtlm(T, Tb, rho, k0, k1, k2);
        }

        /// <summary>
        /// Ctl at temperature T from base temperature Tb (both K) for base density rhos (kg/m³),
        /// with α per K.
        /// </summary>
        public static double Full_CalcCtlm(double T, double Tb, double rhos, double k0, double k1, double k2)
        {
            double alpha = k0 / (rhos * rhos) + k1 / rhos + k2;
            double dT = T - Tb;
            return Math.Exp(-alpha * dT * (1 + 0.8 * alpha * dT));
        }

        /// <summary>
        /// As Full_CalcCtlm, with the result rounded to the 4 decimals of the printed tables.
        /// </summary>
        public static double Round_CalcCtlm(double T, double Tb, double rhos, double k0, double k1, double k2)
        {
            return Math.Round(Full_CalcCtlm(T, Tb, rhos, k0, k1, k2), 4, MidpointRounding.AwayFromZero);
        }
    }
}
