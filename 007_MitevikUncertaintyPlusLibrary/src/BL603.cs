/*
 * Estimates the uncertainty of liquid venturi flow measurement, giving mass flow and standard
 * volume flow for one meter and for several meters in parallel. User inputs and option choices are
 * copied into an embedded C281 flow calculation, and its qm, qs, beta and discharge coefficient
 * drive BlockCalculations. BlockCalculations builds seven uncertainty terms with their divisors
 * and sensitivity coefficients and combines them through CommonFunctions.Fun_Comb_Unc. It then
 * combines that result with the standard density uncertainty to get the uncertainty of qs. The
 * output lambdas, the contribution tables and the summary table each call it again, so every
 * evaluation reruns the whole chain. MultipleMeterCalculation reuses the three arrays that the
 * latest BlockCalculations call stored in fields.
 */
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Calculation registered on the UncertaintyCalculation base. Its option groups, inputs,
    /// outputs and activation links are declared in the Init overrides, and its numbers come from
    /// the private methods further down.
    /// </summary>
    public class BL603 : UncertaintyCalculation
    {
        #region Calculation Definition

        /// <summary>
        /// Title, revision and last-modified text for this calculation. The constructor copies them
        /// into the base properties and parses the date text.
        /// </summary>
        public const string CalcTitle = "Liquid Venturi";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "15/07/2016";

        #endregion Calculation Definition

        #region Private Variables

        /// <summary>
        /// Kept as a field because BlockCalculations and UpdateOutputTable read the coverage factor
        /// directly rather than looking it up by id.
        /// </summary>
        private Input kfactor;
        /// <summary>
        /// Divisor applied to the standard density uncertainty in the qs combination. It stays at 2
        /// whatever coverage factor the user enters.
        /// </summary>
        private double k006 = 2;
        /// <summary>
        /// Embedded flow calculation. GetC281Outputs writes inputs and options into it and reads
        /// back flows and intermediates. Being a field initializer, it runs before the base
        /// constructor, so it already exists during base construction.
        /// </summary>
        private C281 c281 = new C281();
        /// <summary>
        /// Seven absolute uncertainty terms, in this order: Cd, throat diameter, pipe diameter,
        /// differential pressure, density, computation, drift. Every BlockCalculations call
        /// replaces the array, and MultipleMeterCalculation reads it.
        /// </summary>
        private double[] m_unc1 = new double[7];
        /// <summary>
        /// Divisors matching m_unc1 term by term. Each term divided by its divisor gives the
        /// standard uncertainty.
        /// </summary>
        private double[] PD_Div1 = new double[7];
        /// <summary>
        /// Sensitivity coefficients of qm for each m_unc1 term, in the same order, produced by
        /// Sens_qm.
        /// </summary>
        private double[] c1 = new double[7];

        #endregion Private Variables

        #region Constructor

        public BL603()
            : base()
        {
            UncertaintyRef = "BL-601";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The en-GB culture makes the day-first text parse the same way whatever the machine
            // culture is. A month-first culture would reject it or read it wrongly.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // The base class calls these delegates to rebuild the tables.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // These calls run BlockCalculations before the c281 options below are set, so the
            // first table contents reflect c281 as its own constructor left it. They also fill
            // m_unc1, PD_Div1 and c1, which MultipleMeterCalculation needs.
            UpdateInputTable();
            UpdateOutputTable();

            // These c281 choices are fixed here and never exposed. The year, Cd type and
            // temperature tap, by contrast, are copied from this class's options on every
            // GetC281Outputs call.
            c281.GetOptionGroup("SolveFor").GetOption("Flow").Value = true;
            c281.GetOptionGroup("o_flOptnGp").GetOption("LiquidOptn").Value = true;
            c281.GetOptionGroup("Ex_cnOptnGp").GetOption("Optn_7").Value = true;
            c281.GetOptionGroup("CalcFor").GetOption("Mass").Value = true;
            c281.GetOptionGroup("CalcFor").GetOption("Observed").Value = true;
            c281.GetOptionGroup("CalcFor").GetOption("Standard").Value = true;
            c281.GetOptionGroup("CalcFor").GetOption("Normal").Value = false;
            c281.GetOptionGroup("CalcFor").GetOption("Energy").Value = true;
            c281.GetOptionGroup("o_EOptnGp").GetOption("CalcOptn").Value = true;
            c281.GetOptionGroup("o_DenOptnGp").GetOption("UpstrmOptn").Value = true;
            c281.GetOptionGroup("MethOptnGp").GetOption("DensityOptn").Value = true;
            c281.GetOptionGroup("StdDenOptnGp").GetOption("User").Value = true;

            c281.AllInputsToSiUnit();
        }

        #endregion Constructor

        #region override Methods

        /// <summary>
        /// Option ids in YearStandard, o_v_CdOptnGp and Temperature are passed by Id to c281 in
        /// GetC281Outputs. They must therefore also exist in c281's o_StdOptnGp, o_v_CdOptnGp and
        /// o_TempOptnGp groups, or that lookup fails.
        /// </summary>
        protected override void InitOptionGroups()
        {
            var calVal = AddOptionGroup(OptionGroupType.Radio, "CalVal", "Calorific value");
            calVal.AddOption("Vol", true, true, "Volume based");
            calVal.AddOption("Mass", false, true, "Mass based");

            // BlockCalculations turns the selected id into CdOption: 0 for user entered, 1 as
            // cast, 2 rough welded, 3 machined, 4 nozzle. That number chooses the rule in Fun_UCd
            // and is passed to CommonFunctions.Fun_dia_UDU.
            var discharge = AddOptionGroup(OptionGroupType.Radio, "o_v_CdOptnGp", "Discharge coefficient");
            discharge.AddNamedOption("UserEntOptn", "User entered", true);
            discharge.AddNamedOption("as_castOptn", "Classical venturi with 'as cast' convergent section", false);
            discharge.AddNamedOption("rough-weldedOptn", "Classical venturi with rough-welded convergent section", false);
            discharge.AddNamedOption("machinedOptn", "Classical venturi with a machined convergent section", false);
            discharge.AddNamedOption("nozzleOptn", "Venturi nozzle", false);

            var temperature = AddOptionGroup(OptionGroupType.Radio, "Temperature", true);
            temperature.AddNamedOption("UpstrmOptn", "Upstream", true);
            temperature.AddNamedOption("DownstrmOptn", "Downstream", false);

            // Only 2003Optn changes anything in BlockCalculations, where it sets YearStandard to
            // 1; 1991Optn leaves it at 0.
            var year = AddOptionGroup(OptionGroupType.Radio, "YearStandard", "Standard");
            year.AddOption("1991Optn", true, true, "1991");
            year.AddOption("2003Optn", false, true, "2003");

            // With StandDefault, BlockCalculations replaces PipeU_Du with the pipe value from
            // Fun_dia_UDU. The two diameter groups differ only by the case of their final letter:
            // UD is the pipe and Ud is the throat.
            var pipeDiaUnc = AddOptionGroup(OptionGroupType.Radio, "PipeDiaUncO_UD", "Pipe diameter uncertainty");
            pipeDiaUnc.AddOption("StandDefault", true, true, "Standard default");
            pipeDiaUnc.AddOption("UserEntered", false, true, "User entered");

            var pipeDiaUnc2 = AddOptionGroup(OptionGroupType.Radio, "PipeDiaUncO_Ud", "Venturi diameter uncertainty");
            pipeDiaUnc2.AddOption("StandDefault", true, true, "Standard default");
            pipeDiaUnc2.AddOption("UserEntered", false, true, "User entered");

            // ParallelStreams switches UpdateInputTable to the multiple meter layout and activates
            // the CorrelationCoeff group.
            var stationUnc = AddOptionGroup(OptionGroupType.Radio, "StationUnc", "Station Uncertainty", false);
            stationUnc.AddNamedOption("SingleStream", "Single stream", true, true);
            stationUnc.AddNamedOption("ParallelStreams", "Parallel streams", false, true);

            // UserEntered makes MRC read the seven correlation inputs instead of its built-in
            // defaults.
            var correlationCoeff = AddOptionGroup(OptionGroupType.Radio, "CorrelationCoeff", "Correlation coefficient", false);
            correlationCoeff.AddNamedOption("Default", "Default", true, true);
            correlationCoeff.AddNamedOption("UserEntered", "User entered", false, true);
        }

        /// <summary>
        /// Each call gives a heading, id, label, default value and unit type with its default unit.
        /// BlockCalculations and GetC281Outputs look inputs up by these ids, so renaming one means
        /// changing those lookups too.
        /// </summary>
        protected override void InitInputs()
        {
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)",
                                2, true,
                                new UTScalar(), ScalarUnits.Scalar);

            AddInput("Pipe data", "PipeDia", "Pipe diameter (D)",
                                                300, true,
                                                new UTLength(), LengthUnits.mm);
            AddInput("Pipe data", "PipeTempCo", "Pipe temperature expansion coefficient",
                                                0.000011, true,
                                                new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Pipe data", "PipeCalTemp", "Pipe calibration temperature",
                                                20, true,
                                                new UTTemperature(), TemperatureUnits.Celcius);
            // Read into UDTub, but overwritten by the Fun_dia_UDU pipe value unless PipeDiaUncO_UD
            // is set to UserEntered.
            AddInput("Pipe data", "PipeU_Du", "Uncertainty in measured pipe diameter", 1, false, new UTLength(), LengthUnits.mm);

            AddInput("Venturi data", "VenturiDia", "Venturi throat diameter (d)",
                                                180, true,
                                                new UTLength(), LengthUnits.mm);
            AddInput("Venturi data", "VenturiTempCo", "Venturi thermal expansion coefficient",
                                                0.000016, true,
                                                new UTPerTemperature(), PerTemperatureUnits.Celcius);
            AddInput("Venturi data", "VenturiCalTemp", "Venturi calibration temperature",
                                                20, true,
                                                new UTTemperature(), TemperatureUnits.Celcius);
            // The throat diameter uncertainty, read into UdTub. It is overwritten by the
            // Fun_dia_UDU throat value unless PipeDiaUncO_Ud is set to UserEntered.
            AddInput("Venturi data", "PipeUdu", "Uncertainty in measured throat diameter", 0.1, false, new UTLength(), LengthUnits.mm);

            // u1 and k reach the result only through c281, as u1Input and kInput.
            AddInput("Uncertainty parameters", "u1", "Dynamic viscosity",
                                                0.018, true,
                                                new UTViscosity(), ViscosityUnits.cP);
            AddInput("Uncertainty parameters", "k", "Isentropic exponent",
                                                1.3, true,
                                                new UTScalar(), ScalarUnits.Scalar);
            // BlockCalculations multiplies Drift and Computation by qm, turning them into absolute
            // flow terms that Sens_qm weights with 1.
            AddInput("Process data", "Drift", 0.01, true, new UTFactor(), FactorUnits.PerCent);
            AddInput("Process data", "Computation", 0.001, true, new UTFactor(), FactorUnits.PerCent);
            // Cd is passed to c281 as CdInput. The Cd used in the uncertainty terms and
            // sensitivities is the C271Cd intermediate that c281 returns. U_Cdin applies only when
            // CdOption stays 0.
            AddInput("Discharge coefficient", "Cd",
                                                "Discharge Coefficient",
                                                0.99, false,
                                                new UTScalar(), ScalarUnits.Scalar);
            AddInput("Discharge coefficient", "U_Cdin",
                                                "Uncertainty in discharge coefficient",
                                                0.5, false,
                                                new UTFactor(), FactorUnits.PerCent);

            // The three additional terms are summed and added to the base Cd uncertainty inside
            // Fun_UCd before multiplying by Cd. They therefore add linearly rather than in
            // quadrature.
            AddInput("Additional discharge coefficient uncertainty", "StrLengths",
                                                "Straight lengths",
                                                0, true,
                                                new UTFactor(), FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "PipeCircle",
                                                "Pipe circularity",
                                                0, true,
                                                new UTFactor(), FactorUnits.PerCent);
            AddInput("Additional discharge coefficient uncertainty", "Alignment",
                                                "Pipe/venturi alignment",
                                                0, true,
                                                new UTFactor(), FactorUnits.PerCent);
            // NM multiplies the single-meter mass flow in MultipleMeterCalculation and is also
            // passed to CommonFunctions.Multi_Met.
            AddInput("Inputs", "NM", "Number of parallel meter", 2, false, new UTScalar(), ScalarUnits.Scalar);

            // These defaults equal the built-in MRC array {1, 0, 0, 0, 1, 0, 0.5}, so switching to
            // UserEntered without edits gives the same result.
            AddInput("Multiple run correlation coefficients", "UdisCoeff",
                                                "Discharge coefficient",
                                                1, false,
                                                new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "UorificeTD",
                                                "Venturi throat diameter",
                                                0, false,
                                                new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Udiameter",
                                                "Pipe diameter",
                                                0, false,
                                                new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Upressure",
                                                "Differential pressure",
                                                0, false,
                                                new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Udensity",
                                                "Density",
                                                1, false,
                                                new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Ucomp",
                                                "Computation",
                                                0, false,
                                                new UTScalar(), ScalarUnits.Scalar);
            AddInput("Multiple run correlation coefficients", "Udrift",
                                                "Drift",
                                                0.5, false,
                                                new UTScalar(), ScalarUnits.Scalar);
            // Pressure, DiffPressure, Temperature, Density and StdDensity all go into c281.
            // DiffPressure, Density and StdDensity are also read again for the sensitivity
            // coefficients.
            AddInput("Prerequisites", "Pressure",
                                                50, true,
                                                new UTPressureU(), PressureUUnits.kPa);
            AddInput("Prerequisites", "DiffPressure",
                                                "Differential pressure",
                                                100, true,
                                                new UTPressureU(), PressureUUnits.mbar);
            AddInput("Prerequisites", "Temperature",
                                                50, true,
                                                new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Prerequisites", "Density",
                                                41.6732638604414, true,
                                                new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "StdDensity",
                                                "Standard density",
                                                0.84148249, true,
                                                new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Prerequisites", "URelativeStdDensity",
                                                "Relative Uncertainty in standard density",
                                                0, false,
                                                new UTFactor(), FactorUnits.PerCent);
            // CVvol and CVmass are copied into c281 as CVvolInput and CVmassInput.
            AddInput("Prerequisites", "CVvol",
                                                "Calorific Value (Volumetric)",
                                                43.2699286, true,
                                                new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "CVmass",
                                                "Calorific Value (Mass)",
                                                51.4163181385905, true,
                                                new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            // BlockCalculations reads UDiffPress explicitly in millibar, whatever unit is chosen
            // for display.
            AddInput("Prerequisites", "UDiffPress",
                                                "Uncertainty in differential pressure",
                                                0.319705715, true,
                                                new UTPressureU(), PressureUUnits.mbar);
            AddInput("Prerequisites", "UTemp",
                                                "Uncertainty in temperature",
                                                0.46306047, true,
                                                new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            // UDensity goes straight into m_unc1. UStdDensity goes into the qs combination and,
            // divided by StdDensity, into the multiple meter relative uncertainty.
            AddInput("Prerequisites", "UDensity",
                                                "Uncertainty in density",
                                                0.24823945, true,
                                                new UTDensity(), DensityUnits.Kgperm3);
            AddInput("Prerequisites", "UStdDensity",
                                                "Uncertainty in standard density",
                                                0.00110635, true,
                                                new UTStandardDensity(), StandardDensityUnits.Kgperm3);
            AddInput("Prerequisites", "UVolCal",
                                                "Uncertainty in volumetric calorific value",
                                                0.05691286, true,
                                                new UTEnergyPerStandardVolume(), EnergyPerStandardVolumeUnits.MJperm3);
            AddInput("Prerequisites", "UMassCal",
                                                "Uncertainty in mass calorific value",
                                                0.06332791, true,
                                                new UTEnergyPerMass(), EnergyPerMassUnits.MJperKg);
            AddInput("Prerequisites", "UVolCalRelative",
                                                "Relative Uncertainty in volumetric calorific value",
                                                0, false,
                                                new UTFactor(), FactorUnits.PerCent);
            AddInput("Prerequisites", "UMassCalRelative",
                                                "Relative Uncertainty in mass calorific value",
                                                0, false,
                                                new UTFactor(), FactorUnits.PerCent);
        }

        /// <summary>
        /// No constants are registered; every value comes from an input or from c281.
        /// </summary>
        protected override void InitConstants()
        {
        }

        /// <summary>
        /// No intermediates are registered; the intermediates used come from c281 through
        /// GetC281Outputs.
        /// </summary>
        protected override void InitIntermediates()
        {
        }

        /// <summary>
        /// Each output wraps a lambda that calls BlockCalculations or MultipleMeterCalculation
        /// afresh, so every read reruns c281 and the combination. In a BlockCalculations row, index
        /// 3 is bound as the flow, 0 as the expanded absolute, 1 as the expanded relative and 2 as
        /// the standard absolute uncertainty.
        /// </summary>
        protected override void InitOutputs()
        {
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "MassFlow",
                                                "Mass flow rate", () => BlockCalculations()[0][3], true,
                                                new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassStdAbsUnc",
                                                "Mass", () => BlockCalculations()[0][2], true,
                                                new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassExpAbsUnc",
                                                "Mass", () => BlockCalculations()[0][0], true,
                                                new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassExpRelUnc",
                                                "Mass", () => BlockCalculations()[0][1], true,
                                                new UTFactor(), FactorUnits.PerCent)
            });

            // The standard volume flow outputs read row 1 of BlockCalculations with the same index
            // layout as the mass row.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "StdVolFlow",
                                                "Standard volume flow rate", () => BlockCalculations()[1][3], true,
                                                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdVolStdAbsUnc",
                                                "Mass", () => BlockCalculations()[1][2], true,
                                                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdVolExpAbsUnc",
                                                "Mass", () => BlockCalculations()[1][0], true,
                                                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdVolExpRelUnc",
                                                "Mass", () => BlockCalculations()[1][1], true,
                                                new UTFactor(), FactorUnits.PerCent)
            });

            // These rows come from MultipleMeterCalculation. Index 0 is the total flow for NM
            // meters, 1 its absolute and 2 its relative uncertainty, so the Value slot holds the
            // total flow.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                OutputType = OutputType.MultipleMeterUncertainty,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassStdAbsUncMM",
                                                "Mass", () => MultipleMeterCalculation()[0][0], true,
                                                new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpAbsUncMM",
                                                "Mass", () => MultipleMeterCalculation()[0][1], true,
                                                new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "MassExpRelUncMM",
                                                "Mass", () => MultipleMeterCalculation()[0][2], true,
                                                 new UTFactor(), FactorUnits.PerCent)
            });

            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                OutputType = OutputType.MultipleMeterUncertainty,
                Value = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolStdAbsUncMM",
                                                "Mass", () => MultipleMeterCalculation()[1][0], true,
                                                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                AbsoluteUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolExpAbsUncMM",
                                                "Mass", () => MultipleMeterCalculation()[1][1], true,
                                                new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3pers),
                RelativeUncertaintyExpanded = AddOutput("MultipleMeterOutputGroup", "Outputs", "StdVolExpRelUncMM",
                                                "Mass", () => MultipleMeterCalculation()[1][2], true,
                                                new UTFactor(), FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Links each option to the inputs or group it activates: user-entered Cd to Cd and U_Cdin,
        /// parallel streams to the correlation group, user-entered correlation to its seven inputs,
        /// and user-entered diameter uncertainty to the matching input.
        /// </summary>
        protected override void InitActivations()
        {
            var o_v_CdOptnGp_UserEntOptn = GetOptionGroup("o_v_CdOptnGp").GetOption("UserEntOptn");
            o_v_CdOptnGp_UserEntOptn.Activates(GetInput("Cd"));
            o_v_CdOptnGp_UserEntOptn.Activates(GetInput("U_Cdin"));

            var multipleMeterOption = GetOptionGroup("StationUnc").GetOption("ParallelStreams");
            multipleMeterOption.Activates(GetOptionGroup("CorrelationCoeff"));

            var o_v_CorrelationCoeff_UserEntered = GetOptionGroup("CorrelationCoeff").GetOption("UserEntered");
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("UdisCoeff"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("UorificeTD"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("Udiameter"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("Upressure"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("Udensity"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("Udrift"));
            o_v_CorrelationCoeff_UserEntered.Activates(GetInput("Ucomp"));

            var o_v_PipeDiaUncO_UD_UserEntered = GetOptionGroup("PipeDiaUncO_UD").GetOption("UserEntered");
            o_v_PipeDiaUncO_UD_UserEntered.Activates(GetInput("PipeU_Du"));
            var o_v_PipeDiaUncO_Ud_UserEntered = GetOptionGroup("PipeDiaUncO_Ud").GetOption("UserEntered");
            o_v_PipeDiaUncO_Ud_UserEntered.Activates(GetInput("PipeUdu"));
        }

        #endregion override Methods

        #region Private Methods

        /// <summary>
        /// Runs the whole uncertainty chain. It fetches c281 results, picks the Cd and diameter
        /// uncertainties by option, and builds the seven terms, divisors and sensitivities. It
        /// combines these for qm, then combines the expanded qm uncertainty with the standard
        /// density uncertainty for qs. It also stores the three arrays in fields for
        /// MultipleMeterCalculation.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // c281Outputs holds qm, qs, energy flow, C271E1, beta, Cd and ReD in that order. Only
            // indices 0, 1, 4 and 5 are read here.
            var c281Outputs = GetC281Outputs();

            var qm = c281Outputs[0];
            var qs = c281Outputs[1];
            var factorB = c281Outputs[4];
            var Cd = c281Outputs[5];

            // d and D feed only the default diameter uncertainty lookup; Sens_qm reads the same
            // inputs again on its own.
            var d = (double)GetInput("VenturiDia").InputUnit;
            var D = (double)GetInput("PipeDia").InputUnit;

            // With all three additional terms at their default 0, the Cd uncertainty is the base
            // value alone.
            var sumOfAdditionalTerms = (double)GetInput("StrLengths").InputUnit + (double)GetInput("PipeCircle").InputUnit + (double)GetInput("Alignment").InputUnit;

            // The options are checked in this order and the first selected one wins. User entered,
            // or no match, leaves 0, which Fun_UCd treats as "use U_Cdin".
            var CdOption = 0;
            if (GetOptionGroup("o_v_CdOptnGp").GetOption("as_castOptn").BoolValue)
            {
                CdOption = 1;
            }
            else if (GetOptionGroup("o_v_CdOptnGp").GetOption("rough-weldedOptn").BoolValue)
            {
                CdOption = 2;
            }
            else if (GetOptionGroup("o_v_CdOptnGp").GetOption("machinedOptn").BoolValue)
            {
                CdOption = 3;
            }
            else if (GetOptionGroup("o_v_CdOptnGp").GetOption("nozzleOptn").BoolValue)
            {
                CdOption = 4;
            }

            var YearStandard = 0;
            if (GetOptionGroup("YearStandard").GetOption("2003Optn").BoolValue)
            {
                YearStandard = 1;
            }

            // Example: as cast (1), additional terms 0 and Cd 0.99 give (0.007 + 0) × 0.99 =
            // 0.00693 as the absolute Cd uncertainty.
            var UCd = Fun_UCd(Cd, sumOfAdditionalTerms, (double)GetInput("U_Cdin").InputUnit, factorB, CdOption);

            // Both values start from the user inputs, and each is replaced below only when its own
            // group selects StandDefault.
            var UdTub = (double)GetInput("PipeUdu").InputUnit;
            var UDTub = (double)GetInput("PipeU_Du").InputUnit;

            if (GetOptionGroup("PipeDiaUncO_Ud").GetOption("StandDefault").BoolValue)
            {
                // Index 0 of the Fun_dia_UDU result is used as the throat value and index 1 as the
                // pipe value. The call is made separately in each branch, so either default can
                // apply without the other.
                UdTub = CommonFunctions.Fun_dia_UDU(d, D, YearStandard, CdOption)[0];
            }

            if (GetOptionGroup("PipeDiaUncO_UD").GetOption("StandDefault").BoolValue)
            {
                UDTub = CommonFunctions.Fun_dia_UDU(d, D, YearStandard, CdOption)[1];
            }

            // Multiplying by qm makes both terms absolute, in qm units. This is why Sens_qm gives
            // them a sensitivity of exactly 1.
            var UqmDift = (double)GetInput("Drift").InputUnit * qm;
            var UCOMP = (double)GetInput("Computation").InputUnit * qm;

            // The diameter uncertainties are scaled by 1000, matching the 1000 × d and 1000 × D
            // denominators in Sens_qm. The order of the seven terms must match Sens_qm, MRC and
            // the row order in UpdateInputTable.
            m_unc1 = new[] { UCd, (UdTub * 1000), (UDTub * 1000), GetInput("UDiffPress").InputUnit[PressureUUnits.mbar], (double)GetInput("UDensity").InputUnit, UCOMP, UqmDift };
            // Every term is divided by 2 to get its standard uncertainty, independent of the
            // kfactor the user enters.
            PD_Div1 = new[] { 2.0, 2.0, 2.0, 2.0, 2.0, 2.0, 2.0 };
            // Diameters, differential pressure and density come from the inputs, while beta and Cd
            // come from c281, so the slopes use c281's beta.
            c1 = Sens_qm(qm, (double)GetInput("DiffPressure").InputUnit, (double)GetInput("Density").InputUnit,
                            (double)GetInput("PipeDia").InputUnit, (double)GetInput("VenturiDia").InputUnit, factorB, Cd);
            var combinedUnc = CommonFunctions.Fun_Comb_Unc(m_unc1, PD_Div1, c1, qm, (double)kfactor.InputUnit);

            // For qs, the expanded qm uncertainty is divided by the user's k to recover its
            // standard value, and the standard density uncertainty is divided by k006. Example:
            // combinedUnc[0] of 0.2 kg/s with k = 2 gives 0.1, which is then weighted by Sens_qs's
            // first coefficient.
            var Ustd = new[] { combinedUnc[0], (double)GetInput("UStdDensity").InputUnit };
            var diff = new[] { (double)kfactor.InputUnit, k006 };
            var c2 = Sens_qs(qm, (double)GetInput("StdDensity").InputUnit);
            var combinedUnc2 = CommonFunctions.Fun_Comb_Unc(Ustd, diff, c2, qs, (double)kfactor.InputUnit);

            // Rows 0 and 1 feed the outputs. Rows 2 to 7 are the intermediate arrays that
            // UpdateInputTable lists as individual contributions.
            return new[] { new[] { combinedUnc[0], combinedUnc[1], combinedUnc[2], qm },
                           new[] { combinedUnc2[0], combinedUnc2[1], combinedUnc2[2], qs } ,
                           m_unc1, PD_Div1, c1, Ustd, diff, c2
                         };
        }

        /// <summary>
        /// Returns seven correlation coefficients in m_unc1 order. By default Cd and density get 1,
        /// drift 0.5 and the other terms 0; the UserEntered option replaces all seven.
        /// </summary>
        private double[] MRC()
        {
            var MRC = new double[] { 1, 0, 0, 0, 1, 0, 0.5 };
            if (GetOptionGroup("CorrelationCoeff").GetOption("UserEntered").BoolValue)
            {
                MRC[0] = (double)GetInput("UdisCoeff").InputUnit;
                MRC[1] = (double)GetInput("UorificeTD").InputUnit;
                MRC[2] = (double)GetInput("Udiameter").InputUnit;
                MRC[3] = (double)GetInput("Upressure").InputUnit;
                MRC[4] = (double)GetInput("Udensity").InputUnit;
                // Computation goes to index 5 and drift to index 6, matching their places in
                // m_unc1.
                MRC[5] = (double)GetInput("Ucomp").InputUnit;
                MRC[6] = (double)GetInput("Udrift").InputUnit;
            }

            return MRC;
        }

        /// <summary>
        /// Uses the m_unc1, PD_Div1 and c1 fields from the latest BlockCalculations call, so they
        /// reflect the inputs as they were at that call. The constructor's UpdateInputTable call
        /// makes sure they are filled before any output is read.
        /// </summary>
        private double[][] MultipleMeterCalculation()
        {
            var qm = (double)GetOutput("MassFlow").OutputUnit;
            var stdDen = (double)GetInput("StdDensity").InputUnit;
            var UStdDen = (double)GetInput("UStdDensity").InputUnit / stdDen;
            // The coverage factor on this path is fixed at 2 rather than taken from kfactor.
            var kFact = 2.0;
            var NM = (double)GetInput("NM").InputUnit;
            // qm becomes the total across NM meters. For example, 10 kg/s per meter with NM = 2
            // gives 20 kg/s, which is passed to Multi_Met and returned as the flow.
            qm *= NM;

            var multipleMeterReturn = CommonFunctions.Multi_Met(kFact, NM, m_unc1, PD_Div1, c1, MRC(), qm);

            // Index 0 of Multi_Met's result is used as the absolute and index 1 as the relative
            // uncertainty of the total mass flow.
            var Ucom1 = multipleMeterReturn[2];
            var U_qm = multipleMeterReturn[0];
            var U_qmP = multipleMeterReturn[1];

            // qs follows from the total mass divided by standard density, and its relative
            // uncertainty adds the relative standard density uncertainty in quadrature. Example:
            // U_qmP 0.01 and UStdDen 0.00110635 / 0.84148249 ≈ 0.001315 give √(0.0001 +
            // 0.00000173) ≈ 0.01009.
            var qs = qm / stdDen;
            var U_qsP = Math.Sqrt(Math.Pow(U_qmP, 2) + Math.Pow(UStdDen, 2));
            var U_qs = qs * U_qsP;

            return new[] { new[] { qm, U_qm, U_qmP }, new[] { qs, U_qs, U_qsP } };
        }

        /// <summary>
        /// Builds two contribution tables. The first covers the seven qm terms, in single stream or
        /// parallel layout depending on StationUnc. The second covers the two qs terms. Each row
        /// shows uncertainty, divisor, standard uncertainty, sensitivity and contribution, and the
        /// last row gives the root sum of squares.
        /// </summary>
        private void UpdateInputTable()
        {
            string unit;

            var table = CommonFunctions.CreateInputTableAndColumns();
            var qmTable = CommonFunctions.CreateInputTableAndColumns();
            var qsTable = CommonFunctions.CreateInputTableAndColumns();

            var blockCalculationResuts = BlockCalculations();
            // These locals shadow the fields. c1 takes index 2 (the m_unc1 uncertainties), PD_Div1
            // takes index 3 (the divisors) and c2 takes index 4 (the Sens_qm sensitivities).
            var c1 = blockCalculationResuts[2];
            var PD_Div1 = blockCalculationResuts[3];
            var c2 = blockCalculationResuts[4];


            // massUnit keeps the kg/s text because unit is reassigned for the density row, whose
            // contribution is still a mass flow.
            unit = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            var massUnit = unit;
            var newData = table.NewRow();

            // uc accumulates the squared contributions. The total row shows √uc, the combined
            // standard uncertainty of qm before any coverage factor.
            double uc = 0;
            // Single stream layout with eight columns. Example: a Cd uncertainty of 0.00693 over
            // divisor 2 is 0.003465, and multiplying by qm / Cd gives its kg/s contribution.
            if (!GetOptionGroup("StationUnc").GetOption("ParallelStreams").BoolValue)
            {
                newData[0] = "U(Cd)";
                newData[1] = "Discharge coefficient";
                newData[2] = c1[0];
                newData[3] = "Normal";
                newData[4] = PD_Div1[0];
                newData[5] = (c1[0] / PD_Div1[0]);
                newData[6] = c2[0];
                newData[7] = ((c1[0] / PD_Div1[0] * c2[0]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[0] / PD_Div1[0]) * c2[0]), 2);

                newData = table.NewRow();
                newData[0] = "U(du)";
                newData[1] = "Venturi throat diameter";
                // Diameter uncertainties carry an mm label because BlockCalculations scaled them
                // by 1000.
                newData[2] = c1[1] + " mm";
                newData[3] = "Normal";
                newData[4] = PD_Div1[1];
                newData[5] = (c1[1] / PD_Div1[1]).ToString() + " mm";
                newData[6] = c2[1];
                newData[7] = ((c1[1] / PD_Div1[1] * c2[1]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[1] / PD_Div1[1]) * c2[1]), 2);

                newData = table.NewRow();
                newData[0] = "U(Du)";
                newData[1] = "Pipe diameter";
                newData[2] = c1[2] + " mm";
                newData[3] = "Normal";
                newData[4] = PD_Div1[2];
                newData[5] = (c1[2] / PD_Div1[2]).ToString() + " mm";
                newData[6] = c2[2];
                newData[7] = ((c1[2] / PD_Div1[2] * c2[2]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[2] / PD_Div1[2]) * c2[2]), 2);

                newData = table.NewRow();
                newData[0] = "U(Δp)";
                newData[1] = "Differential pressure";
                newData[2] = c1[3] + " mbar";
                newData[3] = "Normal";
                newData[4] = PD_Div1[3];
                newData[5] = (c1[3] / PD_Div1[3]).ToString() + " mbar";
                newData[6] = c2[3];
                newData[7] = ((c1[3] / PD_Div1[3] * c2[3]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[3] / PD_Div1[3]) * c2[3]), 2);

                unit = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
                newData = table.NewRow();
                newData[0] = "U(Den)";
                newData[1] = "Density";
                newData[2] = c1[4] + unit;
                newData[3] = "Normal";
                newData[4] = PD_Div1[4];
                newData[5] = (c1[4] / PD_Div1[4]).ToString() + unit;
                newData[6] = c2[4];
                newData[7] = ((c1[4] / PD_Div1[4] * c2[4]).ToString()) + massUnit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[4] / PD_Div1[4]) * c2[4]), 2);

                unit = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
                newData = table.NewRow();
                newData[0] = "U(Comp)";
                newData[1] = "Computation";
                newData[2] = c1[5] + unit;
                newData[3] = "Normal";
                newData[4] = PD_Div1[5];
                newData[5] = (c1[5] / PD_Div1[5]).ToString() + unit;
                newData[6] = c2[5];
                newData[7] = ((c1[5] / PD_Div1[5] * c2[5]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[5] / PD_Div1[5]) * c2[5]), 2);

                newData = table.NewRow();
                newData[0] = "U(d)";
                newData[1] = "Drift";
                newData[2] = c1[6] + unit;
                newData[3] = "Normal";
                newData[4] = PD_Div1[6];
                newData[5] = (c1[6] / PD_Div1[6]).ToString() + unit;
                newData[6] = c2[6];
                newData[7] = ((c1[6] / PD_Div1[6] * c2[6]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[6] / PD_Div1[6]) * c2[6]), 2);

                // A blank spacer row separates the terms from the total row.
                newData = table.NewRow();
                table.Rows.Add(newData);
                newData = table.NewRow();
                newData[6] = "√Σ(ci·ui)²";
                newData[7] = Math.Sqrt(uc);
                table.Rows.Add(newData);
            }
            else
            {
                // The parallel layout inserts the correlation coefficient as column 2, shifting
                // every other value one column right; the total row moves to columns 7 and 8
                // accordingly.
                var MCR = MRC();
                table = CommonFunctions.CreateInputTableAndColumnsForMultipleMeter();

                newData = table.NewRow();
                newData[0] = "U(Cd)";
                newData[1] = "Discharge coefficient";
                newData[2] = MCR[0];
                newData[3] = c1[0];
                newData[4] = "Normal";
                newData[5] = PD_Div1[0];
                newData[6] = (c1[0] / PD_Div1[0]);
                newData[7] = c2[0];
                // Here unit still holds the kg/s text set before the branch.
                newData[8] = ((c1[0] / PD_Div1[0] * c2[0]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[0] / PD_Div1[0]) * c2[0]), 2);

                newData = table.NewRow();
                newData[0] = "U(du)";
                newData[1] = "Venturi throat diameter";
                newData[2] = MCR[1];
                newData[3] = c1[1] + " mm";
                newData[4] = "Normal";
                newData[5] = PD_Div1[1];
                newData[6] = (c1[1] / PD_Div1[1]).ToString() + " mm";
                newData[7] = c2[1];
                newData[8] = ((c1[1] / PD_Div1[1] * c2[1]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[1] / PD_Div1[1]) * c2[1]), 2);

                newData = table.NewRow();
                newData[0] = "U(Du)";
                newData[1] = "Pipe diameter";
                newData[2] = MCR[2];
                newData[3] = c1[2] + " mm";
                newData[4] = "Normal";
                newData[5] = PD_Div1[2];
                newData[6] = (c1[2] / PD_Div1[2]).ToString() + " mm";
                newData[7] = c2[2];
                newData[8] = ((c1[2] / PD_Div1[2] * c2[2]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[2] / PD_Div1[2]) * c2[2]), 2);

                newData = table.NewRow();
                newData[0] = "U(Δp)";
                newData[1] = "Differential pressure";
                newData[2] = MCR[3];
                newData[3] = c1[3] + " mbar";
                newData[4] = "Normal";
                newData[5] = PD_Div1[3];
                newData[6] = (c1[3] / PD_Div1[3]).ToString() + " mbar";
                newData[7] = c2[3];
                newData[8] = ((c1[3] / PD_Div1[3] * c2[3]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[3] / PD_Div1[3]) * c2[3]), 2);

                unit = " " + EnumHelper.GetDescription(DensityUnits.Kgperm3);
                newData = table.NewRow();
                newData[0] = "U(Den)";
                newData[1] = "Density";
                newData[2] = MCR[4];
                newData[3] = c1[4] + unit;
                newData[4] = "Normal";
                newData[5] = PD_Div1[4];
                newData[6] = (c1[4] / PD_Div1[4]).ToString() + unit;
                newData[7] = c2[4];
                newData[8] = ((c1[4] / PD_Div1[4] * c2[4]).ToString()) + massUnit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[4] / PD_Div1[4]) * c2[4]), 2);

                unit = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
                newData = table.NewRow();
                newData[0] = "U(Comp)";
                newData[1] = "Computation";
                newData[2] = MCR[5];
                newData[3] = c1[5] + unit;
                newData[4] = "Normal";
                newData[5] = PD_Div1[5];
                newData[6] = (c1[5] / PD_Div1[5]).ToString() + unit;
                newData[7] = c2[5];
                newData[8] = ((c1[5] / PD_Div1[5] * c2[5]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[5] / PD_Div1[5]) * c2[5]), 2);

                newData = table.NewRow();
                newData[0] = "U(d)";
                newData[1] = "Drift";
                newData[2] = MCR[6];
                newData[3] = c1[6] + unit;
                newData[4] = "Normal";
                newData[5] = PD_Div1[6];
                newData[6] = (c1[6] / PD_Div1[6]).ToString() + unit;
                newData[7] = c2[6];
                newData[8] = ((c1[6] / PD_Div1[6] * c2[6]).ToString()) + unit;
                table.Rows.Add(newData);
                uc += Math.Pow(((c1[6] / PD_Div1[6]) * c2[6]), 2);

                newData = table.NewRow();
                table.Rows.Add(newData);
                newData = table.NewRow();
                newData[7] = "√Σ(ci·ui)²";
                newData[8] = Math.Sqrt(uc);
                table.Rows.Add(newData);
            }


            // The second table takes rows 5 to 7: the two qs uncertainties, their divisors (k and
            // k006) and the Sens_qs coefficients.
            var Ustd = blockCalculationResuts[5];
            var diff = blockCalculationResuts[6];
            var c = blockCalculationResuts[7];

            // uc is reset so the second total covers only the two qs terms.
            uc = 0;
            var qsUnit = " " + EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);

            unit = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            newData = qmTable.NewRow();
            newData[0] = "U(qm)";
            newData[1] = "Mass flow rate";
            newData[2] = Ustd[0] + unit;
            newData[3] = "Normal";
            newData[4] = diff[0];
            newData[5] = (Ustd[0] / diff[0]).ToString() + unit;
            newData[6] = c[0];
            // Each contribution is an uncertainty in qs units, so it carries the standard volume
            // flow label even though the input is a mass flow or density uncertainty.
            newData[7] = ((Ustd[0] / diff[0] * c[0]).ToString()) + qsUnit;
            qmTable.Rows.Add(newData);
            uc += Math.Pow((Ustd[0] / diff[0]) * c[0], 2);

            unit = " " + EnumHelper.GetDescription(StandardDensityUnits.Kgperm3);
            newData = qmTable.NewRow();
            newData[0] = "U(ps)";
            newData[1] = "Standard density";
            newData[2] = Ustd[1] + unit;
            newData[3] = "Normal";
            newData[4] = diff[1];
            newData[5] = (Ustd[1] / diff[1]).ToString() + unit;
            newData[6] = c[1];
            newData[7] = ((Ustd[1] / diff[1] * c[1]).ToString()) + qsUnit;
            qmTable.Rows.Add(newData);
            uc += Math.Pow((Ustd[1] / diff[1]) * c[1], 2);

            newData = qmTable.NewRow();
            qmTable.Rows.Add(newData);
            newData = qmTable.NewRow();
            newData[6] = "√Σ(ci·ui)²";
            newData[7] = Math.Sqrt(uc);
            qmTable.Rows.Add(newData);

            // The table built in qmTable holds the standard volume contributions and is named
            // accordingly; the mass table comes first.
            var tables = new List<UncertaintyTable>();
            tables.Add(new UncertaintyTable() { Name = "Mass Flow Rate", Table = table });
            tables.Add(new UncertaintyTable() { Name = "Standard Volume Flow Rate", Table = qmTable });

            InputTables = tables;
        }

        /// <summary>
        /// Builds the summary table in per-hour units. Reading each output runs its lambda, so
        /// building this table reruns BlockCalculations several times.
        /// </summary>
        private void UpdateOutputTable()
        {
            var table = CommonFunctions.CreateOutputTableAndColumns();
            string unit;

            unit = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
            var newData = table.NewRow();
            newData[0] = "qm";
            newData[1] = "Mass flow rate";
            // The OutputUnit indexer returns the output converted into kg/h for display.
            newData[2] = string.Format("{0} {1}", GetOutput("MassFlow").OutputUnit[MassPerTimeUnits.KgPerhr], unit);
            newData[3] = string.Format("{0} {1}", GetOutput("MassStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], unit);
            newData[4] = "Normal";
            // The coverage factor column shows the user's k, which BlockCalculations used for the
            // expanded values.
            newData[5] = (double)kfactor.InputUnit;
            newData[6] = string.Format("{0} {1}", GetOutput("MassExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr], unit);
            newData[7] = GetOutput("MassExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(newData);

            unit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);
            newData = table.NewRow();
            newData[0] = "qs";
            newData[1] = "Standard volume flow rate";
            newData[2] = string.Format("{0} {1}", GetOutput("StdVolFlow").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unit);
            newData[3] = string.Format("{0} {1}", GetOutput("StdVolStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unit);
            newData[4] = "Normal";
            newData[5] = (double)kfactor.InputUnit;
            newData[6] = string.Format("{0} {1}", GetOutput("StdVolExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr], unit);
            newData[7] = GetOutput("StdVolExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(newData);

            OutputTable = table;
        }

        /// <summary>
        /// Copies the selected year, Cd type and temperature tap, plus the numeric inputs, into
        /// c281, then reads back three flows and four intermediates. The order of the returned
        /// array is what BlockCalculations indexes into.
        /// </summary>
        private double[] GetC281Outputs()
        {
            // FirstOrDefault returns null if no option in the group is true, and reading Id then
            // throws NullReferenceException. Each radio group here is created with one option
            // preselected.
            var groupValue = GetOptionGroup("YearStandard").Options.Where(x => x.BoolValue).FirstOrDefault();
            c281.GetOptionGroup("o_StdOptnGp").GetOption(groupValue.Id).Value = true;

            groupValue = GetOptionGroup("o_v_CdOptnGp").Options.Where(x => x.BoolValue).FirstOrDefault();
            c281.GetOptionGroup("o_v_CdOptnGp").GetOption(groupValue.Id).Value = true;

            groupValue = GetOptionGroup("Temperature").Options.Where(x => x.BoolValue).FirstOrDefault();
            c281.GetOptionGroup("o_TempOptnGp").GetOption(groupValue.Id).Value = true;

            c281.GetInput("CdInput").Value = (double)GetInput("Cd").InputUnit;
            c281.GetInput("DuInput").Value = (double)GetInput("PipeDia").InputUnit;
            c281.GetInput("alphaDInput").Value = (double)GetInput("PipeTempCo").InputUnit;
            c281.GetInput("TDcInput").Value = (double)GetInput("PipeCalTemp").InputUnit;
            c281.GetInput("duInput").Value = (double)GetInput("VenturiDia").InputUnit;
            c281.GetInput("alphadInput").Value = (double)GetInput("VenturiTempCo").InputUnit;
            c281.GetInput("TdcInput").Value = (double)GetInput("VenturiCalTemp").InputUnit;
            // T1Input and T3Input both receive the same process temperature.
            c281.GetInput("T1Input").Value = (double)GetInput("Temperature").InputUnit;
            c281.GetInput("T3Input").Value = (double)GetInput("Temperature").InputUnit;
            c281.GetInput("P1Input").Value = (double)GetInput("Pressure").InputUnit;
            c281.GetInput("deltaPInput").Value = (double)GetInput("DiffPressure").InputUnit;

            c281.GetInput("rhoInput").Value = (double)GetInput("Density").InputUnit;
            c281.GetInput("StandardDen").Value = (double)GetInput("StdDensity").InputUnit;

            c281.GetInput("CVvolInput").Value = (double)GetInput("CVvol").InputUnit;
            c281.GetInput("CVmassInput").Value = (double)GetInput("CVmass").InputUnit;

            c281.GetInput("kInput").Value = (double)GetInput("k").InputUnit;
            c281.GetInput("u1Input").Value = (double)GetInput("u1").InputUnit;

            // Index positions here (qm 0, qs 1, beta 4, Cd 5) must stay in step with the reads at
            // the top of BlockCalculations.
            return new[] { (double)c281.GetOutput("C271qm").OutputUnit,//qm
                            (double)c281.GetOutput("C261QsOutput").OutputUnit,//qs
                            (double)c281.GetOutput("C261QeOutput").OutputUnit, //qenergy
                            (double)c281.GetIntermediate("C271E1").OutputUnit,
                            (double)c281.GetIntermediate("C271Beta").OutputUnit,
                            (double)c281.GetIntermediate("C271Cd").OutputUnit,
                            (double)c281.GetIntermediate("C271ReD").OutputUnit
            };
        }

        #endregion Private Methods

        #region Calculation Methods

        /// <summary>
        /// Computes a square-root expression in the pressure ratio Y1, the isentropic exponent and
        /// beta, of the form used for expansibility. Example: p1 = 50 and deltaP = 10 in the same
        /// unit give Y1 = 0.8. deltaP = 0 gives Y1 = 1 and a 0/0 NaN, k = 1 divides by zero, and p1
        /// = 0 divides by zero.
        /// </summary>
        private static double Calc_Ev(double k, double deltaP, double p1, double beta)
        {
            var Y1 = (p1 - deltaP) / p1;
            return Math.Sqrt(k * (Math.Pow(Y1, (2 / k)) / (k - 1) * (1 - Math.Pow(beta, 4)) / (1 - Math.Pow(beta, 4) * Math.Pow(Y1, (2 / k))) * (1 - Math.Pow(Y1, ((k - 1) / k))) / (1 - Y1)));
        }

        /// <summary>
        /// Picks a relative Cd uncertainty for the chosen venturi type, adds the summed additional
        /// terms and scales the result by Cd to make it absolute. CdOption 0, or any unlisted
        /// value, falls back to U_Cdin.
        /// </summary>
        private static double Fun_UCd(double Cd, double U_Cdadd, double U_Cdin, double beta, int Cd_opion)
        {
            double Ucd;
            switch (Cd_opion)
            {
                case 1:
                    Ucd = 0.007 ;
                    break;

                case 2:
                    Ucd = 0.015 ;
                    break;

                case 3:
                    Ucd = 0.01 ;
                    break;

                case 4:
                    // Example: the nozzle case with beta 0.6 gives beta⁴ = 0.1296, so 0.012 +
                    // 0.015 × 0.1296 = 0.013944 before the additional terms are added.
                    Ucd = (0.012 + 0.015 * Math.Pow(beta, 4));
                    break;

                default:
                    Ucd = U_Cdin;
                    break;
            }

            return (Ucd + U_Cdadd) * Cd;
        }

        /// <summary>
        /// Returns the slope of qm with respect to each m_unc1 term. qm is proportional to Cd and
        /// to the square roots of Δp and density, so those slopes are qm / Cd, qm / (2 × Δp) and qm
        /// / (2 × ρ).
        /// </summary>
        private static double[] Sens_qm(double qm, double dP, double p, double D, double d, double B, double Cd)
        {
            var c1 = qm / Cd;
            // Diameter slopes in beta form, with the 1000 factor giving the slope per thousandth
            // of the diameter unit. Example: beta 0.6 and d = 0.18 give qm / 180 × 2 / 0.8704 ≈
            // 0.01277 × qm. For D = 0.3, the pipe slope is qm / 300 × 0.2978 ≈ 0.000993 × qm.
            var c2 = qm / (1000 * d) * (2 / (1 - Math.Pow(B, 4)));
            var c21 = qm / (1000 * D) * (2 * Math.Pow(B, 4) / (1 - Math.Pow(B, 4)));
            // 0.02 is 2 × 0.01. With dP in pascals, this turns qm / (2 × dP) into a slope per
            // millibar, matching the millibar Δp uncertainty in m_unc1.
            var c3 = qm / (0.02 * dP);
            var c4 = qm / (2 * p);
            // Computation and drift are already absolute qm terms, so their slope is 1.
            var c5 = 1;
            var c6 = 1;
            return new[] { c1, c2, c21, c3, c4, c5, c6 };
        }

        /// <summary>
        /// qs = qm / ps, so the slope with respect to qm is 1 / ps and the magnitude of the slope
        /// with respect to ps is qm / ps². Example: qm 10 and ps 0.84148 give about 1.188 and
        /// 14.12.
        /// </summary>
        private static double[] Sens_qs(double qm, double ps)
        {
            var c1 = 1 / ps;
            var c2 = qm / Math.Pow(ps, 2);
            return new[] { c1, c2 };
        }

        /// <summary>
        /// Slopes of energy flow qe = qs × CVvol: with respect to qs it is CVvol, and with respect
        /// to CVvol it is qs.
        /// </summary>
        private static double[] Sens_qe(double qs, double CVvol)
        {
            var c3 = CVvol;
            var c4 = qs;
            return new[] { c3, c4 };
        }

        #endregion Calculation Methods
    }
}
