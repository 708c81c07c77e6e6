using System;
using System.Globalization;

using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// C299 ISO 8222 Density of water calculation
    /// </summary>
    public class C299 : Calculation
    {
        /// <summary>
        /// Calculation 299 title
        /// </summary>
        public const string CalcTitle = "ISO 8222 Annex A - Density of Water";

        /// <summary>
        /// Calculation 299 "Cross Reference (Cref)" identifier
        /// </summary>
        public const string CalcCRef = "C299";

        /// <summary>
        /// Calculation 299 "Function Reference (Fref)" identifier
        /// </summary>
        public const string CalcFRef = "F097";

        /// <summary>
        /// Calculation 299 "Kernel Reference (Kref)" identifier
        /// </summary>
        public const string CalcKRef = "K230";

        /// <summary>
        /// Calculation 299 "Revision (Kref)"
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// Calculation 299 last modified date in UK format string d/M/yyyy
        /// </summary>
        public const string CalcLastModified = "22/09/2014";

        /// <summary>
        /// Initialises a new instance of the calculation
        /// </summary>
        public C299()
            : base()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Initialise all option groups
        /// </summary>
        protected override void InitOptionGroups()
        {
            const string waterChoice = "WaterChoiceOptnGp";

            var optionsGroup = AddOptionGroup(OptionGroupType.Radio, waterChoice, "Water choice", active: true);
            optionsGroup.AddNamedOption("AirFreeOptn", "Air free water", true);
            optionsGroup.AddNamedOption("AirSaturatedOptn", "Air saturated water", false);
        }

        /// <summary>
        /// Initialise all inputs
        /// </summary>
        protected override void InitInputs()
        {
            const string pGroup = "Inputs";

            AddInput(pGroup, "t", "Temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Celcius);
        }

        /// <summary>
        /// Initialise all constants
        /// </summary>
        protected override void InitConstants()
        {
            const string pGroup = "Constants";

            AddConstant(pGroup, pGroup, "rhoO", "ρ0", () => 999.973580, true, new UTDensity(), DensityUnits.Kgperm3);
            AddConstant(pGroup, pGroup, "tO", "t0", () => 277.13180, true, new UTTemperature(), TemperatureUnits.Kelvin);
        }

        /// <summary>
        /// Initialise all intermediates
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Initialise all outputs
        /// </summary>
        protected override void InitOutputs()
        {
            const string output = "Output";

            AddOutput(output, "rhoWat", "Density of water", () => RhoWat(), true, new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// Initialise all the activations
        /// </summary>
        protected override void InitActivations()
        {
        }

        private int WaterChoice()
        {
            // Zero selects air-free water and any other value selects air-saturated water; the
            // air-free option is the radio group default.
            if (this.GetOptionGroup("WaterChoiceOptnGp").GetOption("AirFreeOptn").BoolValue)
                return 0;
            else
                return 1;
        }

        private double RhoWat()
        {
            // Despite its name, this variable holds the input temperature, which Calc_Rhot takes
            // in kelvin.
            var OutputTempUnits = GetInput("t").InputUnit;
            // tO is rounded to 8 decimals after unit conversion, which drops any floating point
            // noise the conversion introduces before the offset is taken.
            var tO = Math.Round(GetConstant("tO").OutputUnit, 8);
            var rhoO = GetConstant("rhoO").OutputUnit;
            var waterChoice = WaterChoice();

            return Calc_Rhot(OutputTempUnits, tO, rhoO, waterChoice);
        }

        /// <summary>
        /// calculate pure water density for temperature
        /// using the temperature polynomial from Annex A of ISO 8222
        /// </summary>
        /// <param name="t">Temperature of the water (K)</param>
        /// <param name="tO"> (K)</param>
        /// <param name="rhoO"> (kg/m3)</param>
        /// <param name="waterChoice"> 0=air free water; otherwise air saturated water</param>
        public static double Calc_Rhot(double t, double tO, double rhoO, double waterChoice)
        {
            double tDelta;
            double B = 7.0134 * Math.Pow(10, -8);
            double C = 7.926504 * Math.Pow(10, -6);
            double D = -7.575677 * Math.Pow(10, -8);
            double E = 7.314894 * Math.Pow(10, -10);
            double F = -3.596458 * Math.Pow(10, -12);

            double tDeltaP2;
            double tDeltaP3;
            double tDeltaP4;
            double tDeltaP5;
            double rhoT;
            double polynomial;

            // The polynomial is in the offset from tO; at t = tO every term is zero and the
            // density equals rhoO.
            tDelta = t - tO;

            tDeltaP2 = Math.Pow(tDelta, 2);
            tDeltaP3 = Math.Pow(tDelta, 3);
            tDeltaP4 = Math.Pow(tDelta, 4);
            tDeltaP5 = Math.Pow(tDelta, 5);
            polynomial = 1 - (B * tDelta + C * tDeltaP2 + D * tDeltaP3 + E * tDeltaP4 + F * tDeltaP5);

            // Any waterChoice other than zero is taken as air-saturated, matching the two values
            // WaterChoice returns.
            if (waterChoice == 0)
            {
                rhoT = rhoO * polynomial;
            }
            else
            {
                // Air-saturated water uses the same polynomial as the air-free branch, less a
                // temperature-dependent term in kg/m3 that uses t in Celsius, e.g. at 293.15 K (20
                // C): (4.612 - 2.12) * 10^-3 = 0.002492.
                rhoT = rhoO * (1 - (B * tDelta + C * tDeltaP2 + D * tDeltaP3 + E * tDeltaP4 + F * tDeltaP5)) - ((4.612 - 0.106 * (t - 273.15)) * Math.Pow(10, -3));
            }
            return rhoT;
        }
    }
}
