/*
 * Computes a natural gas's compressibility factor, gross heating value, relative density and a
 * liquid-content figure from its mole-fraction composition, for a dry gas or one holding water.
 * Option groups choose the property table, base pressure, hydrocarbon tail and water basis. S()
 * and E() turn the inputs into one composition vector whose slot i pairs with table row i, and
 * Fun_S spreads a lumped tail fraction over the splits. Calculate picks the table and base
 * pressure, then F_Dry or F_Wet returns a 3×3 or 4×5 array. Every output lambda reruns Calculate
 * and reads one cell, and on the dry path an AGA option swaps in C014's result.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;
using System;
using System.Linq;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// GPA 2172 - Compressibility (with AGA 8 option), Gross Heating Value and SG of Natural Gas from Composition
    /// </summary>
    public class C306 : Calculation
    {
        /// <summary>
        /// These public constants carry the calculation's identity; the constructor copies each one
        /// into the matching base-class property, so editing a value here changes what every
        /// instance reports.
        /// </summary>
        public const string CalcTitle = "GPA 2172 – Compressibility (with AGA 8 option), Gross Heating Value and SG of Natural Gas from Composition";
        public const string CalcCRef = "C306";
        public const string CalcFRef = "F108";
        /// <summary>
        /// KRef is null, and the constructor assigns that null unchanged to the KRef property.
        /// </summary>
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        /// <summary>
        /// Kept as text and parsed in the constructor with the en-GB culture, so it must stay in
        /// day/month/year order to parse to the intended value.
        /// </summary>
        public const string CalcLastModified = "15/02/2022";

        public C306()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            // The fixed en-GB culture makes parsing independent of the machine's culture; under a
            // month-first culture the same text could swap day and month or fail to parse.
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Each radio group gets exactly one option created with the default flag true. The key
        /// strings given here ("1465", "89", "C6Tail" and so on) are the ones Calculate, S, Sc,
        /// Splits, E, F_Dry, F_Wet and AGAMethod look up, so a renamed key must be renamed at every
        /// lookup too.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Dry sends Calculate to F_Dry; Saturated and PartiallySaturated both go to F_Wet,
            // which takes the water fraction from the vapour pressure for Saturated and from Wmeas
            // otherwise.
            OptionGroup gopt_ana = AddOptionGroup(OptionGroupType.Radio, "Analysis", "Compositional Analysis", true);
            gopt_ana.AddNamedOption("Dry", "Dry", true);
            gopt_ana.AddNamedOption("Saturated", "Saturated", false);
            gopt_ana.AddNamedOption("PartiallySaturated", "Partially Saturated", false);

            // When Apply is set, E() reads the extended component inputs; when it is clear, E()
            // returns twenty zeros so the composition vector keeps the same length and row
            // pairing.
            OptionGroup gopt_ext = AddOptionGroup(OptionGroupType.MultipleOption, "Ext", "Extended composition", true);
            gopt_ext.AddOption("Apply", false);

            // The tail choice decides how S() builds its 14 slots: NoTail reads every normal
            // paraffin directly, while the other three read a lumped plus fraction and spread it
            // over the split inputs through Fun_S.
            OptionGroup gopt_Tail = AddOptionGroup(OptionGroupType.Radio, "Tail", "Hydrocarbon Tail", true);
            gopt_Tail.AddNamedOption("NoTail", "No Tail", true);
            gopt_Tail.AddNamedOption("C6Tail", "C6 Tail", false);
            gopt_Tail.AddNamedOption("C7Tail", "C7 Tail", false);
            gopt_Tail.AddNamedOption("C9Tail", "C9 Tail", false);

            // The keys are the base pressures in psia without the decimal point; Calculate and
            // AGAMethod each map the selected key to its number, and Calculate falls back to
            // 15.025 when none of the first three is set.
            OptionGroup gopt_BasePress = AddOptionGroup(OptionGroupType.Radio, "BasePress", "Base pressure", true);
            gopt_BasePress.AddNamedOption("1465", "14.65 psi", true);
            gopt_BasePress.AddNamedOption("14696", "14.696 psi", false);
            gopt_BasePress.AddNamedOption("1473", "14.73 psi", false);
            gopt_BasePress.AddNamedOption("15025", "15.025 psi", false);

            // Selects which property table Calculate loads. The 89 table has no column 7, so with
            // it the liquid-content sum is skipped and that output is zero.
            OptionGroup gopt_Source = AddOptionGroup(OptionGroupType.Radio, "Tab_Source", "Data source", true);
            gopt_Source.AddNamedOption("89", "GPA 2145-89", true);
            gopt_Source.AddNamedOption("00", "GPA 2145-00", false);
            gopt_Source.AddNamedOption("03", "GPA 2145-03", false);
            gopt_Source.AddNamedOption("09", "GPA 2145-09", false);
            gopt_Source.AddNamedOption("16", "GPA 2145-16", false);

            // Only F_Dry tests this group, and InitActivations ties it to the Dry option; with AGA
            // selected the gas compressibility and the real relative density come from C014
            // instead of the table.
            OptionGroup gopt_Comp = AddOptionGroup(OptionGroupType.Radio, "Compressibility", "Compressibility", false);
            gopt_Comp.AddNamedOption("GPA", "GPA: 2172 (Default)", true);
            gopt_Comp.AddNamedOption("AGA", "AGA 8: 1994", false);

            // Only F_Dry tests this group; User replaces the air compressibility computed from
            // table row 33 with the CompAir input.
            OptionGroup gopt_Comp_Air = AddOptionGroup(OptionGroupType.Radio,"CompressibilityOfAir", "Compressibility of air",false);
            gopt_Comp_Air.AddNamedOption("User", "User Entered", false);
            gopt_Comp_Air.AddNamedOption("GPA", "GPA: 2172", true);
        }

        protected override void InitInputs()
        {
            // Read only on the PartiallySaturated path, where Calculate takes it in lb/MMscf
            // whatever unit it was entered in; the default 768 is given in mg/m3.
            AddInput("Inputs", "Wmeas", "Measured quantity of water",768, false,new UTDensity(),DensityUnits.mgperm3);
            // Component inputs are mole fractions as decimals and default to zero. F_Dry and F_Wet
            // divide by their total, so entries need not add to one, but an all-zero analysis
            // gives 0/0, which is NaN for doubles, in every result. The order of these calls does
            // not matter; the order S() and E() read them in does.
            AddInput("StandardComponents", "Standard Components", "Methane", "Methane", 0.0000, false,new UTFactor(),FactorUnits.Decimal);
            AddInput("StandardComponents", "Ethane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "Propane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "i-Butane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "n-Butane", 0.0000, false,new UTFactor(),FactorUnits.Decimal);
            AddInput("StandardComponents", "i-Pentane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "n-Pentane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            // C6+, C7+ and C9+ are lumped fractions read only under the matching tail option;
            // Fun_S multiplies the lump by each split input and places the products in the
            // n-paraffin slots from the tail's first carbon number to n-decane.
            AddInput("StandardComponents", "C6+", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "n-Hexane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "C7+", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "n-Heptane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "n-Octane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "C9+", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "n-Nonane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "n-Decane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "Nitrogen", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("StandardComponents", "Carbon dioxide", 0.0000, false, new UTFactor(), FactorUnits.Decimal);

            // The order in which E() reads these inputs fixes their slots, 14 to 34, in the
            // composition vector, and it must match the row order of every property table.
            AddInput("ExtendedComponents", "Extended Components", "Hydrogen", "Hydrogen", 0.0000, false,new UTFactor(),FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Helium", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Carbon monoxide", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Oxygen", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Hydrogen sulfide", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Argon", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Neo-Pentane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "2-Methylpentane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "3-Methylpentane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "2,2-Dimethylbutane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "2,3-Dimethylbutane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Cyclopropane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Cyclobutane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Cyclopentane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Cyclohexane", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Ethyne", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Ethene", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Propene", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("ExtendedComponents", "Benzene", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            // Air takes row 33 of each table; F_Dry and F_Wet also read that row's column 5 on its
            // own to get the compressibility of air.
            AddInput("ExtendedComponents", "Air", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            // Water is read only on the Dry path with Ext applied; on the wet paths E() leaves it
            // out and F_Wet appends its own computed water fraction at the water row.
            AddInput("ExtendedComponents", "Water", 0.0000, false, new UTFactor(), FactorUnits.Decimal);

            // Split inputs are fractions of the lumped tail and are not normalised here: C6 is
            // read only under C6Tail, C7 and C8 under C6Tail or C7Tail, C9 and C10 under all three
            // tails.
            AddInput("Splits", "Splits", "C6", "c6", 0.0000, false,new UTFactor(),FactorUnits.Decimal);
            AddInput("Splits", "C7", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("Splits", "C8", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("Splits", "C9", 0.0000, false, new UTFactor(), FactorUnits.Decimal);
            AddInput("Splits", "C10", 0.0000, false, new UTFactor(), FactorUnits.Decimal);

            // Default 0.99959, used only when CompressibilityOfAir is set to User, and then only
            // by F_Dry.
            AddInput("Compressibility", "Compressibility", "CompAir", "Compressibiliy of Air", 0.99959, false, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitConstants()
        {
            // R appears only in the PartiallySaturated water-fraction formula in F_Wet, as the
            // product R·Tb/Pb.
            AddConstant("Constants", "Constants", "R", "Gas constant", () => 8.314472,
                active: true, unit: new UTEnergyPerMolePerTemperature(), units: EnergyPerMolePerTemperatureUnits.JpermolperK);
            // The vapour pressure of water, 0.2564 psia, shown in psia. The Saturated path divides
            // it by Pb.
            AddConstant("Constants", "Constants", "Pwsat", "Vapour pressure of water",
                () => new UTPressure().Convert(0.2564, PressureUnits.psia, PressureUnits.Pa),
                active: true, unit: new UTPressure(), units: PressureUnits.psia);
            // The lambda converts 28.9625 kg/kmol to g/mol, which leaves the number unchanged;
            // F_Dry divides the AGA molar mass by it to form the AGA relative density.
            AddConstant("Constants", "Constants", "Mair", "Molar mass of air ",
                () => new UTMassPerMole().Convert(28.9625, MassPerMoleUnits.KgPerKMole, MassPerMoleUnits.gPerMole),
                active: true, unit: new UTMassPerMole(), units: MassPerMoleUnits.KgPerKMole);
            // Held in kelvin because F_Wet uses it as an absolute temperature in R·Tb/Pb.
            AddConstant("Constants", "Constants", "Tb", "Standard temperature",
                () => new UTTemperature().Convert(60.0, TemperatureUnits.Fahrenheit, TemperatureUnits.Kelvin),
                false, new UTTemperature(), units: TemperatureUnits.Fahrenheit);
        }

        /// <summary>
        /// Ties each option to the inputs, outputs and option groups it shows. The Saturated and
        /// PartiallySaturated options activate the same Wet_ outputs, which index the 4×5 array
        /// from F_Wet, while Dry's outputs index the 3×3 array from F_Dry.
        /// </summary>
        protected override void InitActivations()
        {
            Option opt_Part = GetOptionGroup("Analysis").GetOption("PartiallySaturated");
            opt_Part.Activates(GetInput("Wmeas"));
            opt_Part.Activates(GetOutput("Wet_CompositionTotal"));
            opt_Part.Activates(GetOutput("Wet_WaterContent"));
            opt_Part.Activates(GetOutput("Wet_TheoreticalLiquidContentGPM"));
            opt_Part.Activates(GetOutput("Wet_IdealGasRelativeDensity_Saturated"));
            opt_Part.Activates(GetOutput("Wet_RealGasRelativeDensity_Saturated"));
            opt_Part.Activates(GetOutput("Wet_IdealGasRelativeDensity_Dry"));
            opt_Part.Activates(GetOutput("Wet_RealGasRelativeDensity_Dry"));
            opt_Part.Activates(GetOutput("Wet_CompressibilityOfGas_Dry"));
            opt_Part.Activates(GetOutput("Wet_CompressibilityOfGas_Saturated"));
            opt_Part.Activates(GetOutput("Wet_CompressibilityOfAir_Dry"));
            opt_Part.Activates(GetOutput("Wet_CompressibilityOfAir_Saturated"));
            opt_Part.Activates(GetOutput("Wet_IdealGasHeatingValue_Dry"));
            opt_Part.Activates(GetOutput("Wet_RealGasHeatingValue_Dry"));
            opt_Part.Activates(GetOutput("Wet_IdealGasHeatingValue_Saturated"));
            opt_Part.Activates(GetOutput("Wet_RealGasHeatingValue_Saturated"));


            Option opt_Dry = GetOptionGroup("Analysis").GetOption("Dry");
            opt_Dry.Activates(GetOutput("Dry_CompositionTotal"));
            opt_Dry.Activates(GetOutput("Dry_IdealGasRelativeDensity"));
            opt_Dry.Activates(GetOutput("Dry_RealGasRelativeDensity"));
            opt_Dry.Activates(GetOutput("Dry_CompressibilityOfAir"));
            opt_Dry.Activates(GetOutput("Dry_CompressibilityOfGas"));
            opt_Dry.Activates(GetOutput("Dry_IdealGasHeatingValue"));
            opt_Dry.Activates(GetOutput("Dry_RealGasHeatingValue"));
            opt_Dry.Activates(GetOutput("Dry_TheoreticalLiquidContentGPM"));
            // Only Dry activates the two compressibility-method groups, matching F_Dry being the
            // only method that reads them.
            opt_Dry.Activates(GetOptionGroup("Compressibility"));
            opt_Dry.Activates(GetOptionGroup("CompressibilityOfAir"));


            Option opt_Sat = GetOptionGroup("Analysis").GetOption("Saturated");
            opt_Sat.Activates(GetOutput("Wet_CompositionTotal"));
            opt_Sat.Activates(GetOutput("Wet_WaterContent"));
            opt_Sat.Activates(GetOutput("Wet_TheoreticalLiquidContentGPM"));
            opt_Sat.Activates(GetOutput("Wet_IdealGasRelativeDensity_Saturated"));
            opt_Sat.Activates(GetOutput("Wet_RealGasRelativeDensity_Saturated"));
            opt_Sat.Activates(GetOutput("Wet_IdealGasRelativeDensity_Dry"));
            opt_Sat.Activates(GetOutput("Wet_RealGasRelativeDensity_Dry"));
            opt_Sat.Activates(GetOutput("Wet_CompressibilityOfGas_Dry"));
            opt_Sat.Activates(GetOutput("Wet_CompressibilityOfGas_Saturated"));
            opt_Sat.Activates(GetOutput("Wet_CompressibilityOfAir_Dry"));
            opt_Sat.Activates(GetOutput("Wet_CompressibilityOfAir_Saturated"));
            opt_Sat.Activates(GetOutput("Wet_IdealGasHeatingValue_Dry"));
            opt_Sat.Activates(GetOutput("Wet_RealGasHeatingValue_Dry"));
            opt_Sat.Activates(GetOutput("Wet_IdealGasHeatingValue_Saturated"));
            opt_Sat.Activates(GetOutput("Wet_RealGasHeatingValue_Saturated"));

            // Each tail option activates exactly the inputs Sc() and Splits() read for it: the
            // explicit components up to the lump, the lump itself, nitrogen, carbon dioxide and
            // the splits from the tail's carbon number up to C10.
            Option opt_C6 = GetOptionGroup("Tail").GetOption("C6Tail");
            opt_C6.Activates(GetInput("Methane"));
            opt_C6.Activates(GetInput("Ethane"));
            opt_C6.Activates(GetInput("Propane"));
            opt_C6.Activates(GetInput("i-Butane"));
            opt_C6.Activates(GetInput("n-Butane"));
            opt_C6.Activates(GetInput("i-Pentane"));
            opt_C6.Activates(GetInput("n-Pentane"));
            opt_C6.Activates(GetInput("C6+"));
            opt_C6.Activates(GetInput("Nitrogen"));
            opt_C6.Activates(GetInput("Carbon dioxide"));
            opt_C6.Activates(GetInput("C6"));
            opt_C6.Activates(GetInput("C7"));
            opt_C6.Activates(GetInput("C8"));
            opt_C6.Activates(GetInput("C9"));
            opt_C6.Activates(GetInput("C10"));

            Option opt_C7 = GetOptionGroup("Tail").GetOption("C7Tail");
            opt_C7.Activates(GetInput("Methane"));
            opt_C7.Activates(GetInput("Ethane"));
            opt_C7.Activates(GetInput("Propane"));
            opt_C7.Activates(GetInput("i-Butane"));
            opt_C7.Activates(GetInput("n-Butane"));
            opt_C7.Activates(GetInput("i-Pentane"));
            opt_C7.Activates(GetInput("n-Pentane"));
            opt_C7.Activates(GetInput("n-Hexane"));
            opt_C7.Activates(GetInput("C7+"));
            opt_C7.Activates(GetInput("Nitrogen"));
            opt_C7.Activates(GetInput("Carbon dioxide"));
            opt_C7.Activates(GetInput("C7"));
            opt_C7.Activates(GetInput("C8"));
            opt_C7.Activates(GetInput("C9"));
            opt_C7.Activates(GetInput("C10"));

            Option opt_C9 = GetOptionGroup("Tail").GetOption("C9Tail");
            opt_C9.Activates(GetInput("Methane"));
            opt_C9.Activates(GetInput("Ethane"));
            opt_C9.Activates(GetInput("Propane"));
            opt_C9.Activates(GetInput("i-Butane"));
            opt_C9.Activates(GetInput("n-Butane"));
            opt_C9.Activates(GetInput("i-Pentane"));
            opt_C9.Activates(GetInput("n-Pentane"));
            opt_C9.Activates(GetInput("n-Hexane"));
            opt_C9.Activates(GetInput("n-Heptane"));
            opt_C9.Activates(GetInput("n-Octane"));
            opt_C9.Activates(GetInput("C9+"));
            opt_C9.Activates(GetInput("Nitrogen"));
            opt_C9.Activates(GetInput("Carbon dioxide"));
            opt_C9.Activates(GetInput("C9"));
            opt_C9.Activates(GetInput("C10"));

            // NoTail activates the 14 inputs S() reads directly, with no lump and no splits.
            Option opt_No = GetOptionGroup("Tail").GetOption("NoTail");
            opt_No.Activates(GetInput("Methane"));
            opt_No.Activates(GetInput("Ethane"));
            opt_No.Activates(GetInput("Propane"));
            opt_No.Activates(GetInput("i-Butane"));
            opt_No.Activates(GetInput("n-Butane"));
            opt_No.Activates(GetInput("i-Pentane"));
            opt_No.Activates(GetInput("n-Pentane"));
            opt_No.Activates(GetInput("n-Hexane"));
            opt_No.Activates(GetInput("n-Heptane"));
            opt_No.Activates(GetInput("n-Octane"));
            opt_No.Activates(GetInput("n-Nonane"));
            opt_No.Activates(GetInput("n-Decane"));
            opt_No.Activates(GetInput("Nitrogen"));
            opt_No.Activates(GetInput("Carbon dioxide"));


            Option opt_Ext = GetOptionGroup("Ext").GetOption("Apply");
            opt_Ext.Activates(GetInput("Hydrogen"));
            opt_Ext.Activates(GetInput("Helium"));
            opt_Ext.Activates(GetInput("Carbon monoxide"));
            opt_Ext.Activates(GetInput("Oxygen"));
            opt_Ext.Activates(GetInput("Hydrogen sulfide"));
            opt_Ext.Activates(GetInput("Argon"));
            opt_Ext.Activates(GetInput("Neo-Pentane"));
            opt_Ext.Activates(GetInput("2-Methylpentane"));
            opt_Ext.Activates(GetInput("3-Methylpentane"));
            opt_Ext.Activates(GetInput("2,2-Dimethylbutane"));
            opt_Ext.Activates(GetInput("2,3-Dimethylbutane"));
            opt_Ext.Activates(GetInput("Cyclopropane"));
            opt_Ext.Activates(GetInput("Cyclobutane"));
            opt_Ext.Activates(GetInput("Cyclopentane"));
            opt_Ext.Activates(GetInput("Cyclohexane"));
            opt_Ext.Activates(GetInput("Ethyne"));
            opt_Ext.Activates(GetInput("Ethene"));
            opt_Ext.Activates(GetInput("Propene"));
            opt_Ext.Activates(GetInput("Benzene"));
            opt_Ext.Activates(GetInput("Air"));
            // Water is the only extended input given a second option, Dry, which matches E()
            // reading Water only when Ext is applied and the Dry analysis is selected.
            opt_Ext.Activates(GetInput("Water"), GetOptionGroup("Analysis").GetOption("Dry"));

            // CompAir is shown only for the User choice, the one case in which F_Dry reads it.
            GetOptionGroup("CompressibilityOfAir").GetOption("User").Activates(GetInput("CompAir"));
        }

        protected override void InitIntermediates()
        {

        }

        /// <summary>
        /// Each output lambda calls Calculate() afresh, so every evaluation repeats the table
        /// build, the composition assembly and, with the AGA option, a full C014 run. The two index
        /// pairs after Calculate() must match the array layout returned by F_Dry or F_Wet.
        /// </summary>
        protected override void InitOutputs()
        {
            // Cell [2,2] of the dry array is the raw sum of the composition before normalising, so
            // for example entries adding to 0.998 show 0.998 here.
            AddOutput("CompositionTotal", "Composition Total", "Dry_CompositionTotal", "Composition total", () => Calculate()[2, 2].Value,
               false, new UTFactor(), units: FactorUnits.Decimal);
            // Cell [1,1] is the ideal relative density, the mole-weighted sum of table column 6,
            // where air's row holds 1.
            AddOutput("RelativeDensity", "Relative Density", "Dry_IdealGasRelativeDensity", "Ideal gas relative density", () => Calculate()[1, 1].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            // Cell [1,0] is the ideal relative density times Z_air/Z_gas, or with AGA the molar
            // mass ratio times that same Z ratio.
            AddOutput("RelativeDensity", "Dry_RealGasRelativeDensity", "Real gas relative density", () => Calculate()[1,0].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            // Cell [2,1] is the compressibility of air from table row 33, or the CompAir input
            // when User is chosen.
            AddOutput("Compressibility", "Compressibility", "Dry_CompressibilityOfAir", "Compressibility of air", () => Calculate()[2, 1].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            // Cell [2,0] is the gas compressibility, 1 − Pb·(Σ xᵢ·col5ᵢ)², or the C014 result with
            // AGA. For pure methane at 14.696 psia in the 16 table: 1 − 14.696·0.0116² ≈ 0.99802.
            AddOutput("Compressibility", "Dry_CompressibilityOfGas", "Compressibility of gas", () => Calculate()[2, 0].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            // The heating-value column is read from the tables in BTU/ft3 and converted to J/m3,
            // the SI unit an output's value is held in.
            AddOutput("HeatingValue", "Heating Value", "Dry_IdealGasHeatingValue", "Ideal gas heating value", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0, 1].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3),
                false, new UTEnergyPerStandardVolume(), units: EnergyPerStandardVolumeUnits.KJperm3);
            // Cell [0,0] is the ideal heating value divided by the gas compressibility; for pure
            // methane at 14.696 psia in the 16 table that is 1010 / 0.99802 ≈ 1012.0 Btu/ft3
            // before conversion.
            AddOutput("HeatingValue", "Heating Value", "Dry_RealGasHeatingValue", "Real gas heating value", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0, 0].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3),
                false, new UTEnergyPerStandardVolume(), units: EnergyPerStandardVolumeUnits.KJperm3);
            // Cell [1,2] is the column-7 liquid-content sum divided by the gas compressibility;
            // with the 89 table the sum is skipped, so this reads zero.
            AddOutput("TheoreticaliquidContent", "Theoretical Liquid Content", "Dry_TheoreticalLiquidContentGPM", "Theoretical liquid content (GPM)", () => Calculate()[1, 2].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);

            // Cell [3,3] of the wet array is the raw composition sum taken before normalising and
            // before the water fraction is added.
            AddOutput("Composition", "Composition", "Wet_CompositionTotal", "Composition total", () => Calculate()[3, 3].Value,
                false, new UTFactor(), units: FactorUnits.Decimal);
            // Cell [3,2] is the water mole fraction y_H2O, multiplied by 100 to give a percentage;
            // a fraction of 0.0175 shows as 1.75.
            AddOutput("Composition", "Wet_WaterContent", "Water content", () => Calculate()[3, 2].Value *100,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            // Cell [3,4] is the liquid-content sum taken over the dry-basis fractions, divided by
            // the dry gas compressibility.
            AddOutput("TheoreticalLiquidContent", "Theoretical Liquid Content", "Wet_TheoreticalLiquidContentGPM", "Theoretical liquid content (GPM)", () => Calculate()[3, 4].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            // The saturated densities in cells [1,1] and [1,0] are weighted by x2, the fractions
            // diluted by water with water appended, while the dry ones in [1,3] and [1,2] use the
            // normalised dry fractions.
            AddOutput("RelativeDensity", "Relative Density", "Wet_IdealGasRelativeDensity_Saturated", "Ideal gas relative density (saturated)", () => Calculate()[1, 1].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            AddOutput("RelativeDensity", "Wet_RealGasRelativeDensity_Saturated", "Real gas relative density (saturated)", () => Calculate()[1, 0].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            AddOutput("RelativeDensity", "Wet_IdealGasRelativeDensity_Dry", "Ideal gas relative density (dry)", () => Calculate()[1, 3].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            AddOutput("RelativeDensity", "Wet_RealGasRelativeDensity_Dry", "Real gas relative density (dry)", () => Calculate()[1, 2].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            // In the wet array, row 2 holds the dry gas Z at [2,2], the saturated gas Z at [2,0],
            // the dry air Z at [2,1] and the air-water mix Z at [2,3].
            AddOutput("Compressibility", "Compressibility", "Wet_CompressibilityOfGas_Dry", "Compressibility of gas (dry)", () => Calculate()[2, 2].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            AddOutput("Compressibility", "Wet_CompressibilityOfGas_Saturated", "Compressibility of gas (saturated)", () => Calculate()[2, 0].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            AddOutput("Compressibility", "Wet_CompressibilityOfAir_Dry", "Compressibility of air (dry)", () => Calculate()[2, 1].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            AddOutput("Compressibility", "Wet_CompressibilityOfAir_Saturated", "Compressibility of air (saturated)", () => Calculate()[2, 3].Value,
                false, new UTScalar(), units: ScalarUnits.Scalar);
            // In the wet array, row 0 holds the ideal heating values, dry at [0,1] and saturated
            // at [0,2], and the real ones, dry at [0,3] and saturated at [0,0]; each is converted
            // from Btu/ft3 like the dry outputs.
            AddOutput("HeatingValue", "Heating Value", "Wet_IdealGasHeatingValue_Dry", "Ideal gas heating value (dry)", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0, 1].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3),
                false, new UTEnergyPerStandardVolume(), units: EnergyPerStandardVolumeUnits.KJperm3);
            AddOutput("HeatingValue", "Wet_RealGasHeatingValue_Dry", "Real gas heating value (dry)", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0, 3].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3),
                false, new UTEnergyPerStandardVolume(), units: EnergyPerStandardVolumeUnits.KJperm3);
            AddOutput("HeatingValue", "Wet_IdealGasHeatingValue_Saturated", "Ideal gas heating value (saturated)", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0, 2].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3),
                false, new UTEnergyPerStandardVolume(), units: EnergyPerStandardVolumeUnits.KJperm3);
            AddOutput("HeatingValue", "Wet_RealGasHeatingValue_Saturated", "Real gas heating value (saturated)", () => new UTEnergyPerStandardVolume().Convert(Calculate()[0, 0].Value, EnergyPerStandardVolumeUnits.Btuperft3, EnergyPerStandardVolumeUnits.Jperm3),
                false, new UTEnergyPerStandardVolume(), units: EnergyPerStandardVolumeUnits.KJperm3);
        }

        /// <summary>
        /// Builds a new C014 on each call, sets base conditions to 60 °F and the selected base
        /// pressure, copies component inputs across, runs it and returns its compressibility and
        /// molar mass. It reads the individual inputs, not the normalised, split-expanded vector,
        /// so lumped plus fractions and splits do not reach it, and it copies the extended inputs
        /// whatever the Ext option.
        /// </summary>
        private double[] AGAMethod()
        {
            C014 AGA = new C014();

            AGA.GetInput("BaseTemp").Value = 60.00;
            AGA.GetInput("BaseTemp").Units = TemperatureUnits.Fahrenheit;

            OptionGroup baseP = GetOptionGroup("BasePress");
            // These are separate ifs, not else-ifs; because a radio group has one selected option,
            // just one of them assigns the pressure.
            if (baseP.GetOption("1465").BoolValue) { AGA.GetInput("BasePressure").Value = 14.65; }
            if (baseP.GetOption("14696").BoolValue) { AGA.GetInput("BasePressure").Value = 14.696; }
            if (baseP.GetOption("1473").BoolValue) { AGA.GetInput("BasePressure").Value = 14.73; }
            if (baseP.GetOption("15025").BoolValue) { AGA.GetInput("BasePressure").Value = 15.025; }
            AGA.GetInput("BasePressure").Units = PressureUnits.psia;

            // Each value is copied together with its Units so that C014 reads the number in the
            // unit it was entered in.
            AGA.GetInput("CH4").Value = GetInput("Methane").Value;
            AGA.GetInput("CH4").Units = GetInput("Methane").Units;
            AGA.GetInput("C2H6").Value = GetInput("Ethane").Value;
            AGA.GetInput("C2H6").Units = GetInput("Ethane").Units;
            AGA.GetInput("C3H8").Value = GetInput("Propane").Value;
            AGA.GetInput("C3H8").Units = GetInput("Propane").Units;
            AGA.GetInput("C4H10_n").Value = GetInput("n-Butane").Value;
            AGA.GetInput("C4H10_n").Units = GetInput("n-Butane").Units;
            AGA.GetInput("C4H10_iso").Value = GetInput("i-Butane").Value;
            AGA.GetInput("C4H10_iso").Units = GetInput("i-Butane").Units;
            AGA.GetInput("C5H12_n").Value = GetInput("n-Pentane").Value;
            AGA.GetInput("C5H12_n").Units = GetInput("n-Pentane").Units;
            AGA.GetInput("C5H12_iso").Value = GetInput("i-Pentane").Value;
            AGA.GetInput("C5H12_iso").Units = GetInput("i-Pentane").Units;
            AGA.GetInput("C6H14_n").Value = GetInput("n-Hexane").Value;
            AGA.GetInput("C6H14_n").Units = GetInput("n-Hexane").Units;
            AGA.GetInput("C7H16_n").Value = GetInput("n-Heptane").Value;
            AGA.GetInput("C7H16_n").Units = GetInput("n-Heptane").Units;
            AGA.GetInput("C8H18_n").Value = GetInput("n-Octane").Value;
            AGA.GetInput("C8H18_n").Units = GetInput("n-Octane").Units;
            AGA.GetInput("C9H20_n").Value = GetInput("n-Nonane").Value;
            AGA.GetInput("C9H20_n").Units = GetInput("n-Nonane").Units;
            AGA.GetInput("C10H22_n").Value = GetInput("n-Decane").Value;
            AGA.GetInput("C10H22_n").Units = GetInput("n-Decane").Units;
            AGA.GetInput("N2").Value = GetInput("Nitrogen").Value;
            AGA.GetInput("N2").Units = GetInput("Nitrogen").Units;
            AGA.GetInput("CO2").Value = GetInput("Carbon dioxide").Value;
            AGA.GetInput("CO2").Units = GetInput("Carbon dioxide").Units;
            AGA.GetInput("H2").Value = GetInput("Hydrogen").Value;
            AGA.GetInput("H2").Units = GetInput("Hydrogen").Units;
            AGA.GetInput("H2O").Value = GetInput("Water").Value;
            AGA.GetInput("H2O").Units = GetInput("Water").Units;
            AGA.GetInput("H2S").Value = GetInput("Hydrogen sulfide").Value;
            AGA.GetInput("H2S").Units = GetInput("Hydrogen sulfide").Units;
            AGA.GetInput("He").Value = GetInput("Helium").Value;
            AGA.GetInput("He").Units = GetInput("Helium").Units;
            AGA.GetInput("Ar").Value = GetInput("Argon").Value;
            AGA.GetInput("Ar").Units = GetInput("Argon").Units;
            AGA.GetInput("CO").Value = GetInput("Carbon monoxide").Value;
            AGA.GetInput("CO").Units = GetInput("Carbon monoxide").Units;
            AGA.GetInput("O2").Value = GetInput("Oxygen").Value;
            AGA.GetInput("O2").Units = GetInput("Oxygen").Units;

            // Must run after every input above is set and before the outputs are read, since the
            // outputs are taken straight from this run.
            AGA.PerformAgaCalculation();
            // Index 0 holds the compressibility factor and index 1 the molar mass; F_Dry reads
            // them in that order.
            double[] Z_MW = new double[2]
            {
            AGA.GetOutput("CompFactor").Value,
            AGA.GetOutput("CompMW").Value
            };
            return Z_MW;
        }

        /// <summary>
        /// Chooses the property table and the base pressure, assembles the composition vector, then
        /// hands off to F_Dry or F_Wet. The result is 3×3 for Dry and 4×5 for the wet options, and
        /// the output lambdas index it directly.
        /// </summary>
        private double?[,] Calculate()
        {
            double[][] tab1;

            // Each Tabl_ method builds a new array on every call; when none of the first four
            // sources is set, the 16 table is used.
            if (GetOptionGroup("Tab_Source").GetOption("89").BoolValue)
            {
                tab1 = Tabl_89();
            }
            else if (GetOptionGroup("Tab_Source").GetOption("00").BoolValue)
            {
                tab1 = Tabl_00();
            }
            else if (GetOptionGroup("Tab_Source").GetOption("03").BoolValue)
            {
                tab1 = Tabl_03();
            }
            else if (GetOptionGroup("Tab_Source").GetOption("09").BoolValue)
            {
                tab1 = Tabl_09();
            }
            else //16
            {
                tab1 = Tabl_16();
            }

            // Pb is kept as a bare psia number because F_Dry and F_Wet multiply it directly into 1
            // − Pb·(Σx·b)² and scale heating values by Pb/14.696.
            double Pb;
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
            // The local S shadows the method S, which is why the method is called as this.S(). The
            // 14 slots from S() plus 21 or 20 from E() give 35 or 34 entries, paired index for
            // index with table rows.
            double[] S = Enumerable.Concat(this.S(), E()).ToArray();
            double?[,] ReturnY;
            // Every non-Dry selection, Saturated or PartiallySaturated, takes the else branch.
            if (GetOptionGroup("Analysis").GetOption("Dry").BoolValue)
            {
                ReturnY = F_Dry(Pb, GetConstant("Pwsat").Value, S, tab1);
            }
            else //Attaches to both sat and part
            {
                double Tb = (double)GetConstant("Tb").OutputUnit;
                double Pw_sat = GetConstant("Pwsat").Value;
                double R = GetConstant("R").Value;
                // Wmeas is read in lb/MMscf, the unit the measured-water formula takes.
                double Wmeas = GetInput("Wmeas").InputUnit[DensityUnits.lbperMMft3];
                // Here x has 34 entries because E() leaves Water out on wet paths; F_Wet appends
                // the water fraction as entry 34, the water row.
                ReturnY = F_Wet(Tb, Pb, Pw_sat, R, S, Wmeas, tab1);
            }
            return ReturnY;
        }

        /// <summary>
        /// Each table has 35 rows, one per composition slot: rows 0 to 13 follow S() order and rows
        /// 14 to 34 follow the Dry-path E() order, with air at 33 and water at 34. Reordering rows
        /// without reordering S() and E() pairs fractions with the wrong properties.
        /// </summary>
        private double[][] Tabl_16()
        {
            // Of the eight columns, the code reads column 0 (water molar mass only), column 2
            // (ideal heating value), column 5 (compressibility sum), column 6 (ideal relative
            // density) and column 7 (liquid content).
            return new double[][]{
                new double[] {16.0425,23892.0000,1010.0000,21511.0000,909.4000,0.0116,0.5539,59.1380},
                new double[] {30.0690,22334.0000,1769.7000,20429.0000,1619.0000,0.0238,1.0382,37.4880},
                new double[] {44.0956,21654.0000,2516.1000,19922.0000,2315.0000,0.0347,1.5225,36.3910},
                new double[] {58.1222,21232.0000,3251.9000,19590.0000,3000.0000,0.0441,2.0068,30.6370},
                new double[] {58.1222,21300.0000,3262.3000,19658.0000,3011.0000,0.0470,2.0068,31.8010},
                new double[] {72.1488,21044.0000,4000.9000,19456.0000,3699.0000,0.0576,2.4911,27.4140},
                new double[] {72.1488,21085.0000,4008.7000,19481.0000,3707.0000,0.0606,2.4911,27.6580},
                new double[] {86.1754,20943.0000,4755.9000,19393.0000,4400.0000,0.0776,2.9754,24.3800},
                new double[] {100.2019,20839.0000,5502.6000,19315.0000,5100.0000,0.0951,3.4597,21.7300},
                new double[] {114.2285,20760.0000,6249.0000,19256.0000,5796.0000,0.1128,3.9440,19.5700},
                new double[] {128.2551,20701.0000,6996.3000,19213.0000,6493.0000,0.1307,4.4283,17.8160},
                new double[] {142.2817,20651.0000,7742.9000,19176.0000,7190.0000,0.1556,4.9126,16.3340},
                new double[] {28.0134,0.0000,0.0000,0.0000,0.0000,0.00442,0.9672,91.1280},
                new double[] {44.0095,0.0000,0.0000,0.0000,0.0000,0.0195,1.5195,58.7460},
                new double[] {2.0159,61022.0000,324.2000,51566.0000,273.9000,0.0000,0.0696,111.3000},
                new double[] {4.0026,0.0000,0.0000,0.0000,0.0000,0.0000,0.1382,98.6410},
                new double[] {28.0101,4342.0000,320.5000,4342.0000,320.5000,0.0056,0.9671,89.6840},
                new double[] {31.9988,0.0000,0.0000,0.0000,0.0000,0.0072,1.1048,112.9500},
                new double[] {34.0809,7094.0000,637.1000,6534.0000,586.7900,0.0239,1.1767,74.1600},
                new double[] {39.9480,0.0000,0.0000,0.0000,0.0000,0.0071,1.3793,1.0000},
                new double[] {72.1488,20959.0000,3984.8000,19371.0000,3683.0000,0.0519,2.4911,26.1050},
                new double[] {86.1754,20906.0000,4747.4000,19355.0000,4395.0000,0.0729,2.9754,24.1530},
                new double[] {86.1754,20919.0000,4750.4000,19367.0000,4398.0000,0.0711,2.9754,24.5670},
                new double[] {86.1754,20857.0000,4736.3000,19306.0000,4384.0000,0.0610,2.9754,24.0120},
                new double[] {86.1754,20896.0000,4745.1000,19344.0000,4393.0000,0.0672,2.9754,24.4510},
                new double[] {42.0797,21381.0000,2371.0000,20020.0000,2220.0000,0.0000,1.4529,1.0000},
                new double[] {56.1063,21049.0000,2747.0000,19688.0000,2911.0000,0.0000,1.9372,1.0000},
                new double[] {70.1329,20365.0000,3763.6000,19003.0000,3512.0000,0.0573,2.4215,33.8550},
                new double[] {84.1595,20208.0000,4482.0000,18847.0000,4180.0000,0.0696,2.9058,29.4590},
                new double[] {26.0373,21488.0000,1474.3000,20753.0000,1424.0000,0.0217,0.8990,51.4270},
                new double[] {28.0532,21640.0000,1599.7000,20278.0000,1499.0000,0.0207,0.9686,64.0810},
                new double[] {42.0797,21040.0000,2333.0000,19678.0000,2182.0000,0.0327,1.4529,39.2930},
                new double[] {78.1118,18178.0000,3741.8000,17444.0000,3591.0000,0.0656,2.6970,35.8230},
                new double[] {28.9625,0.0000,0.0000,0.0000,0.0000,0.00537,1.0000,95.6780},
                new double[] {18.0153,1059.8000,50.3100,0.0000,0.0000,0.0651,0.62202,175.6200}
            };
        }
        /// <summary>
        /// Same 35-row, 8-column layout and row order as Tabl_16.
        /// </summary>
        private double[][] Tabl_09()
        {
            return new double[][]{
                new double[] {16.0425, 23892, 1010, 21511, 909.4,0.0116, 0.5539, 59.1380},
                new double[] {30.0690, 22334, 1769.7, 20429, 1618.7, 0.0238, 1.0382, 37.4880},
                new double[] {44.0956, 21654, 2516.1, 19922, 2314.9, 0.0347, 1.5225, 36.3910},
                new double[] {58.1222, 21232, 3251.9, 19590, 3000.4, 0.0441, 2.0068, 30.6370},
                new double[] {58.1222, 21300, 3262.3, 19658, 3010.8, 0.0470, 2.0068, 31.8010},
                new double[] {72.1488, 21044, 4000.9, 19456, 3699.0, 0.0576, 2.4911, 27.4140},
                new double[] {72.1488, 21085, 4008.7, 19481, 3707.0, 0.0606, 2.4911, 27.6580},
                new double[] {86.1754, 20943, 4755.9, 19393, 4403.9, 0.0776, 2.9754, 24.3800},
                new double[] {100.2019, 20839, 5502.6, 19315, 5100.3, 0.0951, 3.4597, 21.7300},
                new double[] {114.2285, 20760, 6249.0, 19256, 5796.2, 0.1128, 3.9440, 19.5700},
                new double[] {128.2551, 20701, 6996.3, 19213, 6493.6, 0.1307, 4.4283, 17.8160},
                new double[] {142.2817, 20651, 7742.9, 19176, 7189.9, 0.1556, 4.9126, 16.3340},
                new double[] {28.0134, 0, 0, 0, 0, 0.00442, 0.9672, 91.1280},
                new double[] {44.0095, 0, 0, 0, 0, 0.0195, 1.5195, 58.7460},
                new double[] {2.01588, 61022, 324.2, 51566, 273.89, 0.0000, 0.0696, 111.3000},
                new double[] {4.0026, 0, 0, 0, 0, 0.0000, 0.1382, 98.6930},
                new double[] {28.0101, 4342, 320.5, 4342, 270.2, 0.0053, 0.96711, 89.6840},
                new double[] {31.9988, 0, 0, 0, 0, 0.0072, 1.1048, 112.9500},
                new double[] {34.0809, 7094, 637.1, 6534, 586.79, 0.0239, 1.1767, 74.1600},
                new double[] {39.9480, 0, 0, 0, 0, 0.0071, 1.3793,1.0000 },
                new double[] {72.1488, 20958, 3985, 19371, 3683, 0.0000, 2.4912, 26.1730},
                new double[] {86.1754, 20905, 4747, 19355, 4395, 0.0800, 2.9755, 24.1740},
                new double[] {86.1754, 20918, 4750, 19367, 4398, 0.0800, 2.9755, 24.5800},
                new double[] {86.1754, 20856, 4736, 19306, 4384, 0.0800, 2.9755, 24.0180},
                new double[] {86.1754, 20895, 4745, 19344, 4393, 0.0800, 2.9755, 24.4700},
                new double[] {42.0797, 21381, 2371, 20020, 2220, 0.0000, 1.4529, 1.0000},
                new double[] {56.1080, 21049, 2747, 19688, 2911, 0.0000, 1.9373, 1.0000},
                new double[] {70.1340, 20364, 3764, 19003, 3512, 0.0000, 2.4215, 33.8510},
                new double[] {84.1610, 20208, 4482, 18847, 4180, 0.0000, 2.9059, 29.4730},
                new double[] {26.0380, 21487, 1474, 20753, 1424, 0.0210, 0.8990, 51.4270},
                new double[] {28.0532, 21640, 1599.7, 20278, 1499, 0.0207, 0.9686, 64.0810},
                new double[] {42.0797, 21040, 2333, 19678, 2182, 0.0327, 1.4529, 39.2930},
                new double[] {78.1140, 18177, 3742, 17444, 3591, 0.0690, 2.6971, 35.8520},
                new double[] {28.9625, 0, 0, 0, 0, 0.00537, 1.0000, 95.6780},
                new double[] {18.0153, 1059.8, 50.3100, 0, 0, 0.0651, 0.62202, 175.6200}
            };
        }
        /// <summary>
        /// Only seven columns per row, so getColumn(tab1, 7) would throw for this table; F_Dry and
        /// F_Wet therefore leave HVmass null and skip the liquid-content sum when the 89 source is
        /// selected.
        /// </summary>
        private double[][] Tabl_89()
        {
            return new double[][]{
                new double[] {16.043, 23891, 1010, 21511, 909.4, 0.0116, 0.55392},
                new double[] {30.070, 22333, 1769.7, 20429, 1618.7, 0.0239, 1.0382},
                new double[] {44.097, 21653, 2516.1, 19922, 2314.9, 0.0344, 1.5226},
                new double[] {58.123, 21232, 3251.9, 19590, 3000.4, 0.0458, 2.0068},
                new double[] {58.123, 21300, 3262.3, 19658, 3010.8, 0.0478, 2.0068},
                new double[] {72.150, 21043, 4000.9, 19456, 3699, 0.0581, 2.4912},
                new double[] {72.150, 21085, 4008.9, 19481, 3703.9, 0.0631, 2.4912},
                new double[] {86.177, 20943, 4755.9, 19393, 4403.9, 0.0802, 2.9755},
                new double[] {100.204, 20839, 5502.5, 19315, 5100.3, 0.0944, 3.4598},
                new double[] {114.231, 20759, 6248.9, 19256, 5796.2, 0.1137, 3.9441},
                new double[] {128.258, 20701, 6996.5, 19213, 6493.6, 0.1331, 4.4284},
                new double[] {142.285, 20651, 7742.9, 19176, 7189.9, 0.1538, 4.9127},
                new double[] {28.0134, 0, 0, 0, 0, 0.0044, 0.96723},
                new double[] {44.010, 0, 0, 0, 0, 0.0197, 1.5196},
                new double[] {2.01588, 61022, 324.2, 51566, 273.89, 0.0696, 0.0696},
                new double[] {4.0026, 0, 0, 0, 0, 0, 0.1382},
                new double[] {28.010, 4342, 320.5, 4342, 270.2, 0.0053, 0.96711},
                new double[] {31.9988, 0, 0, 0, 0, 0.0073, 1.1048},
                new double[] {34.080, 7094.2, 637.1, 6534, 586.8, 0.0253, 1.1767},
                new double[] {39.948, 0, 0, 0, 0, 0.0071, 1.3793},
                new double[] {72.150, 20958, 3985, 19371, 3683, 0.0000, 2.4912},
                new double[] {86.177, 20905, 4747, 19355, 4395, 0.0800, 2.9755},
                new double[] {86.177, 20918, 4750, 19367, 4398, 0.0800, 2.9755},
                new double[] {86.177, 20856, 4736, 19306, 4384, 0.0800, 2.9755},
                new double[] {86.177, 20895, 4745, 19344, 4393, 0.0800, 2.9755},
                new double[] {42.081, 21381, 2371, 20020, 2220, 0.0000, 1.4529},
                new double[] {56.108, 21049, 2747, 19688, 2911, 0.0000, 1.9373},
                new double[] {70.134, 20364, 3764, 19003, 3512, 0.0000, 2.4215},
                new double[] {84.161, 20208, 4482, 18847, 4180, 0.0000, 2.9059},
                new double[] {26.038, 21487, 1474, 20753, 1424, 0.0210, 0.8990},
                new double[] {28.054, 21640, 1600, 20278, 1499, 0.0200, 0.9686},
                new double[] {42.081, 21039, 2333, 19678, 2182, 0.0330, 1.4529},
                new double[] {78.114, 18177, 3742, 17444, 3591, 0.0690, 2.6971},
                new double[] {28.9625, 0, 0, 0, 0, 0.0050, 1.0000},
                new double[] {18.0153, 1059.8, 50.312, 0, 0, 0.0623, 0.62202}
            };
        }
        /// <summary>
        /// Same 35-row, 8-column layout and row order as Tabl_16.
        /// </summary>
        private double[][] Tabl_00()
        {
            return new double[][]{
                new double[] {16.043, 23891, 1010, 21511, 909.4, 0.0116, 0.55392, 59.136},
                new double[] {30.07, 22333, 1769.7, 20429, 1618.7, 0.0239, 1.0382, 37.499},
                new double[] {44.097, 21653, 2516.2, 19922, 2314.9, 0.035, 1.5226, 36.403},
                new double[] {58.123, 21232, 3251.9, 19590, 3000.4, 0.0444, 2.0068, 30.643},
                new double[] {58.123, 21300, 3262.4, 19658, 3010.8, 0.0477, 2.0068, 31.794},
                new double[] {72.15, 21043, 4000.9, 19456, 3699, 0.0591, 2.4912, 27.39},
                new double[] {72.15, 21085, 4008.7, 19481, 3707, 0.0606, 2.4912, 27.676},
                new double[] {86.177, 20943, 4756, 19393, 4403.9, 0.0782, 2.9755, 24.379},
                new double[] {100.204, 20839, 5502.6, 19315, 5100.3, 0.108, 3.4598, 21.729},
                new double[] {114.231, 20759, 6248.8, 19256, 5796.2, 0.122, 3.9441, 19.581},
                new double[] {128.258, 20700, 6996.2, 19213, 6493.6, 0.141, 4.4284, 17.807},
                new double[] {142.285, 20651, 7742.9, 19176, 7189.9, 0.169, 4.9127, 16.323},
                new double[] {28.0134, 0, 0, 0, 0, 0.0045, 0.96723, 91.414},
                new double[] {44.010, 0, 0, 0, 0, 0.0195, 1.5196, 59.148},
                new double[] {2.01588, 61022, 324.2, 51566, 273.89, 0.0696, 0.0696, 111.30},
                new double[] {4.002602, 0, 0, 0, 0, 0, 0.1382, 98.693},
                new double[] {28.010, 4342, 320.5, 4342, 270.2, 0.0053, 0.96711, 89.684},
                new double[] {31.9988, 0, 0, 0, 0, 0.0147, 1.1048, 112.93},
                new double[] {34.080, 7094.5, 637.13, 6534, 586.82, 0.0245, 1.1767, 74.518},
                new double[] {39.948, 0, 0, 0, 0, 0.0071, 1.3793, 1.000},
                new double[] {72.15, 20958, 3985, 19371, 3683, 0.0000, 2.4912, 26.173},
                new double[] {86.177, 20905, 4747, 19355, 4395, 0.08, 2.9755, 24.174},
                new double[] {86.177, 20918, 4750, 19367, 4398, 0.08, 2.9755, 24.58},
                new double[] {86.177, 20856, 4736, 19306, 4384, 0.08, 2.9755, 24.018},
                new double[] {86.177, 20895, 4745, 19344, 4393, 0.08, 2.9755, 24.47},
                new double[] {42.081, 21381, 2371, 20020, 2220, 0.0000, 1.4529, 1.00},
                new double[] {56.108, 21049, 2747, 19688, 2911, 0.0000, 1.9373, 1.00},
                new double[] {70.134, 20364, 3764, 19003, 3512, 0.0000, 2.4215, 33.851},
                new double[] {84.161, 20208, 4482, 18847, 4180, 0.0000, 2.9059, 29.473},
                new double[] {26.038, 21487, 1474, 20753, 1424, 0.0210, 0.8990, 51.427},
                new double[] {28.054, 21649, 1600.4, 20278, 1499, 0.0208, 0.9686, 26.581},
                new double[] {42.081, 21045, 2333.7, 19678, 2182, 0.0328, 1.4529, 39.295},
                new double[] {78.114, 18177, 3742, 17444, 3591, 0.0690, 2.6971, 35.852},
                new double[] {28.9625, 0, 0, 0, 0, 0.00678, 1.0000, 95.558},
                new double[] {18.0153, 1060.1, 50.328, 0, 0, 0.0603, 0.62202, 175.62}
            };
        }
        /// <summary>
        /// Same 35-row, 8-column layout and row order as Tabl_16.
        /// </summary>
        private double[][] Tabl_03()
        {
            return new double[][]{
                new double[] {16.042, 23892, 1010, 21511, 909.4, 0.0116, 0.55397, 59.137},
                new double[] {30.069, 22334, 1769.7, 20429, 1618.7, 0.0238, 1.0383, 37.503},
                new double[] {44.096, 21654, 2516.2, 19922, 2314.9, 0.0349, 1.5227, 36.404},
                new double[] {58.122, 21232, 3252, 19590, 3000.4, 0.0444, 2.0071, 30.644},
                new double[] {58.122, 21300, 3262.4, 19658, 3010.8, 0.0471, 2.0071, 31.794},
                new double[] {72.149, 21044, 4000.9, 19456, 3699, 0.0572, 2.4914, 27.39},
                new double[] {72.149, 21085, 4008.7, 19481, 3707, 0.0603, 2.4914, 27.676},
                new double[] {86.175, 20944, 4756, 19393, 4403.9, 0.0792, 2.9758, 24.38},
                new double[] {100.202, 20839, 5502.5, 19315, 5100.3, 0.0953, 3.4601, 21.729},
                new double[] {114.229, 20760, 6248.9, 19256, 5796.2, 0.1214, 3.945, 19.582},
                new double[] {128.255, 20701, 6996.4, 19213, 6493.6, 0.135, 4.4289, 17.807},
                new double[] {142.282, 20652, 7743, 19176, 7189.9, 0.1516, 4.9132, 16.323},
                new double[] {28.013, 0, 0, 0, 0, 0.00442, 0.9673, 91.129},
                new double[] {44.010, 0, 0, 0, 0, 0.0195, 1.5197, 59.095},
                new double[] {2.01588, 61022, 324.2, 51566, 273.89, 0.0696, 0.0696, 111.30},
                new double[] {4.0026, 0, 0, 0, 0, 0, 0.1382, 98.693},
                new double[] {28.010, 4342, 320.5, 4342, 270.2, 0.0053, 0.96711, 89.684},
                new double[] {31.999, 0, 0, 0, 0, 0.0072, 1.1050, 112.94},
                new double[] {34.082, 7093.8, 637.11, 6534, 586.8, 0.0242, 1.1769, 74.514},
                new double[] {39.948, 0, 0, 0, 0, 0.0071, 1.3793, 1.000},
                new double[] {72.15, 20958, 3985, 19371, 3683, 0.0, 2.4912, 26.173},
                new double[] {86.177, 20905, 4747, 19355, 4395, 0.08, 2.9755, 24.174},
                new double[] {86.177, 20918, 4750, 19367, 4398, 0.08, 2.9755, 24.58},
                new double[] {86.177, 20856, 4736, 19306, 4384, 0.08, 2.9755, 24.018},
                new double[] {86.177, 20895, 4745, 19344, 4393, 0.08, 2.9755, 24.47},
                new double[] {42.081, 21381, 2371, 20020, 2220, 0.0, 1.4529, 1.000},
                new double[] {56.108, 21049, 2747, 19688, 2911, 0.0, 1.9373, 1.000},
                new double[] {70.134, 20364, 3764, 19003, 3512, 0.0, 2.4215, 33.851},
                new double[] {84.161, 20208, 4482, 18847, 4180, 0.0, 2.9059, 29.473},
                new double[] {26.038, 21487, 1474, 20753, 1424, 0.0210, 0.8990, 51.427},
                new double[] {28.054, 21640, 1600, 20278, 1499, 0.0200, 0.9686, 64.081},
                new double[] {42.081, 21039, 2333, 19678, 2182, 0.0330, 1.4529, 39.293},
                new double[] {78.114, 18177, 3742, 17444, 3591, 0.0690, 2.6971, 35.852},
                new double[] {28.959, 0, 0, 0, 0, 0.00523, 1.0000, 95.708},
                new double[] {18.0153, 1059.8, 50.312, 0, 0, 0.05557, 0.6221, 175.62}

            };
        }

        /// <summary>
        /// Returns the split inputs in carbon-number order, matching the n-paraffin slots Fun_S
        /// fills from the tail's first carbon number up to n-decane: 5 for C6Tail, 4 for C7Tail, 2
        /// for C9Tail.
        /// </summary>
        private double[] Splits()
        {
            if (GetOptionGroup("Tail").GetOption("C6Tail").BoolValue)
            {
                return new double[]
                {
                    (double)GetInput("C6").InputUnit,
                    (double)GetInput("C7").InputUnit,
                    (double)GetInput("C8").InputUnit,
                    (double)GetInput("C9").InputUnit,
                    (double)GetInput("C10").InputUnit
                };
            }
            if (GetOptionGroup("Tail").GetOption("C7Tail").BoolValue)
            {
                return new double[]
                {
                    (double)GetInput("C7").InputUnit,
                    (double)GetInput("C8").InputUnit,
                    (double)GetInput("C9").InputUnit,
                    (double)GetInput("C10").InputUnit
                };
            }
            if (GetOptionGroup("Tail").GetOption("C9Tail").BoolValue)
            {
                return new double[]
                {
                    (double)GetInput("C9").InputUnit,
                    (double)GetInput("C10").InputUnit
                };
            }
            // NoTail gives null; S() never calls Fun_S in that case, so the null is not used.
            return null;
        }

        /// <summary>
        /// Returns the tailed analysis as 10, 11 or 13 values. Fun_S relies on the lumped plus
        /// fraction being third from last and nitrogen and carbon dioxide being the last two.
        /// </summary>
        private double[] Sc()
        {
            double[] Sc;
            if (GetOptionGroup("Tail").GetOption("C6Tail").BoolValue)
            {
                Sc = new double[10]
                {
                    (double)GetInput("Methane").InputUnit,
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
                Sc = new double[11]
                {                   
                    (double)GetInput("Methane").InputUnit,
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
                Sc = new double[13]
                {
                    (double)GetInput("Methane").InputUnit,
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
                // NoTail gives null, and S() reads its inputs directly in that case instead.
                return null;
            }

            return Sc;
        }

        /// <summary>
        /// Always yields the 14-slot layout: read directly under NoTail, or rebuilt from Sc() and
        /// Splits() by Fun_S for any tail.
        /// </summary>
        private double[] S()
        {
            double[] S;
            if (GetOptionGroup("Tail").GetOption("NoTail").BoolValue)
            {
                S = new double[14]
                {
                    (double)GetInput("Methane").InputUnit,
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
                    (double)GetInput("Carbon dioxide").InputUnit
                };
            }
            else
            {
                S = Fun_S(Sc(), Splits());
            }
            return S;
        }

        /// <summary>
        /// Gives 21 values with Water on the Dry path with Ext applied, 20 without Water on wet
        /// paths, and 20 zeros when Ext is off, so S()+E() keeps the length that lines up with the
        /// table rows.
        /// </summary>
        private double[] E()
        {
            double[] E;
            if (GetOptionGroup("Ext").GetOption("Apply").BoolValue)
            {
                // On the Dry path water is an ordinary component, so Water fills slot 34 and the
                // vector reaches all 35 rows.
                if (GetOptionGroup("Analysis").GetOption("Dry").BoolValue)
                {
                    E = new double[21]
                        {
                    (double)GetInput("Hydrogen").InputUnit,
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
                    // Water is left out so that the y_H2O value F_Wet appends lands at index 34,
                    // the water row.
                    E = new double[20]
                        {
                    (double)GetInput("Hydrogen").InputUnit,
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
                // Zeros add nothing to any weighted sum, but they keep the length at 20 so air
                // stays at index 33.
                E = new double[20];
            }

            return E;
        }

        /// <summary>
        /// Expands a tailed analysis into the 14-slot NoTail layout: the components before the
        /// tail, then the tail fraction multiplied by each split, then nitrogen and carbon dioxide.
        /// </summary>
        private double[] Fun_S(double[] Sc, double[] Splits)
        {
            int i = 0;
            // count is the index of carbon dioxide, so Sc[count - 2] is the lumped plus fraction
            // and Sc[count - 1] is nitrogen.
            int count = Sc.Length - 1;
            // s1 holds Sc.Length - 2 elements, but the loop fills only count - 2 = Sc.Length - 3
            // of them. The final slot stays zero and is not copied onward.
            double[] s1 = new double[Sc.Length - 2];
            // Copies the explicit components before the lump: 7 for C6Tail, 8 for C7Tail, 10 for
            // C9Tail.
            while (i < count - 2)
            {
                s1[i] = Sc[i];
                i++;
            }
            double[] pCSum1 = new double[Splits.Length];
            // Every value copied here is overwritten by the loop below, so pCSum1 ends up holding
            // only the split products.
            Array.Copy(s1, pCSum1, Splits.Length);

            for (int i_splits = 0; i_splits < Splits.Length; i_splits++)
            {
                // Each split is scaled by the lump; under C7Tail a C7+ of 0.02 with splits 0.5,
                // 0.3, 0.15 and 0.05 gives 0.01, 0.006, 0.003 and 0.001 for n-heptane to n-decane.
                pCSum1[i_splits] = Splits[i_splits] * Sc[count - 2];
            }
            Double PCSum = pCSum1.Sum();
            var NewList = new System.Collections.Generic.List<double>();
            i = 0;
            // Stops one short of s1's end, so only the explicit components are taken and the
            // unfilled last slot is dropped.
            while (i < s1.Length - 1)
            {
                NewList.Add(s1[i]);
                i++;
            }
            NewList.AddRange(pCSum1);
            NewList.Add(Sc[count - 1]);
            NewList.Add(Sc[count]);
            // The length always comes to 14: for C6Tail 7 + 5 + 2, for C7Tail 8 + 4 + 2, for
            // C9Tail 10 + 2 + 2, which matches NoTail's layout and table rows 0 to 13.
            return NewList.ToArray();
        }
        /// <summary>
        /// Returns one value per row; every row must have at least _colNum + 1 entries, or the
        /// index throws IndexOutOfRangeException.
        /// </summary>
        private double[] getColumn(double[][] _array, int _colNum)
        {
            var NewList = new System.Collections.Generic.List<double>();
            for (var i = 0; i <= _array.Length - 1; i++)
            {
                //Add _coloumnNumber items
                NewList.Add(_array[i][_colNum]);
            }
            return NewList.ToArray();
        }
        /// <summary>
        /// Normalises the composition, derives gas and air compressibility, ideal and real relative
        /// density, ideal and real heating value and the liquid-content figure, and packs them into
        /// a 3×3 array. Pw_sat is passed in but not read.
        /// </summary>
        private double?[,] F_Dry(double Pb, double Pw_sat, double[] x, double[][] tab1)
        {
            double[] VC = getColumn(tab1, 2);
            double[] TC = getColumn(tab1, 5);
            double[] Omega = getColumn(tab1, 6);
            // Column 7 is read only for tables that have it; the 89 table leaves HVmass null.
            double[] HVmass = GetOptionGroup("Tab_Source").GetOption("89").BoolValue ? null : getColumn(tab1, 7);

            int len1 = x.Length - 1;
            double Sum = 0;
            for (int i = 0; i <= len1; i++)
            {
                Sum += x[i];
            }
            // Normalises x in place, changing the array Calculate built; a zero Sum makes every
            // entry NaN, so every result is NaN too.
            for (int j = 0; j < x.Length; j++)
            {
                x[j] = x[j] / Sum;
            }
            // Tpc here is the mole-weighted sum of column 5, the value that is squared in the
            // compressibility formula below.
            double Tpc = 0;
            for (int i = 0; i <= len1; i++)
            {
                Tpc += x[i] * TC[i];
            }
            // With Pb 14.65 and a sum of 0.0116: 1 − 14.65·0.00013456 ≈ 0.99803.
            double P_Z1 = 1 - Pb * Math.Pow(Tpc, 2);
            // Row 33 is air, so this is air's compressibility at the same base pressure, replaced
            // by CompAir when User is chosen.
            double P_Z2 = 1 - Pb * Math.Pow(TC[33], 2);
            if (GetOptionGroup("CompressibilityOfAir").GetOption("User").BoolValue)
            {
                P_Z2 = GetInput("CompAir").Value;
            }

            double[] ZandM = new double[2];
            // Replaces the gas compressibility before Vpc, AGaQ, Gmess and PBtu_Z1 are formed, so
            // every real-gas result below uses the C014 value.
            if (GetOptionGroup("Compressibility").GetOption("AGA").BoolValue)
            {
                ZandM = AGAMethod();
                P_Z1 = ZandM[0];
            }

            double Vpc = 0;
            for (int i = 0; i <= len1; i++)
            {
                Vpc += x[i] * Omega[i];
            }
            // Real relative density is the ideal one times Z_air/Z_gas; pure methane in the 16
            // table gives 0.5539·0.99958/0.99802 ≈ 0.5548.
            double AGaQ = Vpc * (P_Z2 / P_Z1);
            if (GetOptionGroup("Compressibility").GetOption("AGA").BoolValue)
            {
                // With AGA, the ideal part comes from C014's molar mass over that of air instead
                // of column 6, while the same Z ratio is kept.
                AGaQ = ZandM[1] / GetConstant("Mair").Value * (P_Z2 / P_Z1);
            }

            // Column 2 is scaled from 14.696 psia to the selected base; at 14.73 psia methane's
            // 1010 becomes 1010·14.73/14.696 ≈ 1012.34.
            double Tpc4 = 0;
            for (int i = 0; i <= len1; i++)
            {
                Tpc4 += x[i] * VC[i] * (Pb / 14.696);
            }
            // The real heating value divides the ideal one by the gas compressibility.
            double Gmess = Tpc4 / P_Z1;

            // Each term is xᵢ·1000/col7ᵢ, scaled by Pb/14.696, then the sum is divided by the gas
            // compressibility.
            double SumHVmass = 0;
            if (GetOptionGroup("Tab_Source").GetOption("89").BoolValue == false)
            {
                for (int i = 0; i < len1; i++)
                {
                    SumHVmass += x[i] * (1000.0 / HVmass[i]) * Pb / 14.696;
                }
            }
            double PBtu_Z1 = SumHVmass / P_Z1;

            // Row 0 holds the heating values, row 1 the relative densities and the liquid figure,
            // row 2 the compressibilities and the raw sum; the dry output lambdas depend on these
            // positions.
            return new double?[3, 3] {
                {Gmess,Tpc4,null},
                {AGaQ,Vpc,PBtu_Z1 },
                {P_Z1,P_Z2,Sum } };
        }
        /// <summary>
        /// Works like F_Dry for the dry-basis results, then builds x2, the fractions diluted by the
        /// water fraction with water added, and repeats the sums for the saturated results. It does
        /// not consult the AGA or user-air options.
        /// </summary>
        private double?[,] F_Wet(double Tb, double Pb, double Pw_sat, double R, double[] x, double Wmeas, double[][] tab1)
        {
            double[] MM = getColumn(tab1, 0);
            double[] VC = getColumn(tab1, 2);
            double[] TC = getColumn(tab1, 5);
            double[] Omega = getColumn(tab1, 6);
            double[] HVmass = GetOptionGroup("Tab_Source").GetOption("89").BoolValue ? null : getColumn(tab1, 7);

            // Saturated takes the water fraction as the vapour pressure of water over the base
            // pressure. PartiallySaturated divides the measured water by water's molar mass from
            // row 34 and multiplies it by R·Tb/Pb and a fixed factor.
            double y_H2O = GetOptionGroup("Analysis").GetOption("Saturated").BoolValue ? Pw_sat / Pb : (Wmeas / MM[34] * (R * Tb / Pb) * (1.601846337E-05 / 6.894757293));
            int len1 = x.Length - 1;
            double Sum = 0;
            for (int i = 0; i <= len1; i++)
            {
                Sum += x[i];
            }
            for (int j = 0; j < x.Length; j++)
            {
                x[j] = x[j] / Sum;
            }
            // Scales each normalised fraction by (1 − y_H2O) and appends y_H2O, so x2 again sums
            // to one; with y 0.0175, a methane fraction of 0.9 becomes 0.88425.
            var list1 = new System.Collections.Generic.List<double>();
            for (int i = 0; i < x.Length; i++)
            {
                list1.Add(x[i] * (1 - y_H2O));
            }
            list1.Add(y_H2O);
            double[] x2 = list1.ToArray();

            double Tpc = 0;
            for (int i = 0; i <= len1; i++)
            {
                Tpc += x[i] * TC[i];
            }
            double P_Z1 = 1 - Pb * Math.Pow(Tpc, 2);
            double Tpc2 = 0;
            // x2 is one entry longer than x, so this loop runs to len1 + 1 to include water's
            // column-5 value from row 34.
            for (int i = 0; i <= len1 + 1; i++)
            {
                Tpc2 += x2[i] * TC[i];
            }
            double P_Z2 = 1 - Pb * Math.Pow(Tpc2, 2);

            // Dry air's compressibility from row 33; both relative densities below divide by it.
            double P_Z3 = 1 - Pb * Math.Pow(TC[33], 2);
            // The air-water mixture blends rows 33 and 34 linearly by the water fraction before
            // squaring.
            double P_Z4 = 1 - Pb * Math.Pow((1 - y_H2O) * TC[33] + y_H2O * TC[34], 2);
            double Vpc = 0;

            for (int i = 0; i <= len1; i++)
            {
                Vpc += x[i] * Omega[i];
            }
            // The dry relative density pairs dry air Z with dry gas Z.
            double AGaQ = Vpc * (P_Z3 / P_Z1);
            double Vpc2 = 0;
            for (int i = 0; i <= len1 + 1; i++)
            {
                Vpc2 += x2[i] * Omega[i];
            }
            // The saturated relative density pairs the water-weighted column-6 sum with dry air Z
            // over saturated gas Z.
            double AGaQ2 = Vpc2 * (P_Z3 / P_Z2);
            double Tpc4 = 0;
            for (int i = 0; i <= len1; i++)
            {
                Tpc4 += x[i] * VC[i] * (Pb / 14.696);
            }
            double Gmess = Tpc4 / P_Z1;
            double Tpc2_4 = 0;
            // This heating-value sum runs to len1, so the appended water entry at index len1 + 1
            // does not add to it.
            for (int i = 0; i <= len1; i++)
            {
                Tpc2_4 += x2[i] * VC[i] * (Pb / 14.696);
            }
            double Gmess2 = Tpc2_4 / P_Z2;


            // The liquid-content sum uses the dry-basis fractions x, and is skipped for the 89
            // table.
            double SumHVmass = 0;
            if (GetOptionGroup("Tab_Source").GetOption("89").BoolValue == false)
            {
                for (int i = 0; i <= len1; i++)
                {
                    SumHVmass += x[i] * (1000.0 / HVmass[i]) * Pb / 14.696;
                }
            }
            double PBtu_Z1 = SumHVmass / P_Z1;

            // Row 0 holds the heating values, row 1 the relative densities, row 2 the
            // compressibilities, and row 3 the water fraction, raw sum and liquid figure; the Wet_
            // output lambdas depend on these positions.
            return new double?[4, 5] {
                {Gmess2,Tpc4,Tpc2_4,Gmess,Wmeas },
                {AGaQ2,Vpc2,AGaQ,Vpc,(len1) },
                {P_Z2,P_Z3,P_Z1,P_Z4,SumHVmass },
                {null,null,y_H2O,Sum, PBtu_Z1} };
        }
    }
}
