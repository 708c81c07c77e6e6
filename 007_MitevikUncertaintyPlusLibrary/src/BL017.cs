/*
 * Works out the uncertainty in a calculated gas density, and in a standard density, from a
 * percentage calculation-method uncertainty plus pressure and temperature uncertainties.
 * InitInputs creates the input fields. InitOutputs registers six outputs, and each one's lambda
 * reruns BlockCalculations and picks one element of its six-value array. BlockCalculations divides
 * each input uncertainty by a divisor, weights it by a sensitivity from Fun_Sens_MD and passes the
 * set to CommonFunctions.Fun_Comb_Unc; the standard density uses only the method uncertainty.
 * UpdateOutputTable reads those outputs back into a two-row table, so the inputs and outputs must
 * exist before it runs.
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
    /// <summary>
    /// BL017: Assessment of an overall miscellaneous uncertainty in a calculated gas density
    /// </summary>
	public class BL017 : UncertaintyCalculation
	{
        #region Constants
        public const string CalcTitle = "Miscellaneous Calculated Gas Density";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "18/06/2015";
        #endregion


        #region Private Fields

        private Input kfactor;
        private Input uncertaintyInCalcInput;
        private Input densityInput;
        private Input standardDensityInput;

        /// <summary>
        /// These are the divisors for the pressure and temperature uncertainties in
        /// BlockCalculations. They default to 2.0 and can be changed only through the write-only
        /// PressureKFactor and TemperatureKFactor properties.
        /// </summary>
        private double pressureKfactor = 2.0;
        private double temperatureKfactor = 2.0;
        private Input pressureInput;
        private Input uncertaintyPressureInput;
        private Input temperatureInput;
        private Input uncertaintyTemperatureInput;

        #endregion Private Fields

        #region constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BL017"/> class.
        /// </summary>
		public BL017()
		{
            this.UncertaintyRef = "BL-017";
			Title = CalcTitle;
			Revision = CalcRevision;
            // The en-GB culture makes the constant parse day-first, whatever the culture of the
            // machine.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // The table builders are stored as delegates and then run once. UpdateOutputTable
            // reads densityInput, standardDensityInput and the registered outputs, so these must
            // already be set up when the constructor body runs.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();
		}
        #endregion constructors

		protected override void InitOptionGroups()
		{
		}
				
		protected override void InitInputs()
		{            
            // The coverage factor defaults to 2. It is passed to Fun_Comb_Unc for the density and
            // directly multiplies the standard uncertainty of the standard density.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);

            densityInput = AddInput("Inputs", "Density", 0, true, new UTDensity(), DensityUnits.Kgperm3);
            standardDensityInput = AddInput("Inputs", "Standard density", 0, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            uncertaintyInCalcInput = AddInput("Inputs", "Uncertainty in calculation method", 0, true, new UTFactor(), FactorUnits.PerCent);
            pressureInput = AddInput("Inputs", "Pressure", 0, true, new UTPressureU(), PressureUUnits.kPa);
            pressureInput.Description = "** Would normally be hidden **";
            uncertaintyPressureInput = AddInput("Inputs", "UPress", "Uncertainty in pressure", 0, true, new UTPressureU(), PressureUUnits.kPa);
            uncertaintyPressureInput.Description = "** Would normally be hidden **";
            temperatureInput = AddInput("Inputs", "Temperature", 0, true, new UTTemperature(), TemperatureUnits.Kelvin);
            temperatureInput.Description = "** Would normally be hidden **";
            uncertaintyTemperatureInput = AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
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
            // Each lambda calls BlockCalculations afresh and takes one index, so reading all six
            // outputs runs the whole calculation six times. Indices 0 to 2 come from Fun_Comb_Unc
            // and indices 3 to 5 from the standard-density lines.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties() {
                Value = AddOutput("Outputs", "StdAbsDensity", "Absolute uncertainty in density", () => { return BlockCalculations()[2]; },true, new UTDensity(),DensityUnits.Kgperm3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsDensity", "Absolute uncertainty in density", () => { return BlockCalculations()[0]; }, true, new UTDensity(), DensityUnits.Kgperm3),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelDensity", "Relative uncertainty in density", () => { return BlockCalculations()[1]; }, true, new UTFactor(), FactorUnits.PerCent)
            });

            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties() {
                Value = AddOutput("Outputs", "StdAbsStdDensity", "Absolute uncertainty in density", () => { return BlockCalculations()[3]; }, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsStdDensity", "Absolute uncertainty in density", () => { return BlockCalculations()[4]; }, true, new UTStandardDensity(), StandardDensityUnits.Kgperm3),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelStdDensity", "Relative uncertainty in density", () => { return BlockCalculations()[5]; }, true, new UTFactor(), FactorUnits.PerCent)
            });
        }

		protected override void InitActivations()
		{
		}

        private double[] BlockCalculations()
        {
            // The method uncertainty becomes an absolute density uncertainty by scaling it by the
            // density, e.g. a factor of 0.01 on 50 kg/m3 gives 0.5 kg/m3.
            double ucinitial = (double)(uncertaintyInCalcInput.InputUnit) * (double)(densityInput.InputUnit);            
            // K, U and Senses line up by position: method, then pressure, then temperature. The
            // method term uses a √3 divisor. Adding a contribution means extending all three
            // arrays in the same order.
            double[] K = new double[] { Math.Sqrt(3), pressureKfactor, temperatureKfactor };
            double[] U = new double[] { ucinitial, (double)uncertaintyPressureInput.InputUnit, (double)uncertaintyTemperatureInput.InputUnit };

            // Sensitivities are evaluated at the current pressure, temperature and density, so
            // they change whenever those inputs change.
            double[] Senses = Fun_Sens_MD((double)pressureInput.InputUnit, (double)temperatureInput.InputUnit, (double)densityInput.InputUnit);

            double[] results = CommonFunctions.Fun_Comb_Unc(U, K, Senses, (double)densityInput.InputUnit, (double)kfactor.InputUnit);

            //Absolute std u in standard density
            double absstdstd = (double)(uncertaintyInCalcInput.InputUnit) * (double)(standardDensityInput.InputUnit) / Math.Sqrt(3.0);
            // Worked example: u = 0.01, ρb = 0.8 and k = 2 give absstdstd ≈ 0.004619, absexpstd ≈
            // 0.009238 and relexpstd ≈ 0.01155. The relative value reduces to k·u/√3 whatever ρb
            // is, except that ρb = 0 gives 0/0 = NaN.
            double absexpstd = ((double)(kfactor.InputUnit) * absstdstd);
            double relexpstd = absexpstd / (double)(standardDensityInput.InputUnit);

            // The order is fixed by the indices used in InitOutputs: expanded absolute, expanded
            // relative and standard absolute for density, then standard absolute, expanded
            // absolute and expanded relative for standard density.
            return new double[] { results[0], results[1], results[2], absstdstd, absexpstd, relexpstd };
        }

        /// <summary>
        /// Updates the input table.
        /// </summary>
        private void UpdateInputTable()
        {
            DataTable DT = CommonFunctions.CreateInputTableAndColumns();

            // This builds only an empty table with the common input columns; no rows are added.
            InputTables = new List<UncertaintyTable>()
            {
                new UncertaintyTable()
                {
                    Table = DT
                }
            };
        }

        /// <summary>
        /// Updates the output table.
        /// </summary>
        private void UpdateOutputTable()
        {
            // Outputs are read in the density input's own unit, so the values and uncertainties
            // appear in the unit the user entered.
            Enum densityUnit = densityInput.Units;
            string unitDesc = EnumHelper.GetDescription(densityUnit);

            DataTable DT = CommonFunctions.CreateOutputTableAndColumns();

            DataRow densityRow = DT.NewRow();

            // Cells are filled by index, so the order must match the columns from
            // CreateOutputTableAndColumns: symbol, name, value, standard uncertainty,
            // distribution, k, expanded absolute and expanded relative uncertainty.
            densityRow[0] = "ρl";
            densityRow[1] = "Density";
            densityRow[2] = String.Format("{0} {1}", (double)densityInput.InputUnit, unitDesc);
            densityRow[3] = String.Format("{0} {1}", GetOutput("StdAbsDensity").OutputUnit[densityUnit], unitDesc);
            densityRow[4] = "Normal";
            densityRow[5] = (double)kfactor.InputUnit;
            densityRow[6] = String.Format("{0} {1}", GetOutput("ExpAbsDensity").OutputUnit[densityUnit], unitDesc);
            densityRow[7] = GetOutput("ExpRelDensity").OutputUnit[FactorUnits.PerCent].ToString() + " %";

            DT.Rows.Add(densityRow);


            // The unit variables are reassigned because the standard density has its own unit
            // choice, which may differ from the flowing density's.
            densityUnit = standardDensityInput.Units;
            unitDesc = EnumHelper.GetDescription(densityUnit);

            DataRow stdDensityRow = DT.NewRow();

            stdDensityRow[0] = "ρb";
            stdDensityRow[1] = "Standard density";
            stdDensityRow[2] = String.Format("{0} {1}", (double)standardDensityInput.InputUnit, unitDesc);
            stdDensityRow[3] = String.Format("{0} {1}", GetOutput("StdAbsStdDensity").OutputUnit[densityUnit], unitDesc);
            stdDensityRow[4] = "Normal";
            stdDensityRow[5] = (double)kfactor.InputUnit;
            stdDensityRow[6] = String.Format("{0} {1}", GetOutput("ExpAbsStdDensity").OutputUnit[densityUnit], unitDesc);
            stdDensityRow[7] = GetOutput("ExpRelStdDensity").OutputUnit[FactorUnits.PerCent].ToString() + " %";

            DT.Rows.Add(stdDensityRow);

            // OutputTable is replaced wholesale, so each call reflects the current outputs rather
            // than appending rows.
            OutputTable = DT;
        }

        /// <summary>
        /// Function for sensitivities
        /// </summary>
        /// <param name="P">Pressure</param>
        /// <param name="T">Temperature</param>
        /// <param name="p">Density of gas under flow conditions</param>
        /// <returns></returns>
        public static double[] Fun_Sens_MD(double P,double T,double p)
        {
            // The method term has sensitivity 1 because it is already an absolute density
            // uncertainty. ρ/P and −ρ/T are the partial derivatives of a density proportional to
            // P/T. For example, ρ = 50, P = 5000 kPa and T = 300 K give 0.01 per kPa and about
            // −0.1667 per K. P or T of zero makes these infinite or NaN.
            double CorrK = 1;
            double CSP =p/ P;
            double CSTa = -p / T;
            
            return new double[] { CorrK, CSP, CSTa };
        }

        /// <summary>
        /// The property is write-only, and the new divisor takes effect at the next
        /// BlockCalculations call, since K is rebuilt on every call.
        /// </summary>
        public double PressureKFactor
        {
            set
            {
                this.pressureKfactor = value;
            }
        }

        public double TemperatureKFactor
        {
            set
            {
                this.temperatureKfactor = value;
            }
        }
    }
}
