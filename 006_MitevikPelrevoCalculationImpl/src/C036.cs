using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Density of air-free water from temperature by the fifth-order polynomial in °C that the
    /// uncertainty blocks use as the "C036 water polynomial" (999.8395639 kg/m³ at 0 °C).
    /// </summary>
    public class C036 : Calculation
    {
        public const string CalcTitle = "Water Density";
        public const string CalcCRef = "C036";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "13/12/2026";

        public C036()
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
        }

        protected override void InitInputs()
        {
            AddInput("T", 15, true, new UTTemperature(), TemperatureUnits.Celcius);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            AddOutput("Density", () => WaterDensity((double)GetInput("T").InputUnit), true, new UTDensity(), DensityUnits.Kgperm3);
        }

        protected override void InitActivations()
        {
        }

        /// <summary>
        /// Water density (kg/m³) at T (K).
        /// </summary>
        public static double WaterDensity(double T)
        {
            double t = T - 273.15;
            return 999.8395639 + t * (6.798299989e-2 + t * (-9.106025564e-3 + t * (1.005272999e-4 + t * (-1.126713526e-6 + t * 6.591795606e-9))));
        }
    }
}
