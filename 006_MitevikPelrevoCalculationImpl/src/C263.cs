/*
 * Computes a dry gas's molar mass, its gross heating value per mass and per real volume, and its
 * compressibility, relative density and density from a percentage composition. Table() picks one
 * GPA 2145 table from C307 by the selected year. Results() normalises the entered components and
 * sums their table properties. Every intermediate and output lambda calls Results() afresh and
 * takes one element. The Extended option adds carbon monoxide and oxygen to the sums and activates
 * their inputs.
 */
using Mitevik.UnitConverter;
using System;
using System.Globalization;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// ASTM D3588: heating value, compressibility, relative density and density of a dry gas at
    /// 60 °F and base pressure Pb from its composition, with the GPA 2145 tables of the chosen
    /// year (held by C307). Z = 1 - Pb·(Σ xi·√bi)², real volumetric heating value = Σ xi·Hvi ·
    /// (Pb / 14.696) / Z, real relative density = Σ xi·Gi · Zair / Z, ρ = Pb·M / (Z·R·T).
    /// </summary>
    public class C263 : Calculation
    {
        public const string CalcTitle = "ASTM D3588 - Heating Value, Relative Density and Compressibility of Gaseous Fuels";
        public const string CalcCRef = "C263";
        public const string CalcFRef = null;
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        public const string CalcLastModified = "13/12/2026";

        private const double ReferencePressure = 14.696;     // psia
        private const double PaPerPsi = 6894.757293168361;
        private const double R = 10.7316;                    // psia·ft³/(lbmol·°R)
        private const double T60 = 519.67;                   // °R
        private const double BtuPerLb = 2326.0;              // J/kg
        private const double BtuPerFt3 = 37258.9458;         // J/m³
        private const double LbPerFt3 = 16.01846337;         // kg/m³

        /// <summary>
        /// Input ids and their rows in the C307 tables.
        /// </summary>
        private static readonly string[] Components = {
            "MethaneInput", "EthaneInput", "PropaneInput", "i-ButaneInput", "n-ButaneInput", "i-PentaneInput", "n-PentaneInput",
            "n-HexaneInput", "n-HeptaneInput", "n-OctaneInput", "n-NonaneInput", "n-DecaneInput", "NitrogenInput", "CarbonDioxideInput",
            "CarbonMonoxideInput", "OxygenInput" };
        /// <summary>
        /// Rows[i] is the C307 row for Components[i]; the last two components map to rows 16 and
        /// 17, not 14 and 15.
        /// </summary>
        private static readonly int[] Rows = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 16, 17 };
        /// <summary>
        /// Row of air in the C307 tables, used only for Zair in the real relative density.
        /// </summary>
        private const int AirRow = 33;

        private readonly C307 c307 = new C307();

        public C263()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));
        }

        protected override void InitOptionGroups()
        {
            OptionGroup year = AddOptionGroup(OptionGroupType.Radio, "TabYrOptnGp", "GPA 2145 table", true);
            year.AddNamedOption("1989Optn", "1989", true);
            year.AddNamedOption("2000Optn", "2000", false);
            year.AddNamedOption("2003Optn", "2003", false);
            year.AddNamedOption("2009Optn", "2009", false);

            OptionGroup analysis = AddOptionGroup(OptionGroupType.Radio, "GasAnalysOptnGp", "Gas analysis", true);
            analysis.AddNamedOption("RefOptn", "Hydrocarbons, nitrogen and carbon dioxide", true);
            analysis.AddNamedOption("ExtOptn", "Extended (carbon monoxide and oxygen)", false);
        }

        protected override void InitInputs()
        {
            // The default is given in psia, but Results() divides the value it reads back by
            // PaPerPsi to get psia, so it takes InputUnit to be in pascals.
            AddInput("Base", "Base conditions", "PbInput", "Base pressure", ReferencePressure, true, new UTPressure(), PressureUnits.psia);
            foreach (string id in Components)
            {
                AddInput("Composition", "Composition", id, id.Replace("Input", string.Empty), 0, true, new UTFactor(), FactorUnits.PerCent);
            }
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            AddIntermediate("Intermediates", "Intermediates", "Z", "Compressibility", () => Results()[0], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Intermediates", "Intermediates", "IdealRD", "Ideal gas relative density", () => Results()[1], true, new UTScalar(), ScalarUnits.Scalar);
        }

        protected override void InitOutputs()
        {
            AddOutput("Outputs", "Outputs", "Mw", "Molar mass", () => Results()[2], true, new UTMassPerMole(), MassPerMoleUnits.gPerMole);
            AddOutput("Outputs", "Outputs", "MassD_GHVmas", "Gross heating value (mass, dry)", () => Results()[3], true, new UTEnergyPerMass(), EnergyPerMassUnits.BTUperlb);
            AddOutput("Outputs", "Outputs", "RealD_GHVvol_re", "Real gross heating value (volume, dry)", () => Results()[4], true, new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.Btuperft3);
            AddOutput("Outputs", "Outputs", "RealRDre", "Real relative density", () => Results()[5], true, new UTScalar(), ScalarUnits.Scalar);
            AddOutput("Outputs", "Outputs", "rhoRe", "Real density", () => Results()[6], true, new UTStandardDensity(), StandardDensityUnits.Kgperm3);
        }

        protected override void InitActivations()
        {
            Option extended = GetOptionGroup("GasAnalysOptnGp").GetOption("ExtOptn");
            extended.Activates(GetInput("CarbonMonoxideInput"));
            extended.Activates(GetInput("OxygenInput"));
        }

        private double[][] Table()
        {
            OptionGroup year = GetOptionGroup("TabYrOptnGp");
            if (year.GetOption("2000Optn").BoolValue)
            {
                return c307.Tabl_00();
            }
            if (year.GetOption("2003Optn").BoolValue)
            {
                return c307.Tabl_03();
            }
            if (year.GetOption("2009Optn").BoolValue)
            {
                return c307.Tabl_09();
            }
            // The 1989 table is used whenever none of the later years is selected.
            return c307.Tabl_89();
        }

        /// <summary>
        /// Returns {Z, ideal RD, M (kg/mol), GHV (J/kg), real GHV (J/m³), real RD, ρ (kg/m³)} for
        /// the normalised composition.
        /// </summary>
        private double[] Results()
        {
            double[][] tab = Table();
            bool extended = GetOptionGroup("GasAnalysOptnGp").GetOption("ExtOptn").BoolValue;
            // Carbon monoxide and oxygen are the last two entries, so reducing the count by 2
            // leaves them out of both the total and the sums.
            int count = extended ? Components.Length : Components.Length - 2;

            double total = 0;
            for (int i = 0; i < count; i++)
            {
                // Entries need not add up to 100 %, because dividing by this total normalises
                // them: 90 and 9 give x = 0.909 and 0.091. An all-zero composition gives 0/0, so
                // every result is NaN.
                total += (double)GetInput(Components[i]).InputUnit;
            }

            double m = 0, massHv = 0, volHv = 0, sumB = 0, rd = 0;
            for (int i = 0; i < count; i++)
            {
                double x = (double)GetInput(Components[i]).InputUnit / total;
                double[] row = tab[Rows[i]];
                m += x * row[0];
                // Weighting the mass heating value by x·M and later dividing by the total M gives
                // a mass-fraction average.
                massHv += x * row[0] * row[1];
                volHv += x * row[2];
                // Column 5 is summed linearly and then squared in Z, matching the (Σ xi·√bi)²
                // form.
                sumB += x * row[5];
                rd += x * row[6];
            }

            double pb = (double)GetInput("PbInput").InputUnit / PaPerPsi;
            double z = 1 - pb * sumB * sumB;
            // Air's Z at the same base pressure; dividing it by the gas's Z turns the ideal
            // relative density into a ratio of real densities.
            double zAir = 1 - pb * tab[AirRow][5] * tab[AirRow][5];
            // At pb = 14.696 psia the pressure ratio is 1 and realHv is volHv / Z. For example,
            // sumB = 0.01 gives Z = 1 - 14.696·0.0001 = 0.99853.
            double realHv = volHv * (pb / ReferencePressure) / z;
            // pb in psia, m in lb/lbmol (numerically g/mol), R in psia·ft³/(lbmol·°R) and T60 in
            // °R give a density in lb/ft³.
            double density = pb * m / (z * R * T60);

            // All unit conversions happen here. m / 1000 turns g/mol into kg/mol, and massHv / m
            // is in Btu/lb. BtuPerLb, BtuPerFt3 and LbPerFt3 then give J/kg, J/m³ and kg/m³.
            return new double[] { z, rd, m / 1000, massHv / m * BtuPerLb, realHv * BtuPerFt3, rd * zAir / z, density * LbPerFt3 };
        }
    }
}
