/*
 * Derives two pulse counts for an integrity test. Five unitless inputs are registered in the
 * Inputs group and two outputs in the Outputs group, and each output is a delegate that reads its
 * inputs by id when it is evaluated. One output divides the injected bad pulses by the bad pulses
 * that make up one error. The other takes the difference between the end and start error counters.
 * The constructor fills in reference metadata, and the activation, constant, intermediate and
 * option hooks add nothing.
 */
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C320: Calculation
    {
        public const string CalcTitle = "Pulse Integrity Test";
        public const string CalcCRef = "C320";
        public const string CalcFRef = null;
        public const string CalcKRef = "K320";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "25/05/2021";

        public C320()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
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
            AddInput("Inputs", "T_pulses", "Total Pulses Injected", 0, true, new UTNone(), NoneUnits.None);
            AddInput("Inputs", "B_pulses", "Bad Pulses Injected", 0, true, new UTNone(), NoneUnits.None);
            AddInput("Inputs", "Start_pulses", "Start Pulse Error Count", 0, true, new UTNone(), NoneUnits.None);
            AddInput("Inputs", "End_pulses", "End Pulse Error Count", 0, true, new UTNone(), NoneUnits.None);
            // Defaults to 5 and is the divisor of the first output.
            AddInput("Inputs", "BP_per_error", "Bad Pulses Per Error", 5, true, new UTNone(), NoneUnits.None);
        }

        protected override void InitIntermediates()
        {
            
        }

        protected override void InitOptionGroups()
        {
           
        }

        protected override void InitOutputs()
        {
            // Expected error count, e.g. 50 bad pulses at 5 per error give 50 / 5 = 10.
            AddOutput("Outputs", "B_pulses", "Bad Pulses Injected", () => (GetInput("B_pulses").Value/GetInput("BP_per_error").Value), true, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
            // Errors counted over the test, e.g. a counter reading 100 at start and 110 at end
            // gives 10. The result is negative if the end count is below the start count.
            AddOutput("Outputs", "E_count", "Bad Pulse Count", () => (GetInput("End_pulses").Value-GetInput("Start_pulses").Value), true, new UTPulsesPerMass(), PulsesPerMassUnits.Kg);
        }

       
    }
}
