/*
 * Computes a gas's speed of sound and isentropic exponent from composition and line conditions,
 * plus heat capacities, enthalpy and relative densities. The constructor loads five resource
 * tables into arrays that are only read afterwards, and the Init overrides register values as
 * delegates that are computed on demand from the current inputs. Ideal-gas Cp_id and Hid weight
 * per-component coefficients by composition intermediates. Real-gas terms add a virial sum over
 * component pairs, its temperature derivatives, and density sums integrated from zero to the
 * reduced density D at ten points. Cv feeds Cp, both feed W, Kappa reads the W output back, and
 * nothing is cached.
 */
using System;
using System.Data;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// The tables are filled once in the constructor. Every property below recomputes from the
    /// current inputs and the AGA8 object, so nested reads such as Cp calling Cv repeat their full
    /// summations each time.
    /// </summary>
    public class C265 : C156
    {
        #region Coefficient definitions
        /// <summary>
        /// Per-component ideal-gas coefficients, one entry per component index 0..20 in
        /// ComponentNameLookUp order. The calculations reach the fields by position through
        /// ComponentCoeff, not by name.
        /// </summary>
        private struct Coefficients
        {
            /// <summary>
            /// Holds the name produced by ComponentNameLookUp. Cp_id and Hid turn this name into a
            /// code to find each component's amount intermediate.
            /// </summary>
            public string component;
            public double a, b, c, d, e, f, g, h, i, j, k;
        }
        #endregion

        #region Integration parameter definitions
        /// <summary>
        /// One quadrature node. DG maps its root onto two density points, and GKw returns the same
        /// weight for both of them.
        /// </summary>
        private struct GK
        {
            public double weight;
            public double root;
        }
        /// <summary>
        /// Five nodes loaded from the GK resource table, which gives ten evaluation points per
        /// integral.
        /// </summary>
        private GK[] gks;
        #endregion

        #region Storage classes for tables defined by AGA standard
        /// <summary>
        /// Storage class to store coefficients used in equation 12-15
        /// </summary>
        private struct Table4
        {
            /// <summary>
            /// Row n of the 58-row table, indexed by n inside the sums. Rows 0..17 feed B_dB_d2B,
            /// rows 12..57 feed the density-dependent sums, and rows 12..17 also feed vbo_vbd and
            /// the first summation of dzdp.
            /// </summary>
            public double a;
            public double b;
            public double c;
            public double k;
            /// <summary>
            /// Used as a temperature exponent: the terms scale as T to the power minus u, and Cpp
            /// raises UU to u.
            /// </summary>
            public double u;
            /// <summary>
            /// Together with q, f, s and w, this field serves as an exponent p in factors of the
            /// form (x + 1 - p)^p. Cpp reads g, q and f, while Bppp reads g, q, f, s and w.
            /// </summary>
            public double g;
            public double q;
            public double s;
            public double w;
            public double f;
            public double i;
        }
        /// <summary>
        /// Storage class to store coefficients used in equation 10 and mixing formulas
        /// </summary>
        private struct Table5
        {
            /// <summary>
            /// Per-component parameters, indexed 0..20 in the same order as coeffs. e goes into
            /// Eppp, g into Gppp, k into the Kij term, and q, f, s and w into Bppp.
            /// </summary>
            public double e;
            public double f;
            public double g;
            public double i;
            public double k;
            public double m;
            public double q;
            public double s;
            public double w;
        }
        #endregion

        #region Calculation definitions
        public const string CalcTitle = "AGA 10 - Velocity of Sound / Isentropic Exponent";
        public const string CalcCRef = "C265";
        public const string CalcFRef = "F093";
        public const string CalcKRef = "K140";
        public const int CalcRevision = 1;
        /// <summary>
        /// The constructor parses this value day-first through an en-GB culture, so it must keep
        /// that day/month/year layout to parse correctly.
        /// </summary>
        public const string CalcLastModified = "28/04/2014";
        #endregion

        #region Variable Declarations
        /// <summary>
        /// GetDataTable maps each member to a resource name. The five members select the five
        /// tables loaded in the constructor.
        /// </summary>
        private enum DataTables
        {
            Components,
            GK,
            Table4,
            Table5,
            Table6
        };
        private Coefficients[] coeffs;
        private Table4[] table4;
        private Table5[] table5;
        /// <summary>
        /// Pairwise 21 x 21 interaction matrices. PopulateTable6 keeps them symmetric and sets
        /// every entry to 1.0 where the table gives no value or zero.
        /// </summary>
        private double[,] Ep, Gp, Up, Kp;
        #endregion

        #region Constructor
        public C265()
        {
            this.Title = C265.CalcTitle;
            this.CRef = C265.CalcCRef;
            this.FRef = C265.CalcFRef;
            this.KRef = C265.CalcKRef;
            this.Revision = C265.CalcRevision;
            // The en-GB culture makes the day/month order of the string unambiguous whatever the
            // machine's culture is.
            this.LastModified = DateTime.Parse(C265.CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));
            // The five loads are independent of each other, but all must finish before any value
            // is computed, because every calculation indexes these arrays directly.
            this.PopulateCoefficients();
            this.PopulateGKs();
            this.PopulateTable4();
            this.PopulateTable5();
            this.PopulateTable6();
        }
        #endregion

        #region Input / Output coefficients
        /// <summary>
        /// Positions are not alphabetical: 0..8 give b..j, 9 gives a and 10 gives k. So
        /// PopulateCoeffs(n)[0] is b and [9] is a, and Cp_id and Hid depend on that layout. Any
        /// other id returns 0.0.
        /// </summary>
        private double ComponentCoeff(int componentId, int coeffId)
        {
            switch (coeffId)
            {
                case 0:     // b
                    return this.coeffs[componentId].b;
                case 1:     // c
                    return this.coeffs[componentId].c;
                case 2:     // d
                    return this.coeffs[componentId].d;
                case 3:     // e
                    return this.coeffs[componentId].e;
                case 4:     // f
                    return this.coeffs[componentId].f;
                case 5:     // g
                    return this.coeffs[componentId].g;
                case 6:     // h
                    return this.coeffs[componentId].h;
                case 7:     // i
                    return this.coeffs[componentId].i;
                case 8:     // j
                    return this.coeffs[componentId].j;
                case 9:     // a
                    return this.coeffs[componentId].a;
                case 10:     // k
                    return this.coeffs[componentId].k;
                default:
                    return 0.0;
            }
        }
        private string ComponentName(int componentId)
        {
            return this.coeffs[componentId].component;
        }
        #endregion

        #region Populate Data Tables from AGA standard
        /// <summary>
        /// Fill out coefficient table from database
        /// </summary>
        private void PopulateCoefficients()
        {
            // Sized for 21 components while the loop walks the table rows. A resource with more
            // than 21 rows throws IndexOutOfRangeException, and one with fewer leaves the trailing
            // entries zero with a null name.
            this.coeffs = new Coefficients[21];
            DataTable table = GetDataTable(DataTables.Components);
            for (int r = 0; r < table.Rows.Count; r++)
            {
                // Row r is taken to be component r. The name comes from the index, not from the
                // table, so the resource's row order must match ComponentNameLookUp.
                this.coeffs[r].component = this.ComponentNameLookUp(r);
                // Each cell is cast to string and parsed with the invariant culture. Values must
                // therefore be stored as text with a dot decimal separator, and a DBNull cell
                // fails the cast.
                this.coeffs[r].a = double.Parse((string)table.Rows[r]["coefA"], System.Globalization.CultureInfo.InvariantCulture);
                this.coeffs[r].b = double.Parse((string)table.Rows[r]["coefB"], System.Globalization.CultureInfo.InvariantCulture);
                this.coeffs[r].c = double.Parse((string)table.Rows[r]["coefC"], System.Globalization.CultureInfo.InvariantCulture);
                this.coeffs[r].d = double.Parse((string)table.Rows[r]["coefD"], System.Globalization.CultureInfo.InvariantCulture);
                this.coeffs[r].e = double.Parse((string)table.Rows[r]["coefE"], System.Globalization.CultureInfo.InvariantCulture);
                this.coeffs[r].f = double.Parse((string)table.Rows[r]["coefF"], System.Globalization.CultureInfo.InvariantCulture);
                this.coeffs[r].g = double.Parse((string)table.Rows[r]["coefG"], System.Globalization.CultureInfo.InvariantCulture);
                this.coeffs[r].h = double.Parse((string)table.Rows[r]["coefH"], System.Globalization.CultureInfo.InvariantCulture);
                this.coeffs[r].i = double.Parse((string)table.Rows[r]["coefI"], System.Globalization.CultureInfo.InvariantCulture);
                this.coeffs[r].j = double.Parse((string)table.Rows[r]["coefJ"], System.Globalization.CultureInfo.InvariantCulture);
                this.coeffs[r].k = double.Parse((string)table.Rows[r]["coefK"], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        private void PopulateGKs()
        {
            // Five nodes are expected; DG and GKw index gks 0..4.
            this.gks = new GK[5];
            DataTable table = GetDataTable(DataTables.GK);
            for (int r = 0; r < table.Rows.Count; r++)
            {
                this.gks[r].root = double.Parse((string)table.Rows[r]["GK_root"], System.Globalization.CultureInfo.InvariantCulture);
                this.gks[r].weight = double.Parse((string)table.Rows[r]["GK_weight"], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Fill out table 4 from database
        /// </summary>
        private void PopulateTable4()
        {
            /* AGA standard data copied to database */
            this.table4 = new Table4[58];
            // Rows fill table4 by position. The sums later use the row index as the term number n,
            // so the resource order defines the numbering.
            DataTable table = GetDataTable(DataTables.Table4);
            for (int r = 0; r < table.Rows.Count; r++)
            {
                this.table4[r].a = double.Parse((string)table.Rows[r]["a"], System.Globalization.CultureInfo.InvariantCulture);
                this.table4[r].b = double.Parse((string)table.Rows[r]["b"], System.Globalization.CultureInfo.InvariantCulture);
                this.table4[r].c = double.Parse((string)table.Rows[r]["c"], System.Globalization.CultureInfo.InvariantCulture);
                this.table4[r].k = double.Parse((string)table.Rows[r]["k"], System.Globalization.CultureInfo.InvariantCulture);
                this.table4[r].u = double.Parse((string)table.Rows[r]["u"], System.Globalization.CultureInfo.InvariantCulture);
                this.table4[r].g = double.Parse((string)table.Rows[r]["g"], System.Globalization.CultureInfo.InvariantCulture);
                this.table4[r].q = double.Parse((string)table.Rows[r]["q"], System.Globalization.CultureInfo.InvariantCulture);
                this.table4[r].s = double.Parse((string)table.Rows[r]["s"], System.Globalization.CultureInfo.InvariantCulture);
                this.table4[r].w = double.Parse((string)table.Rows[r]["w"], System.Globalization.CultureInfo.InvariantCulture);
                this.table4[r].f = double.Parse((string)table.Rows[r]["f"], System.Globalization.CultureInfo.InvariantCulture);
                this.table4[r].i = double.Parse((string)table.Rows[r]["i"], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        private void PopulateTable5()
        {
            /* AGA standard data copied to database */
            this.table5 = new Table5[21];
            // Row r supplies the parameters for component r, aligned with coeffs and with the
            // composition index order used in B_dB_d2B.
            DataTable table = GetDataTable(DataTables.Table5);
            for (int r = 0; r < table.Rows.Count; r++)
            {
                this.table5[r].e = double.Parse((string)table.Rows[r]["e"], System.Globalization.CultureInfo.InvariantCulture);
                this.table5[r].f = double.Parse((string)table.Rows[r]["f"], System.Globalization.CultureInfo.InvariantCulture);
                this.table5[r].g = double.Parse((string)table.Rows[r]["g"], System.Globalization.CultureInfo.InvariantCulture);
                this.table5[r].i = double.Parse((string)table.Rows[r]["i"], System.Globalization.CultureInfo.InvariantCulture);
                this.table5[r].k = double.Parse((string)table.Rows[r]["k"], System.Globalization.CultureInfo.InvariantCulture);
                this.table5[r].m = double.Parse((string)table.Rows[r]["m"], System.Globalization.CultureInfo.InvariantCulture);
                this.table5[r].q = double.Parse((string)table.Rows[r]["q"], System.Globalization.CultureInfo.InvariantCulture);
                this.table5[r].s = double.Parse((string)table.Rows[r]["s"], System.Globalization.CultureInfo.InvariantCulture);
                this.table5[r].w = double.Parse((string)table.Rows[r]["w"], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        private void PopulateTable6()
        {
            /* AGA standard data copied to database */
            this.Ep = new double[21, 21];
            this.Gp = new double[21, 21];
            this.Up = new double[21, 21];
            this.Kp = new double[21, 21];
            int i, j;
            DataTable table = GetDataTable(DataTables.Table6);
            for (int r = 0; r < table.Rows.Count; r++)
            {
                // The indices are reset to -1 for every row, so a row that lacks either index is
                // skipped instead of reusing the previous row's indices.
                i = -1;
                j = -1;
                if (this.DataItemExists(table, r, "i"))
                {   // Use lookup in check
                    i = int.Parse((string)table.Rows[r]["i"], System.Globalization.CultureInfo.InvariantCulture);
                }
                if (this.DataItemExists(table, r, "j"))
                {   // Use lookup in check
                    j = int.Parse((string)table.Rows[r]["j"], System.Globalization.CultureInfo.InvariantCulture);
                }
                if (i > -1 && j > -1)
                {   // We only update when we have valid i and j values in the tables
                    // Unfortunately the tables are not regular, so we have to do a check for each parameter
                    if (this.DataItemExists(table, r, "E"))
                    {
                        // Each value is written to both [i, j] and [j, i], so the table needs only
                        // one row per unordered pair. A later row for the same pair overwrites the
                        // earlier one.
                        Ep[i, j] = double.Parse((string)table.Rows[r]["E"], System.Globalization.CultureInfo.InvariantCulture);
                        Ep[j, i] = double.Parse((string)table.Rows[r]["E"], System.Globalization.CultureInfo.InvariantCulture);
                    }
                    if (this.DataItemExists(table, r, "G"))
                    {
                        Gp[i, j] = double.Parse((string)table.Rows[r]["G"], System.Globalization.CultureInfo.InvariantCulture);
                        Gp[j, i] = double.Parse((string)table.Rows[r]["G"], System.Globalization.CultureInfo.InvariantCulture);
                    }
                    if (this.DataItemExists(table, r, "U"))
                    {
                        Up[i, j] = double.Parse((string)table.Rows[r]["U"], System.Globalization.CultureInfo.InvariantCulture);
                        Up[j, i] = double.Parse((string)table.Rows[r]["U"], System.Globalization.CultureInfo.InvariantCulture);
                    }
                    if (this.DataItemExists(table, r, "K"))
                    {
                        Kp[i, j] = double.Parse((string)table.Rows[r]["K"], System.Globalization.CultureInfo.InvariantCulture);
                        Kp[j, i] = double.Parse((string)table.Rows[r]["K"], System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }

            // Any data still missing is replaced with 1
            for (i = 0; i < 21; i++)
                for (j = 0; j < 21; j++)
                {
                    // This pass runs after all rows are read, so an entry stored explicitly as 0.0
                    // also becomes 1.0. Diagonal entries not listed in the table become 1.0, which
                    // leaves Eppp and Gppp unscaled for like pairs.
                    if (this.Ep[i, j] == 0.0)
                        this.Ep[i, j] = 1.0;
                    if (this.Gp[i, j] == 0.0)
                        this.Gp[i, j] = 1.0;
                    if (this.Up[i, j] == 0.0)
                        this.Up[i, j] = 1.0;
                    if (this.Kp[i, j] == 0.0)
                        this.Kp[i, j] = 1.0;
                }
        }
        /// <summary>
        /// This only tests for DBNull. A column name that is not in the table makes the DataRow
        /// indexer throw an ArgumentException rather than return false.
        /// </summary>
        private bool DataItemExists(DataTable table, int row, string id)
        {
            return (table.Rows[row][id] != DBNull.Value);
        }
        #endregion

        #region Lookup strings for components
        /// <summary>
        /// The index order must match the row order of the component data, Table5 and the
        /// composition values. An out-of-range id gives an empty string.
        /// </summary>
        private string ComponentNameLookUp(int refId)
        {
            switch (refId)
            {
                case 0:
                    return "Methane";
                case 1:
                    return "Nitrogen";
                case 2:
                    return "Carbon Dioxide";
                case 3:
                    return "Ethane";
                case 4:
                    return "Propane";
                case 5:
                    return "Water";
                case 6:
                    return "Hydrogen Sulphide";
                case 7:
                    return "Hydrogen";
                case 8:
                    return "Carbon Monoxide";
                case 9:
                    return "Oxygen";
                case 10:
                    return "Iso-Butane";
                case 11:
                    return "n-Butane";
                case 12:
                    return "Iso-Pentane";
                case 13:
                    return "n-Pentane";
                case 14:
                    return "n-Hexane";
                case 15:
                    return "n-Heptane";
                case 16:
                    return "n-Octane";
                case 17:
                    return "n-Nonane";
                case 18:
                    return "n-Decane";
                case 19:
                    return "Helium";
                case 20:
                    return "Argon";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Turns a name into the code used to build composition intermediate names, for example
        /// Methane to CH4 and then CH4N in Cp_id. An unrecognised name gives an empty string, so
        /// the looked-up name would be just N.
        /// </summary>
        private string ComponentCodeLookUp(string componentName)
        {
            switch (componentName)
            {
                case "Methane":
                    return "CH4";
                case "Nitrogen":
                    return "N2";
                case "Carbon Dioxide":
                    return "CO2";
                case "Ethane":
                    return "C2H6";
                case "Propane":
                    return "C3H8";
                case "Water":
                    return "H2O";
                case "Hydrogen Sulphide":
                    return "H2S";
                case "Hydrogen":
                    return "H2";
                case "Carbon Monoxide":
                    return "CO";
                case "Oxygen":
                    return "O2";
                case "Iso-Butane":
                    return "C4H10_iso";
                case "n-Butane":
                    return "C4H10_n";
                case "Iso-Pentane":
                    return "C5H12_iso";
                case "n-Pentane":
                    return "C5H12_n";
                case "n-Hexane":
                    return "C6H14_n";
                case "n-Heptane":
                    return "C7H16_n";
                case "n-Octane":
                    return "C8H18_n";
                case "n-Nonane":
                    return "C9H20_n";
                case "n-Decane":
                    return "C10H22_n";
                case "Helium":
                    return "He";
                case "Argon":
                    return "Ar";
                default:
                    return "";
            }
        }
        #endregion

        #region Pelrevo Initialization
        /// <summary>
        /// Define any OptionGroups required by the calculation, along with default active options
        /// Base class definitions along with excluded activations are described
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Defaults are set on the groups after the base setup has run, and each group is
            // handed to ExcludeActivation only after its option is set.
            base.InitOptionGroups();
            // Set individual options to true
            this.GetOptionGroup("Std").GetOption("94").Value = true;
            this.ExcludeActivation(this.GetOptionGroup("Std"));
            // Set individual options to true
            this.GetOptionGroup("addto").GetOption("iPentane").Value = true;
            this.ExcludeActivation(this.GetOptionGroup("addto"));
        }
        /// <summary>
        /// Inputs initialization overload, extending base class methods
        /// </summary>
        protected override void InitInputs()
        {
            base.InitInputs();
            // The C5H12_neo input is excluded, and AGA10LinePressureWarning is attached so that
            // gauge line pressures outside 0..138 MPa are flagged.
            this.ExcludeActivation(this.GetInput("C5H12_neo"));
            this.GetInput("LinePressure").WarningMethod = this.AGA10LinePressureWarning;
        }
        /// <summary>
        /// Add Intermediates required by this calculation in addition to base class input intermediates
        /// </summary>
        protected override void InitIntermediates()
        {
            base.InitIntermediates();
            // Each intermediate is registered with a delegate, so its value is computed only when
            // read and always from the current inputs. The factor 1000 in the lambdas below scales
            // results into the J-based units registered with them.
            this.AddIntermediate("BaseDensity", "Base Conditions", "rhoair",
                "Density of Air", CalcRhoAir,
                true, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
            this.AddIntermediate("Ideal Gas", "cpid",
                "Specific Heat Capacity (constant pressure)", () => { return Cp_id * 1000.0; },
                true, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.JperKgK);
            this.AddIntermediate("Ideal Gas", "Enthalpy", () => { return Hid() * 1000.0; },
                true, new UTEnergyPerMass(), EnergyPerMassUnits.JperKg);
            this.AddIntermediate("Ideal Gas", "Relative Density", CalculateIdealGasRelativeDensity,
                true, new UTFactor(), FactorUnits.Decimal);
            this.AddIntermediate("Real Gas", "cp",
                "Specific Heat Capacity (constant pressure)", () => { return Cp * 1000.0; },
                true, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.JperKgK);
            this.AddIntermediate("Real Gas", "cv",
                "Specific Heat Capacity (constant volume)", () => { return Cv * 1000.0; },
                true, new UTEnergyPerMassTemperature(), EnergyPerMassTemperatureUnits.JperKgK);
            this.AddIntermediate("Real Gas", "gamma", "Ratio of Specific Heats", Gamma,
                true, new UTFactor(), FactorUnits.Decimal);
            this.AddIntermediate("Real Gas", "Enthalpy", () => { return H() * 1000.0; },
                true, new UTEnergyPerMass(), EnergyPerMassUnits.JperKg);
            this.AddIntermediate("Real Gas", "Relative Density", CalculateRelativeDensity,
                true, new UTFactor(), FactorUnits.Decimal);
            this.AddIntermediate("OutLinePressure", "Line Conditions", "CompMW",
                "Composition molecular weight", () => { return Mr; },
                true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            // These lambdas call PerformAgaCalculation before reading the fields it sets, so the
            // returned field reflects the current inputs rather than a previous evaluation.
            this.AddIntermediate("OutLinePressure", "Line Conditions", "SuperComp",
                "Supercompressibility", () =>
                { this.PerformAgaCalculation(); return supercompressibility; },
                true, new UTFactor(), FactorUnits.Decimal);
            this.AddIntermediate("BaseDensity", "Base Conditions", "BaseDensity",
                "Base density", () => { this.PerformAgaCalculation(); return baseDensity; },
                true, new UTDensity(), DensityUnits.Kgperm3);
            this.AddIntermediate("BaseDensity", "Base Conditions", "CompFactor",
                "Compressibility", () => { this.PerformAgaCalculation(); return baseCompressionFactor; },
                true, new UTFactor(), FactorUnits.Decimal);
            // d is multiplied by 1000 before it is reported against the kmol per m3 unit.
            this.AddIntermediate("OutLinePressure", "Line Conditions", "molardensity",
                "Molar Density", () => { return d * 1000.0; },
                true, new UTMolePerVolume(), MolePerVolumeUnits.kmolperm3);
            // Echoes the pressure and temperature inputs back as line-condition values, in kPa and
            // kelvin as registered.
            this.AddIntermediate("OutLinePressure", "Line Conditions", "OutLinePressure",
                "Pressure", () => { return (double)this.GetInput("LinePressure").InputUnit; },
                true, new UTPressure(), PressureUnits.kPa);
            this.AddIntermediate("OutLinePressure", "Line Conditions", "OutLineTemp",
                "Temperature", () => { return (double)this.GetInput("LineTemp").InputUnit; },
                true, new UTTemperature(), TemperatureUnits.Kelvin);
            this.AddIntermediate("OutLinePressure", "Line Conditions", "LineDensity",
                "Density", () => { this.PerformAgaCalculation(); return lineDensity; },
                true, new UTDensity(), DensityUnits.Kgperm3);
            this.AddIntermediate("OutLinePressure", "Line Conditions", "LineCompFactor",
                "Compressibility", () => { this.PerformAgaCalculation(); return lineCompressionFactor; },
                true, new UTFactor(), FactorUnits.Decimal);
        }
        /// <summary>
        /// Add main outputs produced by this calculation in addition to base class behaviour
        /// </summary>
        protected override void InitOutputs()
        {
            base.InitOutputs();
            // W and Kappa are passed as method groups. Kappa reads the W output by name, so W must
            // be registered for Kappa to evaluate.
            this.AddOutput("", "W", "Velocity of Sound", W, true, new UTVelocity(), VelocityUnits.MetresPerSec);
            this.AddOutput("", "kappa", "Isentropic Exponent", Kappa, true, new UTFactor(), FactorUnits.Decimal);

            // Following intermediates are not required
            this.GetOutput("CompMW").IsActive = false;
            this.GetOutput("SuperComp").IsActive = false;
            this.GetOutput("BaseDensity").IsActive = false;
            this.GetOutput("CompFactor").IsActive = false;
            this.GetOutput("OutLinePressure").IsActive = false;
            this.GetOutput("OutLineTemp").IsActive = false;
            this.GetOutput("LineDensity").IsActive = false;
            this.GetOutput("LineCompFactor").IsActive = false;
        }
        /// <summary>
        /// Add any constants required for calculation
        /// </summary>
        protected override void InitConstants()
        {
            // Unlike the other Init overrides, this one makes no base call. The gas constant is
            // registered in J per mol K and the air molar mass in kg per mol.
            this.AddConstant("", "", "gasconstant", "Gas Constant", () => { return 8.31451; },
                true, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
            this.AddConstant("", "", "mair", "Molar Mass of Air", () => { return 0.0289625; },
                true, new UTMassPerMole(), MassPerMoleUnits.KgPerMole);
        }
        #endregion

        #region Intermediate Calculation Methods
        private double CalcRhoAir()
        {
            // The indexers fix the units: C253.Calc_RhoAir always receives kelvin and MPa,
            // whatever units the inputs were entered in.
            double T = this.GetInput("BaseTemp").InputUnit[TemperatureUnits.Kelvin];
            double P = this.GetInput("BasePressure").InputUnit[PressureUnits.MPa];
            return C253.Calc_RhoAir(T, P);
        }

        private double CalculateRelativeDensity()
        {
            double RhoAir = this.CalcRhoAir();
            // Relative density at base conditions is the BaseDensity output divided by the air
            // density returned by CalcRhoAir.
            return (double)this.GetOutput("BaseDensity").OutputUnit / RhoAir;
        }

        private double CalculateIdealGasRelativeDensity()
        {
            // The ideal-gas relative density is a plain ratio of molar masses, with no
            // compressibility term.
            double Mr = this.Mr;
            double Mair = (double)this.GetConstant("mair").OutputUnit;
            return Mr / Mair;
        }
        #endregion

        #region Table Values and Retrieval Methods
        private DataTable GetDataTable(DataTables theTable)
        {   // Overload for fetching data tables
            // Every DataTables member has a case, so the null default is reached only by a value
            // cast from an int outside the enum.
            switch (theTable)
            {
                case DataTables.Components:
                    return Support.GetResourceDataTable("C175_Component");
                case DataTables.GK:
                    return Support.GetResourceDataTable("C175_GK");
                case DataTables.Table4:
                    return Support.GetResourceDataTable("C175_Table4");
                case DataTables.Table5:
                    return Support.GetResourceDataTable("C175_Table5");
                case DataTables.Table6:
                    return Support.GetResourceDataTable("C175_Table6");
                default:
                    return null;
            }
        }
        #endregion

        #region Validation
        private string AGA10LinePressureWarning()
        {
            double p = this.GetInput("LinePressure").InputUnit[PressureUnits.MPaGauge];
            // Both bounds are exclusive: exactly 0 or 138 MPa gauge passes. 150 MPa gauge, or any
            // negative gauge pressure, returns the warning.
            if (p < 0 || p > 138.0)
            {
                return "Out of expanded range";
            }
            // An empty string means no warning.
            return string.Empty;
        }
        #endregion

        #region AGA10 Supporting Equations
        /// <summary>
        /// Encapsulates several calculations of AGA8 variables
        /// </summary>
        private AGA8_94 aga8 { get { this.GetOutput("LineCompFactor"); return this.AGA8_94; } }

        /// <summary>
        /// A new array is built on every read from the current D. l1y and l3y read DG several times
        /// per term, and each read repeats this work.
        /// </summary>
        private double[] DG
        {
            get
            {
                double D = this.D;
                double[] outDG = new double[10];
                for (int i = 0; i < 5; i++)
                {   // Integration over density, so need to calculate values to be integrated, at each integration point
                    // Note that the returned array is packed so that the points for (1 + gk.root) come first,
                    // followed by the points for (1 - gk.root), so:
                    // (1 + gk.root): indices 0..4
                    // (1 - gk.root): indices 5..9
                    outDG[i] = 0.5 * (1.0 + this.gks[i].root) * D;
                    // Maps a root t from the interval -1..1 onto 0..D at both +t and -t. With t =
                    // 0.5 and D = 2.0, index i gets 1.5 and index i + 5 gets 0.5.
                    outDG[i + 5] = 0.5 * (1.0 - this.gks[i].root) * D;
                }
                return outDG;
            }
        }
        private double Eppp(int i, int j)
        {
            // The geometric mean of the two components' e values, scaled by the pair factor. For i
            // = j with Ep equal to 1.0 this is just e_i.
            double E1 = Math.Sqrt(this.table5[i].e * this.table5[j].e);
            return this.Ep[i, j] * E1;
        }
        /// <summary>
        /// Mixing function
        /// </summary>
        private double Gppp(int i, int j)
        {
            // The arithmetic mean of the two g values times Gp. For example, g_i = 0.2, g_j = 0.4
            // and Gp = 1 give 0.3.
            return this.Gp[i, j] * (this.table5[i].g + this.table5[j].g) * 0.5;
        }
        private double Bppp(int n, int i, int j)
        {
            // Each factor below has the form (x + 1 - p)^p, with p taken from row n. p = 0 gives 1
            // and p = 1 gives x, so row n switches each pair property in or out. For example, Gppp
            // = 0.3 gives 0.3 when g_n = 1 and 1 when g_n = 0.
            double a = this.table4[n].g;
            double b = Math.Pow(this.Gppp(i, j) + 1.0 - a, a);

            double m = this.table5[i].q;
            double h = this.table5[j].q;
            double o = this.table4[n].q;
            double c = Math.Pow(m * h + 1.0 - o, o);

            // f enters as a product of square roots, so each f value must be non-negative or
            // Math.Sqrt returns NaN.
            double l = Math.Sqrt(this.table5[i].f);
            double d = Math.Sqrt(this.table5[j].f);
            double r = this.table4[n].f;
            double e = Math.Pow((l * d) + 1.0 - r, r);

            double p = this.table5[i].s;
            double f = this.table5[j].s;
            double q = this.table4[n].s;
            double g = Math.Pow(p * f + 1.0 - q, q);

            double s = this.table5[i].w;
            double k = this.table5[j].w;
            double t = this.table4[n].w;
            double u = Math.Pow(s * k + 1.0 - t, t);

            return b * c * e * g * u;
        }
        /// <summary>
        /// Temperature term for row n: Cpp(n) times T to the power minus u_n. For example, u_n = 1
        /// and T = 300 give Cpp(n) / 300.
        /// </summary>
        private double sub1(int n) // GN 
        {
            double T = (double)this.GetInput("LineTemp").InputUnit;

            double uN = this.Cpp(n);
            double rN = this.table4[n].u;
            double T_rN = Math.Pow(T, -rN);

            return uN * T_rN;
        }
        /// <summary>
        /// Evaluated at the full reduced density D, not at a quadrature point as l1y does.
        /// </summary>
        private double sub2(int n)  // bN - cN kN (DG)^kN
        {
            double bN = this.table4[n].b;
            double cN = this.table4[n].c;
            double kN = this.table4[n].k;
            double D = this.D;

            return bN - cN * kN * Math.Pow(D, kN);
        }
        /// <summary>
        /// Math.Pow on Euler's number gives exp(-c D^k), equal to Math.Exp up to rounding.
        /// </summary>
        private double sub3(int n) // exp( -cN (DG)^kN ) 
        {
            double cN = this.table4[n].c;
            double kN = this.table4[n].k;
            double D = this.D;

            return Math.Pow(2.718281828459045, -cN * Math.Pow(D, kN));
        }
        /// <summary>
        /// Works at the full reduced density D. It divides B by K cubed, subtracts the temperature
        /// terms of rows 12..17, adds the density derivatives of rows 12..57, and then multiplies
        /// the bracket back by K cubed.
        /// </summary>
        private double dzdp(double B)
        {
            double summation1 = 0;
            double summation2 = 0;
            double summation3 = 0;
            double summation4 = 0;
            double local_sub1;
            double local_sub2;
            double local_sub3;

            double bN = 0;
            double cN = 0;
            double kN = 0;
            double rN = 0;

            double D = this.D;
            double Kpp = this.Kpp;

            for (int n = 12; n < 58; n++)
            {
                // Supplies b, c and k of row n to the dzdp helpers. sub1, sub2 and sub3 read their
                // own row values.
                this.GetTableValues(n, ref bN, ref cN, ref kN, ref rN);
                local_sub1 = sub1(n);
                local_sub2 = sub2(n);
                local_sub3 = sub3(n);

                // Only rows 12..17 contribute to summation1. Rows 18..57 appear only in the
                // derivative sums.
                if (n < 18) summation1 += local_sub1;

                summation2 += dzdp2(local_sub1, local_sub3, bN, cN, kN, D);
                summation3 += dzdp3(local_sub1, local_sub2, local_sub3, bN, D);
                summation4 += dzdp4(local_sub1, local_sub2, local_sub3, bN, cN, kN, D);
            }

            // The local Kpp is replaced by its cube here. For example, Kpp = 0.5 becomes 0.125, so
            // the result is B itself plus 0.125 times the signed sums.
            Kpp = Math.Pow(Kpp, 3.0);
            return Kpp * (B / Kpp - summation1 + summation2 + summation3 - summation4);
        }
        private void GetTableValues(int n, ref double b, ref double c, ref double k, ref double u) // Table 10
        {
            b = this.table4[n].b;
            c = this.table4[n].c;
            k = this.table4[n].k;
            u = this.table4[n].u;
        }
        /// <summary>
        /// Computes sub1 * (-c k^2 D^(k-1)) * D^b * sub3, which is the derivative of the
        /// exponential's argument carried through the row term.
        /// </summary>
        private double dzdp2(double sub1, double sub3, double b, double c, double k, double D)
        {
            double z1 = -c * Math.Pow(k, 2.0) * Math.Pow(D, (k - 1.0));
            double z2 = Math.Pow(D, b) * sub3;

            return sub1 * z1 * z2;
        }
        /// <summary>
        /// Computes sub1 * sub2 * b D^(b-1) * sub3, the term from differentiating the D^b power.
        /// </summary>
        private double dzdp3(double sub1, double sub2, double sub3, double b, double D)
        {
            double z = b * Math.Pow(D, (b - 1.0));

            return sub1 * sub2 * z * sub3;
        }
        /// <summary>
        /// Computes sub1 * sub2 * D^b * c k D^(k-1) * sub3, which dzdp subtracts.
        /// </summary>
        private double dzdp4(double sub1, double sub2, double sub3, double b, double c, double k, double D)
        {
            double z = Math.Pow(D, b) * c * k * Math.Pow(D, (k - 1.0));

            return sub1 * sub2 * z * sub3;
        }
        #endregion

        #region AGA10 Derivatives of Equation 2


        /// <summary>
        /// Reads the composition molar mass through the CompMW output. The callers multiply it by
        /// 1000 before dividing R, or the summed coefficients, by it.
        /// </summary>
        private double Mr
        {
            get
            {   // Composition Molecular Weight, as an Input
                // Methodology Section 3.2
                return (double)this.GetOutput("CompMW").OutputUnit;
            }
        }
        /// <summary>
        /// The algorithm then calculates variables Kpp, D, and d as identified in Equation 35:
        /// </summary>
        private double Kpp
        {
            // Every read goes through aga8, so the GetOutput call in that property runs first each
            // time.
            get { return this.aga8.Kpp; }
        }
        private double D
        {
            // Reduced density: for example, Kpp = 0.5 and d = 2.0 give 0.125 * 2.0 = 0.25.
            get { return Math.Pow(this.Kpp, 3.0) * this.d; }
        }
        /// <summary>
        /// 'Molar density given T, p and composition
        /// </summary>
        private double d
        {
            get {
                // PerformAgaCalculation runs before every read, so the uncorrected line density
                // returned here matches the current inputs.
                this.PerformAgaCalculation();
                return this.uncorrectedLineDensity;
            }
        }
        /// <summary>
        /// Ideal gas heat capacity at constant pressure
        /// </summary>
        /// <param name="n"> row </param>
        private double Cpp(int n)   // Cpp_n
        {
            // Multiplies a_n by four factors. Three use the (x + 1 - p)^p form on WW, q1p0 squared
            // and FF; the fourth raises UU to u_n. The local aN holds table4 g, gN holds q and tN
            // holds f.
            double TT = this.aga8.WW; // T/Tc
            double qq = this.aga8.q1p0; // sqrt( p0 / pc ) see also pg 24
            double FF = this.aga8.FF; // p/pc
            double UU = this.aga8.UU; // e/ec

            double e = this.table4[n].a;
            double aN = this.table4[n].g;
            double gN = this.table4[n].q;
            double tN = this.table4[n].f;
            double rN = this.table4[n].u;

            double f0 = Math.Pow(TT + 1.0 - aN, aN);
            double f1 = Math.Pow(Math.Pow(qq, 2.0) + 1.0 - gN, gN);
            double f2 = Math.Pow(FF + 1.0 - tN, tN);
            // With u_n = 0 this factor is 1 whatever UU is.
            double f3 = Math.Pow(UU, rN);

            return e * f0 * f1 * f2 * f3;
        }
        /// <summary>
        /// Second virial coefficient
        /// </summary>
        /// <remarks>
        /// Methodology Section 3.2
        /// </remarks>
        private double B
        {
            get
            {
                double ub, ubp, ubpp;
                // B, BpT and BppTT each run the full 18 x 21 x 21 loop and keep only one of its
                // three results.
                B_dB_d2B(out ub, out ubp, out ubpp);
                return ub;
            }
        }
        /// <summary>
        /// First derivative of B with respect to T
        /// </summary>
        /// <remarks>
        /// Methodology Section 3.3
        /// </remarks>
        private double BpT
        {
            get
            {
                double ub, ubp, ubpp;
                B_dB_d2B(out ub, out ubp, out ubpp);
                return ubp;
            }
        }
        /// <summary>
        /// Second derivative of B with respect to T
        /// </summary>
        /// <remarks>
        /// Methodology Section 3.4
        /// </remarks>
        private double BppTT
        {
            get
            {
                double ub, ubp, ubpp;
                B_dB_d2B(out ub, out ubp, out ubpp);
                return ubpp;
            }
        }
        /// <summary>
        /// Computes the virial coefficient and its first two temperature derivatives in one pass.
        /// Each row n contributes a_n T^(-u_n) S_n, where S_n sums over every ordered component
        /// pair, so both (i, j) and (j, i) are counted.
        /// </summary>
        private void B_dB_d2B(out double B, out double dB, out double d2B)
        {
            // First summation outer terms
            double a;
            double b;
            // Second summation outer terms
            double c;
            double e;
            // B_ijn
            double Eij;
            double Kij;
            double Bn;
            // Result terms
            double dT_nb;
            double dT_nb1;
            double dT_nb2;
            // Shared term T/K
            const double Kij_6th = 1.0; // WARNING K_6ij**0.333 defined as 1.0 over both i and j, this is not built into the calculation process 
            double T = (double)this.GetInput("LineTemp").InputUnit;

            B = 0;
            dB = 0;
            d2B = 0;

            for (int n = 0; n < 18; n++)
            {
                a = this.table4[n].a;
                b = this.table4[n].u;

                // Summation over i and j
                double innerSum = 0.0;
                for (int i = 0; i < 21; i++)
                {
                    for (int j = 0; j < 21; j++)
                    {
                        // NormalisedValues is offset by one: component i reads index i + 1, and
                        // index 0 is not read here.
                        c = this.aga8.NormalisedValues[i + 1] / 100.0; // Convert mol% to mol. fraction
                        e = this.aga8.NormalisedValues[j + 1] / 100.0;
                        Eij = this.Eppp(i, j);
                        // With the exponent fixed at 1.0, Kij is the plain product k_i k_j, which
                        // is then raised to 3/2. For example, k_i = k_j = 1 gives 1.
                        Kij = Math.Pow(this.table5[i].k * this.table5[j].k, Kij_6th);
                        Bn = this.Bppp(n, i, j);
                        innerSum = innerSum + (c * e * Math.Pow(Eij, b) * Math.Pow(Kij, 3.0/2.0) * Bn);
                    }
                }

                // The derivatives come from differentiating T^(-u). For u = 1 and T = 2: T^-1 =
                // 0.5, the first-derivative factor is -1 * 2^-2 = -0.25, and the second is -1 * -2
                // * 2^-3 = 0.25.
                dT_nb = Math.Pow(T, -b);
                B = B + (a * dT_nb * innerSum);

                dT_nb1 = Math.Pow(T, (-b - 1.0));
                dB = dB + (-b * a * dT_nb1 * innerSum);

                dT_nb2 = Math.Pow(T, -b - 2.0);
                d2B = d2B + ((-b * (-b - 1.0) * a * dT_nb2) * innerSum);
            }
        }
        #endregion

        #region AGA10 Derivatives of Equation 5
        private double vb
        {
            get
            {
                double vbo;
                double vbd;
                // vb returns vbo and vbp returns vbd; each read reruns vbo_vbd completely.
                vbo_vbd(out vbo, out vbd);
                return vbo;
            }
        }
        private double vbp
        {
            get
            {
                double vbo;
                double vbd;
                vbo_vbd(out vbo, out vbd);
                return vbd;
            }
        }
        /// <summary>
        /// Sums over rows 12..17 only. vbo adds u Cpp T^(-u-1), and vbd adds u(u+1) Cpp T^(-u-2),
        /// written here as -u(-u-1).
        /// </summary>
        private void vbo_vbd(out double vbo, out double vbd)
        {
            // First summation outer terms
            double a;
            double b;
            // Shared term T/K
            double T = (double)this.GetInput("LineTemp").InputUnit;

            vbo = 0;
            vbd = 0;
            for (int n = 12; n < 18; n++)
            {
                a = this.table4[n].u;
                b = this.Cpp(n);

                vbo = vbo + (a * b * Math.Pow(T, (-a - 1.0)));
                vbd = vbd + (-a * (-a - 1.0) * b * Math.Pow(T, (-a - 2.0)));
            }
        }
        #endregion

        #region AGA10 Derivatives of Equation 1
        /// <summary>
        /// pdz returns the first temperature derivative (pdo) and pdz2 the second (pdd). Each call
        /// recomputes both.
        /// </summary>
        private double pdz
        {
            get
            {
                double pdd;
                double pdo;
                this.pdd_pdo(out pdd, out pdo);
                return pdo;
            }
        }
        private double pdz2
        {
            get
            {
                double pdd;
                double pdo;
                this.pdd_pdo(out pdd, out pdo);
                return pdd;
            }
        }
        /// <summary>
        /// Computes first and second temperature derivatives
        /// </summary>
        /// <remarks>
        /// Methodology Section 3.5
        /// </remarks>
        /// <param name="pdd">Second derivative</param>
        /// <param name="pdo">First derivative</param>
        private void pdd_pdo(out double pdd, out double pdo)
        {
            // Temporary locals
            double nb, nc, nk, nr;
            // Result locals
            double C1n;
            double C2n;
            double C3n;
            // Shared term T/K
            double T = (double)this.GetInput("LineTemp").InputUnit;
            // The local named Kpp is assigned D, the reduced density, so every Kpp in this method
            // means D, not the size parameter.
            double Kpp = this.D;

            pdd = 0;
            pdo = 0;
            for (int n = 12; n < 58; n++)
            {
                nb = this.table4[n].b;
                nc = this.table4[n].c;
                nk = this.table4[n].k;

                // C1n equals sub2 and C2n equals sub3 times D^b, both at D. C3n is reused: first
                // for the second temperature derivative of Cpp T^(-u), then for the first.
                C1n = nb - nc * nk * Math.Pow(Kpp, nk);
                C2n = Math.Pow(Kpp, nb) * Math.Pow(2.718281828459045, -nc * Math.Pow(Kpp, nk));

                double ncpp = this.Cpp(n);
                nr = this.table4[n].u;
                C3n = -nr * (-nr - 1.0) * ncpp * Math.Pow(T, (-nr - 2.0));
                pdd = pdd + (C3n * C1n * C2n);

                C3n = -nr * ncpp * Math.Pow(T, (-nr - 1.0));
                pdo = pdo + (C3n * C1n * C2n);
            }
        }
        #endregion

        #region AGA10 Isentropic Exponent, Velocity of Sound Methodologies and Functions
        #region Integration Equations
        /// <summary>
        /// The same sum as pdo in pdd_pdo, but with DG[y] in place of D, which gives the integrand
        /// at quadrature point y. y must lie in 0..9.
        /// </summary>
        private double l1y(int y)
        {
            double T = (double)this.GetInput("LineTemp").InputUnit;

            double rN;
            double uN;
            double bN;
            double cN;
            double kN;

            double t0;
            double t1;
            double t2;
            double t3;
            double res;

            double result = 0.0;
            for (int n = 12; n < 58; n++)
            {
                rN = this.table4[n].u;
                uN = this.Cpp(n);
                bN = this.table4[n].b;
                cN = this.table4[n].c;
                kN = this.table4[n].k;

                t0 = Math.Pow(T, (-rN - 1)); // T to power of -N - 1
                t1 = -rN * uN * t0; // First term G_y outer
                // Each access to this.DG rebuilds the ten-point array; y selects one point from
                // it.
                t2 = Math.Pow(this.DG[y], kN); // Second term DG_k to power of k
                t3 = bN - (cN * kN * t2);   // Third term first part G_y inner

                double t4 = Math.Pow(this.DG[y], bN); // Fourth term DG_k to power of b
                double t5 = Math.Pow(2.718281828459045,-cN * t2); // fifth term exponential
                res = t1 * ((t3 * t4) * t5);			// sixth term and assembly, G_y
                result += res;
            }
            return result;
        }
        /// <summary>
        /// The second-derivative counterpart of l1y: the factor -u(-u-1) with T^(-u-2), evaluated
        /// at DG[y].
        /// </summary>
        private double l3y(int y)
        {
            double T = (double)this.GetInput("LineTemp").InputUnit;
            double rN;
            double uN;
            double bN;
            double cN;
            double kN;
            double t0;
            double t1;
            double t2;
            double t3;
            double res;
            double t4;
            double t5;

            double result = 0.0;
            for (int n = 12; n < 58; n++)
            {
                rN = this.table4[n].u;
                uN = this.Cpp(n);
                bN = this.table4[n].b;
                cN = this.table4[n].c;
                kN = this.table4[n].k;

                t0 = Math.Pow(T, (-rN - 2)); // T to power of -N - 2
                t2 = Math.Pow(this.DG[y], kN); // Second term DG_k to power of k
                // For example, u = 1 gives -1 * -2 = 2 times Cpp and T^-3.
                t1 = -rN * (-rN - 1) * uN * t0; // First term G_y outer
                t3 = bN - (cN * kN * t2);   // Third term first part G_y inner
                t4 = Math.Pow(this.DG[y], bN); // Fourth term DG_k to power of b
                t5 = Math.Pow(2.718281828459045, -cN * t2); // fifth term exponential
                res = t1 * ((t3 * t4) * t5);			// sixth term and assembly, G_y
                result += res;
            }
            return result;
        }
        /// <summary>
        /// Temperature-derivative integrand at point y: the virial part DG*BpT/Kpp^3, the DG*vb
        /// part, and the l1y sum. Dividing by Kpp cubed puts BpT on the reduced-density scale of
        /// DG.
        /// </summary>
        private double paradzy(int y)
        {
            return (this.DG[y] * this.BpT / Math.Pow(this.Kpp, 3.0)) + (this.DG[y] * this.vb) + l1y(y);
        }
        /// <summary>
        /// Second-derivative integrand. Here vbp is subtracted, while paradzy adds vb.
        /// </summary>
        private double parad2zy(int y)
        {
            return (this.DG[y] * this.BppTT / Math.Pow(this.Kpp, 3.0)) - (this.DG[y] * this.vbp) + l3y(y);
        }
        /// <summary>
        /// Integration evaluation for Cv
        /// </summary>
        /// <remarks>
        /// Methodology Section 3.7
        /// </remarks>
        /// <param name="y">Index</param>
        private double CVincy(int y)
        {
            // Divides by DG[y], so D = 0, which makes every point zero, yields NaN or infinity.
            // The weight comes from GKw and is shared by y and y + 5.
            double T = (double)this.GetInput("LineTemp").InputUnit;
            return (((2.0 * this.paradzy(y)) + (T * this.parad2zy(y))) / this.DG[y]) * this.GKw(y);
        }
        // Helper function to simplify translation of the calculation (avoides checking which statement a GKw cell exists in etc)
        private double GKw(int y)
        {
            // For example, y = 7 and y = 2 both use gks[2]. Any y above 9 throws
            // IndexOutOfRangeException.
            if (y > 4) return this.gks[y - 5].weight; else return this.gks[y].weight;
        }
        private double Hincy(int y)
        {   // Component for Enthalpy Integral
            // Enthalpy integrand: only the first temperature derivative, divided by the density
            // point and weighted the same way as CVincy.
            double a = this.paradzy(y);
            return a * (this.GKw(y) / this.DG[y]);
        }
        #endregion

        #region AGA10 Supporting Equations
        private double ZpT
        {
            get
            {
                // Temperature derivative of Z at line density: BpT times d, plus D times vb, plus
                // the residual pdz.
                return this.BpT * this.d + this.D * this.vb + this.pdz;
            }
        }
        private double ZppTT
        {
            get
            {
                // The second-derivative counterpart, with vbp subtracted and pdz2 added.
                return this.BppTT * this.d - this.D * this.vbp + this.pdz2;
            }
        }
        private double Zpp
        {
            // The density-derivative term computed from B by dzdp. Cp and W use it as Z + d * Zpp.
            get { return this.dzdp(this.B); }
        }
        #endregion

        #region Equations
        private double Cv
        {
            get
            {
                // Ideal Cp_id minus R/M times (1 + 0.5 D T * sum). The 0.5 * D factor scales the
                // quadrature from -1..1 onto the 0..D range used by DG.
                double T = (double)this.GetInput("LineTemp").InputUnit;
                // Convert components to J
                double R = (double)this.GetConstant("gasconstant").OutputUnit;
                // Convert mass to g
                double Mr = this.Mr * 1000.0;

                double summation = 0.0;
                // Ten points: indices 0..4 and 5..9 share their weights through GKw.
                for (int i = 0; i < 10; i++)
                {   // Loop over to integrate Cv_int, following GK quadrature
                    // Gaussian Kronrod quadrature, where GK.weight[i] is equiv. w_i * G(y_i)
                    // Defined over 10 rows, therefore max 10 points (5 int, 2 positions)
                    double Cv_int_y = this.CVincy(i);
                    summation += Cv_int_y;
                }
                double A = R / Mr;
                double B = 1.0 + 0.5 * this.D * T * summation;
                // For example, with a summation of 0 the result is Cp_id - R/M, the ideal-gas Cv.
                return Cp_id - A * B;
            }
        }
        /// <summary>
        /// Calculate C_p
        /// </summary>
        /// <remarks>
        /// Methodology section 3.6
        /// </remarks>
        private double Cp
        {
            get
            {
                double T = (double)this.GetInput("LineTemp").InputUnit;
                // Convert components to J
                double R = (double)this.GetConstant("gasconstant").OutputUnit;
                // Convert mass to g
                double Mr = this.Mr * 1000.0;
                // Cv is recomputed inside this getter. With ZpT = 0, Zpp = 0 and Z = 1, the
                // fraction is 1 and the result is Cv + R/M, the ideal-gas relation.
                double Z = this.aga8.LineCompressibility;

                double A = R / Mr;
                double B = Math.Pow(Z + (T * this.ZpT), 2.0);
                double C = Z + (this.d * this.Zpp);
                return Cv + A * (B / C);

            }
        }
        /// <summary>
        /// Ideal Hid plus R T/M times (Z - 1) minus the half-D-T weighted integral of Hincy. The
        /// local cpid holds Hid. For example, Z = 1 with a zero summation gives Hid exactly.
        /// </summary>
        private double H()
        {
            double cpid = Hid();
            double T = (double)this.GetInput("LineTemp").InputUnit;
            double R = (double)this.GetConstant("gasconstant").OutputUnit;
            double Mr = this.Mr * 1000;
            double Z = this.aga8.LineCompressibility;

            double summation = 0.0;
            for (int i = 0; i < 10; i++)
            {   // Loop over to integrate Cv_int, following GK quadrature
                // Gaussian Kronrod quadrature, where GK.weight[i] is equiv. w_i * G(y_i)
                // Defined over 10 rows, therefore max 10 points (5 int, 2 positions)
                double Hinc_y = this.Hincy(i);
                summation += Hinc_y;
            }

            double A = R * T / Mr;
            double B = (Z - 1.0) - 0.5 * this.D * T * summation;

            return cpid + A * B;
        }
        /// <summary>
        /// sqrt(R T Cp / (M Cv) * (Z + d Zpp)). The 1/1000 undoes the gram scaling, so B is Mr as
        /// read times Cv. With Z = 1 and Zpp = 0 this becomes sqrt(gamma R T / M).
        /// </summary>
        private double W()
        {
            double T = (double)this.GetInput("LineTemp").InputUnit;
            // Convert components to J
            double R = (double)this.GetConstant("gasconstant").OutputUnit;
            // Convert mass to g
            double Mr = this.Mr * 1000.0;
            double d = this.d;
            double Z = this.aga8.LineCompressibility;
            
            double A = R * T * Cp;
            double B = 1.0 / 1000.0 * Mr * Cv;
            double C = Z + d * this.Zpp;

            return Math.Sqrt((A / B) * C);
        }
        /// <summary>
        /// W^2 * M / (Z R T), where A equals Mr as read because the two factors of 1000 cancel. W
        /// is read through its registered output, not by calling W(). For an ideal gas this returns
        /// gamma.
        /// </summary>
        private double Kappa()
        {
            double T = (double)this.GetInput("LineTemp").InputUnit;
            double R = (double)this.GetConstant("gasconstant").OutputUnit;
            double Mr = this.Mr * 1000.0;
            double Z = this.aga8.LineCompressibility;
            // Velocity of sound in m/s, cv = J/(kg.K)
            double W = (double)this.GetOutput("W").OutputUnit;

            double A = 1.0 / 1000.0 * Mr;
            double B = Z * R * T;
            return Math.Pow(W, 2.0) * (A / B);
        }
        private double Gamma()
        {
            // Cp already evaluates Cv internally, so this runs the Cv integral twice.
            return Cp / Cv;
        }
        #endregion
        #endregion
        #region Ideal Gas Functions
        /// <summary>
        /// Sums, over all 21 components, each component's cp times its N intermediate, then scales
        /// by 4.184/(Mr*1000). The local coeffs array shadows the field, so this.coeffs still
        /// refers to the component table used for the name.
        /// </summary>
        private double Cp_id
        {
            get
            {
                double[] coeffs;
                double cpoj = 0.0;
                double ni;
                double Ci;
                double summation = 0;
                for (int i = 0; i < 21; i++)
                {
                    // In ComponentCoeff order this is b + c*S(d) + e*C(f) + g*S(h) + i*C(j), where
                    // S and C are Cpid_Sinh and Cpid_Cosh.
                    coeffs = this.PopulateCoeffs(i);
                    // Coeff 4.184 is conversion from Calories to Joules
                    cpoj = coeffs[0] + coeffs[1] * this.Cpid_Sinh(coeffs[2]) + coeffs[3] * this.Cpid_Cosh(coeffs[4])
                         + coeffs[5] * this.Cpid_Sinh(coeffs[6]) + coeffs[7] * this.Cpid_Cosh(coeffs[8]);
                    // Builds the intermediate name from the component code plus N, for example
                    // Methane to CH4 to CH4N, so all 21 names must resolve.
                    ni = (double)this.GetIntermediate(this.ComponentCodeLookUp(this.coeffs[i].component) + "N").OutputUnit;
                    Ci = cpoj * ni;
                    summation += Ci;
                }
                return (4.184 / (this.Mr * 1000.0) * summation);
            }
        }
        /// <summary>
        /// Return coefficients specifically for the component at the index of n
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        private double[] PopulateCoeffs(int n)
        {
            // Copies the coefficients in ComponentCoeff order: 0..8 hold b..j, 9 holds a and 10
            // holds k.
            double[] outCoeffs = new double[11];
            for (int i = 0; i < 11; i++)
            {
                outCoeffs[i] = this.ComponentCoeff(n, i);
            }
            return outCoeffs;
        }
        private double Cpid_Sinh(double coeff)
        {
            double T = (double)this.GetInput("LineTemp").InputUnit;
            // Returns (x / sinh x)^2 with x = coeff / T. For example, coeff = T gives x = 1 and
            // about 0.724. A zero coefficient gives 0/0, which is NaN.
            double b = coeff / T;
            double Hsinh = Math.Sinh(b);
            return Math.Pow((b / Hsinh), 2.0);
        }
        private double Cpid_Cosh(double coeff)
        {
            double T = (double)this.GetInput("LineTemp").InputUnit;
            // Returns (x / cosh x)^2 with x = coeff / T. For example, x = 1 gives about 0.420, and
            // a zero coefficient gives 0.
            double b = coeff / T;
            double Hcosh = Math.Cosh(b);
            return Math.Pow((b / Hcosh), 2.0);
        }
        /// <summary>
        /// The integrated counterpart of Cp_id: a + b T + c d coth(d/T) - e f tanh(f/T) + g h
        /// coth(h/T) - i j tanh(j/T), weighted by the N intermediates and scaled like Cp_id.
        /// </summary>
        private double Hid()
        {
            double T = (double)this.GetInput("LineTemp").InputUnit;
            double[] coeffs;
            double ni;

            double sum = 0.0;
            double hid1j = 0.0;
            for (int i = 0; i < 21; i++)
            {
                coeffs = this.PopulateCoeffs(i);
                ni = (double)this.GetIntermediate(this.ComponentCodeLookUp(this.coeffs[i].component) + "N").OutputUnit;
                hid1j = coeffs[9] // The "out" variable, constant setting
                      + coeffs[0] * T
                      + coeffs[1] * coeffs[2] * this.Hid_Coth(coeffs[2])
                      - coeffs[3] * coeffs[4] * this.Hid_Tanh(coeffs[4])
                      + coeffs[5] * coeffs[6] * this.Hid_Coth(coeffs[6])
                      - coeffs[7] * coeffs[8] * this.Hid_Tanh(coeffs[8]);
                sum += ni * hid1j;
            }
            return 4.184 / (this.Mr * 1000.0) * sum;
        }
        private double Hid_Coth(double coeff)
        {
            double T = (double)this.GetInput("LineTemp").InputUnit;
            // Passes coeff / T to Support.HyperbolicCotangent.
            return Support.HyperbolicCotangent(coeff / T);
        }
        private double Hid_Tanh(double coeff)
        {
            double T = (double)this.GetInput("LineTemp").InputUnit;
            // Math.Tanh of coeff / T; Hid subtracts these terms.
            return Math.Tanh(coeff / T);
        }
        #endregion
    }
}
