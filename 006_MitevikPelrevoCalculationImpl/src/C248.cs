/*
 * Converts a measured line volume flow rate into mass, standard volume, normal volume or energy
 * flow rate, each as its own output activated by the CalculateFor choice. Vcf and VcfNormal supply
 * the line-to-standard and line-to-normal factors, either as a density ratio or through Ptz from
 * pressure, temperature and compressibility. StandardDensity supplies standard density from an
 * entered value or from a relative density. The mass and energy outputs build on Vcf and
 * StandardDensity, and the intermediates expose the same three methods, all of which read the
 * current inputs on every call.
 */
using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Gas volume flow rate at line conditions to mass, standard and normal volume and energy flow
    /// rates. The volume correction factors are ρ/ρs and ρ/ρn (density method) or, from pressure,
    /// temperature and compressibility, (P/Pb)·(Tb/T)·(Zb/Z); standard density is entered or
    /// relative density × density of air.
    /// </summary>
    public class C248 : Calculation
    {
        public const string CalcTitle = "Gas Flowrate Conversion from Qv";
        public const string CalcCRef = "C248";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "13/12/2026";

        public C248()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        /// <summary>
        /// The line pressure input; a host may put its own input here to share it.
        /// </summary>
        public Input LinePressure { get; set; }

        /// <summary>
        /// The line temperature input; a host may put its own input here to share it.
        /// </summary>
        public Input LineTemp { get; set; }

        protected override void InitOptionGroups()
        {
            // CalculateFor only picks which flow-rate output is active; each output method can
            // still be evaluated on its own.
            OptionGroup calculateFor = AddOptionGroup(OptionGroupType.Radio, "CalculateFor", "Calculate", true);
            calculateFor.AddOption("Mass", false);
            calculateFor.AddNamedOption("ObVol", "Observed volume", true);
            calculateFor.AddNamedOption("StdVol", "Standard volume", false);
            calculateFor.AddNamedOption("NormVol", "Normal volume", false);
            calculateFor.AddOption("Energy", false);

            OptionGroup method = AddOptionGroup(OptionGroupType.Radio, "Method", true);
            method.AddOption("Density", true);
            method.AddNamedOption("VolCorrFactor", "Volume correction factor", false);

            OptionGroup calMass = AddOptionGroup(OptionGroupType.Radio, "CalculateMass", "Calculate mass using", true);
            calMass.AddNamedOption("LineDensity", "Line density", true);
            calMass.AddNamedOption("StdDensity", "Standard density", false);

            OptionGroup volCorr = AddOptionGroup(OptionGroupType.Radio, "VolCorrFactor", "Volume correction factor", true);
            volCorr.AddNamedOption("User", "User Entered", true);
            volCorr.AddOption("Calculated", false);

            OptionGroup calVal = AddOptionGroup(OptionGroupType.Radio, "CalValue", "Calorific value", true);
            calVal.AddNamedOption("VolBased", "Volume based", true);
            calVal.AddNamedOption("MassBased", "Mass based", false);

            OptionGroup stdDen = AddOptionGroup(OptionGroupType.Radio, "StdDensity", "Standard density", true);
            stdDen.AddOption("User", true, true, "User entered");
            stdDen.AddOption("RelDen", false, true, "Input as relative density");
        }

        protected override void InitInputs()
        {
            // Several inputs share the first argument, so lookups and activations use the second
            // argument, which is the unique id.
            AddInput("Flow rate", "VolFlowRate", "Volume flow rate", 0, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddInput("Density", "Density", "Density", 0, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Density", "StdDensity", "Standard density", 0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Density", "NormDensity", "Normal density", 0, false, new UTNormalDensity(), NormalDensityUnits.Kgperm3);
            AddInput("Density", "RelDen", "Relative density", 0, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Density", "DensityAir", "Density of air", 1.225410, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Volume correction factor", "VolCorrFactor", "Volume correction factor", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Calorific value", "StdCalValue", "Calorific value", 0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Calorific value", "MassCalValue", "Calorific value", 0, false, new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            // The returned inputs are kept in the public properties that Ptz reads.
            LineTemp = AddInput("PTZ", "LineTemp", "Line temperature", 15, false, new UTTemperature(), TemperatureUnits.Celcius);
            LinePressure = AddInput("PTZ", "LinePressure", "Line pressure", 1.01325, false, new UTPressure(), PressureUnits.bara);
            AddInput("PTZ", "LineCompress", "Line compressibility", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("PTZ", "BaseTemp", "Base temperature", 15, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("PTZ", "BasePressure", "Base pressure", 1.01325, false, new UTPressure(), PressureUnits.bara);
            AddInput("PTZ", "BaseCompress", "Base compressibility", 1, false, new UTScalar(), ScalarUnits.Scalar);
            AddInput("PTZ", "NormalTemp", "Base temperature (Normal)", 0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("PTZ", "NormalPressure", "Base pressure (Normal)", 1.01325, false, new UTPressure(), PressureUnits.bara);
            AddInput("PTZ", "NormalCompress", "Base compressibility (Normal)", 1, false, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            // The intermediates call the same methods as the outputs, so they show the factors and
            // the standard density behind the flow rates.
            AddIntermediate("Correction factor", "VCF", "VCF", Vcf, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Correction factor", "VCFn", "VCFn", VcfNormal, false, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Density", "StdDensity", "Standard density", StandardDensity, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        protected override void InitOutputs()
        {
            AddOutput("Flow rates", "Mass", "Mass", MassFlowRate, false, new UTMassPerTime(), MassPerTimeUnits.KgPers);
            // Observed volume passes the input through unchanged. It is the only flow rate active
            // by default, matching the ObVol default.
            AddOutput("Flow rates", "Volume", "Observed volume", () => (double)GetInput("VolFlowRate").InputUnit, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            // Standard and normal volumes scale the line flow by Vcf and VcfNormal, and each call
            // re-evaluates the factor from the inputs.
            AddOutput("Flow rates", "StdVolume", "Standard volume", () => (double)GetInput("VolFlowRate").InputUnit * Vcf(), false, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            AddOutput("Flow rates", "NormVolume", "Normal volume", () => (double)GetInput("VolFlowRate").InputUnit * VcfNormal(), false, new UTNormalVolumePerTime(), NormalVolumePerTimeUnits.m3perhr);
            AddOutput("Flow rates", "Energy", "Energy", EnergyFlowRate, false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr);
        }

        protected override void InitActivations()
        {
            OptionGroup calculateFor = GetOptionGroup("CalculateFor");
            calculateFor.GetOption("Mass").Activates(GetOutput("Mass"));
            calculateFor.GetOption("ObVol").Activates(GetOutput("Volume"));
            calculateFor.GetOption("StdVol").Activates(GetOutput("StdVolume"));
            calculateFor.GetOption("NormVol").Activates(GetOutput("NormVolume"));
            calculateFor.GetOption("Energy").Activates(GetOutput("Energy"));

            Option density = GetOptionGroup("Method").GetOption("Density");
            density.Activates(GetInput("Density"));
            // Only the line and normal density inputs are tied to the Density method. The standard
            // density inputs follow the StdDensity group, and StandardDensity is also read by
            // MassFlowRate under either method.
            density.Activates(GetInput("NormDensity"));

            Option calculated = GetOptionGroup("VolCorrFactor").GetOption("Calculated");
            calculated.Activates(GetInput("LineTemp"));
            calculated.Activates(GetInput("LinePressure"));
            calculated.Activates(GetInput("LineCompress"));
            calculated.Activates(GetInput("BaseTemp"));
            calculated.Activates(GetInput("BasePressure"));
            calculated.Activates(GetInput("BaseCompress"));
            calculated.Activates(GetInput("NormalTemp"));
            calculated.Activates(GetInput("NormalPressure"));
            calculated.Activates(GetInput("NormalCompress"));
            // Calculated activates the base and normal PTZ inputs together, while User brings in
            // only a single factor for standard volume.
            GetOptionGroup("VolCorrFactor").GetOption("User").Activates(GetInput("VolCorrFactor"));

            GetOptionGroup("StdDensity").GetOption("User").Activates(GetInput("StdDensity"));
            Option relDen = GetOptionGroup("StdDensity").GetOption("RelDen");
            relDen.Activates(GetInput("RelDen"));
            relDen.Activates(GetInput("DensityAir"));

            GetOptionGroup("CalValue").GetOption("VolBased").Activates(GetInput("StdCalValue"));
            GetOptionGroup("CalValue").GetOption("MassBased").Activates(GetInput("MassCalValue"));
        }

        private double StandardDensity()
        {
            if (GetOptionGroup("StdDensity").GetOption("RelDen").BoolValue)
            {
                // Relative density times the air density input; for example, 0.6 × 1.225410 ≈
                // 0.7352.
                return (double)GetInput("RelDen").InputUnit * (double)GetInput("DensityAir").InputUnit;
            }
            return (double)GetInput("StdDensity").InputUnit;
        }

        /// <summary>
        /// (P/Pb)·(Tb/T)·(Zb/Z) from line to the given base conditions.
        /// </summary>
        private double Ptz(string temp, string pressure, string compress)
        {
            // Line pressure and temperature are read through the public properties rather than
            // GetInput, so a host input placed there is the one used.
            double P = (double)LinePressure.InputUnit;
            double T = (double)LineTemp.InputUnit;
            double Z = (double)GetInput("LineCompress").InputUnit;
            // Each ratio is taken as the inputs give it. Example: 10 bara line against a 1.01325
            // bara base, at equal temperatures, with Zb = 1 and Z = 0.98, gives 9.8692 × 1 ×
            // 1.0204 ≈ 10.07. A zero base pressure, line temperature or line compressibility
            // divides by zero.
            return (P / (double)GetInput(pressure).InputUnit) * ((double)GetInput(temp).InputUnit / T) * ((double)GetInput(compress).InputUnit / Z);
        }

        /// <summary>
        /// Standard volume per line volume.
        /// </summary>
        private double Vcf()
        {
            if (GetOptionGroup("Method").GetOption("Density").BoolValue)
            {
                // Density method: line density over standard density. For example, 50 / 0.7352 ≈
                // 68.0 standard volumes per line volume; a zero standard density divides by zero.
                return (double)GetInput("Density").InputUnit / StandardDensity();
            }
            if (GetOptionGroup("VolCorrFactor").GetOption("Calculated").BoolValue)
            {
                return Ptz("BaseTemp", "BasePressure", "BaseCompress");
            }
            // With neither the density method nor Calculated, the user-entered factor (default 1)
            // is returned unchanged.
            return (double)GetInput("VolCorrFactor").InputUnit;
        }

        /// <summary>
        /// Normal volume per line volume.
        /// </summary>
        private double VcfNormal()
        {
            if (GetOptionGroup("Method").GetOption("Density").BoolValue)
            {
                return (double)GetInput("Density").InputUnit / (double)GetInput("NormDensity").InputUnit;
            }
            // There is no user-entered normal factor. Outside the density method this always uses
            // the normal PTZ inputs, whatever the VolCorrFactor choice.
            return Ptz("NormalTemp", "NormalPressure", "NormalCompress");
        }

        private double MassFlowRate()
        {
            double qv = (double)GetInput("VolFlowRate").InputUnit;
            // Line density multiplies the flow directly only when both LineDensity and the density
            // method are chosen. Under the density method the other branch gives the same value,
            // since Vcf·ρs = (ρ/ρs)·ρs = ρ.
            if (GetOptionGroup("CalculateMass").GetOption("LineDensity").BoolValue
                && GetOptionGroup("Method").GetOption("Density").BoolValue)
            {
                return qv * (double)GetInput("Density").InputUnit;
            }
            // With the correction-factor method, mass always goes through standard volume times
            // standard density, whatever CalculateMass says.
            return qv * Vcf() * StandardDensity();
        }

        private double EnergyFlowRate()
        {
            if (GetOptionGroup("CalValue").GetOption("MassBased").BoolValue)
            {
                // A mass-based calorific value multiplies the mass flow rate, so the energy
                // follows MassFlowRate's choice of density path.
                return MassFlowRate() * (double)GetInput("MassCalValue").InputUnit;
            }
            // A volume-based calorific value is per standard volume, so the line flow is first
            // converted with Vcf.
            return (double)GetInput("VolFlowRate").InputUnit * Vcf() * (double)GetInput("StdCalValue").InputUnit;
        }
    }
}
