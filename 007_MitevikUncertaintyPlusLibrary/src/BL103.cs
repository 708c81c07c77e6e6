/*
 * Computes oil and water mass flow rates and standard volume flow rates, with their uncertainties,
 * from a mixture mass flow rate, a measured mixture density and the standard densities of oil and
 * water. BlockCalculations packs the inputs into an SI vector. Fun_q splits the mixture using two
 * densities: an oil density at meter conditions from the sub-calculation picked by the Calc
 * option, and a water density from CommonFunctions.Comp_wat. Fun_sens_q then perturbs each input
 * by its standard uncertainty to get central-difference sensitivities, which
 * CommonFunctions.Fun_Comb_Unc combines with the input uncertainties and the coverage factor for
 * each of the four results. Every registered output and intermediate is a lambda that re-runs
 * BlockCalculations and picks one element of its jagged result, and the two table builders hooked
 * up in the constructor show the per-input contributions and a summary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Uncertainty calculation that registers its option groups, inputs, constants, intermediates
    /// and outputs through the UncertaintyCalculation overrides and drives eight density
    /// sub-calculations held as fields. The sub-calculation objects are reused across calls, so
    /// whatever options and inputs one call writes into them stay set until a later call overwrites
    /// them.
    /// </summary>
    public class BL103 : UncertaintyCalculation
    {
        #region definitions

        /// <summary>
        /// The title of the calculation
        /// </summary>
        public const string CalcTitle = "Coriolis Meter Net Oil";

        /// <summary>
        /// The revision
        /// </summary>
        public const int CalcRevision = 1;

        /// <summary>
        /// The last modified
        /// </summary>
        public const string CalcLastModified = "22/03/2017";
        //
        // Local calculations
        //
        private readonly C251 c251 = new C251();
        /// <summary>
        /// With c251 above, these fields are the density sub-calculations that GetSubCalcOutputs
        /// dispatches to, one per Calc option: c251 for API2004, c023 for API1980, c303 for
        /// Table24:1952, c012 for Table54:1952, c019 for IPTable54:1952, c022 for IPPaper2, c295
        /// for TP25 and c296 for TP27. They are readonly instances created once per BL103, so
        /// options set on them carry over between evaluations.
        /// </summary>
        private readonly C023 c023 = new C023();
        private readonly C022 c022 = new C022();
        private readonly C303 c303 = new C303();
        private readonly C012 c012 = new C012();
        private readonly C019 c019 = new C019();
        private readonly C295 c295 = new C295();
        private readonly C296 c296 = new C296();

        private enum SolveFor
        {
            Density,
            StandardDensity
        }

        /// <summary>
        /// Coverage factor input, kept as a field because BlockCalculations passes its InputUnit to
        /// each Fun_Comb_Unc call and UpdateOutputTable prints its Value in each summary row. It is
        /// assigned only in InitInputs, so that must have run before either method is used.
        /// </summary>
        Input kFactor;
        #endregion
        /// <summary>
        /// Sets the descriptive properties, stores the two table builders as delegates, and then
        /// builds both tables once so they exist straight after construction. Both builders
        /// evaluate BlockCalculations, so the option groups, inputs, constants and outputs they
        /// read, and the kFactor field, must already be registered when this body runs.
        /// </summary>
        public BL103()
        {
            UncertaintyRef = "BL-103";
            Title = CalcTitle;
            Revision = CalcRevision;
            // The en-GB culture makes DateTime.Parse read the constant as day/month/year; under a
            // month-first culture the same string would fail to parse or give a different date.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            // Only method groups are stored here, not results, so these two lines compute nothing;
            // the calls below do the first build.
            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // The input table is built first, then the output table. The output table reads its
            // values through GetOutput, which re-runs BlockCalculations itself, so this order only
            // decides which table is filled first, not what either one shows.
            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// The option ids here are not just labels. BlockCalculations and GetBaseTemperature
        /// compare them as strings, and GetSubCalcOutputs passes the selected ComGroup,
        /// ProductGroup, StdTemp, Precision and VapourPressure ids straight to GetOption on the
        /// sub-calculations, so renaming an id here breaks those lookups.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // Calc picks the density method and so which sub-calculation GetSubCalcOutputs uses;
            // the order of these options matches the casetype codes 0 to 7 set in
            // BlockCalculations.
            OptionGroup og = AddOptionGroup(OptionGroupType.Radio, "Calc", "Calculation", true);
            og.AddOption("API2004", true, true, "API MPMS CH11.1 2004");
            og.AddOption("API1980", false, true, "API MPMS CH11.1 1980");
            og.AddOption("Table24:1952", false, true, "Table 24:1952/API MPMS CH11.2.1");
            og.AddOption("Table54:1952", false, true, "Table 54:1952/API MPMS CH11.2.1");
            og.AddOption("IPTable54:1952", false, true, "Table 54:1952/IP Paper 2");
            og.AddOption("IPPaper2", false, true, "IP Paper 2");
            og.AddOption("TP25", false, true, "GPA TP-25");
            og.AddOption("TP27", false, true, "GPA TP-27");

            // ComGroup is read only by the API2004 branch of GetSubCalcOutputs, which passes the
            // chosen id to c251, and by the comGroupId code in BlockCalculations. Its User option
            // activates the thermal expansion coefficient input.
            og = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group");
            og.AddOption("Crude", true, true, "Crude Oil");
            og.AddOption("Fuel", false, true, "Fuel Oils");
            og.AddOption("Jet", false, true, "Jet Fuels");
            og.AddOption("Trans", false, true, "Transition Zone");
            og.AddOption("Gas", false, true, "Gasolines");
            og.AddOption("Lube", false, true, "Lubricating Oil");
            og.AddOption("User", false, true, "User Entered");

            // ProductGroup ids are passed as they are to c023 for API1980 and to c022 for
            // IPPaper2. Choosing Other activates the K0, K1 and K2 inputs, which only the API1980
            // branch forwards.
            og = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group");
            og.AddOption("CrudeOil", true, true, "Crude Oil");
            og.AddOption("GasolinesAndNapthenes", false, true, "Gasoline Napthenes");
            og.AddOption("JetsAndNapthenes", false, true, "Jet Fuel Napthenes");
            og.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuel Kerosenes Solvents");
            og.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
            og.AddOption("LubricatingOil", false, true, "Lubricating Oil");
            og.AddOption("Other", false, true, "Other");

            // StdTemp ids feed GetBaseTemperature and are passed to c251, c023, c022 and c296.
            og = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature");
            og.AddOption("15", true, true, "15°C");
            // Unlike the other two temperatures, 20°C is added with its third flag false;
            // InitActivations links this option to the API2004 and TP27 choices.
            og.AddOption("20", false, false, "20°C");
            og.AddOption("60", false, true, "60°F");

            // Boolean switch read by the API1980, Table24:1952, Table54:1952, IPTable54:1952 and
            // IPPaper2 branches of GetSubCalcOutputs, each of which copies its state onto the
            // sub-calculation's own vapour pressure option. When set, it activates the equilibrium
            // pressure input.
            og = AddOptionGroup(OptionGroupType.Boolean, "IncludeVapourPressure", "Vapour Pressure");
            og.AddOption("Include", true, true);

            // Radio group read by the TP25 and TP27 branches, which pass the selected id, Include
            // or Calculated, unchanged to c295 or c296 as the VapPress option; BlockCalculations
            // also maps it to phiCase 0 or 1.
            og = AddOptionGroup(OptionGroupType.Radio, "VapourPressure", "Vapour Pressure");
            og.AddOption("Include", true, true, "User Entered");
            og.AddOption("Calculated", false, true, "Calculated using TP-15");

            // The ids Full and Rounding are passed directly to c023, c012, c019 and c022. For
            // c303, c295 and c296 the option is set through explicit if/else blocks because their
            // option ids differ. Only some Calc options activate this group, and API2004 is not
            // one of them.
            og = AddOptionGroup(OptionGroupType.Radio, "Precision");
            og.AddOption("Full", true, true);
            og.AddOption("Rounding", false, true);

            // DR_Unc decides where the uncertainties of the oil-volume corrections come from. API
            // computes them from meter temperature and pressure; Manual takes them from the
            // U_Ctlmo and U_Cplmo inputs, which this option activates.
            og = AddOptionGroup(OptionGroupType.Radio, "DR_Unc", "Density Referral Uncertainty", true);
            og.AddOption("API", true, true, "API MPMS Ch11.1");
            og.AddOption("Manual", false, true, "Manual");

            // WaterDensity and WaterChoice each become a 0/1 flag that Fun_q passes to
            // CommonFunctions.Comp_wat. WaterChoice is activated only by the Patterson option, and
            // Fun_q reads its selected option in either case.
            og = AddOptionGroup(OptionGroupType.Radio, "WaterDensity", "Water Density", true);
            og.AddOption("Wagenbreth", true, true, "Wagenbreth & Blanke");
            og.AddOption("Patterson", false, true, "Patterson & Morris");

            og = AddOptionGroup(OptionGroupType.Radio, "WaterChoice", "Water Choice");
            og.AddOption("AirFreeWater", true, true, "Air Free Water");
            og.AddOption("AirSaturatedWater", false, true, "Air Saturated Water");
        }

        /// <summary>
        /// Registers the user inputs in two display groups: process values and standard densities
        /// first, then the expanded uncertainties of the measured values. BlockCalculations and
        /// GetSubCalcOutputs read them back by the names given here, converting to a fixed unit
        /// with the InputUnit indexer.
        /// </summary>
        protected override void InitInputs()
        {
            // Default coverage factor of 2, kept in the kFactor field so the uncertainty
            // combination and the summary table reach it without a name lookup.
            kFactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2.0, false, new UTScalar());
            // Equilibrium pressure defaults to 1.01325 bar and, in each branch of
            // GetSubCalcOutputs, reaches the sub-calculation as its vapour or equilibrium pressure
            // input.
            AddInput("Inputs", "EquilibriumPressure", "Equilibrium pressure", 1.01325, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "OilStandardDensity", "Oil standard density", 825, true, new UTStandardDensity());
            AddInput("Inputs", "UncOilStandardDensity", "Uncertainty in oil standard density", 1, true, new UTStandardDensity());
            AddInput("Inputs", "WaterStandardDensity", "Water standard density", 1028, true, new UTStandardDensity());
            AddInput("Inputs", "UncWaterStandardDensity", "Uncertainty in water standard density", 1, true, new UTStandardDensity());
            AddInput("Inputs", "ThermalExpansionCoefficient", "Thermal expansion coefficient", 1669E-6, false, new UTPerTemperature());
            // K0, K1 and K2 are added without a description, unlike the other inputs, and are
            // written only to c023 in the API1980 branch.
            AddInput("Inputs", "K0", 613.9723, false, new UTScalar());
            AddInput("Inputs", "K1", 0.0, false, new UTScalar());
            AddInput("Inputs", "K2", 0.0, false, new UTScalar());
            // Read only when DR_Unc is Manual; BlockCalculations then takes them in percent as the
            // uncertainties of Ctlmo and Cplmo.
            AddInput("Inputs", "U_Ctlmo", "Uncertainty in temperature correction on oil volume", 0.1, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs", "U_Cplmo", "Uncertainty in pressure correction on oil volume", 0.1, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Inputs", "MeterPressure", "Meter pressure", 21.01325, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "MeterTemperature", "Meter temperature", 25.0, false, new UTTemperature(), TemperatureUnits.Celcius);
            AddInput("Inputs", "MeasuredMixtureDensity", "Measured mixture density", 900.0, false, new UTDensity());
            // The default is given in kg/h, but BlockCalculations reads the value in kg/s, so the
            // default 50000 kg/h enters Fun_q as about 13.889 kg/s.
            AddInput("Inputs", "MixtureMassFlowRate", "Mixture mass flow rate", 50000.0, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);

            // Expanded uncertainties of the four measured values. In BlockCalculations each one
            // sits at the same position in m_unc as its quantity in Inp, and it is read in a unit
            // of the same size, so m_unc[i] and Inp[i] describe one variable.
            AddInput("Inputs Uncertainty", "UPress", "Combined expanded uncertainty in meter pressure", 0.24627130821, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs Uncertainty", "UTemp", "Combined expanded uncertainty in meter temperature", 0.40065571255, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            AddInput("Inputs Uncertainty", "UDen", "Expanded uncertainty in measured density", 0.48692915296, false, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
            AddInput("Inputs Uncertainty", "UFlowrate", "Expanded uncertainty in mixture volume flow rate", 54.0983055804, false, new UTMassPerTime(), MassPerTimeUnits.KgPerhr);
           
        }

        /// <summary>
        /// The four volume corrections are constants of 1.0, so the product Cplmo·Ctlmo in Fun_q
        /// leaves the sub-calculation's oil density unchanged at the base point, while their
        /// uncertainties still drive four sensitivity rows.
        /// </summary>
        protected override void InitConstants()
        {
            // Uncertainties of the water volume corrections, placed at positions 8 and 9 of m_unc
            // to pair with Cplmw and Ctlmw in Inp.
            AddConstant("U_Cplmw", () => 5.0E-4, true, new UTFactor(), FactorUnits.PerCent);
            AddConstant("U_Ctlmw", () => 5.0E-4, true, new UTFactor(), FactorUnits.PerCent);
            AddConstant("Cplmw", () => 1.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant("Ctlmw", () => 1.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant("Cplmo", () => 1.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant("Ctlmo", () => 1.0, true, new UTScalar(), ScalarUnits.Scalar);
            AddConstant("Rhow", () => 999.016, true, new UTMassPerVolume(), MassPerVolumeUnits.Kgperm3);
            AddConstant("C1", () => 501.48333333333335, true, new UTTemperature(), TemperatureUnits.Kelvin);
            AddConstant("D1", () => 557.0388888888889, true, new UTTemperature(), TemperatureUnits.Kelvin);
        }

        /// <summary>
        /// Each intermediate is a lambda that re-runs the whole BlockCalculations and reads one
        /// slot of its last array. That array holds, in order, water density at meter conditions,
        /// the oil density at meter conditions from Fun_q, the water mass fraction and the oil mass
        /// fraction.
        /// </summary>
        protected override void InitIntermediates()
        {
            // pw_m is slot 0 of the intermediates row, which BlockCalculations fills from Fun_q's
            // water density.
            AddIntermediate("WaterDensityCalculation", "Water density calculation", "pw_m", "Water density at meter conditions", () => BlockCalculations()[11][0], true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("OilDensityCalculation ", "Oil density calculation ", "p0_m", "Oil density at meter conditions", () => BlockCalculations()[11][1], true, new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("MassFractions", "Mass fractions ", "WaterMassFraction", "Water mass fraction", () => BlockCalculations()[11][2], true, new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("MassFractions", "Mass fractions ", "OilMassFraction", "Oil mass fraction", () => BlockCalculations()[11][3], true, new UTScalar(), ScalarUnits.Scalar);
        }

        /// <summary>
        /// Registers four result groups, each a value plus standard absolute, expanded absolute and
        /// expanded relative uncertainty. Row 0 of the BlockCalculations result holds the values in
        /// the order net oil mass, water mass, water standard volume and net oil standard volume.
        /// Rows 1 to 4 hold the matching Fun_Comb_Unc sets, read as element 0 expanded absolute, 1
        /// expanded relative and 2 standard absolute. Each lambda recomputes everything, so reading
        /// all sixteen outputs runs BlockCalculations sixteen times.
        /// </summary>
        protected override void InitOutputs()
        {
            // Net oil mass flow: value slot 0 and uncertainty row 1.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassFlowRateNetOil", "Mass flow rate (net oil)", () => BlockCalculations()[0][0], true, new UTMassPerTime()),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsLineDensity", "Absolute uncertainty in mass flow rate (net oil)", () => BlockCalculations()[1][2], true, new UTMassPerTime()),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsLineDensity", "Absolute uncertainty in mass flow rate (net oil)", () => BlockCalculations()[1][0], true, new UTMassPerTime()),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelLineDensity", "Relative uncertainty in mass flow rate (net oil)", () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            });
            // Water mass flow: value slot 1 and uncertainty row 2.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "MassFlowRateWater", "Mass flow rate (water)", () => BlockCalculations()[0][1], true, new UTMassPerTime()),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsBaseDensity", "Absolute uncertainty in mass flow rate (water)", () => BlockCalculations()[2][2], true, new UTMassPerTime()),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsBaseDensity", "Absolute uncertainty in mass flow rate (water)", () => BlockCalculations()[2][0], true, new UTMassPerTime()),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelBaseDensity", "Relative uncertainty in mass flow rate (water)", () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)
            });
            // This group reads value slot 2 with uncertainty row 3, and the next group reads slot
            // 3 with row 4, so water comes before net oil here even though the summary table lists
            // oil first.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StandardVolumeFlowRateWater", "Standard volume flow rate (water)", () => BlockCalculations()[0][2], true, new UTStandardVolumePerTime()),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsWaterBaseDensity", "Absolute uncertainty in standard volume flow rate (water)", () => BlockCalculations()[3][2], true, new UTStandardVolumePerTime()),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsWaterBaseDensity", "Absolute uncertainty in standard volume flow rate (water)", () => BlockCalculations()[3][0], true, new UTStandardVolumePerTime()),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelWaterBaseDensity", "Relative uncertainty in standard volume flow rate (water)", () => BlockCalculations()[3][1], true, new UTFactor(), FactorUnits.PerCent)
            });
            // Net oil standard volume flow: value slot 3 and uncertainty row 4, whose
            // sensitivities come from row 1 of Fun_sens_q.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties
            {
                Value = AddOutput("Outputs", "StandardVolumeFlowRateNetOil", "Standard volume flow rate (Net Oil)", () => BlockCalculations()[0][3], true, new UTStandardVolumePerTime()),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsOilBaseDensity", "Absolute uncertainty in standard volume flow rate (Net Oil)", () => BlockCalculations()[4][2], true, new UTStandardVolumePerTime()),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsOilBaseDensity", "Absolute uncertainty in standard volume flow rate (Net Oil)", () => BlockCalculations()[4][0], true, new UTStandardVolumePerTime()),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelOilBaseDensity", "Relative uncertainty in standard volume flow rate (Net Oil)", () => BlockCalculations()[4][1], true, new UTFactor(), FactorUnits.PerCent)
            });
        }

        /// <summary>
        /// Links options to the groups, options and inputs they activate. The links mirror what the
        /// calculation reads; for example, the DR_Unc Manual option activates the U_Ctlmo and
        /// U_Cplmo inputs that BlockCalculations uses in its Manual branch.
        /// </summary>
        protected override void InitActivations()
        {
            var calc = GetOptionGroup("Calc");

            OptionGroup comGroup = GetOptionGroup("ComGroup");
            OptionGroup productGroup = GetOptionGroup("ProductGroup");
            OptionGroup stGroup = GetOptionGroup("StdTemp");
            OptionGroup ivGroup = GetOptionGroup("IncludeVapourPressure");
            OptionGroup vpGroup = GetOptionGroup("VapourPressure");
            OptionGroup waterGroup = GetOptionGroup("WaterDensity");
            OptionGroup precision = GetOptionGroup("Precision");
            OptionGroup waterChoice = GetOptionGroup("WaterChoice");
            OptionGroup drGroup = GetOptionGroup("DR_Unc");

            // Equilibrium pressure is activated from three places: the API2004 option, the
            // VapourPressure Include option and the IncludeVapourPressure Include option.
            Input inputPresure = GetInput("EquilibriumPressure");
            Input inputTcoeff = GetInput("ThermalExpansionCoefficient");
            Input inputK0 = GetInput("K0");
            Input inputK1 = GetInput("K1");
            Input inputK2 = GetInput("K2");
            Input inuputCt = GetInput("U_Ctlmo");
            Input inuputCp = GetInput("U_Cplmo");

            // API2004 activates ComGroup and StdTemp, matching the c251 branch that reads those
            // two groups, plus the pressure input; it does not activate Precision.
            var api2004 = calc.GetOption("API2004");
            api2004.Activates(comGroup);
            api2004.Activates(stGroup);
            // API2004 and TP27 are the only calculations that activate the 20°C option itself.
            // GetBaseTemperature also accepts 20 for TP25, which does not activate StdTemp.
            api2004.Activates(stGroup.GetOption("20"));
            api2004.Activates(inputPresure);

            var api1980 = calc.GetOption("API1980");
            // API1980 activates ProductGroup, StdTemp, the vapour pressure switch and Precision,
            // the same groups the c023 branch copies.
            api1980.Activates(productGroup);
            api1980.Activates(stGroup);
            api1980.Activates(ivGroup);
            api1980.Activates(precision);

            var table24_1952 = calc.GetOption("Table24:1952");
            table24_1952.Activates(ivGroup);
            table24_1952.Activates(precision);

            var table54_1952 = calc.GetOption("Table54:1952");
            table54_1952.Activates(ivGroup);
            table54_1952.Activates(precision);

            var iptable54_1952 = calc.GetOption("IPTable54:1952");
            iptable54_1952.Activates(productGroup);
            iptable54_1952.Activates(stGroup);
            iptable54_1952.Activates(ivGroup);
            iptable54_1952.Activates(precision);

            var ipPaper2 = calc.GetOption("IPPaper2");
            ipPaper2.Activates(precision);

            var TP25 = calc.GetOption("TP25");
            // TP25 and TP27 use the VapourPressure radio group instead of the
            // IncludeVapourPressure switch.
            TP25.Activates(vpGroup);
            TP25.Activates(precision);

            var TP27 = calc.GetOption("TP27");
            TP27.Activates(stGroup);
            TP27.Activates(stGroup.GetOption("20"));
            TP27.Activates(vpGroup);
            TP27.Activates(precision);

            // Only Patterson brings in the WaterChoice group.
            waterGroup.GetOption("Patterson").Activates(waterChoice);

            // Both vapour pressure controls can bring in the equilibrium pressure input, matching
            // the branches that pass it on.
            vpGroup.GetOption("Include").Activates(inputPresure);

            ivGroup.GetOption("Include").Activates(inputPresure);

            // The user-entered commodity group needs the thermal expansion coefficient, which the
            // API2004 branch writes to c251's Thermal input.
            comGroup.GetOption("User").Activates(inputTcoeff);

            // The K inputs are activated only through this option.
            var otherInProductGroup = productGroup.GetOption("Other");
            otherInProductGroup.Activates(inputK0);
            otherInProductGroup.Activates(inputK1);
            otherInProductGroup.Activates(inputK2);

            // The Manual choice activates the two percent inputs that replace the API-computed
            // correction uncertainties in BlockCalculations.
            var drManual = drGroup.GetOption("Manual");
            drManual.Activates(inuputCt);
            drManual.Activates(inuputCp);
        }

        /// <summary>
        /// Runs the full calculation and returns twelve arrays. Index 0 holds the four results; 1
        /// to 4 the uncertainty sets for net oil mass, water mass, water standard volume and net
        /// oil standard volume; 5 the expanded input uncertainties; 6 the divisors; 7 to 10 the
        /// matching sensitivity vectors; 11 the intermediates. Nothing is cached, so each output,
        /// intermediate and table build pays for 21 Fun_q calls, each driving a density
        /// sub-calculation. Changing this array's order means changing every index used in
        /// InitOutputs, InitIntermediates and UpdateInputTable.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Uncertainties of the oil-volume temperature and pressure corrections; they land at
            // positions 7 and 6 of m_unc, beside Ctlmo and Cplmo in Inp.
            double Fun_Ctlmo = 0, Fun_Cplmo = 0;

            // Temperature and pressure correction coefficients
            if (GetOptionGroup("DR_Unc").GetOption("API").BoolValue)
            {
                // API branch: the temperature term comes from CommonFunctions.Fun_UCtl_API at the
                // meter temperature in kelvin.
                Fun_Ctlmo = CommonFunctions.Fun_UCtl_API(GetInput("MeterTemperature").InputUnit[TemperatureUnits.Kelvin]);
                // The pressure term from Fun_UCpl_API is divided by 100 before use, while the
                // Manual branch below uses the percent inputs as read.
                Fun_Cplmo = Fun_UCpl_API(GetInput("MeterPressure").InputUnit) / 100;
            }
            else
            {
                // Manual branch: the user's percent figures are used directly, so the default 0.1
                // % enters m_unc as 0.1.
                Fun_Ctlmo = GetInput("U_Ctlmo").InputUnit[FactorUnits.PerCent];
                Fun_Cplmo = GetInput("U_Cplmo").InputUnit[FactorUnits.PerCent];
            }

            // Ten base values in fixed units: pressure in Pa, temperature in K, densities in kg/m³
            // and mass flow in kg/s, followed by the four volume correction constants. Fun_q
            // addresses them by position, so this order and the m_unc order below must stay in
            // step.
            double[] Inp = {
                GetInput("MeterPressure").InputUnit[PressureUUnits.Pa],
                GetInput("MeterTemperature").InputUnit[TemperatureUnits.Kelvin],
                GetInput("MeasuredMixtureDensity").InputUnit[DensityUnits.Kgperm3],
                GetInput("MixtureMassFlowRate").InputUnit[MassPerTimeUnits.KgPers],
                GetInput("OilStandardDensity").InputUnit[DensityUnits.Kgperm3],
                GetInput("WaterStandardDensity").InputUnit[DensityUnits.Kgperm3],
                GetConstant("Cplmo").Value,
                GetConstant("Ctlmo").Value,
                GetConstant("Cplmw").Value,
                GetConstant("Ctlmw").Value
            };

            // Uncertainty calculations from user inputs

            int calculationType = GetOptionGroup("WaterDensity").Options.Where(o => o.BoolValue).FirstOrDefault().Id == "Wagenbreth" ? 0 : 1;
            // Each of these lines takes the first selected option of a radio group and maps
            // anything other than Wagenbreth, AirFreeWater or Full to 1. If no option were
            // selected, FirstOrDefault would return null and reading Id would throw a
            // NullReferenceException.
            int waterType = GetOptionGroup("WaterChoice").Options.Where(o => o.BoolValue).FirstOrDefault().Id == "AirFreeWater" ? 0 : 1;
            int precisionType = GetOptionGroup("Precision").Options.Where(o => o.BoolValue).FirstOrDefault().Id == "Full" ? 0 : 1;
            // baseTemperature here is a 0/1/2 code for add_in, separate from the kelvin value
            // GetBaseTemperature gives Fun_q.
            var selectedTempCase = GetOptionGroup("StdTemp").Options.Where(o => o.BoolValue).FirstOrDefault();
            int baseTemperature = 0;
            // Maps 15, 20 and 60 to 0, 1 and 2; any other id leaves 0.
            switch (selectedTempCase.Id)
            {
                case "15":
                    baseTemperature = 0;
                    break;
                case "20":
                    baseTemperature = 1;
                    break;
                case "60":
                    baseTemperature = 2;
                    break;
            }

            // casetype follows the order of the Calc options, from API2004 as 0 to TP27 as 7.
            var selectedCase = GetOptionGroup("Calc").Options.Where(o => o.BoolValue).FirstOrDefault();
            int casetype = 0;
            switch (selectedCase.Id)
            {
                case "API2004":
                    casetype = 0;
                    break;
                case "API1980":
                    casetype = 1;
                    break;
                case "Table24:1952":
                    casetype = 2;
                    break;
                case "Table54:1952":
                    casetype = 3;
                    break;
                case "IPTable54:1952":
                    casetype = 4;
                    break;
                case "IPPaper2":
                    casetype = 5;
                    break;
                case "TP25":
                    casetype = 6;
                    break;
                case "TP27":
                    casetype = 7;
                    break;
                // Any other id keeps 0, so an unknown Calc option is coded like API2004.
                default:
                    break;
            }

            // phiCase is 0 for Include and 1 for Calculated.
            var selectedVpP = GetOptionGroup("VapourPressure").Options.Where(o => o.BoolValue).FirstOrDefault();
            int phiCase = 0;
            switch (selectedVpP.Id)
            {
                case "Include":
                    phiCase = 0;
                    break;
                case "Calculated":
                    phiCase = 1;
                    break;
                default:
                    break;
            }

            // comGroupId follows the order of the ComGroup options, from Crude as 0 to User as 6.
            var selectedComGroup = GetOptionGroup("ComGroup").Options.Where(o => o.BoolValue).FirstOrDefault();
            int comGroupId = 0;
            switch (selectedComGroup.Id)
            {
                case "Crude":
                    comGroupId = 0;
                    break;
                case "Fuel":
                    comGroupId = 1;
                    break;
                case "Jet":
                    comGroupId = 2;
                    break;
                case "Trans":
                    comGroupId = 3;
                    break;
                case "Gas":
                    comGroupId = 4;
                    break;
                case "Lube":
                    comGroupId = 5;
                    break;
                case "User":
                    comGroupId = 6;
                    break;
                default:
                    break;
            }

            // The option codes and a few values are packed as doubles into add_in, in the order
            // documented inline; Fun_sens_q receives the array and passes it on to each Fun_q
            // call.
            double[] add_in = {
                //0 = Wagenbreth, 1 = Patterson
                calculationType,
                waterType,
                GetInput("EquilibriumPressure").InputUnit[PressureUUnits.Pa],
                GetInput("ThermalExpansionCoefficient").InputUnit[PerTemperatureUnits.Kelvin],
                precisionType,
                //0 = 15°C, 1 = 20°C, 2 = 60°F
                baseTemperature,
                //0 = API2004,
                //1 = API1980
                //2 = Table24:1952/API MPMS CH11.2.1
                //3 = Table54:1952/API MPMS CH11.2.1
                //4 = Table54:1952/IP Paper 2
                //5 = IP Paper 2
                //6 = GPA TP-25
                //7 = GPA TP-27
                casetype,
                phiCase,    //0 = Equilibrium pressures ,1 = Calculate from TP-15
                GetConstant("Rhow").OutputUnit[MassPerVolumeUnits.Kgperm3],
                GetConstant("C1").OutputUnit[TemperatureUnits.Kelvin],
                GetConstant("D1").OutputUnit[TemperatureUnits.Kelvin],
                comGroupId //0 = Crude Oil, 1 = Fuel Oils, 2 = Jet Fuels ,3 = Transitional Zone ,4 = Gasolines ,5 = Lubirtacting Oils ,6 = User Entered
            };

            // Expanded uncertainties in Inp's order: positions 0 to 5 in the same units as Inp,
            // then the correction uncertainties at 6 to 9. For example, the default UFlowrate of
            // about 54.098 kg/h becomes about 0.015027 kg/s at position 3, beside the 13.889 kg/s
            // flow.
            double[] m_unc = {
                GetInput("UPress").InputUnit[PressureUUnits.Pa],
                GetInput("UTemp").InputUnit[ TemperatureDifferenceUnits.Celcius],
                GetInput("UDen").InputUnit[DensityUnits.Kgperm3],
                GetInput("UFlowrate").InputUnit[MassPerTimeUnits.KgPers],
                GetInput("UncOilStandardDensity").InputUnit[StandardDensityUnits.Kgperm3],
                GetInput("UncWaterStandardDensity").InputUnit[StandardDensityUnits.Kgperm3],
                Fun_Cplmo,
                Fun_Ctlmo,
                (double)GetConstant("U_Cplmw").OutputUnit,
                (double)GetConstant("U_Ctlmw").OutputUnit };

            // Divisors applied to each expanded uncertainty: m_unc[i] / PD_Div[i] is the step
            // Fun_sens_q uses and the value shown in column 5 of the input tables.
            double[] PD_Div = CommonFunctions.Fun_PD_Div(m_unc);
            // Base evaluation at the unperturbed inputs. Row 0 is oil and row 1 is water, each
            // with mass flow, standard volume flow, mass fraction and density at meter conditions;
            // qm is the net oil mass flow.
            double[][] outputs1 = Fun_q(Inp, add_in);
            double qm = outputs1[0][0];
            // Runs after the base Fun_q so that the base point is taken from the untouched Inp.
            // Fun_sens_q changes Inp in place and sets each element back at the end of its pass.
            double[][] P_Vals = Fun_sens_q(Inp, m_unc, PD_Div, add_in);

            #region output1
            // Sensitivities of net oil mass flow to each of the ten inputs, combined below with
            // m_unc and PD_Div into this result's uncertainty set.
            double[] C_vec = P_Vals[0];
            // The coverage factor is passed as kFactor.InputUnit.
            double[] out_set = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, C_vec, qm, kFactor.InputUnit);
            #endregion

            #region output2
            // The four sets differ only in the result value and the sensitivity row: water mass
            // uses row 3, water standard volume row 2 and net oil standard volume row 1 of
            // Fun_sens_q's output, matching the order that method returns.
            double qmw = outputs1[1][0];
            double[] C_vec2 = P_Vals[3];
            double[] qmw2_set = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, C_vec2, qmw, kFactor.InputUnit);
            #endregion

            #region output3
            double qsw = outputs1[1][1];
            double[] C_vec3 = P_Vals[2];
            double[] qsw_set = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, C_vec3, qsw, kFactor.InputUnit);
            #endregion

            #region output4
            double qso = outputs1[0][1];
            double[] C_vec4 = P_Vals[1];
            double[] qso_set = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, C_vec4, qso, kFactor.InputUnit);
            #endregion

            // Reordered so that water density at meter conditions comes first, then the oil
            // density from Fun_q, then the water and oil mass fractions, as InitIntermediates
            // expects.
            double[] intermediates = { outputs1[1][3], outputs1[0][3], outputs1[1][2], outputs1[0][2] };

            // The value row lists qm, qmw, qsw, qso, so index 2 is water standard volume and index
            // 3 net oil standard volume; InitOutputs relies on this order.
            return new[] { new[] { qm, qmw, qsw, qso }, out_set, qmw2_set, qsw_set, qso_set, m_unc, PD_Div, C_vec, C_vec2, C_vec3, C_vec4, intermediates };
        }

        // Function to create calculation table
        private void UpdateInputTable()
        {

            // Builds four contribution tables from one BlockCalculations run, one table per
            // result. Each has a row per input showing expanded uncertainty, distribution,
            // divisor, standard uncertainty u = U / divisor, sensitivity c and contribution c·u,
            // followed by a blank row and the root-sum-square of the contributions. The tables
            // differ only in the sensitivity vector used and in the contribution unit: kg/s for
            // mass flows and m³/s for standard volume flows.
            double[][] bC = BlockCalculations();
            double[] m_unc = bC[5];
            double[] PD_Div = bC[6];
            double[] C_vec = bC[7];
            double[] C_vec2 = bC[8];
            double[] C_vec3 = bC[9];
            double[] C_vec4 = bC[10];
            // new_type labels contributions to mass flow results and s_unit those to volume flow
            // results. Both are per-second units because the sensitivities are derivatives of
            // Fun_q results, which follow the kg/s mass flow in Inp.
            String new_type = " " + EnumHelper.GetDescription(MassPerTimeUnits.KgPers);
            String s_unit = " " + EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3pers);
            // Running sum of squared contributions for the first table; each later table keeps its
            // own sum.
            double var_sum = 0.0;

            // Net oil - summation
            var inputTable = CommonFunctions.CreateInputTableAndColumns();
            // The pressure uncertainty is shown in Pa because m_unc holds it in Pa.
            String pressureUnit = string.Format(" {0}", EnumHelper.GetDescription(PressureUUnits.Pa));
            var dataRow = inputTable.NewRow();
            dataRow[0] = "P(m)";
            dataRow[1] = "Meter pressure";
            // Column 2 is the expanded uncertainty with its unit.
            dataRow[2] = m_unc[0] + pressureUnit;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[0];
            // Column 5 is the standard uncertainty, the same step Fun_sens_q used for this input.
            dataRow[5] = (m_unc[0] / PD_Div[0]) + pressureUnit;
            dataRow[6] = C_vec[0];
            // Column 7 is c·u in kg/s.
            dataRow[7] = (m_unc[0] / PD_Div[0] * C_vec[0]) + new_type;
            inputTable.Rows.Add(dataRow);
            // Adds the square of the contribution shown in column 7.
            var_sum = var_sum + Math.Pow(m_unc[0] / PD_Div[0] * C_vec[0], 2);

            String temperatureUnit = string.Format(" {0}", EnumHelper.GetDescription(TemperatureUnits.Kelvin));
            dataRow = inputTable.NewRow();
            dataRow[0] = "T(m)";
            dataRow[1] = "Meter temperature";
            dataRow[2] = m_unc[1] + temperatureUnit;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[1];
            dataRow[5] = (m_unc[1] / PD_Div[1]) + temperatureUnit;
            dataRow[6] = C_vec[1];
            dataRow[7] = (m_unc[1] / PD_Div[1] * C_vec[1]) + new_type;
            inputTable.Rows.Add(dataRow);
            var_sum = var_sum + Math.Pow(m_unc[1] / PD_Div[1] * C_vec[1], 2);

            String densityUnit = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow = inputTable.NewRow();
            dataRow[0] = "ρ(d)";
            dataRow[1] = "Measured mixture density";
            dataRow[2] = m_unc[2] + densityUnit;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[2];
            dataRow[5] = (m_unc[2] / PD_Div[2]) + densityUnit;
            dataRow[6] = C_vec[2];
            dataRow[7] = (m_unc[2] / PD_Div[2] * C_vec[2]) + new_type;
            inputTable.Rows.Add(dataRow);
            var_sum = var_sum + Math.Pow(m_unc[2] / PD_Div[2] * C_vec[2], 2);

            String massPerTimeUnit = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            dataRow = inputTable.NewRow();
            dataRow[0] = "q(m)";
            dataRow[1] = "Mixture mass flow rate";
            dataRow[2] = m_unc[3] + massPerTimeUnit;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[3];
            dataRow[5] = (m_unc[3] / PD_Div[3]) + massPerTimeUnit;
            dataRow[6] = C_vec[3];
            // For this row the sensitivity equals the oil mass fraction, because q_o = x[3]·mf_o
            // and mf_o does not depend on x[3]. With mf_o = 0.4444 and a divisor of 2 giving u ≈
            // 0.0075 kg/s, the contribution is about 0.0033 kg/s.
            dataRow[7] = (m_unc[3] / PD_Div[3] * C_vec[3]) + new_type;
            inputTable.Rows.Add(dataRow);
            var_sum = var_sum + Math.Pow(m_unc[3] / PD_Div[3] * C_vec[3], 2);

            String StdDensityUnit = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow = inputTable.NewRow();
            dataRow[0] = "po_std";
            dataRow[1] = "Standard density";
            dataRow[2] = m_unc[4] + StdDensityUnit;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[4];
            dataRow[5] = (m_unc[4] / PD_Div[4]) + StdDensityUnit;
            dataRow[6] = C_vec[4];
            dataRow[7] = (m_unc[4] / PD_Div[4] * C_vec[4]) + new_type;
            inputTable.Rows.Add(dataRow);
            var_sum = var_sum + Math.Pow(m_unc[4] / PD_Div[4] * C_vec[4], 2);

            String StdDensityUnit2 = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow = inputTable.NewRow();
            dataRow[0] = "pw_std";
            dataRow[1] = "Water standard density";
            dataRow[2] = m_unc[5] + StdDensityUnit2;
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[5];
            dataRow[5] = (m_unc[5] / PD_Div[5]) + StdDensityUnit2;
            dataRow[6] = C_vec[5];
            dataRow[7] = (m_unc[5] / PD_Div[5] * C_vec[5]) + new_type;
            inputTable.Rows.Add(dataRow);
            var_sum = var_sum + Math.Pow(m_unc[5] / PD_Div[5] * C_vec[5], 2);

            // The four correction rows are dimensionless, so columns 2 and 5 carry no unit.
            dataRow = inputTable.NewRow();
            dataRow[0] = "Cplmo";
            dataRow[1] = "Pressure correction on oil volume";
            dataRow[2] = m_unc[6];
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[6];
            dataRow[5] = (m_unc[6] / PD_Div[6]);
            dataRow[6] = C_vec[6];
            dataRow[7] = (m_unc[6] / PD_Div[6] * C_vec[6]) + new_type;
            inputTable.Rows.Add(dataRow);
            var_sum = var_sum + Math.Pow(m_unc[6] / PD_Div[6] * C_vec[6], 2);

            dataRow = inputTable.NewRow();
            dataRow[0] = "Ctlmo";
            dataRow[1] = "Temperature correction on oil volume";
            dataRow[2] = m_unc[7];
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[7];
            dataRow[5] = (m_unc[7] / PD_Div[7]);
            dataRow[6] = C_vec[7];
            dataRow[7] = (m_unc[7] / PD_Div[7] * C_vec[7]) + new_type;
            inputTable.Rows.Add(dataRow);
            var_sum = var_sum + Math.Pow(m_unc[7] / PD_Div[7] * C_vec[7], 2);


            dataRow = inputTable.NewRow();
            dataRow[0] = "Cplmw";
            dataRow[1] = "Pressure correction on water volume";
            dataRow[2] = m_unc[8];
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[8];
            dataRow[5] = (m_unc[8] / PD_Div[8]);
            dataRow[6] = C_vec[8];
            dataRow[7] = (m_unc[8] / PD_Div[8] * C_vec[8]) + new_type;
            inputTable.Rows.Add(dataRow);
            var_sum = var_sum + Math.Pow(m_unc[8] / PD_Div[8] * C_vec[8], 2);

            dataRow = inputTable.NewRow();
            dataRow[0] = "Ctlmw";
            dataRow[1] = "Temperature correction on water volume";
            dataRow[2] = m_unc[9];
            dataRow[3] = "Normal";
            dataRow[4] = PD_Div[9];
            dataRow[5] = (m_unc[9] / PD_Div[9]);
            dataRow[6] = C_vec[9];
            dataRow[7] = (m_unc[9] / PD_Div[9] * C_vec[9]) + new_type;
            inputTable.Rows.Add(dataRow);
            var_sum = var_sum + Math.Pow(m_unc[9] / PD_Div[9] * C_vec[9], 2);

            // Blank separator row before the total.
            dataRow = inputTable.NewRow();
            inputTable.Rows.Add(dataRow);

            // Total row: only columns 6 and 7 are filled, with the square root of the summed
            // squares of the ten contributions above.
            dataRow = inputTable.NewRow();
            dataRow[6] = "√Σ(ci·ui)²";
            dataRow[7] = Math.Sqrt(var_sum) + new_type;
            inputTable.Rows.Add(dataRow);

            // Water - summation
            var var_sum2 = 0.0;
            // Same ten rows for water mass flow, using C_vec2 and var_sum2; the unit strings are
            // rebuilt for each table with the same values as in the first.
            var inputTable2 = CommonFunctions.CreateInputTableAndColumns();
            String pressureUnit2 = string.Format(" {0}", EnumHelper.GetDescription(PressureUUnits.Pa));
            var dataRow2 = inputTable2.NewRow();
            dataRow2[0] = "P(m)";
            dataRow2[1] = "Meter pressure";
            dataRow2[2] = m_unc[0] + pressureUnit2;
            dataRow2[3] = "Normal";
            dataRow2[4] = PD_Div[0];
            dataRow2[5] = (m_unc[0] / PD_Div[0]) + pressureUnit2;
            dataRow2[6] = C_vec2[0];
            dataRow2[7] = (m_unc[0] / PD_Div[0] * C_vec2[0]) + new_type;
            inputTable2.Rows.Add(dataRow2);
            var_sum2 = var_sum2 + Math.Pow(m_unc[0] / PD_Div[0] * C_vec2[0], 2);

            String temperatureUnit2 = string.Format(" {0}", EnumHelper.GetDescription(TemperatureUnits.Kelvin));
            dataRow2 = inputTable2.NewRow();
            dataRow2[0] = "T(m)";
            dataRow2[1] = "Meter temperature";
            dataRow2[2] = m_unc[1] + temperatureUnit2;
            dataRow2[3] = "Normal";
            dataRow2[4] = PD_Div[1];
            dataRow2[5] = (m_unc[1] / PD_Div[1]) + temperatureUnit2;
            dataRow2[6] = C_vec2[1];
            dataRow2[7] = (m_unc[1] / PD_Div[1] * C_vec2[1]) + new_type;
            inputTable2.Rows.Add(dataRow2);
            var_sum2 = var_sum2 + Math.Pow(m_unc[1] / PD_Div[1] * C_vec2[1], 2);

            String densityUnit2 = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow2 = inputTable2.NewRow();
            dataRow2[0] = "ρ(d)";
            dataRow2[1] = "Measured mixture density";
            dataRow2[2] = m_unc[2] + densityUnit2;
            dataRow2[3] = "Normal";
            dataRow2[4] = PD_Div[2];
            dataRow2[5] = (m_unc[2] / PD_Div[2]) + densityUnit2;
            dataRow2[6] = C_vec2[2];
            dataRow2[7] = (m_unc[2] / PD_Div[2] * C_vec2[2]) + new_type;
            inputTable2.Rows.Add(dataRow2);
            var_sum2 = var_sum2 + Math.Pow(m_unc[2] / PD_Div[2] * C_vec2[2], 2);

            String massPerTimeUnit2 = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            dataRow2 = inputTable2.NewRow();
            dataRow2[0] = "q(m)";
            dataRow2[1] = "Mixture mass flow rate";
            dataRow2[2] = m_unc[3] + massPerTimeUnit2;
            dataRow2[3] = "Normal";
            dataRow2[4] = PD_Div[3];
            dataRow2[5] = (m_unc[3] / PD_Div[3]) + massPerTimeUnit2;
            dataRow2[6] = C_vec2[3];
            dataRow2[7] = (m_unc[3] / PD_Div[3] * C_vec2[3]) + new_type;
            inputTable2.Rows.Add(dataRow2);
            var_sum2 = var_sum2 + Math.Pow(m_unc[3] / PD_Div[3] * C_vec2[3], 2);

            String StdDensityUnit7 = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow2 = inputTable2.NewRow();
            dataRow2[0] = "po_std";
            dataRow2[1] = "Standard density";
            dataRow2[2] = m_unc[4] + StdDensityUnit7;
            dataRow2[3] = "Normal";
            dataRow2[4] = PD_Div[4];
            dataRow2[5] = (m_unc[4] / PD_Div[4]) + StdDensityUnit7;
            dataRow2[6] = C_vec2[4];
            dataRow2[7] = (m_unc[4] / PD_Div[4] * C_vec2[4]) + new_type;
            inputTable2.Rows.Add(dataRow2);
            var_sum2 = var_sum2 + Math.Pow(m_unc[4] / PD_Div[4] * C_vec2[4], 2);

            String StdDensityUnit8 = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow2 = inputTable2.NewRow();
            dataRow2[0] = "pw_std";
            dataRow2[1] = "Water standard density";
            dataRow2[2] = m_unc[5] + StdDensityUnit8;
            dataRow2[3] = "Normal";
            dataRow2[4] = PD_Div[5];
            dataRow2[5] = (m_unc[5] / PD_Div[5]) + StdDensityUnit8;
            dataRow2[6] = C_vec2[5];
            dataRow2[7] = (m_unc[5] / PD_Div[5] * C_vec2[5]) + new_type;
            inputTable2.Rows.Add(dataRow2);
            var_sum2 = var_sum2 + Math.Pow(m_unc[5] / PD_Div[5] * C_vec2[5], 2);

            String MassFlowRateUnit = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            dataRow2 = inputTable2.NewRow();
            dataRow2[0] = "Cplmo";
            dataRow2[1] = "Pressure correction on oil volume";
            dataRow2[2] = m_unc[6];
            dataRow2[3] = "Normal";
            dataRow2[4] = PD_Div[6];
            dataRow2[5] = (m_unc[6] / PD_Div[6]);
            dataRow2[6] = C_vec2[6];
            dataRow2[7] = (m_unc[6] / PD_Div[6] * C_vec2[6]) + new_type;
            inputTable2.Rows.Add(dataRow2);
            var_sum2 = var_sum2 + Math.Pow(m_unc[6] / PD_Div[6] * C_vec2[6], 2);

            dataRow2 = inputTable2.NewRow();
            dataRow2[0] = "Ctlmo";
            dataRow2[1] = "Temperature correction on oil volume";
            dataRow2[2] = m_unc[7];
            dataRow2[3] = "Normal";
            dataRow2[4] = PD_Div[7];
            dataRow2[5] = (m_unc[7] / PD_Div[7]);
            dataRow2[6] = C_vec2[7];
            dataRow2[7] = (m_unc[7] / PD_Div[7] * C_vec2[7]) + new_type;
            inputTable2.Rows.Add(dataRow2);
            var_sum2 = var_sum2 + Math.Pow(m_unc[7] / PD_Div[7] * C_vec2[7], 2);


            dataRow2 = inputTable2.NewRow();
            dataRow2[0] = "Cplmw";
            dataRow2[1] = "Pressure correction on water volume";
            dataRow2[2] = m_unc[8];
            dataRow2[3] = "Normal";
            dataRow2[4] = PD_Div[8];
            dataRow2[5] = (m_unc[8] / PD_Div[8]);
            dataRow2[6] = C_vec2[8];
            dataRow2[7] = (m_unc[8] / PD_Div[8] * C_vec2[8]) + new_type;
            inputTable2.Rows.Add(dataRow2);
            var_sum2 = var_sum2 + Math.Pow(m_unc[8] / PD_Div[8] * C_vec2[8], 2);

            dataRow2 = inputTable2.NewRow();
            dataRow2[0] = "Ctlmw";
            dataRow2[1] = "Temperature correction on water volume";
            dataRow2[2] = m_unc[9];
            dataRow2[3] = "Normal";
            dataRow2[4] = PD_Div[9];
            dataRow2[5] = (m_unc[9] / PD_Div[9]);
            dataRow2[6] = C_vec2[9];
            dataRow2[7] = (m_unc[9] / PD_Div[9] * C_vec2[9]) + new_type;
            inputTable2.Rows.Add(dataRow2);
            var_sum2 = var_sum2 + Math.Pow(m_unc[9] / PD_Div[9] * C_vec2[9], 2);

            dataRow2 = inputTable2.NewRow();
            inputTable2.Rows.Add(dataRow2);

            dataRow2 = inputTable2.NewRow();
            dataRow2[6] = "√Σ(ci·ui)²";
            dataRow2[7] = Math.Sqrt(var_sum2) + new_type;
            inputTable2.Rows.Add(dataRow2);

            // Net Oil - Corrected Volume
            var var_sum3 = 0.0;
            // Net oil standard volume table: uses C_vec4, which BlockCalculations took from row 1
            // of Fun_sens_q, and the m³/s unit in the contribution column.
            var inputTable3 = CommonFunctions.CreateInputTableAndColumns();
            String pressureUnit3 = string.Format(" {0}", EnumHelper.GetDescription(PressureUUnits.Pa));
            var dataRow3 = inputTable3.NewRow();
            dataRow3[0] = "P(m)";
            dataRow3[1] = "Meter pressure";
            dataRow3[2] = m_unc[0] + pressureUnit3;
            dataRow3[3] = "Normal";
            dataRow3[4] = PD_Div[0];
            dataRow3[5] = (m_unc[0] / PD_Div[0]) + pressureUnit3;
            dataRow3[6] = C_vec4[0];
            dataRow3[7] = (m_unc[0] / PD_Div[0] * C_vec4[0]) + s_unit;
            inputTable3.Rows.Add(dataRow3);
            var_sum3 = var_sum3 + Math.Pow(m_unc[0] / PD_Div[0] * C_vec4[0], 2);

            String temperatureUnit3 = string.Format(" {0}", EnumHelper.GetDescription(TemperatureUnits.Kelvin));
            dataRow3 = inputTable3.NewRow();
            dataRow3[0] = "T(m)";
            dataRow3[1] = "Meter temperature";
            dataRow3[2] = m_unc[1] + temperatureUnit3;
            dataRow3[3] = "Normal";
            dataRow3[4] = PD_Div[1];
            dataRow3[5] = (m_unc[1] / PD_Div[1]) + temperatureUnit3;
            dataRow3[6] = C_vec4[1];
            dataRow3[7] = (m_unc[1] / PD_Div[1] * C_vec4[1]) + s_unit;
            inputTable3.Rows.Add(dataRow3);
            var_sum3 = var_sum3 + Math.Pow(m_unc[1] / PD_Div[1] * C_vec4[1], 2);

            String densityUnit3 = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow3 = inputTable3.NewRow();
            dataRow3[0] = "ρ(d)";
            dataRow3[1] = "Measured mixture density";
            dataRow3[2] = m_unc[2] + densityUnit3;
            dataRow3[3] = "Normal";
            dataRow3[4] = PD_Div[2];
            dataRow3[5] = (m_unc[2] / PD_Div[2]) + densityUnit3;
            dataRow3[6] = C_vec4[2];
            dataRow3[7] = (m_unc[2] / PD_Div[2] * C_vec4[2]) + s_unit;
            inputTable3.Rows.Add(dataRow3);
            var_sum3 = var_sum3 + Math.Pow(m_unc[2] / PD_Div[2] * C_vec4[2], 2);

            String massPerTimeUnit3 = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            dataRow3 = inputTable3.NewRow();
            dataRow3[0] = "q(m)";
            dataRow3[1] = "Mixture mass flow rate";
            dataRow3[2] = m_unc[3] + massPerTimeUnit3;
            dataRow3[3] = "Normal";
            dataRow3[4] = PD_Div[3];
            dataRow3[5] = (m_unc[3] / PD_Div[3]) + massPerTimeUnit3;
            dataRow3[6] = C_vec4[3];
            dataRow3[7] = (m_unc[3] / PD_Div[3] * C_vec4[3]) + s_unit;
            inputTable3.Rows.Add(dataRow3);
            var_sum3 = var_sum3 + Math.Pow(m_unc[3] / PD_Div[3] * C_vec4[3], 2);

            String StdDensityUnit3 = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow3 = inputTable3.NewRow();
            dataRow3[0] = "po_std";
            dataRow3[1] = "Standard density";
            dataRow3[2] = m_unc[4] + StdDensityUnit3;
            dataRow3[3] = "Normal";
            dataRow3[4] = PD_Div[4];
            dataRow3[5] = (m_unc[4] / PD_Div[4]) + StdDensityUnit3;
            dataRow3[6] = C_vec4[4];
            dataRow3[7] = (m_unc[4] / PD_Div[4] * C_vec4[4]) + s_unit;
            inputTable3.Rows.Add(dataRow3);
            var_sum3 = var_sum3 + Math.Pow(m_unc[4] / PD_Div[4] * C_vec4[4], 2);

            String StdDensityUnit4 = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow3 = inputTable3.NewRow();
            dataRow3[0] = "pw_std";
            dataRow3[1] = "Water standard density";
            dataRow3[2] = m_unc[5] + StdDensityUnit4;
            dataRow3[3] = "Normal";
            dataRow3[4] = PD_Div[5];
            dataRow3[5] = (m_unc[5] / PD_Div[5]) + StdDensityUnit4;
            dataRow3[6] = C_vec4[5];
            dataRow3[7] = (m_unc[5] / PD_Div[5] * C_vec4[5]) + s_unit;
            inputTable3.Rows.Add(dataRow3);
            var_sum3 = var_sum3 + Math.Pow(m_unc[5] / PD_Div[5] * C_vec4[5], 2);

            String MassFlowRateUnit3 = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            dataRow3 = inputTable3.NewRow();
            dataRow3[0] = "Cplmo";
            dataRow3[1] = "Pressure correction on oil volume";
            dataRow3[2] = m_unc[6];
            dataRow3[3] = "Normal";
            dataRow3[4] = PD_Div[6];
            dataRow3[5] = (m_unc[6] / PD_Div[6]);
            dataRow3[6] = C_vec4[6];
            dataRow3[7] = (m_unc[6] / PD_Div[6] * C_vec4[6]) + s_unit;
            inputTable3.Rows.Add(dataRow3);
            var_sum3 = var_sum3 + Math.Pow(m_unc[6] / PD_Div[6] * C_vec4[6], 2);

            dataRow3 = inputTable3.NewRow();
            dataRow3[0] = "Ctlmo";
            dataRow3[1] = "Temperature correction on oil volume";
            dataRow3[2] = m_unc[7];
            dataRow3[3] = "Normal";
            dataRow3[4] = PD_Div[7];
            dataRow3[5] = (m_unc[7] / PD_Div[7]);
            dataRow3[6] = C_vec4[7];
            dataRow3[7] = (m_unc[7] / PD_Div[7] * C_vec4[7]) + s_unit;
            inputTable3.Rows.Add(dataRow3);
            var_sum3 = var_sum3 + Math.Pow(m_unc[7] / PD_Div[7] * C_vec4[7], 2);


            dataRow3 = inputTable3.NewRow();
            dataRow3[0] = "Cplmw";
            dataRow3[1] = "Pressure correction on water volume";
            dataRow3[2] = m_unc[8];
            dataRow3[3] = "Normal";
            dataRow3[4] = PD_Div[8];
            dataRow3[5] = (m_unc[8] / PD_Div[8]);
            dataRow3[6] = C_vec4[8];
            dataRow3[7] = (m_unc[8] / PD_Div[8] * C_vec4[8]) + s_unit;
            inputTable3.Rows.Add(dataRow3);
            var_sum3 = var_sum3 + Math.Pow(m_unc[8] / PD_Div[8] * C_vec4[8], 2);

            dataRow3 = inputTable3.NewRow();
            dataRow3[0] = "Ctlmw";
            dataRow3[1] = "Temperature correction on water volume";
            dataRow3[2] = m_unc[9];
            dataRow3[3] = "Normal";
            dataRow3[4] = PD_Div[9];
            dataRow3[5] = (m_unc[9] / PD_Div[9]);
            dataRow3[6] = C_vec4[9];
            dataRow3[7] = (m_unc[9] / PD_Div[9] * C_vec4[9]) + s_unit;
            inputTable3.Rows.Add(dataRow3);
            var_sum3 = var_sum3 + Math.Pow(m_unc[9] / PD_Div[9] * C_vec4[9], 2);

            dataRow3 = inputTable3.NewRow();
            inputTable3.Rows.Add(dataRow3);

            dataRow3 = inputTable3.NewRow();
            dataRow3[6] = "√Σ(ci·ui)²";
            dataRow3[7] = Math.Sqrt(var_sum3) + s_unit;
            inputTable3.Rows.Add(dataRow3);

            // Water - Corrected Volume
            var var_sum4 = 0.0;
            // Water standard volume table, built from C_vec3 and s_unit.
            var inputTable4 = CommonFunctions.CreateInputTableAndColumns();
            String pressureUnit4 = string.Format(" {0}", EnumHelper.GetDescription(PressureUUnits.Pa));
            var dataRow4 = inputTable4.NewRow();
            dataRow4[0] = "P(m)";
            dataRow4[1] = "Meter pressure";
            dataRow4[2] = m_unc[0] + pressureUnit4;
            dataRow4[3] = "Normal";
            dataRow4[4] = PD_Div[0];
            dataRow4[5] = (m_unc[0] / PD_Div[0]) + pressureUnit4;
            dataRow4[6] = C_vec3[0];
            dataRow4[7] = (m_unc[0] / PD_Div[0] * C_vec3[0]) + s_unit;
            inputTable4.Rows.Add(dataRow4);
            var_sum4 = var_sum4 + Math.Pow(m_unc[0] / PD_Div[0] * C_vec3[0], 2);

            String temperatureUnit4 = string.Format(" {0}", EnumHelper.GetDescription(TemperatureUnits.Kelvin));
            dataRow4 = inputTable4.NewRow();
            dataRow4[0] = "T(m)";
            dataRow4[1] = "Meter temperature";
            dataRow4[2] = m_unc[1] + temperatureUnit4;
            dataRow4[3] = "Normal";
            dataRow4[4] = PD_Div[1];
            dataRow4[5] = (m_unc[1] / PD_Div[1]) + temperatureUnit4;
            dataRow4[6] = C_vec3[1];
            dataRow4[7] = (m_unc[1] / PD_Div[1] * C_vec3[1]) + s_unit;
            inputTable4.Rows.Add(dataRow4);
            var_sum4 = var_sum4 + Math.Pow(m_unc[1] / PD_Div[1] * C_vec3[1], 2);

            String densityUnit4 = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow4 = inputTable4.NewRow();
            dataRow4[0] = "ρ(d)";
            dataRow4[1] = "Measured mixture density";
            dataRow4[2] = m_unc[2] + densityUnit4;
            dataRow4[3] = "Normal";
            dataRow4[4] = PD_Div[2];
            dataRow4[5] = (m_unc[2] / PD_Div[2]) + densityUnit4;
            dataRow4[6] = C_vec3[2];
            dataRow4[7] = (m_unc[2] / PD_Div[2] * C_vec3[2]) + s_unit;
            inputTable4.Rows.Add(dataRow4);
            var_sum4 = var_sum4 + Math.Pow(m_unc[2] / PD_Div[2] * C_vec3[2], 2);

            String massPerTimeUnit4 = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            dataRow4 = inputTable4.NewRow();
            dataRow4[0] = "q(m)";
            dataRow4[1] = "Mixture mass flow rate";
            dataRow4[2] = m_unc[3] + massPerTimeUnit4;
            dataRow4[3] = "Normal";
            dataRow4[4] = PD_Div[3];
            dataRow4[5] = (m_unc[3] / PD_Div[3]) + massPerTimeUnit4;
            dataRow4[6] = C_vec3[3];
            dataRow4[7] = (m_unc[3] / PD_Div[3] * C_vec3[3]) + s_unit;
            inputTable4.Rows.Add(dataRow4);
            var_sum4 = var_sum4 + Math.Pow(m_unc[3] / PD_Div[3] * C_vec3[3], 2);

            String StdDensityUnit5 = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow4 = inputTable4.NewRow();
            dataRow4[0] = "po_std";
            dataRow4[1] = "Standard density";
            dataRow4[2] = m_unc[4] + StdDensityUnit5;
            dataRow4[3] = "Normal";
            dataRow4[4] = PD_Div[4];
            dataRow4[5] = (m_unc[4] / PD_Div[4]) + StdDensityUnit5;
            dataRow4[6] = C_vec3[4];
            dataRow4[7] = (m_unc[4] / PD_Div[4] * C_vec3[4]) + s_unit;
            inputTable4.Rows.Add(dataRow4);
            var_sum4 = var_sum4 + Math.Pow(m_unc[4] / PD_Div[4] * C_vec3[4], 2);

            String StdDensityUnit6 = string.Format(" {0}", EnumHelper.GetDescription(DensityUnits.Kgperm3));
            dataRow4 = inputTable4.NewRow();
            dataRow4[0] = "pw_std";
            dataRow4[1] = "Water standard density";
            dataRow4[2] = m_unc[5] + StdDensityUnit6;
            dataRow4[3] = "Normal";
            dataRow4[4] = PD_Div[5];
            dataRow4[5] = (m_unc[5] / PD_Div[5]) + StdDensityUnit6;
            dataRow4[6] = C_vec3[5];
            dataRow4[7] = (m_unc[5] / PD_Div[5] * C_vec3[5]) + s_unit;
            inputTable4.Rows.Add(dataRow4);
            var_sum4 = var_sum4 + Math.Pow(m_unc[5] / PD_Div[5] * C_vec3[5], 2);

            String MassFlowRateUnit6 = string.Format(" {0}", EnumHelper.GetDescription(MassPerTimeUnits.KgPers));
            dataRow4 = inputTable4.NewRow();
            dataRow4[0] = "Cplmo";
            dataRow4[1] = "Pressure correction on oil volume";
            dataRow4[2] = m_unc[6];
            dataRow4[3] = "Normal";
            dataRow4[4] = PD_Div[6];
            dataRow4[5] = (m_unc[6] / PD_Div[6]);
            dataRow4[6] = C_vec3[6];
            dataRow4[7] = (m_unc[6] / PD_Div[6] * C_vec3[6]) + s_unit;
            inputTable4.Rows.Add(dataRow4);
            var_sum4 = var_sum4 + Math.Pow(m_unc[6] / PD_Div[6] * C_vec3[6], 2);

            dataRow4 = inputTable4.NewRow();
            dataRow4[0] = "Ctlmo";
            dataRow4[1] = "Temperature correction on oil volume";
            dataRow4[2] = m_unc[7];
            dataRow4[3] = "Normal";
            dataRow4[4] = PD_Div[7];
            dataRow4[5] = (m_unc[7] / PD_Div[7]);
            dataRow4[6] = C_vec3[7];
            dataRow4[7] = (m_unc[7] / PD_Div[7] * C_vec3[7]) + s_unit;
            inputTable4.Rows.Add(dataRow4);
            var_sum4 = var_sum4 + Math.Pow(m_unc[7] / PD_Div[7] * C_vec3[7], 2);


            dataRow4 = inputTable4.NewRow();
            dataRow4[0] = "Cplmw";
            dataRow4[1] = "Pressure correction on water volume";
            dataRow4[2] = m_unc[8];
            dataRow4[3] = "Normal";
            dataRow4[4] = PD_Div[8];
            dataRow4[5] = (m_unc[8] / PD_Div[8]);
            dataRow4[6] = C_vec3[8];
            dataRow4[7] = (m_unc[8] / PD_Div[8] * C_vec3[8]) + s_unit;
            inputTable4.Rows.Add(dataRow4);
            var_sum4 = var_sum4 + Math.Pow(m_unc[8] / PD_Div[8] * C_vec3[8], 2);

            dataRow4 = inputTable4.NewRow();
            dataRow4[0] = "Ctlmw";
            dataRow4[1] = "Temperature correction on water volume";
            dataRow4[2] = m_unc[9];
            dataRow4[3] = "Normal";
            dataRow4[4] = PD_Div[9];
            dataRow4[5] = (m_unc[9] / PD_Div[9]);
            dataRow4[6] = C_vec3[9];
            dataRow4[7] = (m_unc[9] / PD_Div[9] * C_vec3[9]) + s_unit;
            inputTable4.Rows.Add(dataRow4);
            var_sum4 = var_sum4 + Math.Pow(m_unc[9] / PD_Div[9] * C_vec3[9], 2);

            dataRow4 = inputTable4.NewRow();
            inputTable4.Rows.Add(dataRow4);

            dataRow4 = inputTable4.NewRow();
            dataRow4[6] = "√Σ(ci·ui)²";
            dataRow4[7] = Math.Sqrt(var_sum4) + s_unit;
            inputTable4.Rows.Add(dataRow4);

            // Replaces the whole InputTables list on each call, in the order net oil mass, water
            // mass, net oil volume, water volume.
            InputTables = new List<UncertaintyTable>
            {
                new UncertaintyTable { Table = inputTable, Name = "Mass flow rate (Net oil)" },
                new UncertaintyTable { Table = inputTable2, Name = "Mass flow rate (Water)" },
                new UncertaintyTable { Table = inputTable3, Name = "Standard volume flow rate (Net oil)" },
                new UncertaintyTable { Table = inputTable4, Name = "Standard volume flow rate (Water)" }
            };
        }

        // Function to creaate calculation and expanded uncertainty table
        private void UpdateOutputTable()
        {
            // Builds the four-row summary by reading each registered output in per-hour units, so
            // each GetOutput here runs BlockCalculations again. Values and absolute uncertainties
            // are formatted with their unit, and the relative uncertainty in percent.
            String fin_unit = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);
            var SummaryTable = CommonFunctions.CreateOutputTableAndColumns();
            var dataRowSummary = SummaryTable.NewRow();
            dataRowSummary[0] = "qmo";
            dataRowSummary[1] = "Mass flow rate (Net oil)";
            // Values are converted from the per-second results for display, so a result of 6.173
            // kg/s shows as about 22,222 kg/h.
            dataRowSummary[2] = string.Format("{0} {1}", GetOutput("MassFlowRateNetOil").OutputUnit[MassPerTimeUnits.KgPerhr], fin_unit);
            dataRowSummary[3] = string.Format("{0} {1}", GetOutput("StdAbsLineDensity").OutputUnit[MassPerTimeUnits.KgPerhr], fin_unit);
            dataRowSummary[4] = "Normal";
            // Column 5 shows the coverage factor's raw Value, the same in every row.
            dataRowSummary[5] = kFactor.Value;
            dataRowSummary[6] = string.Format("{0} {1}", GetOutput("ExpAbsLineDensity").OutputUnit[MassPerTimeUnits.KgPerhr], fin_unit);
            dataRowSummary[7] = GetOutput("ExpRelLineDensity").OutputUnit[FactorUnits.PerCent] + " %";
            SummaryTable.Rows.Add(dataRowSummary);

            dataRowSummary = SummaryTable.NewRow();
            dataRowSummary[0] = "qmw";
            dataRowSummary[1] = "Mass flow rate (Water)";
            dataRowSummary[2] = string.Format("{0} {1}", GetOutput("MassFlowRateWater").OutputUnit[MassPerTimeUnits.KgPerhr], fin_unit);
            dataRowSummary[3] = string.Format("{0} {1}", GetOutput("StdAbsBaseDensity").OutputUnit[MassPerTimeUnits.KgPerhr], fin_unit);
            dataRowSummary[4] = "Normal";
            dataRowSummary[5] = kFactor.Value;
            dataRowSummary[6] = string.Format("{0} {1}", GetOutput("ExpAbsBaseDensity").OutputUnit[MassPerTimeUnits.KgPerhr], fin_unit);
            dataRowSummary[7] = GetOutput("ExpRelBaseDensity").OutputUnit[FactorUnits.PerCent] + " %";
            SummaryTable.Rows.Add(dataRowSummary);

            // Reassigned here so the last two rows get m³/h; moving the volume rows above this
            // line would label them with kg/h.
            fin_unit = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);

            dataRowSummary = SummaryTable.NewRow();
            dataRowSummary[0] = "qso";
            dataRowSummary[1] = "Standard volume flow rate (Net oil)";
            dataRowSummary[2] = string.Format("{0} {1}", GetOutput("StandardVolumeFlowRateNetOil").OutputUnit[StandardVolumePerTimeUnits.m3perhr], fin_unit);
            dataRowSummary[3] = string.Format("{0} {1}", GetOutput("StdAbsOilBaseDensity").OutputUnit[StandardVolumePerTimeUnits.m3perhr], fin_unit);
            dataRowSummary[4] = "Normal";
            dataRowSummary[5] = kFactor.Value;
            dataRowSummary[6] = string.Format("{0} {1}", GetOutput("ExpAbsOilBaseDensity").OutputUnit[StandardVolumePerTimeUnits.m3perhr], fin_unit);
            dataRowSummary[7] = GetOutput("ExpRelOilBaseDensity").OutputUnit[FactorUnits.PerCent] + " %";
            SummaryTable.Rows.Add(dataRowSummary);

            dataRowSummary = SummaryTable.NewRow();
            dataRowSummary[0] = "qsw";
            dataRowSummary[1] = "Standard volume flow rate (Water)";
            dataRowSummary[2] = string.Format("{0} {1}", GetOutput("StandardVolumeFlowRateWater").OutputUnit[StandardVolumePerTimeUnits.m3perhr], fin_unit);
            dataRowSummary[3] = string.Format("{0} {1}", GetOutput("StdAbsWaterBaseDensity").OutputUnit[StandardVolumePerTimeUnits.m3perhr], fin_unit);
            dataRowSummary[4] = "Normal";
            dataRowSummary[5] = kFactor.Value;
            dataRowSummary[6] = string.Format("{0} {1}", GetOutput("ExpAbsWaterBaseDensity").OutputUnit[StandardVolumePerTimeUnits.m3perhr], fin_unit);
            dataRowSummary[7] = GetOutput("ExpRelWaterBaseDensity").OutputUnit[FactorUnits.PerCent] + " %";
            SummaryTable.Rows.Add(dataRowSummary);

            // Replaces OutputTable as a whole.
            OutputTable = SummaryTable;
        }

        /// <summary>
        /// Returns the oil density at the given standard density, temperature and pressure from
        /// whichever sub-calculation the selected Calc option names. Each branch writes the
        /// matching options and inputs into its sub-calculation and reads back its Density output
        /// as a double. Fun_q always passes all three arguments, taken from Inp in kg/m³, K and Pa.
        /// A null argument falls back to this calculation's own input, except that the API2004
        /// branch returns 0.0 when no standard density is given. If the selected option matches no
        /// branch, the result stays 0.0.
        /// </summary>
        private double GetSubCalcOutputs(object oilStandardDensity = null, object temperature = null, object pressure = null)
        {
            // Only the API2004 test uses the selected option's Id; the other branches check their
            // own option's BoolValue, and the two styles agree when one option is selected.
            var api2004option = GetOptionGroup("Calc").Options.Where(o => o.BoolValue).FirstOrDefault();
            var publicOutput = 0.0;
            if (api2004option.Id == "API2004")
            {
                //ComGroup
                var comGroup = GetOptionGroup("ComGroup").Options.Where(o => o.BoolValue).FirstOrDefault();
                // Selects the option with the same id on c251, so the id lists of the two ComGroup
                // groups must match for this lookup to find it.
                c251.GetOptionGroup("ComGroup").GetOption(comGroup.Id).Value = true;
                //StdTemp
                var stdTemp = GetOptionGroup("StdTemp").Options.Where(o => o.BoolValue).FirstOrDefault();
                c251.GetOptionGroup("StdTemp").GetOption(stdTemp.Id).Value = true;

                // Called after the options are set and before any input value is written to the
                // sub-calculation.
                c251.AllInputsToSiUnit();

                // Without a standard density this branch writes no inputs, and the method returns
                // 0.0.
                if (oilStandardDensity != null)
                {
                    c251.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
                    // Each argument is unboxed from object, so callers must pass a boxed double; a
                    // boxed int or float would throw InvalidCastException.
                    c251.GetInput("Pressure").Value = pressure != null ? (double)pressure : GetInput("MeterPressure").InputUnit;
                    c251.GetInput("Temp").Value = temperature != null ? (double)temperature : GetInput("MeterTemperature").InputUnit;
                    c251.GetInput("StdDensity").Value = (double)oilStandardDensity;
                    c251.GetInput("Vapour").Value = GetInput("EquilibriumPressure").InputUnit;
                    c251.GetInput("Thermal").Value = GetInput("ThermalExpansionCoefficient").InputUnit;
                    publicOutput = (double)c251.GetOutput("Density").OutputUnit;
                }

            }
            else if (GetOptionGroup("Calc").GetOption("API1980").BoolValue)
            {

                // API1980 branch: c023 is told to solve for density with the density range set to
                // Auto, then gets the product group, standard temperature, precision and vapour
                // pressure switch from this calculation.
                c023.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c023.GetOptionGroup("Density Range").GetOption("Auto").Value = true;

                var ProductGroup = GetOptionGroup("ProductGroup").Options.Where(o => o.BoolValue).FirstOrDefault();
                // The product group id selected here must also exist in c023's ProductGroup group.
                c023.GetOptionGroup("ProductGroup").GetOption(ProductGroup.Id).Value = true;

                //StdTemp
                var stdTemp = GetOptionGroup("StdTemp").Options.Where(o => o.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("StdTemp").GetOption(stdTemp.Id).Value = true;

                //Precision
                var precision = GetOptionGroup("Precision").Options.Where(o => o.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("Precision").GetOption(precision.Id).Value = true;

                //Include Vapour pressure
                c023.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("IncludeVapourPressure").GetOption("Include").BoolValue;


                // Same position as in the other branches: after the options, before the inputs.
                c023.AllInputsToSiUnit();

                c023.GetInput("Pressure").Value = pressure != null ? (double)pressure : GetInput("MeterPressure").InputUnit;
                c023.GetInput("T").Value = temperature != null ? (double)temperature : GetInput("MeterTemperature").InputUnit;
                c023.GetInput("K0").Value = GetInput("K0").InputUnit;
                c023.GetInput("K1").Value = GetInput("K1").InputUnit;
                c023.GetInput("K2").Value = GetInput("K2").InputUnit;
                c023.GetInput("Standard Density").Value = (oilStandardDensity != null ? (double)oilStandardDensity : GetInput("Po_std").InputUnit);
                c023.GetInput("Equilibrium Pressure").Value = GetInput("EquilibriumPressure").InputUnit;
                publicOutput = (double)c023.GetOutput("Density").OutputUnit;

            }
            else if (GetOptionGroup("Calc").GetOption("Table24:1952").BoolValue)
            {

                // Table24:1952 branch: sets two options named Density on c303, in the Solve and
                // DenIn groups, and maps Full to Full and anything else to Rounding in the Rnd
                // group.
                c303.GetOptionGroup("Solve").GetOption("Density").Value = true;
                c303.GetOptionGroup("DenIn").GetOption("Density").Value = true;

                // Vapour pressure on c303 follows the IncludeVapourPressure switch, whether it is
                // true or false.
                c303.GetOptionGroup("VapPress").GetOption("Include").Value = GetOptionGroup("IncludeVapourPressure").GetOption("Include").BoolValue;

                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c303.GetOptionGroup("Rnd").GetOption("Full").Value = true;
                }
                else
                {
                    c303.GetOptionGroup("Rnd").GetOption("Rounding").Value = true;
                }


                c303.AllInputsToSiUnit();

                c303.GetInput("EqPress").Value = GetInput("EquilibriumPressure").InputUnit;
                c303.GetInput("Pressure").Value = pressure != null ? (double)pressure : GetInput("MeterPressure").InputUnit;
                c303.GetInput("Temp").Value = temperature != null ? (double)temperature : GetInput("MeterTemperature").InputUnit;
                c303.GetInput("StdDen").Value = oilStandardDensity != null ? (double)oilStandardDensity : GetInput("OilStandardDensity").InputUnit;
                publicOutput = (double)c303.GetOutput("Density").OutputUnit;


            }
            else if (GetOptionGroup("Calc").GetOption("Table54:1952").BoolValue)
            {

                // Table54:1952 branch: the density range is set to Auto, and the vapour pressure
                // switch and precision are copied from this calculation before the inputs are
                // written.
                c012.GetOptionGroup("Density Range").GetOption("Auto").Value = true;
                c012.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("IncludeVapourPressure").GetOption("Include").BoolValue;

                //Precision
                var precision = GetOptionGroup("Precision").Options.Where(o => o.BoolValue).FirstOrDefault();
                // Full or Rounding is passed by id to c012's Precision group.
                c012.GetOptionGroup("Precision").GetOption(precision.Id).Value = true;

                c012.AllInputsToSiUnit();
                c012.GetInput("Equilibrium Pressure").Value = GetInput("EquilibriumPressure").InputUnit;
                c012.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c012.GetInput("Standard Density").Value = oilStandardDensity != null ? (double)oilStandardDensity : GetInput("OilStandardDensity").InputUnit;
                c012.GetInput("Pressure").Value = pressure != null ? (double)pressure : GetInput("MeterPressure").InputUnit;
                c012.GetInput("T").Value = temperature != null ? (double)temperature : GetInput("MeterTemperature").InputUnit;

                publicOutput = (double)c012.GetOutput("Density").OutputUnit;

            }
            else if (GetOptionGroup("Calc").GetOption("IPTable54:1952").BoolValue)
            {
                // The IPTable54:1952 and IPPaper2 branches follow the same pattern; c022 also
                // takes the product group and the standard temperature.
                c019.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c019.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("IncludeVapourPressure").GetOption("Include").BoolValue;

                //Precision
                var precision = GetOptionGroup("Precision").Options.Where(o => o.BoolValue).FirstOrDefault();
                c019.GetOptionGroup("Precision").GetOption(precision.Id).Value = true;


                c019.AllInputsToSiUnit();

                c019.GetInput("Equilibrium Pressure").Value = GetInput("EquilibriumPressure").InputUnit;
                c019.GetInput("Standard Density").Value = oilStandardDensity != null ? (double)oilStandardDensity : GetInput("OilStandardDensity").InputUnit;
                c019.GetInput("Pressure").Value = pressure != null ? (double)pressure : GetInput("MeterPressure").InputUnit;
                c019.GetInput("T").Value = temperature != null ? (double)temperature : GetInput("MeterTemperature").InputUnit;

                publicOutput = (double)c019.GetOutput("Density").OutputUnit;

            }
            else if (GetOptionGroup("Calc").GetOption("IPPaper2").BoolValue)
            {

                c022.GetOptionGroup("Solve For").GetOption("Den").Value = true;
                c022.GetOptionGroup("Vapour Pressure").GetOption("Include").Value = GetOptionGroup("IncludeVapourPressure").GetOption("Include").BoolValue;

                // The product group id must also exist in c022's ProductGroup group.
                var ProductGroup = GetOptionGroup("ProductGroup").Options.Where(o => o.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("ProductGroup").GetOption(ProductGroup.Id).Value = true;

                var stdTemp = GetOptionGroup("StdTemp").Options.Where(o => o.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("StdTemp").GetOption(stdTemp.Id).Value = true;

                //Precision
                var precision = GetOptionGroup("Precision").Options.Where(o => o.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("Precision").GetOption(precision.Id).Value = true;


                c022.AllInputsToSiUnit();

                c022.GetInput("Equilibrium Pressure").Value = GetInput("EquilibriumPressure").InputUnit;
                c022.GetInput("Standard Density").Value = oilStandardDensity != null ? (double)oilStandardDensity : GetInput("OilStandardDensity").InputUnit;
                c022.GetInput("Pressure").Value = pressure != null ? (double)pressure : GetInput("MeterPressure").InputUnit;
                c022.GetInput("T").Value = temperature != null ? (double)temperature : GetInput("MeterTemperature").InputUnit;

                publicOutput = (double)c022.GetOutput("Density").OutputUnit;

            }
            else if (GetOptionGroup("Calc").GetOption("TP25").BoolValue)
            {
                // TP25 branch: Full precision maps to FullPrec and Rounding maps to FullRound on
                // c295.
                c295.GetOptionGroup("SolveFor").GetOption("Density").Value = true;
                var includeVapourPressure = GetOptionGroup("VapourPressure").Options.Where(o => o.BoolValue).FirstOrDefault();
                // The Include or Calculated id must also exist in c295's VapPress group.
                c295.GetOptionGroup("VapPress").GetOption(includeVapourPressure.Id).Value = true;

                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }


                c295.AllInputsToSiUnit();

                c295.GetInput("VapPress").Value = GetInput("EquilibriumPressure").InputUnit;
                c295.GetInput("DensityCon").Value = oilStandardDensity != null ? (double)oilStandardDensity : GetInput("OilStandardDensity").InputUnit;
                c295.GetInput("Temp").Value = temperature != null ? (double)temperature : GetInput("MeterTemperature").InputUnit;
                c295.GetInput("Pressure").Value = pressure != null ? (double)pressure : GetInput("MeterPressure").InputUnit;

                publicOutput = (double)c295.GetOutput("Density").OutputUnit;
            }
            else if (GetOptionGroup("Calc").GetOption("TP27").BoolValue)
            {
                // TP27 branch: mirrors TP25 on c296 and also passes the standard temperature id.
                c296.GetOptionGroup("SolveFor").GetOption("Density").Value = true;

                var includeVapourPressure = GetOptionGroup("VapourPressure").Options.Where(o => o.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("VapPress").GetOption(includeVapourPressure.Id).Value = true;

                var stdTemp = GetOptionGroup("StdTemp").Options.Where(o => o.BoolValue).FirstOrDefault();
                // The id 20 is accepted here; GetBaseTemperature gives 293.15 K for it under TP27.
                c296.GetOptionGroup("StdTemp").GetOption(stdTemp.Id).Value = true;


                if (GetOptionGroup("Precision").GetOption("Full").BoolValue)
                {
                    c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                }
                else
                {
                    c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;
                }

                c296.AllInputsToSiUnit();

                c296.GetInput("VapPress").Value = GetInput("EquilibriumPressure").InputUnit;
                c296.GetInput("DensityCon").Value = oilStandardDensity != null ? (double)oilStandardDensity : GetInput("OilStandardDensity").InputUnit;
                c296.GetInput("Temp").Value = temperature != null ? (double)temperature : GetInput("MeterTemperature").InputUnit;
                c296.GetInput("Pressure").Value = pressure != null ? (double)pressure : GetInput("MeterPressure").InputUnit;

                publicOutput = (double)c296.GetOutput("Density").OutputUnit;
            }

            // Zero when no branch ran, or when the API2004 branch was given no standard density.
            return publicOutput;
        }

        /// <summary>
        /// Computes sensitivities by central differences. For each input i, the step is h =
        /// m_unc[i] / PD_Div[i]; Fun_q is evaluated at Inp[i] − h and at Inp[i] + h with the other
        /// inputs at their base values, and each result's change is divided by 2h. The four
        /// returned arrays follow Fun_q's slots: net oil mass flow, net oil standard volume flow,
        /// water standard volume flow and water mass flow. Inp is changed in place during the loop.
        /// </summary>
        private double[][] Fun_sens_q(double[] Inp, double[] m_unc, double[] PD_Div, double[] add_in)
        {
            // n_var is 10 with the current Inp, and m_unc and PD_Div must have at least that many
            // elements.
            var n_var = Inp.Length;
            double[] P_pnew = new double[n_var];
            double[] P_np = new double[n_var];
            double[] P_new = new double[n_var];
            double[] q_range_2 = new double[n_var];
            double[] qo_p_2 = new double[n_var];
            double[] q_p = new double[n_var];
            double[] q_np = new double[n_var];

            for (int i = 0; i < n_var; i++)
            {

                // A zero divisor would make the step infinite or NaN.
                P_new[i] = m_unc[i] / PD_Div[i];

                P_pnew[i] = Inp[i] + P_new[i];
                P_np[i] = Inp[i] - P_new[i];
                // Lower point first: Inp[i] is overwritten with the value minus one step before
                // the first Fun_q call.
                Inp[i] = P_np[i];

                // qm_1 reads net oil mass flow [0][0], qw_p_in the oil standard volume [0][1],
                // qwa_p_in the water standard volume [1][1] and qo_p_in the water mass flow
                // [1][0].
                var outpsk3 = Fun_q(Inp, add_in);
                var qm_1 = outpsk3[0][0];
                var qw_p_in = outpsk3[0][1];
                var qwa_p_in = outpsk3[1][1];
                var qo_p_in = outpsk3[1][0];

                // Upper point: Inp[i] becomes the base value plus one step for the second
                // evaluation.
                Inp[i] = P_pnew[i];

                var outputsk_2 = Fun_q(Inp, add_in);
                var qm_2 = outputsk_2[0][0];
                var qw_np_in = outputsk_2[0][1];
                var qwa_np_in = outputsk_2[1][1];
                var qo_np_in = outputsk_2[1][0];

                // With zero uncertainty the step is zero, so all four sensitivities are set to 0
                // instead of dividing a zero difference by zero; both Fun_q calls have still run.
                if (m_unc[i] == 0)
                {
                    q_p[i] = 0;
                    q_np[i] = 0;
                    q_range_2[i] = 0;
                    qo_p_2[i] = 0;
                }
                else
                {

                    // With a 0.0075 kg/s step on the mass flow, the net oil mass flows at the two
                    // points differ by 0.015·mf_o, so q_p for that input comes out as mf_o.
                    q_p[i] = (qm_2 - qm_1) / (2 * P_new[i]);
                    q_np[i] = (qw_np_in - qw_p_in) / (2 * P_new[i]);
                    q_range_2[i] = (qwa_np_in - qwa_p_in) / (2 * P_new[i]);
                    qo_p_2[i] = (qo_np_in - qo_p_in) / (2 * P_new[i]);
                }
                // Steps Inp[i] back down from the upper point to roughly its base value, so later
                // passes see it there, apart from possible rounding in the last bits.
                Inp[i] = Inp[i] - P_new[i];
            }
            // The returned order matches what BlockCalculations reads: index 0 oil mass, 1 oil
            // volume, 2 water volume, 3 water mass.
            return new[] { q_p, q_np, q_range_2, qo_p_2 };
        }

        /// <summary>
        /// Splits the mixture into oil and water for one set of inputs x in Inp's order. The water
        /// density at meter conditions comes from CommonFunctions.Comp_wat, and the oil density
        /// from GetSubCalcOutputs times Cplmo·Ctlmo. The mass fractions follow from the measured
        /// mixture density, and each standard volume flow is the mass flow divided by its standard
        /// density. Returns a 2×4 array: row 0 oil, row 1 water.
        /// </summary>
        private double[][] Fun_q(double[] x, double[] add_in)
        {
            // The base temperature and the two water flags are read from the option groups on
            // every call.
            var baseTemperature = GetBaseTemperature();

            int p2 = GetOptionGroup("WaterDensity").Options.Where(o => o.BoolValue).FirstOrDefault().Id == "Wagenbreth" ? 0 : 1;
            int p3 = GetOptionGroup("WaterChoice").Options.Where(o => o.BoolValue).FirstOrDefault().Id == "AirFreeWater" ? 0 : 1;
            // Comp_wat receives pressure, temperature, base temperature, water standard density,
            // then x[9] (Ctlmw) before x[8] (Cplmw), then the two flags; only element 0 of its
            // result is used.
            var rho_water = CommonFunctions.Comp_wat(x[0], x[1], baseTemperature, x[5], x[9], x[8], p2, p3)[0];
            // The arguments are standard density x[4], temperature x[1] and pressure x[0], boxed
            // to match GetSubCalcOutputs' object parameters; with the default constants the factor
            // x[6]·x[7] is 1.
            var rho_air = GetSubCalcOutputs(x[4], x[1], x[0]) * (x[6] * x[7]);

            // Water mass fraction from the three densities. With illustrative meter densities of
            // 800 kg/m³ for oil and 1000 for water and a mixture density of 900, mf_w = (900 −
            // 800) / (1000 − 800) · 1000 / 900 ≈ 0.5556. Equal oil and water densities make the
            // denominator zero, giving an infinite or NaN result.
            var mf_w = (x[2] - rho_air) / (rho_water - rho_air) * (rho_water / x[2]);
            // Oil takes the remainder, 0.4444 in the example above.
            var mf_o = 1 - mf_w;

            // x[3] is the mixture mass flow in kg/s, so 13.889 kg/s gives about 6.173 kg/s of oil
            // and 7.716 kg/s of water.
            var q_o = x[3] * mf_o;
            var q_w = x[3] * mf_w;

            // With the default standard densities this gives 6.173 / 825 ≈ 0.007482 m³/s for oil
            // and 7.716 / 1028 ≈ 0.007506 m³/s for water.
            var q_o_vol = q_o / x[4];
            var q_w_vol = q_w / x[5];

            // Layout read by BlockCalculations and Fun_sens_q: [0][0] oil mass flow, [0][1] oil
            // standard volume flow, [0][2] oil mass fraction, [0][3] oil density at meter
            // conditions, and the same positions in row 1 for water.
            return new double[2][]
            {
                new[] {q_o, q_o_vol, mf_o, rho_air},
                new[] {q_w, q_w_vol, mf_w, rho_water}
            };

        }

        /// <summary>
        /// Returns the base temperature in kelvin: 288.15 for 15°C, 293.15 for the API2004, TP25 and
        /// TP27 20°C case, and otherwise 288.7055… for 60°F.
        /// </summary>
        private double GetBaseTemperature()
        {
            // The selected Calc and StdTemp options decide the value; if either group had no
            // selection, reading Id below would throw.
            var currentCalc = GetOptionGroup("Calc").Options.Where(o => o.BoolValue).FirstOrDefault();
            var selectedTempCase = GetOptionGroup("StdTemp").Options.Where(o => o.BoolValue).FirstOrDefault();
            // Table24:1952 and Table54:1952 give 288.15 K whatever StdTemp says; neither of them
            // activates the StdTemp group.
            if (selectedTempCase.Id == "15" || currentCalc.Id == "Table24:1952" || currentCalc.Id == "Table54:1952")
            {
                return 288.15;
            }

            // A 20°C selection under any other Calc option, such as API1980 or IPTable54:1952,
            // falls through to the 60°F value.
            if (selectedTempCase.Id == "20")
            {
                if (currentCalc.Id == "API2004" || currentCalc.Id == "TP25" || currentCalc.Id == "TP27")
                {
                    return 293.15;
                }
            }
            // Also reached when 60 is selected under any calculation other than the two tables.
            return 288.7055555555555;
        }

        //% Functions to calculate the Temperature and pressure correction on meter volume	
        private double Fun_UCpl_API(double Pm)
        {
            // Scales Pm by 10⁻⁵ and subtracts 1.01325; if Pm is in pascals the result is gauge
            // pressure in bar, so 2,101,325 Pa gives 20.0.
            var fun_Pmg = Pm * Math.Pow(10, (-5)) - 1.01325;
            double result;
            // Linear up to 49.02 and constant above it. Since 49.02 × 0.0016319869… + 0.02 = 0.1,
            // the two pieces meet at the threshold. A value of 20.0 gives about 0.0526, and
            // −1.01325 gives about 0.0183.
            if (fun_Pmg <= 49.02)
            {
                result = fun_Pmg * 0.0016319869441044472 + 0.02;
            }
            else
            {
                // Capped at 0.1 for anything above 49.02.
                result = 0.1;
            }
            return result;
        }
    }
}
