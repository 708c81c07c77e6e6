/*
 * Computes a natural gas's ideal and real heating value per unit volume, along with its ideal and
 * real density relative to air and the gas and air compressibility factors, from 35 composition
 * inputs given in percent. Each private getter reads inputs, options or earlier intermediates from
 * the base Calculation and then hands plain numbers to a public static overload, which can also be
 * called directly with a caller-built dictionary. AssembleTransfer is the bridge: it turns the
 * inputs into a dictionary keyed by component label, and every static formula indexes that
 * dictionary by label. Derived values chain by name: MF and SatFrac feed Gid and Zgas, those plus
 * Zair feed Gsat_gas_sat_air, and the Real output reads the Ideal output. The PressureConditions
 * and PressureBase options choose the water saturation adjustment and the base pressure in psia.
 */
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// Implements GPA 2172-09 (API MPMS Ch. 14.5) heating value, relative density and compressibility.
    /// </summary>
    public class C103 : Calculation
    {
        #region CONSTANTS
        /// <summary>
        /// Molar mass ratio of water to air
        /// </summary>
        private const double MolarMRWater = 0.62202;

        /// <summary>
        /// Summation factor of water
        /// </summary>
        private const double SummationWater = 0.0623;

        /// <summary>
        /// Calculation Title 
        /// </summary>
        public const string CalcTitle = "GPA 2172/API MPMS Ch. 14.5:2009 - GHV, RD  and Compressibility";

        /// <summary>
        /// Calculation Ref 
        /// </summary>
        public const string CalcCRef = "C103";

        /// <summary>
        /// File Ref 
        /// </summary>
        public const string CalcFRef = "F038";

        /// <summary>
        /// Key Reference 
        /// </summary>
        public const string CalcKRef = "K124";

        /// <summary>
        /// Calculation Revision 
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// Last Modified (Well Known Datetime format)
        /// </summary>
        public const string CalcLastModified = "20/06/2012";
        #endregion

        #region "CONSTRUCTORS"
        /// <summary>
        /// Create and configure instance
        /// </summary>
        public C103()
	    {
		    // Copies the identifying constants onto the base-class properties so the framework can
		    // report this calculation by its references and revision.
		    Title = CalcTitle;
		    CRef = CalcCRef;
		    FRef = CalcFRef;
		    KRef = CalcKRef;
		    Revision = CalcRevision;
		    // Parsing with en-GB fixes a day-first reading of the constant string regardless of
		    // the machine's culture; a month-first culture would reject it because its first field
		    // is not a valid month.
		    LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
	    }
        #endregion
	
        /// <summary>
        /// Set up Option Groups.
        /// </summary>
        protected override void InitOptionGroups()
	    {
		    // Only "Saturated" and "Wet" are ever read (by GetSaturatedFraction and GetIdeal);
		    // selecting "Dry" simply leaves both of those adjustments off.
		    OptionGroup og1 = AddOptionGroup(0, "PressureConditions", "Composition Analysis", true);
	        og1.AddOption("Dry", true);
            og1.AddOption("Saturated", false);
            og1.AddOption("Wet", false);

		    // The option keys are what GetPressureBase tests; each maps to the psia value shown in
		    // its label (14.696, 14.73 or 14.7345).
		    OptionGroup OG2 = AddOptionGroup(0, "PressureBase", "Pressure Base", true);
            OG2.AddNamedOption("760", "14.696 psia", true);
            OG2.AddNamedOption("762", "14.73 psia", false);
            OG2.AddNamedOption("30", "14.7345 psia", false);
		}

        /// <summary>
        /// Set up Inputs
        /// </summary>
        protected override void InitInputs()
        {
            // One Range object is shared by every composition input, so each component is limited
            // to 0 to 100 percent.
            Range validRange = new Range(FactorUnits.PerCent, 0.0, 100.0, true);

            // The second argument is the key used by GetInput, and the third is the label that
            // AssembleTransfer reuses as the dictionary key read by the static formulas; renaming
            // either one means updating those other places too.
            AddInput("Hydrocarbons", "ch4", "Methane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Hydrocarbons", "c2h6", "Ethane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Hydrocarbons", "c3h8", "Propane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Hydrocarbons", "ic4h10", "iso-Butane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Hydrocarbons", "c4h10", "n-Butane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Hydrocarbons", "ic5h12", "iso-Pentane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Hydrocarbons", "c5h12", "n-Pentane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Hydrocarbons", "c6h14", "n-Hexane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Hydrocarbons", "c7h16", "n-Heptane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Hydrocarbons", "c8h18", "n-Octane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Hydrocarbons", "c9h20", "n-Nonane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Hydrocarbons", "c10h22", "n-Decane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "h2", "Hydrogen", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "he", "Helium", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "h2o", "Water", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "co", "Carbon Monoxide", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "n2", "Nitrogen", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "o2", "Oxygen", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "h2s", "Hydrogen Sulfide", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "ar", "Argon", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "co2", "Carbon Dioxide", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "Nc5h12", "Neopentane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "2c6h14", "2-Methylpentane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "3c6h14", "3-Methylpentane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "22c6h14", "2,2-Dimethylebutane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "23c6h14", "2,3-Dimethylebutane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "c3h6", "Cyclopropane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "c4h8", "Cyclobutane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "c5h10", "Cyclopentane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "c6h12", "Cyclohexane", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "c2h2", "Ethyne", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "c2h4", "Ethene", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "pc3h6", "Propene", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "c6h6", "Benzene", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
            AddInput("Non-Hydrocarbons", "air", "Air", 0.0, true, new UTFactor(), FactorUnits.PerCent).ValidRange = validRange;
	    }

        /// <summary>
        /// Set up Constants
        /// </summary>
        protected override void InitConstants()
        {
            // Registers the gas constant through a method delegate; its unit is J/(mol·K),
            // matching the value UniversalGasConstant returns.
            AddConstant("Universal Gas Constant", UniversalGasConstant, true, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
        }

        /// <summary>
        /// Set up Intermediates.
        /// </summary>
        protected override void InitIntermediates()
        {
            // MF and SatFrac are read by name in the later intermediates and in the outputs, so
            // their keys must stay exactly as written here.
            AddIntermediate("", "MF", "Mole Fraction", GetMoleFraction, true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("", "SatFrac", "Saturated Fraction", GetSaturatedFraction, true, new UTScalar(), ScalarUnits.Scalar);
            // Gid and Zgas each divide by MF and scale by SatFrac, and Gsat_gas_sat_air then
            // combines Gid, Zair and Zgas.
            AddIntermediate("", "Gid", "Ideal Relative Density", GetGid, true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("", "Zgas", "Gas Compressibility", GetZgas, true,new UTScalar(),ScalarUnits.Scalar);
            AddIntermediate("", "Zair", "Air Compressibility", GetZair, true, new UTScalar(), ScalarUnits.Scalar);            
            AddIntermediate("", "Gsat_gas_sat_air", "Real Relative Density", GetGasSaturatedAir, true, new UTScalar(), ScalarUnits.Scalar);            
            // Reports the raw water input in percent, not the saturation term that H20Frac
            // produces.
            AddIntermediate("", "H2OFrac", "Water Fraction", GetNonHydroCarbons, true, new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// Each gas compositional component in fractions (Actual and non-Normalised)
        /// </summary>
        /// <returns>propertyBag into one property for easy reference</returns>
        public IDictionary<string, double> AssembleTransfer()
        {
            // The dictionary holds the values as entered, not normalised; each static formula
            // divides by their sum itself. Dictionary.Add would throw on a repeated label, so
            // every label here must be distinct.
            var transferPropertyBag = new Dictionary<string, double>();

            // Every label added here is indexed by GetDensityRelativeToAir, so a missing entry
            // would raise KeyNotFoundException there.
            transferPropertyBag.Add("Methane", (double)GetInput("ch4").InputUnit);
            transferPropertyBag.Add("Ethane", (double)GetInput("c2h6").InputUnit);
            transferPropertyBag.Add("Propane", (double)GetInput("c3h8").InputUnit);
            transferPropertyBag.Add("iso-Butane", (double)GetInput("ic4h10").InputUnit);
            transferPropertyBag.Add("n-Butane", (double)GetInput("c4h10").InputUnit);
            transferPropertyBag.Add("iso-Pentane", (double)GetInput("ic5h12").InputUnit);
            transferPropertyBag.Add("n-Pentane", (double)GetInput("c5h12").InputUnit);
            transferPropertyBag.Add("n-Hexane", (double)GetInput("c6h14").InputUnit);
            transferPropertyBag.Add("n-Heptane", (double)GetInput("c7h16").InputUnit);
            transferPropertyBag.Add("n-Octane", (double)GetInput("c8h18").InputUnit);
            transferPropertyBag.Add("n-Nonane", (double)GetInput("c9h20").InputUnit);
            transferPropertyBag.Add("n-Decane", (double)GetInput("c10h22").InputUnit);
            transferPropertyBag.Add("Hydrogen", (double)GetInput("h2").InputUnit);
            transferPropertyBag.Add("Helium", (double)GetInput("he").InputUnit);
            transferPropertyBag.Add("Water", (double)GetInput("h2o").InputUnit);
            transferPropertyBag.Add("Carbon Monoxide", (double)GetInput("co").InputUnit);
            transferPropertyBag.Add("Nitrogen", (double)GetInput("n2").InputUnit);
            transferPropertyBag.Add("Oxygen", (double)GetInput("o2").InputUnit);
            transferPropertyBag.Add("Hydrogen Sulfide", (double)GetInput("h2s").InputUnit);
            transferPropertyBag.Add("Argon", (double)GetInput("ar").InputUnit);
            transferPropertyBag.Add("Carbon Dioxide", (double)GetInput("co2").InputUnit);
            transferPropertyBag.Add("Neopentane", (double)GetInput("Nc5h12").InputUnit);
            transferPropertyBag.Add("2-Methylpentane", (double)GetInput("2c6h14").InputUnit);
            transferPropertyBag.Add("3-Methylpentane", (double)GetInput("3c6h14").InputUnit);
            transferPropertyBag.Add("2,2-Dimethylebutane", (double)GetInput("22c6h14").InputUnit);
            transferPropertyBag.Add("2,3-Dimethylebutane", (double)GetInput("23c6h14").InputUnit);
            transferPropertyBag.Add("Cyclopropane", (double)GetInput("c3h6").InputUnit);
            transferPropertyBag.Add("Cyclobutane", (double)GetInput("c4h8").InputUnit);
            transferPropertyBag.Add("Cyclopentane", (double)GetInput("c5h10").InputUnit);
            transferPropertyBag.Add("Cyclohexane", (double)GetInput("c6h12").InputUnit);
            transferPropertyBag.Add("Ethyne", (double)GetInput("c2h2").InputUnit);
            transferPropertyBag.Add("Ethene", (double)GetInput("c2h4").InputUnit);
            transferPropertyBag.Add("Propene", (double)GetInput("pc3h6").InputUnit);
            transferPropertyBag.Add("Benzene", (double)GetInput("c6h6").InputUnit);
            transferPropertyBag.Add("Air", (double)GetInput("air").InputUnit);

            return transferPropertyBag;
        }

        /// <summary>
        /// Set up Outputs.
        /// </summary>
        protected override void InitOutputs()
        {
            // Both outputs are declared in MJ/m3; GetReal reads this Ideal output back in MJ/m3.
            AddOutput("", "Hvid_sat_gas_dry_air", "Ideal", GetIdeal, true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
            // GetReal needs the Ideal output and the Zgas intermediate to be available when it
            // runs.
            AddOutput("", "Hvid_z", "Real", GetReal, true, new UTEnergyPerVolume(), EnergyPerVolumeUnits.MJperm3);
        }

        /// <summary>
        /// Set up Activations.
        /// </summary>
        protected override void InitActivations()
        {
            // no unit activations to set up.
        }

        #region ![ CALCULATIONS ]

        /// <summary>
        /// Mole Fraction.
        /// </summary>
        /// <returns></returns>
        private double GetMoleFraction()
        {
            // Rebuilds the dictionary from the current inputs on every call, so the result always
            // reflects the latest entries.
            return GetMoleFraction(AssembleTransfer());
        }

        /// <summary>
        /// Mole Fraction.
        /// </summary>
        /// <returns></returns>
        public static double GetMoleFraction(IDictionary<string, double> transfer)
        {
            // Adds every component value, so a composition entered in percent that is complete
            // sums to 100; an empty dictionary gives 0.
            return transfer.Sum(d=>d.Value);
        }

        /// <summary>
        /// Saturated Fraction.
        /// </summary>
        /// <returns>value</returns>
        private double GetSaturatedFraction()
        {
            double saturateFactor = 0;
            // When neither Saturated nor anything else applies (Dry or Wet), the factor stays 0
            // and the method returns exactly 1.
            if (GetOptionGroup("PressureConditions").GetOption("Saturated").GetBoolValue())
            {
                // Worked number: 0.25636 / 14.696 ≈ 0.017445, so a saturated analysis returns
                // about 0.982555, and H20Frac then yields about 0.017445.
                saturateFactor = 0.25636 / 14.696;
            }
            return 1 - saturateFactor;
        }

        /// <summary>
        /// Non hydro-carbons 
        /// </summary>
        /// <returns></returns>
        private double GetNonHydroCarbons()
        {
            // Passes the water entry straight through, in the same percent the inputs use.
            return (double)GetInput("h2o").InputUnit;
        }

        /// <summary>
        /// Ideal Relative Density.
        /// </summary>
        /// <returns>value</returns>
        private double GetGid()
        {
            // Prevent devision by zero 
            var mF = (double)GetIntermediate("MF").OutputUnit;
            // An all-zero composition gives a sum of 0; substituting 1 keeps the division finite,
            // and the result then reduces to the water term alone, (1 − SatFrac) × 0.62202.
            var moleFractionWeight = (mF == 0.0) ? 1.0 : mF;
            var saturatedFraction = (double)GetIntermediate("SatFrac").OutputUnit;
            return GetDensityRelativeToAir(AssembleTransfer(), moleFractionWeight, saturatedFraction);
        }

        /// <summary>
        /// Returns Density Relative To Air 
        /// </summary>
        /// <param name="transfer"></param>
        /// <param name="moleFractionWeight"></param>
        /// <param name="saturatedFraction"></param>
        /// <returns></returns>
        public static double GetDensityRelativeToAir(IDictionary<string, double> transfer, double moleFractionWeight, double saturatedFraction)
        {
            // Accumulates a weighted sum of coefficient × entered value over all 35 labels, with
            // Air weighted 1; the sum is divided by moleFractionWeight below to give a
            // composition-weighted average.
            double gIdBase = 0.0;

            gIdBase += 0.55397  * transfer["Methane"];
            gIdBase += 1.0383   * transfer["Ethane"];
            gIdBase += 1.5227   * transfer["Propane"];
            gIdBase += 2.0071   * transfer["iso-Butane"];
            gIdBase += 2.0071   * transfer["n-Butane"];
            gIdBase += 2.4914   * transfer["iso-Pentane"];
            gIdBase += 2.4914   * transfer["n-Pentane"];
            gIdBase += 2.9758   * transfer["n-Hexane"];
            gIdBase += 3.4601   * transfer["n-Heptane"];
            gIdBase += 3.9445   * transfer["n-Octane"];
            gIdBase += 4.4289   * transfer["n-Nonane"];
            gIdBase += 4.9132   * transfer["n-Decane"];
            gIdBase += 0.0696   * transfer["Hydrogen"];
            gIdBase += 0.1382   * transfer["Helium"];
            // The water coefficient is the same constant that is added again below for the
            // saturation water term.
            gIdBase += MolarMRWater     * transfer["Water"];
            gIdBase += 0.96711  * transfer["Carbon Monoxide"];
            gIdBase += 0.96723  * transfer["Nitrogen"];
            gIdBase += 1.1048   * transfer["Oxygen"];
            gIdBase += 1.1767   * transfer["Hydrogen Sulfide"];
            gIdBase += 1.3793   * transfer["Argon"];
            gIdBase += 1.5196   * transfer["Carbon Dioxide"];
            gIdBase += 2.4912   * transfer["Neopentane"];
            gIdBase += 2.9755   * transfer["2-Methylpentane"];
            gIdBase += 2.9755   * transfer["3-Methylpentane"];
            gIdBase += 2.9755   * transfer["2,2-Dimethylebutane"];
            gIdBase += 2.9755   * transfer["2,3-Dimethylebutane"];
            gIdBase += 1.4529   * transfer["Cyclopropane"];
            gIdBase += 1.9373   * transfer["Cyclobutane"];
            gIdBase += 2.4215   * transfer["Cyclopentane"];
            gIdBase += 2.9059   * transfer["Cyclohexane"];
            gIdBase += 0.899    * transfer["Ethyne"];
            gIdBase += 0.9686   * transfer["Ethene"];
            gIdBase += 1.4529   * transfer["Propene"];
            gIdBase += 2.6971   * transfer["Benzene"];
            gIdBase += 1.0000   * transfer["Air"];

            // The average is scaled by the saturated fraction, and the remaining fraction is
            // filled with water. Worked example: 100 percent methane gives 55.397 / 100 = 0.55397
            // dry, and 0.55397 × 0.982555 + 0.017445 × 0.62202 ≈ 0.55516 when saturated.
            return gIdBase / moleFractionWeight * saturatedFraction + H20Frac(saturatedFraction) * MolarMRWater;
        }

        /// <summary>
        /// Gas Compressibility.
        /// </summary>
        /// <returns>value.</returns>
        private double GetZgas()
        {
            var mF = (double)GetIntermediate("MF").OutputUnit;
            // Uses the same zero-sum guard as GetGid, so both intermediates divide by the same
            // weight.
            var moleFractionWeight = (mF == 0) ? 1 : mF;
            var saturatedFraction = (double)GetIntermediate("SatFrac").OutputUnit;
            // Throws InvalidOperationException if no pressure base option is set, so Zgas cannot
            // be computed without one.
            var pressureBase = GetPressureBase();

            return GetZgas(AssembleTransfer(), moleFractionWeight, saturatedFraction, pressureBase);
        }

        /// <summary>
        /// Rounds a value to six decimal places, midpoints away from zero.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double MRound(double value)
        {
            // Rounds to six decimals, with exact midpoints moving away from zero; for example
            // 0.99802249 becomes 0.998022.
            return Math.Round(value, 6, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Gas Compressibility.
        /// </summary>
        /// <returns>value.</returns>
        public static double GetZgas(IDictionary<string, double> transfer, double moleFractionWeight, double saturatedFraction, double pressureBase)
        {
            double zGas = 0.0;
            // Only the labels listed in this method contribute; other dictionary entries, such as
            // hydrogen, helium or the cycloalkanes, add nothing to this sum.
            zGas += 0.0116 * transfer["Methane"];
            zGas += 0.0238 * transfer["Ethane"];
            zGas += 0.0349 * transfer["Propane"];
            zGas += 0.0444 * transfer["iso-Butane"];
            zGas += 0.0471 * transfer["n-Butane"];
            zGas += 0.0572 * transfer["iso-Pentane"];
            zGas += 0.0603 * transfer["n-Pentane"];
            zGas += 0.0792 * transfer["n-Hexane"];
            zGas += 0.0953 * transfer["n-Heptane"];
            zGas += 0.1214 * transfer["n-Octane"];
            zGas += 0.135 * transfer["n-Nonane"];
            zGas += 0.1516 * transfer["n-Decane"];
            zGas += SummationWater * transfer["Water"];
            zGas += 0.0053 * transfer["Carbon Monoxide"];
            zGas += 0.0044 * transfer["Nitrogen"];
            zGas += 0.0073 * transfer["Oxygen"];
            zGas += 0.0253 * transfer["Hydrogen Sulfide"];
            zGas += 0.0071 * transfer["Argon"];
            zGas += 0.0197 * transfer["Carbon Dioxide"];
            zGas += 0.08 * transfer["2-Methylpentane"];
            zGas += 0.08 * transfer["3-Methylpentane"];
            zGas += 0.08 * transfer["2,2-Dimethylebutane"];
            zGas += 0.08 * transfer["2,3-Dimethylebutane"];
            zGas += 0.021 * transfer["Ethyne"];
            zGas += 0.02 * transfer["Ethene"];
            zGas += 0.033 * transfer["Propene"];
            zGas += 0.069 * transfer["Benzene"];
            zGas += 0.005 * transfer["Air"];
            // Dividing by the total turns the sum into a composition-weighted average of the
            // per-component factors.
            zGas = zGas / moleFractionWeight;
            
            // Z = 1 − (weighted factor × SatFrac + water fraction × 0.0623)² × base pressure. For
            // dry methane at 14.696 psia: 1 − 0.0116² × 14.696 ≈ 1 − 0.0019775 = 0.998023.
            return 1 - Math.Pow(zGas * saturatedFraction + H20Frac(saturatedFraction) * SummationWater, 2) * pressureBase;
        }

        /// <summary>
        /// Air Compressibility.
        /// </summary>
        /// <returns>value</returns>
         private double GetZair()
        {            
            var saturatedFactor = (double)GetIntermediate("SatFrac").OutputUnit;
            var pressureBase = GetPressureBase();

            return GetZair(saturatedFactor, pressureBase);
        }

         /// <summary>
         /// Air Compressibility.
         /// </summary>
         /// <returns>value</returns>
         public static double GetZair(double saturatedFraction, double pressureBase)
         {
             // Air uses a fixed factor of 0.005 and the same water blend as the gas. Dry at 14.696
             // psia: 1 − 0.005² × 14.696 ≈ 0.999633.
             return 1 - Math.Pow(saturatedFraction * 0.005 + H20Frac(saturatedFraction) * SummationWater, 2) * pressureBase;
         }
        
        /// <summary>
        /// Gas and sat. Air Relative Density 
        /// </summary>
        /// <returns></returns>
        private double GetGasSaturatedAir()
        {
            var gas = (double)GetIntermediate("Gid").OutputUnit;
            var air = (double)GetIntermediate("Zair").OutputUnit;
            var zGas = (double)GetIntermediate("Zgas").OutputUnit;
            return GetGasSaturatedAir(gas, air, zGas);            
        }

        /// <summary>
        /// Get Gas and Sat. Relative Density 
        /// </summary>
        /// <returns></returns>
        public static double GetGasSaturatedAir(double gid, double zair, double zgas)
        {
            // The ideal density ratio is multiplied by the air factor and divided by the gas
            // factor. For dry methane: 0.55397 × 0.999633 / 0.998023 ≈ 0.55486.
            return (gid * zair) / zgas;
        }


         /// <summary>
         /// Ideal CV  SAT, GERG 
         /// </summary>
         /// <returns></returns>
         private double GetIdeal()
         {
             var saturatedFraction = (double)GetIntermediate("SatFrac").OutputUnit;
             // Wet forces a full factor of 1, so no saturation reduction applies; Dry already
             // yields 1 from SatFrac.
             if (GetOptionGroup("PressureConditions").GetOption("Wet").GetBoolValue())
             {
                 saturatedFraction = 1;
             }

             var pressureBase = GetPressureBase();
             // Unlike Gid and Zgas, the sum is used as it stands, so an all-zero composition makes
             // both terms 0/0 and the result is NaN.
             var moleFraction = (double)GetIntermediate("MF").OutputUnit;
             var ideal = GetIdeal(AssembleTransfer(), moleFraction, pressureBase, saturatedFraction);

             // Passes the value through UTEnergyPerVolume.Convert between the two named units
             // before it is returned as this MJ/m3 output.
             return new UTEnergyPerVolume().Convert(ideal, EnergyPerVolumeUnits.MJperm3, EnergyPerVolumeUnits.Jperm3);
         }

         /// <summary>
         /// Ideal CV  SAT, GERG 
         /// </summary>
         /// <returns></returns>
         public static double GetIdeal(IDictionary<string, double> transfer, double moleFraction, double pressureBase, double saturatedFraction)
         {

             // Inert components (helium, nitrogen, oxygen, argon, carbon dioxide, air) have no
             // term here, so they only dilute the average through the divisor.
             double ideal = 0.0;
             ideal += 1010.0 * transfer["Methane"];
             ideal += 1769.7 * transfer["Ethane"];
             ideal += 2516.2 * transfer["Propane"];
             ideal += 3252.0 * transfer["iso-Butane"];
             ideal += 3262.4 * transfer["n-Butane"];
             ideal += 4000.9 * transfer["iso-Pentane"];
             ideal += 4008.7 * transfer["n-Pentane"];
             ideal += 4756.0 * transfer["n-Hexane"];
             ideal += 5502.5 * transfer["n-Heptane"];
             ideal += 6248.9 * transfer["n-Octane"];
             ideal += 6996.4 * transfer["n-Nonane"];
             ideal += 7743.0 * transfer["n-Decane"];
             ideal += 324.2 * transfer["Hydrogen"];
             ideal += 50.312 * transfer["Water"];
             ideal += 320.5 * transfer["Carbon Monoxide"];
             ideal += 637.1 * transfer["Hydrogen Sulfide"];
             ideal += 3985.0 * transfer["Neopentane"];
             ideal += 4747.0 * transfer["2-Methylpentane"];
             ideal += 4750.0 * transfer["3-Methylpentane"];
             ideal += 4736.0 * transfer["2,2-Dimethylebutane"];
             ideal += 4745.0 * transfer["2,3-Dimethylebutane"];
             ideal += 2371.0 * transfer["Cyclopropane"];
             ideal += 2747.0 * transfer["Cyclobutane"];
             ideal += 3764.0 * transfer["Cyclopentane"];
             ideal += 4482.0 * transfer["Cyclohexane"];
             ideal += 1474.0 * transfer["Ethyne"];
             ideal += 1600.0 * transfer["Ethene"];
             ideal += 2333.0 * transfer["Propene"];
             ideal += 3742.0 * transfer["Benzene"];

             // The average heating value is scaled by base pressure / 14.696 and by the saturated
             // fraction, and then the water term is subtracted at full weight. Water therefore
             // cancels when the factor is 1 and lowers the result by about 0.017445 of its term
             // when saturated. Worked example: 100 percent methane, dry, 14.73 psia gives 1010 ×
             // 14.73 / 14.696 ≈ 1012.34.
             return (ideal / moleFraction * (pressureBase / 14.696 * saturatedFraction) - transfer["Water"] * 50.312 / moleFraction * (pressureBase / 14.696));
         }

        /// <summary>
        /// Real CV  SAT, GERG 
        /// </summary>
        /// <returns></returns>
        private double GetReal()
        {
            // Reads the Ideal output back in MJ/m3, so that output must have been evaluated first.
            var ideal = GetOutput("Hvid_sat_gas_dry_air").OutputUnit[EnergyPerVolumeUnits.MJperm3];

            var zGas = (double)GetIntermediate("Zgas").OutputUnit;

            var real = GetReal(zGas, ideal);

            return new UTEnergyPerVolume().Convert(real, EnergyPerVolumeUnits.MJperm3, EnergyPerVolumeUnits.Jperm3);
        }

         /// <summary>
         /// Real CV  SAT, GERG 
         /// </summary>
         /// <returns></returns>
         public static double GetReal(double zgas, double ideal)
         {
             // Dividing by the compressibility raises the value slightly. For dry methane: 1010 /
             // 0.998023 ≈ 1012.0.
             return  ideal / zgas;
         }

        /// <summary>
        /// Get Pressure Base 
        /// </summary>
        /// <returns></returns>
        public double GetPressureBase()
        {
            // The options are tested in this order, so if more than one were set, the first match
            // would win; if none is set, the method throws.
            return  (GetOptionGroup("PressureBase").GetOption("760").GetBoolValue()) ? 14.696 : 
                    (GetOptionGroup("PressureBase").GetOption("762").GetBoolValue()) ? 14.730 : 
                    (GetOptionGroup("PressureBase").GetOption("30").GetBoolValue()) ? 14.73450 :
                    throw new InvalidOperationException("Pressure Base option not set as expected");                
        }

        /// <summary>
        /// H20Frac 
        /// </summary>
        /// <param name="saturatedFraction"></param>
        /// <returns></returns>
        private static double H20Frac(double saturatedFraction)
        {
            // Gives the share left after the saturated fraction; it is 0 unless Saturated is
            // chosen, in which case it is about 0.017445.
            return 1 - saturatedFraction;
        }

        /// <summary>
        /// Supplies the gas constant in J/(mol·K) to the constant registered in InitConstants.
        /// </summary>
        private static double UniversalGasConstant()
        {
            return 8.314471;
        }

    }
    #endregion 
}
