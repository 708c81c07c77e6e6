/*
 * Computes gas density, compressibility and related thermodynamic properties at line and base
 * conditions from a gas composition entered in percent, by passing mole fractions to C318GERG.
 * Reassignment builds the normalised intermediates: it takes each component's raw input, adds any
 * reallocation-table fluids that map to it, and divides by the raw composition total.
 * PerformAgaCalculation reads those intermediates in the fixed order held by ordered2017Components
 * and runs the GERG object once at line conditions and once at base conditions. It stores the
 * results in the protected fields. Every output lambda that needs a calculated value reruns
 * PerformAgaCalculation before reading its field, and the density warnings return the error
 * messages stored by the latest run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.ICalculation;
using Mitevik.UnitConverter;

namespace Mitevik.Pelrevo.Calculation.Impl
{
  /// <summary> Gas Density and Compressibility (part 2/GERG)</summary>
  // ReSharper disable once UnusedMember.Global
  public class C318 : Calculation
  {
    #region Declarations and Constructor
    public const string CalcTitle = "AGA 8:2017 - Gas Density and Compressibility (part 2/GERG)";
    public const string CalcCRef = "C318";
    public const string CalcFRef = "F318";
    public const string CalcKRef = "K318";
    public const int CalcRevision = 1;
    public const string CalcLastModified = "03/01/2020";
    
    /// <summary>
    /// Rows of display name, normalised intermediate id and position in the composition array sent
    /// to C318GERG. The constructor fills the list through PopulateComponentArrays, and any row
    /// with position 0 is skipped when the array is built.
    /// </summary>
    private List<Tuple<string, string, int>> ordered2017Components;

    /// <summary>
    /// Error messages from the GERG run at base conditions and at line conditions. Each
    /// PerformAgaCalculation refreshes them, and the density output warnings return them.
    /// </summary>
    protected string basedensitywarning;
    protected string linedensitywarning;
    /// <summary>
    /// Results stored by PerformAgaCalculation. Every output lambda recomputes before reading one
    /// of these, so each value reflects the inputs current at that call.
    /// </summary>
    protected double baseDensity;
    protected double baseCompressionFactor;
    protected double lineDensity;
    protected double lineCompressionFactor;
    /// <summary>
    /// Written by both GERG runs in PerformAgaCalculation, so the value kept is the one from the
    /// base-condition run.
    /// </summary>
    protected double molecularWeight;
    /// <summary>
    /// Square root of the base compression factor over the line compression factor, set at the end
    /// of PerformAgaCalculation.
    /// </summary>
    protected double supercompressibility;
    protected double UInternalenergy;
    protected double HEnthalpy;
    protected double SEntropy;
    protected double CvIsochoricheatcapacity;
    protected double CpIsobaricheatcapacity;
    protected double WSpeedofsound;
    protected double GGibbsenergy;
    protected double JTJouleThomsoncoefficient;
    protected double KappaIsentropicExponent;
    protected double AHelmholtzenergy;

    // Options
    private Option addNeoToNPentanceOption;
    /// <summary>
    /// Radio choice of which pentane receives the Pentane rows of the reallocation table in
    /// Reassignment. Only the nPentane option is read there, and its false state sends those rows
    /// to iso-pentane.
    /// </summary>
    private Option addNeoToIPentanceOption;
    /// <summary>
    /// Radio choice of the method number passed to C318GERG. CalcMethod1 is never read in the
    /// calculation, because method 1 is what remains when neither CalcMethod0 nor CalcMethod2 is
    /// set.
    /// </summary>
    private Option CalcMethod0;
    private Option CalcMethod1;
    private Option CalcMethod2;

    private Output BaseDensityOutput;
    private Output LineDensityOutput;
    /// <summary>
    /// Extra fluids that are not GERG components, each with a name, a formula (some padded with
    /// spaces and trimmed wherever used) and the GERG component it is added to. InitInputs creates
    /// one input per row with the trimmed name as id, and InitActivations ties every row to
    /// extended analysis. Reassignment matches the third column, lowered and trimmed, against the
    /// adjusted lowered name of the component being normalised.
    /// </summary>
    private List<Tuple<string, string, string>> reAllocationTable = new List<Tuple<string, string, string>>()
    {
        new Tuple<string, string, string>("Methanol(Methyl alcohol)",          "  CH4O", "Ethane"),
        new Tuple<string, string, string>("Methanethiol(Methyl mercaptan)",    "  CH4S", "Propane"),
        new Tuple<string, string, string>("Acetylene(Ethyne)",                 "C2H2",   "Ethane"),
        new Tuple<string, string, string>("Ethylene(Ethene)",                  "C2H4",   "Ethane"),
        new Tuple<string, string, string>("Propadiene",                        "C3H4",   "Propane"),
        new Tuple<string, string, string>("Propylene(Propene)",                " C3H6",  "Propane"),
        new Tuple<string, string, string>("1,2 - Butadiene",                   " C4H6",  "Butane"),
        new Tuple<string, string, string>("1,3 - Butadiene",                   " C4H6",  "Butane"),
        new Tuple<string, string, string>("1 - Butene",                        " C4H8",  "Butane"),
        new Tuple<string, string, string>("cis - 2 - Butene",                  "C4H8 ",  "Butane"),
        new Tuple<string, string, string>("trans - 2 - Butene",                " C4H8 ", "Butane"),
        new Tuple<string, string, string>("2 - Methylpropene",                 " C4H8 ", "Butane"),
        new Tuple<string, string, string>("1 - Pentene",                       " C5H10", "Pentane"),
        new Tuple<string, string, string>("Cyclopentane",                      " C5H10 ","Pentane"),
        new Tuple<string, string, string>("2-Dimethylpropane (Neopentane)",    "C5H12",  "Pentane"),
        new Tuple<string, string, string>("Methylcyclopentane",                "  C6H12","Hexane"),
        new Tuple<string, string, string>("Cyclohexane",                       "  C6H12","Hexane"),
        new Tuple<string, string, string>("2 - Methylpentane",                 "  C6H14","Hexane"),
        new Tuple<string, string, string>("3 - Methylpentane",                 "  C6H14","Hexane"),
        new Tuple<string, string, string>("2,2 - Dimethylbutane",              "  C6H14","Hexane"),
        new Tuple<string, string, string>("2,3 - Dimethylbutane",              "  C6H14","Hexane"),
        new Tuple<string, string, string>("Benzene",                           "  C6H6", "Pentane"),
        new Tuple<string, string, string>("All other C6 hydrocarbons",         "",       "Hexane"),
        new Tuple<string, string, string>("Ethylcyclopentane",                 "  C7H14","Heptane"),
        new Tuple<string, string, string>("Methylcyclohexane",                 "  C7H14","Heptane"),
        new Tuple<string, string, string>("Toluene(Methylbenzene)",            "  C7H8 ","Hexane"),
        new Tuple<string, string, string>("All other C7 hydrocarbons",         "",       "Heptane"),
        new Tuple<string, string, string>("Ethylbenzene",                      "  C8H10","Heptane"),
        new Tuple<string, string, string>("o - Xylene",                        "  C8H10","Heptane"),
        new Tuple<string, string, string>("Ethylcyclohexane",                  "  C8H16","Octane"),
        new Tuple<string, string, string>("All other C8 hydrocarbons",         "",       "Octane"),
        new Tuple<string, string, string>("All other C9 hydrocarbons",         "",       "Nonane"),
        new Tuple<string, string, string>("All other C10 hydrocarbons",        "",       "Decane"),
        new Tuple<string, string, string>("All higher hydrocarbons",           "",       "Decane"),
        new Tuple<string, string, string>("Carbonyl sulfide(Carbon oxysulfide)","COS",   "Butane"),
        new Tuple<string, string, string>("Carbon disulfide",                  "CS2",    "Pentane"),
        new Tuple<string, string, string>("Hydrogen cyanide",                  "HCN",    "Ethane"),
        new Tuple<string, string, string>("Nitrous oxide",                     "N2O",    "Carbon dioxide"),
        new Tuple<string, string, string>("Neon",                              "Ne",     "Argon"),
        new Tuple<string, string, string>("Ammonia",                           "NH3",    "Methane"),
        new Tuple<string, string, string>("Sulfur dioxide",                    "SO2",    "Butane")
    };
    /// <summary>
    /// Sets identification and revision metadata from the constants. It also fills the ordered GERG
    /// component list, which PerformAgaCalculation needs before any output can be evaluated.
    /// </summary>
    public C318()
    {
      // Device 
      ExpectedDeviceType = "Flow Computer";

      // Identification
      Title = CalcTitle;
      CRef = CalcCRef;
      FRef = CalcFRef;
      KRef = CalcKRef;

      // Revision
      Revision = CalcRevision;
      // The en-GB culture makes the string read day before month, whatever the machine's own
      // culture is.
      LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));


      // Retrieve GERG component list
      PopulateComponentArrays();
    }
    #endregion

    #region Parameter initialisation
    /// <summary>
    /// Creates three option groups: the phase-check method, the target for neo-pentane, and whether
    /// extended analysis is active. Two Phase check is added with true, and it corresponds to
    /// method 1, the value PerformAgaCalculation uses unless method 0 or 2 is chosen.
    /// </summary>
    protected override void InitOptionGroups()
    {
      var calculationmethod = AddOptionGroup(OptionGroupType.Radio, "calcmethod", "Calculation Method", true);

      CalcMethod0 = calculationmethod.AddOption("No Phase checks", false);
      CalcMethod1 = calculationmethod.AddOption("Two Phase check", true);
      CalcMethod2 = calculationmethod.AddOption("Liquid Phase check", false);

      var addcomp = AddOptionGroup(OptionGroupType.Radio, "addto", "Add neo-Pentane to", true);

      addNeoToIPentanceOption = addcomp.AddOption("iPentane", false);
      addNeoToNPentanceOption = addcomp.AddOption("nPentane", true);


      // GAS ANALYSIS
      var gasAnalysis = AddOptionGroup(OptionGroupType.MultipleOption, "Gas Analysis", "Gas Analysis", true);
          // Extended Analysis makes every reallocation-table input visible through
          // InitActivations. In Reassignment it decides whether rows other than neo-pentane are
          // added to their target component.
          gasAnalysis.AddNamedOption("ExtendedAnalysis", "Extended Analysis", false);

    }
    /// <summary>
    /// Declares the base and line conditions, the GERG component percentages and a separate
    /// neo-pentane input. The warning delegates on the component inputs check the normalised value
    /// from Reassignment, not the raw entry.
    /// </summary>
    protected override void InitInputs()
    {
      // BASE CONDITIONS
      AddInput("BaseConditions", "Base conditions", "BaseTemp", " Temperature", 15, true, new UTTemperature(), TemperatureUnits.Celcius);
      AddInput("BaseConditions", "Base conditions", "BasePressure", "Pressure", 1.01325, true, new UTPressure(), PressureUnits.bara);

      // LINE CONDITIONS
      AddInput("LineConditions", "Line conditions", "LineTemp", "Temperature", 0, true, new UTTemperature(), TemperatureUnits.Celcius, LineTempWarning);
      // Line temperature and pressure default to 0. They are the conditions of the first GERG run
      // in PerformAgaCalculation.
      AddInput("LineConditions", "Line conditions", "LinePressure", "Pressure", 0, true, new UTPressure(), PressureUnits.bara, LinePressureWarning);

      // COMPONENTS
      AddInput("Components", "Components", "CH4", "Methane", 0,true, new UTFactor(), FactorUnits.PerCent, MethaneWarning);
      AddInput("Components", "Components", "C2H6", "Ethane", 0, true, new UTFactor(), FactorUnits.PerCent, EthaneWarning);
      AddInput("Components", "Components", "C3H8", "Propane", 0, true, new UTFactor(), FactorUnits.PerCent, PropaneWarning);

      AddInput("Components", "Components", "C4H10_n", "n-Butane", 0, true, new UTFactor(), FactorUnits.PerCent, ButaneWarning);
      AddInput("Components", "C4H10_iso", "Iso-Butane", 0, true, new UTFactor(), FactorUnits.PerCent);

      AddInput("Components", "Components", "C5H12_n", "n-Pentane", 0, true, new UTFactor(), FactorUnits.PerCent, PentaneWarning);
      AddInput("Components", "C5H12_iso", "Iso-Pentane", 0, true, new UTFactor(), FactorUnits.PerCent);

      AddInput("Components", "Components", "C6H14_n", "n-Hexane", 0, true, new UTFactor(), FactorUnits.PerCent, HexaneWarning);
      // This neo-pentane input is never read by Reassignment. The neo-pentane that gets folded
      // into a pentane comes from the reallocation-table input created below.
      AddInput("Components", "C5H12_neo", "Neo-Pentane", 0, false, new UTFactor(), FactorUnits.PerCent);

      AddInput("Components", "C7H16_n", "n-Heptane", 0, true, new UTFactor(), FactorUnits.PerCent);
      AddInput("Components", "C8H18_n", "n-Octane", 0, true, new UTFactor(), FactorUnits.PerCent);
      AddInput("Components", "C9H20_n", "n-Nonane", 0, true, new UTFactor(), FactorUnits.PerCent);
      AddInput("Components", "C10H22_n", "n-Decane", 0, true, new UTFactor(), FactorUnits.PerCent);

      AddInput("Components", "Components", "N2", "Nitrogen", 0, true, new UTFactor(), FactorUnits.PerCent, NitrogenWarning);
      AddInput("Components", "Components", "CO2", "Carbon Dioxide", 0, true, new UTFactor(), FactorUnits.PerCent, CarbonDioxideWarning);
      AddInput("Components", "Components", "H2", "Hydrogen", 0, true, new UTFactor(), FactorUnits.PerCent, HydrogenWarning);
      AddInput("Components", "Components", "H2O", "Water", 0, true, new UTFactor(), FactorUnits.PerCent, WaterWarning);
      AddInput("Components", "Components", "H2S", "Hydrogen Sulphide", 0, true, new UTFactor(), FactorUnits.PerCent, HydrogenSulphideWarning);
      AddInput("Components", "Components", "He", "Helium", 0, true, new UTFactor(), FactorUnits.PerCent, HeliumWarning);
      AddInput("Components", "Components", "Ar", "Argon", 0, true, new UTFactor(), FactorUnits.PerCent, ArgonWarning);
      AddInput("Components", "Components", "CO", "Carbon Monoxide", 0, true, new UTFactor(), FactorUnits.PerCent, CarbonMonoxideWarning);
      AddInput("Components", "Components", "O2", "Oxygen", 0, true, new UTFactor(), FactorUnits.PerCent, OxygenWarning);

      // Creates one input per reallocation row in the Fluids group. Only the neo-pentane row is
      // created with true, which matches its handling in Reassignment, where it is added even
      // without extended analysis.
      foreach (var fluid in reAllocationTable)
      {
          var primary = fluid.Item1.Trim().Contains("Neopentane");
          // The id is the trimmed name, which InitActivations and Reassignment look up. The label
          // appends the trimmed formula, so rows with an empty formula end in a space.
          AddInput("Fluids", "Components to be reassigned", fluid.Item1.Trim(), fluid.Item1.Trim() + " " + fluid.Item2.Trim(), 0, primary, new UTFactor(), FactorUnits.PerCent);
        }
    }
    protected override void InitConstants()
    {
      // No contants in this calculation
    }
    /// <summary>
    /// Declares the raw total, the normalised total and one normalised value per GERG component.
    /// Every per-component intermediate shares the group id CH4N, which is the group
    /// NormalisedCompositionMolePercent sums, so the two totals stay out of that sum.
    /// </summary>
    protected override void InitIntermediates()
    {
      // The raw sum of all component and reallocation inputs, used as the divisor in Reassignment.
      AddIntermediate("CompTotal", "Components", "CompTotal", "Composition (%)", () => CompositionMolePercent(), true, new UTFactor(), FactorUnits.PerCent);

      AddIntermediate("CompTotalNorm", "Normalised components total", "CompTotalNorm", "Normalised Composition (%)", () => NormalisedCompositionMolePercent(), true, new UTFactor(), FactorUnits.PerCent);

      // Each intermediate id is the input id with N appended. GetIndexedNormalisedComponentsList
      // finds these by the ids listed in PopulateComponentArrays, so the two lists must stay in
      // step.
      AddIntermediate("CH4N", "Normalised composition", "CH4N", "Methane", () => Reassignment("CH4"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "C2H6N", "Ethane", () => Reassignment("C2H6"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "C3H8N", "Propane", () => Reassignment("C3H8"), true, new UTFactor(), FactorUnits.PerCent);

      AddIntermediate("CH4N", "Normalised composition", "C4H10_nN", "n-Butane", () => Reassignment("C4H10_n"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "C4H10_isoN", "Iso-Butane", () => Reassignment("C4H10_iso"), true, new UTFactor(), FactorUnits.PerCent);

      AddIntermediate("CH4N", "Normalised composition", "C5H12_nN", "n-Pentane", () => Reassignment("C5H12_n"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "C5H12_isoN", "Iso-Pentane", () => Reassignment("C5H12_iso"), true, new UTFactor(), FactorUnits.PerCent);

      AddIntermediate("CH4N", "Normalised composition", "C6H14_nN", "n-Hexane", () => Reassignment("C6H14_n"), true, new UTFactor(), FactorUnits.PerCent);

      AddIntermediate("CH4N", "Normalised composition", "C7H16_nN", "n-Heptane", () => Reassignment("C7H16_n"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "C8H18_nN", "n-Octane", () => Reassignment("C8H18_n"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "C9H20_nN", "n-Nonane", () => Reassignment("C9H20_n"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "C10H22_nN", "n-Decane", () => Reassignment("C10H22_n"), true, new UTFactor(), FactorUnits.PerCent);

      AddIntermediate("CH4N", "Normalised composition", "N2N", "Nitrogen", () => Reassignment("N2"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "CO2N", "Carbon Dioxide", () => Reassignment("CO2"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "H2N", "Hydrogen", () => Reassignment("H2"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "H2ON", "Water", () => Reassignment("H2O"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "H2SN", "Hydrogen Sulphide", () => Reassignment("H2S"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "HeN", "Helium", () => Reassignment("He"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "ArN", "Argon", () => Reassignment("Ar"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "CON", "Carbon Monoxide", () => Reassignment("CO"), true, new UTFactor(), FactorUnits.PerCent);
      AddIntermediate("CH4N", "Normalised composition", "O2N", "Oxygen", () => Reassignment("O2"), true, new UTFactor(), FactorUnits.PerCent);
    }
        /// <summary>
        /// Returns one component's share of the raw total: its own input plus the matching
        /// reallocation rows, divided by the CompTotal intermediate. Example: n-Butane 4 plus 1 -
        /// Butene 1 under extended analysis, with a raw total of 100, gives (4 + 1) / 100. Any
        /// exception, such as an unknown id or option group, returns 0 instead of reaching the
        /// intermediate or warning that called it.
        /// </summary>
        protected double Reassignment(string i)
        {
            try
            {
                #region general Reassignments
                var input = GetInput(i);
                double value = input.InputUnit;
                // A name such as "n-Butane" becomes "butane" and so picks up the Butane rows. A
                // name such as "Iso-Butane" matches no row.
                var desiredname = input.Name.ToLower().Replace("n-", "");
                // When neo-pentane goes to iso-pentane, iso-pentane takes the Pentane rows by
                // matching as "pentane". N-pentane then gets a name that no row targets, so the
                // same rows are not counted under both pentanes.
                if (addNeoToNPentanceOption.BoolValue == false && i =="C5H12_iso")
                {
                    desiredname = "pentane";
                }
                if (addNeoToNPentanceOption.BoolValue == false && i == "C5H12_n")  
                {
                    desiredname = "nothing";
                }
                // Matching is exact after lowering and trimming the target column. For example,
                // the row targeting "Carbon dioxide" matches the component named "Carbon Dioxide".
                var reAssignment = reAllocationTable.Where(a => a.Item3.ToLower().Trim().Equals(desiredname));

                foreach (var comp in reAssignment)
                    {
                        // Read once per row, but the value is the same for every row within one
                        // call.
                        bool tmp = GetOptionGroup("Gas Analysis").GetOption("ExtendedAnalysis").IsActive;

                    // Without extended analysis only the neo-pentane row is considered; with it,
                    // every matching row is. In both cases the row's own input must be active for
                    // its value to be added.
                    if (tmp == true || comp.Item1.Trim().Contains("Neopentane")) //cascade for regular and extended analysis
                    {
                        if (GetInput(comp.Item1).IsActive)
                        {
                            value += GetInput(comp.Item1).InputUnit;
                        }
                    }
                        
                    }
                // Dividing by the raw total from CompositionMolePercent makes each result a share
                // of everything entered.
                return value/GetIntermediate("CompTotal").OutputUnit;
                #endregion

            }
            catch (Exception)
            {
                return 0;
            }
        }
    /// <summary>
    /// Each calculated output runs the whole PerformAgaCalculation, which means two GERG runs,
    /// before reading its field. Evaluating all outputs therefore repeats the calculation once per
    /// output. Line pressure and temperature are echoed straight from the inputs.
    /// </summary>
    protected override void InitOutputs()
    {
      // Molecular weight is divided by 1000 before being tagged kg/kmol. The Joule-Thomson
      // coefficient below is likewise divided by 1000 before being tagged K/kPa.
      AddOutput("CompMW", "Outputs", "CompMW", "Composition molecular weight", () => { PerformAgaCalculation(); return molecularWeight / 1000d; }, true, new UTMassPerMole(), MassPerMoleUnits.KgPerKMole);
      // Read after the recalculation, so it always reflects the current base and line compression
      // factors.
      AddOutput("CompMW", "Outputs", "SuperComp", "Supercompressibility", () =>{ PerformAgaCalculation();return supercompressibility;}, true, new UTFactor(), FactorUnits.Decimal);
      AddOutput("CompMW", "Outputs", "UInternalenergy", "Internal energy", () => { PerformAgaCalculation(); return UInternalenergy; }, false, new UTEnergyPerMole(), EnergyPerMoleUnits.KJpermol);
      AddOutput("CompMW", "Outputs", "HEnthalpy", "Enthalpy", () => { PerformAgaCalculation(); return HEnthalpy; }, false, new UTEnergyPerMole(), EnergyPerMoleUnits.KJpermol);
      AddOutput("CompMW", "Outputs", "SEntropy", "Entropy", () => { PerformAgaCalculation(); return SEntropy; }, false, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
      AddOutput("CompMW", "Outputs", "CvIsochoricheatcapacity", "Isochoric heat capacity", () => { PerformAgaCalculation(); return CvIsochoricheatcapacity; }, false, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
      AddOutput("CompMW", "Outputs", "CpIsobaricheatcapacity", "Isobaric heat capacity", () => { PerformAgaCalculation(); return CpIsobaricheatcapacity; }, false, new UTEnergyPerMolePerTemperature(), EnergyPerMolePerTemperatureUnits.JpermolperK);
      AddOutput("CompMW", "Outputs", "WSpeedofsound", "Speed of sound", () => { PerformAgaCalculation(); return WSpeedofsound; }, false, new UTVelocity(), VelocityUnits.MetresPerSec);
      AddOutput("CompMW", "Outputs", "GGibbsenergy", "Gibbs energy", () => { PerformAgaCalculation(); return GGibbsenergy; }, false, new UTEnergyPerMole(), EnergyPerMoleUnits.KJpermol);
      AddOutput("CompMW", "Outputs", "JTJouleThomsoncoefficient", "Joule Thomson coefficient", () => { PerformAgaCalculation(); return JTJouleThomsoncoefficient / 1000d; }, false, new UTTemperaturePerPressure(), TemperaturePerPressureUnits.KperkPa);
      AddOutput("CompMW", "Outputs", "KappaIsentropicExponent", "Isentropic Exponent", () => { PerformAgaCalculation(); return KappaIsentropicExponent; }, false, new UTFactor(), FactorUnits.Decimal);
      AddOutput("CompMW", "Outputs", "AHelmholtzenergy", "Helmholtz energy", () => { PerformAgaCalculation(); return AHelmholtzenergy; }, false, new UTEnergyPerMole(), EnergyPerMoleUnits.KJpermol);

      // BASE CONDITIONS
      BaseDensityOutput = AddOutput("BaseDensity", "Base conditions", "BaseDensity", "Base density", () => { PerformAgaCalculation(); return baseDensity; }, true, new UTDensity(), DensityUnits.Kgperm3, BaseDensityOutputWarning);
      // The base compression factor is the numerator of the supercompressibility ratio.
      AddOutput("BaseDensity", "Base conditions", "CompFactor", "Compressibility", () => { PerformAgaCalculation(); return baseCompressionFactor; }, true, new UTFactor(), FactorUnits.Decimal);

      // LINE CONDITIONS
      AddOutput("OutLinePressure", "Line conditions", "OutLinePressure", "Pressure", () => {return GetInput("LinePressure").InputUnit;}, false, new UTPressure(), PressureUnits.bara);
      AddOutput("OutLinePressure", "Line conditions", "OutLineTemp", "Temperature", () => {return GetInput("LineTemp").InputUnit;}, false, new UTTemperature(), TemperatureUnits.Celcius);
      // This output's warning returns the GERG error message from the line-condition run.
      LineDensityOutput = AddOutput("OutLinePressure", "Line conditions", "LineDensity", "Density", () => {PerformAgaCalculation(); return lineDensity;}, true, new UTDensity(), DensityUnits.Kgperm3, LineDensityOutputWarning);
      AddOutput("OutLinePressure", "Line conditions", "LineCompFactor", "Compressibility", () =>{ PerformAgaCalculation(); return lineCompressionFactor; }, true, new UTFactor(), FactorUnits.Decimal);
    }
    /// <summary>
    /// Sets which inputs and outputs each option makes visible. Extended analysis shows the
    /// reallocation inputs, and either neo-pentane choice shows the neo-pentane input.
    /// </summary>
    protected override void InitActivations()
    {
        // extended components
        var extended = GetOptionGroup("Gas Analysis").GetOption("ExtendedAnalysis");
        foreach (var comp in reAllocationTable)
        {
            // The trimmed name matches the id created in InitInputs.
            extended.Activates(GetInput(comp.Item1.Trim()));
        }
        //neo-Pentane input
        addNeoToIPentanceOption.Activates(GetInput("2-Dimethylpropane (Neopentane)"));
        // Both neo-pentane choices activate the same input, so it is available whichever pentane
        // receives it.
        addNeoToNPentanceOption.Activates(GetInput("2-Dimethylpropane (Neopentane)"));

        #region Two-Phase check
        // Two Phase check and Liquid Phase check activate the same nine property outputs. No Phase
        // checks activates none of them.
        CalcMethod1.Activates(GetOutput("UInternalenergy"));
        CalcMethod1.Activates(GetOutput("HEnthalpy"));
        CalcMethod1.Activates(GetOutput("SEntropy"));
        CalcMethod1.Activates(GetOutput("CvIsochoricheatcapacity"));
        CalcMethod1.Activates(GetOutput("CpIsobaricheatcapacity"));
        CalcMethod1.Activates(GetOutput("WSpeedofsound"));
        CalcMethod1.Activates(GetOutput("GGibbsenergy"));
        CalcMethod1.Activates(GetOutput("JTJouleThomsoncoefficient"));
        CalcMethod1.Activates(GetOutput("KappaIsentropicExponent"));
        #endregion

        #region Liquid Phase
        CalcMethod2.Activates(GetOutput("UInternalenergy"));
        CalcMethod2.Activates(GetOutput("HEnthalpy"));
        CalcMethod2.Activates(GetOutput("SEntropy"));
        CalcMethod2.Activates(GetOutput("CvIsochoricheatcapacity"));
        CalcMethod2.Activates(GetOutput("CpIsobaricheatcapacity"));
        CalcMethod2.Activates(GetOutput("WSpeedofsound"));
        CalcMethod2.Activates(GetOutput("GGibbsenergy"));
        CalcMethod2.Activates(GetOutput("JTJouleThomsoncoefficient"));
        CalcMethod2.Activates(GetOutput("KappaIsentropicExponent"));
        #endregion
    }
    #endregion

    #region Private members
    /// <summary>
    /// Builds the mole fractions, picks the method and runs C318GERG twice on one object, first at
    /// line conditions and then at base conditions. The line results must be copied out before the
    /// second call, because that call overwrites the same object's properties.
    /// </summary>
    protected void PerformAgaCalculation()
    {
      var z = GetIndexedNormalisedComponentsList();
      // Slots 1 to 21 hold the GERG components at the positions given in ordered2017Components.
      // Slot 0 is never filled and stays 0.
      var comparray = new double[22];
      foreach (var comp in z)
      {
        // Converts percent to mole fraction, so 85 becomes 0.85.
        comparray[comp.Key] = comp.Value / 100d;
      }

        // Method 1 is the default. CalcMethod2 is checked last, so it would take precedence if
        // both other options were set.
        int method = 1;
        if (CalcMethod0.BoolValue)
        {
            method = 0;
        }
        if (CalcMethod2.BoolValue)
        {
            method = 2;
        }
        // Instantiate calculation object
        var gergcalculation = new C318GERG();
        // Call calculation
        gergcalculation.GergCalculation(GetInput("LineTemp").InputUnit[TemperatureUnits.Kelvin], GetInput("LinePressure").InputUnit[PressureUnits.Pa], comparray, method);
      molecularWeight = gergcalculation.MolecularMass;
      lineDensity = gergcalculation.LineDensityMassSI;
      lineCompressionFactor = gergcalculation.LineCompressibilityMassSI;
      UInternalenergy = gergcalculation.UInternalenergy;
      HEnthalpy = gergcalculation.HEnthalpy;
      SEntropy = gergcalculation.SEntropy;
      CvIsochoricheatcapacity = gergcalculation.CvIsochoricheatcapacity;
      CpIsobaricheatcapacity = gergcalculation.CpIsobaricheatcapacity;
      WSpeedofsound = gergcalculation.WSpeedofsound;
      GGibbsenergy = gergcalculation.GGibbsenergy;
      JTJouleThomsoncoefficient = gergcalculation.JTJouleThomsoncoefficient;
      KappaIsentropicExponent = gergcalculation.KappaIsentropicExponent;
      AHelmholtzenergy = gergcalculation.AHelmholtzenergy;
      // The error message from the line run feeds the line density warning.
      linedensitywarning = gergcalculation.CalculationErrorMessage;

      // Call calculation again for base pressure and temperature
      gergcalculation.GergCalculation(GetInput("BaseTemp").InputUnit[TemperatureUnits.Kelvin], GetInput("BasePressure").InputUnit[PressureUnits.Pa], comparray, method);
      // The same object is reused at base temperature and pressure. Its properties named for line
      // conditions now hold base results, and molecularWeight takes this run's value.
      molecularWeight = gergcalculation.MolecularMass;
      baseDensity = gergcalculation.LineDensityMassSI;
      baseCompressionFactor = gergcalculation.LineCompressibilityMassSI;
      basedensitywarning = gergcalculation.CalculationErrorMessage;

      // Example: a base factor of 0.998 and a line factor of 0.9 give sqrt(1.1089), about 1.0530.
      supercompressibility = Math.Sqrt(baseCompressionFactor / lineCompressionFactor);
    }

    /// <summary>
    /// Maps each GERG position to its normalised intermediate, read in percent, and skips the
    /// neo-pentane row with position 0. Dictionary.Add throws on a repeated position, so the
    /// positions in PopulateComponentArrays must stay unique.
    /// </summary>
    private Dictionary<int, double> GetIndexedNormalisedComponentsList()
    {
      var dict = new Dictionary<int, double>();
      foreach (var x in ordered2017Components)
      {
        if (x.Item3 == 0)
          continue;
        dict.Add(x.Item3, GetIntermediate(x.Item2).OutputUnit[FactorUnits.PerCent]);
      }
      return dict;
    }
    /// <summary>
    /// Defines the fixed order of GERG components and the intermediate ids holding their normalised
    /// values. The neo-pentane row has position 0 and an empty id, so it never reaches the
    /// composition array.
    /// </summary>
    private void PopulateComponentArrays()
    {
      ordered2017Components = new List<Tuple<string, string, int>>();
      ordered2017Components.Add(new Tuple<string, string, int>("Methane", "CH4N", 1));
      ordered2017Components.Add(new Tuple<string, string, int>("Nitrogen", "N2N", 2));
      ordered2017Components.Add(new Tuple<string, string, int>("Carbon Dioxide", "CO2N", 3));
      ordered2017Components.Add(new Tuple<string, string, int>("Ethane", "C2H6N", 4));
      ordered2017Components.Add(new Tuple<string, string, int>("Propane", "C3H8N", 5));
      ordered2017Components.Add(new Tuple<string, string, int>("iso-Butane", "C4H10_isoN", 6));
      ordered2017Components.Add(new Tuple<string, string, int>("n-Butane", "C4H10_nN", 7));
      ordered2017Components.Add(new Tuple<string, string, int>("iso-Pentane", "C5H12_isoN", 8));
      ordered2017Components.Add(new Tuple<string, string, int>("n-Pentane", "C5H12_nN", 9));
      ordered2017Components.Add(new Tuple<string, string, int>("n-Hexane", "C6H14_nN", 10));
      ordered2017Components.Add(new Tuple<string, string, int>("n-Heptane", "C7H16_nN", 11));
      ordered2017Components.Add(new Tuple<string, string, int>("n-Octane", "C8H18_nN", 12));
      ordered2017Components.Add(new Tuple<string, string, int>("n-Nonane", "C9H20_nN", 13));
      ordered2017Components.Add(new Tuple<string, string, int>("n-Decane", "C10H22_nN", 14));
      ordered2017Components.Add(new Tuple<string, string, int>("Hydrogen", "H2N", 15));
      ordered2017Components.Add(new Tuple<string, string, int>("Oxygen", "O2N", 16));
      ordered2017Components.Add(new Tuple<string, string, int>("Carbon Monoxide", "CON", 17));
      ordered2017Components.Add(new Tuple<string, string, int>("Water", "H2ON", 18));
      ordered2017Components.Add(new Tuple<string, string, int>("Hydrogen Sulphide", "H2SN", 19));
      ordered2017Components.Add(new Tuple<string, string, int>("Helium", "HeN", 20));
      ordered2017Components.Add(new Tuple<string, string, int>("Argon", "ArN", 21));
      ordered2017Components.Add(new Tuple<string, string, int>("neo-Pentane", "", 0));
    }

    /// <summary>
    /// Sums every input, active or not, in groups whose id starts with Components or Fluid. The
    /// result is the raw total that Reassignment divides by.
    /// </summary>
    private double CompositionMolePercent()
    {
      var total = 0d;
      foreach (var i in InputGroups)
      {
        var g = (InputGroup)i;
        if (g.Id.StartsWith("Components"))
        {
          foreach (var p in g.Inputs)
          {
            var input = (Input)p;
            total += input.InputUnit;
          }
        }
        if (g.Id.StartsWith("Fluid")) //add selected components
        {
          foreach (var p in g.Inputs)
          {
            var input = (Input)p;
            total += input.InputUnit;
          }
        }
      }
      return total;
    }
    /// <summary>
    /// Adds every output in the intermediate group CH4N, which holds the per-component values
    /// Reassignment returns.
    /// </summary>
    private double NormalisedCompositionMolePercent()
    {
      var total = 0d;
      foreach (var i in IntermediateGroups)
      {
        var g = (OutputGroup)i;
        if (g.Id == "CH4N")
        {
          foreach (var j in g.Outputs)
          {
            var output = (Output)j;
            total += output.OutputUnit;
          }
        }
      }
      return total;
    }
    #endregion


    #region Warnings
    /// <summary>
    /// Returns the message stored by the latest PerformAgaCalculation. The string field is null
    /// until a calculation has run.
    /// </summary>
    private string LineDensityOutputWarning()
    {
      //retrieve warning from GERG calculation
      return linedensitywarning;
    }
    private string BaseDensityOutputWarning()
    {
      //retrieve warning from GERG calculation
      return basedensitywarning;
    }
    /// <summary>
    /// Range check on the Celsius value; -130 and 200 themselves pass.
    /// </summary>
    private string LineTempWarning()
    {
      //standard range = -130 to + 200
      var check = GetInput("LineTemp").InputUnit[TemperatureUnits.Celcius];

      if (check < -130 || check > 200)
      {
        return "Out of expanded range";
      }
      return string.Empty;
    }
    /// <summary>
    /// Checked in bara; 0 and 140 themselves pass.
    /// </summary>
    private string LinePressureWarning()
    {
      //standard range 0 to 140
      var check = GetInput("LinePressure").InputUnit[PressureUnits.bara];

      if (check < 0 || check > 140)
      {
        return "Out of expanded range";
      }
      return string.Empty;
    }
    /// <summary>
    /// Each component warning tests the normalised value from Reassignment against an upper limit
    /// that depends on the component, for example 100 here, 12 for propane and 3 for carbon
    /// monoxide.
    /// </summary>
    private string MethaneWarning()
    {
      //normal
      var check = Reassignment("CH4");
      if (check < 0 || check > 100)
      {
        return "Out of range";
      }
      return string.Empty;
    }
    private string EthaneWarning()
    {
      //normal
      var check = Reassignment("C2H6");
      if (check < 0 || check > 100)
      {
        return "Out of range";
      }
      return string.Empty;
    }
    private string PropaneWarning()
    {
      //normal
      var check = Reassignment("C3H8");
      if (check < 0 || check > 12)
      {
        return "Out of range";
      }
      return string.Empty;
    }
    private string NitrogenWarning()
    {
      //normal
      var check = Reassignment("N2");
      if (check < 0 || check > 100)
      {
        return "Out of range";
      }
      return string.Empty;
    }
    private string CarbonDioxideWarning()
    {
      //normal
      var check = Reassignment("CO2");
      if (check < 0 || check > 100)
      {
        return "Out of range";
      }
      return string.Empty;
    }
    private string HydrogenWarning()
    {
      //normal
      var check = Reassignment("H2");
      if (check < 0 || check > 100)
      {
        return "Out of range";
      }
      return string.Empty;
    }
    private string HydrogenSulphideWarning()
    {
      //normal
      var check = Reassignment("H2S");
      if (check < 0 || check > 100)
      {
        return "Out of range";
      }
      return string.Empty;
    }
    private string CarbonMonoxideWarning()
    {
      //normal
      var check = Reassignment("CO");
      if (check < 0 || check > 3)
      {
        return "Out of range";
      }
      return string.Empty;
    }
    private string OxygenWarning()
    {
      //normal
      var check = Reassignment("O2");
      if (check < 0 || check > 21)
      {
        return "Out of range";
      }
      return string.Empty;
    }
    private string HeliumWarning()
    {
      //normal
      var check = Reassignment("He");
      if (check < 0 || check > 3)
      {
        return "Out of range";
      }
      return string.Empty;
    }
    private string ArgonWarning()
    {
      //normal
      var check = Reassignment("Ar");
      if (check < 0 || check > 1)
      {
        return "Out of range";
      }
      return string.Empty;
    }


    /// <summary>
    /// Water has the smallest limit, 0.05, and its message points to the dew point.
    /// </summary>
    private string WaterWarning()
    {
      //normal
      var check = Reassignment("H2O");
      if (check < 0 || check > 0.05)
      {
        return "Out of normal range, ensure dew point not exceeded";
      }
      return string.Empty;
    }
    /// <summary>
    /// The butanes are judged together: normalised n-butane plus iso-butane must not exceed 6.
    /// </summary>
    private string ButaneWarning()
    {
      var n = Reassignment("C4H10_n");
      var iso = Reassignment("C4H10_iso");
                        // Normal range
      var check = n + iso;
      if (check < 0 || check > 6)
      {
        return "Total butanes out of expanded range";
      }
      return string.Empty;
    }
    /// <summary>
    /// Checks the sum of both pentanes, so the result is the same whichever pentane received the
    /// Pentane rows in Reassignment.
    /// </summary>
    private string PentaneWarning()
    {
      var n = Reassignment("C5H12_n");
      var iso = Reassignment("C5H12_iso");
                        // Normal range
      var check = n + iso;
      if (check < 0 || check > 4)
      {
        return "Total pentanes out of expanded range";
      }
      return string.Empty;
    }
    /// <summary>
    /// Judges hexane and the heavier components through decane as one C6+ sum against 0.2.
    /// </summary>
    private string HexaneWarning()
    {
      var hex = Reassignment("C6H14_n");
      var hep = Reassignment("C7H16_n");
      var oct = Reassignment("C8H18_n");
      var non = Reassignment("C9H20_n");
      var dec = Reassignment("C10H22_n");
      // Normal range
      var check = Math.Round( (hex + hep + oct + non + dec), 8);
      // The sum was rounded to 8 decimals, so floating-point residue from adding five values does
      // not decide a result at the 0.2 boundary.
      if (check < 0 || check > 0.2)
      {
        return "C6+ out of normal range ensure dew point not exceeded";
      }
      return string.Empty;
    }
    #endregion
  }
}
