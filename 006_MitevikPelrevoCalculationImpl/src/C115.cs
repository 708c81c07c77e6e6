/*
 * Records a temperature spot check as two required inputs, a reference and a displayed
 * temperature, and republishes each one unchanged as an output; it registers no options,
 * intermediates or activations.
 */
using System;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;


namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C115 : Calculation
    {
        public const string CalcTitle = "Temperature spot check";

        public const string CalcCRef = "C115";

        public const string CalcFRef = null;

        public const string CalcKRef = "K157";

        public const int CalcRevision = 1;

        public const string CalcLastModified = "23/12/2013";

        public C115()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // Parsed with a fixed en-GB culture so the day-first date string is read day first.
            this.LastModified = DateTime.Parse(C115.CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // The defaults differ by 5 °C, so a new check starts with a reference of 20 and a
            // displayed value of 25.
            this.AddInput("Temperature", "TrefInput", "Reference temperature", 20, true, new UTTemperature(), TemperatureUnits.Celcius);
            this.AddInput("Temperature", "TInput", "Displayed temperature", 25, true, new UTTemperature(), TemperatureUnits.Celcius);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {

        }

        protected override void InitOutputs()
        {
            // Each output lambda returns its input's current value with no arithmetic:
            // deltaTOutput carries the reference temperature and deltaMOutput the displayed one,
            // both in Celsius.
            this.AddOutput("Output", "deltaTOutput", "Temperature", () => (double)this.GetInput("TrefInput").InputUnit, true, new UTTemperature(), TemperatureUnits.Celcius);
            this.AddOutput("Output", "deltaMOutput", "Displayed temperature", () => (double)this.GetInput("TInput").InputUnit, true, new UTTemperature(), TemperatureUnits.Celcius);
        }

        protected override void InitActivations()
        {

        }
    }
}
