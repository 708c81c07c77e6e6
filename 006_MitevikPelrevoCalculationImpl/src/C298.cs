/*
 * Computes a temperature- and API-dependent coefficient (Cpl) and a pressure factor, and exposes
 * them through the Calculation framework as two outputs. The Init overrides register several
 * things: a radio option group for how density is entered, the inputs, twenty polynomial
 * constants, one API intermediate and the outputs. InitActivations ties each density option to the
 * input, and where needed the intermediate, that it uses. ApiGravityIntermediate converts standard
 * density or specific gravity to API gravity, CalculateOutputs gathers the constants and the
 * chosen API value, and the static CalcCpl does the arithmetic.
 */
using System;
using System.Globalization;

using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// C298 Product Type 7 Cpl and compressibility calculation
    /// </summary>
    public class C298 : Calculation
    {
        /// <summary>
        /// Calculation 298 title
        /// </summary>
        public const string CalcTitle = "Product Type 7 - Cpl and Compressibility Calculation";

        /// <summary>
        /// Calculation 298 "Cross Reference (Cref)" identifier
        /// </summary>
        public const string CalcCRef = "C298";

        /// <summary>
        /// Calculation 298 "Function Reference (Fref)" identifier
        /// </summary>
        public const string CalcFRef = "F096";

        /// <summary>
        /// Calculation 298 "Kernel Reference (Kref)" identifier
        /// </summary>
        public const string CalcKRef = null;

        /// <summary>
        /// Calculation 298 "Revision (Kref)"
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// Calculation 298 last modified date in UK format string d/M/yyyy
        /// </summary>
        public const string CalcLastModified = "20/08/2014";

        /// <summary>
        /// Initialises a new instance of the calculation
        /// </summary>
        public C298()
            : base()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The fixed en-GB culture makes the day-first constant parse the same on any machine;
            // under a month-first culture, a day above 12 would fail to parse.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Initialise all option groups
        /// </summary>
        protected override void InitOptionGroups()
        {
            const string density = "Density";

            // Later lookups such as GetOptionGroup("Density").GetOption("Specific") depend on
            // these exact group and option strings.
            var optionsGroup = AddOptionGroup(OptionGroupType.Radio, density, "Standard Density Input", active: true);
            optionsGroup.AddOption(density, true, true);
            optionsGroup.AddOption("Specific", false, true, "Specific gravity");
            optionsGroup.AddOption("API", false, true, "API gravity");
        }

        /// <summary>
        /// Initialise all inputs
        /// </summary>
        protected override void InitInputs()
        {
            const string pGroup = "Inputs";

            // The p, SG and API inputs all default to 0.0, and InitActivations ties each one only
            // to its matching density option.
            AddInput(pGroup, "p", "Standard density", 0.0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput(pGroup, "SG", "Specific gravity", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(pGroup, "API", "API gravity", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput(pGroup, "T", "Temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Fahrenheit);
            AddInput(pGroup, "P", "Pressure", 0.0, true, new UTPressure(), PressureUnits.psig);
            // CalcCpl subtracts Pe from P, so when the two are equal the pressure factor is
            // exactly 1.
            AddInput(pGroup, "Pe", "Equilibrium pressure", 14.696, true, new UTPressure(), PressureUnits.psia);
        }

        /// <summary>
        /// Initialise all constants
        /// </summary>
        protected override void InitConstants()
        {
            const string constants = "Constants";
            const string currentConstants = "C";

            // ApiGravityIntermediate divides pwat by p, so a standard density equal to pwat gives
            // the same API gravity as a specific gravity of 1.
            AddConstant(constants, constants, "pwat", "Density of water", () => 999.012, true, new UTDensity(), DensityUnits.Kgperm3);
            // CalculateOutputs reads C1 to C20 by name into C[0] to C[19]. Each run of four holds
            // the constant, linear, square and cubic temperature coefficients for one power of API
            // gravity: C1–C4 for API^0, up to C17–C20 for API^4.
            AddConstant(currentConstants, "C1", () => 0.0210222, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C2", () => 0.0000609156, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C3", () => 0.0000000518064, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C4", () => 0.00000000425526, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C5", () => 0.000442976, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C6", () => 0.00000430509, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C7", () => -0.0000000269122, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C8", () => -0.0000000000877856, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C9", () => -0.00000518890, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C10", () => -0.0000000537873, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C11", () => -0.0000000000643473, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C12", () => 0.0000000000194889, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C13", () => 0.000000180682, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C14", () => 0.00000000169756, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C15", () => -0.0000000000183219, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C16", () => -0.000000000000221778, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C17", () => -0.000000000757157, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C18", () => -0.00000000000726725, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C19", () => 0.000000000000156277, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant(currentConstants, "C20", () => 0.0000000000000009045200, true, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Initialise all intermediates
        /// </summary>
        protected override void InitIntermediates()
        {
            // The intermediate is read only when the API option is not selected; otherwise
            // CalculateOutputs takes the API input directly.
            AddIntermediate("Intermediates", "API", "API gravity", ApiGravityIntermediate, false, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Initialise all outputs
        /// </summary>
        protected override void InitOutputs()
        {
            // Each output lambda calls CalculateOutputs afresh, so evaluating both outputs runs
            // CalcCpl twice.
            AddOutput("Outputs", "CompFactor", "Compressibility Factor", () => CalculateOutputs()[0], true, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "Cpl", () => CalculateOutputs()[1], true, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Initialise all the activations
        /// </summary>
        protected override void InitActivations()
        {
            const string density = "Density";

            // Density and Specific both activate the API intermediate, because API gravity must be
            // derived from their input; the API option activates only its own input.
            var densOption = GetOptionGroup(density).GetOption("Density");
            densOption.Activates(GetInput("p"));
            densOption.Activates(GetIntermediate("API"));

            var specOption = GetOptionGroup(density).GetOption("Specific");
            specOption.Activates(GetInput("SG"));
            specOption.Activates(GetIntermediate("API"));

            var apiOption = GetOptionGroup(density).GetOption("API");
            apiOption.Activates(GetInput("API"));
        }

        /// <summary>
        /// Convert standard density, or specific gravity, to API gravity
        /// </summary>
        private double ApiGravityIntermediate()
        {
            // The options are tested in order, Density then Specific. With the API option
            // selected, 0.0 is returned, and CalculateOutputs does not use the intermediate in
            // that case.
            if (GetOptionGroup("Density").GetOption("Density").BoolValue)
            {
                const string pWatName = "pwat";

                // p / pwat is a specific gravity, so this is the Specific formula with 141.5 / SG
                // written as 141.5 × pwat / p. For example, p = pwat gives 141.5 − 131.5 = 10.
                return 141.5 * GetConstant(pWatName).OutputUnit / GetInput("p").InputUnit - 131.5;
            }
            else if (GetOptionGroup("Density").GetOption("Specific").BoolValue)
            {
                // Example: SG = 0.85 gives 141.5 / 0.85 − 131.5 ≈ 166.47 − 131.5 = 34.97.
                return 141.5 / GetInput("SG").InputUnit - 131.5;
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Calculate compressibility factor and Cpl
        /// </summary>
        private double[] CalculateOutputs()
        {
            var inputC = new double[20];
            double apiUnit;

            // The loop runs from 1 to 20 so that "C" + index matches the constant names, and each
            // value is stored one slot lower. CalcCpl indexes up to C[19].
            for (int index = 1; index < 21; index++)
            {
                inputC[index - 1] = GetConstant("C" + index.ToString()).OutputUnit;
            }

            if (GetOptionGroup("Density").GetOption("API").BoolValue)
            {
                apiUnit = GetInput("API").InputUnit;
            }
            else
            {
                apiUnit = GetIntermediate("API").OutputUnit;
            }

            // CalcCpl converts T from kelvin and P and Pe from pascals, so the values passed here
            // must already be in those units.
            return CalcCpl(GetInput("T").InputUnit, GetInput("P").InputUnit, GetInput("Pe").InputUnit, apiUnit, inputC);
        }

        /// <summary>
        /// Calculate the compressibility factor and Cpl
        /// </summary>
        /// <param name="T">Temperature (K)</param>
        /// <param name="P">Pressure (Pa)</param>
        /// <param name="Pe">Equilibrium pressure (Pa)</param>
        /// <param name="API">API gravity</param>
        /// <param name="C">Constants used in the equation</param>
        /// <returns>Compressibility factor and Cpl</returns>
        public static double[] CalcCpl(
            double T,
            double P,
            double Pe,
            double API,
            double[] C)
        {
            const double pascalPerPsi = 6.8947572931683600e+03;
            const int powerTemp = 3;
            double temp;
            double pressure;
            double exponential;
            double exponential1;
            double exponential2;
            double exponential3;
            double exponential4;
            double cpl;
            double compressFactor;

            // Converts kelvin to Fahrenheit; for example, T = 288.15 gives 1.8 × 288.15 − 459.67 =
            // 59.
            temp = (1.8 * T) - 459.67;

            // 1 kPa = 1000 Pa = 0.145038 psi
            // therefore, 1 Pa = 0.145038/1000 psi
            // so, 1 psi = pascalPerPsi Pa

            pressure = P / pascalPerPsi;
            // Pe is overwritten with its psi value; because it is a value parameter, the caller's
            // variable is unchanged.
            Pe = Pe / pascalPerPsi;

            var api = 0;
            // Each term is API^k times a cubic in temperature with coefficients C[4k] to C[4k+3].
            // Here k = 0, so Math.Pow(API, 0) is 1 and the term is C1 + C2·t + C3·t² + C4·t³
            // whatever the API value.
            exponential = (Math.Pow(API, api)) * ((C[(4 * api) + 4 - 1] * (Math.Pow(temp, powerTemp))) + (C[(4 * api) + 3 - 1] * (Math.Pow(temp, 2))) + (C[(4 * api) + 2 - 1] * temp) + (C[(4 * api) + 1 - 1]));

            api = 1;
            // This term follows the same pattern with k = 1, using C[4] to C[7]; the terms
            // continue to k = 4, which uses C[16] to C[19].
            exponential1 = (Math.Pow(API, 1)) * ((C[(4 * api) + 4 - 1] * (Math.Pow(temp, powerTemp))) + (C[(4 * api) + 3 - 1] * (Math.Pow(temp, 2))) + (C[(4 * api) + 2 - 1] * temp) + (C[(4 * api) + 1 - 1]));
            
            api = 2;
            exponential2 = (Math.Pow(API, 2)) * ((C[(4 * api) + 4 - 1] * (Math.Pow(temp, powerTemp))) + (C[(4 * api) + 3 - 1] * (Math.Pow(temp, 2))) + (C[(4 * api) + 2 - 1] * temp) + (C[(4 * api) + 1 - 1]));
            
            api = 3;
            exponential3 = (Math.Pow(API, 3)) * ((C[(4 * api) + 4 - 1] * (Math.Pow(temp, powerTemp))) + (C[(4 * api) + 3 - 1] * (Math.Pow(temp, 2))) + (C[(4 * api) + 2 - 1] * temp) + (C[(4 * api) + 1 - 1]));
            
            api = 4;
            exponential4 = (Math.Pow(API, 4)) * ((C[(4 * api) + 4 - 1] * (Math.Pow(temp, powerTemp))) + (C[(4 * api) + 3 - 1] * (Math.Pow(temp, 2))) + (C[(4 * api) + 2 - 1] * temp) + (C[(4 * api) + 1 - 1]));

            // The sum of the five terms is a polynomial of degree 4 in API gravity and degree 3 in
            // temperature.
            cpl = exponential + exponential1 + exponential2 + exponential3 + exponential4;

            const double cConstant = 10000d;

            // Example: cpl = 5 with a pressure difference of 100 psi gives 1 / (1 − 5 × 100 /
            // 10000) = 1 / 0.95 ≈ 1.0526. When cpl × (pressure − Pe) equals 10000, the double
            // division yields infinity rather than throwing.
            compressFactor = 1 / (1 - (cpl * (pressure - Pe) / cConstant));

            return new double[] { cpl, compressFactor };
        }
    }
}
