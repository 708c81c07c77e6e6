/*
 * Turns an assumed line density and standard density, each with an uncertainty factor, into
 * absolute uncertainties by multiplying the factor by the density. InitInputs keeps the four
 * inputs in fields when it registers them, and the two output lambdas read those fields each time
 * an output is evaluated. InitInputs must therefore run before any output is read. No option
 * groups, constants, intermediates or activations are defined.
 */
using System;
using Mitevik.UncertaintyPlus.Model;
using System.Globalization;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;


namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// <para>Title: Miscellaneous Assumed Density</para>
    /// <para>Document Id: CTB0663V2000i001 BL-020 Miscellaneous Assumed Density</para>
    /// </summary>
    public class BL020 : UncertaintyCalculation
    {
        public const string CalcTitle = "Miscellaneous Assumed Density";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "15/05/2015";

        #region Input

        /// <summary>
        /// Handles returned by AddInput. The output lambdas read these directly instead of looking
        /// inputs up by key.
        /// </summary>
        private Input densityInput;
        private Input standardDensityInput;
        private Input uncertainityDensityInput;
        private Input uncertainityStdDensityInput;
        #endregion

        #region Calculation Constructor

        public BL020()
        {
            // base : Calculation
            this.UncertaintyRef = "BL-020";
            this.Title = BL020.CalcTitle;
            this.Revision = BL020.CalcRevision;
            this.LastModified = DateTime.Parse(BL020.CalcLastModified, new CultureInfo("en-GB"));
        }
        
        #endregion

        #region UncertaintyCalculation Implementation

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // Every default is 0, so both outputs are 0 until a density and its uncertainty are
            // entered.
            this.densityInput            = AddInput(                "Inputs", "Density", 0, true, new UTDensity(), DensityUnits.Kgperm3);
            this.standardDensityInput    = AddInput(                "Inputs", "Standard density", 0, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            this.uncertainityDensityInput = AddInput(                "Inputs", "Uncertainty in density", 0, true, new UTFactor(), FactorUnits.PerCent);
            this.uncertainityStdDensityInput = AddInput(                "Inputs", "Uncertainty in standard density", 0, true, new UTFactor(), FactorUnits.PerCent);
        
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {

            // block : Outputs
            AddOutput(            "Outputs", "AbsDensity", "Absolute uncertainty in line density", () => (double)this.uncertainityDensityInput.InputUnit * (double)this.densityInput.InputUnit, true, new UTDensity(), DensityUnits.Kgperm3);
            // Applies the same product as the line-density output to the standard density, giving
            // the result in the standard-density unit.
            AddOutput(            "Outputs", "AbsStdDensity", "Absolute uncertainty in standard density", () => (double)this.uncertainityStdDensityInput.InputUnit * (double)this.standardDensityInput.InputUnit, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        protected override void InitActivations()
        {
        }

        #endregion

        private void UpdateInputTable()
        {
            CommonFunctions.CreateInputTableAndColumns();
        }

        private void UpdateOutputTable()
        {
            CommonFunctions.CreateOutputTableAndColumns();
        }
    }
}
