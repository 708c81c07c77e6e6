/*
 * Computes the dew point temperature of a gas mixture at a given pressure, and its cricondentherm,
 * from a composition entered as percentages per component, using either a Peng-Robinson or a
 * Redlich-Kwong-Soave cubic equation of state. The constructor loads component constants from a
 * resource table. Interaction parameters come from a second table, reloaded on every run.
 * PopulateZX turns the active inputs into a normalised feed composition and caches it in ZX. Each
 * solved output calls Calculate, which refreshes Kij, forces ZX to be rebuilt and then runs
 * SolveDewTemp, or the CriconT pressure search that probes dew temperatures through dfridr. The
 * feed, liquid and vapour outputs read VLEResults, which SolveVLE fills from a phase split at
 * fixed temperature and pressure.
 */
using System;
using System.Linq;
using Mitevik.UnitConverter;
using Mitevik.Pelrevo.ICalculation;


namespace Mitevik.Pelrevo.Calculation.Impl
{
    /// <summary>
    /// The shared arrays are sized once from the component table's row count, and every solver
    /// reads ZX, Tc, Pc, Omega and Kij directly rather than as arguments. PopulateKij and
    /// PopulateZX must therefore have run before any solver call, which Calculate arranges.
    /// </summary>
    public class C034 :
        Calculation
    {

        /// <summary>
        /// The constructor copies these constants into the base-class properties, and CalcCRef also
        /// names both resource tables.
        /// </summary>
        public const string CalcTitle = "Hydrocarbon Dew Point Calculation";
        public const string CalcCRef = "C034";
        public const string CalcFRef = "F047";
        public const string CalcKRef = null;
        public const int CalcRevision = 1;
        /// <summary>
        /// The constructor parses this with the en-GB culture, so the string is read day first.
        /// </summary>
        public const string CalcLastModified = "06/08/2014";



        /// <summary>
        /// Critical temperature per component, read from the TcK column and stored at the table's
        /// Order value minus one; SolveEOS and InitialX compare it directly with T, so T must be on
        /// the same scale.
        /// </summary>
        double[] Tc;
        /// <summary>
        /// Critical pressure from the Pcatm column; InitialX divides it by the run pressure and
        /// SolveEOS uses its inverse, so any pressure passed to the solvers must be in this
        /// column's unit.
        /// </summary>
        double[] Pc;
        /// <summary>
        /// Acentric factor per component, used both in the EOS temperature term and in InitialX's
        /// starting K-values.
        /// </summary>
        double[] Omega;
        /// <summary>
        /// One larger than NC in each dimension because the interaction table numbers components
        /// from 1; SolveEOS reads Kij[i + 1, j + 1]. Pairs that are absent from the table keep
        /// their earlier value, which is zero on a new instance.
        /// </summary>
        double[,] Kij;
        /// <summary>
        /// Molar mass per component, used to form the mean molar masses in SolveVLE.
        /// </summary>
        double[] MW;

        /// <summary>
        /// Fraction of the feed in each of the five composition groups, indexed by
        /// compositionGroup; after PopulateZX divides by the total they sum to 1. The array is
        /// recreated on every rebuild of ZX.
        /// </summary>
        double[] normalised;
        /// <summary>
        /// Feed composition in percent, scaled so that the entries sum to 100 and indexed by Order
        /// minus one; the solvers normalise it back to fractions where they need them.
        /// </summary>
        double[] ZX;

        /// <summary>
        /// PopulateZX uses the IUPAC_Group column of the component table as an index into
        /// normalised, so these values must keep the numbering shown.
        /// </summary>
        private enum compositionGroup
        {
            Paraffins,        // 0
            Aromatics,        // 1
            Naphthenes,       // 2
            Non_Organics, 	  // 3
            Sulfur_Compounds, // 4
        }

        /// <summary>
        /// One record per phase; VLEResults holds three of them, indexed by ePart.
        /// </summary>
        private struct VLEResultsType
        {
            public double amount;   //L/MMscf
            public double fraction; //mole fraction
            public double meanMolMass;
            public double Z;
            public double densityMass;
            public double densityMole;
        }


        /// <summary>
        /// The solvers set these codes as follows: eerr1 for no convergence, eerr2 for no EOS root
        /// or no start estimate, eerr3 for a component whose terms exceed 100 in both phases, eerr4
        /// for phases too alike or a negative liquid fraction, eerr5 for more than 200 passes,
        /// eerr6 for a temperature below 0.1, and eerr7 for a pressure below 1e-20.
        /// </summary>
        private enum eError
        {
            eerrOK = 0,
            eerr1 = 1,
            eerr2 = 2,
            eerr3 = 3,
            eerr4 = 4,
            eerr5 = 5,
            eerr6 = 6,
            eerr7 = 7
        }
        /// <summary>
        /// Indexes VLEResults and chooses the starting density in SolveForDensity; SolveEOS swaps
        /// phases by taking 3 minus the value, so eVapour and eLiquid must stay 1 and 2.
        /// </summary>
        private enum ePart
        {
            eFeed = 0,
            eVapour = 1,
            eLiquid = 2
        }
        /// <summary>
        /// Calculate acts on DewTemp and Cricondentherm; SetWarnings also has a branch for
        /// VapourLiquidEquilibrium.
        /// </summary>
        private enum eSolveFor
        {
            VapourLiquidEquilibrium = 0,
            DewTemp  = 1,
            Cricondentherm  = 2
        }

        /// <summary>
        /// SolveEOS divides the density root from SolveForDensity by this value to get the molar
        /// density it returns.
        /// </summary>
        const double RR = 0.08205783370342956;
        /// <summary>
        /// Component count, equal to the row count of the component table at construction; every
        /// per-component array has this length.
        /// </summary>
        int NC;
        /// <summary>
        /// Cache flag for PopulateZX: while it is true, ZX and normalised are reused, and only
        /// Calculate sets it back to false.
        /// </summary>
        bool zxPopulated;
        /// <summary>
        /// Feed, vapour and liquid results written by SolveVLE and read by the property outputs and
        /// intermediates; they hold zeros until SolveVLE runs.
        /// </summary>
        VLEResultsType[] VLEResults;


        public C034()
        {
            Title = CalcTitle;
            CRef = CalcCRef;
            FRef = CalcFRef;
            KRef = CalcKRef;
            Revision = CalcRevision;
            LastModified = DateTime.Parse(CalcLastModified, new System.Globalization.CultureInfo("en-GB", false));

            System.Data.DataTable dt = GetC034ResourceDataTable;
            // NC is fixed here; PopulateZX later walks the first NC rows of a fresh read of the
            // same table, so both reads must have the same row count.
            NC = dt.Rows.Count;

            Tc = new double[NC];
            Pc = new double[NC];
            Omega = new double[NC];
            Kij = new double[NC + 1, NC + 1];
            MW = new double[NC];

            ZX = new double[NC];
            zxPopulated = false;

            // Three entries, one for each ePart value.
            VLEResults = new VLEResultsType[3];

            //Populate arrays
            object a;
            // For each position from 1 to NC, the inner loop scans every row for the one whose
            // Order matches. Row order in the table therefore does not matter; if two rows share
            // an Order the first one wins, and a missing Order leaves that slot at zero. The cells
            // are cast to string before parsing, so they must hold text in invariant-culture
            // number format.
            for (int i = 1; i <= NC; i++)
            {
                for (int j = 0; j < NC; j++)
                {
                    a = dt.Rows[j]["Order"];
                    if (int.Parse((string)a, System.Globalization.CultureInfo.InvariantCulture) == i)
                    {
                        a = dt.Rows[j]["TcK"];
                        Tc[i - 1] = double.Parse((string)a, System.Globalization.CultureInfo.InvariantCulture);
                        a = dt.Rows[j]["Pcatm"];
                        Pc[i - 1] = double.Parse((string)a, System.Globalization.CultureInfo.InvariantCulture);
                        a = dt.Rows[j]["MolWt"];
                        MW[i - 1] = double.Parse((string)a, System.Globalization.CultureInfo.InvariantCulture);
                        a = dt.Rows[j]["acentric_factor"];
                        Omega[i - 1] = double.Parse((string)a, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Simple and Peng-Robinson are passed true here. SolveEOS and PopulateKij look up the EOS
        /// options by these exact names, and InitActivations does the same for the composition
        /// options.
        /// </summary>
        protected override void InitOptionGroups()
        {
            OptionGroup composition = AddOptionGroup(OptionGroupType.Radio, "Composition", true);
            OptionGroup equation = AddOptionGroup(OptionGroupType.Radio, "EOS Method", true);

            composition.AddOption("Simple", true);
            composition.AddOption("Extended", false);
            equation.AddOption("Peng-Robinson", true);
            equation.AddOption("Redlich-Kwong-Soave", false);
        }


        /// <summary>
        /// Pressure is entered as gauge with a default of 0 barg, and the solvers read it back in
        /// bara. PopulateZX finds each component input by the table's Component_Name with its
        /// commas removed, so keys omit the commas that the display names keep: for example, the
        /// table name 2,2-Dimethylbutane maps to the key 22-Dimethylbutane.
        /// </summary>
        protected override void InitInputs()
        {
            AddInput("Pressure", 0d, true, new UTPressure(), PressureUnits.barg);
            // Paraffins
            AddInput("Paraffins", "Methane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "Ethane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "Propane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Butane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "iso-Butane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Pentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "iso-Pentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "neo-Pentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Hexane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "2-Methylpentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "3-Methylpentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "22-Dimethylbutane", "2,2-Dimethylbutane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "23-Dimethylbutane", "2,3-Dimethylbutane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "24-Dimethylpentane", "2,4-Dimethylpentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "223-Trimethylbutane", "2,2,3-Trimethylbutane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "33-Dimethylpentane", "3,3-Dimethylpentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "23-Dimethylpentane", "2,3-Dimethylpentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "3-Methylhexane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "3-Ethylpentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "2-Methylhexane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "22-Dimethylpentane", "2,2-Dimethylpentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Heptane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Octane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Nonane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Decane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Undecane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Dodecane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Tridecane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Tetradecane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Pentadecane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Hexadecane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Heptadecane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Octadecane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Nonadecane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Paraffins", "n-Icosane", 0, false, new UTFactor(), FactorUnits.PerCent);
            // Aromatics
            AddInput("Aromatics", "Benzene", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Aromatics", "Toluene", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Aromatics", "Ethylbenzene", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Aromatics", "o-Xylene", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Aromatics", "m-Xylene", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Aromatics", "p-Xylene", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Aromatics", "124-Trimethylbenzene", "1,2,4-Trimethylbenzene", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Aromatics", "135-Trimethylbenzene", "1,3,5-Trimethylbenzene", 0, false, new UTFactor(), FactorUnits.PerCent);
            // Naphthenes
            AddInput("Naphthenes", "Cyclohexane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Naphthenes", "Methylcyclopentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Naphthenes", "11-Dimethylcyclopentane", "1,1-Dimethylcyclopentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Naphthenes", "Ethylcyclopentane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Naphthenes", "Methylcyclohexane", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Naphthenes", "Ethylcyclohexane", 0, false, new UTFactor(), FactorUnits.PerCent);
            // Non-Organics
            AddInput("Non-Organics", "Hydrogen", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Non-Organics", "Nitrogen", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Non-Organics", "Water", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Non-Organics", "Hydrogen Sulfide", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Non-Organics", "Carbon Monoxide", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Non-Organics", "Carbon Dioxide", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Non-Organics", "Oxygen", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Non-Organics", "Helium", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Non-Organics", "Neon", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Non-Organics", "Argon", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Non-Organics", "Carbonyl Sulfide", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Non-Organics", "Carbon Disulfide", 0, false, new UTFactor(), FactorUnits.PerCent);
            // Sulfur Compounds
            AddInput("Sulfur Compounds", "Methyl Mercaptan", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Sulfur Compounds", "Ethyl Mercaptan", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Sulfur Compounds", "n-Propyl Mercaptan", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Sulfur Compounds", "iso-Propyl Mercaptan", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Sulfur Compounds", "n-Butyl Mercaptan", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Sulfur Compounds", "iso-Butyl Mercaptan", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Sulfur Compounds", "t-Butyl Mercaptan", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Sulfur Compounds", "Dimethyl Sulfide", 0, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Sulfur Compounds", "Diethyl Sulfide", 0, false, new UTFactor(), FactorUnits.PerCent);
        }

        protected override void InitConstants()
        {
            // None used
        }

        /// <summary>
        /// The group totals come from PopulateZX's normalised array; the feed, liquid and vapour
        /// values are read from VLEResults without running any solver.
        /// </summary>
        protected override void InitIntermediates()
        {
            AddIntermediate("Normalised Totals", "Paraffins", () => { return Paraffins_NT(); }, false, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("Normalised Totals", "Aromatics", () => { return Aromatics_NT(); }, false, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("Normalised Totals", "Naphthenes", () => { return Naphthenes_NT(); }, false, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("Normalised Totals", "Non-Organics", () => { return Nonorganics_NT(); }, false, new UTFactor(), FactorUnits.PerCent);
            AddIntermediate("Normalised Totals", "Sulfur Compounds", () => { return Sulfurcompounds_NT(); }, false, new UTFactor(), FactorUnits.PerCent);

            AddIntermediate("Feed", "Average molar mass F", () => { return AverageMolarMassF(); }, false, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            AddIntermediate("Feed", "Molar Density F", () => { return MolarDensityF(); }, false, new UTMolePerVolume(), MolePerVolumeUnits.kmolperm3);

            AddIntermediate("Liquid", "Average molar mass L", () => { return AverageMolarMassL(); }, false, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            AddIntermediate("Liquid", "Molar Density L", () => { return MolarDensityL(); }, false, new UTMolePerVolume(), MolePerVolumeUnits.kmolperm3);

            AddIntermediate("Vapour", "Average molar mass V", () => { return AverageMolarMassV(); }, false, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
            AddIntermediate("Vapour", "Molar Density V", () => { return MolarDensityV(); }, false, new UTMolePerVolume(), MolePerVolumeUnits.kmolperm3);
        }

        /// <summary>
        /// The first three outputs each start a full Calculate when they are evaluated, so the two
        /// cricondentherm outputs each run the whole pressure search separately. The remaining
        /// outputs only read VLEResults.
        /// </summary>
        protected override void InitOutputs()
        {
            AddOutput("Dew Point", "Dew Point Temperature", "Temperature", () => { return DewPointTemperature(); }, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddOutput("Cricondentherm", "CricondenthermTemperature", "Temperature", () => { return CricondenthermTemperature(); }, true, new UTTemperature(), TemperatureUnits.Celcius);
            AddOutput("Cricondentherm", "CricondenthermPressure", "Pressure", () => { return CricondenthermPressure(); }, true, new UTPressure(), PressureUnits.barg);

         
            AddOutput("Feed", "Fraction F", () => { return FractionF(); }, false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Feed", "Compressibility Factor F", () => { return CompressibilityFactorF(); }, false, new UTFactor(), FactorUnits.Decimal);
            AddOutput("Feed", "Mass Density F", () => { return MassDensityF(); }, false, new UTDensity(), DensityUnits.Kgperm3);

            AddOutput("Liquid", "Liquid formed per volume of feed", () => { return LiquidFormed(); }, false, new UTNormalDensity(), NormalDensityUnits.Kgperm3);
            AddOutput("Liquid", "Fraction L", () => { return FractionL(); }, false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Liquid", "Compressibility Factor L", () => { return CompressibilityFactorL(); }, false, new UTFactor(), FactorUnits.Decimal);
            AddOutput("Liquid", "Mass Density L", () => { return MassDensityL(); }, false, new UTDensity(), DensityUnits.Kgperm3);

            AddOutput("Vapour", "Fraction V", () => { return FractionV(); }, false, new UTFactor(), FactorUnits.PerCent);
            AddOutput("Vapour", "Compressibility Factor V", () => { return CompressibilityFactorV(); }, false, new UTFactor(), FactorUnits.Decimal);
            AddOutput("Vapour", "Mass Density V", () => { return MassDensityV(); }, false, new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// Simple activates 18 paraffins (methane to n-pentadecane plus the butane and pentane
        /// isomers), nine non-organics, and the Paraffins and Non-Organics totals. Extended
        /// activates every component input and all five totals. PopulateZX counts only inputs whose
        /// IsActive is true, so these lists decide which components enter the feed under each
        /// option.
        /// </summary>
        protected override void InitActivations()
        {
            OptionGroup cg = GetOptionGroup("Composition");
            Option om1 = cg.GetOption("Simple");
            Option om2 = cg.GetOption("Extended");

            om1.Activates(GetInput("Methane"));
            om1.Activates(GetInput("Ethane"));
            om1.Activates(GetInput("Propane"));
            om1.Activates(GetInput("n-Butane"));
            om1.Activates(GetInput("iso-Butane"));
            om1.Activates(GetInput("n-Pentane"));
            om1.Activates(GetInput("iso-Pentane"));
            om1.Activates(GetInput("neo-Pentane"));
            om1.Activates(GetInput("n-Hexane"));
            om1.Activates(GetInput("n-Heptane"));
            om1.Activates(GetInput("n-Octane"));
            om1.Activates(GetInput("n-Nonane"));
            om1.Activates(GetInput("n-Decane"));
            om1.Activates(GetInput("n-Undecane"));
            om1.Activates(GetInput("n-Dodecane"));
            om1.Activates(GetInput("n-Tridecane"));
            om1.Activates(GetInput("n-Tetradecane"));
            om1.Activates(GetInput("n-Pentadecane"));

            om1.Activates(GetInput("Hydrogen"));
            om1.Activates(GetInput("Nitrogen"));
            om1.Activates(GetInput("Water"));
            om1.Activates(GetInput("Hydrogen Sulfide"));
            om1.Activates(GetInput("Carbon Monoxide"));
            om1.Activates(GetInput("Carbon Dioxide"));
            om1.Activates(GetInput("Oxygen"));
            om1.Activates(GetInput("Argon"));

            om1.Activates(GetInput("Helium"));

            // Under Simple only these two totals are activated, matching the groups of the inputs
            // that Simple activates.
            om1.Activates(GetIntermediate("Paraffins"));
            om1.Activates(GetIntermediate("Non-Organics"));

            om2.Activates(GetInput("Methane"));
            om2.Activates(GetInput("Ethane"));
            om2.Activates(GetInput("Propane"));
            om2.Activates(GetInput("n-Butane"));
            om2.Activates(GetInput("iso-Butane"));
            om2.Activates(GetInput("n-Pentane"));
            om2.Activates(GetInput("iso-Pentane"));
            om2.Activates(GetInput("neo-Pentane"));
            om2.Activates(GetInput("n-Hexane"));
            om2.Activates(GetInput("2-Methylpentane"));
            om2.Activates(GetInput("3-Methylpentane"));
            om2.Activates(GetInput("22-Dimethylbutane"));
            om2.Activates(GetInput("23-Dimethylbutane"));
            om2.Activates(GetInput("24-Dimethylpentane"));
            om2.Activates(GetInput("223-Trimethylbutane"));
            om2.Activates(GetInput("33-Dimethylpentane"));
            om2.Activates(GetInput("23-Dimethylpentane"));
            om2.Activates(GetInput("3-Methylhexane"));
            om2.Activates(GetInput("3-Ethylpentane"));
            om2.Activates(GetInput("2-Methylhexane"));
            om2.Activates(GetInput("22-Dimethylpentane"));
            om2.Activates(GetInput("n-Heptane"));
            om2.Activates(GetInput("n-Octane"));
            om2.Activates(GetInput("n-Nonane"));
            om2.Activates(GetInput("n-Decane"));
            om2.Activates(GetInput("n-Undecane"));
            om2.Activates(GetInput("n-Dodecane"));
            om2.Activates(GetInput("n-Tridecane"));
            om2.Activates(GetInput("n-Tetradecane"));
            om2.Activates(GetInput("n-Pentadecane"));
            om2.Activates(GetInput("n-Hexadecane"));
            om2.Activates(GetInput("n-Heptadecane"));
            om2.Activates(GetInput("n-Octadecane"));
            om2.Activates(GetInput("n-Nonadecane"));
            om2.Activates(GetInput("n-Icosane"));

            // Aromatics
            om2.Activates(GetInput("Benzene"));
            om2.Activates(GetInput("Toluene"));
            om2.Activates(GetInput("Ethylbenzene"));
            om2.Activates(GetInput("o-Xylene"));
            om2.Activates(GetInput("m-Xylene"));
            om2.Activates(GetInput("p-Xylene"));
            om2.Activates(GetInput("124-Trimethylbenzene"));
            om2.Activates(GetInput("135-Trimethylbenzene"));

            // Naphthenes
            om2.Activates(GetInput("Cyclohexane"));
            om2.Activates(GetInput("Methylcyclopentane"));
            om2.Activates(GetInput("11-Dimethylcyclopentane"));
            om2.Activates(GetInput("Ethylcyclopentane"));
            om2.Activates(GetInput("Methylcyclohexane"));
            om2.Activates(GetInput("Ethylcyclohexane"));

            // Non Organics
            om2.Activates(GetInput("Hydrogen"));
            om2.Activates(GetInput("Nitrogen"));
            om2.Activates(GetInput("Water"));
            om2.Activates(GetInput("Hydrogen Sulfide"));
            om2.Activates(GetInput("Carbon Monoxide"));
            om2.Activates(GetInput("Carbon Dioxide"));
            om2.Activates(GetInput("Oxygen"));
            om2.Activates(GetInput("Helium"));
            om2.Activates(GetInput("Neon"));
            om2.Activates(GetInput("Argon"));
            om2.Activates(GetInput("Carbonyl Sulfide"));
            om2.Activates(GetInput("Carbon Disulfide"));

            // Sulfur Compounds
            om2.Activates(GetInput("Methyl Mercaptan"));
            om2.Activates(GetInput("Ethyl Mercaptan"));
            om2.Activates(GetInput("n-Propyl Mercaptan"));
            om2.Activates(GetInput("iso-Propyl Mercaptan"));
            om2.Activates(GetInput("n-Butyl Mercaptan"));
            om2.Activates(GetInput("iso-Butyl Mercaptan"));
            om2.Activates(GetInput("t-Butyl Mercaptan"));
            om2.Activates(GetInput("Dimethyl Sulfide"));
            om2.Activates(GetInput("Diethyl Sulfide"));
            
            om2.Activates(GetIntermediate("Paraffins"));
            om2.Activates(GetIntermediate("Aromatics"));
            om2.Activates(GetIntermediate("Naphthenes"));
            om2.Activates(GetIntermediate("Non-Organics"));
            om2.Activates(GetIntermediate("Sulfur Compounds"));
        }


        /// <summary>
        /// Each group total calls PopulateZX first so that a value exists even before any solve.
        /// Once the cache is set the call returns at once, so a total read before Calculate
        /// reflects the inputs at the first rebuild. If PopulateZX fails on a zero total, the
        /// entries are left undivided.
        /// </summary>
        double Paraffins_NT()
        {
            PopulateZX();
            return normalised[(int)compositionGroup.Paraffins];
        }
        double Aromatics_NT()
        {
            PopulateZX();
            return normalised[(int)compositionGroup.Aromatics];
        }
        double Naphthenes_NT()
        {
            PopulateZX();
            return normalised[(int)compositionGroup.Naphthenes];
        }
        double Nonorganics_NT()
        {
            PopulateZX();
            return normalised[(int)compositionGroup.Non_Organics];
        }
        double Sulfurcompounds_NT()
        {
            PopulateZX();
            return normalised[(int)compositionGroup.Sulfur_Compounds];
        }

        /// <summary>
        /// Returns the solved dew temperature, or NaN if the solver reported an error or the
        /// composition total was zero.
        /// </summary>
        private double DewPointTemperature()
        {
            double res = 0.0;
            // The input is read in bara and turned into atm, the unit of the Pc table used by the solvers.
            double temp = GetInput("Pressure").InputUnit[PressureUnits.bara] / 1.01325;
            // res goes in as 0, but SolveDewTemp always restarts from 298.15, so the starting
            // value has no effect.
            Calculate(ref res, ref temp, eSolveFor.DewTemp);
            return res;
        }

        /// <summary>
        /// The pressure read here is replaced, because CriconT starts its own search at 500. The
        /// result is the dew temperature left by the last solve in that search, or NaN on failure.
        /// </summary>
        private double CricondenthermTemperature()
        {
            double res = 0.0;
            double temp = GetInput("Pressure").InputUnit[PressureUnits.bara];
            Calculate(ref res, ref temp, eSolveFor.Cricondentherm);
            return res;
        }

        /// <summary>
        /// Repeats the full cricondentherm search and returns the pressure instead of the
        /// temperature.
        /// </summary>
        private double CricondenthermPressure()
        {
            // res is temperature
            double res = 0.0;
            double temp = GetInput("Pressure").InputUnit[PressureUnits.bara];
            // CriconT leaves temp at the last bisection midpoint, in the unit of the Pc table; the
            // return multiplies it by 101325, and a NaN stays NaN.
            Calculate(ref res, ref temp, eSolveFor.Cricondentherm);
            // dump into pressure outputunit
            return temp * 101325;
        }

        /// <summary>
        /// Shared driver for the solved outputs. It clears stale warnings, reloads Kij for the
        /// current EOS option, forces ZX to be rebuilt from the current inputs and dispatches on
        /// solveFor. T and P are in-out so the caller receives the solver's values. With a zero
        /// composition total both become NaN, but the returned code is still eerrOK.
        /// </summary>
        private eError Calculate(ref double T, ref double P, eSolveFor solveFor)
        {
            var Pc = GetInput("Pressure");
            // Every run clears the Pressure warnings first, so a PressureTooLow added during one
            // output's run is removed when another output runs Calculate afterwards.
            Pc.Warnings.Clear();

            eError R = eError.eerrOK;
            // Must run before any solver, because SolveEOS reads Kij directly and the EOS option
            // may have changed since the last run.
            PopulateKij();
            // Clearing the flag makes PopulateZX re-read every input, so a composition cached
            // earlier is not reused.
            zxPopulated = false;

            if (PopulateZX())
            {
                if (solveFor == eSolveFor.DewTemp)
                {
                    var d2 = GetOutput("Dew Point Temperature");
                    d2.Warnings.Clear();

                    R = SolveDewTemp(ref T, ref P);
                    if (R != eError.eerrOK)
                    {
                        SetWarnings(R, eSolveFor.DewTemp);
                        // A failed solve reports NaN rather than a partial temperature.
                        T = double.NaN;
                    }
                }
                else if (solveFor == eSolveFor.Cricondentherm)
                {
                    var d2 = GetOutput("CricondenthermTemperature");
                    d2.Warnings.Clear();
                    var p2 = GetOutput("CricondenthermPressure");
                    p2.Warnings.Clear();
                    // CriconT overwrites both T and P.
                    R = CriconT(ref T, ref P);
                    if (R != eError.eerrOK)
                    {
                        SetWarnings(R, eSolveFor.Cricondentherm);
                        T = double.NaN;
                        P = double.NaN;
                    }
                }
            }
            else
            {
                T = double.NaN;
                P = double.NaN;
            }
            return R;
        }

        /// <summary>
        /// Maps a solver code to a warning. In the DewTemp and Cricondentherm modes, codes 1 to 6
        /// go on the matching temperature output; eerr7 always goes on the Pressure input; eerrOK
        /// and unmatched values add nothing. The VapourLiquidEquilibrium branch puts codes 1 to 6
        /// on an input named Temperature.
        /// </summary>
        void SetWarnings(eError TheError, eSolveFor TheOption)
        {
            switch (TheOption)
            {
                case eSolveFor.VapourLiquidEquilibrium:
                    switch (TheError)
                    {
                        case eError.eerr1:
                            GetInput("Temperature").AddWarning(WarningType.NoIterativeSolution);
                            break;
                        case eError.eerr2:
                            GetInput("Temperature").AddWarning(WarningType.NoValidSolution);
                            break;
                        case eError.eerr3:
                            GetInput("Temperature").AddWarning(WarningType.NoSolutionWithDensities);
                            break;
                        case eError.eerr4:
                            GetInput("Temperature").AddWarning(WarningType.NoValidLiquidSolution);
                            break;
                        case eError.eerr5:
                            GetInput("Temperature").AddWarning(WarningType.MaximumNumberOfNRIterationsExceeded);
                            break;
                        case eError.eerr6:
                            GetInput("Temperature").AddWarning(WarningType.TemperatureTooLow);
                            break;
                        case eError.eerr7:
                            GetInput("Pressure").AddWarning(WarningType.PressureTooLow);
                            break;
                        default:
                            break;
                    }
                    break;
                case eSolveFor.DewTemp:
                    switch (TheError)
                    {
                        case eError.eerr1:
                            GetOutput("Dew Point Temperature").AddWarning(WarningType.NoIterativeSolution);
                            break;
                        case eError.eerr2:
                            GetOutput("Dew Point Temperature").AddWarning(WarningType.NoValidSolution);
                            break;
                        case eError.eerr3:
                            GetOutput("Dew Point Temperature").AddWarning(WarningType.NoSolutionWithDensities);
                            break;
                        case eError.eerr4:
                            GetOutput("Dew Point Temperature").AddWarning(WarningType.NoValidLiquidSolution);
                            break;
                        case eError.eerr5:
                            GetOutput("Dew Point Temperature").AddWarning(WarningType.MaximumNumberOfNRIterationsExceeded);
                            break;
                        case eError.eerr6:
                            GetOutput("Dew Point Temperature").AddWarning(WarningType.TemperatureTooLow);
                            break;
                        case eError.eerr7:
                            GetInput("Pressure").AddWarning(WarningType.PressureTooLow);
                            break;
                        default:
                            break;
                    }
                    break;
                // Only the temperature output receives these warnings, although Calculate clears
                // both cricondentherm outputs.
                case eSolveFor.Cricondentherm:
                    switch (TheError)
                    {
                        case eError.eerr1:

                            GetOutput("CricondenthermTemperature").AddWarning(WarningType.NoIterativeSolution);
                            break;
                        case eError.eerr2:
                            GetOutput("CricondenthermTemperature").AddWarning(WarningType.NoValidSolution);
                            break;
                        case eError.eerr3:
                            GetOutput("CricondenthermTemperature").AddWarning(WarningType.NoSolutionWithDensities);
                            break;
                        case eError.eerr4:
                            GetOutput("CricondenthermTemperature").AddWarning(WarningType.NoValidLiquidSolution);
                            break;
                        case eError.eerr5:
                            GetOutput("CricondenthermTemperature").AddWarning(WarningType.MaximumNumberOfNRIterationsExceeded);
                            break;
                        case eError.eerr6:
                            GetOutput("CricondenthermTemperature").AddWarning(WarningType.TemperatureTooLow);
                            break;
                        case eError.eerr7:
                            GetInput("Pressure").AddWarning(WarningType.PressureTooLow);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// These accessors return VLEResults fields as they stand and never start a solve, so their
        /// values are whatever SolveVLE last wrote, or zero before that.
        /// </summary>
        private double AverageMolarMassF()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eFeed].meanMolMass;
        }

        private double AverageMolarMassL()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eLiquid].meanMolMass;
        }

        private double AverageMolarMassV()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eVapour].meanMolMass;
        }

        private double MolarDensityF()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eFeed].densityMole;
        }
        private double MolarDensityL()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eLiquid].densityMole;
        }
        private double MolarDensityV()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eVapour].densityMole;
        }
        private double MassDensityV()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eVapour].densityMass;
        }
        private double MassDensityL()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eLiquid].densityMass;
        }
        private double MassDensityF()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eFeed].densityMass;
        }

        private double CompressibilityFactorF()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eFeed].Z;
        }
        private double CompressibilityFactorL()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eLiquid].Z;
        }
        private double CompressibilityFactorV()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eVapour].Z;
        }
        private double FractionF()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eFeed].fraction;
        }
        private double FractionL()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eLiquid].fraction;
        }
        private double FractionV()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eVapour].fraction;
        }
        /// <summary>
        /// Returns the liquid amount computed at the end of SolveVLE, divided by 1e9.
        /// </summary>
        private double LiquidFormed()
        {
            double Pc = GetInput("Pressure").InputUnit[PressureUnits.bara];
            return VLEResults[(int)ePart.eLiquid].amount / 1e9;
        }
           
        /// <summary>
        /// Bisects on pressure for the point where dfridr's estimate of dT/dP for the dew
        /// temperature changes sign from positive to negative, which is where the dew temperature
        /// peaks. P is forced to 500 on entry and the bounds start at 0 and 1. For example, a
        /// positive slope at 500 sets the upper bound to 500 and the next probe to 250; a negative
        /// slope at 250 then gives 375.
        /// </summary>
        private eError CriconT(ref double T, ref double P)
        {
            eError R = eError.eerrOK;
            int i = 0;
            double PHigh = 1, PLow = 0, PPrev;
            P = 500;
            do //Loop to find max
            {
                PPrev = P;
                eError err1 = eError.eerrOK;
                double temp1 = 0;
                var d = dfridr(ref T, ref P, ref err1, ref temp1);
                if (err1 == eError.eerrOK)
                {
                    if (d > 0)
                        PHigh = P;
                    else
                        PLow = P;
                }
                else if (err1 == eError.eerr1 || err1 == eError.eerr5 || err1 == eError.eerr4)
                {
                    // Non-convergence, iteration-limit and no-liquid codes are treated like a
                    // non-positive slope and raise the lower bound; any other code stops the
                    // search and is returned.
                    PLow = P;
                }
                else
                {
                    R = err1;
                    break;
                }
                // T is not recomputed at the new P: it holds the dew temperature from the last
                // SolveDewTemp inside dfridr, taken a small step to one side of the previous
                // probe.
                P = (PLow + PHigh) / 2;
                i = i + 1;
            }
            while (!(Math.Abs(P - PPrev) < 0.01 || i > 100));
            // The loop stops once successive probes differ by less than 0.01 or after 101 probes;
            // ending on the count is reported as eerr1.
            if (R == eError.eerrOK)
                if (i > 100 || Math.Abs(P - PPrev) > 0.01)
                    R = eError.eerr1;

            return R;
        }
        /// <summary>
        /// Estimates the derivative of the dew temperature with respect to pressure at X. It takes
        /// central differences with half-widths 1, 1/1.4, 1/1.4² and so on, and extrapolates them
        /// towards zero step in the table d2. Each SolveDewTemp call overwrites T. The method
        /// returns the table entry with the smallest error estimate, which it leaves in eerr. If
        /// the first pair of solves fails, it returns 0 with ierr set to the solver's code.
        /// </summary>
        private double dfridr(ref double T, ref double X, ref eError ierr, ref double eerr)
        {
            double Temp;
            double retval = 0;
            double h, xp, xm, err;
            // Indices run from 1 to 9, matching the round counter, so at most nine half-widths are
            // tried.
            double[,] d2 = new double[10, 10];
            // err is the current half-width of the difference, not an error estimate; eerr holds
            // the error estimate.
            err = 1;
          
            xp = X + err;
            ierr = SolveDewTemp(ref T, ref xp);
            double fp, fm = 0;
            fp = T;
            if (ierr == eError.eerrOK)
            {
                xm = X - err;
                ierr = SolveDewTemp(ref T, ref xm);
                fm = T;
            }
            if (ierr == eError.eerrOK)
            {
                // The first estimate is (T(X + 1) − T(X − 1)) / 2; eerr starts at 1e30 so that the
                // first extrapolated value is accepted.
                d2[1, 1] = (fp - fm) / (2 * err);
                eerr = 1e30;
               
                for (int i = 2; i < 10; i++)
                {
                    err = err / 1.4;
                    xp = X + err;
                    ierr = SolveDewTemp(ref T, ref xp);
                    fp = T;
                    if (ierr == eError.eerrOK)
                    {
                        xm = X - err;
                        ierr = SolveDewTemp(ref T, ref xm);
                        fm = T;
                    }
                    // A failed solve at a smaller step ends the search with ierr holding the
                    // failing code, even if retval already holds an earlier estimate. retval stays
                    // 0 if no extrapolated value has been formed yet.
                    if (ierr != eError.eerrOK)
                        break; //exit
                    d2[1, i] = (fp - fm) / (2 * err);
                    // h is 1.4 squared, the ratio between successive squared half-widths. Each
                    // column j cancels the next even-order error term, for example d2[2,2] =
                    // (1.96·d2[1,2] − d2[1,1]) / 0.96.
                    h = 1.9599999999999997;
                    
                    for (int j = 2; j <= i; j++)
                    {
                        d2[j, i] = (d2[j - 1, i] * h - d2[j - 1, i - 1]) / (h - 1);
                        h = h * 1.9599999999999997;
                        // The error estimate for d2[j,i] is the larger of its distances from the
                        // two lower-order values it was built from.
                        Temp = Math.Max(Math.Abs(d2[j, i] - d2[j - 1, i]), Math.Abs(d2[j, i] - d2[j - 1, i - 1]));
                        if (eerr > Temp)
                        {
                            eerr = Temp;
                            retval = d2[j, i];
                        }
                    }
                    // If the newest diagonal entry moved from the previous one by more than twice
                    // the best error, the loop stops and the best value so far stands.
                    if (Math.Abs(d2[i, i] - d2[i - 1, i - 1]) > 2 * eerr)
                        break; //Exit
                }
            }

            return retval;
        }
        /// <summary>
        /// Finds the temperature at which the feed is at its dew point at pressure P. The vapour
        /// keeps the feed composition while a trial liquid composition X and T are iterated until
        /// the fugacity terms of the two phases agree. P is not changed. T is reset to 298.15 on
        /// entry and refined by InitialTXY; on success it holds the dew temperature.
        /// </summary>
        private eError SolveDewTemp(ref double T, ref double P)
        {
            eError Result;
            double[] X = new double[NC],
                     Y = new double[NC],
                     FL = new double[NC],
                     FV = new double[NC],
                     DY = new double[NC],
                     XK = new double[NC];
            T = 298.15;
            Result = eError.eerrOK;
            if (InitialTXY(ref T, ref P, X, Y))
            {
                int NAC = 0;
                double Q = 0, DF = 0, DDQ = 0, DDX = 0;
                int i = 0;
                // XK[j] is the derivative of InitialX's exponent with respect to ln T at the
                // starting T, and stays fixed for the run. DY is all zero, so the difference DF2 −
                // DF1 inside NextT is simply −XK.
                double RC = 5.37269855 / T;
                for (int j = 0; j < NC; j++)
                {
                    DY[j] = 0;
                    XK[j] = RC * (1 + Omega[j]) * Tc[j];
                }
                do
                {
                    i = i + 1;
                    // The guards are tested before each pass; setting Result skips the pass and
                    // ends the loop. eerr1 requires both more than 30 passes and a deviation still
                    // above 0.5.
                    if (i > 30 && Q > 0.5)
                        Result = eError.eerr1;
                    else if (T < 0.1)
                        Result = eError.eerr6;
                    else if (P < 1e-20)
                        Result = eError.eerr7;
                    else if (i > 200)
                        Result = eError.eerr5;
                    else
                    {
                        double DensityVap = 0, Z = 0, DensityLiq = 0, RBMDensity = 0;
                        // The vapour phase uses the feed composition Y and the liquid phase uses
                        // the trial X; both calls share T and P.
                        if (SolveEOS(ePart.eVapour, Y, ref T, ref P, ref DensityVap, FV, ref Z, ref RBMDensity))
                        {
                            if (SolveEOS(ePart.eLiquid, X, ref T, ref P, ref DensityLiq, FL, ref Z, ref RBMDensity))
                            {
                                // If the two density roots lie within 10 percent of the vapour
                                // density, no distinct liquid phase exists.
                                if (Math.Abs(DensityLiq - DensityVap) < DensityVap * 0.1)
                                { //no valid liquid phase
                                    Result = eError.eerr4;
                                }
                                else
                                {
                                    for (int k = 0; k < NC; k++)
                                    {
                                        // A component whose terms exceed 100 in both phases makes
                                        // the pass unusable.
                                        if (FV[k] > 100 && FL[k] > 100)
                                        {
                                            Result = eError.eerr3;
                                        }
                                    }
                                    if (Result == eError.eerrOK)
                                    {
                                        // Q becomes the largest difference between the vapour and
                                        // liquid terms over components with ZX of at least 0; it
                                        // is the convergence measure.
                                        Q = 0;
                                        for (int k = 0; k < NC; k++)
                                        {
                                            if (ZX[k] >= 0)
                                            {
                                                if (Q < Math.Abs(FV[k] - FL[k]))
                                                    Q = Math.Abs(FV[k] - FL[k]);
                                            }
                                        }
                                        // Arguments match by position: NextT's Q parameter
                                        // receives T, dF receives the deviation Q, and ODF
                                        // receives the previous deviation DF, so NextT's final
                                        // scaling moves the temperature. DF is then set to Q for
                                        // the next pass.
                                        NextT(ref X, ref FL, ref FV, ref XK, ref DY, ref T, ref NAC, ref Q, ref DF, ref DDQ, ref DDX);
                                        DF = Q;
                                    }
                                }
                            }
                            else
                            {
                                Result = eError.eerr2;
                            }
                        }
                        else
                        {
                            Result = eError.eerr2;
                        }
                    }
                    // Converged once the largest composition change, the deviation and the
                    // relative temperature step are all below 1e-4; DDX and DDQ hold the values
                    // from the last NextT call.
                    if (DDX < 0.0001 && Q < 0.0001 && Math.Abs(DDQ) < 0.0001)
                        break;
                }
                while (Result == eError.eerrOK);
            }
            else
                Result = eError.eerr2;

            return Result;
        }
        /// <summary>
        /// Performs one substitution step on the composition X and one step on Q. Each usable
        /// component's fraction is multiplied by the exponential of (F2 − F1) scaled by ODF. The
        /// new X is normalised, and the amount by which its raw sum DT misses 1, divided by QQ,
        /// gives the relative step DDQ applied to Q. Components with either term at 100 or above
        /// drop to zero.
        /// </summary>
        private void NextT(ref double[] X, ref double[] F1, ref double[] F2, ref double[] DF1,
                              ref double[] DF2, ref double Q, ref int NAC, ref double dF, ref double ODF, 
                              ref double DDQ, ref double DDX)
        {
            // ODF enters as the previous deviation and leaves as the step multiplier. With NAC
            // above 1 and dF below 0.01, it becomes previous / (previous − dF), capped at 9.21:
            // for example, 0.008 then 0.004 gives 2. It becomes 0.5 if the deviation did not fall,
            // and 1 otherwise.
            if (NAC > 1 && dF < 0.01)
            {
                NAC = 0;
                if (dF < ODF)
                {
                    ODF = ODF / (ODF - dF);
                    if (ODF > 9.21)
                        ODF = 9.21;
                }
                else
                    ODF = 0.5;
            }
            else
            {
                NAC = NAC + 1;
                ODF = 1;
            }
            double DT = 0, QQ = 0;
            DDX = 0;
            for (int k = 0; k < NC; k++)
            {
                double YY; 
                if (F1[k] < 100 && F2[k] < 100)
                {
                    double FF = (F2[k] - F1[k]) * ODF;
                    // The exponent is clamped to ±9.21, which bounds the factor by which a single
                    // step can change a fraction.
                    if (Math.Abs(FF) > 9.21)
                    {
                        if (FF < 0)
                            FF = -9.21;
                        else
                            FF = 9.21;
                    }
                    YY = X[k] * Math.Exp(FF);
                    DT = DT + YY;
                    // QQ accumulates each new fraction weighted by DF2 − DF1; once scaled by ODF
                    // it becomes the divisor for DDQ.
                    QQ = QQ + YY * (DF2[k] - DF1[k]);
                }
                else
                    YY = 0;
                // DDX tracks the largest absolute change of any fraction, measured before
                // normalisation.
                if (DDX < Math.Abs(YY - X[k]))
                    DDX = Math.Abs(YY - X[k]);
                X[k] = YY;
            }
            // If every component was dropped, DT is 0: X stays all zero and Q and DDQ keep their
            // values.
            if (DT > 0)
            {
                double RK = 1 / DT;
                for(int i = 0; i < NC; i++)
                {
                    X[i] *= RK;
                    // Fractions below 1e-25 are set to zero; zero fractions then get F = 0 from
                    // SolveEOS and stay zero in later steps.
                    if (X[i] < 1e-25)
                        X[i] = 0;
                }
                QQ = QQ * ODF;
                // When QQ is 0 the previous DDQ is reused.
                if (QQ != 0)
                    DDQ = (1 - DT) / QQ;

                // Steps above 0.15 in magnitude are limited: to ±0.15 when Q is at least 0.67, and
                // to ±0.67 when Q is below 0.67. For example, Q = 300 with DDQ = 0.4 gives a step
                // of 0.15, so Q becomes 345.
                if (Math.Abs(DDQ) > 0.15)
                {
                    if (Q < 0.67)
                    {
                        if (Math.Abs(DDQ) > 0.67)
                        {
                            if (DDQ < 0)
                                DDQ = -0.67;
                            else
                                DDQ = 0.67;
                        }
                    }
                    else
                    {
                        if (DDQ < 0)
                            DDQ = -0.15;
                        else
                            DDQ = 0.15;
                    }
                }
                Q = Q * (1 + DDQ);
            }
        }
        /// <summary>
        /// Refines T until the feed's estimated K-values give a dew-point balance of zero, then
        /// builds the starting compositions: Y equal to the feed, and X equal to the feed divided
        /// by each K, both normalised. P is not changed. Returns false if any K is exactly 0 or
        /// either composition sums to zero.
        /// </summary>
        private bool InitialTXY(ref double T, ref double P, double[] X, double[] Y)
        {
            bool R = true;
            int i = 0;
            double TOld = 0, dT = 0, OldTT = 0, TTTemp;
            long TT = 0;
            do
            {
                i = i + 1;
             
                InitialX(ref T, ref P, X);
                TT = 0;
                for (int j = 0; j < NC; j++)
                {
                    if (X[j] == 0)
                    {
                        return false;
                    }
                    TTTemp = TT + (ZX[j] * (X[j] - 1) / X[j]);
                    // TT accumulates ZX·(K − 1)/K over the components, rounding each partial sum
                    // to a whole number; since ZX is in percent, TT = 0 means the balance is zero
                    // to within rounding. For example, one component at 100 percent with K = 2
                    // gives TT = 50.
                    TT = (int)Math.Round(TTTemp, 0);
                }
                // The first pass steps T up by 10; later passes take a secant step towards TT = 0
                // through the previous (T, TT) pair. If TT repeats a nonzero value, dT keeps its
                // previous value.
                if (TOld == 0)
                {
                    dT = 10;
                }
                else if (TOld != TT)
                {
                    dT = TT * (OldTT - T) / (TT - TOld);
                }
                // Each step is limited to a quarter of the current T, which keeps a positive T
                // positive.
                if (Math.Abs(dT) > 0.25 * T)
                {
                    if (dT < 0)
                        dT = -(0.25 * T);
                    else
                        dT = 0.25 * T;
                }
                OldTT = T;
                TOld = TT;
                T = T + dT;
            }
            while (!(Math.Abs(dT) < 0.1 || Math.Abs(TT) < 0.001 || i > 25));
            // The loop ended on a step below 0.1, a zero balance or its 26th pass; X still holds
            // the K-values from the last InitialX call, taken at T before its final step.
            double SL = 0, SV = 0;
            for (int j = 0; j < NC; j++)
            {
                double f = X[j];
                if (f == 0)
                    return false;

                // X[j] becomes ZX/K and Y[j] becomes K·(ZX/K), which is ZX itself.
                X[j] = ZX[j] / f;
                Y[j] = f * X[j];
                SL = SL + X[j];
                SV = SV + Y[j];
            }
            if (SL == 0)
                return false;

            if (SV == 0)
                return false;

            SL = 1 / SL;
            SV = 1 / SV;
            for (int j = 0; j < NC; j++)
            {
                X[j] *= SL;
                Y[j] *= SV;
            }

            return R;
        }
        /// <summary>
        /// Splits the feed into liquid and vapour at fixed T and P and fills VLEResults.
        /// InitialXYFrac provides starting compositions from estimated K-values. Each pass
        /// evaluates both phases with SolveEOS, then NextFracCalc updates the K-values,
        /// compositions and phase fractions. After the loop the method derives mean molar masses,
        /// compressibility and densities for each phase and the feed, plus the liquid amount.
        /// </summary>
        private eError SolveVLE(double[] X, double[] Y, ref double T, ref double P)
        {
            bool LoopAgain;

            double[] F = new double[NC],
                     FK = new double[NC],
                     DX = new double[NC],
                     FX = new double[NC],
                     FY = new double[NC];
            eError R = eError.eerrOK;
            // The feed fraction is fixed at 1; vapour 1 and liquid 0 are only an initial guess,
            // which InitialXYFrac replaces when it falls outside its bracket.
            VLEResults[(int)ePart.eFeed].fraction = 1;
            VLEResults[(int)ePart.eVapour].fraction = 1;
            VLEResults[(int)ePart.eLiquid].fraction = 0;
            double VLEErrorMult = 0;

            // ITP 0 makes InitialXYFrac estimate the K-values itself from T and P, so FK is not
            // read in this call.
            InitialXYFrac(0, ref T, ref P, FK, X, Y, ref VLEResults[(int)ePart.eLiquid].fraction, ref VLEResults[(int)ePart.eVapour].fraction, ref VLEErrorMult);
            int AcceptCalcs = 0;
            double DF = 0, ODF = 0, Q = 0;
            int Count = 0;
            double DDX = 0;
            do
            {
                Count++;
                // Unlike SolveDewTemp, setting R here does not skip the EOS evaluation below; the
                // pass still runs.
                if (Count > 30 && DF > 0.5)
                    R = eError.eerr1;
                else if (T < 0.1)
                    R = eError.eerr6;
                else if (P < 1e-20)
                    R = eError.eerr7;
                else if (Count > 200)
                    R = eError.eerr5;

                double Z = 0, RBMDensity = 0;
                // The SolveEOS arguments write each phase's molar density and compressibility
                // factor straight into VLEResults; the v output goes to locals.
                if (SolveEOS(ePart.eVapour, Y, ref T, ref P, ref VLEResults[(int)ePart.eVapour].densityMole, FY, ref Z, ref VLEResults[(int)ePart.eVapour].Z))
                {
                    if (SolveEOS(ePart.eLiquid, X, ref T, ref P, ref VLEResults[(int)ePart.eLiquid].densityMole, FX, ref RBMDensity, ref VLEResults[(int)ePart.eLiquid].Z))
                    {
                        // A liquid density within 10 percent of the vapour density, or a negative
                        // liquid fraction, means there is no valid liquid phase.
                        if (Math.Abs(VLEResults[(int)ePart.eLiquid].densityMole - VLEResults[(int)ePart.eVapour].densityMole) < VLEResults[(int)ePart.eLiquid].densityMole * 0.1
                            || VLEResults[(int)ePart.eLiquid].fraction < 0)
                        {
                            R = eError.eerr4;
                        }
                        else
                        {
                            for (int i = 0; i < NC; i++)
                            {
                                if (FY[i] > 100 && FX[i] > 100)
                                {
                                    R = eError.eerr3;
                                }
                            }
                            if (R == eError.eerrOK)
                            {
                                DF = 0;
                                // DF is the largest difference between liquid and vapour terms,
                                // the convergence measure for this loop.
                                for (int i = 0; i < NC; i++)
                                {
                                    if (DF < Math.Abs(FX[i] - FY[i]))
                                        DF = Math.Abs(FX[i] - FY[i]);
                                }

                                // AcceptCalcs is passed by value and stays 0 here. DX and F
                                // receive copies of the old X and Y, and VLEErrorMult is
                                // overwritten as scratch.
                                NextFracCalc(AcceptCalcs, FX, FY, DX, F, ref VLEResults[(int)ePart.eLiquid].fraction, ref VLEResults[(int)ePart.eVapour].fraction, X, Y, ref Q, DF, ref ODF, ref VLEErrorMult, ref T, ref P, ref DDX);
                                ODF = DF;
                            }
                        }
                    }
                    else
                    {
                        R = eError.eerr2;
                    }
                }
                else
                {
                    R = eError.eerr2;
                }
                // LoopAgain ends up as the negation of: DDX, DF and |Q| all below 1e-4, or R equal
                // to eerrOK.
                LoopAgain = DDX < 0.0001;
                LoopAgain = LoopAgain && DF < 0.0001;
                LoopAgain = LoopAgain && Math.Abs(Q) < 0.0001;
                LoopAgain = LoopAgain || R == eError.eerrOK;
                LoopAgain = !LoopAgain;
            }
            while (LoopAgain);
            // The mean molar mass of each phase is the mole-fraction-weighted sum of MW.
            VLEResults[(int)ePart.eLiquid].meanMolMass = 0;
            VLEResults[(int)ePart.eVapour].meanMolMass = 0;
            for (int i = 0; i < NC; i++)
            {
                VLEResults[(int)ePart.eLiquid].meanMolMass = VLEResults[(int)ePart.eLiquid].meanMolMass + X[i] * MW[i];
                VLEResults[(int)ePart.eVapour].meanMolMass = VLEResults[(int)ePart.eVapour].meanMolMass + Y[i] * MW[i];
            }
            // The feed Z is the phase-fraction-weighted mean of the phase Z values: for example,
            // liquid 0.2 at Z 0.3 and vapour 0.8 at Z 0.9 give 0.06 + 0.72 = 0.78.
            VLEResults[(int)ePart.eFeed].Z = VLEResults[(int)ePart.eLiquid].fraction * VLEResults[(int)ePart.eLiquid].Z + VLEResults[(int)ePart.eVapour].fraction * VLEResults[(int)ePart.eVapour].Z;
            // The feed molar density weights each phase's density by its fraction and its Z, then
            // divides by the feed Z.
            VLEResults[(int)ePart.eFeed].densityMole = (VLEResults[(int)ePart.eLiquid].fraction * VLEResults[(int)ePart.eLiquid].densityMole * VLEResults[(int)ePart.eLiquid].Z + VLEResults[(int)ePart.eVapour].fraction * VLEResults[(int)ePart.eVapour].densityMole * VLEResults[(int)ePart.eVapour].Z) / VLEResults[(int)ePart.eFeed].Z;
            VLEResults[(int)ePart.eFeed].meanMolMass = VLEResults[(int)ePart.eLiquid].fraction * VLEResults[(int)ePart.eLiquid].meanMolMass + VLEResults[(int)ePart.eVapour].fraction * VLEResults[(int)ePart.eVapour].meanMolMass;
            // Each mass density is the molar density times the mean molar mass.
            VLEResults[(int)ePart.eFeed].densityMass = VLEResults[(int)ePart.eFeed].densityMole * VLEResults[(int)ePart.eFeed].meanMolMass;
            VLEResults[(int)ePart.eLiquid].densityMass = VLEResults[(int)ePart.eLiquid].densityMole * VLEResults[(int)ePart.eLiquid].meanMolMass;
            VLEResults[(int)ePart.eVapour].densityMass = VLEResults[(int)ePart.eVapour].densityMole * VLEResults[(int)ePart.eVapour].meanMolMass;
            // Liquid amount = 1e6 · liquid fraction · liquid mass density · feed molar density ·
            // feed Z / (liquid molar density · P); LiquidFormed later divides it by 1e9.
            VLEResults[(int)ePart.eLiquid].amount = 1000000 * (VLEResults[(int)ePart.eLiquid].fraction * VLEResults[(int)ePart.eLiquid].densityMass * VLEResults[(int)ePart.eFeed].densityMole * VLEResults[(int)ePart.eFeed].Z) / (VLEResults[(int)ePart.eLiquid].densityMole * P);
            return R;
        }
        /// <summary>
        /// Updates the K-values from the differences in fugacity terms, then reruns InitialXYFrac
        /// with them to get new phase fractions and compositions. On return FY holds the K-values
        /// used, XX and YY hold the compositions before the update, DDX holds the largest
        /// composition change and DV the total change of the two phase fractions. NAC is a value
        /// parameter, so the caller does not see changes to it.
        /// </summary>
        private void NextFracCalc(int NAC, double[] FX, double[] FY, double[] XX, double[] YY, ref double FLIQ, ref double FVAP, double[] X, double[] Y, 
                                     ref double DV, double F, ref double ODF, ref double FF, ref double T, ref double P, ref double DDX)
        {
            // Same multiplier rule as NextT: with NAC above 1 and F below 0.01, ODF becomes
            // previous / (previous − F), capped at 9.21, or 0.5 if F did not fall; otherwise ODF
            // is 1.
            if (NAC > 1 && F < 0.01)
            {
                NAC = 0;
                if (F < ODF)
                {
                    ODF = ODF / (ODF - F);
                    if (ODF > 9.21)
                        ODF = 9.21;
                }
                else
                {
                    ODF = 0.5;
                }
            }
            else
            {
                NAC = NAC + 1;
                ODF = 1;
            }
            for (int i = 0; i < NC; i++)
            {
                XX[i] = X[i];
                YY[i] = Y[i];
                // When both terms are below 100, the new K is Y/X times the exponential of (FX −
                // FY)·ODF, with the exponent clamped to ±9.21; a component with X = 0 gets K = 0.
                if (FY[i] < 100 && FX[i] < 100)
                {
                    FF = (FX[i] - FY[i]) * ODF;
                    if (Math.Abs(FF) > 9.21)
                    {
                        if (FF < 0)
                            FF = -9.21;
                        else
                            FF = 9.21;
                    }
                    if (X[i] == 0)
                    {
                        FY[i] = 0;
                    }
                    else
                    {
                        FY[i] = (Y[i] / X[i]) * Math.Exp(FF);
                    }
                }
                else
                {
                    // Otherwise K depends on which term is still usable: 1e25 if only the vapour
                    // term is below 100, 0 if only the liquid term is, and 1 if neither is.
                    FF = FY[i];
                    FY[i] = 1;
                    if (FF < 100)
                        FY[i] = 1e25;

                    if (FX[i] < 100)
                        FY[i] = 0;
                }
            }
            // The old phase fractions are kept so that DV can measure their change.
            double TempF = FVAP, TempL = FLIQ;

            // ITP 1 makes InitialXYFrac take |FY| as its K-values; FF is reused as its scratch
            // output.
            InitialXYFrac(1, ref T, ref P, FY, X, Y, ref FLIQ, ref FVAP, ref FF);
            DDX = 0;
            for (int i = 0; i < NC; i++)
            {
                // Fractions below 1e-25 are zeroed before the comparison; for each component, the
                // larger of its liquid and vapour changes counts towards DDX.
                if (X[i] < 1e-25)
                    X[i] = 0;
                if (Y[i] < 1e-25)
                    Y[i] = 0;
                if (Math.Abs(X[i] - XX[i]) > Math.Abs(Y[i] - YY[i]))
                {
                    if (Math.Abs(X[i] - XX[i]) > DDX)
                        DDX = Math.Abs(X[i] - XX[i]);
                }
                else if (Math.Abs(Y[i] - YY[i]) > DDX)
                    DDX = Math.Abs(Y[i] - YY[i]);
            }
            DV = Math.Abs(FVAP - TempF) + Math.Abs(FLIQ - TempL);
        }

        /// <summary>
        /// Solves the cubic equation of state for one phase with composition X at T and P. Through
        /// the ref arguments it returns the molar density d, v as the inverse of the density root,
        /// the compressibility factor Z, and in F a log-fugacity term per component. C1 and C2
        /// select the equation. Returns false if T is 0 or if neither phase start yields an
        /// acceptable density root.
        /// </summary>
        private bool SolveEOS(ePart nState, double[] X, ref double T, ref double P, ref double d, double[] F, ref double v, ref double Z)
        {                    
            if (T == 0)
                return false;

            double T1 = 1 / T;
            double C1, C2, L, M1, OMEGA, ALPHA, LO, LF, 
                    COMP, CONST, SUM, SUMA, Q,
                    BMP, Density;
            double[] OMEGAZ = new double[NC],
                     AZ = new double[NC],
                     AC = new double[NC],
                     BMIX = new double[NC],
                     CMIX = new double[NC];
            
            // The chosen option is tested by name; if neither EOS option is on, C1 and C2 are 0
            // and the per-component arrays stay zero.
            if (GetOptionGroup("EOS Method").GetOption("Redlich-Kwong-Soave").GetBoolValue())
            {
                // Redlich-Kwong-Soave
                C1 = 1;
                C2 = 0;

                for (int i = 0; i < NC; i++)
                {
                    // For each component: OMEGA is the acentric-factor polynomial of the chosen
                    // equation, OMEGAZ is Tc/Pc times the equation's constant, and AZ is
                    // sqrt(constant/Pc)·Tc times the absolute value of 1 + OMEGA·(1 − sqrt(T/Tc)).
                    OMEGA = 0.48508 + Omega[i] * 1.55171 - Math.Pow(Omega[i], 2) * 0.15613;
                    LF = 1 / Pc[i];
                    OMEGAZ[i] = 0.08664 * Tc[i] * LF;
                    LO = Math.Sqrt(0.42747 * LF) * Tc[i];
                    ALPHA = Math.Sqrt(T / Tc[i]);
                    AZ[i] = LO * Math.Abs(1 + OMEGA * (1 - ALPHA));
                    AC[i] = -0.5 * LO * OMEGA * ALPHA * T1;
                    CMIX[i] = -0.5 * AC[i] * T1;
                }
            }
            else if (GetOptionGroup("EOS Method").GetOption("Peng-Robinson").GetBoolValue())
            {
                // Peng-Robinson
                C1 = 1 + Math.Sqrt(2);
                C2 = 1 - Math.Sqrt(2);

                for (int i = 0; i < NC; i++)
                {
                    // Same structure as the Redlich-Kwong-Soave branch, with Peng-Robinson
                    // constants; C1 − C2 is 2√2 here and 1 there, and it divides the log term used
                    // for F.
                    OMEGA = 0.37464 + Omega[i] * 1.54226 - Math.Pow(Omega[i], 2) * 0.26992;
                    LF = 1 / Pc[i];
                    OMEGAZ[i] = 0.0778 * Tc[i] * LF;
                    LO = Math.Sqrt(0.45724 * LF) * Tc[i];
                    ALPHA = Math.Sqrt(T / Tc[i]);
                    AZ[i] = LO * Math.Abs(1 + OMEGA * (1 - ALPHA));
                    AC[i] = -0.5 * LO * OMEGA * ALPHA * T1;
                    CMIX[i] = -0.5 * AC[i] * T1;
                }
            }
            else
            {
                C1 = 0;
                C2 = 0;
            }
            double T2;
            L = 0;
            M1 = 0;
            // Mixing: L = Σi Σj xi·xj·AZi·AZj·(1 − kij); AC[i] = 2·AZi·Σj xj·AZj·(1 − kij), used
            // in F; M1 = Σ xi·OMEGAZi when X sums to 1. BMIX[i] then equals OMEGAZi + M1, so
            // BMIX[i] − M1 is OMEGAZi.
            for (int i = 0; i < NC; i++)
            {
                SUM = 0;
                SUMA = 0;

                for (int j = 0; j < NC; j++)
                {
                    // Kij is indexed from 1, hence the +1 offsets.
                    Q = Kij[i + 1, j + 1];
                    SUM = SUM + X[j] * AZ[j] * (1 - Q);
                    SUMA = SUMA + X[j] * (OMEGAZ[i] + OMEGAZ[j]);
                }
                SUM = AZ[i] * SUM;
                L = L + (X[i] * SUM);
                AC[i] = (SUM + SUM);
                M1 = M1 + (X[i] * SUMA) * 0.5;
                BMIX[i] = SUMA;
            }

            // T2 = 1/M1 is the upper limit for an accepted root. With these coefficients the
            // equation reads P = BMP·ρ + CONST·ρ² + COMP·ρ³, which SolveForDensity solves for ρ.
            T2 = 1 / M1;
            BMP = (1 - C1 - C2) * P * M1 + T;
            CONST = ((C1 + C2 - C1 * C2) * P * M1 + (C1 + C2) * T) * M1 - L;
            COMP = (C1 * C2 * (P * M1 + T) * M1 + L) * M1;
            Density = 0;

            SolveForDensity(nState, P, BMP, CONST, COMP, T2, ref Density);
            // If the requested phase has no acceptable root, the other phase's start is tried: 3 −
            // 1 = 2 turns eVapour into eLiquid, and 3 − 2 = 1 does the reverse. If both fail, the
            // method returns false and leaves d, v, Z and F unchanged.
            if (Density < 0)
            {
                nState = (ePart)(3 - (int)nState);
                SolveForDensity(nState, P, BMP, CONST, COMP, T2, ref Density);
                if (Density < 0)
                {
                    return false;
                }
            }
            // d is the root divided by RR, v is its inverse, and Z = P·v/T, since CONST at this
            // point holds P·v/T − 1.
            d = Density / RR;
            v = 1 / Density;
            CONST = P * v * T1 - 1;
            Z = 1 + CONST;
            // BMP and CONST are reused for the fugacity terms: BMP becomes ln((1 + C1·M1·ρ)/(1 +
            // C2·M1·ρ)) / ((C1 − C2)·T·M1), and CONST becomes (Z − 1 + L·BMP)/M1.
            BMP = T1 * T2 * Math.Log((1 + C1 * M1 * Density) / (1 + C2 * M1 * Density)) / (C1 - C2);
            CONST = T2 * (CONST + L * BMP);

            for (int i = 0; i < NC; i++)
            {
                // Components absent from the phase get F = 0, which avoids taking Math.Log of
                // zero.
                if (X[i] == 0)
                    F[i] = 0;
                else
                {
                    // F[i] = (BMIX[i] − M1)·CONST − AC[i]·BMP − ln(v − M1) + ln(T·xi). Callers
                    // compare these between phases or test them against 100.
                    F[i] = (BMIX[i] - M1) * CONST - AC[i] * BMP - Math.Log(v - M1) + Math.Log(T * X[i]);
                }
            }
            return true;
        }

        /// <summary>
        /// Applies Newton's method to P − D1·ρ − D2·ρ² − D3·ρ³ = 0, where D0 is P and RBMDensity is
        /// the upper bound 1/M1. The liquid search starts at that bound and the vapour search at
        /// D0/D1, the root of the linear part. Out becomes −1 if the root exceeds the bound, if
        /// pressure would fall with rising density there (d &gt; 0), or if 40 steps do not
        /// converge.
        /// </summary>
        private void SolveForDensity(ePart nState, double D0, double D1, double D2, double D3, double RBMDensity, ref double Out)
        {
            if (nState == ePart.eLiquid)
            {
                Out = RBMDensity;
            }
            else if (nState == ePart.eVapour)
            {
                Out = D0 / D1;
            }

            int j = 0;
            double d, DD, yy;
            do
            {
                j = j + 1;
                DD = D0 - D1 * (Out) - D2 * (Out * Out) - D3 * (Math.Pow(Out, 3));
                d = -D1 - 2 * D2 * Out - 3 * D3 * Out * Out;
                yy = -DD / d;
                // Converged once the step is smaller than one millionth of the current density.
                Out = Out + yy;
            }
            while (!((Math.Abs(yy) / Out) < 0.000001 || j > 40));
            if (Out > RBMDensity || d > 0 || j > 40)
            {
                Out = -1;
            }
        }

        /// <summary>
        /// Solves for the vapour and liquid fractions FVAP and FLIQ that balance the feed against
        /// the K-values in X, then writes the phase compositions into X and Y. With ITP 0 the
        /// K-values come from InitialX at T and P; otherwise they are the absolute values of XK.
        /// The root is searched by false position between the two poles of the balance function
        /// nearest the solution.
        /// </summary>
        private void InitialXYFrac(int ITP, ref double T, ref double P, double[] XK, double[] X, double[] Y,
                                              ref double FLIQ, ref double FVAP, ref double FF)
        {
            bool LoopAgain;

            int Count = 0;
            double FUNC, TempMin, TempMax, HL, LH, HI, LI, LIH, LHI;
            int FMod;
            if (ITP != 0)
            {
                for (int i = 0; i < NC; i++)
                {
                    X[i] = Math.Abs(XK[i]);
                }
            }
            else
            {
                InitialX(ref T, ref P, X);
            }
            // After this loop TempMax holds the smallest K and TempMin the largest, despite their
            // names.
            TempMax = X[0];
            TempMin = X[0];
            for (int i = 0; i < NC; i++)
            {
                if(TempMax > X[i])
                    TempMax = X[i];
                if(TempMin < X[i])
                    TempMin = X[i];
            }
            // When the K-values do not straddle 1, 2/(min + max) is added to every K with a
            // positive feed fraction, and the two extremes are multiplied by it.
            if (TempMax > 0.99999 || TempMin < 1.00001)
            {
                double TempX1 = 2 / (TempMax + TempMin);
                for (int i = 0; i < NC; i++)
                {
                    if (ZX[i] > 0)
                    {
                        X[i] = X[i] + TempX1;
                    }
                }
                TempMax = TempMax * TempX1;
                TempMin = TempMin * TempX1;
            }
            FMod = 0;
            // The bracket ends are the vapour fractions at which the largest and smallest K make a
            // denominator zero, with FLIQ = 1 − FVAP at each end. For example, a largest K of 4
            // and a smallest of 0.5 give HL = −1/3, LH = 4/3, HI = 2 and LI = −1; an FVAP outside
            // that range is replaced by the midpoint 5/6, with FLIQ 1/6.
            HL = 1 / (1 - TempMin);
            LH = -TempMin * HL;
            HI = 1 / (1 - TempMax);
            LI = -TempMax * HI;
            LIH = HI - HL;
            LHI = -LIH;
            // TempMax and TempMin now keep the original bracket ends for the weighting factor in
            // the loop.
            TempMax = HL;
            TempMin = HI;
            if (FVAP < HL || FVAP > HI)
            {
                FVAP = 0.5 * (HL + HI);
                FLIQ = 0.5 * (LH + LI);
            }
            Count = 0;
            bool Error = false;

            do
            {
                Count = Count + 1;
                FUNC = 0;
                for (int i = 0; i < NC; i++)
                {
                    // FUNC is Σ ZX·(K − 1)/(FLIQ + FVAP·K), multiplied by the distances to both
                    // original bracket ends, which cancels the poles at those ends.
                    FUNC = FUNC + ZX[i] * (X[i] - 1) / (FLIQ + FVAP * X[i]);
                }
                FUNC = (FVAP - TempMax) * (TempMin - FVAP) * FUNC;
                // An exact zero ends the loop at the current fractions, through the Error flag.
                if (FUNC == 0)
                    Error = true;

                if (!Error)
                {
                    // A positive FUNC replaces the lower end and a negative one the upper end.
                    // When the same end is replaced twice in a row, the other end's stored value
                    // is scaled by f_prev/(f_prev + f_new) so the next estimate moves away from
                    // it.
                    if (FUNC > 0)
                    {
                        if (FMod < 0)
                        {
                            LHI = LHI * LIH / (LIH + FUNC);
                        }
                        FMod = -1;
                        HL = FVAP;
                        LH = FLIQ;
                        LIH = FUNC;
                    }
                    else
                    {
                        if (FMod > 0)
                        {
                            LIH = LIH * LHI / (LHI + FUNC);
                        }
                        FMod = 1;
                        HI = FVAP;
                        LI = FLIQ;
                        LHI = FUNC;
                    }
                    // The new FVAP and FLIQ are straight-line interpolations between the two ends;
                    // a result above 20 is taken as a single phase, all vapour or all liquid, and
                    // stops the search.
                    FF = 1 / (LHI - LIH);
                    FVAP = (HL * LHI - HI * LIH) * FF;
                    if (FVAP > 20)
                    {
                        FVAP = 1;
                        FLIQ = 0;
                        Error = true;
                    }
                    if (!Error)
                    {
                        FLIQ = (LH * LHI - LI * LIH) * FF;
                        if (FLIQ > 20)
                        {
                            FLIQ = 1;
                            FVAP = 0;
                            Error = true;
                        }
                    }
                }

                // LoopAgain is true unless the bracket is narrower than 1e-5 with |FUNC| below
                // 0.001, 25 passes are done, or Error is set.
                LoopAgain = HI - HL < 0.00001;
                LoopAgain = LoopAgain && Math.Abs(FUNC) < 0.001;
                LoopAgain = LoopAgain || Count >= 25;
                LoopAgain = LoopAgain || Error;
                LoopAgain = !LoopAgain;
            }
            while (LoopAgain);
            double LT = 0, VT = 0, XY;
            for (int i = 0; i < NC; i++)
            {
                XY = X[i];
                // A negative K puts the component wholly in the liquid and a K above 1e25 wholly
                // in the vapour; otherwise x = z/(FLIQ + FVAP·K) and y = K·x.
                if (XY < 0)
                {
                    X[i] = ZX[i] / FLIQ;
                    Y[i] = 0;
                }
                else if (XY > 1e+25)
                {
                    X[i] = 0;
                    Y[i] = ZX[i] / FVAP;
                }
                else
                {
                    X[i] = ZX[i] / (FLIQ + FVAP * XY);
                    Y[i] = XY * X[i];
                }
                LT = LT + X[i];
                VT = VT + Y[i];
            }
            // Both compositions are normalised to sum to 1; components with negative feed values
            // are zeroed afterwards, so in that case the sums fall below 1.
            LT = 1 / LT;
            VT = 1 / VT;
            for (int i = 0; i < NC; i++)
            {
                if (ZX[i] < 0)
                {
                    X[i] = 0;
                    Y[i] = 0;
                }
                else
                {
                    X[i] *= LT;
                    Y[i] *= VT;
                }
            }
        }

        /// <summary>
        /// Fills XK with starting K-values Pc/P · exp(R), where R = 5.37269855·(1 + Omega)·(1 −
        /// Tc/T) clamped to ±42. At T = Tc the exponent is 0, so K is just Pc/P. P must be in the
        /// unit of Pc, and T must not be 0.
        /// </summary>
        private void InitialX(ref double T, ref double P, double[] XK)
        {
            double R;
            for (int i = 0; i < NC; i++)
            {
                R = 5.37269855 * (1 + Omega[i]) * (1 - (Tc[i] / T));
                if (Math.Abs(R) > 42)
                {
                    if (R < 0)
                        R = -42;
                    else
                        R = 42;
                }
                XK[i] = ((Pc[i] * Math.Exp(R)) / P);
            }
        }
        /// <summary>
        /// Writes each table row's value for the current EOS option into Kij at the positions given
        /// by its i and j columns, both ways round. Entries that no row lists keep their earlier
        /// values. Every index must lie between 0 and NC, or the write throws.
        /// </summary>
        private void PopulateKij()
        {
            System.Data.DataTable dt = GetC034KijResourceDataTable;
            string eosProb = "";
            OptionGroup eosGroup = GetOptionGroup("EOS Method");
            if (eosGroup.GetOption("Peng-Robinson").GetBoolValue())
            {
                eosProb = "Kij_PR";
            }
            else if (eosGroup.GetOption("Redlich-Kwong-Soave").GetBoolValue())
            {
                eosProb = "Kij_RKS";
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                int j = int.Parse((string)dt.Rows[i]["i"], System.Globalization.CultureInfo.InvariantCulture);
                int k = int.Parse((string)dt.Rows[i]["j"], System.Globalization.CultureInfo.InvariantCulture);
                double v = double.Parse((string)dt.Rows[i][eosProb], System.Globalization.CultureInfo.InvariantCulture);
                Kij[j, k] = v;
                Kij[k, j] = v;
            }
        }
        /// <summary>
        /// Builds ZX and the group fractions from the active composition inputs, or returns at once
        /// if the cache flag is set. Each row maps to slot Order − 1 and to the input named by
        /// Component_Name with commas removed, and its IUPAC_Group value selects the group total.
        /// If the active inputs total zero, it returns false without setting the flag.
        /// </summary>
        private bool PopulateZX()
        {
            if (zxPopulated)
            {
                return true;
            }

            System.Data.DataTable dt = GetC034ResourceDataTable;
            string s;
            int i, i2;
            double total = 0.0;

            normalised = new double[5];

            for (int j = 0; j < NC; j++)
            {
                i = int.Parse((string)dt.Rows[j]["Order"], System.Globalization.CultureInfo.InvariantCulture);
                s = dt.Rows[j]["Component_Name"].ToString().Replace(",", "");

                if(GetInput(s).IsActive)
                {
                    ZX[i - 1] = (double)GetInput(s).InputUnit;
                    i2 = int.Parse((string)dt.Rows[j]["IUPAC_Group"], System.Globalization.CultureInfo.InvariantCulture);
                    normalised[i2] = normalised[i2] + ZX[i - 1];
                }
                else
                {
                    ZX[i - 1] = 0;
                }
                // Inactive inputs contribute zero whatever value they hold.
                total = total + ZX[i - 1];
            }
            if (total == 0)
                return false;

            // For example, with Methane 80 and Ethane 10 in group 0 and Nitrogen 5 in group 3, the
            // total is 95: group 0 gets 90/95 ≈ 0.947, group 3 gets 5/95 ≈ 0.053, and Methane's ZX
            // becomes 80/95·100 ≈ 84.21.
            for (int j = 0; j <= 4; j++) // populating normalised array
            {
                normalised[j] = normalised[j] / total;
            }
            for (int j = 0; j < NC; j++) // populating ZX array
            {
                ZX[j] = ZX[j] / total * 100;
            }
            // The flag is set only on success, so the next call after a zero total computes again.
            zxPopulated = true;
            return true;
        }

        /// <summary>
        /// Reads the component table named by CalcCRef; the constructor and PopulateZX each call it
        /// and expect the same row count.
        /// </summary>
        public static System.Data.DataTable GetC034ResourceDataTable
        {
            get
            {
                return Support.GetResourceDataTable(CalcCRef);
            }
        }
        /// <summary>
        /// Reads the interaction table named CalcCRef followed by _Kij; PopulateKij calls it on
        /// every run.
        /// </summary>
        public static System.Data.DataTable GetC034KijResourceDataTable
        {
            get
            {
                return Support.GetResourceDataTable(CalcCRef + "_Kij");
            }
        }
    }
}
