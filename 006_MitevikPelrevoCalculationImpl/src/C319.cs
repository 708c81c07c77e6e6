/*
 * Computes a speed-of-sound bias as a relative deviation. The constructor fills in the reference
 * metadata, and InitInputs registers a measured and a theoretical speed in metres per second.
 * InitOutputs registers a single per-cent Bias output, whose delegate reads both inputs each time
 * it is evaluated. The remaining Init overrides add nothing.
 */
using System;
using System.Globalization;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C319: Calculation
    {
        public const string CalcTitle = "ISO 17089-1:2019 Speed of Sound Bias (USM)";
        public const string CalcCRef = "C319";
        public const string CalcFRef = "F319";
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "16/02/2021";

        public C319()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The en-GB culture makes the parser read the stored string day first, month second.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB"));
        }
        
        protected override void InitActivations()
        {
           
        }

        protected override void InitConstants()
        {
            
        }

        protected override void InitInputs()
        {
            AddInput("Measured Speed of Sound", 0,  true, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddInput("Theoretical Speed of Sound", 0, true, new UTVelocity(),VelocityUnits.MetresPerSec);
        }

        protected override void InitIntermediates()
        {
            
        }

        protected override void InitOptionGroups()
        {
           
        }

        protected override void InitOutputs()
        {
            AddOutput("Bias", () => CalculateBias(), true, new UTFactor(), FactorUnits.PerCent);
        }
        private double CalculateBias()
        {

            double measured = GetInput("Measured Speed of Sound").InputUnit[VelocityUnits.MetresPerSec];
            double theoretical = GetInput("Theoretical Speed of Sound").InputUnit[VelocityUnits.MetresPerSec];

            // Deviation relative to the theoretical value, e.g. measured 402 and theoretical 400
            // give (402 - 400) / 400 = 0.005. Both values are read in metres per second, so the
            // units cancel.
            return (measured - theoretical) / theoretical;
        }

       
    }
}
