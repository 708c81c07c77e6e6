/*
 * Turns percentage uncertainties on line density and standard density into absolute uncertainties
 * expressed as densities. The constructor sets the identifying metadata, and the base class's Init
 * overrides register the calculation's inputs and outputs. Each output is a lambda that multiplies
 * a percentage input by its matching density input when the output is read.
 */
using System;
using System.Globalization;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class B020 : UncertaintyCalculation
    {
        public const string CalcTitle = "Miscellaneous Assumed Density";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "15/05/2015";

        Input densityInput;
        Input standardDensityInput;
        Input uncertainityDensityInput;
        Input uncertainityStdDensityInput;
       
        public B020()
        {
            this.UncertaintyRef = this.GetType().Name;
            this.Title = CalcTitle;
            this.Revision = CalcRevision;

            // The en-GB culture makes the day-first date constant parse the same way whatever
            // culture the machine uses.
            this.LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // Each input starts at 0 in the "Inputs" group, and the fields keep the returned
            // references so the output lambdas can read the current values later.
            densityInput = AddInput("Inputs", "Density", 0, true, new UTDensity(), DensityUnits.Kgperm3);
            standardDensityInput = AddInput("Inputs", "Standard density", 0, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            uncertainityDensityInput = AddInput("Inputs", "Uncertainty in density", 0, true, new UTFactor(), FactorUnits.PerCent);
            uncertainityStdDensityInput = AddInput("Inputs", "Uncertainty in standard density", 0, true, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // The product uses InputUnit on both inputs, so the factors are taken in the units
            // they were entered in rather than being converted first.
            AddOutput("Outputs", "AbsDensity", "Absolute uncertainty in line density", () => (uncertainityDensityInput.InputUnit * densityInput.InputUnit), true, new UTDensity(), DensityUnits.Kgperm3);
            AddOutput("Outputs", "AbsStdDensity", "Absolute uncertainty in standard density", () => (uncertainityStdDensityInput.InputUnit * standardDensityInput.InputUnit), true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        protected override void InitActivations()
        {
        }

        #region User functions
        void UpdateInputTable()
        {
            CommonFunctions.CreateInputTableAndColumns();
        }

        void UpdateOutputTable()
        {
            CommonFunctions.CreateOutputTableAndColumns();
        }
        #endregion
    }
}
