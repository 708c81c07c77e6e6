/*
 * Computes standard, expanded and relative uncertainties for a gas density and a standard density,
 * then lays them out in a two-row output table. The six outputs registered in InitOutputs each
 * read one slot of the array that BlockCalculations builds. For density, BlockCalculations
 * combines the calculation-method, pressure and temperature terms through
 * CommonFunctions.Fun_Comb_Unc. For standard density, it uses only the calculation-method term.
 * UpdateOutputTable reads those outputs back in each density input's currently selected unit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    public class B017 : UncertaintyCalculation
    {
        #region Constants

        public const string CalcTitle = "Miscellaneous Calculated Gas Density";
        public const int CalcRevision = 1;
        /// <summary>
        /// Parsed in the constructor with the en-GB culture, so the string is read day first.
        /// </summary>
        public const string CalcLastModified = "18/06/2015";

        #endregion

        #region Input Variables

        private Input kfactor;
        private Input uncertaintyInCalcInput;
        private Input densityInput;
        private Input standardDensityInput;
        private Input pressureInput;
        private Input uncertaintyPressureInput;
        private Input temperatureInput;
        private Input uncertaintyTemperatureInput;

        #region Sensitivity Factors

        /// <summary>
        /// Paired with the pressure uncertainty in the second slot of values1 in BlockCalculations;
        /// it can be changed only through the write-only PressureKFactor setter.
        /// </summary>
        private double pressureKfactor = 2.0;
        private double temperatureKfactor = 2.0;

        #endregion

        #endregion

        #region Constructors

        public B017()
            : base()
        {
            // Set to the class name, so the reference reads "B017".
            this.UncertaintyRef = this.GetType().Name;
            this.Title = CalcTitle;
            this.Revision = CalcRevision;
            this.LastModified = DateTime.Parse(CalcLastModified,
                                               new CultureInfo("en-GB", false));

            // Registers the refresh methods with the base class so it can rebuild the tables
            // later. The direct calls below need densityInput, standardDensityInput and the named
            // outputs to already exist, because UpdateOutputTable reads all of them.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Write-only: there is no getter, so the value is visible only through its effect on
        /// BlockCalculations.
        /// </summary>
        public double PressureKFactor
        {
            set { pressureKfactor = value; }
        }

        public double TemperatureKFactor
        {
            set { temperatureKfactor = value; }
        }

        #endregion

        #region Methods

        #region Initialisation methods

        protected override void InitOptionGroups()
        {
        }

        protected override void InitInputs()
        {
            // Defaults to 2.0. It multiplies the standard-density uncertainty, is passed to
            // Fun_Comb_Unc for density, and is shown in column 5 of both table rows.
            kfactor =
                AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, true, new UTScalar(),
                         ScalarUnits.Scalar);

            densityInput = AddInput("Inputs", "Density", 0.0, true, new UTDensity(), DensityUnits.Kgperm3);

            standardDensityInput = AddInput("Inputs", "Standard density", 0.0, true, new UTStandardDensity(),
                                            StandardDensityUnits.Kgperm3);

            uncertaintyInCalcInput = AddInput("Inputs", "Uncertainty in calculation method", 0.0, true, new UTFactor(),
                                              FactorUnits.PerCent);

            pressureInput = AddInput("Inputs", "Pressure", 0.0, true, new UTPressureU(), PressureUUnits.kPa);
            pressureInput.Description = "** Would normally be hidden **";

            uncertaintyPressureInput = AddInput("Inputs", "UPress", "Uncertainty in pressure", 0.0, true, new UTPressureU(), PressureUUnits.kPa);
            uncertaintyPressureInput.Description = "** Would normally be hidden **";

            temperatureInput = AddInput("Inputs", "Temperature", 0.0, true, new UTTemperature(), TemperatureUnits.Celcius);
            temperatureInput.Description = "** Would normally be hidden **";

            uncertaintyTemperatureInput = AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0.0, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            uncertaintyTemperatureInput.Description = "** Would normally be hidden **";
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
        }

        protected override void InitOutputs()
        {
            // Each output lambda calls BlockCalculations afresh, so reading any one output
            // recomputes all six values. Indices 0–2 belong to density and 3–5 to standard
            // density.
            AddOutput("Outputs", "StdAbsDensity", "Absolute uncertainty in density",
                       () => BlockCalculations()[2], false, new UTDensity(), DensityUnits.Kgperm3);

            AddOutput("Outputs", "ExpAbsDensity", "Absolute uncertainty in density",
                       () => BlockCalculations()[0], false, new UTDensity(), DensityUnits.Kgperm3);

            AddOutput("Outputs", "ExpRelDensity", "Relative uncertainty in density",
                       () => BlockCalculations()[1], false, new UTFactor(), FactorUnits.PerCent);

            AddOutput("Outputs", "StdAbsStdDensity", "Absolute uncertainty in density",
                       () => BlockCalculations()[3], false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);

            AddOutput("Outputs", "ExpAbsStdDensity", "Absolute uncertainty in density",
                       () => BlockCalculations()[4], false, new UTStandardDensity(), StandardDensityUnits.Kgperm3);

            AddOutput("Outputs", "ExpRelStdDensity", "Relative uncertainty in density",
                       () => BlockCalculations()[5], false, new UTFactor(), FactorUnits.PerCent);
        }
        protected override void InitActivations()
        {
        }

        #endregion

        #region Calculation methods

        /// <summary>
        /// Returns sensitivity coefficients in the order calculation method, pressure, temperature.
        /// They are 1, p/P and −p/T. Example: p=50, P=5000, T=288.15 gives [1, 0.01, −0.1735]. With
        /// P or T at their 0.0 defaults, the double division yields infinity or NaN rather than
        /// throwing.
        /// </summary>
        public static double[] Fun_Sens_MD(double P, double T, double p)
        {
            return new double[] { 1.0, p / P, -p / T };
        }

        private double[] BlockCalculations()
        {
            // Turns the calculation-method uncertainty into an absolute density value by
            // multiplying it by density.
            var combUnc = (double)uncertaintyInCalcInput.InputUnit * (double)densityInput.InputUnit;

            // values1, values2 and sensValues are index-aligned: slot 0 is the calculation-method
            // term, 1 is pressure, 2 is temperature.
            double[] values1 = { Math.Sqrt(3), pressureKfactor, temperatureKfactor };
            double[] values2 = { combUnc, (double)uncertaintyPressureInput.InputUnit, (double)uncertaintyTemperatureInput.InputUnit };

            var sensValues = Fun_Sens_MD((double)pressureInput.InputUnit, (double)temperatureInput.InputUnit, (double)densityInput.InputUnit);
            var values = CommonFunctions.Fun_Comb_Unc(values2, values1, sensValues, (double)densityInput.InputUnit, (double)kfactor.InputUnit);

            // Standard density uses only the calculation-method term, divided by √3. Example: 0.02
            // × 0.8 / 1.732 ≈ 0.00924; with k=2 the expanded value is 0.01848 and the relative
            // value is 0.0231. The relative value equals k·u/√3 whatever ρb is, but it becomes NaN
            // when ρb is 0.
            var ucAbsDensity = (double)uncertaintyInCalcInput.InputUnit * (double)standardDensityInput.InputUnit / Math.Sqrt(3);
            var expandedUncertainty = (double)kfactor.InputUnit * ucAbsDensity;
            var ExpRelDensity = expandedUncertainty / (double)standardDensityInput.InputUnit;

            // The order must match the indices used in InitOutputs: Fun_Comb_Unc's three values,
            // then standard absolute, expanded absolute and expanded relative for standard
            // density.
            return new[] { values[0], values[1], values[2], ucAbsDensity, expandedUncertainty, ExpRelDensity };
        }

        #endregion

        #region Input tables

        private void UpdateInputTable()
        {
            // The input table gets its columns but no rows, wrapped as the single entry of
            // InputTables.
            DataTable table = CommonFunctions.CreateInputTableAndColumns();
            InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = table } };
        }

        #endregion

        #region Output Tables

        private void UpdateOutputTable()
        {
            Enum outputUnit;
            string unitLabel;

            // Outputs are read through OutputUnit[outputUnit], so the numbers are converted to the
            // same unit whose label is appended.
            outputUnit = densityInput.Units;
            unitLabel = outputUnit.GetDescription();

            var expAbsDensityTable = CommonFunctions.CreateOutputTableAndColumns();
            var expAbsDensityDR = expAbsDensityTable.NewRow();

            // Columns: symbol, quantity, value, standard uncertainty, distribution, coverage
            // factor, expanded uncertainty, relative uncertainty.
            expAbsDensityDR[0] = "ρl";
            expAbsDensityDR[1] = "Density";
            expAbsDensityDR[2] = String.Format("{0} {1}", (double)densityInput.InputUnit, unitLabel);
            expAbsDensityDR[3] = String.Format("{0} {1}", GetOutput("StdAbsDensity").OutputUnit[outputUnit], unitLabel);
            expAbsDensityDR[4] = "Normal";
            expAbsDensityDR[5] = (double)kfactor.InputUnit;
            expAbsDensityDR[6] = String.Format("{0} {1}", GetOutput("ExpAbsDensity").OutputUnit[outputUnit], unitLabel);
            // The relative value is always read in per cent, whatever density unit is selected.
            expAbsDensityDR[7] = GetOutput("ExpRelDensity").OutputUnit[FactorUnits.PerCent].ToString() + " %";

            expAbsDensityTable.Rows.Add(expAbsDensityDR);

            // The second row switches to the standard density input's own unit before reading its
            // outputs.
            outputUnit = standardDensityInput.Units;
            unitLabel = outputUnit.GetDescription();

            expAbsDensityDR = expAbsDensityTable.NewRow();

            expAbsDensityDR[0] = "ρb";
            expAbsDensityDR[1] = "Standard density";
            expAbsDensityDR[2] = String.Format("{0} {1}", (double)standardDensityInput.InputUnit, unitLabel);
            expAbsDensityDR[3] = String.Format("{0} {1}", GetOutput("StdAbsStdDensity").OutputUnit[outputUnit], unitLabel);
            expAbsDensityDR[4] = "Normal";
            expAbsDensityDR[5] = (double)kfactor.InputUnit;
            expAbsDensityDR[6] = String.Format("{0} {1}", GetOutput("ExpAbsStdDensity").OutputUnit[outputUnit], unitLabel);
            expAbsDensityDR[7] = GetOutput("ExpRelStdDensity").OutputUnit[FactorUnits.PerCent].ToString() + " %";

            expAbsDensityTable.Rows.Add(expAbsDensityDR);


            // Replaces the whole output table on every refresh rather than updating rows in place.
            OutputTable = expAbsDensityTable;
        }

        #endregion

        #endregion
    }
}
