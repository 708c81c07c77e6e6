using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;
using System;
using System.Globalization;
using System.ComponentModel;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Works out upstream density from downstream density and pressures, using either a power-law
    /// density exponent (isentropic) or pressure, temperature and compressibility ratios
    /// (isenthalpic).
    /// </summary>
    public class C150 : Calculation
    {
        /// <summary>
        /// The title of the calculation.
        /// </summary>
        public const string CalcTitle = "ISO 5167:2003 - Upstream Density Calculation";

        /// <summary>
        /// The reference of the calculation.
        /// </summary>
        public const string CalcCRef = "C150";

        /// <summary>
        /// The file reference of the calculation.
        /// </summary>
        public const string CalcFRef = "F037";

        /// <summary>
        /// The kernel reference of the calculation.
        /// </summary>
        public const string CalcKRef = "K151";

        /// <summary>
        /// The revision number of the calculation.
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// The last modification date of the calculation.
        /// </summary>
        public const string CalcLastModified = "15/02/2013";

        /// <summary>
        /// Initialise a new instance of the <see cref="C150"/> class.
        /// </summary>
        public C150()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // The date constant is day first and is parsed with en-GB rules.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Initialise option groups for C150.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Isentropic is selected by default. It activates the Correction group and the Exp
            // input, while Isenthalpic activates the temperature and compressibility inputs.
            OptionGroup methodOption = this.AddOptionGroup(OptionGroupType.Radio, "Process", "Method", true);
            methodOption.AddNamedOption("Isentropic", "Density exponent", true);
            methodOption.AddOption("Isenthalpic", false);

            OptionGroup correctionOption = this.AddOptionGroup(OptionGroupType.List, "Correction", "Density correction exponent", false);
            (correctionOption.AddNamedOption("Calculate", "Calculate from isentropic exponent", false)).PropertyChanged += new PropertyChangedEventHandler(this.CorrectionOption_PropertyChanged);
        }

        /// <summary>
        /// Initialise the inputs for C150.
        /// </summary>
        protected override void InitInputs()
        {
            this.AddInput("Inputs", "Rho", "Downstream density", 0.0, true, new UTDensity(), DensityUnits.gpercm3);
            // P1 and DP are both in psi, so their difference P1 - DP is the downstream pressure in
            // the same unit, and their ratio does not depend on the unit.
            this.AddInput("Inputs", "P1", "Upstream pressure", 0.0, true, new UTPressure(), PressureUnits.psia);
            this.AddInput("Inputs", "DP", "Differential pressure", 0.0, true, new UTPressure(), PressureUnits.psia);
            this.AddInput("Inputs", "Exp", "Density exponent", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "T1", "Upstream temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Fahrenheit);
            this.AddInput("Inputs", "T3", "Downstream temperature", 0.0, false, new UTTemperature(), TemperatureUnits.Fahrenheit);
            this.AddInput("Inputs", "Z1", "Upstream compressibility", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
            this.AddInput("Inputs", "Zrho", "Compressibility at densitometer", 0.0, false, new UTScalar(), ScalarUnits.Scalar);
        }
        /// <summary>
        /// Initialise the constants for C150.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// Initialise the intermediates for C150.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Initialise the outputs for C150.
        /// </summary>
        protected override void InitOutputs()
        {
            this.AddOutput("Outputs", "Rho1", "Upstream density", this.UpstreamDensityOutput,true, new UTDensity(), DensityUnits.gpercm3);
        }

        /// <summary>
        /// Initialise the activations for C150.
        /// </summary>
        protected override void InitActivations()
        {
            Option methodOptionIsentropic = this.GetOptionGroup("Process").GetOption("Isentropic");
            methodOptionIsentropic.Activates(this.GetOptionGroup("Correction"));
            methodOptionIsentropic.Activates(this.GetInput("Exp"));
              
            Option methodOptionIsenthalpic = this.GetOptionGroup("Process").GetOption("Isenthalpic");
            methodOptionIsenthalpic.Activates(this.GetInput("T1"));
            methodOptionIsenthalpic.Activates(this.GetInput("T3"));
            methodOptionIsenthalpic.Activates(this.GetInput("Z1"));
            methodOptionIsenthalpic.Activates(this.GetInput("Zrho"));
        }

        /// <summary>
        /// Correction option has changed value.
        /// </summary>
        /// <param name="sender">The sender of the message.</param>
        /// <param name="e">The eventargs.</param>
        private void CorrectionOption_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Input input = this.GetInput("Exp");
            if (this.GetOptionGroup("Correction").GetOption("Calculate").BoolValue)
            {
                input.Name = "Isentropic exponent";
            }
            else
            {
                input.Name = "Density exponent";
            }
        }

        /// <summary>
        /// Calculate the upstream density value.
        /// </summary>
        /// <returns>Upstream density value.</returns>
        private double UpstreamDensityOutput()
        {
            double calculatedValue;
            double downDensity = (double)this.GetInput("Rho").InputUnit;
            double upstreamPressure = (double)this.GetInput("P1").InputUnit;
            double diffPressure = (double)this.GetInput("DP").InputUnit;

            if (this.GetOptionGroup("Process").GetOption("Isentropic").BoolValue)
            {
                double exponent = (double)this.GetInput("Exp").InputUnit;
                if (this.GetOptionGroup("Correction").GetOption("Calculate").BoolValue)
                {
                    // When Calculate is set, Exp holds the isentropic exponent, and the density
                    // exponent used is its reciprocal. For example, 1.4 gives about 0.714. An Exp
                    // of 0 makes this infinite.
                    exponent = 1.0 / exponent;
                }

                calculatedValue = C150.UpstreamDensityCalculation(downDensity, upstreamPressure, diffPressure, exponent);
            }
            else
            {
                double upstreamTemp = (double)this.GetInput("T1").InputUnit;
                double downTemp = (double)this.GetInput("T3").InputUnit;
                double upstreamCompress = (double)this.GetInput("Z1").InputUnit;
                double downstreamCompress = (double)this.GetInput("Zrho").InputUnit;

                calculatedValue = C150.UpstreamDensityCalculation(downDensity, upstreamPressure, diffPressure, upstreamTemp, downTemp, upstreamCompress, downstreamCompress);
            }

            return calculatedValue;
        }

        /// <summary>
        /// Upstream density calculation with isentropic exponent.
        /// </summary>
        /// <param name="downDensity">The downstream density.</param>
        /// <param name="upstreamPressure">The upstream pressure.</param>
        /// <param name="diffPressure">The differential pressure.</param>
        /// <param name="exponent">The density exponent.</param>
        /// <returns>The calculated value.</returns>
        public static double UpstreamDensityCalculation(double downDensity, double upstreamPressure, double diffPressure, double exponent)
        {
            // rho1 = rho * (P1 / (P1 - DP))^exp. For example, rho 2.0 with P1 100, DP 10 and exp
            // 0.5 gives 2.0 * (100/90)^0.5, about 2.108. When DP equals P1 the ratio divides by
            // zero.
            return downDensity * Math.Pow(upstreamPressure / (upstreamPressure - diffPressure), exponent);
        }

        /// <summary>
        /// Upstream density calculation with isenthalpic process.
        /// </summary>
        /// <param name="downDensity">The downstream density.</param>
        /// <param name="upstreamPressure">The upstream pressure.</param>
        /// <param name="diffPressure">The differential pressure.</param>
        /// <param name="upstreamTemp">The upstream temperature.</param>
        /// <param name="downTemp">The downstream temperature.</param>
        /// <param name="upstreamCompress">The upstream compressibility.</param>
        /// <param name="downstreamCompress">The downstream compressibility.</param>
        /// <returns>The calculated value.</returns>
        public static double UpstreamDensityCalculation(double downDensity, double upstreamPressure, double diffPressure, double upstreamTemp, double downTemp, double upstreamCompress, double downstreamCompress)
        {
            // rho1 = rho * (P1/(P1-DP)) * (T3/T1) * (Zrho/Z1). The temperatures go straight into a
            // ratio in their input units, Fahrenheit by default, so a value at or near zero
            // distorts or divides by zero. For example, rho 2.0 with P1 100, DP 10, T3 = T1 and
            // Zrho = Z1 gives 2.0 * 100/90, about 2.222.
            return downDensity * (upstreamPressure / (upstreamPressure - diffPressure)) * (downTemp / upstreamTemp) * (downstreamCompress / upstreamCompress);
        }
    }
}
