/*
 * Turns metered oil-water mixture measurements into net oil and water mass flow rates and standard
 * volume flow rates, and propagates their uncertainties. Every registered output and intermediate
 * calls BlockCalculations. That method evaluates NetOilOrWaterMassFlowRate once at base values,
 * then again with each of twelve parameters shifted down and up, and takes central differences as
 * sensitivity coefficients. Oil densities come from GetSubCalcOutputs, which drives the child
 * calculation chosen by the Calc option group; water density comes from B112. BlockCalculations
 * also leaves its arrays in dataForInputTable for UpdateInputTable's budget tables, and
 * UpdateOutputTable formats the four results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UnitConverter;
using CalcInput = Mitevik.Pelrevo.Calculation.Input;

namespace Mitevik.UncertaintyPlus.Library
{
    /// <summary>
    /// Block registered as BL-404. The Init overrides declare its options, inputs, constants,
    /// intermediates, outputs and activations, and every number it shows is produced by
    /// BlockCalculations on demand.
    /// </summary>
    public class BL404 : UncertaintyCalculation
    {
        /// <summary>
        /// Option ids of this block.
        /// </summary>
        private enum BoolOptions { Auto, Den, Density, Full, Include, Manual, Rounding, StdDen }

        public const string CalcTitle = "Net Oil Flow Rates";
        public const int CalcRevision = 1;
        public const string CalcLastModified = "05/02/2015";

        /// <summary>
        /// Kept as a field because the coverage factor is read on every calculation, passed to
        /// Fun_Comb_Unc, and printed in each row of the output table.
        /// </summary>
        private CalcInput kfactor;
        /// <summary>
        /// Null until BlockCalculations first runs. It then holds the ten arrays from the latest
        /// call: four result rows, the uncertainty vector, four sensitivity vectors and the full
        /// rate array. UpdateInputTable reads nothing else, so its tables reflect whichever
        /// evaluation ran last.
        /// </summary>
        double[][] dataForInputTable;
        /// <summary>
        /// One child calculation per density method, created once and reused on every
        /// GetSubCalcOutputs call. Options and inputs written into them stay set between calls, so
        /// each branch writes every option and input it relies on before reading results.
        /// </summary>
        readonly C012 c012 = new C012();
        readonly C019 c019 = new C019();
        readonly C022 c022 = new C022();
        readonly C023 c023 = new C023();
        readonly C251 c251 = new C251();
        readonly C295 c295 = new C295();
        readonly C296 c296 = new C296();
        readonly C303 c303 = new C303();

        /// <summary>
        /// Sets identity fields, hands the two table builders to the base class as delegates, then
        /// builds both tables once. UpdateInputTable returns early here unless BlockCalculations
        /// has already run, because dataForInputTable is still null.
        /// </summary>
        public BL404()
        {
            UncertaintyRef = "BL-404";
            Title = CalcTitle;
            Revision = CalcRevision;
            // Parsing with the en-GB culture reads the constant day-first, whatever culture the
            // machine runs under.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            UpdateInputTable();
            UpdateOutputTable();
        }

        /// <summary>
        /// Declares the option groups. Their group and option ids are the string keys that
        /// InitActivations, BlockCalculations and GetSubCalcOutputs look up. Several selected ids
        /// are also copied verbatim into a child calculation's group, so each child must declare an
        /// option with the same id.
        /// </summary>
        protected override void InitOptionGroups()
        {
            // The selected option picks the branch in GetSubCalcOutputs, which tests each of these
            // ids by name. If none of the tested ids is set, both returned densities stay 0.0.
            var calcOptGrp = AddOptionGroup(OptionGroupType.Radio, "Calc", "Reference", true);
            calcOptGrp.AddOption("API2004", true, true, "API MPMS Ch11.1 (2004)");
            calcOptGrp.AddOption("API1980", false, true, "API MPMS Ch11.1 (1980)");
            calcOptGrp.AddOption("Table24", false, true, "Table 24:1952/API MPMS Ch11.2.1");
            calcOptGrp.AddOption("Table54API", false, true, "Table 54:1952/API MPMS Ch11.2.1");
            calcOptGrp.AddOption("Table54IP", false, true, "Table 54:1952/IP Paper 2");
            calcOptGrp.AddOption("IP", false, true, "IP Paper 2");
            calcOptGrp.AddOption("TP25", false, true, "GPA TP-25");
            calcOptGrp.AddOption("TP27", false, true, "GPA TP-27");

            // Read only in the API2004 branch, where the selected id is set on c251's ComGroup.
            // User additionally activates the Thermal input.
            var commodityOptGrp = AddOptionGroup(OptionGroupType.Radio, "ComGroup", "Commodity Group");
            commodityOptGrp.AddOption("Crude", true, true, "Crude Oil");
            commodityOptGrp.AddOption("Fuel", false, true, "Fuel Oils");
            commodityOptGrp.AddOption("Jet", false, true, "Jet Fuels");
            commodityOptGrp.AddOption("Trans", false, true, "Transition Zone");
            commodityOptGrp.AddOption("Gas", false, true, "Gasolines");
            commodityOptGrp.AddOption("Lube", false, true, "Lubricating Oil");
            commodityOptGrp.AddOption("User", false, true, "User entered");

            // Read in the API1980 and IP branches and passed by id to c023 or c022. Other
            // activates K0 to K2, which those two branches always pass on anyway.
            var productOptGrp = AddOptionGroup(OptionGroupType.Radio, "ProductGroup", "Product Group");
            productOptGrp.AddOption("CrudeOil", true, true, "Crude Oil");
            productOptGrp.AddOption("GasolinesAndNapthenes", false, true, "Gasolines and Napthenes");
            productOptGrp.AddOption("JetsAndNapthenes", false, true, "Jets and Napthenes");
            productOptGrp.AddOption("JetFuelsKerosenesAndSolvents", false, true, "Jet Fuels, Kerosenes and Solvents");
            productOptGrp.AddOption("DieselAndHeatingOil", false, true, "Diesel and Heating Oil");
            productOptGrp.AddOption("LubricatingOil", false, true, "Lubricating Oil");
            productOptGrp.AddOption("Other", false, true);

            // StdTemp (15, 60) feeds c023 and c022, while StdTemp2 (15, 20, 60) feeds c251, c295
            // and c296. The selected id is copied into the child's StdTemp group unchanged.
            var tempOption = AddOptionGroup(OptionGroupType.Radio, "StdTemp", "Standard Temperature");
            tempOption.AddOption("15", true, true, "15°C");
            tempOption.AddOption("60", false, true, "60°F");

            var tempOption2 = AddOptionGroup(OptionGroupType.Radio, "StdTemp2", "Standard Temperature");
            tempOption2.AddOption("15", true, true, "15°C");
            tempOption2.AddOption("20", false, true, "20°C");
            tempOption2.AddOption("60", false, true, "60°F");

            // Boolean group whose single option's state is copied into the Include option of the
            // vapour pressure group in c023, c303, c012, c019 and c022.
            var vapPressureOpt = AddOptionGroup(OptionGroupType.Boolean, "VapPress", "Vapour Pressure");
            vapPressureOpt.AddOption("VapPress", false, true, "Include");

            // Used by TP25 and TP27, which set the chosen id, Include or Calculated, directly on
            // the child's VapPress group. Include also activates Pe.
            var vapPressureOpt2 = AddOptionGroup(OptionGroupType.Radio, "VapPress2", "Vapour Pressure");
            vapPressureOpt2.AddOption("Include", true, true, "User entered");
            vapPressureOpt2.AddOption("Calculated", false, true, "Calculated using TP-15");

            // c023, c012, c019 and c022 receive the selected id as is. c303 maps Full or Rounding
            // onto its Rnd group, and c295 and c296 map Full to FullPrec and anything else to
            // FullRound.
            var roundingOption = AddOptionGroup(OptionGroupType.Radio, "Precision");
            roundingOption.AddOption(BoolOptions.Full.ToString(), true, true);
            roundingOption.AddOption(BoolOptions.Rounding.ToString(), false, true);

            // Manual makes BlockCalculations take the oil correction uncertainties from U_Cplmo
            // and U_Ctlmo. API derives them from meter pressure and temperature through
            // Fun_UCpl_API and Fun_UCtl_API.
            var sensitivityOption = AddOptionGroup(OptionGroupType.Radio, "DRUnc", "Density Referral Uncertainty", true);
            sensitivityOption.AddOption("API", true, true, "API MPMS Ch11.1");
            sensitivityOption.AddOption(BoolOptions.Manual.ToString(), false, true);

            // PM sets htf to 1 in NetOilOrWaterMassFlowRate (WB leaves 0) and is the only option
            // that activates the WC group.
            var waterDenOption = AddOptionGroup(OptionGroupType.Radio, "WD", "Water Density", true);
            waterDenOption.AddOption("WB", true, true, "Wagenbreth & Blanke");
            waterDenOption.AddOption("PM", false, true, "Patterson & Morris");

            // AirSat sets waterChoice to 1 for B112.Comp_wat; AirFree leaves it at 0.
            var wcOption = AddOptionGroup(OptionGroupType.Radio, "WC", "Water Choice");
            wcOption.AddOption("AirFree", true, true, "Air Free Water");
            wcOption.AddOption("AirSat", false, true, "Air Saturated Water");
        }

        /// <summary>
        /// Registers inputs under two headings. Each name here is looked up by string in
        /// BlockCalculations, GetSubCalcOutputs or InitActivations, always through InputUnit. The
        /// budget tables label the pressure and temperature values taken from it as Pa and K.
        /// </summary>
        protected override void InitInputs()
        {
            // Coverage factor passed to Fun_Comb_Unc and shown in the output table. The per-input
            // divisors in BlockCalculations' coverageFactor and UpdateInputTable's k are separate
            // fixed values of 2.
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, active: true, unit: new UTScalar(),
                units: ScalarUnits.Scalar);
            // Inactive by default but read on every call. Every GetSubCalcOutputs branch writes it
            // into its child as equilibrium or vapour pressure.
            AddInput("Inputs", "Pe", "Equilibrium pressure", 1.01325, active: false, unit: new UTPressureU(),
                units: PressureUUnits.bar);
            // Enters parameterVector at index 7. It is the water standard density that converts
            // water mass flow into standard volume and is also passed to B112.Comp_wat; its
            // uncertainty sits at uVector index 7.
            AddInput("Inputs", "wStdDen", "Water standard density", 1040, active: true, unit: new UTStandardDensity(),
                units: StandardDensityUnits.Kgperm3);
            AddInput("Inputs", "U_wStdDen", "Uncertainty in water standard density", 1, active: true,
                unit: new UTStandardDensity(), units: StandardDensityUnits.Kgperm3);
            // Passed only to c251, in the API2004 path that solves from the densitometer density.
            // The User commodity option activates it.
            AddInput("Inputs", "Thermal", "Thermal expansion coefficient", 0.001669, active: false, unit: new UTPerTemperature(),
                units: PerTemperatureUnits.Kelvin);
            // K0 to K2 are written into c023 or c022 on every API1980 or IP call, whether or not
            // ProductGroup Other has activated them.
            AddInput("Inputs", "K0", 613.9723, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Inputs", "K1", 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            AddInput("Inputs", "K2", 0, active: false, unit: new UTScalar(), units: ScalarUnits.Scalar);
            // Read only when DRUnc Manual is set; otherwise BlockCalculations computes this
            // uncertainty from meter pressure.
            AddInput("Inputs", "U_Cplmo", "Uncertainty in oil pressure correction", 0.05, active: false, unit: new UTFactor(),
                units: FactorUnits.PerCent);
            AddInput("Inputs", "U_Ctlmo", "Uncertainty in oil temperature correction", 0.05, active: false, unit: new UTFactor(),
                units: FactorUnits.PerCent);

            // Measured quantities. Their order in parameterVector (Pd, Td, Pm, Tm, pd, qv, WCv)
            // fixes the index each has in NetOilOrWaterMassFlowRate, in the sensitivity vectors
            // and in the budget table rows.
            AddInput("Prerequisites", "Pd", "Densitometer pressure", 10, active: true, unit: new UTPressureU(),
                units: PressureUUnits.bar);
            AddInput("Prerequisites", "Td", "Densitometer temperature", 26, active: true, unit: new UTTemperature(),
                units: TemperatureUnits.Celcius);
            AddInput("Prerequisites", "Pm", "Meter pressure", 9, active: true, unit: new UTPressureU(),
                units: PressureUUnits.bar);
            AddInput("Prerequisites", "Tm", "Meter temperature", 25, active: true, unit: new UTTemperature(),
                units: TemperatureUnits.Celcius);
            AddInput("Prerequisites", "pd", "Measured mixture density", 856.3, active: true, unit: new UTDensity(),
                units: DensityUnits.Kgperm3);
            AddInput("Prerequisites", "qv", "Mixture volume flow rate", 276.2, active: true,
                unit: new UTVolumePerTime(), units: VolumePerTimeUnits.m3perhr);
            // Enters NetOilOrWaterMassFlowRate directly in (1 − water cut) and qv · water cut. Its
            // InputUnit value must therefore be a fraction of one for those formulas to split the
            // flow.
            AddInput("Prerequisites", "WCv", "Volume based water cut", 3.78, active: true, unit: new UTFactor(),
                units: FactorUnits.PerCent);
            // The U_ inputs form uVector in the same order as parameterVector.
            // CalculateSensitivity halves each one (coverageFactor 2) to get its step size, and a
            // zero entry yields a zero sensitivity.
            AddInput("Prerequisites", "U_Pd", "Uncertainty in densitometer pressure", 0.04215491249, active: true,
                unit: new UTPressureU(), units: PressureUUnits.bar);
            AddInput("Prerequisites", "U_Td", "Uncertainty in densitometer temperature", 0.358747822293042, active: true,
                unit: new UTTemperatureDifference(), units: TemperatureDifferenceUnits.Celcius);
            AddInput("Prerequisites", "U_Pm", "Uncertainty in meter pressure", 0.04215491249, active: true,
                unit: new UTPressureU(), units: PressureUUnits.bar);
            AddInput("Prerequisites", "U_Tm", "Uncertainty in meter temperature", 0.358747822293042, active: true,
                unit: new UTTemperatureDifference(), units: TemperatureDifferenceUnits.Celcius);
            AddInput("Prerequisites", "U_pd", "Uncertainty in measured mixture density", 0.63440574096, active: true,
                unit: new UTDensity(), units: DensityUnits.Kgperm3);
            AddInput("Prerequisites", "U_WC", "Uncertainty in water cut", 0.32925140634, active: true,
                unit: new UTFactor(), units: FactorUnits.PerCent);
            AddInput("Prerequisites", "U_qv", "Uncertainty in mixture volume flow rate", 0.45210314747, active: true,
                unit: new UTVolumePerTime(), units: VolumePerTimeUnits.m3perhr);
        }

        /// <summary>
        /// C1 and D1 are read in BlockCalculations, where they are placed into kindexAdd.
        /// </summary>
        protected override void InitConstants()
        {
            AddConstant("C1", () => 443, active: true, unit: new UTTemperature(),
                units: TemperatureUnits.Kelvin);
            AddConstant("D1", () => 543, active: true, unit: new UTTemperature(),
                units: TemperatureUnits.Kelvin);
        }

        /// <summary>
        /// Each intermediate reruns the whole BlockCalculations and takes element 9, the array
        /// NetOilOrWaterMassFlowRate returns, at indices 4 to 9. Reordering that return array would
        /// mislabel these values without any error.
        /// </summary>
        protected override void InitIntermediates()
        {
            // Index 4 is the mixture density at meter conditions after multiplication by the oil
            // pressure and temperature factors, which are 1.0 in the base run.
            AddIntermediate("Mixture density calculations", "MixDens", "Mixture density at meter",
                () => BlockCalculations()[9][4], true,
                new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Mixture density calculations", "Mixture standard density",
                () => BlockCalculations()[9][5], true,
                new UTDensity(), DensityUnits.Kgperm3);
            // Index 6, the volume correction factor that weights oil and water by their
            // meter-to-standard density ratios.
            AddIntermediate("Mixture density calculations", "VCF", () => BlockCalculations()[9][6], true,
                new UTScalar(), ScalarUnits.Scalar);
            AddIntermediate("Oil density calculations", "Oil density at meter",
                () => BlockCalculations()[9][7], true,
                new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Oil density calculations", "Oil standard density",
                () => BlockCalculations()[9][8], true,
                new UTDensity(), DensityUnits.Kgperm3);
            AddIntermediate("Oil density calculations", "Water density", () => BlockCalculations()[9][9], true,
                new UTDensity(), DensityUnits.Kgperm3);
        }

        /// <summary>
        /// Pairs each result with its three uncertainties. In row r of BlockCalculations, element 3
        /// is the value, 2 the standard absolute, 0 the expanded absolute and 1 the expanded
        /// relative uncertainty, as returned by Fun_Comb_Unc.
        /// </summary>
        protected override void InitOutputs()
        {
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "MassNetOilFlowRate", "Mass",
                    () => BlockCalculations()[0][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassNetOilStdAbsUnc", "Standard absolute uncertainty",
                    () => BlockCalculations()[0][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassNetOilExpAbsUnc", "Mass",
                    () => BlockCalculations()[0][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassNetOilExpRelUnc", "Mass",
                    () => BlockCalculations()[0][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Row 1 is the water mass flow rate, from rate index 1 and the water mass
            // sensitivities.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "MassWaterFlowRate", "Mass",
                    () => BlockCalculations()[1][3], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "MassWaterStdAbsUnc", "Standard absolute uncertainty",
                    () => BlockCalculations()[1][2], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "MassWaterExpAbsUnc", "Mass",
                    () => BlockCalculations()[1][0], true, new UTMassPerTime(), MassPerTimeUnits.KgPers),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "MassWaterExpRelUnc", "Mass",
                    () => BlockCalculations()[1][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            // Row 2 is the water standard volume rate and row 3 the net oil one. This is the
            // reverse of the order of sensitivity arrays 7 (oil) and 8 (water) in
            // BlockCalculations' return.
            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "StdWaterFlowRate", "Standard volume",
                    () => BlockCalculations()[2][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdWaterStdAbsUnc", "Standard absolute uncertainty",
                    () => BlockCalculations()[2][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdWaterExpAbsUnc", "Standard volume",
                    () => BlockCalculations()[2][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdWaterExpRelUnc", "Standard volume",
                    () => BlockCalculations()[2][1], true, new UTFactor(), FactorUnits.PerCent)
            });

            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties()
            {
                Value = AddOutput("Outputs", "StdNetOilFlowRate", "Standard volume",
                    () => BlockCalculations()[3][3], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdNetOilStdAbsUnc", "Standard absolute uncertainty",
                    () => BlockCalculations()[3][2], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "StdNetOilExpAbsUnc", "Standard volume",
                    () => BlockCalculations()[3][0], true, new UTStandardVolumePerTime(), StandardVolumePerTimeUnits.m3perhr),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "StdNetOilExpRelUnc", "Standard volume",
                    () => BlockCalculations()[3][1], true, new UTFactor(), FactorUnits.PerCent)
            });

        }

        /// <summary>
        /// Links each Calc method to the option groups and inputs it uses. It also adds per-option
        /// links for water density, vapour pressure, user commodity, the Other product group and
        /// manual uncertainty. Every id must match those declared in InitOptionGroups and
        /// InitInputs.
        /// </summary>
        protected override void InitActivations()
        {
            var calcOption1 = GetOptionGroup("Calc").GetOption("API2004");

            calcOption1.Activates(GetOptionGroup("ComGroup"));
            calcOption1.Activates(GetOptionGroup("StdTemp2"));
            // API2004 activates Pe directly. The table and IP methods expose it only through the
            // VapPress option, and TP25 and TP27 only through VapPress2 Include.
            calcOption1.Activates(GetInput("Pe"));

            var calcOption2 = GetOptionGroup("Calc").GetOption("API1980");

            calcOption2.Activates(GetOptionGroup("ProductGroup"));
            calcOption2.Activates(GetOptionGroup("StdTemp"));
            calcOption2.Activates(GetOptionGroup("VapPress"));
            calcOption2.Activates(GetOptionGroup("Precision"));

            var calcOption3 = GetOptionGroup("Calc").GetOption("Table24");

            calcOption3.Activates(GetOptionGroup("VapPress"));
            calcOption3.Activates(GetOptionGroup("Precision"));

            var calcOption4 = GetOptionGroup("Calc").GetOption("Table54API");

            calcOption4.Activates(GetOptionGroup("VapPress"));
            calcOption4.Activates(GetOptionGroup("Precision"));

            var calcOption5 = GetOptionGroup("Calc").GetOption("Table54IP");

            calcOption5.Activates(GetOptionGroup("VapPress"));
            calcOption5.Activates(GetOptionGroup("Precision"));

            var calcOption6 = GetOptionGroup("Calc").GetOption("IP");

            calcOption6.Activates(GetOptionGroup("ProductGroup"));
            calcOption6.Activates(GetOptionGroup("StdTemp"));
            calcOption6.Activates(GetOptionGroup("VapPress"));
            calcOption6.Activates(GetOptionGroup("Precision"));

            var calcOption7 = GetOptionGroup("Calc").GetOption("TP25");

            calcOption7.Activates(GetOptionGroup("StdTemp2"));
            calcOption7.Activates(GetOptionGroup("VapPress2"));
            calcOption7.Activates(GetOptionGroup("Precision"));

            var calcOption8 = GetOptionGroup("Calc").GetOption("TP27");

            calcOption8.Activates(GetOptionGroup("StdTemp2"));
            calcOption8.Activates(GetOptionGroup("VapPress2"));
            calcOption8.Activates(GetOptionGroup("Precision"));

            // WC is activated only by the PM water density option.
            var waterDenOption = GetOptionGroup("WD").GetOption("PM");

            waterDenOption.Activates(GetOptionGroup("WC"));

            var vpOption = GetOptionGroup("VapPress").GetOption("VapPress");

            vpOption.Activates(GetInput("Pe"));

            var vpOption2 = GetOptionGroup("VapPress2").GetOption("Include");

            vpOption2.Activates(GetInput("Pe"));

            var commodityGroupOption = GetOptionGroup("ComGroup").GetOption("User");

            commodityGroupOption.Activates(GetInput("Thermal"));


            var productGroupOption = GetOptionGroup("ProductGroup").GetOption("Other");

            productGroupOption.Activates(GetInput("K0"));
            productGroupOption.Activates(GetInput("K1"));
            productGroupOption.Activates(GetInput("K2"));

            // Manual uncertainty exposes U_Cplmo and U_Ctlmo, the only case in which
            // BlockCalculations reads them.
            var durOption = GetOptionGroup("DRUnc").GetOption("Manual");

            durOption.Activates(GetInput("U_Cplmo"));
            durOption.Activates(GetInput("U_Ctlmo"));
        }

        /// <summary>
        /// Builds four uncertainty budget tables, one per result, from dataForInputTable. Index 4
        /// (uVector) supplies the expanded uncertainties shared by every table, and indices 5 to 8
        /// supply each table's sensitivity coefficients. Each table holds twelve rows in
        /// parameterVector order, a blank row and a root-sum-square row.
        /// </summary>
        private void UpdateInputTable()
        {
            var inputTable = CommonFunctions.CreateInputTableAndColumns();
            var inputTable2 = CommonFunctions.CreateInputTableAndColumns();
            var inputTable3 = CommonFunctions.CreateInputTableAndColumns();
            var inputTable4 = CommonFunctions.CreateInputTableAndColumns();

            // Until BlockCalculations has run there is nothing to show. The method returns,
            // InputTables keeps whatever it held, and the four tables created above are dropped.
            if (dataForInputTable == null) return;

            var uncertaintyResults = dataForInputTable;

            // Fixed divisor that turns each expanded uncertainty into a standard one in columns 5
            // and 7. It matches the coverageFactor entries in BlockCalculations, not the user's
            // kfactor.
            const int k = 2;

            var inputTableCalculations = uncertaintyResults;

            var uDensity = $" {EnumHelper.GetDescription(DensityUnits.Kgperm3)}";
            // Labels only; no value is converted, so each row shows the number exactly as stored
            // in uVector.
            var uFlowRate = $" {EnumHelper.GetDescription(VolumePerTimeUnits.m3pers)}";
            var uStdDensity = $" {EnumHelper.GetDescription(StandardDensityUnits.Kgperm3)}";

            // Accumulates the squared contributions (u_i / k · c_i)² and is reset before each
            // table; its square root is that table's combined standard uncertainty. Contributions
            // of 3 and 4 give √(9 + 16) = 5.
            var totalSensitivity = 0.0;

            // First Block Calculations
            var tCalc = inputTableCalculations[4];
            // tCalc (uVector) is shared by all four tables, and bCalc is switched to the next
            // sensitivity vector before each block. Columns: 0 symbol, 1 quantity, 2 expanded
            // value, 3 distribution, 4 divisor, 5 standard value, 6 sensitivity, 7 contribution.
            var bCalc = inputTableCalculations[5];

            var row1 = inputTable.NewRow();
            row1[0] = "U(Pd)";
            row1[1] = "Pressure";
            row1[2] = $"{tCalc[0]} Pa";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[0] / k} Pa";
            row1[6] = bCalc[0];
            // Contribution is standard uncertainty times sensitivity: an expanded 4000 with k 2
            // and sensitivity 0.001 gives 2000 · 0.001 = 2.
            row1[7] = tCalc[0] / k * bCalc[0];
            inputTable.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[0] / k * bCalc[0], 2);

            row1 = inputTable.NewRow();
            row1[0] = "U(Td)";
            row1[1] = "Temperature";
            // Temperature uncertainties are differences, so the K label matches the
            // Celsius-difference input units.
            row1[2] = $"{tCalc[1]} K";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[1] / k} K";
            row1[6] = bCalc[1];
            row1[7] = tCalc[1] / k * bCalc[1];
            inputTable.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[1] / k * bCalc[1], 2);

            row1 = inputTable.NewRow();
            row1[0] = "U(Pm)";
            row1[1] = "Pressure";
            row1[2] = $"{tCalc[2]} Pa";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[2] / k} Pa";
            row1[6] = bCalc[2];
            row1[7] = tCalc[2] / k * bCalc[2];
            inputTable.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[2] / k * bCalc[2], 2);

            row1 = inputTable.NewRow();
            row1[0] = "U(Tm)";
            row1[1] = "Temperature";
            row1[2] = $"{tCalc[3]} K";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[3] / k} K";
            row1[6] = bCalc[3];
            row1[7] = tCalc[3] / k * bCalc[3];
            inputTable.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[3] / k * bCalc[3], 2);

            row1 = inputTable.NewRow();
            row1[0] = "U(pd)";
            row1[1] = "Mixture density";
            row1[2] = $"{tCalc[4]}{uDensity}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[4] / k}{uDensity}";
            row1[6] = bCalc[4];
            row1[7] = tCalc[4] / k * bCalc[4];
            inputTable.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[4] / k * bCalc[4], 2);

            row1 = inputTable.NewRow();
            row1[0] = "U(Qv)";
            row1[1] = "Volume flow rate";
            row1[2] = $"{tCalc[5]}{uFlowRate}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[5] / k}{uFlowRate}";
            row1[6] = bCalc[5];
            row1[7] = tCalc[5] / k * bCalc[5];
            inputTable.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[5] / k * bCalc[5], 2);

            row1 = inputTable.NewRow();
            row1[0] = "U(WC)";
            row1[1] = "Water cut";
            // The water cut row and the four correction-factor rows carry no unit label, so
            // columns 2 and 5 hold raw doubles rather than strings.
            row1[2] = tCalc[6];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[6] / k;
            row1[6] = bCalc[6];
            row1[7] = tCalc[6] / k * bCalc[6];
            inputTable.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[6] / k * bCalc[6], 2);

            row1 = inputTable.NewRow();
            row1[0] = "U(pwStd)";
            row1[1] = "Water standard density";
            row1[2] = $"{tCalc[7]}{uStdDensity}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[7] / k}{uStdDensity}";
            row1[6] = bCalc[7];
            row1[7] = tCalc[7] / k * bCalc[7];
            inputTable.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[7] / k * bCalc[7], 2);

            row1 = inputTable.NewRow();
            // The last four rows are the correction factors held at 1.0 in parameterVector. Their
            // uncertainties come from DRUnc (Cplmo, Ctlmo) or are fixed at 0.0005 (Cplmw, Ctlmw).
            row1[0] = "U(Cplmo)";
            row1[1] = "Cplmo";
            row1[2] = tCalc[8];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[8] / k;
            row1[6] = bCalc[8];
            row1[7] = tCalc[8] / k * bCalc[8];
            inputTable.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[8] / k * bCalc[8], 2);

            row1 = inputTable.NewRow();
            row1[0] = "U(Ctlmo)";
            row1[1] = "Ctlmo";
            row1[2] = tCalc[9];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[9] / k;
            row1[6] = bCalc[9];
            row1[7] = tCalc[9] / k * bCalc[9];
            inputTable.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[9] / k * bCalc[9], 2);

            row1 = inputTable.NewRow();
            row1[0] = "U(Cplmw)";
            row1[1] = "Cplmw";
            row1[2] = tCalc[10];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[10] / k;
            row1[6] = bCalc[10];
            row1[7] = tCalc[10] / k * bCalc[10];
            inputTable.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[10] / k * bCalc[10], 2);

            row1 = inputTable.NewRow();
            row1[0] = "U(Ctlmw)";
            row1[1] = "Ctlmw";
            row1[2] = tCalc[11];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[11] / k;
            row1[6] = bCalc[11];
            row1[7] = tCalc[11] / k * bCalc[11];
            inputTable.Rows.Add(row1);
            totalSensitivity += Math.Pow(tCalc[11] / k * bCalc[11], 2);

            row1 = inputTable.NewRow(); // Empty Row
            inputTable.Rows.Add(row1);

            row1 = inputTable.NewRow(); // Sum
            // Column 6 carries the formula text and column 7 the combined standard uncertainty,
            // with no coverage factor applied.
            row1[6] = "√Σ(ci·ui)²";
            row1[7] = Math.Sqrt(totalSensitivity);
            inputTable.Rows.Add(row1);


            // Second Block Calculations
            totalSensitivity = 0;
            // Table 2 reuses the same uncertainties with the water mass flow sensitivities (index
            // 6); its rows are built the same way as table 1.
            bCalc = inputTableCalculations[6];

            row1 = inputTable2.NewRow();
            row1[0] = "U(Pd)";
            row1[1] = "Pressure";
            row1[2] = $"{tCalc[0]} Pa";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[0] / k} Pa";
            row1[6] = bCalc[0];
            row1[7] = tCalc[0] / k * bCalc[0];
            inputTable2.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[0] / k * bCalc[0], 2);

            row1 = inputTable2.NewRow();
            row1[0] = "U(Td)";
            row1[1] = "Temperature";
            row1[2] = $"{tCalc[1]} K";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[1] / k} K";
            row1[6] = bCalc[1];
            row1[7] = tCalc[1] / k * bCalc[1];
            inputTable2.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[1] / k * bCalc[1], 2);

            row1 = inputTable2.NewRow();
            row1[0] = "U(Pm)";
            row1[1] = "Pressure";
            row1[2] = $"{tCalc[2]} Pa";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[2] / k} Pa";
            row1[6] = bCalc[2];
            row1[7] = tCalc[2] / k * bCalc[2];
            inputTable2.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[2] / k * bCalc[2], 2);

            row1 = inputTable2.NewRow();
            row1[0] = "U(Tm)";
            row1[1] = "Temperature";
            row1[2] = $"{tCalc[3]} K";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[3] / k} K";
            row1[6] = bCalc[3];
            row1[7] = tCalc[3] / k * bCalc[3];
            inputTable2.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[3] / k * bCalc[3], 2);

            row1 = inputTable2.NewRow();
            row1[0] = "U(pd)";
            row1[1] = "Mixture density";
            row1[2] = $"{tCalc[4]}{uDensity}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[4] / k}{uDensity}";
            row1[6] = bCalc[4];
            row1[7] = tCalc[4] / k * bCalc[4];
            inputTable2.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[4] / k * bCalc[4], 2);

            row1 = inputTable2.NewRow();
            row1[0] = "U(Qv)";
            row1[1] = "Volume flow rate";
            row1[2] = $"{tCalc[5]}{uFlowRate}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[5] / k}{uFlowRate}";
            row1[6] = bCalc[5];
            row1[7] = tCalc[5] / k * bCalc[5];
            inputTable2.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[5] / k * bCalc[5], 2);

            row1 = inputTable2.NewRow();
            row1[0] = "U(WC)";
            row1[1] = "Water cut";
            row1[2] = tCalc[6];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[6] / k;
            row1[6] = bCalc[6];
            row1[7] = tCalc[6] / k * bCalc[6];
            inputTable2.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[6] / k * bCalc[6], 2);

            row1 = inputTable2.NewRow();
            row1[0] = "U(pwStd)";
            row1[1] = "Water standard density";
            row1[2] = $"{tCalc[7]}{uStdDensity}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[7] / k}{uStdDensity}";
            row1[6] = bCalc[7];
            row1[7] = tCalc[7] / k * bCalc[7];
            inputTable2.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[7] / k * bCalc[7], 2);

            row1 = inputTable2.NewRow();
            row1[0] = "U(Cplmo)";
            row1[1] = "Cplmo";
            row1[2] = tCalc[8];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[8] / k;
            row1[6] = bCalc[8];
            row1[7] = tCalc[8] / k * bCalc[8];
            inputTable2.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[8] / k * bCalc[8], 2);

            row1 = inputTable2.NewRow();
            row1[0] = "U(Ctlmo)";
            row1[1] = "Ctlmo";
            row1[2] = tCalc[9];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[9] / k;
            row1[6] = bCalc[9];
            row1[7] = tCalc[9] / k * bCalc[9];
            inputTable2.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[9] / k * bCalc[9], 2);

            row1 = inputTable2.NewRow();
            row1[0] = "U(Cplmw)";
            row1[1] = "Cplmw";
            row1[2] = tCalc[10];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[10] / k;
            row1[6] = bCalc[10];
            row1[7] = tCalc[10] / k * bCalc[10];
            inputTable2.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[10] / k * bCalc[10], 2);

            row1 = inputTable2.NewRow();
            row1[0] = "U(Ctlmw)";
            row1[1] = "Ctlmw";
            row1[2] = tCalc[11];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[11] / k;
            row1[6] = bCalc[11];
            row1[7] = tCalc[11] / k * bCalc[11];
            inputTable2.Rows.Add(row1);
            totalSensitivity += Math.Pow(tCalc[11] / k * bCalc[11], 2);

            row1 = inputTable2.NewRow(); // Empty Row
            inputTable2.Rows.Add(row1);

            row1 = inputTable2.NewRow(); // Sum
            row1[6] = "√Σ(ci·ui)²";
            row1[7] = Math.Sqrt(totalSensitivity);
            inputTable2.Rows.Add(row1);


            // Third Block Calculations
            totalSensitivity = 0;
            // Index 7 holds the net oil standard volume sensitivities, matching this table's Net
            // Oil caption.
            bCalc = inputTableCalculations[7];

            row1 = inputTable3.NewRow();
            row1[0] = "U(Pd)";
            row1[1] = "Pressure";
            row1[2] = $"{tCalc[0]} Pa";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[0] / k} Pa";
            row1[6] = bCalc[0];
            row1[7] = tCalc[0] / k * bCalc[0];
            inputTable3.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[0] / k * bCalc[0], 2);

            row1 = inputTable3.NewRow();
            row1[0] = "U(Td)";
            row1[1] = "Temperature";
            row1[2] = $"{tCalc[1]} K";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[1] / k} K";
            row1[6] = bCalc[1];
            row1[7] = tCalc[1] / k * bCalc[1];
            inputTable3.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[1] / k * bCalc[1], 2);

            row1 = inputTable3.NewRow();
            row1[0] = "U(Pm)";
            row1[1] = "Pressure";
            row1[2] = $"{tCalc[2]} Pa";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[2] / k} Pa";
            row1[6] = bCalc[2];
            row1[7] = tCalc[2] / k * bCalc[2];
            inputTable3.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[2] / k * bCalc[2], 2);

            row1 = inputTable3.NewRow();
            row1[0] = "U(Tm)";
            row1[1] = "Temperature";
            row1[2] = $"{tCalc[3]} K";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[3] / k} K";
            row1[6] = bCalc[3];
            row1[7] = tCalc[3] / k * bCalc[3];
            inputTable3.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[3] / k * bCalc[3], 2);

            row1 = inputTable3.NewRow();
            row1[0] = "U(pd)";
            row1[1] = "Mixture density";
            row1[2] = $"{tCalc[4]}{uDensity}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[4] / k}{uDensity}";
            row1[6] = bCalc[4];
            row1[7] = tCalc[4] / k * bCalc[4];
            inputTable3.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[4] / k * bCalc[4], 2);

            row1 = inputTable3.NewRow();
            row1[0] = "U(Qv)";
            row1[1] = "Volume flow rate";
            row1[2] = $"{tCalc[5]}{uFlowRate}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[5] / k}{uFlowRate}";
            row1[6] = bCalc[5];
            row1[7] = tCalc[5] / k * bCalc[5];
            inputTable3.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[5] / k * bCalc[5], 2);

            row1 = inputTable3.NewRow();
            row1[0] = "U(WC)";
            row1[1] = "Water cut";
            row1[2] = tCalc[6];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[6] / k;
            row1[6] = bCalc[6];
            row1[7] = tCalc[6] / k * bCalc[6];
            inputTable3.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[6] / k * bCalc[6], 2);

            row1 = inputTable3.NewRow();
            row1[0] = "U(pwStd)";
            row1[1] = "Water standard density";
            row1[2] = $"{tCalc[7]}{uStdDensity}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[7] / k}{uStdDensity}";
            row1[6] = bCalc[7];
            row1[7] = tCalc[7] / k * bCalc[7];
            inputTable3.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[7] / k * bCalc[7], 2);

            row1 = inputTable3.NewRow();
            row1[0] = "U(Cplmo)";
            row1[1] = "Cplmo";
            row1[2] = tCalc[8];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[8] / k;
            row1[6] = bCalc[8];
            row1[7] = tCalc[8] / k * bCalc[8];
            inputTable3.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[8] / k * bCalc[8], 2);

            row1 = inputTable3.NewRow();
            row1[0] = "U(Ctlmo)";
            row1[1] = "Ctlmo";
            row1[2] = tCalc[9];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[9] / k;
            row1[6] = bCalc[9];
            row1[7] = tCalc[9] / k * bCalc[9];
            inputTable3.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[9] / k * bCalc[9], 2);

            row1 = inputTable3.NewRow();
            row1[0] = "U(Cplmw)";
            row1[1] = "Cplmw";
            row1[2] = tCalc[10];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[10] / k;
            row1[6] = bCalc[10];
            row1[7] = tCalc[10] / k * bCalc[10];
            inputTable3.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[10] / k * bCalc[10], 2);

            row1 = inputTable3.NewRow();
            row1[0] = "U(Ctlmw)";
            row1[1] = "Ctlmw";
            row1[2] = tCalc[11];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[11] / k;
            row1[6] = bCalc[11];
            row1[7] = tCalc[11] / k * bCalc[11];
            inputTable3.Rows.Add(row1);
            totalSensitivity += Math.Pow(tCalc[11] / k * bCalc[11], 2);

            row1 = inputTable3.NewRow(); // Empty Row
            inputTable3.Rows.Add(row1);

            row1 = inputTable3.NewRow(); // Sum
            row1[6] = "√Σ(ci·ui)²";
            row1[7] = Math.Sqrt(totalSensitivity);
            inputTable3.Rows.Add(row1);



            // Fourth Block Calculations
            totalSensitivity = 0;
            // Index 8 holds the water standard volume sensitivities for the fourth table.
            bCalc = inputTableCalculations[8];

            row1 = inputTable4.NewRow();
            row1[0] = "U(Pd)";
            row1[1] = "Pressure";
            row1[2] = $"{tCalc[0]} Pa";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[0] / k} Pa";
            row1[6] = bCalc[0];
            row1[7] = tCalc[0] / k * bCalc[0];
            inputTable4.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[0] / k * bCalc[0], 2);

            row1 = inputTable4.NewRow();
            row1[0] = "U(Td)";
            row1[1] = "Temperature";
            row1[2] = $"{tCalc[1]} K";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[1] / k} K";
            row1[6] = bCalc[1];
            row1[7] = tCalc[1] / k * bCalc[1];
            inputTable4.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[1] / k * bCalc[1], 2);

            row1 = inputTable4.NewRow();
            row1[0] = "U(Pm)";
            row1[1] = "Pressure";
            row1[2] = $"{tCalc[2]} Pa";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[2] / k} Pa";
            row1[6] = bCalc[2];
            row1[7] = tCalc[2] / k * bCalc[2];
            inputTable4.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[2] / k * bCalc[2], 2);

            row1 = inputTable4.NewRow();
            row1[0] = "U(Tm)";
            row1[1] = "Temperature";
            row1[2] = $"{tCalc[3]} K";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[3] / k} K";
            row1[6] = bCalc[3];
            row1[7] = tCalc[3] / k * bCalc[3];
            inputTable4.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[3] / k * bCalc[3], 2);

            row1 = inputTable4.NewRow();
            row1[0] = "U(pd)";
            row1[1] = "Mixture density";
            row1[2] = $"{tCalc[4]}{uDensity}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[4] / k}{uDensity}";
            row1[6] = bCalc[4];
            row1[7] = tCalc[4] / k * bCalc[4];
            inputTable4.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[4] / k * bCalc[4], 2);

            row1 = inputTable4.NewRow();
            row1[0] = "U(Qv)";
            row1[1] = "Volume flow rate";
            row1[2] = $"{tCalc[5]}{uFlowRate}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[5] / k}{uFlowRate}";
            row1[6] = bCalc[5];
            row1[7] = tCalc[5] / k * bCalc[5];
            inputTable4.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[5] / k * bCalc[5], 2);

            row1 = inputTable4.NewRow();
            row1[0] = "U(WC)";
            row1[1] = "Water cut";
            row1[2] = tCalc[6];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[6] / k;
            row1[6] = bCalc[6];
            row1[7] = tCalc[6] / k * bCalc[6];
            inputTable4.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[6] / k * bCalc[6], 2);

            row1 = inputTable4.NewRow();
            row1[0] = "U(pwStd)";
            row1[1] = "Water standard density";
            row1[2] = $"{tCalc[7]}{uStdDensity}";
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = $"{tCalc[7] / k}{uStdDensity}";
            row1[6] = bCalc[7];
            row1[7] = tCalc[7] / k * bCalc[7];
            inputTable4.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[7] / k * bCalc[7], 2);

            row1 = inputTable4.NewRow();
            row1[0] = "U(Cplmo)";
            row1[1] = "Cplmo";
            row1[2] = tCalc[8];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[8] / k;
            row1[6] = bCalc[8];
            row1[7] = tCalc[8] / k * bCalc[8];
            inputTable4.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[8] / k * bCalc[8], 2);

            row1 = inputTable4.NewRow();
            row1[0] = "U(Ctlmo)";
            row1[1] = "Ctlmo";
            row1[2] = tCalc[9];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[9] / k;
            row1[6] = bCalc[9];
            row1[7] = tCalc[9] / k * bCalc[9];
            inputTable4.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[9] / k * bCalc[9], 2);

            row1 = inputTable4.NewRow();
            row1[0] = "U(Cplmw)";
            row1[1] = "Cplmw";
            row1[2] = tCalc[10];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[10] / k;
            row1[6] = bCalc[10];
            row1[7] = tCalc[10] / k * bCalc[10];
            inputTable4.Rows.Add(row1);

            totalSensitivity += Math.Pow(tCalc[10] / k * bCalc[10], 2);

            row1 = inputTable4.NewRow();
            row1[0] = "U(Ctlmw)";
            row1[1] = "Ctlmw";
            row1[2] = tCalc[11];
            row1[3] = "Normal";
            row1[4] = k;
            row1[5] = tCalc[11] / k;
            row1[6] = bCalc[11];
            row1[7] = tCalc[11] / k * bCalc[11];
            inputTable4.Rows.Add(row1);
            totalSensitivity += Math.Pow(tCalc[11] / k * bCalc[11], 2);

            row1 = inputTable4.NewRow(); // Empty Row
            inputTable4.Rows.Add(row1);

            row1 = inputTable4.NewRow(); // Sum
            row1[6] = "√Σ(ci·ui)²";
            row1[7] = Math.Sqrt(totalSensitivity);
            inputTable4.Rows.Add(row1);


            // Assigned only after all four tables are filled. The captions follow the same order
            // as bCalc indices 5 to 8.
            InputTables = new List<UncertaintyTable>
            {
                new UncertaintyTable {Name = "Mass flow rate (Net Oil)", Table = inputTable},
                new UncertaintyTable {Name = "Mass flow rate (Water)", Table = inputTable2},
                new UncertaintyTable {Name = "Standard volume flow rate (Net Oil)", Table = inputTable3},
                new UncertaintyTable {Name = "Standard volume flow rate (Water)", Table = inputTable4}
            };
        }

        /// <summary>
        /// Formats one row per result from the registered outputs. Mass rates are shown in KgPerhr
        /// and standard volume rates in m3perhr through each output's OutputUnit indexer, with
        /// relative uncertainties in percent.
        /// </summary>
        private void UpdateOutputTable()
        {
            var outputTable = CommonFunctions.CreateOutputTableAndColumns();
            // This label is reassigned further down so the standard-volume rows carry their own
            // unit.
            var massPerTime = EnumHelper.GetDescription(MassPerTimeUnits.KgPerhr);

            var outputRow = outputTable.NewRow();
            outputRow[0] = "qmo";
            outputRow[1] = "Mass flow rate (Net Oil)";
            // The output is registered with KgPers but read here through the KgPerhr indexer, and
            // labelled with that unit's description.
            outputRow[2] = $"{GetOutput("MassNetOilFlowRate").OutputUnit[MassPerTimeUnits.KgPerhr]} {massPerTime}";
            outputRow[3] = $"{GetOutput("MassNetOilStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr]} {massPerTime}";
            outputRow[4] = "Normal"; // Hard-coded value!
            // Shows the user's kfactor, the value Fun_Comb_Unc used to expand the uncertainties in
            // this row.
            outputRow[5] = (double)kfactor.InputUnit;
            outputRow[6] = $"{GetOutput("MassNetOilExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr]} {massPerTime}";
            outputRow[7] = $"{GetOutput("MassNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent]} %";
            outputTable.Rows.Add(outputRow);

            outputRow = outputTable.NewRow();
            outputRow[0] = "qmw";
            outputRow[1] = "Mass flow rate (Water)";
            outputRow[2] = $"{GetOutput("MassWaterFlowRate").OutputUnit[MassPerTimeUnits.KgPerhr]} {massPerTime}";
            outputRow[3] = $"{GetOutput("MassWaterStdAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr]} {massPerTime}";
            outputRow[4] = "Normal"; // Hard-coded value!
            outputRow[5] = (double)kfactor.InputUnit;
            outputRow[6] = $"{GetOutput("MassWaterExpAbsUnc").OutputUnit[MassPerTimeUnits.KgPerhr]} {massPerTime}";
            outputRow[7] = $"{GetOutput("MassWaterExpRelUnc").OutputUnit[FactorUnits.PerCent]} %";
            outputTable.Rows.Add(outputRow);

            // From here on the same variable holds the standard volume rate label for the last two
            // rows.
            massPerTime = EnumHelper.GetDescription(StandardVolumePerTimeUnits.m3perhr);
            outputRow = outputTable.NewRow();
            outputRow[0] = "qso";
            outputRow[1] = "Standard volume flow rate (Net Oil)";
            outputRow[2] = $"{GetOutput("StdNetOilFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr]} {massPerTime}";
            outputRow[3] = $"{GetOutput("StdNetOilStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr]} {massPerTime}";
            outputRow[4] = "Normal"; // Hard-coded value!
            outputRow[5] = (double)kfactor.InputUnit;
            outputRow[6] = $"{GetOutput("StdNetOilExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr]} {massPerTime}";
            outputRow[7] = $"{GetOutput("StdNetOilExpRelUnc").OutputUnit[FactorUnits.PerCent]} %";
            outputTable.Rows.Add(outputRow);

            outputRow = outputTable.NewRow();
            outputRow[0] = "qsw";
            outputRow[1] = "Standard volume flow rate (Water)";
            outputRow[2] = $"{GetOutput("StdWaterFlowRate").OutputUnit[StandardVolumePerTimeUnits.m3perhr]} {massPerTime}";
            outputRow[3] = $"{GetOutput("StdWaterStdAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr]} {massPerTime}";
            outputRow[4] = "Normal"; // Hard-coded value!
            outputRow[5] = (double)kfactor.InputUnit;
            outputRow[6] = $"{GetOutput("StdWaterExpAbsUnc").OutputUnit[StandardVolumePerTimeUnits.m3perhr]} {massPerTime}";
            outputRow[7] = $"{GetOutput("StdWaterExpRelUnc").OutputUnit[FactorUnits.PerCent]} %";
            outputTable.Rows.Add(outputRow);

            OutputTable = outputTable;
        }

        /// <summary>
        /// Recomputes everything from the current inputs and options on every call, with nothing
        /// cached. That is one base run plus four CalculateSensitivity passes of 24 evaluations
        /// each: 97 NetOilOrWaterMassFlowRate calls. Returns ten arrays: rows 0 to 3 as [expanded
        /// abs, expanded rel, standard abs, value], 4 the uncertainties, 5 to 8 the sensitivities,
        /// 9 the full rate array.
        /// </summary>
        private double[][] BlockCalculations()
        {
            // Index order is the contract with NetOilOrWaterMassFlowRate and the tables: 0 Pd, 1
            // Td, 2 Pm, 3 Tm, 4 pd, 5 qv, 6 WCv, 7 wStdDen, then Cplmo, Ctlmo, Cplmw, Ctlmw at
            // 1.0. This one array is perturbed in place by all four sensitivity passes.
            var parameterVector = new[]
            {
                (double)GetInput("Pd").InputUnit, (double)GetInput("Td").InputUnit, (double)GetInput("Pm").InputUnit,
                (double)GetInput("Tm").InputUnit, (double)GetInput("pd").InputUnit, (double)GetInput("qv").InputUnit,
                (double)GetInput("WCv").InputUnit, (double)GetInput("wStdDen").InputUnit, 1.0, 1.0,
                1.0, 1.0
            };

            double uCplmo;
            double uCtlmo;

            // Manual reads the user's values directly. Otherwise the API functions return a
            // percentage and dividing by 100 gives a fraction: 0.05 becomes 0.0005.
            if (GetOptionGroup("DRUnc").GetOption(nameof(BoolOptions.Manual)).BoolValue)
            {
                uCplmo = (double)GetInput("U_Cplmo").InputUnit;
                uCtlmo = (double)GetInput("U_Ctlmo").InputUnit;
            }
            else
            {
                // Computed from the base Pm and Tm inputs, so these two uncertainties stay fixed
                // while the other parameters are perturbed.
                uCplmo = Fun_UCpl_API((double)GetInput("Pm").InputUnit) / 100.0;
                uCtlmo = Fun_UCtl_API((double)GetInput("Tm").InputUnit) / 100.0;
            }

            // Same order as parameterVector. The two fixed 0.0005 entries are the water factor
            // uncertainties, giving steps of ±0.00025 around factors of 1.0.
            var uVector = new[]
            {
                (double)GetInput("U_Pd").InputUnit, (double)GetInput("U_Td").InputUnit, (double)GetInput("U_Pm").InputUnit,
                (double)GetInput("U_Tm").InputUnit, (double)GetInput("U_pd").InputUnit, (double)GetInput("U_qv").InputUnit,
                (double)GetInput("U_WC").InputUnit, (double)GetInput("U_wStdDen").InputUnit, uCplmo, uCtlmo,
                0.0005, 0.0005
            };

            var kindexAdd = new[]
            {
                (double)GetInput("wStdDen").InputUnit, 0, 0, (double)GetInput("Pe").InputUnit,
                (double)GetInput("Thermal").InputUnit, 0, 0, 0, 0d, 0d,
                999.016, (double)GetConstant("C1").OutputUnit, (double)GetConstant("D1").OutputUnit, 0.0
            };

            // Divisor for each uVector entry. CalculateSensitivity steps by U/2, and Fun_Comb_Unc
            // receives the same divisors along with the user's kfactor.
            var coverageFactor = new[]
            {
                2.0, 2.0, 2.0, 2.0, 2.0, 2.0, 2.0, 2.0, 2.0, 2.0, 2.0, 2.0
            };

            // Base evaluation: elements 0 to 3 are the four results and 4 to 9 the densities and
            // VCF shown as intermediates.
            var massFlowRate = NetOilOrWaterMassFlowRate(parameterVector, kindexAdd);
            var massFlowRateValue = massFlowRate[0];

            // OW 0 with massFlow true differentiates element 0, the oil mass rate. The OW and
            // massFlow pair selects which rate element is differentiated.
            var massFlowRateSensitivity = CalculateSensitivity(parameterVector, uVector, coverageFactor, kindexAdd, 0, true);

            var massFlowRateAbsUncertainties =
                CommonFunctions.Fun_Comb_Unc(uVector, coverageFactor, massFlowRateSensitivity, massFlowRateValue, (double)kfactor.InputUnit);

            var waterFlowRateValue = massFlowRate[1];

            // Same shared parameterVector, now differentiating element 1, the water mass rate.
            var waterFlowRateSensitivity = CalculateSensitivity(parameterVector, uVector, coverageFactor, kindexAdd, 1, true);

            var waterFlowRateAbsUncertainties =
                CommonFunctions.Fun_Comb_Unc(uVector, coverageFactor, waterFlowRateSensitivity, waterFlowRateValue, (double)kfactor.InputUnit);

            var waterStandardVolumeFlowRateValue = massFlowRate[2];

            // OW 1 with massFlow false falls to the final else in CalculateSensitivity and
            // differentiates element 2, the water standard volume rate.
            var waterStandardVolumeFlowRateSensitivity = CalculateSensitivity(parameterVector, uVector, coverageFactor, kindexAdd, 1, false);

            var waterStandardVolumeFlowRateAbsUncertainties =
                CommonFunctions.Fun_Comb_Unc(uVector, coverageFactor, waterStandardVolumeFlowRateSensitivity, waterStandardVolumeFlowRateValue, (double)kfactor.InputUnit);

            var oilStandardVolumeFlowRateValue = massFlowRate[3];

            // OW 0 with massFlow false differentiates element 3, the net oil standard volume rate.
            var oilStandardVolumeFlowRateSensitivity = CalculateSensitivity(parameterVector, uVector, coverageFactor, kindexAdd, 0, false);

            var oilStandardVolumeFlowRateAbsUncertainties =
                CommonFunctions.Fun_Comb_Unc(uVector, coverageFactor, oilStandardVolumeFlowRateSensitivity, oilStandardVolumeFlowRateValue, (double)kfactor.InputUnit);

            // Stored before returning so UpdateInputTable can build budgets without recalculating.
            // The uncertainty, sensitivity and rate arrays are the same objects that appear in the
            // returned array.
            dataForInputTable = new[]
            {
                new[] {massFlowRateAbsUncertainties[0], massFlowRateAbsUncertainties[1], massFlowRateAbsUncertainties[2], massFlowRateValue}, // First Block Calculations
                new[] {waterFlowRateAbsUncertainties[0], waterFlowRateAbsUncertainties[1], waterFlowRateAbsUncertainties[2], waterFlowRateValue}, // Second Block Calculations
                new[] {waterStandardVolumeFlowRateAbsUncertainties[0], waterStandardVolumeFlowRateAbsUncertainties[1], waterStandardVolumeFlowRateAbsUncertainties[2], waterStandardVolumeFlowRateValue}, // Third Block Calculations
                new[] {oilStandardVolumeFlowRateAbsUncertainties[0],oilStandardVolumeFlowRateAbsUncertainties[1],oilStandardVolumeFlowRateAbsUncertainties[2], oilStandardVolumeFlowRateValue}, // Fourth Block Calculations
                uVector, massFlowRateSensitivity, waterFlowRateSensitivity, oilStandardVolumeFlowRateSensitivity, waterStandardVolumeFlowRateSensitivity,
                massFlowRate
            };

            // A fresh outer array with the same contents as dataForInputTable; rows 0 to 3 are new
            // arrays, the others are shared.
            return new[]
            {
                new[] {massFlowRateAbsUncertainties[0], massFlowRateAbsUncertainties[1], massFlowRateAbsUncertainties[2], massFlowRateValue}, // First Block Calculations
                new[] {waterFlowRateAbsUncertainties[0], waterFlowRateAbsUncertainties[1], waterFlowRateAbsUncertainties[2], waterFlowRateValue}, // Second Block Calculations
                new[] {waterStandardVolumeFlowRateAbsUncertainties[0], waterStandardVolumeFlowRateAbsUncertainties[1], waterStandardVolumeFlowRateAbsUncertainties[2], waterStandardVolumeFlowRateValue}, // Third Block Calculations
                new[] {oilStandardVolumeFlowRateAbsUncertainties[0],oilStandardVolumeFlowRateAbsUncertainties[1],oilStandardVolumeFlowRateAbsUncertainties[2], oilStandardVolumeFlowRateValue}, // Fourth Block Calculations
                uVector, massFlowRateSensitivity, waterFlowRateSensitivity, oilStandardVolumeFlowRateSensitivity, waterStandardVolumeFlowRateSensitivity,
                massFlowRate
            };
        }

        /// <summary>
        /// Core model: takes twelve parameters in parameterVector order and returns ten values, the
        /// four results and then six intermediates. Oil correction factors cplmo and ctlmo divide
        /// standard densities and multiply meter densities. At 1.0 they change nothing; under
        /// perturbation they scale the oil densities.
        /// </summary>
        private double[] NetOilOrWaterMassFlowRate(double[] inp, double[] addIn)
        {
            var pressure = inp[0];
            var temperature = inp[1];
            var pressureMeter = inp[2];
            var temperatureMeter = inp[3];
            var meteredDensity = inp[4];
            var meteredVolumeFlowRate = inp[5];
            var waterCutFactor = inp[6];
            var standardDensityWater = inp[7];
            var cplmo = inp[8];
            var ctlmo = inp[9];
            var cplmw = inp[10];
            var ctlmw = inp[11];

            // selects the way to calculate wat function
            var htf = 0;
            // Read from the option group on each call, so the water density method applies equally
            // to the base run and every perturbed run.
            if (GetOptionGroup("WD").GetOption("PM").BoolValue)
                htf = 1;
            var waterChoice = 0;

            // AirSat gives waterChoice 1. Both flags, the meter conditions and the water factors
            // go to B112.Comp_wat, whose element 0 is taken as water density at meter.
            if (GetOptionGroup("WC").GetOption("AirSat").BoolValue)
                waterChoice = 1;

            // Water density at meter
            var waterDensityMeter = B112.Comp_wat(pressureMeter, temperatureMeter, standardDensityWater,
                ctlmw, cplmw, htf, waterChoice)[0];

            // Mixture standard density
            var mixtureStandardDensity =
                GetSubCalcOutputs(pressureMeter, temperatureMeter, meteredDensity, pressure, temperature)[0];

            // Standard mixture density is solved first from the densitometer conditions (Pd, Td),
            // with Pm and Tm as line conditions, and then divided by cplmo · ctlmo. A perturbed
            // cplmo of 1.00025 lowers it by the factor 1/1.00025.
            mixtureStandardDensity /= cplmo * ctlmo;

            // Mixture density at meter
            var mixtureDensityMeter =
                GetSubCalcOutputs(pressureMeter, temperatureMeter, meteredDensity, pressure, temperature,
                    mixtureStandardDensity)[1];

            // The second call converts that corrected standard density to meter conditions
            // (element 1), and the product is reapplied here. The factors therefore act on
            // standard and meter density in opposite directions.
            mixtureDensityMeter *= cplmo * ctlmo;

            // Net oil density at meter
            var netDensity = (mixtureDensityMeter - waterCutFactor * waterDensityMeter) /
                             (1 - waterCutFactor);

            // Net oil density is the mixture density minus the water share, divided by the oil
            // share. With mixture 856.3, water 1000 and water cut 0.04: (856.3 − 40) / 0.96 =
            // 850.3125; a water cut of 1 divides by zero. Its standard density then comes from
            // meter conditions, where omitted line arguments fall back to the base Pm and Tm
            // inputs.
            var standardDensityNetOil =
                GetSubCalcOutputs(measuredDensity: netDensity, densPressure: pressureMeter,
                densTemp: temperatureMeter)[0] / (cplmo * ctlmo);

            // Multiplying qv by this VCF and subtracting the water standard volume leaves qv(1 −
            // wc) · ρo/ρos, the oil standard volume rate.
            var vcf = (1 - waterCutFactor) * (netDensity / standardDensityNetOil) +
                        waterCutFactor * (waterDensityMeter / standardDensityWater);

            // The volume split by water cut; both rates are at meter conditions.
            var netOilVolumeFlowRate = meteredVolumeFlowRate * (1 - waterCutFactor);

            var waterVolumeFlowRate = meteredVolumeFlowRate * waterCutFactor;

            // Mass rates are meter volume rate times meter density.
            var massNetOilFlowRate = netOilVolumeFlowRate * netDensity;

            var massWaterFlowRate = waterVolumeFlowRate * waterDensityMeter;

            // Water standard volume is water mass divided by the water standard density input
            // (parameter index 7).
            var standardWaterVolumeFlowRate = massWaterFlowRate / standardDensityWater;

            var standardVolumeNetOilFlowRate = meteredVolumeFlowRate * vcf - standardWaterVolumeFlowRate;


            // Element order is read by index in BlockCalculations, CalculateSensitivity (0 to 3)
            // and InitIntermediates (4 to 9, through row 9).
            return new[]
            {
                massNetOilFlowRate, // First block flow rate
                massWaterFlowRate, // Second block flow rate
                standardWaterVolumeFlowRate, // Third block flow rate
                standardVolumeNetOilFlowRate, // Fourth block flow rate
                mixtureDensityMeter, // Mixture density at meter conditions
                mixtureStandardDensity, // Mixture standard density
                vcf, // VCF
                netDensity, // Net oil density at meter conditions
                standardDensityNetOil, // Net oil standard density
                waterDensityMeter // Water density at meter conditions
            };
        }

        /// <summary>
        /// Central-difference sensitivity of one result to each parameter: step a = U/divisor,
        /// evaluate at x − a and x + a, then c = (f+ − f−)/(2a). With U 0.0005 and divisor 2, a is
        /// 0.00025; if f goes from 99.9 to 100.1, c = 0.2/0.0005 = 400.
        /// </summary>
        private double[] CalculateSensitivity(double[] inp, double[] m_unc, double[] PD_Div, double[] add_in,
            int OW, bool massFlow)
        {
            // Not a copy: the caller's array is written in place, one entry at a time, and set
            // back afterwards, so the next sensitivity pass starts from the base values.
            var parameterVector = inp;
            var measureUncertainties = m_unc;

            var a = new double[inp.Length];
            var xp = new double[inp.Length];
            var xm = new double[inp.Length];
            var fp = new double[inp.Length];
            var fm = new double[inp.Length];
            var incCalc = new double[inp.Length];

            for (var i = 0; i < inp.Length; i++)
            {
                a[i] = measureUncertainties[i] / PD_Div[i];
                xp[i] = parameterVector[i] + a[i];
                xm[i] = parameterVector[i] - a[i];
                // Only entry i is shifted; all other entries keep their base values, so each
                // coefficient is a partial derivative.
                parameterVector[i] = xm[i];
                // (0, mass) differentiates element 0 and (0, not mass) element 3. (1, mass)
                // differentiates element 1, and any other combination element 2.
                if (OW == 0 & massFlow)
                    fm[i] = NetOilOrWaterMassFlowRate(parameterVector, add_in)[0];
                else if (OW == 0 && !massFlow)
                    fm[i] = NetOilOrWaterMassFlowRate(parameterVector, add_in)[3];
                else if (OW == 1 & massFlow)
                    fm[i] = NetOilOrWaterMassFlowRate(parameterVector, add_in)[1];
                else
                    fm[i] = NetOilOrWaterMassFlowRate(parameterVector, add_in)[2];


                parameterVector[i] = xp[i];
                if (OW == 0 & massFlow)
                    fp[i] = NetOilOrWaterMassFlowRate(parameterVector, add_in)[0];
                else if (OW == 0 && !massFlow)
                    fp[i] = NetOilOrWaterMassFlowRate(parameterVector, add_in)[3];
                else if (OW == 1 & massFlow)
                    fp[i] = NetOilOrWaterMassFlowRate(parameterVector, add_in)[1];
                else
                    fp[i] = NetOilOrWaterMassFlowRate(parameterVector, add_in)[2];


                // A zero uncertainty leaves the coefficient at 0 instead of dividing 0 by 0; both
                // evaluations have still run.
                incCalc[i] = 0;
                if (measureUncertainties[i] != 0) incCalc[i] = (fp[i] - fm[i]) / (2 * a[i]);

                // Subtracts the step again, returning entry i to x + a − a before the next
                // parameter is perturbed.
                parameterVector[i] = parameterVector[i] - a[i];
            }

            return incCalc;
        }

        /// <summary>
        /// Runs the density method selected by Calc on its child calculation and returns [standard
        /// density, density at line conditions]. Most branches first solve standard density from
        /// measuredDensity at densitometer conditions. They then solve line density from
        /// standardDensity if given, otherwise from the value just solved. Null arguments fall back
        /// to the inputs Pd, Td, pd, Pm and Tm.
        /// </summary>
        private double[] GetSubCalcOutputs(double? linePressure = null, double? lineTemperature = null, double? measuredDensity = null,
            double? densPressure = null, double? densTemp = null, double? standardDensity = null)
        {
            const string cPressure = "Pressure";
            const string cVapour = "Vapour";
            const string cStdDensity = "StdDensity";
            const string cDensity = "Density";

            // Standard density
            var standardDensityNetOil = 0.0;

            // Density at metering conditions
            var netOilAtMetering = 0.0;

            // Both result variables stay 0.0 when no tested Calc option is set. The standard
            // density also stays 0.0 when the API2004 branch is given a standardDensity.
            var calculation = GetOptionGroup("Calc");

            if (calculation.GetOption("API2004").BoolValue)
            {
                // Copies the selected commodity id into c251. If no option in ComGroup is
                // selected, FirstOrDefault returns null and reading Id throws.
                var commodity = GetOptionGroup("ComGroup").Options.Where(x => x.BoolValue).FirstOrDefault();

                c251.GetOptionGroup("ComGroup").GetOption(commodity.Id).Value = true;
                // The variable is reused for the StdTemp2 selection, which goes into c251's
                // StdTemp group.
                commodity = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();

                c251.GetOptionGroup("StdTemp").GetOption(commodity.Id).Value = true;

                // Every branch calls AllInputsToSiUnit on its child after setting options and
                // before writing any input values.
                c251.AllInputsToSiUnit();

                // With a given standard density, API2004 solves only the line density. The mixture
                // density call in NetOilOrWaterMassFlowRate reads only element 1 from this path.
                if (standardDensity != null)
                {
                    c251.GetOptionGroup("Solve").GetOption("DenFromStd").Value = true;
                    c251.GetInput("StdDensity").Value = (double)standardDensity;
                    c251.GetInput(cPressure).Value = linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit;
                    c251.GetInput("Temp").Value = lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;
                    c251.GetInput(cVapour).Value = (double)GetInput("Pe").InputUnit;

                    netOilAtMetering = (double)c251.GetOutput("Density").OutputUnit;
                }
                else
                {
                    // Without a standard density, c251 solves from the densitometer conditions in
                    // one pass, and both its StdDen intermediate and Density output are read.
                    c251.GetOptionGroup("Solve").GetOption("DenFromAltDen").Value = true;
                    c251.GetInput("AltPressure").Value = densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                    c251.GetInput("AltTemp").Value = densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit;
                    c251.GetInput("AltDensity").Value = measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                    c251.GetInput(cPressure).Value = linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit;
                    c251.GetInput("Temp").Value = lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;
                    c251.GetInput(cVapour).Value = (double)GetInput("Pe").InputUnit;
                    c251.GetInput("Thermal").Value = (double)GetInput("Thermal").InputUnit;

                    standardDensityNetOil = (double)c251.GetIntermediate("StdDen").OutputUnit;

                    netOilAtMetering = (double)c251.GetOutput("Density").OutputUnit;
                }
            }
            else if (calculation.GetOption("API1980").BoolValue)
            {
                // c023 runs twice: Solve For StdDen at densitometer conditions, then Den at line
                // conditions. Resetting StdDen here is needed because the previous call left the
                // child on Den.
                c023.GetOptionGroup("Density Range").GetOption(nameof(BoolOptions.Auto)).Value = true;
                c023.GetOptionGroup("Solve For").GetOption(nameof(BoolOptions.StdDen)).Value = true;

                var productGroup = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("ProductGroup").GetOption(productGroup.Id).Value = true;

                var tempOption = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("StdTemp").GetOption(tempOption.Id).Value = true;

                var precision = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c023.GetOptionGroup("Precision").GetOption(precision.Id).Value = true;

                // Vapour pressure inclusion follows this block's boolean VapPress option on every
                // call.
                c023.GetOptionGroup("Vapour Pressure").GetOption(nameof(BoolOptions.Include)).Value = GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                c023.AllInputsToSiUnit();

                c023.GetInput(cPressure).Value = densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c023.GetInput("T").Value = densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c023.GetInput(cDensity).Value = measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                c023.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
                c023.GetInput("K0").Value = (double)GetInput("K0").InputUnit;
                c023.GetInput("K1").Value = (double)GetInput("K1").InputUnit;
                c023.GetInput("K2").Value = (double)GetInput("K2").InputUnit;

                // Read before the solve mode and inputs are changed below, so this value reflects
                // the densitometer conditions.
                standardDensityNetOil = (double)c023.GetOutput("Standard Density").OutputUnit;

                c023.GetOptionGroup("Solve For").GetOption(nameof(BoolOptions.Den)).Value = true;
                // A given standardDensity takes precedence over the one just solved; otherwise the
                // round trip carries the measured density to line conditions.
                c023.GetInput("Standard Density").Value = standardDensity != null
                    ? (double)standardDensity
                    : standardDensityNetOil;

                c023.GetInput(cPressure).Value = linePressure != null
                    ? (double)linePressure
                    : (double)GetInput("Pm").InputUnit;

                c023.GetInput("T").Value = lineTemperature != null
                    ? (double)lineTemperature
                    : (double)GetInput("Tm").InputUnit;

                netOilAtMetering = (double)c023.GetOutput("Density").OutputUnit;
            }
            else if (calculation.GetOption("Table24").BoolValue)
            {
                // Same two-step pattern on c303: DenIn is Density, and Solve switches from
                // StdDensity to Density. Precision maps onto c303's Rnd group.
                c303.GetOptionGroup("DenIn").GetOption(nameof(BoolOptions.Density)).Value = true;
                c303.GetOptionGroup("Solve").GetOption("StdDensity").Value = true;
                c303.GetOptionGroup("VapPress").GetOption(nameof(BoolOptions.Include)).Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                if (GetOptionGroup("Precision").GetOption(nameof(BoolOptions.Full)).BoolValue)
                    c303.GetOptionGroup("Rnd").GetOption(nameof(BoolOptions.Full)).Value = true;
                else
                    c303.GetOptionGroup("Rnd").GetOption(nameof(BoolOptions.Rounding)).Value = true;

                c303.AllInputsToSiUnit();

                // DummyEqPress is set to this fixed constant on every call, while the user's Pe
                // goes to EqPress.
                c303.GetInput("DummyEqPress").Value = 101325;
                c303.GetInput("Temp").Value =
                    densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c303.GetInput(cPressure).Value =
                    densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c303.GetInput("LineDen").Value = measuredDensity != null
                    ? (double)measuredDensity
                    : (double)GetInput("pd").InputUnit;
                c303.GetInput("EqPress").Value = (double)GetInput("Pe").InputUnit;

                standardDensityNetOil = (double)c303.GetOutput("StdDensity").OutputUnit;

                c303.GetOptionGroup("Solve").GetOption(nameof(BoolOptions.Density)).Value = true;

                c303.GetInput("Temp").Value =
                    lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;
                c303.GetInput(cPressure).Value =
                    linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit;
                c303.GetInput("StdDen").Value =
                    standardDensity != null ? (double)standardDensity : standardDensityNetOil;

                netOilAtMetering = (double)c303.GetOutput("Density").OutputUnit;
            }
            else if (calculation.GetOption("Table54API").BoolValue)
            {
                // Table54API on c012 follows the API1980 steps without product group, standard
                // temperature or K inputs: Density Range Auto, StdDen, then Den.
                c012.GetOptionGroup("Density Range").GetOption(nameof(BoolOptions.Auto)).Value = true;
                c012.GetOptionGroup("Solve For").GetOption(nameof(BoolOptions.StdDen)).Value = true;
                c012.GetOptionGroup("Vapour Pressure").GetOption(nameof(BoolOptions.Include)).Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                var precision = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c012.GetOptionGroup("Precision").GetOption(precision.Id).Value = true;

                c012.AllInputsToSiUnit();

                c012.GetInput(cPressure).Value = densPressure != null
                    ? (double)densPressure
                    : (double)GetInput("Pd").InputUnit;

                c012.GetInput("T").Value = densTemp != null
                    ? (double)densTemp
                    : (double)GetInput("Td").InputUnit;

                c012.GetInput(cDensity).Value = measuredDensity != null
                    ? (double)measuredDensity
                    : (double)GetInput("pd").InputUnit;

                c012.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;

                standardDensityNetOil = (double)c012.GetOutput("Standard Density").OutputUnit;

                c012.GetOptionGroup("Solve For").GetOption(nameof(BoolOptions.Den)).Value = true;

                c012.GetInput("Standard Density").Value = standardDensity != null
                    ? (double)standardDensity
                    : standardDensityNetOil;

                c012.GetInput(cPressure).Value = linePressure != null
                    ? (double)linePressure
                    : (double)GetInput("Pm").InputUnit;

                c012.GetInput("T").Value = lineTemperature != null
                    ? (double)lineTemperature
                    : (double)GetInput("Tm").InputUnit;

                netOilAtMetering = (double)c012.GetOutput("Density").OutputUnit;
            }
            else if (calculation.GetOption("Table54IP").BoolValue)
            {
                // Table54IP on c019 follows the Table54API steps but sets no density range.
                c019.GetOptionGroup("Solve For").GetOption(nameof(BoolOptions.StdDen)).Value = true;
                c019.GetOptionGroup("Vapour Pressure").GetOption(nameof(BoolOptions.Include)).Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                var precision = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c019.GetOptionGroup("Precision").GetOption(precision.Id).Value = true;

                c019.AllInputsToSiUnit();

                c019.GetInput(cPressure).Value = densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c019.GetInput("T").Value = densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c019.GetInput(cDensity).Value = measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                c019.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
                standardDensityNetOil = (double)c019.GetOutput("Standard Density").OutputUnit;
                c019.GetOptionGroup("Solve For").GetOption(nameof(BoolOptions.Den)).Value = true;
                c019.GetInput("Standard Density").Value = standardDensity != null
                    ? (double)standardDensity
                    : standardDensityNetOil;
                c019.GetInput(cPressure).Value = linePressure != null
                    ? (double)linePressure
                    : (double)GetInput("Pm").InputUnit;
                c019.GetInput("T").Value = lineTemperature != null
                    ? (double)lineTemperature
                    : (double)GetInput("Tm").InputUnit;

                netOilAtMetering = (double)c019.GetOutput("Density").OutputUnit;
            }
            else if (calculation.GetOption("IP").BoolValue)
            {
                // IP on c022 follows the API1980 steps, including product group, standard
                // temperature and K0 to K2, but sets no density range.
                c022.GetOptionGroup("Solve For").GetOption(nameof(BoolOptions.StdDen)).Value = true;

                c022.GetOptionGroup("Vapour Pressure").GetOption(nameof(BoolOptions.Include)).Value =
                    GetOptionGroup("VapPress").GetOption("VapPress").BoolValue;

                var precision = GetOptionGroup("Precision").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("Precision").GetOption(precision.Id).Value = true;

                var product = GetOptionGroup("ProductGroup").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("ProductGroup").GetOption(product.Id).Value = true;

                var tempOption = GetOptionGroup("StdTemp").Options.Where(x => x.BoolValue).FirstOrDefault();
                c022.GetOptionGroup("StdTemp").GetOption(tempOption.Id).Value = true;

                c022.AllInputsToSiUnit();

                c022.GetInput(cPressure).Value = densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c022.GetInput("T").Value = densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c022.GetInput(cDensity).Value = measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                c022.GetInput("Equilibrium Pressure").Value = (double)GetInput("Pe").InputUnit;
                c022.GetInput("K0").Value = (double)GetInput("K0").InputUnit;
                c022.GetInput("K1").Value = (double)GetInput("K1").InputUnit;
                c022.GetInput("K2").Value = (double)GetInput("K2").InputUnit;

                standardDensityNetOil = (double)c022.GetOutput("Standard Density").OutputUnit;

                c022.GetOptionGroup("Solve For").GetOption(nameof(BoolOptions.Den)).Value = true;
                c022.GetInput("Standard Density").Value = standardDensity != null ? (double)standardDensity : standardDensityNetOil;
                c022.GetInput(cPressure).Value = linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit;
                c022.GetInput("T").Value = lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;

                netOilAtMetering = (double)c022.GetOutput("Density").OutputUnit;
            }
            else if (calculation.GetOption("TP25").BoolValue)
            {
                // TP25 on c295 solves StdDensity and then Density; the standard density used for
                // the second solve goes into DensityCon.
                c295.GetOptionGroup("SolveFor").GetOption("StdDensity").Value = true;

                // The VapPress2 id, Include or Calculated, is copied as is to c295's VapPress
                // group; with none selected the null option throws.
                var vaporPressureOption = GetOptionGroup("VapPress2").Options.FirstOrDefault(x => x.BoolValue);

                c295.GetOptionGroup("VapPress").GetOption(vaporPressureOption.Id).Value = true;

                var tempOption = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c295.GetOptionGroup("StdTemp").GetOption(tempOption.Id).Value = true;

                // Full maps to FullPrec, and any other Precision state, including Rounding, maps
                // to FullRound.
                if (GetOptionGroup("Precision").GetOption(nameof(BoolOptions.Full)).BoolValue)
                    c295.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                else
                    c295.GetOptionGroup("Precision").GetOption("FullRound").Value = true;

                c295.AllInputsToSiUnit();

                c295.GetInput("Temp").Value = densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c295.GetInput(cPressure).Value = densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c295.GetInput(cDensity).Value = measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                // Pe is written to VapPress whichever VapPress2 option is chosen.
                c295.GetInput("VapPress").Value = (double)GetInput("Pe").InputUnit;

                standardDensityNetOil = (double)c295.GetOutput(cStdDensity).OutputUnit;

                c295.GetOptionGroup("SolveFor").GetOption(cDensity).Value = true;
                c295.GetInput("DensityCon").Value = standardDensity != null ? (double)standardDensity : standardDensityNetOil;
                c295.GetInput("Temp").Value = lineTemperature != null ? (double)lineTemperature : (double)GetInput("Tm").InputUnit;
                c295.GetInput(cPressure).Value = linePressure != null ? (double)linePressure : (double)GetInput("Pm").InputUnit;

                netOilAtMetering = (double)c295.GetOutput(cDensity).OutputUnit;
            }
            else if (calculation.GetOption("TP27").BoolValue)
            {
                // TP27 on c296 repeats the TP25 steps with a different child calculation.
                c296.GetOptionGroup("SolveFor").GetOption(cStdDensity).Value = true;

                var vaporPressureOption = GetOptionGroup("VapPress2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("VapPress").GetOption(vaporPressureOption.Id).Value = true;

                var tempOption = GetOptionGroup("StdTemp2").Options.Where(x => x.BoolValue).FirstOrDefault();
                c296.GetOptionGroup("StdTemp").GetOption(tempOption.Id).Value = true;

                if (GetOptionGroup("Precision").GetOption(nameof(BoolOptions.Full)).BoolValue)
                    c296.GetOptionGroup("Precision").GetOption("FullPrec").Value = true;
                else
                    c296.GetOptionGroup("Precision").GetOption("FullRound").Value = true;

                c296.AllInputsToSiUnit();

                c296.GetInput("Temp").Value = densTemp != null ? (double)densTemp : (double)GetInput("Td").InputUnit;
                c296.GetInput(cPressure).Value = densPressure != null ? (double)densPressure : (double)GetInput("Pd").InputUnit;
                c296.GetInput(cDensity).Value = measuredDensity != null ? (double)measuredDensity : (double)GetInput("pd").InputUnit;
                c296.GetInput("VapPress").Value = (double)GetInput("Pe").InputUnit;

                standardDensityNetOil = (double)c296.GetOutput(cStdDensity).OutputUnit;

                c296.GetOptionGroup("SolveFor").GetOption(cDensity).Value = true;

                c296.GetInput("DensityCon").Value = standardDensity != null
                    ? (double)standardDensity
                    : standardDensityNetOil;

                c296.GetInput("Temp").Value = lineTemperature != null
                    ? (double)lineTemperature
                    : (double)GetInput("Tm").InputUnit;

                c296.GetInput(cPressure).Value = linePressure != null
                    ? (double)linePressure
                    : (double)GetInput("Pm").InputUnit;

                netOilAtMetering = (double)c296.GetOutput(cDensity).OutputUnit;
            }

            // Element 0 is standard density and element 1 density at line conditions;
            // NetOilOrWaterMassFlowRate relies on this order.
            return new[]
            {
              standardDensityNetOil, netOilAtMetering
            };
        }

        /// <summary>
        /// Percent uncertainty of the oil temperature correction. Tm is treated as kelvin and
        /// converted to °F: 0.05 up to 100 °F, rising 0.002 per °F to reach 0.35 at 250 °F, and
        /// 0.35 above. 298.15 gives 77 °F and 0.05; 150 °F gives 0.002 · 50 + 0.05 = 0.15. The
        /// branches meet at both boundaries.
        /// </summary>
        private static double Fun_UCtl_API(double Tm)
        {
            var Temp_F = 1.8 * (Tm - 273.15) + 32.0;
            if (Temp_F <= 100.0)
                return 0.05;
            else if (Temp_F > 100.0 && Temp_F <= 250.0)
                return 0.002 * (Temp_F - 100.0) + 0.05;
            else
                return 0.35;
        }

        /// <summary>
        /// Percent uncertainty of the oil pressure correction. Pm is scaled by 10⁻⁵ and offset,
        /// giving 0.05 up to 34.47 and 0.21 beyond 103.42, linear in between. The slope times 68.95
        /// is about 0.16, so the line meets 0.21 at the upper boundary. Pm 900000 gives 7.89675 and
        /// 0.05.
        /// </summary>
        private static double Fun_UCpl_API(double Pm)
        {
            var Press_PSIG = Pm * Math.Pow(10.0, -5.0) - 1.10325;
            if (Press_PSIG <= 34.47)
                return 0.05;
            else if (Press_PSIG > 34.47 && Press_PSIG <= 103.42)
                return 0.0023205221174764316 * (Press_PSIG - 34.47) + 0.05;
            else
                return 0.21;
        }
    }
}
