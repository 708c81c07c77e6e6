/*
 * Computes a gross volume flow from a meter velocity reading, then a density-ratio-scaled flow and
 * a line-density-scaled flow from it, each with a propagated uncertainty. InitOptionGroups,
 * InitInputs and InitOutputs register options, inputs and outputs with the base class, and
 * InitActivations ties options to the inputs they enable. BlockCalculations does all the
 * arithmetic. It builds a gross-volume budget with numeric sensitivities from Fun_sens_Gvol, then
 * two smaller budgets with hand-written partial derivatives, and returns twelve positional rows.
 * Every output lambda and UpdateInputTable call it afresh, so nothing is cached and each row index
 * is a contract shared across methods.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Equation to calculate Q using pressure, temperature and velocity and correct for the meter factor.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1309:FieldNamesMustNotBeginWithUnderscore", Justification = "Reviewed. Suppression is OK here.")]
    public class BL208 : UncertaintyCalculation
    {
        // Uncertainty Constants
        public const string CalcTitle = "Flow Rate";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "02/11/2020";

        /// <inheritdoc/>
        public BL208()
        {
            UncertaintyRef = "BL-208";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsing with the en-GB culture reads CalcLastModified day before month, so the
            // result does not depend on the culture of the machine running it.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        /// <summary>
        /// Column positions of the input (budget) tables.
        /// </summary>
        private enum InputTableColumn
        {
            /// <summary>
            /// Each value is cast to int and used as a DataRow column position, so these numbers
            /// must follow the column order of the table from
            /// CommonFunctions.CreateInputTableAndColumns. UpdateInputTable fills these slots with
            /// budget quantities that differ from the names; its comments give the actual mapping.
            /// </summary>
            SymbolIndex = 0,
            VariableNameIndex = 1,
            OutputValueIndex = 2,
            DistributionIndex = 3,
            DistributionCoverageIndex = 4,
            StandardUncertaintyIndex = 5,
            DegreesOfFreedomIndex = 6,
            EffectiveDegreesOfFreedomIndex = 7
        }

        /// <summary>
        /// Column positions of the output (results) table.
        /// </summary>
        private enum OutputTableColumn
        {
            /// <summary>
            /// Positions used by UpdateOutputTable in the table from
            /// CommonFunctions.CreateOutputTableAndColumns; here each slot receives the quantity
            /// its name describes.
            /// </summary>
            SymbolIndex = 0,
            VariableNameIndex = 1,
            OutputValueIndex = 2,
            StandardUncertaintyIndex = 3,
            DistributionIndex = 4,
            DistributionCoverageIndex = 5,
            ExpandedUncertaintyIndex = 6,
            PercentageUncertaintyIndex = 7
        }

        /// <inheritdoc/>
        protected override void InitOptionGroups()
        {
            // Each radio group's default is the option added with true. BlockCalculations reads
            // only the BoolValue of Yes, Standard and 1, so selecting No, Extended or 2 shows up
            // there as that option being false.
            var MFactorOptionGroup = AddOptionGroup(OptionGroupType.Radio, "M_Factor_Option", "Apply Meter Factor Lookup Table");
            MFactorOptionGroup.AddNamedOption("Yes", "Yes", true);
            MFactorOptionGroup.AddNamedOption("No", "No", false);

            // Range_Option and Path_Option activate no inputs; their only effect is choosing one
            // of the four branches of U_Accuracy.
            var RangeOptionGroup = AddOptionGroup(OptionGroupType.Radio, "Range_Option", "Standard or Extended Range");
            RangeOptionGroup.AddNamedOption("Standard", "Standard", true);
            RangeOptionGroup.AddNamedOption("Extended", "Extended (GF868)", false);

            var PathOptionGroup = AddOptionGroup(OptionGroupType.Radio, "Path_Option", "Paths");
            PathOptionGroup.AddNamedOption("1", "1", true);
            PathOptionGroup.AddNamedOption("2", "2", false);

            // Relating to choosing an MFactor via a lookup table.
            var mfSizeOptionGroup = AddOptionGroup(OptionGroupType.Integer, "Mfac_SizeOptnGp", "Meter Factor Lookup Size", false);
            // Integer group with a default of 5; InitActivations links this option to the MFac_
            // and Velocity_ multiple inputs, which MF_lin later reads as paired arrays.
            mfSizeOptionGroup.AddNamedOption("Mfac_SizeOptn", "Meter Factor Size", 5);
        }

        protected override void InitActivations()
        {
            // Activation links decide which groups and inputs belong to a selection. Yes brings in
            // the lookup size and U_MF, matching the branch of BlockCalculations that calls MF_lin
            // and reads U_MF.
            var meterFactorOptionYes = GetOptionGroup("M_Factor_Option").GetOption("Yes");
            meterFactorOptionYes.Activates(GetOptionGroup("Mfac_SizeOptnGp"));
            meterFactorOptionYes.Activates(GetInput("U_MF"));

            GetOptionGroup("M_Factor_Option").GetOption("No").Activates(GetInput("U_Linearity"));

            // Both multiples hang off the single size option. MF_lin pairs their entries by index,
            // takes its length from the velocity list and needs those velocities in ascending
            // order.
            var mfSizeOption = GetOptionGroup("Mfac_SizeOptnGp").GetOption("Mfac_SizeOptn");
            mfSizeOption.Activates(GetInput("MFac_"));
            mfSizeOption.Activates(GetInput("Velocity_"));
        }

        /// <inheritdoc/>
        protected override void InitInputs()
        {
            // BlockCalculations reads these through InputUnit[...] in SI units (Pa, K, m, m/s,
            // kg/m³), so the units given here are entry units and the arithmetic sees converted
            // values. The defaults give a worked case of 1 bar, 20 °C and 35 m/s.
            AddInput("Prerequisites", "P", "Pressure", 1, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Prerequisites", "t", "Temperature", 20, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "v", "Velocity through USM", 35, false, new UTVelocity(), VelocityUnits.MetresPerSec);
            AddInput("Prerequisites", "U_P", "Uncertainty of Pressure", 0.15, false, new UTPressureU(), PressureUUnits.bar);
            // U_T and U_Tcal use a temperature-difference type, so 0.20 °C becomes 0.20 K; t and
            // Tcal use the absolute type, where 20 °C becomes 293.15 K.
            AddInput("Prerequisites", "U_T", "Uncertainty of Temperature", 0.20, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            // The densities enter only after the gross-volume budget. Their ratio scales GvolT
            // into row 10, and the line density alone scales it into row 11.
            AddInput("Prerequisites", "Rho_line", "Line Density", 0.9, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "Rho_std", "Standard Density", 0.8, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "U_Rho_line", "Uncertainty of Line Density", 0.018, false, new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "U_Rho_std", "Uncertainty of Standard Density", 0.018, false, new UTDensity(), DensityUnits.Kgperm3);
            // Qmax and QmaxLR are the two spans for the analogue-signal terms; BlockCalculations
            // picks one by comparing the row-10 flow, converted to m³/h, with QmaxLR.
            AddInput("Prerequisites", "Qmax", "Qmax", 40000, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);
            AddInput("Prerequisites", "QmaxLR", "Qmax low range", 800, false, new UTVolumePerTime(), VolumePerTimeUnits.m3perhr);

            // Breakpoint velocities for MF_lin. BlockCalculations reads these entries and v
            // through .Value rather than InputUnit, so both sides of each comparison share the
            // same basis.
            AddInput("Velocity", "Velocity", "Velocity_", "Velocity", 0, false, new UTFactor(), FactorUnits.Decimal);
            GetInput("Velocity_").UseIndexForMultipleName = true;

            // The Meter Factor as a multiple input
            AddInput("MFactor", "MFactor", "MFac_", "M Factor", 0, false, new UTFactor(), FactorUnits.Decimal);
            // Entries pair by index with Velocity_. MF_lin loops over the velocity count, so this
            // list needs at least as many entries.
            GetInput("MFac_").UseIndexForMultipleName = true;

            // The first input of each group passes the group's display title as an extra argument
            // after the key; later inputs of the same group use the shorter overload.
            AddInput("MeterData", "Meter Data", "Din", "Internal diameter of USM", 390, true, new UTLength(), LengthUnits.mm);
            AddInput("MeterData", "Dex", "External diameter of USM", 405, true, new UTLength(), LengthUnits.mm);
            AddInput("MeterData", "Pcal", "Calibration pressure or USM", 1.01325, true, new UTPressure(), PressureUnits.bara);
            AddInput("MeterData", "Tcal", "Calibration temperature of USM", 15, true, new UTTemperature(), TemperatureUnits.Celcius);
            // TC is later read per Kelvin; for a per-degree coefficient the Celsius and Kelvin
            // values are equal.
            AddInput("MeterData", "TC", "Thermal coefficient of expansion for USM body", 1.093E-5, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            // E is read in Pa, so the 210 GPa default reaches C125.Calc_Cpsm as 2.1 × 10¹¹.
            AddInput("MeterData", "E", "Modulus of elasticity", 210, true, new UTPressureU(), PressureUUnits.GPa);

            // Each uncertainty here is an absolute amount in its quantity's unit.
            // BlockCalculations places it in ri at the same index as its quantity in cell1, and
            // Fun_sens_Gvol relies on that pairing.
            AddInput("MeterDataUncertainty", "Meter Data Uncertainty", "U_Din", "Internal diameter of USM", 3.9, true, new UTLength(), LengthUnits.mm);
            AddInput("MeterDataUncertainty", "U_Dex", "External diameter of USM", 4, true, new UTLength(), LengthUnits.mm);
            AddInput("MeterDataUncertainty", "U_Pcal", "Calibration pressure or USM", 0.15, true, new UTPressureU(), PressureUUnits.bar);
            AddInput("MeterDataUncertainty", "U_Tcal", "Calibration temperature of USM", 0.20, true, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            AddInput("MeterDataUncertainty", "U_TC", "Thermal coefficient of expansion for USM body", 1.093E-06, true, new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("MeterDataUncertainty", "U_E", "Modulus of elasticity", 6.3, true, new UTPressureU(), PressureUUnits.GPa);
            // Entered in percent and read as a decimal, then multiplied by MF. For example, 0.1 %
            // with MF = 1.002 gives 0.001002 in ri.
            AddInput("MeterDataUncertainty", "U_MF", "Uncertainty Meter Factor", 0.1, false, new UTFactor(), FactorUnits.PerCent);

            // These six percentages become absolute flow terms when their decimal value is
            // multiplied by GvolT. With GvolT = 4 m³/s, Drift at 1 % gives 0.04 m³/s.
            AddInput("AdditionalUncertaintyParameters", "Additional Uncertainty Parameters", "U_Linearity", "Linearity", 0.1, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("AdditionalUncertaintyParameters", "U_Calibration", "Calibration", 0.1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("AdditionalUncertaintyParameters", "U_Drift", "Drift", 1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("AdditionalUncertaintyParameters", "U_Computation", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("AdditionalUncertaintyParameters", "U_Repeatability", "Repeatability", 1, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("AdditionalUncertaintyParameters", "U_Installation", "Installation effects", 0.01, true, new UTFactor(), FactorUnits.PerCent);
            // ADC and DAC percentages apply to the selected span (Qmax or QmaxLR), not to the
            // computed flow.
            AddInput("AdditionalUncertaintyParameters", "U_ADC", "DCS Analogue Input", 0.075, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("AdditionalUncertaintyParameters", "U_DAC", "Computer Analogue Output", 0.075, true, new UTFactor(), FactorUnits.PerCent);
        }

        /// <inheritdoc/>
        protected override void InitOutputs()
        {
            // Each output is a lambda that runs BlockCalculations in full and takes one cell.
            // Reading all twelve outputs repeats the whole computation twelve times. Row 9 is the
            // gross-volume row.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "Gvol", "Gross Volume flowrate", () => BlockCalculations()[9][0], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "Gvol_u_abs", "Absolute uncertainty in Gross Volume flowrate", () => BlockCalculations()[9][1], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "Gvol_U_abs", "Absolute uncertainty in Gross Volume flowrate", () => BlockCalculations()[9][2], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "Gvol_U_rel", "Relative uncertainty in Gross Volume flowrate", () => BlockCalculations()[9][3], true, new UTFactor(), FactorUnits.PerCent)
            });
            // Row 10 holds GvolT times Rho_line / Rho_std with its combined uncertainty.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "Svol", "Standard Volume flowrate", () => BlockCalculations()[10][0], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "Svol_u_abs", "Absolute uncertainty in Standard Volume flowrate", () => BlockCalculations()[10][1], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "Svol_U_abs", "Absolute uncertainty in Standard Volume flowrate", () => BlockCalculations()[10][2], true, new UTVolumePerTime(), VolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "Svol_U_rel", "Relative uncertainty in Standard Volume flowrate", () => BlockCalculations()[10][3], true, new UTFactor(), FactorUnits.PerCent)
            });
            // Row 11 holds GvolT times Rho_line with its combined uncertainty.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "Mass", "Mass flowrate", () => BlockCalculations()[11][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "Mass_u_abs", "Absolute uncertainty in Mass flowrate", () => BlockCalculations()[11][1], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "Mass_U_abs", "Absolute uncertainty in Mass flowrate", () => BlockCalculations()[11][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPerhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "Mass_U_rel", "Relative uncertainty in Mass flowrate", () => BlockCalculations()[11][3], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Runs three chained budgets. The gross-volume budget has seventeen terms: eleven are
        /// propagated through Gross_vol by central differences, and six are given directly as
        /// fractions of GvolT with sensitivity 1. The row-10 and row-11 budgets then take the
        /// gross-volume expanded uncertainty as one of their inputs. The method reads inputs and
        /// options and writes only to its own local arrays, so repeated calls with unchanged inputs
        /// give the same rows.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Coverage divisors turn each expanded uncertainty into a standard one: 2 for normal
            // and √3 for rectangular. For example, a ±4 mm rectangular Dex bound becomes 4 / 1.732
            // ≈ 2.31 mm. Through c_1, their order must match u_i and the Distribution labels in
            // table 0.
            double c1a = 2;
            double c1b = 2;
            double c1c = 2;
            double c1d = 2;
            double c1e = Math.Sqrt(3);
            double c1g = Math.Sqrt(3);
            double c1i = 2;
            double c1k = 2;
            double c1n = 2;
            double c1o = 2;
            double c1p = 2;
            double c2q = 2;
            double c2r = 2;
            double c2s = Math.Sqrt(3);
            double c2t = 2;
            double c2x = 2;
            double c2as = Math.Sqrt(3);

            // Arep fills the ninth slot, which Gross_vol passes to C125.Calc_Cpsm. Because c4q
            // gives it zero uncertainty, Fun_sens_Gvol sets its sensitivity to 0 and table 0
            // leaves that index out.
            double Arep = 0.3;
            double c4q = 0.0;

            // U_Accuracy returns a percentage, and the division by 100 turns it into a fraction.
            // At 35 m/s with the Standard range and one path, 2.0 becomes 0.02, and ri later turns
            // that into 0.02 × 35 = 0.7 m/s.
            double U_acc = U_Accuracy(GetInput("v").InputUnit[VelocityUnits.MetresPerSec],
                GetOptionGroup("Range_Option").GetOption("Standard").BoolValue,
                GetOptionGroup("Path_Option").GetOption("1").BoolValue) / 100;

            double MF;
            double U_MF;

            // With the lookup in use, MF is interpolated at the current velocity and its
            // uncertainty is the entered fraction.
            if (GetOptionGroup("M_Factor_Option").GetOption("Yes").BoolValue)
            {
                MF = MF_lin(GetInput("Velocity_").Multiples.Select(v => v.Value).ToArray(),
                    GetInput("MFac_").Multiples.Select(m => m.Value).ToArray(),
                    GetInput("v").Value);
                U_MF = GetInput("U_MF").InputUnit[FactorUnits.Decimal];
            }
            else
            {
                // Without the lookup, MF = 1 leaves Gvol unscaled and U_MF = 0 zeroes the MF entry
                // of ri, so Fun_sens_Gvol gives that entry sensitivity 0.
                MF = 1;
                U_MF = 0;
            }

            // temp1 serves twice: as the first eleven coverage divisors, and as the divisors
            // Fun_sens_Gvol uses to size its steps. As a result, each finite-difference step
            // equals one standard uncertainty.
            var temp1 = new[] { c1a, c1b, c1c, c1d, c1e, c1g, c1i, c1k, c1n, c1o, c1p };
            var temp2 = new[] { c2q, c2r, c2s, c2t, c2x, c2as };

            // c_1 has seventeen entries, one for each element of u_i and sens_coef. Fun_Comb_Unc
            // receives the three arrays together, so their lengths and orders must agree.
            var c_1 = temp1.Concat(temp2).ToArray();

            // Positions are fixed by Gross_vol, which unpacks by index: TC, t, Tcal, E, Dex, Din,
            // P, Pcal, Arep, v, MF.
            var cell1 = new[]
                {
                    GetInput("TC").InputUnit[PerTemperatureUnits.Kelvin], GetInput("t").InputUnit[TemperatureUnits.Kelvin],
                    GetInput("Tcal").InputUnit[TemperatureUnits.Kelvin],GetInput("E").InputUnit[PressureUUnits.Pa],
                    GetInput("Dex").InputUnit[LengthUnits.m],GetInput("Din").InputUnit[LengthUnits.m],
                    GetInput("P").InputUnit[PressureUUnits.Pa],GetInput("Pcal").InputUnit[PressureUUnits.Pa],
                    Arep,GetInput("v").InputUnit[VelocityUnits.MetresPerSec], MF
                };

            // ri holds the expanded uncertainty of each cell1 entry at the same index. The
            // velocity and MF terms are made absolute here by multiplying their fractions by the
            // value itself.
            var ri = new[]
                {
                    GetInput("U_TC").InputUnit[PerTemperatureUnits.Kelvin], GetInput("U_T").InputUnit[TemperatureDifferenceUnits.Kelvin],
                    GetInput("U_Tcal").InputUnit[TemperatureDifferenceUnits.Kelvin], GetInput("U_E").InputUnit[PressureUUnits.Pa],
                    GetInput("U_Dex").InputUnit[LengthUnits.m], GetInput("U_Din").InputUnit[LengthUnits.m],
                    GetInput("U_P").InputUnit[PressureUUnits.Pa], GetInput("U_Pcal").InputUnit[PressureUUnits.Pa],
                    c4q, U_acc * GetInput("v").InputUnit[VelocityUnits.MetresPerSec], U_MF * MF
                };

            // GvolT is taken before Fun_sens_Gvol runs, because that method perturbs cell1 in
            // place and restores each entry only up to floating-point rounding.
            var GvolT = Mitevik.UncertaintyPlus.Library.BL208.Gross_vol(cell1);
            // Budget indices 11 to 16 are calibration, linearity, drift, computation,
            // repeatability and installation. Each is a fraction of GvolT, which gives an absolute
            // flow term.
            var temp3 = new[] { GetInput("U_Calibration").InputUnit[FactorUnits.Decimal] * GvolT,
                    GetInput("U_Linearity").InputUnit[FactorUnits.Decimal] * GvolT, GetInput("U_Drift").InputUnit[FactorUnits.Decimal] * GvolT,
                    GetInput("U_Computation").InputUnit[FactorUnits.Decimal] * GvolT, GetInput("U_Repeatability").InputUnit[FactorUnits.Decimal] * GvolT,
                    GetInput("U_Installation").InputUnit[FactorUnits.Decimal] * GvolT
                };

            var u_i = ri.Concat(temp3).ToArray();

            // Of the nine arrays Fun_sens_Gvol returns, only element [0], the sensitivities, is
            // used.
            var sens_coefs = Fun_sens_Gvol(cell1, ri, temp1)[0];

            // Sensitivity 1 for the six temp3 terms, because they are already in gross-volume flow
            // units.
            var temp4 = new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 1.0 };

            var sens_coef = sens_coefs.Concat(temp4).ToArray();

            // Fun_Comb_Unc returns [0] expanded, [1] relative and [2] standard, with coverage
            // factor 2, so each _U_abs below holds the standard and each _u_abs the expanded
            // uncertainty.
            var t1 = CommonFunctions.Fun_Comb_Unc(u_i, c_1, sens_coef, GvolT, 2);
            var Gvol_U_abs = t1[2];
            var Gvol_u_abs = t1[0];
            var Gvol_U_rel = t1[1];

            // The row-10 quantity is GvolT scaled by line over standard density; with the defaults
            // 0.9 / 0.8, the factor is 1.125.
            var Massflow = GvolT * (GetInput("Rho_line").InputUnit[DensityUnits.Kgperm3] / GetInput("Rho_std").InputUnit[DensityUnits.Kgperm3]);
            // Partial derivatives of GvolT·ρline/ρstd with respect to GvolT, ρline and ρstd, in
            // that order. With GvolT = 4, ρline = 0.9 and ρstd = 0.8 they are 1.125, 5 and −5.625.
            var i_m1 = GetInput("Rho_line").InputUnit[DensityUnits.Kgperm3] / GetInput("Rho_std").InputUnit[DensityUnits.Kgperm3];
            var i_m2 = GvolT / GetInput("Rho_std").InputUnit[DensityUnits.Kgperm3];
            var i_m3 = -GvolT * GetInput("Rho_line").InputUnit[DensityUnits.Kgperm3] / Math.Pow(GetInput("Rho_std").InputUnit[DensityUnits.Kgperm3], 2);

            // The ADC and DAC terms are already flow amounts, so their sensitivities are 1.
            double ur1 = 1;
            double ur2 = 1;
            double u_ADC;
            double u_DAC;
            // The flow, taken as m³/s, is multiplied by 3600 to compare in m³/h with QmaxLR. Above
            // it the Qmax span applies; otherwise, equality included, QmaxLR applies. Example: 4 ×
            // 3600 = 14400 > 800, so u_ADC = 0.00075 × 40000 / 3600 ≈ 0.00833 m³/s.
            if (Massflow * 3600 > GetInput("QmaxLR").InputUnit[VolumePerTimeUnits.m3perhr])
            {
                u_ADC = GetInput("U_ADC").InputUnit[FactorUnits.Decimal] * GetInput("Qmax").InputUnit[VolumePerTimeUnits.m3perhr] / 3600;
                u_DAC = GetInput("U_DAC").InputUnit[FactorUnits.Decimal] * GetInput("Qmax").InputUnit[VolumePerTimeUnits.m3perhr] / 3600;
            }
            else
            {
                // In the low-range case, 0.00075 × 800 / 3600 ≈ 0.000167 m³/s.
                u_ADC = GetInput("U_ADC").InputUnit[FactorUnits.Decimal] * GetInput("QmaxLR").InputUnit[VolumePerTimeUnits.m3perhr] / 3600;
                u_DAC = GetInput("U_DAC").InputUnit[FactorUnits.Decimal] * GetInput("QmaxLR").InputUnit[VolumePerTimeUnits.m3perhr] / 3600;
            }

            // ti_m, ti_c and ti_u line up by index with the five rows of table 1. The Gvol entry
            // of ti_u is Gvol_u_abs, which is t1[0], paired with divisor 2.
            var ti_m = new[] { i_m1, i_m2, i_m3, ur1, ur2 };
            var ti_c = new double[] { 2, 2, 2, 2, 2 };
            var ti_u = new[] { Gvol_u_abs, GetInput("U_Rho_line").InputUnit[DensityUnits.Kgperm3], GetInput("U_Rho_std").InputUnit[DensityUnits.Kgperm3], u_ADC, u_DAC };

            // Combines the five terms around the row-10 value with coverage factor 2; the result
            // uses the same index convention as t1.
            var t2 = CommonFunctions.Fun_Comb_Unc(ti_u, ti_c, ti_m, Massflow, 2);

            var Massflow_U_abs = t2[2];
            var Massflow_u_abs = t2[0];
            var Massflow_U_rel = t2[1];

            // The row-11 quantity is GvolT times line density only; standard density plays no part
            // in this budget.
            var Stdmassflow = GvolT * GetInput("Rho_line").InputUnit[DensityUnits.Kgperm3];

            // Partial derivatives of GvolT·ρline: ρline with respect to GvolT, and GvolT with
            // respect to ρline.
            var i_sm = new[] { GetInput("Rho_line").InputUnit[DensityUnits.Kgperm3], GvolT };
            var cis = new[] { 2.0, 2 };

            // Same order as i_sm and cis: the gross-volume expanded uncertainty, then the
            // line-density uncertainty.
            var ti_us = new[] { Gvol_u_abs, GetInput("U_Rho_line").InputUnit[DensityUnits.Kgperm3] };

            var t3 = CommonFunctions.Fun_Comb_Unc(ti_us, cis, i_sm, Stdmassflow, 2);

            var Stdmassflow_U_abs = t3[2];
            var Stdmassflow_u_abs = t3[0];
            var Stdmassflow_U_rel = t3[1];

            // Rows 0 to 8 feed the budget tables, and rows 9 to 11 feed the outputs. Each of rows
            // 9 to 11 holds value, standard, expanded and relative, in that order. Callers index
            // by position, so any reordering here must be mirrored in InitOutputs and
            // UpdateInputTable.
            var results = new[] { u_i, c_1, sens_coef, ti_u, ti_c, ti_m, ti_us, cis, i_sm, new[] { GvolT, Gvol_U_abs, Gvol_u_abs, Gvol_U_rel }, new[] { Massflow, Massflow_U_abs, Massflow_u_abs, Massflow_U_rel }, new[] { Stdmassflow, Stdmassflow_U_abs, Stdmassflow_u_abs, Stdmassflow_U_rel } };
            return results;
        }

        /// <summary>
        /// Rebuilds the three budget tables from one BlockCalculations call and assigns them to
        /// InputTables, replacing any earlier list. Each row shows an input's uncertainty, its
        /// divisor, its standard uncertainty, its sensitivity and its contribution. Each table ends
        /// with the root-sum-square of its contributions.
        /// </summary>
        internal void UpdateInputTable()
        {
            // A single call feeds all three tables, so every row reflects the same input state.
            var o = BlockCalculations();

            // The first table in the results area.
            var unitTemperature = " " + EnumHelper.GetDescription(TemperatureUnits.Kelvin);
            // Each suffix starts with a space and is appended to a number, which turns that cell
            // into a string; cells without a suffix stay numeric.
            var unitPerTemperature = " " + EnumHelper.GetDescription(PerTemperatureUnits.Kelvin);
            var unitVolumePerTime = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            var unitPressure = " " + EnumHelper.GetDescription(PressureUUnits.Pa);
            var unitLength = " " + EnumHelper.GetDescription(LengthUnits.m);
            var unitVelocity = " " + EnumHelper.GetDescription(VelocityUnits.MetresPerSec);
            var unitDensity = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);

            // ci holds row 0 (the uncertainties u_i), Xvi row 1 (the divisors) and c_i row 2 (the
            // sensitivities). u_im, c_im and i_m hold the row-10 uncertainties, divisors and
            // sensitivities; u_is, c_is and i_s hold the row-11 ones.
            var ci = o[0];
            var Xvi = o[1];
            var c_i = o[2];
            var u_im = o[3];
            var c_im = o[4];
            var i_m = o[5];
            var u_is = o[6];
            var c_is = o[7];
            var i_s = o[8];

            #region table 0
            var tempUncT0 = 0.0;
            var itemsTable0 = CommonFunctions.CreateInputTableAndColumns();
            var itemRow = itemsTable0.NewRow();
            // Every row below follows one pattern, and the column slots are reused.
            // OutputValueIndex shows the expanded uncertainty, DistributionCoverageIndex the
            // divisor, and StandardUncertaintyIndex the uncertainty divided by the divisor.
            // DegreesOfFreedomIndex shows the sensitivity, and EffectiveDegreesOfFreedomIndex the
            // contribution (u / divisor) · sensitivity.
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(TC)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Temperature coefficient";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[0] + unitPerTemperature;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[0];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[0] / Xvi[0]) + unitPerTemperature;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[0];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[0] / Xvi[0]) * c_i[0]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            // tempUncT0 sums the squared contributions; for example, a contribution of 0.003 m³/s
            // adds 0.000009.
            tempUncT0 += Math.Pow((ci[0] / Xvi[0]) * c_i[0], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(t)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Temperature";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[1] + unitTemperature;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[1];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[1] / Xvi[1]) + unitTemperature;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[1];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[1] / Xvi[1]) * c_i[1]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[1] / Xvi[1]) * c_i[1], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(t_cal)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Spool Calibration temperature";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[2] + unitTemperature;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[2];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[2] / Xvi[2]) + unitTemperature;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[2];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[2] / Xvi[2]) * c_i[2]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[2] / Xvi[2]) * c_i[2], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(E)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Young's Modulus";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[3] + unitPressure;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[3];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[3] / Xvi[3]) + unitPressure;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[3];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[3] / Xvi[3]) * c_i[3]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[3] / Xvi[3]) * c_i[3], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(D_ex)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Spool external diameter";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[4] + unitLength;
            // Dex, Din, drift and installation are the rows labelled Rectangular, and their
            // divisor from c_1 is √3. Editing a label here does not change the divisor.
            itemRow[(int)InputTableColumn.DistributionIndex] = "Rectangular";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[4];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[4] / Xvi[4]) + unitLength;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[4];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[4] / Xvi[4]) * c_i[4]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[4] / Xvi[4]) * c_i[4], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(D_in)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Spool internal diameter";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[5] + unitLength;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Rectangular";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[5];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[5] / Xvi[5]) + unitLength;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[5];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[5] / Xvi[5]) * c_i[5]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[5] / Xvi[5]) * c_i[5], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(p)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Pressure";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[6] + unitPressure;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[6];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[6] / Xvi[6]) + unitPressure;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[6];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[6] / Xvi[6]) * c_i[6]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[6] / Xvi[6]) * c_i[6], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(p_cal)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Spool calibration pressure";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[7] + unitPressure;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[7];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[7] / Xvi[7]) + unitPressure;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[7];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[7] / Xvi[7]) * c_i[7]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[7] / Xvi[7]) * c_i[7], 2);

            // Index 8 (Arep, zero uncertainty) is skipped, so table 0 jumps from index 7 to 9.
            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(v)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Velocity";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[9] + unitVelocity;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[9];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[9] / Xvi[9]) + unitVelocity;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[9];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[9] / Xvi[9]) * c_i[9]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[9] / Xvi[9]) * c_i[9], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(MF)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Meter Factor";
            // MF is dimensionless, so its value and standard uncertainty get no unit suffix and
            // stay numeric.
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[10];
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[10];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = ci[10] / Xvi[10];
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[10];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[10] / Xvi[10]) * c_i[10]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[10] / Xvi[10]) * c_i[10], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(cal)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Calibration";
            // Indices 11 to 16 are the temp3 terms, already in m³/s with sensitivity 1, so each
            // contribution equals its standard uncertainty.
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[11] + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[11];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[11] / Xvi[11]) + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[11];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[11] / Xvi[11]) * c_i[11]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[11] / Xvi[11]) * c_i[11], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(lin)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Linearity";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[12] + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[12];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[12] / Xvi[12]) + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[12];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[12] / Xvi[12]) * c_i[12]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[12] / Xvi[12]) * c_i[12], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(drift)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Drift";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[13] + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Rectangular";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[13];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[13] / Xvi[13]) + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[13];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[13] / Xvi[13]) * c_i[13]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[13] / Xvi[13]) * c_i[13], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(comp)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Computation";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[14] + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[14];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[14] / Xvi[14]) + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[14];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[14] / Xvi[14]) * c_i[14]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[14] / Xvi[14]) * c_i[14], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(rep)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Repeatability";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[15] + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[15];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[15] / Xvi[15]) + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[15];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[15] / Xvi[15]) * c_i[15]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[15] / Xvi[15]) * c_i[15], 2);

            itemRow = itemsTable0.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(inst)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Installation effects";
            itemRow[(int)InputTableColumn.OutputValueIndex] = ci[16] + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Rectangular";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = Xvi[16];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (ci[16] / Xvi[16]) + unitVolumePerTime;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = c_i[16];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = ((ci[16] / Xvi[16]) * c_i[16]) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            tempUncT0 += Math.Pow((ci[16] / Xvi[16]) * c_i[16], 2);

            // An empty spacer row separates the contributions from the total.
            itemRow = itemsTable0.NewRow();
            itemsTable0.Rows.Add(itemRow);

            itemRow = itemsTable0.NewRow();
            // The label sits in the sensitivity column and the root-sum-square in the contribution
            // column beside it. For example, contributions 0.03 and 0.04 give √(0.0009 + 0.0016) =
            // 0.05.
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = "√Σ(ci·ui)²";
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = Math.Sqrt(tempUncT0) + unitVolumePerTime;
            itemsTable0.Rows.Add(itemRow);
            #endregion

            #region table 1
            // Budget of the row-10 flow, with five rows in ti_u order.
            var uncT1 = 0.0;
            var itemsTable1 = CommonFunctions.CreateInputTableAndColumns();
            itemRow = itemsTable1.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(Gvol)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Gross volume flowrate";
            // The gross-volume term is the expanded value t1[0]. It is halved by its divisor of 2,
            // then multiplied by the sensitivity Rho_line / Rho_std.
            itemRow[(int)InputTableColumn.OutputValueIndex] = u_im[0];
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = c_im[0];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = u_im[0] / c_im[0];
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = i_m[0];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = (u_im[0] / c_im[0]) * i_m[0];
            itemsTable1.Rows.Add(itemRow);
            uncT1 += Math.Pow((u_im[0] / c_im[0]) * i_m[0], 2);

            itemRow = itemsTable1.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(Rho_line)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Line density";
            itemRow[(int)InputTableColumn.OutputValueIndex] = u_im[1] + unitDensity;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = c_im[1];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (u_im[1] / c_im[1]) + unitDensity;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = i_m[1];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = (u_im[1] / c_im[1]) * i_m[1];
            itemsTable1.Rows.Add(itemRow);
            uncT1 += Math.Pow((u_im[1] / c_im[1]) * i_m[1], 2);

            itemRow = itemsTable1.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(Rho_std)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Standard density";
            itemRow[(int)InputTableColumn.OutputValueIndex] = u_im[2] + unitDensity;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = c_im[2];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (u_im[2] / c_im[2]) + unitDensity;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = i_m[2];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = (u_im[2] / c_im[2]) * i_m[2];
            itemsTable1.Rows.Add(itemRow);
            uncT1 += Math.Pow((u_im[2] / c_im[2]) * i_m[2], 2);

            itemRow = itemsTable1.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(ADC)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "ADC";
            // The ADC and DAC entries are flow amounts in m³/s from the span calculation and are
            // shown without a suffix.
            itemRow[(int)InputTableColumn.OutputValueIndex] = u_im[3];
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = c_im[3];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = u_im[3] / c_im[3];
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = i_m[3];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = (u_im[3] / c_im[3]) * i_m[3];
            itemsTable1.Rows.Add(itemRow);
            uncT1 += Math.Pow((u_im[3] / c_im[3]) * i_m[3], 2);

            itemRow = itemsTable1.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(DAC)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "DAC";
            itemRow[(int)InputTableColumn.OutputValueIndex] = u_im[4];
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = c_im[4];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = u_im[4] / c_im[4];
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = i_m[4];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = (u_im[4] / c_im[4]) * i_m[4];
            itemsTable1.Rows.Add(itemRow);
            uncT1 += Math.Pow((u_im[4] / c_im[4]) * i_m[4], 2);

            itemRow = itemsTable1.NewRow();
            itemsTable1.Rows.Add(itemRow);

            itemRow = itemsTable1.NewRow();
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = "√Σ(ci·ui)²";
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = Math.Sqrt(uncT1) + unitVolumePerTime;
            itemsTable1.Rows.Add(itemRow);
            #endregion

            #region Table2
            // Budget of the row-11 flow, gross volume times line density, with two rows.
            var uncT2 = 0.0;
            var itemsTable2 = CommonFunctions.CreateInputTableAndColumns();
            itemRow = itemsTable2.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(Gvol)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Gross volume flowrate";
            itemRow[(int)InputTableColumn.OutputValueIndex] = u_is[0];
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = c_is[0];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = u_is[0] / c_is[0];
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = i_s[0];
            // Gives the same value as the bracketed form in the other rows, because / and * share
            // precedence and associate left to right.
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = u_is[0] / c_is[0] * i_s[0];
            itemsTable2.Rows.Add(itemRow);
            uncT2 += Math.Pow((u_is[0] / c_is[0]) * i_s[0], 2);

            itemRow = itemsTable2.NewRow();
            itemRow[(int)InputTableColumn.SymbolIndex] = "U(Rho_line)";
            itemRow[(int)InputTableColumn.VariableNameIndex] = "Line Density";
            itemRow[(int)InputTableColumn.OutputValueIndex] = u_is[1] + unitDensity;
            itemRow[(int)InputTableColumn.DistributionIndex] = "Normal";
            itemRow[(int)InputTableColumn.DistributionCoverageIndex] = c_is[1];
            itemRow[(int)InputTableColumn.StandardUncertaintyIndex] = (u_is[1] / c_is[1]) + unitDensity;
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = i_s[1];
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = (u_is[1] / c_is[1]) * i_s[1];
            itemsTable2.Rows.Add(itemRow);
            uncT2 += Math.Pow(u_is[1] / c_is[1] * i_s[1], 2);

            itemRow = itemsTable2.NewRow();
            itemsTable2.Rows.Add(itemRow);

            itemRow = itemsTable2.NewRow();
            itemRow[(int)InputTableColumn.DegreesOfFreedomIndex] = "√Σ(ci·ui)²";
            itemRow[(int)InputTableColumn.EffectiveDegreesOfFreedomIndex] = Math.Sqrt(uncT2) + unitVolumePerTime;
            itemsTable2.Rows.Add(itemRow);
            #endregion

            // Table order and names follow rows 9, 10 and 11 of BlockCalculations, matching the
            // Gvol, Svol and Mass outputs.
            InputTables = new System.Collections.Generic.List<UncertaintyTable>
                {
                    new UncertaintyTable {Name = "Gross Volume Flowrate", Table = itemsTable0},
                    new UncertaintyTable {Name = "Standard Volume Flowrate", Table = itemsTable1},
                    new UncertaintyTable {Name = "Mass Flowrate", Table = itemsTable2},
                };
        }

        /// <summary>
        /// Builds the one-table summary from the outputs that InitOutputs defines as lambdas over
        /// BlockCalculations. It uses nothing that UpdateInputTable sets.
        /// </summary>
        internal void UpdateOutputTable()
        {
            var unitVolumePerTime = " " + EnumHelper.GetDescription(VolumePerTimeUnits.m3pers);
            var unitStandardVolumePerTime = " " + EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);
            var unitMassPerTime = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);

            var resultsTable = CommonFunctions.CreateOutputTableAndColumns();
            var resultsRow = resultsTable.NewRow();
            resultsRow[(int)OutputTableColumn.SymbolIndex] = "U(Gvol)";
            resultsRow[(int)OutputTableColumn.VariableNameIndex] = "Gross volume flow rate";
            // Value, standard and expanded cells go through string.Format with a unit suffix, so
            // they hold text.
            resultsRow[(int)OutputTableColumn.OutputValueIndex] = string.Format("{0} {1}", GetOutput("Gvol").OutputUnit[VolumePerTimeUnits.m3pers], unitVolumePerTime);
            resultsRow[(int)OutputTableColumn.StandardUncertaintyIndex] = string.Format("{0} {1}", GetOutput("Gvol_u_abs").OutputUnit[VolumePerTimeUnits.m3pers], unitVolumePerTime);
            resultsRow[(int)OutputTableColumn.DistributionIndex] = "Normal";
            // Coverage 2 is a literal here. It matches the factor passed to Fun_Comb_Unc in
            // BlockCalculations and must change along with it.
            resultsRow[(int)OutputTableColumn.DistributionCoverageIndex] = 2;
            resultsRow[(int)OutputTableColumn.ExpandedUncertaintyIndex] = string.Format("{0} {1}", GetOutput("Gvol_U_abs").OutputUnit[VolumePerTimeUnits.m3pers], unitVolumePerTime);
            // ToString uses the current culture, so the decimal separator follows the machine's
            // settings.
            resultsRow[(int)OutputTableColumn.PercentageUncertaintyIndex] = GetOutput("Gvol_U_rel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            resultsTable.Rows.Add(resultsRow);

            resultsRow = resultsTable.NewRow();
            resultsRow[(int)OutputTableColumn.SymbolIndex] = "U(Svol)";
            resultsRow[(int)OutputTableColumn.VariableNameIndex] = "Standard Volume Flowrate";
            resultsRow[(int)OutputTableColumn.OutputValueIndex] = string.Format("{0} {1}", GetOutput("Svol").OutputUnit[VolumePerTimeUnits.m3pers], unitStandardVolumePerTime);
            resultsRow[(int)OutputTableColumn.StandardUncertaintyIndex] = string.Format("{0} {1}", GetOutput("Svol_u_abs").OutputUnit[VolumePerTimeUnits.m3pers], unitStandardVolumePerTime);
            resultsRow[(int)OutputTableColumn.DistributionIndex] = "Normal";
            resultsRow[(int)OutputTableColumn.DistributionCoverageIndex] = 2;
            resultsRow[(int)OutputTableColumn.ExpandedUncertaintyIndex] = string.Format("{0} {1}", GetOutput("Svol_U_abs").OutputUnit[VolumePerTimeUnits.m3pers], unitStandardVolumePerTime);
            resultsRow[(int)OutputTableColumn.PercentageUncertaintyIndex] = GetOutput("Svol_U_rel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            resultsTable.Rows.Add(resultsRow);

            resultsRow = resultsTable.NewRow();
            resultsRow[(int)OutputTableColumn.SymbolIndex] = "U(Mass)";
            resultsRow[(int)OutputTableColumn.VariableNameIndex] = "Mass Flowrate";
            resultsRow[(int)OutputTableColumn.OutputValueIndex] = string.Format("{0} {1}", GetOutput("Mass").OutputUnit[MassPerTimeUnits.KgPerhr], unitMassPerTime);
            resultsRow[(int)OutputTableColumn.StandardUncertaintyIndex] = string.Format("{0} {1}", GetOutput("Mass_u_abs").OutputUnit[MassPerTimeUnits.KgPerhr], unitMassPerTime);
            resultsRow[(int)OutputTableColumn.DistributionIndex] = "Normal";
            resultsRow[(int)OutputTableColumn.DistributionCoverageIndex] = 2;
            resultsRow[(int)OutputTableColumn.ExpandedUncertaintyIndex] = string.Format("{0} {1}", GetOutput("Mass_U_abs").OutputUnit[MassPerTimeUnits.KgPerhr], unitMassPerTime);
            resultsRow[(int)OutputTableColumn.PercentageUncertaintyIndex] = GetOutput("Mass_U_rel").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            resultsTable.Rows.Add(resultsRow);

            // The table is filled completely before assignment, so OutputTable is replaced in a
            // single step.
            OutputTable = resultsTable;
        }

        /// <summary>
        /// Function to calculate the gross volume
        /// </summary>
        /// <param name="inputs">The combined array to calculate with</param>
        /// <returns>Gross Volume</returns>
        private static double Gross_vol(double[] inputs)
        {
            // These indices fix the order every caller must use when building the array; cell1 and
            // ri in BlockCalculations follow it, and Fun_sens_Gvol perturbs by the same positions.
            var TC = inputs[0];
            var T = inputs[1];
            var Tcal = inputs[2];
            var E = inputs[3];
            var Dex = inputs[4];
            var Din = inputs[5];
            var P = inputs[6];
            var Pcal = inputs[7];
            var Rep = inputs[8];
            var V = inputs[9];
            var MF = inputs[10];

            // Both correction factors come from C125 and multiply the flow. Rep, which is Arep, is
            // the last argument to Calc_Cpsm.
            var Ctsm = C125.Calc_Ctsm(Tcal, TC, T);
            var Cpsm = C125.Calc_Cpsm(E, Dex, Din, P, Pcal, Rep);
            // Bore area π·Din²/4 times velocity, times the two factors and MF. With Din = 0.39 m
            // the area is π × 0.1521 / 4 ≈ 0.1195 m², and at 35 m/s the product before the factors
            // is ≈ 4.18 m³/s.
            var Gvol = (Math.PI * Math.Pow(Din, 2) / 4) * V * Ctsm * Cpsm * MF;
            return Gvol;
        }

        /// <summary>
        /// Function to calculate the (linear interpolation) m-factor
        /// </summary>
        /// <param name="velocity">velocity look-up values</param>
        /// <param name="m_Factor">m_Factor table values</param>
        /// <param name="v">velocity value where the interpolation will be done</param>
        /// <returns>m-factor</returns>
        private static double MF_lin(double[] velocity, double[] m_Factor, double v)
        {
            // Clamps outside the table and interpolates inside it. It reads velocity[0] first, so
            // it needs at least one velocity entry. The velocities must be ascending, and m_Factor
            // must be at least as long as velocity. If no interval matches, as with a NaN v or
            // unordered breakpoints, mf stays NaN.
            var np = velocity.Length;
            double mf = double.NaN;
            if (v < velocity[0])
            {
                mf = m_Factor[0];
            }
            else if (v > velocity[np - 1])
            {
                mf = m_Factor[np - 1];
            }
            else
            {
                // The first interval whose ends bracket v is used. A v equal to an interior
                // breakpoint matches the interval ending there, which gives the same value as the
                // next interval would.
                for (int i = 1; i < np; i++)
                {
                    if (v >= velocity[i - 1] && v <= velocity[i])
                    {
                        var j = i;
                        var k = i - 1;

                        // Straight-line interpolation. Example: velocities {1, 5}, factors {1.002,
                        // 0.998} and v = 3 give 2 × (−0.004 / 4) + 1.002 = 1.000.
                        mf = ((v - velocity[k]) * ((m_Factor[j] - m_Factor[k]) / (velocity[j] - velocity[k]))) + m_Factor[k];
                        break;
                    }
                }
            }

            return mf;
        }

        /// <summary>
        /// Function to calculate the sensitivity coefficients
        /// </summary>
        /// <param name="inputs">input values for the equation</param>
        /// <param name="unc">uncertainty values</param>
        /// <param name="pd_div">partial derivative values</param>
        /// <returns>
        /// An array containing the output values and the sensitivity coefficients
        /// </returns>
        private static double[][] Fun_sens_Gvol(double[] inputs, double[] unc, double[] pd_div)
        {
            /* sens_coef = (f(x+x)-f(x-x))/(2*x) */
            var np = inputs.Length - 1;
            // input is the same array object as inputs, not a copy, so the perturbations below
            // change the caller's array, which is cell1 in BlockCalculations.
            var input = inputs;
            var uncs = unc;
            // Per-index working arrays: pd is the step, Cp and oVi are the raised and lowered
            // values, and iVal and oV are the flows at the lowered and raised points.
            var pd = new double[inputs.Length];
            var Cp = new double[inputs.Length];
            var oVi = new double[inputs.Length];
            var iVal = new double[inputs.Length];
            var oV = new double[inputs.Length];
            var sens_coef = new double[inputs.Length];

            for (int i = 0; i <= np; i++)
            {
                // The step is one standard uncertainty. For velocity, 0.7 m/s over divisor 2 gives
                // 0.35 m/s, so Gross_vol is evaluated at 34.65 and 35.35.
                pd[i] = uncs[i] / pd_div[i];
                Cp[i] = input[i] + pd[i];
                oVi[i] = input[i] - pd[i];
                // Only index i moves while the others keep their central values, so the difference
                // isolates that one input.
                input[i] = oVi[i];
                iVal[i] = BL208.Gross_vol(input);
                input[i] = Cp[i];
                oV[i] = BL208.Gross_vol(input);
                // A zero uncertainty gives a zero step, and this guard sets the coefficient to 0
                // instead of computing 0 / 0. That happens for Arep, and for MF when the lookup is
                // off.
                if (uncs[i] != 0)
                {
                    // Central difference. Gross_vol is linear in V, so for velocity the result is
                    // GvolT / v; with GvolT = 4.18 m³/s, 4.18 / 35 ≈ 0.119 m².
                    sens_coef[i] = (oV[i] - iVal[i]) / (2 * pd[i]);
                }
                else
                {
                    sens_coef[i] = 0;
                }

                // Brings the entry back to its central value by subtracting the step from the
                // raised value, which is exact only up to floating-point rounding.
                input[i] = input[i] - pd[i];
            }

            // Callers use only element [0]. inputs and input are the same array, returned twice.
            return new double[][]
            {
                sens_coef, iVal, oV, pd, inputs, unc, input, Cp, oVi
            };
        }

        /// <summary>
        /// Returns the velocity accuracy in percent for the chosen range and path count. At or
        /// above 0.3 m/s it is a flat 2.0 for one path and 1.4 for two, in either range. Below 0.3
        /// m/s it is a fixed speed divided by v, times 100.
        /// </summary>
        private static double U_Accuracy(double v, bool rangeOptionStandardSelected, bool pathOptionOneSelected)
        {
            double model;

            if (rangeOptionStandardSelected)
            {
                if (pathOptionOneSelected)
                {
                    if (v >= 0.3)
                    {
                        model = 2.0;
                    }
                    else
                    {
                        // Example: v = 0.1 m/s gives 0.004 / 0.1 × 100 = 4.0 %. At v = 0, the
                        // double division yields positive infinity.
                        model = (0.004 / v) * 100;
                    }
                }
                else
                {
                    if (v >= 0.3)
                    {
                        model = 1.4;
                    }
                    else
                    {
                        // Two paths in the standard range use 0.003 / v, so 0.2 m/s gives 1.5 %.
                        model = (0.003 / v) * 100;
                    }
                }
            }
            else
            {
                if (pathOptionOneSelected)
                {
                    if (v >= 0.3)
                    {
                        model = 2.0;
                    }
                    else
                    {
                        // The extended range with one path uses 0.006 / v, so 0.2 m/s gives 3.0 %.
                        model = (0.006 / v) * 100;
                    }
                }
                else
                {
                    if (v >= 0.3)
                    {
                        model = 1.4;
                    }
                    else
                    {
                        // The extended range with two paths uses 0.004 / v, so 0.2 m/s gives 2.0
                        // %.
                        model = (0.004 / v) * 100;
                    }
                }
            }

            // BlockCalculations divides this percentage by 100 before use.
            return model;
        }
    }
}
