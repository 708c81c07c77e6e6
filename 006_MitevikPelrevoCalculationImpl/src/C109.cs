/*
 * Extends the C108 calculation with two results, a corrected prover volume and a required pulse
 * count, each exposed as an output bound to a private method. The constructor sets the
 * calculation's metadata, fixes the prover type to Pipe, excludes that option group and the
 * ProveVol intermediate from activation, and renames the "Flow Properties" group to "Density".
 * Each Init override calls its base first and then adds this class's options, outputs and
 * activation links.
 */
namespace Mitevik.Pelrevo.Calculation.Impl
{
    using System;
    using System.Globalization;
    
    using Mitevik.UnitConverter;

    public class C109 : C108
    {
        public const string CalcTitle = "Pulse Output Meter Calibration";
        public const string CalcCRef = "C109";
        public const string CalcFRef = null;
        public const string CalcKRef = "K136";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "13/02/2014";

        public C109()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture with user overrides disabled makes the day-first date parse the
            // same on any machine.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Pipe is preselected and the group is excluded from activation, so the prover type
            // stays fixed.
            GetOptionGroup("ProverType").GetOption("Pipe").Value = true;
            ExcludeActivation(GetOptionGroup("ProverType"));
            ExcludeActivation(GetIntermediate("ProveVol"));
            GetIntermediateGroup("Flow Properties").Name = "Density";
        }

        protected override void InitOptionGroups()
        {
            base.InitOptionGroups();
            var calculate = GetOptionGroup("Calculate");
            calculate.AddOption("Volume", false, true, "Corrected volume");
            calculate.AddOption("Pulses", false, true, "Required pulses");
        }

        protected override void InitOutputs()
        {
            base.InitOutputs();
            // Each output is computed by the delegate passed here, so its value comes from the
            // matching private method below.
            AddOutput("Outputs",
                 "ProverVol", "Corrected prover volume", CorrectedProverVolume, false, 
                 new UTVolume(), VolumeUnits.m3);
            AddOutput("Outputs",
                 "Pulses", "Required pulses", RequiredPulses, false,
                 new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitActivations()
        {
            // Base activations
            base.InitActivations();

            GetOptionGroup("Calculate").GetOption("Volume")
                .Activates(GetOutput("ProverVol"));

            var pulses = GetOptionGroup("Calculate").GetOption("Pulses");
            // Pulses is linked to the mass or volume base K-factor, each paired with its MeterType
            // option, matching the branch RequiredPulses takes.
            pulses.Activates(GetInput("BaseKMass"),
                 GetOptionGroup("MeterType").GetOption("Mass"));
            pulses.Activates(GetInput("BaseKVol"),
                 GetOptionGroup("MeterType").GetOption("Volume"));
            pulses.Activates(GetOutput("Pulses"));
        }

        private double RequiredPulses()
        {
            double volume = (double)GetInput("Meter").InputUnit;
            double baseKFactor; double meter;
            // Any state other than Mass falls to the volume inputs.
            if (GetOptionGroup("MeterType").GetOption("Mass").BoolValue)
            {
                baseKFactor = (double)GetInput("BaseKMass").InputUnit;
                meter = (double)GetOutput("KfactMass").OutputUnit;
            }
            else
            {
                baseKFactor = (double)GetInput("BaseKVol").InputUnit;
                meter = (double)GetOutput("KfactVol").OutputUnit;
            }
            // Base K-factor is divided by the meter's K-factor and then scaled by the meter
            // reading, e.g. (1000 / 500) × 2 = 4 pulses.
            return (baseKFactor / meter) * volume;
        }

        private double CorrectedProverVolume()
        {
            double baseVolume = (double)GetInput("BaseVol").InputUnit;
            double cpsp = CpspOutput();
            double ctsp = CtspOutput();
            // The two correction factors multiply the base volume, e.g. 1.5 × 1.0002 × 0.9995 ≈
            // 1.49955.
            return baseVolume * cpsp * ctsp;
        }
    }
}
