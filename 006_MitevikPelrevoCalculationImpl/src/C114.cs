/*
 * Compares a densitometer vacuum-check reading with its calibration value: the only output is the
 * measured time period minus the certified one, computed on demand from the two required inputs,
 * with no options, intermediates or activations.
 */
using System;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;


namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C114 : Calculation
    {
        public const string CalcTitle = "Densitometer vacuum check";

        public const string CalcCRef = "C114";

        public const string CalcFRef = null;

        public const string CalcKRef = "K156";

        public const int CalcRevision = 1;

        public const string CalcLastModified = "29/11/2013";

        public C114()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // Parsed with a fixed en-GB culture so the day-first date string reads correctly on
            // any machine culture.
            this.LastModified = DateTime.Parse(C114.CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            this.AddInput("Calibration values", "TInput", "Certified time period", 0.0, true, new UTTime(), TimeUnits.us);
            this.AddInput("Vacuum check", "TmInput", "Measured time period", 0.0, true, new UTTime(), TimeUnits.us);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            this.AddOutput("Output", "deltaTOutput", "Time period difference", this.GetTimePeriodDifference, true, new UTTime(), TimeUnits.ns);
        }

        protected override void InitActivations()
        {
        }

        private double GetTimePeriodDifference()
        {
            // Measured minus certified, rounded to 9 decimals; a positive value means the measured
            // period is longer, e.g. 12.5 − 12.4 gives 0.1 once floating-point residue is rounded
            // away.
            return Math.Round((double)this.GetInput("TmInput").InputUnit - (double)this.GetInput("TInput").InputUnit, 9);
        }
    }
}
