/*
 * Computes a densitometer air-check result: the measured time period minus the certified one. When
 * the temperature effect is included, it also computes how far that difference goes beyond a
 * tolerance. The Init overrides register inputs, intermediates and outputs, each computed value
 * backed by a lambda or private getter that reads other items by string key, so those keys must
 * match the ones used at registration. The tolerance combines a limit and a coefficient, chosen by
 * model or entered by the user, with the size of the temperature change.
 */
using System;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    public class C113 : Calculation
    {
        public const string CalcTitle = "Densitometer Air Check";

        public const string CalcCRef = "C113";

        public const string CalcFRef = null;

        public const string CalcKRef = "K155";

        public const int CalcRevision = 1;

        public const string CalcLastModified = "27/11/2013";

        public C113()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // The day-first date string is parsed with a fixed en-GB culture so it reads the same
            // whatever the machine's culture.
            this.LastModified = DateTime.Parse(C113.CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
            // The temperature-effect check box starts unchecked, so every item InitActivations
            // ties to it starts inactive.
            this.AddOptionGroup(OptionGroupType.MultipleOption, "includeOptnGp", "Include", true)
                .AddNamedOption("tempEffOptnGp", "Temperature effect", false);

            // The first model starts selected; choosing the last option makes the limit and
            // coefficient come from user inputs instead of built-in constants.
            OptionGroup modelOptnGp = this.AddOptionGroup(OptionGroupType.Radio, "modelOptnGp", "Model");
            modelOptnGp.AddNamedOption("7835Optn", "7835", true);
            modelOptnGp.AddNamedOption("7845Optn", "7845", false);
            modelOptnGp.AddNamedOption("7846Optn", "7846", false);
            modelOptnGp.AddNamedOption("7847Optn", "7847", false);
            modelOptnGp.AddNamedOption("userEnteredOptn", "User entered", false);
        }

        protected override void InitInputs()
        {
            this.AddInput("Calibration values", "TTimePeriodInput", "Certified time period", 0.0, true, new UTTime(), TimeUnits.us);
            // Reference and measured temperatures both default to 20 °C, so the temperature change
            // starts at zero.
            this.AddInput("Calibration values", "TrefInput", "Reference temperature", 20.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            this.AddInput("Air check", "TaInput", "Measured time period", 0, true, new UTTime(), TimeUnits.us);
            this.AddInput("Air check", "TInput", "Measured temperature", 20, false, new UTTemperature(), TemperatureUnits.Celcius);
            this.AddInput("Temperature effect", "TtInput", "Air check limit at 20 °C", 60, false, new UTTime(), TimeUnits.ns);
            this.AddInput("Temperature effect", "alphaInput", "Added temperature effect", 0.01, false, new UTTimePerTemperature(), TimePerTemperatureUnits.usperdegcelcius);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            // Keeps its sign; GetTestTolerance takes the absolute value, so 18 °C and 22 °C
            // against a reference of 20 °C contribute equally.
            this.AddIntermediate("Intermediates", "deltaTIntermediate", "Change in Temperature",
                () => (double)this.GetInput("TInput").InputUnit - (double)this.GetInput("TrefInput").InputUnit, false,
                new UTTemperature(), TemperatureUnits.Celcius);
            this.AddIntermediate("Intermediates", "alphaIntermediate", "Added temperature effect",
                this.GetTemperatureEffect, false, new UTTimePerTemperature(), TimePerTemperatureUnits.usperdegcelcius);
            this.AddIntermediate("Intermediates", "TtIntermediate", "Air check limit at 20 °C", this.GetAirCheckLimit,
                false, new UTTime(), TimeUnits.ns);
            this.AddIntermediate("Intermediates", "testTolIntermediate", "Test Tolerance", this.GetTestTolerance, false,
                new UTTime(), TimeUnits.ns);
        }

        protected override void InitOutputs()
        {
            this.AddOutput("Outputs", "deltaTOutput", "Time period difference", this.GetTimePeriodDifference, true,
                new UTTime(), TimeUnits.ns);
            this.AddOutput("Outputs", "tolExceedOutput", "Tolerance exceeded ", this.GetToleranceExceeded, false,
                new UTTime(), TimeUnits.ns);
        }

        protected override void InitActivations()
        {
            Option includeOptnGp = this.GetOptionGroup("includeOptnGp").GetOption("tempEffOptnGp");
            includeOptnGp.Activates(this.GetOptionGroup("modelOptnGp"));
            includeOptnGp.Activates(this.GetInput("TrefInput"));
            includeOptnGp.Activates(this.GetInput("TInput"));
            // The limit and coefficient inputs also take the user-entered model option as a second
            // argument, tying them to that choice as well as to the check box.
            includeOptnGp.Activates(this.GetInput("TtInput"), this.GetOptionGroup("modelOptnGp").GetOption("userEnteredOptn"));
            includeOptnGp.Activates(this.GetInput("alphaInput"), this.GetOptionGroup("modelOptnGp").GetOption("userEnteredOptn"));
            includeOptnGp.Activates(this.GetIntermediate("alphaIntermediate"));
            includeOptnGp.Activates(this.GetIntermediate("TtIntermediate"));
            includeOptnGp.Activates(this.GetIntermediate("testTolIntermediate"));
            includeOptnGp.Activates(this.GetOutput("tolExceedOutput"));
        }

        private double GetTemperatureEffect()
        {
            // One built-in coefficient for the first model, and one shared by the other three
            // named models.
            double _7835 = 1.0 * Math.Pow(10, -8), _7845 = 3.0 * Math.Pow(10, -7), ctrlAalpha = 0.0;
            // The first selected option in this order wins; when no named model is selected, as
            // with the user-entered option, the coefficient comes from alphaInput.
            if (this.GetOptionGroup("modelOptnGp").GetOption("7835Optn").BoolValue)
                ctrlAalpha = _7835;
            else if (this.GetOptionGroup("modelOptnGp").GetOption("7845Optn").BoolValue)
                ctrlAalpha = _7845;
            else if (this.GetOptionGroup("modelOptnGp").GetOption("7846Optn").BoolValue)
                ctrlAalpha = _7845;
            else if (this.GetOptionGroup("modelOptnGp").GetOption("7847Optn").BoolValue)
                ctrlAalpha = _7845;
            else
                ctrlAalpha = (double)this.GetInput("alphaInput").InputUnit;
            return ctrlAalpha;
        }

        private double GetAirCheckLimit()
        {
            // All named models share one built-in limit; only the user-entered option reads
            // TtInput.
            double ctrlTt = 0.0, _7835Tt = 6.0 * Math.Pow(10, -8);
            if (this.GetOptionGroup("modelOptnGp").GetOption("userEnteredOptn").BoolValue)
                ctrlTt = (double)this.GetInput("TtInput").InputUnit;
            else
                ctrlTt = _7835Tt;
            return ctrlTt;
        }

        private double GetTestTolerance()
        {
            // Limit + |temperature change| × coefficient, from the intermediates' current values;
            // e.g. limit 60, change −5 and coefficient 0.01 give 60 + 5 × 0.01 = 60.05 in the raw
            // numbers OutputUnit returns.
            return (double)this.GetIntermediate("TtIntermediate").OutputUnit +
                   Math.Abs((double)this.GetIntermediate("deltaTIntermediate").OutputUnit) *
                   (double)this.GetIntermediate("alphaIntermediate").OutputUnit;
        }

        private double GetToleranceExceeded()
        {
            double ctrlTolExceed = 0.0;
            // Only a difference larger in magnitude than the tolerance yields a value; e.g. −0.07
            // against a tolerance of 0.05 gives 0.07 − 0.05 = 0.02, while a tie gives 0.
            if (Math.Abs((double)this.GetOutput("deltaTOutput").OutputUnit) >
                (double)this.GetIntermediate("testTolIntermediate").OutputUnit)
                ctrlTolExceed = Math.Round(Math.Abs((double)this.GetOutput("deltaTOutput").OutputUnit) -
                                           (double)this.GetIntermediate("testTolIntermediate").OutputUnit, 9);
            else
                ctrlTolExceed = 0;
            return ctrlTolExceed;
        }

        private double GetTimePeriodDifference()
        {
            // Measured minus certified, so a positive result means the measured period is longer;
            // rounding to 9 decimals trims floating-point residue.
            return Math.Round(
                (double)this.GetInput("TaInput").InputUnit - (double)this.GetInput("TTimePeriodInput").InputUnit, 9);
        }
    }
}
