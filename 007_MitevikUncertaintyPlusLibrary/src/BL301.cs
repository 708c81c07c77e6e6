/*
 * Computes orifice-meter mass, standard-volume and energy flow rates with their uncertainty
 * budgets. It takes either the ISO 5167 path through c280 or an AGA 3 path through c266 (1992) or
 * c285 (any other version). Each single-meter output lambda calls BlockCalculations, which copies
 * this block's options and inputs into the chosen child calculation, reads back geometry,
 * discharge and flow values, and combines per-source uncertainties with sensitivity coefficients:
 * first for qm, then for qs built from qm, then for qe built from qs or qm. BlockCalculations also
 * leaves the qm uncertainty, divisor and sensitivity arrays in fields, and
 * MultipleMeterCalculation reuses them to scale the mass result to several parallel meters with
 * correlation coefficients. UpdateInputTable and UpdateOutputTable turn the same arrays and
 * outputs into budget and summary tables.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using Mitevik.UncertaintyPlus.Model;
using System.Linq;

namespace Mitevik.UncertaintyPlus.Library
{
	/// <summary>
	///	Flow rate 
	/// </summary>
	/// <CalculationType>BL301</CalculationType>
	/// <Revision>1</Revision>
	/// <Standard>ISO 5167-1:2003 HGV AGA3-1992/AGA3-2012 for natural gas</Standard>
	/// <Base Calc>
	///  Calculates the mass, standard volume and energy flow rates of a fluid flowing
	///	 through a pipe in which a flow metre is installed
	/// </Base Calc>
	public class BL301 : UncertaintyCalculation
	{
	#region Calculation meta data
		public const string CalcTitle = "Flow Rate";
		public const int CalcRevision = 1;
		public const string CalcLastModified = "23/06/2015";
	#endregion
		/// <summary>
		/// Child calculations held for the life of this block. ConfigureC280 or
		/// ConfigureC266AndC285 overwrites their options and inputs on every BlockCalculations
		/// call, before any intermediate or output is read from them.
		/// </summary>
		C266 c266 = new C266();
		C280 c280 = new C280();
		C285 c285 = new C285();

		#region Option groups
		/// <summary>
		/// iso5167Option decides the ISO or AGA branch in BlockCalculations, and aga31992Option
		/// decides between c266 and c285 inside the AGA branch.
		/// </summary>
		Option iso5167Option;
		Option aga31992Option;
		Option aga32012Option;

		#endregion

		#region Inputs
		Input kfactor;
		Input pressureInput;
		Input diffPressureInput;
		Input temperatureInput;
		Input densityInput;
		Input standardDensityInput;
		Input uncertaintyPressureInput;
		Input uncertaintyDiffPressureInput;
		Input uncertaintyTemperatureInput;
		Input uncertaintyDensityInput;
		Input uncertaintyStandardDensityInput;
		Input uncertaintyRelativeStandardDensityInput;
		#endregion

		#region Outputs
		#endregion

		#region Defined Block calculations
		/// <summary>
		/// The AGA choice of the "Standard" group; its only use is activating the AGA3Version
		/// group. BlockCalculations treats anything that is not ISO 5167 as AGA.
		/// </summary>
		Option agaOption;
		/// <summary>
		/// Index-aligned arrays for each flow: m_unc_ holds expanded input uncertainties, PD_Div_
		/// their coverage divisors and c_ their sensitivity coefficients. BlockCalculations
		/// rebuilds them on every call, and MultipleMeterCalculation reads the qm trio, so
		/// BlockCalculations must have run first.
		/// </summary>
		private double[] m_unc_qm = null;
		private double[] PD_Div_qm = null;
		private double[] c_qm = null;
		private double[] m_unc_qs = null;
		private double[] PD_Div_qs = null;
		private double[] c_qs = null;
		private double[] m_unc_qe = null;
		private double[] PD_Div_qe = null;
		private double[] c_qe = null;
		/// <summary>
		/// Divisor applied to the standard-density uncertainty in the qs budget, so that
		/// uncertainty is always treated as expanded with k = 2, whatever the coverage factor input
		/// says.
		/// </summary>
		private double stdDensityKfactor = 2;
		/// <summary>
		/// Divisor applied to the calorific-value uncertainty in the qe budget, fixed at 2 in the
		/// same way as stdDensityKfactor.
		/// </summary>
		private double calorifcKfactor = 2;
		/// <summary>
		/// Standard version code (0, 1 or 2), passed to Fun_U_Cd, Fun_U_e and Fun_dia. Only
		/// ConfigureC280 assigns it, so in the AGA branch it keeps its last ISO value, or 0 if no
		/// ISO run has happened.
		/// </summary>
		private int o_std;
		#endregion

		/// <summary>
		/// Represents a Calculation for BL301, 
		/// construct initial setup and test the calculation.
		/// </summary>
		public BL301()
		{
			// Meta information for Calculation
			this.UncertaintyRef = "BL-301";
			this.Title = CalcTitle;
			this.Revision = CalcRevision;
			// The constant is parsed with the en-GB culture, so it is read day-first whatever the
			// machine's regional settings are.
			this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));            

            #region Table Accessor Functions
            // Stored as delegates so the tables can be rebuilt from the current state later. The
            // two direct calls below build them once at construction.
            UpdateInputTablesMethod = UpdateInputTable;
			UpdateOutputTableMetod = UpdateOutputTable;
            #endregion
            // UpdateInputTable runs BlockCalculations first, so these calls also fill the
            // m_unc/PD_Div/c fields and configure the child calculations before UpdateOutputTable
            // reads the outputs.
            UpdateInputTable();
			UpdateOutputTable();
			// Runs only after the tables have been built once.
			c266.AllInputsToSiUnit();
			c280.AllInputsToSiUnit();
			c285.AllInputsToSiUnit();
		}

		// -------------------------------------------------------------------------------
		#region Inputs, constants and outputs
		protected override void InitOptionGroups()
		{
			OptionGroup group;

			// The option created true (ISO 5167) sets iso5167Option. Its BoolValue is the first
			// branch in BlockCalculations, and the other choice routes to c266 or c285.
			group = AddOptionGroup(OptionGroupType.Radio, "Standard", "Reference", true);
			iso5167Option = group.AddOption("5167", true, true, "ISO 5167");
			agaOption = group.AddOption("AGA", false, true, "AGA 3");
			

			// When AGA is chosen, "92" keeps c266 as the source of values and sets Fun_U_e's
			// version to 0. "12" switches to c285 and version 1.
			group = AddOptionGroup(OptionGroupType.Radio, "AGA3Version", "Version");
			aga31992Option = group.AddOption("92", true, true, "1992");
			aga32012Option = group.AddOption("12", false, true, "2012");

			// ConfigureC280 maps 91, 98 and 03 to o_std 0, 1 and 2 and to c280's matching
			// o_StdOptnGp option. "03" together with the P3 temperature option also selects c280's
			// IsenthaOptn and JT CalcOptn.
			group = AddOptionGroup(OptionGroupType.Radio, "5167Standard", "Version");
			group.AddOption("91", false, true, "1991");
			group.AddOption("98", false, true, "1998");
			group.AddOption("03", true, true, "2003");

			// Decides whether qe is built from qs and the volumetric CV or from qm and the mass
			// CV. BlockCalculations, MultipleMeterCalculation, UpdateInputTable and both Configure
			// methods all branch on "Vol".
			group = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value", true);
			group.AddOption("Vol", true, true, "Volume based");
			group.AddOption("Mass", false, true, "Mass based");

			// Passed only to c280. ConfigureC280 tests Flange, then DD2, and maps anything else to
			// CornerOptn.
			group = AddOptionGroup(OptionGroupType.Radio, "Tapp", "Tapping type");
			group.AddOption("Flange", true, true, "Flange");
			group.AddOption("DD2", false, true, "D/D2");
			group.AddOption("Corner", false, true, "Corner");

			// P1 selects c280's upstream temperature option and anything else the downstream one.
			// The same temperature value is copied to both T1Input and T3Input either way.
			group = AddOptionGroup(OptionGroupType.Radio, "Temperature");
			group.AddOption("P1", false, true, "Upstream (P1)");
			group.AddOption("P3", true, true, "Downstream (P3)");

			// ParallelStreams switches the mass budget table to the layout with a
			// correlation-coefficient column and activates the CorrelationCoeff group.
			group = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty");
			group.AddNamedOption("SingleStream", "Single stream", true, true);
			group.AddNamedOption("ParallelStreams", "Parallel streams", false, true);

			// UserEntered makes MRC return the eight coefficient inputs instead of its built-in
			// defaults.
			group = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Correlation Coefficient");
			group.AddNamedOption("Default", "Default", true, true);
			group.AddNamedOption("UserEntered", "User entered", false, true);

			// UncLimit (the default) lets CommonFunctions.Fun_dia derive the pipe diameter
			// uncertainty. UserEntered takes PipeUncDia directly.
			group = AddOptionGroup(OptionGroupType.Radio, "PipeDiameterUnc", "Pipe diameter uncertainty", true);
			group.AddOption("UserEntered", false, true, "User entered");
			group.AddOption("UncLimit", true, true, "Standard default");

			// Same rule as the pipe group, for the orifice: UserEntered reads PipeUncOrificeDia,
			// and otherwise element 0 of Fun_dia is used.
			group = AddOptionGroup(OptionGroupType.Radio, "OrificeDiameterUnc", "Orifice diameter uncertainty", true);
			group.AddOption("UserEntered", false, true, "User entered");
			group.AddOption("UncLimit", true, true, "Standard default");

			// BS1042 adds the drain-hole term k to Df in BlockCalculations and selects c280's
			// BS1042Optn. None leaves k at 0.
			group = AddOptionGroup(OptionGroupType.Radio, "Drain", "Drain hole");
			group.AddOption("None", true, true, "None");
			group.AddOption("BS1042", false, true, "BS 1042");
		}

		protected override void InitInputs()
		{
			// With the defaults, beta = 180/300 = 0.6, which is the value traced in
			// Fun_Sens_Qm_5167.
			AddInput("Pipe data", "PipeDia", "Pipe diameter (D)", 300, true, new UTLength(), LengthUnits.mm);
			AddInput("Pipe data", "PipeTempCo", "Pipe temperature coefficient", 11e-6, true,
				new UTPerTemperature(), PerTemperatureUnits.Kelvin);
			AddInput("Pipe data", "PipeCalTemp", "Pipe calibration temperature", 20, true,
				new UTTemperature(), TemperatureUnits.Celcius);
			// Read only when PipeDiameterUnc is UserEntered, which is also the only state in which
			// InitActivations activates it.
			AddInput("Pipe data", "PipeUncDia", "Uncertainty in measured pipe diameter", 1, false,
				new UTLength(), LengthUnits.mm);

			AddInput("Orifice data", "OrificeDia", "Orifice diameter (d)", 180, true,
				new UTLength(), LengthUnits.mm);
			AddInput("Orifice data", "OrificeTempCo", "Orifice temperature coefficient", 16e-6, true,
				new UTPerTemperature(), PerTemperatureUnits.Kelvin);
			AddInput("Orifice data", "OrificeCalTemp", "Orifice calibration temperature", 20, true,
				new UTTemperature(), TemperatureUnits.Celcius);
			// Enters the uncertainty only through the BS1042 drain term. It is still copied into
			// c280's drInput on every ISO run, whatever the Drain option is.
			AddInput("Orifice data", "DrainHole", "Drain hole diameter", 2, false,
				new UTLength(), LengthUnits.mm);
			AddInput("Orifice data", "PipeUncOrificeDia", "Uncertainty in measured orifice diameter", 0.1, false,
				new UTLength(), LengthUnits.mm);

			// Copied into the child calculations only. No uncertainty term is built from viscosity
			// here.
			AddInput("Process data", "Viscosity", "Dynamic viscosity", 12e-3, true,
				new UTViscosity(), ViscosityUnits.cP);
			// Passed to the children and used as k in Fun_U_e, where the 2003 ISO case divides its
			// factor by it, so a zero exponent would give an infinite result.
			AddInput("Process data", "IsentEx", "Isentropic exponent", 1.3, true,
				new UTScalar());

			// Both are multiplied by qm in BlockCalculations to give absolute drift and
			// computation uncertainties in qm's units. Their sensitivities are therefore 1.
			AddInput("Uncertainty parameters", "Drift", 0.1, true, new UTFactor(), FactorUnits.PerCent);
			AddInput("Uncertainty parameters", "Computation", 0.01, true, new UTFactor(), FactorUnits.PerCent);

			// Summed with the other two additional percentages and the drain term into Df, which
			// is passed to Fun_U_Cd.
			AddInput("Additional discharge coefficient uncertainty", "StrLengths", "Straight lengths", 0, true,
				new UTFactor(), FactorUnits.PerCent);

			AddInput("Additional discharge coefficient uncertainty", "PipeCircle", "Pipe circularity", 0, true,
				new UTFactor(), FactorUnits.PerCent);
			AddInput("Additional discharge coefficient uncertainty", "Alignment", "Pipe/orifice alignment", 0,
				true, new UTFactor(), FactorUnits.PerCent);

			// Multiplies the single-meter mass flow in MultipleMeterCalculation and weights each
			// term in Multi_Met.
			AddInput("Inputs", "NM", "Number of parallel meter", 2, false, new UTScalar());

			// These defaults equal the fixed array in MRC (1, 1, 0, 0, 0, 1, 0.5, 0 in MRC index
			// order). Switching CorrelationCoeff to UserEntered without editing them gives the
			// same numbers.
			AddInput("Multiple run correlation coefficients", "UdisCoeff", "Discharge coefficient", 1, false,
				new UTScalar());
			AddInput("Multiple run correlation coefficients", "Uexpans", "Expansibility factor", 1, false,
				new UTScalar());
			AddInput("Multiple run correlation coefficients", "UorificeTD", "Orifice throat diameter", 0, false,
				new UTScalar());
			AddInput("Multiple run correlation coefficients", "Udiameter", "Pipe diameter", 0, false, new UTScalar());
			AddInput("Multiple run correlation coefficients", "Upressure", "Differential pressure", 0, false,
				new UTScalar());
			AddInput("Multiple run correlation coefficients", "Udensity", "Density", 1, false, new UTScalar());
			AddInput("Multiple run correlation coefficients", "Udrift", "Drift", 0.5, false, new UTScalar());
			AddInput("Multiple run correlation coefficients", "Ucomp", "Computation", 0, false, new UTScalar());
            // Inputs from other pages

            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar());
			// kfactor is passed to Fun_Comb_Unc for every flow, and it is also the divisor applied
			// to the expanded qm uncertainty when that feeds the qs budget. The multiple-meter
			// path uses a fixed 2 instead.
			kfactor.Description = "** Will come from Input/Output block **";

            // Line pressure is P in Fun_U_e, where it divides ΔP, and it is copied into every
            // child calculation.
            pressureInput = AddInput("Inputs", "Pressure", 0, false, new UTPressureU(), PressureUUnits.bar);
			pressureInput.Description = "** Will come from Pressure **";

            // ΔP feeds the qm sensitivity qm/(2ΔP) and Fun_U_e. It is declared in mbar, which is
            // why the budget tables convert its sensitivity to a per-mbar value.
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 0, false,
				new UTPressureU(), PressureUUnits.mbar);
			diffPressureInput.Description = "** Will come from DP block **";

            temperatureInput = AddInput("Inputs", "Temperature", 0, false, new UTTemperature(),
				TemperatureUnits.Celcius);
			temperatureInput.Description = "** Will come from Temperature block **";

            // Density ρ gives the sensitivity qm/(2ρ) and is copied into each child as its density
            // input.
            densityInput = AddInput("Inputs", "Density", 0, false, new UTDensity());
			densityInput.Description = "** Will come from Density block **";

            // Standard density divides qm in Sens_qs and in MultipleMeterCalculation, so a zero
            // value makes those results infinite.
            standardDensityInput = AddInput("Inputs", "StdDensity", "Standard density", 0, false,
				new UTStandardDensity());
			standardDensityInput.Description = "** Will come from Standard Density block **";

            // CVvol is the sensitivity of qe to qs in the volume-based case and is passed to the
            // children. CVmass plays the same role against qm.
            AddInput("Inputs", "CVvol", "Calorific Value (Volumetric)", 0, false,
				new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3).Description = "** Will come from CV block **";
            
            AddInput("Inputs", "CVmass", "Calorific Value (Mass)", 0, false,
				new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg).Description = "** Will come from CV block **";
            
			// The uncertainty inputs below are used as expanded values. BlockCalculations divides
			// them by 2 through Fun_PD_Div or the fixed k fields before combining.
			uncertaintyPressureInput = AddInput("Inputs", "UPress", "Uncertainty in pressure", 0, false,
				new UTPressureU(), PressureUUnits.bar);
			uncertaintyPressureInput.Description = "** Will come from Pressure block **";

			uncertaintyDiffPressureInput = AddInput("Inputs", "UDiffPress", "Uncertainty in differential pressure", 0, 
				false, new UTPressureU(), PressureUUnits.mbar);
			uncertaintyDiffPressureInput.Description = "** Will come from DP block **";

			uncertaintyTemperatureInput = AddInput("Inputs", "UTemp", "Uncertainty in temperature", 0, false, 
				new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
			uncertaintyTemperatureInput.Description = "** Will come from Temperature block **";

			uncertaintyDensityInput = AddInput("Inputs", "UDensity", "Uncertainty in density", 0, false, 
				new UTDensity());
			uncertaintyDensityInput.Description = "** Will come from Density block **";

			uncertaintyStandardDensityInput = AddInput("Inputs", "UStdDensity", "Uncertainty in standard density", 0, 
				false, new UTStandardDensity());
			uncertaintyStandardDensityInput.Description = "** Will come from Standard Density block **";

			// The relative form is read only by MultipleMeterCalculation. The single-meter budgets
			// use the absolute UStdDensity.
			uncertaintyRelativeStandardDensityInput = AddInput("Inputs", "URelativeStdDensity", 
				"Relative Uncertainty in standard density", 0, false, new UTFactor(), FactorUnits.PerCent);
			uncertaintyRelativeStandardDensityInput.Description = 
				"** Will come from Standard Density block **";

			AddInput("Inputs", "UVolCal", "Uncertainty in volumetric calorific value", 0, false,
				new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3).Description = "** Will come from CV block **";
			
			AddInput("Inputs", "UMassCal", "Uncertainty in mass calorific value", 0, false,
				new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg).Description = "** Will come from CV block **";
			
			// The relative CV uncertainties are used only by MultipleMeterCalculation. The
			// absolute UVolCal and UMassCal feed the single-meter qe budget.
			AddInput("Inputs", "UVolCalRelative", "Relative Uncertainty in volumetric calorific value", 0, false,
				new UTFactor(), FactorUnits.PerCent).Description = "** Will come from CV block **";
			
			AddInput("Inputs", "UMassCalRelative", "Relative Uncertainty in mass calorific value", 0, false,
				new UTFactor(), FactorUnits.PerCent).Description = "** Will come from CV block **";
            // Inputs from other pages end here
        }

		// -------------------------------------------------------------------------------
		protected override void InitConstants()
		{
			
		}

		// -------------------------------------------------------------------------------
		protected override void InitIntermediates()
		{
			
		}

		// -------------------------------------------------------------------------------
		protected override void InitOutputs()
		{
			// Each single-meter lambda reruns the whole of BlockCalculations and picks one cell.
			// Row 0 is qm, where [3] is the flow, [2] the standard absolute, [0] the expanded
			// absolute and [1] the expanded relative uncertainty.
			_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			{
				Value = AddOutput("Outputs", "MassFlowRate", "Mass", () => BlockCalculations()[0][3], true,
				new UTMassPerTime(), MassPerTimeUnits.KgPers),
				AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassStdAbsUnc", "Standard absolute uncertainty",
				() => BlockCalculations()[0][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
				AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassExpAbsUnc", "Mass",
				() => BlockCalculations()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
				RelativeUncertaintyExpanded = AddOutput("Outputs", "MassExpRelUnc", "Mass",
				() => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent),
			});
			// Row 1 holds qs with the same cell layout as the mass row.
			_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			{
				Value = AddOutput("Outputs", "StdFlowRate", "Standard volume",
				() => BlockCalculations()[1][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
				AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdStdAbsUnc", 
				"Standard absolute uncertainty", () => BlockCalculations()[1][2], true, 
				new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
				AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdExpAbsUnc", "Standard volume",
				() => BlockCalculations()[1][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
				RelativeUncertaintyExpanded = AddOutput("Outputs", "StdExpRelUnc", "Standard volume",
				() => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent),
			});
				
				// Row 2 holds qe. Its absolute cells and flow were already multiplied by 1,000,000
				// in BlockCalculations, while the relative cell [1] is unscaled.
				_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			{ 
				Value = AddOutput("Outputs", "EnergyFlowRate", "Energy",
				() => BlockCalculations()[2][3], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers),
				AbsoluteUncertaintyStandard = AddOutput("Outputs", "EnergyStdAbsUnc", 
				"Standard absolute uncertainty", () => BlockCalculations()[2][2], true, 
				new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers),
				AbsoluteUncertaintyExpanded = AddOutput("Outputs", "EnergyExpAbsUnc", "Energy",
				() => BlockCalculations()[2][0], true, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers),
				RelativeUncertaintyExpanded = AddOutput("Outputs", "EnergyExpRelUnc", "Energy",
				() => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent),
			});
			// Row 3 is the breakdown {k, Df, u_cd, u_e, u_du, u_Du, u_drift, u_comp}, read by
			// index here and later by UpdateInputTable through GetOutput.
			AddOutput("Outputs", "UDrain", "Uncertainty in drain hole", 
				() => BlockCalculations()[3][0], true, new UTFactor(), FactorUnits.PerCent);
			AddOutput("Outputs", "UAddCd", "Additional discharge coefficient uncertainty", 
				() => BlockCalculations()[3][1], true, new UTFactor(), FactorUnits.PerCent);
			AddOutput("Outputs", "UCd", "Uncertainty in discharge coefficient", () => BlockCalculations()[3][2], 
				true, new UTScalar());
			AddOutput("Outputs", "UExp", "Uncertainty in expansibility factor", () => BlockCalculations()[3][3],
				true, new UTScalar());
			AddOutput("Outputs", "UOrifice", "Uncertainty in expansibility factor", () => BlockCalculations()[3][4],
				true, new UTLength(), LengthUnits.m);
			AddOutput("Outputs", "UPipe", "Uncertainty in expansibility factor", () => BlockCalculations()[3][5],
				true, new UTLength(), LengthUnits.m);
			AddOutput("Outputs", "UDrift", "Drift", () => BlockCalculations()[3][6], true, new UTDensity());
			AddOutput("Outputs", "UComp", "Computation uncertainty", () => BlockCalculations()[3][7],
				true, new UTDensity());

			// Multiple-meter rows come from MultipleMeterCalculation. For each flow, [0] is the
			// total for all meters, [1] the expanded absolute uncertainty and [2] the relative
			// uncertainty.
			_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			{
				Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassStdAbsUncMM", 
				"Standard absolute uncertainty",() => MultipleMeterCalculation()[0][0], false, 
				new UTMassPerTime(), MassPerTimeUnits.KgPers),
				AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpAbsUncMM",
				"Mass", () => MultipleMeterCalculation()[0][1], false, new UTMassPerTime(), MassPerTimeUnits.KgPers),
				RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpRelUncMM",
				"Mass", () => MultipleMeterCalculation()[0][2], false, new UTFactor(), FactorUnits.PerCent),
			});

			_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			{
				Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdStdAbsUncMM", 
				"Standard absolute uncertainty", () => MultipleMeterCalculation()[1][0], false, 
				new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
				AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdExpAbsUncMM",
				"Standard volume", () => MultipleMeterCalculation()[1][1], false,
				new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
				RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdExpRelUncMM",
				"Standard volume", () => MultipleMeterCalculation()[1][2], false, new UTFactor(), FactorUnits.PerCent),
			});

			_outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
			{
				Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyStdAbsUncMM", 
				"Standard absolute uncertainty", () => MultipleMeterCalculation()[2][0], false, 
				new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers),
				AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyExpAbsUncMM",
				"Energy", () => MultipleMeterCalculation()[2][1], false, new UTEnergyPerTime(), EnergyPerTimeUnits.MJpers),
				RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "EnergyExpRelUncMM",
				"Energy", () => MultipleMeterCalculation()[2][2], false, new UTFactor(), FactorUnits.PerCent),
			});
        }

		// -------------------------------------------------------------------------------
		protected override void InitActivations()
		{
			// ISO 5167 activates the tapping, drain, temperature and ISO-version groups, which
			// only c280 uses. AGA activates only the AGA version choice.
			iso5167Option.Activates(GetOptionGroup("Tapp"));
			iso5167Option.Activates(GetOptionGroup("Drain"));
			iso5167Option.Activates(GetOptionGroup("Temperature"));
			iso5167Option.Activates(GetOptionGroup("5167Standard"));
			agaOption.Activates(GetOptionGroup("AGA3Version"));
			// Each user-entry input is active only under the option that makes BlockCalculations
			// read it.
			GetOptionGroup("Drain").GetOption("BS1042").Activates(GetInput("DrainHole"));
			GetOptionGroup("PipeDiameterUnc").GetOption("UserEntered").Activates(GetInput("PipeUncDia"));
			GetOptionGroup("OrificeDiameterUnc").GetOption("UserEntered").Activates(GetInput("PipeUncOrificeDia"));
			// CorrelationCoeff applies only to parallel streams. Its UserEntered option then
			// activates the eight inputs that MRC copies.
			GetOptionGroup("StationUnc").GetOption("ParallelStreams").Activates(GetOptionGroup("CorrelationCoeff"));

			// Despite the variable name, this is the single UserEntered option, not a group.
			var group = GetOptionGroup("CorrelationCoeff").GetOption("UserEntered");
			group.Activates(GetInput("UdisCoeff"));
			group.Activates(GetInput("Uexpans"));
			group.Activates(GetInput("UorificeTD"));
			group.Activates(GetInput("Udiameter"));
			group.Activates(GetInput("Upressure"));
			group.Activates(GetInput("Udensity"));
			group.Activates(GetInput("Udrift"));
			group.Activates(GetInput("Ucomp"));
		}
		#endregion

		#region Block Calculations
		/// <summary>
		/// Runs the whole single-meter calculation and returns seven arrays: rows 0 to 2 for qm, qs
		/// and qe; row 3 for the per-source uncertainty breakdown; and rows 4 to 6, which are the
		/// same array objects as the c_qm, c_qs and c_qe fields. Every call reconfigures a child
		/// calculation and overwrites the m_unc/PD_Div/c fields.
		/// </summary>
		private double[][] BlockCalculations()
		{
			// aga is 0 for ISO and 1 for AGA, and version is 0 for 1992 and 1 otherwise. Both are
			// passed to Fun_U_Cd, Fun_U_e and Fun_dia.
			int aga = 0;
			int version = 0;
			double D, d, Cd, B, ReD, Y1;
			D = d = Cd = B = ReD = Y1 = 0.0;
			double qm, qs, qe, k;
			if (iso5167Option.BoolValue == true)
			{
				// The child must be configured before its intermediates are read, or they would
				// reflect the previous inputs.
				ConfigureC280();
				D = (double)c280.GetIntermediate("C270D").OutputUnit;
				d = (double)c280.GetIntermediate("C270d").OutputUnit;
				Cd = (double)c280.GetIntermediate("C270Cd").OutputUnit;
				B = (double)c280.GetIntermediate("C270Beta").OutputUnit;
				ReD = (double)c280.GetIntermediate("C270Re").OutputUnit;
				Y1 = (double)c280.GetIntermediate("C270E1").OutputUnit;
				qm = (double)c280.GetOutput("C270qm").OutputUnit;
				qs = (double)c280.GetOutput("C261QsOutput").OutputUnit;
				// qe is read explicitly in MJ/s, while the other values are taken through the
				// double cast. The 1,000,000 factor in the return rows depends on this unit.
				qe = c280.GetOutput("C261QeOutput").OutputUnit[EnergyPerTimeUnits.MJpers]; 
			}
			else
			{
				aga = 1;
				// Both AGA children are configured on every AGA run, even though the branch below
				// reads values from only one of them.
				ConfigureC266AndC285();
				if (aga31992Option.BoolValue == true)
				{
					version = 0;
					D = (double)c266.GetIntermediate("D").OutputUnit;
					d = (double)c266.GetIntermediate("d").OutputUnit;
					Cd = (double)c266.GetIntermediate("Cd").OutputUnit;
					B = (double)c266.GetIntermediate("B").OutputUnit;
					ReD = (double)c266.GetIntermediate("ReD").OutputUnit;
					Y1 = (double)c266.GetIntermediate("Y1").OutputUnit;
					qm = (double)c266.GetOutput("Qm").OutputUnit;
					qs = (double)c266.GetOutput("C261QsOutput").OutputUnit;
					qe = c266.GetOutput("C261QeOutput").OutputUnit[EnergyPerTimeUnits.MJpers];
				}
				else
				{
					version = 1;
					D = (double)c285.GetIntermediate("D").OutputUnit;
					d = (double)c285.GetIntermediate("d").OutputUnit;
					Cd = (double)c285.GetIntermediate("Cd").OutputUnit;
					B = (double)c285.GetIntermediate("B").OutputUnit;
					ReD = (double)c285.GetIntermediate("ReD").OutputUnit;
					Y1 = (double)c285.GetIntermediate("Y1").OutputUnit;
					qm = (double)c285.GetOutput("Qm").OutputUnit;
					qs = (double)c285.GetOutput("C261QsOutput").OutputUnit;
					qe = c285.GetOutput("C261QeOutput").OutputUnit[EnergyPerTimeUnits.MJpers];
				}
			}
			//u_cd
			k = 0;
            // The drain term stays 0 unless BS1042 is selected.
            if (GetOptionGroup("Drain").GetOption("BS1042").BoolValue == true)
            {
				// Worked example: a 2 mm drain in a 180 mm orifice gives (2/180)² = 1.2346e-4, and
				// × 0.55 = 6.79e-5.
				k = 0.55 * Math.Pow(((double)GetInput("DrainHole").InputUnit) / 
					((double)GetInput("OrificeDia").InputUnit), 2);
			}
			// Additional discharge-coefficient uncertainty: the drain term plus the
			// straight-length, circularity and alignment inputs, added linearly rather than in
			// quadrature.
			double Df = k + 
				((double)GetInput("StrLengths").InputUnit) + 
				((double)GetInput("PipeCircle").InputUnit) + 
				((double)GetInput("Alignment").InputUnit);
			// Beta is passed rounded to 12 decimal places, so differences below 1e-12 in the
			// child's beta do not reach Fun_U_Cd.
			double u_cd = CommonFunctions.Fun_U_Cd(D, Math.Round(B, 12), Cd, Df, ReD, aga, o_std);
            //-----------------------------------------------------------------------------
            double u_e = Fun_U_e(((double)pressureInput.InputUnit), ((double)diffPressureInput.InputUnit), 
				Y1, ((double)GetInput("IsentEx").InputUnit), aga, version, o_std);
			// The raw user diameters, not the child's intermediates d and D, drive the default
			// diameter uncertainties.
			double du = ((double)GetInput("OrificeDia").InputUnit);
			double Du = ((double)GetInput("PipeDia").InputUnit);
			double u_du = 0.0;
			double u_Du = 0;
			// The orifice and pipe uncertainties are chosen independently, so one can be
			// user-entered while the other is derived.
			if (GetOptionGroup("OrificeDiameterUnc").GetOption("UserEntered").BoolValue == true)
			{
				u_du = ((double)GetInput("PipeUncOrificeDia").InputUnit);
			}
			else
			{
				// Fun_dia returns both default diameter uncertainties: element 0 for the orifice
				// here, and element 1 for the pipe below. When both are defaults it is called
				// twice with the same arguments.
				u_du = CommonFunctions.Fun_dia(du, Du, aga, o_std)[0];
            }
			//-----------------------------------------------------------------------------
			if (GetOptionGroup("PipeDiameterUnc").GetOption("UserEntered").BoolValue == true)
			{
				u_Du = ((double)GetInput("PipeUncDia").InputUnit);
			}
			else
			{
				u_Du = CommonFunctions.Fun_dia(du, Du, aga, o_std)[1];
			}
			// Drift and computation become absolute values in qm's units. For example, an input of
			// 0.001 with qm = 10 gives 0.01.
			double u_drift = ((double)GetInput("Drift").InputUnit) * qm;
			double u_comp = ((double)GetInput("Computation").InputUnit) * qm;

			// For Qm
			m_unc_qm = new double[] { u_du, u_Du, ((double)uncertaintyDiffPressureInput.InputUnit), 
				((double)uncertaintyDensityInput.InputUnit), u_cd, u_e, u_drift, u_comp };
			// Every entry of m_unc_qm is treated as expanded with k = 2. The order orifice, pipe,
			// ΔP, density, Cd, ε, drift, computation must match c_qm and MRC index by index.
			PD_Div_qm = Fun_PD_Div(m_unc_qm);
			// The sensitivities use the child's d and D and its Cd and expansibility. The ΔP and
			// density come from this block's inputs.
			c_qm = Fun_Sens_Qm_5167(qm, d, D, ((double)diffPressureInput.InputUnit), ((double)densityInput.InputUnit), Cd, Y1);
            // Uc_qm[0] is the expanded absolute, [1] the expanded relative and [2] the standard
            // absolute uncertainty of qm, matching the output mapping in InitOutputs.
            double[] Uc_qm = CommonFunctions.Fun_Comb_Unc(m_unc_qm, PD_Div_qm, c_qm, qm, ((double)kfactor.InputUnit));
			
			// For Qs
			m_unc_qs = new double[] { Uc_qm[0], ((double)uncertaintyStandardDensityInput.InputUnit) };
			// The qm term is already expanded with the user's k, so it is divided by kfactor to
			// get its standard value. The standard-density term is divided by the fixed 2.
			PD_Div_qs = new double[] { ((double)kfactor.InputUnit), stdDensityKfactor };
			// Sensitivities of qs = qm/ρstd, index-aligned with m_unc_qs.
			c_qs = Sens_qs(qm, ((double)standardDensityInput.InputUnit));
			double[] Uc_qs = CommonFunctions.Fun_Comb_Unc(m_unc_qs, PD_Div_qs, c_qs, qs, ((double)kfactor.InputUnit));
			
			// For Qe
			if(GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true)
			{
				// Volume-based energy: qe = qs·CVvol, so it builds on the qs expanded uncertainty
				// and the volumetric CV uncertainty.
				m_unc_qe = new double[] { Uc_qs[0], base.GetInput("UVolCal").InputUnit[EnergyPerStandardVolumeUnits.MJperm3] };
				PD_Div_qe = new double[] { ((double)kfactor.InputUnit), calorifcKfactor };
				// Sensitivities: ∂qe/∂qs = CVvol and ∂qe/∂CV = qs.
				c_qe = new double[] { base.GetInput("CVvol").InputUnit[EnergyPerStandardVolumeUnits.MJperm3], qs };
				double[] Uc_qe = CommonFunctions.Fun_Comb_Unc(m_unc_qe, PD_Div_qe, c_qe, qe, ((double)kfactor.InputUnit));
				// qe and its absolute uncertainties are scaled from MJ/s to J/s. The relative
				// uncertainty needs no scaling.
				return new double[][] {
				new double[] { Uc_qm[0], Uc_qm[1], Uc_qm[2], qm},
				new double[] { Uc_qs[0], Uc_qs[1], Uc_qs[2], qs},
				new double[] { Uc_qe[0]*1000000, Uc_qe[1], Uc_qe[2]*1000000, qe*1000000},
				new double[] { k, Df, u_cd, u_e, u_du, u_Du, u_drift, u_comp },
				c_qm,
				c_qs,
				c_qe
				};
			}
			else
			{
				// Mass-based energy: qe = qm·CVmass, so it builds on the qm uncertainty instead of
				// the qs uncertainty.
				m_unc_qe = new double[] { Uc_qm[0], base.GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg] };
				PD_Div_qe = new double[] { ((double)kfactor.InputUnit), calorifcKfactor };
				c_qe = new double[] { base.GetInput("CVmass").InputUnit[EnergyPerMassUnits.MJperKg], qm };
				double[] Uc_qe = CommonFunctions.Fun_Comb_Unc(m_unc_qe, PD_Div_qe, c_qe, qe, ((double)kfactor.InputUnit));
				// Same layout as the volume branch. Only c_qe and m_unc_qe differ.
				return new double[][] {
				new double[] { Uc_qm[0], Uc_qm[1], Uc_qm[2], qm},
				new double[] { Uc_qs[0], Uc_qs[1], Uc_qs[2], qs},
				new double[] { Uc_qe[0]*1000000, Uc_qe[1], Uc_qe[2]*1000000, qe*1000000},
				new double[] { k, Df, u_cd, u_e, u_du, u_Du, u_drift, u_comp },
				c_qm,
				c_qs,
				c_qe
				};
			}
		}

		/// <summary>
		/// Returns correlation coefficients indexed like m_unc_qm: orifice, pipe, ΔP, density, Cd,
		/// ε, drift, computation. The user inputs are copied in only when CorrelationCoeff is
		/// UserEntered.
		/// </summary>
		private double[] MRC()
		{
			// These defaults mark Cd, ε and density as fully correlated, drift as half correlated,
			// and the rest as independent across meters.
			double[] MRC = { 0, 0, 0, 1, 1, 1, 0.5, 0 };
			if (GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").BoolValue == true)
			{
				MRC[4] = (double)GetInput("UdisCoeff").InputUnit;
				MRC[5] = (double)GetInput("Uexpans").InputUnit;
				MRC[0] = (double)GetInput("UorificeTD").InputUnit;
				MRC[1] = (double)GetInput("Udiameter").InputUnit;
				MRC[2] = (double)GetInput("Upressure").InputUnit;
				MRC[3] = (double)GetInput("Udensity").InputUnit;
				MRC[6] = (double)GetInput("Udrift").InputUnit;
				MRC[7] = (double)GetInput("Ucomp").InputUnit;
			}
			return MRC;
		}

		/// <summary>
		/// Scales the single-meter mass uncertainty to NM parallel meters using the qm fields left
		/// by BlockCalculations. It then derives standard-volume and energy uncertainties by adding
		/// relative uncertainties in quadrature.
		/// </summary>
		private double[][] MultipleMeterCalculation()
		{
			// The single-meter mass flow. The arrays passed to Multi_Met below are whatever the
			// last BlockCalculations run stored.
			double measurerand1 = (double)GetOutput("MassFlowRate").OutputUnit;
			double ps_22 = ((double)standardDensityInput.InputUnit);
			double up_2 = ((double)uncertaintyRelativeStandardDensityInput.InputUnit);
			double CVvol = ((double)base.GetInput("CVvol").InputUnit);
			double UVolCalRelative = ((double)base.GetInput("UVolCalRelative").InputUnit);
			double CVmass = ((double)base.GetInput("CVmass").InputUnit);
			double UMassCalRelative = ((double)base.GetInput("UMassCalRelative").InputUnit);
			// The multiple-meter result always uses k = 2, independent of the coverage factor
			// input.
			double k_final = 2;
			double MetersInSeries = ((double)base.GetInput("NM").InputUnit);
			// From here on measurerand1 is the total flow: for example, 10 kg/s per meter × 2
			// meters = 20 kg/s.
			measurerand1 *= MetersInSeries;
			// MMET[0] is the expanded absolute, MMET[1] the relative and MMET[2] the standard
			// uncertainty of the total.
			double[] MMET = Multi_Met(k_final, MetersInSeries, m_unc_qm, PD_Div_qm, c_qm, MRC(), measurerand1);
			double Mass_u1 = MMET[0];
			double Mass_U1 = MMET[1];
			// Total standard volume flow = total mass / standard density. A zero density gives
			// infinity.
			double measurerand2 = measurerand1 / ps_22;
			// Relative uncertainties add in quadrature: for example, 0.006 and 0.008 give 0.01.
			double eps_2 = Math.Sqrt(Math.Pow(Mass_U1, 2) + Math.Pow(up_2, 2));
			double U222 = measurerand2 * eps_2;
			double Std_U1 = 0.0;
			double Std_u1 = 0.0;
			double Std_U11 = 0.0;
			// The volume-based CV multiplies the standard volume. The mass-based CV multiplies the
			// total mass and uses the mass relative uncertainty rather than eps_2.
			if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true)
			{
				Std_U1 = measurerand2 * CVvol;
				Std_u1 = Math.Sqrt((Math.Pow(eps_2, 2)) + (Math.Pow(UVolCalRelative, 2)));
				Std_U11 = Std_U1 * Std_u1;
			}
			else
			{
				Std_U1 = measurerand1 * CVmass;
				Std_u1 = Math.Sqrt((Math.Pow(Mass_U1, 2)) + (Math.Pow(UMassCalRelative, 2)));
				Std_U11 = Std_U1 * Std_u1;
			}
			// Row 0 holds the mass total, expanded absolute and relative uncertainty. Row 1 holds
			// the standard-volume flow, its absolute uncertainty and its relative uncertainty. Row
			// 2 holds the energy flow, its absolute uncertainty and its relative uncertainty.
			return new double[][] {
				new double[] { measurerand1, Mass_u1, Mass_U1},
				new double[] { measurerand2, U222, eps_2},
				new double[] { Std_U1, Std_U11, Std_u1}
				};
		}

		/// <summary>
		/// Combines the per-source uncertainties of NM identical meters. Each term is weighted by
		/// NM + MRC[i]·(NM² − NM), so MRC = 0 adds meters in quadrature and MRC = 1 adds them
		/// linearly.
		/// </summary>
		private double[] Multi_Met(double k, double NM, double[] munc1, double[] PD_Div1, double[] c1, double[] MRC, double measurerand)
		{
			// c1 and MRC are indexed up to munc1.Length, so they must be at least as long. Here
			// all three have 8 entries.
			int n = munc1.Length;

			double[] munc_u1 = new double[n];

			for (int i = 0; i < n; i++)
			{
				// Converts each expanded input uncertainty to a standard one. With Fun_PD_Div
				// every divisor is 2.
				munc_u1[i] = munc1[i] / PD_Div1[i];
			}

			double Uc1 = 0;
			for (int i = 0; i < munc_u1.Length; i++)
			{
				// Example with c·u = 0.1 and NM = 2: MRC 0 gives 2·0.01 = 0.02, MRC 1 gives 0.02 +
				// (0.04 − 0.02) = 0.04 = (2·0.1)², and MRC 0.5 gives 0.03.
				Uc1 = Uc1 + NM * Math.Pow(c1[i] * munc_u1[i], 2) +
					MRC[i] * (Math.Pow(NM * c1[i] * munc_u1[i], 2) - NM * Math.Pow(c1[i] * munc_u1[i], 2));
			}

			double u111 = Math.Sqrt(Uc1);
			// Expanded with the caller's k. The relative value divides by the total flow, so a
			// zero flow gives infinity or NaN.
			double U1 = k * u111;
			double Mass_U1 = U1 / measurerand;
			return new double[] { U1, Mass_U1, u111 };
		}

		// -------------------------------------------------------------------------------
		public static double[] Fun_Sens_Qm_5167(double qm, double d, double D, double deltaP, double p, double Cd, double e)
		{
			// Sensitivity coefficients of qm, ordered like m_unc_qm. Example: d = 0.18, D = 0.3,
			// so B = 0.6, B⁴ = 0.1296, 2/(1 − B⁴) = 2.298, and ci_d = qm·12.77.
			double B = d / D;
			double ci_Cd = qm / Cd;
			double ci_e = qm / e;
			double ci_d = qm / d * (2 / (1 - Math.Pow(B, 4)));
			// Same example: 2·0.1296/0.8704 = 0.2978, divided by D = 0.3, gives ci_D = qm·0.993.
			// The pipe sensitivity is much smaller than the orifice one.
			double ci_D = qm / D * (2 * Math.Pow(B, 4) / (1 - Math.Pow(B, 4)));
            // Since qm scales with √ΔP and √ρ, both sensitivities are qm over twice the variable.
            double ci_deltaP = qm / (2 * deltaP);
			double ci_p = qm / (2 * p);
			// The last two are 1 because the drift and computation uncertainties are already
			// absolute flows.
			return new double[] { ci_d, ci_D, ci_deltaP, ci_p, ci_Cd, ci_e, 1, 1 };
		}

		/// <summary>
		/// Relative expansibility uncertainty scaled by ΔP/P and ε. AGA (standard 1) uses 0.04 for
		/// version 0 and 0.026 otherwise. For ISO, o_std 2 uses 0.035/k and the other versions
		/// 0.04.
		/// </summary>
		public static double Fun_U_e(double P, double deltaP, double e, double k, int standard, int version, double o_std)
		{
			double Ue = 0;
			if (standard == 1)
			{
				if (version == 0)
				{
					Ue = 0.04;
				}
				else
				{
					Ue = 0.026;
				}
			}
			else if (o_std == 2)
			{
				// Example with k = 1.3: 0.035/1.3 = 0.02692.
				Ue = 0.035 / k;
			}
			else
			{
				Ue = 0.04;
			}

			// Example: factor 0.04, ΔP/P = 0.01, ε = 0.99 gives 0.000396. A zero P gives infinity.
			Ue *= deltaP / P * e;
			return Ue;
		}

		/// <summary>
		/// Magnitudes of the derivatives of qs = qm/ρstd. Example: ρstd = 0.8 gives 1.25 and
		/// qm/0.64.
		/// </summary>
		public static double[] Sens_qs(double qm, double ps)
		{
			return new double[] { 1 / ps, qm / Math.Pow(ps, 2) };
		}

		/// <summary>
		/// Returns one divisor of 2 per uncertainty, so every entry of munc is treated as expanded
		/// with k = 2. An empty array gives an empty result.
		/// </summary>
		public static double[] Fun_PD_Div(double[] munc)
		{
			double[] PD_Div = new double[munc.Length];
			for (int i = 0; i < munc.Length; i++)
			{
				PD_Div[i] = 2;
			}
			return PD_Div;
		}

		// -------------------------------------------------------------------------------
		private void ConfigureC266AndC285()
		{
			// Options
			c266.GetOptionGroup("Fluid").GetOption("Gas").Value = true;
			// c266 and c285 receive identical fixed options. Only the calorific-value basis is
			// taken from this block's options.
			c266.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
			c266.GetOptionGroup("Pressure").GetOption("P1").Value = true;
			c266.GetOptionGroup("Method").GetOption("FromDen").Value = true;
			c266.GetOptionGroup("SolMeth").GetOption("Newton").Value = true;
			c266.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
			c266.GetOptionGroup("CalcFor").GetOption("Observed").Value = false;
			c266.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
			c266.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
			c266.GetOptionGroup("CalcFor").GetOption("Energy").Value = true;
			c266.GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;

			c285.GetOptionGroup("Fluid").GetOption("Gas").Value = true;
			c285.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
			c285.GetOptionGroup("Pressure").GetOption("P1").Value = true;
			c285.GetOptionGroup("Method").GetOption("FromDen").Value = true;
			c285.GetOptionGroup("SolMeth").GetOption("Newton").Value = true;
			c285.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
			c285.GetOptionGroup("CalcFor").GetOption("Observed").Value = false;
			c285.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
			c285.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
			c285.GetOptionGroup("CalcFor").GetOption("Energy").Value = true;
			c285.GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;
			
			// Only the selected CalVal option is set true on each child. The other one is not
			// cleared here.
			if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true)
			{
				c266.GetOptionGroup("CalVal").GetOption("VolBOptn").Value = true;
				c285.GetOptionGroup("CalVal").GetOption("VolBOptn").Value = true;
			}
			else
			{
				c266.GetOptionGroup("CalVal").GetOption("MassBOptn").Value = true;
				c285.GetOptionGroup("CalVal").GetOption("MassBOptn").Value = true;
			}
			// The same block inputs are copied into c266 and c285 under the children's own input
			// names.
			c266.GetInput("Dr").Value = ((double)GetInput("PipeDia").InputUnit);
			c266.GetInput("Td").Value = ((double)GetInput("PipeCalTemp").InputUnit);
			c266.GetInput("Omega2").Value = ((double)GetInput("PipeTempCo").InputUnit);
			
			c266.GetInput("dr").Value = ((double)GetInput("OrificeDia").InputUnit);
			c266.GetInput("td").Value = ((double)GetInput("OrificeCalTemp").InputUnit);
			c266.GetInput("Omega1").Value = ((double)GetInput("OrificeTempCo").InputUnit);
			
			c266.GetInput("u").Value = ((double)GetInput("Viscosity").InputUnit);
			c266.GetInput("deltaP").Value = ((double)diffPressureInput.InputUnit);
			c266.GetInput("Tf").Value = ((double)temperatureInput.InputUnit);
			c266.GetInput("Pfl").Value = ((double)pressureInput.InputUnit);
			
			// Flowing density goes into the child's "Ptlp" input, and standard density into
			// "Rhob".
			c266.GetInput("Ptlp").Value = ((double)densityInput.InputUnit);
			c266.GetInput("k").Value = ((double)GetInput("IsentEx").InputUnit);
			c266.GetInput("Rhob").Value = ((double)standardDensityInput.InputUnit);
			
			c266.GetInput("CVvolInput").Value = ((double)GetInput("CVvol").InputUnit);
			c266.GetInput("CVmassInput").Value = ((double)GetInput("CVmass").InputUnit);

			c285.GetInput("Dr").Value = ((double)GetInput("PipeDia").InputUnit);
			c285.GetInput("Td").Value = ((double)GetInput("PipeCalTemp").InputUnit);
			c285.GetInput("Omega2").Value = ((double)GetInput("PipeTempCo").InputUnit);

			c285.GetInput("dr").Value = ((double)GetInput("OrificeDia").InputUnit);
			c285.GetInput("td").Value = ((double)GetInput("OrificeCalTemp").InputUnit);
			c285.GetInput("Omega1").Value = ((double)GetInput("OrificeTempCo").InputUnit);

			c285.GetInput("u").Value = ((double)GetInput("Viscosity").InputUnit);
			c285.GetInput("deltaP").Value = ((double)diffPressureInput.InputUnit);
			c285.GetInput("Tf").Value = ((double)temperatureInput.InputUnit);
			c285.GetInput("Pfl").Value = ((double)pressureInput.InputUnit);

			c285.GetInput("Ptlp").Value = ((double)densityInput.InputUnit);
			c285.GetInput("k").Value = ((double)GetInput("IsentEx").InputUnit);
			c285.GetInput("Rhob").Value = ((double)standardDensityInput.InputUnit);

			c285.GetInput("CVvolInput").Value = ((double)GetInput("CVvol").InputUnit);
			c285.GetInput("CVmassInput").Value = ((double)GetInput("CVmass").InputUnit);
		}

		// -------------------------------------------------------------------------------
		private void ConfigureC280()
		{
			// Options
			c280.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
			// The fixed options below ask c280 for mass, standard and energy flow of a gas, solved
			// for flow from density.
			c280.GetOptionGroup("o_flOptnGp").GetOption("GasOptn").Value = true;
			c280.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
			c280.GetOptionGroup("CalcFor").GetOption("Observed").Value = false;
			c280.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
			c280.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
			c280.GetOptionGroup("CalcFor").GetOption("Energy").Value = true;
			c280.GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").Value = true;
			c280.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").Value = true;
			c280.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
			c280.GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;

			// 2003 with P3 selects IsenthaOptn and JT CalcOptn, and an earlier version with P3
			// selects IsenOptn. With P1, neither temperature-reference option is set here.
			if (GetOptionGroup("5167Standard").GetOption("03").BoolValue == true && 
			    GetOptionGroup("Temperature").GetOption("P3").BoolValue == true)
			{
				c280.GetOptionGroup("o_T_ROptnGp").GetOption("IsenthaOptn").Value = true;
				c280.GetOptionGroup("o_JTOptnGp").GetOption("CalcOptn").Value = true;
			}
			else if ((GetOptionGroup("5167Standard").GetOption("03").BoolValue == false) && 
			         (GetOptionGroup("Temperature").GetOption("P3").BoolValue == true))
			{
				c280.GetOptionGroup("o_T_ROptnGp").GetOption("IsenOptn").Value = true;
			}
			// As with the AGA children, only the chosen basis is set true.
			if (GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true)
			{
				c280.GetOptionGroup("CalValOptnGp").GetOption("VolBOptn").Value = true;
			}
			else
			{
				c280.GetOptionGroup("CalValOptnGp").GetOption("MassBOptn").Value = true;
			}
			// Anything other than Flange or DD2 falls through to corner tappings.
			if (GetOptionGroup("Tapp").GetOption("Flange").BoolValue == true)
			{
				c280.GetOptionGroup("o_tappOptnGp").GetOption("FlangeOptn").Value = true;
			}
			else if (GetOptionGroup("Tapp").GetOption("DD2").BoolValue == true)
			{
				c280.GetOptionGroup("o_tappOptnGp").GetOption("D_D2Optn").Value = true;
			}
			else
			{
				c280.GetOptionGroup("o_tappOptnGp").GetOption("CornerOptn").Value = true;
			}
			// Anything other than None maps to BS1042, the group's only other option.
			if (GetOptionGroup("Drain").GetOption("None").BoolValue == true)
			{
				c280.GetOptionGroup("o_drainOptnGp").GetOption("NoneOptn").Value = true;
			}
			else
			{
				c280.GetOptionGroup("o_drainOptnGp").GetOption("BS1042Optn").Value = true;
			}
			if (GetOptionGroup("Temperature").GetOption("P1").BoolValue == true)
			{
				c280.GetOptionGroup("o_TempOptnGp").GetOption("UpstrmOptn").Value = true;
			}
			else
			{
				c280.GetOptionGroup("o_TempOptnGp").GetOption("DownstrmOptn").Value = true;
			}

			// o_std is set here as a side effect, and BlockCalculations reads it right after this
			// method returns on the ISO path.
			if (GetOptionGroup("5167Standard").GetOption("91").BoolValue == true)
			{
				o_std = 0;
				c280.GetOptionGroup("o_StdOptnGp").GetOption("1991Optn").Value = true;
			}
			else if (GetOptionGroup("5167Standard").GetOption("98").BoolValue == true)
			{
				o_std = 1;
				c280.GetOptionGroup("o_StdOptnGp").GetOption("1998Optn").Value = true;
			}
			else
			{
				o_std = 2;
				c280.GetOptionGroup("o_StdOptnGp").GetOption("2003Optn").Value = true;
			}

			// Every c280 input is overwritten on each call, including the drain hole when Drain is
			// None.
			c280.GetInput("DuInput").Value = ((double)GetInput("PipeDia").InputUnit);
			c280.GetInput("alphaDInput").Value = ((double)GetInput("PipeTempCo").InputUnit);
			c280.GetInput("TDcInput").Value = ((double)GetInput("PipeCalTemp").InputUnit);
			c280.GetInput("duInput").Value = ((double)GetInput("OrificeDia").InputUnit);
			c280.GetInput("alphadInput").Value = ((double)GetInput("OrificeTempCo").InputUnit);
			c280.GetInput("TdcInput").Value = ((double)GetInput("OrificeCalTemp").InputUnit);
			c280.GetInput("drInput").Value = ((double)GetInput("DrainHole").InputUnit);
			c280.GetInput("u1Input").Value = ((double)GetInput("Viscosity").InputUnit);
			c280.GetInput("deltaPInput").Value = ((double)diffPressureInput.InputUnit);
			c280.GetInput("T1Input").Value = ((double)temperatureInput.InputUnit);
			// The single temperature input feeds both T1Input and T3Input, and the Temperature
			// option decides which one c280 uses.
			c280.GetInput("T3Input").Value = ((double)temperatureInput.InputUnit);
			c280.GetInput("P1Input").Value = ((double)pressureInput.InputUnit);
			c280.GetInput("rhoInput").Value = ((double)densityInput.InputUnit);
			c280.GetInput("kInput").Value = ((double)GetInput("IsentEx").InputUnit);
			c280.GetInput("StandardDen").Value = ((double)standardDensityInput.InputUnit);
			c280.GetInput("CVvolInput").Value = ((double)GetInput("CVvol").InputUnit);
			c280.GetInput("CVmassInput").Value = ((double)GetInput("CVmass").InputUnit);

		}

		// -------------------------------------------------------------------------------
		private void UpdateInputTable()
		{
			//initialise
            var _ = BlockCalculations();
			// Builds one row per uncertainty source for each flow, with columns symbol, name,
			// expanded uncertainty, distribution, divisor, standard uncertainty, sensitivity and
			// contribution. Sum collects the squared contributions for the final √Σ row.
			DataRow row;

			double Sum = 0.0;
            //variables related to tables           
            var unit = $" {EnumHelper.GetDescription(MassPerTimeUnits.KgPers)}";

			// The breakdown values are read back through GetOutput, while the sensitivities come
			// from the local result `_`.
			double u_Cd = (double)GetOutput("UCd").OutputUnit;
			
			DataTable t1, t2;
			UncertaintyTable u1, u2;

			// Single stream uses the plain layout. Parallel streams add a correlation-coefficient
			// column, which shifts every other field one place to the right.
			if (GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue == false)
			{
				t1 = CommonFunctions.CreateInputTableAndColumns();
             
				row = t1.NewRow();
				row[0] = "U(Cd)";
				row[1] = "Discharge coefficient";
				row[2] = (u_Cd);
				row[3] = "Normal";
				row[4] = (2);
				// The standard uncertainty is the expanded value over the divisor of 2 shown in
				// row[4], matching Fun_PD_Div.
				row[5] = ((u_Cd / 2));
				row[6] = (_[4][4]);
				row[7] = ((double)((u_Cd / 2) * _[4][4])) + unit;
				t1.Rows.Add(row);
                
				// Example: u_Cd = 0.006 and sensitivity 20 give a contribution of 0.003·20 = 0.06
				// and add 0.0036 to Sum.
				Sum = Sum + Math.Pow((u_Cd / 2) * _[4][4], 2);
                //-----------------------------------------      
                double u_Exp = (double)GetOutput("UExp").OutputUnit;
				row = t1.NewRow();
				row[0] = "U(ε)";
				row[1] = "Expansibility factor";
				row[2] = (u_Exp);
				row[3] = "Normal";
				row[4] = (2);
				row[5] = ((u_Exp / 2));
				row[6] = (_[4][5]);
				row[7] = ((double)((u_Exp / 2) * _[4][5])) + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((u_Exp / 2) * _[4][5], 2);
                //------------------------------------------
                var unit22 = $" mm";

                double u_du = GetOutput("UOrifice").OutputUnit[LengthUnits.mm];
                // The per-metre sensitivity is scaled by 0.001 to per-mm so it matches u_du in mm.
                // `_[4]` is the same array as the c_qm field, so this also changes c_qm until
                // BlockCalculations runs again.
                _[4][0] = new UTLength().Convert(_[4][0], LengthUnits.mm, LengthUnits.m);
				row = t1.NewRow();
				row[0] = "U(d)";
				row[1] = "Orifice diameter";
				row[2] = (u_du + unit22);
				row[3] = ("Normal");
				row[4] = (2);
				row[5] = ((u_du / 2) + unit22);
				row[6] = (_[4][0]);
				row[7] = ((double)((u_du / 2) * _[4][0])) + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((u_du / 2) * _[4][0], 2);
                //-------------------------------------------------------
                double u_Du = GetOutput("UPipe").OutputUnit[LengthUnits.mm];
				// Same per-metre to per-mm scaling for the pipe diameter. It also mutates c_qm.
				_[4][1] = new UTLength().Convert(_[4][1], LengthUnits.mm, LengthUnits.m);
				row = t1.NewRow();
				row[0] = "U(D)";
				row[1] = "Pipe diameter";
				row[2] = (u_Du + unit22);
				row[3] = ("Normal");
				row[4] = (2);
				row[5] = ((u_Du / 2) + unit22);
				row[6] = (_[4][1]);
				row[7] = ((double)((u_Du / 2) * _[4][1])) + unit; 
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((u_Du / 2) * _[4][1], 2);
				//------------------------------------------
				var unit3 = $" mbar";

				double u_deltaP = uncertaintyDiffPressureInput.InputUnit[PressureUUnits.mbar];
				// Converts the per-Pa sensitivity to per-mbar (×100). Example: qm = 10, ΔP = 20000
				// Pa gives 2.5e-4 per Pa, which becomes 0.025 per mbar.
				_[4][2] = new UTPressureU().Convert(_[4][2], PressureUUnits.mbar, PressureUUnits.Pa);
				row = t1.NewRow();
				row[0] = "U(Δp)";
				row[1] = "Differential pressure";
				row[2] = (u_deltaP + unit3);
				row[3] = ("Normal");
				row[4] = (2);
				row[5] = ((u_deltaP / 2) + unit3);
				row[6] = (_[4][2]);
				row[7] = ((double)((u_deltaP / 2) * _[4][2])) + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((u_deltaP / 2) * _[4][2], 2);
                //---------------------------------------
                var unit33 = $" {EnumHelper.GetDescription(DensityUnits.Kgperm3)}";

                // Density is shown and combined in the value returned by the double cast, labelled
                // kg/m³, so its sensitivity needs no rescaling.
                double u_p = (double)uncertaintyDensityInput.InputUnit;
				row = t1.NewRow();
				row[0] = "U(p)";
				row[1] = "Density";
				row[2] = (u_p + unit33);
				row[3] = ("Normal");
				row[4] = (2);
				row[5] = ((u_p / 2) + unit33);
				row[6] = (_[4][3]);
				row[7] = ((double)((u_p / 2) * _[4][3])) + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((u_p / 2) * _[4][3], 2);
				//-------------------------------------------------------
				double u_Drift = (double)GetOutput("UDrift").OutputUnit;
				row = t1.NewRow();
				row[0] = "U(drift)";
				row[1] = "Drift";
				row[2] = (u_Drift + unit);
				row[3] = ("Normal");
				row[4] = 2;
				row[5] = ((u_Drift / 2) + unit);
				// Drift and computation are already absolute flows, so their sensitivity is 1 and
				// the contribution is just half the expanded value.
				row[6] = (1);
				row[7] = ((double)((u_Drift / 2))) + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((u_Drift / 2), 2);
				//--------------------------------------------
				double u_comp = (double)GetOutput("UComp").OutputUnit;
				row = t1.NewRow();
				row[0] = "U(comp)";
				row[1] = "Computation";
				row[2] = (u_comp + unit);
				row[3] = ("Normal");
				row[4] = (2);
				row[5] = ((u_comp / 2) + unit);
				row[6] = (1);
				row[7] = ((double)((u_comp / 2))) + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((u_comp / 2), 2);
				//-----------------------------------------
				row = t1.NewRow();
				// Blank separator row before the total.
				t1.Rows.Add(row);
				//-----------------------------------------
				row = t1.NewRow();
				row[6] = ("√Σ(ci·ui)²");
				// The root-sum-square of the contributions, i.e. the standard combined uncertainty
				// of qm as assembled in this table.
				row[7] = Math.Sqrt(Sum) + unit;
				t1.Rows.Add(row);
			}
			else
			{
                // The coefficients only fill the extra column. The Sum below is built exactly as
                // in the single-stream table, without NM or MRC.
                double[] MRC = this.MRC();
                t1 = CommonFunctions.CreateInputTableAndColumnsForMultipleMeter();
				//-----------------------------------
				row = t1.NewRow();
				row[0] = "U(Cd)";
				row[1] = "Discharge coefficient";
				row[2] = (MRC[4]);
				row[3] = (u_Cd);
				row[4] = ("Normal");
				row[5] = (2);
				row[6] = ((u_Cd / 2));
				row[7] = (_[4][4]);
				// Contributions are written with an explicit ToString here, which gives the same
				// text as the implicit concatenation in the single-stream table.
				row[8] = ((double)((u_Cd / 2) * _[4][4])).ToString() + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((u_Cd / 2) * _[4][4], 2);
				//-----------------------------------------
				double U_exp = (double)GetOutput("UExp").OutputUnit;
				row = t1.NewRow();
				row[0] = "U(ε)";
				row[1] = "Expansibility factor";
				row[2] = (MRC[5]);
				row[3] = (U_exp);
				row[4] = ("Normal");
				row[5] = (2);
				row[6] = ((U_exp / 2));
				row[7] = (_[4][5]);
				row[8] = ((double)((U_exp / 2) * _[4][5])).ToString() + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((U_exp / 2) * _[4][5], 2);
				//------------------------------------------
				var unitMm = $" mm";

				double U_orifice_td = GetOutput("UOrifice").OutputUnit[LengthUnits.mm];
				// Same per-mm rescaling and c_qm mutation as in the single-stream branch.
				_[4][0] = new UTLength().Convert(_[4][0], LengthUnits.mm, LengthUnits.m);
				row = t1.NewRow();
				row[0] = "U(d)";
				row[1] = "Orifice throat diameter";
				row[2] = (MRC[0]);
				row[3] = (U_orifice_td + unitMm);
				row[4] = ("Normal");
				row[5] = (2);
				row[6] = ((U_orifice_td / 2) + unitMm);
				row[7] = (_[4][0]);
				row[8] = ((double)((U_orifice_td / 2) * _[4][0])).ToString() + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((U_orifice_td / 2) * _[4][0], 2);
				//-------------------------------------------------------
				double U_pipe_d = GetOutput("UPipe").OutputUnit[LengthUnits.mm];
				_[4][1] = new UTLength().Convert(_[4][1], LengthUnits.mm, LengthUnits.m);
				row = t1.NewRow();
				row[0] = "U(D)";
				row[1] = "Pipe diameter";
				row[2] = (MRC[1]);
				row[3] = (U_pipe_d + unitMm);
				row[4] = ("Normal");
				row[5] = (2);
				row[6] = ((U_pipe_d / 2) + unitMm);
				row[7] = (_[4][1]);
				row[8] = ((double)((U_pipe_d / 2) * _[4][1])).ToString() + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((U_pipe_d / 2) * _[4][1], 2);
				//------------------------------------------
				var unit222 = $" mbar";
				// ***** Uncertainty in differential pressure to use in Table 3.1
				Double u_deltaP = uncertaintyDiffPressureInput.InputUnit[PressureUUnits.mbar];
				// Same per-mbar rescaling as in the single-stream branch.
				_[4][2] = new UTPressureU().Convert(_[4][2], PressureUUnits.mbar, PressureUUnits.Pa);
				row = t1.NewRow();
				row[0] = "U(Δp)";
				row[1] = "Differential pressure";
				row[2] = (MRC[2]);
				row[3] = (u_deltaP + unit222);
				row[4] = ("Normal");
				row[5] = (2);
				row[6] = ((u_deltaP / 2) + unit222);
				row[7] = (_[4][2]);
				row[8] = ((double)((u_deltaP / 2) * _[4][2])).ToString() + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((u_deltaP / 2) * _[4][2], 2);
				//--------------------------------------------
				var unit22 = $" {EnumHelper.GetDescription(DensityUnits.Kgperm3)}";
				Double u_p = (double)uncertaintyDensityInput.InputUnit;
				row = t1.NewRow();
				row[0] = "U(p)";
				row[1] = "Density";
				row[2] = (MRC[3]);
				row[3] = (u_p + unit22);
				row[4] = ("Normal");
				row[5] = (2);
				row[6] = ((u_p / 2) + unit22);
				row[7] = (_[4][3]);
				row[8] = ((double)((u_p / 2) * _[4][3])).ToString() + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((u_p / 2) * _[4][3], 2);
				//--------------------------------------
				double U_drift = (double)GetOutput("UDrift").OutputUnit;
				row = t1.NewRow();
				row[0] = "U(drift)";
				row[1] = "Drift";
				row[2] = (MRC[6]);
				row[3] = (U_drift + unit);
				row[4] = ("Normal");
				row[5] = 2;
				row[6] = ((U_drift / 2) + unit);
				row[7] = (1);
				row[8] = ((double)((U_drift / 2))).ToString() + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((U_drift / 2), 2);
				//--------------------------------------
				double u_comp = (double)GetOutput("UComp").OutputUnit;
				row = t1.NewRow();
				row[0] = "U(comp)";
				row[1] = "Computation";
				row[2] = (MRC[7]);
				row[3] = (u_comp + unit);
				row[4] = ("Normal");
				row[5] = (2);
				row[6] = ((u_comp / 2) + unit);
				row[7] = (1);
				row[8] = ((double)((u_comp / 2))).ToString() + unit;
				t1.Rows.Add(row);
				Sum = Sum + Math.Pow((u_comp / 2), 2);
				//-------------------------------------------------------------
				row = t1.NewRow();
				t1.Rows.Add(row);
				row = t1.NewRow();
				// In this layout the label and total sit one column further right.
				row[7] = ("√Σ(ci·ui)²");
				row[8] = Math.Sqrt(Sum) + unit;
				t1.Rows.Add(row);
				
			}

			//-------------------------------------------------------------------
			t2 = CommonFunctions.CreateInputTableAndColumns();
			// The standard-volume table is built from scratch, so Sum restarts at zero.
			Sum = 0;
			// The expanded qm uncertainty becomes an input of the qs budget, with the 2 in row[4]
			// as its divisor.
			double U_k2 = (double)GetOutput("MassExpAbsUnc").OutputUnit;
			var unit_ = $" {EnumHelper.GetDescription(MassPerTimeUnits.KgPers)}";
			double u_pstd = (double)base.GetInput("UStdDensity").InputUnit;
			var unit__ = $" {EnumHelper.GetDescription(StandardDensityUnits.Kgperm3)}";
			var unit2222 = $" {EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers)}";

			row = t2.NewRow();
			row[0] = "U(Qm)";
			row[1] = "Mass flow rate";
			row[2] = (U_k2 + unit_);
			row[3] = ("Normal");
			row[4] = (2);
			row[5] = ((U_k2 / 2) + unit_);
			// _[5][0] is 1/ρstd from Sens_qs, so the contribution is already in m³/s.
			row[6] = (_[5][0]);
			row[7] = ((double)(_[5][0] * (U_k2 / 2))) + unit2222;
			t2.Rows.Add(row);
			Sum = Sum + Math.Pow(_[5][0] * (U_k2 / 2), 2);
			//----------------------------------------
			row = t2.NewRow();
			row[0] = "U(pstd)";
			row[1] = "Standard density";
			row[2] = (u_pstd + unit__);
			row[3] = ("Normal");
			row[4] = (2);
			row[5] = ((u_pstd / 2) + unit__);
			// _[5][1] is qm/ρstd², the magnitude of the standard-density sensitivity.
			row[6] = (_[5][1]);
			row[7] = ((double)(_[5][1] * (u_pstd / 2))) + unit2222;
			t2.Rows.Add(row);
			Sum = Sum + Math.Pow(_[5][1] * (u_pstd / 2), 2);
			//----------------------------------
			row = t2.NewRow();
			t2.Rows.Add(row);
			//-------------------------------------------
			row = t2.NewRow();
			row[6] = ("√Σ(ci·ui)²");
			row[7] = Math.Sqrt(Sum) + unit2222;
			t2.Rows.Add(row);
           
			u1 = new UncertaintyTable() { Name = "Mass flow rate", Table = t1 };
			u2 = new UncertaintyTable() { Name = "Standard volume flow rate", Table = t2 };
			// With ExcludeTableOrRow true only the mass and standard-volume tables are published.
			// Otherwise this list is replaced below with one that adds the energy table.
			InputTables = new List<UncertaintyTable>() { u1, u2 };

			if (base.ExcludeTableOrRow == false)
			{
				DataTable t3 = CommonFunctions.CreateInputTableAndColumns();
				Sum = 0.0;
                double u_Calvalue;
                string unitCV;
                string unit_Title;
                string variableNameQ;
                string unitQ;
                // The energy table takes its flow term from qs or qm, mirroring the CalVal branch
                // chosen in BlockCalculations.
                if(GetOptionGroup("CalVal").GetOption("Vol").BoolValue == true)
				{
					u_Calvalue = base.GetInput("UVolCal").InputUnit[EnergyPerStandardVolumeUnits.MJperm3];
					unitCV = $" {EnumHelper.GetDescription(EnergyPerVolumeUnits.MJperm3)}";
					unit_Title = "Standard volume flow rate";
					variableNameQ = "U(Qsv)";
					unitQ = " " + EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
					// In the volume case the expanded qs uncertainty is the input, with CVvol as
					// the sensitivity in _[6][0].
					U_k2 = (double)base.GetOutput("StdExpAbsUnc").OutputUnit;
				}
				else
				{
					u_Calvalue = base.GetInput("UMassCal").InputUnit[EnergyPerMassUnits.MJperKg];
					unitCV = $" {EnumHelper.GetDescription(EnergyPerMassUnits.MJperKg)}";
					unit_Title = "Mass flow rate";
					variableNameQ = "U(Qm)";
					unitQ = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
					U_k2 = (double)base.GetOutput("MassExpAbsUnc").OutputUnit;
				}
                var unit2222222 = $" {EnumHelper.GetDescription(EnergyPerTimeUnits.MJpers)}";
                row = t3.NewRow();
				row[0] = variableNameQ;
				row[1] = unit_Title;
				row[2] = (U_k2 + unitQ);
				row[3] = ("Normal");
				row[4] = (2);
				row[5] = ((U_k2 / 2) + unitQ);
				// _[6][0] is the CV value, so CV × flow uncertainty gives an energy-rate
				// contribution.
				row[6] = (_[6][0]);
				row[7] = ((double)(_[6][0] * (U_k2 / 2))) + unit2222222;
				t3.Rows.Add(row);
				Sum = Sum + Math.Pow(_[6][0] * (U_k2 / 2), 2);
                //----------------------------
                // ***** Uncertainty in the mass
                // or volumetric calorific value. Taken from table 1 in the Calorific value block.
                row = t3.NewRow();
				row[0] = "U(Cv)";
				row[1] = "Calorific value";
				row[2] = (u_Calvalue + unitCV);
				row[3] = ("Normal");
				row[4] = (2);
				row[5] = ((u_Calvalue / 2) + unitCV);
				// _[6][1] is the flow (qs or qm), multiplied by half the expanded CV uncertainty.
				row[6] = (_[6][1]);
				row[7] = ((double)(_[6][1] * (u_Calvalue / 2))) + unit2222222;
				t3.Rows.Add(row);
				Sum = Sum + Math.Pow(_[6][1] * (u_Calvalue / 2), 2);
				//-------------------------------------------
				row = t3.NewRow();
				t3.Rows.Add(row);
				row = t3.NewRow();
				row[6] = ("√Σ(ci·ui)²");
				row[7] = Math.Sqrt(Sum) + unit2222222;
				t3.Rows.Add(row);
				UncertaintyTable u33 = new UncertaintyTable() { Name = "Energy flow rate", Table = t3 };

				// The energy table is appended only in this branch. The list keeps the order mass,
				// standard volume, energy.
				InputTables = new List<UncertaintyTable>() { u1, u2, u33 };
			}
		}
		#endregion

		// -------------------------------------------------------------------------------
		private void UpdateOutputTable()
		{
            // The summary table is shown in per-hour units, whereas the outputs are declared per
            // second. The conversion happens through the OutputUnit indexer.
            var unit1 = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
            var table = CommonFunctions.CreateOutputTableAndColumns();
			var row = table.NewRow();

			row[0] = "qm";
			row[1] = "Mass flow rate";
            row[2] = $"{ GetOutput("MassFlowRate").OutputUnit[MassPerTimeUnits.KgPerhr]} {unit1}";
            row[3] = $"{ GetOutput("MassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr]} {unit1}";
            row[4] = "Normal";
			// The coverage factor column shows the user's k, which the single-meter expanded
			// uncertainties use.
			row[5] = (double)kfactor.InputUnit;
			row[6] = $"{ GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr] } {unit1}";
            // The relative uncertainty is read in per cent and given a literal % suffix.
            row[7] = (GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %");
			table.Rows.Add(row);
            
            unit1 = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);
            row = table.NewRow();
			row[0] = "qs";
			row[1] = "Standard volume flow rate";
            row[2] = $"{ GetOutput("StdFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr]} {unit1}";
            row[3] = $"{ GetOutput("StdStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr]} {unit1}";
            row[4] = "Normal";
			row[5] = (double)kfactor.InputUnit;
            row[6] = $"{ GetOutput("StdExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr]} {unit1}";
            row[7] = (GetOutput("StdExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %");
			table.Rows.Add(row);

			// The energy row follows the same ExcludeTableOrRow rule as the energy input table.
			if (base.ExcludeTableOrRow == false)
			{
				unit1 = EnumHelper.GetDescription(EnergyPerTimeUnits.MJperhr);
				row = table.NewRow();
                row[0] = "qe";
				row[1] = "Energy flow rate";
                row[2] = $"{ GetOutput("EnergyFlowRate").OutputUnit[EnergyPerTimeUnits.MJperhr] } {unit1}";
                row[3] = $"{ GetOutput("EnergyStdAbsUnc").OutputUnit[EnergyPerTimeUnits.MJperhr] } {unit1}";
                row[4] = "Normal";
				row[5] = (double)kfactor.InputUnit;
                row[6] = $"{ GetOutput("EnergyExpAbsUnc").OutputUnit[EnergyPerTimeUnits.MJperhr] } {unit1}";
                row[7] = (GetOutput("EnergyExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %");
				table.Rows.Add(row);
			}
			// Replaces any earlier summary table as a whole.
			OutputTable = table;
		}
	}
}
