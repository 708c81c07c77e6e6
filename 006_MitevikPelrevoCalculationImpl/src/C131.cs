/*
 * Computes the time interval between sampler grabs from four entered quantities. The calculation
 * declares its inputs and single output through the base class hooks. The output is bound to
 * Tcalc, which reads the input values, flags zero divisors with warnings and hands the numbers to
 * the static TimeIntervalBetweenSamples formula. Identification constants fill the descriptive
 * properties in the constructor.
 */
using Mitevik.Pelrevo.Calculation;
using System;
using System.Globalization;
using System.Runtime;
using Mitevik.Pelrevo.ICalculation;

using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    
    public class C131 : Calculation
    {
        public const string CalcTitle = "Sampler Control Interval Check";
        public const string CalcCRef = "C131";
        public const string CalcFRef = null;
        public const string CalcKRef = "K161";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "30/11/2010";

        public C131()
        {
            this.Title = C131.CalcTitle;
            this.CRef = C131.CalcCRef;
            this.FRef = C131.CalcFRef;
            this.KRef = C131.CalcKRef;
            this.Revision = 1;
            // The date constant is day-first, so it is parsed with the en-GB culture; under a
            // month-first culture this string would fail to parse because there is no month 30.
            this.LastModified = DateTime.Parse(C131.CalcLastModified, new CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // Tcalc later looks up each input by this exact title string, so renaming one here
            // needs the same change there; every range has a lower bound of zero and no upper
            // bound.
            this.AddInput("Total Export Volume For Period", 0, true, new UTVolume(), new VolumeUnits()).ValidRange = new Range(new VolumeUnits(), new double?(0), new double?());
            this.AddInput("Total Sample Volume Required", 0, true, new UTVolume(), VolumeUnits.l).ValidRange = new Range(VolumeUnits.l, new double?(0), new double?());
            this.AddInput("Volume Of Sample Increment", 0, true, new UTVolume(), VolumeUnits.l).ValidRange = new Range(VolumeUnits.l, new double?(0), new double?());
            this.AddInput("Displayed Flowrate", 0, true, new UTVolumePerTime(), new VolumePerTimeUnits()).ValidRange = new Range(new VolumePerTimeUnits(), new double?(0), new double?());
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            this.AddOutput("Time Intervals Between Samples",new Func<double>(this.Tcalc) , true, new UTTime(), new TimeUnits());
        }

        protected override void InitActivations()
        {
        }

        private double Tcalc()
        {
            var enveloped = this.GetInput("Total Export Volume For Period");
            var exportVolume = (double)enveloped.InputUnit;
            var sampleIncrement = (double)this.GetInput("Volume Of Sample Increment").InputUnit;
            var sampleVolumeRequired = (double)this.GetInput("Total Sample Volume Required").InputUnit;
            var flowrate = (double)this.GetInput("Displayed Flowrate").InputUnit;
            // The check covers only the two factors of the divisor and warns on both inputs
            // together; the formula still runs afterwards, so the double division returns infinity
            // or NaN rather than throwing.
            if (sampleVolumeRequired == 0 || flowrate == 0)
            {
                this.GetInput("Total Sample Volume Required").AddWarning(WarningType.DivideByZero);
                this.GetInput("Displayed Flowrate").AddWarning(WarningType.DivideByZero);
            }

            return C131.TimeIntervalBetweenSamples(exportVolume, sampleIncrement, sampleVolumeRequired, flowrate);
        }

        /// <summary>
        /// Interval = export volume × increment volume ÷ (required sample volume × flowrate); for
        /// example 1000, 0.1, 10 and 50 give 1000 × 0.1 / 500 = 0.2.
        /// </summary>
        public static double TimeIntervalBetweenSamples(double totalExportVolumePeriod, double volumeOfSampleIncrement, double totalSampleVolumeRequired, double displayedFlowrate)
        {
            var num = totalSampleVolumeRequired * displayedFlowrate;
            return totalExportVolumePeriod * volumeOfSampleIncrement / num;
        }
    }
}
