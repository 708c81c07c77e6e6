/*
 * Works out a gas mixture's molecular weight and its uncertainty. The value itself comes from one
 * of four sub-calculations (c111, c156, c263, c318), chosen by the reference and standard options.
 * CalculateMolWeight copies this calculation's options and composition into the chosen
 * sub-calculation and reads back its molecular-weight output. Each c0–c21 output then nudges one
 * component up and down in that same sub-calculation to get a central-difference sensitivity.
 * BlockCalculations combines the per-component values, PD_Div divisors, sensitivities and an
 * equation-of-state term through CommonFunctions.Fun_Comb_Unc. The sub-calculation instances are
 * shared mutable state, so they must be configured before sensitivities are taken, and four
 * methods that branch on the same options must stay in step.
 */
namespace Mitevik.UncertaintyPlus.Library
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Globalization;
	using System.Linq;
	using Mitevik.Pelrevo.Calculation;
	using Mitevik.Pelrevo.Calculation.Impl;
	using Mitevik.UncertaintyPlus.Model;
	using Mitevik.UnitConverter;

	/// <summary>
	/// Molecular Weight uncertainty calculation.
	/// </summary>
	public class BL006MolWeight : CompositionCalculation
	{
		/// <summary>
		/// Declare consts to fully track Calculation Revisions.
		/// </summary>
		public const string CalcTitle = "Molecular Weight";
		public const int CalcRevision = 1;
		/// <summary>
		/// The constructor parses this string with the en-GB culture, so it must stay in
		/// day/month/year form or DateTime.Parse will misread it or throw.
		/// </summary>
		public const string CalcLastModified = "18/03/2022";

		/// <summary>
		/// One divisor per component index 0–21, in the same order as the fractions array in
		/// BlockCalculations, the c0–c21 outputs, GetSubCalcId and the input-table rows. Each
		/// component's value is divided by its entry to get the standard uncertainty that is
		/// multiplied by the sensitivity. It can be replaced through PDDivArray, and every reader
		/// indexes up to 21, so it must keep at least 22 entries.
		/// </summary>
		private double[] PD_Div = new double[] { 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };

		#region [AGA 8 Option]
		/// <summary>
		/// AGA 8 Option
		/// </summary>
		private Option aga8Option;
		#endregion

		#region [ASTM Option]
		/// <summary>
		/// ASTM Option
		/// </summary>
		private Option astmOption;
		#endregion

		#region [ISO Option]
		/// <summary>
		/// ISO 6976 Option
		/// </summary>
		private Option iso6976Option;
		#endregion

		#region [C111 Sub Calculation]
		/// <summary>
		/// C111 Calculation.
		/// </summary>
		private C111 c111 = new C111();

		/// <summary>
		/// C111 Standard Option
		/// </summary>
		private Option c11183Std;
		/// <summary>
		/// The other three standard options of the c111 group. ConfigureC111 tests 83, 89 and 95 in
		/// that order and treats any other state as 2016, so c11116Std is never read directly.
		/// </summary>
		private Option c11189Std;
		private Option c11195Std;
		private Option c11116Std;

		/// <summary>
		/// Kept as a field so InitActivations can let iso6976Option activate the whole group, while
		/// the individual options gate the matching reference-temperature groups.
		/// </summary>
		private OptionGroup c111StdGroup;
		#endregion

		#region [C156 Sub Calculation]
		/// <summary>
		/// C156 Calculation.
		/// </summary>
		private C156 c156 = new C156();
		#endregion

		#region [C263 Sub Calculation]
		/// <summary>
		/// C263 Calculation.
		/// </summary>
		private C263 c263 = new C263();
		#endregion

		#region [C318 Sub Calculation]
		/// <summary>
		/// C318 Calculation.
		/// </summary>
		private C318 c318 = new C318();
		#endregion
		/// <summary>
		/// K factor input.
		/// </summary>
		private Input kfactor;

		/// <summary>
		/// Uncertainty in Equation of State Input.
		/// </summary>
		private Input ueosInput;

		/// <summary>
		/// Components to be reassigned (name, formula, component reassigned to).
		/// </summary>
		protected List<Tuple<string, string, string>> reAllocationTable = new List<Tuple<string, string, string>>
		{
			new Tuple<string, string, string> ("Methanol(Methyl alcohol)","  CH4O","Ethane"),
			new Tuple<string, string, string> ("Methanethiol(Methyl mercaptan)", "  CH4S","Propane"),
			new Tuple<string, string, string> ("Acetylene(Ethyne)","C2H2","Ethane" ),
			new Tuple<string, string, string> ("Ethylene(Ethene)","C2H4","Ethane"),
			new Tuple<string, string, string> ("Propadiene","C3H4","Propane"),
			new Tuple<string, string, string> ("Propylene(Propene)"," C3H6","Propane"),
			new Tuple<string, string, string> ("1,2 - Butadiene"," C4H6","Butane"),
			new Tuple<string, string, string> ("1,3 - Butadiene"," C4H6","Butane"),
			new Tuple<string, string, string> ("1 - Butene"," C4H8","Butane"),
			new Tuple<string, string, string> ("cis - 2 - Butene","C4H8 ","Butane"),
			new Tuple<string, string, string> ("trans - 2 - Butene"," C4H8 ","Butane"),
			new Tuple<string, string, string> ("2 - Methylpropene"," C4H8 ","Butane"),
			new Tuple<string, string, string> ("1 - Pentene"," C5H10","Pentane"),
			new Tuple<string, string, string> ("Cyclopentane"," C5H10 ","Pentane"),
			new Tuple<string, string, string> ("2-Dimethylpropane (Neopentane)","C5H12","Pentane"),
			new Tuple<string, string, string> ("Methylcyclopentane","  C6H12","Hexane"),
			new Tuple<string, string, string> ("Cyclohexane","  C6H12","Hexane"),
			new Tuple<string, string, string> ("2 - Methylpentane","  C6H14","Hexane"),
			new Tuple<string, string, string> ("3 - Methylpentane","  C6H14","Hexane"),
			new Tuple<string, string, string> ("2,2 - Dimethylbutane","  C6H14","Hexane"),
			new Tuple<string, string, string> ("2,3 - Dimethylbutane","  C6H14","Hexane"),
			new Tuple<string, string, string> ("Benzene","  C6H6","Pentane"),
			new Tuple<string, string, string> ("All other C6 hydrocarbons","","Hexane"),
			new Tuple<string, string, string> ("Ethylcyclopentane","  C7H14","Heptane"),
			new Tuple<string, string, string> ("Methylcyclohexane","  C7H14","Heptane"),
			new Tuple<string, string, string> ("Toluene(Methylbenzene)","  C7H8 ","Hexane"),
			new Tuple<string, string, string> ("All other C7 hydrocarbons","","Heptane"),
			new Tuple<string, string, string> ("Ethylbenzene","  C8H10","Heptane"),
			new Tuple<string, string, string> ("o - Xylene","  C8H10","Heptane"),
			new Tuple<string, string, string> ("Ethylcyclohexane","  C8H16","Octane"),
			new Tuple<string, string, string> ("All other C8 hydrocarbons","","Octane"),
			new Tuple<string, string, string> ("All other C9 hydrocarbons","","Nonane"),
			new Tuple<string, string, string> ("All other C10 hydrocarbons","","Decane"),
			new Tuple<string, string, string> ("All higher hydrocarbons","","Decane"),
			new Tuple<string, string, string> ("Carbonyl sulfide(Carbon oxysulfide)","COS","Butane"),
			new Tuple<string, string, string> ("Carbon disulfide","CS2","Pentane"),
			new Tuple<string, string, string> ("Hydrogen cyanide","HCN","Ethane"),
			new Tuple<string, string, string> ("Nitrous oxide","N2O","Carbon dioxide"),
			new Tuple<string, string, string> ("Neon","Ne","Argon"),
			new Tuple<string, string, string> ("Ammonia","NH3","Methane"),
			new Tuple<string, string, string> ("Sulfur dioxide","SO2","Butane")
		};

		#region [Constructors]
		/// <summary>
		/// <para>Initializes a new instance of the <see cref="BL006MolWeight"/> class.</para>
		/// </summary>
		public BL006MolWeight()
		{
			// Calculation metadata: the title and revision come from the class constants, and the
			// last-modified string is parsed into a DateTime.
			this.UncertaintyRef = "BL-006MolWeight";
			this.Title = BL006MolWeight.CalcTitle;
			this.Revision = BL006MolWeight.CalcRevision;
			this.LastModified = DateTime.Parse(BL006MolWeight.CalcLastModified, new CultureInfo("en-GB", false));

			// Hands the two table builders to the base class through its delegate properties, so
			// the tables can be rebuilt from outside this constructor as well.
			this.UpdateInputTablesMethod = new Action(this.UpdateInputTable);
			this.UpdateOutputTableMetod = new Action(this.UpdateOutputTable);

			// Builds both tables at once, which runs BlockCalculations and through it the
			// molecular-weight and sensitivity outputs. Any state those outputs read must
			// therefore exist by the end of the constructor.
			this.UpdateInputTable();
			this.UpdateOutputTable();
		}
		#endregion

		#region [Init Overrides]
		/// <inheritdoc/>
		protected override void InitOptionGroups()
		{
			// The "Calc" group chooses the reference path: aga8Option (the default), astmOption or
			// iso6976Option. ConfigureSubCalc, GetMolWeightFromSubCalc, CalculateSensitivity and
			// GetSubCalcId all test aga8Option first, then astmOption, and fall through to the
			// c111 path otherwise.
			OptionGroup optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
			this.aga8Option = optionGroup.AddOption("AGA", true, true, "AGA 8");
			this.astmOption = optionGroup.AddOption("ASTM", false, true, "ASTM D3588");
			this.iso6976Option = optionGroup.AddOption("ISO", false, true, "ISO 6976");

			// The option ids here ("85", "94", "2017") are copied by id into c156's "Std" group by
			// ConfigureC156, so they must match ids that exist there. The "2017" option also
			// switches the AGA path from c156 to c318.
			optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "Std", "Standard");
			optionGroup.AddOption("85", false, true, "1985");
			optionGroup.AddOption("94", false, true, "1994");
			optionGroup.AddOption("2017", true, true, "2017");

			// The checked id (iPentane or nPentane) is copied to the "addto" group of c156 or
			// c318, so these ids must exist in both.
			optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "addto", "Add neo-Pentane to");
			optionGroup.AddOption("iPentane", true);
			optionGroup.AddOption("nPentane");

			// Only c318 receives this choice. ConfigureC318 copies the checked option's id into
			// its own "calcmethod" group.
			optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "calcmethod", "Calculation Method");
			optionGroup.AddOption("No Phase checks");
			optionGroup.AddOption("Two Phase check", true);
			optionGroup.AddOption("Liquid Phase check");

			// Whether ExtendedAnalysis is set decides two things: whether the trace-component
			// inputs are active (InitActivations), and whether ConfigureC318 passes all of them on
			// or only neo-pentane.
			optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "Gas Analysis", "Gas Analysis");
			optionGroup.AddNamedOption("NoExtendedAnalysis", "No Extended Analysis", true);
			optionGroup.AddNamedOption("ExtendedAnalysis", "Extended Analysis");

			// The checked option's id is copied into c263's group of the same id by ConfigureC263,
			// so the ids "1989Optn" to "2009Optn" must match there.
			optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "TabYrOptnGp", "GPA 2145 physical constants reference table");
			optionGroup.AddNamedOption("1989Optn", "1989", true);
			optionGroup.AddNamedOption("2000Optn", "2000");
			optionGroup.AddNamedOption("2003Optn", "2003");
			optionGroup.AddNamedOption("2009Optn", "2009");

			// The assignment chain keeps the group in c111StdGroup and in the local variable, so
			// the options below are added to the same group that InitActivations later refers to.
			this.c111StdGroup = optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "C111Std", "Standard");
			this.c11183Std = optionGroup.AddOption("83", false, true, "1983");
			this.c11189Std = optionGroup.AddOption("89", false, true, "1989");
			this.c11195Std = optionGroup.AddOption("95", false, true, "1995");
			this.c11116Std = optionGroup.AddOption("16", true, true, "2016");

			// One reference-temperature group per c111 standard. Each later group offers a
			// superset of the earlier ones: four, five, seven and eight options. ConfigureC111
			// reads only the group that matches the selected standard and maps the checked id onto
			// c111's single "RefTemp" group.
			optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "RefTemp83", "Reference Temperature (Combustion/Metering)");
			optionGroup.AddNamedOption("25_0", "25/0", true, true);
			optionGroup.AddNamedOption("15_0", "15/0", false, true);
			optionGroup.AddNamedOption("0_0", "0/0", false, true);
			optionGroup.AddNamedOption("15_15", "15/15", false, true);

			// The group for the 89 standard adds 25/20 to the four options of the 83 group.
			// ConfigureC111 falls through to 25_20 when none of the first four is set.
			optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "RefTemp89", "Reference Temperature (Combustion/Metering)");
			optionGroup.AddNamedOption("25_0", "25/0", true, true);
			optionGroup.AddNamedOption("15_0", "15/0", false, true);
			optionGroup.AddNamedOption("0_0", "0/0", false, true);
			optionGroup.AddNamedOption("15_15", "15/15", false, true);
			optionGroup.AddNamedOption("25_20", "25/20", false, true);

			// The group for the 95 standard adds 20/20 and 25/15. ConfigureC111's fallback for
			// this group is 25_15.
			optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "RefTemp95", "Reference Temperature (Combustion/Metering)");
			optionGroup.AddNamedOption("25_0", "25/0", true, true);
			optionGroup.AddNamedOption("15_0", "15/0", false, true);
			optionGroup.AddNamedOption("0_0", "0/0", false, true);
			optionGroup.AddNamedOption("15_15", "15/15", false, true);
			optionGroup.AddNamedOption("25_20", "25/20", false, true);
			optionGroup.AddNamedOption("20_20", "20/20", false, true);
			optionGroup.AddNamedOption("25_15", "25/15", false, true);

			// The group for the 2016 standard adds 60/60, which is ConfigureC111's fallback when
			// no earlier option in this group is set.
			optionGroup = this.AddOptionGroup(OptionGroupType.Radio, "RefTemp16", "Reference Temperature (Combustion/Metering)");
			optionGroup.AddNamedOption("25_0", "25/0", true, true);
			optionGroup.AddNamedOption("15_0", "15/0", false, true);
			optionGroup.AddNamedOption("0_0", "0/0", false, true);
			optionGroup.AddNamedOption("15_15", "15/15", false, true);
			optionGroup.AddNamedOption("25_20", "25/20", false, true);
			optionGroup.AddNamedOption("20_20", "20/20", false, true);
			optionGroup.AddNamedOption("25_15", "25/15", false, true);
			optionGroup.AddNamedOption("60_60", "60/60", false, true);
		}

		/// <summary>
		/// Virtual so a derived calculation can create the trace-component inputs differently.
		/// InitActivations and ConfigureC318 look these inputs up by the same trimmed names, so any
		/// override must keep those ids.
		/// </summary>
		protected virtual void InitReallocationInputs()
		{
			foreach (var item in this.reAllocationTable)
			{
				// The boolean argument of AddInput is true only for the entry whose name contains
				// "Neopentane", the one input that InitActivations ties to the 2017 option rather
				// than to extended analysis.
				bool isAllocatedTo = item.Item1.Trim().Contains("Neopentane");
				// The trimmed name becomes the input id and the label is the name followed by the
				// trimmed formula. Each input starts at 0 in percent. Names must be unique because
				// GetInput is keyed on them; the two butadienes, for example, differ only by their
				// locants.
				this.AddInput("Fluids", "Components to be reassigned", item.Item1.Trim(), item.Item1.Trim() + " " + item.Item2.Trim(), 0, isAllocatedTo, new UTFactor(), FactorUnits.PerCent);
			}
		}

		/// <inheritdoc/>
		protected override void InitInputs()
		{
			// The coverage factor, default 2. BlockCalculations uses it as the divisor of the
			// equation-of-state term and passes it to Fun_Comb_Unc. The tables show it as the
			// divisor for that row and for the final result.
			this.kfactor = this.AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, true, new UTScalar(), ScalarUnits.Scalar);
			// Base conditions. BasePress is forwarded to c156, c318, c263 and, for the 2016
			// standard only, c111. BaseTemp is forwarded only on the AGA paths.
			this.AddInput("Inputs", "BasePress", "Base pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
			this.AddInput("Inputs", "BaseTemp", "Base temperature", 15, false, new UTTemperature(), TemperatureUnits.Celcius);
			// Relative uncertainty of the equation of state, default 0.1 %. BlockCalculations
			// multiplies it by the molecular weight to form the last budget term.
			this.ueosInput = this.AddInput("Inputs", "UEOS", "Uncertainty in equation of state", 0.1, true, new UTFactor(), FactorUnits.PerCent);

			// The trace-component inputs are created here, before base.InitInputs is called.
			InitReallocationInputs();
			base.InitInputs();
		}

		/// <inheritdoc/>
		protected override void InitConstants()
		{
		}

		/// <inheritdoc/>
		protected override void InitIntermediates()
		{
		}

		/// <inheritdoc/>
		protected override void InitOutputs()
		{
			// Sensitivity outputs c0 to c21, each passing its own index and that component's
			// uncertainty input to CalculateSensitivity. The index must match the position of the
			// same component in PD_Div, GetSubCalcId and the fractions array, or the wrong input
			// would be perturbed.
			this.AddOutput("Coefficients", "c0", () => this.CalculateSensitivity(0, (double)this.methaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c1", () => this.CalculateSensitivity(1, (double)this.ethaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c2", () => this.CalculateSensitivity(2, (double)this.propaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c3", () => this.CalculateSensitivity(3, (double)this.nButaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c4", () => this.CalculateSensitivity(4, (double)this.iButaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c5", () => this.CalculateSensitivity(5, (double)this.nPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c6", () => this.CalculateSensitivity(6, (double)this.iPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c7", () => this.CalculateSensitivity(7, (double)this.neoPentaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c8", () => this.CalculateSensitivity(8, (double)this.nHexaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c9", () => this.CalculateSensitivity(9, (double)this.nHeptaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c10", () => this.CalculateSensitivity(10, (double)this.nOctaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c11", () => this.CalculateSensitivity(11, (double)this.nNonaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c12", () => this.CalculateSensitivity(12, (double)this.nDecaneMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c13", () => this.CalculateSensitivity(13, (double)this.nitrogenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c14", () => this.CalculateSensitivity(14, (double)this.carbonDioxideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c15", () => this.CalculateSensitivity(15, (double)this.hydrogenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c16", () => this.CalculateSensitivity(16, (double)this.waterMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c17", () => this.CalculateSensitivity(17, (double)this.hydrogenSulphideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c18", () => this.CalculateSensitivity(18, (double)this.heliumMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c19", () => this.CalculateSensitivity(19, (double)this.argonMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c20", () => this.CalculateSensitivity(20, (double)this.carbonMonoxideMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			this.AddOutput("Coefficients", "c21", () => this.CalculateSensitivity(21, (double)this.oxygenMolInput.InputUnit), false, new UTScalar(), ScalarUnits.Scalar);
			// The equation-of-state term already carries the molecular weight (molWeight × eos),
			// so its sensitivity is the constant 1.
			this.AddOutput("Coefficients", "c22", () => 1, false, new UTScalar(), ScalarUnits.Scalar);

			// Groups the value and its three uncertainty outputs. Each uncertainty lambda calls
			// BlockCalculations anew and picks one element of its first array: index 2 is the
			// standard absolute value, 0 the expanded absolute and 1 the expanded relative.
			this._outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
			{
				Value = base.AddOutput("Outputs", "MolWeight", CalcTitle, CalculateMolWeight, true, new UTMassPerMole(), MassPerMoleUnits.gPerMole),
				AbsoluteUncertaintyStandard = base.AddOutput("Outputs", "StdAbsMolWeight", "Absolute uncertainty in Molecular Weight (Standard)", () => this.BlockCalculations()[0][2], true, new UTMassPerMole(), MassPerMoleUnits.gPerMole),
				AbsoluteUncertaintyExpanded = base.AddOutput("Outputs", "ExpAbsMolWeight", "Absolute uncertainty in Molecular Weight (Expanded)", () => this.BlockCalculations()[0][0], true, new UTMassPerMole(), MassPerMoleUnits.gPerMole),
				RelativeUncertaintyExpanded = base.AddOutput("Outputs", "ExpRelMolWeight", "Relative uncertainty in Molecular Weight (Expanded)", () => this.BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
			});
		}

		/// <summary>
		/// Virtual hook called from InitActivations with the 2017 option. By default it makes that
		/// option activate only the neo-pentane trace input.
		/// </summary>
		protected virtual void InitReallocationActivations(Option option)
		{
			option.Activates(GetInput("2-Dimethylpropane (Neopentane)"));
		}

		/// <inheritdoc/>
		protected override void InitActivations()
		{
			// Picking aga8Option activates the standard and add-to groups and both base-condition
			// inputs, all of which the AGA configure methods read.
			this.aga8Option.Activates(this.GetOptionGroup("Std"));
			this.aga8Option.Activates(this.GetOptionGroup("addto"));
			this.aga8Option.Activates(this.GetInput("BasePress"));
			this.aga8Option.Activates(this.GetInput("BaseTemp"));

			// The 2017 standard option gates the choices that only c318 uses, and also the add-to
			// group, which aga8Option activates as well.
			var otpnCalcMethod2017 = this.GetOptionGroup("Std").GetOption("2017");

			otpnCalcMethod2017.Activates(this.GetOptionGroup("calcmethod"));
			otpnCalcMethod2017.Activates(this.GetOptionGroup("addto"));
			otpnCalcMethod2017.Activates(this.GetOptionGroup("Gas Analysis"));
			InitReallocationActivations(otpnCalcMethod2017);

			// The remaining trace-component inputs are activated by extended analysis instead of
			// by the 2017 option. This matches ConfigureC318, which forwards them only when that
			// option is set.
			var optionExtendedAnalysis = this.GetOptionGroup("Gas Analysis").GetOption("ExtendedAnalysis");

			foreach (var item in this.reAllocationTable)
			{
				// The neo-pentane entry is skipped here because InitReallocationActivations
				// already ties it to the 2017 option.
				if (!item.Item1.Trim().Contains("Neopentane"))
				{
					optionExtendedAnalysis.Activates(this.GetInput(item.Item1.Trim()));
				}
			}
			// The ASTM path reads only the table-year group and the base pressure, as
			// ConfigureC263 shows.
			this.astmOption.Activates(this.GetOptionGroup("TabYrOptnGp"));
			this.astmOption.Activates(this.GetInput("BasePress"));

			// Each reference-temperature group is activated together with its own c111 standard
			// option, so only the group for the selected standard is shown.
			this.iso6976Option.Activates(this.c111StdGroup);
			this.iso6976Option.Activates(this.GetOptionGroup("RefTemp83"), this.c11183Std);
			this.iso6976Option.Activates(this.GetOptionGroup("RefTemp89"), this.c11189Std);
			this.iso6976Option.Activates(this.GetOptionGroup("RefTemp95"), this.c11195Std);
			this.iso6976Option.Activates(this.GetOptionGroup("RefTemp16"), this.c11116Std);
		}
		#endregion

		#region [Extra Methods]
		/// <summary>
		/// Assembles the uncertainty budget and returns three arrays: [0] the result of
		/// CommonFunctions.Fun_Comb_Unc, [1] the 23 sensitivities, and [2] the single
		/// equation-of-state term. Reading the MolWeight and c-outputs here evaluates the molecular
		/// weight and every sensitivity, so one call can run the chosen sub-calculation many times.
		/// </summary>
		private double[][] BlockCalculations()
		{
			double[] result;
			// The molecular weight, used both as the base of the equation-of-state term and as an
			// argument to Fun_Comb_Unc.
			double molWeight = (double)this.GetOutput("MolWeight").OutputUnit;
			// The cast yields whatever value the input's InputUnit converts to as a double. The
			// product below therefore uses that number as a multiplier of the molecular weight.
			double eos = (double)this.ueosInput.InputUnit;
			// Entries 0–21 are the component uncertainty inputs in percent, in the fixed component
			// order. Entry 22 is the equation-of-state term. For example, a molecular weight of 18
			// and an eos value of 0.001 give 0.018.
			double[] fractions = new double[]
			{
				this.methaneMolInput.InputUnit[FactorUnits.PerCent],
				this.ethaneMolInput.InputUnit[FactorUnits.PerCent],
				this.propaneMolInput.InputUnit[FactorUnits.PerCent],
				this.nButaneMolInput.InputUnit[FactorUnits.PerCent],
				this.iButaneMolInput.InputUnit[FactorUnits.PerCent],
				this.nPentaneMolInput.InputUnit[FactorUnits.PerCent],
				this.iPentaneMolInput.InputUnit[FactorUnits.PerCent],
				this.neoPentaneMolInput.InputUnit[FactorUnits.PerCent],
				this.nHexaneMolInput.InputUnit[FactorUnits.PerCent],
				this.nHeptaneMolInput.InputUnit[FactorUnits.PerCent],
				this.nOctaneMolInput.InputUnit[FactorUnits.PerCent],
				this.nNonaneMolInput.InputUnit[FactorUnits.PerCent],
				this.nDecaneMolInput.InputUnit[FactorUnits.PerCent],
				this.nitrogenMolInput.InputUnit[FactorUnits.PerCent],
				this.carbonDioxideMolInput.InputUnit[FactorUnits.PerCent],
				this.hydrogenMolInput.InputUnit[FactorUnits.PerCent],
				this.waterMolInput.InputUnit[FactorUnits.PerCent],
				this.hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent],
				this.heliumMolInput.InputUnit[FactorUnits.PerCent],
				this.argonMolInput.InputUnit[FactorUnits.PerCent],
				this.carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent],
				this.oxygenMolInput.InputUnit[FactorUnits.PerCent],
				molWeight * eos
			};

			// Sensitivities in the same 23-slot order. c22 is always 1, so the equation-of-state
			// term enters the budget unscaled.
			double[] sensitivities = new double[]
			{
				(double)base.GetOutput("c0").OutputUnit,
				(double)base.GetOutput("c1").OutputUnit,
				(double)base.GetOutput("c2").OutputUnit,
				(double)base.GetOutput("c3").OutputUnit,
				(double)base.GetOutput("c4").OutputUnit,
				(double)base.GetOutput("c5").OutputUnit,
				(double)base.GetOutput("c6").OutputUnit,
				(double)base.GetOutput("c7").OutputUnit,
				(double)base.GetOutput("c8").OutputUnit,
				(double)base.GetOutput("c9").OutputUnit,
				(double)base.GetOutput("c10").OutputUnit,
				(double)base.GetOutput("c11").OutputUnit,
				(double)base.GetOutput("c12").OutputUnit,
				(double)base.GetOutput("c13").OutputUnit,
				(double)base.GetOutput("c14").OutputUnit,
				(double)base.GetOutput("c15").OutputUnit,
				(double)base.GetOutput("c16").OutputUnit,
				(double)base.GetOutput("c17").OutputUnit,
				(double)base.GetOutput("c18").OutputUnit,
				(double)base.GetOutput("c19").OutputUnit,
				(double)base.GetOutput("c20").OutputUnit,
				(double)base.GetOutput("c21").OutputUnit,
				(double)base.GetOutput("c22").OutputUnit
			};

			// Divisors in the same order: PD_Div for the 22 components, and the coverage factor
			// for the equation-of-state term.
			double[] uis = new double[]
			{
				PD_Div[0],
				PD_Div[1],
				PD_Div[2],
				PD_Div[3],
				PD_Div[4],
				PD_Div[5],
				PD_Div[6],
				PD_Div[7],
				PD_Div[8],
				PD_Div[9],
				PD_Div[10],
				PD_Div[11],
				PD_Div[12],
				PD_Div[13],
				PD_Div[14],
				PD_Div[15],
				PD_Div[16],
				PD_Div[17],
				PD_Div[18],
				PD_Div[19],
				PD_Div[20],
				PD_Div[21],
				(double)this.kfactor.InputUnit
			};

			// The three parallel arrays must have equal length (23) and the same order. The k
			// factor is passed again as the coverage factor for the combined result.
			result = CommonFunctions.Fun_Comb_Unc(fractions, uis, sensitivities, molWeight, (double)this.kfactor.InputUnit);

			// The sensitivities and the equation-of-state term are returned alongside the result
			// so UpdateInputTable can print the same numbers without recomputing them.
			return new double[][] { result, sensitivities, new double[] { molWeight * eos } };
		}

		/// <summary>
		/// Chooses and fills the sub-calculation. With AGA it uses c318 for the 2017 standard and
		/// c156 for the others, with ASTM it uses c263, and in every other case c111.
		/// GetMolWeightFromSubCalc, CalculateSensitivity and GetSubCalcId repeat this exact
		/// branching, so all four must change together.
		/// </summary>
		private void ConfigureSubCalc()
		{
			if (this.aga8Option.BoolValue)
			{
				if (this.GetOptionGroup("Std").GetOption("2017").BoolValue) ConfigureC318();
				else ConfigureC156();
			}
			else if (this.astmOption.BoolValue)
			{
				ConfigureC263();
			}
			else
			{
				ConfigureC111();
			}
		}

		/// <summary>
		/// Reads the molecular weight from whichever sub-calculation ConfigureSubCalc chose,
		/// without configuring it. CalculateSensitivity relies on this, so it can read the result
		/// after changing a single input without the full copy overwriting that change.
		/// </summary>
		private double GetMolWeightFromSubCalc()
		{
			double molWeight;
			if (this.aga8Option.BoolValue)
			{
				if (this.GetOptionGroup("Std").GetOption("2017").BoolValue)
					molWeight = this.c318.GetOutput("CompMW").Value;
				else
					molWeight = this.c156.GetOutput("CompMW").Value;
			}
			else if (this.astmOption.BoolValue)
			{
				// c263 exposes its molecular weight under the id "Mw"; the other three
				// sub-calculations use "CompMW".
				molWeight = this.c263.GetOutput("Mw").Value;
			}
			else
			{
				molWeight = this.c111.GetOutput("CompMW").Value;
			}
			return molWeight;
		}

		/// <summary>
		/// Calculates the molecular weight.
		/// </summary>
		/// <returns><see cref="double"/>.</returns>
		private double CalculateMolWeight()
		{
			// Configuring first copies the current options and composition into the
			// sub-calculation, so the value read next reflects them.
			this.ConfigureSubCalc();
			return this.GetMolWeightFromSubCalc();
		}

		/// <summary>
		/// Fills c111 for the ISO path. It sets the tail and MW-method options, then the standard,
		/// gas-analysis flags and reference temperature for the selected standard, and finally
		/// copies the composition. The 2016 branch selects "Full" for MWCalc after "Rounded" has
		/// been set above, so that choice applies only to the 2016 standard.
		/// </summary>
		private void ConfigureC111()
		{
			this.c111.GetOptionGroup("Tails").GetOption("NoTail").Value = true;
			this.c111.GetOptionGroup("MWCalc").GetOption("Rounded").Value = true;

			OptionGroup optionGroup;
			// The reference-temperature group read here must be the one paired with the selected
			// standard. Each group's last option is the fallback when none of the earlier ones is
			// set.
			if (this.c11183Std.BoolValue)
			{
				// For the 83 and 89 standards both extended analysis and refinery trace gases are
				// switched off. The neo-pentane input is zeroed here, but the composition copy
				// below writes it again.
				this.c111.GetOptionGroup("Std").GetOption("83").Value = true;
				this.c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
				this.c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
				optionGroup = this.GetOptionGroup("RefTemp83");
				if (optionGroup.GetOption("25_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
				else if (optionGroup.GetOption("15_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
				else if (optionGroup.GetOption("0_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
				else this.c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
				this.c111.GetInput("C5H12_neo").Value = 0;
			}
			else if (this.c11189Std.BoolValue)
			{
				this.c111.GetOptionGroup("Std").GetOption("89").Value = true;
				this.c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = false;
				this.c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = false;
				optionGroup = this.GetOptionGroup("RefTemp89");
				if (optionGroup.GetOption("25_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
				else if (optionGroup.GetOption("15_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
				else if (optionGroup.GetOption("0_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
				else if (optionGroup.GetOption("15_15").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
				else this.c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
				this.c111.GetInput("C5H12_neo").Value = 0;
			}
			else if (this.c11195Std.BoolValue)
			{
				this.c111.GetOptionGroup("Std").GetOption("95").Value = true;
				// The 95 and 2016 standards switch extended analysis and refinery trace gases on.
				this.c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
				this.c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
				optionGroup = this.GetOptionGroup("RefTemp95");
				if (optionGroup.GetOption("25_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
				else if (optionGroup.GetOption("15_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
				else if (optionGroup.GetOption("0_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
				else if (optionGroup.GetOption("15_15").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
				else if (optionGroup.GetOption("25_20").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
				else if (optionGroup.GetOption("20_20").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
				else this.c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
			}
			else
			{
				this.c111.GetOptionGroup("Std").GetOption("16").Value = true;
				this.c111.GetOptionGroup("GasAnalysis").GetOption("ExtendedAnalysis").Value = true;
				this.c111.GetOptionGroup("GasAnalysis").GetOption("RefineryTraceGases").Value = true;
				this.c111.GetOptionGroup("MWCalc").GetOption("Full").Value = true;

				// Only the 2016 standard passes the base pressure on to c111.
				this.c111.GetInput("BasePress").Value = (double)this.GetInput("BasePress").InputUnit;
				optionGroup = this.GetOptionGroup("RefTemp16");
				if (optionGroup.GetOption("25_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("25_0").Value = true;
				else if (optionGroup.GetOption("15_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("15_0").Value = true;
				else if (optionGroup.GetOption("0_0").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("0_0").Value = true;
				else if (optionGroup.GetOption("15_15").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("15_15").Value = true;
				else if (optionGroup.GetOption("25_20").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("25_20").Value = true;
				else if (optionGroup.GetOption("20_20").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("20_20").Value = true;
				else if (optionGroup.GetOption("25_15").BoolValue) this.c111.GetOptionGroup("RefTemp").GetOption("25_15").Value = true;
				else this.c111.GetOptionGroup("RefTemp").GetOption("60_60").Value = true;
			}

			// Switches c111's inputs to their SI units before the double values below are written,
			// so those raw numbers are read in the units they were converted to.
			this.c111.AllInputsToSiUnit();
			// Each component is copied from the composition input's double value into c111's input
			// of the matching formula id. These are the ids GetSubCalcId returns on this path, so
			// CalculateSensitivity perturbs exactly these inputs.
			this.c111.GetInput("CH4").Value = (double)this.methaneInput.InputUnit;
			this.c111.GetInput("C2H6").Value = (double)this.ethaneInput.InputUnit;
			this.c111.GetInput("C3H8").Value = (double)this.propaneInput.InputUnit;
			this.c111.GetInput("C4H10_n").Value = (double)this.nButaneInput.InputUnit;
			this.c111.GetInput("C4H10_iso").Value = (double)this.iButaneInput.InputUnit;
			this.c111.GetInput("C5H12_n").Value = (double)this.nPentaneInput.InputUnit;
			this.c111.GetInput("C5H12_iso").Value = (double)this.iPentaneInput.InputUnit;
			this.c111.GetInput("C5H12_neo").Value = (double)this.neoPentaneInput.InputUnit;
			this.c111.GetInput("C6H14_n").Value = (double)this.nHexaneInput.InputUnit;
			this.c111.GetInput("C7H16_n").Value = (double)this.nHeptaneInput.InputUnit;
			this.c111.GetInput("C8H18_n").Value = (double)this.nOctaneInput.InputUnit;
			this.c111.GetInput("C9H20_n").Value = (double)this.nNonaneInput.InputUnit;
			this.c111.GetInput("C10H22_n").Value = (double)this.nDecaneInput.InputUnit;
			this.c111.GetInput("N2").Value = (double)this.nitrogenInput.InputUnit;
			this.c111.GetInput("CO2").Value = (double)this.carbonDioxideInput.InputUnit;
			this.c111.GetInput("O2").Value = (double)this.oxygenInput.InputUnit;
			this.c111.GetInput("CO").Value = (double)this.carbonMonoxideInput.InputUnit;
			this.c111.GetInput("H2").Value = (double)this.hydrogenInput.InputUnit;
			this.c111.GetInput("H2O").Value = (double)this.waterInput.InputUnit;
			this.c111.GetInput("H2S").Value = (double)this.hydrogenSulphideInput.InputUnit;
			this.c111.GetInput("He").Value = (double)this.heliumInput.InputUnit;
			this.c111.GetInput("Ar").Value = (double)this.argonInput.InputUnit;
		}

		/// <summary>
		/// Fills c156 for the AGA path with a standard other than 2017. It mirrors the selected
		/// standard and add-to options by id, sets line-condition units, forwards the base
		/// conditions and copies all 22 components.
		/// </summary>
		private void ConfigureC156()
		{
			this.c156.AllInputsToSiUnit();
			var optionGroupStd = this.GetOptionGroup("Std");
			// Takes the first checked option of the group. If none is set, FirstOrDefault returns
			// null and reading Id throws NullReferenceException. If the id has no counterpart in
			// c156, the result depends on c156's GetOption.
			var optionOptionStd = optionGroupStd.Options.Where(x => x.BoolValue).FirstOrDefault();
			this.c156.GetOptionGroup("Std").GetOption(optionOptionStd.Id).Value = true;

			var optionGroupAddTo = this.GetOptionGroup("addto");
			var optionAddTo = optionGroupAddTo.Options.Where(x => x.BoolValue).FirstOrDefault();
			this.c156.GetOptionGroup("addto").GetOption(optionAddTo.Id).Value = true;

			// Only the units of the line temperature and pressure are set here. No line values are
			// written.
			this.c156.GetInput("LineTemp").Units = TemperatureUnits.Celcius;
			this.c156.GetInput("LinePressure").Units = PressureUnits.psia;

			// The base values go through double casts of InputUnit, after c156's inputs were
			// switched to SI above, so both sides use the same units.
			this.c156.GetInput("BaseTemp").Value = (double)this.GetInput("BaseTemp").InputUnit;
			this.c156.GetInput("BasePressure").Value = (double)this.GetInput("BasePress").InputUnit;

			this.c156.GetInput("CH4").Value = (double)this.methaneInput.InputUnit;
			this.c156.GetInput("C2H6").Value = (double)this.ethaneInput.InputUnit;
			this.c156.GetInput("C3H8").Value = (double)this.propaneInput.InputUnit;
			this.c156.GetInput("C4H10_n").Value = (double)this.nButaneInput.InputUnit;
			this.c156.GetInput("C4H10_iso").Value = (double)this.iButaneInput.InputUnit;
			this.c156.GetInput("C5H12_n").Value = (double)this.nPentaneInput.InputUnit;
			this.c156.GetInput("C5H12_iso").Value = (double)this.iPentaneInput.InputUnit;
			this.c156.GetInput("C5H12_neo").Value = (double)this.neoPentaneInput.InputUnit;
			this.c156.GetInput("C6H14_n").Value = (double)this.nHexaneInput.InputUnit;
			this.c156.GetInput("C7H16_n").Value = (double)this.nHeptaneInput.InputUnit;
			this.c156.GetInput("C8H18_n").Value = (double)this.nOctaneInput.InputUnit;
			this.c156.GetInput("C9H20_n").Value = (double)this.nNonaneInput.InputUnit;
			this.c156.GetInput("C10H22_n").Value = (double)this.nDecaneInput.InputUnit;
			this.c156.GetInput("N2").Value = (double)this.nitrogenInput.InputUnit;
			this.c156.GetInput("CO2").Value = (double)this.carbonDioxideInput.InputUnit;
			this.c156.GetInput("H2").Value = (double)this.hydrogenInput.InputUnit;
			this.c156.GetInput("H2O").Value = (double)this.waterInput.InputUnit;
			this.c156.GetInput("H2S").Value = (double)this.hydrogenSulphideInput.InputUnit;
			this.c156.GetInput("He").Value = (double)this.heliumInput.InputUnit;
			this.c156.GetInput("Ar").Value = (double)this.argonInput.InputUnit;
			this.c156.GetInput("CO").Value = (double)this.carbonMonoxideInput.InputUnit;
			this.c156.GetInput("O2").Value = (double)this.oxygenInput.InputUnit;
		}

		/// <summary>
		/// Fills c263 for the ASTM path. It selects the "RefOptn" gas-analysis option, mirrors the
		/// table year and copies base pressure and composition. Neo-pentane, hydrogen, water,
		/// hydrogen sulphide, helium and argon are not passed on, which is why GetSubCalcId returns
		/// null for their indices here.
		/// </summary>
		private void ConfigureC263()
		{
			this.c263.GetOptionGroup("GasAnalysOptnGp").GetOption("RefOptn").Value = true;
			var optionGroupTabYrOptnGp = this.GetOptionGroup("TabYrOptnGp");
			var optionOptionTabYrOptnGp = optionGroupTabYrOptnGp.Options.Where(x => x.BoolValue).FirstOrDefault();
			// The same lookup as in ConfigureC156: the first checked option's id is set in c263's
			// group of the same name. With no option checked, Id is read from null and throws.
			this.c263.GetOptionGroup("TabYrOptnGp").GetOption(optionOptionTabYrOptnGp.Id).Value = true;

			// Unlike the other configure methods, the SI switch comes after the options are set.
			// It still comes before any input value is written.
			this.c263.AllInputsToSiUnit();
			// c263 uses its own input ids (PbInput, MethaneInput, ...). These are the ids
			// GetSubCalcId returns on the ASTM branch.
			this.c263.GetInput("PbInput").Value = (double)this.GetInput("BasePress").InputUnit;
			this.c263.GetInput("MethaneInput").Value = (double)this.methaneInput.InputUnit;
			this.c263.GetInput("EthaneInput").Value = (double)this.ethaneInput.InputUnit;
			this.c263.GetInput("PropaneInput").Value = (double)this.propaneInput.InputUnit;
			this.c263.GetInput("i-ButaneInput").Value = (double)this.iButaneInput.InputUnit;
			this.c263.GetInput("n-ButaneInput").Value = (double)this.nButaneInput.InputUnit;
			this.c263.GetInput("i-PentaneInput").Value = (double)this.iPentaneInput.InputUnit;
			this.c263.GetInput("n-PentaneInput").Value = (double)this.nPentaneInput.InputUnit;
			this.c263.GetInput("n-HexaneInput").Value = (double)this.nHexaneInput.InputUnit;
			this.c263.GetInput("n-HeptaneInput").Value = (double)this.nHeptaneInput.InputUnit;
			this.c263.GetInput("n-OctaneInput").Value = (double)this.nOctaneInput.InputUnit;
			this.c263.GetInput("n-NonaneInput").Value = (double)this.nNonaneInput.InputUnit;
			this.c263.GetInput("n-DecaneInput").Value = (double)this.nDecaneInput.InputUnit;
			this.c263.GetInput("NitrogenInput").Value = (double)this.nitrogenInput.InputUnit;
			this.c263.GetInput("CarbonDioxideInput").Value = (double)this.carbonDioxideInput.InputUnit;
			this.c263.GetInput("CarbonMonoxideInput").Value = (double)this.carbonMonoxideInput.InputUnit;
			this.c263.GetInput("OxygenInput").Value = (double)this.oxygenInput.InputUnit;
		}

		/// <summary>
		/// Fills c318 for the AGA 2017 path. It mirrors the calculation method, add-to and
		/// extended-analysis options, sets line units, forwards base conditions and the 21 main
		/// components, then the trace components as the existing note below describes.
		/// </summary>
		private void ConfigureC318()
		{
			var calculation = this.c318;

			calculation.AllInputsToSiUnit();
			var optionGroupCalcMethod2017 = this.GetOptionGroup("calcmethod");
			// As in the other configure methods, each group must have one checked option, or
			// reading Id from the null result throws.
			var optionCalcMethod2017 = optionGroupCalcMethod2017.Options.Where(x => x.BoolValue).FirstOrDefault();
			calculation.GetOptionGroup("calcmethod").GetOption(optionCalcMethod2017.Id).Value = true;

			var optionGroupAddTo = this.GetOptionGroup("addto");
			var optionAddTo2017 = optionGroupAddTo.Options.Where(x => x.BoolValue).FirstOrDefault();
			calculation.GetOptionGroup("addto").GetOption(optionAddTo2017.Id).Value = true;

			var optionGasAnalysis = this.GetOptionGroup("Gas Analysis");
			// The option is found by its id and its Value is copied into c318's matching option
			// with SetValue. If no option has that id, SingleOrDefault returns null and reading
			// Value throws.
			var ieExtendedAnalysisOptionBoolValue = optionGasAnalysis.Options.SingleOrDefault(x => x.Id == "ExtendedAnalysis");
			calculation.GetOptionGroup("Gas Analysis").GetOption("ExtendedAnalysis").SetValue(ieExtendedAnalysisOptionBoolValue.Value);


			// Line temperature and pressure get units but no values. Here the pressure unit is
			// bara, whereas c156 gets psia.
			calculation.GetInput("LineTemp").Units = TemperatureUnits.Celcius;
			calculation.GetInput("LinePressure").Units = PressureUnits.bara;

			calculation.GetInput("BaseTemp").Value = (double)this.GetInput("BaseTemp").InputUnit;
			calculation.GetInput("BasePressure").Value = (double)this.GetInput("BasePress").InputUnit;

			// No C5H12_neo value is written to c318. Neo-pentane reaches it only through the trace
			// input "2-Dimethylpropane (Neopentane)" below.
			calculation.GetInput("CH4").Value = (double)this.methaneInput.InputUnit;
			calculation.GetInput("C2H6").Value = (double)this.ethaneInput.InputUnit;
			calculation.GetInput("C3H8").Value = (double)this.propaneInput.InputUnit;
			calculation.GetInput("C4H10_n").Value = (double)this.nButaneInput.InputUnit;
			calculation.GetInput("C4H10_iso").Value = (double)this.iButaneInput.InputUnit;
			calculation.GetInput("C5H12_n").Value = (double)this.nPentaneInput.InputUnit;
			calculation.GetInput("C5H12_iso").Value = (double)this.iPentaneInput.InputUnit;
			calculation.GetInput("C6H14_n").Value = (double)this.nHexaneInput.InputUnit;
			calculation.GetInput("C7H16_n").Value = (double)this.nHeptaneInput.InputUnit;
			calculation.GetInput("C8H18_n").Value = (double)this.nOctaneInput.InputUnit;
			calculation.GetInput("C9H20_n").Value = (double)this.nNonaneInput.InputUnit;
			calculation.GetInput("C10H22_n").Value = (double)this.nDecaneInput.InputUnit;
			calculation.GetInput("N2").Value = (double)this.nitrogenInput.InputUnit;
			calculation.GetInput("CO2").Value = (double)this.carbonDioxideInput.InputUnit;
			calculation.GetInput("H2").Value = (double)this.hydrogenInput.InputUnit;
			calculation.GetInput("H2O").Value = (double)this.waterInput.InputUnit;
			calculation.GetInput("H2S").Value = (double)this.hydrogenSulphideInput.InputUnit;
			calculation.GetInput("He").Value = (double)this.heliumInput.InputUnit;
			calculation.GetInput("Ar").Value = (double)this.argonInput.InputUnit;
			calculation.GetInput("CO").Value = (double)this.carbonMonoxideInput.InputUnit;
			calculation.GetInput("O2").Value = (double)this.oxygenInput.InputUnit;

			// Trace components are passed on only with extended analysis, and by trimmed name.
			// C318 must expose inputs with the same names as reAllocationTable. Otherwise only
			// neo-pentane, which the 2017 option always activates, is passed on.
			if (ieExtendedAnalysisOptionBoolValue.BoolValue)
			{
				foreach (var item in this.reAllocationTable)
				{
					calculation.GetInput(item.Item1.Trim()).Value = this.GetInput(item.Item1.Trim()).Value;
				}
			}
			else
			{
				// Without extended analysis, only the neo-pentane trace input is copied, as a
				// double value of its InputUnit. The extended branch above copies each input's
				// Value instead.
				calculation.GetInput("2-Dimethylpropane (Neopentane)").Value = (double)this.GetInput("2-Dimethylpropane (Neopentane)").InputUnit;
			}
		}

		/// <summary>
		/// Builds the uncertainty budget table: one row per component, one row for the
		/// equation-of-state term, an empty separator row and a total row. Each component row shows
		/// its value, its divisor, value ÷ divisor as the standard uncertainty, its sensitivity and
		/// their product. The squares of those products are summed as the rows are built.
		/// </summary>
		private void UpdateInputTable()
		{
			DataTable dataTable = CommonFunctions.CreateInputTableAndColumns();
			string percent = " %";
			// One call evaluates the molecular weight and all sensitivities. Element [1] holds the
			// sensitivities and element [2] the equation-of-state term used at the end.
			var blockCalculations = this.BlockCalculations();
			double[] result = blockCalculations[1];
			double sumSquares = 0;
			var unitMolWeight = this.GetOutput("MolWeight").Units;

			// The unit label of the MolWeight output, with a leading space, appended to every
			// contribution and to the total.
			string unitString = " " + EnumHelper.GetDescription(unitMolWeight);

			DataRow newRow;
			{
				newRow = dataTable.NewRow();
				newRow[0] = "CH₄";
				// Every row takes its name from the composition input (methaneInput, ethaneInput,
				// ...) but its numbers from the matching uncertainty input (methaneMolInput, ...),
				// both read in percent.
				newRow[1] = this.methaneInput.Name;
				newRow[2] = this.methaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				// Column 4 shows the divisor and column 5 the value divided by it. For example,
				// 0.2 % with a divisor of 2 shows 0.1 %.
				newRow[4] = PD_Div[0];
				newRow[5] = (this.methaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[0]).ToString() + percent;
				newRow[6] = result[0];
				// The contribution is the standard uncertainty times the sensitivity. For example,
				// 0.1 % × 0.5 gives 0.05 in the molecular-weight unit.
				newRow[7] = ((this.methaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[0]) * result[0]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				// Squares are accumulated for the root-sum-square total shown in the last row.
				// Every component row repeats this step with its own index.
				sumSquares += (Math.Pow((this.methaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[0]) * result[0], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "C₂H₆";
				newRow[1] = this.ethaneInput.Name;
				newRow[2] = this.ethaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[1];
				newRow[5] = (this.ethaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[1]).ToString() + percent;
				newRow[6] = result[1];
				newRow[7] = ((this.ethaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[1]) * result[1]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.ethaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[1]) * result[1], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "C₃H₈";
				newRow[1] = this.propaneInput.Name;
				newRow[2] = this.propaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[2];
				newRow[5] = (this.propaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[2]).ToString() + percent;
				newRow[6] = result[2];
				newRow[7] = ((this.propaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[2]) * result[2]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.propaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[2]) * result[2], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "nC₄H₁₀";
				newRow[1] = this.nButaneInput.Name;
				newRow[2] = this.nButaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[3];
				newRow[5] = (this.nButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[3]).ToString() + percent;
				newRow[6] = result[3];
				newRow[7] = ((this.nButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[3]) * result[3]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.nButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[3]) * result[3], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "iC₄H₁₀";
				newRow[1] = this.iButaneInput.Name;
				newRow[2] = this.iButaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[4];
				newRow[5] = (this.iButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[4]).ToString() + percent;
				newRow[6] = result[4];
				newRow[7] = ((this.iButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[4]) * result[4]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.iButaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[4]) * result[4], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "nC₅H₁₂";
				newRow[1] = this.nPentaneInput.Name;
				newRow[2] = this.nPentaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[5];
				newRow[5] = (this.nPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[5]).ToString() + percent;
				newRow[6] = result[5];
				newRow[7] = ((this.nPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[5]) * result[5]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.nPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[5]) * result[5], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "iC₅H₁₂";
				newRow[1] = this.iPentaneInput.Name;
				newRow[2] = this.iPentaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[6];
				newRow[5] = (this.iPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[6]).ToString() + percent;
				newRow[6] = result[6];
				newRow[7] = ((this.iPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[6]) * result[6]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.iPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[6]) * result[6], 2));
			}
			{
				newRow = dataTable.NewRow();
				// The neo-pentane row is built even on paths where GetSubCalcId returns null for
				// index 7. In that case its sensitivity is 0 and so is its contribution.
				newRow[0] = "neoC₅H₁₂";
				newRow[1] = this.neoPentaneInput.Name;
				newRow[2] = this.neoPentaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[7];
				newRow[5] = (this.neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[7]).ToString() + percent;
				newRow[6] = result[7];
				newRow[7] = ((this.neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[7]) * result[7]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.neoPentaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[7]) * result[7], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "nC₆H₁₄";
				newRow[1] = this.nHexaneInput.Name;
				newRow[2] = this.nHexaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[8];
				newRow[5] = (this.nHexaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[8]).ToString() + percent;
				newRow[6] = result[8];
				newRow[7] = ((this.nHexaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[8]) * result[8]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.nHexaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[8]) * result[8], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "nC₇H₁₆";
				newRow[1] = this.nHeptaneInput.Name;
				newRow[2] = this.nHeptaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[9];
				newRow[5] = (this.nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[9]).ToString() + percent;
				newRow[6] = result[9];
				newRow[7] = ((this.nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[9]) * result[9]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.nHeptaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[9]) * result[9], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "nC₈H₁₈";
				newRow[1] = this.nOctaneInput.Name;
				newRow[2] = this.nOctaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[10];
				newRow[5] = (this.nOctaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[10]).ToString() + percent;
				newRow[6] = result[10];
				newRow[7] = ((this.nOctaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[10]) * result[10]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.nOctaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[10]) * result[10], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "nC₉H₂₀";
				newRow[1] = this.nNonaneInput.Name;
				newRow[2] = this.nNonaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[11];
				newRow[5] = (this.nNonaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[11]).ToString() + percent;
				newRow[6] = result[11];
				newRow[7] = ((this.nNonaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[11]) * result[11]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.nNonaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[11]) * result[11], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "nC₁₀H₂₂";
				newRow[1] = this.nDecaneInput.Name;
				newRow[2] = this.nDecaneMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[12];
				newRow[5] = (this.nDecaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[12]).ToString() + percent;
				newRow[6] = result[12];
				newRow[7] = ((this.nDecaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[12]) * result[12]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.nDecaneMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[12]) * result[12], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "N₂";
				newRow[1] = this.nitrogenInput.Name;
				newRow[2] = this.nitrogenMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[13];
				newRow[5] = (this.nitrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[13]).ToString() + percent;
				newRow[6] = result[13];
				newRow[7] = ((this.nitrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[13]) * result[13]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.nitrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[13]) * result[13], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "CO₂";
				newRow[1] = this.carbonDioxideInput.Name;
				newRow[2] = this.carbonDioxideMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[14];
				newRow[5] = (this.carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[14]).ToString() + percent;
				newRow[6] = result[14];
				newRow[7] = ((this.carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[14]) * result[14]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.carbonDioxideMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[14]) * result[14], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "H₂";
				newRow[1] = this.hydrogenInput.Name;
				newRow[2] = this.hydrogenMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[15];
				newRow[5] = (this.hydrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[15]).ToString() + percent;
				newRow[6] = result[15];
				newRow[7] = ((this.hydrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[15]) * result[15]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.hydrogenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[15]) * result[15], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "H₂O";
				newRow[1] = this.waterInput.Name;
				newRow[2] = this.waterMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[16];
				newRow[5] = (this.waterMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[16]).ToString() + percent;
				newRow[6] = result[16];
				newRow[7] = ((this.waterMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[16]) * result[16]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.waterMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[16]) * result[16], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "H₂S";
				newRow[1] = this.hydrogenSulphideInput.Name;
				newRow[2] = this.hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[17];
				newRow[5] = (this.hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[17]).ToString() + percent;
				newRow[6] = result[17];
				newRow[7] = ((this.hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[17]) * result[17]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.hydrogenSulphideMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[17]) * result[17], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "He";
				newRow[1] = this.heliumInput.Name;
				newRow[2] = this.heliumMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[18];
				newRow[5] = (this.heliumMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[18]).ToString() + percent;
				newRow[6] = result[18];
				newRow[7] = ((this.heliumMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[18]) * result[18]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.heliumMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[18]) * result[18], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "Ar";
				newRow[1] = this.argonInput.Name;
				newRow[2] = this.argonMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[19];
				newRow[5] = (this.argonMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[19]).ToString() + percent;
				newRow[6] = result[19];
				newRow[7] = ((this.argonMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[19]) * result[19]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.argonMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[19]) * result[19], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "CO";
				newRow[1] = this.carbonMonoxideInput.Name;
				newRow[2] = this.carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[20];
				newRow[5] = (this.carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[20]).ToString() + percent;
				newRow[6] = result[20];
				newRow[7] = ((this.carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[20]) * result[20]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.carbonMonoxideMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[20]) * result[20], 2));
			}
			{
				newRow = dataTable.NewRow();
				newRow[0] = "O₂";
				newRow[1] = this.oxygenInput.Name;
				newRow[2] = this.oxygenMolInput.InputUnit[FactorUnits.PerCent].ToString() + percent;
				newRow[3] = "Normal";
				newRow[4] = PD_Div[21];
				newRow[5] = (this.oxygenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[21]).ToString() + percent;
				newRow[6] = result[21];
				newRow[7] = ((this.oxygenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[21]) * result[21]).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((this.oxygenMolInput.InputUnit[FactorUnits.PerCent] / this.PD_Div[21]) * result[21], 2));
			}
			{
				// The equation-of-state term comes from BlockCalculations, so it is molWeight ×
				// eos as used there.
				double eosValue = blockCalculations[2][0];
				newRow = dataTable.NewRow();
				newRow[0] = "EOS";
				newRow[1] = "Equation of state";
				newRow[2] = eosValue;
				newRow[3] = "Normal";
				// The EOS row uses the k factor, not PD_Div, as this entry does in
				// BlockCalculations.
				newRow[4] = (double)this.kfactor.InputUnit;
				newRow[5] = eosValue / (double)this.kfactor.InputUnit;
				// Sensitivity 1, the same as output c22. The contribution is therefore eosValue ÷
				// k. For example, 0.018 with k = 2 gives 0.009.
				newRow[6] = 1;
				newRow[7] = (eosValue / (double)this.kfactor.InputUnit).ToString() + unitString;
				dataTable.Rows.Add(newRow);
				sumSquares += (Math.Pow((eosValue / (double)this.kfactor.InputUnit), 2));
			}
			{
				// An empty row separates the budget from the total row, which fills only the last
				// two columns.
				newRow = dataTable.NewRow();
				dataTable.Rows.Add(newRow);
				newRow = dataTable.NewRow();
				// The total is the square root of the summed squared contributions. For example,
				// contributions of 0.03 and 0.04 give √0.0025 = 0.05. It is computed here from the
				// table values, not taken from Fun_Comb_Unc.
				newRow[6] = "√Σ(ci·ui)²";
				newRow[7] = Math.Sqrt(sumSquares).ToString() + unitString;
				dataTable.Rows.Add(newRow);
			}
			// Replaces the whole list with a single table each time, so earlier tables are not
			// kept.
			this.InputTables = new List<UncertaintyTable> { new UncertaintyTable { Table = dataTable } };
		}

		/// <summary>
		/// Updates the output table.
		/// </summary>
		private void UpdateOutputTable()
		{
			// Builds a one-row summary: the molecular weight, its standard absolute uncertainty,
			// the k factor, the expanded absolute uncertainty and the expanded relative
			// uncertainty in percent. Each GetOutput read can run BlockCalculations again.
			var unitMolWeight = this.GetOutput("MolWeight").Units;
			string unitString = EnumHelper.GetDescription(unitMolWeight);
			DataTable dataTable = CommonFunctions.CreateOutputTableAndColumns();

			DataRow newRow;

			newRow = dataTable.NewRow();
			newRow[0] = "𝑀";
			newRow[1] = BL006MolWeight.CalcTitle;
			// Values are formatted with the default ToString and the unit description appended
			// after a space.
			newRow[2] = (double)this.GetOutput("MolWeight").OutputUnit + " " + unitString;
			newRow[3] = (double)this.GetOutput("StdAbsMolWeight").OutputUnit + " " + unitString;
			newRow[4] = "Normal";
			// The k factor is shown as the coverage factor used to expand the standard
			// uncertainty.
			newRow[5] = (double)this.kfactor.InputUnit;
			newRow[6] = (double)this.GetOutput("ExpAbsMolWeight").OutputUnit + " " + unitString;
			// The relative value is read through the percent indexer, so it always shows as a
			// percentage whatever the output's own unit is.
			newRow[7] = this.GetOutput("ExpRelMolWeight").OutputUnit[FactorUnits.PerCent].ToString() + " %";
			dataTable.Rows.Add(newRow);
			// Replaces the previous output table outright.
			this.OutputTable = dataTable;
		}

		/// <summary>
		/// Central-difference sensitivity of the molecular weight to one component, per percent of
		/// mole fraction. It changes only that input in the already-configured sub-calculation,
		/// recomputes through GetMolWeightFromSubCalc and writes the input back. It therefore
		/// depends on CalculateMolWeight having configured the same sub-calculation first.
		/// </summary>
		private double CalculateSensitivity(int index, double uncertaintyValue)
		{
			double returnValue = 0.0;

			// A zero or negative uncertainty returns 0 without touching the sub-calculation. An
			// input left at 0 therefore never runs the sub-calculation for its coefficient.
			if (uncertaintyValue > 0.0)
			{
				string inputId = GetSubCalcId(index);
				// A null id means the selected sub-calculation has no input for this component
				// (for example neo-pentane on the ASTM path), so its sensitivity is 0.
				if (inputId == null) return 0.0;

				Calculation calc;
				if (this.aga8Option.BoolValue)
				{
					// The cast gives both branches of the conditional the common type Calculation,
					// which C# needs when c318 and c156 are different classes.
					calc = this.GetOptionGroup("Std").GetOption("2017").BoolValue ? (Calculation)this.c318 : this.c156;
				}
				else if (this.astmOption.BoolValue)
				{
					calc = this.c263;
				}
				else
				{
					calc = this.c111;
				}

				Input input = calc.GetInput(inputId);

				// The original value is read before the unit change, in the units the configure
				// step left (AllInputsToSiUnit). Multiplying by 100 below expresses it in percent.
				double original = input.Value;

				// From here on, the numbers written to the input are read as percent.
				input.Units = FactorUnits.PerCent;

				// The step is the uncertainty in percent divided by this component's divisor. For
				// example, 0.002 × 100 ÷ 2 gives 0.1.
				double error = uncertaintyValue * 100 / this.PD_Div[index];

				// With an original of 0.9, the step of 0.1 gives 90.1 % for the plus side and 89.9
				// % for the minus side.
				double fractPlus = original * 100 + error;

				double fractLess = original * 100 - error;


				// The minus side is evaluated first, and its molecular weight is kept.
				input.Value = fractLess;

				double valLess = this.GetMolWeightFromSubCalc();


				input.Value = fractPlus;

				// The difference is divided by the full span of 2 × step. For example, 17.42 −
				// 17.40 over 0.2 gives 0.1 per percent.
				returnValue = (this.GetMolWeightFromSubCalc() - valLess) / (2 * error);

				// Writes the original value back in percent. The input is left in percent units
				// until the next configure call switches the sub-calculation's inputs back to SI.
				input.Value = original * 100;

				input.Units = FactorUnits.PerCent;

			}
			return returnValue;
		}

		/// <summary>
		/// Maps a component index (0–21) to the selected sub-calculation's input id. The AGA and
		/// ISO branches share the formula ids used by c156, c318 and c111. The ASTM branch uses
		/// c263's ids. Any index outside 0–21 returns null.
		/// </summary>
		private string GetSubCalcId(int index)
		{
			if (this.aga8Option.BoolValue)
			{
				switch (index)
				{
					case 0: return "CH4";
					case 1: return "C2H6";
					case 2: return "C3H8";
					case 3: return "C4H10_n";
					case 4: return "C4H10_iso";
					case 5: return "C5H12_n";
					case 6: return "C5H12_iso";
					case 7: return "C5H12_neo";
					case 8: return "C6H14_n";
					case 9: return "C7H16_n";
					case 10: return "C8H18_n";
					case 11: return "C9H20_n";
					case 12: return "C10H22_n";
					case 13: return "N2";
					case 14: return "CO2";
					case 15: return "H2";
					case 16: return "H2O";
					case 17: return "H2S";
					case 18: return "He";
					case 19: return "Ar";
					case 20: return "CO";
					case 21: return "O2";
					default: return null;
				}
			}
			else if (this.astmOption.BoolValue)
			{
				// On the ASTM path, indices with no input in c263 return null: 7 (neo-pentane) and
				// 15–19 (hydrogen to argon). CalculateSensitivity then returns 0 for them.
				switch (index)
				{
					case 0: return "MethaneInput";
					case 1: return "EthaneInput";
					case 2: return "PropaneInput";
					case 3: return "n-ButaneInput";
					case 4: return "i-ButaneInput";
					case 5: return "n-PentaneInput";
					case 6: return "i-PentaneInput";
					case 7: return null;
					case 8: return "n-HexaneInput";
					case 9: return "n-HeptaneInput";
					case 10: return "n-OctaneInput";
					case 11: return "n-NonaneInput";
					case 12: return "n-DecaneInput";
					case 13: return "NitrogenInput";
					case 14: return "CarbonDioxideInput";
					case 15: return null;
					case 16: return null;
					case 17: return null;
					case 18: return null;
					case 19: return null;
					case 20: return "CarbonMonoxideInput";
					case 21: return "OxygenInput";
					default: return null;
				}
			}
			else
			{
				// The fall-through branch serves c111 and must stay aligned with the component
				// copies in ConfigureC111.
				switch (index)
				{
					case 0: return "CH4";
					case 1: return "C2H6";
					case 2: return "C3H8";
					case 3: return "C4H10_n";
					case 4: return "C4H10_iso";
					case 5: return "C5H12_n";
					case 6: return "C5H12_iso";
					case 7: return "C5H12_neo";
					case 8: return "C6H14_n";
					case 9: return "C7H16_n";
					case 10: return "C8H18_n";
					case 11: return "C9H20_n";
					case 12: return "C10H22_n";
					case 13: return "N2";
					case 14: return "CO2";
					case 15: return "H2";
					case 16: return "H2O";
					case 17: return "H2S";
					case 18: return "He";
					case 19: return "Ar";
					case 20: return "CO";
					case 21: return "O2";
					default: return null;
				}
			}
		}

		/// <summary>
		/// A write-only setter that replaces the divisors. The array is stored by reference, so
		/// later changes by the caller show up here. It must hold at least 22 entries, because
		/// indices 0–21 are read by BlockCalculations, UpdateInputTable and CalculateSensitivity.
		/// </summary>
		public double[] PDDivArray
		{
			set
			{
				this.PD_Div = value;
			}
		}
		#endregion
	}
}
