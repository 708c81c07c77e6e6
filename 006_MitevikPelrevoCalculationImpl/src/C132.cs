/*
 * Counts the pulses a sampler should have produced between two meter totals, in either volume or
 * mass mode. An option group picks the mode, and each of its two options activates its own three
 * inputs plus the shared Nc output. SamplerOutput reads all six input values, then branches on the
 * Volume option to one of two static formulas that divide the total difference by the pulse
 * significance factor. InitActivations and SamplerOutput look up the group, options and inputs by
 * the names given in InitOptionGroups and InitInputs, so those strings must stay in step.
 */
using System;
using System.Globalization;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C132 : Calculation
    {
        public const string CalcTitle = "Sampler Control Pulse Check";

        public const string CalcCRef = "C132";

        public const string CalcFRef = null;

        public const string CalcKRef = "K162";

        public const int CalcRevision = 1;

        public const string CalcLastModified = "07/06/2013";

        /// <summary>
        /// Used only as the first argument of AddInput, once for the three volume inputs and once
        /// for the three mass inputs.
        /// </summary>
        private string VBInputs = "Volume Based Inputs";

        private string MBInputs = "Mass Based Inputs";

        public C132()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = 1;
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
            // The true and false flags on these two options match the flags given to the volume
            // and mass inputs below.
            var optionGroup = this.AddOptionGroup(OptionGroupType.MultipleOption, "SamplerType", "Sampler Type", true);
            optionGroup.AddNamedOption("Volume", "Volume based", true);
            optionGroup.AddNamedOption("Mass", "Mass based", false);
        }

        protected override void InitInputs()
        {
            this.AddInput(VBInputs, "Vs", "Total at start", 0, true,
                new UTVolume(), VolumeUnits.m3);
            this.AddInput(VBInputs, "Ve", "Total at end", 0, true,
                new UTVolume(), VolumeUnits.m3);
            this.AddInput(VBInputs, "Vp", "Pulse significance factor", 0, true,
                new UTVolumePerPulse(), VolumePerPulseUnits.m3);
            this.AddInput(MBInputs, "Ms", "Total at start", 0, false,
                new UTMass(), MassUnits.Kg);
            this.AddInput(MBInputs, "Me", "Total at end", 0, false,
                new UTMass(), MassUnits.Kg);
            this.AddInput(MBInputs, "Mp", "Pulse significance factor", 0, false,
                new UTMassPerPulse(), MassPerPulseUnits.Kg);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            this.AddOutput("Output", "Nc", "Pulses", this.SamplerOutput, true,
                new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitActivations()
        {
            // Both options activate Nc, since the single output serves whichever mode is chosen;
            // the input keys Vs, Ve, Vp, Ms, Me and Mp come from InitInputs.
            this.GetOptionGroup("SamplerType").GetOption("Volume").Activates(this.GetInput("Vs"));
            this.GetOptionGroup("SamplerType").GetOption("Volume").Activates(this.GetInput("Ve"));
            this.GetOptionGroup("SamplerType").GetOption("Volume").Activates(this.GetInput("Vp"));
            this.GetOptionGroup("SamplerType").GetOption("Volume").Activates(this.GetOutput("Nc"));
            this.GetOptionGroup("SamplerType").GetOption("Mass").Activates(this.GetInput("Ms"));
            this.GetOptionGroup("SamplerType").GetOption("Mass").Activates(this.GetInput("Me"));
            this.GetOptionGroup("SamplerType").GetOption("Mass").Activates(this.GetInput("Mp"));
            this.GetOptionGroup("SamplerType").GetOption("Mass").Activates(this.GetOutput("Nc"));
        }

        private double SamplerOutput()
        {
            // All six inputs are read whichever mode is selected, so every key must resolve even
            // for the inactive group.
            var volumeEnd = (double)this.GetInput("Ve").InputUnit;
            var volumeStart = (double)this.GetInput("Vs").InputUnit;
            var volumePulse = (double)this.GetInput("Vp").InputUnit;
            var massEnd = (double)this.GetInput("Me").InputUnit;
            var massStart = (double)this.GetInput("Ms").InputUnit;
            var massPulse = (double)this.GetInput("Mp").InputUnit;
            // Any state in which Volume is not set falls through to the mass formula.
            if (this.GetOptionGroup("SamplerType").GetOption("Volume").BoolValue)
            {
                return C132.SamplerVolume(volumeEnd, volumeStart, volumePulse);
            }

            return C132.SamplerMass(massEnd, massStart, massPulse);
        }

        private static double SamplerVolume(double VE, double VS, double VP)
        {
            // Example: totals of 1000 and 1500 with a factor of 0.5 give (1500 − 1000) / 0.5 =
            // 1000 pulses; a zero factor yields infinity or NaN, because no warning is raised
            // here.
            return (VE - VS) / VP;
        }

        private static double SamplerMass(double ME, double MS, double MP)
        {
            return (ME - MS) / MP;
        }
    }
}
