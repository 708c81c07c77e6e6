/*
 * Computes a water content figure for a gas from pressure and temperature, with an optional
 * correction for methanol content. Calc_AandB applies one exponential temperature formula to the
 * coefficient inputs A1–A3 and B1–B3 to give intermediates A and B. Calc_H2OBOutput combines A and
 * B with pressure and K1 into the H2OB output, and Calc_H2OCOutput adjusts H2OB with K2, K3 and
 * the methanol content to give H2OC. Values pass only through named inputs, intermediates and
 * outputs, so the name strings in the Init and calculation methods must match exactly.
 */
using System.Globalization;
using System;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// C300 Water content in natural gas calculation
    /// </summary>
    public class C300 : Calculation
    {
        /// <summary>
        /// Calculation title
        /// </summary>
        public const string CalcTitle = "Water Content in Natural Gas - Bukacek Method";

        /// <summary>
        /// Calculation "Cross Reference (Cref)" identifier
        /// </summary>
        public const string CalcCRef = "C300";

        /// <summary>
        /// Calculation "Function Reference (Fref)" identifier
        /// </summary>
        public const string CalcFRef = "F100";

        /// <summary>
        /// Calculation "Kernel Reference (Kref)" identifier
        /// </summary>
        public const string CalcKRef = null;

        /// <summary>
        /// Calculation "Revision (Kref)"
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// Calculation 300 last modified date in UK format string d/M/yyyy
        /// </summary>
        public const string CalcLastModifiedOptn = "13/11/2014";

        /// <summary>
        /// Initialises a new instance of the calculation
        /// </summary>
        public C300()
            : base()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture keeps the day-first constant parsing the same whatever the current
            // culture is.
            LastModified = DateTime.Parse(CalcLastModifiedOptn, new CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Initialise all option groups
        /// </summary>
        protected override void InitOptionGroups()
        {
            const string corr_MeOH = "Corr_MeOHOptnGp";

            // A MultipleOption group with one option acts as an on/off switch. It starts off, so
            // H2OC and its three inputs are inactive by default.
            var corrMeOH = AddOptionGroup(OptionGroupType.MultipleOption, corr_MeOH, "Correction for methanol", active: true);
            corrMeOH.AddNamedOption("Corr_MTHOptn", "Apply", false);
        }

        /// <summary>
        /// Initialise all inputs
        /// </summary>
        protected override void InitInputs()
        {
            const string bukacek = "Bukacek constants";
            const string methanol = "Methanol";
            const string process = "Process conditions";

            const string a1InputName = "A1Input";
            const string a2InputName = "A2Input";
            const string a3InputName = "A3Input";
            const string b1InputName = "B1Input";
            const string b2InputName = "B2Input";
            const string b3InputName = "B3Input";
            const string k1InputName = "K1Input";
            const string k2InputName = "K2Input";
            const string k3InputName = "K3Input";
            const string xmInputName = "XmInput";
            const string pInputName = "PInput";
            const string tInputName = "TInput";

            // The correlation coefficients are inputs rather than constants, so users can override
            // these defaults. The fifth argument is false exactly for K2, K3 and Xm, which are the
            // inputs the methanol option activates.
            AddInput(bukacek, a1InputName, "A1", 5.0235111, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput(bukacek, a2InputName, "A2", 0.0737433, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput(bukacek, a3InputName, "A3", 0.00030674, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput(bukacek, b1InputName, "B1", 0.0449739, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput(bukacek, b2InputName, "B2", 0.05357033, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput(bukacek, b3InputName, "B3", 0.00019866, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput(bukacek, k1InputName, "K1", 0.12442, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput(bukacek, k2InputName, "K2", 0.005, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(bukacek, k3InputName, "K3", 0.125, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(methanol, xmInputName, "Methanol content", 0.0, false, new UTFactor(), FactorUnits.PerCent);
            // Calc_H2OB multiplies pressure by 1e-5, treating it as pascals, and Calc_AandB
            // subtracts 273.15, treating temperature as kelvin.
            AddInput(process, pInputName, "Pressure", 0.0, true, new UTPressure(), PressureUnits.barg);
            AddInput(process, tInputName, "Temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Celcius);

        }

        /// <summary>
        /// Initialise all constants
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Initialise all intermediates
        /// </summary>
        protected override void InitIntermediates()
        {
            const string intermediates = "Intermediates";
            const string intermediatesAName = "A";
            const string intermediatesBName = "B";

            // Both lambdas call Calc_AandBOutput, which computes A and B together on every call; A
            // takes element 0 and B takes element 1.
            AddIntermediate(intermediates, intermediates, intermediatesAName, intermediatesAName, () => Calc_AandBOutput()[0], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate(intermediates, intermediates, intermediatesBName, intermediatesBName, () => Calc_AandBOutput()[1], true, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Initialise all outputs
        /// </summary>
        protected override void InitOutputs()
        {
            const string outputs = "Outputs";
            const string h2ObName = "H2OB";
            const string h2OCName = "H2OC";

            AddOutput(outputs, outputs, h2ObName, "Water content", () => Calc_H2OBOutput(), true, new UTFactor(), FactorUnits.PerCent);
            AddOutput(outputs, outputs, h2OCName, "Water content corrected for precence of Methanol", () => Calc_H2OCOutput(), false, new UTFactor(), FactorUnits.PerCent);

        }


        /// <summary>
        /// Initialise all the activations
        /// </summary>
        protected override void InitActivations()
        {
            const string corr_MeOH = "Corr_MeOHOptnGp";
            const string corr_MeOHname = "Corr_MTHOptn";
            const string h2OCname = "H2OC";
            const string k2InputName = "K2Input";
            const string k3InputName = "K3Input";
            const string xmInputName = "XmInput";

            var corrMTHOption = GetOptionGroup(corr_MeOH).GetOption(corr_MeOHname);
            // The switch activates the corrected output together with the three inputs that only
            // Calc_H2OCOutput reads.
            corrMTHOption.Activates(GetOutput(h2OCname));
            corrMTHOption.Activates(GetInput(k2InputName));
            corrMTHOption.Activates(GetInput(k3InputName));
            corrMTHOption.Activates(GetInput(xmInputName));
        }

        /// <summary>
        /// Calculates the intermediates A and B, returned together in an array.
        /// </summary>
        private double[] Calc_AandBOutput()
        {
            const string tInputName = "TInput";
            const string a1InputName = "A1Input";
            const string a2InputName = "A2Input";
            const string a3InputName = "A3Input";
            const string b1InputName = "B1Input";
            const string b2InputName = "B2Input";
            const string b3InputName = "B3Input";

            var TInput = GetInput(tInputName).InputUnit;
            var A1 = GetInput(a1InputName).InputUnit;
            var A2 = GetInput(a2InputName).InputUnit;
            var A3 = GetInput(a3InputName).InputUnit;
            var B1 = GetInput(b1InputName).InputUnit;
            var B2 = GetInput(b2InputName).InputUnit;
            var B3 = GetInput(b3InputName).InputUnit;

            // A and B use the same formula at the same temperature and differ only in their
            // coefficient triplet.
            return new double[] { Calc_AandB(TInput, A1, A2, A3), Calc_AandB(TInput, B1, B2, B3) };
        }


        /// <summary>
        /// Calculates the water content output.
        /// </summary>
        private double Calc_H2OBOutput()    // calls upon A and B to create H2OB
        {
            const string PInputname = "PInput";
            const string aname = "A";
            const string bname = "B";
            const string k1InputName = "K1Input";

            var PInput = GetInput(PInputname).InputUnit;
            var A = GetIntermediate(aname).OutputUnit;
            var B = GetIntermediate(bname).OutputUnit;
            var K1 = GetInput(k1InputName).InputUnit;

            // The value from Calc_H2OB is divided by 100 before storage, and Calc_H2OCOutput
            // multiplies it back by 100. Example: A = 19.42, B = 0.1213 and K1 = 0.12442 at 10 bar
            // give 0.12442 × (1.942 + 0.1213) ≈ 0.2567, which is stored as 0.002567.
            return Calc_H2OB(PInput, A, B, K1) / 100;

        }

        /// <summary>
        /// Calculates the water content corrected for methanol.
        /// </summary>
        private double Calc_H2OCOutput()
        {
            const string h2OBname = "H2OB";
            const string k2InputName = "K2Input";
            const string k3InputName = "K3Input";
            const string xmInputName = "XmInput";

            // H2OC is built from the H2OB output's value rather than recomputed from A and B, so
            // it depends on that output being evaluable.
            var h2OB = GetOutput(h2OBname).OutputUnit;
            var K2 = GetInput(k2InputName).InputUnit;
            var K3 = GetInput(k3InputName).InputUnit;
            var Xm = GetInput(xmInputName).InputUnit;

            // Equivalent to H2OB + (K2 − 100·K3·Xm) / 100. Example: H2OB = 0.002567 with the
            // default K2 and K3 and Xm = 0.01 gives (0.2567 + 0.005 − 0.125) / 100 ≈ 0.001367.
            return (100 * h2OB + K2 - K3 * (100 * Xm)) / 100;
        }

        // Units t (Temp) = K
        public static double Calc_AandB(double t, double n1, double n2, double n3)
        {
            double temp;
            double a1;
            double a2;

            // Converts kelvin to Celsius; for example, 293.15 K gives 20.
            temp = t - 273.15;
            a1 = n2 * temp;
            a2 = n3 * Math.Pow(temp, 2);

            // The result is n1·exp(n2·t − n3·t²). With the default A inputs at 20 °C it is
            // 5.0235111 × exp(1.474866 − 0.122696) ≈ 19.42.
            return n1 * Math.Exp(a1 - a2);
        }

        // Units p (Press) = Pa
        public static double Calc_H2OB(double p, double a, double b, double k1)
        {
            double pressure;

            // Since 1 bar = 1e5 Pa, 1,000,000 Pa becomes 10 bar; a zero pressure makes a /
            // pressure infinite rather than throwing.
            pressure = p * Math.Pow(10, -5);
            // The a / pressure term makes the result fall as pressure rises, and the result
            // approaches k1 × b at high pressure.
            return k1 * (a / pressure + b);
        }
    }
}
