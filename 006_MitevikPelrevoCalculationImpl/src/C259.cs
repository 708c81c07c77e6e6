/*
 * Converts a meter's flowing volume flow rate to base conditions and, when selected, to mass and
 * energy flow rates. The three correction ratios are registered as intermediates built from the
 * flowing and base inputs. BaseFlowRate multiplies Qf by those intermediates' values. The Qm and
 * Qe outputs each call BaseFlowRate again and scale it by base density or heating value.
 */
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Gas flow rate at base conditions from a meter's flowing volume flow rate (AGA 7 turbine
    /// meters, C268; AGA 9 ultrasonic meters, C269): Qb = Qf · (Pf/Pb) · (Tb/Tf) · (Zb/Zf), with
    /// mass flow rate Qb · ρb and energy flow rate Qb · Hv.
    /// </summary>
    public abstract class C259 : Calculation
    {
        protected override void InitOptionGroups()
        {
            // A Boolean group, so Mass and Energy can be on together, or both off, in which case
            // only Qb is produced.
            OptionGroup calculate = AddOptionGroup(OptionGroupType.Boolean, "Calculate", "Calculate", true);
            calculate.AddNamedOption("Mass", "Mass flow rate", false);
            calculate.AddNamedOption("Energy", "Energy flow rate", false);
        }

        protected override void InitInputs()
        {
            AddInput("Meter", "Meter", "Qf", "Flowing volume flow rate", 0.0, true, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddInput("Flowing", "Flowing conditions", "Pf", "Flowing pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);
            AddInput("Flowing", "Flowing conditions", "Tf", "Flowing temperature", 15.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Flowing", "Flowing conditions", "Zf", "Flowing compressibility", 1.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddInput("Base", "Base conditions", "Pb", "Base pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);
            AddInput("Base", "Base conditions", "Tb", "Base temperature", 15.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Base", "Base conditions", "Zb", "Base compressibility", 1.0, true, new UTScalar(), ScalarUnits.Scalar);
            // Inactive by default; only the Mass option activates this input, and only the Energy
            // option activates Hv.
            AddInput("Base", "Base conditions", "RhoB", "Base density", 0.0, false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Base", "Base conditions", "Hv", "Heating value", 0.0, false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            AddIntermediate("Factors", "Correction factors", "PressureFactor", "Pf/Pb", () => (double)GetInput("Pf").InputUnit / (double)GetInput("Pb").InputUnit, true, new UTScalar(), ScalarUnits.Scalar);
            // Needs absolute temperatures: with kelvin values, Tb = 288.15 and Tf = 298.15 give
            // 0.9665.
            AddIntermediate("Factors", "Correction factors", "TempFactor", "Tb/Tf", () => (double)GetInput("Tb").InputUnit / (double)GetInput("Tf").InputUnit, true, new UTScalar(), ScalarUnits.Scalar);
            // A zero divisor here, or in the other two ratios, gives an infinite or NaN factor,
            // because double division does not throw.
            AddIntermediate("Factors", "Correction factors", "CompFactor", "Zb/Zf", () => (double)GetInput("Zb").InputUnit / (double)GetInput("Zf").InputUnit, true, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitOutputs()
        {
            AddOutput("Outputs", "Qb", BaseFlowRate, true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr);
            // Each of Qm and Qe calls BaseFlowRate anew, so Qb is recomputed once for each output
            // read.
            AddOutput("Outputs", "Qm", () => BaseFlowRate() * (double)GetInput("RhoB").InputUnit, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
            AddOutput("Outputs", "Qe", () => BaseFlowRate() * (double)GetInput("Hv").InputUnit, false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJperhr);
        }

        protected override void InitActivations()
        {
            Option mass = GetOptionGroup("Calculate").GetOption("Mass");
            mass.Activates(GetInput("RhoB"));
            mass.Activates(GetOutput("Qm"));

            Option energy = GetOptionGroup("Calculate").GetOption("Energy");
            energy.Activates(GetInput("Hv"));
            energy.Activates(GetOutput("Qe"));
        }

        private double BaseFlowRate()
        {
            // Reads the registered intermediates instead of recomputing the ratios, so it relies
            // on InitIntermediates having added them. Example: Qf 100, Pf/Pb = 10/1.01325 = 9.869,
            // Tb/Tf = 0.9665 and Zb/Zf = 0.998/0.98 = 1.0184 give Qb ≈ 971.3.
            return (double)GetInput("Qf").InputUnit
                * (double)GetIntermediate("PressureFactor").OutputUnit
                * (double)GetIntermediate("TempFactor").OutputUnit
                * (double)GetIntermediate("CompFactor").OutputUnit;
        }
    }
}
