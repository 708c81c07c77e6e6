/*
 * Computes heating value, relative density, compressibility and theoretical liquid content of a
 * gas from a mole-fraction composition, as a Calculation subclass that declares its options,
 * inputs, constants, activations and outputs in the Init overrides. Every output is a lambda that
 * calls Calculate(), which picks a property table by the Tab_Source option and a base pressure by
 * BasePress, builds a composition vector from S() and E(), and hands it to F_Dry or F_Wet by the
 * Analysis option. S() either reads the fourteen standard components directly or, for a tail
 * option, expands the plus fraction through Fun_S with the split inputs. Both routes yield
 * fourteen entries in table-row order. F_Dry returns a 3x3 array and F_Wet a 4x5 array, and each
 * output lambda reads a fixed cell, so output indices, result layouts and table row order must
 * change together.
 */
using System;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
  /// <summary>
  /// Results are not cached: each output lambda re-runs Calculate(), which re-reads every option
  /// and input, so a shown value always reflects the settings at the moment it is read.
  /// </summary>
  public class C307 : Mitevik.Pelrevo.Calculation.Calculation
  {
	#region Constants 
	/// <summary>
	/// Identification values copied into the base-class properties by the constructor.
	/// </summary>
	public const string CalcTitle = "GPA 2172 - Gross Heating Value, SG and Compressibility of Natural Gas from Composition";
    public const string CalcCRef = "C307";
    public const string CalcFRef = "F109";
    public const string CalcKRef = "K249";
    public const int CalcRevision = 1;
    public const string CalcLastModified = "02/11/2021";
	#endregion
	
	#region Constructor 
	public C307()
    {
      Title = CalcTitle;
      CRef = CalcCRef;
      FRef = CalcFRef;
      KRef = CalcKRef;
      Revision = CalcRevision;
      // The en-GB culture fixes the day-before-month reading of CalcLastModified; under another
      // current culture the same string could parse to a different day or fail to parse.
      LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB"));
    }
    #endregion

    #region Override Methods
    /// <summary>
    /// Each radio group marks one option true by default (Dry, NoTail, 14.65 psi, GPA 2145-89).
    /// Calculate() and the helpers test these options with if/else chains, so the last branch of
    /// each chain takes every case the earlier tests do not match.
    /// </summary>
    protected override void InitOptionGroups()
    {
      #region OptionGroup - Analysis
			var opgAnalysis = AddOptionGroup(OptionGroupType.Radio, "Analysis", "Compositional Analysis", true);

            // These option keys are the strings that Calculate(), E(), F_Dry and F_Wet test with
            // GetOption, so renaming one needs the same change at each of those reads.
            opgAnalysis.AddNamedOption("Dry", "Dry", true);

            opgAnalysis.AddNamedOption("Saturated", "Saturated", false);

            opgAnalysis.AddNamedOption("PartiallySaturated", "Partially Saturated", false);
      #endregion

      #region OptionGroup - Ext
			// Ext is a multiple-option group with a single Apply switch, off by default; when it
			// is off, E() returns twenty zeros so the composition still lines up with the table
			// rows.
			var opgExt = AddOptionGroup(OptionGroupType.MultipleOption, "Ext", "Extended composition", true);

            opgExt.AddOption("Apply", false);
      #endregion

      #region OptionGroup - Tail
			// The chosen tail decides whether S() uses its fixed fourteen-input list or expands
			// Sc() through Fun_S with Splits().
			var opgTail = AddOptionGroup(OptionGroupType.Radio, "Tail", "Hydrocarbon Tail", true);

            opgTail.AddNamedOption("NoTail", "No Tail", true);

            opgTail.AddNamedOption("C6Tail", "C6 Tail", false);

            opgTail.AddNamedOption("C7Tail", "C7 Tail", false);

            opgTail.AddNamedOption("C9Tail", "C9 Tail", false);
      #endregion

      #region OptionGroup - BasePress
			var opgBasePress = AddOptionGroup(OptionGroupType.Radio, "BasePress", "Base pressure", true);

            // The keys are only labels; Calculate() maps each to its psi value, for example 1465
            // to 14.65 and the final else to 15.025.
            opgBasePress.AddNamedOption("1465", "14.65 psi", true);

            opgBasePress.AddNamedOption("14696", "14.696 psi", false);

            opgBasePress.AddNamedOption("1473", "14.73 psi", false);

            opgBasePress.AddNamedOption("15025", "15.025 psi", false);
      #endregion

      #region OptionGroup - Tab_Source
			var opgTab_Source = AddOptionGroup(OptionGroupType.Radio, "Tab_Source", "Data source", true);

            // Selecting 89 also keeps F_Dry and F_Wet off the eighth table column, because Tabl_89
            // rows carry only seven values.
            opgTab_Source.AddNamedOption("89", "GPA 2145-89", true);

            opgTab_Source.AddNamedOption("00", "GPA 2145-00", false);

            opgTab_Source.AddNamedOption("03", "GPA 2145-03", false);

            opgTab_Source.AddNamedOption("09", "GPA 2145-09", false);

            opgTab_Source.AddNamedOption("16", "GPA 2145-16", false);
      #endregion
		}
	
	/// <summary>
	/// Input names are the keys used by GetInput in Sc(), S(), E() and Splits() and by the
	/// activation lists; the order of the reads in those methods, not the order here, sets each
	/// fraction's position in the composition vector.
	/// </summary>
	protected override void InitInputs()
    {
      #region Input Group - Inputs and Wmeas
			// Wmeas affects a result only in F_Wet when Saturated is off; Calculate() reads it
			// back in lb/MMft3, the unit it is declared in, so the default 768 reaches the water
			// formula unchanged.
			AddInput("Inputs", "Wmeas", "Measured quantity of water", 768.0, false, new UTDensity(), DensityUnits.lbperMMft3);
      #endregion
      #region Input Group - StandardComponents and Standard Components
			// All component fractions default to 0; with every active fraction at 0 the
			// normalising total in F_Dry or F_Wet is 0, each fraction becomes NaN (0/0), and NaN
			// then flows into every output.
			AddInput("StandardComponents", "Standard Components", "Methane", "Methane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "Ethane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "Propane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "i-Butane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "n-Butane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "i-Pentane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "n-Pentane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			// C6+, C7+ and C9+ are plus fractions that Fun_S multiplies by the split inputs;
			// n-Hexane is read under C7Tail, C9Tail and NoTail, but under C6Tail its slot is
			// filled from C6+ instead.
			AddInput("StandardComponents", "C6+", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "n-Hexane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "C7+", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "n-Heptane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "n-Octane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "C9+", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "n-Nonane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "n-Decane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "Nitrogen", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("StandardComponents", "Carbon dioxide", 0.0, false, new UTFactor(), FactorUnits.Decimal);
      #endregion
      #region Input Group - ExtendedComponents and Extended Components
			// E() reads these in this order, so they fall at composition positions 14 to 34 and
			// meet table rows 14 to 34 by index.
			AddInput("ExtendedComponents", "Extended Components", "Hydrogen", "Hydrogen", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Helium", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Carbon monoxide", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Oxygen", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Hydrogen sulfide", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Argon", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Neo-Pentane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "2-Methylpentane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "3-Methylpentane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "2,2-Dimethylbutane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "2,3-Dimethylbutane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Cyclopropane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Cyclobutane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Cyclopentane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Cyclohexane", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Ethyne", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Ethene", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Propene", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("ExtendedComponents", "Benzene", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			// Air sits at position 33; F_Dry and F_Wet also read table row 33 on its own for the
			// air compressibility terms.
			AddInput("ExtendedComponents", "Air", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			// Water is the last position (34) and E() reads it only under the dry analysis; on the
			// wet path F_Wet appends its own computed water fraction at that same position.
			AddInput("ExtendedComponents", "Water", 0.0, false, new UTFactor(), FactorUnits.Decimal);
      #endregion
      #region Input Group - Splits and Splits
			// Split inputs are fractions of the plus component: with C6+ at 0.05 and C6..C10
			// splits of 0.4, 0.3, 0.15, 0.1, 0.05, Fun_S writes 0.02, 0.015, 0.0075, 0.005,
			// 0.0025. No step checks that splits sum to 1; a shortfall lowers the raw total before
			// normalisation.
			AddInput("Splits", "Splits", "C6", "c6", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("Splits", "C7", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("Splits", "C8", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("Splits", "C9", 0.0, false, new UTFactor(), FactorUnits.Decimal);
			AddInput("Splits", "C10", 0.0, false, new UTFactor(), FactorUnits.Decimal);
      #endregion
		}
	
	/// <summary>
	/// Constants are supplied as lambdas and read back with GetConstant in Calculate(), Pwsat
	/// converted to psia and R and Tb through OutputUnit.
	/// </summary>
	protected override void InitConstants()
    {
      #region Constant Group - Constants and Constants
			// R feeds only the PartiallySaturated water formula in F_Wet, together with Tb and Pb.
			AddConstant("Constants", "Constants", "R", "Gas constant", () => 8.314472, true, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JperKmolperK);
			// Calculate() reads Pwsat in psia for the wet path, where Wcalc = Pw_sat / Pb when
			// Saturated is chosen.
			AddConstant("Constants", "Constants", "Pwsat", "Vapour pressure of water", () => new UTPerPressure().Convert(0.2564d, 0, PerPressureUnits.psia), true, new UTPressure(), PressureUnits.kPa);
			AddConstant("Constants", "Constants", "Mair", "Molar mass of air ", () => new UTMassPerMole().Convert(28.9625, MassPerMoleUnits.KgPerKMole, MassPerMoleUnits.KgPerKMole), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
			// 60 F is held in kelvin, the absolute temperature that R*Tb/Pb in the measured-water formula takes.
			AddConstant("Constants", "Constants", "Tb", "Standard temperature", () => new UTTemperature().Convert(60, TemperatureUnits.Fahrenheit, TemperatureUnits.Kelvin), false, new UTTemperature(), TemperatureUnits.Fahrenheit);
      #endregion
		}
	
	/// <summary>
	/// An input or output listed under an option is activated by that option. The Dry list names
	/// only Dry_ outputs, which index the 3x3 F_Dry result. The Saturated and PartiallySaturated
	/// lists name only Wet_ outputs, which reach cells up to [3,4] of the 4x5 F_Wet result. These
	/// lists therefore keep each output on the array shape it indexes.
	/// </summary>
	protected override void InitActivations()
    {
			#region mng Analysis
			{
				var mng = GetOptionGroup("Analysis");

				var opt = mng.GetOption("PartiallySaturated");

				// Wmeas is listed here and not under Saturated because F_Wet uses it only when
				// Saturated is off.
				opt.Activates(GetInput("Wmeas"));

				opt.Activates(GetOutput("Wet_CompositionTotal"));

				opt.Activates(GetOutput("Wet_WaterContent"));

				opt.Activates(GetOutput("Wet_TheoreticalLiquidContentGPM"));

				opt.Activates(GetOutput("Wet_IdealGasRelativeDensity_Saturated"));

				opt.Activates(GetOutput("Wet_RealGasRelativeDensity_Saturated"));

				opt.Activates(GetOutput("Wet_IdealGasRelativeDensity_Dry"));

				opt.Activates(GetOutput("Wet_RealGasRelativeDensity_Dry"));

				opt.Activates(GetOutput("Wet_CompressibilityOfGas_Dry"));

				opt.Activates(GetOutput("Wet_CompressibilityOfGas_Saturated"));

				opt.Activates(GetOutput("Wet_CompressibilityOfAir_Dry"));

				opt.Activates(GetOutput("Wet_CompressibilityOfAir_Saturated"));

				opt.Activates(GetOutput("Wet_IdealGasHeatingValue_Dry"));

				opt.Activates(GetOutput("Wet_RealGasHeatingValue_Dry"));

				opt.Activates(GetOutput("Wet_IdealGasHeatingValue_Saturated"));

				opt.Activates(GetOutput("Wet_RealGasHeatingValue_Saturated"));
			}
			
			{
				var mng = GetOptionGroup("Analysis");

				var opt = mng.GetOption("Dry");

				opt.Activates(GetOutput("Dry_CompositionTotal"));

				opt.Activates(GetOutput("Dry_IdealGasRelativeDensity"));

				opt.Activates(GetOutput("Dry_RealGasRelativeDensity"));

				opt.Activates(GetOutput("Dry_CompressibilityOfAir"));

				opt.Activates(GetOutput("Dry_CompressibilityOfGas"));

				opt.Activates(GetOutput("Dry_IdealGasHeatingValue"));

				opt.Activates(GetOutput("Dry_RealGasHeatingValue"));

				opt.Activates(GetOutput("Dry_TheoreticalLiquidContentGPM"));
			}
			
			{
				var mng = GetOptionGroup("Analysis");

				var opt = mng.GetOption("Saturated");

				// Same outputs as PartiallySaturated but without Wmeas, since the water fraction
				// then comes from Pw_sat / Pb.
				opt.Activates(GetOutput("Wet_CompositionTotal"));

				opt.Activates(GetOutput("Wet_WaterContent"));

				opt.Activates(GetOutput("Wet_TheoreticalLiquidContentGPM"));

				opt.Activates(GetOutput("Wet_IdealGasRelativeDensity_Saturated"));

				opt.Activates(GetOutput("Wet_RealGasRelativeDensity_Saturated"));

				opt.Activates(GetOutput("Wet_IdealGasRelativeDensity_Dry"));

				opt.Activates(GetOutput("Wet_RealGasRelativeDensity_Dry"));

				opt.Activates(GetOutput("Wet_CompressibilityOfGas_Dry"));

				opt.Activates(GetOutput("Wet_CompressibilityOfGas_Saturated"));

				opt.Activates(GetOutput("Wet_CompressibilityOfAir_Dry"));

				opt.Activates(GetOutput("Wet_CompressibilityOfAir_Saturated"));

				opt.Activates(GetOutput("Wet_IdealGasHeatingValue_Dry"));

				opt.Activates(GetOutput("Wet_RealGasHeatingValue_Dry"));

				opt.Activates(GetOutput("Wet_IdealGasHeatingValue_Saturated"));

				opt.Activates(GetOutput("Wet_RealGasHeatingValue_Saturated"));
			}
			#endregion 
			
			#region mng Tail
			{
				var mng = GetOptionGroup("Tail");

				var opt = mng.GetOption("C6Tail");

				// Each tail option activates exactly the inputs that Sc() and Splits() read for
				// it, which holds for all three tail options, so every visible input feeds the
				// calculation.
				opt.Activates(GetInput("Methane"));

				opt.Activates(GetInput("Ethane"));

				opt.Activates(GetInput("Propane"));

				opt.Activates(GetInput("i-Butane"));

				opt.Activates(GetInput("n-Butane"));

				opt.Activates(GetInput("i-Pentane"));

				opt.Activates(GetInput("n-Pentane"));

				opt.Activates(GetInput("C6+"));

				opt.Activates(GetInput("Nitrogen"));

				opt.Activates(GetInput("Carbon dioxide"));

				opt.Activates(GetInput("C6"));

				opt.Activates(GetInput("C7"));

				opt.Activates(GetInput("C8"));

				opt.Activates(GetInput("C9"));

				opt.Activates(GetInput("C10"));
			}
			
			{
				var mng = GetOptionGroup("Tail");

				var opt = mng.GetOption("C7Tail");

				opt.Activates(GetInput("Methane"));

				opt.Activates(GetInput("Ethane"));

				opt.Activates(GetInput("Propane"));

				opt.Activates(GetInput("i-Butane"));

				opt.Activates(GetInput("n-Butane"));

				opt.Activates(GetInput("i-Pentane"));

				opt.Activates(GetInput("n-Pentane"));

				opt.Activates(GetInput("n-Hexane"));

				opt.Activates(GetInput("C7+"));

				opt.Activates(GetInput("Nitrogen"));

				opt.Activates(GetInput("Carbon dioxide"));

				opt.Activates(GetInput("C7"));

				opt.Activates(GetInput("C8"));

				opt.Activates(GetInput("C9"));

				opt.Activates(GetInput("C10"));
			}
			
			{
				var mng = GetOptionGroup("Tail");

				var opt = mng.GetOption("C9Tail");

				opt.Activates(GetInput("Methane"));

				opt.Activates(GetInput("Ethane"));

				opt.Activates(GetInput("Propane"));

				opt.Activates(GetInput("i-Butane"));

				opt.Activates(GetInput("n-Butane"));

				opt.Activates(GetInput("i-Pentane"));

				opt.Activates(GetInput("n-Pentane"));

				opt.Activates(GetInput("n-Hexane"));

				opt.Activates(GetInput("n-Heptane"));

				opt.Activates(GetInput("n-Octane"));

				opt.Activates(GetInput("C9+"));

				opt.Activates(GetInput("Nitrogen"));

				opt.Activates(GetInput("Carbon dioxide"));

				opt.Activates(GetInput("C9"));

				opt.Activates(GetInput("C10"));
			}
			
			{
				var mng = GetOptionGroup("Tail");

				var opt = mng.GetOption("NoTail");

				// NoTail lists the fourteen inputs S() reads directly and no split inputs, because
				// S() calls Fun_S and Splits() only when NoTail is off.
				opt.Activates(GetInput("Methane"));

				opt.Activates(GetInput("Ethane"));

				opt.Activates(GetInput("Propane"));

				opt.Activates(GetInput("i-Butane"));

				opt.Activates(GetInput("n-Butane"));

				opt.Activates(GetInput("i-Pentane"));

				opt.Activates(GetInput("n-Pentane"));

				opt.Activates(GetInput("n-Hexane"));

				opt.Activates(GetInput("n-Heptane"));

				opt.Activates(GetInput("n-Octane"));

				opt.Activates(GetInput("n-Nonane"));

				opt.Activates(GetInput("n-Decane"));

				opt.Activates(GetInput("Nitrogen"));

				opt.Activates(GetInput("Carbon dioxide"));
			}
			#endregion 
			
			#region mng Ext
			{
				var mng = GetOptionGroup("Ext");

				var opt = mng.GetOption("Apply");

				// These inputs feed E() only while Apply is set; otherwise E() supplies zeros in
				// their positions.
				opt.Activates(GetInput("Hydrogen"));

				opt.Activates(GetInput("Helium"));

				opt.Activates(GetInput("Carbon monoxide"));

				opt.Activates(GetInput("Oxygen"));

				opt.Activates(GetInput("Hydrogen sulfide"));

				opt.Activates(GetInput("Argon"));

				opt.Activates(GetInput("Neo-Pentane"));

				opt.Activates(GetInput("2-Methylpentane"));

				opt.Activates(GetInput("3-Methylpentane"));

				opt.Activates(GetInput("2,2-Dimethylbutane"));

				opt.Activates(GetInput("2,3-Dimethylbutane"));

				opt.Activates(GetInput("Cyclopropane"));

				opt.Activates(GetInput("Cyclobutane"));

				opt.Activates(GetInput("Cyclopentane"));

				opt.Activates(GetInput("Cyclohexane"));

				opt.Activates(GetInput("Ethyne"));

				opt.Activates(GetInput("Ethene"));

				opt.Activates(GetInput("Propene"));

				opt.Activates(GetInput("Benzene"));

				opt.Activates(GetInput("Air"));

				// Water alone carries the Dry option as a second argument, matching E(), which
				// appends Water only under Dry because F_Wet adds its own computed water fraction.
				opt.Activates(GetInput("Water"), GetOptionGroup("Analysis").GetOption("Dry"));
			}
			#endregion 
			
		}
	
	/// <summary>
	/// All working values live inside Calculate() and its helpers, so there is nothing to register
	/// here.
	/// </summary>
	protected override void InitIntermediates()
    {
			// empty 
		}
	
	/// <summary>
	/// Each lambda calls Calculate() and reads one cell. Because the Dry and Wet results differ in
	/// shape, the same cell can hold different quantities: [2,2] is Xtotal for Dry_CompositionTotal
	/// but z_obs for Wet_CompressibilityOfGas_Dry.
	/// </summary>
	protected override void InitOutputs()
    {
			#region Output Group - CompositionTotal
			// [2,2] of the F_Dry result is Xtotal, the raw sum before normalisation, so fractions
			// entered as 0.6, 0.3 and 0.1 show 1.0 here.
			AddOutput("CompositionTotal", "Composition Total", "Dry_CompositionTotal", "Composition total", () => Calculate()[2,2].Value, false, new UTFactor(), FactorUnits.Decimal);
			#endregion
			#region Output Group - RelativeDensity
			// [1,1] is z_commobs, the fraction-weighted sum of table column 6; [1,0] is that sum
			// scaled by z_airobs / z_obs.
			AddOutput("RelativeDensity", "Relative Density", "Dry_IdealGasRelativeDensity", "Ideal gas relative density", () => Calculate()[1,1].Value, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("RelativeDensity", "Dry_RealGasRelativeDensity", "Real gas relative density", () => Calculate()[1,0].Value, false, new UTScalar(), ScalarUnits.Scalar);
			#endregion
			#region Output Group - Compressibility
			// [2,1] is z_airobs, built from the air row alone, so it depends only on Pb and the
			// chosen table, not on the composition; [2,0] is z_obs.
			AddOutput("Compressibility", "Compressibility", "Dry_CompressibilityOfAir", "Compressibility of air", () => Calculate()[2,1].Value, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Compressibility", "Dry_CompressibilityOfGas", "Compressibility of gas", () => Calculate()[2,0].Value, false, new UTScalar(), ScalarUnits.Scalar);
			#endregion
			#region Output Group - HeatingValue
			// The tabulated BTU/ft3 is converted to J/m3, the SI unit an output's value is held in,
			// and shown in BTU/ft3. Both heating-value outputs follow this same pattern.
			AddOutput("HeatingValue", "Heating Value", "Dry_IdealGasHeatingValue", "Ideal gas heating value", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0,1].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Btuperft3);
			// [0,0] is H_realobs, the ideal sum at [0,1] divided by z_obs.
			AddOutput("HeatingValue", "Heating Value", "Dry_RealGasHeatingValue", "Real gas heating value", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0,0].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Btuperft3);
			#endregion
			#region Output Group - TheoreticaliquidContent
			// [1,2] is H_gobs; under the 89 table H_gross stays 0, so this output then shows 0,
			// and the F_Dry sum behind it stops before the last composition position.
			AddOutput("TheoreticaliquidContent", "Theoretical Liquid Content", "Dry_TheoreticalLiquidContentGPM", "Theoretical liquid content (GPM)", () => Calculate()[1,2].Value, false, new UTScalar(), ScalarUnits.Scalar);
			#endregion
			#region Output Group - Composition
			// [3,3] is Xtotal, the raw sum of the entered fractions before the water fraction is
			// added.
			AddOutput("Composition", "Composition", "Wet_CompositionTotal", "Composition total", () => Calculate()[3,3].Value, false, new UTFactor(), FactorUnits.Decimal);
			// [3,2] is Wcalc, the water mole fraction; multiplying by 100 shows it per hundred, so
			// 0.0171 becomes 1.71.
			AddOutput("Composition", "Wet_WaterContent", "Water content", () => Calculate()[3,2].Value * 100.0, false, new UTScalar(), ScalarUnits.Scalar);
			#endregion
			#region Output Group - TheoreticalLiquidContent
			// [3,4] is H_gobs, built from the dry-basis fractions x rather than x1, and 0 when the
			// 89 table is chosen.
			AddOutput("TheoreticalLiquidContent", "Theoretical Liquid Content", "Wet_TheoreticalLiquidContentGPM", "Theoretical liquid content (GPM)", () => Calculate()[3,4].Value, false, new UTScalar(), ScalarUnits.Scalar);
			#endregion
			#region Output Group - RelativeDensity
			// Saturated values come from x1, which includes Wcalc ([1,1] G_idealWa, [1,0]
			// ksir_obsWa); dry values come from x alone ([1,3] G_ideal, [1,2] ksir_obs).
			AddOutput("RelativeDensity", "Relative Density", "Wet_IdealGasRelativeDensity_Saturated", "Ideal gas relative density (saturated)", () => Calculate()[1,1].Value, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("RelativeDensity", "Wet_RealGasRelativeDensity_Saturated", "Real gas relative density (saturated)", () => Calculate()[1,0].Value, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("RelativeDensity", "Wet_IdealGasRelativeDensity_Dry", "Ideal gas relative density (dry)", () => Calculate()[1,3].Value, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("RelativeDensity", "Wet_RealGasRelativeDensity_Dry", "Real gas relative density (dry)", () => Calculate()[1,2].Value, false, new UTScalar(), ScalarUnits.Scalar);
			#endregion
			#region Output Group - Compressibility
			// [2,2] z_obs uses x, [2,0] z_obsWa uses x1, [2,1] z_airobs uses the air row alone,
			// and [2,3] z_airobsWa mixes the air and water rows by Wcalc.
			AddOutput("Compressibility", "Compressibility", "Wet_CompressibilityOfGas_Dry", "Compressibility of gas (dry)", () => Calculate()[2,2].Value, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Compressibility", "Wet_CompressibilityOfGas_Saturated", "Compressibility of gas (saturated)", () => Calculate()[2,0].Value, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Compressibility", "Wet_CompressibilityOfAir_Dry", "Compressibility of air (dry)", () => Calculate()[2,1].Value, false, new UTScalar(), ScalarUnits.Scalar);
			AddOutput("Compressibility", "Wet_CompressibilityOfAir_Saturated", "Compressibility of air (saturated)", () => Calculate()[2,3].Value, false, new UTScalar(), ScalarUnits.Scalar);
			#endregion
			#region Output Group - HeatingValue
			// [0,1] H_ideal and [0,3] H_realobs come from x, [0,2] H_idealWa and [0,0] H_realobsWa
			// from x1, each converted from BTU/ft3 as the dry heating values are.
			AddOutput("HeatingValue", "Heating Value", "Wet_IdealGasHeatingValue_Dry", "Ideal gas heating value (dry)", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0,1].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Btuperft3);
			AddOutput("HeatingValue", "Wet_RealGasHeatingValue_Dry", "Real gas heating value (dry)", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0,3].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Btuperft3);
			AddOutput("HeatingValue", "Wet_IdealGasHeatingValue_Saturated", "Ideal gas heating value (saturated)", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0,2].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Btuperft3);
			AddOutput("HeatingValue", "Wet_RealGasHeatingValue_Saturated", "Real gas heating value (saturated)", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0,0].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3), false, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Btuperft3);
			#endregion
		}
	#endregion
	
	#region Calculation Methods 

    /// <summary>
    /// Returns the 3x3 F_Dry array or the 4x5 F_Wet array depending on the Analysis option, so
    /// callers must index according to which option is set.
    /// </summary>
    private double?[,] Calculate()
    {
	// The final else takes Tabl_16 whenever none of 89, 00, 03 or 09 is set.
	var Tab = default (double[][]);
        // React to options to choose  table
      if (GetOptionGroup("Tab_Source").GetOption("89").BoolValue)
      {
        Tab = Tabl_89();
      }
      else if (GetOptionGroup("Tab_Source").GetOption("00").BoolValue)
      {
        Tab = Tabl_00();
      }
      else if (GetOptionGroup("Tab_Source").GetOption("03").BoolValue)
      {
        Tab = Tabl_03();
      }
      else if (GetOptionGroup("Tab_Source").GetOption("09").BoolValue)
      {
        Tab = Tabl_09();
      }
      else
      {
        Tab = Tabl_16();
      }
       // base pressure
	   var Pb = default (double);
      // Pb is a plain psi number; F_Dry and F_Wet divide it by 14.696, so the 14.696 option gives
      // a factor of exactly 1 and 15.025 gives about 1.02239.
      if (GetOptionGroup("BasePress").GetOption("1465").BoolValue)
      {
        Pb = 14.65;
      }
      else if (GetOptionGroup("BasePress").GetOption("14696").BoolValue)
      {
        Pb = 14.696;
      }
      else if (GetOptionGroup("BasePress").GetOption("1473").BoolValue)
      {
        Pb = 14.73;
      }
      else
      {
        Pb = 15.025;
      }

     // S() gives fourteen positions and E() twenty, or twenty-one with Water under Dry, so S has
     // 34 or 35 entries that meet the 35 table rows by index.
     var S = this.S().Concat(this.E()).ToArray();
	 
        // React to analysis in dry or not
        if(GetOptionGroup("Analysis").GetOption("Dry").BoolValue){
          // F_Dry normalises S in place, rewriting this array before any result is formed.
          return F_Dry(Pb, GetConstant("Pwsat").Value, S, Tab);
        }
        else{ 
          var Tb = (double)GetConstant("Tb").OutputUnit;
          // Pw_sat is taken in psia, matching Pb, so Pw_sat / Pb in F_Wet divides like units.
          var Pw_sat = GetConstant("Pwsat").OutputUnit[PressureUnits.psia];
          var R = (double)GetConstant("R").OutputUnit;
          // Wmeas is read in lb/MMscf, the unit the measured-water formula takes.
          var Wmeas = GetInput("Wmeas").InputUnit[DensityUnits.lbperMMft3];

          // F_Wet appends Wcalc after the last entry, so S must have 34 entries here; this holds
          // because E() leaves Water out whenever Dry is off.
          return F_Wet(Tb, Pb, Pw_sat, R, S, Wmeas, Tab);
        }

    }
   

    /// <summary>
    /// Each row has eight columns, and row i supplies the properties for composition position i:
    /// rows 0 to 13 follow the S() order and rows 14 to 34 the E() order, with Water last. F_Dry
    /// reads columns 2, 5, 6 and 7; F_Wet reads columns 0, 2, 5, 6 and 7.
    /// </summary>
    private double[][] Tabl_16()
    {
      return new double[][]{
    new double[]{16.0425, 23892,    1010,   21511,  909.4, 0.0116, 0.5539, 59.138},
    new double[]{30.0690, 22334,    1769.7, 20429,  1619,  0.0238, 1.0382, 37.488},
    new double[]{44.0956, 21654,    2516.1, 19922,  2315,  0.0347, 1.5225, 36.391},
    new double[]{58.1222, 21232,    3251.9, 19590,  3000,  0.0441, 2.0068, 30.637},
    new double[]{58.1222, 21300,    3262.3, 19658,  3011,  0.0470, 2.0068, 31.801},
    new double[]{72.1488, 21044,    4000.9, 19456,  3699,  0.0576, 2.4911, 27.414},
    new double[]{72.1488, 21085,    4008.7, 19481,  3707,  0.0606, 2.4911, 27.658},
    new double[]{86.1754, 20943,    4755.9, 19393,  4400,  0.0776, 2.9754, 24.38 },
    new double[]{100.2019,20839,    5502.6, 19315,  5100,  0.0951, 3.4597, 21.73 },
    new double[]{114.2285,20760,    6249,   19256,  5796,  0.1128, 3.944,  19.57 },
    new double[]{128.2551,20701,    6996.3, 19213,  6493,  0.1307, 4.4283, 17.816},
    new double[]{142.2817,20651,    7742.9, 19176,  7190,  0.1556, 4.9126, 16.334},
    new double[]{28.0134, 0,        0,      0,      0,     0.00442,0.9672, 91.128},
    new double[]{44.0095, 0,        0,      0,      0,     0.0195, 1.5195, 58.746},
    new double[]{2.0159,  61022,    324.2,  51566,  273.9, 0,      0.0696, 111.3 },
    new double[]{4.0026,  0,        0,      0,      0,     0,      0.1382, 98.641},
    new double[]{28.0101, 4342,     320.5,  4342,   320.5, 0.0056, 0.9671, 89.684},
    new double[]{31.9988, 0,        0,      0,      0,     0.0072, 1.1048, 112.95},
    new double[]{34.0809, 7094,     637.1,  6534,   586.79,0.0239, 1.1767, 74.16},
    new double[]{39.9480, 0,        0,      0,      0,     0.0071, 1.3793, 1},
    new double[]{72.1488, 20959,    3984.8, 19371,  3683,  0.0519, 2.4911, 26.105},
    new double[]{86.1754, 20906,    4747.4, 19355,  4395,  0.0729, 2.9754, 24.153},
    new double[]{86.1754, 20919,    4750.4, 19367,  4398,  0.0711, 2.9754, 24.567},
    new double[]{86.1754, 20857,    4736.3, 19306,  4384,  0.0610, 2.9754, 24.012},
    new double[]{86.1754, 20896,    4745.1, 19344,  4393,  0.0672, 2.9754, 24.451},
    new double[]{42.0797, 21381,    2371,   20020,  2220,  0,      1.4529, 1},
    new double[]{56.1063, 21049,    2747,   19688,  2911,  0,      1.9372, 1},
    new double[]{70.1329, 20365,    3763.6, 19003,  3512,  0.0573, 2.4215, 33.855},
    new double[]{84.1595, 20208,    4482,   18847,  4180,  0.0696, 2.9058, 29.459},
    new double[]{26.0373, 21488,    1474.3, 20753,  1424,  0.0217, 0.899,  51.427},
    new double[]{28.0532, 21640,    1599.7, 20278,  1499,  0.0207, 0.9686, 64.081},
    new double[]{42.0797, 21040,    2333,   19678,  2182,  0.0327, 1.4529, 39.293},
    new double[]{78.1118, 18178,    3741.8, 17444,  3591,  0.0656, 2.697,  35.823},
    new double[]{28.9625, 0,        0,      0,      0,     0.00537,1,      95.678},
    new double[]{18.0153, 1059.8,   50.31,  0,      0,     0.0651, 0.62202,175.62}
    };
    }

     /// <summary>
     /// Same 35-row, eight-column layout as Tabl_16, so either table can be chosen without changing
     /// any index in F_Dry or F_Wet.
     /// </summary>
     internal double[][] Tabl_09() {
  return new double[][] {
    new double[]{16.0425, 23892,    1010,   21511,  909.4, 0.0116, 0.5539,  59.138},
    new double[]{30.0690, 22334,    1769.7, 20429,  1618.7, 0.0238, 1.0382, 37.488},
    new double[]{44.0956, 21654,    2516.1, 19922,  2314.9, 0.0347, 1.5225, 36.391},
    new double[]{58.1222, 21232,    3251.9, 19590,  3000.4, 0.0441, 2.0068, 30.637},
    new double[]{58.1222, 21300,    3262.3, 19658,  3010.8, 0.0470, 2.0068, 31.801},
    new double[]{72.1488, 21044,    4000.9, 19456,  3699,   0.0576, 2.4911, 27.414},
    new double[]{72.1488, 21085,    4008.7, 19481,  3707,   0.0606, 2.4911, 27.658},
    new double[]{86.1754, 20943,    4755.9, 19393,  4403.9, 0.0776, 2.9754, 24.38},
    new double[]{100.2019, 20839,   5502.6, 19315,  5100.3, 0.0951, 3.4597, 21.73},
    new double[]{114.2285, 20760,   6249,   19256,  5796.2, 0.1128, 3.944, 19.57},
    new double[]{128.2551, 20701,   6996.3, 19213,  6493.6, 0.1307, 4.4283, 17.816},
    new double[]{142.2817, 20651,   7742.9, 19176,  7189.9, 0.1556, 4.9126, 16.334},
    new double[]{28.0134,   0,      0,      0,      0,      0.00442, 0.9672, 91.128},
    new double[]{44.0095,   0,      0,      0,      0,      0.0195, 1.5195, 58.746},
    new double[]{2.01588,   61022,  324.2,  51566,  273.89, 0,      0.0696, 111.3},
    new double[]{4.0026,    0,      0,      0,      0,      0,      0.1382, 98.693},
    new double[]{28.0101,   4342,   320.5,  4342,   270.2,  0.0053, 0.96711,89.684},
    new double[]{31.9988,   0,      0,      0,      0,      0.0072, 1.1048, 112.95},
    new double[]{34.0809,   7094,   637.1,  6534,   586.79, 0.0239, 1.1767, 74.16},
    new double[]{39.948,    0,      0,      0,      0,      0.0071, 1.3793, 1},
    new double[]{72.1488,   20958,  3985,   19371,  3683,   0,      2.4912, 26.173},
    new double[]{86.1754,   20905,  4747,   19355,  4395,   0.08,   2.9755, 24.174},
    new double[]{86.1754,   20918,  4750,   19367,  4398,   0.08,   2.9755, 24.58},
    new double[]{86.1754,   20856,  4736,   19306,  4384,   0.08,   2.9755, 24.018},
    new double[]{86.1754,   20895,  4745,   19344,  4393,   0.08,   2.9755, 24.47},
    new double[]{42.0797,   21381,  2371,   20020,  2220,   0,      1.4529, 1},
    new double[]{56.108,    21049,  2747,   19688,  2911,   0,      1.9373, 1},
    new double[]{70.134,    20364,  3764,   19003,  3512,   0,      2.4215, 33.851},
    new double[]{84.161,    20208,  4482,   18847,  4180,   0,      2.9059, 29.473},
    new double[]{26.038,    21487,  1474,   20753,  1424,   0.021,  0.899,  51.427},
    new double[]{28.0532,   21640,  1599.7, 20278,  1499,   0.0207, 0.9686, 64.081},
    new double[]{42.0797,   21040,  2333,   19678,  2182,   0.0327, 1.4529, 39.293},
    new double[]{78.114,    18177,  3742,   17444,  3591,   0.069,  2.6971, 35.852},
    new double[]{28.9625,   0,      0,      0,      0,      0.00537,1,      95.678},
    new double[]{18.0153,   1059.8, 50.31,  0,      0,      0.0651, 0.62202,175.62}

  };
  }

   /// <summary>
   /// Rows here have seven columns; getColumn(tab, 7) would throw IndexOutOfRangeException on them,
   /// which is why F_Dry and F_Wet test the 89 option before reading column 7 and leave H_gross at
   /// 0.
   /// </summary>
   internal double[][] Tabl_89(){
      double[][] table =  new double[][] {
      new double[]{16.043,  23891,  1010,   21511,  909.4, 0.0116,  0.55392},
      new double[]{30.07,   22333,  1769.7, 20429,  1618.7, 0.0239,   1.0382},
      new double[]{44.097,  21653,  2516.1, 19922,  2314.9, 0.0344,  1.5226},
      new double[]{58.123,  21232,  3251.9, 19590,  3000.4, 0.0458,  2.0068},
      new double[]{58.123,  21300,  3262.3, 19658,  3010.8, 0.0478,  2.0068},
      new double[]{72.15,   21043,  4000.9, 19456,  3699,   0.0581,  2.4912},
      new double[]{72.15,   21085,  4008.9, 19481,  3703.9, 0.0631,  2.4912},
      new double[]{86.177,  20943,  4755.9, 19393,  4403.9, 0.0802,  2.9755},
      new double[]{100.204, 20839,  5502.5, 19315,  5100.3, 0.0944,  3.4598},
      new double[]{114.231, 20759,  6248.9, 19256,  5796.2, 0.1137,  3.9441},
      new double[]{128.258, 20701,  6996.5, 19213,  6493.6, 0.1331,  4.4284},
      new double[]{142.285, 20651,  7742.9, 19176,  7189.9, 0.1538,  4.9127},
      new double[]{28.0134, 0,      0,      0,      0,      0.0044,  0.96723},
      new double[]{44.01,   0,      0,      0,      0,      0.0197,  1.5196},
      new double[]{2.01588, 61022,  324.2,  51566, 273.89,   0.0696,  0.0696},
      new double[]{4.0026,  0,      0,      0,      0,      0,       0.1382},
      new double[]{28.01,   4342,   320.5,  4342,   270.2,  0.0053,  0.96711},
      new double[]{31.9988, 0,      0,      0,      0,      0.0073,  1.1048},
      new double[]{34.08,   7094.2, 637.1,  6534,   586.8,  0.0253,  1.1767},
      new double[]{39.948,  0,      0,      0,      0,      0.0071,  1.3793},
      new double[]{72.15,   20958,  3985,   19371,  3683,   0,       2.4912},
      new double[]{86.177,  20905,  4747,   19355,  4395,   0.08,    2.9755},
      new double[]{86.177,  20918,  4750,   19367,  4398,   0.08,    2.9755},
      new double[]{86.177,  20856,  4736,   19306,  4384,   0.08,    2.9755},
      new double[]{86.177,  20895,  4745,   19344,  4393,   0.08,    2.9755},
      new double[]{42.081,  21381,  2371,   20020,  2220,   0,       1.4529},
      new double[]{56.108,  21049,  2747,   19688,  2911,   0,       1.9373},
      new double[]{70.134,  20364,  3764,   19003,  3512,   0,       2.4215},
      new double[]{84.161,  20208,  4482,   18847,  4180,   0,       2.9059},
      new double[]{26.038,  21487,  1474,   20753,  1424,   0.021,   0.899},
      new double[]{28.054,  21640,  1600,   20278,  1499,   0.02,    0.9686},
      new double[]{42.081,  21039,  2333,   19678,  2182,   0.033,   1.4529},
      new double[]{78.114,  18177,  3742,   17444,  3591,   0.069,   2.6971},
      new double[]{28.9625, 0,      0,      0,      0,      0.005,   1},
      new double[]{18.0153, 1059.8, 50.312,  0,      0,      0.0623,  0.62202}
  };

return table;

  }

   /// <summary>
   /// Eight-column, 35-row layout as in Tabl_16, chosen by the 00 option.
   /// </summary>
   internal double[][] Tabl_00() {
  return new double[][] {
    new double[]{16.043,      23891,  1010,   21511,  909.4, 0.0116,  0.55392, 59.136  },
    new double[]{  30.07,     22333,  1769.7, 20429,  1618.7, 0.0239,  1.0382, 37.499  },
    new double[]{ 44.097,     21653,  2516.2, 19922,  2314.9, 0.035,   1.5226, 36.403  },
    new double[]{ 58.123,     21232,  3251.9, 19590,  3000.4, 0.0444,  2.0068, 30.643  },
    new double[]{ 58.123,     21300,  3262.4, 19658,  3010.8, 0.0477,  2.0068, 31.794  },
    new double[]{ 72.15,      21043,  4000.9, 19456,  3699,   0.0591,  2.4912, 27.39   },
    new double[]{ 72.15,      21085,  4008.7, 19481,  3707,   0.0606,  2.4912, 27.676  },
    new double[]{ 86.177,     20943,  4756,   19393,  4403.9, 0.0782,  2.9755, 24.379  },
    new double[]{ 100.204,   20839,  5502.6, 19315,  5100.3, 0.108,   3.4598, 21.729  },
    new double[]{ 114.231,   20759,  6248.8, 19256,  5796.2, 0.122,   3.9441, 19.581  },
    new double[]{ 128.258,   20700,  6996.2, 19213,  6493.6, 0.141,   4.4284, 17.807  },
    new double[]{ 142.285,   20651,  7742.9, 19176,  7189.9, 0.169,   4.9127, 16.323  },
    new double[]{28.0134,     0,      0,      0,      0,     0.0045,  0.96723,91.414   },
    new double[]{44.010,     0,      0,      0,      0,     0.0195,  1.5196, 59.148   },
    new double[]{2.01588,    61022,  324.2,  51566,  273.89, 0.0696,  0.0696, 111.3    },
    new double[]{4.002602,    0,      0,      0,      0,     0,       0.1382, 98.693   },
    new double[]{28.01,      4342,   320.5,  4342,   270.2, 0.0053,  0.96711,89.684   },
    new double[]{31.9988,     0,      0,      0,      0,     0.0147,  1.1048, 112.93   },
    new double[]{34.08,      7094.5, 637.13, 6534,   586.82,0.0245,  1.1767, 74.518   },
    new double[]{39.948,      0,      0,      0,      0,     0.0071,  1.3793, 1        },
    new double[]{72.15,      20958,  3985,   19371,  3683,   0,       2.4912, 26.173   },
    new double[]{86.177,     20905,  4747,   19355,  4395,   0.08,    2.9755, 24.174   },
    new double[]{86.177,     20918,  4750,   19367,  4398,   0.08,    2.9755, 24.58    },
    new double[]{86.177,     20856,  4736,   19306,  4384,   0.08,    2.9755, 24.018   },
    new double[]{86.177,     20895,  4745,   19344,  4393,   0.08,    2.9755, 24.47    },
    new double[]{42.081,     21381,  2371,   20020,  2220,   0,       1.4529, 1        },
    new double[]{56.108,     21049,  2747,   19688,  2911,   0,       1.9373, 1        },
    new double[]{70.134,     20364,  3764,   19003,  3512,   0,       2.4215, 33.851   },
    new double[]{84.161,     20208,  4482,   18847,  4180,   0,       2.9059, 29.473   },
    new double[]{26.038,    21487,    1474,   20753,  1424,   0.021,   0.899,  51.427   },
    new double[]{28.054,    21649,  1600.4,   20278,  1499,   0.0208,  0.9686, 26.581   },
    new double[]{42.081,    21045,  2333.7,   19678,  2182,   0.0328,  1.4529, 39.295   },
    new double[]{78.114,     18177,  3742,   17444,  3591,     0.069,   2.6971, 35.852  },
    new double[]{28.9625,     0,      0,      0,      0,   0.00678,  1,      95.558     },
    new double[]{18.0153,    1060.1, 50.328,  0,      0,     0.0603,  0.62202,175.62 }
  };
  }

  /// <summary>
  /// Eight-column, 35-row layout as in Tabl_16, chosen by the 03 option.
  /// </summary>
  internal double[][] Tabl_03() {
    return new double[][]{
    new double[]{16.042,   23892,    1010, 21511,   909.4, 0.0116,  0.55397,59.137},
    new double[]{30.069,   22334,  1769.7, 20429,  1618.7, 0.0238,  1.0383, 37.503},
    new double[]{44.096,   21654,  2516.2, 19922,  2314.9, 0.0349,  1.5227, 36.404},
    new double[]{58.122,   21232,  3252.0, 19590,  3000.4, 0.0444,  2.0071, 30.644},
    new double[]{58.122,   21300,  3262.4, 19658,  3010.8, 0.0471,  2.0071, 31.794},
    new double[]{72.149,   21044,  4000.9, 19456,  3699,   0.0572,  2.4914, 27.39},
    new double[]{72.149,   21085,  4008.7, 19481,  3707,   0.0603,  2.4914, 27.676},
    new double[]{86.175,   20944,  4756.0, 19393,  4403.9, 0.0792,  2.9758, 24.38},
    new double[]{100.202,  20839,  5502.5, 19315,  5100.3, 0.0953,  3.4601, 21.729},
    new double[]{114.229,  20760,  6248.9, 19256,  5796.2, 0.1214,  3.945,  19.582},
    new double[]{128.255,  20701,  6996.4, 19213,  6493.6, 0.135,   4.4289, 17.807},
    new double[]{142.282,  20652,  7743.0, 19176,  7189.9, 0.1516,  4.9132, 16.323},
    new double[]{28.013,   0,      0,      0,      0,      0.00442, 0.9673, 91.129},
    new double[]{44.010,   0,      0,      0,      0,      0.0195,  1.5197, 59.095},
    new double[]{2.01588,  61022,  324.2,  51566, 273.89,  0.0696,  0.0696, 111.3},
    new double[]{4.0026,   0,      0,      0,      0,      0,       0.1382, 98.693},
    new double[]{28.01,    4342,   320.5,  4342,   270.2,  0.0053,  0.96711,89.684},
    new double[]{31.999,   0,      0,      0,      0,      0.0072,  1.105,  112.94},
    new double[]{34.082,   7093.8, 637.11, 6534,   586.8,  0.0242,  1.1769, 74.514},
    new double[]{39.948,   0,      0,      0,      0,      0.0071,  1.3793, 1},
    new double[]{72.15,    20958,  3985,   19371,  3683,   0,       2.4912, 26.173},
    new double[]{86.177,   20905,  4747,   19355,  4395,   0.08,    2.9755, 24.174},
    new double[]{86.177,   20918,  4750,   19367,  4398,   0.08,    2.9755, 24.58 },
    new double[]{86.177,   20856,  4736,   19306,  4384,   0.08,    2.9755, 24.018},
    new double[]{86.177,   20895,  4745,   19344,  4393,   0.08,    2.9755, 24.47 },
    new double[]{42.081,   21381,  2371,   20020,  2220,   0,       1.4529, 1},
    new double[]{56.108,   21049,  2747,   19688,  2911,   0,       1.9373, 1},
    new double[]{70.134,   20364,  3764,   19003,  3512,   0,       2.4215, 33.851},
    new double[]{84.161,   20208,  4482,   18847,  4180,   0,       2.9059, 29.473},
    new double[]{26.038,   21487,  1474,   20753,  1424,   0.021,   0.899 , 51.427},
    new double[]{28.054,   21640,  1600,   20278,  1499,   0.02,    0.9686, 64.081},
    new double[]{42.081,   21039,  2333,   19678,  2182,   0.033,   1.4529, 39.293},
    new double[]{78.114,   18177,  3742,   17444,  3591,   0.069,   2.6971, 35.852},
    new double[]{28.959,   0,      0,      0,      0,      0.00523, 1,      95.708},
    new double[]{18.0153,  1059.8, 50.312, 0,      0,      0.05557, 0.6221, 175.62}
  };
  }
  /// <summary>
  /// Returns the split inputs for the chosen tail, five for C6Tail, four for C7Tail and two for
  /// C9Tail, in the order Fun_S writes them into consecutive positions. Under NoTail it returns
  /// null, but S() calls this only when NoTail is off.
  /// </summary>
  private double[] Splits()
    {
      if (GetOptionGroup("Tail").GetOption("C6Tail").BoolValue)
      {
        return new double[] { (double)GetInput("C6").InputUnit, 
          (double)GetInput("C7").InputUnit, 
          (double)GetInput("C8").InputUnit, 
          (double)GetInput("C9").InputUnit, 
          (double)GetInput("C10").InputUnit };
      }
      else if (GetOptionGroup("Tail").GetOption("C7Tail").BoolValue)
      {
        return new double[] { (double)GetInput("C7").InputUnit, 
          (double)GetInput("C8").InputUnit, 
          (double)GetInput("C9").InputUnit, 
          (double)GetInput("C10").InputUnit };
      }
      else if (GetOptionGroup("Tail").GetOption("C9Tail").BoolValue)
      {
        return new double[] { (double)GetInput("C9").InputUnit, 
          (double)GetInput("C10").InputUnit };
      }
      else
      {
        return null;
      }
    }
    /// <summary>
    /// Returns the entered fractions for a tail option: the leading hydrocarbons, then the plus
    /// fraction, then nitrogen and carbon dioxide. Fun_S relies on this shape, with the plus
    /// fraction third from the end and the two inerts last.
    /// </summary>
    private double[] Sc()
    {
      if (GetOptionGroup("Tail").GetOption("C6Tail").BoolValue)
      {
        return new double[]{ (double)GetInput("Methane").InputUnit, 
                             (double)GetInput("Ethane").InputUnit, 
                             (double)GetInput("Propane").InputUnit, 
                             (double)GetInput("i-Butane").InputUnit, 
                             (double)GetInput("n-Butane").InputUnit, 
                             (double)GetInput("i-Pentane").InputUnit, 
                             (double)GetInput("n-Pentane").InputUnit,
                             (double)GetInput("C6+").InputUnit,
                             (double)GetInput("Nitrogen").InputUnit, 
                             (double)GetInput("Carbon dioxide").InputUnit
        };
      }
      else if (GetOptionGroup("Tail").GetOption("C7Tail").BoolValue)
      {
        return new double[]{ (double)GetInput("Methane").InputUnit, 
                             (double)GetInput("Ethane").InputUnit, 
                             (double)GetInput("Propane").InputUnit, 
                             (double)GetInput("i-Butane").InputUnit, 
                             (double)GetInput("n-Butane").InputUnit, 
                             (double)GetInput("i-Pentane").InputUnit, 
                             (double)GetInput("n-Pentane").InputUnit,
                             (double)GetInput("n-Hexane").InputUnit,
                             (double)GetInput("C7+").InputUnit,
                             (double)GetInput("Nitrogen").InputUnit, 
                             (double)GetInput("Carbon dioxide").InputUnit
        };
      }
      else if (GetOptionGroup("Tail").GetOption("C9Tail").BoolValue)
      {
        return new double[]{ (double)GetInput("Methane").InputUnit, 
                             (double)GetInput("Ethane").InputUnit, 
                             (double)GetInput("Propane").InputUnit, 
                             (double)GetInput("i-Butane").InputUnit, 
                             (double)GetInput("n-Butane").InputUnit, 
                             (double)GetInput("i-Pentane").InputUnit, 
                             (double)GetInput("n-Pentane").InputUnit,
                             (double)GetInput("n-Hexane").InputUnit, 
                             (double)GetInput("n-Heptane").InputUnit,
                             (double)GetInput("n-Octane").InputUnit,                             
                             (double)GetInput("C9+").InputUnit,
                             (double)GetInput("Nitrogen").InputUnit, 
                             (double)GetInput("Carbon dioxide").InputUnit
        };
      }
      else
      {
        return null; 
      }

    }

    /// <summary>
    /// Always yields fourteen values in table order, either the NoTail list directly or Fun_S
    /// expanding a tail composition into the same fourteen slots.
    /// </summary>
    private double[] S()
    {
      if (GetOptionGroup("Tail").GetOption("NoTail").BoolValue)
      {
              return new double[]{ (double)GetInput("Methane").InputUnit, 
                             (double)GetInput("Ethane").InputUnit, 
                             (double)GetInput("Propane").InputUnit, 
                             (double)GetInput("i-Butane").InputUnit, 
                             (double)GetInput("n-Butane").InputUnit, 
                             (double)GetInput("i-Pentane").InputUnit, 
                             (double)GetInput("n-Pentane").InputUnit,
                             (double)GetInput("n-Hexane").InputUnit,
                             (double)GetInput("n-Heptane").InputUnit,
                             (double)GetInput("n-Octane").InputUnit,
                             (double)GetInput("n-Nonane").InputUnit,
                             (double)GetInput("n-Decane").InputUnit,
                             (double)GetInput("Nitrogen").InputUnit, 
                             (double)GetInput("Carbon dioxide").InputUnit};
      }
      else
      {
        // Example for C7Tail: Sc has 11 entries and Splits 4, so Fun_S keeps methane to n-hexane
        // (8 entries), writes four split products of C7+, then adds nitrogen and carbon dioxide,
        // giving 8 + 4 + 2 = 14.
        return Fun_S(Sc(), Splits());
      }
    }
    
    /// <summary>
    /// Returns 21 values with Water under Dry and 20 without it under the wet options. When Apply
    /// is off it returns 20 zeros, which keep the vector length so later positions still meet their
    /// table rows while adding nothing to any sum.
    /// </summary>
    private double[] E()
    {
      if (GetOptionGroup("Ext").GetOption("Apply").BoolValue)
      {
        if (GetOptionGroup("Analysis").GetOption("Dry").BoolValue)
        {
        return new double[]{ (double)GetInput("Hydrogen").InputUnit, 
                             (double)GetInput("Helium").InputUnit, 
                             (double)GetInput("Carbon monoxide").InputUnit, 
                             (double)GetInput("Oxygen").InputUnit, 
                             (double)GetInput("Hydrogen sulfide").InputUnit, 
                             (double)GetInput("Argon").InputUnit, 
                             (double)GetInput("Neo-Pentane").InputUnit,
                             (double)GetInput("2-Methylpentane").InputUnit,
                             (double)GetInput("3-Methylpentane").InputUnit, 
                             (double)GetInput("2,2-Dimethylbutane").InputUnit, 
                             (double)GetInput("2,3-Dimethylbutane").InputUnit, 
                             (double)GetInput("Cyclopropane").InputUnit, 
                             (double)GetInput("Cyclobutane").InputUnit, 
                             (double)GetInput("Cyclopentane").InputUnit, 
                             (double)GetInput("Cyclohexane").InputUnit, 
                             (double)GetInput("Ethyne").InputUnit, 
                             (double)GetInput("Ethene").InputUnit, 
                             (double)GetInput("Propene").InputUnit, 
                             (double)GetInput("Benzene").InputUnit, 
                             (double)GetInput("Air").InputUnit, 
                             (double)GetInput("Water").InputUnit
        };

        }
        else
        {
                    return new double[]{ (double)GetInput("Hydrogen").InputUnit, 
                             (double)GetInput("Helium").InputUnit, 
                             (double)GetInput("Carbon monoxide").InputUnit, 
                             (double)GetInput("Oxygen").InputUnit, 
                             (double)GetInput("Hydrogen sulfide").InputUnit, 
                             (double)GetInput("Argon").InputUnit, 
                             (double)GetInput("Neo-Pentane").InputUnit,
                             (double)GetInput("2-Methylpentane").InputUnit,
                             (double)GetInput("3-Methylpentane").InputUnit, 
                             (double)GetInput("2,2-Dimethylbutane").InputUnit, 
                             (double)GetInput("2,3-Dimethylbutane").InputUnit, 
                             (double)GetInput("Cyclopropane").InputUnit, 
                             (double)GetInput("Cyclobutane").InputUnit, 
                             (double)GetInput("Cyclopentane").InputUnit, 
                             (double)GetInput("Cyclohexane").InputUnit, 
                             (double)GetInput("Ethyne").InputUnit, 
                             (double)GetInput("Ethene").InputUnit, 
                             (double)GetInput("Propene").InputUnit, 
                             (double)GetInput("Benzene").InputUnit, 
                             (double)GetInput("Air").InputUnit
        };      
        }
      }
      else
      {
        // Twenty, not twenty-one: with Apply off the dry composition ends at position 33, and on
        // the wet path F_Wet's appended Wcalc takes position 34.
        return new double[20];
      }
    }
   

    /// <summary>
    /// Expands a tail composition by copying the entries before the plus fraction, replacing the
    /// plus fraction with Splits[k] times its value for each split, and then appending the last two
    /// entries. The split count decides how many positions the plus fraction turns into, so
    /// Sc.Length + Splits.Length - 1 gives the result length.
    /// </summary>
    private double[] Fun_S(double[] Sc, double[] Splits)
    {
      int i = 0;
      // element is the last index, so Sc[element - 2] is the plus fraction and Sc[element - 1] and
      // Sc[element] are the two trailing inerts.
      int element = Sc.Length - 1;
      double[] Sc1 = new double[Sc.Length - 2];

      while (i < element - 2)
      {
        Sc1[i] = Sc[i];
        i++;
      }

      double[] SCSplits_c = new double[Splits.Length];

      // Example for C9Tail: C9+ at 0.01 with splits 0.6 and 0.4 gives 0.006 and 0.004 at the C9
      // and C10 positions.
      for (int k = 0; k < Splits.Length; k++)
      {
        SCSplits_c[k] = Splits[k] * Sc[element - 2]; 
      }

      var list = new System.Collections.Generic.List<double>();
      i = 0;
      // Sc1.Length - 1 equals Sc.Length - 3, the index of the plus fraction, so this copies
      // exactly the leading entries that come before it.
      while(i < Sc1.Length - 1)
      {
        list.Add(Sc1[i]);
      
        i++;
      }
      list.AddRange(SCSplits_c);
      // Nitrogen and carbon dioxide go last, restoring the NoTail order, where they sit at
      // positions 12 and 13.
      list.Add(Sc[element - 1]);
      list.Add(Sc[element]);
      
      return list.ToArray();
    }

    /// <summary>
    /// Collects one column across all rows; a row with fewer than _colNum + 1 values throws
    /// IndexOutOfRangeException, so callers must not ask Tabl_89 for column 7.
    /// </summary>
    private double[] getColumn(double[][] _array, int _colNum)
    {
      var list = new System.Collections.Generic.List<double>();
      
      for (int i = 0; i < _array.Length; i++)
      {
        list.Add(_array[i][_colNum]);
      }
      
      return list.ToArray();
    }

    /// <summary>
    /// Normalises the composition in place and forms fraction-weighted sums of table columns 5, 6
    /// and 2, plus column 7 unless the 89 table is used, rescaled to Pb. Loops run to element =
    /// x.Length - 1, so only as many table rows as composition entries take part. The 3x3 result
    /// has the cell positions the Dry_ output lambdas read.
    /// </summary>
    private double?[,] F_Dry(double Pb, double Pw_sat, double[] x, 
      double[][] tab1)
    {
      // retrieving column in corresponding table
      var mol = getColumn(tab1, 2);
      // Column 5 feeds z_obs and z_airobs, column 6 the sum z_commobs, and column 2 H_ideal.
      var V_molar = getColumn(tab1, 5);
      var H_molar = getColumn(tab1, 6);
      var GHV_lVol = default (double[]);
      if (!GetOptionGroup("Tab_Source").GetOption("89").BoolValue)
      {
      GHV_lVol = getColumn(tab1, 7);
      }     
      // Xtotal keeps the raw total and is returned at [2,2], where Dry_CompositionTotal shows it.
      int element = x.Length - 1;
      double Xtotal = 0;
      for (int i = 0; i <= element; i++)
      {
        Xtotal += x[i];
      }

      // Dividing by Xtotal rewrites the caller's array; a total of 0 turns every entry into NaN,
      // which then reaches every result.
      for (int i = 0; i < x.Length; i++)
      {
        x[i] = x[i] / Xtotal;
      }

      double TempCal = 0;
      // TempCal is the fraction-weighted column-5 sum; squared and multiplied by Pb, it gives how
      // far z_obs falls below 1.
      for (int i = 0; i <= element; i++)
      {
        TempCal += x[i] * V_molar[i];
      }

      // Example: a weighted sum of 0.01 at Pb 14.65 gives z_obs = 1 - 14.65 * 0.0001 = 0.998535.
      double z_obs = 1 - Pb * Math.Pow(TempCal, 2);
      // Index 33 is the air row in E()'s order, so z_airobs depends only on Pb and the table and
      // is computed even when the composition holds no air.
      double z_airobs = 1 - Pb * Math.Pow(V_molar[33], 2);
      double z_commobs = 0;
      
      for (int i = 0; i <= element; i++)
      {
        z_commobs += x[i] * H_molar[i];
      }
      
      // ksir_obs is z_commobs scaled by the ratio of the air factor to the gas factor, and it goes
      // to [1,0].
      double ksir_obs = z_commobs * (z_airobs / z_obs);
      double H_ideal = 0;

      for (int i = 0; i <= element; i++)
      {
        // Pb / 14.696 rescales every term to the chosen base pressure; at 14.73 psi the factor is
        // about 1.002314.
        H_ideal += x[i] * mol[i] * (Pb / 14.696);
      }

      // The real value is the ideal sum divided by z_obs, so a z_obs of 0.998535 raises it by
      // about 0.147 percent.
      double H_realobs = H_ideal / z_obs;
      double H_gross = 0;
      
      // Column 7 exists only outside the 89 table, so under 89 H_gross stays 0 and H_gobs is then
      // 0. This loop stops at i < element, leaving the last composition position out, and each
      // term divides 1000 by the column-7 value, so a row holding 1 there contributes 1000 times
      // its fraction.
      if (!GetOptionGroup("Tab_Source").GetOption("89").BoolValue)
      {
        for (int i = 0; i < element; i++)
        {
          H_gross += x[i] * (1000 / GHV_lVol[i]) * Pb / 14.696;
        }
      }
      // H_gobs is divided by the same z_obs as H_realobs.
      double H_gobs = H_gross / z_obs;

      // Row 0 holds the real and ideal sums, row 1 ksir_obs, z_commobs and H_gobs, and row 2
      // z_obs, z_airobs and Xtotal; no Dry_ output reads the null cell.
      var ret = new double?[3, 3]{
                 { H_realobs, H_ideal, null},
                 { ksir_obs,  z_commobs,  H_gobs},
                 { z_obs,     z_airobs,  Xtotal}
      };

      return ret;
      }
      
    /// <summary>
    /// Builds two compositions: x, the normalised entries on a dry basis, and x1, those fractions
    /// scaled by 1 - Wcalc with Wcalc appended as position 34. Each quantity is computed for both,
    /// and the 4x5 result interleaves them as the Wet_ lambdas expect. Loops over x1 index table
    /// rows up to element + 1, so x must hold 34 entries for x1 to reach exactly the 35 rows.
    /// </summary>
    private double?[,] F_Wet(double Tb, double Pb, double Pw_sat, double R, double[] x, 
      double Wmeas, double[][] tab1)
    {
      // F_Wet runs only when Dry is off, so a false op_sat here means PartiallySaturated and Wcalc
      // is taken from Wmeas.
      var op_sat = GetOptionGroup("Analysis").GetOption("Saturated").BoolValue;
      // retrieving column in corresponding table
      var mol = getColumn(tab1, 0);
      // The column choice differs from F_Dry's for the same names: here mol is column 0, V_molar
      // column 2, H_molar column 5 and Vw_molar column 6.
      var V_molar = getColumn(tab1, 2);
      var H_molar = getColumn(tab1, 5);
      var Vw_molar = getColumn(tab1, 6);
      var GHV_lVol = default (double[]);   
      if (!GetOptionGroup("Tab_Source").GetOption("89").BoolValue)
      {
        GHV_lVol = getColumn(tab1, 7);
      }

      // Saturated gives Wcalc = Pw_sat / Pb, for example 0.25 / 14.65 = 0.01706. Otherwise Wmeas
      // is divided by mol[34], the column-0 value of the last table row, and multiplied by R * Tb
      // / Pb and a fixed factor, with Wmeas and Pb in the units Calculate() read them in.
      var Wcalc = op_sat ? Pw_sat / Pb : 
       Wmeas / mol[34] * (R * Tb / Pb) * (0.00001601846337 / 6.894757293);
      var element = x.Length - 1;
      var Xtotal  = 0.0;
      for (int i = 0; i <= element; i++)
      {
        Xtotal += x[i];
      }
      
      for (int i = 0; i < x.Length; i++)
      {
        x[i] = x[i] / Xtotal;
      }

      // Example: with x summing to 1 and Wcalc 0.02, each fraction is scaled by 0.98 and 0.02 is
      // appended, so x1 also sums to 1.
      var xx = new System.Collections.Generic.List<double>();
      for (int i = 0; i < x.Length; i++)
      {
        xx.Add(x[i] * (1 - Wcalc));
      }
      // Wcalc lands at index x.Length, which is 34 when E() has left Water out, the last row of
      // every table.
      xx.Add(Wcalc);
      double[] x1 = xx.ToArray();

      double TempCal = 0;
      for (int i = 0; i <= element; i++)
      {
        // This pass uses column 5 for z_obs, the column F_Dry also uses for its z_obs.
        TempCal += x[i] * H_molar[i];
      }

      double z_obs =  1 - Pb * Math.Pow(TempCal, 2);
     
      TempCal = 0; 
      // element + 1 reaches the appended water entry, so z_obsWa includes the H_molar[34] term
      // weighted by Wcalc.
      for (int i = 0; i <= element + 1; i++)
      {
        TempCal += x1[i] * H_molar[i];
      }

      var z_obsWa =   1 - Pb * Math.Pow(TempCal, 2) ;
      // The air row alone gives z_airobs, while z_airobsWa mixes rows 33 and 34 in the proportion
      // 1 - Wcalc to Wcalc before squaring.
      double z_airobs = 1 - Pb * Math.Pow(H_molar[33], 2);
      double z_airobsWa = 1 - Pb * Math.Pow((1 - Wcalc) * H_molar[33] + 
        Wcalc * H_molar[34], 2);

      TempCal = 0;
      for (int i = 0; i <= element; i++)
      {
        TempCal += x[i] * Vw_molar[i];
      }

      // G_ideal is the column-6 sum on the dry basis; ksir_obs scales it by z_airobs / z_obs as
      // F_Dry does.
      double G_ideal = TempCal;
      double ksir_obs =   TempCal * (z_airobs / z_obs);

      TempCal = 0;
      for (int i = 0; i <= element + 1; i++)
      {
        TempCal += x1[i] * Vw_molar[i];
      }

      double G_idealWa = TempCal;
      // The water-inclusive ratio keeps z_airobs in the numerator while dividing by z_obsWa.
      double ksir_obsWa = TempCal * (z_airobs / z_obsWa);

      double H_ideal = 0;
      for (int i = 0; i <= element; i++)
      {
        // Column 2 weighted by x and rescaled to Pb, the same form as F_Dry's H_ideal over column
        // 2.
        H_ideal += x[i] * V_molar[i] * (Pb / 14.696);
      }

      double H_idealWa = 0;
      // This loop stops at element, so the appended Wcalc term is left out and H_idealWa equals
      // H_ideal times 1 - Wcalc; with Wcalc 0.02 it is 98 percent of H_ideal.
      for (int i = 0; i <= element; i++)
      {
        H_idealWa += x1[i] * V_molar[i] * (Pb / 14.696);
      }

      // Both real values divide by the factor from their own composition, z_obs for x and z_obsWa
      // for x1.
      double H_realobs = H_ideal / z_obs;

      double H_realobsWa = H_idealWa / z_obsWa;

      double H_gross = 0;
      // Same guard as F_Dry, so under 89 H_gross and H_gobs stay 0; this sum runs through the last
      // entry of x.
      if (!GetOptionGroup("Tab_Source").GetOption("89").BoolValue)
      {
        for (int i = 0; i <= element; i++)
        {
          H_gross += x[i] * (1000 / GHV_lVol[i]) * Pb / 14.696;
        }
      }
      double H_gobs = H_gross / z_obs;
      // Wet_ outputs read heating values in [0,0] to [0,3], densities and compressibilities in
      // rows 1 and 2, and [3,2] Wcalc, [3,3] Xtotal and [3,4] H_gobs. Column 4 also carries Wmeas,
      // element and H_gross, and the null cells fill slots no output reads.
      var ret = new double?[4,5]{
                 { H_realobsWa, H_ideal  , H_idealWa, H_realobs   , Wmeas           },
                 { ksir_obsWa, G_idealWa , ksir_obs , G_ideal     ,  element        },
                 { z_obsWa   , z_airobs  , z_obs    ,z_airobsWa   ,  H_gross        }, 
                 { null      , null      , Wcalc    , Xtotal      ,  H_gobs         }
      };
      
      return ret;
    }
    #endregion

  }
 
}
