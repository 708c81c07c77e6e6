/*
 * Estimates LNG density for a ten‑component mixture at a cryogenic temperature, using tabulated
 * molar masses, molar volumes and two correction factors. The base class is given percent
 * compositions, a Celsius temperature, constants and intermediates, each bound to a delegate in
 * this class. Data flows from the inputs to a composition total, then to mole fractions, then to a
 * mole‑weighted molar mass and molar volume. The molar mass and temperature select the k1 and k2
 * factors, which combine with the methane and nitrogen fractions into Vc. The output is density =
 * molar mass / (molar volume − Vc). The calculators read one another only through the shared
 * Output fields, so each one needs the intermediates it reads to be defined.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
# line hidden
    /// <summary>
    /// The calculation definition. The Init* overrides register its inputs, constants,
    /// intermediates and output. The private calculators read values through the Input and Output
    /// fields, and the static helpers hold the table lookups and interpolation, so they can also be
    /// called on their own.
    /// </summary>
    public class C183 : Mitevik.Pelrevo.Calculation.Calculation
    {
        //Metadata
        public const string CalcTitle = "ISO 6578:1991 - Klosek-McKinley LNG Density";
        public const string CalcCRef = "C183";
        public const string CalcFRef = "F054";
        public const string CalcKRef = "K187";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "22/04/2013";

        /// <summary>
        /// Each of the four getters calls Support.GetResourceDataTable whenever it is read. K1 and
        /// K2 are grids of factors by molar weight and temperature, MolVol holds molar volumes by
        /// component ID and temperature, and MolWt maps component names to molar mass and component
        /// ID.
        /// </summary>
        public static DataTable GetC183ResourceDataTableK1
        {
            get { return Support.GetResourceDataTable("C183_k1"); }
        }

        public static DataTable GetC183ResourceDataTableK2
        {
            get { return Support.GetResourceDataTable("C183_k2"); }
        }

        public static DataTable GetC183ResourceDataTableMolVol
        {
            get { return Support.GetResourceDataTable("C183_MolVol"); }
        }

        public static DataTable GetC183ResourceDataTableMolWt
        {
            get { return Support.GetResourceDataTable("C183_MolWt"); }
        }

#line default
        
#line hidden
        /// <summary>
        /// Aggregate checks on grouped components. Butanes are summed into A and pentanes plus
        /// hexane into B, and each has its own valid range.
        /// </summary>
        private Output aggregateLimitAIntermediate;
        
        private Output aggregateLimitBIntermediate;
        
        /// <summary>
        /// The temperature input drives every molar‑volume lookup and both k‑factor lookups.
        /// </summary>
        private Input temperatureInput;
        
        private Input compositionMethaneInput;
        
        private Input compositionEthaneInput;
        
        private Input compositionPropaneInput;
        
        private Input compositionNButaneInput;
        
        private Input compositionIsoButaneInput;
        
        private Input compositionNPentaneInput;
        
        private Input compositionIsoPentaneInput;
        
        private Input compositionHexaneInput;
        
        private Input compositionNitrogenInput;
        
        private Input compositionOxygenInput;
        
        /// <summary>
        /// Molar mass constants, one per component, each backed by a GetMolarMass* delegate.
        /// </summary>
        private Output molarMassCH4MConstant;
        
        private Output molarMassC2H6MConstant;
        
        private Output molarMassC3H8MConstant;
        
        private Output molarMassNC4H10MConstant;
        
        private Output molarMassIC4H10MConstant;
        
        private Output molarMassNC5H12MConstant;
        
        private Output molarMassIC5H12MConstant;
        
        private Output molarMassNC6H14MConstant;
        
        private Output molarMassN2MConstant;
        
        private Output molarMassO2MConstant;
        
        /// <summary>
        /// A molar volume and a mole fraction for each component. MolVol and MolWt multiply them
        /// pairwise, so every component needs both members of its pair.
        /// </summary>
        private Output molarVolumeCH4VIntermediate;
        
        private Output moleFractionCH4XIntermediate;
        
        private Output molarVolumeC2H6VIntermediate;
        
        private Output moleFractionC2H6XIntermediate;
        
        private Output molarVolumeC3H8VIntermediate;
        
        private Output moleFractionC3H8XIntermediate;
        
        private Output molarVolumeNC4H10VIntermediate;
        
        private Output moleFractionNc4H10XIntermediate;
        
        private Output molarVolumeIC4H10VIntermediate;
        
        private Output moleFractionIc4H10XIntermediate;
        
        private Output molarVolumeNC5H12VIntermediate;
        
        private Output moleFractionNC5H12xIntermediate;
        
        private Output molarVolumeIC5H12VIntermediate;
        
        private Output moleFractionIC5H12xIntermediate;
        
        private Output molarVolumeNC6H14VIntermediate;
        
        private Output moleFractionNC6H14xIntermediate;
        
        private Output molarVolumeN2VIntermediate;
        
        private Output moleFractionN2XIntermediate;
        
        private Output molarVolumeO2VIntermediate;
        
        private Output moleFractionO2XIntermediate;
        
        /// <summary>
        /// Sum of all ten composition inputs. Every mole‑fraction calculator divides by it, so the
        /// fractions are normalised even when the inputs do not add up to exactly 100.
        /// </summary>
        private Output sumIntermediate;
        
        /// <summary>
        /// Mole‑weighted averages of molar mass and molar volume. These are the numerator and base
        /// volume of the density.
        /// </summary>
        private Output averagesMolWtIntermediate;
        
        private Output averagesMolVolIntermediate;
        
        /// <summary>
        /// The k1 and k2 factors are found from the average molar mass and the temperature. They
        /// set the size of the Vc correction.
        /// </summary>
        private Output thek1Intermediate;
        
        private Output thek2Intermediate;
        
        /// <summary>
        /// Vc is subtracted from the average molar volume before dividing.
        /// </summary>
        private Output vcIntermediate;
        
        /// <summary>
        /// The fallback row in the k tables, used by GetFactorK when no row has a molar weight at
        /// or above the requested one.
        /// </summary>
        private const int MaximumRowIndexFactorK = 15;
        
        public C183()
        {
            this.Title = CalcTitle;
            this.CRef = CalcCRef;
            this.FRef = CalcFRef;
            this.KRef = CalcKRef;
            this.Revision = CalcRevision;
            // The en-GB culture makes the metadata string parse day first.
            this.LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
        }
        
        protected override void InitOptionGroups()
        {
        }
        
        protected override void InitInputs()
        {
            // The default of −163.5 °C lies inside the allowed range of −180 to −140 °C set below.
            // That range matches the 5‑degree temperature grid spanned by the k‑factor and
            // molar‑volume tables.
            this.temperatureInput = base.AddInput("Temperature", -163.5, true, new UTTemperature(), TemperatureUnits.Celcius);
            this.compositionMethaneInput = base.AddInput("Composition (%)", "Methane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            // Per‑component limits. Methane must be 80–100 %, ethane 0–20 % and propane 0–15 %.
            this.compositionMethaneInput.ValidRange = new Range(FactorUnits.PerCent, 80, 100, true);
            this.compositionEthaneInput = base.AddInput("Composition (%)", "Ethane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            this.compositionEthaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 20, true);
            this.compositionPropaneInput = base.AddInput("Composition (%)", "Propane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            this.compositionPropaneInput.ValidRange = new Range(FactorUnits.PerCent, 0, 15, true);
            this.compositionNButaneInput = base.AddInput("Composition (%)", "n-Butane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            // Butanes and pentanes get a warning method instead of a fixed range, because their
            // limits apply to the sum of isomers and not to one input.
            this.compositionNButaneInput.WarningMethod = ButaneWarning;
            this.compositionIsoButaneInput = base.AddInput("Composition (%)", "iso-Butane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            this.compositionNPentaneInput = base.AddInput("Composition (%)", "n-Pentane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            this.compositionNPentaneInput.WarningMethod = PentaneWarning;
            this.compositionIsoPentaneInput = base.AddInput("Composition (%)", "iso-Pentane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            this.compositionHexaneInput = base.AddInput("Composition (%)", "Hexane", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            this.compositionNitrogenInput = base.AddInput("Composition (%)", "Nitrogen", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            this.compositionOxygenInput = base.AddInput("Composition (%)", "Oxygen", 0.0, true, new UTFactor(), FactorUnits.PerCent);
            // The temperature range is set here, after all inputs are created. The ranges for
            // nitrogen and oxygen are also set here.
            this.temperatureInput.ValidRange = new Range(TemperatureUnits.Celcius, -180, -140, true);
            this.compositionNitrogenInput.ValidRange = new Range(FactorUnits.PerCent, 0, 5, true);
            // The oxygen range is in PPM even though the input is in percent. 1000 ppm equals 0.1
            // %.
            this.compositionOxygenInput.ValidRange = new Range(FactorUnits.PPM, 0, 1000, true);
        }
        
        /// <summary>
        /// Warns when n‑butane plus iso‑butane is over 5 %. For example, 3 % + 2.5 % = 5.5 %
        /// returns "Out of range", while exactly 5 % returns an empty string, meaning no warning.
        /// </summary>
        private string ButaneWarning()
        {
            double nButane = (compositionNButaneInput.InputUnit)[FactorUnits.PerCent];
            double isoButane = (compositionIsoButaneInput.InputUnit)[FactorUnits.PerCent];
            if (((nButane + isoButane) > 5))
            {
                return "Out of range";
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Warns when n‑pentane, iso‑pentane and hexane together are over 1 %. For example, 0.4 +
        /// 0.4 + 0.3 = 1.1 % gives a warning.
        /// </summary>
        private string PentaneWarning()
        {
            double nPentane = (compositionNPentaneInput.InputUnit)[FactorUnits.PerCent];
            double isoPentane = (compositionIsoPentaneInput.InputUnit)[FactorUnits.PerCent];
            double hexane = (compositionHexaneInput.InputUnit)[FactorUnits.PerCent];
            if ((((nPentane + isoPentane) + hexane) > 1))
            {
                return "Out of range";
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Registers one molar‑mass constant per component in kg/kmol. Each delegate reads the
        /// MolWt resource table through GetMolarMass.
        /// </summary>
        protected override void InitConstants()
        {
            this.molarMassCH4MConstant = base.AddConstant("Molar mass", "Methane", new Func<double>(GetMolarMassCH4), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            this.molarMassC2H6MConstant = base.AddConstant("Molar mass", "Ethane", new Func<double>(GetMolarMassC2H6), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            this.molarMassC3H8MConstant = base.AddConstant("Molar mass", "Propane", new Func<double>(GetMolarMassC3H8), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            this.molarMassNC4H10MConstant = base.AddConstant("Molar mass", "n-Butane", new Func<double>(GetMolarMassC4H10), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            this.molarMassIC4H10MConstant = base.AddConstant("Molar mass", "iso-Butane", new Func<double>(GetMolarMassC4H10Iso), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            this.molarMassNC5H12MConstant = base.AddConstant("Molar mass", "n-Pentane", new Func<double>(GetMolarMassC5H12), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            this.molarMassIC5H12MConstant = base.AddConstant("Molar mass", "iso-Pentane", new Func<double>(GetMolarMassC5H12Iso), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            this.molarMassNC6H14MConstant = base.AddConstant("Molar mass", "Hexane", new Func<double>(GetMolarMassC6H14), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            this.molarMassN2MConstant = base.AddConstant("Molar mass", "Nitrogen", new Func<double>(GetMolarMassN2), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            this.molarMassO2MConstant = base.AddConstant("Molar mass", "Oxygen", new Func<double>(GetMolarMassO2), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
        }
        
        protected override void InitIntermediates()
        {
            // The composition total is given a lower bound of 0 and no upper value.
            this.sumIntermediate = base.AddIntermediate("Composition Total", new Func<double>(this.Sum), true, new UTFactor(), FactorUnits.PerCent);
            this.sumIntermediate.ValidRange = new Range(FactorUnits.PerCent, 0, null);
            // k1, k2 and Vc are dimensionless scalars. Their delegates need the average molar mass
            // and the mole fractions.
            this.thek1Intermediate = base.AddIntermediate("k1", new Func<double>(this.K1), true, new UTScalar(), ScalarUnits.Scalar);
            this.thek2Intermediate = base.AddIntermediate("k2", new Func<double>(this.K2), true, new UTScalar(), ScalarUnits.Scalar);
            this.vcIntermediate = base.AddIntermediate("Vc", new Func<double>(this.Vc), true, new UTScalar(), ScalarUnits.Scalar);
            // The molar‑volume intermediates are registered under names ending in "MV". Their Name
            // is then reassigned to the plain component name below.
            this.molarVolumeCH4VIntermediate = base.AddIntermediate("Molar Volume", "MethaneMV", new Func<double>(this.CH4V), true, new UTVolume(), VolumeUnits.m3);
            this.molarVolumeC2H6VIntermediate = base.AddIntermediate("Molar Volume", "EthaneMV", new Func<double>(this.C2H6V), true, new UTVolume(), VolumeUnits.m3);
            this.molarVolumeC3H8VIntermediate = base.AddIntermediate("Molar Volume", "PropaneMV", new Func<double>(this.C3H8V), true, new UTVolume(), VolumeUnits.m3);
            this.molarVolumeNC4H10VIntermediate = base.AddIntermediate("Molar Volume", "n-ButaneMV", new Func<double>(this.NC4H10V), true, new UTVolume(), VolumeUnits.m3);
            this.molarVolumeIC4H10VIntermediate = base.AddIntermediate("Molar Volume", "iso-ButaneMV", new Func<double>(this.IC4H10V), true, new UTVolume(), VolumeUnits.m3);
            this.molarVolumeNC5H12VIntermediate = base.AddIntermediate("Molar Volume", "n-PentaneMV", new Func<double>(this.NC5H12V), true, new UTVolume(), VolumeUnits.m3);
            this.molarVolumeIC5H12VIntermediate = base.AddIntermediate("Molar Volume", "iso-PentaneMV", new Func<double>(this.IC5H12V), true, new UTVolume(), VolumeUnits.m3);
            this.molarVolumeNC6H14VIntermediate = base.AddIntermediate("Molar Volume", "HexaneMV", new Func<double>(this.NC6H14V), true, new UTVolume(), VolumeUnits.m3);
            this.molarVolumeN2VIntermediate = base.AddIntermediate("Molar Volume", "NitrogenMV", new Func<double>(this.N2V), true, new UTVolume(), VolumeUnits.m3);
            this.molarVolumeO2VIntermediate = base.AddIntermediate("Molar Volume", "OxygenMV", new Func<double>(this.O2V), true, new UTVolume(), VolumeUnits.m3);
            this.molarVolumeCH4VIntermediate.Name = "Methane";
            this.molarVolumeC2H6VIntermediate.Name = "Ethane";
            this.molarVolumeC3H8VIntermediate.Name = "Propane";
            this.molarVolumeNC4H10VIntermediate.Name = "n-Butane";
            this.molarVolumeIC4H10VIntermediate.Name = "iso-Butane";
            this.molarVolumeNC5H12VIntermediate.Name = "n-Pentane";
            this.molarVolumeIC5H12VIntermediate.Name = "iso-Pentane";
            this.molarVolumeNC6H14VIntermediate.Name = "Hexane";
            this.molarVolumeN2VIntermediate.Name = "Nitrogen";
            this.molarVolumeO2VIntermediate.Name = "Oxygen";
            // These mirror ButaneWarning and PentaneWarning as intermediates with ranges of 0–5 %
            // and 0–1 %, so the grouped sums are also reported.
            this.aggregateLimitAIntermediate = base.AddIntermediate("Aggregate Limit", "Sum Butanes", new Func<double>(this.SumC4), true, new UTFactor(), FactorUnits.PerCent);
            this.aggregateLimitBIntermediate = base.AddIntermediate("Aggregate Limit", "Sum Propane/Hexane", new Func<double>(this.SumC56), true, new UTFactor(), FactorUnits.PerCent);
            this.aggregateLimitAIntermediate.ValidRange = new Range(FactorUnits.PerCent, 0, 5);
            this.aggregateLimitBIntermediate.ValidRange = new Range(FactorUnits.PerCent, 0, 1);
            // Each mole fraction is a composition input divided by the composition total.
            this.moleFractionCH4XIntermediate = base.AddIntermediate("Mole Fraction", "Methane", new Func<double>(this.CH4X), true, new UTMole(), MoleUnits.Mole);
            this.moleFractionC2H6XIntermediate = base.AddIntermediate("Mole Fraction", "Ethane", new Func<double>(this.C2H6X), true, new UTMole(), MoleUnits.Mole);
            this.moleFractionC3H8XIntermediate = base.AddIntermediate("Mole Fraction", "Propane", new Func<double>(this.C3H8X), true, new UTMole(), MoleUnits.Mole);
            this.moleFractionNc4H10XIntermediate = base.AddIntermediate("Mole Fraction", "n-Butane", new Func<double>(this.NC4H10x), true, new UTMole(), MoleUnits.Mole);
            this.moleFractionIc4H10XIntermediate = base.AddIntermediate("Mole Fraction", "iso-Butane", new Func<double>(this.IC4H10x), true, new UTMole(), MoleUnits.Mole);
            this.moleFractionNC5H12xIntermediate = base.AddIntermediate("Mole Fraction", "n-Pentane", new Func<double>(this.NC5H12x), true, new UTMole(), MoleUnits.Mole);
            this.moleFractionIC5H12xIntermediate = base.AddIntermediate("Mole Fraction", "iso-Pentane", new Func<double>(this.IC5H12x), true, new UTMole(), MoleUnits.Mole);
            this.moleFractionNC6H14xIntermediate = base.AddIntermediate("Mole Fraction", "Hexane", new Func<double>(this.Nc6H14X), true, new UTMole(), MoleUnits.Mole);
            this.moleFractionN2XIntermediate = base.AddIntermediate("Mole Fraction", "Nitrogen", new Func<double>(this.N2X), true, new UTMole(), MoleUnits.Mole);
            this.moleFractionO2XIntermediate = base.AddIntermediate("Mole Fraction", "Oxygen", new Func<double>(this.O2X), true, new UTMole(), MoleUnits.Mole);
            // The average molar mass is limited to 0–20 kg/kmol.
            this.averagesMolWtIntermediate = base.AddIntermediate("Averages", "Average Molar Mass", new Func<double>(this.MolWt), true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            this.averagesMolWtIntermediate.ValidRange = new Range(MassPerMoleUnits.KgPerKMole, 0, 20);
            // The average molar volume is the mole‑weighted sum of the component molar volumes,
            // from MolVol.
            this.averagesMolVolIntermediate = base.AddIntermediate("Averages", "Average Molar Volume", new Func<double>(this.MolVol), true, new UTMole(), MoleUnits.Mole);
        }
        
        protected override void InitOutputs()
        {
            // The single output, density in kg/m³, is computed by Rhot from the two averages and
            // Vc.
            this.AddOutput("LNG Density", new Func<double>(this.Rhot), true, new UTDensity(), DensityUnits.Kgperm3);
        }
        
        protected override void InitActivations()
        {
        }
        
        /// <summary>
        /// Interpolates a k factor in two steps. It first finds the two table rows whose MW
        /// brackets molecularWeight and interpolates each row across temperature. It then
        /// interpolates between those two results by molecular weight and scales by 0.001. For
        /// example, with rows at MW 17 and 18 and an input of 17.3 at −163.5 °C, each row is first
        /// interpolated between its −165 and −160 columns, and the result is taken 30 % of the way
        /// from the MW‑17 value to the MW‑18 value.
        /// </summary>
        public static double GetFactorK(double molecularWeight, double temperatureCelcius, DataTable table)
        {
            int rowIndex = 0;
            int foundIndex = 0;
            double upperWeight = 0.0;
            double lowerWeight = 0.0;
            // The scan starts at row 1, so row 0 can only serve as a lower neighbour. Rows with a
            // null MW or RowIndex are skipped, and the first row with MW at or above the target
            // ends the scan.
            for (int i = 1; (i < table.Rows.Count); i++)
            {
                object weightValue = table.Rows[i][("MW")];
                object rowIndexValue = table.Rows[i][("RowIndex")];
                if (((weightValue.GetType() != typeof(DBNull)) 
                            && (rowIndexValue.GetType() != typeof(DBNull))))
                {
                    double weight = double.Parse(((string)(weightValue)), System.Globalization.CultureInfo.InvariantCulture);
                    if ((weight >= molecularWeight))
                    {
                        upperWeight = weight;
                        // The upper row position comes from the row's RowIndex column and not from
                        // i. The table's RowIndex values must therefore match actual row
                        // positions.
                        rowIndex = int.Parse(((string)(rowIndexValue)), System.Globalization.CultureInfo.InvariantCulture);
                        foundIndex = i;
                        break;
                    }
                }
            }
            // If nothing matched, foundIndex is still 0. Row MaximumRowIndexFactorK is then used
            // as the upper row, and its MW is the upper weight.
            if ((foundIndex == 0))
            {
                rowIndex = MaximumRowIndexFactorK;
                object maximumWeightValue = table.Rows[rowIndex][("MW")];
                if ((maximumWeightValue.GetType() != typeof(DBNull)))
                {
                    upperWeight = double.Parse(((string)(maximumWeightValue)), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            // The lower neighbour is always the row just before the upper row. If its MW cell is
            // null, lowerWeight stays at 0.0.
            int lowerRowIndex = (rowIndex - 1);
            object lowerWeightValue = table.Rows[lowerRowIndex][("MW")];
            if ((lowerWeightValue.GetType() != typeof(DBNull)))
            {
                lowerWeight = double.Parse(((string)(lowerWeightValue)), System.Globalization.CultureInfo.InvariantCulture);
            }
            DataRow upperRow = table.Rows[rowIndex];
            DataRow lowerRow = table.Rows[lowerRowIndex];
            List<double> temperatures = new List<double>();
            List<double> upperFactors = new List<double>();
            List<double> lowerFactors = new List<double>();
            // Walks −180 to −140 °C in steps of 5, which gives nine values. The switch maps each
            // value to columns T1 to T9, so column is always set.
            for (int j = -180; (j <= -140); j = (j + 5))
            {
                string column = string.Empty;
                switch (j)
                {
                    case -180:
                        {
                            column = "T1";
                            break;
                        }
                    case -175:
                        {
                            column = "T2";
                            break;
                        }
                    case -170:
                        {
                            column = "T3";
                            break;
                        }
                    case -165:
                        {
                            column = "T4";
                            break;
                        }
                    case -160:
                        {
                            column = "T5";
                            break;
                        }
                    case -155:
                        {
                            column = "T6";
                            break;
                        }
                    case -150:
                        {
                            column = "T7";
                            break;
                        }
                    case -145:
                        {
                            column = "T8";
                            break;
                        }
                    case -140:
                        {
                            column = "T9";
                            break;
                        }
                }
                object upperValue = upperRow[column];
                object lowerValue = lowerRow[column];
                // A temperature is kept only when both rows have a value for it. Both factor lists
                // therefore stay aligned with the temperature list.
                if (((upperValue.GetType() != typeof(DBNull)) 
                            && (lowerValue.GetType() != typeof(DBNull))))
                {
                    double upperFactor = double.Parse(((string)(upperValue)), System.Globalization.CultureInfo.InvariantCulture);
                    double lowerFactor = double.Parse(((string)(lowerValue)), System.Globalization.CultureInfo.InvariantCulture);
                    temperatures.Add(j);
                    upperFactors.Add(upperFactor);
                    lowerFactors.Add(lowerFactor);
                }
            }
            // Each bracketing row is interpolated at the requested temperature, which gives one
            // factor per molar weight.
            double upperInterpolated = TransducerInterpolation.LinearInterpolation(temperatures, upperFactors, temperatureCelcius);
            double lowerInterpolated = TransducerInterpolation.LinearInterpolation(temperatures, lowerFactors, temperatureCelcius);
            // The temperature list is reused to hold the two bracketing weights. The final
            // interpolation runs over molar weight, not temperature.
            temperatures = new List<double>();
            List<double> factors = new List<double>();
            temperatures.Add(lowerWeight);
            factors.Add(lowerInterpolated);
            temperatures.Add(upperWeight);
            factors.Add(upperInterpolated);
            // The interpolated table value is multiplied by 0.001 before it is returned.
            return (0.001 * TransducerInterpolation.LinearInterpolation(temperatures, factors, molecularWeight));
        }
        
        /// <summary>
        /// k1 uses the K1 grid. The lookup logic is shared with k2 through GetFactorK.
        /// </summary>
        public static double GetFactorK1(double molecularWeight, double temperatureCelcius)
        {
            DataTable table = C183.GetC183ResourceDataTableK1;
            return GetFactorK(molecularWeight, temperatureCelcius, table);
        }
        
        /// <summary>
        /// k2 uses the K2 grid, with the same bracketing and interpolation as k1.
        /// </summary>
        public static double GetFactorK2(double molecularWeight, double temperatureCelcius)
        {
            DataTable table = C183.GetC183ResourceDataTableK2;
            return GetFactorK(molecularWeight, temperatureCelcius, table);
        }
        
        /// <summary>
        /// Finds the first MolWt row whose Component equals the given name. The name is placed
        /// inside single quotes in the filter. A missing row or a null MolWt leaves molarMass at
        /// 0.0, so the result is then 0.
        /// </summary>
        public static double GetMolarMass(string component)
        {
            DataTable table = C183.GetC183ResourceDataTableMolWt;
            string filterExpression = ("Component=\'" + (component + "\'"));
            DataRow[] rows = table.Select(filterExpression);
            double molarMass = 0.0;
            if ((rows.Length != 0))
            {
                object value = rows[0]["MolWt"];
                if ((value.GetType() != typeof(DBNull)))
                {
                    molarMass = double.Parse(((string)(value)), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            // The tabulated value is divided by 1000 before it is returned. The constants
            // registered with these delegates are declared in kg/kmol.
            return (molarMass 
                        / 1000);
        }
        
        /// <summary>
        /// Each wrapper fixes the component key used in the MolWt table, for example "C2H6" for
        /// ethane and "nC4H10" for n‑butane.
        /// </summary>
        public static double GetMolarMassC2H6()
        {
            return GetMolarMass("C2H6");
        }
        
        public static double GetMolarMassC3H8()
        {
            return GetMolarMass("C3H8");
        }
        
        public static double GetMolarMassC4H10()
        {
            return GetMolarMass("nC4H10");
        }
        
        public static double GetMolarMassC4H10Iso()
        {
            return GetMolarMass("iC4H10");
        }
        
        public static double GetMolarMassC5H12()
        {
            return GetMolarMass("nC5H12");
        }
        
        public static double GetMolarMassC5H12Iso()
        {
            return GetMolarMass("iC5H12");
        }
        
        public static double GetMolarMassC6H14()
        {
            return GetMolarMass("nC6H14");
        }
        
        public static double GetMolarMassCH4()
        {
            return GetMolarMass("CH4");
        }
        
        public static double GetMolarMassN2()
        {
            return GetMolarMass("N2");
        }
        
        public static double GetMolarMassO2()
        {
            return GetMolarMass("O2");
        }
        
        /// <summary>
        /// Two lookups. The component name is first turned into a ComponentID through the MolWt
        /// table. That ID then selects a row in the MolVol table, whose temperature columns are
        /// linearly interpolated at temperatureCelcius. If no MolVol row matches, the method
        /// returns 0.0.
        /// </summary>
        public static double GetMolarVolume(string component, double temperatureCelcius)
        {
            double resultVolume = 0.0;
            DataTable table = C183.GetC183ResourceDataTableMolWt;
            string filterExpression = ("Component=\'" + (component + "\'"));
            DataRow[] rows = table.Select(filterExpression);
            double componentId = 0.0;
            List<double> temperatureList;
            List<double> molarVolumeList;
            if ((rows.Length != 0))
            {
                // If the component is not found, componentId stays at 0. The MolVol lookup is then
                // made with ID "0".
                object idValue = rows[0]["ComponentID"];
                if ((idValue.GetType() != typeof(DBNull)))
                {
                    componentId = double.Parse(((string)(idValue)), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            DataTable molarVolTable = C183.GetC183ResourceDataTableMolVol;
            // The double ID is turned into text for the filter. An ID of 3.0 becomes "3", which is
            // compared with the ComponentID column.
            filterExpression = ("ComponentID=\'" + (componentId.ToString() + "\'"));
            rows = molarVolTable.Select(filterExpression);
            temperatureList = new List<double>();
            molarVolumeList = new List<double>();
            if ((rows.Length != 0))
            {
                // The molar‑volume columns are named T0 to T8 for −180 to −140 °C, offset by one
                // from the T1 to T9 names in the k tables. Null cells are skipped, so the two
                // lists stay paired.
                object obj = rows[0]["T0"];
                if ((obj.GetType() != typeof(DBNull)))
                {
                    double tempMolarVol = double.Parse(((string)(obj)), System.Globalization.CultureInfo.InvariantCulture);
                    temperatureList.Add(-180);
                    molarVolumeList.Add(tempMolarVol);
                }
                obj = rows[0]["T1"];
                if ((obj.GetType() != typeof(DBNull)))
                {
                    double tempMolarVol = double.Parse(((string)(obj)), System.Globalization.CultureInfo.InvariantCulture);
                    temperatureList.Add(-175);
                    molarVolumeList.Add(tempMolarVol);
                }
                obj = rows[0]["T2"];
                if ((obj.GetType() != typeof(DBNull)))
                {
                    double tempMolarVol = double.Parse(((string)(obj)), System.Globalization.CultureInfo.InvariantCulture);
                    temperatureList.Add(-170);
                    molarVolumeList.Add(tempMolarVol);
                }
                obj = rows[0]["T3"];
                if ((obj.GetType() != typeof(DBNull)))
                {
                    double tempMolarVol = double.Parse(((string)(obj)), System.Globalization.CultureInfo.InvariantCulture);
                    temperatureList.Add(-165);
                    molarVolumeList.Add(tempMolarVol);
                }
                obj = rows[0]["T4"];
                if ((obj.GetType() != typeof(DBNull)))
                {
                    double tempMolarVol = double.Parse(((string)(obj)), System.Globalization.CultureInfo.InvariantCulture);
                    temperatureList.Add(-160);
                    molarVolumeList.Add(tempMolarVol);
                }
                obj = rows[0]["T5"];
                if ((obj.GetType() != typeof(DBNull)))
                {
                    double tempMolarVol = double.Parse(((string)(obj)), System.Globalization.CultureInfo.InvariantCulture);
                    temperatureList.Add(-155);
                    molarVolumeList.Add(tempMolarVol);
                }
                obj = rows[0]["T6"];
                if ((obj.GetType() != typeof(DBNull)))
                {
                    double tempMolarVol = double.Parse(((string)(obj)), System.Globalization.CultureInfo.InvariantCulture);
                    temperatureList.Add(-150);
                    molarVolumeList.Add(tempMolarVol);
                }
                obj = rows[0]["T7"];
                if ((obj.GetType() != typeof(DBNull)))
                {
                    double tempMolarVol = double.Parse(((string)(obj)), System.Globalization.CultureInfo.InvariantCulture);
                    temperatureList.Add(-145);
                    molarVolumeList.Add(tempMolarVol);
                }
                obj = rows[0]["T8"];
                if ((obj.GetType() != typeof(DBNull)))
                {
                    double tempMolarVol = double.Parse(((string)(obj)), System.Globalization.CultureInfo.InvariantCulture);
                    temperatureList.Add(-140);
                    molarVolumeList.Add(tempMolarVol);
                }
                // Interpolation runs only over the temperatures that had values.
                resultVolume = TransducerInterpolation.LinearInterpolation(temperatureList, molarVolumeList, temperatureCelcius);
            }
            return resultVolume;
        }
        
        /// <summary>
        /// Density equals molar mass divided by the molar volume after the Vc correction. For
        /// example, M = 17 and V − Vc = 0.04 give 425. If molecularVolume equals vc, the double
        /// division gives infinity or NaN and does not throw.
        /// </summary>
        public static double GetRhot(double molecularWeight, double molecularVolume, double vc)
        {
            double idealSpecificVolume = (molecularVolume - vc);
            return (molecularWeight / idealSpecificVolume);
        }
        
        /// <summary>
        /// The molar volume calculators each read the temperature in Celsius and pass a fixed
        /// component key to GetMolarVolume. These keys, such as "C2H6", "IC4H10" and "NC4H10", must
        /// match the Component column of the MolWt table.
        /// </summary>
        private double C2H6V()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetMolarVolume("C2H6", temperature);
        }
        
        /// <summary>
        /// The mole fraction calculators divide one composition by the composition total. For
        /// example, ethane 10 with a total of 100 gives 0.1. If all compositions are 0, the total
        /// is 0 and the double division gives NaN.
        /// </summary>
        private double C2H6X()
        {
            double total = ((double)(sumIntermediate.OutputUnit));
            return ((double)(compositionEthaneInput.InputUnit)) / total;
        }
        
        private double C3H8V()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetMolarVolume("C3H8", temperature);
        }
        
        private double C3H8X()
        {
            double total = ((double)(sumIntermediate.OutputUnit));
            return ((double)(compositionPropaneInput.InputUnit)) / total;
        }
        
        private double CH4V()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetMolarVolume("CH4", temperature);
        }
        
        private double CH4X()
        {
            double total = ((double)(sumIntermediate.OutputUnit));
            return ((double)(compositionMethaneInput.InputUnit)) / total;
        }
        
        private double IC4H10V()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetMolarVolume("IC4H10", temperature);
        }
        
        private double IC4H10x()
        {
            double total = ((double)(sumIntermediate.OutputUnit));
            return ((double)(compositionIsoButaneInput.InputUnit)) / total;
        }
        
        private double IC5H12V()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetMolarVolume("IC5H12", temperature);
        }
        
        private double IC5H12x()
        {
            double total = ((double)(sumIntermediate.OutputUnit));
            return ((double)(compositionIsoPentaneInput.InputUnit)) / total;
        }
        
        /// <summary>
        /// The k1 and k2 calculators pass the average molar mass in kg/kmol and the temperature in
        /// Celsius to the static lookups. They therefore need averagesMolWtIntermediate, which in
        /// turn needs all the mole fractions.
        /// </summary>
        private double K1()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetFactorK1((averagesMolWtIntermediate.OutputUnit)[MassPerMoleUnits.KgPerKMole], temperature);
        }
        
        private double K2()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetFactorK2((averagesMolWtIntermediate.OutputUnit)[MassPerMoleUnits.KgPerKMole], temperature);
        }
        
        private double NC4H10V()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetMolarVolume("NC4H10", temperature);
        }
        
        private double NC4H10x()
        {
            double total = ((double)(sumIntermediate.OutputUnit));
            return ((double)(compositionNButaneInput.InputUnit)) / total;
        }
        
        private double NC5H12V()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetMolarVolume("NC5H12", temperature);
        }
        
        private double NC5H12x()
        {
            double total = ((double)(sumIntermediate.OutputUnit));
            return ((double)(compositionNPentaneInput.InputUnit)) / total;
        }
        
        private double NC6H14V()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetMolarVolume("NC6H14", temperature);
        }
        
        private double Nc6H14X()
        {
            double total = ((double)(sumIntermediate.OutputUnit));
            return ((double)(compositionHexaneInput.InputUnit)) / total;
        }
        
        private double N2V()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetMolarVolume("N2", temperature);
        }
        
        private double N2X()
        {
            double total = ((double)(sumIntermediate.OutputUnit));
            return ((double)(compositionNitrogenInput.InputUnit)) / total;
        }
        
        private double O2V()
        {
            double temperature = (temperatureInput.InputUnit)[TemperatureUnits.Celcius];
            return GetMolarVolume("O2", temperature);
        }
        
        private double O2X()
        {
            double total = ((double)(sumIntermediate.OutputUnit));
            return ((double)(compositionOxygenInput.InputUnit)) / total;
        }
        
        /// <summary>
        /// The sum of each component's molar volume multiplied by its mole fraction, across all ten
        /// components. The first four products are grouped into one term, and the remaining
        /// products are added one at a time.
        /// </summary>
        private double MolVol()
        {
            double total = 0.0;
            double term = ((((((double)(molarVolumeCH4VIntermediate.OutputUnit)) 
                                    * ((double)(moleFractionCH4XIntermediate.OutputUnit))) + (((double)(molarVolumeC2H6VIntermediate.OutputUnit)) 
                                    * ((double)(moleFractionC2H6XIntermediate.OutputUnit)))) + (((double)(molarVolumeC3H8VIntermediate.OutputUnit)) 
                                * ((double)(moleFractionC3H8XIntermediate.OutputUnit)))) + (((double)(molarVolumeNC4H10VIntermediate.OutputUnit)) 
                            * ((double)(moleFractionNc4H10XIntermediate.OutputUnit))));
            total = (total 
                        + term);
            term = (((double)(molarVolumeIC4H10VIntermediate.OutputUnit)) 
                        * ((double)(moleFractionIc4H10XIntermediate.OutputUnit)));
            total = (total 
                        + term);
            term = (((double)(molarVolumeNC5H12VIntermediate.OutputUnit)) 
                        * ((double)(moleFractionNC5H12xIntermediate.OutputUnit)));
            total = (total 
                        + term);
            term = (((double)(molarVolumeIC5H12VIntermediate.OutputUnit)) 
                        * ((double)(moleFractionIC5H12xIntermediate.OutputUnit)));
            total = (total 
                        + term);
            term = (((double)(molarVolumeNC6H14VIntermediate.OutputUnit)) 
                        * ((double)(moleFractionNC6H14xIntermediate.OutputUnit)));
            total = (total 
                        + term);
            term = (((double)(molarVolumeN2VIntermediate.OutputUnit)) 
                        * ((double)(moleFractionN2XIntermediate.OutputUnit)));
            total = (total 
                        + term);
            term = (((double)(molarVolumeO2VIntermediate.OutputUnit)) 
                        * ((double)(moleFractionO2XIntermediate.OutputUnit)));
            return (total 
                        + term);
        }
        
        /// <summary>
        /// The sum of each constant molar mass, read in kg/kmol, multiplied by its mole fraction.
        /// It follows the same grouping as MolVol: five products first, then one at a time.
        /// </summary>
        private double MolWt()
        {
            double total = 0.0;
            double term = (((((((molarMassCH4MConstant.OutputUnit)[MassPerMoleUnits.KgPerKMole]) 
                                    * ((double)(moleFractionCH4XIntermediate.OutputUnit))) 
                                + (((molarMassC2H6MConstant.OutputUnit)[MassPerMoleUnits.KgPerKMole]) 
                                    * ((double)(moleFractionC2H6XIntermediate.OutputUnit)))) 
                                + (((molarMassC3H8MConstant.OutputUnit)[MassPerMoleUnits.KgPerKMole]) 
                                    * ((double)(moleFractionC3H8XIntermediate.OutputUnit)))) 
                                + (((molarMassNC4H10MConstant.OutputUnit)[MassPerMoleUnits.KgPerKMole]) 
                                    * ((double)(moleFractionNc4H10XIntermediate.OutputUnit)))) 
                                + (((molarMassIC4H10MConstant.OutputUnit)[MassPerMoleUnits.KgPerKMole]) 
                                    * ((double)(moleFractionIc4H10XIntermediate.OutputUnit))));
            total = (total 
                        + term);
            term = (((molarMassNC5H12MConstant.OutputUnit)[MassPerMoleUnits.KgPerKMole]) 
                        * ((double)(moleFractionNC5H12xIntermediate.OutputUnit)));
            total = (total 
                        + term);
            term = (((molarMassIC5H12MConstant.OutputUnit)[MassPerMoleUnits.KgPerKMole]) 
                        * ((double)(moleFractionIC5H12xIntermediate.OutputUnit)));
            total = (total 
                        + term);
            term = (((molarMassNC6H14MConstant.OutputUnit)[MassPerMoleUnits.KgPerKMole]) 
                        * ((double)(moleFractionNC6H14xIntermediate.OutputUnit)));
            total = (total 
                        + term);
            term = (((molarMassN2MConstant.OutputUnit)[MassPerMoleUnits.KgPerKMole]) 
                        * ((double)(moleFractionN2XIntermediate.OutputUnit)));
            total = (total 
                        + term);
            term = (((molarMassO2MConstant.OutputUnit)[MassPerMoleUnits.KgPerKMole]) 
                        * ((double)(moleFractionO2XIntermediate.OutputUnit)));
            // The weighted sum is divided by 1000 before it is returned.
            return ((total 
                        + term) 
                        / 1000);
        }
        
        /// <summary>
        /// Reads the average molar mass in kg/kmol, the average molar volume and Vc, and passes
        /// them to GetRhot. Every other intermediate must already be available, since this is the
        /// end of the chain.
        /// </summary>
        private double Rhot()
        {
            double molarMass = (averagesMolWtIntermediate.OutputUnit)[MassPerMoleUnits.KgPerKMole];
            double molarVolume = ((double)(averagesMolVolIntermediate.OutputUnit));
            double vc = ((double)(vcIntermediate.OutputUnit));
            return GetRhot(molarMass, molarVolume, vc);
        }
        
        /// <summary>
        /// Adds all ten composition inputs. Each mole fraction divides by this total, so the
        /// fractions sum to 1 whatever the total is.
        /// </summary>
        private double Sum()
        {
            return ((double)(compositionMethaneInput.InputUnit)) 
                        + ((double)(compositionEthaneInput.InputUnit)) 
                        + ((double)(compositionPropaneInput.InputUnit)) 
                        + ((double)(compositionNButaneInput.InputUnit)) 
                        + ((double)(compositionIsoButaneInput.InputUnit)) 
                        + ((double)(compositionNPentaneInput.InputUnit)) 
                        + ((double)(compositionIsoPentaneInput.InputUnit)) 
                        + ((double)(compositionHexaneInput.InputUnit)) 
                        + ((double)(compositionNitrogenInput.InputUnit)) 
                        + ((double)(compositionOxygenInput.InputUnit));
        }
        
        /// <summary>
        /// The butane sum checked by the 0–5 % range of aggregateLimitAIntermediate.
        /// </summary>
        private double SumC4()
        {
            return (((double)(compositionNButaneInput.InputUnit)) 
                        + ((double)(compositionIsoButaneInput.InputUnit)));
        }
        
        /// <summary>
        /// The pentane and hexane sum checked by the 0–1 % range of aggregateLimitBIntermediate.
        /// </summary>
        private double SumC56()
        {
            return ((((double)(compositionIsoPentaneInput.InputUnit)) 
                        + ((double)(compositionNPentaneInput.InputUnit))) 
                        + ((double)(compositionHexaneInput.InputUnit)));
        }
        
        /// <summary>
        /// Vc is found by scaling the interpolation between k1 and k2 by the nitrogen fraction
        /// divided by 0.0425, then multiplying by the methane fraction. A nitrogen fraction of 0
        /// gives k1·xCH4. A nitrogen fraction of 0.0425 gives k2·xCH4. A nitrogen fraction of
        /// 0.02125 gives (k1 + (k2 − k1)/2)·xCH4.
        /// </summary>
        private double Vc()
        {
            double methaneFraction = ((double)(moleFractionCH4XIntermediate.OutputUnit));
            double nitrogenFraction = ((double)(moleFractionN2XIntermediate.OutputUnit));
            double k1 = ((double)(thek1Intermediate.OutputUnit));
            double k2 = ((double)(thek2Intermediate.OutputUnit));
            return (((k1 
                        + ((k2 - k1) 
                            * (nitrogenFraction / 0.0425))) * methaneFraction));
        }
    }
}
