/*
 * Estimates the line density of a dry gas by passing composition, relative density, pressure and
 * temperature to a C178 calculation, then estimates the uncertainty of that density by perturbing
 * the inputs. InputValues collects values and uncertainties into parallel seven-slot arrays for
 * the selected method. BlockCalculations gets a sensitivity for each slot from central differences
 * in Fun_sens_NX19 and combines them with the uncertainties, and the outputs read their values
 * from that result. UpdateInputTable repeats the same steps to list each contribution, and
 * UpdateOutputTable formats the outputs. A single C178 instance is reconfigured on every density
 * evaluation.
 */
using System;
using System.Data;
using System.Linq;

using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Calculate the line density of a dry gas
    /// </summary>
    public class BL015 : UncertaintyCalculation
    {
		public const string CalcTitle = "Calculated Density (NX-19)";
		public const int CalcRevision = 1;
		public const string CalcLastModified = "06/01/2017";

		/// <summary>
		/// Hold the Input objects returned by AddInput for these parameters; the calculations below
		/// look inputs up by name through GetInput.
		/// </summary>
		private Input pressureInput, temperatureInput, uncertaintyTemperatureInput, uncertaintyPressureInput, UncertaintyEquationOfState;
		/// <summary>
		/// Used both as the divisor that turns every input uncertainty into a standard uncertainty
		/// and as the coverage factor passed to the combination and shown in the output table.
		/// </summary>
		private const double KFACTOR = 2.0;

        /// <summary>
        /// Base call of calculation
        /// </summary>
        public BL015()
        {
            UncertaintyRef = "BL-015";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsed with the en-GB culture so the day/month order of the constant does not depend
            // on the culture of the machine.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false)); 

            // The delegates are registered before the two tables are built once here. C178's field
            // initializer has already run by this point, so the density can be evaluated.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;
            UpdateInputTable();
            UpdateOutputTable();
        }

		/// <summary>
		/// Shared by every density evaluation. Each call to CalculateLineDensity overwrites its
		/// method and inputs before reading the result.
		/// </summary>
		C178 c178 = new C178(); // PELREVO call


		/// <summary>
		/// Create a radio button group with values
		/// </summary>
		protected override void InitOptionGroups()
        {
            // The option Ids M1, M3 and M4 are later passed to C178 by Id, so they must match the
            // options that C178 defines. M1 is selected initially.
            OptionGroup methodGroup = AddOptionGroup(OptionGroupType.RadioButtons, "Method", "Method", true);
            methodGroup.AddNamedOption("M1", "Specific gravity method", true);
            methodGroup.AddNamedOption("M3", "Methane-gravity method", false);
            methodGroup.AddNamedOption("M4", "Heating value method", false);
        }

        /// <summary>
        /// Create input parameters
        /// </summary>
        protected override void InitInputs()
        {
			// Entered as a percentage of the density. InputValues multiplies it by the computed
			// density to get an absolute uncertainty for slot 6.
			UncertaintyEquationOfState = AddInput("Coverage Factor", "U_EOSpc", "Uncertainty in equation of state", .3,
				true, new UTFactor(), FactorUnits.PerCent);
			AddInput("Coverage Factor", "Tb", "Base temperature", 15.0,
				true, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("Coverage Factor", "Pb", "Base pressure", 1.01325,
				true, new UTPressureU(), PressureUUnits.bar);
			AddInput("Coverage Factor", "Xn", "Nitrogen", 0.9,
				true, new UTFactor(), FactorUnits.PerCent);
			AddInput("Coverage Factor", "U_Xn", "Uncertainty in nitrogen", 0.04,
				true, new UTFactor(), FactorUnits.PerCent);
			AddInput("Coverage Factor", "Xc", "Carbon dioxide", 0.9,
				true, new UTFactor(), FactorUnits.PerCent);
			AddInput("Coverage Factor", "U_Xc", "Uncertainty in carbon dioxide", 0.04,
				true, new UTFactor(), FactorUnits.PerCent);
			AddInput("Coverage Factor", "Xm", "Methane", 90,
				false, new UTFactor(), FactorUnits.PerCent);
			AddInput("Coverage Factor", "U_Xm", "Uncertainty in methane", 0.9,
				false, new UTFactor(), FactorUnits.PerCent);
			pressureInput = AddInput("Inputs", "P", "Pressure", 0.0,
				false, new UTPressureU(), PressureUUnits.bar);
			temperatureInput = AddInput("Inputs", "T", "Temperature", 0.0,
				false, new UTTemperature(), TemperatureUnits.Celcius);
			AddInput("Inputs", "RD", "Relative density", 0.0,
				false, new UTScalar(), ScalarUnits.Scalar);
			uncertaintyPressureInput = AddInput("Inputs", "UPress", "Uncertainty in pressure", 0.0,
				false, new UTPressureU(), PressureUUnits.bar);
			uncertaintyTemperatureInput = AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0.0,
				false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Kelvin);
			AddInput("Inputs", "U_RD", "Uncertainty in relative density", 0.0,
				false, new UTScalar(), ScalarUnits.Scalar);
			AddInput("Coverage Factor", "pAir", "Density of Air", 1.225,
				false, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
			AddInput("Coverage Factor", "CV", "Calorific value", 38.6,
				false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
			AddInput("Coverage Factor", "U_CV", "Uncertainty in calorific value", 0.04,
				false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
		}

		protected override void InitConstants()
		{

		}

		protected override void InitIntermediates()
		{

		}

		/// <summary>
		/// Create the output values
		/// </summary>
		protected override void InitOutputs()
		{
			_outputValuesWithUncertainties.Add(
				new OutputValuesWithUncertainties
				{
					Value = AddOutput("Outputs", "LineDensity", "Line density", () =>
					{
						// Slot 3 of InputValues holds the density computed from the unperturbed
						// inputs.
						return InputValues()[3][0];
					}, true,
					new UTDensity(), DensityUnits.Kgperm3),

					AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsDensity", "Absolute uncertainty in density (Standard)", () =>
					{
						// Each output lambda calls BlockCalculations on its own, so every output
						// re-runs the full density and sensitivity evaluation. Index 2 is read as
						// the standard absolute uncertainty, and indices 0 and 1 below as the
						// expanded absolute and relative ones.
						return BlockCalculations()[2];
					}, true,
					new UTDensity(), DensityUnits.Kgperm3),

					AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsDensity", "Absolute uncertainty in density (Expanded)", () =>
					{
						return BlockCalculations()[0];
					}, true,
					new UTDensity(), DensityUnits.Kgperm3),

					RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelDensity", "Relative uncertainty in density (Expanded)", () =>
					{
						return BlockCalculations()[1];
					}, true,
					new UTFactor(), FactorUnits.PerCent)
				});
		}

		/// <summary>
		/// Create the activation rules
		/// </summary>
		protected override void InitActivations()
		{
			// Only the methane value and its uncertainty are tied to method M3 here.
			var m3 = GetOptionGroup("Method").GetOption("M3");
			m3.Activates(GetInput("Xm"));
			m3.Activates(GetInput("U_Xm"));
		}

		/// <summary>
		/// Configure the C178 calculation with the inputs and return the line density.
		/// </summary>
		private double CalculateLineDensity(double[] inp)
        {
			// Depends on the slot order set by InputValues: 0 Xc, 1 Xn, 2 methane or CV, 3 RD, 4
			// P, 5 T. Slot 6 is never sent to C178.
			ConfigureC178(c178, inp);
			return (double)c178.GetOutput("RHOf").OutputUnit;
		}

		/// <summary>
		/// Configur c178 calculation.
		/// </summary>
		private void ConfigureC178(C178 c178Calculation, double[] inp)
		{
			// Called before any value is assigned, so every value set below follows the unit
			// switch.
			c178Calculation.AllInputsToSiUnit();
			// Finds the selected radio option. If none is selected, selectedMethod is null and the
			// next line throws.
			var selectedMethod = GetOptionGroup("Method").Options.Where(x => x.BoolValue).FirstOrDefault();
			c178Calculation.GetOptionGroup("Method").GetOption(selectedMethod.Id).Value = true;
			c178Calculation.GetInput("Tb").Value = (double)GetInput("Tb").InputUnit;
			c178Calculation.GetInput("Pb").Value = (double)GetInput("Pb").InputUnit;
			c178Calculation.GetInput("RHOa").Value = (double)GetInput("pAir").InputUnit;
			c178Calculation.GetInput("Xc").Value = inp[0];
			c178Calculation.GetInput("Xn").Value = inp[1];
			c178Calculation.GetInput("Xm").Value = inp[2];
			// Slot 2 goes to both Xm and CV because it holds methane under M3 and calorific value
			// under M4. Under M1 it is 0.
			c178Calculation.GetInput("CV").Value = inp[2];
			c178Calculation.GetInput("G").Value = inp[3];
			c178Calculation.GetInput("p").Value = inp[4];
			c178Calculation.GetInput("T").Value = inp[5];
		}

		/// <summary>
		/// Combine sensitivities and uncertainties into the uncertainties of the result
		/// </summary>
		private double[] BlockCalculations()
        {
			double[][] inputsArrArr = InputValues();
			double[] inputs = inputsArrArr[0];
			// Despite its name, this is the uncertainty array (pdInp from InputValues); slot 0
			// holds the values.
			double[] Munc = inputsArrArr[1];
			double[] pdDiv = inputsArrArr[2];
			double pdResult = inputsArrArr[3][0];
			double[] uequationOfState = inputsArrArr[4];
			// Slot 6 has no uncertainty from InputValues; the absolute equation-of-state
			// uncertainty goes there.
			Munc[6] = uequationOfState[0];
			// Fun_sens_NX19 perturbs the values array in place, so inputs is restored slot by slot
			// as it runs.
			double[] munc = Fun_sens_NX19(inputs, Munc, pdDiv);
			// Slot 6 does not feed C178, so its finite difference is 0. The sensitivity is set to
			// 1 because that uncertainty is already in density units.
			munc[6] = 1;

			return CommonFunctions.Fun_Comb_Unc(Munc, pdDiv, munc, pdResult, KFACTOR);
		}

        /// <summary>
        /// Convert the inputs to a suitable format for calling external calculation API
        /// </summary>
        /// <returns></returns>
        private double[][] InputValues()
        {
			double pUcarbond = (double)GetInput("U_Xc").InputUnit; //uncertainty carbon dioxide
			double pUnitrogen = (double)GetInput("U_Xn").InputUnit; //uncertainty nitrogen
			double pUrd = (double)GetInput("U_RD").InputUnit; //uncertainty relativede
			double pUpress = (double)GetInput("UPress").InputUnit; //uncertainty pressure
			double pUtemp = (double)GetInput("UTemp").InputUnit; //uncertainty temperature
			double pP = (double)GetInput("P").InputUnit; //pressure
			double pT = (double)GetInput("T").InputUnit; //temperature
			double pg = (double)GetInput("RD").InputUnit; //relative density
			double pm1 = (double)GetInput("Xc").InputUnit;
			double pm2 = (double)GetInput("Xn").InputUnit;
			double[] pdInp = null;
			double[] Munc = null;

			var methodGroup = GetOptionGroup("Method");
			if (methodGroup.GetOption("M1").BoolValue)
			{ 
				// Under M1 the uncertainty in slot 2 is 0, so the sensitivity loop skips it and
				// C178 receives 0 there.
				pdInp = new double[7] { pUcarbond, pUnitrogen, 0, pUrd, pUpress, pUtemp, 0 };
				Munc = new double[7] { pm1, pm2, 0, pg, pP, pT, 0 };
			}			
			else if (methodGroup.GetOption("M3").BoolValue)
			{ 
				double pUm3 = (double)GetInput("U_Xm").InputUnit;
				double pm3 = (double)GetInput("Xm").InputUnit;
				pdInp = new double[7] { pUcarbond, pUnitrogen, pUm3, pUrd, pUpress, pUtemp, 0 };
				Munc = new double[7] { pm1, pm2, pm3, pg, pP, pT, 0 };
			}
			else
			{						
				double pUcv = (double)GetInput("U_CV").InputUnit;
				double pcv = (double)GetInput("CV").InputUnit;
				pdInp = new double[7] { pUcarbond, pUnitrogen, pUcv, pUrd, pUpress, pUtemp, 0 };
				Munc = new double[7] { pm1, pm2, pcv, pg, pP, pT, 0 };
			}

			// Every uncertainty is taken as expanded at k = 2, so its standard uncertainty is half
			// the entered value.
			double[] pdDiv = new double[7] { KFACTOR, KFACTOR, KFACTOR, KFACTOR, KFACTOR, KFACTOR, KFACTOR };
			// Computed from the unperturbed values. This is the line density output and the base
			// for the equation-of-state uncertainty.
			double pdResult = CalculateLineDensity(Munc);
			double uequationOfState = (double)GetInput("U_EOSpc").InputUnit * pdResult;
			// Layout: [0] values, [1] uncertainties, [2] divisors, [3] single density, [4] single
			// absolute equation-of-state uncertainty.
			return new double[5][] { Munc, pdInp, pdDiv, new double[1] { pdResult }, new double[] { uequationOfState } };
		}

		/// <summary>
		/// Central difference per slot: u = uncertainty/divisor, then density is evaluated at
		/// value−u and value+u. For example, uncertainty 0.04 gives u = 0.02, and densities 49.99
		/// and 50.01 give (50.01−49.99)/0.04 = 0.5. Slots with zero uncertainty keep sensitivity 0
		/// and are not evaluated.
		/// </summary>
		private double[] Fun_sens_NX19(double[] Inp, double[] munc, double[] pdDiv)
        {
			int nr_of_inputs = Inp.Length;
			// This is the caller's array, not a copy, so every perturbation is written into it.
			double[] Inputs = Inp;
			double[] MU = munc;
			double[] U = new double[nr_of_inputs];
			double[] newup = new double[nr_of_inputs];
			double[] newdown = new double[nr_of_inputs];
			double[] GCVP = new double[nr_of_inputs];
			double[] GCVN = new double[nr_of_inputs];
			double[] sens = new double[nr_of_inputs];
			for (int i = 0; i < nr_of_inputs; i++)
			{
				sens[i] = 0;
				if (MU[i] != 0)
				{
					U[i] = MU[i] / pdDiv[i];
					newup[i] = Inputs[i] + U[i];
					newdown[i] = Inputs[i] - U[i];
					// The lower value is evaluated first, then the upper. Both are evaluated with
					// all other slots at their original values.
					Inputs[i] = newdown[i];
					GCVN[i] = CalculateLineDensity(Inputs);
					Inputs[i] = newup[i];
					GCVP[i] = CalculateLineDensity(Inputs);
					sens[i] = (GCVP[i] - GCVN[i]) / (2 * U[i]);
				};
				// Restores the slot from value+u back to its original value. When the uncertainty
				// is 0, U[i] stays 0 and nothing changes.
				Inputs[i] = Inputs[i] - U[i];
			};
			return sens;
		}
		/// <summary>
		/// Update uncertainty inputs
		/// </summary>
		private void UpdateInputTable()
        {
			DataTable table = CommonFunctions.CreateInputTableAndColumns();

			double sumRss = 0;
			// The unit suffixes are only text labels; the numbers written beside them are not
			// converted.
			string densityUnit = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
			string pressureUnit = " " + EnumHelper.GetDescription(PressureUUnits.kPa);
			string temperatureUnit = " " + EnumHelper.GetDescription(TemperatureUnits.Kelvin);
			string calorificValueUnit = " " + EnumHelper.GetDescription(EnergyPerStandardVolumeUnits.MJperm3);

			// Block calculation.

			double[][] inputsArrArr = InputValues();
			double[] input = inputsArrArr[0];
			double[] Munc = inputsArrArr[1];
			double[] pdDiv = inputsArrArr[2];
			double[] uequationOfState = inputsArrArr[4];
			Munc[6] = uequationOfState[0];
			double[] munc = Fun_sens_NX19(input, Munc, pdDiv);
			munc[6] = 1;

			DataRow row = table.NewRow();
			row[0] = "U(Xc)";
			row[1] = "Carbon dioxide";
			row[2] = Munc[0];
			row[3] = "Normal";
			row[4] = pdDiv[0];
			row[5] = Munc[0] / pdDiv[0];
			// Column 6 is the sensitivity and column 7 is the contribution u·c; its square is
			// added to sumRss.
			row[6] = munc[0];
			row[7] = (Munc[0] / pdDiv[0] * munc[0]).ToString() + densityUnit;
			table.Rows.Add(row);
			sumRss += Math.Pow(Munc[0] / pdDiv[0] * munc[0], 2);

			row = table.NewRow();
			row[0] = "U(Xn)";
			row[1] = "Nitrogen";
			row[2] = Munc[1];
			row[3] = "Normal";
			row[4] = pdDiv[1];
			row[5] = Munc[1] / pdDiv[1];
			row[6] = munc[1];
			row[7] = (Munc[1] / pdDiv[1] * munc[1]).ToString() + densityUnit;
			table.Rows.Add(row);
			sumRss += Math.Pow(Munc[1] / pdDiv[1] * munc[1], 2);

			var methodGroup = GetOptionGroup("Method");
			// Only one of the methane or calorific-value rows is added, matching what slot 2 holds
			// for the selected method. Under M1 neither row appears.
			if (methodGroup.GetOption("M3").BoolValue)
			{ 
				row = table.NewRow();
				row[0] = "U(Xm)";
				row[1] = "Methane";
				row[2] = Munc[2];
				row[3] = "Normal";
				row[4] = pdDiv[2];
				row[5] = Munc[2] / pdDiv[2];
				row[6] = munc[2];
				row[7] = (Munc[2] / pdDiv[2] * munc[2]).ToString() + densityUnit;
				table.Rows.Add(row);
				sumRss += Math.Pow(Munc[2] / pdDiv[2] * munc[2], 2);
			}			
			if (methodGroup.GetOption("M4").BoolValue)
			{
				row = table.NewRow();
				row[0] = "U(CV)";
				row[1] = "Calorific value";
				row[2] = Munc[2].ToString() + calorificValueUnit;
				row[3] = "Normal";
				row[4] = pdDiv[2];
				row[5] = (Munc[2] / pdDiv[2]).ToString() + calorificValueUnit;
				row[6] = munc[2];
				row[7] = (Munc[2] / pdDiv[2] * munc[2]).ToString() + densityUnit;
				table.Rows.Add(row);
				sumRss += Math.Pow(Munc[2] / pdDiv[2] * munc[2], 2);
			}

			row = table.NewRow();
			row[0] = "U(RD)";
			row[1] = "Relative density";
			row[2] = Munc[3];
			row[3] = "Normal";
			row[4] = pdDiv[3];
			row[5] = Munc[3] / pdDiv[3];
			row[6] = munc[3];
			row[7] = (Munc[3] / pdDiv[3] * munc[3]).ToString() + densityUnit;
			table.Rows.Add(row);
			sumRss += Math.Pow(Munc[3] / pdDiv[3] * munc[3], 2);

			row = table.NewRow();
			row[0] = "U(press)";
			row[1] = "Pressure";
			row[2] = Munc[4].ToString() + pressureUnit;
			row[3] = "Normal";
			row[4] = pdDiv[4];
			row[5] = (Munc[4] / pdDiv[4]).ToString() + pressureUnit;
			row[6] = munc[4];
			row[7] = (Munc[4] / pdDiv[4] * munc[4]).ToString() + densityUnit;
			table.Rows.Add(row);
			sumRss += Math.Pow(Munc[4] / pdDiv[4] * munc[4], 2);

			row = table.NewRow();
			row[0] = "U(temp)";
			row[1] = "Temperature";
			row[2] = Munc[5].ToString() + temperatureUnit;
			row[3] = "Normal";
			row[4] = pdDiv[5];
			row[5] = (Munc[5] / pdDiv[5]).ToString() + temperatureUnit;
			row[6] = munc[5];
			row[7] = (Munc[5] / pdDiv[5] * munc[5]).ToString() + densityUnit;
			table.Rows.Add(row);
			sumRss += Math.Pow(Munc[5] / pdDiv[5] * munc[5], 2);

			row = table.NewRow();
			row[0] = "U(EOS)";
			row[1] = "Equation of state";
			// Shows the absolute equation-of-state uncertainty with sensitivity 1, so its
			// contribution is half of it.
			row[2] = Munc[6] + densityUnit;
			row[3] = "Normal";
			row[4] = pdDiv[6];
			row[5] = (Munc[6] / pdDiv[6]) + densityUnit;
			row[6] = munc[6];
			row[7] = (Munc[6] / pdDiv[6] * munc[6]).ToString() + densityUnit;
			table.Rows.Add(row);
			sumRss += Math.Pow(Munc[6] / pdDiv[6] * munc[6], 2);

			// Empty row that separates the contributions from the total.
			row = table.NewRow();
			table.Rows.Add(row);

			row = table.NewRow();
			row[6] = "√Σ(ci·ui)²";
			// Root-sum-square of the listed contributions, i.e. the combined standard uncertainty
			// before the coverage factor.
			row[7] = Math.Sqrt(sumRss);
			table.Rows.Add(row);

			// Replaces any earlier tables with a list holding only this one.
			InputTables = new System.Collections.Generic.List<UncertaintyTable>() { new UncertaintyTable { Table = table } };
		}

		/// <summary>
		/// Update uncertainty outputs
		/// </summary>
		private void UpdateOutputTable()
        {
			// Each output is read through the unit indexer in kg/m3, so the table is independent
			// of the unit chosen for display.
			Enum densityEnum = DensityUnits.Kgperm3;
			string densityString = EnumHelper.GetDescription(densityEnum);

			DataTable table = CommonFunctions.CreateOutputTableAndColumns();
			DataRow row = table.NewRow();
			row[0] = "ρ";
			row[1] = "Line density";
			row[2] = string.Format("{0} {1}",
				GetOutput("LineDensity").OutputUnit[densityEnum],
				densityString);
			row[3] = string.Format("{0} {1}",
				GetOutput("StdAbsDensity").OutputUnit[densityEnum],
				densityString);
			row[4] = "Normal";
			row[5] = KFACTOR;
			row[6] = string.Format("{0} {1}",
				GetOutput("ExpAbsDensity").OutputUnit[densityEnum], 
				densityString);
			// The relative expanded uncertainty is read in percent and given a literal % suffix.
			row[7] = GetOutput("ExpRelDensity").OutputUnit[FactorUnits.PerCent].ToString() + " %";

			table.Rows.Add(row);
			OutputTable = table;
		}		
	}
}
